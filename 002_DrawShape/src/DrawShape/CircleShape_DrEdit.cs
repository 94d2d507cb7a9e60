/*
 * Creates a circle with two left clicks: the first places the centre, mouse movement sets the
 * radius from the cursor, and the second click either commits or drops the shape before leaving
 * the tool.
 */
using DrawingTools;
using ShapeEditing2;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace DrawShape {
    partial class CircleShape {
        internal class CircleTool : ShapeEditor {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void HandleMouseDown(MouseEventArgs e) {
                if (MouseButtons.Left == e.Button) {
                    if (Canvas.SelectedShape == null) {
                        PointF p = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location);
                        // The radius starts at 0; HandleMouseMove grows it until the next click.
                        Canvas.SelectedShape = new CircleShape(p, 0);
                        var tp = Canvas.SelectedShape as CircleShape;
                        tp.LineWidth = 1;
                    }
                    else {
                        CircleShape tp = (CircleShape)Canvas.SelectedShape;
                        // Circles with a horizontal radius of 3 or less are not added, yet the
                        // tool is still deactivated, so a second click without moving away
                        // discards the shape.
                        if (tp.Width > 3)
                            Canvas.Drawing.Shapes.Add(Canvas.SelectedShape);
                        Canvas.SetActiveTool(null);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void HandleMouseMove(MouseEventArgs e) {
                if (Canvas.SelectedShape != null) {
                    PointF p = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location);
                    CircleShape tp = (CircleShape)Canvas.SelectedShape;
                    // Both radii get the same distance from centre to cursor, so the preview stays
                    // a circle while drawing.
                    tp.Width = (int)ShapeGeometry.DistanceInt(tp.Point, new Point((int)p.X, (int)p.Y));
                    tp.Height = (int)ShapeGeometry.DistanceInt(tp.Point, new Point((int)p.X, (int)p.Y));
                    Canvas.Invalidate();
                }

            }
        }
    }
}
