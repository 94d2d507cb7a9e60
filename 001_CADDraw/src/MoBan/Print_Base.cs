/*
 * Shows a print dialog and then a maximized print preview for a DataGridView, leaving page layout
 * and drawing to a derived class through abstract members. PrintPriview stores the grid and the
 * three header strings, then PrintSetup runs the dialog and, on OK, builds the document in
 * SetPrintDoc. SetPrintDoc fills the shared margin, bounds and hard-margin fields, then calls
 * HeadTextSplit, then ComputeTotalPage, then YeMaFanWei when a page range was chosen. When the
 * range is Selection, it swaps dgvPrint for a copy that holds only the selected rows. Only after
 * that is dgvPrinter_PrintPage attached, so the overrides read fields this class has already set.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CADDraw.MoBan
{
    /// <summary>
    /// Subclasses implement the header split, page count, page-range handling and per-page drawing,
    /// and read the public fields below.
    /// </summary>
    public abstract class Print_Base
    {
        public PrintDialog dlgPrint = new PrintDialog();
        PageSetupDialog pageSetupDialog1 = new PageSetupDialog();
        PrintDocument printDocument1 = new PrintDocument();
        PrintPreviewDialog dialog = new PrintPreviewDialog();
        public DataGridView dgvPrint;
        public List<string> list1Print;
        public List<string> list2Print;
        public List<string> list3Print;

        /// <summary>
        /// Margins and page bounds are copied from the document's default page settings, in
        /// hundredths of an inch.
        /// </summary>
        public int PLeft;
        public int PTop;//上页边距
        public int PRight;
        public int PBottom;
        public int PWidth;
        public int PHeigh;

        /// <summary>
        /// Printer hard margins converted from hundredths of an inch to millimetres (times 0.254).
        /// </summary>
        public float moveLeft;
        public float moveTop;//打印机上下页边距

        public int geshu = 1;
        public abstract void HeadTextSplit();

        public SolidBrush DrawBrush = new SolidBrush(Color.Black);
        public StringFormat StrFormat = new StringFormat();

        /// <summary>
        /// This class never writes these counters; currentPage starts at 1.
        /// </summary>
        public int totalPage;
        public int currentRow;
        public int currentPage = 1;

        /// <summary>
        /// Filled from the dialog's FromPage and ToPage when the user confirms.
        /// </summary>
        public int staPage;
        public int endPage;

        public string time = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Preview zoom changed by the mouse wheel; it starts at 1.0, matching the preview's
        /// initial zoom.
        /// </summary>
        private float _zoom = 1.0f;
        public Pen p = new Pen(Brushes.Blue, 0.5f);
        public TextBox text;

        public string B_bh = "";
        public string B_dh = "";
        public string B_lb = "";

        /// <summary>
        /// 计算打印页数函数
        /// </summary>
        public abstract void ComputeTotalPage();
        /// <summary>
        /// 页码范围函数
        /// </summary>
        public abstract void YeMaFanWei();
        /// <summary>
        /// 打印实现函数
        /// </summary>
        public abstract void dgvPrinter_PrintPage(object sende, PrintPageEventArgs e);


        /// <summary>
        /// 打印预览
        /// </summary>
        /// <param name="dgv">待打印的控件</param>
        /// <param name="arr">页眉设置：包括(报表编号;配置代号;类别)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrintPriview(DataGridView dgv, string[] arr)
        {
            dgvPrint = dgv;
            // arr needs at least three elements; with fewer this throws before PrintSetup's try
            // block.
            B_bh = arr[0];//报表编号
            B_dh = arr[1];//配置代号
            B_lb = arr[2];
            PrintSetup();

        }
        #region 打印主体函数
        /// <summary>
        /// 设置打印
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PrintSetup()
        {
            try
            {
                dlgPrint.Document = printDocument1;
                dlgPrint.AllowSomePages = true;  //允许设置打印范围
                dlgPrint.AllowSelection = true; //允许选择当前选中内容
                // On Cancel, nothing is previewed and no fields besides the grid and header
                // strings change.
                if (dlgPrint.ShowDialog() == DialogResult.OK)
                {
                    staPage = Convert.ToInt32(dlgPrint.PrinterSettings.FromPage);
                    endPage = Convert.ToInt32(dlgPrint.PrinterSettings.ToPage);

                    dialog.MouseWheel += new MouseEventHandler(dialog_MouseWheel);
                    dialog.Document = SetPrintDoc();
                    dialog.WindowState = FormWindowState.Maximized;
                    dialog.PrintPreviewControl.Zoom = 1;


                    string iconPath = System.Windows.Forms.Application.StartupPath + "\\prt.ico";
                    if (System.IO.File.Exists(iconPath))
                    {
                        dialog.Icon = new System.Drawing.Icon(iconPath);
                    }
                    dialog.ShowDialog();

                }

            }
            catch (Exception ex)
            {
                // Errors raised inside SetPrintDoc, including those from the overridden methods it
                // calls, end up in this message box.
                MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// 设置预览的大小
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void dialog_MouseWheel(object sender, MouseEventArgs e)
        {
            int v = e.Delta;
            // Zooming out needs a zoom above 0.3 and zooming in needs one below 2.0, and each
            // wheel event moves it by 0.1. For example, at 1.95 one step up gives 2.05, and after
            // that further up-scrolling is ignored.
            if ((v < 0 && _zoom > 0.3) || (v > 0 && _zoom < 2.0))
            {
                if (v < 0)
                {
                    _zoom = _zoom - 0.1f;
                }
                else
                {
                    _zoom = _zoom + 0.1f;
                }
                dialog.PrintPreviewControl.Zoom = _zoom;
            }
        }

        #endregion

        /// <summary>
        /// 设置打印文档的格式（包括　页眉页脚　横竖  字体大小 等等） 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PrintDocument SetPrintDoc()
        {
            pageSetupDialog1.Document = printDocument1; //设置dialog 和 打印文档关联 
            // The page settings are shared with the page setup dialog before the paper size,
            // orientation and margins are read.
            printDocument1.DefaultPageSettings = pageSetupDialog1.PageSettings; //共享页面属性
            printDocument1.DefaultPageSettings.PaperSize = new PaperSize("A3", 827, 1169);
            // Landscape is used only when MuBan.Current.Lb_Hxdy equals Bool.是.
            printDocument1.DefaultPageSettings.Landscape = MuBan.Current.Lb_Hxdy == Bool.是;
            //获取页边距
            PLeft = printDocument1.DefaultPageSettings.Margins.Left;
            PTop = printDocument1.DefaultPageSettings.Margins.Top;
            PRight = printDocument1.DefaultPageSettings.Margins.Right;
            PBottom = printDocument1.DefaultPageSettings.Margins.Bottom;
            PWidth = printDocument1.DefaultPageSettings.Bounds.Width;
            PHeigh = printDocument1.DefaultPageSettings.Bounds.Height;
            //获取打印机相关参数
            moveLeft = printDocument1.DefaultPageSettings.HardMarginX * 0.254f;
            moveTop = printDocument1.DefaultPageSettings.HardMarginY * 0.254f;
            HeadTextSplit();
            ComputeTotalPage();

            // HeadTextSplit and ComputeTotalPage have already run against the grid as passed in,
            // before any selection copy below.
            if (dlgPrint.PrinterSettings.PrintRange == PrintRange.SomePages)
            {
                //页码范围函数
                YeMaFanWei();
            }
            // 选择行打印
            else if (dlgPrint.PrinterSettings.PrintRange == PrintRange.Selection)
            {
                // With nothing selected, dgvPrint stays the full grid.
                if (dgvPrint.SelectedRows.Count > 0)
                {
                    DataGridView dt = CloneTable(dgvPrint);
                    List<int> rindex = new List<int>();//被选择行
                    foreach (DataGridViewRow row in dgvPrint.SelectedRows)
                    {
                        rindex.Add(row.Index);
                    }
                    //按序排列
                    rindex.Sort();
                    int j = 0;
                    for (int i = 0; i < rindex.Count; i++)
                    {
                        dt.Rows.Add();
                        // The row height is copied with the values because the printing code reads
                        // the grid it is given.
                        dt.Rows[j].Height = dgvPrint.Rows[rindex[i]].Height;
                        for (int k = 0; k < dgvPrint.ColumnCount; k++)
                        {
                            dt.Rows[j].Cells[k].Value = dgvPrint.Rows[rindex[i]].Cells[k].Value;
                        }
                        j++;
                    }
                    // Later drawing reads this copy, which has only the selected rows.
                    dgvPrint = dt;
                }
            }

            printDocument1.PrintPage += new PrintPageEventHandler(dgvPrinter_PrintPage);

            // The document name joins the configuration code and the category with a colon.
            printDocument1.DocumentName = B_dh + ":" + B_lb;
            return printDocument1;
        }


        /// <summary>
        /// 克隆打印控件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataGridView CloneTable(DataGridView dgv1)
        {
            // Creates a text-column grid with no rows, matching the source's column names, header
            // texts, widths and visibility. Sorting is turned off on every column.
            DataGridView temDgv = new DataGridView();
            //动态给临时数据表格的创建列和设置基本属性
            for (int i = 0; i < dgv1.ColumnCount; i++)
            {
                DataGridViewTextBoxColumn txtc = new DataGridViewTextBoxColumn();
                txtc.Name = dgv1.Columns[i].Name;
                txtc.HeaderText = dgv1.Columns[i].HeaderText;
                temDgv.Columns.Add(txtc);
                temDgv.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                temDgv.Columns[i].Width = dgv1.Columns[i].Width;
                temDgv.Columns[i].Visible = dgv1.Columns[i].Visible;
            }
            return temDgv;
        }


    }
}
