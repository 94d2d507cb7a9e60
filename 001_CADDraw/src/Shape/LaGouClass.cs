/*
 * Parses a code of letters, digits, '@' and a size into numbers: the first letter gives JB, the
 * digits before '@' give ZJ, and the size gives X and Y.
 */
using System.Text.RegularExpressions;

namespace CADDraw.Shape
{
    /// <summary>
    /// 将0F2@2*2的字符串拆分为合格格式
    /// </summary>
    public class LaGouClass
    {
        /// <summary>
        /// Cleared when the size text contains 米, which switches the separator from '*' to 'x'.
        /// </summary>
        public bool IsMei;
        public int X;
        public int Y;
        public short JB;
        public short ZJ;
        public LaGouClass(string lg)
        {
            IsMei = true;
            string js = new Regex("[a-zA-Z]{1,}").Match(lg).Value;

            lg = lg.Substring(js.Length - 1);
            // For "A2@200*300", JB is 1 ('A' is ASCII 65, minus 64) and ZJ is 2.
            string a = lg.Split('@')[0];
            //层号
            JB = (short)(System.Text.Encoding.ASCII.GetBytes(js)[0] - 64);
            //楼层 H1从1开始
            ZJ = short.Parse(new Regex("[0-9]{1,}$").Match(a).Value);
            string b = lg.Split('@')[1];
            if (b.Contains("mm"))
            {
                b = b.Replace("mm", "");
            }
            if (b.Contains("米"))
            {
                IsMei = false;
            }
            if (IsMei)
            {
                // A lone number gives a square: "250" sets X and Y to 250.
                if (b.Split('*').Length == 2)
                {
                    X = int.Parse(b.Split('*')[0]); //宽
                    Y = int.Parse(b.Split('*')[1]); //高
                }
                else if (b.Split('*').Length == 1)
                {
                    Y = X = int.Parse(b);
                }
            }
            else
            {
                if (b.Split('x').Length == 2)
                {
                    X = int.Parse(b.Split('x')[0]); //宽
                    Y = int.Parse(b.Split('x')[1]); //高
                }
                else if(b.Split('x').Length == 1)
                {
                    Y = X = int.Parse(b);
                }
            }
        }
    }
}
