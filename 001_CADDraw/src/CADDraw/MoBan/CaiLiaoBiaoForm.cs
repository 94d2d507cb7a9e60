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
        protected void huajietuhezhenghangwenzi(DataGridViewCellPaintingEventArgs e, int row, int col, string fujiashuju, int pw)
        {
            if (GFdhc2h2L6.Columns[col].DisplayIndex == 0)
            {
                Rectangle rect = new Rectangle(e.CellBounds.X, e.CellBounds.Y, pw, e.CellBounds.Height);
                Rectangle rect1 = new Rectangle(e.CellBounds.X - 1, e.CellBounds.Y - 1, pw, e.CellBounds.Height);
                BufferedGraphics myBuffer = BufferedGraphicsManager.Current.Allocate(e.Graphics, rect);
                var SolidBrush1 = new SolidBrush(e.CellStyle.BackColor);
                if ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                    myBuffer.Graphics.FillRectangle(Brushes.PaleGreen, rect);

                else myBuffer.Graphics.FillRectangle(SolidBrush1, rect);
                if (fujiashuju.Length > 200)
                {
                    try
                    {
                        Bitmap MyImage = Common.Base64ToBitmap(fujiashuju);
                        int xuanzhuan = 0;
                        if (Ho5y9jdIBv.ImageAlign == "") Ho5y9jdIBv.ImageAlign = MuBan.Current.ImageAlign;
                        string dff = (Ho5y9jdIBv.ImageAlign.Length > 1) ? Ho5y9jdIBv.ImageAlign.Substring(1) : "";
                        if (Ho5y9jdIBv.ImageAlign.Contains("居中"))
                        {
                            xuanzhuan = (pw - MyImage.Width) / 2 + Common.TextToInt(dff);
                        }
                        else if (Ho5y9jdIBv.ImageAlign.Contains("居左"))
                        {
                            xuanzhuan = (dff == "") ? 20 : Common.TextToInt(dff);
                        }
                        else if (Ho5y9jdIBv.ImageAlign.Contains("居右"))
                        {
                            xuanzhuan = (pw - MyImage.Width) + ((dff == "") ? -20 : Common.TextToInt(dff));
                        }
                        //插入图片时要设置行高
                        if (GFdhc2h2L6.Rows[row].Height > MyImage.Height + 5 || GFdhc2h2L6.Rows[row].Height < MyImage.Height)
                        {
                            GFdhc2h2L6.Rows[row].Height = MyImage.Height + 3;
                            setDgvRowProp(row, "复制");
                        }
                        myBuffer.Graphics.DrawImage(MyImage, e.CellBounds.X + xuanzhuan, e.CellBounds.Y + 1, MyImage.Width, MyImage.Height);
                        if (!Ho5y9jdIBv.Merge)
                        {
                            Ho5y9jdIBv.Merge = true;
                            Ho5y9jdIBv.Classify = 3;
                            GFdhc2h2L6["内容", row].Value = Ho5y9jdIBv.Write_RowProp();
                        }
                    }
                    catch
                    {
                        GFdhc2h2L6["数据", row].Value = "";//若数据错误则清空
                    }
                }
                else if (fujiashuju.Length > 0)
                {
                    Font newFont = new Font("宋体", Ho5y9jdIBv.FontSize * jsbsf, FontStyle.Regular);
                    int tt = e.CellBounds.Y + (e.CellBounds.Height - Ho5y9jdIBv.FontSize) / 2 - 3;
                    int tx = e.CellBounds.X + 30;
                    if (Ho5y9jdIBv.FontAlign == "居右")
                    {
                        tx = pw / 2 + 40;
                        StringFormat format1 = new StringFormat();
                        format1.Alignment = StringAlignment.Center;
                        myBuffer.Graphics.DrawString(fujiashuju, newFont, Brushes.Black, tx, tt, format1);//对齐
                    }
                    else myBuffer.Graphics.DrawString(fujiashuju, newFont, Brushes.Black, tx, tt, StringFormat.GenericDefault);
                }

                myBuffer.Graphics.DrawRectangle(pen, rect1);
                myBuffer.Render(e.Graphics);
                myBuffer.Dispose();
            }
        }

        //******************下面是右击菜单
        private void MyDataGridView_MouseDown(object sender, MouseEventArgs e)
        {
            gDQy4Tklkf = e.X;
            h0ByBnqXwp = e.Y;
        }

        private void DataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            comboBox1.Hide();
            mL8yATUhNf.Visible = false;
            if (MuBan.Current.Lb_save)
            {
                if (!oishyt59ee.Enabled)
                {
                    oishyt59ee.Enabled = true;
                }
            }

            EjXydhUNHH = e.RowIndex; dfUyr6NQ3j = e.ColumnIndex;
            if (EjXydhUNHH == -1 && dfUyr6NQ3j == -1) return;
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                qIQy3IWKt2.Items.Clear(); string[] itemsWithMDGV = null;
                if (dfUyr6NQ3j == -1)
                {
                    if (MHuyKVP77y == null || MHuyKVP77y.Count == 0)
                    {
                        itemsWithMDGV = new string[] { "选择原器件", "选择替代料", "选择耗用料", "复制数据", "剪切数据", "粘贴数据", 
                        "删除数据", "标记设备", "复料位", "不复料位" };  //右键菜单中的条目名称
                    }
                    else
                        itemsWithMDGV = new string[] { "选择原器件", "选择替代料", "选择耗用料", "复制数据", "剪切数据", "粘贴数据", 
                            "加年月日", "加判定栏", "加批次栏", "删除数据", "添加登记栏" };
                }
                else if (EjXydhUNHH < GFdhc2h2L6.RowCount)
                {
                    itemsWithMDGV = new string[] { "复制单元格", "剪切单元格", "粘贴单元格", "清空单元格", "插入文本", "插入条码", "插入图片", "合并单元格", "友双击单元格" };
                }
                string[] items = itemsWithMDGV;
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
                        qIQy3IWKt2.Items.Add(tsi);
                    }
                }
                qIQy3IWKt2.Show(Control.MousePosition.X, Control.MousePosition.Y);
            }
            else MyDataGridView_CellMouseDown(sender, e);

        }

        private void MyDataGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            owKyZQiPAp = true;
            mL8yATUhNf.Visible = false;
            EjXydhUNHH = e.RowIndex; dfUyr6NQ3j = e.ColumnIndex;
            if (EjXydhUNHH > -1 && dfUyr6NQ3j == 3)
            {
                string str = GFdhc2h2L6[dfUyr6NQ3j, EjXydhUNHH].Value?.ToString() ?? "";
                if (str.Length > 20)
                {
                    GFdhc2h2L6.Rows[EjXydhUNHH].ReadOnly = true; return;
                }
            }
            if (EjXydhUNHH > -1 && dfUyr6NQ3j > -1)
            {
                Ho5y9jdIBv = null;
                gqwyTM99iV = GFdhc2h2L6["内容", EjXydhUNHH].Value?.ToString() ?? "";
                if (gqwyTM99iV.Length > 10)
                {
                    Ho5y9jdIBv = new RowProp(gqwyTM99iV);
                }
                if (Ho5y9jdIBv != null && Ho5y9jdIBv.Merge)
                {
                    GFdhc2h2L6.Rows[EjXydhUNHH].ReadOnly = true;
                    string saveItems1 = GFdhc2h2L6["数据", EjXydhUNHH].Value?.ToString() ?? "";
                    if (saveItems1.Length < 200)
                    {
                        int left = 0;
                        for (int i = 0; i < GFdhc2h2L6.ColumnCount; i++)
                        {
                            if (GFdhc2h2L6.Columns[i].DisplayIndex == 0)
                            {
                                left = i;
                                break;
                            }
                        }
                        p4syklRYpj = GFdhc2h2L6.GetCellDisplayRectangle(left, EjXydhUNHH, true).Left;
                        D7nyHLwqhT = GFdhc2h2L6.GetCellDisplayRectangle(dfUyr6NQ3j, EjXydhUNHH, true).Top;
                        mL8yATUhNf.Text = saveItems1;
                        mL8yATUhNf.BackColor = Color.White;
                        mL8yATUhNf.Font = new Font("Times New Romen", (float)Ho5y9jdIBv.FontSize);
                        if (Ho5y9jdIBv.FontAlign == "居左")
                            mL8yATUhNf.TextAlign = HorizontalAlignment.Left;
                        else
                            mL8yATUhNf.TextAlign = HorizontalAlignment.Center;
                        mL8yATUhNf.Left = p4syklRYpj + 30 + Common.ceiling(Ho5y9jdIBv.FontSize / 5f + 0.1);
                        mL8yATUhNf.Top = D7nyHLwqhT + (GFdhc2h2L6.Rows[EjXydhUNHH].Height - Ho5y9jdIBv.FontSize) / 2 - 3;
                        mL8yATUhNf.Width = MuBan.Current.PWidth - 60;
                        mL8yATUhNf.Visible = true;
                        mL8yATUhNf.Focus();
                        mL8yATUhNf.Select(0, 0);
                        IKCySjjlNZ = EjXydhUNHH;
                    }
                }
            }
        }
        public void xianshisuofang(float xssf) //图像缩放
        {
            owKyZQiPAp = false;
            jsbsf = xssf;
            GFdhc2h2L6.DefaultCellStyle.Font = new Font("宋体", 10.5f * jsbsf);
            GFdhc2h2L6.ColumnHeadersDefaultCellStyle.Font = new Font("宋体", 9 * jsbsf);
            GFdhc2h2L6.ColumnHeadersHeight = Common.ceiling(35 * jsbsf);
            GFdhc2h2L6.RowHeadersWidth = Common.ceiling(40 * jsbsf);
            GFdhc2h2L6.RowTemplate.Height = Common.ceiling(T8MygVaPSt * jsbsf);
            MuBan.Current.PWidth = 0;
            for (int i = 0; i < GFdhc2h2L6.ColumnCount; i++)
            {
                if (GFdhc2h2L6.Columns[i].Visible == true)
                {
                    GFdhc2h2L6.Columns[i].Width = Common.ceiling(pVly2CTjQY[i] * jsbsf);
                    MuBan.Current.PWidth += GFdhc2h2L6.Columns[i].Width;
                }
            }
            int tempInt = Common.ceiling(T8MygVaPSt * jsbsf);
            for (int i = 0; i < GFdhc2h2L6.RowCount - 1; i++)
            {
                if ((GFdhc2h2L6["内容", i].Value?.ToString() ?? "").Length > 10)
                {
                    RowProp rowProp = new RowProp(GFdhc2h2L6["内容", i].Value?.ToString() ?? "");
                    if (rowProp.RowH > 30)
                    {
                        GFdhc2h2L6.Rows[i].Height = Common.ceiling(rowProp.RowH * jsbsf);
                    }
                    else GFdhc2h2L6.Rows[i].Height = tempInt;
                }
                else if (GFdhc2h2L6.Rows[i].Height > tempInt || GFdhc2h2L6.Rows[i].Height < tempInt)
                {
                    GFdhc2h2L6.Rows[i].Height = Common.ceiling(T8MygVaPSt * jsbsf);
                }
            }
            owKyZQiPAp = true;
        }

        private void GridView1_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (GFdhc2h2L6.Columns[e.ColumnIndex].Name == "数据")
            {
                string fjsj = GFdhc2h2L6["内容", e.RowIndex].Value?.ToString() ?? "";//根据单元格文字判断行数据格式
                if (fjsj.Length > 20)
                {
                    LdTyRaAM5D.IsSave = false;
                    LdTyRaAM5D.SetData(GFdhc2h2L6["数据", e.RowIndex].Value.ToString());
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(LdTyRaAM5D);
                    if (LdTyRaAM5D.IsSave)
                    {
                        GFdhc2h2L6["数据", e.RowIndex].Value = LdTyRaAM5D.GetData();
                        SaveTemp();
                        MuBan.Current.Lb_save = true;
                    }
                }
            }
        }
        private void GridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            SaveTemp();
            MuBan.Current.Lb_save = true;
            oishyt59ee.Enabled = true;

        }
        private void GridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control) //备注：这个是Ctrl + 数字 实现的快捷键
            {
                bool UpdateSaveHB = false;
                EjXydhUNHH = GFdhc2h2L6.CurrentCell.RowIndex;
                if (e.KeyCode == Keys.T)
                {
                    WwHaTuMovb();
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
                else if (EjXydhUNHH > 0 && e.KeyCode == Keys.D)
                {
                    GFdhc2h2L6.Rows[EjXydhUNHH].Selected = false;
                    GFdhc2h2L6.Rows[EjXydhUNHH - 1].Selected = true;
                    MHuyKVP77y = dgvCopySelectedRows(GFdhc2h2L6);
                    dgvInsertCopy(GFdhc2h2L6, 30);
                    GFdhc2h2L6.CurrentCell = GFdhc2h2L6[0, EjXydhUNHH];
                    MHuyKVP77y.Clear();
                    UpdateSaveHB = true;
                }
                //*********************************备注：下面是实现快速删除行的功能
                else if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus) //减号
                {
                    GFdhc2h2L6.Rows[EjXydhUNHH].Selected = true;
                    dgvDeleteSelectedRows(GFdhc2h2L6);
                    if (EjXydhUNHH == GFdhc2h2L6.RowCount - 1 && EjXydhUNHH > 0)
                        EjXydhUNHH = EjXydhUNHH - 1;
                    UpdateSaveHB = true;
                }
                //***********************************输入加号插入行
                else if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus) //加号
                {
                    GFdhc2h2L6.Rows[EjXydhUNHH].Selected = true;
                    dgvInsertSelectedRows(GFdhc2h2L6);
                    GFdhc2h2L6.CurrentCell = GFdhc2h2L6[0, EjXydhUNHH];
                    UpdateSaveHB = true;
                }
                //***********************************输入V插入图片
                else if (e.KeyCode == Keys.V || e.KeyCode == Keys.F) //V
                {
                    IDataObject ido = Clipboard.GetDataObject();
                    if (ido.GetDataPresent(DataFormats.Bitmap))
                    {
                        Bitmap i = (Bitmap)ido.GetData(DataFormats.Bitmap);
                        GFdhc2h2L6.Rows.Insert(GFdhc2h2L6.CurrentCell.RowIndex, 1);
                        int cri = GFdhc2h2L6.CurrentCell.RowIndex - 1;
                        GFdhc2h2L6.Rows[cri].Height = i.Height + 3;
                        RowProp rowPro = new RowProp();
                        rowPro.RowH = i.Height + 3;
                        rowPro.Merge = true;
                        GFdhc2h2L6["内容", cri].Value = rowPro.Write_RowProp();
                        if (e.KeyCode == Keys.V)
                            GFdhc2h2L6["数据", cri].Value = Common.BitmapToBase64(i);
                        else
                            GFdhc2h2L6["数据", cri].Value = Common.BitmapToBase64(Common.RePic(i, i.Width, i.Height));
                        UpdateSaveHB = true;
                    }
                }
                else if (e.KeyCode == Keys.Down)
                {
                    GFdhc2h2L6.FirstDisplayedScrollingRowIndex = GFdhc2h2L6.RowCount - 1;
                }
                else if (e.KeyCode == Keys.Up)
                {
                    GFdhc2h2L6.FirstDisplayedScrollingRowIndex = 0;
                }
                if (UpdateSaveHB)
                {
                    SaveTemp();
                    MuBan.Current.Lb_save = true;
                }
            }

        }
        //表格粘贴功能
        private void WwHaTuMovb()
        {
            try
            {
                IDataObject ido = Clipboard.GetDataObject();
                if (ido.GetDataPresent(DataFormats.Text)) //判断剪切板里是否为复制的表格
                {
                    string clipWordbak = (string)ido.GetData(DataFormats.UnicodeText);
                    int pasteRow = GFdhc2h2L6.CurrentCell.RowIndex;
                    int pasteCol = GFdhc2h2L6.CurrentCell.ColumnIndex;
                    string[] Mrows = clipWordbak.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < Mrows.Length; i++)
                    {
                        if (pasteRow >= GFdhc2h2L6.RowCount - 1)
                            GFdhc2h2L6.Rows.Add();
                        string[] Mcols = Mrows[i].Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
                        for (int j = 0; j < Mcols.Length; j++)
                        {
                            GFdhc2h2L6[pasteCol + j, pasteRow].Value = Mcols[j];
                        }
                        pasteRow++;
                    }
                    SaveTemp();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
