using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using Xunit;
using Ban = global::CADDraw.Control.Ban;
using Palettes = global::CADDraw.Palettes;

namespace Tests.CADDraw
{
    // Jobs B of the plug-in (the slab palette 底稿和钢筋配置: base-drawing layers, bottom, arc, distribution and haunch bars,
    // slab thickness, recess markers, the reinforcement-ratio table), typed at the host's command line or clicked on the palette.
    public class SlabJobTests
    {
        /// <summary>A 6000×4000 slab between 300 wide beams, drawn as the base drawing's lines; the beam layer is picked by
        /// its column outline (7000,0).</summary>
        const string Column = "PLINE\n7000,0\n7100,0\n7100,100\nC\nSelDiJinLayers\n7050,0\n\n";
        const string Slab = "LINE\n0,0\n6000,0\n6000,4000\n0,4000\n0,0\n\nLINE\n-300,-300\n6300,-300\n6300,4300\n-300,4300\n-300,-300\n\n" + Column;

        static List<Line> Bars() => Cad.ModelSpace().OfType<Line>().Where(l => l.Layer == "底筋").ToList();
        static Polyline Outline() => Cad.ModelSpace().OfType<Polyline>().Single(p => p.Layer == "Ban");
        /// <summary>Answers a message box Yes (OK where it has no Yes).</summary>
        static void Yes(Form box) => Cad.All(box).OfType<Button>().OrderBy(b => b.Text.Replace("&", "") == "Yes" ? 0 : 1).First().PerformClick();
        static IEnumerable<Point2d> Vertices(Polyline p) => Enumerable.Range(0, p.NumberOfVertices).Select(p.GetPoint2dAt);

        /// <summary>Asserts the X and Y bottom bars of the 6000×4000 slab: each spans the slab and reaches 200 into the beams,
        /// counted over the other side at the default spacing 200, with the slab's outline on Ban.</summary>
        static void AssertSlabBars()
        {
            var bars = Bars().OrderBy(b => b.Angle).ToList();
            Assert.Equal(new[] { 6400.0, 4400 }, bars.Select(b => b.Length));
            Assert.All(bars, b => Assert.Equal(((short)13, "C8@200"), (Cad.Kind(b), (string)Cad.Data(b)[4])));
            Assert.Equal(new[] { 21, 31 }, bars.Select(b => (int)Cad.Data(b)[13])); // 4000/200+1, 6000/200+1
            var outline = Outline();
            Assert.Equal((6000 * 4000.0, (short)0), (outline.Area, Cad.Kind(outline)));
            Assert.Equal(new[] { 0.0, 6000 }, Vertices(outline).Select(v => v.X).Distinct().OrderBy(x => x));
        }

        [Fact]
        public void PickBaseDrawingLayers()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nPLINE\n0,0\n100,0\n100,100\nC\nCLAYER\n底筋\nPLINE\n500,0\n600,0\n600,100\nC\nLINE\n1000,0\n1100,0\n\n");
            CommandLine.Type("100,50\n600,50\n\n");
            Cad.Press(Cad.Button(Palettes.main_Ban, "底图图层"));
            Assert.Equal(new[] { "0", "底筋" }, Ban.DJlayerNames);
            Cad.Press(Cad.Button(Palettes.main_Ban, "识别盖筋"), MouseButtons.Right);
            Cad.Type("1050,0\n\n");
            Assert.Equal(new[] { "底筋" }, Ban.layerNames);
            var db = Cad.ModelSpace()[0].Database;
            using (var tr = db.TransactionManager.StartTransaction())
                Assert.All(new[] { "0", "底筋" }, name => Assert.False(((LayerTableRecord)tr.GetObject(((LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead))[name], OpenMode.ForRead)).IsOff)); // hidden while picked
        }

        [Fact]
        public void BottomBarsOfSlabAroundPoint()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n" + Slab);
            Cad.Press(Cad.Button(Palettes.main_Ban, "点布底筋"));
            Cad.Type("3000,2000\n");
            AssertSlabBars();

            Cad.NewDrawing();
            Cad.Type(Slab);
            Cad.Press(Cad.Button(Palettes.main_Ban, "矩形底筋"));
            Cad.Type("3000,2000\nESC\n");
            AssertSlabBars();
        }

        [Fact]
        public void BottomBarsOfSlabWithShortTextInside()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n" + Slab + "TEXT\n1000,1000\n200\n0\n1\n"); // a one-character label in the slab
            Cad.Press(Cad.Button(Palettes.main_Ban, "点布底筋"));
            Cad.Type("3000,2000\n");
            AssertSlabBars();
        }

        [Fact]
        public void BottomBarsAtSpecPickedFromText()
        {
            var spec = EBan.Current.JBZJ_PB;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n" + Slab + "TEXT\n10000,0\n200\n0\nC10@150\n");
                Cad.GridMenu(Palettes.main_Ban, "规格间距", "拾取配筋文字");
                Cad.Type("10000,0\n\n");
                Cad.Press(Cad.Button(Palettes.main_Ban, "点布底筋"));
                Cad.Type("3000,2000\n");
                Assert.Equal(new[] { ("C10@150", 27), ("C10@150", 41) }, Bars().OrderBy(b => b.Angle).Select(b => ((string)Cad.Data(b)[4], (int)Cad.Data(b)[13])));
            }
            finally { EBan.Current.JBZJ_PB = spec; }
        }

        [Fact]
        public void ShapedSlabDrawnOrOnlyItsOutline()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n");
            Cad.Press(Cad.Button(Palettes.main_Ban, "异形板"), MouseButtons.Right);
            Cad.Type("0,0\n6000,0\n6000,4000\n0,4000\n\nESC\n");
            Assert.Equal(new[] { "Ban" }, Cad.ModelSpace().Select(e => e.Layer));

            Cad.NewDrawing();
            Cad.Type(Column); // no beams around
            Cad.Press(Cad.Button(Palettes.main_Ban, "异形板"));
            Cad.Type("0,0\n6000,0\n6000,3000\n3000,3000\n3000,6000\n0,6000\n\nESC\n"); // an L
            var bars = Bars().OrderBy(b => b.Angle).ToList();
            Assert.Equal(new[] { 5970.0, 2970, 5970, 2970 }, bars.Select(b => b.Length)); // 15 cover at the free edges
            Assert.All(bars, b => Assert.Equal(((short)13, EBan.Current.BH_PB, "C8@200"), (Cad.Kind(b), (string)Cad.Data(b)[3], (string)Cad.Data(b)[4])));
            Assert.Equal(27e6, Outline().Area);
        }

        [Fact]
        public void BottomBarBetweenPickedSupports()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nLINE\n-300,0\n-300,4000\n\nLINE\n0,0\n0,4000\n\nLINE\n6000,0\n6000,4000\n\nLINE\n6300,0\n6300,4000\n\n");
            Cad.Press(Cad.Button(Palettes.main_Ban, "拾取底筋"));
            Cad.Type("W\n-400,-100\n6400,4100\n\n3000,0\n3000,4000\nESC\n");
            var bar = Bars().Single();
            Assert.Equal((new Point3d(-200, 2700, 0), new Point3d(6200, 2700, 0)), (bar.StartPoint, bar.EndPoint));
            Assert.Equal(((short)13, 21), (Cad.Kind(bar), (int)Cad.Data(bar)[13]));
        }

        [Fact]
        public void ArcSlabBars()
        {
            Cad.NewDrawing();
            Cad.Type("ARC\n5000,0\n0,5000\n-5000,0\nARC\n6000,0\n0,6000\n-6000,0\nLINE\n0,4000\n0,7000\n\nLINE\n4000,0\n7000,0\n\n"
                + "MakeArcBan\nW\n-8000,-100\n8000,8000\n\nESC\n");
            var arc = Cad.ModelSpace().OfType<Polyline>().Single();
            Assert.Equal(("底筋", (short)17), (arc.Layer, Cad.Kind(arc)));
            Assert.Equal(5500, arc.GetPoint2dAt(0).GetDistanceTo(Point2d.Origin), 0); // midway between the arcs, a quarter turn
            Assert.Equal(System.Math.Tan(System.Math.PI / 8), -arc.GetBulgeAt(0), 1);
            var radial = Cad.ModelSpace().OfType<Line>().Single(l => l.Layer == "底筋");
            Assert.Equal(13, Cad.Kind(radial));
            Assert.Equal((radial.StartPoint.X, radial.EndPoint.X), (radial.StartPoint.Y, radial.EndPoint.Y)); // along the 45° radius
        }

        [Fact]
        public void ArcSlabNeedsConcentricArcsAndRadialLines()
        {
            Cad.NewDrawing();
            var (printed, _) = Cad.Type("ARC\n5000,0\n0,5000\n-5000,0\nARC\n6000,0\n0,6000\n-6000,0\nMakeArcBan\nW\n-8000,-100\n8000,8000\n\nESC\n");
            Assert.Contains("需要2到4根同心圆弧和2到4根径向线!", printed);
            (printed, _) = Cad.Type("ARC\n6000,100\n0,6100\n-6000,100\nMakeArcBan\nW\n-8000,-100\n8000,8000\n\nESC\n");
            Assert.Contains("圆弧不同心，请重新选择同心圆弧和径向线", printed);
            Assert.DoesNotContain(Cad.ModelSpace(), e => e.Layer == "底筋");
        }

        [Fact]
        public void DistributionBarsFromPickedEndsOrFromSlabOutline()
        {
            var mark = EBan.Current.BH_PB;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                Cad.Press(Cad.Button(Palettes.main_Ban, "分布筋"));
                Cad.Type("0,0\n1000,0\n2000,0\n3000,0\n0,0\n0,1000\n0,2000\n0,3000\nESC\n");
                var texts = Cad.ModelSpace().Cast<DBText>().ToList();
                Assert.Equal(2, texts.Count);
                Assert.All(texts, t => Assert.Equal(("变压器图元", (short)15, mark + "分1300×12根C6@200"), (t.Layer, Cad.Kind(t), t.TextString)));

                Cad.NewDrawing();
                Cad.Type("JiSuangMianJi\n0,0\n6000,0\n6000,4000\n0,4000\n\nESC\nCLAYER\n盖筋\nLINE\n3000,-500\n3000,1200\n\n");
                Cad.Press(Cad.Button(Palettes.main_Ban, "文字转分布筋"));
                Cad.Type("W\n-1000,-1000\n6100,4100\n\n");
                var text = Cad.ModelSpace().OfType<DBText>().Single(); // the area label is replaced
                Assert.Equal(("变压器图元", (short)15, mark + "分6300×7根C6@200"), (text.Layer, Cad.Kind(text), text.TextString));
            }
            finally { EBan.Current.BH_PB = mark; }
        }

        [Fact]
        public void RoundingOfDrawnBarFromGrid()
        {
            var rounding = EBan.Current.QZ_GaiJ;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nSDraw\n0,0\n3000,0\n0,-500\n0,500\nESC\n");
                EBan.Current.QZ_GaiJ = 100;
                Cad.GridMenu(Palettes.main_Ban, "盖筋取整", "修改已绘钢筋取整");
                Cad.Type("1500,0\n");
                var bar = (Line)Cad.ModelSpace().Single();
                Assert.Equal(100, new global::CADDraw.Shape.SteelShape(bar, bar.GetXDataForApplication("JCAD_Data_Core").AsArray()).QZ);
            }
            finally { EBan.Current.QZ_GaiJ = rounding; }
        }

        [Fact]
        public void SlabThicknessOfOutlineFromGrid()
        {
            var thickness = EBan.Current.BH_DJ;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nJiSuangMianJi\n0,0\n3000,0\n3000,2000\n0,2000\n\nESC\n");
                EBan.Current.BH_DJ = 120;
                Cad.GridMenu(Palettes.main_Ban, "板厚", "修改板厚");
                Cad.Type("3000,1000\n\n");
                Assert.Equal(120, (int)Cad.Data(Outline())[2]);
            }
            finally { EBan.Current.BH_DJ = thickness; }
        }

        [Fact]
        public void RecessMarkerErasesBarsOnItsEdges()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nLINE\n0,0\n6000,0\n\nLINE\n0,300\n6000,300\n\n");
            Cad.GridMenu(Palettes.main_Ban, "降板高差", "绘制降板");
            Cad.Type("0,0\n6000,0\n6000,4000\n0,4000\n\nESC\n");
            var text = Cad.ModelSpace().OfType<DBText>().Single();
            Assert.Equal(("结扣X筋", (short)21, "X筋架钢筋 钢筋间距:-50"), (text.Layer, Cad.Kind(text), text.TextString));
            Assert.Equal(new Point3d(3000, 2000, 0), text.Position);
            Assert.Equal(300, Cad.ModelSpace().OfType<Line>().Single().StartPoint.Y); // the bar on the edge is gone
        }

        [Fact]
        public void EdgeBarsOfSlabAroundPoint()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n" + Slab);
            Cad.Press(Cad.Button(Palettes.main_Ban, "点布加腋板"));
            Cad.Type("3000,2000\n");
            Assert.Equal(2, Bars().Count);
            Assert.All(Bars(), b => Assert.Equal(((short)13, "C8@200"), (Cad.Kind(b), (string)Cad.Data(b)[4])));
            Assert.Equal(6000 * 4000.0, Outline().Area);
        }

        [Fact]
        public void MergeHaunchBarsSelectsLinesOnly()
        {
            Cad.NewDrawing();
            var (printed, _) = Cad.Type("LINE\n0,0\n3000,0\n\nPLINE\n0,500\n3000,500\n\nTEXT\n0,1000\n200\n0\nC8@200\n"
                + "HeBingJiaYeJin\nW\n-100,-100\n4000,1500\n\n");
            Assert.Contains("1 found", printed); // the line: the polyline and the text are no haunch bars
            Assert.DoesNotContain("Exception", printed);
            Assert.Equal(3, Cad.ModelSpace().Count);
        }

        [Fact]
        public void RatioTableEditedAndSavedOnClose()
        {
            var data = EBan.Current.BanTableData;
            var settings = File.Exists("CADDraw.ini") ? File.ReadAllBytes("CADDraw.ini") : null; // saving the table saves the settings
            try
            {
                EBan.Current.BanTableData = new Dictionary<string, string> { ["1①"] = "10@200" };
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                var shown = new List<string>();
                Cad.Answering("MessageBoxForm", Yes, () => Cad.Answering("BanTable", form =>
                {
                    var grid = Cad.All(form).OfType<DataGridView>().Single();
                    Cad.Button(form, "刷新").PerformClick();
                    shown.AddRange(grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value));
                    grid.Rows.Add("2①", "12@150");
                    grid.Rows.Add("3①", "C8@200");
                    form.Close();
                }, () => Cad.Press(Cad.Button(Palettes.main_Ban, "配筋率"))));
                Assert.Equal(new[] { "1①=10@200" }, shown);
                Assert.Equal(new[] { "1①=10@200", "2①=12@150" }, EBan.Current.BanTableData.Select(p => p.Key + "=" + p.Value)); // saved; the spec refused
            }
            finally
            {
                EBan.Current.BanTableData = data;
                global::CADDraw.Forms.BanTable.BanTempDgv = null;
                if (settings == null) File.Delete("CADDraw.ini"); else File.WriteAllBytes("CADDraw.ini", settings);
            }
        }

        [Fact]
        public void CoverBarOverSupportBetweenSlabs()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nJiSuangMianJi\n0,0\n6000,0\n6000,4000\n0,4000\n\nESC\nJiSuangMianJi\n6300,0\n12300,0\n12300,4000\n6300,4000\n\nESC\n"
                + "PLINE\n5000,2000\nW\n50\n\n7300,2000\n\nTEXT\n6150,2100\n200\n0\nC10@200\n"); // the bar drawn 50 wide
            CommandLine.Type("6150,2100\n\n");
            Cad.Press(Cad.Button(Palettes.main_Ban, "识别盖筋"), MouseButtons.Right);
            Cad.Type("");
            Cad.Press(Cad.Button(Palettes.main_Ban, "识别盖筋"));
            Cad.Type("W\n-100,-100\n12400,4100\n\nESC\n");
            var bar = Cad.ModelSpace().OfType<Line>().Single();
            Assert.Equal((new Point3d(5500, 2000, 0), new Point3d(6800, 2000, 0)), (bar.StartPoint, bar.EndPoint)); // 500 past each slab edge
            Assert.Equal(("盖筋", (short)14, "C10@200", 21), (bar.Layer, Cad.Kind(bar), (string)Cad.Data(bar)[4], (int)Cad.Data(bar)[13]));
        }

        [Fact]
        public void CoverBarPickedFromBaseDrawing()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n" + Slab + "JiSuangMianJi\n0,0\n6000,0\n6000,4000\n0,4000\n\nESC\n"
                + "CLAYER\n拆图示意\nLINE\n5000,2000\n7300,2000\n\nTEXT\n5500,2100\n200\n0\nC10@200\n"); // the bar's line across the beam lines x=6000, 6300
            Cad.Press(Cad.Button(Palettes.main_Ban, "盖筋"));
            Cad.Type("W\n-400,-400\n7400,4400\n\n6150,0\n6150,4000\nESC\n"); // then its range along the beam
            var bar = Cad.ModelSpace().OfType<Line>().Single(l => l.Layer == "盖筋");
            Assert.Equal((new Point3d(5500, 2000, 0), new Point3d(6800, 2000, 0)), (bar.StartPoint, bar.EndPoint)); // 500 past each slab edge
            Assert.Equal(((short)14, "C10@200", 21), (Cad.Kind(bar), (string)Cad.Data(bar)[4], (int)Cad.Data(bar)[13]));
        }

        [Fact]
        public void CoverBarPickedOnSlabOutlineWithoutText()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n" + Slab + "CLAYER\nBan\nPLINE\n0,0\n6000,0\n6000,4000\n0,4000\nC\n"
                + "CLAYER\n拆图示意\nLINE\n5000,2000\n7300,2000\n\n"); // the slab's border, the bar's line, no bar text
            Cad.Press(Cad.Button(Palettes.main_Ban, "盖筋"));
            Cad.Type("W\n-400,-400\n7400,4400\n\n6150,0\n6150,4000\nESC\n");
            var bar = Cad.ModelSpace().OfType<Line>().Single(l => l.Layer == "盖筋");
            Assert.Equal((new Point3d(5500, 2000, 0), new Point3d(6800, 2000, 0)), (bar.StartPoint, bar.EndPoint)); // 500 past each slab edge
            Assert.Equal(((short)14, 21), (Cad.Kind(bar), (int)Cad.Data(bar)[13]));
        }

        [Fact]
        public void RatioTableRowsReadFromAnnotationTexts()
        {
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nTEXT\n0,0\n100\n0\nB1\nTEXT\n500,0\n100\n0\n1①\nTEXT\n1000,0\n100\n0\n10@200\n");
                Cad.Answering("BanTable", form => Cad.Button(form, "识别配筋率").PerformClick(), () => Cad.Press(Cad.Button(Palettes.main_Ban, "配筋率")));
                Cad.Type("W\n-100,-100\n2000,200\n\nESC\n");
                Assert.Contains(global::CADDraw.Forms.BanTable.BanTempDgv, r => r.SequenceEqual(new[] { "B1", "1① 10@200" })); // the plate's name, its bar and spacing
                var table = Application.OpenForms.OfType<global::CADDraw.Forms.BanTable>().Single(f => f.Visible); // shown again with the rows read
                Assert.Contains("B1=1① 10@200", Cad.All(table).OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value));
                table.Hide();
            }
            finally { global::CADDraw.Forms.BanTable.BanTempDgv = null; }
        }
    }
}
