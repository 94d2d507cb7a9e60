/*
 * Tests which drawn element first touches a rectangular region by drawing each element in white on
 * a black offscreen bitmap the size of that region. After every draw, it scans the bitmap for any
 * pixel with nonzero red, clears those pixels and records a hit. Once hit is set, later draws
 * return at once and SetMark stops updating Mark, so Mark keeps the value set before the first
 * touching element. Callers alternate SetMark and a draw, then read the result with ConsumeHit,
 * which also resets it. Dispose releases the bitmap and its Graphics.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using DrawingTools;

namespace MaskRendering
{
	internal class MaskDrawContext : DrawShape.DrawContext, IDisposable
	{
		private Bitmap bitmap;
		private Graphics graphics;
		/// <summary>
		/// The region in device pixels; its width and height bound the scan.
		/// </summary>
		private Rectangle area;
		/// <summary>
		/// Sticky until ConsumeHit; while set, it blocks both drawing and SetMark.
		/// </summary>
		private bool hit;
		public object Mark;
	public override void Smoothing(bool enabled)
	{
		graphics.SmoothingMode = enabled?System.Drawing.Drawing2D.SmoothingMode.AntiAlias:System.Drawing.Drawing2D.SmoothingMode.Default;
	}
		public MaskDrawContext()
		{
			bitmap = null;
			graphics = null;
			hit = false;
			Mark = null;
		}
		public MaskDrawContext(System.Drawing.Drawing2D.Matrix transform, Rectangle region)
		{
			bitmap = null;
			graphics = null;
			hit = false;
			Mark = null;
			bitmap = new Bitmap(region.Width, region.Height);
			graphics = Graphics.FromImage(bitmap);
			// Shift that moves the region's top-left corner to pixel (0,0).
			System.Drawing.Drawing2D.Matrix offset = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, -region.X, -region.Y);
			System.Drawing.Drawing2D.Matrix copy = transform.Clone();
			// With the default prepend order, the given transform is applied first and the shift
			// second. For example, with region X 100, Y 50, a point mapped to (130,60) lands at
			// pixel (30,10).
			offset.Multiply(copy);
			// A black background means only freshly drawn pixels have a nonzero red channel.
			graphics.Clear(Color.Black);
			graphics.Transform = offset;
			area = region;
		}
		public void Dispose()
		{
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
				bitmap = null;
			}
		}
		public bool ConsumeHit()
		{
			bool result = hit;
			hit = false;
			return result;
		}
		/// <summary>
		/// Checks every pixel, column by column, and resets drawn ones to black so the next element
		/// starts on a blank mask. Anti-aliased edge pixels count too, since any red above 0 is a
		/// hit.
		/// </summary>
		private bool ScanAndClear()
		{
			Color c;
			bool found = false;
			for (int i = 0; i < area.Width; i++)
			{
				for (int j = 0; j < area.Height; j++)
				{
					c = bitmap.GetPixel(i, j);
					if (c.R != 0)
					{
						found = true;
						bitmap.SetPixel(i, j, Color.Black);
					}
				}
			}
			return found;
		}
		public override void SetMark(object mark)
		{
			if (!hit)
				Mark = mark;
		}
		public override void DrawPath(Pen pen, System.Drawing.Drawing2D.GraphicsPath path)
		{
			if (hit)
				return;
			// A white pen of the same width gives the stroke the same coverage it has when drawn
			// normally.
			using (Pen pd = new Pen(Color.White, pen.Width))
			{
				graphics.DrawPath(pd, path);
			}
			hit = ScanAndClear();
		}
		public override void DrawString(string text, Font font, Color color, float x, float y, int alignment, int angle)
		{
			if (hit)
				return;
			System.Drawing.StringFormat sf = ShapeGeometry.ToStringFormat(alignment);
			using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(Color.White))
			{
				if (angle == 0)
					graphics.DrawString(text, font, brush, x, y, sf);
				else
				{
					System.Drawing.Drawing2D.GraphicsState old = graphics.Save();
					graphics.TranslateTransform(x, y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
					graphics.RotateTransform(angle);
					graphics.DrawString(text, font, brush, 0, 0, sf);
					graphics.Restore(old);
				}
			}
			sf.Dispose();
			// The scan still runs and clears the pixels even when the override below cancels the
			// hit.
			hit = ScanAndClear();
			//――文字だけ書き込めないよう特別対応
			if (color == Color.LightGray && Mark is DrawShape.TextMark && (Mark as DrawShape.TextMark).Mark is Tuple<int, int> && ((Mark as DrawShape.TextMark).Mark as Tuple<int, int>).Item1 == 3)
				hit = false;
		}
		public override void DrawRect(Pen pen, Rectangle rect)
		{
			if (hit)
				return;
			using (Pen pd = new Pen(Color.White, pen.Width))
			{
				graphics.DrawRectangle(pd, rect);
			}
			hit = ScanAndClear();
		}
		public override void DrawEllipse(Pen pen, float x, float y, float width, float height)
		{
			if (hit)
				return;
			using (Pen pd = new Pen(Color.White, pen.Width))
			{
				graphics.DrawEllipse(pd, x, y, width, height);
			}
			hit = ScanAndClear();
		}
		public override void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
		{
			if (hit)
				return;
			using (Pen pd = new Pen(Color.White, pen.Width))
			{
				graphics.DrawArc(pd, rect, startAngle, sweepAngle);
			}
			hit = ScanAndClear();
		}
		public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2, int angle = 0)
		{
			if (hit)
				return;
			using (Pen pd = new Pen(Color.White, pen.Width))
			{
				System.Drawing.Drawing2D.GraphicsState old = graphics.Save();
				// As in the on-screen context, the rotation is about the current origin and is
				// undone right after the line is drawn.
				graphics.RotateTransform(angle);
				graphics.DrawLine(pd, x1, y1, x2, y2);
				graphics.Restore(old);
			}
			hit = ScanAndClear();
		}
	}

}
