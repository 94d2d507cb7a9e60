using System.Windows.Forms;

namespace CADDraw.Control
{
	public partial class Ban : UserControl
	{
		/// <summary>
		/// 底稿和钢筋配置：属性表 gd_Data 和其下的按钮；控件与处理函数按各自的用途配对
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gd_Data = new System.Windows.Forms.PropertyGrid();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.oneUnitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.DownkeyValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.SavetoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
			this.piLiangShuaXinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.miJianToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.btnPickDJ = new System.Windows.Forms.Button();
			this.btnSelBanType = new System.Windows.Forms.Button();
			this.btn_RoofBan = new System.Windows.Forms.Button();
			this.btnBanCopyFor = new System.Windows.Forms.Button();
			this.btnSelDiJin = new System.Windows.Forms.Button();
			this.btnArcBan = new System.Windows.Forms.Button();
			this.btnBanPickUp = new System.Windows.Forms.Button();
			this.btn_NGJ = new System.Windows.Forms.Button();
			this.btn_NGJboth = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.btnBanCopy = new System.Windows.Forms.Button();
			this.btn_Gujia = new System.Windows.Forms.Button();
			this.btn_DJ_Length = new System.Windows.Forms.Button();
			this.btn_DataSelect = new System.Windows.Forms.Button();
			this.chk_IsMJ = new System.Windows.Forms.CheckBox();
			this.chk_OnlyDraw = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// gd_Data
			this.gd_Data.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gd_Data.ContextMenuStrip = this.contextMenuStrip1;
			this.gd_Data.Location = new System.Drawing.Point(0, 0);
			this.gd_Data.Name = "gd_Data";
			this.gd_Data.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.gd_Data.Size = new System.Drawing.Size(250, 380);
			this.gd_Data.TabIndex = 0;
			this.gd_Data.ToolbarVisible = false;
			// contextMenuStrip1
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenuItem1,
			this.toolStripMenuItem2,
			this.oneUnitToolStripMenuItem,
			this.DownkeyValueToolStripMenuItem,
			this.SavetoolStripMenuItem,
			this.toolStripMenuItem4,
			this.toolStripMenuItem5,
			this.piLiangShuaXinToolStripMenuItem,
			this.miJianToolStripMenuItem2});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(161, 202);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.MenuOpening);
			// toolStripMenuItem1
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(160, 22);
			this.toolStripMenuItem1.Text = "格子";
			this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
			// toolStripMenuItem2
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(160, 22);
			this.toolStripMenuItem2.Text = "修改板厚";
			this.toolStripMenuItem2.Click += new System.EventHandler(this.ChangeThickness_Click);
			// oneUnitToolStripMenuItem
			this.oneUnitToolStripMenuItem.Name = "oneUnitToolStripMenuItem";
			this.oneUnitToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
			this.oneUnitToolStripMenuItem.Text = "拾取配筋文字";
			this.oneUnitToolStripMenuItem.Click += new System.EventHandler(this.PickThicknessText_Click);
			// DownkeyValueToolStripMenuItem
			this.DownkeyValueToolStripMenuItem.Name = "DownkeyValueToolStripMenuItem";
			this.DownkeyValueToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
			this.DownkeyValueToolStripMenuItem.Text = "修改已绘钢筋取整";
			this.DownkeyValueToolStripMenuItem.Click += new System.EventHandler(this.FixCutCount_Click);
			// SavetoolStripMenuItem
			this.SavetoolStripMenuItem.Name = "SavetoolStripMenuItem";
			this.SavetoolStripMenuItem.Size = new System.Drawing.Size(160, 22);
			this.SavetoolStripMenuItem.Text = "按上次类型绘制降板/洞口";
			this.SavetoolStripMenuItem.Click += new System.EventHandler(this.DrawBorder_Click);
			// toolStripMenuItem4
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(160, 22);
			this.toolStripMenuItem4.Text = "合并加腋筋";
			this.toolStripMenuItem4.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
			// toolStripMenuItem5
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(160, 22);
			this.toolStripMenuItem5.Text = "绘制降板";
			this.toolStripMenuItem5.Click += new System.EventHandler(this.SetBorderTypeX_Click);
			// piLiangShuaXinToolStripMenuItem
			this.piLiangShuaXinToolStripMenuItem.Name = "piLiangShuaXinToolStripMenuItem";
			this.piLiangShuaXinToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
			this.piLiangShuaXinToolStripMenuItem.Text = "修改降板高差";
			this.piLiangShuaXinToolStripMenuItem.Click += new System.EventHandler(this.LastCommand_Click);
			// miJianToolStripMenuItem2
			this.miJianToolStripMenuItem2.Name = "miJianToolStripMenuItem2";
			this.miJianToolStripMenuItem2.Size = new System.Drawing.Size(160, 22);
			this.miJianToolStripMenuItem2.Text = "绘制洞口";
			this.miJianToolStripMenuItem2.Click += new System.EventHandler(this.SetBorderTypeY_Click);
			// btnPickDJ
			this.btnPickDJ.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnPickDJ.Location = new System.Drawing.Point(3, 386);
			this.btnPickDJ.Name = "btnPickDJ";
			this.btnPickDJ.Size = new System.Drawing.Size(80, 23);
			this.btnPickDJ.TabIndex = 1;
			this.btnPickDJ.Text = "点布底筋";
			this.btnPickDJ.UseVisualStyleBackColor = true;
			this.btnPickDJ.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnPointToDjMouseClick);
			// btnSelBanType
			this.btnSelBanType.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnSelBanType.Location = new System.Drawing.Point(85, 386);
			this.btnSelBanType.Name = "btnSelBanType";
			this.btnSelBanType.Size = new System.Drawing.Size(80, 23);
			this.btnSelBanType.TabIndex = 2;
			this.btnSelBanType.Text = "异形板";
			this.toolTip1.SetToolTip(this.btnSelBanType, "右键只绘制板边");
			this.btnSelBanType.UseVisualStyleBackColor = true;
			this.btnSelBanType.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnYiXingBanMouseClick);
			// btn_RoofBan
			this.btn_RoofBan.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btn_RoofBan.Location = new System.Drawing.Point(167, 386);
			this.btn_RoofBan.Name = "btn_RoofBan";
			this.btn_RoofBan.Size = new System.Drawing.Size(80, 23);
			this.btn_RoofBan.TabIndex = 3;
			this.btn_RoofBan.Text = "矩形底筋";
			this.btn_RoofBan.UseVisualStyleBackColor = true;
			this.btn_RoofBan.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRectDJ_MouseDown);
			// btnBanCopyFor
			this.btnBanCopyFor.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnBanCopyFor.Location = new System.Drawing.Point(3, 412);
			this.btnBanCopyFor.Name = "btnBanCopyFor";
			this.btnBanCopyFor.Size = new System.Drawing.Size(80, 23);
			this.btnBanCopyFor.TabIndex = 4;
			this.btnBanCopyFor.Text = "拾取底筋";
			this.toolTip1.SetToolTip(this.btnBanCopyFor, "右键门框底筋");
			this.btnBanCopyFor.UseVisualStyleBackColor = true;
			this.btnBanCopyFor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBanCopyFor_MouseDown);
			// btnSelDiJin
			this.btnSelDiJin.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnSelDiJin.Location = new System.Drawing.Point(85, 412);
			this.btnSelDiJin.Name = "btnSelDiJin";
			this.btnSelDiJin.Size = new System.Drawing.Size(80, 23);
			this.btnSelDiJin.TabIndex = 5;
			this.btnSelDiJin.Text = "底图图层";
			this.btnSelDiJin.UseVisualStyleBackColor = true;
			this.btnSelDiJin.Click += new System.EventHandler(this.btnDJLayers_Click);
			// btnArcBan
			this.btnArcBan.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnArcBan.Location = new System.Drawing.Point(167, 412);
			this.btnArcBan.Name = "btnArcBan";
			this.btnArcBan.Size = new System.Drawing.Size(80, 23);
			this.btnArcBan.TabIndex = 6;
			this.btnArcBan.Text = "优化多段线";
			this.toolTip1.SetToolTip(this.btnArcBan, "删除多段线的多余顶点");
			this.btnArcBan.UseVisualStyleBackColor = true;
			this.btnArcBan.Click += new System.EventHandler(this.button3_Click);
			// btnBanPickUp
			this.btnBanPickUp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnBanPickUp.Location = new System.Drawing.Point(3, 438);
			this.btnBanPickUp.Name = "btnBanPickUp";
			this.btnBanPickUp.Size = new System.Drawing.Size(80, 23);
			this.btnBanPickUp.TabIndex = 7;
			this.btnBanPickUp.Text = "盖筋";
			this.toolTip1.SetToolTip(this.btnBanPickUp, "右键异形盖筋");
			this.btnBanPickUp.UseVisualStyleBackColor = true;
			this.btnBanPickUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PickGaiJin_MouseClick);
			// btn_NGJ
			this.btn_NGJ.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btn_NGJ.Location = new System.Drawing.Point(85, 438);
			this.btn_NGJ.Name = "btn_NGJ";
			this.btn_NGJ.Size = new System.Drawing.Size(80, 23);
			this.btn_NGJ.TabIndex = 8;
			this.btn_NGJ.Text = "识别盖筋";
			this.toolTip1.SetToolTip(this.btn_NGJ, "右键重选图层");
			this.btn_NGJ.UseVisualStyleBackColor = true;
			this.btn_NGJ.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BanJianJiaJin_MouseClick);
			// btn_NGJboth
			this.btn_NGJboth.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btn_NGJboth.Location = new System.Drawing.Point(167, 438);
			this.btn_NGJboth.Name = "btn_NGJboth";
			this.btn_NGJboth.Size = new System.Drawing.Size(80, 23);
			this.btn_NGJboth.TabIndex = 9;
			this.btn_NGJboth.Text = "点布加腋板";
			this.toolTip1.SetToolTip(this.btn_NGJboth, "右键绘制板边");
			this.btn_NGJboth.UseVisualStyleBackColor = true;
			this.btn_NGJboth.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DianBuJiaYeBanClick);
			// button1
			this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.button1.Location = new System.Drawing.Point(3, 464);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 23);
			this.button1.TabIndex = 10;
			this.button1.Text = "分布筋";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// btnBanCopy
			this.btnBanCopy.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnBanCopy.Location = new System.Drawing.Point(85, 464);
			this.btnBanCopy.Name = "btnBanCopy";
			this.btnBanCopy.Size = new System.Drawing.Size(80, 23);
			this.btnBanCopy.TabIndex = 11;
			this.btnBanCopy.Text = "文字转分布筋";
			this.btnBanCopy.UseVisualStyleBackColor = true;
			this.btnBanCopy.Click += new System.EventHandler(this.button2_Click);
			// btn_Gujia
			this.btn_Gujia.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btn_Gujia.Location = new System.Drawing.Point(167, 464);
			this.btn_Gujia.Name = "btn_Gujia";
			this.btn_Gujia.Size = new System.Drawing.Size(80, 23);
			this.btn_Gujia.TabIndex = 12;
			this.btn_Gujia.Text = "导出下料";
			this.toolTip1.SetToolTip(this.btn_Gujia, "右键按切刀导出");
			this.btn_Gujia.UseVisualStyleBackColor = true;
			this.btn_Gujia.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btn_Gujia_MouseDown);
			// btn_DJ_Length
			this.btn_DJ_Length.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btn_DJ_Length.Location = new System.Drawing.Point(3, 490);
			this.btn_DJ_Length.Name = "btn_DJ_Length";
			this.btn_DJ_Length.Size = new System.Drawing.Size(80, 23);
			this.btn_DJ_Length.TabIndex = 13;
			this.btn_DJ_Length.Text = "编号";
			this.toolTip1.SetToolTip(this.btn_DJ_Length, "右键从AB1开始");
			this.btn_DJ_Length.UseVisualStyleBackColor = true;
			this.btn_DJ_Length.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btn_DJ_Length_MouseDown);
			// btn_DataSelect
			this.btn_DataSelect.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btn_DataSelect.Location = new System.Drawing.Point(85, 490);
			this.btn_DataSelect.Name = "btn_DataSelect";
			this.btn_DataSelect.Size = new System.Drawing.Size(80, 23);
			this.btn_DataSelect.TabIndex = 14;
			this.btn_DataSelect.Text = "配筋率";
			this.btn_DataSelect.UseVisualStyleBackColor = true;
			this.btn_DataSelect.Click += new System.EventHandler(this.btn_DataSelect_Click);
			// chk_IsMJ
			this.chk_IsMJ.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.chk_IsMJ.AutoSize = true;
			this.chk_IsMJ.Location = new System.Drawing.Point(167, 494);
			this.chk_IsMJ.Name = "chk_IsMJ";
			this.chk_IsMJ.TabIndex = 15;
			this.chk_IsMJ.Text = "面筋";
			this.chk_IsMJ.UseVisualStyleBackColor = true;
			this.chk_IsMJ.CheckedChanged += new System.EventHandler(this.MJCheckBox_CheckedChanged);
			// chk_OnlyDraw
			this.chk_OnlyDraw.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.chk_OnlyDraw.AutoSize = true;
			this.chk_OnlyDraw.Location = new System.Drawing.Point(3, 520);
			this.chk_OnlyDraw.Name = "chk_OnlyDraw";
			this.chk_OnlyDraw.TabIndex = 16;
			this.chk_OnlyDraw.Text = "查配筋表";
			this.chk_OnlyDraw.UseVisualStyleBackColor = true;
			this.chk_OnlyDraw.CheckedChanged += new System.EventHandler(this.chk_OnlyDraw_CheckedChanged);
			// Ban
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.btnPickDJ);
			this.Controls.Add(this.btnSelBanType);
			this.Controls.Add(this.btn_RoofBan);
			this.Controls.Add(this.btnBanCopyFor);
			this.Controls.Add(this.btnSelDiJin);
			this.Controls.Add(this.btnArcBan);
			this.Controls.Add(this.btnBanPickUp);
			this.Controls.Add(this.btn_NGJ);
			this.Controls.Add(this.btn_NGJboth);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.btnBanCopy);
			this.Controls.Add(this.btn_Gujia);
			this.Controls.Add(this.btn_DJ_Length);
			this.Controls.Add(this.btn_DataSelect);
			this.Controls.Add(this.chk_IsMJ);
			this.Controls.Add(this.chk_OnlyDraw);
			this.Controls.Add(this.gd_Data);
			this.Name = "Ban";
			this.Size = new System.Drawing.Size(250, 546);
			this.Load += new System.EventHandler(this.Ban_HelpRequested);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
