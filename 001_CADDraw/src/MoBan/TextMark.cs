/*
 * Text label holding position, angle, alignment, font size, colour and an untyped Mark; Move
 * returns a shifted copy and Hit tests cursor offsets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace CADDraw.MoBan
{
	public class TextMark
	{
		public string Text;

		public PointF Point;

		public int Angle;

		public int Alignment;

		public float FontSize;

		public Color Color;

		public object Mark;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetEdit(bool e)
		{
			// Only Tuple<int,int> marks change: bit 32768 of Item1 is set or cleared while the low
			// 15 bits are kept, so Item1 5 with e true becomes 32773.
			bool flag = this.Mark is Tuple<int, int>;
			if (flag)
			{
				Tuple<int, int> tuple = (Tuple<int, int>)this.Mark;
				this.Mark = new Tuple<int, int>((tuple.Item1 & 32767) | (e ? 32768 : 0), tuple.Item2);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextMark(string text, PointF pt, int angle, int alignment, float fontSize, Color color, object mark)
		{
			UBAmjXVw3IpB7VrXEZ.LSBoiGhTsd3MHTXDcu.anex3bszshUww();
			this.Text = text;
			this.Point = pt;
			this.Angle = angle;
			this.Alignment = alignment;
			this.FontSize = fontSize;
			this.Color = color;
			this.Mark = mark;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextMark Move(int x, int y)
		{
			// The original stays unchanged; the copy shares the same Mark reference.
			TextMark textMark = new TextMark(this.Text, this.Point, this.Angle, this.Alignment, this.FontSize, this.Color, this.Mark);
			PointF point = new PointF(this.Point.X + (float)x, this.Point.Y + (float)y);
			textMark.Point = point;
			return textMark;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool Hit(int x, int y)
		{
			// Strict comparison: offsets up to 5 px on each axis hit, 6 does not.
			return Math.Abs(x) < 6 && Math.Abs(y) < 6;
		}
	}
}
