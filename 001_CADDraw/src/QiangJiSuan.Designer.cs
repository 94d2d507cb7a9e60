using CADDraw.Helper;
using CADDraw.Shape;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System;
using NPOI.Util;
using CADDraw.Properties;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DataTable = System.Data.DataTable;

namespace CADDraw
{
    public partial class QiangJiSuan : UserControl
    {
        public static string wzcd = "CADDraw";
        private System.ComponentModel.IContainer components = null;
        private Button button_选择墙;
        private Button button_选择端墙;
        private Button btn_增加;
        private Button button_修改;
        private Button btn_删除;
        private Button btn_删除表格;
        public PropertyGrid propertyGrid1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem tsmi_选择表格数据;
        private ToolStripMenuItem tsmi_选择拉筋分组;
        private ToolStripMenuItem ToolStripMenuItem_ModelSpace;
        private ToolStripMenuItem ToolStripMenuItem_Num;
        private ToolStripMenuItem 鞍角蝎板钢筋明细ToolStripMenuItem;
        private ToolStripMenuItem 框架结合点加劲肋统计ToolStripMenuItem;
        private ToolStripMenuItem 钢梁加劲肋统计ToolStripMenuItem;
        private ToolStripMenuItem 更新梁截面ToolStripMenuItem;
        private ToolStripMenuItem 删除选中墙体ToolStripMenuItem;
        private ToolStripMenuItem 删除选中钢梁ToolStripMenuItem;
        private ToolStripMenuItem 选择梁构件标记ToolStripMenuItem;
        private ToolStripMenuItem toors_剪力钉明细;
        private ToolStripMenuItem 删除选中圈梁ToolStripMenuItem;
        private ToolStripMenuItem 圈梁拆分算量ToolStripMenuItem;
        private ToolStripMenuItem 烟道处圈梁拆分算量ToolStripMenuItem;
        private ToolStripMenuItem 绘制加劲肋ToolStripMenuItem;
        private ToolStripMenuItem 绘制抗剪钉ToolStripMenuItem;
        private ToolStripMenuItem ToolStripMenuItem_SelectAll;
        private ToolStripMenuItem 自动绘制柱牛腿ToolStripMenuItem;
        private CheckBox checkBox_开启截面_测量;
        private Button btn_详细图导出;
        private Button btn_建筑面积;
        private Button button_文字替换;
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_选择墙 = new System.Windows.Forms.Button();
            this.button_选择端墙 = new System.Windows.Forms.Button();
            this.btn_增加 = new System.Windows.Forms.Button();
            this.button_修改 = new System.Windows.Forms.Button();
            this.btn_删除 = new System.Windows.Forms.Button();
            this.btn_删除表格 = new System.Windows.Forms.Button();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmi_选择表格数据 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_选择拉筋分组 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_ModelSpace = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_Num = new System.Windows.Forms.ToolStripMenuItem();
            this.鞍角蝎板钢筋明细ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.框架结合点加劲肋统计ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.钢梁加劲肋统计ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.更新梁截面ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.删除选中墙体ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.删除选中钢梁ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.选择梁构件标记ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toors_剪力钉明细 = new System.Windows.Forms.ToolStripMenuItem();
            this.删除选中圈梁ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.圈梁拆分算量ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.烟道处圈梁拆分算量ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.绘制加劲肋ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.绘制抗剪钉ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_SelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.自动绘制柱牛腿ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_More = new System.Windows.Forms.ToolStripMenuItem();
            this.checkBox_开启截面_测量 = new System.Windows.Forms.CheckBox();
            this.btn_详细图导出 = new System.Windows.Forms.Button();
            this.btn_建筑面积 = new System.Windows.Forms.Button();
            this.button_文字替换 = new System.Windows.Forms.Button();
            this.tooltip1 = new System.Windows.Forms.ToolTip(this.components);
            this.button_钢筋表转折 = new System.Windows.Forms.Button();
            this.提取梁柱截面ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_选择墙
            // 
            this.button_选择墙.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_选择墙.Location = new System.Drawing.Point(72, 458);
            this.button_选择墙.Margin = new System.Windows.Forms.Padding(2);
            this.button_选择墙.Name = "button_选择墙";
            this.button_选择墙.Size = new System.Drawing.Size(80, 23);
            this.button_选择墙.TabIndex = 2;
            this.button_选择墙.Text = "绘制墙";
            this.tooltip1.SetToolTip(this.button_选择墙, "右键不画立筋");
            this.button_选择墙.UseVisualStyleBackColor = true;
            this.button_选择墙.MouseDown += new MouseEventHandler(this.DrawSPJ_MouseClick);
            // 
            // button_选择端墙
            // 
            this.button_选择端墙.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_选择端墙.Location = new System.Drawing.Point(72, 484);
            this.button_选择端墙.Margin = new System.Windows.Forms.Padding(2);
            this.button_选择端墙.Name = "button_选择端墙";
            this.button_选择端墙.Size = new System.Drawing.Size(80, 23);
            this.button_选择端墙.TabIndex = 3;
            this.button_选择端墙.Text = "绘制立筋";
            this.button_选择端墙.UseVisualStyleBackColor = true;
            this.button_选择端墙.Click += new System.EventHandler(this.button6_Click);
            // 
            // btn_增加
            // 
            this.btn_增加.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_增加.Location = new System.Drawing.Point(160, 432);
            this.btn_增加.Margin = new System.Windows.Forms.Padding(2);
            this.btn_增加.Name = "btn_增加";
            this.btn_增加.Size = new System.Drawing.Size(75, 23);
            this.btn_增加.TabIndex = 4;
            this.btn_增加.Text = "立筋编号";
            this.tooltip1.SetToolTip(this.btn_增加, "右键编号重新开始");
            this.btn_增加.UseVisualStyleBackColor = true;
            this.btn_增加.MouseDown += new MouseEventHandler(this.LjtjBh_MouseDown);
            // 
            // button_修改
            // 
            this.button_修改.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_修改.Location = new System.Drawing.Point(160, 458);
            this.button_修改.Margin = new System.Windows.Forms.Padding(2);
            this.button_修改.Name = "button_修改";
            this.button_修改.Size = new System.Drawing.Size(75, 23);
            this.button_修改.TabIndex = 5;
            this.button_修改.Text = "墙排布图";
            this.button_修改.UseVisualStyleBackColor = true;
            this.button_修改.Click += new System.EventHandler(this.ExportEventOver);
            // 
            // btn_删除
            // 
            this.btn_删除.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_删除.Location = new System.Drawing.Point(160, 484);
            this.btn_删除.Margin = new System.Windows.Forms.Padding(2);
            this.btn_删除.Name = "btn_删除";
            this.btn_删除.Size = new System.Drawing.Size(75, 23);
            this.btn_删除.TabIndex = 8;
            this.btn_删除.Text = "裁剪墙筋";
            this.btn_删除.UseVisualStyleBackColor = true;
            this.btn_删除.Click += new System.EventHandler(this.SelectConfigOver);
            // 
            // btn_删除表格
            // 
            this.btn_删除表格.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_删除表格.Location = new System.Drawing.Point(72, 510);
            this.btn_删除表格.Margin = new System.Windows.Forms.Padding(2);
            this.btn_删除表格.Name = "btn_删除表格";
            this.btn_删除表格.Size = new System.Drawing.Size(80, 23);
            this.btn_删除表格.TabIndex = 10;
            this.btn_删除表格.Text = "墙表";
            this.btn_删除表格.UseVisualStyleBackColor = true;
            this.btn_删除表格.Click += new System.EventHandler(this.ShowForm_Click);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid1.ContextMenuStrip = this.contextMenuStrip1;
            this.propertyGrid1.Cursor = System.Windows.Forms.Cursors.Default;
            this.propertyGrid1.LineColor = System.Drawing.Color.Lavender;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid1.Size = new System.Drawing.Size(250, 425);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi_选择表格数据,
            this.tsmi_选择拉筋分组,
            this.ToolStripMenuItem_ModelSpace,
            this.ToolStripMenuItem_Num,
            this.鞍角蝎板钢筋明细ToolStripMenuItem,
            this.框架结合点加劲肋统计ToolStripMenuItem,
            this.钢梁加劲肋统计ToolStripMenuItem,
            this.更新梁截面ToolStripMenuItem,
            this.删除选中墙体ToolStripMenuItem,
            this.删除选中钢梁ToolStripMenuItem,
            this.选择梁构件标记ToolStripMenuItem,
            this.toors_剪力钉明细,
            this.删除选中圈梁ToolStripMenuItem,
            this.圈梁拆分算量ToolStripMenuItem,
            this.烟道处圈梁拆分算量ToolStripMenuItem,
            this.绘制加劲肋ToolStripMenuItem,
            this.绘制抗剪钉ToolStripMenuItem,
            this.ToolStripMenuItem_SelectAll,
            this.自动绘制柱牛腿ToolStripMenuItem,
            this.ToolStripMenuItem_More,
            this.提取梁柱截面ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(181, 488);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // tsmi_选择表格数据
            // 
            this.tsmi_选择表格数据.Name = "tsmi_选择表格数据";
            this.tsmi_选择表格数据.Size = new System.Drawing.Size(180, 22);
            this.tsmi_选择表格数据.Text = "修改上接";
            this.tsmi_选择表格数据.Click += new System.EventHandler(this.ShangJie_Click);
            // 
            // tsmi_选择拉筋分组
            // 
            this.tsmi_选择拉筋分组.Name = "tsmi_选择拉筋分组";
            this.tsmi_选择拉筋分组.Size = new System.Drawing.Size(180, 22);
            this.tsmi_选择拉筋分组.Text = "修改下插";
            this.tsmi_选择拉筋分组.Click += new System.EventHandler(this.XiaCha_Click);
            // 
            // ToolStripMenuItem_ModelSpace
            // 
            this.ToolStripMenuItem_ModelSpace.Name = "ToolStripMenuItem_ModelSpace";
            this.ToolStripMenuItem_ModelSpace.Size = new System.Drawing.Size(180, 22);
            this.ToolStripMenuItem_ModelSpace.Text = "选择立筋(材料)";
            this.ToolStripMenuItem_ModelSpace.Click += new System.EventHandler(this.CaiLiao_Click);
            // 
            // ToolStripMenuItem_Num
            // 
            this.ToolStripMenuItem_Num.Name = "ToolStripMenuItem_Num";
            this.ToolStripMenuItem_Num.Size = new System.Drawing.Size(180, 22);
            this.ToolStripMenuItem_Num.Text = "选择立筋(保护层)";
            this.ToolStripMenuItem_Num.Click += new System.EventHandler(this.BaoHuCeng_Click);
            // 
            // 鞍角蝎板钢筋明细ToolStripMenuItem
            // 
            this.鞍角蝎板钢筋明细ToolStripMenuItem.Name = "鞍角蝎板钢筋明细ToolStripMenuItem";
            this.鞍角蝎板钢筋明细ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.鞍角蝎板钢筋明细ToolStripMenuItem.Text = "修改下插";
            this.鞍角蝎板钢筋明细ToolStripMenuItem.Click += new System.EventHandler(this.JiaoJie_Click);
            // 
            // 框架结合点加劲肋统计ToolStripMenuItem
            // 
            this.框架结合点加劲肋统计ToolStripMenuItem.Name = "框架结合点加劲肋统计ToolStripMenuItem";
            this.框架结合点加劲肋统计ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.框架结合点加劲肋统计ToolStripMenuItem.Text = "输入外面参数";
            this.框架结合点加劲肋统计ToolStripMenuItem.Click += new System.EventHandler(this.WaiMian_Click);
            // 
            // 钢梁加劲肋统计ToolStripMenuItem
            // 
            this.钢梁加劲肋统计ToolStripMenuItem.Name = "钢梁加劲肋统计ToolStripMenuItem";
            this.钢梁加劲肋统计ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.钢梁加劲肋统计ToolStripMenuItem.Text = "输入内面参数";
            this.钢梁加劲肋统计ToolStripMenuItem.Click += new System.EventHandler(this.NeiMian_Click);
            // 
            // 更新梁截面ToolStripMenuItem
            // 
            this.更新梁截面ToolStripMenuItem.Name = "更新梁截面ToolStripMenuItem";
            this.更新梁截面ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.更新梁截面ToolStripMenuItem.Text = "按层高计算上接";
            this.更新梁截面ToolStripMenuItem.Click += new System.EventHandler(this.CalcShangJie_Click);
            // 
            // 删除选中墙体ToolStripMenuItem
            // 
            this.删除选中墙体ToolStripMenuItem.Name = "删除选中墙体ToolStripMenuItem";
            this.删除选中墙体ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.删除选中墙体ToolStripMenuItem.Text = "按下插计算上接";
            this.删除选中墙体ToolStripMenuItem.Click += new System.EventHandler(this.CalcShangJieByXiaCha_Click);
            // 
            // 删除选中钢梁ToolStripMenuItem
            // 
            this.删除选中钢梁ToolStripMenuItem.Name = "删除选中钢梁ToolStripMenuItem";
            this.删除选中钢梁ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.删除选中钢梁ToolStripMenuItem.Text = "JL_Define";
            this.删除选中钢梁ToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem4_Click);
            // 
            // 选择梁构件标记ToolStripMenuItem
            // 
            this.选择梁构件标记ToolStripMenuItem.Name = "选择梁构件标记ToolStripMenuItem";
            this.选择梁构件标记ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.选择梁构件标记ToolStripMenuItem.Text = "绘制墙";
            this.选择梁构件标记ToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem13_Click);
            // 
            // toors_剪力钉明细
            // 
            this.toors_剪力钉明细.Name = "toors_剪力钉明细";
            this.toors_剪力钉明细.Size = new System.Drawing.Size(180, 22);
            this.toors_剪力钉明细.Text = "RefreshWindow";
            this.toors_剪力钉明细.Click += new System.EventHandler(this.UpdateCallBack);
            // 
            // 删除选中圈梁ToolStripMenuItem
            // 
            this.删除选中圈梁ToolStripMenuItem.Name = "删除选中圈梁ToolStripMenuItem";
            this.删除选中圈梁ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.删除选中圈梁ToolStripMenuItem.Text = "裁剪墙筋";
            this.删除选中圈梁ToolStripMenuItem.Click += new System.EventHandler(this.SelectConfigOver);
            // 
            // 圈梁拆分算量ToolStripMenuItem
            // 
            this.圈梁拆分算量ToolStripMenuItem.Name = "圈梁拆分算量ToolStripMenuItem";
            this.圈梁拆分算量ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.圈梁拆分算量ToolStripMenuItem.Text = "绘制墙排布图";
            this.圈梁拆分算量ToolStripMenuItem.Click += new System.EventHandler(this.ExportEventOver);
            // 
            // 烟道处圈梁拆分算量ToolStripMenuItem
            // 
            this.烟道处圈梁拆分算量ToolStripMenuItem.Name = "烟道处圈梁拆分算量ToolStripMenuItem";
            this.烟道处圈梁拆分算量ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.烟道处圈梁拆分算量ToolStripMenuItem.Text = "墙表";
            this.烟道处圈梁拆分算量ToolStripMenuItem.Click += new System.EventHandler(this.ShowForm_Click);
            // 
            // 绘制加劲肋ToolStripMenuItem
            // 
            this.绘制加劲肋ToolStripMenuItem.Name = "绘制加劲肋ToolStripMenuItem";
            this.绘制加劲肋ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.绘制加劲肋ToolStripMenuItem.Text = "修改已绘墙的层高";
            this.绘制加劲肋ToolStripMenuItem.Click += new System.EventHandler(this.PaiBanXiuGai_Click);
            // 
            // 绘制抗剪钉ToolStripMenuItem
            // 
            this.绘制抗剪钉ToolStripMenuItem.Name = "绘制抗剪钉ToolStripMenuItem";
            this.绘制抗剪钉ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.绘制抗剪钉ToolStripMenuItem.Text = "恢复默认列表";
            this.绘制抗剪钉ToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem9_Click);
            // 
            // ToolStripMenuItem_SelectAll
            // 
            this.ToolStripMenuItem_SelectAll.Name = "ToolStripMenuItem_SelectAll";
            this.ToolStripMenuItem_SelectAll.Size = new System.Drawing.Size(180, 22);
            this.ToolStripMenuItem_SelectAll.Text = "从列表删除此项";
            this.ToolStripMenuItem_SelectAll.Click += new System.EventHandler(this.toolStripMenuItem12_Click);
            // 
            // 自动绘制柱牛腿ToolStripMenuItem
            // 
            this.自动绘制柱牛腿ToolStripMenuItem.Name = "自动绘制柱牛腿ToolStripMenuItem";
            this.自动绘制柱牛腿ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.自动绘制柱牛腿ToolStripMenuItem.Text = "立筋编号(右键重新开始)";
            this.自动绘制柱牛腿ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LjtjBh_MouseDown);
            // 
            // ToolStripMenuItem_More
            // 
            this.ToolStripMenuItem_More.Name = "ToolStripMenuItem_More";
            this.ToolStripMenuItem_More.Size = new System.Drawing.Size(180, 22);
            this.ToolStripMenuItem_More.Text = "拾取文字";
            this.ToolStripMenuItem_More.Click += new System.EventHandler(this.ShuRu_Click);
            // 
            // checkBox_开启截面_测量
            // 
            this.checkBox_开启截面_测量.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBox_开启截面_测量.AutoSize = true;
            this.checkBox_开启截面_测量.Location = new System.Drawing.Point(160, 516);
            this.checkBox_开启截面_测量.Name = "checkBox_开启截面_测量";
            this.checkBox_开启截面_测量.Size = new System.Drawing.Size(72, 16);
            this.checkBox_开启截面_测量.TabIndex = 11;
            this.checkBox_开启截面_测量.Text = "先选墙号";
            this.checkBox_开启截面_测量.UseVisualStyleBackColor = true;
            this.checkBox_开启截面_测量.CheckedChanged += new System.EventHandler(this.Qiang_Key_info_CheckedChanged);
            // 
            // btn_详细图导出
            // 
            this.btn_详细图导出.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_详细图导出.Image = global::CADDraw.Properties.Resources.ExportDetail;
            this.btn_详细图导出.Location = new System.Drawing.Point(8, 432);
            this.btn_详细图导出.Margin = new System.Windows.Forms.Padding(1);
            this.btn_详细图导出.Name = "btn_详细图导出";
            this.btn_详细图导出.Size = new System.Drawing.Size(60, 23);
            this.btn_详细图导出.TabIndex = 21;
            this.btn_详细图导出.Text = "识别墙";
            this.tooltip1.SetToolTip(this.btn_详细图导出, "自动识别墙，右键重选墙线和轴网图层");
            this.btn_详细图导出.UseVisualStyleBackColor = true;
            this.btn_详细图导出.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnDrawSPJ_MouseUp);
            // 
            // btn_建筑面积
            // 
            this.btn_建筑面积.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_建筑面积.Location = new System.Drawing.Point(8, 458);
            this.btn_建筑面积.Margin = new System.Windows.Forms.Padding(2);
            this.btn_建筑面积.Name = "btn_建筑面积";
            this.btn_建筑面积.Size = new System.Drawing.Size(60, 23);
            this.btn_建筑面积.TabIndex = 22;
            this.btn_建筑面积.Text = "算上接";
            this.tooltip1.SetToolTip(this.btn_建筑面积, "按层高和接头长度计算立筋上接");
            this.btn_建筑面积.UseVisualStyleBackColor = true;
            this.btn_建筑面积.Click += new System.EventHandler(this.CalcShangJie_Click);
            // 
            // button_文字替换
            // 
            this.button_文字替换.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_文字替换.Location = new System.Drawing.Point(8, 484);
            this.button_文字替换.Margin = new System.Windows.Forms.Padding(2);
            this.button_文字替换.Name = "button_文字替换";
            this.button_文字替换.Size = new System.Drawing.Size(60, 23);
            this.button_文字替换.TabIndex = 23;
            this.button_文字替换.Text = "下插上接";
            this.tooltip1.SetToolTip(this.button_文字替换, "按层高和下插计算立筋上接");
            this.button_文字替换.UseVisualStyleBackColor = true;
            this.button_文字替换.Click += new System.EventHandler(this.CalcShangJieByXiaCha_Click);
            // 
            // button_钢筋表转折
            // 
            this.button_钢筋表转折.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_钢筋表转折.Location = new System.Drawing.Point(72, 432);
            this.button_钢筋表转折.Margin = new System.Windows.Forms.Padding(2);
            this.button_钢筋表转折.Name = "button_钢筋表转折";
            this.button_钢筋表转折.Size = new System.Drawing.Size(80, 23);
            this.button_钢筋表转折.TabIndex = 53;
            this.button_钢筋表转折.Text = "墙编号";
            this.tooltip1.SetToolTip(this.button_钢筋表转折, "右键从1#墙开始");
            this.button_钢筋表转折.UseVisualStyleBackColor = true;
            this.button_钢筋表转折.MouseDown += new MouseEventHandler(this.toolStripButton1_MouseDown);
            // 
            // 提取梁柱截面ToolStripMenuItem
            // 
            this.提取梁柱截面ToolStripMenuItem.Name = "提取梁柱截面ToolStripMenuItem";
            this.提取梁柱截面ToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.提取梁柱截面ToolStripMenuItem.Text = "墙编号(右键从1#墙开始)";
            this.提取梁柱截面ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.toolStripButton1_MouseDown);
            // 
            // UserControl1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.button_钢筋表转折);
            this.Controls.Add(this.button_文字替换);
            this.Controls.Add(this.btn_建筑面积);
            this.Controls.Add(this.btn_详细图导出);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.checkBox_开启截面_测量);
            this.Controls.Add(this.btn_删除表格);
            this.Controls.Add(this.btn_删除);
            this.Controls.Add(this.button_修改);
            this.Controls.Add(this.btn_增加);
            this.Controls.Add(this.button_选择端墙);
            this.Controls.Add(this.button_选择墙);
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(250, 537);
            this.Load += new System.EventHandler(this.QiangJiSuan_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public static string QiangBH = "";
        public static GridItem gridItem = null;
#if DUPLICATE_OF_QiangJiSuan // kept as string in QiangJiSuan.cs
        public static object ItemValue = "";
#endif
        public static string option = "";
        public static bool IsKouJian = true;
        public static bool CJ = false;
        public static bool IsSXLG = false;
        public static string dic_Qiang_Key = "";
        public static QiangTable form = new QiangTable();
        private ToolStripMenuItem ToolStripMenuItem_More;
        private ToolStripMenuItem 提取梁柱截面ToolStripMenuItem;
        private Button button_钢筋表转折;
        private ToolTip tooltip1;
    }
}
