/*
 * Chooses how polylines with this application's extended data are drawn. The short tag in the
 * second xdata entry selects a shape class that receives the polyline and its full xdata, and any
 * other tag uses the default drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.MoBan;
using CADDraw.Shape;

namespace CADDraw.DrawRule
{
    public class DrawRulePolyline : DrawableOverrule
    {
        public override bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            Polyline polyline = drawable as Polyline;
            TypedValue[] st = polyline.GetXDataForApplication(AutoDraw.AppName).AsArray();
            if (st == null) return false;
            int Src_TagValue = (short)st[1].Value;
            if (Src_TagValue == 17)
            {
                return new PolyLineShape(polyline, st).WorldDraw(wd);
            }
            if (Src_TagValue == 19)
            {
                return new LaGou(polyline, st).WorldDraw(wd);
            }
            // Tags 40 and 42 share one template renderer.
            if (Src_TagValue == 40 || Src_TagValue == 42)
            {
                return new MuBanPolyline(polyline, st).WorldDraw(wd);
            }

            return base.WorldDraw(drawable, wd);
        }
    }
}
