using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Dwg;
using CADDraw.Properties;
using CADDraw.Shape;
using CADDraw.Shape.PickTest;
using CADDraw.Tool;
using CADDraw.WF;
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
                rVBKLOB2F2 = e;
                DE2K6r3NPb = e.Height;
                fAUKfQcaip = e.Rotation;
                if (fAUKfQcaip > 6.183185307179587)
                {
                    fAUKfQcaip = fAUKfQcaip - 6.283185307179586;
                }
                BruKJVf1uv = e.GeometricExtents.MinPoint;
                YSXKEQcGM4 = e.GeometricExtents.MaxPoint;
                UEKK5I934f = CADDraw.Tool.Tools.pruxxpP8ut(CADDraw.Tool.Tools.MidPoint(BruKJVf1uv, YSXKEQcGM4));
                YheKMPbx6L = (BruKJVf1uv - YSXKEQcGM4).Length;
            }
        }
    }
}
