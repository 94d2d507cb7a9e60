/*
 * Represents a circular arc by two endpoints and a bulge value, and draws it, edits it through
 * grips and serializes it. The bulge is the only curvature state. Constructors derive it from a
 * third point or from center, radius and angle text, MoveGrip recomputes it when the middle grip
 * moves, and GetBulgePath turns it into a sweep of four times its value in degrees. GetGrip and
 * MoveGrip share the sign numbers 0 (middle), 1 (start) and 2 (end). The nested ArcDrawTool builds
 * a new arc from two left clicks, stretching the end point as the mouse moves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grand;
using System.Drawing.Drawing2D;
using DrawingTools;

namespace DrawShape
{
    public class ArcShape : IShape
    {
        #region Property

        private Point m_StartPoint;
        private Point m_EndPoint;
        // positive is clockwise, negative is counter clockwise
        // 1/100 degree
        private int m_Bulge;
        /// <summary>
        /// Bit 0 of the status makes Draw use a red pen instead of the default dark blue.
        /// </summary>
        private int m_Status;

        public int Status
        {
            get { return this.m_Status; }
            set { this.m_Status = value; }
        }
        private int m_LineWidth;

        public int LineWidth
        {
            get { return m_LineWidth;}
            set { m_LineWidth = value; }
        }

        private DashStyle m_LineType;

        public DashStyle LineType
        {
            get { return m_LineType; }
            set { m_LineType = value; }
        }



        public Point StartPoint
        {
            get { return m_StartPoint; }
            set { m_StartPoint = value; }
        }

        public Point EndPoint
        {
            get { return m_EndPoint; }
            set { m_EndPoint = value; }
        }

        public int Bulge
        {
            get { return m_Bulge; }
            set { m_Bulge = value; }
        }

        /// <summary>
        /// Same point GetGrip places the middle grip on, computed from the current endpoints and
        /// bulge.
        /// </summary>
        public PointF MidPoint
        {
            get
            {
                return ShapeGeometry.BulgeOffsetPoint(m_StartPoint.X, m_StartPoint.Y, m_EndPoint.X, m_EndPoint.Y, m_Bulge);
            }
        }

        #endregion

        #region Constructor

        public ArcShape()
        {
            m_StartPoint = new Point();
            m_EndPoint = new Point();
            // A bulge of 20 gives an 80 degree sweep when drawn, since GetBulgePath sweeps Bulge *
            // 4 degrees.
            m_Bulge = 20;// default
            m_LineWidth = 1;
            m_LineType = DashStyle.Solid;
        }

        public ArcShape(Point sp, Point ep, int b)
        {
            m_StartPoint = new Point();
            m_EndPoint = new Point();
            m_Bulge = 20;// default
            m_LineWidth = 1;
            m_LineType = DashStyle.Solid;
            m_StartPoint = sp;
            m_EndPoint = ep;
            m_Bulge = b;
        }

        /// <summary>
        /// Derives the bulge from a third point: the signed angle, in whole degrees, between the
        /// start-to-chord-midpoint direction and the start-to-point direction.
        /// </summary>
        public ArcShape(Point sp, Point ep, Point mp)
        {
            m_StartPoint = new Point();
            m_EndPoint = new Point();
            m_Bulge = 20;// default
            m_LineWidth = 1;
            m_LineType = DashStyle.Solid;
            m_StartPoint = sp;
            m_EndPoint = ep;

            // Integer halving truncates here, but only the direction of this vector is used.
            Point startMid = new Point((m_EndPoint.X - m_StartPoint.X) / 2, (m_EndPoint.Y - m_StartPoint.Y) / 2);
            Point startMouse = new Point(mp.X - m_StartPoint.X, mp.Y - m_StartPoint.Y);
            // 중간, 마우스 포인트와의 차이 각도.
            float midradian = (float)Math.Atan2(startMid.Y, startMid.X);
            float mouseradian = (float)Math.Atan2(startMouse.Y, startMouse.X);
            int midangle = (int)((midradian / Math.PI) * 180.0);
            int mouseangle = (int)((mouseradian / Math.PI) * 180.0);
            // Raising mouseangle to at least midangle makes length zero or negative, and the -180
            // fold then maps large differences back to a small positive angle. Example: midangle 0
            // and mouseangle -30 becomes 330, giving length -330, which folds to 30; mouseangle 30
            // gives length -30 directly.
            while (mouseangle < midangle)
                mouseangle += 360;
            
            int length = midangle - mouseangle;
            if (length > 180)
                length = 360 - length;
            if (length < -180)
                length = 360 + length;
            m_Bulge = length;
        }

        /// <summary>
        /// Same computation as the Point overload, but the angles use the unrounded float
        /// coordinates while the stored endpoints are rounded.
        /// </summary>
        public ArcShape(PointF sp, PointF ep, PointF mp)
        {
            m_StartPoint = new Point();
            m_EndPoint = new Point();
            m_Bulge = 20;// default
            m_LineWidth = 1;
            m_LineType = DashStyle.Solid;
            m_StartPoint = Point.Round(sp);
            m_EndPoint = Point.Round(ep);

            PointF startMid = new PointF((ep.X - sp.X) / 2, (ep.Y - sp.Y) / 2);
            PointF startMouse = new PointF(mp.X - sp.X, mp.Y - sp.Y);
            // 중간, 마우스 포인트와의 차이 각도.
            float midradian = (float)Math.Atan2(startMid.Y, startMid.X);
            float mouseradian = (float)Math.Atan2(startMouse.Y, startMouse.X);
            int midangle = (int)((midradian / Math.PI) * 180.0);
            int mouseangle = (int)((mouseradian / Math.PI) * 180.0);
            while (mouseangle < midangle)
                mouseangle += 360;

            int length = midangle - mouseangle;
            if (length > 180)
                length = 360 - length;
            if (length < -180)
                length = 360 + length;
            m_Bulge = length;
        }

        /// <summary>
        /// Expects at least five integer strings: center X, center Y, radius, start angle and end
        /// angle. int.Parse throws on non-numeric text and a short array throws
        /// IndexOutOfRangeException. Each endpoint is the center plus the radius along its angle's
        /// direction, truncated to int.
        /// </summary>
        public ArcShape(string[] arc)
        {
            m_StartPoint = new Point();
            m_EndPoint = new Point();
            m_Bulge = 20;// default
            m_LineWidth = 1;
            m_LineType = DashStyle.Solid;

            int c = int.Parse(arc[0]);
            int c2 = int.Parse(arc[1]);
            int r = int.Parse(arc[2]);
            int sa = int.Parse(arc[3]);
            int ea = int.Parse(arc[4]);

            PointF cp = new PointF((float)c, (float)c2);
            PointF sv = ShapeGeometry.DirectionFromAngle(sa);
            PointF ev = ShapeGeometry.DirectionFromAngle(ea);

            m_StartPoint = new Point((int)(cp.X + (sv.X * r)), (int)(cp.Y + (sv.Y * r)));
            m_EndPoint = new Point((int)(cp.X + (ev.X * r)), (int)(cp.Y + (ev.Y * r)));

            int lengthangle = ea - sa;
            // lengthangle / 4 is integer division before conversion, matching the Bulge * 4 sweep
            // in GetBulgePath. Example: start 0 and end 180 give bulge 45, drawn as a 180 degree
            // sweep; a span of 364 degrees or more in magnitude exceeds 90 and resets the bulge to
            // 0.
            float bulge = lengthangle / 4;
            if (Math.Abs(bulge) > 90f)
                bulge = 0;
            m_Bulge = (int)bulge;
        }

        #endregion

        #region Member

        public void Draw(DrawContext g, object mark, bool isDraw, bool drawWZ)
        {
            // Endpoints that ShapeGeometry.IsNear judges close draw nothing, so a freshly started
            // arc stays invisible until its end point moves away.
            if (ShapeGeometry.IsNear(m_StartPoint, m_EndPoint))
                return;

            // The pen is created on each call and disposed at the end; smoothing is turned on only
            // around this one path.
            Pen p = new Pen(Color.FromArgb(0, 0, 160), LineWidth);
            p.DashStyle = this.LineType;
            if ((Status & 1) == 1)
                p.Color = Color.Red;

            using (GraphicsPath path = GetBulgePath(g))
            {
                g.Smoothing(true);
                g.DrawPath(p, path);
                g.Smoothing(false);
            }
            p.Dispose();
        }

        /// <summary>
        /// Finds the circle center for the bulge and takes the radius as the start point's distance
        /// from it. It then adds an arc over that circle's bounding square, starting at the start
        /// point's angle in degrees and sweeping Bulge * 4 degrees. The caller owns and disposes
        /// the returned path.
        /// </summary>
        private GraphicsPath GetBulgePath(DrawContext a)
        {
            GraphicsPath path = new GraphicsPath();
            PointF c = ShapeGeometry.BulgeCenter(StartPoint.X, StartPoint.Y, EndPoint.X, EndPoint.Y, Bulge);
            float dx = StartPoint.X - c.X;
            float dy = StartPoint.Y - c.Y;
            float r = (float)Math.Sqrt(dx * dx + dy * dy);
            RectangleF rect = new RectangleF(c.X - r, c.Y - r, r * 2.0f, r * 2.0f);
            float sa = (float)(Math.Atan2((double)dy, (double)dx) * (180 / Math.PI));
            path.AddArc(rect, sa, Bulge * 4);
            return path;
        }

        /// <summary>
        /// Copies every field, including Status, into a new arc so later edits of either do not
        /// affect the other.
        /// </summary>
        public IShape Clone()
        {
            ArcShape temp = new ArcShape();

            temp.StartPoint = m_StartPoint;
            temp.EndPoint = m_EndPoint;
            temp.Bulge = m_Bulge;
            temp.LineType = LineType;
            temp.LineWidth = LineWidth;
            temp.Status = Status;
            return temp;
        }

        /// <summary>
        /// Offsets are cast to int, truncating toward zero, so a drag of 2.9 moves both endpoints
        /// by 2 and moves smaller than 1 are lost.
        /// </summary>
        public void Drag(float x, float y, object mark)
        {
            m_StartPoint.X = m_StartPoint.X + (int)x;
            m_StartPoint.Y = m_StartPoint.Y + (int)y;

            m_EndPoint.X = m_EndPoint.X + (int)x;
            m_EndPoint.Y = m_EndPoint.Y + (int)y;
        }

        /// <summary>
        /// Sign values match GetGrip: 0 recomputes the bulge, 1 moves the start point and 2 moves
        /// the end point. Any other sign, or a sign that is not an int, is ignored.
        /// </summary>
        public void MoveGrip(Grip g, float x, float y)
        {
            if (g.Sign is int)
            {
                if ((int)g.Sign == 0)
                {
                    // 중심점.
                    PointF normalPoint = ShapeGeometry.DirectionBetween(m_StartPoint, m_EndPoint); // 시작점과 끝점에서 법선 벡터 구하기.
                    // Rotating the chord direction by 90 degrees gives the normal used to measure
                    // how far the grip sits off the chord.
                    normalPoint = new PointF(-normalPoint.Y, normalPoint.X);
                    float height = ShapeGeometry.DistanceInt(m_StartPoint, m_EndPoint) * 0.5f; // 시작점과 끝점사이의 거리 반을 구함.
                    // Signed distance of the moved grip position from the start point, measured
                    // along the normal.
                    float width = (g.Location.X + x - m_StartPoint.X) * normalPoint.X + (g.Location.Y + y - m_StartPoint.Y) * normalPoint.Y;
                    // 이동한 점과 시작점에서의 거리를 구함(실질적으로 시작점에서 그립포인트를 이은 선을 구함).
                    float theta = (float)(Math.Atan(Math.Abs(width) / height) * 180.0 / Math.PI);

                    if (width > 0)
                        theta = -theta;

                    this.m_Bulge = (int)theta;
                    
                }
                else if ((int)g.Sign == 1)
                {
                    m_StartPoint.X = m_StartPoint.X + (int)x;
                    m_StartPoint.Y = m_StartPoint.Y + (int)y;
                }
                else if ((int)g.Sign == 2)
                {
                    m_EndPoint.X = m_EndPoint.X + (int)x;
                    m_EndPoint.Y = m_EndPoint.Y + (int)y;
                }
                
            }
        }

        /// <summary>
        /// Only the endpoints are transformed and rounded; the bulge is left as it is, so the sweep
        /// angle does not change with the matrix.
        /// </summary>
        public void Transform(Matrix matrix)
        {
            PointF[] pts = new PointF[] { 
                new PointF((float)m_StartPoint.X, (float)m_StartPoint.Y),
                new PointF((float)m_EndPoint.X, (float)m_EndPoint.Y) };

            matrix.TransformPoints(pts);
            m_StartPoint = Point.Round(pts[0]);
            m_EndPoint = Point.Round(pts[1]);
        }

        /// <summary>
        /// Grips are added in the order start (sign 1), end (sign 2), middle (sign 0).
        /// </summary>
        public void GetGrip(List<Grip> grips)
        {
            // 시작 점.
            Grip start = new Grip((float)m_StartPoint.X, (float)m_StartPoint.Y, 1);
            // 끝 점.
            Grip end = new Grip((float)m_EndPoint.X, (float)m_EndPoint.Y, 2);

            PointF vCenter = ShapeGeometry.BulgeOffsetPoint(m_StartPoint.X, m_StartPoint.Y, m_EndPoint.X, m_EndPoint.Y, m_Bulge);
            Grip c = new Grip(vCenter.X, vCenter.Y, 0);

            grips.Add(start);
            grips.Add(end);
            grips.Add(c);
        }
        #endregion

        #region Override

        /// <summary>
        /// Writes a 0x04 tag, a 0, the line type code (1 for Solid, 2 for Dash), then the width,
        /// start X and Y, end X and Y, and bulge, all as 32-bit ints.
        /// </summary>
        internal void WriteData(FStream a)
        {
            a.WriteInt32(0x04);
            a.WriteInt32(0);
            if (LineType == DashStyle.Solid)
                a.WriteInt32(1);
            else if (LineType == DashStyle.Dash)
                a.WriteInt32(2);
            a.WriteInt32(LineWidth);
            a.WriteInt32(StartPoint.X);
            a.WriteInt32(StartPoint.Y);
            a.WriteInt32(EndPoint.X);
            a.WriteInt32(EndPoint.Y);
            a.WriteInt32(Bulge);
        }

        /// <summary>
        /// The value a selects the layout: above 3, one leading int is read and dropped; below 5,
        /// one int after the width is dropped. The remaining fields follow WriteData's order after
        /// its tag. An unknown line type code leaves LineType unchanged, and the method returns
        /// true whatever it reads.
        /// </summary>
        internal bool ReadData(FStream reader, int a)
        {
            if (a > 3)
                reader.ReadInt32();
            int lt=reader.ReadInt32();
            if (lt == 1)
                LineType = DashStyle.Solid;
            else if (lt == 2)
                LineType = DashStyle.Dash;
            LineWidth = reader.ReadInt32();
            if (a < 5)
                reader.ReadInt32();
            StartPoint = new Point(reader.ReadInt32(), reader.ReadInt32());
            EndPoint = new Point(reader.ReadInt32(), reader.ReadInt32());
            Bulge = reader.ReadInt32();
            return true;
        }

        #endregion
        #region MouseHandler

        /// <summary>
        /// Two-click arc tool. The first left click creates an arc whose start and end are both the
        /// click point, and mouse moves drag its end point. The second left click adds it to the
        /// drawing unless its endpoints are near, then clears the active tool.
        /// </summary>
        internal class ArcDrawTool : ShapeEditing2.ShapeEditor
        {
            #region Event Handler

            public override void HandleMouseDown(MouseEventArgs pe)
            {
                if (pe.Button == MouseButtons.Left)
                {
                    // The mouse location is mapped through the canvas matrix so stored points are
                    // in drawing coordinates.
                    PointF pt = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, pe.Location);
                    if (Canvas.SelectedShape == null)
                    {
                        Canvas.SelectedShape = new ArcShape(Point.Round(pt), Point.Round(pt), 20);
                        (Canvas.SelectedShape as ArcShape).LineWidth = 1;
                    }
                    else
                    {
                        ArcShape temp = (ArcShape)(Canvas.SelectedShape);
                        if (!ShapeGeometry.IsNear(temp.StartPoint, temp.EndPoint))
                        {
                            Canvas.Drawing.Shapes.Add(Canvas.SelectedShape);
                        }

                        Canvas.SetActiveTool(null);
                    }
                }
            }

            public override void HandleMouseMove(MouseEventArgs pe)
            {
               
                if (Canvas.SelectedShape != null)
                {
                    
                    PointF pt = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, pe.Location);

                    ArcShape temp = (ArcShape)(Canvas.SelectedShape);
                    // The end point follows the pointer and the canvas repaints, so the arc
                    // updates live.
                    temp.EndPoint = Point.Round(pt);
                    Canvas.Invalidate();
                }

            }

            #endregion

        }

        #endregion
    }
}
