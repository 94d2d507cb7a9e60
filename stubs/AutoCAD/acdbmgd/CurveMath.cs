// Stand-in for the AutoCAD managed API, written from the plug-in's calls: the plane geometry that the curve entities share.
// Every Line, Arc, Circle and Polyline is seen as a chain of segments (straight, or an arc given by its bulge) in its plane.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>One straight or arc segment from A to B; Bulge is tan(sweep/4), positive counter-clockwise.</summary>
    internal struct Seg
    {
        public Point2d A, B;
        public double Bulge;
        public Seg(Point2d a, Point2d b, double bulge) { A = a; B = b; Bulge = bulge; }
        public bool IsArc => Math.Abs(Bulge) > 1e-12;
        public double Sweep => 4 * Math.Atan(Bulge);
        public double Radius => A.GetDistanceTo(B) / (2 * Math.Abs(Math.Sin(Sweep / 2)));
        public Point2d Center
        {
            get
            {
                var mid = new Point2d((A.X + B.X) / 2, (A.Y + B.Y) / 2);
                var chord = B - A;
                // distance from the chord's middle to the centre, toward the left for a counter-clockwise arc
                double h = chord.Length / 2 * (1 - Bulge * Bulge) / (2 * Bulge);
                return mid + chord.GetNormal().GetPerpendicularVector() * h;
            }
        }
        public double StartAngle => (A - Center).Angle;
        public double Length => IsArc ? Radius * Math.Abs(Sweep) : A.GetDistanceTo(B);
        public Point2d PointAt(double t)
        {
            if (!IsArc) return A + (B - A) * t;
            double a = StartAngle + Sweep * t;
            return Center + new Vector2d(Math.Cos(a), Math.Sin(a)) * Radius;
        }
        /// <summary>Parameter (0..1 on the segment) of the point nearest p; extend lets it run onto the whole line or circle.</summary>
        public double ParamOf(Point2d p, bool extend)
        {
            if (!IsArc)
            {
                var d = B - A; double t = d.LengthSqrd == 0 ? 0 : (p - A).DotProduct(d) / d.LengthSqrd;
                return extend ? t : Math.Max(0, Math.Min(1, t));
            }
            double rel = AngleFromStart(p);
            if (extend || rel <= Math.Abs(Sweep)) return rel / Math.Abs(Sweep);
            return PointAt(0).GetDistanceTo(p) <= PointAt(1).GetDistanceTo(p) ? 0 : 1;
        }
        /// <summary>Angle of p around the centre from A, measured in the arc's direction, in [0, 2π).</summary>
        double AngleFromStart(Point2d p)
        {
            double rel = ((p - Center).Angle - StartAngle) * Math.Sign(Bulge);
            while (rel < 0) rel += 2 * Math.PI;
            while (rel >= 2 * Math.PI) rel -= 2 * Math.PI;
            return rel;
        }
        public bool Contains(Point2d p, double tol)
        {
            if (!IsArc) { double t = ParamOf(p, true), l = Length; return t * l >= -tol && (t - 1) * l <= tol; }
            double rel = AngleFromStart(p);
            return rel <= Math.Abs(Sweep) + tol / Radius || rel >= 2 * Math.PI - tol / Radius;
        }
        public Point2d Closest(Point2d p) => PointAt(ParamOf(p, false));
        /// <summary>The points that bound the segment: its ends and, for an arc, the quadrant points it passes.</summary>
        public IEnumerable<Point2d> ExtentPoints()
        {
            yield return A; yield return B;
            if (!IsArc) yield break;
            var s = this;
            for (int q = 0; q < 4; q++)
            {
                var p = Center + new Vector2d(Math.Cos(q * Math.PI / 2), Math.Sin(q * Math.PI / 2)) * Radius;
                if (s.Contains(p, 1e-9)) yield return p;
            }
        }
        /// <summary>Signed area between the chord and the arc (positive for a counter-clockwise bulge).</summary>
        public double ArcArea { get { if (!IsArc) return 0; double r = Radius, th = Math.Abs(Sweep); return Math.Sign(Bulge) * r * r / 2 * (th - Math.Sin(th)); } }
        public Seg Reversed => new Seg(B, A, -Bulge);
    }

    internal static class CurveMath
    {
        public static Point2d P2(Point3d p) => new Point2d(p.X, p.Y);
        public static Point3d P3(Point2d p, double z) => new Point3d(p.X, p.Y, z);

        /// <summary>Crossings of two segments; each may be extended to its whole line or circle.</summary>
        public static List<Point2d> Intersect(Seg s, bool extS, Seg t, bool extT, double tol = 1e-8)
        {
            var raw = new List<Point2d>();
            if (!s.IsArc && !t.IsArc)
            {
                Vector2d d1 = s.B - s.A, d2 = t.B - t.A;
                double den = d1.X * d2.Y - d1.Y * d2.X;
                if (Math.Abs(den) > 1e-12 * d1.Length * d2.Length)
                {
                    var w = t.A - s.A;
                    double u = (w.X * d2.Y - w.Y * d2.X) / den;
                    raw.Add(s.A + d1 * u);
                }
            }
            else if (s.IsArc && t.IsArc) raw.AddRange(CircleCircle(s.Center, s.Radius, t.Center, t.Radius));
            else
            {
                var line = s.IsArc ? t : s; var arc = s.IsArc ? s : t;
                raw.AddRange(LineCircle(line.A, line.B, arc.Center, arc.Radius));
            }
            var result = new List<Point2d>();
            foreach (var p in raw)
                if ((extS || s.Contains(p, tol)) && (extT || t.Contains(p, tol)) && !result.Any(q => q.GetDistanceTo(p) <= tol)) result.Add(p);
            return result;
        }

        static IEnumerable<Point2d> LineCircle(Point2d a, Point2d b, Point2d c, double r)
        {
            var d = b - a; var f = a - c;
            double A = d.DotProduct(d), B = 2 * f.DotProduct(d), C = f.DotProduct(f) - r * r, disc = B * B - 4 * A * C;
            if (A == 0 || disc < -1e-9 * A * r * r) yield break;
            disc = Math.Sqrt(Math.Max(0, disc));
            yield return a + d * ((-B - disc) / (2 * A));
            if (disc > 0) yield return a + d * ((-B + disc) / (2 * A));
        }

        static IEnumerable<Point2d> CircleCircle(Point2d c0, double r0, Point2d c1, double r1)
        {
            double d = c0.GetDistanceTo(c1);
            if (d == 0 || d > r0 + r1 + 1e-9 || d < Math.Abs(r0 - r1) - 1e-9) yield break;
            double a = (r0 * r0 - r1 * r1 + d * d) / (2 * d), h = Math.Sqrt(Math.Max(0, r0 * r0 - a * a));
            var u = (c1 - c0) / d; var m = c0 + u * a; var n = u.GetPerpendicularVector();
            yield return m + n * h;
            if (h > 0) yield return m - n * h;
        }

        public static double Length(IList<Seg> segs) => segs.Sum(s => s.Length);

        /// <summary>Area enclosed by the chain as if closed (shoelace over the vertices plus each arc's cap), always positive.</summary>
        public static double Area(IList<Seg> segs)
        {
            if (segs.Count == 0) return 0;
            double a = 0;
            foreach (var s in segs) a += (s.A.X * s.B.Y - s.B.X * s.A.Y) / 2 + s.ArcArea;
            var last = segs[segs.Count - 1].B; var first = segs[0].A;
            a += (last.X * first.Y - first.X * last.Y) / 2;
            return Math.Abs(a);
        }
        public static double SignedArea(IList<Seg> segs)
        {
            double a = 0;
            foreach (var s in segs) a += (s.A.X * s.B.Y - s.B.X * s.A.Y) / 2 + s.ArcArea;
            return a;
        }

        /// <summary>Distance-along-the-chain of the point nearest p, the point itself, and the index of its segment.</summary>
        public static Point2d Closest(IList<Seg> segs, Point2d p, bool extend)
        {
            Point2d best = segs.Count == 0 ? p : segs[0].A; double bd = double.MaxValue;
            for (int i = 0; i < segs.Count; i++)
            {
                bool ext = extend && segs.Count == 1;
                var q = segs[i].PointAt(segs[i].ParamOf(p, ext));
                double d = q.GetDistanceTo(p);
                if (d < bd) { bd = d; best = q; }
            }
            return best;
        }

        /// <summary>The parallel of the chain at distance d to the right of its direction (left when d is negative); straight joins are mitred.</summary>
        public static List<Seg> Offset(IList<Seg> segs, double d, bool closed)
        {
            var moved = new List<Seg>();
            foreach (var s in segs)
            {
                if (s.IsArc)
                {
                    var c = s.Center; double r = s.Radius + (s.Bulge > 0 ? d : -d);
                    if (r <= 1e-9) continue;
                    moved.Add(new Seg(c + (s.A - c).GetNormal() * r, c + (s.B - c).GetNormal() * r, s.Bulge));
                }
                else
                {
                    var n = (s.B - s.A).GetNormal().GetPerpendicularVector() * -d;
                    moved.Add(new Seg(s.A + n, s.B + n, 0));
                }
            }
            int count = moved.Count;
            for (int i = 0; i < count; i++)
            {
                if (!closed && i == count - 1) break;
                int j = (i + 1) % count;
                Seg s = moved[i], t = moved[j];
                if (s.B.GetDistanceTo(t.A) < 1e-9) continue;
                var x = Intersect(s, true, t, true);
                if (x.Count > 0)
                {
                    var p = x.OrderBy(q => q.GetDistanceTo(s.B) + q.GetDistanceTo(t.A)).First();
                    moved[i] = Refit(s, s.A, p); moved[j] = Refit(moved[j], p, moved[j].B);
                }
            }
            return moved;
        }
        /// <summary>The same straight line or circle as s, between new ends.</summary>
        static Seg Refit(Seg s, Point2d a, Point2d b)
        {
            if (!s.IsArc) return new Seg(a, b, 0);
            var c = s.Center;
            double sweep = (b - c).Angle - (a - c).Angle;
            if (s.Bulge > 0) while (sweep <= 0) sweep += 2 * Math.PI; else while (sweep >= 0) sweep -= 2 * Math.PI;
            return new Seg(a, b, Math.Tan(sweep / 4));
        }
    }
}
