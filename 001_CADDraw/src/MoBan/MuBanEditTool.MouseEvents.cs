/*
 * Handles mouse and arrow/Delete key input for editing the template shapes held by Owner. A left
 * press either takes a grip through HitGrip or hit-tests the shapes from last to first in a small
 * box around the cursor; pressing a segment grip splits that segment and halves its length label.
 * Mouse move with the left button drags either the selected vertex grip or a clone of LastShape
 * while Mode is 1; with no button it updates the hover grip or the highlighted preview shape.
 * Mouse up commits the grip move or the shape drag, using the screen offset from downPoint divided
 * by the matrix scale. All state is shared through Owner's fields plus downPoint, so a drag
 * depends on OnMouseDown having run first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using CADDraw;

namespace CADDraw.MoBan
{
	internal partial class MuBanEditTool
	{
		/// <summary>
		/// Every handler dereferences Owner without a null check, so it must be assigned before any
		/// input arrives.
		/// </summary>
		internal MuBanControl Owner;
		/// <summary>
		/// Screen position of the last left press made while shapes exist; OnMouseMove and
		/// OnMouseUp measure drag offsets from it.
		/// </summary>
		private Point downPoint;

		/// <summary>
		/// Grips hold world coordinates, so each StartPoint is mapped to screen space and Hit
		/// receives the cursor offset from it. With b true, a selected grip that has a Shape counts
		/// as hit wherever the cursor is; OnMouseUp relies on this to finish a grip drag. A hover
		/// hit promotes HoverGrip to SelectedGrip. A miss clears SelectedGrip, so a false result
		/// still changes the selection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool HitGrip(Point a, bool b = false)
		{
			if (Owner.SelectedGrip != null)
			{
				Point gripPoint = CommonTool.ToScreenPoint(CommonTool.m_Matrix, Owner.SelectedGrip.StartPoint);
				if (b)
				{
					bool flag = Owner.SelectedGrip.Shape != null;
					if (flag)
					{
						return true;
					}
				}
				if (Owner.SelectedGrip.Hit(a.X - gripPoint.X, a.Y - gripPoint.Y))
				{
					return true;
				}
			}
			if (Owner.HoverGrip != null)
			{
				Point hoverPoint = CommonTool.ToScreenPoint(CommonTool.m_Matrix, Owner.HoverGrip.StartPoint);
				if (Owner.HoverGrip.Hit(a.X - hoverPoint.X, a.Y - hoverPoint.Y))
				{
					Owner.SelectedGrip = Owner.HoverGrip;
					Owner.HoverGrip = null;
					Owner.Invalidate();
					return true;
				}
			}
			if (Owner.SelectedGrip != null)
			{
				Owner.SelectedGrip = null;
				Owner.Invalidate();
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnMouseDown(MouseEventArgs a)
		{
			if (a.Button == MouseButtons.Left)
			{
				bool flag = Owner.Shapes.Count == 0;
				if (flag)
				{
					return;
				}
				downPoint = a.Location;
				bool flag2 = !HitGrip(a.Location, false);
				if (flag2)
				{
					// The pick tolerance is an 8x8 pixel box centred on the cursor, 4 px on each
					// side. Shapes draw into the context instead of onto a surface, and ConsumeHit
					// reports whether any drawn part fell inside the box.
					using (HitTesting.HitTestContext hitTest = new HitTesting.HitTestContext(CommonTool.m_Matrix, new Rectangle(a.X - 4, a.Y - 4, 8, 8)))
					{
						// Walks from last to first so the shape drawn on top wins.
						for (int i = Owner.Shapes.Count - 1; i >= 0; i--)
						{
							Owner.Shapes[i].Draw(hitTest, null);
							bool flag4 = hitTest.ConsumeHit();
							if (flag4)
							{
								Owner.SelectedObject = hitTest.Mark;
								Owner.Mode = 1;
								Owner.LastShape = Owner.Shapes[i];
								Owner.CurrentShape = Owner.Shapes[i];
								EMuBanShape shape = Owner.CurrentShape;
								// Sets bit 2 of Status on the picked shape; Mode 1 lets
								// OnMouseMove drag a clone of it.
								shape.Status |= 2;
								Owner.UpdateView(false);
								break;
							}
							// Runs for every shape that misses before a hit, so any previous
							// selection and its grips are dropped before a new shape is taken.
							hitTest.SetMark(null);
							bool flag5 = Owner.CurrentShape != null;
							if (flag5)
							{
								Owner.CurrentShape.Status = 0;
								Owner.CurrentShape.Highlight = false;
								Owner.CurrentShape = null;
							}
							Owner.Grips.Clear();
						}
					}
					Owner.Invalidate();
				}
				else
				{
					bool flag6 = Owner.SelectedGrip != null;
					if (flag6)
					{
						// A grip tagged Tuple<int,string> sits on segment Item1; pressing it
						// splits that segment in two.
						Tuple<int, string> tuple = Owner.SelectedGrip.Sign as Tuple<int, string>;
						bool flag7 = tuple != null;
						if (flag7)
						{
							// The new vertex takes the grip position truncated to integers and
							// goes in right after vertex Item1.
							PolyPoint polyPoint = new PolyPoint((int)Owner.SelectedGrip.StartPoint.X, (int)Owner.SelectedGrip.StartPoint.Y, 0f);
							Owner.SelectedGrip.Shape.Pts.Insert(tuple.Item1 + 1, polyPoint);
							// Uses the label after Item1, wrapping to 0 on the closing segment:
							// with 4 labels, Item1 3 gives index 0 and Item1 1 gives index 2. The
							// label text must parse as an int, and halving drops any remainder, so
							// "7" becomes two labels of "3".
							int index = (tuple.Item1 + 1 == Owner.SelectedGrip.Shape.Texts.Count) ? 0 : (tuple.Item1 + 1);
							TextLable label = Owner.SelectedGrip.Shape.Texts[index];
							int half = int.Parse(label.Text) / 2;
							label.Text = half.ToString();
							bool flag8 = index == 0;
							if (flag8)
							{
								// On the wrapped segment the second half is appended at the end;
								// otherwise it goes right after the halved label. Either way its
								// sign is (Item1 + 1, 1).
								Owner.SelectedGrip.Shape.Texts.Add(new TextLable(half.ToString(), label.Point, label.Angle, label.Alignment, new Tuple<int, int>(tuple.Item1 + 1, 1), default(PointF), false, true, null));
							}
							else
							{
								Owner.SelectedGrip.Shape.Texts.Insert(tuple.Item1 + 2, new TextLable(half.ToString(), label.Point, label.Angle, label.Alignment, new Tuple<int, int>(tuple.Item1 + 1, 1), default(PointF), false, true, null));
							}
							// Labels after the insertion get Item1 of their sign raised by one,
							// which keeps them aligned with the shifted vertex indices; Item2 is
							// reset to 1.
							for (int j = tuple.Item1 + 2; j < Owner.SelectedGrip.Shape.Texts.Count; j++)
							{
								Tuple<int, int> sign = Owner.SelectedGrip.Shape.Texts[j].Sign;
								Owner.SelectedGrip.Shape.Texts[j].Sign = new Tuple<int, int>(sign.Item1 + 1, 1);
							}
							Owner.CurrentShape = Owner.SelectedGrip.Shape;
							Owner.CurrentShape.Status = 0;
							Owner.Grips.Clear();
							Owner.SelectedGrip = null;
							Owner.HoverGrip = null;
							Owner.UpdateView(true);
							Owner.Invalidate();
							return;
						}
					}
					// An int-tagged grip is a vertex grip, and marking its shape with bit 2 lets
					// OnMouseMove drag it.
					bool flag9 = Owner.SelectedGrip != null && Owner.SelectedGrip.Sign is int;
					if (flag9)
					{
						EMuBanShape shape = Owner.SelectedGrip.Shape;
						shape.Status |= 2;
					}
				}
			}
			// Resets the tool to 0. If a grip is under the cursor, it selects tool 1 for a
			// string-tagged grip whose text equals the helper-supplied string, or tool 2 for a
			// vertex grip.
			bool flag10 = a.Button == MouseButtons.Right;
			if (flag10)
			{
				Owner.ResetTool(0);
				bool flag11 = HitGrip(a.Location, false) && Owner.SelectedGrip != null;
				if (flag11)
				{
					Tuple<int, string> tuple2 = Owner.SelectedGrip.Sign as Tuple<int, string>;
					bool flag12 = tuple2 != null;
					if (flag12)
					{
						bool flag13 = tuple2.Item2 == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42568);
						if (flag13)
						{
							Owner.ResetTool(1);
						}
					}
					else
					{
						bool flag14 = Owner.SelectedGrip.Sign is int;
						if (flag14)
						{
							Owner.ResetTool(2);
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnMouseUp(MouseEventArgs a)
		{
			bool flag = a.Button == MouseButtons.Left;
			if (flag)
			{
				// Passing true commits the selected grip at the release point even after the
				// cursor has left the grip.
				bool flag2 = HitGrip(a.Location, true) && Owner.SelectedGrip != null;
				if (flag2)
				{
					// MoveTo with true commits the move; OnMouseMove passes false for the live
					// preview.
					PointF location = CommonTool.ToWorldPoint(CommonTool.m_Matrix, a.Location);
					Owner.SelectedGrip.MoveTo(location, true);
					Owner.UpdateView(true);
				}
				else
				{
					bool flag3 = Owner.CurrentShape != null && Owner.CurrentShape != null;
					if (flag3)
					{
						Owner.Mode = 0;
						EMuBanShape shape = Owner.LastShape;
						shape.Status = 0;
						PointF delta = new Point(a.X - downPoint.X, a.Y - downPoint.Y);
						// Elements[0] is the matrix's horizontal scale. It converts the pixel
						// offset to world units on both axes, so a 20 px move at scale 2 drags 10
						// units.
						float scale = CommonTool.m_Matrix.Elements[0];
						// A move of 2 px or less on both axes counts as a click and leaves the
						// shape unchanged.
						bool flag4 = Math.Abs(delta.X) > 2f || Math.Abs(delta.Y) > 2f;
						if (flag4)
						{
							shape.Drag(delta.X / scale, delta.Y / scale, Owner.SelectedObject);
							Owner.UpdateView(true);
						}
						Owner.CurrentShape = null;
						Owner.Invalidate();
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnMouseMove(MouseEventArgs a)
		{
			bool flag = a.Button == MouseButtons.Left;
			if (flag)
			{
				// Drags a vertex grip: the world point is passed through Grip.FitPoint relative to
				// the grip's start, and the grip list is cleared during the drag.
				bool flag2 = Owner.SelectedGrip != null && Owner.SelectedGrip.Sign is int;
				if (flag2)
				{
					Owner.HoverGrip = null;
					PointF location = CommonTool.ToWorldPoint(CommonTool.m_Matrix, a.Location);
					location = Grip.FitPoint(location, Owner.SelectedGrip.StartPoint);
					Owner.SelectedGrip.MoveTo(location, false);
					Owner.Grips.Clear();
					Owner.Invalidate();
					return;
				}
				bool flag3 = Owner.Mode == 1 && Owner.LastShape != null;
				if (flag3)
				{
					// Each move clones LastShape again and applies the whole offset from
					// downPoint, so the preview never accumulates; the real shape changes only on
					// mouse up.
					Owner.CurrentShape = Owner.LastShape.Clone();
					PointF delta = new Point(a.X - downPoint.X, a.Y - downPoint.Y);
					float scale = CommonTool.m_Matrix.Elements[0];
					bool flag4 = Math.Abs(delta.X) > 2f || Math.Abs(delta.Y) > 2f;
					if (flag4)
					{
						Owner.Grips.Clear();
						Owner.CurrentShape.Drag(delta.X / scale, delta.Y / scale, Owner.SelectedObject);
						Owner.Invalidate();
					}
					return;
				}
			}
			bool flag5 = a.Button == MouseButtons.None;
			if (flag5)
			{
				bool flag6 = Owner.CurrentShape != null;
				if (flag6)
				{
					Owner.PreviewShape = null;
					Grip grip = null;
					// While a shape is current, only its grips are tested. The first grip hit
					// becomes HoverGrip, and the control repaints only when that changes.
					foreach (Grip current in Owner.Grips)
					{
						Point gripPoint = CommonTool.ToScreenPoint(CommonTool.m_Matrix, current.StartPoint);
						bool flag7 = current.Hit(a.X - gripPoint.X, a.Y - gripPoint.Y);
						if (flag7)
						{
							grip = current;
							break;
						}
					}
					bool flag8 = grip != Owner.HoverGrip;
					Owner.HoverGrip = grip;
					if (flag8)
					{
						Owner.Invalidate();
					}
				}
				else
				{
					// A previewed shape stays highlighted until the cursor leaves it; a new
					// preview is searched for only on a later move.
					bool flag10 = Owner.PreviewShape != null;
					if (flag10)
					{
						using (HitTesting.HitTestContext hitTest = new HitTesting.HitTestContext(CommonTool.m_Matrix, new Rectangle(a.X - 4, a.Y - 4, 8, 8)))
						{
							Owner.PreviewShape.Draw(hitTest, null);
							bool flag11 = !hitTest.ConsumeHit();
							if (flag11)
							{
								Owner.PreviewShape.Highlight = false;
								Owner.PreviewShape = null;
								Owner.Invalidate();
							}
						}
					}
					else
					{
						using (HitTesting.HitTestContext hitTest2 = new HitTesting.HitTestContext(CommonTool.m_Matrix, new Rectangle(a.X - 4, a.Y - 4, 8, 8)))
						{
							// Topmost shape first. The hit shape becomes PreviewShape, and
							// SelectedObject records which part of it was marked.
							for (int i = Owner.Shapes.Count - 1; i >= 0; i--)
							{
								Owner.Shapes[i].Draw(hitTest2, null);
								bool flag12 = hitTest2.ConsumeHit();
								if (flag12)
								{
									Owner.SelectedObject = hitTest2.Mark;
									Owner.PreviewShape = Owner.Shapes[i];
									Owner.PreviewShape.Highlight = true;
									Owner.Invalidate();
									break;
								}
								hitTest2.SetMark(null);
							}
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnMouseDoubleClick(MouseEventArgs a)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnPreviewKeyDown(PreviewKeyDownEventArgs a)
		{
			// Keys act only when shapes exist. Values 37 to 40 are the Windows virtual-key codes
			// for Left, Up, Right and Down, and each nudges by one world unit, with Y growing
			// downward.
			bool flag = Owner.Shapes.Count > 0;
			if (flag)
			{
				bool flag2 = a.KeyValue == 37;
				if (flag2)
				{
					bool flag3 = Owner.SelectedGrip != null;
					if (flag3)
					{
						// After DragGrip and UpdateView, the selection is looked up again in
						// Owner.Grips by a matching int sign or Tuple Item1. If no grip matches,
						// Find returns null and the selection is dropped.
						Grip grip = Owner.SelectedGrip;
						Owner.CurrentShape.DragGrip(Owner.SelectedGrip, -1f, 0f);
						Owner.UpdateView(true);
						bool flag4 = grip.Sign is int;
						if (flag4)
						{
							int s = (int)grip.Sign;
							Owner.SelectedGrip = Owner.Grips.Find((Grip p) => p.Sign is int && (int)p.Sign == s);
						}
						else
						{
							bool flag5 = grip.Sign is Tuple<int, int>;
							if (flag5)
							{
								Owner.SelectedGrip = Owner.Grips.Find((Grip t) => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (grip.Sign as Tuple<int, int>).Item1);
							}
						}
					}
					else
					{
						// With no grip selected, the current shape is dragged with SelectedObject;
						// if there is no current shape, nothing happens.
						Owner.CurrentShape?.Drag(-1f, 0f, Owner.SelectedObject);
					}
				}
				else
				{
					bool flag6 = a.KeyValue == 38;
					if (flag6)
					{
						bool flag7 = Owner.SelectedGrip != null;
						if (flag7)
						{
							Grip grip2 = Owner.SelectedGrip;
							// Same grip-or-shape nudge as Left, one unit up.
							Owner.CurrentShape.DragGrip(Owner.SelectedGrip, 0f, -1f);
							Owner.UpdateView(true);
							bool flag8 = grip2.Sign is int;
							if (flag8)
							{
								int s2 = (int)grip2.Sign;
								Owner.SelectedGrip = Owner.Grips.Find((Grip p) => p.Sign is int && (int)p.Sign == s2);
							}
							else
							{
								bool flag9 = grip2.Sign is Tuple<int, int>;
								if (flag9)
								{
									Owner.SelectedGrip = Owner.Grips.Find((Grip t) => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (grip2.Sign as Tuple<int, int>).Item1);
								}
							}
						}
						else
						{
							Owner.CurrentShape?.Drag(0f, -1f, Owner.SelectedObject);
						}
					}
					else
					{
						bool flag10 = a.KeyValue == 39;
						if (flag10)
						{
							bool flag11 = Owner.SelectedGrip != null;
							if (flag11)
							{
								Grip grip3 = Owner.SelectedGrip;
								// Same as Left, one unit right.
								Owner.CurrentShape.DragGrip(Owner.SelectedGrip, 1f, 0f);
								Owner.UpdateView(true);
								bool flag12 = grip3.Sign is int;
								if (flag12)
								{
									int s3 = (int)grip3.Sign;
									Owner.SelectedGrip = Owner.Grips.Find((Grip p) => p.Sign is int && (int)p.Sign == s3);
								}
								else
								{
									bool flag13 = grip3.Sign is Tuple<int, int>;
									if (flag13)
									{
										Owner.SelectedGrip = Owner.Grips.Find((Grip t) => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (grip3.Sign as Tuple<int, int>).Item1);
									}
								}
							}
							else
							{
								Owner.CurrentShape?.Drag(1f, 0f, Owner.SelectedObject);
							}
						}
						else
						{
							bool flag14 = a.KeyValue == 40;
							if (flag14)
							{
								bool flag15 = Owner.SelectedGrip != null;
								if (flag15)
								{
									Grip grip4 = Owner.SelectedGrip;
									// Same as Left, one unit down.
									Owner.CurrentShape.DragGrip(Owner.SelectedGrip, 0f, 1f);
									Owner.UpdateView(true);
									bool flag16 = grip4.Sign is int;
									if (flag16)
									{
										int s4 = (int)grip4.Sign;
										Owner.SelectedGrip = Owner.Grips.Find((Grip p) => p.Sign is int && (int)p.Sign == s4);
									}
									else
									{
										bool flag17 = grip4.Sign is Tuple<int, int>;
										if (flag17)
										{
											Owner.SelectedGrip = Owner.Grips.Find((Grip t) => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (grip4.Sign as Tuple<int, int>).Item1);
										}
									}
								}
								else
								{
									Owner.CurrentShape?.Drag(0f, 1f, Owner.SelectedObject);
								}
							}
							else
							{
								bool flag18 = a.KeyCode == Keys.Delete;
								if (flag18)
								{
									bool flag19 = Owner.SelectedGrip != null;
									if (flag19)
									{
										// Delete on a vertex grip removes that point from the
										// current shape; string- or tuple-tagged grips are
										// ignored.
										bool flag20 = Owner.SelectedGrip.Sign is int && Owner.CurrentShape != null;
										if (flag20)
										{
											Owner.CurrentShape.Delpoint((int)Owner.SelectedGrip.Sign);
											Owner.SelectedGrip = null;
											Owner.UpdateView(true);
										}
									}
									else
									{
										bool flag21 = Owner.CurrentShape != null;
										if (flag21)
										{
											// With no grip selected, the first entry in Shapes
											// that Equals the current shape is removed.
											for (int i = 0; i < Owner.Shapes.Count; i++)
											{
												bool flag22 = Owner.CurrentShape.Equals(Owner.Shapes[i]);
												if (flag22)
												{
													Owner.Shapes.RemoveAt(i);
													break;
												}
											}
											Owner.SetCustomerEvent(null);
										}
									}
								}
							}
						}
					}
				}
				// Refreshes the view after any key while shapes exist, including keys with no
				// handler.
				Owner.UpdateView(true);
			}
		}
	}
}
