// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.BoundaryRepresentation), written from the plug-in's calls:
// the faces of a solid, surface or region, and whether a point lies in a region.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    public enum PointContainment { Inside = 0, OnBoundary = 1, Outside = 2 }

    public class Brep : DisposableWrapper
    {
        readonly Entity entity; readonly ObjectId[] path;
        public Brep(Entity entity) { this.entity = entity; path = new[] { entity.ObjectId }; }
        public Brep(FullSubentityPath subentityPath) { path = subentityPath.GetObjectIds(); entity = path.Length > 0 ? path[path.Length - 1].GetObject(OpenMode.ForRead) as Entity : null; }
        /// <summary>One face per face of a solid or surface, or the region itself.</summary>
        public BrepFaceCollection Faces
        {
            get
            {
                var faces = new List<Face>();
                if (entity is Body b) for (int i = 0; i < b.faces.Count; i++) { int k = i; faces.Add(new Face(this, new SubentityId(SubentityType.Face, k + 1), () => Region.FromPolygonArea(b, k))); }
                else if (entity is Region r) faces.Add(new Face(this, new SubentityId(SubentityType.Face, 1), () => r.Area));
                return new BrepFaceCollection(faces);
            }
        }
        internal FullSubentityPath PathTo(SubentityId id) => new FullSubentityPath(path, id);
        /// <summary>The face when the point is inside a region, an edge when on its boundary, null outside.</summary>
        public BrepEntity GetPointContainment(Point3d point, out PointContainment containment)
        {
            containment = PointContainment.Outside;
            if (!(entity is Region r)) return null;
            var kind = r.ContainsPoint(point);
            containment = (PointContainment)(int)kind;
            if (kind == 0) return new Face(this, new SubentityId(SubentityType.Face, 1), () => r.Area);
            if ((int)kind == 1) return new Edge(PathTo(new SubentityId(SubentityType.Edge, 1)));
            return null;
        }
    }

    public abstract class BrepEntity : DisposableWrapper
    {
        internal Brep brep; internal SubentityId id;
        public FullSubentityPath SubentityPath => brep?.PathTo(id) ?? new FullSubentityPath(new ObjectId[0], id);
        public PointContainment GetPointContainment(Point3d point) { brep.GetPointContainment(point, out var c); return c; }
    }

    public class Face : BrepEntity
    {
        readonly Func<double> area;
        internal Face(Brep brep, SubentityId id, Func<double> area) { this.brep = brep; this.id = id; this.area = area; }
        public double GetArea() => area();
    }

    public class Edge : BrepEntity
    {
        readonly FullSubentityPath path;
        public Edge(FullSubentityPath subentityPath) { path = subentityPath; id = subentityPath.SubentId; }
        /// <summary>The boundary loops of the faces that meet at this edge.</summary>
        public EdgeLoopCollection Loops
        {
            get
            {
                var ids = path.GetObjectIds();
                var b = ids.Length > 0 ? ids[ids.Length - 1].GetObject(OpenMode.ForRead) as Body : null;
                var loops = new List<BoundaryLoop>();
                if (b != null)
                {
                    var edges = b.Edges(); int i = (int)id.IndexPtr - 1;
                    if (i >= 0 && i < edges.Count)
                    {
                        var brep = new Brep(path);
                        for (int f = 0; f < b.faces.Count; f++)
                            if (b.faces[f].Contains(edges[i].Item1) && b.faces[f].Contains(edges[i].Item2))
                            { int k = f; loops.Add(new BoundaryLoop(new Face(brep, new SubentityId(SubentityType.Face, f + 1), () => Region.FromPolygonArea(b, k)))); }
                    }
                }
                return new EdgeLoopCollection(loops);
            }
        }
    }

    public class BoundaryLoop : BrepEntity
    {
        internal BoundaryLoop(Face face) { Face = face; brep = face.brep; id = face.id; }
        public Face Face { get; }
    }

    public class BrepFaceCollection : IEnumerable<Face>
    {
        readonly List<Face> faces;
        internal BrepFaceCollection(List<Face> faces) { this.faces = faces; }
        public BrepFaceEnumerator GetEnumerator() => new BrepFaceEnumerator(faces);
        IEnumerator<Face> IEnumerable<Face>.GetEnumerator() => faces.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => faces.GetEnumerator();
    }

    public class BrepFaceEnumerator : IEnumerator<Face>
    {
        readonly List<Face> faces; int i = -1;
        internal BrepFaceEnumerator(List<Face> faces) { this.faces = faces; }
        public Face Current => faces[i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++i < faces.Count;
        public void Reset() => i = -1;
        public void Dispose() { }
    }

    public class EdgeLoopCollection : IEnumerable<BoundaryLoop>
    {
        readonly List<BoundaryLoop> loops;
        internal EdgeLoopCollection(List<BoundaryLoop> loops) { this.loops = loops; }
        public IEnumerator<BoundaryLoop> GetEnumerator() => loops.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => loops.GetEnumerator();
    }
}
