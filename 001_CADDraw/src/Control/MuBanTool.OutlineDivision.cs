/*
 * Divides a closed outline traced in the drawing into CC2-by-CC1 cells, clips each cell to the
 * outline and adds the clipped shapes to the drawing with numbering data. HuaFen(pt, bzj) traces
 * the boundary and GetRegions returns two simplified copies: index 0 is used for clipping and
 * index 1 for layout. HuaFen(polyline, pt, ...) picks a start corner and direction from the edge
 * nearest a point. HuaFenALL lays the cells out in rows, or hands the outline to HuaFen1 when
 * GetRectangleEdges yields an edge list, and IsPlineCK clips and saves each cell. The number
 * counter is kept in one shared MuBanPolyline, and MuBan.Current.BH is advanced after a run whose
 * text holds a marker.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using db = Autodesk.AutoCAD.DatabaseServices;
using CADDraw.Attributes;
using CADDraw.Tool;
using CADDraw.MoBan;

namespace CADDraw.Control
{
    /// <summary>
    /// 模板轮廓划分用户控件
    /// </summary>
    public partial class MuBanTool : UserControl
    {

        /// <summary>
        /// Finds the outline edge whose perpendicular distance to pt is smallest. It returns that
        /// edge's endpoint nearer to pt as ptStart, and in vUnit the edge direction pointing from
        /// ptStart toward the edge's other end.
        /// </summary>
        private void HuaFen(Polyline polyline, Point3d pt, ref Point2d ptStart, ref Vector2d vUnit)
        {
            //面域边框划分
            Point2d pt2 = pt.ToPoint2d();
            // Starting distance. If no edge comes closer than this, edge 0 is used.
            double fDis = 1000000;
            int nTmp = 0;
            int nNum = polyline.NumberOfVertices;
            for (int i = 0; i < nNum; i++)
            {
                // The next index wraps to 0, so the closing edge from the last vertex back to the
                // first is also tested.
                double dis = pt2.GetPerpendicularFoot(polyline.GetPoint2dAt(i), polyline.GetPoint2dAt(i + 1 >= nNum ? 0 : i + 1), 10).Item2;
                if (dis < fDis)
                {
                    fDis = dis;
                    nTmp = i;
                }
            }
            LineSegment2d line = polyline.GetLineSegment2dAt(nTmp);
            vUnit = line.Direction;
            ptStart = line.StartPoint;
            // If the end point is nearer to pt, start there and reverse the direction, so vUnit
            // always leads away from the chosen corner.
            if ((line.StartPoint - pt2).Length > (line.EndPoint - pt2).Length)
            {
                ptStart = line.EndPoint;
                vUnit = -vUnit;
            }
        }
        /// <summary>
        /// Returns true when a 50-unit step from pt1 along vUnit moves away from pt2. Example:
        /// pt1=(0,0), pt2=(100,0), vUnit=(-1,0) gives a distance of 150 after the step against 100
        /// before, so the result is true.
        /// </summary>
        private bool JudgeVUnit(Vector2d vUnit, Point2d pt1, Point2d pt2)
        {
            Point2d pt = pt1 + vUnit * 50;
            if (((pt1 - pt2).Length - (pt - pt2).Length) < 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Lays cells along vUnit, with rows stacked along v2. polyline0[1] gives the bounds and
        /// row edges, and polyline0[0] is the clip outline. The bh and bh2 arguments seed the
        /// numbering, and bh2_start, when it is not -1, replaces the increment with a fixed value.
        /// </summary>
        private void HuaFenALL(Transaction trans, int colorindex, int cc, List<db.Polyline> polyline0, Point2d ptStart, Vector2d vUnit, string bh = "", int bh2 = 1, int bh2_start = -1)
        {
            //执行划分
            Point3d ptMax = polyline0[1].Bounds.Value.MaxPoint;
            Point3d ptMin = polyline0[1].Bounds.Value.MinPoint;
            Vector2d v2 = vUnit.RotateLeft90();
            // Flips the perpendicular when it points away from the bounding-box centre, so rows
            // grow into the shape.
            if (JudgeVUnit(v2, ptStart, (Tools.MidPoint(ptMax, ptMin)).ToPoint2d()))
            {
                v2 = -v2;
            }
            MuBanPolyline mptab = new MuBanPolyline(colorindex, cc);
            // When X is below 0.001, which includes near-vertical directions, the text direction
            // is negated.
            mptab.TextV = (vUnit.X < 0.001 ? -vUnit : vUnit).ToVector3d();
            if (bh.Length == 0)
            {
                if (MuBan.Current.BH.Length > 0)
                    mptab.BH1 = MuBan.Current.BH.Replace("〓1", "").Replace("〓2", "");
            }
            else
                mptab.BH1 = bh;
            mptab.BH2 = bh2;
            // When edges are returned, the grid is built by HuaFen1 from the edge lengths instead.
            // In that case only HuaFen1's 〓2 counter update runs.
            var lines = GetRectangleEdges(polyline0[1]);//获取面域各边
            if (lines != null)
            {
                HuaFen1(trans, mptab, polyline0, ptStart, lines, vUnit, v2, bh2_start);
                return;
            }
            var vpg = ptMax - ptMin;
            double dlen = vpg.Length;
            // Adding 0.999 before truncation rounds up. For example, a diagonal of 2500 with
            // CC2=1000 gives (int)3.499 = 3 cells per row. The diagonal bounds the size in every
            // direction, so the counts over-cover, and IsPlineCK drops cells that fall outside.
            int NumSingle = (int)(dlen / MuBan.Current.CC2 + 0.999), NumPaiShu = (int)(dlen / MuBan.Current.CC1 + 0.999);
            Point2d ptSingleStart = ptStart;
            int jiaodian_line = -1;
            for (int j = 0; j < NumPaiShu; j++)
            {
                for (int i = 0; i < NumSingle; i++)
                {
                    // Each row's start point is settled once, at its first cell.
                    if (i == 0)
                    {
                        // -2 marks a row whose next-row edge was not found. Every later row then
                        // breaks at its first cell, so no more cells are made.
                        if (jiaodian_line == -2) break;//没找到归到第一行
                                                       //添加交点
                        ptStart = ptSingleStart;
                        if (MuBan.Current.B_DFBZ == 0)
                        {
                            //绘制两端虚线
                            double[] jiaodian = GetJiaodian(polyline0[1], ptStart, vUnit, v2, MuBan.Current.CC1);
                            if (jiaodian != null)
                            {
                                // When the previous row met a different, non-parallel segment, the
                                // corner between those two segments may lie behind this row's
                                // start.
                                if (jiaodian_line >= 0 && jiaodian_line != (int)jiaodian[3] && !polyline0[1].GetLineSegment2dAt(jiaodian_line).IsParallelTo(polyline0[1].GetLineSegment2dAt((int)jiaodian[3])))//需要添加交点
                                {
                                    Point2d[] pts_jj = polyline0[1].GetLineSegment2dAt(jiaodian_line).IntersectWith(polyline0[1].GetLineSegment2dAt((int)jiaodian[3]), new Tolerance(0.1, 500)); //获取交点
                                    if (pts_jj != null)
                                    {
                                        LineSegment2d line = new LineSegment2d(ptStart - vUnit * 5000, ptStart);
                                        // This projects the corner onto a line that ends at
                                        // ptStart and runs 5000 back. The distance to the far end
                                        // minus 5000 gives the corner's signed offset along vUnit,
                                        // and it is negative when the corner lies behind ptStart.
                                        double dis1 = pts_jj[0].GetProjectedPoint(line).GetVectorTo(line.StartPoint).Length - 5000;
                                        if (dis1 < jiaodian[2])
                                            jiaodian[2] = dis1;
                                    }
                                }
                                // Records the segment index and the next row's start, for use by
                                // the next row.
                                jiaodian_line = (int)jiaodian[3];
                                ptSingleStart = new Point2d(jiaodian[0], jiaodian[1]);
                                // A negative offset moves this row's start back along vUnit, so
                                // the first cell reaches the outline edge or corner.
                                if (jiaodian[2] < 0) ptStart += jiaodian[2] * vUnit;
                            }
                            else
                                jiaodian_line = -2;
                        }
                        else
                        {
                            // When B_DFBZ is not 0, rows are simply stacked CC1 apart with no edge
                            // tracking.
                            ptSingleStart = ptStart + v2 * MuBan.Current.CC1;
                        }
                    }
                    Point2d p1 = ptStart + vUnit * MuBan.Current.CC2 * i;
                    Polyline polyline = ReturnPolyline(p1, vUnit, v2, MuBan.Current.CC2, MuBan.Current.CC1);//拍数
                    // The number advances only for cells that IsPlineCK accepts.
                    if (IsPlineCK(trans, mptab, polyline0[0], polyline))
                    {
                        if (bh2_start == -1)
                            mptab.BH2 = mptab.BH2 + 1;
                        else
                            mptab.BH2 = bh2_start;
                    }
                }
            }
            if (MuBan.Current.BH.Contains("〓1")) //自动增加模板编号
            {
                string[] strs = Tools.SplitBianHao(MuBan.Current.BH);
                // A missing number is taken as 1, so an empty number part becomes 2 and "3"
                // becomes 4.
                int ss = strs[1].Length <= 0 ? 1 : Convert.ToInt32(strs[1]);
                MuBan.Current.BH = strs[0] + (ss + 1).ToString() + strs[2] + strs[3];
            }
        }

        /// <summary>
        /// Cuts a rectangular outline into rows along vUnit, each cc1 wide, and cells along v2,
        /// each cc2 wide, both measured from ptStart.
        /// </summary>
        private void HuaFen1(Transaction trans, MuBanPolyline mptab, List<db.Polyline> polyline0, Point2d ptStart, List<LineSegment2d> lines, Vector2d vUnit, Vector2d v2, int bh2_start = -1)
        {
            //输入主筋间距     输入分布筋间距
            bool COL_SWITCH = (vUnit.GetAngleTo(lines[0].Direction) < 0.1 || vUnit.GetAngleTo(-lines[0].Direction) < 0.1) ? false : true;
            double dis_cc2 = lines[COL_SWITCH ? 0 : 1].Length;
            double dis_cc1 = lines[COL_SWITCH ? 1 : 0].Length;
            // Rounding up means the last row and the last cell may reach past the edge. Clipping
            // in IsPlineCK trims them.
            int NumSingle = (int)(dis_cc2 / MuBan.Current.CC2 + 0.999), NumPaiShu = (int)(dis_cc1 / MuBan.Current.CC1 + 0.999);
            double dis_Pai = 0;//当前排
            for (int j = 0; j < NumPaiShu; j++)
            {
                int cc1 = MuBan.Current.CC1;
                // If a full row would leave less than CC1+B_XBBJZ, the current row takes only the
                // remainder minus CC1, and the final row keeps full CC1. Example: length 2300, CC1
                // 1000, B_XBBJZ 500 gives rows of 1000, 300 and 1000.
                if (j != NumPaiShu - 1 && dis_cc1 - dis_Pai < MuBan.Current.CC1 + MuBan.Current.B_XBBJZ)
                    cc1 = (int)(dis_cc1 - dis_Pai - MuBan.Current.CC1 + 0.999);
                double dis_single = 0;
                for (int i = 0; i < NumSingle; i++)
                {
                    int cc2 = MuBan.Current.CC2;
                    // The same remainder rule applies to cells, but the width is truncated here
                    // instead of rounded up.
                    if (i != NumSingle - 1 && dis_cc2 - dis_single < MuBan.Current.CC2 + MuBan.Current.B_XBBJZ)
                        cc2 = (int)(dis_cc2 - dis_single - MuBan.Current.CC2);
                    Point2d p1 = ptStart + v2 * dis_single + vUnit * dis_Pai;//每单筋位置
                    // The arguments are swapped compared with HuaFenALL, so cc2 spans along v2 and
                    // cc1 spans along vUnit.
                    Polyline polyline = ReturnPolyline(p1, v2, vUnit, cc2, cc1);//拍数

                    if (IsPlineCK(trans, mptab, polyline0[0], polyline))
                    {
                        if (bh2_start == -1)
                            mptab.BH2 = mptab.BH2 + 1;
                        else
                            mptab.BH2 = bh2_start;
                    }
                    // Offsets add up the actual widths used, so shortened cells move every later
                    // cell back.
                    dis_single += cc2;
                }
                dis_Pai += cc1;
            }
            if (MuBan.Current.BH.Contains("〓2")) //自动增加模板编号
            {
                string[] strs = Tools.SplitBianHao(MuBan.Current.BH);
                int ss = strs[1].Length <= 0 ? 1 : Convert.ToInt32(strs[1]);
                MuBan.Current.BH = strs[0] + (ss + 1).ToString() + strs[2] + strs[3];
            }
        }

        /// <summary>
        /// Probes along the line offset cc1 along v2 from ptstart. Probe 0 runs 5000 backward from
        /// that point, and probes 1 to 9 run forward with lengths of 500 to 4500. The first hit,
        /// taken in segment order, is returned as {x, y, signed distance, segment index}. The
        /// result is null if nothing is hit.
        /// </summary>
        private double[] GetJiaodian(Polyline polyline, Point2d ptstart, Vector2d v1, Vector2d v2, int cc1)
        {
            //求交点，得到虚线起点，长度，分布筋起点
            double[] res = null;
            for (int i = 0; i < 10; i++)
            {
                LineSegment2d line = new LineSegment2d(ptstart + v2 * cc1 - v1 * (i == 0 ? 5000 : 0), ptstart + v2 * cc1 + v1 * (i == 0 ? 0 : i * 500));
                for (int p = 0; p < polyline.NumberOfVertices; p++)
                {
                    LineSegment2d seg = polyline.GetLineSegment2dAt(p);
                    Point2d[] pt3 = line.IntersectWith(seg);
                    if (pt3 != null)
                    {
                        // The distance is negated for the backward probe, so callers can tell a
                        // start that lies behind the reference point.
                        res = new double[] { pt3[0].X, pt3[0].Y, i == 0 ? -(ptstart + v2 * cc1 - pt3[0]).Length : (ptstart + v2 * cc1 - pt3[0]).Length, p };
                        return res;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Intersects a cell with the outline. If the overlap is large enough, it stores the
        /// clipped shape in mptab and adds it to the drawing. It returns true when the cell counts
        /// and should advance the numbering.
        /// </summary>
        private bool IsPlineCK(Transaction trans, MuBanPolyline mptab, db.Polyline polyline1, db.Polyline polyline2)
        {
            //判断虚线是否在面域内
            //计算交集
            db.Region region1 = null;
            db.Region region2 = null;
            try
            {
                DBObjectCollection curves = new DBObjectCollection();
                curves.Add(polyline1);
                region1 = (db.Region)db.Region.CreateFromCurves(curves)[0];
                DBObjectCollection curves1 = new DBObjectCollection();
                curves1.Add(polyline2);
                region2 = (db.Region)db.Region.CreateFromCurves(curves1)[0];
            }
            catch (System.Exception)
            {
                // Both regions are created before any boolean operation. If creation fails, the
                // cell is rejected after a message is written.
                if (EMenu.Current.CADversion < 25)
                    Tools.BoBao_(Base_Tools57.ClassJM.CadEdition);
                Tools.WorkingEditor.WriteMessage("\n创建面域失败，请重新画线");
                return false;
            }

            // region1 is changed in place, so it now holds only the overlap.
            region1.BooleanOperation(BooleanOperationType.BoolIntersect, region2);

            // Overlaps smaller than 200 area units are rejected.
            if (region1.Area < 200)//面积加起来就是虚线的
                return false;
            //判断碰撞是不是就生成碰撞块，不是就从交集里读取多段线
            db.Polyline polyline;
            // Areas are rounded to the nearest whole unit. If they are equal, the cell is treated
            // as fully inside, and its own rectangle is kept.
            if ((int)(region1.Area + 0.501) == (int)(polyline2.Area + 0.501))
                polyline = (db.Polyline)polyline2.Clone();
            else
            {
                DBObjectCollection regioncurves = new DBObjectCollection();
                region1.Explode(regioncurves);
                // A partial overlap is rebuilt from its exploded edges. It is rejected if there
                // are fewer than three edges or if any edge is not a straight Line.
                if (regioncurves.Count < 3) return false;
                List<MBLine> mblines = new List<MBLine>();
                foreach (db.Curve entity in regioncurves)
                {
                    if (entity is Line)
                        mblines.Add(new MBLine(new LineSegment2d(entity.StartPoint.ToPoint2d(), entity.EndPoint.ToPoint2d())));
                    else
                        return false;
                }
                bool res = false;
                polyline = MuBan.CreatePolyline(mblines, ref res);
                if (!res) return false;
            }
            // The shape is saved only when it has at least three vertices. The same mptab is
            // reused, so each accepted cell replaces Pline before SaveXData.
            if (polyline != null && polyline.NumberOfVertices > 2)
            {
                polyline.Closed = true;
                mptab.Pline = polyline;
                mptab.Ltype = 1;
                mptab.SaveXData();
                Tools.AddEntity(trans, mptab.Pline, AutoDraw.LayerName_FenBuJin);
            }
            return true;
        }

        /// <summary>
        /// Builds a closed four-vertex shape with a side of length co2 along v2 and a side of
        /// length co1 along v1, taking the v2 side first from ptstart.
        /// </summary>
        private Polyline ReturnPolyline(Point2d ptstart, Vector2d v1, Vector2d v2, int co1, int co2)
        {
            //生成虚线
            Polyline dxline = new Polyline();
            dxline.AddVertexAt(0, ptstart, 0, 0, 0);
            dxline.AddVertexAt(1, ptstart + co2 * v2, 0, 0, 0);
            dxline.AddVertexAt(2, ptstart + co2 * v2 + v1 * co1, 0, 0, 0);
            dxline.AddVertexAt(3, ptstart + co1 * v1, 0, 0, 0);
            dxline.Closed = true;
            return dxline;
        }

        private List<db.Polyline> HuaFen(Point3d pt, bool bzj)
        {
            List<db.Polyline> plines = null;
            // GuDaoTiShi is passed as TraceBoundary's island-detection flag. Only the first
            // Polyline result is used.
            foreach (DBObject dbo in Tools.WorkingEditor.TraceBoundary(pt, GuDaoTiShi))
            {
                if (dbo is db.Polyline)
                {
                    plines = GetRegions((db.Polyline)dbo, bzj);
                    break;
                }
            }
            return plines;
        }

        /// <summary>
        /// Returns {first-pass outline, further simplified outline}. It returns null when the
        /// bounding-box diagonal is under 200 for bzj, or under 1200 otherwise.
        /// </summary>
        private List<db.Polyline> GetRegions(db.Polyline polyline, bool bzj)
        {
            List<db.Polyline> db_polys = new List<db.Polyline>();//存储初始面域和内部刨除面域
            if ((polyline.Bounds.Value.MinPoint - polyline.Bounds.Value.MaxPoint).Length < (bzj ? 200 : 1200))
                return null;
            db.Polyline region = null;
            int i = 0;
            do
            {
                int nNumberOfVertices = polyline.NumberOfVertices;//绘制的循线段数量
                List<Point2d> mPts1 = new List<Point2d>();
                // The first pass keeps its HPline result as the clip outline. The second pass only
                // refills the point list.
                if (i == 0)
                {
                    if (mPts1.PolygonDirection())
                        mPts1.Reverse();
                    region = HPline(polyline, mPts1, 0);
                }
                else
                    HPline(polyline, mPts1, 1);
                // Short-edge merging applies only when bzj is false and the polyline had more than
                // four vertices.
                if (nNumberOfVertices > 4 && !bzj) //碰撞的钢筋轮廓才进行检测
                    RemoveShortEdges(mPts1);
                if (mPts1.Count < nNumberOfVertices)
                {
                    polyline = new db.Polyline();//获取新面域
                    for (int j = 0; j < mPts1.Count; j++)
                    {
                        polyline.AddVertexAt(j, mPts1[j], 0, 0, 0);
                    }
                    polyline.Closed = true;
                }
                i++;
            } while (polyline.NumberOfVertices > 4 && i < 2);
            db_polys.Add(region);
            db_polys.Add(polyline);
            return db_polys;
        }

        /// <summary>
        /// Drops near-collinear vertices. A vertex is kept only if it lies more than 2 units from
        /// the line joining the last kept point to the next original vertex, wrapping to 0. The
        /// first point is then removed if it lies within 3 units of the line from the last point to
        /// the second point.
        /// </summary>
        private db.Polyline HPline(db.Polyline polyline, List<Point2d> mPts1, int n)
        {
            //对polyline 重新构建pline
            int nNum = polyline.NumberOfVertices;//绘制的循线段数量
            mPts1.Add(polyline.GetPoint3dAt(0).ToPoint2d());//获取多段线的第0个点
            for (int i = 1; i < nNum; i++)
            {
                int nTemp;
                if(i+1<=nNum-1) nTemp=i+1;
                else nTemp=0;
                Point2d pt1 = polyline.GetPoint3dAt(i).ToPoint2d();
                if (pt1.GetPerpendicularFoot(mPts1[mPts1.Count - 1], polyline.GetPoint3dAt(nTemp).ToPoint2d(), 10).Item2 > 2)
                    mPts1.Add(pt1);
            }
            //上一步2点可能会导致交叉，删除第一个点
            if (mPts1.Count > 2 && mPts1[0].GetPerpendicularFoot(mPts1[mPts1.Count - 1], mPts1[1], 10).Item2 < 3)
                mPts1.RemoveAt(0);
            //两次生成图形，保留第一次的边框
            if (n == 0)
            {
                // A new closed polyline is built only when some points were dropped. Otherwise the
                // input polyline is returned as it is.
                if (mPts1.Count < nNum)
                {
                    polyline = new db.Polyline();//获取新面域
                    for (int i = 0; i < mPts1.Count; i++)
                    {
                        polyline.AddVertexAt(i, mPts1[i], 0, 0, 0);
                    }
                    polyline.Closed = true;
                }
                return polyline;
            }
            // When n is not 0, the result is returned only through mPts1.
            return null;
        }

        /// <summary>
        /// Merges edges shorter than ZJCC by meeting the neighbouring edges at a corner. It walks
        /// backward so that removals do not shift the indexes still to be visited.
        /// </summary>
        private void RemoveShortEdges(List<Point2d> mPts1)
        {
            //去除过短的边
            if (mPts1.Count > 4)
            {
                for (int j = mPts1.Count - 1; j > 1; j--)//从后往前面
                {
                    Vector2d v1 = mPts1[j] - mPts1[j - 1];
                    if (v1.Length < ZJCC)
                    {
                        v1 = mPts1[j - 1] - mPts1[j - 2];
                        // Two short edges in a row are replaced by one corner. Points j and j-1
                        // are removed, and j-2 becomes the point where the edge after j meets the
                        // edge before j-2.
                        if (v1.Length < ZJCC)//有连续钢筋
                        {
                            //两线求交
                            LineSegment2d line = new LineSegment2d(mPts1[j + 1 <= mPts1.Count - 1 ? j + 1 : 0], mPts1[j]);
                            LineSegment2d line1 = new LineSegment2d(mPts1[j - 2], mPts1[j - 3 >= 0 ? j - 3 : mPts1.Count - 1]);
                            Point2d[] pt4 = line.IntersectWith(line1, new Tolerance(0.1, 1000));
                            if (pt4 != null)
                            {
                                mPts1.RemoveAt(j);
                                mPts1.RemoveAt(j - 1);
                                mPts1[j - 2] = pt4[0];
                                // Together with the loop's own decrement, this skips the two
                                // merged positions.
                                j -= 2;
                            }
                        }
                    }
                }
            }
            // The second pass handles a single short edge. When its two neighbouring edges are not
            // parallel, the two points are replaced by their intersection. For example, a 50-unit
            // chamfer with ZJCC above 50 collapses back to a square corner.
            if (mPts1.Count > 3)//减去过小取点
            {
                for (int j = mPts1.Count - 1; j > 0; j--)//从后往前面
                {
                    Vector2d v1 = mPts1[j] - mPts1[j - 1];
                    if (v1.Length < ZJCC)
                    {
                        LineSegment2d line = new LineSegment2d(mPts1[j + 1 <= mPts1.Count - 1 ? j + 1 : 0], mPts1[j]);
                        LineSegment2d line1 = new LineSegment2d(mPts1[j - 1], mPts1[j - 2 >= 0 ? j - 2 : mPts1.Count - 1]);
                        // Parallel neighbours have no usable corner, so the short edge is left in
                        // place.
                        if (!line.IsParallelTo(line1, new Tolerance(0.1, 5)))
                        {
                            Point2d[] pt4 = line.IntersectWith(line1, new Tolerance(0.1, 1000));
                            if (pt4 != null)
                            {
                                mPts1.RemoveAt(j);
                                mPts1[j - 1] = pt4[0];
                                j -= 1;
                            }
                        }
                    }
                }
            }
        }

    }
}
