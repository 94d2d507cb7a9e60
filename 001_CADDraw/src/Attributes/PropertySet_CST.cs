/*
 * Defines the property-grid schemas for column drawing parameters. Each class exposes typed,
 * categorized properties whose getters and setters read and write slots of storage inherited from
 * CstQxBase (pvalue, flags, flags4, jtlx, ccjtcd, bianhao), so editing in the grid changes that
 * inherited data directly. GriderFramePropertySet supplies the layer and member numbers. Each
 * subclass then maps its own properties onto pvalue indices, so the same index holds different
 * data in different classes. Category groups the entries, DisplayName with its numeric prefix sets
 * the label, and TypeConverterAttribute attaches the converter type for each string value.
 */
using System.ComponentModel;
using CtTool1_Univ.XjDataReader;

namespace CADDraw.Attributes
{
    #region 框架柱属性栏定义
    /// <summary>
    /// 图层属性自动标注基类
    /// </summary>
    public class GriderFramePropertySet : CstQxBase
    {
        /// <summary>
        /// Backing field for Cs, declared in this class; Bh instead uses the inherited bianhao
        /// field.
        /// </summary>
        private string cengHao;
        [Category("编号"), DisplayName("001.层号"),
        TypeConverterAttribute(typeof(gridBmItem)),
        Description("标注在图纸上的编号部分（结构构件编号）；半自动标注则要求以编号为依据")]
        public string Cs
        {
            get { return cengHao; }
            // Normalizes to upper case on write, so assigning "b1" reads back as "B1"; assigning
            // null throws NullReferenceException from ToUpper.
            set { cengHao = value.ToUpper(); }
        }

        /// <summary>
        /// Shares the "001." prefix with Cs and is stored in the inherited bianhao field rather
        /// than in a pvalue slot.
        /// </summary>
        [Category("编号"), DisplayName("001.结构构件编号"),
        TypeConverterAttribute(typeof(gridBmItem)),
        Description("标注在图纸上的结构构件编号部分；半自动标注则要求以编号为依据")]
        public string Bh
        {
            get { return bianhao; }
            set { bianhao = value.ToUpper(); }
        }
    }
    /// <summary>
    /// 框架柱属性栏定义
    /// </summary>
    public class LyGriderFramePropertySet : GriderFramePropertySet
    {
    }
    /// <summary>
    /// 框架柱属性栏定义;0为楼层类型，辅助计算生成层表格式，依此分层截取数据
    /// </summary>
    public class CstGrider : LyGriderFramePropertySet
    {
        /// <summary>
        /// CstGrider's pvalue layout: 0 is the concrete grade, 1 and 2 the longitudinal bar grade
        /// and arrangement, and 3 to 6 the stirrup grade, count and two arrangement strings. A new
        /// property must take an index not already used here.
        /// </summary>
        [Category("编号"), DisplayName("002.混凝土强度"),
           TypeConverterAttribute(typeof(HntqdPropItem))]
        public string Hntqd
        {
            get { return pvalue[0]; }
            // Only this slot is upper-cased on write; the other pvalue strings keep the text
            // exactly as entered.
            set { pvalue[0] = value.ToUpper(); }
        }

        [Category("纵筋"), DisplayName("011.纵筋强度等级"),
        TypeConverterAttribute(typeof(GridSteelItem)), Description("")]
        public string Zjqd
        {
            get { return pvalue[1]; }
            set { pvalue[1] = value; }
        }

        [Category("纵筋"), DisplayName("012.纵筋排布说明"),
        TypeConverterAttribute(typeof(dbJtList)),
        Description("示例：“-4-3”标注仅绘制箍筋样式根数，“6-4”标注将绘制纵筋样式根数")]
        public string Paibu
        {
            get { return pvalue[2]; }
            set { pvalue[2] = value; }
        }

        [Category("箍筋"), DisplayName("020.箍筋强度等级"),
        TypeConverterAttribute(typeof(GridSteelItem)), Description("")]
        public string Gjqd
        {
            get { return pvalue[3]; }
            set { pvalue[3] = value; }
        }

        [Category("箍筋"), DisplayName("021.箍筋根数"),
        TypeConverterAttribute(typeof(gjgsItem)),
        Description("仅限于无箍节点时填写；如果是布置在柱上则不用填写")]
        public string Gjgs
        {
            get { return pvalue[4]; }
            set { pvalue[4] = value; }
        }

        [Category("箍筋"), DisplayName("022.箍筋排布加密区"),
        TypeConverterAttribute(typeof(MidjtlxItem)),
        Description("核心区箍筋排布说明：样式对应的弯钩弯折角度（90度：-90,135度:-135,180度：--；比如\n示例：“\"-135-90-90-90\"：表示仅绘制空心C型箍，\"--90-90-90\"：表示仅绘制开口箍")]
        public string Hxqmjljg
        {
            get { return pvalue[5]; }
            set { pvalue[5] = value; }
        }

        [Category("箍筋"), DisplayName("023.箍筋排布非加密区"),
        TypeConverterAttribute(typeof(MidjtlxItem)),
        Description("框架柱箍筋排布说明：规则同加密区排布，“90“90--90--”用来自定义反向排列的两种不同的箍筋样式（c,门）")]
        public string JmfmjljgS
        {
            get { return pvalue[6]; }
            set { pvalue[6] = value; }
        }
        /// <summary>
        /// The only flag in this class, stored in flags[0]; CstGriderCms and
        /// PxGriderFramePropertySet give flags[0] other meanings.
        /// </summary>
        [Category("文字标注"), DisplayName("031.标注旋转90度"),
        Description("常用于顶层柱配筋表达式进行自动标注，勾选则标注旋转90度")]
        public bool Flag_90
        {
            get { return flags[0]; }
            set { flags[0] = value; }
        }
    }
    #region 框柱侧面大样
    /// <summary>
    /// 框架柱属性栏定义
    /// </summary>
    public class CstGriderCms : LyGriderFramePropertySet
    {

        /// <summary>
        /// Uses the same property names as CstGrider but has no stirrup-count property, so the two
        /// stirrup arrangement strings sit at pvalue[4] and pvalue[5] instead of 5 and 6; the same
        /// index means different data in the two classes.
        /// </summary>
        [Category("编号"), DisplayName("002.混凝土强度"),
           TypeConverterAttribute(typeof(HntqdPropItem))]
        public string Hntqd
        {
            get { return pvalue[0]; }
            set { pvalue[0] = value.ToUpper(); }
        }

        [Category("纵筋"), DisplayName("011.纵筋强度等级"),
        TypeConverterAttribute(typeof(GridSteelItem)), Description("")]
        public string Zjqd
        {
            get { return pvalue[1]; }
            set { pvalue[1] = value; }
        }

        [Category("纵筋"), DisplayName("012.纵筋排布说明"),
        TypeConverterAttribute(typeof(dbJtList)),
        Description("示例：“-4-3”标注仅绘制箍筋样式根数，“6-4”标注将绘制纵筋样式根数")]
        public string Paibu
        {
            get { return pvalue[2]; }
            set { pvalue[2] = value; }
        }

        [Category("箍筋"), DisplayName("020.箍筋强度等级"),
        TypeConverterAttribute(typeof(GridSteelItem)), Description("")]
        public string Gjqd
        {
            get { return pvalue[3]; }
            set { pvalue[3] = value; }
        }
       
        [Category("箍筋"), DisplayName("022.箍筋排布加密区"),
        TypeConverterAttribute(typeof(MidjtlxItem)),
        Description("特殊箍筋组合方式：90（Φ）,135度(钩子方式135度)（>开）,开口，（c）,（门）")]
        public string Hxqmjljg
        {
            get { return pvalue[4]; }
            set { pvalue[4] = value; }
        }

        [Category("箍筋"), DisplayName("023.箍筋排布非加密区"),
        TypeConverterAttribute(typeof(MidjtlxItem)),
        Description("对应于框架柱左右料案样式，用箍筋排列类型对应表达式描述，例：-90-90,-90--90,--90--90")]
        public string JmfmjljgS
        {
            get { return pvalue[5]; }
            set { pvalue[5] = value; }
        }
        /// <summary>
        /// Occupies flags[0], the slot that Flag_90 uses in CstGrider.
        /// </summary>
        [Category("箍筋"), DisplayName("025.内侧绘制纵筋"),
        Description("绘制单独于箍筋之外的其他纵筋，例：上下配筋不一、圆形柱等纵筋")]
        public bool Flag_N
        {
            get { return flags[0]; }
            set { flags[0] = value; }
        }
    }
    #endregion
    #region 偏心柱属性栏定义
    /// <summary>
    /// 框架柱属性栏定义
    /// </summary>
    public class PxGriderFramePropertySet : GriderFramePropertySet
	{

        /// <summary>
        /// Layout: pvalue 0 to 7 hold the concrete grade, corner bar grade and spec, side bar
        /// arrangement, stirrup grade, stirrup count and the two arrangement strings. The joint
        /// settings use the separate jtlx and ccjtcd fields.
        /// </summary>
        [Category("编号"), DisplayName("002.混凝土强度"),TypeConverterAttribute(typeof(HntqdPropItem)),
        Description("混凝土强度等级，编写均不需要C,楼层表内只可以填写“C”加纯数字；")]
		public string Hntqd
		{
            get { return pvalue[0]; }
            set { pvalue[0] = value.ToUpper(); }
		}
        /// <summary>
        /// Integer drawing mode kept in flags4[1]; the setter stores any int, and the 0 to 2 range
        /// in the description is not checked here.
        /// </summary>
        [Category("编号"), DisplayName("004.绘制样式"),
        Description("绘制方法创建矩形柱，0:调用选点+手动输入，1:手动输入参数表格，2：调用柱间距不足型（在8基础上只绘制40mm直边端口）")]
        public int Lx
        {
            get { return flags4[1]; }
            set { flags4[1] = value; }
        }
        [Category("纵筋"), DisplayName("011角筋强度等级"),TypeConverterAttribute(typeof(GridSteelItem)), Description("可以改为其他强度等级，用于制作特殊柱截面表达式标注")]
        public string Zjqd
        {
            get { return pvalue[1]; }
            set { pvalue[1] = value; }
        }

        [Category("纵筋"), DisplayName("012.角筋规格"),Description("用于绘制特殊柱截面表达式标注，如果绘制则按选取的双击对象进行标注"),
        TypeConverterAttribute(typeof(dbJtList))]
        public string Zjgg
        {
            get { return pvalue[2]; }
            set { pvalue[2] = value; }
        }
 
        [Category("纵筋"), DisplayName("013.侧边筋排布说明"), Description("用于绘制特殊柱截面表达式标注，如果绘制则按选取的双击对象进行标注"),
        TypeConverterAttribute(typeof(dbJtList))]
        public string Fzjpb
        {
            get { return pvalue[3]; }
            set { pvalue[3] = value; }
        }
        [Category("箍筋"), DisplayName("020.箍筋强度等级"),TypeConverterAttribute(typeof(GridSteelItem)), Description("可以改为其他强度等级，用于制作特殊柱截面表达式标注")]
        public string Gjqd
        {
            get { return pvalue[4]; }
            set { pvalue[4] = value; }
        }

        [Category("箍筋"), DisplayName("021.箍筋根数"),
        TypeConverterAttribute(typeof(gjgsItem)), Description("主要用于偏心柱果壳绘制，与图上标注的对应，极少绘制的计算参数不需要改动，直接修改柱截面大样比较靠谱")]
        public string Gjgs
        {
            get { return pvalue[5]; }
            set { pvalue[5] = value; }
        }

        [Category("箍筋"), DisplayName("022.箍筋排布加密区"),
        TypeConverterAttribute(typeof(MidjtlxItem)),
            Description("核心区箍筋排布说明：样式对应的弯钩弯折角度（90度：-90,135度:-135,180度：--；比如\n示例：“\"-135-90-90-90\"：表示仅绘制空心C型箍，\"--90-90-90\"：表示仅绘制开口箍")]
        public string Hxqmjljg
        {
            get { return pvalue[6]; }
            set { pvalue[6] = value; }
        }

        [Category("箍筋"), DisplayName("023.箍筋排布非加密区"),
        TypeConverterAttribute(typeof(MidjtlxItem)),
            Description("范围内箍筋排布说明：一般情况填写简化样式，\"90--90--\"这种方式双向90度开口排列")]
        public string JmfmjljgS
        {
            get { return pvalue[7]; }
            set { pvalue[7] = value; }
        }

        [Category("箍筋"), DisplayName("024.外侧绘制箍筋"),
        Description("在绘制柱轮廓线内侧绘制C1样式箍筋，一般用于非矩形截面表达式标注")]
        public bool Flag_W
        {
            get { return flags[0]; }
            set { flags[0] = value; }
        }
        /// <summary>
        /// Uses flags[1] because flags[0] already holds Flag_W in this class.
        /// </summary>
        [Category("文字标注"), DisplayName("030.非标准自动标注旋转90度"),
       Description("选中标注以其折线终点倾斜角度旋转，非标准的自动标注旋转90度")]
        public bool Flag_90
        {
            get { return flags[1]; }
            set { flags[1] = value; }
        }
        /// <summary>
        /// Joint type and protrusion length bypass the pvalue array and use the inherited jtlx and
        /// ccjtcd fields directly; unlike Hntqd, the value is not upper-cased.
        /// </summary>
        [Category("接头"), DisplayName("040.接头类型"),Description("用于绘制偏心柱时的加工加强设置，在8,9基础上切段20"),TypeConverterAttribute(typeof(jtlxItem))]
        public string Jttype
        {
            get { return jtlx; }
            set { jtlx = value; }
        }
        /// <summary>
        /// The setter stores the int unchanged, so zero or negative lengths are accepted as given.
        /// </summary>
        [Category("接头"), DisplayName("041.绘制伸出长度"), Description("宽度方向连接钢筋伸出长度")]
        public int Ccjtcd
        {
            get { return ccjtcd; }
            set { ccjtcd = value; }
        }
    }
    #endregion
    #region 柱侧向大样
    /// <summary>
    /// Declares no members of its own, so it has exactly the property set of
    /// PxGriderFramePropertySet under a separate type.
    /// </summary>
    public class CstPxGriderFramePropertySet : PxGriderFramePropertySet
    {

    }
    #endregion
    #endregion
}
