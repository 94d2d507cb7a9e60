// Sort orders of the formwork layout (Control/MuBanTool.BeamRecognition.cs): PXR runs left to right, PXL bottom to top.
using Autodesk.AutoCAD.Geometry;

namespace CADDraw.MoBan
{
    public static class DrawMark
    {
        public static int PXR(Point2d a, Point2d b)
        {
            int c = a.X.CompareTo(b.X);
            return c != 0 ? c : a.Y.CompareTo(b.Y);
        }

        public static int PXL(Point2d a, Point2d b)
        {
            int c = a.Y.CompareTo(b.Y);
            return c != 0 ? c : a.X.CompareTo(b.X);
        }
    }

    public static class DrawMB
    {
        public static int PXR(MBLine a, MBLine b)
        {
            return DrawMark.PXR(a.L.MidPoint, b.L.MidPoint);
        }

        public static int PXL(MBLine a, MBLine b)
        {
            return DrawMark.PXL(a.L.MidPoint, b.L.MidPoint);
        }
    }

    // Status bits of a sketch shape (EMuBanShape.Status).
    [System.Flags]
    public enum CADShapeStatus
    {
        SAVED = 1
    }
}
