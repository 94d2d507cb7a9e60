/*
 * Shows and edits a seven-column grid of rows keyed by the text in the first column. The grid is
 * filled from the shared list FaBanChengTai.ChengTaiTempDgv when that list is not null, and
 * otherwise from EFaBan.Current.ChengTaiBiaoData sorted by key. The Get_ChengTaiBiao command reads
 * text rows from the drawing and appends them to that list. Saving validates the grid, rebuilds
 * the dictionary, persists settings and reloads. Closing only hides the form after snapshotting
 * the grid, and double-clicking a row copies its values into EFaBan.Current for
 * main_FaBanChengTai.
 */
using Autodesk.AutoCAD.Runtime;

using CADDraw.Attributes;
using CADDraw.Control;
using CADDraw.Tool;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static CADDraw.Palettes;

namespace CADDraw.Forms
{
    /// <summary>
    /// Closing is always cancelled, so one instance is hidden and shown again rather than
    /// recreated, and its fields survive between showings.
    /// </summary>
    public class ChengTaiTable : Form
    {
        private ContextMenuStrip cMenu = new ContextMenuStrip();
        /// <summary>
        /// Snapshot of the dictionary as last loaded, sorted by key. It is set only when the grid
        /// is filled from the dictionary, and JudgeData compares the grid against it.
        /// </summary>
        private Dictionary<string, string[]> readChengTaiData;
        private int rowindex;
        /// <summary>
        /// Rows captured by the copy menu item, one array per row with one value per grid column.
        /// </summary>
        private List<object[]> copyValue = new List<object[]>();
        /// <summary>
        /// True while the pointer is inside the fill-handle zone of the single selected cell.
        /// Dgv1_MouseUp consumes it and resets it.
        /// </summary>
        private bool isChange;

        private IContainer components;
        private Button button4;
        private Button button2;
        private Button button3;
        public DataGridView dgv1;
        private Button btn_jiankongbiao;
        private DataGridViewTextBoxColumn colKSBH;
        private DataGridViewTextBoxColumn colFangShi;
        private DataGridViewTextBoxColumn colFaBan;
        private DataGridViewTextBoxColumn colX;
        private DataGridViewTextBoxColumn colY;
        private DataGridViewTextBoxColumn colAngle;
        private DataGridViewTextBoxColumn colDistance;

        /// <summary>
        /// The handlers are attached after InitializeComponent because dgv1 only exists once that
        /// has run.
        /// </summary>
        public ChengTaiTable()
        {
            this.InitializeComponent();
            cMenu.ItemClicked += CMenu_ItemClicked;
            dgv1.MouseMove += Dgv1_MouseMove;
            dgv1.MouseUp += Dgv1_MouseUp;
            dgv1.CellMouseDoubleClick += Dgv1_CellMouseDoubleClick;
            dgv1.CellMouseDown += Dgv1_MouseDown;
        }

        private void ChengTaiTable_Load(object sender, EventArgs e)
        {
            // Places the form 50 px in from the right edge of the primary screen and 50 px down.
            // For example, a 1920 px screen and a 685 px wide form give X = 1185.
            this.Location = new Point(SystemInformation.PrimaryMonitorSize.Width - this.Width - 50, 50);
            InitaddDataInDGV();
        }

        //鼠标双击某一行 显示相关信息到几何面板
        private void Dgv1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Reacts only to double-clicks in the first column of a data row. Header clicks have
            // RowIndex -1.
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {
                try
                {
                    int hang = e.RowIndex;
                    string str1 = (dgv1["D_FaBan", hang].Value ?? "").ToString();
                    if (str1 != "")
                    {
                        // Stores the row number minus BHou_JK as an integer string, and only when
                        // the type column is filled. For example, "105" minus "100" gives "5". A
                        // non-numeric or empty value raises FormatException, which the handler
                        // below shows in a message box.
                        EFaBan.Current.KS_JK = (int.Parse((dgv1["KSBH", hang].Value ?? "").ToString()) - int.Parse(EFaBan.Current.BHou_JK)).ToString();
                    }
                    EFaBan.Current.PD_JK = (dgv1["D_FangShi", hang].Value ?? "").ToString();
                    EFaBan.Current.JBZJ_FB_X = (dgv1["D_X", hang].Value ?? "").ToString();
                    EFaBan.Current.JBZJ_FB_Y = (dgv1["D_Y", hang].Value ?? "").ToString();
                    EFaBan.Current.SPJ_FB = (dgv1["Angle", hang].Value ?? "").ToString();
                    EFaBan.Current.SPJ_JK = (dgv1["Distance", hang].Value ?? "").ToString();
                    // Runs only after every field has been set, so the panel reads a complete row.
                    main_FaBanChengTai.Set_Select();
                }
                catch (Autodesk.AutoCAD.Runtime.Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
                catch (FormatException exc)
                {
                    MessageBox.Show(exc.Message);
                }
            }
        }

        //datagridview鼠标按下事件 右键显示菜单
        private void Dgv1_MouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            rowindex = e.RowIndex;
            // The menu opens only for a right-click on a data row's header cell (ColumnIndex -1).
            // It is rebuilt each time with three items, and CMenu_ItemClicked matches them by
            // their exact Text.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex == -1)
            {
                cMenu.Items.Clear();
                cMenu.Items.Add(new ToolStripMenuItem() { Text = "清空数据" });
                cMenu.Items.Add(new ToolStripMenuItem() { Text = "粘贴数据" });
                cMenu.Items.Add(new ToolStripMenuItem() { Text = "复制数据" });
                cMenu.Show(MousePosition.X, MousePosition.Y);
            }
        }

        //右键菜单点击事件
        private void CMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            cMenu.Close();
            if (e.ClickedItem.Text == "清空数据")
            {
                if (dgv1.SelectedRows.Count > 0)
                {
                    foreach (DataGridViewRow row in dgv1.SelectedRows)
                    {
                        // The last row is the grid's new-row placeholder, so it is never removed.
                        if (row.Index != dgv1.RowCount - 1 && row.Visible)
                            dgv1.Rows.Remove(row);
                    }
                }
                return;
            }
            if (e.ClickedItem.Text == "粘贴数据")
            {
                IDataObject iData = Clipboard.GetDataObject();
                if (!iData.GetDataPresent(DataFormats.Text))
                {
                    return;
                }
                // Clipboard text is split into lines on CRLF with empty lines dropped, and each
                // line is split into cells on tabs, which is the layout a spreadsheet copy
                // produces.
                string[] rows = ((string)iData.GetData(DataFormats.UnicodeText)).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string row0 in rows)
                {
                    string[] cols = row0.Split(new string[] { "\t" }, StringSplitOptions.None);
                    // A line with more fields than the grid has columns is skipped entirely. A
                    // shorter line fills only the leading columns.
                    if (cols.Length <= dgv1.ColumnCount)
                    {
                        dgv1.Rows.Add();
                        for (int j = 0; j < cols.Length; j++)
                        {
                            // After Rows.Add the new row sits at RowCount - 2, just above the
                            // placeholder.
                            dgv1[j, dgv1.RowCount - 2].Value = cols[j];
                        }
                    }
                }
                return;
            }
            if (e.ClickedItem.Text == "复制数据")
            {
                if (dgv1.SelectedRows.Count > 0)
                {
                    List<int> rowslist = new List<int>();
                    foreach (DataGridViewRow row in dgv1.SelectedRows)
                    {
                        if (dgv1.Rows[row.Index].Visible)
                            rowslist.Add(row.Index);
                    }
                    // Sorting by index keeps the copied rows in grid order, whatever order
                    // SelectedRows returns them in.
                    rowslist.Sort();
                    copyValue = new List<object[]>();
                    for (int r = 0; r < rowslist.Count; r++)
                    {
                        if (r != dgv1.RowCount - 1)
                        {
                            object[] values = new object[dgv1.ColumnCount];
                            for (int c = 0; c < values.Length; c++)
                            {
                                values[c] = dgv1[c, rowslist[r]].Value;
                            }
                            copyValue.Add(values);
                        }
                    }
                }
                return;
            }
            if (e.ClickedItem.Text == "插入复制内容" && copyValue.Count > 0)
            {
                int row = InsertIndex(dgv1.CurrentRow.Index);
                dgv1.Rows.Insert(row, copyValue.Count);
                for (int r = 0; r < copyValue.Count; r++)
                {
                    for (int c = 0; c < copyValue[r].Length; c++)
                    {
                        dgv1[c, r + row].Value = copyValue[r][c];
                    }
                }
            }
        }

        //插入行号
        protected int InsertIndex(int row)
        {
            // With two or more rows selected, the result depends on the first and last entries of
            // SelectedRows. If the last index is smaller, insertion happens at it; otherwise it
            // happens just after it. The result is clamped so it never passes the placeholder. For
            // example, entries 2 and 5 give 6, and with RowCount 6 that is clamped to 5. Otherwise
            // the argument is returned unchanged.
            if (dgv1.SelectedRows.Count > 1)
            {
                int one = dgv1.SelectedRows[0].Index;
                int more = dgv1.SelectedRows[dgv1.SelectedRows.Count - 1].Index;
                if (more < one)
                {
                    row = more;
                }
                else
                {
                    row = more + 1;
                }
                if (row > dgv1.RowCount - 1)
                {
                    row = row - 1;
                }
            }
            return row;
        }

        //表格中按住单元格右下角拖动填充数据
        private void Dgv1_MouseMove(object sender, MouseEventArgs e)
        {
            // The hit test runs only with exactly one selected cell. While a drag extends the
            // selection, the flag keeps the value it had when the drag began.
            if (dgv1.SelectedCells.Count == 1)
            {
                int row_index = dgv1.SelectedCells[0].RowIndex;
                int column_index = dgv1.SelectedCells[0].ColumnIndex;
                System.Drawing.Rectangle rc = dgv1.GetCellDisplayRectangle(column_index, row_index, false);
                int rowright = rc.X + rc.Width;
                int rowbottom = rc.Y + rc.Height;
                // The zone is within 10 px horizontally and 7 px vertically of the cell's
                // bottom-right corner. Both the rectangle and e.X/e.Y are in grid client
                // coordinates.
                if (Math.Abs(e.X - rowright) < 10 && Math.Abs(e.Y - rowbottom) < 7)
                {
                    dgv1.Cursor = Cursors.Cross;
                    isChange = true;
                }
                else
                {
                    dgv1.Cursor = Cursors.Default;
                    isChange = false;
                }
            }
        }

        private void Dgv1_MouseUp(object sender, MouseEventArgs e)
        {
            if (isChange)
            {
                if (dgv1.SelectedCells.Count > 1)
                {
                    int count = dgv1.SelectedCells.Count;
                    for (int i = 0; i < count - 1; i++)
                    {
                        // Every selected cell receives the value of the last entry in
                        // SelectedCells.
                        dgv1.SelectedCells[i].Value = dgv1.SelectedCells[count - 1].Value;
                    }
                }
                dgv1.Cursor = Cursors.Default;
                isChange = false;
            }
        }

        private void btn_jiankongbiao_Click(object sender, EventArgs e)
        {
            // The form is hidden while the command runs. The trailing space submits the command on
            // the command line, and the command shows the form again when it finishes.
            this.Hide();
            Tools.WorkingDocument.SendStringToExecute("Get_ChengTaiBiao ", false, false, false);
        }

        //获取承台表
        [CommandMethod("Get_ChengTaiBiao")]
        public void Get_ChengTaiBiao()
        {
            string explodeLayer = "TK_BOX";
            if (EMenu.Current.CADversion < 25)
            {
                // Below 25, Tools.BoBao_ is run on the layer before its text is read.
                Tools.BoBao_(explodeLayer);
            }
            // Each inner list holds the text objects of one table row.
            List<List<EText>> lists = Tools.GetPeiJinBiao(explodeLayer);
            if (lists != null && lists.Count > 0)
            {
                for (int p = 0; p < lists.Count; p++)
                {
                    // The pattern matches CJK ideographs, two digits, a semicolon and digits. Only
                    // the matching part is passed through Tools.CadToText; other text is kept as
                    // it is.
                    string text_patter = @"[\u4e00-\u9fa5]+\d{2};\d+";
                    // Rows with three or fewer texts are ignored.
                    if (lists[p].Count > 3)
                    {
                        // Sorting by midpoint X fills the columns from left to right.
                        var lt = lists[p].OrderBy(x => x.Midpoint.X).ToList();
                        int mm = 0;
                        int max = Math.Min(lt.Count, dgv1.ColumnCount);
                        string[] cts = new string[dgv1.ColumnCount];
                        for (int i = 0; i < max; i++)
                        {
                            string text = lt[i].Text;
                            // When the third text contains an ideograph, a fixed type value goes
                            // into column 2 first, and every later text shifts one column right.
                            // From the fourth text on, any text without an ideograph is dropped,
                            // and the rest pack into the next free column. For example, texts t0,
                            // t1, t2 (ideograph) and t3 (ideograph) give t0, t1, fixed value, t2,
                            // t3.
                            if (i == 2 && Regex.IsMatch(text, @"[\u4e00-\u9fa5]+"))
                            {
                                cts[mm] = "承台";
                                mm++;
                            }
                            else if (i > 2 && mm > 2 && !Regex.IsMatch(text, @"[\u4e00-\u9fa5]+"))
                            {
                                continue;
                            }
                            cts[mm] = Regex.IsMatch(text, text_patter) ? Tools.CadToText(Regex.Match(text, text_patter).Value) : text;
                            mm++;
                        }

                        // On the first pulled row, the current grid (loaded from the dictionary if
                        // it is empty) is snapshotted into the list. Pulled rows are therefore
                        // appended after the existing rows instead of replacing them.
                        if (FaBanChengTai.ChengTaiTempDgv == null)
                        {
                            if (dgv1.RowCount <= 1) InitaddDataInDGV();
                            Getfbcts2();
                        }
                        FaBanChengTai.ChengTaiTempDgv.Add(cts);
                    }
                }
            }
            // Rebuilds the grid from the list, which now holds the old rows plus the pulled ones.
            InitaddDataInDGV();
            this.Show();
        }

        //保存按键
        private void button3_Click(object sender, EventArgs e)
        {
            // Validation failure only shows the message, and the grid stays as edited.
            Clear();
        }

        //导出按键
        private void button2_Click(object sender, EventArgs e)
        {
            // RowCount below 2 means only the placeholder row is present.
            if (dgv1.RowCount < 2)
            {
                return;
            }
            string path = @"D:\ZenmeZo\ChengTaiTable";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The file name uses a 12-hour hour field. An empty return value skips the export.
            string date = Tools.Saveas(path + @"\承台表" + DateTime.Now.ToString("yyyyMMdd hh-mm-ss") + ".txt", "存储承台信息表缓存数据");
            if (date != "")
            {
                // The grid is validated and saved first, so the file holds the saved dictionary,
                // and invalid data stops the export.
                if (!Clear()) return;
                File.WriteAllText(date, Tools.DictionarysToString(EFaBan.Current.ChengTaiBiaoData));
                this.Text = date;
            }
        }

        //导入按键
        private void button4_Click(object sender, EventArgs e)
        {
            string filePath = Tools.Open(@"D:\ZenmeZo\ChengTaiTable", "导入数据文件", "(*.txt)|*.txt");
            if (filePath != "")
            {
                string text = File.ReadAllText(filePath);
                // The imported dictionary replaces the current one, and the list is cleared so the
                // grid reloads from it. Nothing is persisted until the next save.
                EFaBan.Current.ChengTaiBiaoData = Tools.StringsToDictionary(text);
                FaBanChengTai.ChengTaiTempDgv = null;
                InitaddDataInDGV();
                this.Text = filePath;
            }
        }

        //校验并保存数据
        private bool Clear()
        {
            // Returns true only when validation passes. It then rebuilds the dictionary from the
            // grid, persists settings, drops the temporary list and reloads the grid sorted by
            // key.
            string emstr = GetMyDGVChengTaiData();
            if (emstr == "")
            {
                Getfbcts();
                Tools.SaveSettings();
                FaBanChengTai.ChengTaiTempDgv = null;
                InitaddDataInDGV();
                return true;
            }
            else
            {
                MessageBox.Show(emstr);
            }
            return false;
        }

        //保存表格数据
        private void Getfbcts()
        {
            // The dictionary is rebuilt from scratch. Dictionary.Add throws on a repeated key,
            // which is why validation for duplicates runs before this. Each stored array also
            // carries the key as element 0.
            EFaBan.Current.ChengTaiBiaoData = new Dictionary<string, string[]>();
            for (int row = 0; row < dgv1.RowCount - 1; row++)
            {
                string[] cts = new string[dgv1.ColumnCount];
                for (int col = 0; col < cts.Length; col++)
                {
                    cts[col] = (dgv1[col, row].Value ?? "").ToString();
                }
                EFaBan.Current.ChengTaiBiaoData.Add((dgv1[0, row].Value ?? "").ToString(), cts);
            }
        }

        //保存数据表前检查
        private string GetMyDGVChengTaiData()
        {
            // Returns the first problem found, scanning rows in order, or an empty string. The
            // number must be at least two characters and unique. Column 1 needs at least three
            // characters containing ideographs followed by two digits. Column 2, if longer than
            // one character, needs an ideograph. Columns 3 and 4 need at least five characters
            // containing a number; column 5 may be shorter. The patterns are unanchored, so
            // "ab1.5x" passes as a number.
            for (int row = 0; row < dgv1.RowCount - 1; row++)
            {
                string cnum = (dgv1[0, row].Value ?? "").ToString();
                string str, str2; int col;
                if (cnum.Length > 1)
                {
                    for (int i = row + 1; i < dgv1.RowCount - 1; i++)
                    {
                        if (cnum == (dgv1[0, i].Value ?? "").ToString())
                        {
                            return "承台编号" + cnum + "重复";
                        }
                    }
                }
                else
                {
                    return "存在空白编号";
                }

                str = (dgv1[1, row].Value ?? "").ToString();
                if (str.Length > 2)
                {
                    if (!Regex.IsMatch(str, @"[\u4e00-\u9fa5]+\d{2}"))
                    {
                        return "第二列" + str + "不符合格式";
                    }
                }
                else
                {
                    return "存在空白方式";
                }
                str2 = (dgv1[2, row].Value ?? "").ToString();
                if (str2.Length > 1 && !Regex.IsMatch(str2, @"[\u4e00-\u9fa5]+"))
                {
                    return "第三列" + str2 + "不符合格式";
                }
                for (col = 3; col < 6; col++)
                {
                    str = (dgv1[col, row].Value ?? "").ToString();
                    if (str.Length > 4)
                    {
                        str = (dgv1[col, row].Value ?? "").ToString();
                        if (!Regex.IsMatch(str, @"[-+]?[0-9]*\.?[0-9]+"))
                        {
                            return "数据" + str + "不符合数据格式";
                        }
                    }
                    else if (col != 5)
                    {
                        return "存在无数据的列";
                    }
                }
            }
            return "";
        }

        //初始化表格
        private void InitaddDataInDGV()
        {
            // The temporary list takes precedence over the dictionary.
            dgv1.Rows.Clear();
            if (FaBanChengTai.ChengTaiTempDgv != null)
            {
                for (int row = 0; row < FaBanChengTai.ChengTaiTempDgv.Count; row++)
                {
                    dgv1.Rows.Add();
                    string[] cts = FaBanChengTai.ChengTaiTempDgv[row];
                    for (int j = 0; j < cts.Length; j++)
                    {
                        dgv1[j, row].Value = cts[j];
                    }
                }
            }
            else
            {
                // Keys are ordered as strings, so "10" comes before "9".
                readChengTaiData = EFaBan.Current.ChengTaiBiaoData.OrderBy(p => p.Key).ToDictionary(o => o.Key, o => o.Value);
                foreach (KeyValuePair<string, string[]> item in readChengTaiData)
                {
                    dgv1.Rows.Add();
                    int r = dgv1.RowCount - 2;
                    // The key is written first, then overwritten by element 0 of the array when
                    // the array is not empty.
                    dgv1[0, r].Value = item.Key;
                    string[] cts = item.Value;
                    for (int j = 0; j < cts.Length; j++)
                    {
                        dgv1[j, r].Value = cts[j];
                    }
                }
            }
        }

        private void ChengTaiTable_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The snapshot is taken first so that JudgeData sees a non-null list and can offer to
            // save.
            Getfbcts2();
            if (this.Visible && JudgeData())
            {
                this.Hide();
            }
            // Cancelling keeps the instance alive. If saving fails validation, the form stays
            // visible so the data can be corrected.
            e.Cancel = true;
        }

        //保存表格数据
        private void Getfbcts2()
        {
            // Unlike Getfbcts, this keeps grid order and any duplicate numbers.
            FaBanChengTai.ChengTaiTempDgv = new List<string[]>();
            for (int row = 0; row < dgv1.RowCount - 1; row++)
            {
                string[] cts = new string[dgv1.ColumnCount];
                for (int col = 0; col < cts.Length; col++)
                {
                    cts[col] = (dgv1[col, row].Value ?? "").ToString();
                }
                FaBanChengTai.ChengTaiTempDgv.Add(cts);
            }
        }

        //判断数据是否改变 改变提示修改
        private bool JudgeData()
        {
            // This local variable hides the field of the same name.
            bool isChange = false;
            int r = dgv1.RowCount - 1;
            // Any difference in row count, or in any cell compared by position against the sorted
            // snapshot, counts as a change.
            if (readChengTaiData == null || r != readChengTaiData.Count)
            {
                isChange = true;
            }
            else
            {
                int ii = 0;
                foreach (var item in readChengTaiData)
                {
                    string[] ss = item.Value;
                    for (int j = 0; j < ss.Length; j++)
                    {
                        if ((dgv1[j, ii].Value ?? "").ToString() != ss[j])
                        {
                            isChange = true; break;
                        }
                    }
                    if (isChange)
                    {
                        break;
                    }
                    ii++;
                }
            }

            if (isChange)
            {
                if (FaBanChengTai.ChengTaiTempDgv != null && MessageBox.Show("数据库的数据被修改过，是否保存为新的数据?", "新数据", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    // Answering Yes saves, and the form hides only if the save passes validation.
                    return Clear();
                }
                else
                {
                    // Answering No drops the unsaved edits, so the next load comes from the
                    // dictionary.
                    FaBanChengTai.ChengTaiTempDgv = null;
                }
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column order fixes the indexes 0 to 6 used by validation and by the pull. The column
        /// Names are the keys the double-click handler reads, so renaming a column breaks that
        /// lookup.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            this.button4 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.dgv1 = new DataGridView();
            this.btn_jiankongbiao = new Button();
            this.colKSBH = new DataGridViewTextBoxColumn();
            this.colFangShi = new DataGridViewTextBoxColumn();
            this.colFaBan = new DataGridViewTextBoxColumn();
            this.colX = new DataGridViewTextBoxColumn();
            this.colY = new DataGridViewTextBoxColumn();
            this.colAngle = new DataGridViewTextBoxColumn();
            this.colDistance = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.dgv1)).BeginInit();
            this.SuspendLayout();
            // 
            // button4
            // 
            this.button4.BackColor = SystemColors.ButtonFace;
            this.button4.ForeColor = Color.Blue;
            this.button4.Location = new Point(316, 9);
            this.button4.Name = "button4";
            this.button4.Size = new Size(65, 26);
            this.button4.TabIndex = 11;
            this.button4.Text = "导入";
            this.button4.UseVisualStyleBackColor = false;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // button2
            // 
            this.button2.BackColor = SystemColors.ButtonFace;
            this.button2.ForeColor = Color.Blue;
            this.button2.Location = new Point(240, 9);
            this.button2.Name = "button2";
            this.button2.Size = new Size(65, 26);
            this.button2.TabIndex = 10;
            this.button2.Text = "导出";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.BackColor = SystemColors.ButtonFace;
            this.button3.ForeColor = Color.Blue;
            this.button3.Location = new Point(164, 9);
            this.button3.Name = "button3";
            this.button3.Size = new Size(65, 26);
            this.button3.TabIndex = 9;
            this.button3.Text = "保存";
            this.button3.UseVisualStyleBackColor = false;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // dgv1
            // 
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dgv1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dgv1.BackgroundColor = SystemColors.Window;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.dgv1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgv1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv1.Columns.AddRange(new DataGridViewColumn[] {
            this.colKSBH,
            this.colFangShi,
            this.colFaBan,
            this.colX,
            this.colY,
            this.colAngle,
            this.colDistance});
            this.dgv1.Location = new Point(12, 41);
            this.dgv1.Name = "dgv1";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.dgv1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv1.RowHeadersWidth = 35;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dgv1.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dgv1.RowTemplate.DefaultCellStyle.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.dgv1.RowTemplate.Height = 23;
            this.dgv1.Size = new Size(645, 231);
            this.dgv1.TabIndex = 8;
            // 
            // btn_jiankongbiao
            // 
            this.btn_jiankongbiao.BackColor = SystemColors.ButtonFace;
            this.btn_jiankongbiao.ForeColor = Color.Blue;
            this.btn_jiankongbiao.Location = new Point(68, 9);
            this.btn_jiankongbiao.Name = "btn_jiankongbiao";
            this.btn_jiankongbiao.Size = new Size(85, 26);
            this.btn_jiankongbiao.TabIndex = 7;
            this.btn_jiankongbiao.Text = "获取承台表";
            this.btn_jiankongbiao.UseVisualStyleBackColor = false;
            this.btn_jiankongbiao.Click += new EventHandler(this.btn_jiankongbiao_Click);
            // 
            // colKSBH
            // 
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colKSBH.DefaultCellStyle = dataGridViewCellStyle5;
            this.colKSBH.HeaderText = "编号";
            this.colKSBH.Name = "KSBH";
            this.colKSBH.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colKSBH.Width = 80;
            // 
            // colFangShi
            // 
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colFangShi.DefaultCellStyle = dataGridViewCellStyle6;
            this.colFangShi.HeaderText = "方式";
            this.colFangShi.Name = "D_FangShi";
            this.colFangShi.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colFaBan
            // 
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colFaBan.DefaultCellStyle = dataGridViewCellStyle7;
            this.colFaBan.HeaderText = "类型";
            this.colFaBan.Name = "D_FaBan";
            this.colFaBan.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colFaBan.Width = 60;
            // 
            // colX
            // 
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colX.DefaultCellStyle = dataGridViewCellStyle8;
            this.colX.HeaderText = "X坐标";
            this.colX.Name = "D_X";
            this.colX.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colX.Width = 110;
            // 
            // colY
            // 
            dataGridViewCellStyle9.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colY.DefaultCellStyle = dataGridViewCellStyle9;
            this.colY.HeaderText = "Y坐标";
            this.colY.Name = "D_Y";
            this.colY.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colY.Width = 130;
            // 
            // colAngle
            // 
            dataGridViewCellStyle10.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colAngle.DefaultCellStyle = dataGridViewCellStyle10;
            this.colAngle.HeaderText = "角度";
            this.colAngle.Name = "Angle";
            this.colAngle.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colAngle.Width = 110;
            // 
            // colDistance (the double-click reads the row's last value from it)
            // 
            this.colDistance.HeaderText = "间距";
            this.colDistance.Name = "Distance";
            this.colDistance.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // ChengTaiTable
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(669, 284);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.dgv1);
            this.Controls.Add(this.btn_jiankongbiao);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChengTaiTable";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "承台表";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.ChengTaiTable_FormClosing);
            this.Load += new EventHandler(this.ChengTaiTable_Load);
            ((ISupportInitialize)(this.dgv1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
