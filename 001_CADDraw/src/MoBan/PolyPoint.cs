/*
 * A polyline vertex with coordinates and a bulge value, plus a helper that offsets it.
 */
using System.Runtime.CompilerServices;

namespace CADDraw.MoBan
{
    public class PolyPoint
    {
        public float X, Y, Bulge;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PolyPoint(float x, float y, float b = 0)
        {
            this.X = x;
            this.Y = y;
            this.Bulge = b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PolyPoint Move(int x, int y)
        {
            // Returns a new point; the original stays unchanged and Bulge is carried over.
            return new PolyPoint(X + x, Y + y, Bulge);
        }
    }
}
