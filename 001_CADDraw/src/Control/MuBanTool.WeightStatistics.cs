/*
 * Adds AutoCAD commands to a partial user control that tally tagged drawing entities and write the
 * results into the drawing as text. Each command asks for a selection filtered by entity type. It
 * keeps only objects whose extended data under AutoDraw.AppName carries a given code in element 1.
 * It then asks for an insertion point and lays out lines downward from it, adding entities through
 * a transaction that is committed at the end. One command lists strings from tagged 3D solids, one
 * sums area times a height value per category into tonnage lines, and one merges matching
 * polylines, draws copies and prints a weight per category. The two mouse-click handlers start
 * commands by sending command text to the document.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.MoBan;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CADDraw.Control
{
    public partial class MuBanTool : UserControl
    {
        /// <summary>
        /// Collects the strings in element 8 of the extended data of selected 3D solids tagged with
        /// code 41 and kind 7, then writes each as a text line below a picked point; any early
        /// return leaves the transaction uncommitted, so disposing it adds nothing.
        /// </summary>
        [CommandMethod("EJMBTJPDMJ_TFL")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EJMBTJPDMJ_TFL()
        {
            List<MuBanPolyline>[] list = new List<MuBanPolyline>[5];
            for (int index = 0; index < 5; ++index)
                list[index] = new List<MuBanPolyline>();

            using (Transaction transaction = Tools.WorkingTransaction())
            {
                // On CAD versions below 25 the message is also handed to Tools.BoBao_; the same
                // check precedes every prompt in this file.
                if (EMenu.Current.CADversion < 25)
                    Tools.BoBao_("如果未执行该命令，请关闭或卸载CAD早期版本再重试！");
                PromptSelectionOptions selOpt = new PromptSelectionOptions()
                {
                    MessageForAdding = "请选择需要演算的坐标框线！"
                };
                // The selection is filtered with Tools.SelFilter("3DSOLID"), and the loop still
                // tests each object for Entity and Solid3d.
                PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(selOpt, Tools.SelFilter("3DSOLID"));
                if (selection.Status != PromptStatus.OK)
                    return;
                List<string> s = new List<string>();
                ObjectId[] objectIds = selection.Value.GetObjectIds();
                for (int index = 0; index < objectIds.Length; ++index)
                {
                    DBObject dbObject = transaction.GetObject(objectIds[index], OpenMode.ForRead);
                    if (dbObject is Entity entity)
                    {
                        ResultBuffer xdataForApplication = entity.GetXDataForApplication(AutoDraw.AppName);
                        // The extended data is read by position: element 1 as a short code,
                        // element 9 as an int kind and element 8 as a string, so a shorter buffer
                        // makes these lookups throw.
                        if (xdataForApplication != null && (short)xdataForApplication.AsArray()[1].Value == (short)41 && (int)xdataForApplication.AsArray()[9].Value == 7 && dbObject is Solid3d)
                        {
                            string str = (string)xdataForApplication.AsArray()[8].Value;
                            // Null strings and strings of six characters or fewer are skipped.
                            if (str != null && str.Length > 6)
                                s.Add(str);
                        }
                    }
                }
                
                // With no qualifying solid the command ends before asking for a point.
                if (s.Count == 0) return;

                var temppoint = "请输入标记文字插入点";
                if (EMenu.Current.CADversion < 25)
                    Tools.BoBao_(temppoint);
                PromptPointOptions promptPointOptions = new PromptPointOptions(temppoint);
                // With AllowNone, pressing Enter returns PromptStatus.None, which fails the OK
                // check and ends the command.
                promptPointOptions.AllowNone = true;
                PromptPointResult point = Tools.WorkingEditor.GetPoint(promptPointOptions);
                if (point.Status != PromptStatus.OK)
                    return;
                Point3d workingPoint = point.Value;
                int num = 0;
                // The target layer is created with color index 121 before any text is placed on
                // it.
                LayerTools.CreateLayer("轴网编号_图纸", 121);
                for (int index = 0; index < s.Count; ++index)
                {
                    // Each string goes 350 units below the previous one at height 300, starting at
                    // the picked point; for example, the third line sits at Y minus 700.
                    Point3d insertPoint = new Point3d(workingPoint.X, workingPoint.Y - (double)num, 0.0);
                    AddDBText(transaction, insertPoint, new Vector2d(1.0, 0.0), s[index], 300, "轴网编号_图纸", -1);
                    num += 350;
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Sums area times GJGao for polylines tagged with code 40 into five categories taken from
        /// element 2 of their extended data, then prints one line per nonzero category and a total.
        /// </summary>
        [CommandMethod("EJMBTJTFL")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EJMBTJTFL()
        {
            List<MuBanPolyline>[] list = new List<MuBanPolyline>[5];
            for (int index = 0; index < 5; ++index)
                list[index] = new List<MuBanPolyline>();


            using (Transaction transaction = Tools.WorkingTransaction())
            {
                if (EMenu.Current.CADversion < 25)
                    Tools.BoBao_("如果未执行该命令，请关闭或卸载CAD早期版本再重试！");
                PromptSelectionOptions selOpt = new PromptSelectionOptions()
                {
                    MessageForAdding = "请选择需要演算的楼板框线！"
                };
                PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(selOpt, Tools.SelFilter("LWPOLYLINE"));
                if (selection.Status != PromptStatus.OK)
                    return;

                ObjectId[] objectIds = selection.Value.GetObjectIds();
                for (int index1 = 0; index1 < objectIds.Length; ++index1)
                {
                    ObjectId objectId = objectIds[index1];
                    if (objectId.GetObject(OpenMode.ForWrite) is Polyline polyline1)
                    {
                        ResultBuffer xdataForApplication = polyline1.GetXDataForApplication(AutoDraw.AppName);
                        if (xdataForApplication != null && (short)xdataForApplication.AsArray()[1].Value == (short)40)
                        {
                            // Element 2 must be 1 to 5 and selects list slot num minus 1; other
                            // values are ignored.
                            int num = (short)xdataForApplication.AsArray()[2].Value;
                            if (num > 0 && num < 6)
                                list[num - 1].Add(new MuBanPolyline(polyline1, xdataForApplication.AsArray()));
                        }
                    }
                }
                double[] numArray = new double[5];
                // The labels match the five list slots in order.
                string[] strArray = new string[5]
                {
                  "普通钢筋:",
                  "加强钢筋:",
                  "箍筋:",
                  "梯子筋:",
                  "马凳筋:"
                };
                for (int index = 0; index < 5; ++index)
                {
                    // Example: a polyline of area 2,000,000 with GJGao 500 adds 1,000,000,000 to
                    // its slot.
                    for (int index2 = 0; index2 < list[index].Count; ++index2)
                        numArray[index] += list[index][index2].Pline.Area * list[index][index2].GJGao;
                }

                var temppoint = "请输入重量值插入点";
                if (EMenu.Current.CADversion < 25)
                    Tools.BoBao_(temppoint);
                PromptPointOptions promptPointOptions = new PromptPointOptions(temppoint);
                promptPointOptions.AllowNone = true;
                PromptPointResult point = Tools.WorkingEditor.GetPoint(promptPointOptions);
                if (point.Status != PromptStatus.OK)
                    return;
                Point3d workingPoint = point.Value;
                int num1 = 0;
                for (int index = 0; index < 5; ++index)
                {
                    if (numArray[index] > 0.0)
                    {
                        Point3d insertPoint = new Point3d(workingPoint.X, workingPoint.Y - (double)num1, 0.0);
                        // Sums are divided by 1,000,000,000 and rounded to three decimals, so the
                        // slot above prints 1; zero slots are skipped and do not advance the line
                        // offset.
                        AddDBText(transaction, insertPoint, new Vector2d(1.0, 0.0), strArray[index] + (Math.Round(numArray[index] / 1000000000.0, 3)).ToString(), 300, "轴网编号_图纸", -1);
                        num1 += 350;
                    }
                }
                // The total sits an extra 50 units below the last category line and sums all five
                // slots; it is written even when no polyline qualified, showing 0.
                AddDBText(transaction, new Point3d(workingPoint.X, workingPoint.Y - (double)num1 - 50.0, 0.0), new Vector2d(1.0, 0.0), "总计:" + (Math.Round(numArray.Sum() / 1000000000.0, 3)).ToString() + "吨", 300, "轴网编号_图纸", -1);
                transaction.Commit();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendTotalCommand_MouseClick(object sender, MouseEventArgs e)
        {
            // The trailing space ends the command name as Enter would; the flags activate the
            // document, do not wrap up an inactive one and do not echo the command.
            Tools.WorkingDocument.SendStringToExecute("EJMBTJTFL ", true, false, false);
        }

        /// <summary>
        /// Groups polylines tagged with code 42 and kind 1 into five categories, merges equal
        /// neighbours after sorting, draws a copy of each remaining one in a column under a picked
        /// point and prints a weight per category.
        /// </summary>
        [CommandMethod("EJMBTJMB")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EJMBTJMB()
        {
            if (EMenu.Current.CADversion < 25)
                Tools.BoBao_("如果未执行该命令，请关闭或卸载CAD早期版本再重试！");
            PromptSelectionOptions selOpt = new PromptSelectionOptions()
            {
                MessageForAdding = "请选择需要演算的楼板框线！"
            };
            PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(selOpt, Tools.SelFilter("LWPOLYLINE"));
            if (selection.Status != PromptStatus.OK)
                return;
            List<MuBanPolyline>[] muBanPolylineListArr = new List<MuBanPolyline>[5]
            {
        new List<MuBanPolyline>(),
        new List<MuBanPolyline>(),
        new List<MuBanPolyline>(),
        new List<MuBanPolyline>(),
        new List<MuBanPolyline>()
            };
            using (Transaction transaction = Tools.WorkingTransaction())
            {
                ObjectId[] objectIds = selection.Value.GetObjectIds();
                for (int index1 = 0; index1 < objectIds.Length; ++index1)
                {
                    ObjectId objectId = objectIds[index1];
                    if (objectId.GetObject(OpenMode.ForRead) is Polyline polyline1)
                    {
                        ResultBuffer xdataForApplication = polyline1.GetXDataForApplication(AutoDraw.AppName);
                        if (xdataForApplication != null && (short)xdataForApplication.AsArray()[1].Value == (short)42 && (int)xdataForApplication.AsArray()[9].Value == 1)
                        {
                            int index2 = (short)xdataForApplication.AsArray()[2].Value;
                            if (index2 > 0 && index2 < 6)
                            {
                                muBanPolylineListArr[index2 - 1].Add(new MuBanPolyline(polyline1, xdataForApplication.AsArray()));
                                List<LineSegment2d> segments = new List<LineSegment2d>();
                                // The check below reads the first four entries of segments after
                                // this call.
                                MuBanSolid3d.GetMaxLengthID(polyline1, segments);


                                // The entry just added is taken back from the end of its list so
                                // its isTK flag can be set.
                                MuBanPolyline muBanPolyline = muBanPolylineListArr[index2 - 1][muBanPolylineListArr[index2 - 1].Count - 1];

                                bool isCadrat = false;
                                // isCadrat is true only for four-vertex outlines whose first two
                                // segments meet within 0.01 rad of a right angle and whose
                                // segments 0 and 2, and 1 and 3, differ by under 10 units; for
                                // example, sides 3000, 1505, 3004 and 1500 pass.
                                if (polyline1.NumberOfVertices == 4)
                                {
                                    Vector2d direction = segments[0].Direction;
                                    if (Math.Abs(direction.GetAngleTo(segments[1].Direction) - 1.5707963267948966) < 0.01 && Math.Abs(segments[0].Length - segments[2].Length) < 10.0)
                                        isCadrat = Math.Abs(segments[1].Length - segments[3].Length) < 10.0;
                                }

                                muBanPolyline.isTK = isCadrat;
                            }
                        }
                    }
                }
                // Ends without prompting for a point when no polyline qualified.
                if (muBanPolylineListArr[0].Count + muBanPolylineListArr[1].Count + muBanPolylineListArr[2].Count + muBanPolylineListArr[3].Count + muBanPolylineListArr[4].Count == 0)
                    return;

                var temppoint = "请输入重量值插入点";
                if (EMenu.Current.CADversion < 25)
                    Tools.BoBao_(temppoint);
                PromptPointOptions promptPointOptions = new PromptPointOptions(temppoint);
                promptPointOptions.AllowNone = true;
                PromptPointResult point = Tools.WorkingEditor.GetPoint(promptPointOptions);
                if (point.Status != PromptStatus.OK)
                    return;
                string[] strArray = new string[5]
                {
          "普通钢筋:",
          "加强钢筋:",
          "箍筋:",
          "梯子筋:",
          "马凳筋:"
                };
                Point3d workingPoint = point.Value;
                double y = workingPoint.Y;
                for (int index3 = 0; index3 < 5; ++index3)
                {
                    if (muBanPolylineListArr[index3].Count != 0)
                    {
                        // LINQ OrderBy is stable and each call re-sorts the whole list, so the
                        // last key is primary: area descending, then isTK, ShapeType1, SL, BH1 and
                        // ShapeType as tie-breakers in that order.
                        muBanPolylineListArr[index3] = muBanPolylineListArr[index3].OrderBy<MuBanPolyline, int>(item => item.ShapeType).OrderBy<MuBanPolyline, string>(item => item.BH1).OrderBy<MuBanPolyline, double>(item => item.SL).OrderBy<MuBanPolyline, int>(item => item.ShapeType1).OrderBy<MuBanPolyline, bool>(item => item.isTK).OrderByDescending<MuBanPolyline, double>(item => item.Pline.Area).ToList<MuBanPolyline>();

                        int store_limit = 20000;  // 面积低于该值时重量清零
                        // Walks from the end down to index 1 so counts of equal items flow forward
                        // into the earliest, largest-area entry; index 0 only ever receives and is
                        // never cleared by the area limit. Example: three equal items with cloneSL
                        // 2 each end as 6, 0, 0.
                        for (int index4 = muBanPolylineListArr[index3].Count - 1; index4 > 0; --index4)
                        {
                            if (muBanPolylineListArr[index3][index4].Pline.Area < (double)store_limit)
                            {
                                // Small pieces stay in the list but are skipped when drawing,
                                // since only positive cloneSL entries are drawn.
                                muBanPolylineListArr[index3][index4].cloneSL = 0;
                            }
                            else
                            {
                                // An entry that has not yet been given a label receives its own
                                // BH1 plus BH2 label before any merge.
                                if (muBanPolylineListArr[index3][index4].cloneBH1.Length == 0)
                                {
                                    muBanPolylineListArr[index3][index4].cloneBH1 = muBanPolylineListArr[index3][index4].BH1 + " + " + muBanPolylineListArr[index3][index4].BH2.ToString();
                                }

                                // The neighbour's label is rebuilt with " B " on each step;
                                // because it has not been visited yet, its label is already set
                                // when its own turn comes, so the empty check above leaves it
                                // alone.
                                muBanPolylineListArr[index3][index4 - 1].cloneBH1 = muBanPolylineListArr[index3][index4 - 1].BH1 + " B " + muBanPolylineListArr[index3][index4 - 1].BH2.ToString();

                                // When isEqual holds, the neighbour absorbs this entry's count and
                                // label and this entry is dropped from drawing.
                                if (muBanPolylineListArr[index3][index4].isEqual(muBanPolylineListArr[index3][index4 - 1]))
                                {
                                    muBanPolylineListArr[index3][index4 - 1].cloneSL += muBanPolylineListArr[index3][index4].cloneSL;
                                    muBanPolylineListArr[index3][index4 - 1].cloneBH1 += " + " + muBanPolylineListArr[index3][index4].cloneBH1;

                                    muBanPolylineListArr[index3][index4].cloneSL = 0;
                                }
                            }
                        }
                        double num = 0.0;
                        for (int index5 = 0; index5 < muBanPolylineListArr[index3].Count; ++index5)
                        {
                            if (muBanPolylineListArr[index3][index5].cloneSL > 0)
                            {
                                // Only the clone's polyline is moved, tagged with SaveXData and
                                // added to the drawing.
                                MuBanPolyline copyPl = muBanPolylineListArr[index3][index5].Clone();
                                Extents3d extents3d = copyPl.Pline.Bounds.Value;
                                Point3d minPoint = extents3d.MinPoint;
                                extents3d = copyPl.Pline.Bounds.Value;
                                Point3d maxPoint = extents3d.MaxPoint;
                                // Each copy takes a row of its height plus 200 units, at least
                                // 700: a piece 300 high moves y down 700, one 1000 high moves it
                                // 1200.
                                y -= Math.Max(maxPoint.Y - minPoint.Y + 200.0, 700.0);
                                // The displacement puts the copy's lower-left bounding corner at
                                // (workingPoint.X, y).
                                copyPl.Pline.TransformBy(Matrix3d.Displacement(new Point3d(workingPoint.X, y, 0.0) - minPoint));
                                copyPl.SaveXData();
                                Tools.AddEntity(transaction, copyPl.Pline, "轴网编号_图纸");
                                // Weight adds area times SL; for example, area 5,000,000 with SL 2
                                // adds 10,000,000, printed below as 10 after dividing by
                                // 1,000,000.
                                num += copyPl.Pline.Area * copyPl.SL;
                            }
                        }
                        // After each category y drops another 1000 and its label is placed 400
                        // above the new y, that is 600 below the last copy's row base.
                        y -= 1000.0;
                        AddDBText(transaction, new Point3d(workingPoint.X, y + 400.0, 0.0), new Vector2d(1.0, 0.0), strArray[index3] + "\\P重量（千克）" + (Math.Round(num / 1000000.0, 2)).ToString(), 300, "轴网编号_图纸", -1);
                    }
                }
                transaction.Commit();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendTemplateCommand_MouseClick(object sender, MouseEventArgs e)
        {
            // Starts the first command name listed in MuBan.MBMLS, with the same trailing space
            // and flags as the other handler.
            Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[0] + " ", true, false, false);
        }
    }
}
