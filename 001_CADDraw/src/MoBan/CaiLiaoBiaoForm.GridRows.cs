/*
 * Handles the material-table grid's events: column resizing, per-row property strings, header
 * filtering and the row and cell context menus. Each row keeps its settings as a serialized
 * RowProp string in one of its cells. UpdateRowProp parses that string, changes it and writes it
 * back after a grid change, and ApplyRowProps pushes stored heights and colours back onto grid
 * rows. The isLoaded flag gates the resize and row-change handlers; HandleRowMenu turns it off
 * while it edits so those handlers ignore its own changes. Most edits end with SaveTemp, and some
 * set MuBan.Current.Lb_save instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CADDraw;

namespace CADDraw.MoBan
{
	public partial class CaiLiaoBiaoForm : Form
	{
		/// <summary>
		/// Records new column widths, rebuilds the template's total width and then reacts to the
		/// column that changed: one column rescales row heights, another rewraps long cell text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			// Returns at once while isLoaded is false, so resizes made during loading or inside
			// HandleRowMenu do not rewrite stored widths.
			if (!isLoaded)
			{
				return;
			}
			// PWidth is rebuilt from zero as the sum of visible widths only; hidden columns still
			// have their width stored in columnWidths. Example: visible widths 80 and 120 plus a
			// hidden 60 give PWidth 200.
			MuBan.Current.PWidth = 0;
			int col = 0;
			while (col < dataGridView1.ColumnCount)
			{
				columnWidths[col] = dataGridView1.Columns[col].Width;
				if (dataGridView1.Columns[col].Visible)
				{
					MuBan pWidth;
					(pWidth = MuBan.Current).PWidth = pWidth.PWidth + dataGridView1.Columns[col].Width;
				}
				col++;
			}
			// When jsbsf is above 1 the stored widths are converted back to unscaled units,
			// rounded up; PWidth keeps the scaled sum. Example: width 150 with jsbsf 1.5 stores
			// 100.
			if (jsbsf > 1f)
			{
				int i = 0;
				while (i < columnWidths.Length)
				{
					columnWidths[i] = Common.ceiling((double)(columnWidths[i] / jsbsf));
					i++;
				}
			}
			if (e != null)
			{
				// The tooltip shows the resized column's new width, offset 25 pixels up and left
				// of startX/startY.
				toolTip.Show(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33534) + dataGridView1.Columns[e.Column.Index].Width.ToString(), dataGridView1, startX - 25, startY - 25);
			}
			if (dataGridView1.Columns[e.Column.Index].Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33546))
			{
				// mbjtsf is the column's width less a 40-unit margin (scaled by jsbsf), divided by
				// CC2. Example: width 440, jsbsf 1, CC2 200 gives 2. All rows are then resized,
				// and the template is marked as needing a save.
				mbjtsf = (((float)dataGridView1.Columns[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33558)].Width - 40f * jsbsf) / (float)MuBan.Current.CC2);
				AdjustRowHeights(0, dataGridView1.RowCount - 1, true);
			}
			else if (dataGridView1.Columns[e.Column.Index].Name == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33570))
			{
				// The character limit is the column width divided by 7·jsbsf, minus 6·jsbsf,
				// rounded up. Example: width 350 with jsbsf 1 gives 44.
				int maxLength = Common.ceiling((double)((float)dataGridView1.Columns[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33578)].Width / (7f * jsbsf) - 6f * jsbsf));
				int row = 0;
				int lastRow = dataGridView1.RowCount - 1;
				// The loop stops before the grid's final row.
				while (row < lastRow)
				{
					string cellText = dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33586), row].Value?.ToString() ?? "";
					if (cellText.Length > maxLength)
					{
						// A substring is stripped from the text before WrapText splits it with
						// limits maxLength−10 and maxLength; the resulting lines are joined back
						// into the cell with a separator.
						List<string> list = WrapText(dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33594), row].Value.ToString().Replace(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33602), ""), maxLength - 10, maxLength);
						if (list.Count > 0)
						{
							dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33608), row].Value = string.Join(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33616), list);
						}
					}
					row++;
				}
			}
		}

		/// <summary>
		/// Sets row heights from numbers stored in each row's text cell, for rows firstRow through
		/// lastRow inclusive; rows with 20 characters or fewer are skipped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AdjustRowHeights(int firstRow, int lastRow, bool markSaved)
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				string text = dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33622), row].Value?.ToString() ?? "";
				if (text.Length > 20)
				{
					float minValue = 0f;
					float maxValue = 0f;
					// Only the part before the first '|' is used, split on commas; the loop reads
					// the entries at odd indexes (second, fourth, …) as numbers. A non-numeric
					// entry there makes float.Parse throw out of the method.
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
					// Both bounds start at 0, so the span always includes zero. Example: entries
					// "a,-50,b,120" give min −50 and max 120, span 170; with mbjtsf 2 the height
					// is 170·2 + 250·2 = 840.
					float span = maxValue - minValue;
					if (span > 100f)
					{
						dataGridView1.Rows[row].Height = (int)(span * mbjtsf + 250f * mbjtsf);
						// The new height is written into the row's property string so it survives
						// reloads.
						UpdateRowProp(row, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33634));
						if (markSaved)
						{
							MuBan.Current.Lb_save = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Parses the row's property string, changes the fields chosen by kind and serializes the
		/// result back into the same cell. A kind matching no branch still rewrites the string
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateRowProp(int rowIndex, string kind)
		{
			RowProp rowProp = new RowProp(dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33642), rowIndex].Value?.ToString() ?? "");
			if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33652))
			{
				// White is stored as an empty colour string, so ApplyRowProps leaves such rows at
				// the grid default.
				if (dataGridView1.Rows[rowIndex].DefaultCellStyle.BackColor == Color.White)
				{
					rowProp.Colors = "";
				}
				else
				{
					rowProp.Colors = ColorTranslator.ToHtml(dataGridView1.Rows[rowIndex].DefaultCellStyle.BackColor);
				}
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33660))
			{
				float scale = jsbsf;
				// The stored height is unscaled. Example: height 45 with jsbsf 1.5 stores 30; with
				// jsbsf at or below 1 the pixel height is stored as is.
				rowProp.RowH = ((!(scale > 1f)) ? dataGridView1.Rows[rowIndex].Height : Common.ceiling((double)(dataGridView1.Rows[rowIndex].Height / scale)));
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33668))
			{
				float scale = jsbsf;
				rowProp.RowH = ((!(scale > 1f)) ? dataGridView1.Rows[rowIndex].Height : Common.ceiling((double)(dataGridView1.Rows[rowIndex].Height / scale)));
				// This kind also marks the row as merged with Classify 3; HandleRowMenu uses it
				// for the inserted read-only row.
				rowProp.Merge = true;
				rowProp.Classify = 3;
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33684))
			{
				// Marks the row as merged with Classify 2, copies the template's current font size
				// and alignment, and writes a fixed value into another cell of the row.
				rowProp.Merge = true;
				rowProp.Classify = 2;
				rowProp.FontSize = MuBan.Current.FontSize;
				rowProp.FontAlign = MuBan.Current.FontAlign;
				dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33698), rowIndex].Value = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33710);
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33716))
			{
				// The two remaining kinds set or clear the stored hidden flag; they follow the
				// hide and unhide actions.
				rowProp.Hide = true;
			}
			else if (kind == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33724))
			{
				rowProp.Hide = false;
			}
			dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33736), rowIndex].Value = rowProp.Write_RowProp();
		}

		/// <summary>
		/// Applies stored height and colour from each row's property string onto the grid. Indexes
		/// past the row count are skipped, so callers may pass a range that runs past the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyRowProps(int firstRow, int lastRow)
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				if (row < dataGridView1.Rows.Count)
				{
					string text = dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33746), row].Value?.ToString() ?? "";
					if (text.Length > 20)
					{
						RowProp rowProp = new RowProp(dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33756), row].Value?.ToString() ?? "");
						// Heights of 30 or less and colour strings shorter than two characters
						// count as unset and leave the row unchanged; the stored height is applied
						// without jsbsf scaling.
						if (rowProp.RowH > 30)
						{
							dataGridView1.Rows[row].Height = Common.ceiling((double)rowProp.RowH);
						}
						if (rowProp.Colors.Length > 1)
						{
							dataGridView1.Rows[row].DefaultCellStyle.BackColor = ColorTranslator.FromHtml(rowProp.Colors);
						}
					}
				}
			}
		}

		/// <summary>
		/// After loading, any row change reported by this event is recorded into the row's property
		/// string, and the template is flagged as changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Grid_RowChanged(object sender, DataGridViewRowEventArgs e)
		{
			if (isLoaded)
			{
				UpdateRowProp(e.Row.Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33766));
				MuBan.Current.Lb_save = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Grid_Scroll(object sender, ScrollEventArgs e)
		{
			// The floating edit box is hidden and collapsed on scroll, so it does not stay over a
			// cell that has moved.
			editTextBox.Visible = false;
			editTextBox.Width = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				editTextBox.Visible = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Copies the edit box text into the property row only when currentText is longer than
			// 10 and the current rowProp is merged; rowProp and rowPropIndex are set elsewhere in
			// the form.
			if (currentText.Length > 10 && rowProp.Merge)
			{
				dataGridView1[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33774), rowPropIndex].Value = editTextBox.Text;
				SaveTemp();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// The last column, and one more when bool_select is set, cannot be filtered; one named
			// column is also excluded.
			int lastCol = dataGridView1.ColumnCount - 1;
			if (bool_select)
			{
				lastCol = lastCol - 1;
			}
			if (filter && e.ColumnIndex <= lastCol && dataGridView1.Columns[e.ColumnIndex].Name != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33786))
			{
				SelectedCol = e.ColumnIndex;
				// The header rectangle is kept in dLeft/dTop/dHeight so the clear-filter checkbox
				// can be placed at its corner later.
				range = dataGridView1.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, cutOverflow: false);
				dLeft = range.Left;
				dTop = range.Top;
				dHeight = range.Height;
				comboBox1.SetBounds(range.Left, range.Height, range.Width, range.Height);
				comboBox1.Items.Clear();
				comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				// The list starts with three fixed entries, followed by the column's distinct,
				// non-empty values from visible cells only, so a second filter narrows the rows
				// already shown. The HashSet drops duplicates before sorting.
				comboBox1.Items.Add(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33798));
				comboBox1.Items.Add(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33810));
				comboBox1.Items.Add(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33824));
				System.Collections.Generic.HashSet<string> hashSet = new System.Collections.Generic.HashSet<string>();
				int row = 0;
				int lastRow = dataGridView1.RowCount - 1;
				while (row < lastRow)
				{
					if (dataGridView1[SelectedCol, row].Visible && (dataGridView1[SelectedCol, row].Value?.ToString() ?? "") != "")
					{
						hashSet.Add(dataGridView1[SelectedCol, row].Value?.ToString() ?? "");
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

		/// <summary>
		/// Hides rows that do not match the chosen filter entry, then shows the clear-filter
		/// checkbox and closes the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FilterComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			string text = comboBox1.SelectedItem?.ToString() ?? "";
			if (text == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33838))
			{
				text = InputBox.ShowInputBox(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33852), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33866), "");
				// Cancelling or entering nothing returns before the checkbox appears.
				if (text == "")
				{
					return;
				}
				text = Common.ReplaceSign(text, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33908), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33930));
				if (text.Contains(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33936)))
				{
					// With the marker present, the first three characters are dropped and each
					// remaining comma-separated value hides rows whose cell equals it exactly.
					text = text.Substring(3);
					string[] array = text.Split(new char[1]
					{
						','
					});
					for (int i = 0; i < array.Length; i++)
					{
						if (array[i] != "")
						{
							for (int row = 0; row < dataGridView1.RowCount - 1; row++)
							{
								if ((dataGridView1[SelectedCol, row].Value?.ToString() ?? "") == array[i])
								{
									try
									{
										dataGridView1.Rows[row].Visible = false;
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
					for (int row = 0; row < dataGridView1.RowCount - 1; row++)
					{
						string text2 = dataGridView1[SelectedCol, row].Value?.ToString() ?? "";
						bool flag = false;
						for (int i = 0; i < array2.Length; i++)
						{
							// Otherwise a row stays only if its cell contains at least one term.
							// Example: "steel,pipe" keeps "steel plate" and hides "bolt"; an empty
							// term, as from a trailing comma, keeps every row.
							if (text2.Contains(array2[i]) || array2[i] == "")
							{
								flag = true;
							}
						}
						try
						{
							if (!flag)
							{
								// Setting Visible can throw for some rows; the catch leaves those
								// rows shown and continues.
								dataGridView1.Rows[row].Visible = false;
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
				while (row < dataGridView1.RowCount - 1)
				{
					string text2 = dataGridView1[SelectedCol, row].Value?.ToString() ?? "";
					// Two fixed entries keep only empty cells or only non-empty cells; any other
					// value keeps only cells equal to it.
					if (text == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33946) && text2 != "" || (text == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33958) && text2 == "") || (text != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33972) && text != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(33984) && text2 != text))
					{
						try
						{
							dataGridView1.Rows[row].Visible = false;
						}
						catch
						{
						}
					}
					row++;
				}
			}
			// The checkbox is placed near the bottom-right corner of the filtered header cell.
			checkBox1.Location = new System.Drawing.Point(dLeft + range.Width - 15, dTop + dHeight - 14);
			checkBox1.Checked = true;
			checkBox1.Show();
			comboBox1.Hide();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FilterCheckBox_Click(object sender, EventArgs e)
		{
			// Unlike the filters, this loop includes the final row; every row it reshows has the
			// unhide kind written to its property string.
			int row = 0;
			int lastRow = dataGridView1.RowCount - 1;
			while (row <= lastRow)
			{
				if (!dataGridView1.Rows[row].Visible)
				{
					dataGridView1.Rows[row].Visible = true;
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
			symbolMenu.Close();
			// lastColumnIndex of −1 means the menu was opened on a row header; any other value
			// means a cell.
			if (lastColumnIndex == -1)
			{
				HandleRowMenu(e.ClickedItem.Text);
				return;
			}
			if (lastColumnIndex > -1)
			{
				HandleCellMenu(e.ClickedItem.Text);
			}
		}

		/// <summary>
		/// Dispatches a cell menu command by item text. The copy command stores cells in
		/// sharedTable for the later paste, edits end with SaveTemp, deleting a column needs a Yes
		/// answer, and one command text is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleCellMenu(string command)
		{
			if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34010))
			{
				sharedTable = dgvCopySelectedCell(dataGridView1, 0);
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34018))
			{
				SumCell(dataGridView1);
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34030))
			{
				SumColumn(dataGridView1);
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34042) && sharedTable.Rows.Count >= 0)
			{
				dgvPasteCell(dataGridView1, 1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34050))
			{
				dgvDeleteSelectedCell(dataGridView1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34066))
			{
				if (MessageBox.Show(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34082), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34112), System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
				{
					dgvDeleteSelectedColumn(dataGridView1);
					SaveTemp();
				}
			}
			else if (command != D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34124))
			{
				if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34136))
				{
					dgvIncreaseFilling(dataGridView1);
					SaveTemp();
				}
				else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34148))
				{
					PasteClipboardTable();
				}
			}
		}

		/// <summary>
		/// Dispatches a row menu command by item text. isLoaded stays false until the end so the
		/// resize and row-change handlers ignore these edits; an exception partway through leaves
		/// it false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleRowMenu(string command)
		{
			isLoaded = false;
			if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34162))
			{
				if (sharedList.Count > 0)
				{
					sharedList.Clear();
				}
				// Copy replaces sharedList with the newly copied rows; cut also deletes them.
				sharedList = dgvCopySelectedRows(dataGridView1);
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34170))
			{
				sharedList = dgvCopySelectedRows(dataGridView1);
				dgvDeleteSelectedRows(dataGridView1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34178) && sharedList.Count > 0)
			{
				dgvPaste(dataGridView1);
				// Pasted rows start at lastRowIndex, so their stored heights and colours are
				// reapplied across sharedList.Count rows. Example: lastRowIndex 5 with 3 copied
				// rows reapplies rows 5 to 7.
				ApplyRowProps(lastRowIndex, lastRowIndex + sharedList.Count - 1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34186) && sharedList.Count > 0)
			{
				dgvInsertCopy(dataGridView1, 18);
				ApplyRowProps(lastRowIndex, lastRowIndex + sharedList.Count - 1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34200))
			{
				dgvInsertSelectedRows(dataGridView1);
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34208))
			{
				foreach (DataGridViewRow item in dataGridView1.SelectedRows)
				{
					// Rows are deselected after colouring so the selection highlight does not hide
					// the new colour.
					dataGridView1.Rows[item.Index].DefaultCellStyle.BackColor = ColorTranslator.FromHtml(MuBan.Current.Colors);
					dataGridView1.Rows[item.Index].Selected = false;
					UpdateRowProp(item.Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34220));
				}
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34228))
			{
				foreach (DataGridViewRow item2 in dataGridView1.SelectedRows)
				{
					// Only rows that are not already white are reset and recorded.
					if (dataGridView1.Rows[item2.Index].DefaultCellStyle.BackColor != Color.White)
					{
						dataGridView1.Rows[item2.Index].DefaultCellStyle.BackColor = Color.White;
						UpdateRowProp(item2.Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34240));
					}
					dataGridView1.Rows[item2.Index].Selected = false;
				}
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34248))
			{
				string inputStr = InputBox.ShowInputBox(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34260), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34272), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34310));
				// The input is matched against a pattern before int.Parse, and a warning is shown
				// when it does not match.
				if (!Regex.IsMatch(inputStr, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34318)))
				{
					MessageBox.Show(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34358));
				}
				else
				{
					int val = int.Parse(inputStr);
					foreach (DataGridViewRow item3 in dataGridView1.SelectedRows)
					{
						// The typed height is scaled for display and then stored unscaled.
						// Example: 30 with jsbsf 1.5 sets 45 pixels, and UpdateRowProp stores 30
						// again.
						dataGridView1.Rows[item3.Index].Height = Common.ceiling((double)(val * jsbsf));
						UpdateRowProp(item3.Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34404));
					}
					SaveTemp();
				}
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34412))
			{
				// Inserts an empty read-only row at lastRowIndex and records it as a merged row.
				dataGridView1.Rows.Insert(lastRowIndex, new object[0]);
				dataGridView1.Rows[lastRowIndex].ReadOnly = true;
				UpdateRowProp(lastRowIndex, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34426));
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34440))
			{
				new RowSetupForm(dataGridView1).ShowDialog();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34454))
			{
				int i = 0;
				while (i < dataGridView1.SelectedRows.Count)
				{
					// Each selected row is hidden and its hidden flag stored; the checkbox at the
					// grid's top-left then serves to unhide them.
					dataGridView1.SelectedRows[i].Visible = false;
					UpdateRowProp(dataGridView1.SelectedRows[i].Index, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34462));
					i++;
				}
				checkBox1.Location = new System.Drawing.Point(15, 15);
				checkBox1.Checked = true;
				checkBox1.Show();
				SaveTemp();
			}
			else if (command == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(34470))
			{
				foreach (DataGridViewRow item4 in dataGridView1.SelectedRows)
				{
					// Deletes selected rows, except the grid's final row and rows that are not
					// visible.
					if (item4.Index != dataGridView1.RowCount - 1 && item4.Visible)
					{
						dataGridView1.Rows.Remove(item4);
					}
				}
				SaveTemp();
			}
			isLoaded = true;
		}
	}
}
