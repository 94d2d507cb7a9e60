/*
 * Holds a static helper that scales an integer by 10/12, exact for multiples of 12 and rounded to
 * the nearest integer otherwise.
 */
using System;
using CtTool1_Univ;
using Microsoft.VisualBasic;

namespace CTDrawing
{
    /// <summary>
    /// 此类用于添加自定义公开函数
    /// </summary>
    public sealed class CTFunction
    {
        #region 弯折长度2
        /// <summary>
        /// 获得双90度弯折的轴长
        /// </summary>
        /// <param name="_quantou"></param>
        /// <returns></returns>
        public static int Wangouzhoucd(int _quantou) 
        {
            // Multiples of 12 divide exactly in integer arithmetic; for example, 24 gives 20.
            if (_quantou % 12 == 0)
            {
                return _quantou / 12 * 10;
            }
            else 
            {
                // Other values use Math.Round's default midpoint-to-even rule: 15 gives 12.5 and
                // rounds to 12, 21 gives 17.5 and rounds to 18, and 13 gives 10.83 and rounds to
                // 11.
                return (int)Math.Round((double)(_quantou * 10) / 12.0, 0);
            }
        }
        #endregion

    }
}
