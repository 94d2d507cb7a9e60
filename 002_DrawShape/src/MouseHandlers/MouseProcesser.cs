/*
 * Supplies a mouse tool derived from the shape editor that ignores down, up and move events and
 * changes nothing.
 */
using System.Windows.Forms;

namespace MouseHandlers
{
    class NoOpMouseTool : ShapeEditing2.ShapeEditor
    {
        public override void HandleMouseDown(MouseEventArgs a)
        {

        }

        public override void HandleMouseUp(MouseEventArgs a)
        {
        }

        public override void HandleMouseMove(MouseEventArgs a)
        {

        }
    }
}
