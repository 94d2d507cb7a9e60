// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.GraphicsInterface), written from the plug-in's calls.
// Nothing is rendered: a WorldDraw's geometry records what is drawn as plain entities (Drawn), so the host and tests can see it.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>Anything that can draw itself. WorldDraw goes through a DrawableOverrule that applies, else draws the object as it is.</summary>
    public abstract class Drawable : RXObject
    {
        public bool WorldDraw(WorldDraw wd)
        {
            var o = Overrule.Find<DrawableOverrule>(this);
            return o != null ? o.WorldDraw(this, wd) : SubWorldDraw(wd);
        }
        protected internal virtual bool SubWorldDraw(WorldDraw wd)
        {
            if (this is Entity e) wd.Geometry.Draw(e);
            return true;
        }
    }

    public abstract class DrawableOverrule : Overrule
    {
        /// <summary>The base call draws the object as it is.</summary>
        public virtual bool WorldDraw(Drawable drawable, WorldDraw wd) => drawable.SubWorldDraw(wd);
        public virtual void ViewportDraw(Drawable drawable, ViewportDraw vd) { }
    }

    public class Geometry
    {
        /// <summary>What was drawn, in order, as entities outside any drawing.</summary>
        public List<Entity> Drawn { get; } = new List<Entity>();
        public bool Draw(Drawable value) { if (value is Entity e) Drawn.Add((Entity)e.Clone()); return true; }
        public bool WorldLine(Point3d start, Point3d end) { Drawn.Add(new Line(start, end)); return true; }
        public bool Circle(Point3d center, double radius, Vector3d normal) { Drawn.Add(new Circle(center, normal, radius)); return true; }
        public bool Polyline(DatabaseServices.Polyline value, int fromIndex, int segments)
        {
            var p = new DatabaseServices.Polyline();
            for (int i = 0; i <= segments && fromIndex + i < value.NumberOfVertices + (value.Closed ? 1 : 0); i++)
            {
                int k = (fromIndex + i) % value.NumberOfVertices;
                p.AddVertexAt(i, value.GetPoint2dAt(k), i < segments ? value.GetBulgeAt(k) : 0, 0, 0);
            }
            p.Elevation = value.Elevation;
            Drawn.Add(p);
            return true;
        }
        public bool Polyline(Point3dCollection vertices, Vector3d normal, IntPtr subEntityMarker) => Polygon(vertices, false);
        public bool Polygon(Point3dCollection vertices) => Polygon(vertices, true);
        bool Polygon(Point3dCollection vertices, bool closed)
        {
            var p = new DatabaseServices.Polyline();
            for (int i = 0; i < vertices.Count; i++) p.AddVertexAt(i, new Point2d(vertices[i].X, vertices[i].Y), 0, 0, 0);
            p.Closed = closed;
            Drawn.Add(p);
            return true;
        }
        public bool Text(Point3d position, Vector3d normal, Vector3d direction, string message, bool raw, TextStyle textStyle)
        {
            Drawn.Add(new DBText { Position = position, Normal = normal, Rotation = new Vector2d(direction.X, direction.Y).Angle, TextString = message, Height = textStyle?.TextSize ?? 1, WidthFactor = textStyle?.XScale ?? 1 });
            return true;
        }
        public bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message)
        {
            Drawn.Add(new DBText { Position = position, Normal = normal, Rotation = new Vector2d(direction.X, direction.Y).Angle, TextString = message, Height = height, WidthFactor = width });
            return true;
        }
    }
    public class WorldGeometry : Geometry { }
    public class ViewportGeometry : Geometry { }

    public class Viewport
    {
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;
        /// <summary>Pixels per drawing unit at a point, in X and Y (one pixel a unit here).</summary>
        public Point2d GetNumPixelsInUnitSquare(Point3d point) => new Point2d(PixelsPerUnit, PixelsPerUnit);
        public double PixelsPerUnit { get; set; } = 1;
    }

    public enum RegenType { InvalidRegenType = 0, StandardDisplay = 2, HideOrShadeCommand = 3, RenderCommand = 4, ShadedDisplay = 6 }

    public class WorldDraw
    {
        public WorldGeometry Geometry { get; } = new WorldGeometry();
        public RegenType RegenType { get; set; } = RegenType.StandardDisplay;
        public bool RegenAbort => false;
        public bool IsDragging { get; set; }
    }

    public class ViewportDraw
    {
        public ViewportGeometry Geometry { get; } = new ViewportGeometry();
        public Viewport Viewport { get; } = new Viewport();
        public RegenType RegenType { get; set; } = RegenType.StandardDisplay;
    }

    public class FontDescriptor
    {
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily)
        {
            TypeFace = typeFace; Bold = bold; Italic = italic; CharacterSet = characterSet; PitchAndFamily = pitchAndFamily;
        }
        public string TypeFace { get; }
        public bool Bold { get; }
        public bool Italic { get; }
        public int CharacterSet { get; }
        public int PitchAndFamily { get; }
    }

    public class TextStyle : DisposableWrapper
    {
        public double TextSize { get; set; } = 1;
        public double XScale { get; set; } = 1;
        public double ObliquingAngle { get; set; }
        public string FileName { get; set; } = "";
        public string BigFontFileName { get; set; } = "";
        public FontDescriptor Font { get; set; }
        /// <summary>The box the text takes up at this style, from the text's origin (see DBText for the character widths used).</summary>
        public Extents2d ExtentsBox(string text, bool raw, bool inner, WorldDraw wd) =>
            new Extents2d(0, 0, DBText.TextWidth(text, TextSize, XScale), TextSize);
    }
}
