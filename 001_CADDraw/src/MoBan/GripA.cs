/*
 * Draws and hit-tests a round grip: a filled dot that stays five screen pixels in radius at any
 * zoom, with a red ring added when the grip is marked.
 */
using System.Drawing;

namespace CADDraw.MoBan
{
    public class GripA : Grip
    {
        public GripA(float x, float y, object sign)
            : base(x, y, sign)
        {
        }

        public override void Draw(Graphics g, int sele)
        {
            // The X scale of the graphics transform is inverted, so sizes multiplied by scale come
            // out in screen pixels. For example, at zoom 2, scale is 0.5 and the dot is 5 units
            // wide.
            var scale = 1f / g.Transform.Elements[0];
            g.FillEllipse((sele != 1) ? Grip.NormalBrush : Grip.SelectedBrush, (float)((0f - scale) * 5f), (float)((0f - scale) * 5f), (float)(scale * 10f), (float)(scale * 10f));
            if (sele != 0)
            {
                var pen = new Pen(Color.Red, scale);
                try
                {
                    g.DrawEllipse(pen, (0f - scale) * 6f, (0f - scale) * 6f, scale * 12f, scale * 12f);
                }
                finally
                {
                    if (pen != null)
                    {
                        pen.Dispose();
                    }
                }
            }
        }

        public override bool Hit(int x, int y)
        {
            // The point is relative to the grip centre and is inclusive at radius 5. For example,
            // (3,4) gives 25 and counts as a hit.
            return (x * x) + (y * y) <= 25;
        }
    }
}
