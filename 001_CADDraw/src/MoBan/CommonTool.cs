// Geometry of the formwork sketch editor (MoBanJianTuForm, MuBanControl, EMuBanShape): the view matrix and
// the point helpers. The geometry is DrawShape's own (002_DrawShape/src/DrawingTools/GEn.cs ShapeGeometry).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DrawingTools;

namespace CADDraw.MoBan
{
    public static class CommonTool
    {
        // Drawing units (mm) per screen pixel at zoom 1.
        public static float E1 = 10f;

        // World to screen.
        public static Matrix m_Matrix = new Matrix(1f / E1, 0f, 0f, 1f / E1, 0f, 0f);

        // A side's length as its label shows it (whole mm).
        public static float pLength(float x1, float y1, float x2, float y2)
        {
            return (float)Math.Round(ShapeGeometry.DistanceF(new PointF(x1, y1), new PointF(x2, y2)));
        }

        // A side label's angle in degrees, turned so that it reads upright.
        public static int GetTextRot(float x1, float y1, float x2, float y2, int sign)
        {
            int angle = ShapeGeometry.AngleOfPointF(new PointF(x2 - x1, y2 - y1));
            if (angle > 90) angle -= 180;
            else if (angle <= -90) angle += 180;
            return angle * sign;
        }

        public static PointF MidPointF(PointF a, PointF b)
        {
            return ShapeGeometry.MidPoint(a, b);
        }

        public static PointF pMid(float x1, float y1, float x2, float y2)
        {
            return ShapeGeometry.MidPoint(new PointF(x1, y1), new PointF(x2, y2));
        }

        public static PointF GetArcCenter(float x1, float y1, float x2, float y2, float bulge)
        {
            return ShapeGeometry.BulgeCenter(x1, y1, x2, y2, bulge);
        }

        public static PointF PtMatrix(Matrix matrix, PointF point)
        {
            return matrix.TransformPointF(point);
        }

        public static Point ToScreenPoint(Matrix matrix, PointF point)
        {
            return ShapeGeometry.ToScreenPoint(matrix, point);
        }

        public static PointF ToWorldPoint(Matrix matrix, Point point)
        {
            return ShapeGeometry.ToWorldPoint(matrix, point);
        }

        public static bool Normalize(ref float x, ref float y)
        {
            return ShapeGeometry.Normalize(ref x, ref y);
        }

        // A drawing-space vector as the screen shows it.
        public static void TransformVector(ref float x, ref float y)
        {
            PointF[] v = { new PointF(x, y) };
            m_Matrix.TransformVectors(v);
            x = v[0].X;
            y = v[0].Y;
        }

        // The enclosed area of a sketch outline, in m².
        public static double Area(List<PolyPoint> pts)
        {
            double sum = 0;
            for (int i = 0, last = pts.Count - 1; i < pts.Count; last = i, i++)
            {
                sum += (double)pts[last].X * pts[i].Y - (double)pts[i].X * pts[last].Y;
            }
            return Math.Abs(sum) / 2 / 1000000;
        }

        // Puts the in-place editor over a side label (DrawShape's ShapeGeometry.FitTextBox, for this sketch's TextMark).
        public static void LayoutTextBox(TextBox txtBox, TextMark mark, Matrix matrix, bool bounds, FontStyle style)
        {
            string text = string.IsNullOrEmpty(txtBox.Text) ? " " : txtBox.Text;
            float scale = matrix.Elements[0];
            txtBox.Font = new Font(txtBox.Font.FontFamily, Math.Max(1f, mark.FontSize * scale), style);
            SizeF size;
            using (Graphics g = txtBox.CreateGraphics())
            using (Font measureFont = new Font(txtBox.Font.FontFamily, mark.FontSize))
            {
                size = g.MeasureString(text.Length >= 3 ? text : "100", measureFont);
            }
            PointF[] centre = { mark.Point };
            matrix.TransformPoints(centre);
            txtBox.Size = new Size((int)(size.Width * scale) + 4, (int)(size.Height * scale) + 4);
            txtBox.Location = new Point((int)centre[0].X - txtBox.Width / 2, (int)centre[0].Y - txtBox.Height / 2);
        }
    }
}
