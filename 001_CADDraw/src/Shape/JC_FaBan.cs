/*
 * Lays out two perpendicular families of reinforcing-bar lines inside a foundation outline and
 * adds them to the drawing. The constructor copies the bar specs, start distances, margins and
 * hook strings from EFaBan.Current once, so later settings changes do not reach an existing
 * instance. BuGangJinWangGe opens a transaction and gathers the outline's edges and base points
 * through Tools.SetBGJWGinfo. It then either centres the bars on the bounding box (JunFenGangJin)
 * or sweeps scan lines across the edges (BuZhiGangJin) for each family, and commits only if
 * nothing throws. BuZhiYuanXingGangJin does a centred layout for a circle inside a transaction the
 * caller supplies. Each bar is the CadLine of a GJLine, which gets xdata and goes onto the X or Y
 * bar layer.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.Tool;
using NPOI.HPSF;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using AcBrush = Autodesk.AutoCAD.GraphicsInterface;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcDbApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcCm = Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices.Filters;

namespace CADDraw.Shape
{
    /// <summary>
    /// 地脚图-防爆
    /// </summary>
    public class JC_FaBan : ShapeBase
    {
        public JC_FaBan()
        {
            #region//基本的钢筋信息
            JBX = new GangJinS();
            JBY = new GangJinS();
            // A spec is parsed only when it is non-empty and contains "@"; otherwise the default
            // GangJinS stays, and later code reads its spacing and diameters.
            if (EFaBan.Current.JBZJ_FB_X != "" && EFaBan.Current.JBZJ_FB_X.Contains("@"))
            {
                JBX = new GangJinS(EFaBan.Current.JBZJ_FB_X);
            }
            if (EFaBan.Current.JBZJ_FB_Y != "" && EFaBan.Current.JBZJ_FB_Y.Contains("@"))
            {
                JBY = new GangJinS(EFaBan.Current.JBZJ_FB_Y);
            }
            // Both start distances come from the shared QBJ_FB setting, combined with each
            // family's first spacing jj1.
            Qbj_X = Tools.QiBuJu(EFaBan.Current.QBJ_FB, JBX.jj1);
            Qbj_Y = Tools.QiBuJu(EFaBan.Current.QBJ_FB, JBY.jj1);
            #endregion
            #region//布筋边距信息
            // Both margins default to 50 when BHC_FB is empty or matches neither accepted form.
            Bhc_S = 50;
            Bhc_E = 50;
            ZWanGou = "";
            YWanGou = "";
            if (EFaBan.Current.BHC_FB != "")
            {
                // A plain number sets both margins, so "40" gives Bhc_S = Bhc_E = 40.
                if (Regex.IsMatch(EFaBan.Current.BHC_FB, @"^[0-9]*$"))
                {
                    Bhc_S = Bhc_E = int.Parse(EFaBan.Current.BHC_FB);
                }
                else if (Regex.IsMatch(EFaBan.Current.BHC_FB, @"^[0-9]*\s*[，,\s]{1}\s*X[+-]{0,1}[X0-9]*$"))
                {
                    // The second form is a number, then an ASCII or full-width comma or a space,
                    // then an expression in X. For example, "40,X+25" with JBX.zj1 = 12 gives
                    // Bhc_S = 40 and Bhc_E from Tools.CalcByJs on "12+25". JBX must already be
                    // parsed above for this to work.
                    string[] sx = EFaBan.Current.BHC_FB.Split(new char[] { ',', '，', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    Bhc_S = int.Parse(sx[0]);
                    Bhc_E = (int)Tools.CalcByJs(Regex.Replace(sx[1], "X", JBX.zj1.ToString()));
                }
            }
            if (EFaBan.Current.ZWG_FB != "")
            {
                ZWanGou = EFaBan.Current.ZWG_FB;
            }
            if (EFaBan.Current.YWG_FB != "")
            {
                YWanGou = EFaBan.Current.YWG_FB;
            }
            #endregion
        }

        #region//属性
        #region 钢筋信息
        /// <summary>
        /// These are the bar specs for the X and Y families; every layout reads jj1 as the spacing
        /// and alternates zj1/zj2 diameters when zj2 is positive.
        /// </summary>
        public GangJinS JBX;
        public GangJinS JBY;
        #endregion

        #region 起步距
        /// <summary>
        /// These are the start distances for each direction; in this class only the circular layout
        /// uses them, passing them to Tools.GetQuantity.
        /// </summary>
        public int Qbj_X;
        public int Qbj_Y;
        #endregion

        #region 边间距
        /// <summary>
        /// These margins come from BHC_FB; Bhc_S is passed to Tools.SetBGJWGinfo and shrinks the
        /// circle in the circular layout.
        /// </summary>
        public int Bhc_S;
        public int Bhc_E;
        #endregion

        #region 弯勾
        public string ZWanGou;
        public string YWanGou;
        #endregion
        #endregion


        #region 布置钢筋网格
        /// <summary>
        /// 布置钢筋网格
        /// </summary>
        public void BuGangJinWangGe(ref Polyline polyline, Point3d pt)
        {
            // The transaction is disposed in finally, so if anything throws before Commit, none of
            // the added bars are committed.
            Transaction trans = Tools.WorkingTransaction();
            try
            {
                #region 取得多段线的信息
                List<ELine> eLines = new List<ELine>();
                Vector2d vector2d = new Vector2d();
                Point2d[] baseLinePt = new Point2d[2];
                double BJ = 0;
                Point3dCollection p3dc = new Point3dCollection();
                // SetBGJWGinfo fills the edge list, the sweep direction, two base points and the
                // scan half-length BJ from the polyline and the pick point; its result tells
                // whether the first sweep handles the X family.
                bool XLine = Tools.SetBGJWGinfo(ref polyline, ref eLines, ref vector2d, ref baseLinePt, ref BJ, ref p3dc, pt, Bhc_S);
                #endregion
                // Centre-split mode ignores the edge data and places bars symmetrically about the
                // polyline's bounding-box centre.
                if (EFaBan.Current.BJQD_FB == BuJinQiDian.中心均分)
                {
                    JunFenGangJin(trans, polyline, vector2d, XLine);
                }
                else
                {
                    //第一次绘制
                    if (Tools.IsX(vector2d) && EFaBan.Current.JBZJ_FB_X.Length > 4 ||
                        !Tools.IsX(vector2d) && EFaBan.Current.JBZJ_FB_Y.Length > 4)
                    {
                        // A family is swept only when its spec is longer than 4 characters. If the
                        // sweep along vector2d draws nothing, it is repeated with the direction
                        // reversed, which also flips the side the scan lines advance toward.
                        int count = BuZhiGangJin(trans, eLines, vector2d, baseLinePt[0], BJ, XLine);
                        if (count == 0)
                        {
                            BuZhiGangJin(trans, eLines, -vector2d, baseLinePt[0], BJ, XLine);
                        }
                    }
                    //第二次绘制
                    if (!Tools.IsX(vector2d) && EFaBan.Current.JBZJ_FB_X.Length > 4 ||
                        Tools.IsX(vector2d) && EFaBan.Current.JBZJ_FB_Y.Length > 4)
                    {
                        // The second family runs perpendicular to the first, from the second base
                        // point, with the X/Y role swapped.
                        Vector2d vector2d2 = vector2d.RotateBy(Math.PI / 2);
                        int count2 = BuZhiGangJin(trans, eLines, vector2d2, baseLinePt[1], BJ, !XLine);
                        if (count2 == 0)
                        {
                            BuZhiGangJin(trans, eLines, -vector2d2, baseLinePt[1], BJ, !XLine);
                        }
                    }
                }
                trans.Commit();
            }
            finally
            {
                if (trans != null)
                {
                    trans.Dispose();
                }
            }
        }

        private int BuZhiGangJin(Transaction trans, List<ELine> eLines, Vector2d dir, Point2d basePt, double halfLength, bool isX)
        {
            #region//获得布筋的钢筋信息
            GangJinS aso = !isX ? JBY : JBX;
            GJLine rso = new GJLine(this, aso, isX);
            // The first row sits max(OffsetX − OffsetY, 20) from the base point; offsets 70 and 20
            // give 50, while offsets 30 and 20 give 20.
            int aMin = rso.OffsetX - rso.OffsetY >= 20 ? rso.OffsetX - rso.OffsetY : 20;
            #endregion
            // zjbg counts the rows actually drawn and also drives the alternating colour, diameter
            // and LeftSign; gs allows a single step-back for the final row.
            int zjbg = 0;
            bool goOn = true;
            int gs = 0;
            Vector2d uVector = dir.RotateBy(Math.PI / 2);
            while (goOn)
            {
                // Each pass shifts the scan line sideways along uVector; until a row is drawn, it
                // keeps stepping by aMin instead of the bar spacing.
                basePt = basePt.Add(uVector * (zjbg == 0 ? aMin : rso.GangJin.jj1));
                LineSegment2d scanLine = new LineSegment2d(basePt.Add(-dir * halfLength)
                    , basePt.Add(dir * halfLength));
                List<Point2d> lpts = new List<Point2d>();
                for (int j = 0; j < eLines.Count; j++)
                {
                    // Only the first intersection point with each edge is kept.
                    Point2d[] UT = scanLine.IntersectWith(eLines[j].Segment);
                    if (UT != null)
                    {
                        lpts.Add(UT[0]);
                    }
                }
                if (lpts.Count > 1)
                {
                    // Points are ordered along the scan line, and consecutive pairs (0,1), (2,3)
                    // and so on are taken as spans; an odd leftover point is ignored.
                    if (!Tools.IsX(scanLine))
                    {
                        lpts.Sort((s, t) => { return s.Y.CompareTo(t.Y); });
                    }
                    else
                    {
                        lpts.Sort((s, t) => { return s.X.CompareTo(t.X); });
                    }
                    bool v = false;
                    for (int j = 0; j < lpts.Count - 1; j = j + 2)
                    {
                        Vector2d uVector3 = lpts[j] - lpts[j + 1];
                        // Spans shorter than 200 get no bar.
                        if (uVector3.Length >= 200)
                        {
                            rso.CadLine = Tools.Point2dsToLine(lpts[j], lpts[j + 1], isX);
                            // Odd rows get colour 4 (Y) or 7 (X), and even rows get 6 (Y) or 1
                            // (X), so neighbouring rows alternate.
                            if (zjbg % 2 == 1)
                            {
                                rso.CadLine.ColorIndex = !isX ? 4 : 7;
                            }
                            else
                            {
                                rso.CadLine.ColorIndex = !isX ? 6 : 1;
                            }
                            // With a second diameter, odd rows set rso.GangJin.zj1 to zj2 and even
                            // rows set it back to zj1 before the xdata is written.
                            if (aso.zj2 > 0)
                            {
                                if (zjbg % 2 == 1)
                                {
                                    rso.GangJin.zj1 = aso.zj2;
                                }
                                else
                                {
                                    rso.GangJin.zj1 = aso.zj1;
                                }
                            }
                            rso.LeftSign = zjbg;
                            // The CadLine's xdata is written before it is added to the family's
                            // layer; it is then disposed, and the next span creates a new one.
                            rso.WriteXData();
                            Tools.AddEntity(trans, rso.CadLine, !isX ? AutoDraw.LayerName_FB_YW : AutoDraw.LayerName_FB_XW);
                            rso.CadLine.Dispose();
                            v = true;
                        }
                    }
                    if (v)
                    {
                        // A row counts once even if it produced several spans.
                        zjbg++;
                    }
                }
                else if (gs == 0 && zjbg > 0)
                {
                    // On the first miss after at least one row, the base steps back by jj1·(2 −
                    // Gssr), and the next pass adds jj1. The retry therefore lands Gssr·jj1 past
                    // the previous scan line; for example, jj1 200 and Gssr 0.5 place it 100
                    // beyond.
                    basePt = basePt.Add(-uVector * rso.GangJin.jj1 * (2f - EMenu.Current.Gssr));
                    gs++;
                }
                else
                {
                    // A second miss, or a miss before any row is drawn, ends the sweep; a zero
                    // result makes the caller retry in the opposite direction.
                    goOn = false;
                }
            }
            return zjbg;
        }

        /// <summary>
        /// 均分钢筋
        /// </summary>
        internal void JunFenGangJin(Transaction trans, Polyline polyline, Vector2d dir, bool isX)
        {
            #region//根据坐标轴调整钢筋
            // When isX is false, the direction is turned 90° left before the first pass, which
            // uses JBX.
            if (!isX)
            {
                dir = Tools.RotateLeft90(dir);
            }
            #endregion


            //获取多段线基础信息
            Point2d poimin = Tools.ToPoint2d(polyline.Bounds.Value.MinPoint);//图纸的最小点
            Point2d poimax = Tools.ToPoint2d(polyline.Bounds.Value.MaxPoint);//图纸的最大点
            // minMax[0] is the box height and minMax[1] its width. Pass f spreads its bars across
            // minMax[f], and each base line reaches minMax[1 − f] to both sides of its point.
            double[] minMax = new double[]{poimax.Y - poimin.Y, poimax.X - poimin.X};//取得基础坐标
            Point2d poiCenter = new Point2d((poimax.X + poimin.X) * 0.5, (poimax.Y + poimin.Y) * 0.5);

            //均分布筋
            for (int f = 0; f < 2; f++)
            {
                //计算布筋信息
                GangJinS asa = f == 0 ? JBX : JBY;
                GJLine rsin = new GJLine(this, asa, f == 0);

                // The count fits the spacing into the extent with a 0.1 guard: height 1000 and jj1
                // 200 give (int)4.9 + 1 = 5 bars, and PIANYIJU = 400 centres them on the box.
                int bgs = (int)(minMax[f] / asa.jj1 - 0.1) + 1;//根数
                double PIANYIJU = (bgs - 1.0) / 2 * asa.jj1;//偏移距离
                Vector2d vDROTATEd = dir.RotateBy(Math.PI / 2);
                Point2d baseLinePOINT = poiCenter.Add(vDROTATEd * PIANYIJU);
                // The first row is moved to the side nearer the minimum corner, so the rows then
                // step toward the maximum corner.
                if ((baseLinePOINT - poimax).Length < (baseLinePOINT - poimin).Length)
                {
                    vDROTATEd = -vDROTATEd;
                    baseLinePOINT = poiCenter.Add(vDROTATEd * PIANYIJU);
                }

                for (int j = 0; j < bgs; j++)
                {
                    //得到成组的基础线
                    Line line = new Line(
                        Tools.ToPoint3d(baseLinePOINT.Add(-dir * minMax[1 - f]))
                        , Tools.ToPoint3d(baseLinePOINT.Add(dir * minMax[1 - f])));
                    // The base point moves to the next row here, while the line built above still
                    // uses the current position.
                    baseLinePOINT = baseLinePOINT.Add(-vDROTATEd * asa.jj1);

                    //找到与图框内线的交点
                    Point3dCollection pointsOn = new Point3dCollection();
                    // Only the first two intersection points are used, and bars of 150 or shorter
                    // are dropped, so an outline crossed more than twice gets one bar between its
                    // first two reported points.
                    line.IntersectWith(polyline, Intersect.OnBothOperands, pointsOn, new IntPtr(), new IntPtr());

                    //生成最终需要的铺设线
                    List<Point3d> lines = new List<Point3d>();
                    if (pointsOn.Count > 1)
                    {
                        Vector3d lupdd = pointsOn[1] - pointsOn[0];
                        if (lupdd.Length > 150)
                        {
                            lines.Add(pointsOn[0]);
                            lines.Add(pointsOn[1]);
                            //顺序排列
                            if (f == 1)
                            {
                                // Endpoints are sorted by Y for the second family and by X for the
                                // first, so every bar runs in a consistent direction.
                                lines.Sort((s, t) => { return s.Y.CompareTo(t.Y); });
                            }
                            else
                            {
                                lines.Sort((s, t) => { return s.X.CompareTo(t.X); });
                            }

                            rsin.CadLine = Tools.Point2dsToLine(Tools.ToPoint2d(lines[0]), Tools.ToPoint2d(lines[1]), f == 0);
                            rsin.CadLine.Color = AcCm.Color.FromColor(Color.Red);

                            //一级钢筋
                            if (asa.zj2 > 0)
                            {
                                // The diameter alternation and LeftSign follow the row index j, so
                                // skipped rows still shift the zj1/zj2 pattern.
                                if (j % 2 == 1)
                                {
                                    rsin.GangJin.zj1 = asa.zj2;
                                }
                                else
                                {
                                    rsin.GangJin.zj1 = asa.zj1;
                                }
                            }


                            rsin.LeftSign = j;
                            rsin.WriteXData();

                            Tools.AddEntity(trans, rsin.CadLine, f != 0? AutoDraw.LayerName_FB_YW : AutoDraw.LayerName_FB_XW);
                            rsin.CadLine.Dispose();
                        }
                    }
                }
                // Turning left 90° after the first pass gives the perpendicular direction for the
                // JBY family.
                dir = Tools.RotateLeft90(dir);
            }
        }
        #endregion

        #region//绘制圆形地基钢筋
        /// <summary>
        /// 绘制圆形地基钢筋
        /// </summary>
        internal void BuZhiYuanXingGangJin(Transaction trans, Circle circle)
        {
            Point3d center = circle.Center;  //基础中心点
            double diameter = circle.Diameter;  //基础直径
            // A positive margin replaces the circle with a concentric one smaller by Bhc_S, which
            // is used only for intersecting; diameter keeps the original size.
            if (Bhc_S > 0)
            {
                //引用余量
                circle = new Circle(center, Vector3d.ZAxis, circle.Radius - Bhc_S);
            }

            for (int f = 0; f < 2; f++)
            {
                //计算布筋信息
                GangJinS aso = f == 0 ? JBX : JBY;
                GJLine rso = new GJLine(this, aso, f == 0);

                int quantity = Tools.GetQuantity(diameter, aso.jj1, f != 0 ? Qbj_Y : Qbj_X);
                // The count comes from Tools.GetQuantity and drops by one if the rows would span
                // more than diameter − 2·Bhc_S − 50. For example, diameter 2000, Bhc_S 50, jj1 200
                // and a count of 11 give 2000 > 1850, so 10 rows spanning 1800 are used.
                if ((quantity - 1) * aso.jj1 > diameter - Bhc_S * 2 - 50)
                {
                    quantity -= 1;
                }

                // Half the total span offsets the first row from the centre, so the rows are
                // symmetric; each base line reaches a full diameter past the centre on both sides.
                double offset = (quantity - 1.0) / 2 * aso.jj1;  //偏移距离
                Point2d startPoint = (f != 0)
                    ? new Point2d(center.X - offset, center.Y - diameter)
                    : new Point2d(center.X - diameter, center.Y - offset);  //基线起点
                Point2d endPoint = (f != 0)
                    ? new Point2d(center.X - offset, center.Y + diameter)
                    : new Point2d(center.X + diameter, center.Y - offset);  //基线终点
                // off is 0 on the first row, so it sits exactly at −offset, and jj1 for each row
                // after that.
                double off = 0.0;  //偏移值
                for (int j = 0; j < quantity; j++)
                {
                    startPoint = (f != 0)
                        ? new Point2d(startPoint.X + off, startPoint.Y)
                        : new Point2d(startPoint.X, startPoint.Y + off);  //得到起始点
                    endPoint = (f != 0)
                        ? new Point2d(endPoint.X + off, endPoint.Y)
                        : new Point2d(endPoint.X, endPoint.Y + off);  //得到终止点
                    Line line = new Line(Tools.ToPoint3d(startPoint), Tools.ToPoint3d(endPoint));  //得到基线
                    off = aso.jj1; //恢复偏移值

                    Point3dCollection points = new Point3dCollection();
                    line.IntersectWith(circle, Intersect.OnBothOperands, points, new IntPtr(), new IntPtr());
                    List<Point3d> lines = new List<Point3d>();
                    if (points.Count > 1)
                    {
                        Vector3d gdd = points[1] - points[0];  //两交点的偏移量
                        // Chords of 150 or shorter are not drawn.
                        if (gdd.Length > 150)
                        {
                            lines.Add(points[0]);  //第一个交点
                            lines.Add(points[1]);  //第二个交点
                            //2个点的顺序交换，为了后面取多段线的Bylayer值
                            if (f == 1)
                            {
                                //Y坐标由小到大排列
                                lines.Sort((s, t) => { return s.Y.CompareTo(t.Y); });
                            }
                            else
                            {
                                //X坐标由小到大排列
                                lines.Sort((s, t) => { return s.X.CompareTo(t.X); });
                            }
                            // The bar here is a plain Line between the sorted intersection points,
                            // not one built by Tools.Point2dsToLine as in the polyline layouts.
                            rso.CadLine = new Line(lines[0], lines[1]);
                            rso.CadLine.Color = AcCm.Color.FromColor(Color.Red);

                            //一级钢筋
                            if (aso.zj2 > 0)
                            {
                                // As in JunFenGangJin, the parity of j, not the count of drawn
                                // bars, selects zj2 or zj1.
                                if (j % 2 == 1)
                                {
                                    rso.GangJin.zj1 = aso.zj2;
                                }
                                else
                                {
                                    rso.GangJin.zj1 = aso.zj1;
                                }
                            }

                            rso.LeftSign = j;
                            rso.WriteXData();
                            Tools.AddEntity(trans, rso.CadLine, f != 0 ? AutoDraw.LayerName_FB_YW : AutoDraw.LayerName_FB_XW);
                            rso.CadLine.Dispose();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
