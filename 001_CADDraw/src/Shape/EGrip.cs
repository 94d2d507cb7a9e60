/*
 * Defines an AutoCAD grip that carries extra data and draws itself in a custom way. The data is
 * two tag strings, a label, a direction, an index, a text size, a point list and an optional
 * SteelShape. Every constructor first resets the fields to defaults and then sets only the values
 * it is given. ViewportDraw picks a shape from Tag: text labels, circles, tick marks along a steel
 * member, a thick bar, a tapered marker, a four-point polygon, or a plain circle. Pixel sizes are
 * divided by the viewport's pixels per unit so the grip keeps a steady size on screen as the user
 * zooms.
 */
using CADDraw.Attributes;
using CADDraw.Properties;
using CADDraw.Tool;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Bitmap = System.Drawing.Bitmap;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using System.Windows.Forms;
namespace CADDraw.Shape
{
    //autocad的夹点类
    public class EGrip : GripData
    {
        /// <summary>
        /// Tag selects the drawing branch. "txt", "hole" and "TextChange" must match exactly, while
        /// the later branches only need the tag to contain their key, so the order of the checks
        /// decides which branch wins.
        /// </summary>
        public string Tag;
        public string Tag2;
        public Vector3d Direction;
        public string str;
        public int index;
        public int TextSize;
        public Point3dCollection pts;
        public SteelShape steel;
        public EGrip()
        {
            Tag = "";
            Tag2 = "";
            str = "";
            index = -1;
            TextSize = 200;
            // The list starts empty, so an "insert" grip draws nothing until exactly four points
            // are added.
            pts = new Point3dCollection();
        }
        public EGrip(string tag1,string tag2, string str1, Point3d pt, Vector3d v,int ts=200, int index1 = -1)
        {
            Tag = "";
            Tag2 = "";
            str = "";
            index = -1;
            TextSize = 200;
            pts = new Point3dCollection();
            Tag = tag1;
            Tag2 = tag2;
            str = str1;
            Direction = v;
            GripPoint = pt;
            index = index1;
            TextSize = ts;
        }
        public EGrip(string tag1, string tag2, Point3d pt)
        {
            Tag = "";
            Tag2 = "";
            str = "";
            index = -1;
            TextSize = 200;
            pts = new Point3dCollection();
            Tag = tag1;
            Tag2 = tag2;
            GripPoint = pt;
        }
        public EGrip(string tag1, string tag2, Point3d pt,Vector3d Dir,SteelShape steel1)
        {
            Tag = "";
            Tag2 = "";
            str = "";
            index = -1;
            TextSize = 200;
            pts = new Point3dCollection();
            Tag = tag1;
            Tag2 = tag2;
            GripPoint = pt;
            Direction = Dir;
            steel = steel1;
        }
        //重写autocad夹点的默认绘制
        public override bool ViewportDraw(ViewportDraw worldDraw, ObjectId entityId, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            try
            {
                //获取夹点的大小
                Point2d ScreenSize = worldDraw.Viewport.GetNumPixelsInUnitSquare(GripPoint);
                // Takes the third text style from the list Tools.ZiGao returns for the current ZG
                // setting; it is disposed after the branch has drawn.
                TextStyle txt = Tools.ZiGao(Attributes.EMenu.Current.ZG.ZG)[2];
                if (Tag == "txt")
                {
                    // The label size is forced to 80 here, whatever the style held.
                    txt.TextSize = 80;
                    LText LT = new LText(GripPoint, str, Direction, TextHorizontalMode.TextMid, TextVerticalMode.TextTop);
                    LT.DrawText(worldDraw, txt, 2);
                    // The radius is in drawing units: a 10 pixel grip at 2 pixels per unit gives
                    // 0.8 × 10 / 2 = 4 units.
                    worldDraw.Geometry.Circle(GripPoint, ((0.8 * gripSizeInPixels) / ScreenSize.X), worldDraw.Viewport.ViewDirection);
                }
                else if (Tag == "hole")
                {
                    // A hole grip is three times the size of the label circle.
                    worldDraw.Geometry.Circle(GripPoint, ((0.8 * gripSizeInPixels) / ScreenSize.X) * 3, worldDraw.Viewport.ViewDirection);
                }
                else if (Tag == "TextChange")
                {
                    LText LT = new LText(GripPoint, str, Direction, TextHorizontalMode.TextMid, TextVerticalMode.TextTop);
                    LT.DrawText(worldDraw, txt, 2);
                }
                else if (Tag.Contains("LineTextChange"))
                {
                    // An empty or one-character label draws nothing at all, not even a marker.
                    if (str.Length > 1)
                    {
                        txt.TextSize = 100;
                        LText LT = new LText(GripPoint, str, Direction, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                        LT.DrawText(worldDraw, txt, 2);
                    }
                }
                else if (Tag.Contains("zhijiao"))
                {
                    worldDraw.Geometry.Circle(GripPoint, ((1.2 * gripSizeInPixels) / ScreenSize.X), worldDraw.Viewport.ViewDirection);
                    if (Tag == "zhijiaoChange"&&steel!=null)
                    {
                        // The member axis runs from Bjfw_s to Bjfw_e; normal2 is its unit
                        // direction turned 90° about Z, giving the direction of the ticks.
                        Vector3d v = steel.Bjfw_e - steel.Bjfw_s;
                        Vector3d normal = v.GetNormal();
                        Vector3d normal2 = normal.RotateBy(Math.PI / 2, Vector3d.ZAxis);
                        Point3d ss = GripPoint;
                        // The first tick is offset from the grip by Qbj along the member.
                        Point3d s = ss.Add(normal * steel.Qbj);
                        //画夹节点的中心线
                        for (int i = 0; i < steel.SL; i++)
                        {
                            // Drawing stops once a tick would lie farther from Bjfw_s than the
                            // member is long. For example, with Qbj 50, jj1 100 and SL 3, ticks
                            // fall 50, 150 and 250 units from the grip if the member allows.
                            if (s.DistanceTo(steel.Bjfw_s) > (steel.Bjfw_s - steel.Bjfw_e).Length)
                                break;
                            Polyline pline1 = new Polyline(2);
                            // Each tick reaches one grip size to either side of the axis.
                            pline1.AddVertexAt(0, s.Add(normal2 * gripSizeInPixels / ScreenSize.X).Convert2d(Tools.Eplane()), 0, 0, 0);
                            pline1.AddVertexAt(1, s.Add(-normal2 * gripSizeInPixels / ScreenSize.X).Convert2d(Tools.Eplane()), 0, 0, 0);
                            pline1.ConstantWidth = 10;
                            worldDraw.Geometry.Polyline(pline1, 0, 1);
                            pline1.Dispose();
                            s = s.Add(normal * steel.JbZj.jj1);
                        }
                    }
                }
                else if (Tag.Contains("startPointChange") || Tag.Contains("endPointChange"))
                {
                    Polyline pl = new Polyline(2);
                    // The bar always lies along world X, whatever Direction holds. It is two grip
                    // sizes long and two grip sizes wide.
                    Point3d start = GripPoint.Add(new Vector3d(-gripSizeInPixels / ScreenSize.X, 0, 0));
                    Point3d end = GripPoint.Add(new Vector3d(gripSizeInPixels / ScreenSize.X, 0, 0));
                    pl.AddVertexAt(0, start.Convert2d(Tools.Eplane()), 0, 0, 0);
                    pl.AddVertexAt(1, end.Convert2d(Tools.Eplane()), 0, 0, 0);
                    pl.ConstantWidth = gripSizeInPixels / ScreenSize.X * 2;
                    worldDraw.Geometry.Polyline(pl,0,1);
                    pl.Dispose();
                }
                else if (Tag.Contains("BackTagAugleChang"))
                {
                    Polyline l = new Polyline(3);
                    // The marker runs along Direction, so its length grows with Direction's
                    // length. Its width goes from 1 up to two grip sizes at the grip point and
                    // back down to 1.
                    Point3d p1 = GripPoint.Add(Direction * (-gripSizeInPixels / ScreenSize.X * 2));
                    Point3d p2 = GripPoint.Add(Direction * (gripSizeInPixels / ScreenSize.X * 2));
                    l.AddVertexAt(0, p1.Convert2d(Tools.Eplane()), 0, 1, gripSizeInPixels / ScreenSize.X * 2);
                    l.AddVertexAt(1, GripPoint.Convert2d(Tools.Eplane()), 0, gripSizeInPixels / ScreenSize.X * 2, 1);
                    l.AddVertexAt(2, p2.Convert2d(Tools.Eplane()), 0, 1, 1);
                    worldDraw.Geometry.Polyline(l,0,2);
                    l.Dispose();
                }
                else if (Tag.Contains("insert"))
                {
                    // Any other number of points draws nothing.
                    if (pts.Count == 4)
                    {
                        worldDraw.Geometry.Polygon(pts);                      
                    }
                    
                }
                else
                {

                    // Unmatched tags get the same circle size as the zhijiao grips.
                    worldDraw.Geometry.Circle(GripPoint, ((1.2 * gripSizeInPixels) / ScreenSize.X), worldDraw.Viewport.ViewDirection);
                }
                txt.Dispose();
                // Returning true reports the grip as drawn by this method.
                return true;
            }
            catch (System.Exception ex)
            {
                // The error is shown to the user, and AutoCAD's default grip is drawn instead.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return base.ViewportDraw(worldDraw, entityId, type, imageGripPoint, gripSizeInPixels);
            }
        }
    }
}
