namespace CADDraw.MoBan
{
    // The designer half of the material table: the other half declares these controls
    // (MoBan/CaiLiaoBiaoForm.cs) and wires most of their events in the constructor;
    // here they are created and laid out, and the toolbar buttons wired to the handlers that name them.
    public partial class CaiLiaoBiaoForm
    {
        private System.Windows.Forms.ToolStripButton undoButton;
        private System.Windows.Forms.ToolStripButton reworkButton;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.addButton = new System.Windows.Forms.ToolStripButton();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.undoButton = new System.Windows.Forms.ToolStripButton();
            this.reworkButton = new System.Windows.Forms.ToolStripButton();
            this.renumberButton = new System.Windows.Forms.ToolStripButton();
            this.exportButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.insertTableButton = new System.Windows.Forms.ToolStripButton();
            this.drawingSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.addDrawingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadDrawingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manageDrawingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spacerLabel = new System.Windows.Forms.ToolStripLabel();
            this.clearButton = new System.Windows.Forms.ToolStripButton();
            this.deleteButton = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.libraryLabel = new System.Windows.Forms.Label();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.titleLabel = new System.Windows.Forms.Label();
            this.libraryPathLabel = new System.Windows.Forms.Label();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.scaleLabel = new System.Windows.Forms.Label();
            this.scaleTextBox = new System.Windows.Forms.TextBox();
            this.infoLabel = new System.Windows.Forms.Label();
            this.resetWidthLabel = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAtlas = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnitWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTotalWeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMaterial = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRemark = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusLabel = new System.Windows.Forms.Label();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addButton,
            this.saveButton,
            this.undoButton,
            this.reworkButton,
            this.renumberButton,
            this.exportButton,
            this.toolStripButton1,
            this.insertTableButton,
            this.drawingSplitButton,
            this.spacerLabel,
            this.clearButton,
            this.deleteButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1000, 25);
            this.toolStrip1.TabIndex = 0;
            // 
            // addButton
            // 
            this.addButton.Name = "addButton";
            this.addButton.Text = "新增";
            // 
            // saveButton
            // 
            this.saveButton.Name = "saveButton";
            this.saveButton.Text = "保存";
            this.saveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // undoButton
            // 
            this.undoButton.Name = "undoButton";
            this.undoButton.Text = "撤销";
            this.undoButton.Click += new System.EventHandler(this.UndoButton_Click);
            // 
            // reworkButton
            // 
            this.reworkButton.Name = "reworkButton";
            this.reworkButton.Text = "重做";
            this.reworkButton.Click += new System.EventHandler(this.ReworkButton_Click);
            // 
            // renumberButton
            // 
            this.renumberButton.Name = "renumberButton";
            this.renumberButton.Text = "刷新目录";
            this.renumberButton.Click += new System.EventHandler(this.renumberButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.Name = "exportButton";
            this.exportButton.Text = "导出Excel";
            this.exportButton.Click += new System.EventHandler(this.ExportExcelButton_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Text = "打印预览";
            this.toolStripButton1.Click += new System.EventHandler(this.PrintPreviewButton_Click);
            // 
            // insertTableButton
            // 
            this.insertTableButton.Name = "insertTableButton";
            this.insertTableButton.Text = "插入表格";
            this.insertTableButton.Click += new System.EventHandler(this.insertTableButton_Click);
            // 
            // drawingSplitButton
            // 
            this.drawingSplitButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDrawingMenuItem,
            this.downloadDrawingMenuItem,
            this.manageDrawingMenuItem});
            this.drawingSplitButton.Name = "drawingSplitButton";
            this.drawingSplitButton.Text = "图纸";
            // 
            // addDrawingMenuItem
            // 
            this.addDrawingMenuItem.Name = "addDrawingMenuItem";
            this.addDrawingMenuItem.Text = "添加图纸";
            // 
            // downloadDrawingMenuItem
            // 
            this.downloadDrawingMenuItem.Name = "downloadDrawingMenuItem";
            this.downloadDrawingMenuItem.Text = "下载图纸";
            // 
            // manageDrawingMenuItem
            // 
            this.manageDrawingMenuItem.Name = "manageDrawingMenuItem";
            this.manageDrawingMenuItem.Text = "管理图纸";
            // 
            // spacerLabel
            // 
            this.spacerLabel.Name = "spacerLabel";
            this.spacerLabel.Text = "  ";
            // 
            // clearButton
            // 
            this.clearButton.Name = "clearButton";
            this.clearButton.Text = "清空";
            // 
            // deleteButton
            // 
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Text = "删除";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1.Controls.Add(this.libraryLabel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer1.Panel2.Controls.Add(this.statusLabel);
            this.splitContainer1.Panel2.Controls.Add(this.resetWidthLabel);
            this.splitContainer1.Panel2.Controls.Add(this.infoLabel);
            this.splitContainer1.Panel2.Controls.Add(this.scaleTextBox);
            this.splitContainer1.Panel2.Controls.Add(this.scaleLabel);
            this.splitContainer1.Panel2.Controls.Add(this.fileNameTextBox);
            this.splitContainer1.Panel2.Controls.Add(this.fileNameLabel);
            this.splitContainer1.Panel2.Controls.Add(this.libraryPathLabel);
            this.splitContainer1.Panel2.Controls.Add(this.titleLabel);
            this.splitContainer1.Size = new System.Drawing.Size(1000, 675);
            this.splitContainer1.SplitterDistance = 220;
            this.splitContainer1.TabIndex = 1;
            // 
            // libraryLabel
            // 
            this.libraryLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.libraryLabel.Name = "libraryLabel";
            this.libraryLabel.Size = new System.Drawing.Size(220, 22);
            this.libraryLabel.Text = "材料表目录";
            // 
            // treeView1
            // 
            this.treeView1.Location = new System.Drawing.Point(0, 24);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(220, 651);
            this.treeView1.TabIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new System.Drawing.Point(6, 6);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Text = "材料表:";
            // 
            // libraryPathLabel
            // 
            this.libraryPathLabel.AutoSize = true;
            this.libraryPathLabel.Location = new System.Drawing.Point(60, 6);
            this.libraryPathLabel.Name = "libraryPathLabel";
            this.libraryPathLabel.Text = "未命名";
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.AutoSize = true;
            this.fileNameLabel.Location = new System.Drawing.Point(6, 34);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Text = "编号:";
            // 
            // fileNameTextBox
            // 
            this.fileNameTextBox.Location = new System.Drawing.Point(60, 30);
            this.fileNameTextBox.Name = "fileNameTextBox";
            this.fileNameTextBox.Size = new System.Drawing.Size(200, 21);
            this.fileNameTextBox.TabIndex = 1;
            // 
            // scaleLabel
            // 
            this.scaleLabel.AutoSize = true;
            this.scaleLabel.Location = new System.Drawing.Point(280, 34);
            this.scaleLabel.Name = "scaleLabel";
            this.scaleLabel.Text = "比例:";
            // 
            // scaleTextBox
            // 
            this.scaleTextBox.Location = new System.Drawing.Point(330, 30);
            this.scaleTextBox.Name = "scaleTextBox";
            this.scaleTextBox.Size = new System.Drawing.Size(80, 21);
            this.scaleTextBox.TabIndex = 2;
            this.scaleTextBox.Leave += new System.EventHandler(this.scaleTextBox_Leave);
            // 
            // infoLabel
            // 
            this.infoLabel.AutoSize = true;
            this.infoLabel.Location = new System.Drawing.Point(430, 34);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Text = "Ctrl+1..6 缩放, Ctrl+D 复制行, Ctrl+- 删除行, Ctrl++ 插入行";
            // 
            // resetWidthLabel
            // 
            this.resetWidthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.resetWidthLabel.AutoSize = true;
            this.resetWidthLabel.Location = new System.Drawing.Point(700, 34);
            this.resetWidthLabel.Name = "resetWidthLabel";
            this.resetWidthLabel.Text = "";
            // 
            // dataGridView1
            // 
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colName,
            this.colQuantity,
            this.colAtlas,
            this.colUnitWeight,
            this.colTotalWeight,
            this.colMaterial,
            this.colUnit,
            this.colRemark});
            this.dataGridView1.Location = new System.Drawing.Point(0, 58);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(776, 595);
            this.dataGridView1.TabIndex = 3;
            // 
            // colIndex
            // 
            this.colIndex.HeaderText = "序号";
            this.colIndex.Name = "序号";
            this.colIndex.Width = 50;
            // 
            // colName
            // 
            this.colName.HeaderText = "名称";
            this.colName.Name = "名称";
            this.colName.Width = 100;
            // 
            // colQuantity
            // 
            this.colQuantity.HeaderText = "数量";
            this.colQuantity.Name = "数量";
            this.colQuantity.Width = 60;
            // 
            // colAtlas
            // 
            this.colAtlas.HeaderText = "简图";
            this.colAtlas.Name = "编号";
            this.colAtlas.Width = 240;
            // 
            // colUnitWeight
            // 
            this.colUnitWeight.HeaderText = "面积";
            this.colUnitWeight.Name = "面积";
            this.colUnitWeight.Width = 70;
            // 
            // colTotalWeight
            // 
            this.colTotalWeight.HeaderText = "总面积";
            this.colTotalWeight.Name = "总面积";
            this.colTotalWeight.Width = 70;
            // 
            // colMaterial
            // 
            this.colMaterial.HeaderText = "备注";
            this.colMaterial.Name = "备注";
            this.colMaterial.Width = 120;
            // 
            // colUnit
            // 
            this.colUnit.HeaderText = "内容";
            this.colUnit.Name = "内容";
            this.colUnit.Visible = false;
            // 
            // colRemark
            // 
            this.colRemark.HeaderText = "数据";
            this.colRemark.Name = "数据";
            // 
            // statusLabel
            // 
            this.statusLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(776, 20);
            this.statusLabel.Text = "";
            // 
            // CaiLiaoBiaoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "CaiLiaoBiaoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "材料表";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CaiLiaoBiaoForm_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
