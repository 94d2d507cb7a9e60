/*
 * Hosts an interactive canvas that edits a SteelDrawing. It holds a view matrix, a selection
 * session, the grips and joint symbols of the selected shape, and a floating TextBox for editing
 * text in place. Mouse and key input go first to the active ShapeEditor, which sets SelectedShape,
 * ActiveGrip, SelectedJoint and EditedMark. OnPaint reads those fields back to draw the model,
 * then draws grips and joint symbols over it. Middle-drag pans and the wheel zooms by changing
 * m_Matrix. Context-menu handlers act on Selection[0] or SelectedShape using the grip, joint or
 * mark picked earlier, and then invalidate so the change is repainted.
 */
using BoundsMeasurement;
using DrawingTools;
using GraphicsBackends;
using Grand;
using ShapeEditing;
using ShapeEditing2;
using StringResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace DrawShape
{
	/// <summary>
	/// A UserControl whose state lives in the fields below and is shared by the active tool, the
	/// paint pass and the menu handlers. The tool reaches it through its Canvas property.
	/// </summary>
	public class ShapeControl : UserControl
	{
		#region 变量
		/// <summary>
		/// Transform from world to screen. Element 0 is read as the zoom factor and elements 4 and
		/// 5 as the pan offset. Panning and zooming prepend screen-space steps to it, and
		/// RecenterView replaces only its offset.
		/// </summary>
		public Matrix m_Matrix;
		/// <summary>
		/// Screen position of the previous middle-button event, so that each pan step applies only
		/// the movement since then.
		/// </summary>
		internal Point LastMouseLocation;
		/// <summary>
		/// Receives every mouse, key and double-click event. Replace it through SetActiveTool,
		/// which also resets the selection and grip state.
		/// </summary>
		internal ShapeEditor ActiveTool;
		internal SteelDrawing Drawing;
		/// <summary>
		/// Created in the constructor after InitializeComponent, with this control as its owner.
		/// </summary>
		internal ShapeSession Selection;
		/// <summary>
		/// Shape drawn a second time over the model with EditedMark. It is also the target of text
		/// edits, alignment commands and the polygon and steel menu items.
		/// </summary>
		internal IShape SelectedShape;
		/// <summary>
		/// Passed as the mark argument when SelectedShape is drawn. The text and alignment handlers
		/// cast it to TextMark.
		/// </summary>
		internal object EditedMark;
		/// <summary>
		/// Handles rebuilt by RefreshGrips. Each one is drawn at its LastPoint in world
		/// coordinates.
		/// </summary>
		internal List<Grip> Grips;
		/// <summary>
		/// Joint symbols that SteelShape.GetJoint appends during RefreshGrips.
		/// </summary>
		internal List<ShapeSymbol> Joints;
		/// <summary>
		/// Grip being dragged. While it is set, OnPaint draws the grip's shape instead of
		/// SelectedShape, and the menu handlers read its Sign as a vertex index.
		/// </summary>
		internal Grip ActiveGrip;
		/// <summary>
		/// Grip under the cursor. It is drawn in state 2, and only when it is not also the active
		/// grip.
		/// </summary>
		internal Grip HoverGrip;
		/// <summary>
		/// Joint picked by the tool. Its Sign tuple identifies the joint for HideJT.
		/// </summary>
		internal ShapeSymbol SelectedJoint;
		internal ShapeSymbol HoverJoint;
		/// <summary>
		/// In-place editor, created hidden in the constructor. Its Tag holds the TextMark being
		/// edited, and a null Tag makes the text handlers ignore events.
		/// </summary>
		internal TextBox TextEditor;
		/// <summary>
		/// While this is empty, changeJtType does nothing.
		/// </summary>
		internal string JointKind;
		internal bool IsSelecting;
		internal bool HasPendingChange;
		internal bool IsLocked;
		internal bool StateFlag;
		internal int EditMode;
		internal byte StateCode;
		/// <summary>
		/// Container that owns the context menus, so that Dispose releases them together.
		/// </summary>
		private IContainer components;
		private ContextMenuStrip cms_angle;
		private ToolStripMenuItem tsmi_startplus;
		private ToolStripMenuItem tsmi_startdel;
		private ToolStripMenuItem tsmi_duanbu;
		private ToolStripMenuItem tsmi_kjbj;
		private ToolStripMenuItem tsmi_cjbj;
		private ToolStripMenuItem tsmi_beijing;
		private ToolStripMenuItem tsmi_getartifice;
		private ContextMenuStrip cms_steel;
		private ContextMenuStrip cms_adding;
		private ToolStripMenuItem tsmi_delAdding;
		private ContextMenuStrip cms_text;
		private ToolStripMenuItem tsmi_huansuan;
		private ContextMenuStrip cms_textshape;
		private ToolStripMenuItem tsmi_atl;
		private ToolStripMenuItem tsmi_atm;
		private ToolStripMenuItem tsmi_amc;
		private ToolStripMenuItem tsmi_abl;
		private ToolStripMenuItem tsmi_amr;
		private ToolStripMenuItem tsmi_abc;
		private ContextMenuStrip cms_bid;
		private ToolStripMenuItem tsmi_hs;
		private ContextMenuStrip cms_cdline;
		private ToolStripMenuItem tsmi_chuandong;
		private ToolStripMenuItem tsmi_bihe;
		private ToolStripMenuItem tsmi_biheconfig;
		private ToolStripMenuItem tsmi_jointshow;
		/// <summary>
		/// The order of steps matters. InitializeComponent builds the menus, Selection is created
		/// after it, and TextEditor is created before SetActiveTool runs. SetActiveTool calls
		/// Selection.ClearAll and HideTextEditor, so both objects must already exist.
		/// </summary>
		public ShapeControl()
		{
			this.m_Matrix = new Matrix();
			this.ActiveTool = null;
			this.Drawing = new SteelDrawing();
			this.SelectedShape = null;
			this.EditedMark = null;
			this.Grips = new List<Grip>();
			this.Joints = new List<ShapeSymbol>();
			this.ActiveGrip = null;
			this.HoverGrip = null;
			this.SelectedJoint = null;
			this.HoverJoint = null;
			this.TextEditor = null;
			this.JointKind = "";
			this.IsSelecting = false;
			this.HasPendingChange = false;
			this.IsLocked = false;
			this.StateFlag = false;
			this.EditMode = 0;
			this.StateCode = 0;
			this.components = null;
			this.InitializeComponent();
			this.Selection = new ShapeSession(this);
			// With Opaque and AllPaintingInWmPaint set, the background is not erased separately.
			// OnPaint clears the whole client area itself inside its off-screen buffer.
			base.SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
			this.TextEditor = new TextBox();
			this.TextEditor.Visible = false;
			base.Controls.Add(this.TextEditor);
			// TextChanged pushes each keystroke to the shape, PreviewKeyDown handles Enter to move
			// to the next label, and Validated commits the text when the editor is hidden.
			this.TextEditor.TextChanged += new EventHandler(this.TextEditor_TextChanged);
			this.TextEditor.PreviewKeyDown += new PreviewKeyDownEventHandler(this.TextBoxKeyDown);
			this.TextEditor.Validated += new EventHandler(this.TextEditor_Validated);
			this.SetActiveTool(new ShapeEditor());
		}
		#endregion

		#region 事件
		/// <summary>
		/// Draws in layers: the screen grid, the model and the selected shape under the view
		/// transform, then grips, the hovered or selected joint, the active grip and the hovered
		/// grip. After rendering, it recomputes the drawing bounds.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Stores the device DPI in a static before any shape draws, so shapes can size
			// themselves for this Graphics.
			ShapeGeometry.Dpi = e.Graphics.DpiX;
			// All drawing goes to an off-screen buffer, and Render copies it to the screen in one
			// step.
			using (BufferedGraphics bufferedGraphics = BufferedGraphicsManager.Current.Allocate(e.Graphics, base.ClientRectangle))
			{
				bufferedGraphics.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				bufferedGraphics.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				// Saves the identity-transform state so that later layers can return to plain
				// screen coordinates.
				GraphicsState gs = bufferedGraphics.Graphics.Save();
				bufferedGraphics.Graphics.Clear(this.BackColor);
				Pen pen = new Pen(Color.FromArgb(226, 226, 226));
				// The grid is 20 screen pixels and is drawn before any transform is set, so it
				// does not pan or zoom. For a control 148 pixels high, i runs from 0 to 7, giving
				// lines at y = 0, 20, …, 140.
				int num = 20;
				for (int i = 0; i <= base.Height / num; i++)
				{
					bufferedGraphics.Graphics.DrawLine(pen, 0, num * i, base.Width, num * i);
				}
				for (int j = 0; j <= base.Width / num; j++)
				{
					bufferedGraphics.Graphics.DrawLine(pen, num * j, 0, num * j, base.Height);
				}
				// From here on, coordinates are world units mapped through m_Matrix.
				bufferedGraphics.Graphics.Transform = this.m_Matrix;
				pen.Color = Color.FromArgb(185, 225, 255);
				// Short L-shaped marks at world (0,0) and at (180,45). They are drawn under the
				// view transform, so they move with pan and zoom.
				bufferedGraphics.Graphics.DrawLine(pen, new Point(0, 0), new Point(0, 10));
				bufferedGraphics.Graphics.DrawLine(pen, new Point(0, 0), new Point(10, 0));
				bufferedGraphics.Graphics.DrawLine(pen, new Point(180, 45), new Point(180, 35));
				bufferedGraphics.Graphics.DrawLine(pen, new Point(180, 45), new Point(170, 45));
				pen.Dispose();
				GraphicsDrawContext drawContext = new GraphicsDrawContext(bufferedGraphics.Graphics);
				foreach (IShape current in this.Drawing.Shapes)
				{
					// Shapes whose Status has the bit value 2 set are skipped in this pass.
					if ((current.Status & 2) != 2)
					{
						current.Draw(drawContext, null, true, true);
					}
				}
				// The selected shape is redrawn with EditedMark so the mark under edit shows. This
				// is skipped while a grip drag is active.
				if (this.SelectedShape != null)
				{
					if (this.SelectedShape is SizeRectShape)
					{
						if (this.ActiveGrip == null)
						{
							this.SelectedShape.Draw(drawContext, this.EditedMark, true, true);
						}
					}
					else
					{
						if (this.ActiveGrip == null)
						{
							this.SelectedShape.Draw(drawContext, this.EditedMark, true, true);
						}
					}
				}
				// During a drag, the grip's ShapeCopy is drawn when there is one, otherwise the
				// shape the grip belongs to.
				if (this.ActiveGrip != null)
				{
					if (this.ActiveGrip.ShapeCopy != null)
					{
						this.ActiveGrip.ShapeCopy.Draw(drawContext, null, true, true);
					}
					else
					{
						this.ActiveGrip.Shape.Draw(drawContext, null, true, true);
					}
				}
				// Returns to the identity transform before drawing the screen-sized handles.
				bufferedGraphics.Graphics.Restore(gs);
				// Each grip gets a fresh transform: the view matrix with a translation to its
				// LastPoint prepended. The grip therefore draws around its own origin. State 0 is
				// the normal look.
				foreach (Grip current2 in this.Grips)
				{
					gs = bufferedGraphics.Graphics.Save();
					bufferedGraphics.Graphics.Transform = this.m_Matrix;
					bufferedGraphics.Graphics.TranslateTransform(current2.LastPoint.X, current2.LastPoint.Y, MatrixOrder.Prepend);
					current2.Draw(bufferedGraphics.Graphics, 0);
					bufferedGraphics.Graphics.Restore(gs);
				}
				// Only one joint symbol is drawn. A hovered joint (state 2) wins over the selected
				// one (state 1).
				if (this.HoverJoint != null && this.HoverJoint != this.SelectedJoint)
				{
					gs = bufferedGraphics.Graphics.Save();
					Point point = ShapeGeometry.ToScreenPoint(this.m_Matrix, this.HoverJoint.Point);
					// Builds a scale by the zoom factor s about the joint's screen point p: x' =
					// s·x + p.X − s·p.X. For s = 3 and p.X = 100, x = 100 stays at 100. The
					// prepended translation then puts the symbol's origin at p. Only the x scale
					// is read, and it is used for both axes.
					Matrix matrix = new Matrix(this.m_Matrix.Elements[0], 0f, 0f, this.m_Matrix.Elements[0], (float)point.X - this.m_Matrix.Elements[0] * (float)point.X, (float)point.Y - this.m_Matrix.Elements[0] * (float)point.Y);
					bufferedGraphics.Graphics.MultiplyTransform(matrix);
					bufferedGraphics.Graphics.TranslateTransform((float)point.X, (float)point.Y, MatrixOrder.Prepend);
					this.HoverJoint.Draw(new GraphicsDrawContext(bufferedGraphics.Graphics), 2);
					bufferedGraphics.Graphics.Restore(gs);
				}
				else
				{
					if (this.SelectedJoint != null)
					{
						gs = bufferedGraphics.Graphics.Save();
						Point point2 = ShapeGeometry.ToScreenPoint(this.m_Matrix, this.SelectedJoint.Point);
						Matrix matrix2 = new Matrix(this.m_Matrix.Elements[0], 0f, 0f, this.m_Matrix.Elements[0], (float)point2.X - this.m_Matrix.Elements[0] * (float)point2.X, (float)point2.Y - this.m_Matrix.Elements[0] * (float)point2.Y);
						bufferedGraphics.Graphics.MultiplyTransform(matrix2);
						bufferedGraphics.Graphics.TranslateTransform((float)point2.X, (float)point2.Y, MatrixOrder.Prepend);
						this.SelectedJoint.Draw(new GraphicsDrawContext(bufferedGraphics.Graphics), 1);
						bufferedGraphics.Graphics.Restore(gs);
					}
				}
				// The active grip is drawn after the other grips, in state 1, so it appears over
				// them.
				if (this.ActiveGrip != null)
				{
					gs = bufferedGraphics.Graphics.Save();
					bufferedGraphics.Graphics.Transform = this.m_Matrix;
					bufferedGraphics.Graphics.TranslateTransform(this.ActiveGrip.LastPoint.X, this.ActiveGrip.LastPoint.Y, MatrixOrder.Prepend);
					this.ActiveGrip.Draw(bufferedGraphics.Graphics, 1);
					bufferedGraphics.Graphics.Restore(gs);
				}
				// The hovered grip is drawn last, in state 2, unless it is the active grip, which
				// already has its own look.
				if (this.HoverGrip != null && this.HoverGrip != this.ActiveGrip)
				{
					gs = bufferedGraphics.Graphics.Save();
					bufferedGraphics.Graphics.Transform = this.m_Matrix;
					bufferedGraphics.Graphics.TranslateTransform(this.HoverGrip.LastPoint.X, this.HoverGrip.LastPoint.Y, MatrixOrder.Prepend);
					this.HoverGrip.Draw(bufferedGraphics.Graphics, 2);
					bufferedGraphics.Graphics.Restore(gs);
				}
				bufferedGraphics.Render();
			}
			// The four values become left, right, top and bottom after ExpandBounds. They start
			// inverted at 1000 and −1000. The result is written to mRect and Drawing.Height on
			// every paint.
			int num2 = 1000;
			int num3 = -1000;
			int num4 = 1000;
			int num5 = -1000;
			this.Drawing.ExpandBounds(ref num2, ref num3, ref num4, ref num5, 2, false);
			this.Drawing.mRect.X = (float)num2;
			this.Drawing.mRect.Y = (float)num4;
			this.Drawing.mRect.Height = (float)(num5 - num4);
			this.Drawing.mRect.Width = (float)(num3 - num2);
			this.Drawing.Height = num5 - num4;
		}
		/// <summary>
		/// Any click first hides the text editor, which commits its text through validation. A
		/// middle-button press then records where a pan starts.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.HideTextEditor();
			if (e.Button == MouseButtons.Middle)
			{
				this.LastMouseLocation = e.Location;
			}
			if (this.ActiveTool != null)
			{
				this.ActiveTool.HandleMouseDown(e);
			}
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (this.ActiveTool != null)
			{
				this.ActiveTool.HandleMouseUp(e);
			}
		}
		/// <summary>
		/// Middle-drag pans. Every other move goes to the tool.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Middle)
			{
				// Panning is blocked while TextEditor is visible, because FitTextBox placed the
				// box in screen coordinates taken from m_Matrix.
				if (this.TextEditor.Visible)
				{
					return;
				}
				// The translation is the screen delta since the last event. It is prepended so it
				// applies after the view transform, in pixels, at any zoom. Moving from (100,100)
				// to (110,95) shifts the view 10 pixels right and 5 pixels up.
				Matrix matrix = new Matrix(1f, 0f, 0f, 1f, (float)(e.X - this.LastMouseLocation.X), (float)(e.Y - this.LastMouseLocation.Y));
				matrix.Multiply(this.m_Matrix, MatrixOrder.Prepend);
				this.m_Matrix = matrix;
				this.LastMouseLocation = e.Location;
				base.Invalidate();
			}
			else
			{
				if (this.ActiveTool != null)
				{
					this.ActiveTool.HandleMouseMove(e);
				}
			}
			base.OnMouseMove(e);
		}
		/// <summary>
		/// Each wheel step zooms about the cursor: by 1.5 on a positive delta and by 0.67
		/// otherwise. One step in and one step out leave a net scale of 1.005.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (this.TextEditor.Visible)
			{
				return;
			}
			float num = (e.Delta > 0) ? 1.5f : 0.67f;
			// The offset keeps the cursor point fixed. For s = 1.5 and a cursor at (200,100), the
			// offset is (−100,−50), and 1.5·200 − 100 = 200.
			Matrix matrix = new Matrix(num, 0f, 0f, num, (float)e.X - num * (float)e.X, (float)e.Y - num * (float)e.Y);
			matrix.Multiply(this.m_Matrix, MatrixOrder.Prepend);
			this.m_Matrix = matrix;
			base.Invalidate();
		}
		/// <summary>
		/// Every key reaches the tool, and the control repaints after each one whether or not
		/// anything changed.
		/// </summary>
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			if (this.ActiveTool != null)
			{
				this.ActiveTool.HandleKeyDown(e);
			}
			base.Invalidate();
		}
		/// <summary>
		/// Arrow keys are reported as handled so they do not go on to focus navigation. The tool
		/// has already seen them through OnPreviewKeyDown.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			return (keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right) || base.ProcessCmdKey(ref msg, keyData);
		}
		/// <summary>
		/// A double-click asks the tool to start editing text.
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (this.ActiveTool != null)
			{
				this.ActiveTool.BeginTextEdit(e);
			}
		}
		#endregion

		#region 方法 完成
		/// <summary>
		/// Acts only when the session is active and its first shape is a SteelShape. It clears both
		/// joint highlights after the joint type changes, and it reselects Selection[0] so the next
		/// paint draws it on top.
		/// </summary>
		public virtual void changeJtType(Tuple<int, int, int> tu)
		{
			if (this.Selection.IsActive && this.Selection.Count > 0 && this.Selection[0] is SteelShape)
			{
				if (this.JointKind != "")
				{
					(this.Selection[0] as SteelShape).changeJtType(this.JointKind, tu);
					this.SelectedJoint = null;
					this.HoverJoint = null;
					this.SelectedShape = this.Selection[0];
					base.Invalidate();
				}
			}
		}
		/// <summary>
		/// Adds 1 to the font size of every selected SteelShape, DataTextShape and TextShape. There
		/// is no upper limit. SyncSizeRect then refreshes a selection frame, if there is one.
		/// </summary>
		public virtual void FontsizeAdd()
		{
			if (this.Selection.Count > 0)
			{
				for (int i = 0; i < this.Selection.Count; i++)
				{
					if (this.Selection[i] is SteelShape)
					{
						SteelShape steelShape = this.Selection[i] as SteelShape;
						steelShape.FontSize++;
					}
					if (this.Selection[i] is DataTextShape)
					{
						DataTextShape dataTextShape = this.Selection[i] as DataTextShape;
						dataTextShape.FontSize++;
					}
					if (this.Selection[i] is TextShape)
					{
						TextShape textShape = this.Selection[i] as TextShape;
						textShape.FontSize++;
					}
				}
				this.SyncSizeRect();
				base.Invalidate();
			}
		}
		/// <summary>
		/// Lowers font sizes by 1, but never below 5. A size of 6 becomes 5, and 5 stays 5.
		/// </summary>
		public virtual void FontsizeSub()
		{
			if (this.Selection.Count > 0)
			{
				for (int i = 0; i < this.Selection.Count; i++)
				{
					if (this.Selection[i] is SteelShape)
					{
						SteelShape steelShape = this.Selection[i] as SteelShape;
						if (steelShape.FontSize > 5)
						{
							steelShape.FontSize--;
						}
					}
					if (this.Selection[i] is DataTextShape)
					{
						DataTextShape dataTextShape = this.Selection[i] as DataTextShape;
						if (dataTextShape.FontSize > 5)
						{
							dataTextShape.FontSize--;
						}
					}
					if (this.Selection[i] is TextShape)
					{
						TextShape textShape = this.Selection[i] as TextShape;
						if (textShape.FontSize > 5)
						{
							textShape.FontSize--;
						}
					}
				}
				this.SyncSizeRect();
				base.Invalidate();
			}
		}
		/// <summary>
		/// Replaces the whole drawing with one two-vertex SteelShape from (50,31) to (130,31). The
		/// first vertex carries a length label at (90,31), the midpoint, and one default joint
		/// symbol.
		/// </summary>
		public virtual void buildNewShape()
		{
			Vertex[] vertexs = new Vertex[2];
			vertexs[0] = new Vertex(50, 31, (sbyte)0, (List<ShapeSymbol>)null);
			vertexs[0].length = new TextLable(StringTable.GetString(7788), new PointF(90f, 31f), 0, 1, new Tuple<int, int>(1, 0), default(PointF), true, false, (Tuple<int, int>)null);
			vertexs[0].JieTous.Add(new ShapeSymbol());
			vertexs[1] = new Vertex(130, 31, (sbyte)0, (List<ShapeSymbol>)null);
			IShape shape = new SteelShape(vertexs, 0, 0);
			this.Drawing.Shapes.Clear();
			this.Drawing.Shapes.Add(shape);
			// RecenterView clears the selection, so the new shape is selected only after it runs.
			this.RecenterView();
			this.Selection.ClearAll();
			this.Selection.SetActive(true);
			this.Selection.AddShape(this.Drawing.Shapes[0]);
			base.Invalidate();
		}
		/// <summary>
		/// Switches the line width of each selected line-type shape between 1 and 2. Any other
		/// width becomes 1, so a width of 3 becomes 1.
		/// </summary>
		internal void ToggleLineWidth()
		{
			if (this.Selection.Count > 0)
			{
				for (int i = 0; i < this.Selection.Count; i++)
				{
					if (this.Selection[i] is SteelShape)
					{
						SteelShape steelShape = this.Selection[i] as SteelShape;
						steelShape.LineWidth = ((steelShape.LineWidth == 1) ? 2 : 1);
					}
					if (this.Selection[i] is LineShape)
					{
						LineShape lineShape = this.Selection[i] as LineShape;
						lineShape.LineWidth = ((lineShape.LineWidth == 1) ? 2 : 1);
					}
					if (this.Selection[i] is ArcShape)
					{
						ArcShape arcShape = this.Selection[i] as ArcShape;
						arcShape.LineWidth = ((arcShape.LineWidth == 1) ? 2 : 1);
					}
					if (this.Selection[i] is CircleShape)
					{
						CircleShape circleShape = this.Selection[i] as CircleShape;
						circleShape.LineWidth = ((circleShape.LineWidth == 1) ? 2 : 1);
					}
					if (this.Selection[i] is PolygonLine)
					{
						PolygonLine polygonLine = this.Selection[i] as PolygonLine;
						polygonLine.LineWidth = ((polygonLine.LineWidth == 1) ? 2 : 1);
					}
				}
				this.SyncSizeRect();
				base.Invalidate();
			}
		}
		/// <summary>
		/// Switches each selected line-type shape between solid and dashed. Any other DashStyle,
		/// such as Dot, becomes Solid.
		/// </summary>
		public virtual void changeVain()
		{
			if (this.Selection.Count > 0)
			{
				for (int i = 0; i < this.Selection.Count; i++)
				{
					if (this.Selection[i] is SteelShape)
					{
						SteelShape steelShape = this.Selection[i] as SteelShape;
						steelShape.LineType = ((steelShape.LineType == DashStyle.Solid) ? DashStyle.Dash : DashStyle.Solid);
					}
					if (this.Selection[i] is LineShape)
					{
						LineShape lineShape = this.Selection[i] as LineShape;
						lineShape.LineType = ((lineShape.LineType == DashStyle.Solid) ? DashStyle.Dash : DashStyle.Solid);
					}
					if (this.Selection[i] is ArcShape)
					{
						ArcShape arcShape = this.Selection[i] as ArcShape;
						arcShape.LineType = ((arcShape.LineType == DashStyle.Solid) ? DashStyle.Dash : DashStyle.Solid);
					}
					if (this.Selection[i] is CircleShape)
					{
						CircleShape circleShape = this.Selection[i] as CircleShape;
						circleShape.LineType = ((circleShape.LineType == DashStyle.Solid) ? DashStyle.Dash : DashStyle.Solid);
					}
					if (this.Selection[i] is PolygonLine)
					{
						PolygonLine polygonLine = this.Selection[i] as PolygonLine;
						polygonLine.LineType = ((polygonLine.LineType == DashStyle.Solid) ? DashStyle.Dash : DashStyle.Solid);
					}
				}
				this.SyncSizeRect();
				base.Invalidate();
			}
		}
		/// <summary>
		/// Applies only to an active session whose first shape is a SteelShape. The selected joint
		/// is cleared because its tuple no longer refers to a shown joint.
		/// </summary>
		public virtual void delSelectedJoint(Tuple<int, int, int> tu)
		{
			if (this.Selection.IsActive && this.Selection.Count > 0 && this.Selection[0] is SteelShape)
			{
				(this.Selection[0] as SteelShape).delSelectedJoint(tu);
				this.SelectedJoint = null;
				base.Invalidate();
			}
		}
		/// <summary>
		/// Measures the drawing, then shifts every shape so the drawing's centre sits at (90,
		/// 22.5). This happens only when the centre is more than 2 units away on either axis. An
		/// empty or null shape list returns at once.
		/// </summary>
		public void Save(bool isSave)
		{
			if (this.Drawing.Shapes == null || this.Drawing.Shapes.Count == 0)
			{
				return;
			}
			int num = 1000;
			int num2 = -1000;
			int num3 = 1000;
			int num4 = -1000;
			this.Drawing.ExpandBounds(ref num, ref num2, ref num3, ref num4, 0, false);
			this.Drawing.mRect.X = (float)num;
			this.Drawing.mRect.Y = (float)num3;
			this.Drawing.mRect.Height = (float)(num4 - num3);
			this.Drawing.mRect.Width = (float)(num2 - num);
			// The sums are divided as integers before being stored as float, so (3 + 6) / 2 gives
			// 4.
			float num5 = (num + num2) / 2;
			float num6 = (num3 + num4) / 2;
			float num7 = 90f;
			float num8 = 22.5f;
			for (int i = 0; i < this.Drawing.Shapes.Count; i++)
			{
				// Example: bounds x 10..170 and y 5..45 give a centre of (90,25). Since |22.5 −
				// 25| = 2.5 > 2, every shape is dragged by (0, −2.5). The x shift is applied only
				// when CenterHorizontally is set.
				if (Math.Abs(num7 - num5) > 2f || Math.Abs(num8 - num6) > 2f)
				{
					if (!this.Drawing.CenterHorizontally)
					{
						this.Drawing.Shapes[i].Drag(0f, num8 - num6, null);
					}
					else
					{
						this.Drawing.Shapes[i].Drag(num7 - num5, num8 - num6, null);
					}
				}
			}
			// Emptying mRect makes RecenterView measure the bounds again instead of using the
			// values from before the shift.
			this.Drawing.mRect = RectangleF.Empty;
			this.RecenterView();
		}
		/// <summary>
		/// Mirrors the selection across the vertical (t = 1) or horizontal (t = 2) line through the
		/// centre of its combined bounds. Any other t applies an identity matrix.
		/// </summary>
		public void Flip(int t)
		{
			if (this.Selection.Count > 0)
			{
				PointF pointF = default(PointF);
				RectangleF rectangleF = default(RectangleF);
				BoundsDrawContext boundsDrawContext = new BoundsDrawContext(false);
				// Clones are drawn into a BoundsDrawContext, so the bounds are measured without
				// drawing or changing the real shapes.
				for (int i = this.Selection.Count - 1; i >= 0; i--)
				{
					IShape shape = this.Selection[i].Clone();
					shape.Draw(boundsDrawContext, null, true, false);
				}
				rectangleF = boundsDrawContext.Bounds();
				pointF = new PointF(rectangleF.X + rectangleF.Width / 2f, rectangleF.Y + rectangleF.Height / 2f);
				Matrix matrix = new Matrix();
				if (t == 1)
				{
					// x' = 2·cx − x. With cx = 90, x = 50 maps to 130 and x = 130 maps to 50.
					matrix = new Matrix(-1f, 0f, 0f, 1f, pointF.X * 2f, 0f);
				}
				else
				{
					if (t == 2)
					{
						matrix = new Matrix(1f, 0f, 0f, -1f, 0f, pointF.Y * 2f);
					}
				}
				for (int j = 0; j < this.Selection.Count; j++)
				{
					this.Selection[j].Transform(matrix);
				}
			}
			else
			{
				return;
			}
			// The grips are rebuilt after the flip because their points came from the shapes
			// before the transform. An empty selection returns before this point.
			this.RefreshGrips(true);
		}
		/// <summary>
		/// Values 1 to 7 pick one of the seven menus, and any other value removes the menu so a
		/// right-click shows nothing. The tool is expected to call this before the menu opens.
		/// </summary>
		public void SetContextMenu(int v)
		{
			if (v == 1)
			{
				base.ContextMenuStrip = this.cms_angle;
			}
			else
			{
				if (v == 2)
				{
					base.ContextMenuStrip = this.cms_steel;
				}
				else
				{
					if (v == 3)
					{
						base.ContextMenuStrip = this.cms_adding;
					}
					else
					{
						if (v == 4)
						{
							base.ContextMenuStrip = this.cms_text;
						}
						else
						{
							if (v == 5)
							{
								base.ContextMenuStrip = this.cms_textshape;
							}
							else
							{
								if (v == 6)
								{
									base.ContextMenuStrip = this.cms_bid;
								}
								else
								{
									if (v == 7)
									{
										base.ContextMenuStrip = this.cms_cdline;
									}
									else
									{
										base.ContextMenuStrip = null;
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Reads the angle state of the vertex whose index is the active grip's Sign. It changes
		/// the text of item 0 and enables item 1 only when AngState &gt; 0. SelectedShape must be a
		/// SteelShape and ActiveGrip must be set.
		/// </summary>
		private void cms_angle_Opening(object sender, CancelEventArgs e)
		{
			SteelShape steelShape = this.SelectedShape as SteelShape;
			if (steelShape.mVertexs[(int)this.ActiveGrip.Sign].AngState > 0)
			{
				this.cms_angle.Items[0].Text = StringTable.GetString(7796);
				this.cms_angle.Items[1].Enabled = true;
			}
			else
			{
				this.cms_angle.Items[0].Text = StringTable.GetString(7808);
				this.cms_angle.Items[1].Enabled = false;
			}
		}
		/// <summary>
		/// The active grip's Sign is passed as the vertex index. The session must be active and
		/// Selection[0] must be a SteelShape.
		/// </summary>
		private void tsmi_startplus_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive)
			{
				int sign = (int)this.ActiveGrip.Sign;
				SteelShape steelShape = (SteelShape)this.Selection[0];
				steelShape.ShowAngle(sign);
				base.Invalidate();
			}
		}
		private void tsmi_startdel_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive)
			{
				int sign = (int)this.ActiveGrip.Sign;
				SteelShape steelShape = (SteelShape)this.Selection[0];
				steelShape.ChangeAngleState(sign);
				base.Invalidate();
			}
		}
		/// <summary>
		/// Items 0 and 4 are disabled for the first vertex when mStartType is 0, and for the last
		/// vertex when mEndType is 0. The last vertex is taken to be Sign = Grips.Count − 3, so
		/// with 6 grips that is Sign 3.
		/// </summary>
		private void cms_steel_Opening(object sender, CancelEventArgs e)
		{
			if (this.SelectedShape == null)
			{
				return;
			}
			SteelShape steelShape = this.SelectedShape as SteelShape;
			if ((steelShape.mStartType == 0 && (int)this.ActiveGrip.Sign == 0) || (steelShape.mEndType == 0 && (int)this.ActiveGrip.Sign == this.Grips.Count - 3))
			{
				this.cms_steel.Items[0].Enabled = false;
				this.cms_steel.Items[4].Enabled = false;
			}
			else
			{
				this.cms_steel.Items[0].Enabled = true;
				this.cms_steel.Items[4].Enabled = true;
			}
		}
		/// <summary>
		/// ls is true only for the grip whose Sign is 0. The handlers for tsmi_kjbj, tsmi_cjbj,
		/// tsmi_beijing and tsmi_getartifice differ from this one only in the code passed to
		/// changeDuanBu: 0 here, then 3, 2, 1 and 4.
		/// </summary>
		private void tsmi_duanbu_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.ActiveGrip != null)
			{
				bool ls = 0 == (int)this.ActiveGrip.Sign;
				(this.Selection[0] as SteelShape).changeDuanBu(0, ls);
				base.Invalidate();
			}
		}
		private void tsmi_kjbj_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.ActiveGrip != null)
			{
				bool ls = 0 == (int)this.ActiveGrip.Sign;
				(this.Selection[0] as SteelShape).changeDuanBu(3, ls);
				base.Invalidate();
			}
		}
		private void tsmi_cjbj_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.ActiveGrip != null)
			{
				bool ls = 0 == (int)this.ActiveGrip.Sign;
				(this.Selection[0] as SteelShape).changeDuanBu(2, ls);
				base.Invalidate();
			}
		}
		private void tsmi_beijing_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.ActiveGrip != null)
			{
				bool ls = 0 == (int)this.ActiveGrip.Sign;
				(this.Selection[0] as SteelShape).changeDuanBu(1, ls);
				base.Invalidate();
			}
		}
		private void tsmi_getartifice_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.ActiveGrip != null)
			{
				bool ls = 0 == (int)this.ActiveGrip.Sign;
				(this.Selection[0] as SteelShape).changeDuanBu(4, ls);
				base.Invalidate();
			}
		}
		/// <summary>
		/// Uses the same Sign-0 test as the changeDuanBu handlers, passed to ToggleLineStyle.
		/// </summary>
		private void tsmi_bihe_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.ActiveGrip != null)
			{
				bool ls = 0 == (int)this.ActiveGrip.Sign;
				(this.Selection[0] as SteelShape).ToggleLineStyle(ls);
				base.Invalidate();
			}
		}
		/// <summary>
		/// The selected joint's Sign must be a Tuple&lt;int,int,int&gt;. After HideJT, both joint
		/// highlights are cleared so that nothing points at the hidden joint.
		/// </summary>
		private void tsmi_delAdding_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.SelectedJoint != null)
			{
				Tuple<int, int, int> tu = this.SelectedJoint.Sign as Tuple<int, int, int>;
				(this.Selection[0] as SteelShape).HideJT(tu);
				this.SelectedJoint = null;
				this.HoverJoint = null;
				base.Invalidate();
			}
		}
		/// <summary>
		/// Sets the text of item 0 from whether the selected joint is drawn. With no selected
		/// joint, the text is left as it was.
		/// </summary>
		private void cms_adding_Opening(object sender, CancelEventArgs e)
		{
			if (this.SelectedJoint != null)
			{
				if (this.SelectedJoint.IsDraw)
				{
					this.cms_adding.Items[0].Text = StringTable.GetString(7820);
				}
				else
				{
					this.cms_adding.Items[0].Text = StringTable.GetString(7832);
				}
			}
		}
		/// <summary>
		/// Needs an EditedMark whose Mark is a Tuple&lt;int,int&gt;. It flips the huansuan flag of
		/// the DataTextShape's text by calling ChangeHS with the inverse of its current value.
		/// </summary>
		private void tsmi_huansuan_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.EditedMark is TextMark && (this.EditedMark as TextMark).Mark is Tuple<int, int>)
			{
				Tuple<int, int> mark = (Tuple<int, int>)(this.EditedMark as TextMark).Mark;
				if (!(this.Selection[0] as DataTextShape).Text.huansuan)
				{
					(this.Selection[0] as DataTextShape).ChangeHS(true, mark);
				}
				else
				{
					(this.Selection[0] as DataTextShape).ChangeHS(false, mark);
				}
				base.Invalidate();
			}
		}
		private void cms_text_Opening(object sender, CancelEventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection[0] != null && this.Selection[0] is DataTextShape)
			{
				if (!(this.Selection[0] as DataTextShape).Text.huansuan)
				{
					this.cms_text.Items[0].Text = StringTable.GetString(7844);
				}
				else
				{
					this.cms_text.Items[0].Text = StringTable.GetString(7856);
				}
			}
		}
		/// <summary>
		/// Alignment holds two pairs of bits, {4,8} and {1,2}. Each of the six items sets one pair
		/// to a fixed value and keeps the other pair, with the lower bit winning when both are set.
		/// Here 4 or 8 is kept and bit 2 is set: 5 → 6, 8 → 10, 0 → 2.
		/// </summary>
		private void tsmi_atl_Click(object sender, EventArgs e)
		{
			if (this.SelectedShape != null && this.Selection.Count == 1)
			{
				int num = (this.EditedMark as TextMark).Alignment;
				num = (((num & 4) == 4) ? 6 : (((num & 8) == 8) ? 10 : 2));
				if (this.SelectedShape != null && this.SelectedShape is SteelShape && this.Selection.Count == 1)
				{
					(this.Selection[0] as SteelShape).ChangeAlignment(this.EditedMark as TextMark, num);
				}
				if (this.SelectedShape != null && this.SelectedShape is LengthLable && this.Selection.Count == 1)
				{
					(this.Selection[0] as LengthLable).ChangeAlignment(this.EditedMark as TextMark, num);
				}
				// The mark is cleared afterwards so the next paint draws the shape without a
				// highlighted mark.
				this.SelectedShape = this.Selection[0];
				this.EditedMark = null;
				base.Invalidate();
			}
		}
		private void tsmi_atm_Click(object sender, EventArgs e)
		{
			if (this.SelectedShape != null && this.Selection.Count == 1)
			{
				int num = (this.EditedMark as TextMark).Alignment;
				// Keeps 4 or 8 and sets bit 1: 8 → 9, 0 → 1.
				num = (((num & 4) == 4) ? 5 : (((num & 8) == 8) ? 9 : 1));
				if (this.SelectedShape is SteelShape)
				{
					(this.Selection[0] as SteelShape).ChangeAlignment(this.EditedMark as TextMark, num);
				}
				if (this.SelectedShape is LengthLable)
				{
					(this.Selection[0] as LengthLable).ChangeAlignment(this.EditedMark as TextMark, num);
				}
				this.SelectedShape = this.Selection[0];
				this.EditedMark = null;
				base.Invalidate();
			}
		}
		private void tsmi_amc_Click(object sender, EventArgs e)
		{
			if (this.SelectedShape != null && this.Selection.Count == 1)
			{
				int num = (this.EditedMark as TextMark).Alignment;
				// Keeps 4 or 8 and clears bits 1 and 2: 6 → 4, 10 → 8, 3 → 0.
				num = (((num & 4) == 4) ? 4 : (((num & 8) == 8) ? 8 : 0));
				if (this.SelectedShape is SteelShape)
				{
					(this.Selection[0] as SteelShape).ChangeAlignment(this.EditedMark as TextMark, num);
				}
				else
				{
					if (this.SelectedShape is LengthLable)
					{
						(this.Selection[0] as LengthLable).ChangeAlignment(this.EditedMark as TextMark, num);
					}
				}
				this.SelectedShape = this.Selection[0];
				this.EditedMark = null;
				base.Invalidate();
			}
		}
		private void tsmi_abl_Click(object sender, EventArgs e)
		{
			if (this.SelectedShape != null && this.Selection.Count == 1)
			{
				int num = (this.EditedMark as TextMark).Alignment;
				// Keeps 1 or 2 and clears bits 4 and 8: 6 → 2, 9 → 1.
				num = (((num & 1) == 1) ? 1 : (((num & 2) == 2) ? 2 : 0));
				if (this.SelectedShape is SteelShape)
				{
					(this.Selection[0] as SteelShape).ChangeAlignment(this.EditedMark as TextMark, num);
				}
				else
				{
					if (this.SelectedShape is LengthLable)
					{
						(this.Selection[0] as LengthLable).ChangeAlignment(this.EditedMark as TextMark, num);
					}
				}
				this.SelectedShape = this.Selection[0];
				this.EditedMark = null;
				base.Invalidate();
			}
		}
		private void tsmi_amr_Click(object sender, EventArgs e)
		{
			if (this.SelectedShape != null && this.Selection.Count == 1)
			{
				int num = (this.EditedMark as TextMark).Alignment;
				// Keeps 1 or 2 and sets bit 4: 2 → 6, 0 → 4.
				num = (((num & 1) == 1) ? 5 : (((num & 2) == 2) ? 6 : 4));
				if (this.SelectedShape is SteelShape)
				{
					(this.Selection[0] as SteelShape).ChangeAlignment(this.EditedMark as TextMark, num);
				}
				else
				{
					if (this.SelectedShape is LengthLable)
					{
						(this.Selection[0] as LengthLable).ChangeAlignment(this.EditedMark as TextMark, num);
					}
				}
				this.SelectedShape = this.Selection[0];
				this.EditedMark = null;
				base.Invalidate();
			}
		}
		private void tsmi_abc_Click(object sender, EventArgs e)
		{
			if (this.SelectedShape != null && this.Selection.Count == 1)
			{
				int num = (this.EditedMark as TextMark).Alignment;
				// Keeps 1 or 2 and sets bit 8: 1 → 9, 0 → 8.
				num = (((num & 1) == 1) ? 9 : (((num & 2) == 2) ? 10 : 8));
				if (this.SelectedShape is SteelShape)
				{
					(this.Selection[0] as SteelShape).ChangeAlignment(this.EditedMark as TextMark, num);
				}
				else
				{
					if (this.SelectedShape is LengthLable)
					{
						(this.Selection[0] as LengthLable).ChangeAlignment(this.EditedMark as TextMark, num);
					}
				}
				this.SelectedShape = this.Selection[0];
				this.EditedMark = null;
				base.Invalidate();
			}
		}
		private void tsmi_hs_Click(object sender, EventArgs e)
		{
			if (this.SelectedShape != null && this.SelectedShape is SteelShape)
			{
				(this.SelectedShape as SteelShape).SetShowDb(this.EditedMark as TextMark);
				base.Invalidate();
			}
		}
		/// <summary>
		/// Item2 of the mark's tuple picks the end: 0 checks StartCDDraw and 1 checks EndCDDraw.
		/// SelectedShape must be a SteelShape, and EditedMark a TextMark holding such a tuple.
		/// </summary>
		private void cms_bid_Opening(object sender, CancelEventArgs e)
		{
			SteelShape steelShape = this.SelectedShape as SteelShape;
			TextMark textMark = this.EditedMark as TextMark;
			Tuple<int, int> tuple = textMark.Mark as Tuple<int, int>;
			if ((tuple.Item2 == 0 && steelShape.StartCDDraw) || (tuple.Item2 == 1 && steelShape.EndCDDraw))
			{
				this.cms_bid.Items[0].Text = StringTable.GetString(7870);
			}
			else
			{
				this.cms_bid.Items[0].Text = StringTable.GetString(7878);
			}
		}
		/// <summary>
		/// Switches the Close flag of the selected PolygonLine, and cms_cdline_Opening relabels
		/// item 0 to match.
		/// </summary>
		private void tsmi_chuandong_Click(object sender, EventArgs e)
		{
			if (this.SelectedShape != null && this.SelectedShape is PolygonLine)
			{
				PolygonLine polygonLine = this.SelectedShape as PolygonLine;
				polygonLine.Close = !polygonLine.Close;
				base.Invalidate();
			}
		}
		private void cms_cdline_Opening(object sender, CancelEventArgs e)
		{
			if (this.SelectedShape != null && this.SelectedShape is PolygonLine)
			{
				PolygonLine polygonLine = this.SelectedShape as PolygonLine;
				if (polygonLine.Close)
				{
					this.cms_cdline.Items[0].Text = StringTable.GetString(7886);
				}
				else
				{
					this.cms_cdline.Items[0].Text = StringTable.GetString(7896);
				}
			}
		}
		/// <summary>
		/// Runs on every edit. A null Tag means the text was set in code, and then nothing happens.
		/// Otherwise the box is refitted to the new text, and the text is copied into the mark and
		/// pushed to whichever of the four shape types is selected.
		/// </summary>
		private void TextEditor_TextChanged(object sender, EventArgs e)
		{
			TextMark textMark = (TextMark)this.TextEditor.Tag;
			if (textMark == null)
			{
				return;
			}
			ShapeGeometry.FitTextBox(this.TextEditor, textMark, this.m_Matrix, false, FontStyle.Regular);
			if (this.SelectedShape != null && this.SelectedShape is SteelShape)
			{
				textMark.Text = this.TextEditor.Text;
				(this.SelectedShape as SteelShape).SetTextMark(textMark);
			}
			else
			{
				if (this.SelectedShape != null && this.SelectedShape is TextShape)
				{
					textMark.Text = this.TextEditor.Text;
					(this.SelectedShape as TextShape).SetTextMark(textMark);
				}
				else
				{
					if (this.SelectedShape != null && this.SelectedShape is DataTextShape)
					{
						textMark.Text = this.TextEditor.Text;
						(this.SelectedShape as DataTextShape).SetTextMark(textMark);
					}
					else
					{
						if (this.SelectedShape != null && this.SelectedShape is LengthLable)
						{
							textMark.Text = this.TextEditor.Text;
							(this.SelectedShape as LengthLable).SetTextMark(textMark);
						}
					}
				}
			}
		}
		/// <summary>
		/// Runs when HideTextEditor validates the box. For a SteelShape, text containing one
		/// string-table entry goes to SetTextMarks. Otherwise up to seven substitutions run, each
		/// one only when its test string is at the start or at the last index, and then
		/// SetTextMark.
		/// </summary>
		private void TextEditor_Validated(object sender, EventArgs e)
		{
			TextMark textMark = (TextMark)this.TextEditor.Tag;
			if (textMark == null)
			{
				return;
			}
			if (this.SelectedShape != null && this.SelectedShape is SteelShape)
			{
				textMark.Text = this.TextEditor.Text;
				if (textMark.Text.IndexOf(StringTable.GetString(7904)) != -1)
				{
					(this.SelectedShape as SteelShape).SetTextMarks(textMark, StringTable.GetString(7910));
				}
				else
				{
					if (this.SelectedShape is SteelShape)
					{
						if (textMark.Text.IndexOf(StringTable.GetString(7916)) == 0 || textMark.Text.IndexOf(StringTable.GetString(7922)) == textMark.Text.Length - 1)
						{
							textMark.Text = textMark.Text.Replace(StringTable.GetString(7928), StringTable.GetString(7934));
						}
						if (textMark.Text.IndexOf(StringTable.GetString(7940)) == 0 || textMark.Text.IndexOf(StringTable.GetString(7946)) == textMark.Text.Length - 1)
						{
							textMark.Text = textMark.Text.Replace(StringTable.GetString(7952), StringTable.GetString(7958));
						}
						if (textMark.Text.IndexOf(StringTable.GetString(7964)) == 0 || textMark.Text.IndexOf(StringTable.GetString(7970)) == textMark.Text.Length - 1)
						{
							textMark.Text = textMark.Text.Replace(StringTable.GetString(7976), StringTable.GetString(7982));
						}
						if (textMark.Text.IndexOf(StringTable.GetString(7988)) == 0 || textMark.Text.IndexOf(StringTable.GetString(7996)) == textMark.Text.Length - 1)
						{
							textMark.Text = textMark.Text.Replace(StringTable.GetString(8004), StringTable.GetString(8012));
						}
						if (textMark.Text.IndexOf(StringTable.GetString(8018)) == 0 || textMark.Text.IndexOf(StringTable.GetString(8024)) == textMark.Text.Length - 1)
						{
							textMark.Text = textMark.Text.Replace(StringTable.GetString(8030), StringTable.GetString(8036));
						}
						if (textMark.Text.IndexOf(StringTable.GetString(8042)) == 0 || textMark.Text.IndexOf(StringTable.GetString(8050)) == textMark.Text.Length - 1)
						{
							textMark.Text = textMark.Text.Replace(StringTable.GetString(8058), StringTable.GetString(8066));
						}
						if (textMark.Text.IndexOf(StringTable.GetString(8074)) == 0 || textMark.Text.IndexOf(StringTable.GetString(8080)) == textMark.Text.Length - 1)
						{
							textMark.Text = textMark.Text.Replace(StringTable.GetString(8086), StringTable.GetString(8092));
						}
						(this.SelectedShape as SteelShape).SetTextMark(textMark);
					}
				}
			}
			else
			{
				// For a DataTextShape, the text was already copied into the mark by
				// TextEditor_TextChanged. When it contains a certain string-table entry and the
				// drawing has steels, ChangeAngle receives it and may replace Drawing through the
				// ref.
				if (this.SelectedShape != null && this.SelectedShape is DataTextShape)
				{
					(this.SelectedShape as DataTextShape).SetTextMark(textMark);
					if (textMark.Text.Contains(StringTable.GetString(8098)) && this.Drawing.Shapes.GetSteels().Count > 0)
					{
						CreateSeltetra.ChangeAngle(new string[]
						{
							textMark.Text
						}, ref this.Drawing);
					}
				}
			}
		}
		/// <summary>
		/// Enter moves editing to the next entry in the list from getTextLable. It finds the
		/// current label first, then opens the editor on the one after it.
		/// </summary>
		public void TextBoxKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				TextMark textMark = (TextMark)this.TextEditor.Tag;
				if (textMark == null)
				{
					return;
				}
				if (!(textMark.Mark is Tuple<int, int>))
				{
					return;
				}
				List<Tuple<TextLable, int>> textLable = this.Drawing.getTextLable();
				int num = -1;
				if (textLable.Count > 0)
				{
					int num2 = 0;
					while (num2 < textLable.Count)
					{
						string item2 = textLable[num2].Item1.Text;
						if (textLable[num2].Item1.huansuan)
						{
							item2 = ShapeGeometry.FormatDimension(textLable[num2].Item1.Text);
						}
						// A label matches when its Sign.Item1 equals the mark's Item1 with bit 15
						// cleared, its Sign.Item2 is equal, and its shown text equals the mark
						// text. For example, 32771 & 32767 = 3. Labels with huansuan set are
						// compared in their formatted form.
						if (textLable[num2].Item1.Sign.Item1 == ((textMark.Mark as Tuple<int, int>).Item1 & 32767) && textLable[num2].Item1.Sign.Item2 == (textMark.Mark as Tuple<int, int>).Item2 && item2 == textMark.Text)
						{
							num = num2;
							this.SelectedShape = this.Drawing.Shapes[textLable[num2].Item2];
							break;
						}
						else
						{
							num2++;
						}
					}
				}
				if (textMark.Text.IndexOf(StringTable.GetString(8104)) != -1)
				{
					return;
				}
				// When no label matched, num stays −1, so the first label is edited next. With an
				// empty list, −1 equals Count − 1 and the method returns.
				if (num == textLable.Count - 1)
				{
					return;
				}
				TextLable item3 = textLable[num + 1].Item1;
				this.SelectedShape = this.Drawing.Shapes[textLable[num + 1].Item2];
				string text = item3.Text;
				if (item3.huansuan)
				{
					text = ShapeGeometry.FormatDimension(item3.Text);
				}
				// The new mark sits at the label point plus its offset. It takes the label's angle
				// only when Rotate is set and uses a fixed size of 9.
				textMark = new TextMark(text, new PointF(item3.Point.X + item3.dPoint.X, item3.Point.Y + item3.dPoint.Y), item3.Rotate ? item3.Angle : 0, item3.Alignment, 9f, item3.Color, item3.Sign);
				this.TextEditor.TextAlign = HorizontalAlignment.Center;
				// Tag is set to null before Text so that TextEditor_TextChanged ignores this
				// change from code.
				this.TextEditor.Tag = null;
				this.TextEditor.Text = textMark.Text;
				this.TextEditor.Tag = textMark;
				this.EditedMark = textMark;
				// Text is fitted in a regular font at zoom 2 or more, and in bold below that.
				if (this.m_Matrix.Elements[0] >= 2f)
				{
					ShapeGeometry.FitTextBox(this.TextEditor, textMark, this.m_Matrix, item3.Rotate, FontStyle.Regular);
				}
				else
				{
					ShapeGeometry.FitTextBox(this.TextEditor, textMark, this.m_Matrix, item3.Rotate, FontStyle.Bold);
				}
				Point location = this.TextEditor.Location;
				this.TextEditor.Location = new Point(location.X, location.Y);
				this.TextEditor.Visible = true;
				this.TextEditor.Focus();
				this.TextEditor.SelectAll();
			}
		}
		/// <summary>
		/// When a selection frame (SizeRectShape) is selected, its transformed list is refilled
		/// from the current selection so it matches after property changes.
		/// </summary>
		private void SyncSizeRect()
		{
			if (this.SelectedShape is SizeRectShape)
			{
				SizeRectShape sizeRectShape = this.SelectedShape as SizeRectShape;
				sizeRectShape.transformed.Clear();
				for (int i = 0; i < this.Selection.Count; i++)
				{
					sizeRectShape.transformed.Add(this.Selection[i]);
				}
			}
		}
		/// <summary>
		/// Sets the pan so the drawing's centre lands in the middle of the control. It keeps the
		/// other elements of m_Matrix, then clears the selection. An empty drawing is centred on
		/// the point (90,22).
		/// </summary>
		internal void RecenterView()
		{
			int num = 1000;
			int num2 = -1000;
			int num3 = 1000;
			int num4 = -1000;
			if (this.Drawing.Shapes.Count == 0)
			{
				num = (num2 = 90);
				num3 = (num4 = 22);
			}
			else
			{
				// The bounds are cached in mRect and measured again only when it is empty, as Save
				// leaves it.
				if (this.Drawing.mRect.IsEmpty)
				{
					this.Drawing.ExpandBounds(ref num, ref num2, ref num3, ref num4, 2, false);
					this.Drawing.mRect.X = (float)num;
					this.Drawing.mRect.Y = (float)num3;
					this.Drawing.mRect.Height = (float)(num4 - num3);
					this.Drawing.mRect.Width = (float)(num2 - num);
				}
				else
				{
					num = (int)Math.Round((double)this.Drawing.mRect.X);
					num3 = (int)Math.Round((double)this.Drawing.mRect.Y);
					num2 = (int)Math.Round((double)this.Drawing.mRect.Right);
					num4 = (int)Math.Round((double)this.Drawing.mRect.Bottom);
				}
			}
			// The centre is found at a fixed scale of 3. Bounds x 10..170 and y 5..45 map to
			// (30,15) and (510,135), a centre of (270,75). In a 600×300 control, the offset is
			// then (30,75).
			Matrix matrix = new Matrix(3f, 0f, 0f, 3f, 0f, 0f);
			Point point = ShapeGeometry.ToScreenPoint(matrix, new PointF((float)num2, (float)num4));
			Point point2 = ShapeGeometry.ToScreenPoint(matrix, new PointF((float)num, (float)num3));
			matrix.Dispose();
			float num5 = (point.X + point2.X) / 2;
			float num6 = (point.Y + point2.Y) / 2;
			PointF value = new PointF(num5, num6);
			PointF pointF = new PointF((float)(base.Width / 2), (float)(base.Height / 2));
			float num7 = pointF.X - value.X;
			float num8 = pointF.Y - value.Y;
			// A computed offset of exactly zero keeps the current pan on that axis.
			if (num7 == 0f)
			{
				num7 = this.m_Matrix.Elements[4];
			}
			if (num8 == 0f)
			{
				num8 = this.m_Matrix.Elements[5];
			}
			// Without CenterHorizontally, the x offset is forced to 0.
			if (!this.Drawing.CenterHorizontally)
			{
				num7 = 0f;
			}
			Matrix matrix2 = new Matrix(this.m_Matrix.Elements[0], this.m_Matrix.Elements[1], this.m_Matrix.Elements[2], this.m_Matrix.Elements[3], num7, num8);
			this.m_Matrix = matrix2;
			this.SelectedShape = null;
			this.Selection.ClearAll();
			base.Invalidate();
		}
		/// <summary>
		/// An empty path does nothing. The drawing is replaced without recentering or invalidating,
		/// so it appears on the next paint.
		/// </summary>
		public void LoadFile(string path = "")
		{
			if (path == "")
			{
				return;
			}
			FStream fStream = FStream.OpenFile(path);
			this.Drawing = SteelDrawing.ReadData(fStream, 0, 0, 190, 45, 1f);
		}
		/// <summary>
		/// Validation must run before the box is hidden. ValidateChildren with the Visible
		/// constraint checks only visible children, so hiding first would skip TextEditor_Validated
		/// and the text would not be committed.
		/// </summary>
		internal void HideTextEditor()
		{
			if (this.TextEditor.Visible)
			{
				if (this.EditedMark is TextMark)
				{
					(this.EditedMark as TextMark).SetEdit(false);
				}
				this.ValidateChildren(ValidationConstraints.Visible);
				this.TextEditor.Visible = false;
			}
		}
		/// <summary>
		/// A null tool is replaced by a default ShapeEditor. All grip, joint and selection state is
		/// reset and any open text is committed before the new tool gets this control as its
		/// Canvas.
		/// </summary>
		internal void SetActiveTool(ShapeEditor tool)
		{
			if (tool == null)
			{
				tool = new ShapeEditor();
			}
			this.Grips.Clear();
			this.ActiveGrip = null;
			this.HoverGrip = null;
			this.Joints.Clear();
			this.SelectedJoint = null;
			this.HoverJoint = null;
			this.SelectedShape = null;
			this.HideTextEditor();
			this.Selection.ClearAll();
			base.Invalidate();
			tool.Canvas = this;
			this.ActiveTool = tool;
		}
		/// <summary>
		/// Rebuilds Grips from the selection and sets each grip's Shape to the shape it came from,
		/// so that a drag knows its target. A selection frame supplies its own grips. For a
		/// SteelShape, its joints are added to Joints. An empty selection leaves Grips empty and
		/// does not repaint.
		/// </summary>
		internal void RefreshGrips(bool invalidate = false)
		{
			try
			{
				this.Grips.Clear();
				if (this.Selection.Count == 0)
				{
					return;
				}
				if (this.SelectedShape is SizeRectShape)
				{
					this.SelectedShape.GetGrip(this.Grips);
					foreach (Grip current in this.Grips)
					{
						current.Shape = this.SelectedShape;
					}
				}
				else
				{
					if ((this.Selection[0].Status | 2) < 2)
					{
						this.Selection[0].GetGrip(this.Grips);
						foreach (Grip current2 in this.Grips)
						{
							current2.Shape = this.Selection[0];
						}
						if (this.SelectedShape is SteelShape)
						{
							(this.SelectedShape as SteelShape).GetJoint(this.Joints);
						}
					}
					else
					{
						this.SelectedShape.GetGrip(this.Grips);
						foreach (Grip current3 in this.Grips)
						{
							current3.Shape = this.SelectedShape;
						}
						if (this.SelectedShape is SteelShape)
						{
							(this.SelectedShape as SteelShape).GetJoint(this.Joints);
						}
					}
				}
				if (invalidate)
				{
					base.Invalidate();
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Passes the same Sign-0 flag to ToggleDashMode. tsmi_jointshow is also wired to this
		/// handler.
		/// </summary>
		private void tsmi_biheconfig_Click(object sender, EventArgs e)
		{
			if (this.Selection.Count > 0 && this.Selection.IsActive && this.ActiveGrip != null)
			{
				bool ls = 0 == (int)this.ActiveGrip.Sign;
				(this.Selection[0] as SteelShape).ToggleDashMode(ls);
				base.Invalidate();
			}
		}
		/// <summary>
		/// Disposing components releases the context menus created with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Builds the seven context menus. Items are added in a fixed order that the Opening
		/// handlers rely on when they index Items[0], Items[1] and Items[4]. Names and texts come
		/// from StringTable, and each menu appears only after SetContextMenu attaches it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.cms_angle = new ContextMenuStrip(this.components);
			this.tsmi_startplus = new ToolStripMenuItem();
			this.tsmi_startdel = new ToolStripMenuItem();
			this.cms_steel = new ContextMenuStrip(this.components);
			this.tsmi_duanbu = new ToolStripMenuItem();
			this.tsmi_kjbj = new ToolStripMenuItem();
			this.tsmi_cjbj = new ToolStripMenuItem();
			this.tsmi_beijing = new ToolStripMenuItem();
			this.tsmi_getartifice = new ToolStripMenuItem();
			this.tsmi_bihe = new ToolStripMenuItem();
			this.tsmi_biheconfig = new ToolStripMenuItem();
			this.cms_adding = new ContextMenuStrip(this.components);
			this.tsmi_delAdding = new ToolStripMenuItem();
			this.cms_text = new ContextMenuStrip(this.components);
			this.tsmi_huansuan = new ToolStripMenuItem();
			this.cms_textshape = new ContextMenuStrip(this.components);
			this.tsmi_atl = new ToolStripMenuItem();
			this.tsmi_atm = new ToolStripMenuItem();
			this.tsmi_amc = new ToolStripMenuItem();
			this.tsmi_abl = new ToolStripMenuItem();
			this.tsmi_amr = new ToolStripMenuItem();
			this.tsmi_abc = new ToolStripMenuItem();
			this.cms_bid = new ContextMenuStrip(this.components);
			this.tsmi_hs = new ToolStripMenuItem();
			this.cms_cdline = new ContextMenuStrip(this.components);
			this.tsmi_chuandong = new ToolStripMenuItem();
			this.tsmi_jointshow = new ToolStripMenuItem();
			this.cms_angle.SuspendLayout();
			this.cms_steel.SuspendLayout();
			this.cms_adding.SuspendLayout();
			this.cms_text.SuspendLayout();
			this.cms_textshape.SuspendLayout();
			this.cms_bid.SuspendLayout();
			this.cms_cdline.SuspendLayout();
			base.SuspendLayout();
			this.cms_angle.Items.AddRange(new ToolStripItem[]
			{
				this.tsmi_startplus,
				this.tsmi_startdel
			});
			this.cms_angle.Name = StringTable.GetString(8688);
			this.cms_angle.Size = new Size(173, 48);
			this.cms_angle.Opening += new CancelEventHandler(this.cms_angle_Opening);
			this.tsmi_startplus.Name = StringTable.GetString(8720);
			this.tsmi_startplus.Size = new Size(172, 22);
			this.tsmi_startplus.Text = StringTable.GetString(8766);
			this.tsmi_startplus.Click += new EventHandler(this.tsmi_startplus_Click);
			this.tsmi_startdel.Name = StringTable.GetString(8778);
			this.tsmi_startdel.Size = new Size(172, 22);
			this.tsmi_startdel.Text = StringTable.GetString(8832);
			this.tsmi_startdel.Click += new EventHandler(this.tsmi_startdel_Click);
			this.cms_steel.Items.AddRange(new ToolStripItem[]
			{
				this.tsmi_duanbu,
				this.tsmi_kjbj,
				this.tsmi_cjbj,
				this.tsmi_beijing,
				this.tsmi_getartifice,
				this.tsmi_bihe,
				this.tsmi_biheconfig
			});
			this.cms_steel.Name = StringTable.GetString(8852);
			this.cms_steel.Size = new Size(181, 180);
			this.cms_steel.Opening += new CancelEventHandler(this.cms_steel_Opening);
			this.tsmi_duanbu.Name = StringTable.GetString(8888);
			this.tsmi_duanbu.Size = new Size(124, 22);
			this.tsmi_duanbu.Text = StringTable.GetString(8930);
			this.tsmi_duanbu.Click += new EventHandler(this.tsmi_duanbu_Click);
			this.tsmi_kjbj.Name = StringTable.GetString(8938);
			this.tsmi_kjbj.Size = new Size(124, 22);
			this.tsmi_kjbj.Text = StringTable.GetString(8978);
			this.tsmi_kjbj.Click += new EventHandler(this.tsmi_kjbj_Click);
			this.tsmi_cjbj.Name = StringTable.GetString(8986);
			this.tsmi_cjbj.Size = new Size(124, 22);
			this.tsmi_cjbj.Text = StringTable.GetString(9026);
			this.tsmi_cjbj.Click += new EventHandler(this.tsmi_cjbj_Click);
			this.tsmi_beijing.Name = StringTable.GetString(9036);
			this.tsmi_beijing.Size = new Size(124, 22);
			this.tsmi_beijing.Text = StringTable.GetString(9076);
			this.tsmi_beijing.Click += new EventHandler(this.tsmi_beijing_Click);
			this.tsmi_getartifice.Name = StringTable.GetString(9086);
			this.tsmi_getartifice.Size = new Size(124, 22);
			this.tsmi_getartifice.Text = StringTable.GetString(9132);
			this.tsmi_getartifice.Click += new EventHandler(this.tsmi_getartifice_Click);
			this.tsmi_bihe.Name = StringTable.GetString(9144);
			this.tsmi_bihe.Size = new Size(124, 22);
			this.tsmi_bihe.Text = StringTable.GetString(9188);
			this.tsmi_bihe.Click += new EventHandler(this.tsmi_bihe_Click);
			this.tsmi_biheconfig.Name = StringTable.GetString(9200);
			this.tsmi_biheconfig.Size = new Size(180, 22);
			this.tsmi_biheconfig.Text = StringTable.GetString(9246);
			this.tsmi_biheconfig.Click += new EventHandler(this.tsmi_biheconfig_Click);
			this.cms_adding.Items.AddRange(new ToolStripItem[]
			{
				this.tsmi_delAdding,
				this.tsmi_jointshow
			});
			this.cms_adding.Name = StringTable.GetString(9260);
			this.cms_adding.Size = new Size(137, 48);
			this.cms_adding.Opening += new CancelEventHandler(this.cms_adding_Opening);
			this.tsmi_delAdding.Name = StringTable.GetString(9294);
			this.tsmi_delAdding.Size = new Size(180, 22);
			this.tsmi_delAdding.Text = StringTable.GetString(9340);
			this.tsmi_delAdding.Click += new EventHandler(this.tsmi_delAdding_Click);
			this.cms_text.Items.AddRange(new ToolStripItem[]
			{
				this.tsmi_huansuan
			});
			this.cms_text.Name = StringTable.GetString(9352);
			this.cms_text.Size = new Size(125, 26);
			this.cms_text.Opening += new CancelEventHandler(this.cms_text_Opening);
			this.tsmi_huansuan.Name = StringTable.GetString(9382);
			this.tsmi_huansuan.Size = new Size(124, 22);
			this.tsmi_huansuan.Text = StringTable.GetString(9428);
			this.tsmi_huansuan.Click += new EventHandler(this.tsmi_huansuan_Click);
			this.cms_textshape.Items.AddRange(new ToolStripItem[]
			{
				this.tsmi_atl,
				this.tsmi_atm,
				this.tsmi_amc,
				this.tsmi_abl,
				this.tsmi_amr,
				this.tsmi_abc
			});
			this.cms_textshape.Name = StringTable.GetString(9440);
			this.cms_textshape.Size = new Size(101, 136);
			this.tsmi_atl.Name = StringTable.GetString(9474);
			this.tsmi_atl.Size = new Size(100, 22);
			this.tsmi_atl.Text = StringTable.GetString(9516);
			this.tsmi_atl.Click += new EventHandler(this.tsmi_atl_Click);
			this.tsmi_atm.Name = StringTable.GetString(9524);
			this.tsmi_atm.Size = new Size(100, 22);
			this.tsmi_atm.Text = StringTable.GetString(9566);
			this.tsmi_atm.Click += new EventHandler(this.tsmi_atm_Click);
			this.tsmi_amc.Name = StringTable.GetString(9574);
			this.tsmi_amc.Size = new Size(100, 22);
			this.tsmi_amc.Text = StringTable.GetString(9616);
			this.tsmi_amc.Click += new EventHandler(this.tsmi_amc_Click);
			this.tsmi_abl.Name = StringTable.GetString(9624);
			this.tsmi_abl.Size = new Size(100, 22);
			this.tsmi_abl.Text = StringTable.GetString(9666);
			this.tsmi_abl.Click += new EventHandler(this.tsmi_abl_Click);
			this.tsmi_amr.Name = StringTable.GetString(9674);
			this.tsmi_amr.Size = new Size(100, 22);
			this.tsmi_amr.Text = StringTable.GetString(9718);
			this.tsmi_amr.Click += new EventHandler(this.tsmi_amr_Click);
			this.tsmi_abc.Name = StringTable.GetString(9726);
			this.tsmi_abc.Size = new Size(100, 22);
			this.tsmi_abc.Text = StringTable.GetString(9768);
			this.tsmi_abc.Click += new EventHandler(this.tsmi_abc_Click);
			this.cms_bid.Items.AddRange(new ToolStripItem[]
			{
				this.tsmi_hs
			});
			this.cms_bid.Name = StringTable.GetString(9776);
			this.cms_bid.Size = new Size(101, 26);
			this.cms_bid.Opening += new CancelEventHandler(this.cms_bid_Opening);
			this.tsmi_hs.Name = StringTable.GetString(9814);
			this.tsmi_hs.Size = new Size(100, 22);
			this.tsmi_hs.Text = StringTable.GetString(9856);
			this.tsmi_hs.Click += new EventHandler(this.tsmi_hs_Click);
			this.cms_cdline.Items.AddRange(new ToolStripItem[]
			{
				this.tsmi_chuandong
			});
			this.cms_cdline.Name = StringTable.GetString(9864);
			this.cms_cdline.Size = new Size(101, 26);
			this.cms_cdline.Opening += new CancelEventHandler(this.cms_cdline_Opening);
			this.tsmi_chuandong.Name = StringTable.GetString(9896);
			this.tsmi_chuandong.Size = new Size(100, 22);
			this.tsmi_chuandong.Text = StringTable.GetString(9938);
			this.tsmi_chuandong.Click += new EventHandler(this.tsmi_chuandong_Click);
			this.tsmi_jointshow.Name = StringTable.GetString(9946);
			this.tsmi_jointshow.Size = new Size(180, 22);
			this.tsmi_jointshow.Text = StringTable.GetString(9994);
			this.tsmi_jointshow.Click += new EventHandler(this.tsmi_biheconfig_Click);
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BorderStyle = BorderStyle.FixedSingle;
			base.Margin = new Padding(1);
			base.Name = StringTable.GetString(10008);
			base.Size = new Size(148, 148);
			this.cms_angle.ResumeLayout(false);
			this.cms_steel.ResumeLayout(false);
			this.cms_adding.ResumeLayout(false);
			this.cms_text.ResumeLayout(false);
			this.cms_textshape.ResumeLayout(false);
			this.cms_bid.ResumeLayout(false);
			this.cms_cdline.ResumeLayout(false);
			base.ResumeLayout(false);
		}
		#endregion
	}
}
