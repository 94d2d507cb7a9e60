/*
 * Represents a draggable handle on a shape: it holds a position, the last accepted target, the
 * owning shape, a preview clone and an opaque sign object given at construction. MoveTo either
 * moves the real shape on the final move or clones it and moves the clone for preview. Draw paints
 * a fixed-screen-size square, and Hit tests a small square around the origin. Shape starts null,
 * so it must be assigned before MoveTo is called.
 */
using System;
using System.Drawing;
using Etable;

namespace DrawShape {
    /// <summary>
    /// 图形的造点器类。
    /// </summary>
    public class Grip {
        internal static SolidBrush PlumBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Plum);
        internal static SolidBrush RedBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
        internal static SolidBrush GreenBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Green);
        internal static SolidBrush LightGreenBrush = new System.Drawing.SolidBrush(System.Drawing.Color.LightGreen);
        /// <summary>
        /// LastPoint starts equal to Location and becomes each accepted move target; MoveTo never
        /// changes Location itself.
        /// </summary>
        internal PointF Location, LastPoint;
        /// <summary>
        /// ShapeCopy is the clone moved during intermediate drags, leaving Shape untouched until
        /// the last move.
        /// </summary>
        internal IShape Shape, ShapeCopy;
        private bool isEnd = false;
        protected object mSign = null;

        /// <summary>返回标识造点器终结的布尔值。值为 true 时则本次移动结束。</summary>
        public bool IsEnd {
            get { return this.isEnd; }
        }

        /// <summary>构造造点器对象。</summary>
        public Grip()
        {
            Shape = ShapeCopy = null;
            this.mSign = null;
        }

        /// <summary>
        /// 初始化造点器的数据成员。
        /// </summary>
        /// <param name="x">造点器的 x 轴坐标。</param>
        /// <param name="y">造点器的 y 轴坐标。</param>
        /// <param name="sign">造点器的标志对象。</param>
        public Grip(float x, float y, object sign)
        {
            Shape = ShapeCopy = null;
            this.mSign = null;
            Location = new PointF(x, y);
            LastPoint = Location;
            mSign = sign;
        }

        /// <summary>返回造点器的标志对象。</summary>
        public object Sign {
            get { return this.mSign; }
        }

        /// <summary>
        /// 根据当前造点器的位置和指定的目标位置，计算当前移动的信息。
        /// </summary>
        /// <param name="target">当前移动的目标位置。</param>
        /// <param name="isLast">标识当前移动是否最后一次的布尔值。若 true 则为最后一次。</param>
        internal bool MoveTo(PointF target, bool isLast)
        {
            // isEnd takes the flag even when the move is rejected below.
            isEnd = isLast;
            float dx = target.X - Location.X, dy = target.Y - Location.Y;
            // Moves under 2 units on both axes are ignored: target (11.5, 10) from (10, 10)
            // returns false and leaves LastPoint and both shapes unchanged.
            if ((Math.Abs(dx) < 2) && (Math.Abs(dy) < 2)) return false;
            LastPoint = target;
            if (isLast) {
                Shape.MoveGrip(this, dx, dy);
            } else {
                // Cloning anew on each intermediate move keeps offsets measured from the original
                // shape instead of accumulating.
                ShapeCopy = Shape.Clone();
                ShapeCopy.MoveGrip(this, dx, dy);
            }
            return true;
        }

        /// <summary>
        /// 绘制造点器对象为矩形。
        /// </summary>
        /// <param name="g">Graphics 对象。</param>
        /// <param name="sele">0 (No) 表示正常模式；1 (Yes) 表示选中模式。</param>
        public virtual void Draw(System.Drawing.Graphics g, int sele)
        {
            // x is one device pixel in world units, from the horizontal scale Elements[0]; at
            // scale 2, x is 0.5 and the square spans -2..2, i.e. 8 screen pixels.
            float x = 1 / g.Transform.Elements[0];
            RectangleF[] rs = new RectangleF[] { new RectangleF(-x * 4, -x * 4, x * 8, x * 8) };
            g.FillRectangles(sele == 1 ? RedBrush : PlumBrush, rs);
            // Any nonzero sele adds the red outline, though only 1 turns the fill red.
            if (sele != 0) {
                using (Pen pe = new Pen(Color.Red, x)) {
                    g.DrawRectangle(pe, -x * 4, -x * 4, x * 8, x * 8);
                }
            }
        }

        /// <summary>
        /// 测试指定坐标点是否命中矩形区域。
        /// </summary>
        /// <param name="x">测试点的 x 轴坐标。</param>
        /// <param name="y">测试点的 y 轴坐标。</param>
        public virtual bool Hit(int x, int y) {
            // Coordinates are relative to the grip and compared against a fixed 8, with no
            // scaling.
            return (Math.Abs(x) < 8) && (Math.Abs(y) < 8);
        }

    }
}
