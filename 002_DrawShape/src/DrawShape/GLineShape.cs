/*
 * Defines a polyline shape that keeps its vertices as integer points, draws them as connected
 * segments, and supports cloning, dragging, per-vertex grip editing, matrix transforms and binary
 * save and load. A nested editor tool builds the polyline interactively. The canvas's
 * SelectedShape holds the shape being drawn, and its last point follows the mouse as a rubber-band
 * end until a left click fixes it. A right click keeps or drops the shape. Mouse positions are
 * turned into world coordinates through the canvas matrix and rounded to whole units.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Grand;
using DrawingTools;
using ShapeEditing2;

namespace DrawShape
{
    /// <summary>
    /// 折线类
    /// </summary>
    public class LineShape : IShape
    {
        /// <summary>
        /// 折线的宽度
        /// </summary>
        private int _lineWidth = 1;

        /// <summary>
        /// 折线的线型
        /// </summary>
        private DashStyle _lineType = DashStyle.Solid;
        /// <summary>
        /// Vertices in order; each consecutive pair forms one segment, so a drawable line needs at
        /// least two.
        /// </summary>
        public List<Point> points = new List<Point>();
        public int LineWidth
        {
            get
            {
                return _lineWidth;
            }
            set
            {
                _lineWidth = value;
            }
        }

        public DashStyle LineType
        {
            get
            {
                return _lineType;
            }
            set
            {
                _lineType = value;
            }
        }
        /// <summary>
        /// Bit 1 of the status selects the red highlight colour in Draw; no other bits are read
        /// here.
        /// </summary>
        int _status;
        public int Status { get { return _status; } set { _status = value; } }

        public LineShape()
        {
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="p1">开始点的坐标</param>
        /// <param name="p2">结束点的坐标</param>
        public LineShape(Point p1, Point p2)
        {
            points.Add(p1);
            points.Add(p2);
        }
        public void Draw(DrawContext g, object mark, bool isDraw, bool drawWZ)
        {
            if (points == null || points.Count < 2) return;
            // Pen colour starts dark blue, becomes black when the grid is shown, and becomes red
            // when status bit 1 is set, so red takes precedence.
            using (Pen p = new Pen(Color.FromArgb(0, 0, 160), LineWidth))
            {
                if (ShapeGeometry.ShowGrid) p.Color = Color.Black;
                p.DashStyle = LineType;
              
                if ((this.Status & 1) == 1) p.Color = Color.Red;
                using (GraphicsPath path = BuildPath(g))
                {
                    // Anti-aliasing is switched on only for this path and turned off again
                    // afterwards.
                    g.Smoothing(true);
                    g.DrawPath(p, path);
                    g.Smoothing(false);
                }
            }
        }
        private GraphicsPath BuildPath(DrawContext context)
        {
            GraphicsPath path = new GraphicsPath();
            // One AddLine per consecutive pair, so n points give n-1 segments; Draw guarantees at
            // least two points before calling.
            var v = points[0];
            for (int i = 1; i < points.Count; i++)
            {
                var s = points[i];
                 path.AddLine(v.X, v.Y, s.X, s.Y);
                v = s;
            }
            return path;
        }


        public IShape Clone()
        {
            LineShape l = new LineShape();
            l.LineWidth = LineWidth;
            l.LineType = LineType;
            // ToList gives the clone its own list, so editing the clone's vertices leaves this
            // shape unchanged.
            l.points = points.ToList();
            l.Status = Status;
            return l;

        }

        public void Drag(float x, float y, object mark)
        {
            // Each offset is rounded separately; for example, x = 2.6 moves every vertex 3 units
            // right.
            for (int i = 0; i < points.Count; i++)
            {
                // Point is a value type, so the copy is changed and then written back into the
                // list.
                Point p = points[i];
                p.X += (int) Math.Round(x);
                p.Y += (int) Math.Round(y);
                points[i] = p;
            }
        }
        public void MoveGrip(Grip g, float x, float y)
        {
            // The grip's Sign carries the vertex index assigned in GetGrip; only that vertex
            // moves, and a non-int sign or out-of-range index changes nothing.
            if (g.Sign is int)
            {
                for(int i = 0; i < points.Count; i++)
                {
                    if (i == (int)g.Sign)
                    {
                        Point p = points[i];
                        p.X += (int)Math.Round(x);
                        p.Y += (int)Math.Round(y);
                        points[i] = p;
                    }
                }
            }
        }

        public void Transform(System.Drawing.Drawing2D.Matrix matrix)
        {
            // Vertices are copied to floats for the matrix and rounded back to integers, so
            // repeated transforms can accumulate rounding.
            var pt = points.Select(p => (PointF)p).ToArray();
            matrix.TransformPoints(pt);
            for (int i = 0; i < points.Count; i++)
            {
                points[i] = Point.Round(pt[i]);
            }


            
        }

        public void GetGrip(List<Grip> grips)
        {
            for (int i = 0; i < points.Count; i++)
            {
                Grip g = new Grip(points[i].X, points[i].Y, i);
                grips.Add(g);
            }
        }

        internal void SaveData(Grand.FStream file)
        {
            // Record layout: two fixed ints, a line-type code (1 solid, 2 dash), width, point
            // count, then X and Y for each point.
            file.WriteInt32(1);
            file.WriteInt32(0);
            if (LineType == DashStyle.Solid) file.WriteInt32(1); else if (LineType == DashStyle.Dash) file.WriteInt32(2);
            file.WriteInt32(LineWidth);
            file.WriteInt32(points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                file.WriteInt32(points[i].X);
                file.WriteInt32(points[i].Y);
            }
        }

        internal bool LoadData(Grand.FStream file, int version)
        {
            // The version decides which extra ints are skipped: above 3, one int before the line
            // type; below 5, one int after the width.
            if (version > 3)
            {
                file.ReadInt32();
            }
            int LineType = file.ReadInt32();
            if (LineType == 1) this.LineType = DashStyle.Solid; else if (LineType == 2) this.LineType = DashStyle.Dash;
            this.LineWidth = file.ReadInt32();
            if (version < 5)
            {
                file.ReadInt32();
            }
            // Points are appended to the existing list, so loading into a fresh shape gives
            // exactly k vertices.
            int k = file.ReadInt32();
            for (int i = 0; i < k; i++)
            {
                var p = new Point(file.ReadInt32(), file.ReadInt32());
                points.Add(p);
            }
            return true;
        }

        /// <summary>
        /// 折线的绘制
        /// </summary>
        internal class PolylineTool : ShapeEditor
        {
            /// <summary>
            /// Left clicks add vertices and a right click finishes; the last point in the list is
            /// the rubber-band end that follows the mouse.
            /// </summary>
            public override void HandleMouseDown(MouseEventArgs a)
            {
                if (a.Button == MouseButtons.Left)
                {
                    var pp1 = Point.Round(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix,a.Location));
                    if (Canvas.SelectedShape == null)
                    {
                        // Starts with two equal points: the fixed first vertex and the moving end.
                        Canvas.SelectedShape = new LineShape(pp1, pp1);
                    }
                    else
                    {

                        var p = (LineShape)Canvas.SelectedShape;
                        // The current end is fixed at the click position snapped to the previous
                        // vertex, and its old value is appended as the new moving end.
                        var ps = p.points[p.points.Count - 1];
                        p.points[p.points.Count - 1] = SnapToAxis(pp1, p.points[p.points.Count - 2]);
                        p.points.Add(ps);
                    }
                }
                if (a.Button == MouseButtons.Right)
                {
                    if (Canvas.SelectedShape != null)
                    {
                        var p = (LineShape)Canvas.SelectedShape;
                        // Removing the moving end must leave at least two vertices; after a single
                        // left click the count is 2, so the shape is dropped.
                        if (p.points.Count > 2)
                        {
                            p.points.RemoveAt(p.points.Count - 1);
                            Canvas.Drawing.Shapes.Add(Canvas.SelectedShape);
                        }
                    }
                    // The tool is deactivated whether or not the shape was kept.
                    Canvas.SetActiveTool(null);
                }

            }
            public override void HandleMouseMove(MouseEventArgs a)
            {
                if (Canvas.SelectedShape != null)
                {
                    var p = (LineShape)Canvas.SelectedShape;
                    var pp1 = Point.Round(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix,a.Location));


                    // Only the moving end changes; Invalidate requests a repaint to show it.
                    p.points[p.points.Count - 1] = SnapToAxis(pp1, p.points[p.points.Count - 2]);
                    Canvas.Invalidate();
                }
            }
            /// <summary>
            /// 辅助线 点修正
            /// </summary>
            private Point SnapToAxis(Point a,Point b)
            {
                // Each axis snaps on its own when within 4 units; for example, a=(103,50) and
                // b=(100,80) give (100,50), making the segment vertical.
                if (Math.Abs(b.X-a.X) < 4)  a.X = b.X ;
                if (Math.Abs(b.Y-a.Y) < 4)  a.Y = b.Y ;
                return a;
            }
        }
    }
}
