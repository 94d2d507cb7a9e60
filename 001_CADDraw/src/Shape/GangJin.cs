/*
 * Turns short rebar notation strings into numeric fields and formats them back into text.
 * GangJin's constructor splits a string into count, grade letter and diameter with a regex, and
 * the static TextToInt and TextToNum helpers pull the first number out of any object. GangJinS
 * extends the pattern with two lengths, a group count and a signed extra count. Its ToSymbolString
 * rebuilds the notation from those fields, optionally swapping Greek grade letters for circled
 * symbols. CopyTo and Equal copy and compare the parsed fields.
 */
using System.Linq;
using System.Text.RegularExpressions;


namespace CADDraw.Shape
{
    /// <summary>
    /// 钢筋
    /// </summary>
    public class GangJin
    {
        /// <summary>
        /// 数量
        /// </summary>
        public int gs;

        /// <summary>
        /// 级别
        /// </summary>
        public string jb;

        /// <summary>
        /// 直径，可能小数
        /// </summary>
        public string zj;

        /// <summary>
        /// Numeric diameter parsed from zj; ToSymbolString returns an empty string while it is 0.
        /// </summary>
        public float zj1;

        /// <summary>
        /// 直径，间距小数
        /// </summary>
        public int zj2;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GangJin() { jb = ""; zj = ""; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="str">创建钢筋的简化字符</param>
        public GangJin(string str)
        {
            jb = "";
            zj = "";
            // Optional leading count, exactly one Latin or Greek letter, then a run of digits,
            // slashes and dots; "2C25" gives gs 2, jb "C", zj "25". The pattern is unanchored, so
            // the first match anywhere in the string is used.
            string reg_Gangjin = @"(?<gs>\d*)(?<jb>[Α-Ωα-ωA-Za-z])(?<zj>[\d\/\.]+)";

            // Without a match every field keeps its default: gs 0, jb and zj "", zj1 0.
            if (Regex.IsMatch(str, reg_Gangjin))
            {
                Match m = Regex.Match(str, reg_Gangjin);
                // An empty count group yields 0 through TextToInt.
                gs = TextToInt(m.Groups["gs"].Value);
                jb = m.Groups["jb"].Value ?? "";

                if (!m.Groups["zj"].Value.Contains('/'))
                {
                    zj = m.Groups["zj"].Value;
                }
                else
                {
                    // "C8/10" gives zj "8" and zj2 10; any parts after a second slash are ignored,
                    // and "8/" gives zj2 0.
                    var zjA = m.Groups["zj"].Value.Split('/');
                    zj = zjA[0];
                    zj2 = TextToInt(zjA[1]);
                }

                // zj1 is derived from the diameter text, so "12.5" becomes 12.5f.
                zj1 = TextToNum(zj);
            }
        }

        /// <summary>
        /// 获取级别与直径的文字
        /// </summary>
        /// <returns></returns>
        internal string GetLevelDiameterText()
        {
            string filed1 = this.jb;
            string filed2 = this.zj1.ToString();
            // The slash part appears only when zj2 is positive, e.g. jb "C", zj1 8, zj2 10 gives
            // "C8/10".
            string filed3 = this.zj2 <= 0 ? "" : "/" + this.zj2.ToString();
            return filed1 + filed2 + filed3;
        }

        /// <summary>
        /// 将object中的数字取出赋予int
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int TextToInt(object obj)
        {
            if (obj != null)
            {
                string sl = obj.ToString();
                // Takes the first run of digits with an optional minus sign, so "a-12b" returns
                // -12; null or text without digits returns 0.
                if (sl != "" && Regex.IsMatch(sl, @"\-?\d+"))
                {
                    return int.Parse(Regex.Match(sl, @"\-?\d+").Value);
                }
            }
            return 0;
        }
        /// <summary>
        /// 将obj中取出数字，保留一定小数位数
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="len">小数位数</param>
        /// <returns></returns>
        public static float TextToNum(object obj, int len = 0)
        {
            if (obj != null)
            {
                string sl = obj.ToString();
                // Takes the first digit run with an optional decimal part; a minus sign is not
                // captured, so "-3.5" returns 3.5.
                if (sl != "" && Regex.IsMatch(sl, @"\d+((\.?\d+)|(\d*))"))
                {
                    Regex regex = new Regex(@"\d+((\.?\d+)|(\d*))");
                    float num = float.Parse(regex.Match(sl).Value);
                    // Rounding happens only for a positive len; the default 0 returns the parsed
                    // value unchanged.
                    if (len > 0)
                    {
                        num = (float)System.Math.Round(num, len);
                    }
                    return num;
                }
            }
            return 0.0f;
        }
    }

    /// <summary>
    /// 钢筋增加基础编辑
    /// </summary>
    public class GangJinS : GangJin
    {
        /// <summary>
        /// 支座左筋长度
        /// </summary>
        public int jj1;
        /// <summary>
        /// 支座右筋长度
        /// </summary>
        public int jj2;

        /// <summary>
        /// 筛筋一组的支数，>=0,
        /// </summary>
        public int zhishu;

        /// <summary>
        /// 非箍筋根数，[0-]
        /// </summary>
        public int fjgs;

        /// <summary>
        /// 构造函数
        /// </summary>

        public GangJinS() {}

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="str">创建钢筋的简化字符</param>
        public GangJinS(string str)
        {
            // The grade may span several letters. After the diameter come jj1 after "@" or "(",
            // jj2 in parentheses, zs in angle brackets and a signed count. For example,
            // "2C10@100(200)<4>+2" gives gs 2, jb "C", zj "10", jj1 100, jj2 200, zhishu 4 and
            // fjgs 2.
            string reg_Gangjin = @"(?<gs>\d*)(?<jb>[Α-Ωα-ωA-Za-z]+)(?<zj>[\d\/\.]+)([@(](?<jj1>\d+)\)?)?(\((?<jj2>\d+)\))?(\<(?<zs>\d+)\>)?(?<gs2>[+-]\d+)?";

            if (Regex.IsMatch(str, reg_Gangjin))
            {
                Match m = Regex.Match(str, reg_Gangjin);
                gs = TextToInt(m.Groups["gs"].Value);
                jb = m.Groups["jb"].Value ?? "";

                if (!m.Groups["zj"].Value.Contains('/'))
                {
                    zj = m.Groups["zj"].Value;
                }
                else
                {
                    var zjA = m.Groups["zj"].Value.Split('/');
                    zj = zjA[0];
                    zj2 = TextToInt(zjA[1]);
                }

                zj1 = TextToNum(zj);
                jj1 = TextToInt(m.Groups["jj1"].Value);
                jj2 = TextToInt(m.Groups["jj2"].Value);
                zhishu = TextToInt(m.Groups["zs"].Value);
                // TextToInt keeps the sign, so a "-3" suffix stores -3.
                fjgs = TextToInt(m.Groups["gs2"].Value);
            }
        }

        /// <summary>
        /// 复制当前对象到新对象
        /// </summary>
        /// <returns></returns>
        public void CopyTo(GangJinS pj1)
        {
            // A null target is left alone and nothing is copied.
            if (pj1 != null)
            {
                pj1.gs = this.gs;
                pj1.jb = this.jb;
                pj1.zj = this.zj;
                pj1.zj1 = this.zj1;
                pj1.zj2 = this.zj2;
                pj1.jj1 = this.jj1;
                pj1.jj2 = this.jj2;
                pj1.zhishu = this.zhishu;
                pj1.fjgs = this.fjgs;
            }
        }

        /// <summary>
        /// 比较钢筋是否相等
        /// </summary>
        /// <param name="pj"></param>
        /// <returns></returns>
        public bool Equal(GangJinS pj1)
        {
            // Only grade, both diameter forms, zj2, jj1 and jj2 are compared; bars that differ
            // only in gs, zhishu or fjgs count as equal.
            if (pj1 == null || pj1.jb != this.jb || pj1.zj != this.zj || pj1.zj1 != this.zj1 || pj1.zj2 != this.zj2 || pj1.jj1 != this.jj1 || pj1.jj2 != this.jj2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 输出结果必须是文字形态，否则在更改钢筋编辑状态后无法输出
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The letter grade is kept rather than replaced, because circled symbols fall outside
            // the constructor's grade character class and could not be parsed back.
            return ToSymbolString(false);
        }

        /// <summary>
        /// 获取简化的钢筋表达符号
        /// </summary>
        /// <param name="isReplace">是否替换字母表达字符</param>
        /// <returns></returns>
        public string ToSymbolString(bool isReplace = true)
        {
            // An empty grade or zero diameter means no valid bar, so nothing is printed.
            if (jb.Length == 0 || zj1 == 0.0f)
            {
                return "";
            }

            //数字
            string gs_st = this.gs == 0 ? "" : this.gs.ToString();

            //级别
            string jb_st = isReplace ? ToSymbol(this.jb) : this.jb;

            //直径
            string zj_st = this.zj1.ToString();
            // Each optional part is appended only when positive, in the same order the constructor
            // regex reads them, so the output re-parses to the same fields.
            string zj_st2 = this.zj2 <= 0 ? "" : "/" + this.zj2.ToString();

            string shor_text = gs_st + jb_st + zj_st + zj_st2;

            //STE（）
            if (jj1 > 0) { shor_text += "@" + jj1.ToString(); }
            if (jj2 > 0) { shor_text += "(" + jj2.ToString() + ")"; }

            //STE<>
            if (zhishu > 0) { shor_text += "<" + zhishu.ToString() + ">"; }

            //STE+-
            if (fjgs > 0) { shor_text += "+" + fjgs.ToString(); }
            else if (fjgs < 0) { shor_text += fjgs.ToString(); }

            // A positive fjgs gets an explicit "+" while a negative one already carries "-", so
            // the example above rebuilds as "2C10@100(200)<4>+2".
            return shor_text;
        }

        /// <summary>
        /// 替换标准钢筋级别字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string ToSymbol(string str)
        {
            // The first nine Greek capitals map in order to circled A through I; any other
            // character is returned unchanged.
            return str.Replace("Α", "Ⓐ").Replace("Β", "Ⓑ").Replace("Γ", "Ⓒ").Replace("Δ", "Ⓓ").Replace("Ε", "Ⓔ")
                .Replace("Ζ", "Ⓕ").Replace("Η", "Ⓖ").Replace("Θ", "Ⓗ").Replace("Ι", "Ⓘ");
        }
    }
}
