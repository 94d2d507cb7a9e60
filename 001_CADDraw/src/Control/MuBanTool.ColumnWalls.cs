/*
 * Adds column and wall panel handling to the MuBanTool control for AutoCAD: it picks polyline
 * outlines, numbers them as tagged panel polylines, and turns a panel outline into one 3D solid
 * per edge. EJMBSBZBK clones the selected outlines, tags them and numbers them from
 * MuBan.Current.BH, then writes the advanced counter back. CreateWallSolids orders the vertices
 * through GetSortedPoints and then calls CreateSegmentSolid for each edge, threading a ref isPass
 * flag so each edge's offsets depend on earlier edges. The mouse handlers set GJType or
 * collectOption and then queue a command string on the working document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using CADDraw.Tool;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.MoBan;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using System.Text.RegularExpressions;

namespace CADDraw.Control
{
    public partial class MuBanTool : UserControl
    {
        /// <summary>
        /// Returns null unless there are four edges, edges 0 and 1 are perpendicular within 0.05,
        /// and opposite edges differ by less than 10. Otherwise it returns two edges: the longer of
        /// the chosen X-aligned edge and the chosen other edge, rectified by Tools.LineS2dRectify,
        /// followed by the shorter.
        /// </summary>
        private List<LineSegment2d> GetRectangleEdges(Polyline polyline)
        {
            List<LineSegment2d> list = new List<LineSegment2d>();

            for (int num = 0; num < polyline.NumberOfVertices; num++)
            {
                list.Add(polyline.GetLineSegment2dAt(num));
            }

            if (list.Count == 4 && list[0].IsPerpendicularTo(list[1], new Tolerance(0.05, 0.0)) && Math.Abs(list[0].Length - list[2].Length) < 10.0 && Math.Abs(list[1].Length - list[3].Length) < 10.0)
            {
                int num = 0;
                int num2 = 0;
                double num3 = 0.0;
                double num4 = 0.0;
                for (int i = 0; i < list.Count; i++)
                {
                    // Among the edges Tools.IsX accepts, this keeps the one with the smallest
                    // midpoint Y, and among the rest the smallest midpoint X. A stored value of
                    // exactly 0 counts as unset, so the next edge replaces it.
                    if (Tools.IsX(list[i], 0))
                    {
                        if (num3 != 0.0 && !(num3 > list[i].MidPoint.Y))
                        {
                            continue;
                        }

                        num3 = list[i].MidPoint.Y;
                        num = i;
                    }
                    else
                    {
                        if (num4 != 0.0 && !(num4 > list[i].MidPoint.X))
                        {
                            continue;
                        }

                        num4 = list[i].MidPoint.X;
                        num2 = i;
                    }
                }

                List<LineSegment2d> list2 = new List<LineSegment2d>();
                // Example: a chosen X edge of 100 and a chosen other edge of 50 give flag false,
                // so the 100 edge comes first.
                bool flag = list[num].Length < list[num2].Length;
                LineSegment2d lineSegment2d = list[flag ? num2 : num];
                Tools.LineS2dRectify(ref lineSegment2d);
                list2.Add(lineSegment2d);
                list2.Add(list[flag ? num : num2]);
                return list2;
            }

            return null;
        }

        /// <summary>
        /// A right click sets GJType to 2 and any other button sets it to 1. The queued command
        /// then runs with that type.
        /// </summary>
        private void OnGJTypeMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                GJType = 2;
            }
            else
            {
                GJType = 1;
            }

            Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[8] + "".ibnnlmtQUS(81286), false, false, false);
        }

        /// <summary>
        /// The command's selection is filtered on DXF group 0, which is the entity type.
        /// </summary>
        [CommandMethod("EJMBSBZBK")]
        public void EJMBSBZBK()
        {
            PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
            string text = "\ued25\udcc5\ud985\udc88\ue540".ibnnlmtQUS(81292);
            // Below CADversion 25 the prompt text is also passed to Tools.BoBao_.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(text);
            }

            promptSelectionOptions.MessageForAdding = text + "\ued7e\uddee\ufe00".ibnnlmtQUS(81318);
            SelectionFilter filter = new SelectionFilter(new TypedValue[1] { new TypedValue(0, "\ue7bf\ud44e\ue5b1".ibnnlmtQUS(81324)) });
            PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, filter);
            if (selection.Status == PromptStatus.OK)
            {
                // Element 1 of the split number is the starting counter, and an empty element
                // starts it at 1. Convert.ToInt32 throws if that element is not numeric.
                string[] array = Tools.SplitBianHao(MuBan.Current.BH);
                int num = ((array[1].Length <= 0) ? 1 : Convert.ToInt32(array[1]));
                Transaction transaction = Tools.WorkingTransaction();
                try
                {
                    List<MuBanDwgTool.BHPolyline> list = new List<MuBanDwgTool.BHPolyline>();
                    for (int num2 = 0; num2 < selection.Value.Count; num2++)
                    {
                        Polyline polyline = transaction.GetObject(selection.Value[num2].ObjectId, OpenMode.ForWrite) as Polyline;
                        ResultBuffer xDataForApplication = polyline.GetXDataForApplication(AutoDraw.AppName);
                        // XData value 40 at index 1 together with the current GJType at index 2
                        // marks a polyline already produced by this command, so it is erased
                        // rather than renumbered.
                        if (xDataForApplication != null && (short)xDataForApplication.AsArray()[1].Value == 40 && (short)xDataForApplication.AsArray()[2].Value == GJType)
                        {
                            polyline.Erase();
                            continue;
                        }

                        polyline.Closed = true;
                        bool flag = false;
                        for (int i = 0; i < list.Count; i++)
                        {
                            // A polyline counts as a duplicate when its area is within 1000 and
                            // its bounding-box centre is within 30 of one already kept. A
                            // duplicate is skipped but left in the drawing.
                            if (Math.Abs(list[i].PL.Area - polyline.Area) < 1000.0 && (Tools.Centre(polyline.Bounds.Value) - Tools.Centre(list[i].PL.Bounds.Value)).Length < 30.0)
                            {
                                flag = true;
                                break;
                            }
                        }

                        if (!flag)
                        {
                            list.Add(new MuBanDwgTool.BHPolyline(polyline));
                        }
                    }

                    LayerTools.CreateLayer("\ued25\udcab\ud9a6\udf8f".ibnnlmtQUS(81348), 181);
                    LayerTools.CreateLayer("\ue831\ucc29\ud843\ude7a\ue1e8\ud53b\uda2a\ude01\uf073\udaff\udc48\ue053\ue0e2".ibnnlmtQUS(81370), 171);
                    string str = ((GJType != 1) ? "\ue390\uad99\ue1b6\uf0d1\ue1e8\ud53b\uda22\uddec\ueb33\udec4\ue241\ue141".ibnnlmtQUS(81392) : "\ue3ae\uac77\ue1cc\uf08f\ue1e8\ud53b\uda32\ude79\ueb13\udea6\ue225\ue15b".ibnnlmtQUS(81414));
                    LayerTools.ShowLayer(str);
                    // The second orderby re-sorts the whole list by start X. Because LINQ ordering
                    // is stable, area only breaks ties between equal X values.
                    list = (from p in list
                            orderby p.PL.Area
                            orderby p.PL.StartPoint.X
                            select p).ToList();
                    for (int j = 0; j < list.Count; j++)
                    {
                        // The panel is built on a clone, so the picked polyline stays in the
                        // drawing and the clone carries type 40 and GJType.
                        MuBanPolyline muBanPolyline = new MuBanPolyline((Polyline)list[j].PL.Clone(), 40, GJType);
                        // Example: with array[0] "Q", a start of 3 and an empty array[3], three
                        // polylines become Q3, Q4 and Q5.
                        muBanPolyline.BH1 = array[0] + num + array[3];
                        MuBanPolyline muBanPolyline2 = muBanPolyline;
                        muBanPolyline2.SaveXData();
                        muBanPolyline2.Pline.ConstantWidth = 10.0;
                        Tools.AddEntity(transaction, muBanPolyline2.Pline, str);
                        num++;
                    }

                    // The commit comes before BH is advanced, so a failure earlier in the block
                    // leaves the stored counter unchanged.
                    transaction.Commit();
                    // The stored number resumes at the next counter value and also includes
                    // array[2], which the per-polyline numbers leave out.
                    MuBan.Current.BH = array[0] + num + array[2] + array[3];
                    Grid.SelectedObject = MuBan.Current;
                    Tools.WorkingDocument.SendStringToExecute("\r".ibnnlmtQUS(81436), false, false, false);
                }
                finally
                {
                    // Disposing a transaction that was never committed discards its changes.
                    if (transaction != null)
                    {
                        transaction.Dispose();
                    }
                }
            }
        }

        private void CreateWallSolids(Transaction transaction, MuBanPolyline muBanPolyline)
        {
            // The ID is derived from BH1 and BH2 and is shared by every edge solid of this
            // polyline.
            int iD = CreateId(muBanPolyline.BH1, muBanPolyline.BH2);
            bool flag = false;
            // For ShapeType1 1 the outline is treated as a rectangle when it has four vertices,
            // its first two edges are within 0.01 rad of a right angle, and its opposite edge
            // lengths differ by less than 10.
            if (muBanPolyline.ShapeType1 == 1)
            {
                List<LineSegment2d> list = new List<LineSegment2d>();
                MuBanSolid3d.GetMaxLengthID(muBanPolyline.Pline, list);
                flag = muBanPolyline.Pline.NumberOfVertices == 4 && Math.Abs(list[0].Direction.GetAngleTo(list[1].Direction) - Math.PI / 2.0) < 0.01 && Math.Abs(list[0].Length - list[2].Length) < 10.0 && Math.Abs(list[1].Length - list[3].Length) < 10.0;
            }

            List<Point2d> list2 = GetSortedPoints(muBanPolyline.Pline);
            if (list2.Count < 3)
            {
                return;
            }

            int num = 0;
            // For a rectangle whose first edge is more than 50 shorter than its second, the loop
            // starts on the second edge. Example: a 200 by 1000 outline gives num 1.
            if (flag && (list2[1] - list2[0]).Length + 50.0 < (list2[2] - list2[1]).Length)
            {
                num++;
            }

            bool isPass = false;
            // In both branches j runs from 1 to the point count. With num 1, i and j go 1..count,
            // and with num 0, i goes 0..count-1 while j is i+1.
            for (int i = num; i < list2.Count + num; i++)
            {
                CreateSegmentSolid(transaction, muBanPolyline, list2, i, (num != 1) ? (i + 1) : i, iD, flag, ref isPass);
            }
        }

        /// <summary>
        /// The result adds the fractional time of day from DateTime.Now, which lies in [0,1), to a
        /// value reduced modulo 200, then scales by 1e7. It stays below 2.01e9, under int.MaxValue,
        /// and differs between calls at different times.
        /// </summary>
        private int CreateId(string text, int number)
        {
            float num = float.Parse("\u2800".ibnnlmtQUS(81460) + number);
            DateTime now = DateTime.Now;
            double num2 = now.ToOADate();
            if (Regex.IsMatch(text, "\ud7a7\udec9\ue4dd\ud0aa\ue6c9\uf2d5\ud5f9\udcc9\ue141".ibnnlmtQUS(81468)))
            {
                num += int.Parse(Regex.Match(text, "\u6a04".ibnnlmtQUS(81478)).Value);
            }

            if (!text.Contains("\ud822\ude4b".ibnnlmtQUS(81488)))
            {
                // Unless the text contains the tested substring, every byte of its UTF-16 encoding
                // is added to num.
                Array.ForEach(Encoding.Unicode.GetBytes(text), delegate (byte value)
                {
                    num += value;
                });
            }

            num %= 200f;
            return (int)((num2 - (int)num2 + (double)num) * 1E+07);
        }

        private void CreateSegmentSolid(Transaction transaction, MuBanPolyline muBanPolyline, List<Point2d> points, int i, int j, int iD, bool isUL, ref bool isPass)
        {
            int count = points.Count;
            Point2d point2d = points[WrapIndex(count, i)];
            Point2d point2d2 = points[WrapIndex(count, i + 1)];
            MuBanSolid3d muBanSolid3d;
            int num;
            Polyline outline;
            // Rectangles use fixed offsets. With Z_ZJZF 0, odd j gets MBHD for both offsets and
            // even j gets 0. Otherwise every edge gets 0 and MBHD.
            if (isUL)
            {
                if ((int)MuBan.Current.Z_ZJZF == 0)
                {
                    num = ((j % 2 > 0) ? MuBan.Current.MBHD : 0);
                    outline = CreateRectOutline(point2d, point2d2, MuBan.Current.MBHD, num, num);
                }
                else
                {
                    outline = CreateRectOutline(point2d, point2d2, MuBan.Current.MBHD, 0, MuBan.Current.MBHD);
                }
            }
            else
            {
                Point2d point2d3 = points[WrapIndex(count, i - 1)];
                Point2d point2d4 = points[WrapIndex(count, i + 2)];
                Vector2d normal = (point2d2 - point2d).GetNormal();
                Vector2d normal2 = (point2d3 - point2d).GetNormal();
                Vector2d normal3 = (point2d2 - point2d4).GetNormal();
                // num2 is the cross product of the edge direction and the direction back to the
                // previous vertex. num3 is the same test at the far end, against the next edge.
                // Their signs show which way the outline turns at each corner.
                double num2 = (normal2.Y * normal.X) - (normal2.X * normal.Y);
                double num3 = (normal.Y * normal3.X) - (normal.X * normal3.Y);
                int num4 = 0;
                int centerOffset = 0;
                // The first offset is -MBHD at a negative start corner when the previous edge set
                // isPass. On the first edge it is MBHD unless the edge length is within 50 of
                // Q_Hou. On later edges it is MBHD when isPass is false.
                if (num2 < 0.0)
                {
                    if (isPass)
                    {
                        num4 = -MuBan.Current.MBHD;
                    }
                }
                else if (j == 1)
                {
                    if (Math.Abs(MuBan.Current.Q_Hou - (points[WrapIndex(count, i + 1)] - points[WrapIndex(count, i)]).Length) > 50.0)
                    {
                        num4 = MuBan.Current.MBHD;
                    }
                }
                else if (!isPass)
                {
                    num4 = MuBan.Current.MBHD;
                }

                // The last edge leaves isPass unchanged and gets MBHD only when the first edge
                // length is within 51 of Q_Hou and its end corner is non-negative.
                if (j == count)
                {
                    if (Math.Abs(MuBan.Current.Q_Hou - (points[1] - points[0]).Length) < 51.0 && num3 >= 0.0)
                    {
                        centerOffset = MuBan.Current.MBHD;
                    }
                }
                else if (num3 < 0.0)
                {
                    // For a negative end corner, example: with count 6, edges 4 and 5 pass j >
                    // count/2 and take -MBHD.
                    if (num2 < 0.0 || j > count / 2)
                    {
                        centerOffset = -MuBan.Current.MBHD;
                        isPass = false;
                    }
                    else
                    {
                        isPass = true;
                    }
                }
                else
                {
                    // An edge whose start corner is non-negative and whose length is within 50 of
                    // Q_Hou clears isPass with no offset. Any other edge here takes MBHD and sets
                    // isPass for the next edge.
                    if (!(num2 < 0.0) && Math.Abs(MuBan.Current.Q_Hou - (points[WrapIndex(count, i + 1)] - points[WrapIndex(count, i)]).Length) <= 50.0)
                    {
                        isPass = false;
                    }
                    else
                    {
                        centerOffset = MuBan.Current.MBHD;
                        isPass = true;
                    }
                }

                outline = CreateRectOutline(point2d, point2d2, MuBan.Current.MBHD, num4, centerOffset);
            }

            muBanSolid3d = new MuBanSolid3d();
            Solid3d solid3d = muBanSolid3d.GetSolid3d(outline, muBanPolyline.XDBG, muBanPolyline.GJGao, 1, false);
            // When no solid is built the edge is skipped, but isPass has already been updated for
            // the next edge.
            if (solid3d == null)
            {
                return;
            }

            Vector2d normal4 = (point2d2 - point2d).GetNormal();
            // The direction stored on the solid is the negated result of Tools.RotateLeft90
            // applied to the edge direction.
            Vector2d vector2d = -Tools.RotateLeft90(normal4);
            // The text value is the truncated edge length times GJGao. Example: a length of 1200.7
            // with GJGao 3000 gives 3600000.
            muBanSolid3d.Update3dSolid(solid3d, muBanPolyline.ShapeType1, muBanPolyline.BH1, muBanPolyline.BH2, j, iD, Tools.ToVector3d(vector2d), ((int)(point2d2 - point2d).Length * muBanPolyline.GJGao).ToString(), 1);
            // Even-numbered edges get colour 151 so that neighbouring solids can be told apart.
            if (j % 2 == 0)
            {
                muBanSolid3d.Solid.ColorIndex = 151;
            }

            Tools.AddEntity(transaction, muBanSolid3d.Solid, "\ued30\udcf3\uf48e\ue718".ibnnlmtQUS(81494));
        }

        private List<Point2d> GetSortedPoints(Polyline p)
        {
            List<Point2d> points = new List<Point2d>();

            for (int i = 0; i < p.NumberOfVertices; i++)
            {
                points.Add(p.GetPoint2dAt(i));
            }

            // When Tools.PolygonDirection returns true the vertex order is reversed, so every
            // outline is walked in one winding.
            if (Tools.PolygonDirection(points))
            {
                points.Reverse();
            }

            Point2d point2d = Tools.ToPoint2d(p.Bounds.Value.MinPoint);
            // On a tie for the nearest vertex to the bounding-box minimum, the earliest one is
            // kept.
            int index = 0;
            double value = (point2d - points[0]).Length;
            int count = points.Count;
            for (int i = 1; i < count; i++)
            {
                if ((point2d - points[i]).Length < value)
                {
                    value = (point2d - points[i]).Length;
                    index = i;
                }
            }

            if (index != 0)
            {
                Point2d[] array = new Point2d[count];
                for (int i = 0; i < count; i++)
                {
                    // This rotates the list so the nearest vertex comes first. Example: with four
                    // points and index 2, the result is p2, p3, p0, p1.
                    array[i] = points[(i + index <= count - 1) ? (i + index) : (i + index - count)];
                }

                for (int i = 0; i < count; i++)
                {
                    points[i] = array[i];
                }
            }

            return points;
        }

        /// <summary>
        /// A right click and any other button store different collectOption values before the
        /// command string built from MBMLS[7] is queued.
        /// </summary>
        private void OnCollectMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                collectOption = "\ue63f\ud5ad\udc41".ibnnlmtQUS(81516);
            }
            else
            {
                collectOption = "\ue423\ud6de\udce9".ibnnlmtQUS(81524);
            }

            Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[7] + "EJMBDC_".ibnnlmtQUS(81532), false, false, false);
        }
    }
}
