/*
 * Overrides solid drawing but adds no behaviour, passing every call straight to the default
 * drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.MoBan;

namespace CADDraw.DrawRule
{
    public class DrawRuleSolid3D : DrawableOverrule
    {
        public override bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            return base.WorldDraw(drawable, wd);
        }
    }
}
