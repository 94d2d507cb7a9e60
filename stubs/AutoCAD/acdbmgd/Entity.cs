// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.DatabaseServices), written from the plug-in's calls:
// Entity (layer, colour, extents, transform, explode, intersections, grips), Curve, and the extents types.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum Intersect { OnBothOperands = 0, ExtendThis = 1, ExtendArgument = 2, ExtendBoth = 3 }
    public enum LineWeight { ByLayer = -1, ByBlock = -2, ByLineWeightDefault = -3, LineWeight000 = 0, LineWeight005 = 5, LineWeight009 = 9,
        LineWeight013 = 13, LineWeight015 = 15, LineWeight018 = 18, LineWeight020 = 20, LineWeight025 = 25, LineWeight030 = 30, LineWeight035 = 35,
        LineWeight040 = 40, LineWeight050 = 50, LineWeight053 = 53, LineWeight060 = 60, LineWeight070 = 70, LineWeight080 = 80, LineWeight090 = 90,
        LineWeight100 = 100, LineWeight106 = 106, LineWeight120 = 120, LineWeight140 = 140, LineWeight158 = 158, LineWeight200 = 200, LineWeight211 = 211 }

    public struct Extents3d
    {
        bool set;
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; set = true; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public void AddPoint(Point3d p)
        {
            if (!set) { MinPoint = MaxPoint = p; set = true; return; }
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }
        public void AddExtents(Extents3d e) { if (e.set) { AddPoint(e.MinPoint); AddPoint(e.MaxPoint); } }
        public void TransformBy(Matrix3d m)
        {
            var box = new Extents3d();
            foreach (var x in new[] { MinPoint.X, MaxPoint.X }) foreach (var y in new[] { MinPoint.Y, MaxPoint.Y }) foreach (var z in new[] { MinPoint.Z, MaxPoint.Z })
                box.AddPoint(m * new Point3d(x, y, z));
            this = box;
        }
        internal bool IsEmpty => !set;
        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }

    public struct Extents2d
    {
        public Extents2d(Point2d min, Point2d max) { MinPoint = min; MaxPoint = max; }
        public Extents2d(double minX, double minY, double maxX, double maxY) : this(new Point2d(minX, minY), new Point2d(maxX, maxY)) { }
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    /// <summary>Anything drawn in a block: layer, colour and the common geometric operations.</summary>
    public abstract class Entity : DBObject
    {
        string layer = "0";
        Color color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        internal bool highlighted;

        public string Layer { get => layer; set { Touch(); layer = value; } }
        public ObjectId LayerId
        {
            get
            {
                var d = db ?? HostApplicationServices.WorkingDatabase;
                var lt = d?.LayerTableId.obj as LayerTable;
                return lt != null && lt.Has(layer) ? lt[layer] : ObjectId.Null;
            }
            set => Layer = ((LayerTableRecord)value.obj).Name;
        }
        public Color Color { get => color; set { Touch(); color = value; } }
        public int ColorIndex { get => color.ColorIndex; set => Color = Color.FromColorIndex(value == 256 ? ColorMethod.ByLayer : value == 0 ? ColorMethod.ByBlock : ColorMethod.ByAci, (short)value); }
        public bool Visible { get; set; } = true;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
        internal void Touch() => db?.TransactionManager.TopTransaction?.Touched(this);

        public void SetDatabaseDefaults() => SetDatabaseDefaults(db ?? HostApplicationServices.WorkingDatabase);
        public void SetDatabaseDefaults(Database d)
        {
            if (d == null) return;
            if (d.Clayer.obj is LayerTableRecord l) layer = l.Name;
            color = d.Cecolor;
        }

        /// <summary>The box around the entity; throws when it has none (as AutoCAD does for empty entities).</summary>
        public Extents3d GeometricExtents
        {
            get
            {
                var e = new Extents3d();
                foreach (var p in ExtentPoints()) e.AddPoint(p);
                if (e.IsEmpty) throw new AcException(ErrorStatus.NotApplicable, "no extents");
                return e;
            }
        }
        public Extents3d? Bounds { get { try { return GeometricExtents; } catch (AcException) { return null; } } }
        internal abstract IEnumerable<Point3d> ExtentPoints();

        /// <summary>Transforms through a TransformOverrule that applies, whose base call does the real work.</summary>
        public void TransformBy(Matrix3d transform)
        {
            Touch();
            var o = Overrule.Find<TransformOverrule>(this);
            if (o != null) o.TransformBy(this, transform); else RealTransformBy(transform);
        }
        internal void RealTransformBy(Matrix3d m) { Touch(); ApplyTransform(m); TransformXData(m); }
        internal abstract void ApplyTransform(Matrix3d m);
        public Entity GetTransformedCopy(Matrix3d transform)
        {
            var c = (Entity)Clone();
            c.RealTransformBy(transform);
            return c;
        }

        /// <summary>Breaks the entity into simpler ones, through a TransformOverrule that applies.</summary>
        public void Explode(DBObjectCollection entitySet)
        {
            var o = Overrule.Find<TransformOverrule>(this);
            if (o != null) o.Explode(this, entitySet); else RealExplode(entitySet);
        }
        internal Entity WithProps(Entity e) { e.layer = layer; e.color = color; e.LineWeight = LineWeight; return e; }
        internal virtual void RealExplode(DBObjectCollection set) => throw new AcException(ErrorStatus.NotApplicable, GetType().Name + " cannot be exploded");

        /// <summary>The segments of the entity's outline in the XY plane (curves give their own; others their extents box).</summary>
        internal virtual List<Seg> Segs()
        {
            var b = Bounds;
            if (b == null) return new List<Seg>();
            Point2d a = CurveMath.P2(b.Value.MinPoint), c = CurveMath.P2(b.Value.MaxPoint), p1 = new Point2d(c.X, a.Y), p3 = new Point2d(a.X, c.Y);
            return new List<Seg> { new Seg(a, p1, 0), new Seg(p1, c, 0), new Seg(c, p3, 0), new Seg(p3, a, 0) };
        }
        internal virtual double SegZ => Bounds?.MinPoint.Z ?? 0;

        /// <summary>Points where the two entities cross in the XY plane; an extended operand counts as its whole line or circle.</summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            bool extThis = intersectType == Intersect.ExtendThis || intersectType == Intersect.ExtendBoth;
            bool extOther = intersectType == Intersect.ExtendArgument || intersectType == Intersect.ExtendBoth;
            var mine = Segs(); var theirs = entityPointer.Segs();
            bool canExtThis = extThis && mine.Count == 1, canExtOther = extOther && theirs.Count == 1;
            var found = new List<Point2d>();
            foreach (var s in mine) foreach (var t in theirs)
                foreach (var p in CurveMath.Intersect(s, canExtThis, t, canExtOther))
                    if (!found.Any(q => q.GetDistanceTo(p) < 1e-8)) found.Add(p);
            foreach (var p in found) points.Add(CurveMath.P3(p, ZAt(p)));
        }
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, long thisGraphicSystemMarker, long otherGraphicSystemMarker) =>
            IntersectWith(entityPointer, intersectType, points, IntPtr.Zero, IntPtr.Zero);
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, int thisGraphicSystemMarker, int otherGraphicSystemMarker) =>
            IntersectWith(entityPointer, intersectType, points, IntPtr.Zero, IntPtr.Zero);
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Plane projectionPlane, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker) =>
            IntersectWith(entityPointer, intersectType, points, IntPtr.Zero, IntPtr.Zero);
        internal virtual double ZAt(Point2d p) => SegZ;

        public virtual void GetStretchPoints(Point3dCollection stretchPoints) { foreach (var p in GripPoints()) stretchPoints.Add(p); }
        internal virtual IEnumerable<Point3d> GripPoints() => ExtentPoints();
        internal virtual void MoveGripPoint(int index, Vector3d offset) => ApplyTransform(Matrix3d.Displacement(offset));

        /// <summary>The entity's grips, through a GripOverrule that applies.</summary>
        public void GetGripPoints(GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var o = Overrule.Find<GripOverrule>(this);
            if (o != null) o.GetGripPoints(this, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            else RealGetGripPoints(grips);
        }
        internal void RealGetGripPoints(GripDataCollection grips)
        {
            int i = 0;
            foreach (var p in GripPoints()) grips.Add(new GripData { GripPoint = p, index = i++ });
        }
        /// <summary>Moves the given grips by offset, through a GripOverrule that applies.</summary>
        public void MoveGripPointsAt(GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            Touch();
            var o = Overrule.Find<GripOverrule>(this);
            if (o != null) o.MoveGripPointsAt(this, grips, offset, bitFlags);
            else RealMoveGripPointsAt(grips, offset);
        }
        internal void RealMoveGripPointsAt(GripDataCollection grips, Vector3d offset)
        {
            foreach (GripData g in grips) if (g.index >= 0) MoveGripPoint(g.index, offset);
        }

        public void Highlight() => highlighted = true;
        public void Unhighlight() => highlighted = false;

        /// <summary>A copy of one sub-entity (an edge or a face) of a solid; null for the others.</summary>
        public virtual Entity GetSubentity(FullSubentityPath id) => null;
    }

    /// <summary>A curve: the entity types made of segments in a plane, sharing length, area, closest point and offset.</summary>
    public abstract class Curve : Entity
    {
        public virtual Point3d StartPoint { get => Ends().Item1; set => throw new AcException(ErrorStatus.NotApplicable); }
        public virtual Point3d EndPoint { get => Ends().Item2; set => throw new AcException(ErrorStatus.NotApplicable); }
        Tuple<Point3d, Point3d> Ends()
        {
            var s = Segs();
            if (s.Count == 0) return Tuple.Create(Point3d.Origin, Point3d.Origin);
            return Tuple.Create(ToWorld(s[0].A), ToWorld(s[s.Count - 1].B));
        }
        public virtual bool Closed { get => false; set => throw new AcException(ErrorStatus.NotApplicable); }
        public virtual Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public virtual double Area => CurveMath.Area(Segs());
        internal virtual Point3d ToWorld(Point2d p) => CurveMath.P3(p, SegZ);
        internal override double ZAt(Point2d p) => ToWorld(p).Z;
        internal override IEnumerable<Point3d> ExtentPoints() => Segs().SelectMany(s => s.ExtentPoints()).Select(ToWorld);
        internal double CurveLength => CurveMath.Length(Segs());

        public Point3d GetClosestPointTo(Point3d givenPoint, bool extend) => ToWorld(CurveMath.Closest(Segs(), CurveMath.P2(givenPoint), extend));
        public Point3d GetClosestPointTo(Point3d givenPoint, Vector3d direction, bool extend) => GetClosestPointTo(givenPoint, extend);

        /// <summary>The curve's parallel at the distance; positive offsets to the right of the curve's direction (outward for
        /// counter-clockwise arcs, circles and closed polylines), negative to the left.</summary>
        public virtual DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var set = new DBObjectCollection();
            var segs = CurveMath.Offset(Segs(), offsetDist, Closed);
            if (segs.Count > 0) set.Add(WithProps(FromSegs(segs)));
            return set;
        }
        internal virtual Curve FromSegs(List<Seg> segs) => DatabaseServices.Polyline.FromSegs(segs, Closed, SegZ);

    }
}
