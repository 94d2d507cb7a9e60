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
                    if (Canvas.drawShape == null) {
                        PointF p = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location);
                        Canvas.drawShape = new CircleShape(p, 0);
                        var tp = Canvas.drawShape as CircleShape;
                        tp.LineWidth = 1;
                    }
                    else {
                        CircleShape tp = (CircleShape)Canvas.drawShape;
                        if (tp.Width > 3)
                            Canvas.el.Shapes.Add(Canvas.drawShape);
                        Canvas.SetState(null);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void HandleMouseMove(MouseEventArgs e) {
                if (Canvas.drawShape != null) {
                    PointF p = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, e.Location);
                    CircleShape tp = (CircleShape)Canvas.drawShape;
                    tp.Width = (int)ShapeGeometry.DistanceInt(tp.Point, new Point((int)p.X, (int)p.Y));
                    tp.Height = (int)ShapeGeometry.DistanceInt(tp.Point, new Point((int)p.X, (int)p.Y));
                    Canvas.Invalidate();
                }

            }
        }
    }
}
