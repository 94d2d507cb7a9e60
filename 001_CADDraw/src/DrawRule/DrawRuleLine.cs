/*
 * Draws lines that carry this application's extended data. It reads a short tag from the second
 * xdata entry and hands the line and its full xdata to a shape object chosen by that tag. Any
 * other tag falls back to the default drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Shape;
using CADDraw.Tool;

namespace CADDraw.DrawRule
{
    public class DrawRuleLine : DrawableOverrule
    {
        public override bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            Line line = drawable as Line;
            TypedValue[] st = line.GetXDataForApplication(AutoDraw.AppName).AsArray();
            if (st == null) return false;
            // The second xdata entry is unboxed as a short, so it must hold a 16-bit integer.
            int Src_TagValue = (short)st[1].Value;
            // Tags 1, 3, 6, 13 and 14 all share the steel shape renderer.
            switch (Src_TagValue)
            {
                case 1:
                case 3:
                case 6:
                case 13:
                case 14:
                    return new SteelShape(line, st).WorldDraw(wd);
            }
            if (Src_TagValue == 4)
            {
                return new Q_LiJin(line, st).WorldDraw(wd);
            }
            else if (Src_TagValue == 5)
            {
                //如果是那条直线，不做变更处理
                return base.WorldDraw(drawable, wd);
            }
            else if (Src_TagValue == 18)
            {
                return new GuJin(line, st).WorldDraw(wd);
            }
            else
            {
                return base.WorldDraw(drawable, wd);
            }
        }
    }
}
