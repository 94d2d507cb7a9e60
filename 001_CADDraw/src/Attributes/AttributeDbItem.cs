/*
 * Supplies property-grid support for drawing attributes. The converter classes offer drop-down
 * lists of standard values. Each returns false from GetStandardValuesExclusive, so typed text
 * outside the list is still accepted. Some override ConvertFrom to filter or replace typed input
 * before the base conversion, or instead of it. The two UITypeEditor subclasses paint a small red
 * preview of the current value's string in the grid cell, reading its shape from hyphen-separated
 * numbers or from a name lookup that feeds a Jietou drawing. No state is shared between the
 * classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms.Design;
using System.Runtime.CompilerServices;
using CtTool1_Univ.PropSet;


namespace CADDraw.Attributes
{
    #region 字体，
    /// <summary>
	/// 提供带有标准值且不可编辑的文字样式列表。
    /// 不含白体、隶书，因白体似乎是单线体，无实用性
	/// </summary>
    public class TextStyleItem : StringConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the property grid show a drop-down built from
            // GetStandardValues.
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is rebuilt on every call from FSMode.Instance, so it reflects whatever
            // those two names hold when the drop-down opens.
            return new TypeConverter.StandardValuesCollection((ICollection)new string[2]
            {
                FSMode.Instance.FangS,
                FSMode.Instance.KaiT
            });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // False lets the user type a style name that is not in the two-entry list and keep it.
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string _str = value.ToString();
            // Only input longer than six characters that contains at least one comma is returned
            // unchanged here. For example, "abcd,efg" (8 characters, 2 parts) is returned
            // directly, while "a,b" (3 characters) goes to the base StringConverter.
            if (_str.Length > 6 && _str.Split(',').Length > 1)
            {
                return _str;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
    #endregion

    #region 钢筋排布强连接比率编辑
    /// <summary>
	/// 提供钢筋排布强连接比率值的编辑
	/// </summary>
    public class dbItem : StringConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The ratios are offered as display strings, and nothing in this class parses them
            // into numbers.
            return new TypeConverter.StandardValuesCollection((ICollection)new string[4]
            {
                "100%",
                "50%",
                "33%",
                "25%"
            });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
    }
    #endregion

    #region 钢筋排布错开连接率编辑（用列表控件编辑）
   /// <summary>
	/// 提供带有标准值且可以编辑的下拉控件列表（自定义uitypeeditor）。
	/// </summary>
    public class dbJtList : StringConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The first entry is the empty string, so a blank value can be picked. The three dash
            // patterns come before the joint names, which are produced by enum ToString and so
            // match the JietouType member names exactly.
            string[] _list = new string[15]
            {
                "",
                "-2-2-2-2",
                "--2-2-2",
                "-2--2-2",
                CADDraw.Shape.JietouType.搭接.ToString(),
                CADDraw.Shape.JietouType.套筒.ToString(),
                CADDraw.Shape.JietouType.反套.ToString(),
                CADDraw.Shape.JietouType.对焊.ToString(),
                CADDraw.Shape.JietouType.单面焊.ToString(),
                CADDraw.Shape.JietouType.双面焊.ToString(),
                CADDraw.Shape.JietouType.正丝.ToString(),
                CADDraw.Shape.JietouType.反丝.ToString(),
                CADDraw.Shape.JietouType.锚板.ToString(),
                CADDraw.Shape.JietouType.飞套.ToString(),
                CADDraw.Shape.JietouType.飞丝.ToString()
            };
            // A new collection is built on each call, so the enum names are always read fresh.
            return new TypeConverter.StandardValuesCollection((ICollection)_list);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string _str = value.ToString();
            // Typed text is forced to "-2-2-2-2" when it is longer than one character, starts with
            // a digit or hyphen, and does not end with a digit or dot. For example, "-2-2-" is
            // replaced, "-2-2" is kept because it ends in 2, and a joint name such as 搭接 is kept
            // because it starts with neither.
            if (_str.Length > 1 && System.Text.RegularExpressions.Regex.IsMatch(_str, "^[0123456789-]") && !System.Text.RegularExpressions.Regex.IsMatch(_str, "[0123456789.]$"))
            {
                return "-2-2-2-2";
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
    #endregion

    #region 接头类型 列表
    /// <summary>
	/// 提供带有标准值且不可编辑的下拉控件列表。
	/// </summary>
    public class jtlxItem : StringConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Offers eight joint names, the same as dbJtList's names without 单面焊, 双面焊 and 锚板, and
            // with no empty entry or dash patterns.
            return new TypeConverter.StandardValuesCollection((ICollection)new string[8]
            {
                CADDraw.Shape.JietouType.搭接.ToString(),
                CADDraw.Shape.JietouType.套筒.ToString(),
                CADDraw.Shape.JietouType.反套.ToString(),
                CADDraw.Shape.JietouType.对焊.ToString(),
                CADDraw.Shape.JietouType.正丝.ToString(),
                CADDraw.Shape.JietouType.反丝.ToString(),
                CADDraw.Shape.JietouType.飞套.ToString(),
                CADDraw.Shape.JietouType.飞丝.ToString()
            });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
    }
    #endregion
    #region 允许弯折长度
    /// <summary>
    /// 允许弯折长度 偏移锚杆图层自动标注属性
    /// </summary>
    public class yccdItem : Int32Converter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The standard values are ints, so the Int32Converter base formats them for display.
            return new TypeConverter.StandardValuesCollection(
                new int[2] { 9000, 12000 });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Trimming first means surrounding spaces do not make a valid number fail the pattern
            // below.
            string str = value.ToString().Trim();
            // The pattern accepts only unsigned digit strings with no leading zero, so "0900",
            // "+9000" and "-5" all fall through to the default.
            if (str.Length > 0 && System.Text.RegularExpressions.Regex.IsMatch(str, @"^[1-9]\d*$"))
            {
                // A digit string beyond the Int32 range still matches the pattern, so int.Parse
                // throws OverflowException for it.
                int v = int.Parse(str);
                // Both bounds are exclusive: 12000 is returned as is, while 2000, 200000 and 1500
                // all become 9000.
                if (v > 2000 && v < 200000)
                    return v;
            }
            // Every rejected input, including empty text or words, becomes 9000 instead of
            // throwing, so the base Int32Converter conversion is never used.
            return 9000;
        }
    }
    #endregion
    #region 弯钩样式 列表界面

    /// <summary>
    /// 构造类型的列表界面
    /// </summary>
    public class WangouItemEditor : UITypeEditor
    {
        /// <summary>
        /// Returning true makes the grid reserve a small box beside the text and call PaintValue
        /// for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PaintValue(PaintValueEventArgs e)
        {
            string _type = e.Value.ToString();
            try
            {
                if (_type != null)
                {
                    int _x = e.Bounds.X;
                    int _y = e.Bounds.Y;
                    int _width = e.Bounds.Width;
                    int _height = e.Bounds.Height;
                    //用于绘制箭头的Pen对象　
                    using (Pen _WujinPen = new Pen(Color.Red, 2))
                    {
                        if (_type == "")
                        {
                            _type = "-";
                        }
                        // _y0 is the vertical centre of the box, _x4 and _x6 sit 4 pixels inside
                        // the left and right edges, and _x5 is the horizontal middle.
                        int _y0 = _y + _height / 2;
                        int _x4 = _x + 4;
                        int _x5 = _x + _width / 2;
                        int _x6 = _x + _width - 4;
                        // The sign i flips every vertical offset. A leading '-' gives 1, so
                        // _y0-4*i lies above the centre because GDI y grows downward; otherwise
                        // the shape is mirrored top to bottom.
                        int i = _type[0] == '-' ? 1 : -1;
                        Point[] _points = null;
                        // _pt1, the right-hand end, is the first point of every polyline built
                        // below.
                        Point _pt1 = new Point(_x6, _y0 - 4 * i);
                        // At each position "--" is tried before "-", and empty pieces are dropped,
                        // so only the numbers remain. For example, "-135--90" yields the pieces
                        // 135 and 90, and its count of 2 selects the shape.
                        string[] _vals = _type.Split(new string[2] { "--", "-" }, StringSplitOptions.RemoveEmptyEntries);
                        switch (_vals.Length)
                        {
                            // A single number such as "-90" draws a hook: a line from the right
                            // end to the left edge, then a vertical stroke from 4 pixels above the
                            // centre to 4 pixels below it.
                            case 1://－或--
                                if (_type == "-")
                                {
                                    _points = new Point[2] { new Point(_x4, _y0), new Point(_x6, _y0) };
                                }
                                else
                                {
                                    _points = new Point[3] { _pt1, new Point(_x4, _y0 - 4 * i), new Point(_x4, _y0 + 4 * i) };
                                }
                                break;
                            case 2:
                                // Only the exact string "-135--90" gets the angled form through
                                // the box's middle. Other two-number values such as "-90--90-"
                                // reuse the one-number hook.
                                if (_type== "-135--90")
                                {
                                    _points = new Point[3] { _pt1, new Point(_x5, _y0 - 4 * i), new Point(_x4, _y0 + 2 * i) };
                                }
                                else
                                {
                                    _points = new Point[3] { _pt1, new Point(_x4, _y0 - 4 * i), new Point(_x4, _y0 + 4 * i) };
                                }
                                break;
                            // For "-135-90--90-" the pieces are 135, 90 and 90. Because the first
                            // piece starts with a digit, the vertical stroke sits 5 pixels right
                            // of _x4 and has a short foot back to _x4.
                            case 3:
                                if (_vals[0][0] == '-')
                                {
                                    _points = new Point[4] { _pt1,
                                    new Point(_x4, _y0 - 4 * i), new Point(_x4, _y0 + 4 * i),
                                    new Point(_x4 + 5, _y0 + 4 * i) };
                                }
                                else
                                {
                                    _points = new Point[4] { _pt1,
                                    new Point(_x4 + 5, _y0 - 4 * i), new Point(_x4 + 5, _y0 + 4 * i),
                                    new Point(_x4, _y0 + 4 * i) };
                                }
                                break;
                            // Four numbers give a longer hook that bends at the horizontal middle
                            // _x5 before dropping near the left edge.
                            case 4:
                                if (_vals[3] == "--")
                                {
                                    _points = new Point[4] { _pt1,
                                    new Point(_x5, _y0 - 4 * i),
                                    new Point(_x4 + 2, _y0 - i),
                                    new Point(_x4 + 2, _y0 + 5 * i) };
                                }
                                else
                                {
                                    _points = new Point[5] { _pt1,
                                    new Point(_x5, _y0 - 4 * i),
                                    new Point(_x4 + 2, _y0 - i),
                                    new Point(_x4 + 2, _y0 + 5 * i),
                                    new Point(_x4 + (_vals[3][0] == '-' ? -2 : 7), _y0 + 5 * i) };
                                }
                                break;
                        }
                        // Counts of zero or more than four leave _points null, so nothing is drawn
                        // for them.
                        if (_points != null)
                        {
                            e.Graphics.DrawLines(_WujinPen, _points);
                        }
                    }
                }
            }
            catch { }
            // Any exception from drawing was swallowed by the empty catch above, so this call
            // still runs.
            base.PaintValue(e);
        }
    }
    #endregion
    #region 端部处理 列表界面
    /// <summary>
    /// 构造类型的列表界面
    /// </summary>
    public class DuanBuEditor : UITypeEditor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PaintValue(PaintValueEventArgs e)
        {
            string _type = e.Value.ToString();
            // Values of one character or fewer, including the empty string, paint nothing.
            if (_type != null && _type.Length > 1)
            {
                int _x = e.Bounds.X;
                int _y = e.Bounds.Y;
                int _width = e.Bounds.Width;
                int _height = e.Bounds.Height;
                //用于绘制箭头的Pen对象　
                using (Pen _WujinPen = new Pen(Color.Red, 2))
                {
                    int _y0 = _y + _height / 2;
                   
                    // The pattern matches a number with an optional decimal part followed by "dm",
                    // or exactly "135". Only the three cases below draw anything, so a matching
                    // value such as "10dm" paints nothing.
                    if (System.Text.RegularExpressions.Regex.IsMatch(_type, @"^(\d+(\.\d+)?dm|135)$"))//指定长度弯头
                    {
                        int _x4 = _x + 4;
                        int _x6 = _x + _width - 4;
                        switch (_type)
                        {
                            // Draws a short hook: a line along 3 pixels above the centre, turning
                            // down at the left to 3 pixels below it.
                            case "6.25dm":
                                e.Graphics.DrawLines(_WujinPen, new Point[] { 
                                        new Point(_x6, _y0 - 3), 
                                        new Point(_x4, _y0 - 3),
                                        new Point(_x4, _y0+3)});
                                break;
                            // Draws a straight centre line with a 5-pixel diagonal tail going down
                            // and to the right from the left end.
                            case "12.5dm":
                                e.Graphics.DrawLines(_WujinPen, new Point[] { 
                                        new Point(_x6, _y0),
                                        new Point(_x4, _y0) ,
                                        new Point(_x4 + 5, _y0 + 5)});
                                break;
                            case "135":
                                e.Graphics.DrawLine(_WujinPen, new Point(_x6, _y0 - 2), new Point(_x4 + 2, _y0 - 2));
                                // DrawArc measures angles clockwise from the positive x axis.
                                // Starting at 90° and sweeping 180° draws the left half of the
                                // 7-by-7 circle, joining the upper and lower lines.
                                e.Graphics.DrawArc(_WujinPen, new Rectangle(_x + 3, _y + 5, 7, 7), 90F, 180F);
                                e.Graphics.DrawLine(_WujinPen, new Point(_x4 + 2, _y0 + 4), new Point(_x4 + 7, _y0 + 4));
                                break;
                        }
                    }
                    else  //锚板大小
                    {
                        // Any other value is looked up by position in DrasaliaTool.AnBanName. That
                        // index is cast through byte to JietouType, so the array order must follow
                        // the enum's numeric values. A name that is not found draws nothing.
                        int _t=Array.IndexOf(CADDraw.DrasaliaTool.AnBanName, _type);
                        if(_t>-1)
                        {
                            CADDraw.Shape.Jietou jietou=new CADDraw.Shape.Jietou((CADDraw.Shape.JietouType)(byte)_t,400,0,false);
                            // The joint is drawn with the same red pen, centred horizontally and
                            // vertically in the paint box.
                            jietou.Draw(e.Graphics, new Point(_x + _width / 2, _y0),_WujinPen);
                        }
                    }
                }
            }
            // The base call runs whether or not anything was drawn above.
            base.PaintValue(e);
        }
    }
    #endregion
    #region 弯折排布强连接率编辑（用列表控件编辑）
    /// <summary>
	/// 提供带有标准值且可以编辑的下拉控件列表（自定义uitypeeditor）。
	/// </summary>
    public class MidjtlxItem : StringConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // These entries use the same hyphen-separated number form that
            // WangouItemEditor.PaintValue splits. For example, "-90-90-" yields two pieces and
            // "-135-90--90-" yields three.
            string[] _list = new string[7]
            {
                "-135-90--90-",
                "-135-90--90--",
                "--90--90-",
                "--90--90--",
                "-90--90-",
                "-90-90-",
                "-90--90--",
            };
            return new TypeConverter.StandardValuesCollection((ICollection)_list);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
    }
    #endregion
}
