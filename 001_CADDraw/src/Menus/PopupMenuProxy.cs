/*
 * Wraps a popup menu COM object and forwards each call through late binding, with member names
 * supplied by ibnnlmtQUS. Instances come from MenuGroupProxy.GetMenu or from AddItem, so callers
 * can keep working on the returned menus.
 */
using Microsoft.VisualBasic.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Runtime.CompilerServices;

namespace CADDraw.Menus
{
    internal class PopupMenuProxy : ComObjectProxy
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PopupMenuProxy(object comObject)
            : base(comObject)
        {
            UBAmjXVw3IpB7VrXEZ.LSBoiGhTsd3MHTXDcu.anex3bszshUww();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertAt(int index)
        {
            // The final true argument tells LateCall to discard any return value, so only the
            // call's effect on the menu remains.
            NewLateBinding.LateCall(this.comObject, null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(14800), new object[1]
	        {
                index
	        }, null, null, null, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PopupMenuProxy AddItem(int index, string label, string macro)
        {
            // Uses LateGet instead of LateCall because the returned object is kept and wrapped in
            // a new proxy. The arguments go in the order index, label, macro.
            return new PopupMenuProxy(NewLateBinding.LateGet(this.comObject, null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(14834), new object[3]
	        {
                index,
		        label,
		        macro
	        }, null, null, null));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAt(int index)
        {
            // Follows the same pattern as InsertAt: the index is the only argument and any return
            // value is ignored.
            NewLateBinding.LateCall(this.comObject, null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(14860), new object[1]
	        {
		        index
	        }, null, null, null, true);
        }
    }
}
