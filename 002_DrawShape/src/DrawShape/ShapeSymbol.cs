/*
 * Defines point symbols, on-screen text records and dimension-style labels, all drawn through a
 * DrawContext. ShapeSymbol draws a small marker chosen by its Type string and carries a TextLable
 * in its length field. TextLable keeps its angle and rotate flag packed into one 16-bit field. Its
 * Draw methods format the text, register a TextMark with the context through SetMark and then draw
 * the string, with an optional leader line. TextMark records where text was placed; its Hit and
 * Move work on that record, and Move returns a new instance rather than changing the original.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace DrawShape
{
    public class ShapeSymbol
    {
        public string Type;
        public Int32 Angle;
        public bool IsDraw;
        public Int32 Level;
        public Int32 Diameter;
        public Int32 Interval;
        public TextLable length;
        public object Sign;
        /// <summary>
        /// Anchor of the marker; Draw uses it as the rotation centre and drawing origin unless told
        /// to draw at the origin instead.
        /// </summary>
        public PointF Point;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShapeSymbol()
        {
        }

        /// <summary>
        /// Copy-style constructor used by Clone; Angle, Diameter, Interval, Sign and Point keep
        /// their defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShapeSymbol(Int32 lx, string type, bool draw)
        {
            Level = lx;
            Type = type;
            IsDraw = draw;
        }

        /// <summary>
        /// A name containing any digit is parsed: the digits before a dash become Diameter, the
        /// digits after '=' become Interval, and Type becomes the first run of characters that are
        /// neither digits nor dashes. For example, "20-A" gives Diameter 20, Type "A" and Interval
        /// 0. Switch labels in Draw that contain digits are reduced the same way when passed
        /// through here, so they no longer equal their label.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShapeSymbol(string type)
        {
            Regex regex = new Regex("\\d");
            if (regex.IsMatch(type))
            {
                String d = Regex.Match(type, "(\\d+)\\s*-").Groups[1].Value;
                String t = Regex.Match(type, "[^\\d-]+").Value;
                String l = Regex.Match(type, "=\\s*(\\d+)").Groups[1].Value;
                // Empty captures leave the field at 0, because Int32.Parse would throw on an empty
                // string.
                if (d != "") { Diameter = Int32.Parse(d); }
                if (l != "") { Interval = Int32.Parse(l); }
                Type = t;
            }
            else
            {
                Type = type;
            }
            Level = 1;
            IsDraw = true;
        }

        /// <summary>
        /// Copies every field. length is a struct and is copied by value, while Sign is an object
        /// and its reference is shared with the clone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShapeSymbol Clone()
        {
            ShapeSymbol newt = new ShapeSymbol(Level, Type, IsDraw);
            newt.Angle = Angle;
            newt.length = length;
            newt.Diameter = Diameter;
            newt.Interval = Interval;
            newt.Sign = Sign;
            newt.Point = Point;
            return newt;
        }

        /// <summary>
        /// Non-zero sele switches from black to magenta. Because issele is always true here, the
        /// marker is drawn at (0,0) rather than at Point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Draw(DrawContext g, int sele)
        {
            Color color = Color.Black;
            if (sele != 0) color = Color.Magenta;
            Draw(g, color, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Draw(DrawContext g, Color color, bool issele = false)
        {
            float x = this.Point.X;
            float y = this.Point.Y;
            if (issele)
            {
                x = 0;
                y = 0;
            }
            // Each call to TransForm with Angle about the anchor is paired with the call at the
            // end that passes -Angle about the same anchor. Smoothing is switched on and off in
            // the same way, so an early return between the two calls would leave them unpaired.
            g.TransForm(Angle,new PointF(x,y));
            g.Smoothing(true);
            // A Type that matches no case draws nothing, but the transform and smoothing calls
            // still run.
            switch(Type)
            {
                case "显示插入点":
                    g.DrawLine(new Pen(color, 5), x - 4, y, x + 4, y, 0);
                    break;
                case "桩点":
                    g.DrawLine(new Pen(color,5),x-4,y,x+4,y,0);
                    g.DrawLine(new Pen(Color.White,3),x,y,x+3,y,0);
                    break;
                case "节点":
                    g.DrawLine(new Pen(color, 5), x - 4, y, x + 4, y, 0);
                    break;
                case "路线交点":
                    g.DrawLine(new Pen(color, 1), x - 3, y + 3, x - 3, y - 3, 0);
                    g.DrawLine(new Pen(color, 5), x - 3, y, x + 3, y, 0);
                    g.DrawLine(new Pen(color, 1), x + 3, y + 3, x + 3, y - 3, 0);
                    break;
                case "交点":
                    g.DrawLine(new Pen(color, 4), x - 4, y - 1, x + 4, y + 1, 0);
                    break;
                case "曲线一点":
                    g.DrawEllipse(new Pen(color, 1), x - 3, y - 3, 6, 6);
                    g.FillEllipse(new SolidBrush(color), x - 3, y - 3, 6, 6);
                    break;
                case "曲线":
                case "底桩点":
                    g.DrawEllipse(new Pen(color, 1), x - 3, y - 3, 6, 6);
                    g.FillEllipse(new SolidBrush(color), x - 3, y - 3, 6, 6);
                    break;
                case "三角水准基点":
                    g.DrawLine(new Pen(color, 1), x - 3, y + 2, x - 3, y - 2, 0);
                    g.DrawLine(new Pen(color, 1), x, y + 2, x, y - 2, 0);
                    g.DrawLine(new Pen(color, 1), x + 3, y + 2, x + 3, y - 2, 0);
                    break;
                case "卫星控制-GR8":
                    g.DrawLine(new Pen(color, 1), x - 2, y - 3, x - 4, y + 3, 0);
                    g.DrawLine(new Pen(color, 1), x + 1, y - 3, x - 1, y + 3, 0);
                    g.DrawLine(new Pen(color, 1), x + 4, y - 3, x + 2, y + 3, 0);
                    break;
                case "三角水准基-TM30":
                    g.DrawLine(new Pen(color, 1), x - 3, y + 2, x - 3, y - 2, 0);
                    g.DrawLine(new Pen(color, 1), x, y + 2, x, y - 2, 0);
                    g.DrawLine(new Pen(color, 1), x + 3, y + 2, x + 3, y - 2, 0);
                    break;

                case "GPSRTK-加拓（2005）":
                case "GPSRTK-加拓（2000）":
                    g.DrawLine(new Pen(color, 2), x, y + 2, x, y - 2, 0);
                    break;
                case "卫星控制-X900":
                    g.DrawLine(new Pen(color, 1), x, y + 5, x, y - 5, 0);
                    break;
            }
            g.Smoothing(false);
            g.TransForm(-Angle, new PointF(x, y));
        }

        /// <summary>
        /// x and y are offsets from the symbol's anchor. The hit box is 9 by 9 units, from -4 to 4
        /// on each axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool Hit(int x,int y)
        {
            return Math.Abs(x) < 5 && Math.Abs(y) < 5;
        }
    }
    
    public class TextMark
    {
        public string Text;
        public PointF Point;
        public Int32 Angle;
        public Int32 Alignment;
        public float FontSize;
        public Color Color;
        public object Mark;

        /// <summary>
        /// Changes Mark only when it is a Tuple&lt;int,int&gt;. Bit 15 of Item1 is set or cleared
        /// to record the edit state, the low 15 bits are kept, and Item2 is unchanged. Since tuples
        /// are immutable, a new tuple replaces the old one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEdit(bool e)
        {
            if(Mark is Tuple<Int32,Int32>)
            {
                Tuple<Int32, Int32> f = (Tuple<Int32, Int32>)Mark;
                Mark = new Tuple<Int32, Int32>(f.Item1 & 0x7fff|(e?0x8000:0),f.Item2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextMark(string text, PointF pt, Int32 angle, Int32 alignment, float fontSize, Color color, object mark)
        {
            Text = text;
            Point = pt;
            Angle = angle;
            Alignment = alignment;
            FontSize = fontSize;
            Color = color;
            Mark = mark;
        }

        /// <summary>
        /// Returns a shifted copy and leaves this instance untouched; the Mark reference is shared
        /// with the copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextMark Move(Int32 x,Int32 y)
        {
            TextMark text = new TextMark(Text, Point, Angle, Alignment, FontSize, Color, Mark);
            PointF pt = new PointF(Point.X+x, Point.Y+y);
            text.Point = pt;
            return text;
        }

        /// <summary>
        /// Slightly larger box than ShapeSymbol.Hit: offsets from -5 to 5 on each axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool Hit(int x, int y)
        {
            return Math.Abs(x) < 6 && Math.Abs(y) < 6;
        }
    }
    
    public struct TextLable
    {
        public string Text;
        public PointF Point;
        public PointF dPoint;
        /// <summary>
        /// Bits 0 to 13 hold the angle's magnitude, bit 14 is its sign and bit 15 is the Rotate
        /// flag. Angle and Rotate each rewrite only their own bits.
        /// </summary>
        UInt16 jst;
        public Int32 Angle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int r = jst & 0x3fff;
                if ((jst & 0x4000) == 0x4000) r = -r;
                return r;
            }
            // Stores the magnitude after repeatedly subtracting 360 while it exceeds 360, and
            // keeps bit 15. For example, -450 becomes magnitude 90 with the sign bit set, so
            // reading it back gives -90; 720 becomes 360, not 0.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool isr = false;
                if (value < 0)
                {
                    isr = true;
                    value = -value;
                }
                while (value > 360) value -= 360;
                int r1 = jst & 0x8000;
                int r = (isr) ? 0x4000 : 0;
                jst = (UInt16)(r1 + r + value);
            }
        }


        public Int32 Alignment;
        public Int32 FontSize;
        public Color Color;
        public Tuple<int,int> Sign;
        public Tuple<int, int> Mark;
        public bool huansuan;
        public bool Rotate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (jst&0x8000)==0x8000;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                jst = (UInt16)((jst & 0x7fff) | (value ? 0x8000 : 0));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextLable(string text, PointF pt, Int32 angle, Int32 alignment, Tuple<int, int> sign, PointF dPt,bool Huansuan,bool rotate=false, Tuple<Int32, Int32> m = null)
        {
            Text = text;
            Point = pt;
            jst = 0;
            Alignment = alignment;
            FontSize = 9;
            Color = Color.Black;
            Sign = sign;
            dPoint = dPt;
            Mark = m;
            huansuan = Huansuan;
            Rotate = rotate;
            this.Angle = angle;
        }

        /// <summary>
        /// Expects "text x y angle alignment" separated by single spaces. Fewer than five parts
        /// throws IndexOutOfRangeException, non-integers throw FormatException, and a text
        /// containing spaces shifts every later field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextLable(string txt,bool huanhang=false)
        {
            var strs = txt.Split(' ');
            Text = strs[0];
            Point = new PointF(Int32.Parse(strs[1]), Int32.Parse(strs[2]));
            jst = 0;
            Alignment = Int32.Parse(strs[4]);
            FontSize = 9;
            Color = Color.Black;
            Sign = new Tuple<int, int>(0, 0);
            dPoint = new PointF(0,0);
            if(huanhang) dPoint = new PointF();
            Mark = null;
            huansuan = true;
            Rotate = true;
            Angle= Int32.Parse(strs[3]);
            // An angle of 0 clears the Rotate flag that was set just above; any other angle leaves
            // it set.
            if(Angle==0) Rotate= false;
        }

        /// <summary>
        /// The same layout as the previous constructor, but gjType decides where the coordinates
        /// go. "设计" puts them in dPoint with Point at zero, and "实际" puts them in Point. "原始" reads
        /// "a+b" pairs: for example, "10+2 20+3" gives Point (10,20) and dPoint (2,3), and dPoint
        /// stays zero unless both coordinates contain '+'. Any other gjType leaves both points at
        /// zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextLable(string txt, bool huanhang = false, string gjType=null)
        {
            var strs = txt.Split(' ');
            Text = strs[0];
            Point =new PointF(0, 0);
            dPoint = new PointF(0, 0);
            if (gjType == "设计") {
                Point = new PointF(0, 0);
                dPoint = new PointF(Int32.Parse(strs[1]), Int32.Parse(strs[2]));
            }
            else if (gjType == "实际") {
                Point = new PointF(Int32.Parse(strs[1]), Int32.Parse(strs[2]));
                dPoint = new PointF(0 , 0 );
            }
            else if (gjType =="原始")
            {
                Point = new PointF(Int32.Parse(strs[1].Split('+')[0]), Int32.Parse(strs[2].Split('+')[0]));
                if (strs[1].Contains("+") && strs[2].Contains("+"))
                    dPoint = new PointF(Int32.Parse(strs[1].Split('+')[1]), Int32.Parse(strs[2].Split('+')[1]));
            }
            jst = 0;
            Alignment = Int32.Parse(strs[4]);
            FontSize = 9;
            Color = Color.Black;
            Sign = new Tuple<int, int>(0, 0);
            // huanhang clears any offset parsed above.
            if (huanhang) dPoint = new PointF();
            Mark = null;
            huansuan = true;
            Rotate = true;
            Angle = Int32.Parse(strs[3]);
            if (Angle == 0) Rotate = false;
        }

        /// <summary>
        /// The text is drawn at tpt shifted by dPoint. When huansuan is set, the text goes through
        /// FormatDimension, and an empty result falls back to the raw Text. The colour is chosen as
        /// follows: a non-null Mark forces grey (226,226,226); otherwise fream forces red unless
        /// Color is already that grey. Grey text is not registered with SetMark, and it becomes
        /// fully transparent when isDraw is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(DrawContext g, Font fot, PointF tp0, PointF tpt, Tuple<Int32, Int32> tu, bool fream, bool isDraw)
        {
            if (Text == null) return;
            Color color =Color;
            if (DrawingTools.ShapeGeometry.ShowHandles)
            {
                fot = new Font(fot.FontFamily,fot.Size,FontStyle.Bold); 
            }
            SizeF textSize = g.MeasureString(Text, fot);
            // TextLable is a struct, so this assignment persists only when Draw is called on a
            // variable, such as a field, and not on a copy.
            Sign = tu;
            string t = "";
            if (huansuan)
            {
                t = DrawingTools.ShapeGeometry.FormatDimension(Text);
            }
            if (t == "")
            {
                t = Text;
            }
            var angle = Angle;
            if(!Rotate)
            {
                angle = 0;
            }
            if (Mark!=null)
            {
                color = Color.FromArgb(226, 226, 226);
            }
            else
            {
                color = fream && color != Color.FromArgb(226, 226, 226) ? Color.Red : Color;
            }
            if (color == Color.FromArgb(226, 226, 226))
            {
                if(!isDraw)
                {
                    color = Color.FromArgb(0, 226, 226, 226);
                }
            }
            else
            {
                string tf = t;
                // In millimetre mode the registered mark carries the raw Text, while the drawn
                // string is still the formatted t.
                if (SteelDrawing.Unit == ShapeUnitMode.mm)
                    tf = Text;
                g.SetMark(new TextMark(tf, new PointF(tpt.X + dPoint.X, tpt.Y + dPoint.Y), angle, Alignment, fot.Size, color, tu));
            }
            if (fream && color != Color.FromArgb(226, 226, 226))
            {
                // A tp0 equal to the default (0,0) means no leader line is drawn, so an anchor
                // that lies exactly at the origin also gets none.
                if (tp0 != new PointF())
                {
                    using (Pen p = new Pen(Color.LightGray))
                    {
                        p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        float tpty = tpt.Y + dPoint.Y;
                        g.DrawLine(p, tp0.X, tp0.Y, tpt.X + dPoint.X, tpty, 0);
                    }
                }
            }
            g.DrawString(t, fot, color, tpt.X + dPoint.X, tpt.Y + dPoint.Y, Alignment, angle);
        }

        /// <summary>
        /// Registers a mark as the other Draw does, without the grey-colour rules or the leader
        /// line. When isdraw is true, tag is drawn in dark blue one text height, less 3, above the
        /// label.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(DrawContext g, Font fot, PointF tpt, Tuple<Int32, Int32> tu, bool fream, string tag,bool isdraw,Int32 fontsize)
        {
            if (Text == null) return;
            if (DrawingTools.ShapeGeometry.ShowHandles)
            {
                fot = new Font(fot.FontFamily, fot.Size, FontStyle.Bold);
            }
            SizeF textSize = g.MeasureString(Text, fot);
            Sign = tu;
            Color color = Color;
            string t = "";
            if (huansuan)
            {
                t = DrawingTools.ShapeGeometry.FormatDimension(Text);
            }
            if (t == "")
            {
                t = Text;
            }
            var angle = Angle;
            if (!Rotate) angle = 0;
            string tf = t;
            if (SteelDrawing.Unit == ShapeUnitMode.mm)
                tf = Text;
            g.SetMark(new TextMark(tf, new PointF(tpt.X + dPoint.X, tpt.Y + dPoint.Y), angle, Alignment, fot.Size, color, tu));
            if (isdraw)
            {
                g.DrawString(tag, fot, Color.FromArgb(0, 0, 160), tpt.X + dPoint.X, tpt.Y + dPoint.Y-textSize.Height+3, Alignment, angle);
            }
            
            // Labels without huansuan are redrawn with an underlined font of the given size
            // instead of fot.
            if (huansuan == false) fot = new Font("Default_Chinese_Font", fontsize, FontStyle.Underline);
            color = fream ? Color.Red : Color;
            if(t=="示:k68000")
            {
                t = "";
            }
            g.DrawString(t, fot, color, tpt.X + dPoint.X, tpt.Y + dPoint.Y, Alignment, angle);
        }

        /// <summary>
        /// Draws a red box around txt rotated by a degrees, with cos and sin rounded to two
        /// decimals. The corners are built around pt as the middle of the bottom edge, so pt is
        /// first moved there according to the alignment bits. Bit 1 means pt is already centred
        /// horizontally, and it wins over bit 2. Bit 2 means pt is the right end; otherwise pt is
        /// the left end. Bit 4 means pt is the vertical middle, bit 8 means it is the top, and
        /// neither means the bottom.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Drawframe(DrawContext g, string txt, PointF pt, double a, Font f, int alignment)
        {
            SizeF size = g.MeasureString(txt, f);
            double x = a * Math.PI / 180.0;
            float cos = (float)Math.Round(Math.Cos(x), 2);
            float sin = (float)Math.Round(Math.Sin(x), 2);
            if ((alignment & 1) == 1)
            {
            }
            else if ((alignment & 2) == 2)
            {
                pt.X -= cos * size.Width / 2;
                pt.Y -= sin * size.Width / 2;
            }
            else
            {
                pt.X += cos * size.Width / 2;
                pt.Y += sin * size.Width / 2;
            }
            if ((alignment & 4) == 4)
            {
                pt.X = pt.X - sin * size.Height / 2;
                pt.Y = pt.Y+cos * size.Height / 2;
            }
            else if ((alignment & 8) == 8)
            {
                pt.X = pt.X - sin * size.Height;
                pt.Y = pt.Y + cos * size.Height;
            }
            else
            {
            }
            // For a = 0, a 40 by 10 text, alignment 0 and pt (100,50), pt moves to (120,50). The
            // corners are then (100,50), (140,50), (140,40) and (100,40), running
            // counter-clockwise and upward from the baseline.
            PointF[] p = new PointF[4];
            p[0] = new PointF(pt.X - cos * size.Width / 2, pt.Y - sin * size.Width / 2);
            p[1] = new PointF(pt.X + cos * size.Width / 2, pt.Y + sin * size.Width / 2);
            p[2] = new PointF(p[1].X + sin * size.Height, p[1].Y - cos * size.Height);
            p[3] = new PointF(p[0].X + sin * size.Height, p[0].Y - cos * size.Height);
            using (Pen pen = new Pen(Color.Red, 1f))
            {
                g.DrawPolygon(pen, p);
            }
                
        }
    }

}
