/*
 * A draggable handle for an EMuBanShape. It records where a drag began and ignores moves within 5
 * units of that start. A larger move either reshapes the owning shape or reshapes a fresh clone
 * kept in CopyShape. Drawing and hit testing work around the grip's own origin, and FitPoint snaps
 * a point onto another point's axes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CADDraw.MoBan
{
    public class Grip
    {
        internal static SolidBrush NormalBrush;
        internal static SolidBrush SelectedBrush;
        internal static SolidBrush CrossBrush;
        internal static SolidBrush CrossSelectedBrush;

        static Grip()
        {
            Grip.NormalBrush = new SolidBrush(Color.Plum);
            Grip.SelectedBrush = new SolidBrush(Color.Red);
            Grip.CrossBrush = new SolidBrush(Color.Green);
            Grip.CrossSelectedBrush = new SolidBrush(Color.LightGreen);
        }

        internal PointF StartPoint;
        internal PointF CurrentPoint;
        internal EMuBanShape Shape;
        internal EMuBanShape CopyShape;

        protected object mSign;
        public Grip()
        {
        }

        public Grip(float x, float y, object sign)
        {
            this.StartPoint = new PointF(x, y);
            this.CurrentPoint = this.StartPoint;
            mSign = sign;
        }

        public object Sign => mSign;

        internal bool MoveTo(PointF a, bool b)
        {
            // The offset is measured from StartPoint, not CurrentPoint, so start (10,10) and
            // a=(20,12) give 10 and 2. If b is false, Shape stays untouched and each call
            // re-clones it, so CopyShape holds only the latest offset.
            this.isEnd = b;
            float num = a.X - this.StartPoint.X;
            float num2 = a.Y - this.StartPoint.Y;
            if (Math.Abs(num) <= 5f && Math.Abs(num2) <= 5f)
            {
                // Inside the dead zone CurrentPoint is left unchanged.
                return false;
            }
            this.CurrentPoint = a;
            if (b)
            {
                this.Shape.DragGrip(this, num, num2);
            }
            else
            {
                this.CopyShape = this.Shape.Clone();
                this.CopyShape.DragGrip(this, num, num2);
            }
            return true;
        }
        private bool isEnd;

        public bool IsEnd
        {
            get
            {
                return this.isEnd;
            }
        }

        public virtual void Draw(Graphics g, int sele)
        {
            // Elements[0] is the horizontal scale, so the square stays 8 pixels wide at any zoom:
            // at scale 2 it spans 4 units.
            float scale = 1f / g.Transform.Elements[0];
            g.FillRectangles((sele != 1) ? Grip.NormalBrush : Grip.SelectedBrush, new RectangleF[1]
            {
                new RectangleF((0f - scale) * 4f, (0f - scale) * 4f, scale * 8f, scale * 8f)
       });
            // A sele of 1 uses the selected fill; any nonzero value adds the red outline.
            if (sele != 0)
            {
                Pen pen = new Pen(Color.Red, scale);
                try
                {
                    g.DrawRectangle(pen, (0f - scale) * 4f, (0f - scale) * 4f, scale * 8f, scale * 8f);
                }
                finally
                {
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                }
            }
        }

        public virtual bool Hit(int x, int y)
        {
            // x and y are relative to the grip centre, so a hit is within 7 units on each axis.
            if (Math.Abs(x) < 8)
            {
                return Math.Abs(y) < 8;
            }
            return false;
        }

        /// <summary>
        /// Each axis snaps independently within 30, so pt (100,50) and p1 (120,200) give (120,50).
        /// </summary>
        public static PointF FitPoint(PointF pt, PointF p1)
        {
            if (Math.Abs(p1.X - pt.X) < 30)
            {
                pt.X = p1.X;
            }
            if (Math.Abs(p1.Y - pt.Y) < 30)
            {
                pt.Y = p1.Y;
            }
            return pt;
        }
    }
}
