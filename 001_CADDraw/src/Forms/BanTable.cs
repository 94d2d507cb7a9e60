/*
 * Hosts an always-on-top AutoCAD tool window for editing a two-column table that maps rebar sketch
 * labels to spacing strings, stored in EBan.Current.BanTableData. The static BanTempDgv buffer
 * carries unsaved grid rows across hide and show, and ReadData prefers it over the dictionary
 * whenever it holds rows. The Get_Symbol command prompts for annotation groups, turns each group
 * into a row with FindBanHouAndLenth, appends it to the buffer and shows the form again.
 * UpDataTable validates, de-duplicates and sorts the rows back into the dictionary, and the save
 * and open buttons move that dictionary to and from JSON files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Control;
using CADDraw.Tool;

namespace CADDraw.Forms
{
	public class BanTable : Form
	{
		private ContextMenuStrip contextMenuStrip1;

		/// <summary>
		/// Grid snapshot with one string per column for each data row; null or empty makes ReadData
		/// reload from the dictionary instead.
		/// </summary>
		public static List<string[]> BanTempDgv;

		private int countExpanded;

		/// <summary>
		/// Rows captured by the copy menu item and written back by the insert item; being static,
		/// they outlive any single form instance.
		/// </summary>
		public static List<object[]> lisCopyRows = new List<object[]>();

		private IContainer components = null;

		private Button button1;

		private Button btnBanAdd;

		private DataGridView dgv_LeftLength;

		private Button btnSave;

		private Button btnOpen;

		private DataGridViewTextBoxColumn Column1;

		private DataGridViewTextBoxColumn Column2;

		public BanTable()
		{
			contextMenuStrip1 = new ContextMenuStrip();
			InitializeComponent();
			contextMenuStrip1.ItemClicked += contextMenuStrip1_ItemClicked;
			// Places the window 50 pixels below the top and 50 pixels left of the right edge of
			// the primary monitor.
			Size size = SystemInformation.PrimaryMonitorSize;
			Location = new Point(size.Width - Width - 50, 50);
			ReadData();
		}

		private void btnBanAdd_Click(object sender, EventArgs e)
		{
			ReadData();
		}

		private void BanTable_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Rows.Clear keeps the grid's trailing new-row placeholder, so each Rows.Add inserts just
		/// above it and the added row sits at RowCount - 2; after the first Add, RowCount is 2 and
		/// the row is index 0.
		/// </summary>
		private void ReadData()
		{
			dgv_LeftLength.Rows.Clear();
			if (BanTempDgv != null && BanTempDgv.Count > 0)
			{
				for (int j = 0; j < BanTempDgv.Count; j++)
				{
					dgv_LeftLength.Rows.Add();
					string[] array = BanTempDgv[j];
					for (int k = 0; k < array.Length; k++)
					{
						dgv_LeftLength[k, j].Value = array[k];
					}
				}
				return;
			}
			foreach (KeyValuePair<string, string> item in EBan.Current.BanTableData)
			{
				dgv_LeftLength.Rows.Add();
				int rowCount = dgv_LeftLength.RowCount;
				dgv_LeftLength[0, rowCount - 2].Value = item.Key;
				dgv_LeftLength[1, rowCount - 2].Value = item.Value;
			}
		}

		/// <summary>
		/// Copies every row except the trailing placeholder into a fresh buffer, turning null cells
		/// into empty strings.
		/// </summary>
		private void DataGridViewToDataTable()
		{
			BanTempDgv = new List<string[]>();
			for (int i = 0; i < dgv_LeftLength.RowCount - 1; i++)
			{
				string[] array = new string[dgv_LeftLength.ColumnCount];
				for (int j = 0; j < array.Length; j++)
				{
					array[j] = ((dgv_LeftLength[j, i].Value == null) ? "" : dgv_LeftLength[j, i].Value.ToString());
				}
				BanTempDgv.Add(array);
			}
		}

		/// <summary>
		/// The snapshot runs first so the buffer holds any edits. Cancelling every close keeps this
		/// instance alive so Get_Symbol can show it again.
		/// </summary>
		private void BanTable_FormClosing(object sender, FormClosingEventArgs e)
		{
			DataGridViewToDataTable();
			if (base.Visible)
			{
				CheckDataTableModified();
				Hide();
			}
			e.Cancel = true;
		}

		/// <summary>
		/// Compares grid rows with the dictionary by position in enumeration order, so a reordered
		/// but otherwise equal table also counts as modified. Answering No drops the buffer, which
		/// makes the next ReadData show the dictionary again.
		/// </summary>
		private bool CheckDataTableModified()
		{
			bool flag = false;
			int num = dgv_LeftLength.RowCount - 1;
			if (num != EBan.Current.BanTableData.Count)
			{
				flag = true;
			}
			else
			{
				int num2 = 0;
				foreach (KeyValuePair<string, string> banTableDatum in EBan.Current.BanTableData)
				{
					// Counts are equal on this branch, so num2 never passes the last data row.
					if (((dgv_LeftLength[0, num2].Value == null) ? "" : dgv_LeftLength[0, num2].Value.ToString()) != banTableDatum.Key || ((dgv_LeftLength[1, num2].Value == null) ? "" : dgv_LeftLength[1, num2].Value.ToString()) != banTableDatum.Value)
					{
						flag = true;
						break;
					}
					num2++;
				}
			}
			if (num > 0 && flag)
			{
				if (MessageBox.Show("是否保存更改到DWG程序数据库？", "注意", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
				{
					return UpDataTable();
				}
				BanTempDgv = null;
			}
			return true;
		}

		/// <summary>
		/// Bound to the recognise button: hides the form and queues Get_Symbol as a command string
		/// in the working document, so the selection prompt runs as an AutoCAD command.
		/// </summary>
		private void btn_Close_Click(object sender, EventArgs e)
		{
			Hide();
			Tools.WorkingDocument.SendStringToExecute("Get_Symbol ", false, false, false);
		}

		/// <summary>
		/// Calls itself after each non-empty selection until a selection returns nothing; every
		/// level then reloads the grid and shows the form.
		/// </summary>
		[CommandMethod("Get_Symbol")]
		public void Get_Symbol()
		{
			List<List<EText>> peiJinBiao = Tools.GetPeiJinBiao("请您选择已经生成的配筋标注，右击完成。");
			if (peiJinBiao != null && peiJinBiao.Count > 0)
			{
				// Snapshotting first makes the recognised rows append to what the grid already
				// shows rather than to a null list.
				if (BanTempDgv == null)
				{
					DataGridViewToDataTable();
				}
				for (int i = 0; i < peiJinBiao.Count; i++)
				{
					string[] value = FindBanHouAndLenth(peiJinBiao[i]);
					// A null label means the group had no label text or no circled-number text, so
					// it adds no row.
					if (value[0] != null)
					{
						BanTempDgv.Add(value);
					}
				}
				Get_Symbol();
			}
			ReadData();
			Show();
		}

		/// <summary>
		/// Sorts one group's texts into slots: circled-number texts go to slots 0 and 1, texts with
		/// @ or / go to slots 2 and 3, and a later match overwrites slot 1, slot 3 or the label.
		/// The result is [label, non-empty slots joined by single spaces].
		/// </summary>
		private string[] FindBanHouAndLenth(List<EText> texts)
		{
			string[] array = new string[2];
			string text = "";
			string[] array2 = new string[4];
			for (int i = 0; i < texts.Count; i++)
			{
				string text2 = texts[i].Text;
				if (Regex.IsMatch(text2, "①|②"))
				{
					if (array2[0] == null)
					{
						array2[0] = FeiJinTool(text2, isRebar: true);
					}
					else
					{
						array2[1] = FeiJinTool(text2, isRebar: true);
					}
				}
				else if (Regex.IsMatch(text2, "@|/"))
				{
					if (array2[2] == null)
					{
						array2[2] = text2;
					}
					else
					{
						array2[3] = text2;
					}
				}
				else if (text2.Length < 7 && Regex.IsMatch(text2, "^8$|^16$|^18$|^200$|^20$|^22$|^25$|^28$|^32$|^36$|^40$|^48$|^50$|^75$") || !Regex.IsMatch(text2, "^[cC][0-9]*"))
				{
					text = FeiJinTool(text2, isRebar: false);
				}
			}
			if (text != "" && array2[0] != null)
			{
				array[0] = text;
				string text3 = "";
				for (int j = 0; j < 4; j++)
				{
					if (array2[j] != null && array2[j] != "")
					{
						text3 = text3 + array2[j] + " ";
					}
				}
				// Removes the trailing space left by the join; slot 0 is non-null here, so text3
				// is never empty.
				array[1] = text3.Substring(0, text3.Length - 1);
			}
			return array;
		}

		/// <summary>
		/// Rebar texts first go through Tools.CadToText. Then i becomes ①, j and ' become ②, and
		/// everything from the first '(' is dropped, so "3i(5)" becomes "3①".
		/// </summary>
		private string FeiJinTool(string Str, bool isRebar)
		{
			if (isRebar)
			{
				Str = Tools.CadToText(Str);
			}
			if (Str.Contains("i") || Str.Contains("'") || Str.Contains("j"))
			{
				Str = Str.Replace("i", "①").Replace("j", "②").Replace("'", "②");
				Str = (Str.IndexOf('(') >= 0) ? Str.Substring(0, Str.IndexOf('(')) : Str;
			}
			return Str;
		}

		/// <summary>
		/// Bound to the refresh button: commits the grid and persists settings only when the commit
		/// succeeded.
		/// </summary>
		private void btnReset_Click(object sender, EventArgs e)
		{
			if (UpDataTable())
			{
				Tools.SaveSettings();
			}
		}

		private bool UpDataTable()
		{
			// Only the placeholder row remains, so the table is cleared and counts as saved.
			if (dgv_LeftLength.RowCount < 2)
			{
				EBan.Current.BanTableData = new Dictionary<string, string>();
				return true;
			}
			// Spacing must be a listed diameter, @, two or three digits, then an optional / | or @
			// and up to three digits: "10@200" and "12@150/200" pass, "8@200" fails.
			string Pattern = "^(10|12|14|16|18|20|22|25|28|32|36|40)@[0-9]{2,3}[/|@]?[0-9]{0,3}$";
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("钢筋直径");
			dataTable.Columns.Add("排距");
			dataTable.Columns.Add("钢筋简图");
			dataTable.Columns.Add("序号释意", typeof(int));
			List<string> list = new List<string>();
			string text = "";
			for (int i = 0; i < dgv_LeftLength.RowCount - 1; i++)
			{
				string text2 = ((dgv_LeftLength[0, i].Value == null) ? "" : dgv_LeftLength[0, i].Value.ToString()).Trim();
				string text3 = ((dgv_LeftLength[1, i].Value == null) ? "" : dgv_LeftLength[1, i].Value.ToString()).Trim();
				// Rows with an empty label or a spacing of four characters or fewer are skipped
				// silently.
				if (text2.Length <= 0 || text3.Length <= 4)
				{
					continue;
				}
				if (Regex.IsMatch(text2, "^[①②]$") && !Regex.IsMatch(text2, "^[CcＣｃƉʗʘʙʚʛʜʝʤʥʩʬʮʯᴄᴐᴑᴒᴝᴞᴠᴣᶞᶛᶜᶝᶰᶲ℃][0-9].*"))
				{
					text += "请使用标准注释标记钢筋！输入值为：\r序号：{";
					text = text + text2 + "} 数据：{钢筋简图}\r";
					continue;
				}
				if (text2.Length > 8)
				{
					text += "钢筋简图长度出错！输入值为：\r序号：{";
					text = text + text2 + "} 数据：{钢筋简图}\r";
					continue;
				}
				if (!Regex.IsMatch(text3, Pattern))
				{
					text += "排距出错！输入值为：\r序号：{";
					text = text + text3 + "} 数据：{排距}\r";
					continue;
				}
				// A repeated label keeps only its first row, which also keeps the later
				// Dictionary.Add from meeting a duplicate key.
				if (list.Contains(text2))
				{
					continue;
				}
				list.Add(text2);
				// Captures the number before the trailing circled mark, so "3①" gives 3 and a
				// label without one gives 0; the pattern has no groups 2 or 3, so those Values are
				// empty and the sketch column stays empty.
				Match match = Regex.Match(text2, "^[^0-9]*([1-9][0-9]*)[①②]$");
				int num = ((!(match.Groups[1].Value == string.Empty)) ? Convert.ToInt32(match.Groups[1].Value) : 0);
				dataTable.Rows.Add(text2, text3, match.Groups[2].Value + match.Groups[3].Value, num);
			}
			if (dataTable.Rows.Count > 0)
			{
				// Sorts as text, so label "10①" comes before "2①"; the dictionary is rebuilt in
				// that order.
				dataTable.DefaultView.Sort = "钢筋直径 asc,排距 asc,序号释意 asc";
				DataTable dataTable2 = dataTable.DefaultView.ToTable();
				EBan.Current.BanTableData = new Dictionary<string, string>();
				for (int j = 0; j < dataTable2.Rows.Count; j++)
				{
					EBan.Current.BanTableData.Add(dataTable2.Rows[j][0].ToString(), dataTable2.Rows[j][1].ToString());
				}
				// Validation messages are shown whether or not any row was accepted, and the call
				// returns false only when no row passed.
				if (text.Length > 0)
				{
					MessageBox.Show(text);
				}
				BanTempDgv = null;
				ReadData();
				return true;
			}
			if (text.Length > 0)
			{
				MessageBox.Show(text);
			}
			return false;
		}

		/// <summary>
		/// Works only when at least one data row exists. It proposes a timestamped file in the
		/// backup folder and writes the file only if the path is non-empty and the commit
		/// succeeded.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			if (dgv_LeftLength.RowCount >= 2)
			{
				string text = "C:\\CADDraw\\配筋率修改备份";
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				string text2 = Tools.Saveas(text + "\\配筋率" + DateTime.Now.ToString("yyyyMMddHHmmss") + "修改备份.json", "JSON|*.json");
				if (text2 != "" && UpDataTable())
				{
					File.WriteAllText(text2, Tools.DictionaryToString(EBan.Current.BanTableData));
					Text = text2;
				}
			}
		}

		/// <summary>
		/// Replaces the whole dictionary with the file's content and drops the buffer so the grid
		/// shows the loaded data.
		/// </summary>
		private void btnOpen_Click(object sender, EventArgs e)
		{
			string text = Tools.Open(@"C:\CADDraw", "JSON|*.json", "选择配筋率JSON文件");
			if (text != "")
			{
				string text2 = File.ReadAllText(text);
				EBan.Current.BanTableData = Tools.StringToDictionary(text2);
				BanTempDgv = null;
				ReadData();
				Text = text;
			}
		}

		private void dgv_LeftLength_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			countExpanded = e.RowIndex;
			// Opens the menu only for a right click on the row header of a real row.
			if (e.Button != MouseButtons.Right || e.RowIndex < 0 || e.ColumnIndex != -1)
			{
				return;
			}
			contextMenuStrip1.Items.Clear();
			ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
			toolStripMenuItem.Text = "删除数据";
			contextMenuStrip1.Items.Add(toolStripMenuItem);
			toolStripMenuItem = new ToolStripMenuItem();
			toolStripMenuItem.Text = "复制数据";
			contextMenuStrip1.Items.Add(toolStripMenuItem);
			toolStripMenuItem = new ToolStripMenuItem();
			toolStripMenuItem.Text = "插入数据";
			contextMenuStrip1.Items.Add(toolStripMenuItem);
			contextMenuStrip1.Show(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
		}

		private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			contextMenuStrip1.Close();
			if (e.ClickedItem.Text == "删除数据")
			{
				if (dgv_LeftLength.SelectedRows.Count <= 0)
				{
					return;
				}
				foreach (DataGridViewRow selectedRow in dgv_LeftLength.SelectedRows)
				{
					// The trailing placeholder row cannot be removed, so it is skipped.
					if (selectedRow.Index != dgv_LeftLength.RowCount - 1 && selectedRow.Visible)
					{
						dgv_LeftLength.Rows.Remove(selectedRow);
					}
				}
				return;
			}
			if (e.ClickedItem.Text == "粘贴数据")
			{
				IDataObject dataObject = Clipboard.GetDataObject();
				if (!dataObject.GetDataPresent(DataFormats.Text))
				{
					return;
				}
				string[] array = ((string)dataObject.GetData(DataFormats.UnicodeText)).Split(new char[1]
				{
					'\n'
				}, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < array.Length; i++)
				{
					string[] array2 = array[i].Split(new char[2] { ' ', '\r' }, StringSplitOptions.RemoveEmptyEntries);
					if (array2.Length <= dgv_LeftLength.ColumnCount)
					{
						dgv_LeftLength.Rows.Add();
						for (int j = 0; j < array2.Length; j++)
						{
							dgv_LeftLength[j, dgv_LeftLength.RowCount - 2].Value = array2[j];
						}
					}
				}
				return;
			}
			if (e.ClickedItem.Text == "复制数据")
			{
				if (dgv_LeftLength.SelectedRows.Count <= 0)
				{
					return;
				}
				List<int> list = new List<int>();
				foreach (DataGridViewRow selectedRow2 in dgv_LeftLength.SelectedRows)
				{
					if (dgv_LeftLength.Rows[selectedRow2.Index].Visible)
					{
						list.Add(selectedRow2.Index);
					}
				}
				// Sorting keeps the copied rows in grid order whatever the selection order was.
				list.Sort();
				lisCopyRows = new List<object[]>();
				for (int k = 0; k < list.Count; k++)
				{
					if (list[k] != dgv_LeftLength.RowCount - 1)
					{
						object[] array3 = new object[dgv_LeftLength.ColumnCount];
						for (int l = 0; l < array3.Length; l++)
						{
							array3[l] = dgv_LeftLength[l, list[k]].Value;
						}
						lisCopyRows.Add(array3);
					}
				}
			}
			else if (e.ClickedItem.Text == "插入数据" && lisCopyRows.Count > 0)
			{
				// Inserts blank rows at the computed index, then fills them column by column from
				// the copied values.
				int num = InsertIndex(dgv_LeftLength.CurrentRow.Index);
				dgv_LeftLength.Rows.Insert(num, lisCopyRows.Count);
				for (int m = 0; m < lisCopyRows.Count; m++)
				{
					for (int n = 0; n < lisCopyRows[m].Length; n++)
					{
						dgv_LeftLength[n, m + num].Value = lisCopyRows[m][n];
					}
				}
			}
		}

		/// <summary>
		/// With several rows selected, uses the first and last SelectedRows entries: indices 3 then
		/// 5 give 6, 6 then 3 give 3. The result is capped at RowCount - 1, so inserts never land
		/// after the placeholder; with one or no selected row, the current row index is returned
		/// unchanged.
		/// </summary>
		protected int InsertIndex(int row)
		{
			if (dgv_LeftLength.SelectedRows.Count > 1)
			{
				int index = dgv_LeftLength.SelectedRows[0].Index;
				int index2 = dgv_LeftLength.SelectedRows[dgv_LeftLength.SelectedRows.Count - 1].Index;
				row = ((index2 >= index) ? (index2 + 1) : index2);
				if (row > dgv_LeftLength.RowCount - 1)
				{
					row--;
				}
			}
			return row;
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
		/// Wiring notes: the recognise button calls btn_Close_Click, the refresh button calls
		/// btnReset_Click, and Shown calls btnBanAdd_Click, so the grid reloads every time the form
		/// appears.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			this.button1 = new System.Windows.Forms.Button();
			this.btnBanAdd = new System.Windows.Forms.Button();
			this.dgv_LeftLength = new System.Windows.Forms.DataGridView();
			this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgv_LeftLength)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.button1.ForeColor = System.Drawing.Color.Blue;
			this.button1.Location = new System.Drawing.Point(12, 12);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(85, 26);
			this.button1.TabIndex = 1;
			this.button1.Text = "识别配筋率";
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new System.EventHandler(this.btn_Close_Click);
			// 
			// btnBanAdd
			// 
			this.btnBanAdd.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnBanAdd.ForeColor = System.Drawing.Color.Blue;
			this.btnBanAdd.Location = new System.Drawing.Point(101, 12);
			this.btnBanAdd.Name = "btnBanAdd";
			this.btnBanAdd.Size = new System.Drawing.Size(60, 26);
			this.btnBanAdd.TabIndex = 4;
			this.btnBanAdd.Text = "刷新";
			this.btnBanAdd.UseVisualStyleBackColor = false;
			this.btnBanAdd.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// dgv_LeftLength
			// 
			dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.dgv_LeftLength.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle;
			this.dgv_LeftLength.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgv_LeftLength.BackgroundColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 10.5F);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgv_LeftLength.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dgv_LeftLength.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgv_LeftLength.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2});
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 10.5F);
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgv_LeftLength.DefaultCellStyle = dataGridViewCellStyle3;
			this.dgv_LeftLength.Location = new System.Drawing.Point(12, 44);
			this.dgv_LeftLength.Name = "dgv_LeftLength";
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("宋体", 10.5F);
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgv_LeftLength.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			this.dgv_LeftLength.RowHeadersWidth = 35;
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle5.Font = new System.Drawing.Font("微软雅黑", 10.5F);
			this.dgv_LeftLength.RowsDefaultCellStyle = dataGridViewCellStyle5;
			this.dgv_LeftLength.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("微软雅黑", 10.5F);
			this.dgv_LeftLength.RowTemplate.Height = 23;
			this.dgv_LeftLength.Size = new System.Drawing.Size(329, 268);
			this.dgv_LeftLength.TabIndex = 5;
			this.dgv_LeftLength.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_LeftLength_CellMouseDown);
			// 
			// Column1
			// 
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.Column1.DefaultCellStyle = dataGridViewCellStyle6;
			this.Column1.HeaderText = "钢筋简图";
			this.Column1.Name = "Column1";
			this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column1.Width = 80;
			// 
			// Column2
			// 
			dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			this.Column2.DefaultCellStyle = dataGridViewCellStyle7;
			this.Column2.HeaderText = "排距";
			this.Column2.Name = "Column2";
			this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column2.Width = 200;
			// 
			// btnSave
			// 
			this.btnSave.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnSave.ForeColor = System.Drawing.Color.Blue;
			this.btnSave.Location = new System.Drawing.Point(229, 12);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(60, 26);
			this.btnSave.TabIndex = 8;
			this.btnSave.Text = "另存为";
			this.btnSave.UseVisualStyleBackColor = false;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnOpen
			// 
			this.btnOpen.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnOpen.ForeColor = System.Drawing.Color.Blue;
			this.btnOpen.Location = new System.Drawing.Point(165, 12);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(60, 26);
			this.btnOpen.TabIndex = 7;
			this.btnOpen.Text = "打开";
			this.btnOpen.UseVisualStyleBackColor = false;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// BanTable
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(345, 324);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.dgv_LeftLength);
			this.Controls.Add(this.btnBanAdd);
			this.Controls.Add(this.button1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BanTable";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "配筋率修改工具";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BanTable_FormClosing);
			this.Load += new System.EventHandler(this.BanTable_Load);
			this.Shown += new System.EventHandler(this.btnBanAdd_Click);
			((System.ComponentModel.ISupportInitialize)(this.dgv_LeftLength)).EndInit();
			this.ResumeLayout(false);

        }
	}
}
