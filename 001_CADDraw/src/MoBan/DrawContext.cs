// The formwork sketch's drawing surface. It is DrawShape's DrawContext; built on a Graphics it draws through
// DrawShape's Graphics back end, and HitTestContext/BoundsContext derive from it as DrawShape's own do.
using System.Drawing;
using System.Drawing.Drawing2D;
using DrawingTools;
using GraphicsBackends;

namespace CADDraw.MoBan
{
    public class DrawContext : DrawShape.DrawContext
    {
        // The screen's DPI (MuBanControl sets it while painting).
        public static float Dx = 96f;

        private readonly DrawShape.DrawContext target;
        private readonly float zoom;

        public DrawContext()
        {
        }

        public DrawContext(Graphics graphics)
        {
            target = new GraphicsDrawContext(graphics);
        }

        // Draws on the Graphics at the given scale (a sketch painted into a table cell, a bitmap or a printout).
        public DrawContext(Graphics graphics, float zoom) : this(graphics)
        {
            this.zoom = zoom;
            graphics.ScaleTransform(zoom, zoom);
        }

        // A DrawString alignment code as a StringFormat (DrawShape's own conversion).
        protected static StringFormat ToStringFormat(int alignment)
        {
            return ShapeGeometry.ToStringFormat(alignment);
        }

        public override float Zoom() { return zoom != 0 ? zoom : target != null ? target.Zoom() : base.Zoom(); }
        public override void Smoothing(bool smoothing) { target?.Smoothing(smoothing); }
        public override void SetMark(object mark) { target?.SetMark(mark); }
        public override void DrawPath(Pen pen, GraphicsPath path) { target?.DrawPath(pen, path); }
        public override void DrawString(string s, Font font, Color color, float x, float y, int alignment, int angle) { target?.DrawString(s, font, color, x, y, alignment, angle); }
        public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2, int angle = 0) { target?.DrawLine(pen, x1, y1, x2, y2, angle); }
        public override void DrawEllipse(Pen pen, float x, float y, float width, float height) { target?.DrawEllipse(pen, x, y, width, height); }
        public override void FillEllipse(Brush brush, float x, float y, float width, float height) { target?.FillEllipse(brush, x, y, width, height); }
        public override void DrawPolygon(Pen pen, PointF[] points) { target?.DrawPolygon(pen, points); }
        public override void FillPolygon(Brush brush, PointF[] points) { target?.FillPolygon(brush, points); }
        public override SizeF MeasureString(string txt, Font font) { return target != null ? target.MeasureString(txt, font) : base.MeasureString(txt, font); }
        public override void DrawRect(Pen pen, Rectangle rectangle) { target?.DrawRect(pen, rectangle); }
        public override void DrawRectF(Pen pen, RectangleF rectangle) { target?.DrawRectF(pen, rectangle); }
        public override void DrawArc(Pen pen, RectangleF rectangle, float sa, float ea) { target?.DrawArc(pen, rectangle, sa, ea); }
        public override void TransForm(float angle, PointF point) { target?.TransForm(angle, point); }
    }
}
