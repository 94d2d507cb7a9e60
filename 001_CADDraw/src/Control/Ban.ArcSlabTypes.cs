/*
 * Two plain data holders pair an AutoCAD Line or Arc with working values that other code fills in;
 * each constructor only stores the entity, and the partial Ban declared here adds no members.
 */
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;

namespace CADDraw.Control
{
    public partial class Ban : UserControl
    {
    }

    public class  ArcBanZZ
    {
        public Autodesk.AutoCAD.DatabaseServices.Line line;
        /// <summary>
        /// Angle, Vector, Pt_Max, Pt_Min and Distance keep their zero or origin defaults until
        /// assigned.
        /// </summary>
        public double Angle=0;
        public Autodesk.AutoCAD.Geometry.Vector3d Vector=new Vector3d();
        public ArcBanZZ(Autodesk.AutoCAD.DatabaseServices.Line l)
        {
            line = l;
        }
        public Point3d Pt_Max = new Point3d();
        public Point3d Pt_Min = new Point3d();
        public double Distance=0;
    }
    public class ArcBanA
    {
        public Autodesk.AutoCAD.DatabaseServices.Arc arc;
        public double Distance = 0;
        public ArcBanA(Autodesk.AutoCAD.DatabaseServices.Arc a)
        {
            arc = a;
        }
    }
}
