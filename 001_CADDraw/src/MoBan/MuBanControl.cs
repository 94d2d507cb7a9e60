/*
 * A WinForms drawing surface for panel template shapes: it keeps a list of shapes plus grips and
 * paints them through the shared view matrix `CommonTool.m_Matrix`. Mouse, double-click and key
 * input go to the current `MuBanEditTool`, installed by `SetCustomerEvent`. Middle-drag and the
 * wheel are handled here, panning and zooming by rewriting that shared matrix. A hidden textbox
 * does in-place text editing; the `TextMark` being edited sits in its `Tag`, and `EndTextEdit`
 * writes the result back into `CurrentShape.Texts`. When hosted in a `MoBanJianTuForm`, painting
 * also fills that form's angle and length boxes from the selected grip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CADDraw.MoBan
{
	public class MuBanControl : UserControl
	{
		/// <summary>
		/// Active tool that receives forwarded mouse and key events; replaced through
		/// `SetCustomerEvent`, which also sets its `Owner` back to this control.
		/// </summary>
		internal MuBanEditTool _event;
		/// <summary>
		/// Position of the previous middle-button event, used to compute the pan delta on each
		/// move.
		/// </summary>
		internal Point _lastMousePoint;
		internal List<EMuBanShape> Shapes;
		internal EMuBanShape CurrentShape;
		internal EMuBanShape PreviewShape;
		internal List<Grip> Grips;
		internal Grip SelectedGrip;
		internal Grip HoverGrip;
		internal object SelectedObject;
		internal int Mode;
		internal EMuBanShape LastShape;
		/// <summary>
		/// Hidden in-place editor; while visible, its `Tag` holds the `TextMark` being edited, and
		/// panning and zooming are blocked.
		/// </summary>
		internal TextBox _txtEdit;
		private IContainer components;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MuBanControl()
		{
			Shapes = new List<EMuBanShape>();
			Grips = new List<Grip>();

			_txtEdit = new TextBox();
			_txtEdit.Visible = false;
			base.Controls.Add(_txtEdit);
			_txtEdit.TextChanged += new EventHandler(_txtEdit_TextChanged);
			_txtEdit.PreviewKeyDown += new PreviewKeyDownEventHandler(_txtEdit_PreviewKeyDown);
			_txtEdit.Validated += new EventHandler(_txtEdit_Validated);

			// `SetCustomerEvent` calls `EndTextEdit`, which reads `_txtEdit`, so the textbox must
			// be created before this call.
			SetCustomerEvent(new MuBanEditTool());
			InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddSmallPanel()
		{
			// Places a 1830 x 915 panel at the view's centre: `BB8` is the panel's half size,
			// `BB9` is the control's centre scaled by `CommonTool.E1`, and `Drag` moves the shape
			// by their difference.
			EMuBanShape mb = new EMuBanShape(new Point(0, 0), new Point(1830, 915));
			var BB8 = new PointF(915, 457);
			var BB9 = new PointF(this.Width * CommonTool.E1 / 2, this.Height * CommonTool.E1 / 2);
			mb.Drag(BB9.X - BB8.X, BB9.Y - BB8.Y, 0);
			Shapes.Add(mb);
			this.Invalidate();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddLargePanel()
		{
			// Same centring as `AddSmallPanel`, but for a 2440 x 1220 panel whose half size is
			// 1220 x 610.
			EMuBanShape mb = new EMuBanShape(new Point(0, 0), new Point(2440, 1220));
			var BB8 = new PointF(1220, 610);
			var BB9 = new PointF(this.Width * CommonTool.E1 / 2, this.Height * CommonTool.E1 / 2);
			mb.Drag(BB9.X - BB8.X, BB9.Y - BB8.Y, 0);
			Shapes.Add(mb);
			this.Invalidate();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawContext.Dx = e.Graphics.DpiX;
			// Everything is drawn into an offscreen buffer and copied once by `Render`, which
			// avoids flicker.
			BufferedGraphics bufferedGraphics = BufferedGraphicsManager.Current.Allocate(e.Graphics, base.ClientRectangle);
			try
			{
				bufferedGraphics.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
				bufferedGraphics.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				GraphicsState gs1 = bufferedGraphics.Graphics.Save();

				bufferedGraphics.Graphics.Clear(this.BackColor);
				Pen penblack = new Pen(Color.FromArgb(226,226,226));
				// The grid is drawn in device pixels before the view matrix is set, so it neither
				// pans nor zooms; a 300-pixel-high control gets 16 horizontal lines, at 0, 20, …
				// up to 300.
				int gridsize = 20;
				for (int j = 0; j <= this.Height / gridsize; j++)
				{
					bufferedGraphics.Graphics.DrawLine(penblack, 0, gridsize*j, this.Width, gridsize * j);
				}
				for (int j = 0; j <= this.Width / gridsize; j++)
				{
					bufferedGraphics.Graphics.DrawLine(penblack, gridsize * j, 0, gridsize * j, this.Height);
				}
				//定义矩阵 
				bufferedGraphics.Graphics.Transform = CommonTool.m_Matrix;
				penblack.Dispose();
				DrawContext b = new DrawContext(bufferedGraphics.Graphics);

				foreach (EMuBanShape item in Shapes)
				{
					// Shapes flagged SAVED are skipped.
					if ((item.Status & (int)CADShapeStatus.SAVED) != (int)CADShapeStatus.SAVED)
					{
						item?.Draw(b, null);
					}
				}
				// The current shape is drawn with its selection highlight only while no grip is
				// selected; the grip branch below draws that shape, or its copy, instead.
				if (CurrentShape != null &&
					SelectedGrip == null)
				{
					CurrentShape?.Draw(b, SelectedObject);
				}

				if (SelectedGrip != null)
				{
					var ns = this.Parent as MoBanJianTuForm;
					if (ns != null)
					{
						var sid = SelectedGrip.Sign;
						if (sid is int)
						{
							var ii = (int)sid;
							ns.txtAngle.Enabled = true;
							ns.txtLength.Enabled = true;

							// Edge vector from the previous vertex to the grip's vertex, treating
							// `Pts` as a closed ring; with four points and `ii` = 0, the previous
							// vertex is `Pts[3]`.
							var dx = SelectedGrip.Shape.Pts[ii].X - SelectedGrip.Shape.Pts[ii - 1 != -1 ? ii - 1 : SelectedGrip.Shape.Pts.Count - 1].X;
							var dy = SelectedGrip.Shape.Pts[ii].Y - SelectedGrip.Shape.Pts[ii - 1 != -1 ? ii - 1 : SelectedGrip.Shape.Pts.Count - 1].Y;


							PointF BB9 = new PointF(dx, dy);
							// When the grip has a `CopyShape`, the copy's edge replaces the
							// original, so the shown values follow the copy.
							if (SelectedGrip.CopyShape != null)
							{
								var dd = SelectedGrip.CopyShape.Pts[ii].X - SelectedGrip.CopyShape.Pts[ii - 1 != -1 ? ii - 1 : SelectedGrip.CopyShape.Pts.Count - 1].X;
								var dd1 = SelectedGrip.CopyShape.Pts[ii].Y - SelectedGrip.CopyShape.Pts[ii - 1 != -1 ? ii - 1 : SelectedGrip.CopyShape.Pts.Count - 1].Y;
								BB9 = new PointF(dd, dd1);
							}
							// Length is rounded to whole units in shape coordinates, taken before
							// `TransformVector`, while the angle uses the transformed vector.
							var rr = (float)Math.Round(Math.Sqrt(BB9.X * BB9.X + BB9.Y * BB9.Y));
							var brx = BB9.X;
							var bry = BB9.Y;
							CommonTool.TransformVector(ref brx,ref bry);

							// Y is negated because screen Y grows downward; a transformed vector
							// (10, 0) gives 0 degrees and (0, -10) gives 90.
							var an = (float)Math.Atan2(-bry, brx);
							an = (float)Math.Round(an * 180 / Math.PI);
							ns.txtAngle.Text = an.ToString();
							ns.txtLength.Text = rr.ToString();
						}
					}
					if (SelectedGrip.CopyShape != null)
					{
						SelectedGrip.CopyShape.Draw(b, null);
					}
					else
					{
						SelectedGrip.Shape.Draw(b, null);
					}
				}
				else
				{ 
					// With no grip selected, the form's angle and length boxes are cleared and
					// disabled.
					var ns = this.Parent as MoBanJianTuForm;
					if (ns != null)
					{
						ns.txtAngle.Text = "";
						ns.txtLength.Text = "";
						ns.txtAngle.Enabled = false;
						ns.txtLength.Enabled = false;
					}
				}

				if (PreviewShape != null)
				{
					PreviewShape.Draw(b, null);
				}
				// Each grip gets the view matrix with its own point prepended as a translation, so
				// it is drawn around its `CurrentPoint` in world coordinates; the last argument
				// selects plain (0), selected (1) or hover (2) drawing.
				bufferedGraphics.Graphics.Restore(gs1);
				foreach (Grip g in Grips)
				{
					var gs = bufferedGraphics.Graphics.Save();
					bufferedGraphics.Graphics.Transform = CommonTool.m_Matrix;
					bufferedGraphics.Graphics.TranslateTransform(g.CurrentPoint.X, g.CurrentPoint.Y, MatrixOrder.Prepend);
					g.Draw(bufferedGraphics.Graphics, 0);
					bufferedGraphics.Graphics.Restore(gs);
				}

				if (SelectedGrip != null)
				{
					GraphicsState gs = bufferedGraphics.Graphics.Save();
					bufferedGraphics.Graphics.Transform = CommonTool.m_Matrix;
					bufferedGraphics.Graphics.TranslateTransform(SelectedGrip.CurrentPoint.X, SelectedGrip.CurrentPoint.Y, MatrixOrder.Prepend);
					SelectedGrip.Draw(bufferedGraphics.Graphics, 1);
					bufferedGraphics.Graphics.Restore(gs);
				}
				// The hover style is skipped for the selected grip, so the selected look wins.
				if (HoverGrip != null &&
					HoverGrip != SelectedGrip)
				{
					GraphicsState gs = bufferedGraphics.Graphics.Save();
					bufferedGraphics.Graphics.Transform = CommonTool.m_Matrix;
					bufferedGraphics.Graphics.TranslateTransform(HoverGrip.CurrentPoint.X, HoverGrip.CurrentPoint.Y, MatrixOrder.Prepend);
					HoverGrip.Draw(bufferedGraphics.Graphics, 2);
					bufferedGraphics.Graphics.Restore(gs);
				}

				bufferedGraphics.Render();
				
			}
			finally
			{
				if (bufferedGraphics != null)
				{
					bufferedGraphics.Dispose();
				}
			}
		}

		protected override CreateParams CreateParams
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				CreateParams createParams;
				createParams = base.CreateParams;
				// Adds the Win32 WS_EX_COMPOSITED extended style, which makes the window and its
				// children paint double-buffered.
				createParams.ExStyle |= 0x02000000;
				return createParams;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void UpdateView(bool a = false)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ResetTool(int a)
		{
			this.ContextMenuStrip = null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetCustomerEvent(MuBanEditTool a)
		{
			// A null tool falls back to a default `MuBanEditTool`.
			if (a == null)
			{
				a = new MuBanEditTool();
			}

			// Grips, selection, hover and text editing are cleared before the new tool is
			// installed, so no state from the previous tool carries over.
			Grips.Clear();

			SelectedGrip = null;
			HoverGrip = null;
			CurrentShape = null;
			LastShape = null;
			
			EndTextEdit();
			this.Invalidate();

			a.Owner = this;
            _event = a;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Any click first commits a pending text edit.
			EndTextEdit();
			if (e.Button == MouseButtons.Middle)
			{
				_lastMousePoint = e.Location;
			}
			if (_event != null)
			{
                _event.OnMouseDown(e);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_event != null)
			{
				_event.OnMouseUp(e);
			}

		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Middle)
			{
				if (_txtEdit.Visible == true)
					return;
				// Middle-drag pan: prepending `m_Matrix` applies the old view first, then shifts
				// by the mouse delta in pixels; moving 5 right and 3 down shifts the view by (5,
				// 3) pixels at any zoom. Middle moves are not forwarded to the tool.
				var m = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, e.X - _lastMousePoint.X, e.Y - _lastMousePoint.Y);
				m.Multiply(CommonTool.m_Matrix, MatrixOrder.Prepend);
				CommonTool.m_Matrix = m;
				
				_lastMousePoint = e.Location;
				this.Invalidate();
			}
			else
			{
				if (_event != null)
				{
					_event.OnMouseMove(e);
				}
			}
			base.OnMouseMove(e);

		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (_event != null)
			{
				_event.OnMouseDoubleClick(e);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (_txtEdit.Visible == true)
				return;
			float scale;
			if (e.Delta > 0)
			{
				scale = 1.5f;
			}
			else
			{
				scale = 0.67f;
			}
			// Zooms about the cursor: the translation `x - scale*x` keeps the cursor point fixed;
			// at x = 100 and scale 1.5, 100 maps to 150 - 50 = 100. Since 1.5 * 0.67 = 1.005,
			// zooming in and then out does not exactly restore the view.
			var m = new System.Drawing.Drawing2D.Matrix(scale, 0, 0, scale, e.X - scale * e.X, e.Y - scale * e.Y);
			m.Multiply(CommonTool.m_Matrix, MatrixOrder.Prepend);
			CommonTool.m_Matrix = m;
			this.Invalidate();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			base.OnPreviewKeyDown(e);
			if(_event!=null)
			_event.OnPreviewKeyDown(e);
			this.Invalidate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _txtEdit_TextChanged(object sender, EventArgs e)
		{

			// A null `Tag` means no edit is active; otherwise the box is re-laid out for the new
			// text under the current matrix, and the text is copied into the mark.
			var tm = (TextMark)_txtEdit.Tag;
			if (tm == null)
				return;
			CommonTool.LayoutTextBox(_txtEdit, tm, CommonTool.m_Matrix,false,FontStyle.Regular);
			if (CurrentShape != null && CurrentShape != null)
			{
				tm.Text = _txtEdit.Text;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _txtEdit_Validated(object sender, EventArgs e)
		{
			// `EndTextEdit` triggers this through `ValidateChildren`, copying the final text into
			// the mark.
			var tm = (TextMark)_txtEdit.Tag;
			if (tm == null)
				return;
			if (CurrentShape != null && CurrentShape != null)
			{
				tm.Text = _txtEdit.Text;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _txtEdit_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				var tm = (TextMark)_txtEdit.Tag;
				if (tm == null)
					return;
				var a = tm.Mark as Tuple<int, int>;
				
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void EndTextEdit()
		{
			// Acts only while the editor is visible: it leaves edit mode on the mark, validates,
			// hides the box, and stores the text in `CurrentShape.Texts` at the index given by
			// `Item1` of the mark's tuple.
			if (_txtEdit.Visible == true)
			{
				if (SelectedObject is TextMark)
				{
					(SelectedObject as TextMark).SetEdit(false);
				}
				var tm = SelectedObject as TextMark;
				this.ValidateChildren(ValidationConstraints.Visible);
				_txtEdit.Visible = false;
				var a = tm.Mark as Tuple<int, int>;
				CurrentShape.Texts[a.Item1].Text = _txtEdit.Text;
			}

		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddShape(EMuBanShape mb)
		{
			// Null shapes are ignored; the control is not invalidated here, so the new shape
			// appears only on the next repaint.
			if (mb != null)
			{
				Shapes.Add(mb);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.BorderStyle = BorderStyle.FixedSingle;
			base.Name = "MuBanControl";
			base.Size = new Size(540, 300);
			base.ResumeLayout(false);
		}
	}
}
