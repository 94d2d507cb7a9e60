/*
 * Totals, renumbers and exports a material-list grid (dataGridView1), and keeps the library tree
 * in step with the open table. goujianheji finds group header rows, SumComponentGroup writes each
 * group's totals into its header, and shuaxinxuhao then numbers every row that has a 编号.
 * DataGridViewToExcel turns the grid into a DataTable and takes the title, note and sheet name
 * from libraryPathLabel. MuBanToExcel then lays out the title, headers, data rows, merged blocks
 * and pictures through npoiEdit and saves. The multi-table MuBanToExcel calls the single-table
 * overload with an empty file name, so every sheet lands in one workbook that is saved once.
 * RefreshTreeView reloads the tree, opens the table named by the label and selects its node.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NPOI.SS.UserModel;

namespace CADDraw.MoBan
{
	public partial class CaiLiaoBiaoForm : Form
	{
		/// <summary>
		/// Scans every row except the last. A row is a group header when 序号 and 名称 are empty and 内容
		/// contains "[编号". Rows are renumbered afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void goujianheji()
		{
			// A grid with fewer than three rows is neither totalled nor renumbered.
			if (this.dataGridView1.RowCount < 3)
			{
				return;
			}
			int rowCount = this.dataGridView1.RowCount - 1;
			for (int j = 0; j < rowCount; j++)
			{
				object value = this.dataGridView1["序号", j].Value;
				bool flag = (((value != null) ? value.ToString() : null) ?? "") == "";
				if (flag)
				{
					object value2 = this.dataGridView1["名称", j].Value;
					bool flag2 = (((value2 != null) ? value2.ToString() : null) ?? "") == "";
					if (flag2)
					{
						object value3 = this.dataGridView1["内容", j].Value;
						bool flag3 = (((value3 != null) ? value3.ToString() : null) ?? "") != "";
						if (flag3)
						{
							object value4 = this.dataGridView1["内容", j].Value;
							bool flag4 = Regex.IsMatch(((value4 != null) ? value4.ToString() : null) ?? "", "\\[编号");
							if (flag4)
							{
								this.dataGridView1.FirstDisplayedScrollingRowIndex = j;
								// The returned index is the header plus the member count, and the
								// loop's j++ continues after it. For example, a header at 5 with
								// members at 6, 7 and 8 returns 8, so scanning resumes at 9.
								j = this.SumComponentGroup(j, rowCount);
							}
						}
					}
				}
			}
			// Null means no message box is shown.
			this.shuaxinxuhao(null);
		}

		/// <summary>
		/// Scans from the row after the header up to endRow. Rows with a 编号 are members, and their
		/// non-empty 数量, 面积 and 总面积 cells are parsed by Common.TextToNum and summed. A row without
		/// 编号 is skipped if its 数据 is filled, and ends the group if 数据 is empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int SumComponentGroup(int startRow, int endRow)
		{
			int num = startRow;
			float num2 = 0f;
			float num3 = 0f;
			float num4 = 0f;
			int num5 = 0;
			for (int i = startRow + 1; i < endRow; i++)
			{
				object value = this.dataGridView1["编号", i].Value;
				bool flag = (((value != null) ? value.ToString() : null) ?? "") != "";
				if (flag)
				{
					object value2 = this.dataGridView1["数量", i].Value;
					bool flag2 = (((value2 != null) ? value2.ToString() : null) ?? "") != "";
					if (flag2)
					{
						float num6 = num2;
						object value3 = this.dataGridView1["数量", i].Value;
						num2 = num6 + Common.TextToNum(((value3 != null) ? value3.ToString() : null) ?? "", 3);
					}
					object value4 = this.dataGridView1["面积", i].Value;
					bool flag3 = (((value4 != null) ? value4.ToString() : null) ?? "") != "";
					if (flag3)
					{
						float num7 = num3;
						object value5 = this.dataGridView1["面积", i].Value;
						num3 = num7 + Common.TextToNum(((value5 != null) ? value5.ToString() : null) ?? "", 3);
					}
					object value6 = this.dataGridView1["总面积", i].Value;
					bool flag4 = (((value6 != null) ? value6.ToString() : null) ?? "") != "";
					if (flag4)
					{
						float num8 = num4;
						object value7 = this.dataGridView1["总面积", i].Value;
						num4 = num8 + Common.TextToNum(((value7 != null) ? value7.ToString() : null) ?? "", 3);
					}
					num5++;
				}
				else
				{
					object value8 = this.dataGridView1["数据", i].Value;
					bool flag5 = (((value8 != null) ? value8.ToString() : null) ?? "") == "";
					if (flag5)
					{
						break;
					}
				}
			}
			// Totals are written only for more than one member. For example, members with 数量 2 and
			// 3.5 give 名称 "合计 2 种" and 数量 5.5. A lone member leaves the header untouched.
			bool flag6 = num5 > 1;
			if (flag6)
			{
				this.dataGridView1["名称", num].Value = "合计 " + num5.ToString() + " 种";
				this.dataGridView1["数量", num].Value = Math.Round((double)num2, 3);
				this.dataGridView1["面积", num].Value = Math.Round((double)num3, 3);
				this.dataGridView1["总面积", num].Value = Math.Round((double)num4, 3);
			}
			return num + num5;
		}

		/// <summary>
		/// Numbers the rows that have a 编号 consecutively from 1 and blanks 序号 on all other rows.
		/// For example, if rows 0 and 2 have 编号 and row 1 does not, they get 1, "", 2.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void shuaxinxuhao(List<int> List_xh)
		{
			int num = 1;
			for (int i = 0; i < this.dataGridView1.Rows.Count - 1; i++)
			{
				object value = this.dataGridView1["编号", i].Value;
				bool flag = (((value != null) ? value.ToString() : null) ?? "") != "";
				if (flag)
				{
					this.dataGridView1["序号", i].Value = num;
					num++;
				}
				else
				{
					this.dataGridView1["序号", i].Value = "";
				}
			}
			bool flag2 = List_xh != null && List_xh.Count > 0;
			if (flag2)
			{
				// List_xh holds row indices. They are read after renumbering, so the message shows
				// the new numbers joined by ", ".
				object value2 = this.dataGridView1["序号", List_xh[0]].Value;
				string text = ((value2 != null) ? value2.ToString() : null) ?? "";
				for (int i = 1; i < List_xh.Count; i++)
				{
					string text2 = text;
					string text3 = ", ";
					object value3 = this.dataGridView1["序号", List_xh[i]].Value;
					text = text2 + text3 + ((value3 != null) ? value3.ToString() : null);
				}
				MessageBox.Show("所选行的序号: " + text);
			}
		}

		/// <summary>
		/// Same numbering as the overload above, but it never shows a message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void shuaxinxuhao()
		{
			int num = 1;
			for (int i = 0; i < this.dataGridView1.Rows.Count - 1; i++)
			{
				object value = this.dataGridView1["编号", i].Value;
				bool flag = (((value != null) ? value.ToString() : null) ?? "") != "";
				if (flag)
				{
					this.dataGridView1["序号", i].Value = num;
					num++;
				}
				else
				{
					this.dataGridView1["序号", i].Value = "";
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DataGridViewToExcel()
		{
			// A grid with fewer than two rows is not exported.
			bool flag = this.dataGridView1.RowCount < 2;
			if (!flag)
			{
				DataTable dataTable = DataGridViewToDataTable(this.dataGridView1);
				// Header texts and pixel widths for every column. MuBanToExcel uses only the first
				// Length-2 of them.
				string[] array = new string[this.dataGridView1.ColumnCount];
				int[] array2 = new int[this.dataGridView1.ColumnCount];
				for (int i = 0; i < this.dataGridView1.ColumnCount; i++)
				{
					array[i] = this.dataGridView1.Columns[i].HeaderText;
					array2[i] = this.dataGridView1.Columns[i].Width;
				}
				string text = this.libraryPathLabel.Text;
				// The label is split at '》'. Text before the first is the title, text after the
				// first is the note, and text after the last is the sheet and file name. For
				// example, "A》B》C" gives title "A", note "B C" after the replacement below, and
				// name "C".
				int num = text.IndexOf('》');
				int num2 = text.LastIndexOf('》');
				string biaoti_text = text.Substring(0, num);
				string beizhu_text = text.Substring(num + 1);
				string biaoming = text.Substring(num2 + 1);
				// The export folder is Lb_path1 with "Project_name\" removed, plus "Export\". It
				// is created if missing.
				string str = MuBan.Current.Lb_path1.Replace(MuBan.Current.Project_name + "\\", "") + "Export\\";
				bool flag2 = !Directory.Exists(str);
				if (flag2)
				{
					Directory.CreateDirectory(str);
				}
				string fileName = str + biaoming + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx";
				// Argument order matters here. The sheet title becomes name plus project, the 单号
				// cell gets the label title, and 品名 gets the note. Landscape applies when Lb_Hxdy
				// is 是.
				this.MuBanToExcel(fileName, dataTable, array, array2, 30, biaoming + MuBan.Current.Project_name, biaoti_text, beizhu_text.Replace("》", " "), biaoming, MuBan.Current.Lb_Hxdy == Bool.是);
			}
		}

		/// <summary>
		/// Builds one workbook with one sheet per table. dt, xmmc, gjmc and biaoming are indexed in
		/// parallel. Each sheet is filled by the single-table overload with an empty file name, so
		/// that overload neither creates a new book nor saves. The book is saved once at the end
		/// and its folder is opened.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MuBanToExcel(string fileName, List<DataTable> dt, string[] H_text, int[] widths, int rowHeight, List<string> xmmc, List<string> gjmc, List<string> biaoming)
		{
			this.npoiEdit.CreateBook();
			this.npoiEdit.SetFileBase(this.npoiEdit.myBook);
			for (int t = 0; t < dt.Count; t++)
			{
				this.npoiEdit.CreateSheet(biaoming[t]);
				this.npoiEdit.PrintSetup(2, 2, -1, -1, PaperSize.A4_TRANSVERSE_PAPERSIZE, MuBan.Current.Lb_Hxdy == Bool.是, "", "", MuBan.Current.Lb_yj);
				this.MuBanToExcel("", dt[t], H_text, widths, rowHeight, MuBan.Current.Lb_bt, xmmc[t], gjmc[t], "", MuBan.Current.Lb_Hxdy == Bool.是);
			}
			this.npoiEdit.Save(fileName);
			Process.Start(fileName.Substring(0, fileName.LastIndexOf('\\')));
		}

		/// <summary>
		/// Fixed layout: row 0 holds the title merged over columns 0..Length-3, and row 1 holds 单号
		/// (merged 0..2) and 品名 (from column 4). Row 2 holds the headers and data starts at row 3.
		/// The last two entries of H_text are never written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MuBanToExcel(string fileName, DataTable dt, string[] H_text, int[] widths, int rowHeight, string biaoti, string xmmc, string gjmc, string biaoming, bool landscape)
		{
			// An empty fileName means the caller has already prepared the book and sheet.
			if (fileName != "")
			{
				this.npoiEdit.CreateBook();
				this.npoiEdit.SetFileBase(this.npoiEdit.myBook);
				this.npoiEdit.CreateSheet(biaoming);
				this.npoiEdit.PrintSetup(2, 2, -1, -1, PaperSize.A4_TRANSVERSE_PAPERSIZE, landscape, "", "", MuBan.Current.Lb_yj);
			}
			this.npoiEdit.SetCellValue(0, 0, biaoti, 30, "Big");
			this.npoiEdit.MergedCells(0, 0, 0, H_text.Length - 3);
			IRow row = this.npoiEdit.SetCellValue(1, 0, "单号:" + xmmc, 30, "string");
			this.npoiEdit.MergedCells(1, 1, 0, 2);
			this.npoiEdit.SetCellValue(row, 4, "品名:" + gjmc, "string");
			this.npoiEdit.MergedCells(1, 1, 4, H_text.Length - 3);
			IRow row2 = this.npoiEdit.CreateRow(2, rowHeight);
			for (int i = 0; i < H_text.Length - 2; i++)
			{
				this.npoiEdit.SetCellValue(row2, i, H_text[i], "Li");
			}
			int num = 3;
			foreach (object obj in dt.Rows)
			{
				DataRow dataRow = (DataRow)obj;
				IRow row3 = this.npoiEdit.CreateRow(num, rowHeight);
				object value = dataRow["内容"];
				string text = ((value != null) ? value.ToString() : null) ?? "";
				CaiLiaoBiaoForm.RowProp rowProp = null;
				// Only 内容 text longer than 10 characters is parsed into a RowProp. A Merge row
				// becomes one block spanning the full width.
				bool flag = text.Length > 10;
				if (flag)
				{
					rowProp = new CaiLiaoBiaoForm.RowProp(text);
					bool merge = rowProp.Merge;
					if (merge)
					{
						for (int i = 0; i < H_text.Length - 2; i++)
						{
							this.npoiEdit.CreateCell(row3, i);
						}
						row3.CreateCell(0);
						object value2 = dataRow["数据"];
						string text2 = ((value2 != null) ? value2.ToString() : null) ?? "";
						// 数据 longer than 200 characters is decoded as a Base64 image, with white
						// made transparent, and placed over the whole row. If placement fails, the
						// method returns at once and nothing is saved.
						bool flag2 = text2.Length > 200;
						if (flag2)
						{
							Bitmap bitmap = Common.Base64ToBitmap(text2);
							bitmap.MakeTransparent(Color.White);
							bool flag3 = !this.npoiEdit.AddPieChart(bitmap, 50, 2, 0, 0, 0, num, H_text.Length - 2, num + 1);
							if (flag3)
							{
								return;
							}
							// Height is in twentieths of a point. For example, RowH 40 gives
							// 40*20/1.33, which is 601.
							row3.Height = (short)((double)rowProp.RowH * 20.0 / 1.33);
						}
						else
						{
							this.npoiEdit.SetCellValue(num, 0, text2, "string");
						}
						this.npoiEdit.MergedCells(num, num, 0, H_text.Length - 3);
						num++;
						continue;
					}
				}
				int num2;
				bool flag4 = rowProp == null;
				if (flag4)
				{
					// Rows with no RowProp use 30 as their height basis.
					num2 = 30;
				}
				else
				{
					num2 = rowProp.RowH;
				}
				int num3 = num2;
				for (int i = 0; i < H_text.Length - 2; i++)
				{
					this.npoiEdit.CreateCell(row3, i);
					// A 简图 cell with more than 20 characters is drawn as a picture. Its bitmap
					// size is the column width and row height divided by mbjtsf.
					bool flag5 = H_text[i] == "简图" && dataRow[i].ToString().Length > 20;
					if (flag5)
					{
						Bitmap bitmap2 = this.DrawShapeBitmap(dataRow[i].ToString(), (int)((float)widths[i] / CaiLiaoBiaoForm.mbjtsf), (int)((float)num3 / CaiLiaoBiaoForm.mbjtsf));
						bool flag6 = !this.npoiEdit.AddPieChart(bitmap2, 0, 0, 0, 0, i, num, i + 1, num + 1);
						if (flag6)
						{
							return;
						}
						row3.Height = (short)((double)num3 * 16.0);
					}
					else
					{
						// For example, rowHeight 30 and num3 30 give 30*16 = 480 twentieths, which
						// is 24 points.
						row3.Height = (short)((double)(Math.Max(rowHeight, num3) * 16));
						string cellstyle = "San";
						// Quantity and area columns use the numeric style. All other columns use
						// "San".
						bool flag7 = H_text[i] == "数量" || H_text[i] == "面积" || H_text[i] == "总面积";
						if (flag7)
						{
							cellstyle = "num";
						}
						this.npoiEdit.SetCellValue(row3, i, ((dataRow[i] != null) ? dataRow[i].ToString() : null) ?? "", cellstyle);
					}
				}
				num++;
			}
			for (int i = 0; i < H_text.Length - 2; i++)
			{
				// SetColumnWidth takes 1/256 of a character width, so a 100-pixel column becomes
				// 3500.
				this.npoiEdit.mySheet.SetColumnWidth(i, widths[i] * 35);
			}
			// Only a standalone call saves and opens the export folder.
			bool flag8 = fileName != "";
			if (flag8)
			{
				this.npoiEdit.Save(fileName);
				Process.Start(fileName.Substring(0, fileName.LastIndexOf('\\')));
			}
		}

		/// <summary>
		/// GetDrawInfo fills the three lists from the shape text within a 200×150 frame scaled by
		/// mbjtsf. EMuBanShape draws them at scale 1 onto a bitmap of the requested size, and the
		/// method returns a copy of that bitmap.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Bitmap DrawShapeBitmap(string shapeText, int width, int height)
		{
			List<PointF> list = new List<PointF>();
			List<float> list2 = new List<float>();
			List<PointF> list3 = new List<PointF>();
			MuBan.GetDrawInfo(shapeText, 200f * CaiLiaoBiaoForm.mbjtsf, 150f * CaiLiaoBiaoForm.mbjtsf, list, list2, list3);
			EMuBanShape emuBanShape = new EMuBanShape(list.ToArray(), list2.ToArray(), list3.ToArray());
			Bitmap bitmap = new Bitmap(width, height);
			DrawContext painter = new DrawContext(Graphics.FromImage(bitmap), 1f);
			emuBanShape.Draw(painter, null);
			return new Bitmap(bitmap);
		}

		/// <summary>
		/// npoiEdit converts the grid directly. The last PrintSetup argument is Lb_yj, with today's
		/// date appended when Lb_Dysj is 是.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DataGridViewToExcel(string fileName, DataGridView dgv, string biaoti, string beizhu, string biaoming, string ziti, bool landscape)
		{
			this.npoiEdit.CreateBook();
			this.npoiEdit.SetFileBase(this.npoiEdit.myBook);
			this.npoiEdit.CreateSheet(biaoming);
			this.npoiEdit.PrintSetup(2, 2, -1, -1, PaperSize.A4_TRANSVERSE_PAPERSIZE, landscape, "", "", MuBan.Current.Lb_yj + ((MuBan.Current.Lb_Dysj != Bool.是) ? "" : " " + DateTime.Now.ToString("yyyy-MM-dd")));
			this.npoiEdit.DataGridViewToExcel(dgv, biaoti, beizhu, ziti);
			this.npoiEdit.Save(fileName);
			Process.Start(fileName.Substring(0, fileName.LastIndexOf('\\')));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshTreeView()
		{
			this.LoadTreeNodes();
			// The label stores the path with 》 separators. Converting back to \ gives the path
			// relative to Lb_path1.
			string text = this.libraryPathLabel.Text.Replace("》", "\\");
			CaiLiaoBiaoForm.MB_Table mb_Table = this.OpenTable(this.dataGridView1, MuBan.Current.Lb_path1 + text);
			bool flag = mb_Table != null;
			if (flag)
			{
				this.ShowTable(text, mb_Table);
			}
			else
			{
				// If the table fails to open, the label is reset and the grid is disabled so it
				// cannot be edited.
				this.libraryPathLabel.Text = DefaultLibraryText;
				this.dataGridView1.Enabled = false;
			}
			this.SelectTreeNode(text);
		}

		/// <summary>
		/// Uses ToTreeView when dataFilePath exists. Otherwise it adds one top-level node per
		/// subdirectory of Lb_path1, keyed by its path relative to Lb_path1, and fills children
		/// through AddDirectoryNodes. If neither exists, the tree is left as it was.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadTreeNodes()
		{
			bool flag = File.Exists(this.dataFilePath);
			if (flag)
			{
				this.treeView1.Nodes.Clear();
				this.ToTreeView();
			}
			else
			{
				bool flag2 = Directory.Exists(MuBan.Current.Lb_path1);
				if (flag2)
				{
					DirectoryInfo directoryInfo = new DirectoryInfo(MuBan.Current.Lb_path1);
					this.treeView1.Nodes.Clear();
					foreach (DirectoryInfo directoryInfo2 in directoryInfo.GetDirectories())
					{
						TreeNode treeNode = new TreeNode();
						treeNode.Text = directoryInfo2.Name;
						treeNode.Name = directoryInfo2.FullName.Replace(MuBan.Current.Lb_path1, "");
						treeNode.ToolTipText = directoryInfo2.Name;
						treeNode.ImageIndex = 0;
						treeNode.SelectedImageIndex = 1;
						this.treeView1.Nodes.Add(treeNode);
						this.AddDirectoryNodes(treeNode, MuBan.Current.Lb_path1 + treeNode.Text);
					}
				}
			}
		}

		/// <summary>
		/// Descends using cumulative keys. For "A\B\C" it looks up "A", then "A\B" (or "A\B.mdb"),
		/// then "A\B\C". A segment with no match keeps the current node and carries on. Any
		/// exception is swallowed, leaving the selection unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SelectTreeNode(string path)
		{
			try
			{
				path = path.Replace(MuBan.Current.Lb_path1, "");
				string[] array = path.Split(new char[]
				{
					'\\'
				});
				string text = array[0];
				TreeNode treeNode = this.treeView1.Nodes[text];
				bool flag = treeNode == null;
				if (!flag)
				{
					for (int i = 1; i < array.Length; i++)
					{
						text += "\\" + array[i];
						bool flag2 = treeNode.Nodes[text] != null;
						if (flag2)
						{
							treeNode = treeNode.Nodes[text];
						}
						else
						{
							bool flag3 = treeNode.Nodes[text + ".mdb"] != null;
							if (flag3)
							{
								treeNode = treeNode.Nodes[text + ".mdb"];
							}
						}
					}
					this.treeView1.SelectedNode = treeNode;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Shows the path in 》 form and fills the number and scale boxes from the table. The temp
		/// copy is deleted, then saved again. Lb_save is cleared and the save button disabled,
		/// marking the table as freshly loaded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowTable(string path, CaiLiaoBiaoForm.MB_Table table)
		{
			this.libraryPathLabel.Text = path.Replace("\\", "》");
			this.fileNameTextBox.Text = table.Bianhao;
			TextBox textBox = this.scaleTextBox;
			string text = table.Xiangtong;
			textBox.Text = ((text != null) ? text : "");
			this.DeleteTemp();
			this.SaveTemp();
			MuBan.Current.Lb_path2 = this.libraryPathLabel.Text;
			MuBan.Current.Lb_save = false;
			this.saveButton.Enabled = false;
			this.dataGridView1.Enabled = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TreeView_MouseDown(object sender, MouseEventArgs e)
		{
			Point point = default(Point);
			point.X = e.X;
			point.Y = e.Y;
			// Only a right-click on empty tree space rebuilds the context menu with these five
			// items. No click handlers are attached here.
			bool flag = this.treeView1.GetNodeAt(point) == null && e.Button == MouseButtons.Right;
			if (flag)
			{
				this.MenuStrip2.Items.Clear();
				string[] array = new string[]
				{
					"新增栋号",
					"显示文件夹",
					"刷新目录",
					"显示树状图",
					"材料表文件路径设置"
				};
				foreach (string text in array)
				{
					ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
					toolStripMenuItem.Text = text;
					this.MenuStrip2.Items.Add(toolStripMenuItem);
				}
				this.MenuStrip2.Show(MousePosition.X, MousePosition.Y);
			}
		}
	}
}
