/*
 * Drives a property grid's context menu and numbers boundary polylines in AutoCAD. The selected
 * grid row's label decides which of the 11 menu items show, and the menu handlers queue drawing
 * commands. EJMBXGBH hands selected boundaries, plus a prefix and start number taken from the
 * current template number, to SetBianHao, then advances that number. AddRegionPolyline explodes a
 * region into lines and chains them into one or two loops with GetLoopPoints. It flattens the
 * loops with ProjectToPlan or ProjectToElevation and stores the result as a MuBanPolyline of kind
 * 42 with a size label. AddDBText places text turned toward a readable direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.MoBan;
using CADDraw.Tool;

namespace CADDraw.Control
{
    public partial class MuBanTool : UserControl
    {
        /// <summary>
        /// Chooses the menu items by which marker text the selected row label contains, checking in
        /// this order; the first match wins, and a label with no known marker cancels the menu so
        /// it does not open.
        /// </summary>
        private void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string text = Grid.SelectedGridItem.Label;
            if (text.Contains("编号▼"))
            {
                // The numbering row gets items 0 and 10; each other marker maps to its own single
                // item, except the template row, which gets items 1 to 4.
                ShowMenuItems(e, new int[2]
                {
                    0,
                    10
                });
                return;
            }
            if (text.Contains("修改模板▼"))
            {
                ShowMenuItems(e, new int[4]
                {
                    1,
                    2,
                    3,
                    4
                });
                return;
            }
            if (text.Contains("字高▼"))
            {
                ShowMenuItems(e, new int[1]
                {
                    5
                });
                return;
            }
            if (text.Contains("相对标高▼"))
            {
                ShowMenuItems(e, new int[1]
                {
                    6
                });
                return;
            }
            if (text.Contains("层高▼"))
            {
                ShowMenuItems(e, new int[1]
                {
                    7
                });
                return;
            }
            if (text.Contains("板厚▼"))
            {
                ShowMenuItems(e, new int[1]
                {
                    8
                });
                return;
            }
            if (text.Contains("截面▼"))
            {
                ShowMenuItems(e, new int[1]
                {
                    9
                });
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Shows exactly the listed indices among items 0 to 10 and hides the rest. It also
        /// remembers the grid row and its value as text so the menu handlers can act on the row the
        /// menu was opened for.
        /// </summary>
        private void ShowMenuItems(System.ComponentModel.CancelEventArgs e, int[] items)
        {
            for (int i = 0; i < 11; i++)
            {
                if (Enumerable.Contains(items, i))
                {
                    xzgdzz.Items[i].Visible = true;
                }
                else
                {
                    xzgdzz.Items[i].Visible = false;
                }
            }
            // Captured here, at open time, because the grid selection may change before a menu
            // item is clicked.
            gridItem = Grid.SelectedGridItem;
            ItemValue = Grid.SelectedGridItem.Value.ToString();
            e.Cancel = false;
        }

        /// <summary>
        /// Converts one face region of a solid into a closed 2D boundary. Lines of length 4 or less
        /// are dropped before chaining, and regions that give fewer than three loop points add
        /// nothing to the list.
        /// </summary>
        private void AddRegionPolyline(List<MuBanPolyline> polylines, Autodesk.AutoCAD.DatabaseServices.Region region, int view, MuBanSolid3d solid)
        {
            int iD = solid.ID;
            Vector3d v3 = solid.V3;
            Vector3d normal = region.Normal;
            DBObjectCollection dBObjectCollection = new DBObjectCollection();
            region.Explode(dBObjectCollection);
            List<MuBanTool.LineEntry> list = new List<MuBanTool.LineEntry>();
            int i = 0;
            while (i < dBObjectCollection.Count)
            {
                Autodesk.AutoCAD.DatabaseServices.Line line = dBObjectCollection[i] as Autodesk.AutoCAD.DatabaseServices.Line;
                if (line != null && line.Length > 4.0)
                {
                    list.Add(new MuBanTool.LineEntry(line));
                }
                i++;
            }
            // GetLoopPoints marks the lines it consumes with Index -1, so this first call takes
            // the first closed loop and leaves the other lines free.
            Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection = GetLoopPoints(list);
            Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection2 = null;
            Autodesk.AutoCAD.DatabaseServices.Polyline polyline = null;
            // For solids with Mark 9 and more than seven edges, a second call on the same list
            // picks up the next loop from the lines the first call left unused.
            if (solid.Mark == 9 && list.Count > 7)
            {
                point3dCollection2 = GetLoopPoints(list);
            }
            if (point3dCollection.Count > 2)
            {
                List<Autodesk.AutoCAD.Geometry.Point2d> points;
                // Faces whose normal points upward (Z above 0.1) in views 2 and 3 of a solid with
                // ID 0 are laid flat by plan rotation; every other face is unfolded as an
                // elevation.
                if ((view == 2 || view == 3) && normal.Z > 0.1 && iD == 0)
                {
                    points = ProjectToPlan(point3dCollection, v3);
                }
                else
                {
                    points = ProjectToElevation(point3dCollection, normal);
                }
                // Removes at most one vertex, the first whose incoming and outgoing edges are
                // nearly parallel (angle below 0.05 rad) or nearly reversed (above 3.135 rad).
                // Neighbours wrap around, so vertex 0 is compared with the last vertex.
                for (int j = 0; j < points.Count; j++)
                {
                    Autodesk.AutoCAD.Geometry.LineSegment2d es = new Autodesk.AutoCAD.Geometry.LineSegment2d(points[(j != 0) ? (j - 1) : (points.Count - 1)], points[j]);
                    var next = new Autodesk.AutoCAD.Geometry.LineSegment2d(points[j], points[(j + 1 <= points.Count - 1) ? (j + 1) : 0]);
                    var y = es.Direction;
                    var angleTo = y.GetAngleTo(next.Direction);
                    if (angleTo < 0.05 || angleTo > 3.135)
                    {
                        points.RemoveAt(j);
                        break;
                    }
                }
                Autodesk.AutoCAD.DatabaseServices.Polyline polyline2 = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                for (int k = 0; k < points.Count; k++)
                {
                    polyline2.AddVertexAt(k, points[k], 0.0, 0.0, 0.0);
                }
                polyline2.Closed = true;
                // The second loop is always projected as an elevation, whichever projection the
                // first loop used.
                if (point3dCollection2 != null && point3dCollection2.Count > 3)
                {
                    Autodesk.AutoCAD.DatabaseServices.Polyline polyline3 = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                    List<Autodesk.AutoCAD.Geometry.Point2d> list3 = ProjectToElevation(point3dCollection2, normal);
                    for (int l = 0; l < list3.Count; l++)
                    {
                        polyline3.AddVertexAt(l, list3[l], 0.0, 0.0, 0.0);
                    }
                    polyline3.Closed = true;
                    // The larger loop becomes the outline. With areas 5000 and 7000, the second
                    // loop exceeds 5000 + 1000, so the two swap and the first loop becomes the
                    // inner polyline.
                    if (polyline3.Area > polyline2.Area + 1000.0)
                    {
                        polyline = (polyline2.Clone() as Autodesk.AutoCAD.DatabaseServices.Polyline);
                        polyline2 = (polyline3.Clone() as Autodesk.AutoCAD.DatabaseServices.Polyline);
                    }
                    else
                    {
                        polyline = (polyline3.Clone() as Autodesk.AutoCAD.DatabaseServices.Polyline);
                    }
                }
                MuBanPolyline muBanPolyline = new MuBanPolyline(42, view);
                muBanPolyline.Pline = polyline2;
                List<Autodesk.AutoCAD.Geometry.LineSegment2d> borderSegments = new List<Autodesk.AutoCAD.Geometry.LineSegment2d>();
                // GetMaxLengthID fills borderSegments from polyline2; the rectangle test below
                // reads four of its entries only after the vertex count is known to be 4.
                MuBanSolid3d.GetMaxLengthID(polyline2, borderSegments);
                // A rectangle here has 4 vertices, a right angle between the first two segments
                // within 0.01 rad, and opposite sides equal within 10 units.
                muBanPolyline.isTK = ((polyline2.NumberOfVertices == 4 && System.Math.Abs(borderSegments[0].Direction.GetAngleTo(borderSegments[1].Direction) - System.Math.PI / 2.0) < 0.01 && System.Math.Abs(borderSegments[0].Length - borderSegments[2].Length) < 10.0 && System.Math.Abs(borderSegments[1].Length - borderSegments[3].Length) < 10.0) ? true : false);
                if (muBanPolyline.isTK)
                {
                    // Adding 0.501 before truncating rounds to the nearest integer. Sides 600.4
                    // and 1200.6 give 600 and 1201, so JM is "600*1201", shorter side first.
                    int side1 = (int)(borderSegments[0].Length + 0.501);
                    int side2 = (int)(borderSegments[1].Length + 0.501);
                    muBanPolyline.JM = System.Math.Min(side1, side2).ToString() + "*" + System.Math.Max(side1, side2).ToString();
                }
                // Text direction is set only for views 0 and 2; other views keep the MuBanPolyline
                // default.
                if (view == 0)
                {
                    muBanPolyline.TextV = new Autodesk.AutoCAD.Geometry.Vector3d(0.0, 1.0, 0.0);
                }
                else if (view == 2)
                {
                    muBanPolyline.TextV = new Autodesk.AutoCAD.Geometry.Vector3d(1.0, 0.0, 0.0);
                }
                // When an inner loop exists, its bounding width and height replace any rectangle
                // size in JM, and Ltype is set to 9.
                if (polyline != null)
                {
                    Autodesk.AutoCAD.Geometry.Point3d minPoint = muBanPolyline.Pline.Bounds.Value.MinPoint;
                    Autodesk.AutoCAD.Geometry.Point3d minPoint2 = polyline.Bounds.Value.MinPoint;
                    if (minPoint.X < minPoint2.X)
                    {
                        // TextPt becomes the offset from the outline's lower-left corner to the
                        // inner loop's lower-left corner, and only when the inner loop starts
                        // further right.
                        muBanPolyline.TextPt = minPoint2 - minPoint;
                    }
                    muBanPolyline.JM = ((int)(polyline.Bounds.Value.MaxPoint.X - polyline.Bounds.Value.MinPoint.X + 0.501)).ToString() + "*" + ((int)(polyline.Bounds.Value.MaxPoint.Y - polyline.Bounds.Value.MinPoint.Y + 0.501)).ToString();
                    muBanPolyline.Ltype = 9;
                }
                muBanPolyline.SaveXData();
                polylines.Add(muBanPolyline);
            }
        }

        /// <summary>
        /// Rotates the points about Z through the first point so the horizontal part of direction
        /// lines up with +X, and then keeps X and Y. The first point keeps its position.
        /// </summary>
        private List<Autodesk.AutoCAD.Geometry.Point2d> ProjectToPlan(Autodesk.AutoCAD.Geometry.Point3dCollection points, Autodesk.AutoCAD.Geometry.Vector3d direction)
        {
            Autodesk.AutoCAD.Geometry.Vector2d v = Tools.ToVector2d(direction);
            // Acos of the dot product gives only 0 to pi. The cross product with the X axis has Z
            // equal to the direction's Y, so directions below the X axis get a negative angle.
            double angle = System.Math.Acos(v.DotProduct(new Autodesk.AutoCAD.Geometry.Vector2d(1.0, 0.0)));
            Autodesk.AutoCAD.Geometry.Vector3d xAxis = Autodesk.AutoCAD.Geometry.Vector3d.XAxis;
            xAxis = xAxis.CrossProduct(Tools.ToVector3d(Tools.ToVector2d(direction)));
            if (xAxis.Z < 0.0)
            {
                angle = 0.0 - angle;
            }
            Autodesk.AutoCAD.Geometry.Matrix3d matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(0.0 - angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, points[0]);
            List<Autodesk.AutoCAD.Geometry.Point2d> list = new List<Autodesk.AutoCAD.Geometry.Point2d>();
            for (int i = 0; i < points.Count; i++)
            {
                Autodesk.AutoCAD.Geometry.Point3d point3d = matrix3d * points[i];
                list.Add(new Autodesk.AutoCAD.Geometry.Point2d(point3d.X, point3d.Y));
            }
            return list;
        }

        /// <summary>
        /// Unfolds a face into a vertical drawing plane. It rotates about Z through the origin so
        /// the normal turns toward -Y, then keeps X as horizontal and Z as vertical.
        /// </summary>
        private List<Autodesk.AutoCAD.Geometry.Point2d> ProjectToElevation(Autodesk.AutoCAD.Geometry.Point3dCollection points, Autodesk.AutoCAD.Geometry.Vector3d normal)
        {
            double angle = System.Math.Acos(normal.DotProduct(-Autodesk.AutoCAD.Geometry.Vector3d.YAxis));
            Autodesk.AutoCAD.Geometry.Vector3d yAxis = Autodesk.AutoCAD.Geometry.Vector3d.YAxis;
            yAxis = yAxis.CrossProduct(normal);
            // Y cross normal has Z equal to -normal.X. For normal (1,0,0) the angle is pi/2,
            // becomes -pi/2 here, and the rotation takes the normal to (0,-1,0) as required.
            if (yAxis.Z < 0.0)
            {
                angle = 0.0 - angle;
            }
            Autodesk.AutoCAD.Geometry.Matrix3d matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(angle, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, Autodesk.AutoCAD.Geometry.Point3d.Origin);
            List<Autodesk.AutoCAD.Geometry.Point2d> list = new List<Autodesk.AutoCAD.Geometry.Point2d>();
            for (int i = 0; i < points.Count; i++)
            {
                Autodesk.AutoCAD.Geometry.Point3d point3d = matrix3d * points[i];
                list.Add(new Autodesk.AutoCAD.Geometry.Point2d(point3d.X, point3d.Z));
            }
            return list;
        }

        /// <summary>
        /// The trailing space ends the command line so AutoCAD runs it.
        /// </summary>
        private void QchzMenu_Click(object sender, System.EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("EJMBCXBH ", true, false, false);
        }

        /// <summary>
        /// Walks chained lines like GetLoopPoints, but it does not stop when a loop closes. Every
        /// unused line becomes a new seed, so all loops end up in one collection, and closing
        /// points (within 5 units of the first point) are consumed without being added.
        /// </summary>
        private Autodesk.AutoCAD.Geometry.Point3dCollection GetRegionLoop(Autodesk.AutoCAD.DatabaseServices.Region region)
        {
            DBObjectCollection dBObjectCollection = new DBObjectCollection();
            region.Explode(dBObjectCollection);
            List<MuBanTool.LineEntry> list = new List<MuBanTool.LineEntry>();
            int i = 0;
            while (i < dBObjectCollection.Count)
            {
                Autodesk.AutoCAD.DatabaseServices.Line line = dBObjectCollection[i] as Autodesk.AutoCAD.DatabaseServices.Line;
                if (line != null && line.Length > 4.0)
                {
                    list.Add(new MuBanTool.LineEntry(line));
                }
                i++;
            }
            Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection = new Autodesk.AutoCAD.Geometry.Point3dCollection();
            for (int j = 0; j < list.Count; j++)
            {
                if (list[j].Index == 0)
                {
                    point3dCollection.Add(list[j].SourceLine.StartPoint);
                    point3dCollection.Add(list[j].SourceLine.EndPoint);
                    list[j].Index = -1;
                    for (int k = j + 1; k < list.Count; k++)
                    {
                        for (int m = j + 1; m < list.Count; m++)
                        {
                            if (list[m].Index == 0)
                            {
                                int nextEnd = -1;
                                Autodesk.AutoCAD.Geometry.Vector3d vector = list[m].SourceLine.StartPoint - point3dCollection[point3dCollection.Count - 1];
                                if (vector.Length < 5.0)
                                {
                                    nextEnd = 1;
                                }
                                else
                                {
                                    vector = (list[m].SourceLine.EndPoint - point3dCollection[point3dCollection.Count - 1]);
                                    if (vector.Length < 5.0)
                                    {
                                        nextEnd = 0;
                                    }
                                }
                                if (nextEnd >= 0)
                                {
                                    Autodesk.AutoCAD.Geometry.Point3d point3d = (nextEnd != 0) ? list[m].SourceLine.EndPoint : list[m].SourceLine.StartPoint;
                                    vector = point3d - point3dCollection[0];
                                    if (vector.Length > 5.0)
                                    {
                                        point3dCollection.Add(point3d);
                                    }
                                    list[m].Index = -1;
                                }
                            }
                        }
                    }
                }
            }
            return point3dCollection;
        }

        /// <summary>
        /// Chains lines into a loop. It seeds with the first unused entry and adds both of its
        /// ends. It then repeatedly scans for an unused line with an end within 5 units of the last
        /// point and appends that line's far end. It returns as soon as a new point lands within 5
        /// units of the first point.
        /// </summary>
        private Autodesk.AutoCAD.Geometry.Point3dCollection GetLoopPoints(List<MuBanTool.LineEntry> Lis)
        {
            Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection = new Autodesk.AutoCAD.Geometry.Point3dCollection();
            for (int i = 0; i < Lis.Count; i++)
            {
                if (Lis[i].Index == 0)
                {
                    point3dCollection.Add(Lis[i].SourceLine.StartPoint);
                    point3dCollection.Add(Lis[i].SourceLine.EndPoint);
                    Lis[i].Index = -1;
                    // The outer loop only repeats the inner scan, so lines can be linked whatever
                    // order they are stored in.
                    for (int j = i + 1; j < Lis.Count; j++)
                    {
                        for (int k = i + 1; k < Lis.Count; k++)
                        {
                            if (Lis[k].Index == 0)
                            {
                                // 1 means the start matched, so the end is appended; 0 means the
                                // end matched, so the start is appended. For lines (0,0)-(100,0),
                                // (100,0)-(100,50), (0,50)-(100,50) and (0,50)-(0,0), the points
                                // are (0,0), (100,0), (100,50) and (0,50), and the last line
                                // closes back at (0,0).
                                int nextEnd = -1;
                                Autodesk.AutoCAD.Geometry.Vector3d vector = Lis[k].SourceLine.StartPoint - point3dCollection[point3dCollection.Count - 1];
                                if (vector.Length < 5.0)
                                {
                                    nextEnd = 1;
                                }
                                else
                                {
                                    vector = (Lis[k].SourceLine.EndPoint - point3dCollection[point3dCollection.Count - 1]);
                                    if (vector.Length < 5.0)
                                    {
                                        nextEnd = 0;
                                    }
                                }
                                if (nextEnd >= 0)
                                {
                                    Autodesk.AutoCAD.Geometry.Point3d point3d = (nextEnd != 0) ? Lis[k].SourceLine.EndPoint : Lis[k].SourceLine.StartPoint;
                                    Lis[k].Index = -1;
                                    vector = point3d - point3dCollection[0];
                                    // A point that comes back to the first point closes the loop
                                    // and ends the search, leaving later lines unused for a
                                    // further call. If no loop closes, the next unused seed's
                                    // points are appended to the same collection.
                                    if (!(vector.Length > 5.0))
                                    {
                                        return point3dCollection;
                                    }
                                    point3dCollection.Add(point3d);
                                }
                            }
                        }
                    }
                }
            }
            return point3dCollection;
        }

        /// <summary>
        /// Command that numbers the selected boundary polylines from the current template number
        /// and then advances that number for the next pick.
        /// </summary>
        [CommandMethod("EJMBXGBH")]
        public void EJMBXGBH()
        {
            // Shows a notice when the host version number is below 25.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("本功能只支持AutoCAD2016及以上版本运行");
            }
            Autodesk.AutoCAD.EditorInput.PromptSelectionOptions promptSelectionOptions = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
            promptSelectionOptions.MessageForAdding = "请选择拔开边界" + MuBan.Current.BH + "的多段线，回车退出";
            PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("LWPOLYLINE"));
            if (selection.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK && selection.Value.Count > 0)
            {
                SelectionSet value = selection.Value;
                List<MuBanPolyline> list = new List<MuBanPolyline>();
                Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();
                try
                {
                    // SplitBianHao's result is read at indices 0 to 3, so the split must always
                    // yield at least four parts.
                    string[] array = Tools.SplitBianHao(MuBan.Current.BH);
                    string text = "";
                    int number = 0;
                    // When part 0 contains "FY", an empty part 1 means start at 1, and the text
                    // prefix is part 0 without its last character. Otherwise the number stays 0
                    // and the prefix joins parts 0, 1 and 3.
                    if (array[0].Contains("FY"))
                    {
                        // Convert.ToInt32 throws on non-numeric text; the finally block then
                        // disposes the transaction without committing.
                        number = ((array[1].Length > 0) ? Convert.ToInt32(array[1]) : 1);
                        if (array[0].Length > 1)
                        {
                            text = array[0].Substring(0, array[0].Length - 1);
                        }
                    }
                    else
                    {
                        text = array[0] + array[1] + array[3];
                    }
                    for (int i = 0; i < value.Count; i++)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Polyline polyline = transaction.GetObject(value[i].ObjectId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                        ResultBuffer xDataForApplication = polyline.GetXDataForApplication(AutoDraw.AppName);
                        // Only polylines whose application xdata has type code 40 or 42 in its
                        // second entry are numbered; the 42 matches what AddRegionPolyline
                        // creates.
                        if (xDataForApplication != null && ((short)xDataForApplication.AsArray()[1].Value == 40 || (short)xDataForApplication.AsArray()[1].Value == 42))
                        {
                            list.Add(new MuBanPolyline(polyline, xDataForApplication.AsArray()));
                        }
                    }
                    if (list.Count > 0)
                    {
                        SetBianHao(transaction, list, text, number);
                    }
                    // The commit comes before the template number changes, so a failure in
                    // SetBianHao leaves the current number as it was.
                    transaction.Commit();
                    if (array[0].Contains("FY") && number > 0)
                    {
                        // For a part 0 that begins with CJK characters followed by letters and
                        // digits, and when part 2 has a dash, the number inside part 0 itself is
                        // incremented.
                        if (array[0].Length > 1 && Regex.IsMatch(array[0], "(^[\\u4e00-\\u9fa5]{1,}[A-Za-z]+)([0-9]{1,})") && array[2].Contains("-"))
                        {
                            string[] array2 = Tools.SplitBianHao(array[0]);
                            array[0] = array2[0] + ((Convert.ToInt32(array2[1]) + 1)).ToString() + array2[2] + array2[3];
                        }
                        // Appending the integer 1 restarts the trailing count at 1 after the
                        // prefix step above.
                        MuBan.Current.BH = array[0] + 1 + array[2] + array[3];
                    }
                    else if (array[2].Contains("-"))
                    {
                        // For other numbers only a dashed part 2 advances the count. Parts {"KL",
                        // "3", "-1", ""} become "KL4-1".
                        MuBan.Current.BH = array[0] + ((Convert.ToInt32(array[1]) + 1)).ToString() + array[2] + array[3];
                    }
                    // Reassigning the selected object refreshes the grid so it shows the new
                    // number.
                    Grid.SelectedObject = MuBan.Current;
                    Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[4] + "EJMJC ", true, false, false);
                }
                finally
                {
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Adds a single-line text with width factor 0.7 to the given layer. The direction is
        /// flipped when it points too far left, so the text does not read upside down.
        /// </summary>
        public static void AddDBText(Autodesk.AutoCAD.DatabaseServices.Transaction tr, Autodesk.AutoCAD.Geometry.Point3d pt1, Autodesk.AutoCAD.Geometry.Vector2d v2, string str, int textHeight, string layer, int colorIndex)
        {
            // GetAngleTo is unsigned (0 to pi), so the sign of v2.Y picks the cutoff. Downward
            // directions flip past about pi/2 - 0.393 and upward ones past about pi/2 + 0.393.
            double angleTo = v2.GetAngleTo(new Autodesk.AutoCAD.Geometry.Vector2d(1.0, 0.0));
            double halfPi = System.Math.PI / 2.0;
            double tolerance;
            if (v2.Y <= 0.0)
            {
                tolerance = -0.393;
            }
            else
            {
                tolerance = 0.393;
            }
            if (angleTo > halfPi + tolerance)
            {
                // For v2 = (-1, 0.1) the angle is about 3.04, above pi/2 + 0.393, so the vector
                // becomes (1, -0.1) and the text rotation is about 6.18 rad.
                v2 = v2.Negate();
            }
            Autodesk.AutoCAD.DatabaseServices.DBText dBText = CADDraw.Shape.LText.NDBText(pt1, str, textHeight);
            dBText.WidthFactor = 0.7;
            dBText.Rotation = v2.Angle;
            // A negative colour index leaves the text's default colour in place.
            if (colorIndex > -1)
            {
                dBText.ColorIndex = colorIndex;
            }
            // The text style named CXZY2 uses the font and big-font files from the current EMenu
            // settings.
            dBText.TextStyleId = Tools.AddTextStyle(Tools.WorkingDatabase, "CXZY2", EMenu.Current.ZG.FileName + ".shx", EMenu.Current.ZG.BigFontFileName + ".shx");
            Tools.AddEntity(tr, dBText, layer);
        }

        /// <summary>
        /// Queues the EJMBXGBH command above, with the prefix from MBMLS[4] in front of it.
        /// </summary>
        private void BoundaryNumberMenu_Click(object sender, System.EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[4] + "EJMBXGBH ", true, false, false);
        }
    }
}
