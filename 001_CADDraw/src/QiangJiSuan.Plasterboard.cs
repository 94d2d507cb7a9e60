/*
 * Lets the user draw plasterboard wall blocks (Q_SPJ) and Q_LiJin items in AutoCAD. Clicking the
 * button in DrawSPJ_MouseClick sets the current layer and records whether the right button was
 * used. It may then call GetQiangBH to pick a wall-number text. Either path ends by queuing the
 * DrawSPJ command. DrawSPJ collects picked points and may replace them with the points where a
 * fence line crosses tagged entities; Calc_point2s and CalcIntersectWith gather those points. It
 * sorts and pairs the points, inserts the blocks, and queues "Draw5 ". DrawQiangInfos draws a
 * ready list of walls in batch: it groups them by direction, merges collinear walls, adjusts ends
 * where the two directions meet, then draws. Several methods share isDrawLJ, QiangBH and the
 * numbering template EQiangMenu.Current.SPJ_Number.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;

using System.Linq;
using System.Runtime.CompilerServices;
using CADDraw.Tool;
using CADDraw.Attributes;
using CADDraw.Shape;

namespace CADDraw
{
    /// <summary>
    /// 墙计算器
    /// </summary>
    public partial class QiangJiSuan : UserControl
    {
        /// <summary>
        /// 按方向分组绘制墙体
        /// </summary>
        /// <param name="infos"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawQiangInfos(List<QiangInfo> infos)
        {
            using (Transaction trans = Tools.WorkingTransaction())
            {
                // Holds one list of walls per direction, each sorted along its own axis. An empty
                // direction is not added, so groups[0] is the Y list when there are no X walls.
                List<List<QiangInfo>> groups = new List<List<QiangInfo>>();
                List<QiangInfo> xInfos = infos.FindAll(x => Tools.IsX(x.S1, 0));
                List<QiangInfo> yInfos = infos.FindAll(x => !Tools.IsX(x.S1, 0));
                if (xInfos.Count > 0)
                    groups.Add(xInfos.OrderBy(x => x.S1.StartPoint.X).ToList());
                if (yInfos.Count > 0)
                    groups.Add(yInfos.OrderBy(x => x.S1.StartPoint.Y).ToList());

                //合并共线的墙体
                foreach (List<QiangInfo> group in groups)
                {
                    // Because each group is sorted by start coordinate, the merge only has to look
                    // forward from each wall.
                    for (int g = 0; g < group.Count; g++)
                    {
                        QiangInfo current = group[g];
                        // QiangH of zero or less marks a wall that was absorbed into an earlier
                        // one. Every later step skips such walls.
                        if (current.QiangH <= 0)
                            continue;
                        for (int h = g + 1; h < group.Count; h++)
                        {
                            QiangInfo next = group[h];
                            // Merges when the heights differ by less than 20, the level strings
                            // match or next's are empty, and next's start lies within 10 of
                            // current's line. Example: current runs (0,0)-(1000,0) and next starts
                            // at (1005,3), so the distance is 3 and they merge.
                            if (Math.Abs(current.QiangH - next.QiangH) < 20
                                && (next.QiangLevel.Length == 0 || next.QiangLevel == current.QiangLevel)
                                && (next.Level.Length == 0 || next.Level == current.Level)
                                && Tools.GetPerpendicularFoot(next.S1.StartPoint, current.S1.StartPoint, current.S1.EndPoint, 10).Item2 < 10)
                            {
                                // The merged wall keeps current's start and left-end code but
                                // takes next's end and right-end code. Current's segment is now
                                // longer, so later walls are tested against the extended line and
                                // whole chains collapse into one.
                                current.S1 = new LineSegment2d(current.S1.StartPoint, next.S1.EndPoint);
                                current.RQH = next.RQH;
                                // Only the first UD entry of the absorbed wall is carried over.
                                if (next.UD.Count > 0)
                                    current.UD.Add(next.UD[0]);
                                next.QiangH = 0;
                            }
                        }
                    }
                }

                //处理两个方向墙体的交接
                if (groups.Count > 1)
                {
                    // Only runs when both directions exist. Each wall of the first group is tested
                    // against each wall of the second group.
                    for (int i = 0; i < groups[0].Count; i++)
                    {
                        QiangInfo first = groups[0][i];
                        if (first.QiangH <= 0 || !IsJoinWanGou(first))
                            continue;
                        for (int m = 0; m < groups[1].Count; m++)
                        {
                            QiangInfo second = groups[1][m];
                            if (second.QiangH <= 0 || !IsJoinWanGou(second))
                                continue;
                            // A null result means the two segments do not meet, so that pair is
                            // skipped.
                            Point2d[] pts = first.S1.IntersectWith(second.S1);
                            if (pts == null)
                                continue;

                            // Only the end within 300 of the crossing changes, and only codes
                            // below 5 are multiplied, so each end changes at most once. Example:
                            // LQH 3 becomes 30. After that, IsJoinWanGou fails for this wall
                            // unless its other end still qualifies, so later crossings leave it
                            // alone.
                            if ((pts[0] - first.S1.StartPoint).Length < 300 && first.LQH < 5)
                                first.LQH *= 10;
                            else if ((pts[0] - first.S1.EndPoint).Length < 300 && first.RQH < 5)
                                first.RQH *= 10;

                            if ((pts[0] - second.S1.StartPoint).Length < 300 && second.LQH < 5)
                                second.LQH *= 10;
                            else if ((pts[0] - second.S1.EndPoint).Length < 300 && second.RQH < 5)
                                second.RQH *= 10;
                        }
                    }
                }

                foreach (List<QiangInfo> group in groups)
                {
                    foreach (QiangInfo info in group)
                    {
                        if (info.QiangH <= 0)
                            continue;
                        // An empty dic_Qiang_Key gives every wall an empty number; otherwise the
                        // wall's Level string is used.
                        string qiangBH = dic_Qiang_Key.Length <= 0 ? "" : info.Level;
                        new Q_SPJ(info, qiangBH, true).InsertBlock();//绘制石膏板
                        // Each stored UD segment is passed to Q_LiJin with the same wall number.
                        for (int w = 0; w < info.UD.Count; w++)
                        {
                            new Q_LiJin(Tools.ToPoint3d(info.UD[w].StartPoint), Tools.ToPoint3d(info.UD[w].EndPoint), qiangBH);
                        }
                        // When the template holds the marker, its numeric part goes up by one
                        // after each wall, so walls get consecutive numbers. Convert.ToInt32
                        // throws if fd[1] is not numeric.
                        if (EQiangMenu.Current.SPJ_Number.Contains("<墙编号"))
                        {
                            string[] fd = Tools.SplitBianHao(EQiangMenu.Current.SPJ_Number);
                            EQiangMenu.Current.SPJ_Number = fd[0] + (Convert.ToInt32(fd[1]) + 1).ToString() + fd[2] + fd[3];
                        }
                    }
                }
                trans.Commit();
                // Reassigning SelectedObject makes the grid show the updated number.
                propertyGrid1.SelectedObject = EQiangMenu.Current;
            }
        }

        /// <summary>
        /// True when either end code is 1, 3 or 4. Codes already multiplied by 10 no longer match.
        /// </summary>
        private static bool IsJoinWanGou(QiangInfo info)
        {
            return info.LQH == 1 || info.LQH == 3 || info.LQH == 4
                || info.RQH == 1 || info.RQH == 3 || info.RQH == 4;
        }

        /// <summary>
        /// 绘制石膏板按钮 右键不绘制里脚
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawSPJ_MouseClick(object sender, MouseEventArgs e)
        {
            // DrawSPJ reads isDrawLJ later; a right click turns off its fence-selection step.
            if (e.Button == MouseButtons.Right)
                isDrawLJ = false;
            else
                isDrawLJ = true;

            bool isLayerSet = false;
            // The document must be locked to change the current layer from a modeless control,
            // outside a command.
            DocumentLock docLock = Tools.WorkingDocument.LockDocument();
            using (Transaction trans = Tools.WorkingTransaction())
            {
                isLayerSet = LayerTools.SetCurrentLayer(Tools.WorkingDatabase, AutoDraw.LayerName_QiangSPJ);
                trans.Commit();
            }
            docLock.Dispose();

            // Nothing is queued if the layer could not be made current.
            if (isLayerSet)
            {
                // Clears the number from the previous wall so it does not carry over.
                QiangBH = "";
                if (checkBox_开启截面_测量.Checked)
                {
                    // GetQiangBH queues the command itself after the pick, so this path returns
                    // here.
                    GetQiangBH("DrawSPJ ");
                    return;
                }
                Tools.WorkingDocument.SendStringToExecute("DrawSPJ ", false, false, false);
            }
        }

        /// <summary>
        /// 选择墙编号文字
        /// </summary>
        [CommandMethod("GetQiangBH")]
        public void GetQiangBH()
        {
            GetQiangBH("");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetQiangBH(string cmd)
        {
            // Gives the drawing window focus so the selection prompt receives keyboard and mouse
            // input.
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);//WM_SETFOCUS
            string message = "\n选择墙编号文字:";
            if (EMenu.Current.CADversion < 25)
                Tools.BoBao_(message);

            PromptSelectionOptions selectionOptions = new PromptSelectionOptions();
            selectionOptions.MessageForAdding = message;
            selectionOptions.SingleOnly = true;
            // DXF group code 0 with "TEXT" limits the pick to single-line text.
            PromptSelectionResult selectionResult = Tools.WorkingEditor.GetSelection(selectionOptions, new SelectionFilter(new TypedValue[] { new TypedValue(0, "TEXT") }));
            if (selectionResult.Status == PromptStatus.OK)
            {
                Transaction trans = Tools.WorkingTransaction();
                DBText text = selectionResult.Value[0].ObjectId.GetObject(OpenMode.ForRead) as DBText;
                if (text != null)
                {
                    try
                    {
                        // A lookup for a number missing from the table that throws is caught below
                        // and reported.
                        if (EQiangMenu.Current.QiangBiaoData.Count > 0 && EQiangMenu.Current.QiangBiaoData[text.TextString] != null)
                            QiangBH = text.TextString;
                        else
                            Tools.WorkingEditor.WriteMessage("\n墙表为空，请先在墙表中录入墙号");
                    }
                    catch (System.Exception ex)
                    {
                        Tools.WorkingEditor.WriteMessage("\n墙表中没有此墙号:" + ex.Message);
                    }
                }
                // The transaction was only used for reading and is disposed without a commit.
                trans.Dispose();
            }
            // The command is queued even if the pick was cancelled, with QiangBH left empty.
            Tools.WorkingDocument.SendStringToExecute(cmd, false, false, false);
        }

        /// <summary>
        /// 绘制石膏板命令
        /// </summary>
        [CommandMethod("DrawSPJ")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawSPJ()
        {
            List<Point2d> point2s = new List<Point2d>();


            //绘制墙体

            PromptPointOptions promptPointOptions1 = new PromptPointOptions("请指定墙的起点:");
            promptPointOptions1.AllowNone = true;
            PromptPointResult promptPointResult1 = Tools.WorkingEditor.GetPoint(promptPointOptions1);
            if (promptPointResult1.Status != PromptStatus.OK) return;
            point2s.Add(Tools.ToPoint2d(promptPointResult1.Value));

            // Accepts up to 41 further points. Enter or Esc ends input with the points taken so
            // far.
            for (int i = 0; i < 41; i++)
            {
                PromptPointOptions pointOption2 = new PromptPointOptions("请指定墙的下一个点或[撤消(U)]:");
                pointOption2.AllowNone = true;
                pointOption2.BasePoint = Tools.ToPoint3d(point2s.Last());
                pointOption2.UseBasePoint = true;
                PromptPointResult promptPointResult = Tools.WorkingEditor.GetPoint(pointOption2);
                if (promptPointResult.Status != PromptStatus.OK && i >= 0)
                {
                    break;
                }
                point2s.Add(Tools.ToPoint2d(promptPointResult.Value));
            } 
            // At least two points are needed to define a wall.
            if (point2s.Count < 2) return;

            //2023.09.08
            int SPJ_QiangHou = EQiangMenu.Current.SPJ_QiangHou;
            // When a table key and a wall number are both set, column 1 of that row replaces the
            // menu thickness. int.Parse throws on text that is not an integer.
            if (dic_Qiang_Key != "" && QiangBH != "")
                SPJ_QiangHou = int.Parse(EQiangMenu.Current.QiangBiaoData[QiangBH][1]);

            // The result is the reference line for projection, the fence selection and the sort
            // axis.
            LineSegment2d jzLineSG = ExpandLine(new LineSegment2d(point2s.First(), point2s.Last()), SPJ_QiangHou + 60);//构造一条通过墙体的直线
            // With an even count above two, every point is moved onto the reference line so the
            // pairs line up along it.
            if (point2s.Count > 2 && point2s.Count % 2 == 0)//对线段进行处理 
            {
                for (int i = 0; i < point2s.Count; i++)
                {
                    point2s[i] = Tools.GetProjectedPoint(point2s[i], jzLineSG);
                }
            }

            List<LineS2d_Q> ls2d_Qs = new List<LineS2d_Q>();
            // With only two picks and isDrawLJ set, the points are rebuilt from the geometry the
            // reference line crosses.
            if (point2s.Count == 2 && isDrawLJ == true)
            {
                // Group code 1001 matches entities carrying xdata registered under
                // AutoDraw.AppName.
                TypedValue[] acTypValAr = new TypedValue[]
                {
                    new TypedValue(-4,"<OR"),
                    new TypedValue(1001,AutoDraw.AppName),
                    new TypedValue(-4,"OR>")
                };
                Point3dCollection pts = new Point3dCollection();
                pts.Add(Tools.ToPoint3d(jzLineSG.StartPoint));
                pts.Add(Tools.ToPoint3d(jzLineSG.EndPoint));
                PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectFence(pts, new SelectionFilter(acTypValAr));
                // At least two tagged objects must be crossed; otherwise the two picked points are
                // kept.
                if (promptSelectionResult.Status == PromptStatus.OK && promptSelectionResult.Value.Count > 1)
                {
                    point2s = new List<Point2d>();
                    using (Transaction trans = Tools.WorkingTransaction())
                    {
                        for (int j = 0; j < promptSelectionResult.Value.Count; j++)    //用户选择集的对象循环
                        {
                            DBObject obj = promptSelectionResult.Value[j].ObjectId.GetObject(OpenMode.ForRead);
                            if (obj is Line)
                            {
                                Line line = obj as Line;
                                Calc_point2s(jzLineSG, line.StartPoint, line.EndPoint, ls2d_Qs, point2s);
                            } 
                            else if (obj is Polyline)  //多段线
                            {
                                Polyline polyline = obj as Polyline;
                                int numVertices = polyline.NumberOfVertices;

                                // Each pair of neighbouring vertices is treated as a straight
                                // segment. A closed polyline also adds the segment from its last
                                // vertex back to the first.
                                for (int n = 1; n < numVertices; n++)
                                {
                                    Calc_point2s(jzLineSG, polyline.GetPoint3dAt(n - 1), polyline.GetPoint3dAt(n), ls2d_Qs, point2s);
                                }
                                if (polyline.Closed == true)
                                {
                                    Calc_point2s(jzLineSG, polyline.GetPoint3dAt(numVertices - 1), polyline.GetPoint3dAt(0), ls2d_Qs, point2s);
                                }
                            } 
                            else if (obj is Polyline2d)  //多段线
                            {
                                Polyline2d polyline = obj as Polyline2d;
                                Point3dCollection point3s = Tools.GetPolyline2dPoints(polyline);
                                for (int n = 1; n < point3s.Count; n++)
                                {
                                    Calc_point2s(jzLineSG, point3s[n - 1], point3s[n], ls2d_Qs, point2s);
                                }
                                if (polyline.Closed == true)
                                {
                                    Calc_point2s(jzLineSG, point3s[point3s.Count - 1], point3s[0], ls2d_Qs, point2s);
                                }
                            }  
                        }
                    }

                }

            }
            
            // Points must come in pairs, one for each face of the wall.
            if (point2s.Count >= 2 && point2s.Count % 2 == 0)
            {
                //排序
                if (Tools.IsX(jzLineSG, 0))
                    point2s.Sort((x, y) => x.X.CompareTo(y.X));
                else
                    point2s.Sort((x, y) => x.Y.CompareTo(y.Y));

                // Example: sorted points with X from 0 to 2000 and duanBHC 10 give a wall from 10
                // to 1990. Direction is a unit vector, so each end moves inward by exactly
                // duanBHC.
                int duanBHC = EQiangMenu.Current.SPJ_DuanBHC;
                LineSegment2d lineSegment2d = new LineSegment2d(point2s[0], point2s[point2s.Count - 1]);
                QiangInfo qiangInfo = new QiangInfo(new LineSegment2d(lineSegment2d.StartPoint + lineSegment2d.Direction * duanBHC, lineSegment2d.EndPoint + lineSegment2d.Direction * -duanBHC), SPJ_QiangHou);
                // End codes are only computed in this mode, and only when there are at least four
                // points and at least four parallel lines.
                if (EQiangMenu.Current.SPJ_WanGouFS == "按避边进行计算" && point2s.Count > 3 && ls2d_Qs.Count > 3)
                {
                    //判断是否有与墙体平行的线
                    qiangInfo.LQH = GetEndState(ls2d_Qs, qiangInfo.V1, SPJ_QiangHou, point2s[1] + qiangInfo.D1 * -duanBHC, qiangInfo.S1.StartPoint);
                    qiangInfo.RQH = GetEndState(ls2d_Qs, qiangInfo.V1, SPJ_QiangHou, point2s[point2s.Count - 2] + qiangInfo.D1 * duanBHC, qiangInfo.S1.EndPoint);
                }
                new Q_SPJ(qiangInfo, QiangBH,false).InsertBlock();//绘制石膏板 2021.03.01

                // Walks the inner pairs (1,2), (3,4) and so on, leaving out the outermost points.
                // With six points this gives two pairs.
                for (int i = 1; i < point2s.Count - 1; i += 2)
                {
                    new Q_LiJin(Tools.ToPoint3d(point2s[i]), Tools.ToPoint3d(point2s[i + 1]), QiangBH);//绘制墙体
                }

                // Advances the numbering template exactly as in DrawQiangInfos, then refreshes the
                // palette.
                if (EQiangMenu.Current.SPJ_Number.Contains("<墙编号"))
                {
                    string[] fd = Tools.SplitBianHao(EQiangMenu.Current.SPJ_Number);
                    EQiangMenu.Current.SPJ_Number = fd[0] + (Convert.ToInt32(fd[1]) + 1).ToString() + fd[2] + fd[3];
                    Palettes.main_QiangJiSuan.RefreshProperty();//2021.03.01
                }
            }
            else
            {
                Tools.WorkingEditor.WriteMessage("点位数据没有成对出现：自动退出\n");
            }

            // "Draw5 " is queued whether or not anything was drawn.
            Tools.WorkingDocument.SendStringToExecute("Draw5 ", false, false, false);
        }


        /// <summary>
        /// 获取与墙矩心无关的交点 2020.08.24
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="point2s"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Calc_point2s(LineSegment2d a , Point3d b, Point3d d, List<LineS2d_Q> Ls2D_Qs, List<Point2d> point2s)
        {
            LineSegment2d lineSegment = new LineSegment2d(Tools.ToPoint2d(b), Tools.ToPoint2d(d));
            // Segments parallel to the reference line, within the given tolerance, are kept as
            // LineS2d_Q for the end-code check. All other segments add their crossing point
            // instead.
            if (a.IsParallelTo(lineSegment, new Tolerance(0.1, 10)))
            {
                Ls2D_Qs.Add(new LineS2d_Q(new Line(b, d)));
            }
            else
            {
                //获取相交点
                CalcIntersectWith(point2s, a, lineSegment);
            }
        }

        /// <summary>
        /// 添加相交点，与已有点距离过近的不添加
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalcIntersectWith(List<Point2d> point2s, LineSegment2d a, LineSegment2d b)
        {
            // Only the first crossing point is used.
            Point2d[] pts = a.IntersectWith(b, new Tolerance(0.1, 1));
            if (pts != null)
            {
                bool isExist = false;
                for (int i = 0; i < point2s.Count; i++)
                {
                    // Skips a point within 50 of one already stored. Example: two polyline
                    // segments meeting at a vertex on the reference line both report that spot,
                    // and it is added once.
                    if ((pts[0] - point2s[i]).Length < 50)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                    point2s.Add(pts[0]);
            }
        }
    }
}
