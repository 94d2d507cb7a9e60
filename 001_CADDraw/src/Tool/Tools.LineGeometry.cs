/*
 * Static geometry and drawing-database helpers shared by the CADDraw tools on the partial Tools
 * class. Two DealLineList overloads build a list of segments and accept a new segment only when no
 * stored one already covers it. They take ownership of the segments they drop. Other helpers order
 * segment ends, intersect segments, and test points, bounding boxes and polygon winding in the XY
 * plane. The block helpers read names and attribute text from the drawing, and PostToSpace writes
 * a new entity into it inside its own transaction. The only state set up here is the speech
 * synthesizer built by the static constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Control;
using System.Windows.Forms;
using CADDraw.Shape;
using System;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;

namespace CADDraw.Tool
{
    public static partial class Tools
    {
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        static Tools()
        {
            // Runs once, before any Tools member is first used, so the shared speechSynthesizer
            // exists for every other part of the class.
            speechSynthesizer = new SpeechSynthesizer();
        }

        /// <summary>
        /// 将直线添加到直线集合中，直线集合中的直线均不在同一直线上同一方向
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="line"></param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DealLineList(List<Line> lines, Line line)
        {

            // From here on the method owns line: it is either kept in lines or disposed, so
            // callers must not use it afterwards unless it ends up in the list. A zero-length line
            // has no direction to compare and is dropped at once.
            if (line.StartPoint == line.EndPoint)
            {
                line.Dispose();
                return;
            }
            if (lines.Count == 0)
            {
                lines.Add(line);
                return;
            }
            else
            {
                foreach (var item in lines)
                {
                    // Directions are compared as unit vectors rounded to two decimals, so nearly
                    // parallel segments count as parallel. The test does not check how far apart
                    // the two lines lie.
                    var itemX = Math.Round(item.Delta.GetNormal().X, 2);
                    var lineX = Math.Round(line.Delta.GetNormal().X,2);
                    var itemY = Math.Round(item.Delta.GetNormal().Y, 2);
                    var lineY = Math.Round(line.Delta.GetNormal().Y, 2);
                    Point3d p;
                    if (itemX == lineX && itemY == lineY)//方向一致
                    {
                        // When the stored segment is longer, the new one is rejected if either of
                        // its ends lies within 10 units of the stored segment, measured without
                        // extending it. Example: stored (0,0)-(100,0) and new (50,5)-(70,5) both
                        // point along +X; (50,5) is 5 from (50,0), so the new line is disposed.
                        if (item.Length > line.Length)
                        {//有点在线段上
                            p = item.GetClosestPointTo(line.StartPoint, false);
                            if (p.DistanceTo(line.StartPoint) < 10 || item.GetClosestPointTo(line.EndPoint, false).DistanceTo(line.EndPoint) < 10)
                            {
                                line.Dispose();
                                return;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            p = line.GetClosestPointTo(item.StartPoint, false);
                            if (p.DistanceTo(item.StartPoint) < 10 || line.GetClosestPointTo(item.EndPoint, false).DistanceTo(item.EndPoint) < 10)
                            {
                                // The equal-or-longer new segment takes the stored one's slot,
                                // which keeps list order, and the old one is disposed. The
                                // immediate return matters: writing to the list during foreach
                                // makes the next iteration throw.
                                lines[lines.IndexOf(item)] = line;
                                item.Dispose();
                                return;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    else if (itemX == -lineX && itemY == -lineY)//方向相反
                    {
                        if (item.Length > line.Length)
                        {
                            p = item.GetClosestPointTo(line.EndPoint, false);
                            if (p.DistanceTo(line.EndPoint) < 10 || item.GetClosestPointTo(line.StartPoint, false).DistanceTo(line.StartPoint) < 10)
                            {
                                line.Dispose();
                                return;
                            }
                            else
                            {
                                continue;
                            }

                        }
                        else
                        {
                            p = line.GetClosestPointTo(item.StartPoint, false);
                            if (p.DistanceTo(item.StartPoint) < 10 || line.GetClosestPointTo(item.EndPoint, false).DistanceTo(item.EndPoint) < 10)
                            {
                                lines[lines.IndexOf(item)] = line;
                                item.Dispose();
                                return;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
                // Reached only when no stored segment is parallel to line with an end within 10
                // units, so the new line is kept at the end of the list.
                lines.Add(line);
            }
        }

        /// <summary>
        /// 将直线添加到直线集合中，直线集合中的直线均不在同一直线上同一方向
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="line"></param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void DealLineList(List<LineSegment2d> lines, LineSegment2d line)
        {

            // A zero-length segment is disposed. Segments rejected by the tests below are not
            // added to the list.
            if (line.StartPoint == line.EndPoint)
            {
                line.Dispose();
                return;
            }
            if (lines.Count == 0)
            {
                lines.Add(line);
                return;
            }
            else
            {
                foreach (var item in lines)
                {
                    // Only the new segment's start point is tested here. The segment is rejected
                    // when the second value from GetPerpendicularFoot against the stored segment
                    // is below 100.
                    if (GetPerpendicularFoot(ToPoint3d(line.StartPoint), ToPoint3d(item.StartPoint), ToPoint3d(item.EndPoint), 10000).Item2 < 100)
                    {
                        return;
                    }
                    else
                    {

                       // Second rejection test: colinearity within Tolerance(0.1, 1). This can
                       // reject a segment that the start-point test let through.
                       if (item.IsColinearTo(line, new Tolerance(0.1,1)))
                        {
                            return;
                        }
                        // The segment is appended only when the loop reaches the last stored item,
                        // so every item has been checked first. The break is required because
                        // adding to the list invalidates the running enumerator.
                        if (ReferenceEquals(item, lines[lines.Count - 1]))
                        {
                            lines.Add(line);
                            break;
                        }
                       
                    }
                }
               
            }
        }
        /// <summary>
        /// 从小到大排序
        /// </summary>
        /// <param name="spt"></param>
        /// <param name="ept"></param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void SortPoint(ref Point3d spt, ref Point3d ept)
        {
            // Chooses the axis to sort by from the segment's slope. The angle to the X axis is
            // folded into 0..π so both directions of one segment classify alike. Within 45° of
            // horizontal the points are ordered by X, otherwise by Y. Example: (0,10) and (1,0) is
            // steep, so the points are swapped to put the smaller Y first.
            var vec = ept - spt;
            var n = vec.GetNormal();
            double angle = n.GetAngleTo(Vector3d.XAxis, Vector3d.ZAxis);
            while (angle > Math.PI)
            {
                angle = angle - Math.PI;
            }

            if (angle < Math.PI / 4 || angle > Math.PI * 3 / 4)
            {
                if (spt.X > ept.X)
                {
                    var xpt = spt;
                    spt = ept;
                    ept = xpt;
                }
            }
            else
            {
                if (spt.Y > ept.Y)
                {
                    var xpt = spt;
                    spt = ept;
                    ept = xpt;
                }
            }
        }
        /// <summary>
        /// 从小到大排序
        /// </summary>
        /// <param name="spt"></param>
        /// <param name="ept"></param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SortPoint(ref Point2d spt, ref Point2d ept)
        {
            var vec = ept - spt;
            var n = vec.GetNormal();
            // Same axis choice as the Point3d overload; the result is true only when the two
            // points were swapped.
            double angle = n.GetAngleTo(Vector2d.XAxis);
            while (angle > Math.PI)
            {
                angle = angle - Math.PI;
            }

            if (angle < Math.PI / 4 || angle > Math.PI * 3 / 4)
            {
                if (spt.X > ept.X)
                {
                    var xpt = spt;
                    spt = ept;
                    ept = xpt;
                    return true;
                }
            }
            else
            {
                if (spt.Y > ept.Y)
                {
                    var xpt = spt;
                    spt = ept;
                    ept = xpt;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 获取实体中点
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static Point3d MiddlePoint(Entity e)
        {
            // Uses the centre of the axis-aligned bounding box, not a point on the entity, and
            // always returns Z = 0. For a curved or L-shaped entity the result can lie off the
            // geometry.
            var extent = e.GeometricExtents;
            var x = (extent.MaxPoint.X + extent.MinPoint.X) * 0.5;
            var y = (extent.MaxPoint.Y + extent.MinPoint.Y) * 0.5;
            return new Point3d(x, y, 0);
        }
        /// <summary>
        /// 判断是否需要加接头
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAddJietou(SteelShape steel)
        {
            // Effective length is Length plus both extra lengths, minus Distance − Length for each
            // JieTou. A joint is needed when this exceeds EMenu.Current.Yccd. Example: Length
            // 9000, extras 100 and 100, one JieTou with Distance 500 and Length 200 gives 9000 +
            // 200 − 300 = 8900.
            var s = steel.Length;
            var s1 = 0.0;
            for (int i = 0; i < steel.JieTous.Count; i++)
            {
                s1 += steel.JieTous[i].Distance - steel.JieTous[i].Length;
            }
            if (s + steel.leftExtraLength + steel.rightExtraLength - s1 > EMenu.Current.Yccd)
            {
                return true;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 判断点是否在圆内
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        internal static bool PointInCircle(Point3d pt, Circle c)
        {
            // Inclusive test: a point exactly on the circle counts as inside. The distance is
            // measured in 3D, so a point off the circle's plane can fall outside even when its X
            // and Y are within the radius.
            var v = c.Center - pt;
            if (v.Length > c.Radius)
            {
                return false;
            }
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 求直线的交点
        /// </summary>
        /// <param name="L1S"></param>
        /// <param name="L1E"></param>
        /// <param name="L2S"></param>
        /// <param name="L2E"></param>
        /// <returns></returns>
        public static Point3d GetIntersection(Point3d L1S, Point3d L1E, Point3d L2S, Point3d L2E)
        {

            double K1 = 0.0;
            double K2 = 0.0;
            int flag = 0;
            // A segment whose X span is 1 unit or less is treated as vertical and gets no slope.
            // Bit 1 of flag marks a sloped first line and bit 2 a sloped second line; the value
            // picks the case below.
            if (Math.Abs(L1S.X - L1E.X) > 1)
            {
                K1 = (L1E.Y - L1S.Y) / (L1E.X - L1S.X);
                flag += 1;
            }
            if (Math.Abs(L2S.X - L2E.X) > 1)
            {
                K2 = (L2E.Y - L2S.Y) / (L2E.X - L2S.X);
                flag += 2;
            }

            // Point3d.Origin doubles as the no-intersection result, so a real crossing at the
            // origin cannot be told apart from a miss. Z is ignored throughout and results sit at
            // Z = 0.
            switch (flag)
            {
                // Both segments vertical: reported as no intersection, even when they overlap.
                case 0:
                    break;
                case 1:
                    // The second line is vertical here. The first line's equation y = L1S.Y +
                    // K1·(x − L1S.X) is evaluated at the second line's X, and the point is kept
                    // only if IsPointOnLine places it on the second segment.
                    double x1 = L2S.X;
                    double y1 = (L1S.X - x1) * (-K1) + L1S.Y;
                    bool b1 = IsPointOnLine(new Point3d(x1, y1, 0), L2S, L2E);
                    if (b1)
                    {
                        return new Point3d(x1, y1, 0);
                    }
                    else
                    {
                        return Point3d.Origin;
                    }
                case 2:
                    double x2 = L1S.X;
                    double y2 = (L2S.X - x2) * (-K2) + L2S.Y;
                    bool b2 = IsPointOnLine(new Point3d(x2, y2, 0), L1S, L1E);
                    if (b2)
                    {
                        return new Point3d(x2, y2, 0);
                    }
                    else
                    {
                        return Point3d.Origin;
                    }
                case 3:
                    // Equal slopes mean parallel or coincident lines, and both are reported as no
                    // intersection.
                    if (K1 == K2)
                    {
                        return Point3d.Origin;
                    }
                    // Solves K1(x − L1S.X) + L1S.Y = K2(x − L2S.X) + L2S.Y for x. Example:
                    // (0,0)-(10,10) with K1 = 1 and (0,10)-(10,0) with K2 = −1 give x = 10/2 = 5,
                    // y = 5, which lies on both segments.
                    double x = ((K1 * L1S.X) - (K2 * L2S.X) - L1S.Y + L2S.Y) / (K1 - K2);
                    double y = K1 * x - K1 * L1S.X + L1S.Y;
                    bool b3 = IsPointOnLine(new Point3d(x, y, 0), L1S, L1E);
                    bool b4 = IsPointOnLine(new Point3d(x, y, 0), L2S, L2E);
                    if (b3 && b4)
                    {
                        return new Point3d(x, y, 0);
                    }
                    else
                    {
                        return Point3d.Origin;
                    }
                  
            }
            return Point3d.Origin;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBlockName(this BlockReference bref)
        {
            // A null reference yields null instead of throwing.
            if (bref == null) { return null; }
            string name;
            if (bref.IsDynamicBlock)
            {
                // A dynamic block reference can point at an anonymous copy of its definition, so
                // the name is read from the dynamic block table record. ObjectId.GetObject needs a
                // transaction already open on the database.
                var blockId=bref.DynamicBlockTableRecord;
                name = ((BlockTableRecord)blockId.GetObject(OpenMode.ForRead)).Name;
            }
            else
            {
                name = bref.Name;
            }
            return name;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAttributeInBlockReference(this ObjectId blockReferenceId, string attributeName)
        {
            //打开事务管理器  
            var result = string.Empty;
            // Opens its own transaction on the reference's database, so callers need none; the
            // commit only ends the read.
            using (Transaction transaction = blockReferenceId.Database.TransactionManager.StartTransaction())
            {
                BlockReference blockReference = (BlockReference)transaction.GetObject(blockReferenceId, OpenMode.ForRead);
                foreach (ObjectId attributeId in blockReference.AttributeCollection)
                {
                    AttributeReference attributeReference = (AttributeReference)transaction.GetObject(attributeId, OpenMode.ForRead);
                    // Tags are matched case-insensitively and the first match wins. With no match
                    // the result stays an empty string.
                    if (attributeReference.Tag.ToUpper() == attributeName.ToUpper())
                    {
                        result = attributeReference.TextString;
                        break;
                    }
                }
                transaction.Commit();
            }
            return result;
        }

        /// <summary>
        /// 处理类别与级别字符串
        /// </summary>
        /// <param name="jb"></param>
        /// <param name="zj"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static string DealJBZJ(short jb, short zj)
        {
            // Plain concatenation with no separator: jb 3 and zj 2 give "BZ32".
            return "BZ" + jb.ToString()+zj.ToString();
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 将实体添加到当前空间
        /// </summary>
        /// <param name="ent"></param>
        /// <returns></returns>
        public static ObjectId PostToSpace(Entity ent)
        {
            ObjectId id = new ObjectId();
            using (var tr = WorkingTransaction())
            {
                // The entity goes into the record returned by BlockTools.WorkingBlockTableRecord.
                // AddNewlyCreatedDBObject then registers it so the transaction commits it with the
                // database. ent must not already belong to a database.
                id=BlockTools.WorkingBlockTableRecord(tr).AppendEntity(ent);
                tr.AddNewlyCreatedDBObject(ent, true);
                tr.Commit();
            }
            return id;
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 判断多边形方向是否为顺时针
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static bool PolygonDirection(this List<Point2d> points)
        {
            int i, j, k;
            int count = 0;
            double z;
            // Counts turns instead of computing area. For each vertex i, the cross product of
            // edges i→j and j→k (wrapping around) adds 1 for a left turn and subtracts 1 for a
            // right turn; collinear triples add nothing. Example: the square
            // (0,0),(1,0),(1,1),(0,1) turns left four times, so count is 4 and the result is false
            // (counterclockwise).
            int N = points.Count;
            for (i = 0; i < N; i++)
            {
                j = (i + 1) % N;
                k = (i + 2) % N;
                z = (points[j].X - points[i].X) * (points[k].Y - points[j].Y);
                z = z - (points[j].Y - points[i].Y) * (points[k].X - points[j].X);
                if (z < 0)
                    count--;
                else if (z > 0)
                    count++;
            }
            // A zero count, including an empty list or all-collinear points, is reported as
            // clockwise.
            if (count > 0) return false;//逆时针
            else return true;//顺时针
        }
    }
}
