// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.EditorInput.Editor), written from the plug-in's calls.
// Every prompt reads typed answers from the CommandLine: points "x,y[,z]" (or "@dx,dy" from the last point),
// numbers, strings, keywords, "" for Enter and ESC for a cancel. Entity picks and selections work on the
// document's model space (Selection.cs); the screen-only calls (DrawVector, Regen) draw nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public partial class Editor
    {
        ViewTableRecord view;
        Point3d lastPoint;

        internal Editor(Document document) { Document = document; }

        public Document Document { get; }

        public bool IsQuiescent => !CommandLine.InCommand;

        public Matrix3d CurrentUserCoordinateSystem { get; set; } = Matrix3d.Identity;

        public void WriteMessage(string message, params object[] parameter) =>
            CommandLine.Write(parameter == null || parameter.Length == 0 ? message : string.Format(message, parameter));

        /// <summary>Temporary screen vectors are not drawn here (there is no screen).</summary>
        public void DrawVector(Point3d from, Point3d to, int color, bool drawHighlighted) { }

        public void Regen() { }

        /// <summary>The view last set, else one that shows the whole drawing (as ZOOM Extents does).</summary>
        public ViewTableRecord GetCurrentView()
        {
            if (view != null) return new ViewTableRecord { CenterPoint = view.CenterPoint, Width = view.Width, Height = view.Height, Target = view.Target, ViewDirection = view.ViewDirection };
            var ext = ModelSpaceExtents();
            var v = new ViewTableRecord { Width = 420, Height = 297 };
            if (ext.HasValue)
            {
                Point3d a = ext.Value.MinPoint, b = ext.Value.MaxPoint;
                v.CenterPoint = new Point2d((a.X + b.X) / 2, (a.Y + b.Y) / 2);
                v.Width = Math.Max(b.X - a.X, 1e-6);
                v.Height = Math.Max(b.Y - a.Y, 1e-6);
            }
            return v;
        }

        public void SetCurrentView(ViewTableRecord value) =>
            view = new ViewTableRecord { CenterPoint = value.CenterPoint, Width = value.Width, Height = value.Height, Target = value.Target, ViewDirection = value.ViewDirection };

        // ---- answers from the command line

        /// <summary>The keywords a message lists as "[Name(K)/Other(O)]": each answers to its key or its name and gives the key.</summary>
        static List<KeyValuePair<string, string>> Keywords(string message)
        {
            var list = new List<KeyValuePair<string, string>>();
            var m = Regex.Match(message ?? "", @"\[([^\]]*)\]");
            if (!m.Success) return list;
            foreach (var item in m.Groups[1].Value.Split('/'))
            {
                var k = Regex.Match(item.Trim(), @"^(.*?)[\(（]([^\)）]+)[\)）]$");
                if (k.Success) list.Add(new KeyValuePair<string, string>(k.Groups[1].Value.Trim(), k.Groups[2].Value.Trim()));
                else if (item.Trim().Length > 0) list.Add(new KeyValuePair<string, string>(item.Trim(), item.Trim()));
            }
            return list;
        }

        static string MatchKeyword(string answer, List<KeyValuePair<string, string>> keywords)
        {
            foreach (var k in keywords)
                if (string.Equals(answer, k.Value, StringComparison.OrdinalIgnoreCase) || string.Equals(answer, k.Key, StringComparison.OrdinalIgnoreCase))
                    return k.Value;
            return null;
        }

        internal bool TryParsePoint(string text, out Point3d point)
        {
            point = default(Point3d);
            bool relative = text.StartsWith("@");
            var parts = (relative ? text.Substring(1) : text).Split(',');
            if (parts.Length < 2 || parts.Length > 3) return false;
            var v = new double[3];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return false;
            point = relative ? lastPoint + new Vector3d(v[0], v[1], v[2]) : new Point3d(v[0], v[1], v[2]);
            lastPoint = point;
            return true;
        }

        static bool TryParseNumber(string text, out double value) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        /// <summary>Asks for a point: a typed point gives OK, Enter gives the default or None, ESC Cancel, other text a keyword
        /// (one the message lists, or any text when it lists none).</summary>
        internal PromptPointResult AskPoint(string message, Point3d? defaultValue)
        {
            var keywords = Keywords(message);
            while (true)
            {
                CommandLine.Write(message + (defaultValue.HasValue ? " <" + Format(defaultValue.Value) + ">: " : ""));
                string answer = CommandLine.Read(false);
                if (answer == null) return new PromptPointResult(PromptStatus.Cancel, null, default(Point3d));
                if (answer.Length == 0)
                    return defaultValue.HasValue ? new PromptPointResult(PromptStatus.OK, null, defaultValue.Value) : new PromptPointResult(PromptStatus.None, "", default(Point3d));
                if (TryParsePoint(answer, out var p)) return new PromptPointResult(PromptStatus.OK, null, p);
                string keyword = keywords.Count == 0 ? answer : MatchKeyword(answer, keywords);
                if (keyword != null) return new PromptPointResult(PromptStatus.Keyword, keyword, default(Point3d));
                CommandLine.Write("\nPoint or option keyword required.");
            }
        }

        internal static string Format(Point3d p) => string.Format(CultureInfo.InvariantCulture, "{0:0.####},{1:0.####},{2:0.####}", p.X, p.Y, p.Z);

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));

        public PromptPointResult GetPoint(PromptPointOptions options) => AskPoint(options.Message, null);

        public PromptResult GetString(string message) => GetString(new PromptStringOptions(message));

        public PromptResult GetString(PromptStringOptions options)
        {
            bool hasDefault = !string.IsNullOrEmpty(options.DefaultValue);
            CommandLine.Write(options.Message + (hasDefault ? " <" + options.DefaultValue + ">: " : ""));
            string answer = CommandLine.Read(options.AllowSpaces);
            if (answer == null) return new PromptResult(PromptStatus.Cancel, null);
            return new PromptResult(PromptStatus.OK, answer.Length == 0 && hasDefault ? options.DefaultValue : answer);
        }

        public PromptIntegerResult GetInteger(string message) => GetInteger(new PromptIntegerOptions(message));

        public PromptIntegerResult GetInteger(PromptIntegerOptions options)
        {
            var keywords = Keywords(options.Message);
            while (true)
            {
                CommandLine.Write(options.Message + (options.HasDefault ? " <" + options.DefaultValue + ">: " : ""));
                string answer = CommandLine.Read(false);
                if (answer == null) return new PromptIntegerResult(PromptStatus.Cancel, null, 0);
                if (answer.Length == 0)
                    return new PromptIntegerResult(options.HasDefault ? PromptStatus.OK : PromptStatus.None, "", options.DefaultValue);
                if (int.TryParse(answer, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value)) return new PromptIntegerResult(PromptStatus.OK, null, value);
                string keyword = MatchKeyword(answer, keywords);
                if (keyword != null) return new PromptIntegerResult(PromptStatus.Keyword, keyword, 0);
                CommandLine.Write("\nRequires an integer value.");
            }
        }

        public PromptDoubleResult GetDouble(string message) => GetDouble(new PromptDoubleOptions(message));

        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            var keywords = Keywords(options.Message);
            while (true)
            {
                CommandLine.Write(options.Message + (options.HasDefault ? " <" + options.DefaultValue.ToString(CultureInfo.InvariantCulture) + ">: " : ""));
                string answer = CommandLine.Read(false);
                if (answer == null) return new PromptDoubleResult(PromptStatus.Cancel, null, 0);
                if (answer.Length == 0)
                    return new PromptDoubleResult(options.HasDefault ? PromptStatus.OK : PromptStatus.None, "", options.DefaultValue);
                if (TryParseNumber(answer, out double value)) return new PromptDoubleResult(PromptStatus.OK, null, value);
                string keyword = MatchKeyword(answer, keywords);
                if (keyword != null) return new PromptDoubleResult(PromptStatus.Keyword, keyword, 0);
                CommandLine.Write("\nRequires numeric distance or two points.");
            }
        }

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));

        /// <summary>A typed point picks the entity under it; one of a class the options do not allow gives the reject message and asks again.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            var keywords = Keywords(options.Message);
            while (true)
            {
                CommandLine.Write(options.Message);
                string answer = CommandLine.Read(false);
                if (answer == null) return new PromptEntityResult(PromptStatus.Cancel, null, ObjectId.Null, default(Point3d));
                if (answer.Length == 0) return new PromptEntityResult(options.AllowNone ? PromptStatus.None : PromptStatus.Error, "", ObjectId.Null, default(Point3d));
                if (!TryParsePoint(answer, out var p))
                {
                    string keyword = MatchKeyword(answer, keywords);
                    if (keyword != null) return new PromptEntityResult(PromptStatus.Keyword, keyword, ObjectId.Null, default(Point3d));
                    CommandLine.Write("\nInvalid selection.");
                    continue;
                }
                var picked = Pick(p, null);
                if (picked == null) { CommandLine.Write("\nNothing selected."); continue; }
                var type = picked.Value.Value;
                if (options.AllowedClasses.Count > 0 && !options.AllowedClasses.Any(c => c.Value ? c.Key == type : c.Key.IsAssignableFrom(type)))
                {
                    CommandLine.Write(options.RejectMessage ?? "\nObject is not allowed.");
                    continue;
                }
                return new PromptEntityResult(PromptStatus.OK, null, picked.Value.Key, p);
            }
        }

        /// <summary>Runs a jig: its Sampler acquires one typed answer (typing a point is the click that ends a drag in AutoCAD),
        /// WorldDraw draws the result (recorded, not shown), and the answer's status is the drag's.</summary>
        public PromptResult Drag(Jig jig)
        {
            var prompts = new JigPrompts(this);
            var status = jig.RunSampler(prompts);
            var answer = prompts.Last;
            if (status == SamplerStatus.Cancel || answer == null || answer.Status == PromptStatus.Cancel)
                return new PromptResult(PromptStatus.Cancel, null);
            if (jig is DrawJig draw) draw.RunWorldDraw(new WorldDraw());
            return answer;
        }
    }
}
