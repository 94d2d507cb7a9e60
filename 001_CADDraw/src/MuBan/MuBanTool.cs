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
            this.AddLSBoard = new System.Windows.Forms.Button();
            this.AddParts = new System.Windows.Forms.Button();
            this.TTip = new System.Windows.Forms.ToolTip(this.components);
            this.sbbq = new System.Windows.Forms.Button();
            this.phdyb = new System.Windows.Forms.Button();
            this.mkdb = new System.Windows.Forms.Button();
            this.Setting = new System.Windows.Forms.Button();
            this.bcbxb = new System.Windows.Forms.Button();
            this.board = new System.Windows.Forms.Button();
            this.qljbq = new System.Windows.Forms.Button();
            this.jfdyb = new System.Windows.Forms.Button();
            this.Grid = new System.Windows.Forms.PropertyGrid();
            this.xzgdzz = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ckua = new System.Windows.Forms.ToolStripMenuItem();
            this.ytua = new System.Windows.Forms.ToolStripMenuItem();
            this.zrua = new System.Windows.Forms.ToolStripMenuItem();
            this.zfua = new System.Windows.Forms.ToolStripMenuItem();
            this.szua = new System.Windows.Forms.ToolStripMenuItem();
            this.rmua = new System.Windows.Forms.ToolStripMenuItem();
            this.yjua = new System.Windows.Forms.ToolStripMenuItem();
            this.zlua = new System.Windows.Forms.ToolStripMenuItem();
            this.htua = new System.Windows.Forms.ToolStripMenuItem();
            this.rlua = new System.Windows.Forms.ToolStripMenuItem();
            this.sbua = new System.Windows.Forms.ToolStripMenuItem();
            this.AddBuBoard = new System.Windows.Forms.Button();
            this.AddBoard = new System.Windows.Forms.Button();
            this.Brick = new System.Windows.Forms.Button();
            this.xzgdzz.SuspendLayout();
            this.SuspendLayout();
            // 
            // New_PIPE
            // 
            this.AddLSBoard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddLSBoard.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.AddLSBoard.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.AddLSBoard.Location = new System.Drawing.Point(165, 473);
            this.AddLSBoard.Name = "New_PIPE";
            this.AddLSBoard.Size = new System.Drawing.Size(75, 25);
            this.AddLSBoard.TabIndex = 129;
            this.AddLSBoard.Text = "画钢管";
            this.TTip.SetToolTip(this.AddLSBoard, "按一下画钢管，可按多次，\r\n右键或单击右键结束画钢管。\r\n\r\n快捷指令：HD");
            this.AddLSBoard.UseVisualStyleBackColor = false;
            this.AddLSBoard.Click += new System.EventHandler(this.JoinBoard_Click);
            // 
            // New_EBOX
            // 
            this.AddParts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddParts.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.AddParts.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.AddParts.Location = new System.Drawing.Point(84, 473);
            this.AddParts.Name = "New_EBOX";
            this.AddParts.Size = new System.Drawing.Size(75, 25);
            this.AddParts.TabIndex = 128;
            this.AddParts.Text = "画电箱";
            this.TTip.SetToolTip(this.AddParts, "按一下画电箱，可按多次");
            this.AddParts.UseVisualStyleBackColor = false;
            this.AddParts.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SendTotalCommand_MouseClick);
            // 
            // button1
            // 
            this.sbbq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbbq.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.sbbq.ForeColor = System.Drawing.Color.Blue;
            this.sbbq.Location = new System.Drawing.Point(3, 380);
            this.sbbq.Name = "button1";
            this.sbbq.Size = new System.Drawing.Size(75, 25);
            this.sbbq.TabIndex = 141;
            this.sbbq.Tag = "预览";
            this.sbbq.Text = "预览生成";
            this.TTip.SetToolTip(this.sbbq, "不会显示红色线：\r\n1.同CAD的UCS相同的方向(东南西北)的框线，\r\n宽度相同即可\r\n2.如果框线都在底帽上， \r\n只选择最前面的宽度方向即可，\r\n如果不在底帽上，\r\n则可通过预览生成再补充宽度。\r\n\r\n自动设置设计和校对");
            this.sbbq.UseVisualStyleBackColor = false;
            this.sbbq.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnGJTypeMouseClick);
            // 
            // button2
            // 
            this.phdyb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.phdyb.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.phdyb.ForeColor = System.Drawing.Color.Blue;
            this.phdyb.Location = new System.Drawing.Point(84, 380);
            this.phdyb.Name = "button2";
            this.phdyb.Size = new System.Drawing.Size(75, 25);
            this.phdyb.TabIndex = 142;
            this.phdyb.Tag = "";
            this.phdyb.Text = "编辑图框";
            this.TTip.SetToolTip(this.phdyb, "1.按住鼠标左键移动选中的框线，\r\n方向取决于校对字符的朝向。\r\n\r\n2.按Delete键可以删除框线");
            this.phdyb.UseVisualStyleBackColor = false;
            this.phdyb.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnCollectMouseClick);
            // 
            // button3
            // 
            this.mkdb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.mkdb.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.mkdb.ForeColor = System.Drawing.Color.Blue;
            this.mkdb.Location = new System.Drawing.Point(165, 380);
            this.mkdb.Name = "button3";
            this.mkdb.Size = new System.Drawing.Size(75, 25);
            this.mkdb.TabIndex = 145;
            this.mkdb.Tag = "修改";
            this.mkdb.Text = "产生明细";
            this.TTip.SetToolTip(this.mkdb, "1.按Delete键可以删除明细\r\n2.按鼠标左键选中一个明细，\r\n按住左键移动可移动选择的这个明细，\r\n如果目标位置无空洞则无法移动。\r\n\r\n下方编辑一次脚本操作框线上的一次脚本");
            this.mkdb.UseVisualStyleBackColor = false;
            this.mkdb.MouseDown += new System.Windows.Forms.MouseEventHandler(this.USOHuwwlg0);
            // 
            // button4
            // 
            this.Setting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Setting.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Setting.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.Setting.Location = new System.Drawing.Point(3, 473);
            this.Setting.Name = "button4";
            this.Setting.Size = new System.Drawing.Size(75, 25);
            this.Setting.TabIndex = 151;
            this.Setting.Text = "画钢索";
            this.TTip.SetToolTip(this.Setting, "按一下画钢索，可按多次");
            this.Setting.UseVisualStyleBackColor = false;
            this.Setting.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SendTemplateCommand_MouseClick);
            // 
            // button5
            // 
            this.bcbxb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bcbxb.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.bcbxb.ForeColor = System.Drawing.Color.Blue;
            this.bcbxb.Location = new System.Drawing.Point(84, 411);
            this.bcbxb.Name = "button5";
            this.bcbxb.Size = new System.Drawing.Size(75, 25);
            this.bcbxb.TabIndex = 146;
            this.bcbxb.Text = "编辑明细";
            this.TTip.SetToolTip(this.bcbxb, "按住鼠标左键移动选中的明细，\r\n如果目标位置无空洞则无法放置。");
            this.bcbxb.UseVisualStyleBackColor = false;
            this.bcbxb.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShowData_MouseUp);
            // 
            // frbHSKVfA0
            // 
            this.board.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.board.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.board.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.board.Location = new System.Drawing.Point(3, 504);
            this.board.Name = "frbHSKVfA0";
            this.board.Size = new System.Drawing.Size(75, 25);
            this.board.TabIndex = 152;
            this.board.Text = "照明分格";
            this.board.UseVisualStyleBackColor = false;
            this.board.Click += new System.EventHandler(this.ShowMaterialTable_Click);
            // 
            // button1
            // 
            this.qljbq.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.qljbq.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.qljbq.ForeColor = System.Drawing.Color.Blue;
            this.qljbq.Location = new System.Drawing.Point(3, 411);
            this.qljbq.Name = "button1";
            this.qljbq.Size = new System.Drawing.Size(75, 25);
            this.qljbq.TabIndex = 147;
            this.qljbq.Tag = "预览";
            this.qljbq.Text = "预览设备";
            this.qljbq.UseVisualStyleBackColor = false;
            this.qljbq.Click += new System.EventHandler(this.QImHaisqCd);
            // 
            // button4
            // 
            this.jfdyb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.jfdyb.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.jfdyb.ForeColor = System.Drawing.Color.Blue;
            this.jfdyb.Location = new System.Drawing.Point(165, 411);
            this.jfdyb.Name = "button4";
            this.jfdyb.Size = new System.Drawing.Size(75, 25);
            this.jfdyb.TabIndex = 138;
            this.jfdyb.Text = "编辑设备";
            this.jfdyb.UseVisualStyleBackColor = false;
            this.jfdyb.Click += new System.EventHandler(this.ReleaseView_Click);
            // 
            // xKqUVJgbNf
            // 
            this.Grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Grid.CommandsDisabledLinkColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(133)))), ((System.Int32)(((Byte)(133)))), ((System.Int32)(((Byte)(133))))) ;
            this.Grid.ContextMenuStrip = this.xzgdzz;
            this.Grid.LineColor = System.Drawing.Color.Lavender;
            this.Grid.Location = new System.Drawing.Point(3, 3);
            this.Grid.Name = "xKqUVJgbNf";
            this.Grid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.Grid.Size = new System.Drawing.Size(241, 371);
            this.Grid.TabIndex = 144;
            this.Grid.ToolbarVisible = false;
            this.Grid.UseCompatibleTextRendering = true;
            this.Grid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.Grid_PropertyValueChanged);
            // 
            // pjbHi13bed
            // 
            this.xzgdzz.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ckua,
            this.ytua,
            this.zrua,
            this.zfua,
            this.szua,
            this.rmua,
            this.yjua,
            this.zlua,
            this.htua,
            this.rlua,
            this.sbua});
            this.xzgdzz.Name = "pjbHi13bed";
            this.xzgdzz.Size = new System.Drawing.Size(149, 246);
            this.xzgdzz.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
            // 
            // uPaHvILbc
            // 
            this.ckua.Name = "uPaHvILbc";
            this.ckua.Size = new System.Drawing.Size(148, 22);
            this.ckua.Text = "绘制开始框";
            this.ckua.Click += new System.EventHandler(this.ChangeMaterialName_Click);
            // 
            // fqpT3TQTk
            // 
            this.ytua.Name = "fqpT3TQTk";
            this.ytua.Size = new System.Drawing.Size(148, 22);
            this.ytua.Text = "绘制结束框";
            this.ytua.Click += new System.EventHandler(this.ChangeWallThickness_Click);
            // 
            // CzET1n0OQ
            // 
            this.zrua.Name = "CzET1n0OQ";
            this.zrua.Size = new System.Drawing.Size(148, 22);
            this.zrua.Text = "编辑筛选项";
            this.zrua.Click += new System.EventHandler(this.ChangePipeHoleHeight_Click);
            // 
            // rEGdcrDMu
            // 
            this.zfua.Name = "rEGdcrDMu";
            this.zfua.Size = new System.Drawing.Size(148, 22);
            this.zfua.Text = "编辑过滤项";
            this.zfua.Click += new System.EventHandler(this.ChangeDrillHeight_Click);
            // 
            // barb4df6e3743063b5d5
            // 
            this.szua.Name = "barb4df6e3743063b5d5";
            this.szua.Size = new System.Drawing.Size(148, 22);
            this.szua.Text = "编辑外部项";
            this.szua.Click += new System.EventHandler(this.ChangeMachiningCode_Click);
            // 
            // HJgT9yMda
            // 
            this.rmua.Name = "HJgT9yMda";
            this.rmua.Size = new System.Drawing.Size(148, 22);
            this.rmua.Text = "插入内部项";
            this.rmua.Click += new System.EventHandler(this.ReLaTop_Click);
            // 
            // eET5fdLuW
            // 
            this.yjua.Name = "eET5fdLuW";
            this.yjua.Size = new System.Drawing.Size(148, 22);
            this.yjua.Text = "插入外部项E";
            this.yjua.Click += new System.EventHandler(this.ReLaBottom_Click);
            // 
            // nRwTAUh8i
            // 
            this.zlua.Name = "nRwTAUh8i";
            this.zlua.Size = new System.Drawing.Size(148, 22);
            this.zlua.Text = "清除内部项";
            this.zlua.Click += new System.EventHandler(this.ReLaNegative_Click);
            // 
            // cuRo6b0C80wfXmfoZC
            // 
            this.htua.Name = "cuRo6b0C80wfXmfoZC";
            this.htua.Size = new System.Drawing.Size(148, 22);
            this.htua.Text = "清除外部项";
            this.htua.Click += new System.EventHandler(this.ReLaPositive_Click);
            // 
            // azr9nsZvseQo5dqkp4
            // 
            this.rlua.Name = "azr9nsZvseQo5dqkp4";
            this.rlua.Size = new System.Drawing.Size(148, 22);
            this.rlua.Text = "注释内部使用块";
            this.rlua.Click += new System.EventHandler(this.BoundaryNumberMenu_Click);
            // 
            // aFb3yY8JIeiN3fBUaV
            // 
            this.sbua.Name = "aFb3yY8JIeiN3fBUaV";
            this.sbua.Size = new System.Drawing.Size(148, 22);
            this.sbua.Text = "取消内部使用块注释";
            this.sbua.Click += new System.EventHandler(this.QchzMenu_Click);
            // 
            // button5
            // 
            this.AddBuBoard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddBuBoard.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.AddBuBoard.ForeColor = System.Drawing.Color.Blue;
            this.AddBuBoard.Location = new System.Drawing.Point(165, 442);
            this.AddBuBoard.Name = "button5";
            this.AddBuBoard.Size = new System.Drawing.Size(75, 25);
            this.AddBuBoard.TabIndex = 148;
            this.AddBuBoard.Text = "编辑设备空";
            this.TTip.SetToolTip(this.AddBuBoard, "1.按住鼠标左键移动选中的设备，\r\n如果目标位置无空洞则无法放置。\r\n2.设备移动时，<左>、<右>、<上>、<下>改\r\n变移动方向，\r\n");
            this.AddBuBoard.UseVisualStyleBackColor = false;
            this.AddBuBoard.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AddBuBoard_MouseDown);
            // 
            // button6
            // 
            this.AddBoard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.AddBoard.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.AddBoard.ForeColor = System.Drawing.Color.Blue;
            this.AddBoard.Location = new System.Drawing.Point(84, 442);
            this.AddBoard.Name = "button6";
            this.AddBoard.Size = new System.Drawing.Size(75, 25);
            this.AddBoard.TabIndex = 149;
            this.AddBoard.Text = "产生备空";
            this.AddBoard.UseVisualStyleBackColor = false;
            this.AddBoard.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RunTemplateCommand_MouseDown);
            // 
            // frbHSKVfA0
            // 
            this.Brick.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Brick.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Brick.ForeColor = System.Drawing.Color.Blue;
            this.Brick.Location = new System.Drawing.Point(3, 442);
            this.Brick.Name = "frbHSKVfA0";
            this.Brick.Size = new System.Drawing.Size(75, 25);
            this.Brick.TabIndex = 150;
            this.Brick.Text = "预览备空";
            this.Brick.UseVisualStyleBackColor = false;
            this.Brick.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CutHole_MouseUp);
            // 
            // eDD5dPK29j5XpID3K0
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.board);
            this.Controls.Add(this.Setting);
            this.Controls.Add(this.Brick);
            this.Controls.Add(this.AddBoard);
            this.Controls.Add(this.AddBuBoard);
            this.Controls.Add(this.qljbq);
            this.Controls.Add(this.bcbxb);
            this.Controls.Add(this.mkdb);
            this.Controls.Add(this.AddLSBoard);
            this.Controls.Add(this.Grid);
            this.Controls.Add(this.AddParts);
            this.Controls.Add(this.phdyb);
            this.Controls.Add(this.sbbq);
            this.Controls.Add(this.jfdyb);
            this.Name = "eDD5dPK29j5XpID3K0";
            this.Size = new System.Drawing.Size(247, 536);
            this.Load += new System.EventHandler(this.MuBanTool_Load);
            this.xzgdzz.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        public static double ZJCC = 600;
        public static int bubanOption = 0;
        public static int GJType = 0;

        public static string collectOption = "";

        public static bool GuDaoTiShi = false;

#if DUPLICATE_OF_C_MuBanTool // kept in C_/MuBanTool.cs (GridItem, the type the grid hands)
        /// <summary>
        /// 模板值
        /// </summary>
        public static PropertyItem gridItem = null;
#endif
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
