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
    // Jobs C of the plug-in (walls: the 墙梁板配筋 palette and its commands), typed at the host's command line or clicked on the palette.
    public class WallJobTests
    {
        static TypedValue[] XData(Entity e) => e.GetXDataForApplication("JCAD_Data_Core").AsArray();

        /// <summary>The wall block the test drew: its layer, kind, number, storey height and thickness (XData 5, 9 and 11).</summary>
        static (string, short, string, int, int) Wall()
        {
            var wall = Cad.ModelSpace().OfType<BlockReference>().Single();
            var xd = XData(wall);
            return (wall.Layer, (short)xd[1].Value, (string)xd[5].Value, (int)xd[9].Value, (int)xd[11].Value);
        }

        // Draw wall bars by points

        [Fact]
        public void DrawWallFromPaletteWithoutTies()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n");
            Cad.Press(Cad.Button(Palettes.main_QiangJiSuan, "绘制墙"), MouseButtons.Right); // right click: no tie search
            Cad.Type("0,0\n3000,0\n\n");
            Assert.Equal(("墙纵筋", (short)3, "0001", 3000, 200), Wall());
            Assert.Single(Cad.ModelSpace());
        }

        [Fact]
        public void DrawWallWithTieRangeBetweenInnerPoints()
        {
            Cad.NewDrawing();
            Assert.Empty(Cad.Type("DrawSPJ\n0,0\n1000,0\n2000,0\n3000,0\n\n").boxes); // the default end hook a+2.5d is read
            Assert.Equal(("墙纵筋", (short)3), (Wall().Item1, Wall().Item2));
            var tie = (Line)Cad.ModelSpace().Single(e => e is Line);
            Assert.Equal(("墙拉筋", (short)4), (tie.Layer, (short)XData(tie)[1].Value));
            Assert.Equal((new Point3d(1000, 0, 0), new Point3d(2000, 0, 0)), (tie.StartPoint, tie.EndPoint));

            Cad.NewDrawing();
            var (printed, _) = Cad.Type("DrawSPJ\n0,0\n1000,0\n3000,0\n\n\n");
            Assert.Contains("点位数据没有成对出现：自动退出", printed); // an inner point without its pair
            Assert.Empty(Cad.ModelSpace());
        }

        [Fact]
        public void TwoWallsInOneDrawing()
        {
            Cad.NewDrawing();
            Cad.Type("DrawSPJ\n0,0\n3000,0\n\n\nDrawSPJ\n0,1000\n3000,1000\n\n"); // the empty line ends the Draw5 it sends
            Assert.Equal(new[] { 0.0, 1000 }, Cad.ModelSpace().OfType<BlockReference>().Select(b => b.Position.Y)); // each its own anonymous block
        }

        [Fact]
        public void ExplodingOneCopyOfAWallKeepsTheOther()
        {
            Cad.NewDrawing();
            Cad.Type("DrawSPJ\n0,0\n1000,0\n2000,0\n3000,0\n\nCOPY\n500,0\n\n0,0\n0,5000\n\nEJFJ\n500,0\n\n");
            Cad.Type("EXPLODE\n500,5000\n\n"); // the copy shares the wall's block
            Assert.Equal(new[] { 4700.0, 5300 }, Cad.ModelSpace().OfType<Line>().Select(l => l.StartPoint.Y).Where(y => y > 1000).OrderBy(y => y));
        }

        [Fact]
        public void DrawTieByTwoPointsFromPalette()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\n");
            Cad.Press(Cad.Button(Palettes.main_QiangJiSuan, "绘制立筋"));
            Cad.Type("0,0\n0,3000\nESC\n");
            var tie = (Line)Cad.ModelSpace().Single();
            Assert.Equal(("墙拉筋", (short)4, 3000.0), (tie.Layer, (short)XData(tie)[1].Value, tie.Length));
        }

        [Fact]
        public void TieGridReadWithTheGradeLetterAfterADigit()
        {
            var tie = new global::CADDraw.Shape.LaGouClass("0F2@2*2"); // the form its summary gives
            Assert.Equal((6, 2, 2, 2, true), (tie.JB, tie.ZJ, tie.X, tie.Y, tie.IsMei));
        }

        static CheckBox Box() => Cad.All(Palettes.main_QiangJiSuan).OfType<CheckBox>().Single(c => c.Text == "先选墙号");

        [Fact]
        public void WallNumberPickedFirstTakesItsTableRow()
        {
            var table = EQiangMenu.Current.QiangBiaoData;
            try
            {
                Cad.NewDrawing();
                EQiangMenu.Current.QiangBiaoData = new Dictionary<string, string[]>();
                Cad.Type("ShowTreeView\nTEXT\n0,0\n300\n0\nQ1\n");
                var (printed, _) = Cad.Type("GetQiangBH\n100,100\n");
                Assert.Contains("墙表为空，请先在墙表中录入墙号", printed); // no table: the wall number is refused

                EQiangMenu.Current.QiangBiaoData = new Dictionary<string, string[]> { ["Q1"] = new[] { "Q1", "300", "C10@200", "C12@200", "C6@600x600", "3600", "", "" } };
                Box().Checked = true;
                CommandLine.Type("100,100\n0,1000\n3000,1000\n\n\n"); // the button asks for the number at once, then sends DrawSPJ
                Cad.Press(Cad.Button(Palettes.main_QiangJiSuan, "绘制墙"), MouseButtons.Right);
                Cad.Type("\n");
                Assert.Equal(("Q1+0001", 3600, 300), (Wall().Item3, Wall().Item4, Wall().Item5)); // number, storey height and thickness from the table row Q1
            }
            finally { EQiangMenu.Current.QiangBiaoData = table; global::CADDraw.QiangJiSuan.QiangBH = ""; Box().Checked = false; }
        }

        [Fact]
        public void NumberTiesFromPalette()
        {
            var number = EQiangMenu.Current.SPJ_Number;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nDrawLJ\n1000,0\n1000,3000\n0,0\n0,3000\nESC\n");
                EQiangMenu.Current.SPJ_Number = "Q2";
                CommandLine.Type("W\n-100,-100\n1100,3100\n\nESC\n");
                Cad.Press(Cad.Button(Palettes.main_QiangJiSuan, "立筋编号"));
                Assert.Equal(new[] { "Q2", "Q2" }, Cad.ModelSpace().Select(l => (string)XData(l)[11].Value)); // a number without # is not counted up
            }
            finally { EQiangMenu.Current.SPJ_Number = number; }
        }

        // Identify walls from a section drawing

        [Fact]
        public void IdentifyWallTakesLayersByLine()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nLINE\n0,0\n3000,0\n\n-LAYER\nM\n轴网\n\nLINE\n0,1000\n3000,1000\n\n");
            Cad.Press(Cad.Button(Palettes.main_QiangJiSuan, "识别墙"), MouseButtons.Right); // right click: the layers are picked again
            var (printed, _) = Cad.Type("1500,0\n\n1500,1000\n\n\n"); // a line of the section drawing, then one of the axis drawing (a picked layer is hidden)
            Assert.Contains("请选择墙图", printed); // both layers taken: the drawing is asked for next
        }

        // Wall rib elevation

        [Fact]
        public void WallModelSelectsWallAndTie()
        {
            Cad.NewDrawing();
            Cad.Type("DrawSPJ\n0,0\n1000,0\n2000,0\n3000,0\n\n\n");
            Assert.Contains("2 found", Cad.Type("CreateShapes\nW\n-1000,-2000\n4000,2000\n\n").printed); // the wall block and its tie
        }

        // Trim wall bars with a rectangle

        [Fact]
        public void TrimWallBarsLeavesText()
        {
            Cad.NewDrawing();
            Cad.Type("ShowTreeView\nDrawSPJ\n0,0\n3000,0\n\n\nEXPLODE\nALL\n\nTEXT\n1500,0\n100\n0\nabc\n");
            Cad.Press(Cad.Button(Palettes.main_QiangJiSuan, "裁剪墙筋"));
            Cad.Type("1000,-500\n2000,500\n\n");
            var bars = Cad.ModelSpace().OfType<Line>().Select(l => (Math.Round(l.StartPoint.X), Math.Round(l.EndPoint.X))).OrderBy(x => x);
            Assert.Equal(new[] { (50.0, 950.0), (50.0, 950.0), (2050.0, 2950.0), (2050.0, 2950.0) }, bars); // both bars cut 50 inside the rectangle
            Assert.Contains(Cad.ModelSpace().OfType<DBText>(), t => t.TextString == "abc");
        }

        // Change wall storey height

        [Fact]
        public void ChangeStoreyHeightOfDrawnWall()
        {
            var height = EQiangMenu.Current.SPJ_CengGao;
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\nDrawSPJ\n0,0\n3000,0\n\n");
                EQiangMenu.Current.SPJ_CengGao = 4500;
                Palettes.main_QiangJiSuan.propertyGrid1.SelectedObject = EQiangMenu.Current;
                Cad.GridMenu(Palettes.main_QiangJiSuan, "层高", "修改已绘墙的层高");
                Cad.Type("ALL\n\nESC\n"); // (the wall's extents grow with the text heights that other tests set)
                Assert.Equal(4500, Wall().Item4);
            }
            finally { EQiangMenu.Current.SPJ_CengGao = height; }
        }

        // Lap-length calculators

        [Fact]
        public void UpperLapFromStoreyHeight()
        {
            var (lower, upper) = (EQiangMenu.Current.LJ_XiaCha, EQiangMenu.Current.LJ_ShangJie);
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                EQiangMenu.Current.LJ_XiaCha = "300+1050";
                Cad.Press(Cad.Button(Palettes.main_QiangJiSuan, "算上接"));
                Assert.Equal("3500", EQiangMenu.Current.LJ_ShangJie); // storey 3000 + joint 500, to 10
                EQiangMenu.Current.LJ_XiaCha = "300+1500(900)";
                Cad.Press(Cad.Button(Palettes.main_QiangJiSuan, "下插上接"));
                Assert.Equal("4300/100", EQiangMenu.Current.LJ_ShangJie); // storey 3000 + (base 1750 - 900 inserted) - 50 + joint 500, to 10; then 12d
            }
            finally { (EQiangMenu.Current.LJ_XiaCha, EQiangMenu.Current.LJ_ShangJie) = (lower, upper); }
        }

        [Fact]
        public void TypedLapValueInHalfWidthOrRefused()
        {
            var (lower, list) = (EQiangMenu.Current.LJ_XiaCha, EQiangMenu.Current.XcList.ToList());
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                var row = Cad.GridRows(Palettes.main_QiangJiSuan).First(r => r.Label == "下插▼");
                var context = (System.ComponentModel.ITypeDescriptorContext)row;
                Assert.Equal("300+1200(900)", row.PropertyDescriptor.Converter.ConvertFrom(context, null, "３００＋１２００（９００）")); // typed as a Chinese keyboard gives it
                Assert.Equal("300+1200(900)", EQiangMenu.Current.XcList[0]); // and offered in the row's list
                Assert.Equal(row.Value, row.PropertyDescriptor.Converter.ConvertFrom(context, null, "abc")); // not a lap value: the row keeps its value
            }
            finally { (EQiangMenu.Current.LJ_XiaCha, EQiangMenu.Current.XcList) = (lower, list); }
        }

        [Fact]
        public void TypedBarSpecsNormalisedOrRefused()
        {
            var (spj, lj) = (EQiangMenu.Current.SpjList.ToList(), EQiangMenu.Current.LjList.ToList());
            try
            {
                Cad.NewDrawing();
                Cad.Type("ShowTreeView\n");
                var rows = Cad.GridRows(Palettes.main_QiangJiSuan).ToList();
                object Typed(string label, string text)
                {
                    var row = rows.First(r => r.Label == label);
                    return row.PropertyDescriptor.Converter.ConvertFrom((System.ComponentModel.ITypeDescriptorContext)row, null, text);
                }
                Assert.Equal("C6@600x600", Typed("拉钩▼", "C6@600")); // a square tie grid when one spacing is typed
                Assert.Equal("C6@600*400", Typed("拉钩▼", "C6@600*400")); // quincunx
                Assert.Equal("C8@200,C10@200", Typed("水平筋▼", "c8＠200，c10＠200")); // inner and outer rows
                Assert.Equal("C10@150*2", Typed("立筋▼", "C10@150")); // two rows unless *1 is typed
                Assert.Equal("C8@150*1,C10@150*1", Typed("立筋▼", "C8@150*1 C10@150*1"));
                Assert.Equal(EQiangMenu.Current.SPJ_LaGou, Typed("拉钩▼", "abc")); // not a spec: the row keeps its value
            }
            finally { (EQiangMenu.Current.SpjList, EQiangMenu.Current.LjList) = (spj, lj); }
        }
    }
}
