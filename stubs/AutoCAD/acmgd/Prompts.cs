// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.EditorInput): the prompt options and results that the
// Editor's prompts take and give, the selection set and filter, and the jig bases; written from the plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None, OK, Cancel, Error, Keyword, Modeless, Other }

    [Flags]
    public enum UserInputControls
    {
        Accept3dCoordinates = 1, NoZeroResponseAccepted = 2, NoNegativeResponseAccepted = 4, NullResponseAccepted = 8,
        NoDwgLimitsChecking = 16, AcceptOtherInputString = 32, InitialBlankTerminatesInput = 64
    }

    public enum SamplerStatus { OK, NoChange, Cancel }

    public enum CursorType { NoSpecialCursor }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
    }

    public class PromptCornerOptions : PromptOptions
    {
        public PromptCornerOptions(string message, Point3d basePoint) : base(message) { BasePoint = basePoint; }
        public bool AllowNone { get; set; }
        public Point3d BasePoint { get; set; }
    }

    public class PromptPointOptions : PromptCornerOptions
    {
        public PromptPointOptions(string message) : base(message, Point3d.Origin) { }
        public bool UseBasePoint { get; set; }
    }

    public class PromptEntityOptions : PromptOptions
    {
        internal readonly List<KeyValuePair<Type, bool>> AllowedClasses = new List<KeyValuePair<Type, bool>>();
        internal string RejectMessage;
        public PromptEntityOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public void AddAllowedClass(Type type, bool exactMatch) => AllowedClasses.Add(new KeyValuePair<Type, bool>(type, exactMatch));
        public void SetRejectMessage(string message) { RejectMessage = message; }
    }

    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; }
        public string DefaultValue { get; set; }
    }

    public class PromptIntegerOptions : PromptOptions
    {
        internal bool HasDefault;
        int defaultValue;
        public PromptIntegerOptions(string message) : base(message) { }
        public int DefaultValue { get => defaultValue; set { defaultValue = value; HasDefault = true; } }
    }

    public class PromptDoubleOptions : PromptOptions
    {
        internal bool HasDefault;
        double defaultValue;
        public PromptDoubleOptions(string message) : base(message) { }
        public double DefaultValue { get => defaultValue; set { defaultValue = value; HasDefault = true; } }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public bool SingleOnly { get; set; }
        public bool ForceSubSelections { get; set; }
    }

    /// <summary>As in AutoCAD, StringResult is never null: a cancelled prompt gives "".</summary>
    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult) { Status = status; StringResult = stringResult ?? ""; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string stringResult, Point3d value) : base(status, stringResult) { Value = value; }
        public Point3d Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string stringResult, ObjectId id, Point3d picked) : base(status, stringResult)
        {
            ObjectId = id;
            PickedPoint = picked;
        }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public class PromptIntegerResult : PromptResult
    {
        internal PromptIntegerResult(PromptStatus status, string stringResult, int value) : base(status, stringResult) { Value = value; }
        public int Value { get; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string stringResult, double value) : base(status, stringResult) { Value = value; }
        public double Value { get; }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public class SelectedSubObject
    {
        internal SelectedSubObject(FullSubentityPath path) { FullSubentityPath = path; }
        public FullSubentityPath FullSubentityPath { get; }
    }

    public class SelectedObject
    {
        readonly SelectedSubObject[] subentities;
        internal SelectedObject(ObjectId id, SelectedSubObject[] subentities = null) { ObjectId = id; this.subentities = subentities; }
        public ObjectId ObjectId { get; }
        /// <summary>The sub-entities picked (a solid's face), or null when the whole object was selected.</summary>
        public SelectedSubObject[] GetSubentities() => subentities;
    }

    public class SelectionSet : IEnumerable<SelectedObject>
    {
        readonly List<SelectedObject> items;
        internal SelectionSet(IEnumerable<SelectedObject> items) { this.items = items.ToList(); }
        public static SelectionSet FromObjectIds(ObjectId[] ids) => FromObjectIds(ids, null);
        internal static SelectionSet FromObjectIds(ObjectId[] ids, Dictionary<ObjectId, SelectedSubObject[]> subentities) =>
            new SelectionSet(ids.Select(id => new SelectedObject(id, subentities != null && subentities.TryGetValue(id, out var s) ? s : null)));
        public int Count => items.Count;
        public SelectedObject this[int index] => items[index];
        public ObjectId[] GetObjectIds() => items.Select(o => o.ObjectId).ToArray();
        public IEnumerator<SelectedObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class JigPromptOptions
    {
        public string Message { get; set; }
        public UserInputControls UserInputControls { get; set; }
        public bool AppendKeywordsToMessage { get; set; } = true;
        /// <summary>The prompt; its bracketed options are the keywords that the command line accepts.</summary>
        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords) { Message = messageAndKeywords; }
    }

    public class JigPromptGeometryOptions : JigPromptOptions
    {
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
        public CursorType Cursor { get; set; }
    }

    public class JigPromptPointOptions : JigPromptGeometryOptions
    {
        internal bool HasDefault;
        Point3d defaultValue;
        public JigPromptPointOptions() { }
        public JigPromptPointOptions(string message) { Message = message; }
        public Point3d DefaultValue { get => defaultValue; set { defaultValue = value; HasDefault = true; } }
    }

    /// <summary>What a jig's Sampler asks through: each AcquirePoint reads one typed answer at the command line.</summary>
    public class JigPrompts
    {
        readonly Editor editor;
        internal PromptPointResult Last;
        internal JigPrompts(Editor editor) { this.editor = editor; }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            Last = editor.AskPoint(options.Message, options.HasDefault ? options.DefaultValue : (Point3d?)null);
            return Last;
        }
    }

    public abstract class Jig
    {
        protected abstract SamplerStatus Sampler(JigPrompts prompts);
        internal SamplerStatus RunSampler(JigPrompts prompts) => Sampler(prompts);
    }

    public abstract class DrawJig : Jig
    {
        protected abstract bool WorldDraw(WorldDraw draw);
        internal bool RunWorldDraw(WorldDraw draw) => WorldDraw(draw);
    }

    public class SelectionFilter
    {
        readonly TypedValue[] values;
        /// <summary>A filter made from null lets everything through.</summary>
        public SelectionFilter(TypedValue[] value) { values = value ?? new TypedValue[0]; }
        public TypedValue[] GetFilter() => values;
    }
}
