using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using Xunit;
using Palettes = global::CADDraw.Palettes;

namespace Tests.CADDraw
{
    // Job E of the plug-in: foundation pits (负板和楼梯 palette, 坑深/坡度 rows) and the 3D model tools (切换视图 palette),
    // typed at the host's command line or clicked on its palettes.
    public class PitJobTests
    {
        static Database Db => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

        /// <summary>Types a value into a ModelTool box and leaves it (its Validated handler reads it).</summary>
        static void Enter(string box, string text)
        {
            var tb = Cad.All(Palettes.modelTool).OfType<TextBox>().Single(t => t.Name == box);
            tb.Text = text;
            typeof(Control).GetMethod("OnValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tb, new object[] { EventArgs.Empty });
        }

        /// <summary>The pit settings a user fills in on the 负板和楼梯 grid (all empty at start).</summary>
        static EFaBan PitSettings() => new EFaBan
        {
            BianHao_CT = "1", JBZJ_FB_X = "C12@200", JBZJ_FB_Y = "C12@200", QBJ_FB = "50", BHC_FB = "50", La_JK = "35*d", SPZD_JK = "10*d",
            BHou_JK = "600", KS_JK = "1500", BHC_JK = "100,50", PK_JK = "1500",
        };

        static List<Point3d> Points(Polyline3d p) { var pts = new Point3dCollection(); p.GetStretchPoints(pts); return pts.Cast<Point3d>().ToList(); }

        /// <summary>An entity's extents, rounded to 0.001: min x, y, z, max x, y, z.</summary>
        static (double, double, double, double, double, double) Box(Entity e)
        {
            var b = e.GeometricExtents;
            return (Math.Round(b.MinPoint.X, 3), Math.Round(b.MinPoint.Y, 3), Math.Round(b.MinPoint.Z, 3), Math.Round(b.MaxPoint.X, 3), Math.Round(b.MaxPoint.Y, 3), Math.Round(b.MaxPoint.Z, 3));
        }

        static T Only<T>(string layer) where T : Entity => Cad.ModelSpace().OfType<T>().Single(e => e.Layer == layer);

        /// <summary>Opens the 负板和楼梯 grid's menu on the row and presses the item (some items listen to MouseDown).</summary>
        static void GridMenuDown(string row, string item, MouseButtons mouse = MouseButtons.Left)
        {
            var menuItem = Cad.GridMenuItem(Palettes.main_FaBanChengTai, row, item);
            typeof(ToolStripItem).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menuItem, new object[] { new MouseEventArgs(mouse, 1, 5, 5, 0) });
            ((ToolStripDropDown)menuItem.Owner).Close();
        }

        // Prism solid from an outline, with the palette's height and slope

        [Fact]
        public void PrismSolidsFromRectangleAndPolygon()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n");
            try
            {
                Enter("txtHeight", "2000");
                Cad.Press(Cad.Button(Palettes.modelTool, "矩形实体"));
                Cad.Type("0,0\n3000,2000\n");
                Assert.Equal((-2000.0, -2000.0, -2000.0, 5000.0, 4000.0, 0.0), Box(Only<Solid3d>("三维引用"))); // 45° slope: the top widens by the height

                Cad.NewDrawing();
                Enter("txtSlopeAngle", "90");
                Cad.Press(Cad.Button(Palettes.modelTool, "多边形实体"));
                Cad.Type("0,0\n3000,0\n0,2000\n\n");
                Assert.Equal((0.0, 0.0, -2000.0, 3000.0, 2000.0, 0.0), Box(Only<Solid3d>("三维引用")));
            }
            finally { Enter("txtHeight", "1000"); Enter("txtSlopeAngle", "45"); }
        }

        // Subtract a drawn polygon's prism from the solid under it

        [Fact]
        public void SubtractPolygonPrismFromSolid()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\nHuaJuXingShiTi\n0,0\n3000,2000\n");
            Cad.Press(Cad.Button(Palettes.modelTool, "减实体"), MouseButtons.Right);
            Cad.Type("2000,500\n4000,500\n4000,1500\n\n");
            Assert.Equal(new[] { "BoolSubtract with a solid of 5 faces" }, Cad.ModelSpace().OfType<Solid3d>().First().Operations);
            Assert.Equal(1, Cad.ModelSpace().OfType<Solid3d>().Count(s => s.Layer == "三维引用")); // the cutting prism is not left behind
        }

        // Delete the face under a picked edge (删除面); a pick inside the top face deletes nothing

        [Fact]
        public void DeleteFaceUnderPickedEdge()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n");
            try
            {
                Enter("txtSlopeAngle", "90");
                Cad.Type("HuaJuXingShiTi\n0,0\n3000,2000\n");
                Cad.Press(Cad.Button(Palettes.modelTool, "删除面"));
                Cad.Type("0,1000\n");
                var solid = Cad.ModelSpace().OfType<Solid3d>().Single();
                Assert.Equal(new[] { "delete face 1 from (0,0,-1000) to (0,2000,0)" }, solid.Operations); // the side face under the left edge
                Cad.Press(Cad.Button(Palettes.modelTool, "删除面"));
                Cad.Type("1500,1000\n");
                Assert.Single(Cad.ModelSpace().OfType<Solid3d>().Single().Operations);
            }
            finally { Enter("txtSlopeAngle", "45"); }
        }

        // Move a solid's face by the adjust value

        [Fact]
        public void MoveSolidFaceByAdjustValue()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n");
            try
            {
                Enter("txtSlopeAngle", "90");
                Cad.Type("HuaJuXingShiTi\n0,0\n3000,2000\n");
                Enter("txtAdjustValue", "200");
                Cad.Press(Cad.Button(Palettes.modelTool, "面平移"));
                Cad.Type("3000,1000\n3000,1000\nESC\n"); // the solid, then a point on its face x = 3000
                Assert.Equal((0.0, 0.0, -1000.0, 3200.0, 2000.0, 0.0), Box(Cad.ModelSpace().OfType<Solid3d>().Single()));
            }
            finally { Enter("txtSlopeAngle", "45"); Enter("txtAdjustValue", "0"); }
        }

        [Fact]
        public void FaceEditsRefuseZeroMoveAndSlopeOutsideRange()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n");
            try
            {
                Enter("txtAdjustValue", "0");
                Cad.Press(Cad.Button(Palettes.modelTool, "面平移"));
                Assert.Contains("数据需大于0！", Cad.Type("").printed);
                Enter("txtAdjustValue", "y5"); // the box shows Y5: a slope angle of 5°
                Cad.Press(Cad.Button(Palettes.modelTool, "面坡度"));
                Assert.Contains("数据需在10-90之内！", Cad.Type("").printed);
            }
            finally { Enter("txtAdjustValue", "0"); }
        }

        // View switching and 3D line extraction

        [Fact]
        public void ViewCommandsShowOrHideFormworkSolids()
        {
            Cad.NewDrawing();
            Cad.Type("EW\n");
            Assert.False(global::CADDraw.MoBan.MuBanSolid3d.IsShowSolid3d);
            Cad.Type("SW\n");
            Assert.True(global::CADDraw.MoBan.MuBanSolid3d.IsShowSolid3d);
        }

        [Fact]
        public void ExtractLinesOnTheirOwnLayer()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n");
            Cad.Press(Cad.Button(Palettes.modelTool, "提取线"));
            Cad.Type("");
            using (var tr = Db.TransactionManager.StartTransaction())
                Assert.Equal("提取线3D", ((LayerTableRecord)tr.GetObject(Db.Clayer, OpenMode.ForRead)).Name);
        }

        // Pit body and its bars from a boundary

        [Fact]
        public void PitBodyAndBarsFromBoundary()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nPLINE\n0,0\n10000,0\n10000,8000\n0,8000\nC\n");
                GridMenuDown("坑深", "计算基坑(右键只画二维)");
                Cad.Type("0,0\n\n");
                Assert.Equal((-1500.0, -1500.0, -2100.0, 11500.0, 9500.0, -600.0), Box(Only<Solid3d>("三维引用"))); // under the 600 slab, 1500 deep, 1500 wide slopes
                Assert.Equal(13000 * 11000.0, Only<Polyline>("Ban").Area, 3);
                var bars = Cad.ModelSpace().OfType<Line>().ToList(); // one bottom bar and two slope bars each way
                Assert.Equal(new[] { ("结扣X筋", 3), ("结扣Y筋", 3) }, bars.GroupBy(b => b.Layer).Select(g => (g.Key, g.Count())).OrderBy(g => g.Key));
                Assert.All(bars, b => Assert.Equal(13, Cad.Kind(b)));
                Assert.Equal(9958, bars[0].Length, 6); // the bottom X bar: 21 from each side
            }
            finally { EFaBan.Current = saved; }
        }

        [Fact]
        public void PitRightClickDrawsOnlyPlan()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nPLINE\n0,0\n10000,0\n10000,8000\n0,8000\nC\n");
                GridMenuDown("坑深", "计算基坑(右键只画二维)", MouseButtons.Right);
                Cad.Type("0,0\n\n");
                Assert.Empty(Cad.ModelSpace().OfType<Solid3d>());
                Assert.Equal(new[] { "架筋", "Ban" }, Cad.ModelSpace().OfType<Polyline>().Select(p => p.Layer)); // the boundary is kept
                Assert.Equal(6, Cad.ModelSpace().OfType<Line>().Count());
            }
            finally { EFaBan.Current = saved; }
        }

        // Pit model from a drawn outline

        [Fact]
        public void PitModelFromDrawnOutline()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                Cad.GridMenu(Palettes.main_FaBanChengTai, "坑深", "绘制基坑(多边形,按设置)");
                Cad.Type("0,0\n10000,0\n10000,8000\n0,8000\n\nESC\n");
                Assert.Equal((-600.0, -600.0, -600.0, 10600.0, 8600.0, 0.0), Box(Only<Solid3d>("三维引用"))); // 600 deep (板厚), sides at 45° (坡宽 = 坑深)
                var top = Only<Polyline>("Ban");
                Assert.Equal((true, 10.0, 11200 * 9200.0), (top.Closed, top.ConstantWidth, top.Area));
            }
            finally { EFaBan.Current = saved; }
        }

        [Fact]
        public void PitOutlineReadsSlopeFromTextInside()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nTEXT\n5000,4000\n300\n0\nh60\n");
                Cad.GridMenu(Palettes.main_FaBanChengTai, "坑深", "绘制基坑(多边形,读文字)");
                Cad.Type("0,0\n10000,0\n10000,8000\n0,8000\n\nESC\n");
                Assert.Equal((-866.0, -866.0, -2100.0, 10866.0, 8866.0, -600.0), Box(Only<Solid3d>("三维引用"))); // 60°: slopes 1500 / tan 60° wide, under the 600 slab
            }
            finally { EFaBan.Current = saved; }
        }

        // Pit solids subtracted from the ground solid

        [Fact]
        public void PitSubtractedFromGround()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nHuaJuXingShiTi\n-2000,-2000\n20000,6000\nPLINE\n0,0\n10000,0\n10000,8000\n0,8000\nC\n");
                Cad.GridMenu(Palettes.main_FaBanChengTai, "坑深", "生成坑井模型");
                Cad.Type("5000,0\n\n");
                var solids = Cad.ModelSpace().OfType<Solid3d>().ToList();
                Assert.Equal(new[] { "BoolSubtract with a solid of 6 faces" }, solids[0].Operations); // the pit: 600 deep (板厚)
                Assert.Equal(("三维引用", "架筋"), (solids[1].Layer, Cad.ModelSpace().OfType<Polyline>().Single().Layer));
            }
            finally { EFaBan.Current = saved; }
        }

        // Pit bars between two boundary lines

        [Fact]
        public void PitBarsBetweenBoundaries()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                EFaBan.Current.BHC_FB = ""; // 保护层 left empty: the pit's default 50
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "单向布筋"));
                Cad.Type("0,0\n0,3000\n2000,0\n2000,3000\n");
                var bar = (Line)Cad.ModelSpace().Single(); // one bar (its count in XData) on the slope between the lines
                Assert.Equal(("结扣Y筋", 13, 2900.0), (bar.Layer, Cad.Kind(bar), bar.Length)); // 50 cover at each end
                Assert.InRange(bar.StartPoint.X, 0, 2000);
            }
            finally { EFaBan.Current = saved; }
        }

        [Fact]
        public void PitBottomBarsOnCentreLineOrRefusal()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                Cad.Press(Cad.Button(Palettes.main_FaBanChengTai, "单向布筋"));
                Cad.Type("0,0\n0,3000\n0,0\n0,3000\n1000,0\n1000,3000\n"); // both boundaries on one line: the centre line is asked
                var bar = (Line)Cad.ModelSpace().Single();
                Assert.Equal(("结扣Y筋", 13, 1000.0), (bar.Layer, Cad.Kind(bar), bar.StartPoint.X));

                Cad.NewDrawing();
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Cad.Button(Palettes.main_FaBanChengTai, "坑深布筋"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Assert.Contains("射线长度过小，并且用户未选择边界线中心点", Cad.Type("0,0\n0,3000\n0,0\n0,3000\n").printed); // 坑深布筋 needs the distance
                Assert.Empty(Cad.ModelSpace());
            }
            finally { EFaBan.Current = saved; }
        }

        // 3D bars from a pit solid, swept into rods

        /// <summary>A pit solid (the model tool's 45° frustum, 1000 deep) and its 3D bars.</summary>
        static void PitBars()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n");
            Enter("txtHeight", "1000");
            Enter("txtSlopeAngle", "45");
            Cad.Type("HuaJuXingShiTi\n0,0\n10000,8000\n");
            Cad.Type("JiSuangJiCuGJ\n-500,-500\n");
        }

        [Fact]
        public void RebarFromPitSolidSweptIntoRods()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                PitBars();
                var bars = Cad.ModelSpace().OfType<Polyline3d>().ToList();
                var solid = Only<Solid3d>("三维引用").GeometricExtents;
                Assert.Equal(new[] { ("XG_直竖筋_X1", 55), ("XG_直竖筋_Y2", 65) }, bars.GroupBy(b => b.Layer).Select(g => (g.Key, g.Count())));
                Assert.All(bars, b => Assert.Equal(7, Cad.Kind(b)));
                Assert.All(bars, b => Assert.True(b.GeometricExtents.MinPoint.Z > solid.MinPoint.Z && b.GeometricExtents.MaxPoint.Z < solid.MaxPoint.Z));

                Cad.Type("Polyline3dToSolid3d\nW\n-3000,-3000\n13000,11000\n\n");
                var rods = Cad.ModelSpace().OfType<Solid3d>().Skip(1).ToList();
                Assert.Equal(new[] { ("锁定，桩体", 55), ("锁定，桩体1", 65) }, rods.GroupBy(r => r.Layer).Select(g => (g.Key, g.Count()))); // along X, along Y
                Assert.Equal(20, rods[0].GeometricExtents.MaxPoint.Y - rods[0].GeometricExtents.MinPoint.Y, 6); // a circle of radius 10 swept along the bar
                using (var tr = Db.TransactionManager.StartTransaction())
                    Assert.True(((LayerTableRecord)tr.GetObject(((LayerTable)tr.GetObject(Db.LayerTableId, OpenMode.ForRead))["三维引用"], OpenMode.ForRead)).IsOff);
            }
            finally { EFaBan.Current = saved; }
        }

        // Hooks of 3D bars

        [Fact]
        public void HookOnPickedBar()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                EFaBan.Current.YWG_FB = EFaBan.Current.ZWG_FB = "200";
                PitBars();
                var before = Points(Cad.ModelSpace().OfType<Polyline3d>().First());
                Cad.GridMenu(Palettes.main_FaBanChengTai, "左弯钩", "修改三维筋弯钩(点选)");
                Cad.Type("1000,45.7107\n"); // near the bar's start
                var after = Points(Cad.ModelSpace().OfType<Polyline3d>().Last()); // the bar is redrawn
                Assert.Equal(before.Skip(1), after.Skip(1));
                Assert.Equal(0, after[0].DistanceTo(after[1] - new Vector3d(0, 0, 200)), 6); // its sloped start becomes a 200 hook down

                CommandLine.Type("100\n");
                Cad.GridMenu(Palettes.main_FaBanChengTai, "左弯钩", "增减三维筋弯钩长度(点选)");
                Cad.Type("1000,45.7107\n");
                after = Points(Cad.ModelSpace().OfType<Polyline3d>().Last());
                Assert.Equal(0, after[0].DistanceTo(after[1] - new Vector3d(0, 0, 300)), 6); // lengthened by 100
            }
            finally { EFaBan.Current = saved; }
        }

        [Fact]
        public void HooksOnBarEndsInWindow()
        {
            var saved = EFaBan.Current;
            try
            {
                EFaBan.Current = PitSettings();
                EFaBan.Current.ZWG_FB = "200";
                PitBars();
                Cad.GridMenu(Palettes.main_FaBanChengTai, "左弯钩", "修改三维筋弯钩(框选)");
                Cad.Type("-1000,-1000\n100,100\n"); // the corner where the first bars start
                var bars = Cad.ModelSpace().OfType<Polyline3d>().Select(Points).ToList();
                var hooked = bars.Where(p => p[0].DistanceTo(p[1] - new Vector3d(0, 0, 200)) < 1e-6).ToList();
                Assert.Equal(120, bars.Count); // each changed bar is redrawn in place of the old
                Assert.NotEmpty(hooked);
                Assert.All(hooked, p => Assert.True(p[1].X >= -1000 && p[1].X <= 100 && p[1].Y >= -1000 && p[1].Y <= 100)); // hooks only at ends in the window
            }
            finally { EFaBan.Current = saved; }
        }
    }
}
