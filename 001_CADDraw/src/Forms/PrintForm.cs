/*
 * Shows a print dialog inside AutoCAD. The user picks a plot device, a paper size, a plot style
 * sheet and an orientation, and each choice is saved on EMenu.Current. When confirmed, it plots
 * every closed four-vertex lightweight polyline on the layer of a picked line. The paper list
 * depends on the device chosen, so it is rebuilt whenever the device changes. Each list-filling
 * method locks the active document and opens a transaction to read the current layout's plot
 * settings. A device whose name marks it as DWF output switches plotting to one numbered file per
 * frame.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.PlottingServices;
using CADDraw.Attributes;
using CADDraw.Tool;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CADDraw.Forms
{
	public class PrintForm : Form
	{
		/// <summary>
		/// Set by the device handler when the device name contains "Dwf6" or "DWF Viewer". When
		/// true, button1_Click gives each plotted frame its own file name with a P1, P2, ...
		/// suffix.
		/// </summary>
		private bool printall;

		private System.ComponentModel.IContainer components;

		private Label label1;

		private ComboBox ComplistCombobox;

		private Label label2;

		private ComboBox PapersComboBox;

		private ComboBox StlyeComboBox;

		private Label label3;

		private CheckBox checkBox1;

		private Label label4;

		private TextBox RangeTextBox;

		private CheckBox checkBox2;

		private Button button1;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PrintForm()
		{
			// The controls must exist before any list is filled. CompInit must run before
			// PaperInit, because PaperInit reads the device combo's text and returns early while
			// it is shorter than two characters.
			InitializeComponents();
			CompInit();
			StyleInit();
			PaperInit();
			// Restores the saved orientation. If this changes the check state,
			// checkBox1_CheckedChanged writes the same value straight back.
			checkBox1.Checked = EMenu.Current.IsLandscape;
		}

		/// <summary>
		/// Used by button1_Click to move keyboard focus to the drawing window before the selection
		/// prompts start.
		/// </summary>
		[DllImport("User32.dll")]
		public static extern int SetFocus(IntPtr hWnd);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ComplistCombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores text of zero or one character, for example while the list is still empty.
			// The same threshold is used in PaperInit.
			if (ComplistCombobox.Text.Length > 1)
			{
				EMenu.Current.PrinterName = ComplistCombobox.Text;
				if (ComplistCombobox.Text.Contains("Dwf6") || ComplistCombobox.Text.Contains("DWF Viewer"))
				{
					printall = true;
				}
				else
				{
					printall = false;
				}
				// Paper sizes differ per device, so the paper list is rebuilt for the newly chosen
				// device.
				PaperInit();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PapersComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (PapersComboBox.Text.Length > 1)
			{
				// Saved as the locale media name, because that is what PaperInit puts into this
				// combo.
				EMenu.Current.PrinterPaper = PapersComboBox.Text;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			EMenu.Current.IsLandscape = checkBox1.Checked;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CompInit()
		{
			// Fills the device combo from the plot device list known to PlotSettingsValidator.
			Document document = Acap.DocumentManager.MdiActiveDocument;
			Database database = document.Database;
			DocumentLock documentLock = document.LockDocument();
			try
			{
				Transaction transaction = database.TransactionManager.StartTransaction();
				try
				{
					LayoutManager current = LayoutManager.Current;
					Layout layout = transaction.GetObject(current.GetLayoutId(current.CurrentLayout), OpenMode.ForRead) as Layout;
					PlotInfo plotInfo = new PlotInfo();
					plotInfo.Layout = layout.ObjectId;
					new PlotSettings(layout.ModelType).CopyFrom(layout);
					StringCollection plotDeviceList = PlotSettingsValidator.Current.GetPlotDeviceList();
					// Both saved values are read before binding. Binding and selecting a device
					// can run the device handler, which rebuilds the paper list and may overwrite
					// the saved paper through the paper handler.
					string savedPrinterName = EMenu.Current.PrinterName;
					string savedPrinterPaper = EMenu.Current.PrinterPaper;
					ComplistCombobox.DataSource = plotDeviceList;
					// A saved device is restored only if it is still installed. Otherwise the
					// combo keeps whatever binding selected.
					if (savedPrinterName.Length > 1 && plotDeviceList.Contains(savedPrinterName))
					{
						ComplistCombobox.Text = savedPrinterName;
					}
					// Puts the paper captured earlier back, undoing any change made by handlers
					// that ran during binding, so PaperInit can still reselect it.
					EMenu.Current.PrinterPaper = savedPrinterPaper;
				}
				finally
				{
					if (transaction != null)
					{
						transaction.Dispose();
					}
				}
			}
			finally
			{
				if (documentLock != null)
				{
					documentLock.Dispose();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PaperInit()
		{
			// Without a device name there is nothing to query media for.
			if (ComplistCombobox.Text.Length < 2)
			{
				return;
			}
			Document document = Acap.DocumentManager.MdiActiveDocument;
			Database database = document.Database;
			DocumentLock documentLock = document.LockDocument();
			try
			{
				Transaction transaction = database.TransactionManager.StartTransaction();
				try
				{
					LayoutManager current = LayoutManager.Current;
					Layout layout = transaction.GetObject(current.GetLayoutId(current.CurrentLayout), OpenMode.ForRead) as Layout;
					PlotInfo plotInfo = new PlotInfo();
					plotInfo.Layout = layout.ObjectId;
					// A settings copy of the current layout that is never added to the database;
					// it only lets the validator report media for the chosen device.
					PlotSettings plotSettings = new PlotSettings(layout.ModelType);
					plotSettings.CopyFrom(layout);
					PlotSettingsValidator current2 = PlotSettingsValidator.Current;
					// The device must be set and the lists refreshed before
					// GetCanonicalMediaNameList returns that device's media rather than the
					// layout's.
					current2.SetPlotConfigurationName(plotSettings, ComplistCombobox.Text, null);
					current2.RefreshLists(plotSettings);
					StringCollection canonicalMediaNameList = current2.GetCanonicalMediaNameList(plotSettings);
					StringCollection stringCollection = new StringCollection();
					// Turns each canonical media name into its display (locale) name. The combo,
					// the saved paper and the value later passed to Getinfo are all locale names.
					for (int i = 0; i < canonicalMediaNameList.Count; i++)
					{
						stringCollection.Add(current2.GetLocaleMediaName(plotSettings, canonicalMediaNameList[i]));
					}
					// Read before binding, because setting DataSource can fire
					// PapersComboBox_SelectedIndexChanged and overwrite the saved paper.
					string savedPrinterPaper = EMenu.Current.PrinterPaper;
					PapersComboBox.DataSource = stringCollection;
					// Reselects the saved paper only if the new device offers it; otherwise
					// binding's default selection stands.
					if (savedPrinterPaper.Length > 1 && stringCollection.Contains(savedPrinterPaper))
					{
						PapersComboBox.Text = savedPrinterPaper;
					}
				}
				finally
				{
					if (transaction != null)
					{
						transaction.Dispose();
					}
				}
			}
			finally
			{
				if (documentLock != null)
				{
					documentLock.Dispose();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StyleInit()
		{
			Document document = Acap.DocumentManager.MdiActiveDocument;
			Database database = document.Database;
			DocumentLock documentLock = document.LockDocument();
			try
			{
				Transaction transaction = database.TransactionManager.StartTransaction();
				try
				{
					LayoutManager current = LayoutManager.Current;
					Layout layout = transaction.GetObject(current.GetLayoutId(current.CurrentLayout), OpenMode.ForRead) as Layout;
					PlotInfo plotInfo = new PlotInfo();
					plotInfo.Layout = layout.ObjectId;
					new PlotSettings(layout.ModelType).CopyFrom(layout);
					// No saved style is restored, so the combo starts on whatever binding selects.
					StringCollection plotStyleSheetList = PlotSettingsValidator.Current.GetPlotStyleSheetList();
					StlyeComboBox.DataSource = plotStyleSheetList;
				}
				finally
				{
					if (transaction != null)
					{
						transaction.Dispose();
					}
				}
			}
			finally
			{
				if (documentLock != null)
				{
					documentLock.Dispose();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void button1_Click(object sender, EventArgs e)
		{
			Document document = Acap.DocumentManager.MdiActiveDocument;
			Database database = document.Database;
			// Brings the drawing window to the front so the selection prompts below go to the
			// editor instead of this dialog.
			SetFocus(document.Window.Handle);
			DocumentLock documentLock = document.LockDocument();
			try
			{
				string layer = "";
				Helper.EditorHelper helper = new Helper.EditorHelper();
				// The user picks a line; its layer decides which frames are plotted.
				ObjectId objectId = helper.SelectType("_LINE", typeof(Line));
				using (Transaction transaction = database.TransactionManager.StartTransaction())
				{
					Entity entity = transaction.GetObject(objectId, OpenMode.ForRead) as Entity;
					layer = entity.Layer;
				}
				// Selection filter in DXF group codes: 0 is the entity type (lightweight
				// polyline), 8 is the layer, 90 is the vertex count (4), and 70 is the flags,
				// where 1 means closed. Together they select rectangular frames on the picked
				// layer.
				TypedValue[] array = new TypedValue[4];
				array.SetValue(new TypedValue(0, "lwpolyline"), 0);
				array.SetValue(new TypedValue(8, layer), 1);
				array.SetValue(new TypedValue(90, 4), 2);
				array.SetValue(new TypedValue(70, 1), 3);
				// Only entities matching the filter come back. A null result skips plotting
				// entirely.
				SelectionSet selectionSet = helper.SelectEntities("a", null, array);
				if (selectionSet != null)
				{
					string fileName = document.Name;
					// Frame counter for numbered output names. It advances only for items that are
					// actually plotted.
					int num = 1;
					foreach (SelectedObject item in selectionSet)
					{
						if (!(item != null))
						{
							continue;
						}
						using Transaction transaction2 = database.TransactionManager.StartTransaction();
						// The frame's bounding box with Z dropped becomes the 2D plot window. Each
						// frame is read in its own transaction.
						Extents3d geometricExtents = ((transaction2.GetObject(item.ObjectId, OpenMode.ForRead) as Entity).GeometricExtents as Extents3d?).Value;
						Extents2d value = new Extents2d(geometricExtents.MinPoint.ToPoint2d(), geometricExtents.MaxPoint.ToPoint2d());
						bool flag = checkBox1.Checked;
						bool infoonly = false;
						string printName = fileName;
						// Example: for document "plan.dwg" and DWF output, the frames go to
						// "planP1.dwg", "planP2.dwg", and so on. Replace matches only lowercase
						// ".dwg". For other devices every frame uses the document name unchanged.
						if (printall)
						{
							printName = fileName.Replace(".dwg", "P" + num.ToString() + ".dwg");
						}
						// Passes device, locale paper name, style sheet, window and landscape flag
						// to the helper; infoonly is always false here.
						PlotInfo info = helper.Getinfo(ComplistCombobox.Text, PapersComboBox.Text, StlyeComboBox.Text, value, flag, infoonly);
						helper.SetPlot(info, printName);
						num++;
					}
				}
			}
			finally
			{
				if (documentLock != null)
				{
					documentLock.Dispose();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// components is only non-null if designer components were registered; the controls
			// themselves are disposed through the base Form.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the fixed layout and wires four handlers: device change, paper change, landscape
		/// toggle and the confirm button. The style combo, range box and second checkbox get no
		/// handlers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponents()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.ComplistCombobox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.PapersComboBox = new System.Windows.Forms.ComboBox();
			this.StlyeComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.RangeTextBox = new System.Windows.Forms.TextBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			// Layout is suspended while controls are positioned and resumed at the end, so the
			// form is laid out once.
			this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(30, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "打印机";
			this.ComplistCombobox.FormattingEnabled = true;
			this.ComplistCombobox.Location = new System.Drawing.Point(77, 21);
			this.ComplistCombobox.Name = "ComplistCombobox";
			this.ComplistCombobox.Size = new System.Drawing.Size(237, 20);
			this.ComplistCombobox.TabIndex = 1;
			this.ComplistCombobox.SelectedIndexChanged += new System.EventHandler(ComplistCombobox_SelectedIndexChanged);
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(30, 57);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(41, 12);
			this.label2.TabIndex = 2;
			this.label2.Text = "图纸：";
			this.PapersComboBox.FormattingEnabled = true;
			this.PapersComboBox.Location = new System.Drawing.Point(77, 54);
			this.PapersComboBox.Name = "PapersComboBox";
			this.PapersComboBox.Size = new System.Drawing.Size(184, 20);
			this.PapersComboBox.TabIndex = 3;
			this.PapersComboBox.SelectedIndexChanged += new System.EventHandler(PapersComboBox_SelectedIndexChanged);
			this.StlyeComboBox.FormattingEnabled = true;
			this.StlyeComboBox.Location = new System.Drawing.Point(77, 92);
			this.StlyeComboBox.Margin = new System.Windows.Forms.Padding(2);
			this.StlyeComboBox.Name = "StlyeComboBox";
			this.StlyeComboBox.Size = new System.Drawing.Size(184, 20);
			this.StlyeComboBox.TabIndex = 5;
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(30, 95);
			this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(41, 12);
			this.label3.TabIndex = 4;
			this.label3.Text = "颜色：";
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(266, 56);
			this.checkBox1.Margin = new System.Windows.Forms.Padding(2);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(48, 16);
			this.checkBox1.TabIndex = 6;
			this.checkBox1.Text = "横版";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new System.EventHandler(checkBox1_CheckedChanged);
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(30, 132);
			this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(41, 12);
			this.label4.TabIndex = 7;
			this.label4.Text = "范围：";
			this.RangeTextBox.Location = new System.Drawing.Point(77, 129);
			this.RangeTextBox.Name = "RangeTextBox";
			this.RangeTextBox.Size = new System.Drawing.Size(131, 21);
			this.RangeTextBox.TabIndex = 8;
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point(213, 131);
			this.checkBox2.Margin = new System.Windows.Forms.Padding(2);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(48, 16);
			this.checkBox2.TabIndex = 9;
			this.checkBox2.Text = "选取";
			this.checkBox2.UseVisualStyleBackColor = true;
			this.button1.ForeColor = System.Drawing.Color.Blue;
			this.button1.Location = new System.Drawing.Point(131, 170);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(90, 26);
			this.button1.TabIndex = 10;
			this.button1.Text = "确认(&S)";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(button1_Click);
			// Scales by font, using a 6x12 base font size, so the absolute positions above grow
			// with larger system fonts.
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(367, 208);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.checkBox2);
			base.Controls.Add(this.RangeTextBox);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.checkBox1);
			base.Controls.Add(this.StlyeComboBox);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.PapersComboBox);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.ComplistCombobox);
			base.Controls.Add(this.label1);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "PrintForm";
			base.ShowIcon = false;
			this.Text = "打印(Ctrl+P)";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
