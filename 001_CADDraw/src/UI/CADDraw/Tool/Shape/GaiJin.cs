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
    public class GaiJin : BanJin
    {

        internal Vector2d vector_D;
        internal List<Point2d> junctions = new List<Point2d>();//相交的点
        internal int bancd1;
        internal int bancd2;
        internal double angle_Degree;

        private List<int> indexBBKPolylines = new List<int>();

        private List<LineSegment2d> zhizuokuangLineS2ds;

        public GaiJin(LineSegment2d LineS2dGJ)
        {
            steelTypeId = 14;
            norCD = int.Parse(EBan.Current.BHC_GaiJ);
            if(EBan.Current.QZ_GaiJ > 0)
            {
                jjNumber = EBan.Current.QZ_GaiJ;
            }
            if (LineS2dGJ != null)
            {
                borderCurves2d = LineS2dGJ;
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
            if (borderCurves2d == null)
            {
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
                    var intpts = borderCurves2d.IntersectWith(ZZLine[i], new Tolerance(0.01, 351));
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
            if (junctions.Count < 2)
            {
                return false;
            }
            if (Tools.IsX(ZZLine[0]))
            {
                junctions.Sort((a, b) => a.Y.CompareTo(b.Y));
            }
            else
            {
                junctions.Sort((a, b) => a.X.CompareTo(b.X));
            }
            for (int i = 1; i < junctions.Count; i++)
            {
                var llaa7 = junctions[i - 1] - junctions[i];
                if (llaa7.Length < 50)
                {
                    junctions.RemoveAt(i);
                }
            }
            int leftmark = 0;
            int rightmark = 0;
            var midjot = junctions.Count - 1;
            //圈支座的，未设置盖筋方向的，不判断盖筋方向
            if (borderCurves2d != null)
            {
                var jt = (junctions[0] - junctions[midjot]).Length + 50;
                var jt2 = (junctions[0] - borderCurves2d.StartPoint).Length;
                jt2 += (borderCurves2d.StartPoint - junctions[midjot]).Length;
                if (jt2 > jt)
                {
                    leftmark = 1;
                }
                jt2 = (borderCurves2d.EndPoint - junctions[midjot]).Length;
                jt2 += (junctions[0] - borderCurves2d.EndPoint).Length;
                if (jt2 > jt)
                {
                    rightmark = 1;
                }
                HaveDim = leftmark + rightmark;
                if (HaveDim == 1 && rightmark == 1)
                {
                    HaveDim = 3;
                }
            }
            else
            {
                borderCurves2d = new LineSegment2d(junctions[0], junctions[midjot]);
                vector_D = borderCurves2d.Direction;
            }
            string caozuoType = EBan.Current.BZWG_GaiJ;
            if (Regex.IsMatch(caozuoType, @"^[\d.]+\s*[+\-*/]\s*[\d.]+$"))
            {
                caozuoType = Tools.CalcByJs(Regex.Replace(caozuoType, @"^[\d.]+", EBan.Current.BH_DJ.ToString())).ToString();
            }
            zzType1 = leftmark == 1 ? caozuoType : EBan.Current.ZZWG_GaiJ;
            zzType2 = rightmark == 1 ? caozuoType : EBan.Current.ZZWG_GaiJ;
            return true;
        }

        /// <summary>
        /// 两个盖筋构成槽钢型盖筋
        /// </summary>
        /// <returns></returns>
        public bool TwoGJ(Transaction tr, List<LineSegment2d> ZZLine1, List<LineSegment2d> ZZLine2, List<EText> ETexts)
        {
            GaiJin gaiJin1 = new GaiJin(null);
            if (!SetPairType(gaiJin1, ZZLine1, ZZLine2[0]) || !gaiJin1.SetPairType(this, ZZLine2, ZZLine1[0]))
            {
                return false;
            }
            SetPeiJinByTexts(ETexts, 0);
            gaiJin1.SetPeiJinByTexts(ETexts, 1);
            Point2d point_T;
            if (mainSegment.Length <= 1400)
            {
                point_T = mainSegment.MidPoint;
            }
            else
            {
                var point = mainSegment.StartPoint;
                point_T = point.Add(mainSegment.Direction * (mainSegment.Length / 2 + 700));
            }
            var tuple = Tools.GetPerpendicularFoot(point_T, borderCurves2d.StartPoint, borderCurves2d.EndPoint, 200);
            borderCurves2d.TransformBy(Matrix2d.Displacement(point_T - tuple.Item1));
            if (gaiJin1.mainSegment.Length <= 1400)
            {
                point_T = gaiJin1.mainSegment.MidPoint;
            }
            else
            {
                var point = gaiJin1.mainSegment.StartPoint;
                point_T = point.Add(gaiJin1.mainSegment.Direction * (gaiJin1.mainSegment.Length / 2 + 700));
            }
            var tuple1 = Tools.GetPerpendicularFoot(point_T, gaiJin1.borderCurves2d.StartPoint, gaiJin1.borderCurves2d.EndPoint, 200);
            gaiJin1.borderCurves2d.TransformBy(Matrix2d.Displacement(point_T - tuple1.Item1));
            var xoffset = int.Parse(EBan.Current.BHC_GaiJ);
            this.entityGaiJ = new Line(
               Tools.ToPoint3d(borderCurves2d.StartPoint.Add(borderCurves2d.Direction * xoffset)),
               Tools.ToPoint3d(borderCurves2d.EndPoint.Add(-borderCurves2d.Direction * xoffset)));
            gaiJin1.entityGaiJ = new Line(
                Tools.ToPoint3d(gaiJin1.borderCurves2d.StartPoint.Add(gaiJin1.borderCurves2d.Direction * xoffset)),
                Tools.ToPoint3d(gaiJin1.borderCurves2d.EndPoint.Add(-gaiJin1.borderCurves2d.Direction * xoffset)));
            this.zzType1 = this.zzType2 = gaiJin1.zzType1 = gaiJin1.zzType2 = EBan.Current.ZZWG_GaiJ;
            if (breakPoints.Count > 4 && breakPoints.Count % 2 == 0)
            {
                int qi = 0;
                for (int i = 1; i < breakPoints.Count - 1; i += 2)
                {
                    qi += Tools.GetQuantity((breakPoints[i] - breakPoints[i + 1]).Length, gangJin.jj1, pg);
                }
                gaiJin1.extraCount = qi - Tools.GetQuantity(gaiJin1.mainSegment.Length, gangJin.jj1, pg);
            }
            if (gaiJin1.breakPoints.Count > 4 && gaiJin1.breakPoints.Count % 2 == 0)
            {
                int qi = 0;
                for (int i = 1; i < gaiJin1.breakPoints.Count - 1; i += 2)
                {
                    qi += Tools.GetQuantity((gaiJin1.breakPoints[i] - gaiJin1.breakPoints[i + 1]).Length, gaiJin1.gangJin.jj1, gaiJin1.pg);
                }
                this.extraCount = qi - Tools.GetQuantity(mainSegment.Length, gaiJin1.gangJin.jj1, gaiJin1.pg);

            }
            SteelShape steelShape = new SteelShape(this.entityGaiJ.StartPoint, this.entityGaiJ.EndPoint, false);
            steelShape.SetSteelData(this, false);
            Tools.AddEntity(tr, steelShape.GetLine(false, -2), AutoDraw.LayerName_GaiJin);
            SteelShape steelShape1 = new SteelShape(gaiJin1.entityGaiJ.StartPoint, gaiJin1.entityGaiJ.EndPoint, false);
            steelShape1.SetSteelData(gaiJin1, false);
            Tools.AddEntity(tr, steelShape1.GetLine(false, -2), AutoDraw.LayerName_GaiJin);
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
            Vector2d vd = mainSegment.Direction;
            Vector2d vd2 = vd.RotateBy(-Math.PI / 2);
            var LinC = new LineSegment2d(mainSegment.MidPoint - vd2 * 20000, mainSegment.MidPoint + vd2 * 20000);
            var PT1 = mainSegment.StartPoint + vd * pg;
            var lineStart = new LineSegment2d(PT1 - vd2 * 20000, PT1 + vd2 * 20000);
            var PT2 = mainSegment.EndPoint - vd * pg;
            var lineEnd = new LineSegment2d(PT2 - vd2 * 20000, PT2 + vd2 * 20000);
            var a1 = GetJunction(ZZLine, LinC, 0, true);
            var a2 = GetJunction(ZZLine, lineStart, 0, true);
            var a3 = GetJunction(ZZLine, lineEnd, 0, true);
            if (a1.Count < 2)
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
            borderCurves2d = new LineSegment2d(a1[0], a1[a1.Count - 1]);
            SetPeiJinByTexts(ETexts, 0);
            var xoffset = int.Parse(EBan.Current.BHC_GaiJ);
            this.entityGaiJ = new Line(
               Tools.ToPoint3d(borderCurves2d.StartPoint.Add(borderCurves2d.Direction * xoffset)),
               Tools.ToPoint3d(borderCurves2d.EndPoint.Add(-borderCurves2d.Direction * xoffset)));
            this.zzType1 = this.zzType2 = EBan.Current.ZZWG_GaiJ;
            SteelShape steelShape = new SteelShape(this.entityGaiJ.StartPoint, this.entityGaiJ.EndPoint, false);
            var dfr = a2[0] - a2[a2.Count - 1];
            int L1 = (int)(dfr.Length - xoffset * 2);
            dfr = a3[0] - a3[a3.Count - 1];
            int L2 = (int)(dfr.Length - xoffset * 2);
            if (Math.Abs(L1 - L2) > 100)
            {
                steelShape.CD = $"{Math.Min(L1, L2)}~{Math.Max(L1, L2)}";
            }
            steelShape.SetSteelData(this, false);
            Tools.AddEntity(tr, steelShape.GetLine(false, -2), AutoDraw.LayerName_GaiJin);
            tr.Commit();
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
            zhizuokuangLineS2ds = new List<LineSegment2d>();
            for (int i = 0; i < BBKpls.Count; i++)
            {
                if (!indexBBKPolylines.Contains(i))
                {
                    for (int k = 0; k < 2; k++)
                    {
                        Point2d ptEnd = k == 0 ? borderCurves2d.StartPoint : borderCurves2d.EndPoint;
                        var minC3d = BBKpls[i].Bounds.Value.MinPoint;
                        var maxC3d = BBKpls[i].Bounds.Value.MaxPoint;
                        if (ptEnd.X > minC3d.X && ptEnd.X < maxC3d.X && ptEnd.Y > minC3d.Y && ptEnd.Y < maxC3d.Y)
                        {
                            int vi8 = BBKpls[i].NumberOfVertices;
                            for (int j = 0; j < vi8; j++)
                            {
                                var lineS2d1 = new LineSegment2d(Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j)), Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j >= vi8 - 1 ? 0 : j + 1)));
                                if (!borderCurves2d.IsParallelTo(lineS2d1, new Tolerance(0.1, 0)))
                                {
                                    var pt12 = borderCurves2d.IntersectWith(lineS2d1);
                                    if (pt12 != null)
                                    {
                                        if (Math.Abs(lineS2d1.StartPoint.X - lineS2d1.EndPoint.X) > 100
                                            && Math.Abs(lineS2d1.StartPoint.Y - lineS2d1.EndPoint.Y) > 100
                                            && Tools.PointInPolygon(ptEnd, BBKpls[i], null) < 1)
                                        {
                                            break;
                                        }
                                        indexBBKPolylines.Add(i);
                                        junctions.Add(pt12[0]);
                                        zhizuokuangLineS2ds.Add(lineS2d1);
                                        if (k == 0)
                                        {
                                            zzType1 = BanHous[i];
                                        }
                                        else
                                        {
                                            zzType2 = BanHous[i];
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (zzType1.Length > 0 && zzType2.Length > 0)
                    {
                        break;
                    }
                }
            }
            if (zzType1.Length > 0 && zzType2.Length > 0)
            {
                HaveDim = 2;
            }
            else if (zzType1.Length > 0 || zzType2.Length > 0)
            {
                mainSegment = zhizuokuangLineS2ds[0];
                HaveDim = zzType2.Length == 0 ? 1 : 3;
            }
            if (zzType1.Length == 0)
            {
                zzType1 = EBan.Current.ZZWG_GaiJ;
            }
            if (zzType2.Length == 0)
            {
                zzType2 = EBan.Current.ZZWG_GaiJ;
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
            if (HaveDim == 2)
            {
                if ((junctions[0] - junctions[1]).Length > 1001)
                {
                    SetMainSegmentAndZzTypes(BBKpls, 6);
                }
                AutoAdcorrectionMainCount();
            }
            else if (HaveDim == 1 || HaveDim == 3)
            {
                bool isKY = SetKYData(GJLineS2ds, id);
                Vector2d vd = HaveDim != 1 ? junctions[0] - borderCurves2d.StartPoint : junctions[0] - borderCurves2d.EndPoint;
                if (vd.Length > 801)
                {
                    SetMainSegmentAndZzTypes(BBKpls, 6);
                }
                LineSegment2d lineS2d1;
                if (HaveDim != 1)
                {
                    lineS2d1 = new LineSegment2d(borderCurves2d.StartPoint.Add(-vector_D * 126), borderCurves2d.StartPoint.Add(vector_D * 11));
                }
                else
                {
                    lineS2d1 = new LineSegment2d(borderCurves2d.EndPoint.Add(-vector_D * 11), borderCurves2d.EndPoint.Add(vector_D * 126));
                }
                if (GetZzJunctionsAndZzTypes(lineS2d1, BBKpls) == 0)
                {
                    SetOutline(lineS2d1);
                }
                if (isKY && zhizuokuangLineS2ds.Count > 1)
                {
                    AutoAdcorrectionMainCount();
                }
            }
            else if (HaveDim == 0)
            {
                SetMainSegmentAndZzTypes(BBKpls, 6);
                if (mainSegment == null)
                {
                    return false;
                }
                var lineStart = new LineSegment2d(borderCurves2d.StartPoint.Add(-vector_D * 126), borderCurves2d.StartPoint.Add(vector_D * 11));
                var lineEnd = new LineSegment2d(borderCurves2d.EndPoint.Add(-vector_D * 11), borderCurves2d.EndPoint.Add(vector_D * 126));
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
            if (junctions.Count < 2 || mainSegment == null)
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
            double dmaxX = Math.Max(borderCurves2d.StartPoint.X, borderCurves2d.EndPoint.X);
            double dminX = Math.Min(borderCurves2d.StartPoint.X, borderCurves2d.EndPoint.X);
            double dmaxY = Math.Max(borderCurves2d.StartPoint.Y, borderCurves2d.EndPoint.Y);
            double dminY = Math.Min(borderCurves2d.StartPoint.Y, borderCurves2d.EndPoint.Y);

            for (int i = 0; i < ETexts.Count; i++)
            {
                double llaa7 = ETexts[i].Height * 1.8;
                if (ETexts[i].Midpoint.X > dminX - llaa7
                    && ETexts[i].Midpoint.X < dmaxX + llaa7
                     && ETexts[i].Midpoint.Y > dminY - llaa7
                     && ETexts[i].Midpoint.Y < dmaxY + llaa7
                    && !ETexts[i].Mark && ETexts[i].Text.Length > 0
                    && Math.Abs(angle_Degree - ETexts[i].Rotation) < 0.1
                    && Tools.GetPerpendicularFoot(Tools.ToPoint2d(ETexts[i].Midpoint), borderCurves2d.StartPoint, borderCurves2d.EndPoint, llaa7).Item2 < llaa7)
                {
                    if (Regex.IsMatch(ETexts[i].Text, @"^[0-9]+$"))
                    {
                        bans.Add(new int[2] { int.Parse(ETexts[i].Text), (int)(borderCurves2d.StartPoint - Tools.ToPoint2d(ETexts[i].Midpoint)).Length });
                    }
                    else
                    {
                        jbjText = ETexts[i].Text;
                    }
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
                        dataRow = dataRow.Replace(" ", "");
                        var sphs = dataRow.Split(',');
                        jbjText = sphs[0];
                        if (HaveDim > 0 && sphs.Length > 1)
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
                if (!Regex.IsMatch(jbjText, @"^[ABCDH]"))
                {
                    jbjText = EBan.Current.JBZJ_PB;
                }
            }
            gangJin = new GangJinS(jbjText);
            if (HaveDim > 0)
            {
                if (HaveDim == 2 && bancd1 > 0 && bancd2 == 0)
                {
                    if (borderCurves2d.Length > 2500)
                    {
                        double ld = borderCurves2d.Length / 3;
                        if (bans.Count > 0 && bans[0][1] > ld && bans[0][1] < ld + ld)
                        {
                            bancd1 = bancd1 / 2;
                        }
                    }
                    else
                    {
                        if (bancd1 > borderCurves2d.Length * 0.67 && bancd1 > 990)
                        {
                            bancd1 = bancd1 / 2;
                        }
                    }
                }
                if (bancd1 == 0)
                {
                    bancd1 = EBan.Current.BHC_DeFaultCD;
                }
                if (bancd2 == 0)
                {
                    bancd2 = bancd1;
                }
            }
            pg = Tools.QiBuJu(EBan.Current.QBJ_PB, gangJin.jj1);
            return;
        }

        /// <summary>
        /// 得到长度，以长度为大名
        /// </summary>
        public void SetSteelLength()
        {
            var lzi = junctions.Count;
            if (!Tools.IsX(borderCurves2d))
            {
                junctions.Sort((a, b) => a.Y.CompareTo(b.Y));
            }
            else
            {
                junctions.Sort((a, b) => a.X.CompareTo(b.X));
            }
            entityGaiJ = new Line(Tools.ToPoint3d(junctions[0]), Tools.ToPoint3d(junctions[lzi - 1]));
            int xoffset = int.Parse(EBan.Current.BHC_GaiJ);
            double first = entityGaiJ.Length;
            double second = entityGaiJ.Length;
            if (junctions.Count > 2)
            {
                first = (junctions[0] - junctions[1]).Length;
                second = (junctions[lzi - 2] - junctions[lzi - 1]).Length;
            }
            double dfva = 0;
            var dfva2 = dfva;
            if (((HaveDim == 2 || junctions.Count > 2) && (int)EBan.Current.ZBGZ_GaiJ == 0) || (HaveDim != 2 && EBan.Current.BBGZ_GaiJ == CADDraw.Attributes.BBGZ_GJ.标注到支座中))
            {
                dfva = first / 2d;
                dfva2 = second / 2d;
            }
            if (junctions.Count == 2)
            {
                if (HaveDim == 1 || HaveDim == 3)
                {
                    if ((int)EBan.Current.BBGZ_GaiJ == 0)
                    {
                        dfva = junctions.Count > 2 ? first / 2d : first - xoffset;
                        dfva2 = junctions.Count > 2 ? second / 2d : second - xoffset;
                    }
                }
            }

            if (HaveDim == 1 || HaveDim == 2)
            {
                entityGaiJ.StartPoint -= Tools.ToVector3d(vector_D) * (bancd1 - dfva);
            }
            if (HaveDim == 3 || HaveDim == 2)
            {
                entityGaiJ.EndPoint += Tools.ToVector3d(vector_D) * (bancd2 - dfva2);
            }
            if (HaveDim < 2)
            {
                entityGaiJ.EndPoint -= Tools.ToVector3d(vector_D) * xoffset;
            }
            if (HaveDim == 0 || HaveDim == 3)
            {
                entityGaiJ.StartPoint += Tools.ToVector3d(vector_D) * xoffset;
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
            int startIndex = HaveDim != 0 ? 1 : 2;
            Point2d[] point2ds = new Point2d[] { HaveDim == 0 || HaveDim == 3 ? borderCurves2d.StartPoint : borderCurves2d.EndPoint, borderCurves2d.EndPoint };
            for (int jj = 0; jj < startIndex; jj++)
            {
                for (int i = 0; i < BBKpls.Count; i++)
                {
                    if (!indexBBKPolylines.Contains(i))
                    {
                        var maxC3d = BBKpls[i].Bounds.Value.MinPoint;
                        var minC3d = BBKpls[i].Bounds.Value.MaxPoint;
                        if ((point2ds[jj].X > maxC3d.X && point2ds[jj].X < minC3d.X) && (point2ds[jj].Y > maxC3d.Y && point2ds[jj].Y < minC3d.Y))
                        {
                            int vi8 = BBKpls[i].NumberOfVertices;
                            for (int j = 0; j < vi8; j++)
                            {
                                var lineS2d1 = new LineSegment2d(Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j)), Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j >= vi8 - 1 ? 0 : j + 1)));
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
                        if (num2 > 0)
                        {
                            break;
                        }
                    }
                }
            }
            return num2;
        }

        private void SetMainSegmentAndZzTypes(List<Polyline> BBKpls, int num)
        {
            int mark = 0;
            Point2d ptmid = borderCurves2d.MidPoint;

            for (int i = 0; i < BBKpls.Count; i++)
            {
                if (!indexBBKPolylines.Contains(i))
                {
                    var maxC3d = BBKpls[i].Bounds.Value.MinPoint;
                    var minC3d = BBKpls[i].Bounds.Value.MaxPoint;
                    if ((ptmid.X > maxC3d.X && ptmid.X < minC3d.X) || (ptmid.Y > maxC3d.Y && ptmid.Y < minC3d.Y))
                    {
                        int vi8 = BBKpls[i].NumberOfVertices;
                        for (int j = 0; j < vi8; j++)
                        {
                            var lineS2d1 = new LineSegment2d(Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j)), Tools.ToPoint2d(BBKpls[i].GetPoint3dAt(j >= vi8 - 1 ? 0 : j + 1)));
                            if (!borderCurves2d.IsParallelTo(lineS2d1, new Tolerance(0.1, 10)))
                            {
                                var pt12 = borderCurves2d.IntersectWith(lineS2d1);
                                if (pt12 != null)
                                {
                                    junctions.Add(pt12[0]);
                                    zhizuokuangLineS2ds.Add(lineS2d1);
                                    indexBBKPolylines.Add(i);
                                    if (mainSegment == null)
                                    {
                                        mainSegment = new LineSegment2d(lineS2d1.StartPoint, lineS2d1.EndPoint);
                                    }
                                    mark++;
                                }
                            }
                        }
                    }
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
            Point2d pta1 = lineS2d1.MidPoint;
            var vd = vector_D.RotateBy(-Math.PI / 2);
            var maxyindex = pta1 + vector_D * 1000;
            var corner1 = maxyindex + vd * 8000;
            var minSegyindex = pta1 - vector_D * 1000;
            var corner2 = minSegyindex - vd * 8000;
            var pLdRS2dResult = Tools.WorkingEditor.SelectCrossingWindow(Tools.ToPoint3d(corner1), Tools.ToPoint3d(corner2), new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "LINE") }));
            if (pLdRS2dResult.Value != null && pLdRS2dResult.Value.Count > 0)
            {
                using (Transaction transaction = Tools.WorkingTransaction())
                {
                    List<Point2d> points = new List<Point2d>();
                    List<LineSegment2d> lineSegments = new List<LineSegment2d>();
                    foreach (SelectedObject selectedObject in pLdRS2dResult.Value)
                    {
                        Entity entity = transaction.GetObject(selectedObject.ObjectId, OpenMode.ForRead) as Line;
                        if (entity != null && (entity as Line).Length > 301)
                        {
                            LineSegment2d lineS2d2 = new LineSegment2d(Tools.ToPoint2d((entity as Line).StartPoint), Tools.ToPoint2d((entity as Line).EndPoint));
                            if (!lineS2d1.IsParallelTo(lineS2d2, new Tolerance(0.1, 10)))
                            {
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
            for (int i = 0; i < GJLineS2ds.Count; i++)
            {
                if (i != ijmy && GJLineS2ds[ijmy].IsParallelTo(GJLineS2ds[i], new Tolerance(0.1, 10)))
                {
                    if (Math.Abs(GJLineS2ds[ijmy].StartPoint.X - GJLineS2ds[i].StartPoint.X) < 8000 &&
                        mainSegment.IntersectWith(GJLineS2ds[i]) != null)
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
            LineSegment2d lineS2d1 = zhizuokuangLineS2ds[1];
            if (HaveDim == 2 || HaveDim == 0 || zhizuokuangLineS2ds.Count > 3)
            {
                zhizuokuangLineS2ds.Sort((a, b) => a.Length.CompareTo(b.Length));
                if (HaveDim == 2 || HaveDim == 0)
                {
                    mainSegment = new LineSegment2d(zhizuokuangLineS2ds[0].StartPoint, zhizuokuangLineS2ds[0].EndPoint);
                    lineS2d1 = zhizuokuangLineS2ds[zhizuokuangLineS2ds.Count - 1];

                }
                else
                {
                    if (mainSegment.IsColinearTo(zhizuokuangLineS2ds[0]))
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
            if (Math.Abs(mainSegment.Direction.Angle - lineS2d1.Direction.Angle) > 0.3)
            {
                lineS2d1 = new LineSegment2d(lineS2d1.EndPoint, lineS2d1.StartPoint);
            }
            var tuple = Tools.GetPerpendicularFoot(lineS2d1.StartPoint, mainSegment.StartPoint, mainSegment.EndPoint, 200);
            if (tuple.Item2 < 10000)
            {
                var ccf = tuple.Item1 - mainSegment.StartPoint;
                if (ccf.Length > 400 + 1)
                {
                    i = 1;
                }
            }
            var tuple1 = Tools.GetPerpendicularFoot(lineS2d1.EndPoint, mainSegment.StartPoint, mainSegment.EndPoint, 200);
            if (tuple1.Item2 < 10000)
            {
                var endOffset = tuple1.Item1 - mainSegment.EndPoint;
                if (endOffset.Length > 400 + 1)
                {
                    j = 1;
                }
            }

            if (i + j > 0)
            {
                mainSegment = new LineSegment2d(i == 1 ? tuple.Item1 : mainSegment.StartPoint, j == 1 ? tuple1.Item1 : mainSegment.EndPoint);
            }
        }
    }
}
