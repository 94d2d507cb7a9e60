/*
 * Draws a plus-shaped grip whose arm length and line width stay constant in screen pixels.
 */
using System.Drawing;

namespace CADDraw.MoBan
{
    public class GripB : Grip
    {
        public GripB(float x, float y, object sign)
            : base(x, y, sign)
        {
        }

        public override void Draw(Graphics g, int sele)
        {
            var scale = 1f / g.Transform.Elements[0];
            // A sele value of 1 selects the highlighted cross brush. Arms reach 6 pixels each way
            // and are 2 pixels wide.
            var pen = new Pen((sele != 1) ? Grip.CrossBrush : Grip.CrossSelectedBrush, scale * 2f);
            float num = scale * 6f;
            g.DrawLine(pen, 0f - num, 0f, num, 0f);
            g.DrawLine(pen, 0f, 0f - num, 0f, num);
        }
    }
}
