// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.Colors), written from the plug-in's calls:
// colours by layer, by block, by AutoCAD colour index (ACI) or by RGB, with the ACI palette worked out from its rule.
using System;

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByBlock = 193, ByLayer = 192, ByColor = 194, ByAci = 195, ByPen = 196, Foreground = 197, None = 200 }

    public sealed class Color
    {
        Color(ColorMethod method, short index, System.Drawing.Color rgb) { ColorMethod = method; colorIndex = index; this.rgb = rgb; }
        readonly short colorIndex;
        readonly System.Drawing.Color rgb;
        public ColorMethod ColorMethod { get; }
        public static Color FromColorIndex(ColorMethod method, short index)
        {
            if (method == ColorMethod.ByLayer || index == 256) return new Color(ColorMethod.ByLayer, 256, System.Drawing.Color.White);
            if (method == ColorMethod.ByBlock || index == 0) return new Color(ColorMethod.ByBlock, 0, System.Drawing.Color.White);
            return new Color(ColorMethod.ByAci, index, AciToRgb(index));
        }
        public static Color FromRgb(byte r, byte g, byte b) => FromColor(System.Drawing.Color.FromArgb(r, g, b));
        public static Color FromColor(System.Drawing.Color c)
        {
            for (short i = 1; i < 256; i++)
            {
                var a = AciToRgb(i);
                if (a.R == c.R && a.G == c.G && a.B == c.B) return new Color(ColorMethod.ByAci, i, a);
            }
            return new Color(ColorMethod.ByColor, NearestAci(c), System.Drawing.Color.FromArgb(c.R, c.G, c.B));
        }
        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;
        public bool IsByAci => ColorMethod == ColorMethod.ByAci;
        /// <summary>The colour index: 256 by layer, 0 by block, else the ACI (the nearest one for an RGB colour).</summary>
        public short ColorIndex => colorIndex;
        public System.Drawing.Color ColorValue => rgb;
        public byte Red => rgb.R;
        public byte Green => rgb.G;
        public byte Blue => rgb.B;
        public string ColorNameForDisplay => IsByLayer ? "ByLayer" : IsByBlock ? "ByBlock" : IsByAci ? colorIndex.ToString() : rgb.R + "," + rgb.G + "," + rgb.B;
        public override bool Equals(object o) => o is Color c && c.ColorMethod == ColorMethod && c.colorIndex == colorIndex && c.rgb.ToArgb() == rgb.ToArgb();
        public override int GetHashCode() => colorIndex ^ rgb.ToArgb();
        public override string ToString() => ColorNameForDisplay;

        /// <summary>ACI palette: 1-9 the named colours, 10-249 24 hues of 5 shades each (full and pale), 250-255 greys.</summary>
        internal static System.Drawing.Color AciToRgb(int i)
        {
            int[][] basic = { null, new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 }, new[] { 0, 0, 255 },
                new[] { 255, 0, 255 }, new[] { 255, 255, 255 }, new[] { 128, 128, 128 }, new[] { 192, 192, 192 } };
            if (i >= 1 && i <= 9) return System.Drawing.Color.FromArgb(basic[i][0], basic[i][1], basic[i][2]);
            if (i >= 250 && i <= 255) { int g = new[] { 51, 80, 105, 130, 190, 255 }[i - 250]; return System.Drawing.Color.FromArgb(g, g, g); }
            if (i < 10 || i > 255) return System.Drawing.Color.Black;
            double hue = (i / 10 - 1) * 15, value = new[] { 1.0, 0.65, 0.5, 0.3, 0.15 }[(i % 10) / 2], sat = i % 2 == 0 ? 1.0 : 0.5;
            double h = hue / 60, f = h - Math.Floor(h), p = value * (1 - sat), q = value * (1 - sat * f), t = value * (1 - sat * (1 - f));
            double r, g2, b;
            switch ((int)Math.Floor(h) % 6)
            {
                case 0: r = value; g2 = t; b = p; break;
                case 1: r = q; g2 = value; b = p; break;
                case 2: r = p; g2 = value; b = t; break;
                case 3: r = p; g2 = q; b = value; break;
                case 4: r = t; g2 = p; b = value; break;
                default: r = value; g2 = p; b = q; break;
            }
            return System.Drawing.Color.FromArgb((int)Math.Round(r * 255), (int)Math.Round(g2 * 255), (int)Math.Round(b * 255));
        }
        static short NearestAci(System.Drawing.Color c)
        {
            short best = 7; int bestD = int.MaxValue;
            for (short i = 1; i < 256; i++)
            {
                var a = AciToRgb(i); int d = (a.R - c.R) * (a.R - c.R) + (a.G - c.G) * (a.G - c.G) + (a.B - c.B) * (a.B - c.B);
                if (d < bestD) { bestD = d; best = i; }
            }
            return best;
        }
    }
}
