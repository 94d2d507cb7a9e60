/*
 * Wraps a single TextLable as a drawable shape whose Tag picks a letter drawn with the label and
 * whose identity, the tuple (3, Tag), is written into the label's Sign on every draw. SetTextMark
 * and ChangeHS react only to marks of type 3, the same type Draw uses, so edits and highlighting
 * reach the label through this tuple. Drag, Transform, SetTextMark and ChangeHS read the label out
 * of Text, change it and assign it back. WriteTo and ReadFrom store the label's text, two points,
 * angle, alignment and the huansuan flag, with ReadFrom accepting older layouts by version.
 */
using DrawingTools;
using Etable;
using Grand;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace DrawShape {
    public partial class DataTextShape : IShape {
        int size = 9;
        public int FontSize {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.size;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.size = value;
            }
        }
        
        /// <summary>
        /// Bit 0 marks the shape as selected; Draw colours the label red only when this bit is set
        /// and the incoming mark names this shape.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int m_status = 0;
        public int Status {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.m_status;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.m_status = value;
            }
        }//状态

        TextLable text;
        public TextLable Text {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.text;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.text = value;
            }
        }

        /// <summary>
        /// Zero-based index of the letter drawn with the label; -1 means no letter.
        /// </summary>
        int m_tag=-1;
        public int Tag {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.m_tag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set {
                this.m_tag = value;
            }
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTextShape()
            : base() {
                this.size = 9;
                this.text = new TextLable();
                this.m_tag = -1;
            }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTextShape(TextLable textLable)
            : base() {
                this.size = 9;
                this.text = new TextLable();
                this.m_tag = -1;
                this.Text = textLable;
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(DrawContext g, object mark, bool isDraw, bool drawWZ) {
            // index stays null unless mark is a TextMark whose Mark is a Tuple<int, int>, in which
            // case it names the shape the caller wants highlighted.
            Tuple<int, int> index = null;
            if (mark != null && mark is TextMark) {
                TextMark tm = (TextMark)mark;
                if (tm != null && tm.Mark is Tuple<int, int>) {
                    index = tm.Mark as Tuple<int, int>;
                }
            }
            // A fresh font of FontSize points is built on every call and disposed at the end.
            Font font = new Font("宋体", this.FontSize);
            Tuple<int, int> mark1 = new Tuple<int, int>(3, this.m_tag);
            // Tag 0 gives code 65, decoded as the letter A, tag 1 gives B; tags from 63 upward
            // give bytes outside 7-bit ASCII and do not map to letters.
            int num = m_tag + 65;//对应的字母
            string s = "";
            ASCIIEncoding ascii = new ASCIIEncoding();
            byte[] bytestr = new byte[] { (byte)num };
            s = ascii.GetString(bytestr);
            if (this.m_tag < 0)
                s = "";
            TextLable txt = this.Text;
            // Sign is reset to (3, Tag) on each draw, overriding whatever the label was built
            // with, such as the (0, 0) from ParseFromArgs.
            txt.Sign = mark1;

            // Selected and named by the mark turns red; selected but not named keeps its current
            // colour; unselected always reverts to black.
            if ((Status&1)==1 ) {//选中
                if (index != null && index.Item1 == 3 && index.Item2 == this.m_tag) {
                    txt.Color = Color.Red;
                }
            }
            else
                txt.Color = Color.Black;
            this.Text = txt;
            // The highlight flag passed here uses the same test on index, without the Status
            // check.
            this.Text.Draw(g, font, this.Text.Point, mark1, index != null && index.Item1 == 3 && index.Item2 == this.m_tag, s, isDraw, this.FontSize);
            if (font != null)
                font.Dispose();
        }//Draw
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Drag(float x, float y, object mark) {
            // The label is copied out, its anchor moved and the copy assigned back through the
            // Text setter; dPoint is left unchanged.
            TextLable t = this.Text;
            t.Point.X += x;
            t.Point.Y += y;
            Text = t;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTextMark(TextMark textMark) {
           // Marks that are not a Tuple<int, int> are ignored.
           if (textMark.Mark is Tuple<int, int>) {
                Tuple<int, int> index = (Tuple<int, int>)textMark.Mark;
                // Masking with 0x7fff keeps the low 15 bits, so a type with bit 15 set still
                // counts as 3.
                int type = index.Item1& 0x7fff;//屏蔽符号位值
                if (type == 3) {
                    string ty = textMark.Text;
                    // Text of the form digits_RPT_TEXT_digits is shortened by replacing RPT_TEXT_
                    // with R, so "12_RPT_TEXT_7" becomes "12_R7"; the IndexOf > 0 test needs at
                    // least one character before the marker.
                    if (ty.Length > 4 && ty.IndexOf("RPT_TEXT_") > 0 && Regex.IsMatch(ty,@"^[0-9]+_RPT_TEXT_[0-9]+$")) {
                        ty = ty.Replace("RPT_TEXT_", "R");
                        textMark.Text = ty;
                    }
                    TextLable tmpText = Text;
                    // With huansuan set and a mark text like R3, the label text is rebuilt by
                    // ShapeGeometry.FormatDimensionText from the mark and the current text; a
                    // rewritten value such as 12_R7 does not match this pattern and goes to the
                    // else branch.
                    if (tmpText.huansuan && Regex.IsMatch(textMark.Text,@"^R[0-9]+$")) {
                        tmpText.Text = ShapeGeometry.FormatDimensionText(textMark.Text, tmpText.Text);
                    }
                    else {
                        // Otherwise the label shows the mark text as is, and CommonSetup.p7 keeps
                        // it, which TextTool uses as the text for new labels.
                        tmpText.Text = ty;
                        CommonSetup.p7 = ty;
                    }
                    this.Text = tmpText;
                   
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveGrip(Grip g, float x, float y) {
           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeHS(bool isHuansuan, Tuple<int, int> tu) {
             // Only marks of type 3 change the flag; unlike SetTextMark there is no 0x7fff mask
             // here.
             if (tu.Item1 == 3) {
               TextLable tmpText = Text;
                tmpText.huansuan = isHuansuan;
                Text = tmpText;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Transform(Matrix matrix) {
            // Only the anchor point is mapped through the matrix; dPoint, Angle and FontSize stay
            // as they were.
            PointF[] pts = new PointF[] {this.Text.Point};
            matrix.TransformPoints(pts);
            TextLable t = this.Text;
            t.Point = pts[0];
            this.Text= t;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IShape Clone() {
            DataTextShape data = new DataTextShape();
            data.FontSize = this.FontSize;
            data.Text = this.Text;
            data.Tag = this.Tag;
            data.Status = this.Status;
            return data;
        }
        /// <summary>
        /// Adds no grips, so there is no handle for MoveGrip to act on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetGrip(List<Grip> grips) {
            
        }

        #region 读写
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void WriteTo(FStream f) {
            // Layout: 5, 1, font size, UTF-8 text, anchor X and Y, dPoint X and Y, angle,
            // alignment byte, huansuan; coordinates are truncated to integers, so 10.8 is stored
            // as 10.
            f.WriteInt32(5);
            f.WriteInt32(1);
            f.WriteInt32(this.FontSize);
            f.WriteText(this.Text.Text, Encoding.UTF8);
            f.WriteInt32((int)this.Text.Point.X);
            f.WriteInt32((int)this.Text.Point.Y);
            f.WriteInt32((int)this.Text.dPoint.X);
            f.WriteInt32((int)this.Text.dPoint.Y);
            f.WriteInt32((int)this.Text.Angle);
            ((ArrayStream)f).WriteByte((byte)this.Text.Alignment);
            f.WriteBool(this.Text.huansuan);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ReadFrom(FStream f,int ver) {
            // Before version 5 an extra leading integer is skipped, and version 4 adds one more;
            // from version 5 on, t is the value WriteTo writes second.
            if (ver < 5) f.ReadInt32();
            if (ver == 4) {
                int jj = f.ReadInt32();
            }
            // t picks the coordinate format in the newer layout: 0 reads floats, any other value
            // reads integers, and WriteTo always writes 1.
            int t = f.ReadInt32();
            this.FontSize = f.ReadInt32();
            if (ver < 5) {//老文件
                // Old files hold a count of labels, but each one replaces Text, so only the last
                // survives; a count of 0 leaves the empty label from the constructor.
                int num = f.ReadInt32();
                for (int i = 0; i < num; i++) {
                    TextLable textLable = new TextLable();
                    textLable.Text = ShapeGeometry.ReadString(f);
                    textLable.Point = new PointF(f.ReadFloat(), f.ReadFloat());
                    textLable.dPoint = new PointF(f.ReadFloat(), f.ReadFloat());
                    textLable.Angle= f.ReadInt32();
                    textLable.Alignment = f.ReadInt32();
                    textLable.huansuan = f.ReadBool();
                    textLable.Color = Color.Black;
                    this.Text = textLable;
                }
            }
            else {
                TextLable textlable = new TextLable();
                // Versions 8 and later use the UTF-8 text that WriteTo writes; earlier ones use
                // ShapeGeometry.ReadString.
                if(ver>7)
                textlable.Text = f.ReadText(Encoding.UTF8);
                else
                    textlable.Text = ShapeGeometry.ReadString(f);
                if (t == 0) {
                    textlable.Point = new PointF(f.ReadFloat(), f.ReadFloat());
                    textlable.dPoint = new PointF(f.ReadFloat(), f.ReadFloat());
                }
                else {
                    textlable.Point = new PointF(f.ReadInt32(), f.ReadInt32());
                    textlable.dPoint = new PointF(f.ReadInt32(), f.ReadInt32());
                }
                textlable.Angle = f.ReadInt32();
                // Alignment is a full integer before version 7 and a single byte from version 7
                // on, matching WriteTo.
                if (ver < 7) 
                    textlable.Alignment = f.ReadInt32();
                else
                textlable.Alignment = ((ArrayStream)f).ReadByte();
                textlable.huansuan = f.ReadBool();
                // Colour is not stored, so every loaded label starts black.
                textlable.Color = Color.Black;
                this.Text = textlable;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ParseFromArgs(string[] p) {
            int fontsize = 9;
            if (p.Length > 3)
                fontsize = int.Parse(p[3]);
            TextLable t = new TextLable(p[0], new PointF(float.Parse(p[1]), float.Parse(p[2])), 0, fontsize, new Tuple<int,int>(0,0), PointF.Empty, true);
            this.Text = t;
            return true;
        }
        #endregion
    }
}
