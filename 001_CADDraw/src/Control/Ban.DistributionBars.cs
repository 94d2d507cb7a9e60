/*
 * Adds AutoCAD commands and button handlers to the Ban control. They turn selected edge and bar
 * polylines into closed bars, draw distributed bars from picked points, and convert text-style bar
 * polylines into bar drawings. OnePointGJ sorts the selected polylines by whether they carry XData
 * under AutoDraw.AppName: tagged ones are border lines and the rest are bar lines. It builds a
 * GaiJin per bar segment and then runs itself again. SelGaiJinLayers fills the shared layerNames
 * list, which OnePointGJ's selection filter reads. OneSToFBJin removes duplicate polylines,
 * collects leader lines, and draws one Ban_FenBuJin per polyline with running numbers, writing the
 * next number back to EBan.Current.BH_PB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Tool;
using CADDraw.Shape;
using CADDraw.Attributes;
using static CADDraw.Palettes;
using System.Text.RegularExpressions;

namespace CADDraw.Control
{
    public partial class Ban : UserControl
    {
        /// <summary>
        /// 构建封闭钢筋
        /// </summary>
        [CommandMethod("OnePointGJ")]
        public void OnePointGJ()
        {
            string Prompt_Information = "选择边线、钢筋引线、文字(CTRL批量取消边线)";

            // The prompt goes to Tools.BoBao_ only when CADversion is below 25; the editor prompt
            // on the next lines is set in every case.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(Prompt_Information);
            }
            PromptSelectionOptions prso = new PromptSelectionOptions();
            prso.MessageForAdding = Prompt_Information;
            // The filter keeps TEXT, LINE or LWPOLYLINE entities whose layer is one of layerNames,
            // the border layer or the GaiJin layer; with layerNames empty only the last two layers
            // match.
            List<TypedValue> FlterList = new List<TypedValue>();
            FlterList.Add(new TypedValue((int)DxfCode.Operator, "<AND"));
            FlterList.Add(new TypedValue((int)DxfCode.Operator, "<OR"));
            FlterList.Add(new TypedValue((int)DxfCode.Start, "TEXT"));
            FlterList.Add(new TypedValue((int)DxfCode.Start, "LINE"));
            FlterList.Add(new TypedValue((int)DxfCode.Start, "LWPOLYLINE"));
            FlterList.Add(new TypedValue((int)DxfCode.Operator, "OR>"));
            FlterList.Add(new TypedValue((int)DxfCode.Operator, "<OR"));
            foreach (var item in layerNames)
            {
                FlterList.Add(new TypedValue((int)DxfCode.LayerName, item));
            }
            FlterList.Add(new TypedValue((int)DxfCode.LayerName, AutoDraw.LayerName_BanBorder));
            FlterList.Add(new TypedValue((int)DxfCode.LayerName, AutoDraw.LayerName_GaiJin));
            FlterList.Add(new TypedValue((int)DxfCode.Operator, "OR>"));
            FlterList.Add(new TypedValue((int)DxfCode.Operator, "AND>"));
            SelectionFilter sf = new SelectionFilter(FlterList.ToArray());
            PromptSelectionResult selRes = Tools.WorkingEditor.GetSelection(prso, sf);
            if (selRes.Status != PromptStatus.OK)
            {
                return;
            }
            Transaction trans = Tools.WorkingTransaction();
            try
            {
                SelectionSet SS = selRes.Value;
                List<LineSegment2d> GJLineS2ds = new List<LineSegment2d>();
                List<Polyline> BJPLs = new List<Polyline>();
                List<string> BJWGLsits = new List<string>();
                List<EText> yinL1 = new List<EText>();//常规部分
                List<EText> yinL2 = new List<EText>();//U型筋部分长度：文字在竖线左边
                // The setting counts as a formula when it starts with +, -, *, / or a dot. In that
                // case it is evaluated once per border polyline; otherwise the raw text is stored.
                bool IsFormula = Regex.IsMatch(EBan.Current.BZWG_GaiJ, @"^[\+\-\*/\.]");
                for (int i = 0; i < SS.Count; i++)
                {
                    ObjectId OID = SS[i].ObjectId;
                    var ent = (Entity)OID.GetObject(OpenMode.ForRead);
                    var pl = ent as Polyline;
                    if (pl != null)
                    {
                        // Polylines tagged with XData under AutoDraw.AppName are border lines;
                        // every other selected polyline is treated as a bar line.
                        if (ent.GetXDataForApplication(AutoDraw.AppName) != null)//打断边线
                        {
                            BJPLs.Add(pl);
                            if (IsFormula)
                            {
                                var resultBuffer = pl.GetXDataForApplication(AutoDraw.AppName).AsArray();
                                // The placeholder value starts as "11". The third XData item
                                // replaces it when that item is above 10, and otherwise BH_DJ
                                // replaces it when above 10. For example, XData 25 gives "25",
                                // while XData 5 with BH_DJ 0 keeps "11".
                                var data = "11";
                                if (resultBuffer != null && (int)resultBuffer[2].Value > 10)
                                {
                                    data = ((int)resultBuffer[2].Value).ToString();
                                }
                                else if (EBan.Current.BH_DJ > 10)
                                {
                                    int x = EBan.Current.BH_DJ;
                                    data = x.ToString();
                                }

                                // One entry is added per border polyline, so BJWGLsits stays
                                // index-aligned with BJPLs for GaiJin.SetWG_Type.
                                BJWGLsits.Add(Tools.CalcByJs(Regex.Replace(EBan.Current.BZWG_GaiJ, @"\{是否断边界钢筋\}", data)).ToString());
                            }
                            else
                            {
                                BJWGLsits.Add(EBan.Current.BZWG_GaiJ);
                            }
                        }
                        else
                        {
                            Gen_GJLineS2dAndWGText(pl, GJLineS2ds);
                        }
                        continue;
                    }
                    var text = ent as DBText;
                    if (text != null)
                    {
                        EText et = new EText(text);
                        // Rotation is in radians, and 1.568–1.573 brackets π/2 (about 1.5708).
                        // Vertical texts go to yinL2 and all other angles go to yinL1.
                        if (et.Rotation < 1.573 && et.Rotation > 1.568)
                        {
                            yinL2.Add(et);
                        }
                        else
                        {
                            yinL1.Add(et);
                        }
                        continue;
                    }
                    var line = ent as Line;
                    // Lines carrying the app XData are erased; untagged lines are left unchanged.
                    if (line != null && ent.GetXDataForApplication(AutoDraw.AppName) != null)
                    {
                        line.UpgradeOpen();
                        line.Erase(true);
                    }
                }
                // With no border line nothing is built, and the finally block disposes the
                // transaction without committing it.
                if (BJPLs.Count == 0)
                {
                    string Error_Loss = "不含Polyline边线或边上无图层为1cm线的边线";
                    if (EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_(Error_Loss);
                    }
                    Tools.WorkingEditor.WriteMessage(Error_Loss);
                    return;
                }
                //找到对应边线的引线文字总长度
                bool yL2flag = yinL2.Count > 0 ? true : false;
                // Each bar segment becomes a GaiJin, and only segments for which SetPointZZ_BJFW
                // returns true are drawn. The full segment list and the index are passed along so
                // each segment can be checked against the others.
                for (int i = 0; i < GJLineS2ds.Count; i++)
                {
                    GaiJin sh = new GaiJin(GJLineS2ds[i]);
                    sh.SetWG_Type(BJPLs, BJWGLsits);
                    if (sh.SetPointZZ_BJFW(BJPLs, GJLineS2ds, i))
                    {
                        // The vertical-text list is used only when it has entries and the bar's
                        // angle_Degree falls in the same narrow band; otherwise the general text
                        // list is used.
                        if (yL2flag && sh.angle_Degree < 1.573 && sh.angle_Degree > 1.568)
                        {
                            sh.SetPeiJinChangDu(yinL2);
                        }
                        else
                        {
                            sh.SetPeiJinChangDu(yinL1);
                        }
                        sh.SetSteelLength();
                        SteelShape StShape = new SteelShape(sh._MidLine.StartPoint, sh._MidLine.EndPoint, false);
                        StShape.SetBanJinXData(sh, false);
                        Tools.AddEntity(trans, StShape.GetLine(false, -2), AutoDraw.LayerName_GaiJin);
                    }
                }
                // The commit happens before ShowCurrentBan and the recursive call, so the next
                // round sees the new bars. The command repeats until the selection prompt is
                // cancelled, and each round's transaction is disposed only after the deeper rounds
                // return.
                trans.Commit();
                ShowCurrentBan();
                OnePointGJ();
            }
            finally { if (trans != null) { trans.Dispose(); } }
        }

        //设置框边线上钢筋
        private void Gen_GJLineS2dAndWGText(Polyline pl, List<LineSegment2d> GJLineS2ds, bool valid = true)
        {
            // Contributes at most one segment: the polyline must be open, have 2–4 vertices after
            // optimisation, be at least 400 long, and (when valid) have a start or constant width
            // above 14.
            var nop = pl.NumberOfVertices;

            // Only polylines with more than four vertices are optimised, and the vertex count is
            // then read again.
            if (nop > 4)//优化：去除瓜子点
            {
                Tools.PolylineOptimize(pl);
                nop = pl.NumberOfVertices;
            }


            // One vertex, or more than four vertices remaining after optimisation, is reported and
            // skipped.
            if (nop == 1 || nop > 4)
            {
                Tools.WorkingEditor.WriteMessage("选择的边线点数：" + nop.ToString() + "都不符合一级钢筋构建要求(2点或4点)");
                return;


            }

            if (!pl.Closed)
            {
                // When valid is false, the width test is bypassed and any open polyline passes.
                if (((valid) && (pl.GetStartWidthAt(0) > 14 || pl.ConstantWidth > 14))
                    || !valid)
                {
                    var ep = pl.GetPoint3dAt(0);
                    var ep2 = pl.GetPoint3dAt(1);
                    // Four vertices take the middle edge, vertices 1–2. Three vertices take the
                    // longer of the two edges, so edges of 300 and 800 give vertices 1–2. Two
                    // vertices keep the single edge.
                    if (nop == 4)
                    {
                        ep = pl.GetPoint3dAt(1);
                        ep2 = pl.GetPoint3dAt(2);
                    }
                    else if (nop == 3)//优化：钢筋线连续取大边
                    {
                        var vd1 = pl.GetPoint3dAt(0) - pl.GetPoint3dAt(1);
                        var vd2 = pl.GetPoint3dAt(1) - pl.GetPoint3dAt(2);
                        if (vd1.Length < vd2.Length)
                        {
                            ep = pl.GetPoint3dAt(1);
                            ep2 = pl.GetPoint3dAt(2);
                        }
                    }
                    //过短的钢筋线不处理
                    var vd = ep - ep2;
                    // Segments shorter than 400 are dropped without a message.
                    if (vd.Length < 400)
                    {
                        return;
                    }
                    GJLineS2ds.Add(Tools.Point2dToLineS2d(Tools.ToPoint2d(ep), Tools.ToPoint2d(ep2)));
                }

            }
        }

        //筛选束筋线指定图层
        [CommandMethod("SelGaiJinLayers")]
        public void SelGaiJinLayers()
        {
            // Prompting happens only while no layers are recorded; otherwise the method goes
            // straight to sending the command.
            if (layerNames.Count == 0)
            {
                Transaction trans = Tools.WorkingTransaction();
                try
                {
                    string Prompt_Information = "选择要监测的钢筋图层(取消即退出)";

                    if (EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_(Prompt_Information);
                    }
                    // Each single pick hides the picked entity's layer and records its name, so
                    // repeated picks reach objects on other layers. The loop ends on cancel.
                    while (true)
                    {
                        PromptSelectionOptions prso = new PromptSelectionOptions();
                        prso.MessageForAdding = Prompt_Information;
                        prso.SingleOnly = true;
                        PromptSelectionResult selRes = Tools.WorkingEditor.GetSelection(prso);
                        if (selRes.Status != PromptStatus.OK)
                            break;

                        for (int i = 0; i < selRes.Value.Count; i++)
                        {
                            ObjectId OID = selRes.Value[i].ObjectId;
                            var ent = (Entity)OID.GetObject(OpenMode.ForRead);
                            LayerTools.HiddenLayer(ent.LayerId);
                            layerNames.Add(ent.Layer);
                        }
                    }
                    // Duplicates from picking the same layer twice are removed, and each recorded
                    // layer is shown again before commit.
                    layerNames = layerNames.Distinct().ToList();
                    if (layerNames.Count == 0)
                        return;
                    foreach (var item in layerNames)
                    {
                        LayerTools.ShowLayer(item);
                    }
                    trans.Commit();
                }
                finally { if (trans != null) { trans.Dispose(); } }
            }
            if (layerNames.Count != 0)
                Tools.WorkingDocument.SendStringToExecute(BZ_Civil_3D.CMD.BD_MESH_CLEAR, false, false, false);
        }


        //优化选择多段线，选择边线的多段线会设置为边线图层，钢筋线设置为0图层
        private void button3_Click(object sender, EventArgs e)
        {
            // Queues the OPTPL command with echo on.
            Tools.WorkingDocument.SendStringToExecute(AllFunction.CMD.OPTPL, true, false, false);
        }
        //敲定单根钢筋图层
        private void button1_Click(object sender, EventArgs e)
        {
            // The handler runs from the form, outside a command context, so the document is locked
            // while the current layer is changed. The lock is released before the next command is
            // queued.
            DocumentLock l = Tools.WorkingDocument.LockDocument();
            Transaction trans = Tools.WorkingTransaction();
            try
            {
                LayerTools.SetCurrentLayer(Tools.WorkingDatabase, AutoDraw.LayerName_FenBuJin);
                trans.Commit();
            }
            finally { if (trans != null) { trans.Dispose(); } }
            l.Dispose();
            Tools.WorkingDocument.SendStringToExecute(BaoZhu.CMD.BZFBJ, false, false, false);

        }

        /// <summary>
        /// 设置边线参数
        /// </summary>
        [CommandMethod("PickFenBuJin")]
        public void PickFenBuJin()
        {
            #region 用户自定义钢筋线的端点
            // Up to two rounds of up to four points each are collected. A round is kept only with
            // exactly 2 or 4 points, and cancelling before any round is kept exits the command.
            List<List<Point2d>> lists_pts = new List<List<Point2d>>();
            for (int count = 1; count <= 2; count++)
            {
                List<Point2d> list_pts = new List<Point2d>();
                for (int i = 1; i <= 4; i++)
                {
                    PromptPointOptions PPO = new PromptPointOptions($"选择第{count}根边线钢筋端点{i}");
                    if (list_pts.Count > 0)
                    {
                        // From the second point on, the prompt rubber-bands from the last picked
                        // point.
                        PPO.BasePoint = Tools.ToPoint3d(list_pts.Last());
                        PPO.UseBasePoint = true;
                    }
                    // With AllowNone, pressing Enter ends the current round early, in the same way
                    // as cancelling.
                    PPO.AllowNone = true;
                    PromptPointResult PPR = Tools.WorkingEditor.GetPoint(PPO);
                    if (PPR.Status != PromptStatus.OK)
                    {
                        if (lists_pts.Count == 0)
                        {
                            return;
                        }
                        break;
                    }
                    list_pts.Add(Tools.ToPoint2d(PPR.Value));
                }

                if (list_pts.Count == 2 || list_pts.Count == 4)
                {
                    lists_pts.Add(list_pts);
                }
            }
            #endregion

            #region 生成分布筋

            // Drawing needs both rounds kept, with four points in the first round; otherwise only
            // the refresh and the command below run.
            if (lists_pts.Count > 1 && lists_pts[0].Count == 4)
            {
                Transaction trans = Tools.WorkingTransaction();
                try
                {

                    var ids = DateTime.Now;
                    // The id comes from the current time as an OLE date scaled by 100000.
                    Ban_FenBuJin bfbj = new Ban_FenBuJin((long)(ids.ToOADate() * 100000), "", "文字钢筋");

                    var ls2d_1 = new LineSegment2d(lists_pts[0][0], lists_pts[0][1]);
                    var vd1 = ls2d_1.Direction;
                    // The first round's points are projected onto the line through its first two
                    // points, extended by 15000 at each end.
                    var lspts_1 = bfbj.ProjectPoints(lists_pts[0], 
                        new LineSegment2d(ls2d_1.StartPoint.Add(-vd1 * 15000), ls2d_1.EndPoint.Add(vd1 * 15000)));
                    //生成指引线
                    List<Tuple<Point2d, int>> lspts_1_1 = new List<Tuple<Point2d, int>>();
                    for (int i = 0; i < lspts_1.Count; i++)
                    {
                        // The first and last projected points are flagged 1 and interior points 0;
                        // the second list uses the same flags.
                        lspts_1_1.Add(Tuple.Create(lspts_1[i], (i == 0 || i == lspts_1.Count - 1) ? 1 : 0));
                    }

                    // The second round is projected onto the perpendicular through the first
                    // line's start point, extended by 15000 each way.
                    var vd2 = Tools.RotateLeft90(vd1);
                    var lspts_2 = bfbj.ProjectPoints(lists_pts[1],
                        new LineSegment2d(ls2d_1.StartPoint.Add(-vd2 * 15000), ls2d_1.StartPoint.Add(vd2 * 15000)));
                    //生成指引线
                    List<Tuple<Point2d, int>> lspts_2_2 = new List<Tuple<Point2d, int>>();
                    for (int i = 0; i < lspts_2.Count; i++)
                    {
                        lspts_2_2.Add(Tuple.Create(lspts_2[i], (i == 0 || i == lspts_2.Count - 1) ? 1 : 0));
                    }



                    // The display style setting chooses between a text frame and plain lines for
                    // the same point lists.
                    if (EBan.Current.XSFS_FBJ == XSFS_FBJ.文字框)
                        bfbj.DrawTextFrame(trans, lspts_1_1, lspts_2_2);
                    else
                        bfbj.DrawLines(trans, lspts_1_1, lspts_2_2);
                    trans.Commit();
                }
                finally { if (trans != null) { trans.Dispose(); } }
            }
            #endregion
            ShowCurrentBan();
            Tools.WorkingDocument.SendStringToExecute(BaoZhu.CMD.TBFBJ, false, false, false);
        }

        //转换文字钢筋
        private void button2_Click(object sender, EventArgs e)
        {
            // The trailing space in the string acts as Enter, so the command runs.
            Tools.WorkingDocument.SendStringToExecute("OneSToFBJin ", false, false, false);
        }

        //设置文字钢筋
        /// <summary>
        /// 转换文字为钢筋线
        /// </summary>
        [CommandMethod("OneSToFBJin")]
        public void OneSToFBJin()
        {
            PromptSelectionOptions prso = new PromptSelectionOptions();
            prso.MessageForAdding = "选择文字钢筋引线";
            List<TypedValue> FlterList = new List<TypedValue>();
            // The filter uses layer only, so any entity type on these four layers can be selected.
            FlterList.Add(new TypedValue((int)DxfCode.Operator, "<OR"));
            FlterList.Add(new TypedValue((int)DxfCode.LayerName, AutoDraw.LayerName_BanBorder));
            FlterList.Add(new TypedValue((int)DxfCode.LayerName, AutoDraw.LayerName_GaiJin));
            FlterList.Add(new TypedValue((int)DxfCode.LayerName, AutoDraw.LayerName_FenBuJin));
            FlterList.Add(new TypedValue((int)DxfCode.LayerName, AutoDraw.LayerName_WenDuJin));

            FlterList.Add(new TypedValue((int)DxfCode.Operator, "OR>"));
            SelectionFilter sf = new SelectionFilter(FlterList.ToArray());
            PromptSelectionResult selRes = Tools.WorkingEditor.GetSelection(prso, sf);
            if (selRes.Status != PromptStatus.OK)
            {
                return;
            }
            List<Polyline> polylines = new List<Polyline>();
            List<LineSegment2d> ZhiyinLS2ds = new List<LineSegment2d>();
            Transaction trans = Tools.WorkingTransaction();
            try
            {


                for (int i = 0; i < selRes.Value.Count; i++)
                {
                    ObjectId OID = selRes.Value[i].ObjectId;
                    // Entities are opened for write because duplicates are erased and elevations
                    // are reset in place.
                    var ent = (Entity)OID.GetObject(OpenMode.ForWrite);
                    var pl = ent as Polyline;
                    if (pl != null)
                    {
                        //剔除重叠线条
                        var lsvMid = pl.GeometricExtents.Centre();
                        var plength = pl.Length;
                        var Repeated = false;
                        for (int r = 0; r < polylines.Count; r++)
                        {
                            var lsvMid2 = polylines[r].GeometricExtents.Centre();
                            var plength2 = polylines[r].Length;

                            var vector = lsvMid - lsvMid2;
                            // A polyline counts as a duplicate when its extents centre is within 5
                            // of a kept one and the lengths differ by less than 50. For example,
                            // centres 3 apart with lengths 1200 and 1230 mean the later polyline
                            // is erased.
                            if (vector.Length < 5 && Math.Abs(plength - plength2) < 50)
                            {
                                Repeated = true;
                                ent.Erase();
                                break;
                            }
                        }
                        if (!Repeated)
                        {
                            if (pl.Elevation != 0)
                            {
                                // Elevation is flattened to 0 before the polyline is kept for
                                // drawing.
                                pl.Elevation = 0;
                            }
                            polylines.Add(pl);
                        }
                        continue;
                    }
                    var line = ent as Line;
                    if (line != null)//是指引线
                    {
                        // Every selected line becomes a leader segment, and the whole list is
                        // passed to each polyline's drawing call.
                        ZhiyinLS2ds.Add(new LineSegment2d(Tools.ToPoint2d(line.StartPoint), Tools.ToPoint2d(line.EndPoint)));
                        continue;
                    }
                    var text = ent as DBText;
                    if (text != null)
                    {
                        if (!text.IsWriteEnabled)
                            text.UpgradeOpen();
                        // Selected texts are erased rather than reused.
                        text.Erase(true);
                        continue;
                    }
                }
                //处理起始号

                string[] BH = Tools.SplitBianHao(EBan.Current.BH_PB);
                // BH[1] is the numeric part used as the counter, and an empty BH[1] turns
                // numbering off. Each bar gets BH[0] + number + BH[3].
                int bh_shu = BH[1].Length > 0 ? Convert.ToInt32(BH[1]) : 0;
                //添加返回的文字编号
                var ids = DateTime.Now;
                // One time-based id is taken here and incremented per drawn bar, so ids in one run
                // are consecutive.
                long bzxid = (long)(ids.ToOADate() * 100000);
                for (int i = 0; i < polylines.Count; i++)
                {
                    Ban_FenBuJin bfbj = new Ban_FenBuJin(bzxid, "", "文字钢筋");
                    if (BH[1].Length > 0)
                    {
                        bfbj.BianHao = BH[0] + bh_shu.ToString() + BH[3];
                    }
                    try
                    {
                        // When Isckecked is set, a third XData value above 10 builds the key "（" +
                        // value for BanTableData. If the key is found, its string sets the bar
                        // spacing.
                        if (Isckecked)
                        {
                            var rbs = polylines[i].GetXDataForApplication(AutoDraw.AppName)?.AsArray();

                            if (rbs != null && (int)rbs[2].Value > 10)
                            {
                                EBan.Current.BanTableData.TryGetValue("（" + rbs[2].Value, out string sb);
                                if (sb != null)
                                    bfbj.GangJinZhiJu = new GangJinS(sb);

                            }
                        }

                        if (EBan.Current.XSFS_FBJ == XSFS_FBJ.文字框)
                        {
                            bfbj.DrawByRectangle(trans, polylines[i], ZhiyinLS2ds);
                        }
                        else
                        {
                            bfbj.DrawByPolyline(trans, polylines[i], ZhiyinLS2ds);
                        }
                        //创建好后，钢筋图层添加起始变号
                        bzxid++;
                        bh_shu++;
                    }
                    catch (System.Exception ex)
                    {
                        Tools.WorkingEditor.WriteMessage(ex.Message);
                    }
                }
                trans.Commit();
                // The next unused number is stored back with BH[2] inserted. For example, with
                // BH[1] = "3" and three successful bars, the bars get 3, 4 and 5 and the stored
                // number is 6.
                if (BH[1].Length > 0)
                {
                    EBan.Current.BH_PB = BH[0] + bh_shu.ToString() + BH[2] + BH[3];
                    main_Ban.ShowCurrentBan();
                }

                // TBFBJ is queued after the commit, even when no polyline was drawn.
                Tools.WorkingDocument.SendStringToExecute(BaoZhu.CMD.TBFBJ, false, false, false);
            }
            finally { if (trans != null) { trans.Dispose(); } }

        }
    }
}
