using System.Drawing;
using System.Windows.Forms;

namespace IxnoVio
{
    partial class JalmerenUpdateForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JalmerenUpdateForm));
            this.treeView1 = new TreeView();
            this.图形版更新 = new Button();
            this.专业版更新 = new Button();
            this.E筋工具安装 = new Button();
            this.修复E筋网络 = new Button();
            this.label1 = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.模板更新 = new Button();
            this.路桥基建更新 = new Button();
            this.修复料表字体 = new Button();
            this.翻样表更新 = new Button();
            this.checkBox1 = new CheckBox();
            this.textBox1 = new TextBox();
            this.comboBox1 = new ComboBox();
            this.文件搜索 = new Button();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.打开文件位置ToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeView1.CheckBoxes = true;
            this.treeView1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.treeView1.ItemHeight = 25;
            this.treeView1.Location = new Point(12, 12);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(698, 277);
            this.treeView1.TabIndex = 0;
            this.treeView1.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            this.treeView1.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            // 
            // 图形版更新
            // 
            this.图形版更新.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.图形版更新.BackColor = SystemColors.ButtonFace;
            this.图形版更新.Location = new Point(33, 295);
            this.图形版更新.Name = "图形版更新";
            this.图形版更新.Size = new Size(85, 26);
            this.图形版更新.TabIndex = 1;
            this.图形版更新.Text = "图形版更新";
            this.toolTip1.SetToolTip(this.图形版更新, "搜索并更新图形版");
            this.图形版更新.UseVisualStyleBackColor = false;
            this.图形版更新.Click += new System.EventHandler(this.图形版更新_Click);
            // 
            // 专业版更新
            // 
            this.专业版更新.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.专业版更新.BackColor = SystemColors.ButtonFace;
            this.专业版更新.Location = new Point(33, 327);
            this.专业版更新.Name = "专业版更新";
            this.专业版更新.Size = new Size(85, 26);
            this.专业版更新.TabIndex = 2;
            this.专业版更新.Text = "专业版更新";
            this.toolTip1.SetToolTip(this.专业版更新, "搜索并更新专业版");
            this.专业版更新.UseVisualStyleBackColor = false;
            this.专业版更新.Click += new System.EventHandler(this.专业版更新_Click);
            // 
            // E筋工具安装
            // 
            this.E筋工具安装.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.E筋工具安装.BackColor = SystemColors.ButtonFace;
            this.E筋工具安装.Location = new Point(310, 295);
            this.E筋工具安装.Name = "E筋工具安装";
            this.E筋工具安装.Size = new Size(100, 26);
            this.E筋工具安装.TabIndex = 3;
            this.E筋工具安装.Text = "E筋工具安装";
            this.toolTip1.SetToolTip(this.E筋工具安装, "搜索并安装E筋工具");
            this.E筋工具安装.UseVisualStyleBackColor = false;
            this.E筋工具安装.Click += new System.EventHandler(this.E筋工具安装_Click);
            // 
            // 修复E筋网络
            // 
            this.修复E筋网络.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.修复E筋网络.BackColor = SystemColors.ButtonFace;
            this.修复E筋网络.Location = new Point(420, 295);
            this.修复E筋网络.Name = "修复E筋网络";
            this.修复E筋网络.Size = new Size(100, 26);
            this.修复E筋网络.TabIndex = 4;
            this.修复E筋网络.Text = "修复E筋网络";
            this.修复E筋网络.UseVisualStyleBackColor = false;
            this.修复E筋网络.Click += new System.EventHandler(this.修复E筋网络_Click);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.ForeColor = SystemColors.ControlDark;
            this.label1.Location = new Point(47, 357);
            this.label1.Name = "label1";
            this.label1.Size = new Size(11, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "";
            // 
            // 模板更新
            // 
            this.模板更新.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.模板更新.BackColor = SystemColors.ButtonFace;
            this.模板更新.Location = new Point(215, 295);
            this.模板更新.Name = "模板更新";
            this.模板更新.Size = new Size(75, 26);
            this.模板更新.TabIndex = 6;
            this.模板更新.Text = "模板更新";
            this.toolTip1.SetToolTip(this.模板更新, "搜索并更新模板");
            this.模板更新.UseVisualStyleBackColor = false;
            this.模板更新.Click += new System.EventHandler(this.模板更新_Click);
            // 
            // 路桥基建更新
            // 
            this.路桥基建更新.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.路桥基建更新.BackColor = SystemColors.ButtonFace;
            this.路桥基建更新.Location = new Point(215, 327);
            this.路桥基建更新.Name = "路桥基建更新";
            this.路桥基建更新.Size = new Size(75, 26);
            this.路桥基建更新.TabIndex = 7;
            this.路桥基建更新.Text = "路桥基建更新";
            this.toolTip1.SetToolTip(this.路桥基建更新, "搜索并更新路桥基建");
            this.路桥基建更新.UseVisualStyleBackColor = false;
            this.路桥基建更新.Click += new System.EventHandler(this.路桥基建更新_Click);
            // 
            // 修复料表字体
            // 
            this.修复料表字体.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.修复料表字体.BackColor = SystemColors.ButtonFace;
            this.修复料表字体.Location = new Point(420, 327);
            this.修复料表字体.Name = "修复料表字体";
            this.修复料表字体.Size = new Size(100, 26);
            this.修复料表字体.TabIndex = 9;
            this.修复料表字体.Text = "修复料表字体";
            this.toolTip1.SetToolTip(this.修复料表字体, "安装料表所需字体");
            this.修复料表字体.UseVisualStyleBackColor = false;
            this.修复料表字体.Click += new System.EventHandler(this.修复料表字体_Click);
            // 
            // 翻样表更新
            // 
            this.翻样表更新.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.翻样表更新.BackColor = SystemColors.ButtonFace;
            this.翻样表更新.Location = new Point(124, 295);
            this.翻样表更新.Name = "翻样表更新";
            this.翻样表更新.Size = new Size(85, 26);
            this.翻样表更新.TabIndex = 10;
            this.翻样表更新.Text = "翻样表更新";
            this.toolTip1.SetToolTip(this.翻样表更新, "搜索并更新翻样表");
            this.翻样表更新.UseVisualStyleBackColor = false;
            this.翻样表更新.Click += new System.EventHandler(this.翻样表更新_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = CheckState.Checked;
            this.checkBox1.Location = new Point(320, 333);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(78, 16);
            this.checkBox1.TabIndex = 8;
            this.checkBox1.Text = "附加选项";
            this.toolTip1.SetToolTip(this.checkBox1, "安装工具时的附加选项");
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            this.textBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textBox1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.textBox1.Location = new Point(550, 298);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(142, 23);
            this.textBox1.TabIndex = 13;
            this.textBox1.TextAlign = HorizontalAlignment.Center;
            this.toolTip1.SetToolTip(this.textBox1, "输入要搜索的文件名，可使用 * 通配符");
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.comboBox1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(550, 327);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(61, 22);
            this.comboBox1.TabIndex = 12;
            this.toolTip1.SetToolTip(this.comboBox1, "选择驱动器，留空搜索全部");
            // 
            // 文件搜索
            // 
            this.文件搜索.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.文件搜索.BackColor = SystemColors.ButtonFace;
            this.文件搜索.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.文件搜索.Location = new Point(617, 325);
            this.文件搜索.Name = "文件搜索";
            this.文件搜索.Size = new Size(75, 26);
            this.文件搜索.TabIndex = 11;
            this.文件搜索.Text = "文件搜索";
            this.toolTip1.SetToolTip(this.文件搜索, "按文件名搜索文件");
            this.文件搜索.UseVisualStyleBackColor = false;
            this.文件搜索.Click += new System.EventHandler(this.文件搜索_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.打开文件位置ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(149, 26);
            this.contextMenuStrip1.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            // 
            // 打开文件位置ToolStripMenuItem
            // 
            this.打开文件位置ToolStripMenuItem.Name = "打开文件位置ToolStripMenuItem";
            this.打开文件位置ToolStripMenuItem.Size = new Size(148, 22);
            this.打开文件位置ToolStripMenuItem.Text = "打开文件位置";
            // 
            // JalmerenUpdateForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(722, 374);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.文件搜索);
            this.Controls.Add(this.翻样表更新);
            this.Controls.Add(this.修复料表字体);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.路桥基建更新);
            this.Controls.Add(this.模板更新);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.修复E筋网络);
            this.Controls.Add(this.E筋工具安装);
            this.Controls.Add(this.专业版更新);
            this.Controls.Add(this.图形版更新);
            this.Controls.Add(this.treeView1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JalmerenUpdateForm";
            this.Text = "E筋工具安装";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TreeView treeView1;
        private Button 图形版更新;
        private Button 专业版更新;
        private Button E筋工具安装;
        private Button 修复E筋网络;
        private Label label1;
        private ToolTip toolTip1;
        private Button 模板更新;
        private Button 路桥基建更新;
        private CheckBox checkBox1;
        private Button 修复料表字体;
        private Button 翻样表更新;
        private TextBox textBox1;
        private ComboBox comboBox1;
        private Button 文件搜索;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 打开文件位置ToolStripMenuItem;
    }
}
