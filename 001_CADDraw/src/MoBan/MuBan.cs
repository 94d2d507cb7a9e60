/*
 * Holds one shared settings object whose properties appear in a property grid through their
 * Category, DisplayName and Browsable attributes, plus static helpers for a server check, file
 * download, text encoding and geometry. Several setters check the typed text with regular
 * expressions and keep the old value on a mismatch, and the template size setter also writes
 * derived numbers into MuBanPolyline's static fields. EJMBBBXX sends device details to a server
 * and keeps the reply's Code and Tag in static fields. It may launch an updater, or it passes a
 * trimmed payload to GetMBMLS, which fills MBMLS. CreatePolyline joins loose segments end to end,
 * and GetDrawInfo parses a pipe-separated string into point and bulge lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Security.Cryptography;
using System.Text;
using System.Speech.Synthesis;
using Microsoft.VisualBasic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Drawing;
using CADDraw.Tool;
using System.Management;
using System.Web.Script.Serialization;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;
namespace CADDraw.MoBan
{
    public partial class MuBan
    {
        /// <summary>
        /// Single shared instance that the static methods below read and write, for example
        /// Current.Addr in EJMBBBXX, so every caller sees the same settings.
        /// </summary>
        public static MuBan Current = new MuBan();

        #region 参数
        string _BH = 编号前缀.q;
        [Category("1公共"), DisplayName("编号▼"), Description("1+#为自动递增,无+号不递增")]
        public string BH
        {
            get { return _BH; }
            set { _BH = value; }
        }
        string _MBZG = "3.5";
        [Category("1公共"), DisplayName("字高▼"), Description("编号,常规,边框线长度")]
        public string MBZG
        {
            get { return _MBZG; }
            set
            {
                // Trimming comes before the length test, so surrounding spaces do not count toward
                // the minimum of three characters; shorter input is ignored and the old value
                // stays.
                value = value.Trim();
                if (value.Length > 2)
                {
                    // The whole string must hold exactly three numbers, each a non-zero-led run of
                    // up to six digits or a 0, then one optional character and up to two digits,
                    // with optional commas between them; for example "3.5,2.5,300" matches and is
                    // stored as typed.
                    if (Regex.IsMatch(value, @"^(([1-9]\d{0,5}.?)|(0.))(\d{0,2})(,\s*)?(([1-9]\d{0,5}.?)|(0.))(\d{0,2})(,\s*)?(([1-9]\d{0,5}.?)|(0.))(\d{0,2})$")) _MBZG = value;
                    else
                    {
                        // Fallback pulls every number-shaped piece out of looser input; for
                        // example "3.5 2.5 300" yields "3.5", "2.5" and "300", which are joined as
                        // "3.5,2.5,300".
                        List<string> lis = new List<string>();
                        Match match = new Regex(@"(([1-9]\d{0,5}.?)|(0.))(\d{0,2})(,\s*)?").Match(value);
                        while (match.Success)
                        {
                            lis.Add(match.Value);
                            match = match.NextMatch();
                        }
                        // With fewer than three pieces found the previous value is kept without
                        // any message.
                        if (lis.Count >= 3) _MBZG = string.Join(",", lis);
                    }
                }
            }
        }
        [Browsable(false)]
        public int XH;

        double xdbg;
        [DisplayName("相对标高▼"), Category("1公共"), TypeConverter(typeof(BGStrConverter))]
        public double XDBG
        {
            get { return xdbg; }
            set { xdbg = value; }
        }
        int cgao = 3000;
        [Category("1公共"), DisplayName("层高▼"), TypeConverter(typeof(CGStrConverter))]
        public int CG
        {
            get { return cgao; }
            set { cgao = value; }
        }
        /// <summary>
        /// Shorter side of the template size, written only by the MBGG setter together with CC2.
        /// </summary>
        [Browsable(false)]
        public int CC1 = 915;
        [Browsable(false)]
        public int CC2 = 1830;

        string _MBGG = "915,1830";
        [DisplayName("模板规格"), Category("1公共")]
        public string MBGG
        {
            get { return _MBGG; }
            set
            {
                // Both sides must be 1 to 4 digits with no leading zero and one comma between
                // them; anything else shows the format hint and leaves CC1, CC2 and _MBGG
                // unchanged.
                if (Regex.IsMatch(value, @"^(([1-9][0-9]{0,3}),([1-9][0-9]{0,3}))$"))
                {
                    // The pattern here is unanchored, but the anchored check above has already
                    // guaranteed that exactly these two numbers are present.
                    Match match = Regex.Match(value, @"(?<number1>[0-9]{1,4}),(?<number2>[0-9]{1,4})");
                    CC1 = int.Parse(match.Groups["number1"].Value);
                    CC2 = int.Parse(match.Groups["number2"].Value);
                    // Sorts the sides so CC1 is the smaller one; for example "1830,915" gives CC1
                    // = 915 and CC2 = 1830, while _MBGG still keeps the text in the order it was
                    // typed.
                    if (CC1 > CC2)
                    {
                        CC2 = CC1;
                        // Re-reads the second number because CC1 was just copied into CC2, so the
                        // swap needs no temporary variable.
                        CC1 = int.Parse(match.Groups["number2"].Value);
                    }
                    // Pushes the sheet area and long side into MuBanPolyline's static fields; for
                    // 915,1830 the area is 915 * 1830 = 1674450. This only happens when the setter
                    // runs, not from the field defaults above.
                    MuBanPolyline.Area0 = CC1 * CC2;
                    MuBanPolyline.CC2 = CC2;
                    _MBGG = value;
                }
                else
                    System.Windows.Forms.MessageBox.Show(@"模板规格格式中间逗号分隔，例如：915,1830",
                   "提示",
                   MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        int _MBHG = 15;
        [Category("1公共"), DisplayName("模板厚度")]
        public int MBHD
        {
            get { return _MBHG; }
            set { _MBHG = value; }
        }

        int _Q_Hou = 200;
        [DisplayName("墙厚"), Category("2柱墙")]
        public int Q_Hou
        {
            get { return _Q_Hou; }
            set { _Q_Hou = value; }
        }
        int _Q_XDTG = 15;
        [DisplayName("下端提高"), Category("2柱墙")]
        public int Q_XDTG
        {
            get { return _Q_XDTG; }
            set { _Q_XDTG = value; }
        }
        string _L_JM = "450*1000";
        [DisplayName("截面▼"), Category("3梁")]
        public string L_JM
        {
            get { return _L_JM; }
            set
            {
                // Accepts only a width of 350, 400, 450 or 500 combined with one of the listed
                // heights, written as width*height; any other text shows the size list and keeps
                // the previous section.
                if (Regex.IsMatch(value, @"^((350|400|450|500)\*(300|350|400|450|500|550|600|650|700|800|900|1000|1200))$"))
                    _L_JM = value;
                else
                    MessageBox.Show(@"梁截面只支持以下尺寸:
350*300,350*350,350*400,350*450,350*500,// 350
400*300,400*350,400*400,400*450,400*500,400*550,
400*600,400*650,400*700,400*800,400*900,
450*300,450*350,450*400,450*450,450*500,450*550,450*600,450*650,450*700,450*800,450*900,450*1000,
500*300,500*350,500*400,500*450,500*500,500*550,500*600,500*650,500*700,500*800,500*900,500*1000,500*1200",
                   "提示",
                   MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        int _L_DBHD = 20;
        [DisplayName("底板厚度"), Category("3梁")]
        public int L_DBHD
        {
            get { return _L_DBHD; }
            set { _L_DBHD = value; }
        }
        int _L_CLKD = 200;
        [DisplayName("次梁宽度"), Description("用于主梁边线拉通"), Category("3梁")]
        public int L_CLKD
        {
            get { return _L_CLKD; }
            set { _L_CLKD = value; }
        }
        int _L_LTJL = 100;
        [DisplayName("拉通距离"), Description("梁边线与柱框的缝隙"), Category("3梁")]
        public int L_LTJL
        {
            get { return _L_LTJL; }
            set { _L_LTJL = value; }
        }

        int _B_Hou = 120;
        [DisplayName("板厚▼"), Category("4板")]
        public int B_Hou
        {
            get { return _B_Hou; }
            set { _B_Hou = value; }
        }
        int _B_XBBJZ = 200;
        [DisplayName("小板布中间"), Description("小于设置尺寸，布置在中间"), Category("4板")]
        public int B_XBBJZ
        {
            get { return _B_XBBJZ; }
            set { _B_XBBJZ = value; }
        }
        Bool _B_DFBZ = Bool.是;
        [DisplayName("异形板对缝布置"), Category("4板")]
        public Bool B_DFBZ
        {
            get { return _B_DFBZ; }
            set { _B_DFBZ = value; }
        }
        SCMB _SCMB;
        [DisplayName("选定构件"), Category("5生成模板")]
        public SCMB SCMB_
        {
            get { return _SCMB; }
            set { _SCMB = value; }
        }

        ZJZF _Z_ZJZF;
        [DisplayName("矩形柱转角做法"), Category("5生成模板")]
        public ZJZF Z_ZJZF
        {
            get { return _Z_ZJZF; }
            set { _Z_ZJZF = value; }
        }
        Bool _L_SFBB = Bool.是;
        [DisplayName("梁邦包梁底"), Description("否:梁底加宽,梁邦高度扣减"), Category("5生成模板")]
        public Bool L_SFBB
        {
            get { return _L_SFBB; }
            set { _L_SFBB = value; }
        }
        Bool _L_CLSRZL = Bool.是;
        [DisplayName("次梁伸入主梁"), Category("5生成模板")]
        public Bool L_CLSRZL
        {
            get { return _L_CLSRZL; }
            set { _L_CLSRZL = value; }
        }
        Bool _LZPB = Bool.是;
        [DisplayName("梁柱配板"), Category("5生成模板")]
        public Bool LZPB
        {
            get { return _LZPB; }
            set { _LZPB = value; }
        }
        int _LSCC = 50;
        [DisplayName("修改模板▼"), Category("5生成模板")]
        public int LSCC
        {
            get { return _LSCC; }
            set { _LSCC = value; }
        }

        string _p1 = "";
        [Browsable(false)]
        public string p1
        {
            get { return _p1; }
            set { _p1 = value; }
        }
        string _p2 = "";
        [Browsable(false)]
        public string p2
        {
            get { return _p2; }
            set { _p2 = value; }
        }
        string _p4 = "";
        [Browsable(false)]
        public string p4
        {
            get { return _p4; }
            set { _p4 = value; }
        }

        int _syts = 0;
        [Browsable(false)]
        public int syts
        {
            get { return _syts; }
            set { _syts = value; }
        }
        [Browsable(false)]
        public bool Lb_save = false;
        [Browsable(false)]
        public bool bool_checked = false;
        [Browsable(false)]
        public int PWidth = 740;
        [Browsable(false)]
        public string chazhao = "";
        [Browsable(false)]
        public string tihuan = "";
        [Browsable(false)]
        public string Project_name = "材料表";
        string _Addr = "";
        [Browsable(false)]
        public string Addr
        {
            get { return _Addr; }
            set { _Addr = value; }
        }

        Bool _DJXHJX = Bool.是;
        [DisplayName("对角线画矩形"), Category("6绘制构件")]
        public Bool DJXHJX
        {
            get { return _DJXHJX; }
            set { _DJXHJX = value; }
        }
        GJOption _HZGJXX = GJOption.墙;
        [DisplayName("绘制构件"), Category("6绘制构件")]
        public GJOption HZGJXX
        {
            get { return _HZGJXX; }
            set { _HZGJXX = value; }
        }
        int _LDKGD = 1200;
        [DisplayName("梁、洞口高度"), Category("6绘制构件")]
        public int LDKGD
        {
            get { return _LDKGD; }
            set { _LDKGD = value; }
        }
        int _PDBH = 200;
        [DisplayName("坡道板厚"), Category("6绘制构件")]
        public int PDBH
        {
            get { return _PDBH; }
            set { _PDBH = value; }
        }
        string _Lb_bt = "构件尺寸";
        [DisplayName("表标题内容"), Category("7打印")]
        public string Lb_bt
        {
            get { return _Lb_bt; }
            set { _Lb_bt = value; }
        }
        /// <summary>
        /// Built once, when the instance is created, from the current date and the user name; the
        /// "yyy" year format prints at least three digits, which gives a four-digit year for
        /// current dates.
        /// </summary>
        string _Lb_yj = $"{DateTime.Now.ToString("yyy-MM-dd")} {Environment.UserName}";
        [DisplayName("表页脚内容"), Category("7打印")]
        public string Lb_yj
        {
            get { return _Lb_yj; }
            set { _Lb_yj = value; }
        }
        Bool _Lb_Myybt = Bool.是;
        [DisplayName("每页有标题"), Category("7打印")]
        public Bool Lb_Myybt
        {
            get { return _Lb_Myybt; }
            set { _Lb_Myybt = value; }
        }
        Bool _Lb_Dysj = Bool.是;
        [DisplayName("打印时间"), Category("7打印")]
        public Bool Lb_Dysj
        {
            get { return _Lb_Dysj; }
            set { _Lb_Dysj = value; }
        }
        string _Lb_ymbj = "10,10,10,10";
        [DisplayName("页面边距"), Description("上,下,左,右"), Category("7打印")]
        public string Lb_ymbj
        {
            get { return _Lb_ymbj; }
            set
            {
                // Each of the four margins must be one or two digits; text that does not match is
                // ignored silently and leaves all four margin fields as they were.
                if (Regex.IsMatch(value, @"^\d{1,2},\d{1,2},\d{1,2},\d{1,2}$"))
                {
                    Match match = Regex.Match(value, @"(?<shang>\d{1,2}),(?<xia>\d{1,2}),(?<zuo>\d{1,2}),(?<you>\d{1,2})");

                    // The four numbers go, in the order they were typed, into Lb_ymsbj, Lb_ymxbj,
                    // Lb_ymzbj and Lb_ymybj, and only then is the source text stored.
                    Lb_ymsbj = int.Parse(match.Groups["shang"].Value);
                    Lb_ymxbj = int.Parse(match.Groups["xia"].Value);
                    Lb_ymzbj = int.Parse(match.Groups["zuo"].Value);
                    Lb_ymybj = int.Parse(match.Groups["you"].Value);
                    _Lb_ymbj = value;
                }

            }
        }
        int _Lb_ymsbj = 10;
        [Browsable(false)]
        public int Lb_ymsbj
        {
            get { return _Lb_ymsbj; }
            set { _Lb_ymsbj = value; }
        }
        int _Lb_ymxbj = 13;
        [Browsable(false)]
        public int Lb_ymxbj
        {
            get { return _Lb_ymxbj; }
            set { _Lb_ymxbj = value; }
        }
        int _Lb_ymzbj = 10;
        [Browsable(false)]
        public int Lb_ymzbj
        {
            get { return _Lb_ymzbj; }
            set { _Lb_ymzbj = value; }
        }
        int _Lb_ymybj = 10;
        [Browsable(false)]
        public int Lb_ymybj
        {
            get { return _Lb_ymybj; }
            set { _Lb_ymybj = value; }
        }
        Bool _Lb_Spjz = Bool.是;
        [DisplayName("水平居中"), Category("7打印")]
        public Bool Lb_Spjz
        {
            get { return _Lb_Spjz; }
            set { _Lb_Spjz = value; }
        }
        Bool _Lb_Hxdy;
        [DisplayName("横向打印"), Category("7打印")]
        public Bool Lb_Hxdy
        {
            get { return _Lb_Hxdy; }
            set { _Lb_Hxdy = value; }
        }
        Bool _ShowEJTool = Bool.是;
        [DisplayName("显示E筋工具"), Category("8其他"), Description("设置后重新打开CAD生效")]
        public Bool ShowEJTool
        {
            get { return _ShowEJTool; }
            set { _ShowEJTool = value; }
        }

        string _Lb_path1 = @"C:\Program Files (x86)\CADGH2_Data\杰筑结构施工图辅助工具\Program\WdExportPDF.exe";
        [Browsable(false)]
        public string Lb_path1
        {
            get { return _Lb_path1; }
            set { _Lb_path1 = value; }
        }
        string _Lb_path2 = @"C:\Program Files (x86)\CADGH2_Data\杰筑结构施工图辅助工具\Program\宏命令.scr";
        [Browsable(false)]
        public string Lb_path2
        {
            get { return _Lb_path2; }
            set { _Lb_path2 = value; }
        }
        int _Lb_Fgkkd = 200;
        [Browsable(false)]
        public int Lb_Fgkkd
        {
            get { return _Lb_Fgkkd; }
            set { _Lb_Fgkkd = value; }
        }
        string _Lb_lk = "";
        [Browsable(false)]
        public string Lb_lk
        {
            get { return _Lb_lk; }
            set { _Lb_lk = value; }
        }
        /// <summary>
        /// Kept as HTML colour text, so it is saved as a plain string and can be turned back into a
        /// Color with ColorTranslator.FromHtml.
        /// </summary>
        string _Colors = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.MistyRose);
        [Browsable(false)]
        public string Colors
        {
            get { return _Colors; }
            set { _Colors = value; }
        }
        int _FontSize = Convert.ToInt32(14);
        [Browsable(false)]
        public int FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; }
        }
        string _ImageAlign = "下方";
        [Browsable(false)]
        public string ImageAlign
        {
            get { return _ImageAlign; }
            set { _ImageAlign = value; }
        }
        string _FontAlign = "中间对齐";
        [Browsable(false)]
        public string FontAlign
        {
            get { return _FontAlign; }
            set { _FontAlign = value; }
        }
        #endregion
        #region 获取软件密钥
        /// <summary>
        /// 加密并截取
        /// </summary>
        /// <param name="str"></param>
        /// <param name="code">8,limit>=8</param>
        /// <returns></returns>
        public static string Encrypt(string str, int code)
        {
            // The MD5 hash of the UTF-8 bytes, written as 32 upper-case hex characters once
            // BitConverter's dashes are removed; code 8 returns characters 2 to 9, code 16 returns
            // characters 8 to 23, code 32 returns the whole string, and any other code returns
            // null.
            string miwen = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-", null);

            if (code == 8) return miwen.Substring(2, 8);
            else if (code == 16) return miwen.Substring(8, 16);
            else if (code == 32) return miwen;
            else return null;
        }
        /// <summary>
        /// The last server status, written by EJMBBBXX; 200 is the only value that lets that method
        /// reach its payload step without the update branch.
        /// </summary>
        public static int Code = 0;
        public static string ProgramName = "天正辅助工具";
        public static string testing = "";
        public static string[] MBMLS = null;
        public static string MText = "0M-BH";//编号文字图层
        public static string MPoly = "0M-CXQ";//闭合轮廓图层(开口的在0M-HBQ)
        public static int Tag = 0;
        public static string IPV4 = "";
        /// <summary>
        /// 解析Base64数据
        /// </summary>
        /// <param name="testing"></param>
        public static void GetMBMLS(string testing)
        {
            // Strings of 50 characters or fewer are ignored, so MBMLS keeps its earlier value,
            // which starts as null; longer text must be valid Base64, otherwise
            // Convert.FromBase64String throws.
            if (testing.Length > 50)
            {
                byte[] outputb = Convert.FromBase64String(testing);
                MBMLS = Encoding.UTF8.GetString(outputb).Split(',');
            }
        }
        /// <summary>
        /// 自定义密码加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string zfjm1(string str)
        {
            // Input of two characters or fewer comes back unchanged and untrimmed; the trim
            // happens only after the length test.
            if (str.Length > 2)
            {
                str = str.Trim();
                char[] ar = str.ToCharArray();
                string[] fstr = new string[ar.Length];
                for (int i = 0; i < ar.Length; i++)
                {
                    if (ar[i] < 256)
                    {
                        // Each character below 256 becomes 400 plus its code, which is always
                        // three digits from 400 to 655, rotated so the last digit comes first; for
                        // example 'a' (97) gives 497, which becomes "749".
                        fstr[i] = (400 + ar[i]).ToString();
                        fstr[i] = fstr[i].Substring(2) + fstr[i][0] + fstr[i][1];
                    }
                    else
                    {
                        // After this message the slot stays null, and string.Join treats it as
                        // empty, so that character adds nothing to the output.
                        System.Windows.Forms.MessageBox.Show("密码格式不正确");
                    }
                }
                str = string.Join("", fstr);
                Random r = new Random();
                int n1 = r.Next(1, 8);
                int n2 = r.Next(100, 10000);
                string st = n2.ToString();
                // The output is n1 (1 to 7), the digit count of n2 (3 or 4), the first n1 encoded
                // digits, the random n2, then the rest; for example "abc" encodes to "749849949",
                // and with n1 = 2 and n2 = 1234 the result is "247412349849949".
                str = n1.ToString() + st.Length.ToString() + str.Substring(0, n1) + st + str.Substring(n1);
            }
            return str;
        }
        /// <summary>
        /// 自定义密码解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string zfjm2(string str)
        {
            // Strings of 14 characters or fewer are returned unchanged; a three-character password
            // already produces 15 characters through zfjm1.
            if (str.Length > 14)
            {
                int a = Convert.ToInt32(str[0].ToString());
                int b = Convert.ToInt32(str[1].ToString());
                // Uses the two leading digits to cut out the random block; for "247412349849949",
                // a = 2 and b = 4 keep "74" plus "9849949", which gives "749849949".
                str = str.Substring(2, a) + str.Substring(2 + a + b);
                char[] n1 = new char[str.Length / 3];
                int n2 = 0;
                for (int i = 0; i < str.Length; i += 3)
                {
                    // Undoes the rotation by reading each group as its middle, last and first
                    // digit; "749" becomes 497, and 497 minus 400 is 97, which is 'a'.
                    n1[n2] = (char)(Convert.ToInt32(str.Substring(i + 1, 1) + str.Substring(i + 2, 1) + str.Substring(i, 1)) - 400);
                    n2++;
                }
                str = new string(n1);
            }
            return str;
        }

        /// <summary>
        /// P/Invoke of the Windows InternetGetConnectedState call; IsConnected discards the
        /// returned flags and uses only its boolean result.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool ConnState(out int i, int b);
        /// <summary>
        /// 判断是否连接到Internet
        /// </summary>
        /// <returns></returns>
        public static bool IsConnected()
        {
            int i = 0;
            return ConnState(out i, 0);
        }
        /// <summary>
        /// 获取IP地址  
        /// </summary>
        /// <returns></returns>
        public static string GetAddressIP()
        {
            string name = "";
            var addr = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            foreach (IPAddress _IPAddress in addr)
            {
                AddressFamily ip = _IPAddress.AddressFamily;
                // Comparing the enum's name to "InterNetwork" picks IPv4 addresses; the loop keeps
                // overwriting, so the last IPv4 address in the host list wins, and an empty string
                // is returned when there is none.
                if (ip.ToString() == "InterNetwork")
                {
                    name = _IPAddress.ToString();
                }
            }
            return name;
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool DownUpdate(string filename, string url)
        {
            try
            {
                // Appends a random number from 1 to 99 as a query string, so repeated downloads of
                // the same file send differing request addresses.
                string url22 = url + "?" + (new Random().Next(1, 100));
                Stream stream75771 = ((HttpWebResponse)((HttpWebRequest)HttpWebRequest.Create(url22)).GetResponse()).GetResponseStream();
                // FileMode.Create replaces any existing file at that path before the copy starts.
                Stream stream23761 = new FileStream(filename, FileMode.Create);
                byte[] byts8383 = new byte[1024];
                // Copies in 1024-byte chunks until Read returns 0, which marks the end of the
                // response stream.
                int os18389 = stream75771.Read(byts8383, 0, byts8383.Length);
                while (os18389 > 0)
                {
                    stream23761.Write(byts8383, 0, os18389);
                    os18389 = stream75771.Read(byts8383, 0, byts8383.Length);
                }
                stream23761.Close();
                stream75771.Close();//关闭流
            }
            catch (Exception ex)
            {
                // Any failure during the request or the copy is reported with the class and method
                // name and turns into a false result instead of an exception.
                MessageBox.Show("下载发生错误" + ex.Message + "\r\n" + "出错位置：" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + ":方法名：" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
            return true;
        }
        public static bool EJMBBBXX(string name)
        {
            // The request body is the JSON array [program name, "v" plus product version, IPV4,
            // name]; IPV4 is sent as whatever value it holds at the time of the call.
            string[] strnames = new string[] { ProgramName, "v" + System.Windows.Forms.Application.ProductVersion, IPV4, name };
            //请求服务器，发送设备信息，验证授权
            HttpSendWebMan HSWM = new HttpSendWebMan(NetWorkWebApi.NameAddrHead);
            ResponseEntity response = HSWM.AutoHandle(NetWorkWebApi.CheckBban, new JavaScriptSerializer().Serialize(strnames));
            // A successful reply with a long message carries an address in its first
            // space-separated token; when that differs from the saved Addr it is stored and saved,
            // and the status is changed to 303 so the update branch below runs.
            if (response.Code == 200 && response.Message.Length > 100)
            {
                if (Current.Addr != response.Message.Split(' ')[0])
                {
                    response.Code = 303;
                    Current.Addr = response.Message.Split(' ')[0];
                    Tools.SaveSettings();
                }
            }

            Code = response.Code;
            Tag = response.Tag;
            // Codes 301, 302 and 303 take the update path; any other non-200 code skips it and
            // only reaches the payload step below.
            if (Code != 200)
            {
                if (Code == 301 || Code == 302 || Code == 303)
                {
                    // For 303 the tokens come from Message, otherwise from Data; the code below
                    // reads indexes 0 to 4, so the string is expected to hold at least five
                    // space-separated tokens.
                    string[] strs = (Code == 303 ? response.Message : response.Data).Split(' ');
                    DialogResult res = DialogResult.OK;
                    // 303 shows no dialog, 302 shows an OK-only notice, and 301 asks OK/Cancel; a
                    // 301 cancel falls through to the payload step instead of updating.
                    if (Code != 303)
                        res = MessageBox.Show(strs[1] + (Code == 302 ? "" : "\r\n" + "是否打开客户端客户端进行更新！"), "更新提示", Code == 302 ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);//注意，消息对话框有返回值
                    if (res == DialogResult.OK || Code == 302 || Code == 303)//如果点击“确定”按钮
                    {
                        string vs1 = Application.StartupPath + "\\杰筑结构施工图辅助工具更新.exe";
                        // The updater is downloaded from token 2 when it is missing, or when token
                        // 3 equals the running product version; a failed download ends the check
                        // with false.
                        if (!System.IO.File.Exists(vs1) || strs[3] == System.Windows.Forms.Application.ProductVersion)
                        {
                            if (!DownUpdate(vs1, strs[2]))
                                return false;
                        }
                        if (System.IO.File.Exists(vs1))
                        {
                            if (Code != 303)
                                if (strs[4].Length > 10)
                                {
                                    Current.Addr = strs[4];
                                    Tools.SaveSettings();
                                }
                            Process currentProcess = Process.GetCurrentProcess();
                            // The current process name is Base64-encoded so it travels as a single
                            // space-free argument among the space-separated arguments passed to
                            // the updater.
                            string processname = Convert.ToBase64String(Encoding.UTF8.GetBytes(currentProcess.ProcessName));
                            System.Diagnostics.Process.Start(vs1,
                                strs[0] +
                                " " +
                                strs[1] +
                                " " +
                                response.Number +
                                " " +
                                response.Tag +
                                " " +
                                processname +
                                " " +
                                ProgramName
                                );
                            // After the updater is started the check reports false, so the caller
                            // does not continue as if authorised.
                            return false;
                        }
                    }
                }
            }

            #region 测试
            // This is the only path that returns true; it needs more than 50 characters of Data,
            // and name must end in six digits, otherwise int.Parse throws.
            if (response.Data.Length > 50)
            {
                int yy = int.Parse(name.Substring(name.Length - 6));
                // x1 is always 10 to 19 and x12 is always 5 to 9; for a name ending in 123457, x1
                // = 17 and x12 = 7, so Data characters 17 to 23 are cut out before decoding.
                int x1 = yy % 20 < 10 ? yy % 20 + 10 : yy % 20;
                int x12 = yy % 10 < 5 ? yy % 10 + 5 : yy % 10;
                response.Data = response.Data.Substring(0, x1) + response.Data.Substring(x1 + x12);
                MuBan.GetMBMLS(response.Data);
                return true;
            }
            #endregion
            return false;
        }
        #endregion
        #region 方法
        /// <summary>
        /// 根据线段创建多段线
        /// </summary>
        /// <param name="Lis"></param>
        /// <param name="isClosed"></param>
        /// <returns></returns>
        public static Polyline CreatePolyline(List<MBLine> Lis, ref bool isClosed)
        {
            // Chains the unused segments (Mark 0) into one polyline, marking each one it uses with
            // -1; this changes the caller's list items in place.
            Polyline yz = new Polyline();
            Autodesk.AutoCAD.Geometry.Point2d ps = new Autodesk.AutoCAD.Geometry.Point2d();
            // The outer loop repeats the full scan Lis.Count times, so segments that come later in
            // the list than the segment they attach to can still be joined on a later pass.
            for (int i = 0; i < Lis.Count; i++)
            {
                for (int j = 0; j < Lis.Count; j++)
                {
                    if (Lis[j].Mark == 0)
                    {
                        int ii = yz.NumberOfVertices;
                        // The first unused segment starts the chain with both of its end points,
                        // and its start point ps is kept to detect when the chain closes.
                        if (yz.NumberOfVertices == 0)
                        {
                            ps = Lis[j].L.StartPoint;
                            yz.AddVertexAt(0, ps, 0, 0, 0);
                            yz.AddVertexAt(1, Lis[j].L.EndPoint, 0, 0, 0);
                            Lis[j].Mark = -1;
                        }
                        else
                        {
                            int indextype = -1;
                            // A segment joins when either end lies within 5 units of the current
                            // last vertex; its far end is taken, so segments stored in reverse
                            // direction still connect.
                            if ((Lis[j].L.StartPoint - yz.GetPoint2dAt(ii - 1)).Length < 5)//这是和终点相交
                                indextype = 1;
                            else if ((Lis[j].L.EndPoint - yz.GetPoint2dAt(ii - 1)).Length < 5)//这是和起点相连
                                indextype = 0;
                            if (indextype >= 0)
                            {
                                Lis[j].Mark = -1;
                                Autodesk.AutoCAD.Geometry.Point2d xd = indextype == 0 ? Lis[j].L.StartPoint : Lis[j].L.EndPoint;
                                // A far end more than 10 units from ps is appended; otherwise the
                                // chain has returned to its start, the closing vertex is not
                                // added, and isClosed is set. For the square (0,0)-(100,0),
                                // (100,0)-(100,50), (0,50)-(100,50), (0,0)-(0,50), this returns
                                // four vertices and isClosed = true.
                                if ((xd - ps).Length > 10)
                                    yz.AddVertexAt(ii, xd, 0, 0, 0);
                                else
                                {
                                    isClosed = true;
                                    return yz;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no segment leads back to the start; isClosed then keeps whatever value
            // the caller passed in, and unlinked segments stay at Mark 0.
            return yz;
        }
        /// <summary>
        /// 获取绘图信息
        /// </summary>
        /// <param name="str3"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="pts"></param>
        /// <param name="bulges"></param>
        /// <param name="dps"></param>
        public static void GetDrawInfo(string str3, float x, float y, List<PointF> pts, List<float> bulges, List<PointF> dps)
        {
            // Expects "x,y,x,y,...|b,b,...", optionally followed by "|x,y,..."; the number of
            // bulges sets how many points are read, so each coordinate list needs at least twice
            // that many numbers or indexing throws.
            string[] strs = str3.Split('|');
            string[] drawPoint = strs[0].Split(',');
            string[] bulge = strs[1].Split(',');
            for (int i = 0; i < bulge.Length; i++)
            {
                // Only the first section is shifted by the given x and y; for "0,0,10,0|0,0.5"
                // with x = 5 and y = 2, the points are (5,2) and (15,2) and the bulges are 0 and
                // 0.5.
                pts.Add(new PointF(float.Parse(drawPoint[i * 2]) + x, float.Parse(drawPoint[i * 2 + 1]) + y));
                bulges.Add(float.Parse(bulge[i]));
            }
            // The optional third section is added to dps without any offset; all three lists are
            // appended to, not cleared, so earlier contents remain.
            if (strs.Length > 2)
            {
                string[] strs3 = strs[2].Split(',');
                for (int i = 0; i < bulge.Length; i++)
                {
                    dps.Add(new PointF(float.Parse(strs3[i * 2]), float.Parse(strs3[i * 2 + 1])));
                }
            }
        }

        #endregion
    }
}
