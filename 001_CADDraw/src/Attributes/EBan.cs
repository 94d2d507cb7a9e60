/*
 * Holds one editable set of slab-reinforcement drawing settings and exposes each as a property.
 * Each property carries a Chinese display name, a description, a category and often a type
 * converter, so a PropertyGrid-style editor can show and edit it. A single shared instance lives
 * in the static Current field, created by the static constructor the first time the type is
 * touched, so code that reads Current and code that edits it see the same object. The instance
 * constructor fills most fields with a default, several of them text fetched from StringTable by
 * key. Most setters store the value unchanged, but DBBHRCD, GC_JB, BK_JB and BDK_JB filter input
 * and silently keep the previous value when it is rejected.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace CADDraw.Attributes
{
	public class EBan
	{
		/// <summary>
		/// Shared, publicly writable instance. Replacing it changes what later lookups through this
		/// field see, while references taken earlier keep pointing at the old object.
		/// </summary>
		public static EBan Current;

		private string bhPb;

		private string jbzjPb;

		private string qbjPb;

		private string mrzzDj;

		private string bhcDj;

		private int qzDj;

		private int bhDj;

		private int dbbhrcd;

		private BBGZ_GJ bbgzGaiJ;

		private ZBGZ_GJ zbgzGaiJ;

		private string zzwgGaiJ;

		private string bzwgGaiJ;

		private string bhcGaiJ;

		private int bhcDefaultCd;

		private int qzGaiJ;

		private YPJBZ_GJ ypjbzGaiJ;

		private string jbzjFbj;

		private string ljFbj;

		private int qzFbj;

		private XSFS_FBJ xsfsFbj;

		private string jbzjWdj;

		private string ljWdj;

		private string wgcdWdj;

		private int cdWdj;

		private int qzWdj;

		private string jbzjJyb;

		private int ygJyb;

		private string laJyb;

		private DJMG_JYB djLaJyb;

		private HBXS_JYB hbjyjJyb;

		private int gcJb;

		private int bkJb;

		private string bdkJb;

		/// <summary>
		/// Free-form string-to-string table carried alongside the typed settings. It starts as an
		/// empty dictionary rather than null, though the setter accepts any assignment, including
		/// null.
		/// </summary>
		private Dictionary<string, string> banTableData;

		/// <summary>
		/// The numeric prefixes on the Category names, "1公共" through "7降板与洞口", make a property grid
		/// that sorts categories alphabetically list the groups in that order.
		/// </summary>
		[DisplayName("编号▼")]
		[Description("1+#为自动递增,无+号不递增\n[重新编号]右键1+?#相同钢筋合并编号")]
		[Category("1公共")]
		public string BH_PB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bhPb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bhPb = value;
			}
		}

		/// <summary>
		/// The setter does no parsing or checking and stores any text, including null or empty. The
		/// attached converter only takes part when the value is edited through a designer-style
		/// property grid, not when code assigns the property directly.
		/// </summary>
		[TypeConverter(typeof(JBStrConverter))]
		[Category("1公共")]
		[DisplayName("规格间距▼")]
		[Description("格式：C8@200;C8/10@200;C8@200 C10@200")]
		public string JBZJ_PB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return jbzjPb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				jbzjPb = value;
			}
		}

		[Description("格式：50;S;S/2;50+S/2")]
		[DisplayName("起步距")]
		[Category("1公共")]
		[TypeConverter(typeof(QBJStrConverter))]
		public string QBJ_PB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return qbjPb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				qbjPb = value;
			}
		}

		[DisplayName("底筋锚入支座")]
		[Description("格式：200;W/2+25;12*d;-50")]
		[TypeConverter(typeof(MRZZStrConverter))]
		[Category("2底筋")]
		public string MRZZ_DJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return mrzzDj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mrzzDj = value;
			}
		}

		[TypeConverter(typeof(CRCDStrConverter))]
		[DisplayName("保护层(无支座端)")]
		[Category("2底筋")]
		public string BHC_DJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bhcDj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bhcDj = value;
			}
		}

		/// <summary>
		/// An int property paired with a converter. Grid edits go through that converter, while
		/// direct code assignment accepts any int, including zero or negative values, because the
		/// setter has no check.
		/// </summary>
		[Category("2底筋")]
		[TypeConverter(typeof(QZStrConverter))]
		[DisplayName("底筋取整")]
		public int QZ_DJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return qzDj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				qzDj = value;
			}
		}

		[TypeConverter(typeof(CDStrConverter))]
		[Description("用于计算盖筋板中弯勾长度，板边框记录板厚右键可修改")]
		[DisplayName("板厚▼")]
		[Category("2底筋")]
		public int BH_DJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bhDj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bhDj = value;
			}
		}

		[Category("2底筋")]
		[DisplayName("点布板忽略长度")]
		[Description("柱角或转角两边的尺寸小于这长度就忽略,\n尾数2时显示异形板布筋网格线(例如:502)")]
		public int DBBHRCD
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dbbhrcd;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Only values from 251 to 999 are kept. Anything else, such as 200 or 1000, is
				// dropped without error and the old value stays (500 by default). The
				// description's example 502 passes this check.
				if (value > 250 && value < 1000)
				{
					dbbhrcd = value;
				}
			}
		}

		[DisplayName("边部规则")]
		[TypeConverter(typeof(EnumConverter))]
		[Category("3盖筋")]
		public BBGZ_GJ BBGZ_GaiJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bbgzGaiJ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bbgzGaiJ = value;
			}
		}

		[TypeConverter(typeof(EnumConverter))]
		[Category("3盖筋")]
		[DisplayName("中部规则")]
		public ZBGZ_GJ ZBGZ_GaiJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return zbgzGaiJ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				zbgzGaiJ = value;
			}
		}

		[TypeConverter(typeof(CRCDStrConverter))]
		[Category("3盖筋")]
		[DisplayName("支座弯钩")]
		[Description("格式：100;15*d")]
		public string ZZWG_GaiJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return zzwgGaiJ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				zzwgGaiJ = value;
			}
		}

		[Description("格式：70;H-30")]
		[Category("3盖筋")]
		[TypeConverter(typeof(BanHouConverter))]
		[DisplayName("板中弯钩")]
		public string BZWG_GaiJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bzwgGaiJ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bzwgGaiJ = value;
			}
		}

		[Category("3盖筋")]
		[TypeConverter(typeof(BHCStrConverter))]
		[DisplayName("保护层")]
		[Description("用于边支座")]
		public string BHC_GaiJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bhcGaiJ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bhcGaiJ = value;
			}
		}

		[Description("用于只画盖筋线没标注长度的")]
		[TypeConverter(typeof(CDStrConverter))]
		[DisplayName("未标注长度")]
		[Category("3盖筋")]
		public int BHC_DeFaultCD
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bhcDefaultCd;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bhcDefaultCd = value;
			}
		}

		[Category("3盖筋")]
		[TypeConverter(typeof(QZStrConverter))]
		[Description("建议设置50或100，右键可以修改已做好的盖筋取整")]
		[DisplayName("盖筋取整▼")]
		public int QZ_GaiJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return qzGaiJ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				qzGaiJ = value;
			}
		}

		[TypeConverter(typeof(EnumConverter))]
		[Category("3盖筋")]
		[DisplayName("原配筋标注")]
		[Description("逐个拾取用，一键识别保留")]
		public YPJBZ_GJ YPJBZ_GaiJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ypjbzGaiJ;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ypjbzGaiJ = value;
			}
		}

		[Category("4分布筋")]
		[DisplayName("分布筋配筋▼")]
		[Description("格式：C6@200，清空配筋就不计算")]
		[TypeConverter(typeof(JBStrConverter))]
		public string JBZJ_FBJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return jbzjFbj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				jbzjFbj = value;
			}
		}

		[DisplayName("分布筋搭接")]
		[Category("4分布筋")]
		[TypeConverter(typeof(CRCDStrConverter))]
		public string LJ_FBJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ljFbj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ljFbj = value;
			}
		}

		[DisplayName("分布筋取整")]
		[Category("4分布筋")]
		[TypeConverter(typeof(QZStrConverter))]
		public int QZ_FBJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return qzFbj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				qzFbj = value;
			}
		}

		[DisplayName("显示方式")]
		[TypeConverter(typeof(EnumConverter))]
		[Category("4分布筋")]
		public XSFS_FBJ XSFS_FBJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return xsfsFbj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				xsfsFbj = value;
			}
		}

		[DisplayName("温度筋配筋▼")]
		[Description("格式：C6@200，清空配筋就不计算")]
		[Category("5温度筋")]
		[TypeConverter(typeof(JBStrConverter))]
		public string JBZJ_WDJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return jbzjWdj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				jbzjWdj = value;
			}
		}

		[Description("格式：300;30*d")]
		[Category("5温度筋")]
		[TypeConverter(typeof(CRCDStrConverter))]
		[DisplayName("温度筋搭接")]
		public string LJ_WDJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ljWdj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ljWdj = value;
			}
		}

		[Category("5温度筋")]
		[Description("格式：0;150;10*d")]
		[DisplayName("弯钩长度")]
		[TypeConverter(typeof(CRCDStrConverter))]
		public string WGCD_WDJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return wgcdWdj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				wgcdWdj = value;
			}
		}

		[DisplayName("起布长度")]
		[Category("5温度筋")]
		[TypeConverter(typeof(CDStrConverter))]
		[Description("短跨超过起布长度才会计算温度筋")]
		public int CD_WDJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return cdWdj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				cdWdj = value;
			}
		}

		[DisplayName("温度筋取整")]
		[TypeConverter(typeof(QZStrConverter))]
		[Category("5温度筋")]
		public int QZ_WDJ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return qzWdj;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				qzWdj = value;
			}
		}

		[Category("6加腋板")]
		[DisplayName("加腋板配筋▼")]
		[Description("格式：C12@200，清空按板底筋配筋")]
		[TypeConverter(typeof(JBStrConverter))]
		public string JBZJ_JYB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return jbzjJyb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				jbzjJyb = value;
			}
		}

		[Category("6加腋板")]
		[DisplayName("腋高")]
		[Description("格式：200")]
		[TypeConverter(typeof(CDStrConverter))]
		public int YG_JYB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ygJyb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				ygJyb = value;
			}
		}

		[TypeConverter(typeof(CRCDStrConverter))]
		[Category("6加腋板")]
		[DisplayName("加腋筋锚固(La)")]
		[Description("格式：300;30*d")]
		public string La_JYB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return laJyb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				laJyb = value;
			}
		}

		[TypeConverter(typeof(EnumConverter))]
		[DisplayName("底筋锚固")]
		[Category("6加腋板")]
		public DJMG_JYB DJLa_JYB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return djLaJyb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				djLaJyb = value;
			}
		}

		[Category("6加腋板")]
		[Description("合并之后的加腋筋编号和板芯的编号不会同一个")]
		[TypeConverter(typeof(EnumConverter))]
		[DisplayName("合并加腋筋▼")]
		public HBXS_JYB HBJYJ_JYB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return hbjyjJyb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				hbjyjJyb = value;
			}
		}

		/// <summary>
		/// Exposed as float but backed by an int field, so the fraction is always lost on storage.
		/// </summary>
		[Category("7降板与洞口")]
		[Description("格式：-50;-0.05,只支持负数")]
		[DisplayName("降板高差▼")]
		public float GC_JB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The int field widens to float on read, so a value set as -50.7 reads back as
				// -50.
				return gcJb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				float num = value;
				// Inputs strictly between -2 and 0 are scaled by 1000: -0.05 becomes -50 and -1.5
				// becomes -1500. Values at or below -2, including -2 itself, pass through
				// unscaled.
				if (num < 0f && num > -2f)
				{
					num = value * 1000f;
				}
				// Only results strictly between -2000 and 0 are kept, truncated toward zero by the
				// int cast. For example, -50 stores -50, -0.05 stores -50 and -2 stores -2. Zero,
				// positive values, and -2000 or lower are ignored, leaving the previous value.
				if (num < 0f && num > -2000f)
				{
					gcJb = (int)num;
				}
			}
		}

		[Description("格式：0;120，0表示max(板厚,150)")]
		[Category("7降板与洞口")]
		[DisplayName("降板边宽")]
		public int BK_JB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bkJb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Accepts 0 through 999, where 0 is a valid setting with its own meaning in the
				// description. A negative value, or 1000 and above, is ignored.
				if (value >= 0 && value < 1000)
				{
					bkJb = value;
				}
			}
		}

		[Description("格式：0;600*800，0绘制多边形")]
		[Category("7降板与洞口")]
		[DisplayName("板洞口▼")]
		public string BDK_JB
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bdkJb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The text is stored only if it matches the pattern held in StringTable under key
				// 98358, otherwise the old value is kept. Regex.IsMatch throws
				// ArgumentNullException for a null input, so assigning null raises an exception
				// instead of being ignored.
				if (Regex.IsMatch(value, StringTable.Get(98358)))
				{
					bdkJb = value;
				}
			}
		}

		/// <summary>
		/// Hidden from the property grid, so this table is reachable only from code.
		/// </summary>
		[Browsable(false)]
		public Dictionary<string, string> BanTableData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return banTableData;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				banTableData = value;
			}
		}

		/// <summary>
		/// Writes starting values directly into the fields rather than through the properties. The
		/// StringTable-based string defaults therefore skip setter checks such as the pattern test
		/// on BDK_JB.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public EBan()
		{
			bhPb = StringTable.Get(98388);
			jbzjPb = StringTable.Get(98398);
			qbjPb = StringTable.Get(98414);
			mrzzDj = StringTable.Get(98422);
			bhcDj = StringTable.Get(98438);
			qzDj = 50;
			bhDj = 100;
			// Set straight on the field. 500 lies inside the 251 to 999 window that the DBBHRCD
			// setter enforces, so the default is also a value the setter would accept.
			dbbhrcd = 500;
			bbgzGaiJ = BBGZ_GJ.标注到支座边;
			zbgzGaiJ = ZBGZ_GJ.标注到支座边;
			zzwgGaiJ = StringTable.Get(98446);
			bzwgGaiJ = StringTable.Get(98458);
			bhcGaiJ = StringTable.Get(98466);
			bhcDefaultCd = 500;
			qzGaiJ = 50;
			jbzjFbj = StringTable.Get(98474);
			ljFbj = StringTable.Get(98490);
			qzFbj = 100;
			jbzjWdj = StringTable.Get(98500);
			ljWdj = StringTable.Get(98516);
			wgcdWdj = StringTable.Get(98526);
			cdWdj = 4200;
			qzWdj = 100;
			jbzjJyb = StringTable.Get(98532);
			ygJyb = 200;
			laJyb = StringTable.Get(98550);
			// Written directly as an int. It is also a value the GC_JB setter would accept
			// unchanged.
			gcJb = -50;
			bdkJb = StringTable.Get(98560);
			// Fields not assigned in this constructor keep their type defaults. bkJb starts at 0,
			// and the four enum fields ypjbzGaiJ, xsfsFbj, djLaJyb and hbjyjJyb start at the enum
			// value 0.
			banTableData = new Dictionary<string, string>();
		}

		/// <summary>
		/// The runtime runs this once, before the type is first used, so Current already holds an
		/// instance when any code first reads it. Later code may still assign a different object or
		/// null to it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static EBan()
		{
			Current = new EBan();
		}
	}
}
