// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.Geometry), written from the plug-in's calls:
// points, vectors, matrices, tolerances, planes and the 2D/3D line and arc entities, with their real geometry.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Tolerance
    {
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
        public double EqualVector { get; }
        public double EqualPoint { get; }
        public static Tolerance Global { get; set; } = new Tolerance(1e-12, 1e-10);
    }

    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public Point2d(double[] xy) : this(xy[0], xy[1]) { }
        public double X { get; }
        public double Y { get; }
        public static Point2d Origin => new Point2d(0, 0);
        public Point2d Add(Vector2d v) => new Point2d(X + v.X, Y + v.Y);
        public Point2d Subtract(Vector2d v) => new Point2d(X - v.X, Y - v.Y);
        public double GetDistanceTo(Point2d p) => (p - this).Length;
        public Vector2d GetVectorTo(Point2d p) => p - this;
        public Vector2d GetAsVector() => new Vector2d(X, Y);
        public Point2d TransformBy(Matrix2d m) => m * this;
        public Point2d RotateBy(double angle, Point2d center) => Matrix2d.Rotation(angle, center) * this;
        public bool IsEqualTo(Point2d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point2d p, Tolerance tol) => GetDistanceTo(p) <= tol.EqualPoint;
        public double[] ToArray() => new[] { X, Y };
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Point2d operator -(Point2d a, Vector2d b) => new Point2d(a.X - b.X, a.Y - b.Y);
        public static Point2d operator +(Point2d a, Vector2d b) => new Point2d(a.X + b.X, a.Y + b.Y);
        public static Point2d operator *(Matrix2d m, Point2d p) => m.Apply(p.X, p.Y, 1);
        public static bool operator ==(Point2d a, Point2d b) => a.IsEqualTo(b);
        public static bool operator !=(Point2d a, Point2d b) => !a.IsEqualTo(b);
        public override bool Equals(object o) => o is Point2d p && p.X == X && p.Y == Y;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31);
        public override string ToString() => "(" + X + "," + Y + ")";
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public static Vector2d XAxis => new Vector2d(1, 0);
        public static Vector2d YAxis => new Vector2d(0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y);
        public double LengthSqrd => X * X + Y * Y;
        public double Angle { get { var a = Math.Atan2(Y, X); return a < 0 ? a + 2 * Math.PI : a; } }
        public Vector2d GetNormal() { var l = Length; return l == 0 ? this : new Vector2d(X / l, Y / l); }
        public Vector2d GetNormal(Tolerance tol) => GetNormal();
        public Vector2d Negate() => new Vector2d(-X, -Y);
        public Vector2d Add(Vector2d v) => this + v;
        public Vector2d Subtract(Vector2d v) => this - v;
        public Vector2d GetPerpendicularVector() => new Vector2d(-Y, X);
        public Vector2d RotateBy(double angle) { double c = Math.Cos(angle), s = Math.Sin(angle); return new Vector2d(X * c - Y * s, X * s + Y * c); }
        public Vector2d TransformBy(Matrix2d m) => m * this;
        public double DotProduct(Vector2d v) => X * v.X + Y * v.Y;
        public double GetAngleTo(Vector2d v)
        {
            double d = Length * v.Length;
            return d == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(v) / d)));
        }
        internal double Cross(Vector2d v) => X * v.Y - Y * v.X;
        public bool IsParallelTo(Vector2d v) => IsParallelTo(v, Tolerance.Global);
        public bool IsParallelTo(Vector2d v, Tolerance tol) => Math.Abs(GetNormal().Cross(v.GetNormal())) <= tol.EqualVector;
        public bool IsPerpendicularTo(Vector2d v) => IsPerpendicularTo(v, Tolerance.Global);
        public bool IsPerpendicularTo(Vector2d v, Tolerance tol) => Math.Abs(GetNormal().DotProduct(v.GetNormal())) <= tol.EqualVector;
        public bool IsEqualTo(Vector2d v) => IsEqualTo(v, Tolerance.Global);
        public bool IsEqualTo(Vector2d v, Tolerance tol) => (this - v).Length <= tol.EqualVector;
        public static Vector2d operator *(Vector2d v, double d) => new Vector2d(v.X * d, v.Y * d);
        public static Vector2d operator *(double d, Vector2d v) => new Vector2d(v.X * d, v.Y * d);
        public static Vector2d operator *(Matrix2d m, Vector2d v) { var p = m.Apply(v.X, v.Y, 0); return new Vector2d(p.X, p.Y); }
        public static Vector2d operator /(Vector2d v, double d) => new Vector2d(v.X / d, v.Y / d);
        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.X + b.X, a.Y + b.Y);
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Vector2d operator -(Vector2d a) => new Vector2d(-a.X, -a.Y);
        public static bool operator ==(Vector2d a, Vector2d b) => a.IsEqualTo(b);
        public static bool operator !=(Vector2d a, Vector2d b) => !a.IsEqualTo(b);
        public override bool Equals(object o) => o is Vector2d v && v.X == X && v.Y == Y;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31);
        public override string ToString() => "(" + X + "," + Y + ")";
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0) { }
        public Point3d(Plane plane, Point2d p) : this() { this = plane.Evaluate(p); }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public Point3d Add(Vector3d v) => new Point3d(X + v.X, Y + v.Y, Z + v.Z);
        public Point3d Subtract(Vector3d v) => new Point3d(X - v.X, Y - v.Y, Z - v.Z);
        public double DistanceTo(Point3d p) => (p - this).Length;
        public Vector3d GetVectorTo(Point3d p) => p - this;
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public Point2d Convert2d(Plane plane) => plane.Project2d(this);
        public Point3d TransformBy(Matrix3d m) => m * this;
        public Point3d RotateBy(double angle, Vector3d axis, Point3d center) => Matrix3d.Rotation(angle, axis, center) * this;
        public Point3d MultiplyBy(double d) => new Point3d(X * d, Y * d, Z * d);
        public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point3d p, Tolerance tol) => DistanceTo(p) <= tol.EqualPoint;
        public double[] ToArray() => new[] { X, Y, Z };
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator -(Point3d a, Vector3d b) => new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d a, Vector3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator *(Point3d p, double d) => p.MultiplyBy(d);
        public static Point3d operator *(double d, Point3d p) => p.MultiplyBy(d);
        public static Point3d operator *(Matrix3d m, Point3d p) => m.Apply(p.X, p.Y, p.Z, 1);
        public static bool operator ==(Point3d a, Point3d b) => a.IsEqualTo(b);
        public static bool operator !=(Point3d a, Point3d b) => !a.IsEqualTo(b);
        public override bool Equals(object o) => o is Point3d p && p.X == X && p.Y == Y && p.Z == Z;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 961);
        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Vector3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }
        public Vector3d(Plane plane, Vector2d v) : this() { this = plane.Evaluate(new Point2d(v.X, v.Y)) - plane.PointOnPlane; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double LengthSqrd => X * X + Y * Y + Z * Z;
        public Vector3d GetNormal() { var l = Length; return l == 0 ? this : this / l; }
        public Vector3d GetNormal(Tolerance tol) => GetNormal();
        public Vector3d Negate() => -this;
        public Vector3d Add(Vector3d v) => this + v;
        public Vector3d Subtract(Vector3d v) => this - v;
        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public Vector3d TransformBy(Matrix3d m) => m * this;
        public Vector3d RotateBy(double angle, Vector3d axis) => Matrix3d.Rotation(angle, axis, Point3d.Origin) * this;
        public Vector2d Convert2d(Plane plane) { var p = plane.Project2d(plane.PointOnPlane + this); return new Vector2d(p.X, p.Y); }
        public Vector3d GetPerpendicularVector() => Plane.ArbitraryX(GetNormal());
        public double GetAngleTo(Vector3d v)
        {
            double d = Length * v.Length;
            return d == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(v) / d)));
        }
        /// <summary>Angle from this vector to v, counter-clockwise about reference, in [0, 2π).</summary>
        public double GetAngleTo(Vector3d v, Vector3d reference)
        {
            double a = GetAngleTo(v);
            if (CrossProduct(v).DotProduct(reference) < 0) a = 2 * Math.PI - a;
            return a >= 2 * Math.PI ? 0 : a;
        }
        public bool IsParallelTo(Vector3d v) => IsParallelTo(v, Tolerance.Global);
        public bool IsParallelTo(Vector3d v, Tolerance tol) => GetNormal().CrossProduct(v.GetNormal()).Length <= tol.EqualVector;
        public bool IsPerpendicularTo(Vector3d v) => IsPerpendicularTo(v, Tolerance.Global);
        public bool IsPerpendicularTo(Vector3d v, Tolerance tol) => Math.Abs(GetNormal().DotProduct(v.GetNormal())) <= tol.EqualVector;
        public bool IsEqualTo(Vector3d v) => IsEqualTo(v, Tolerance.Global);
        public bool IsEqualTo(Vector3d v, Tolerance tol) => (this - v).Length <= tol.EqualVector;
        public static Vector3d operator *(Vector3d v, double d) => new Vector3d(v.X * d, v.Y * d, v.Z * d);
        public static Vector3d operator *(double d, Vector3d v) => new Vector3d(v.X * d, v.Y * d, v.Z * d);
        public static Vector3d operator *(Matrix3d m, Vector3d v) { var p = m.Apply(v.X, v.Y, v.Z, 0); return new Vector3d(p.X, p.Y, p.Z); }
        public static Vector3d operator /(Vector3d v, double d) => new Vector3d(v.X / d, v.Y / d, v.Z / d);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static bool operator ==(Vector3d a, Vector3d b) => a.IsEqualTo(b);
        public static bool operator !=(Vector3d a, Vector3d b) => !a.IsEqualTo(b);
        public override bool Equals(object o) => o is Vector3d v && v.X == X && v.Y == Y && v.Z == Z;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31) ^ (Z.GetHashCode() * 961);
        public override string ToString() => "(" + X + "," + Y + "," + Z + ")";
    }

    /// <summary>3x3 homogeneous matrix of the plane, row-major.</summary>
    public struct Matrix2d
    {
        readonly double[] m;
        Matrix2d(double[] v) { m = v; }
        double[] M => m ?? new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
        public double this[int row, int col] => M[row * 3 + col];
        public static Matrix2d Identity => new Matrix2d(null);
        public static Matrix2d Displacement(Vector2d v) => new Matrix2d(new double[] { 1, 0, v.X, 0, 1, v.Y, 0, 0, 1 });
        public static Matrix2d Rotation(double angle, Point2d center)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Matrix2d(new double[] { c, -s, center.X - c * center.X + s * center.Y, s, c, center.Y - s * center.X - c * center.Y, 0, 0, 1 });
        }
        public static Matrix2d Scaling(double f, Point2d center) => new Matrix2d(new double[] { f, 0, center.X * (1 - f), 0, f, center.Y * (1 - f), 0, 0, 1 });
        internal Point2d Apply(double x, double y, double w) { var a = M; return new Point2d(a[0] * x + a[1] * y + a[2] * w, a[3] * x + a[4] * y + a[5] * w); }
        public static Matrix2d operator *(Matrix2d a, Matrix2d b)
        {
            var r = new double[9]; var x = a.M; var y = b.M;
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) for (int k = 0; k < 3; k++) r[i * 3 + j] += x[i * 3 + k] * y[k * 3 + j];
            return new Matrix2d(r);
        }
    }

    /// <summary>4x4 homogeneous matrix of space, row-major.</summary>
    public struct Matrix3d
    {
        readonly double[] m;
        public Matrix3d(double[] values) { m = (double[])values.Clone(); }
        double[] M => m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        public double this[int row, int col] => M[row * 4 + col];
        public static Matrix3d Identity => new Matrix3d();
        public static Matrix3d Displacement(Vector3d v) => new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
        public static Matrix3d Scaling(double f, Point3d c) => new Matrix3d(new double[] { f, 0, 0, c.X * (1 - f), 0, f, 0, c.Y * (1 - f), 0, 0, f, c.Z * (1 - f), 0, 0, 0, 1 });
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            var u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new double[]
            {
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0,
                0, 0, 0, 1
            };
            return Displacement(center.GetAsVector()) * new Matrix3d(r) * Displacement(-center.GetAsVector());
        }
        /// <summary>Uniform scale factor of the linear part (cube root of the determinant's magnitude).</summary>
        public double GetScale() => Math.Pow(Math.Abs(Det3()), 1.0 / 3);
        internal double Det3()
        {
            var a = M;
            return a[0] * (a[5] * a[10] - a[6] * a[9]) - a[1] * (a[4] * a[10] - a[6] * a[8]) + a[2] * (a[4] * a[9] - a[5] * a[8]);
        }
        internal Point3d Apply(double x, double y, double z, double w)
        {
            var a = M;
            return new Point3d(a[0] * x + a[1] * y + a[2] * z + a[3] * w, a[4] * x + a[5] * y + a[6] * z + a[7] * w, a[8] * x + a[9] * y + a[10] * z + a[11] * w);
        }
        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var r = new double[16]; var x = a.M; var y = b.M;
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) for (int k = 0; k < 4; k++) r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
            return new Matrix3d(r);
        }
    }

    public struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public class Plane
    {
        public Plane() : this(Point3d.Origin, Vector3d.ZAxis) { }
        public Plane(Point3d origin, Vector3d normal) { PointOnPlane = origin; Normal = normal.GetNormal(); }
        public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis) : this(origin, uAxis.CrossProduct(vAxis)) { }
        public Point3d PointOnPlane { get; }
        public Vector3d Normal { get; }
        /// <summary>AutoCAD's arbitrary axis rule: the X axis of a plane with the given unit normal.</summary>
        internal static Vector3d ArbitraryX(Vector3d n)
        {
            var x = Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? Vector3d.YAxis.CrossProduct(n) : Vector3d.ZAxis.CrossProduct(n);
            return x.GetNormal();
        }
        internal Point2d Project2d(Point3d p)
        {
            var x = ArbitraryX(Normal); var y = Normal.CrossProduct(x); var v = p - PointOnPlane;
            return new Point2d(v.DotProduct(x), v.DotProduct(y));
        }
        internal Point3d Evaluate(Point2d p)
        {
            var x = ArbitraryX(Normal); var y = Normal.CrossProduct(x);
            return PointOnPlane + x * p.X + y * p.Y;
        }
        public double DistanceTo(Point3d p) => Math.Abs((p - PointOnPlane).DotProduct(Normal));
    }

    public class Point3dCollection : IEnumerable<Point3d>
    {
        readonly List<Point3d> items = new List<Point3d>();
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) { items.AddRange(points); }
        public int Count => items.Count;
        public Point3d this[int i] { get => items[i]; set => items[i] = value; }
        public int Add(Point3d p) { items.Add(p); return items.Count - 1; }
        public void Insert(int i, Point3d p) => items.Insert(i, p);
        public void RemoveAt(int i) => items.RemoveAt(i);
        public void Remove(Point3d p) => items.Remove(p);
        public void Clear() => items.Clear();
        public bool Contains(Point3d p) => items.Contains(p);
        public int IndexOf(Point3d p) => items.IndexOf(p);
        public void CopyTo(Point3d[] array, int index) => items.CopyTo(array, index);
        public IEnumerator<Point3d> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public abstract class Entity2d : DisposableWrapper
    {
        public abstract Entity2d TransformBy(Matrix2d m);
        public Entity2d RotateBy(double angle, Point2d center) => TransformBy(Matrix2d.Rotation(angle, center));
        public bool IsOn(Point2d p) => IsOn(p, Tolerance.Global);
        public bool IsOn(Point2d p, Tolerance tol) => ((Curve2d)this).GetDistanceTo(p) <= tol.EqualPoint;
        public virtual Entity2d Clone() => (Entity2d)MemberwiseClone();
    }

    public abstract class Curve2d : Entity2d
    {
        public abstract Point2d StartPoint { get; }
        public abstract Point2d EndPoint { get; }
        public abstract Point2d GetClosestPointTo(Point2d p);
        public double GetDistanceTo(Point2d p) => GetClosestPointTo(p).GetDistanceTo(p);
        public double GetDistanceTo(Point2d p, Tolerance tol) => GetDistanceTo(p);
    }

    public abstract class LinearEntity2d : Curve2d
    {
        protected Point2d p0, p1;
        protected LinearEntity2d() { p1 = new Point2d(1, 0); }
        protected LinearEntity2d(Point2d a, Point2d b) { p0 = a; p1 = b; }
        public Point2d PointOnLine => p0;
        public Vector2d Direction => (p1 - p0).GetNormal();
        public override Point2d StartPoint => p0;
        public override Point2d EndPoint => p1;
        /// <summary>Parameter range along p0→p1 (0..1 for a segment; unbounded for a line).</summary>
        protected virtual bool Bounded => false;
        internal double ParamOf(Point2d p) { var d = p1 - p0; return d.LengthSqrd == 0 ? 0 : (p - p0).DotProduct(d) / d.LengthSqrd; }
        public override Point2d GetClosestPointTo(Point2d p)
        {
            double t = ParamOf(p);
            if (Bounded) t = Math.Max(0, Math.Min(1, t));
            return p0 + (p1 - p0) * t;
        }
        public bool IsParallelTo(LinearEntity2d other) => IsParallelTo(other, Tolerance.Global);
        public bool IsParallelTo(LinearEntity2d other, Tolerance tol) => Direction.IsParallelTo(other.Direction, tol);
        public bool IsPerpendicularTo(LinearEntity2d other) => IsPerpendicularTo(other, Tolerance.Global);
        public bool IsPerpendicularTo(LinearEntity2d other, Tolerance tol) => Direction.IsPerpendicularTo(other.Direction, tol);
        public bool IsColinearTo(LinearEntity2d other) => IsColinearTo(other, Tolerance.Global);
        public bool IsColinearTo(LinearEntity2d other, Tolerance tol)
        {
            if (!IsParallelTo(other, tol)) return false;
            var line = new Line2d(p0, p1);
            return line.GetDistanceTo(other.p0) <= tol.EqualPoint && line.GetDistanceTo(other.p1) <= tol.EqualPoint;
        }
        /// <summary>The crossing point of the two, or null when they are parallel (within the tolerance's EqualVector) or the crossing
        /// lies off either one by more than its EqualPoint.</summary>
        public Point2d[] IntersectWith(LinearEntity2d other) => IntersectWith(other, Tolerance.Global);
        public Point2d[] IntersectWith(LinearEntity2d other, Tolerance tol)
        {
            Vector2d d1 = p1 - p0, d2 = other.p1 - other.p0;
            double den = d1.Cross(d2);
            if (d1.Length == 0 || d2.Length == 0 || IsParallelTo(other, tol) || Math.Abs(den) < 1e-300) return null;
            double t = (other.p0 - p0).Cross(d2) / den;
            var x = p0 + d1 * t;
            if (GetDistanceTo(x) > Math.Max(tol.EqualPoint, 1e-9) || other.GetDistanceTo(x) > Math.Max(tol.EqualPoint, 1e-9)) return null;
            return new[] { x };
        }
        public override Entity2d TransformBy(Matrix2d m) { p0 = m * p0; p1 = m * p1; return this; }
    }

    public class Line2d : LinearEntity2d
    {
        public Line2d() { }
        public Line2d(Point2d a, Point2d b) : base(a, b) { }
        public Line2d(Point2d p, Vector2d v) : base(p, p + v) { }
    }

    public class LineSegment2d : LinearEntity2d
    {
        public LineSegment2d() { }
        public LineSegment2d(Point2d a, Point2d b) : base(a, b) { }
        protected override bool Bounded => true;
        public double Length => (p1 - p0).Length;
        public Point2d MidPoint => new Point2d((p0.X + p1.X) / 2, (p0.Y + p1.Y) / 2);
        public LineSegment2d Set(Point2d a, Point2d b) { p0 = a; p1 = b; return this; }
    }

    public class CircularArc2d : Curve2d
    {
        public CircularArc2d(Point2d center, double radius) : this(center, radius, 0, 2 * Math.PI, Vector2d.XAxis, false) { }
        public CircularArc2d(Point2d center, double radius, double startAngle, double endAngle, Vector2d referenceVector, bool isClockWise)
        {
            Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; ReferenceVector = referenceVector; IsClockWise = isClockWise;
        }
        /// <summary>The arc from start through end that bulges as given (tan of a quarter of its sweep, positive counter-clockwise).</summary>
        internal static CircularArc2d FromBulge(Point2d a, Point2d b, double bulge)
        {
            double sweep = 4 * Math.Atan(Math.Abs(bulge)), chord = a.GetDistanceTo(b), r = chord / (2 * Math.Sin(sweep / 2));
            var mid = new Point2d((a.X + b.X) / 2, (a.Y + b.Y) / 2);
            var n = (b - a).GetNormal().GetPerpendicularVector();
            double h = r * Math.Cos(sweep / 2);
            var c = mid + n * (bulge > 0 ? h : -h);
            double sa = (a - c).Angle, ea = (b - c).Angle;
            return bulge > 0 ? new CircularArc2d(c, r, sa, ea, Vector2d.XAxis, false) : new CircularArc2d(c, r, ea, sa, Vector2d.XAxis, true);
        }
        public Point2d Center { get; private set; }
        public double Radius { get; private set; }
        public double StartAngle { get; }
        public double EndAngle { get; }
        public Vector2d ReferenceVector { get; }
        public bool IsClockWise { get; }
        double Sweep { get { var s = EndAngle - StartAngle; while (s <= 0) s += 2 * Math.PI; return s; } }
        Point2d At(double a) => Center + new Vector2d(Math.Cos(a), Math.Sin(a)) * Radius;
        public override Point2d StartPoint => IsClockWise ? At(EndAngle) : At(StartAngle);
        public override Point2d EndPoint => IsClockWise ? At(StartAngle) : At(EndAngle);
        public override Point2d GetClosestPointTo(Point2d p)
        {
            double a = (p - Center).Angle - StartAngle;
            while (a < 0) a += 2 * Math.PI;
            if (a <= Sweep) return At(StartAngle + a);
            return At(StartAngle).GetDistanceTo(p) < At(EndAngle).GetDistanceTo(p) ? At(StartAngle) : At(EndAngle);
        }
        public override Entity2d TransformBy(Matrix2d m) { Center = m * Center; return this; }
    }

    public abstract class Entity3d : DisposableWrapper
    {
        public abstract Entity3d TransformBy(Matrix3d m);
    }

    public abstract class Curve3d : Entity3d
    {
        public abstract Point3d StartPoint { get; }
        public abstract Point3d EndPoint { get; }
    }

    public abstract class LinearEntity3d : Curve3d
    {
        protected Point3d p0, p1;
        protected LinearEntity3d(Point3d a, Point3d b) { p0 = a; p1 = b; }
        public Point3d PointOnLine => p0;
        public Vector3d Direction => (p1 - p0).GetNormal();
        public override Point3d StartPoint => p0;
        public override Point3d EndPoint => p1;
        protected virtual bool Bounded => false;
        public bool IsParallelTo(LinearEntity3d other) => IsParallelTo(other, Tolerance.Global);
        public bool IsParallelTo(LinearEntity3d other, Tolerance tol) => Direction.IsParallelTo(other.Direction, tol);
        public Point3d GetClosestPointTo(Point3d p)
        {
            var d = p1 - p0; double t = d.LengthSqrd == 0 ? 0 : (p - p0).DotProduct(d) / d.LengthSqrd;
            if (Bounded) t = Math.Max(0, Math.Min(1, t));
            return p0 + d * t;
        }
        /// <summary>The meeting point of the two, or null when they are parallel, skew or meet off either one.</summary>
        public Point3d[] IntersectWith(LinearEntity3d other) => IntersectWith(other, Tolerance.Global);
        public Point3d[] IntersectWith(LinearEntity3d other, Tolerance tol)
        {
            Vector3d d1 = p1 - p0, d2 = other.p1 - other.p0, n = d1.CrossProduct(d2);
            if (n.LengthSqrd <= 1e-24 * d1.LengthSqrd * d2.LengthSqrd) return null;
            double t = (other.p0 - p0).CrossProduct(d2).DotProduct(n) / n.LengthSqrd;
            var x = p0 + d1 * t;
            double eps = Math.Max(tol.EqualPoint, 1e-9);
            if (GetClosestPointTo(x).DistanceTo(x) > eps || other.GetClosestPointTo(x).DistanceTo(x) > eps) return null;
            return new[] { x };
        }
        public override Entity3d TransformBy(Matrix3d m) { p0 = m * p0; p1 = m * p1; return this; }
    }

    public class Line3d : LinearEntity3d
    {
        public Line3d(Point3d a, Point3d b) : base(a, b) { }
        public Line3d(Point3d p, Vector3d v) : base(p, p + v) { }
    }

    public class LineSegment3d : LinearEntity3d
    {
        public LineSegment3d(Point3d a, Point3d b) : base(a, b) { }
        protected override bool Bounded => true;
        public double Length => (p1 - p0).Length;
        public Point3d MidPoint => new Point3d((p0.X + p1.X) / 2, (p0.Y + p1.Y) / 2, (p0.Z + p1.Z) / 2);
    }
}
