/*
 * Collects corner points derived from pairs of adjacent non-parallel polyline segments. For each
 * vertex, CheckPoint pairs a segment with the next one, wrapping to segment 0 at the end. It turns
 * the first segment's direction left and the second's right, and builds 20-unit probes from the
 * first segment's start and the second segment's end. It keeps their intersection unless it lies
 * within 1 unit of a point already found. FindSecondPoint is a separate helper that offsets a
 * point along a vector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using CADDraw.Tool;
namespace CADDraw.Crood
{
    /// <summary>
    /// 选中多头线，匹配线，获取其外点（求出共线线段共同的外点和方向）
    /// </summary>
    public class OutpointCheck
    {
        #region 获取多段线上的每一段的外点
        /// <summary>
        /// 获取多段线上相邻不平行线段的外点（距离小于1的重复点只保留一个）
        /// </summary>
        /// <param name="acPoly"></param>
        /// <returns></returns>
        public static List<Point3d> CheckPoint(Polyline acPoly)
        {
            // Stays empty for a null polyline, so the method returns an empty list rather than
            // null.
            List<Point3d> lstPt3d = new List<Point3d>();
            if (acPoly != null)
            {
                LineSegment2d ac2dSeg1, ac2dSeg2;
                for (int i = 0; i < acPoly.NumberOfVertices; i++)
                {
                    // At the last vertex, an open polyline has no segment starting there and is
                    // skipped, while a closed one pairs its closing segment with segment 0.
                    if ((i + 1) >= acPoly.NumberOfVertices)
                    {
                        if (!acPoly.Closed)
                            continue;
                        ac2dSeg1 = acPoly.GetLineSegment2dAt(i);
                        ac2dSeg2 = acPoly.GetLineSegment2dAt(0);
                    }
                    else if (!acPoly.Closed && (i + 2) >= acPoly.NumberOfVertices)
                    {
                        // On an open polyline the second-to-last vertex starts the final segment,
                        // which is paired with segment 0; with 4 vertices, i = 2 pairs segment 2
                        // with segment 0.
                        ac2dSeg1 = acPoly.GetLineSegment2dAt(i);
                        ac2dSeg2 = acPoly.GetLineSegment2dAt(0);
                    }
                    else
                    {
                        // Interior vertices pair segment i with segment i+1, which meet at vertex
                        // i+1.
                        ac2dSeg1 = acPoly.GetLineSegment2dAt(i);
                        ac2dSeg2 = acPoly.GetLineSegment2dAt(i + 1);
                    }
                    // if Parallel, then continue
                    if (ac2dSeg1.IsParallelTo(ac2dSeg2))
                        continue;

                    Vector2d vec1 = ac2dSeg1.Direction;
                    Vector2d vec2 = ac2dSeg2.Direction;
                    Point2d pt1 = ac2dSeg1.StartPoint;
                    Point2d pt2 = ac2dSeg2.EndPoint;

                    // Not Parralel, then find intersection
                    // i.e. u need to rotate vec by 90 degree and 
                    // make line sef with  seg1.Start as start point
                    // then find intersection between these two line segment
                    vec1 = vec1.RotateBy(Math.PI / 2);
                    // The second segment turns the opposite way, -90 degrees, and its probe starts
                    // from that segment's end point rather than its start.
                    vec2 = vec2.RotateBy(-Math.PI / 2);
                    // Probes are fixed at 20 units, so corners whose probes do not reach each
                    // other produce no intersection and are skipped.
                    LineSegment2d ls1 = new LineSegment2d(pt1, pt1 + 20d * vec1);
                    LineSegment2d ls2 = new LineSegment2d(pt2, pt2 + 20d * vec2);
                    Point2d[] pts = ls1.IntersectWith(ls2);
                    // LineSegment2d.IntersectWith returns null when the probes do not cross, so
                    // null must be checked before indexing.
                    if (pts == null || pts.Length < 1)
                        continue;
                    Point2d pt = pts[0];
                    if (lstPt3d.Count < 1)
                    {
                        lstPt3d.Add(pt.ToPoint3d());
                    }
                    else
                    {
                        // Compares in 2D against every stored point; a point within 1.0 of any
                        // earlier one is dropped, so the first point found in a cluster is kept.
                        double db = 0.0;
                        bool tBool = false;
                        foreach (Point3d pt0 in lstPt3d)
                        {
                            db = pt.GetDistanceTo(pt0.ToPoint2d());
                            if (db < 1.0)
                            {
                                tBool = true;
                                break;
                            }
                        }
                        if (!tBool)
                        {
                            lstPt3d.Add(pt.ToPoint3d());
                        }
                    }
                }
            }
            return lstPt3d;
        }
        #endregion

        #region 主方法

        /// <summary>
        /// Returns pt1 moved by 1000 times vec90 without normalizing, so the distance scales with
        /// the vector's length; the result always has a value.
        /// </summary>
        public static Point3d? FindSecondPoint(Point3d pt1, Vector3d vec90, Point3d pt2)
        {
            return pt1 + vec90 * 1000;
        }
        #endregion

    }
}
