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
		internal MuBanControl Owner;
		private Point downPoint;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool HitGrip(Point a, bool b = false)
		{
			if (Owner.Mw3jXqo6mv != null)
			{
				Point gripPoint = CommonTool.VrRhs977Bb(CommonTool.m_Matrix, Owner.Mw3jXqo6mv.VdLl1yV5QU);
				if (b)
				{
					bool flag = Owner.Mw3jXqo6mv.WK1lvlBhWf != null;
					if (flag)
					{
						return true;
					}
				}
				if (Owner.Mw3jXqo6mv.Hit(a.X - gripPoint.X, a.Y - gripPoint.Y))
				{
					return true;
				}
			}
			if (Owner.oCFjIKbjpr != null)
			{
				Point hoverPoint = CommonTool.VrRhs977Bb(CommonTool.m_Matrix, Owner.oCFjIKbjpr.NQdlOJqfW4);
				if (Owner.oCFjIKbjpr.Hit(a.X - hoverPoint.X, a.Y - hoverPoint.Y))
				{
					Owner.Mw3jXqo6mv = Owner.oCFjIKbjpr;
					Owner.oCFjIKbjpr = null;
					Owner.Invalidate();
					return true;
				}
			}
			if (Owner.Mw3jXqo6mv != null)
			{
				Owner.Mw3jXqo6mv = null;
				Owner.Invalidate();
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnMouseDown(MouseEventArgs a)
		{
			if (a.Button == MouseButtons.Left)
			{
				bool flag = Owner.RbKjYCr6A1.Count == 0;
				if (flag)
				{
					return;
				}
				downPoint = a.Location;
				bool flag2 = !HitGrip(a.Location, false);
				if (flag2)
				{
					using (UNwx7yaH4xS9KEivuy.ewGyJeXihrkkyu7FMm hitTest = new UNwx7yaH4xS9KEivuy.ewGyJeXihrkkyu7FMm(CommonTool.m_Matrix, new Rectangle(a.X - 4, a.Y - 4, 8, 8)))
					{
						for (int i = Owner.RbKjYCr6A1.Count - 1; i >= 0; i--)
						{
							Owner.RbKjYCr6A1[i].Draw(hitTest, null);
							bool flag4 = hitTest.GVvhEQhDkC();
							if (flag4)
							{
								Owner.juTjw7D2Qi = hitTest.hxllPhe8ee;
								Owner.a5ojehrOJr = 1;
								Owner.DOMj7QCra7 = Owner.RbKjYCr6A1[i];
								Owner.yOBjxAqo4Q = Owner.RbKjYCr6A1[i];
								EMuBanShape shape = Owner.yOBjxAqo4Q;
								shape.Status |= 2;
								Owner.K3TlJophH8(false);
								break;
							}
							hitTest.SetMark(null);
							bool flag5 = Owner.yOBjxAqo4Q != null;
							if (flag5)
							{
								Owner.yOBjxAqo4Q.Status = 0;
								Owner.yOBjxAqo4Q.Highlight = false;
								Owner.yOBjxAqo4Q = null;
							}
							Owner.jwnjVtbhoy.Clear();
						}
					}
					Owner.Invalidate();
				}
				else
				{
					bool flag6 = Owner.Mw3jXqo6mv != null;
					if (flag6)
					{
						Tuple<int, string> tuple = Owner.Mw3jXqo6mv.Sign as Tuple<int, string>;
						bool flag7 = tuple != null;
						if (flag7)
						{
							PolyPoint polyPoint = new PolyPoint((int)Owner.Mw3jXqo6mv.VdLl1yV5QU.X, (int)Owner.Mw3jXqo6mv.VdLl1yV5QU.Y, 0f);
							Owner.Mw3jXqo6mv.WK1lvlBhWf.Pts.Insert(tuple.Item1 + 1, polyPoint);
							int index = (tuple.Item1 + 1 == Owner.Mw3jXqo6mv.WK1lvlBhWf.Texts.Count) ? 0 : (tuple.Item1 + 1);
							TextLable label = Owner.Mw3jXqo6mv.WK1lvlBhWf.Texts[index];
							int half = int.Parse(label.Text) / 2;
							label.Text = half.ToString();
							bool flag8 = index == 0;
							if (flag8)
							{
								Owner.Mw3jXqo6mv.WK1lvlBhWf.Texts.Add(new TextLable(half.ToString(), label.Point, label.Angle, label.Alignment, new Tuple<int, int>(tuple.Item1 + 1, 1), default(PointF), false, true, null));
							}
							else
							{
								Owner.Mw3jXqo6mv.WK1lvlBhWf.Texts.Insert(tuple.Item1 + 2, new TextLable(half.ToString(), label.Point, label.Angle, label.Alignment, new Tuple<int, int>(tuple.Item1 + 1, 1), default(PointF), false, true, null));
							}
							for (int j = tuple.Item1 + 2; j < Owner.Mw3jXqo6mv.WK1lvlBhWf.Texts.Count; j++)
							{
								Tuple<int, int> sign = Owner.Mw3jXqo6mv.WK1lvlBhWf.Texts[j].Sign;
								Owner.Mw3jXqo6mv.WK1lvlBhWf.Texts[j].Sign = new Tuple<int, int>(sign.Item1 + 1, 1);
							}
							Owner.yOBjxAqo4Q = Owner.Mw3jXqo6mv.WK1lvlBhWf;
							Owner.yOBjxAqo4Q.Status = 0;
							Owner.jwnjVtbhoy.Clear();
							Owner.Mw3jXqo6mv = null;
							Owner.oCFjIKbjpr = null;
							Owner.K3TlJophH8(true);
							Owner.Invalidate();
							return;
						}
					}
					bool flag9 = Owner.Mw3jXqo6mv != null && Owner.Mw3jXqo6mv.Sign is int;
					if (flag9)
					{
						EMuBanShape shape = Owner.Mw3jXqo6mv.WK1lvlBhWf;
						shape.Status |= 2;
					}
				}
			}
			bool flag10 = a.Button == MouseButtons.Right;
			if (flag10)
			{
				Owner.SNMlEtvCnD(0);
				bool flag11 = HitGrip(a.Location, false) && Owner.Mw3jXqo6mv != null;
				if (flag11)
				{
					Tuple<int, string> tuple2 = Owner.Mw3jXqo6mv.Sign as Tuple<int, string>;
					bool flag12 = tuple2 != null;
					if (flag12)
					{
						bool flag13 = tuple2.Item2 == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42568);
						if (flag13)
						{
							Owner.SNMlEtvCnD(1);
						}
					}
					else
					{
						bool flag14 = Owner.Mw3jXqo6mv.Sign is int;
						if (flag14)
						{
							Owner.SNMlEtvCnD(2);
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
				bool flag2 = HitGrip(a.Location, true) && Owner.Mw3jXqo6mv != null;
				if (flag2)
				{
					PointF location = CommonTool.RfDhRiBOLP(CommonTool.m_Matrix, a.Location);
					Owner.Mw3jXqo6mv.XfGlCimNt4(location, true);
					Owner.K3TlJophH8(true);
				}
				else
				{
					bool flag3 = Owner.yOBjxAqo4Q != null && Owner.yOBjxAqo4Q != null;
					if (flag3)
					{
						Owner.a5ojehrOJr = 0;
						EMuBanShape shape = Owner.DOMj7QCra7;
						shape.Status = 0;
						PointF delta = new Point(a.X - downPoint.X, a.Y - downPoint.Y);
						float scale = CommonTool.m_Matrix.Elements[0];
						bool flag4 = Math.Abs(delta.X) > 2f || Math.Abs(delta.Y) > 2f;
						if (flag4)
						{
							shape.Drag(delta.X / scale, delta.Y / scale, Owner.juTjw7D2Qi);
							Owner.K3TlJophH8(true);
						}
						Owner.yOBjxAqo4Q = null;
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
				bool flag2 = Owner.Mw3jXqo6mv != null && Owner.Mw3jXqo6mv.Sign is int;
				if (flag2)
				{
					Owner.oCFjIKbjpr = null;
					PointF location = CommonTool.RfDhRiBOLP(CommonTool.m_Matrix, a.Location);
					location = Grip.FitPoint(location, Owner.Mw3jXqo6mv.VdLl1yV5QU);
					Owner.Mw3jXqo6mv.XfGlCimNt4(location, false);
					Owner.jwnjVtbhoy.Clear();
					Owner.Invalidate();
					return;
				}
				bool flag3 = Owner.a5ojehrOJr == 1 && Owner.DOMj7QCra7 != null;
				if (flag3)
				{
					Owner.yOBjxAqo4Q = Owner.DOMj7QCra7.tDNl75VQr1();
					PointF delta = new Point(a.X - downPoint.X, a.Y - downPoint.Y);
					float scale = CommonTool.m_Matrix.Elements[0];
					bool flag4 = Math.Abs(delta.X) > 2f || Math.Abs(delta.Y) > 2f;
					if (flag4)
					{
						Owner.jwnjVtbhoy.Clear();
						Owner.yOBjxAqo4Q.Drag(delta.X / scale, delta.Y / scale, Owner.juTjw7D2Qi);
						Owner.Invalidate();
					}
					return;
				}
			}
			bool flag5 = a.Button == MouseButtons.None;
			if (flag5)
			{
				bool flag6 = Owner.yOBjxAqo4Q != null;
				if (flag6)
				{
					Owner.LWVjuZ26e2 = null;
					Grip grip = null;
					foreach (Grip current in Owner.jwnjVtbhoy)
					{
						Point gripPoint = CommonTool.VrRhs977Bb(CommonTool.m_Matrix, current.NQdlOJqfW4);
						bool flag7 = current.Hit(a.X - gripPoint.X, a.Y - gripPoint.Y);
						if (flag7)
						{
							grip = current;
							break;
						}
					}
					bool flag8 = grip != Owner.oCFjIKbjpr;
					Owner.oCFjIKbjpr = grip;
					if (flag8)
					{
						Owner.Invalidate();
					}
				}
				else
				{
					bool flag10 = Owner.LWVjuZ26e2 != null;
					if (flag10)
					{
						using (UNwx7yaH4xS9KEivuy.ewGyJeXihrkkyu7FMm hitTest = new UNwx7yaH4xS9KEivuy.ewGyJeXihrkkyu7FMm(CommonTool.m_Matrix, new Rectangle(a.X - 4, a.Y - 4, 8, 8)))
						{
							Owner.LWVjuZ26e2.Draw(hitTest, null);
							bool flag11 = !hitTest.GVvhEQhDkC();
							if (flag11)
							{
								Owner.LWVjuZ26e2.Highlight = false;
								Owner.LWVjuZ26e2 = null;
								Owner.Invalidate();
							}
						}
					}
					else
					{
						using (UNwx7yaH4xS9KEivuy.ewGyJeXihrkkyu7FMm hitTest2 = new UNwx7yaH4xS9KEivuy.ewGyJeXihrkkyu7FMm(CommonTool.m_Matrix, new Rectangle(a.X - 4, a.Y - 4, 8, 8)))
						{
							for (int i = Owner.RbKjYCr6A1.Count - 1; i >= 0; i--)
							{
								Owner.RbKjYCr6A1[i].Draw(hitTest2, null);
								bool flag12 = hitTest2.GVvhEQhDkC();
								if (flag12)
								{
									Owner.juTjw7D2Qi = hitTest2.hxllPhe8ee;
									Owner.LWVjuZ26e2 = Owner.RbKjYCr6A1[i];
									Owner.LWVjuZ26e2.Highlight = true;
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
			bool flag = Owner.RbKjYCr6A1.Count > 0;
			if (flag)
			{
				bool flag2 = a.KeyValue == 37;
				if (flag2)
				{
					bool flag3 = Owner.Mw3jXqo6mv != null;
					if (flag3)
					{
						Grip grip = Owner.Mw3jXqo6mv;
						Owner.yOBjxAqo4Q.kA7lyvDt6d(Owner.Mw3jXqo6mv, -1f, 0f);
						Owner.K3TlJophH8(true);
						bool flag4 = grip.Sign is int;
						if (flag4)
						{
							int s = (int)grip.Sign;
							Owner.Mw3jXqo6mv = Owner.jwnjVtbhoy.Find((Grip p) => p.Sign is int && (int)p.Sign == s);
						}
						else
						{
							bool flag5 = grip.Sign is Tuple<int, int>;
							if (flag5)
							{
								Owner.Mw3jXqo6mv = Owner.jwnjVtbhoy.Find((Grip t) => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (grip.Sign as Tuple<int, int>).Item1);
							}
						}
					}
					else
					{
						Owner.yOBjxAqo4Q.Drag(-1f, 0f, Owner.juTjw7D2Qi);
					}
				}
				else
				{
					bool flag6 = a.KeyValue == 38;
					if (flag6)
					{
						bool flag7 = Owner.Mw3jXqo6mv != null;
						if (flag7)
						{
							Grip grip2 = Owner.Mw3jXqo6mv;
							Owner.yOBjxAqo4Q.kA7lyvDt6d(Owner.Mw3jXqo6mv, 0f, -1f);
							Owner.K3TlJophH8(true);
							bool flag8 = grip2.Sign is int;
							if (flag8)
							{
								int s2 = (int)grip2.Sign;
								Owner.Mw3jXqo6mv = Owner.jwnjVtbhoy.Find((Grip p) => p.Sign is int && (int)p.Sign == s2);
							}
							else
							{
								bool flag9 = grip2.Sign is Tuple<int, int>;
								if (flag9)
								{
									Owner.Mw3jXqo6mv = Owner.jwnjVtbhoy.Find((Grip t) => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (grip2.Sign as Tuple<int, int>).Item1);
								}
							}
						}
						else
						{
							Owner.yOBjxAqo4Q.Drag(0f, -1f, Owner.juTjw7D2Qi);
						}
					}
					else
					{
						bool flag10 = a.KeyValue == 39;
						if (flag10)
						{
							bool flag11 = Owner.Mw3jXqo6mv != null;
							if (flag11)
							{
								Grip grip3 = Owner.Mw3jXqo6mv;
								Owner.yOBjxAqo4Q.kA7lyvDt6d(Owner.Mw3jXqo6mv, 1f, 0f);
								Owner.K3TlJophH8(true);
								bool flag12 = grip3.Sign is int;
								if (flag12)
								{
									int s3 = (int)grip3.Sign;
									Owner.Mw3jXqo6mv = Owner.jwnjVtbhoy.Find((Grip p) => p.Sign is int && (int)p.Sign == s3);
								}
								else
								{
									bool flag13 = grip3.Sign is Tuple<int, int>;
									if (flag13)
									{
										Owner.Mw3jXqo6mv = Owner.jwnjVtbhoy.Find((Grip t) => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (grip3.Sign as Tuple<int, int>).Item1);
									}
								}
							}
							else
							{
								Owner.yOBjxAqo4Q.Drag(1f, 0f, Owner.juTjw7D2Qi);
							}
						}
						else
						{
							bool flag14 = a.KeyValue == 40;
							if (flag14)
							{
								bool flag15 = Owner.Mw3jXqo6mv != null;
								if (flag15)
								{
									Grip grip4 = Owner.Mw3jXqo6mv;
									Owner.yOBjxAqo4Q.kA7lyvDt6d(Owner.Mw3jXqo6mv, 0f, 1f);
									Owner.K3TlJophH8(true);
									bool flag16 = grip4.Sign is int;
									if (flag16)
									{
										int s4 = (int)grip4.Sign;
										Owner.Mw3jXqo6mv = Owner.jwnjVtbhoy.Find((Grip p) => p.Sign is int && (int)p.Sign == s4);
									}
									else
									{
										bool flag17 = grip4.Sign is Tuple<int, int>;
										if (flag17)
										{
											Owner.Mw3jXqo6mv = Owner.jwnjVtbhoy.Find((Grip t) => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (grip4.Sign as Tuple<int, int>).Item1);
										}
									}
								}
								else
								{
									Owner.yOBjxAqo4Q.Drag(0f, 1f, Owner.juTjw7D2Qi);
								}
							}
							else
							{
								bool flag18 = a.KeyCode == Keys.Delete;
								if (flag18)
								{
									bool flag19 = Owner.Mw3jXqo6mv != null;
									if (flag19)
									{
										bool flag20 = Owner.Mw3jXqo6mv.Sign is int && Owner.yOBjxAqo4Q != null;
										if (flag20)
										{
											Owner.yOBjxAqo4Q.RMXljJe1Nc((int)Owner.Mw3jXqo6mv.Sign);
											Owner.Mw3jXqo6mv = null;
											Owner.K3TlJophH8(true);
										}
									}
									else
									{
										bool flag21 = Owner.yOBjxAqo4Q != null;
										if (flag21)
										{
											for (int i = 0; i < Owner.RbKjYCr6A1.Count; i++)
											{
												bool flag22 = Owner.yOBjxAqo4Q.Equals(Owner.RbKjYCr6A1[i]);
												if (flag22)
												{
													Owner.RbKjYCr6A1.RemoveAt(i);
													break;
												}
											}
											Owner.YpHl5DGguo(null);
										}
									}
								}
							}
						}
					}
				}
				Owner.K3TlJophH8(true);
			}
		}
	}
}
