using System;
using System.IO.Pipes;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.Shape;
using Xunit;
using Palettes = global::CADDraw.Palettes;

namespace Tests.CADDraw
{
    // Jobs A of the plug-in (general rebar drawing and editing: the 符号块 palette's buttons and menus, and the bar commands
    // of ToolCenter), typed at the host's command line or clicked on its palettes.
    public class RebarJobTests
    {
        /// <summary>A bar C8@200 from (0,0) to (3000,0), bound over 1000 across it: 6 bars.</summary>
        const string Bar = "SDraw\n0,0\n3000,0\n0,-500\n0,500\nESC\n";

        static SteelShape Steel(Entity e) => new SteelShape((Line)e, e.GetXDataForApplication("JCAD_Data_Core").AsArray());
        static PolyLineShape PolySteel(Entity e) => new PolyLineShape((Polyline)e, e.GetXDataForApplication("JCAD_Data_Core").AsArray());
        static SteelShape OnlyBar() => Steel(Cad.ModelSpace().Single());

        // Draw a bar

        [Fact]
        public void DrawBarFromPalette()
        {
            var number = EMenu.Current.Bh;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                EMenu.Current.Bh = "1A#";
                Cad.Press(Cad.Button(Palettes.main_ETreeView, "Draw bar"));
                Cad.Type("0,0\n3000,0\n0,-500\n0,500\nESC\n");
                var line = (Line)Cad.ModelSpace().Single();
                var bar = Steel(line);
                Assert.Equal(("变压器图元", (short)1, 3000.0), (line.Layer, Cad.Kind(line), line.Length));
                Assert.Equal(("1A#", "C8@200", 6), (bar.BH, bar.JbZj.ToString(), bar.SL)); // 1000 wide @200
                Assert.Equal("2A#", EMenu.Current.Bh); // the next bar's number
            }
            finally { EMenu.Current.Bh = number; }
        }

        [Fact]
        public void DrawPolylineBar()
        {
            Cad.NewDrawing();
            Cad.Type("Spolyg\n0,0\n3000,0\n3000,1000\n\n0,-500\n0,500\nESC\n");
            var pl = (Polyline)Cad.ModelSpace().Single();
            Assert.Equal(("变压器图元", (short)17, 3, 4000.0), (pl.Layer, Cad.Kind(pl), pl.NumberOfVertices, pl.Length));
            Assert.Equal(6, PolySteel(pl).SL);
        }

        [Fact]
        public void DrawBarRefusedWithoutDiameter()
        {
            var spec = EMenu.Current.Ggjj;
            try
            {
                Cad.NewDrawing();
                EMenu.Current.Ggjj = "";
                var (_, boxes) = Cad.Type("SDraw\n");
                Assert.Equal(new[] { "当前构件钢筋筋号为零构件号\r请在绘制前选择正确构件" }, boxes);
                Assert.Empty(Cad.ModelSpace());
            }
            finally { EMenu.Current.Ggjj = spec; }
        }

        // Convert lines to bars

        [Fact]
        public void ParallelLinesBecomeOneBar()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nLINE\n0,0\n3000,0\n\nLINE\n0,200\n3000,200\n\nLINE\n3000,400\n0,400\n\n"); // the last drawn the other way
            Cad.Press(Cad.Button(Palettes.main_ETreeView, "Line to bar"));
            Cad.Type("W\n-10,-10\n3100,500\n\n\n");
            var line = (Line)Cad.ModelSpace().Single(); // the lines are replaced
            Assert.Equal(("变压器图元", (short)1, 3, EMenu.Current.Ggjj), (line.Layer, Cad.Kind(line), Steel(line).SL, Steel(line).JbZj.ToString()));
            Assert.Equal((new Point3d(0, 200, 0), 3000.0), (line.StartPoint, line.Length));
        }

        [Fact]
        public void ArcsBecomeOnePolylineBar()
        {
            Cad.NewDrawing();
            Cad.Type("ARC\n1000,0\n707.1068,707.1068\n0,1000\nARC\n1200,0\n848.528,848.528\n0,1200\nLineToGJ\nW\n-10,-10\n1300,1300\n\n\n");
            var pl = (Polyline)Cad.ModelSpace().Single();
            Assert.Equal(((short)17, 2), (Cad.Kind(pl), PolySteel(pl).SL));
            var (from, to) = (pl.GetPoint2dAt(0), pl.GetPoint2dAt(1));
            Assert.Equal((1100.0, 0.0, 0.0, 1100.0), (Math.Round(from.X, 6), Math.Round(from.Y, 6), Math.Round(to.X, 6), Math.Round(to.Y, 6))); // between the arcs
        }

        [Fact]
        public void LineToBarSkipsBars()
        {
            Cad.NewDrawing();
            Cad.Type(Bar + "LineToGJ\n1500,0\n\n\n");
            var bar = OnlyBar();
            Assert.Equal(("1", 6), (bar.BH, bar.SL));
        }

        [Fact]
        public void LinesToSkeletonBars()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nLINE\n0,0\n3000,0\n\n");
            Cad.Press(Cad.Button(Palettes.main_ETreeView, "Line to bar"), MouseButtons.Right);
            Cad.Type("1500,0\n\n300\n");
            var line = (Line)Cad.ModelSpace().Single(e => e.Layer == "猎鹰图元");
            var bar = Steel(line);
            Assert.Equal(((short)1, "骨架线", "300", "90,300,-3000"), (Cad.Kind(line), bar.SPJType, bar.Zwz, bar.Ywz));
        }

        // Offset copy

        [Fact]
        public void OffsetCopiesTowardsPickedPoint()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nLINE\n0,0\n3000,0\n\nPLINE\n0,5000\n3000,5000\n\n");
            Cad.Press(Cad.Button(Palettes.main_ETreeView, "Offset copy"));
            Cad.Type("1500,0\n200\n1500,1000\nESC\n");
            Cad.Press(Cad.Button(Palettes.main_ETreeView, "Offset copy"));
            Cad.Type("1500,5000\n200\n1500,4000\nESC\n");
            var copies = Cad.ModelSpace().Cast<Curve>().Skip(2).ToList();
            Assert.Equal(new[] { 200.0, 400, 600, 800, 4800, 4600, 4400, 4200 }, copies.Select(c => c.StartPoint.Y)); // within the picked 1000
            Assert.All(copies, c => Assert.Equal(("变压器图元", 3000.0), (c.Layer, c.EndPoint.X - c.StartPoint.X)));
        }

        // Stirrups

        [Fact]
        public void DrawStirrupFromDialog()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n");
            Cad.Press(Cad.Button(Palettes.main_ETreeView, "Stirrup"));
            var form = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "DrawGuJin");
            try
            {
                CommandLine.Type("0,0\n3000,0\n\n");
                Cad.Dismissing(() => Cad.Button(form, "绘制钢筋").PerformClick());
            }
            finally { form.Close(); }
            var line = (Line)Cad.ModelSpace().Single(e => Cad.Kind(e) == 18);
            Assert.Equal(("猎鹰图元", 3000.0), (line.Layer, line.Length));
            Assert.Contains(line.GetXDataForApplication("JCAD_Data_Core").AsArray(), v => "JL-01".Equals(v.Value));

            Cad.Answering("DrawGuJin", dialog => // SX opens it in edit mode
            {
                Cad.All(dialog).OfType<TextBox>().Single(t => t.Name == "txBH").Text = "JL-02";
                Cad.Button(dialog, "更改钢筋说明").PerformClick();
            }, () => Cad.Type("SX\n1500,0\n"));
            Assert.Contains(Cad.ModelSpace().Single(e => Cad.Kind(e) == 18).GetXDataForApplication("JCAD_Data_Core").AsArray(), v => "JL-02".Equals(v.Value));
        }

        [Fact]
        public void StirrupDialogReopensWithAllDataGroups()
        {
            const string data = "250@550&拉筋:550&1010:15d+2C20+15d:50;50";
            var saved = global::CADDraw.Control.ETreeView.GuJinInfo;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                Cad.Press(Cad.Button(Palettes.main_ETreeView, "Stirrup"));
                var form = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "DrawGuJin");
                foreach (var (box, text) in new[] { ("txPJ", "4Φ18"), ("txData", data) }) // a short spec: the section does not refill the data box
                    Cad.All(form).OfType<TextBox>().Single(t => t.Name == box).Text = text;
                form.Close();
                Cad.Press(Cad.Button(Palettes.main_ETreeView, "Stirrup"));
                form = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "DrawGuJin");
                try { Assert.Equal(data, Cad.All(form).OfType<TextBox>().Single(t => t.Name == "txData").Text); }
                finally { form.Close(); }
            }
            finally { global::CADDraw.Control.ETreeView.GuJinInfo = saved; }
        }

        [Fact]
        public void StirrupWithSectionSpecExportsItsGroups()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n");
            EMenu.Current.HuaZhuJin = false;
            Cad.Press(Cad.Button(Palettes.main_ETreeView, "Stirrup"));
            var form = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "DrawGuJin");
            try
            {
                foreach (var (box, text) in new[] { ("txPJ", "C8@100(200)"), ("txJieM", "300x600"), ("txJMQ", "1.5H"), ("txData", "250@550&拉筋:550&1010:15d+2C20+15d:50;50") })
                    Cad.All(form).OfType<TextBox>().Single(t => t.Name == box).Text = text;
                CommandLine.Type("0,0\n6000,0\n\n");
                Cad.Dismissing(() => Cad.Button(form, "绘制钢筋").PerformClick());
            }
            finally { form.Close(); }
            using (var table = new NamedPipeServerStream("EJTable", PipeDirection.In))
            {
                var received = System.Threading.Tasks.Task.Run(() => { table.WaitForConnection(); return (System.Collections.ArrayList)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(table); });
                Cad.Type("sendm\nW\n-100,-1000\n7000,1000\n\n");
                var rows = received.Result.Cast<string[]>().Select(r => string.Join("|", r)).ToList(); // no await: the WinForms context is not pumped
                // 5900 between the start distances: 10 @100 at each end over 1.5×600, 20 @200 between
                Assert.Equal(new[] { "JL-01|箍筋135|250@550|C8|40|@100/200|", "|拉筋135|550|C8|40|@100/200|", "|1010|300 5900 300|C20|2||" }, rows);
            }
        }

        [Fact]
        public void StirrupDrawsSideBarFromItsGroup()
        {
            var saved = global::CADDraw.Control.ETreeView.GuJinInfo;
            var sideBars = EMenu.Current.HuaZhuJin;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                Cad.Press(Cad.Button(Palettes.main_ETreeView, "Stirrup"));
                var form = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "DrawGuJin");
                try
                {
                    foreach (var (box, text) in new[] { ("txPJ", "C8@100(200)"), ("txJieM", "300x600"), ("txJMQ", "1.5H"), ("txData", "250@550&集中集中2:2C14+4C20+2C16") })
                        Cad.All(form).OfType<TextBox>().Single(t => t.Name == box).Text = text;
                    Cad.All(form).OfType<CheckBox>().Single(c => c.Name == "cbHzj").Checked = true; // 绘架立
                    CommandLine.Type("0,0\n6000,0\n\n");
                    Cad.Dismissing(() => Cad.Button(form, "绘制钢筋").PerformClick());
                }
                finally { form.Close(); }
                // the group's part after ':' is top + longitudinal + bottom bars: the ends get the group's own top and bottom bars (after the 集中 bar), and no note
                var bar = Steel(Cad.ModelSpace().Single(e => Cad.Kind(e) == 1));
                Assert.Equal(("C20", 4, "1Φ10+2C14", "1Φ10+2C16", ""), (bar.JbZj.ToString(), bar.SL, bar.Zwz, bar.Ywz, bar.BZ));
            }
            finally
            {
                global::CADDraw.Control.ETreeView.GuJinInfo = saved;
                EMenu.Current.HuaZhuJin = sideBars;
            }
        }

        // Hooks

        [Fact]
        public void DrawHookAreaFromDialog()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n");
            Cad.Press(Cad.Button(Palettes.main_ETreeView, "Hook"));
            var form = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "LaGouForm");
            try { Cad.Button(form, "Draw").PerformClick(); }
            finally { form.Close(); }
            Cad.Type("0,0\n2000,1000\nESC\n");
            var pl = (Polyline)Cad.ModelSpace().Single();
            Assert.Equal(("猎鹰图元", (short)19, 2e6), (pl.Layer, Cad.Kind(pl), pl.Area));

            Cad.Answering("LaGouForm", dialog => // SX opens it in edit mode
            {
                Cad.All(dialog).OfType<TextBox>().Single(t => t.Name == "txtBH").Text = "LG2";
                Cad.Button(dialog, "Modify").PerformClick();
            }, () => Cad.Type("SX\n1000,0\n"));
            Assert.Contains(Cad.ModelSpace().Single().GetXDataForApplication("JCAD_Data_Core").AsArray(), v => "LG2".Equals(v.Value));
        }

        // Text height of bars

        [Fact]
        public void ChangeTextHeightOfBars()
        {
            var heights = EMenu.Current.ZG.ZG;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n" + Bar);
                EMenu.Current.ZG.ZG = "250,150,100";
                Cad.GridMenu(Palettes.main_ETreeView, "字高", "Change text height");
                Cad.Type("1500,0\n\n\n");
                Assert.Equal("250,150,100", OnlyBar().ZG);
            }
            finally { EMenu.Current.ZG.ZG = heights; }
        }

        // Spacing

        [Fact]
        public void MultiplyCountFromPaletteBox()
        {
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowLayerControl\n" + Bar);
                EMenu.Current.GSLZJ = "*2";
                Cad.Press(Cad.Button(Palettes.layerControl, "改数量直径"));
                Cad.Type("1500,0\nESC\n");
                Assert.Equal(12, OnlyBar().SL);
            }
            finally { EMenu.Current.GSLZJ = ""; }
        }

        [Fact]
        public void ChangeSpacingRecountsBars()
        {
            Cad.NewDrawing();
            Cad.Type(Bar + "GaiJianJu\n150\n1500,0\n\n");
            var bar = OnlyBar();
            Assert.Equal(("C8@150", 7), (bar.JbZj.ToString(), bar.SL)); // 1000 @150
        }

        [Fact]
        public void ChangeSpacingOfBarsAtOldSpacing()
        {
            var spec = EMenu.Current.Ggjj;
            try
            {
                Cad.NewDrawing();
                Cad.Type(Bar);
                EMenu.Current.Ggjj = "C8@100";
                Cad.Type("SDraw\n0,300\n3000,300\n0,-500\n0,500\nESC\nGaiJianJu\n200-150\n1500,0\n1500,300\nESC\n");
                Assert.Equal(new[] { ("C8@150", 7), ("C8@100", 10) }, Cad.ModelSpace().Select(e => (Steel(e).JbZj.ToString(), Steel(e).SL)));
            }
            finally { EMenu.Current.Ggjj = spec; }
        }

        // Merge and join

        [Fact]
        public void MergeBarSegments()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n" + Bar + "SDraw\n3000,0\n5000,0\n0,-500\n0,500\nESC\n");
            Cad.Press(Cad.Button(Palettes.layerControl, "合并钢筋"));
            Cad.Type("W\n-10,-10\n5100,10\n\n\n");
            var bar = OnlyBar();
            Assert.Equal((12, "2000+3000"), (bar.SL, bar.CD)); // lengths differing by over 100: one bar between them

            Cad.NewDrawing();
            Cad.Type(Bar + "SDraw\n0,300\n3000,300\n0,-500\n0,500\nESC\nHeBing_FB\nW\n-10,-10\n3100,310\n\n\n");
            var line = (Line)Cad.ModelSpace().Single();
            Assert.Equal((0.0, 12, ""), (line.StartPoint.Y, Steel(line).SL, Steel(line).CD)); // equal lengths: the first keeps the sum
        }

        [Fact]
        public void MergeKeepsBarsOfOtherSpec()
        {
            var spec = EMenu.Current.Ggjj;
            try
            {
                Cad.NewDrawing();
                Cad.Type(Bar);
                EMenu.Current.Ggjj = "C10@200";
                Cad.Type("SDraw\n3000,0\n5000,0\n0,-500\n0,500\nESC\nHeBing_FB\nW\n-10,-10\n5100,10\n\n\n");
                Assert.Equal(new[] { 3000.0, 2000 }, Cad.ModelSpace().Cast<Line>().Select(l => l.Length));
            }
            finally { EMenu.Current.Ggjj = spec; }
        }

        [Fact]
        public void JoinTwoBars()
        {
            Cad.NewDrawing();
            Cad.Type(Bar + "SDraw\n3500,0\n5000,0\n0,-500\n0,500\nESC\nJoinSteel\nW\n-10,-10\n5100,10\n\n\nESC\n");
            var line = (Line)Cad.ModelSpace().Single();
            Assert.Equal((new Point3d(0, 0, 0), new Point3d(5000, 0, 0)), (line.StartPoint, line.EndPoint));
        }

        // Split

        [Fact]
        public void CutBarAtPoint()
        {
            Cad.NewDrawing();
            Cad.Type(Bar + "CutSteel\n1000,0\n\n");
            var bars = Cad.ModelSpace().Cast<Line>().ToList();
            Assert.Equal(new[] { 1000.0, 2000 }, bars.Select(l => l.Length));
            Assert.All(bars, l => Assert.Equal(6, Steel(l).SL));
        }

        [Fact]
        public void CutBesideWallBarsKeepsWall()
        {
            Cad.NewDrawing();
            Cad.Type("DrawSPJ\n0,0\n3000,0\n\n\nCutSteel\n1600,950\n\nEXPLODE\nALL\n\n"); // a pick on the wall's number, on none of its bars
            Assert.Equal(new[] { 300.0, -300 }, Cad.ModelSpace().OfType<Line>().Select(l => l.StartPoint.Y));
            Assert.Contains("0001", Cad.ModelSpace().OfType<DBText>().Select(t => t.TextString)); // its number
        }

        [Fact]
        public void SplitBarCountInHalf()
        {
            Cad.NewDrawing();
            Cad.Type(Bar + "ZhaKai\n1500,0\n1500,300\n");
            var bars = Cad.ModelSpace().Cast<Line>().ToList();
            Assert.Equal(new[] { 3, 3 }, bars.Select(l => Steel(l).SL));
            Assert.Equal(300, bars[1].StartPoint.Y, 6); // the copy, where it was put
        }

        // Binding range

        [Fact]
        public void ChangeBindingRangeRecountsBars()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n" + Bar);
            Cad.Press(Cad.Button(Palettes.layerControl, "改布筋范围"));
            Cad.Type("1500,0\n\n0,-1000\n0,1000\nESC\n");
            Assert.Equal(11, OnlyBar().SL); // 2000 @200
        }

        [Fact]
        public void BindingRangeRefusedForCloseSpacing()
        {
            var spec = EMenu.Current.Ggjj;
            try
            {
                Cad.NewDrawing();
                EMenu.Current.Ggjj = "C8@40";
                Cad.Type(Bar);
                var (_, boxes) = Cad.Type("GaiBJFW\n1500,0\n\n0,-1000\n0,1000\nESC\n");
                Assert.Equal(new[] { "基础板保护层不支持修改钢筋方向！" }, boxes);
            }
            finally { EMenu.Current.Ggjj = spec; }
        }

        // Label position

        [Fact]
        public void MoveBarLabel()
        {
            Cad.NewDrawing();
            Cad.Type(Bar + "YDWZ1\n2500,0\n");
            Assert.Equal(-500, OnlyBar().Position); // the picked point's distance from the middle, less half the length
            Cad.Type("YDWZ\n700\nW\n-10,-10\n3100,10\n\nESC\n");
            Assert.Equal(200, OnlyBar().Position); // moved on by 700
            Cad.Type("YDWZ\n5000\nW\n-10,-10\n3100,10\n\nESC\n");
            Assert.Equal(1700, OnlyBar().Position); // over 2000 moves by 1500
        }

        // Attributes dialog

        [Fact]
        public void EditBarInAttributeDialog()
        {
            Cad.NewDrawing();
            Cad.Type(Bar);
            Cad.Answering("SteelAttr", form =>
            {
                Cad.All(form).OfType<TextBox>().Single(t => t.Name == "Sz").Text = "K1";
                Cad.All(form).OfType<TextBox>().Single(t => t.Name == "JFQuantity").Text = "9";
                Cad.Button(form, "确定").PerformClick();
            }, () => Cad.Type("SX\n1500,0\n"));
            Assert.Equal(("K1", 9), (OnlyBar().BH, OnlyBar().SL));
        }

        [Fact]
        public void EditOpeningRangeInAttributeDialog()
        {
            Cad.NewDrawing();
            Cad.Type(Bar);
            // a plain bar is given an opening by a range typed as its joint position, then the range is changed:
            // the range's width is kept as an opening about the bar's length
            foreach (var (range, opening) in new[] { ("1400~1600", "2900~3100"), ("1300~1700", "2800~3200") })
            {
                Cad.Answering("SteelAttr", form =>
                {
                    Cad.All(form).OfType<TextBox>().Single(t => t.Name == "Quote").Text = range;
                    Cad.Button(form, "确定").PerformClick();
                }, () => Cad.Type("SX\n1500,0\n"));
                Assert.Equal(opening, OnlyBar().CD);
            }
        }

        [Fact]
        public void OutlineAreaDialogSyncsPickedOutlines()
        {
            Cad.NewDrawing();
            Cad.Type("PickFaBanBorder\n0,0\n2000,0\n2000,1000\n0,1000\n\n3000,0\n5000,0\n5000,1000\n3000,1000\n\nESC\n");
            Cad.Answering("BanBoderAttr", form =>
            {
                Cad.All(form).OfType<TextBox>().Single(t => t.Name == "txtJmj").Text = "250";
                CommandLine.Type("3050,500\n\n");
                Cad.Button(form, "同步").PerformClick();
                Cad.Button(form, "确定").PerformClick();
            }, () => Cad.Type("SX\n50,500\n"));
            Assert.Equal(new[] { 250, 250 }, Cad.ModelSpace().OfType<Polyline>().Select(p => (int)Cad.Data(p)[2]));
        }

        // Explode

        [Fact]
        public void ExplodeBarsToPlainEntities()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n" + Bar);
            Cad.Press(Cad.Button(Palettes.layerControl, "解除"));
            Cad.Type("W\n-10,-10\n3100,10\n\nESC\n");
            var all = Cad.ModelSpace();
            Assert.All(all, e => Assert.Null(e.GetXDataForApplication("JCAD_Data_Core")));
            Assert.Contains(all.OfType<DBText>(), t => t.TextString.StartsWith("6C8@200"));
            Assert.Equal(3000, all.OfType<Polyline>().Single().GetPoint2dAt(2).X);
        }

        // Hook extension

        [Fact]
        public void ExtendBarByHookLength()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n" + Bar);
            Cad.Press(Cad.Button(Palettes.layerControl, "S钩"));
            Cad.Type("200\n100,0\nESC\n");
            var line = (Line)Cad.ModelSpace().Single();
            Assert.Equal((new Point3d(-200, 0, 0), 3200.0), (line.StartPoint, line.Length));
        }

        // Joints

        [Fact]
        public void AddJointThenChangeItsType()
        {
            var type = EMenu.Current.Jtlx;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n" + Bar + "AddJT\n1000,0\nESC\n");
                var joint = OnlyBar().JieTous.Single();
                Assert.Equal((1000, JietouType.搭接), (joint.Distance, joint.Type));
                EMenu.Current.Jtlx = "套筒";
                Cad.GridMenu(Palettes.main_ETreeView, "中间接头类型", "Change joint type");
                Cad.Type((1000 - joint.Length / 2) + ",0\nESC\n"); // the joint's middle
                Assert.Equal(JietouType.套筒, OnlyBar().JieTous.Single().Type);
            }
            finally { EMenu.Current.Jtlx = type; }
        }

        // Bar ends

        [Fact]
        public void BarEndBendsByWindowAndByPick()
        {
            var (left, right) = (EMenu.Current.Zwz, EMenu.Current.Ywz);
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n" + Bar);
                EMenu.Current.Zwz = "90 200";
                Cad.GridMenu(Palettes.main_ETreeView, "左端部弯折", "Change end bend and hook (window)");
                Cad.Type("-100,-100\n100,100\nESC\n");
                Assert.Equal(("90 200", ""), (OnlyBar().Zwz, OnlyBar().Ywz));
                EMenu.Current.Ywz = "15*d";
                Cad.GridMenu(Palettes.main_ETreeView, "右端部弯折", "Change end bend and hook (pick)");
                Cad.Type("1500,0\nESC\n"); // the middle third is no end
                Assert.Equal("", OnlyBar().Ywz);
                Cad.GridMenu(Palettes.main_ETreeView, "右端部弯折", "Change end bend and hook (pick)");
                Cad.Type("2800,0\nESC\n");
                Assert.Equal(("90 200", "15*d"), (OnlyBar().Zwz, OnlyBar().Ywz));
            }
            finally { (EMenu.Current.Zwz, EMenu.Current.Ywz) = (left, right); }
        }

        [Fact]
        public void BarEndBendByWindowOverPlainLine()
        {
            var left = EMenu.Current.Zwz;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n" + Bar + "LINE\n-50,-50\n-50,50\n\n");
                EMenu.Current.Zwz = "90 200";
                Cad.GridMenu(Palettes.main_ETreeView, "左端部弯折", "Change end bend and hook (window)");
                Cad.Type("-100,-100\n100,100\nESC\n"); // the window also takes the plain line
                Assert.Equal("90 200", Steel(Cad.ModelSpace().First()).Zwz);
            }
            finally { EMenu.Current.Zwz = left; }
        }

        [Fact]
        public void EndNamedWithoutNumberIsDrawn()
        {
            var left = EMenu.Current.LDbJT;
            try
            {
                Cad.NewDrawing();
                EMenu.Current.LDbJT = "直角_左"; // a listed end name (the one the letter s stands for)
                Cad.Type("ShowTreeView\n" + Bar + "EXPLODE\nALL\n\n");
                var mark = Cad.ModelSpace().OfType<Polyline>().Single(p => p.Length < 1000); // besides the bar's own line
                Assert.Equal((-100.0, 100.0), (Math.Round(mark.GeometricExtents.MinPoint.X), Math.Round(mark.GeometricExtents.MaxPoint.X))); // at the bar's start
            }
            finally { EMenu.Current.LDbJT = left; }
        }

        // Compute joints

        [Fact]
        public void ComputeJointsOfLongBar()
        {
            var stock = EMenu.Current.Yccd;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowLayerControl\nSDraw\n0,0\n20000,0\n0,-500\n0,500\nESC\n");
                var drawn = OnlyBar().JieTous.Count;
                EMenu.Current.Yccd = 6000;
                Cad.Press(Cad.Button(Palettes.layerControl, "计算接头"));
                Cad.Type("W\n-10,-10\n20100,10\n\nESC\n");
                Assert.Equal((2, 3), (drawn, OnlyBar().JieTous.Count)); // a joint each 9000, then each 6000
            }
            finally { EMenu.Current.Yccd = stock; }
        }

        [Fact]
        public void CriticalDistancesPlaceJoints()
        {
            Cad.NewDrawing();
            Cad.Type("SDraw\n0,0\n20000,0\n0,-500\n0,500\nESC\nComputeJTCD\n3000+4000\nW\n-10,-10\n20100,10\n\nESC\n");
            Assert.Equal(new[] { 3000, 4000, 4000, 4000, 4000 }, OnlyBar().JieTous.Select(j => j.Distance)); // was each 9000
        }

        [Fact]
        public void CriticalDistanceShorterThanJointRefused()
        {
            Cad.NewDrawing();
            var (printed, _) = Cad.Type("ComputeJTCD\n500\nESC\n");
            Assert.Contains("临界距离不合法", printed);
        }

        // Shared count

        [Fact]
        public void ShareCountOverReferenceLines()
        {
            var spec = EMenu.Current.Ggjj;
            try
            {
                Cad.NewDrawing();
                Cad.Type(Bar);
                EMenu.Current.Ggjj = "2C8@200";
                var (_, boxes) = Cad.Type("EJJDFBJ\nW\n-10,-10\n3100,10\n\n0,-1000\n2000,-1000\n\nESC\n");
                var reference = Steel(Cad.ModelSpace().Last());
                Assert.Equal(new[] { "Total: 11\nUpdate the bars?" }, boxes);
                Assert.Equal("(200) N=11)", reference.BZ);
            }
            finally { EMenu.Current.Ggjj = spec; }
        }

        // Shared count

        [Fact]
        public void ShareCountRefusedWithoutCount()
        {
            Cad.NewDrawing();
            var (_, boxes) = Cad.Type("EJJDFBJ\n");
            Assert.Equal(new[] { "Bar count of the current component is zero" }, boxes);
        }
    }
}
