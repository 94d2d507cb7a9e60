using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using Xunit;
using Palettes = global::CADDraw.Palettes;
using FaBanChengTai = global::CADDraw.Control.FaBanChengTai;

namespace Tests.CADDraw
{
    // Jobs D of the plug-in (raft and pile cap: the 负板和楼梯 palette and its commands), typed at the host's command line or
    // clicked on the palette. The raft's bar specs are set first, as a user fills the palette's X向钢筋/Y向钢筋 rows.
    public class RaftJobTests
    {
        static List<Line> GridLines() => Cad.ModelSpace().OfType<Line>().Where(l => l.Layer == "腹板网筋").ToList();

        /// <summary>Runs a raft job with the palette open and the X/Y specs C12@200 and C14@250, then puts the settings back.</summary>
        static void WithSpecs(Action job)
        {
            var (x, y, mode, number) = (EFaBan.Current.JBZJ_FB_X, EFaBan.Current.JBZJ_FB_Y, FaBanChengTai.FB_CT_ZD, EFaBan.Current.BianHao_CT);
            try
            {
                EFaBan.Current.JBZJ_FB_X = "C12@200";
                EFaBan.Current.JBZJ_FB_Y = "C14@250";
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                job();
            }
            finally { (EFaBan.Current.JBZJ_FB_X, EFaBan.Current.JBZJ_FB_Y, FaBanChengTai.FB_CT_ZD, EFaBan.Current.BianHao_CT) = (x, y, mode, number); }
        }

        // Raft rebar grid in an outline

        [Fact]
        public void RaftGridInDrawnOutline() => WithSpecs(() =>
        {
            Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "画筏板"));
            Cad.Type("0,0\n2000,0\n2000,1000\n0,1000\n\nESC\n");
            var grid = GridLines();
            Assert.All(grid, l => Assert.Equal(5, Cad.Kind(l)));
            Assert.Equal(new[] { 100.0, 300, 500, 700, 900 }, grid.Where(l => l.StartPoint.Y == l.EndPoint.Y).Select(l => l.StartPoint.Y)); // @200 inside the cover of 50
            Assert.Equal(8, grid.Count(l => l.StartPoint.X == l.EndPoint.X)); // @250 across 1900
            var outline = Cad.ModelSpace().OfType<Polyline>().Single();
            Assert.Equal(("Ban", true, (short)0), (outline.Layer, outline.Closed, Cad.Kind(outline)));
        });

        [Fact]
        public void RaftGridInPickedCircleNotInOpenPolyline() => WithSpecs(() =>
        {
            Cad.Type("CIRCLE\n0,0\n1000\nPLINE\n3000,0\n4000,0\n4000,1000\n\n");
            Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "选筏板边"));
            Cad.Type("1000,0\n");
            Assert.Equal(950, Cad.ModelSpace().OfType<Circle>().Single(c => c.Layer == "Ban").Radius); // the cover's circle
            var grid = GridLines();
            Assert.Contains(grid, l => l.StartPoint.Y == l.EndPoint.Y);
            Assert.Contains(grid, l => l.StartPoint.X == l.EndPoint.X);
            Assert.All(grid, l => Assert.Equal((950.0, 950.0), (Math.Round(l.StartPoint.DistanceTo(Point3d.Origin), 6), Math.Round(l.EndPoint.DistanceTo(Point3d.Origin), 6)))); // cut at the cover's circle
            var (_, boxes) = Cad.Type("SCFaBanBorder\n4000,500\n");
            Assert.Equal(new[] { "多段线没有闭合，请先闭合筏板边线" }, boxes);
        });

        // Generate raft / pile-cap bars from grid lines

        [Fact]
        public void RaftBarsFromGridLines() => WithSpecs(() =>
        {
            Cad.Type("PickFaBanBorder\n0,0\n2000,0\n2000,1000\n0,1000\n\nESC\n");
            Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "生成筏板"));
            Cad.Type("W\n-100,-100\n2100,1100\n\nESC\n");
            var bars = Cad.ModelSpace().OfType<Line>().Where(l => l.Layer != "腹板网筋").ToList();
            Assert.Equal(new[] { "腹板X筋", "腹板Y筋" }, bars.Select(b => b.Layer).OrderBy(n => n));
            Assert.All(bars, b => Assert.Equal(6, Cad.Kind(b)));
        });

        [Fact]
        public void PileCapBlockFromGridLines() => WithSpecs(() =>
        {
            Cad.Type("PickFaBanBorder\n0,0\n2000,0\n2000,1000\n0,1000\n\nESC\n");
            CommandLine.Type("W\n-100,-100\n2100,1100\n\n\n"); // 编号's right click starts the numbers again and renumbers the selection (no bars yet), then asks again
            Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "编号"), MouseButtons.Right);
            Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "生成承台"));
            Cad.Type("W\n-100,-100\n2100,1100\n\n5000,0\nESC\n");
            var cap = Cad.ModelSpace().OfType<BlockReference>().Single();
            Assert.Equal((6, new Point3d(5000, 0, 0)), (Cad.Kind(cap), cap.Position));
            using (var tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                Assert.Equal(2, ((BlockTableRecord)tr.GetObject(cap.BlockTableRecord, OpenMode.ForRead)).Cast<ObjectId>().Count(id => tr.GetObject(id, OpenMode.ForRead) is Line)); // its X and its Y bar
            Assert.Equal("2#-CT", EFaBan.Current.BianHao_CT); // the cap took the first number, the next is counted up
        });

        [Fact]
        public void TwoPileCapsInOneDrawing() => WithSpecs(() =>
        {
            foreach (var x in new[] { 0, 3000 })
            {
                Cad.Type($"PickFaBanBorder\n{x},0\n{x + 2000},0\n{x + 2000},1000\n{x},1000\n\nESC\n");
                Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "生成承台"));
                Cad.Type($"W\n{x - 100},-100\n{x + 2100},1100\n\n{x},5000\nESC\n");
            }
            Assert.Equal(new[] { 0.0, 3000 }, Cad.ModelSpace().OfType<BlockReference>().Select(b => b.Position.X));
        });

        // Shorten alternate pile-cap bars

        [Fact]
        public void ShortenEveryOtherInnerBar() => WithSpecs(() =>
        {
            Cad.Type("PickFaBanBorder\n0,0\n3000,0\n3000,3000\n0,3000\n\nESC\n");
            Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "承台缩尺"));
            Cad.Type("W\n-100,-100\n3100,3100\n\nESC\n");
            var rows = GridLines().Where(l => l.StartPoint.Y == l.EndPoint.Y).OrderBy(l => l.StartPoint.Y).ToList();
            Assert.Equal(2900, rows.First().Length, 6); // the outer bars keep their length
            Assert.Equal(2900, rows.Last().Length, 6);
            Assert.Equal(new[] { 2700.0, 2700, 2700 }, rows.Skip(1).Take(3).Select(l => Math.Round(l.Length)));
            Assert.Equal((250.0, 50.0), (rows[1].StartPoint.X, rows[2].StartPoint.X)); // shortened at alternate ends
        });

        // Extend bars along a fence

        [Fact]
        public void ExtendGridLinesCrossedByFence() => WithSpecs(() =>
        {
            var extension = EFaBan.Current.YS_QG;
            try
            {
                EFaBan.Current.YS_QG = "300";
                Cad.Type("PickFaBanBorder\n0,0\n3000,0\n3000,1000\n0,1000\n\nESC\nEJFB_YanShen\n2900,-100\n2900,1100\nESC\n");
                var rows = GridLines().Where(l => l.StartPoint.Y == l.EndPoint.Y).ToList();
                Assert.Equal(5, rows.Count);
                Assert.All(rows, l => Assert.Equal((50.0, 3250.0), (l.StartPoint.X, l.EndPoint.X))); // the end near the fence, by 延伸 300
            }
            finally { EFaBan.Current.YS_QG = extension; }
        });

        // Cut raft bars

        [Fact]
        public void CutGridLinesAlongLineOrEveryOther() => WithSpecs(() =>
        {
            Cad.Type("PickFaBanBorder\n0,0\n3000,0\n3000,1000\n0,1000\n\nESC\nLineCut\n1500,-100\n1500,1100\nESC\n");
            var rows = GridLines().Where(l => l.StartPoint.Y == 100).OrderBy(l => l.StartPoint.X).ToList();
            Assert.Equal((new Point3d(50, 100, 0), new Point3d(1500, 100, 0), new Point3d(2950, 100, 0)), (rows[0].StartPoint, rows[1].StartPoint, rows[1].EndPoint));

            var box = Cad.All(Palettes.main_FaBanChengTai).OfType<CheckBox>().Single(c => c.Text == "隔一断一");
            try
            {
                typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
                Cad.NewDrawing();
                Cad.Type("PickFaBanBorder\n0,0\n3000,0\n3000,1000\n0,1000\n\nESC\nLineCut\n1500,-100\n1500,1100\nESC\n");
                Assert.Equal(new[] { 2, 1, 2, 1, 2 }, GridLines().Where(l => l.StartPoint.Y == l.EndPoint.Y).GroupBy(l => l.StartPoint.Y).OrderBy(g => g.Key).Select(g => g.Count()));
            }
            finally { box.Checked = false; FaBanChengTai.IsGYDY = false; }
        });

        [Fact]
        public void CutGridLinesByRectangle() => WithSpecs(() =>
        {
            Cad.Type("PickFaBanBorder\n0,0\n3000,0\n3000,3000\n0,3000\n\nESC\n");
            int before = GridLines().Count;
            Cad.Type("RecCut\n1000,1000\n2000,2000\nESC\n");
            var grid = GridLines();
            Assert.True(grid.Count > before);
            Assert.DoesNotContain(grid, l => l.GetClosestPointTo(new Point3d(1500, 1500, 0), false).DistanceTo(new Point3d(1500, 1500, 0)) < 1);
        });

        // Pile-cap table

        [Fact]
        public void PileCapTableRowIntoSettings() => WithSpecs(() =>
        {
            var saved = (EFaBan.Current.ChengTaiBiaoData, EFaBan.Current.SPJ_FB, EFaBan.Current.SPJ_JK, EFaBan.Current.PD_JK);
            bool ini = File.Exists("CADDraw.ini");
            try
            {
                var boxes = Cad.Dismissing(() => Cad.Answering("ChengTaiTable", form =>
                {
                    var grid = Cad.All(form).OfType<DataGridView>().Single();
                    grid.Rows.Add("CT1", "", "", "C16@150", "C18@150", "C12@200", "C10@200");
                    Cad.Button(form, "保存").PerformClick(); // refused: the row has no 方式
                    grid[1, 0].Value = "承台20";
                    form.GetType().GetMethod("Dgv1_CellMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(form, new object[] { grid, new DataGridViewCellMouseEventArgs(0, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)) });
                    Cad.Button(form, "保存").PerformClick();
                    form.Close();
                }, () => Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "承台表"))));
                Assert.Equal(new[] { "存在空白方式" }, boxes);
                Assert.Equal(("C16@150", "C18@150", "C12@200"), (EFaBan.Current.JBZJ_FB_X, EFaBan.Current.JBZJ_FB_Y, EFaBan.Current.SPJ_FB));
                Assert.Equal("C18@150", EFaBan.Current.ChengTaiBiaoData["CT1"][4]);
            }
            finally
            {
                (EFaBan.Current.ChengTaiBiaoData, EFaBan.Current.SPJ_FB, EFaBan.Current.SPJ_JK, EFaBan.Current.PD_JK) = saved;
                if (!ini) File.Delete("CADDraw.ini");
            }
        });

        [Fact]
        public void PileCapTableExportRefusedWritesNoFile() => WithSpecs(() =>
        {
            var saved = FaBanChengTai.ChengTaiTempDgv;
            var file = Path.Combine(Path.GetTempPath(), "承台表-export-test.txt");
            bool folder = Directory.Exists(@"D:\ZenmeZo\ChengTaiTable");
            try
            {
                var boxes = Cad.Dismissing(() => Cad.Answering("ChengTaiTable", form =>
                {
                    var grid = Cad.All(form).OfType<DataGridView>().Single();
                    grid.Rows.Clear();
                    grid.Rows.Add("CT1", "承台20", "", "C16@150", "C18@150", "C12@200", "C10@200");
                    grid.Rows.Add("CT1", "承台30", "", "C16@150", "C18@150", "C12@200", "C10@200"); // the same 编号 twice
                    Cad.SavingAs(file, () => Cad.Button(form, "导出").PerformClick());
                    grid.Rows.Clear();
                    form.Close();
                }, () => Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "承台表"))));
                Assert.Equal("承台编号CT1重复", boxes[0]); // then closing asks to keep the changed grid
                Assert.False(File.Exists(file)); // refused: the stored table is not exported instead
            }
            finally
            {
                FaBanChengTai.ChengTaiTempDgv = saved;
                File.Delete(file);
                if (!folder && Directory.Exists(@"D:\ZenmeZo\ChengTaiTable")) // the export's default folder, made by the button: Mono only deletes it moved
                {
                    Directory.Move(@"D:\ZenmeZo\ChengTaiTable", file);
                    Directory.Delete(file);
                }
            }
        });

        [Fact]
        public void PileCapTableReadKeepsSavedRows() => WithSpecs(() =>
        {
            var saved = (EFaBan.Current.ChengTaiBiaoData, FaBanChengTai.ChengTaiTempDgv);
            try
            {
                // as at start: the saved table in the settings, the table form not opened yet
                EFaBan.Current.ChengTaiBiaoData = new Dictionary<string, string[]> { ["CT1"] = new[] { "CT1", "承台20", "", "C16@150", "C18@150", "C12@200", "C10@200" } };
                FaBanChengTai.ChengTaiTempDgv = null;
                Cad.Type("TEXT\n0,0\n300\n0\nCT2\nTEXT\n1000,0\n300\n0\n承台30\nTEXT\n2000,0\n300\n0\nC16@150\nTEXT\n3000,0\n300\n0\nC18@150\n");
                Cad.Type("Get_ChengTaiBiao\nW\n-100,-100\n6000,500\n\n");
                Assert.Equal(new[] { "CT1", "CT2" }, FaBanChengTai.ChengTaiTempDgv.Select(row => row[0])); // the saved row stays, the read one is added
            }
            finally
            {
                foreach (Form form in Application.OpenForms.OfType<global::CADDraw.Forms.ChengTaiTable>().ToArray()) form.Hide();
                (EFaBan.Current.ChengTaiBiaoData, FaBanChengTai.ChengTaiTempDgv) = saved;
            }
        });

        // Merge 4 brace bars into one

        [Fact]
        public void MergeFourBarsIntoCornerBrace() => WithSpecs(() =>
        {
            var delete = EFaBan.Current.IsDelWGX_SC;
            try
            {
                EFaBan.Current.JBZJ_FB_Y = "C12@200";
                EFaBan.Current.IsDelWGX_SC = IsDelWGX.删除;
                Cad.Type("PickFaBanBorder\n0,0\n1000,0\n1000,1000\n0,1000\n\n5000,0\n6000,0\n6000,1000\n5000,1000\n\nESC\nShengChengFaBan\nW\n-100,-100\n6100,1100\n\nESC\n");
                Assert.Equal(4, Cad.ModelSpace().OfType<Line>().Count(l => Cad.Kind(l) == 6));
                Assert.Empty(GridLines()); // 删除: the grid lines go once the bars are made
                Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "斜角撑"));
                Cad.Type("200,500\n5200,500\n500,200\n5500,200\n\n");
                var brace = Cad.ModelSpace().OfType<Line>().Single(l => Cad.Kind(l) == 6);
                Assert.Equal("水平斜角撑", brace.GetXDataForApplication("JCAD_Data_Core").AsArray()[18].Value);
            }
            finally { EFaBan.Current.IsDelWGX_SC = delete; }
        });

        // Slope calculator

        [Fact]
        public void SlopeFromDepthAndWidth() => WithSpecs(() =>
        {
            var (depth, width, slope, cover) = (EFaBan.Current.KS_JK, EFaBan.Current.PK_JK, EFaBan.Current.PD_JK, EFaBan.Current.BHC_FB);
            try
            {
                (EFaBan.Current.KS_JK, EFaBan.Current.PK_JK, EFaBan.Current.BHC_FB) = ("3000", "1500", "50"); // 保护层 is read as the pit's formwork height
                Cad.GridMenu(Palettes.main_FaBanChengTai, "坡度", "计算坡度");
                Assert.Equal("63", EFaBan.Current.PD_JK);
            }
            finally { (EFaBan.Current.KS_JK, EFaBan.Current.PK_JK, EFaBan.Current.PD_JK, EFaBan.Current.BHC_FB) = (depth, width, slope, cover); }
        });
    }
}
