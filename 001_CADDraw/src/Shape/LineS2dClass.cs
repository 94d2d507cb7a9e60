/*
 * Holds a 2D segment with its midpoint, axis flag and index: one constructor builds it from an
 * AutoCAD Line with index -1, the other puts a new segment on an existing instance's index and
 * flag.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Tool;

namespace CADDraw.Shape
{
    public class LineS2d_Q
    {
        internal int num;//类型:原始数据:-1,排砖数据:索引值
        internal LineSegment2d lineSegment2d;
        internal Point2d midle;//中点
        internal bool IsX;//是否X轴

        internal LineS2d_Q(Line line)
        {
            num = -1;
           lineSegment2d = Tools.Point2dToLineS2d(line.StartPoint.ToPoint2d(), line.EndPoint.ToPoint2d());
            IsX = Tools.IsX(lineSegment2d, 0);
            midle = lineSegment2d.MidPoint;
        }

        internal LineS2d_Q(LineS2d_Q lineS2D_Q, LineSegment2d L0)
        {
            num = -1;
            lineSegment2d = L0;
            midle = L0.MidPoint;

            // The index and IsX are taken from the source, and IsX is not recomputed for L0.
            num = lineS2D_Q.num;
            IsX = lineS2D_Q.IsX;
        }
    }
}
