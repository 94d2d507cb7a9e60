// Kind codes and type names of the plug-in's shapes that the code names and no file holds.
using System;
using System.ComponentModel;

namespace CADDraw.Shape
{
    // XData[1] of a plug-in object: its kind (the number after T).
    public enum ShapType : short
    {
        T0_XingGangB = 0,
        T1_XinGang = 1,
        T3_SanJiaoNT = 3,
        T4_JiaJinBan = 4,
        T6_CoorNT = 6,
        T13_LiJin = 13,
        T14_Fangloupan = 14,
        T15_FenBuJin = 15,
        T16_MaZhiBan = 16,
        T17_HuanLiang = 17,
        T18_GuLijiChu = 18,
        T19_LaGou = 19
    }

    // XData[1] of the wall's horizontal bars (SteelShape.SetQiangXData).
    public enum WallInType : short
    {
        DuanBHCG = 1
    }

    // Which bar of a slab a table text stands for.
    public enum SteelType
    {
        WDBANZBF,
        WDBANZBB
    }

    // The three rows of a wall's horizontal bars: inside, middle, outside (SteelShape.SetQiangXData, type 1..3).
    public enum Q_SPJType
    {
        [Description("内侧")] Secondary = 1,
        [Description("中间")] Main = 2,
        [Description("外侧")] Serration = 3
    }

    public static class EnumDescription
    {
        public static string GetEnumDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attributes = field == null ? null : (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes != null && attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }

    // The cut ends of a bar split by CutSteel (Control/ToolCenter.MergeAndCut.cs): no bend and no joint.
    public static class MCGJ
    {
        public const string CG1_1LD = "";
        public const string CG2_1BD = "";
        public const string BM = "";
    }
}
