/*
 * Models a closed outline made of vertices, where a nonzero bulge on a vertex turns the edge
 * leaving that vertex into an arc, together with one length label per edge. Label i belongs to the
 * edge that ends at vertex i. That edge runs from the previous vertex to vertex i, or from the
 * last vertex for i = 0, and the label carries Tuple(i, 1) as its sign. Shapes are built from two
 * corners, from point arrays or from a text line, and ToContent writes the same three-part text
 * that Create reads back. Draw rebuilds the path through Get, which also refreshes every label's
 * length text, then places each label at the midpoint of its edge. Drag, AddGrips, DragGrip,
 * Transform and Delpoint change the points and labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using AcPoint = System.Drawing.Point;

namespace CADDraw.MoBan
{
    /// <summary>
    /// 户型
    /// </summary>
    public class EMuBanShape
    {
        public bool Highlight = false;
        /// <summary>
        /// 由多个点组成
        /// </summary>
        public List<PolyPoint> Pts;
        /// <summary>
        /// 显示长度
        /// </summary>
        public List<TextLable> Texts;
        /// <summary>
        /// 户型的显示长度，字体
        /// </summary>
        Font f;
        public Rectangle? Bound = null;
        public int Status = 0;

        public EMuBanShape()
        {
            Pts = new List<PolyPoint>();
            Texts = new List<TextLable>();
            f = new Font("宋体", 80);
        }
        #region 构造方法
        /// <summary>
        /// 通过两个点构建矩形
        /// </summary>
        public EMuBanShape(AcPoint p1, AcPoint p2)
        {
            Pts = new List<PolyPoint>();
            Texts = new List<TextLable>();
            f = new Font("宋体", 80);
            // Corners go round the rectangle in the order p1, (p2.X, p1.Y), p2, (p1.X, p2.Y). For
            // (0,0) and (10,5) that gives (0,0), (10,0), (10,5), (0,5), all with zero bulge, so
            // every edge is straight.
            Pts.Add(new PolyPoint(p1.X, p1.Y, 0));
            Pts.Add(new PolyPoint(p2.X, p1.Y, 0));
            Pts.Add(new PolyPoint(p2.X, p2.Y, 0));
            Pts.Add(new PolyPoint(p1.X, p2.Y, 0));

            // last trails i by one step, so the first pass pairs the last corner with corner 0. In
            // the example, label 0 reads the length of (0,5)-(0,0) and label 1 the length of
            // (0,0)-(10,0).
            int last = Pts.Count - 1;
            for (int i = 0; i < Pts.Count; last = i, i++)
            {
                PointF mid = new PointF((Pts[last].X + Pts[i].X) / 2,
                    (Pts[last].Y + Pts[i].Y) / 2);
                int sign = 1;
                int angle = CommonTool.GetTextRot(Pts[last].X, Pts[last].Y, Pts[i].X, Pts[i].Y, sign);
                Texts.Add(new TextLable(((double)(CommonTool.pLength(Pts[last].X, Pts[last].Y, Pts[i].X, Pts[i].Y))).ToString(),
                    mid, angle, sign, Tuple.Create(i, 1)));
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public EMuBanShape(List<PolyPoint> pts, List<TextLable> text)
        {
            Pts = new List<PolyPoint>();
            Texts = new List<TextLable>();
            f = new Font("宋体", 80);
            // ToList copies the list but not the PolyPoint objects, so this shape and the caller
            // share the same points. Clone passes freshly built points, which gives a clone points
            // of its own. Labels are cloned one by one.
            Pts = pts.ToList();
            Texts = text.Select((a) => a.Clone()).ToList();
        }
        /// <summary>
        /// 从一行文本创建户型
        /// </summary>
        public static EMuBanShape Create(string str)
        {
            // Expects the ToContent layout: coordinate pairs, then bulges, then optional label
            // positions. The parts are split by '|' and the values by ','. The first two parts
            // must exist.
            var datas = str.Split('|');
            var sp = datas[0].Split(',');
            var bp = datas[1].Split(',');
            List<PointF> pnts = new List<PointF>();
            // Reads values in pairs. With an odd count the trailing value is dropped, so
            // 0,0,10,0,10 gives two points.
            for (int i = 1; i < sp.Length; i += 2)
                pnts.Add(new PointF(float.Parse(sp[i - 1]), float.Parse(sp[i])));
            var bs = new List<float>();
            for (int i = 0; i < bp.Length; ++i)
            {
                bs.Add(float.Parse(bp[i]));
            }
            // The constructor applies the bulges only when their count equals the point count.
            var res = new EMuBanShape(pnts.ToArray(), bs.ToArray());
            if (datas.Length > 2)
            {
                var tp = datas[2].Split(',');
                // Label i takes values 2i and 2i+1 of the third part, so that part needs two
                // values per point.
                for (int i = 0; i < res.Texts.Count; ++i)
                {
                    res.Texts[i].dPoint.X = float.Parse(tp[i * 2]);
                    res.Texts[i].dPoint.Y = float.Parse(tp[i * 2 + 1]);
                }
            }
            return res;
        }
        /// <summary>
        /// 通过点和凸度构建户型
        /// </summary>
        public EMuBanShape(PointF[] pts, float[] bulges = null, PointF[] dps = null)
        {
            Pts = new List<PolyPoint>();
            Texts = new List<TextLable>();
            f = new Font("宋体", 80);
            foreach (var pf in pts)
            {
                Pts.Add(new PolyPoint(pf.X, pf.Y, 0));
            }
            // A bulge array of any other length is ignored, and every edge stays straight.
            if (bulges != null && pts.Length == bulges.Length)
            {
                for (int i = 0; i < Pts.Count; ++i)
                    Pts[i].Bulge = bulges[i];
            }
            //构建长度文本
            int last = Pts.Count - 1;
            for (int i = 0; i < Pts.Count; last = i, i++)
            {
                PointF mid = new PointF((Pts[last].X + Pts[i].X) / 2,
                    (Pts[last].Y + Pts[i].Y) / 2);
                int sign = 1;
                int angle = CommonTool.GetTextRot(Pts[last].X, Pts[last].Y, Pts[i].X, Pts[i].Y, sign);
                Texts.Add(new TextLable(((double)(CommonTool.pLength(Pts[last].X, Pts[last].Y, Pts[i].X, Pts[i].Y))).ToString(),
                    mid, angle, sign, Tuple.Create(i, 1)));
            }
            // Label positions are likewise applied only when there is one per point. Otherwise the
            // labels keep the position the TextLable constructor gave them.
            if (dps != null && dps.Length == Pts.Count)
            {
                for (int i = 0; i < Texts.Count; ++i)
                {
                    Texts[i].dPoint = dps[i];
                }
            }
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 绘制户型
        /// </summary>
        public void Draw(DrawContext g, object selMark = null)
        {
            // Fewer than two points draws nothing. Get also reads Texts[0], so a drawn shape needs
            // at least one label.
            if (Pts == null || Pts.Count < 2) return;

            Pen p1 = new Pen(Color.Black, 10f);
            p1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            // Get rewrites every label's Text with the current edge length before the labels are
            // drawn below.
            var path = Get(g);
            try
            {
                g.DrawPath(p1, path);
                
                for (int i = 0; i < Pts.Count; i++)
                {
                    if (Texts.Count > i)
                    {
                        // The edge of label i runs from the previous vertex to vertex i, wrapping
                        // to the last vertex for i = 0. The angle and midpoint are recomputed on
                        // each draw, so moving a point moves its labels.
                        var pa = Pts[i - 1 == -1 ? Pts.Count - 1 : i - 1];
                        var a = new PointF(pa.X, pa.Y);
                        var b = new PointF(Pts[i].X, Pts[i].Y);
                        var mid = CommonTool.MidPointF(a, b);
                        var sign = 1;
                        var angle = CommonTool.GetTextRot(a.X, a.Y, b.X, b.Y, sign);
                        Texts[i].Angle = angle;
                        // With a TextMark selection, the label whose sign index matches i turns
                        // red and every other label is reset to black, so no color carries over
                        // from an earlier draw.
                        if (selMark is TextMark && ((Tuple<int, int>)((TextMark)selMark).Mark).Item1 == i)
                            Texts[i].Color = Color.Red;
                        else
                            Texts[i].Color = Color.Black;
                        Texts[i].Draw(g, f, mid, mid, Texts[i].Sign);
                    }
                }
            }
            finally { path?.Dispose(); }
            p1.Dispose();
        }

        /// <summary>
        /// 返回换行文本
        /// </summary>
        internal string ToContent()
        {
            // Builds three comma lists in one pass: coordinates, bulges and label dPoint values,
            // then trims the trailing comma from each. For a 10 by 5 rectangle at the origin with
            // no bulges, the output starts 0,0,10,0,10,5,0,5|0,0,0,0| followed by the label
            // positions. It needs at least one point and one label per point.
            string s1 = "";
            string s2 = "";
            string s3 = "";
            for (int i = 0; i < Pts.Count; i++)
            {
                s1 = s1 + Pts[i].X + "," + Pts[i].Y + ",";
                s2 = s2 + Pts[i].Bulge + ",";
                s3 = s3 + Texts[i].dPoint.X + "," + Texts[i].dPoint.Y + ",";
            }
            s1 = s1.Substring(0, s1.Length - 1);
            s2 = s2.Substring(0, s2.Length - 1);
            s3 = s3.Substring(0, s3.Length - 1);
            return s1 + "|" + s2 + "|" + s3;
        }

        /// <summary>
        /// 户型拖动
        /// </summary>
        public void Drag(float x, float y,object mark)
        {
            // A TextMark only moves a label. When the tuple's second item is 1, the label at the
            // first item has its dPoint shifted by (x, y). In every TextMark case the points are
            // left alone.
            if (mark != null && mark is TextMark)
            {
                var textmark = ((TextMark)mark).Mark as Tuple<int, int>;
                if (textmark != null && textmark.Item2 == 1)
                {
                    Texts[textmark.Item1].dPoint = new PointF(Texts[textmark.Item1].dPoint.X + x, Texts[textmark.Item1].dPoint.Y + y);
                }
                return;
            }
            // Otherwise the whole outline moves. The offsets are cast to int, so a drag of 2.7
            // moves each point by 2 and the fraction is lost.
            for (int i = 0; i < Pts.Count; i++)
                Pts[i] = Pts[i].Move((int)x, (int)y);
        }
        /// <summary>
        /// 复制
        /// </summary>
        internal EMuBanShape Clone()
        {
            // New PolyPoints carry over the coordinates and bulge, and the constructor clones each
            // label, so editing the copy leaves this shape untouched. Only Highlight is carried
            // over; Bound and Status start at their defaults.
            var tshape = new EMuBanShape(Pts.Select((a) => { var np = new PolyPoint(a.X, a.Y, 0); np.Bulge = a.Bulge; return np; }).ToList(), Texts);
            tshape.Highlight = Highlight;
            return tshape;
        }
        /// <summary>
        /// 添加栅格
        /// </summary>
        internal void AddGrips(List<Grip> grips)
        {
            if (Pts.Count < 2) return;
            var last = Pts.Count - 1;
            // Each pass adds a vertex grip signed with index i and a midpoint grip for the edge
            // from last to i, signed with Tuple(last, "W"). A square yields eight grips.
            for (int i = 0; i < Pts.Count; last = i, i++)
            {
                grips.Add(new GripA(Pts[i].X, Pts[i].Y, i));
                var mid = CommonTool.pMid(Pts[last].X, Pts[last].Y, Pts[i].X, Pts[i].Y);
                grips.Add(new GripB(mid.X, mid.Y, new Tuple<int, string>(last, "W")));
            }
        }
        /// <summary>
        /// 拖动栅格
        /// </summary>
        internal void DragGrip(Grip hitGrip, float dx, float dy)
        {
            // Only vertex grips, whose sign is an int, are handled; a midpoint grip with a tuple
            // sign leaves the shape unchanged. The offsets are cast to int, as in Drag.
            if (hitGrip.Sign is int)
            {
                var index = (int)hitGrip.Sign;
                Pts[index] = Pts[index].Move((int)dx, (int)dy);
                return;
            }
        }
        #endregion
        #region 私有方法
        /// <summary>
        /// 获取绘制路径
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath Get(DrawContext g)
        {
            // Walks the edges from vertex 0 and finishes on the wrap edge from the last vertex
            // back to vertex 0, so the figure closes.
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            var p1 = Pts[0];
            StringFormat sf = (StringFormat)StringFormat.GenericDefault.Clone();
            var p2 = Pts[Pts.Count - 1];
            // Label 0 is set here and again when i equals Pts.Count, both times with the length
            // from the last vertex to vertex 0.
            Texts[0].Text = ((double)(CommonTool.pLength(p1.X, p1.Y, p2.X, p2.Y))).ToString();
            for (int i = 1; i <= Pts.Count; i++)
            {
                p2 = Pts[i % Pts.Count];
                Texts[i % Pts.Count].Text = ((double)(CommonTool.pLength(p1.X, p1.Y, p2.X, p2.Y))).ToString();
                // The bulge of the start vertex p1 decides whether the edge leaving it is a line
                // or an arc.
                if (p1.Bulge == 0)
                {
                    path.AddLine(p1.X, p1.Y, p2.X, p2.Y);
                }
                else if (p1.Bulge != 0)
                {
                    //构建圆弧
                    var mp = CommonTool.GetArcCenter(p1.X, p1.Y, p2.X, p2.Y, p1.Bulge);
                    var vx = p1.X - mp.X;
                    var vy = p1.Y - mp.Y;
                    // The radius is the distance from the arc center to the start point, and the
                    // arc is drawn inside the circle's bounding square.
                    var r = (float)Math.Sqrt(vx * vx + vy * vy);
                    var bound = new RectangleF(mp.X - r, mp.Y - r, r * 2, r * 2);
                    // AddArc needs the start angle in degrees. The sweep is four times the bulge,
                    // so a bulge of 22.5 gives a 90-degree arc, and the bulge's sign sets the
                    // direction.
                    var a1 = (float)(Math.Atan2(vy, vx) * 180 / Math.PI);
                    path.AddArc(bound, a1, p1.Bulge * 4);
                }
                if (i == Pts.Count)
                    path.CloseFigure();
                p1 = p2;
            }
            sf?.Dispose();
            return path;
        }
        /// <summary>
        /// 获取绘制路径
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath Get(DrawContext g, List<string> lens)
        {
            // Builds the same kind of path as Get(g), but the lengths go into lens, which is
            // cleared first, and the labels are untouched. The loop stops at the last vertex, so
            // no wrap edge is added, and CloseFigure joins the last point to the first with a
            // straight segment.
            var path = new System.Drawing.Drawing2D.GraphicsPath();
            var p1 = Pts[0];
            StringFormat sf = (StringFormat)StringFormat.GenericDefault.Clone();
            lens.Clear();
            var p2 = Pts[Pts.Count - 1];
            PointF mid = new PointF((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
            lens.Add(((double)(CommonTool.pLength(p1.X, p1.Y, p2.X, p2.Y))).ToString());
            for (int i = 1; i < Pts.Count; i++)
            {
                p2 = Pts[i];
                mid = new PointF((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
                lens.Add(((double)(CommonTool.pLength(p1.X, p1.Y, p2.X, p2.Y))).ToString());
                if (p1.Bulge == 0)
                {
                    path.AddLine(p1.X, p1.Y, p2.X, p2.Y);
                }
                else if (p1.Bulge != 0)
                {
                    //构建圆弧
                    var mp = CommonTool.GetArcCenter(p1.X, p1.Y, p2.X, p2.Y, p1.Bulge);
                    var vx = p1.X - mp.X;
                    var vy = p1.Y - mp.Y;
                    var r = (float)Math.Sqrt(vx * vx + vy * vy);
                    var bound = new RectangleF(mp.X - r, mp.Y - r, r * 2, r * 2);
                    var a1 = (float)(Math.Atan2(vy, vx) * 180 / Math.PI);
                    path.AddArc(bound, a1, p1.Bulge * 4);
                }
                if (i == Pts.Count - 1)
                    path.CloseFigure();
                p1 = p2;
            }
            p2 = Pts[0];
            sf?.Dispose();
            return path;
        }
        #endregion

        /// <summary>
        /// 坐标变换
        /// </summary>
        /// <param name="matrix">变换矩阵</param>
        public void Transform(System.Drawing.Drawing2D.Matrix matrix)
        {
            float[] eleArr = matrix.Elements;
            System.Drawing.Drawing2D.Matrix matrix1 = new System.Drawing.Drawing2D.Matrix(eleArr[0], eleArr[1],
                eleArr[2], eleArr[3], 0.0f, 0.0f);
            //变换点坐标
            for (int i = 0; i < this.Pts.Count; i++)
            {
                // Each point goes through the full matrix, translation included, via
                // CommonTool.PtMatrix. Results are cast to short, which drops the fraction, so 3.9
                // becomes 3. Bulges are left unchanged.
                var pf = CommonTool.PtMatrix(matrix, new PointF(Pts[i].X, Pts[i].Y));
                Pts[i].X = (short)pf.X;
                Pts[i].Y = (short)pf.Y;
            }
        }

        /// <summary>
        /// Removes vertex i and the label of the edge that ended at vertex i+1, then shifts later
        /// label signs down by one. With four points and i = 1, signs 2 and 3 become 1 and 2, old
        /// label 2 is dropped, and the signs left are 0, 1, 2. When i is the last vertex, only the
        /// last label is removed. Label texts are refreshed by the next Get.
        /// </summary>
        internal void Delpoint(int i)
        {
            var pts = Pts.ToList();
            pts.RemoveAt(i);
            Pts = pts.ToList();
            var text = Texts.ToList();
            if (i + 1 == text.Count)
                text.RemoveAt(text.Count - 1);
            else
            {
                for (int j = i + 1; j < text.Count; j++)
                {
                    var sign = text[j].Sign;
                    text[j].Sign = Tuple.Create(sign.Item1 - 1, 1);
                }
                text.RemoveAt(i + 1);
            }
            Texts = text.ToList();
        }
    }
}
