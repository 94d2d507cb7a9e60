// The base of the late-bound AutoCAD menu proxies (CADDraw.Menus MenuGroupProxy, PopupMenuProxy), under the
// obfuscated names they derive from: it keeps the COM object they call.
namespace mn62WIFJIq98xVQWxU
{
    internal abstract class FsLRSS6UwHThdLeyTH
    {
        protected readonly object m0DY5s7MQy;

        protected FsLRSS6UwHThdLeyTH(object comObject)
        {
            m0DY5s7MQy = comObject;
        }
    }
}
