/*
 * Places data labels by mouse: moving the mouse keeps a preview label under the cursor, each left
 * click commits the preview to the drawing and starts a new one at the click point, and a right
 * click ends the tool. The text of every new label comes from CommonSetup.p7, which
 * DataTextShape.SetTextMark also updates.
 */
using DrawingTools;
using Etable;
using ShapeEditing2;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace DrawShape {
    partial class DataTextShape {
        internal class TextTool : ShapeEditor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void HandleMouseDown(MouseEventArgs e) {
                if (MouseButtons.Left == e.Button) {
                    // A left click before any mouse move has no preview, so nothing is added.
                    if (Canvas.SelectedShape != null) {
                        var tp = (DataTextShape)Canvas.SelectedShape;
                        Canvas.Drawing.Shapes.Add(tp);
                        //获取点击位置
                        PointF p = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location);
                        TextLable t;
                        // The next preview reuses CommonSetup.p7 without the length check done in
                        // HandleMouseMove, and gets the default Tag of -1.
                        t = new TextLable(CommonSetup.p7, p, 0, 9, new Tuple<int, int>(3, 0), PointF.Empty, true);
                        Canvas.SelectedShape = new DataTextShape(t);
                        Canvas.Invalidate();
                    }
                }
                if (MouseButtons.Right == e.Button) {
                    // The preview still held in SelectedShape is not added to the drawing.
                    Canvas.SetActiveTool(null);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void HandleMouseMove(MouseEventArgs e) {

                //获取点击位置
                PointF p = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location);
                if (Canvas.SelectedShape == null) {
                    // Texts shorter than 2 or longer than 5 characters are replaced by R1, in the
                    // shared setting itself, before the preview is built.
                    if (CommonSetup.p7.Length < 2 || CommonSetup.p7.Length > 5)
                        CommonSetup.p7 = "R1";
                    TextLable t = new TextLable(CommonSetup.p7, p, 0, 9, new Tuple<int, int>(3, 0), PointF.Empty, true);
                    Canvas.SelectedShape = new DataTextShape(t) { FontSize = 9 };
                }
                else {
                    var tp = (DataTextShape)Canvas.SelectedShape;
                    TextLable t = tp.Text;
                    // Each move only repositions the preview's anchor to the cursor.
                    t.Point = p;
                    tp.Text = t;
                }
                Canvas.Invalidate();
            }
        }
    }
}
