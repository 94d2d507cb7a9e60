/*
 * Numbers text labels in an AutoCAD drawing from a top-most WinForms dialog, in three ways. The
 * 梁编号 button passes the dialog's values as one command line to EJLBH. EJLBH selects TEXT entities,
 * keeps those whose label before the first colon matches a filter, splits them by rotation into
 * two tables and hands each table to NumberGroups, which groups adjacent equal labels, assigns
 * consecutive numbers and has DrawNumberTexts write a number text and a count text beside each
 * label. The 生成 button numbers each matched text one by one in band order, and the 编号 button
 * places numbered texts at picked points. The static textBox7 carries the next number between
 * runs.
 */
namespace CADDraw
{
    using CADDraw.Attributes;
    using CADDraw.Tool;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Autodesk.AutoCAD.Runtime;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using static CADDraw.Tool.Tools;

    /// <summary>
    /// Dialog whose button handlers act on the active document's model space; each of the three
    /// refuses to run while the editor is busy with another command.
    /// </summary>
    public class GirderNumber : Form
    {
        private IContainer components = null;
        private GroupBox groupBox2;
        private Label label10;
        /// <summary>
        /// Read as an integer text height by the 生成 and 编号 buttons, and sent as the fourth EJLBH
        /// token, which EJLBH uses as the height of the texts it draws.
        /// </summary>
        private TextBox textBox1;
        private Label label11;
        /// <summary>
        /// Static so the static EJLBH command can write the next number back; each
        /// InitializeComponent call replaces it, so the most recently built dialog receives the
        /// value.
        /// </summary>
        private static TextBox textBox7;
        private GroupBox groupBox3;
        private Label label4;
        /// <summary>
        /// Rotation in degrees for texts placed by the 编号 button.
        /// </summary>
        private ComboBox comboBox1;
        /// <summary>
        /// Prefix put before the number by the 编号 button.
        /// </summary>
        private TextBox textBox11;
        private Label label5;
        private Label label6;
        /// <summary>
        /// Receives the count of texts placed in the last 编号 run.
        /// </summary>
        private TextBox textBox10;
        private Label label8;
        /// <summary>
        /// Step added to the number after each 编号 pick.
        /// </summary>
        private TextBox textBox3;
        private Label label3;
        /// <summary>
        /// Suffix put after the number by the 编号 button.
        /// </summary>
        private TextBox textBox8;
        private Button button2;
        private Button button1;
        private GroupBox groupBox1;
        private Label label1;
        /// <summary>
        /// Sent as the second EJLBH token, which EJLBH compares with "1", "2" and "1,2" to choose
        /// the rotation groups.
        /// </summary>
        private ComboBox comboBox2;
        /// <summary>
        /// Label filter: a text is kept when the part before its first colon contains this value.
        /// </summary>
        private ComboBox comboBox3;
        private Label label2;
        private Button button3;

        public GirderNumber()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sends one command line to EJLBH: the command name, then the filter, the group choice,
        /// the start number and the height. EJLBH's string prompt allows spaces, so the four values
        /// arrive as one answer that it splits on spaces; a value holding a space changes the token
        /// count, and EJLBH then does nothing.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (!WorkingDocument.Editor.IsQuiescent)
            {
                MessageBox.Show("命令正在运行，不能执行此操作");
                return;
            }
            string command = string.Format("{0} {1} {2} {3} {4}", "EJLBH", this.comboBox3.Text, this.comboBox2.Text, textBox7.Text, this.textBox1.Text);
            // The trailing newline ends EJLBH's string prompt.
            WorkingDocument.SendStringToExecute(command + "\n", true, false, true);
        }

        /// <summary>
        /// Command form of the grouped numbering, also callable by typing its name. The answer must
        /// be exactly four space-separated tokens: label filter, group choice, first number and
        /// text height; the last two go through int.Parse, which throws on non-integers.
        /// </summary>
        [CommandMethod("EJLBH")]
        public static void EJLBH()
        {
            SendMessage(WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
            PromptSelectionOptions options = new PromptSelectionOptions();
            string str = "\n请选择梁板所在的边线";
            if (EMenu.Current.CADversion < 0x19)
            {
                Tools.BoBao_(str);
            }
            PromptStringOptions options2 = new PromptStringOptions("\n请选择排布方向 数量 起始号码 间距 " + str + ":");
            options2.AllowSpaces = true;
            PromptResult result = WorkingEditor.GetString(options2);
            if (result.Status == PromptStatus.OK)
            {
                string[] strArray = result.StringResult.Split(new char[] { ' ' });
                if (strArray.Length == 4)
                {
                    string str2 = strArray[0];
                    string str3 = strArray[1];
                    int num = int.Parse(strArray[2]);
                    int num2 = int.Parse(strArray[3]);
                    // The selection prompt repeats the parsed answer so the user sees the
                    // parameters in force.
                    options.MessageForAdding = str + " " + result.StringResult;
                    // DXF group 0 is the entity type, so only TEXT entities can be picked and read
                    // below as DBText.
                    SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue(0, "TEXT") });
                    PromptSelectionResult result2 = WorkingEditor.GetSelection(options, filter);
                    if (result2.Status == PromptStatus.OK)
                    {
                        using (WorkingDocument.LockDocument())
                        {
                        // Columns by index: 0 label, 1–2 position, 3 rotation, 4–5 position
                        // divided by 1000 and truncated, 6 Number, 7 cxzbh; NumberGroups and
                        // DrawNumberTexts read them by index, so the order must not change.
                        DataTable table = new DataTable();
                        table.Columns.Add("bz", typeof(string));
                        table.Columns.Add("X", typeof(double));
                        table.Columns.Add("Y", typeof(double));
                        table.Columns.Add("Angle", typeof(double));
                        table.Columns.Add("intX", typeof(double));
                        table.Columns.Add("intY", typeof(double));
                        table.Columns.Add("Number", typeof(int));
                        table.Columns.Add("cxzbh", typeof(int));
                        // Clone copies the columns but no rows; table collects the first rotation
                        // group and table2 the second.
                        DataTable table2 = table.Clone();
                        // Set from the first matched text with a non-zero height and used by
                        // DrawNumberTexts as the distance of the number from its label.
                        double height = 0.0;
                        // Nothing is changed in this transaction; it is disposed without a commit
                        // once the values are copied.
                        Transaction transaction = Tools.WorkingTransaction();
                        try
                        {
                            for (int i = 0; i < result2.Value.Count; i++)
                            {
                                DBText text = transaction.GetObject(result2.Value[i].ObjectId, OpenMode.ForWrite) as DBText;
                                // Only the part before the first full-width or ASCII colon is
                                // matched; a text that is empty or holds only colons leaves no
                                // parts, and indexing it throws.
                                string[] strArray2 = text.TextString.Trim().Split(new string[] { "：", ":" }, StringSplitOptions.RemoveEmptyEntries);
                                bool flag = strArray2[0].Contains(str2);
                                if (str2 == "1")
                                {
                                    if (!(!strArray2[0].Contains("1") || (strArray2[0].Contains("11") || (strArray2[0].Contains("12") || strArray2[0].Contains("13")))))
                                    {
                                        flag = true;
                                    }
                                }
                                if (flag)
                                {
                                    object[] values = new object[8];
                                    values[0] = strArray2[0].Trim();
                                    values[1] = text.Position.X;
                                    values[2] = text.Position.Y;
                                    double num3 = text.Rotation;
                                    values[3] = num3;
                                    // Truncation toward zero: X 12345.6 gives 12.
                                    values[4] = (int) (text.Position.X / 1000.0);
                                    values[5] = (int) (text.Position.Y / 1000.0);
                                    // Number 0 and cxzbh 1 are the starting values that
                                    // NumberGroups rewrites.
                                    values[6] = 0;
                                    values[7] = 1;
                                    if (height == 0.0)
                                    {
                                        height = text.Height;
                                    }
                                    // Group "1" takes rotations below 0.7854 or above 5.5 radians
                                    // (0.5 and 6.0 qualify), and group "2" takes the range between
                                    // them (1.57 qualifies). "1,2" fills both tables, and any
                                    // other value fills neither, so nothing is drawn.
                                    if ((str3 == "1") || (str3 == "1,2"))
                                    {
                                        if ((num3 < 0.7854) || (num3 > 5.5000))
                                        {
                                            table.Rows.Add(values);
                                        }
                                    }
                                    if (((str3 == "2") || (str3 == "1,2")) && ((num3 >= 0.7854) && (num3 <= 5.5000)))
                                    {
                                        table2.Rows.Add(values);
                                    }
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
                        // DrawNumberTexts assigns layers WZ and XZ by rotation, so both are
                        // requested before drawing.
                        LayerTools.CreateLayer("WZ", 1);
                        LayerTools.CreateLayer("XZ", 4);
                        if (str3 == "1")
                        {
                            if (table.Rows.Count > 0)
                            {
                                num = NumberGroups(table, "X", num, num2, height);
                            }
                        }
                        else if (str3 == "2")
                        {
                            if (table2.Rows.Count > 0)
                            {
                                num = NumberGroups(table2, "X", num, num2, height);
                            }
                        }
                        else if (str3 == "1,2")
                        {
                            // Numbering continues across the two groups: with start 5 and three
                            // groups in table, table gets 5 to 7 and table2 starts at 8.
                            if (table.Rows.Count > 0)
                            {
                                num = NumberGroups(table, "X", num, num2, height);
                            }
                            if (table2.Rows.Count > 0)
                            {
                                num = NumberGroups(table2, "X", num, num2, height);
                            }
                        }
                        }
                    }
                    // Also reached after a cancelled selection, when num is still the start
                    // number; after numbering it is one past the last number assigned.
                    if (textBox7 != null) textBox7.Text = num.ToString(); // the dialog's 结束号, when it was opened
                }
            }
        }

        /// <summary>
        /// Sorts rows by X then Y (Y then X when SortString is "Y") and treats each run of
        /// consecutive rows with the same label as one group. Each group's first row gets the next
        /// number from BHMB; the result is drawn and the next unused number returned. Example:
        /// labels A, A, B, C, C, C in X order with BHMB 5 give A 5 (count 2), B 6 (count 1) and C 7
        /// (count 3), and return 8. The same label split by another label forms separate groups.
        /// The table must have at least one row.
        /// </summary>
        private static int NumberGroups(DataTable dt, string SortString, int BHMB, int WZJG, double csgd)
        {
            string str = "X";
            string str2 = "Y";
            if (SortString == "Y")
            {
                str = "Y";
                str2 = "X";
            }
            // At this point cxzbh is 1 on every row, so this sort orders by position only.
            dt.DefaultView.Sort = "cxzbh desc ," + str + " ," + str2;
            DataTable table = dt.DefaultView.ToTable();
            string str3 = table.Rows[0][0].ToString();
            // 10000 marks the first row of each group until real numbers are handed out below.
            table.Rows[0][6] = 0x2710;
            table.Rows[0][7] = 1;
            int num = 1;
            for (int i = 1; i < table.Rows.Count; i++)
            {
                // Within a run, each later row takes the running count and zeroes the row before
                // it, so only the run's last row keeps the count: A, A, B leaves cxzbh 0, 2, 1.
                if (str3.Equals(table.Rows[i][0].ToString()))
                {
                    num++;
                    table.Rows[i][7] = num;
                    table.Rows[i - 1][7] = 0;
                }
                else
                {
                    str3 = table.Rows[i][0].ToString();
                    table.Rows[i][6] = 0x2710;
                    num = 1;
                }
            }
            // Walking back up copies each run's count onto its zeroed rows: 0, 2, 1 becomes 2, 2,
            // 1.
            for (int j = table.Rows.Count - 1; j >= 0; j--)
            {
                if (((int) table.Rows[j][7]) > 0)
                {
                    num = (int) table.Rows[j][7];
                }
                else
                {
                    table.Rows[j][7] = num;
                }
            }
            // Numbers are handed out in position order, so groups are numbered by X, then Y,
            // whatever their size.
            table.DefaultView.Sort = str + " ," + str2;
            DataTable table2 = table.DefaultView.ToTable();
            for (int k = 0; k < table2.Rows.Count; k++)
            {
                if (((int) table2.Rows[k][6]) == 0x2710)
                {
                    table2.Rows[k][6] = BHMB;
                    BHMB++;
                }
            }
            // Rows are drawn largest group first; DrawNumberTexts carries each group's number from
            // its marked first row to the rows after it.
            table2.DefaultView.Sort = "cxzbh desc ," + str + " ," + str2;
            DataTable table3 = table2.DefaultView.ToTable();
            DrawNumberTexts(table3, WZJG, csgd);
            return BHMB;
        }

        /// <summary>
        /// Numbers every matched text on its own, without grouping. Texts are ordered in 1000-unit
        /// bands, top band first and left to right within a band, and each gets "&lt;n&gt;号" beside
        /// it on layer XZ, counting up from textBox7. The next unused number is written back to
        /// textBox7, so a second run continues the count.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (!WorkingDocument.Editor.IsQuiescent)
            {
                MessageBox.Show("命令正在运行，不能执行此操作");
                return;
            }
            SendMessage(WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
            PromptSelectionOptions options = new PromptSelectionOptions();
            string str = "\n请选择梁板所在的边线";
            if (EMenu.Current.CADversion < 0x19)
            {
                Tools.BoBao_(str);
            }
            options.MessageForAdding = str;
            SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue(0, "TEXT") });
            PromptSelectionResult result = WorkingEditor.GetSelection(options, filter);
            if (result.Status == PromptStatus.OK)
            {
                // Convert.ToInt32 throws FormatException when either box is not an integer, before
                // the transaction starts.
                string txt = this.comboBox3.Text;
                int num = Convert.ToInt32(textBox7.Text);
                int num2 = Convert.ToInt32(this.textBox1.Text);
                DataTable table = new DataTable();
                table.Columns.Add("bz", typeof(string));
                table.Columns.Add("X", typeof(double));
                table.Columns.Add("Y", typeof(double));
                table.Columns.Add("angle", typeof(double));
                table.Columns.Add("intX", typeof(double));
                table.Columns.Add("intY", typeof(double));
                double height = 0.0;
                Transaction transaction = Tools.WorkingTransaction();
                try
                {
                    BlockTable table2;
                    BlockTableRecord btr;
                    DataTable table3;
                    double[] values;
                    for (int i = 0; i < result.Value.Count; i++)
                    {
                        DBText text = transaction.GetObject(result.Value[i].ObjectId, OpenMode.ForRead) as DBText;
                        string[] strArray = text.TextString.Trim().Split(new string[] { "：", ":" }, StringSplitOptions.RemoveEmptyEntries);
                        bool flag = strArray[0].Contains(txt);
                        if (txt == "1")
                        {
                            if (!(!strArray[0].Contains("1") || (strArray[0].Contains("11") || (strArray[0].Contains("12") || strArray[0].Contains("13")))))
                            {
                                flag = true;
                            }
                        }
                        else if ((txt == "1,2") && (strArray[0].Contains("2") && !strArray[0].Contains("3")))
                        {
                            // For filter "1,2", labels holding "2" but no "3" are also kept,
                            // besides those containing "1,2".
                            flag = true;
                        }
                        if (flag)
                        {
                            table.Rows.Add(new object[] { strArray[0].Trim(), text.Position.X, text.Position.Y, text.Rotation, (int) (text.Position.X / 1000.0), (int) (text.Position.Y / 1000.0) });
                            if (height == 0.0)
                            {
                                height = text.Height;
                            }
                        }
                    }
                    // The document is locked only for the writes; the texts above were read
                    // without the lock.
                    using (WorkingDocument.LockDocument())
                    {
                    table2 = transaction.GetObject(WorkingDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    btr = transaction.GetObject(table2[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    LayerTools.CreateLayer("XZ", 4);
                    // Sort by band: texts at (2500, 5200) and (800, 5900) share intY 5, and intX 0
                    // comes before 2, so the second is numbered first; higher intY bands come
                    // before lower ones.
                    table.DefaultView.Sort = "intY desc ,intX";
                    table3 = table.DefaultView.ToTable();
                    values = new double[3];
                    for (int j = 0; j < table3.Rows.Count; j++)
                    {
                        double num4 = (double) table3.Rows[j]["X"];
                        double num5 = (double) table3.Rows[j]["Y"];
                        double num6 = (double) table3.Rows[j]["angle"];
                        // Rotations between π/2 (plus a 0.01 margin) and 3π/2 are turned by π.
                        // Adding π/2 then points the offset to the upper side of readable text:
                        // rotation 0 and rotation π both offset along +Y.
                        if ((num6 - 0.01) > 1.5707963267948965 && num6 <= 4.7123889803846897)
                        {
                            num6 -= 3.1415926535897931;
                        }
                        num6 += 1.5707963267948965;
                        values[0] = num4 + (Math.Cos(num6) * height) * 1.3;
                        values[1] = num5 + (Math.Sin(num6) * height) * 1.3;
                        using (DBText text2 = new DBText())
                        {
                            // The number sits 1.3 times the first matched text's height away from
                            // the original; its own height comes from textBox1.
                            text2.Position = new Point3d(num4 + (Math.Cos(num6) * height) * 1.3, num5 + (Math.Sin(num6) * height) * 1.3, 0.0);
                            text2.Height = num2;
                            text2.TextString = num.ToString() + "号";
                            // Rotation stays the original's, even when the offset direction was
                            // flipped.
                            text2.Rotation = (double) table3.Rows[j]["angle"];
                            text2.WidthFactor = 0.8;
                            text2.Layer = "XZ";
                            btr.AppendEntity(text2);
                            transaction.AddNewlyCreatedDBObject(text2, true);
                            num++;
                        }
                    }
                    transaction.Commit();
                    textBox7.Text = num.ToString();
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
                // Resets the lime color the 编号 button may leave on the form.
                this.BackColor = System.Drawing.SystemColors.Control;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void GirderNumber_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Pins the form to the top-right corner of the primary monitor and fills the default
        /// inputs: filter "1", second token "X", start 1, height 1, rotation 0, no suffix, step 10.
        /// </summary>
        private void GirderNumber_Load(object sender, EventArgs e)
        {
            Size primaryMonitorSize = SystemInformation.PrimaryMonitorSize;
            base.Location = new Point(primaryMonitorSize.Width - base.Width, 0);
            this.comboBox3.Text = "1";
            this.comboBox2.Text = "X";
            textBox7.Text = "1";
            textBox1.Text = "1";
            this.comboBox1.Text = "0";
            this.textBox8.Text = "";
            textBox3.Text = "10";
        }

        /// <summary>
        /// Creates the controls, places them in three group boxes, fills the three combo box lists
        /// and wires the button, Load and FormClosing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(GirderNumber));
            this.groupBox2 = new GroupBox();
            this.label10 = new Label();
            this.textBox1 = new TextBox();
            this.label11 = new Label();
            textBox7 = new TextBox();
            this.groupBox3 = new GroupBox();
            this.label4 = new Label();
            this.comboBox1 = new ComboBox();
            this.textBox11 = new TextBox();
            this.label5 = new Label();
            this.label6 = new Label();
            this.textBox10 = new TextBox();
            this.label8 = new Label();
            this.textBox3 = new TextBox();
            this.label3 = new Label();
            this.textBox8 = new TextBox();
            this.button2 = new Button();
            this.button1 = new Button();
            this.groupBox1 = new GroupBox();
            this.label1 = new Label();
            this.comboBox2 = new ComboBox();
            this.comboBox3 = new ComboBox();
            this.label2 = new Label();
            this.button3 = new Button();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.textBox1);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(textBox7);
            this.groupBox2.Location = new Point(0x12, 20);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(0x8d, 0x4b);
            this.groupBox2.TabIndex = 0x29;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "自动序号";
            this.label10.AutoSize = true;
            this.label10.Location = new Point(0x13, 0x13);
            this.label10.Name = "label10";
            this.label10.Size = new Size(0x29, 12);
            this.label10.TabIndex = 0x1d;
            this.label10.Text = "起始号";
            this.textBox1.Location = new Point(0x42, 0x10);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(0x35, 0x15);
            this.textBox1.TabIndex = 0x1c;
            this.textBox1.TextAlign = HorizontalAlignment.Center;
            this.label11.AutoSize = true;
            this.label11.Location = new Point(0x13, 0x2f);
            this.label11.Name = "label11";
            this.label11.Size = new Size(0x29, 12);
            this.label11.TabIndex = 0x15;
            this.label11.Text = "结束号";
            textBox7.Location = new Point(0x42, 0x2c);
            textBox7.Name = "textBox7";
            textBox7.Size = new Size(0x35, 0x15);
            textBox7.TabIndex = 0x19;
            textBox7.TextAlign = HorizontalAlignment.Center;
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.comboBox1);
            this.groupBox3.Controls.Add(this.textBox11);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.textBox10);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.textBox3);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.textBox8);
            this.groupBox3.Location = new Point(0xb2, 20);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(0x8b, 0xa6);
            this.groupBox3.TabIndex = 0x28;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "文字参数";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(9, 0x19);
            this.label4.Name = "label4";
            this.label4.Size = new Size(0x35, 12);
            this.label4.TabIndex = 0x10;
            this.label4.Text = "编号原点";
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] { "0", "45", "90" });
            this.comboBox1.Location = new Point(0x44, 0x15);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(0x35, 20);
            this.comboBox1.TabIndex = 0x11;
            this.textBox11.Location = new Point(0x44, 0x30);
            this.textBox11.Name = "textBox11";
            this.textBox11.Size = new Size(0x35, 0x15);
            this.textBox11.TabIndex = 0x12;
            this.textBox11.TextAlign = HorizontalAlignment.Center;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(9, 0x35);
            this.label5.Name = "label5";
            this.label5.Size = new Size(0x35, 12);
            this.label5.TabIndex = 0x13;
            this.label5.Text = "文字间距";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(9, 0x51);
            this.label6.Name = "label6";
            this.label6.Size = new Size(0x35, 12);
            this.label6.TabIndex = 20;
            this.label6.Text = "偏移距离";
            this.textBox10.Location = new Point(0x44, 0x84);
            this.textBox10.Name = "textBox10";
            this.textBox10.Size = new Size(0x35, 0x15);
            this.textBox10.TabIndex = 0x1b;
            this.textBox10.TextAlign = HorizontalAlignment.Center;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(0x10, 0x6d);
            this.label8.Name = "label8";
            this.label8.Size = new Size(0x29, 12);
            this.label8.TabIndex = 0x16;
            this.label8.Text = "文字高";
            this.textBox3.Location = new Point(0x44, 0x68);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new Size(0x35, 0x15);
            this.textBox3.TabIndex = 0x1a;
            this.textBox3.TextAlign = HorizontalAlignment.Center;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(9, 0x89);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x35, 12);
            this.label3.TabIndex = 0x17;
            this.label3.Text = "图纸字高";
            this.textBox8.Location = new Point(0x44, 0x4c);
            this.textBox8.Name = "textBox8";
            this.textBox8.Size = new Size(0x35, 0x15);
            this.textBox8.TabIndex = 0x18;
            this.textBox8.TextAlign = HorizontalAlignment.Center;
            this.button2.BackColor = SystemColors.ButtonFace;
            this.button2.Location = new Point(0xd5, 0xc0);
            this.button2.Name = "button2";
            this.button2.Size = new Size(0x46, 0x1a);
            this.button2.TabIndex = 0x24;
            this.button2.Text = "编号";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.button1.BackColor = SystemColors.ButtonFace;
            this.button1.Location = new Point(0x57, 0xc0);
            this.button1.Name = "button1";
            this.button1.Size = new Size(0x46, 0x1a);
            this.button1.TabIndex = 0x27;
            this.button1.Text = "生成";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBox2);
            this.groupBox1.Controls.Add(this.comboBox3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new Point(0x12, 0x68);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x8d, 0x52);
            this.groupBox1.TabIndex = 0x25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "排序类型";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 0x34);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x35, 12);
            this.label1.TabIndex = 0x28;
            this.label1.Text = "起始方向";
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Items.AddRange(new object[] { "X", "Y", "按引线排序" });
            this.comboBox2.Location = new Point(0x45, 0x31);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new Size(0x35, 20);
            this.comboBox2.TabIndex = 0x27;
            this.comboBox3.FormattingEnabled = true;
            this.comboBox3.Items.AddRange(new object[] { "1", "2", "1,2", "3", "4", "5", "6", "7" });
            this.comboBox3.Location = new Point(0x45, 0x17);
            this.comboBox3.Name = "comboBox3";
            this.comboBox3.Size = new Size(0x35, 20);
            this.comboBox3.TabIndex = 0x22;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 0x1a);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x35, 12);
            this.label2.TabIndex = 0x21;
            this.label2.Text = "排序方式";
            this.button3.BackColor = SystemColors.ButtonFace;
            this.button3.Location = new Point(0x14, 0xc0);
            this.button3.Name = "button3";
            this.button3.Size = new Size(60, 0x1a);
            this.button3.TabIndex = 0x26;
            this.button3.Text = "梁编号";
            this.button3.UseVisualStyleBackColor = false;
            this.button3.Click += new EventHandler(this.button3_Click);
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new Size(0x153, 0xe9);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox3);
            base.Controls.Add(this.button2);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.button3);
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "GirderNumber";
            this.Text = "梁编号\u3000 示例软件制";
            base.TopMost = true;
            base.FormClosing += new FormClosingEventHandler(this.GirderNumber_FormClosing);
            base.Load += new EventHandler(this.GirderNumber_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Places numbered texts at points the user picks, with one transaction and commit per
        /// pick, so earlier texts stay if a later step fails. Numbers start at textBox7 and rise by
        /// textBox3 each time. Enter or cancel at the point prompt stores the next unplaced number
        /// in textBox7 and the count placed in textBox10. Example: start 1, step 10, three picks
        /// then Enter give 1, 11 and 21, and leave 31 and 3.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (!WorkingDocument.Editor.IsQuiescent)
            {
                MessageBox.Show("命令正在运行，不能执行此操作");
                return;
            }
            // Lime shows that picking is active; each placed text resets it, and ending before the
            // first pick leaves it lime.
            this.BackColor = System.Drawing.Color.Lime;
            int num = Convert.ToInt32(this.textBox1.Text);
            // Degrees to radians: 45 gives about 0.785.
            double num2 = (float.Parse(this.comboBox1.Text) * 3.1415926535897931) / 180.0;
            string str = this.textBox11.Text;
            string str2 = this.textBox8.Text;
            SendMessage(WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
            string prompt = "\n拾取序号位置： ";
            using (WorkingDocument.LockDocument())
            {
            LayerTools.CreateLayer("XZ", 4);
            int num3 = 0;
            int num4 = int.Parse(textBox7.Text);
            // The loop also ends once the number reaches 10000, and then the two boxes are not
            // updated.
            while (num4 < 0x2710)
            {
                Transaction transaction = Tools.WorkingTransaction();
                try
                {
                    BlockTable table = transaction.GetObject(WorkingDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord record = transaction.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    PromptPointOptions options = new PromptPointOptions(prompt);
                    options.AllowNone = true;
                    PromptPointResult result = WorkingEditor.GetPoint(options);
                    if ((result != null) && (result.Status == PromptStatus.OK))
                    {
                        DBText text = new DBText();
                        try
                        {
                            text.Position = result.Value;
                            text.TextString = str + num4.ToString() + str2;
                            text.Height = num;
                            text.Rotation = num2;
                            text.WidthFactor = 0.8;
                            text.Layer = "XZ";
                            record.AppendEntity(text);
                            transaction.AddNewlyCreatedDBObject(text, true);
                            transaction.Commit();
                            num3++;
                        }
                        finally
                        {
                            if (text != null)
                            {
                                text.Dispose();
                            }
                        }
                        this.BackColor = System.Drawing.SystemColors.Control;
                    }
                    else
                    {
                        textBox7.Text = num4.ToString();
                        this.textBox10.Text = num3.ToString();
                        break;
                    }
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
                // Read on every pass; a step of 0 repeats the same number until the user ends the
                // picks.
                num4 += Convert.ToInt32(this.textBox3.Text);
            }
            }
        }

        /// <summary>
        /// Writes two texts per row in one transaction committed at the end. The first is the group
        /// number followed by 号, offset csgd toward the label's upper side. After it comes, in
        /// color 6, the group's count wrapped in 构件号. A row whose Number is 0 reuses the last
        /// positive Number seen, so rows must follow their group's first row.
        /// </summary>
        private static void DrawNumberTexts(DataTable dt, int WZJG, double csgd)
        {
            Transaction transaction = Tools.WorkingTransaction();
            try
            {
                BlockTable table = transaction.GetObject(Tools.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord record = transaction.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // The GB style is created or updated in its own committed transaction before its
                // id is looked up here.
                InitTextStyle("GB", "仿宋_GB2312", 0.8, 0x86, 0x30);
                ObjectId id = ((TextStyleTable) transaction.GetObject(Tools.WorkingDatabase.TextStyleTableId, OpenMode.ForRead))["GB"];
                int number = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (((int) dt.Rows[i][6]) > 0)
                    {
                        number = (int) dt.Rows[i][6];
                    }
                    double x = (double) dt.Rows[i][1];
                    double y = (double) dt.Rows[i][2];
                    double angle = (double) dt.Rows[i][3];
                    double num6 = angle;
                    // Same flip as the 生成 button: rotation π/2 is not flipped because of the 0.01
                    // margin, so its offset points along −X; rotation 0 or π points along +Y.
                    if ((num6 - 0.01) > 1.5707963267948965 && num6 <= 4.7123889803846897)
                    {
                        num6 -= 3.1415926535897931;
                    }
                    num6 += 1.5707963267948965;
                    x += Math.Cos(num6) * csgd;
                    y += Math.Sin(num6) * csgd;
                    for (int j = 0; j < 2; j++)
                    {
                        using (DBText text = new DBText())
                        {
                            if (j == 1)
                            {
                                // The count text moves along the label's direction by (digits + 1)
                                // times WZJG/1.7 truncated. WZJG 3 and number 12 give (2 + 1) × 1
                                // = 3 units; WZJG 1 gives 0, so the count text starts where the
                                // number does.
                                int num8 = (number.ToString().Length + 1) * ((int) (WZJG / 1.7));
                                x += Math.Cos(angle) * num8;
                                y += Math.Sin(angle) * num8;
                            }
                            text.Position = new Point3d(x, y, 0.0);
                            text.Height = WZJG;
                            if (j == 1)
                            {
                                text.TextString = "构件号" + dt.Rows[i][7].ToString() + "构件号";
                                text.ColorIndex = 6;
                            }
                            else
                            {
                                text.TextString = number.ToString() + "号";
                            }
                            text.Rotation = angle;
                            text.WidthFactor = 0.8;
                            text.TextStyleId = id;
                            // Layer follows the same rotation split as EJLBH's groups: rotation
                            // 0.5 goes to WZ, 1.57 to XZ.
                            if ((angle < 0.7854) || (angle > 5.5000))
                            {
                                text.Layer = "WZ";
                            }
                            else
                            {
                                text.Layer = "XZ";
                            }
                            record.AppendEntity(text);
                            transaction.AddNewlyCreatedDBObject(text, true);
                        }
                    }
                }
                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates the named text style when it is absent, and otherwise overwrites its font and
        /// width factor, in its own transaction on HostApplicationServices.WorkingDatabase; charset
        /// and pf pass unchanged into the FontDescriptor, with bold and italic off.
        /// </summary>
        public static void InitTextStyle(string StyleName, string FontName, double WidthFactor, int charset = 0x86, int pf = 0x30)
        {
            Database workingDatabase = HostApplicationServices.WorkingDatabase;
            Transaction transaction = workingDatabase.TransactionManager.StartTransaction();
            try
            {
                TextStyleTable table = transaction.GetObject(workingDatabase.TextStyleTableId, OpenMode.ForWrite) as TextStyleTable;
                if (!table.Has(StyleName))
                {
                    TextStyleTableRecord textStyleTableRecord = new TextStyleTableRecord {
                        Name = StyleName,
                        Font = new FontDescriptor(FontName, false, false, charset, pf),
                        XScale = WidthFactor
                    };
                    TextStyleTableRecord record = textStyleTableRecord;
                    table.Add(record);
                    transaction.AddNewlyCreatedDBObject(record, true);
                }
                else
                {
                    TextStyleTableRecord record2 = transaction.GetObject(table[StyleName], OpenMode.ForWrite) as TextStyleTableRecord;
                    record2.Font = new FontDescriptor(FontName, false, false, charset, pf);
                    record2.XScale = WidthFactor;
                }
                transaction.Commit();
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
}
