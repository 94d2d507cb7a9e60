/*
 * Provides a dockable AutoCAD tool panel whose buttons queue drawing commands into the active
 * document, and whose text and combo boxes edit the shared settings object EMenu.Current. The
 * constructor fills the controls from those settings, but the change handlers do nothing until the
 * timer tick sets IsAddEvents, so loading values cannot write back or refresh the tree view. When
 * a setting changes, the new value is stored and Palettes.main_ETreeView is asked to reselect.
 * SetJtcd derives a default joint length from the joint type. ShuLiangTongJi is also a registered
 * command that counts matching single-line texts and writes a summary table of texts into model
 * space.
 */
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CADDraw.Shape;
using CADDraw.Tool;
using static CADDraw.Tool.Tools;

namespace CADDraw.Control
{
    public partial class ToolCenter : UserControl
    {
        /// <summary>
        /// Stays false until timer2_Tick runs, so the combo and text handlers ignore changes raised
        /// while the constructor fills the controls.
        /// </summary>
        private bool IsAddEvents;
        /// <summary>
        /// Set by sf_MouseDown from the mouse button, just before GaiBJFW is queued: right button
        /// gives true, any other button gives false.
        /// </summary>
        public static bool isMultiSelect;
        public static string PrefixStr;
        private static string optionName;

        public static string CSCD = "";

        public static int option_bjys;
        private static int option_changjian;
        private static double option_wucha;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button10;
        private System.Windows.Forms.Button button11;
        private System.Windows.Forms.Button button12;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button button13;
        private System.Windows.Forms.Button button14;
        private System.Windows.Forms.TextBox tb_GSLZJ;
        private System.Windows.Forms.Button button15;
        public System.Windows.Forms.ComboBox cb_YCCD;
        public System.Windows.Forms.ComboBox cb_JTLX;
        public System.Windows.Forms.TextBox tb_JTCD;
        private System.Windows.Forms.Button button16;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button17;
        private System.Windows.Forms.Button button18;
        private System.Windows.Forms.Button button19;
        private System.Windows.Forms.Button button20;
        private System.Windows.Forms.Button button21;
        private System.Windows.Forms.Button button22;
        private System.Windows.Forms.Button button23;
        private System.Windows.Forms.Button button24;
        private System.Windows.Forms.Button button25;
        private System.Windows.Forms.Button button26;
        private System.Windows.Forms.Button button27;

        /// <summary>
        /// Sets EMenu.Current.Jtcd from EMenu.Current.Jtlx; any joint type not matched below leaves
        /// Jtcd unchanged.
        /// </summary>
        public static void SetJtcd()
        {
            if (CADDraw.Attributes.EMenu.Current.Jtlx == "低强度锚杆")
            {
                // Lae is expected in the form count*code, for example "10*6C", so ss[0] holds the
                // number and ss[1] the code.
                string[] ss = CADDraw.Attributes.EMenu.Current.Lae.Split(new char[] { '*' }); ;
                // If Lae has no '*', ss has one element and the message branch is taken; int.Parse
                // throws if ss[0] is not an integer.
                if (ss.Length > 1 && ss[1] == "6C")
                {
                    // Worked case: "10*6C" gives 10 * 1.4 = 14, which prints as "14" and becomes
                    // "14.8" once ".8" is appended.
                    CADDraw.Attributes.EMenu.Current.Jtcd = (int.Parse(ss[0]) * 1.4).ToString() + ".8";
                }
                else
                    CADDraw.Attributes.EMenu.Current.Jtcd = "盘条且数量不符合要求";
            }
            else if (CADDraw.Attributes.EMenu.Current.Jtlx == "焊接方式")
            {
                // The welded type and the formed type below both store the same fixed value,
                // "-10".
                CADDraw.Attributes.EMenu.Current.Jtcd = "-10";

            }
            else if (CADDraw.Attributes.EMenu.Current.Jtlx == "成型加工")
            {
                CADDraw.Attributes.EMenu.Current.Jtcd = "-10";

            }
            else if (CADDraw.Attributes.EMenu.Current.Jtlx == "正丝" || CADDraw.Attributes.EMenu.Current.Jtlx == "反丝" || CADDraw.Attributes.EMenu.Current.Jtlx == "锚板" || CADDraw.Attributes.EMenu.Current.Jtlx == "对顶")
            {
                // The four thread and anchor types share the value "-1".
                CADDraw.Attributes.EMenu.Current.Jtcd = "-1";
            }
        }

        #region VS Code
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ToolCenter()
        {
            InitializeComponent();
            // Binds the combo to a fixed array of JietouType values, so only these ten joint types
            // appear in its list.
            this.cb_JTLX.DataSource = new CADDraw.Shape.JietouType[] { CADDraw.Shape.JietouType.搭接, CADDraw.Shape.JietouType.套筒, CADDraw.Shape.JietouType.反套, CADDraw.Shape.JietouType.飞套, CADDraw.Shape.JietouType.对焊, CADDraw.Shape.JietouType.单面焊, CADDraw.Shape.JietouType.双面焊, CADDraw.Shape.JietouType.正丝, CADDraw.Shape.JietouType.反丝, CADDraw.Shape.JietouType.锚板 };
            // Copies each stored setting into its control; IsAddEvents is still false here, so the
            // handlers that these assignments may raise return without writing anything back.
            this.tb_GSLZJ.Text = CADDraw.Attributes.EMenu.Current.GSLZJ;
            this.cb_YCCD.Text = CADDraw.Attributes.EMenu.Current.Yccd + "";
            this.cb_JTLX.Text = CADDraw.Attributes.EMenu.Current.Jtlx;
            this.tb_JTCD.Text = CADDraw.Attributes.EMenu.Current.Jtcd;
            // Makes sure the list of length options holds at least the current Yccd value.
            if (CADDraw.Attributes.EMenu.Current.yccds.Count == 0)
            {
                CADDraw.Attributes.EMenu.Current.yccds.Add(CADDraw.Attributes.EMenu.Current.Yccd);
            }
        }

        #endregion

        #region events
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void timer2_Tick(object sender, System.EventArgs e)
        {
            // Turns on the change handlers from this point on; each tick also calls
            // DwgTool.IsExistsGJFH.
            this.IsAddEvents = true;
            DwgTool.IsExistsGJFH();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cb_JTLX_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!this.IsAddEvents)
            {
                return;
            }
            // Acts only on a real change, so reselecting the same type keeps a Jtcd that the user
            // edited by hand.
            if (CADDraw.Attributes.EMenu.Current.Jtlx != this.cb_JTLX.Text)
            {
                CADDraw.Attributes.EMenu.Current.Jtlx = this.cb_JTLX.Text;
                // A new joint type recomputes the default length, and the text box is updated to
                // show it.
                ToolCenter.SetJtcd();
                this.tb_JTCD.Text = CADDraw.Attributes.EMenu.Current.Jtcd;
                if (Palettes.main_ETreeView != null)
                {
                    Palettes.main_ETreeView.Set_Select();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tb_GSLZJ_TextChanged(object sender, System.EventArgs e)
        {
            // An empty box is not stored, so clearing the text keeps the last non-empty GSLZJ.
            // Unlike the other handlers, this one does not check IsAddEvents.
            if (tb_GSLZJ.Text != "")
            {
                CADDraw.Attributes.EMenu.Current.GSLZJ = this.tb_GSLZJ.Text;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cb_YCCD_TextChanged(object sender, System.EventArgs e)
        {
            // Accepts only digit strings; text that contains a sign, a space or a decimal point is
            // left in the box but not stored.
            if (IsAddEvents && cb_YCCD.Text != "" && System.Text.RegularExpressions.Regex.IsMatch(cb_YCCD.Text, "^[0-9]*$"))
            {
                CADDraw.Attributes.EMenu.Current.Yccd = System.Convert.ToInt32(cb_YCCD.Text);
                if (Palettes.main_ETreeView != null)
                {
                    Palettes.main_ETreeView.Set_Select();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tb_CD_TextChanged(object sender, System.EventArgs e)
        {
            if (IsAddEvents)
            {
                string str = tb_JTCD.Text;
                // Shorthand expansion: "10++20" becomes "10+6.25*20". Text that contains "+++" is
                // left as it is.
                if (str.Contains("++") && !str.Contains("+++"))
                {
                    str = str.Replace("++", "+6.25*");
                }
                // Accepts an optional leading "[G]", followed only by digits, '.', '+', '*', '/',
                // '%', 'c', 'd' and '-'. Text that fails the check stays in the box, but Jtcd
                // keeps its last valid value.
                if (System.Text.RegularExpressions.Regex.IsMatch(str, @"^(\[G\])?[0-9.+*/%cd-]*$"))
                {
                    CADDraw.Attributes.EMenu.Current.Jtcd = str;
                    if (Palettes.main_ETreeView != null)
                    {
                        Palettes.main_ETreeView.Set_Select();
                    }
                }

            }
        }

        #region 工具栏
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ks_Click(object sender, System.EventArgs e)
        {
            // SendStringToExecute queues the text as command-line input and runs it after this
            // handler returns; the trailing space acts as Enter. Every button in this region uses
            // the same flags: the document is not activated, nothing goes to the clipboard, and
            // inactive documents are not wrapped up.
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("$CADDraw CSKS ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void button22_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A right double-click stores "3" in optionName before ReNumBer is queued; other
            // buttons leave the earlier value in place.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
                ToolCenter.optionName = "3";
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("ReNumBer ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void button22_Click(object sender, System.EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("CADDrawTZ_UC ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void b_jituan3_Click(object sender, System.EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("$CADDraw byp ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void qlb_Click(object sender, System.EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("HeBing_FB ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sf_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                ToolCenter.isMultiSelect = true;
            }
            else
            {
                ToolCenter.isMultiSelect = false;
            }
            // The flag is set first because the queued command only runs after this handler
            // returns.
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("GaiBJFW ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void b_SMSTK_Click(object sender, System.EventArgs e)
        {
            // Chooses mode 1 in ETreeView.recOption and brings the controls in line with
            // EMenu.Current before ComJT is queued.
            ETreeView.recOption = 1;
            SetOption();
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("ComJT ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void b_JGGJSCTK_Click(object sender, System.EventArgs e)
        {
            // Same as b_SMSTK_Click, but with mode 2.
            ETreeView.recOption = 2;
            SetOption();
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("ComJT ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetOption()
        {
            if (cb_YCCD.Text != CADDraw.Attributes.EMenu.Current.Yccd.ToString())
            {
                cb_YCCD.Text = CADDraw.Attributes.EMenu.Current.Yccd.ToString();
            }
            if (cb_JTLX.Text != CADDraw.Attributes.EMenu.Current.Jtlx)
            {
                this.cb_JTLX.Text = CADDraw.Attributes.EMenu.Current.Jtlx;
            }
            if (this.tb_JTCD.Text != CADDraw.Attributes.EMenu.Current.Jtcd)
            {
                this.tb_JTCD.Text = CADDraw.Attributes.EMenu.Current.Jtcd;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_ClearAll_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A right press queues CFQB; any other button queues SY.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("$CADDraw CFQB ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
            }
            else
            {
                CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("$CADDraw SY ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void qk_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("$CADDraw DRHZ ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lb_Click(object sender, System.EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("$CADDraw BJ ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void jiansuo_Click(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CADDraw.Forms.RetrievalForm.ShowForm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void bt_mtext_Click(object sender, System.EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("MTEXT_TEXT ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void btnUnLayerOff_Click(object sender, System.EventArgs e)
        {
            // Turns on every layer first, then sends a window message to the active document
            // window's handle.
            ShowAllLayer();
            SendMessage(CADDraw.Tool.Tools.WorkingDocument.Window.Handle, 7, System.IntPtr.Zero, System.IntPtr.Zero);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void dd_Click(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A right click queues GJHPX; any other button queues CADDrawGJSYBPX.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("$CADDraw GJHPX ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
            }
            else
            {
                CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("$CADDraw CADDrawGJSYBPX ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void b_jxgjsldj_Click(object sender, System.EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("ModifySLZJ ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PiLiangBianhaoBZ_GJ_Click(object sender, System.EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("ReNumBer ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        /// <summary>
        /// Registers this method as the AutoCAD command ShuLiangTongJi, so it can be typed at the
        /// command line as well as called from the panel.
        /// </summary>
        [CommandMethod("ShuLiangTongJi")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShuLiangTongJi()
        {
            try
            {
                string text = "请选择设计序号， 这些设计序号必须包含在你要统计的文字中，如选择｛1’，2’，3’，G11’，G12｝，则将统计出现了1’，2’，3’，G11’，G12的次数";
                // The prompt text is also passed to BoBao_ when CADversion is below 25.
                if (CADDraw.Attributes.EMenu.Current.CADversion < 25)
                {
                    CADDraw.Tool.Tools.BoBao_(text);
                }
                PromptStringOptions promptStringOptions = new PromptStringOptions("请输入统计的选择基准的设计序号缩写(例如：*G)");
                // Matching later uses string.Contains, so the input is a literal substring and not
                // a wildcard: the default "*G" only matches text that contains the characters
                // "*G".
                promptStringOptions.DefaultValue = "*G";
                PromptResult promptResult = CADDraw.Tool.Tools.WorkingEditor.GetString(promptStringOptions);
                // A cancelled or failed prompt ends the command without doing anything; a blank
                // answer also returns.
                if (promptResult.Status != PromptStatus.OK)
                {
                }
                else
                {
                    string strFind = promptResult.StringResult.Trim();
                    if (strFind.Length == 0)
                    {
                        return;
                    }
                    PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
                    text = "\n请选择统计区域\n";
                    if (CADDraw.Attributes.EMenu.Current.CADversion < 25)
                    {
                        CADDraw.Tool.Tools.BoBao_(text);
                    }
                    promptSelectionOptions.MessageForAdding = text;
                    // DXF group code 0 with "TEXT" limits the selection to single-line text
                    // entities, so each object can be cast to DBText.
                    SelectionFilter selectionFilter = new SelectionFilter(new TypedValue[]
                    {
                    new TypedValue(0, "TEXT")
                    });
                    PromptSelectionResult selection = CADDraw.Tool.Tools.WorkingEditor.GetSelection(promptSelectionOptions, selectionFilter);
                    if (selection.Status != PromptStatus.OK)
                    {
                    }
                    else
                    {
                        Document doc = CADDraw.Tool.Tools.WorkingDocument;
                        // The document is locked and one transaction is used for both the reads
                        // and the writes; the finally block disposes both, even if something
                        // throws.
                        DocumentLock docLock = doc.LockDocument();
                        Autodesk.AutoCAD.DatabaseServices.Database workingDatabase = doc.Database;
                        Transaction transaction = CADDraw.Tool.Tools.WorkingTransaction();
                        try
                        {
                            DataTable dataTable = new System.Data.DataTable();
                            dataTable.Columns.Add("结果", typeof(string));
                            dataTable.Columns.Add("X", typeof(double));
                            dataTable.Columns.Add("Y", typeof(double));
                            dataTable.Columns.Add("颜色", typeof(string));
                            // Column index 4 of this table is "数量-设计0"; later code reads the
                            // counts by that index.
                            dataTable.Columns.Add("数量-设计0", typeof(int));
                            dataTable.Columns.Add("重复数", typeof(int));
                            for (int i = 0; i < selection.Value.Count; i++)
                            {
                                // Each text is split on "|" and "<>" with empty parts removed, and
                                // only the first part is tested and counted.
                                string[] array = ((transaction.GetObject(selection.Value[i].ObjectId, OpenMode.ForRead) as DBText).TextString.ToString().Split(new string[]
                                {
                                "|",
                                "<>"
                                }, StringSplitOptions.RemoveEmptyEntries));
                                if (array.Length > 0 && array[0].Contains(strFind))
                                {
                                    DataRow dataRow = dataTable.NewRow();
                                    dataRow["结果"] = array[0].Trim();
                                    string pattern = "[+|，,]?(?'name'),?[+|，,]?";
                                    Match match = Regex.Match(array[0], pattern);
                                    dataRow["颜色"] = match.Groups["name"].Value;
                                    if (string.IsNullOrEmpty(match.Groups[2].Value))
                                    {
                                        dataRow["X"] = 0;
                                    }
                                    else
                                    {
                                        dataRow["X"] = match.Groups["count"].Value;
                                    }
                                    // Every matching text starts with a count of 1; duplicates are
                                    // merged after sorting.
                                    dataRow["数量-设计0"] = 1;
                                    dataTable.Rows.Add(dataRow);
                                }
                            }
                            dataTable.DefaultView.Sort = "结果 asc";
                            // ToTable copies the rows in the view's sort order, so equal 结果
                            // strings end up next to each other.
                            DataTable dataTable2 = dataTable.DefaultView.ToTable();
                            int num = 0;
                            // Walks from the bottom up and folds each row into the row above when
                            // their 结果 text is equal. For three "G1" rows: j=2 sets row 1 to 2 and
                            // removes row 2, then j=1 sets row 0 to 3 and removes row 1.
                            for (int j = dataTable2.Rows.Count - 1; j > 0; j--)
                            {
                                if (string.Equals(dataTable2.Rows[j][0].ToString(), dataTable2.Rows[j - 1][0].ToString()))
                                {
                                    num = (int)dataTable2.Rows[j][4];
                                    dataTable2.Rows[j - 1]["数量-设计0"] = num + 1;
                                    dataTable2.Rows.RemoveAt(j);
                                }
                            }
                            dataTable2.DefaultView.Sort = "X asc";
                            DataTable dataTable3 = dataTable2.DefaultView.ToTable();
                            text = "\n请选择\n";
                            if (CADDraw.Attributes.EMenu.Current.CADversion < 25)
                            {
                                CADDraw.Tool.Tools.BoBao_(text);
                            }
                            promptSelectionOptions.MessageForAdding = text;
                            PromptPointOptions promptPointOptions = new PromptPointOptions(text);
                            promptPointOptions.AllowNone = true;
                            // The picked point sets where the first line of the report goes; if
                            // the point prompt is cancelled, nothing is drawn, but the transaction
                            // is still committed.
                            PromptPointResult point = CADDraw.Tool.Tools.WorkingEditor.GetPoint(promptPointOptions);
                            if (point.Status != PromptStatus.OK)
                            {
                            }
                            else
                            {
                                BlockTable blockTable = (BlockTable)transaction.GetObject(workingDatabase.BlockTableId, OpenMode.ForRead);
                                BlockTableRecord blockTableRecord = (BlockTableRecord)transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                                num = 0;
                                // Text height is 300 and each line moves down by 1.5 times that,
                                // 450 units. A pick at Y=1000 puts the header at 1000 and the
                                // first entry at 550.
                                int num2 = 300;
                                double num3 = point.Value.X;
                                double num4 = point.Value.Y;
                                // The loop runs from -1 to Count: j = -1 writes the header line,
                                // each index inside the table writes "text:count", and j = Count
                                // writes the total line.
                                for (int j = -1; j <= dataTable3.Rows.Count; j++)
                                {
                                    DBText dbtext = new DBText();
                                    try
                                    {
                                        dbtext.Position = new Point3d(num3, num4, 0.0);
                                        if (j < 0)
                                        {
                                            dbtext.TextString = "统计结果：" + strFind + "\n";
                                        }
                                        else if (j < dataTable3.Rows.Count)
                                        {
                                            dbtext.TextString = dataTable3.Rows[j][0] + ":" + dataTable3.Rows[j][4];
                                            // Adds to num as the rows are written; the total line
                                            // prints num.
                                            num += Convert.ToInt32(dataTable2.Rows[j][4]);
                                        }
                                        else if (j == dataTable3.Rows.Count)
                                        {
                                            dbtext.TextString = "总个数：" + num;
                                        }
                                        dbtext.Height = (double)num2;
                                        dbtext.WidthFactor = 0.8;
                                        blockTableRecord.AppendEntity(dbtext);
                                        transaction.AddNewlyCreatedDBObject(dbtext, true);
                                        num4 -= num2 * 1.5;
                                    }
                                    finally
                                    {
                                        if (dbtext != null)
                                        {
                                            dbtext.Dispose();
                                        }
                                    }
                                }
                            }
                            // Commit is reached only when no exception was thrown; otherwise
                            // disposing the transaction discards the new texts.
                            transaction.Commit();
                        }
                        finally
                        {
                            if (transaction != null)
                            {
                                transaction.Dispose();
                            }
                            docLock.Dispose();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in the command is reported on the command line as the exception
                // message and is not thrown further.
                CADDraw.Tool.Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TiJiTongJi_Click(object sender, System.EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("Solid3dVolume ", bActivateDocument: false, bCopyToClipboard: false, bWrapUpInactiveDoc: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button75_Click(object sender, EventArgs e)
        {
            // Each click opens a new, modeless GirderNumber window owned by this control and kept
            // out of the taskbar.
            GirderNumber GirderNumber = new GirderNumber();
            GirderNumber.ShowInTaskbar = false;
            GirderNumber.Show(this);
        }
        #endregion

        #endregion
    }
}
