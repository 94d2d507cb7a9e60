using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrawShape;
using Xunit;

namespace Tests.DrawShape
{
    /// <summary>The sketch editor (FormJT with its ShapeControl), driven as a user drives it.</summary>
    [Collection("DrawShape")]
    public class EditorTests
    {
        [Fact]
        public void OpenWindow_ShowsTheSketchWithItsToolbars()
        {
            SteelDrawing sketch = Ui.Bar();
            using (FormJT form = Ui.Open(sketch))
            {
                Assert.Same(sketch, form.shapeControl1.Drawing);
                Assert.Equal("箍筋图编辑", form.Text);
                ToolStripComboBox types = Ui.Get<ToolStripComboBox>(form, "toolStripComboBoxJtType");
                Assert.Equal(Enum.GetNames(typeof(JtType)), types.Items.Cast<object>().Select(i => i.ToString()));
                Assert.Equal("新建钢筋", Ui.Get<ToolStripButton>(form, "toolStripButtonLine").Text);
            }
        }

        [Fact]
        public void SaveButtons_HandTheSketchBackToTheTable()
        {
            var got = new List<Tuple<SteelDrawing, int>>();
            using (FormJT form = Ui.Open(Ui.Bar(), (d, mode) => got.Add(Tuple.Create(d, mode))))
            {
                Ui.Get<ToolStripTextBox>(form, "toolStripTextBox1").Text = "G1";
                Ui.Press(form, "toolStripButtonAdd");
                Ui.Press(form, "toolStripButtonSave");
                Assert.Equal(new[] { 1, 2 }, got.Select(g => g.Item2));
                Assert.Equal("G1", got[1].Item1.Bianhao);
                Assert.Equal(new[] { "300", "5000", "300" }, got[1].Item1.GetCD());
            }
        }

        [Fact]
        public void Save_RefusesAFormulaBesideBars()
        {
            SteelDrawing sketch = SteelDrawing.ReadData(SteelDrawing.WriteData(Ui.Bar()));
            sketch.Formula = "A+B";
            int calls = 0;
            using (FormJT form = Ui.Open(sketch, (d, mode) => calls++))
            {
                List<string> shown = Ui.Dismissing(() => Ui.Press(form, "toolStripButtonSave"));
                Assert.Equal(new[] { "有钢筋图形时不能输入公式!" }, shown);
                Assert.Equal(0, calls);
            }
        }

        [Fact]
        public void FormulaButton_EditsTheFormula()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                Ui.Press(form, "toolStripButtonZoomIn");
                FormInput input = Application.OpenForms.OfType<FormInput>().Single();
                Ui.Get<TextBox>(input, "txbFormula").Text = "A*2";
                Ui.Press(input, "tsBtnOK");
                Assert.Equal("A*2", form.shapeControl1.Drawing.Formula);
            }
        }

        [Fact]
        public void NewBar_ReplacesTheSketchWithOneStraightBar()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                Ui.Press(form, "toolStripButtonLine");
                SteelShape bar = Ui.Steel(form.shapeControl1);
                Assert.Single(form.shapeControl1.Drawing.Shapes);
                Assert.Equal(2, bar.mVertexs.Length);
                Assert.Equal(new[] { "长度" }, form.shapeControl1.Drawing.GetCD());
            }
        }

        [Fact]
        public void PolylineTool_DrawsALineUntilTheRightClick()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                Ui.Press(form, "toolStripButtonPONA");
                Ui.Mouse(c, "Down", new PointF(10, 60));
                Ui.Mouse(c, "Move", new PointF(60, 61), MouseButtons.None);
                Ui.Mouse(c, "Down", new PointF(60, 61));
                Ui.Mouse(c, "Down", new PointF(60, 90));
                Ui.Mouse(c, "Down", new PointF(60, 90), MouseButtons.Right);
                PolygonLine line = c.Drawing.Shapes.OfType<PolygonLine>().Single();
                Assert.Equal(new[] { 10, 60, 60, 60, 60, 90 }, line.mVertexs.SelectMany(v => new int[] { v.X, v.Y }));
            }
        }

        [Fact]
        public void CircleTool_DrawsACircleOfTheDraggedRadius()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                Ui.Press(form, "toolStripButtonCircle");
                Ui.Mouse(c, "Down", new PointF(60, 20));
                Ui.Mouse(c, "Move", new PointF(72, 20), MouseButtons.None);
                Ui.Mouse(c, "Down", new PointF(72, 20));
                CircleShape circle = c.Drawing.Shapes.OfType<CircleShape>().Single();
                Assert.Equal(new Point(60, 20), circle.Point);
                Assert.InRange(circle.Width, 11, 12);
            }
        }

        [Fact]
        public void DataTextTool_PlacesNamedDataTexts()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                Ui.Press(form, "toolStripButtonMoveUp");
                Ui.Mouse(c, "Move", new PointF(90, 20), MouseButtons.None);
                Ui.Mouse(c, "Down", new PointF(90, 20));
                DataTextShape text = c.Drawing.Shapes.OfType<DataTextShape>().Single();
                Assert.Equal("R1", text.Text.Text);
                Assert.Equal(0, text.Tag);
            }
        }

        [Fact]
        public void Select_DragsTheBarAndItsGrip_ArrowKeysAndDelete()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                SteelShape bar = Ui.Steel(c);
                Vertex v = bar.mVertexs[1];
                PointF onBar = new PointF(90, v.Y);
                Ui.Mouse(c, "Down", onBar);
                Assert.Same(bar, c.SelectedShape);
                Ui.Mouse(c, "Move", new PointF(100, v.Y + 5));
                Ui.Mouse(c, "Up", new PointF(100, v.Y + 5));
                Assert.InRange(bar.mVertexs[1].X - v.X, 9, 11);
                Assert.InRange(bar.mVertexs[1].Y - v.Y, 4, 6);

                int x = bar.mVertexs[1].X;
                Ui.Key(c, Keys.Left);
                Assert.Equal(x - 1, bar.mVertexs[1].X);

                Vertex end = bar.mVertexs[3];
                PointF grip = new PointF(end.X, end.Y);
                Ui.Mouse(c, "Down", grip);
                Ui.Mouse(c, "Up", new PointF(end.X, end.Y - 10));
                Assert.InRange(end.Y - bar.mVertexs[3].Y, 9, 11);

                Ui.Key(c, Keys.Delete);
                Assert.Empty(c.Drawing.Shapes);
            }
        }

        [Fact]
        public void DraggingTheSecondVertex_TurnsTheAngleAtTheThird()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                SteelShape bar = Ui.Steel(c);
                Ui.Click(c, new PointF(90, bar.mVertexs[1].Y));
                Assert.Equal(new[] { 0, -90, -90, 0 }, bar.mVertexs.Select(x => x.Angle));
                Vertex v = bar.mVertexs[1];
                Ui.Mouse(c, "Move", new PointF(v.X, v.Y), MouseButtons.None);
                Ui.Mouse(c, "Down", new PointF(v.X, v.Y));
                Ui.Mouse(c, "Up", new PointF(v.X, v.Y + 30)); // the second corner's grip dragged 30 down
                Assert.Equal(new[] { 0, -100, -80, 0 }, bar.mVertexs.Select(x => x.Angle)); // the start keeps its angle
            }
        }

        [Fact]
        public void WheelZoomsAndMiddleDragPans()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                float zoom = c.m_Matrix.Elements[0];
                Ui.Mouse(c, "Wheel", new PointF(90, 25), MouseButtons.None, 120);
                Assert.Equal(zoom * 1.5f, c.m_Matrix.Elements[0], 3);
                float x = c.m_Matrix.OffsetX;
                Ui.Mouse(c, "Down", new PointF(90, 25), MouseButtons.Middle);
                Ui.Mouse(c, "Move", new PointF(100, 25), MouseButtons.Middle);
                Assert.Equal(x + 10 * c.m_Matrix.Elements[0], c.m_Matrix.OffsetX, 0);
            }
        }

        /// <summary>A point on the glyphs of a vertex's length label, dx, dy from its anchor.</summary>
        static PointF Label(Vertex v, float dx, float dy) { return new PointF(v.length.Point.X + v.length.dPoint.X + dx, v.length.Point.Y + v.length.dPoint.Y + dy); }

        [Fact]
        public void DoubleClickedLabel_TakesTheTypedLength_EnterGoesToTheNext()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                PointF label = Label(Ui.Steel(c).mVertexs[1], 0, -5);
                Ui.Click(c, label);
                Ui.Mouse(c, "DoubleClick", label);
                Assert.True(c.TextEditor.Visible);
                Assert.Equal("5000", c.TextEditor.Text);
                c.TextEditor.Text = "5800";
                Assert.Equal(new[] { "300", "5800", "300" }, c.Drawing.GetCD());
                c.TextBoxKeyDown(c.TextEditor, new PreviewKeyDownEventArgs(Keys.Return));
                Assert.Equal("300", c.TextEditor.Text);
                Assert.Same(Ui.Steel(c).mVertexs[2].length.Sign, ((TextMark)c.TextEditor.Tag).Mark);
            }
        }

        [Fact]
        public void AddJoint_PutsThePickedTypeWhereTheBarIsClicked()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                SteelShape bar = Ui.Steel(c);
                Ui.Get<ToolStripComboBox>(form, "toolStripComboBoxJtType").SelectedIndex = (int)JtType.SL;
                Ui.Press(form, "toolStripButtonMoveLeft");
                Ui.Click(c, new PointF(70, bar.mVertexs[1].Y));
                ShapeSymbol joint = bar.mVertexs[1].JieTous.Single(j => j.Level == 1);
                Assert.Equal("SL", joint.Type);
                Assert.Equal(new[] { "", "", "SL", "", "" }, c.Drawing.GetJT());
            }
        }

        [Fact]
        public void AddJoint_RefusesABarTypeInTheMiddleOfTheBar()
        {
            SteelShape bar = Ui.Bar().Shapes.GetSteels()[0];
            List<string> shown = Ui.Dismissing(() => bar.AddJt(new PointF(70, bar.mVertexs[1].Y), "钢筋"));
            Assert.Equal(new[] { "钢筋需要放置在支座处，不能放置在中间!" }, shown);
            Assert.DoesNotContain(bar.mVertexs.SelectMany(v => v.JieTous), j => j.Level == 1);
        }

        [Fact]
        public void ArcButton_BendsTheClickedSegment_MenusSetHooksAndAngles()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                SteelShape bar = Ui.Steel(c);
                Ui.Press(form, "toolStripButtonCustomRoll");
                Ui.Click(c, new PointF(70, bar.mVertexs[1].Y));
                Assert.Equal(25, bar.mVertexs[1].Bulge);

                c.ActiveGrip = c.Grips.First(g => g.Sign is int && (int)g.Sign == 0);
                Ui.Press(c, "tsmi_kjbj");
                Assert.Equal(3, bar.mStartType);
                Ui.Press(c, "tsmi_duanbu");
                Assert.Equal(-3, bar.mStartType);

                c.ActiveGrip = c.Grips.First(g => g.Sign is int && (int)g.Sign == 2);
                Ui.Press(c, "tsmi_startplus");
                Assert.Equal(1, bar.mVertexs[2].AngState);
            }
        }

        [Fact]
        public void DimensionButton_MeasuresBetweenTwoClicks()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                Ui.Press(form, "toolStripButtonDelete");
                Ui.Click(c, new PointF(40, 70));
                Ui.Click(c, new PointF(100, 70));
                Ui.Click(c, new PointF(70, 80));
                LengthLable dim = c.Drawing.Shapes.OfType<LengthLable>().Single();
                Assert.Equal("60", dim.Length.Text);
                Assert.Equal(10, dim.Height);
                Assert.Equal(LengthLable.EditStep.None, c.StateCode);
            }
        }

        [Fact]
        public void MarkLength_PairsTwoLabels_CancelMarkUnpairs()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                SteelShape bar = Ui.Steel(c);
                bar.mVertexs[2].length.Text = "310";
                Ui.Press(form, "toolStripButtonMoveDK");
                Ui.Click(c, Label(bar.mVertexs[0], -5, 0));
                Ui.Click(c, Label(bar.mVertexs[2], 5, 0));
                Assert.Equal(bar.mVertexs[0].length.Sign, bar.mVertexs[2].length.Mark);
                Assert.Equal("300", bar.mVertexs[2].length.Text);
                Ui.Press(form, "toolStripButtonMoveDKmenu");
                Assert.Null(bar.mVertexs[2].length.Mark);
            }
        }

        [Fact]
        public void FormatButtons_ChangeTheSelectedBar()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                SteelShape bar = Ui.Steel(c);
                int font = bar.FontSize;
                Ui.Click(c, new PointF(90, bar.mVertexs[1].Y));
                Ui.Press(form, "toolStripButtonMoveDown");
                Ui.Press(form, "toolStripButtonMirrorX");
                Ui.Press(form, "toolStripButtonMirrorY");
                Assert.Equal(font + 1, bar.FontSize);
                Assert.Equal(1, bar.LineWidth);
                Assert.Equal(System.Drawing.Drawing2D.DashStyle.Dash, bar.LineType);
                bar.mVertexs[0].X -= 10;
                Ui.Press(form, "toolStripButtonZoomOut");
                Assert.Equal(-10, bar.mVertexs[1].X - bar.mVertexs[0].X);
            }
        }

        [Fact]
        public void RotateByAngle_TurnsTheBars_AndRefusesABadAngle()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                SteelShape bar = Ui.Steel(c);
                ToolStripTextBox angle = Ui.Get<ToolStripTextBox>(form, "toolStripTextBox2");
                angle.Text = "";
                Assert.Equal(new[] { "请输入旋转角度!" }, Ui.Dismissing(() => Ui.Press(form, "toolStripButtonRotateByAngle")));
                angle.Text = "400";
                Assert.Equal(new[] { "请输入正确的角度" }, Ui.Dismissing(() => Ui.Press(form, "toolStripButtonRotateByAngle")));
                int width = bar.mVertexs[2].X - bar.mVertexs[1].X;
                angle.Text = "90";
                Ui.Press(form, "toolStripButtonRotateByAngle");
                Assert.Equal(bar.mVertexs[1].X, bar.mVertexs[2].X);
                Assert.Equal(width, Math.Abs(bar.mVertexs[2].Y - bar.mVertexs[1].Y));
                Ui.Press(form, "toolStripButtonClear");
                Assert.Empty(c.Drawing.Shapes);
            }
        }

        [Fact]
        public void LoadFile_ReadsTheSavedSketch()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, SteelDrawing.WriteData(Ui.Bar()));
            using (FormJT form = Ui.Open(null))
            {
                form.shapeControl1.LoadFile(path);
                Assert.Equal(new[] { "300", "5000", "300" }, form.shapeControl1.Drawing.GetCD());
            }
            File.Delete(path);
        }

        [Fact]
        public void EndCross_DraggedAddsASegment()
        {
            using (FormJT form = Ui.Open(Ui.Bar()))
            {
                ShapeControl c = form.shapeControl1;
                Ui.Press(form, "toolStripButtonLine");
                SteelShape bar = Ui.Steel(c);
                Ui.Click(c, new PointF(90, 31));
                Grip cross = c.Grips.Single(g => "short".Equals(g.Sign));
                Ui.Mouse(c, "Move", cross.Location, MouseButtons.None);
                Ui.Mouse(c, "Down", cross.Location);
                Ui.Mouse(c, "Up", new PointF(cross.Location.X, cross.Location.Y + 20));
                Assert.Equal(3, bar.mVertexs.Length);
                Assert.Equal(new[] { "长度", "30" }, c.Drawing.GetCD());
            }
        }
    }
}
