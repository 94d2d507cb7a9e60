/*
 * Planar geometry helpers for AutoCAD entities. They find an arc centre from its chord end points
 * and bulge, find perpendicular feet on lines and arcs, test whether a point lies in a shape, and
 * check whether two segments are close. NearestOnArc builds on GetArcCenter, and IsAdjoin builds
 * on the 2D GetPerpendicularFoot, whose large sentinel distance makes out-of-range feet fail its
 * distance check. No state is shared. The two containment tests read a Polyline's vertices, one
 * through a temporary region and boundary representation, the other by counting ray crossings.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.BoundaryRepresentation;
using System.Runtime.CompilerServices;

namespace CADDraw.Tool
{
    public static partial class Tools
    {
        #region 三点求圆心坐标
        /// <summary>
        /// 求圆心坐标(X,Y)。圆弧起点P1:(x1,y1);圆弧终点P3:(x3,y3)
        /// </summary>
        /// <param name="x1">圆弧起点P1的X</param>
        /// <param name="y1">圆弧起点P1的Y</param>
        /// <param name="x3">圆弧终点P3的X</param>
        /// <param name="y3">圆弧终点P3的Y</param>
        /// <param name="theta">系数θ</param>
        /// <returns>圆心坐标(X,Y)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point3d GetArcCenter(double x1, double y1, double x3, double y3, double theta)
        {
            // Half-chord vector from P1; theta is the bulge (tan of a quarter of the included
            // angle), so it must be non-zero because it is divided by below.
            double center_x1 = (x3 - x1) * 0.5;           //求圆心C1C2 - (x3 - x1) / 2
            double center_y1 = (y3 - y1) * 0.5;           //求圆心C1C2 - (y3 - y1) / 2

            // The half chord turned clockwise and scaled by the bulge is the sagitta, so half
            // chord plus sagitta is the arc midpoint relative to P1.
            double xx = center_y1 * theta;
            double yy = -center_x1 * theta;

            // Midpoint between P1 and the arc midpoint; the centre lies on the perpendicular
            // through it, at half that chord divided by the bulge, to the left.
            center_x1 = (center_x1 + xx) / 2;             //求圆心点 //圆心C1C2 + xx / 2
            center_y1 = (center_y1 + yy) / 2;             //求圆心点 //圆心C1C2 + yy / 2

            // Example: P1 (0,0), P3 (2,0), theta 1 gives arc midpoint (1,-1), then (0.5,-0.5),
            // then centre offset (1,0).
            xx = -center_y1 / theta + center_x1;
            yy = center_x1 / theta + center_y1;

            return new Point3d(x1 + xx, y1 + yy, 0);
        }

        #endregion

        /// <summary>
        /// 求点在直线上的映射点及点到映射点的距离
        /// </summary>
        /// <param name="point">映射前的坐标</param>
        /// <param name="start">直线起点</param>
        /// <param name="end">直线终点</param>
        /// <param name="dist">容许距离</param>
        /// <returns>返回映射的点与点到映射点的距离；超出范围时返回原点与10000</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Tuple<Point3d, double> GetPerpendicularFoot(this Point3d point, Point3d start, Point3d end, double dist = 10)
        {
            var vLine = end - start;                     //直线矢量
            var n = vLine.GetNormal();                   //单位矢量
            var vToStart = point - start;
            // h and j are the projections of the point's offset from start and from end onto the
            // line direction, using X and Y only.
            var h = (n.X * vToStart.X + n.Y * vToStart.Y) * n;
            var vToEnd = point - end;
            var j = (n.X * vToEnd.X + n.Y * vToEnd.Y) * n;
            // When the foot lies between the ends |h|+|j| equals the line length, and outside it
            // exceeds it by twice the overshoot. Example: line (0,0)-(10,0), point (12,3):
            // 12+2-10=4 < 10, so the foot (12,0) at distance 3 is returned, even past the end.
            if ((h.Length + j.Length) - (end - start).Length < dist) return new Tuple<Point3d, double>(start + h, (vToStart - h).Length);
            else return new Tuple<Point3d, double>(new Point3d(0, 0, 0), 10000);
        }

        /// <summary>
        /// 求点在直线上的映射点及点到映射点的距离
        /// </summary>
        /// <param name="point">映射前的坐标</param>
        /// <param name="start">直线起点</param>
        /// <param name="end">直线终点</param>
        /// <param name="dist">容许距离</param>
        /// <returns>返回映射的点与点到映射点的距离；超出范围时返回原点与100000</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Tuple<Point2d, double> GetPerpendicularFoot(this Point2d point, Point2d start, Point2d end, double dist = 10)
        {
            var vLine = end - start;                     //直线矢量
            var n = vLine.GetNormal();                   //单位矢量
            var vToStart = point - start;
            var h = (n.X * vToStart.X + n.Y * vToStart.Y) * n;
            var vToEnd = point - end;
            var j = (n.X * vToEnd.X + n.Y * vToEnd.Y) * n;
            // The same test as the 3D overload, but the out-of-range sentinel distance here is
            // 100000.
            if ((h.Length + j.Length) - (end - start).Length < dist) return new Tuple<Point2d, double>(start + h, (vToStart - h).Length);
            else return new Tuple<Point2d, double>(new Point2d(0, 0), 100000);
        }

        /// <summary>
        /// 求点在圆弧(起点、终点、凸度)上最近的点及距离
        /// </summary>
        /// <returns>超出圆弧范围时返回原点与10000</returns>
        internal static Tuple<Point3d, double> NearestOnArc(Point3d point, Point3d start, Point3d end, double bulge)
        {
            // The bulge is positive for counter-clockwise arcs, and its sign also fixes which way
            // angles are measured below.
            Point3d centre = GetArcCenter(start.X, start.Y, end.X, end.Y, bulge);
            Vector2d toPoint = new Vector2d(point.X - centre.X, point.Y - centre.Y);
            Vector2d toStart = new Vector2d(start.X - centre.X, start.Y - centre.Y);
            // Signed included angle of the arc, e.g. bulge 1 gives π, a semicircle.
            double sweep = 4 * Math.Atan(bulge);
            double angle = (toPoint.Angle - toStart.Angle) * Math.Sign(sweep);
            // Folds the angle from start, measured in the arc's own direction, into [0, 2π) so
            // negative differences are handled.
            angle = (angle % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
            // A point at the centre has no radial direction, and points beyond the sweep have no
            // foot on the arc.
            if (toPoint.Length == 0 || angle > Math.Abs(sweep)) return new Tuple<Point3d, double>(new Point3d(0, 0, 0), 10000);
            // The foot is the point's radial direction scaled to the radius. Example: arc
            // (0,0)-(2,0) with bulge 1 and point (1,-3) gives foot (1,-1) at distance 2.
            Vector2d foot = toPoint.GetNormal() * toStart.Length;
            return new Tuple<Point3d, double>(new Point3d(centre.X + foot.X, centre.Y + foot.Y, point.Z), (toPoint - foot).Length);
        }

        /// <summary>
        /// 获取线型映射坐标
        /// </summary>
        /// <param name="Point">映射前的坐标</param>
        /// <param name="L">直线</param>
        /// <returns>返回映射的点</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Point2d GetProjectedPoint(this Point2d Point, LineSegment2d L)
        {
            // Projects onto the infinite line through the segment; the result is not clamped to
            // the segment's ends.
            var A = L.Direction;
            var B = Point - L.StartPoint;
            var C = (A.X * B.X + A.Y * B.Y) * A;
            var S = L.StartPoint;
            return S + C;
        }


        #region 坐标是否在物体内
        /// <summary>
        /// 验证坐标是否在物体内
        /// </summary>
        /// <param name="pline"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetPointContainment(Polyline pline, Point3d point)
        {
            DBObjectCollection objs = new DBObjectCollection();

            // An open polyline is cloned before it is closed so the caller's object is not
            // changed; only the clone is disposed later.
            if (pline.NumberOfVertices < 3) return false;
            Polyline shape = pline.Closed ? pline : (Polyline)pline.Clone();
            objs.Add(shape);

            //将点映射到Polyline的图形坐标位置中
            if (point.Z != 0) point = new Point3d(point.X, point.Y, 0);
            if (!shape.Closed) shape.Closed = true;

            DBObjectCollection regions = null;
            try
            {
            // Only the first region built from the closed outline is tested.
            regions = Region.CreateFromCurves(objs);
            using (Brep brep = new Brep((Region)regions[0]))
            {
                if (brep != null)
                {
                    PointContainment pc = PointContainment.Outside;
                    // The returned entity is a face only for points strictly inside; points on the
                    // boundary come back as an edge or vertex and give false.
                    var brepEnt = brep.GetPointContainment(point, out pc);

                    try { if (brepEnt is Autodesk.AutoCAD.BoundaryRepresentation.Face) return true; } finally { if (brepEnt != null) brepEnt.Dispose(); }
                }
            }
            }
            finally
            {
                // Runs even when region creation throws, so created regions and the clone are
                // always released.
                if (regions != null) foreach (DBObject r in regions) r.Dispose();
                if (!ReferenceEquals(shape, pline)) shape.Dispose();
            }
            return false;
        }
        #endregion

        #region 坐标是否在物体内
        /// <summary>
        /// 判断一个坐标是否在图形中，不属于图形上方
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="polyline"></param>
        /// <param name="path"></param>
        /// <returns></returns> 
        /// <remarks>
        /// 顶点少于3个返回0
        /// 点在多边形一条边上返回-1
        /// 点在多边形内返回1
        /// 点在多边形外返回0
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int PointInPolygon(Point2d pt, Polyline polyline, Point2d[] path = null)
        {
            var result = 0;
            var n = 0;
            // A supplied path replaces the polyline's vertices; bulges are ignored, so arc
            // segments count as straight edges.
            if (path != null) n = path.Length; else n = polyline.NumberOfVertices;
            if (n < 3) return 0;
            if (path == null)
            {
                path = new Point2d[n];
                for (int i = 0; i < n; i++) path[i] = polyline.GetPoint2dAt(i);
            }

            var p = path[0];
            // The extra pass at i == n closes the polygon with the edge from the last vertex back
            // to the first.
            for (int i = 1; i <= n; i++)
            {
                var l = (i == n) ? path[0] : path[i];
                if (l.Y == pt.Y)
                {
                    // The point lies on a vertex or inside a horizontal edge at its own Y.
                    if (l.X == pt.X || ((p.Y == pt.Y) && (l.X > pt.X) == (p.X < pt.X))) return -1; //点在线段上
                }
                // Crossing test along a ray towards +X: the edge's ends lie on opposite sides of
                // the point's Y, one strictly below.
                if ((p.Y < pt.Y) != (l.Y < pt.Y))
                {
                    if (p.X >= pt.X)
                    {
                        // Both ends lie to the right of the point, so the edge surely crosses the
                        // ray.
                        if (l.X > pt.X) result = 1 - result;
                        else
                        {
                            // The cross product of the two end offsets gives the side of the edge,
                            // and its sign with the edge's direction shows whether the crossing
                            // lies right of the point. Example: edge (2,0)-(0,2), point (0.5,1):
                            // d=1, upward, toggle.
                            var d = (p.X - pt.X) * (l.Y - pt.Y) - (l.X - pt.X) * (p.Y - pt.Y);
                            if (-1e-6 < d && d < 1e-6) return -1; //点在线段上，小数取整
                            if ((d > 0d) == (l.Y > p.Y)) result = 1 - result; //线段指向 Y轴为负无穷，点在线段右侧
                        }
                    }
                    else if (l.X > pt.X)
                    {
                        var d = (p.X - pt.X) * (l.Y - pt.Y) - (l.X - pt.X) * (p.Y - pt.Y);
                        if (-1e-6 < d && d < 1e-6) return -1; //点在线段上
                        if ((d > 0d) == (l.Y > p.Y)) result = 1 - result; //线段指向 Y轴为负无穷，点在线段右侧
                    }
                }
                p = l;
            }
            return result;
        }
        #endregion

        #region 计算某长度线与另一条线距离
        /// <summary>
        /// Segments are adjoining when they are near each other and L0's midpoint lies within dis
        /// of L1's line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAdjoin(LineSegment2d L0, LineSegment2d L1, double dis)
        {
            // Coarse rejection: an end-to-end distance longer than both lengths together means the
            // segments cannot touch.
            if ((L0.StartPoint - L1.EndPoint).Length > L0.Length + L1.Length || (L1.StartPoint - L0.EndPoint).Length > L0.Length + L1.Length) return false;
            // Example: L0 (0,0)-(10,0), L1 (0,2)-(10,2), dis 3 gives foot distance 2, so true.
            if (GetPerpendicularFoot(L0.MidPoint, L1.StartPoint, L1.EndPoint, Math.Max(L0.Length, L1.Length)).Item2 > dis) return false;

            return true;

        }
        #endregion
    }
}
