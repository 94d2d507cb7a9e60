/*
 * Holds one text label for a drawing: its text, an offset from a base point, alignment, colour and
 * a packed angle with a rotate flag. Labels come either from the public constructor or from a
 * space-separated record parsed by the internal constructor. Both Draw overloads register a
 * TextMark with the DrawContext and then draw the text at the base point plus dPoint, and each
 * call overwrites Sign. Drawframe separately works out the rotated box the text covers and
 * outlines it in red.
 */
namespace CADDraw.MoBan
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using D3ENB2lwbSuHcUJqGS;

    public class TextLable
    {
        public string Text;

        public PointF Point;

        public PointF dPoint;

        /// <summary>
        /// Bits 0–13 hold the angle's magnitude, bit 14 (16384) its sign and bit 15 (32768) the
        /// Rotate flag, so Angle and Rotate share this one field.
        /// </summary>
        private ushort angleBits;

        public int Alignment;

        public int FontSize;

        public Color Color;

        /// <summary>
        /// Each Draw call replaces this with the tuple it is given.
        /// </summary>
        public Tuple<int, int> Sign;

        public Tuple<int, int> Mark;

        /// <summary>
        /// Read by the eight-argument Draw: when false, the text is drawn with a new font of the
        /// requested size instead of the passed font.
        /// </summary>
        public bool huansuan;

        public int Angle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The low 14 bits give the magnitude, and bit 14 turns it negative; for example,
                // stored bits 16389 (16384 + 5) read back as -5.
                int angle = (int)angleBits & 16383;
                if (((uint)angleBits & 16384u) == 16384)
                {
                    angle = -angle;
                }
                return angle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                bool negative = value < 0;
                if (negative)
                {
                    value = -value;
                }
                // Folds the magnitude into 0–360; 360 itself stays 360. For example, -725 becomes
                // 725, then 365, then 5, and is stored with the sign bit, so the getter returns
                // -5.
                while (value > 360)
                {
                    value -= 360;
                }
                // Keeps only bit 15, so Rotate survives, while the old magnitude and sign are
                // replaced.
                this.angleBits = (ushort)((int)this.angleBits & 32768 | ((!negative) ? 0 : 16384) | value);
            }
        }

        public bool Rotate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((uint)this.angleBits & 32768u) == 32768;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Keeps the low 15 bits, so the angle and its sign are untouched; setting Rotate
                // and Angle in either order gives the same result.
                this.angleBits = (ushort)((int)this.angleBits & 32767 | ((!value) ? 0 : 32768));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextLable(string text, PointF pt, int angle, int alignment, Tuple<int, int> sign, PointF dPt = default(PointF), bool Huansuan = false, bool rotate = false, Tuple<int, int> m = null)
        {
            this.Text = text;
            this.Point = pt;
            this.Rotate = rotate;
            this.Angle = angle;
            this.Alignment = alignment;
            this.FontSize = 9;
            this.Color = Color.Black;
            this.Sign = sign;
            this.dPoint = dPt;
            this.Mark = m;
            this.huansuan = Huansuan;
        }

        /// <summary>
        /// Parses "text dx dy angle alignment" split on single spaces; for example "AB 10 -5 90 2"
        /// gives Text "AB", dPoint (10,-5), Angle 90, Alignment 2. Fewer than five parts throw
        /// IndexOutOfRangeException, a non-integer field throws FormatException, and the text
        /// itself cannot contain a space.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TextLable(string txt, bool huanhang = false)
        {
            string[] parts = txt.Split(new char[] { ' ' });
            this.Text = parts[0];
            this.Point = new PointF(0f, 0f);
            this.Alignment = int.Parse(parts[4]);
            this.FontSize = 9;
            this.Color = Color.Black;
            this.Sign = new Tuple<int, int>(0, 0);
            this.dPoint = new PointF((float)int.Parse(parts[1]), (float)int.Parse(parts[2]));
            // With huanhang set, the parsed offset is thrown away and the label sits on the base
            // point.
            while (huanhang)
            {
                this.dPoint = default(PointF);
                break;
            }
            this.Mark = null;
            this.huansuan = true;
            this.Rotate = true;
            this.Angle = int.Parse(parts[3]);
            // Rotate is set true first, so only a parsed angle of 0 turns rotation off.
            while (this.Angle == 0)
            {
                this.Rotate = false;
                return;
            }
        }

        /// <summary>
        /// Draws at tpt plus dPoint. A null Text draws nothing and leaves Sign unchanged. The angle
        /// is forced to 0 when Rotate is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(DrawContext g, Font fot, PointF tp0, PointF tpt, Tuple<int, int> tu)
        {
            while (this.Text != null)
            {
                Color color = this.Color;
                this.Sign = tu;
                string text = string.Empty;
                // text starts empty, so this loop body always runs exactly once, even when Text is
                // an empty string.
                while (string.IsNullOrEmpty(text))
                {
                    text = this.Text;
                    int angle = this.Angle;
                    while (!this.Rotate)
                    {
                        angle = 0;
                        break;
                    }
                    while (this.Mark != null)
                    {
                        // A label with a Mark is drawn, and registered, in light grey instead of
                        // its own colour.
                        color = Color.FromArgb(226, 226, 226);
                        break;
                    }
                    g.SetMark(new TextMark(text, new PointF(tpt.X + this.dPoint.X, tpt.Y + this.dPoint.Y), angle, this.Alignment, fot.Size, color, tu));
                    g.DrawString(text, fot, color, tpt.X + this.dPoint.X, tpt.Y + this.dPoint.Y, this.Alignment, angle);
                    return;
                }
                return;
            }
        }

        /// <summary>
        /// Like the other Draw, but it can also draw a tag above the text, can swap in a font of a
        /// given size, and draws the text in red when fream is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(DrawContext g, Font fot, PointF tpt, Tuple<int, int> tu, bool fream, string tag, bool isdraw, int fontsize)
        {
            while (this.Text != null)
            {
                SizeF sizeF = g.MeasureString(this.Text, fot);
                this.Sign = tu;
                Color color = this.Color;
                string text = string.Empty;
                while (string.IsNullOrEmpty(text))
                {
                    text = this.Text;
                    int angle = this.Angle;
                    while (!this.Rotate)
                    {
                        angle = 0;
                        break;
                    }
                    // The mark is recorded before the font is swapped and the colour changed, so
                    // it carries the passed font's size and the label's own colour.
                    g.SetMark(new TextMark(text, new PointF(tpt.X + this.dPoint.X, tpt.Y + this.dPoint.Y), angle, this.Alignment, fot.Size, color, tu));
                    while (isdraw)
                    {
                        // Drawn one text height up, less 3 units, so the tag sits just above the
                        // label in dark blue; the offset is along Y only, even for a rotated
                        // label.
                        g.DrawString(tag, fot, Color.FromArgb(0, 0, 160), tpt.X + this.dPoint.X, tpt.Y + this.dPoint.Y - sizeF.Height + 3f, this.Alignment, angle);
                        break;
                    }
                    while (!this.huansuan)
                    {
                        fot = new Font(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42574), (float)fontsize);
                        break;
                    }
                    color = ((!fream) ? this.Color : Color.Red);
                    g.DrawString(text, fot, color, tpt.X + this.dPoint.X, tpt.Y + this.dPoint.Y, this.Alignment, angle);
                    return;
                }
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextLable Clone()
        {
            // Goes through the public constructor, so Mark is dropped and FontSize and Color
            // return to 9 and black rather than being copied.
            return new TextLable(this.Text, this.Point, this.Angle, this.Alignment, this.Sign, this.dPoint, this.huansuan, this.Rotate, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Drawframe(DrawContext g, string txt, PointF pt, double a, Font f, int alignment)
        {
            SizeF sizeF = g.MeasureString(txt, f);
            // Converts degrees to radians and rounds cos and sin to two decimals, so 90° gives
            // exactly (0, 1).
            double radians = a * 3.1415926535897931 / 180.0;
            float cos = (float)Math.Round(Math.Cos(radians), 2);
            float sin = (float)Math.Round(Math.Sin(radians), 2);
            // Alignment bit 1 leaves pt where it is along the text direction. Otherwise bit 2
            // moves it back by half the width, and without bit 2 it moves forward by half the
            // width.
            while ((alignment & 1) != 1)
            {
                if ((alignment & 2) == 2)
                {
                    pt.X -= cos * sizeF.Width / 2f;
                    pt.Y -= sin * sizeF.Width / 2f;
                }
                else
                {
                    pt.X += cos * sizeF.Width / 2f;
                    pt.Y += sin * sizeF.Width / 2f;
                }
                break;
            }
            // Bit 4 moves pt half the text height across the text direction and bit 8 moves it a
            // full height; bit 4 wins if both are set.
            if ((alignment & 4) == 4)
            {
                pt.X -= sin * sizeF.Height / 2f;
                pt.Y += cos * sizeF.Height / 2f;
            }
            else if ((alignment & 8) == 8)
            {
                pt.X -= sin * sizeF.Height;
                pt.Y += cos * sizeF.Height;
            }
            PointF[] corners = new PointF[4];
            // Corners 0 and 1 lie half a width on each side of pt along the text, and corners 2
            // and 3 are one height across from them. For example, at 0° with alignment 0, width
            // 40, height 12 and pt (100,50), pt moves to (120,50) and the box is (100,50),
            // (140,50), (140,38), (100,38).
            corners[0] = new PointF(pt.X - cos * sizeF.Width / 2f, pt.Y - sin * sizeF.Width / 2f);
            corners[1] = new PointF(pt.X + cos * sizeF.Width / 2f, pt.Y + sin * sizeF.Width / 2f);
            corners[2] = new PointF(corners[1].X + sin * sizeF.Height, corners[1].Y - cos * sizeF.Height);
            corners[3] = new PointF(corners[0].X + sin * sizeF.Height, corners[0].Y - cos * sizeF.Height);
            using (Pen pen = new Pen(Color.Red, 1f))
            {
                g.DrawPolygon(pen, corners);
            }
        }
    }
}
