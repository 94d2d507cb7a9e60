/*
 * Holds the data for one picked line: the constructor draws a segment from a first point to its
 * nearest point, keeps the unit direction between them, and sets a starting fit error and red
 * flag.
 */
using Autodesk.AutoCAD.Geometry;
using System.Runtime.CompilerServices;

namespace CADDraw.Shape
{
    public class EFBJData
    {
        /// <summary>
        /// The constructor leaves PointA and PointB at their default value, the origin.
        /// </summary>
        internal Point2d PointA;
        internal Point2d PointB;
        /// <summary>
        /// 拟合误差
        /// </summary>
        internal double FitError;
        /// <summary>
        /// 随机的第一个点
        /// </summary>
        internal Point2d FirstPoint;
        /// <summary>
        /// 与点最近的点
        /// </summary>
        internal Point2d NearestPoint;
        /// <summary>
        /// 选到的线
        /// </summary>
        internal LineSegment2d SelectedLine;
        /// <summary>
        /// 移动坐标
        /// </summary>
        internal Vector2d MoveVector;
        /// <summary>
        /// 设置显示红色
        /// </summary>
        internal bool ShowRed;
        /// <summary>
        /// 一根较长的直线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EFBJData(Point2d p1,Point2d p2)
        {
            FirstPoint = p1;
            NearestPoint = p2;
            SelectedLine = new LineSegment2d(
                FirstPoint,
                NearestPoint);
            // GetNormal scales the difference to length one, so points (0,0) and (3,4) give (0.6,
            // 0.8).
            MoveVector = (NearestPoint - FirstPoint).GetNormal();
            // The -1 start value sits below any non-negative error.
            FitError = -1;
            ShowRed = false;
        }
    }
}
