/*
 * Static helpers for 2D shape drawing: vector and angle arithmetic, world-to-screen conversion
 * through a scale-plus-offset Matrix, hit tests with small pixel tolerances, arc geometry from a
 * bulge angle, dimension-text parsing and unit formatting, text measuring and TextBox placement,
 * and three small arrow shapes appended to a GraphicsPath. BulgeCenter feeds IsOnArcHit and the
 * three Append*Arrow methods, which take the tangent at a curved end from the arc's center.
 * ParseDimension is the single parser behind FormatDimension and FormatDimensionText, which both
 * choose a number layout from the shared SteelDrawing.Unit setting. The static fields are
 * process-wide settings set once in the static constructor, and MeasureFormat is one shared
 * StringFormat that MeasureTextSize reconfigures on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Grand;
using DrawShape;
using System.Text.RegularExpressions;

namespace DrawingTools {
	static class ShapeGeometry {
		internal static float Dpi;
		internal static bool ShowGrid;
		internal static bool AntiAliasText;
		internal static bool ShowHandles;
		/// <summary>
		/// Shared by every MeasureTextSize call, which overwrites its measurable character ranges
		/// each time, so the ranges left on it belong to the last call.
		/// </summary>
		internal static StringFormat MeasureFormat;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ReadString(FStream stream) {

			// The string is stored as an Int32 byte count followed by that many bytes, decoded
			// with Encoding.Default rather than a fixed encoding, so the result depends on the
			// platform's default.
			int size = stream.ReadInt32();

			// A zero count returns an empty string without reading any further bytes.
			if(size == 0)
				return "";

			byte[] data = new byte[size];

			stream.Read(data, size);

			return Encoding.Default.GetString(data);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		static ShapeGeometry() {
			Dpi = 96;
			ShowGrid = false;
			AntiAliasText = true;
			ShowHandles = false;
			// Cloned so that changing the flags below does not alter the shared GenericTypographic
			// instance.
			MeasureFormat = (StringFormat)(StringFormat.GenericTypographic.Clone());

			// Assigning replaces the typographic flags with MeasureTrailingSpaces alone, so
			// trailing spaces count toward measured widths.
			MeasureFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool Normalize(ref float x, ref float y) {
			// Scales (x, y) to unit length in place; for example (3, 4) has length 5 and becomes
			// (0.6, 0.8). A zero vector is left unchanged and false is returned.
			float a = (float)Math.Sqrt(x * x + y * y);
			if(a == 0)
				return false;
			a = 1f / a;
			x = x * a;
			y = y * a;
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int AngleOfPoint(Point point) {
			float x = point.X;
			float y = point.Y;
			// Normalizing does not change the direction Atan2 sees; the angle is converted to
			// degrees and truncated toward zero, so (1, 1) gives 45 and (0, -1) gives -90, within
			// -180..180.
			Normalize(ref x, ref y);
			float theta = (float)Math.Atan2(y, x);
			int degree = (int)((theta / Math.PI) * 180);
			while(Math.Abs(degree) > 180)
				degree -= 180 * (Math.Abs(degree) / degree);
			return degree;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int AngleOfPointF(PointF point) {
			// Same computation as AngleOfPoint, for float coordinates.
			float x = point.X;
			float y = point.Y;
			Normalize(ref x, ref y);
			float theta = (float)Math.Atan2(y, x);
			int degree = (int)((theta / Math.PI) * 180);
			while(Math.Abs(degree) > 180)
				degree -= 180 * (Math.Abs(degree) / degree);
			return degree;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PointF DirectionBetween(PointF from, PointF to) {
			float a = to.X - from.X;
			float b = to.Y - from.Y;
			Normalize(ref a, ref b);
			return new PointF(a, b);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PointF MidPoint(PointF p1, PointF p2) {
			float a = (p2.X - p1.X) / 2;
			float b = (p2.Y - p1.Y) / 2;
			return new PointF(p1.X + a, p1.Y + b);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double NegativeDot(PointF v1, PointF v2) {
			// The dot product negated; for two unit vectors this is minus the cosine of the angle
			// between them.
			double result = v1.X * v2.X + v1.Y * v2.Y;
			return -result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SnapIfClose(int n1, ref int n2) {
			// Snaps only when the values differ by at most 1: n1 = 10 turns n2 = 11 into 10, but
			// leaves n2 = 12 unchanged.
			if(Math.Abs(n1 - n2) < 2)
				n2 = n1;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RectangleF BoundsOf(PointF[] points) {
			// A null or empty array yields an empty rectangle at the origin instead of throwing.
			if(points == null)
				return new RectangleF();
			if(points.Length == 0)
				return new RectangleF();
			float minX = points[0].X;
			float minY = points[0].Y;
			float maxX = points[0].X;
			float maxY = points[0].Y;
			// Single pass that starts from the first point and widens the extremes, so Width and
			// Height are never negative.
			for(int n = 1; n < points.Length; n++) {
				if(minX > points[n].X)
					minX = points[n].X;
				if(minY > points[n].Y)
					minY = points[n].Y;
				if(maxX < points[n].X)
					maxX = points[n].X;
				if(maxY < points[n].Y)
					maxY = points[n].Y;
			}
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PointF TransformPointF(this Matrix matrix, PointF point) {
			// Matrix.TransformPoints works on arrays, so the single point is wrapped, transformed
			// in place and unwrapped.
			PointF[] points = new PointF[] { point };

			matrix.TransformPoints(points);

			return points[0];
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point TransformPoint(this Matrix matrix, Point point) {
			Point[] points = new Point[] { point };

			matrix.TransformPoints(points);

			return points[0];
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PointF BulgeCenter(float x1, float y1, float x2, float y2, float bulge) {
			// Returns the center of the circle through (x1, y1), the arc's apex and (x2, y2). The
			// bulge is an angle in degrees whose tangent scales the apex's offset from the chord.
			// Example: (0,0) to (2,0) with bulge 45 gives sagitta -1, apex offset (1, -1),
			// midpoint of start and apex (0.5, -0.5), and center (1, 0), radius 1. With bulge 0
			// the sagitta is 0 and the divisions below give infinite or NaN coordinates; the arrow
			// methods only call this for a non-zero bulge.
			double alpha = Math.Abs(bulge) / 180d * Math.PI;
			double sagitta = Math.Tan(alpha);

			double dx = (x2 - x1) / 2;
			double dy = (y2 - y1) / 2;

			// Coincident endpoints define no chord, so a fixed point 30 units above the start is
			// returned.
			if(dx == 0 && dy == 0) {
				int offset = 30;
				return new PointF(x1, y1 - offset);
			}

			// The bulge's sign chooses which side of the chord the arc bulges toward.
			if(bulge > 0)
				sagitta = -sagitta;

			// Half-chord rotated a quarter turn and scaled by the sagitta: the apex's offset from
			// the chord midpoint.
			double offset1 = -dy * sagitta;
			double offset2 = dx * sagitta;

			// Halfway between the start and the apex, measured from the start.
			dx = (dx + offset1) / 2;
			dy = (dy + offset2) / 2;

			// Moves perpendicular to the start-to-apex chord, onto its bisector, where the center
			// lies.
			offset1 = dy / sagitta + dx;
			offset2 = -dx / sagitta + dy;

			return new PointF(x1 + (float)offset1, y1 + (float)offset2);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PointF BulgeOffsetPoint(float x1, float y1, float x2, float y2, float bulge) {
					double alpha;
					float sagitta;
					PointF p1,p2,p3;
					// Returns the arc's apex: chord midpoint plus the half-chord rotated a quarter
					// turn and scaled by tan(bulge). (0,0) to (2,0) with bulge 45 gives (1, -1),
					// the same apex BulgeCenter builds.
					alpha = Math.Abs(bulge) / 180d * Math.PI;
					sagitta = (float)Math.Tan(alpha);
					if(bulge > 0) sagitta = -sagitta;
					p1 = new PointF((x2 - x1) / 2, (y2 - y1) / 2);
					p2 = new PointF(-p1.Y * sagitta, p1.X * sagitta);
					p3 = new PointF(p1.X + p2.X, p1.Y + p2.Y);
					return new PointF(x1 + p3.X, y1 + p3.Y);
			}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point ToScreenPoint(Matrix matrix, PointF point) {
			// Only Elements[0] is used as a uniform scale plus the translation; rotation or shear
			// in the matrix is not applied. With scale 2 and offset (10, 5), world (3, 4) maps to
			// pixel (16, 13), fractions truncated.
			float scaleFactor = matrix.Elements[0];

			float x = point.X * scaleFactor + matrix.OffsetX;
			float y = point.Y * scaleFactor + matrix.OffsetY;

			return new Point((int)x, (int)y);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PointF ToWorldPoint(Matrix matrix, Point point) {
			// Inverse of ToScreenPoint: pixel (16, 13) with scale 2 and offset (10, 5) returns
			// world (3, 4).
			float scaleFactor = 1f / matrix.Elements[0];

			float x = (point.X - matrix.OffsetX) * scaleFactor;
			float y = (point.Y - matrix.OffsetY) * scaleFactor;

			return new PointF(x, y);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsInsideExpandedBox(Point p, Point p1, Point p2) {
			// Box spanned by the two points in any order, widened by 5 on each side; comparisons
			// are strict, so with corners (0,0) and (10,10) x must lie in -4..14.
			int maxX = Math.Max(p1.X, p2.X);
			int minX = Math.Min(p1.X, p2.X);
			int maxY = Math.Max(p1.Y, p2.Y);
			int minY = Math.Min(p1.Y, p2.Y);
			maxX += 5;
			minX -= 5;
			maxY += 5;
			minY -= 5;
			if(p.X > minX && p.X < maxX && p.Y > minY && p.Y < maxY)
				return true;
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsOnArcHit(Point center, Point newPosition, int bulge, Point test) {
			// The arc runs from center to newPosition with the given bulge; its circle center
			// comes from BulgeCenter and its radius is the distance back to the first point.
			// Angles are converted from radians to degrees with 57.2957795.
			PointF otherPointOfCircle = BulgeCenter(center.X, center.Y, newPosition.X, newPosition.Y, bulge);

			float centerDx = center.X - otherPointOfCircle.X;
			float centerDy = center.Y - otherPointOfCircle.Y;
			float r = (float)Math.Sqrt(centerDx * centerDx + centerDy * centerDy);
			float angelOfCenter = (float)(Math.Atan2(centerDy, centerDx) * 57.2957795);

			float otherDx = newPosition.X - otherPointOfCircle.X;
			float otherDy = newPosition.Y - otherPointOfCircle.Y;
			float angleOfOtherPoint = (float)(Math.Atan2(otherDy, otherDx) * 57.2957795);

			float testDx = test.X - otherPointOfCircle.X;
			float testDy = test.Y - otherPointOfCircle.Y;
			float angleOfTestPoint = (float)(Math.Atan2(testDy, testDx) * 57.2957795);
			// For bulges of 45 or more the test angle's sign is flipped before the range
			// comparison.
			if(bulge >= 45)
				angleOfTestPoint = -angleOfTestPoint;
			float testRadius = (float)Math.Sqrt(testDx * testDx + testDy * testDy);
			// Endpoint angles are rounded to whole degrees and ordered, and the test angle must
			// fall in [min, max) while its radius lies strictly within 3 units of the arc's
			// radius.
			float max = (float)Math.Max(Math.Round(angelOfCenter), Math.Round(angleOfOtherPoint));
			float min = (float)Math.Min(Math.Round(angelOfCenter), Math.Round(angleOfOtherPoint));
			if(angleOfTestPoint >= min && angleOfTestPoint < max && testRadius > r - 3 && testRadius < r + 3) {
				return true;
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsNear(PointF point1, PointF point2) {
			// The cheap per-axis test rejects most points before the circular test; a difference
			// of (2, 2) gives 8 <= 9 and is near, (3, 1) gives 10 and is not.
			float absX = Math.Abs(point1.X - point2.X);
			float absY = Math.Abs(point1.Y - point2.Y);
			if(absX > 3 || absY > 3)
				return false;
			return (absX * absX + absY * absY) <= 9;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float DistanceInt(Point point1, Point point2) {
int x = point1.X - point2.X;
int y = point1.Y - point2.Y;


			return (float)Math.Sqrt(x * x + y * y);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float DistanceF(PointF point1, PointF point2) {
float x = point1.X - point2.X;
float y = point1.Y - point2.Y;


			return (float)Math.Sqrt(x * x + y * y);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PointF DirectionFromAngle(int degree) {
					// The four quarter angles return exact axis vectors; other angles use trig
					// rounded to two decimals, so 45 gives (0.71, 0.71), slightly off unit length.
					// Only exact matches take the shortcuts: -90 goes through trig and rounds to
					// (0, -1).
					if(degree == 0)
						return new PointF(1, 0);
					if(degree == 90)
						return new PointF(0, 1);
					if(degree == 180)
						return new PointF(-1, 0);
					if(degree == 270)
						return new PointF(0, -1);

					float tmp = (float)Math.Round(Math.Cos(degree * Math.PI / 180), 2);
					float sinValue = (float)Math.Round(Math.Sin(degree * Math.PI / 180), 2);

					return new PointF(tmp, sinValue);
				}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PointF DirectionFromAngleF(float degree) {
					// Same as DirectionFromAngle for a float angle; the shortcuts still need an
					// exact 0, 90, 180 or 270.
					if(degree == 0)
						return new PointF(1, 0);
					if(degree == 90)
						return new PointF(0, 1);
					if(degree == 180)
						return new PointF(-1, 0);
					if(degree == 270)
						return new PointF(0, -1);

					float tmp = (float)Math.Round(Math.Cos(degree * Math.PI / 180), 2);
					float sinValue = (float)Math.Round(Math.Sin(degree * Math.PI / 180), 2);

					return new PointF(tmp, sinValue);
				}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CenterShapes(SteelDrawing shapesGroup) {
			// Bounds start from opposite extremes of ±1000 before ExpandBounds fills them in, and
			// the result is copied into mRect.
			const int HUGE_VALS = 1000;
			int maxX = -1000;
			int maxY = -1000;
			int minX = HUGE_VALS;
			int minY = HUGE_VALS;

			shapesGroup.ExpandBounds(ref minX, ref maxX, ref minY, ref maxY, 0, false);

			shapesGroup.mRect.X = minX;
			shapesGroup.mRect.Y = minY;
			shapesGroup.mRect.Height = maxY - minY;
			shapesGroup.mRect.Width = maxX - minX;
			// The sum is halved in integer arithmetic before the float assignment, so minX 0 and
			// maxX 181 give a center of 90, not 90.5.
			float newCenterX = (minX + maxX) / 2;
			float newCenterY = (minY + maxY) / 2;

			float targetX = 90;
			float targetY = 22.5f;
			const float Tolerance = 2.0f;
			// The group is moved so its center lands at (90, 22.5). The test does not change
			// inside the loop, so either every shape is dragged by the same offset or none is, the
			// latter when both axes are already within 2 units.
			for(int n = 0; n < shapesGroup.Shapes.Count; n++) {
				if(Math.Abs(targetX - newCenterX) > Tolerance || Math.Abs(targetY - newCenterY) > Tolerance)
					shapesGroup.Shapes[n].Drag(targetX - newCenterX, targetY - newCenterY, null);
			}
			shapesGroup.ExpandBounds(ref minX, ref maxX, ref minY, ref maxY, 1, false);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string FormatScaled(int value, int decimalPoint) {
			// Treats the integer as fixed-point with decimalPoint digits after the point, then
			// drops trailing zeros and a bare point. 1500 with 3 becomes "1.500" then "1.5"; 1000
			// with 3 becomes "1"; 5 with 2 is padded to "005" and becomes "0.05".
			string val = value.ToString();
			if(decimalPoint == 0)
				return val;
			StringBuilder sb = new StringBuilder();
			// Pads with leading zeros so at least one digit stays before the inserted point.
			if(val.Length <= decimalPoint)
				sb.Append('0', decimalPoint - val.Length + 1);
			sb.Append(val);
			sb.Insert(sb.Length - decimalPoint, '.');
			int removeIndex = sb.Length;
			// Scans back from the end, marking trailing zeros for removal and stopping at the
			// point, which is then removed with them; index 0 is never examined.
			for(int n = sb.Length - 1; n > 0; n--) {
				if(sb[n] == '.') {
					removeIndex = n;
					break;
				}
				if(sb[n] == '0')
					removeIndex = n;
				else
					break;
			}
			if(removeIndex != sb.Length)
				sb.Remove(removeIndex, sb.Length - removeIndex);
			return sb.ToString();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string FormatDecimal(double value, int decimalPoint) {
			// Builds the digits of value.ToString() with "." removed and appends zeros according
			// to decimalPoint and the unit. 12.5 with decimalPoint 1 gives "125" and then "1250".
			string val = value.ToString();
			if(decimalPoint == 0)
				return val;
			StringBuilder sb = new StringBuilder();
			val = val.Replace(".", "");
			sb.Append(val);

			int firstIndex = 0;
			// Trims part of a run of leading zeros but always leaves the last two characters:
			// "0005" becomes "005".
			for(int i = 0; i < sb.Length - 2; i++) {
				if(sb[i] == '0')
					firstIndex = i;
				else
					break;
			}
			if(firstIndex != 0)
				sb.Remove(0, firstIndex);

			if(decimalPoint == 1) {
				sb.Append('0', decimalPoint);
			} else {
				// For decimalPoint above 1, short digit strings get zeros appended ("125" with 3
				// becomes "1250"); longer ones get one extra zero only in the mcm unit.
				if(val.Length <= decimalPoint)
					sb.Append('0', decimalPoint - val.Length + 1);
				else {
					if(SteelDrawing.Unit == ShapeUnitMode.mcm) {
						sb.Append('0', 1);
					}
				}
			}
			return sb.ToString();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static StringFormat ToStringFormat(int nTextAlign) {
			// Bit 1 centers horizontally and takes precedence over bit 2 (far); neither gives
			// near. Bit 4 centers vertically, bit 8 gives near, neither gives far, so 5 means
			// centered both ways. The caller owns the returned StringFormat.
			StringFormat sf = new StringFormat();
			if((nTextAlign & 1) == 1)
				sf.Alignment = StringAlignment.Center;
			else if((nTextAlign & 2) == 2)
				sf.Alignment = StringAlignment.Far;
			else
				sf.Alignment = StringAlignment.Near;
			if((nTextAlign & 4) == 4)
				sf.LineAlignment = StringAlignment.Center;
			else if((nTextAlign & 8) == 8)
				sf.LineAlignment = StringAlignment.Near;
			else
				sf.LineAlignment = StringAlignment.Far;
			return sf;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static SizeF MeasureTextSize(string str, Graphics g, Font font) {
			// The layout rectangle is wide enough that ordinary single-line text does not wrap,
			// and one character range covers the whole string so the first region's bounds give
			// the text's measured size.
			Rectangle layoutRect = new Rectangle(0, 0, 32768, 1000);
			CharacterRange[] characterRanges = { new CharacterRange(0, str.Length) };
			Region[] stringRegions = new Region[1];
			MeasureFormat.SetMeasurableCharacterRanges(characterRanges);
			stringRegions = g.MeasureCharacterRanges(str, font, layoutRect, MeasureFormat);
			return stringRegions[0].GetBounds(g).Size;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void FitTextBox(TextBox txtBox, TextMark mark, Matrix matrix, bool bounds = true, FontStyle style = FontStyle.Regular) {

			// Empty text becomes a single space so the box still gets a measurable size.
			string text = txtBox.Text;
			if(text == null || text == "")
				text = " ";
			float scale = matrix.Elements[0];
			// The editing font is scaled by the view's zoom, while measuring below uses the
			// unscaled size in world units.
			txtBox.Font = new Font("msgothic", mark.FontSize * scale, style);

			SizeF size;
			float cos, sin;
			using(Graphics g = txtBox.CreateGraphics()) {
				Font measureFont = new Font("msgothic", mark.FontSize);
				// Text shorter than three characters is measured as "100", which gives the box a
				// minimum width.
				if(text.Length >= 3){
					size = g.MeasureString(text, measureFont);
				}else{
					size = g.MeasureString("100", measureFont);
				}
				measureFont.Dispose();
				double radians = mark.Angle * Math.PI / 180;
				cos = (float)Math.Cos(radians);
				sin = (float)Math.Sin(radians);
			}
			PointF point = mark.Point;
			// align
			if((mark.Alignment & 2) == 2) {
				point.X = point.X - cos * size.Width / 2;
				point.Y = point.Y - sin * size.Width / 2;
			} else if((mark.Alignment & 1) != 1) {
				point.X = point.X + cos * size.Width / 2;
				point.Y = point.Y + sin * size.Width / 2;
			}

			// Bit 4 shifts the anchor half a height across the text direction, bit 8 a full
			// height.
			if((mark.Alignment & 4) == 4) {
				point.X = point.X - sin * size.Height / 2;
				point.Y = point.Y + cos * size.Height / 2;
			} else if((mark.Alignment & 8) == 8) {
				point.X = point.X - sin * size.Height;
				point.Y = point.Y + cos * size.Height;
			}

			// Corners of the rotated text rectangle around the adjusted anchor; after transforming
			// them to screen space, the center of their axis-aligned bounds becomes the box
			// center.
			PointF[] corners = new PointF[4];
			corners[0] = new PointF(point.X - cos * size.Width / 2, point.Y - sin * size.Width / 2);
			corners[1] = new PointF(point.X + cos * size.Width / 2, point.Y + sin * size.Width / 2);
			corners[2] = new PointF(corners[1].X + sin * size.Height, corners[1].Y - cos * size.Height);
			corners[3] = new PointF(corners[0].X + sin * size.Height, corners[0].Y - cos * size.Height);

			matrix.TransformPoints(corners);
			RectangleF boundingRectangle = BoundsOf(corners);
			point = new PointF(boundingRectangle.X + boundingRectangle.Width / 2, boundingRectangle.Y + boundingRectangle.Height / 2);

			// The box keeps the unrotated text size scaled by the zoom, not the size of the
			// rotated bounds.
			txtBox.Size = new Size((int)(size.Width * scale), (int)(size.Height * scale));
			txtBox.Location = new Point((int)(point.X - txtBox.Size.Width / 2), (int)point.Y - txtBox.Size.Height / 2);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ParseDimension(string input, ref double a, ref double b, ref string separator) {
			try {
				if(input.IndexOf("*") != -1) {
					a = Double.Parse(input.Split('*')[0]);
					separator = "*";
					if(input.Split('*')[1] != "") {
						b = Double.Parse(input.Split('*')[1]);
					}
				} else if(input.IndexOf("~") != -1) {
					a = Double.Parse(input.Split('~')[0]);
					if(input.Split('~')[1] != "") {
						b = Double.Parse(input.Split('~')[1]);
					}
					separator = "~";
				} else if(Regex.Match(input, "^[+\\-]?\\d*[\\.]?\\d*$").Success) {
					a = Double.Parse(input);
				}
			} catch(Exception e) {
				Console.WriteLine(e.Message);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FormatDimension(string input) {
			string result = "";
			double tmp1 = 0;
			double tmp2 = 0;
			string tmp3 = "";
			ParseDimension(input, ref tmp1, ref tmp2, ref tmp3);
			// Values other than "*" pairs are snapped to the SteelDrawing.intr grid first.
			if(tmp3 != "*") tmp1 = RoundToGrid(tmp1, SteelDrawing.intr);
			if(tmp1 != 0) {
				if(SteelDrawing.Unit == ShapeUnitMode.mcm) {
					// In mcm, values of 1000 or more are read as thousandths (1500 becomes "1.5")
					// and smaller ones as tenths (250 becomes "25.0"); "##0.0###" keeps at least
					// one decimal.
					if(tmp1 >= 1000) {
						result = float.Parse(FormatScaled((int)tmp1, 3)).ToString("##0.0###");
					} else {
						result = float.Parse(FormatScaled((int)tmp1, 1)).ToString("##0.0###");
					}
				} else if(SteelDrawing.Unit == ShapeUnitMode.cm) {
					result = float.Parse(FormatScaled((int)tmp1, 1)).ToString("##0.0###");
				} else {
					result = tmp1.ToString();
				}
			}
			// A zero value contributes nothing; the second value is unit-formatted only after "*",
			// and after any other separator it is appended as it stands.
			if(tmp2 != 0) {
				if(tmp3 == "*") {
					if(SteelDrawing.Unit == ShapeUnitMode.mcm) {
						if(tmp2 >= 1000) {
							result = result + tmp3 + float.Parse(FormatScaled((int)tmp2, 3)).ToString("##0.0###");
						} else {
							result = result + tmp3 + float.Parse(FormatScaled((int)tmp2, 1)).ToString("##0.0###");
						}
					} else if(SteelDrawing.Unit == ShapeUnitMode.cm) {
						result = result + tmp3 + float.Parse(FormatScaled((int)tmp2, 1)).ToString("##0.0###");
					} else {
						result = result + tmp3 + tmp2.ToString();
					}
				} else {
					result = result + tmp3 + tmp2.ToString();
				}
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FormatDimensionText(string textA, string textB) {
			string result = "";
			// An empty first text returns the second one unchanged.
			if(textA == "")
				return textB;
			double tmp1 = 0;
			double tmp2 = 0;
			string tmp3 = "";
			ParseDimension(textB, ref tmp1, ref tmp2, ref tmp3);
			double n1 = 0;
			double n2 = 0;
			string s = "";
			ParseDimension(textA, ref n1, ref n2, ref s);
			// When textA parses to zeros but contains a sign or bracket followed by a space, the
			// literal "Error" is returned.
			if(n1 == 0 && n2 == 0 && Regex.IsMatch(textA, "[-+()[\\]]{1,5}? ")) {
				return "Error";
			}
			// In mm and m units the text is returned as typed; only the mcm and other units
			// reformat it through FormatDecimal.
			if(SteelDrawing.Unit == ShapeUnitMode.mm || SteelDrawing.Unit == ShapeUnitMode.m) {
				result = textA;
			} else {
				if(SteelDrawing.Unit == ShapeUnitMode.mcm) {
					// In mcm, a first value of 1000 or more, or any text containing "m", takes the
					// three-decimal layout.
					if(n1 >= 1000 || textA.Contains("m")) {
						result = FormatDecimal(n1, 3);
					} else {
						result = FormatDecimal(n1, 1);
					}
					if(s == "*") {
						if(n2 >= 1000) {
							result = result + s + FormatDecimal(n2, 3);
						} else {
							result = result + s + FormatDecimal(n2, 1);
						}
					} else if(s == "~") {
						result = result + s + n2.ToString();
					}
				} else {
					result = FormatDecimal(n1, 1);
					if(n2 != 0) {
						if(s == "*") {
							result = result + s + FormatDecimal(n2, 1);
						} else if(s == "~") {
							result = result + s + FormatDecimal(n2, 0);
						}
					}
				}
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AppendTailArrow(GraphicsPath gp, int n, Vertex p1, Vertex p2, bool isStart) {
			Vertex p;
			float dx, dy, length;

			// p is the endpoint moved 4 units along the segment toward p2, coordinates truncated
			// to whole numbers.
			p = p1.Clone();
			//padding
			Vector2d v = new Vector2d((p1.X - p2.X), (p1.Y - p2.Y)).Normal();
			p.X = (int)(p.X - v.X * 4.0);
			p.Y = (int)(p.Y - v.Y * 4.0);

			// A straight end uses the segment direction, pointing out through the endpoint. A
			// curved end takes the tangent by rotating the radius from the arc center a quarter
			// turn, flipped for a negative bulge.
			if(isStart && p.Bulge == 0 || !isStart && p2.Bulge == 0) {
				dx = p.X - p2.X;
				dy = p.Y - p2.Y;
			} else {
				//中心算出
				if(isStart) {
					PointF center = BulgeCenter(p.X, p.Y, p2.X, p2.Y, p.Bulge);
					dy = -(p.X - center.X);
					dx = p.Y - center.Y;
					if(p.Bulge < 0) {
						dx = -dx;
						dy = -dy;
					}
				} else {
					PointF center = BulgeCenter(p2.X, p2.Y, p.X, p.Y, p2.Bulge);
					dy = p.X - center.X;
					dx = -(p.Y - center.Y);
					if(p2.Bulge < 0) {
						dx = -dx;
						dy = -dy;
					}
				}
			}

			length = (float)Math.Sqrt(dx * dx + dy * dy);
			// Coincident points leave no direction, so nothing is added to the path.
			if(length < 1)
				return;
			dx /= length;
			dy /= length;

			const float consSize = 12.0f;
			// A negative n and the end side each flip the hook to the opposite side of the line.
			int sign = 1;
			if(n < 0) {
				sign = -sign;
			}
			if(!isStart) {
				sign = -sign;
			}
			float baseX = -dy * sign;
			float baseY = dx * sign;

			// The hook is a 12-unit stroke perpendicular to the line plus a quarter arc of radius
			// 4 centered 4 units to the side of p.
			PointF cCenter = new PointF(baseX * 4 + p.X, baseY * 4 + p.Y);
			PointF cStart = new PointF(baseX * consSize / 2 + dx * 4 + p.X,
							   baseY * consSize / 2 + dy * 4 + p.Y);
			PointF cEnd = new PointF(baseX * consSize + dx * 4 + p.X,
							 baseY * consSize + dy * 4 + p.Y);

			// At the start the stroke is added before the arc, at the end after it, so the figures
			// follow the drawing order of the line.
			if(isStart) {
				float angleStart = (float)(Math.Atan2(dy, dx) * 57.2957795);

				gp.AddLine(cEnd.X, cEnd.Y, cStart.X, cStart.Y);
				gp.AddArc(new RectangleF(cCenter.X - 4, cCenter.Y - 4, 8, 8), angleStart, -90 * sign);
			} else {
				float angleStart = (float)(Math.Atan2(-baseY, -baseX) * 57.2957795);
				gp.AddArc(new RectangleF(cCenter.X - 4, cCenter.Y - 4, 8, 8), angleStart, 90 * sign);
				gp.AddLine(cStart.X, cStart.Y, cEnd.X, cEnd.Y);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AppendHeadArrow(GraphicsPath gp, int n, Vertex p1, Vertex p2, bool isStart) {
			Vertex p = p1.Clone();
			Vector2d v = new Vector2d((p1.X - p2.X), (p1.Y - p2.Y)).Normal();
			p.X = (int)(p.X - v.X * 4.0);
			p.Y = (int)(p.Y - v.Y * 4.0);
			float dx, dy, length;

			// Same endpoint and tangent setup as AppendTailArrow, but the direction points inward
			// from the endpoint toward p2.
			if(isStart && p.Bulge == 0 || !isStart && p2.Bulge == 0) {
				dx = p2.X - p.X;
				dy = p2.Y - p.Y;
			} else {
				//中心算出
				if(isStart) {
					PointF center = BulgeCenter(p.X, p.Y, p2.X, p2.Y, p.Bulge);
					dy = p.X - center.X;
					dx = -(p.Y - center.Y);
					if(p.Bulge < 0) {
						dx = -dx;
						dy = -dy;
					}
				} else {
					PointF center = BulgeCenter(p2.X, p2.Y, p.X, p.Y, p2.Bulge);
					dy = -(p.X - center.X);
					dx = p.Y - center.Y;
					if(p2.Bulge < 0) {
						dx = -dx;
						dy = -dy;
					}
				}
			}

			length = (float)Math.Sqrt(dx * dx + dy * dy);
			if(length < 1)
				return;
			dx /= length;
			dy /= length;
			int sign = 1;
			if(n < 0)
				sign = -sign;
			if(!isStart)
				sign = -sign;
			// center1 sits 4 units to the side of p; base is the direction rotated 135 degrees,
			// giving cCenter on that radius-4 circle, and cEnd lies 8 units further, perpendicular
			// to base.
			PointF center1 = new PointF(dy * 4 * sign + p.X, -dx * 4 * sign + p.Y);
			float cosi = (float)Math.Cos(-135.0 / 180.0 * Math.PI * sign);
			float sini = (float)Math.Sin(-135.0 / 180.0 * Math.PI * sign);
			float baseX = dx * cosi - dy * sini;
			float baseY = dx * sini + dy * cosi;

			PointF cCenter = new PointF(baseX * 4 + center1.X, baseY * 4 + center1.Y);
			PointF cEnd = new PointF(-baseY * 8 * sign + cCenter.X, baseX * 8 * sign + cCenter.Y);

			// The shape is a 135-degree arc around center1 joined to an 8-unit stroke, in reverse
			// order at the end side.
			if(isStart) {
				gp.AddLine(cEnd.X, cEnd.Y, cCenter.X, cCenter.Y);
				float angleStart = (float)(Math.Atan2(baseY, baseX) * 57.2957795);
				gp.AddArc(new RectangleF(center1.X - 4, center1.Y - 4, 8, 8), angleStart, -135 * sign);
			} else {
				float angleStart = (float)(Math.Atan2(p.Y - center1.Y, p.X - center1.X) * 57.2957795);
				gp.AddArc(new RectangleF(center1.X - 4, center1.Y - 4, 8, 8), angleStart, 135 * sign);
				gp.AddLine(cCenter.X, cCenter.Y, cEnd.X, cEnd.Y);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AppendTickArrow(GraphicsPath gp, int n, Vertex p1, Vertex p2, bool isStart) {
			Vertex p = p1.Clone();
			Vector2d v = new Vector2d((p1.X - p2.X), (p1.Y - p2.Y)).Normal();
			p.X = (int)(p.X - v.X * 4.0);
			p.Y = (int)(p.Y - v.Y * 4.0);

			float dx, dy;
			if(isStart && p.Bulge == 0 || !isStart && p2.Bulge == 0) {
				dx = p2.X - p.X;
				dy = p2.Y - p.Y;
			} else {
				//中心算出
				if(isStart) {
					PointF center = BulgeCenter(p.X, p.Y, p2.X, p2.Y, p.Bulge);
					dy = p.X - center.X;
					dx = -(p.Y - center.Y);
					if(p.Bulge < 0) {
						dx = -dx;
						dy = -dy;
					}
				} else {
					PointF center = BulgeCenter(p2.X, p2.Y, p.X, p.Y, p2.Bulge);
					dy = -(p.X - center.X);
					dx = p.Y - center.Y;
					if(p2.Bulge < 0) {
						dx = -dx;
						dy = -dy;
					}
				}
			}

			float length = (float)Math.Sqrt(dx * dx + dy * dy);
			if(length < 1)
				return;
			dx /= length;
			dy /= length;
			int sign = 1;
			if(n < 0)
				sign = -sign;
			if(!isStart)
				sign = -sign;
			// center1 is 4 units to the side of p and tip 8 units, so tip lies opposite p across a
			// radius-4 circle; center2 extends 5 units from the tip along the line.
			PointF center1 = new PointF(dy * 4 * sign + p.X, -dx * 4 * sign + p.Y);
			PointF tip = new PointF(dy * 8 * sign + p.X, -dx * 8 * sign + p.Y);
			PointF center2 = new PointF(dx * 5 + tip.X, dy * 5 + tip.Y);
			// A half circle from p round to the tip plus the 5-unit stroke, traced in opposite
			// order at the end side.
			if(isStart) {
				gp.AddLine(center2.X, center2.Y, tip.X, tip.Y);
				float angleStart = (float)(Math.Atan2(tip.Y - center1.Y, tip.X - center1.X) * 57.2957795);
				gp.AddArc(new RectangleF(center1.X - 4, center1.Y - 4, 8, 8), angleStart, -180 * sign);
			} else {
				float angleStart = (float)(Math.Atan2(p.Y - center1.Y, p.X - center1.X) * 57.2957795);
				gp.AddArc(new RectangleF(center1.X - 4, center1.Y - 4, 8, 8), angleStart, 180 * sign);
				gp.AddLine(tip.X, tip.Y, center2.X, center2.Y);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int RoundToGrid(double value, int angle) {
			// angle / 6 is integer division; the biased value is then rounded to the nearest
			// multiple of angle. 23 with 5 gives round(4.6) * 5 = 25; 25 with 12 gives (25 + 2) /
			// 12 = 2.25, so 24.
			return (int)(Math.Round((value + angle / 6) / angle) * angle);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float LineWeightForSize(float scaleFactor) {
			float weight = 0;
			// Step table by scale factor: below 25 gives 0, the steps from 25 up to 100 give
			// negative values down to -2 (30 gives -0.35), and from 100 upward the values are
			// positive, reaching 4 at 140.
			if(scaleFactor < 25)
				weight = 0f;
			else if(scaleFactor < 40)
				weight = -0.35f;
			else if(scaleFactor < 55)
				weight = -0.50f;
			else if(scaleFactor < 80)
				weight = -0.85f;
			else if(scaleFactor < 100)
				weight = -2f;
			else if(scaleFactor < 120)
				weight = 2f;
			else if(scaleFactor < 140)
				weight = 3f;
			else
				weight = 4f;
			return weight;
		}
	}
}
