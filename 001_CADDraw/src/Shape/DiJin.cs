/*
 * Computes and draws slab bottom bars (DiJin, derived from BanJin) in an AutoCAD drawing. Instance
 * methods take groups of support lines and cross them with a long perpendicular probe through
 * BoundsBanJinS, which fills ExTendLine with crossing points. SetEndLengths and ComputeMidLine
 * turn those points into the end lengths lCaptain/rCaptain, the toLine between supports and the
 * extended _MidLine. DrawTwoWayBars pairs an instance with a second DiJin for the crossing
 * direction and writes both as SteelShape entities. DrawGridPanels and DrawPanelAt find panels by
 * selecting lines around probe points, and the static mPolyline carries the last drawn outline
 * back to them. The static BuGangJinWangGe and BuJiangBanGangJin march rows of bars across a
 * region, the latter splitting bars at Ban_JianBan outlines; most settings come from EBan.Current
 * and Ban.IsMJ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.DrawRule;
using CADDraw.Tool;

namespace CADDraw.Shape
{
    /// <summary>
    /// 地筋
    /// </summary>
    public class DiJin : BanJin
    {
        /// <summary>
        /// Outline replaced on every SetBanBorder call and read by GetBorderELines, which builds
        /// one ELine per edge from its vertices.
        /// </summary>
        internal Polyline banBorder = new Polyline();
        
        /// <summary>
        /// Shared by every instance. DrawTwoWayBars overwrites it with each outline it draws
        /// outside IsMJ; TryDrawAt resets it before DrawPanelAt and checks its vertex count;
        /// DrawGridPanels then reads its Bounds. Calls therefore depend on one another through this
        /// field.
        /// </summary>
        public static Polyline mPolyline = new Polyline();
        /// <summary>
        /// sign is kept in memoryAdress. QiBuV is read from BHC_DJ only when that string is digits
        /// alone, so "15" gives 15 while "15*" leaves QiBuV at its inherited value; QiBuBouShu is
        /// taken from QZ_DJ only when that is positive.
        /// </summary>
        public DiJin(long sign)
        {
            memoryAdress = sign;
            if (Regex.IsMatch(CADDraw.Attributes.EBan.Current.BHC_DJ, "^\\d+$"))
            {
                QiBuV = int.Parse(CADDraw.Attributes.EBan.Current.BHC_DJ);
            }
            //一般情景地筋起始标号和图号
            if (CADDraw.Attributes.EBan.Current.QZ_DJ > 0)
            {
                QiBuBouShu = CADDraw.Attributes.EBan.Current.QZ_DJ;
            }
        }
        /// <summary>
        /// 求地筋或面筋长度
        /// </summary>
        internal void ComputeMidLine(DiJin a = null)
        {
            // Picks a point that fixes where the bar runs across its span, moves toLine sideways
            // through that point, then extends toLine at both ends to form _MidLine. A partner
            // with exactly six crossing points supplies the point; otherwise the position along
            // mindLine2d depends on its length.
            Point2d point2d;
            if (a != null && a.ExTendLine.Count == 6)
            {
                // When the partner has a left end zone, pair 1–2 is used instead of 0–1, skipping
                // the segment that SetEndLengths measured as lCaptain, so the point is the middle
                // of the partner's first inner span.
                int num = (!(a.lCaptain > 0.0)) ? 0 : 1;
                Point2d point2d2 = a.ExTendLine[num];
                double x = point2d2.X;
                point2d2 = a.ExTendLine[num + 1];
                double num2 = (x + (double)point2d2.X) / 2.0;
                point2d2 = a.ExTendLine[num];
                double y = point2d2.Y;
                point2d2 = a.ExTendLine[num + 1];
                point2d = new Point2d(num2, (y + (double)point2d2.Y) / 2.0);
            }
            else if (CADDraw.Control.Ban.IsMJ)
            {
                // Example: a length of 3000 (over 1400) puts the point 3000/2 + 700 = 2200 from
                // the start; 1400 or less uses the midpoint.
                point2d = ((!(mindLine2d.Length <= 1400.0)) ? mindLine2d.StartPoint.Add(((LinearEntity2d)mindLine2d).Direction * (mindLine2d.Length / 2.0 + 700.0)) : mindLine2d.MidPoint);
            }
            else if (mindLine2d.Length > 1600.0)
            {
                // Lengths above 1600 place the point 700 before the middle, e.g. 2000 gives 1000 −
                // 700 = 300 from the start.
                point2d = (mindLine2d.StartPoint.Add(((LinearEntity2d)mindLine2d).Direction * (mindLine2d.Length / 2.0 - 700.0)));
            }
            else if (mindLine2d.Length > 1200.0)
            {
                // Example: 1500 gives 750 − 500 = 250 from the start.
                point2d = (mindLine2d.StartPoint.Add(((LinearEntity2d)mindLine2d).Direction * (mindLine2d.Length / 2.0 - 500.0)));
            }
            else if (mindLine2d.Length > 1000.0)
            {
                // Example: 1100 gives 550 − 300 = 250 from the start; 1000 or less falls through
                // to the midpoint.
                point2d = (mindLine2d.StartPoint.Add(((LinearEntity2d)mindLine2d).Direction * (mindLine2d.Length / 2.0 - 300.0)));
            }
            else
            {
                point2d = mindLine2d.MidPoint;
            }

            // Moving toLine by the vector from its projected foot to the chosen point keeps its
            // direction and length but makes it pass through that point.
            Point2d point2d3 = CADDraw.Tool.Tools.GetProjectedPoint(point2d, toLine);
            ((Entity2d)toLine).TransformBy(Matrix2d.Displacement(point2d - point2d3));
            // num3 is the amount taken off an end that has no rule-based anchor. In IsMJ mode
            // BHC_GaiJ must parse as an integer or int.Parse throws.
            int num3 = CADDraw.Control.Ban.IsMJ ? int.Parse(CADDraw.Attributes.EBan.Current.BHC_GaiJ) : QiBuV;
            if (Regex.IsMatch(CADDraw.Attributes.EBan.Current.BHC_DJ, "^\\d+\\*"))
            {
                // A BHC_DJ that starts with digits and a star uses the leading number times
                // gangJinS.zj1, passed through Tools.ceiling; e.g. "15*" with zj1 = 12 multiplies
                // to 180.
                num3 = CADDraw.Tool.Tools.ceiling(int.Parse(Regex.Match(CADDraw.Attributes.EBan.Current.BHC_DJ, "\\d+").Value) * gangJinS.zj1, 0);
            }
            // Outside IsMJ and with lCaptain of at least 1 the end extension comes from GetMRZZCD;
            // otherwise it is lCaptain − num3, so lCaptain 0 and num3 15 give −15, which moves
            // that end 15 inward instead of outward.
            int num4 = (!CADDraw.Control.Ban.IsMJ && !(lCaptain < 1.0)) ? GetMRZZCD(lCaptain.ToString(), gangJinS.zj) : ((int)lCaptain - num3);
            int num5 = (!CADDraw.Control.Ban.IsMJ && !(rCaptain < 1.0)) ? GetMRZZCD(rCaptain.ToString(), gangJinS.zj) : ((int)rCaptain - num3);
            // The start is pushed back against toLine's direction by num4 and the end forward by
            // num5; ToPoint3d turns the 2D points into the Line's 3D ends.
            _MidLine = new Line(CADDraw.Tool.Tools.ToPoint3d(toLine.StartPoint.Add(-((LinearEntity2d)toLine).Direction * num4)), CADDraw.Tool.Tools.ToPoint3d(toLine.EndPoint.Add(((LinearEntity2d)toLine).Direction * num5)));
        }

        internal bool InitAcrossParallelLines(List<LineSegment2d> ZZLine, List<Control.EText> ETexts)
        {
            // The probe is mindLine2d's direction turned by −90°, so it crosses the supports at
            // right angles.
            Vector2d direction = ((LinearEntity2d)mindLine2d).Direction;
            Vector2d vector2d = ((Vector2d)direction).RotateBy(-Math.PI / 2.0);
            // Same placement rule as the IsMJ branch of ComputeMidLine: midpoint up to 1400,
            // otherwise half the length plus 700 from the start.
            Point2d point2d = (!(mindLine2d.Length > 1400.0)) ? mindLine2d.MidPoint : mindLine2d.StartPoint.Add(((LinearEntity2d)mindLine2d).Direction * (mindLine2d.Length / 2.0 + 700.0));

            // The probe reaches 20000 either way from the point so that it spans every support
            // line handed in.
            LineSegment2d curve = new LineSegment2d(point2d.Add(-vector2d * 20000.0), point2d.Add(vector2d * 20000.0));
            BoundsBanJinS(ZZLine, curve, 0, false);
            // Fewer than two crossings cannot bound a span, so the caller gets false and no
            // lengths are set.
            if (ExTendLine.Count < 2)
            {
                return false;
            }
            // Sorting puts the crossing points in order along the probe so consecutive pairs bound
            // consecutive spans, which SetEndLengths relies on; the axis is X when Tools.IsX holds
            // for the probe, otherwise Y.
            if (!CADDraw.Tool.Tools.IsX(curve, 0))
            {
                ExTendLine.Sort(new Comparison<Point2d>(delegate (Point2d a, Point2d b)
               {
                   double y2 = a.Y;
                   Point2d pt = b;
                   return y2.CompareTo(pt.Y);
               }));
            }
            else
            {
                ExTendLine.Sort(new Comparison<Point2d>(delegate (Point2d a, Point2d b)
               {
                   double x = a.X;
                   Point2d pt = b;
                   return x.CompareTo(pt.X);
               }));
            }
            // Sets lCaptain, rCaptain, toLine and _MidLine from the sorted points.
            SetEndLengths(ExTendLine, ETexts);
            return true;
        }

        internal bool InitAcrossSkewLines(List<LineSegment2d> ZZLine, List<Control.EText> ETexts)
        {
            // Builds five parallel probes across mindLine2d: through its midpoint, through points
            // QiBuH in from each end, and through both end points, in that order. Index 0
            // therefore measures the span, indices 1–2 give the lengths near the ends and 3–4 give
            // the outline corners.
            Vector2d direction = ((LinearEntity2d)mindLine2d).Direction;
            Vector2d vector2d = ((Vector2d)direction).RotateBy(-Math.PI / 2.0);
            List<LineSegment2d> list = new List<LineSegment2d>();
            List<LineSegment2d> list2 = list;
            Point2d point2d = mindLine2d.MidPoint;
            list2.Add(new LineSegment2d(point2d.Add(-vector2d * 20000.0), point2d.Add(vector2d * 20000.0)));
            Point2d point2d2 = mindLine2d.StartPoint;
            Point2d point = point2d2.Add(direction * (double)QiBuH);
            list.Add(new LineSegment2d(point.Add(-vector2d * 20000.0), point.Add(vector2d * 20000.0)));
            Point2d point2d3 = mindLine2d.EndPoint;
            Point2d point2 = point2d3.Add(-direction * (double)QiBuH);
            list.Add(new LineSegment2d(point2.Add(-vector2d * 20000.0), point2.Add(vector2d * 20000.0)));
            List<LineSegment2d> list3 = list;
            point2d3 = mindLine2d.StartPoint;
            Point2d point2d4 = point2d3.Add(-vector2d * 20000.0);
            point2d3 = mindLine2d.StartPoint;
            list3.Add(new LineSegment2d(point2d4, point2d3.Add(vector2d * 20000.0)));
            List<LineSegment2d> list4 = list;
            point2d3 = mindLine2d.EndPoint;
            Point2d point2d5 = point2d3.Add(-vector2d * 20000.0);
            point2d3 = mindLine2d.EndPoint;
            list4.Add(new LineSegment2d(point2d5, point2d3.Add(vector2d * 20000.0)));
            List<List<Point2d>> list5 = new List<List<Point2d>>();
            for (int i = 0; i < list.Count; i++)
            {
                // Each probe's index goes to BoundsBanJinS together with the true flag, and the
                // returned point lists stay in probe order.
                list5.Add(BoundsBanJinS(ZZLine, list[i], i, true));
            }
            if (list5.Count < 5)
            {
                return false;
            }
            // All five probes are parallel, so the axis chosen from the first one is used to sort
            // every list.
            bool flag = CADDraw.Tool.Tools.IsX(list[0], 0);
            for (int j = 0; j < list5.Count; j++)
            {
                if (flag)
                {
                    list5[j].Sort(new Comparison<Point2d>(delegate (Point2d a, Point2d b)
                   {
                       double x = a.X;
                       Point2d pt = b;
                       return x.CompareTo(pt.X);
                   }));
                }
                else
                {
                    list5[j].Sort(new Comparison<Point2d>(delegate (Point2d a, Point2d b)
                   {
                       double y2 = a.Y;
                       Point2d pt = b;
                       return y2.CompareTo(pt.Y);
                   }));
                }
            }
            // The middle probe sets the end lengths and _MidLine; fuban is the sum of both end
            // extensions SetEndLengths applied.
            int fuban = SetEndLengths(list5[0], ETexts);
            // num6 and num7 bound the inner span, skipping the first or last point when that end
            // has an end zone. They are taken from the middle probe and reused for the other four,
            // which must have at least as many crossing points.
            int num6 = (!(lCaptain > 0.0)) ? 0 : 1;
            int num7 = (!(rCaptain > 0.0)) ? (list5[0].Count - 1) : (list5[0].Count - 2);
            Vector2d val = list5[1][num6] - list5[1][num7];
            // Bar length near each end is the distance between the inner crossing points plus
            // fuban.
            int num8 = (int)(val.Length + (double)fuban);
            val = list5[2][num6] - list5[2][num7];
            int num9 = (int)(val.Length + (double)fuban);
            // ybanJin records both lengths only when they differ by 50 or more; e.g. 3000 and 3080
            // give "3000/3080", while 3000 and 3040 give an empty string.
            ybanJin = ((Math.Abs(num8 - num9) >= 50) ? (Math.Min(num8, num9).ToString() + "/" + Math.Max(num8, num9).ToString()) : "");

            // The corners run start-probe num6, num7, then end-probe num7, num6 so the four-sided
            // outline does not cross itself.
            Tools.DrawBBKpolyline(null, 40.0, new Point2d[4]
            {
        list5[3][num6],
        list5[3][num7],
        list5[4][num7],
        list5[4][num6]
            }, "");
            return true;
        }

        internal void SetBanBorder(Point2d[] pts, Transaction tr = null)
        {
            // A fresh polyline replaces the old one. Each point is inserted at index 0, so the
            // vertex order ends up reversed from pts.
            banBorder = new Polyline();
            for (int i = 0; i < pts.Length; i++)
            {
                banBorder.AddVertexAt(0, pts[i], 0.0, 0.0, 0.0);
            }
            banBorder.ConstantWidth = 50.0;
            banBorder.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Blue);
            banBorder.Closed = true;

            // Without a transaction the border is only built in memory for later calls such as
            // GetBorderELines.
            if (tr != null)
            {
                // XData uses the DXF group codes 1001 for the registered application name, 1070
                // for a 16-bit integer and 1071 for a 32-bit integer holding BH_DJ.
                ResultBuffer xdata = new ResultBuffer(new TypedValue(1001, AutoDraw.AppName), new TypedValue(1070, 0), new TypedValue(1071, CADDraw.Attributes.EBan.Current.BH_DJ));
                banBorder.XData = xdata;
                Tools.AddEntity(tr, banBorder, AutoDraw.LayerName_BanBorder);
            }
        }

        private int SetEndLengths(List<Point2d> pts, List<CADDraw.Control.EText> ETexts)
        {
            // num and num2 are the start indices of the left and right end zones; −1 means that
            // end has none. lCaptain or rCaptain is only assigned when its index is set, so
            // otherwise it keeps its earlier value.
            int num = -1;
            int num2 = -1;
            if (pts.Count > 3)
            {
                num = 0;
                num2 = pts.Count - 2;
            }
            // With exactly three points only the shorter gap becomes an end zone; e.g. points at
            // 0, 200 and 5000 give lCaptain 200. Equal gaps go to the right end.
            if (pts.Count == 3)
            {
                double length = (pts[0] - pts[1]).Length;
                if (length < (pts[1] - pts[2]).Length)
                {
                    num = 0;
                }
                else
                {
                    num2 = 1;
                }
            }
            if (num > -1)
            {
                lCaptain = (pts[num] - pts[num + 1]).Length;
            }
            if (num2 > -1)
            {
                rCaptain = (pts[num2] - pts[num2 + 1]).Length;
            }
            // Without a right end zone num2 is moved just past num, so the index expression below
            // picks the point after it as toLine's end.
            if (num2 <= num)
            {
                num2 = num + 1;
            }
            // toLine joins the first point after the left zone to the start of the right zone.
            // Traced: four or more points give pts[1] to pts[Count−2]; three with a left zone give
            // pts[1] to pts[2]; three with a right zone give pts[0] to pts[1]; two give pts[0] to
            // pts[1].
            toLine = new LineSegment2d(pts[num + 1], pts[(num2 == num + 1) ? (num2 + 1) : num2]);
            InitDimMiddleText(ETexts);
            // An end with an end zone is extended by the GetMRZZCD rule; an end without one gets
            // −QiBuV and is pulled inward by QiBuV.
            int num3 = (!(lCaptain > 0.0)) ? (-QiBuV) : GetMRZZCD(lCaptain.ToString(), gangJinS.zj);
            int num4 = (!(rCaptain > 0.0)) ? (-QiBuV) : GetMRZZCD(rCaptain.ToString(), gangJinS.zj);
            _MidLine = new Line(CADDraw.Tool.Tools.ToPoint3d(toLine.StartPoint.Add(-((LinearEntity2d)toLine).Direction * num3)), CADDraw.Tool.Tools.ToPoint3d(toLine.EndPoint.Add(((LinearEntity2d)toLine).Direction * num4)));
            // InitAcrossSkewLines adds this sum to the measured inner spans.
            return num3 + num4;
        }

        /// <summary>
        /// 根据规则获取钢筋加长
        /// </summary>
        /// <param name="zzWidth">主筋宽度</param>
        /// <param name="gjzj">钢筋直径</param>
        public static int GetMRZZCD(string zzWidth, string gjzj)
        {
            // MRZZ_DJ is read in one of three forms. A whole signed integer is used as it is.
            // Otherwise, text holding ZZ1+ZZ2 or ZZ1−ZZ2 has ZZ1 replaced by zzWidth, and text
            // holding JIN+ZZ2 or JIN−ZZ2 has JIN replaced by gjzj. The result is evaluated by
            // Tools.CalcByJs and truncated to int. Any other text gives 0. These two patterns are
            // unanchored and only the named token is replaced.
            int num = 0;              
            if (Regex.IsMatch(CADDraw.Attributes.EBan.Current.MRZZ_DJ, "^-?\\d+$"))
            {
                num = int.Parse(CADDraw.Attributes.EBan.Current.MRZZ_DJ);
            }
            else if (Regex.IsMatch(CADDraw.Attributes.EBan.Current.MRZZ_DJ, "ZZ1[\\+\\-]ZZ2"))
            {
                num = (int)CADDraw.Tool.Tools.CalcByJs(Regex.Replace(CADDraw.Attributes.EBan.Current.MRZZ_DJ, "ZZ1", zzWidth));
            }
            else if (Regex.IsMatch(CADDraw.Attributes.EBan.Current.MRZZ_DJ, "JIN[\\+\\-]ZZ2"))
            {
                num = (int)CADDraw.Tool.Tools.CalcByJs(Regex.Replace(CADDraw.Attributes.EBan.Current.MRZZ_DJ, "JIN", gjzj));
            }
            return num;
        }

        internal bool DrawLBanDiJin(Transaction tr, List<LineSegment2d> ZZLine1, List<LineSegment2d> ZZLine2, List<CADDraw.Control.EText> ETexts = null)
        {
            // The partner DiJin handles the second support group; each side's Init receives the
            // other and the other group's first line, and either failing aborts with false.
            DiJin diJin = new DiJin(memoryAdress);
            if (!Init(diJin, ZZLine1, ZZLine2[0]) || !diJin.Init(this, ZZLine2, ZZLine1[0]))
            {
                return false;
            }
            if (ETexts != null)
            {
                InitDimMiddleText(ETexts);
                diJin.InitDimMiddleText(ETexts, 1);
            }
            // The 2×2 loop builds four candidate rectangles, one for each pair of spans (i from
            // the partner, j from this bar), stored at index i + j/2 (0..3). Each ExTendLine needs
            // at least six points because indices up to 5 are read.
            Vector2d direction = ((LinearEntity2d)mindLine2d).Direction;
            Vector2d direction2 = ((LinearEntity2d)diJin.mindLine2d).Direction;
            List<Polyline> list = new List<Polyline>();
            List<double[]> list2 = new List<double[]>();
            for (int i = 0; i < 4; i += 2)
            {
                Vector2d val = diJin.ExTendLine[1 + i] - diJin.ExTendLine[2 + i];
                double length = val.Length;
                for (int j = 0; j < 4; j += 2)
                {
                    val = ExTendLine[1 + j] - ExTendLine[2 + j];
                    double length2 = val.Length;
                    Point2d[] array = new Point2d[4];
                    // The corner is the foot from the partner's span start onto the line through
                    // this span's start along this bar's direction; the sides are the partner span
                    // length along direction and this span length along direction2.
                    array[0] = Tools.GetPerpendicularFoot(diJin.ExTendLine[1 + i], ExTendLine[1 + j].Add(-direction * 20000.0), ExTendLine[1 + j].Add(direction * 20000.0), 10.0).Item1;
                    array[1] = array[0].Add(direction * length);
                    array[2] = array[1].Add(direction2 * length2);
                    array[3] = array[0].Add(direction2 * length2);
                    Polyline polyline = new Polyline();
                    for (int k = 0; k < 4; k++)
                    {
                        polyline.AddVertexAt(k, array[k], 0.0, 0.0, 0.0);
                    }
                    polyline.Closed = true;
                    list.Add(polyline);
                    double[] array2 = new double[4];
                    // Each entry of list2 keeps the gaps on either side of this span (0, 1) and of
                    // the partner span (2, 3); these become end lengths and ExtendSide distances
                    // below.
                    val = ExTendLine[j] - ExTendLine[1 + j];
                    array2[0] = val.Length;
                    val = ExTendLine[2 + j] - ExTendLine[3 + j];
                    array2[1] = val.Length;
                    val = diJin.ExTendLine[i] - diJin.ExTendLine[1 + i];
                    array2[2] = val.Length;
                    val = diJin.ExTendLine[2 + i] - diJin.ExTendLine[3 + i];
                    array2[3] = val.Length;
                    list2.Add(array2);
                }
            }
            // The jig shows the four rectangles while the user drags; any status other than OK
            // cancels without adding entities. jig.Index is the rectangle that gets no bars.
            LBanDiJin1 jig = new LBanDiJin1(list);
            if (Tools.WorkingEditor.Drag(jig).Status != PromptStatus.OK)
            {
                return false;
            }
            DiJin[] array3 = new DiJin[4];
            DiJin[] array4 = new DiJin[4];
            for (int l = 0; l < 4; l++)
            {
                if (l == jig.Index)
                {
                    continue;
                }
                array3[l] = new DiJin(memoryAdress);
                array4[l] = new DiJin(memoryAdress);
                // array3 bars run along each rectangle's first edge (vertex 0 to 1) and take this
                // group's gaps as end lengths; array4 bars run along the second edge (vertex 1 to
                // 2) with the partner's gaps. ExtendSide may lengthen either edge according to
                // which rectangle was left out.
                array3[l].mindLine2d = ExtendSide(jig.Index, l, false, Tools.ToPoint2d(list[l].GetPoint3dAt(0)), Tools.ToPoint2d(list[l].GetPoint3dAt(1)), new double[2]
                {
            list2[l][2],
            list2[l][3]
                });
                array3[l].lCaptain = list2[l][0];
                array3[l].rCaptain = list2[l][1];
                array4[l].mindLine2d = ExtendSide(jig.Index, l, true, Tools.ToPoint2d(list[l].GetPoint3dAt(1)), Tools.ToPoint2d(list[l].GetPoint3dAt(2)), new double[2]
                {
            list2[l][0],
            list2[l][1]
                });
                array4[l].lCaptain = list2[l][2];
                array4[l].rCaptain = list2[l][3];
                // Each bar's toLine is the other bar's line, so ComputeMidLine, called here
                // without a partner, positions it using the length branches of mindLine2d.
                array3[l].toLine = new LineSegment2d(array4[l].mindLine2d.StartPoint, array4[l].mindLine2d.EndPoint);
                array4[l].toLine = new LineSegment2d(array3[l].mindLine2d.StartPoint, array3[l].mindLine2d.EndPoint);
                gangJinS.CopyTo(array3[l].gangJinS);
                diJin.gangJinS.CopyTo(array4[l].gangJinS);
                array3[l].ComputeMidLine();
                array4[l].ComputeMidLine();
                // Rectangles 0/1 and 2/3 share the same partner span, so the earlier array3 bar
                // takes over the later one's end point and the later one is dropped. For array4
                // the same is done across pairs 0/2 and 1/3. When the earlier rectangle is the
                // skipped one, the later bar is kept.
                if (l == 1 || l == 3)
                {
                    if (array3[l - 1] != null)
                    {
                        array3[l - 1]._MidLine.EndPoint = array3[l]._MidLine.EndPoint;
                        array3[l] = null;
                    }
                }
                if ((l == 2 || l == 3) && array4[l - 2] != null)
                {
                    array4[l - 2]._MidLine.EndPoint = array4[l]._MidLine.EndPoint;
                    array4[l] = null;
                }
            }
            for (int m = 0; m < 4; m++)
            {
                if (array3[m] != null)
                {
                    // Each remaining bar becomes one SteelShape carrying its DiJin's XData on the
                    // DiJin layer.
                    SteelShape steelShape = new SteelShape(array3[m]._MidLine.StartPoint, array3[m]._MidLine.EndPoint);
                    steelShape.SetBanJinXData(array3[m]);
                    Tools.AddEntity(tr, steelShape.GetLine(false, -2), AutoDraw.LayerName_DiJin);
                }
                if (array4[m] != null)
                {
                    SteelShape steelShape2 = new SteelShape(array4[m]._MidLine.StartPoint, array4[m]._MidLine.EndPoint);
                    steelShape2.SetBanJinXData(array4[m]);
                    Tools.AddEntity(tr, steelShape2.GetLine(false, -2), AutoDraw.LayerName_DiJin);
                }
            }
            // For each skipped rectangle, array5 gives the rectangle and array6 the vertex for
            // each of the six outline points; e.g. with Index 0 the first point is vertex 0 of
            // rectangle 2. The six points trace the outline of the three remaining rectangles.
            int[] array5 = null;
            int[] array6 = null;
            if (jig.Index == 0)
            {
                array5 = new int[6]
                {
                    2,
                    2,
                    3,
                    1,
                    1,
                    3
                };
                array6 = new int[6]
                {
                    0,
                    1,
                    2,
                    3,
                    0,
                    0
                };
            }
            else if (jig.Index == 1)
            {
                array5 = new int[6]
                {
                    0,
                    0,
                    2,
                    3,
                    3,
                    2
                };
                array6 = new int[6]
                {
                    3,
                    0,
                    1,
                    2,
                    3,
                    3
                };
            }
            else if (jig.Index == 2)
            {
                array5 = new int[6]
                {
                    0,
                    0,
                    1,
                    3,
                    3,
                    1
                };
                array6 = new int[6]
                {
                    0,
                    1,
                    1,
                    1,
                    2,
                    3
                };
            }
            else if (jig.Index == 3)
            {
                array5 = new int[6]
                {
                    0,
                    2,
                    2,
                    0,
                    1,
                    1
                };
                array6 = new int[6]
                {
                    0,
                    1,
                    2,
                    2,
                    2,
                    3
                };
            }
            Point2d[] array7 = new Point2d[6];
            for (int n = 0; n < 6; n++)
            {
                array7[n] = Tools.ToPoint2d(list[array5[n]].GetPoint3dAt(array6[n]));
            }
            Tools.DrawBBKpolyline(null, 40.0, array7, "");
            return true;
        }

        private LineSegment2d ExtendSide(int sign_, int sign, bool isEnd, Point2d p1, Point2d p2, double[] dts)
        {
            // Lengthens segment p1→p2 only for certain pairs of skipped rectangle (sign_), current
            // rectangle (sign) and bar kind (isEnd false for array3, true for array4). Either p2
            // is pushed forward by dts[1] or p1 back by dts[0]; every other combination returns
            // p1→p2 unchanged. Example: sign_ 0, sign 1, isEnd false pushes the end by dts[1].
            LineSegment2d result = new LineSegment2d(p1, p2);
            switch (sign_)
            {
                case 0:
                    if (sign == 1 && !isEnd)
                    {
                        result = new LineSegment2d(p1, p2 + ((LinearEntity2d)result).Direction * dts[1]);
                        break;
                    }
                    if (sign == 2 && isEnd)
                    {
                        result = new LineSegment2d(p1, p2 + ((LinearEntity2d)result).Direction * dts[1]);
                    }
                    break;
                case 1:
                    if (sign == 0 && !isEnd)
                    {
                        result = new LineSegment2d(p1, p2 + ((LinearEntity2d)result).Direction * dts[1]);
                        break;
                    }
                    if (sign == 3 && isEnd)
                    {
                        result = new LineSegment2d(p1 - ((LinearEntity2d)result).Direction * dts[0], p2);
                    }
                    break;
                case 2:
                    if (sign == 0 && isEnd)
                    {
                        result = new LineSegment2d(p1, p2 + ((LinearEntity2d)result).Direction * dts[1]);
                        break;
                    }
                    if (sign == 3 && !isEnd)
                    {
                        result = new LineSegment2d(p1 - ((LinearEntity2d)result).Direction * dts[0], p2);
                    }
                    break;
                case 3:
                    if (sign == 1 && isEnd)
                    {
                        result = new LineSegment2d(p1 - ((LinearEntity2d)result).Direction * dts[0], p2);
                        break;
                    }
                    if (sign == 2 && !isEnd)
                    {
                        result = new LineSegment2d(p1 - ((LinearEntity2d)result).Direction * dts[0], p2);
                    }
                    break;
            }
            return result;
        }

        internal bool DrawGridPanels(Transaction trans, List<LineSegment2d> ZZLine1, List<LineSegment2d> ZZLine2)
        {
            // Each group is crossed with the other group's first line; an odd number of crossings
            // on either side cannot be paired into panels, so the method gives up.
            List<Point2d> list = BoundsBanJinS(ZZLine1, ZZLine2[0]);
            List<Point2d> list2 = BoundsBanJinS(ZZLine2, ZZLine1[0]);
            if (list.Count % 2 > 0 || list2.Count % 2 > 0)
            {
                return false;
            }
            list.Sort(new Comparison<Point2d>(delegate (Point2d a, Point2d b)
           {
               double x = a.X;
               Point2d pt = b;
               return x.CompareTo(pt.X);
           }));
            list2.Sort(new Comparison<Point2d>(delegate (Point2d a, Point2d b)
           {
               double y = a.Y;
               Point2d pt = b;
               return y.CompareTo(pt.Y);
           }));
            // When BH_PB contains "-", the number part array[1] is counted up per panel and BH_PB
            // is rewritten before each one, so a start of 5 gives 5, 6, 7….
            string[] array = Tools.SplitBianHao(CADDraw.Attributes.EBan.Current.BH_PB);
            int num = -1;
            if (CADDraw.Attributes.EBan.Current.BH_PB.Contains("-"))
            {
                num = Convert.ToInt32(array[1]) - 1;
            }
            int num2 = 0;
            List<Polyline> list3 = new List<Polyline>();
            // Starting at index 1 and stepping by 2 takes the pairs (1,2), (3,4)… and skips the
            // first and last crossing point; e.g. six points give panels between 1–2 and 3–4.
            for (int i = 1; i < list.Count - 1; i += 2)
            {
                for (int j = 1; j < list2.Count - 1; j += 2)
                {
                    if (num > -1)
                    {
                        num++;
                        CADDraw.Attributes.EBan.Current.BH_PB = array[0] + num.ToString() + array[2] + array[3];
                    }
                    double num3 = Math.Abs(list[i].X - list[i + 1].X);
                    double num4 = Math.Abs(list2[j].Y - list2[j + 1].Y);
                    num2++;
                    // The first try point is the panel centre moved by 251 on both axes. num2
                    // counts every try and is passed as biaohao, so it is always positive and
                    // DrawPanelAt then requires four lines per group.
                    if (TryDrawAt(trans, list3, new Point2d(list[i].X + num3 / 2.0 + 251.0, list2[j].Y + num4 / 2.0 + 251.0), num2))
                    {
                        // After a successful draw mPolyline holds the outline just drawn. A panel
                        // more than 1000 wider or taller than that outline holds further panels,
                        // so a grid of extra try points is added.
                        Extents3d value = mPolyline.Bounds.Value;
                        Point3d maxPoint = value.MaxPoint;
                        value = mPolyline.Bounds.Value;
                        Point3d minPoint = value.MinPoint;
                        if (num3 > maxPoint.X - minPoint.X + 1000.0 || num4 > maxPoint.Y - minPoint.Y + 1000.0)
                        {
                            List<double> list4 = new List<double>();
                            // Spans over 5000 get six divisions, others four; the middle division
                            // is skipped because the centre was already tried. Example: width 4000
                            // gives a step of 1000 and x = left + 1200 and left + 3200.
                            int num5 = (num3 > 5000.0) ? 6 : 4;
                            double num6 = num3 / (double)num5;
                            for (int k = 1; k < num5; k++)
                            {
                                if (k != num5 / 2)
                                {
                                    list4.Add(list[i].X + 200.0 + num6 * (double)k);
                                }
                            }
                            List<double> list5 = new List<double>();
                            int num7 = (num4 > 5000.0) ? 6 : 4;
                            double num8 = num4 / (double)num7;
                            for (int l = 1; l < num7; l++)
                            {
                                if (l != num7 / 2)
                                {
                                    list5.Add(list2[j].Y + 200.0 + num8 * (double)l);
                                }
                            }
                            for (int m = 0; m < list4.Count; m++)
                            {
                                for (int n = 0; n < list5.Count; n++)
                                {
                                    num2++;
                                    // TryDrawAt skips any point that falls inside an outline drawn
                                    // earlier, so each panel is drawn once.
                                    TryDrawAt(trans, list3, new Point2d(list4[m], list5[n]), num2);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        private bool TryDrawAt(Transaction trans, List<Polyline> polylines, Point2d pt, int a)
        {
            // A point for which Tools.PointInPolygon returns nonzero against a stored outline is
            // treated as already covered and not drawn.
            bool flag = true;
            for (int i = 0; i < polylines.Count; i++)
            {
                if (Tools.PointInPolygon(pt, polylines[i]) != 0)
                {
                    flag = false;
                    break;
                }
            }
            if (flag)
            {
                // mPolyline is reset to an empty polyline so that a vertex count below 4
                // afterwards shows that DrawTwoWayBars drew no outline for this point.
                // DrawPanelAt's own result is not used.
                mPolyline = new Polyline();
                DrawPanelAt(trans, pt.X, pt.Y, a);
                if (mPolyline.NumberOfVertices < 4)
                {
                    return false;
                }
                // A clone is stored because mPolyline is replaced on the next draw.
                polylines.Add((Polyline)mPolyline.Clone());
            }
            return flag;
        }

        /// <summary>
        /// 沿边线布钢筋
        /// </summary>
        internal bool DrawPanelAt(Transaction trans, double clickX, double clickY, int biaohao)
        {
            // Selects LINE entities crossing a square 16000 on a side centred on the click; fewer
            // than four cannot bound a panel.
            Point3dCollection point3dCollection = new Point3dCollection();
            point3dCollection.Add(new Point3d(clickX - 8000.0, clickY - 8000.0, 0.0));
            point3dCollection.Add(new Point3d(clickX - 8000.0, clickY + 8000.0, 0.0));
            point3dCollection.Add(new Point3d(clickX + 8000.0, clickY + 8000.0, 0.0));
            point3dCollection.Add(new Point3d(clickX + 8000.0, clickY - 8000.0, 0.0));
            PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(point3dCollection, new SelectionFilter(new TypedValue[1]
            {
        new TypedValue(0, "LINE")
            }));
            if (promptSelectionResult.Status != PromptStatus.OK || promptSelectionResult == null || promptSelectionResult.Value.Count < 4)
            {
                return false;
            }
            List<List<ELine>> list = new List<List<ELine>>();
            for (int i = 0; i < 4; i++)
            {
                list.Add(new List<ELine>());
            }
            foreach (SelectedObject item in promptSelectionResult.Value)
            {
                Line line = trans.GetObject(item.ObjectId, OpenMode.ForWrite) as Line;
                // Only lines on a DJ layer longer than 250 and with a perpendicular distance under
                // 12000 are kept; ELine assigns each to one of four directions, and a direction of
                // 0 or less drops it.
                if (line != null && CADDraw.Control.Ban.DJlayerNames.Contains(line.Layer) && line.Length > 250.0)
                {
                    Tuple<Point3d, double> tuple = Tools.GetPerpendicularFoot(new Point3d(clickX, clickY, 0.0), line.StartPoint, line.EndPoint, 150.0);
                    if (!(tuple.Item2 >= 12000.0))
                    {
                        ELine eLine = new ELine(line, tuple.Item1, tuple.Item2, new Point3d(clickX, clickY, 0.0));
                        if (eLine.Direction > 0)
                        {
                            list[eLine.Direction - 1].Add(eLine);
                        }
                    }
                }
            }
            // All four directions need a line; otherwise a message is written and Ban.GuDaoTangCe
            // is called at the click point.
            for (int j = 0; j < 4; j++)
            {
                if (list[j].Count == 0)
                {
                    Tools.WorkingEditor.WriteMessage("\n未找到选择象限内的线。");
                    CADDraw.Control.Ban.GuDaoTangCe(new Point3d(clickX, clickY, 0.0));
                    return false;
                }
            }
            List<List<LineSegment2d>> list2 = new List<List<LineSegment2d>>();
            list2.Add(new List<LineSegment2d>());
            list2.Add(new List<LineSegment2d>());
            for (int k = 0; k < 4; k++)
            {
                list[k].Sort(new Comparison<ELine>(delegate (ELine a, ELine b)
               {
                   double distance = a.Distance;
                   ELine eLine = b;
                   return distance.CompareTo(eLine.Distance);
               }));
                // Lists 0 and 2 fill group 0 and lists 1 and 3 fill group 1. Each list gives its
                // nearest line plus the first later line between 50 and 1200 farther away, so a
                // group holds two to four lines.
                list2[k % 2].Add(list[k][0].Segment);
                if (list[k].Count > 1)
                {
                    for (int l = 1; l < list[k].Count; l++)
                    {
                        double num = list[k][l].Distance - list[k][0].Distance;
                        if (num > 50.0 && num < 1200.0)
                        {
                            list2[k % 2].Add(list[k][l].Segment);
                            break;
                        }
                    }
                }
            }
            // The first and last lines of each group must be parallel and the two groups
            // perpendicular, within Tolerance(0.1, 5.0); failing that, GuDaoTangCe is called and
            // nothing is drawn.
            if (!((LinearEntity2d)list2[0][0]).IsParallelTo((LinearEntity2d)list2[0][list2[0].Count - 1], new Tolerance(0.1, 5.0)) || !((LinearEntity2d)list2[1][0]).IsParallelTo((LinearEntity2d)list2[1][list2[1].Count - 1], new Tolerance(0.1, 5.0)) || !((LinearEntity2d)list2[0][0]).IsPerpendicularTo((LinearEntity2d)list2[1][0], new Tolerance(0.1, 5.0)))
            {
                CADDraw.Control.Ban.GuDaoTangCe(new Point3d(clickX, clickY, 0.0));
                return false;
            }
            DateTime now = DateTime.Now;
            // memoryAdress combines the current time as an OLE Automation date times 1e6 with the
            // panel number.
            DiJin diJin = new DiJin((long)(now.ToOADate() * 1000000.0 + (double)biaohao));
            // Numbered calls accept only panels where every direction supplied a second line, so
            // each group has exactly four.
            if (biaohao > 0 && (list2[0].Count != 4 || list2[1].Count != 4))
            {
                return false;
            }
            diJin.DrawTwoWayBars(trans, list2[0], list2[1], null, biaohao);
            return true;
        }

        internal void DrawTwoWayBars(Transaction trans, List<LineSegment2d> ZZLine1, List<LineSegment2d> ZZLine2, List<CADDraw.Control.EText> ETexts, int res_ = 0)
        {
            // Both groups are read into this bar and a partner; Init failing on either side stops
            // the method without drawing.
            DiJin diJin = new DiJin(memoryAdress);
            if (!Init(diJin, ZZLine1, ZZLine2[0]) || !diJin.Init(this, ZZLine2, ZZLine1[0]))
            {
                return;
            }
            // For numbered panels from DrawPanelAt, a span under 351 in either direction is
            // skipped.
            if (res_ > 0 && (mindLine2d.Length < 351.0 || diJin.mindLine2d.Length < 351.0))
            {
                return;
            }
            if (ETexts != null)
            {
                InitDimMiddleText(ETexts);
                diJin.InitDimMiddleText(ETexts, 1);
            }
            Vector2d direction = ((LinearEntity2d)diJin.mindLine2d).Direction;
            int num = 0;
            int num2 = 0;
            // num3 and num4 skip the first crossing point when that side has a left end zone, so
            // pairs start at the first inner span.
            int num3 = (!(lCaptain > 0.0)) ? 0 : 1;
            int num4 = (!(diJin.lCaptain > 0.0)) ? 0 : 1;
            Point2d[] array = null;
            // The loop bound drops the last two points when there are more than two, otherwise
            // one; e.g. six partner points with num4 = 1 visit pairs 1–2 and 3–4.
            for (int i = 0; i < diJin.ExTendLine.Count - ((diJin.ExTendLine.Count > 2) ? 2 : 1); i += 2)
            {
                Vector2d val = diJin.ExTendLine[num4 + i] - diJin.ExTendLine[num4 + 1 + i];
                double length = val.Length;
                if (ETexts != null)
                {
                    // num adds up the bar count for each partner span using this bar's spacing jj1
                    // and QiBuH.
                    num += Tools.GetQuantity(length, gangJinS.jj1, QiBuH);
                }
                for (int j = 0; j < ExTendLine.Count - ((ExTendLine.Count > 2) ? 2 : 1); j += 2)
                {
                    array = new Point2d[4];
                    Vector2d val2 = direction * 30000.0;
                    Point2d point2d = ExTendLine[num3 + j];
                    LineSegment2d curve = new LineSegment2d(point2d.Add(-val2), point2d.Add(val2));
                    // The quadrilateral projects the partner span's two ends onto lines through
                    // this span's two ends, laid along the partner's direction.
                    array[0] = Tools.GetProjectedPoint(diJin.ExTendLine[num4 + i], curve);
                    array[1] = Tools.GetProjectedPoint(diJin.ExTendLine[num4 + 1 + i], curve);
                    val2 = direction * 30000.0;
                    point2d = ExTendLine[num3 + 1 + j];
                    LineSegment2d curve2 = new LineSegment2d(point2d.Add(-val2), point2d.Add(val2));
                    array[2] = Tools.GetProjectedPoint(diJin.ExTendLine[num4 + 1 + i], curve2);
                    array[3] = Tools.GetProjectedPoint(diJin.ExTendLine[num4 + i], curve2);
                    if (!CADDraw.Control.Ban.IsMJ)
                    {
                        // Outside IsMJ each outline is drawn and stored in mPolyline, so after the
                        // loops it holds the last one.
                        mPolyline = Tools.DrawBBKpolyline(null, 40.0, array);
                    }
                    // Counting this group's spans only on the first partner pass (i == 0) counts
                    // each span once.
                    if (i == 0 && ETexts != null)
                    {
                        int num5 = num2;
                        val = ExTendLine[num3 + j] - ExTendLine[num3 + 1 + j];
                        num2 = num5 + Tools.GetQuantity(val.Length, diJin.gangJinS.jj1, diJin.QiBuH);
                    }
                }
            }
            if (ETexts != null)
            {
                // LCapValue is the total counted over the spans minus the count over the whole
                // mindLine2d.
                LCapValue = num - Tools.GetQuantity(mindLine2d.Length, gangJinS.jj1, QiBuH);
                diJin.LCapValue = num2 - Tools.GetQuantity(diJin.mindLine2d.Length, diJin.gangJinS.jj1, diJin.QiBuH);
            }
            // Without texts from the caller, TEXT entities crossing the last quadrilateral are
            // selected and used for the middle dimension text of both bars.
            if (ETexts == null && array != null)
            {
                Point3dCollection point3dCollection = new Point3dCollection();
                for (int k = 0; k < array.Length; k++)
                {
                    point3dCollection.Add(Tools.ToPoint3d(array[k]));
                }
                ETexts = new List<CADDraw.Control.EText>();
                PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(point3dCollection, new SelectionFilter(new TypedValue[1]
                {
            new TypedValue(0, "TEXT")
                }));
                if (promptSelectionResult.Status == PromptStatus.OK && promptSelectionResult != null)
                {
                    foreach (SelectedObject item in promptSelectionResult.Value)
                    {
                        ETexts.Add(new CADDraw.Control.EText(item.ObjectId.GetObject(OpenMode.ForRead) as DBText));
                    }
                }
                InitDimMiddleText(ETexts);
                diJin.InitDimMiddleText(ETexts, 1);
            }
            // Returns only when neither bar has gangJinS.
            if (gangJinS == null && diJin.gangJinS == null)
            {
                return;
            }
            // Each bar is placed with the other as partner, so with six crossing points it runs
            // through the middle of the partner's first inner span.
            ComputeMidLine(diJin);
            diJin.ComputeMidLine(this);
            string text = AutoDraw.LayerName_DiJin;
            // In IsMJ mode both bars get ShapeType 14, the ZZWG_GaiJ labels, a memoryAdress of 0,
            // and the GaiJin layer instead of DiJin.
            if (CADDraw.Control.Ban.IsMJ)
            {
                diJin.ShapeType = (ShapeType = 14);
                diJin._LeftLable = (diJin._RightLable = (_LeftLable = (_RightLable = CADDraw.Attributes.EBan.Current.ZZWG_GaiJ)));
                diJin.memoryAdress = (memoryAdress = 0L);
                text = AutoDraw.LayerName_GaiJin;
            }
            SteelShape steelShape = new SteelShape(_MidLine.StartPoint, _MidLine.EndPoint);
            steelShape.SetBanJinXData(this, false);
            // When MRZZ_DJ is exactly "ZZ1>" plus digits and the shape has a second diameter, the
            // bar is written as two entities: the first with half of SL rounded up and zj2
            // cleared, the second lengthened at both ends by num6, with zj1 set to the old zj2,
            // SL/2 and Position reduced by 900. SL 7 splits into 4 and 3, SL 8 into 4 and 4.
            if (!CADDraw.Control.Ban.IsMJ && Regex.IsMatch(CADDraw.Attributes.EBan.Current.MRZZ_DJ, "^ZZ1>\\d+$") && steelShape.JbZj.zj2 > 0)
            {
                int zj = steelShape.JbZj.zj2;
                double num6 = GetMRZZCD(lCaptain.ToString(), (zj - steelShape.JbZj.zj1).ToString());
                int[] array2 = new int[2]
                {
            (int)((float)steelShape.SL / 2.0f + 0.51),
            steelShape.SL / 2
                };
                steelShape.SL = array2[0];
                steelShape.JbZj.zj2 = 0;
                Tools.AddEntity(trans, steelShape.GetLine(false), text);
                steelShape.startPoint = steelShape.startPoint - steelShape.Normal * num6;
                steelShape.endPoint = steelShape.endPoint + steelShape.Normal * num6;
                steelShape.SL = array2[1];
                steelShape.JbZj.zj1 = zj;
                steelShape.Position -= 900;
                Tools.AddEntity(trans, steelShape.GetLine(false), text);
            }
            else
            {
                Tools.AddEntity(trans, steelShape.GetLine(false), text);
            }
            SteelShape steelShape2 = new SteelShape(diJin._MidLine.StartPoint, diJin._MidLine.EndPoint);
            steelShape2.SetBanJinXData(diJin, false);
            // Same split for the partner bar, checked against the "ZZ2>" plus digits form.
            if (!CADDraw.Control.Ban.IsMJ && Regex.IsMatch(CADDraw.Attributes.EBan.Current.MRZZ_DJ, "^ZZ2>\\d+$") && steelShape2.JbZj.zj2 > 0)
            {
                int zj2 = steelShape2.JbZj.zj2;
                double num7 = GetMRZZCD(lCaptain.ToString(), (zj2 - steelShape2.JbZj.zj1).ToString());
                int[] array3 = new int[2]
                {
            (int)((float)steelShape2.SL / 2.0f + 0.51),
            steelShape2.SL / 2
                };
                steelShape2.SL = array3[0];
                steelShape2.JbZj.zj2 = 0;
                Tools.AddEntity(trans, steelShape2.GetLine(false), text);
                steelShape2.startPoint = steelShape2.startPoint - steelShape2.Normal * num7;
                steelShape2.endPoint = steelShape2.endPoint + steelShape2.Normal * num7;
                steelShape2.SL = array3[1];
                steelShape2.JbZj.zj1 = zj2;
                steelShape2.Position -= 900;
                Tools.AddEntity(trans, steelShape2.GetLine(false), text);
            }
            else
            {
                Tools.AddEntity(trans, steelShape2.GetLine(false), text);
            }
        }

        internal void GetBorderELines(Point3d pt, List<ELine> eLines)
        {
            // One ELine is made per border edge, with the last vertex joined back to the first.
            // The first edge holding the border point nearest to pt is marked with Index 1.
            Point3d closestPointTo = banBorder.GetClosestPointTo(pt, false);
            int numberOfVertices = banBorder.NumberOfVertices;
            bool flag = false;
            for (int i = 0; i < numberOfVertices; i++)
            {
                Point3d point3dAt = banBorder.GetPoint3dAt(i);
                Point3d pt2 = banBorder.GetPoint3dAt((i + 1 > numberOfVertices - 1) ? 0 : (i + 1));
                Tuple<Point3d, double> tuple = Tools.GetPerpendicularFoot(pt, point3dAt, pt2, 10.0);
                ELine eLine = new ELine(new Line(point3dAt, pt2), tuple.Item1, tuple.Item2, pt);
                if (!flag && banBorder.GetLineSegment2dAt(i).IsOn(Tools.ToPoint2d(closestPointTo)))
                {
                    eLine.Index = 1;
                    flag = true;
                }
                eLines.Add(eLine);
            }
            Point3dCollection point3dCollection = new Point3dCollection();
            // Offsets of +1200 and −1200 are tried; from each, the first polyline longer than the
            // border by over 1000 supplies its vertices, and together these form the selection
            // polygon.
            for (int j = 0; j < 2; j++)
            {
                foreach (DBObject item in banBorder.GetOffsetCurves(1200 - 2400 * j))
                {
                    Polyline polyline = item as Polyline;
                    if (polyline != null && polyline.Length > banBorder.Length + 1000.0)
                    {
                        for (int k = 0; k < polyline.NumberOfVertices; k++)
                        {
                            point3dCollection.Add(polyline.GetPoint3dAt(k));
                        }
                        break;
                    }
                }
            }
            PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(point3dCollection, new SelectionFilter(new TypedValue[1]
            {
        new TypedValue(0, "LINE")
            }));
            // A failed or empty selection leaves eLines with no offset data.
            if (promptSelectionResult.Status != PromptStatus.OK || promptSelectionResult == null)
            {
                return;
            }
            using (Transaction transaction = Tools.WorkingTransaction())
            {
                List<ELine> list = new List<ELine>();
                foreach (SelectedObject item2 in promptSelectionResult.Value)
                {
                    Line line = transaction.GetObject(item2.ObjectId, OpenMode.ForWrite) as Line;
                    if (CADDraw.Control.Ban.DJlayerNames.Contains(line.Layer) && line.Length > 250.0)
                    {
                        list.Add(new ELine(Tools.ToPoint2d(line.StartPoint), Tools.ToPoint2d(line.EndPoint)));
                    }
                }
                // Fewer candidate lines than border edges ends the method before any Value1 is
                // set.
                if (list.Count < eLines.Count)
                {
                    return;
                }
                for (int l = 0; l < eLines.Count; l++)
                {
                    for (int m = 0; m < list.Count; m++)
                    {
                        // Direction is reset for every edge so marks left by the previous edge do
                        // not carry over.
                        list[m].Direction = 0;
                        if (eLines[l].Segment.IsParallelTo(list[m].Segment, new Tolerance(1.0, 1.0)))
                        {
                            double item3 = Tools.GetPerpendicularFoot(eLines[l].Segment.MidPoint, list[m].Segment.StartPoint, list[m].Segment.EndPoint, 400.0).Item2;
                            // A candidate counts only when it is parallel to the edge within
                            // Tolerance(1, 1) and 50 to 1200 from the edge's midpoint; the nearest
                            // such line gives the edge its Value1 and OffsetSegment.
                            if (item3 > 50.0 && item3 < 1200.0)
                            {
                                list[m].Distance = item3;
                                list[m].Direction = -1;
                            }
                        }
                    }
                    List<ELine>  list2 = list.FindAll((ELine t) => t.Direction == -1);
                    if (list2.Count != 0)
                    {
                        List<ELine> list3 = list2.OrderBy((ELine x) => x.Distance).ToList();
                        eLines[l].Value1 = list3[0].Distance;
                        eLines[l].OffsetSegment = new LineSegment2d(list3[0].Segment.StartPoint, list3[0].Segment.EndPoint);
                    }
                }
                // With more than five edges, short edges under 1000 whose Value1 is below half or
                // above twice the median are set to the median. With median 300, values of 100 and
                // 700 become 300 while 500 stays; an even count uses the upper of the two middle
                // values.
                if (eLines.Count > 5)
                {
                    double medianValue = eLines.OrderBy((ELine x) => x.Value1).ToList()[eLines.Count / 2].Value1;
                    if (medianValue > 50.0)
                    {
                        for (int n = 0; n < eLines.Count; n++)
                        {
                            if (eLines[n].Segment.Length < 1000.0 && (eLines[n].Value1 < medianValue / 2.0 || eLines[n].Value1 > medianValue + medianValue))
                            {
                                eLines[n].Value1 = medianValue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 布钢筋网格
        /// </summary>
        public static int BuGangJinWangGe(Transaction tr, DiJin GJ1, List<ELine> eLines, Vector2d v, Point2d sPt, double len, bool isX, string option, Point3d ZD2, List<LineSegment2d> lines)
        {
            // Marches probe lines of direction v and half-length len across the region, the first
            // step being QiBuH and later steps jj1 along v turned +90°. Each probe's crossings
            // with eLines become bar segments. The loop ends after an empty probe, but the first
            // empty probe after a filled row backs up once to try a closer final row. Returns the
            // number of rows that produced a bar.
            int num = 0;
            List<GJLine> list = new List<GJLine>();
            bool flag = true;
            Vector2d vector2d = v.RotateBy(Math.PI / 2.0);
            // num2 is the spacing written on bars for the "带筋" option; it exceeds jj1 by one only
            // when option is exactly "纵筋".
            int num2 = GJ1.gangJinS.jj1 + ((option == "纵筋") ? 1 : 0);
            int count = lines.Count;
            // In isCL mode a probe's ends come from crossings with the given lines instead of
            // eLines, with no end lengths. It needs more than two lines and either an empty option
            // or a "纵筋" option with the 按板底筋 setting.
            bool isCL = (option == "" || (option.Contains("纵筋") && CADDraw.Attributes.EBan.Current.DJLa_JYB == CADDraw.Attributes.DJMG_JYB.按板底筋)) && count > 2;
            bool flag2 = false;
            while (flag)
            {
                sPt = sPt.Add(vector2d * (double)((num == 0) ? GJ1.QiBuH : GJ1.gangJinS.jj1));
                LineSegment2d curve = new LineSegment2d(sPt.Add(-v * len), sPt.Add(v * len));
                List<Point3d> list2 = new List<Point3d>();
                for (int i = 0; i < eLines.Count; i++)
                {
                    Point2d[] array = ((LinearEntity2d)curve).IntersectWith((LinearEntity2d)eLines[i].Segment);
                    if (array != null)
                    {
                        if (!isCL)
                        {
                            // Each crossing stores its end length in Z: ZD2.Z for "分布纵筋" options
                            // or for "钢筋" options with the 按锚固长度 setting, otherwise GetEndLength
                            // from the edge's Value1 and the angle between probe and edge.
                            double z = (option.Contains("分布纵筋") || (option.Contains("钢筋") && CADDraw.Attributes.EBan.Current.DJLa_JYB == CADDraw.Attributes.DJMG_JYB.按锚固长度)) ? ZD2.Z : GetEndLength(eLines[i].Value1, Math.Abs(v.Angle - ((LinearEntity2d)eLines[i].Segment).Direction.Angle) % Math.PI, GJ1.gangJinS.zj1, GJ1.QiBuV);
                            list2.Add(new Point3d(array[0].X, array[0].Y, z));
                            continue;
                        }
                        // In isCL mode the first eLine hit is only a trigger: crossings with every
                        // line in lines are collected, points within 10 of one already kept are
                        // dropped, and the eLine loop stops.
                        for (int j = 0; j < count; j++)
                        {
                            Point2d[] array2 = ((LinearEntity2d)curve).IntersectWith((LinearEntity2d)lines[j]);
                            if (array2 != null)
                            {
                                bool flag3 = false;
                                for (int k = 0; k < list2.Count; k++)
                                {
                                    if ((CADDraw.Tool.Tools.ToPoint2d(list2[k]) - array2[0]).Length < 10.0)
                                    {
                                        flag3 = true;
                                        break;
                                    }
                                }
                                if (!flag3)
                                {
                                    list2.Add(new Point3d(array2[0].X, array2[0].Y, 0.0));
                                }
                            }
                        }
                        break;
                    }
                }
                if (list2.Count > 1)
                {
                    if (!isX)
                    {
                        list2.Sort(new Comparison<Point3d>(delegate (Point3d a, Point3d b)
                       {
                           double y = a.Y;
                           Point3d point3d = b;
                           return y.CompareTo(point3d.Y);
                       }));
                    }
                    else
                    {
                        list2.Sort(new Comparison<Point3d>(delegate (Point3d a, Point3d b)
                       {
                           double x = a.X;
                           Point3d point3d = b;
                           return x.CompareTo(point3d.X);
                       }));
                    }
                    bool flag4 = false;
                    // Sorted points pair up as (0,1), (2,3)…; a pair is kept when it is at least
                    // 150 apart and its length plus both end lengths reaches 250.
                    for (int l = 0; l < list2.Count - 1; l += 2)
                    {
                        if (!((list2[l] - list2[l + 1]).Length < 150.0) && !((list2[l] - list2[l + 1]).Length + list2[l].Z + list2[l + 1].Z < 250.0))
                        {
                            LineSegment2d lineSegment2d = new LineSegment2d(CADDraw.Tool.Tools.ToPoint2d(list2[l]), CADDraw.Tool.Tools.ToPoint2d(list2[l + 1]));
                            if (!isCL)
                            {
                                Vector2d direction = ((LinearEntity2d)lineSegment2d).Direction;
                                // Outside isCL mode each end is extended outward by its own stored
                                // end length.
                                lineSegment2d = new LineSegment2d(lineSegment2d.StartPoint.Add(-direction * list2[l].Z), lineSegment2d.EndPoint.Add(direction * list2[l + 1].Z));
                            }
                            list.Add(new GJLine(lineSegment2d, isX ? 0 : 1));
                            flag4 = true;
                            // When DBBHRCD % 100 equals 2, each bar is also drawn as a red LINE
                            // with the same XData layout as the border, on the X or Y FB layer.
                            if (CADDraw.Attributes.EBan.Current.DBBHRCD % 100 == 2)
                            {
                                Line line = new Line(CADDraw.Tool.Tools.ToPoint3d(lineSegment2d.StartPoint), CADDraw.Tool.Tools.ToPoint3d(lineSegment2d.EndPoint));
                                line.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Red);
                                ResultBuffer xdata = new ResultBuffer(new TypedValue(1001, AutoDraw.AppName), new TypedValue(1070, 0), new TypedValue(1071, CADDraw.Attributes.EBan.Current.BH_DJ));
                                line.XData = xdata;
                                CADDraw.Tool.Tools.AddEntity(tr, line, (!isX) ? AutoDraw.LayerName_FB_YW : AutoDraw.LayerName_FB_XW);
                            }
                        }
                    }
                    if (flag4)
                    {
                        num++;
                    }
                }
                else if (num > 0 && !flag2)
                {
                    // The back-up moves the probe by jj1·(2.01 − Gssr) − QiBuH, and the next step
                    // adds jj1 again. With jj1 200, Gssr 0.5 and QiBuH 50, the new row lands 148
                    // past the last filled row; flag2 allows this only once.
                    sPt = sPt.Add(-vector2d * (GJ1.gangJinS.jj1 * (2.01 - CADDraw.Attributes.EMenu.Current.Gssr) - (double)GJ1.QiBuH));
                    flag2 = true;
                }
                else
                {
                    flag = false;
                }
            }
            if (num > 0)
            {
                // All collected lines are turned into SteelShapes at once through the first
                // GJLine, with 2.5 × jj1 passed in.
                List<SteelShape> list3 = list[0].CreateSteelShapes(list, "JibengangjinM", GJ1, GJ1.gangJinS.jj1 * 2.5, false);
                for (int m = 0; m < list3.Count; m++)
                {
                    if (option == "带筋")
                    {
                        list3[m].JYB = ZD2;
                        // For "带筋", ZD2 is stored as JYB and the straight part (length minus twice
                        // JYB.Z) is lengthened for a slope of JYB.X degrees. With 1000 and 30°,
                        // the slope length is 1154.7, so each end grows by 77.4; growth of 10 or
                        // less is ignored.
                        double num3 = list3[m].Length - (double)list3[m].JYB.Z * 2.0;
                        double num4 = num3 / Math.Tan((90.0 - list3[m].JYB.X) * Math.PI / 180.0);
                        double num5 = Math.Sqrt(num3 * num3 + num4 * num4) - num3;
                        if (num5 > 10.0)
                        {
                            double num6 = num5 / 2.0;
                            Vector3d vector3d = list3[m].endPoint - list3[m].startPoint;
                            Vector3d normal = vector3d.GetNormal();
                            list3[m].startPoint = list3[m].startPoint.Add(-normal * num6);
                            list3[m].endPoint = list3[m].endPoint.Add(normal * num6);
                        }
                        list3[m].JbZj.jj1 = num2;
                        list3[m].BZ = "DJ" + num2.ToString();
                        CADDraw.Tool.Tools.AddEntity(tr, list3[m].GetLine(false), AutoDraw.LayerName_JiaYeJin);
                    }
                    else if (CADDraw.Control.Ban.IsMJ)
                    {
                        list3[m].ShapeType = 14;
                        list3[m].BanSign = 0L;
                        CADDraw.Tool.Tools.AddEntity(tr, list3[m].GetLine(false), AutoDraw.LayerName_GaiJin);
                    }
                    else
                    {
                        CADDraw.Tool.Tools.AddEntity(tr, list3[m].GetLine(false), AutoDraw.LayerName_DiJin);
                    }
                }
            }
            return num;
        }

        private static double GetEndLength(double a, double b, float d, int e)
        {
            // b is the angle between probe and edge folded into 0..π/2, so only its acute size
            // matters.
            if (b > Math.PI / 2.0)
            {
                b = Math.PI - b;
            }
            int num = (!CADDraw.Control.Ban.IsMJ) ? e : int.Parse(CADDraw.Attributes.EBan.Current.BHC_GaiJ);
            if (!CADDraw.Control.Ban.IsMJ && Regex.IsMatch(CADDraw.Attributes.EBan.Current.BHC_DJ, "^\\d+\\*"))
            {
                num = CADDraw.Tool.Tools.ceiling(int.Parse(Regex.Match(CADDraw.Attributes.EBan.Current.BHC_DJ, "\\d+").Value) * d, 0);
            }
            // With Value1 of at least 1 and outside IsMJ the rule value from GetMRZZCD is used,
            // with a rounded to a whole number; otherwise the length is a minus the deduction num,
            // taken from BHC_GaiJ, QiBuV or the "digits*" rule.
            double num2 = (!CADDraw.Control.Ban.IsMJ && !(a < 1.0)) ? GetMRZZCD(a.ToString("0"), d.ToString()) : (a - num);
            // For ZZ2-based rules and angles between 0.1 and π/2 − 0.1 the length is divided by
            // sin(b) to follow a skew edge; e.g. b = π/6 doubles it.
            if (CADDraw.Attributes.EBan.Current.MRZZ_DJ.Contains("ZZ2") && b > 0.1 && b < 1.4707963267948965)
            {
                num2 = num2 / Math.Sin(b);
            }
            return num2;
        }

        /// <summary>
        /// 布降板钢筋
        /// </summary>
        public static int BuJiangBanGangJin(Transaction tr, DiJin GJ1, List<ELine> eLines, Vector2d v, Point2d sPt, double len, bool isX, List<LineSegment2d> lines, List<Ban_JianBan> jianBans)
        {
            // Follows the same row-marching and back-up logic as BuGangJinWangGe. Here isCL
            // depends only on having more than two lines, end lengths always come from
            // GetEndLength, and each bar may be split at Ban_JianBan outlines before being stored.
            int num = 0;
            List<GJLine> list = new List<GJLine>();
            List<GJLine> list2 = new List<GJLine>();
            bool flag = true;
            Vector2d vector2d = v.RotateBy(Math.PI / 2.0);
            int count = lines.Count;
            bool isCL = count > 2;
            // lae comes from Tools.GetLae using the menu's Lae setting and the bar diameter, and
            // is passed to SplitAtJianBanEdge.
            int lae = CADDraw.Tool.Tools.GetLae(CADDraw.Attributes.EMenu.Current.Lae, GJ1.gangJinS.zj1);
            bool flag2 = false;
            while (flag)
            {
                sPt = sPt.Add(vector2d * (double)((num == 0) ? GJ1.QiBuH : GJ1.gangJinS.jj1));
                LineSegment2d curve = new LineSegment2d(sPt.Add(-v * len), sPt.Add(v * len));
                List<Point3d> list3 = new List<Point3d>();
                for (int i = 0; i < eLines.Count; i++)
                {
                    Point2d[] array = ((LinearEntity2d)curve).IntersectWith((LinearEntity2d)eLines[i].Segment);
                    if (array != null)
                    {
                        if (!isCL)
                        {
                            double z = GetEndLength(eLines[i].Value1, Math.Abs(v.Angle - ((LinearEntity2d)eLines[i].Segment).Direction.Angle) % Math.PI, GJ1.gangJinS.zj1, GJ1.QiBuV);
                            list3.Add(new Point3d(array[0].X, array[0].Y, z));
                            continue;
                        }
                        for (int j = 0; j < count; j++)
                        {
                            Point2d[] array2 = ((LinearEntity2d)curve).IntersectWith((LinearEntity2d)lines[j]);
                            if (array2 != null)
                            {
                                bool flag3 = false;
                                for (int k = 0; k < list3.Count; k++)
                                {
                                    if ((Tools.ToPoint2d(list3[k]) - array2[0]).Length < 10.0)
                                    {
                                        flag3 = true;
                                        break;
                                    }
                                }
                                if (!flag3)
                                {
                                    list3.Add(new Point3d(array2[0].X, array2[0].Y, 0.0));
                                }
                            }
                        }
                        break;
                    }
                }
                if (list3.Count > 1)
                {
                    if (!isX)
                    {
                        list3.Sort(new Comparison<Point3d>(delegate (Point3d a, Point3d b)
                       {
                           double y = a.Y;
                           Point3d point3d = b;
                           return y.CompareTo(point3d.Y);
                       }));
                    }
                    else
                    {
                        list3.Sort(new Comparison<Point3d>(delegate (Point3d a, Point3d b)
                       {
                           double x = a.X;
                           Point3d point3d = b;
                           return x.CompareTo(point3d.X);
                       }));
                    }
                    bool flag4 = false;
                    for (int l = 0; l < list3.Count - 1; l += 2)
                    {
                        if ((!((list3[l] - list3[l + 1]).Length < 150.0) && !((list3[l] - list3[l + 1]).Length + list3[l].Z + list3[l + 1].Z < 250.0)))
                        {
                            LineSegment2d curve2 = new LineSegment2d(CADDraw.Tool.Tools.ToPoint2d(list3[l]), CADDraw.Tool.Tools.ToPoint2d(list3[l + 1]));
                            if (!isCL)
                            {
                                curve2 = new LineSegment2d(curve2.StartPoint.Add(-curve2.Direction * list3[l].Z), curve2.EndPoint.Add(curve2.Direction * list3[l + 1].Z));
                            }
                            bool flag5 = false;
                            if (jianBans.Count > 0)
                            {
                                int banHou = 0;
                                int shapeType = 0;
                                List<GangJinPoint> list4 = new List<GangJinPoint>();
                                for (int m = 0; m < jianBans.Count; m++)
                                {
                                    for (int n = 0; n < jianBans[m]._opolyline.NumberOfVertices; n++)
                                    {
                                        // Each outline edge, with the last vertex joined back to
                                        // the first, is crossed with the bar, and every crossing
                                        // keeps that edge's Widths entry.
                                        Point2d[] array3 = curve2.IntersectWith(new LineSegment2d(jianBans[m]._opolyline.GetPoint2dAt(n), jianBans[m]._opolyline.GetPoint2dAt(((n <= jianBans[m]._opolyline.NumberOfVertices - 2) ? (n + 1) : 0))));
                                        if (array3 != null)
                                        {
                                            list4.Add(new GangJinPoint(array3[0], jianBans[m].Widths[n]));
                                        }
                                    }
                                    // A ShapeType 21 outline with exactly two collected crossings
                                    // is split at once and the list is cleared. For ShapeType 22
                                    // only BanHou and the type are remembered, and its crossings
                                    // keep accumulating for the split below.
                                    if (jianBans[m].ShapeType == 21 && list4.Count == 2)
                                    {
                                        flag5 = SplitAtJianBanEdge(list, list2, curve2, jianBans[m], list4, isX, lae, GJ1.gangJinS.zj1);
                                        list4 = new List<GangJinPoint>();
                                    }
                                    else if (jianBans[m].ShapeType == 22)
                                    {
                                        banHou = jianBans[m].BanHou;
                                        shapeType = jianBans[m].ShapeType;
                                    }
                                }
                                // An even number of crossings (at least two) with a ShapeType 22
                                // seen splits the bar by thickness.
                                if (list4.Count > 1 && list4.Count % 2 == 0 && shapeType == 22)
                                {
                                    flag5 = SplitByJianBanThickness(list, curve2, list4, isX, banHou);
                                }
                            }
                            // A bar not split by either routine is stored whole.
                            if (!flag5)
                            {
                                list.Add(new GJLine(curve2, isX ? 0 : 1));
                            }
                            flag4 = true;
                        }
                    }
                    if (flag4)
                    {
                        num++;
                    }
                }
                else if (num > 0 && !flag2)
                {
                    sPt = sPt.Add(-vector2d * (GJ1.gangJinS.jj1 * (2.01 - CADDraw.Attributes.EMenu.Current.Gssr) - (double)GJ1.QiBuH));
                    flag2 = true;
                }
                else
                {
                    flag = false;
                }
            }
            if (num > 0)
            {
                // Bars produced inside outlines by SplitAtJianBanEdge are appended after the main
                // bars so all become SteelShapes together.
                for (int num2 = 0; num2 < list2.Count; num2++)
                {
                    list.Add(list2[num2]);
                }
                List<SteelShape> list5 = list[0].CreateSteelShapes(list, "JibengangjinM", GJ1, GJ1.gangJinS.jj1 * 2.5, false);
                for (int num3 = 0; num3 < list5.Count; num3++)
                {
                    if (CADDraw.Control.Ban.IsMJ)
                    {
                        list5[num3].ShapeType = 14;
                        list5[num3].BanSign = 0L;
                        CADDraw.Tool.Tools.AddEntity(tr, list5[num3].GetLine(false), AutoDraw.LayerName_GaiJin);
                    }
                    else
                    {
                        CADDraw.Tool.Tools.AddEntity(tr, list5[num3].GetLine(false), AutoDraw.LayerName_DiJin);
                    }
                }
            }
            return num;
        }

        private static bool SplitAtJianBanEdge(List<GJLine> jinLines, List<GJLine> jinLines_JB, LineSegment2d line, Ban_JianBan jianBan, List<GangJinPoint> points_jb, bool isX, int lae, float jiTianSize)
        {
            if (!isX)
            {
                points_jb.Sort(new Comparison<GangJinPoint>(delegate (GangJinPoint a, GangJinPoint b)
               {
                   double y = a.pt.Y;
                   return y.CompareTo(b.pt.Y);
               }));
            }
            else
            {
                points_jb.Sort(new Comparison<GangJinPoint>(delegate (GangJinPoint a, GangJinPoint b)
               {
                   double x = a.pt.X;
                   return x.CompareTo(b.pt.X);
               }));
            }
            Vector2d direction = ((LinearEntity2d)line).Direction;
            // num is the bend length: BK_JB when it lies between 60 and 900, otherwise the larger
            // of 150 and BH_DJ. flag holds when the height difference exceeds BanHou − 40.
            int num = (CADDraw.Attributes.EBan.Current.BK_JB >= 60 && CADDraw.Attributes.EBan.Current.BK_JB <= 900) ? CADDraw.Attributes.EBan.Current.BK_JB : Math.Max(150, CADDraw.Attributes.EBan.Current.BH_DJ);
            bool flag = Math.Abs(jianBan.GaoCa) > jianBan.BanHou - 40;
            // Each end of the inner bar steps outward from its crossing: a negative width gives
            // min(lae, −width − 25), e.g. width −300 and lae 500 give 275; otherwise num − 25
            // outside IsMJ or when flag holds, and lae in the remaining case.
            Point2d point2d = (points_jb[0].width < 0) ? (points_jb[0].pt - direction * (double)Math.Min(lae, -points_jb[0].width - 25)) : ((!CADDraw.Control.Ban.IsMJ | flag) ? (points_jb[0].pt - direction * (double)(num - 25)) : (points_jb[0].pt - direction * (double)lae));
            Point2d point2d2 = (points_jb[1].width < 0) ? (points_jb[1].pt + direction * (double)Math.Min(lae, -points_jb[1].width - 25)) : ((!CADDraw.Control.Ban.IsMJ | flag) ? (points_jb[1].pt + direction * (double)(num - 25)) : (points_jb[1].pt + direction * (double)lae));
            GJLine gJLine = new GJLine(new LineSegment2d(point2d, point2d2), isX ? 0 : 1);
            // Example: BanHou 120, GaoCa −50 and diameter 10 give num2 = 170 − (int)(60.501) =
            // 110; with lae 400, num3 = 400 − 110 + 50 = 340, so the mark reads "J110+340".
            int num2 = jianBan.BanHou + Math.Abs(jianBan.GaoCa) - (int)((float)jiTianSize * 3.0f + 0.501 + 30.0);
            int num3 = lae - num2 + Math.Abs(jianBan.GaoCa);
            if (points_jb[0].width > 0)
            {
                if (CADDraw.Control.Ban.IsMJ)
                {
                    if (flag)
                    {
                        gJLine.LeftMark = "J" + (lae - num + 25);
                    }
                }
                else
                {
                    gJLine.LeftMark = "J" + num2 + "+" + num3;
                }
            }
            if (points_jb[1].width > 0)
            {
                if (CADDraw.Control.Ban.IsMJ)
                {
                    if (flag)
                    {
                        gJLine.RightMark = "J" + (lae - num + 25);
                    }
                }
                else
                {
                    gJLine.RightMark = "J" + num2 + "+" + num3;
                }
            }
            gJLine.LayerType = 2;
            jinLines_JB.Add(gJLine);
            // num4 has bit 1 when the first crossing's width is positive and bit 2 for the second;
            // only ends with a positive width get an outer bar running from the original line's
            // end to near the crossing. The method always returns true, so with no positive width
            // only the inner bar is kept.
            int num4 = ((points_jb[0].width > 0) ? 1 : 0) + ((points_jb[1].width > 0) ? 2 : 0);
            if (num4 == 1 || num4 == 3)
            {
                Point2d startPoint = line.StartPoint;
                // The outer piece stops 25 before the crossing when flag holds or in IsMJ mode,
                // otherwise it runs lae − num past it.
                Point2d point2d3 = (flag || CADDraw.Control.Ban.IsMJ) ? (points_jb[0].pt - direction * 25.0) : (points_jb[0].pt + direction * (double)(lae - num));
                jinLines.Add(new GJLine(new LineSegment2d(startPoint, point2d3), isX ? 0 : 1));
                if (CADDraw.Control.Ban.IsMJ)
                {
                    jinLines[jinLines.Count - 1].RightMark = "J" + num2 + "+" + num3;
                }
                else if (flag)
                {
                    jinLines[jinLines.Count - 1].RightMark = (lae - num + 25).ToString();
                }
            }
            if (num4 == 2 || num4 == 3)
            {
                Point2d point2d4 = (flag || CADDraw.Control.Ban.IsMJ) ? (points_jb[1].pt + direction * 25.0) : (points_jb[1].pt - direction * (double)(lae - num));
                Point2d endPoint = line.EndPoint;
                jinLines.Add(new GJLine(new LineSegment2d(point2d4, endPoint), isX ? 0 : 1));
                if (CADDraw.Control.Ban.IsMJ)
                {
                    jinLines[jinLines.Count - 1].LeftMark = "J" + num2 + "+" + num3;
                }
                else if (flag)
                {
                    jinLines[jinLines.Count - 1].LeftMark = (lae - num + 25).ToString();
                }
            }
            return true;
        }

        private static bool SplitByJianBanThickness(List<GJLine> jinLines, LineSegment2d line, List<GangJinPoint> points_jb, bool isX, int banHou)
        {
            if (!isX)
            {
                points_jb.Sort(new Comparison<GangJinPoint>(delegate (GangJinPoint a, GangJinPoint b)
               {
                   double y = a.pt.Y;
                   return y.CompareTo(b.pt.Y);
               }));
            }
            else
            {
                points_jb.Sort(new Comparison<GangJinPoint>(delegate (GangJinPoint a, GangJinPoint b)
               {
                   double x = a.pt.X;
                   return x.CompareTo(b.pt.X);
               }));
            }
            Vector2d direction = ((LinearEntity2d)line).Direction;
            // Adding the bar's own ends as zero-width points makes consecutive pairs (0,1), (2,3)…
            // cover the stretches between outlines, while the stretches between a crossing pair
            // are left out.
            points_jb.Insert(0, new GangJinPoint(line.StartPoint, 0));
            points_jb.Add(new GangJinPoint(line.EndPoint, 0));
            string text =  (CADDraw.Control.Ban.IsMJ ? "" : "J");
            int banHou2 = banHou;
            // The mark is banHou − 40, prefixed with "J" outside IsMJ; e.g. banHou 150 gives
            // "J110".
            text = text + (banHou2 - 40).ToString();
            int count = jinLines.Count;
            // With two crossings the points are start, a, b, end: pair (start, a) keeps its far
            // end 25 before a, pair (b, end) starts 25 after b. Pieces of 250 or less are dropped,
            // and an end pair is used only when its crossing's width is 0.
            for (int i = 0; i < points_jb.Count; i += 2)
            {
                if (i == 0)
                {
                    if (points_jb[i + 1].width == 0)
                    {
                        GJLine gJLine = new GJLine(new LineSegment2d(points_jb[i].pt, points_jb[i + 1].pt - direction * 25.0), isX ? 0 : 1);
                        if (gJLine.line.Length > 250.0)
                        {
                            gJLine.RightMark = text;
                            jinLines.Add(gJLine);
                        }
                    }
                    continue;
                }
                if (i == points_jb.Count - 2)
                {
                    if (points_jb[i].width == 0)
                    {
                        GJLine gJLine2 = new GJLine(new LineSegment2d(points_jb[i].pt + direction * 25.0, points_jb[i + 1].pt), isX ? 0 : 1);
                        if (gJLine2.line.Length > 250.0)
                        {
                            gJLine2.LeftMark = text;
                            jinLines.Add(gJLine2);
                        }
                    }
                    continue;
                }
                // Middle pairs are shortened by 25 at both ends and get the mark on both sides.
                GJLine gJLine3 = new GJLine(new LineSegment2d(points_jb[i].pt + direction * 25.0, points_jb[i + 1].pt - direction * 25.0), isX ? 0 : 1);
                if (gJLine3.line.Length > 250.0)
                {
                    string rightMark = text;
                    string leftMark = gJLine3.RightMark = rightMark;
                    gJLine3.LeftMark = leftMark;
                    jinLines.Add(gJLine3);
                }
            }
            // True only when at least one piece was added; otherwise the caller stores the whole
            // bar.
            return jinLines.Count > count;
        }
    }
}
