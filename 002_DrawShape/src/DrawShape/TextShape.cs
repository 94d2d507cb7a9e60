/*
 * Represents one text label as a shape that can be drawn, dragged, transformed and saved, and
 * provides an editor tool for placing new labels. The shape's state is the TextLable held in Text,
 * plus a font size and a status bit field. Each edit reads Text into a local copy, changes that
 * copy and assigns it back. Draw builds a font from FontSize and picks the label color from Status
 * bit 0 and the mark passed in, then lets the label draw itself. Serialize writes one layout, and
 * Deserialize reads older layouts by branching on a version number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using Grand;
using System.Diagnostics;



namespace DrawShape
{
	public class TextShape : IShape
	{
		private int fontSize;

		private TextLable text;

		/// <summary>
		/// Bit 0 marks the shape as selected; Draw reads only that bit.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int status;

		public int FontSize
		{
			get{
				return this.fontSize;
			}
			set{
				this.fontSize = value;
			}
		}

		public int Status
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}

		public TextLable Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}

		public TextShape()
		{
			this.FontSize = 9;
			this.Text = default(TextLable);
		}

		public TextShape(TextLable textLable)
		{
			this.FontSize = 9;
			this.Text = default(TextLable);
			this.Text = textLable;
		}

		/// <summary>
		/// The mark counts only when it is a TextMark whose Mark is a Tuple&lt;int, int&gt;; a
		/// tuple of (0, 0) means the label itself is the marked part.
		/// </summary>
		public void Draw(DrawContext g, object mark, bool isDraw, bool drawWZ)
		{
			var value = default(Tuple<int, int>);
			
			System.Drawing.Font f;
			TextLable textLable;
			TextMark textMark;
			if (mark != null){
				if (mark is TextMark)
				{
					textMark = (TextMark)mark;
					if (textMark != null){
						if (textMark.Mark is Tuple<int, int>)
						{
							value = (textMark.Mark as Tuple<int, int>);
						}
					}
				}
			}
			f = new Font("宋体", (float)this.FontSize);
			Tuple<int, int> tuple = new Tuple<int, int>(0, 0);
			textLable = this.Text;
			// Sign is reset to (0, 0) on every draw, the same tuple that is passed to Text.Draw
			// below.
			textLable.Sign = tuple;
			// With bit 0 set, the label turns red only when the mark is (0, 0) and otherwise keeps
			// its previous color; with bit 0 clear, it is reset to black.
			if ((this.Status & 1) == 1)
			{
				if (value != null && value.Item1 == 0 && value.Item2 == 0)//选中状态
				{
					textLable.Color = Color.Red;
				}
			}
			else
			{
				textLable.Color = Color.Black;
			}
			this.Text = textLable;
			this.Text.Draw(g, f, default(PointF), this.Text.Point, tuple, (value != null && value.Item1 == 0 && value.Item2 == 0), isDraw);
			// The font is created on each call and disposed here after the label has drawn.
			if (f != null)
			{
				f.Dispose();
			}
		}

		public void Drag(float x, float y, object mark)
		{
			TextLable text;
			text = this.Text;
			// Only the anchor point moves, and the mark is ignored; for example, a label at (10,
			// 5) dragged by (2, -3) ends at (12, 2).
			text.Point.X += x;
			text.Point.Y += y;
			this.Text = text;
		}

		public void SetTextMark(TextMark textMark)
		{
			if (textMark.Mark is Tuple<int, int>)
			{
				Tuple<int, int> tuple = (Tuple<int, int>)textMark.Mark;
				
					// Only the low 15 bits of Item1 are checked, so an Item1 of 0 or 0x8000
					// replaces the label text, while 1 does not.
					if ((tuple.Item1 & 0x7FFF) == 0)
					{
						TextLable textLable;
						textLable = this.Text;
						textLable.Text = textMark.Text;
						this.Text = textLable;
					}
			}
		}

		public void MoveGrip(Grip g, float x, float y)
		{
		}

		public void Transform(Matrix matrix)
		{
			PointF[] array;
			// Only the anchor point goes through the matrix; Angle, FontSize and the text stay
			// unchanged, so a rotation moves the label without turning it.
			array = new PointF[1]
			{
				this.Text.Point
			};
			matrix.TransformPoints(array);
			TextLable text;
			text = this.Text;
			text.Point = array[0];
			this.Text = text;
		}

		public IShape Clone()
		{
			TextShape textShape;
			textShape = new TextShape();
			textShape.FontSize = this.FontSize;
			textShape.text = this.text;
			textShape.Status = this.Status;
			return textShape;
		}

		public void GetGrip(List<Grip> grips)
		{
		}
		internal void Serialize(FStream stream)
		{
			// Fields are written in the order that the version-above-7 branch of Deserialize reads
			// them: UTF-8 text, then one byte for Alignment. The stream must be an ArrayStream, or
			// the cast used for the alignment byte throws.
			stream.WriteInt32(6);
			stream.WriteInt32(0);
			stream.WriteInt32(this.FontSize);
			stream.WriteText(this.Text.Text, Encoding.UTF8);
			stream.WriteFloat(this.Text.Point.X);
			stream.WriteFloat(this.Text.Point.Y);
			stream.WriteFloat(this.Text.dPoint.X);
			stream.WriteFloat(this.Text.dPoint.Y);
			stream.WriteInt32(this.Text.Angle);
			((ArrayStream)stream).WriteByte((byte)this.Text.Alignment);

		}
		internal bool Deserialize(FStream stream, int version)
		{
			// Versions below 5 carry one extra leading Int32, and version 4 carries a second one;
			// these, and the Int32 before FontSize, are read and discarded.
			if (version < 5)
			{
				stream.ReadInt32();
			}
			if (version == 4)
				stream.ReadInt32();
			stream.ReadInt32();
			this.FontSize = stream.ReadInt32();
			if (version < 5)
			{
				// Legacy streams hold a count of labels, and each one is read so the stream stays
				// aligned. Only the last label remains in Text, and a count of zero leaves Text
				// unchanged.
				for (int count = stream.ReadInt32(), i = 0; i < count; i++)
				{
					TextLable textLable;
					textLable = default(TextLable);
					textLable.Text = DrawingTools.ShapeGeometry.ReadString(stream);
					textLable.Point = new PointF(stream.ReadFloat(), stream.ReadFloat());
					textLable.dPoint = new PointF(stream.ReadFloat(), stream.ReadFloat());
					textLable.Angle = stream.ReadInt32();
					textLable.Alignment = stream.ReadInt32();
					textLable.Color = Color.Black;
					this.Text = textLable;
				}
			}
			else
			{
				TextLable textLable;
				textLable = default(TextLable);
				// Above version 7 the text is read as UTF-8 with ReadText, otherwise with
				// ReadString. Below version 7 Alignment is an Int32, otherwise one byte, so
				// version 7 pairs ReadString with a byte.
				if (version > 7)
					textLable.Text = stream.ReadText(Encoding.UTF8);
				else
					textLable.Text = DrawingTools.ShapeGeometry.ReadString(stream);
				textLable.Point = new PointF(stream.ReadFloat(), stream.ReadFloat());
				textLable.dPoint = new PointF(stream.ReadFloat(), stream.ReadFloat());
				textLable.Angle = stream.ReadInt32();
				if (version < 7)
					textLable.Alignment = stream.ReadInt32();
				else
					textLable.Alignment = ((ArrayStream)stream).ReadByte();
				// Color is not stored in the stream, so every loaded label starts black.
				textLable.Color = Color.Black;
				this.Text = textLable;
			}

			return true;
		}
		/// <summary>
		/// Lets the user place labels. Moving the mouse creates or moves a preview TextShape held
		/// in Canvas.SelectedShape. A left click commits the preview to the drawing and starts a
		/// fresh one at the click point, and a right click deactivates the tool.
		/// </summary>
		internal class TextCreateTool : ShapeEditing2.ShapeEditor
		{
			public override void HandleMouseDown(MouseEventArgs e)
			{
				if (e.Button == MouseButtons.Left)
				{
					if (Canvas.SelectedShape != null)
					{
						// SelectedShape must be a TextShape here, or the cast throws.
						TextShape shape = (TextShape)Canvas.SelectedShape;
						// The preview object itself is added, so it is replaced below; otherwise
						// the next mouse move would also move the committed label.
						Canvas.Drawing.Shapes.Add(shape);
						PointF p = DrawingTools.ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location);
						TextLable textLable = new TextLable("请输入文字", p, 0, 9, new Tuple<int, int>(0, 0), default(PointF), true, false, null);
						Canvas.SelectedShape = new TextShape(textLable);
					}
					Canvas.Invalidate();
				}
				if (e.Button == MouseButtons.Right)
				{
					Canvas.SetActiveTool(null);
				}
			}

			public override void HandleMouseMove(MouseEventArgs e)
			{
				
				PointF p = DrawingTools.ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location);
				// The first move after activation, or after SelectedShape was cleared, creates the
				// preview at the cursor.
				if (Canvas.SelectedShape == null)
				{
					TextLable textLable = new TextLable("请输入文字", p, 0, 9, new Tuple<int, int>(0, 0), default(PointF), true, false, null);
					Canvas.SelectedShape = new TextShape(textLable) { FontSize = 9 };
				}
				else
				{
					TextShape shape = (TextShape)Canvas.SelectedShape;
					TextLable textLable = shape.Text;
					textLable.Point = p;
					shape.Text = textLable;
				}
				Canvas.Invalidate();
			}
		}

	}
}
