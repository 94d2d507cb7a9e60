/*
 * Draws and edits a linear dimension: a start and end point, a signed perpendicular offset Height,
 * two extension lines, an arrowed dimension line and a text label at its midpoint. Draw and
 * ReadData both work out the offset points Ptt and Pbb. GetGrip reads those cached points, so
 * grips follow the last draw or load, not later drags. Binary and string serialization use the
 * same field order, with coordinates truncated to integers.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Grand;
using System.Text;
using DrawingTools;

namespace DrawShape
{
	/// <summary>
	/// 第二类尺寸标注（与形体成节点关系）
	/// </summary>
	public class LengthLable:IShape
	{
		/// <summary>
		/// Base points of the measured segment; the dimension is built from the direction between
		/// them.
		/// </summary>
		public PointF StartPoint;
        public PointF EndPoint;
		/// <summary>
		/// Signed distance of the dimension line from the base segment; its sign chooses the side.
		/// </summary>
		public int Height = 10;
		public  TextLable Length;
		/// <summary>
		/// Start and end pushed out by Height along the normal; cached for GetGrip.
		/// </summary>
		PointF Ptt;
		PointF Pbb;
		/// <summary>
		/// Pen width in pixels for lines and arrow outlines.
		/// </summary>
		int ss = 1;
		/// <summary>
		/// Turned into a letter drawn with the text: 0 gives 'A', 1 gives 'B'; a negative value
		/// gives no letter.
		/// </summary>
		public int Tag;
		/// <summary>Steps of placing a dimension line (ShapeControl.StateCode).</summary>
		public static class EditStep { public const byte None = 0, SetStart = 1, SetEnd = 2, SetHeight = 3; }
		/// <summary>Mark kind of the dimension text (first item of its sign).</summary>
		public enum MarkType { Length = 9 }
        int fontSize = 9;
        public int FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }


        public LengthLable()
		{
			Length.Alignment = 9;
			Length.Rotate = true;
            Length.Sign = new Tuple<int, int>(9, 0);
            Length.Color = Color.Black;
		}
		public LengthLable(PointF sp, PointF ep, int h, TextLable txt)
		{
			StartPoint = sp;
			EndPoint = ep;
			Height = h;
			Length = txt;
            
        }

		
		int _status;
		public int Status { get { return _status; } set { _status = value; } }
		
		/// <summary>
		/// The copy gets points, Height, Length and Tag only; Status and FontSize fall back to 0
		/// and 9.
		/// </summary>
		public IShape Clone()
		{
			LengthLable ls = new LengthLable(StartPoint,EndPoint,Height,Length);
			ls.Tag = Tag;
			return ls;
		}

		/// <summary>
		/// Ptt and Pbb keep their old values until the next Draw.
		/// </summary>
		public void Drag(float x, float y, object mark)
		{
			StartPoint.X += x;
			StartPoint.Y += y;
			EndPoint.X += x;
			EndPoint.Y += y;
		}
		public void Draw(DrawContext g,object mark,bool isDraw = true,bool drawWZ = true)
		{
			if (StartPoint == EndPoint) return;
			// A zero Height is raised to 1 so the sign tests below always pick a side.
			if (Height == 0) Height = 1;
			var n = ShapeGeometry.DirectionBetween(StartPoint, EndPoint);
			// h is the direction turned a quarter turn, used as the offset normal.
			var h = new PointF(-n.Y, n.X);
			
			Ptt = new PointF(StartPoint.X + h.X * Height, StartPoint.Y + h.Y * Height);
			Pbb = new PointF(EndPoint.X + h.X * Height, EndPoint.Y + h.Y * Height);
			
			int ssh = 4;
			
			// The dimension line sits 4 units back from Ptt/Pbb toward the base. With direction
			// (1,0) and Height 30, Ptt is Start+(0,30) and u is Start+(0,26).
			if (Height > 0) ssh = -4;
			
			var u = new PointF(Ptt.X + h.X * ssh, Ptt.Y + h.Y * ssh);
			var d = new PointF(Pbb.X + h.X * ssh, Pbb.Y + h.Y * ssh);
			
			var pen = new Pen(Color.FromArgb(0,0,160), ss);
			var brush = new SolidBrush(Color.FromArgb(0,0,160));
			// Bit 0 of Status turns lines, arrows and text red.
			if ((Status & 1) == 1) {
				pen.Color = Color.Red;
				brush.Color = Color.Red;
			}

            ssh = -12;
			// Extension lines run from 12 units short of Ptt/Pbb out to them; in the example
			// above, from Start+(0,18) to Start+(0,30).
			if (Height > 0) ssh = 12;
			
			var h2 = new PointF(Ptt.X - h.X * ssh, Ptt.Y - h.Y * ssh);
            if (ShapeGeometry.AntiAliasText)
            {
                g.Smoothing(true);
            }
            g.DrawLine(pen, h2.X , h2.Y , Ptt.X , Ptt.Y, 0);
			
			h2 = new PointF(Pbb.X - h.X * ssh, Pbb.Y - h.Y * ssh);
			g.DrawLine(pen, h2.X , h2.Y , Pbb.X , Pbb.Y , 0);
			
			g.DrawLine(pen, u.X , u.Y ,d.X, d.Y, 0);
			
			
			// With room between u and d, the arrow tips sit at u and d and point outward.
			// Otherwise the arrows are mirrored to sit outside the line. Each arrow is 5 units
			// long along n and 4 units wide along h.
			if (ShapeGeometry.DistanceF(u, d) > 10) {
				h2 = new PointF(u.X + n.X*5 , u.Y + n.Y *5);
				var ps = new PointF[] {
					new PointF(u.X , u.Y),
					new PointF(h2.X + h.X * 2 , h2.Y + h.Y*2),
					new PointF(h2.X - h.X * 2 ,  h2.Y - h.Y *2)
				};
				g.DrawPolygon(pen,ps);
				g.FillPolygon(brush,ps);
				
				h2 = new PointF(d.X - n.X*5 , d.Y - n.Y *5);
				ps = new PointF[] {
					new PointF(d.X , d.Y),
					new PointF(h2.X + h.X * 2 , h2.Y + h.Y*2),
					new PointF(h2.X - h.X * 2 ,  h2.Y - h.Y *2)
				};
				g.DrawPolygon(pen,ps);
				g.FillPolygon(brush,ps);
			} else {
				h2 = new PointF(u.X - n.X*5 , u.Y - n.Y *5);
				var ps = new PointF[] {
					new PointF(u.X , u.Y),
					new PointF(h2.X + h.X * 2 , h2.Y + h.Y*2),
					new PointF(h2.X - h.X * 2 ,  h2.Y - h.Y *2)
				};
				g.DrawPolygon(pen,ps);
				g.FillPolygon(brush,ps);
				
				h2 = new PointF(d.X + n.X*5 , d.Y + n.Y *5);
				ps = new PointF[] {
					new PointF(d.X , d.Y),
					new PointF(h2.X + h.X * 2 , h2.Y + h.Y*2),
					new PointF(h2.X - h.X * 2 ,  h2.Y - h.Y *2)
				};
				g.DrawPolygon(pen,ps);
				g.FillPolygon(brush,ps);
			}
			// Smoothing is switched off on every path, even when AntiAliasText left it off.
			g.Smoothing(false);

			
			int ix = Tag + 65;
			ASCIIEncoding asciiEncoding = new ASCIIEncoding();
			byte[] byteArray = new byte[] { (byte)ix };
			string cInfo = asciiEncoding.GetString(byteArray);
			if (Tag<0)
			{
			   cInfo = "";
			}
           
            Font font = new Font("Simsun", FontSize);
			// The direction is rounded to integer components before the text angle is taken.
			Length.Angle = ShapeGeometry.AngleOfPoint(Point.Round(n));
			Length.Point = ShapeGeometry.MidPoint(u, d);
			Length.Draw(g,font,Length.Point,Length.Sign,(Status&1) == 1,cInfo,isDraw,FontSize);
			font.Dispose();
			
			pen.Dispose();
			brush.Dispose();
			
		}
		
		
		/// <summary>
		/// Grips 1 and 2 are the inner ends of the extension lines; grips 3 and 4 are Ptt and Pbb.
		/// Their positions come from the last Draw or ReadData.
		/// </summary>
		public void GetGrip(List<Grip> grips)
		{
			var n = ShapeGeometry.DirectionBetween(StartPoint, EndPoint);
			var h = new PointF(-n.Y, n.X);
			
			int ssh = -12;
			if (Height > 0) ssh = 12;
			
			var h2 = new PointF(Ptt.X - h.X * ssh, Ptt.Y - h.Y * ssh);
			grips.Add(new Grip(h2.X, h2.Y, 1));
			
			h2 = new PointF(Pbb.X - h.X * ssh, Pbb.Y - h.Y * ssh);
			grips.Add(new Grip(h2.X, h2.Y, 2));
			
			grips.Add(new Grip(Ptt.X, Ptt.Y, 3));
			
			
			grips.Add(new Grip(Pbb.X, Pbb.Y, 4));
		}
		
		
		public void SetTextMark(TextMark textMark)
		{
			if (textMark.Mark is Tuple<int,int>) {
                // When the text holds a quote character, every "||" is removed from it first.
                if (Regex.IsMatch(textMark.Text, "['\"”“]")) textMark.Text = textMark.Text.Replace("||","");
				var f = (Tuple<int,int>)textMark.Mark;
				// Only the low 15 bits of Item1 are compared with the Length mark kind 9.
				if ((f.Item1&32767) == 9) {
					Length.Text = textMark.Text;
				}
			}
		}
		public void ChangeAlignment(TextMark textMark,int alignment)
		{
			if (textMark.Mark is Tuple<int,int>) {
				var f = (Tuple<int,int>)textMark.Mark;
				// Here the whole of Item1 must equal 9, so a mark with higher bits set is ignored.
				if (f.Item1 == 9) {
					Length.Alignment = alignment;
				}
			}
		}
		
		
		public void MoveGrip(Grip g, float x, float y)
		{
			var n = ShapeGeometry.DirectionBetween(StartPoint, EndPoint);
			var h = new PointF(-n.Y, n.X);
			switch((int)g.Sign)
			{
				// The drag is scaled per axis by the direction. With direction (1,0), only X
				// moves, so the end stays on the same horizontal line.
				case 1:
					StartPoint.X  = StartPoint.X + x * n.X ;
					StartPoint.Y  = StartPoint.Y + y * n.Y ;
					break;
				case 2:
					EndPoint.X  = EndPoint.X + x * n.X ;
					EndPoint.Y  = EndPoint.Y + y * n.Y ;
					break;
				case 3:
				case 4:
					// Both outer grips change Height by the integer part of NegativeDot of the
					// normal and the drag.
					var i = (int)ShapeGeometry.NegativeDot(h, new PointF(x,y));
					Height -= i;
					break;
			}
			
		}
		
		public void Transform(System.Drawing.Drawing2D.Matrix matrix)
		{
			var pt = new PointF[] {StartPoint,EndPoint};
			matrix.TransformPoints(pt);

			StartPoint = pt[0];
			EndPoint = pt[1];
		}
		public void HitEndPoint(PointF ep) 
		{
			EndPoint = ep;
			// An end within 5 units of the start on an axis is snapped onto it, making the line
			// exactly horizontal or vertical.
			if (Math.Abs(StartPoint.X-ep.X) < 5) EndPoint.X = StartPoint.X;
			if (Math.Abs(StartPoint.Y-ep.Y) < 5) EndPoint.Y = StartPoint.Y;
		}
		
		public void SetHeight(PointF pt)
		{
			var n = ShapeGeometry.DirectionBetween(StartPoint, EndPoint);
			var h = new PointF(-n.Y, n.X);
			float x = pt.X-StartPoint.X,y= pt.Y-StartPoint.Y;
			
			var p2 = new PointF(x,y);
			// Height is the negated NegativeDot of the normal and the offset from the start,
			// truncated to an int.
			var h2 = -ShapeGeometry.NegativeDot(h, p2);

			Height =  (int) h2;
			
			ShapeGeometry.Normalize(ref x, ref y);
			// Only the sign of this cross product is used. A negative value, meaning the point
			// lies on the other side of the direction, gives alignment 1; otherwise the alignment
			// is 9.
			var i = n.X * y - x * n.Y;
			if (i < 0) {
				Length.Alignment = 1;
			} else Length.Alignment = 9;
		}
		
		public void WriteData(FStream file)
		{
			// The leading 8 and 0 are not read back by ReadData, which begins at the start point
			// X.
			file.WriteInt32(8);
			file.WriteInt32(0);
			file.WriteInt32( (int)(StartPoint.X));
			file.WriteInt32( (int)(StartPoint.Y));
			file.WriteInt32( (int)(EndPoint.X));
			file.WriteInt32( (int)(EndPoint.Y));
			file.WriteInt32((int)(Height));
            file.WriteText(Length.Text, Encoding.UTF8);
            file.WriteInt32(Length.Alignment);
			file.WriteBool(Length.Rotate);
		
		}
		public void ReadData(FStream file, int version)
		{
			StartPoint.X = file.ReadInt32();
			StartPoint.Y = file.ReadInt32();
			EndPoint.X = file.ReadInt32();
			EndPoint.Y = file.ReadInt32();
			Height = file.ReadInt32();
            // Versions above 7 read UTF-8 text; older data goes through ShapeGeometry.ReadString.
            if (version > 7) Length.Text = file.ReadText(Encoding.UTF8);
			else Length.Text = ShapeGeometry.ReadString(file);
			Length.Alignment = file.ReadInt32();
			Length.Rotate = file.ReadBool();
            Length.huansuan = true;

            // The same arithmetic as Draw fills Ptt, Pbb and the text point, so grips and text are
            // placed before the first draw.
            if (Height == 0) Height = 1;
			var n = ShapeGeometry.DirectionBetween(StartPoint, EndPoint);
			var h = new PointF(-n.Y, n.X);
			
			Ptt = new PointF(StartPoint.X + h.X * Height, StartPoint.Y + h.Y * Height);
			Pbb = new PointF(EndPoint.X + h.X * Height, EndPoint.Y + h.Y * Height);
			
			int ssh = 4;
			
			if (Height > 0) ssh = -4;
			
			var u = new PointF(Ptt.X + h.X * ssh, Ptt.Y + h.Y * ssh);
			var d = new PointF(Pbb.X + h.X * ssh, Pbb.Y + h.Y * ssh);
			Length.Point = ShapeGeometry.MidPoint(u, d);
		}

		public string[] WriteStrData()
		{
			// Eight fields in the order that ReadStrData expects; Rotate is stored as "T" or "W".
			var c = new string[8];
			c[0] = ((int)StartPoint.X).ToString();
			c[1] = ((int)StartPoint.Y).ToString();
			c[2] = ((int)EndPoint.X).ToString();
			c[3] = ((int)EndPoint.Y).ToString();
			c[4] = Height.ToString();
			c[5] = Length.Text;
			c[6] = Length.Alignment.ToString();
			c[7] = Length.Rotate ?"T":"W";
			return c;
		}
		public void ReadStrData(string[] str)
		{
			// int.Parse throws on any non-integer field.
			StartPoint.X = int.Parse(str[0]);
			StartPoint.Y = int.Parse(str[1]);
			EndPoint.X = int.Parse(str[2]);
			EndPoint.Y = int.Parse(str[3]);
			Height = int.Parse(str[4]);
			Length.Text = str[5];
			Length.Alignment = int.Parse(str[6]);
			// Any value other than "T" reads as false.
			Length.Rotate = str[7] == "T" ? true : false;
		}
	}
}
