using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using CADDraw;
using CADDraw.Attributes;
using CADDraw.DrawRule;
using Xunit;

namespace Tests.CADDraw
{
    // The plug-in started the way AutoCAD starts it: through the host's own loading code (stubs/AcadHost), once per
    // test run, with nothing typed (every prompt is cancelled). Message boxes are read and closed by a timer.
    public class StartTests
    {
        static StartTests() => Cad.Start();

        static void AssertSetUp(Database db)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                foreach (var field in typeof(AutoDraw).GetFields().Where(f => f.Name.StartsWith("LayerName")))
                    Assert.True(layers.Has((string)field.GetValue(null)), field.Name);
                var apps = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
                Assert.True(apps.Has("JCAD_Data_Core") && apps.Has("JCAD_Data_BanCore"));
            }
        }

        [Fact]
        public void StartCreatesLayersRegAppsOverrulesAndCommands()
        {
            AssertSetUp(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
            AssertSetUp(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Add("acad.dwt").Database); // DocumentActivated repeats the set-up
            Assert.Contains("已加载", Cad.Started); // MakeBrandInfo
            Assert.DoesNotContain("Exception", Cad.Started);
            Assert.Equal(new[] { "1", "2" }, global::CADDraw.Ribbon.SubClass.GetRibbonControl().Tabs.Select(t => t.Id)); // EJAddRibbon

            // each overrule applies to its classes, and only to objects that carry the plug-in's XData
            var overrules = new (Type kind, Entity subject, Type overrule)[]
            {
                (typeof(DrawableOverrule), new Line(), typeof(DrawRuleLine)), (typeof(DrawableOverrule), new Polyline(), typeof(DrawRulePolyline)),
                (typeof(DrawableOverrule), new DBText(), typeof(DrawRuleText)), (typeof(DrawableOverrule), new Solid3d(), typeof(DrawRuleSolid3D)),
                (typeof(GripOverrule), new BlockReference(default, ObjectId.Null), typeof(DrawRuleGrip)), (typeof(TransformOverrule), new Polyline(), typeof(ExplodeOverRule)),
                (typeof(ObjectOverrule), new BlockReference(default, ObjectId.Null), typeof(BlockRefOverRule)),
            };
            foreach (var (kind, subject, overrule) in overrules)
            {
                var find = typeof(Overrule).GetMethod("Find", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(kind);
                Assert.Null(find.Invoke(null, new object[] { subject, null }));
                subject.XData = new ResultBuffer(new TypedValue(1001, AutoDraw.AppName), new TypedValue(1070, 1));
                Assert.IsType(overrule, find.Invoke(null, new object[] { subject, null }));
            }

            var defined = typeof(AutoDraw).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            var names = defined.SelectMany(m => m.GetCustomAttributes<CommandMethodAttribute>()).Select(a => a.GlobalName).ToList();
            Assert.Equal(158, names.Count);
            Assert.All(names, n => Assert.True(AcadHost.Program.commands.ContainsKey(n), n));
            Assert.True(AcadHost.Program.lispFunctions.ContainsKey("EJ_TCH_TEXT"));
        }

        [Fact]
        public void FormworkPaletteRefusedWithoutNetwork()
        {
            var shown = Cad.Dismissing(() => AcadHost.Program.Run(AcadHost.Program.commands["ShowMuBanLeftForm"]));
            Assert.Equal(new[] { "网络未连接,请检查网络!" }, shown);
            Assert.Null(Palettes.MuBanLeftForm);
            Assert.Null(Palettes.MuBanRightForm);
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            var tools = typeof(AutoDraw).Assembly.GetType("CADDraw.Tool.Tools");
            EMenu.Current.PjList = new List<string> { "C12(150)", "2C8" };
            EMenu.Current.ZG = new ETextStyle_Height { ZG = "350,250,150" };
            EQiangMenu.Current.QiangBiaoData = new Dictionary<string, string[]> { { "Q1", new[] { "Q1", "250" } }, { "Q2", new[] { "Q2", "300" } } };
            try
            {
                tools.GetMethod("SaveSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                EMenu.Current.PjList = null;
                EQiangMenu.Current.QiangBiaoData = null;
                EMenu.Current.ZG.ZG = "300,200,100";
                Assert.Empty(Cad.Dismissing(() => tools.GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null)));
                Assert.Equal(new[] { "C12(150)", "2C8" }, EMenu.Current.PjList);
                Assert.Equal("350,250,150", EMenu.Current.ZG.ZG);
                Assert.Equal(new[] { "Q2", "300" }, EQiangMenu.Current.QiangBiaoData["Q2"]);
            }
            finally { File.Delete("CADDraw.ini"); }
        }
    }
}
