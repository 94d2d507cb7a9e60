/*
 * Lays out and prints a DataGridView as a paginated table with a title header, a column title bar,
 * data rows, merged rows (text or Base64 images) and a footer. HeadTextSplit sets the margins,
 * visible columns, column widths and fonts, and drops hidden rows. ComputeTotalPage and YeMaFanWei
 * use the same row-height formula to count pages and to cut the grid down to the requested page
 * range. dgvPrinter_PrintPage is called once per page and draws from currentRow until the page
 * bottom is reached. PTop is advanced while a page is drawn and restored from yyyWidth each time,
 * and ResetPage restores margins and counters after the last page.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Drawing;


namespace CADDraw.MoBan
{
   public class Print_MBtbable : Print_Base
    {
        #region 统一变量
        SolidBrush grayColorBrush = new SolidBrush(Color.FromArgb(150, 150, 150));
        #endregion

        #region 头部文本分割（优化） 
        /// <summary>
        /// Names of the visible columns in column-index order; colsFonts is parallel to it, and
        /// HCellsW is offset by one because slot 0 holds the left margin.
        /// </summary>
        List<string> col = null;
        /// <summary>
        /// Summing HCellsW from index 0 up to i gives the x of column i; e.g. PLeft 40 and widths
        /// 100, 80 put the columns at 40 and 140 and the right edge at 220.
        /// </summary>
        int[] HCellsW = null;
        int hc = 0;
        /// <summary>
        /// totalWidth is the x of the table's right border, and yyyWidth keeps the top margin so
        /// that PTop can be restored on every page.
        /// </summary>
        int totalWidth = 0; int yyyWidth;
        Font[] colsFonts = null;
        /// <summary>
        /// Row properties parsed from the "内容" cell of the row being measured or drawn; this field
        /// is overwritten for every row.
        /// </summary>
        CaiLiaoBiaoForm.RowProp prop;
        /// <summary>
        /// 解析DGV1中的数据并重新设置宽度等值
        /// </summary>
        public override void HeadTextSplit()
        {
            //图纸的上边距
            PTop = Common.ceiling(MuBan.Current.Lb_ymsbj * 3.98);
            //图纸的底边距
            PBottom = Common.ceiling(MuBan.Current.Lb_ymxbj * 3.98);
            // Template margins are multiplied by 3.98 and passed through Common.ceiling; e.g. a
            // margin of 10 gives 39.8 before rounding.
            PLeft= Common.ceiling(MuBan.Current.Lb_ymzbj * 3.98);

            // printHeard moves PTop down by 85, so the untouched top margin must be saved here for
            // later pages.
            yyyWidth = PTop;
 
            #region 字体格式
            // Cell text is centered both ways in its rectangle and cut off with an ellipsis when
            // it overflows.
            StrFormat.Alignment = StringAlignment.Center;
            StrFormat.LineAlignment = StringAlignment.Center;
            StrFormat.Trimming = StringTrimming.EllipsisCharacter;
            #endregion

            // An empty time string also selects the wider footer offsets (250 or 200) used when
            // the page number is drawn.
            if (MuBan.Current.Lb_Dysj == Bool.否)
            {
                time = "";
            }
            #region  可见列
            col = new List<string>();
            for (int i = 0; i < dgvPrint.ColumnCount; i++)
            {
                if (dgvPrint.Columns[i].Visible == true)
                {
                    col.Add(dgvPrint.Columns[i].Name);
                }
            }
            #endregion

            
            // The array has one slot more than there are columns because index 0 stores the left
            // offset.
            this.HCellsW = new int[col.Count + 1];

            this.colsFonts = new Font[col.Count];

            for (int i = 0; i < col.Count; i++)
            {
                // Screen widths are divided by jsbsf to get print widths; e.g. 150 with jsbsf 1.5
                // gives 100.
                HCellsW[i + 1] = Common.ceiling((dgvPrint.Columns[col[i]].Width) / CaiLiaoBiaoForm.jsbsf);
                this.colsFonts[i] = dgvPrint.Columns[col[i]].InheritedStyle.Font;

                this.hc += this.HCellsW[i + 1];
            }
            // Horizontal centering; e.g. PWidth 827 and column total 700 give PLeft 63.
            if (MuBan.Current.Lb_Spjz == Bool.是 )
            {
                PLeft = (this.PWidth - this.hc) / 2;
            }

            this.totalWidth = this.hc + PLeft;

            // With slot 0 equal to PLeft, the running sum in dgvPrinter_PrintPage starts the first
            // column at the left margin.
            this.HCellsW[0] = PLeft;

            // This scan and the copy below stop before the grid's final row, so that row is
            // neither checked nor copied.
            bool me=false;
            //是否需要删除不可见的行
            for (int i = 0; i < this.dgvPrint.RowCount - 1; i++)
            {
                if (dgvPrint.Rows[i].Visible == false)
                {
                    me = true;
                    break;
                }
            }
            // When only the selection is printed, the grid is kept unchanged even if it has hidden
            // rows.
            if (me && this.dlgPrint.PrinterSettings.PrintRange != System.Drawing.Printing.PrintRange.Selection)
            {
                // Hidden rows are dropped by copying each visible row's height and cell values, in
                // order, into the grid from CloneTable, which then replaces dgvPrint. Row styles
                // are not copied here.
                DataGridView meDGv = this.CloneTable(this.dgvPrint);

                int meIndex = 0;
                for (int i = 0; i < this.dgvPrint.RowCount - 1; i++)
                {
                    if (dgvPrint.Rows[i].Visible == true)
                    {
                        meDGv.Rows.Add();
                        meDGv.Rows[meIndex].Height = dgvPrint.Rows[i].Height;
                        for (int k = 0; k < this.dgvPrint.ColumnCount; k++)
                        {
                            meDGv.Rows[meIndex].Cells[k].Value = dgvPrint.Rows[i].Cells[k].Value;
                        }
                        meIndex++;
                    }
                }
                this.dgvPrint = meDGv;
            }
        }

        #endregion

        #region 计算打印总页数
        /// <summary>
        /// 计算打印总页数
        /// </summary>
        public override void ComputeTotalPage()
        {
          
           
            // Page count is found by placing rows the same way dgvPrinter_PrintPage does: 129 = 85
            // for the title header plus 44 for the column title bar, and 44 alone on pages without
            // the header.
            int pageNum = 0;
             for (int i = 0; i < this.dgvPrint.RowCount - 1; )
            {
                int pageHeight;
                if (pageNum == 0||MuBan.Current.Lb_Myybt==Bool.是)
                {
                    pageHeight = PTop + 129;
                }
                else
                {
                    pageHeight = PTop + 44;
                }

                // Rows taller than 910 are clamped in the grid itself, so the lower height is also
                // used when the row is drawn.
                if (dgvPrint.Rows[i].Height > 910)
                {
                    this.dgvPrint.Rows[i].Height = 910;
                }
                int start = i;
                // A row takes ceiling(Height / jsbsf * 1.15); e.g. height 40 with jsbsf 1 gives
                // 46. Rows are added while they fit above PHeigh - PBottom.
                while (pageHeight + Common.ceiling(this.dgvPrint.Rows[i].Height / CaiLiaoBiaoForm.jsbsf * 1.15) <= PHeigh - PBottom && i < this.dgvPrint.RowCount - 1)
                {
                    pageHeight += Common.ceiling(this.dgvPrint.Rows[i].Height / CaiLiaoBiaoForm.jsbsf * 1.15);
                    i++;
                }
                // If even the first row does not fit, it is skipped and counted as its own page,
                // so the loop always moves forward.
                if (i == start)
                {
                    i++;
                }
                pageNum++;
            }
            this.totalPage = pageNum;
           
        }
        #endregion

        /// <summary>
        /// 计算单元格底部的高度
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private int TablesHeight(DataGridView dgv, int index)
        {
            //这是电脑上的点，不是打印出来的点
             double h = (dgv.Rows[index].Height) * 1.15;
            // bl stays true unless the height was taken from an image, and only then is the result
            // scaled below.
            bool bl = true;
            // Only rows taller than 89 after the 1.15 factor are checked for a merged image row.
            if (h > 89)
            {
                if ((dgvPrint["内容", index].Value == null ? "" : dgvPrint["内容", index].Value.ToString()).Length > 10)
                {
                    this.prop = new CaiLiaoBiaoForm.RowProp((dgvPrint["内容", index].Value == null ? "" : dgvPrint["内容", index].Value.ToString()));
                }
                else
                {
                    this.prop = null;
                }

                if (this.prop != null && this.prop.Merge == true)
                {
                    // Merged data longer than 200 characters is treated as a Base64 image, and the
                    // row height becomes the bitmap height plus 3.
                    if ((dgvPrint["数据", index].Value == null ? "" : dgvPrint["数据", index].Value.ToString()).Length > 200)
                    {
                        h = Common.Base64ToBitmap(dgv["数据", index].Value == null ? "" : dgv["数据", index].Value.ToString()).Height + 3; ;
                        bl = false;
                    }
                }
            }



            //是不是按缩放的情况下计算
            if (CaiLiaoBiaoForm.jsbsf > 1 && bl)
            {
                // The 1.15 factor is applied a second time here; e.g. height 100 with jsbsf 2
                // gives 115, then 66.125 before Common.ceiling.
                h = (h / CaiLiaoBiaoForm.jsbsf * 1.15) ;
            }
           
            return Common.ceiling(h);
        }

        /// <summary>
        /// 计算页码范围
        /// </summary>
        public override void YeMaFanWei()
        {
          
            // Maps each page number, starting at 1, to the index of the last row on that page.
            Hashtable pageRow = new Hashtable();
            int pageHeight=0;
            int pageNum=0;
         
            for (int i = 0; i < dgvPrint.RowCount - 1; i++)
            {
                if (i == 0 || MuBan.Current.Lb_Myybt == Bool.是)
                {
                    // The first page, or every page when each page repeats the header, reserves
                    // 132 for the header and title bar.
                    pageHeight = PTop + 132;
                }
                else
                {
                    pageHeight = PTop + 44;                 
                }
                
                int start = i;
                // Rows are added until the running height goes past the limit, so the last row
                // added is the one that overflowed.
                while (pageHeight <= PHeigh - PBottom && i < dgvPrint.RowCount)
                {
                    pageHeight += Common.ceiling(this.dgvPrint.Rows[i].Height / CaiLiaoBiaoForm.jsbsf*1.15);
                    i++;
                }
                // i - 2 is the last row that fitted, and the for loop's increment starts the next
                // page at the overflowing row. E.g. with limit 1000, start 200 and rows of 300,
                // the loop stops at i = 3, so the page holds rows 0 and 1.
                i = Math.Max(i - 2, start);
                pageNum++;
               pageRow.Add(pageNum, i);
            }
            #region 按页码打印
            // Page range clamping: a start page of 0 becomes 1, a start after the end is pulled
            // back to the end, and the end is capped at the page count.
            if (staPage == 0)
            {
                staPage = 1;
            }
            if (staPage > endPage)
            {
                staPage = endPage;
            }

            if (endPage > pageRow.Count)
            {
                endPage = pageRow.Count;
            }
            #endregion
            int page1 = 0, page2 = 0;
            if (staPage > 1)
            {
                // The first row to keep is one after the last row of the page before staPage. E.g.
                // pages {1:1, 2:4, 3:7} with pages 2 to 3 keep rows 2 to 7.
                page1 = (int)pageRow[staPage - 1] + 1;
            }
            page2 = (int)pageRow[endPage];

            // The rows in the range are copied with height and values, and a MistyRose background
            // is the only row color carried over.
            DataGridView dgv1 = this.CloneTable(dgvPrint);
            int m = 0;
            for (int i = page1; i < page2 + 1; i++)
            {
                dgv1.Rows.Add();
                dgv1.Rows[m].Height = dgvPrint.Rows[i].Height;
                if (dgvPrint.Rows[i].DefaultCellStyle.BackColor == Color.MistyRose)
                {
                    dgv1.Rows[m].DefaultCellStyle.BackColor = Color.MistyRose;
                }
                for (int k = 0; k < dgvPrint.ColumnCount; k++)
                {



                    dgv1.Rows[m].Cells[k].Value = dgvPrint.Rows[i].Cells[k].Value;
                }
                m = m + 1;
            }
            this.dgvPrint = dgv1;
            // Footer numbering starts at the requested start page, not at 1.
            currentPage = staPage;
         
        }


  
        #region 表头绘制
        /// <summary>
        /// 绘制表头
        /// </summary>
        /// <param name="e"></param>
        private void printHeard(PrintPageEventArgs e)
        {
            // The header is always drawn from the saved top margin, whatever PTop held after the
            // last page.
            PTop = yyyWidth;
         

            Font font = new Font("宋体", 22, FontStyle.Bold);
            // The icon is loaded relative to the process working directory and is skipped if the
            // file is absent.
            string mb = Environment.CurrentDirectory + "\\MoBan\\cq.ico";

            var h = e.Graphics.MeasureString(MuBan.Current.Lb_bt, font);
            // Half the title's measured width; the 45×45 icon is placed 60 units left of the
            // title's left edge.
            var bt = (int)h.Width / 2;

            if (File.Exists(mb))
            {
               e.Graphics.DrawImage(new Bitmap(mb), e.PageBounds.Width / 2 - bt - 60, PTop, 45, 45);

            }

            // StrFormat is centered, so this point is the center of the title text and not its
            // corner.
            e.Graphics.DrawString(MuBan.Current.Lb_bt, font, DrawBrush, new Point(e.PageBounds.Width / 2, PTop + 30), StrFormat);
            // The number is printed only when B_bh is longer than one character.
            if (this.B_bh.Length > 1)
                e.Graphics.DrawString("编号:" + this.B_bh, new Font("宋体", 12, FontStyle.Regular), DrawBrush, PLeft + 7, PTop + 10);
            e.Graphics.DrawString("单号:" + this.B_dh, new Font("宋体", 14, FontStyle.Regular), DrawBrush, PLeft + 7, PTop + 60);
            // The 品名 label moves further right (550 instead of 410) when Lb_Hxdy is 是.
            e.Graphics.DrawString("品名:" + this.B_lb, new Font("宋体", 14, FontStyle.Regular), DrawBrush, (MuBan.Current.Lb_Hxdy == Bool.是) ? (PLeft + 550) : (PLeft + 410), PTop + 60);
            // The table starts 85 below the header top, which is the 85 in the 129 and 132
            // page-height estimates.
            PTop += 85;
        }
        #endregion

        #region 显示预览
        public override void dgvPrinter_PrintPage(object sende, PrintPageEventArgs e)
        {
          
            #region 绘制表头
            // The header is drawn on page 1, or on every page when Lb_Myybt is 是; other pages only
            // restore PTop.
            if (currentPage == 1 || MuBan.Current.Lb_Myybt == Bool.是)
            {
                printHeard(e);
            }
            else
            {
                PTop = yyyWidth;
            }
            #endregion
           
            int iCellH = PTop;
            // The column title bar is 44 tall, matching the 44 reserved per page in the page
            // count.
            int rowH = 44; //行高
           
            int curWidth = 0;//横向

            #region 绘制标题栏
            // Each header cell starts at the running sum of HCellsW and gets its left border here;
            // the right border and top line follow the loop.
            for (int i = 0; i < col.Count; i++)
            {
                curWidth = curWidth + HCellsW[i];
                var r1_rect = new RectangleF(curWidth, iCellH + 2, HCellsW[i + 1], rowH);
                e.Graphics.DrawString(dgvPrint.Columns[col[i]].HeaderText, colsFonts[i], DrawBrush, r1_rect, StrFormat);
                e.Graphics.DrawLine(p, curWidth, iCellH, curWidth, iCellH + rowH);
            }
            e.Graphics.DrawLine(p, totalWidth, iCellH, totalWidth, iCellH + rowH);

            e.Graphics.DrawLine(p, PLeft, iCellH, totalWidth, iCellH);
            #endregion 绘制标题栏

            iCellH += rowH;

            e.Graphics.DrawLine(p, PLeft, iCellH, totalWidth, iCellH);


            // currentRow is kept between calls, so each page continues where the previous one
            // stopped. Drawing stops at the page bottom or before the grid's final row.
            while ((iCellH + Common.ceiling(dgvPrint.Rows[currentRow].Height / CaiLiaoBiaoForm.jsbsf*1.15)) <= PHeigh - PBottom && currentRow < dgvPrint.RowCount - 1)
            {
                // "内容" text longer than 10 characters is parsed as row properties, which decide
                // the fill color and whether the row is merged.
                var stgRQ = dgvPrint["内容", currentRow].Value == null ? "" : dgvPrint["内容", currentRow].Value.ToString();
                if (stgRQ.Length > 10)
                {
                    this.prop = new CaiLiaoBiaoForm.RowProp(stgRQ);

                }
                else
                {
                    this.prop = null;
                }
                rowH = Common.ceiling(dgvPrint.Rows[currentRow].Height / CaiLiaoBiaoForm.jsbsf*1.15);
                // A Colors value is read as an HTML color and fills the full table width of the
                // row.
                if (this.prop != null && this.prop.Colors.Length > 1)
                {
                    RectangleF rectangle = new RectangleF(PLeft, iCellH, this.totalWidth - PLeft, rowH);
                    e.Graphics.FillRectangle(new SolidBrush(ColorTranslator.FromHtml(this.prop.Colors)), rectangle);
                }
                var stg = dgvPrint["数据", currentRow].Value == null ? "" : dgvPrint["数据", currentRow].Value.ToString();
                #region 合并单元格的情况1
                // A merged row spans the whole table with no column lines, showing either an image
                // or one text string.
                if (this.prop != null && this.prop.Merge == true)
                {
                    #region 视图打印的时候出错
                    // Data longer than 200 characters is decoded as an image; any exception is
                    // swallowed, so the row still gets its border lines.
                    if (stg.Length > 200)
                    {
                        try
                        {
                            Bitmap mapws = Common.Base64ToBitmap(stg);
                            // Images taller than 930 are passed to ZoomPicture with a 720×930 box.
                            if (mapws.Height > 930)
                            {
                                mapws = Common.ZoomPicture(mapws, 720, 930);
                            }
                            int wwte = 0;
                            // An empty per-row alignment falls back to the template's ImageAlign.
                            if (this.prop.ImageAlign == "")
                            {
                                this.prop.ImageAlign = MuBan.Current.ImageAlign;
                            }
                            // Text after the first character is read as an extra x offset; e.g.
                            // "中15" centers the image and then shifts it 15 to the right.
                            var dfgertr = this.prop.ImageAlign.Length <= 1 ? "" : this.prop.ImageAlign.Substring(1);
                            if (this.prop.ImageAlign.Contains("中"))
                            {
                                // Centering example: table width 700 and image width 300 give an
                                // offset of 200 plus the extra offset.
                                wwte = (this.totalWidth - PLeft - mapws.Width) / 2+Common.TextToInt(dfgertr);
                            }
                           else if (this.prop.ImageAlign.Contains("左"))
                            {
                                // Left alignment defaults to 20 from the table's left edge when no
                                // offset is given.
                                wwte = dfgertr == "" ? 20 : Common.TextToInt(dfgertr);
                            }
                            else if (this.prop.ImageAlign.Contains("右"))
                            {
                                // Right alignment puts the image flush with the right border, then
                                // moves it by the given offset, or 20 to the left by default.
                                wwte = (this.totalWidth - PLeft - mapws.Width) + (dfgertr == "" ? -20:Common.TextToInt(dfgertr));
                            }
                            // The image is drawn at its own height one unit below the row top and
                            // is not clipped to rowH.
                            e.Graphics.DrawImage(mapws, PLeft + wwte, (iCellH + 1), mapws.Width, mapws.Height);
                        }
                        catch { }

                    }
                    #endregion 视图打印的时候出错
                    else if (stg.Length > 0)
                    {
                        Font fonts = new Font("宋体", this.prop.FontSize, FontStyle.Regular);

                        // Roughly centers the text vertically; e.g. rowH 46 and size 12 give
                        // iCellH + 17 - 3 = iCellH + 14.
                        int j1 = (iCellH + (rowH - this.prop.FontSize) / 2) - 3;
                        int jj = PLeft + 30;

                        // With FontAlign "左对齐", the text is centered on half the page width;
                        // otherwise it starts 30 right of PLeft.
                        if (this.prop.FontAlign == "左对齐")
                        {
                            jj = PWidth / 2;
                            StringFormat str = new StringFormat();
                            str.Alignment = StringAlignment.Center;


                            e.Graphics.DrawString(stg, fonts,
                                      System.Drawing.Brushes.Black,
                                      (float)jj, (float)j1, str);
                        }
                        else
                            e.Graphics.DrawString(stg, fonts,
                                           System.Drawing.Brushes.Black,
                                           (float)jj, (float)j1, System.Drawing.StringFormat.GenericDefault);


                    }
                    // A merged row draws its left, top and bottom lines; the right border is drawn
                    // after the branch.
                    e.Graphics.DrawLine(p, PLeft, iCellH, PLeft, iCellH + rowH);
                    e.Graphics.DrawLine(p, PLeft, iCellH, this.totalWidth, iCellH);
                    e.Graphics.DrawLine(p, PLeft, iCellH + rowH, this.totalWidth, iCellH + rowH);
                }
                #endregion
                #region 数据网格打印
                else
                {
                    curWidth = 0;
                    for (int i = 0; i < col.Count; i++)
                    {
                        curWidth = curWidth + HCellsW[i];
                        string strA = dgvPrint[col[i], currentRow].Value == null ? "" : dgvPrint[col[i], currentRow].Value.ToString();

                        if (strA.Length > 0)
                        {
                            // "编号" values longer than 20 characters are drawing data that
                            // MuBan.GetDrawInfo turns into shape points. Coordinates are divided
                            // by mbjtsf, and DrawContext receives the same factor.
                            if (col[i] == "编号" && strA.Length > 20)
                            {
                                List<PointF> jdz = new List<PointF>();

                                List<float> dhz = new List<float>();

                                List<PointF> fdz = new List<PointF>();
                                MuBan.GetDrawInfo(strA, (curWidth)/CaiLiaoBiaoForm.mbjtsf, (iCellH + 5)/CaiLiaoBiaoForm.mbjtsf, jdz, dhz, fdz);

                                EMuBanShape ddse = new EMuBanShape(jdz.ToArray(), dhz.ToArray(), fdz.ToArray());

                                DrawContext draw = new DrawContext(e.Graphics,CaiLiaoBiaoForm.mbjtsf);
                                ddse.Draw(draw,null);
                                // The Graphics transform is set back to identity so that the
                                // following text and lines use page coordinates.
                                e.Graphics.Transform = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, 0, 0);
                            }
                            else
                            {
                                var r1_rect = new RectangleF(curWidth, iCellH + 2, HCellsW[i + 1], rowH);
                                e.Graphics.DrawString(strA, colsFonts[i], DrawBrush, r1_rect, StrFormat);
                            }
                        }
                        // Each cell draws only its top and left edges; the right border comes
                        // after the loop, and the bottom line after the last row.
                        e.Graphics.DrawLine(p, curWidth, iCellH, curWidth + HCellsW[i + 1], iCellH);
                        e.Graphics.DrawLine(p, curWidth, iCellH, curWidth, iCellH + rowH);
                    }
                }

                #endregion
                // Advances the vertical position by the row height and moves to the next row,
                // which carries over to the next page.
                e.Graphics.DrawLine(p, totalWidth, iCellH, totalWidth, iCellH + rowH);
                iCellH += rowH;
                currentRow += 1;
            }

            //绘制底线
            e.Graphics.DrawLine(p, PLeft, iCellH, totalWidth, iCellH);

            #region 底部页码信息
            Font unit_F = new Font("宋体", 12, FontStyle.Regular);
            #region 第一部分
            // A template footer with '_' after its first character is split: the first part goes
            // at the left, the second 150 left of page center.
            if (MuBan.Current.Lb_yj.IndexOf('_') > 0)
            {
                string[] datt = MuBan.Current.Lb_yj.Split('_');
                e.Graphics.DrawString(datt[0], unit_F, DrawBrush, PLeft + 25, PHeigh - PBottom + 5);

                e.Graphics.DrawString(datt[1], unit_F, DrawBrush, e.PageBounds.Width / 2-150, PHeigh -PBottom + 5);

            }
            else
            {
                e.Graphics.DrawString(MuBan.Current.Lb_yj, unit_F, DrawBrush, PLeft + 25, PHeigh - PBottom + 5);
            }
            #endregion

            #region 第二部分
            // The page text is "第n页/共m页" plus the time; its x offset depends on Lb_Hxdy and on
            // whether the time string is empty.
            if (MuBan.Current.Lb_Hxdy == Bool.是)
            {
                e.Graphics.DrawString(("第" + currentPage + "页" + "/" + "共" + totalPage + "页" + time), unit_F, DrawBrush, (e.PageBounds.Width / 2) + (time == "" ? 250 : 150), PHeigh - PBottom + 5);
            }
            else
            {
                e.Graphics.DrawString(("第" + currentPage + "页" + "/" + "共" + totalPage + "页" + time), unit_F, DrawBrush, (e.PageBounds.Width / 2) + (time == "" ? 200 : 100), PHeigh - PBottom + 5);
            }
            #endregion 
            #endregion

            // More pages are requested while rows remain; otherwise the printer state is reset for
            // the next run.
            if (currentPage <= totalPage && currentRow < dgvPrint.RowCount - 1)//还有数据，受限其他条件绘图
            {
                currentPage += 1;

                e.HasMorePages = true;//让打印事件继续
            }
            else
            {
                // An argument of 0 tells ResetPage to restore PLeft from the template; the
                // centered value keeps the centered PLeft.
                this.ResetPage(MuBan.Current.Lb_Spjz != Bool.是 ? 0 : (this.PWidth - this.hc) / 2);

                // ResetPage sets currentPage to 1, so it is set again to the start page, at least
                // 1.
                currentPage = Math.Max(staPage, 1);
                // The next run's top margin is the one ResetPage just computed, including any
                // moveTop shift.
                yyyWidth = PTop;
                // After a shift the right edge and the first column offset are rebuilt from the
                // moved PLeft.
                if (moveTop > 0)
                {
                    totalWidth = this.hc + PLeft;
                    HCellsW[0] = PLeft;
                }
                e.HasMorePages = false;
              
            }
        }


        /// <summary>
        /// Puts the row and page counters back to the start and recomputes the margins from the
        /// template; y equal to 0 also restores PLeft.
        /// </summary>
        private void ResetPage(int y)
        {
            currentRow = 0;//从0行开始打印  
            currentPage = 1;//从第1页开始打印
            if (y == 0)
            {
              this.PLeft = Common.ceiling(MuBan.Current.Lb_ymzbj * 3.98);
            }
           this.PTop = Common.ceiling(MuBan.Current.Lb_ymsbj * 3.98);
            this.PBottom = Common.ceiling(MuBan.Current.Lb_ymxbj * 3.98);
            if (this.moveTop > 0)
            {
                // moveLeft and moveTop are scaled by 3.98 like the margins and applied only when
                // moveTop is positive. E.g. moveTop 5 gives 19.9 before Common.ceiling.
                int ly = Common.ceiling(this.moveLeft* 3.98);
                int ty =Common.ceiling( this.moveTop* 3.98);
                // Raising PTop and PBottom by the same amount moves both the start and the bottom
                // limit up, so the whole layout shifts up.
                this.PTop = this.PTop - ty;
                this.PBottom = PBottom+ty;
                PLeft = this.PLeft - ly;
            }
            
          
        }
        #endregion
    }
}
