/*
 * Maps an integer code to three fixed dimension values and passes them to the PointInfoL
 * constructor in l, w, h order.
 */
using Autodesk.AutoCAD.Geometry;
using CtTool1_Univ;

namespace CADDraw.Jiexi
{
    /// <summary>
    /// 解析资源文件二进制数据部分的类
    /// </summary>
    public class BinaryResourceBinary
    {
        /// <summary>
        /// Each listed code has its own fixed triple. Codes not listed, such as 0, 1, 4 or
        /// negatives, fall to the default of l = 24 and w = 19.
        /// </summary>
        public PointInfoL Jietou(int n)
        {
            double l, w, h;
            switch (n)
            {
                case 2: l = 19; w = 11; h = 18; break;
                case 3: l = 20.5; w = 8.5; h = 21; break;
                case 5:  l = 22; w = 15; h = 15; break;
                case 6: l = 27.5; w = 10.5; h = 22; break;
                case 7: l = 28; w = 25; h = 22; break;
                case 8: l = 10.75; w = 11.25; h = 15.5; break;
                case 9: l = 11; w = 16.5; h = 17; break;
                case 10: l = 17; w = 30; h = 31.5; break;
                case 11: l = 17; w = 30; h = 39; break;
                case 12: l = 35.5; w = 32; h = 35; break;
                // Code 13 and the default set h to int.MinValue, which widens to the double
                // -2147483648.
                case 13: l = 22; w = 28; h = int.MinValue; break;
                default: l = 24; w = 19; h = int.MinValue; break;
            }
            return new PointInfoL(l, w, h);
        }
    }
}
