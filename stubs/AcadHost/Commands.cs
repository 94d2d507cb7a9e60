// Part of the host (stand-in for AutoCAD): AutoCAD's own few commands that a user needs around the plug-in, in their
// plain command-line form: LINE, PLINE, CIRCLE, ARC, TEXT, MTEXT, HATCH, CLAYER, -LAYER, ATTDEF, BLOCK, INSERT, ERASE, MOVE,
// COPY, EXPLODE and LIST (and REGEN, REGENALL, which the plug-in sends and which have nothing to do here).
// MOVE, COPY and EXPLODE go through Entity.TransformBy, DeepClone and Explode, so the plug-in's overrules run.
// LIST, ERASE, MOVE and COPY take the pick-first set when there is one (objects picked at the Command: prompt, or set by the plug-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace AcadHost
{
    static class Commands
    {
        static Document Document => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        static Editor Editor => Document.Editor;

        public static void Register(Dictionary<string, Action> commands)
        {
            commands["LINE"] = Line;
            commands["PLINE"] = Pline;
            commands["CIRCLE"] = Circle;
            commands["ARC"] = Arc;
            commands["TEXT"] = Text;
            commands["MTEXT"] = Mtext;
            commands["HATCH"] = Hatch;
            commands["CLAYER"] = Clayer;
            commands["LAYER"] = Layer; // typed -LAYER: the command line's form
            commands["ATTDEF"] = Attdef;
            commands["BLOCK"] = Block;
            commands["INSERT"] = Insert;
            commands["ERASE"] = () => Each(e => e.Erase());
            commands["MOVE"] = Move;
            commands["COPY"] = Copy;
            commands["EXPLODE"] = Explode;
            commands["LIST"] = List;
            commands["REGEN"] = commands["REGENALL"] = () => { }; // there is no display to regenerate
        }

        /// <summary>Adds entities to model space on the current layer, in one transaction.</summary>
        static void Add(params Entity[] entities)
        {
            var db = Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                foreach (var e in entities)
                {
                    e.SetDatabaseDefaults(db);
                    ms.AppendEntity(e);
                    tr.AddNewlyCreatedDBObject(e, true);
                }
                tr.Commit();
            }
        }

        static Point3d? Point(string message)
        {
            var r = Editor.GetPoint(message);
            return r.Status == PromptStatus.OK ? r.Value : (Point3d?)null;
        }

        static void Line()
        {
            var first = Point("\nSpecify first point: ");
            if (first == null) return;
            var points = new List<Point3d> { first.Value };
            var lines = new List<ObjectId>();
            while (true)
            {
                var r = Editor.GetPoint(points.Count > 2 ? "\nSpecify next point or [Close(C)/Undo(U)]: " : "\nSpecify next point or [Undo(U)]: ");
                if (r.Status == PromptStatus.Keyword && r.StringResult == "C") { Add(new Line(points.Last(), points[0])); return; }
                if (r.Status == PromptStatus.Keyword && r.StringResult == "U") { if (points.Count > 1) { Erase(lines.Last()); lines.RemoveAt(lines.Count - 1); points.RemoveAt(points.Count - 1); } continue; }
                if (r.Status != PromptStatus.OK) return;
                var line = new Line(points.Last(), r.Value);
                Add(line);
                lines.Add(line.ObjectId);
                points.Add(r.Value);
            }
        }

        static void Erase(ObjectId id)
        {
            using (var tr = Document.Database.TransactionManager.StartTransaction())
            {
                tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
        }

        static void Pline()
        {
            var first = Point("\nSpecify start point: ");
            if (first == null) return;
            var pl = new Polyline();
            double width = 0; // the width of the segments to come: a vertex holds the start and end width of the segment from it
            pl.AddVertexAt(0, new Point2d(first.Value.X, first.Value.Y), 0, 0, 0);
            while (true)
            {
                var r = Editor.GetPoint(pl.NumberOfVertices > 2 ? "\nSpecify next point or [Close(C)/Width(W)/Undo(U)]: " : "\nSpecify next point or [Width(W)/Undo(U)]: ");
                if (r.Status == PromptStatus.OK) { pl.AddVertexAt(pl.NumberOfVertices, new Point2d(r.Value.X, r.Value.Y), 0, width, width); continue; }
                if (r.Status == PromptStatus.Keyword && r.StringResult == "U") { if (pl.NumberOfVertices > 1) pl.RemoveVertexAt(pl.NumberOfVertices - 1); continue; }
                if (r.Status == PromptStatus.Keyword && r.StringResult == "W")
                {
                    var start = Editor.GetDouble(new PromptDoubleOptions("\nSpecify starting width") { DefaultValue = width });
                    if (start.Status != PromptStatus.OK) return;
                    var end = Editor.GetDouble(new PromptDoubleOptions("\nSpecify ending width") { DefaultValue = start.Value });
                    if (end.Status != PromptStatus.OK) return;
                    int last = pl.NumberOfVertices - 1;
                    var at = pl.GetPoint2dAt(last);
                    pl.RemoveVertexAt(last);
                    pl.AddVertexAt(last, at, 0, start.Value, end.Value);
                    width = end.Value;
                    continue;
                }
                if (r.Status == PromptStatus.Keyword && r.StringResult == "C" && pl.NumberOfVertices > 2) pl.Closed = true;
                else if (r.Status != PromptStatus.None) return;
                if (pl.NumberOfVertices > 1) Add(pl);
                return;
            }
        }

        /// <summary>A radius or diameter: a number, or a point whose distance from the center gives it.</summary>
        static double? Distance(string message, Point3d from)
        {
            var r = Editor.GetPoint(message);
            if (r.Status == PromptStatus.OK) return r.Value.DistanceTo(from);
            if (r.Status == PromptStatus.Keyword && double.TryParse(r.StringResult, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            return null;
        }

        static void Circle()
        {
            var center = Point("\nSpecify center point for circle: ");
            var radius = center.HasValue ? Distance("\nSpecify radius of circle: ", center.Value) : null;
            if (radius > 0) Add(new Circle(center.Value, Vector3d.ZAxis, radius.Value));
        }

        /// <summary>An arc through three points: start, a second point on it, end.</summary>
        static void Arc()
        {
            var a = Point("\nSpecify start point of arc: ");
            var b = a.HasValue ? Point("\nSpecify second point of arc: ") : null;
            var c = b.HasValue ? Point("\nSpecify end point of arc: ") : null;
            if (!c.HasValue) return;
            double ax = a.Value.X, ay = a.Value.Y, bx = b.Value.X, by = b.Value.Y, cx = c.Value.X, cy = c.Value.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            if (Math.Abs(d) < 1e-12) { CommandLine.Write("\nThe three points lie on a line.\n"); return; }
            double ux = ((ax * ax + ay * ay) * (by - cy) + (bx * bx + by * by) * (cy - ay) + (cx * cx + cy * cy) * (ay - by)) / d;
            double uy = ((ax * ax + ay * ay) * (cx - bx) + (bx * bx + by * by) * (ax - cx) + (cx * cx + cy * cy) * (bx - ax)) / d;
            var center = new Point3d(ux, uy, a.Value.Z);
            double start = Math.Atan2(ay - uy, ax - ux), end = Math.Atan2(cy - uy, cx - ux);
            // arcs run counterclockwise: when the three points turn clockwise, the arc runs from the end point to the start
            if (d < 0) { var t = start; start = end; end = t; }
            Add(new Arc(center, a.Value.DistanceTo(center), start, end));
        }

        static void Text()
        {
            var position = Point("\nSpecify start point of text: ");
            if (position == null) return;
            var height = Editor.GetDouble(new PromptDoubleOptions("\nSpecify height") { DefaultValue = 2.5 });
            if (height.Status != PromptStatus.OK) return;
            var rotation = Editor.GetDouble(new PromptDoubleOptions("\nSpecify rotation angle of text") { DefaultValue = 0 });
            if (rotation.Status != PromptStatus.OK) return;
            var text = Editor.GetString(new PromptStringOptions("\nEnter text: ") { AllowSpaces = true });
            if (text.Status != PromptStatus.OK || text.StringResult.Length == 0) return;
            Add(new DBText { Position = position.Value, Height = height.Value, Rotation = rotation.Value * Math.PI / 180, TextString = text.StringResult, TextStyleId = Document.Database.Textstyle });
        }

        /// <summary>Multiline text: two corners of its box (its top left is the text's location), then the text; "\P" breaks a line.</summary>
        static void Mtext()
        {
            var a = Point("\nSpecify first corner: ");
            var b = a.HasValue ? Point("\nSpecify opposite corner: ") : null;
            if (!b.HasValue) return;
            var text = Editor.GetString(new PromptStringOptions("\nMText: ") { AllowSpaces = true });
            if (text.Status != PromptStatus.OK || text.StringResult.Length == 0) return;
            Add(new MText
            {
                Location = new Point3d(Math.Min(a.Value.X, b.Value.X), Math.Max(a.Value.Y, b.Value.Y), a.Value.Z), Width = Math.Abs(b.Value.X - a.Value.X),
                Contents = text.StringResult, TextStyleId = Document.Database.Textstyle
            });
        }

        /// <summary>A hatch of the pattern named, filling the closed polylines and circles selected (each a loop; inner ones are holes).</summary>
        static void Hatch()
        {
            var pattern = Editor.GetString(new PromptStringOptions("\nEnter a pattern name") { DefaultValue = "ANSI31" });
            if (pattern.Status != PromptStatus.OK) return;
            var r = Editor.GetSelection();
            if (r.Status != PromptStatus.OK) return;
            var hatch = new Hatch { PatternName = pattern.StringResult.ToUpperInvariant() };
            foreach (var id in r.Value.GetObjectIds()) hatch.AppendLoop(HatchLoopTypes.Default, new ObjectIdCollection(new[] { id }));
            if (hatch.NumberOfLoops > 0) Add(hatch);
            else CommandLine.Write("\nNo closed boundary selected.\n");
        }

        static void Clayer()
        {
            var db = Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var current = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                var r = Editor.GetString(new PromptStringOptions("\nEnter new value for CLAYER") { DefaultValue = current });
                var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (r.Status != PromptStatus.OK) return;
                if (!layers.Has(r.StringResult)) { CommandLine.Write("\nCannot find layer \"" + r.StringResult + "\".\n"); return; }
                db.Clayer = layers[r.StringResult];
                tr.Commit();
            }
        }

        /// <summary>-LAYER's options M (makes the layer unless it exists, and sets it current) and ? (lists the layers); Enter ends.</summary>
        static void Layer()
        {
            var db = Document.Database;
            while (true)
            {
                var option = Editor.GetString("\nEnter an option [?/Make]: ");
                if (option.Status != PromptStatus.OK || option.StringResult.Length == 0) return;
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                    if (option.StringResult == "?")
                        foreach (ObjectId id in layers)
                        {
                            var l = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                            CommandLine.Write("\n\"" + l.Name + "\"  " + (l.IsOff ? "off" : "on") + "  " + (l.IsFrozen ? "frozen" : "thawed") + "  " + (l.IsLocked ? "locked" : "unlocked") + "  color " + l.Color.ColorIndex + (id == db.Clayer ? "  (current)" : ""));
                        }
                    else if (option.StringResult.ToUpperInvariant().StartsWith("M"))
                    {
                        var name = Editor.GetString(new PromptStringOptions("\nEnter name for new layer (becomes the current layer)") { DefaultValue = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name });
                        if (name.Status != PromptStatus.OK) return;
                        if (!layers.Has(name.StringResult))
                        {
                            var layer = new LayerTableRecord { Name = name.StringResult };
                            layers.UpgradeOpen();
                            layers.Add(layer);
                            tr.AddNewlyCreatedDBObject(layer, true);
                        }
                        db.Clayer = layers[name.StringResult];
                    }
                    else CommandLine.Write("\nInvalid option keyword.");
                    tr.Commit();
                }
            }
        }

        /// <summary>An attribute definition: its tag (also its prompt), default value, start point and height.</summary>
        static void Attdef()
        {
            var tag = Editor.GetString("\nEnter attribute tag name: ");
            if (tag.Status != PromptStatus.OK || tag.StringResult.Length == 0) return;
            var value = Editor.GetString(new PromptStringOptions("\nEnter default attribute value: ") { AllowSpaces = true });
            if (value.Status != PromptStatus.OK) return;
            var position = Point("\nSpecify start point of text: ");
            if (position == null) return;
            var height = Editor.GetDouble(new PromptDoubleOptions("\nSpecify height") { DefaultValue = 2.5 });
            if (height.Status != PromptStatus.OK) return;
            Add(new AttributeDefinition(position.Value, value.StringResult, tag.StringResult.ToUpperInvariant(), tag.StringResult, Document.Database.Textstyle) { Height = height.Value });
        }

        /// <summary>A block definition: its name, base point and objects, which leave model space for the block.</summary>
        static void Block()
        {
            var name = Editor.GetString("\nEnter block name: ");
            if (name.Status != PromptStatus.OK || name.StringResult.Length == 0) return;
            var basePoint = Point("\nSpecify insertion base point: ");
            var r = basePoint.HasValue ? Editor.GetSelection() : null;
            if (r?.Status != PromptStatus.OK) return;
            var db = Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                if (blocks.Has(name.StringResult)) { CommandLine.Write("\nBlock \"" + name.StringResult + "\" already exists.\n"); return; }
                var block = new BlockTableRecord { Name = name.StringResult, Origin = basePoint.Value };
                blocks.Add(block);
                tr.AddNewlyCreatedDBObject(block, true);
                foreach (var id in r.Value.GetObjectIds())
                {
                    var e = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                    var copy = e.DeepClone(block, new IdMapping(), true);
                    if (copy != null) tr.AddNewlyCreatedDBObject(copy, true);
                    e.Erase();
                }
                tr.Commit();
            }
        }

        /// <summary>A block reference: the block's name, the insertion point, then a value for each attribute (Enter keeps the default).</summary>
        static void Insert()
        {
            var name = Editor.GetString("\nEnter block name: ");
            if (name.Status != PromptStatus.OK || name.StringResult.Length == 0) return;
            var blocks = (BlockTable)Document.Database.BlockTableId.GetObject(OpenMode.ForRead);
            if (!blocks.Has(name.StringResult)) { CommandLine.Write("\nBlock \"" + name.StringResult + "\" not found.\n"); return; }
            var position = Point("\nSpecify insertion point: ");
            if (position == null) return;
            var reference = new BlockReference(position.Value, blocks[name.StringResult]);
            foreach (ObjectId id in (BlockTableRecord)reference.BlockTableRecord.GetObject(OpenMode.ForRead))
            {
                if (!(id.GetObject(OpenMode.ForRead) is AttributeDefinition definition)) continue;
                var value = Editor.GetString(new PromptStringOptions("\n" + definition.Prompt + (definition.TextString.Length == 0 ? ": " : "")) { DefaultValue = definition.TextString, AllowSpaces = true });
                if (value.Status != PromptStatus.OK) return;
                var attribute = new AttributeReference();
                attribute.SetAttributeFromBlock(definition, reference.BlockTransform);
                attribute.TextString = value.StringResult;
                reference.AttributeCollection.AppendAttribute(attribute);
            }
            Add(reference);
        }

        /// <summary>The pick-first set when there is one (then cleared, as AutoCAD does), else the objects the user selects.</summary>
        static PromptSelectionResult Selection()
        {
            var implied = Editor.SelectImplied();
            if (implied.Status != PromptStatus.OK) return Editor.GetSelection();
            Editor.SetImpliedSelection(new ObjectId[0]);
            return implied;
        }

        /// <summary>Asks for objects and runs f on each, opened for write, in one transaction.</summary>
        static void Each(Action<Entity> f)
        {
            var r = Selection();
            if (r.Status == PromptStatus.OK) Transform(r.Value.GetObjectIds(), f);
        }

        static Vector3d? Displacement()
        {
            var basePoint = Point("\nSpecify base point: ");
            var to = basePoint.HasValue ? Point("\nSpecify second point: ") : null;
            return to.HasValue ? to.Value - basePoint.Value : (Vector3d?)null;
        }

        static void Move()
        {
            var r = Selection();
            if (r.Status != PromptStatus.OK) return;
            var offset = Displacement();
            if (offset == null) return;
            Transform(r.Value.GetObjectIds(), e => e.TransformBy(Matrix3d.Displacement(offset.Value)));
        }

        static void Transform(ObjectId[] ids, Action<Entity> f)
        {
            using (var tr = Document.Database.TransactionManager.StartTransaction())
            {
                foreach (var id in ids) f((Entity)tr.GetObject(id, OpenMode.ForWrite));
                tr.Commit();
            }
        }

        /// <summary>Copies the objects from a base point to each second point given, until Enter.</summary>
        static void Copy()
        {
            var r = Selection();
            if (r.Status != PromptStatus.OK) return;
            var ids = r.Value.GetObjectIds();
            var basePoint = Point("\nSpecify base point: ");
            if (basePoint == null) return;
            while (true)
            {
                var to = Point("\nSpecify second point: ");
                if (to == null) return;
                var db = Document.Database;
                Transform(ids, e =>
                {
                    var ms = (BlockTableRecord)db.TransactionManager.TopTransaction.GetObject(e.OwnerId, OpenMode.ForWrite);
                    var copy = (Entity)e.DeepClone(ms, new IdMapping(), true);
                    if (copy == null) return;
                    db.TransactionManager.TopTransaction.AddNewlyCreatedDBObject(copy, true);
                    copy.TransformBy(Matrix3d.Displacement(to.Value - basePoint.Value));
                });
            }
        }

        static void Explode()
        {
            var r = Editor.GetSelection();
            if (r.Status != PromptStatus.OK) return;
            var db = Document.Database;
            int failed = 0;
            Transform(r.Value.GetObjectIds(), e =>
            {
                var parts = new DBObjectCollection();
                try { e.Explode(parts); }
                catch (Autodesk.AutoCAD.Runtime.Exception) { failed++; return; }
                var ms = (BlockTableRecord)db.TransactionManager.TopTransaction.GetObject(e.OwnerId, OpenMode.ForWrite);
                foreach (Entity part in parts)
                {
                    ms.AppendEntity(part);
                    db.TransactionManager.TopTransaction.AddNewlyCreatedDBObject(part, true);
                }
                e.Erase();
            });
            if (failed > 0) CommandLine.Write("\n" + failed + " could not be exploded.\n");
        }

        // ---- LIST

        static string N(double v) => Math.Round(v, 4).ToString("0.####", CultureInfo.InvariantCulture);
        static string P(Point3d p) => "(" + N(p.X) + "," + N(p.Y) + "," + N(p.Z) + ")";
        static string Angle(double radians) => N(radians * 180 / Math.PI);

        /// <summary>Prints the entities of the pick-first set, else every entity of model space: handle, type, layer, geometry, text and XData.</summary>
        static void List()
        {
            var db = Document.Database;
            var implied = Editor.SelectImplied();
            Editor.SetImpliedSelection(new ObjectId[0]);
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in implied.Status == PromptStatus.OK ? implied.Value.GetObjectIds() : ms.Cast<ObjectId>())
                {
                    var e = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    CommandLine.Write("\n" + Autodesk.AutoCAD.Runtime.RXClass.GetClass(e.GetType()).DxfName + "  handle " + e.Handle + "  layer \"" + e.Layer + "\"  color " + e.ColorIndex + "\n");
                    foreach (var line in Describe(e)) CommandLine.Write("    " + line + "\n");
                    var xdata = e.XData;
                    if (xdata != null) CommandLine.Write("    xdata " + string.Join(" ", xdata.AsArray().Select(v => "(" + v.TypeCode + " " + (v.Value is Point3d p ? P(p) : v.Value is double d ? N(d) : v.Value) + ")")) + "\n");
                }
                tr.Commit();
            }
        }

        static IEnumerable<string> Describe(Entity e)
        {
            switch (e)
            {
                case Line l:
                    yield return "from " + P(l.StartPoint) + " to " + P(l.EndPoint);
                    yield return "length " + N(l.Length) + "  angle " + Angle(l.Angle);
                    break;
                case Polyline pl:
                    yield return (pl.Closed ? "closed" : "open") + ", " + pl.NumberOfVertices + " vertices" + (pl.Elevation != 0 ? ", elevation " + N(pl.Elevation) : "");
                    for (int i = 0; i < pl.NumberOfVertices; i++)
                    {
                        var v = pl.GetPoint2dAt(i);
                        double bulge = pl.GetBulgeAt(i);
                        yield return "at (" + N(v.X) + "," + N(v.Y) + ")" + (bulge != 0 ? "  bulge " + N(bulge) : "");
                    }
                    if (pl.ConstantWidth != 0) yield return "width " + N(pl.ConstantWidth);
                    yield return "length " + N(pl.Length) + "  area " + N(pl.Area);
                    break;
                case Circle c:
                    yield return "center " + P(c.Center) + "  radius " + N(c.Radius);
                    yield return "circumference " + N(2 * Math.PI * c.Radius) + "  area " + N(c.Area);
                    break;
                case Arc a:
                    yield return "center " + P(a.Center) + "  radius " + N(a.Radius) + "  start angle " + Angle(a.StartAngle) + "  end angle " + Angle(a.EndAngle);
                    yield return "length " + N(a.Length);
                    break;
                case DBText t:
                    yield return (t is AttributeDefinition d ? "tag " + d.Tag + "  default " : "text ") + "\"" + t.TextString + "\"";
                    yield return "position " + P(t.Position) + "  height " + N(t.Height) + "  rotation " + Angle(t.Rotation) + "  width factor " + N(t.WidthFactor);
                    break;
                case MText m:
                    yield return "text \"" + m.Contents + "\"";
                    yield return "location " + P(m.Location) + "  height " + N(m.TextHeight) + "  rotation " + Angle(m.Rotation);
                    break;
                case BlockReference b:
                    yield return "block \"" + b.Name + "\"  position " + P(b.Position) + "  rotation " + Angle(b.Rotation);
                    foreach (ObjectId id in b.AttributeCollection)
                    {
                        var a = (AttributeReference)id.GetObject(OpenMode.ForRead);
                        yield return "attribute " + a.Tag + " \"" + a.TextString + "\"  position " + P(a.Position) + "  height " + N(a.Height);
                    }
                    break;
                case Hatch h:
                    yield return "pattern " + h.PatternName + "  " + h.NumberOfLoops + " loops  area " + N(h.Area);
                    goto default;
                case Body solid:
                    foreach (var operation in solid.Operations) yield return "operation: " + operation;
                    goto default;
                default:
                    var box = e.Bounds;
                    if (box.HasValue) yield return "extents " + P(box.Value.MinPoint) + " to " + P(box.Value.MaxPoint);
                    break;
            }
        }
    }
}
