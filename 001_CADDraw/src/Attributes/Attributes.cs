/*
 * Type converters for string properties edited in a property grid. Each one cleans up typed text
 * with regex patterns and replacement pairs fetched by key from StringTable. Most offer an
 * editable dropdown that is backed by a list on EQiangMenu.Current, and newly accepted values are
 * inserted at the front of that list. When cleanup leaves too little text, ConvertFrom reads a
 * property by name from the context object through reflection and returns that instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using CADDraw;
using static CADDraw.StringTable;

namespace CADDraw.Attributes
{
	/// <summary>
	/// Turns free text into a fixed shape through LGFormat and falls back to the context's property
	/// when formatting yields nothing.
	/// </summary>
	public class LGconvert : StringConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = LGFormat(value.ToString());
			// LGFormat returns an empty string for any rejected input, so a zero length here means
			// rejection.
			if (text.Length > 0)
			{
				return text;
			}
			// The property is looked up on the runtime type of the context object and its value is
			// cast to string.
			return (string)context.GetType().GetProperty(GetString(99122)).GetValue(context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string LGFormat(string str)
		{
			// Inputs of four characters or fewer, and inputs the validation pattern rejects, give
			// an empty string.
			if (str.Length > 4 && Regex.IsMatch(str, GetString(99152)))
			{
				Match match = Regex.Match(str, GetString(99240));
				// The result starts with two named groups from the match, joined by a fixed
				// separator.
				string text = match.Groups[GetString(99378)].Value + GetString(99384) + match.Groups[GetString(99390)].Value;
				// The suffix depends only on whether the whole input contains any of three
				// markers, not on the matched text.
				if (str.Contains(GetString(99396)) || str.Contains(GetString(99402)) || str.Contains(GetString(99408)))
				{
					text += GetString(99414);
				}
				else
				{
					text += GetString(99420);
				}
				// If the first named group is empty, the result ends with another group's text, so
				// one of two alternative captures fills the tail.
				if (match.Groups[GetString(99426)].Value == string.Empty)
				{
					text += match.Groups[GetString(99432)].Value;
				}
				else
				{
					text += match.Groups[GetString(99438)].Value;
				}
				return text;
			}
			return "";
		}
	}

	/// <summary>
	/// Offers a fixed list of seven suggestions and does not restrict input to them.
	/// </summary>
	public class EQiangMenu_WanGouType : StringConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(new string[]
			{
				GetString(99444),
				GetString(99452),
				GetString(99460),
				GetString(99470),
				GetString(99478),
				GetString(99492),
				GetString(99508)
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Returning false lets the user type values that are not in the list.
			return false;
		}
	}

	public class SJconvert : StringConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(EQiangMenu.Current.SjList.ToArray());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value.ToString();
			// Text of one character or less, and text already in SjList, goes to the base
			// conversion unchanged. Other text is filtered with option 2, which may add it to
			// SjList.
			if (text.Length > 1 && !EQiangMenu.Current.SjList.Contains(text))
			{
				text = XCconvert.SJXCStrFilter(text, 2);
				if (text.Length > 1)
				{
					return text;
				}
				return (string)context.GetType().GetProperty(GetString(99524)).GetValue(context);
			}
			return base.ConvertFrom(context, culture, value);
		}
	}

	public class XCconvert : StringConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(EQiangMenu.Current.XcList.ToArray());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value.ToString();
			// This mirrors SJconvert but uses XcList and option 1.
			if (text.Length > 1 && !EQiangMenu.Current.XcList.Contains(text))
			{
				text = SJXCStrFilter(text, 1);
				if (text.Length > 1)
				{
					return text;
				}
				return (string)context.GetType().GetProperty(GetString(99554)).GetValue(context);
			}
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Normalizes the text and accepts it only if it matches the assembled pattern. The option
		/// picks the list that records a new value: 1 means XcList, 2 means SjList, and any other
		/// value means neither.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string SJXCStrFilter(string str, int option)
		{
			// Input of two characters or fewer returns an empty string without any other work.
			if (str.Length > 2)
			{
				str = str.Trim().Replace(GetString(99584), GetString(99590)).Replace(GetString(99596), GetString(99604)).Replace(GetString(99610), GetString(99616));
				// The replacement runs only when the first occurrence of the marker sits at the
				// last character.
				if (str.IndexOf(GetString(99622)) == str.Length - 1)
				{
					str = str.Replace(GetString(99628), GetString(99634));
				}
				string[] oldValues = new string[]
				{
					GetString(99640),
					GetString(99648),
					GetString(99656),
					GetString(99662),
					GetString(99670),
					GetString(99676),
					GetString(99684),
					GetString(99692),
					GetString(99702),
					GetString(99712),
					GetString(99720),
					GetString(99728),
					GetString(99734)
				};
				string[] newValues = new string[]
				{
					GetString(99742),
					GetString(99748),
					GetString(99754),
					GetString(99760),
					GetString(99766),
					GetString(99772),
					GetString(99778),
					GetString(99784),
					GetString(99790),
					GetString(99796),
					GetString(99802),
					GetString(99810),
					GetString(99816)
				};
				// Each pair is applied in order to the output of the previous one, so a later pair
				// can act on text an earlier pair produced. Both arrays must keep the same length,
				// which is 13 each.
				for (int i = 0; i < oldValues.Length; i++)
				{
					str = str.Replace(oldValues[i], newValues[i]);
				}
				// The same fragment appears twice in the pattern.
				string part = GetString(99822);
				if (Regex.IsMatch(str, GetString(99926) + part + GetString(99932) + part + GetString(99944)))
				{
					if (option == 1)
					{
						// A value is inserted at index 0 only when it is absent, so the list stays
						// free of duplicates and the newest entry comes first.
						if (!EQiangMenu.Current.XcList.Contains(str))
						{
							EQiangMenu.Current.XcList.Insert(0, str);
						}
					}
					else if (option == 2 && !EQiangMenu.Current.SjList.Contains(str))
					{
						EQiangMenu.Current.SjList.Insert(0, str);
					}
					// Only a pattern match returns the text. Any non-matching input falls through
					// to an empty string.
					return str;
				}
			}
			return "";
		}
	}

	public class SPJStrConverter : StringConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(EQiangMenu.Current.SpjList.ToArray());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value.ToString();
			// Any text not in SpjList is formatted. SPJFormat returns an empty string for input of
			// four characters or fewer, and then the fallback applies.
			if (!EQiangMenu.Current.SpjList.Contains(text))
			{
				text = SPJFormat(text);
				if (text.Length > 4)
				{
					EQiangMenu.Current.SpjList.Insert(0, text);
					return text;
				}
				return (string)context.GetType().GetProperty(GetString(99952)).GetValue(context);
			}
			return base.ConvertFrom(context, culture, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string SPJFormat(string str)
		{
			if (str.Length > 4)
			{
				// Upper-casing and trimming come before matching, so the pattern sees a normalized
				// string.
				str = str.ToUpper().Trim().Replace(GetString(99982), GetString(99988));
				List<string> list = new List<string>();
				for (Match match = new Regex(GetString(99994)).Match(str); match.Success; match = match.NextMatch())
				{
					list.Add(match.Value);
				}
				// Only one to three matches are accepted. They are joined with a fixed separator,
				// and zero matches or four or more give an empty string.
				if (list.Count > 0 && list.Count < 4)
				{
					return string.Join(GetString(100062), list);
				}
			}
			return "";
		}
	}

	public class LJStrConverter : StringConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(EQiangMenu.Current.LjList.ToArray());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value.ToString();
			// After formatting, the text is checked against LjList again, because the normalized
			// form may already be in the list.
			if (!EQiangMenu.Current.LjList.Contains(text))
			{
				text = LJFormat(text);
				if (text.Length > 4)
				{
					if (!EQiangMenu.Current.LjList.Contains(text))
					{
						EQiangMenu.Current.LjList.Insert(0, text);
					}
					return text;
				}
				return (string)context.GetType().GetProperty(GetString(100068)).GetValue(context);
			}
			return base.ConvertFrom(context, culture, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string LJFormat(string str)
		{
			if (str.Length > 4)
			{
				str = str.ToUpper().Trim().Replace(GetString(100098), GetString(100104));
				List<string> list = new List<string>();
				// One count is recorded per match, in parallel with the list of names.
				List<int> counts = new List<int>();
				for (Match match = new Regex(GetString(100110)).Match(str); match.Success; match = match.NextMatch())
				{
					list.Add(match.Groups[GetString(100220)].Value);
					// When the count group has more than one character, everything after its first
					// character is parsed as the number. For example, a capture whose text after
					// the first character is 12 gives 12. A shorter capture defaults to 2.
					if (match.Groups[GetString(100226)].Value.Length > 1)
					{
						counts.Add(int.Parse(match.Groups[GetString(100232)].Value.Substring(1)));
					}
					else
					{
						counts.Add(2);
					}
				}
				if (list.Count > 0)
				{
					string result;
					// With exactly two matches, both names and both counts are used. Any other
					// number of matches uses only the first match.
					if (list.Count == 2)
					{
						if (counts.Count == 2)
						{
							result = string.Concat(list[0], GetString(100238), counts[0], GetString(100244), list[1], GetString(100250), counts[1]);
						}
						else
						{
							result = list[0] + GetString(100256) + list[1] + GetString(100266);
						}
					}
					else
					{
						// A count is kept only if it falls in 1 to 9, and anything else becomes 2.
						// For example, 5 stays 5, while 0 and 12 both become 2.
						int count = (counts[0] > 0 && counts[0] < 10) ? counts[0] : 2;
						result = list[0] + GetString(100274) + count.ToString();
					}
					return result;
				}
			}
			return "";
		}
	}
}
