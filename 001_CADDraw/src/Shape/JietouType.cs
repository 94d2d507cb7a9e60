/*
 * Joint kinds stored as bytes; Jietou casts stored numbers to them, so member order matters.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CADDraw.Shape
{
    /// <summary>
    /// 接头类型
    /// </summary>
    public enum JietouType : byte
    {
        搭接,
        套筒,
        反套,
        对焊,
        单面焊,
        双面焊,
        正丝,
        反丝,
        锚板,
        飞套,
        飞丝//可变直螺纹连接接头
    }
}
