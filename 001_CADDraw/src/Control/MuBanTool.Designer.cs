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
            this.AddLSBoard.Text = "合并模板";
            this.TTip.SetToolTip(this.AddLSBoard, "选择两块模板，合并为一块");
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
            this.AddParts.Text = "统计总量";
            this.TTip.SetToolTip(this.AddParts, "选择楼板框线，按类别统计并注写总计(吨)");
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
            this.sbbq.Text = "识别柱墙";
            this.TTip.SetToolTip(this.sbbq, "选择柱墙轮廓线生成模板框线：\r\n左键：模板线(墙线)\r\n右键：辅助线(0M-CXQ)");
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
            this.phdyb.Text = "识别梁";
            this.TTip.SetToolTip(this.phdyb, "选择梁线和集中标注生成梁框线：\r\n左键：点选\r\n右键：框选");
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
            this.mkdb.Text = "板识别";
            this.TTip.SetToolTip(this.mkdb, "点选板边界内一点，生成板框线和模板：\r\n左键：不检测孤岛\r\n右键：检测孤岛");
            this.mkdb.UseVisualStyleBackColor = false;
            this.mkdb.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mkdb_MouseDown);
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
            this.Setting.Text = "统计模板";
            this.TTip.SetToolTip(this.Setting, "选择楼板框线，按类别复制模板并注写重量(千克)");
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
            this.bcbxb.Text = "生成视图";
            this.TTip.SetToolTip(this.bcbxb, "左键：选择模板框线生成三维模板\r\n右键：删除或显示所选三维模板");
            this.bcbxb.UseVisualStyleBackColor = false;
            this.bcbxb.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShowData_MouseUp);
            // 
            // board
            // 
            this.board.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.board.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.board.ForeColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(0)))), ((System.Int32)(((Byte)(192)))), ((System.Int32)(((Byte)(0)))));
            this.board.Location = new System.Drawing.Point(3, 504);
            this.board.Name = "board";
            this.board.Size = new System.Drawing.Size(75, 25);
            this.board.TabIndex = 152;
            this.board.Text = "材料表";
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
            this.qljbq.Text = "吊边板";
            this.qljbq.UseVisualStyleBackColor = false;
            this.qljbq.Click += new System.EventHandler(this.qljbq_Click);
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
            this.jfdyb.Text = "释放视图";
            this.jfdyb.UseVisualStyleBackColor = false;
            this.jfdyb.Click += new System.EventHandler(this.ReleaseView_Click);
            // 
            // Grid
            // 
            this.Grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Grid.CommandsDisabledLinkColor = System.Drawing.Color.FromArgb(((System.Int32)(((Byte)(133)))), ((System.Int32)(((Byte)(133)))), ((System.Int32)(((Byte)(133))))) ;
            this.Grid.ContextMenuStrip = this.xzgdzz;
            this.Grid.LineColor = System.Drawing.Color.Lavender;
            this.Grid.Location = new System.Drawing.Point(3, 3);
            this.Grid.Name = "Grid";
            this.Grid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.Grid.Size = new System.Drawing.Size(241, 371);
            this.Grid.TabIndex = 144;
            this.Grid.ToolbarVisible = false;
            this.Grid.UseCompatibleTextRendering = true;
            this.Grid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.Grid_PropertyValueChanged);
            // 
            // xzgdzz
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
            this.xzgdzz.Name = "xzgdzz";
            this.xzgdzz.Size = new System.Drawing.Size(149, 246);
            this.xzgdzz.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
            // 
            // ckua
            // 
            this.ckua.Name = "ckua";
            this.ckua.Size = new System.Drawing.Size(148, 22);
            this.ckua.Text = "修改编号";
            this.ckua.Click += new System.EventHandler(this.BoundaryNumberMenu_Click);
            // 
            // ytua
            // 
            this.ytua.Name = "ytua";
            this.ytua.Size = new System.Drawing.Size(148, 22);
            this.ytua.Text = "顶面重拉";
            this.ytua.Click += new System.EventHandler(this.ReLaTop_Click);
            // 
            // zrua
            // 
            this.zrua.Name = "zrua";
            this.zrua.Size = new System.Drawing.Size(148, 22);
            this.zrua.Text = "底面重拉";
            this.zrua.Click += new System.EventHandler(this.ReLaBottom_Click);
            // 
            // zfua
            // 
            this.zfua.Name = "zfua";
            this.zfua.Size = new System.Drawing.Size(148, 22);
            this.zfua.Text = "负向重拉";
            this.zfua.Click += new System.EventHandler(this.ReLaNegative_Click);
            // 
            // szua
            // 
            this.szua.Name = "szua";
            this.szua.Size = new System.Drawing.Size(148, 22);
            this.szua.Text = "正向重拉";
            this.szua.Click += new System.EventHandler(this.ReLaPositive_Click);
            // 
            // rmua
            // 
            this.rmua.Name = "rmua";
            this.rmua.Size = new System.Drawing.Size(148, 22);
            this.rmua.Text = "修改字高";
            this.rmua.Click += new System.EventHandler(this.ChangeMaterialName_Click);
            // 
            // yjua
            // 
            this.yjua.Name = "yjua";
            this.yjua.Size = new System.Drawing.Size(148, 22);
            this.yjua.Text = "修改相对标高";
            this.yjua.Click += new System.EventHandler(this.ChangeWallThickness_Click);
            // 
            // zlua
            // 
            this.zlua.Name = "zlua";
            this.zlua.Size = new System.Drawing.Size(148, 22);
            this.zlua.Text = "修改层高";
            this.zlua.Click += new System.EventHandler(this.ChangePipeHoleHeight_Click);
            // 
            // htua
            // 
            this.htua.Name = "htua";
            this.htua.Size = new System.Drawing.Size(148, 22);
            this.htua.Text = "修改板厚";
            this.htua.Click += new System.EventHandler(this.ChangeDrillHeight_Click);
            // 
            // rlua
            // 
            this.rlua.Name = "rlua";
            this.rlua.Size = new System.Drawing.Size(148, 22);
            this.rlua.Text = "修改截面";
            this.rlua.Click += new System.EventHandler(this.ChangeMachiningCode_Click);
            // 
            // sbua
            // 
            this.sbua.Name = "sbua";
            this.sbua.Size = new System.Drawing.Size(148, 22);
            this.sbua.Text = "重新编号";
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
            this.AddBuBoard.Text = "补板";
            this.TTip.SetToolTip(this.AddBuBoard, "左键：选择模板多段线补板\r\n右键：点选需要补板的区域内一点");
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
            this.AddBoard.Text = "合并小板";
            this.AddBoard.UseVisualStyleBackColor = false;
            this.AddBoard.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RunTemplateCommand_MouseDown);
            // 
            // Brick
            // 
            this.Brick.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Brick.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Brick.ForeColor = System.Drawing.Color.Blue;
            this.Brick.Location = new System.Drawing.Point(3, 442);
            this.Brick.Name = "Brick";
            this.Brick.Size = new System.Drawing.Size(75, 25);
            this.Brick.TabIndex = 150;
            this.Brick.Text = "抠洞";
            this.TTip.SetToolTip(this.Brick, "选择需要开洞的剪力墙和梁，扣减洞口");
            this.Brick.UseVisualStyleBackColor = false;
            this.Brick.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CutHole_MouseUp);
            // 
            // MuBanTool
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
            this.Name = "MuBanTool";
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

#if DUPLICATE_OF_MuBanTool // kept in Control/MuBanTool.cs (GridItem, the type the grid hands)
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
