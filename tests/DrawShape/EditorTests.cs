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
    }
}
