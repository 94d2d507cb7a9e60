/*
 * Implements the EJMBLSB command, which builds closed, labelled outline polylines from pairs of
 * parallel lines in a drawing. It reads a few texts from a first selection to get a drawing number
 * (lh), a spacing (L_CLCC), a sheet label (xm) and the CPL, WFH and LEdit flags. If that selection
 * does not already give usable lines, it gathers lines again, either from a dragged fence band or
 * from a second selection. Polylines that carry the marker XData become the hand-drawn frames
 * (xinPoly, xinLine), which trim, cut and split the lines into groups. The lines in each group are
 * then joined, snapped to the frame segments and paired. Each pair becomes a polyline with a label
 * and goes into one transaction, which is committed only at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CADDraw.MoBan;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using CADDraw.Tool;
using CADDraw.DrawRule;
using CADDraw.Attributes;

namespace CADDraw.Control
{
    public partial class MuBanTool : UserControl
    {
        /// <summary>
        /// Command entry point; all work runs inside one transaction, and every early return before
        /// Commit leaves it uncommitted, so disposing it in the finally block discards any changes.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("EJMBLSB")]
        public void EJMBLSB()
        {
            string phs = "选择线段（仅可选择线段）";
            // When CADversion is below 25, the prompt is also passed to Tools.BoBao_; every later
            // prompt in this method follows the same rule.
            if (EMenu.Current.CADversion < 25) { Tools.BoBao_(phs); }
            PromptSelectionOptions ops = new PromptSelectionOptions();
            ops.MessageForAdding = phs;
            PromptSelectionResult Psr = Tools.WorkingEditor.GetSelection(Tools.SelFilter("*LINE"));
            if (Psr.Status != PromptStatus.OK || Psr.Value.Count < 1) { return; }
            string xm = "";
            string lh = "";
            string L_CLCC = "";
            // Stays 1 unless a drawing-number text carries a second number; any value above 1
            // forces lines to be gathered again and text labels to be collected.
            int CPL = 1;
            bool WFH = false;//起始带楼号吗
            // Stays -1 unless a number text sets it to 0; the partition step later raises it only
            // from 0, by 1 or 2.
            int LEdit = -1;//判断用于图号编辑位置0起末1起2末3起中4末迹线
            // Set through CollectBeamLine; it decides whether grouping, sorting and pair ordering
            // work along X (true) or along Y (false).
            bool ZS = false;
            SelectionSet sst = Psr.Value;//选择集                  
            List<MBLine> list = new List<MBLine>();
            List<LineSegment2d> xinLine = new List<LineSegment2d>();
            List<Polyline> xinPoly = new List<Polyline>();
            List<DBText> txl = new List<DBText>();
            // Passed by reference to CollectBeamLine, which may update it; it is not read anywhere
            // else in this method.
            Vector2d nx = new Vector2d();
            LayerTools.CreateLayer("小绿图号", 121);
            LayerTools.CreateLayer("小绿图廓", 121);
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                for (int j = 0; j < sst.Count; j++)//内容分解
                {
                    Entity ent = Trans.GetObject(sst[j].ObjectId, OpenMode.ForWrite) as Entity;
                    DBText txt = ent as DBText;
                    if (txt != null)
                    {
                        // Only the first matching text sets lh. For "12-3)", lh becomes "12-3)",
                        // fh is "-3)" (longer than 2), so CPL = 3 and the closing bracket sets
                        // LEdit to 0. For "图3-2", fh is "-2", so CPL stays 1 and the 图 sets WFH.
                        if (lh.Length == 0 && Regex.IsMatch(txt.TextString, "^(.{1,2}-(|A|B|B1|C))?(没|工|图|详)?(\\d+)[-_](\\d+)(.*)"))
                        {
                            lh = Regex.Match(txt.TextString, "-?(没|工|图|详)?(\\d+)[-_](\\d+)(.*)").Value;
                            string fh = Regex.Match(txt.TextString, "[-_](\\d+)(.*)").Value;
                            if (fh.Length > 2)
                            {
                                CPL = int.Parse(Regex.Match(fh, "(\\d+)").Value);
                                if (Regex.IsMatch(fh, "[）\\)](.*)")) { LEdit = 0; }
                            }
                            else if (lh.Contains("没")) { LEdit = 0; }
                            if (lh.Contains("图") || lh.Contains("详") || lh.Contains("工")) { WFH = true; }
                        }
                        if (L_CLCC.Length == 0 && Regex.IsMatch(txt.TextString, "(乙方：)?.*正线里程.*"))
                        {
                            // Keeps only the chainage-like part: a text containing "正线里程 12+345"
                            // gives "12+345".
                            L_CLCC = Regex.Match(txt.TextString, @"(\d+)\+([0-9]{2})([0-9\.]+)").Value;
                        }
                        if (xm.Length == 0 && Regex.IsMatch(txt.TextString, "(.{1,2}-)?(.*)(至)(.*)页"))
                        {
                            // For "1至5页" the first number found is 1, so xm becomes "第1张".
                            xm = "第" + Regex.Match(txt.TextString, "((?<=页).*(\\d+))?\\d+").Value + "张";
                        }
                        continue;
                    }
                    Line line = ent as Line;
                    if (line != null)
                    {
                        CollectBeamLine(line, list, WFH, ref nx, ref ZS);
                        continue;
                    }
                }
                // The first run of digits is the band half-width. "12+345" gives 12; with no
                // digits at all, int.Parse throws and the transaction is discarded.
                if (L_CLCC.Length == 0) { L_CLCC = MuBan.Current.L_JM; }
                int jianju = int.Parse(Regex.Match(L_CLCC, "(\\d+)").Value);
                // When CPL is 1 and the first selection already gave two or more lines, those
                // lines are kept and regathering is skipped. When CPL is above 1 and exactly two
                // lines were found, they are kept as well.
                if (CPL == 1 && list.Count > 1) { }
                else if (list.Count != 2)
                {
                    if (list.Count > 0) { list = new List<MBLine>(); }
                    if (collectOption == "框选")
                    {
                        string phpwwk = "指定绘制范围的左下角点";
                        if (EMenu.Current.CADversion < 25) { Tools.BoBao_(phpwwk); }
                        PromptPointOptions phopwwk = new PromptPointOptions(phpwwk);
                        phopwwk.AllowNone = true;
                        PromptPointResult phswwk = Tools.WorkingEditor.GetPoint(phopwwk);
                        if (phswwk.Status != PromptStatus.OK) { return; }
                        if (EMenu.Current.CADversion < 25) { Tools.BoBao_("指定绘制范围的右上角点"); }
                        DrawRule.PolyLine_FB_Jig jig_1 = new DrawRule.PolyLine_FB_Jig(phswwk.Value);
                        jig_1.LineWidth = 50;
                        if (Tools.WorkingEditor.Drag(jig_1).Status != PromptStatus.OK) { return; }
                        // zx is the unit direction of the dragged band and yx is its left-hand
                        // normal; both ends are pulled 50 units inward so the fence does not catch
                        // geometry exactly at the picked points.
                        Vector3d nz = jig_1.TemPoint - phswwk.Value;
                        Vector3d zx = nz.GetNormal();
                        Vector3d yx = Tools.RotateLeft90(zx);
                        Point3d p1 = phswwk.Value + zx * 50;
                        Point3d p2 = jig_1.TemPoint - zx * 50;
                        PromptSelectionResult JJX = Tools.WorkingEditor.SelectFence(new Point3dCollection() { p1, p2 }, Tools.SelFilter("*POLYLINE"));
                        if (JJX == null || JJX.Status != PromptStatus.OK || JJX.Value.Count < 1)
                        {
                            if (EMenu.Current.CADversion < 25) { Tools.BoBao_("筛选范围的多段线\n小绿的需含框"); }
                            Tools.WorkingEditor.WriteMessage("\n筛选范围的多段线\n 手绘的需含框");
                            return;
                        }
                        for (int j = 0; j < JJX.Value.Count; j++)
                        {
                            Polyline pl = Trans.GetObject(JJX.Value[j].ObjectId, OpenMode.ForRead) as Polyline;
                            ResultBuffer rb = pl.GetXDataForApplication(AutoDraw.AppName);
                            // Only polylines whose second XData value is 40 count as hand-drawn
                            // frames. A third value below 3 turns WFH on, and every segment is
                            // kept in xinLine for the later end snapping.
                            if (rb != null && (short)rb.AsArray()[1].Value == 40) { xinPoly.Add(pl); if (!WFH && (short)rb.AsArray()[2].Value < 3) { WFH = true; } for (int u = 0; u < pl.NumberOfVertices; u++) { xinLine.Add(pl.GetLineSegment2dAt(u)); } }
                        }
                        Point3dCollection ppn = new Point3dCollection();
                        // Builds a rectangle around the fence line reaching jianju + 10 to each
                        // side. With jianju = 12 the band runs from 22 units to the right of the
                        // line to 22 units to its left.
                        ppn.Add(p1 - yx * (jianju + 10));
                        ppn.Add(p2 - yx * (jianju + 10));
                        ppn.Add(ppn[1] + yx * (jianju * 2 + 20));
                        ppn.Add(ppn[0] + yx * (jianju * 2 + 20));
                        PromptSelectionResult JJX2 = Tools.WorkingEditor.SelectCrossingPolygon(ppn, new SelectionFilter(new TypedValue[] { new TypedValue(0, "LINE,ARC,LWPOLYLINE,POLYLINE") }));
                        if (JJX2 == null || JJX2.Value == null || JJX2.Status != PromptStatus.OK || JJX2.Value.Count < 2)
                        {
                            if (EMenu.Current.CADversion < 25) { Tools.BoBao_("筛选范围的直线\n手绘的需含框\n 含框线"); }
                            Tools.WorkingEditor.WriteMessage("\n筛选范围的直线\n小绿的需含框\n 手绘的需含框2");
                            return;
                        }
                        for (int j = 0; j < JJX2.Value.Count; j++)
                        {
                            var tl = Trans.GetObject(JJX2.Value[j].ObjectId, OpenMode.ForWrite) as Line;
                            if (tl == null) { continue; }
                            Vector2d vx = zx.ToVector2d();
                            Vector2d vl = tl.EndPoint.ToPoint2d() - tl.StartPoint.ToPoint2d();

                            double ang = vx.GetAngleTo(vl.GetNormal());
                            // Keeps only lines within about 0.3 rad of the band direction, in
                            // either sense, because 2.84 is close to π − 0.3.
                            if (ang < 0.3 || ang > 2.84)
                            {
                                CollectBeamLine(tl, list, WFH, ref nx, ref ZS);
                            }
                        }
                        // Texts are searched for only when CPL is above 1, in a wider band that
                        // reaches jianju + 600 to each side.
                        if (CPL > 1)
                        {
                            Point3dCollection p4n = new Point3dCollection();
                            p4n.Add(p1 - yx * (jianju + 600));
                            p4n.Add(p2 - yx * (jianju + 600));
                            p4n.Add(p4n[1] + yx * (jianju * 2 + 1200));
                            p4n.Add(p4n[0] + yx * (jianju * 2 + 1200));
                            PromptSelectionResult Ptr = Tools.WorkingEditor.SelectCrossingPolygon(p4n, new SelectionFilter(new TypedValue[] { new TypedValue(0, "TEXT") }));
                            if (Ptr.Value != null && Ptr.Status == PromptStatus.OK && Ptr.Value.Count > 0)//选择图号
                            {
                                Vector2d vx = zx.ToVector2d(); double ang = vx.Angle;
                                for (int j = 0; j < Ptr.Value.Count; j++)
                                {
                                    var txt = Trans.GetObject(Ptr.Value[j].ObjectId, OpenMode.ForWrite) as DBText;
                                    if (!txt.TextString.Contains("张") && Regex.IsMatch(txt.TextString, "([ACD]\\d)?-?(困|没|工|图|详|构)?(\\d+[-_])?(\\d+)"))
                                    {
                                        // Of the texts that do not contain 张 and match the number
                                        // pattern, only those whose rectified rotation is within
                                        // 0.3 of the band angle are kept, so text written across
                                        // the band is ignored.
                                        if (Math.Abs(Tools.RotationRectify(txt.Rotation) - Tools.RotationRectify(ang)) < 0.3) { txl.Add(txt); }
                                    }
                                }
                            }
                        }
                    }
                    else//下面是选择集获取
                    {
                        string phpwwk = "选择构成钢筋边框图廓线";
                        if (EMenu.Current.CADversion < 25) { Tools.BoBao_(phpwwk); }
                        ops.MessageForAdding = phpwwk;
                        // The manual route collects marker polylines, lines and number texts from
                        // a single selection, using the same tests as the fence route.
                        PromptSelectionResult Psrwwk = Tools.WorkingEditor.GetSelection(Tools.SelFilter("*LINE,ARC,TEXT"));
                        if (Psrwwk.Status != PromptStatus.OK || Psrwwk.Value.Count < 1) { return; }
                        SelectionSet sstwwk = Psrwwk.Value;//选择集
                        for (int j = 0; j < sstwwk.Count; j++)//内容分解
                        {
                            Entity ent = Trans.GetObject(sstwwk[j].ObjectId, OpenMode.ForWrite) as Entity;
                            Polyline pl = ent as Polyline;
                            if (pl != null)
                            {
                                ResultBuffer rb = ent.GetXDataForApplication(AutoDraw.AppName);
                                if (rb != null && (short)rb.AsArray()[1].Value == 40)
                                {
                                    xinPoly.Add(pl);
                                    if (!WFH && (short)rb.AsArray()[2].Value < 3) { WFH = true; }
                                    for (int u = 0; u < pl.NumberOfVertices; u++) { xinLine.Add(pl.GetLineSegment2dAt(u)); }
                                }
                                continue;
                            }
                            Line line = ent as Line;
                            if (line != null)
                            {
                                CollectBeamLine(line, list, WFH, ref nx, ref ZS);
                                continue;
                            }
                            DBText txt = ent as DBText;
                            if (txt != null && Regex.IsMatch(txt.TextString, "([ACD]\\d)?-?(困|没|工|图|详|构)?(\\d+[-_])?(\\d+)"))
                            {
                                txl.Add(txt);
                                continue;
                            }
                        }
                    }
                    // At least two lines are needed to form a pair, so nothing is drawn when fewer
                    // remain.
                    if (list.Count < 2)
                    {
                        string phpwwk = "无法找到图框线\n或钢筋图线过少";
                        if (EMenu.Current.CADversion < 25) { Tools.BoBao_(phpwwk); }
                        Tools.WorkingEditor.WriteMessage(phpwwk);
                        return;
                    }
                    if (xinPoly.Count > 0)
                    {
                        for (int i = 0; i < xinPoly.Count; i++)
                        {
                            Polyline pl = Tools.GetPolyline(xinPoly[i], 30);
                            // Goes backwards so that RemoveAt does not skip an item. A line is
                            // dropped only when its start, middle and end points all lie inside
                            // the polygon that Tools.GetPolyline derives from the frame with 30.
                            for (int j = list.Count - 1; j >= 0; j--)
                            {
                                if (Tools.PointInPolygon(list[j].L.MidPoint, pl) > 0 && Tools.PointInPolygon(list[j].L.StartPoint, pl) > 0 && Tools.PointInPolygon(list[j].L.EndPoint, pl) > 0)
                                { list.RemoveAt(j); }
                            }
                        }
                        // Each line is cut against every frame using the L_LTJL distance, and the
                        // pieces are appended. Because the loop re-reads list.Count, appended
                        // pieces are visited and cut too.
                        for (int i = 0; i < list.Count; i++)
                        {
                            MBLine scx;
                            for (int j = 0; j < xinPoly.Count; j++)
                            {
                                scx = MBLine.LineCut(list[i], xinPoly[j], MuBan.Current.L_LTJL);
                                if (scx != null) { list.Add(scx); }
                            }
                        }
                        if (list.Count < 2)
                        {
                            string phpwwk = "使用手绘特征线后\n找不到有效构图线";
                            if (EMenu.Current.CADversion < 25) { Tools.BoBao_(phpwwk); }
                            Tools.WorkingEditor.WriteMessage(phpwwk);
                            return;
                        }
                    }
                }
                List<List<MBLine>> llpog = new List<List<MBLine>>();
                //以下确定施工总边界的区划
                if (xinPoly.Count > 0 && list.Count > 1)
                {
                    //依据分区的方向对图线进行排序
                    if (ZS) { list.Sort(DrawMB.PXR); } else { list.Sort(DrawMB.PXL); }
                    Vector3d vr = (list[0].L.Direction).ToVector3d();
                    Point3d md = Tools.MidPoint(list[0].L.StartPoint, list[1].L.StartPoint);
                    //形成分区线
                    Line dx = new Line(md - vr * 10000, md + vr * 200000);
                    List<Point2d> cut = new List<Point2d>();
                    for (int j = 0; j < xinPoly.Count; j++)
                    {
                        Point3dCollection p3c = new Point3dCollection();
                        dx.IntersectWith(xinPoly[j], Intersect.OnBothOperands, p3c, new IntPtr(0), new IntPtr(0));
                        if (p3c.Count > 0)
                        {
                            // With fewer than four hits, one cut point is placed midway between
                            // the first and last hit. With four or more, the hits are sorted and
                            // two cut points are placed, one between each outer pair, so a long
                            // frame splits the run at both of its ends.
                            if (p3c.Count < 4)
                            {
                                cut.Add((Tools.MidPoint(p3c[0], p3c[p3c.Count - 1])).ToPoint2d());
                            }
                            else
                            {
                                //分割长图线则截取居中

                                List<Point2d> p3w = new List<Point2d>();
                                for (int w = 0; w < p3c.Count; w++) { p3w.Add(p3c[w].ToPoint2d()); }
                                if (ZS) { p3w.Sort(DrawMark.PXR); }
                                else { p3w.Sort(DrawMark.PXL); }
                                cut.Add(Tools.MidPoint(p3w[0], p3w[1]).ToPoint2d());
                                cut.Add(Tools.MidPoint(p3w[p3w.Count - 2], p3w[p3w.Count - 1]).ToPoint2d());
                            }
                        }
                        else { cut.Add(Tools.Centre(xinPoly[j].Bounds.Value).ToPoint2d()); }
                    }
                    if (cut.Count > 1)
                    {
                        if (ZS) { cut.Sort(DrawMark.PXR); }
                        else { cut.Sort(DrawMark.PXL); }
                    }
                    // Lines whose midpoint lies before the first cut point (X when ZS is set, Y
                    // otherwise) form the leading group.
                    List<MBLine> l1 = new List<MBLine>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (ZS)
                        {
                            if (list[i].L.MidPoint.X < cut[0].X)
                            {
                                l1.Add(list[i]);
                            }
                        }
                        else
                        {
                            if (list[i].L.MidPoint.Y < cut[0].Y) { l1.Add(list[i]); }
                        }
                    }
                    // The leading group is kept only if it holds two or more lines; then LEdit, if
                    // it was 0, becomes 1.
                    if (l1.Count > 1) { if (LEdit != -1) { LEdit = 1; } llpog.Add(l1); }
                    if (cut.Count > 1)
                    {
                        // Each gap between neighbouring cut points becomes its own group, and it
                        // is added even when it is empty or holds a single line.
                        for (int i = 0; i < cut.Count - 1; i++)
                        {
                            List<MBLine> l2 = new List<MBLine>();
                            for (int j = 0; j < list.Count; j++)
                            {
                                Point2d md1 = list[j].L.MidPoint;
                                if (ZS) { if (md1.X > cut[i].X && md1.X < cut[i + 1].X) { l2.Add(list[j]); } }
                                else { if (md1.Y > cut[i].Y && md1.Y < cut[i + 1].Y) { l2.Add(list[j]); } }
                            }
                            llpog.Add(l2);
                        }
                    }
                    List<MBLine> l3 = new List<MBLine>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        Point2d md1 = list[i].L.MidPoint;
                        if (ZS)
                        { if (md1.X > cut[cut.Count - 1].X) { l3.Add(list[i]); } }
                        else { if (md1.Y > cut[cut.Count - 1].Y) { l3.Add(list[i]); } }
                    }
                    // The trailing group adds 2 to LEdit. Starting from 0 with both end groups
                    // kept, LEdit goes 0 → 1 → 3; with only the trailing group kept, it becomes 2.
                    if (l3.Count > 1) { if (LEdit != -1) { LEdit = LEdit + 2; } llpog.Add(l3); }
                }
                else if (list.Count > 1) { List<MBLine> l1 = new List<MBLine>(); for (int j = 0; j < list.Count; j++) { l1.Add(list[j]); } llpog.Add(l1); }
                //以下确认小绿的图框线区划
                for (int j = 0; j < llpog.Count; j++)
                {
                    if (llpog[j].Count > 2)
                    {
                        // Only groups with more than two lines are joined using L_CLKD. Lines that
                        // JoinLine marks -1 are then removed, going backwards.
                        MBLine.JoinLine(llpog[j], MuBan.Current.L_CLKD);
                        for (int i = llpog[j].Count - 1; i >= 0; i--)
                        {
                            if (llpog[j][i].Mark == -1) { llpog[j].RemoveAt(i); }
                        }
                    }
                }
                // The groups are flattened back into one list in group order, which sets the order
                // in which pairs are numbered below.
                list = new List<MBLine>();
                for (int j = 0; j < llpog.Count; j++) { for (int i = 0; i < llpog[j].Count; i++) { list.Add(llpog[j][i]); } }
                //以下和近段手绘直线防止超截或没超截
                for (int j = 0; j < list.Count; j++)
                {
                    for (int i = 0; i < xinLine.Count; i++)
                    {
                        // Only frame segments that are not parallel to the line can cap it, so
                        // parallel frame edges never move a line's end.
                        if (!xinLine[i].IsParallelTo(list[j].L, new Tolerance(0.1, 5)))
                        {
                            double csd = Tools.GetPerpendicularFoot(list[j].L.StartPoint, xinLine[i].StartPoint, xinLine[i].EndPoint, 10).Item2;
                            // An end lying more than 0.1 but less than L_LTJL from a frame segment
                            // is moved onto the intersection, which extends or trims the line to
                            // meet the frame.
                            if (csd > 0.1 && csd < MuBan.Current.L_LTJL)
                            {
                                Point2d[] p2p = list[j].L.IntersectWith(xinLine[i], new Tolerance(0.1, MuBan.Current.L_LTJL));
                                if (p2p != null) { list[j].L.Set(p2p[0], list[j].L.EndPoint); }
                            }
                            csd = Tools.GetPerpendicularFoot(list[j].L.EndPoint, xinLine[i].StartPoint, xinLine[i].EndPoint, 10).Item2;
                            if (csd > 0.1 && csd < MuBan.Current.L_LTJL)
                            {
                                Point2d[] p2p = list[j].L.IntersectWith(xinLine[i], new Tolerance(0.1, MuBan.Current.L_LTJL));
                                if (p2p != null) { list[j].L.Set(list[j].L.StartPoint, p2p[0]); }
                            }
                        }
                    }
                }
                //以下确认标记线：横向标记线和竖向标记线
                int x, s;
                // x is the pair number that gets the end style. With LEdit 3 and two frames, s = 2
                // and x = 1 + 2 = 3.
                if (LEdit > 0)
                {
                    s = 1;
                    if (LEdit == 3) { s = 2; }
                    x = (xinPoly.Count - 1) + s;
                }
                else x = 0;
                // The counter starts at 1 when there are more than two lines and at 0 otherwise;
                // it grows by one for each pair drawn.
                if (list.Count > 2) { s = 1; } else s = 0;
                for (int j = 0; j < list.Count; j++)
                {

                    if (list[j].Mark == 0)
                    {
                        LineSegment2d ll2 = list[j].L; list[j].Mark = 1;
                        for (int u = 1; u < list.Count; u++)
                        {
                            if (list[u].Mark == 0)
                            {
                                // A partner must still be unmarked, have its start point less than
                                // 1001 units from this line's start, and be parallel to it. More
                                // than one partner can be paired with the same line.
                                if ((ll2.StartPoint - list[u].L.StartPoint).Length < 1001 && ll2.IsParallelTo(list[u].L, new Tolerance(0.1, 5)))

                                {
                                    int LType = 0;
                                    // When LEdit is 1 or 3, a pair numbered 1 or lower gets style
                                    // 1. If the two lengths differ by more than 100, the shorter
                                    // line is lengthened at its start side to match the longer
                                    // one.
                                    if (LEdit == 1 || LEdit == 3) { if (s <= 1) { LType = 1; if (Math.Abs(ll2.Length - list[u].L.Length) > 100) { if (ll2.Length > list[u].L.Length) { Point2d np = list[u].L.StartPoint - list[u].L.Direction * (ll2.Length - list[u].L.Length); list[u].L = new LineSegment2d(np, list[u].L.EndPoint); } else { ll2 = new LineSegment2d(ll2.StartPoint - ll2.Direction * (list[u].L.Length - ll2.Length), ll2.EndPoint); } } } }
                                    // When LEdit is above 1 and the pair number equals x, the pair
                                    // gets style 2 instead, and the shorter line is lengthened at
                                    // its end side. In the example above, the first of three pairs
                                    // gets style 1 and the third gets style 2.
                                    if (LType == 0 && LEdit > 1 && x == s) { LType = 2; if (Math.Abs(ll2.Length - list[u].L.Length) > 100) { if (ll2.Length > list[u].L.Length) { Point2d np = list[u].L.EndPoint + list[u].L.Direction * (ll2.Length - list[u].L.Length); list[u].L = new LineSegment2d(list[u].L.StartPoint, np); } else { Point2d np = ll2.EndPoint + ll2.Direction * (list[u].L.Length - ll2.Length); ll2 = new LineSegment2d(ll2.StartPoint, np); } } }
                                    Point2d[] pl2;
                                    // The line with the smaller Y (ZS set) or smaller X comes
                                    // first, and the vertices go start, end, partner end, partner
                                    // start, so the four points trace the outline without
                                    // crossing.
                                    if (ZS
                                          ? ll2.StartPoint.Y < list[u].L.StartPoint.Y
                                          : ll2.StartPoint.X < list[u].L.StartPoint.X)
                                    { pl2 = new Point2d[4] { ll2.StartPoint, ll2.EndPoint, list[u].L.EndPoint, list[u].L.StartPoint }; }
                                    else { pl2 = new Point2d[4] { list[u].L.StartPoint, list[u].L.EndPoint, ll2.EndPoint, ll2.StartPoint }; }

                                    Polyline xgzx = new Polyline(); for (int i = 0; i < 4; i++) { xgzx.AddVertexAt(i, pl2[i], 0, 0, 0); }
                                    // The 40 is the same number the marker test compares against.
                                    // The third argument is 3 when WFH is set and 4 otherwise.
                                    xgzx.Closed = true; MuBanPolyline dad = new MuBanPolyline(xgzx, 40, WFH ? 3 : 4);
                                    if (LType > 0) { dad.Ltype = LType; }
                                    // cv joins the two start points; its midpoint, and that
                                    // midpoint moved one line length along the line, give the span
                                    // used to look up matching texts.
                                    LineSegment2d cv = new LineSegment2d(ll2.StartPoint, list[u].L.StartPoint);
                                    //加载标记
                                    string[] opm = FindSectionAndElevation(txl, cv.MidPoint, cv.MidPoint + ll2.Direction * ll2.Length, L_CLCC, xm);
                                    // Labels the polyline from lh, the current pair number and the
                                    // texts found for it.
                                    SetBeamLabel(dad, lh, s, opm);
                                    dad.Pline.ConstantWidth = 10;//加载线宽
                                    // WFH decides which of the two layers created at the start
                                    // receives the polyline.
                                    Tools.AddEntity(Trans, dad.Pline, WFH ? "小绿图号" : "小绿图廓");
                                    // Marking the partner keeps it from being paired again, either
                                    // as an outer line or as another line's partner.
                                    list[u].Mark = 1;
                                    s = s + 1;
                                }
                            }
                        }
                    }
                }
                Trans.Commit();
                // The zoom is queued on the document, so it runs after the command returns and the
                // transaction is committed.
                Tools.WorkingDocument.SendStringToExecute("zoom e\n", false, false, false);
            }
            finally
            {
                if (Trans != null) { Trans.Dispose(); }
            }
        }
    }
}
