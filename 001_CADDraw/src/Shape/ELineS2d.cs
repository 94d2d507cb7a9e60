using Autodesk.AutoCAD.Geometry;

namespace CADDraw.Shape
{
    /// <summary>
    /// 二维线
    /// </summary>
    public class ELineS2d
    {
        /// <summary>
        /// 2维线的坐标
        /// </summary>
        internal LineSegment2d line;

        /// <summary>
        /// 移动方向向量
        /// </summary>
        internal Vector2d moveVector1;

        /// <summary>
        /// 线的中点
        /// </summary>
        internal Point2d midPoint;

        /// <summary>
        /// 辅轴线数量
        /// </summary>
        internal int axleNumber;

        /// <summary>
        /// 左端辅助轴线标记
        /// </summary>
        internal int LeftSign;

        /// <summary>
        /// 中间辅助轴线标记
        /// </summary>
        internal int MiddleSign;

        /// <summary>
        /// 右端辅助轴线标记
        /// </summary>
        internal int RightSign;
        /// <summary>
        /// 构造函数
        /// </summary>
        internal ELineS2d()
        {
            // A new line starts with one auxiliary axis line, not the int default of zero.
            axleNumber = 1;
            // The left and right marks start at -1, while MiddleSign keeps the int default of 0.
            LeftSign = -1;
            RightSign = -1;
        }
    }
}
