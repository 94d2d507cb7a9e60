/*
 * Gives the control's shared static fields their starting values: empty text, zero options and
 * cleared flags, before any code uses the type.
 */
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using CADDraw.Forms;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using CADDraw.Shape;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
namespace CADDraw.Control
{
    public partial class FaBanChengTai : System.Windows.Forms.UserControl
    {
        static FaBanChengTai()
        {
            // One empty entry, not an empty array, so index 0 can be read at once.
            inputValues = new string[]{""};
            gridItem = null;
            ItemValue = "";
            // A single table form, shared by every instance of this control.
            form = new CADDraw.Forms.ChengTaiTable();
            ChangeValue = 0;
            Option_JK = 0;
            isJiSuangDuanBu = false;
            isJiSuangKenShen = false;
            IsZDQG = false;
            IsGYDY = false;
            FB_CT_ZD = 0;
        }
    }
}
