// The formwork (模板) settings' choices and XData codes the formwork code names.
namespace CADDraw.MoBan
{
    public enum Bool { 否, 是 }

    // 绘制构件; the order is the formwork polyline's kind (MuBanPolyline ShapeType1: 1 柱, 2 墙, 3 框梁, 4 次梁, 5 板).
    public enum GJOption { 柱, 墙, 弧墙, 框梁, 次梁, 弧梁, 顶板, 洞口, 梁口, 坡道 }

    // XData[1] of a formwork polyline (MuBanPolyline.ShapeType).
    public enum EmXdataFormat { MoBan = 40, MuBan_LS = 42 }

    // XData[2] of a formwork polyline (MuBanPolyline.ShapeType1).
    public enum EmMuBanType { Line = 1, FZLine = 2, KW = 3, KW80 = 4 }
}
