using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw;
using CADDraw.MoBan;

namespace CADDraw.Control
{
    /// <summary>
    /// 模板操作窗口用户控件
    /// </summary>
    public partial class MuBanTool : System.Windows.Forms.UserControl
    {
        private class LineEntry
        {
            public int Index;
            public Line SourceLine;
            public LineEntry(Line a)
            { SourceLine = a; }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.drawPipeButton = new System.Windows.Forms.Button();
            this.drawBoxButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.previewFrameButton = new System.Windows.Forms.Button();
            this.editFrameButton = new System.Windows.Forms.Button();
            this.generateDetailButton = new System.Windows.Forms.Button();
            this.drawCableButton = new System.Windows.Forms.Button();
            this.editDetailButton = new System.Windows.Forms.Button();
            this.lightingGridButton = new System.Windows.Forms.Button();
            this.previewDeviceButton = new System.Windows.Forms.Button();
            this.editDeviceButton = new System.Windows.Forms.Button();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.gridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.drawStartFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.drawEndFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editFilterItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editExcludeItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editExternalItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertInternalItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertExternalItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearInternalItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearExternalItemMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commentInternalBlockMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uncommentInternalBlockMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editSpareButton = new System.Windows.Forms.Button();
            this.generateSpareButton = new System.Windows.Forms.Button();
            this.previewSpareButton = new System.Windows.Forms.Button();
            this.gridContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // New_PIPE
            // 
            this.drawPipeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.drawPipeButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.drawPipeButton.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.drawPipeButton.Location = new System.Drawing.Point(165, 473);
            this.drawPipeButton.Name = "New_PIPE";
            this.drawPipeButton.Size = new System.Drawing.Size(75, 25);
            this.drawPipeButton.TabIndex = 129;
            this.drawPipeButton.Text = "画钢管";
            this.toolTip.SetToolTip(this.drawPipeButton, "按一下画钢管，可按多次，\r\n右键或单击右键结束画钢管。\r\n\r\n快捷指令：HD");
            this.drawPipeButton.UseVisualStyleBackColor = false;
            this.drawPipeButton.Click += new System.EventHandler(this.DrawPipeButton_Click);
            // 
            // New_EBOX
            // 
            this.drawBoxButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.drawBoxButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.drawBoxButton.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.drawBoxButton.Location = new System.Drawing.Point(84, 473);
            this.drawBoxButton.Name = "New_EBOX";
            this.drawBoxButton.Size = new System.Drawing.Size(75, 25);
            this.drawBoxButton.TabIndex = 128;
            this.drawBoxButton.Text = "画电箱";
            this.toolTip.SetToolTip(this.drawBoxButton, "按一下画电箱，可按多次");
            this.drawBoxButton.UseVisualStyleBackColor = false;
            this.drawBoxButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DrawBoxButton_MouseDown);
            // 
            // button1
            // 
            this.previewFrameButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.previewFrameButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.previewFrameButton.ForeColor = System.Drawing.Color.Blue;
            this.previewFrameButton.Location = new System.Drawing.Point(3, 380);
            this.previewFrameButton.Name = "button1";
            this.previewFrameButton.Size = new System.Drawing.Size(75, 25);
            this.previewFrameButton.TabIndex = 141;
            this.previewFrameButton.Tag = "预览";
            this.previewFrameButton.Text = "预览生成";
            this.toolTip.SetToolTip(this.previewFrameButton, "不会显示红色线：\r\n1.同CAD的UCS相同的方向(东南西北)的框线，\r\n宽度相同即可\r\n2.如果框线都在底帽上， \r\n只选择最前面的宽度方向即可，\r\n如果不在底帽上，\r\n则可通过预览生成再补充宽度。\r\n\r\n自动设置设计和校对");
            this.previewFrameButton.UseVisualStyleBackColor = false;
            this.previewFrameButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewFrameButton_MouseDown);
            // 
            // button2
            // 
            this.editFrameButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.editFrameButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.editFrameButton.ForeColor = System.Drawing.Color.Blue;
            this.editFrameButton.Location = new System.Drawing.Point(84, 380);
            this.editFrameButton.Name = "button2";
            this.editFrameButton.Size = new System.Drawing.Size(75, 25);
            this.editFrameButton.TabIndex = 142;
            this.editFrameButton.Tag = "";
            this.editFrameButton.Text = "编辑图框";
            this.toolTip.SetToolTip(this.editFrameButton, "1.按住鼠标左键移动选中的框线，\r\n方向取决于校对字符的朝向。\r\n\r\n2.按Delete键可以删除框线");
            this.editFrameButton.UseVisualStyleBackColor = false;
            this.editFrameButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EditFrameButton_MouseDown);
            // 
            // button3
            // 
            this.generateDetailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.generateDetailButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.generateDetailButton.ForeColor = System.Drawing.Color.Blue;
            this.generateDetailButton.Location = new System.Drawing.Point(165, 380);
            this.generateDetailButton.Name = "button3";
            this.generateDetailButton.Size = new System.Drawing.Size(75, 25);
            this.generateDetailButton.TabIndex = 145;
            this.generateDetailButton.Tag = "修改";
            this.generateDetailButton.Text = "产生明细";
            this.toolTip.SetToolTip(this.generateDetailButton, "1.按Delete键可以删除明细\r\n2.按鼠标左键选中一个明细，\r\n按住左键移动可移动选择的这个明细，\r\n如果目标位置无空洞则无法移动。\r\n\r\n下方编辑一次脚本操作框线上的一次脚本");
            this.generateDetailButton.UseVisualStyleBackColor = false;
            this.generateDetailButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GenerateDetailButton_MouseDown);
            // 
            // button4
            // 
            this.drawCableButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.drawCableButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.drawCableButton.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.drawCableButton.Location = new System.Drawing.Point(3, 473);
            this.drawCableButton.Name = "button4";
            this.drawCableButton.Size = new System.Drawing.Size(75, 25);
            this.drawCableButton.TabIndex = 151;
            this.drawCableButton.Text = "画钢索";
            this.toolTip.SetToolTip(this.drawCableButton, "按一下画钢索，可按多次");
            this.drawCableButton.UseVisualStyleBackColor = false;
            this.drawCableButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DrawCableButton_MouseDown);
            // 
            // button5
            // 
            this.editDetailButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.editDetailButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.editDetailButton.ForeColor = System.Drawing.Color.Blue;
            this.editDetailButton.Location = new System.Drawing.Point(84, 411);
            this.editDetailButton.Name = "button5";
            this.editDetailButton.Size = new System.Drawing.Size(75, 25);
            this.editDetailButton.TabIndex = 146;
            this.editDetailButton.Text = "编辑明细";
            this.toolTip.SetToolTip(this.editDetailButton, "按住鼠标左键移动选中的明细，\r\n如果目标位置无空洞则无法放置。");
            this.editDetailButton.UseVisualStyleBackColor = false;
            this.editDetailButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EditDetailButton_MouseDown);
            // 
            // frbHSKVfA0
            // 
            this.lightingGridButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lightingGridButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.lightingGridButton.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.lightingGridButton.Location = new System.Drawing.Point(3, 504);
            this.lightingGridButton.Name = "frbHSKVfA0";
            this.lightingGridButton.Size = new System.Drawing.Size(75, 25);
            this.lightingGridButton.TabIndex = 152;
            this.lightingGridButton.Text = "照明分格";
            this.lightingGridButton.UseVisualStyleBackColor = false;
            this.lightingGridButton.Click += new System.EventHandler(this.LightingGridButton_Click);
            // 
            // button1
            // 
            this.previewDeviceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.previewDeviceButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.previewDeviceButton.ForeColor = System.Drawing.Color.Blue;
            this.previewDeviceButton.Location = new System.Drawing.Point(3, 411);
            this.previewDeviceButton.Name = "button1";
            this.previewDeviceButton.Size = new System.Drawing.Size(75, 25);
            this.previewDeviceButton.TabIndex = 147;
            this.previewDeviceButton.Tag = "预览";
            this.previewDeviceButton.Text = "预览设备";
            this.previewDeviceButton.UseVisualStyleBackColor = false;
            this.previewDeviceButton.Click += new System.EventHandler(this.PreviewDeviceButton_Click);
            // 
            // button4
            // 
            this.editDeviceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.editDeviceButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.editDeviceButton.ForeColor = System.Drawing.Color.Blue;
            this.editDeviceButton.Location = new System.Drawing.Point(165, 411);
            this.editDeviceButton.Name = "button4";
            this.editDeviceButton.Size = new System.Drawing.Size(75, 25);
            this.editDeviceButton.TabIndex = 138;
            this.editDeviceButton.Text = "编辑设备";
            this.editDeviceButton.UseVisualStyleBackColor = false;
            this.editDeviceButton.Click += new System.EventHandler(this.EditDeviceButton_Click);
            // 
            // xKqUVJgbNf
            // 
            this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid.CommandsDisabledLinkColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(133)))), ((System.Int32)(((Byte)(133)))), ((System.Int32)(((Byte)(133))))) ;
            this.propertyGrid.ContextMenuStrip = this.gridContextMenu;
            this.propertyGrid.LineColor = System.Drawing.Color.Lavender;
            this.propertyGrid.Location = new System.Drawing.Point(3, 3);
            this.propertyGrid.Name = "xKqUVJgbNf";
            this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid.Size = new System.Drawing.Size(241, 371);
            this.propertyGrid.TabIndex = 144;
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.UseCompatibleTextRendering = true;
            this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid_PropertyValueChanged);
            // 
            // pjbHi13bed
            // 
            this.gridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.drawStartFrameMenuItem,
            this.drawEndFrameMenuItem,
            this.editFilterItemMenuItem,
            this.editExcludeItemMenuItem,
            this.editExternalItemMenuItem,
            this.insertInternalItemMenuItem,
            this.insertExternalItemMenuItem,
            this.clearInternalItemMenuItem,
            this.clearExternalItemMenuItem,
            this.commentInternalBlockMenuItem,
            this.uncommentInternalBlockMenuItem});
            this.gridContextMenu.Name = "pjbHi13bed";
            this.gridContextMenu.Size = new System.Drawing.Size(149, 246);
            this.gridContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.GridContextMenu_Opening);
            // 
            // uPaHvILbc
            // 
            this.drawStartFrameMenuItem.Name = "uPaHvILbc";
            this.drawStartFrameMenuItem.Size = new System.Drawing.Size(148, 22);
            this.drawStartFrameMenuItem.Text = "绘制开始框";
            this.drawStartFrameMenuItem.Click += new System.EventHandler(this.DrawStartFrameMenuItem_Click);
            // 
            // fqpT3TQTk
            // 
            this.drawEndFrameMenuItem.Name = "fqpT3TQTk";
            this.drawEndFrameMenuItem.Size = new System.Drawing.Size(148, 22);
            this.drawEndFrameMenuItem.Text = "绘制结束框";
            this.drawEndFrameMenuItem.Click += new System.EventHandler(this.DrawEndFrameMenuItem_Click);
            // 
            // CzET1n0OQ
            // 
            this.editFilterItemMenuItem.Name = "CzET1n0OQ";
            this.editFilterItemMenuItem.Size = new System.Drawing.Size(148, 22);
            this.editFilterItemMenuItem.Text = "编辑筛选项";
            this.editFilterItemMenuItem.Click += new System.EventHandler(this.EditFilterItemMenuItem_Click);
            // 
            // rEGdcrDMu
            // 
            this.editExcludeItemMenuItem.Name = "rEGdcrDMu";
            this.editExcludeItemMenuItem.Size = new System.Drawing.Size(148, 22);
            this.editExcludeItemMenuItem.Text = "编辑过滤项";
            this.editExcludeItemMenuItem.Click += new System.EventHandler(this.EditExcludeItemMenuItem_Click);
            // 
            // barb4df6e3743063b5d5
            // 
            this.editExternalItemMenuItem.Name = "barb4df6e3743063b5d5";
            this.editExternalItemMenuItem.Size = new System.Drawing.Size(148, 22);
            this.editExternalItemMenuItem.Text = "编辑外部项";
            this.editExternalItemMenuItem.Click += new System.EventHandler(this.EditExternalItemMenuItem_Click);
            // 
            // HJgT9yMda
            // 
            this.insertInternalItemMenuItem.Name = "HJgT9yMda";
            this.insertInternalItemMenuItem.Size = new System.Drawing.Size(148, 22);
            this.insertInternalItemMenuItem.Text = "插入内部项";
            this.insertInternalItemMenuItem.Click += new System.EventHandler(this.InsertInternalItemMenuItem_Click);
            // 
            // eET5fdLuW
            // 
            this.insertExternalItemMenuItem.Name = "eET5fdLuW";
            this.insertExternalItemMenuItem.Size = new System.Drawing.Size(148, 22);
            this.insertExternalItemMenuItem.Text = "插入外部项E";
            this.insertExternalItemMenuItem.Click += new System.EventHandler(this.InsertExternalItemMenuItem_Click);
            // 
            // nRwTAUh8i
            // 
            this.clearInternalItemMenuItem.Name = "nRwTAUh8i";
            this.clearInternalItemMenuItem.Size = new System.Drawing.Size(148, 22);
            this.clearInternalItemMenuItem.Text = "清除内部项";
            this.clearInternalItemMenuItem.Click += new System.EventHandler(this.ClearInternalItemMenuItem_Click);
            // 
            // cuRo6b0C80wfXmfoZC
            // 
            this.clearExternalItemMenuItem.Name = "cuRo6b0C80wfXmfoZC";
            this.clearExternalItemMenuItem.Size = new System.Drawing.Size(148, 22);
            this.clearExternalItemMenuItem.Text = "清除外部项";
            this.clearExternalItemMenuItem.Click += new System.EventHandler(this.ClearExternalItemMenuItem_Click);
            // 
            // azr9nsZvseQo5dqkp4
            // 
            this.commentInternalBlockMenuItem.Name = "azr9nsZvseQo5dqkp4";
            this.commentInternalBlockMenuItem.Size = new System.Drawing.Size(148, 22);
            this.commentInternalBlockMenuItem.Text = "注释内部使用块";
            this.commentInternalBlockMenuItem.Click += new System.EventHandler(this.CommentInternalBlockMenuItem_Click);
            // 
            // aFb3yY8JIeiN3fBUaV
            // 
            this.uncommentInternalBlockMenuItem.Name = "aFb3yY8JIeiN3fBUaV";
            this.uncommentInternalBlockMenuItem.Size = new System.Drawing.Size(148, 22);
            this.uncommentInternalBlockMenuItem.Text = "取消内部使用块注释";
            this.uncommentInternalBlockMenuItem.Click += new System.EventHandler(this.UncommentInternalBlockMenuItem_Click);
            // 
            // button5
            // 
            this.editSpareButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.editSpareButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.editSpareButton.ForeColor = System.Drawing.Color.Blue;
            this.editSpareButton.Location = new System.Drawing.Point(165, 442);
            this.editSpareButton.Name = "button5";
            this.editSpareButton.Size = new System.Drawing.Size(75, 25);
            this.editSpareButton.TabIndex = 148;
            this.editSpareButton.Text = "编辑设备空";
            this.toolTip.SetToolTip(this.editSpareButton, "1.按住鼠标左键移动选中的设备，\r\n如果目标位置无空洞则无法放置。\r\n2.设备移动时，<左>、<右>、<上>、<下>改\r\n变移动方向，\r\n");
            this.editSpareButton.UseVisualStyleBackColor = false;
            this.editSpareButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EditSpareButton_MouseDown);
            // 
            // button6
            // 
            this.generateSpareButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.generateSpareButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.generateSpareButton.ForeColor = System.Drawing.Color.Blue;
            this.generateSpareButton.Location = new System.Drawing.Point(84, 442);
            this.generateSpareButton.Name = "button6";
            this.generateSpareButton.Size = new System.Drawing.Size(75, 25);
            this.generateSpareButton.TabIndex = 149;
            this.generateSpareButton.Text = "产生备空";
            this.generateSpareButton.UseVisualStyleBackColor = false;
            this.generateSpareButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GenerateSpareButton_MouseDown);
            // 
            // frbHSKVfA0
            // 
            this.previewSpareButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.previewSpareButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.previewSpareButton.ForeColor = System.Drawing.Color.Blue;
            this.previewSpareButton.Location = new System.Drawing.Point(3, 442);
            this.previewSpareButton.Name = "frbHSKVfA0";
            this.previewSpareButton.Size = new System.Drawing.Size(75, 25);
            this.previewSpareButton.TabIndex = 150;
            this.previewSpareButton.Text = "预览备空";
            this.previewSpareButton.UseVisualStyleBackColor = false;
            this.previewSpareButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewSpareButton_MouseDown);
            // 
            // eDD5dPK29j5XpID3K0
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lightingGridButton);
            this.Controls.Add(this.drawCableButton);
            this.Controls.Add(this.previewSpareButton);
            this.Controls.Add(this.generateSpareButton);
            this.Controls.Add(this.editSpareButton);
            this.Controls.Add(this.previewDeviceButton);
            this.Controls.Add(this.editDetailButton);
            this.Controls.Add(this.generateDetailButton);
            this.Controls.Add(this.drawPipeButton);
            this.Controls.Add(this.propertyGrid);
            this.Controls.Add(this.drawBoxButton);
            this.Controls.Add(this.editFrameButton);
            this.Controls.Add(this.previewFrameButton);
            this.Controls.Add(this.editDeviceButton);
            this.Name = "eDD5dPK29j5XpID3K0";
            this.Size = new System.Drawing.Size(247, 536);
            this.Load += new System.EventHandler(this.MuBanTool_Load);
            this.gridContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        public static double ZJCC = 600;
        public static int bubanOption = 0;
        public static int GJType = 0;

        public static string collectOption = "";

        public static bool GuDaoTiShi = false;

        /// <summary>
        /// 模板值
        /// </summary>
        public static PropertyItem gridItem = null;
        /// <summary>
        /// 模板值
        /// </summary>
        public static string ItemValue = "";
        /// <summary>
        /// 模板值
        /// </summary>
        public static int option_LS = 1;
        /// <summary>
        /// 模板值
        /// </summary>
        public static string changeOption = "";

        public static CADDraw.MoBan.CaiLiaoBiaoForm form = new CADDraw.MoBan.CaiLiaoBiaoForm();

    }
}
