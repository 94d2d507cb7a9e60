/*
 * Builds legacy binary Excel (.xls) workbooks through NPOI and reads such workbooks back into
 * DataTable or DataSet objects, along with extracting embedded pictures. On the writing side,
 * CreateBook must run first because it creates the workbook and the shared cell styles, and
 * CreateSheet must run next because every row, cell, merge, print and picture method acts on the
 * sheet held in mySheet. String style keys such as "num", "San" and "Base" travel from the export
 * routines through SetCellValue into CellStyleDig, which maps each key to one of the prebuilt
 * styles. The reading side consists of static methods that open a file themselves and share no
 * state with the writer.
 */
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HorizontalAlignment = NPOI.SS.UserModel.HorizontalAlignment;
using BorderStyle = NPOI.SS.UserModel.BorderStyle;
namespace CADDraw.MoBan
{
    /// <summary>
    /// Holds one workbook, the current sheet and a fixed set of styles, so an instance writes one
    /// workbook at a time and each CreateSheet call redirects later writes to the new sheet.
    /// </summary>
    public class NPOI_Edit
    {
        //定义变量  
        public HSSFWorkbook myBook;
        /// <summary>
        /// Replaced by every CreateSheet call; null until the first call, so row and cell methods
        /// need a sheet to exist first.
        /// </summary>
        public ISheet mySheet;
        public ICell myCell;

        //定义样式
        private ICellStyle cs2;//大标题
        private ICellStyle cs;//加粗大字
        private ICellStyle csl;//细边框居中
        private ICellStyle csll;//细边框居中
        private ICellStyle cs2ll;//细边框居中 大字
        private ICellStyle cs2lle;//左对齐 无边框 大字
        private ICellStyle cs2llll;//细边框居中 不设字体
        private ICellStyle csd;//细边框居中
        private ICellStyle cslr;//细边框居中 小字
        private ICellStyle cslrr;//靠右对齐 无边框
        private ICellStyle cscc;//左对齐 无边框 自动换行
        private ICellStyle csc;//细边框居中
        private ICellStyle cscy;//左对齐 无边框

        /// <summary>
        /// The parameterless constructor creates nothing, so CreateBook has to be called before any
        /// other instance method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NPOI_Edit()
        {
        }
        //制作文件
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateBook()
        {
            // The styles below are created from this workbook, so they belong to it, and calling
            // CreateBook again discards both the old workbook and its styles.
            myBook = new HSSFWorkbook();
            // Each style is built once here and shared by every cell that CellStyleDig assigns it
            // to, rather than creating a new style per cell.
            cs2 = this.SetCellTyle("隶书", 14, true, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.None);
            cs = this.SetCellTyle("隶书", 20, true, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.None);
            cslr = this.SetCellTyle("隶书", 10, false, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.Thin);
            csd = this.SetCellTyle("隶书", 12, false, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.Thin);
            csl = this.SetCellTyle("隶书", 12, false, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.Thin);
            cs2ll = this.SetCellTyle("隶书", 14, false, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.Thin);
            csll = this.SetCellTyle("隶书", 12, false, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.Thin);
            csc = this.SetCellTyle("隶书", 12, false, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.Thin);
            cscy = this.SetCellTyle("隶书", 12, false, HorizontalAlignment.Left, VerticalAlignment.Center, false, BorderStyle.None);
            cscc = this.SetCellTyle("隶书", 12, false, HorizontalAlignment.Left, VerticalAlignment.Center, true, BorderStyle.None);
            cslrr = this.SetCellTyle("隶书", 12, false, HorizontalAlignment.Right, VerticalAlignment.Center, false, BorderStyle.None);
            cs2lle = this.SetCellTyle("隶书", 14, false, HorizontalAlignment.Left, VerticalAlignment.Center, false, BorderStyle.None);
            // An empty font name makes SetCellTyle skip the font block, so this style gets thin
            // borders but none of the alignment or wrap settings passed in.
            cs2llll = this.SetCellTyle("", 12, false, HorizontalAlignment.Center, VerticalAlignment.Center, true, BorderStyle.Thin);
        }
        //制作sheet表
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateSheet(string sheetName)
        {
            // The new sheet becomes the target for all later writes, and earlier sheets stay in
            // the workbook but can no longer be written through this class.
            mySheet = myBook.CreateSheet(sheetName);
        }
        //创建行
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IRow CreateRow(int row, int rowHeight)
        {
            IRow myRow = mySheet.CreateRow(row);
            // NPOI row height is in twentieths of a point, so a rowHeight of 30 becomes 600.
            myRow.Height = (short)(rowHeight * 20);
            return myRow;
        }
        //写入
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IRow SetCellValue(int row, int column, string value, int rowHeight, string sty)
        {
            // Creates a fresh row object at this index and puts exactly one cell in it, so this
            // overload suits single-cell lines such as titles and notes rather than filling an
            // existing row.
            IRow myRow = mySheet.CreateRow(row);
            myRow.Height = (short)(rowHeight * 20);
            ICell myCell = myRow.CreateCell(column);
            if (sty == "num")
            {
                // With "num" the text must parse as a double under the current culture, or
                // double.Parse throws; the export routines only send "num" after the numeric regex
                // has matched.
                myCell.SetCellValue(double.Parse(value));
            }
            else
            {
                myCell.SetCellValue(value);
            }
            
            // Styling happens after the value is written and uses the same key, so "num" both
            // stores a number and applies the left-aligned, borderless large-font style.
            this.CellStyleDig(myCell, sty);
            return myRow;
        }
        //在第几行创建一个列表 将数据写入到sheet中
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetCellValue(IRow myRow, int column, string value, string sty)
        {
            ICell myCell = myRow.CreateCell(column);
            // An empty string leaves the cell without a value but still styled, which keeps
            // borders drawn on empty grid cells.
            if (value != "")
            {
                if (sty == "num")
                {
                    myCell.SetCellValue(double.Parse(value));
                }
                else
                {
                    myCell.SetCellValue(value);
                }
            }
            
            this.CellStyleDig(myCell, sty);
        }
        //更新第几行的某一列的数据
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetCellValue(int row, int column, string value, string sty)
        {
            // Expects both the row and the cell to exist already; GetRow and GetCell return null
            // for missing ones, so this is only for updating cells created earlier.
            ICell myCell = mySheet.GetRow(row).GetCell(column);
            if (value != "")
            {
                if (sty == "num")
                {
                    myCell.SetCellValue(double.Parse(value));
                }
                else
                {
                    myCell.SetCellValue(value);
                }
            }
            
            this.CellStyleDig(myCell, sty);
        }
        //往行中插入一个表格
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateCell(IRow myRow, int column)
        {
            ICell myCell = myRow.CreateCell(column);
            // "gat" maps to the style with thin borders but no font or alignment, giving a
            // bordered cell with no content.
            this.CellStyleDig(myCell, "gat");
        }
        //单元格格式实现
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CellStyleDig(ICell myCell, string sty)
        {
            // Key to style mapping: "Title" small bordered, "white" or empty bordered normal,
            // "San" and "LiRed" bordered normal, "Li" bordered large, "gat" bordered without font,
            // "string" left borderless, "Spic" left wrapped, "num" left large, "SW" right aligned,
            // "Base" bold heading, "Big" bold largest. Any other key leaves the cell's style as it
            // was.
            if (sty == "Title")
            {
                myCell.CellStyle = cslr;
            }
            else if (sty == "white" || sty == "")
            {
                myCell.CellStyle = csd;
            }
            else if (sty == "San")
            {
                myCell.CellStyle = csl;
            }
            else if (sty == "Li")
            {
                myCell.CellStyle = cs2ll;
            }
            else if (sty == "LiRed")
            {
                myCell.CellStyle = csll;
            }
            else if (sty == "gat")
            {
                myCell.CellStyle = cs2llll;
            }
            else if (sty == "string")
            {
                myCell.CellStyle = cscy;
            }
            else if (sty == "Spic")
            {
                myCell.CellStyle = cscc;
            }
            else if (sty == "num")
            {
                myCell.CellStyle = cs2lle;
            }
            else if (sty == "SW")
            {
                myCell.CellStyle = cslrr;
            }
            else if (sty == "string")
            {
                myCell.CellStyle = csc;
            }
            else if (sty == "Base")
            {
                myCell.CellStyle = cs2;
            }
            else if (sty == "Big")
            {
                myCell.CellStyle = cs;
            }
        }
        //合并单元格
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void MergedCells(int sRow, int eRow, int sCol, int eCol)
        {
            // Rows and columns are zero-based and inclusive, so (0, 0, 0, 2) joins the first three
            // cells of the first row.
            mySheet.AddMergedRegion(new CellRangeAddress(sRow, eRow, sCol, eCol));
        }
        //保存
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Save(string fileName)
        {
            // Takes everything before the last backslash as the folder, so the path must contain a
            // backslash; for "D:\\out\\a.xls" the folder is "D:\\out", created if absent.
            string fp = fileName.Substring(0, fileName.LastIndexOf('\\'));
            if (!Directory.Exists(fp))
            {
                Directory.CreateDirectory(fp);
            }
            // FileMode.Create overwrites an existing file of the same name.
            FileStream file = new FileStream(fileName, FileMode.Create);
            myBook.Write(file);
            file.Close();
        }
        //单元格样式
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ICellStyle SetCellTyle(string fontN, short fontZ, bool Bold, HorizontalAlignment Hali, VerticalAlignment Vali, bool WrapText, BorderStyle LineStyle)
        {
            // Each call adds a new style to the workbook, so this is meant for setup such as
            // CreateBook rather than per-cell use.
            ICellStyle myCs = myBook.CreateCellStyle();
            // BorderStyle.None means no borders are set at all, leaving the style's defaults in
            // place.
            if (LineStyle != BorderStyle.None)
            {
                myCs.BorderBottom = LineStyle;
                myCs.BorderLeft = LineStyle;
                myCs.BorderRight = LineStyle;
                myCs.BorderTop = LineStyle;
            }
            // Alignment, wrapping and indent are set only inside this block, so a call with an
            // empty font name gets borders only.
            if (fontN != "")
            {
                IFont font = myBook.CreateFont();
                font.FontHeightInPoints = fontZ;
                font.FontName = fontN;
                font.IsBold = Bold;

                myCs.Alignment = Hali;
                myCs.VerticalAlignment = Vali;
                myCs.WrapText = WrapText;
                // Explicitly sets the indent to zero so the text sits flush with the chosen
                // alignment.
                myCs.Indention = 0;

                myCs.SetFont(font);

            }
            return myCs;
        }
        //获取或 构建文档基本信息
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetFileBase(HSSFWorkbook book)
        {//公司名称
            // Writes the document properties onto the workbook passed in, which need not be
            // myBook; they are kept only if this runs before that workbook is written out.
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            dsi.Company = "CADDraw";
            book.DocumentSummaryInformation = dsi;

            //应用程序包
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            si.Author = "示例单位";//作者
            si.ApplicationName = "CADDraw";//创建包的应用程序名程序    
            si.LastAuthor = "示例单位";//最后作者
            si.Comments = "示例单位";//备注    
            si.Title = "示例单位";//标题
            si.Subject = "示例单位";//主题    
            // Stamps the creation time at the moment this method runs, not when the file is saved.
            si.CreateDateTime = System.DateTime.Now;//创建日期    
            book.SummaryInformation = si;
        }
        //打印设置
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrintSetup()
        {
            // Uses -1 for all range bounds, so the repeating-rows check in the full overload is
            // skipped; landscape is off and the footers are empty, with the default margins
            // supplied by the next overload.
            PrintSetup(-1, -1, -1, -1, PaperSize.A4_TRANSVERSE_PAPERSIZE, false, "", "", "");
        }
        //打印设置
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrintSetup(PaperSize paperSize, bool landscape, double T, double B, double L, double R, double H, double F)
        {
            // Passes -1 for the range bounds, so no rows repeat, while the caller controls paper,
            // orientation and all six margins.
            PrintSetup(-1, -1, -1, -1, paperSize, landscape, T, B, L, R, H, F, "", "", "");
        }
        //打印设置
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrintSetup(int Srow, int Erow, int Scol, int Ecol, PaperSize paperSize, bool landscape, string Ls, string Cs, string Rs)
        {
            // Supplies the default margins of 0.5 top, 0.4 bottom, 0.3 left and right, 0.5 header
            // and 0.3 footer.
            PrintSetup(Srow, Erow, Scol, Ecol, paperSize, landscape, 0.5, 0.4, 0.3, 0.3, 0.5, 0.3, Ls, Cs, Rs);

        }
        //打印设置
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrintSetup(int Srow, int Erow, int Scol, int Ecol, PaperSize paperSize, bool landscape, double T, double B, double L, double R, double H, double F, string Ls, string Cs, string Rs)
        {

            // Hides gridlines in the on-screen view of the sheet; the cell borders from the styles
            // remain.
            mySheet.DisplayGridlines = false;
            // The default -1 values give -2 and skip this block; for example Srow 2 and Scol 0
            // give 2, so the rows from Srow to Erow repeat at the top of each printed page.
            if (Srow + Scol > -2)
            {
                mySheet.RepeatingRows = new CellRangeAddress(Srow, Erow, Scol, Ecol);
            }

            // The PaperSize enum value is cast through int to the short code that NPOI stores.
            mySheet.PrintSetup.PaperSize = (short)(int)paperSize;
            mySheet.PrintSetup.Landscape = landscape;//true就是横向，False就是纵向
            //打印设定
            mySheet.PrintSetup.NoColor = true;//是否打印成黑白
            mySheet.PrintSetup.FitWidth = 100;//宽度
            mySheet.PrintSetup.FitHeight = 100;//高度
            mySheet.FitToPage = false;//页面缩放是否调整为页宽页高
            // Excel stores these margins in inches, so 0.5 is half an inch.
            mySheet.SetMargin(MarginType.TopMargin, T);//上边距
            mySheet.SetMargin(MarginType.BottomMargin, B);//下边距
            mySheet.SetMargin(MarginType.LeftMargin, L);//左边距
            mySheet.SetMargin(MarginType.RightMargin, R);//右边距
            mySheet.SetMargin(MarginType.HeaderMargin, H);//页眉距
            mySheet.SetMargin(MarginType.FooterMargin, F);//页脚距

            //页脚设置
            mySheet.Footer.Left = Ls;
            // Footer strings go through unchanged, so an empty string leaves that part of the
            // footer blank.
            mySheet.Footer.Center = Cs;
            mySheet.Footer.Right = Rs;
        }
        //输出表格
        //DataGridView dgv 表格 ; string biaoti 标题 ;string beizhu 备注 ;
        //string ziti 字体 ;dgv.Columns[h].Visible 隐藏的列不输出; dgv.Rows[i].Visible 隐藏的行不输出
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DataGridViewToExcel(DataGridView dgv, string biaoti, string beizhu, string ziti)
        {
            // Counts only visible columns, so the title merge and the note position follow what
            // the grid shows; with 5 columns of which 2 are hidden, Scc is 3.
            int Scc = 0;//总列数
            for (int h = 0; h < dgv.ColumnCount; h++)
            {
                if (dgv.Columns[h].Visible)
                {
                    Scc = Scc + 1;
                }
            }
            // The title goes in the first cell of row 0, and the next line merges it across all
            // exported columns.
            this.SetCellValue(0, 0, biaoti, 30, "大标题");
            this.MergedCells(0, 0, 0, Scc - 1);
            // Places the hint text with today's date in the last exported column of row 1; with
            // Scc 3 that is column index 2.
            this.SetCellValue(1, Scc - 1, "按 Ctrl 选项键 可以选中多个表格 Shift 选中某行 " + DateTime.Now.ToString("yyyy/MM/dd"), 20, "Title");

            //添加第一列表头
            int it = 0;//列
            // The header row height comes from the grid's header height and passes through
            // CreateRow's twentieths-of-a-point conversion.
            IRow myRow = this.CreateRow(2, dgv.ColumnHeadersHeight);
            for (int h = 0; h < dgv.ColumnCount; h++)
            {
                if (dgv.Columns[h].Visible)
                {
                    // ziti is used as a CellStyleDig key for the header cells, not as a font name.
                    SetCellValue(myRow, it, dgv.Columns[h].HeaderText, ziti);
                    // Grid pixel widths are scaled by 35 into NPOI's 1/256-character units, so a
                    // 100-pixel column becomes 3500.
                    mySheet.SetColumnWidth(it, dgv.Columns[h].Width * 35);
                    it++;
                }
            }
            //添加数据行
            int ir = 0;//行
            // Stops one short of RowCount, so the grid's last row is never exported.
            for (int i = 0; i < dgv.RowCount - 1; i++)
            {
                if (dgv.Rows[i].Visible)
                {
                    // ir counts only exported rows, so hidden grid rows leave no gaps and data
                    // starts at sheet row 3 under the header.
                    IRow RowValue = this.CreateRow(ir + 3, dgv.Rows[i].Height);
                    it = 0;
                    //添加数据行的每一列数据
                    for (int j = 0; j < dgv.ColumnCount; j++)
                    {
                        if (dgv.Columns[j].Visible)
                        {
                            // Concatenating with "" turns a null cell value into an empty string,
                            // so the regex never sees null.
                            string ss = dgv[j, i].Value + "";
                            // The pattern allows surrounding spaces, an optional sign and an
                            // optional decimal part: " -12.5 " and "7" match, while "1e3", ".5"
                            // and "1,000" do not and are written as text.
                            if (Regex.IsMatch(ss, @"^ *(\+|\-)?\d+(\.\d+)? *$"))
                            {
                                // "it" advances only for visible columns, so the cells sit in the
                                // same positions as the header cells above them.
                                SetCellValue(RowValue, it, ss, "num");
                            }
                            else
                            {
                                SetCellValue(RowValue, it, ss, "San");
                            }
                            it++;
                        }
                    }
                    ir++;
                }
            }
            //添加结尾部分
            this.SetCellValue(ir + 3, 0, beizhu, 20, "Base");
        }
        //输出表格
        //DataTable dt 表格 ; string[] H_text 表头 ; int[] coiWidth 列宽
        //int rowHeight 行高;string strTitle 标题 ;string beizhu 备注 ; string ziti 字体
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DataTableToExcel(DataTable dt, string[] H_text, int[] coiWidth, int rowHeight, string biaoti, string beizhu, string ziti)
        {
            int Scc;//总列数
            // Takes its column count from the table, so H_text and coiWidth must each hold at
            // least that many entries or indexing throws.
            Scc = dt.Columns.Count;
            this.SetCellValue(0, 0, biaoti, 30, "大标题");
            this.MergedCells(0, 0, 0, Scc - 1);
            // As in the grid export, the dated hint goes in the last column of row 1.
            this.SetCellValue(1, Scc - 1, "按 Ctrl 选项键 可以选中多个表格 Shift 选中某行 " + DateTime.Now.ToString("yyyy/MM/dd"), 20, "Title");
            //添加第一列表头
            IRow myRow = this.CreateRow(2, rowHeight);
            for (int h = 0; h < Scc; h++)
            {
                SetCellValue(myRow, h, H_text[h], ziti);
                // Widths are scaled by 35, the same as in the grid export, so 80 becomes 2800.
                mySheet.SetColumnWidth(h, coiWidth[h] * 35);
            }
            //添加数据行
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Every table row is exported with the same rowHeight, starting at sheet row 3.
                IRow RowValue = this.CreateRow(i + 3, rowHeight);
                //添加数据行的每一列数据
                for (int j = 0; j < Scc; j++)
                {
                    string ss = dt.Rows[i][j] + "";
                    // Same numeric test as the grid export, so values that match become numbers
                    // styled with "num", and the rest become text styled with "San".
                    if (Regex.IsMatch(ss, @"^ *(\+|\-)?\d+(\.\d+)? *$"))
                    {
                        SetCellValue(RowValue, j, ss, "num");
                    }
                    else
                    {
                        SetCellValue(RowValue, j, ss, "San");
                    }
                }
            }
            //添加结尾部分
            this.SetCellValue(dt.Rows.Count + 3, 0, beizhu, 20, "Base");
        }

        //获取表格数据
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataTable ExcelToDataTable(string filePath)
        {
            // Columns are named by letter from 'A' upward by adding the column index to the
            // character code, so index 2 gives "C".
            DataTable dt = new DataTable();
            // Opens the file read-only and parses it as .xls, and only the first sheet is read.
            using (FileStream f = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                HSSFWorkbook workbook = new HSSFWorkbook(f);
                ISheet sheet = workbook.GetSheetAt(0);
                System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
                // num only marks whether the first physical row has been handled, since empty rows
                // are not returned by the enumerator.
                int num = 0;//0表示第一行
                while (rows.MoveNext())
                {
                    HSSFRow row = (HSSFRow)rows.Current;
                    if (num == 0)
                    {
                        for (int j = 0; j < row.LastCellNum; j++)
                        {
                            // The first row that holds data sets the initial columns from its
                            // LastCellNum, which is one past its last cell index.
                            dt.Columns.Add(Convert.ToChar(((int)'A') + j).ToString());
                        }
                        num++;
                    }
                    // A later row that is longer than all earlier ones adds the extra letter
                    // columns, so the table grows to the widest row seen so far.
                    for (int j = dt.Columns.Count; j < row.LastCellNum; j++)
                    {
                        dt.Columns.Add(Convert.ToChar(((int)'A') + j).ToString());
                    }
                    DataRow dr = dt.NewRow();
                    // Cells are placed at their sheet column index, so a gap in the row becomes a
                    // null or empty entry rather than shifting values left.
                    for (int j = 0; j < row.LastCellNum; j++)
                    {
                        ICell cell = row.GetCell(j);
                        if (cell == null)
                        {
                            dr[j] = null;
                        }
                        else
                        {
                            switch (cell.CellType)
                            {
                                case NPOI.SS.UserModel.CellType.Numeric:
                                    // Numeric cells are stored as text through cell.ToString(),
                                    // not as doubles.
                                    dr[j] = cell.ToString();
                                    break;
                                case NPOI.SS.UserModel.CellType.String:
                                    dr[j] = cell.StringCellValue;
                                    break;
                                case NPOI.SS.UserModel.CellType.Formula:
                                    try
                                    {
                                        // A formula that produces a string makes NumericCellValue
                                        // throw, and the catch then reads the cached string result
                                        // instead.
                                        dr[j] = cell.NumericCellValue;
                                    }
                                    catch
                                    {
                                        dr[j] = cell.StringCellValue;
                                    }
                                    break;
                                case NPOI.SS.UserModel.CellType.Blank:
                                    dr[j] = "";
                                    break;
                                case NPOI.SS.UserModel.CellType.Boolean:
                                    dr[j] = cell.BooleanCellValue;
                                    break;
                                case NPOI.SS.UserModel.CellType.Error:
                                    // Stores the raw error code byte rather than display text.
                                    dr[j] = cell.ErrorCellValue;
                                    break;
                                default:
                                    dr[j] = "" + cell.CellFormula;
                                    break;
                            }
                        }
                    }
                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }
        //读取excel转换dataset并根据后缀名判断类型是否是excel类型
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataSet ExcelToDataSet(string filePath, out string strMsg)
        {
            strMsg = "";
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // The extension is lower-cased, so ".XLS" is accepted; any extension other than ".xls"
            // skips reading and returns an empty DataSet.
            string fileExt = Path.GetExtension(filePath).ToLower();
            try
            {
                ISheet sheet = null;
                int sheetCount = 0;
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    if (fileExt == ".xls")
                    {
                        HSSFWorkbook wk = new HSSFWorkbook(fs);
                        sheetCount = wk.NumberOfSheets;
                        for (int i = 0; i < sheetCount; i++)
                        {
                            string shiName = wk.GetSheetName(i);
                            // Looks each sheet up by name, and the trimmed name becomes the
                            // DataTable name, so sheets can be found in the DataSet by name.
                            sheet = wk.GetSheet(shiName);
                            if (sheet != null)
                            {
                                // strMsg is overwritten by each sheet, so after the loop it holds
                                // only the message from the last sheet processed.
                                dt = SheetToDataTable(sheet, out strMsg); //把每行内容读到DataRow[]
                                if (dt != null)
                                {
                                    dt.TableName = shiName.Trim();
                                    ds.Tables.Add(dt);
                                }
                                else
                                {
                                    // A sheet that cannot be converted is reported in a message
                                    // box and left out, and reading goes on with the next sheet.
                                    MessageBox.Show("数据处理失败," + strMsg);
                                }
                            }
                        }

                    }
                }
                return ds;
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing or locked file or one that is not a valid .xls,
                // returns null with the exception text in strMsg.
                strMsg = ex.Message;
                return null;
            }
        }
        //读取excel转换dataset 的实现
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DataTable SheetToDataTable(ISheet sheet, out string strMsg)
        {
            strMsg = "";
            DataTable dt = new DataTable();
            string sheetName = sheet.SheetName;
            int j;//列
            int i = 0;//行

            // Scanning starts at index 0; j is reused as a row index in the loops below despite
            // its column comment.
            int StartColumn = i;
            // LastRowNum is the zero-based index of the last row, so the loops below run up to and
            // including it.
            int l = sheet.LastRowNum;//获取表的总行数
            //获取首行 获取最大列
            int maxCell = 0;

            IRow Row = sheet.GetRow(0);
            j = StartColumn;
            IRow row;
            // Picks the row with the largest LastCellNum so the table is wide enough for every
            // row; for rows of length 3, 5 and 4, maxCell becomes 5 and Row is the second one.
            for (; j <= l; j++)
            {
                row = sheet.GetRow(j);

                if (row != null && maxCell < row.LastCellNum)
                {
                    maxCell = row.LastCellNum;
                    Row = row;
                }
            }
            //列名赋值
            try
            {
                // If the sheet has no rows, Row is null here and the exception is caught,
                // returning null with the message naming the sheet.
                for (j = 0; j < Row.LastCellNum; j++)
                {
                    dt.Columns.Add(Convert.ToChar(((int)'A') + j).ToString());
                }
            }
            catch
            {
                strMsg = "请检查" + sheetName + "中第一行是否存在空列";

                return null;
            }


            //赋值
            j = StartColumn;
            // Every index up to LastRowNum produces a DataRow, including missing rows, so table
            // row numbers match sheet row numbers.
            for (; j <= l; j++)
            {
                IRow Row_HV = sheet.GetRow(j);
                DataRow dr = dt.NewRow();
                if (Row_HV != null)
                {

                    // Starts at the row's first used cell and writes to index k, keeping each
                    // value in the same column as on the sheet.
                    for (int k = Row_HV.FirstCellNum; k < Row_HV.LastCellNum; k++)
                    {
                        if (Row_HV.GetCell(k) != null)
                        {
                            ICell cell = Row_HV.GetCell(k);
                            switch (cell.CellType)
                            {
                                case NPOI.SS.UserModel.CellType.Numeric:
                                    //判断得到单元格日期样式格式id
                                    switch (cell.CellStyle.DataFormat)
                                    {
                                        case 14:
                                        case 31:
                                        case 57:
                                        case 58:
                                            dr[k] = cell.DateCellValue;//数据类型：时间
                                            break;
                                        default:
                                            dr[k] = cell.NumericCellValue;//数据类型：数字
                                            break;
                                    }
                                    // For these format ids the stored value is replaced with
                                    // whole-number text through the "#" format, so 123.0 becomes
                                    // "123" and 0 becomes an empty string.
                                    if (cell.CellStyle.DataFormat == 177 || cell.CellStyle.DataFormat == 178 || cell.CellStyle.DataFormat == 188)
                                    {
                                        dr[k] = cell.NumericCellValue.ToString("#");
                                    }
                                    break;
                                case NPOI.SS.UserModel.CellType.String:
                                    dr[k] = cell.StringCellValue;
                                    break;
                                case NPOI.SS.UserModel.CellType.Formula:
                                    try
                                    {
                                        // Formula results are tried first as numbers, with the
                                        // same whole-number formatting for the same format ids.
                                        dr[k] = cell.NumericCellValue;//获取单元格的数值
                                        if (cell.CellStyle.DataFormat == 177 || cell.CellStyle.DataFormat == 178 || cell.CellStyle.DataFormat == 188)
                                        {
                                            dr[k] = cell.NumericCellValue.ToString("#");
                                        }
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            // When neither a number nor a string can be read, the
                                            // entry keeps its default value.
                                            dr[k] = cell.StringCellValue;
                                        }
                                        catch
                                        {

                                        }

                                    }
                                    break;
                                case NPOI.SS.UserModel.CellType.Blank:
                                    dr[k] = "";
                                    break;
                                default:
                                    dr[k] = cell.StringCellValue;
                                    break;
                            }


                        }
                    }
                }
                // The row is added even when Row_HV was null, which keeps the alignment described
                // above.
                dt.Rows.Add(dr);
            }

            return dt;
        }
        //在单元格范围内插入图片(偏移dx1,dy1,dx2,dy2;列行col1,row1到col2,row2)
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool AddPieChart(System.Drawing.Bitmap bitmap, int dx1, int dy1, int dx2, int dy2, int col1, int row1, int col2, int row2)
        {
            try
            {
                // The bitmap is encoded as PNG in memory and added to the workbook's picture
                // store, and the returned index links the anchor to that picture.
                using (MemoryStream ms = new MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    int index = myBook.AddPicture(ms.ToArray(), PictureType.PNG);
                    // Reuses the sheet's existing drawing layer when there is one, so several
                    // pictures can go on the same sheet.
                    IDrawing patriarch = mySheet.DrawingPatriarch ?? mySheet.CreateDrawingPatriarch();
                    // The anchor spans from cell (col1, row1) to (col2, row2), with dx and dy as
                    // offsets inside the corner cells in HSSF's fractional cell units.
                    patriarch.CreatePicture(new HSSFClientAnchor(dx1, dy1, dx2, dy2, col1, row1, col2, row2), index);
                }
                return true;
            }
            catch
            {
                // Any failure, such as no sheet yet or an image that cannot be saved, is reported
                // only as false.
                return false;
            }
        }
        //提取表格中的图片保存到指定目录
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ExcelToImage(string filepath, string savepath, ref List<string> listPath)
        {
            try
            {
                using (System.IO.FileStream fs = System.IO.File.OpenRead(filepath))
                {

                    // Opens the file read-only and collects every picture stored in the workbook,
                    // whatever sheet it sits on.
                    System.Collections.IList pictures = (new HSSFWorkbook(fs)).GetAllPictures();
                    int count = 0;
                    //遍历列表
                    foreach (HSSFPictureData picture in pictures)
                    {
                        //提取文件后缀名
                        string ext = picture.SuggestFileExtension();
                        string savePath = string.Empty;
                        // Only JPEG and PNG pictures are written out; other kinds are skipped and
                        // do not advance count.
                        if (ext.Equals("jpg"))
                        {
                            System.Drawing.Image img = System.Drawing.Image.FromStream(new System.IO.MemoryStream(picture.Data));

                            // count is shared by both branches, so files are numbered in
                            // extraction order, for example example-0.jpg followed by
                            // example-1.png.
                            savePath = Path.Combine(savepath, string.Format("example-{0}.jpg", count++));
                            img.Save(savePath);
                        }
                        else if (ext.Equals("png"))
                        {
                            System.Drawing.Image img = System.Drawing.Image.FromStream(new System.IO.MemoryStream(picture.Data));
                            savePath = Path.Combine(savepath, string.Format("example-{0}.png", count++));
                            img.Save(savePath);
                        }
                        if (!string.IsNullOrEmpty(savePath))
                        {
                            // Paths are appended to the caller's list without clearing it, so
                            // entries from earlier calls stay in it.
                            listPath.Add(savePath);
                        }
                    }
                }

                return true;
            }
            catch
            {
                // An exception ends extraction with false, but files already saved stay on disk
                // and their paths stay in listPath.
                return false;
            }

        }


    }
}
