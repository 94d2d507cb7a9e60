/*
 * Holds one edge of an outline as a 2D segment plus a side code from 1 to 4, chosen from where
 * point tup lies relative to point ppr, with spare fields for an offset copy, two values and an
 * index; instances come either from two points or from an AutoCAD Line.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Tool;
using System;
using System.Runtime.CompilerServices;

namespace CADDraw.Shape
{
    /// <summary>
    /// 带方向的线
    /// </summary>
    public class ELine
    {
        internal LineSegment2d Segment;
        internal LineSegment2d OffsetSegment;
        internal double Distance;
        internal double Value1;
        internal double Value2;
        internal int Direction;
        internal int Index;
        /// <summary>
        /// 直线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ELine(Point2d p1, Point2d p2)
        {
            // Only the segment is set here, so Direction, Distance and the other fields keep their
            // default zero values.
            Segment = new LineSegment2d(p1, p2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ELine(Line line, Point3d tup, double Item2, Point3d ppr)
        {
            // An edge whose endpoints differ by less than 10 in X counts as vertical; the code is
            // then 1 when tup lies more than 50 left of ppr, otherwise 3.
            if (Math.Abs(line.StartPoint.X - line.EndPoint.X) < 10)
            {
                if (tup.X + 50 < ppr.X)
                {
                    Direction = 1;
                }
                else
                {
                    Direction = 3;
                }
            }
            else if (Math.Abs(line.StartPoint.Y - line.EndPoint.Y) < 10)
            {
                // A near-horizontal edge (Y difference under 10) gets 2 when tup lies more than 50
                // above ppr, otherwise 4.
                if (tup.Y - 50 > ppr.Y)
                {
                    Direction = 2;
                }
                else
                {
                    Direction = 4;
                }
            }
            else
            {
                // A slanted edge takes its code from the quadrant of tup relative to ppr; when
                // both X values are equal, Direction stays 0.
                if (tup.X < ppr.X)
                {
                    if (tup.Y > ppr.Y)
                    {
                        Direction = 1;
                    }
                    else
                    {
                        Direction = 4;
                    }
                }
                else if (tup.X > ppr.X)
                {
                    if (tup.Y > ppr.Y)
                    {
                        Direction = 2;
                    }
                    else
                    {
                        Direction = 3;
                    }
                }
            }
            Segment = new LineSegment2d(Tools.ToPoint2d(line.StartPoint), Tools.ToPoint2d(line.EndPoint));
            Distance = Item2;
        }
    }
}
