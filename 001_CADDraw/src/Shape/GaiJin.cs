/*
 * Turns a 2D segment or a picked point into one or two bar records and draws them. Intersection
 * points ("junctions") are gathered from support lines, board-frame polylines or drawn LINE
 * entities. They are sorted and deduplicated, and from them the code derives toLine, a reference
 * edge (mindLine2d) and an end-cap code RCapValue: 0 none, 1 start, 2 both, 3 end.
 * SetPeiJinChangDu reads nearby texts for the spec and the end lengths bancd1/bancd2, which
 * SetSteelLength then uses to extend or trim _MidLine. The fields junctions, zhizuokuangLineS2ds
 * and indexBBKPolylines are shared, so a polyline matched in one step is skipped by the later
 * searches. TwoGJ and DrawTongPuGaiJin are separate paths that commit the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Attributes;
using System.Text.RegularExpressions;

using Exception = Autodesk.AutoCAD.Runtime.Exception;
using CADDraw.Control;
using CADDraw.Tool;
using NPOI.Util;

namespace CADDraw.Shape
{
    /// <summary>
    /// State builds up across calls, so SetWG_Type must run before SetPointZZ_BJFW: it is where
    /// zhizuokuangLineS2ds is created, and the later searches add to that list.
    /// </summary>
    public class GaiJin : BanJin
    {

        /// <summary>
        /// Direction of toLine, used as the unit step when probe segments are built and when
        /// _MidLine ends are moved in SetSteelLength.
        /// </summary>
        internal Vector2d vector_D;
        /// <summary>
        /// Sorted along X or Y before use, so the first and last entries bound the span; entries
        /// closer than 50 to an existing one are skipped or removed.
        /// </summary>
        internal List<Point2d> junctions = new List<Point2d>();//相交的点
        /// <summary>
        /// Length added beyond the start end in SetSteelLength; taken from a numeric text, a table
        /// row or the default, and halved in some two-cap cases.
        /// </summary>
        internal int bancd1;
        internal int bancd2;
        /// <summary>
        /// Compared with text rotation to within 0.1 when nearby labels are matched in
        /// SetPeiJinChangDu.
        /// </summary>
        internal double angle_Degree;

        /// <summary>
        /// Indices into the BBKpls list that already produced a junction; every search loop skips
        /// these, so one polyline is not matched again by a later step.
        /// </summary>
        private List<int> indexBBKPolylines = new List<int>();

        /// <summary>
        /// Frame edges or drawn lines that produced junctions, in the order they were found;
        /// AutoAdcorrectionMainCount reads index 1, so it needs at least two entries.
        /// </summary>
        private List<LineSegment2d> zhizuokuangLineS2ds;

        /// <summary>
        /// A null segment is allowed, as TwoGJ does; toLine then stays unset until SetType builds
        /// it from the junctions.
        /// </summary>
        public GaiJin(LineSegment2d LineS2dGJ)
        {
            ShapeType = 14;
            // int.Parse throws if the setting is not a plain integer.
            QiBuV = int.Parse(EBan.Current.BHC_GaiJ);
            // The setting replaces QiBuBouShu only when positive; otherwise whatever the base
            // class holds is kept.
            if(EBan.Current.QZ_GaiJ > 0)
            {
                QiBuBouShu = EBan.Current.QZ_GaiJ;
            }
            if (LineS2dGJ != null)
            {
                toLine = LineS2dGJ;
                vector_D = LineS2dGJ.Direction;
                angle_Degree = Tools.RotationRectify(LineS2dGJ.Direction.Angle);
            }
        }

        /// <summary>
        /// 设置盖筋的类型
        /// </summary>
        /// <param name="ZZLine"></param>
        /// <param name="mpt"></param>
        /// <returns></returns>
        public bool SetType(List<LineSegment2d> ZZLine, Point2d mpt)
        {
            if (toLine == null)
            {
                // With no segment, the foot of mpt on each support line is kept when the Item2 of
                // the call is below 100000.
                for (int i = 0; i < ZZLine.Count; i++)
                {
                    var tuple = Tools.GetPerpendicularFoot(mpt, ZZLine[i].StartPoint, ZZLine[i].EndPoint, 5000);
                    if (tuple.Item2 < 1000 * 100)
                    {
                        junctions.Add(tuple.Item1);
                    }
                }
            }
            else
            {
                for (int i = 0; i < ZZLine.Count; i++)
                {
                    // Only the first intersection is used, and it is dropped when it lies within
                    // 50 of a point already collected.
                    var intpts = toLine.IntersectWith(ZZLine[i], new Tolerance(0.01, 351));
                    if (intpts != null)
                    {
                        bool mark = false;
                        for (int k = 0; k < junctions.Count; k++)
                        {
                            var lla7 = intpts[0] - junctions[k];
                            if (lla7.Length < 50)
                            {
                                mark = true;
                            }
                        }
                        if (!mark)
                        {
                            junctions.Add(intpts[0]);
                        }
                    }
                }
            }
            // Fewer than two points cannot define a span, so the method fails and toLine may stay
            // null.
            if (junctions.Count < 2)
            {
                return false;
            }
            // ZZLine[0] is reached only after two junctions were found, so the list is non-empty
            // here; the sort axis follows Tools.IsX of that first line.
            if (Tools.IsX(ZZLine[0]))
            {
                junctions.Sort((a, b) => a.Y.CompareTo(b.Y));
            }
            else
            {
                junctions.Sort((a, b) => a.X.CompareTo(b.X));
            }
            // Adjacent points closer than 50 are merged, and i-- re-checks the new neighbour; for
            // sorted points 0, 30, 70, the 30 is removed (gap 30) and the 70 is kept (gap 70 to
            // 0).
            for (int i = 1; i < junctions.Count; i++)
            {
                var llaa7 = junctions[i - 1] - junctions[i];
                if (llaa7.Length < 50)
                {
                    junctions.RemoveAt(i--);
                }
            }
            int leftmark = 0;
            int rightmark = 0;
            // Index of the last junction, so the span runs from junctions[0] to junctions[midjot].
            var midjot = junctions.Count - 1;
            //圈支座的，未设置盖筋方向的，不判断盖筋方向
            if (toLine != null)
            {
                // Detour test: for an end between the outer junctions, the sum of distances equals
                // the span; for one outside, it exceeds the span by twice the overhang. With
                // junctions at x=0 and x=1000, jt is 1050: a start at x=-100 gives 1200 and sets
                // leftmark, while one at x=-20 gives 1040 and does not.
                var jt = (junctions[0] - junctions[midjot]).Length + 50;
                var jt2 = (junctions[0] - toLine.StartPoint).Length;
                jt2 += (toLine.StartPoint - junctions[midjot]).Length;
                if (jt2 > jt)
                {
                    leftmark = 1;
                }
                jt2 = (toLine.EndPoint - junctions[midjot]).Length;
                jt2 += (junctions[0] - toLine.EndPoint).Length;
                if (jt2 > jt)
                {
                    rightmark = 1;
                }
                // Encodes the caps as 0 none, 1 start only, 2 both, 3 end only.
                RCapValue = leftmark + rightmark;
                if (RCapValue == 1 && rightmark == 1)
                {
                    RCapValue = 3;
                }
            }
            else
            {
                // Without a given segment, the span between the outer junctions becomes toLine and
                // RCapValue is left unchanged.
                toLine = new LineSegment2d(junctions[0], junctions[midjot]);
                vector_D = toLine.Direction;
            }
            string caozuoType = EBan.Current.BZWG_GaiJ;
            // A setting of the form "number op number" gets its leading number replaced by BH_DJ
            // and is evaluated by Tools.CalcByJs; with BH_DJ 120, "100+15" becomes "120+15".
            if (Regex.IsMatch(caozuoType, @"^[\d.]+\s*[+\-*/]\s*[\d.]+$"))
            {
                caozuoType = Tools.CalcByJs(Regex.Replace(caozuoType, @"^[\d.]+", EBan.Current.BH_DJ.ToString())).ToString();
            }
            // Capped ends get the computed label, and open ends get the ZZWG_GaiJ setting.
            _LeftLable = leftmark == 1 ? caozuoType : EBan.Current.ZZWG_GaiJ;
            _RightLable = rightmark == 1 ? caozuoType : EBan.Current.ZZWG_GaiJ;
            return true;
        }

        /// <summary>
        /// 两个盖筋构成槽钢型盖筋
        /// </summary>
        /// <returns></returns>
        public bool TwoGJ(Transaction tr, List<LineSegment2d> ZZLine1, List<LineSegment2d> ZZLine2, List<EText> ETexts)
        {
            // Second bar of the pair; the short-circuit skips its Init when the first Init fails,
            // and each Init is given the other bar.
            GaiJin gaiJin1 = new GaiJin(null);
            if (!Init(gaiJin1, ZZLine1, ZZLine2[0]) || !gaiJin1.Init(this, ZZLine2, ZZLine1[0]))
            {
                return false;
            }
            InitDimMiddleText(ETexts, 0);
            gaiJin1.InitDimMiddleText(ETexts, 1);
            Point2d point_T;
            // Anchor on the reference edge: its midpoint up to length 1400, otherwise 700 past the
            // midpoint; an edge of length 2000 puts it 1700 from the start.
            if (mindLine2d.Length <= 1400)
            {
                point_T = mindLine2d.MidPoint;
            }
            else
            {
                var point = mindLine2d.StartPoint;
                point_T = point.Add(mindLine2d.Direction * (mindLine2d.Length / 2 + 700));
            }
            var tuple = Tools.GetPerpendicularFoot(point_T, toLine.StartPoint, toLine.EndPoint, 200);
            // Moves toLine parallel to itself so that it passes through the anchor point.
            toLine.TransformBy(Matrix2d.Displacement(point_T - tuple.Item1));
            if (gaiJin1.mindLine2d.Length <= 1400)
            {
                point_T = gaiJin1.mindLine2d.MidPoint;
            }
            else
            {
                var point = gaiJin1.mindLine2d.StartPoint;
                point_T = point.Add(gaiJin1.mindLine2d.Direction * (gaiJin1.mindLine2d.Length / 2 + 700));
            }
            var tuple1 = Tools.GetPerpendicularFoot(point_T, gaiJin1.toLine.StartPoint, gaiJin1.toLine.EndPoint, 200);
            gaiJin1.toLine.TransformBy(Matrix2d.Displacement(point_T - tuple1.Item1));
            // Both mid lines are trimmed by this amount at each end.
            var xoffset = int.Parse(EBan.Current.BHC_GaiJ);
            this._MidLine = new Line(
               Tools.ToPoint3d(toLine.StartPoint.Add(toLine.Direction * xoffset)),
               Tools.ToPoint3d(toLine.EndPoint.Add(-toLine.Direction * xoffset)));
            gaiJin1._MidLine = new Line(
                Tools.ToPoint3d(gaiJin1.toLine.StartPoint.Add(gaiJin1.toLine.Direction * xoffset)),
                Tools.ToPoint3d(gaiJin1.toLine.EndPoint.Add(-gaiJin1.toLine.Direction * xoffset)));
            this._LeftLable = this._RightLable = gaiJin1._LeftLable = gaiJin1._RightLable = EBan.Current.ZZWG_GaiJ;
            // With an even count above 4, the quantities over the inner point pairs (1–2, 3–4, …)
            // are summed; the other bar's own quantity is subtracted, and the result goes to the
            // other bar's LCapValue. Six points give pairs (1,2) and (3,4).
            if (ExTendLine.Count > 4 && ExTendLine.Count % 2 == 0)
            {
                int qi = 0;
                for (int i = 1; i < ExTendLine.Count - 1; i += 2)
                {
                    qi += Tools.GetQuantity((ExTendLine[i] - ExTendLine[i + 1]).Length, gangJinS.jj1, QiBuH);
                }
                gaiJin1.LCapValue = qi - Tools.GetQuantity(gaiJin1.mindLine2d.Length, gangJinS.jj1, QiBuH);
            }
            // Mirror of the step above: the second bar's extension points set LCapValue on this
            // bar.
            if (gaiJin1.ExTendLine.Count > 4 && gaiJin1.ExTendLine.Count % 2 == 0)
            {
                int qi = 0;
                for (int i = 1; i < gaiJin1.ExTendLine.Count - 1; i += 2)
                {
                    qi += Tools.GetQuantity((gaiJin1.ExTendLine[i] - gaiJin1.ExTendLine[i + 1]).Length, gaiJin1.gangJinS.jj1, gaiJin1.QiBuH);
                }
                this.LCapValue = qi - Tools.GetQuantity(mindLine2d.Length, gaiJin1.gangJinS.jj1, gaiJin1.QiBuH);

            }
            SteelShape steelShape = new SteelShape(this._MidLine.StartPoint, this._MidLine.EndPoint, false);
            steelShape.SetBanJinXData(this, false);
            Tools.AddEntity(tr, steelShape.GetLine(false, -2), AutoDraw.LayerName_GaiJin);
            SteelShape steelShape1 = new SteelShape(gaiJin1._MidLine.StartPoint, gaiJin1._MidLine.EndPoint, false);
            steelShape1.SetBanJinXData(gaiJin1, false);
            Tools.AddEntity(tr, steelShape1.GetLine(false, -2), AutoDraw.LayerName_GaiJin);
            // The transaction is committed only on this success path; the early false returns
            // leave it uncommitted.
            tr.Commit();
            return true;
        }

        /// <summary>
        /// 生成通铺梁上的盖筋
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="ZZLine"></param>
        /// <param name="ETexts"></param>
        /// <returns></returns>
        internal bool DrawTongPuGaiJin(Transaction tr, List<LineSegment2d> ZZLine, List<EText> ETexts)
        {
            Vector2d vd = mindLine2d.Direction;
            // Perpendicular to the reference edge; each probe below extends 20000 to either side,
            // across the edge.
            Vector2d vd2 = vd.RotateBy(-Math.PI / 2);
            var LinC = new LineSegment2d(mindLine2d.MidPoint - vd2 * 20000, mindLine2d.MidPoint + vd2 * 20000);
            // The start and end probes sit QiBuH inside each end of the edge, so QiBuH must
            // already hold its final value from SetPeiJinChangDu.
            var PT1 = mindLine2d.StartPoint + vd * QiBuH;
            var lineStart = new LineSegment2d(PT1 - vd2 * 20000, PT1 + vd2 * 20000);
            var PT2 = mindLine2d.EndPoint - vd * QiBuH;
            var lineEnd = new LineSegment2d(PT2 - vd2 * 20000, PT2 + vd2 * 20000);
            var a1 = BoundsBanJinS(ZZLine, LinC, 0, true);
            var a2 = BoundsBanJinS(ZZLine, lineStart, 0, true);
            var a3 = BoundsBanJinS(ZZLine, lineEnd, 0, true);
            // The middle probe needs two hits to form toLine, and the end probes need at least one
            // hit each.
            if (a1.Count < 2 || a2.Count == 0 || a3.Count == 0)
            {
                return false;
            }
            if (!Tools.IsX(LinC))
            {
                a1.Sort((a, b) => a.Y.CompareTo(b.Y));
                a2.Sort((a, b) => a.Y.CompareTo(b.Y));
                a3.Sort((a, b) => a.Y.CompareTo(b.Y));
            }
            else
            {
                a1.Sort((a, b) => a.X.CompareTo(b.X));
                a2.Sort((a, b) => a.X.CompareTo(b.X));
                a3.Sort((a, b) => a.X.CompareTo(b.X));
            }
            // toLine joins the outermost hits of the middle probe after sorting.
            toLine = new LineSegment2d(a1[0], a1[a1.Count - 1]);
            InitDimMiddleText(ETexts, 0);
            var xoffset = int.Parse(EBan.Current.BHC_GaiJ);
            this._MidLine = new Line(
               Tools.ToPoint3d(toLine.StartPoint.Add(toLine.Direction * xoffset)),
               Tools.ToPoint3d(toLine.EndPoint.Add(-toLine.Direction * xoffset)));
            this._LeftLable = this._RightLable = EBan.Current.ZZWG_GaiJ;
            SteelShape steelShape = new SteelShape(this._MidLine.StartPoint, this._MidLine.EndPoint, false);
            var dfr = a2[0] - a2[a2.Count - 1];
            // Hit span of the start probe less both trims; when the two end spans differ by more
            // than 100, CD is set to a range text, so L1 3000 and L2 3200 give "3000~3200".
            int L1 = (int)(dfr.Length - xoffset * 2);
            dfr = a3[0] - a3[a3.Count - 1];
            int L2 = (int)(dfr.Length - xoffset * 2);
            if (Math.Abs(L1 - L2) > 100)
            {
                steelShape.CD = $"{Math.Min(L1, L2)}~{Math.Max(L1, L2)}";
            }
            steelShape.SetBanJinXData(this, false);
            Tools.AddEntity(tr, steelShape.GetLine(false, -2), AutoDraw.LayerName_GaiJin);
            tr.Commit();
            // The four temporary vectors join the outer hits of the two end probes, drawn after
            // the commit.
            Tools.WorkingEditor.DrawVector(Tools.ToPoint3d(a2[0]), Tools.ToPoint3d(a2[a2.Count - 1]), 6, true);
            Tools.WorkingEditor.DrawVector(Tools.ToPoint3d(a3[0]), Tools.ToPoint3d(a3[a3.Count - 1]), 6, true);
            Tools.WorkingEditor.DrawVector(Tools.ToPoint3d(a2[0]), Tools.ToPoint3d(a3[0]), 6, true);
            Tools.WorkingEditor.DrawVector(Tools.ToPoint3d(a2[a2.Count - 1]), Tools.ToPoint3d(a3[a3.Count - 1]), 6, true);
            return true;
        }

        /// <summary>
        /// 根据板边框设置盖筋两端的外轮廓类型
        /// </summary>
        /// <param name="BBKpls"></param>
        /// <param name="BanHous"></param>
        public void SetWG_Type(List<Polyline> BBKpls, List<string> BanHous)
        {
            // The edge list is created here, so the other search methods depend on this call
            // running first.
            zhizuokuangLineS2ds = new List<LineSegment2d>();
            for (int i = 0; i < BBKpls.Count; i++)
            {
                // The consumed-index check sits outside the end loop, so one polyline can still
                // supply both ends.
                if (!indexBBKPolylines.Contains(i))
                {
                    for (int k = 0; k < 2; k++)
                    {
                        Point2d ptEnd = k == 0 ? toLine.StartPoint : toLine.EndPoint;
                        var minC3d = BBKpls[i].Bounds.Value.MinPoint;
                        var maxC3d = BBKpls[i].Bounds.Value.MaxPoint;
                        // An end counts only when it lies strictly inside the polyline's bounding
                        // box.
                        if (ptEnd.X > minC3d.X && ptEnd.X < maxC3d.X && ptEnd.Y > minC3d.Y && ptEnd.Y < maxC3d.Y)
                        {
                            int vi8 = BBKpls[i].NumberOfVertices;
                            for (int j = 0; j < vi8; j++)
                            {
                                // The edge after the last vertex wraps back to vertex 0, so the
                                // closing edge is also tested.
                                var lineS2d1 = new LineSegment2d(Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j)), Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j >= vi8 - 1 ? 0 : j + 1)));
                                if (!toLine.IsParallelTo(lineS2d1, new Tolerance(0.1, 0)))
                                {
                                    var pt12 = toLine.IntersectWith(lineS2d1);
                                    if (pt12 != null)
                                    {
                                        // A diagonal edge (over 100 in both X and Y) is not
                                        // recorded when PointInPolygon returns below 1; the edge
                                        // scan for that end stops without a junction.
                                        if (Math.Abs(lineS2d1.StartPoint.X - lineS2d1.EndPoint.X) > 100
                                            && Math.Abs(lineS2d1.StartPoint.Y - lineS2d1.EndPoint.Y) > 100
                                            && Tools.PointInPolygon(ptEnd, BBKpls[i], null) < 1)
                                        {
                                            break;
                                        }
                                        // Records the polyline index, the hit, the edge and, from
                                        // BanHous at the same index, the label for that end.
                                        indexBBKPolylines.Add(i);
                                        junctions.Add(pt12[0]);
                                        zhizuokuangLineS2ds.Add(lineS2d1);
                                        if (k == 0)
                                        {
                                            _LeftLable = BanHous[i];
                                        }
                                        else
                                        {
                                            _RightLable = BanHous[i];
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Once both labels are filled, no further polylines are scanned.
                    if (_LeftLable.Length > 0 && _RightLable.Length > 0)
                    {
                        break;
                    }
                }
            }
            if (_LeftLable.Length > 0 && _RightLable.Length > 0)
            {
                RCapValue = 2;
            }
            else if (_LeftLable.Length > 0 || _RightLable.Length > 0)
            {
                // Only one end was found, so its frame edge becomes the reference edge; RCapValue
                // is 1 for a start-only label and 3 for an end-only label.
                mindLine2d = zhizuokuangLineS2ds[0];
                RCapValue = _RightLable.Length == 0 ? 1 : 3;
            }
            // Ends without a frame label fall back to the ZZWG_GaiJ setting; when neither was
            // found, RCapValue keeps its earlier value.
            if (_LeftLable.Length == 0)
            {
                _LeftLable = EBan.Current.ZZWG_GaiJ;
            }
            if (_RightLable.Length == 0)
            {
                _RightLable = EBan.Current.ZZWG_GaiJ;
            }
        }

        /// <summary>
        /// 设置支座交点和板边范围
        /// </summary>
        /// <param name="BBKpls"></param>
        /// <param name="GJLineS2ds"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool SetPointZZ_BJFW(List<Polyline> BBKpls, List<LineSegment2d> GJLineS2ds, int id)
        {
            if (RCapValue == 2)
            {
                // When the first two junctions are more than 1001 apart, frame edges across the
                // middle are also gathered, up to 6 hits.
                if ((junctions[0] - junctions[1]).Length > 1001)
                {
                    SetMainSegmentAndZzTypes(BBKpls, 6);
                }
                AutoAdcorrectionMainCount();
            }
            else if (RCapValue == 1 || RCapValue == 3)
            {
                // Runs before the middle search, so it uses the reference edge chosen in
                // SetWG_Type.
                bool isKY = SetKYData(GJLineS2ds, id);
                // Distance from the found junction to the open end: the start when RCapValue is 3,
                // the end when it is 1.
                Vector2d vd = RCapValue != 1 ? junctions[0] - toLine.StartPoint : junctions[0] - toLine.EndPoint;
                if (vd.Length > 801)
                {
                    SetMainSegmentAndZzTypes(BBKpls, 6);
                }
                LineSegment2d lineS2d1;
                if (RCapValue != 1)
                {
                    // Short probe at the open end, running 126 beyond it and 11 inside along
                    // vector_D.
                    lineS2d1 = new LineSegment2d(toLine.StartPoint.Add(-vector_D * 126), toLine.StartPoint.Add(vector_D * 11));
                }
                else
                {
                    lineS2d1 = new LineSegment2d(toLine.EndPoint.Add(-vector_D * 11), toLine.EndPoint.Add(vector_D * 126));
                }
                // No frame edge crosses the probe, so drawn LINE entities near it are tried
                // instead.
                if (GetZzJunctionsAndZzTypes(lineS2d1, BBKpls) == 0)
                {
                    SetOutline(lineS2d1);
                }
                if (isKY && zhizuokuangLineS2ds.Count > 1)
                {
                    AutoAdcorrectionMainCount();
                }
            }
            else if (RCapValue == 0)
            {
                // With no capped end, the reference edge can only come from the middle search, so
                // the method fails without one.
                SetMainSegmentAndZzTypes(BBKpls, 6);
                if (mindLine2d == null)
                {
                    return false;
                }
                var lineStart = new LineSegment2d(toLine.StartPoint.Add(-vector_D * 126), toLine.StartPoint.Add(vector_D * 11));
                var lineEnd = new LineSegment2d(toLine.EndPoint.Add(-vector_D * 11), toLine.EndPoint.Add(vector_D * 126));
                // When the two end probes find fewer than two frame hits together, both ends fall
                // back to drawn lines; hits within 50 of an existing junction are skipped there.
                if (GetZzJunctionsAndZzTypes(lineStart, BBKpls) + GetZzJunctionsAndZzTypes(lineEnd, BBKpls) < 2)
                {
                    SetOutline(lineStart);
                    SetOutline(lineEnd);
                }
                if (SetKYData(GJLineS2ds, id) && zhizuokuangLineS2ds.Count > 1)
                {
                    AutoAdcorrectionMainCount();
                }
            }
            // Every branch must leave at least two junctions and a reference edge for the later
            // length steps.
            if (junctions.Count < 2 || mindLine2d == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置盖筋配筋长度，标注的位置也在这儿，附近有标注文字的设置为不可编辑
        /// </summary>
        public void SetPeiJinChangDu(List<EText> ETexts)
        {
            string jbjText = "";
            List<int[]> bans = new List<int[]>();
            int q = 0;
            // Bounding box of toLine; each text may lie up to 1.8 of its height outside it, so a
            // height of 250 allows 450.
            double dmaxX = Math.Max(toLine.StartPoint.X, toLine.EndPoint.X);
            double dminX = Math.Min(toLine.StartPoint.X, toLine.EndPoint.X);
            double dmaxY = Math.Max(toLine.StartPoint.Y, toLine.EndPoint.Y);
            double dminY = Math.Min(toLine.StartPoint.Y, toLine.EndPoint.Y);

            for (int i = 0; i < ETexts.Count; i++)
            {
                double llaa7 = ETexts[i].Height * 1.8;
                // A text qualifies only if it is unmarked, non-empty, aligned with the bar to
                // within 0.1, and its Item2 against toLine is below the same margin.
                if (ETexts[i].Midpoint.X > dminX - llaa7
                    && ETexts[i].Midpoint.X < dmaxX + llaa7
                     && ETexts[i].Midpoint.Y > dminY - llaa7
                     && ETexts[i].Midpoint.Y < dmaxY + llaa7
                    && !ETexts[i].Mark && ETexts[i].Text.Length > 0
                    && Math.Abs(angle_Degree - ETexts[i].Rotation) < 0.1
                    && Tools.GetPerpendicularFoot(Tools.ToPoint2d(ETexts[i].Midpoint), toLine.StartPoint, toLine.EndPoint, llaa7).Item2 < llaa7)
                {
                    // A pure-digit text is stored with its distance from toLine.StartPoint; any
                    // other text becomes the spec, and the last such text wins.
                    if (Regex.IsMatch(ETexts[i].Text, @"^[0-9]+$"))
                    {
                        bans.Add(new int[2] { int.Parse(ETexts[i].Text), (int)(toLine.StartPoint - Tools.ToPoint2d(ETexts[i].Midpoint)).Length });
                    }
                    else
                    {
                        jbjText = ETexts[i].Text;
                    }
                    // Marking keeps later bars from reusing this text; the loop stops after the
                    // third match.
                    ETexts[i].Mark = true;
                    q++;
                    if (q > 2)
                    {
                        break;
                    }
                }
            }
            if (bans.Count > 1)
            {
                bool ag = false;
                // Puts the number nearer the start into bancd1; [900 at 2000] and [1200 at 300]
                // give bancd1 1200 and bancd2 900.
                if (bans[0][0] != bans[1][0] && bans[0][1] > bans[1][1])
                {
                    ag = true;
                }
                bancd1 = bans[ag ? 1 : 0][0];
                bancd2 = bans[ag ? 0 : 1][0];
            }
            else if (bans.Count == 1)
            {
                bancd1 = bans[0][0];
            }
            // The spec resolves in this order: the default when no text was found,
            // Tools.FindByZhiliang for a 桁-plus-letters prefix, otherwise a table lookup.
            if (jbjText.Length == 0)
            {
                jbjText = EBan.Current.JBZJ_PB;
            }
            else if (Regex.IsMatch(jbjText, @"^桁[A-Za-z]+"))
            {
                jbjText = Tools.FindByZhiliang(jbjText);
            }
            else
            {
                if (jbjText.Length > 0 && Control.Ban.Isckecked)
                {
                    string dataRow = null;
                    EBan.Current.BanTableData.TryGetValue(jbjText, out dataRow);
                    if (dataRow != null)
                    {
                        // The row is comma-separated after spaces are removed: field 0 is the
                        // spec, and fields 1 and 2 fill only the lengths still at zero; int.Parse
                        // throws on non-numeric fields.
                        dataRow = dataRow.Replace(" ", "");
                        var sphs = dataRow.Split(',');
                        jbjText = sphs[0];
                        if (RCapValue > 0 && sphs.Length > 1)
                        {
                            if (bancd1 == 0)
                            {
                                bancd1 = int.Parse(sphs[1]);
                            }
                            if (sphs.Length > 2 && bancd2 == 0)
                            {
                                bancd2 = int.Parse(sphs[2]);
                            }
                        }
                    }
                }
                // A spec not beginning with A, B, C, D or H is replaced by the default.
                if (!Regex.IsMatch(jbjText, @"^[ABCDH]"))
                {
                    jbjText = EBan.Current.JBZJ_PB;
                }
            }
            gangJinS = new GangJinS(jbjText);
            if (RCapValue > 0)
            {
                // Both ends capped with one length given: on a line over 2500, the length is
                // halved when its text sits in the middle third. On length 3000, a text at 1500
                // turns 1400 into 700.
                if (RCapValue == 2 && bancd1 > 0 && bancd2 == 0)
                {
                    if (toLine.Length > 2500)
                    {
                        double ld = toLine.Length / 3;
                        if (bans.Count > 0 && bans[0][1] > ld && bans[0][1] < ld + ld)
                        {
                            bancd1 = bancd1 / 2;
                        }
                    }
                    else
                    {
                        // On shorter lines, the length is halved when it exceeds 0.67 of the line
                        // and 990; on length 2000, 1500 becomes 750 by integer division.
                        if (bancd1 > toLine.Length * 0.67 && bancd1 > 990)
                        {
                            bancd1 = bancd1 / 2;
                        }
                    }
                }
                if (bancd1 == 0)
                {
                    bancd1 = EBan.Current.BHC_DeFaultCD;
                }
                // A missing end length mirrors the start length.
                if (bancd2 == 0)
                {
                    bancd2 = bancd1;
                }
            }
            // Depends on gangJinS, so it must stay after the spec is resolved.
            QiBuH = Tools.QiBuJu(EBan.Current.QBJ_PB, gangJinS.jj1);
            return;
        }

        /// <summary>
        /// 得到长度，以长度为大名
        /// </summary>
        public void SetSteelLength()
        {
            // The count is taken before sorting; the sort does not change it, and lzi - 1 is the
            // last point.
            var lzi = junctions.Count;
            if (!Tools.IsX(toLine))
            {
                junctions.Sort((a, b) => a.Y.CompareTo(b.Y));
            }
            else
            {
                junctions.Sort((a, b) => a.X.CompareTo(b.X));
            }
            _MidLine = new Line(Tools.ToPoint3d(junctions[0]), Tools.ToPoint3d(junctions[lzi - 1]));
            int xoffset = int.Parse(EBan.Current.BHC_GaiJ);
            double first = _MidLine.Length;
            double second = _MidLine.Length;
            // With more than two junctions, first and second are the end gaps; otherwise both
            // equal the whole span.
            if (junctions.Count > 2)
            {
                first = (junctions[0] - junctions[1]).Length;
                second = (junctions[lzi - 2] - junctions[lzi - 1]).Length;
            }
            double dfva = 0;
            var dfva2 = dfva;
            // When the setting for that case says 标注到支座中, each end extension is reduced by half of
            // its end gap.
            if (((RCapValue == 2 || junctions.Count > 2) && EBan.Current.ZBGZ_GaiJ == CADDraw.Attributes.ZBGZ_GJ.标注到支座中) || (RCapValue != 2 && EBan.Current.BBGZ_GaiJ == CADDraw.Attributes.BBGZ_GJ.标注到支座中))
            {
                dfva = first / 2d;
                dfva2 = second / 2d;
            }
            if (junctions.Count == 2)
            {
                // With exactly two junctions and one capped end, the inner conditions pick first -
                // xoffset, so the reduction is the span less the trim.
                if (RCapValue == 1 || RCapValue == 3)
                {
                    if (EBan.Current.BBGZ_GaiJ == CADDraw.Attributes.BBGZ_GJ.标注到支座中)
                    {
                        dfva = junctions.Count > 2 ? first / 2d : first - xoffset;
                        dfva2 = junctions.Count > 2 ? second / 2d : second - xoffset;
                    }
                }
            }

            if (RCapValue == 1 || RCapValue == 2)
            {
                // The start moves against vector_D by bancd1 - dfva; bancd1 1000 and dfva 200 move
                // it 800.
                _MidLine.StartPoint -= Tools.ToVector3d(vector_D) * (bancd1 - dfva);
            }
            if (RCapValue == 3 || RCapValue == 2)
            {
                _MidLine.EndPoint += Tools.ToVector3d(vector_D) * (bancd2 - dfva2);
            }
            // Uncapped ends are pulled in by the trim instead: the end for codes 0 and 1, the
            // start for codes 0 and 3.
            if (RCapValue < 2)
            {
                _MidLine.EndPoint -= Tools.ToVector3d(vector_D) * xoffset;
            }
            if (RCapValue == 0 || RCapValue == 3)
            {
                _MidLine.StartPoint += Tools.ToVector3d(vector_D) * xoffset;
            }
        }

        /// <summary>
        /// 求线段与板边框的交点，返回相交的条数
        /// </summary>
        /// <param name="lineS2d"></param>
        /// <param name="BBKpls"></param>
        /// <returns></returns>
        private int GetZzJunctionsAndZzTypes(LineSegment2d lineS2d, List<Polyline> BBKpls)
        {
            int num2 = 0;
            // Number of ends to test: one for a single capped bar, two otherwise; point2ds[0] is
            // the start for codes 0 and 3, else the end.
            int startIndex = RCapValue != 0 ? 1 : 2;
            Point2d[] point2ds = new Point2d[] { RCapValue == 0 || RCapValue == 3 ? toLine.StartPoint : toLine.EndPoint, toLine.EndPoint };
            for (int jj = 0; jj < startIndex; jj++)
            {
                for (int i = 0; i < BBKpls.Count; i++)
                {
                    if (!indexBBKPolylines.Contains(i))
                    {
                        // maxC3d holds the box minimum and minC3d the maximum, so the test below
                        // checks strict containment.
                        var maxC3d = BBKpls[i].Bounds.Value.MinPoint;
                        var minC3d = BBKpls[i].Bounds.Value.MaxPoint;
                        if ((point2ds[jj].X > maxC3d.X && point2ds[jj].X < minC3d.X) && (point2ds[jj].Y > maxC3d.Y && point2ds[jj].Y < minC3d.Y))
                        {
                            int vi8 = BBKpls[i].NumberOfVertices;
                            for (int j = 0; j < vi8; j++)
                            {
                                var lineS2d1 = new LineSegment2d(Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j)), Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j >= vi8 - 1 ? 0 : j + 1)));
                                // The probe, not toLine, is intersected with each edge; the first
                                // crossing edge of a polyline is recorded and ends the edge scan.
                                if (!lineS2d.IsParallelTo(lineS2d1, new Tolerance(0.1, 10)))
                                {
                                    var pt12 = lineS2d.IntersectWith(lineS2d1);
                                    if (pt12 != null)
                                    {
                                        junctions.Add(pt12[0]);
                                        zhizuokuangLineS2ds.Add(lineS2d1);
                                        indexBBKPolylines.Add(i);
                                        num2++;
                                        break;
                                    }
                                }
                            }
                        }
                        // The polyline loop stops as soon as any hit has been counted.
                        if (num2 > 0)
                        {
                            break;
                        }
                    }
                }
            }
            return num2;
        }

        /// <summary>
        /// Gathers frame edges crossing toLine from polylines whose X or Y range contains its
        /// midpoint, and stops after num hits.
        /// </summary>
        private void SetMainSegmentAndZzTypes(List<Polyline> BBKpls, int num)
        {
            int mark = 0;
            Point2d ptmid = toLine.MidPoint;

            for (int i = 0; i < BBKpls.Count; i++)
            {
                if (!indexBBKPolylines.Contains(i))
                {
                    var maxC3d = BBKpls[i].Bounds.Value.MinPoint;
                    var minC3d = BBKpls[i].Bounds.Value.MaxPoint;
                    // The midpoint only has to fall within the X range or the Y range, not both.
                    if ((ptmid.X > maxC3d.X && ptmid.X < minC3d.X) || (ptmid.Y > maxC3d.Y && ptmid.Y < minC3d.Y))
                    {
                        int vi8 = BBKpls[i].NumberOfVertices;
                        for (int j = 0; j < vi8; j++)
                        {
                            var lineS2d1 = new LineSegment2d(Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j)), Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j >= vi8 - 1 ? 0 : j + 1)));
                            if (!toLine.IsParallelTo(lineS2d1, new Tolerance(0.1, 10)))
                            {
                                var pt12 = toLine.IntersectWith(lineS2d1);
                                if (pt12 != null)
                                {
                                    // Each crossing edge of the polyline is recorded, and the
                                    // first one becomes the reference edge if none is set yet.
                                    junctions.Add(pt12[0]);
                                    zhizuokuangLineS2ds.Add(lineS2d1);
                                    indexBBKPolylines.Add(i);
                                    if (mindLine2d == null)
                                    {
                                        mindLine2d = new LineSegment2d(lineS2d1.StartPoint, lineS2d1.EndPoint);
                                    }
                                    mark++;
                                }
                            }
                        }
                    }
                    // The limit is checked after each whole polyline, so the count can go past
                    // num.
                    if (mark >= num)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 设置为外轮廓线
        /// </summary>
        /// <param name="lineS2d1"></param>
        private void SetOutline(LineSegment2d lineS2d1)
        {
            // Searches drawn LINE entities in a window 1000 along the bar and 8000 across it,
            // centred on the probe midpoint.
            Point2d pta1 = lineS2d1.MidPoint;
            var vd = vector_D.RotateBy(-Math.PI / 2);
            var maxyindex = pta1 + vector_D * 1000;
            var corner1 = maxyindex + vd * 8000;
            var minSegyindex = pta1 - vector_D * 1000;
            var corner2 = minSegyindex - vd * 8000;
            var pLdRS2dResult = Tools.WorkingEditor.SelectCrossingWindow(Tools.ToPoint3d(corner1), Tools.ToPoint3d(corner2), new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "LINE") }));
            if (pLdRS2dResult.Value != null && pLdRS2dResult.Value.Count > 0)
            {
                // Objects are opened for read only, and the transaction is disposed without a
                // commit.
                using (Transaction transaction = Tools.WorkingTransaction())
                {
                    List<Point2d> points = new List<Point2d>();
                    List<LineSegment2d> lineSegments = new List<LineSegment2d>();
                    foreach (SelectedObject selectedObject in pLdRS2dResult.Value)
                    {
                        Entity entity = transaction.GetObject(selectedObject.ObjectId, OpenMode.ForRead) as Line;
                        // Lines of 301 or less are ignored.
                        if (entity != null && (entity as Line).Length > 301)
                        {
                            LineSegment2d lineS2d2 = new LineSegment2d(Tools.ToPoint2d((entity as Line).StartPoint), Tools.ToPoint2d((entity as Line).EndPoint));
                            if (!lineS2d1.IsParallelTo(lineS2d2, new Tolerance(0.1, 10)))
                            {
                                // Tolerance takes the vector tolerance first, so this uses zero
                                // vector tolerance and a point tolerance of 126.
                                Point2d[] point2ds = lineS2d1.IntersectWith(lineS2d2, new Tolerance(0, 126));
                                if (point2ds != null)
                                {
                                    bool mark = false;
                                    for (int i = 0; i < junctions.Count; i++)
                                    {
                                        var vd2 = point2ds[0] - junctions[i];
                                        if (vd2.Length < 50)
                                        {
                                            mark = true;
                                        }
                                    }
                                    if (!mark)
                                    {
                                        points.Add(point2ds[0]);
                                        lineSegments.Add(lineS2d2);
                                    }
                                }
                            }
                        }
                    }
                    if (points.Count > 0)
                    {
                        int l2 = 0;
                        // Of the first two hits, the one nearer the probe midpoint is kept.
                        if (points.Count > 1 && (points[0] - pta1).Length > (points[1] - pta1).Length)
                        {
                            l2 = 1;
                        }
                        junctions.Add(points[l2]);
                        zhizuokuangLineS2ds.Add(lineSegments[l2]);
                    }
                }
            }
        }

        /// <summary>
        /// 设置跨越支座的位置信息
        /// </summary>
        /// <param name="GJLineS2ds"></param>
        /// <param name="ijmy"></param>
        /// <returns></returns>
        private bool SetKYData(List<LineSegment2d> GJLineS2ds, int ijmy)
        {
            // True when another segment in the list is parallel to segment ijmy, starts within
            // 8000 in X, and crosses the reference edge.
            for (int i = 0; i < GJLineS2ds.Count; i++)
            {
                if (i != ijmy && GJLineS2ds[ijmy].IsParallelTo(GJLineS2ds[i], new Tolerance(0.1, 10)))
                {
                    if (Math.Abs(GJLineS2ds[ijmy].StartPoint.X - GJLineS2ds[i].StartPoint.X) < 8000 &&
                        mindLine2d.IntersectWith(GJLineS2ds[i]) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 修正盖筋的标注量
        /// </summary>
        private void AutoAdcorrectionMainCount()
        {
            // The default comparison edge is the second one recorded.
            LineSegment2d lineS2d1 = zhizuokuangLineS2ds[1];
            if (RCapValue == 2 || RCapValue == 0 || zhizuokuangLineS2ds.Count > 3)
            {
                // With both or no ends capped, or more than three edges, the edges are ordered by
                // length.
                zhizuokuangLineS2ds.Sort((a, b) => a.Length.CompareTo(b.Length));
                if (RCapValue == 2 || RCapValue == 0)
                {
                    // The shortest edge becomes the reference edge and is compared with the
                    // longest.
                    mindLine2d = new LineSegment2d(zhizuokuangLineS2ds[0].StartPoint, zhizuokuangLineS2ds[0].EndPoint);
                    lineS2d1 = zhizuokuangLineS2ds[zhizuokuangLineS2ds.Count - 1];

                }
                else
                {
                    // With one end capped, the shortest edge is compared unless it is colinear
                    // with the reference edge, in which case the next is used.
                    if (mindLine2d.IsColinearTo(zhizuokuangLineS2ds[0]))
                    {
                        lineS2d1 = zhizuokuangLineS2ds[1];
                    }
                    else
                    {
                        lineS2d1 = zhizuokuangLineS2ds[0];
                    }
                }
            }
            int i = 0;
            int j = 0;
            // When the directions differ by more than 0.3 rad, the edge is reversed so that its
            // start pairs with the reference edge's start.
            if (Math.Abs(mindLine2d.Direction.Angle - lineS2d1.Direction.Angle) > 0.3)
            {
                lineS2d1 = new LineSegment2d(lineS2d1.EndPoint, lineS2d1.StartPoint);
            }
            // Each end of the edge is projected onto the reference edge, and a foot more than 401
            // from the matching end replaces that end; with the reference edge from (0,0) to
            // (3000,0) and a start foot at (600,0), the start becomes (600,0).
            var tuple = Tools.GetPerpendicularFoot(lineS2d1.StartPoint, mindLine2d.StartPoint, mindLine2d.EndPoint, 200);
            if (tuple.Item2 < 10000)
            {
                var ccf = tuple.Item1 - mindLine2d.StartPoint;
                if (ccf.Length > 400 + 1)
                {
                    i = 1;
                }
            }
            var tuple1 = Tools.GetPerpendicularFoot(lineS2d1.EndPoint, mindLine2d.StartPoint, mindLine2d.EndPoint, 200);
            if (tuple1.Item2 < 10000)
            {
                var endOffset = tuple1.Item1 - mindLine2d.EndPoint;
                if (endOffset.Length > 400 + 1)
                {
                    j = 1;
                }
            }

            if (i + j > 0)
            {
                mindLine2d = new LineSegment2d(i == 1 ? tuple.Item1 : mindLine2d.StartPoint, j == 1 ? tuple1.Item1 : mindLine2d.EndPoint);
            }
        }
    }
}
