// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.DatabaseServices), written from the plug-in's calls:
// the curve entities Line, Arc, Circle, Polyline (bulges, widths), Polyline2d, Polyline3d, Spline and Ellipse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>The object coordinate system of a plane entity (AutoCAD's arbitrary axis rule).</summary>
    internal struct Ocs
    {
        public Vector3d X, Y, N;
        public Ocs(Vector3d normal) { N = normal.GetNormal(); X = Plane.ArbitraryX(N); Y = N.CrossProduct(X); }
        public Point3d ToWorld(Point2d p, double elevation) => Point3d.Origin + X * p.X + Y * p.Y + N * elevation;
        public Point2d ToOcs(Point3d p) { var v = p.GetAsVector(); return new Point2d(v.DotProduct(X), v.DotProduct(Y)); }
        public double Elevation(Point3d p) => p.GetAsVector().DotProduct(N);
    }

    public class Line : Curve
    {
        Point3d start, end;
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { start = pointer1; end = pointer2; }
        public override Point3d StartPoint { get => start; set { Touch(); start = value; } }
        public override Point3d EndPoint { get => end; set { Touch(); end = value; } }
        public double Length => start.DistanceTo(end);
        public Vector3d Delta => end - start;
        public double Angle => new Vector2d(end.X - start.X, end.Y - start.Y).Angle;
        public double Thickness { get; set; }
        public override double Area => 0;
        internal override List<Seg> Segs() => new List<Seg> { new Seg(CurveMath.P2(start), CurveMath.P2(end), 0) };
        internal override Point3d ToWorld(Point2d p)
        {
            var d = end - start; var q = CurveMath.P2(start); var dd = new Vector2d(d.X, d.Y);
            double t = dd.LengthSqrd == 0 ? 0 : (p - q).DotProduct(dd) / dd.LengthSqrd;
            return new Point3d(p.X, p.Y, start.Z + d.Z * t);
        }
        internal override void ApplyTransform(Matrix3d m) { start = m * start; end = m * end; }
        internal override IEnumerable<Point3d> GripPoints() { yield return start; yield return new Point3d((start.X + end.X) / 2, (start.Y + end.Y) / 2, (start.Z + end.Z) / 2); yield return end; }
        internal override void MoveGripPoint(int index, Vector3d offset)
        {
            if (index == 0) start += offset; else if (index == 2) end += offset; else { start += offset; end += offset; }
        }
        public override void GetStretchPoints(Point3dCollection stretchPoints) { stretchPoints.Add(start); stretchPoints.Add(end); }
        internal override Curve FromSegs(List<Seg> segs) => segs.Count == 1 && !segs[0].IsArc ? new Line(ToWorld(segs[0].A), ToWorld(segs[0].B)) : base.FromSegs(segs);
        /// <summary>A line's parallel: unlike polylines, AutoCAD offsets a line to the left of its direction (normal × direction)
        /// for a positive distance, toward smaller coordinates for a negative one (the plug-in's CopyMove relies on both).</summary>
        public override DBObjectCollection GetOffsetCurves(double offsetDist) => base.GetOffsetCurves(-offsetDist);
    }

    public class Arc : Curve
    {
        Point3d center; double radius, startAngle, endAngle; Vector3d normal = Vector3d.ZAxis;
        public Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle) : this(center, Vector3d.ZAxis, radius, startAngle, endAngle) { }
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle)
        {
            this.center = center; this.normal = normal.GetNormal(); this.radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }
        public Point3d Center { get => center; set { Touch(); center = value; } }
        public double Radius { get => radius; set { Touch(); radius = value; } }
        public double StartAngle { get => startAngle; set { Touch(); startAngle = Norm(value); } }
        public double EndAngle { get => endAngle; set { Touch(); endAngle = Norm(value); } }
        public override Vector3d Normal { get => normal; set { Touch(); normal = value.GetNormal(); } }
        public double TotalAngle { get { var a = endAngle - startAngle; return a <= 0 ? a + 2 * Math.PI : a; } }
        public double Length => radius * TotalAngle;
        public double Thickness { get; set; }
        static double Norm(double a) { a %= 2 * Math.PI; return a < 0 ? a + 2 * Math.PI : a; }
        Ocs O => new Ocs(normal);
        Point2d C2 => O.ToOcs(center);
        Point2d At(double a) => C2 + new Vector2d(Math.Cos(a), Math.Sin(a)) * radius;
        internal override List<Seg> Segs() => new List<Seg> { new Seg(At(startAngle), At(endAngle), Math.Tan(TotalAngle / 4)) };
        internal override Point3d ToWorld(Point2d p) => O.ToWorld(p, O.Elevation(center));
        internal override void ApplyTransform(Matrix3d m)
        {
            Point3d s = m * StartPoint, e = m * EndPoint;
            if (m.Det3() < 0) { var t = s; s = e; e = t; }
            center = m * center; radius *= m.GetScale(); normal = (m * normal).GetNormal();
            var o = O; var c = o.ToOcs(center);
            startAngle = Norm((o.ToOcs(s) - c).Angle); endAngle = Norm((o.ToOcs(e) - c).Angle);
        }
        internal override Curve FromSegs(List<Seg> segs)
        {
            if (segs.Count != 1 || !segs[0].IsArc) return base.FromSegs(segs);
            var s = segs[0].Bulge > 0 ? segs[0] : segs[0].Reversed;
            return new Arc(ToWorld(s.Center), normal, s.Radius, s.StartAngle, (s.B - s.Center).Angle);
        }
        internal override IEnumerable<Point3d> GripPoints() { yield return StartPoint; yield return ToWorld(At(startAngle + TotalAngle / 2)); yield return EndPoint; yield return center; }
    }

    public class Circle : Curve
    {
        Point3d center; double radius; Vector3d normal = Vector3d.ZAxis;
        public Circle() { }
        public Circle(Point3d center, Vector3d normal, double radius) { this.center = center; this.normal = normal.GetNormal(); this.radius = radius; }
        public Point3d Center { get => center; set { Touch(); center = value; } }
        public double Radius { get => radius; set { Touch(); radius = value; } }
        public double Diameter { get => radius * 2; set => Radius = value / 2; }
        public override Vector3d Normal { get => normal; set { Touch(); normal = value.GetNormal(); } }
        public override bool Closed => true;
        public override double Area => Math.PI * radius * radius;
        public double Thickness { get; set; }
        Ocs O => new Ocs(normal);
        internal override List<Seg> Segs()
        {
            var c = O.ToOcs(center); Point2d a = c + new Vector2d(radius, 0), b = c - new Vector2d(radius, 0);
            return new List<Seg> { new Seg(a, b, 1), new Seg(b, a, 1) };
        }
        internal override Point3d ToWorld(Point2d p) => O.ToWorld(p, O.Elevation(center));
        internal override void ApplyTransform(Matrix3d m) { center = m * center; radius *= m.GetScale(); normal = (m * normal).GetNormal(); }
        internal override Curve FromSegs(List<Seg> segs) => segs.Count == 2 && segs[0].IsArc ? new Circle(ToWorld(segs[0].Center), normal, segs[0].Radius) : base.FromSegs(segs);
        internal override IEnumerable<Point3d> GripPoints() { yield return center; foreach (var s in Segs()) yield return ToWorld(s.A); }
    }

    /// <summary>The light-weight polyline: vertices in its plane with bulges and widths.</summary>
    public class Polyline : Curve
    {
        struct Vertex { public Point2d P; public double Bulge, StartWidth, EndWidth; }
        List<Vertex> vertices = new List<Vertex>();
        bool closed; double elevation; Vector3d normal = Vector3d.ZAxis;
        public Polyline() { }
        public Polyline(int vertices) { }
        internal static Polyline FromSegs(List<Seg> segs, bool closed, double z)
        {
            var p = new Polyline { elevation = z };
            for (int i = 0; i < segs.Count; i++) p.AddVertexAt(i, segs[i].A, segs[i].Bulge, 0, 0);
            if (closed) p.closed = true;
            else if (segs.Count > 0) p.AddVertexAt(segs.Count, segs[segs.Count - 1].B, 0, 0, 0);
            return p;
        }
        public int NumberOfVertices => vertices.Count;
        public override bool Closed { get => closed; set { Touch(); closed = value; } }
        public double Elevation { get => elevation; set { Touch(); elevation = value; } }
        public override Vector3d Normal { get => normal; set { Touch(); normal = value.GetNormal(); } }
        public double Thickness { get; set; }
        public double Length => CurveLength;
        /// <summary>The common width of all segments (0 when they differ); setting it gives every segment that width.</summary>
        public double ConstantWidth
        {
            get => vertices.Count > 0 && vertices.All(v => v.StartWidth == vertices[0].StartWidth && v.EndWidth == vertices[0].StartWidth) ? vertices[0].StartWidth : 0;
            set { Touch(); for (int i = 0; i < vertices.Count; i++) { var v = vertices[i]; v.StartWidth = v.EndWidth = value; vertices[i] = v; } }
        }
        Vertex V(int i) => i >= 0 && i < vertices.Count ? vertices[i] : throw new AcException(ErrorStatus.InvalidIndex, "vertex " + i);
        void Set(int i, Func<Vertex, Vertex> f) { Touch(); vertices[i] = f(V(i)); }
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            Touch();
            vertices.Insert(index, new Vertex { P = pt, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }
        public void RemoveVertexAt(int index) { V(index); Touch(); vertices.RemoveAt(index); }
        public Point2d GetPoint2dAt(int index) => V(index).P;
        public Point3d GetPoint3dAt(int index) => ToWorld(V(index).P);
        public void SetPointAt(int index, Point2d pt) => Set(index, v => { v.P = pt; return v; });
        public double GetBulgeAt(int index) => V(index).Bulge;
        public void SetBulgeAt(int index, double bulge) => Set(index, v => { v.Bulge = bulge; return v; });
        public double GetStartWidthAt(int index) => V(index).StartWidth;
        Seg Seg(int i)
        {
            int n = vertices.Count;
            if (i < 0 || i >= n || (!closed && i >= n - 1)) throw new AcException(ErrorStatus.InvalidIndex, "segment " + i);
            return new Seg(vertices[i].P, vertices[(i + 1) % n].P, vertices[i].Bulge);
        }
        public LineSegment2d GetLineSegment2dAt(int index)
        {
            var s = Seg(index);
            if (s.IsArc) throw new AcException(ErrorStatus.NotApplicable, "segment " + index + " is an arc");
            return new LineSegment2d(s.A, s.B);
        }
        public LineSegment3d GetLineSegmentAt(int index)
        {
            var s = Seg(index);
            if (s.IsArc) throw new AcException(ErrorStatus.NotApplicable, "segment " + index + " is an arc");
            return new LineSegment3d(ToWorld(s.A), ToWorld(s.B));
        }
        public SegmentType GetSegmentType(int index) => index < 0 || index >= vertices.Count ? throw new AcException(ErrorStatus.InvalidIndex, "segment " + index)
            : !closed && index == vertices.Count - 1 ? SegmentType.Empty : Seg(index).IsArc ? SegmentType.Arc : SegmentType.Line;
        public CircularArc2d GetArcSegment2dAt(int index)
        {
            var s = Seg(index);
            if (!s.IsArc) throw new AcException(ErrorStatus.NotApplicable, "segment " + index + " is straight");
            return CircularArc2d.FromBulge(s.A, s.B, s.Bulge);
        }
        internal override List<Seg> Segs()
        {
            var r = new List<Seg>();
            int n = closed ? vertices.Count : vertices.Count - 1;
            for (int i = 0; i < n; i++) r.Add(Seg(i));
            if (r.Count == 0 && vertices.Count == 1) r.Add(new Seg(vertices[0].P, vertices[0].P, 0));
            return r;
        }
        internal override Point3d ToWorld(Point2d p) => new Ocs(normal).ToWorld(p, elevation);
        internal override void ApplyTransform(Matrix3d m)
        {
            var world = vertices.Select(v => m * ToWorld(v.P)).ToList();
            double s = m.GetScale(); bool flip = m.Det3() < 0;
            normal = (m * normal).GetNormal();
            var o = new Ocs(normal);
            if (world.Count > 0) elevation = o.Elevation(world[0]);
            for (int i = 0; i < vertices.Count; i++)
            {
                var v = vertices[i];
                v.P = o.ToOcs(world[i]); v.StartWidth *= s; v.EndWidth *= s; if (flip) v.Bulge = -v.Bulge;
                vertices[i] = v;
            }
        }
        internal override IEnumerable<Point3d> ExtentPoints()
        {
            if (vertices.Count == 0) return Enumerable.Empty<Point3d>();
            return base.ExtentPoints();
        }
        internal override IEnumerable<Point3d> GripPoints() => vertices.Select(v => ToWorld(v.P));
        internal override void MoveGripPoint(int index, Vector3d offset)
        {
            var v = vertices[index]; var o = new Ocs(normal);
            v.P = o.ToOcs(ToWorld(v.P) + offset); vertices[index] = v;
        }
        /// <summary>Segments as lines and arcs, keeping layer, colour and XData-free copies.</summary>
        internal override void RealExplode(DBObjectCollection set)
        {
            foreach (var s in Segs())
            {
                if (s.IsArc)
                {
                    var t = s.Bulge > 0 ? s : s.Reversed;
                    set.Add(WithProps(new Arc(ToWorld(t.Center), normal, t.Radius, t.StartAngle, (t.B - t.Center).Angle)));
                }
                else set.Add(WithProps(new Line(ToWorld(s.A), ToWorld(s.B))));
            }
        }

        /// <summary>Takes the vertices, bulges and widths of an old-style 2D polyline.</summary>
        public void ConvertFrom(Entity entity, bool transferId)
        {
            if (!(entity is Polyline2d p)) throw new AcException(ErrorStatus.InvalidInput, "only a Polyline2d converts");
            Touch();
            vertices.Clear();
            foreach (var v in p.verts) vertices.Add(new Vertex { P = CurveMath.P2(v.Position), Bulge = v.Bulge, StartWidth = v.StartWidth, EndWidth = v.EndWidth });
            closed = p.Closed; elevation = p.Elevation; normal = p.Normal;
            Layer = p.Layer; Color = p.Color;
            if (transferId && p.db != null && p.ownerId.obj is BlockTableRecord btr)
            {
                btr.AppendEntity(this);
                XData = p.XData;
                p.Erase();
            }
        }
    }

    public enum SegmentType { Line = 0, Arc = 1, Coincident = 2, Point = 3, Empty = 4 }
    public enum Poly2dType { SimplePoly = 0, FitCurvePoly = 1, QuadSplinePoly = 2, CubicSplinePoly = 3 }
    public enum Poly3dType { SimplePoly = 0, QuadSplinePoly = 1, CubicSplinePoly = 2 }

    public class Vertex2d : Entity
    {
        public Vertex2d() { }
        public Vertex2d(Point3d position, double bulge, double startWidth, double endWidth, double tangent)
        {
            Position = position; Bulge = bulge; StartWidth = startWidth; EndWidth = endWidth; Tangent = tangent;
        }
        public Point3d Position { get; set; }
        public double Bulge { get; set; }
        public double StartWidth { get; set; }
        public double EndWidth { get; set; }
        public double Tangent { get; set; }
        internal override IEnumerable<Point3d> ExtentPoints() { yield return Position; }
        internal override void ApplyTransform(Matrix3d m) => Position = m * Position;
    }

    public class PolylineVertex3d : Entity
    {
        public PolylineVertex3d() { }
        public PolylineVertex3d(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
        internal override IEnumerable<Point3d> ExtentPoints() { yield return Position; }
        internal override void ApplyTransform(Matrix3d m) => Position = m * Position;
    }

    /// <summary>The old-style 2D polyline: its vertices are objects of their own; enumerating gives their ids.</summary>
    public class Polyline2d : Curve, IEnumerable
    {
        internal List<Vertex2d> verts = new List<Vertex2d>();
        bool closed;
        public Polyline2d() { }
        public Polyline2d(Poly2dType type, Point3dCollection vertices, double elevation, bool closed, double startWidth, double endWidth, DoubleCollection bulges)
        {
            Elevation = elevation; this.closed = closed;
            for (int i = 0; i < vertices.Count; i++)
                verts.Add(new Vertex2d(new Point3d(vertices[i].X, vertices[i].Y, elevation), bulges != null && i < bulges.Count ? bulges[i] : 0, startWidth, endWidth, 0));
        }
        public override bool Closed { get => closed; set { Touch(); closed = value; } }
        public double Elevation { get; set; }
        public double Length => CurveLength;
        public Poly2dType PolyType { get; set; }
        public ObjectId AppendVertex(Vertex2d vertex) { Touch(); verts.Add(vertex); return db != null ? db.Add(vertex, ObjectId) : ObjectId.Null; }
        public Point3d VertexPosition(Vertex2d vertex) => new Ocs(Normal).ToWorld(CurveMath.P2(vertex.Position), Elevation);
        internal override void OnAddedToDatabase() { foreach (var v in verts) if (v.db == null) db.Add(v, ObjectId); }
        internal override void OnCloned() => verts = verts.Select(v => (Vertex2d)v.Clone()).ToList();
        public IEnumerator GetEnumerator() => verts.Select(v => v.db != null ? (object)v.ObjectId : v).GetEnumerator();
        internal override List<Seg> Segs()
        {
            var r = new List<Seg>(); int n = verts.Count;
            for (int i = 0; i < (closed ? n : n - 1); i++) r.Add(new Seg(CurveMath.P2(verts[i].Position), CurveMath.P2(verts[(i + 1) % n].Position), verts[i].Bulge));
            return r;
        }
        internal override Point3d ToWorld(Point2d p) => new Ocs(Normal).ToWorld(p, Elevation);
        internal override void ApplyTransform(Matrix3d m)
        {
            var o = new Ocs(Normal);
            foreach (var v in verts) v.Touch();
            foreach (var v in verts) v.Position = m * o.ToWorld(CurveMath.P2(v.Position), Elevation);
            Normal = (m * Normal).GetNormal();
            var n = new Ocs(Normal);
            if (verts.Count > 0) Elevation = n.Elevation(verts[0].Position);
            foreach (var v in verts) { var q = n.ToOcs(v.Position); v.Position = new Point3d(q.X, q.Y, Elevation); if (m.Det3() < 0) v.Bulge = -v.Bulge; }
        }
        internal override void RealExplode(DBObjectCollection set)
        {
            var p = new Polyline(); p.ConvertFrom(this, false); p.RealExplode(set);
        }
    }

    /// <summary>A polyline through points in space (straight segments).</summary>
    public class Polyline3d : Curve, IEnumerable
    {
        internal List<PolylineVertex3d> verts = new List<PolylineVertex3d>();
        bool closed;
        public Polyline3d() { }
        public Polyline3d(Poly3dType type, Point3dCollection vertices, bool closed)
        {
            PolyType = type; this.closed = closed;
            foreach (Point3d p in vertices) verts.Add(new PolylineVertex3d(p));
        }
        public Poly3dType PolyType { get; set; }
        public override bool Closed { get => closed; set { Touch(); closed = value; } }
        public double Length => Points().Zip(Points().Skip(1), (a, b) => a.DistanceTo(b)).Sum();
        IEnumerable<Point3d> Points() { foreach (var v in verts) yield return v.Position; if (closed && verts.Count > 0) yield return verts[0].Position; }
        public ObjectId AppendVertex(PolylineVertex3d vertex) { Touch(); verts.Add(vertex); return db != null ? db.Add(vertex, ObjectId) : ObjectId.Null; }
        internal override void OnAddedToDatabase() { foreach (var v in verts) if (v.db == null) db.Add(v, ObjectId); }
        internal override void OnCloned() => verts = verts.Select(v => (PolylineVertex3d)v.Clone()).ToList();
        public IEnumerator GetEnumerator() => verts.Select(v => v.db != null ? (object)v.ObjectId : v).GetEnumerator();
        internal override List<Seg> Segs() => Points().Zip(Points().Skip(1), (a, b) => new Seg(CurveMath.P2(a), CurveMath.P2(b), 0)).ToList();
        internal override IEnumerable<Point3d> ExtentPoints() => verts.Select(v => v.Position);
        public override Point3d StartPoint { get => verts.Count > 0 ? verts[0].Position : Point3d.Origin; set => throw new AcException(ErrorStatus.NotApplicable); }
        public override Point3d EndPoint { get => verts.Count > 0 ? (closed ? verts[0] : verts[verts.Count - 1]).Position : Point3d.Origin; set => throw new AcException(ErrorStatus.NotApplicable); }
        internal override Point3d ToWorld(Point2d p)
        {
            var pts = Points().ToList(); Point3d best = new Point3d(p.X, p.Y, 0); double bd = double.MaxValue;
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                var q = new LineSegment3d(pts[i], pts[i + 1]).GetClosestPointTo(new Point3d(p.X, p.Y, pts[i].Z));
                double d = CurveMath.P2(q).GetDistanceTo(p);
                if (d < bd) { bd = d; best = q; }
            }
            return best;
        }
        internal override void ApplyTransform(Matrix3d m) { foreach (var v in verts) { v.Touch(); v.Position = m * v.Position; } }
        internal override IEnumerable<Point3d> GripPoints() => verts.Select(v => v.Position);
        internal override void MoveGripPoint(int index, Vector3d offset) { verts[index].Touch(); verts[index].Position += offset; }
        internal override void RealExplode(DBObjectCollection set)
        {
            var pts = Points().ToList();
            for (int i = 0; i + 1 < pts.Count; i++) set.Add(WithProps(new Line(pts[i], pts[i + 1])));
        }
    }

    public class DoubleCollection : List<double>
    {
        public DoubleCollection() { }
        public DoubleCollection(double[] values) : base(values) { }
    }

    public enum SplineType { FitPoints = 0, ControlPoints = 1 }

    /// <summary>A spline, kept as the polyline through its points (its shape is not rebuilt).</summary>
    public class Spline : Curve
    {
        List<Point3d> points = new List<Point3d>();
        public Spline() { }
        public Spline(Point3dCollection fitPoints, int order, double fitTolerance) { points.AddRange(fitPoints.Cast<Point3d>()); Degree = order; }
        public Spline(Point3dCollection point, Vector3d startTangent, Vector3d endTangent, int order, double fitTolerance) : this(point, order, fitTolerance) { }
        public int Degree { get; set; }
        public SplineType Type { get; set; }
        public int NumFitPoints => points.Count;
        public Point3d GetFitPointAt(int index) => points[index];
        internal override List<Seg> Segs() => points.Zip(points.Skip(1), (a, b) => new Seg(CurveMath.P2(a), CurveMath.P2(b), 0)).ToList();
        internal override IEnumerable<Point3d> ExtentPoints() => points;
        internal override void ApplyTransform(Matrix3d m) { points = points.Select(p => m * p).ToList(); }
    }

    /// <summary>An ellipse, kept with its axes; its outline is taken as the polygon of 64 points.</summary>
    public class Ellipse : Curve
    {
        public Ellipse() { }
        public Ellipse(Point3d center, Vector3d unitNormal, Vector3d majorAxis, double radiusRatio, double startAngle, double endAngle)
        {
            Center = center; Normal = unitNormal; MajorAxis = majorAxis; RadiusRatio = radiusRatio; StartAngle = startAngle; EndAngle = endAngle;
        }
        public Point3d Center { get; set; }
        public Vector3d MajorAxis { get; set; }
        public Vector3d MinorAxis => Normal.CrossProduct(MajorAxis) * RadiusRatio;
        public double RadiusRatio { get; set; } = 1;
        public double StartAngle { get; set; }
        public double EndAngle { get; set; } = 2 * Math.PI;
        public override bool Closed => Math.Abs(EndAngle - StartAngle - 2 * Math.PI) < 1e-9;
        IEnumerable<Point3d> Outline()
        {
            double sweep = EndAngle - StartAngle; if (sweep <= 0) sweep += 2 * Math.PI;
            for (int i = 0; i <= 64; i++) { double a = StartAngle + sweep * i / 64; yield return Center + MajorAxis * Math.Cos(a) + MinorAxis * Math.Sin(a); }
        }
        internal override List<Seg> Segs() { var p = Outline().ToList(); return p.Zip(p.Skip(1), (a, b) => new Seg(CurveMath.P2(a), CurveMath.P2(b), 0)).ToList(); }
        internal override IEnumerable<Point3d> ExtentPoints() => Outline();
        internal override void ApplyTransform(Matrix3d m) { Center = m * Center; MajorAxis = m * MajorAxis; Normal = (m * Normal).GetNormal(); }
    }
}
