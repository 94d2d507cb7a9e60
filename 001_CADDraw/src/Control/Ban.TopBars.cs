/*
 * Lays out slab reinforcement for a picked outline and places GaiJin bars from user picks in
 * AutoCAD. LayoutSlabRebar reads the outline's border lines and tagged texts. For a plain
 * four-sided slab with right-angle corners it draws a two-way mesh; otherwise it places two
 * perpendicular DiJin layers. A palette click sets BJFWs and starts the PickGaiJin command, which
 * fills a GaiJin through SetGaiJinInfo and draws one or two layers. PickGaiJin then re-sends
 * itself, so picking repeats until an early return; BJFWs and EMenu.Current.yccds are shared state
 * across these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using CADDraw.Attributes;
using CADDraw.Tool;
using CADDraw.Shape;
using System.Text.RegularExpressions;

namespace CADDraw.Control
{
    public partial class Ban : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Static, so the palette is refreshed through Palettes.main_Ban rather than this instance.
        /// Point a is the marked point inside outline b, and all drawing happens in one transaction
        /// committed at the end.
        /// </summary>
        static void LayoutSlabRebar(Point3d a, Polyline b)
        {
            using (Transaction t = Tools.WorkingTransaction())
            {
                // OADate scaled by a million and truncated to long; both DiJin objects created
                // below share this value.
                long unique = (long)(DateTime.Now.ToOADate() * 1000000);//全局唯一值

                DiJin djObj = new DiJin(unique);
                djObj.banBorder = b;  //传入标记的异形板范围线

                List<ELine> oneScaleNumELines = new List<ELine>();  //用于记录标记点同一方向的1级钢筋线

                // Fills oneScaleNumELines with the border lines found from the marked point; their
                // count helps choose between the simple and general layouts below.
                djObj.GetBorderELines(a, oneScaleNumELines);

                //查找异型板的减筋板
                List<Ban_JianBan> ban_jianBans = new List<Ban_JianBan>();

                // The outline's vertices form the crossing polygon used to find texts inside or
                // touching the slab.
                Point3dCollection pts = new Point3dCollection();
                for (int i = 0; i < b.NumberOfVertices; i++)
                {
                    pts.Add(b.GetPoint3dAt(i));
                }
                PromptSelectionResult psr = Tools.WorkingEditor.SelectCrossingPolygon(pts, Tools.SelFilter("TEXT"));
                if (psr.Status == PromptStatus.OK && psr != null)
                {
                    foreach (SelectedObject so in psr.Value)
                    {
                        ObjectId selectedId = so.ObjectId;
                        DBText dbText = selectedId.GetObject(OpenMode.ForRead) as DBText;

                        // Only texts that start with QF' or equal QFKD-, and that carry XData
                        // under AutoDraw.AppName, become Ban_JianBan entries; other texts are
                        // ignored.
                        if (dbText.TextString.StartsWith("QF'") || dbText.TextString == "QFKD-")
                        {
                            ResultBuffer rb = dbText.GetXDataForApplication(AutoDraw.AppName);
                            if (rb != null)     //判断是不是通过本软件添加的XDATA
                            {
                                TypedValue[] tvs = rb.AsArray();
                                if (tvs != null)
                                {
                                    ban_jianBans.Add(new Ban_JianBan(dbText, tvs));
                                }
                            }
                        }
                    }
                    // Sorting by JishuId fixes the order in which the entries reach
                    // BuJiangBanGangJin.
                    if (ban_jianBans.Count > 1)     //按照基数号的ID排序
                    {
                        ban_jianBans.Sort((Ban_JianBan ff, Ban_JianBan bb) => { return ff.JishuId.CompareTo(bb.JishuId); });
                    }
                }

                bool isSameDir = false;     //用于判断非矩形状异形板是否板的边都位于同一直线上

                // Measures the angle at each vertex between its neighbours, whose indices come
                // from Tools.CorrectionID. The first corner outside 89 to 91 degrees sets
                // isSameDir and stops the scan, so it stays false only when every corner is about
                // a right angle.
                for (int i = 0; i < b.NumberOfVertices; i++)
                {
                    Point3d pt1 = b.GetPoint3dAt(Tools.CorrectionID(i - 1, b.NumberOfVertices));
                    Point3d pt2 = b.GetPoint3dAt(Tools.CorrectionID(i + 1, b.NumberOfVertices));
                    float angle = Tools.GetIncludedAngle(pt1, b.GetPoint3dAt(i), pt2, 0);

                    if (angle < 89 || angle > 91)
                    {
                        isSameDir = true;
                        break;
                    }
                }

                // Simple case: no Ban_JianBan texts, exactly four border lines and only
                // right-angle corners.
                if (ban_jianBans.Count == 0 && oneScaleNumELines.Count == 4 && !isSameDir)
                {
                    List<List<LineSegment2d>> wangge2ds = new List<List<LineSegment2d>>
                    {
                        new List<LineSegment2d>(),
                        new List<LineSegment2d>()
                    };

                    for (int p = 0; p < 4; p++)
                    {
                        // (Direction - 1) % 2 splits the lines into two groups: Direction 1 and 3
                        // give index 0, while 2 and 4 give index 1.
                        wangge2ds[(oneScaleNumELines[p].Direction - 1) % 2].Add(oneScaleNumELines[p].Segment);//将所有线分方向存储，
                        if (oneScaleNumELines[p].OffsetSegment != null)          //若线上有文字则也一起存储
                        {
                            wangge2ds[(oneScaleNumELines[p].Direction - 1) % 2].Add(oneScaleNumELines[p].OffsetSegment);
                        }
                    }

                    // Both groups go to DrawTwoWayBars, and the two-layer logic below is skipped.
                    djObj.DrawTwoWayBars(t, wangge2ds[0], wangge2ds[1], null, 1);
                }
                else
                {
                    Vector2d unitvector = new Vector2d();
                    Point2d[] jinfangwei = new Point2d[2];    //标记处的沿钢筋方向的方向
                    double layerpos = 0;      //标记所在加金层的偏移

                    Point3dCollection pt3ds = new Point3dCollection();
                    // Tools.SetBGJWGinfo fills the direction vector, the two points in jinfangwei,
                    // layerpos and the polygon pt3ds through its ref arguments. Its result isX is
                    // passed as-is for the first layer and negated for the second.
                    bool isX = Tools.SetBGJWGinfo(ref b, ref oneScaleNumELines, ref unitvector, ref jinfangwei, ref layerpos, ref pt3ds, b.GetPoint3dAt(0), 50);
                    List<EText> textSHLContens = new List<EText>();

                    // Texts crossing pt3ds are the candidate contents for both layers.
                    PromptSelectionResult eTextContens = Tools.WorkingEditor.SelectCrossingPolygon(pt3ds, Tools.SelFilter("TEXT"));
                    if (eTextContens.Status == PromptStatus.OK && eTextContens != null)
                    {
                        foreach (SelectedObject ss in eTextContens.Value)     //存储区域内的钢筋内容文字
                        {
                            textSHLContens.Add(new EText(ss.ObjectId.GetObject(OpenMode.ForRead) as DBText));
                        }
                    }

                    // The first layer's probe line runs from 1000 behind jinfangwei[0] to 100
                    // ahead of it along unitvector; InitDimMiddleText with index 0 reads the texts
                    // against it.
                    djObj.toLine = new LineSegment2d(jinfangwei[0] + -unitvector * 1000, jinfangwei[0] + unitvector * 100);
                    djObj.InitDimMiddleText(textSHLContens, 0);    //判断方向

                    //板间加筋线
                    List<LineSegment2d> bjj = new List<LineSegment2d>();
                    // OffsetEdgeLines runs only when some corner is not a right angle, IsMJ holds
                    // or the MRZZ_DJ setting contains 搭接, and there are fewer than seven border
                    // lines; otherwise bjj stays empty.
                    if (isSameDir && (IsMJ || EBan.Current.MRZZ_DJ.Contains("搭接")) && oneScaleNumELines.Count < 7)
                    {
                        bjj = OffsetEdgeLines(oneScaleNumELines, b, djObj);
                    }

                    //确认布局防止间距过小
                    if (djObj.gangJinS != null && djObj.gangJinS.jj1 > 20)
                    {
                        // Reached only when InitDimMiddleText produced gangJinS with jj1 above 20.
                        // Ban_JianBan texts select BuJiangBanGangJin; without them BuGangJinWangGe
                        // is used.
                        if (ban_jianBans.Count > 0)
                        {
                            // A result of 0 from the first call triggers a second attempt with the
                            // direction reversed; the second result is not checked.
                            if (DiJin.BuJiangBanGangJin(t, djObj, oneScaleNumELines, unitvector, jinfangwei[0], layerpos, isX, bjj, ban_jianBans) == 0)
                            {
                                DiJin.BuJiangBanGangJin(t, djObj, oneScaleNumELines, -unitvector, jinfangwei[0], layerpos, isX, bjj, ban_jianBans);
                            }
                        }
                        else
                        {
                            if (DiJin.BuGangJinWangGe(t, djObj, oneScaleNumELines, unitvector, jinfangwei[0], layerpos, isX, "", new Point3d(), bjj) == 0)
                            {
                                DiJin.BuGangJinWangGe(t, djObj, oneScaleNumELines, -unitvector, jinfangwei[0], layerpos, isX, "", new Point3d(), bjj);
                            }
                        }
                    }
                    //另一层钢筋逻辑
                    DiJin djObj2 = new DiJin(unique);
                    // The second layer runs perpendicular to the first. The vector is turned 90
                    // degrees, and the probe line is built the same way from jinfangwei[1], using
                    // index 1 and !isX.
                    Vector2d fw2 = unitvector.RotateBy(Math.PI / 2);
                    djObj2.toLine = new LineSegment2d(jinfangwei[1] + -fw2 * 1000, (jinfangwei[1] + fw2 * 100));// 交换法向判断区域
                    djObj2.InitDimMiddleText(textSHLContens, 1);   //判断方向

                    if (djObj2.gangJinS != null && djObj2.gangJinS.jj1 > 20)
                    {
                        if (ban_jianBans.Count > 0)
                        {
                            if (DiJin.BuJiangBanGangJin(t, djObj2, oneScaleNumELines, fw2, jinfangwei[1], layerpos, !isX, bjj, ban_jianBans) == 0)
                            {
                                DiJin.BuJiangBanGangJin(t, djObj2, oneScaleNumELines, -fw2, jinfangwei[1], layerpos, !isX, bjj, ban_jianBans);
                            }
                        }
                        else
                        {
                            if (DiJin.BuGangJinWangGe(t, djObj2, oneScaleNumELines, fw2, jinfangwei[1], layerpos, !isX, "", new Point3d(), bjj) == 0)
                            {
                                DiJin.BuGangJinWangGe(t, djObj2, oneScaleNumELines, -fw2, jinfangwei[1], layerpos, !isX, "", new Point3d(), bjj);
                            }
                        }
                    }

                    // Redraws the slab outline through DrawBBKpolyline with 40; this happens only
                    // in the two-layer branch.
                    Tools.DrawBBKpolyline(djObj.banBorder, 40, null, "");
                }
                // The commit follows either branch, and ShowCurrentBan then refreshes the palette.
                t.Commit();      //数据库结束提交
                Palettes.main_Ban.ShowCurrentBan();
            }
        }

        void PickGaiJin_MouseClick(object G, MouseEventArgs mouseEventArgs_0)
        {
            // A right click gives an empty BJFWs list, so PickGaiJin collects several direction
            // segments; a left click sets it to null for a single range line. The value persists
            // across repeated command runs.
            if (mouseEventArgs_0.Button == MouseButtons.Right)  //判断是不是要绘制异形钢筋
            {
                BJFWs = new List<LineSegment2d>();
            }
            else
            {
                BJFWs = null;
            }

            // The trailing space ends the command string, so AutoCAD runs PickGaiJin as if Enter
            // were pressed.
            Tools.WorkingDocument.SendStringToExecute("PickGaiJin ", false, false, false);  //要点击的钢筋线或加筋线
        }

        [CommandMethod("PickGaiJin")]
        public void PickGaiJin()
        {
            List<Polyline> loopLines = new List<Polyline>();  //区域线
            List<LineSegment2d> mainRebarSegs = new List<LineSegment2d>();      //根据起始点在该次选择的线段中离该点最近的线段
            List<LineSegment2d> addiBarLine = new List<LineSegment2d>();       //各种自加筋点击时的线段
            List<LineSegment2d> BJJline = new List<LineSegment2d>();     //板间加筋线
            List<EText> etests = new List<EText>();      //钢筋内容
            bool isBBK = false;

            using (Transaction t = Tools.WorkingTransaction())
            {
                // A result of 0 ends here without re-running the command. A result of 2 (only
                // GaiJin-layer lines picked) skips drawing but still refreshes and re-runs.
                int isIt = SelectGaiJinObjects(t, loopLines, mainRebarSegs, addiBarLine, etests, BJJline, ref isBBK);
                if (isIt == 0)
                {
                    return;
                }
                else if (isIt == 2)
                {
                    //特殊处理 只画了加筋时

                }
                else
                {
                    //先来判断主筋
                    LineSegment2d lineSegment2d = null;
                    if (mainRebarSegs.Count > 0)
                    {
                        // isIt is 1 here, so mainRebarSegs has at least one entry; only the first
                        // selected segment seeds the GaiJin.
                        lineSegment2d = mainRebarSegs[0];
                    }
                    GaiJin gaiJin = new GaiJin(lineSegment2d);

                    if (BJFWs == null)
                    {
                        // A range shorter than 100 ends the command loop without a commit.
                        gaiJin.mindLine2d = Tools.GetBJFW_point("请绘制加筋范围，指定起始点", "指定终点，按右键退出：");    //主编号所在区域的加筋线方向

                        if (gaiJin.mindLine2d.Length < 100)
                        {
                            return;
                        }

                        // addiBarLine, the lines on the GaiJin layer, is passed as SetGaiJinInfo's
                        // mainBars list. A result of 0 aborts, 2 skips the layout and erase step,
                        // and 1 continues.
                        int isGo2 = SetGaiJinInfo(t, gaiJin, addiBarLine, etests, BJJline, isBBK);

                        if (isGo2 == 0)
                        {
                            return;
                        }
                        else if (isGo2 != 2)
                        {
                            // Two layers are used only when there are more than four junctions,
                            // their count is even and the middle line is longer than Yccd;
                            // otherwise a single bar goes through SelAddiBar.
                            if (gaiJin.junctions.Count > 4 && gaiJin.junctions.Count % 2 == 0 && gaiJin._MidLine.Length > EMenu.Current.Yccd)     //分布为两层钢筋时
                            {
                                LayoutTwoLayerBars(t, gaiJin);
                            }
                            else
                            {
                                SelAddiBar(t, gaiJin);
                            }
                            //判断确认无误后，执行删除原始辅助线操作
                            if (EBan.Current.YPJBZ_GaiJ == YPJBZ_GJ.删除)
                            {
                                // With the YPJBZ_GaiJ setting at 删除, the picked outlines and texts
                                // are erased in the same transaction, so they disappear only with
                                // the commit that follows.
                                for (int i = 0; i < loopLines.Count; i++)
                                {
                                    loopLines[i].Erase();
                                }
                                for (int i = 0; i < etests.Count; i++)
                                {
                                    etests[i].Entity.Erase();
                                }
                            }
                            t.Commit();
                        }
                    }
                    else
                    {
                        // Right-click mode commits the outer transaction before the prompt loop;
                        // the bars are later placed in a separate transaction, t2.
                        t.Commit();
                        while (true)
                        {
                            // Each segment of length 100 or more is stored and marked with
                            // HuaBuJinFangWei; a shorter one ends the loop.
                            LineSegment2d bJFW = Tools.GetBJFW_point("请绘制钢筋方向，指定起始点", "指定终点，按右键退出：");
                            if (bJFW.Length < 100)
                            {
                                break;
                            }
                            BJFWs.Add(bJFW);
                            Tools.HuaBuJinFangWei(bJFW);
                        }
                        if (BJFWs.Count == 0)
                        {
                            return;
                        }

                        // The first segment gives the direction, while every stored segment still
                        // adds to the bar count in SelAddiBar.
                        gaiJin.mindLine2d = BJFWs[0];           //指示加筋方向

                        using (Transaction t2 = Tools.WorkingTransaction())
                        {
                            int isGo3 = SetGaiJinInfo(t2, gaiJin, addiBarLine, etests, BJJline, isBBK);

                            // Only a result of 1 draws and commits; any other result leaves t2
                            // uncommitted.
                            if (isGo3 == 1)
                            {
                                SelAddiBar(t2, gaiJin);
                                t2.Commit();
                            }
                        }
                    }
                }
                ShowCurrentBan();

                Autodesk.AutoCAD.ApplicationServices.Document doc = Tools.WorkingDocument;
                // Re-sending the command keeps picking active until one of the early returns above
                // is taken.
                doc.SendStringToExecute("PickGaiJin ", false, false, false);   //可以继续选择
            }
        }

        /// <summary>
        /// 选择盖筋的区域线、钢筋线和钢筋内容：0 没有选中，1 有主筋，2 只画了加筋
        /// </summary>
        int SelectGaiJinObjects(Transaction t, List<Polyline> loopLines, List<LineSegment2d> mainRebarSegs, List<LineSegment2d> addiBarLine, List<EText> etests, List<LineSegment2d> BJJline, ref bool isBBK)
        {
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "选择区域线、钢筋线、支座线和钢筋内容";
            // The filter admits only TEXT, LINE and LWPOLYLINE entities.
            PromptSelectionResult res = Tools.WorkingEditor.GetSelection(pso, new SelectionFilter(new TypedValue[] {
                new TypedValue((int)DxfCode.Operator, "<OR"), new TypedValue((int)DxfCode.Start, "TEXT"), new TypedValue((int)DxfCode.Start, "LINE"),
                new TypedValue((int)DxfCode.Start, "LWPOLYLINE"), new TypedValue((int)DxfCode.Operator, "OR>") }));
            if (res.Status != PromptStatus.OK)
            {
                return 0;
            }
            foreach (SelectedObject so in res.Value)
            {
                Entity ent = (Entity)t.GetObject(so.ObjectId, OpenMode.ForRead);
                if (ent is DBText text)
                {
                    etests.Add(new EText(text));
                }
                else if (ent is Polyline pl)
                {
                    loopLines.Add(pl);
                    // isBBK becomes true if any picked polyline is on the slab border layer, and
                    // it stays true once set.
                    isBBK |= pl.Layer == AutoDraw.LayerName_BanBorder;
                }
                else if (ent is Line line)
                {
                    LineSegment2d seg = new LineSegment2d(line.StartPoint.ToPoint2d(), line.EndPoint.ToPoint2d());
                    // Lines are sorted by layer: the GaiJin layer first, then the layers in
                    // DJlayerNames; a line on any other layer counts as a main rebar line.
                    if (line.Layer == AutoDraw.LayerName_GaiJin)
                        addiBarLine.Add(seg);
                    else if (DJlayerNames.Contains(line.Layer))
                        BJJline.Add(seg);
                    else
                        mainRebarSegs.Add(seg);
                }
            }
            // Main rebar lines take priority, so any of them gives 1 even when GaiJin-layer lines
            // were also picked.
            if (mainRebarSegs.Count > 0)
                return 1;
            return addiBarLine.Count > 0 ? 2 : 0;
        }

        /// <summary>
        /// Fills gj from the picked lines and texts. Returns 0 on failure, 2 when DrawTongPuGaiJin
        /// handled a non-parallel pick, and 1 when gj is ready for layout.
        /// </summary>
        int SetGaiJinInfo(Transaction t, GaiJin gj, List<LineSegment2d> mainBars, List<EText> bEtxets, List<LineSegment2d> BJJLines, bool isBBK)
        {
            // Stays at the origin when gj.toLine is already set, since only the block below
            // assigns it.
            Point2d jdyd = new Point2d();
            if (gj.toLine == null)     //未指定判断区域时
            {
                for (int i = 1; i < mainBars.Count; i++)
                {
                    if (!mainBars[0].IsParallelTo(mainBars[i], new Tolerance(0.02, 0)) || !gj.mindLine2d.IsParallelTo(mainBars[i], new Tolerance(0.02, 0)))
                    {
                        if (!gj.DrawTongPuGaiJin(t, mainBars, bEtxets))
                        {
                            return 0;
                        }
                        return 2;
                    }
                }
                if (gj.mindLine2d.Length > 1400)      //如果加筋区域大于1400
                {
                    // Takes a point 700 beyond the midpoint toward the end; for a range 2000 long,
                    // it lies 1700 from the start.
                    jdyd = gj.mindLine2d.StartPoint + gj.mindLine2d.Direction * (gj.mindLine2d.Length / 2 + 700);
                }
                else
                {
                    jdyd = gj.mindLine2d.MidPoint;
                }
            }
            //板边框时将判断区域移到加筋范围中点
            if (isBBK)
            {
                Point2d mid = gj.mindLine2d.MidPoint;
                // Shifts toLine by the vector from mid's perpendicular foot to mid, so the line
                // passes through the range midpoint; the first text is then projected onto it.
                gj.toLine.TransformBy(Matrix2d.Displacement(mid - Tools.GetPerpendicularFoot(mid, gj.toLine.StartPoint, gj.toLine.EndPoint, 200).Item1));
                if (bEtxets.Count > 0)
                    bEtxets[0].Midpoint = Tools.ToPoint3d(Tools.GetProjectedPoint(Tools.ToPoint2d(bEtxets[0].Midpoint), gj.toLine));
            }
            if (!gj.SetType(BJJLines, jdyd))       //确定类型
            {
                return 0;
            }

            for (int i = 0; i < bEtxets.Count; i++)
            {
                // Texts without a slash move to toLine's start, and every text takes the GaiJin
                // angle.
                if (!Regex.IsMatch(bEtxets[i].Text, "\\/"))   //防止板的编号被转换
                {
                    bEtxets[i].Midpoint = Tools.ToPoint3d(gj.toLine.StartPoint);
                }
                bEtxets[i].Rotation = gj.angle_Degree;
            }

            // These two calls run last, after the texts have their final position and rotation.
            gj.SetPeiJinChangDu(bEtxets);       //判断分配加筋范围

            gj.SetSteelLength();

            return 1;
        }

        //分两层布置加筋
        void LayoutTwoLayerBars(Transaction t, GaiJin gaiJin)
        {
            // areas holds [start, end] intervals of distance from junctions[0]; the gaps between
            // intervals are where layer positions may fall.
            List<double[]> areas = new List<double[]>() { new double[2] };

            // Each pair junctions[i-1] and junctions[i] closes the current interval and opens the
            // next around their midpoint, leaving a gap one third of their distance. Example:
            // junctions at 1000 and 1600 give midpoint 1300 and v = 100, so the interval ends at
            // 1200 and the next starts at 1400.
            for (int i = 2; i < gaiJin.junctions.Count; i += 2)
            {
                Point2d point2D = gaiJin.junctions[i];//取用两次钢筋的中心点区域
                Point2d point2d2 = gaiJin.junctions[i - 1];
                Point2d ptA = point2d2.Add((point2D - point2d2) / 2);
                Vector2d vector2d = gaiJin.junctions[i] - gaiJin.junctions[i - 1];
                double v = vector2d.Length / 6;       //将两次钢筋区分开来的中间区域
                areas[areas.Count - 1][1] = ptA.GetDistanceTo(gaiJin.junctions[0]) - v;
                areas.Add(new double[] { ptA.GetDistanceTo(gaiJin.junctions[0]) + v, 0 });
            }

            // The last interval runs to the full middle-line length.
            areas[areas.Count - 1][1] = gaiJin._MidLine.Length;

            List<double[]> SLlayers = new List<double[]>();            //理论的加筋层
            // jgb is the value of the ybanJin expression after the listed markers are replaced by
            // zj, truncated to int.
            int jgb = (int)Tools.CalcByJs(Regex.Replace(gaiJin.ybanJin, @"\(区\)|加筋|\(距主筋50\)", gaiJin.gangJinS.zj));

            int jgbb = EMenu.Current.JtLength(gaiJin.gangJinS.zj);
            // Half-width of each layer's band: for zj1 = 12 and jgbb = 500 it is max(432, 700) =
            // 700.
            double addialRebarRange = Math.Max(36 * gaiJin.gangJinS.zj1, jgbb * 1.4);         //加筋范围

            Vector2d vector2d2 = gaiJin.mindLine2d.EndPoint - gaiJin.mindLine2d.StartPoint;

            // Bar count over the range line; it is used below to split bars between the two
            // passes.
            int quantity = Tools.GetQuantity(vector2d2.Length, gaiJin.gangJinS.jj1, gaiJin.QiBuH);

            // Pass 0 and pass 1 each build one layer, and clearing yccds lets each pass collect
            // its own offsets.
            for (int j = 0; j < 2; j++)
            {
                EMenu.Current.yccds.Clear();

                int yp = EMenu.Current.Yccd;
                // Repeats while the recorded offsets, minus jgbb once per offset and once more,
                // plus Yccd, stay below the middle-line length.
                do
                {
                    bool isArea = false;
                    int k = yp;

                    for (int i = areas.Count - 1; i > 0; i--)
                    {
                        // k does not depend on i, so the inner loop only tests whether this one
                        // position lies in any gap. Example with empty yccds, jgbb = 500, jgb =
                        // 200 and yp = 9000: k = 0 - 0 - 250 - 200 + 9000 = 8550.
                        k = EMenu.Current.yccds.Sum() - jgbb * EMenu.Current.yccds.Count - jgbb / 2 - jgb + yp;

                        // A position inside a gap is accepted with the trial offset yp, and yp
                        // resets to Yccd for the next position.
                        if (k <= areas[i][0] && k >= areas[i - 1][1])
                        {
                            EMenu.Current.yccds.Add(yp);
                            SLlayers.Add(new double[] { k - addialRebarRange, k + addialRebarRange });
                            yp = EMenu.Current.Yccd;
                            isArea = true;
                            break;
                        }
                    }
                    if (!isArea)
                    {
                        // Outside every gap, a yp above 3000 is reduced by 1000 and retried;
                        // continue jumps to the loop condition, which does not use yp.
                        if (yp > 3000)     //避免是一个极端证书卡死
                        {
                            yp -= 1000;
                            continue;
                        }
                        // Once yp is 3000 or less, Yccd is recorded and the band is kept at the
                        // last k, even though that position lies outside the gaps.
                        EMenu.Current.yccds.Add(EMenu.Current.Yccd);
                        SLlayers.Add(new double[] { k - addialRebarRange, k + addialRebarRange });
                        yp = EMenu.Current.Yccd;
                        isArea = true;
                    }
                    if (!isArea)
                    {
                        continue;
                    }
                } while (EMenu.Current.yccds.Sum() - jgbb * (EMenu.Current.yccds.Count + 1) + EMenu.Current.Yccd < gaiJin._MidLine.Length);     //位置位于跨度之内

                // Integer division truncates toward zero: a quantity of 7 gives -3 on pass 0 and
                // -4 on pass 1, while 6 gives -3 on both.
                gaiJin.LCapValue = -quantity / 2 - (quantity % 2 <= 0 ? 0 : j);

                SteelShape steelShape = new SteelShape(gaiJin._MidLine.StartPoint, gaiJin._MidLine.EndPoint, false);
                // SetBanJinXData gets true here, whereas SelAddiBar passes false.
                steelShape.SetBanJinXData(gaiJin, true);

                Tools.AddEntity(t, steelShape.GetLine(false, -2), AutoDraw.LayerName_GaiJin);

                if (j == 0)
                {
                    // After pass 0, each band is merged into areas so pass 1 finds fewer free
                    // gaps. A band starting in the gap before interval i is inserted whole if it
                    // ends before that interval; otherwise it moves the interval's start back. A
                    // band starting inside interval i extends its end; merged bands are removed
                    // and the index steps back.
                    for (int i = 1; i < areas.Count; i++)       //在区域中添加加筋区域
                    {
                        for (int s = 0; s < SLlayers.Count; s++)
                        {
                            if (SLlayers[s][0] > areas[i - 1][1] && SLlayers[s][0] < areas[i][0])    //加筋位于区域外部
                            {
                                if (SLlayers[s][1] < areas[i][0])
                                {
                                    areas.Insert(i, SLlayers[s]);
                                }
                                else
                                {
                                    areas[i][0] = SLlayers[s][0];
                                }
                                SLlayers.RemoveAt(s);
                                s--;
                            }
                            else if (SLlayers[s][0] > areas[i][0] && SLlayers[s][0] < areas[i][1])
                            {
                                if (SLlayers[s][1] > areas[i][1])
                                {
                                    areas[i][1] = SLlayers[s][1];
                                }
                                SLlayers.RemoveAt(s);
                                s--;
                            }
                        }
                    }

                    // Both ends of the middle line move 650 against the range direction, so the
                    // second pass draws offset from the first.
                    gaiJin._MidLine.StartPoint = gaiJin._MidLine.StartPoint + -Tools.ToVector3d(gaiJin.mindLine2d.Direction * 650);
                    gaiJin._MidLine.EndPoint = gaiJin._MidLine.EndPoint + -Tools.ToVector3d(gaiJin.mindLine2d.Direction * 650);
                }
            }

        }

        /// <summary>
        /// Draws one GaiJin bar on the middle line. In right-click mode, SL is increased by
        /// GetQuantity for each stored direction segment.
        /// </summary>
        void SelAddiBar(Transaction t, GaiJin gaiJin)
        {

            if (BJFWs != null)    //画异型钢筋就把方向置为空，异型钢筋时，起始点与方向区域为同一点
            {
                gaiJin.mindLine2d = null;
            }

            SteelShape steelShape = new SteelShape(gaiJin._MidLine.StartPoint, gaiJin._MidLine.EndPoint, false);
            steelShape.SetBanJinXData(gaiJin, false);

            if (BJFWs != null)
            {
                for (int i = 0; i < BJFWs.Count; i++)
                {
                    steelShape.SL += Tools.GetQuantity((BJFWs[i].EndPoint - BJFWs[i].StartPoint).Length, gaiJin.gangJinS.jj1, gaiJin.QiBuH);
                }
                // Resetting to an empty list rather than null keeps the next PickGaiJin run in
                // right-click mode, with no leftover segments.
                BJFWs = new List<LineSegment2d>();
            }
            Tools.AddEntity(t, steelShape.GetLine(false, -2), AutoDraw.LayerName_GaiJin);
        }

        void BanJianJiaJin_MouseClick(object G, MouseEventArgs mouseEventArgs_0)
        {
            // Locks the document while making the GaiJin layer current before either command
            // starts, because the change comes from a control click rather than from a running
            // command.
            DocumentLock acDocLck = Tools.WorkingDocument.LockDocument();
            using (Transaction transaction = Tools.WorkingTransaction())
            {
                LayerTools.SetCurrentLayer(Tools.WorkingDatabase, AutoDraw.LayerName_GaiJin);
                transaction.Commit();
            }
            acDocLck.Dispose();

            // With no stored layer names, or on a right click, the list is cleared and
            // SelGaiJinLayers runs; otherwise OnePointGJ runs directly.
            if (layerNames.Count == 0 || mouseEventArgs_0.Button == MouseButtons.Right)
            {
                layerNames.Clear();
                Tools.WorkingDocument.SendStringToExecute("SelGaiJinLayers ", false, false, false);
                return;
            }
            Tools.WorkingDocument.SendStringToExecute("OnePointGJ ", false, false, false);
        }
    }
}
