/*
 * Pairs an AutoCAD Point2d with an integer width in a plain holder whose public fields anyone can
 * change.
 */
using Autodesk.AutoCAD.Geometry;

namespace CADDraw.Shape
{
    /// <summary>
    /// 点，钢筋角点
    /// </summary>
    public class GangJinPoint
    {
        /// <summary>
        /// Leaves pt at its default Point2d value and width at zero.
        /// </summary>
        public GangJinPoint() { }
        public GangJinPoint(Point2d p1, int w)
        {
            pt = p1;
            width = w;
        }
        public Point2d pt;
        public int width;
    }
}
