using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using MuBan = global::CADDraw.MoBan.MuBan;
using Palettes = global::CADDraw.Palettes;

namespace Tests.CADDraw
{
    // Job F of the plug-in (formwork): the commands typed at the host's command line and the 模板视口 palette
    // (ShowMuBanRightForm). The left palette 校管梁 & 板 keeps its licence check and stays closed (StartTests).
    public class FormworkJobTests
    {
        /// <summary>The plug-in's XData of an entity, [1] its kind.</summary>
        static List<Polyline> Kind(int kind) => Cad.ModelSpace().OfType<Polyline>().Where(p => p.GetXDataForApplication("JCAD_Data_Core") is ResultBuffer x && (short)x.AsArray()[1].Value == kind).ToList();

        /// <summary>Runs a job with the formwork number setting 编号 set (its numbers then read ZA1, ZA2 …) and puts it back.</summary>
        static void Numbered(string bh, Action job)
        {
            var old = MuBan.Current.BH;
            MuBan.Current.BH = bh;
            try { job(); }
            finally { MuBan.Current.BH = old; }
        }

        // 绘制构件

        [Fact]
        public void DrawWallOutlinesNumbered()
        {
            Numbered(new MuBan().BH, () => // the default number
            {
                Cad.NewDrawing();
                Cad.Type("EJMBHZGJ\n0,0\n\n");
                Assert.Equal(("ZA1B", 0), (MuBan.Current.BH, Cad.ModelSpace().Count)); // Enter before the second corner: nothing
                Cad.Type("EJMBHZGJ\n0,0\n3000,200\nEJMBHZGJ\n0,1000\n200,4000\n");
                var walls = Kind(40);
                Assert.Equal(new[] { "ZA1", "ZA2" }, walls.Select(w => (string)Cad.Data(w)[4]));
                Assert.All(walls, w => Assert.Equal(("0M-CXQ", (short)2, 600000.0, true), (w.Layer, (short)Cad.Data(w)[2], w.Area, w.Closed))); // 墙, by its diagonal
                Assert.Equal("ZA3B", MuBan.Current.BH);
            });
        }

        // 识别构件

        [Fact]
        public void IdentifyOutlinesFromDrawing()
        {
            Numbered("ZA1B", () =>
            {
                Cad.NewDrawing();
                Cad.Type("PLINE\n1000,0\n1300,0\n1300,2000\n1000,2000\nC\nPLINE\n0,0\n500,0\n500,500\n0,500\nC\nEJMBSBZBK\nW\n-10,-10\n3000,3000\n\n");
                var outlines = Kind(40);
                Assert.Equal(new[] { ("ZA1", 250000.0), ("ZA2", 600000.0) }, outlines.Select(o => ((string)Cad.Data(o)[4], o.Area))); // numbered from the left
                Assert.All(outlines, o => Assert.Equal(("0M-CXQ", 10.0), (o.Layer, o.ConstantWidth)));
                Assert.Equal(4, Cad.ModelSpace().Count); // the drawn lines stay
                Cad.Type("EJMBSBZBK\nW\n-10,-10\n3000,3000\n\n");
                Assert.Equal(new[] { "ZA3", "ZA4" }, Kind(40).Select(o => (string)Cad.Data(o)[4])); // identified again, the earlier outlines give way
            });
        }

        [Fact]
        public void BeamOutlineFromLinePair()
        {
            Cad.NewDrawing();
            var (printed, _) = Cad.Type("LINE\n0,0\n5000,0\n\nLINE\n0,450\n5000,450\n\nEJMBLSB\nW\n-10,-10\n6000,600\n\n");
            var beam = Kind(40).Single();
            Assert.Equal(("小绿图廓", 2250000.0, 10.0), (beam.Layer, beam.Area, beam.ConstantWidth));
            Assert.Equal(((short)4, 1000, "450*1000"), ((short)Cad.Data(beam)[2], (int)Cad.Data(beam)[7], (string)Cad.Data(beam)[8])); // 次梁 of the setting 截面 450*1000
            Assert.Contains("Unknown command \"ZOOM\"", printed); // then AutoCAD's own "zoom e"
        }

        [Fact]
        public void SlabOutlineAndPanelsFromPickedEdge()
        {
            Cad.NewDrawing();
            Cad.Type("PLINE\n0,0\n4000,0\n4000,3000\n0,3000\nC\nEJMBBSB_DB\n2000,1500\nESC\n");
            var slab = Kind(40).Single();
            Assert.Equal(("0-EJMB-MBMB-LXX", (short)5, 12e6), (slab.Layer, (short)Cad.Data(slab)[2], slab.Area));
            var panels = Kind(42);
            Assert.Equal(10, panels.Count);
            Assert.Equal(12e6, panels.Sum(p => p.Area), 3);
            Assert.Equal(915 * 1830.0, panels.Max(p => p.Area)); // the 模板规格 915×1830
            Assert.All(panels, p => Assert.Equal(("变压器图元", 1), (p.Layer, (int)Cad.Data(p)[9])));
        }

        // 合并小板 (EJMBSBHB then stops at MuBan.MBMLS, the names only the licence check hands over; its merge is done before)

        const string SmallSlab = "PLINE\n0,0\n2000,0\n2000,2200\n0,2200\nC\nEJMBBSB_DB\n1000,1100\nESC\n"; // panels 1830×915 with strips 170 and 370 wide

        static (double, double, double, double) Box(Polyline p) => (p.Bounds.Value.MinPoint.X, p.Bounds.Value.MinPoint.Y, p.Bounds.Value.MaxPoint.X, p.Bounds.Value.MaxPoint.Y);

        [Fact]
        public void MergeSmallPanelsOfSelection()
        {
            Cad.NewDrawing();
            Cad.Type(SmallSlab);
            Assert.Equal(6, Kind(42).Count);
            Cad.Type("EJMBSBHB\nW\n-10,-10\n3000,3000\n\n");
            var panels = Kind(42);
            Assert.Equal(5, panels.Count); // the two 170×915 strips became one 170×1830 panel; no other pair fits 915×1830
            var merged = panels.Single(p => Box(p) == (1830, 0, 2000, 1830));
            Assert.Equal(("变压器图元", (short)5, 1), (merged.Layer, (short)Cad.Data(merged)[2], (int)Cad.Data(merged)[9]));
        }

        [Fact]
        public void MergeTwoPickedPanels()
        {
            Cad.NewDrawing();
            Cad.Type(SmallSlab + "EJMBZXCZ\n1900,915\n1900,1830\n");
            var panels = Kind(42);
            Assert.Equal(5, panels.Count);
            Assert.Contains(panels, p => Box(p) == (1830, 915, 2000, 2200)); // 170×915 and 170×370, picked on their shared edges
        }

        [Fact]
        public void MergePanelWithPlainPolylineLeavesBoth()
        {
            Cad.NewDrawing();
            Cad.Type(SmallSlab + "PLINE\n2000,0\n2170,0\n2170,915\n2000,915\nC\n");
            int count = Cad.ModelSpace().Count;
            var (printed, _) = Cad.Type("EJMBZXCZ\n1900,0\n2170,500\n"); // the 170×915 strip, then the plain polyline beside it
            Assert.DoesNotContain("Exception", printed);
            Assert.Equal((6, count), (Kind(42).Count, Cad.ModelSpace().Count)); // nothing merged: the plain polyline is no panel
        }

        // 编号

        [Fact]
        public void NumberOutlinesAtTheirCentres()
        {
            Numbered("ZA1B", () =>
            {
                Cad.NewDrawing();
                Cad.Type("PLINE\n0,0\n500,0\n500,500\n0,500\nC\nPLINE\n1000,0\n1300,0\n1300,2000\n1000,2000\nC\nEJMBQZBH\nW\n-10,-10\n3000,3000\n\n");
                var texts = Cad.ModelSpace().OfType<DBText>().ToList();
                Assert.Equal(new[] { ("ZA1", new Point3d(250, 250, 0), 0.0), ("ZA2", new Point3d(1150, 1000, 0), Math.PI / 2) },
                    texts.Select(t => (t.TextString, t.Position, t.Rotation))); // along each outline's longer side
                Assert.All(texts, t => Assert.Equal("0M-BH", t.Layer));
                Assert.Equal("ZA3B", MuBan.Current.BH);
            });
        }

        [Fact]
        public void RenumberWallsByPosition()
        {
            Numbered("ZA1B", () =>
            {
                Cad.NewDrawing();
                Cad.Type("EJMBHZGJ\n0,5000\n3000,5200\nEJMBHZGJ\n0,0\n3000,200\n");
                MuBan.Current.BH = "ZA5B";
                Cad.Type("EJMBCXBH\nW\n-10,-10\n4000,6000\n\n");
                Assert.Equal(new[] { ("ZA6", 5000.0), ("ZA5", 0.0) }, Kind(40).Select(w => ((string)Cad.Data(w)[4], w.Bounds.Value.MinPoint.Y))); // from the bottom up
                Assert.Equal("ZA7B", MuBan.Current.BH);
            });
        }

        [Fact]
        public void NumberPanelsOfSelection()
        {
            Numbered("ZA7B", () =>
            {
                Cad.NewDrawing();
                Cad.Type(SmallSlab + "EJMBXGBH\nW\n-10,-10\n3000,3000\n\n");
                Assert.All(Kind(42).Concat(Kind(40)), p => Assert.Equal("ZA7", Cad.Data(p)[4])); // the slab and its panels get one number
            });
        }

        // 统计

        [Fact]
        public void FormworkTotalsByType()
        {
            Cad.NewDrawing();
            Cad.Type("EJMBHZGJ\n0,0\n3000,200\nEJMBTJTFL\nW\n-10,-10\n4000,400\n\n0,-1000\n");
            var texts = Cad.ModelSpace().OfType<DBText>().ToList();
            Assert.Equal(new[] { "加强钢筋:1.8", "总计:1.8吨" }, texts.Select(t => t.TextString)); // 3000×200 × 层高 3000
            Assert.All(texts, t => Assert.Equal("轴网编号_图纸", t.Layer));
        }

        [Fact]
        public void PanelCopiesWithWeight()
        {
            Cad.NewDrawing();
            Cad.Type(SmallSlab + "EJMBTJMB\nW\n-10,-10\n3000,3000\n\n5000,0\n");
            var copies = Cad.ModelSpace().OfType<Polyline>().Where(p => p.Layer == "轴网编号_图纸").ToList();
            Assert.Equal(new[] { 1830 * 915.0, 1830 * 370.0, 915 * 170.0, 370 * 170.0 }, copies.Select(p => p.Area)); // one of each size, largest first, below the point
            Assert.All(copies, p => Assert.Equal(5000, p.Bounds.Value.MinPoint.X));
            Assert.Equal("马凳筋:\\P重量（千克）4.4", Cad.ModelSpace().OfType<DBText>().Single().TextString); // 2000×2200 in all
        }

        // 材料表

        const string SlabPanels = "PLINE\n0,0\n4000,0\n4000,3000\n0,3000\nC\nEJMBBSB_DB\n2000,1500\nESC\n";
        const string TablePanels = "EJMBSCSJB\nW\n-10,-10\n5000,4000\n\n";

        static Form TableForm() => Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "CaiLiaoBiaoForm" && f.Visible);

        [Fact]
        public void MaterialTableOfSlabPanels()
        {
            Numbered("ZA1B", () =>
            {
                Cad.NewDrawing();
                Cad.Type(SlabPanels);
                var (_, boxes) = Cad.Type(TablePanels);
                var form = TableForm();
                try
                {
                    var grid = Cad.All(form).OfType<DataGridView>().First();
                    var rows = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value + "").ToArray()).ToList();
                    Assert.Equal(11, rows.Count); // the 箱柜板 heading, then the 10 panels
                    Assert.Equal("箱柜板[编号备注] ", rows[0][7]);
                    Assert.Equal(new[] { "1", "", "1", "0,0,0,915,1830,915,1830,0|0,0,0,0", "1.68", "1.68", "ZA1B#1" }, rows[1].Take(7)); // 序号 名称 数量 编号(outline) 面积 总面积 备注
                    Assert.Equal(new[] { "10", "", "1", "0,0,0,340,1170,340,1170,0|0,0,0,0", "0.4", "0.4", "ZA1B#10" }, rows[10].Take(7));
                    Assert.Equal(new[] { "户型信息赋值存在问题，请按照顺序选择户型及立面图..." }, boxes); // saved only once a table file is open
                }
                finally { form.Close(); }
            });
        }

        /// <summary>Right-clicks the table tree (on a node, or on its empty part) and chooses the menu item.</summary>
        static void TreeMenu(Form form, TreeNode node, string item)
        {
            var tree = Cad.All(form).OfType<TreeView>().Single();
            if (node == null) Handler(form, "TreeView_MouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, tree.Height - 5, 0));
            else Handler(form, "TreeView_NodeMouseClick", new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, 5, 5));
            var menu = ((global::CADDraw.MoBan.CaiLiaoBiaoForm)form).MenuStrip2;
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item)) });
        }

        static void Handler(Form form, string name, EventArgs e) => form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, e });

        static ToolStripItem ToolButton(Form form, string text) => Cad.All(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).Single(i => i.Text == text);

        [Fact]
        public void MaterialTableLibrarySavesAndExportsTable()
        {
            var old = MuBan.Current.Lb_path1;
            var library = MuBan.Current.Lb_path1 = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName + "/";
            Cad.NewDrawing();
            Cad.Type(SlabPanels + TablePanels); // the table opens with the panels, not yet in a file
            var form = TableForm();
            try
            {
                var tree = Cad.All(form).OfType<TreeView>().Single();
                var boxes = Cad.Dismissing(() =>
                {
                    TreeMenu(form, null, "新增栋号");
                    TreeMenu(form, tree.Nodes[0], "新增标段");
                    TreeMenu(form, tree.Nodes[0].Nodes[0], "新增文件");
                });
                boxes.AddRange(Cad.Type(TablePanels).boxes); // the panels go into 材料表1, which is saved
                boxes.AddRange(Cad.Dismissing(() => ToolButton(form, "保存").PerformClick()));
                try { ToolButton(form, "导出Excel").PerformClick(); }
                catch (System.ComponentModel.Win32Exception) { } // it then opens the export folder, which has no desktop to go to under Mono
                Assert.Empty(boxes);
                var grid = Cad.All(form).OfType<DataGridView>().First();
                int[] columns = { 0, 1, 2, 4, 5, 6 }; // 序号 名称 数量 面积 总面积 备注 (the 简图 column is a picture in the workbook)
                using (var file = File.OpenRead(Directory.GetFiles(library, "*.xlsx", SearchOption.AllDirectories).Single()))
                {
                    var sheet = NPOI.SS.UserModel.WorkbookFactory.Create(file).GetSheetAt(0);
                    Assert.Equal(grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => string.Join("|", columns.Select(c => r.Cells[c].Value + ""))),
                        Enumerable.Range(3, sheet.LastRowNum - 2).Select(i => string.Join("|", columns.Select(c => sheet.GetRow(i).GetCell(c) + "")))); // under the title, 单号 and heading rows
                }
                Cad.Dismissing(() => TreeMenu(form, tree.Nodes[0].Nodes[0], "新增文件"));
                Assert.Equal(new[] { "材料表1", "材料表2" }, tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
            finally
            {
                form.Close();
                MuBan.Current.Lb_path1 = old;
                Directory.Delete(library, true);
            }
        }

        [Fact]
        public void PanelSketchOpensOnDoubleClick()
        {
            Cad.NewDrawing();
            Cad.Type(SlabPanels + TablePanels);
            var form = TableForm();
            try
            {
                var grid = Cad.All(form).OfType<DataGridView>().First();
                Cad.Answering("MoBanJianTuForm", sketch => Cad.Button(sketch, "保存退出").PerformClick(), () =>
                    typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["数据"].Index, 1) }));
                Assert.StartsWith("0,0,0,915,1830,915,1830,0|0,0,0,0|", grid["编号", 1].Value + ""); // the panel's outline, edited in the sketch and handed back
            }
            finally { form.Close(); }
        }

        [Fact]
        public void PanelSketchTakesArrowKeyWithNothingSelected()
        {
            Cad.NewDrawing();
            Cad.Type(SlabPanels + TablePanels);
            var form = TableForm();
            try
            {
                var grid = Cad.All(form).OfType<DataGridView>().First();
                Exception error = null;
                Cad.Answering("MoBanJianTuForm", sketch =>
                {
                    var view = Cad.All(sketch).Single(c => c.GetType().Name == "MuBanControl");
                    try { typeof(Control).GetMethod("OnPreviewKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new PreviewKeyDownEventArgs(Keys.Left) }); }
                    catch (TargetInvocationException e) { error = e.InnerException; }
                    Cad.Button(sketch, "保存退出").PerformClick();
                }, () =>
                    typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["数据"].Index, 1) }));
                Assert.Null(error); // no shape picked: the arrow key moves nothing
                Assert.StartsWith("0,0,0,915,1830,915,1830,0|0,0,0,0|", grid["编号", 1].Value + "");
            }
            finally { form.Close(); }
        }

        [Fact]
        public void MaterialTableIncreaseFillKeepsPrefix()
        {
            Cad.NewDrawing();
            Cad.Type(SlabPanels + TablePanels);
            var form = TableForm();
            try
            {
                var grid = Cad.All(form).OfType<DataGridView>().First();
                int name = grid.Columns["名称"].Index;
                grid[name, 1].Value = "KL1"; // typed into the first panel's 名称
                grid.CurrentCell = grid[name, 1];
                grid[name, 2].Selected = grid[name, 3].Selected = true;
                Handler(form, "DataGridView_CellMouseDown", new DataGridViewCellMouseEventArgs(name, 1, 5, 5, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0)));
                var menu = (ContextMenuStrip)form.GetType().GetField("symbolMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Cad.Answering("InputBox", box => Cad.Button(box, "确定").PerformClick(), () => // the step 1 it offers
                    typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "递增填充")) }));
                Assert.Equal(new[] { "KL1", "KL2", "KL3" }, new[] { 1, 2, 3 }.Select(r => grid[name, r].Value + ""));
            }
            finally { form.Close(); }
        }

        [Fact]
        public void MaterialTableOnlyOfCutPanels()
        {
            Cad.NewDrawing();
            Cad.Type("EJMBHZGJ\n0,0\n3000,200\nPLINE\n0,1000\n915,1000\n915,2830\n0,2830\nC\nEJMBSCSJB\nW\n-10,-10\n5000,4000\n\n");
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.GetType().Name == "CaiLiaoBiaoForm" && f.Visible); // neither the wall outline nor a plain polyline
        }

        // 模板视口

        [Fact]
        public void EraseTextsNotStartingWithNumber()
        {
            Cad.NewDrawing();
            Cad.Type("TEXT\n0,0\n300\n0\n5-200\nTEXT\n0,1000\n300\n0\nA12\nEJMBSDYBZ\nW\n-10,-10\n3000,2000\n\n");
            Assert.Equal(new[] { "5-200" }, Cad.ModelSpace().OfType<DBText>().Select(t => t.TextString));
        }

        [Fact]
        public void FormworkViewPaletteJoinsOutlinesAndCompletesNumbers()
        {
            var model = Palettes.modelTool;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowMuBanRightForm\nLINE\n0,0\n1000,0\n\nLINE\n1000,0\n1000,1000\n\nLINE\n1000,1000\n0,1000\n\nLINE\n0,1000\n0,0\n\nLINE\n3000,0\n4000,0\n\nLINE\n4000,0\n4000,1000\n\n");
                Cad.Press(Cad.Button(Palettes.muBanDwgTool, "清环边墙"));
                var (printed, _) = Cad.Type("W\n-10,-10\n5000,2000\n\n");
                var outline = Cad.ModelSpace().OfType<Polyline>().Single(); // the open chain's lines are left out
                Assert.Equal(("0M-CXQ", true, 1e6, 10.0), (outline.Layer, outline.Closed, outline.Area, outline.ConstantWidth));
                Assert.Contains("Unknown command \"CQAUTO\"", printed); // it hands on to CQAUTO, which no part of the plug-in defines

                Cad.NewDrawing();
                Cad.Type("TEXT\n0,0\n300\n0\nA1/2-墙板/B3-4-顶板/C5-6\nTEXT\n0,1000\n300\n0\nA1/2\nTEXT\n0,1500\n300\n0\nB9\n");
                CommandLine.Type("W\n-10,-10\n9000,2000\n\n");
                Cad.Press(Cad.Button(Palettes.muBanDwgTool, "组合文字"));
                Assert.Equal(new[] { "A1/2-墙板/B3-4-顶板/C5-6", "A1/2-墙板/B3-4-顶板/C5-6", "B9" }, Cad.ModelSpace().OfType<DBText>().Select(t => t.TextString));
            }
            finally
            {
                Palettes.MuBanRightForm?.Dispose(); // StartTests asserts that the refused left palette opened no right one
                Palettes.MuBanRightForm = null;
                Palettes.modelTool = model; // the right palette made its own 切换视图; the layer palette's stays
            }
        }
    }
}
