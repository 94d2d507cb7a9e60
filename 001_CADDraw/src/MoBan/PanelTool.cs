/*
 * Declares two enums whose members are Chinese-named option values, starting at zero.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CADDraw.MoBan
{
    public enum SCMB
    {
        全部,
        柱墙,
        梁板,
        梁,
        板
    }
    public enum ZJZF
    {
        长压短,
        循环
    }
}
