/*
 * Compresses large gaps between a polyline's vertices so its drawing fits a small placement area.
 * The constructor wraps each vertex in a SpacedItem and each bulged segment in an ArcItem that
 * carries a point on the arc, and it tracks the bounding box of all these points as they are
 * added. ApplyGapAdjustments picks a target width and height from how many 25-unit clusters the
 * points form along X and Y. It then pulls every point that follows a gap wider than 20 back
 * toward the earlier ones. Finally it writes coordinates back to the vertices and recomputes each
 * arc's bulge from its moved points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DrawShape;
using DrawingTools;

namespace PolylineOffset
{
    internal class SpacingAdjuster
    {
        #region private变量

        private Vertex[] vertex;

        /// <summary>
        /// Working items: one per vertex plus one per bulged segment. The list is re-sorted by X or
        /// by Y at many steps, so its order means nothing between steps. It stays null when the
        /// input had fewer than two vertices.
        /// </summary>
        private List<SpacedItem> xy;

        /// <summary>
        /// Bounding box of every item point, arc points included. It starts inverted so that the
        /// first AddItem sets all four values.
        /// </summary>
        private float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;

        #endregion

        #region 构造函数

        #region 构造函数1

        /// <summary>
        /// 点的默认构造
        /// </summary>
        public SpacingAdjuster(Vertex[] v)
        {
            xy = null;
            if (v == null || v.Length < 2) return;
            vertex = v;
            xy = new List<SpacedItem>(v.Length);
            Action<SpacedItem> add = new Action<SpacedItem>(AddItem);
            for (int i = 0; i < v.Length; i++)
            {
                add(new SpacedItem(this, v[i]));
                // The last vertex has no following vertex, so its bulge never yields an ArcItem.
                if (v[i].Bulge != 0 && i < v.Length - 1)
                {
                    add(new ArcItem(this, v[i], v[i + 1]));
                }
            }
        }

        #endregion

        #endregion

        #region public方法

        /// <summary>
        /// 压缩顶点之间过大的间距，使草图适合放置区域
        /// </summary>
        public void ApplyGapAdjustments()
        {
            // Null means the constructor received fewer than two vertices, so there is nothing to
            // adjust.
            if (this.xy == null) return;

            float w = xMax - xMin;
            float h = yMax - yMin;

            List<ArcItem> arcs;
            // When the width lies between half and four times the height, one scale serves both
            // axes and the proportions are kept. This test also requires h > 0, so H / h cannot
            // divide by zero. Other shapes are handled per axis in the else branch.
            if (w > h * 0.5 && w < h * 4)
            {
                float sh = H / h;
                float sw = W / w;
                float s = sw < sh ? sw : sh;
                // Capping the scale at 1 means gaps are only ever shrunk, never widened.
                if (s > 1)
                    s = 1;
                if (h > H || w > W)
                {
                    xy.Sort(delegate(SpacedItem a, SpacedItem b)
                    {
                        return a.GetY().CompareTo(b.GetY());
                    }
                    );
                    // A gap over 20 is scaled by s, but never below 20. Example with s = 0.5: a
                    // gap of 60 shifts by 30 and becomes 30. A gap of 30 would become 15, so it
                    // shifts by 10 instead and becomes 20. A gap of 15 is left alone.
                    for (int i = 1; i < xy.Count; i++)
                    {
                        float gap = xy[i].GetY() - xy[i - 1].GetY();
                        if (gap > 20)
                        {
                            float shift = gap * (1 - s);
                            if (gap * s < 20) shift = gap - 20;
                            // Every later item moves by the same amount, so the gaps after i are
                            // unchanged and the outer loop can keep measuring them from the
                            // already shifted list.
                            for (int k = i; k < xy.Count; k++)
                            {
                                SpacedItem item = xy[k];
                                item.SetY(item.GetY() - shift);
                            }
                        }
                    }

                    // Same compression along X, reusing the shared scale.
                    xy.Sort(delegate(SpacedItem a, SpacedItem b)
                    {
                        return a.GetX().CompareTo(b.GetX());
                    }
                    );
                    for (int i = 1; i < xy.Count; i++)
                    {
                        float gap = xy[i].GetX() - xy[i - 1].GetX();
                        if (gap > 20)
                        {
                            float shift = gap * (1 - s);
                            if (gap * s < 20) shift = gap - 20;
                            for (int k = i; k < xy.Count; k++)
                            {
                                SpacedItem item = xy[k];
                                item.SetX(item.GetX() - shift);
                            }
                        }
                    }
                }
            }
            else
            {
                // Each axis is compressed only when it alone exceeds its target, using its own
                // ratio of target to extent.
                if (h > H)
                {
                    float s = H / h;
                    xy.Sort(delegate(SpacedItem a, SpacedItem b)
                    {
                        return a.GetY().CompareTo(b.GetY());
                    }
                    );
                    for (int i = 1; i < xy.Count; i++)
                    {
                        float gap = xy[i].GetY() - xy[i - 1].GetY();
                        if (gap > 20)
                        {
                            float shift = gap * (1 - s);
                            if (gap * s < 20) shift = gap - 20;
                            for (int k = i; k < xy.Count; k++)
                            {
                                SpacedItem item = xy[k];
                                item.SetY(item.GetY() - shift);
                            }
                        }
                    }
                }
                if (w > W)
                {
                    float s = W / w;
                    xy.Sort(delegate(SpacedItem a, SpacedItem b)
                    {
                        return a.GetX().CompareTo(b.GetX());
                    }
                    );
                    for (int i = 1; i < xy.Count; i++)
                    {
                        float gap = xy[i].GetX() - xy[i - 1].GetX();
                        if (gap > 20)
                        {
                            float shift = gap * (1 - s);
                            if (gap * s < 20) shift = gap - 20;
                            for (int k = i; k < xy.Count; k++)
                            {
                                SpacedItem item = xy[k];
                                item.SetX(item.GetX() - shift);
                            }
                        }
                    }
                }
            }

            // Plain items write back first. ArcItem.WriteBack reads its start and end vertices, so
            // those must already hold their moved coordinates before each bulge is recomputed.
            arcs = new List<ArcItem>();
            for (int i = 0; i < xy.Count; i++)
            {
                if (xy[i] is ArcItem)
                    arcs.Add(xy[i] as ArcItem);
                else
                    xy[i].WriteBack();
            }
            for (int i = 0; i < arcs.Count; i++)
            {
                arcs[i].WriteBack();
            }
        }
        #endregion

        #region private方法

        /// <summary>
        /// 完善非NC零件放置区域
        /// </summary>
        private int W
        {
            // Uses the X cluster count from resize() and the Y cluster count from Resize(). Width
            // is 100 when there are at most 3 X clusters or no more X clusters than Y clusters,
            // 125 for 4 or 5 X clusters, and 150 otherwise. Each call re-sorts xy.
            get
            {
                if (resize() <= 3 || !(resize() > Resize()))
                    return 100;
                if (resize() < 6)
                    return 125;
                return 150;
            }
            
        }

        /// <summary>
        /// 完善非NC零件放置区域
        /// </summary>
        private int H
        {
            // Height is 41 when there are fewer than 3 Y clusters or fewer Y clusters than X
            // clusters, 71 for 6 or more Y clusters, and 56 otherwise.
            get
            {
                if (Resize() < 3 || (Resize() < resize()))
                    return 41;
                if (Resize() >= 6)
                    return 71;
                return 56;
            }
        }

        /// <summary>
        /// X方向上的分组数
        /// </summary>
        /// <returns>分组数</returns>
        private int resize()
        {
            // Sorts by X and starts a new group whenever a value is more than 25 past the current
            // group's first value. Example: 0, 10, 30, 40, 80 gives groups starting at 0, 30 and
            // 80, so the result is 3. xy must be non-empty.
            int s = 1;
            xy.Sort(delegate(SpacedItem a, SpacedItem b)
            {
                return a.GetX().CompareTo(b.GetX());
            }
            );
            float xx = xy[0].GetX();
            for (int i = 1; i < xy.Count; i++)
            {
                if (xy[i].GetX() > xx + 25)
                {
                    s++;
                    xx = xy[i].GetX();
                }
            }
            return s;
        }

        /// <summary>
        /// Y方向上的分组数
        /// </summary>
        /// <returns>分组数</returns>
        private int Resize()
        {
            // Same grouping as resize(), but along Y.
            xy.Sort(delegate(SpacedItem a, SpacedItem b)
            {
                return a.GetY().CompareTo(b.GetY());
            }
             );
            int d = 1;
            float y = xy[0].GetY();
            for (int j = 1; j < xy.Count; j++)
            {
                if (xy[j].GetY() > y + 25)
                {
                    d++;
                    y = xy[j].GetY();
                }
            }
            return d;
        }

        /// <summary>
        /// 添加点并更新范围
        /// </summary>
        private void AddItem(SpacedItem item)
        {
            // Arc points widen the bounding box as well, so the box covers the arc's bulge and not
            // only the vertices.
            xy.Add(item);
            if (xMin > item.GetX()) xMin = item.GetX();
            if (xMax < item.GetX()) xMax = item.GetX();
            if (yMin > item.GetY()) yMin = item.GetY();
            if (yMax < item.GetY()) yMax = item.GetY();
        }

        #endregion

        #region 内部类

        /// <summary>
        /// Float copy of a vertex's coordinates that is moved during compression. The vertex itself
        /// changes only in WriteBack.
        /// </summary>
        private class SpacedItem
        {
            private SpacingAdjuster owner;
            protected Vertex vertex;
            protected Grand.Pointf point;

            public SpacedItem(SpacingAdjuster owner, Vertex v)
            {
                this.owner = owner;
                this.vertex = v;
                this.point = new Grand.Pointf((float)v.X, (float)v.Y);
            }

            public float GetX()
            {
                return point.X;
            }

            public void SetX(float x)
            {
                point.X = x;
            }

            public float GetY()
            {
                return point.Y;
            }

            public void SetY(float y)
            {
                point.Y = y;
            }

            public virtual void WriteBack()
            {
                // The cast truncates toward zero, so 12.7 becomes 12 and -3.4 becomes -3.
                vertex.X = (int)point.X;
                vertex.Y = (int)point.Y;
            }
        }

        /// <summary>
        /// Stands for a bulged segment by one point on its arc. That point moves with the other
        /// points, and the bulge is then rebuilt from it. Its vertex field is the segment's start
        /// vertex.
        /// </summary>
        private class ArcItem : SpacedItem
        {
            private Vertex endVertex;

            public ArcItem(SpacingAdjuster owner, Vertex start, Vertex end)
                : base(owner, start)
            {
                endVertex = end;
                PointF mid = ShapeGeometry.BulgeOffsetPoint(start.X, start.Y, end.X, end.Y, (float)start.Bulge);
                // Replaces the start coordinates set by the base constructor, so this item is
                // sorted and shifted by its arc point.
                point = new Grand.Pointf(mid.X, mid.Y);
            }

            public override void WriteBack()
            {
                // Rebuilds an arc through the moved start, end and arc point and stores only the
                // resulting bulge. The start vertex's X and Y are written by its own SpacedItem.
                ArcShape arc = new ArcShape(new PointF((float)vertex.X, (float)vertex.Y), new PointF((float)endVertex.X, (float)endVertex.Y), new PointF(point.X, point.Y));
                vertex.Bulge = arc.Bulge;
            }
        }

        #endregion
    }
}
