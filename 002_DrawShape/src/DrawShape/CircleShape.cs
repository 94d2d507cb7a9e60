/*
 * Represents an ellipse by an integer centre and two radii, m_Width horizontally and m_Height
 * vertically, and implements the IShape operations on that state. Draw, GetGrip and Transform each
 * derive the same four extreme points (centre plus or minus each radius) from these fields, while
 * Drag and MoveGrip change the centre or radii in place. GetGrip numbers its handles 0 to 4 and
 * MoveGrip switches on those numbers, so the two must change together. WriteTo and ReadFrom store
 * the same fields as a sequence of 32-bit integers, with ReadFrom branching on the file version to
 * accept older layouts.
 */
using DrawingTools;
using Grand;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DrawShape {
    public partial class CircleShape : IShape {
        /// <summary>
        /// Bit flags; Draw only tests bit 0, which switches the pen to red.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int  m_status = 0;
        public  int Status {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.m_status;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.m_status = value;
            }
        } //状态

        int m_lineWidth = 1;//线宽度
        public int LineWidth {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.m_lineWidth;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.m_lineWidth = value;
            }
        }

        DashStyle m_lineType = DashStyle.Solid;//线类型
        public DashStyle LineType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.m_lineType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.m_lineType = value;
            }
        }

        /// <summary>
        /// These are radii, not the full box size: Draw spans twice each value around the centre.
        /// </summary>
        int m_Width = 0, m_Height = 0;
        public int Width {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.m_Width;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.m_Width = value;
            }
        }
        public int Height {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.m_Height;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.m_Height = value;
            }
        }
        /// <summary>
        /// Centre of the ellipse in integer world coordinates.
        /// </summary>
        Point p;
        public Point Point {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.p;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                this.p = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CircleShape()
            : base() {
            this.p = new Point();
            this.m_Width = this.m_Height = 0;
            this.m_lineWidth = 1;
            this.m_lineType = DashStyle.Solid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CircleShape(PointF p, int r)
            : base() {
            this.p = new Point();
            this.m_Width = this.m_Height = 0;
            this.m_lineWidth = 1;
            this.m_lineType = DashStyle.Solid;

            // The PointF is truncated toward zero, so (3.9, -2.7) becomes (3, -2).
            this.p = new Point((int)p.X, (int)p.Y);
            // The single value r serves as both radii, giving a circle.
            this.m_Width = r;
            this.m_Height = r;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CircleShape(PointF p, int width, int height)
            : base() {
            this.p = new Point();
            this.m_Width = this.m_Height = 0;
            this.m_lineWidth = 1;
            this.m_lineType = DashStyle.Solid;

            this.p = new Point((int)p.X, (int)p.Y);
            this.m_Width = width;
            this.m_Height = height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(DrawContext g, object mark, bool isDraw, bool drawWZ) {
            // Colour is decided in order: default dark blue, black when the grid is shown, red
            // when selected, so selection wins over the grid setting. The using block disposes the
            // pen after each call.
            using (Pen pen = new Pen(Color.FromArgb(0, 0, 160), (float)this.LineWidth)) {
                if (ShapeGeometry.ShowGrid)
                    pen.Color = Color.Black;
                if ((this.Status & 1) == 1)
                    pen.Color = Color.Red;
                pen.DashStyle = this.LineType;
                if(ShapeGeometry.AntiAliasText) {
                    g.Smoothing(true);
                }
                // The box spans centre minus radius to centre plus radius: centre (100, 50) with
                // radii 20 and 10 gives the box at (80, 40) sized 40 by 20.
                g.DrawEllipse(pen, this.p.X - this.m_Width, this.p.Y - this.m_Height, this.m_Width * 2, this.m_Height * 2);
                // Smoothing is turned off after every draw, whether or not it was turned on, so
                // later shapes start without it.
                g.Smoothing(false);
            }
        }//Draw
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IShape Clone() {
            CircleShape data = new CircleShape();
            data.p = this.p;
            data.m_Width = this.m_Width;
            data.m_Height = this.m_Height;
            data.LineType = this.LineType;
            data.LineWidth = this.LineWidth;
            data.Status = this.Status;
            return data;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Drag(float x, float y, object mark) {
            // Offsets are truncated to whole units, so a drag of 0.7 leaves the centre where it
            // was.
            this.p.X += (int)x;
            this.p.Y += (int)y;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveGrip(Grip g, float x, float y) {
            // Grips whose Sign is not a boxed int are ignored.
            if (!(g.Sign is int))
                return;
            switch ((int)g.Sign) {
                case 0: Drag(x, y, null); break;
                // Signs 1 and 3 are the left and right grips from GetGrip; moving either sets both
                // radii to the same distance from the centre, so the shape becomes a circle again.
                case 1:
                case 3:
                    {
                        Point tp = Point.Round(g.Location);
                        tp.X += (int)x;
                        tp.Y += (int)y;
                        m_Width = m_Height = (int)ShapeGeometry.DistanceInt(Point.Round(tp), p);
                    }
                    break;
                // Signs 2 and 4, the top and bottom grips, change only the vertical radius and
                // leave the horizontal one as it is.
                default:
                    {
                        Point tp = Point.Round(g.Location);
                        tp.X += (int)x;
                        tp.Y += (int)y;
                        m_Height = (int)ShapeGeometry.DistanceInt(Point.Round(tp), p);
                    }
                    break;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Transform(Matrix matrix) {
            // Only the four extreme points are transformed and the result is re-fitted as an
            // axis-aligned ellipse, so a rotation or shear is not kept as such.
            PointF[] pts = new PointF[]{
                    new PointF(this.p.X-this.m_Width,this.p.Y),
                    new PointF(this.p.X+this.m_Width,this.p.Y),
                    new PointF(this.p.X,this.p.Y-this.m_Height),
                    new PointF(this.p.X,this.p.Y+this.m_Height),
            };
            matrix.TransformPoints(pts);
            var r = ShapeGeometry.BoundsOf(pts);
            this.p = Point.Round(new PointF(r.X + r.Width / 2, r.Y + r.Height / 2));
            // Elements lists M11, M12, M21, M22, then the offsets. Example: a circle at (10, 10)
            // with radius 5 under a pure horizontal scale of 2 maps its points to x from 10 to 30
            // and y from 5 to 15; the box enclosing them gives centre (20, 10), and the first
            // branch sets the horizontal radius to 10 while the vertical one stays 5.
            float[] m = matrix.Elements;
            if (m[0] != 1 && m[1] == 0 && m[2] == 0 && m[3] == 1)
                this.m_Width = (int)(r.Width / 2);
            else {
                this.m_Width = (int)(r.Width / 2);
                this.m_Height = (int)(r.Height / 2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetGrip(List<Grip> grips) {
            Grip g0 = new Grip(this.p.X, this.p.Y, 0);
            Grip g1 = new Grip(this.p.X - this.m_Width, this.p.Y, 1);
            Grip g2 = new Grip(this.p.X, this.p.Y - this.m_Height, 2);
            Grip g3 = new Grip(this.p.X + this.m_Width, this.p.Y, 3);
            Grip g4 = new Grip(this.p.X, this.p.Y + this.m_Height, 4);

            grips.Add(g0);
            grips.Add(g1);
            grips.Add(g2);
            grips.Add(g3);
            grips.Add(g4);
        }

        #region 读写
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void WriteTo(FStream f) {
            // Layout: 3, 0, line-type code, line width, centre X, centre Y, horizontal radius,
            // vertical radius.
            f.WriteInt32(3);
            f.WriteInt32(0);
            // Only Solid (1) and Dash (2) have codes; any other dash style is stored as 1 and
            // therefore reloads as Solid.
            if (this.LineType == DashStyle.Solid) f.WriteInt32(1);
            else if (LineType == DashStyle.Dash) f.WriteInt32(2);
            else f.WriteInt32(1);
            f.WriteInt32(LineWidth);
            f.WriteInt32(this.Point.X);
            f.WriteInt32(this.Point.Y);
            f.WriteInt32(this.Width);
            f.WriteInt32(this.Height);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ReadFrom(FStream f, int ver) {
            // For ver > 5 the fields read here line up with everything WriteTo writes after its
            // first value; versions 3 and below have no leading value to skip.
            if (ver > 3) f.ReadInt32();
            int t = f.ReadInt32();
            // An unknown code leaves LineType unchanged, which is Solid for a freshly constructed
            // shape.
            if (t == 1) this.LineType = DashStyle.Solid;
            else if (t == 2) this.LineType = DashStyle.Dash;
            this.LineWidth = f.ReadInt32();
            // Files before version 5 carry one extra integer between line width and centre; it is
            // read and dropped.
            if (ver < 5) f.ReadInt32();
            this.Point = new Point(f.ReadInt32(), f.ReadInt32());
            this.Width = f.ReadInt32();
            // Files up to version 5 store a single radius, so Height copies Width and the shape
            // loads as a circle.
            if (ver > 5)
                this.Height = f.ReadInt32();
            else
                this.Height = this.Width;
            return true;
        }
        #endregion
    }
}
