// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.DatabaseServices), written from the plug-in's calls:
// the overrules that Entity and DBObject consult (transform and explode, deep clone, grips) and the grip data they hand around.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class TransformOverrule : Overrule
    {
        /// <summary>The base call transforms the entity itself.</summary>
        public virtual void TransformBy(Entity entity, Matrix3d transform) => entity.RealTransformBy(transform);
        /// <summary>The base call explodes the entity itself.</summary>
        public virtual void Explode(Entity entity, DBObjectCollection entitySet) => entity.RealExplode(entitySet);
        public virtual Entity GetTransformedCopy(Entity entity, Matrix3d transform) => entity.GetTransformedCopy(transform);
    }

    public abstract class ObjectOverrule : Overrule
    {
        /// <summary>The base call copies the object into the owner and records the pair.</summary>
        public virtual DBObject DeepClone(DBObject dbObject, DBObject ownerObject, IdMapping idMap, bool isPrimary) => dbObject.RealDeepClone(ownerObject, idMap);
    }

    [Flags] public enum GetGripPointsFlags { GripPointsOnly = 1, GripPointsOnlyDimensions = 2, DisableRubberBandLine = 4, DisableModeKeywords = 8, DrawAtDragImageGripPoint = 16 }
    [Flags] public enum MoveGripPointsFlags { Polar = 1, Osnapped = 2, DimensionalSnapped = 4 }

    public abstract class GripOverrule : Overrule
    {
        /// <summary>The base call adds the entity's own grips.</summary>
        public virtual void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags) => entity.RealGetGripPoints(grips);
        /// <summary>The base call moves the entity's own grips among those given.</summary>
        public virtual void MoveGripPointsAt(Entity entity, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags) => entity.RealMoveGripPointsAt(grips, offset);
    }

    /// <summary>One grip: its point, and for the entity's own grips which point of the entity it stands for.</summary>
    public class GripData : RXObject
    {
        public enum DrawType { WarmGrip = 0, HoverGrip = 1, HotGrip = 2, DragImageGrip = 3 }
        internal int index = -1;
        public Point3d GripPoint { get; set; }
        public bool GizmosEnabled { get; set; }
        /// <summary>The base call draws the grip as a small circle.</summary>
        public virtual bool ViewportDraw(ViewportDraw worldDraw, ObjectId entityId, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            worldDraw.Geometry.Circle(imageGripPoint ?? GripPoint, gripSizeInPixels / worldDraw.Viewport.PixelsPerUnit, worldDraw.Viewport.ViewDirection);
            return true;
        }
    }

    public class GripDataCollection : List<GripData> { }
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    /// <summary>The base of AutoCAD's spatial and layer filters; the plug-in only names the namespace.</summary>
    public abstract class Filter : DBObject { }
}
