using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using Xunit;
using Palettes = global::CADDraw.Palettes;

namespace Tests.CADDraw
{
    // Job G of the plug-in (text and numbering), typed at the host's command line or clicked on its palettes.
    public class TextJobTests
    {
        static Database Db => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

        /// <summary>The numbers (XData element 3) of the drawing's plug-in bars, in drawing order.</summary>
        static List<string> Numbers() => Cad.ModelSpace().OfType<Line>().Select(l => (string)l.GetXDataForApplication("JCAD_Data_Core").AsArray()[3].Value).ToList();

        static List<DBText> Texts() => Cad.ModelSpace().OfType<DBText>().ToList();

        /// <summary>Adds layers a user's drawing has (the host's CLAYER, as AutoCAD's, only sets existing ones).</summary>
        static void AddLayers(params string[] names)
        {
            using (var tr = Db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(Db.LayerTableId, OpenMode.ForWrite);
                foreach (var name in names)
                {
                    var layer = new LayerTableRecord { Name = name };
                    table.Add(layer);
                    tr.AddNewlyCreatedDBObject(layer, true);
                }
                tr.Commit();
            }
        }

        const string ThreeBars = "SDraw\n2000,0\n5000,0\n2000,-500\n2000,500\nESC\nSDraw\n0,1000\n3000,1000\n0,500\n0,1500\nESC\nSDraw\n0,2000\n2000,2000\n0,1500\n0,2500\nESC\n";
        const string AllBars = "W\n-100,-1000\n6000,3000\n\n";

        // Renumber plug-in objects

        [Fact]
        public void RenumberBarsInSequenceOrByPosition()
        {
            Cad.NewDrawing();
            Cad.Type(ThreeBars + "ReNumBer\n1/D\n" + AllBars + "ESC\n");
            Assert.Equal(new[] { "1", "2", "3" }, Numbers()); // in the order picked
            Cad.Type("ReNumBer\n1/D/C\n" + AllBars + "ESC\n");
            Assert.Equal(new[] { "3", "1", "2" }, Numbers()); // from left to right: the first bar starts at 2000
        }

        [Fact]
        public void RenumberIdenticalBarsAlikeOrAllOneNumber()
        {
            Cad.NewDrawing();
            Cad.Type(ThreeBars + "ReNumBer\n1/A\n" + AllBars + "ESC\n");
            Assert.Equal(new[] { "1", "1", "2" }, Numbers()); // the two 3000 bars are alike
            Cad.Type("ReNumBer\n5/G\n" + AllBars + "ESC\n");
            Assert.Equal(new[] { "5", "5", "5" }, Numbers());
        }

        // Prefix and suffix

        [Fact]
        public void PrefixSuffixAddedAndRemoved()
        {
            Cad.NewDrawing();
            Cad.Type("SDraw\n0,0\n3000,0\n0,-500\n0,500\nESC\nAddPrefixSuffix\nKL\n3000,0\n\nESC\nAddPrefixSuffix\n-x\n3000,0\n\nESC\n");
            Assert.Equal("KL1x", Numbers().Single());
            Cad.Type("AddPrefixSuffix\n/KL\n3000,0\n\nESC\n");
            Assert.Equal("1x", Numbers().Single());
        }

        // One number for the slab bars of a region

        [Fact]
        public void OneSlabNumberForBarsOfRegion()
        {
            Cad.NewDrawing();
            Cad.Type("SDraw\n0,0\n3000,0\n0,-500\n0,500\nESC\nSDraw\n0,1000\n3000,1000\n0,500\n0,1500\nESC\nHeBingBanBianHao\n" + AllBars);
            var bars = Cad.ModelSpace().Cast<Line>().Select(l => l.GetXDataForApplication("JCAD_Data_Core").AsArray()).ToList();
            Assert.All(bars, x => Assert.Equal(((short)13, "GB1"), ((short)x[1].Value, (string)x[3].Value))); // a one-letter number becomes GB1
            Assert.Single(bars.Select(x => x[19].Value).Distinct()); // one slab sign
            Assert.All(Cad.ModelSpace(), l => Assert.Equal("底筋", l.Layer));
        }

        // Beam numbering

        [Fact]
        public void GirderNumbersByLabel()
        {
            Cad.NewDrawing();
            Cad.Type("TEXT\n0,0\n300\n0\nKL1\nTEXT\n2000,0\n300\n0\nKL1\nTEXT\n4000,0\n300\n0\nKL2\nTEXT\n6000,0\n300\n0\nL3\nEJLBH\nKL 1 1 500\nW\n-100,-100\n8000,500\n\n");
            var numbers = Texts().Where(t => t.Layer == "WZ").ToList();
            Assert.Equal(new[] { "1号", "构件号2构件号", "1号", "构件号2构件号", "2号", "构件号1构件号" }, numbers.Select(t => t.TextString));
            Assert.Equal(new[] { 0.0, 2000, 4000 }, numbers.Where(t => !t.TextString.StartsWith("构件")).Select(t => Math.Round(t.Position.X, 6)));
            Assert.All(numbers, t => Assert.Equal((500.0, 300.0), (t.Height, Math.Round(t.Position.Y, 6)))); // above each label (by its height), as high as the spacing
        }

        // Count labels by prefix

        [Fact]
        public void CountLabelsByPrefix()
        {
            Cad.NewDrawing();
            Cad.Type("TEXT\n0,0\n300\n0\nG1\nTEXT\n0,1000\n300\n0\nG2\nTEXT\n0,2000\n300\n0\nG1\nTEXT\n0,3000\n300\n0\nB5\nShuLiangTongJi\nG\nW\n-100,-1000\n4000,4000\n\n5000,0\n");
            var column = Texts().Skip(4).ToList();
            Assert.Equal(new[] { "统计结果：G\n", "G1:2", "G2:1", "总个数：3" }, column.Select(t => t.TextString));
            Assert.Equal(new[] { 0.0, -450, -900, -1350 }, column.Select(t => t.Position.Y));
        }

        // Join texts

        [Fact]
        public void JoinTwoTexts()
        {
            Cad.NewDrawing();
            Cad.Type("TEXT\n0,0\n300\n0\nAB\nTEXT\n1000,0\n300\n0\nCD\nTextJoin\n-\nW\n-100,-100\n2000,500\n\nESC\n");
            Assert.Equal("AB-CD", Texts().Single().TextString);
        }

        [Fact]
        public void JoinStackedLinesTopDown()
        {
            Cad.NewDrawing();
            Cad.Type("TEXT\n0,0\n300\n0\nB\nTEXT\n0,400\n300\n0\nA\nTEXT\n0,3000\n300\n0\nFAR\nTextJoin\n空\nW\n-100,-100\n2000,3500\n\nESC\n");
            Assert.Equal(new[] { "AB", "FAR" }, Texts().Select(t => t.TextString)); // lines less than 1.5 heights apart join top down, the far one stays
        }

        [Fact]
        public void RightClickJoinsTextUnderneath()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\nTEXT\n0,0\n300\n0\nABCDEFGH\nTEXT\n50,-400\n300\n0\nIJKLMNOP\n");
            try
            {
                Cad.Press(Cad.Button(Palettes.dwgTool, "文字合并"), MouseButtons.Right);
                Cad.Type("-\nW\n-100,-1000\n5000,500\n\nESC\n");
                Assert.Equal("ABCDEFGH-IJKLMNOP", Texts().Single().TextString); // the text within 2.4 heights under it
            }
            finally { global::CADDraw.Control.DwgTool.option_join = 0; }
        }

        // Sum the numbers in texts

        [Fact]
        public void SumNumbersInTexts()
        {
            Cad.NewDrawing();
            Cad.Type("TEXT\n0,1000\n300\n0\nL=12.5\nTEXT\n0,2000\n300\n0\n7\nTEXT\n0,3000\n300\n0\nxx\nShuJuHeJi\nW\n-100,900\n2000,3500\n\n5000,0\n");
            var sum = Texts().Last();
            Assert.Equal(("2个数据，合计：19.5", 400.0, "Ban"), (sum.TextString, sum.Height, sum.Layer));
        }

        // Delete overlapping duplicates

        [Fact]
        public void DeleteOverlappingDuplicateTexts()
        {
            Cad.NewDrawing();
            var (_, boxes) = Cad.Type("TEXT\n0,0\n300\n0\nAB\nTEXT\n3,2\n300\n0\nAB\nTEXT\n3,2000\n300\n0\nAB\nTEXT\n0,1000\n300\n0\nCD\nShanChuChongDieWenZi\nW\n-100,-100\n2000,2500\n\n");
            Assert.Equal(new[] { "共删除1个重叠文字" }, boxes);
            Assert.Equal(new[] { 0.0, 1000, 2000 }, Texts().Select(t => t.Position.Y).OrderBy(y => y));
        }

        // Texts to layers by direction

        [Fact]
        public void SplitTextsByDirection()
        {
            Cad.NewDrawing();
            Cad.Type("TEXT\n0,0\n300\n0\nAB\nTEXT\n1000,500\n300\n90\nCD\nTEXT\n2000,500\n300\n180\nEF\n");
            using (var tr = Db.TransactionManager.StartTransaction())
            {
                foreach (var t in Texts()) ((Entity)tr.GetObject(t.ObjectId, OpenMode.ForWrite)).ColorIndex = 1;
                tr.Commit();
            }
            Cad.Type("TEXT_SpliLayer\nC\n-100,-100\n2500,2500\n\n");
            Assert.Equal(new[] { "TEXT_HOR", "TEXT_VER", "TEXT_HOR" }, Texts().Select(t => t.Layer));
            Assert.All(Texts(), t => Assert.Equal(256, t.ColorIndex)); // ByLayer
        }

        // 乱码处理 (LuanMaChuLi), 图纸处理 (EJTZCL) and 多行文字转单行 (MTEXT_TEXT): the rebar-symbol table QM.txt (shipped beside CADDraw.dll,
        // read when the palettes open) turns the fonts' grade codes into letters

        [Fact]
        public void GradeCodesBecomeLetters()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nTEXT\n0,0\n300\n0\n%%13210@200\nLuanMaChuLi\nALL\n\n");
            Assert.Equal("C10@200", Texts().Single().TextString);
            Cad.Type("TEXT\n0,1000\n300\n0\n%%13112@150\nEJTZCL\nW\n-100,900\n3000,1500\n\nESC\n"); // its selection takes texts
            Assert.Equal(new[] { "C10@200", "B12@150" }, Texts().Select(t => t.TextString));
            Cad.Type("MTEXT\n0,3000\n3000,2500\n%%13310@100\\Psecond line\nMTEXT_TEXT\nW\n-100,2000\n3000,3100\n\n"); // 多行文字转单行: a text a line
            Assert.Equal(new[] { "C10@200", "B12@150", "D10@100", "second line" }, Texts().Select(t => t.TextString));
        }

        [Fact]
        public void MTextLinesKeepTheirLayer()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n-LAYER\nM\n文字\n\nMTEXT\n0,3000\n3000,2500\nabc\\Pdef\nCLAYER\n0\nMTEXT_TEXT\nW\n-100,2000\n3000,3100\n\n");
            Assert.Equal(new[] { ("abc", "文字"), ("def", "文字") }, Texts().Select(t => (t.TextString, t.Layer))); // the MText's layer, not the current one
        }

        // Explode blocks to text

        [Fact]
        public void ExplodeBlockWithAttributeToText()
        {
            Cad.NewDrawing();
            Cad.Type("LINE\n0,0\n500,0\n\nATTDEF\nNO\n?\n0,100\n200\nBLOCK\nTAG\n0,0\nW\n-100,-100\n600,400\n\nINSERT\nTAG\n1000,0\nA1\n");
            Cad.Type("QianLiFenJieKuai\nW\n-100,-100\n3000,1000\n\n");
            var parts = Cad.ModelSpace();
            Assert.Equal(new[] { "Line", "DBText" }, parts.Select(e => e.GetType().Name));
            Assert.Equal((new Point3d(1000, 0, 0), new Point3d(1500, 0, 0)), (((Line)parts[0]).StartPoint, ((Line)parts[0]).EndPoint));
            var text = (DBText)parts[1]; // the attribute's value, as plain text
            Assert.Equal(("A1", new Point3d(1000, 100, 0), 200.0), (text.TextString, text.Position, text.Height));
        }

        // Search texts by keyword

        [Fact]
        public void SearchTextsAndCentreOnOne()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\nTEXT\n0,0\n300\n0\nKL2 C8\nTEXT\n5000,3000\n300\n0\nKL1 C10\nTEXT\n0,6000\n300\n0\nL5\n");
            Cad.Press(Cad.Button(Palettes.layerControl, "检索"));
            var form = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "RetrievalForm");
            try
            {
                Cad.All(form).OfType<TextBox>().Single().Text = "KL";
                CommandLine.Type("W\n-100,-100\n9000,9000\n\n");
                Cad.Button(form, "检索").PerformClick();
                Application.DoEvents();
                var list = Cad.All(form).OfType<ListBox>().Single();
                Assert.Equal(new[] { "KL2 C8", "KL1 C10" }, list.Items.Cast<object>().Select(i => i.ToString()));
                list.SelectedIndex = 1;
                var centre = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView().CenterPoint;
                var extents = Texts()[1].GeometricExtents;
                Assert.Equal(new Point2d((extents.MinPoint.X + extents.MaxPoint.X) / 2, (extents.MinPoint.Y + extents.MaxPoint.Y) / 2), centre);
            }
            finally { form.Close(); }
        }

        // Reformat reference annotations

        [Fact]
        public void ReformatReferenceAnnotations()
        {
            Cad.NewDrawing();
            AddLayers("概要车牌底图", "线路里程标注", "横跨线路左右里程中心底图");
            Cad.Type("CLAYER\n概要车牌底图\nCIRCLE\n10000,0\n20\nCLAYER\n线路里程标注\nTEXT\n20000,0\n100\n0\nK12+300\n" +
                "CLAYER\n横跨线路左右里程中心底图\nTEXT\n20100,-600\n100\n0\n12\nEJZWZFD\n150\nW\n9000,-2000\n30000,1000\n\n");
            var circle = Cad.ModelSpace().OfType<Circle>().Single();
            Assert.Equal((40.0, "支读参考线"), (circle.Radius, circle.Layer));
            var texts = Texts();
            Assert.Equal(200, texts[0].Height); // the mileage text: at least the height asked + 50
            Assert.Equal((new Point3d(20030, -200, 0), 150.0), (texts[1].Position, texts[1].Height)); // the number under it is stacked below it
        }

        // Compress a drawing region

        [Fact]
        public void CompressRegionAlongPickedDirection()
        {
            Cad.NewDrawing();
            Cad.Type("PLINE\n0,0\n3000,0\n3000,2000\n0,2000\nC\nTEXT\n600,1500\n100\n0\nA\nTEXT\n1500,1500\n100\n0\nB\nTEXT\n200,500\n100\n0\n仅供参考\n" +
                "EJLJBSF\n3000,1000\n0,1000\n1000,1000\n0.5\nESC\nESC\n");
            Assert.Equal(new[] { ("A", 300.0), ("B", 1000.0) }, Texts().Select(t => (t.TextString, t.Position.X))); // within the span halved, beyond it moved by half the span
            Assert.Equal(2500, Cad.ModelSpace().OfType<Polyline>().Single().GetPoint2dAt(1).X);
        }

        // Pick a number from text into the settings

        [Fact]
        public void PickNumberFromTextIntoSettings()
        {
            var number = EMenu.Current.Bh;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nTEXT\n0,0\n300\n0\n007#\n");
                CommandLine.Type("100,100\n\n");
                Cad.GridMenu(Palettes.main_ETreeView, "编号", "Pick number");
                Assert.Equal("7", EMenu.Current.Bh);
            }
            finally { EMenu.Current.Bh = number; }
        }
    }
}
