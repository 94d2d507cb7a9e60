/*
 * Pairs a point and bulge value with its own list of Jietou entries and an integer SuoChi,
 * starting the list empty or filled from a given one.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
namespace CADDraw.Shape
{
    public class PolyVector
    {
        public Point3d Pt;
        public double Bulge;
        public List<Jietou> jietous;
        public int SuoChi;
        public PolyVector(Point3d p, double b)
        {
            jietous = new List<Jietou>();
            Pt = p;
            Bulge = b;
        }
        public PolyVector(Point3d p, double b, List<Jietou> jt, int sc)
        {
            jietous = new List<Jietou>();
            Pt = p;
            Bulge = b;
            // Filling a fresh list means later adds or removes on jt do not change this object's
            // list; a null jt throws here.
            for (int i = 0; i < jt.Count; i++)
            {
                jietous.Add(jt[i]);
            }
            SuoChi = sc;
        }
    }
}
