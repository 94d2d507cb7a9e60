/*
 * A modeless AutoCAD dialog edits tie-hook parameters held in one static LaGou object, then either
 * draws new polylines or rewrites XData on existing ones. On load, the controls are filled from
 * that object, and GetCanshu copies the controls back, rebuilding the comma-separated Data string
 * and its split strData. The Draw button stores a pick mode in the static option field and queues
 * the JiSuangLaGou command, which reads it and obtains a polyline. That command then sets a
 * direction, writes XData, adds the polyline to a layer and queues itself again. Closing the form
 * always saves the parameters through ToTXT.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Tool;
namespace CADDraw.Forms
{
	public class LaGouForm : Form
	{
		/// <summary>
		/// Static so the JiSuangLaGou command, which has no form instance, works on the same
		/// parameters the dialog last wrote.
		/// </summary>
		public static CADDraw.Shape.LaGou laGou;
		public LaGouForm()
		{
			InitializeComponent();
			laGou = new CADDraw.Shape.LaGou();
			laGou.ReadTXT();
		}
		/// <summary>
		/// Edit mode builds the object from an existing polyline and its XData instead of calling
		/// ReadTXT. The button relabel makes a click rewrite XData rather than draw.
		/// </summary>
		public LaGouForm(Polyline polyline, TypedValue[] xData)
		{
			InitializeComponent();
			laGou = new CADDraw.Shape.LaGou(polyline, xData);
			btnShuChu.Text = "Modify";
		}
		private void LaGouForm_Load(object sender, EventArgs e)
		{
			TopMost = true;
			// When PJ is short, for example empty, GetCanshu first fills the object from the
			// designer defaults such as "A6@400", so the controls below get those defaults back.
			if (laGou.PJ.Length < 4)
			{
				GetCanshu();
			}
			// In strData, index 0 is the shape type "1" to "4", indexes 1 and 2 are the zeros
			// written by GetCanshu, and dimensions start at index 3. Type 3 reads up to index 6
			// and type 4 up to index 7.
			if (laGou.strData.Length > 3)
			{
				if (laGou.strData[0] == "1" || laGou.strData[0] == "2")
				{
					txtA.Text = laGou.strData[3];
					if (laGou.strData[0] == "1")
					{
						rbTypeA.Checked = true;
					}
					else
					{
						rbTypeB.Checked = true;
					}
				}
				else if (laGou.strData[0] == "3")
				{
					txtC1.Text = laGou.strData[3];
					txtC2.Text = laGou.strData[4];
					txtC3.Text = laGou.strData[5];
					txtC4.Text = laGou.strData[6];
					rbTypeC.Checked = true;
				}
				else if (laGou.strData[0] == "4")
				{
					txtD1.Text = laGou.strData[3];
					txtD2.Text = laGou.strData[4];
					txtD3.Text = laGou.strData[5];
					txtD4.Text = laGou.strData[6];
					txtD5.Text = laGou.strData[7];
					rbTypeD.Checked = true;
				}
			}
			txtBH.Text = laGou.BH;
			cmbPJ.Text = laGou.PJ;
			cmbBJFS.Text = laGou.BJFS;
			cmbZYQD.Text = laGou.ZYQD;
			cmbSXQD.Text = laGou.SXQD;
		}
		private void GetCanshu()
		{
			laGou.BH = txtBH.Text;
			laGou.PJ = cmbPJ.Text;
			laGou.BJFS = cmbBJFS.Text;
			laGou.ZYQD = cmbZYQD.Text;
			laGou.SXQD = cmbSXQD.Text;
			if (rbTypeA.Checked)
			{
				// With txtA = "50" and type A, Data becomes "1,0,0,50", so after the split
				// strData[3] is "50", the value Load reads back.
				laGou.Data = "1,0,0," + txtA.Text;
			}
			if (rbTypeB.Checked)
			{
				laGou.Data = "2,0,0," + txtA.Text;
			}
			else if (rbTypeC.Checked)
			{
				laGou.Data = string.Format("{0},{1},{2},{3},{4}", "3,0,0", txtC1.Text, txtC2.Text, txtC3.Text, txtC4.Text);
			}
			else if (rbTypeD.Checked)
			{
				laGou.Data = string.Format("{0},{1},{2},{3},{4},{5}", "4,0,0", txtD1.Text, txtD2.Text, txtD3.Text, txtD4.Text, txtD5.Text);
			}
			laGou.strData = laGou.Data.Split(new char[] { ',' });
		}
		private void LaGouForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			GetCanshu();
			// Saves the current controls so the next parameterless open, via ReadTXT, starts from
			// them.
			laGou.ToTXT();
		}
		private void btnShuChu_Click(object sender, EventArgs e)
		{
			GetCanshu();
			// The label set in the constructor decides between drawing new hooks and updating the
			// polyline given at construction.
			if (btnShuChu.Text == "Draw")
			{
				// Option codes read by JiSuangLaGou: 1 for rectangle, 2 for a picked point, 3 for
				// a drawn outline.
				if (rbPickPoint.Checked)
				{
					option = 2;
				}
				else if (rbBoundary.Checked)
				{
					option = 3;
				}
				else
				{
					option = 1;
				}
				// The trailing space submits the command line, so the command runs once AutoCAD
				// processes the queued string.
				Tools.WorkingDocument.SendStringToExecute("JiSuangLaGou ", false, false, false);
				return;
			}
			if (btnShuChu.Text == "Modify")
			{
				using (Transaction trans = Tools.WorkingTransaction())
				{
					laGou.SaveXData(-1);
					trans.Commit();
				}
				Close();
			}
		}
		[Autodesk.AutoCAD.Runtime.CommandMethod("JiSuangLaGou")]
		public static void JiSuangLaGou()
		{
			// typed without the dialog: the hook defaults the dialog would load
			if (laGou == null) { laGou = new CADDraw.Shape.LaGou(); laGou.ReadTXT(); }
			// WM_SETFOCUS
			Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
			using (Tools.WorkingDocument.LockDocument())
			{
			Polyline polyline = null;
			Point3d basePoint = new Point3d();
			if (option == 1)
			{
				polyline = Tools.GetRecPolyline();
				if (polyline != null)
				{
					// A rectangle gets a fixed +X direction. The other modes derive the direction
					// from the polyline edge nearest basePoint.
					laGou.Vector2 = new Vector2d(1, 0);
					laGou.IsJX = true;
				}
			}
			else if (option == 2)
			{
				PromptPointOptions ppo = new PromptPointOptions("\nPick a point inside the area: ");
				ppo.AllowNone = true;
				PromptPointResult ppr = Tools.WorkingEditor.GetPoint(ppo);
				if (ppr.Status == PromptStatus.OK)
				{
					basePoint = new Point3d(ppr.Value.X, ppr.Value.Y, 0);
					polyline = CADDraw.Control.Ban.GuDaoTangCeToPolyline(basePoint);
				}
			}
			else if (option == 3)
			{
				polyline = Tools.DrawBanBianKuan();
				if (polyline != null && polyline.NumberOfVertices > 2)
				{
					basePoint = Tools.MidPoint(polyline.GetPoint3dAt(0), polyline.GetPoint3dAt(1));
				}
			}
			// With no polyline, or one with fewer than three vertices, nothing is saved and the
			// command is not queued again, which ends the repeat.
			if (polyline != null && polyline.NumberOfVertices > 2)
			{
				if (option > 1)
				{
					// The first segment containing the closest point supplies the direction. If
					// none matches, segment keeps its default value.
					Point3d closest = polyline.GetClosestPointTo(basePoint, false);
					int count = polyline.NumberOfVertices;
					LineSegment2d segment = new LineSegment2d();
					for (int i = 0; i < count; i++)
					{
						if (polyline.GetLineSegment2dAt(i).IsOn(Tools.ToPoint2d(closest)))
						{
							segment = polyline.GetLineSegment2dAt(i);
							break;
						}
					}
					Vector2d direction = segment.Direction;
					// When Tools.IsX(segment, 0) is false, the edge direction is turned by
					// RotateLeft90 before use.
					if (!Tools.IsX(segment, 0))
					{
						direction = Tools.RotateLeft90(direction);
					}
					// Forces a non-negative X component, so (-1, 0) becomes (1, 0).
					laGou.Vector2 = direction.X < 0 ? -direction : direction;
					laGou.IsJX = false;
				}
				laGou.polyline = polyline;
				using (Transaction trans = Tools.WorkingTransaction())
				{
					laGou.SaveXData(-2);
					Tools.AddEntity(trans, laGou.polyline, AutoDraw.LayerName_GuJin);
					trans.Commit();
				}
				// Queuing itself again lets the user keep placing hooks until a step yields no
				// usable polyline.
				Tools.WorkingDocument.SendStringToExecute("JiSuangLaGou ", false, false, false);
			}
			}
		}
		private void btnXuanZhe_Click(object sender, EventArgs e)
		{
			// WM_SETFOCUS
			Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
			using (Tools.WorkingDocument.LockDocument())
			{
			// Only lightweight polylines can be selected. An empty or cancelled selection leaves
			// the form open.
			PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(Tools.SelFilter("LWPOLYLINE"));
			if (psr.Status != PromptStatus.OK || psr.Value.Count < 1)
			{
				return;
			}
			using (Transaction trans = Tools.WorkingTransaction())
			{
				GetCanshu();
				for (int i = 0; i < psr.Value.Count; i++)
				{
					DBObject obj = trans.GetObject(psr.Value[i].ObjectId, OpenMode.ForWrite);
					ResultBuffer rb = obj.GetXDataForApplication(AutoDraw.AppName);
					TypedValue[] values = rb == null ? null : rb.AsArray();
					// Only entities whose XData for AutoDraw.AppName has the short value 19 as its
					// second item receive the current parameters.
					if (values != null && (short)values[1].Value == 19)
					{
						Polyline polyline = obj as Polyline;
						if (polyline != null)
						{
							laGou.polyline = polyline;
							laGou.SaveXData(-1);
						}
					}
				}
				trans.Commit();
			}
			Close();
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LaGouForm));
			this.btnShuChu = new Button();
			this.txtD3 = new TextBox();
			this.txtD2 = new TextBox();
			this.txtD5 = new TextBox();
			this.txtD4 = new TextBox();
			this.txtD1 = new TextBox();
			this.txtC4 = new TextBox();
			this.txtC3 = new TextBox();
			this.txtC2 = new TextBox();
			this.txtC1 = new TextBox();
			this.txtA = new TextBox();
			this.txtBH = new TextBox();
			this.label5 = new Label();
			this.cmbSXQD = new ComboBox();
			this.cmbZYQD = new ComboBox();
			this.cmbBJFS = new ComboBox();
			this.label4 = new Label();
			this.label3 = new Label();
			this.label2 = new Label();
			this.cmbPJ = new ComboBox();
			this.label1 = new Label();
			this.groupBox1 = new GroupBox();
			this.rbBoundary = new RadioButton();
			this.rbPickPoint = new RadioButton();
			this.rbRectangle = new RadioButton();
			this.groupBox2 = new GroupBox();
			this.rbTypeD = new RadioButton();
			this.rbTypeC = new RadioButton();
			this.rbTypeB = new RadioButton();
			this.rbTypeA = new RadioButton();
			this.btnXuanZhe = new Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnShuChu
			// 
			this.btnShuChu.BackColor = SystemColors.ButtonFace;
			this.btnShuChu.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.btnShuChu.ForeColor = Color.Blue;
			this.btnShuChu.Location = new Point(252, 218);
			this.btnShuChu.Name = "btnShuChu";
			this.btnShuChu.Size = new Size(62, 28);
			this.btnShuChu.TabIndex = 108;
			this.btnShuChu.Text = "Draw";
			this.btnShuChu.UseVisualStyleBackColor = false;
			this.btnShuChu.Click += new EventHandler(this.btnShuChu_Click);
			// 
			// txtD3
			// 
			this.txtD3.BackColor = Color.White;
			this.txtD3.BorderStyle = BorderStyle.None;
			this.txtD3.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtD3.Location = new Point(50, 126);
			this.txtD3.Name = "txtD3";
			this.txtD3.Size = new Size(50, 16);
			this.txtD3.TabIndex = 101;
			this.txtD3.Text = "0";
			this.txtD3.TextAlign = HorizontalAlignment.Center;
			// 
			// txtD2
			// 
			this.txtD2.BackColor = Color.White;
			this.txtD2.BorderStyle = BorderStyle.None;
			this.txtD2.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtD2.Location = new Point(53, 162);
			this.txtD2.Name = "txtD2";
			this.txtD2.Size = new Size(30, 16);
			this.txtD2.TabIndex = 100;
			this.txtD2.Text = "0";
			// 
			// txtD5
			// 
			this.txtD5.BackColor = Color.White;
			this.txtD5.BorderStyle = BorderStyle.None;
			this.txtD5.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtD5.Location = new Point(115, 162);
			this.txtD5.Name = "txtD5";
			this.txtD5.Size = new Size(30, 16);
			this.txtD5.TabIndex = 103;
			this.txtD5.Text = "0";
			// 
			// txtD4
			// 
			this.txtD4.BackColor = Color.White;
			this.txtD4.BorderStyle = BorderStyle.None;
			this.txtD4.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtD4.Location = new Point(71, 150);
			this.txtD4.Name = "txtD4";
			this.txtD4.Size = new Size(30, 16);
			this.txtD4.TabIndex = 102;
			this.txtD4.Text = "0";
			this.txtD4.TextAlign = HorizontalAlignment.Right;
			// 
			// txtD1
			// 
			this.txtD1.BackColor = Color.White;
			this.txtD1.BorderStyle = BorderStyle.None;
			this.txtD1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtD1.Location = new Point(9, 150);
			this.txtD1.Name = "txtD1";
			this.txtD1.Size = new Size(30, 16);
			this.txtD1.TabIndex = 99;
			this.txtD1.Text = "0";
			this.txtD1.TextAlign = HorizontalAlignment.Right;
			// 
			// txtC4
			// 
			this.txtC4.BackColor = Color.White;
			this.txtC4.BorderStyle = BorderStyle.None;
			this.txtC4.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtC4.Location = new Point(103, 109);
			this.txtC4.Name = "txtC4";
			this.txtC4.Size = new Size(30, 16);
			this.txtC4.TabIndex = 98;
			this.txtC4.Text = "0";
			// 
			// txtC3
			// 
			this.txtC3.BackColor = Color.White;
			this.txtC3.BorderStyle = BorderStyle.None;
			this.txtC3.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtC3.Location = new Point(92, 88);
			this.txtC3.Name = "txtC3";
			this.txtC3.Size = new Size(30, 16);
			this.txtC3.TabIndex = 97;
			this.txtC3.Text = "0";
			// 
			// txtC2
			// 
			this.txtC2.BackColor = Color.White;
			this.txtC2.BorderStyle = BorderStyle.None;
			this.txtC2.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtC2.Location = new Point(61, 70);
			this.txtC2.Name = "txtC2";
			this.txtC2.Size = new Size(30, 16);
			this.txtC2.TabIndex = 96;
			this.txtC2.Text = "0";
			this.txtC2.TextAlign = HorizontalAlignment.Center;
			// 
			// txtC1
			// 
			this.txtC1.BackColor = Color.White;
			this.txtC1.BorderStyle = BorderStyle.None;
			this.txtC1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtC1.Location = new Point(24, 98);
			this.txtC1.Name = "txtC1";
			this.txtC1.Size = new Size(30, 16);
			this.txtC1.TabIndex = 95;
			this.txtC1.Text = "0";
			this.txtC1.TextAlign = HorizontalAlignment.Right;
			// 
			// txtA
			// 
			this.txtA.BackColor = Color.White;
			this.txtA.BorderStyle = BorderStyle.None;
			this.txtA.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtA.Location = new Point(63, 32);
			this.txtA.Name = "txtA";
			this.txtA.Size = new Size(30, 16);
			this.txtA.TabIndex = 94;
			this.txtA.Text = "0";
			this.txtA.TextAlign = HorizontalAlignment.Center;
			// 
			// txtBH
			// 
			this.txtBH.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.txtBH.Location = new Point(79, 23);
			this.txtBH.Name = "txtBH";
			this.txtBH.Size = new Size(90, 21);
			this.txtBH.TabIndex = 82;
			this.txtBH.Text = "LG1";
			this.txtBH.TextAlign = HorizontalAlignment.Center;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new Point(22, 146);
			this.label5.Name = "label5";
			this.label5.Size = new Size(53, 12);
			this.label5.TabIndex = 92;
			this.label5.Text = "SXQD:";
			// 
			// cmbSXQD
			// 
			this.cmbSXQD.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.cmbSXQD.FormattingEnabled = true;
			this.cmbSXQD.Items.AddRange(new object[] {
			"100",
			"150",
			"200",
			"250",
			"300",
			"400",
			"500",
			"600",
			"800"});
			this.cmbSXQD.Location = new Point(79, 142);
			this.cmbSXQD.Name = "cmbSXQD";
			this.cmbSXQD.Size = new Size(90, 20);
			this.cmbSXQD.TabIndex = 86;
			this.cmbSXQD.Text = "400";
			// 
			// cmbZYQD
			// 
			this.cmbZYQD.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.cmbZYQD.FormattingEnabled = true;
			this.cmbZYQD.Items.AddRange(new object[] {
			"100",
			"150",
			"200",
			"250",
			"300",
			"400",
			"500",
			"600",
			"800"});
			this.cmbZYQD.Location = new Point(79, 113);
			this.cmbZYQD.Name = "cmbZYQD";
			this.cmbZYQD.Size = new Size(90, 20);
			this.cmbZYQD.TabIndex = 85;
			this.cmbZYQD.Text = "400";
			// 
			// cmbBJFS
			// 
			this.cmbBJFS.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.cmbBJFS.FormattingEnabled = true;
			this.cmbBJFS.Items.AddRange(new object[] {
			"Grid",
			"Staggered"});
			this.cmbBJFS.Location = new Point(79, 84);
			this.cmbBJFS.Name = "cmbBJFS";
			this.cmbBJFS.Size = new Size(90, 20);
			this.cmbBJFS.TabIndex = 84;
			this.cmbBJFS.Text = "Grid";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(22, 117);
			this.label4.Name = "label4";
			this.label4.Size = new Size(53, 12);
			this.label4.TabIndex = 91;
			this.label4.Text = "ZYQD:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(22, 88);
			this.label3.Name = "label3";
			this.label3.Size = new Size(53, 12);
			this.label3.TabIndex = 90;
			this.label3.Text = "BJFS:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(22, 58);
			this.label2.Name = "label2";
			this.label2.Size = new Size(53, 12);
			this.label2.TabIndex = 89;
			this.label2.Text = "PJ:";
			// 
			// cmbPJ
			// 
			this.cmbPJ.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cmbPJ.FormattingEnabled = true;
			this.cmbPJ.Items.AddRange(new object[] {
			"A6@200",
			"A6@400",
			"A8@200",
			"A8@400",
			"A10@200"});
			this.cmbPJ.Location = new Point(79, 53);
			this.cmbPJ.Name = "cmbPJ";
			this.cmbPJ.Size = new Size(90, 22);
			this.cmbPJ.TabIndex = 83;
			this.cmbPJ.Text = "A6@400";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(22, 28);
			this.label1.Name = "label1";
			this.label1.Size = new Size(53, 12);
			this.label1.TabIndex = 88;
			this.label1.Text = "BH:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbBoundary);
			this.groupBox1.Controls.Add(this.rbPickPoint);
			this.groupBox1.Controls.Add(this.rbRectangle);
			this.groupBox1.Location = new Point(23, 209);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(214, 40);
			this.groupBox1.TabIndex = 111;
			this.groupBox1.TabStop = false;
			// 
			// rbBoundary
			// 
			this.rbBoundary.AutoSize = true;
			this.rbBoundary.Location = new Point(143, 16);
			this.rbBoundary.Name = "rbBoundary";
			this.rbBoundary.Size = new Size(59, 16);
			this.rbBoundary.TabIndex = 2;
			this.rbBoundary.Text = "Outline";
			this.rbBoundary.UseVisualStyleBackColor = true;
			// 
			// rbPickPoint
			// 
			this.rbPickPoint.AutoSize = true;
			this.rbPickPoint.Location = new Point(78, 16);
			this.rbPickPoint.Name = "rbPickPoint";
			this.rbPickPoint.Size = new Size(59, 16);
			this.rbPickPoint.TabIndex = 1;
			this.rbPickPoint.Text = "Point";
			this.rbPickPoint.UseVisualStyleBackColor = true;
			// 
			// rbRectangle
			// 
			this.rbRectangle.AutoSize = true;
			this.rbRectangle.Checked = true;
			this.rbRectangle.Location = new Point(13, 16);
			this.rbRectangle.Name = "rbRectangle";
			this.rbRectangle.Size = new Size(59, 16);
			this.rbRectangle.TabIndex = 0;
			this.rbRectangle.TabStop = true;
			this.rbRectangle.Text = "Rectangle";
			this.rbRectangle.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = Color.White;
			this.groupBox2.BackgroundImage = ((Image)(resources.GetObject("groupBox2.BackgroundImage")));
			this.groupBox2.BackgroundImageLayout = ImageLayout.Zoom;
			this.groupBox2.Controls.Add(this.rbTypeD);
			this.groupBox2.Controls.Add(this.rbTypeC);
			this.groupBox2.Controls.Add(this.rbTypeB);
			this.groupBox2.Controls.Add(this.rbTypeA);
			this.groupBox2.Controls.Add(this.txtC4);
			this.groupBox2.Controls.Add(this.txtA);
			this.groupBox2.Controls.Add(this.txtC1);
			this.groupBox2.Controls.Add(this.txtD3);
			this.groupBox2.Controls.Add(this.txtC2);
			this.groupBox2.Controls.Add(this.txtD2);
			this.groupBox2.Controls.Add(this.txtC3);
			this.groupBox2.Controls.Add(this.txtD5);
			this.groupBox2.Controls.Add(this.txtD1);
			this.groupBox2.Controls.Add(this.txtD4);
			this.groupBox2.Location = new Point(182, 14);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(150, 180);
			this.groupBox2.TabIndex = 112;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Shape";
			// 
			// rbTypeD
			// 
			this.rbTypeD.AutoSize = true;
			this.rbTypeD.Location = new Point(128, 134);
			this.rbTypeD.Name = "rbTypeD";
			this.rbTypeD.Size = new Size(14, 13);
			this.rbTypeD.TabIndex = 106;
			this.rbTypeD.UseVisualStyleBackColor = true;
			// 
			// rbTypeC
			// 
			this.rbTypeC.AutoSize = true;
			this.rbTypeC.Location = new Point(128, 91);
			this.rbTypeC.Name = "rbTypeC";
			this.rbTypeC.Size = new Size(14, 13);
			this.rbTypeC.TabIndex = 105;
			this.rbTypeC.UseVisualStyleBackColor = true;
			// 
			// rbTypeB
			// 
			this.rbTypeB.AutoSize = true;
			this.rbTypeB.Checked = true;
			this.rbTypeB.Location = new Point(128, 51);
			this.rbTypeB.Name = "rbTypeB";
			this.rbTypeB.Size = new Size(14, 13);
			this.rbTypeB.TabIndex = 104;
			this.rbTypeB.TabStop = true;
			this.rbTypeB.UseVisualStyleBackColor = true;
			// 
			// rbTypeA
			// 
			this.rbTypeA.AutoSize = true;
			this.rbTypeA.Location = new Point(128, 14);
			this.rbTypeA.Name = "rbTypeA";
			this.rbTypeA.Size = new Size(14, 13);
			this.rbTypeA.TabIndex = 3;
			this.rbTypeA.UseVisualStyleBackColor = true;
			// 
			// btnXuanZhe
			// 
			this.btnXuanZhe.BackColor = SystemColors.ButtonFace;
			this.btnXuanZhe.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
			this.btnXuanZhe.ForeColor = Color.Blue;
			this.btnXuanZhe.Location = new Point(81, 168);
			this.btnXuanZhe.Name = "btnXuanZhe";
			this.btnXuanZhe.Size = new Size(81, 28);
			this.btnXuanZhe.TabIndex = 113;
			this.btnXuanZhe.Text = "Select";
			this.btnXuanZhe.UseVisualStyleBackColor = false;
			this.btnXuanZhe.Click += new EventHandler(this.btnXuanZhe_Click);
			// 
			// LaGouForm
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(356, 273);
			this.Controls.Add(this.btnXuanZhe);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnShuChu);
			this.Controls.Add(this.txtBH);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cmbSXQD);
			this.Controls.Add(this.cmbZYQD);
			this.Controls.Add(this.cmbBJFS);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbPJ);
			this.Controls.Add(this.label1);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LaGouForm";
			this.ShowIcon = false;
			this.Text = "Tie Hook";
			this.FormClosing += new FormClosingEventHandler(this.LaGouForm_FormClosing);
			this.Load += new EventHandler(this.LaGouForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		/// <summary>
		/// Starts at 1, rectangle mode, so the command works even if Draw was never clicked.
		/// </summary>
		public static int option = 1;
		private IContainer components = null;
		internal Button btnShuChu;
		internal TextBox txtD3;
		internal TextBox txtD2;
		internal TextBox txtD5;
		internal TextBox txtD4;
		internal TextBox txtD1;
		internal TextBox txtC4;
		internal TextBox txtC3;
		internal TextBox txtC2;
		internal TextBox txtC1;
		internal TextBox txtA;
		internal TextBox txtBH;
		internal Label label5;
		internal ComboBox cmbSXQD;
		internal ComboBox cmbZYQD;
		internal ComboBox cmbBJFS;
		internal Label label4;
		internal Label label3;
		internal Label label2;
		internal ComboBox cmbPJ;
		internal Label label1;
		private GroupBox groupBox1;
		private RadioButton rbBoundary;
		private RadioButton rbPickPoint;
		private RadioButton rbRectangle;
		private GroupBox groupBox2;
		private RadioButton rbTypeD;
		private RadioButton rbTypeC;
		private RadioButton rbTypeB;
		private RadioButton rbTypeA;
		internal Button btnXuanZhe;
	}
}
