/*
 * Stores template table settings and row display settings, and supplies static text, number, image
 * and arithmetic helpers. MB_Table writes its six fields as child elements of a <data> root and
 * reads them back from a <data> or <data2> root. RowProp packs eight row settings into one
 * comma-separated string and parses that string back. Common holds no state. Its Eval reduces a
 * formula string in a fixed order: sqrt calls first, then innermost parentheses, then a#b pairs,
 * then multiplication and division from left to right.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw;
using CADDraw.MoBan;

namespace CADDraw.MoBan
{
	public partial class CaiLiaoBiaoForm : Form
	{
		public class MB_Table
		{
			public string Biao;

			public string Bianhao;

			public string Xiangtong;

			public int Shouhang;

			public string Rq;

			public string BH;

			public MB_Table()
			{
				Biao = "";
				Bianhao = "";
				// This default is not empty, and the reader skips empty elements, so an empty
				// Xiangtong element in a file leaves this value in place.
				Xiangtong = "XIANGTONG_DEFAULT";
				Rq = "";
				BH = "";
			}

			/// <summary>
			/// Overwrites any file at path with one element per line. Field values go into the text
			/// as they stand. Any failure shows the exception message and returns false.
			/// </summary>
			public static bool XmlSerializeTable(string path, MB_Table table)
			{
				try
				{
					List<string> list = new List<string>();
					list.Add("<data>");
					list.Add("<Biao>" + table.Biao + "</Biao>");
					list.Add("<Bianhao>" + table.Bianhao + "</Bianhao>");
					list.Add("<Xiangtong>" + table.Xiangtong + "</Xiangtong>");
					list.Add("<Shouhang>" + table.Shouhang.ToString() + "</Shouhang>");
					list.Add("<Rq>" + table.Rq + "</Rq>");
					list.Add("<BH>" + table.BH + "</BH>");
					list.Add("</data>");
					StreamWriter streamWriter = new StreamWriter(path, append: false, Encoding.UTF8);
					foreach (string item in list)
					{
						streamWriter.WriteLine(item);
					}
					streamWriter.Close();
				}
				catch (System.Exception ex)
				{
					MessageBox.Show(ex.Message);
					return false;
				}
				return true;
			}

			/// <summary>
			/// Exceptions from Load and from int.Parse on Shouhang are not caught here; they reach
			/// the caller.
			/// </summary>
			public static MB_Table XmlDeserializeTable(string path)
			{
				MB_Table mB_Table = new MB_Table();
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(path);
				// The XmlNodeList indexer returns null when there is no node at that index, which
				// is what lets the code fall back to a "data2" root.
				XmlElement xmlElement = (XmlElement)xmlDocument.SelectNodes("data")[0];
				if (xmlElement == null)
				{
					xmlElement = (XmlElement)xmlDocument.SelectNodes("data2")[0];
				}
				if (xmlElement != null)
				{
					foreach (XmlNode item in xmlElement)
					{
						// Empty elements are skipped, so the constructor defaults survive. Element
						// names that match no field are ignored.
						if (item.InnerText == "")
						{
							continue;
						}
						if (item.Name == "Biao")
						{
							mB_Table.Biao = item.InnerText;
							continue;
						}
						if (item.Name == "Bianhao")
						{
							mB_Table.Bianhao = item.InnerText;
							continue;
						}
						if (item.Name == "Xiangtong")
						{
							mB_Table.Xiangtong = item.InnerText;
							continue;
						}
						if (item.Name == "Shouhang")
						{
							mB_Table.Shouhang = int.Parse(item.InnerText);
							continue;
						}
						if (item.Name == "Rq")
						{
							mB_Table.Rq = item.InnerText;
							continue;
						}
						if (item.Name == "BH")
						{
							mB_Table.BH = item.InnerText;
							continue;
						}
					}
				}
				return mB_Table;
			}
		}

		public class RowProp
		{
			public string Colors;

			public int RowH;

			public bool Merge;

			public int FontSize;

			public string ImageAlign;

			public string FontAlign;

			public int Classify;

			public bool Hide;

			public RowProp()
			{
				Colors = "";
				FontSize = 14;
				ImageAlign = "Center";
				FontAlign = "Center";
			}

			public RowProp(string str)
			{
				Colors = "";
				FontSize = 14;
				ImageAlign = "Center";
				FontAlign = "Center";
				// A string shorter than 10 characters, or one with fewer than 8 comma-separated
				// parts, leaves every default unchanged.
				if (str.Length >= 10)
				{
					try
					{
						string[] array = str.Split(',');
						if (array.Length > 7)
						{
							if (array[0].Length > 0)
							{
								Classify = int.Parse(array[0]);
							}
							if (array[1].Length > 0)
							{
								Colors = array[1];
							}
							// RowH, Merge and Hide are read only when their text is longer than
							// one character, so a one-digit height such as "5" is skipped and RowH
							// stays 0.
							if (array[2].Length > 1)
							{
								RowH = int.Parse(array[2]);
							}
							if (array[3].Length > 1)
							{
								Merge = bool.Parse(array[3]);
							}
							if (array[4].Length > 0)
							{
								FontSize = int.Parse(array[4]);
							}
							if (array[5].Length > 0)
							{
								ImageAlign = array[5];
							}
							if (array[6].Length > 0)
							{
								FontAlign = array[6];
							}
							if (array[7].Length > 1)
							{
								Hide = bool.Parse(array[7]);
							}
						}
					}
					catch (System.Exception ex)
					{
						// Fields assigned before the failing parse keep their new values; fields
						// after it keep their defaults.
						MessageBox.Show(ex.Message);
					}
				}
			}

			public string Write_RowProp()
			{
				// The field order matches what the string constructor reads. A default object
				// gives "0,,0,False,14,Center,Center,False", which is 33 characters in 8 parts, so
				// it parses back to the same values.
				return $"{Classify},{Colors},{RowH},{Merge},{FontSize},{ImageAlign},{FontAlign},{Hide}";
			}
		}
	}

	public class Common
	{
		/// <summary>
		/// Takes the first signed decimal substring and truncates it toward zero, for example
		/// "ab-12.7cm" becomes -12.7, then -12. Null, empty or digit-free text gives 0.
		/// </summary>
		public static int TextToInt(string str)
		{
			int result = 0;
			if (str != null && str != "" && Regex.IsMatch(str, "-?\\d+\\.?\\d*"))
			{
				result = (int)double.Parse(Regex.Match(str, "-?\\d+\\.?\\d*").Value);
			}
			return result;
		}

		public static float TextToNum(string str)
		{
			float result = 0f;
			if (str != null && str != "" && Regex.IsMatch(str, "-?\\d+\\.?\\d*"))
			{
				result = float.Parse(Regex.Match(str, "-?\\d+\\.?\\d*").Value);
			}
			return result;
		}

		public static float TextToNum(string str, int len)
		{
			float result = 0f;
			if (str != null && str != "" && Regex.IsMatch(str, "-?\\d+\\.?\\d*"))
			{
				// Rounds to len decimal places, for example "x3.14159" with len 2 gives 3.14.
				result = (float)Math.Round(double.Parse(Regex.Match(str, "-?\\d+\\.?\\d*").Value), len);
			}
			return result;
		}

		public static int ceiling(double num)
		{
			// Adds 0.001 before rounding to the nearest integer, so 2.5 gives 3 (plain Math.Round
			// gives 2), while 2.4 still gives 2.
			return (int)Math.Round(num + 0.001);
		}

		public static int ceiling(double num, int intr)
		{
			// Rounds to the nearest multiple of intr, for example num 123 with intr 50 gives 2.46
			// + 0.01 = 2.47, which rounds to 2, so the result is 100.
			return (int)(Math.Round(num / intr + 0.01) * intr);
		}

		/// <summary>
		/// sign1 is a '|'-separated list of substrings, each replaced by sign2, with empty entries
		/// skipped. For example "a,b;c" with ",|;" and " " gives "a b c".
		/// </summary>
		public static string ReplaceSign(string str, string sign1, string sign2)
		{
			if (!string.IsNullOrEmpty(str))
			{
				string[] array = sign1.Split('|');
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i] != "")
					{
						str = str.Replace(array[i], sign2);
					}
				}
			}
			return str;
		}

		public static string TextSplit(string str, string sign, int sequence)
		{
			// sign must be exactly one character or char.Parse throws. Only sequence 0 or 1
			// returns a part; other values, or 1 with no separator present, return "".
			string result = "";
			if (!string.IsNullOrEmpty(str))
			{
				string[] array = str.Split(new char[1]
				{
					char.Parse(sign)
				});
				if (sequence == 0)
				{
					result = array[0];
				}
				else if (sequence == 1 && array.Length > 1)
				{
					result = array[1];
				}
			}
			return result;
		}

		public static Bitmap Base64ToBitmap(string base64string)
		{
			// The stream is left open because a GDI+ bitmap reads from its source stream for as
			// long as the bitmap lives.
			MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64string));
			return new Bitmap(stream);
		}

		/// <summary>
		/// Encodes as PNG. Any failure returns "".
		/// </summary>
		public static string BitmapToBase64(Bitmap bitmap)
		{
			try
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					bitmap.Save(memoryStream, ImageFormat.Png);
					memoryStream.Seek(0L, SeekOrigin.Begin);
					return Convert.ToBase64String(memoryStream.ToArray());
				}
			}
			catch (System.Exception)
			{
			}
			return "";
		}

		/// <summary>
		/// mybm must be at least width by height, or GetPixel throws. Pure black pixels (R+G+B ==
		/// 0) become white and every other colour becomes black; alpha is ignored.
		/// </summary>
		public static Bitmap RePic(Bitmap mybm, int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					Color pixel = mybm.GetPixel(i, j);
					int num = 0;
					int num2 = 0;
					int num3 = 0;
					if ((int)pixel.R + (int)pixel.G + (int)pixel.B == 0)
					{
						num = 255;
						num2 = 255;
						num3 = 255;
					}
					else
					{
						num = 0;
						num2 = 0;
						num3 = 0;
					}
					bitmap.SetPixel(i, j, Color.FromArgb(num, num2, num3));
				}
			}
			return bitmap;
		}

		/// <summary>
		/// Fits the source inside the target while keeping its aspect ratio, never enlarges it, and
		/// centres it on white. For example, 400x200 into 200x200 is drawn 200x100 at (0,50).
		/// </summary>
		public static Bitmap ZoomPicture(Bitmap SourceImage, int TargetWidth, int TargetHeight)
		{
			int num;
			int num2;
			try
			{
				Bitmap bitmap = new Bitmap(TargetWidth, TargetHeight);
				Graphics graphics = Graphics.FromImage(bitmap);
				graphics.Clear(Color.White);
				if (SourceImage.Width > TargetWidth && SourceImage.Height <= TargetHeight)
				{
					num = TargetWidth;
					num2 = num * SourceImage.Height / SourceImage.Width;
				}
				else if (SourceImage.Width <= TargetWidth && SourceImage.Height > TargetHeight)
				{
					num2 = TargetHeight;
					num = num2 * SourceImage.Width / SourceImage.Height;
				}
				else if (SourceImage.Width <= TargetWidth && SourceImage.Height <= TargetHeight)
				{
					num = SourceImage.Width;
					num2 = SourceImage.Height;
				}
				else
				{
					// Both sides too large: for 400x600 into 200x200, width-first scaling gives
					// height 300, which is too tall, so the code rescales by height to 133x200.
					num = TargetWidth;
					num2 = num * SourceImage.Height / SourceImage.Width;
					if (num2 > TargetHeight)
					{
						num2 = TargetHeight;
						num = num2 * SourceImage.Width / SourceImage.Height;
					}
				}
				graphics.DrawImage(SourceImage, (TargetWidth - num) / 2, (TargetHeight - num2) / 2, num, num2);
				// The caller's source bitmap is disposed on success. Any exception returns null
				// instead.
				SourceImage.Dispose();
				return bitmap;
			}
			catch
			{
			}
			return null;
		}

		private static void ComputeOperator(ref string expression, string op)
		{
			string pattern = "(-?\\d+\\.?\\d*)([\\" + op + "])(\\-?\\d+\\.?\\d*)";
			if (op == "/")
			{
				pattern = "(-?\\d+\\.?\\d*)(\\" + op + ")(-?\\d+\\.?\\d*)";
			}
			while (Regex.IsMatch(expression, pattern))
			{
				Match match = Regex.Match(expression, pattern);
				string value = match.Value;
				string value2 = match.Groups[1].Value;
				float num = TextToNum(value2);
				string value3 = match.Groups[2].Value;
				string value4 = match.Groups[3].Value;
				float num2 = TextToNum(value4);
				double num3 = 0.0;
				if (value3 == "+")
				{
					num3 = (num + num2);
				}
				if (value3 == "-")
				{
					num3 = (num - num2);
				}
				if (value3 == "*")
				{
					num3 = (num * num2);
				}
				if (value3 == "/")
				{
					num3 = (num / num2);
				}
				// Each step is rounded to 4 decimal places before being written back into the
				// text.
				num3 = Math.Round(num3, 4);
				Regex regex = new Regex(value2 + "\\" + value3 + value4);
				// Only the first match is replaced on each pass, so the leftmost pair is reduced
				// before the others.
				expression = regex.Replace(expression, num3.ToString(), 1);
			}
		}

		/// <summary>
		/// Splits "a#b" pairs into two copies of the expression, one keeping every left value and
		/// one keeping every right value, then multiplies and adds each copy. For example "2#3*4#5"
		/// gives "2*4" and "3*5", so the result is "8#15".
		/// </summary>
		private static void ComputeHashPair(ref string expression)
		{
			if (expression.Contains("#"))
			{
				string text = expression;
				string text2 = expression;
				string text3 = "([\\d\\.\\-]+)";
				string pattern = text3 + "\\#" + text3;
				while (Regex.IsMatch(text, pattern))
				{
					Match match = Regex.Match(text, pattern);
					string value = match.Value;
					string value2 = match.Groups[1].Value;
					text = text.Replace(value, value2);
				}
				while (Regex.IsMatch(text2, pattern))
				{
					Match match2 = Regex.Match(text2, pattern);
					string value3 = match2.Value;
					string value4 = match2.Groups[2].Value;
					text2 = text2.Replace(value3, value4);
				}
				ComputeOperator(ref text, "*");
				ComputeOperator(ref text, "+");
				ComputeOperator(ref text2, "*");
				ComputeOperator(ref text2, "+");
				expression = text + "#" + text2;
			}
		}

		private static void ComputeSqrt(ref string expression)
		{
			string pattern = "sqrt\\([^\\)]+\\)";
			while (Regex.IsMatch(expression, pattern))
			{
				string value = Regex.Match(expression, pattern).Value;
				// The substring keeps the opening parenthesis, for example "(9" from "sqrt(9)".
				// TextToNum skips that parenthesis when it pulls out the first number, so the
				// result is "3.0000".
				string text = value.Substring(4, value.Length - 5);
				ComputeBrackets(ref text);
				ComputeOperator(ref text, "*/");
				double num = Math.Sqrt(TextToNum(text));
				string newValue = num.ToString("0.0000");
				expression = expression.Replace(value, newValue);
			}
		}

		private static void ComputeBrackets(ref string expression)
		{
			// Matches only parentheses with no parentheses inside, so nesting is resolved from the
			// inside out: "((2*3)*4)" becomes "(6*4)", then "24".
			string pattern = "\\(([^\\(\\)]+)\\)";
			while (Regex.IsMatch(expression, pattern))
			{
				Match match = Regex.Match(expression, pattern);
				string value = match.Value;
				string text = match.Groups[1].Value;
				ComputeHashPair(ref text);
				ComputeOperator(ref text, "*/");
				expression = expression.Replace(value, text);
			}
		}

		/// <summary>
		/// Outside a#b pairs, only multiplication and division are reduced. With L of -1 the
		/// reduced string is returned as is; otherwise it must parse as a number, which is then
		/// rounded to L places.
		/// </summary>
		public static string Eval(string txt, int L = -1)
		{
			string text = txt.Replace("[]", "");
			text = text.Replace("×", "*");
			text = text.Replace("÷", "/");
			text = text.Replace("（", "(");
			text = text.Replace("）", ")");
			// sqrt runs first so that ComputeBrackets does not take its parentheses.
			ComputeSqrt(ref text);
			ComputeBrackets(ref text);
			ComputeHashPair(ref text);
			ComputeOperator(ref text, "*/");
			if (L > -1)
			{
				string text2 = Math.Round(double.Parse(text), L).ToString();
				if (text2 == null)
				{
					text2 = "";
				}
				text = text2;
			}
			return text;
		}

		public static string Eval_mb(string txt, int L = 0)
		{
			// Removes "@t@k[Dn-Dm]" tokens twice, which also removes a token left behind when an
			// inner token is removed. L defaults to 0, so "@t@k[D1-D3]2×3" gives "6".
			return Eval(Regex.Replace(Regex.Replace(txt, "@t@k\\[D(-?\\d+)-D(-?\\d+)\\]", ""), "@t@k\\[D(-?\\d+)-D(-?\\d+)\\]", ""), L);
		}
	}
}
