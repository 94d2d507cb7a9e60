/*
 * Builds a context menu with one text item and its own newly created ShapeControl.
 */
using System.Windows.Forms;
using DrawShape;

namespace ShapeMenu
{
    class ShapeContextMenu : ContextMenuStrip
    {
        ShapeControl shape;

        public ShapeContextMenu()
        {
            shape = new ShapeControl();
            this.Items.Add("删除图素");
        }

    }
}
