/*
 * Provides integer rounding helpers on the partial class CC: one rounds a decimal up toward
 * positive infinity, the other rounds a double to a multiple of 2 with midpoints going away from
 * zero.
 */
using System;
using CtTool1_Univ;

namespace CTDrawing {
    /// <summary>
    /// 此类用于添加自定义公开函数
    /// </summary>
    public sealed partial class CC {
        #region Calc风格公开中文名函数
        #region 数学和三角函数
        /// <summary>
        /// Rounds toward positive infinity: 2.3 truncates to 2 with 0.3 left over, so 3 is
        /// returned; -2.3 truncates to -2 with -0.3 left over, so -2 is returned; whole numbers
        /// pass through. Values outside the int range make the decimal-to-int cast throw
        /// OverflowException.
        /// </summary>
        public static int 向上取整(decimal n) {
            if (n - (int)n > 0) {
                return (int)(n + 1);
            } else {
                return (int)n;
            }
        }
        /// <summary>
        /// 四舍五入为2的整数倍，主要用于螺纹套筒连接最大外型计算
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static int 四舍五入2的整倍数(double d) {
            // Halves, rounds with midpoints away from zero, then doubles: 5 gives 2.5, rounds to 3
            // and returns 6; 4.9 gives 2.45, rounds to 2 and returns 4; -5 returns -6.
            int n = (int)Math.Round(d / 2, 0, MidpointRounding.AwayFromZero) * 2;
            if ((n - d) >= 2) {
                return n - 2;
            } else {
                return n;
            }
        }
        #endregion
        #endregion Calc风格公开中文名函数
    }
}
