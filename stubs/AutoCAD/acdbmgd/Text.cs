// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.DatabaseServices), written from the plug-in's calls:
// DBText, MText, block references with their attributes. Fonts are not rendered: a character is taken as 0.7 of the height wide
// (a full-width character as 1), times the width factor, which is what the extents are worked out from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2, TextAlign = 3, TextMid = 4, TextFit = 5 }
    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }
    public enum AttachmentPoint
    {
        TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6, BottomLeft = 7, BottomCenter = 8, BottomRight = 9,
        BaseLeft = 10, BaseCenter = 11, BaseRight = 12, BaseAlign = 13, BottomAlign = 14, MiddleAlign = 15, TopAlign = 16, BaseFit = 17,
        BottomFit = 18, MiddleFit = 19, TopFit = 20, BaseMid = 21, BottomMid = 22, MiddleMid = 23, TopMid = 24,
        BaselineLeft = 10, BaselineCenter = 11, BaselineRight = 12
    }

    public class DBText : Entity
    {
        Point3d position, alignment;
        public DBText() { }
        public Point3d Position { get => position; set { Touch(); position = value; } }
        public Point3d AlignmentPoint { get => alignment; set { Touch(); alignment = value; } }
        public double Height { get; set; } = 2.5;
        public double Rotation { get; set; }
        public double WidthFactor { get; set; } = 1;
        public double Thickness { get; set; }
        public string TextString { get; set; } = "";
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }
        internal bool IsDefaultAlignment => HorizontalMode == TextHorizontalMode.TextLeft && VerticalMode == TextVerticalMode.TextBase;
        ObjectId styleId;
        public ObjectId TextStyleId
        {
            get => styleId.IsNull && (db ?? HostApplicationServices.WorkingDatabase) != null ? (db ?? HostApplicationServices.WorkingDatabase).Textstyle : styleId;
            set => styleId = value;
        }
        public string TextStyleName => (TextStyleId.obj as TextStyleTableRecord)?.Name ?? "Standard";
        internal static double TextWidth(string s, double height, double widthFactor) =>
            (s ?? "").Sum(c => c >= 0x2E80 ? 1.0 : 0.7) * height * widthFactor;
        /// <summary>The lower-left corner of the text box, where the text starts, from the position or alignment point and the modes.</summary>
        internal Point3d Origin
        {
            get
            {
                if (IsDefaultAlignment) return position;
                double w = TextWidth(TextString, Height, WidthFactor), h = Height;
                double dx = HorizontalMode == TextHorizontalMode.TextCenter || HorizontalMode == TextHorizontalMode.TextMid ? -w / 2 : HorizontalMode == TextHorizontalMode.TextRight ? -w : 0;
                double dy = HorizontalMode == TextHorizontalMode.TextMid && VerticalMode == TextVerticalMode.TextBase ? -h / 2
                    : VerticalMode == TextVerticalMode.TextVerticalMid ? -h / 2 : VerticalMode == TextVerticalMode.TextTop ? -h : 0;
                if (HorizontalMode == TextHorizontalMode.TextAlign || HorizontalMode == TextHorizontalMode.TextFit) return position;
                return alignment + Dir * dx + Up * dy;
            }
        }
        Vector3d Dir => new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0);
        Vector3d Up => new Vector3d(-Math.Sin(Rotation), Math.Cos(Rotation), 0);
        internal override IEnumerable<Point3d> ExtentPoints()
        {
            if (string.IsNullOrEmpty(TextString)) yield break;
            var o = Origin; double w = TextWidth(TextString, Height, WidthFactor);
            yield return o; yield return o + Dir * w; yield return o + Up * Height; yield return o + Dir * w + Up * Height;
        }
        internal override IEnumerable<Point3d> GripPoints() { yield return IsDefaultAlignment ? position : alignment; }
        internal override void ApplyTransform(Matrix3d m)
        {
            var dir = m * Dir;
            position = m * position; alignment = m * alignment;
            Height *= m.GetScale(); Normal = (m * Normal).GetNormal();
            Rotation = new Vector2d(dir.X, dir.Y).Angle;
        }
    }

    public class MText : Entity
    {
        public Point3d Location { get; set; }
        public string Contents { get; set; } = "";
        /// <summary>The contents without formatting codes.</summary>
        public string Text => Regex.Replace(Regex.Replace(Contents ?? "", @"\\[A-Za-z][^;\\{}]*;|[{}]", ""), @"\\P", "\n");
        public double TextHeight { get; set; } = 2.5;
        public double Width { get; set; }
        public double Rotation { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
        public ObjectId TextStyleId { get; set; }
        public double LineSpacingFactor { get; set; } = 1;
        string[] Lines => Text.Split('\n');
        public double ActualHeight => TextHeight + (Lines.Length - 1) * TextHeight * 5 / 3 * LineSpacingFactor;
        public double ActualWidth => Lines.Max(l => DBText.TextWidth(l, TextHeight, 1));
        Vector3d Dir => new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0);
        Vector3d Up => new Vector3d(-Math.Sin(Rotation), Math.Cos(Rotation), 0);
        Point3d TopLeft
        {
            get
            {
                int a = (int)Attachment; int col = (a - 1) % 3, row = (a - 1) / 3; double w = Math.Max(ActualWidth, Width), h = ActualHeight;
                return Location - Dir * (w * col / 2) + Up * (h * row / 2);
            }
        }
        internal override IEnumerable<Point3d> ExtentPoints()
        {
            if (Text.Length == 0) yield break;
            var o = TopLeft; double w = ActualWidth, h = ActualHeight;
            yield return o; yield return o + Dir * w; yield return o - Up * h; yield return o + Dir * w - Up * h;
        }
        internal override void ApplyTransform(Matrix3d m)
        {
            var dir = m * Dir; Location = m * Location; TextHeight *= m.GetScale(); Width *= m.GetScale();
            Rotation = new Vector2d(dir.X, dir.Y).Angle;
        }
        /// <summary>One DBText a line, placed from the top left corner down.</summary>
        internal override void RealExplode(DBObjectCollection set)
        {
            var lines = Lines;
            for (int i = 0; i < lines.Length; i++)
                set.Add(WithProps(new DBText { TextString = lines[i], Height = TextHeight, Rotation = Rotation, TextStyleId = TextStyleId, Position = TopLeft - Up * (TextHeight + i * TextHeight * 5 / 3 * LineSpacingFactor) }));
        }
    }

    public class AttributeDefinition : DBText
    {
        public AttributeDefinition() { }
        public AttributeDefinition(Point3d position, string text, string tag, string prompt, ObjectId style)
        {
            Position = position; TextString = text; Tag = tag; Prompt = prompt; if (!style.IsNull) TextStyleId = style;
        }
        public string Tag { get; set; } = "";
        public string Prompt { get; set; } = "";
        public bool Invisible { get; set; }
        public bool Constant { get; set; }
    }

    public class AttributeReference : DBText
    {
        public AttributeReference() { }
        public AttributeReference(Point3d position, string text, string tag, ObjectId style) { Position = position; TextString = text; Tag = tag; if (!style.IsNull) TextStyleId = style; }
        public string Tag { get; set; } = "";
        public bool Invisible { get; set; }
        public void SetAttributeFromBlock(AttributeDefinition definition, Matrix3d blockTransform)
        {
            Tag = definition.Tag; TextString = definition.TextString; Invisible = definition.Invisible;
            Position = definition.Position; AlignmentPoint = definition.AlignmentPoint; Height = definition.Height; Rotation = definition.Rotation;
            WidthFactor = definition.WidthFactor; HorizontalMode = definition.HorizontalMode; VerticalMode = definition.VerticalMode;
            TextStyleId = definition.TextStyleId; Layer = definition.Layer; Color = definition.Color;
            ApplyTransform(blockTransform);
        }
        public void SetAttributeFromBlock(Matrix3d blockTransform) { }
    }

    /// <summary>The attributes of a block reference; enumerates their ids.</summary>
    public class AttributeCollection : IEnumerable
    {
        readonly BlockReference owner;
        internal AttributeCollection(BlockReference owner) { this.owner = owner; }
        public int Count => owner.attributes.Count(a => !a.IsErased);
        public ObjectId this[int index] => owner.attributes.Where(a => !a.IsErased).ElementAt(index).ObjectId;
        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            owner.Touch();
            owner.attributes.Add(attribute);
            return owner.db != null ? owner.db.Add(attribute, owner.ObjectId) : ObjectId.Null;
        }
        public IEnumerator GetEnumerator() => owner.attributes.Where(a => !a.IsErased).Select(a => a.ObjectId).ToList().GetEnumerator();
    }

    /// <summary>An insert of a block definition at a position, rotation and scale.</summary>
    public class BlockReference : Entity
    {
        internal List<AttributeReference> attributes = new List<AttributeReference>();
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }
        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public ObjectId BlockTableRecord { get; set; }
        public string Name => (BlockTableRecord.obj as BlockTableRecord)?.Name ?? "";
        public AttributeCollection AttributeCollection => new AttributeCollection(this);
        public bool IsDynamicBlock => false;
        public ObjectId DynamicBlockTableRecord => BlockTableRecord;
        public void ConvertToStaticBlock() { }
        public void ConvertToStaticBlock(string newBlockName) { }
        public Matrix3d BlockTransform =>
            Matrix3d.Displacement(Position.GetAsVector()) * Matrix3d.Rotation(Rotation, Normal, Point3d.Origin)
            * new Matrix3d(new double[] { ScaleFactors.X, 0, 0, 0, 0, ScaleFactors.Y, 0, 0, 0, 0, ScaleFactors.Z, 0, 0, 0, 0, 1 })
            * Matrix3d.Displacement(-(BlockTableRecord.obj as BlockTableRecord)?.Origin.GetAsVector() ?? new Vector3d());
        IEnumerable<Entity> Definition => (BlockTableRecord.obj as BlockTableRecord)?.entities.OfType<Entity>().Where(e => !e.IsErased) ?? Enumerable.Empty<Entity>();
        internal override void OnAddedToDatabase() { foreach (var a in attributes) if (a.db == null) db.Add(a, ObjectId); }
        internal override void OnCloned() => attributes = attributes.Select(a => (AttributeReference)a.Clone()).ToList();
        internal override IEnumerable<Point3d> ExtentPoints()
        {
            var m = BlockTransform;
            foreach (var e in Definition.Where(d => !(d is AttributeDefinition)))
                foreach (var p in e.ExtentPoints()) yield return m * p;
            foreach (var a in attributes.Where(a => !a.IsErased && !a.Invisible)) foreach (var p in a.ExtentPoints()) yield return p;
            yield return Position;
        }
        internal override IEnumerable<Point3d> GripPoints() { yield return Position; }
        internal override void ApplyTransform(Matrix3d m)
        {
            var dir = m * new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0);
            Position = m * Position; Rotation = new Vector2d(dir.X, dir.Y).Angle;
            double s = m.GetScale(); ScaleFactors = new Scale3d(ScaleFactors.X * s, ScaleFactors.Y * s, ScaleFactors.Z * s);
            foreach (var a in attributes) { a.Touch(); a.RealTransformBy(m); }
        }
        /// <summary>Copies of the definition's entities placed as this reference places them.</summary>
        internal override void RealExplode(DBObjectCollection set)
        {
            var m = BlockTransform;
            foreach (var e in Definition) set.Add(e.GetTransformedCopy(m));
        }
    }
}
