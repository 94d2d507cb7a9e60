/*
 * Paints merged rows of the grid and handles its mouse and Ctrl-key editing. The paint helper
 * reads the form's rowProp field, which is row settings parsed from the "内容" column, and draws a
 * whole row in one buffered pass, either as a Base64 image or as a single line of text. Mouse-down
 * handlers do three things: hide the floating editors, build a right-click menu that differs for
 * row headers and cells, or place editTextBox over a merged text row. Keyboard shortcuts zoom
 * through xianshisuofang, duplicate, insert or delete rows, and paste bitmaps or tab-separated
 * tables. Edits end with SaveTemp and set MuBan.Current.Lb_save.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;

namespace CADDraw.MoBan
{
    public partial class CaiLiaoBiaoForm : Form
    {
        /// <summary>
        /// Paints only for the column shown first (DisplayIndex 0) and spans width pw, so one cell
        /// paint covers the whole row. fujiashuju longer than 200 characters is decoded as a Base64
        /// image, 1 to 200 characters is drawn as text, and an empty string leaves only the
        /// background and the border.
        /// </summary>
        protected void huajietuhezhenghangwenzi(DataGridViewCellPaintingEventArgs e, int row, int col, string fujiashuju, int pw)
        {
            if (dataGridView1.Columns[col].DisplayIndex == 0)
            {
                Rectangle rect = new Rectangle(e.CellBounds.X, e.CellBounds.Y, pw, e.CellBounds.Height);
                // rect1 is shifted one pixel up and left so the border lands on the grid line
                // already drawn around the cell.
                Rectangle rect1 = new Rectangle(e.CellBounds.X - 1, e.CellBounds.Y - 1, pw, e.CellBounds.Height);
                // All drawing goes to an off-screen buffer and is copied to the screen once by
                // Render, so the row never appears half painted.
                BufferedGraphics myBuffer = BufferedGraphicsManager.Current.Allocate(e.Graphics, rect);
                var SolidBrush1 = new SolidBrush(e.CellStyle.BackColor);
                // Selected rows get a PaleGreen fill; other rows use the cell style's back colour.
                if ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                    myBuffer.Graphics.FillRectangle(Brushes.PaleGreen, rect);

                else myBuffer.Graphics.FillRectangle(SolidBrush1, rect);
                // The 200-character threshold must match MyDataGridView_CellMouseDown, which opens
                // the text editor only below it.
                if (fujiashuju.Length > 200)
                {
                    try
                    {
                        Bitmap MyImage = Common.Base64ToBitmap(fujiashuju);
                        int xuanzhuan = 0;
                        // An empty alignment falls back to the template default and is written
                        // back into rowProp.
                        if (rowProp.ImageAlign == "") rowProp.ImageAlign = MuBan.Current.ImageAlign;
                        // dff is the alignment text after its first character; Common.TextToInt
                        // turns it into a pixel offset.
                        string dff = (rowProp.ImageAlign.Length > 1) ? rowProp.ImageAlign.Substring(1) : "";
                        if (rowProp.ImageAlign.Contains("居中"))
                        {
                            // Centred: with pw 600, an image 200 wide and offset 0, x = (600 -
                            // 200) / 2 = 200.
                            xuanzhuan = (pw - MyImage.Width) / 2 + Common.TextToInt(dff);
                        }
                        else if (rowProp.ImageAlign.Contains("居左"))
                        {
                            // Left: the image starts 20 pixels in unless an offset is given.
                            xuanzhuan = (dff == "") ? 20 : Common.TextToInt(dff);
                        }
                        else if (rowProp.ImageAlign.Contains("居右"))
                        {
                            // Right: with pw 600 and width 200 the default gives 400 - 20 = 380.
                            xuanzhuan = (pw - MyImage.Width) + ((dff == "") ? -20 : Common.TextToInt(dff));
                        }
                        //插入图片时要设置行高
                        if (dataGridView1.Rows[row].Height > MyImage.Height + 5 || dataGridView1.Rows[row].Height < MyImage.Height)
                        {
                            // Row height must stay between the image height and image height + 5;
                            // otherwise it is reset to image height + 3 and the row settings are
                            // updated. Example: image 100, row 110, becomes 103.
                            dataGridView1.Rows[row].Height = MyImage.Height + 3;
                            UpdateRowProp(row, "复制");
                        }
                        myBuffer.Graphics.DrawImage(MyImage, e.CellBounds.X + xuanzhuan, e.CellBounds.Y + 1, MyImage.Width, MyImage.Height);
                        // On the first paint an image row is marked merged with Classify 3 and
                        // serialised back to "内容". Later clicks then treat the row as merged and
                        // read-only.
                        if (!rowProp.Merge)
                        {
                            rowProp.Merge = true;
                            rowProp.Classify = 3;
                            dataGridView1["内容", row].Value = rowProp.Write_RowProp();
                        }
                    }
                    catch
                    {
                        // Any decode or drawing failure empties "数据", so the next paint takes the
                        // empty branch.
                        dataGridView1["数据", row].Value = "";//若数据错误则清空
                    }
                }
                else if (fujiashuju.Length > 0)
                {
                    // The font size is multiplied by the zoom factor jsbsf.
                    Font newFont = new Font("宋体", rowProp.FontSize * jsbsf, FontStyle.Regular);
                    // Vertical position uses the unzoomed FontSize, the same formula editTextBox
                    // uses so the editor overlays the drawn text.
                    int tt = e.CellBounds.Y + (e.CellBounds.Height - rowProp.FontSize) / 2 - 3;
                    int tx = e.CellBounds.X + 30;
                    // "居右" centres the string about pw / 2 + 40; any other value draws
                    // left-aligned 30 pixels in.
                    if (rowProp.FontAlign == "居右")
                    {
                        tx = pw / 2 + 40;
                        StringFormat format1 = new StringFormat();
                        format1.Alignment = StringAlignment.Center;
                        myBuffer.Graphics.DrawString(fujiashuju, newFont, Brushes.Black, tx, tt, format1);//对齐
                    }
                    else myBuffer.Graphics.DrawString(fujiashuju, newFont, Brushes.Black, tx, tt, StringFormat.GenericDefault);
                }

                // The border is drawn last so neither the image nor the text covers it.
                myBuffer.Graphics.DrawRectangle(pen, rect1);
                myBuffer.Render(e.Graphics);
                // The buffer is disposed after every paint, so each paint allocates a fresh one.
                myBuffer.Dispose();
            }
        }

        //******************下面是右击菜单
        private void MyDataGridView_MouseDown(object sender, MouseEventArgs e)
        {
            // Stores where the button went down in startX/startY.
            startX = e.X;
            startY = e.Y;
        }

        private void DataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Any click closes the floating combo box and text editor before anything else
            // happens.
            comboBox1.Hide();
            editTextBox.Visible = false;
            // When the template is marked dirty, the save button is re-enabled.
            if (MuBan.Current.Lb_save)
            {
                if (!saveButton.Enabled)
                {
                    saveButton.Enabled = true;
                }
            }

            lastRowIndex = e.RowIndex; lastColumnIndex = e.ColumnIndex;
            // A click on the top-left header corner (both indexes -1) does nothing more.
            if (lastRowIndex == -1 && lastColumnIndex == -1) return;
            // Right-click on a row: a column index of -1 means the row header, which gets the row
            // menu. Paste items appear only when sharedList holds copied rows.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                symbolMenu.Items.Clear(); string[] itemsWithMDGV = null;
                if (lastColumnIndex == -1)
                {
                    if (sharedList == null || sharedList.Count == 0)
                    {
                        itemsWithMDGV = new string[] { "复制数据", "剪切数据", "插入空行", "插入文本", "设置行高", "行设置", 
                        "删除数据", "标记设备", "取消标记", "隐藏行" };  //右键菜单中的条目名称
                    }
                    else
                        itemsWithMDGV = new string[] { "复制数据", "剪切数据", "粘贴数据", 
                            "插入复制行", "插入空行", "插入文本", "设置行高", "行设置", "删除数据", "标记设备", "取消标记", "隐藏行" };
                }
                else if (lastRowIndex < dataGridView1.RowCount)
                {
                    // A right-click on a cell gets the cell-level menu.
                    itemsWithMDGV = new string[] { "复制单元格", "粘贴单元格", "清空单元格", "清空整列", "单元格求和", "整列求和", "递增填充", "粘贴表格" };
                }
                string[] items = itemsWithMDGV;
                // Each name longer than one character becomes a menu item; names without a
                // matching icon branch get no image.
                for (int i = 0; i < items.Length; i++)
                {
                    string tn = items[i];
                    if (tn.Length > 1)
                    {
                        ToolStripMenuItem tsi = new ToolStripMenuItem();
                        if (tn == "复制数据")
                            tsi.Image = CADDraw.Properties.Resources.复制;
                        else if (tn == "剪切数据")
                            tsi.Image = CADDraw.Properties.Resources.剪切;
                        else if (tn == "粘贴数据")
                            tsi.Image = CADDraw.Properties.Resources.粘贴;
                        else if (tn == "删除数据")
                            tsi.Image = CADDraw.Properties.Resources.删除;
                        else if (tn == "插入图片")
                            tsi.Image = CADDraw.Properties.Resources.删除;
                        else if (tn == "添加登记栏")
                            tsi.Image = CADDraw.Properties.Resources._266323_plus_mark_add_icon1;
                        else if (tn == "加年月日")
                            tsi.Image = CADDraw.Properties.Resources._266323_plus_mark_add_icon2;
                        else if (tn == "加判定栏")
                            tsi.Image = CADDraw.Properties.Resources._266323_plus_mark_add_icon3;
                        else if (tn == "加批次栏")
                            tsi.Image = CADDraw.Properties.Resources._266323_plus_mark_add_icon4;
                        else if (tn == "标记设备")
                            tsi.Image = CADDraw.Properties.Resources.ggghg;
                        else if (tn == "插入文本")
                            tsi.Image = CADDraw.Properties.Resources.补充文字;
                        else if (tn == "插入条码")
                            tsi.Image = CADDraw.Properties.Resources.条码;
                        tsi.Text = tn;
                        symbolMenu.Items.Add(tsi);
                    }
                }
                // The menu opens at the cursor's screen position.
                symbolMenu.Show(MousePosition.X, MousePosition.Y);
            }
            else MyDataGridView_CellMouseDown(sender, e);

        }

        /// <summary>
        /// Locks merged rows and, for merged rows holding text rather than an image, places
        /// editTextBox exactly over the painted text.
        /// </summary>
        private void MyDataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            isLoaded = true;
            editTextBox.Visible = false;
            lastRowIndex = e.RowIndex; lastColumnIndex = e.ColumnIndex;
            // Column 3 holding more than 20 characters makes the row read-only, and no editor is
            // shown.
            if (lastRowIndex > -1 && lastColumnIndex == 3)
            {
                string str = dataGridView1[lastColumnIndex, lastRowIndex].Value?.ToString() ?? "";
                if (str.Length > 20)
                {
                    dataGridView1.Rows[lastRowIndex].ReadOnly = true; return;
                }
            }
            if (lastRowIndex > -1 && lastColumnIndex > -1)
            {
                rowProp = null;
                // Only "内容" values longer than 10 characters are parsed as row settings; otherwise
                // rowProp stays null.
                currentText = dataGridView1["内容", lastRowIndex].Value?.ToString() ?? "";
                if (currentText.Length > 10)
                {
                    rowProp = new RowProp(currentText);
                }
                if (rowProp != null && rowProp.Merge)
                {
                    // Merged rows are never edited in the grid; text is edited through editTextBox
                    // instead.
                    dataGridView1.Rows[lastRowIndex].ReadOnly = true;
                    string saveItems1 = dataGridView1["数据", lastRowIndex].Value?.ToString() ?? "";
                    // Below 200 characters the data is text, matching the paint helper's
                    // threshold.
                    if (saveItems1.Length < 200)
                    {
                        int left = 0;
                        // Finds the first displayed column, the same column the paint helper draws
                        // from.
                        for (int i = 0; i < dataGridView1.ColumnCount; i++)
                        {
                            if (dataGridView1.Columns[i].DisplayIndex == 0)
                            {
                                left = i;
                                break;
                            }
                        }
                        hoverColumn = dataGridView1.GetCellDisplayRectangle(left, lastRowIndex, true).Left;
                        hoverRow = dataGridView1.GetCellDisplayRectangle(lastColumnIndex, lastRowIndex, true).Top;
                        editTextBox.Text = saveItems1;
                        editTextBox.BackColor = Color.White;
                        editTextBox.Font = new Font("Times New Romen", (float)rowProp.FontSize);
                        if (rowProp.FontAlign == "居左")
                            editTextBox.TextAlign = HorizontalAlignment.Left;
                        else
                            editTextBox.TextAlign = HorizontalAlignment.Center;
                        // The 30-pixel inset matches the paint helper's text x position.
                        editTextBox.Left = hoverColumn + 30 + Common.ceiling(rowProp.FontSize / 5f + 0.1);
                        editTextBox.Top = hoverRow + (dataGridView1.Rows[lastRowIndex].Height - rowProp.FontSize) / 2 - 3;
                        // The editor is 60 pixels narrower than the total visible column width.
                        editTextBox.Width = MuBan.Current.PWidth - 60;
                        editTextBox.Visible = true;
                        editTextBox.Focus();
                        editTextBox.Select(0, 0);
                        // rowPropIndex records which row the open editor belongs to.
                        rowPropIndex = lastRowIndex;
                    }
                }
            }
        }
        /// <summary>
        /// Applies zoom factor xssf to fonts, header sizes, column widths and row heights; isLoaded
        /// is false while this runs. Example: xssf 1.2 turns a stored column width of 100 into
        /// ceiling(120).
        /// </summary>
        public void xianshisuofang(float xssf) //图像缩放
        {
            isLoaded = false;
            jsbsf = xssf;
            dataGridView1.DefaultCellStyle.Font = new Font("宋体", 10.5f * jsbsf);
            dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font("宋体", 9 * jsbsf);
            dataGridView1.ColumnHeadersHeight = Common.ceiling(35 * jsbsf);
            dataGridView1.RowHeadersWidth = Common.ceiling(40 * jsbsf);
            dataGridView1.RowTemplate.Height = Common.ceiling(defaultSize * jsbsf);
            // PWidth is reset and then rebuilt as the sum of the visible columns' new widths,
            // which the paint helper and editor use as row width.
            MuBan.Current.PWidth = 0;
            for (int i = 0; i < dataGridView1.ColumnCount; i++)
            {
                if (dataGridView1.Columns[i].Visible == true)
                {
                    dataGridView1.Columns[i].Width = Common.ceiling(columnWidths[i] * jsbsf);
                    MuBan.Current.PWidth += dataGridView1.Columns[i].Width;
                }
            }
            int tempInt = Common.ceiling(defaultSize * jsbsf);
            // The loop stops before the last row.
            for (int i = 0; i < dataGridView1.RowCount - 1; i++)
            {
                if ((dataGridView1["内容", i].Value?.ToString() ?? "").Length > 10)
                {
                    RowProp rowProp = new RowProp(dataGridView1["内容", i].Value?.ToString() ?? "");
                    // Rows with a stored height above 30 scale that height; others get the zoomed
                    // default.
                    if (rowProp.RowH > 30)
                    {
                        dataGridView1.Rows[i].Height = Common.ceiling(rowProp.RowH * jsbsf);
                    }
                    else dataGridView1.Rows[i].Height = tempInt;
                }
                else if (dataGridView1.Rows[i].Height > tempInt || dataGridView1.Rows[i].Height < tempInt)
                {
                    // Rows without settings snap back to the zoomed default height if they differ
                    // from it.
                    dataGridView1.Rows[i].Height = Common.ceiling(defaultSize * jsbsf);
                }
            }
            isLoaded = true;
        }

        /// <summary>
        /// Double-clicking "数据" on a row whose "内容" exceeds 20 characters opens jianTuForm modally
        /// through AutoCAD with the row's "编号" value.
        /// </summary>
        private void GridView1_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dataGridView1.Columns[e.ColumnIndex].Name == "数据")
            {
                string fjsj = dataGridView1["内容", e.RowIndex].Value?.ToString() ?? "";//根据单元格文字判断行数据格式
                if (fjsj.Length > 20)
                {
                    // IsSave is cleared first so a result left from an earlier dialog is not
                    // written back.
                    jianTuForm.IsSave = false;
                    jianTuForm.SetData(dataGridView1["编号", e.RowIndex].Value.ToString()); // the panel's sketch (简图)
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(jianTuForm);
                    if (jianTuForm.IsSave)
                    {
                        dataGridView1["编号", e.RowIndex].Value = jianTuForm.GetData();
                        SaveTemp();
                        MuBan.Current.Lb_save = true;
                    }
                }
            }
        }
        /// <summary>
        /// Every cell value change saves a temporary copy and marks the template dirty.
        /// </summary>
        private void GridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            SaveTemp();
            MuBan.Current.Lb_save = true;
            saveButton.Enabled = true;

        }
        /// <summary>
        /// Ctrl shortcuts: T pastes a table, 1 to 6 set zoom 1.0 to 1.5, D duplicates the row
        /// above, minus deletes, plus inserts, V or F insert a clipboard image, Down or Up scroll
        /// to the end or the start.
        /// </summary>
        private void GridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control) //备注：这个是Ctrl + 数字 实现的快捷键
            {
                bool UpdateSaveHB = false;
                lastRowIndex = dataGridView1.CurrentCell.RowIndex;
                if (e.KeyCode == Keys.T)
                {
                    PasteClipboardTable();
                }
                else if (e.KeyCode == Keys.D1 || e.KeyCode == Keys.NumPad1)
                {
                    xianshisuofang(1.0f);
                }
                else if (e.KeyCode == Keys.D2 || e.KeyCode == Keys.NumPad2)
                {
                    xianshisuofang(1.1f);
                }
                else if (e.KeyCode == Keys.D3 || e.KeyCode == Keys.NumPad3)
                {
                    xianshisuofang(1.2f);
                }
                else if (e.KeyCode == Keys.D4 || e.KeyCode == Keys.NumPad4)
                {
                    xianshisuofang(1.3f);
                }
                else if (e.KeyCode == Keys.D5 || e.KeyCode == Keys.NumPad5)
                {
                    xianshisuofang(1.4f);
                }
                else if (e.KeyCode == Keys.D6 || e.KeyCode == Keys.NumPad6)
                {
                    xianshisuofang(1.5f);
                }
                //*********************************备注：下面是实现快速复制行的功能
                else if (lastRowIndex > 0 && e.KeyCode == Keys.D)
                {
                    // Ctrl+D needs a row above; it selects that row, copies it, inserts the copy
                    // and returns to column 0.
                    dataGridView1.Rows[lastRowIndex].Selected = false;
                    dataGridView1.Rows[lastRowIndex - 1].Selected = true;
                    sharedList = dgvCopySelectedRows(dataGridView1);
                    dgvInsertCopy(dataGridView1, 30);
                    dataGridView1.CurrentCell = dataGridView1[0, lastRowIndex];
                    // sharedList is emptied afterwards so the right-click menu does not offer
                    // paste for this copy.
                    sharedList.Clear();
                    UpdateSaveHB = true;
                }
                //*********************************备注：下面是实现快速删除行的功能
                else if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus) //减号
                {
                    dataGridView1.Rows[lastRowIndex].Selected = true;
                    dgvDeleteSelectedRows(dataGridView1);
                    // When the index now points at the last row, it steps back one.
                    if (lastRowIndex == dataGridView1.RowCount - 1 && lastRowIndex > 0)
                        lastRowIndex = lastRowIndex - 1;
                    UpdateSaveHB = true;
                }
                //***********************************输入加号插入行
                else if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus) //加号
                {
                    dataGridView1.Rows[lastRowIndex].Selected = true;
                    dgvInsertSelectedRows(dataGridView1);
                    dataGridView1.CurrentCell = dataGridView1[0, lastRowIndex];
                    UpdateSaveHB = true;
                }
                //***********************************输入V插入图片
                else if (e.KeyCode == Keys.V || e.KeyCode == Keys.F) //V
                {
                    IDataObject ido = Clipboard.GetDataObject();
                    if (ido.GetDataPresent(DataFormats.Bitmap))
                    {
                        Bitmap i = (Bitmap)ido.GetData(DataFormats.Bitmap);
                        // After inserting at the current index the current cell moves down one, so
                        // the new image row is at RowIndex - 1.
                        dataGridView1.Rows.Insert(dataGridView1.CurrentCell.RowIndex, 1);
                        int cri = dataGridView1.CurrentCell.RowIndex - 1;
                        // Height is image + 3, inside the range the paint helper accepts, so it
                        // won't resize the row again.
                        dataGridView1.Rows[cri].Height = i.Height + 3;
                        RowProp rowPro = new RowProp();
                        rowPro.RowH = i.Height + 3;
                        rowPro.Merge = true;
                        dataGridView1["内容", cri].Value = rowPro.Write_RowProp();
                        // V stores the bitmap as is; F first passes it through Common.RePic at the
                        // same size.
                        if (e.KeyCode == Keys.V)
                            dataGridView1["数据", cri].Value = Common.BitmapToBase64(i);
                        else
                            dataGridView1["数据", cri].Value = Common.BitmapToBase64(Common.RePic(i, i.Width, i.Height));
                        UpdateSaveHB = true;
                    }
                }
                else if (e.KeyCode == Keys.Down)
                {
                    dataGridView1.FirstDisplayedScrollingRowIndex = dataGridView1.RowCount - 1;
                }
                else if (e.KeyCode == Keys.Up)
                {
                    dataGridView1.FirstDisplayedScrollingRowIndex = 0;
                }
                // Only row-structure and image edits save here; zoom and scrolling do not mark the
                // template dirty.
                if (UpdateSaveHB)
                {
                    SaveTemp();
                    MuBan.Current.Lb_save = true;
                }
            }

        }
        //表格粘贴功能
        private void PasteClipboardTable()
        {
            // Pastes tab-separated text starting at the current cell, one clipboard line per row
            // with empty lines dropped. Example: "a\tb\nc\td" at row 2, column 1 fills [1,2]=a,
            // [2,2]=b, [1,3]=c, [2,3]=d.
            try
            {
                IDataObject ido = Clipboard.GetDataObject();
                if (ido.GetDataPresent(DataFormats.Text)) //判断剪切板里是否为复制的表格
                {
                    // Presence is tested with Text, but the content is read as UnicodeText.
                    string clipWordbak = (string)ido.GetData(DataFormats.UnicodeText);
                    int pasteRow = dataGridView1.CurrentCell.RowIndex;
                    int pasteCol = dataGridView1.CurrentCell.ColumnIndex;
                    string[] Mrows = clipWordbak.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < Mrows.Length; i++)
                    {
                        // On reaching the last row, a new row is added before writing.
                        if (pasteRow >= dataGridView1.RowCount - 1)
                            dataGridView1.Rows.Add();
                        string[] Mcols = Mrows[i].Split(new string[] { "\t" }, StringSplitOptions.None);
                        for (int j = 0; j < Mcols.Length; j++)
                        {
                            dataGridView1[pasteCol + j, pasteRow].Value = Mcols[j];
                        }
                        pasteRow++;
                    }
                    // SaveTemp runs once, after all cells are written.
                    SaveTemp();
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in a message box; cells already written stay changed.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
