using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using Xunit;
using Palettes = global::CADDraw.Palettes;

namespace Tests.CADDraw
{
    // Jobs H–K of the plug-in (layer tools, material tables and export, settings, other drawing utilities), typed at the
    // host's command line or clicked on its palettes.
    public class ToolJobTests
    {
        static Database Db => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
        static Editor Editor => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

        /// <summary>The drawing's layers by name: (off, locked).</summary>
        static Dictionary<string, (bool off, bool locked)> Layers()
        {
            using (var tr = Db.TransactionManager.StartTransaction())
                return ((LayerTable)tr.GetObject(Db.LayerTableId, OpenMode.ForRead)).Cast<ObjectId>().Select(id => (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead))
                    .ToDictionary(l => l.Name, l => (l.IsOff, l.IsLocked));
        }

        /// <summary>Changes drawn entities the way a user's drawing may have them (a colour, a locked layer).</summary>
        static void Change<T>(IEnumerable<ObjectId> ids, Action<T> change) where T : DBObject
        {
            using (var tr = Db.TransactionManager.StartTransaction())
            {
                foreach (var id in ids) change((T)tr.GetObject(id, OpenMode.ForWrite));
                tr.Commit();
            }
        }

        // H. Layer tools

        [Fact]
        public void HideLayerOfPickedObject()
        {
            Cad.NewDrawing();
            Cad.Type("CLAYER\n底筋\nLINE\n0,0\n100,0\n\nYC\n50,0\n\n");
            var layers = Layers();
            Assert.True(layers["底筋"].off);
            Assert.False(layers["0"].off);
        }

        [Fact]
        public void IsolateLayersOfSelection()
        {
            Cad.NewDrawing();
            Cad.Type("CLAYER\n底筋\nLINE\n0,0\n100,0\n\nCLAYER\n盖筋\nLINE\n0,50\n100,50\n\nXS\n50,0\n50,50\n\nESC\n");
            Assert.Equal(new[] { "底筋", "盖筋" }, Layers().Where(l => !l.Value.off).Select(l => l.Key).OrderBy(n => n));
            Cad.Type("ShowLayer_Highlight\n50,0\n\n");
            Assert.Equal(new[] { "底筋" }, Layers().Where(l => !l.Value.off).Select(l => l.Key));
        }

        [Fact]
        public void ShowAllLayers()
        {
            Cad.NewDrawing();
            Cad.Type("CLAYER\n底筋\nLINE\n0,0\n100,0\n\nYC\n50,0\n\nQX\n");
            Assert.All(Layers(), l => Assert.False(l.Value.off, l.Key));
        }

        [Fact]
        public void UnlockAllLayers()
        {
            Cad.NewDrawing();
            using (var tr = Db.TransactionManager.StartTransaction())
                Change<LayerTableRecord>(((LayerTable)tr.GetObject(Db.LayerTableId, OpenMode.ForRead)).Cast<ObjectId>().ToList(), l => l.IsLocked = true);
            Cad.Type("UnlockLayer\n");
            Assert.All(Layers(), l => Assert.False(l.Value.locked, l.Key));
        }

        [Fact]
        public void SelectPluginObjectsOnBanAndBySampleColour()
        {
            Cad.NewDrawing();
            Cad.Type("JiSuangMianJi\n0,0\n3000,0\n3000,2000\n0,2000\n\nESC\nEJXZQBGJ\nW\n-100,-100\n4000,3000\n\n");
            var outline = Cad.ModelSpace().OfType<Polyline>().Single();
            Assert.Equal(new[] { outline.ObjectId }, Editor.SelectImplied().Value.GetObjectIds()); // the area text beside it has no XData

            Cad.NewDrawing();
            Cad.Type("LINE\n0,0\n100,0\n\nLINE\n0,50\n100,50\n\nLINE\n0,100\n100,100\n\n");
            var lines = Cad.ModelSpace().Select(e => e.ObjectId).ToList();
            Change<Entity>(lines, e => e.ColorIndex = e.ObjectId == lines[1] ? 3 : 1);
            Cad.Type("EJAYSXZ\n50,0\n\nW\n-10,-10\n200,200\n\n");
            Assert.Equal(new[] { lines[0], lines[2] }, Editor.SelectImplied().Value.GetObjectIds());
        }

        [Fact]
        public void ColourBarsByDiameterOrSpacing()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\nSDraw\n0,0\n3000,0\n0,-500\n0,500\nESC\n");
            Cad.Press(Cad.Button(Palettes.layerControl, "筋着色"));
            Cad.Type("W\n-100,-1000\n4000,1000\n\n");
            Assert.Equal(2, Cad.ModelSpace().Single().ColorIndex); // C8: the second of 6,8,10…
            Cad.Press(Cad.Button(Palettes.layerControl, "筋着色"), MouseButtons.Right);
            Cad.Type("W\n-100,-1000\n4000,1000\n\n");
            Assert.Equal(5, Cad.ModelSpace().Single().ColorIndex); // @200: the eleventh of 100,110…210
        }

        [Fact]
        public void ReassignSectionAnnotationLayers()
        {
            Cad.NewDrawing();
            Cad.Type("CLAYER\n底筋\nLINE\n0,0\n1000,0\n\nCLAYER\n盖筋\nLINE\n0,100\n1000,100\n\nCLAYER\n架筋\nLINE\n0,200\n0,800\n\n");
            Cad.Type("EJLTCZL\n500,0\n\n500,100\n\n0,500\n\nW\n-10,-10\n1100,1000\n\nESC\n");
            Assert.Equal(new[] { "04011滨线相(X轴方向)", "0402滨线相(Y轴方向)", "0401水岩剖面厚度注释(等效孔)" }, Cad.ModelSpace().Select(e => e.Layer));
            Assert.True(new[] { "0415图示注释", "030块状填充", "040勾状纹饰", "1图圈线" }.All(Layers().ContainsKey));
        }

        [Fact]
        public void AlignColourMarkedAnnotations()
        {
            Cad.NewDrawing();
            Cad.Type("CLAYER\n底筋\nPLINE\n0,0\n1000,0\n\nCLAYER\n盖筋\nLINE\n500,-50\n500,-1000\n\n");
            Cad.Type("EJBTZL\n100,0\n\n500,-500\n\n\n\nW\n-100,-2000\n2000,100\n\n");
            var lines = Cad.ModelSpace().Cast<Line>().ToList();
            Assert.Equal(new[] { "AISX-STL_2", "AISX-STL" }, lines.Select(l => l.Layer)); // the marker polyline becomes wall lines
            Assert.Equal(new Point3d(500, 0, 0), lines[0].StartPoint); // the crossing line is trimmed to the wall
            Assert.Equal(new Point3d(1000, 0, 0), lines[1].EndPoint);
        }

        // I. Material tables and export

        [Fact]
        public void ExportBarCutListToTableProgram()
        {
            Cad.NewDrawing();
            Cad.Type("SDraw\n0,0\n3000,0\n0,-500\n0,500\nESC\n");
            using (var table = new NamedPipeServerStream("EJTable", PipeDirection.In))
            {
                var received = Task.Run(() => { table.WaitForConnection(); return (ArrayList)new BinaryFormatter().Deserialize(table); });
                Cad.Type("sendm\nW\n-100,-1000\n4000,1000\n\n");
                var row = (Hashtable)received.Result.Cast<object>().Single(); // no await: the test thread's WinForms context is not pumped
                Assert.Equal(("1", "C8", 6, "3000"), ((string)row["标号"], (string)row["角钢做参照，否则水平距离为中心线"], (int)row["根数"], ((string[])row["标尺"]).Single())); // mark, spec, count over 1000 @200, length
            }
        }

        // J. Settings

        [Fact]
        public void JointTypeSetsJointLength()
        {
            var (type, length) = (EMenu.Current.Jtlx, EMenu.Current.Jtcd);
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowLayerControl\n");
                Palettes.layerControl.cb_JTLX.SelectedItem = global::CADDraw.Shape.JietouType.正丝;
                Assert.Equal(("正丝", "-1", "-1"), (EMenu.Current.Jtlx, EMenu.Current.Jtcd, Palettes.layerControl.tb_JTCD.Text));
            }
            finally { Palettes.layerControl.cb_JTLX.Text = EMenu.Current.Jtlx = type; Palettes.layerControl.tb_JTCD.Text = EMenu.Current.Jtcd = length; }
        }

        [Fact]
        public void PickSpecTextIntoSettings()
        {
            var spec = EMenu.Current.Ggjj;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nTEXT\n0,0\n300\n0\n%%13210@150\n");
                Cad.GridMenu(Palettes.main_ETreeView, "规格间距", "Pick spec from text");
                Cad.Type("100,100\n");
                Assert.Equal("C10@150", EMenu.Current.Ggjj);
            }
            finally { EMenu.Current.Ggjj = spec; }
        }

        [Fact]
        public void JoinPickedTextsIntoWallSetting()
        {
            var upper = EQiangMenu.Current.LJ_ShangJie;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nTEXT\n0,0\n300\n0\n300+1050\nTEXT\n0,1000\n300\n0\nupper part 2C12\n");
                Cad.GridMenu(Palettes.main_QiangJiSuan, "上接", "拾取文字");
                Cad.Type("W\n-10,-10\n5000,1500\n\n");
                Assert.Equal("300+1050  2C12", EQiangMenu.Current.LJ_ShangJie);
            }
            finally { EQiangMenu.Current.LJ_ShangJie = upper; }
        }

        [Fact]
        public void EndOverRuleTurnsOverrulesOff()
        {
            try
            {
                Cad.NewDrawing();
                Cad.Type("EndOverRule\n");
                Assert.False(Autodesk.AutoCAD.Runtime.Overrule.Overruling);
            }
            finally { Autodesk.AutoCAD.Runtime.Overrule.Overruling = true; }
        }

        // K. Other drawing utilities

        [Fact]
        public void PlotEachFrameOnPickedLayer()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\nCLAYER\n底筋\nLINE\n-100,-100\n-100,-500\n\nPLINE\n0,0\n4200,0\n4200,2970\n0,2970\nC\nPLINE\n5000,0\n9200,0\n9200,2970\n5000,2970\nC\n");
            int from = Cad.Output.GetStringBuilder().Length;
            Cad.Answering("PrintForm", form =>
            {
                CommandLine.Type("-100,-300\n");
                Cad.Button(form, "确认(&S)").PerformClick();
                form.Close();
            }, () => Cad.Button(Palettes.layerControl, "打印").PerformClick());
            Assert.Equal(2, Cad.Output.ToString().Substring(from).Split(new[] { "[plot]" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void SplitSelectionIntoNewDrawing()
        {
            Cad.NewDrawing();
            Cad.Type("LINE\n0,0\n100,0\n\nCIRCLE\n500,0\n50\n");
            var file = Path.Combine(Path.GetTempPath(), "split-test.dwg");
            try
            {
                Cad.SavingAs(file, () => Cad.Type("TuZhiFenGe\n50,0\n\n"));
                Assert.Equal(new[] { "Line" }, File.ReadAllLines(file).Select(l => l.Split('\t')[1]));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void SimplifyPolylines()
        {
            Cad.NewDrawing();
            Cad.Type("PLINE\n0,0\n500,0\n1000,0\n1000,1000\n0,1000\nC\nPolylineSimplify\n500,0\n\n");
            var pl = (Polyline)Cad.ModelSpace().Single();
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(1000, 0), new Point2d(1000, 1000), new Point2d(0, 1000) },
                Enumerable.Range(0, pl.NumberOfVertices).Select(pl.GetPoint2dAt));
        }

        [Fact]
        public void ArcsToLineSegments()
        {
            Cad.NewDrawing();
            Cad.Type("ARC\n1000,0\n707.1068,707.1068\n0,1000\nArcToLine\nW\n-10,-10\n1100,1100\n\n");
            var lines = Cad.ModelSpace().Cast<Line>().ToList();
            Assert.Equal(4, lines.Count); // halved until each chord lies within 50 of the arc
            Assert.All(lines, l => Assert.Equal(1000, l.StartPoint.DistanceTo(Point3d.Origin), 3));
            Assert.All(lines, l => Assert.Equal(2000 * Math.Sin(Math.PI / 16), l.Length, 3));
        }

        [Fact]
        public void ScaleSelectionAboutCentreOrAlongAxis()
        {
            Cad.NewDrawing();
            Cad.Type("LINE\n0,0\n100,0\n\nEJZXSF\n2\nW\n-10,-10\n200,10\n\nESC\n");
            var line = (Line)Cad.ModelSpace().Single();
            Assert.Equal((new Point3d(-50, 0, 0), new Point3d(150, 0, 0)), (line.StartPoint, line.EndPoint));
            Cad.Type("EJDXSF\n0\n2\nW\n-100,-10\n200,10\n\n0,0\n");
            line = (Line)Cad.ModelSpace().Single();
            Assert.Equal((new Point3d(-100, 0, 0), new Point3d(300, 0, 0)), (line.StartPoint, line.EndPoint));
        }

        [Fact]
        public void AreaLabelOfDrawnOutline()
        {
            Cad.NewDrawing();
            Cad.Type("JiSuangMianJi\n0,0\n3000,0\n3000,2000\n0,2000\n\nESC\n");
            var text = Cad.ModelSpace().OfType<DBText>().Single();
            Assert.Equal(("6m²", 400.0, "Ban"), (text.TextString, text.Height, text.Layer));
            var outline = Cad.ModelSpace().OfType<Polyline>().Single();
            Assert.Equal((true, 6e6, "Ban", (short)0), (outline.Closed, outline.Area, outline.Layer, (short)outline.GetXDataForApplication("JCAD_Data_Core").AsArray()[1].Value));
        }

        [Fact]
        public void ExplodeAreaOutlineGivesItsSides()
        {
            Cad.NewDrawing();
            Cad.Type("JiSuangMianJi\n0,0\n3000,0\n3000,2000\n0,2000\n\nESC\nEXPLODE\n1500,0\n\n");
            Assert.Equal(new[] { 3000.0, 2000, 3000, 2000 }, Cad.ModelSpace().OfType<Line>().Select(l => l.Length)); // the outline's sides, not nothing
            Assert.Single(Cad.ModelSpace().OfType<DBText>());
        }

        [Fact]
        public void AreaLabelOfPickedCircleNotOfOpenPolyline()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\nCIRCLE\n0,0\n1000\nPLINE\n5000,0\n6000,0\n6000,1000\n\n");
            try
            {
                Cad.Press(Cad.Button(Palettes.dwgTool, "面积标注"), MouseButtons.Right);
                var (_, boxes) = Cad.Type("1000,0\n6000,500\n");
                Assert.Equal(new[] { "所选多段线未闭合！" }, boxes);
                Assert.Equal("3.14m²", Cad.ModelSpace().OfType<DBText>().Single().TextString);
            }
            finally { global::CADDraw.Control.DwgTool.option_area = 0; }
        }

        [Fact]
        public void DivisionAndSpacingLines()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\n");
            CommandLine.Type("4\n");
            Cad.Press(Cad.Button(Palettes.dwgTool, "等分线"));
            Cad.Type("0,0\n3000,0\nESC\n");
            var dividers = Cad.ModelSpace().Cast<Line>().ToList();
            Assert.Equal(new[] { 750.0, 1500, 2250 }, dividers.Select(l => l.StartPoint.X));
            Assert.All(dividers, l => Assert.Equal(1000, l.Length, 6));

            Cad.NewDrawing();
            Cad.Type("LINE\n0,0\n0,1000\n\nLINE\n1000,0\n1000,1000\n\nEJBDJZL\n200i\nW\n-10,-10\n1010,1010\n\nESC\n");
            var bars = Cad.ModelSpace().Cast<Line>().Skip(2).ToList();
            Assert.Equal(new[] { 50.0, 230, 410, 590, 770, 950 }, bars.Select(b => b.StartPoint.Y)); // within 200 of each other, 50 from the ends
            Assert.All(bars, b => Assert.Equal((0.0, 1000.0, b.StartPoint.Y), (b.StartPoint.X, b.EndPoint.X, b.EndPoint.Y)));
        }

        [Fact]
        public void SpacingLinesWithUppercaseI()
        {
            Cad.NewDrawing();
            Cad.Type("LINE\n0,0\n0,1000\n\nLINE\n1000,0\n1000,1000\n\nEJBDJZL\n200I\nW\n-10,-10\n1010,1010\n\nESC\n"); // the prompt takes I as i
            Assert.Equal(new[] { 50.0, 230, 410, 590, 770, 950 }, Cad.ModelSpace().Cast<Line>().Skip(2).Select(b => b.StartPoint.Y));
        }

        [Fact]
        public void TchTextToText()
        {
            Cad.NewDrawing();
            var (printed, _) = Cad.Type("(EJ_TCH_TEXT (0 . \"TCH_TEXT\") (1 . \"C8@200\") (10 100 200 0) (8 . \"文字\") (50 . 300.0))\n");
            Assert.Contains("((0 . \"text\") (1 . \"C8@200\") (8 . \"文字\") (7 . \"\") (50 . 300) (40 . 0) (41 . 0) (10 . (100,200,0))", printed);
        }

        [Fact]
        public void HatchToBoundaryLines()
        {
            Cad.NewDrawing();
            Cad.Type("PLINE\n0,0\n1000,0\n1000,500\n0,500\nC\nHATCH\nANSI31\n0,250\n\nEJTCFJ\n500,250\n\n");
            var lines = Cad.ModelSpace().OfType<Line>().ToList();
            Assert.Equal(new[] { 1000.0, 500, 1000, 500 }, lines.Select(l => l.Length)); // the hatch's boundary, the hatch gone
            Assert.Equal(new[] { "Polyline", "Line", "Line", "Line", "Line" }, Cad.ModelSpace().Select(e => e.GetType().Name));
        }

        [Fact]
        public void FlattenZOfSelection()
        {
            Cad.NewDrawing();
            Cad.Type("ShowLayerControl\nLINE\n0,0,100\n100,0,50\n\n");
            CommandLine.Type("W\n-10,-10\n200,200\n\n");
            Cad.Press(Cad.Button(Palettes.dwgTool, "Z值归零"));
            var line = (Line)Cad.ModelSpace().Single();
            Assert.Equal((new Point3d(0, 0, 0), new Point3d(100, 0, 0)), (line.StartPoint, line.EndPoint));
        }
    }
}
