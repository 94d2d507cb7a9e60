/*
 * Builds a material table in a WinForms grid from closed polylines the user picks in AutoCAD, and
 * paints and exports that grid. The command sorts tagged polylines into five categories by their
 * XData, merges adjacent equal plates, and adds a header row plus one row per plate. It then
 * renumbers, saves and shows the form. Grid_CellPainting reads the row text back to draw merged
 * rows or plate outlines. The grid keeps a blank new-row placeholder last, so the last data row is
 * RowCount - 2.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using static CADDraw.AutoDraw;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw;
using CADDraw.Attributes;
using CADDraw.Tool;

namespace CADDraw.MoBan
{
	public partial class CaiLiaoBiaoForm : Form
	{
		[Autodesk.AutoCAD.Runtime.CommandMethod("EJMBSCSJB")]
		public void EJMBSCSJB()
		{
			if (EMenu.Current.CADversion < 25)
			{
				Tools.BoBao_("此功能只支持AutoCAD2013及以上版本");
			}
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			promptSelectionOptions.MessageForAdding = "\n请选择需要统计的集体切割板块编号 ";
			PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("LWPOLYLINE"));
			if (selection.Status != PromptStatus.OK)
			{
				return;
			}
			// One bucket per category code 1..5 in XData slot 2; a code outside that range is
			// skipped.
			List<MuBanPolyline>[] array = new List<MuBanPolyline>[5]
			{
				new List<MuBanPolyline>(),
				new List<MuBanPolyline>(),
				new List<MuBanPolyline>(),
				new List<MuBanPolyline>(),
				new List<MuBanPolyline>()
			};
			using (Transaction transaction = Tools.WorkingTransaction())
			{
				SelectionSet value = selection.Value;
				for (int i = 0; i < value.Count; i++)
				{
					Polyline polyline = transaction.GetObject(value[i].ObjectId, OpenMode.ForRead) as Polyline;
					ResultBuffer xDataForApplication = ((DBObject)polyline).GetXDataForApplication(AutoDraw.AppName);
					// Only polylines whose XData has 42 in slot 1 and 1 in slot 9 are counted.
					if (xDataForApplication == null || (short)xDataForApplication.AsArray()[1].Value != 42 || (int)xDataForApplication.AsArray()[9].Value != 1)
					{
						continue;
					}
					int num = (short)xDataForApplication.AsArray()[2].Value;
					if (num > 0 && num < 6)
					{
						array[num - 1].Add(new MuBanPolyline(polyline, xDataForApplication.AsArray()));
						List<LineSegment2d> list = new List<LineSegment2d>();
						MuBanSolid3d.GetMaxLengthID(polyline, list);
						// Flags a near rectangle: four vertices, the first two segments within
						// 0.01 rad of a right angle, and opposite sides within 10 units in length.
						array[num - 1][array[num - 1].Count - 1].isTK = polyline.NumberOfVertices == 4 && Math.Abs(list[0].Direction.GetAngleTo(list[1].Direction) - Math.PI / 2.0) < 0.01 && Math.Abs(list[0].Length - list[2].Length) < 10.0 && Math.Abs(list[1].Length - list[3].Length) < 10.0;
					}
				}
				// With nothing collected, the method returns before the form is shown.
				if (array[0].Count + array[1].Count + array[2].Count + array[3].Count + array[4].Count == 0)
				{
					return;
				}
				string[] array2 = new string[5]
				{
					"悬挂装饰[编号] ",
					"室内留样[编号] ",
					"售后预留[编号] ",
					"异形板预留[编号] ",
					"箱柜板[编号备注] "
				};
				for (int j = 0; j < 5; j++)
				{
					if (array[j].Count == 0)
					{
						continue;
					}
					List<string[]> list2;
					// Walks each bucket from last to second, so a run of equal neighbours folds
					// into its first member. For equal A, B, C: C's quantity and label go into B
					// ("b,c"), then B's go into A ("a,b,c"). Only adjacent equal plates merge.
					for (int num2 = array[j].Count - 1; num2 > 0; num2--)
					{
						// Plates under 20000 square units get quantity 0 and are left out of the
						// table.
						if (((Curve)array[j][num2].Pline).Area < 20000.0)
						{
							array[j][num2].cloneSL = 0;
						}
						else
						{
							if (array[j][num2].cloneBH1.Length == 0)
							{
								array[j][num2].cloneBH1 = array[j][num2].BH1 + "#" + array[j][num2].BH2;
							}
							// The earlier plate's label is reset here before any merge into it, so
							// labels cannot be appended twice.
							array[j][num2 - 1].cloneBH1 = array[j][num2 - 1].BH1 + "#" + array[j][num2 - 1].BH2;
							if (array[j][num2].isEqual(array[j][num2 - 1]))
							{
								MuBanPolyline obj = array[j][num2 - 1];
								obj.cloneSL += array[j][num2].cloneSL;
								MuBanPolyline obj2 = array[j][num2 - 1];
								obj2.cloneBH1 = obj2.cloneBH1 + "," + array[j][num2].cloneBH1;
								array[j][num2].cloneSL = 0;
							}
						}
					}
					// The loop stops at index 1, so the first plate needs its own area check.
					if (((Curve)array[j][0].Pline).Area < 20000.0)
					{
						array[j][0].cloneSL = 0;
					}
					// Header row: the category title sits in column 7 and the other cells are
					// empty.
					list2 = new List<string[]>
					{
						new string[9] { "", "", "", "", "", "", "", array2[j], "" }
					};
					for (int num3 = 0; num3 < array[j].Count; num3++)
					{
						if (array[j][num3].cloneSL <= 0)
						{
							continue;
						}
						MuBanPolyline muBanPolyline = new MuBanPolyline(array[j][num3].ShapeType, array[j][num3].ShapeType1);
						muBanPolyline = array[j][num3].Clone();
						// Converts area to square metres with a small upward nudge and rounds to 2
						// places, e.g. 2500000 gives 2.501, then 2.5.
						double num4 = Math.Round(((Curve)muBanPolyline.Pline).Area / 1000000.0 + 0.001, 2);
						string b = "";
						string b2 = "";
						string e = "";
						GetOutlineText(muBanPolyline.Pline, ref b, ref b2, ref e);
						// Columns: 2 quantity, 3 outline "coords|bulges", 4 unit area, 5 total
						// area, 6 label.
						list2.Add(new string[9]
						{
							"",
							"",
							muBanPolyline.SL.ToString() + "",
							b + "|" + b2,
							num4.ToString(),
							(num4 * (double)muBanPolyline.SL).ToString(),
							muBanPolyline.BH1,
							"",
							""
						});
					}
					for (int k = 0; k < list2.Count; k++)
					{
						dataGridView1.Rows.Add();
						// Rows.Add inserts before the placeholder, so the new row is at RowCount -
						// 2.
						int num5 = dataGridView1.RowCount - 2;
						for (int l = 0; l < list2[k].Length; l++)
						{
							dataGridView1[l, num5].Value = list2[k][l];
						}
						// A long 编号 marks a plate row: its height is adjusted and 备注 is wrapped to
						// fit the column width. A short, non-empty 编号 marks a header row, which
						// gets a merged RowProp in 内容 for the painter.
						if ((dataGridView1["编号", num5].Value + "").Length > 20)
						{
							AdjustRowHeights(num5, num5, false);
							// Estimates how many characters fit in the 编号 column from its width
							// and the scale factor jsbsf.
							int num6 = Common.ceiling((double)(dataGridView1.Columns["编号"].Width / (7f * CaiLiaoBiaoForm.jsbsf) - 6f * CaiLiaoBiaoForm.jsbsf));
							if ((dataGridView1["备注", num5].Value + "").Length > num6)
							{
								List<string> list3 = WrapText(dataGridView1["备注", num5].Value.ToString(), num6 - 10, num6);
								if (list3.Count > 0)
								{
									dataGridView1["备注", num5].Value = string.Join("\n", list3);
								}
							}
						}
						else if ((dataGridView1["编号", num5].Value + "").Length > 0)
						{
							RowProp rowProp = new RowProp();
							rowProp.Merge = true;
							rowProp.Classify = 2;
							dataGridView1["内容", num5].Value = rowProp.Write_RowProp();
						}
					}
				}
				shuaxinxuhao();
				// Scrolls to the last data row, just above the placeholder.
				dataGridView1.FirstDisplayedScrollingRowIndex = dataGridView1.RowCount - 2;
				SaveButton_Click(null, null);
			}
			(this).Show();
		}

		/// <summary>
		/// Writes vertex coordinates relative to the bounding box's top-left, with Y measured
		/// downward. Values are rounded half up by adding 0.501 and truncating. For X = 1500.3 and
		/// minX = 1000 the result is 500; for Y = 800 and maxY = 1000 it is 200. Bulges go to d,
		/// comma separated. Segment lengths go to e, joined by "^", using arc length for arc
		/// segments.
		/// </summary>
		private void GetOutlineText(Polyline a, ref string b, ref string d, ref string e)
		{
			Point3d maxPoint = a.Bounds.Value.MaxPoint;
			Point3d minPoint = a.Bounds.Value.MinPoint;
			for (int i = 0; i < a.NumberOfVertices; i++)
			{
				double num = a.GetPoint3dAt(i).X - minPoint.X + 0.501;
				double num2 = a.GetPoint3dAt(i).Y - maxPoint.Y - 0.501;
				b = b + ((i <= 0) ? "" : ",") + (int)num + "," + (int)(0.0 - num2);
				d = d + ((i <= 0) ? "" : ",") + a.GetBulgeAt(i);
				// The modulo wraps the last segment back to vertex 0.
				e += ((i <= 0) ? "" : "^") + "" + (int)(((a.GetSegmentType(i) == SegmentType.Arc) ? Tools.getArcLength(a.GetPoint3dAt(i), a.GetPoint3dAt((i + 1) % a.NumberOfVertices), a.GetBulgeAt(i)) : a.GetLineSegment2dAt(i).Length) + 0.501);
			}
		}

		/// <summary>
		/// Saving clears the unsaved state: the button is disabled and the shared Lb_save flag is
		/// reset.
		/// </summary>
		private void SaveButton_Click(object a, EventArgs b)
		{
			SaveTable("");
			saveButton.Enabled = false;
			MuBan.Current.Lb_save = false;
		}

		private void UndoButton_Click(object a, EventArgs b)
		{
			Undos();
		}

		private void ReworkButton_Click(object a, EventArgs b)
		{
			Rework_();
		}

		private void ToolButton_Click(object a, EventArgs b)
		{
		}

		private void PrintPreviewButton_Click(object a, EventArgs b)
		{
			// Needs at least one data row besides the placeholder.
			if (dataGridView1.RowCount >= 2)
			{
				shuaxinxuhao((List<int>)null);
				// The label is split on '》'. The first part is passed alone, and the second and
				// third parts are rejoined as the third argument; any further parts are dropped.
				string[] array = (this.libraryPathLabel).Text.Split('》');
				new Print_MBtbable().PrintPriview(dataGridView1, new string[3]
				{
					(fileNameTextBox).Text,
					array[0],
					array[1] + ((array.Length <= 2) ? "" : ("》" + array[2]))
				});
			}
		}

		private void ExportExcelButton_Click(object a, EventArgs b)
		{
			DataGridViewToExcel();
		}

		private void InitGridStyle()
		{
			(dataGridView1).ImeMode = ImeMode.NoControl;
			(dataGridView1).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// Allowing added rows creates the trailing placeholder row that the RowCount - 2 index
			// math elsewhere depends on.
			dataGridView1.AllowUserToAddRows = true;
			dataGridView1.AllowUserToDeleteRows = true;
			dataGridView1.ReadOnly=false;
			dataGridView1.AllowUserToResizeRows=true ;

			dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			dataGridView1.AutoGenerateColumns = true;
			dataGridView1.AllowUserToOrderColumns=true;
			dataGridView1.EnableHeadersVisualStyles = true;
			dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridView1.ColumnHeadersHeight = 30;
			dataGridView1.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font("宋体", 10.5f, FontStyle.Regular);
			dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised;
			dataGridView1.ColumnHeadersDefaultCellStyle.BackColor = SystemColors.Control;
			dataGridView1.ColumnHeadersDefaultCellStyle.ForeColor = SystemColors.WindowText;
			dataGridView1.RowTemplate.Resizable = DataGridViewTriState.True;
			dataGridView1.RowTemplate.Height = 30;
			dataGridView1.BackgroundColor = SystemColors.Window;
			dataGridView1.GridColor = SystemColors.ControlDark;
			dataGridView1.DefaultCellStyle.BackColor = SystemColors.Window;
			dataGridView1.DefaultCellStyle.SelectionForeColor = Color.Black;
			dataGridView1.DefaultCellStyle.SelectionBackColor = Color.PaleGreen;
			dataGridView1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			dataGridView1.DefaultCellStyle.Font = new Font("宋体", 10.5f);
			dataGridView1.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dataGridView1.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
			dataGridView1.MultiSelect = true;
			dataGridView1.ShowCellToolTips = false;
			dataGridView1.RowHeadersVisible = true;
			dataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Raised;
			dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			dataGridView1.RowHeadersWidth = 40;
		}

		private void Grid_CellPainting(object a, DataGridViewCellPaintingEventArgs b)
		{
			int rowIndex = b.RowIndex;
			int columnIndex = b.ColumnIndex;
			// Paints custom content only for column 3 or for rows whose 数据 cell has text.
			if (columnIndex >= 0 && rowIndex >= 0 && (columnIndex == 3 || !((dataGridView1["数据", rowIndex].Value + "").Length == 0)))
			{
				// rowProp is a shared field, so it is only re-parsed when 内容 holds a serialized
				// value. The same length test on the next condition keeps a stale value from being
				// used.
				if ((dataGridView1["内容", rowIndex].Value + "").Length > 10)
				{
					rowProp = new RowProp(dataGridView1["内容", rowIndex].Value + "");
				}
				if ((dataGridView1["内容", rowIndex].Value + "").Length > 10 && rowProp.Merge)
				{
					huajietuhezhenghangwenzi(b, rowIndex, columnIndex, dataGridView1["数据", rowIndex].Value + "", MuBan.Current.PWidth);
					b.Handled = true;
				}
				else
				{
					string text = dataGridView1["编号", rowIndex].Value + "";
					// Column 3 is drawn as a plate outline when 编号 has at least 20 characters.
					if (columnIndex == 3 && !(text.Length < 20))
					{
						try
						{
							SolidBrush brush = new SolidBrush(b.CellStyle.BackColor);
							// Draws into a buffer and renders it in one step. The background
							// becomes PaleGreen when selected, matching the grid's selection
							// colour.
							BufferedGraphics bufferedGraphics = BufferedGraphicsManager.Current.Allocate(b.Graphics, b.CellBounds);
							Rectangle r = new Rectangle(b.CellBounds.X - 1, b.CellBounds.Y - 1, b.CellBounds.Width, b.CellBounds.Height);
							if ((b.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
							{
								bufferedGraphics.Graphics.FillRectangle(Brushes.PaleGreen, b.CellBounds);
							}
							else
							{
								bufferedGraphics.Graphics.FillRectangle(brush, b.CellBounds);
							}
							bufferedGraphics.Graphics.DrawRectangle(pen, r);
							List<PointF> points = new List<PointF>();
							List<float> bulges = new List<float>();
							List<PointF> points2 = new List<PointF>();
							// Coordinates are divided by mbjtsf here and scaled back by the same
							// factor in DrawContext.
							MuBan.GetDrawInfo(text, r.X / CaiLiaoBiaoForm.mbjtsf, r.Y / CaiLiaoBiaoForm.mbjtsf, points, bulges, points2);
							new EMuBanShape(points.ToArray(), bulges.ToArray(), points2.ToArray()).Draw(new DrawContext(bufferedGraphics.Graphics, CaiLiaoBiaoForm.mbjtsf), null);
							bufferedGraphics.Render(b.Graphics);
							bufferedGraphics.Dispose();
							b.Handled = true;
						}
						catch (Exception ex)
						{
							// Only the first three painting errors show a message box;
							// currentColumn counts them.
							if (currentColumn < 3)
							{
								MessageBox.Show(ex.Message + "\n" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "$方法出错\n" + MethodBase.GetCurrentMethod().Name);
								currentColumn++;
							}
						}
					}
				}
			}
		}
	}
}
