/*
 * Turns an ordered list of sketch points into edge records of direction angle, scaled length and a
 * label string. GetBJJG first finds the points' bounding box, then picks one scale factor that
 * fits the sketch into a fixed area chosen by the edge count, capped at 1. Each pair of
 * consecutive points becomes one record appended to the caller's list. If any scaled edge is
 * shorter than 20, every length in that list is enlarged so the shortest positive one reaches 20.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using DrawingTools;

namespace DrawShape
{
    /// <summary>
    /// 计算边角料类
    /// </summary>
    public class GetBianJiao
    {
        #region private变量
        /// <summary>
        /// 获取个点
        /// </summary>
        private List<PointF> pw;

        /// <summary>
        /// Labels for the edges: entry i-1 goes with the edge from point i-1 to point i, so the
        /// array needs at least one fewer entry than there are points.
        /// </summary>
        private string[] cdLong;

        /// <summary>
        /// 整个草图上x方向上最小值
        /// </summary>
        private float xMin = float.MaxValue;

        /// <summary>
        /// 整个草图上y方向最小值
        /// </summary>
        private float yMin = float.MaxValue;

        /// <summary>
        /// 整个草图上x方向上最大值
        /// </summary>
        private float xMax = float.MinValue;

        /// <summary>
        /// 整个草图上y方向最大值
        /// </summary>
        private float yMax = float.MinValue;
        #endregion

        #region 构造函数
        /// <summary>
        /// 草图德顶点
        /// </summary>
        /// <param name="ps"> 获取个点</param>
        /// <param name="cd">an array of length direction</param>
        public GetBianJiao(List<PointF> ps, string[] cd)
        {
            this.pw = null;
            this.pw = ps;

            this.cdLong = cd;

        }
        #endregion

        //edgeAngle  正则化草图转换为真实尺寸
        public void GetBJJG(List<object[]> edgeAngle)
        {

            //得到整个草图的长宽
            for (int i = 0; i < pw.Count; i++)
            {
                // The bounds start at the opposite extremes, so the first point sets all four.
                if (this.xMin > pw[i].X) this.xMin = pw[i].X;
                if (this.xMax < pw[i].X) this.xMax = pw[i].X;
                if (this.yMin > pw[i].Y) this.yMin = pw[i].Y;
                if (this.yMax < pw[i].Y) this.yMax = pw[i].Y;
            }
            //取x和y方向最小放缩比例

            float xyMinUnit = WhereCanUse() / w() > WhereCanUse2() / h() ? WhereCanUse2() / h() : WhereCanUse() / w();
            //传入变量大于1则等于1
            if (xyMinUnit > 1) xyMinUnit = 1;
            //是否等比放大
            bool isSame = false;
            float maxValue = 0.0f;
            // Example: 5 points give 4 edges, so the area is 135 by 54, and a sketch 270 wide and
            // 54 high gets min(135/270, 54/54) = 0.5. A zero width or height makes its ratio
            // infinite, so the other ratio is used.
            for (int i = 1; i < this.pw.Count; i++)
            {
                float xsq = ShapeGeometry.DistanceInt(System.Drawing.Point.Round(this.pw[i]), System.Drawing.Point.Round(this.pw[i - 1]));
                float xx = (this.pw[i].X - this.pw[i - 1].X), yy = (this.pw[i].Y - this.pw[i - 1].Y);
                //夹角
                Grand.Vector2d angle = new Grand.Vector2d((double)xx, (double)yy);

                angle = angle.Normal();

                // The normalized direction's angle is converted from radians to degrees.
                float p = (float)(angle.Angle() * 180 / Math.PI);
                //横纵比例放款 real draw size
                float realXsq = xsq * xyMinUnit;
                //比较所定义的值 控制值
                if (realXsq < 20)
                {
                    isSame = true;
                    // Keeps the largest factor needed to lift a short edge to 20; for example, a
                    // scaled length of 15 gives 20/15 ≈ 1.33. Zero-length edges are skipped so the
                    // division never runs with a zero divisor.
                    if (realXsq > 0 && maxValue >= 0 && maxValue < (20 / realXsq))
                        maxValue = 20 / realXsq;

                }
                edgeAngle.Add(new object[] { p, realXsq, this.cdLong[i - 1] });
            }
            //如果if为true，要对每一段边等比例放大

            if (isSame && maxValue != 0)
            {
                //原来控制比例1f，实际则乘以这个值
                for (int j = 0; j < edgeAngle.Count; j++)
                {
                    // Runs over the whole list, including any records it held before the call, and
                    // each length must be a boxed float for the cast to succeed.
                    edgeAngle[j][1] = (float)(edgeAngle[j][1]) * maxValue;
                }
            }
        }

        #region private方法

        /// <summary>
        /// 草图的长度
        /// </summary>
        private float w()
        {
            return this.xMax - this.xMin;
        }

        /// <summary>
        /// 草图的高度
        /// </summary>
        private float h()
        {
            return this.yMax - this.yMin;
        }

        /// <summary>
        /// 范围内可操作的尺寸高度
        /// </summary>
        private int WhereCanUse2()
        {
            // Count - 1 is the edge count, and fewer than 4 edges give a height of 40.
            if (this.pw.Count - 1 < 4) return 40;
            return 54;
        }

        /// <summary>
        /// 范围内可操作的尺寸长度
        /// </summary>
        private int WhereCanUse()
        {
            // A single edge gets a width of 105; more edges get 135.
            if (this.pw.Count - 1 == 1) return 105;
            return 135;
        }

        #endregion
    }
}
