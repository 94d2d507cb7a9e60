/*
 * Implements a rubber-band selection rectangle with a fixed start corner and an end corner that
 * SetEnd moves. MinPoint, MaxPoint and Rect reorder the corners, so dragging in any direction
 * gives a non-negative size. Draw strokes a dashed outline at pen width 1/zoom, and the grip, drag
 * and transform members do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrawShape
{
    public class SelectRectShape:IShape
    {
        PointF m_ps;
        PointF m_pe;
        public SelectRectShape(PointF pt)
        {
            m_ps = m_pe = pt;
        }
        public SelectRectShape(PointF sp,PointF ep)
        {
            m_ps = sp;
            m_pe = ep;
        }
        public int Status { get; set; }
        public PointF MinPoint
        {
            get { return new PointF(Math.Min(m_ps.X, m_pe.X), Math.Min(m_ps.Y, m_pe.Y)); }
        }
        public PointF MaxPoint
        {
            get { return new PointF(Math.Max(m_ps.X, m_pe.X), Math.Max(m_ps.Y, m_pe.Y)); }
        }
        public Rectangle Rect
        {
            // Truncation drops the fractions. Corners (1.7, 2.2) and (5.9, 8.8) give X 1, Y 2,
            // width 4 and height 6.
            get { return Rectangle.Truncate(RectangleF.FromLTRB(Math.Min(m_ps.X, m_pe.X), Math.Min(m_ps.Y, m_pe.Y), Math.Max(m_ps.X, m_pe.X), Math.Max(m_ps.Y, m_pe.Y))); }
        }
        public void SetEnd(PointF pt)
        {
            m_pe = pt;
        }
        public IShape Clone()
        {
            return new SelectRectShape(m_ps, m_pe);
        }
        public void Draw(DrawContext g, object mark, bool isDraw = true, bool drawWZ = true)
        {
            // Dividing by zoom keeps the outline's on-screen width near one unit whatever the zoom
            // level.
            float size = 1 / g.Zoom();
            using (Pen pen = new Pen(Brushes.DeepSkyBlue, size))
            {
                pen.DashStyle = DashStyle.Dash;
                pen.DashPattern = new float[] { 3, 5 };
                g.DrawRect(pen, Rect);
            }
        }
        public void GetGrip(List<Grip> grips) { }
        public void MoveGrip(Grip g, float x, float y) { }
        public void Drag(float x, float y,object mark) { }
        public void Transform(Matrix matrix) { }
    }
}
