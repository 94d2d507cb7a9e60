/*
 * EMenu holds the rebar drawing settings that the user edits in a property grid. The Category,
 * DisplayName and Description attributes group and label the properties there, and
 * Browsable(false) hides state that is only stored, such as the example lists, window sizes and
 * printer choices. One shared instance lives in Current. JtLength reads its inputs from Current
 * rather than from the instance it is called on. The setters do no parsing: only Gssr checks the
 * value it is given, and the string formats are handled by the attached type converters and
 * editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.ApplicationServices;
using CADDraw.Shape;
using CADDraw.Tool;
using System.Windows.Forms;

namespace CADDraw.Attributes
{
    public class EMenu
    {
        /// <summary>
        /// Created at type initialization. JtLength reads Jtcd and Ggjj from this instance, so
        /// changes made on any other EMenu instance do not affect its result.
        /// </summary>
        public static EMenu Current = new EMenu();

        /// <summary>
        /// Backing field for Gssr, which starts at 0.25 and can only be replaced through the Gssr
        /// setter's range check.
        /// </summary>
        private float m_gssr = 0.25f;

        /// <summary>
        /// 是否显示墙梁柱中的模板
        /// </summary>
        [Category("1公共设置")]
        [Description("设置后重新打开CAD生效")]
        [DisplayName("显示模板深化")]
        public BS_MBSHToolShowEnum ShowMBSH { get; set; }
        /// <summary>
        /// 根数去舍的小数值.
        /// </summary>
        [DisplayName("根数舍入")]
        [Category("1公共设置")]
        [Description("计算根数相关的小数取舍在此设置")]
        public float Gssr
        {
            get { return m_gssr; }
            // Only values strictly between 0 and 1 are stored. Anything else is dropped without an
            // error: setting 0.5 stores 0.5, while setting 0, 1 or -0.2 leaves the previous value
            // in place.
            set { if (value > 0 && value < 1) { m_gssr = value; } }
        }
        /// <summary>
        /// 是否允许提示语音.
        /// </summary>
        [DisplayName("开启语音")]
        [Category("1公共设置")]
        [Description("关闭或打开提示语音")]
        public isDel OpenYY { get; set; }
        /// <summary>
        /// 指定修改或者重新编号后钢筋是否会变颜色.
        /// </summary>
        [Category("1公共设置")]
        [Description("修改钢筋或重新编号改变颜色")]
        [DisplayName("修改是否变色")]
        public IsChangeColor IsChangeColor { get; set; }

        /// <summary>
        /// 输出料表是否变色
        /// </summary>
        [Category("1公共设置")]
        [DisplayName("输出料表变色")]
        public IsChangeColor ExportColor { get; set; }

        /// <summary>
        /// 是否在旋转之后将布筋范围移动该钢筋的位置（多段线筋无效）.
        /// </summary>
        [Category("1公共设置")]
        [DisplayName("布筋范围是否移动")]
        [Description("设置为<否>复制钢筋会出现布筋范围在原地")]
        public isDel IsMove { get; set; }
        /// <summary>
        /// 多段线筋分解后是否输出转正.
        /// </summary>
        [DisplayName("多段线筋输出转正")]
        [Category("1公共设置")]
        public isDel IsRectify { get; set; } = isDel.否;

        [DisplayName("端部长度")]
        [Description("分解后端部是否显示长度")]
        [Category("1公共设置")]
        public isShowDB IsShowDB { get; set; }

        /// <summary>
        /// Static and a field rather than a property, so it is shared by every instance and is not
        /// listed in the property grid.
        /// </summary>
        public static string zigao = "300,200,100";

        /// <summary>
        /// 输入的文字样式和字高,用于对齐文字
        /// </summary>
        [DisplayName("字高▼")]
        [Description("格式：200或300,200,100(分别为编号、配筋、长度的字高)")]
        [Category("1公共设置")]
        public ETextStyle_Height ZG { get; set; } = new ETextStyle_Height();
        /// <summary>
        /// 钢筋的锚固长度
        /// </summary>
        [DisplayName("锚固长度")]
        [Description("格式：40*d,墙大转角的La在这设置")]
        [TypeConverter(typeof(CRCDStrConverter))]
        [Category("1公共设置")]
        public string Lae { get; set; } = "40*d";

        /// <summary>
        /// 记录的编号
        /// </summary>
        [Description("1+#为自动递增,无+号不递增\n[重新编号]右键1+?#相同钢筋合并编号")]
        [Category("2基本")]
        [DisplayName("编号▼")]
        public string Bh { get; set; } = "1";

        /// <summary>
        /// 记录的规格和间距
        /// </summary>
        [TypeConverter(typeof(JBStrConverter))]
        [DisplayName("规格间距▼")]
        [Category("2基本")]
        [Description("格式：C8@200;C8/10@200;5C8")]
        public string Ggjj { get; set; } = "C8@200";

        /// <summary>
        /// 记录的判例表格式
        /// </summary>
        [Browsable(false)]
        public List<string> PjList { get; set; } = new List<string>() { "C8@200", "C8/10@200", "5C8" };

        /// <summary>
        /// 记录的左弯钩
        /// </summary>
        [TypeConverter(typeof(wgItem)), Editor(typeof(WangouItemEditor), typeof(UITypeEditor))]
        [DisplayName("左端部弯折▼")]
        [Description("格式：200;90 200;90 200 500;15*d")]
        [Category("2基本")]
        public string Zwz { get; set; } = "";
        /// <summary>
        /// 记录的弯折的判例
        /// </summary>
        [Browsable(false)]
        public List<string> WzList { get; set; } = new List<string>() { "200", "90 200", "90 200 500", "15*d" };

        /// <summary>
        /// 记录的左接头或弯钩
        /// </summary>
        [TypeConverter(typeof(dbJtList)), Editor(typeof(DuanBuEditor), typeof(UITypeEditor))]
        [DisplayName("左接头或弯钩▼")]
        [Description("端部有弯折时,只可有弯钩不可有接头")]
        [Category("2基本")]
        public string LDbJT { get; set; } = "";

        /// <summary>
        /// 记录的右弯钩
        /// </summary>
        [TypeConverter(typeof(wgItem)), Editor(typeof(WangouItemEditor), typeof(UITypeEditor))]
        [DisplayName("右端部弯折▼")]
        [Description("格式：200;90 200;90 200 500;15*d")]
        [Category("2基本")]
        public string Ywz { get; set; } = "";

        /// <summary>
        /// 记录的右接头或弯钩
        /// </summary>
        [TypeConverter(typeof(dbJtList)), Editor(typeof(DuanBuEditor), typeof(UITypeEditor))]
        [DisplayName("右接头或弯钩▼")]
        [Description("端部有弯折时,只可有弯钩不可有接头")]
        [Category("2基本")]
        public string RDbJT { get; set; } = "";

        /// <summary>
        /// 记录的起步距
        /// </summary>
        [TypeConverter(typeof(QBJStrConverter))]
        [DisplayName("起步距")]
        [Description("格式：50;S;S/2;50+S/2,S表示间距")]
        [Category("2基本")]
        public string QBJ { get; set; } = "50";

        /// <summary>
        /// 保护层厚度
        /// </summary>
        [TypeConverter(typeof(bhcItem))]
        [Category("2基本")]
        [DisplayName("保护层")]
        [Description("保护层类型：50;-300;-35*d,-35*d,负数是外伸")]
        public string BHC { get; set; } = "";

        /// <summary>
        /// 保护层的判例
        /// </summary>
        [Browsable(false)]
        public List<string> BhcList { get; set; } = new List<string>() { "50", "-300", "-35*d,-35*d" };

        /// <summary>
        /// 接头类型
        /// </summary>
        [DisplayName("中间接头类型▼")]
        [TypeConverter(typeof(MidjtlxItem))]
        [Description("右键修改或添加接头")]
        [Category("3接头")]
        public string Jtlx { get; set; } = "搭接";

        /// <summary>
        /// 接头的长度
        /// </summary>
        [DisplayName("接头长度")]
        [TypeConverter(typeof(CRCDStrConverter))]
        [Description("格式：500;35*d;35*d+50")]
        [Category("3接头")]
        public string Jtcd { get; set; } = "";
        /// <summary>
        /// Turns the Jtcd setting into a joint length. A plain number is used as it is. A diameter
        /// expression has zj substituted for d, is evaluated by Tools.CalcByJs, gets 1 added, and
        /// is passed to Tools.ceiling with 10.
        /// </summary>
        [Browsable(false)]
        public int JtLength(string zj)
        {
            // Stays 0 when Jtcd matches neither pattern, for example with the default empty
            // string.
            int jtlen = 0;
            // The pattern is anchored and allows one to five digits, so "500" gives 500. "123456"
            // and "35*d+50" fall through to the next test.
            if (Regex.IsMatch(EMenu.Current.Jtcd, @"^\d{1,5}$"))
                jtlen = int.Parse(EMenu.Current.Jtcd);
            else if (Regex.IsMatch(EMenu.Current.Jtcd, @"\d\*?d"))
            {
                // An empty zj is replaced by the zj of a GangJin built from Current.Ggjj, which
                // defaults to "C8@200".
                if (zj.Length == 0) zj = new GangJin(EMenu.Current.Ggjj).zj;
                // Replace swaps every d character, so with zj "8" the text "35*d+50" becomes
                // "35*8+50". Its evaluated value plus 1 is then handed to Tools.ceiling with 10.
                jtlen = Tools.ceiling(
                    Tools.CalcByJs(EMenu.Current.Jtcd.Replace("d", zj)) + 1
                    , 10);
            }
            return jtlen;
        }

        /// <summary>
        /// 长钢筋优先使用的原材长度
        /// </summary>
        [TypeConverter(typeof(yccdItem))]
        [Category("3接头")]
        [DisplayName("原材长度")]
        [Description("其他页面的接头和原材也在这页面设置")]
        public int Yccd { get; set; } = 9000;

        /// <summary>
        /// A public field rather than a property, so the grid does not show it. It starts empty,
        /// separate from the single Yccd value of 9000.
        /// </summary>
        public List<int> yccds = new List<int>();

        /// <summary>
        /// 变筋成功后是否删除原线条
        /// </summary>
        [DisplayName("删除原线条")]
        [TypeConverter(typeof(EnumConverter))]
        [Category("4线变筋")]
        public isDel IsDel { get; set; }

        /// <summary>
        /// 指示相连钢筋多段线筋是否合并成为一个
        /// </summary>
        [DisplayName("是否合并")]
        [TypeConverter(typeof(EnumConverter))]
        [Category("4线变筋")]
        public isDel IsMerge { get; set; }

        /// <summary>
        /// 窗口的大小
        /// </summary>
        [Browsable(false)]
        public Size PaletteSet_Size { get; set; } = new Size(225, 500);

        /// <summary>
        /// 控件的大小
        /// </summary>
        [Browsable(false)]
        public Size Control_Size { get; set; } = new Size(200, 550);
        /// <summary>
        /// 将构件零号钢筋归类.
        /// </summary>
        [Browsable(false)]
        public string GSLZJ { get; set; } = "";

        /// <summary>
        /// 梁平法 画主筋是否单独的线条
        /// </summary>
        [Browsable(false)]
        public bool HuaZhuJin { get; set; }

        /// <summary>
        /// 记录的上次的行高
        /// </summary>
        [Browsable(false)]
        public int RowHeight { get; set; } = 25;

        /// <summary>
        /// 抓墙筋尺寸类型
        /// </summary>
        [Browsable(false)]
        public string WQTZZ { get; set; } = "";

        /// <summary>
        /// A field, not a property, so the property grid does not list these values. Only the
        /// string WQTZZ above is a hidden property.
        /// </summary>
        public float[] WQTZZs = new float[] { -0.35f, -0.5f, -0.85f, -2, 2, 3, 4 };

        /// <summary>
        /// Read from the running AutoCAD application once, when each instance is constructed. For
        /// Current that happens at type initialization, so AutoCAD must already be loaded at that
        /// point.
        /// </summary>
        public int CADversion = Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major;

        /// <summary>
        /// 保存上次使用的打印机
        /// </summary>
        [Browsable(false)]
        public string PrinterName { get; set; } = "";

        /// <summary>
        /// 保存上次使用的纸张
        /// </summary>
        [Browsable(false)]
        public string PrinterPaper { get; set; } = "";

        /// <summary>
        /// Hidden from the grid like PrinterName and PrinterPaper, and stored next to them. It
        /// defaults to false.
        /// </summary>
        [Browsable(false)]
        public bool IsLandscape { get; set; }
    }
}
