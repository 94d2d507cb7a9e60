/*
 * Handles the slope part of the panel, where KS_JK, PD_JK and PK_JK each hold one value, or two
 * comma-separated values when the second side differs from the first. The click handlers rebuild
 * one of these settings from the other two through tangent relations, store it on EFaBan.Current,
 * and refresh the property grid through Set_Select. The mouse-up handlers set isJiSuangKenShen and
 * isJiSuangDuanBu and then queue JiKenDanXiangBuJin, which reads isJiSuangKenShen while it picks
 * boundary segments, works out side offsets and draws steel in one transaction. The two brace
 * buttons set Option_JK before queuing ChangeSPJ_ZD, which merges four selected lines into one
 * brace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;

using System.Text.RegularExpressions;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using Microsoft.VisualBasic.CompilerServices;

namespace CADDraw.Control
{
	public partial class FaBanChengTai : UserControl
	{
		private void JiSuanPoDu_Click(object sender, EventArgs e)
		{
			if (EFaBan.Current.KS_JK.Length > 2 && EFaBan.Current.PK_JK.Length > 2)
			{
				JC_JiKen jC_JiKen = new JC_JiKen(EFaBan.Current.KS_JK, "", EFaBan.Current.PK_JK, EFaBan.Current.JBZJ_FB_X);
				string text;
				// The angle is 90 minus atan(height/length) in degrees. For example, height 3 and
				// length 4 give atan(0.75) = 36.87, so 53.13 is passed to Tools.ceiling.
				int num = Tools.ceiling(90.0 - Math.Atan(jC_JiKen.wallHeight_BiLi[0] / jC_JiKen.WallLength[0]) / 3.1415926535897931 * 180.0, 0);
				text = num.ToString();
				// A second value is appended only when the second side differs, so symmetric input
				// yields a single value.
				if (jC_JiKen.wallHeight_BiLi[1] != jC_JiKen.wallHeight_BiLi[0] || jC_JiKen.WallLength[1] != jC_JiKen.WallLength[0])
				{
					string text2 = text;
					string text3 = ",";
					num = Tools.ceiling(90.0 - Math.Atan(jC_JiKen.wallHeight_BiLi[1] / jC_JiKen.WallLength[1]) / 3.1415926535897931 * 180.0, 0);
					text = text2 + text3 + num.ToString();
				}
				EFaBan.Current.PD_JK = text;
				Palettes.main_FaBanChengTai.Set_Select();
			}
			Palettes.main_FaBanChengTai.Set_Select();
		}

		private void JiSuanPoKuan_Click(object sender, EventArgs e)
		{
			if (EFaBan.Current.KS_JK.Length > 2 && EFaBan.Current.PD_JK.Length > 1)
			{
				JC_JiKen jC_JiKen = new JC_JiKen(EFaBan.Current.KS_JK, EFaBan.Current.PD_JK, "", EFaBan.Current.JBZJ_FB_X);
				string text;
				// The result is length / tan(angle). For example, length 5 at 45 degrees gives 5
				// before Tools.ceiling with 5.
				int num = Tools.ceiling(jC_JiKen.WallLength[0] / Math.Tan(jC_JiKen.PaMo_JiaoDu[0] * 3.1415926535897931 / 180.0), 5);
				text = num.ToString();
				if (jC_JiKen.PaMo_JiaoDu[1] != jC_JiKen.PaMo_JiaoDu[0] || jC_JiKen.WallLength[1] != jC_JiKen.WallLength[0])
				{
					string text2 = text;
					string text3 = ",";
					num = Tools.ceiling(jC_JiKen.WallLength[1] / Math.Tan(jC_JiKen.PaMo_JiaoDu[1] * 3.1415926535897931 / 180.0), 5);
					text = text2 + text3 + num.ToString();
				}
				EFaBan.Current.PK_JK = text;
				Palettes.main_FaBanChengTai.Set_Select();
			}
		}

		private void JiSuanKenShen_Click(object sender, EventArgs e)
		{
			if (EFaBan.Current.PK_JK.Length > 2 && EFaBan.Current.PD_JK.Length > 1)
			{
				JC_JiKen jC_JiKen = new JC_JiKen("", EFaBan.Current.PD_JK, EFaBan.Current.PK_JK, EFaBan.Current.JBZJ_FB_X);
				string[] array = EFaBan.Current.PK_JK.Split(new char[1] { ',' });
				// Both sides start from the first entry, so a single value covers both sides.
				// int.Parse throws on any non-integer entry.
				jC_JiKen.wallHeight_BiLi[0] = (jC_JiKen.wallHeight_BiLi[1] = int.Parse(array[0]));
				if (array.Length > 1)
				{
					jC_JiKen.wallHeight_BiLi[1] = int.Parse(array[1]);
				}
				// This is height / tan(90 - angle), which equals height * tan(angle). For example,
				// height 3 at 60 degrees gives 3 / tan 30 = 5.196.
				int num = Tools.ceiling(jC_JiKen.wallHeight_BiLi[0] / Math.Tan(checked(90 - jC_JiKen.PaMo_JiaoDu[0]) * 3.1415926535897931 / 180.0), 5);
				string text = num.ToString();
				if (jC_JiKen.PaMo_JiaoDu[1] != jC_JiKen.PaMo_JiaoDu[0] || jC_JiKen.wallHeight_BiLi[1] != jC_JiKen.wallHeight_BiLi[0])
				{
					string text2 = text;
					string text3 = ",";
					num = Tools.ceiling(jC_JiKen.wallHeight_BiLi[1] / Math.Tan(checked(90 - jC_JiKen.PaMo_JiaoDu[1]) * 3.1415926535897931 / 180.0), 5);
					text = text2 + text3 + num.ToString();
				}
				EFaBan.Current.KS_JK = text;
				Palettes.main_FaBanChengTai.Set_Select();
			}
		}

		private void InputJianJu_Click(object sender, EventArgs e)
		{
			// Only the first run of digits is used, so "12.5" is read as a span of 12.
			Match matchKS = Regex.Match(EFaBan.Current.KS_JK, "[0-9]+");
			int numKS;
			if (!matchKS.Success || !int.TryParse(matchKS.Value, out numKS))
			{
				return;
			}
			double num = numKS;
			PromptStringOptions promptStringOptions = new PromptStringOptions("\n请输入跨度为：" + num + "米时的间距尺寸数据（最多输出100个数值）:");
			// The default is span times 1.414 (about √2), the spacing that gives a 45 degree
			// slope.
			double num2 = num * 1.414;
			promptStringOptions.DefaultValue = num2.ToString("0.00");
			PromptResult promptResult = Tools.WorkingEditor.GetString(promptStringOptions);
			string text = promptResult.StringResult;
			if (text.Length > 2)
			{
				string[] array = text.Replace("，", ",").Split(new char[1] { ',' });
				int[] array2 = new int[array.Length];
				int[] array3 = new int[array.Length];
				for (int num4 = 0; num4 < array.Length; num4++)
				{
					float num7;
					// The first entry that fails to parse aborts the whole input, so PD_JK and
					// PK_JK are written either for every entry or not at all.
					if (!float.TryParse(array[num4], out num7))
					{
						Tools.WorkingEditor.WriteMessage("\n输入的间距数据格式不正确");
						return;
					}
					// Width is sqrt(spacing² - span²) and the angle is 90 - atan(width/span). For
					// example, span 10 and spacing 12 give width 6.63 and angle 90 - 33.55 =
					// 56.45.
					array3[num4] = Tools.ceiling(Math.Sqrt(num7 * num7 - num * num), 5);
					array2[num4] = Tools.ceiling(90.0 - Math.Atan(array3[num4] / num) / 3.1415926535897931 * 180.0, 0);
				}
				EFaBan.Current.PD_JK = string.Join(",", array2);
				EFaBan.Current.PK_JK = string.Join(",", array3);
				Palettes.main_FaBanChengTai.Set_Select();
			}
		}

		private void DuanBuButton_MouseUp(object sender, MouseEventArgs e)
		{
			// The left button sets isJiSuangDuanBu to true and the right button sets it to false.
			// isJiSuangKenShen is cleared so the command does not recompute KS_JK.
			isJiSuangKenShen = false;
			if (e.Button == MouseButtons.Right)
			{
				isJiSuangDuanBu = false;
			}
			else
			{
				isJiSuangDuanBu = true;
			}
			Tools.WorkingDocument.SendStringToExecute("JiKenDanXiangBuJin\n", false, false, false);
		}

		private void KenShenButton_MouseUp(object sender, MouseEventArgs e)
		{
			// Same as the other mouse-up handler, except isJiSuangKenShen is set so the command
			// derives the value from the picked distance and the angle.
			isJiSuangKenShen = true;
			if (e.Button == MouseButtons.Right)
			{
				isJiSuangDuanBu = false;
			}
			else
			{
				isJiSuangDuanBu = true;
			}
			Tools.WorkingDocument.SendStringToExecute("JiKenDanXiangBuJin\n", false, false, false);
		}

		[CommandMethod("JiKenDanXiangBuJin")]
		public void JiKenDanXiangBuJin()
		{
			// For older versions the prompt is also passed to Tools.BoBao_.
			if (EMenu.Current.CADversion < 25)
			{
				Tools.BoBao_("\n请选择边界线左起始点:");
			}
			LineSegment2d bJFW_point = Tools.GetBJFW_point("\n请选择边界线左起始点:", "请选择边界线左起始点:");
			// A pick shorter than 100 units ends the command.
			if (bJFW_point.Length < 100.0)
			{
				return;
			}
			if (EMenu.Current.CADversion < 25)
			{
				Tools.BoBao_("\n请选择边界线右起始点:");
			}
			LineSegment2d bJFW_point2 = Tools.GetBJFW_point("\n请选择边界线右起始点:", "请选择边界线右起始点:");
			// The distance between the boundaries runs from the left midpoint to its projection on
			// the right boundary.
			LineSegment2d lineSegment2d = new LineSegment2d(bJFW_point.MidPoint, Tools.GetProjectedPoint(bJFW_point.MidPoint, bJFW_point2));
			// This stays zero-length unless a centre line is picked, which decides between bottom
			// and slope drawing below.
			LineSegment2d lineSegment2d2 = new LineSegment2d();
			if (lineSegment2d.Length < 100.0)
			{
				if (isJiSuangKenShen)
				{
					Tools.WorkingEditor.WriteMessage("射线长度过小，并且用户未选择边界线中心点");
					// In the isJiSuangKenShen mode no centre line is asked for, so the command
					// ends and a new point pick is queued.
					Tools.WorkingDocument.SendStringToExecute("(command \"_.point\" (setq GetPoint_a (getpoint)))\n", false, false, false);
					return;
				}
				if (EMenu.Current.CADversion < 25)
				{
					Tools.BoBao_("\n请选择边界线中心点(下一步):");
				}
				lineSegment2d2 = Tools.GetBJFW_point("\n请选择边界线中心点(下一步):", "请选择边界线中心点:");
			}
			if (lineSegment2d.Length > 99.0 || lineSegment2d2.Length > 99.0)
			{
				Transaction transaction = Tools.WorkingTransaction();
				try
				{
					// The signed offsets of the right boundary's ends against the left boundary
					// become the two entries of the third constructor argument. A zero offset is
					// written as "0".
					double num = GetSignedOffset(bJFW_point, bJFW_point2.StartPoint, 0);
					double num2 = GetSignedOffset(bJFW_point, bJFW_point2.EndPoint, 1);
					string text = ((num == 0.0) ? "0" : Tools.ceiling(num, 0).ToString()) + "," + ((num2 == 0.0) ? "0" : Tools.ceiling(num2, 0).ToString());
					string text2 = EFaBan.Current.KS_JK;
					if (isJiSuangKenShen && EFaBan.Current.PD_JK.Length > 1 && lineSegment2d.Length > 99.0)
					{
						string[] array = EFaBan.Current.PD_JK.Split(new char[1] { ',' });
						// The value becomes distance * tan(first angle). For example, 5000 at 45
						// degrees gives 5000.
						text2 = Tools.ceiling(lineSegment2d.Length * Math.Tan(int.Parse(array[0]) * 3.1415926535897931 / 180.0), 5).ToString();
					}
					JC_JiKen jc_JiKen = new JC_JiKen(text2, "", text, EFaBan.Current.JBZJ_FB_X);
					// With a centre line the bottom steel is drawn along it. Otherwise slope steel
					// is drawn along the perpendicular.
					if (lineSegment2d2.Length > 100.0)
					{
						DrawBottomSteel(transaction, jc_JiKen, bJFW_point, lineSegment2d2, 11111L);
					}
					else
					{
						DrawSlopeSteel(transaction, jc_JiKen, bJFW_point, lineSegment2d, 11111L);
					}
					// Disposing an uncommitted transaction discards the drawing, so Commit must
					// come before the finally block.
					transaction.Commit();
				}
				finally
				{
					if (transaction != null)
					{
						transaction.Dispose();
					}
				}
				IncreaseBianHao();
				Tools.WorkingDocument.SendStringToExecute("(command \"_.point\" (setq GetPoint_a (getpoint)))\n", false, false, false);
			}
		}

		/// <summary>
		/// Projects point onto boundary. For d = 0 the segment runs from the projection to the
		/// start; otherwise it runs from the end to the projection. The result is positive when
		/// that segment points the same way as boundary, which means the point lies beyond that
		/// end, and negative when it lies inside the boundary.
		/// </summary>
		private double GetSignedOffset(LineSegment2d boundary, Point2d point, int d)
		{
			Point2d point2d = Tools.GetProjectedPoint(point, boundary);
			LineSegment2d lineSegment2d = ((d != 0) ? new LineSegment2d(boundary.EndPoint, point2d) : new LineSegment2d(point2d, boundary.StartPoint));
			int num = 1;
			if (lineSegment2d.Direction != boundary.Direction)
			{
				num = -1;
			}
			return lineSegment2d.Length * (double)num;
		}

		private void ZDQGCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			IsZDQG = mergeDimensionCheckBox.Checked;
		}

		private void GYDYCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			IsGYDY = mergeNumberCheckBox.Checked;
		}

		private void PropertyGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
		}

		public void Set_Select()
		{
			propertyGrid.SelectedObject = EFaBan.Current;
			propertyGrid.Focus();
		}

		private void XieJiaoCheng_Click(object sender, EventArgs e)
		{
			Option_JK = 0;
			Tools.WorkingDocument.SendStringToExecute("ChangeSPJ_ZD\n", false, false, false);
		}

		private void XieZhiCheng_Click(object sender, EventArgs e)
		{
			Option_JK = 1;
			Tools.WorkingDocument.SendStringToExecute("ChangeSPJ_ZD\n", false, false, false);
		}

		[CommandMethod("ChangeSPJ_ZD")]
		public void ChangeSPJ_ZD()
		{
			string tmpMessage = "\n请选择子钩：";
			if (EMenu.Current.CADversion < 25)
			{
				Tools.BoBao_(tmpMessage);
			}
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			promptSelectionOptions.MessageForAdding = tmpMessage;
			PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("直线"));
			// Exactly four lines must be picked, or nothing happens.
			if (selection.Status != PromptStatus.OK || selection.Value.Count != 4)
			{
				return;
			}
			Transaction transaction = Tools.WorkingTransaction();
			try
			{
				List<SteelShape> list = new List<SteelShape>();
				int num = selection.Value.Count - 1;
				checked
				{
					for (int i = 0; i <= num; i++)
					{
						Line line = selection.Value[i].ObjectId.GetObject(OpenMode.ForWrite) as Line;
						// Only lines whose second XData entry is the short value 6 take part.
						if ((short)line.XData.AsArray()[1].Value == 6)
						{
							SteelShape steelShape = new SteelShape(line, line.XData.AsArray());
							// Every kept line must match the first kept line's JbZj and SL, so
							// mismatched lines drop out and the count check fails.
							if (list.Count == 0 || (steelShape.JbZj.Equal(list[0].JbZj) && steelShape.SL == list[0].SL))
							{
								list.Add(steelShape);
							}
						}
					}
					if (list.Count == 4)
					{
						// All kept SL values are equal, so the stable descending sort keeps the
						// length order: list[0] is the shortest and list[2] the third shortest.
						list = list.OrderBy((SteelShape pp) => pp.Length).ToList().OrderByDescending((SteelShape pp) => pp.SL)
							.ToList();
						if (Option_JK == 0)
						{
							list[0].Zwz = EFaBan.Current.SPJWZ_ZD;
							// A CD label longer than three characters is used as it is. Otherwise
							// the rounded length of list[2] is used.
							list[0].Ywz = ((list[2].CD.Length > 3) ? list[2].CD : Conversions.ToString(Tools.ceiling(list[2].Length, 10)));
							// The quantity is doubled for the merged brace.
							list[0].SL *= 2;
							list[0].SPJType = "水平斜角撑";
						}
						else
						{
							list[0].Zwz = ((list[2].CD.Length > 3) ? list[2].CD : Conversions.ToString(Tools.ceiling(list[2].Length, 10)));
							list[0].Ywz = ((list[2].CD.Length > 3) ? (EFaBan.Current.SPJWZ_ZD + list[2].CD + "+" + Conversions.ToString(Tools.ceiling(list[0].Length, 10))) : (Conversions.ToString(Tools.ceiling(list[2].Length, 10)) + "+" + Conversions.ToString(Tools.ceiling(list[0].Length, 10))));
							list[0].LDbJT = "不等边角钢";
							list[0].RDbJT = "不等边角钢";
							list[0].SPJType = "斜钢支撑（自交）" + EFaBan.Current.SPJWZ_ZD;
						}
						list[0].GetLine(false, -2);
						int num2 = 1;
						int num3 = list.Count - 1;
						for (int j = num2; j <= num3; j++)
						{
							// The other three lines are erased, which leaves list[0] as the single
							// brace.
							list[j].sourceLine.Erase();
						}
						transaction.Commit();
					}
					// This is queued even when fewer than four lines matched. In that case nothing
					// was committed, so the drawing is unchanged.
					Tools.WorkingDocument.SendStringToExecute("(command \"_.select\")\n", false, false, false);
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

		protected override void Dispose(bool disposing)
		{
			// components holds designer-created resources and is released only on an explicit
			// dispose.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
