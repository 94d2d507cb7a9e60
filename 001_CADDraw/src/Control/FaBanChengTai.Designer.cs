using CADDraw.Properties;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows.Forms;

namespace CADDraw.Control
{
	public partial class FaBanChengTai : UserControl
	{
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			propertyGrid = new System.Windows.Forms.PropertyGrid();
			contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
			partialMoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			taperMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			spliceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			batchEditDimensionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			singleLayerRaftRebarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			axisDrawMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			singleFoundationModelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			multiFoundationModelMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			stairSlabThicknessMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			brickMouldMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			brickMould2MenuItem = new System.Windows.Forms.ToolStripMenuItem();
			planDrawingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			cornerBarTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			bottomCornerBarTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			atlasTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			capGeometryTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			edgeColumnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			capDetailGeometryMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			capDetailRebarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			rebarLengthTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			addFFRebarTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			batchCapThicknessMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			batchCapTypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			batchCapBottomRebarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			selectRowButton = new System.Windows.Forms.Button();
			selectTableButton = new System.Windows.Forms.Button();
			centerTextButton = new System.Windows.Forms.Button();
			centerLineButton = new System.Windows.Forms.Button();
			numsButton = new System.Windows.Forms.Button();
			createTableButton = new System.Windows.Forms.Button();
			toolTip = new System.Windows.Forms.ToolTip(components);
			mergeNumberCheckBox = new System.Windows.Forms.CheckBox();
			compareNumberButton = new System.Windows.Forms.Button();
			splitNumberButton = new System.Windows.Forms.Button();
			imageToTableButton = new System.Windows.Forms.Button();
			selectOverlapIconButton = new System.Windows.Forms.Button();
			overlapSelectButton = new System.Windows.Forms.Button();
			spanElevationButton = new System.Windows.Forms.Button();
			reselectButton = new System.Windows.Forms.Button();
			beamLongitudinalBarButton = new System.Windows.Forms.Button();
			mergeDimensionCheckBox = new System.Windows.Forms.CheckBox();
			contextMenuStrip.SuspendLayout();
			SuspendLayout();
			propertyGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			propertyGrid.ContextMenuStrip = contextMenuStrip;
			propertyGrid.LineColor = System.Drawing.Color.FromArgb(192, 255, 255);
			propertyGrid.Location = new System.Drawing.Point(0, 0);
			propertyGrid.Name = "propertyGrid";
			propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			propertyGrid.Size = new System.Drawing.Size(264, 400);
			propertyGrid.TabIndex = 0;
			propertyGrid.ToolbarVisible = false;
			propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(PropertyGrid_PropertyValueChanged);
			contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[24]
			{
				partialMoveMenuItem,
				taperMenuItem,
				spliceMenuItem,
				batchEditDimensionMenuItem,
				singleLayerRaftRebarMenuItem,
				axisDrawMenuItem,
				singleFoundationModelMenuItem,
				multiFoundationModelMenuItem,
				stairSlabThicknessMenuItem,
				brickMouldMenuItem,
				brickMould2MenuItem,
				planDrawingMenuItem,
				cornerBarTypeMenuItem,
				bottomCornerBarTypeMenuItem,
				atlasTypeMenuItem,
				capGeometryTypeMenuItem,
				edgeColumnMenuItem,
				capDetailGeometryMenuItem,
				capDetailRebarMenuItem,
				rebarLengthTypeMenuItem,
				addFFRebarTypeMenuItem,
				batchCapThicknessMenuItem,
				batchCapTypeMenuItem,
				batchCapBottomRebarMenuItem
			});
			contextMenuStrip.Name = "contextMenuStrip";
			contextMenuStrip.Size = new System.Drawing.Size(197, 532);
			contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(propertyGrid1_Selecting);
			partialMoveMenuItem.Name = "再次偏移topToolStripMenuItem";
			partialMoveMenuItem.Size = new System.Drawing.Size(196, 22);
			partialMoveMenuItem.Text = "修改二维筋端部弯折(框选)";
			partialMoveMenuItem.Click += new System.EventHandler(导巷方向_Click);
			taperMenuItem.Name = "多重引线右侧加引线topToolStripMenuItem";
			taperMenuItem.Size = new System.Drawing.Size(196, 22);
			taperMenuItem.Text = "修改二维筋端部弯折(框选,间距)";
			taperMenuItem.Click += new System.EventHandler(导巷间床_Click);
			spliceMenuItem.Name = "收缩扩展ToolStripMenuItem";
			spliceMenuItem.Size = new System.Drawing.Size(196, 22);
			spliceMenuItem.Text = "修改三维筋弯钩(框选)";
			spliceMenuItem.Click += new System.EventHandler(选择面板宽度_Click);
			batchEditDimensionMenuItem.Name = "收缩扩展结构外框ToolStripMenuItem";
			batchEditDimensionMenuItem.Size = new System.Drawing.Size(196, 22);
			batchEditDimensionMenuItem.Text = "增减三维筋弯钩长度(框选)";
			batchEditDimensionMenuItem.Click += new System.EventHandler(选择面板宽度ToolStripMenuItem_Click);
			singleLayerRaftRebarMenuItem.Name = "梯高不一致处理主筋topToolStripMenuItem";
			singleLayerRaftRebarMenuItem.Size = new System.Drawing.Size(196, 22);
			singleLayerRaftRebarMenuItem.Text = "修改三维筋弯钩(点选)";
			singleLayerRaftRebarMenuItem.Click += new System.EventHandler(选择面板长度_Click);
			axisDrawMenuItem.Name = "右侧加引线ToolStripMenuItem";
			axisDrawMenuItem.Size = new System.Drawing.Size(196, 22);
			axisDrawMenuItem.Text = "增减三维筋弯钩长度(点选)";
			axisDrawMenuItem.Click += new System.EventHandler(选择面板长度ToolStripMenuItem_Click);
			singleFoundationModelMenuItem.Name = "结构几何尺寸计算topToolStripMenuItem";
			singleFoundationModelMenuItem.Size = new System.Drawing.Size(196, 22);
			singleFoundationModelMenuItem.Text = "拾取配筋文字";
			singleFoundationModelMenuItem.Click += new System.EventHandler(选择钻孔_Click);
			multiFoundationModelMenuItem.Name = "结构几何尺寸计算设计图纸topToolStripMenuItem";
			multiFoundationModelMenuItem.Size = new System.Drawing.Size(196, 22);
			multiFoundationModelMenuItem.Text = "绘制基坑(多边形,按设置)";
			multiFoundationModelMenuItem.Click += new System.EventHandler(绘制钻井坑木模型_Click);
			stairSlabThicknessMenuItem.Name = "结构计算书生成topToolStripMenuItem";
			stairSlabThicknessMenuItem.Size = new System.Drawing.Size(196, 22);
			stairSlabThicknessMenuItem.Text = "生成坑井模型";
			stairSlabThicknessMenuItem.Click += new System.EventHandler(生成钻井坑木模型_Click);
			brickMouldMenuItem.Name = "BIM模型结构剪力墙生成topToolStripMenuItem";
			brickMouldMenuItem.Size = new System.Drawing.Size(196, 22);
			brickMouldMenuItem.Text = "执行绘图命令";
			brickMouldMenuItem.Click += new System.EventHandler(执行绘图命令_Click);
			brickMould2MenuItem.Name = "BIM模型结构框架柱梁板topToolStripMenuItem";
			brickMould2MenuItem.Size = new System.Drawing.Size(196, 22);
			brickMould2MenuItem.Text = "绘制基坑(矩形,读文字)";
			brickMould2MenuItem.Click += new System.EventHandler(绘制回采区域_Click);
			planDrawingMenuItem.Name = "独立基础底筋类型topToolStripMenuItem";
			planDrawingMenuItem.Size = new System.Drawing.Size(196, 22);
			planDrawingMenuItem.Text = "绘制基坑(多边形,读文字)";
			planDrawingMenuItem.Click += new System.EventHandler(绘制巷道煤柱_Click);
			cornerBarTypeMenuItem.Name = "独立基础未级角筋类型topToolStripMenuItem";
			cornerBarTypeMenuItem.Size = new System.Drawing.Size(196, 22);
			cornerBarTypeMenuItem.Text = "多边形切割";
			cornerBarTypeMenuItem.Click += new System.EventHandler(cbIsGYDY_CheckedChanged);
			bottomCornerBarTypeMenuItem.Name = "独立基础底角筋类型topToolStripMenuItem";
			bottomCornerBarTypeMenuItem.Size = new System.Drawing.Size(196, 22);
			bottomCornerBarTypeMenuItem.Text = "矩形切割";
			bottomCornerBarTypeMenuItem.Click += new System.EventHandler(ckGYDY_CheckedChanged);
			atlasTypeMenuItem.Name = "独立基础基础图集类型topToolStripMenuItem";
			atlasTypeMenuItem.Size = new System.Drawing.Size(196, 22);
			atlasTypeMenuItem.Text = "生成筏板钢筋";
			atlasTypeMenuItem.Click += new System.EventHandler(AzgcMenuItem_Click);
			capGeometryTypeMenuItem.Name = "修改独立承台几何尺寸类型ToolStripMenuItem";
			capGeometryTypeMenuItem.Size = new System.Drawing.Size(196, 22);
			capGeometryTypeMenuItem.Text = "输入数值生成筏板";
			capGeometryTypeMenuItem.Click += new System.EventHandler(SetInputValuesMenuItem_Click);
			edgeColumnMenuItem.Name = "暗柱edgeColumn增加ToolStripMenuItem";
			edgeColumnMenuItem.Size = new System.Drawing.Size(196, 22);
			edgeColumnMenuItem.Text = "计算坡度";
			edgeColumnMenuItem.Click += new System.EventHandler(JiSuanPoDu_Click);
			capDetailGeometryMenuItem.Name = "独立承台大样几何尺寸类型ToolStripMenuItem";
			capDetailGeometryMenuItem.Size = new System.Drawing.Size(196, 22);
			capDetailGeometryMenuItem.Text = "计算坡宽";
			capDetailGeometryMenuItem.Click += new System.EventHandler(JiSuanPoKuan_Click);
			capDetailRebarMenuItem.Name = "独立承台大样钢筋类型ToolStripMenuItem";
			capDetailRebarMenuItem.Size = new System.Drawing.Size(196, 22);
			capDetailRebarMenuItem.Text = "计算坑深";
			capDetailRebarMenuItem.Click += new System.EventHandler(JiSuanKenShen_Click);
			rebarLengthTypeMenuItem.Name = "修改独立基础钢筋长度类型ToolStripMenuItem";
			rebarLengthTypeMenuItem.Size = new System.Drawing.Size(196, 22);
			rebarLengthTypeMenuItem.Text = "斜支撑";
			rebarLengthTypeMenuItem.Click += new System.EventHandler(XieZhiCheng_Click);
			addFFRebarTypeMenuItem.Name = "新增独立基础FF钢筋类型ToolStripMenuItem";
			addFFRebarTypeMenuItem.Size = new System.Drawing.Size(196, 22);
			addFFRebarTypeMenuItem.Text = "计算基坑(右键只画二维)";
			addFFRebarTypeMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(选择含水区域_MouseClick);
			batchCapThicknessMenuItem.Name = "批量修改独立承台厚度ToolStripMenuItem";
			batchCapThicknessMenuItem.Size = new System.Drawing.Size(196, 22);
			batchCapThicknessMenuItem.Text = "计算左右弯钩";
			batchCapThicknessMenuItem.Click += new System.EventHandler(batchCapThicknessMenuItem_Click);
			batchCapTypeMenuItem.Name = "批量修改独立基础承台类型ToolStripMenuItem";
			batchCapTypeMenuItem.Size = new System.Drawing.Size(196, 22);
			batchCapTypeMenuItem.Text = "分段切割";
			batchCapTypeMenuItem.Click += new System.EventHandler(FaBanChengTai_CheckedChanged);
			batchCapBottomRebarMenuItem.Name = "批量修改承台底板配筋类型ToolStripMenuItem";
			batchCapBottomRebarMenuItem.Size = new System.Drawing.Size(196, 22);
			batchCapBottomRebarMenuItem.Text = "直线切割";
			batchCapBottomRebarMenuItem.Click += new System.EventHandler(cbLineCutGYDY_CheckedChanged);
			selectRowButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			selectRowButton.Location = new System.Drawing.Point(33, 406);
			selectRowButton.Name = "bt1";
			selectRowButton.Size = new System.Drawing.Size(51, 23);
			selectRowButton.TabIndex = 1;
			selectRowButton.Text = "画筏板";
			toolTip.SetToolTip(selectRowButton, "绘制筏板边线并布钢筋网格");
			selectRowButton.UseVisualStyleBackColor = true;
			selectRowButton.Click += new System.EventHandler(PzcctzhjButton_Click);
			selectTableButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			selectTableButton.Location = new System.Drawing.Point(14, 433);
			selectTableButton.Name = "bt2";
			selectTableButton.Size = new System.Drawing.Size(70, 23);
			selectTableButton.TabIndex = 2;
			selectTableButton.Text = "生成筏板";
			toolTip.SetToolTip(selectTableButton, "选择网格线生成筏板钢筋");
			selectTableButton.UseVisualStyleBackColor = true;
			selectTableButton.MouseDown += new System.Windows.Forms.MouseEventHandler(ShengChengFaBanButton_MouseUp);
			centerTextButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			centerTextButton.Location = new System.Drawing.Point(90, 433);
			centerTextButton.Name = "bt4";
			centerTextButton.Size = new System.Drawing.Size(80, 23);
			centerTextButton.TabIndex = 3;
			centerTextButton.Text = "承台缩尺";
			centerTextButton.UseVisualStyleBackColor = true;
			centerTextButton.Click += new System.EventHandler(SuoJianButton_Click);
			centerLineButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			centerLineButton.Location = new System.Drawing.Point(90, 460);
			centerLineButton.Name = "按钮5";
			centerLineButton.Size = new System.Drawing.Size(80, 23);
			centerLineButton.TabIndex = 4;
			centerLineButton.Text = "承台表";
			toolTip.SetToolTip(centerLineButton, "分割线和表格边界线都居中");
			centerLineButton.UseVisualStyleBackColor = true;
			centerLineButton.Click += new System.EventHandler(选择面板图_Click);
			numsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			numsButton.Location = new System.Drawing.Point(90, 487);
			numsButton.Name = "button5";
			numsButton.Size = new System.Drawing.Size(80, 23);
			numsButton.TabIndex = 5;
			numsButton.Text = "拾取编号";
			numsButton.UseVisualStyleBackColor = true;
			numsButton.Click += new System.EventHandler(重新编号_Click);
			createTableButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			createTableButton.Location = new System.Drawing.Point(90, 406);
			createTableButton.Name = "bt3";
			createTableButton.Size = new System.Drawing.Size(80, 23);
			createTableButton.TabIndex = 6;
			createTableButton.Text = "三维配筋";
			toolTip.SetToolTip(createTableButton, "左键承台，右键桩身");
			createTableButton.UseVisualStyleBackColor = true;
			createTableButton.MouseDown += new System.Windows.Forms.MouseEventHandler(ChengTaiButton_MouseUp);
			mergeNumberCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			mergeNumberCheckBox.AutoSize = true;
			mergeNumberCheckBox.Location = new System.Drawing.Point(12, 464);
			mergeNumberCheckBox.Name = "集中标注";
			mergeNumberCheckBox.Size = new System.Drawing.Size(72, 16);
			mergeNumberCheckBox.TabIndex = 21;
			mergeNumberCheckBox.Text = "隔一断一";
			toolTip.SetToolTip(mergeNumberCheckBox, "切割时隔一根断一根");
			mergeNumberCheckBox.UseVisualStyleBackColor = true;
			mergeNumberCheckBox.Click += new System.EventHandler(GYDYCheckBox_CheckedChanged);
			compareNumberButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			compareNumberButton.Location = new System.Drawing.Point(176, 513);
			compareNumberButton.Name = "编号对比";
			compareNumberButton.Size = new System.Drawing.Size(80, 23);
			compareNumberButton.TabIndex = 24;
			compareNumberButton.Text = "生成承台";
			toolTip.SetToolTip(compareNumberButton, "选择网格线生成承台钢筋块");
			compareNumberButton.UseVisualStyleBackColor = true;
			compareNumberButton.MouseDown += new System.Windows.Forms.MouseEventHandler(R146Button_MouseUp);
			splitNumberButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			splitNumberButton.Location = new System.Drawing.Point(176, 433);
			splitNumberButton.Name = "编号拆分";
			splitNumberButton.Size = new System.Drawing.Size(80, 23);
			splitNumberButton.TabIndex = 25;
			splitNumberButton.Text = "选筏板边";
			toolTip.SetToolTip(splitNumberButton, "选择多段线或圆布钢筋网格");
			splitNumberButton.UseVisualStyleBackColor = true;
			splitNumberButton.MouseDown += new System.Windows.Forms.MouseEventHandler(DfButton_MouseUp);
			imageToTableButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			imageToTableButton.Location = new System.Drawing.Point(176, 406);
			imageToTableButton.Name = "图片转表格";
			imageToTableButton.Size = new System.Drawing.Size(80, 23);
			imageToTableButton.TabIndex = 26;
			imageToTableButton.Text = "导出下料";
			toolTip.SetToolTip(imageToTableButton, "右键分层导出");
			imageToTableButton.UseVisualStyleBackColor = true;
			imageToTableButton.MouseUp += new System.Windows.Forms.MouseEventHandler(ExportButton_MouseUp);
			selectOverlapIconButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			selectOverlapIconButton.Image = Resources.SelectOverlapIcon;
			selectOverlapIconButton.Location = new System.Drawing.Point(0, 406);
			selectOverlapIconButton.Margin = new System.Windows.Forms.Padding(1);
			selectOverlapIconButton.Name = "选重线";
			selectOverlapIconButton.Size = new System.Drawing.Size(32, 23);
			selectOverlapIconButton.Text = "编号";
			selectOverlapIconButton.TabIndex = 20;
			toolTip.SetToolTip(selectOverlapIconButton, "重新编号，右键从1#-CT开始");
			selectOverlapIconButton.UseVisualStyleBackColor = true;
			selectOverlapIconButton.MouseDown += new System.Windows.Forms.MouseEventHandler(面板编号_MouseClick);
			overlapSelectButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			overlapSelectButton.Location = new System.Drawing.Point(14, 514);
			overlapSelectButton.Name = "bt6";
			overlapSelectButton.Size = new System.Drawing.Size(70, 23);
			overlapSelectButton.TabIndex = 7;
			overlapSelectButton.Text = "斜角撑";
			toolTip.SetToolTip(overlapSelectButton, "选择四根钢筋合并为斜角撑");
			overlapSelectButton.UseVisualStyleBackColor = true;
			overlapSelectButton.Click += new System.EventHandler(XieJiaoCheng_Click);
			spanElevationButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			spanElevationButton.Location = new System.Drawing.Point(176, 460);
			spanElevationButton.Name = "跨数";
			spanElevationButton.Size = new System.Drawing.Size(80, 23);
			spanElevationButton.TabIndex = 13;
			spanElevationButton.Text = "单向布筋";
			toolTip.SetToolTip(spanElevationButton, "右键不计算端部");
			spanElevationButton.UseVisualStyleBackColor = true;
			spanElevationButton.MouseDown += new System.Windows.Forms.MouseEventHandler(DuanBuButton_MouseUp);
			reselectButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			reselectButton.Location = new System.Drawing.Point(90, 514);
			reselectButton.Name = "bt7";
			reselectButton.Size = new System.Drawing.Size(80, 23);
			reselectButton.TabIndex = 9;
			reselectButton.Text = "坑深布筋";
			toolTip.SetToolTip(reselectButton, "右键不计算端部");
			reselectButton.UseVisualStyleBackColor = true;
			reselectButton.MouseUp += new System.Windows.Forms.MouseEventHandler(KenShenButton_MouseUp);
			beamLongitudinalBarButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			beamLongitudinalBarButton.Location = new System.Drawing.Point(176, 487);
			beamLongitudinalBarButton.Name = "底筋";
			beamLongitudinalBarButton.Size = new System.Drawing.Size(80, 23);
			beamLongitudinalBarButton.TabIndex = 14;
			beamLongitudinalBarButton.Text = "输入间距";
			beamLongitudinalBarButton.UseVisualStyleBackColor = true;
			beamLongitudinalBarButton.Click += new System.EventHandler(InputJianJu_Click);
			mergeDimensionCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			mergeDimensionCheckBox.AutoSize = true;
			mergeDimensionCheckBox.Location = new System.Drawing.Point(12, 490);
			mergeDimensionCheckBox.Name = "标签";
			mergeDimensionCheckBox.Size = new System.Drawing.Size(72, 16);
			mergeDimensionCheckBox.TabIndex = 17;
			mergeDimensionCheckBox.Text = "自动切割";
			toolTip.SetToolTip(mergeDimensionCheckBox, "布网格后按边线自动切割");
			mergeDimensionCheckBox.UseVisualStyleBackColor = true;
			mergeDimensionCheckBox.Click += new System.EventHandler(ZDQGCheckBox_CheckedChanged);
			AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			Controls.Add(imageToTableButton);
			Controls.Add(splitNumberButton);
			Controls.Add(compareNumberButton);
			Controls.Add(mergeNumberCheckBox);
			Controls.Add(selectOverlapIconButton);
			Controls.Add(beamLongitudinalBarButton);
			Controls.Add(spanElevationButton);
			Controls.Add(reselectButton);
			Controls.Add(overlapSelectButton);
			Controls.Add(createTableButton);
			Controls.Add(numsButton);
			Controls.Add(centerLineButton);
			Controls.Add(centerTextButton);
			Controls.Add(selectTableButton);
			Controls.Add(selectRowButton);
			Controls.Add(propertyGrid);
			Controls.Add(mergeDimensionCheckBox);
			Name = "FaBanChengTai";
			Size = new System.Drawing.Size(264, 547);
			Load += new System.EventHandler(FaBanChengTai_Load);
			contextMenuStrip.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
