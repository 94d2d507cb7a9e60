/*
 * Static helpers that turn drawing text and settings into rebar numbers and shapes. Formula
 * strings (anchorage lengths with Z, start distances with x) are substituted and passed to
 * CalcByJs, which reduces them to a number through repeated sizeyunsuan passes. GetQuantity
 * combines such a start distance with a spacing to count bars. The selection helpers lock the
 * document and read or recolour TEXT entities inside WorkingTransaction. Shared state comes from
 * EMenu.Current (font files, angle deductions WQTZZs, Gssr, CADversion) and
 * EBan.Current.BanTableData.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Attributes;
using CADDraw.Control;
using CADDraw.Shape;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
namespace CADDraw.Tool
{
	public static partial class Tools
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Polyline GetRecPolyline()
		{
			Point2d PP1 = default(Point2d);
			Point2d PP2 = default(Point2d);
			// Returns null when GetMouse2Point reports failure. Otherwise the two picked points
			// are opposite corners, and the vertices are added so the outline is walked in order:
			// PP1, (PP1.X, PP2.Y), PP2, (PP2.X, PP1.Y).
			if (!GetMouse2Point(ref PP1, ref PP2, "窗口矩形边框[Line]:"))
			{
				return null;
			}
			Polyline polyline = new Polyline();
			polyline.AddVertexAt(0, new Point2d(PP1.X, PP1.Y), 0.0, 0.0, 0.0);
			polyline.AddVertexAt(1, new Point2d(PP1.X, PP2.Y), 0.0, 0.0, 0.0);
			polyline.AddVertexAt(2, new Point2d(PP2.X, PP2.Y), 0.0, 0.0, 0.0);
			polyline.AddVertexAt(3, new Point2d(PP2.X, PP1.Y), 0.0, 0.0, 0.0);
			polyline.Closed = true;
			return polyline;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Polyline GetPolyline(Polyline polyline1, double kb)
		{
			Polyline polyline5 = new Polyline();
			if (kb == 0.0)
			{
				polyline5 = (Polyline)polyline1.Clone();
			}
			else
			{
				// Offsets by kb and then by -kb, and keeps whichever offset's length passes the
				// test below. For kb > 0 that is the larger outline; for kb < 0 it is the smaller
				// one. Example: a closed 1000x500 rectangle has length 3000. With kb = 100, the
				// outer offset (3800) beats 3000 + 200, but the inner one (2200) does not. If no
				// curve passes, an empty Polyline is returned.
				for (int i = 0; i < 2; i++)
				{
					double length = kb - kb * 2.0 * (double)i;
					foreach (DBObject item in polyline1.GetOffsetCurves(length))
					{
						if (!(item is Polyline polyline2))
						{
							continue;
						}
						if (kb > 0.0)
						{
							if (polyline2.Length > polyline1.Length + kb * 2.0)
							{
								polyline5 = polyline2;
								break;
							}
						}
						else if (kb < 0.0 && polyline2.Length + kb * 2.0 < polyline1.Length)
						{
							polyline5 = polyline2;
							break;
						}
					}
				}
			}
			return polyline5;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int CorrectionID(int id, int size)
		{
			// Wraps an index by at most one period, so results are in range only for id from -size
			// to 2*size-1. With size 4: id -1 gives 3 and id 5 gives 1.
			if (id < 0)
			{
				id = size + id;
			}
			else if (id >= size)
			{
				id -= size;
			}
			return id;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ceiling(this double num, int intr = 0)
		{
			// Adds intr/6 (integer division), then rounds to a multiple of intr using Math.Round's
			// default to-even rule. Example: num 1234, intr 50 gives (1234+8)/50 = 24.84, then 25,
			// then 1250.
			if (intr > 0)
			{
				return (int)(Math.Round((num + (double)(intr / 6)) / (double)intr) * (double)intr);
			}
			// Without a step, rounds half away from zero: 2.5 gives 3, and -2.5 gives -3.
			return (int)(num + ((num < 0.0) ? (-0.501) : 0.501));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] SplitBianHao(string bh)
		{
			// The groups are: optional Z or ZA prefix, digits, a separator (letter, letter-letter,
			// one of # . , or /letter), then the rest. Example: "ZA12#abc" gives
			// {"ZA","12","#","abc"}.
			string pattern = "(ZA?)?(\\d*)([A-Z](-[A-Z])?|[#.,]|/[A-Z](?:/[A-Z])?)(.*)";
			Match match = Regex.Match(bh, pattern);
			// If the text has no separator but has a '+', it is split there instead. "3+5" gives
			// {"3","","+","5"}, and anything after a second '+' is dropped.
			if (string.IsNullOrEmpty(match.Groups[3].Value) && bh.Length > 1 && bh.Contains("+"))
			{
				string[] array = bh.Split('+');
				return new string[4] { array[0], "", "+", array[1] };
			}
			return new string[4]
			{
				match.Groups[1].Value,
				match.Groups[2].Value,
				match.Groups[3].Value,
				match.Groups[5].Value
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextStyle[] ZiGao(this string ZG)
		{
			// Text not starting with a digit falls back to a single height of 12.
			if (!Regex.IsMatch(ZG, "^[0-9]"))
			{
				ZG = "12";
			}
			TextStyle[] array = new TextStyle[4];
			// The fourth height is always 120. A given value replaces the default 1 only when it
			// is above 1.
			double[] array2 = new double[4] { 1, 1, 1, 120 };
			string[] array3 = ZG.Split(',');
			if (double.Parse(array3[0]) > 1)
			{
				array2[0] = double.Parse(array3[0]);
			}
			// With one value, all three heights copy it. With two, the third copies the second.
			// Example: "3.5,2.5" gives 3.5, 2.5, 2.5, 120.
			if (array3.Length != 1)
			{
				if (double.Parse(array3[1]) > 1)
				{
					array2[1] = double.Parse(array3[1]);
				}
				if (array3.Length != 2)
				{
					if (double.Parse(array3[2]) > 1)
					{
						array2[2] = double.Parse(array3[2]);
					}
				}
				else
				{
					array2[2] = array2[1];
				}
			}
			else
			{
				array2[2] = (array2[1] = array2[0]);
			}
			for (int i = 0; i < 4; i++)
			{
				// Each style takes its font and big-font files from EMenu.Current.ZG, adds ".shx"
				// and uses a width factor of 0.7.
				array[i] = new TextStyle
				{
					FileName = EMenu.Current.ZG.FileName + ".shx",
					BigFontFileName = EMenu.Current.ZG.BigFontFileName + ".shx",
					XScale = 0.7,
					TextSize = array2[i]
				};
			}
			return array;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ReplaceSteelType(string text)
		{
			string[] array = new string[9] { "扁钢", "等边角钢", "不等边角钢", "圆钢", "角钢", "槽钢", "工字钢", "钢管", "方钢" };
			// Only the first name found, in this list order, is replaced. The name at index i
			// becomes the letter 'A'+i, so 扁钢 becomes A and 方钢 becomes I.
			for (int i = 0; i < array.Length; i++)
			{
				if (!text.Contains(array[i]))
				{
					continue;
				}
				if (Regex.IsMatch(text, array[i] + ".+" + array[i]))
				{
					text = text.Replace("等边角钢" + array[i], "等边角钢");
				}
				text = text.Replace(array[i], ((char)(i + 65)).ToString());
				break;
			}
			return text;
		}

		// A rebar text as AutoCAD keeps it, in the plug-in's notation: the structural fonts' grade codes
		// %%130..%%133 become the grade letters A..D.
		public static string CadToText(string text)
		{
			// Example: "%%13212@200" becomes "C12@200".
			return Regex.Replace(text, "%%13([0-3])", m => ((char)('A' + m.Groups[1].Value[0] - '0')).ToString());
		}

		// A rebar spec with what the drawing's text put around it taken out (% codes, spaces).
		public static string Corrigendum(string text)
		{
			return Regex.Replace(text, "[%\\s]", "");
		}

		// A member number as a drawing text gives it, without underline/overline codes and spaces.
		public static string ChuLIne(string text)
		{
			return Regex.Replace(text, "%%[uUoO]|\\s", "");
		}

		// A truss (桁) spec: the slab table's entry for it where the table has one.
		public static string FindByZhiliang(string text)
		{
			// If the table has no entry, the text is returned unchanged.
			return EBan.Current.BanTableData.TryGetValue(text, out string spec) ? spec : text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float GetKoujian(float angle)
		{
			// Maps a bend angle to a deduction from EMenu.Current.WQTZZs, which must hold at least
			// 7 entries. Bands are [25,40) for 0, [40,55) for 1, [55,80) for 2, [80,100) for 3,
			// [100,120) for 4, [120,140) for 5, and 140 or more for 6. Angles below 25 deduct
			// nothing; 90 uses entry 3.
			if (angle < 25f)
			{
				return 0f;
			}
			if (angle < 40f)
			{
				return EMenu.Current.WQTZZs[0];
			}
			if (angle < 55f)
			{
				return EMenu.Current.WQTZZs[1];
			}
			if (angle < 80f)
			{
				return EMenu.Current.WQTZZs[2];
			}
			if (angle < 100f)
			{
				return EMenu.Current.WQTZZs[3];
			}
			if (angle < 120f)
			{
				return EMenu.Current.WQTZZs[4];
			}
			if (angle < 140f)
			{
				return EMenu.Current.WQTZZs[5];
			}
			return EMenu.Current.WQTZZs[6];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float CalcByJs(string expression)
		{
			if (expression.Trim().Length == 0)
			{
				return 0f;
			}
			// A plain number skips evaluation.
			if (Regex.IsMatch(expression, "^(\\d+|\\d+\\.\\d+)$"))
			{
				return float.Parse(expression);
			}
			// Operators are reduced in three passes: all *, then all /, then + and - together.
			// Each partial result is rounded, so "2+3*4" becomes "2+12" and then 14, and "7/2"
			// becomes 4. Whatever is left must parse as a number.
			expression = sizeyunsuan(expression, "\\*");
			expression = sizeyunsuan(expression, "/");
			expression = sizeyunsuan(expression, "[\\+\\-]");
			return float.Parse(expression);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string sizeyunsuan(string txt, string ope)
		{
			string text = "(\\d+(?:\\.\\d+)?)";
			string pattern = text + "(" + ope + ")" + text;
			// Takes the leftmost a-op-b match and computes it. It rounds the result with
			// Math.Round (to even, so 2.5 gives 2), then rewrites the first occurrence of that
			// literal text. This repeats until no pair with this operator is left.
			while (Regex.IsMatch(txt, pattern))
			{
				Match match = Regex.Match(txt, pattern);
				string value = match.Groups[1].Value;
				double num = double.Parse(value);
				string value2 = match.Groups[2].Value;
				string value3 = match.Groups[3].Value;
				double num2 = double.Parse(value3);
				double num3 = 0.0;
				if (value2 == "+")
				{
					num3 = num + num2;
				}
				if (value2 == "-")
				{
					num3 = num - num2;
				}
				if (value2 == "*")
				{
					num3 = num * num2;
				}
				if (value2 == "/")
				{
					num3 = num / num2;
				}
				num3 = Math.Round(num3);
				txt = new Regex(value + "\\" + value2 + value3).Replace(txt, num3.ToString(), 1);
			}
			return txt;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetLae(this string La, float zj, int Option = 0)
		{
			int result = 0;
			// A bare integer is used as is. A formula in Z has Z replaced by the bar diameter. For
			// diameters above 25 with Option 0, the diameter is first scaled by 1.1. Example:
			// "35*Z" with zj 28 gives 35*30.8, which is 1078. Any other text gives 0.
			if (Regex.IsMatch(La, "^\\d+$"))
			{
				result = int.Parse(La);
			}
			else if (Regex.IsMatch(La, "^[Zz\\d\\+\\-\\*\\/\\.()E]+$"))
			{
				if (zj > 25f && Option == 0)
				{
					zj *= 1.1f;
				}
				result = (int)CalcByJs(La.ToUpper().Replace("Z", zj.ToString()));
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetQuantity(double leng, int JJ, int qb)
		{
			// Counts only when the spacing exceeds 10 and the length exceeds the start distance by
			// more than 50; otherwise 0. Example with Gssr 0: leng 3000, JJ 200, qb 50 gives
			// 2900/200 + 2.001 = 16.501, truncated to 16.
			if (JJ > 10 && leng - (double)qb > 50.0)
			{
				return (int)(((leng - (double)(qb * 2)) / (double)JJ) + 2.001 - EMenu.Current.Gssr);
			}
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetQuantity(double leng, int JJ, string Qbj)
		{
			return GetQuantity(leng, JJ, QiBuJu(Qbj, JJ));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int QiBuJu(string Qbj, int JJ)
		{
			int result = 0;
			// A bare integer is used directly. A formula has each lowercase x replaced by the
			// spacing, so "x/2" with JJ 200 gives 100. Other text gives 0.
			if (Regex.IsMatch(Qbj, "^\\d+$"))
			{
				result = int.Parse(Qbj);
			}
			else if (Regex.IsMatch(Qbj, "^[x\\+\\-\\*\\/\\.\\d()E]+$"))
			{
				result = (int)CalcByJs(Regex.Replace(Qbj, "x", JJ.ToString()));
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int QiBuJu(string Qbj, string Pj)
		{
			// The spacing comes from the jj1 value of a GangJinS built from Pj.
			return QiBuJu(Qbj, new GangJinS(Pj).jj1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Open(string initialDirectory, string filter, string title)
		{
			string result = "";
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.InitialDirectory = initialDirectory;
			openFileDialog.Filter = filter;
			openFileDialog.Title = title;
			// Returns "" when the dialog is cancelled.
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				result = openFileDialog.FileName;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string Saveas(string path, string suffix)
		{
			string result = "";
			// Everything after the last backslash is the file name, and the suffix length is cut
			// from its end for the default name. This assumes the path ends with the suffix.
			string fileName = path.Substring(path.LastIndexOf("\\") + 1);
			string text = fileName.Substring(0, fileName.Length - suffix.Length);
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.InitialDirectory = path.Substring(0, path.LastIndexOf("\\") + 1);
			saveFileDialog.Filter = "保存文件" + suffix + "|*" + suffix;
			saveFileDialog.Title = "保存文件";
			saveFileDialog.FileName = text;
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				result = saveFileDialog.FileName;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<List<EText>> GetPeiJinBiao(string option)
		{
			SelectionFilter filter = new SelectionFilter(new TypedValue[1]
			{
				new TypedValue(0, "TEXT")
			});
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			promptSelectionOptions.MessageForAdding = "请选择需要计算的" + option + "文字:";
			PromptSelectionResult selection = WorkingEditor.GetSelection(promptSelectionOptions, filter);
			// Needs at least two selected texts; otherwise returns null.
			if (selection.Status == PromptStatus.OK && selection.Value.Count > 1)
			{
				DocumentLock documentLock = null;
				try
				{
					documentLock = WorkingDocument.LockDocument();
					List<EText> list = new List<EText>();
					using (Transaction transaction = WorkingTransaction())
					{
						// Every selected text gets the first text's ColorIndex % 4 + 1. This keeps
						// the new colour in 1..4; colour 7, for example, becomes 4.
						int color = -1;
						for (int i = 0; i < selection.Value.Count; i++)
						{
							DBText dBText = transaction.GetObject(selection.Value[i].ObjectId, OpenMode.ForWrite) as DBText;
							list.Add(new EText(dBText));
							if (color == -1)
							{
								color = dBText.ColorIndex % 4 + 1;
							}
							dBText.ColorIndex = color;
						}
						transaction.Commit();
					}
					List<List<EText>> list2 = new List<List<EText>>();
					// For this option, four or fewer texts form one row without sorting.
					if (option == "螺母" && list.Count <= 4)
					{
						list2.Add(list);
						return list2;
					}
					// Texts are sorted top-down and grouped into rows. A new row starts when a
					// text lies more than one text height below the previous text in the row. The
					// height comes from the first selected text. With height 3.5, Y values 100, 99
					// and 95 give two rows.
					List<EText> list3 = (from m in list
					orderby m.Midpoint.Y descending
					select m).ToList();
					double height = list[0].Height;
					List<EText> list4 = new List<EText>();
					for (int j = 0; j < list3.Count; j++)
					{
						if (j > 0 && list3[j].Midpoint.Y < list4[list4.Count - 1].Midpoint.Y - height)
						{
							list2.Add(list4);
							list4 = new List<EText>();
						}
						list4.Add(list3[j]);
					}
					list2.Add(list4);
					return list2;
				}
				catch (Autodesk.AutoCAD.Runtime.Exception ex)
				{
					// AutoCAD errors are shown in a message box and the method then returns null.
					// The lock is released in the finally block.
					MessageBox.Show("获取配筋表出现错误\n" + ex.Message + "\n位置：" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + MethodBase.GetCurrentMethod().Name);
				}
				finally
				{
					documentLock?.Dispose();
				}
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetBianHao()
		{
			SendMessage(WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
			using (WorkingDocument.LockDocument())
			{
			if (EMenu.Current.CADversion < 25)
			{
				BoBao_("请选择多段线，获取编号:");
			}
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			promptSelectionOptions.MessageForAdding = "请选择多段线，获取编号:";
			PromptSelectionResult selection = WorkingEditor.GetSelection(promptSelectionOptions, new SelectionFilter(new TypedValue[1]
			{
				new TypedValue(0, "TEXT")
			}));
			if (selection.Status == PromptStatus.OK)
			{
				using (Transaction transaction = WorkingTransaction())
				{
					SelectionSet value = selection.Value;
					List<string> list = new List<string>();
					for (int i = 0; i < value.Count; i++)
					{
						DBObject @object = transaction.GetObject(value[i].ObjectId, OpenMode.ForRead);
						// Keeps the text before "#", including the optional Z or ZA prefix, and
						// strips zeros at the very start. "012#" gives "12".
						string value2 = Regex.Match((@object as DBText).TextString.Trim(), "(?<ma>(ZA?)?)0*(?<me>\\d*)#").Value;
						value2 = value2.Split(new string[1] { "#" }, StringSplitOptions.None)[0];
						value2 = Regex.Replace(value2, "^0+", "");
						list.Add(value2);
					}
					if (list.Count > 0)
					{
						// Joins the numbers from the first two selected texts in selection order.
						// "3#" and "05#" give "35".
						return list[0] + ((list.Count > 1) ? list[1] : "");
					}
				}
			}
			}
			return "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int PaiShu(string pj)
		{
			int num = 0;
			// Adds the single digit after each "x"; "2x3+x4" gives 7. If the sum is zero, the row
			// count defaults to 2.
			for (Match match = new Regex("x\\d").Match(pj); match.Success; match = match.NextMatch())
			{
				num += int.Parse(match.Value.Substring(1));
			}
			if (num <= 0)
			{
				return 2;
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Solid3d CreateSolid(Point3d[] ptsTop, Point3d[] ptsBottom)
		{
			// Profiles with at most four points become flat closed Polylines. Larger ones become
			// closed 3D polylines. The profiles are lofted with no guide curves and default
			// LoftOptions.
			Entity[] profiles = ((ptsTop.Length <= 4) ? new Entity[2]
			{
				CreateFlatPolyline(ptsTop),
				CreateFlatPolyline(ptsBottom)
			} : new Entity[2]
			{
				CreatePolyline(ptsTop, closed: true),
				CreatePolyline(ptsBottom, closed: true)
			});
			Entity[] guideCurves = new Entity[0];
			Solid3d solid3d = new Solid3d
			{
				RecordHistory = true
			};
			try
			{
				solid3d.CreateLoftedSolid(profiles, guideCurves, null, new LoftOptions());
			}
			catch (System.Exception ex)
			{
				WorkingEditor.WriteMessage(ex.Message);
				return null;
			}
			return solid3d;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Polyline CreateFlatPolyline(Point3d[] points)
		{
			Polyline result = new Polyline();
			for (int i = 0; i < points.Length; i++)
			{
				result.AddVertexAt(i, ToPoint2d(points[i]), 0.0, 0.0, 0.0);
			}
			// The elevation comes from the first point's Z, so the profile lies in one horizontal
			// plane. An empty array throws here.
			result.Elevation = points[0].Z;
			result.Closed = true;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Polyline3d CreatePolyline(Point3d[] ps, bool closed)
		{
			Polyline3d polyline3d = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(ps), closed);
			// Takes layer, colour and other defaults from the current database.
			polyline3d.SetDatabaseDefaults();
			return polyline3d;
		}

	}
}
