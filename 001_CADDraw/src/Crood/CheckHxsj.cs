/*
 * Finds the first segment start point on a polyline whose left-hand normal ray reaches the segment
 * joining the polyline's start point to its last vertex. CheckPoint dispatches on CheckFlags to
 * two search methods that have identical bodies. Each search walks the vertices in order, turns
 * the segment direction a quarter turn about Z, and asks isBetweenEndPoints. That method builds a
 * 2000-unit ray through FindSecondPoint and accepts the hit only if it lies strictly inside both
 * coordinate ranges of the reference segment. No state is kept between calls.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

namespace CADDraw.Crood
{
    /// <summary>
    /// 内框式多义线交点式内核线
    /// </summary>
    public class CheckHxsj
    {
        /// <summary>
        /// Selects the search in CheckPoint; Rept has no case there, so it returns null just as a
        /// null polyline does.
        /// </summary>
        public enum CheckFlags
        {
            /// <summary>
            /// 返回的起点和方向
            /// </summary>
            Dirs,
            /// <summary>
            /// 返回的外点
            /// </summary>
            OutPt,
            /// <summary>
            /// 重复线段点
            /// </summary>
            Rept,
        }
        #region 获取多段线上的每一段的起点和方向

        /// <summary>
        /// 获取多段线上每一段的起点和方向(含每条线段的起点和首部顶点处的切线方向)
        /// </summary>
        public static Point3d? CheckPoint(Polyline pline,CheckFlags checkflag=CheckFlags.Dirs)
        {
            // Stays null for a null polyline or the Rept flag, so callers must handle a null
            // result.
            Point3d? pt1 = null;
            switch (checkflag)
            {
                case CheckFlags.Dirs:
                    if (pline != null)
                    {
                        pt1 = ForDirectionsFrom(pline);
                    }
                    break;
                case CheckFlags.OutPt:
                    if (pline != null)
                    {
                        pt1 = ForPointFrom(pline);
                    }
                    break;
            }
            return pt1;
        }
        public static Point3d? ForDirectionsFrom(Polyline closedPolyline)
        {
            Point3d? pt1=null; ;
            for (int i = 0; i < closedPolyline.NumberOfVertices; i++)
            {
                // On a closed polyline the last index yields the closing segment back to vertex 0.
                LineSegment3d lineSeg = closedPolyline.GetLineSegmentAt(i);
                Point3d pt = lineSeg.StartPoint;
                Vector3d vect = lineSeg.Direction;
                // A counterclockwise quarter turn about Z gives the left normal, which on a
                // counterclockwise boundary points into the enclosed area.
                Vector3d vec90 = vect.RotateBy(Math.PI / 2, Vector3d.ZAxis);
                // The reference segment runs from StartPoint to the last vertex, which on a closed
                // polyline is the closing edge; the loop stops at the first start point whose ray
                // hits it.
                if (isBetweenEndPoints(pt, vec90, closedPolyline.StartPoint, closedPolyline.GetPoint3dAt(closedPolyline.NumberOfVertices - 1)))
                {
                    pt1 = pt;
                    break;
                }
            }
            return pt1;
        }
        /// <summary>
        /// Same steps and result as ForDirectionsFrom; CheckPoint reaches it with the OutPt flag.
        /// </summary>
        public static Point3d? ForPointFrom(Polyline closedPolyline)
        {
            Point3d? pt1 = null; 
            for (int i = 0; i < closedPolyline.NumberOfVertices; i++)
            {
                LineSegment3d lineSeg = closedPolyline.GetLineSegmentAt(i);
                Point3d pt = lineSeg.StartPoint;
                Vector3d vect = lineSeg.Direction;
                Vector3d vec90 = vect.RotateBy(Math.PI / 2, Vector3d.ZAxis);
                if (isBetweenEndPoints(pt, vec90, closedPolyline.StartPoint, closedPolyline.GetPoint3dAt(closedPolyline.NumberOfVertices - 1)))
                {
                    pt1 = pt;
                    break;
                }
            }
            return pt1;
        }
        #endregion

        #region 主方法

        /// <summary>
        /// 求从pt1沿vec90方向的线段与pt2、pt3线段的交点
        /// </summary>
        public static Point3d? FindSecondPoint(Point3d pt1, Vector3d vec90,
            Point3d pt2, Point3d pt3)
        {
            Point3dCollection pts = new Point3dCollection();
            // Temporary Line entities, not added to any database, make Entity.IntersectWith usable
            // here. The normalized direction fixes the ray at exactly 2000 units, so crossings
            // farther away are missed.
            Line line2 = new Line(pt1, pt1 + vec90.GetNormal() * 2000);

            Line line4 = new Line(pt2, pt3);
            // OnBothOperands accepts only points lying on both finite lines; when there are
            // several hits, the first in the collection is returned.
            line2.IntersectWith(line4, Intersect.OnBothOperands, pts, IntPtr.Zero, IntPtr.Zero);
            if(pts.Count > 0)
                return pts[0];
            else
                 return null;
        }
        #endregion

        #region 判断交点是否位于point2和point3之间
        /// <summary>
        /// 判断交点是否位于point2和point3之间
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="vec"></param>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        static bool isBetweenEndPoints(Point3d pt, Vector3d vec,
            Point3d pt1, Point3d pt2)
        {
            try
            {
                // When there is no intersection, .Value throws InvalidOperationException, which
                // the catch turns into false.
                Point3d _var = FindSecondPoint(pt, vec, pt1, pt2).Value;
                // Both products must be negative, so the point must lie strictly between the end
                // coordinates on X and on Y; a horizontal or vertical reference segment makes one
                // product zero and gives false. Example: ends (0,0) and (10,10) with hit (4,6)
                // give 4*-6 < 0 and 6*-4 < 0, so true.
                return (_var.X - pt1.X) * (_var.X - pt2.X) < 0
                    && (_var.Y - pt1.Y) * (_var.Y - pt2.Y) < 0;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
