/*
 * Lets the user resize a group of shapes through a dashed frame drawn around them, and also
 * provides a plain integer rectangle shape. SizeRectShape holds a ShapeSession of source shapes.
 * During a grip drag it keeps scaled clones of them in a preview list. When the drag ends it
 * scales the source shapes themselves. After either step it measures the result and sets its frame
 * around it, with a margin. RectShape keeps two corner points that grow, move or stretch through
 * its grips, and can be loaded from a versioned stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;
using Grand;
using Etable;

namespace DrawShape
{
    // Q SizeRectShape: 尺寸线
    public class SizeRectShape : IShape
    {
        /// <summary>
        /// The shapes being resized. Only the end of a grip drag, or the two-argument MoveShapes,
        /// changes them in place.
        /// </summary>
        ShapeEditing.ShapeSession source;
        internal RectangleF Bounds;    // 尺寸线的矩形
        /// <summary>
        /// Copies shown by Draw, rebuilt on every transform. They are added from the last source
        /// shape to the first, so their order is the reverse of source.
        /// </summary>
        internal List<IShape> transformed;   // 拉伸出来的图素列表

        // 指定外部图素集合构造
        internal SizeRectShape(ShapeEditing.ShapeSession es)
        {
            transformed = new List<IShape>();
            source = es;
            // A zero translation through Transform fills the preview list with untransformed
            // clones and sets Bounds around them before any drag starts.
            MoveShapes(0, 0, DrawingTools.ShapeGeometry.Dpi);
            // Sets bit 2 in the Status of every source shape, without touching its other bits.
            for (int i = es.Count - 1; i >= 0; i--)
            {
                es[i].Status |= 2;
            }
        }

        public SizeRectShape()
        {
            transformed = new List<IShape>();
        }

        public int Status { get; set; }

        /// <summary>
        /// The copy shares the same source session and frame, but its preview list starts empty, so
        /// it draws only the frame until its next transform.
        /// </summary>
        public IShape Clone()
        {
            SizeRectShape nS = new SizeRectShape();
            nS.Bounds = Bounds;
            nS.source = source;
            return nS;
        }

        public void Draw(DrawContext g, object mark, bool isDraw = true, bool drawWZ = true)
        {
            foreach (var shape in transformed)
            {
                shape.Draw(g, "2", true, true);
            }
            // The pen width is the reciprocal of the current zoom; for example, zoom 2 gives a
            // width of 0.5.
            float width = 1.0f / g.Zoom();

            using (Pen pen = new Pen(Brushes.DeepSkyBlue, width))
            {
                pen.DashStyle = DashStyle.Dash;
                pen.DashPattern = new float[] { 3, 5 };
                g.DrawRectF(pen, Bounds);
            }
        }

        /// <summary>
        /// Places grips at the midpoints of the left, right, top and bottom edges, with signs 0 to
        /// 3, which MoveGrip uses to pick the direction.
        /// </summary>
        public void GetGrip(List<Grip> grips)
        {
            PointF center = new PointF(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);
            grips.Add(new Grip(Bounds.X, center.Y, 0));
            grips.Add(new Grip(Bounds.Right, center.Y, 1));
            grips.Add(new Grip(center.X, Bounds.Y, 2));
            grips.Add(new Grip(center.X, Bounds.Bottom, 3));
        }

        public void MoveGrip(Grip g, float x, float y)
        {
            int sign = (int)g.Sign;
            if (sign == 0)		// 向左
            {
                // Resets the grip's vertical tracking so that only horizontal motion counts for a
                // side grip.
                g.LastPoint.Y = g.Location.Y;		// 纵向拖动不考虑
                RectangleF r = RectangleF.FromLTRB(Bounds.X, Bounds.Y, Bounds.Right - x, Bounds.Bottom);
                // Scales about the fixed right edge. With X=100, width 200 and a drag of x=-50,
                // the new width is 250 and the scale is 1.25.
                float scale = r.Width / Bounds.Width;
                // A resulting width below 20 in magnitude is replaced by exactly 20. For example,
                // width 200 dragged by x=190 gives a scale of 0.1.
                if (Math.Abs(r.Width) < 20.0f)
                {
                    scale = 20.0f / Bounds.Width;
                }
                // The offset keeps Right fixed: x' = scale*x + Right - scale*Right. With Right=300
                // and scale 1.25, the offset is -75, so x=100 maps to 50.
                Matrix matrix = new Matrix(scale, 0, 0, 1, Bounds.Right - scale * Bounds.Right, 0);
                TransformShapes(matrix, g.IsEnd);
            }
            else if (sign == 1)		// 向右
            {
                g.LastPoint.Y = g.Location.Y;
                RectangleF r = RectangleF.FromLTRB(Bounds.X, Bounds.Y, Bounds.Right + x, Bounds.Bottom);
                float scale = r.Width / Bounds.Width;
                if (Math.Abs(r.Width) < 20.0f)
                {
                    scale = 20.0f / Bounds.Width;
                }
                // Here the left edge X is the fixed point, so the right grip stretches toward
                // positive x.
                Matrix matrix = new Matrix(scale, 0, 0, 1, Bounds.X - scale * Bounds.X, 0);
                TransformShapes(matrix, g.IsEnd);
            }
            else if (sign == 2)		// 向上
            {
                g.LastPoint.X = g.Location.X;
                RectangleF r = RectangleF.FromLTRB(Bounds.X, Bounds.Y, Bounds.Right, Bounds.Bottom - y);
                float scale = r.Height / Bounds.Height;
                if (Math.Abs(r.Height) < 20.0f)
                {
                    scale = 20.0f / Bounds.Height;
                }
                // Scales vertically about the fixed bottom edge, using the same rule of 20 as the
                // left grip.
                Matrix matrix = new Matrix(1, 0, 0, scale, 0, Bounds.Bottom - scale * Bounds.Bottom);
                TransformShapes(matrix, g.IsEnd);
            }
            else if (sign == 3)		// 向下
            {
                g.LastPoint.X = g.Location.X;
                RectangleF r = RectangleF.FromLTRB(Bounds.X, Bounds.Y, Bounds.Right, Bounds.Bottom + y);
                float scale = r.Height / Bounds.Height;
                if (Math.Abs(r.Height) < 20.0f)
                {
                    scale = 20.0f / Bounds.Height;
                }
                // Scales vertically about the fixed top edge Y.
                Matrix matrix = new Matrix(1, 0, 0, scale, 0, Bounds.Y - scale * Bounds.Y);
                TransformShapes(matrix, g.IsEnd);
            }
        }

        public void Drag(float x, float y, object mark)
        {
        }

        /// <summary>
        /// Moves only the preview: fresh clones of source are translated, and Bounds is recomputed.
        /// The dpiX argument is not read.
        /// </summary>
        public void MoveShapes(float x, float y, float dpiX)
        {
            Matrix matrix = new Matrix();
            matrix.Translate(x, y);
            Transform(matrix);
        }

        /// <summary>
        /// Moves the source shapes themselves in place, leaving the preview list and Bounds as they
        /// were.
        /// </summary>
        public void MoveShapes(float x, float y)
        {
            Matrix matrix = new Matrix();
            matrix.Translate(x, y);
            for (int i = source.Count - 1; i >= 0; i--)
            {
                source[i].Transform(matrix);
            }
        }

        void AdjustRegion(RectangleF r)		// 以尺寸线为中心外拓10%
        {
            // The margin is 10% of the shorter side on every edge. For example, 200x100 gives d=10
            // and becomes 220x120.
            float d = Math.Min(r.Width, r.Height) * 0.1f;
            r.X -= d;
            r.Y -= d;
            r.Width += d * 2;
            r.Height += d * 2;
            Bounds = r;
        }

        void TransformShapes(Matrix m, bool transform)		// 变换尺寸线和其后的图素
        {
            // While the drag is still in progress, only clones are scaled, so source stays as it
            // was until the grip's IsEnd is set.
            if (!transform)
            {
                Transform(m);		// 变换尺寸线
                return;
            }

            // Each shape is drawn into this context only to measure its extent, and Bounds()
            // returns the combined area.
            BoundsMeasurement.BoundsDrawContext g1 = new BoundsMeasurement.BoundsDrawContext(false);		// 计算图素的实际范围用
            transformed.Clear();

            for (int i = source.Count - 1; i >= 0; i--)
            {
                source[i].Transform(m);
                // The clone is taken after the matrix is applied, so the preview matches the new
                // state of the source shape.
                transformed.Add(source[i].Clone());
                source[i].Draw(g1, null, true, true);  // 计算图素的实际范围
            }
            AdjustRegion(g1.Bounds());		// 调整集合大小
        }

        public void Transform(Matrix m)		// 变换尺寸线和拉伸出来的图素
        {
            BoundsMeasurement.BoundsDrawContext g1 = new BoundsMeasurement.BoundsDrawContext(false);		// 计算图素的实际范围用
            transformed.Clear();
            for (int i = source.Count - 1; i >= 0; i--)
            {
                // Cloning before transforming leaves the source shapes untouched, and each call
                // starts again from their current state.
                IShape s = source[i].Clone();
                s.Transform(m);
                transformed.Add(s);
                s.Draw(g1, null, true, true);
            }

            AdjustRegion(g1.Bounds());   // 计算图素的实际范围
        }

    }
    // ------------------------------------------------------------
    // Q RectShape: 矩形
    public class RectShape : IShape
    {
        /// <summary>
        /// The corners are integers, and every movement is rounded to the nearest whole unit.
        /// </summary>
        Point minPt;  // 左上点
        Point maxPt;  // 右下点
        int lineWidth;  // 线宽
        DashStyle lineType;  // 线型

        public Point MinPt
        {
            get { return minPt; }
            set { minPt = value; }
        }

        public Point MaxPt
        {
            get { return maxPt; }
            set { maxPt = value; }
        }

        public int Status { get; set; }

        public DashStyle LineType
        {
            get { return lineType; }
            set { lineType = value; }
        }

        public int LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; }
        }

        /// <summary>
        /// A new rectangle starts with width 2 and solid lines, and both corners at the origin.
        /// </summary>
        public RectShape()
        {
            lineWidth = 2;
            lineType = DashStyle.Solid;
        }

        public RectShape(Point p1)
        {
            lineWidth = 2;
            lineType = DashStyle.Solid;
            minPt = maxPt = p1;
        }

        // 以线段两端点作为矩形点
        public void AddRect(Point p)
        {
            // Widens the box just enough to take in p. For example, min (10,10) and max (20,20)
            // with p=(5,30) become min (5,10) and max (20,30).
            if (minPt.X > p.X) minPt.X = p.X;
            if (minPt.Y > p.Y) minPt.Y = p.Y;
            if (maxPt.X < p.X) maxPt.X = p.X;
            if (maxPt.Y < p.Y) maxPt.Y = p.Y;
        }

        public IShape Clone()
        {
            RectShape rectShape = new RectShape();
            rectShape.minPt = minPt;
            rectShape.maxPt = maxPt;
            rectShape.LineWidth = LineWidth;
            rectShape.LineType = LineType;
            return rectShape;
        }

        /// <summary>
        /// Moves both corners by the same rounded offset, so the size is kept.
        /// </summary>
        public void Drag(float x, float y, object mark)
        {
            minPt.X = minPt.X + (int)Math.Round(x);
            minPt.Y = minPt.Y + (int)Math.Round(y);
            maxPt.X = maxPt.X + (int)Math.Round(x);
            maxPt.Y = maxPt.Y + (int)Math.Round(y);
        }

        public void Draw(DrawContext g, object mark, bool isDraw, bool drawWZ)
        {
            using (Pen pen = new Pen(Color.FromArgb(0, 0, 160), LineWidth))
            {
                // Bit 1 of Status switches the outline from the default dark blue to red.
                if (((Status & 1) == 1)) pen.Color = Color.Red;
                pen.DashStyle = LineType;
                // The size is maxPt minus minPt, so it depends on minPt staying above and to the
                // left of maxPt.
                g.DrawRect(pen, new Rectangle(minPt, new Size(maxPt.X - minPt.X, maxPt.Y - minPt.Y)));
            }
        }

        /// <summary>
        /// Signs 1 to 4 stand for top-left, top-right, bottom-left and bottom-right. MoveGrip reads
        /// them back to choose which coordinates of the corners to change.
        /// </summary>
        public void GetGrip(List<Grip> grips)
        {
            Grip g1 = new Grip(minPt.X, minPt.Y, 1);
            Grip g2 = new Grip(maxPt.X, maxPt.Y, 4);
            Grip g3 = new Grip(maxPt.X, minPt.Y, 2);
            Grip g4 = new Grip(minPt.X, maxPt.Y, 3);
            grips.Add(g1); grips.Add(g2); grips.Add(g3); grips.Add(g4);
        }

        public void MoveGrip(Grip g, float x, float y)
        {
            // The type check comes before the unboxing cast, so a grip whose Sign is not an int
            // leaves the rectangle unchanged.
            if (g.Sign is int && (int)g.Sign == 1) // MinMin
            {
                minPt.X = minPt.X + (int)Math.Round(x);
                minPt.Y = minPt.Y + (int)Math.Round(y);
            }
            else if (g.Sign is int && (int)g.Sign == 2) // MaxMin
            {
                maxPt.X = maxPt.X + (int)Math.Round(x);
                minPt.Y = minPt.Y + (int)Math.Round(y);
            }
            else if (g.Sign is int && (int)g.Sign == 3) // MinMax
            {
                minPt.X = minPt.X + (int)Math.Round(x);
                maxPt.Y = maxPt.Y + (int)Math.Round(y);
            }
            else if (g.Sign is int && (int)g.Sign == 4) // MaxMax
            {
                maxPt.X = maxPt.X + (int)Math.Round(x);
                maxPt.Y = maxPt.Y + (int)Math.Round(y);
            }
        }

        public void Transform(Matrix matrix)
        {
        }

        /// <summary>
        /// Skips header integers that depend on the version, then reads four integers as the two
        /// corners. Version 4 skips four integers, version 5 skips two, and version 3 skips three.
        /// The line width and type keep their defaults, and the method always returns true.
        /// </summary>
        internal bool ReadFromStream(FStream stream, int version)
        {
            if (version > 3) stream.ReadInt32();
            stream.ReadInt32();
            if (version < 5)
            {
                stream.ReadInt32();
                stream.ReadInt32();
            }
            MinPt = new Point(stream.ReadInt32(), stream.ReadInt32());
            MaxPt = new Point(stream.ReadInt32(), stream.ReadInt32());
            return true;
        }
    }
}
