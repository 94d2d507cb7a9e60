/*
 * Orders code strings so that digit runs compare as numbers, and splits codes that have a '+'
 * suffix into two forms. Each item is wrapped in a SortBianHao that turns its BaiHao text into a
 * list of numeric tokens; CompareTo compares those lists and BianHaoPaiXu sorts and writes the
 * items back. RemoveExcessPartsFromCode reads digit runs in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CADDraw.Function
{
    class SortBianHao : IComparable<SortBianHao>
    {
        /// <summary>
        /// Holds one token per digit run (its numeric value) or per other character (its character
        /// code).
        /// </summary>
        private List<uint> biao;

        /// <summary>
        /// Keeps the wrapped item so BianHaoPaiXu can write it back after sorting.
        /// </summary>
        private Control.IBianHao yy;

        public SortBianHao(Control.IBianHao a)
        {
            biao = new List<uint>();
            string s = a.BaiHao;
            for (int i = 0; i < s.Length; i++)
            {
                if (char.IsDigit(s[i]))
                {
                    uint k = (uint)(s[i] - '0');
                    for (int j = i + 1; j < s.Length; j++)
                    {
                        if (char.IsDigit(s[j]) && j - i < 6)
                        {
                            k = k * 10 + (uint)(s[j] - '0');
                            i = j;
                        }
                        else
                        {
                            break;
                        }
                    }
                    biao.Add(k);
                }
                else
                {
                    // A non-digit is stored as its char code, so "A9" becomes [65, 9] and "A10"
                    // becomes [65, 10], and A9 sorts before A10.
                    biao.Add(s[i]);
                }
            }

            yy = a;
        }

        public int CompareTo(SortBianHao a)
        {
            int i = Math.Min(a.biao.Count, biao.Count);

            for (int j = 0; j < i; j++)
            {
                if (biao[j] != a.biao[j])
                {
                    return biao[j].CompareTo(a.biao[j]);
                }
            }

            // When one list is a prefix of the other, the shorter one sorts first.
            return biao.Count.CompareTo(a.biao.Count);
        }


        public static void BianHaoPaiXu<T>(IList<T> s) where T : Control.IBianHao
        {
            List<SortBianHao> list = s.Select(t => new SortBianHao(t)).ToList();

            // List.Sort is not stable, so items with equal tokens may change their relative order.
            list.Sort();

            for (int i = 0; i < list.Count; i++)
            {
                // Overwrites the caller's list in place, in sorted order.
                s[i] = (T)list[i].yy;
            }
        }

        public static string RemoveExcessPartsFromCode(ref string yinYong)
        {
            StringBuilder yuan = new StringBuilder();
            StringBuilder yi0bu3Fen = new StringBuilder();


            for (int i = 0; i < yinYong.Length; i++)
            {
                if (char.IsDigit(yinYong[i]))
                {
                    uint k = (uint)(yinYong[i] - '0');
                    for (int j = i + 1; j < yinYong.Length; j++)
                    {
                        if (char.IsDigit(yinYong[j]) && j - i < 6)
                        {
                            k = k * 10 + (uint)(yinYong[j] - '0');
                            i = j;
                        }
                        else
                        {
                            // A '+' right after a number is consumed here, so it never reaches
                            // yuan.
                            if (yinYong[j] == '+')
                            {
                                i = j;
                            }
                            break;
                        }
                    }

                    yuan.Append(k);

                    // For "A12+?B", yuan becomes "A12B" and yinYong becomes "A13+?B".
                    yi0bu3Fen.Append((k + (yinYong[i] == '+' ? 1 : 0)));

                    if (yinYong[i] == '+')
                    {
                        yi0bu3Fen.Append('+');
                        if (i < yinYong.Length-1 && yinYong[i + 1] == '?')
                        {
                            yi0bu3Fen.Append('?');
                            i++;
                        }
                    }




                }
                else
                {
                    yuan.Append(yinYong[i]);
                    yi0bu3Fen.Append(yinYong[i]);
                }
            }
            // The caller's string is replaced by the form with the number incremented, and the
            // form without the suffix is returned.
            yinYong = yi0bu3Fen.ToString();
            return yuan.ToString();
        }
    }
}
