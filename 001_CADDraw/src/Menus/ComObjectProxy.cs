// The base of the late-bound AutoCAD menu proxies (MenuGroupProxy, PopupMenuProxy): it keeps the COM object they call.
namespace CADDraw.Menus
{
    internal abstract class ComObjectProxy
    {
        protected readonly object comObject;

        protected ComObjectProxy(object comObject)
        {
            this.comObject = comObject;
        }
    }
}
