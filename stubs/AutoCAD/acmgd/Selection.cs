// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.EditorInput.Editor): selection, written from the plug-in's calls.
// Selections work on the entities of the document's model space: picks (the nearest entity within the pick box),
// windows (wholly inside), crossing windows and polygons (inside or touching the edge), fences (touching the line),
// all, the implied (pickfirst) and the previous set; each through a SelectionFilter (entity type, layer, colour,
// closed flag, vertex count, layout, XData application and values, with the -4 operators). As in AutoCAD, picks,
// windows and fences pass over objects on layers that are off or frozen (SelectAll and ALL, like ssget "X", take every
// object); a pick on a solid with sub-selections forced gives the face seen from above.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Editor
    {
        ObjectId[] implied = new ObjectId[0];
        ObjectId[] previous = new ObjectId[0];

        /// <summary>Runs f on the entities of model space (not erased), in drawing order, inside a transaction of its own.</summary>
        T WithEntities<T>(Func<List<Entity>, T> f)
        {
            var db = Document.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                var list = new List<Entity>();
                foreach (ObjectId id in ms) if (tr.GetObject(id, OpenMode.ForRead) is Entity e) list.Add(e);
                var result = f(list);
                tr.Commit();
                return result;
            }
        }

        internal Extents3d? ModelSpaceExtents() => WithEntities(list =>
        {
            Extents3d? all = null;
            foreach (var e in list)
            {
                var b = Bounds(e);
                if (!b.HasValue) continue;
                if (all.HasValue) { var x = all.Value; x.AddExtents(b.Value); all = x; }
                else all = b;
            }
            return all;
        });

        static Extents3d? Bounds(Entity e)
        {
            try { return e.Bounds; } catch (System.Exception) { return null; }
        }

        /// <summary>The pick box: half a percent of the drawing's size.</summary>
        double Aperture()
        {
            var ext = ModelSpaceExtents();
            return ext.HasValue ? Math.Max(1e-6, ext.Value.MinPoint.DistanceTo(ext.Value.MaxPoint) / 200) : 1e-6;
        }

        /// <summary>Whether the entity's layer is on and thawed.</summary>
        static bool Shown(Entity e) => !(e.LayerId.obj is LayerTableRecord l) || !l.IsOff && !l.IsFrozen;

        /// <summary>The entity under p (and its type): the nearest curve within the pick box, else an entity whose box holds p.</summary>
        KeyValuePair<ObjectId, Type>? Pick(Point3d p, TypedValue[] filter)
        {
            double aperture = Aperture();
            return WithEntities(list =>
            {
                KeyValuePair<ObjectId, Type>? best = null;
                double bestDistance = double.MaxValue;
                foreach (var e in list)
                {
                    if (filter != null && !Matches(e, filter) || !Shown(e)) continue;
                    var b = Bounds(e);
                    if (!b.HasValue || p.X < b.Value.MinPoint.X - aperture || p.X > b.Value.MaxPoint.X + aperture
                        || p.Y < b.Value.MinPoint.Y - aperture || p.Y > b.Value.MaxPoint.Y + aperture) continue;
                    double d = aperture;
                    if (e is Curve c)
                    {
                        var q = c.GetClosestPointTo(p, false);
                        d = new Point2d(q.X, q.Y).GetDistanceTo(new Point2d(p.X, p.Y));
                        if (d > aperture) continue;
                    }
                    if (d <= bestDistance) { bestDistance = d; best = new KeyValuePair<ObjectId, Type>(e.ObjectId, e.GetType()); }
                }
                return best;
            });
        }

        // ---- point sets and polygons in the XY plane

        static List<Point2d> Flat(IEnumerable<Point3d> points) => points.Select(p => new Point2d(p.X, p.Y)).ToList();

        static bool Inside(List<Point2d> polygon, Point2d p)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
                if ((polygon[i].Y > p.Y) != (polygon[j].Y > p.Y)
                    && p.X < (polygon[j].X - polygon[i].X) * (p.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
                    inside = !inside;
            return inside;
        }

        static bool SegmentsCross(Point2d a, Point2d b, Point2d c, Point2d d)
        {
            double Cross(Point2d o, Point2d p, Point2d q) => (p.X - o.X) * (q.Y - o.Y) - (p.Y - o.Y) * (q.X - o.X);
            double d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            bool On(Point2d o, Point2d p, Point2d q, double cr) => Math.Abs(cr) < 1e-9 && Math.Min(o.X, p.X) - 1e-9 <= q.X && q.X <= Math.Max(o.X, p.X) + 1e-9
                && Math.Min(o.Y, p.Y) - 1e-9 <= q.Y && q.Y <= Math.Max(o.Y, p.Y) + 1e-9;
            return On(c, d, a, d1) || On(c, d, b, d2) || On(a, b, c, d3) || On(a, b, d, d4);
        }

        /// <summary>Whether the entity meets the line through points (closed: back to the first one).</summary>
        static bool Touches(Entity e, List<Point2d> points, bool closed)
        {
            if (e is Curve)
            {
                var path = new Polyline();
                for (int i = 0; i < points.Count; i++) path.AddVertexAt(i, points[i], 0, 0, 0);
                path.Closed = closed;
                var hits = new Point3dCollection();
                e.IntersectWith(path, Intersect.OnBothOperands, hits, IntPtr.Zero, IntPtr.Zero);
                path.Dispose();
                return hits.Count > 0;
            }
            var b = Bounds(e);
            if (!b.HasValue) return false;
            var box = Corners(b.Value);
            int n = closed ? points.Count : points.Count - 1;
            for (int i = 0; i < n; i++)
                for (int k = 0; k < 4; k++)
                    if (SegmentsCross(points[i], points[(i + 1) % points.Count], box[k], box[(k + 1) % 4])) return true;
            return false;
        }

        static List<Point2d> Corners(Extents3d b) => new List<Point2d>
        {
            new Point2d(b.MinPoint.X, b.MinPoint.Y), new Point2d(b.MaxPoint.X, b.MinPoint.Y),
            new Point2d(b.MaxPoint.X, b.MaxPoint.Y), new Point2d(b.MinPoint.X, b.MaxPoint.Y)
        };

        /// <summary>A point of the entity: a curve's start, else the middle of its box.</summary>
        static Point2d? Sample(Entity e)
        {
            if (e is Curve c) { var s = c.StartPoint; return new Point2d(s.X, s.Y); }
            var b = Bounds(e);
            if (!b.HasValue) return null;
            return new Point2d((b.Value.MinPoint.X + b.Value.MaxPoint.X) / 2, (b.Value.MinPoint.Y + b.Value.MaxPoint.Y) / 2);
        }

        /// <summary>Window polygon: the entity lies wholly inside. Crossing: it lies inside or meets the edge.</summary>
        static bool InPolygon(Entity e, List<Point2d> polygon, bool crossing)
        {
            bool touches = Touches(e, polygon, true);
            if (crossing && touches) return true;
            if (!crossing && touches) return false;
            if (e is Curve) { var s = Sample(e); return s.HasValue && Inside(polygon, s.Value); }
            var b = Bounds(e);
            if (!b.HasValue) return false;
            var corners = Corners(b.Value);
            return crossing ? corners.Any(c => Inside(polygon, c)) : corners.All(c => Inside(polygon, c));
        }

        PromptSelectionResult Result(IEnumerable<ObjectId> ids, Dictionary<ObjectId, SelectedSubObject[]> subentities = null)
        {
            var list = ids.Distinct().ToArray();
            if (list.Length == 0) return new PromptSelectionResult(PromptStatus.Error, null);
            previous = list;
            return new PromptSelectionResult(PromptStatus.OK, SelectionSet.FromObjectIds(list, subentities));
        }

        /// <summary>The entities that pass the filter and the test, on layers that are on and thawed; with no test (ALL), every one.</summary>
        List<ObjectId> Select(SelectionFilter filter, Func<Entity, bool> test) =>
            WithEntities(list => list.Where(e => (filter == null || Matches(e, filter.GetFilter())) && (test == null || Shown(e) && test(e))).Select(e => e.ObjectId).ToList());

        /// <summary>The sub-entity of a solid under p in plan: the highest edge within the pick box, else the highest face whose outline holds p (the face seen from above).</summary>
        static SelectedSubObject[] Face(ObjectId id, Point3d p, double aperture)
        {
            if (!(id.obj is Body body)) return null;
            var q = new Point2d(p.X, p.Y);
            SelectedSubObject[] Sub(SubentityType type, int i) => new[] { new SelectedSubObject(new FullSubentityPath(new[] { id }, new SubentityId(type, i + 1))) };
            var edges = body.Edges();
            var onEdge = Enumerable.Range(0, edges.Count).Where(i => new Seg(CurveMath.P2(body.verts[edges[i].Item1]), CurveMath.P2(body.verts[edges[i].Item2]), 0).Closest(q).GetDistanceTo(q) <= aperture)
                .OrderByDescending(i => Math.Max(body.verts[edges[i].Item1].Z, body.verts[edges[i].Item2].Z));
            if (onEdge.Any()) return Sub(SubentityType.Edge, onEdge.First());
            var faces = Enumerable.Range(0, body.faces.Count).Where(i => Inside(Flat(body.Face(i)), q)).OrderByDescending(i => body.Face(i).Max(v => v.Z));
            return faces.Any() ? Sub(SubentityType.Face, faces.First()) : null;
        }

        /// <summary>A point typed at the Command: prompt, as a click there: the object under it joins the pick-first set.</summary>
        internal void PickFirst(Point3d p)
        {
            var hit = Pick(p, null);
            if (hit.HasValue && !implied.Contains(hit.Value.Key)) implied = implied.Concat(new[] { hit.Value.Key }).ToArray();
        }

        static List<Point2d> Rectangle(Point3d a, Point3d b) => new List<Point2d>
        {
            new Point2d(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y)), new Point2d(Math.Max(a.X, b.X), Math.Min(a.Y, b.Y)),
            new Point2d(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y)), new Point2d(Math.Min(a.X, b.X), Math.Max(a.Y, b.Y))
        };

        public PromptSelectionResult SelectAll() => SelectAll(null);
        public PromptSelectionResult SelectAll(SelectionFilter filter) => Result(Select(filter, null));

        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2) => SelectWindow(pt1, pt2, null);
        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2, SelectionFilter filter) =>
            Result(Select(filter, e => InPolygon(e, Rectangle(pt1, pt2), false)));

        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2) => SelectCrossingWindow(pt1, pt2, null);
        public PromptSelectionResult SelectCrossingWindow(Point3d pt1, Point3d pt2, SelectionFilter filter) =>
            Result(Select(filter, e => InPolygon(e, Rectangle(pt1, pt2), true)));

        public PromptSelectionResult SelectWindowPolygon(Point3dCollection polygon) => SelectWindowPolygon(polygon, null);
        public PromptSelectionResult SelectWindowPolygon(Point3dCollection polygon, SelectionFilter filter) =>
            Result(Select(filter, e => InPolygon(e, Flat(polygon.Cast<Point3d>()), false)));

        public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon) => SelectCrossingPolygon(polygon, null);
        public PromptSelectionResult SelectCrossingPolygon(Point3dCollection polygon, SelectionFilter filter) =>
            Result(Select(filter, e => InPolygon(e, Flat(polygon.Cast<Point3d>()), true)));

        public PromptSelectionResult SelectFence(Point3dCollection fence) => SelectFence(fence, null);
        public PromptSelectionResult SelectFence(Point3dCollection fence, SelectionFilter filter) =>
            Result(Select(filter, e => Touches(e, Flat(fence.Cast<Point3d>()), false)));

        public void SetImpliedSelection(ObjectId[] selectedObjects) => implied = selectedObjects ?? new ObjectId[0];

        public PromptSelectionResult SelectImplied() => Result(implied.Where(id => id.IsValid && !id.IsErased));

        public PromptSelectionResult SelectPrevious() => Result(previous.Where(id => id.IsValid && !id.IsErased));

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);
        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);

        /// <summary>Asks for objects: typed points pick (a pick on nothing starts a window: left to right wholly inside,
        /// right to left crossing), "W" or "C" take two corners, "ALL", "P" the previous set; Enter ends, ESC cancels.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            var chosen = new List<ObjectId>();
            var faces = new Dictionary<ObjectId, SelectedSubObject[]>();
            var f = filter?.GetFilter();
            while (true)
            {
                CommandLine.Write(string.IsNullOrEmpty(options.MessageForAdding) ? "\nSelect objects: " : options.MessageForAdding);
                string answer = CommandLine.Read(false);
                if (answer == null) return new PromptSelectionResult(PromptStatus.Cancel, null);
                if (answer.Length == 0) break;
                List<ObjectId> found = null;
                string word = answer.ToUpperInvariant();
                if (word == "ALL") found = Select(filter, null);
                else if (word == "P") found = previous.Where(id => id.IsValid && !id.IsErased).ToList();
                else if (word == "W" || word == "C")
                {
                    var a = AskCorner("\nSpecify first corner: ");
                    var b = a.HasValue ? AskCorner("\nSpecify opposite corner: ") : null;
                    if (!b.HasValue) return new PromptSelectionResult(PromptStatus.Cancel, null);
                    found = Select(filter, e => InPolygon(e, Rectangle(a.Value, b.Value), word == "C"));
                }
                else if (TryParsePoint(answer, out var p))
                {
                    var hit = Pick(p, f);
                    if (hit.HasValue)
                    {
                        found = new List<ObjectId> { hit.Value.Key };
                        var face = options.ForceSubSelections ? Face(hit.Value.Key, p, Aperture()) : null;
                        if (face != null) faces[hit.Value.Key] = face;
                    }
                    else
                    {
                        var b = AskCorner("\nSpecify opposite corner: ");
                        if (!b.HasValue) return new PromptSelectionResult(PromptStatus.Cancel, null);
                        found = Select(filter, e => InPolygon(e, Rectangle(p, b.Value), b.Value.X < p.X));
                    }
                }
                else { CommandLine.Write("\n*Invalid selection*"); continue; }
                int before = chosen.Count;
                chosen.AddRange(found.Where(id => !chosen.Contains(id)));
                CommandLine.Write(string.Format("\n{0} found, {1} total", found.Count, chosen.Count));
                if (options.SingleOnly && chosen.Count > before) break;
            }
            return Result(chosen, faces);
        }

        Point3d? AskCorner(string message)
        {
            while (true)
            {
                CommandLine.Write(message);
                string answer = CommandLine.Read(false);
                if (string.IsNullOrEmpty(answer)) return null;
                if (TryParsePoint(answer, out var p)) return p;
                CommandLine.Write("\nPoint required.");
            }
        }

        // ---- selection filters

        /// <summary>Whether e passes the filter: its groups are anded; -4 groups open and close and/or/xor/not lists
        /// or set the comparison ("=", "!=", "<", ">", "*", ...) of the group that follows.</summary>
        internal static bool Matches(Entity e, TypedValue[] filter)
        {
            int i = 0;
            return Sequence(e, filter, ref i, null).All(x => x);
        }

        static List<bool> Sequence(Entity e, TypedValue[] filter, ref int i, string closer)
        {
            var results = new List<bool>();
            string comparison = null;
            while (i < filter.Length)
            {
                var tv = filter[i++];
                if (tv.TypeCode == -4)
                {
                    string op = (tv.Value as string ?? "").Trim().ToLowerInvariant();
                    if (op.StartsWith("<") && op.Length > 1 && char.IsLetter(op[1]))
                    {
                        var inner = Sequence(e, filter, ref i, op.Substring(1) + ">");
                        switch (op)
                        {
                            case "<and": results.Add(inner.All(x => x)); break;
                            case "<or": results.Add(inner.Any(x => x)); break;
                            case "<xor": results.Add(inner.Count(x => x) == 1); break;
                            case "<not": results.Add(!inner.All(x => x)); break;
                        }
                    }
                    else if (op.EndsWith(">") && op.Length > 1 && char.IsLetter(op[0]))
                    {
                        if (op == closer) return results;
                    }
                    else comparison = op;
                    continue;
                }
                results.Add(Group(e, tv, comparison ?? "="));
                comparison = null;
            }
            return results;
        }

        static bool Group(Entity e, TypedValue tv, string comparison)
        {
            switch (tv.TypeCode)
            {
                case 0: return Text(comparison, RXClass.GetClass(e.GetType()).DxfName, tv.Value);
                case 8: return Text(comparison, e.Layer, tv.Value);
                case 62: return Compare(comparison, e.ColorIndex, tv.Value);
                case 70: return e is Polyline p70 && Compare(comparison, p70.Closed ? 1 : 0, tv.Value);
                case 90: return e is Polyline p90 && Compare(comparison, p90.NumberOfVertices, tv.Value);
                case 410: return Text(comparison, "Model", tv.Value);
                case 1001:
                    var data = e.XData;
                    return data != null && data.AsArray().Any(x => x.TypeCode == 1001 && Text(comparison, x.Value as string, tv.Value));
                default:
                    if (tv.TypeCode < 1000) return false;
                    var values = e.XData;
                    return values != null && values.AsArray().Any(x => x.TypeCode == tv.TypeCode
                        && (x.Value is string s ? Text(comparison, s, tv.Value) : Compare(comparison, x.Value, tv.Value)));
            }
        }

        static bool Text(string comparison, string value, object pattern)
        {
            bool match = Wildcard(pattern as string ?? "").IsMatch(value ?? "");
            return comparison == "!=" || comparison == "/=" || comparison == "<>" ? !match : match;
        }

        static bool Compare(string comparison, object value, object wanted)
        {
            if (value is Point3d p && wanted is Point3d q)
            {
                var ops = comparison.Split(',');
                double[] a = { p.X, p.Y, p.Z }, b = { q.X, q.Y, q.Z };
                for (int k = 0; k < 3; k++) if (!Compare(ops[Math.Min(k, ops.Length - 1)], a[k], b[k])) return false;
                return true;
            }
            double x, y;
            try { x = Convert.ToDouble(value, CultureInfo.InvariantCulture); y = Convert.ToDouble(wanted, CultureInfo.InvariantCulture); }
            catch (System.Exception) { return false; }
            switch (comparison)
            {
                case "*": return true;
                case "!=": case "/=": case "<>": return x != y;
                case "<": return x < y;
                case "<=": return x <= y;
                case ">": return x > y;
                case ">=": return x >= y;
                default: return x == y;
            }
        }

        /// <summary>AutoCAD's wild-card patterns: comma-separated alternatives, * ? # @ . [..] ~ and ` as escape, ignoring case.</summary>
        static Regex Wildcard(string pattern)
        {
            var alternatives = new List<string>();
            var sb = new StringBuilder();
            bool negate = false;
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '`' && i + 1 < pattern.Length) { sb.Append(Regex.Escape(pattern[++i].ToString())); continue; }
                switch (c)
                {
                    case ',': alternatives.Add((negate ? "(?!" + sb + "$).*" : sb.ToString())); sb.Clear(); negate = false; break;
                    case '~' when sb.Length == 0: negate = true; break;
                    case '*': sb.Append(".*"); break;
                    case '?': sb.Append('.'); break;
                    case '#': sb.Append("[0-9]"); break;
                    case '@': sb.Append("[A-Za-z]"); break;
                    case '.': sb.Append("[^A-Za-z0-9]"); break;
                    case '[':
                        int end = pattern.IndexOf(']', i + 1);
                        if (end < 0) { sb.Append(@"\["); break; }
                        string set = pattern.Substring(i + 1, end - i - 1);
                        sb.Append(set.StartsWith("~") ? "[^" + Regex.Escape(set.Substring(1)) + "]" : "[" + Regex.Escape(set) + "]");
                        i = end;
                        break;
                    default: sb.Append(Regex.Escape(c.ToString())); break;
                }
            }
            alternatives.Add(negate ? "(?!" + sb + "$).*" : sb.ToString());
            return new Regex("^(?:" + string.Join("|", alternatives) + ")$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
