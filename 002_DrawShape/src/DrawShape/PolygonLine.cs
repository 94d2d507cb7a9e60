/*
 * Implements a polyline shape whose vertices are 16-bit integer points, each with a bulge that
 * bends the segment to the next vertex into an arc. Draw builds a GraphicsPath through CreatePath
 * and strokes it with a pen whose colour depends on grid mode and selection status. GetGrip emits
 * vertex grips tagged with an int index and arc grips tagged with a Tuple; MoveGrip branches on
 * that tag to either move a vertex or recompute a bulge. WriteTo and ReadFrom handle a binary
 * stream, ParseText reads a text record, and the nested PolylineTool builds a line from mouse
 * clicks with a trailing vertex that follows the cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using DrawingTools;

namespace DrawShape
{
    public class PolygonLine : IShape
    {
        /// <summary>
        /// Stays null until a two-point constructor, ReadFrom or ParseText fills it, and Draw needs
        /// at least two entries. A vertex's Bulge shapes the segment that starts at it, so
        /// CreatePath never reads the last vertex's bulge.
        /// </summary>
        public PolyPoint[] mVertexs;
        int mLineWidth = 1;
        DashStyle mLineType = DashStyle.Solid;
        bool mClose=false;
        public int Status { get; set; } //对象状态， 0正常 1被选中
        public int LineWidth
        {
            get { return mLineWidth; }
            set { mLineWidth = value; }
        }
        public DashStyle LineType
        {
            get { return mLineType; }
            set { mLineType = value; }
        }
        public bool Close
        {
            get { return mClose; }
            set { mClose = value; }
        }
        public PolygonLine()
        {
            mVertexs = null;
        }

        /// <summary>
        /// PolylineTool passes the same click point twice, so the second vertex starts on top of
        /// the first and then serves as the moving end point.
        /// </summary>
        public PolygonLine(Point p1, Point p2)
        {
            mVertexs = null;
            List<PolyPoint> pointList = new List<PolyPoint>();
            pointList.Add(new PolyPoint(p1.X, p1.Y, 0));
            pointList.Add(new PolyPoint(p2.X, p2.Y, 0));
            mVertexs = pointList.ToArray();
        }
        /// <summary>
        /// Pen colour precedence: dark blue by default, black when the grid is shown, and red when
        /// bit 0 of Status is set. The red check runs last, so it wins.
        /// </summary>
        public void Draw(DrawContext g, object mark, bool isDraw = true, bool drawWZ = true)
        {
            if (mVertexs == null || mVertexs.Length < 2) return;
            Pen pen = new Pen(Color.FromArgb(0, 0, 160), LineWidth);
            if (ShapeGeometry.ShowGrid)
                pen.Color = Color.Black;
            pen.DashStyle = LineType;
            if ((Status & 1) == 1)
                pen.Color = Color.Red;
            g.SetMark(StringResources.StringTable.GetString(4156));
            using (GraphicsPath gp = CreatePath(g))
            {
                // Smoothing is enabled only for this path when AntiAliasText is set. It is then
                // switched off unconditionally, which leaves the context with smoothing off
                // afterwards.
                if (ShapeGeometry.AntiAliasText) g.Smoothing(true);
                g.DrawPath(pen, gp);
                g.Smoothing(false);
            }
            pen.Dispose();
        }

        /// <summary>
        /// Walks consecutive vertex pairs, adding a straight line when the start vertex has zero
        /// bulge and an arc otherwise. Coordinates are truncated to int for lines. The caller owns
        /// and disposes the returned path.
        /// </summary>
        private GraphicsPath CreatePath(DrawContext g)
        {
            GraphicsPath path = new GraphicsPath();
            PolyPoint lastVertex = mVertexs[0];
            PolyPoint rera_v;
            for (int i = 1; i < mVertexs.Length; i++)
            {
                rera_v = mVertexs[i];
                //判断是直线还是圆弧
                if (lastVertex.Bulge == 0)
                {
                    path.AddLine((int)lastVertex.X, (int)lastVertex.Y, (int)rera_v.X, (int)rera_v.Y);
                }
                else if (lastVertex.Bulge != 0)
                {
                    //绘制圆弧
                    PointF cpoint = ShapeGeometry.BulgeCenter(lastVertex.X, lastVertex.Y, rera_v.X, rera_v.Y, lastVertex.Bulge);
                    // The radius is the distance from the start vertex to the arc centre, and
                    // AddArc needs the circle's bounding square, which has side 2r and is centred
                    // on cpoint.
                    float rx = lastVertex.X - cpoint.X;
                    float ry = lastVertex.Y - cpoint.Y;
                    float radius = (float)Math.Sqrt(rx * rx + ry * ry);
                    RectangleF rect = new RectangleF(cpoint.X - radius, cpoint.Y - radius, radius * 2, radius * 2);
                    // The start angle is in degrees, measured from the centre to the start vertex.
                    // The sweep is bulge times 4 degrees, so the bulge of 25 set by changeArc
                    // sweeps 100 degrees, and a negative bulge sweeps the other way.
                    float start_angle = (float)(Math.Atan2(ry, rx) * 180 / Math.PI);
                    path.AddArc(rect, start_angle, (float)(lastVertex.Bulge * 4));
                }
                // The figure is closed only after the final segment has been added, so the closing
                // edge runs from the last vertex back to the first.
                if (i == mVertexs.Length - 1 && Close)
                {
                    path.CloseFigure();
                }
                lastVertex = rera_v;
            }
            return path;
        }

        /// <summary>
        /// An int tag moves that vertex by the offset, truncated to int. A Tuple tag's Item1 is the
        /// arc's start vertex. The dragged grip position is projected onto the chord's
        /// perpendicular, and the bulge becomes atan(|dot| / half-chord) in degrees, negated when
        /// dot is positive. For example, when dot equals d the angle is 45, and it is stored as
        /// -45.
        /// </summary>
        public void MoveGrip(Grip g, float x, float y)
        {
            if (g.Sign is int)
            {
                int ii = (int)g.Sign;
                mVertexs[ii] = mVertexs[ii].Move((int)x, (int)y);
            }
            else if (g.Sign is Tuple<int,int>)
            {
                Tuple<int, int> tp=(Tuple<int, int>)g.Sign ;
                PointF sp = new PointF(mVertexs[tp.Item1].X, mVertexs[tp.Item1].Y);
                PointF ep = new PointF(mVertexs[tp.Item1 + 1].X, mVertexs[tp.Item1 + 1].Y);
                PointF temp = ShapeGeometry.DirectionBetween(sp, ep);
                //垂直向量
                temp = new PointF(-temp.Y, temp.X);
                float d = ShapeGeometry.DistanceF(sp, ep) / 2;
                float dot = (g.Location.X + x - sp.X) * temp.X + (g.Location.Y + y - sp.Y) * temp.Y;
                float angle = (float)(Math.Atan(Math.Abs(dot) / d) * 180 / Math.PI);
                if (dot > 0) angle = -angle;
                // The cast to short drops the fraction, so 44.9 degrees is stored as 44. LastPoint
                // is then snapped to the arc point for that stored angle.
                mVertexs[tp.Item1].Bulge = (short)angle;
                g.LastPoint = ShapeGeometry.BulgeOffsetPoint(sp.X, sp.Y, ep.X, ep.Y, angle);
            }
        }

        /// <summary>
        /// Offsets every vertex by the truncated amount. Move carries the bulge over unchanged, so
        /// arcs keep their sweep.
        /// </summary>
        public void Drag(float x, float y,object mark)
        {
            for (int i = 0; i < mVertexs.Length; i++)
            {
                mVertexs[i] = mVertexs[i].Move((int)x, (int)y);
            }
        }
        /// <summary>
        /// Each vertex is truncated to int, mapped through the matrix, and stored back as short.
        /// Bulges are left untouched.
        /// </summary>
        public void Transform(Matrix matrix)
        {
            for (int i = 0; i < mVertexs.Length; i++)
            {
                PointF pt = (PointF)ShapeGeometry.TransformPoint(matrix, new Point((int)mVertexs[i].X,(int)mVertexs[i].Y));
                mVertexs[i].X = (short)pt.X;
                mVertexs[i].Y = (short)pt.Y;
            }
        }
        /// <summary>
        /// 改变曲线中可点击的直线折点和圆弧折点
        /// </summary>
        public void changeArc(PointF p)
        {
            // Toggles only the first segment that p hits and then stops. A straight segment whose
            // expanded box contains p becomes an arc with bulge 25, and an arc that IsOnArcHit
            // reports as hit becomes straight again.
            PolyPoint lastVertex = mVertexs[0];
            for (int i = 1; i < mVertexs.Length; i++)
            {
                PolyPoint vertex = mVertexs[i];
                if (lastVertex.Bulge == 0)
                {
                    //判断点击的直线点在不在那两个点组成的线段上，如果在，就改成圆弧
                    if (ShapeGeometry.IsInsideExpandedBox(Point.Round(p), new Point((int)lastVertex.X, (int)lastVertex.Y), new Point((int)vertex.X, (int)vertex.Y)))
                    {
                        mVertexs[i - 1].Bulge = 25;
                        break;
                    }
                }
                else
                {
                    if (ShapeGeometry.IsOnArcHit(new Point((int)lastVertex.X, (int)lastVertex.Y), new Point((int)vertex.X, (int)vertex.Y), lastVertex.Bulge, Point.Round(p)))
                    {
                        mVertexs[i - 1].Bulge = 0;
                        break;
                    }
                }
                lastVertex = vertex;
            }
        }

        /// <summary>
        /// A value type, so array elements must be reassigned or modified in place. The constructor
        /// casts its ints to short, and values outside the short range do not fit.
        /// </summary>
        public struct PolyPoint
        {
            public short X;
            public short Y;
            public short Bulge;
            public PolyPoint(int x, int y, int b = 0)
            {
                X=(short)x;
                Y=(short)y;
                Bulge=(short)b;
            }
            /// <summary>
            /// Returns a shifted copy and leaves this value unchanged. Callers therefore write the
            /// result back into mVertexs, as Drag and MoveGrip do.
            /// </summary>
            public PolyPoint Move(int x,int y)
            {
                PolyPoint rn=new PolyPoint(X+x,Y+y,Bulge);
                return rn;
            }
        }
        /// <summary>
        /// ToArray copies the struct vertices, so editing the clone does not affect this shape.
        /// Status is not copied, so the clone starts at 0.
        /// </summary>
        public IShape Clone()
        {
            PolygonLine ret = new PolygonLine();
            ret.LineWidth = LineWidth;
            ret.LineType = LineType;
            ret.Close = Close;
            ret.mVertexs = mVertexs.ToArray();
            return ret;
        }

        /// <summary>
        /// Adds one grip per vertex with its index as Sign. It also adds an arc grip at
        /// BulgeOffsetPoint for each non-last vertex with a nonzero bulge, tagged (index, bulge)
        /// for MoveGrip's Tuple branch.
        /// </summary>
        public void GetGrip(List<Grip> grips)
        {
            if (mVertexs.Length < 2) return;

            for (int i = 0; i < mVertexs.Length; i++)
            {
                grips.Add(new Grip(mVertexs[i].X, mVertexs[i].Y, i));
                //圆弧节点
                if (mVertexs[i].Bulge != 0 && i != mVertexs.Length - 1)
                {
                    PointF cre_pt = ShapeGeometry.BulgeOffsetPoint(mVertexs[i].X, mVertexs[i].Y, mVertexs[i + 1].X, mVertexs[i + 1].Y, mVertexs[i].Bulge);
                    grips.Add(new Grip(cre_pt.X, cre_pt.Y, new Tuple<int,int>(i,mVertexs[i].Bulge)));
                }
            }
        }

        /// <summary>
        /// Layout: int32 7, int32 0, a line-type flag (true for Solid, false for Dash), a width
        /// flag (true only for width 1), an int32 vertex count, then int32 X, int32 Y and int16
        /// bulge per vertex, and finally a bool Close.
        /// </summary>
        internal void WriteTo(Grand.FStream fs)
        {
            fs.WriteInt32(7);
            fs.WriteInt32(0);
            if (mLineType == DashStyle.Solid)
                fs.WriteBool(true);
            else if (mLineType == DashStyle.Dash)
                fs.WriteBool(false);
            if (mLineWidth == 1)
                fs.WriteBool(true);
            else
                fs.WriteBool(false);
            fs.WriteInt32(mVertexs.Length);
            for (int i = 0; i < mVertexs.Length; i++)
            {
                fs.WriteInt32(mVertexs[i].X);
                fs.WriteInt32(mVertexs[i].Y);
                fs.WriteInt16(mVertexs[i].Bulge);
            }
            fs.WriteBool(Close);
        }
        internal bool ReadFrom(Grand.FStream fs, int ver,int t)
        {
            int len = fs.ReadInt32();
            // A t of 0 selects the oldest layout. It has an int kind (1 Solid, 2 Dash, anything
            // else keeps the current type) and an int width, vertices without bulge, and no Close
            // field.
            if (t == 0)
            {
                int kind = fs.ReadInt32();
                if (kind == 1)
                    mLineType  = DashStyle.Solid;
                else if(kind==2)
                    mLineType  = DashStyle.Dash;
                mLineWidth  = fs.ReadInt32();
            }
            else
            {
                // For t other than 0, records with ver below 7 still use the int kind and width
                // fields, and later ones use the two bool flags that WriteTo emits.
                if (ver < 7)
                {
                    int kind = fs.ReadInt32();
                    if (kind == 1)
                        mLineType  = DashStyle.Solid;
                    else if (kind == 2)
                        mLineType  = DashStyle.Dash;
                    mLineWidth  = fs.ReadInt32();
                }
                else
                {
                    bool kind = fs.ReadBool();
                    if (kind)
                        mLineType = DashStyle.Solid;
                    else
                        mLineType = DashStyle.Dash;
                    // A false flag always becomes width 2. So a width of 3, for example, is
                    // written as false and reads back as 2.
                    bool width = fs.ReadBool();
                    if (width)
                        mLineWidth = 1;
                    else
                        mLineWidth = 2;
                }
            }
            int pointCount = fs.ReadInt32();
            // The previous vertex array is replaced, not merged.
            mVertexs = new PolyPoint[pointCount];
            for (int i = 0; i < pointCount; i++)
            {
                if (t == 0)
                {
                    PolyPoint po = new PolyPoint(fs.ReadInt32(), fs.ReadInt32(),0);
                    mVertexs[i] = po;
                }
                else
                {
                    PolyPoint po = new PolyPoint(fs.ReadInt32(), fs.ReadInt32(), fs.ReadInt16());
                    mVertexs[i] = po;
                }
            }
            if (t == 0) Close = false;
            else Close = fs.ReadBool();
            return true;
        }
        /// <summary>
        /// Record format: the character at index 0 is a digit from 1 to 4 that picks width and dash
        /// style, and other digits keep the current style. Characters 1 and 2 are parsed as the
        /// close flag. From index 4 on come space-separated X Y Bulge triples. For example, "3 1 10
        /// 20 0 30 40 25" gives a closed dashed line of width 1 with vertices (10, 20, 0) and (30,
        /// 40, 25).
        /// </summary>
        internal bool ParseText(string r)
        {
            int kind=int.Parse(r.Substring(0,1));
            switch (kind)
            {
                case 1:
                    LineWidth = 1;
                    LineType = DashStyle.Solid;
                    break;
                case 2:
                    LineWidth = 2;
                    LineType = DashStyle.Solid;
                    break;
                case 3:
                    LineWidth = 1;
                    LineType = DashStyle.Dash;
                    break;
                case 4:
                    LineWidth = 2;
                    LineType = DashStyle.Dash;
                    break;
            }
            int isClose = int.Parse(r.Substring(1,2));
            if (isClose == 1) Close = true;
            else Close = false;
            List<PolyPoint> pointList = new List<PolyPoint>();
            // TrimEnd keeps a trailing space from producing an empty final token. The loop
            // consumes three tokens per vertex by advancing i inside the body.
            string sub = r.Substring(4).TrimEnd();
            string[] cut = sub.Split(' ');
            PolyPoint pp;
            for (int i = 0; i < cut.Length; i++)
            {
                pp = new PolyPoint();
                pp.X = short.Parse(cut[i]);
                i++;
                pp.Y= short.Parse(cut[i]);
                i++;
                pp.Bulge = short.Parse(cut[i]);
                pointList.Add(pp);
            }
            mVertexs = pointList.ToArray();
            return true;
        }
        /// <summary>
        /// Builds a PolygonLine in Canvas.SelectedShape, whose final vertex acts as a rubber band
        /// following the cursor. A left click fixes that end and appends a new moving end. A right
        /// click commits the line and always deactivates the tool.
        /// </summary>
        internal class PolylineTool : ShapeEditing2.ShapeEditor
        {
            public override void HandleMouseDown(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // The screen location is mapped to world coordinates through the canvas
                    // matrix, then rounded.
                    Point cp = Point.Round(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location));
                    if (Canvas.SelectedShape == null)
                    {
                        //起点结尾组成一条线
                        Canvas.SelectedShape = new PolygonLine(cp, cp);
                    }
                    else
                    {
                        PolygonLine line = (PolygonLine)Canvas.SelectedShape;
                        // The end position is captured before it is overwritten, and the appended
                        // vertex reuses it as the next moving end.
                        Point last = new Point((int)line.mVertexs[line.mVertexs.Length - 1].X, (int)line.mVertexs[line.mVertexs.Length - 1].Y);
                        //最后一点取cp，靠近倒数第二点时对齐
                        Point lasttwo = ChangePoint(cp, new Point((int)line.mVertexs[line.mVertexs.Length - 2].X, (int)line.mVertexs[line.mVertexs.Length - 2].Y));
                        line.mVertexs[line.mVertexs.Length - 1].X = (short)lasttwo.X;
                        line.mVertexs[line.mVertexs.Length - 1].Y = (short)lasttwo.Y;
                        //添加一个点
                        var shapeList=line.mVertexs.ToList();
                        shapeList.Add(new PolyPoint(last.X, last.Y, 0));
                        line.mVertexs = shapeList.ToArray();
                    }
                }
                if (e.Button == MouseButtons.Right)
                {
                    if (Canvas.SelectedShape != null)
                    {
                        PolygonLine line = (PolygonLine)Canvas.SelectedShape;
                        // One left click leaves two vertices, and the line is discarded on right
                        // click. After two clicks there are three, and removing the moving end
                        // leaves a real segment.
                        if (line.mVertexs.Length > 2)
                        {
                            var points = line.mVertexs.ToList();
                            //删除最后一个包含cp的点
                            points.RemoveAt(points.Count - 1);
                            line.mVertexs = points.ToArray();
                            Canvas.Drawing.Shapes.Add(Canvas.SelectedShape);
                        }
                    }
                    Canvas.SetActiveTool(null);

                }
            }
            /// <summary>
            /// While a line is in progress, snaps the last vertex to the cursor and repaints. The
            /// constructor guarantees at least two vertices for the second-to-last lookup.
            /// </summary>
            public override void HandleMouseMove(MouseEventArgs e)
            {
                if (Canvas.SelectedShape != null)
                {
                    PolygonLine line = (PolygonLine)Canvas.SelectedShape;
                    Point lastpt = Point.Round(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix,e.Location));
                    Point lasttwo = ChangePoint(lastpt, new Point((int)line.mVertexs[line.mVertexs.Length - 2].X, (int)line.mVertexs[line.mVertexs.Length - 2].Y));
                    line.mVertexs[line.mVertexs.Length - 1].X = (short)lasttwo.X;
                    line.mVertexs[line.mVertexs.Length - 1].Y = (short)lasttwo.Y;
                    Canvas.Invalidate();
                }
            }
            /// <summary>
            /// 相近线段移动
            /// </summary>
            private Point ChangePoint(Point newPoint, Point lastPoint)
            {
                // Each axis snaps independently when it is within 2 units of the previous vertex,
                // which yields exactly horizontal or vertical segments. For example, previous
                // (100, 50) and cursor (102, 80) give (100, 80).
                if (Math.Abs(lastPoint.X - newPoint.X) < 3) newPoint.X = lastPoint.X;
                if (Math.Abs(lastPoint.Y - newPoint.Y) < 3) newPoint.Y = lastPoint.Y;
                return newPoint;
            }
        }
    }
}
