/*
 * Drives drawing and numbering in AutoCAD from the QiangJiSuan panel. A button queues the DrawLJ
 * command, which builds a Q_LiJin from two picked points and queues itself again, so drawing
 * repeats until a prompt is cancelled. ExpandLine moves a line onto the centreline between two
 * parallel polylines found on either side of it. When the property grid's context menu opens, it
 * shows a different set of items for each row and saves the row and its value in gridItem and
 * ItemValue, which the menu click handlers read later. EJQLJBH gives numbers to selected lines in
 * position order, then prompts again with the next number until the selection is empty or
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Tool;
using CADDraw.Shape;
using CADDraw.Control;
using CADDraw.Attributes;



namespace CADDraw
{
    /// <summary>
    /// 墙技术
    /// </summary>
    public partial class QiangJiSuan : UserControl
    {
        #region 绘制墙线
        private void button6_Click(object sender, EventArgs e)
        {
            // Clearing the previous number means DrawLJ builds with an empty QiangBH when the
            // checkbox is off.
            QiangBH = "";

            if (checkBox_开启截面_测量.Checked)
            {
                // With the checkbox on, the command text goes to GetQiangBH instead of being
                // queued directly here.
                GetQiangBH("DrawLJ\n");
            }
            else
            {
                // SendStringToExecute queues the command, which runs in the document's command
                // context after this handler returns.
                Tools.WorkingDocument.SendStringToExecute("DrawLJ\n", false, false, false);
            }
        }

        /// <summary>
        /// Each run takes one pair of points, flattens both to Z = 0, builds a Q_LiJin with the
        /// current QiangBH and queues itself again. Cancelling or pressing Enter at either prompt
        /// returns before the re-queue, which is the only way the loop ends.
        /// </summary>
        [CommandMethod("DrawLJ")]
        public void DrawLJ()
        {
            Point3dCollection plylinePointCollection = new Point3dCollection();//插入点

            PromptPointOptions opt = new PromptPointOptions("\n输入第一点");
            // With AllowNone set, pressing Enter gives a non-OK status, so it stops the command
            // like Esc does.
            opt.AllowNone = true;
            PromptPointResult result = Tools.WorkingEditor.GetPoint(opt);
            if (result.Status != PromptStatus.OK) return;
            plylinePointCollection.Add(new Point3d(result.Value.X, result.Value.Y, 0));//将pt1添加到点集合中
            {
                PromptPointOptions ptOption = new PromptPointOptions("\n输入下一点");
                ptOption.AllowNone = true;
                // Using the last point as the base point shows a rubber-band line from the first
                // point while the second is picked.
                ptOption.BasePoint = plylinePointCollection[plylinePointCollection.Count - 1];
                ptOption.UseBasePoint = true;
                PromptPointResult ptResult = Tools.WorkingEditor.GetPoint(ptOption);
                if (ptResult.Status != PromptStatus.OK) return;
                plylinePointCollection.Add(new Point3d(ptResult.Value.X, ptResult.Value.Y, 0));//将pt2添加到点集合中
            }

            // This check is reached only after both prompts succeed, so the collection holds
            // exactly two points here.
            if (plylinePointCollection.Count == 2)
            {
                Q_LiJin q = new Q_LiJin(plylinePointCollection[0], plylinePointCollection[1], QiangBH);
            }
            // Re-queuing, rather than looping inside the method, lets each segment finish as its
            // own command before the next one starts.
            Tools.WorkingDocument.SendStringToExecute("DrawLJ\n", false, false, false);
        }
        #endregion

        #region 将一条直线扩大
        /// <summary>
        /// Searches a band `width` wide on each side of the line for parallel polylines. If it
        /// finds one on each side, spaced more than width/2 and less than width*1.5 apart, it
        /// projects the line onto the midline between them. Example: with width 200, edges 240
        /// apart pass the check and the line moves to 120 from each edge. LineS2dRectify is applied
        /// in every case.
        /// </summary>
        private LineSegment2d ExpandLine(LineSegment2d line, int width)
        {

            var direction = ((LinearEntity2d)line).Direction;
            // Rotating the direction by 90 degrees gives the unit normal that sets how far the
            // search rectangle reaches.
            var normal = direction.RotateBy(Math.PI / 2);
            Point3dCollection corners = new Point3dCollection();
            corners.Add(line.StartPoint.ToPoint3d());//corners[0]
            corners.Add(line.EndPoint.ToPoint3d());//corners[1]
            corners.Add((line.EndPoint + normal * width).ToPoint3d());//corners[2]
            corners.Add((line.StartPoint + normal * width).ToPoint3d());//corners[3]

            // SelectWindowPolygon picks only entities lying wholly inside the rectangle, and the
            // filter keeps lightweight polylines on the normal side.
            var firstSide = Tools.WorkingEditor.SelectWindowPolygon(corners, new SelectionFilter(new TypedValue[] { new TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LwPolyline") }));
            if (firstSide.Value != null && firstSide.Value.Count > 0)
            {
                // Corners 0 and 1 stay on the line, so overwriting only 2 and 3 mirrors the
                // rectangle to the opposite side.
                corners[2] = (line.EndPoint - normal * width).ToPoint3d();
                corners[3] = (line.StartPoint - normal * width).ToPoint3d();
                // The wildcard type filter matches any polyline kind, but the cast in the loop
                // below skips any that are not a Polyline.
                var secondSide = Tools.WorkingEditor.SelectWindowPolygon(corners, new SelectionFilter(new TypedValue[] { new TypedValue((int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "*POLYLINE") }));
                if (secondSide.Value != null && secondSide.Value.Count > 0)
                {
                    Transaction pTrans = Tools.WorkingTransaction();
                    try
                    {
                        List<LineSegment2d> nearst = new List<LineSegment2d>();
                        Point2d position = new Point2d();
                        foreach (SelectedObject item in firstSide.Value)
                        {
                            var Pline = pTrans.GetObject(item.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            // Pieces 150 long or shorter are ignored. Only the start-to-end chord
                            // is compared, so a bent polyline counts as a straight segment.
                            if (Pline != null && Pline.Length > 150)
                            {
                                LineSegment2d temp = new LineSegment2d(Pline.StartPoint.ToPoint2d(), Pline.EndPoint.ToPoint2d());
                                if (((LinearEntity2d)line).IsParallelTo(temp, new Tolerance(0.1, 10d)))
                                {
                                    nearst.Add(temp);
                                    // Only the first parallel edge found on the first side is
                                    // used.
                                    break;
                                }
                            }
                        }
                        if (nearst.Count > 0)
                        {
                            foreach (SelectedObject item in secondSide.Value)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Polyline pLine = pTrans.GetObject(item.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                                if (pLine != null && pLine.Length > 150)
                                {
                                    LineSegment2d temp = new LineSegment2d(pLine.StartPoint.ToPoint2d(), pLine.EndPoint.ToPoint2d());
                                    if (((LinearEntity2d)line).IsParallelTo(temp, new Tolerance(0.1, 10d)))
                                    {
                                        Tuple<Point2d, double> t = nearst[0].StartPoint.GetPerpendicularFoot(temp.StartPoint, temp.EndPoint); //计算点到线的距离，最近点，
                                        // width/2 is integer division, so for an odd width such as
                                        // 201 the lower bound is 100.
                                        if (t.Item2 > width / 2 && t.Item2 < width * 1.5)//小于最少墙厚的一半小于最大厚度1.5
                                        {
                                            // The midpoint between the first edge's start and its
                                            // foot on the second edge lies on the wall's
                                            // centreline.
                                            position = Tools.MidPoint(nearst[0].StartPoint, t.Item1).ToPoint2d();
                                            var dir = ((LinearEntity2d)nearst[0]).Direction;
                                            // The guide runs one line length each way from that
                                            // point, so both endpoint projections land on it.
                                            LineSegment2d newTemp = new LineSegment2d(position + (-dir * line.Length), position + dir * line.Length);
                                            // Each endpoint is dropped perpendicular onto the
                                            // centreline, which moves the line sideways without
                                            // turning it.
                                            line = new LineSegment2d(line.StartPoint.GetProjectedPoint( newTemp), line.EndPoint.GetProjectedPoint(newTemp));
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }
                    finally
                    {
                        // The transaction is used only for reads and is disposed without a commit.
                        if (pTrans!=null)
                        {
                            pTrans.Dispose();
                        }
                    }

                }
            }

            // Runs even when no pair of edges was found, so the returned line is always rectified.
            Tools.LineS2dRectify(ref line);
            return line;
        }
        #endregion

        /// <summary>
        /// Labels are checked in order and the first match wins. For a row matching none, the menu
        /// is cancelled and does not appear.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            string label = propertyGrid1.SelectedGridItem.Label;
            if (label.Contains("编号"))
            {
                Changev(e, new int[] { 18, 20 });
            }
            else if (label.Contains("立筋▼"))
            {
                Changev(e, new int[] { 16, 17 });
            }
            else if (label.Contains("上接"))
            {
                Changev(e, new int[] { 0, 7, 8, 19, 16, 17 });
            }
            else if (label.Contains("下插"))
            {
                Changev(e, new int[] { 4, 19, 16, 17 });
            }
            else if (label.Contains("水平筋▼"))
            {
                Changev(e, new int[] { 16, 17 });
            }
            else if (label.Contains("层高"))
            {
                Changev(e, new int[] { 15 });
            }
            else if (label.Contains("绘制排布图"))
            {
                Changev(e, new int[] { 13 });
            }
            else if (label.Contains("内墙柱高"))
            {
                Changev(e, new int[] { 6 });
            }
            else if (label.Contains("构件截面尺寸"))
            {
                Changev(e, new int[] { 10, 11, 12 });
            }
            else if (label.Contains("门窗类型"))
            {
                Changev(e, new int[] { 7 });
            }
            else if (label.Contains("门窗横断面"))
            {
                Changev(e, new int[] { 7, 13, 14 });
            }
            else if (label.Contains("借Q历"))
            {
                Changev(e, new int[] { 19 });
            }
            else
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Shows only the menu items whose indexes are listed. It also records the grid row and its
        /// value so the later click handlers act on the row that was right-clicked.
        /// </summary>
        private void Changev(CancelEventArgs e,int[] cminus)
        {
            // Indexes 0 to 20 are visited, so the strip must hold at least 21 items.
            for (int i = 0; i < 21; i++)
            {
                if (cminus.Contains(i))
                {
                    contextMenuStrip1.Items[i].Visible = true;
                }
                else
                {
                    contextMenuStrip1.Items[i].Visible = false;
                }  
            }
            // Saved here because the grid's selection can change before a menu item is clicked.
            gridItem = propertyGrid1.SelectedGridItem;
            QiangJiSuan.ItemValue = propertyGrid1.SelectedGridItem.Value.ToString();
            e.Cancel = false;
        }
        private void toolStripButton1_MouseDown(object send, MouseEventArgs e)
        {
            if (e.Button==MouseButtons.Right)
            {
                // A right click resets the number to its starting value before it is processed. A
                // left click continues from the current number.
                EQiangMenu.Current.SPJ_Number = "1#墙";
            }
            Tools.WorkingDocument.LockDocument();
            EQiangMenu.Current.SPJ_Number = ToolCenter.CoverBianHao(EQiangMenu.Current.SPJ_Number);
            Palettes.main_QiangJiSuan.RefreshProperty();
        }

        private void LjtjBh_MouseDown(object send, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                EQiangMenu.Current.SPJ_Number = "49#垛";
            }
            Tools.WorkingDocument.LockDocument();
            // EJQLJBH keeps prompting and returns the number to use next, which is stored back and
            // shown by the refresh.
            EQiangMenu.Current.SPJ_Number = EJQLJBH(EQiangMenu.Current.SPJ_Number);
            Palettes.main_QiangJiSuan.RefreshProperty();
        }

        /// <summary>
        /// 墙线编号
        /// </summary>
        /// <param name="ExBH"></param>
        /// <returns></returns>
        public string EJQLJBH(string ExBH)
        {
            // Numbers of the "#门," form are renumbered under "#墙," instead.
            if (ExBH.Contains("#门,"))
            {
                ExBH = ExBH.Replace("#门,", "#墙,");
            }
            PromptSelectionOptions pOption = new PromptSelectionOptions();
            pOption.MessageForAdding = "\n请选择带编号" + ExBH + "的立筋";
            // A cancelled or empty selection returns the current number unchanged, which is what
            // ends the recursive prompting further down.
            PromptSelectionResult pResult = Tools.WorkingEditor.GetSelection(pOption, Tools.SelFilter("Q_线"));
            if (pResult.Status != PromptStatus.OK || pResult.Value.Count == 0)
            {
                return ExBH;
            }                                                              
            List<Q_LiJin> _list = new List<Q_LiJin>();
            Transaction pTrans= Tools.WorkingTransaction();
            try
            {
                for (int i = 0; i < pResult.Value.Count; i++)//遍历道具墙
                {
                    DBObject nObj = pTrans.GetObject(pResult.Value[i].ObjectId, OpenMode.ForWrite); //获取对象
                    ResultBuffer rbFrom = nObj.GetXDataForApplication(AutoDraw.AppName);
                    // Only lines whose attached data has the value 4 in its second slot are
                    // numbered. Other selected objects are skipped.
                    if (rbFrom != null && (short)rbFrom.AsArray()[1].Value == 4)//4为荷载类型
                    {
                        Line Eline = nObj as Line; //强制转化为狭义直线对象
                        if (Eline != null)
                        {
                            _list.Add(new Q_LiJin(Eline, rbFrom.AsArray()));
                        }
                    }
                    
                }

                if (_list.Count > 0)
                {
                    // Sorting along the axis of the first line makes the numbers follow position:
                    // by X when it is horizontal, otherwise by Y.
                    if (Tools.IsX(_list[0].Spt.ToPoint2d(), _list[0].Ept.ToPoint2d(), 0))
                    {
                        _list = _list.OrderBy(u => u.Spt.X).ToList();
                    }
                    else
                    {
                        _list = _list.OrderBy(u => u.Spt.Y).ToList();
                    }

                    // A comma form is checked first, so a number holding both a comma and a dot
                    // takes this branch.
                    if (ExBH.Contains(","))
                    {
                        string[] items = Tools.SplitBianHao(ExBH);
                        int si = Convert.ToInt32(items[1]);
                        for (int i = 0; i < _list.Count; i++)
                        {
                            if (i > 0)
                            {
                                Vector3d v3 = _list[i].Spt - _list[i - 1].Spt;
                                // Start points more than 800 apart begin a new number, and closer
                                // ones share the previous number. Example: from 5, with gaps of
                                // 300 and 900, the lines get 5, 5 and 6, and the next prompt uses
                                // 7.
                                if (v3.Length > 800)
                                {
                                    si = si + 1;
                                }
                            }
                            _list[i].BH = items[0] + si.ToString() + items[3];
                            _list[i].GetLiJin(-1);
                        }
                        // The number carried to the next prompt is one past the last number given
                        // out.
                        ExBH = items[0] + (si + 1).ToString() + items[2] + items[3];
                    }
                    else if(ExBH.Contains(".")|| ExBH == "#门"||!ExBH.Contains("#"))
                    {
                        // In this branch every selected line gets the same number. "#门" becomes
                        // empty, a number with no "#" is used as is, and a dotted number is used
                        // and then advanced by one for the next round.
                        string bhs = ExBH == "#门" ? "" : ExBH;
                        string[] items;
                        if (ExBH.Contains("."))
                        {
                            items = Tools.SplitBianHao(ExBH);
                            bhs = items[0] + items[1]+items[3];
                            ExBH = items[0] + (Convert.ToInt32(items[1]) + 1).ToString() + items[2] + items[3];
                        }
                        for (int i = 0; i < _list.Count; i++)
                        {
                            _list[i].BH = bhs;
                            _list[i].GetLiJin(-1);
                        }
                    }
                    else if(ExBH.Contains("#"))
                    {
                        // A plain "#" number is given out one per line in sorted order. Example:
                        // from 3 with three lines, they get 3, 4 and 5, and the next prompt uses
                        // 6.
                        string[] items = Tools.SplitBianHao(ExBH);
                        int si = Convert.ToInt32(items[1]);
                        for (int i = 0; i < _list.Count; i++)
                        {
                            _list[i].BH = items[0] + si.ToString() + items[3];
                            _list[i].GetLiJin(-1);
                            si = si + 1;
                        }
                        ExBH = items[0] + si.ToString() + items[2] + items[3];
                    }
                }
                // Committing before the recursive call saves this round even if a later round
                // fails.
                pTrans.Commit();
                // Calling itself with the advanced number starts the next selection round. The
                // final number comes back up through every level.
                ExBH = EJQLJBH(ExBH);
            }
            finally
            {
                if (pTrans!=null)
                {
                    pTrans.Dispose();
                }
            }
            return ExBH;
        }
        //添加Item
        private void toolStripMenuItem9_Click(object sender, EventArgs e)
        {
            // The whole list is replaced with fixed defaults rather than having one entry
            // appended, and the first default is selected. Only the 水平筋 row matches by substring;
            // the others need the exact label.
            if (gridItem.Label == "立筋▼")
            {
                EQiangMenu.Current.LjList = new List<string>() { "C8@200;C8/10@200;C8@200*1,C10@200*1", "C8@200", "C8@200,C10@200" };
                EQiangMenu.Current.LJ_LiJin = EQiangMenu.Current.LjList[0];
            }
            else if (gridItem.Label == "上接▼")
            {
                EQiangMenu.Current.SjList = new List<string>() { "1.5L", "2.5L,3.5L", "2.5L+300", "套3500+150" };
                EQiangMenu.Current.LJ_ShangJie = EQiangMenu.Current.SjList[0];
            }
            else if (gridItem.Label == "下插▼")
            {
                EQiangMenu.Current.XcList = new List<string>() { "300+1050,300+1650", "300+1500(900)", "800+1050" };
                EQiangMenu.Current.LJ_XiaCha = EQiangMenu.Current.XcList[0];
            }
            else if (gridItem.Label.Contains("水平筋▼"))
            {
                EQiangMenu.Current.SpjList = new List<string>() { "C8@200;C8/10@200;C8@200,C10@200", "C8@200", "C8@200,C10@200" };
                EQiangMenu.Current.SPJ_PJ = EQiangMenu.Current.SpjList[0];
            }
            // Assigning the object again makes the grid re-read the changed lists and values.
            propertyGrid1.SelectedObject = EQiangMenu.Current;
        }
        //删除Item
        private void toolStripMenuItem12_Click(object sender, EventArgs e)
        {
            if (gridItem.Label == "立筋▼")
            {
                // ItemValue holds the value the row had when the menu opened. If the list becomes
                // empty, the property keeps its old value.
                EQiangMenu.Current.LjList.Remove(ItemValue);
                if (EQiangMenu.Current.LjList.Count>0)
                {
                    EQiangMenu.Current.LJ_LiJin = EQiangMenu.Current.LjList[0];
                }
            }
            else if (gridItem.Label == "上接▼")
            {
                EQiangMenu.Current.SjList.Remove(ItemValue);
                if (EQiangMenu.Current.SjList.Count > 0)
                {
                    EQiangMenu.Current.LJ_ShangJie = EQiangMenu.Current.SjList[0];
                }
            }
            else if (gridItem.Label == "下插▼")
            {
                EQiangMenu.Current.XcList.Remove(ItemValue);
                if (EQiangMenu.Current.XcList.Count > 0)
                {
                    EQiangMenu.Current.LJ_XiaCha = EQiangMenu.Current.XcList[0];
                }
            }
            else if (gridItem.Label.Contains("水平筋▼"))
            {
                EQiangMenu.Current.SpjList.Remove(ItemValue);
                if (EQiangMenu.Current.SpjList.Count > 0)
                {
                    EQiangMenu.Current.SPJ_PJ = EQiangMenu.Current.SpjList[0];
                }
            }
            propertyGrid1.SelectedObject = EQiangMenu.Current;
        }

        private void toolStripMenuItem13_Click(object sender, EventArgs e)
        {
            // Queues the DrawSPJ command, which runs after this handler returns.
            Tools.WorkingDocument.SendStringToExecute("DrawSPJ\n", false, false, false);
        }

        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            // The value of the row that was right-clicked is passed through ETreeView.ZG before
            // JL_Define is queued.
            ETreeView.ZG = ItemValue;
            Tools.WorkingDocument.SendStringToExecute("JL_Define\n", false, false, false);
        }
    }
}
