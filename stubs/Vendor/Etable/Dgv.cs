// Stand-in for the table helpers of the rebar-table program Etable (not in this repository) that DrawShape
// calls: bend deduction per bend angle, rounding, text-to-number, formula evaluation and the rebar weight table.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Etable
{
    public static class Dgv
    {
        /// <summary>Length deduction of one bend, in bar diameters, by the bend angle in degrees.</summary>
        public static float GetKoujian(float angle)
        {
            if (angle < 25) return 0f;
            if (angle < 40) return -0.35f;
            if (angle < 55) return -0.5f;
            if (angle < 80) return -0.85f;
            if (angle < 100) return -2f;
            if (angle < 120) return 2f;
            if (angle < 140) return 3f;
            return 4f;
        }

        /// <summary>The value rounded to a whole multiple of step.</summary>
        public static int Round(double value, int step)
        {
            if (step < 1) step = 1;
            return (int)(Math.Round(value / step, MidpointRounding.AwayFromZero) * step);
        }

        /// <summary>The first number in the text (0 if none), rounded to digits decimals.</summary>
        public static double TextToNum(object text, int digits)
        {
            Match m = Regex.Match(Convert.ToString(text, CultureInfo.InvariantCulture) ?? "", @"-?\d+(\.\d+)?");
            return m.Success ? Math.Round(double.Parse(m.Value, CultureInfo.InvariantCulture), digits) : 0;
        }

        /// <summary>The first whole number in the text (0 if none).</summary>
        public static int TextToInt(string text)
        {
            Match m = Regex.Match(text ?? "", @"-?\d+");
            return m.Success ? int.Parse(m.Value) : 0;
        }

        /// <summary>Evaluates + - * / and brackets (also × ÷ （）); rounded to digits decimals when digits &gt; -1.
        /// A text that is no formula comes back unchanged.</summary>
        public static string Eval(string formula, int digits)
        {
            string s = formula.Replace("×", "*").Replace("÷", "/").Replace("（", "(").Replace("）", ")").Replace(" ", "");
            int pos = 0;
            double v;
            try
            {
                v = Sum(s, ref pos);
                if (pos != s.Length) return formula;
            }
            catch (FormatException) { return formula; }
            if (digits > -1) v = Math.Round(v, digits);
            return v.ToString(CultureInfo.InvariantCulture);
        }

        static double Sum(string s, ref int pos)
        {
            double v = Product(s, ref pos);
            while (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
                v = s[pos++] == '+' ? v + Product(s, ref pos) : v - Product(s, ref pos);
            return v;
        }

        static double Product(string s, ref int pos)
        {
            double v = Factor(s, ref pos);
            while (pos < s.Length && (s[pos] == '*' || s[pos] == '/'))
                v = s[pos++] == '*' ? v * Factor(s, ref pos) : v / Factor(s, ref pos);
            return v;
        }

        static double Factor(string s, ref int pos)
        {
            if (pos < s.Length && s[pos] == '-') { pos++; return -Factor(s, ref pos); }
            if (pos < s.Length && s[pos] == '(')
            {
                pos++;
                double v = Sum(s, ref pos);
                if (pos >= s.Length || s[pos++] != ')') throw new FormatException();
                return v;
            }
            Match m = Regex.Match(s.Substring(pos), @"^\d+(\.\d+)?");
            if (!m.Success) throw new FormatException();
            pos += m.Length;
            return double.Parse(m.Value, CultureInfo.InvariantCulture);
        }
    }

    public static class DgvGJ
    {
        /// <summary>A value of the rebar table for a bar diameter: column "直径" the diameter in mm,
        /// "重量" the weight in kg per metre (steel 7850 kg/m³, to 3 decimals); 0 for another column.</summary>
        public static double GetWeightTableData(string diameter, string column)
        {
            double d = Dgv.TextToNum(diameter, 1);
            if (column == "直径") return d;
            if (column == "重量") return Math.Round(Math.PI / 4 * d * d * 7850 / 1e6, 3);
            return 0;
        }
    }
}
