// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.DatabaseServices), written from the plug-in's calls:
// Hatch, Region, Surface and Solid3d. Regions are loops of segments in a plane. Solids and surfaces are plain polyhedra
// (arcs taken as 16 straight pieces): lofts between polygons (boxes and extrusions), offsets and face moves are computed;
// booleans, tapers and sub-entity deletions are recorded in Operations, as modelling is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum BooleanOperationType { BoolUnite = 0, BoolIntersect = 1, BoolSubtract = 2 }
    public enum SubentityType { Null = 0, Face = 1, Edge = 2, Vertex = 3, Mline = 4, Class = 5 }
    public enum HatchLoopTypes { Default = 0 }

    public struct SubentityId
    {
        public SubentityId(SubentityType type, IntPtr index) { Type = type; IndexPtr = index; }
        public SubentityId(SubentityType type, long index) : this(type, new IntPtr(index)) { }
        public SubentityType Type { get; }
        public IntPtr IndexPtr { get; }
        public static SubentityId Null => new SubentityId();
        public static bool operator ==(SubentityId a, SubentityId b) => a.Type == b.Type && a.IndexPtr == b.IndexPtr;
        public static bool operator !=(SubentityId a, SubentityId b) => !(a == b);
        public override bool Equals(object o) => o is SubentityId s && s == this;
        public override int GetHashCode() => (int)Type ^ IndexPtr.GetHashCode();
    }

    public struct FullSubentityPath
    {
        readonly ObjectId[] ids;
        public FullSubentityPath(ObjectId[] objectIds, SubentityId subentId) { ids = objectIds; SubentId = subentId; }
        public ObjectId[] GetObjectIds() => ids ?? new ObjectId[0];
        public SubentityId SubentId { get; }
        public static FullSubentityPath Null => new FullSubentityPath();
        public static bool operator ==(FullSubentityPath a, FullSubentityPath b) => a.SubentId == b.SubentId && a.GetObjectIds().SequenceEqual(b.GetObjectIds());
        public static bool operator !=(FullSubentityPath a, FullSubentityPath b) => !(a == b);
        public override bool Equals(object o) => o is FullSubentityPath p && p == this;
        public override int GetHashCode() => SubentId.GetHashCode();
    }

    public class LoftOptions { public bool Closed { get; set; } public bool Ruled { get; set; } }
    public class SweepOptions { public bool Align { get; set; } }
    public class LoftProfile { public LoftProfile(Entity entity) { Entity = entity; } public Entity Entity { get; } }

    /// <summary>Plane loops shared by Region and Hatch: the first loop bounds, the others are holes.</summary>
    internal static class Loops
    {
        public static Vector3d NormalOf(Entity e) => e is Curve c ? c.Normal : Vector3d.ZAxis;
        /// <summary>Closed curves each make one loop; open ones are chained end to end into loops.</summary>
        public static List<List<Seg>> FromCurves(IEnumerable<Entity> curves, out Vector3d normal, out double elevation)
        {
            normal = Vector3d.ZAxis; elevation = 0;
            var loops = new List<List<Seg>>(); var open = new List<List<Seg>>();
            foreach (var e in curves)
            {
                if (!(e is Curve c)) continue;
                normal = c.Normal; elevation = c.ToWorld(Point2d.Origin).GetAsVector().DotProduct(normal.GetNormal());
                var s = c.Segs();
                if (s.Count == 0) continue;
                if (c.Closed || s[0].A.GetDistanceTo(s[s.Count - 1].B) < 1e-6) loops.Add(s); else open.Add(s);
            }
            while (open.Count > 0)
            {
                var chain = open[0]; open.RemoveAt(0);
                bool grew = true;
                while (grew && chain[0].A.GetDistanceTo(chain[chain.Count - 1].B) > 1e-6)
                {
                    grew = false;
                    for (int i = 0; i < open.Count; i++)
                    {
                        var o = open[i]; var end = chain[chain.Count - 1].B;
                        if (o[0].A.GetDistanceTo(end) < 1e-6) chain.AddRange(o);
                        else if (o[o.Count - 1].B.GetDistanceTo(end) < 1e-6) chain.AddRange(o.AsEnumerable().Reverse().Select(x => x.Reversed));
                        else continue;
                        open.RemoveAt(i); grew = true; break;
                    }
                }
                if (chain[0].A.GetDistanceTo(chain[chain.Count - 1].B) < 1e-6) loops.Add(chain);
            }
            return loops;
        }
        public static IEnumerable<Point2d> Polygon(List<Seg> loop)
        {
            foreach (var s in loop)
            {
                int n = s.IsArc ? 16 : 1;
                for (int i = 0; i < n; i++) yield return s.PointAt((double)i / n);
            }
        }
        public static bool Inside(List<Seg> loop, Point2d p)
        {
            var poly = Polygon(loop).ToList(); bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                if ((poly[i].Y > p.Y) != (poly[j].Y > p.Y) && p.X < (poly[j].X - poly[i].X) * (p.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X) inside = !inside;
            return inside;
        }
        public static bool OnBoundary(List<Seg> loop, Point2d p, double tol) => loop.Any(s => s.Closest(p).GetDistanceTo(p) <= tol);
        public static double Area(List<List<Seg>> loops) => loops.Count == 0 ? 0 : Math.Max(0, CurveMath.Area(loops[0]) - loops.Skip(1).Sum(l => CurveMath.Area(l)));
        public static List<Seg> Transform(List<Seg> loop, Func<Point2d, Point2d> f, bool flip) =>
            loop.Select(s => new Seg(f(s.A), f(s.B), flip ? -s.Bulge : s.Bulge)).ToList();
    }

    /// <summary>A plane area bounded by a loop, with holes.</summary>
    public class Region : Entity
    {
        internal List<List<Seg>> loops = new List<List<Seg>>();
        internal Vector3d normal = Vector3d.ZAxis; internal double elevation;
        public List<string> Operations { get; } = new List<string>();
        public Vector3d Normal => normal;
        public double Area => Loops.Area(loops);
        public bool IsNull => loops.Count == 0;
        internal Point3d World(Point2d p) => new Ocs(normal).ToWorld(p, elevation);
        internal Point2d Local(Point3d p) => new Ocs(normal).ToOcs(p);
        internal static Region FromPolygon(IList<Point3d> pts)
        {
            var n = new Vector3d();
            for (int i = 0; i < pts.Count; i++) n += (pts[i] - Point3d.Origin).CrossProduct(pts[(i + 1) % pts.Count] - Point3d.Origin);
            var r = new Region { normal = n.Length == 0 ? Vector3d.ZAxis : n.GetNormal() };
            var o = new Ocs(r.normal); r.elevation = o.Elevation(pts[0]);
            r.loops.Add(pts.Select((p, i) => new Seg(o.ToOcs(p), o.ToOcs(pts[(i + 1) % pts.Count]), 0)).ToList());
            return r;
        }
        /// <summary>One region for each closed loop that the curves make.</summary>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments)
        {
            var set = new DBObjectCollection();
            foreach (var loop in Loops.FromCurves(curveSegments.Cast<Entity>(), out var n, out var z))
                set.Add(new Region { loops = { loop }, normal = n, elevation = z });
            if (set.Count == 0) throw new AcException(ErrorStatus.InvalidInput, "no closed loop");
            return set;
        }
        internal static double FromPolygonArea(Body b, int face) => FromPolygon(b.Face(face)).Area;
        internal PointContainmentKind ContainsPoint(Point3d p)
        {
            if (loops.Count == 0) return PointContainmentKind.Outside;
            var q = Local(p);
            if (loops.Any(l => Loops.OnBoundary(l, q, 1e-6))) return PointContainmentKind.OnBoundary;
            return Loops.Inside(loops[0], q) && !loops.Skip(1).Any(l => Loops.Inside(l, q)) ? PointContainmentKind.Inside : PointContainmentKind.Outside;
        }
        /// <summary>Holes, containment and the intersection with a convex region are computed; other overlaps are recorded.</summary>
        public void BooleanOperation(BooleanOperationType operation, Region otherRegion)
        {
            Touch();
            var other = otherRegion.loops.Count > 0 ? otherRegion.loops[0].Select(s => new Seg(Local(otherRegion.World(s.A)), Local(otherRegion.World(s.B)), s.Bulge)).ToList() : null;
            Operations.Add(operation.ToString());
            if (other != null && loops.Count > 0)
            {
                var mine = loops[0];
                bool otherInside = Loops.Polygon(other).All(p => Loops.Inside(mine, p) || Loops.OnBoundary(mine, p, 1e-6));
                bool mineInside = Loops.Polygon(mine).All(p => Loops.Inside(other, p) || Loops.OnBoundary(other, p, 1e-6));
                bool apart = !Loops.Polygon(other).Any(p => Loops.Inside(mine, p)) && !Loops.Polygon(mine).Any(p => Loops.Inside(other, p))
                    && !mine.Any(s => other.Any(t => CurveMath.Intersect(s, false, t, false).Count > 0));
                switch (operation)
                {
                    case BooleanOperationType.BoolSubtract:
                        if (mineInside) loops.Clear(); else if (otherInside) loops.Add(other); else if (!apart) Operations.Add("not computed");
                        break;
                    case BooleanOperationType.BoolIntersect:
                        if (apart) loops.Clear(); else if (otherInside) loops = new List<List<Seg>> { other };
                        else if (!mineInside) loops = new List<List<Seg>> { Clip(mine, other) };
                        break;
                    default:
                        if (mineInside) loops = new List<List<Seg>> { other }; else if (!otherInside) Operations.Add("not computed");
                        break;
                }
            }
            otherRegion.loops.Clear();
        }
        /// <summary>Sutherland-Hodgman clip of a loop by a convex loop, arcs taken as straight pieces.</summary>
        static List<Seg> Clip(List<Seg> subject, List<Seg> clip)
        {
            var output = Loops.Polygon(subject).ToList(); var c = Loops.Polygon(clip).ToList();
            double orient = Math.Sign(CurveMath.SignedArea(clip));
            for (int i = 0; i < c.Count && output.Count > 0; i++)
            {
                Point2d a = c[i], b = c[(i + 1) % c.Count]; var input = output; output = new List<Point2d>();
                Func<Point2d, bool> inside = p => orient * ((b - a).X * (p - a).Y - (b - a).Y * (p - a).X) >= 0;
                for (int k = 0; k < input.Count; k++)
                {
                    Point2d p = input[k], q = input[(k + 1) % input.Count];
                    if (inside(q)) { if (!inside(p)) output.Add(Cross(p, q, a, b)); output.Add(q); }
                    else if (inside(p)) output.Add(Cross(p, q, a, b));
                }
            }
            return output.Select((p, i) => new Seg(p, output[(i + 1) % output.Count], 0)).ToList();
        }
        static Point2d Cross(Point2d p, Point2d q, Point2d a, Point2d b)
        {
            var x = CurveMath.Intersect(new Seg(p, q, 0), true, new Seg(a, b, 0), true);
            return x.Count > 0 ? x[0] : q;
        }
        internal override List<Seg> Segs() => loops.SelectMany(l => l).ToList();
        internal override IEnumerable<Point3d> ExtentPoints() => loops.SelectMany(l => l).SelectMany(s => s.ExtentPoints()).Select(World);
        internal override void ApplyTransform(Matrix3d m)
        {
            var old = new Ocs(normal); double z = elevation;
            normal = (m * normal).GetNormal();
            var o = new Ocs(normal);
            if (loops.Count > 0 && loops[0].Count > 0) elevation = o.Elevation(m * old.ToWorld(loops[0][0].A, z));
            loops = loops.Select(l => Loops.Transform(l, p => o.ToOcs(m * old.ToWorld(p, z)), m.Det3() < 0)).ToList();
        }
        internal override void RealExplode(DBObjectCollection set)
        {
            foreach (var l in loops)
                foreach (var s in l)
                    set.Add(WithProps(s.IsArc ? new Arc(World((s.Bulge > 0 ? s : s.Reversed).Center), normal, s.Radius, (s.Bulge > 0 ? s : s.Reversed).StartAngle, ((s.Bulge > 0 ? s : s.Reversed).B - s.Center).Angle)
                        : (Entity)new Line(World(s.A), World(s.B))));
        }
    }

    internal enum PointContainmentKind { Inside, OnBoundary, Outside }

    /// <summary>A hatch: its pattern and its boundary's loops, kept as a region's (the first bounds, the others are holes).
    /// The fill is not drawn, so exploding a hatch gives the lines and arcs of its boundary.</summary>
    public class Hatch : Entity
    {
        internal List<List<Seg>> loops = new List<List<Seg>>();
        internal Vector3d normal = Vector3d.ZAxis; internal double elevation;
        public string PatternName { get; set; } = "SOLID";
        public int NumberOfLoops => loops.Count;
        public double Area => Loops.Area(loops);
        /// <summary>Adds the loops that the objects' curves make.</summary>
        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds)
        {
            Touch();
            loops.AddRange(Loops.FromCurves(dbObjIds.Select(id => id.obj).OfType<Entity>(), out normal, out elevation));
        }
        Region Boundary => new Region { loops = loops, normal = normal, elevation = elevation };
        internal override IEnumerable<Point3d> ExtentPoints() => Boundary.ExtentPoints();
        internal override void ApplyTransform(Matrix3d m) { var b = Boundary; b.ApplyTransform(m); (loops, normal, elevation) = (b.loops, b.normal, b.elevation); }
        internal override void RealExplode(DBObjectCollection set)
        {
            var parts = new DBObjectCollection();
            Boundary.RealExplode(parts);
            foreach (Entity e in parts) set.Add(WithProps(e));
        }
    }

    /// <summary>Shared polyhedron of Solid3d and Surface: vertices and faces (index loops, counter-clockwise seen from outside).</summary>
    public abstract class Body : Entity
    {
        internal List<Point3d> verts = new List<Point3d>();
        internal List<int[]> faces = new List<int[]>();
        public List<string> Operations { get; } = new List<string>();
        internal IList<Point3d> Face(int i) => faces[i].Select(k => verts[k]).ToList();
        internal override IEnumerable<Point3d> ExtentPoints() => verts;
        internal override void ApplyTransform(Matrix3d m)
        {
            verts = verts.Select(p => m * p).ToList();
            if (m.Det3() < 0) faces = faces.Select(f => f.Reverse().ToArray()).ToList();
        }
        internal override List<Seg> Segs() => faces.SelectMany(f => f.Select((k, i) => new Seg(CurveMath.P2(verts[k]), CurveMath.P2(verts[f[(i + 1) % f.Length]]), 0))).ToList();
        /// <summary>The polygons of a curve profile (arcs in 16 pieces) in space.</summary>
        internal static List<Point3d> Profile(Entity e)
        {
            if (e is Region r) return r.loops.Count == 0 ? new List<Point3d>() : Loops.Polygon(r.loops[0]).Select(r.World).ToList();
            if (e is Polyline3d p3) return p3.verts.Select(v => v.Position).ToList();
            if (e is Line l) return new List<Point3d> { l.StartPoint, l.EndPoint };
            if (e is Curve c)
            {
                var pts = Loops.Polygon(c.Segs()).Select(c.ToWorld).ToList();
                if (!c.Closed && c.Segs().Count > 0) pts.Add(c.EndPoint);
                return pts;
            }
            return new List<Point3d>();
        }
        /// <summary>Side faces between two profiles of the same count, and their caps when closed.</summary>
        internal void Loft(IList<List<Point3d>> sections, bool closedProfiles)
        {
            verts.Clear(); faces.Clear();
            int n = sections[0].Count;
            foreach (var s in sections) verts.AddRange(s);
            if (sections.Any(s => s.Count != n)) { Operations.Add("loft between profiles of different counts not computed"); return; }
            for (int k = 0; k + 1 < sections.Count; k++)
                for (int i = 0; i < (closedProfiles ? n : n - 1); i++)
                {
                    int a = k * n + i, b = k * n + (i + 1) % n;
                    faces.Add(new[] { a, b, b + n, a + n });
                }
            if (!closedProfiles) return;
            faces.Add(Enumerable.Range(0, n).Reverse().ToArray());
            faces.Add(Enumerable.Range((sections.Count - 1) * n, n).ToArray());
            // outward: the first cap must face away from the second section
            var c0 = Centroid(Face(faces.Count - 2)); var c1 = Centroid(Face(faces.Count - 1));
            if (FaceNormal(faces.Count - 2).DotProduct(c0 - c1) < 0) faces = faces.Select(f => f.Reverse().ToArray()).ToList();
        }
        internal static Point3d Centroid(IList<Point3d> pts) => new Point3d(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
        internal Vector3d FaceNormal(int i)
        {
            var p = Face(i); var n = new Vector3d();
            for (int k = 0; k < p.Count; k++) n += (p[k] - Point3d.Origin).CrossProduct(p[(k + 1) % p.Count] - Point3d.Origin);
            return n.GetNormal();
        }
        public double GetArea() => Enumerable.Range(0, faces.Count).Sum(i => Region.FromPolygon(Face(i)).Area);
        public override Entity GetSubentity(FullSubentityPath id)
        {
            int i = (int)id.SubentId.IndexPtr - 1;
            switch (id.SubentId.Type)
            {
                case SubentityType.Face: return i >= 0 && i < faces.Count ? WithProps(Region.FromPolygon(Face(i))) : null;
                case SubentityType.Edge:
                    var edges = Edges(); return i >= 0 && i < edges.Count ? WithProps(new Line(verts[edges[i].Item1], verts[edges[i].Item2])) : null;
                default: return null;
            }
        }
        internal List<Tuple<int, int>> Edges()
        {
            var r = new List<Tuple<int, int>>();
            foreach (var f in faces) for (int i = 0; i < f.Length; i++) { int a = Math.Min(f[i], f[(i + 1) % f.Length]), b = Math.Max(f[i], f[(i + 1) % f.Length]); if (!r.Contains(Tuple.Create(a, b))) r.Add(Tuple.Create(a, b)); }
            return r;
        }
        internal override void RealExplode(DBObjectCollection set) { for (int i = 0; i < faces.Count; i++) set.Add(WithProps(Region.FromPolygon(Face(i)))); }
    }

    public class Surface : Body
    {
        public static Surface CreateLoftedSurface(LoftProfile[] crossSections, LoftProfile[] guideCurves, LoftProfile pathCurve, LoftOptions options)
        {
            var s = new Surface(); s.Loft(crossSections.Select(p => Profile(p.Entity)).ToList(), crossSections.All(p => p.Entity is Curve k && k.Closed)); return s;
        }
        /// <summary>Taken as the loft through the first set of profiles.</summary>
        public static Surface CreateNetworkSurface(LoftProfile[] uCurves, LoftProfile[] vCurves) =>
            CreateLoftedSurface(uCurves, vCurves, null, new LoftOptions());
        /// <summary>The solid of the surface's faces moved apart by the thickness (half each way when both).</summary>
        public Solid3d Thicken(double thickness, bool bothSides)
        {
            var solid = new Solid3d();
            var normals = verts.Select((v, k) => faces.Where(f => f.Contains(k)).Select(f => FaceNormal(faces.IndexOf(f))).Aggregate(new Vector3d(), (a, b) => a + b).GetNormal()).ToList();
            double lo = bothSides ? -thickness / 2 : 0, hi = bothSides ? thickness / 2 : thickness;
            int n = verts.Count;
            solid.verts.AddRange(verts.Select((v, k) => v + normals[k] * lo));
            solid.verts.AddRange(verts.Select((v, k) => v + normals[k] * hi));
            foreach (var f in faces) { solid.faces.Add(f.Reverse().ToArray()); solid.faces.Add(f.Select(k => k + n).ToArray()); }
            foreach (var e in Edges().Where(e => faces.Count(f => f.Contains(e.Item1) && f.Contains(e.Item2)) == 1))
                solid.faces.Add(new[] { e.Item1, e.Item2, e.Item2 + n, e.Item1 + n });
            return solid;
        }
    }

    public class Solid3d : Body
    {
        public bool RecordHistory { get; set; }
        public void CreateLoftedSolid(Entity[] crossSectionCurves, Entity[] guideCurves, Entity pathCurve, LoftOptions options)
        {
            Touch();
            Loft(crossSectionCurves.Select(Profile).ToList(), true);
        }
        /// <summary>The profile's polygon placed at each vertex of the path, lofted.</summary>
        public void CreateSweptSolid(Entity sweepEntity, Entity pathEntity, SweepOptions sweepOptions)
        {
            Touch();
            var profile = Profile(sweepEntity); var path = Profile(pathEntity);
            if (path.Count < 2 || profile.Count < 3) { Operations.Add("sweep not computed"); return; }
            var start = Centroid(profile);
            var sections = new List<List<Point3d>>();
            for (int i = 0; i < path.Count; i++)
            {
                var dir = (i + 1 < path.Count ? path[i + 1] - path[i] : path[i] - path[i - 1]).GetNormal();
                var n0 = sweepEntity is Curve c ? c.Normal : Vector3d.ZAxis;
                var axis = n0.CrossProduct(dir);
                var m = Matrix3d.Displacement(path[i] - start) * (axis.Length < 1e-12 ? Matrix3d.Identity : Matrix3d.Rotation(n0.GetAngleTo(dir), axis, start));
                sections.Add(profile.Select(p => m * p).ToList());
            }
            Loft(sections, true);
        }
        public void BooleanOperation(BooleanOperationType operation, Solid3d solid)
        {
            Touch();
            Operations.Add(operation + " with a solid of " + solid.faces.Count + " faces");
            if (operation == BooleanOperationType.BoolUnite) { int n = verts.Count; verts.AddRange(solid.verts); faces.AddRange(solid.faces.Select(f => f.Select(k => k + n).ToArray())); }
            solid.verts.Clear(); solid.faces.Clear();
        }
        /// <summary>Moves every face outward by the distance (the vertices to where their faces' planes meet).</summary>
        public void OffsetBody(double offsetDistance)
        {
            Touch();
            var moved = new List<Point3d>();
            for (int k = 0; k < verts.Count; k++)
            {
                var ns = new List<Vector3d>();
                for (int f = 0; f < faces.Count; f++) if (faces[f].Contains(k)) { var n = FaceNormal(f); if (!ns.Any(x => x.IsParallelTo(n, new Tolerance(1e-6, 1e-6)))) ns.Add(n); }
                moved.Add(ns.Count >= 3 ? Meet(ns.Take(3).ToList(), verts[k], offsetDistance) : verts[k] + ns.Aggregate(new Vector3d(), (a, b) => a + b).GetNormal() * offsetDistance);
            }
            verts = moved;
        }
        static Point3d Meet(List<Vector3d> n, Point3d v, double d)
        {
            // solve n_i · x = n_i · v + d for the three planes (Cramer's rule)
            Vector3d a = n[0], b = n[1], c = n[2];
            double det = a.DotProduct(b.CrossProduct(c));
            if (Math.Abs(det) < 1e-12) return v + (a + b + c).GetNormal() * d;
            double da = a.DotProduct(v.GetAsVector()) + d, db = b.DotProduct(v.GetAsVector()) + d, dc = c.DotProduct(v.GetAsVector()) + d;
            var x = (b.CrossProduct(c) * da + c.CrossProduct(a) * db + a.CrossProduct(b) * dc) / det;
            return Point3d.Origin + x;
        }
        /// <summary>Moves the vertices of the given faces by the matrix.</summary>
        public void TransformFaces(SubentityId[] faceSubentityIds, Matrix3d matrix)
        {
            Touch();
            var ks = faceSubentityIds.Where(s => s.Type == SubentityType.Face).SelectMany(s => faces[(int)s.IndexPtr - 1]).Distinct().ToList();
            foreach (var k in ks) verts[k] = matrix * verts[k];
        }
        public void TaperFaces(SubentityId[] faceSubentityIds, Point3d basePoint, Vector3d draftVector, double draftAngle) { Touch(); Operations.Add("taper " + draftAngle); }
        public void DeleteSubentityPaths(FullSubentityPath[] subentityPaths)
        {
            Touch();
            Operations.Add("delete " + string.Join(", ", subentityPaths.Select(s => s.SubentId.Type.ToString().ToLower() + " " + s.SubentId.IndexPtr
                + (GetSubentity(s)?.Bounds is Extents3d b ? " from " + b.MinPoint + " to " + b.MaxPoint : ""))));
        }
    }
}
