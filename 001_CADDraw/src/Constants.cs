// The plug-in's constant classes that the code names and no file holds. Each value is taken from where
// the code reads or writes the same thing under another name.
using System;
using CADDraw.Shape;

namespace CADDraw
{
    // Layers that exploded plug-in objects are put on (DrawRule/ExplodeOverRule.cs).
    public static class ConstColor
    {
        public static readonly string CONST_BLUE = AutoDraw.LayerName;
        public static readonly string CONST_YELLOW = AutoDraw.LayerName_FenBuJin;
    }

    // Grip tags of the wall block (Q_SPJ.GetGripPoints) that DrawRuleGrip tells apart.
    public static class ConstParameter
    {
        public const string MarkLeaderText = "总的墙基定位点";
        public const string BodyEndPoint = "上部急拉起点";
        public const string BodyEndPointMove = "上部急拉终点";
        public const string LadderWidthChange = "挑出量的夹点";
    }

    // Command strings the slab palette (Ban) sends.
    public static class BaoZhu
    {
        public static class CMD
        {
            public const string BZFBJ = "PickFenBuJin ";
            public const string TBFBJ = "\n";
        }
    }

    public static class BZ_Civil_3D
    {
        public static class CMD
        {
            public const string BD_MESH_CLEAR = "REGEN ";
        }
    }

    public static class AllFunction
    {
        public static class CMD
        {
            public const string OPTPL = "PolylineSimplify ";
        }
    }

    // The palette's command strings (Control/ToolCenter.LabelPlacement.cs).
    public static class EditorLocale
    {
        public const string strMouseLeft = "YDWZ1 ";
        public const string strMouseRight = "YDWZ ";
        public const string strEJFJ = "EJFJ ";
        public const string strJSbz = "SPJYS ";
        // Enter at the command line: AutoCAD runs the last command again.
        public const string strFirepoint = "\n";
    }

    // Prompts of YDWZ1, YDWZ and EJFJ.
    public static class CommandCollect
    {
        public const string YDWZKS = "\n选择要移动文字的钢筋:";
        public const string YDSJLX = "\n只能选择直线、多段线或块!";
        public const string YDPLSLKS = "\n输入文字偏移量";
        public const string XZSJLX = "\n选择要将文字偏移";
        public const string YDPLXTINF = "的钢筋:";
        public const string QDEJWJXZ = "\n选择要分解为普通图元的钢筋";
        public const string PLYDXT = ":";
    }

    public static class Keyboard
    {
        public const string Return = "\n";
    }

    // The text search form's entity filter (Forms/RetrievalForm.cs).
    public static class Constants
    {
        public static class FilterType
        {
            public const string Text = "TEXT";
        }
    }

    // Joint names in JietouType order: DuanBuEditor draws the joint whose index the name has.
    public static class DrasaliaTool
    {
        public static readonly string[] AnBanName = Enum.GetNames(typeof(JietouType));
    }

    // The formwork number's default prefix (MuBan.BH: SplitBianHao counts ZA1B up to ZA2B).
    public static class 编号前缀
    {
        public const string q = "ZA1B";
    }

    // The selection filter option of the plug-in's members (Tools.SelFilter): GaiBJFW reads bars (lines) and polyline bars.
    public static class Models
    {
        public const string CHENG_ZHI_Models_Type = "LINE,LWPOLYLINE";
    }

    // Voice prompt of a formwork command that needs a newer AutoCAD (Control/MuBanTool.OutlineDivision.cs).
    public static class Base_Tools57
    {
        public static class ClassJM
        {
            public const string CadEdition = "创建面域失败，该功能需要CAD2015及以上版本支持";
        }
    }
}

namespace CADDraw.Entitys
{
    // Layers of the test solids of AddArcSolid/AddArcSolid1 (Tool/Tools.Solids.cs).
    public static class CADLayer
    {
        public const string CADAxis = "0";
        public const string CADWall = "0";
        public const string CADProduce = "0";
    }
}
