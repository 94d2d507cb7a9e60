using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.DrawRule;
using CADDraw.Forms;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CADDraw.Control
{
    /// <summary>
    /// 自定义的属性窗口
    /// </summary>
    public class ETreeView : UserControl
    {
        /// <summary>
        /// Holds 1 or 2. change_Click and ModDBJT_Click set 1, changeSame_Click and
        /// modDBJTSame_Click set 2, each just before it queues XGDBWG or ModifyDBJT. The value is
        /// passed on to ModifyValue. XGDBWG also uses it to choose its selection prompt and to
        /// decide whether polyline bars (kind 17) are edited, which happens only for 2. The field
        /// is static because the command methods may run on an instance that AutoCAD creates, not
        /// on this palette.
        /// </summary>
        public static int changeOption = 0;
        public static int recOption = 0;
        /// <summary>
        /// Joint or hook value that XGDBWG and ModifyDBJT write to bar ends.
        /// contextMenuEasy3D_Opening fills it from the selected grid row's value on joint/hook
        /// rows, and from EMenu.Current.LDbJT or RDbJT on end-bend rows.
        /// </summary>
        public static string JTWG = "";
        /// <summary>
        /// End-bend value passed to ModifyValue together with JTWG. It is overwritten whenever Zwz
        /// or Ywz is edited in the grid, and when the context menu opens on an end-bend row.
        /// </summary>
        public static string DBwz = "";
        /// <summary>
        /// Text height string captured when the context menu opens on a 字高 row. ModifySteelZG reads
        /// it later, so it still holds the value from the last time that menu was opened.
        /// </summary>
        public static string ZG = "";
        /// <summary>
        /// Keeps at most one stirrup window for this palette. dgujin_Click reuses it while it is
        /// open and builds a new one after it has been closed and disposed.
        /// </summary>
        private DrawGuJin frmFile_DrawGuJin;
        public static string GuJinInfo = "";
        private LaGouForm frmFile_LaGouForm;
        /// <summary>
        /// Default shown in LineToGuJin's beam-width prompt. Each accepted entry replaces it, so
        /// the last width typed becomes the next default for every palette in the session.
        /// </summary>
        public static int gujinWidth = 200;
        /// <summary>
        /// Spacing remembered between CopyMove runs. It is the default of the distance prompt and
        /// is replaced by each accepted entry.
        /// </summary>
        private static double intervalatGJ = 200.00;
        /// <summary>
        /// "汇总" after a left click on the export button and "分层" after a right click. SteelExport
        /// reads it while it builds its sort keys.
        /// </summary>
        public static string ExportSort = "";
        /// <summary>
        /// Grid row that was selected when the context menu last opened. resetList_Click and
        /// removeItem_Click branch on its Label, so the labels they compare against must match the
        /// grid's display text exactly, including the ▼ suffix.
        /// </summary>
        public static GridItem gridItem = null;
        /// <summary>
        /// String form of the selected row's value, taken when the menu opened. removeItem_Click
        /// removes exactly this string from the matching list.
        /// </summary>
        public static string ItemValue = "";
        private IContainer components;
        private ImageList imageList1;
        private Button dgangjin;
        private Button zhilajin;
        internal PropertyGrid propertyGrid;
        private Button lineToSteel;
        private Button copyMove;
        private ContextMenuStrip contextMenuEasy3D;
        private ToolStripMenuItem changeSameMenuItem;
        private ToolStripMenuItem changeMenuItem;
        private ToolStripMenuItem modifyJTtypeMenuItem;
        private ToolStripMenuItem memgInfoMenuItem;
        private ToolTip toolTip1;
        private ToolStripMenuItem modifyZGMenuItem;
        private Button export;
        private ToolStripMenuItem matchMemgMenuItem;
        private Button dgujin;
        private ToolStripMenuItem modDBJTSameMenuItem;
        private ToolStripMenuItem modDBJTMenuItem;
        private Button lagou;
        private ToolStripMenuItem resetListMenuItem;
        private ToolStripMenuItem removeItemMenuItem;
        private ToolStripMenuItem coverBianHaoMenuItem;
        private ToolStripMenuItem ejjdfbjMenuItem;
        private ToolStripMenuItem getBianHaoMenuItem;

        public ETreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the grid to the current settings object. It then calls the change handler with
        /// null arguments, so only that handler's final rebinding step runs.
        /// </summary>
        private void ETreeView_Load(object sender, EventArgs e)
        {
            propertyGrid.SelectedObject = EMenu.Current;
            propertyGrid_PropertyValueChanged(null, null);
        }

        /// <summary>
        /// Rebinding the grid makes it redraw values that command code changed on EMenu.Current.
        /// Commands call it through Palettes.main_ETreeView, not through the instance they run on.
        /// </summary>
        public void Set_Select()
        {
            propertyGrid.SelectedObject = EMenu.Current;
        }

        /// <summary>
        /// Keeps dependent settings in step after a grid edit. End-bend edits also update DBwz.
        /// Long end-bend strings reset the matching end hook to "0", and a joint-type change
        /// triggers ToolCenter.SetJtcd.
        /// </summary>
        private void propertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            if (propertyGrid.SelectedObject == null)
                return;
            // e is null only on the call from ETreeView_Load. In that case nothing is interpreted
            // and the grid is just rebound.
            if (e != null)
            {
                string name = e.ChangedItem.PropertyDescriptor.Name;
                string value = e.ChangedItem.Value.ToString();
                // For a property whose name contains "Name", a value of digits, non-digits, digits
                // keeps only the leading and trailing digit runs. For example, "12ab34" becomes
                // "1234".
                if (name.Contains("Name") && Regex.IsMatch(value, "^\\d+\\D+\\d+$"))
                {
                    value = Regex.Match(value, "\\d+").Value + Regex.Match(value, "\\d+$").Value;
                }
                // Either end's bend is remembered in DBwz so later batch edits start from the last
                // value entered.
                if (name == "Zwz" || name == "Ywz")
                {
                    DBwz = value;
                    // A bend string longer than five characters forces that end's hook to "0". For
                    // example, "90 200 500" (10 characters) resets LDbJT, while "200" leaves it as
                    // it is. The same rule applies to the right end below.
                    if (name == "Zwz" && value.Length > 5 && EMenu.Current.LDbJT != "0")
                    {
                        EMenu.Current.LDbJT = "0";
                    }
                    if (name == "Ywz" && value.Length > 5 && EMenu.Current.RDbJT != "0")
                    {
                        EMenu.Current.RDbJT = "0";
                    }
                }
                else if (name == "LDbJT")
                {
                    EMenu.Current.LDbJT = value;
                }
                else if (name == "RDbJT")
                {
                    EMenu.Current.RDbJT = value;
                }
                else if (name == "Jtlx")
                {
                    ToolCenter.SetJtcd();
                }
            }
            // Rebinding makes the grid show values changed above, such as an LDbJT reset to "0",
            // which the grid would not otherwise refresh.
            propertyGrid.SelectedObject = EMenu.Current;
        }

        /// <summary>
        /// Shows the stirrup window modeless with this palette as owner. A second click only brings
        /// the existing window forward.
        /// </summary>
        private void dgujin_Click(object sender, EventArgs e)
        {
            if (frmFile_DrawGuJin == null || frmFile_DrawGuJin.IsDisposed)
            {
                frmFile_DrawGuJin = new DrawGuJin();
                frmFile_DrawGuJin.ShowInTaskbar = false;
                frmFile_DrawGuJin.Show(this);
                return;
            }
            frmFile_DrawGuJin.Activate();
        }

        /// <summary>
        /// Same single-window pattern as dgujin_Click, for the hook window.
        /// </summary>
        private void lagou_Click(object sender, EventArgs e)
        {
            if (frmFile_LaGouForm == null || frmFile_LaGouForm.IsDisposed)
            {
                frmFile_LaGouForm = new LaGouForm();
                frmFile_LaGouForm.ShowInTaskbar = false;
                frmFile_LaGouForm.Show(this);
                return;
            }
            frmFile_LaGouForm.Activate();
        }

        #region 画钢筋，画直拉筋，画拉钩，骨架转钢筋
        /// <summary>
        /// Queues the SDraw command. The trailing space acts as Enter to end the command name. The
        /// command runs later, when AutoCAD processes its input queue, not inside this click
        /// handler.
        /// </summary>
        private void dgangjin_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("SDraw ", false, false, false);
        }

        /// <summary>
        /// Draws one straight bar. It takes a start point, drags the bar with SteelShape_Jig,
        /// optionally asks for a tie range to compute the quantity, adds the entity, bumps the
        /// number and re-queues itself. The repeat ends when the start-point prompt is not OK, for
        /// example on Enter or Esc.
        /// </summary>
        [CommandMethod("SDraw")]
        public void StartDraw()
        {
            GangJinS Sjj = new GangJinS(EMenu.Current.Ggjj);
            // A main diameter of zero means the spec in Ggjj could not give a usable bar, so
            // nothing is drawn and the user is told to pick a proper component.
            if (Sjj.zj1 == 0)
            {
                MessageBox.Show("当前构件钢筋筋号为零构件号\r请在绘制前选择正确构件");
                return;
            }
            PromptPointOptions PPO = new PromptPointOptions("\n请选择钢筋起始点");
            // With AllowNone, Enter returns status None instead of re-prompting, and the status
            // check below then ends the command.
            PPO.AllowNone = true;
            PromptPointResult PPR = Tools.WorkingEditor.GetPoint(PPO);
            if (PPR.Status != PromptStatus.OK)
                return;
            SteelShape_Jig Sjig = new SteelShape_Jig(PPR.Value);
            PromptResult PR = Tools.WorkingEditor.Drag(Sjig);
            if (PR.Status != PromptStatus.OK)
                return;
            if (EMenu.Current.yccds.Count > 0)
                EMenu.Current.yccds.Clear();
            SteelShape Steels = new SteelShape(PPR.Value, Sjig.Value, false);
            // A tie range is asked for only when Ggjj is non-empty and matches none of these:
            // starts with a digit, or contains 直拉筋, 拉钩筋, or 钢筋 followed by a parenthesised digit.
            // For example, "C8@200" asks for a range, while "5C8" skips it. The ^ anchors only the
            // first alternative.
            if (EMenu.Current.Ggjj != "" && !(new Regex("^\\d|直拉筋|拉钩筋|钢筋\\(\\d\\)").IsMatch(EMenu.Current.Ggjj)))
            {
                LineSegment2d BJFW = Tools.GetBJFW_point("\n选择绑筋范围", "\n点取绑筋范围[梁顶边线--梁底边线]的第1个点");
                // A zero-length range means the pick was cancelled. The command ends here, before
                // anything is added and before the number is increased.
                if (BJFW.Length == 0)
                    return;
                Steels.SetDiagonal(Tools.ToPoint3d(BJFW.StartPoint), Tools.ToPoint3d(BJFW.EndPoint));
                // The bar count is derived from the length between the range ends, the jj1 value
                // of the spec and the QBJ setting.
                Steels.SL = Tools.GetQuantity((Steels.Bjfw_s - Steels.Bjfw_e).Length, Sjj.jj1, EMenu.Current.QBJ);
            }
            Steels.SetXData();
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                // GetLine builds the entity that is added on AutoDraw.LayerName. The finally block
                // disposes the transaction even if adding throws, so nothing is committed in that
                // case.
                Tools.AddEntity(Trans, Steels.GetLine(false, -2), AutoDraw.LayerName);
                Trans.Commit();
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
            // The number is increased only after a successful commit, then SDraw is queued again
            // so the user can draw the next bar.
            IncreaseBianHao();
            dgangjin_Click(this, new EventArgs());
        }

        private void zhilajin_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("Spolyg ", false, false, false);
        }

        /// <summary>
        /// Draws a multi-segment bar as a polyline. Each accepted drag adds a vertex with bulge 0,
        /// and a keyword while the jig is in arc mode turns the last segment into an arc through
        /// SetBulge. The loop ends once the jig reports isUndoing.
        /// </summary>
        [CommandMethod("Spolyg")]
        public void Spolyg()
        {
            PromptPointOptions PPO = new PromptPointOptions("\n请选择钢筋起始点");
            PPO.AllowNone = true;
            PromptPointResult PPR = Tools.WorkingEditor.GetPoint(PPO);
            if (PPR.Status != PromptStatus.OK)
                return;
            PolyLine_jig PJIG = new PolyLine_jig(PPR.Value);
            bool isP3draging = true;
            while (isP3draging)
            {
                PromptResult PR = Tools.WorkingEditor.Drag(PJIG);
                if (PR.Status == PromptStatus.OK)
                {
                    PJIG.Pts.Add(PJIG.TemPoint);
                    PJIG.Bugles.Add(0);
                }
                if (PR.Status == PromptStatus.Keyword && PJIG.isArcSeg)
                    PJIG.SetBulge();
                if (PJIG.isUndoing)
                {
                    isP3draging = false;
                }
            }
            PJIG.Pts.RemoveAt(PJIG.Pts.Count - 1);
            PJIG.Bugles.Add(0);
            // A shape is built only when at least two points remain. Otherwise nothing is added
            // and the command is not re-queued, which ends the repeat.
            if (PJIG.Pts.Count > 1)
            {
                PolyLineShape POly = new PolyLineShape(PJIG.Pts, PJIG.Bugles);
                // Substring(0, 1) runs only after the empty check has passed, because &&
                // short-circuits. A tie range is requested when the spec does not start with a
                // digit. For example, "C8@200" asks for a range, "5C8" does not.
                if (EMenu.Current.Ggjj != "" && !(new Regex("^[0-9]+$").IsMatch(EMenu.Current.Ggjj.Substring(0, 1))))
                {
                    LineSegment2d BJFW = Tools.GetBJFW_point("\n批量选择绑筋范围", "\n点取绑筋范围[梁顶边线--梁底边线]的第2个点");
                    if (BJFW.Length == 0)
                        return;
                    POly.SetDiagonal(Tools.ToPoint3d(BJFW.StartPoint), Tools.ToPoint3d(BJFW.EndPoint));
                    POly.SL = Tools.GetQuantity((POly.Bjfw_s - POly.Bjfw_e).Length, POly.JbZj.jj1, EMenu.Current.QBJ);
                }
                POly.setInfo(false);
                Transaction Trans = Tools.WorkingTransaction();
                try
                {
                    Tools.AddEntity(Trans, POly.UpdatePolyline(false, -2), AutoDraw.LayerName);
                    Trans.Commit();
                }
                finally
                {
                    if (Trans != null)
                        Trans.Dispose();
                }
                IncreaseBianHao();
                // Re-queued only after a successful add, so cancelling a polyline ends the cycle.
                Tools.WorkingDocument.SendStringToExecute("Spolyg ", false, false, false);
            }
        }

        /// <summary>
        /// The right mouse button queues the stirrup-frame conversion (LineToGuJin). Any other
        /// button queues the bar conversion (LineToGJ).
        /// </summary>
        private void LineToTwoSteel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Tools.WorkingDocument.SendStringToExecute("LineToGuJin ", false, false, false);
                return;
            }
            Tools.WorkingDocument.SendStringToExecute("LineToGJ ", false, false, false);
        }

        //选择直线，按照当前构件属性生成钢筋线
        [CommandMethod("LineToGJ")]
        public void LineToGJ()
        {
            // Converts the selection into bars. Arcs take priority and become one arc polyline
            // bar. Otherwise accepted straight lines become either one bar counted once per line,
            // or several bars from CreateSteelShapes. Multi-vertex polylines are converted one by
            // one while the selection is scanned. The command then calls itself, so it repeats
            // until the selection prompt is not OK.
            PromptSelectionResult Result = Tools.WorkingEditor.GetSelection(Tools.SelFilter("请选择要转成为钢筋的长直线(支持arc line polyline对象)、选集或同图层线集合、按回车键退出"));
            if (Result.Status != PromptStatus.OK)
                return;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument();
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                SelectionSet Sset = Result.Value;
                var lines = new List<GJLine>();
                var arcs = new List<Arc>();
                for (int i = 0; i < Sset.Count; i++)
                {
                    DBObject obj = Trans.GetObject(Sset[i].ObjectId, OpenMode.ForRead);
                    // Objects already tagged by this application with a kind from 1 to 19, other
                    // than 5, are skipped, so bars produced earlier are not converted again.
                    if (obj.XData != null)
                    {
                        var rbs = obj.XData.AsArray();
                        if (rbs != null && rbs[0].Value is string && (string)rbs[0].Value == AutoDraw.AppName
                            && rbs.Length > 1 && (short)rbs[1].Value != 5 && (short)rbs[1].Value > 0 && (short)rbs[1].Value < 20)
                        {
                            continue;
                        }
                    }
                    bool used = false;
                    var line = obj as Line;
                    if (line != null)
                    {
                        //转化block中线
                        line = new Line(line.StartPoint, line.EndPoint);
                        var newLn = new GJLine(line);
                        // The first line is always accepted. Later lines are kept only if their
                        // moveVector1 equals the first line's, or their length is within 1 unit of
                        // the first line's. Lines that fail both tests are ignored and not erased.
                        if (lines.Count == 0 || newLn.moveVector1 == lines[0].moveVector1
                         || Math.Abs(newLn.line.Length - lines[0].line.Length) < 1)
                        {
                            lines.Add(newLn);
                            used = true;
                        }
                    }
                    else
                    {
                        var arc = obj as Arc;
                        if (arc != null)
                        {
                            arcs.Add(arc);
                            used = true;
                        }
                        else
                        {
                            var ply = obj as Polyline;
                            if (ply != null)
                            {
                                // A two-vertex polyline with no bulge on its only segment is
                                // treated like a line. Here only the moveVector1 test applies,
                                // with no length tolerance.
                                if (ply.NumberOfVertices == 2 && ply.GetBulgeAt(0) == 0)
                                {//平行线范围线是2顶点
                                    var newLn = new GJLine(new Line(ply.GetPoint3dAt(0), ply.GetPoint3dAt(1)));
                                    if (lines.Count == 0 || newLn.moveVector1 == lines[0].moveVector1)
                                    {
                                        lines.Add(newLn);
                                        used = true;
                                    }
                                }
                                else//弧形暗梁是多顶点
                                {
                                    // Other polylines are not collected. Each becomes its own
                                    // PolyLineShape bar immediately, keeping every vertex and
                                    // bulge.
                                    var nodes = new Point3dCollection();
                                    List<double> bulgs = new List<double>();
                                    for (int j = 0; j < ply.NumberOfVertices; j++)
                                    {
                                        nodes.Add(ply.GetPoint3dAt(j));
                                        bulgs.Add(ply.GetBulgeAt(j));
                                    }
                                    var plyAnl = new PolyLineShape(nodes, bulgs);
                                    plyAnl.setInfo(false);
                                    Tools.AddEntity(Trans, plyAnl.UpdatePolyline(false, -2), AutoDraw.LayerName);
                                }
                                used = true;
                            }
                        }
                    }
                    // Only objects that took part in a conversion are erased, and only when the
                    // IsDel setting is 是. The non-short-circuit & evaluates both sides, which has
                    // no side effect here.
                    if (EMenu.Current.IsDel == isDel.是 & used)
                    {
                        obj.UpgradeOpen();
                        obj.Erase();
                    }
                }
                //优先弧形暗梁
                if (arcs.Count > 0)
                {
                    // The arcs are ordered by length. The middle one (index total/2) supplies the
                    // bend, so for 4 arcs the arc at index 2 is used.
                    var arcsOrdedbyLength = arcs.OrderBy(x => x.Length).ToList();
                    var total = arcsOrdedbyLength.Count;
                    var arc = arcsOrdedbyLength[total / 2];
                    var nodes = new Point3dCollection();
                    // With an even count of two or more, the bar runs between the midpoints of the
                    // shortest and longest arcs' start points and end points. With an odd count,
                    // it follows the middle arc's own endpoints.
                    if (total > 1 && total % 2 == 0)
                    {
                        nodes.Add(Tools.MidPoint(arcsOrdedbyLength[0].StartPoint,
                            arcsOrdedbyLength[total - 1].StartPoint));
                        nodes.Add(Tools.MidPoint(arcsOrdedbyLength[0].EndPoint,
                            arcsOrdedbyLength[total - 1].EndPoint));
                    }
                    else
                    {
                        nodes.Add(arc.StartPoint);
                        nodes.Add(arc.EndPoint);
                    }
                    List<double> bulgs = new List<double>();
                    // Bulge is the tangent of a quarter of the included angle. A 180° arc gives
                    // tan(45°) = 1, and a 90° arc gives about 0.414. The second entry closes the
                    // list with a straight end.
                    bulgs.Add(Math.Tan(arc.TotalAngle / 4));
                    bulgs.Add(0);
                    var plyAnl = new PolyLineShape(nodes, bulgs);
                    plyAnl.setInfo(false);
                    if (arcs.Count > 1)
                    {
                        // With several arcs, the shortening equals half the difference between the
                        // Tools.ceiling values of the longest and shortest arc lengths, using
                        // integer division. For example, values 3100 and 2900 give 100.
                        plyAnl.SetSuoChi(new List<int> { (Tools.ceiling(arcsOrdedbyLength[total - 1].Length, 5) - Tools.ceiling(arcsOrdedbyLength[0].Length, 5)) / 2 });
                    }
                    // Each selected arc stands for one bar, so the count equals the number of
                    // arcs.
                    plyAnl.SL = total;//修改成线的数量
                    Tools.AddEntity(Trans, plyAnl.UpdatePolyline(false, -2), AutoDraw.LayerName);
                }
                else if (lines.Count > 0)
                {
                    // samel becomes true only when every neighbouring pair has lengths within 1
                    // unit and different directions. A single line never enters the loop, so it
                    // leaves samel false and goes to CreateSteelShapes.
                    bool samel = false;
                    for (int i = 0; i < lines.Count - 1; i++)
                    {
                        if (Math.Abs(lines[i].line.Length - lines[i + 1].line.Length) < 1
                            && lines[i].line.Direction != lines[i + 1].line.Direction) { samel = true; }
                        else { samel = false; break; }
                    }
                    var ef = new GangJinS(EMenu.Current.Ggjj);
                    if (samel)
                    {
                        // Lines of equal length drawn in alternating directions collapse into one
                        // bar built from the first line, with SL set to the number of lines.
                        SteelShape steel = new SteelShape(lines[0].line);
                        steel.SL = lines.Count;
                        steel.SetXData();
                        Tools.AddEntity(Trans, steel.GetLine(false, -2), AutoDraw.LayerName);
                    }
                    else
                    {
                        // Otherwise the first GJLine builds the bars for all collected lines,
                        // using 2.5 times the spec's jj1 as the spacing argument.
                        var linesteels = lines[0].CreateSteelShapes(lines, "", null, ef.jj1 * 2.5, false);
                        for (int i = 0; i < linesteels.Count; i++)
                        {
                            linesteels[i].SetXData();
                            Tools.AddEntity(Trans, linesteels[i].GetLine(false, -2), AutoDraw.LayerName);
                        }
                    }
                }

                // The number is increased once per run, not once per bar created.
                Trans.Commit();
                IncreaseBianHao();
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
            // Calls itself rather than re-queuing, so each repetition nests one more call until
            // the selection prompt returns a status other than OK.
            LineToGJ();
        }

        // 选择直线，按照当前构件属性生成骨架线
        [CommandMethod("LineToGuJin")]
        public void LineToGuJin()
        {
            // Turns selected lines into stirrup-frame lines on AutoDraw.LayerName_GuJin. Every
            // line uses the beam width entered here and the current spec, and non-line objects in
            // the selection are ignored.
            PromptSelectionResult Result = Tools.WorkingEditor.GetSelection(Tools.SelFilter("选择large直线，按照当前构件属性生成钢筋线\r请选择要转成为骨架线的长直线"));
            if (Result.Status != PromptStatus.OK)
                return;
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("PROPS");
            }
            PromptIntegerOptions iGuJin = new PromptIntegerOptions("输入梁宽度［回车键退出］");
            iGuJin.DefaultValue = gujinWidth;
            PromptIntegerResult rGuJin = Tools.WorkingEditor.GetInteger(iGuJin);
            // Enter without a value, or Esc, ends the command before any transaction is opened.
            if (rGuJin.Status == PromptStatus.OK)
            {
                gujinWidth = rGuJin.Value;
            }
            else { return; }

            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                // The drawing-mode prefixes are stripped so that only the bare number is stored on
                // the frame lines.
                string bhc = EMenu.Current.Bh.Replace("绘钢筋:", "").Replace("绘直拉筋:", "");
                GangJinS jj = new GangJinS(EMenu.Current.Ggjj);
                int sl = 1;
                // A count in the spec moves into SL, and gs is cleared so it is not applied twice.
                // The same GangJinS instance is assigned to every line created in this run.
                if (jj.gs > 0)
                {
                    sl = jj.gs;
                    jj.gs = 0;
                }
                for (int i = 0; i < Result.Value.Count; i++)
                {
                    var line = Trans.GetObject(Result.Value[i].ObjectId, OpenMode.ForWrite) as Line;
                    if (line != null)
                    {
                        SteelShape L = new SteelShape(line.StartPoint, line.EndPoint, false);
                        L.BH = bhc;
                        L.JbZj = jj;
                        L.SL = sl;
                        L.SPJType = "骨架线";
                        L.Zwz = gujinWidth.ToString();
                        L.Ywz = string.Format(@"{0},{1},{2}", 90, gujinWidth, -(int)L.Length);
                        L.RDbJT = L.LDbJT = "";
                        if (L.JbZj.jj1 > 0)
                        {
                            // The note records the jj1 value only when it is positive.
                            L.BZ = "钢筋号-" + L.JbZj.jj1.ToString();
                        }
                        Tools.AddEntity(Trans, L.GetLine(false, -2), AutoDraw.LayerName_GuJin);
                    }
                }
                Trans.Commit();
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
        }

        private void copyMove_Click(object sender, EventArgs e)
        {
            string cmd = "CopyMove ";
            Tools.WorkingDocument.SendStringToExecute(cmd, false, false, false);
        }

        [CommandMethod("CopyMove")]
        public void CopyMove()
        {
            // Copies the picked line, arc or polyline at a fixed spacing toward a second picked
            // point. The copies fill the distance to that point in steps of the spacing, and the
            // command then re-queues itself. The document lock is disposed on every early return
            // as well as at the end.
            PromptEntityResult entPrompRes = Tools.WorkingEditor.GetEntity("选择操作对象");
            if (entPrompRes.Status != PromptStatus.OK)
                return;
            Autodesk.AutoCAD.ApplicationServices.DocumentLock doclck = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument();
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                Entity ent = Trans.GetObject(entPrompRes.ObjectId, OpenMode.ForRead) as Entity;
                // Any other entity type falls through to commit an empty transaction, and the
                // command repeats.
                if (ent is Line || ent is Arc || ent is Polyline)
                {
                    var promp = new PromptDoubleOptions("请输入扫描距离");
                    promp.DefaultValue = intervalatGJ;
                    PromptDoubleResult dblPrompRes = Tools.WorkingEditor.GetDouble(promp);
                    if (dblPrompRes.Status == PromptStatus.OK)
                    {
                        // The accepted spacing becomes the default for the next run.
                        intervalatGJ = dblPrompRes.Value;
                        if (ent is Line)
                        {//线处理
                            Line line = ent as Line;
                            PromptPointOptions pPtOptJig = new PromptPointOptions("");
                            Point3d midPt = Tools.MidPoint(line.StartPoint, line.EndPoint);
                            pPtOptJig.Message = "\n Pick a point to show offset value: ";
                            pPtOptJig.BasePoint = midPt;
                            pPtOptJig.UseBasePoint = true;
                            PromptPointResult acPtRes = Tools.WorkingEditor.GetPoint(pPtOptJig);
                            if (acPtRes.Status != PromptStatus.OK)
                            {
                                doclck.Dispose();
                                return;
                            }
                            // Only the component of the pick offset along the line's left normal
                            // counts, so moving along the line does not change the result. times
                            // is that distance divided by the spacing, rounded up. For example,
                            // 650 / 200 = 3.25 gives times = 4.
                            Vector3d minusVct = acPtRes.Value - midPt;
                            Vector3d ldir = line.EndPoint - line.StartPoint;
                            ldir = ldir.RotateBy(0.5 * Math.PI, Vector3d.ZAxis);
                            Vector3d normldir = ldir.GetNormal();
                            var num = Math.Abs(minusVct.X * normldir.X + minusVct.Y * normldir.Y);
                            var redouble = num / dblPrompRes.Value;
                            var times = (int)(num / dblPrompRes.Value);
                            if (redouble > times)
                                times++;

                            minusVct = minusVct.GetNormal();
                            var negtive = 1;
                            // The sign follows the side of the picked point. A negative dot
                            // product with the rotated normal flips every offset distance.
                            if ((normldir.X * minusVct.X + normldir.Y * minusVct.Y) < 0)
                            {
                                negtive = -negtive;
                            }
                            // The loop starts at 1 and stops before times, so 650 at spacing 200
                            // creates copies at 200, 400 and 600. A distance of exactly 600 gives
                            // times = 3 and copies only at 200 and 400.
                            for (int i = 1; i < times; i++)
                            {
                                var length = dblPrompRes.Value * i * negtive;
                                DBObjectCollection shiftedStuff = line.GetOffsetCurves(length);
                                // The loop stops as soon as an offset yields more than one curve.
                                if (shiftedStuff.Count > 1)
                                    break;
                                Tools.AddEntity(Trans, shiftedStuff[0] as Line, AutoDraw.LayerName);
                            }
                        }
                        else if (ent is Polyline)
                        {//多线段处理
                            Polyline pline = ent as Polyline;
                            var pt = entPrompRes.PickedPoint;
                            // For every segment, the nearest point to the pick and its distance
                            // are collected, using the perpendicular foot on straight segments and
                            // the nearest point on the arc for bulged ones. The list order matches
                            // the segment order, so an index k stands for the segment from vertex
                            // k to k+1.
                            var ptBulgDists = new List<Tuple<Point3d, double>>();
                            for (int k = 1; k < pline.NumberOfVertices; k++)
                            {
                                double bulge = pline.GetBulgeAt(k - 1);
                                if (bulge == 0)
                                    ptBulgDists.Add(Tools.GetPerpendicularFoot(pt, pline.GetPoint3dAt(k - 1), pline.GetPoint3dAt(k), 10));
                                else
                                    ptBulgDists.Add(Tools.NearestOnArc(pt, pline.GetPoint3dAt(k - 1), pline.GetPoint3dAt(k), bulge));
                            }
                            Point3d closestPt = default(Point3d);
                            var ptBulgDist = new Tuple<Point3d, double>(closestPt, 10000.0);
                            var ptBulgDistidx = -1;
                            // The first segment with the smallest distance wins. Min is recomputed
                            // on every pass, which does not change the result.
                            for (int k = 0; k < ptBulgDists.Count; k++)
                            {
                                if (ptBulgDists[k].Item2 == ptBulgDists.Min(t => t.Item2))
                                {
                                    ptBulgDistidx = k;
                                    ptBulgDist = ptBulgDists[k];
                                    break;
                                }
                            }
                            // The start value of 10000 remains when the polyline has fewer than
                            // two vertices, or when the smallest reported distance is exactly
                            // 10000. In that case the user is told to try again.
                            if (ptBulgDist.Item2 == 10000)
                            {
                                Tools.WorkingEditor.WriteMessage("\nno intercetors and maybe midWay polyline,please put down a seed with other way.");
                                doclck.Dispose();
                                return;
                            }
                            if (ptBulgDistidx > -1)
                            {
                                var prepoint = pline.GetPoint3dAt(ptBulgDistidx);
                                var nextpoint = pline.GetPoint3dAt(ptBulgDistidx + 1);
                                var bulgObj = pline.GetBulgeAt(ptBulgDistidx);
                                if (bulgObj == 0)
                                {
                                    PromptPointOptions pPtOptJig = new PromptPointOptions("");
                                    pPtOptJig.Message = "\n Pick a point to show offset value: ";
                                    pPtOptJig.BasePoint = ptBulgDist.Item1;
                                    pPtOptJig.UseBasePoint = true;
                                    PromptPointResult acPtRes = Tools.WorkingEditor.GetPoint(pPtOptJig);
                                    if (acPtRes.Status != PromptStatus.OK)
                                    {
                                        doclck.Dispose();
                                        return;
                                    }
                                    Vector3d minusVct = acPtRes.Value - ptBulgDist.Item1;
                                    // For a straight nearest segment, the step count comes from
                                    // the pick's distance along the segment normal, rounded up as
                                    // in the line case.
                                    Vector3d ldir = ptBulgDist.Item1 - prepoint;
                                    ldir = ldir.RotateBy(0.5 * Math.PI, Vector3d.ZAxis);
                                    Vector3d normldir = ldir.GetNormal();
                                    var num = Math.Abs(minusVct.X * normldir.X + minusVct.Y * normldir.Y);
                                    var redouble = num / dblPrompRes.Value;
                                    var times = (int)(num / dblPrompRes.Value);
                                    if (redouble > times)
                                        times++;
                                    minusVct = minusVct.GetNormal();
                                    var negtive = 1;
                                    normldir = nextpoint - prepoint;
                                    Vector3d normldir2 = normldir.GetNormal();
                                    // The sign comes from the 2D cross product of the segment
                                    // direction and the pick direction. A pick on the left side
                                    // (positive cross product) makes every offset negative.
                                    if ((normldir2.X * minusVct.Y - normldir2.Y * minusVct.X) > 0)
                                    {
                                        negtive = -1;
                                    }
                                    for (int i = 1; i < times; i++)
                                    {
                                        var length = dblPrompRes.Value * i * negtive;
                                        DBObjectCollection shiftedStuff = pline.GetOffsetCurves(length);
                                        // The whole polyline is offset, and the loop stops at the
                                        // first distance that does not yield exactly one curve.
                                        if (shiftedStuff.Count != 1) { break; }
                                        Tools.AddEntity(Trans, shiftedStuff[0] as Polyline, AutoDraw.LayerName);
                                    }
                                }
                                else
                                {
                                    // atan of the bulge is a quarter of the included angle, so the
                                    // radius is half the chord divided by the sine of half the
                                    // included angle. For example, bulge 1 with a 1000 chord gives
                                    // atan = 45°, sin 90° = 1 and radius 500.
                                    var angle = Math.Atan(bulgObj);
                                    Vector3d chord = nextpoint - prepoint;
                                    var RADI = Math.Abs(chord.Length / 2 / Math.Sin(angle * 2));
                                    Point3d centpt1 = Tools.GetArcCenter(prepoint.X, prepoint.Y, nextpoint.X, nextpoint.Y, bulgObj);//圆心
                                    PromptPointOptions pPtOptJig = new PromptPointOptions("");
                                    pPtOptJig.Message = "\n Pick a point to show offset value: ";
                                    pPtOptJig.BasePoint = ptBulgDist.Item1;
                                    pPtOptJig.UseBasePoint = true;
                                    PromptPointResult acPtRes = Tools.WorkingEditor.GetPoint(pPtOptJig);
                                    if (acPtRes.Status != PromptStatus.OK)
                                    {
                                        doclck.Dispose();
                                        return;
                                    }
                                    Vector3d minusVct = acPtRes.Value - centpt1;
                                    var negtive = 1;
                                    // The sign is negative when the pick is inside the circle and
                                    // the bulge is positive, or outside the circle and the bulge
                                    // is negative. The step count comes from how far the pick lies
                                    // from the arc's circle.
                                    if (minusVct.Length < RADI)
                                    {
                                        if (bulgObj > 0) negtive = -negtive;
                                    }
                                    else
                                    {
                                        if (bulgObj < 0) negtive = -negtive;
                                    }
                                    var radiuslength = Math.Abs(minusVct.Length - RADI);
                                    var redouble = radiuslength / dblPrompRes.Value;
                                    var times = (int)(radiuslength / dblPrompRes.Value);
                                    if (redouble > times)
                                        times++;
                                    for (int i = 1; i < times; i++)
                                    {
                                        var length = dblPrompRes.Value * i * negtive;
                                        DBObjectCollection shiftedStuff = pline.GetOffsetCurves(length);
                                        // Unlike the straight case, a distance that yields no
                                        // single curve is skipped and the loop goes on to the next
                                        // one.
                                        if (shiftedStuff.Count == 1)
                                            Tools.AddEntity(Trans, shiftedStuff[0] as Polyline, AutoDraw.LayerName);
                                    }
                                }
                            }
                        }
                        else
                        {//弧形线处理
                            Arc arc = ent as Arc;
                            PromptPointOptions pPtOptJig = new PromptPointOptions("");
                            pPtOptJig.Message = "\n Pick a point to show offset value: ";
                            pPtOptJig.BasePoint = arc.Center;
                            PromptPointResult acPtRes = Tools.WorkingEditor.GetPoint(pPtOptJig);
                            if (acPtRes.Status != PromptStatus.OK)
                            {
                                doclck.Dispose();
                                return;
                            }
                            // For an arc entity, the distance is measured radially. A pick inside
                            // the radius gives negative offsets, and radiuslength is always the
                            // absolute gap between the pick and the arc.
                            Vector3d minusVct = acPtRes.Value - arc.Center;
                            var negtive = 1;
                            if (minusVct.Length < arc.Radius)
                            {
                                negtive = -negtive;
                            }

                            var radiuslength = minusVct.Length - arc.Radius;
                            if (negtive < 0)
                                radiuslength = arc.Radius - minusVct.Length;
                            var redouble = radiuslength / dblPrompRes.Value;
                            var times = (int)(radiuslength / dblPrompRes.Value);
                            if (redouble > times)
                                times++;
                            for (int i = 1; i < times; i++)
                            {
                                var length = dblPrompRes.Value * i * negtive;
                                DBObjectCollection shiftedStuff = arc.GetOffsetCurves(length);
                                if (shiftedStuff.Count > 1)
                                    break;
                                Tools.AddEntity(Trans, shiftedStuff[0] as Arc, AutoDraw.LayerName);
                            }
                        }
                    }
                    else
                        Tools.WorkingEditor.WriteMessage("\nerror point,please put down a seed with other way.");
                }
                Trans.Commit();
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
            // The lock is released before re-queuing, and CopyMove runs again from a fresh
            // command.
            doclck.Dispose();
            copyMove_Click(this, new EventArgs());
        }
        #endregion

        #region 导出下料
        /// <summary>
        /// Left click exports a summary (汇总), right click exports by layer (分层). ExportSort is set
        /// before SENDM is queued, so the command sees the choice.
        /// </summary>
        private void EMenu_Click(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ExportSort = "分层";
            }
            else
            {
                ExportSort = "汇总";
            }
            Tools.WorkingDocument.SendStringToExecute("SENDM ", false, false, false);
        }

        //调用导出下料功能
        [CommandMethod("sendm")]
        public void sendm()
        {
            // Builds a bar schedule from the selected entities tagged with AutoDraw.AppName. Each
            // one is wrapped by its kind code and entity type, optionally recoloured, and the
            // groups are written in a fixed order: frames, 汇总 bars, 分层 bars, block groups, the two
            // distribution-bar groups, hooks, then any polylines not written yet. The rows go to
            // Tools.ToEJTable, and the window-closing command is queued afterwards.
            SelectionFilter sFilter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName) });
            PromptSelectionResult Result = Tools.WorkingEditor.GetSelection(sFilter);
            if (Result.Status != PromptStatus.OK)
                return;
            SelectionSet Sset = Result.Value;
            // An empty selection only prints a message. The rest still runs and produces a table
            // with no rows.
            if (Sset.Count <= 0)
                Tools.WorkingEditor.WriteMessage("\n选择的集合中没有任何的钢筋线");
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                ArrayList arrL = new ArrayList();
                List<SteelShape> steelcols = new List<SteelShape>();
                List<SteelShape> steels = new List<SteelShape>();
                List<PolyLineShape> Polsteels = new List<PolyLineShape>();
                List<JC_ChengTai> jCCts = new List<JC_ChengTai>();
                List<Ban_FenBuJin> Bjfws = new List<Ban_FenBuJin>();
                List<Ban_FenBuJin> Bjfws_ZDJ = new List<Ban_FenBuJin>();
                List<GuJin> GuJins = new List<GuJin>();
                List<LaGou> LaGous = new List<LaGou>();
                int oldColor = -1;
                BlockTable bt = BlockTools.WorkingBlockTable(Trans);
                for (int i = 0; i < Sset.Count; i++)
                {
                    Entity pEnt = Trans.GetObject(Sset[i].ObjectId, OpenMode.ForWrite) as Entity;
                    var xdata = pEnt.GetXDataForApplication(AutoDraw.AppName).AsArray();
                    if (xdata != null)
                    {
                        // Kind codes decide the wrapper. On lines, 13 goes to steels, 18 to
                        // GuJins, and 1, 6 or 14 to steelcols. On polylines, 17 goes to Polsteels
                        // and 19 to LaGous. Block references with kind 6 go to jCCts, and texts
                        // with 15 or 16 go to the two distribution-bar lists. Any other
                        // combination is ignored.
                        var kind = (short)xdata[1].Value; var sham = false;
                        var lin = pEnt as Line;
                        if (lin != null)
                        {
                            if (kind == 1 || kind == 6 || kind == 13 || kind == 14 || kind == 18)
                            {
                                if (kind == 13)
                                    steels.Add(new SteelShape(lin, xdata));
                                else if (kind == 18)
                                    GuJins.Add(new GuJin(lin, xdata));
                                else steelcols.Add(new SteelShape(lin, xdata));
                                sham = true;
                            }
                        }
                        var ply = pEnt as Polyline;
                        if (ply != null)
                        {
                            if (kind == 17 || kind == 19)
                            {
                                if (kind == 17)
                                    Polsteels.Add(new PolyLineShape(ply, xdata));
                                else if (kind == 19)
                                    LaGous.Add(new LaGou(ply, xdata));
                                sham = true;
                            }
                        }
                        if (kind == 6)
                        {
                            var blk = pEnt as BlockReference;
                            if (blk != null)
                            {
                                jCCts.Add(new JC_ChengTai(Trans, blk));
                                sham = true;
                            }
                        }
                        var dbt = pEnt as DBText;
                        if (dbt != null)
                        {
                            if (kind == 15 || kind == 16)
                            {
                                if (kind == 15)
                                {
                                    Bjfws.Add(new Ban_FenBuJin(dbt, xdata));
                                }
                                else if (kind == 16)
                                {
                                    Bjfws_ZDJ.Add(new Ban_FenBuJin(dbt, xdata));
                                }
                                sham = true;
                            }
                        }
                        // Only recognised entities are recoloured, and only when ExportColor is
                        // not 0. oldColor is passed by reference and shared across every call in
                        // this loop.
                        if (sham && (int)EMenu.Current.ExportColor != 0)
                        {
                            ToolCenter.ChangeColor(Trans, bt, pEnt, kind, ref oldColor, true);
                        }
                    }
                }

                // Each chained OrderBy is a stable sort by its own key, so the last key is primary
                // and each earlier key breaks ties with less weight. Here the floor number taken
                // from BH is primary, then zj1 descending, then length descending, then jj1
                // descending. The digits before Φ give the number, for example "12Φ25" gives 12,
                // and no match gives 0.
                if (Polsteels.Count > 1)
                {
                    foreach (var pl in Polsteels)
                    {
                        Match match = Regex.Match(pl.BH, "(\\d+)Φ");
                        var flrno = 0; if (match.Groups[1].Value.Length > 0) flrno = Convert.ToInt32(match.Groups[1].Value);
                        pl.auxValue3 = flrno;
                    }
                    Polsteels = Polsteels.OrderByDescending(x => x.JbZj.jj1).OrderByDescending(x => x.mPoly.Length).OrderByDescending(x => x.JbZj.zj1).OrderBy(x => x.auxValue3).ToList();
                }
                //骨架优先导出
                if (GuJins.Count > 0)
                {
                    // Frames are numbered from the digits before Φ in their BH, the same way as
                    // the polylines.
                    foreach (var steel in GuJins)
                    {
                        Match match = Regex.Match(steel.BH, "(\\d+)Φ");
                        var flrno = 0; if (match.Groups[1].Value.Length > 0) flrno = Convert.ToInt32(match.Groups[1].Value);
                        steel.bh_int = flrno;
                    }
                    // The BH number is primary and Data length (longest first) breaks ties. staged
                    // marks frames already merged into an earlier row, so each frame is written at
                    // most once.
                    var GuJinsSort = GuJins.OrderByDescending(x => x.Data.Length).OrderBy(x => x.bh_int).ToList();
                    var staged = new bool[GuJinsSort.Count];
                    bool nobanz = false;
                    // Bars are ordered along the run before matching. If Tools.IsX is true for the
                    // first bar's endpoints, they are sorted by start Y from high to low.
                    // Otherwise they are sorted by start X from low to high.
                    if (steelcols.Count > 1)
                    {
                        if (Tools.IsX(Tools.ToPoint2d(steelcols[0].startPoint), Tools.ToPoint2d(steelcols[0].endPoint), 0))
                            steelcols = steelcols.OrderByDescending(s => s.startPoint.Y).ToList();
                        else steelcols = steelcols.OrderBy(s => s.startPoint.X).ToList();
                    }
                    for (int i = 0; i < GuJinsSort.Count; i++)
                    {
                        if (!staged[i])
                        {
                            var curBH = "";
                            // Polylines and straight bars sharing the frame's BH are written
                            // before the frame itself, and the straight bars are removed from
                            // steelcols. curBH records that this number already appears in the
                            // table, and nobanz stays true for the rest of the loop once set.
                            if (PolyLine_Contains_SteelSpacing(Polsteels, arrL, GuJinsSort[i].BH)) curBH = GuJinsSort[i].BH;
                            if (steelcols_Contains_SteelSpacing(steelcols, arrL, GuJinsSort[i].BH))
                            {
                                curBH = GuJinsSort[i].BH;
                                nobanz = true;
                            }

                            staged[i] = true;
                            for (int j = i + 1; j < GuJinsSort.Count; j++)
                            {
                                // | binds tighter than &&, so the BH check applies when the frames
                                // match and either polylines exist or nobanz is set. In that case
                                // the numbers must also be equal to merge.
                                var condition = GuJinsSort[i].IsSame(GuJinsSort[j]);
                                if (condition && Polsteels.Count > 0 | nobanz)
                                    condition = GuJinsSort[i].BH == GuJinsSort[j].BH;
                                if (condition)
                                {
                                    // Merged numbers are joined with ";" unless already contained.
                                    // For example, "1" absorbing "2" becomes "1;2", while
                                    // absorbing "1" again leaves it unchanged.
                                    if (!GuJinsSort[i].BH.Contains(GuJinsSort[j].BH))
                                        GuJinsSort[i].BH += ";" + GuJinsSort[j].BH;
                                    GuJinsSort[i].count++;
                                    staged[j] = true;
                                }
                            }
                            // A number already printed on a bar row is cleared so it appears only
                            // once in the table.
                            if (curBH.Length > 0 && GuJinsSort[i].BH == curBH)
                            { GuJinsSort[i].BH = ""; }
                            GuJinsSort[i].FillJieMian(arrL);
                        }
                    }
                }
                if (steels.Count > 0)
                {
                    // The option is fixed by the list rather than by the button: kind 13 bars use
                    // 汇总 ordering and the other straight bars use 分层.
                    SteelExport(steels, arrL, "汇总", Polsteels);
                }
                if (steelcols.Count > 0)
                {
                    SteelExport(steelcols, arrL, "分层", Polsteels);
                }
                if (jCCts.Count > 0)
                {
                    // The BH number is the primary key, then zj, cd_sum and jianju as tie-breakers
                    // from the last OrderBy backwards.
                    jCCts = jCCts.OrderBy(x => x.jianju).OrderBy(x => x.cd_sum)
                        .OrderBy(x => x.zj).OrderBy(x => x.bh_int).ToList();
                    var staged = new bool[jCCts.Count];
                    for (int i = 0; i < jCCts.Count; i++)
                    {
                        if (!staged[i])
                        {
                            staged[i] = true;
                            var count = 1;
                            // Only neighbouring blocks are merged. The scan stops at the first
                            // block that is not IsSameSteels, so equal blocks separated by a
                            // different one stay in separate rows.
                            for (int j = i + 1; j < jCCts.Count; j++)
                            {
                                if (!jCCts[i].IsSameSteels(jCCts[j]))
                                    break;
                                if (!jCCts[i].BH.Contains(jCCts[j].BH))
                                    jCCts[i].BH += ";" + jCCts[j].BH;
                                count++;
                                staged[j] = true;
                            }
                            for (int j = 0; j < jCCts[i].steels.Count; j++)
                            {
                                var steel = jCCts[i].steels[j];
                                steel.BZ = "内部节点-" + steel.BH.Replace("ͣ", "") + "-" + steel.JbZj.jj1.ToString();
                                // The first bar of each block group carries the joined number and
                                // the others are left blank. Every bar records how many blocks the
                                // group covers.
                                steel.BH = j == 0 ? jCCts[i].BH : "";
                                steel.groupCount = count;
                                steel.AddToTable(arrL);
                            }
                        }
                    }
                }
                if (Bjfws.Count > 0)
                {
                    // The char argument is passed through unchanged to AddSteelShape and tells the
                    // two distribution-bar groups apart.
                    Set_SetBjfw(Bjfws, arrL, '分');
                }
                if (Bjfws_ZDJ.Count > 0)
                {
                    Set_SetBjfw(Bjfws_ZDJ, arrL, '温');
                }
                //拉钩导出
                if (LaGous.Count > 0)
                {
                    // Hooks are ordered by the digits before Φ in their BH. For example, "3Φ8"
                    // gives 3.
                    foreach (var lgou in LaGous)
                    {
                        Match match = Regex.Match(lgou.BH, "(\\d+)Φ");
                        var flrno = 0; if (match.Groups[1].Value.Length > 0) flrno = Convert.ToInt32(match.Groups[1].Value);
                        lgou.BhNo = flrno;
                        if (lgou.BhNo == 0 && lgou.BH.Length > 0)
                            Array.ForEach(Encoding.Unicode.GetBytes(lgou.BH), b => lgou.BhNo += b);
                    }
                    // The number is primary, then PJ, Data and zj1 descending as tie-breakers.
                    // Every later hook that Compare reports as equal is merged, not just
                    // neighbours, and its SL is added to the first hook's.
                    var LaGousSort = LaGous.OrderByDescending(x => x.gangjin.zj1)
                        .OrderBy(x => x.Data).OrderBy(x => x.PJ).OrderBy(x => x.BhNo).ToList();
                    var staged = new bool[LaGousSort.Count];
                    for (int i = 0; i < LaGousSort.Count; i++)
                    {
                        if (!staged[i])
                        {
                            staged[i] = true;
                            for (int j = i + 1; j < LaGousSort.Count; j++)
                            {
                                if (LaGousSort[i].Compare(LaGousSort[j]))
                                {
                                    if (!LaGousSort[i].BH.Contains(LaGousSort[j].BH))
                                        LaGousSort[i].BH += ";" + LaGousSort[j].BH;
                                    LaGousSort[i].SL = LaGousSort[i].SL + LaGousSort[j].SL;
                                    staged[j] = true;
                                }
                            }
                            LaGousSort[i].AddDG(arrL);
                        }
                    }
                }
                if (Polsteels.Count > 0)
                {
                    // PolyLine_Contains_SteelSpacing flags the polylines it writes as Exported, so
                    // this step writes only the ones no earlier group claimed.
                    SteelShape_Exp(Polsteels, arrL);
                }
                // All rows are handed over before the commit, so the table is built even when
                // recolouring changed entities in this transaction.
                Tools.ToEJTable(arrL);
                Trans.Commit();
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
            //关闭窗口
            Tools.WorkingDocument.SendStringToExecute("_CloseWindow", false, false, false);
        }

        /// <summary>
        /// Writes distribution-bar rows. Entries with the same number, length and spec are merged,
        /// either by counting equal GenShu in Multiplier or by summing GenShu, and the number is
        /// printed only on the first row of a run. The char tag goes to every AddSteelShape call.
        /// </summary>
        private void Set_SetBjfw(List<Ban_FenBuJin> steels, ArrayList a, char x)
        {
            // With no entries nothing is written, and a single entry is written directly without
            // any sorting.
            if (steels.Count < 2)
            {
                if (steels.Count > 0)
                    steels[0].AddSteelShape(a, x);
                return;
            }
            List<Ban_FenBuJin> steelsSorted = null;
            foreach (var st in steels)
            {
                // The pattern uses lowercase φ, so a BianHao that has only uppercase Φ gets 0.
                Match Result = Regex.Match(st.BianHao, "(\\d+)φ");
                var FLrno = 0; if (Result.Groups[1].Value.Length > 0) FLrno = Convert.ToInt32(Result.Groups[1].Value);
                st.Reserved1 = FLrno;
            }
            var sameHorV = false;
            // Only the first and last entries of the unsorted list are checked. If both have
            // number 0, sorting is by zj1 descending then length, and Multiplier counting is
            // turned off.
            if (steels[0].Reserved1 == 0 && steels[steels.Count - 1].Reserved1 == 0)
            {
                steelsSorted = steels.OrderByDescending(s => s.ChangDu).OrderByDescending(s => s.GangJinZhiJu.zj1).ToList();
                sameHorV = true;
            }
            else
            {
                steelsSorted = steels.OrderByDescending(s => s.ChangDu).OrderByDescending(s => s.GangJinZhiJu.zj1).OrderBy(s => s.Reserved1).ToList();
            }
            bool needCovSame = !sameHorV;
            // Runs of the same number are scanned. Multiplier counting is turned off as soon as
            // one run holds at least three entries whose ChangDu equals the run's first ChangDu.
            // For example, lengths 3000, 3000, 3000 turn it off, while 3000, 2000, 2000 keep it
            // on.
            if (needCovSame)
            {
                var oldbjfwly = steelsSorted[0].Reserved1;
                var bjfwlygp = new List<int>();
                bjfwlygp.Add(steelsSorted[0].ChangDu);
                for (int i = 1; i < steelsSorted.Count; i++)
                {
                    if (oldbjfwly != steelsSorted[i].Reserved1)
                    {
                        oldbjfwly = steelsSorted[i].Reserved1;
                        bjfwlygp.Clear();
                        bjfwlygp.Add(steelsSorted[i].ChangDu);
                    }
                    else
                    {
                        if (bjfwlygp.Contains(steelsSorted[i].ChangDu)) bjfwlygp.Add(steelsSorted[i].ChangDu);
                        if (bjfwlygp.Count > 2) { needCovSame = false; break; }
                    }
                }
            }
            Ban_FenBuJin steel0 = steelsSorted[0];
            string oldBH = steel0.BianHao; bool lastbh = false; bool alreadylast = false;
            for (int i = 1; i < steelsSorted.Count; i++)
            {
                var done = true;
                // An entry merges into steel0 when its number equals oldBH and its length and spec
                // equal steel0's.
                if (steelsSorted[i].BianHao == oldBH
                    && steel0.ChangDu == steelsSorted[i].ChangDu
                    && steel0.GangJinZhiJu.Equal(steelsSorted[i].GangJinZhiJu))
                {
                    if (needCovSame)
                    {
                        // Equal GenShu only raises Multiplier. A different GenShu first folds the
                        // multiplier into GenShu and then adds. For example, GenShu 5, 5, 3 gives
                        // Multiplier 2, then 5 × 2 = 10, plus 3 = 13.
                        if (steel0.GenShu == steelsSorted[i].GenShu)
                            steel0.Multiplier++;
                        else
                        {
                            if (steel0.Multiplier > 1)
                            {
                                steel0.GenShu *= steel0.Multiplier;
                                steel0.Multiplier = 1;
                            }
                            steel0.GenShu += steelsSorted[i].GenShu;
                        }
                    }
                    else
                    {
                        steel0.GenShu += steelsSorted[i].GenShu;
                    }
                    done = false;
                }
                // Flushes when the current entry did not merge, or when the list has ended.
                if (done || i == steelsSorted.Count - 1)
                {
                    while (true)
                    {
                        // The first row written with a number keeps it, and later rows with the
                        // same number are blanked. lastbh resets whenever the number changes.
                        if (steel0.BianHao.Length > 0 && oldBH == steel0.BianHao)
                        {
                            if (lastbh) steel0.BianHao = "";
                            else lastbh = true;
                        }
                        steel0.AddSteelShape(a, x);
                        steel0 = steelsSorted[i];
                        if (oldBH != steel0.BianHao)
                        {
                            oldBH = steel0.BianHao;
                            lastbh = false;
                        }
                        // | binds tighter than ||. When the final entry did not merge, the loop
                        // runs a second time so that entry is written too. When it merged, one
                        // pass is enough.
                        if (alreadylast | !done || i != steelsSorted.Count - 1) break;
                        alreadylast = true;
                    }
                }
            }
        }

        //钢筋下料
        public static void SteelExport(List<SteelShape> steels,
            ArrayList arrL, string option, List<PolyLineShape> Polsteels)
        {
            // A single bar is written at once. With no polylines the method ends here, and with
            // polylines it falls through but writes nothing more.
            if (steels.Count < 2 && steels.Count > 0)
                steels[0].AddToTable(arrL);
            if (steels.Count < 2 && Polsteels.Count < 1) return;
            if (steels.Count > 1)
            {
                foreach (var steel in steels)
                {
                    Match Result = Regex.Match(steel.BH, "(\\d+)Φ");
                    if (ExportSort == "汇总" && Result.Groups[2].Value.Length > 0)
                    { steel.auxText2 = Result.Groups[2].Value; }
                    // A numeric rank comes from the digits before Φ. A BH without digits uses the
                    // sum of its UTF-16 bytes, so custom numbers still group together.
                    var sortno = 0; if (Result.Groups[1].Value.Length > 0) sortno = Convert.ToInt32(Result.Groups[1].Value);
                    steel.auxValue3 = sortno;
                    if (steel.auxValue3 == 0 && steel.BH.Length > 0)
                        Array.ForEach(Encoding.Unicode.GetBytes(steel.BH), b => steel.auxValue3 += b);//自定义标识筋号
                    // auxValue2 is Tools.ceiling of the length with the bar's QZ. auxValue1 adds
                    // both extra end lengths and truncates to int. JointDistance takes the first
                    // joint's distance when the bar has any joints.
                    steel.auxValue2 = Tools.ceiling(steel.Length, steel.QZ);
                    steel.auxValue1 = (int)(steel.auxValue2 + steel.leftExtraLength + steel.rightExtraLength);
                    if (steel.JieTous.Count > 0)
                        steel.JointDistance = steel.JieTous[0].Distance;
                }
                if (option == "分层")
                {
                    // For 分层, the primary key is auxText2, then the number, Zwz, isSpecialMark,
                    // zj1 descending, length descending and jj1. As elsewhere, the last OrderBy
                    // dominates.
                    steels = steels.OrderBy(s => s.JbZj.jj1).OrderByDescending(s => s.Length).OrderByDescending(s => s.JbZj.zj1)
                        .OrderBy(s => s.isSpecialMark).OrderBy(s => s.Zwz).OrderBy(s => s.auxValue3).OrderBy(s => s.auxText2).ToList();
                }
                else
                {
                    // For 汇总, the primary key is auxText2, then the number, then diameter, cut
                    // length, rounded length, jj1 and joint distance, all descending.
                    steels = steels.OrderByDescending(s => s.JointDistance).OrderByDescending(s => s.JbZj.jj1).OrderByDescending(s => s.auxValue2)
                        .OrderByDescending(s => s.auxValue1).OrderByDescending(s => s.JbZj.zj1).OrderBy(s => s.auxValue3).OrderBy(s => s.auxText2).ToList();
                }
            }
            if (steels.Count > 1)
            {
                SteelShape steel0 = steels[0];
                string oldBH = steel0.BH;
                bool lastbh = false; bool alreadylast = false;
                for (int i = 1; i < steels.Count; i++)
                {
                    var done = true;
                    // Polylines sharing the current number are written first, and lastbh is set so
                    // the straight bar's row does not repeat that number. The polylines are
                    // flagged Exported, so later calls with the same number find nothing.
                    if (PolyLine_Contains_SteelSpacing(Polsteels, arrL, oldBH)) lastbh = true;
                    if (steels[i].BH == oldBH
                        && steel0.IsSameAs(steels[i]))
                    {
                        // Equal SL only counts the group. A different SL folds the count into SL
                        // first. For example, SL 4, 4, 6 gives groupCount 2, then SL = 8, plus 6 =
                        // 14.
                        if (steel0.SL == steels[i].SL)
                            steel0.groupCount++;
                        else
                        {
                            if (steel0.groupCount > 1)
                            {
                                steel0.SL = steel0.SL * steel0.groupCount;
                                steel0.groupCount = 1;
                            }
                            steel0.SL = steel0.SL + steels[i].SL;
                        }
                        done = false;
                    }
                    if (done || i == steels.Count - 1)
                    {
                        while (true)
                        {
                            if (steel0.BH.Length > 0 && oldBH == steel0.BH)
                            {
                                if (lastbh) steel0.BH = "";
                                else lastbh = true;
                            }
                            steel0.AddToTable(arrL);
                            steel0 = steels[i];
                            if (oldBH != steel0.BH)
                            {
                                oldBH = steel0.BH;
                                lastbh = false;
                            }
                            // The same double pass as in Set_SetBjfw writes a final bar that did
                            // not merge.
                            if (alreadylast | !done || i != steels.Count - 1) break;
                            if (PolyLine_Contains_SteelSpacing(Polsteels, arrL, oldBH)) lastbh = true;
                            alreadylast = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every unexported straight bar whose BH equals bh and removes it from the list,
        /// keeping list order. Matching shapes merge by groupCount when specially marked, or else
        /// by summed SL. Returns whether anything was written.
        /// </summary>
        static bool steelcols_Contains_SteelSpacing(
            List<SteelShape> steels, ArrayList a, string bh)
        {
            SteelShape steel0 = null;
            for (int i = 0; i < steels.Count; i++)
            {
                if (!steels[i].Exported && steels[i].BH == bh)
                {
                    if (steel0 == null)
                    {
                        steel0 = steels[i];
                    }
                    else if (steel0.IsSameAs(steels[i]))
                    {
                        if (steel0.isSpecialMark)
                            steel0.groupCount++;
                        else
                        {
                            steel0.SL = steel0.SL + steels[i].SL;
                        }
                    }
                    else
                    {
                        // A different shape starts a new row with its number cleared, so the
                        // number appears only on the first row.
                        steel0.AddToTable(a);
                        steels[i].BH = "";
                        steel0 = steels[i];
                    }
                    steels[i].Exported = true;
                    // The bar is removed from the caller's list, and i is stepped back so the next
                    // element is not skipped.
                    steels.RemoveAt(i);
                    i--;
                }
            }
            if (steel0 != null)
                steel0.AddToTable(a);
            return (steel0 != null);
        }

        /// <summary>
        /// Same grouping as steelcols_Contains_SteelSpacing, for polylines. The matches stay in the
        /// list and are only flagged Exported, which makes later calls with the same number return
        /// false.
        /// </summary>
        static bool PolyLine_Contains_SteelSpacing(
            List<PolyLineShape> Polsteels, ArrayList a, string bh)
        {
            PolyLineShape Polsteel0 = null;
            for (int i = 0; i < Polsteels.Count; i++)
            {
                if (!Polsteels[i].Exported && Polsteels[i].BH == bh)
                {
                    if (Polsteel0 == null)
                    {
                        Polsteel0 = Polsteels[i];
                    }
                    else if (Polsteel0.IsSameShape(Polsteels[i]))
                    {
                        if (Polsteel0.isSpecialMark)
                            Polsteel0.groupCount++;
                        else
                        {
                            Polsteel0.SL = Polsteel0.SL + Polsteels[i].SL;
                        }
                    }
                    else
                    {
                        Polsteel0.AddTableRow(a, "");
                        Polsteels[i].BH = "";
                        Polsteel0 = Polsteels[i];
                    }
                    Polsteels[i].Exported = true;//表示已导出
                }
            }
            if (Polsteel0 != null)
                Polsteel0.AddTableRow(a, "");
            return (Polsteel0 != null);
        }

        /// <summary>
        /// Writes the polylines still unexported, merging consecutive equal shapes with the same
        /// number. Already exported entries are skipped without ending a run.
        /// </summary>
        private static void SteelShape_Exp(List<PolyLineShape> steels, ArrayList a)
        {
            PolyLineShape St0 = null;
            int i_old = 0;
            for (int i = 0; i < steels.Count; i++)
            {
                if (!steels[i].Exported)
                {
                    // If the first unexported entry is also the last entry, it is written alone
                    // and the method returns.
                    if (i == steels.Count - 1)
                    {
                        steels[i].AddTableRow(a, "");
                        return;
                    }
                    St0 = steels[i];
                    i_old = i + 1;
                    break;
                }
            }
            if (St0 == null) return;
            string old_BH = St0.BH; bool xxb = false; var alreadylast = false;
            for (int i = i_old; i < steels.Count; i++)
            {
                var done = true;
                if (!steels[i].Exported)
                {
                    if (steels[i].BH == old_BH && St0.IsSameShape(steels[i]))
                    {
                        if (St0.isSpecialMark)
                            St0.groupCount++;
                        else
                        {
                            St0.SL = St0.SL + steels[i].SL;
                        }
                        done = false;
                    }
                    if (done || i == steels.Count - 1)
                    {
                        while (true)
                        {
                            if (St0.BH.Length > 0 && old_BH == St0.BH)
                            {
                                if (xxb) St0.BH = "";
                                else xxb = true;
                            }
                            St0.AddTableRow(a, "");
                            St0 = steels[i];
                            if (old_BH != St0.BH)
                            {
                                old_BH = St0.BH;
                                xxb = false;
                            }
                            if (alreadylast | !done || i != steels.Count - 1) break;
                            alreadylast = true;
                        }
                    }
                }
                else if (done && i == steels.Count - 1)
                {
                    // When the list ends on an exported entry, the pending row is still written
                    // here.
                    St0.AddTableRow(a, "");
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows only the menu items that suit the grid row being right-clicked, and stores that
        /// row's value in the static fields the commands read. The indices are positions in
        /// contextMenuEasy3D.Items as added in InitializeComponent. The label tests run in order
        /// and the first match wins. Any other row cancels the menu.
        /// </summary>
        private void contextMenuEasy3D_Opening(object sender, CancelEventArgs e)
        {
            string label = propertyGrid.SelectedGridItem.Label;
            if (label.Contains("接头或弯钩"))
            {
                if (label.Contains("左"))
                {
                    // new int[1] is a one-element array holding 0, so only the first item
                    // (changeSameMenuItem) is shown.
                    ShowMenuItems(e, new int[1]);
                }
                else
                {
                    ShowMenuItems(e, new int[] { 6 });
                }
                // Set after ShowMenuItems, so it receives the value of the row just clicked.
                JTWG = ItemValue;
                return;
            }
            if (label.Contains("端部弯折"))
            {
                if (label.Contains("左"))
                {
                    // For end-bend rows, JTWG takes the hook already stored for that end, while
                    // DBwz takes the clicked row's value.
                    JTWG = EMenu.Current.LDbJT;
                    ShowMenuItems(e, new int[] { 1, 8, 9 });
                }
                else
                {
                    JTWG = EMenu.Current.RDbJT;
                    ShowMenuItems(e, new int[] { 7 });
                }
                DBwz = ItemValue;
                return;
            }
            if (label.Contains("接头类型"))
            {
                ShowMenuItems(e, new int[] { 2, 5 });
                return;
            }
            if (label.Contains("规格间距"))
            {
                // The spec row is also handed to FaBanChengTai through its own static field.
                FaBanChengTai.gridItem = propertyGrid.SelectedGridItem;
                ShowMenuItems(e, new int[] { 3, 8, 9, 11 });
                return;
            }
            if (label.Contains("字高"))
            {
                ShowMenuItems(e, new int[] { 4 });
                ZG = ItemValue;
                return;
            }
            if (label.Contains("保护层"))
            {
                ShowMenuItems(e, new int[] { 8, 9 });
                return;
            }
            if (label.Contains("编号"))
            {
                ShowMenuItems(e, new int[] { 10, 12 });
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Loops over exactly 13 items, so adding or removing a menu item requires changing this
        /// count and the index arrays above. Also records the selected row and its value as a
        /// string.
        /// </summary>
        private void ShowMenuItems(CancelEventArgs e, int[] visibleItems)
        {
            for (int i = 0; i < 13; i++)
            {
                contextMenuEasy3D.Items[i].Visible = visibleItems.Contains(i);
            }
            gridItem = propertyGrid.SelectedGridItem;
            ItemValue = propertyGrid.SelectedGridItem.Value.ToString();
            e.Cancel = false;
        }

        private void ejjdfbj_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("EJJDFBJ ", false, false, false);
        }

        /// <summary>
        /// Shares one bar count among several selected bars. It collects the distinct jj1 values of
        /// the selected bars and the last BH seen. Each start/drag pair then draws a helper bar and
        /// adds the quantity of that span for every jj1 to a running total. After the user ends
        /// with Enter, it offers to write each total into the SL of the matching bars, and then
        /// restarts itself.
        /// </summary>
        [CommandMethod("EJJDFBJ")]
        public void EJJDFBJ()
        {
            GangJinS Sjj = new GangJinS(EMenu.Current.Ggjj);
            // The spec must have a count and a diameter, otherwise nothing is selected and the
            // command does not repeat.
            if (Sjj.gs == 0)
            {
                MessageBox.Show("Bar count of the current component is zero");
                return;
            }
            if (Sjj.zj1 == 0)
            {
                MessageBox.Show("当前构件钢筋筋号为零构件号\r请在绘制前选择正确构件");
                return;
            }
            string prompt = "\nSelect the bars to share";
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(prompt);
            }
            SelectionFilter sFilter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName) });
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = prompt;
            PromptSelectionResult Result = Tools.WorkingEditor.GetSelection(pso, sFilter);
            if (Result.Status != PromptStatus.OK || Result.Value.Count == 0)
                return;
            SelectionSet Sset = Result.Value;
            List<int> jjs = new List<int>();
            string bh = "";
            int[] totals;
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                for (int i = 0; i < Sset.Count; i++)
                {
                    DBObject obj = Trans.GetObject(Sset[i].ObjectId, OpenMode.ForWrite);
                    ResultBuffer rb = obj.GetXDataForApplication(AutoDraw.AppName);
                    if (rb == null)
                        continue;
                    short kind = (short)rb.AsArray()[1].Value;
                    var line = obj as Line;
                    if (line != null && (kind == 1 || kind == 6 || kind == 13 || kind == 14))
                    {
                        SteelShape steel = new SteelShape(line, rb.AsArray());
                        if (!jjs.Contains(steel.JbZj.jj1))
                            jjs.Add(steel.JbZj.jj1);
                        bh = steel.BH;
                        continue;
                    }
                    if (kind == 17)
                    {
                        var ply = obj as Polyline;
                        if (ply != null)
                        {
                            PolyLineShape poly = new PolyLineShape(ply, rb.AsArray());
                            if (!jjs.Contains(poly.JbZj.jj1))
                                jjs.Add(poly.JbZj.jj1);
                            bh = poly.BH;
                        }
                    }
                }
                Trans.Commit();
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
            // totals has one entry per distinct jj1 value, in the order first met in the
            // selection.
            totals = new int[jjs.Count];
            while (true)
            {
                PromptPointOptions PPO = new PromptPointOptions("\nStart point");
                PPO.AllowNone = true;
                PromptPointResult PPR = Tools.WorkingEditor.GetPoint(PPO);
                if (PPR.Status != PromptStatus.OK)
                    break;
                SteelShape_Jig Sjig = new SteelShape_Jig(PPR.Value);
                // Cancelling the drag leaves the whole command, skipping the update and the
                // repeat. Enter at the start-point prompt instead goes on to the update.
                if (Tools.WorkingEditor.Drag(Sjig).Status != PromptStatus.OK)
                    return;
                if (EMenu.Current.yccds.Count > 0)
                    EMenu.Current.yccds.Clear();
                SteelShape Steels = new SteelShape(PPR.Value, Sjig.Value, false);
                int[] counts = new int[jjs.Count];
                for (int k = 0; k < jjs.Count; k++)
                {
                    // Each span is counted separately for every jj1 value. For example, a 3000
                    // span with jj1 values 100 and 150 could give counts 31 and 21, depending on
                    // GetQuantity and QBJ.
                    counts[k] = Tools.GetQuantity((PPR.Value - Sjig.Value).Length, jjs[k], EMenu.Current.QBJ);
                    totals[k] += counts[k];
                }
                Steels.SetXData();
                Steels.BH = bh;
                // The note lists the helper bar's jj1 and the per-span counts. For example, jj1
                // 100 with counts 31 and 21 gives "(100) N=31,21)".
                Steels.BZ = string.Concat(new string[] { "(", Steels.JbZj.jj1.ToString(), ") N=", string.Join(",", counts), ")" });
                Transaction TransAdd = Tools.WorkingTransaction();
                try
                {
                    Tools.AddEntity(TransAdd, Steels.GetLine(false, -2), AutoDraw.LayerName);
                    TransAdd.Commit();
                }
                finally
                {
                    if (TransAdd != null)
                        TransAdd.Dispose();
                }
            }
            // The update is offered only when the first total is positive. Answering No keeps
            // every bar unchanged.
            if (totals.Length > 0 && totals[0] > 0
                && MessageBox.Show("Total: " + string.Join(",", totals) + "\nUpdate the bars?", "Info", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                Transaction TransUpd = Tools.WorkingTransaction();
                try
                {
                    for (int i = 0; i < Sset.Count; i++)
                    {
                        DBObject obj = TransUpd.GetObject(Sset[i].ObjectId, OpenMode.ForWrite);
                        ResultBuffer rb = obj.GetXDataForApplication(AutoDraw.AppName);
                        if (rb == null)
                            continue;
                        short kind = (short)rb.AsArray()[1].Value;
                        var line = obj as Line;
                        if (line != null && (kind == 1 || kind == 6 || kind == 13 || kind == 14))
                        {
                            SteelShape steel = new SteelShape(line, rb.AsArray());
                            for (int k = 0; k < jjs.Count; k++)
                            {
                                if (steel.JbZj.jj1 == jjs[k])
                                {
                                    // Every selected bar whose jj1 matches receives that group's
                                    // total. Its entity is regenerated and its extended data
                                    // rewritten from SaveXData.
                                    steel.SL = totals[k];
                                    steel.GetLine(false, -1);
                                    List<TypedValue> values = new List<TypedValue>();
                                    steel.SaveXData(values);
                                    line.XData = new ResultBuffer(values.ToArray());
                                }
                            }
                            continue;
                        }
                        if (kind == 17)
                        {
                            var ply = obj as Polyline;
                            if (ply != null)
                            {
                                PolyLineShape poly = new PolyLineShape(ply, rb.AsArray());
                                for (int k = 0; k < jjs.Count; k++)
                                {
                                    if (poly.JbZj.jj1 == jjs[k])
                                    {
                                        poly.SL = totals[k];
                                        poly.UpdatePolyline(false, -1);
                                    }
                                }
                            }
                        }
                    }
                    TransUpd.Commit();
                }
                finally
                {
                    if (TransUpd != null)
                        TransUpd.Dispose();
                }
            }
            // Runs again whether or not the update was accepted, starting over with the spec
            // checks.
            EJJDFBJ();
        }

        /// <summary>
        /// A non-empty number read through Tools.GetBianHao replaces the current number, and the
        /// palette grid is refreshed.
        /// </summary>
        private void getBianHao_Click(object sender, EventArgs e)
        {
            string bh = Tools.GetBianHao();
            if (bh.Length > 0)
            {
                EMenu.Current.Bh = bh;
                Palettes.main_ETreeView.Set_Select();
            }
        }

        /// <summary>
        /// Right-click first resets the number to "1" before CoverBianHao rewrites it.
        /// </summary>
        private void coverBianHao_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                EMenu.Current.Bh = "1";
            }
            Tools.WorkingDocument.LockDocument();
            EMenu.Current.Bh = ToolCenter.CoverBianHao(EMenu.Current.Bh);
            Palettes.main_ETreeView.Set_Select();
        }

        /// <summary>
        /// Restores the built-in choices for the clicked list, either end bend, spec or cover, and
        /// selects the first entry. Rows with other labels only rebind the grid.
        /// </summary>
        private void resetList_Click(object sender, EventArgs e)
        {
            if (gridItem.Label == "左端部弯折▼")
            {
                EMenu.Current.WzList = new List<string>(new string[] { "200", "90 200", "90 200 500", "15*d" });
                EMenu.Current.Zwz = EMenu.Current.WzList[0];
            }
            else if (gridItem.Label == "规格间距▼")
            {
                EMenu.Current.PjList = new List<string>(new string[] { "C8@200", "C8/10@200", "5C8" });
                EMenu.Current.Ggjj = EMenu.Current.PjList[0];
            }
            else if (gridItem.Label == "保护层")
            {
                EMenu.Current.BhcList = new List<string>(new string[] { "50", "-300", "-35*d,-35*d" });
                EMenu.Current.BHC = EMenu.Current.BhcList[0];
            }
            propertyGrid.SelectedObject = EMenu.Current;
        }

        /// <summary>
        /// Removes the value captured when the menu opened. If the list still has entries, its
        /// first one becomes current. An empty list leaves the current value as it is.
        /// </summary>
        private void removeItem_Click(object sender, EventArgs e)
        {
            if (gridItem.Label == "左端部弯折▼")
            {
                EMenu.Current.WzList.Remove(ItemValue);
                if (EMenu.Current.WzList.Count > 0)
                {
                    EMenu.Current.Zwz = EMenu.Current.WzList[0];
                }
            }
            else if (gridItem.Label == "规格间距▼")
            {
                EMenu.Current.PjList.Remove(ItemValue);
                if (EMenu.Current.PjList.Count > 0)
                {
                    EMenu.Current.Ggjj = EMenu.Current.PjList[0];
                }
            }
            else if (gridItem.Label == "保护层")
            {
                EMenu.Current.BhcList.Remove(ItemValue);
                if (EMenu.Current.BhcList.Count > 0)
                {
                    EMenu.Current.BHC = EMenu.Current.BhcList[0];
                }
            }
            propertyGrid.SelectedObject = EMenu.Current;
        }

        /// <summary>
        /// changeOption is set before queuing, so XGDBWG reads 1 when it runs.
        /// </summary>
        private void change_Click(object sender, EventArgs e)
        {
            changeOption = 1;
            Tools.WorkingDocument.SendStringToExecute("XGDBWG ", false, false, false);
        }

        private void changeSame_Click(object sender, EventArgs e)
        {
            changeOption = 2;
            Tools.WorkingDocument.SendStringToExecute("XGDBWG ", false, false, false);
        }

        //批量修改画钢筋参数
        [CommandMethod("XGDBWG")]
        public static void XGDBWG()
        {
            // Applies the stored end bend and hook values to bar ends that lie inside a dragged
            // rectangle. Straight bars, bars inside component (kind 3) and pile-cap (kind 6)
            // blocks, and, for option 2, polyline bars are handled. It then calls itself, so it
            // repeats until a prompt is cancelled.
            PromptPointOptions PPO = new PromptPointOptions("\n选择批量倍率/堆叠方式起始点");
            PPO.AllowNone = true;
            PromptPointResult PPR = Tools.WorkingEditor.GetPoint(PPO);
            if (PPR.Status != PromptStatus.OK)
                return;
            Rect_FB_Jig RFI = new Rect_FB_Jig(PPR.Value);
            RFI.LineWidth = 10;
            PromptResult PR = Tools.WorkingEditor.Drag(RFI);
            if (PR.Status != PromptStatus.OK)
                return;
            // The four jig corners become a closed polyline used for the containment tests, and
            // the same points define the crossing-polygon selection.
            Polyline Poly = new Polyline(4);
            Point3dCollection pts = new Point3dCollection();
            for (int i = 0; i < 4; i++)
            {
                Point3d pt = RFI.Pts[i];
                Point2d pt2 = pt.Convert2d(Tools.Eplane());
                Poly.AddVertexAt(i, pt2, 0, 0, 0);
                pts.Add(Tools.ToPoint3d(pt2));
            }
            Poly.Closed = true;
            PromptSelectionResult Result = Tools.WorkingEditor.SelectCrossingPolygon(pts, Tools.SelFilter(changeOption == 1 ? "请选择要修改的钢筋直线,按回车键退出" : "请选择要修改的钢筋直线和多线段,按回车键退出"));
            if (Result.Status != PromptStatus.OK)
                return;
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                for (int i = 0; i < Result.Value.Count; i++)
                {
                    Entity pEnt = Result.Value[i].ObjectId.GetObject(OpenMode.ForWrite) as Entity;
                    ResultBuffer result = pEnt.GetXDataForApplication(AutoDraw.AppName);
                    if (result == null)
                        continue;
                    var kind = (short)result.AsArray()[1].Value;
                    var lin = pEnt as Line;
                    if (lin != null)
                    {
                        if (kind == 1 || kind == 6 || kind == 13 || kind == 14)
                        {//起点终点都判断
                            var steel = new SteelShape(lin, result.AsArray());
                            // Each end is tested on its own, so a bar with both ends inside is
                            // modified twice, once for each end.
                            if (Tools.GetPointContainment(Poly, steel.startPoint))
                                steel.ModifyValue(DBwz, JTWG, changeOption, true, true);
                            if (Tools.GetPointContainment(Poly, steel.endPoint))
                                steel.ModifyValue(DBwz, JTWG, changeOption, false, true);
                            continue;
                        }
                    }
                    var blk = pEnt as BlockReference;
                    if (blk != null)
                    {//构件块或承台块
                        if (kind == 3 || kind == 6)
                        {
                            Q_SPJ pj = null;
                            JC_ChengTai CTTemp = null;
                            BlockReference obj = null;
                            if (kind == 3)
                            {
                                pj = new Q_SPJ(blk, result.AsArray());
                                obj = pj.BlockRef;
                            }
                            else
                            {
                                CTTemp = new JC_ChengTai(blk, result.AsArray());
                                obj = CTTemp.mBr;
                            }
                            if (obj != null)
                            {
                                BlockTable bt = BlockTools.WorkingBlockTable(Trans);
                                BlockTableRecord btr = Trans.GetObject(bt[obj.Name], OpenMode.ForRead) as BlockTableRecord;
                                // Definition coordinates are mapped to drawing coordinates by
                                // adding the difference between the block's insertion position and
                                // the definition origin.
                                Vector3d verOffset = obj.Position - btr.Origin;
                                foreach (ObjectId id in btr)
                                {
                                    var line = Trans.GetObject(id, OpenMode.ForWrite) as Line;
                                    if (line != null)
                                    {
                                        var result2 = line.GetXDataForApplication(AutoDraw.AppName);
                                        var steel = new SteelShape(line, result2.AsArray());
                                        bool done = false;
                                        for (short js = 1; js < 3; js++)
                                        {
                                            var tm = (js == 1) ? steel.startPoint.Add(verOffset)
                                                : steel.endPoint.Add(verOffset);
                                            if (Tools.GetPointContainment(Poly, tm))
                                            {
                                                steel.ModifyValue(DBwz, JTWG, changeOption, js == 1, true);
                                                done = true;
                                            }
                                        }
                                        // The block's stored data is rebuilt after each line that
                                        // changed, so a block with several changed lines is
                                        // updated several times.
                                        if (done)
                                        {
                                            if (kind == 3)
                                                pj.UpdateXData(Trans);//生成新辅助线表格
                                            else
                                                CTTemp.UpdateXData();
                                        }
                                    }
                                }
                            }
                            continue;
                        }
                    }
                    var ply = pEnt as Polyline;
                    // Polyline bars are edited only for option 2, and they receive only the hook
                    // value JTWG.
                    if (ply != null && kind == 17 && changeOption == 2)
                    {
                        var plyAnl = new PolyLineShape(ply, result.AsArray());
                        if (Tools.GetPointContainment(Poly, ply.StartPoint))
                        {
                            plyAnl.LDbJT = JTWG;
                            plyAnl.UpdatePolyline(false, -1);
                        }
                        if (Tools.GetPointContainment(Poly, ply.EndPoint))
                        {
                            plyAnl.RDbJT = JTWG;
                            plyAnl.UpdatePolyline(false, -1);
                        }
                    }
                }
                Trans.Commit();
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
            // Calls itself to repeat until the first point prompt or the drag is cancelled.
            XGDBWG();
        }

        private void ModDBJT_Click(object sender, EventArgs e)
        {
            changeOption = 1;
            Tools.WorkingDocument.SendStringToExecute("ModifyDBJT ", false, false, false);
        }

        private void modDBJTSame_Click(object sender, EventArgs e)
        {
            changeOption = 2;
            Tools.WorkingDocument.SendStringToExecute("ModifyDBJT ", false, false, false);
        }

        //修改多段箭头
        [CommandMethod("ModifyDBJT")]
        public static void ModifyDBJT()
        {
            // Changes one end of one picked bar, either a straight bar or a line inside a kind 3
            // or kind 6 block. The pick must lie within 200 units of the bar and within a third of
            // its length from one end. The transaction is committed only when an end was changed,
            // and the command is always re-queued.
            PromptEntityOptions promptEntityOptions = new PromptEntityOptions("请选择绘制方向箭头的钢筋线");
            promptEntityOptions.AllowNone = true;
            PromptEntityResult promptEntityResult = Tools.WorkingEditor.GetEntity(promptEntityOptions);
            if (promptEntityResult.Status != PromptStatus.OK)
                return;
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                Tools.WorkingDocument.LockDocument();
                var pEnt = Trans.GetObject(promptEntityResult.ObjectId, OpenMode.ForWrite) as Entity;
                ResultBuffer result = pEnt.GetXDataForApplication(AutoDraw.AppName);
                if (result != null)
                {
                    var kind = (short)result.AsArray()[1].Value;
                    var lin = pEnt as Line;
                    if (lin != null && (kind == 1 || kind == 6 || kind == 13 || kind == 14))
                    {
                        // Item2 of the returned tuple is used as the pick's distance to the line.
                        // A pick 200 or more away changes nothing.
                        if (Tools.GetPerpendicularFoot(promptEntityResult.PickedPoint, lin.StartPoint, lin.EndPoint, 25).Item2 < 200)
                        {
                            int ifubian = 0;
                            var steel = new SteelShape(lin, result.AsArray());
                            // The end is chosen by thirds. On a 3000-long bar, a pick within 1000
                            // of the start changes the start, one within 1000 of the end changes
                            // the end, and a pick in the middle third changes neither.
                            if (promptEntityResult.PickedPoint.DistanceTo(steel.startPoint) < steel.Length / 3)
                            {
                                ifubian = 1;
                            }
                            else if (promptEntityResult.PickedPoint.DistanceTo(steel.endPoint) < steel.Length / 3)
                            {
                                ifubian = 2;
                            }
                            if (ifubian > 0)
                            {
                                steel.ModifyValue(DBwz, JTWG, changeOption, ifubian == 1, true);
                                // Without this commit the transaction is disposed in finally and
                                // nothing is saved.
                                Trans.Commit();
                            }
                        }
                    }
                    else
                    {
                        var blk = pEnt as BlockReference;
                        if (blk != null && (kind == 3 || kind == 6))
                        {
                            Q_SPJ pj = null;
                            JC_ChengTai CTTemp = null;
                            BlockReference obj = null;
                            if (kind == 3)
                            {
                                pj = new Q_SPJ(blk, result.AsArray());
                                obj = pj.BlockRef;
                            }
                            else
                            {
                                CTTemp = new JC_ChengTai(blk, result.AsArray());
                                obj = CTTemp.mBr;
                            }
                            if (obj != null)
                            {
                                BlockTable bt = BlockTools.WorkingBlockTable(Trans);
                                BlockTableRecord btr = Trans.GetObject(bt[obj.Name], OpenMode.ForRead) as BlockTableRecord;
                                // Block lines are tested in drawing coordinates, shifted by the
                                // insertion position relative to the definition origin.
                                Vector3d verOffset = obj.Position - btr.Origin;
                                foreach (ObjectId id in btr)
                                {
                                    var line = Trans.GetObject(id, OpenMode.ForWrite) as Line;
                                    if (line == null)
                                        continue;
                                    var result2 = line.GetXDataForApplication(AutoDraw.AppName);
                                    var steel = new SteelShape(line, result2.AsArray());
                                    if (Tools.GetPerpendicularFoot(promptEntityResult.PickedPoint,
                                        line.StartPoint.Add(verOffset), line.EndPoint.Add(verOffset), 25).Item2 < 200)
                                    {
                                        int ifubian = 0;
                                        if (promptEntityResult.PickedPoint.DistanceTo(steel.startPoint.Add(verOffset)) < steel.Length / 3)
                                        {
                                            ifubian = 1;
                                        }
                                        else if (promptEntityResult.PickedPoint.DistanceTo(steel.endPoint.Add(verOffset)) < steel.Length / 3)
                                        {
                                            ifubian = 2;
                                        }
                                        if (ifubian > 0)
                                        {
                                            steel.ModifyValue(DBwz, JTWG, changeOption, ifubian == 1, true);
                                            if (kind == 3)
                                                pj.UpdateXData(Trans);//生成新辅助线表格
                                            else
                                                CTTemp.UpdateXData();
                                            // Only the first qualifying line in the block is
                                            // changed, then the loop stops.
                                            Trans.Commit();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
            Tools.WorkingDocument.SendStringToExecute("ModifyDBJT ", false, false, false);
        }

        private void XGDBWH_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute(string.Format("ModifyJTtype "), false, false, false);
        }

        //修改钢筋线的接头类型
        [CommandMethod("ModifyJTtype")]
        public void ModifyJTtype()
        {
            // Applies the current joint type (Jtlx) at the picked spot of a straight bar, a
            // polyline bar, or the first line of a kind 3 block found within 200 units of the
            // pick. The command then re-queues itself through XGDBWH_Click.
            PromptEntityOptions promptEntityOptions = new PromptEntityOptions("请选择修改属性的钢筋线");
            promptEntityOptions.AllowNone = true;
            PromptEntityResult promptEntityResult = Tools.WorkingEditor.GetEntity(promptEntityOptions);
            if (promptEntityResult.Status != PromptStatus.OK)
                return;
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                var pEnt = Trans.GetObject(promptEntityResult.ObjectId, OpenMode.ForWrite) as Entity;
                ResultBuffer result = pEnt.GetXDataForApplication(AutoDraw.AppName);
                // An entity without this application's data ends the command. The transaction is
                // disposed without commit and the command is not repeated.
                if (result == null)
                    return;
                var kind = (short)result.AsArray()[1].Value;
                var lin = pEnt as Line;
                if (lin != null && (kind == 1 || kind == 6 || kind == 13 || kind == 14))
                {
                    new SteelShape(lin, result.AsArray()).ChangeJietouType(EMenu.Current.Jtlx, promptEntityResult.PickedPoint);
                }
                else
                {
                    var ply = pEnt as Polyline;
                    if (ply != null && kind == 17)
                    {
                        new PolyLineShape(ply, result.AsArray()).SetJietouType(EMenu.Current.Jtlx, promptEntityResult.PickedPoint);
                    }
                    else
                    {
                        var blk = pEnt as BlockReference;
                        if (blk != null && kind == 3)
                        {//构件块
                            var pj = new Q_SPJ(blk, blk.XData.AsArray());
                            var obj = pj.BlockRef;
                            if (obj != null)
                            {
                                BlockTable bt = BlockTools.WorkingBlockTable(Trans);
                                BlockTableRecord btr = Trans.GetObject(bt[obj.Name], OpenMode.ForWrite) as BlockTableRecord;
                                // The pick is moved into block-definition space by subtracting
                                // only the insertion position.
                                Point3d localPt = promptEntityResult.PickedPoint.Add(-obj.Position.GetAsVector());
                                foreach (ObjectId id in btr)
                                {
                                    var line = Trans.GetObject(id, OpenMode.ForWrite) as Line;
                                    if (line != null)
                                    {
                                        var steel = new SteelShape(line, line.GetXDataForApplication(AutoDraw.AppName).AsArray());
                                        if (Tools.IsPointOnLine(localPt, steel.startPoint, steel.endPoint, 200))
                                        {
                                            // Block data is rebuilt only when ChangeJietouType
                                            // reports a change. The search stops at the first
                                            // nearby line either way.
                                            if (steel.ChangeJietouType(EMenu.Current.Jtlx, localPt))
                                                pj.UpdateXData(Trans);//生成新辅助线表格
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                Trans.Commit();
            }
            finally
            {
                if (Trans != null)
                    Trans.Dispose();
            }
            XGDBWH_Click(this, new EventArgs());
        }

        private void memg_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("AddJT ", false, false, false);
        }

        private void xiugaidememginfo_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("SelJBZJ ", false, false, false);
        }

        private void change_zg(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("ModifySteelZG ", false, false, false);
        }

        //修改主管
        [CommandMethod("ModifySteelZG")]
        public void ModifySteelZG()
        {
            // Applies the stored text height ZG to every selected tagged object: bars, kind 4 line
            // objects, polyline bars, component and pile-cap blocks, and distribution-bar texts.
            // It then calls itself while selections keep succeeding.
            PromptSelectionOptions promptEntityOptions = new PromptSelectionOptions();
            promptEntityOptions.MessageForAdding = "\r请选择修改钢筋的直线,柱钢筋极限,梁主筋标注对象";
            SelectionFilter sFilter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName) });
            PromptSelectionResult promptEntityResult = Tools.WorkingEditor.GetSelection(promptEntityOptions, sFilter);
            if (promptEntityResult.Status == PromptStatus.OK)
            {
                Transaction Trans = Tools.WorkingTransaction();
                try
                {
                    for (int i = 0; i < promptEntityResult.Value.Count; i++)
                    {
                        var pEnt = Trans.GetObject(promptEntityResult.Value[i].ObjectId, OpenMode.ForWrite) as Entity;
                        ResultBuffer result = pEnt.GetXDataForApplication(AutoDraw.AppName);
                        if (result != null)
                        {
                            var kind = (short)result.AsArray()[1].Value;
                            var lin = pEnt as Line;
                            if (lin != null)
                            {
                                if (kind == 1 || kind == 6 || kind == 13 || kind == 14)
                                {
                                    (new SteelShape(lin, result.AsArray())).SetTextHeight(ZG);
                                    continue;
                                }
                                if (kind == 4)
                                {
                                    (new Q_LiJin(lin, result.AsArray())).ChangeZiGao(ZG);
                                    continue;
                                }
                            }
                            var ply = pEnt as Polyline;
                            if (ply != null && kind == 17)
                            {
                                (new PolyLineShape(ply, result.AsArray())).SetZG(ZG);
                            }
                            else
                            {
                                var blk = pEnt as BlockReference;
                                if (blk != null)
                                {
                                    if (kind == 3)
                                    {
                                        var pj = new Q_SPJ(blk, result.AsArray());
                                        pj.ApplyZG(ZG);
                                        pj.UpdateXData(Trans);
                                    }
                                    else if (kind == 6)
                                    {
                                        (new JC_ChengTai(blk, result.AsArray())).ReplaceCover(ZG);
                                    }
                                }
                                else
                                {
                                    if (kind == 15 || kind == 16)
                                    {
                                        var dbtxt = pEnt as DBText;
                                        if (dbtxt != null)
                                        {
                                            // Distribution-bar texts take the third size from
                                            // Tools.ZiGao for the current setting rather than ZG,
                                            // truncated to int and never below 100. For example,
                                            // 80 becomes 100 and 250.7 becomes 250.
                                            dbtxt.Height = Math.Max((int)Tools.ZiGao(EMenu.Current.ZG.ZG)[2].TextSize, 100);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    Trans.Commit();
                }
                finally
                {
                    if (Trans != null)
                        Trans.Dispose();
                }
                ModifySteelZG();
            }
        }

        /// <summary>
        /// Increases the number part of a "#"-style number by one. For example, parts[1] "7"
        /// becomes "8" and the parts are joined again. Numbers without "#" are left unchanged.
        /// Convert.ToInt32 throws when parts[1] is not numeric.
        /// </summary>
        private void IncreaseBianHao()
        {
            if (EMenu.Current.Bh.Contains("#"))
            {
                string[] parts = Tools.SplitBianHao(EMenu.Current.Bh);
                int no = Convert.ToInt32(parts[1]) + 1;
                EMenu.Current.Bh = parts[0] + no.ToString() + parts[2] + parts[3];
                Palettes.main_ETreeView.Set_Select();
            }
        }

        /// <summary>
        /// Releases the designer-created components (image list, context menu, tooltip) along with
        /// the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order in which items are added to contextMenuEasy3D fixes the indices 0 to 12 that
        /// contextMenuEasy3D_Opening passes to ShowMenuItems. Reordering or inserting items changes
        /// which commands those index arrays show.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.dgangjin = new System.Windows.Forms.Button();
            this.zhilajin = new System.Windows.Forms.Button();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.contextMenuEasy3D = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.changeSameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modifyJTtypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.memgInfoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modifyZGMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.matchMemgMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modDBJTSameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modDBJTMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetListMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.coverBianHaoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ejjdfbjMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lineToSteel = new System.Windows.Forms.Button();
            this.copyMove = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.export = new System.Windows.Forms.Button();
            this.dgujin = new System.Windows.Forms.Button();
            this.lagou = new System.Windows.Forms.Button();
            this.getBianHaoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuEasy3D.SuspendLayout();
            this.SuspendLayout();
            //
            // imageList1
            //
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            //
            // dgangjin
            //
            this.dgangjin.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.dgangjin.Location = new System.Drawing.Point(69, 416);
            this.dgangjin.Name = "dgangjin";
            this.dgangjin.Size = new System.Drawing.Size(78, 25);
            this.dgangjin.TabIndex = 2;
            this.dgangjin.Text = "Draw bar";
            this.toolTip1.SetToolTip(this.dgangjin, "Draw a bar with the current settings");
            this.dgangjin.UseVisualStyleBackColor = true;
            this.dgangjin.Click += new System.EventHandler(this.dgangjin_Click);
            //
            // zhilajin
            //
            this.zhilajin.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.zhilajin.Location = new System.Drawing.Point(152, 416);
            this.zhilajin.Name = "zhilajin";
            this.zhilajin.Size = new System.Drawing.Size(78, 25);
            this.zhilajin.TabIndex = 3;
            this.zhilajin.Text = "Polyline bar";
            this.zhilajin.UseVisualStyleBackColor = true;
            this.zhilajin.Click += new System.EventHandler(this.zhilajin_Click);
            //
            // propertyGrid
            //
            this.propertyGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.propertyGrid.CommandsDisabledLinkColor = System.Drawing.Color.FromArgb(0, 192, 192);
            this.propertyGrid.ContextMenuStrip = this.contextMenuEasy3D;
            this.propertyGrid.LineColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid1";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid.Size = new System.Drawing.Size(284, 408);
            this.propertyGrid.TabIndex = 7;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.UseCompatibleTextRendering = true;
            this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
            //
            // contextMenuEasy3D
            //
            this.contextMenuEasy3D.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.changeSameMenuItem,
            this.changeMenuItem,
            this.modifyJTtypeMenuItem,
            this.memgInfoMenuItem,
            this.modifyZGMenuItem,
            this.matchMemgMenuItem,
            this.modDBJTSameMenuItem,
            this.modDBJTMenuItem,
            this.resetListMenuItem,
            this.removeItemMenuItem,
            this.coverBianHaoMenuItem,
            this.ejjdfbjMenuItem,
            this.getBianHaoMenuItem});
            this.contextMenuEasy3D.Name = "contextMenuStrip1";
            this.contextMenuEasy3D.Size = new System.Drawing.Size(181, 312);
            this.contextMenuEasy3D.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuEasy3D_Opening);
            //
            // changeSameMenuItem
            //
            this.changeSameMenuItem.Name = "changeSameMenuItem";
            this.changeSameMenuItem.Size = new System.Drawing.Size(180, 22);
            this.changeSameMenuItem.Text = "Change end hook/joint (window)";
            this.changeSameMenuItem.Click += new System.EventHandler(this.changeSame_Click);
            //
            // changeMenuItem
            //
            this.changeMenuItem.Name = "changeMenuItem";
            this.changeMenuItem.Size = new System.Drawing.Size(180, 22);
            this.changeMenuItem.Text = "Change end bend and hook (window)";
            this.changeMenuItem.Click += new System.EventHandler(this.change_Click);
            //
            // modifyJTtypeMenuItem
            //
            this.modifyJTtypeMenuItem.Name = "modifyJTtypeMenuItem";
            this.modifyJTtypeMenuItem.Size = new System.Drawing.Size(180, 22);
            this.modifyJTtypeMenuItem.Text = "Change joint type";
            this.modifyJTtypeMenuItem.Click += new System.EventHandler(this.XGDBWH_Click);
            //
            // memgInfoMenuItem
            //
            this.memgInfoMenuItem.Name = "memgInfoMenuItem";
            this.memgInfoMenuItem.Size = new System.Drawing.Size(180, 22);
            this.memgInfoMenuItem.Text = "Pick spec from text";
            this.memgInfoMenuItem.Click += new System.EventHandler(this.xiugaidememginfo_Click);
            //
            // modifyZGMenuItem
            //
            this.modifyZGMenuItem.Name = "modifyZGMenuItem";
            this.modifyZGMenuItem.Size = new System.Drawing.Size(180, 22);
            this.modifyZGMenuItem.Text = "Change text height";
            this.modifyZGMenuItem.Click += new System.EventHandler(this.change_zg);
            //
            // matchMemgMenuItem
            //
            this.matchMemgMenuItem.Name = "matchMemgMenuItem";
            this.matchMemgMenuItem.Size = new System.Drawing.Size(180, 22);
            this.matchMemgMenuItem.Text = "Add joint";
            this.matchMemgMenuItem.Click += new System.EventHandler(this.memg_Click);
            //
            // modDBJTSameMenuItem
            //
            this.modDBJTSameMenuItem.Name = "modDBJTSameMenuItem";
            this.modDBJTSameMenuItem.Size = new System.Drawing.Size(180, 22);
            this.modDBJTSameMenuItem.Text = "Change end hook/joint (pick)";
            this.modDBJTSameMenuItem.Click += new System.EventHandler(this.modDBJTSame_Click);
            //
            // modDBJTMenuItem
            //
            this.modDBJTMenuItem.Name = "modDBJTMenuItem";
            this.modDBJTMenuItem.Size = new System.Drawing.Size(180, 22);
            this.modDBJTMenuItem.Text = "Change end bend and hook (pick)";
            this.modDBJTMenuItem.Click += new System.EventHandler(this.ModDBJT_Click);
            //
            // resetListMenuItem
            //
            this.resetListMenuItem.Name = "resetListMenuItem";
            this.resetListMenuItem.Size = new System.Drawing.Size(180, 22);
            this.resetListMenuItem.Text = "Reset list";
            this.resetListMenuItem.Click += new System.EventHandler(this.resetList_Click);
            //
            // removeItemMenuItem
            //
            this.removeItemMenuItem.Name = "removeItemMenuItem";
            this.removeItemMenuItem.Size = new System.Drawing.Size(180, 22);
            this.removeItemMenuItem.Text = "Remove item";
            this.removeItemMenuItem.Click += new System.EventHandler(this.removeItem_Click);
            //
            // coverBianHaoMenuItem
            //
            this.coverBianHaoMenuItem.Name = "coverBianHaoMenuItem";
            this.coverBianHaoMenuItem.Size = new System.Drawing.Size(180, 22);
            this.coverBianHaoMenuItem.Text = "Number";
            this.coverBianHaoMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.coverBianHao_MouseDown);
            //
            // ejjdfbjMenuItem
            //
            this.ejjdfbjMenuItem.Name = "ejjdfbjMenuItem";
            this.ejjdfbjMenuItem.Size = new System.Drawing.Size(180, 22);
            this.ejjdfbjMenuItem.Text = "Share count";
            this.ejjdfbjMenuItem.Click += new System.EventHandler(this.ejjdfbj_Click);
            //
            // lineToSteel
            //
            this.lineToSteel.AllowDrop = true;
            this.lineToSteel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lineToSteel.Location = new System.Drawing.Point(69, 447);
            this.lineToSteel.Name = "lineToSteel";
            this.lineToSteel.Size = new System.Drawing.Size(78, 25);
            this.lineToSteel.TabIndex = 11;
            this.lineToSteel.Text = "Line to bar";
            this.toolTip1.SetToolTip(this.lineToSteel, "Left: line to bar, right: line to stirrup frame");
            this.lineToSteel.UseVisualStyleBackColor = true;
            this.lineToSteel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LineToTwoSteel_MouseDown);
            //
            // copyMove
            //
            this.copyMove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.copyMove.Location = new System.Drawing.Point(152, 447);
            this.copyMove.Name = "copyMove";
            this.copyMove.Size = new System.Drawing.Size(78, 25);
            this.copyMove.TabIndex = 13;
            this.copyMove.Text = "Offset copy";
            this.toolTip1.SetToolTip(this.copyMove, "Copy a line, arc or polyline at a fixed spacing");
            this.copyMove.UseVisualStyleBackColor = true;
            this.copyMove.Click += new System.EventHandler(this.copyMove_Click);
            //
            // export
            //
            this.export.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.export.Image = CADDraw.Properties.Resources.Export;
            this.export.Location = new System.Drawing.Point(3, 416);
            this.export.Name = "export";
            this.export.Size = new System.Drawing.Size(62, 25);
            this.export.TabIndex = 19;
            this.export.Text = "Export";
            this.toolTip1.SetToolTip(this.export, "Left: export summary, right: export by layer");
            this.export.UseVisualStyleBackColor = true;
            this.export.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EMenu_Click);
            //
            // dgujin
            //
            this.dgujin.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.dgujin.Location = new System.Drawing.Point(3, 447);
            this.dgujin.Name = "dgujin";
            this.dgujin.Size = new System.Drawing.Size(62, 25);
            this.dgujin.TabIndex = 21;
            this.dgujin.Text = "Stirrup";
            this.toolTip1.SetToolTip(this.dgujin, "Open the stirrup window");
            this.dgujin.UseVisualStyleBackColor = true;
            this.dgujin.Click += new System.EventHandler(this.dgujin_Click);
            //
            // lagou
            //
            this.lagou.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lagou.Location = new System.Drawing.Point(3, 478);
            this.lagou.Name = "lagou";
            this.lagou.Size = new System.Drawing.Size(62, 25);
            this.lagou.TabIndex = 22;
            this.lagou.Text = "Hook";
            this.toolTip1.SetToolTip(this.lagou, "Open the hook window");
            this.lagou.UseVisualStyleBackColor = true;
            this.lagou.Click += new System.EventHandler(this.lagou_Click);
            //
            // getBianHaoMenuItem
            //
            this.getBianHaoMenuItem.Name = "getBianHaoMenuItem";
            this.getBianHaoMenuItem.Size = new System.Drawing.Size(180, 22);
            this.getBianHaoMenuItem.Text = "Pick number";
            this.getBianHaoMenuItem.Click += new System.EventHandler(this.getBianHao_Click);
            //
            // ETreeView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.lagou);
            this.Controls.Add(this.dgujin);
            this.Controls.Add(this.export);
            this.Controls.Add(this.copyMove);
            this.Controls.Add(this.lineToSteel);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.zhilajin);
            this.Controls.Add(this.dgangjin);
            this.Name = "ETreeView";
            this.Size = new System.Drawing.Size(284, 514);
            this.Load += new System.EventHandler(this.ETreeView_Load);
            this.contextMenuEasy3D.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
