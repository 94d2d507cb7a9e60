/*
 * Sends each draw call straight to a wrapped GDI+ Graphics, so shapes land on the target surface.
 * The only state is that Graphics. The parameterless constructor leaves it null, and nothing here
 * sets it later, so the Graphics overload must be used before any call.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using DrawingTools;

namespace GraphicsBackends
{
	/// <summary> 
	/// 元画像に描画する
	/// </summary>
	internal class GraphicsDrawContext : DrawShape.DrawContext
	{
		private Graphics graphics;
		public GraphicsDrawContext()
		{
			graphics = null;
		}
		public GraphicsDrawContext(Graphics target)
		{
			graphics = null;
			graphics = target;
		}
		public override float Zoom()
		{
			// Elements[0] is the M11 entry of the current transform. This equals the horizontal
			// scale only when no rotation is present.
			return graphics.Transform.Elements[0];
		}
		public override void Smoothing(bool enabled)
		{
			graphics.SmoothingMode = enabled ? System.Drawing.Drawing2D.SmoothingMode.AntiAlias : System.Drawing.Drawing2D.SmoothingMode.Default;
		}
		public override void DrawPath(Pen pen, System.Drawing.Drawing2D.GraphicsPath path)
		{
			graphics.DrawPath(pen, path);
		}
		public override void DrawString(string text, Font font, Color color, float x, float y, int alignment, int angle)
		{
			var sf = ShapeGeometry.ToStringFormat(alignment);
			using (var brush = new System.Drawing.SolidBrush(color))
			{
				if (angle == 0)
					graphics.DrawString(text, font, brush, x, y + 1, sf);
				else
				{
					System.Drawing.Drawing2D.GraphicsState old = graphics.Save();
					// Prepend makes the translation happen in the current space, so the rotation
					// turns the text about (x, y); Restore undoes both steps afterwards.
					graphics.TranslateTransform(x, y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
					graphics.RotateTransform(angle);
					graphics.DrawString(text, font, brush, 0, 1, sf);
					graphics.Restore(old);
				}
			}
			sf.Dispose();

		}
		public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2, int angle = 0)
		{
			System.Drawing.Drawing2D.GraphicsState old = graphics.Save();
			// The rotation is about the current origin, not the line itself; an angle of 0 leaves
			// the line as given.
			graphics.RotateTransform(angle);
			graphics.DrawLine(pen, x1, y1, x2, y2);
			graphics.Restore(old);
		}
		public override void DrawEllipse(Pen pen, float x, float y, float width, float height)
		{
			graphics.DrawEllipse(pen, x, y, width, height);
		}
		public override void FillEllipse(Brush brush, float x, float y, float width, float height)
		{
			graphics.FillEllipse(brush, x, y, width, height);
		}
		public override void DrawPolygon(Pen pen, PointF[] points)
		{
			graphics.DrawPolygon(pen, points);
		}
		public override void FillPolygon(Brush brush, PointF[] points)
		{
			graphics.FillPolygon(brush, points);
		}
		public override void DrawRect(Pen pen, System.Drawing.Rectangle rect)
		{
			graphics.DrawRectangle(pen, rect);
		}
		public override void DrawRectF(Pen pen, System.Drawing.RectangleF rect)
		{
			graphics.DrawRectangles(pen, new System.Drawing.RectangleF[] { rect });
		}

		public override SizeF MeasureString(string text, Font font)
		{
			// An int.MaxValue layout width keeps the text from wrapping while it is measured.
			return graphics.MeasureString(text, font, int.MaxValue);
		}

		public override void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
		{
			graphics.DrawArc(pen, rect, startAngle, sweepAngle);
		}

		public override void TransForm(float angle, PointF center)
		{
			// Graphics.Transform returns a copy, so the rotated matrix must be assigned back. The
			// rotation is not undone and affects every later call.
			System.Drawing.Drawing2D.Matrix m = graphics.Transform;
			m.RotateAt(angle, center);
			graphics.Transform = m;
		}
	}

}
