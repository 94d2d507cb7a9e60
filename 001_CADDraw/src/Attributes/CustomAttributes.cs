/*
 * Turns text typed into a property grid into checked values for drawing settings.
 * ETextStyle_Height holds a text-height string and a font-file pair. The height lives in the
 * static EMenu.zigao, so every instance reads and writes the same value, and its nested converter
 * lets the grid show it as an expandable object. Each StringConverter subclass returns the trimmed
 * input when it matches a regex, and otherwise returns a fallback, sometimes chosen by the
 * property's display name. bhcItem, JBStrConverter and wgItem also fill non-exclusive dropdowns
 * from lists on EMenu.Current and insert newly accepted text at the front of those lists.
 */
using CADDraw.Shape;
using CADDraw.Tool;
using static CADDraw.Tool.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace CADDraw.Attributes
{
    ///文字高度格式
    [TypeConverter(typeof(ETextStyle_Height.ETextStyle_Height_Converter))]
    public class ETextStyle_Height
    {
        /// <summary>
        /// Makes ETextStyle_Height editable as a string and as an expandable set of sub-properties
        /// in the grid.
        /// </summary>
        public class ETextStyle_Height_Converter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }

                return base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// Assigning ZG on the throwaway instance writes the shared EMenu.zigao, and that write
            /// is how the typed height takes effect. The returned object is read by reflection from
            /// the context's NewPropertyValue property, so the context must expose
            /// OriginalPropertyValue and NewPropertyValue or the reflection call fails.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                var originalInstance = context.GetType().GetProperty("OriginalPropertyValue").GetValue(context) as ETextStyle_Height;
                ETextStyle_Height negEInfo = new ETextStyle_Height();
                try
                {
                    // A non-string value gives null here, and the ZG setter then throws on Trim.
                    // The empty catch swallows that, leaving zigao unchanged.
                    var str = value as string;
                    negEInfo.ZG = str;
                }
                catch { }
                return context.GetType().GetProperty("NewPropertyValue").GetValue(context) as ETextStyle_Height;
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // Check if destination's type is the correct one (e.g. if this is a 'string') and then do the conversion
                if (destinationType == null)
                {
                    throw new ArgumentNullException(nameof(destinationType));    // This is necessary as string and InstanceDescriptor are allowed types
                }
                if (value is ETextStyle_Height negInfo)
                {
                    // For the string case, ToString returns ZG, so the grid shows the height text,
                    // e.g. "300,200,100".
                    if (destinationType == typeof(string))
                    {
                        // Return the string
                        return (negInfo).ToString();
                    }
                    else if (destinationType == typeof(InstanceDescriptor))
                    {
                        // Return an instance descriptor
                        return new ETextStyle_Height();
                    }
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Each public property is assigned from the dictionary entry with the same name.
            /// Because the assignments go through the setters, ZG updates the shared EMenu.zigao,
            /// and ETextStyle refills FileName and BigFontFileName.
            /// </summary>
            public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
            {
                if (propertyValues != null)
                {
                    ETextStyle_Height negInfo = new ETextStyle_Height();
                    var pros = negInfo.GetType().GetProperties();
                    for (int i = 0; i < pros.Length; i++)
                    {
                        pros[i].SetValue(negInfo, propertyValues[pros[i].Name]);
                    }
                    return negInfo;
                }

                return base.CreateInstance(context, propertyValues);
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Only properties are listed, so the grid expands to ZG and ETextStyle. The public
            /// fields FileName and BigFontFileName do not appear.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(typeof(ETextStyle_Height), attributes);
            }
        }
        [Description("格式：200或300,200,100(分别为编号、配筋、长度的字高)")]
        [DisplayName("字高")]
        public string ZG
        {
            set
            {
                // Trim is called on the value with no null check, so a null value throws here.
                value = value.Trim();
                // Input of two characters or fewer, such as "50", is ignored and the previous
                // height is kept.
                if (value.Length > 2)
                {
                    // Accepts either one number, "300", or exactly three comma-separated numbers,
                    // "300,200,100", and stores the text as typed.
                    if (Regex.IsMatch(value, @"^[0-9]+(,[0-9]+,[0-9]+)?$"))
                    {
                        EMenu.zigao = value;
                    }
                    else
                    {
                        // Otherwise the digit runs are collected. For example, "300 200 100" gives
                        // three matches and is stored as "300,200,100". "300,200" fails the
                        // pattern above, gives only two matches here, and is ignored.
                        List<string> vss = new List<string>();
                        Match m = new Regex(@"[0-9]+(##.[0-9]+)?").Match(value);//匹配数字结构  
                        while (m.Success)
                        {
                            vss.Add(m.Value);
                            m = m.NextMatch();
                        }
                        if (vss.Count == 3)
                        {
                            EMenu.zigao = string.Join(",", vss);
                        }
                    }
                }
            }
            get
            {
                return EMenu.zigao;
            }
        }
        /// <summary>
        /// Default "tssdeng" is set by the constructor. ETextStyle reads and replaces this field
        /// together with BigFontFileName.
        /// </summary>
        public string FileName;
        public string BigFontFileName;
        [DisplayName("文字样式")]
        [Description("tssdeng,gbcbig或txt,hztxt")]
        [TypeConverter(typeof(TextStyleItem))]
        public string ETextStyle
        {
            set
            {
                // Needs more than six characters and a comma. For example, "txt,hztxt" gives
                // FileName "txt" and BigFontFileName "hztxt", any parts after the second are
                // dropped, and shorter input such as "a,b" is ignored.
                if (value.Length > 6 && value.Split(',').Length > 1)
                {
                    string[] stStr = value.Split(',');
                    FileName = stStr[0];
                    BigFontFileName = stStr[1];
                    // Regenerates the working document's display after the font files change.
                    Tools.WorkingDocument.Editor.Regen();
                }
            }
            get
            {
                return FileName + "," + BigFontFileName;
            }
        }
        public ETextStyle_Height()
        {
            FileName = "tssdeng";
            BigFontFileName = "gbcbig";
        }
        /// <summary>
        /// Gives the grid the height string as the collapsed display text of the object.
        /// </summary>
        public override string ToString()
        {
            return ZG;
        }
    }
    // 界面用户输入尺寸转换器
    public class CDStrConverter : StringConverter
    {
        /// <summary>
        /// Text of one to four digits is returned as an int. Anything else, including empty text,
        /// returns an int default picked by display name. For example, "abc" under "筏板层厚" gives
        /// 3000, and under an unlisted name gives 50.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string str = value.ToString().Trim();
            string DisplayName = context.PropertyDescriptor.DisplayName;
            if (str.Length > 0 && Regex.IsMatch(str, @"^\d{1,4}$"))
            {
                int i = int.Parse(str);
                if (i < 0 && DisplayName != "间距")
                {
                    return Math.Abs(i);
                }
                return i;
            }
            else if (DisplayName == "保护层" || DisplayName == "层厚")
            {
                return 200;
            }
            else if (DisplayName == "筏板层厚")
            {
                return 3000;
            }
            else if (DisplayName == "垫层厚度")
            {
                return 4200;
            }
            else if (DisplayName == "锚入")
            {
                return 500;
            }
            else if (DisplayName == "相对标高")
            {
                return 100;
            }
            return 50;
        }
    }
    // 界面用户输入尺寸转换器
    public class CD2StrConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only text longer than three characters is rewritten, with C becoming A and Ⅱ
            // becoming B. So "C2,4,5" becomes "A2,4,5", while "C24" stays as typed and then fails
            // the pattern.
            string str = value.ToString().Trim();
            if (str.Length > 3)
            {
                str = str.Replace("C", "A").Replace("Ⅱ", "B");
            }
            // In these character classes a comma is itself a member, so [A,B] matches A, B or a
            // comma, and the tail accepts any run of digits and commas, e.g. "A2,4".
            if (Regex.IsMatch(str, "^[A,B][1,2]*[,,0-9]+$"))
            {
                return str;
            }
            // On a rejected input, names containing 筋 fall back to "A2,4" and every other name to
            // "B1,2".
            if (context.PropertyDescriptor.DisplayName.Contains("筋"))
            {
                return "A2,4";
            }
            return "B1,2";
        }
    }
    // 界面用户输入尺寸转换器
    public class QZStrConverter : StringConverter
    {
        /// <summary>
        /// Angle properties keep values from 15 to 90 and otherwise get 45. Other properties keep
        /// 1–500, but values above 50 must be multiples of 50: 120 becomes 50, 150 stays 150, 30
        /// stays 30, and 0 or 600 give 50.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string str = value.ToString().Trim();
            if (str.Length > 0 && Regex.IsMatch(str, @"^\d{1,4}$"))
            {
                int i = int.Parse(str);
                if (context.PropertyDescriptor.DisplayName.Contains("角度"))
                {
                    if (i > 90 || i < 15)
                    {
                        return 45;
                    }
                    return i;
                }
                else
                {
                    if (i > 0 && i < 501)
                    {
                        if (i > 50 && i % 50 > 0)
                        {
                            return 50;
                        }
                        return i;
                    }
                }
            }
            return 50;
        }
    }
    // 界面用户输入尺寸转换器
    public class BHCStrConverter : StringConverter
    {
        /// 板帽筋还筋下料长度 左至右格式
        public static string BHCFormat(string str)
        {
            // Empty text, and anything that fails the final pattern, becomes "0".
            if (str.Length > 0)
            {
                // Wraps everything after the first plus in brackets, so "1200+300" becomes
                // "1200+(300)", which then matches the pattern and is returned.
                if (str.Contains("+") && !str.Contains("("))
                {
                    str = str.Replace("+", "+(") + ")";
                }
                str = str.Replace("+)", ")").Replace("[,", "[");
                // Each number may have at most four digits, so "12000+300" is rejected and gives
                // "0".
                if (Regex.IsMatch(str, @"^(\d{1,4}/)?(\d{0,4}[+／/]\(?)+\d{1,4}\)?$"))
                {
                    return str;
                }
            }
            return "0";
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return BHCFormat(value.ToString().Trim());
        }
    }
    // 界面用户输入尺寸转换器
    public class bhcItem : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(EMenu.Current.BhcList.ToArray());
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        /// <summary>
        /// Text not yet in BhcList is normalised by BHCFormat and inserted at the front, so it
        /// shows first in the dropdown next time. When formatting falls back, the "0" is what gets
        /// inserted. Known entries go through the base conversion unchanged.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string str = value.ToString();
            if (!EMenu.Current.BhcList.Contains(str))
            {
                str = BHCStrConverter.BHCFormat(str);
                EMenu.Current.BhcList.Insert(0, str);
                return str;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    // 界面用户输入尺寸转换器
    public class QBJStrConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Uppercases before matching. Accepted forms look like "Φ12@200" or "XPΦ14@150(200)",
            // and anything else becomes "ⅩΦ12@200".
            string str = value.ToString().ToUpper().Trim();
            if (str.Length > 0 && Regex.IsMatch(str, @"^(X|XP|P)?[Φ|⊙](P)?\d{1,2}@\d{2,3}(\(\d{2,3}\))?$"))
            {
                return str;
            }
            return "ⅩΦ12@200";
        }
    }
    // 界面用户输入尺寸转换器
    public class MRZZStrConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string str = value.ToString().Trim();
            if (str.Length > 0)
            {
                // Adds brackets after ± when they are missing, so "±50" becomes "±(50)". Bracketed
                // text without ±, such as "(20)", also passes, and everything else gives "±(0)".
                if (str.Contains("±") && !str.Contains("("))
                {
                    str = str.Replace("±", "±(") + ")";
                }
                if (Regex.IsMatch(str, @"^±?\(\+?-?\d{1,4}\)$"))
                {
                    return str;
                }
            }
            return "±(0)";
        }
    }
    // 界面用户输入尺寸转换器
    public class CRCDStrConverter : StringConverter
    {
        /// <summary>
        /// 各默认值所对应属性的显示名(首版代码中未给出)
        /// </summary>
        static readonly string[] DimjName = new string[10];
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Lowercases, then opens a bracket after each s when none is present. For example,
            // "12s-2)" becomes "12s(-2)" and passes, while "12s" becomes "12s(" and falls through
            // to the defaults.
            string str = value.ToString().ToLower().Trim();
            if (str.Length > 0)
            {
                if (str.Contains("s") && !str.Contains("("))
                {
                    str = str.Replace("s", "s(");
                }
                if (Regex.IsMatch(str, @"^\d{1,3}s?\(-?\d{1,2}-?\)$"))
                {
                    return str;
                }
            }
            // The checks run in order and the first match decides. Names containing 箍 are only
            // tested after the DimjName entries 2–9 and before entry 0.
            string dn = context.PropertyDescriptor.DisplayName;
            if (dn == DimjName[3] || dn == DimjName[4])
            {
                return "1200";
            }
            if (dn == DimjName[9] || dn == DimjName[8])
            {
                return "20";
            }
            if (dn == DimjName[6])
            {
                return "200";
            }
            if (dn == DimjName[5] || dn == DimjName[2])
            {
                return "2";
            }
            if (dn == DimjName[7])
            {
                return "18";
            }
            if (dn.Contains("箍"))
            {
                return "200(-2)s(-2)";
            }
            if (dn == DimjName[0])
            {
                return "2s(-2)";
            }
            return "12(-2)s";
        }
    }
    // 界面用户输入尺寸转换器 
    public class BanHouConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Accepts any number of leading B or S letters followed by up to five digits, e.g.
            // "b250" becomes "B250". Other text gives "0".
            string str = value.ToString().ToUpper().Trim();
            if (str.Length > 0 && Regex.IsMatch(str, @"^(B|S)*\d{1,5}$"))
            {
                return str;
            }
            return "0";
        }
    }
    // 界面用户输入尺寸转换器
    public class JBStrConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(EMenu.Current.PjList.ToArray());
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        /// <summary>
        /// Only text not already in PjList is checked. Known entries go straight to the base
        /// conversion.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string str = value.ToString();
            if (!EMenu.Current.PjList.Contains(str))
            {
                // The length test runs on the untrimmed text, so surrounding spaces count toward
                // the three-character minimum.
                if (str.Length > 2)
                {
                    str = str.ToUpper().Trim().Replace("XP", "DP");
                    if (Regex.IsMatch(str, @"^D?P?P?\d{2}$"))
                    {
                        str = Regex.Replace(str, @"^D?P?P?", @"$1Φ$2");
                    }
                    // Matches a bracketed spec such as "12@150(200)". It is used alone with an
                    // optional 嵌 or 梯 and 板 prefix, as in "板12@150(200)", or after a "+" in the
                    // second accepted shape.
                    string BHZ = "[1-2]?\\d?@1?\\d{2}\\(1?\\d{2}\\)";
                    if (Regex.IsMatch(str, @"^D?Ⅹ?Φ?P?1?\d{2}@1?\d{2}(\(1?\d{2}\))?$") || Regex.IsMatch(str, @"^[p,P,1]*\d{2}@1?\d{2}\(1?\d{2}\)+\+" + BHZ + "$") || Regex.IsMatch(str, @"^[嵌,梯]?[板]?" + BHZ + "$"))
                    {
                        if (!EMenu.Current.PjList.Contains(str))
                        {
                            EMenu.Current.PjList.Insert(0, str);
                        }
                        return str;
                    }
                    // Rejected text keeps the property's previous value, which is read from the
                    // context's OriginalPropertyValue by reflection.
                    return (string)context.GetType().GetProperty("OriginalPropertyValue").GetValue(context);
                }
                string DisplayName = context.PropertyDescriptor.DisplayName;
                // Clearing one of these five slab-reinforcement fields is allowed and stores an
                // empty string. Other short text goes to the base conversion.
                if (str.Length == 0 && (DisplayName == "板宽配筋" || DisplayName == "板跨配筋" || DisplayName == "变宽配筋" || DisplayName == "变跨配筋" || DisplayName == "其它配筋"))
                {
                    return "";
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
    public class wgItem : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(EMenu.Current.WzList.ToArray());
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        /// <summary>
        /// Text not in WzList is normalised by Duanbu.FormatDb. A non-empty result is inserted at
        /// the front of the list and returned, while an empty result falls back to the base
        /// conversion of the original text.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!EMenu.Current.WzList.Contains(value.ToString()))
            {
                string bhz = Duanbu.FormatDb(value.ToString());
                if (bhz.Length > 0)
                {
                    EMenu.Current.WzList.Insert(0, bhz);
                    return bhz;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
