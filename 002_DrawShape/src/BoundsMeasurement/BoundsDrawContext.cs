/*
 * A drawing context that paints nothing and instead grows one bounding box over everything passed
 * to its draw calls. Each draw override turns its arguments into a GraphicsPath or points and
 * merges that extent through IncludeRect or IncludePoint. Bounds() then reads the four accumulated
 * edges, so callers issue all draw calls first and read the result afterwards. When vertical-only
 * mode is on, text extends only the top and bottom edges.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using DrawingTools;

namespace BoundsMeasurement
{
	/// <summary> 
	/// 描画される要素の外接矩形を求める。
	/// </summary>
	internal class BoundsDrawContext : DrawShape.DrawContext
	{
		/// <summary>
		/// Running edges of the union of everything included so far.
		/// </summary>
		private float left;
		private float top;
		private float right;
		private float bottom;
		private bool verticalOnly;
		public bool DebugEnabled;
		public BoundsDrawContext(bool textVerticalOnly = false)
		{
			verticalOnly = false;
			DebugEnabled = false;
			// Starting at the extreme values lets the first included shape replace all four edges;
			// if nothing is ever drawn, Bounds returns an inverted rectangle.
			top = left = float.MaxValue;
			bottom = right = float.MinValue;
			verticalOnly = textVerticalOnly;
		}

		public RectangleF Bounds()
		{
			return RectangleF.FromLTRB(left, top, right, bottom);
		}

		/// <summary>
		/// Widens each edge on its own. For example, bounds (0,0)-(10,10) plus a rect at X 5, Y -2,
		/// size 20x4 gives left 0, top -2, right 25, bottom 10.
		/// </summary>
		private void IncludeRect(System.Drawing.RectangleF rect)
		{
			if (left > rect.X)
				left = rect.X;
			if (right < rect.Right)
				right = rect.Right;
			if (top > rect.Y)
				top = rect.Y;
			if (bottom < rect.Bottom)
				bottom = rect.Bottom;
		}

		private void IncludePoint(System.Drawing.PointF point)
		{
			if (left > point.X)
				left = point.X;
			if (top > point.Y)
				top = point.Y;
			if (right < point.X)
				right = point.X;
			if (bottom < point.Y)
				bottom = point.Y;
		}
		/// <summary>
		/// No transform is applied here, so the zoom is fixed at 1.
		/// </summary>
		public override float Zoom()
		{
			return 1F;
		}
		public override void Smoothing(bool enabled)
		{
		}
		public override void DrawPath(Pen pen, System.Drawing.Drawing2D.GraphicsPath path)
		{
			if (DebugEnabled)
			{
				System.Windows.Forms.MessageBox.Show("DrawPath!");
				System.Windows.Forms.MessageBox.Show("path : (" + path.GetBounds().X.ToString() + "," + path.GetBounds().Y.ToString() + ")-(" + path.GetBounds().Right.ToString() + "," + path.GetBounds().Bottom.ToString() + ")");
			}
			// GetBounds without a pen gives the geometric extent only; the pen width is not added.
			IncludeRect(path.GetBounds());
		}
		public override void DrawString(string text, Font font, Color color, float x, float y, int alignment, int angle)
		{
			// Scale from points to ShapeGeometry.Dpi units, applied to the font size below.
			float sf = ShapeGeometry.Dpi / 72;
			System.Drawing.StringFormat m = ShapeGeometry.ToStringFormat(alignment);
			System.Drawing.Drawing2D.GraphicsPath n = new System.Drawing.Drawing2D.GraphicsPath();
			// The outline is built at the origin so the matrix alone places it.
			n.AddString(text, font.FontFamily, (int)font.Style, font.Size * sf, new System.Drawing.Point(0, 0), m);
			System.Drawing.Drawing2D.Matrix o = new System.Drawing.Drawing2D.Matrix();
			// With the default prepend order, the text is rotated about its anchor first and then
			// moved to (x, y).
			o.Translate(x, y);
			o.Rotate(angle);
			System.Drawing.RectangleF p = n.GetBounds(o);
			// In this mode the text's horizontal extent is ignored, so long labels never widen the
			// box.
			if (verticalOnly)
			{
				if (top > p.Y)
					top = p.Y;
				if (bottom < p.Bottom)
					bottom = p.Bottom;
			}
			else
				IncludeRect(p);
			o.Dispose();
			m.Dispose();
			n.Dispose();
		}
		public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2, int angle = 0)
		{
			// Only the two endpoints are included; the angle and pen width are not applied.
			IncludePoint(new System.Drawing.PointF(x1, y1));
			IncludePoint(new System.Drawing.PointF(x2, y2));
		}
		public override void DrawEllipse(Pen pen, float x, float y, float width, float height)
		{
			System.Drawing.Drawing2D.GraphicsPath h = new System.Drawing.Drawing2D.GraphicsPath();
			h.AddEllipse(x, y, width, height);
			IncludeRect(h.GetBounds());
			h.Dispose();
		}
		public override void FillEllipse(Brush brush, float x, float y, float width, float height)
		{
			System.Drawing.Drawing2D.GraphicsPath h = new System.Drawing.Drawing2D.GraphicsPath();
			h.AddEllipse(x, y, width, height);
			IncludeRect(h.GetBounds());
			h.Dispose();
		}
		public override void DrawPolygon(Pen pen, PointF[] points)
		{
			System.Drawing.Drawing2D.GraphicsPath e = new System.Drawing.Drawing2D.GraphicsPath();
			e.AddPolygon(points);
			IncludeRect(e.GetBounds());
			e.Dispose();
		}
		public override void DrawRect(Pen pen, System.Drawing.Rectangle rect)
		{
			System.Drawing.Drawing2D.GraphicsPath e = new System.Drawing.Drawing2D.GraphicsPath();
			e.AddRectangle(rect);
			IncludeRect(e.GetBounds());
			e.Dispose();
		}

		/// <summary>
		/// Returns the size of the tight outline box at the font's point size; the box's offset
		/// from the origin is dropped.
		/// </summary>
		public override SizeF MeasureString(string text, Font font)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.StringFormat f = (System.Drawing.StringFormat)StringFormat.GenericDefault.Clone();
			path.AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints, new PointF(0, 0), f);
			System.Drawing.RectangleF r = path.GetBounds();
			path.Dispose();
			f.Dispose();
			return r.Size;
		}

		public override void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
		{
			System.Drawing.Drawing2D.GraphicsPath h = new System.Drawing.Drawing2D.GraphicsPath();
			h.AddArc(rect, startAngle, sweepAngle);
			IncludeRect(h.GetBounds());
			h.Dispose();
		}

		/// <summary>
		/// Rotations are ignored, so later shapes are measured in untransformed coordinates.
		/// </summary>
		public override void TransForm(float angle, PointF center)
		{
		}
	}

}
