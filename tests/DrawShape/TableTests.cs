using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DrawShape;
using DrawShape.common;
using DrawingTools;
using Grand;
using Xunit;

namespace Tests.DrawShape
{
    /// <summary>DrawShape as the rebar-table program calls it: build, store, read, paint and edit sketches in cells.</summary>
    [Collection("DrawShape")]
    public class TableTests
    {
        /// <summary>A sketch with every kind of figure the binary format stores.</summary>
        static SteelDrawing Everything()
        {
            SteelDrawing d = CreateSeltetra.CreateSeltetra_ZY(new[] { "J_MA", "150", "300", "" }, new[] { "J_MA", "150", "300", "" }, new[] { "3000", "4000" }, new[] { "SL" });
            SteelShape bar = d.Shapes.GetSteels()[0];
            bar.mVertexs[3].Bulge = 20;
            d.Shapes.Add(new CircleShape(new PointF(20, 60), 6));
            d.Shapes.Add(new DataTextShape(new TextLable("R1", new PointF(90, 70), 0, 9, new Tuple<int, int>(3, 0), PointF.Empty, true)));
            d.Shapes.Add(new PolygonLine(new Point(10, 80), new Point(60, 80)));
            d.Shapes.Add(new TextShape(new TextLable("note", new PointF(120, 70), 0, 9, new Tuple<int, int>(0, 0), PointF.Empty, true)));
            d.Shapes.Add(new LengthLable(new PointF(10, 90), new PointF(70, 90), 10, new TextLable("60", PointF.Empty, 0, 9, new Tuple<int, int>(9, 0), PointF.Empty, true)));
            d.Formula = "A+B";
            d.Bianhao = "G2";
            d.Shuoming = "上";
            d.mRect = RectangleF.Empty;
            return d;
        }

        [Fact]
        public void WriteData_ReadData_GivesTheSameSketch()
        {
            SteelDrawing d = Everything();
            byte[] data = SteelDrawing.WriteData(d);
            SteelDrawing read = SteelDrawing.ReadData(new FStream(data));
            Assert.Equal(data, SteelDrawing.WriteData(read));
            Assert.Equal(new[] { "A+B", "G2", "上" }, new[] { read.Formula, read.Bianhao, read.Shuoming });
            Assert.Equal(d.GetCD(), read.GetCD());
            Assert.Equal(d.Shapes.Select(s => s.GetType()), read.Shapes.Select(s => s.GetType()));
        }

        [Fact]
        public void ReadData_RefusesANewerFormatAndReportsBrokenData()
        {
            byte[] data = SteelDrawing.WriteData(Ui.Bar());
            data[0] = 9;
            Assert.Equal(new[] { "文件格式要求必须使用新版本的箍筋牌!" }, Ui.Dismissing(() => Assert.Empty(SteelDrawing.ReadData(data).Shapes)));
            data[0] = 8;
            Assert.Single(Ui.Dismissing(() => SteelDrawing.ReadData(data.Take(data.Length - 20).ToArray())));
        }

        [Fact]
        public void GetStr_ReadData_GivesTheSameBarsAndTexts()
        {
            SteelDrawing d = Everything();
            SteelDrawing read = SteelDrawing.ReadData(d.GetStr());
            Assert.Equal(d.GetCD(), read.GetCD());
            Assert.Equal(d.GetJT(), read.GetJT());
            Assert.Equal(SteelDrawing.GetPoints(d), SteelDrawing.GetPoints(read));
            SteelShape bar = read.Shapes.GetSteels()[0];
            Assert.Equal(20, bar.mVertexs[3].Bulge);
            Assert.Equal(new[] { "A+B", "上" }, new[] { read.Formula, read.Shuoming });
            Assert.Equal(new Point(20, 60), read.Shapes.OfType<CircleShape>().Single().Point);
            Assert.Equal(new[] { "note", "R1" }, read.Shapes.OfType<DataTextShape>().Select(t => t.Text.Text));
            Assert.Equal("60", read.Shapes.OfType<LengthLable>().Single().Length.Text);
            SteelDrawing hooked = Ui.Bar();
            hooked.Shapes.GetSteels()[0].changeDuanBu(2, false);
            Assert.Equal(2, SteelDrawing.ReadData(hooked.GetStr()).Shapes.GetSteels()[0].mEndType);
        }

        [Fact]
        public void ReadData_OlderStringsWithDataTexts()
        {
            SteelDrawing d2013 = SteelDrawing.ReadData("5F/A1 0 0 100 0 100 50/2100 50 20 0 1,50 110 30 0 1/390,90,90/QR1 10 10");
            Assert.Equal(new[] { "100", "50" }, d2013.GetCD());
            Assert.Equal("R1", d2013.Shapes.OfType<DataTextShape>().Single().Text.Text);
            SteelDrawing d2015 = SteelDrawing.ReadData("6T/A1 0 0 100 0 100 50/2100 50 20 0 1,50 110 30 0 1/390,90,90/QR1 10 10 0/B1,1");
            Assert.Equal(new[] { "100", "50" }, d2015.GetCD());
            Assert.Equal("R1", d2015.Shapes.OfType<DataTextShape>().Single().Text.Text);
            SteelShape last = SteelDrawing.ReadData("5F/A1 0 0 100 0 100 50,1 0 60 100 60/2100 50 20 0 1,50 110 30 0 1,100 50 70 0 1/390,90,90,135").Shapes.GetSteels()[1];
            Assert.Equal(("②", -2), (last.EndCD, (int)last.mEndType)); // the end of the last bar
        }

        [Fact]
        public void TableApi_SetsAndGetsLengthsJointsAndAngles()
        {
            SteelDrawing d = Ui.Bar();
            d.SetCD(new[] { "310", "", "320" });
            Assert.Equal(new[] { "310", "5000", "320" }, d.GetCD());
            Assert.Equal("角度不匹配", SteelDrawing.SetSteelAngle(d, new float[] { 90 }));
            Assert.Equal("", SteelDrawing.SetSteelAngle(d, new float[] { 0, -90, -90 }));
            ArrayList array = d.GetArray();
            Assert.Equal(new[] { "310", "5000", "320" }, (string[])array[0]);
            Assert.Equal(new[] { "-90", "-90", "0" }, (string[])array[1]);
            Assert.Equal(8, ((float[])array[2]).Length);
            Assert.Equal("310#10##90#0##5000#10##90#0##320#10##0#0#", d.GetBJJG());
            Assert.Equal("23,6;23,40;158,40;158,6", SteelDrawing.GetPoints(d));
            d.SetJT(new[] { "JTB", "", "", "" });
            Assert.Equal("JTB", d.GetJT()[0]);
        }

        [Fact]
        public void DisplaySettings_UnitsDashesAndPrinting()
        {
            SteelDrawing d = Ui.Bar();
            try
            {
                SteelDrawing.SetDW("cm", 1);
                Assert.Equal("500.0", ShapeGeometry.FormatDimension("5000"));
                SteelDrawing.SetPrint(true);
                Assert.True(ShapeGeometry.ShowGrid);
                d.SetLineDotted();
                Assert.Equal(System.Drawing.Drawing2D.DashStyle.Dash, d.Shapes.GetSteels()[0].LineType);
            }
            finally
            {
                SteelDrawing.SetDW("mm", 1);
                SteelDrawing.SetPrint(false);
            }
            Assert.Equal("5000", ShapeGeometry.FormatDimension("5000"));
        }

        [Fact]
        public void Cell_PaintsTheSketchAndEditsItsLengths()
        {
            SteelDrawing d = Ui.Bar();
            d.SetData(0, 0, 380, 90, 2);
            using (var bmp = new Bitmap(380, 90))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                d.DrawJT(g);
                Assert.Contains(Enumerable.Range(0, 380), x => bmp.GetPixel(x, 45).R < 128 || bmp.GetPixel(x, 60).R < 128);
            }
            var box = new TextBox();
            Assert.Equal(0, d.KeyDown(box));
            Assert.Equal("300", box.Text);
            d.KeyDown(box);
            Assert.Equal("5000", box.Text);
            var cell = new TextBox();
            d.MouseDown(new Point(box.Left + box.Width / 2, box.Top + box.Height / 2), cell);
            Assert.Equal("5000", cell.Text);
            int mode = 0;
            cell.Text = "5200";
            Assert.True(d.editBox_Validated(cell, (s, m) => mode = m));
            Assert.Equal(1, mode);
            Assert.Equal(new[] { "300", "5200", "300" }, d.GetCD());
        }

        [Fact]
        public void CreateFromFields_BuildsBarsFromEndTypesLengthsAndPoints()
        {
            SteelDrawing zy = CreateSeltetra.CreateSeltetra_ZY(new[] { "J_MA", "150", "300", "" }, new[] { "J_MA", "150", "300", "" }, new[] { "6000" }, new string[0]);
            Assert.Equal(new[] { "150", "300", "6000", "150", "300" }, zy.GetCD());
            Assert.Equal("J_MA", zy.GetJT()[0]);
            SteelDrawing filled = CreateSeltetra.CreateFromJTK(Ui.Bar(), new[] { "310", "5100", "320" }, new[] { "JTB", "JTB" }, null);
            Assert.Equal(new[] { "310", "5100", "320" }, filled.GetCD());
            Assert.Equal("JTB", filled.GetJT()[0]);
            SteelDrawing none = zy;
            Assert.Equal(new[] { "起始节头错误！" }, Ui.Dismissing(() => none = CreateSeltetra.CreateSeltetra_ZY(new[] { "JTB" }, null, new[] { "6000" }, null)));
            Assert.Null(none);
        }

        [Fact]
        public void CreateFromFields_TakesAnEndTypeAlone()
        {
            SteelDrawing d = null;
            Assert.Empty(Ui.Dismissing(() => d = CreateSeltetra.CreateSeltetra_ZY(new[] { "J_MA" }, new[] { "J_MA" }, new[] { "6000" }, null)));
            Assert.Equal(new[] { "J_MA", "J_MA" }, d.GetJT());
            Assert.Equal(new[] { "6000" }, d.GetCD());
        }

        [Fact]
        public void Fenjie_SplitsTheBarAtItsSplices_BuildShapeListCutsStockLengths()
        {
            SteelDrawing d = CreateSeltetra.CreateSeltetra_point(new[] { "3000", "4000" }, new float[] { 0, 0, 30, 0, 70, 0 }, new[] { "", "5-特", "" }, null);
            d.Shapes.GetSteels()[0].mVertexs.Last().Angle = 45;
            ArrayList parts = new Compute().Fenjie(d);
            Assert.Equal(new[] { "3000", "4000" }, parts.Cast<object[]>().SelectMany(p => ((SteelDrawing)p[0]).GetCD()));

            SteelDrawing bar = CreateSeltetra.CreateSeltetra_point(new[] { "20000" }, new float[] { 0, 0, 100, 0 }, new[] { "", "" }, null);
            object[] cut = new Compute().BuildShapeList(bar, 9000, 9000, "SL", 0, 20, 1, false, false).Cast<object[]>().Single();
            Assert.Equal(new[] { "8900", "9000", "2100" }, ((SteelDrawing)cut[0]).GetCD());
            Assert.Equal("从20000", cut[1]);
        }

        [Fact]
        public void JointLabel_ReadsDiameterTypeAndLength()
        {
            SteelShape bar = CreateSeltetra.CreateSeltetra_ZY(new[] { "JTB", "20", "100", "" }, new[] { "JTB", "20", "100", "" }, new[] { "3000", "4000" }, new[] { "SL" }).Shapes.GetSteels()[0];
            int v = Array.FindIndex(bar.mVertexs, x => x.JieTous.Any(j => j.Type == "SL"));
            int k = bar.mVertexs[v].JieTous.FindIndex(j => j.Type == "SL");
            bar.SetTextMark(new TextMark("25-YJ=500", PointF.Empty, 0, 0, 9, Color.Black, new Tuple<int, int, int>(2, v, k)));
            ShapeSymbol joint = bar.mVertexs[v].JieTous[k];
            Assert.Equal(new object[] { 25, "YJ=", 500 }, new object[] { joint.Diameter, joint.Type, joint.Interval });
        }
    }
}
