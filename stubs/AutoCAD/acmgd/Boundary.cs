// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.EditorInput.Editor.TraceBoundary), written from the plug-in's calls:
// the closed boundary around a point among the lines, arcs, circles and polylines of model space, as BOUNDARY makes it.
// The curves are cut where they cross, loose ends are dropped, and the smallest area enclosed around the point is
// given as a closed polyline (with its arcs as bulges); with island detection, the outlines of the separate shapes
// inside it follow.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Editor
    {
        class Edge
        {
            public int From, To;
            public double Bulge;
            public Edge Twin;
            public double Angle;
            public bool Used, Dead;
        }

        public DBObjectCollection TraceBoundary(Point3d seedPoint, bool detectIslands)
        {
            var pieces = WithEntities(list => list.SelectMany(Pieces).ToList());
            var nodes = new List<Point2d>();
            double tolerance = 1e-6 * Math.Max(1, pieces.Count == 0 ? 1 : pieces.Max(p => Math.Max(Math.Abs(p.Item1.X), Math.Abs(p.Item1.Y))));
            int Node(Point2d p)
            {
                int i = nodes.FindIndex(q => q.GetDistanceTo(p) < tolerance);
                if (i >= 0) return i;
                nodes.Add(p);
                return nodes.Count - 1;
            }
            var edges = new List<Edge>();
            foreach (var piece in Split(pieces))
            {
                int a = Node(piece.Item1), b = Node(piece.Item2);
                if (a == b) continue;
                var e = new Edge { From = a, To = b, Bulge = piece.Item3 };
                var t = new Edge { From = b, To = a, Bulge = -piece.Item3, Twin = e };
                e.Twin = t;
                edges.Add(e);
                edges.Add(t);
            }
            // loose ends bound nothing: drop them until every point joins two edges or more
            for (bool removed = true; removed;)
            {
                removed = false;
                foreach (var group in edges.Where(e => !e.Dead).GroupBy(e => e.From).Where(g => g.Count() == 1))
                    foreach (var e in group) { e.Dead = e.Twin.Dead = true; removed = true; }
            }
            edges.RemoveAll(e => e.Dead);
            foreach (var e in edges)
            {
                // the direction in which the edge leaves its start: the chord turned back by half the arc's angle
                var chord = nodes[e.To] - nodes[e.From];
                e.Angle = chord.Angle - 2 * Math.Atan(e.Bulge);
            }
            var outgoing = edges.GroupBy(e => e.From).ToDictionary(g => g.Key, g => g.OrderBy(e => e.Angle % (2 * Math.PI) + (e.Angle % (2 * Math.PI) < 0 ? 2 * Math.PI : 0)).ToList());
            // every face, walked with the face on the left: bounded ones run counterclockwise
            var faces = new List<List<Edge>>();
            foreach (var start in edges)
            {
                if (start.Used) continue;
                var face = new List<Edge>();
                for (var e = start; !e.Used; )
                {
                    e.Used = true;
                    face.Add(e);
                    var around = outgoing[e.To];
                    int i = around.IndexOf(e.Twin);
                    e = around[(i - 1 + around.Count) % around.Count];
                }
                faces.Add(face);
            }
            var seed = new Point2d(seedPoint.X, seedPoint.Y);
            var result = new DBObjectCollection();
            var inside = faces.Where(f => SignedArea(f, nodes) > 0 && Inside(Outline(f, nodes), seed)).OrderBy(f => SignedArea(f, nodes)).FirstOrDefault();
            if (inside == null) return result;
            result.Add(ToPolyline(inside, nodes, seedPoint.Z));
            if (detectIslands)
            {
                var outline = Outline(inside, nodes);
                var own = new HashSet<int>(inside.Select(e => e.From));
                foreach (var f in faces.Where(f => SignedArea(f, nodes) < 0 && !f.Any(e => own.Contains(e.From)) && Inside(outline, nodes[f[0].From])))
                    result.Add(ToPolyline(f, nodes, seedPoint.Z));
            }
            return result;
        }

        /// <summary>The segments of a curve in the XY plane: start, end and bulge.</summary>
        static IEnumerable<Tuple<Point2d, Point2d, double>> Pieces(Entity e)
        {
            Point2d P(Point3d p) => new Point2d(p.X, p.Y);
            switch (e)
            {
                case Line l:
                    yield return Tuple.Create(P(l.StartPoint), P(l.EndPoint), 0.0);
                    break;
                case Arc a:
                    yield return Tuple.Create(P(a.StartPoint), P(a.EndPoint), Math.Tan(a.TotalAngle / 4));
                    break;
                case Circle c:
                    Point2d left = new Point2d(c.Center.X - c.Radius, c.Center.Y), right = new Point2d(c.Center.X + c.Radius, c.Center.Y);
                    yield return Tuple.Create(right, left, 1.0);
                    yield return Tuple.Create(left, right, 1.0);
                    break;
                case Polyline pl:
                    int n = pl.Closed ? pl.NumberOfVertices : pl.NumberOfVertices - 1;
                    for (int i = 0; i < n; i++)
                        yield return Tuple.Create(pl.GetPoint2dAt(i), pl.GetPoint2dAt((i + 1) % pl.NumberOfVertices), pl.GetBulgeAt(i));
                    break;
            }
        }

        /// <summary>A segment as an entity, for IntersectWith.</summary>
        static Curve ToCurve(Tuple<Point2d, Point2d, double> s)
        {
            if (s.Item3 == 0) return new Line(new Point3d(s.Item1.X, s.Item1.Y, 0), new Point3d(s.Item2.X, s.Item2.Y, 0));
            var c = Center(s);
            double start = (s.Item1 - c).Angle, end = (s.Item2 - c).Angle;
            return s.Item3 > 0 ? new Arc(new Point3d(c.X, c.Y, 0), s.Item1.GetDistanceTo(c), start, end) : new Arc(new Point3d(c.X, c.Y, 0), s.Item1.GetDistanceTo(c), end, start);
        }

        static Point2d Center(Tuple<Point2d, Point2d, double> s)
        {
            var chord = s.Item2 - s.Item1;
            double b = s.Item3;
            return s.Item1 + chord / 2 + new Vector2d(-chord.Y, chord.X) * ((1 - b * b) / (4 * b));
        }

        /// <summary>The segments cut at every point where they meet another one.</summary>
        static IEnumerable<Tuple<Point2d, Point2d, double>> Split(List<Tuple<Point2d, Point2d, double>> pieces)
        {
            var curves = pieces.Select(ToCurve).ToList();
            var cuts = pieces.Select(p => new List<Point2d>()).ToList();
            for (int i = 0; i < curves.Count; i++)
                for (int j = i + 1; j < curves.Count; j++)
                {
                    var hits = new Point3dCollection();
                    curves[i].IntersectWith(curves[j], Intersect.OnBothOperands, hits, IntPtr.Zero, IntPtr.Zero);
                    foreach (Point3d h in hits) { cuts[i].Add(new Point2d(h.X, h.Y)); cuts[j].Add(new Point2d(h.X, h.Y)); }
                }
            for (int i = 0; i < pieces.Count; i++)
            {
                var s = pieces[i];
                double sweep = 4 * Math.Atan(s.Item3);
                Func<Point2d, double> along;
                if (s.Item3 == 0) along = p => (p - s.Item1).DotProduct(s.Item2 - s.Item1) / (s.Item2 - s.Item1).DotProduct(s.Item2 - s.Item1);
                else
                {
                    var c = Center(s);
                    along = p =>
                    {
                        double t = Math.Sign(sweep) * ((p - c).Angle - (s.Item1 - c).Angle);
                        t %= 2 * Math.PI;
                        return (t < 0 ? t + 2 * Math.PI : t) / Math.Abs(sweep);
                    };
                }
                var ts = cuts[i].Select(along).Where(t => t > 1e-9 && t < 1 - 1e-9).Concat(new[] { 0.0, 1.0 }).Distinct().OrderBy(t => t).ToList();
                var points = ts.Select(t => t == 0 ? s.Item1 : t == 1 ? s.Item2 : cuts[i].First(p => Math.Abs(along(p) - t) < 1e-12)).ToList();
                for (int k = 0; k + 1 < ts.Count; k++)
                    yield return Tuple.Create(points[k], points[k + 1], s.Item3 == 0 ? 0 : Math.Tan((ts[k + 1] - ts[k]) * sweep / 4));
            }
        }

        static double SignedArea(List<Edge> face, List<Point2d> nodes)
        {
            double area = 0;
            foreach (var e in face)
            {
                Point2d a = nodes[e.From], b = nodes[e.To];
                area += (a.X * b.Y - b.X * a.Y) / 2;
                if (e.Bulge == 0) continue;
                double theta = 4 * Math.Atan(e.Bulge), r = a.GetDistanceTo(b) / (2 * Math.Sin(Math.Abs(theta) / 2));
                area += Math.Sign(theta) * r * r / 2 * (Math.Abs(theta) - Math.Sin(Math.Abs(theta)));
            }
            return area;
        }

        /// <summary>The face as points, its arcs sampled, for telling inside from outside.</summary>
        static List<Point2d> Outline(List<Edge> face, List<Point2d> nodes)
        {
            var points = new List<Point2d>();
            foreach (var e in face)
            {
                points.Add(nodes[e.From]);
                if (e.Bulge == 0) continue;
                var s = Tuple.Create(nodes[e.From], nodes[e.To], e.Bulge);
                var c = Center(s);
                double sweep = 4 * Math.Atan(e.Bulge);
                for (int k = 1; k < 16; k++) points.Add(c + (nodes[e.From] - c).RotateBy(sweep * k / 16));
            }
            return points;
        }

        static Polyline ToPolyline(List<Edge> face, List<Point2d> nodes, double elevation)
        {
            var pl = new Polyline();
            for (int i = 0; i < face.Count; i++) pl.AddVertexAt(i, nodes[face[i].From], face[i].Bulge, 0, 0);
            pl.Closed = true;
            pl.Elevation = elevation;
            return pl;
        }
    }
}
