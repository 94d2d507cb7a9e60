/*
 * Holds the editable parameters for drawing rebar in raft, pile-cap pit and column-pier work,
 * exposed through a property grid. The Category, DisplayName, Description, TypeConverter and
 * Editor attributes set how each value is grouped, labelled, converted and edited there. Most
 * settings are kept as raw format strings, such as bar specs or lengths written as multiples of d,
 * and are parsed by the attached converters rather than by this class. Only three setters
 * normalise input: relative elevation, slope and pit extension. Shared code reaches a single
 * instance through the static Current field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.GraphicsInterface;

using 点字符串 = System.String;

namespace CADDraw.Attributes
{
    /// <summary>
    /// Plain settings container with no methods; every member is a property backed by a private
    /// field, apart from the auto-property at the end.
    /// </summary>
    public class EFaBan
    {
        /// <summary>
        /// Single shared, mutable instance: edits made through it are seen by every reader of
        /// EFaBan.Current. Because the field is not readonly, assigning a new object replaces the
        /// settings for all later readers.
        /// </summary>
        public static EFaBan Current = new EFaBan();

        /// <summary>
        /// Text-format settings start as empty strings, so their getters return an empty string
        /// rather than null until something else is assigned.
        /// </summary>
        private string _BianHao_CT = "";
        private string _JBZJ_FB_X = "";
        private string _JBZJ_FB_Y = "";
        private string _SPJ_FB = "";
        private string _QBJ_FB = "";
        private string _BHC_FB = "";
        /// <summary>
        /// Enum fields with no initializer start at their enum's zero value.
        /// </summary>
        private BuJinQiDian _BJQD_FB;
        private string _ZWG_FB = "";
        private string _YWG_FB = "";
        private string _La_JK = "";
        private string _SPZD_JK = "";
        private string _WG_QG = "";
        private string _YS_QG = "";
        private WGMS _WGMS_SC;
        private SCCL _SCCL_SC;
        private IsZhaKai _DTCL_SC;
        private IsDelWGX _IsDelWGX_SC;
        /// <summary>
        /// This initial 0 is set directly on the field and never passes through the normalising
        /// setter of XDBG_FB.
        /// </summary>
        private double _XDBG_FB = 0;
        private string _BHou_JK = "";
        private string _KS_JK = "";
        private string _BHC_JK = "";
        private string _PD_JK = "";
        private string _PK_JK = "";
        /// <summary>
        /// Starts at 0, which is within the range the KB_JK setter accepts.
        /// </summary>
        private int _KB_JK = 0;
        /// <summary>
        /// Unlike the other enum fields, this one and the two below are given explicit starting
        /// members rather than the zero value.
        /// </summary>
        private XPJJ_JK _XPJJ_JK = XPJJ_JK.按斜坡;
        private isDel _H2WBJ_JK = isDel.否;
        private string _FSJXWZ_ZD = "";
        private string _SPJWZ_ZD = "";
        private string _SPJ_JK = "";
        private Spj_ZD _Spj_ZD = Spj_ZD.在外;
        private DuPJB _duPJB;

        /// <summary>
        /// 编号
        /// </summary>
        [Category("1公共")]

        [DisplayName("编号▼")]

        [Description("1+#为自动递增,无+号不递增\n[重新编号]右键1+?#相同钢筋合并编号")]

        public string BianHao_CT { get => _BianHao_CT; set => _BianHao_CT = value; }

        /// <summary>
        /// 基坑 承台 配筋，X向
        /// </summary>
        [Category("1公共")]

        [DisplayName("X向钢筋▼")]

        [Description("格式：C18@200;C18/20@200")]

        [TypeConverter(typeof(JBStrConverter))]

        public string JBZJ_FB_X { get => _JBZJ_FB_X; set => _JBZJ_FB_X = value; }

        /// <summary>
        /// 基坑 承台 配筋，Y向
        /// </summary>
        [Category("1公共")]

        [DisplayName("Y向钢筋▼")]

        [Description("格式：C18@200;C18/20@200")]

        [TypeConverter(typeof(JBStrConverter))]

        public string JBZJ_FB_Y { get => _JBZJ_FB_Y; set => _JBZJ_FB_Y = value; }

        /// <summary>
        /// 侧水平筋
        /// </summary>
        [Category("1公共")]

        [DisplayName("侧水平筋▼")]

        [Description("格式：C16@200")]

        [TypeConverter(typeof(JBStrConverter))]

        public string SPJ_FB { get => _SPJ_FB; set => _SPJ_FB = value; }

        /// <summary>
        /// 起点起步距
        /// </summary>
        [Category("1公共")]

        [DisplayName("起步距")]

        [Description("格式：50;S;S/2;50+S/2\n基坑坡筋起步距也在此设置")]

        [TypeConverter(typeof(QBJStrConverter))]

        public string QBJ_FB { get => _QBJ_FB; set => _QBJ_FB = value; }

        /// <summary>
        /// 保护层
        /// </summary>
        [Category("1公共")]

        [DisplayName("保护层")]

        [Description("格式：50;-50(负数不会自动切割);\n基坑单向布筋:50,-35*d")]

        [TypeConverter(typeof(BHCStrConverter))]

        public string BHC_FB { get => _BHC_FB; set => _BHC_FB = value; }

        /// <summary>
        /// 布筋起点
        /// </summary>
        [Category("1公共")]

        [DisplayName("布筋起点")]

        [TypeConverter(typeof(System.ComponentModel.EnumConverter))]

        public BuJinQiDian BJQD_FB { get => _BJQD_FB; set => _BJQD_FB = value; }

        /// <summary>
        /// 左弯勾
        /// </summary>
        [Category("1公共")]

        [DisplayName("左弯钩▼")]

        [Description("格式：200;15*d;-45 200;-45 200 500\n右键修改钢筋端部弯钩")]


        [TypeConverter(typeof(wgItem))]

        [Editor(typeof(WangouItemEditor), typeof(System.Drawing.Design.UITypeEditor))]

        public string ZWG_FB { get => _ZWG_FB; set => _ZWG_FB = value; }

        /// <summary>
        /// 右弯钩
        /// </summary>
        [Category("1公共")]

        [DisplayName("右弯钩▼")]

        [Description("格式：200;15*d;-45 200;-45 200 500\n右键修改钢筋端部弯钩")]


        [TypeConverter(typeof(wgItem))]

        [Editor(typeof(WangouItemEditor), typeof(System.Drawing.Design.UITypeEditor))]

        public string YWG_FB { get => _YWG_FB; set => _YWG_FB = value; }

        /// <summary>
        /// 分块锚固长度
        /// </summary>
        [Category("1公共")]

        [DisplayName("锚固长度▼")]

        [Description("格式：35*d;500\n右键计算公共设置的左右弯钩尺寸")]


        [TypeConverter(typeof(CRCDStrConverter))]

        public string La_JK { get => _La_JK; set => _La_JK = value; }

        /// <summary>
        /// Upper straight-segment setting, stored as a raw string. It shares CRCDStrConverter with
        /// the anchorage, extension and pier bend settings, so it accepts the same length syntax.
        /// </summary>
        [Category("1公共")]

        [DisplayName("上平直段")]

        [Description("格式：+;0;100;10*d,+20*d, +按锚固计算，不足就弯折,\n纯数字即指定平直段长度")]

        [TypeConverter(typeof(CRCDStrConverter))]

        public string SPZD_JK { get => _SPZD_JK; set => _SPZD_JK = value; }

        /// <summary>
        /// 各种弯钩
        /// </summary>
        [Category("2切割")]

        [DisplayName("弯钩▼")]

        [Description("格式：200;-200;-45 200;-45 200 500;15*d")]

        [TypeConverter(typeof(wgItem))]

        [Editor(typeof(WangouItemEditor), typeof(System.Drawing.Design.UITypeEditor))]

        public string WG_QG { get => _WG_QG; set => _WG_QG = value; }

        /// <summary>
        /// 延伸
        /// </summary>

        [Category("2切割")]

        [DisplayName("延伸")]

        [Description("格式：0;600;-50;40*d")]

        [TypeConverter(typeof(CRCDStrConverter))]

        public string YS_QG { get => _YS_QG; set => _YS_QG = value; }

        /// <summary>
        /// 弯钩模式
        /// </summary>
        [Category("5生成")]

        [DisplayName("弯钩模式")]

        [TypeConverter(typeof(System.ComponentModel.EnumConverter))]

        public WGMS WGMS_SC { get => _WGMS_SC; set => _WGMS_SC = value; }

        /// <summary>
        /// 缩尺处理
        /// </summary>
        [Category("5生成")]

        [DisplayName("缩尺处理")]

        [TypeConverter(typeof(System.ComponentModel.EnumConverter))]

        public SCCL SCCL_SC { get => _SCCL_SC; set => _SCCL_SC = value; }

        /// <summary>
        /// 调头处理
        /// </summary>
        [Category("5生成")]

        [DisplayName("调头处理")]

        [TypeConverter(typeof(System.ComponentModel.EnumConverter))]
        public IsZhaKai DTCL_SC { get => _DTCL_SC; set => _DTCL_SC = value; }

        /// <summary>
        /// 网格线
        /// </summary>
        [Category("5生成")]

        [DisplayName("网格线")]

        [TypeConverter(typeof(System.ComponentModel.EnumConverter))]

        public IsDelWGX IsDelWGX_SC { get => _IsDelWGX_SC; set => _IsDelWGX_SC = value; }

        /// <summary>
        /// 基坑相对标高
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("相对标高")]

        [Description("单位：米")]

        public double XDBG_FB
        {
            // The getter returns the stored value; the setter rescales or discards input, so a
            // value read back can differ from the value written.
            get => _XDBG_FB; set
            {
                // Values above 99 or below -99 are treated as millimetres and converted to metres
                // with three decimals, so 1500 becomes 1.5. Values with a magnitude under 10 are
                // kept as metres, so -1.2 stays -1.2. Anything from 10 to 99 in magnitude, such as
                // 50 or -99, is stored as 0. The millimetre branch does not re-check its result,
                // so 12345 is stored as 12.345 even though that exceeds 10.
                if (value > 99 || value < -99)
                    _XDBG_FB = Math.Round(value / 1000, 3);
                else if (Math.Abs(value) < 10)
                    _XDBG_FB = value;
                else
                    _XDBG_FB = 0;
            }
        }

        /// <summary>
        /// 筏板基坑板厚
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("板厚▼")]

        [Description("格式：600;600,800(不可小于上保护层+50)\n筏板厚度,2个板厚的仅用于[单向布筋]")]

        [TypeConverter(typeof(CD2StrConverter))]
        public string BHou_JK { get => _BHou_JK; set => _BHou_JK = value; }

        /// <summary>
        /// 基坑坑深
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("坑深▼")]

        [Description("格式：1500;1500,2000\n筏板底到坑底的高度，2个深度的仅用于[单向布筋]")]

        [TypeConverter(typeof(CD2StrConverter))]
        public string KS_JK { get => _KS_JK; set => _KS_JK = value; }

        /// <summary>
        /// 基坑上下的保护层
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("上下保护层")]

        [Description("格式：50;100,50\n两个数据表示上下不同")]

        [TypeConverter(typeof(BHCStrConverter))]

        public string BHC_JK { get => _BHC_JK; set => _BHC_JK = value; }

        /// <summary>
        /// 基坑坡度
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("坡度▼")]

        [Description("格式：45;60;90;45,50\n右键布坡筋会按此坡度，不需要改坑深")]

        [TypeConverter(typeof(jdItem))]

        public string PD_JK
        {
            // The getter returns the stored text; the setter keeps only the accepted forms and
            // otherwise writes a fixed default list.
            get => _PD_JK; set
            {
                // The first pattern keeps any braced text with at least one character inside, for
                // example {45,60}. The second keeps bare comma-separated integers, for example
                // 45,60. An empty "{}" fails the first pattern because .+ needs one character, so
                // it reaches the next branch. A decimal such as 45.5, or an empty string, matches
                // neither pattern and is replaced by the default braced list.
                if (Regex.IsMatch(value, @"^\{.+\}$") || Regex.IsMatch(value, @"^\d+(,\d+)*$")) // the slope calculators write plain angles, which JC_JiKen reads
                    _PD_JK = value;
                else if (value == "{}")
                    _PD_JK = "{自动}";
                else
                    _PD_JK = "{45.0,60.0,90.0,45,50}";
            }
        }

        /// <summary>
        /// 基坑坡宽
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("坡宽▼")]

        [Description("格式：1500;1500,1300\n右键计算坡宽，三维基坑此项不需设置")]

        [TypeConverter(typeof(CD2StrConverter))]
        public string PK_JK { get => _PK_JK; set => _PK_JK = value; }

        /// <summary>
        /// 基坑 扩边
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("基坑扩边")]

        [Description("格式：0;500;-500")]

        public int KB_JK
        {
            // The getter returns the stored value; the setter can silently refuse a value, leaving
            // the previous one in place.
            get => _KB_JK; set
            {
                // The integer is checked through its string form: an optional minus sign followed
                // by at most five digits, so the accepted range is -99999 to 99999. For example,
                // 500 and -500 are stored, while 123456 is ignored and KB_JK keeps its old value.
                if (Regex.IsMatch(value.ToString() ?? "", @"^-?\d{0,5}$"))
                    _KB_JK = value;
            }
        }

        /// <summary>
        /// 基坑 的坡筋间距
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("斜坡布筋间距")]

        public XPJJ_JK XPJJ_JK { get => _XPJJ_JK; set => _XPJJ_JK = value; }

        /// <summary>
        /// 基坑 是否画另两边框
        /// </summary>
        [Category("3承台基坑")]

        [DisplayName("画二维边框")]

        public isDel H2WBJ_JK { get => _H2WBJ_JK; set => _H2WBJ_JK = value; }

        /// <summary>
        /// 柱墩 放射筋下弯折值
        /// </summary>
        [Category("4柱墩")]

        [DisplayName("放射筋下弯折")]

        [Description("格式：30*d;300")]


        [TypeConverter(typeof(CRCDStrConverter))]

        public string FSJXWZ_ZD { get => _FSJXWZ_ZD; set => _FSJXWZ_ZD = value; }

        /// <summary>
        /// 柱墩 水平筋弯折值
        /// </summary>
        [Category("4柱墩")]

        [DisplayName("水平筋弯折▼")]
        [Description("格式：30*d;300")]

        [TypeConverter(typeof(CRCDStrConverter))]

        public string SPJWZ_ZD { get => _SPJWZ_ZD; set => _SPJWZ_ZD = value; }

        /// <summary>
        /// 柱墩 水平筋信息
        /// </summary>
        [Category("4柱墩")]

        [DisplayName("水平筋▼")]

        [Description("格式：C18@200;C18/20@200,\n此水平筋仅用于柱墩")]

        [TypeConverter(typeof(JBStrConverter))]

        public string SPJ_JK { get => _SPJ_JK; set => _SPJ_JK = value; }

        /// <summary>
        /// 柱墩 水平筋位置
        /// </summary>
        [Category("4柱墩")]

        [DisplayName("水平筋位置")]

        [TypeConverter(typeof(System.ComponentModel.EnumConverter))]

        public Spj_ZD Spj_ZD { get => _Spj_ZD; set => _Spj_ZD = value; }

        /// <summary>
        /// 配筋表
        /// </summary>
        [Category("4柱墩")]

        [DisplayName("配筋表▼")]

        [TypeConverter(typeof(System.ComponentModel.EnumConverter))]

        public DuPJB duPJB { get => _duPJB; set => _duPJB = value; }

        /// <summary>
        /// Browsable(false) keeps this dictionary out of the property grid. It is created empty, so
        /// it is non-null on a new instance, but its public setter lets callers replace it,
        /// including with null.
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, string[]> ChengTaiBiaoData { get; set; } = new Dictionary<string, string[]>();

    }
}
