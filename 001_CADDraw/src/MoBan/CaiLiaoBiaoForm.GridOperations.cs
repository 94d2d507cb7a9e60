/*
 * Provides the spreadsheet-style editing commands of the material-table grid, and the loading and
 * saving of that grid to files. The copy methods return their data: dgvCopySelectedCell returns a
 * table of (Row, Cell, Value) triples and dgvCopySelectedRows returns a list of row-value lists.
 * The paste methods read the static sharedTable and sharedList, which hold data of those same
 * shapes. Almost every method treats the grid's final row (index RowCount - 1) as off-limits and
 * skips it when copying, pasting, deleting or summing. SaveTable turns the grid into a JSON array
 * of string arrays through Convert_Table and writes it inside an MB_Table. OpenTable reads that
 * file and rebuilds the grid through convertToDataGrid. Bulk row changes clear the static isLoaded
 * flag while they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Web.Script;
using System.Web.Script.Serialization;

namespace CADDraw.MoBan
{
    public partial class CaiLiaoBiaoForm : Form
    {
        /// <summary>
        /// Copies the selected cells as (Row, Cell, Value) triples. When del is 1 it also clears
        /// them, so the call acts as a cut. Any exception is shown in a message box, and whatever
        /// was collected up to that point is still returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable dgvCopySelectedCell(DataGridView dgv, int del = 0)
        {
            // If no cell is selected, the returned table has no rows and no columns.
            DataTable dt = new DataTable();
            try
            {
                if (dgv.SelectedCells.Count > 0)
                {
                    dt.Columns.Add("Row", typeof(int));
                    dt.Columns.Add("Cell", typeof(int));
                    dt.Columns.Add("Value", typeof(Object));
                    int cou = dgv.SelectedCells.Count;
                    for (int i = 0; i < cou; i++)
                    {
                        // Cells on the final grid row are skipped. For example, with RowCount 10
                        // only rows 0 to 8 qualify.
                        if(dgv.SelectedCells[i].RowIndex <= dgv.RowCount -2)
                        {
                            DataRow row = dt.NewRow();
                            row["Row"] = dgv.SelectedCells[i].RowIndex;
                            row["Cell"] = dgv.SelectedCells[i].ColumnIndex;
                            row["Value"] = dgv.SelectedCells[i].Value;
                            dt.Rows.Add(row);
                            // A cut writes an empty string rather than null into the cell, after
                            // its value has already been stored in the table.
                            if (del == 1)
                            {
                                dgv.SelectedCells[i].Value = "";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);                    
            }
            return dt;
        }

        /// <summary>
        /// Clears the selected cells to null. Cells in hidden rows are left alone, so filtered-out
        /// data survives a delete.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void dgvDeleteSelectedCell(DataGridView dgv)
        {
            try
            {
                for (int i = 0; i < dgv.SelectedCells.Count; i++)
                {
                    if (dgv.Rows[dgv.SelectedCells[i].RowIndex].Visible)
                    {
                        dgv.SelectedCells[i].Value = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);                    
            }
        }

        /// <summary>
        /// Clears the whole column of the current cell in every visible row. If there is no current
        /// cell, the exception is reported in a message box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void dgvDeleteSelectedColumn(DataGridView dgv)
        {
            try
            {
                int col = dgv.CurrentCell.ColumnIndex;
                // Unlike the copy and paste methods, this loop also reaches the final grid row.
                for (int i = 0; i < dgv.RowCount; i++)
                {
                    if (dgv.Rows[i].Visible)
                    {
                        dgv[col, i].Value = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Pastes the cells held in sharedTable. A multi-cell copy keeps its shape and is shifted
        /// so that its anchor lands on the current cell. A single copied value is written into
        /// every selected cell instead. A positive lwy lets the columns shift as well. Passing 0
        /// keeps every value in its original column and shifts only the rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void dgvPasteCell(DataGridView dgv, int lwy = 1)
        {
            try
            {
                if (sharedTable.Rows.Count > 0)
                {
                    // Sorting by Row, then Cell, makes row 0 of dt the anchor: the leftmost cell
                    // of the topmost copied row.
                    sharedTable.DefaultView.Sort = "Row, Cell";
                    DataTable dt = sharedTable.DefaultView.ToTable();
                    if (sharedTable.Rows.Count > 1)
                    {
                        int r = 0;
                        int c = 0;
                        // Row offset example: if the anchor was row 2 and the current cell is row
                        // 5, then x = 3, so a value copied from row 3 goes to row 6.
                        int x = dgv.CurrentCell.RowIndex - int.Parse(dt.Rows[0][0].ToString());
                        // Column offset example: if the anchor was column 1 and the current column
                        // is 3, lwy becomes 2. When lwy is 0 or negative, it is used unchanged as
                        // the offset.
                        if(lwy > 0)
                        {
                            lwy = dgv.CurrentCell.ColumnIndex - int.Parse(dt.Rows[0][1].ToString());
                        }
                        for(int i=0;i< dt.Rows.Count;i++)
                        {
                            r = int.Parse(dt.Rows[i][0].ToString()) + x;
                            c = int.Parse(dt.Rows[i][1].ToString()) + lwy;
                            // A target is skipped when it falls on the final grid row, outside the
                            // column range, or on a hidden cell. Pasted cells are selected so the
                            // user can see the area that was filled.
                            if (r != dgv.RowCount - 1 && c >= 0 && c <= dgv.ColumnCount - 1 && dgv[c, r].Visible)
                            {
                                dgv[c, r].Value = dt.Rows[i][2];
                                dgv[c, r].Selected = true;
                            }
                        }
                    }
                    else if (sharedTable.Rows.Count == 1)
                    {
                        if (lwy > 0)
                        {
                            lwy = dgv.CurrentCell.ColumnIndex - int.Parse(dt.Rows[0][1].ToString());
                        }
                        // With one copied value, it is written into each visible selected cell
                        // that is not on the final grid row.
                        for(int i=0;i< dgv.SelectedCells.Count; i++)
                        {
                            if (dgv.SelectedCells[i].RowIndex != dgv.RowCount - 1 && dgv.SelectedCells[i].Visible)
                            {
                                dgv.SelectedCells[i].Value = dt.Rows[0][2];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);                    
            }
        }

        /// <summary>
        /// Counts the visible selected cells and adds up their numeric values. The count is
        /// increased before the parse, so a cell that is not numeric is counted but adds nothing.
        /// For example, cells holding 2, "x" and 3.5 give a count of 3 and a total of 5.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SumCell(DataGridView dgv)
        {
            int cou = 0;
            float sum = 0f;
            for (int i = 0; i < dgv.SelectedCells.Count; i++)
            {
                try
                {
                    if (dgv.SelectedCells[i].Visible)
                    {
                        // Blank cells, and cells that fail to parse, are counted here, and their
                        // exceptions are swallowed.
                        cou++;
                        sum += float.Parse(dgv.SelectedCells[i].Value + "");
                    }                        
                }
                catch { }
            }
            MessageBox.Show("选择数" + cou.ToString() + ",合计:" + sum.ToString(), "合计", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Adds up the current column over all rows, including the final one, and shows the total
        /// rounded to two decimals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SumColumn(DataGridView dgv)
        {
            int curCol = dgv.CurrentCell.ColumnIndex;
            float sum = 0f;

            for (int i = 0; i < dgv.RowCount; i++)
            {
                try
                {
                    if (dgv[curCol, i].Visible)
                    {
                        sum += float.Parse(dgv[curCol, i].Value + "");
                        // A cell is selected only after its value has parsed. This leaves only the
                        // cells that counted towards the total highlighted.
                        dgv[curCol, i].Selected = true;
                    }
                }
                catch {}
            }
            MessageBox.Show("合计：" + Math.Round(sum, 2).ToString(), "合计", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// 复制行选择的单元格
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ArrayList dgvCopySelectedRows(DataGridView dgv)
        {
            // Returns one ArrayList of column values for each visible selected row, ordered top to
            // bottom whatever the order of selection. The final grid row is never copied.
            ArrayList list = new ArrayList();
            try
            {
                if (dgv.SelectedRows.Count > 0)
                {
                    List<int> rowsIndex = new List<int>();
                    foreach (DataGridViewRow item in dgv.SelectedRows)
                    {
                        if (dgv.Rows[item.Index].Visible)
                        {
                            rowsIndex.Add(item.Index);
                        }                        
                    }
                    rowsIndex.Sort();
                    for (int i = 0; i < rowsIndex.Count; i++)
                    {
                        // The final grid row is left out even when it is selected.
                        if (rowsIndex[i] != dgv.RowCount - 1)
                        {
                            ArrayList arrayList = new ArrayList();
                            for (int j = 0; j < dgv.ColumnCount; j++)
                            {
                                arrayList.Add(dgv[j, rowsIndex[i]].Value);
                            }
                            list.Add(arrayList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);                    
            }
            return list;
        }

        /// <summary>
        /// 粘贴选择的行
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void dgvPaste(DataGridView dgv)
        {
            // isLoaded stays false while rows are overwritten, and is set back to true afterwards
            // even when an error was reported.
            isLoaded = false;
            try
            {
                List<int> rows = new List<int>();
                foreach (DataGridViewRow item in dgv.SelectedRows)
                {
                    rows.Add(item.Index);
                }
                rows.Sort();
                // Filling starts at the topmost selected row. It covers every row up to the
                // bottommost selected one, including unselected rows in between.
                int a = rows[0];
                // The copied rows repeat cyclically until the selected range is full. For example,
                // 2 copied rows pasted over rows 3 to 7 give row 3 copy 0, row 4 copy 1, row 5
                // copy 0, row 6 copy 1 and row 7 copy 0. With no rows selected, rows[0] throws and
                // the message box reports the error.
                do
                {
                    for (int i = 0; i < sharedList.Count; i++)
                    {
                        if (a > rows[rows.Count - 1])
                        {
                            break;
                        }
                        // A new row is added before writing whenever the target index reaches the
                        // final grid row. This keeps pasted data off that row.
                        if (a >= dgv.RowCount - 1)
                        {
                            dgv.Rows.Add();
                        }
                        ArrayList arrayList = (ArrayList)sharedList[i];
                        for (int j = 0; j < arrayList.Count; j++)
                        {
                            dgv[j, a].Value = arrayList[j];
                        }
                        a++;
                    }
                }
                while (sharedList.Count > 0 && a <= rows[rows.Count - 1]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);       
            }
            isLoaded = true;
        }

        /// <summary>
        /// 递增填充
        /// </summary>
        /// <param name="dgv"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void dgvIncreaseFilling(DataGridView dgv)
        {
            // Fills the current column with a numbered sequence. The number in the first selected
            // row is taken as the start. Each later row, from the second selected row to the last
            // one, receives the previous number plus a step the user enters.
            try
            {
                if (dgv.SelectedCells.Count > 0)
                {
                    int col = dgv.CurrentCell.ColumnIndex;
                    List<int> rows = new List<int>();
                    int aa = -1;
                    for (int i = 0; i < dgv.SelectedCells.Count; i++)
                    {
                        if (aa != dgv.SelectedCells[i].RowIndex)
                        {
                            rows.Add(dgv.SelectedCells[i].RowIndex);
                            aa = dgv.SelectedCells[i].RowIndex;
                        }
                    }
                    // At least two distinct rows must be selected. A single row gives nothing to
                    // fill.
                    if (rows.Count < 2)
                    {
                        return;
                    }
                    rows.Sort();
                    //单元格内容格式必须是 字母+数字 数字+字母+数字
                    string value1 = dgv[col, rows[0]].Value + "";
                    if (value1 == "")
                    {
                        return;
                    }
                    // The pattern captures a non-digit prefix, one run of digits and a non-digit
                    // suffix. A value such as "A1B2" does not match, so int.Parse of the empty
                    // group throws and the error is shown.
                    Match mc = Regex.Match(value1, @"^(((?!\d).)*)(\d+)(((?!\d).)*)$");
                    string qian = mc.Groups[1].Value;
                    // A value that starts with "0" and has no prefix is marked as zero-padded. The
                    // marker is the qian value "0".
                    if(qian == "" && value1.Substring(0,1) == "0")
                    {
                        qian = "0";
                    }    
                                          
                    int num = int.Parse(mc.Groups[3].Value);
                    string qianzhui = mc.Groups[1].Value;
                    string houzhui = mc.Groups[4].Value;

                    string Add;
                    Add = InputBox.ShowInputBox("请输入递增数值", "填充", "1");
                    
                    // Every row from the second selected row to the last selected row is filled,
                    // including rows that were not selected.
                    for (int i = rows[1]; i <= rows[rows.Count - 1]; i++)
                    {
                        // 跳过总计行
                        if (i != dgv.RowCount - 1)
                        {
                            num = num + int.Parse(Add);
                            if(qian == "0")
                            {
                                // Zero-padded example: from "0005" with step 1, the next rows
                                // become "0006", "0007" and so on. The number and the suffix are
                                // padded on the left to four characters.
                                dgv[col, i].Value = (num.ToString() + qianzhui + houzhui).PadLeft(4, '0');
                            }
                            else
                            {
                                // Example: from "A5B" with step 2, the next rows become "A7B",
                                // "A9B" and so on.
                                dgv[col, i].Value = qian + num.ToString() + houzhui;
                            }                                
                        }                            
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);                    
            }
        }

        /// <summary>
        /// 插入空行
        /// </summary>
        /// <param name="dgv"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void dgvInsertSelectedRows(DataGridView dgv)
        {
            // Inserts blank rows at the topmost selected row and pushes the selection down. With
            // whole rows selected, one blank row is inserted for each selected row.
            if (dgv.SelectedRows.Count > 0)
            {
                List<int> rowsIndex = new List<int>();
                for (int i = 0; i < dgv.SelectedRows.Count; i++)
                {
                    rowsIndex.Add(dgv.SelectedRows[i].Index);
                }
                rowsIndex.Sort();
                dgv.Rows.Insert(rowsIndex[0], dgv.SelectedRows.Count);
                rowsIndex.Clear();
                return;
            }
            int cc = dgv.SelectedCells.Count;
            if (cc > 0)
            {
                List<int> rowsIndex = new List<int>();
                for (int i = 0; i < cc; i++)
                {
                    rowsIndex.Add(dgv.SelectedCells[i].RowIndex);
                }
                rowsIndex.Sort();
                // For a cell selection, the full span is inserted. For example, cells in rows 4
                // and 6 give 3 blank rows at index 4.
                dgv.Rows.Insert(rowsIndex[0], rowsIndex[rowsIndex.Count - 1] - rowsIndex[0] + 1);
                rowsIndex.Clear();
            }
        }

        /// <summary>
        /// Inserts the rows from sharedList above the current row. Their width must equal the
        /// grid's column count; if it does not, the inserted blank rows are removed again and
        /// nothing changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void dgvInsertCopy(DataGridView dgv, int lb_hg)
        {
            isLoaded = false;
            int index = dgv.CurrentRow.Index;
            // Blank rows are inserted first, so that rows index to index + Count - 1 can then be
            // filled in order.
            dgv.Rows.Insert(index, sharedList.Count);
            try
            {
                // Only the first copied row's width is checked against the column count.
                if (((ArrayList)sharedList[0]).Count == dgv.ColumnCount)
                {
                    for (int i = 0; i < sharedList.Count; i++)
                    {
                        ArrayList arrayList = (ArrayList)sharedList[i];
                        for (int j = 0; j < dgv.ColumnCount; j++)
                        {
                            dgv[j, i + index].Value = arrayList[j];
                        }
                    }
                }
                else
                {
                    // Removing at the same index once per inserted row takes out exactly the blank
                    // rows that were just added.
                    for (int i = 0; i < sharedList.Count; i++)
                    {
                        dgv.Rows.RemoveAt(index);
                    }
                    isLoaded = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            isLoaded = true;
        }

        /// <summary>
        /// Appends the clipboard text as new grid rows. Lines become rows and tab-separated fields
        /// fill the columns from the left. Any exception is ignored without a message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DataGirdViewCellPaste(DataGridView p_Data)
        {
            try
            {
                // 声明并获取剪贴板文本
                string pasteText = Clipboard.GetText();
                // An empty or missing clipboard text adds nothing.
                if (!string.IsNullOrEmpty(pasteText))
                {
                    // 获取文本后做分割处理 (\r\n为换行符)
                    string[] rowsText = pasteText.Split('\n');
                    // The text is split on '\n' only. On every line except the final one, a
                    // trailing '\r' stays in that line's last field.
                    for (int i = 0; i < rowsText.Length; i++)
                    {
                        string rowText = rowsText[i];
                        // 判断剪贴板中每一行数据是否为空
                        if (rowText.Trim() != "")
                        {
                            // The string array is passed as the row's values in order. The first
                            // field goes to column 0, and so on.
                            string[] cellText = rowText.Split('\t');
                            p_Data.Rows.Add(cellText);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Deletes the selected rows, leaving out the final grid row and hidden rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void dgvDeleteSelectedRows(DataGridView dgv)
        {
            try
            {
                foreach (DataGridViewRow item in dgv.SelectedRows)
                {
                    // Hidden rows are kept, so a delete made under a filter removes only the rows
                    // the user can see.
                    if(item.Index != dgv.RowCount - 1 && dgv.Rows[item.Index].Visible)
                    {
                        dgv.Rows.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 打开料表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MB_Table OpenTable(DataGridView dgv, string path)
        {
            // path is a prefix, and file names are added to it directly. It returns null when the
            // main file is missing or cannot be read.
            MB_Table tb = null;
            try
            {
                // The main data file is ming1.bj1. ming2.bj1 serves as a fallback, and
                // ming1_BF.bj1 receives a copy after each successful load.
                if (System.IO.File.Exists(path + "ming1.bj1"))
                {
                    try
                    {
                        tb = MB_Table.XmlDeserializeTable(path + "ming1.bj1");
                    }
                    catch (Exception ex)
                    {
                        // The user is offered the fallback file only for a SerializationException,
                        // and only when ming2.bj1 exists. Any other error is just shown.
                        if (ex is SerializationException && System.IO.File.Exists(path + "ming2.bj1"))
                        {
                            if (MessageBox.Show("明细表加载失败，是否加载备份文件", "加载明细表",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                            {
                                tb = MB_Table.XmlDeserializeTable(path + "ming2.bj1");
                                if (tb != null)
                                {
                                    // After a good fallback load, ming1.bj1 is replaced with a
                                    // copy of ming2.bj1. The copy made below is then taken from
                                    // the restored file.
                                    File.Delete(path + "ming1.bj1");
                                    File.Copy(path + "ming2.bj1", path + "ming1.bj1");
                                }
                            }
                        }
                        else
                            MessageBox.Show(ex.Message, "打开文件", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                // A JSON string of three characters or fewer, such as "[]", is treated as empty.
                // In that case the grid is left untouched.
                if (tb != null && tb.Biao.Length > 3)
                {
                    if(dgv.RowCount > 1)
                    {
                        dgv.Rows.Clear();
                    }                    
                    isLoaded = false;
                    // convertToDataGrid fills dataGridView1 and not the dgv argument.
                    convertToDataGrid(tb.Biao);
                    // The saved first visible row is clamped to the last row index, so a table
                    // that has since become shorter cannot scroll out of range.
                    dgv.FirstDisplayedScrollingRowIndex = Math.Min(tb.Shouhang, dgv.RowCount - 1);
                    if (System.IO.File.Exists(path + "ming1_BF.bj1"))
                    {
                        System.IO.File.Delete(path + "ming1_BF.bj1");
                    }
                    // The existing ming1_BF.bj1 is deleted first, because File.Copy does not
                    // overwrite.
                    System.IO.File.Copy(path + "ming1.bj1", path + "ming1_BF.bj1");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "打开米表失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);                    
            }
            return tb;
        }

        /// <summary>
        /// 保存料表
        /// </summary>
        /// <param name="bc_bf"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveTable(string bc_bf)
        {
            // 模板路径
            string[] sr = libraryPathLabel.Text.Split('》');

            // 判断DataGridView中是否有数据
            if (this.dataGridView1 == null || this.dataGridView1.ColumnCount == 0)
            {
                // Nothing is saved when the grid has no columns.
                return false;
            }
            string sr_half;
            // The label text must contain at least one '》'. Example: "A》B》C" gives sr_half
            // "A\B\C", File_name "C" and the directory part s_half "A\B".
            if (sr.Length > 1)
            {
                sr_half = string.Join(@"\", sr);
            }
            else
            {
                MessageBox.Show("户型信息赋值存在问题，请按照顺序选择户型及立面图...", "保存明细表", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // With that example, the main file becomes Lb_path1 + "A\B\C" + "ming1.bj1". The last
            // part of the label is used directly as the start of the file name.
            try
            {
                //明细文件路径
                string bj1_file = string.Format(MuBan.Current.Lb_path1 + sr_half);
                // 料表按立面图命名
                string File_name = sr[sr.Length - 1];
                // sr_half:2S9《7-7S#5\7-7S_A》正立面图.jpg
                string s_half = sr_half.Substring(0, sr_half.LastIndexOf('\\'));
                // 输出料表路径判断
                if (bc_bf == "" && !Directory.Exists((MuBan.Current.Lb_path1 + s_half)))
                {
                    // A normal save requires the directory Lb_path1 + s_half to exist already; it
                    // is not created here.
                    MessageBox.Show("保存明细表失败，明细文件路径不存在\n" + MuBan.Current.Lb_path1 + s_half + @"\...\***.ming1", "保存料表", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            
                // The record stores the grid JSON, the two text box values, the first visible row,
                // the save time and MuBan.Current.p1.
                MB_Table tb = new MB_Table();
                tb.Biao = Convert_Table(this.dataGridView1);
                if (tb.Biao == "")
                    return false;
                tb.Bianhao = this.fileNameTextBox.Text;
                tb.Xiangtong = this.scaleTextBox.Text;
                tb.Shouhang = this.dataGridView1.FirstDisplayedScrollingRowIndex;
                tb.Rq = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                tb.BH = MuBan.Current.p1;

                if (bc_bf == "")
                {
                    // 序列化输出
                    if (MB_Table.XmlSerializeTable(bj1_file + "ming1_LS.bj1", tb))
                    {
                        // The table is written to ming1_LS.bj1 first. The old ming1.bj1 is deleted
                        // and replaced only if that write succeeds, so a failed serialization
                        // leaves the previous file in place.
                        if (System.IO.File.Exists(bj1_file + "ming1.bj1"))
                        {
                            System.IO.File.Delete(bj1_file + "ming1.bj1");
                        }
                        System.IO.File.Move(bj1_file + "ming1_LS.bj1", bj1_file + "ming1.bj1");
                        MuBan.Current.Lb_save = false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    //按户型备份，A1_     bj1_file文件夹改户型文件夹名
                    string pp = System.Windows.Forms.Application.StartupPath + @"\明细表备份\" + s_half;
                    // A backup save goes to a "明细表备份" folder under the application directory. The
                    // folder mirrors s_half and is created if missing.
                    if (!System.IO.Directory.Exists(pp))
                    {
                        System.IO.Directory.CreateDirectory(pp);
                    }
                    // The backup name is the file name plus a timestamp. The result of this write
                    // is not checked.
                    MB_Table.XmlSerializeTable(
                        pp + @"\" + File_name + DateTime.Now.ToString("yyyyMMddHHSS")
                        + ".bj1", tb);
                    if (bc_bf == "按钮")
                        MessageBox.Show(File_name + "备份成功...", "明细表保存成功", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            // Lb_path2 records the label text after any save that threw no exception, in both the
            // normal and the backup mode.
            MuBan.Current.Lb_path2 = libraryPathLabel.Text;
            return true;
        }

        /// <summary>
        /// DataGridView转换成String
        /// </summary>
        /// <param name="bj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Convert_Table(DataGridView bj)
        {
            // Produces a JSON array of string arrays. The first array holds the column names. Each
            // later array holds one grid row, excluding the final grid row.
            JavaScriptSerializer jsc = new JavaScriptSerializer();
            jsc.MaxJsonLength = Int32.MaxValue;             //大数据配置，可以使存储的文件无限大，懒得计算记录的消耗
            List<string[]> list = new List<string[]>();     //存储要序列化的数据
            //获取列
            int ColumnCount = bj.ColumnCount;
            string[] newLine = new string[ColumnCount];
            for (int i = 0; i < ColumnCount; i++)
            {
                newLine[i] = bj.Columns[i].Name;
            }
            // Example: columns "A" and "B", with one data row holding "x" and null, give
            // [["A","B"],["x",""]].
            list.Add(newLine);
            //获取值
            for (int R = 0; R < bj.RowCount-1; R++)
            {
                newLine = new string[ColumnCount];
                for (int C = 0; C < ColumnCount; C++)
                {
                    // A null cell becomes an empty string by concatenation.
                    newLine[C] = bj[C, R].Value + "";
                }
                list.Add(newLine);
            }
            // The result is at least "[[...]]", even for a grid with no data rows.
            string newValue = jsc.Serialize(list); //将值顺序变成jason字符串
            return newValue;                       // 返回jason字符串
        }

        /// <summary>
        /// 字符串转换成DataGridView
        /// </summary>
        /// <param name="a"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void convertToDataGrid(string a)
        {
            // Rebuilds the rows of dataGridView1 from JSON written by Convert_Table. Values are
            // matched to columns by position; the saved column names are ignored.
            JavaScriptSerializer jsc = new JavaScriptSerializer();
            jsc.MaxJsonLength = Int32.MaxValue;             //大数据配置，可以使存储的文件无限大，懒得计算记录的消耗
            List<string[]> list = jsc.Deserialize<List<string[]>>(a);   //将jason字符串转换为List<string[]>            
            if(list.Count > 1)
            {
                // Saved columns beyond the grid's column count are dropped. Grid columns beyond
                // the saved count stay empty.
                int c = Math.Min(list[0].Length, dataGridView1.ColumnCount);                // 还原 明细表的列
                for (int r = 1; r < list.Count; r++)
                {
                    // List entry r goes to grid row r - 1, because entry 0 is the header. This
                    // relies on new rows being appended from index 0.
                    dataGridView1.Rows.Add();
                    for (int i = 0; i < c; i++)
                    {
                        // Empty strings are not written, so those cells keep their null value.
                        if ((list[r][i] + "") != "")
                        {
                            dataGridView1[i, r - 1].Value = list[r][i];
                        }
                    }
                }
                // Row properties are applied to every data row, from index 0 to RowCount - 2,
                // leaving out the final grid row.
                ApplyRowProps(0,dataGridView1.RowCount -2);
            }            
        }
    }
}
