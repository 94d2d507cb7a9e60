/*
 * Drives a palette for laying out and converting reinforcement bars in AutoCAD. Most of its
 * buttons and menu items do no drawing themselves: they queue a command name on the active
 * document, and the command methods then prompt the user, edit entities inside a transaction and
 * commit. Settings come from the shared EFaBan.Current object shown in the property grid. The
 * static fields FB_CT_ZD, IsZDQG and inputValues carry palette choices into later command runs.
 * The border commands lay a bar grid inside a drawn or picked outline, ShengChengFaBan turns
 * selected grid lines into bar lines or a drawing through JC_ChengTai, and SuoJian_CT shortens
 * alternate interior bars; the selection-based commands re-queue themselves so picking repeats
 * until the prompt is cancelled.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Forms;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace CADDraw.Control
{
    public partial class FaBanChengTai : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FaBanChengTai()
        {
            this.InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FaBanChengTai_Load(object a, EventArgs b)
        {
            // Binds the shared EFaBan.Current object to the grid, so edits made here change the
            // same values the commands read later, such as IsDelWGX_SC, DTCL_SC and BianHao_CT.
            this.propertyGrid.SelectedObject = EFaBan.Current;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PzcctzhjButton_Click(object a, EventArgs b)
        {
            // The trailing space ends the command name on the command line, so PickFaBanBorder
            // runs as a document command instead of inside this click handler.
            Tools.WorkingDocument.SendStringToExecute("PickFaBanBorder ", false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("PickFaBanBorder")]
        public void PickFaBanBorder()
        {
            // Tools.DrawBanBianKuan supplies the outline; a null result ends the repeat chain at
            // the bottom of this method.
            Polyline polyline = Tools.DrawBanBianKuan();
            if (polyline != null)
            {
                JC_FaBan jc_FaBan = new JC_FaBan();
                // The grid is laid out from the outline's first vertex. The polyline is passed by
                // ref, so the object the grid builder leaves in it is the one that trimming and
                // redrawing use below.
                jc_FaBan.BuGangJinWangGe(ref polyline, polyline.GetPoint3dAt(0));
                // Trimming needs the static IsZDQG flag and an inset Bhc_S above 10; SCFaBanBorder
                // uses 0 instead, so an inset of 8 trims there but not here.
                if (FaBanChengTai.IsZDQG && jc_FaBan.Bhc_S > 10)
                {
                    // Edge trimming runs before breaking at openings, and both work on the same
                    // outline.
                    this.TrimBarsAlongEdges(polyline);
                    this.BreakBarsAtOpenings(polyline);
                }
                if (EFaBan.Current.IsDelWGX_SC == IsDelWGX.不删除)
                {
                    // When grid lines are kept, the outline is redrawn through DrawBBKpolyline
                    // with 10.0 as its numeric argument.
                    Tools.DrawBBKpolyline(polyline, 10.0, null, "");
                }
                // Calling itself lets the user draw the next outline straight away; the chain
                // stops only when DrawBanBianKuan returns null.
                this.PickFaBanBorder();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DfButton_MouseUp(object a, MouseEventArgs b)
        {
            // Queues SCFaBanBorder, which works on an outline that already exists instead of
            // drawing a new one.
            Tools.WorkingDocument.SendStringToExecute("SCFaBanBorder ", false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("SCFaBanBorder")]
        public void SCFaBanBorder()
        {
            PromptEntityOptions promptEntityOptions = new PromptEntityOptions("\n选择筏板边线(闭合多段线或圆):");
            promptEntityOptions.SetRejectMessage("\n必须是多段线或圆");
            // The true flag means exact type matching, so only Polyline and Circle themselves are
            // accepted; other picks show the reject message and the prompt repeats.
            promptEntityOptions.AddAllowedClass(typeof(Polyline), true);
            promptEntityOptions.AddAllowedClass(typeof(Circle), true);
            PromptEntityResult promptEntityResult = Tools.WorkingEditor.GetEntity(promptEntityOptions);
            if (promptEntityResult.Status == PromptStatus.OK)
            {
                // One transaction covers grid building and the commit. The finally block disposes
                // it, which discards the changes on any path that never reaches Commit, such as
                // the open-polyline message.
                Transaction transaction = Tools.WorkingTransaction();
                try
                {
                    JC_FaBan jc_FaBan = new JC_FaBan();
                    // Opened for write because the polyline may be closed in place below.
                    Entity entity = promptEntityResult.ObjectId.GetObject(OpenMode.ForWrite) as Entity;
                    Polyline polyline = entity as Polyline;
                    if (polyline != null)
                    {
                        // An open polyline is refused only when its ends are more than 10 units
                        // apart. A 6-unit gap passes and is closed on the next branch; a 12-unit
                        // gap shows the message and commits nothing.
                        if (!polyline.Closed && (polyline.StartPoint - polyline.EndPoint).Length > 10.0)
                        {
                            MessageBox.Show("多段线没有闭合，请先闭合筏板边线");
                        }
                        else
                        {
                            polyline.Closed = true;
                            // The grid starts from the point on the outline nearest the user's
                            // pick, with no extension past the curve ends (false).
                            jc_FaBan.BuGangJinWangGe(ref polyline, polyline.GetClosestPointTo(promptEntityResult.PickedPoint, false));
                            // Committed before trimming, so the grid is already stored when
                            // TrimBarsAlongEdges and BreakBarsAtOpenings run.
                            transaction.Commit();
                            if (FaBanChengTai.IsZDQG && jc_FaBan.Bhc_S > 0)
                            {
                                this.TrimBarsAlongEdges(polyline);
                                this.BreakBarsAtOpenings(polyline);
                            }
                            // Unlike PickFaBanBorder, this path redraws the outline only when
                            // Bhc_S is positive.
                            if (EFaBan.Current.IsDelWGX_SC == IsDelWGX.不删除 && jc_FaBan.Bhc_S > 0)
                            {
                                Tools.DrawBBKpolyline(polyline, 10.0, null, "");
                            }
                        }
                    }
                    else
                    {
                        Circle circle = entity as Circle;
                        if (circle != null)
                        {
                            // Circular outlines use a separate bar layout, which is handed the
                            // open transaction.
                            jc_FaBan.BuZhiYuanXingGangJin(transaction, circle);
                            if (EFaBan.Current.IsDelWGX_SC == IsDelWGX.不删除 && jc_FaBan.Bhc_S > 0)
                            {
                                // The inset circle has radius Radius - Bhc_S. For a radius of 5000
                                // and Bhc_S of 50 it is drawn at 4950, in blue with a 0.20 mm
                                // lineweight, on the border layer.
                                Circle circle2 = new Circle(circle.Center, Vector3d.ZAxis, circle.Radius - jc_FaBan.Bhc_S);
                                circle2.LineWeight = LineWeight.LineWeight020;
                                circle2.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Blue);
                                Tools.AddEntity(transaction, circle2, AutoDraw.LayerName_BanBorder);
                            }
                            // Commit comes after the inset circle is added, so the bar layout and
                            // the circle are stored together.
                            transaction.Commit();
                        }
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShengChengFaBanButton_MouseUp(object a, MouseEventArgs b)
        {
            // Mode 0 makes ShengChengFaBan add plain bar lines instead of drawing through
            // JC_ChengTai.
            FaBanChengTai.FB_CT_ZD = 0;
            Tools.WorkingDocument.SendStringToExecute("ShengChengFaBan ", false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AzgcMenuItem_Click(object a, EventArgs b)
        {
            FaBanChengTai.FB_CT_ZD = 0;
            Tools.WorkingDocument.SendStringToExecute("ShengChengFaBan ", false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportButton_MouseUp(object a, MouseEventArgs b)
        {
            if (b.Button == MouseButtons.Right)
            {
                // The export sort code is stored in the static ETreeView.ExportSort before SENDM
                // is queued; right clicks and other buttons choose different codes.
                ETreeView.ExportSort = "\u0040\u0052";
            }
            else
            {
                ETreeView.ExportSort = "\u0040\u0041";
            }
            Tools.WorkingDocument.SendStringToExecute("SENDM ", false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void IncreaseBianHao()
        {
            // Only numbers that contain a dash are advanced; any other number is left as it is.
            if (EFaBan.Current.BianHao_CT.Contains("-"))
            {
                string[] array = Tools.SplitBianHao(EFaBan.Current.BianHao_CT);
                // The second part is parsed and increased by one, and the other parts are kept, so
                // parts p0, "7", p2, p3 become p0 + "8" + p2 + p3. Convert.ToInt32 throws
                // FormatException if that part is not an integer.
                EFaBan.Current.BianHao_CT = array[0] + (Convert.ToInt32(array[1]) + 1).ToString() + array[2] + array[3];
                // Refreshes the palette instance after the settings object changed.
                Palettes.main_FaBanChengTai.Set_Select();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChengTaiButton_MouseUp(object a, MouseEventArgs b)
        {
            if (b.Button == MouseButtons.Right)
            {
                // A right click stores mode 2 and other buttons store mode 1 before JiSuangJiCuGJ
                // is queued. ShengChengFaBan treats mode 2 like mode 0, because it tests only for
                // 1.
                FaBanChengTai.FB_CT_ZD = 2;
            }
            else
            {
                FaBanChengTai.FB_CT_ZD = 1;
            }
            Tools.WorkingDocument.SendStringToExecute("JiSuangJiCuGJ ", false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void R146Button_MouseUp(object a, MouseEventArgs b)
        {
            // Mode 1 sends the converted shapes to JC_ChengTai.DrawSteelList instead of adding
            // plain lines.
            FaBanChengTai.FB_CT_ZD = 1;
            Tools.WorkingDocument.SendStringToExecute("ShengChengFaBan ", false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("ShengChengFaBan")]
        public void ShengChengFaBan()
        {
            // CAD versions below 25 get an extra BoBao_ notice before the normal selection prompt.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("请选择网格线");
            }
            PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
            promptSelectionOptions.MessageForAdding = "\n选择网格线:";
            Tools.WorkingDocument.LockDocument();
            PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("\u015E\u0161\u010A\u012A"));
            if (selection.Status == PromptStatus.OK)
            {
                Transaction transaction = Tools.WorkingTransaction();
                try
                {
                    // GroupBarLines splits the selection into lists of GJLine, and each non-empty
                    // list is converted on its own.
                    List<List<GJLine>> list = this.GroupBarLines(selection.Value);
                    List<SteelShape> list2 = new List<SteelShape>();
                    int i = 0;
                    while (i < list.Count)
                    {
                        if (list[i].Count > 0)
                        {
                            if (list2.Count == 0)
                            {
                                // The group's first line serves as both the receiver and the
                                // reference line. The 500.0 value and the explode flag (DTCL_SC
                                // set to 炸开) go to CreateSteelShapes, and later results are
                                // appended, so list2 ends as all shapes in group order.
                                list2 = list[i][0].CreateSteelShapes(list[i], "nenjinPingFa", list[i][0], 500.0, EFaBan.Current.DTCL_SC == IsZhaKai.炸开);
                            }
                            else
                            {
                                List<SteelShape> list3 = list[i][0].CreateSteelShapes(list[i], "nenjinPingFa", list[i][0], 500.0, EFaBan.Current.DTCL_SC == IsZhaKai.炸开);
                                int j = 0;
                                while (j < list3.Count)
                                {
                                    list2.Add(list3[j]);
                                    j++;
                                }
                            }
                        }
                        i++;
                    }
                    // A true isCancelled skips the commit, so when DrawSteelList refuses, the grid
                    // lines stay and any partial edits are discarded with the transaction.
                    bool isCancelled = false;
                    if (FaBanChengTai.FB_CT_ZD == 1)
                    {
                        if (!new JC_ChengTai().DrawSteelList(list2))
                        {
                            isCancelled = true;
                        }
                        else
                        {
                            // The number is advanced only after a successful draw.
                            FaBanChengTai.IncreaseBianHao();
                        }
                    }
                    else
                    {
                        int k = 0;
                        while (k < list2.Count)
                        {
                            string layerName;
                            // A flangeSign of exactly -1000.0 sends the line to LayerName_JK_X.
                            // Otherwise a BH containing ZBH picks LayerName_FB_X, and anything
                            // else picks LayerName_FB_Y.
                            if (list2[k].flangeSign != -1000.0)
                            {
                                if (!list2[k].BH.Contains("ZBH"))
                                {
                                    layerName = AutoDraw.LayerName_FB_Y;
                                }
                                else
                                {
                                    layerName = AutoDraw.LayerName_FB_X;
                                }
                            }
                            else
                            {
                                layerName = AutoDraw.LayerName_JK_X;
                            }
                            Line line = list2[k].GetLine(false, -2);
                            // A shape is skipped with a message when its line is shorter than 50.
                            // It is also skipped when it has SL == 1 and, on either side, more
                            // than 100 of extra length with a first segment under 50. For example,
                            // leftExtraLength 120 with leftLengths[0] at 40 is skipped even when
                            // the line is 3000 long.
                            if (line.Length < 50.0 || (list2[k].SL == 1 && ((list2[k].leftExtraLength > 100 && list2[k].leftLengths[0] < 50) || (list2[k].rightExtraLength > 100 && list2[k].rightLengths[0] < 50))))
                            {
                                Tools.WorkingEditor.WriteMessage("\n钢筋太短，未生成");
                            }
                            else
                            {
                                Tools.AddEntity(transaction, line, layerName);
                            }
                            k++;
                        }
                    }
                    if (!isCancelled)
                    {
                        // Source grid lines are erased only in delete mode, inside the same
                        // transaction, so they vanish only when it commits.
                        if (EFaBan.Current.IsDelWGX_SC == IsDelWGX.删除)
                        {
                            for (int n = 0; n < list.Count; n++)
                            {
                                foreach (GJLine gjline in list[n])
                                {
                                    // A GJLine holds either a Line or a Polyline, and whichever
                                    // one is set is erased.
                                    if (gjline.CadLine != null)
                                    {
                                        gjline.CadLine.Erase();
                                        gjline.CadLine.Dispose();
                                    }
                                    else if (gjline.CadPolyline != null)
                                    {
                                        gjline.CadPolyline.Erase();
                                        gjline.CadPolyline.Dispose();
                                    }
                                }
                            }
                        }
                        transaction.Commit();
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
                // The command is re-queued after every OK selection, whether or not it committed,
                // so it repeats until the selection prompt ends without OK.
                Tools.WorkingDocument.SendStringToExecute("ShengChengFaBan ", false, false, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SuoJianButton_Click(object a, EventArgs b)
        {
            Tools.WorkingDocument.SendStringToExecute("SuoJian_CT ", false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("SuoJian_CT")]
        public void SuoJian_CT()
        {
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("请选择承台钢筋");
            }
            PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
            promptSelectionOptions.MessageForAdding = "\n选择承台钢筋:";
            Tools.WorkingDocument.LockDocument();
            PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("\u02DB"));
            if (selection.Status == PromptStatus.OK)
            {
                Transaction transaction = Tools.WorkingTransaction();
                try
                {
                    List<List<GJLine>> list = this.GroupBarLines(selection.Value);
                    // num and num2 are 1 for a group with more than two lines, and num3 counts
                    // such groups. The work runs when exactly one group qualifies, or when both do
                    // and at least one first line spans 2500 or more, measured as Length plus
                    // twice OffsetY.
                    int num = (list[0].Count <= 2) ? 0 : 1;
                    int num2 = (list[1].Count > 2) ? 1 : 0;
                    int num3 = num + num2;
                    if (num3 == 1 || (num3 == 2 && (list[0][0].line.Length + list[0][0].OffsetY * 2.0 >= 2500.0 || list[1][0].line.Length + list[1][0].OffsetY * 2.0 >= 2500.0)))
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            // A group is shortened only if it has at least three lines and its own
                            // first line spans 2500 or more.
                            if (list[i].Count >= 3 && list[i][0].line.Length + list[i][0].OffsetY * 2.0 >= 2500.0)
                            {
                                // Every interior line of the group is shifted along the first
                                // line's moveVector1.
                                Vector2d direction = list[i][0].moveVector1;
                                // The first and last lines keep their full length, and only the
                                // interior lines are cut.
                                for (int j = 1; j < list[i].Count - 1; j++)
                                {
                                    // The cut is 10% of the full span minus twice OffsetY. Length
                                    // 2800 with OffsetY 100 gives a span of 3000 and a cut of 300
                                    // - 200 = 100. The span is measured before the line is edited.
                                    double num4 = (list[i][j].line.Length + list[i][j].OffsetY * 2.0) * 0.1 - list[i][j].OffsetY * 2.0;
                                    // Odd positions are cut at the start and even positions at the
                                    // end, so neighbouring bars are shortened at opposite ends.
                                    if (j % 2 == 1)
                                    {
                                        Line lineEntity = list[i][j].CadLine;
                                        Point3d point3d = list[i][j].CadLine.StartPoint;
                                        lineEntity.StartPoint = point3d.Add(Tools.ToVector3d(direction) * num4);
                                        list[i][j].LeftMark = "\u2E80\u2E83\u2E86\u2E89\u000D\u000A";
                                        // MiddleSign -2 marks a bar cut at its start, and -1 a bar
                                        // cut at its end.
                                        list[i][j].MiddleSign = -2;
                                    }
                                    else
                                    {
                                        Line lineEntity2 = list[i][j].CadLine;
                                        Point3d point3d = list[i][j].CadLine.EndPoint;
                                        lineEntity2.EndPoint = point3d.Add(-Tools.ToVector3d(direction) * num4);
                                        list[i][j].RightMark = "\u7EBE\u53A3";
                                        list[i][j].MiddleSign = -1;
                                    }
                                    // Stores the changed marks as XData on the line, within this
                                    // transaction.
                                    list[i][j].WriteXData();
                                }
                            }
                        }
                        // Commit is reached only when the group test passed; otherwise the
                        // transaction is disposed without saving.
                        transaction.Commit();
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
                // Re-queued after every OK selection, so the user can go on shortening further bar
                // sets.
                Tools.WorkingDocument.SendStringToExecute("SuoJian_CT ", false, false, false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetInputValuesMenuItem_Click(object a, EventArgs b)
        {
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
            PromptStringOptions promptStringOptions = new PromptStringOptions("\u02F0\u02F3\u02F6\u000D\u000A\u02F9\u02FC\u02FF\u0090\u01F5\u027E\u028B\u02BD\u019E\u000D\u000A\u1833\u1834\u000D\u000A\u1837");
            // The current values are joined with no separator to form the default answer, so
            // pressing Enter offers them back unchanged.
            promptStringOptions.DefaultValue = string.Join("", FaBanChengTai.inputValues);
            PromptResult promptResult = Tools.WorkingEditor.GetString(promptStringOptions);
            if (promptResult.Status == PromptStatus.OK)
            {
                List<string> list = new List<string>();
                // Each regex match in the answer becomes one value, in the order found.
                for (Match match = new Regex("\u2731\u2734\u2737\u273A\u273C\u2740\u2743\u2747\u274A\u274D\u2750\u2753\u2743\u2756\u2759\u275C\u275E\u2761\u2758\u277F\u2782\u2785\u2788\u278A\u200D\u202A\u200B\u204B\u206A\u200E\u200E\u202D\u200F\u206C\u200F\u2768\u202B\u200B\u200E\u206D\u202B\u206E\u206F\u200B\u206A\u2064\u206B\u2062\u206C\u206F\u202A\u206D\u202E\u200F\u202A\u202A\u206F\u206E\u2063\u2062\u206D\u202C\u200F\u200C\u206D\u200B\u202F\u2069\u200B\u206F\u200F\u200D\u2063\u200E\u206A\u200D\u200E\u200D\u202B\u200C\u200E\u202E\u202D\u206F\u2066\uFF02\u202F\u200F\u2062\u202F\u200C\u2067\u2062\u2067\u2063\u200F\u2062\u2063\u200E\u200E\u200F\u206D\u200F\u206E\u200C\u206F\u206F\u200E\u200C\u2066\u200F\u2063\u200E\u200E\u206D\u2067\u202C\u202C\u200B\u202E\u202F\u200B\u200E\u2067\u206C\u2064\u200B\u202D\u2063\u200B\u202E\u202C\u2060\u200D\u2066\u200B\u2069\u206B\u200B\u202A\u206F\u200B\u200F\u2062\u202F\u200E\u200C\u202E\u202C\u2068\u200F\u202C\u200F\u206E\u206F\u200C\u2066\u206B\u202E\u200F\u200E\u206E\u202C\u206D\u200C\u2062\u200F\u202A\u2064\u202F\u200E\u202E\u202B\u200F\u202E\u202D\u206A\u2067\u200C\u200F\u200D\u2067\u206E\u206E\u2061\u202e\u202b\u202c\u2063\u2062\u206d\u202c\u200c").Match(promptResult.StringResult); match.Success; match = match.NextMatch())
                {
                    list.Add(match.Value);
                }
                // An answer with no matches returns early, leaving inputValues unchanged and not
                // re-queueing ShengChengFaBan.
                if (list.Count <= 0)
                {
                    return;
                }
                FaBanChengTai.inputValues = list.ToArray();
            }
            // After a non-OK prompt or a successful parse, ShengChengFaBan is queued again.
            Tools.WorkingDocument.SendStringToExecute("ShengChengFaBan ", false, false, false);
        }

        /// <summary>
        /// Values offered as the default in the input prompt; a successful parse replaces them all
        /// at once.
        /// </summary>
        private static string[] inputValues;

        public static GridItem gridItem;

        public static string ItemValue;

        public static List<string[]> ChengTaiTempDgv;

        public static ChengTaiTable form;

        public static int ChangeValue;

        public static int Option_JK;

        public static bool isJiSuangDuanBu;

        public static bool isJiSuangKenShen;

        /// <summary>
        /// When set, the border commands run TrimBarsAlongEdges and BreakBarsAtOpenings after
        /// laying the grid.
        /// </summary>
        public static bool IsZDQG;

        public static bool IsGYDY;

        /// <summary>
        /// Mode read by ShengChengFaBan: 1 draws through JC_ChengTai, and any other value adds
        /// plain lines. The palette buttons set it before queueing the command.
        /// </summary>
        public static int FB_CT_ZD;

        private IContainer components;

        private Button selectRowButton;

        private Button selectTableButton;

        private Button centerTextButton;

        private Button centerLineButton;

        private Button numsButton;

        private Button createTableButton;

        private ToolTip toolTip;

        private Button compareNumberButton;

        private Button splitNumberButton;

        private ContextMenuStrip contextMenuStrip;

        private ToolStripMenuItem partialMoveMenuItem;

        private Button imageToTableButton;

        private ToolStripMenuItem taperMenuItem;

        private Button selectOverlapIconButton;

        private CheckBox mergeNumberCheckBox;

        private Button overlapSelectButton;

        internal PropertyGrid propertyGrid;

        private CheckBox mergeDimensionCheckBox;

        private ToolStripMenuItem spliceMenuItem;

        private ToolStripMenuItem batchEditDimensionMenuItem;

        private Button spanElevationButton;

        private ToolStripMenuItem singleLayerRaftRebarMenuItem;

        private ToolStripMenuItem axisDrawMenuItem;

        private ToolStripMenuItem singleFoundationModelMenuItem;

        private ToolStripMenuItem multiFoundationModelMenuItem;

        private ToolStripMenuItem stairSlabThicknessMenuItem;

        private ToolStripMenuItem brickMouldMenuItem;

        private ToolStripMenuItem brickMould2MenuItem;

        private ToolStripMenuItem planDrawingMenuItem;

        private ToolStripMenuItem cornerBarTypeMenuItem;

        private ToolStripMenuItem bottomCornerBarTypeMenuItem;

        private Button reselectButton;

        private ToolStripMenuItem atlasTypeMenuItem;

        private ToolStripMenuItem capGeometryTypeMenuItem;

        private ToolStripMenuItem edgeColumnMenuItem;

        private ToolStripMenuItem capDetailGeometryMenuItem;

        private ToolStripMenuItem capDetailRebarMenuItem;

        private ToolStripMenuItem rebarLengthTypeMenuItem;

        private ToolStripMenuItem addFFRebarTypeMenuItem;

        private Button beamLongitudinalBarButton;

        private ToolStripMenuItem batchCapThicknessMenuItem;

        private ToolStripMenuItem batchCapTypeMenuItem;

        private ToolStripMenuItem batchCapBottomRebarMenuItem;
    }
}
