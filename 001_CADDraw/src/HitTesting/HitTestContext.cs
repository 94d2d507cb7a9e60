/*
 * Tests whether drawing calls touch a small screen rectangle. Each primitive is rendered in white
 * onto a black bitmap the size of that rectangle, and the bitmap is then checked for lit pixels.
 * After each draw the bitmap is wiped back to black, so every check sees only the latest
 * primitive. Callers set a mark before each object, draw it and read ConsumeHit. Once a hit is
 * recorded, later draws and marks are ignored until the hit is consumed.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Runtime.CompilerServices;
using CADDraw.MoBan;

namespace HitTesting
{
    class HitTestContext : DrawContext, IDisposable
    {

        Bitmap Bitmap1;
        Graphics GraphicSet;
        Rectangle Rect = new Rectangle();
        /// <summary>
        /// Set by the first primitive that lights any pixel. It blocks later drawing and SetMark
        /// until ConsumeHit clears it.
        /// </summary>
        bool hit = false;
        /// <summary>
        /// Holds the last mark passed to SetMark before the hit, so it identifies the object that
        /// was hit.
        /// </summary>
        public object Mark;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Smoothing(bool b)
        {
            // Any non-zero red counts as drawn, so the partly lit edge pixels from anti-aliasing
            // make hits slightly more generous.
            this.GraphicSet.SmoothingMode = b ? SmoothingMode.AntiAlias : SmoothingMode.Default;
        }

        /// <summary>
        /// Leaves the bitmap and graphics unset; only the matrix-and-rectangle constructor prepares
        /// them for drawing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HitTestContext()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HitTestContext(Matrix matrix, System.Drawing.Rectangle r)
        {
            Bitmap1 = new Bitmap(r.Width, r.Height);
            GraphicSet = Graphics.FromImage(Bitmap1);
            Matrix m1 = new Matrix(1, 0, 0, 1, -r.X, -r.Y);
            Matrix m2 = matrix.Clone();
            // Prepend order applies matrix first and the shift second: a point that matrix maps to
            // (105, 55), with r at (100, 50), lands on bitmap pixel (5, 5).
            m1.Multiply(m2);
            GraphicSet.Clear(Color.Black);
            GraphicSet.Transform = m1;
            Rect = r;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (GraphicSet != null)
            {
                GraphicSet.Dispose();
                GraphicSet = null;
            }
            if (Bitmap1 != null)
            {
                Bitmap1.Dispose();
                Bitmap1 = null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConsumeHit()
        {
            // Reads and resets in one call, so each hit is reported once and the next object
            // starts clean.
            bool p = hit;
            hit = false;
            return p;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool ClearDrawnPixels()
        {
            // Scans every pixel and treats any non-zero red channel as drawn. It repaints those
            // pixels black so the next primitive starts from an empty bitmap, and returns whether
            // any were found.
            bool hasBlack = false;
            for (int x = 0; x < Rect.Width; x++)
            {
                for (int y = 0; y < Rect.Height; y++)
                {
                    Color c = Bitmap1.GetPixel(x, y);
                    if (c.R != 0)
                    {
                        hasBlack = true;
                        Bitmap1.SetPixel(x, y, Color.Black);
                    }
                }
            }
            return hasBlack;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetMark(object mark)
        {
            if (!hit) Mark = mark;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawPath(Pen pen, GraphicsPath gp)
        {
            if (hit) return;

            // The colour is replaced by white to contrast with the black background. The pen width
            // is kept so thick strokes hit over their full width.
            using (Pen p1 = new Pen(Color.White, pen.Width))
            {
                GraphicSet.DrawPath(p1, gp);

            }
            hit = ClearDrawnPixels();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawString(string s, System.Drawing.Font font, Color color, float x, float y, int halign, int angle)
        {
            if (hit) return;

            System.Drawing.StringFormat F = ToStringFormat(halign);
            using (var b = new SolidBrush(Color.White))
            {
                if (angle == 0)
                {
                    GraphicSet.DrawString(s, font, b, x, y, F);
                }
                else
                {
                    // Rotates the text about its own anchor: translate to (x, y), rotate, draw at
                    // the origin, then restore the outer transform.
                    GraphicsState sta = GraphicSet.Save();
                    GraphicSet.TranslateTransform(x, y, MatrixOrder.Prepend);
                    GraphicSet.RotateTransform(angle);
                    GraphicSet.DrawString(s, font, b, 0, 0, F);
                    GraphicSet.Restore(sta);
                }
            }
            F.Dispose();
            hit = ClearDrawnPixels();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawRect(System.Drawing.Pen pen, System.Drawing.Rectangle rect)
        {
            if (hit) return;

            using (Pen p1 = new Pen(Color.White, pen.Width))
            {
                GraphicSet.DrawRectangle(p1, rect);
            }
            hit = ClearDrawnPixels();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawEllipse(System.Drawing.Pen pen, float left, float top, float w, float h)
        {
            if (hit) return;

            using (Pen p1 = new Pen(Color.White, pen.Width))
            {
                GraphicSet.DrawEllipse(p1, left, top, w, h);
            }
            hit = ClearDrawnPixels();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawArc(System.Drawing.Pen pen, System.Drawing.RectangleF rect, float StartAngle, float endAngle)
        {
            if (hit) return;

            using (Pen p1 = new Pen(Color.White, pen.Width))
            {
                GraphicSet.DrawArc(p1, rect, StartAngle, endAngle);
            }
            hit = ClearDrawnPixels();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DrawLine(System.Drawing.Pen pen, float x1, float y1, float x2, float y2, int angle = 0)
        {
            if (hit) return;

            using (Pen p1 = new Pen(Color.White, pen.Width))
            {
                // The rotation is about the current origin, not the line's endpoints, and Restore
                // undoes it.
                GraphicsState sta = GraphicSet.Save();
                GraphicSet.RotateTransform(angle);
                GraphicSet.DrawLine(p1, x1, y1, x2, y2);
                GraphicSet.Restore(sta);
            }
            hit = ClearDrawnPixels();

        }


    }
}
