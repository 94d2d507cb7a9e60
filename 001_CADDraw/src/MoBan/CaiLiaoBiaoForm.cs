/*
 * Drives a window that pairs a data grid of rows with a tree view, and saves its state to the
 * shared MuBan.Current object. The constructor builds the controls, restores column widths from
 * the comma-separated MuBan.Current.Lb_lk, totals the visible widths into PWidth, derives the
 * static scale mbjtsf, and fills the tree. Leaving the file-name or scale box checks the text,
 * clears it if invalid, and marks the template as unsaved. Closing only hides the form and writes
 * the widths back to Lb_lk, so one instance and its state live on. The insert button hides the
 * form and hands control to AutoCAD by queuing a command string on the working document.
 */
using System;
using System.IO;
using System.Data;
using System.Management;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CADDraw.MoBan
{
    public partial class CaiLiaoBiaoForm : Form
    {
        private TextBox editTextBox = new TextBox();
        private ContextMenuStrip symbolMenu = new ContextMenuStrip();
        public static float jsbsf = 1f;
        /// <summary>
        /// Set in every constructor run to the width of the column named 编号 minus 40, divided by
        /// MuBan.Current.CC2; for example a width of 120 and CC2 of 40 give 2. Because it is
        /// static, the last form built sets it for all users.
        /// </summary>
        public static float mbjtsf;
        /// <summary>
        /// Static and set true only as the final step of the constructor, after the tree is filled
        /// and the save state is reset.
        /// </summary>
        private static bool isLoaded;
        /// <summary>
        /// Starts at -1, below any valid DataGridView row index.
        /// </summary>
        private int lastRowIndex = -1;
        private int lastColumnIndex;
        private int defaultSize = 30;
        /// <summary>
        /// Holds one width per grid column, sized and filled in the constructor; FormClosing joins
        /// it into Lb_lk, so its order must match the column order.
        /// </summary>
        private int[] columnWidths;
        private int startX;
        private int startY;
        private string currentText = "";
        private int currentColumn;
        protected int SelectedCol;
        protected System.Drawing.Rectangle range;
        protected int dLeft;
        protected int dTop;
        protected int dHeight;
        protected static bool boo_Hide;
        public bool filter = true;
        public bool bool_select;
        private int hoverRow;
        private int hoverColumn;
        private ToolTip toolTip = new ToolTip();
        private static ArrayList sharedList;
        private static System.Data.DataTable sharedTable;
        protected ComboBox comboBox1 = new ComboBox();
        protected CheckBox checkBox1 = new CheckBox();
        private RowProp rowProp;
        private int rowPropIndex;
        protected static System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark);
        private MoBanJianTuForm jianTuForm = new MoBanJianTuForm();
        private ArrayList historyList = new ArrayList();
        private Stack undoStack = new Stack();
        private NPOI_Edit npoiEdit = new NPOI_Edit();
        public ContextMenuStrip MenuStrip2 = new ContextMenuStrip();
        private string[] infoTexts = new string[] { "", "", "", "" };
        private string dataFilePath = MuBan.Current.Lb_path1 + "<unreadable>";
        private string selectedPath;
        private string selectedName;
        private List<System.Data.DataTable> tables;
        private List<string> nameList;
        private List<string> pathList;
        private List<string> keyList;
        private bool firstLoad = true;
        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer1;
        private System.Windows.Forms.Label resetWidthLabel;
        private System.Windows.Forms.Label fileNameLabel;
        private System.Windows.Forms.Label scaleLabel;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.Label libraryLabel;
        private System.Windows.Forms.Label libraryPathLabel;
        private System.Windows.Forms.Label titleLabel;
        private TextBox fileNameTextBox;
        private TextBox scaleTextBox;
        private TreeView treeView1;
        private DataGridView dataGridView1;
        private ToolStrip toolStrip1;
        private ToolStripButton addButton;
        private ToolStripButton exportButton;
        private ToolStripButton insertTableButton;
        private ToolStripButton renumberButton;
        private ToolStripSplitButton drawingSplitButton;
        private ToolStripMenuItem addDrawingMenuItem;
        private ToolStripMenuItem downloadDrawingMenuItem;
        private ToolStripMenuItem manageDrawingMenuItem;
        private ToolStripLabel spacerLabel;
        private ToolStripButton saveButton;
        private ToolStripButton toolStripButton1;
        private ToolStripButton clearButton;
        private ToolStripButton deleteButton;
        private ImageList imageList1;
        private System.Windows.Forms.Label statusLabel;
        private DataGridViewTextBoxColumn colIndex;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colUnitWeight;
        private DataGridViewTextBoxColumn colTotalWeight;
        private DataGridViewTextBoxColumn colAtlas;
        private DataGridViewTextBoxColumn colUnit;
        private DataGridViewTextBoxColumn colMaterial;
        private DataGridViewTextBoxColumn colQuantity;
        private DataGridViewTextBoxColumn colRemark;

        public CaiLiaoBiaoForm()
            : base()
        {
            InitializeComponent(); // 该调用是设计器所必需的。

            // The filter check box and combo box are child controls of the grid, so their
            // locations are in grid coordinates; both start hidden.
            dataGridView1.Controls.Add(checkBox1);
            checkBox1.AutoSize = true;
            checkBox1.BackColor = System.Drawing.Color.White;
            checkBox1.Checked = true;
            checkBox1.CheckState = CheckState.Checked;
            checkBox1.ForeColor = SystemColors.ControlText;
            checkBox1.Location = new System.Drawing.Point(42, 12);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new System.Drawing.Size(15, 14);
            checkBox1.Hide();
            checkBox1.UseVisualStyleBackColor = false;
            checkBox1.Click += FilterCheckBox_Click;

            dataGridView1.Controls.Add(comboBox1);
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(6, 9);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(27, 20);
            this.comboBox1.Hide();
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.FilterComboBox_SelectedIndexChanged);

            // Grid styling is applied before the grid events are wired, so those handlers do not
            // run for the initial setup.
            InitGridStyle();

            dataGridView1.ColumnWidthChanged += dataGridView_ColumnWidthChanged;
            dataGridView1.CellPainting += Grid_CellPainting;
            dataGridView1.CellMouseDown += DataGridView_CellMouseDown;
            dataGridView1.CellDoubleClick += GridView1_CellContentDoubleClick;
            dataGridView1.RowHeightChanged += Grid_RowChanged;
            dataGridView1.MouseDown += MyDataGridView_MouseDown;
            dataGridView1.KeyDown += GridView1_KeyDown;
            dataGridView1.CellEndEdit += GridView1_CellValueChanged;
            fileNameTextBox.Leave += fileNameTextBox_Leave;
            dataGridView1.Scroll += Grid_Scroll;
            // The edit box lives inside the grid and stays hidden until shown over a cell; its key
            // and validation handlers are wired here.
            dataGridView1.Controls.Add(this.editTextBox);
            editTextBox.Visible = false;
            editTextBox.BorderStyle = BorderStyle.None;
            editTextBox.BackColor = System.Drawing.Color.CornflowerBlue;
            editTextBox.PreviewKeyDown += EditBox_PreviewKeyDown;
            editTextBox.Validating += EditBox_Validating;

            symbolMenu.ItemClicked += ContextMenu_ItemClicked;
            dataGridView1.ColumnHeaderMouseClick += Grid_ColumnHeaderMouseClick;
            treeView1.AllowDrop = true;
            treeView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            treeView1.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            treeView1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            treeView1.HideSelection = false;
            treeView1.ItemHeight = 22;
            treeView1.LabelEdit = true;
            treeView1.AfterCheck += BaogaonBiao_FromTreeviewAfterCheck;
            treeView1.AfterCollapse += TreeView_ResetNodeImage;
            treeView1.DrawNode += treeView1_DrawNode;
            treeView1.ItemDrag += TreeView_ItemDrag;
            treeView1.DragDrop += TreeView_DragDrop;
            treeView1.DragEnter += TreeView_DragEnter;
            treeView1.MouseDown += TreeView_MouseDown;
            treeView1.NodeMouseClick += TreeView_NodeMouseClick;
            treeView1.AfterLabelEdit += TreeView_AfterLabelEdit;
            MenuStrip2.ItemClicked += MenuStrip2_ItemClicked;
            // Tree nodes pick their icons by these string keys, so renaming a key breaks any node
            // that refers to it.
            treeView1.ImageList = new ImageList();
            treeView1.ImageList.Images.Add("mulu", Properties.Resources.Image01);
            treeView1.ImageList.Images.Add("h0", Properties.Resources.Image02);
            treeView1.ImageList.Images.Add("h1", Properties.Resources.Image03);
            treeView1.ImageList.Images.Add("h2", Properties.Resources.Image04);
            treeView1.ImageList.Images.Add("h3", Properties.Resources.Image05);
            treeView1.ImageList.Images.Add("h4", Properties.Resources.Image06);
            treeView1.ImageList.Images.Add("h5", Properties.Resources.Image07);
            treeView1.ImageList.Images.Add("file", Properties.Resources.Image08);

            // Looks for the .xml counterpart of Lb_path2 in the Lb_path1 folder; for Lb_path2
            // "a.json" it checks Lb_path1 + "a.xml". The label still shows the .json name when the
            // file exists.
            if (File.Exists(MuBan.Current.Lb_path1 + MuBan.Current.Lb_path2.Replace(".json", ".xml")))
            {
                libraryPathLabel.Text = MuBan.Current.Lb_path2;
            }
            else
            {
                libraryPathLabel.Text = DefaultLibraryText;
            }
            

            // Saved widths are applied only when Lb_lk has exactly one entry per column; with nine
            // columns, "60,120,…" must have nine entries, or else the designer widths stay. A
            // non-numeric entry makes int.Parse throw. PWidth is reset and then summed over
            // visible columns only.
            columnWidths = new int[dataGridView1.ColumnCount];
            string[] str = MuBan.Current.Lb_lk.Split(new char[] { ',' });
            MuBan.Current.PWidth = 0;
            for (int i = 0; i < dataGridView1.ColumnCount; i++)
            {
                if (str.Length == dataGridView1.ColumnCount)
                {
                    dataGridView1.Columns[i].Width = int.Parse(str[i]);
                }
                columnWidths[i] = dataGridView1.Columns[i].Width;
                if (dataGridView1.Columns[i].Visible)
                {
                    MuBan.Current.PWidth += dataGridView1.Columns[i].Width;
                }
            }
            // Uses the width after any saved widths were applied above, so the scale follows the
            // restored layout.
            mbjtsf = (float)(dataGridView1.Columns["编号"].Width - 40) / MuBan.Current.CC2;
            RefreshTreeView();
            // Starts with nothing pending; the text-box Leave handlers turn saving back on.
            saveButton.Enabled = false;
            MuBan.Current.Lb_save = false;
            isLoaded = true;

        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void label_Click(object sender, System.EventArgs e) { }

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void CaiLiaoBiaoForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
// Stores the widths held in columnWidths, then cancels the close so the form is only hidden and
// can be shown again with its grid and tree intact.
MuBan.Current.Lb_lk = string.Join(",", columnWidths);
this.Hide();
e.Cancel = true;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void fileNameTextBox_Leave(object sender, System.EventArgs e) {
// A space is rejected along with the path characters. Any match clears the whole name rather than
// removing the bad characters.
if (fileNameTextBox.Text.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '"', '>', '<', '|', ' ' }) >= 0) {
System.Windows.Forms.MessageBox.Show("文件名不能包含以下的任何字符\\/:*?\"<>|和空格", "提示");
fileNameTextBox.Text = "";
}
// Saving is enabled on every leave, even if the text did not change or was just cleared.
saveButton.Enabled = true;
MuBan.Current.Lb_save = true;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void scaleTextBox_Leave(object sender, System.EventArgs e) {
// Each side must be 1 to 999 with no leading zero: "1:100" passes, while "0:5", "01:5" and
// "1:1000" fail and clear the box.
if (!System.Text.RegularExpressions.Regex.IsMatch(scaleTextBox.Text, @"^[1-9][0-9]{0,2}[:][1-9][0-9]{0,2}$")) {
scaleTextBox.Text = "";
}
saveButton.Enabled = true;
MuBan.Current.Lb_save = true;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void renumberButton_Click(object sender, System.EventArgs e) {
// The table is rebuilt first so that the tree refresh reads the renumbered data.
ToDatatable();
RefreshTreeView();
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void toolButton_Click(object sender, System.EventArgs e) {
// The sender is cast to Label, so this handler works only when raised by a Label; its Name selects
// what FormAdds adds.
FormAdds(((System.Windows.Forms.Label)sender).Name);
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void insertTableButton_Click(object sender, System.EventArgs e) {
// Hiding first keeps the form off the drawing while AutoCAD runs the queued command;
// SendStringToExecute queues the text, so the command runs after this handler returns, without
// echo.
this.Hide();
CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute(InsertTableCommand, true, false, false);
}

    }
}
