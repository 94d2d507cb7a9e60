/*
 * Builds a joinable text record from a DBText, copying its height and rotation and deriving its
 * centre and width from its extents.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Properties;
using CADDraw.Shape;
using CADDraw.Tool;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;
using Color = Autodesk.AutoCAD.Colors.Color;
using Exception = System.Exception;

namespace CADDraw.Control
{
    public partial class DwgTool : UserControl
    {
        public partial class Text_Join
        {
            public Text_Join(DBText e)
            {
                Text = e;
                Height = e.Height;
                Angle = e.Rotation;
                // Rotations within 0.1 radian below a full turn (2π) are shifted down by 2π, so
                // 6.25 becomes about -0.033.
                if (Angle > 6.183185307179587)
                {
                    Angle = Angle - 6.283185307179586;
                }
                StartPoint = e.GeometricExtents.MinPoint;
                EndPoint = e.GeometricExtents.MaxPoint;
                InsertPoint = CADDraw.Tool.Tools.ToPoint2d(CADDraw.Tool.Tools.MidPoint(StartPoint, EndPoint));
                // Width is the diagonal of the extents box: extents (0,0)-(3,4) give width 5 and
                // insert point (1.5,2).
                Width = (StartPoint - EndPoint).Length;
            }
        }
    }
}
