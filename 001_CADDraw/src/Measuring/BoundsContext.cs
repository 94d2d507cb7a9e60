/*
 * Computes the bounding rectangle of everything drawn through it, without rendering anything. Each
 * draw override turns its primitive into geometry, usually a GraphicsPath, and widens four running
 * extremes. Bounds reads those extremes as a rectangle at the end. Pen widths and colours are
 * ignored, so the result covers the geometry but not the stroke thickness. In the optional mode,
 * text contributes only its vertical extent.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using CADDraw.MoBan;


namespace Measuring
{
    class BoundsContext : DrawContext
    {
        float xmin;
        float ymin;
        float xmax;
        float ymax;
        bool _ComputeAryRectOnly;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoundsContext(bool ComputeAryRectOnly=false)
        {

            // The extremes start inverted so the first included point or rectangle replaces them.
            // If nothing is drawn, Bounds has negative width and height.
            var c = float.MaxValue;
            xmin = ymin = c;
            xmax = ymax = -c;
            _ComputeAryRectOnly = ComputeAryRectOnly;
        }

        public RectangleF Bounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return RectangleF.FromLTRB(xmin, ymin, xmax, ymax);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IncludeRect(RectangleF r)
        {
            // Only grows the box; a rectangle lying fully inside it changes nothing.
            if (this.xmin > r.X) xmin = r.X;
            if (this.ymin > r.Y) ymin = r.Y;
            if (this.xmax < r.Right) xmax = r.Right;
            if (this.ymax < r.Bottom) ymax = r.Bottom;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IncludePoint(PointF p)
        {
            if (this.xmin > p.X) xmin = p.X;
            if (this.ymin > p.Y) ymin = p.Y;
            if (this.xmax < p.X) xmax = p.X;
            if (this.ymax < p.Y) ymax = p.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override float Zoom()
        {
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Smoothing(bool b)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawPath(Pen pen, GraphicsPath gp)
        {
            IncludeRect(gp.GetBounds());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawString(string s, System.Drawing.Font font, Color color, float x, float y, int halign, int angle)
        {
            // The font size is scaled by Dx / 72 before the glyph outlines are built; for example,
            // a 12 pt font becomes 16 units when Dx is 96.
            var scal = Dx / 72f;
            var F = ToStringFormat(halign);
            var p = new GraphicsPath();
            p.AddString(s, font.FontFamily, (int)font.Style, font.Size * scal, new Point(0, 0), F);
            // Translate and Rotate are both prepended, so the text is rotated about its own origin
            // before being moved to (x, y).
            var m = new Matrix();
            m.Translate(x, y);
            m.Rotate(angle);
            var r = p.GetBounds(m);
            // In this mode text can raise or lower the box but never widen it.
            if (_ComputeAryRectOnly)
            {
                if (this.ymin > r.Y) ymin = r.Y;
                if (this.ymax < r.Bottom) ymax = r.Bottom;
            }
            else
            {
                IncludeRect(r);
            }
            m.Dispose();
            F.Dispose();
            p.Dispose();

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawLine(System.Drawing.Pen pen, float x1, float y1, float x2, float y2, int angle = 0)
        {

            // Only the two endpoints count; the angle argument is not applied here.
            IncludePoint(new PointF(x1, y1));
            IncludePoint(new PointF(x2, y2));

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawEllipse(System.Drawing.Pen pen, float left, float top, float w, float h)
        {
            var p =new GraphicsPath();
            p.AddEllipse(left, top, w, h);
            IncludeRect(p.GetBounds());
            p.Dispose();

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void FillEllipse(Brush brush, float left, float top, float w, float h)
        {
            var p = new GraphicsPath();
            p.AddEllipse(left, top, w, h);
            IncludeRect(p.GetBounds());
            p.Dispose();

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawPolygon(System.Drawing.Pen pen, PointF[] pts)
        {

            var p = new GraphicsPath();
            p.AddPolygon(pts);
            IncludeRect(p.GetBounds());
            p.Dispose();

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawRect(System.Drawing.Pen pen, System.Drawing.Rectangle rect)
        {
            var p = new GraphicsPath();
            p.AddRectangle(rect);
            IncludeRect(p.GetBounds());
            p.Dispose();


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SizeF MeasureString(string s, Font f)
        {

            var p = new GraphicsPath();
            var F = (System.Drawing.StringFormat)System.Drawing.StringFormat.GenericDefault.Clone();
            // Unlike DrawString, this uses SizeInPoints without the Dx scaling. It returns the
            // size of the glyph outlines' bounds, not a layout box.
            p.AddString(s, f.FontFamily, (int)f.Style, f.SizeInPoints, new PointF(0, 0), F);
            var r = p.GetBounds();
            p.Dispose();
            F.Dispose();

            return r.Size;

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawArc(Pen pen, System.Drawing.RectangleF rect, float StartAngle, float endAngle)
        {

            var p = new GraphicsPath();
            // AddArc reads its last argument as a sweep angle, so endAngle is used as the sweep
            // from StartAngle.
            p.AddArc(rect, StartAngle, endAngle);
            IncludeRect(p.GetBounds());
            p.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void TransForm(float x, PointF p)
        {

        }

    }
}
