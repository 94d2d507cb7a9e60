using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CADDraw;
using CADDraw.DataFiles.XLSHelper;
using CADDraw.Swap;

namespace CADDraw.MoBan
{
	public partial class CaiLiaoBiaoForm : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			if (!owKyZQiPAp)
			{
				return;
			}
			MuBan.Current.PWidth = 0;
			int col = 0;
			while (col < GFdhc2h2L6.ColumnCount)
			{
				pVly2CTjQY[col] = GFdhc2h2L6.Columns[col].Width;
				if (GFdhc2h2L6.Columns[col].Visible)
				{
					MuBan pWidth;
					(pWidth = MuBan.Current).PWidth = pWidth.PWidth + GFdhc2h2L6.Columns[col].Width;
				}
				col++;
			}
			if (jsbsf > 1f)
			{
				int i = 0;
				while (i < pVly2CTjQY.Length)
				{
					pVly2CTjQY[i] = Common.ceiling((double)(pVly2CTjQY[i] / jsbsf));
					i++;
				}
			}
			if (e != null)
			{
				aBVymw9IoV.Show(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33534) + GFdhc2h2L6.Columns[e.Column.Index].Width.ToString(), GFdhc2h2L6, gDQy4Tklkf - 25, h0ByBnqXwp - 25);
			}
			if (GFdhc2h2L6.Columns[e.Column.Index].Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33546))
			{
				mbjtsf = (((float)GFdhc2h2L6.Columns[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33558)].Width - 40f * jsbsf) / (float)MuBan.Current.CC2);
				AdjustRowHeights(0, GFdhc2h2L6.RowCount - 1, true);
			}
			else if (GFdhc2h2L6.Columns[e.Column.Index].Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33570))
			{
				int maxLength = Common.ceiling((double)((float)GFdhc2h2L6.Columns[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33578)].Width / (7f * jsbsf) - 6f * jsbsf));
				int row = 0;
				int lastRow = GFdhc2h2L6.RowCount - 1;
				while (row < lastRow)
				{
					string cellText = GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33586), row].Value?.ToString() ?? "";
					if (cellText.Length > maxLength)
					{
						List<string> list = ln8aq0P3OV(GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33594), row].Value.ToString().Replace(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33602), ""), maxLength - 10, maxLength);
						if (list.Count > 0)
						{
							GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33608), row].Value = string.Join(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33616), list);
						}
					}
					row++;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AdjustRowHeights(int firstRow, int lastRow, bool markSaved)
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				string text = GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33622), row].Value?.ToString() ?? "";
				if (text.Length > 20)
				{
					float minValue = 0f;
					float maxValue = 0f;
					string[] array = text.Split(new char[1]
					{
						'|'
					})[0].Split(new char[1]
					{
						','
					});
					for (int i = 1; i < array.Length; i += 2)
					{
						if (float.Parse(array[i]) < minValue)
						{
							minValue = float.Parse(array[i]);
						}
						else if (float.Parse(array[i]) > maxValue)
						{
							maxValue = float.Parse(array[i]);
						}
					}
					float span = maxValue - minValue;
					if (span > 100f)
					{
						GFdhc2h2L6.Rows[row].Height = (int)(span * mbjtsf + 250f * mbjtsf);
						UpdateRowProp(row, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33634));
						if (markSaved)
						{
							MuBan.Current.Lb_save = true;
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateRowProp(int rowIndex, string kind)
		{
			RowProp rowProp = new RowProp(GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33642), rowIndex].Value?.ToString() ?? "");
			if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33652))
			{
				if (GFdhc2h2L6.Rows[rowIndex].DefaultCellStyle.BackColor == Color.White)
				{
					rowProp.Colors = "";
				}
				else
				{
					rowProp.Colors = ColorTranslator.ToHtml(GFdhc2h2L6.Rows[rowIndex].DefaultCellStyle.BackColor);
				}
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33660))
			{
				float scale = jsbsf;
				rowProp.RowH = ((!(scale > 1f)) ? GFdhc2h2L6.Rows[rowIndex].Height : Common.ceiling((double)(GFdhc2h2L6.Rows[rowIndex].Height / scale)));
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33668))
			{
				float scale = jsbsf;
				rowProp.RowH = ((!(scale > 1f)) ? GFdhc2h2L6.Rows[rowIndex].Height : Common.ceiling((double)(GFdhc2h2L6.Rows[rowIndex].Height / scale)));
				rowProp.Merge = true;
				rowProp.Classify = 3;
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33684))
			{
				rowProp.Merge = true;
				rowProp.Classify = 2;
				rowProp.FontSize = MuBan.Current.FontSize;
				rowProp.FontAlign = MuBan.Current.FontAlign;
				GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33698), rowIndex].Value = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33710);
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33716))
			{
				rowProp.Hide = true;
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33724))
			{
				rowProp.Hide = false;
			}
			GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33736), rowIndex].Value = rowProp.Write_RowProp();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyRowProps(int firstRow, int lastRow)
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				if (row < GFdhc2h2L6.Rows.Count)
				{
					string text = GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33746), row].Value?.ToString() ?? "";
					if (text.Length > 20)
					{
						RowProp rowProp = new RowProp(GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33756), row].Value?.ToString() ?? "");
						if (rowProp.RowH > 30)
						{
							GFdhc2h2L6.Rows[row].Height = Common.ceiling((double)rowProp.RowH);
						}
						if (rowProp.Colors.Length > 1)
						{
							GFdhc2h2L6.Rows[row].DefaultCellStyle.BackColor = ColorTranslator.FromHtml(rowProp.Colors);
						}
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Grid_RowChanged(object sender, DataGridViewRowEventArgs e)
		{
			if (owKyZQiPAp)
			{
				UpdateRowProp(e.Row.Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33766));
				MuBan.Current.Lb_save = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Grid_Scroll(object sender, ScrollEventArgs e)
		{
			mL8yATUhNf.Visible = false;
			mL8yATUhNf.Width = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				mL8yATUhNf.Visible = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (gqwyTM99iV.Length > 10 && Ho5y9jdIBv.Merge)
			{
				GFdhc2h2L6[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33774), IKCySjjlNZ].Value = mL8yATUhNf.Text;
				SaveTemp();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			int lastCol = GFdhc2h2L6.ColumnCount - 1;
			if (bool_select)
			{
				lastCol = lastCol - 1;
			}
			if (filter && e.ColumnIndex <= lastCol && GFdhc2h2L6.Columns[e.ColumnIndex].Name != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33786))
			{
				SelectedCol = e.ColumnIndex;
				range = GFdhc2h2L6.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, cutOverflow: false);
				dLeft = range.Left;
				dTop = range.Top;
				dHeight = range.Height;
				comboBox1.SetBounds(range.Left, range.Height, range.Width, range.Height);
				comboBox1.Items.Clear();
				comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				comboBox1.Items.Add(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33798));
				comboBox1.Items.Add(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33810));
				comboBox1.Items.Add(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33824));
				System.Collections.Generic.HashSet<string> hashSet = new System.Collections.Generic.HashSet<string>();
				int row = 0;
				int lastRow = GFdhc2h2L6.RowCount - 1;
				while (row < lastRow)
				{
					if (GFdhc2h2L6[SelectedCol, row].Visible && (GFdhc2h2L6[SelectedCol, row].Value?.ToString() ?? "") != "")
					{
						hashSet.Add(GFdhc2h2L6[SelectedCol, row].Value?.ToString() ?? "");
					}
					row++;
				}
				string[] array = new string[hashSet.Count];
				hashSet.CopyTo(array);
				Array.Sort(array);
				string[] array2 = array;
				foreach (string text in array2)
				{
					comboBox1.Items.Add(text);
				}
				comboBox1.Text = "";
				comboBox1.Show();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FilterComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			string text = comboBox1.SelectedItem?.ToString() ?? "";
			if (text == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33838))
			{
				text = InputBox.ShowInputBox(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33852), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33866), "");
				if (text == "")
				{
					return;
				}
				text = Common.ReplaceSign(text, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33908), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33930));
				if (text.Contains(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33936)))
				{
					text = text.Substring(3);
					string[] array = text.Split(new char[1]
					{
						','
					});
					for (int i = 0; i < array.Length; i++)
					{
						if (array[i] != "")
						{
							for (int row = 0; row < GFdhc2h2L6.RowCount - 1; row++)
							{
								if ((GFdhc2h2L6[SelectedCol, row].Value?.ToString() ?? "") == array[i])
								{
									try
									{
										GFdhc2h2L6.Rows[row].Visible = false;
									}
									catch
									{
									}
								}
							}
						}
					}
				}
				else
				{
					string[] array2 = text.Split(new char[1]
					{
						','
					});
					for (int row = 0; row < GFdhc2h2L6.RowCount - 1; row++)
					{
						string text2 = GFdhc2h2L6[SelectedCol, row].Value?.ToString() ?? "";
						bool flag = false;
						for (int i = 0; i < array2.Length; i++)
						{
							if (text2.Contains(array2[i]) || array2[i] == "")
							{
								flag = true;
							}
						}
						try
						{
							if (!flag)
							{
								GFdhc2h2L6.Rows[row].Visible = false;
							}
						}
						catch
						{
						}
					}
				}
			}
			else
			{
				int row = 0;
				while (row < GFdhc2h2L6.RowCount - 1)
				{
					string text2 = GFdhc2h2L6[SelectedCol, row].Value?.ToString() ?? "";
					if (text == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33946) && text2 != "" || (text == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33958) && text2 == "") || (text != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33972) && text != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33984) && text2 != text))
					{
						try
						{
							GFdhc2h2L6.Rows[row].Visible = false;
						}
						catch
						{
						}
					}
					row++;
				}
			}
			checkBox1.Location = new System.Drawing.Point(dLeft + range.Width - 15, dTop + dHeight - 14);
			checkBox1.Checked = true;
			checkBox1.Show();
			comboBox1.Hide();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FilterCheckBox_Click(object sender, EventArgs e)
		{
			int row = 0;
			int lastRow = GFdhc2h2L6.RowCount - 1;
			while (row <= lastRow)
			{
				if (!GFdhc2h2L6.Rows[row].Visible)
				{
					GFdhc2h2L6.Rows[row].Visible = true;
					UpdateRowProp(row, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33998));
				}
				row++;
			}
			checkBox1.Hide();
			boo_Hide = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			qIQy3IWKt2.Close();
			if (dfUyr6NQ3j == -1)
			{
				HandleRowMenu(e.ClickedItem.Text);
				return;
			}
			if (dfUyr6NQ3j > -1)
			{
				HandleCellMenu(e.ClickedItem.Text);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleCellMenu(string command)
		{
			if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34010))
			{
				LDryn296Vw = dgvCopySelectedCell(GFdhc2h2L6, 0);
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34018))
			{
				SumCell(GFdhc2h2L6);
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34030))
			{
				SumColumn(GFdhc2h2L6);
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34042) && LDryn296Vw.Rows.Count >= 0)
			{
				dgvPasteCell(GFdhc2h2L6, 1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34050))
			{
				dgvDeleteSelectedCell(GFdhc2h2L6);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34066))
			{
				if (MessageBox.Show(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34082), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34112), System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
				{
					dgvDeleteSelectedColumn(GFdhc2h2L6);
					SaveTemp();
				}
			}
			else if (command != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34124))
			{
				if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34136))
				{
					dgvIncreaseFilling(GFdhc2h2L6);
					SaveTemp();
				}
				else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34148))
				{
					WwHaTuMovb();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleRowMenu(string command)
		{
			owKyZQiPAp = false;
			if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34162))
			{
				if (MHuyKVP77y.Count > 0)
				{
					MHuyKVP77y.Clear();
				}
				MHuyKVP77y = dgvCopySelectedRows(GFdhc2h2L6);
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34170))
			{
				MHuyKVP77y = dgvCopySelectedRows(GFdhc2h2L6);
				dgvDeleteSelectedRows(GFdhc2h2L6);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34178) && MHuyKVP77y.Count > 0)
			{
				dgvPaste(GFdhc2h2L6);
				ApplyRowProps(EjXydhUNHH, EjXydhUNHH + MHuyKVP77y.Count - 1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34186) && MHuyKVP77y.Count > 0)
			{
				dgvInsertCopy(GFdhc2h2L6, 18);
				ApplyRowProps(EjXydhUNHH, EjXydhUNHH + MHuyKVP77y.Count - 1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34200))
			{
				dgvInsertSelectedRows(GFdhc2h2L6);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34208))
			{
				foreach (DataGridViewRow item in GFdhc2h2L6.SelectedRows)
				{
					GFdhc2h2L6.Rows[item.Index].DefaultCellStyle.BackColor = ColorTranslator.FromHtml(MuBan.Current.Colors);
					GFdhc2h2L6.Rows[item.Index].Selected = false;
					UpdateRowProp(item.Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34220));
				}
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34228))
			{
				foreach (DataGridViewRow item2 in GFdhc2h2L6.SelectedRows)
				{
					if (GFdhc2h2L6.Rows[item2.Index].DefaultCellStyle.BackColor != Color.White)
					{
						GFdhc2h2L6.Rows[item2.Index].DefaultCellStyle.BackColor = Color.White;
						UpdateRowProp(item2.Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34240));
					}
					GFdhc2h2L6.Rows[item2.Index].Selected = false;
				}
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34248))
			{
				string inputStr = InputBox.ShowInputBox(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34260), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34272), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34310));
				if (!Regex.IsMatch(inputStr, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34318)))
				{
					MessageBox.Show(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34358));
				}
				else
				{
					int val = int.Parse(inputStr);
					foreach (DataGridViewRow item3 in GFdhc2h2L6.SelectedRows)
					{
						GFdhc2h2L6.Rows[item3.Index].Height = Common.ceiling((double)(val * jsbsf));
						UpdateRowProp(item3.Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34404));
					}
					SaveTemp();
				}
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34412))
			{
				GFdhc2h2L6.Rows.Insert(EjXydhUNHH, new object[0]);
				GFdhc2h2L6.Rows[EjXydhUNHH].ReadOnly = true;
				UpdateRowProp(EjXydhUNHH, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34426));
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34440))
			{
				new RowSetupForm(GFdhc2h2L6).ShowDialog();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34454))
			{
				int i = 0;
				while (i < GFdhc2h2L6.SelectedRows.Count)
				{
					GFdhc2h2L6.SelectedRows[i].Visible = false;
					UpdateRowProp(GFdhc2h2L6.SelectedRows[i].Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34462));
					i++;
				}
				checkBox1.Location = new System.Drawing.Point(15, 15);
				checkBox1.Checked = true;
				checkBox1.Show();
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34470))
			{
				foreach (DataGridViewRow item4 in GFdhc2h2L6.SelectedRows)
				{
					if (item4.Index != GFdhc2h2L6.RowCount - 1 && item4.Visible)
					{
						GFdhc2h2L6.Rows.Remove(item4);
					}
				}
				SaveTemp();
			}
			owKyZQiPAp = true;
		}
	}
}
