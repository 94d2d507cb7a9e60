/*
 * Declares the Civil counterparts of the column property-grid schemas, built on CivilQxBase. The
 * shared base adds a layer number, a member number and an integer layer count. Each derived class
 * maps its properties onto inherited pvalue, flags, flags2 and flags4 slots plus the kd field,
 * while the grid attributes control grouping, labels and converters. Slot use differs per class,
 * so the same pvalue index holds different data in EFramePropertySet and DuanNdjzFramePropertySet.
 */
using System;
using System.ComponentModel;
using CtTool1_Univ.XjDataReader;
using CtTool1_Univ;
namespace CADDraw.Attributes
{
    #region 框架柱属性栏定义
    /// <summary>
    /// 图层属性自动标注基类
    /// </summary>
    public class CivilGriderFramePropertySet : CivilQxBase
    {
        /// <summary>
        /// Backing field for the string Cs property, declared here rather than inherited.
        /// </summary>
        private string cengHao;
        [Category("编号"), DisplayName("001.层号"),
        TypeConverterAttribute(typeof(gridBmItem)),
        Description("标注在图纸上的编号部分（结构构件编号）；半自动标注则要求以编号为依据")]
        public string Cs
        {
            get { return cengHao; }
            // Upper-cases on write, so "a3" is stored as "A3"; null throws from ToUpper.
            set { cengHao = value.ToUpper(); }
        }

        [Category("编号"), DisplayName("001.普通柱编号"),
        TypeConverterAttribute(typeof(gridBmItem)),
        Description("标注在图纸上的结构构件编号部分；半自动标注则要求以编号为依据")]
        public string Bh
        {
            get { return bianhao; }
            set { bianhao = value.ToUpper(); }
        }
        /// <summary>
        /// CS differs from Cs only in case, and C# treats them as separate members: the string Cs
        /// is backed by cengHao, and the int CS by the inherited cs field.
        /// </summary>
        [Category("编号"), DisplayName("010.层数扫描统计用"), Description("此属性仅辅助层数计算，在CST中此属性被‘层号’属性取代")]
        public int CS
        {
            get { return cs; }
            set { cs = value; }
        }
    }
  
    /// <summary>
    /// 框架柱属性栏定义
    /// </summary>
    public class EFramePropertySet : CivilGriderFramePropertySet
    {
        /// <summary>
        /// EFramePropertySet layout: pvalue 0 is the concrete grade, 1 the bar spec, 2 the stirrup
        /// spec and 3 the stirrup count. Index 4 holds JmfmjljgS (label "023") and index 5 holds
        /// Hxqmjljg (label "022"), so label order does not follow index order.
        /// </summary>
        [Category("编号"), DisplayName("002.混凝土强度"),TypeConverterAttribute(typeof(HntqdPropItem))]
        public string Hntqd
        {
            get { return pvalue[0]; }
            set { pvalue[0] = value.ToUpper(); }
        }
        [Category("编号"), DisplayName("004.绘制样式"),
        Description("绘制方法创建矩形柱，0:调用选点+手动输入，1:手动输入参数表格，2：调用柱间距不足型（在8基础上只绘制40mm直边端口）")]
        public int Lx
        {
            get { return flags4[1]; }
            set { flags4[1] = value; }
        }
        /// <summary>
        /// Stored in the inherited int field kd rather than a pvalue string slot, so the grid edits
        /// it as a plain integer.
        /// </summary>
        [Category("变截面柱侧面大样"), DisplayName("006.变截面方向长度"),
            Description("只对侧面大样有效")]
        public int Kd
        {
            get { return kd; }
            set { kd =value; }
        }

        [Category("纵筋"), DisplayName("012.纵筋规格"),TypeConverterAttribute(typeof(dbJtList))]
        public string Gg
        {
            get { return pvalue[1]; }
            set { pvalue[1] = value; }
        }

        
        [Category("箍筋"), DisplayName("024.箍筋规格"),TypeConverterAttribute(typeof(dbJtList))]
        public string Gjgg
        {
            get { return pvalue[2]; }
            set { pvalue[2] = value; }
        }
        [Category("箍筋"), DisplayName("031.箍筋根数"),TypeConverterAttribute(typeof(gjgsItem)), Description("柱大样侧面有效，用于计算柱侧箍筋根数")]
        public string Gjgs
        {
            get { return pvalue[3]; }
            set { pvalue[3] = value; }
        }

        [Category("箍筋"), DisplayName("023.开口箍排布"),
         TypeConverterAttribute(typeof(MidjtlxItem)),
         Description("自定义梁箍筋排布方式：90（Φ）,-90（门）")]
        public string JmfmjljgS
        {
            get { return pvalue[4]; }
            set { pvalue[4] = value; }
        }

        [Category("箍筋"), DisplayName("022.箍筋排布加密区"),
         TypeConverterAttribute(typeof(MidjtlxItem)),
         Description("核心区箍筋排布方式：90（Φ）,（c）")]
        public string Hxqmjljg
        {
            get { return pvalue[5]; }
            set { pvalue[5] = value; }
        }

        [Category("文字标注"), DisplayName("030.标注旋转90度"),
        Description("常用于顶层柱配筋表达式进行自动标注，勾选则标注旋转90度")]
        public bool Flag_90
        {
            get { return flags[0]; }
            set { flags[0] = value; }
        }

        /// <summary>
        /// Second flag slot; flags[0] belongs to Flag_90 in this class.
        /// </summary>
        [Category("文字标注"), DisplayName("032.绘制箍筋图例"),
        Description("常用于顶层柱配筋表达式进行自动标注，勾选则标注旋转90度")]
        public bool Flag_L
        {
            get { return flags[1]; }
            set { flags[1] = value; }
        }
    }
    #region 端柱连墙改造大样
    /// <summary>
    /// 框架柱属性栏定义
    /// </summary>
    public class DuanNdjzFramePropertySet : CivilGriderFramePropertySet
    {
        /// <summary>
        /// DuanNdjzFramePropertySet layout: pvalue 0 is the concrete grade, 1 to 3 the connection
        /// bar specs and arrangement, 4 the stirrup spec, 5 the count, 6 the arrangement and 7 the
        /// legend string. Two integer modes sit in flags4[1] and flags4[2].
        /// </summary>
        [Category("编号"), DisplayName("002.混凝土强度"),
          TypeConverterAttribute(typeof(HntqdPropItem))]
        public string Hntqd
        {
            get { return pvalue[0]; }
            set { pvalue[0] = value.ToUpper(); }
        }

        [Category("编号"), DisplayName("004.绘制样式"),
        Description("绘制方法创建矩形柱，0:调用选点+手动输入，1:手动输入参数表格，2：调用柱间距不足型（在8基础上只绘制40mm直边端口）")]
        public int Lx
        {
            get { return flags4[1]; }
            set { flags4[1] = value; }
        }
        [Category("纵筋"), DisplayName("012.连接筋１纵筋规格"), TypeConverterAttribute(typeof(dbJtList))]
        public string Lj2gg
        {
            get { return pvalue[1]; }
            set { pvalue[1] = value; }
        }


        [Category("纵筋"), DisplayName("013.连接筋2纵筋规格"), Description("一般情况不作修改，只在壁柱连接筋规格不一样时采用"), TypeConverterAttribute(typeof(dbJtList))]
        public string Lj3gg
        {
            get { return pvalue[2]; }
            set { pvalue[2] = value; }
        }
        [Category("纵筋"), DisplayName("014.连接筋3规格"), Description("Lj3的排布方式"), TypeConverterAttribute(typeof(dbJtList))]
        public string Lj3pb
        {
            get { return pvalue[3]; }
            set { pvalue[3] = value; }
        }

        [Category("箍筋"), DisplayName("024.箍筋规格"), TypeConverterAttribute(typeof(dbJtList))]
        public string Gjgg
        {
            get { return pvalue[4]; }
            set { pvalue[4] = value; }
        }

        [Category("箍筋"), DisplayName("031.箍筋根数"), TypeConverterAttribute(typeof(gjgsItem)), Description("柱大样侧面有效，用于计算柱侧箍筋根数")]
        public string Gjgs
        {
            get { return pvalue[5]; }
            set { pvalue[5] = value; }
        }

        [Category("箍筋"), DisplayName("023.箍筋排布说明"),
        TypeConverterAttribute(typeof(MidjtlxItem)),
        Description("各90度弯钩闭合式箍筋（样式对应值及应用范围：90：矩形柱,拼柱; 135或-135：异型端柱； 90--90-90--90--")]
        public string Midjtlxy
        {
            get { return pvalue[6]; }
            set { pvalue[6] = value; }
        }

        [Category("箍筋"), DisplayName("022.箍筋图例说明"),
        TypeConverterAttribute(typeof(MidjtlxItem)),
        Description("箍筋图例绘制说明：样式对应的弯钩弯折角度（90度：-90,135度:-135；示例：-135--135-90--90-90--90-90--90")]
        public string Jmfmjljg
        {
            get { return pvalue[7]; }
            set { pvalue[7] = value; }
        }

        /// <summary>
        /// Sits in flags4[2], next to Lx in flags4[1]; any int is stored, and the 0 to 3 range in
        /// the description is not enforced.
        /// </summary>
        [Category("编号"), DisplayName("020.是否绘制钢筋连接器"),
            Description("Flag5=0绘制沿宽度方向连接器，1绘制沿长度方向连接器，2绘制四周一起的连接器，3绘制圆形布置连接钢筋")]
        public int Lx2
        {
            get { return flags4[2]; }
            set { flags4[2] = value; }
        }

        /// <summary>
        /// Browsable(false) keeps this property out of the property grid, so flags2[0] is not shown
        /// for editing there.
        /// </summary>
        [Category("编号"), DisplayName("010.是否绘制拼柱短边角糙"),
            Description("适用范围非常有限，只在Flag=9和8两种大样拼柱适用"), Browsable(false)]
        public bool Flag_Cao
        {
            get { return flags2[0]; }
            set { flags2[0] = value; }
        }
    }
    #endregion
    #region 单独绘制配筋大样加大样图例
    /// <summary>
    /// 框架柱属性栏定义
    /// </summary>
    public class CstEFramePropertySet : EFramePropertySet
    {
        /// <summary>
        /// Hides the inherited Lx with identical attributes and the same flags4[1] slot, so both
        /// declarations read and write one value.
        /// </summary>
        [Category("编号"), DisplayName("004.绘制样式"),
        Description("绘制方法创建矩形柱，0:调用选点+手动输入，1:手动输入参数表格，2：调用柱间距不足型（在8基础上只绘制40mm直边端口）")]
        public new int Lx
        {
            get { return flags4[1]; }
            set { flags4[1] = value; }
        }
    }
    #endregion
    #endregion
}
