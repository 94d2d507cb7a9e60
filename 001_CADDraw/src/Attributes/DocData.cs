/*
 * Holds the wall settings in three groups: horizontal bars, vertical bars and other settings. Each
 * one is a public property that a PropertyGrid can show through its System.ComponentModel
 * attributes. Callers read and write these values through the single shared instance in Current,
 * so a change made in the grid is seen by all code that reads that instance. Most properties are
 * plain auto-properties with defaults. The row count drops values outside its range, and the
 * display option regenerates the working document's editor when it changes. Properties marked
 * Browsable(false) stay out of the grid but keep their defaults and can still be read and written
 * from code.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using CADDraw.Attributes;
using CADDraw.Tool;

namespace CADDraw.Attributes
{
    /// <summary>
    /// Each TypeConverter attribute hands text conversion for its property to the named converter
    /// class, so what the grid accepts for that property is decided there rather than here. The
    /// digit at the start of each Category name makes the grid's alphabetical category sort show
    /// the groups in the order 1, 2, 3.
    /// </summary>
    public class EQiangMenu
    {
        /// <summary>
        /// This is a public static field, not a property. Assigning a new EQiangMenu here swaps the
        /// settings object for every caller at once, but code that kept a reference to the old
        /// instance keeps seeing the old values.
        /// </summary>
        public static EQiangMenu Current = new EQiangMenu();

        /// <summary>
        /// 编号
        /// </summary>
        [DisplayName("编号▼")]
        [Category("1水平筋")]
        [Description("1+#为自动递增,无+号不递增\n[重新编号]右键1+?#相同钢筋合并编号")]
        public string SPJ_Number { get; set; } = "0001";

        /// <summary>
        /// 水平筋配筋格式C8@200;C8/10@200;C8@200,C10@200
        /// </summary>
        [DisplayName("水平筋▼")]
        [Category("1水平筋")]
        [Description("格式：C8@200;C8/10@200;C8@200,C10@200")]
        [TypeConverter(typeof(SPJStrConverter))]
        public string SPJ_PJ { get; set; } = "C8@200";

        /// <summary>
        /// Hidden from the grid, it starts with three horizontal-bar strings and is a mutable list,
        /// so code can add or remove entries.
        /// </summary>
        [Browsable(false)]
        public List<string> SpjList { get; set; } = new List<string>() { "C8@200;C8/10@200;C8@200,C10@200", "C8@200", "C8@200,C10@200" };

        /// <summary>
        /// Backing field for SPJ_PaiShu, starting at 2.
        /// </summary>
        private int spjPaiShu = 2;

        /// <summary>
        /// 水平筋排数
        /// </summary>
        [DisplayName("排数")]
        [Category("1水平筋")]
        public int SPJ_PaiShu
        {
            get => spjPaiShu;
            set
            {
                // Only 1 through 8 are accepted. Any other value, such as 0, -1 or 9, is dropped
                // without an exception and the previous count stays, so a grid edit to 9 just
                // shows the old value again.
                if (value > 0 && value < 9)
                {
                    spjPaiShu = value;
                }
            }
        }

        /// <summary>
        /// 端部弯钩
        /// </summary>
        [DisplayName("端部弯钩")]
        [Category("1水平筋")]
        [TypeConverter(typeof(CRCDStrConverter))]
        public string DBwz { get; set; } = "a+2.5d";
        /// <summary>
        /// 转角墙弯钩
        /// </summary>
       
        [DisplayName("转角弯钩")]
        [Description("用于T或L端部，大转角墙是根据自由画页面锚固长度*0.8")]
        [Category("1水平筋")]
        [TypeConverter(typeof(CRCDStrConverter))]
        public string ZJwz { get; set; } = "1.6La";
        /// <summary>
        /// 水平筋层高
        /// </summary> 
       
        [DisplayName("层高▼")]
        [Category("1水平筋")]
        [Description("右键可以修改，自动重算根数")]
        [TypeConverter(typeof(CDStrConverter))]
        public int SPJ_CengGao { get; set; } = 3000;
        /// <summary>
        /// 水平筋墙厚
        /// </summary> 
       
        [DisplayName("墙厚▼")]
        [Category("1水平筋")]
        [Description("右键可以修改，计算拉钩长度用")]
        [TypeConverter(typeof(CDStrConverter))]
        public int SPJ_QiangHou { get; set; } = 200;
        /// <summary>
        /// 水平筋拉钩
        /// </summary> 
       
        [DisplayName("拉钩▼")]
        [Category("1水平筋")]
        [Description("格式：C6@600x600或C6@600*600,*是梅花形,x是矩形")]
        [TypeConverter(typeof(LGconvert))]
        public string SPJ_LaGou { get; set; } = "C6@600x600";

        /// <summary>
        /// 水平筋端保护层
        /// </summary> 
       
        [DisplayName("端保护层")]
        [Category("1水平筋")]
        [TypeConverter(typeof(CDStrConverter))]
        public int SPJ_DuanBHC { get; set; } = 50;
        /// <summary>
        /// 水平筋侧保护层
        /// </summary>
        
        [DisplayName("侧保护层")]
        [Category("1水平筋")]
        [TypeConverter(typeof(CDStrConverter))]
        public int SPJ_DuanCEBHC { get; set; } = 25;
        /// <summary>
        /// 水平筋弯钩方式
        /// </summary> 
       
        [DisplayName("弯钩方式")]
        [Category("1水平筋")]
        [TypeConverter(typeof(EQiangMenu_WanGouType))]
        public string SPJ_WanGouFS { get; set; } = "错开";
        /// <summary>
        /// 水平筋止步
        /// </summary> 
       
        [DisplayName("水平筋止步")]
        [Category("1水平筋")]
        [TypeConverter(typeof(CDStrConverter))]
        public int SPJ_ShuiPingJinZB { get; set; } = 50;
        /// <summary>
        /// 水平筋预算长度
        /// </summary>
        [Browsable(false)]
        public string SPJ_YSCD { get; set; } = "12000";
        /// <summary>
        /// 水平筋总根数
        /// </summary>
        [Browsable(false)]
        public int SPJ_ZDSL { get; set; } = 2;

        /// <summary>
        /// 拉钩长度宽
        /// </summary>
        [Browsable(false)]
        public int LG_CDKJ { get; set; } = 30;

        #region 立筋


        /// <summary>
        /// 立筋配筋
        /// </summary> 
       
        [DisplayName("立筋▼")]
        [Category("2立筋")]
        [TypeConverter(typeof(LJStrConverter))]
        [Description("格式：C8@200;C8/10@200;C8@200*1,C10@200*1 默认2排,1排要输入*1")]
        public string LJ_LiJin { get; set; } = "C8@200";
        /// <summary>
        /// Hidden list of vertical-bar strings, following the same pattern as SpjList.
        /// </summary>
        [Browsable(false)]
        public List<string> LjList { get; set; } = new List<string>() { "C8@200;C8/10@200;C8@200*1,C10@200*1", "C8@200", "C8@200,C10@200" };
        /// <summary>
        /// 起步距
        /// </summary> 
       
        [DisplayName("起步距▼")]
        [Description("格式：50;S;S/2;50+S/2\nS或S/2起步的扣减40")]
        [Category("2立筋")]

        [TypeConverter(typeof(QBJStrConverter))]
        public string LJ_QiBuJu { get; set; } = "100";
        /// <summary>
        /// 上接
        /// </summary> 
        [Description("格式：3500;3000,4500;3500+150;套3500+150")]
        [TypeConverter(typeof(SJconvert))]
        [Category("2立筋")]
        [DisplayName("上接▼")]
        public string LJ_ShangJie { get; set; } = "1.5L";
        /// <summary>
        /// Hidden list of four 上接 strings, following the same pattern.
        /// </summary>
        [Browsable(false)]
        public List<string> SjList { get; set; } = new List<string>() { "1.5L", "2.5L,3.5L", "2.5L+300", "套3500+150" };
        /// <summary>
        /// 下插
        /// </summary> 
        [TypeConverter(typeof(XCconvert))]
        [Description("格式：150+1050,150+1650或150+1500(900)\n不支持大于2组的数据,请仔细核对料表")]
        [DisplayName("下插▼")]
        [Category("2立筋")]
        public string LJ_XiaCha { get; set; } = "Lae";

        /// <summary>
        /// Hidden list of three 下插 strings, following the same pattern.
        /// </summary>
        [Browsable(false)]
        public List<string> XcList { get; set; } = new List<string>() { "300+1050,300+1650", "300+1500(900)", "800+1050" };
        /// <summary>
        /// 基础深度
        /// </summary> 
        [Description("仅用于绘制墙排布图")]
        [DisplayName("基础内长度▼")]
        [Category("2立筋")]
        [TypeConverter(typeof(CRCDStrConverter))]
        public string LJ_XiaChaCD { get; set; } = "1750";
        /// <summary>
        /// 接头长度
        /// </summary>
        [TypeConverter(typeof(CRCDStrConverter))]
        [Category("2立筋")]
        [DisplayName("接头长度▼")]
        [Description("格式：500;42*d\n用于绘制排布图和计算上接长度")]
        public string LJ_JTCD { get; set; } = "500";

        /// <summary>
        /// Backing field for LJ_XSXX, which lets the setter compare old and new values; it starts
        /// at 只显示配筋.
        /// </summary>
        LJ_XSXX xSXX = LJ_XSXX.只显示配筋;

        /// <summary>
        /// 显示选项
        /// </summary> 
        [Category("2立筋")]
        [DisplayName("显示选项")]
        public LJ_XSXX LJ_XSXX
        {
            get => xSXX;
            set
            {
                // Because the values are compared first, assigning the current value again skips
                // regeneration, so writing back an unchanged value costs no redraw.
                if (value != xSXX)
                {
                    xSXX
         = value;
                    // The field is updated before Regen is called, so any drawing code that reads
                    // Current.LJ_XSXX during the regeneration sees the new option.
                    Tool.Tools.WorkingDocument.Editor.Regen();
                }
            }
        }
        #endregion

        #region 其他公共属性
        /// <summary>
        /// 水平筋偏移值
        /// </summary>
       
        [Category("3其他设置")]
        [DisplayName("水平筋偏移")]
        [TypeConverter(typeof(CDStrConverter))]
        public int QT_ShuiPingJinOffset { get; set; } = 200;
        /// <summary>
        /// 绘制排布图
        /// </summary>
        [Category("3其他设置")]
        [Description("右键绘制墙排布图")]
        [DisplayName("绘制排布图▼")]
        [TypeConverter(typeof(EnumConverter))]
        public PBTXX HZPBT { get; set; }

        #endregion

        #region 全局属性


        /// <summary>
        /// Hidden from the grid and empty at start. Each string key maps to a string array, and
        /// nothing in this class fills it.
        /// </summary>
        [Browsable(false)]
        public System.Collections.Generic.Dictionary<string, string[]> QiangBiaoData { get; set; } = new System.Collections.Generic.Dictionary<string, string[]>() { };

        #endregion
    }


}
