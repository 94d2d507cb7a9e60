/*
 * Wraps AutoCAD menu COM objects through late binding. GetFirst takes element 0 of
 * Application.MenuGroups, and GetMenu uses that group to look up a popup menu by name, returning
 * it as a PopupMenuProxy.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Runtime.CompilerServices;

namespace CADDraw.Menus
{
    internal class MenuGroupProxy : ComObjectProxy
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MenuGroupProxy(object comObject)
            : base(comObject)
        {
            UBAmjXVw3IpB7VrXEZ.LSBoiGhTsd3MHTXDcu.anex3bszshUww();
        }

        /// <summary>
        /// The constructor is private, so this is the way callers outside the class get an
        /// instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MenuGroupProxy GetFirst()
        {
            return new MenuGroupProxy(NewLateBinding.LateIndexGet(Application.MenuGroups, new object[1]
	        {
		        0
	        }, null));
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reads a parameterless member of Application.MenuBar rather than of this group,
                // and converts the late-bound result to an int.
                return Conversions.ToInteger(RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(Application.MenuBar, null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(14762), new object[0], null, null, null)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PopupMenuProxy GetMenu(string name)
        {
            // Makes two chained lookups. The inner LateGet reads a parameterless member of this
            // group's object, and the outer LateGet passes name to a member of that result.
            return new PopupMenuProxy(NewLateBinding.LateGet(NewLateBinding.LateGet(this.comObject, null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(14776), new object[0], null, null, null), null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(14790), new object[1]
	        {
		        name
	        }, null, null, null));
        }
    }
}
