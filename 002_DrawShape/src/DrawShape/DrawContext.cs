/*
 * Defines a base drawing surface where each operation is a virtual method that does nothing, so a
 * subclass overrides only the calls it supports and the rest are silently ignored. Callers pass
 * pens, brushes, fonts and points from System.Drawing. The base class holds no state, so any
 * required order of calls comes only from a subclass.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrawShape
{
    public abstract class DrawContext
    {
        // 取消前后缀，以后可以派生到opengl
        public virtual float Zoom()
        {
            return 1.0f;
        }

        public virtual void Smoothing(bool smoothing)
        {
        }

        public virtual void SetMark(object mark)
        {
        }

        public virtual void DrawPath(Pen pen, GraphicsPath path)
        {
        }

        public virtual void DrawString(string s, Font font, Color color, float x, float y, int alignment, int angle)
        {
        }

        public virtual void DrawLine(Pen pen, float x1, float y1, float x2, float y2, int angle = 0)
        {
        }

        public virtual void DrawEllipse(Pen pen, float x, float y, float width, float height)
        {
        }

        public virtual void FillEllipse(Brush brush, float x, float y, float width, float height)
        {
        }

        public virtual void DrawPolygon(Pen pen, PointF[] points)
        {
        }

        public virtual void FillPolygon(Brush brush, PointF[] points)
        {
        }

        public virtual SizeF MeasureString(string txt, Font font)
        {
            // Returns an empty size, zero wide and zero high, so layout based on measured text
            // collapses unless a subclass overrides this.
            return new SizeF();
        }

        public virtual void DrawRect(Pen pen, Rectangle rectangle)
        {
        }

        public virtual void DrawRectF(Pen pen, RectangleF rectangle)
        {
        }

        public virtual void DrawArc(Pen pen, RectangleF rectangle, float sa, float ea)
        {
        }

        public virtual void TransForm(float angle, PointF point)
        {
        }
    }
}
