/*
 * Adds a command that rescales part of a drawing along one axis inside a picked polyline boundary,
 * plus a click handler that opens the print form and the control's dispose override. The command
 * reads the boundary's vertices and selects everything crossing that polygon. Two picked points
 * then mark a band, and the command moves the coordinates of texts, lines and lightweight
 * polylines that lie in the band or past its far end. It loops on the same boundary, reusing the
 * ratio kept in option_wucha, until a prompt is declined on a pass that would ask for a distance
 * or nothing crosses the boundary.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CADDraw.Forms;
using CADDraw.Tool;
using CADApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CADDraw.Control
{
    public partial class ToolCenter : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Registers EJLJBSF as an AutoCAD command. Each pass runs in its own transaction and
        /// either commits its moves or leaves the command with that transaction discarded.
        /// </summary>
        [CommandMethod("EJLJBSF")]
        public void EJLJBSF()
        {
            string str = "\u62fe\u53d6\u8981\u5c4f\u5c45\u4e2d\u7684\u6587\u5b57\uff1a";
            // When CADversion is below 25, the prompt text is also handed to Tools.BoBao_ before
            // the prompt appears; the same check comes before each later prompt.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(str);
            }
            PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
            promptSelectionOptions.MessageForAdding = str;
            promptSelectionOptions.SingleOnly = true;
            // The DXF type filter (code 0) limits the single pick to old-style and lightweight
            // polylines, the two kinds the vertex reader below expects.
            PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.GetSelection(promptSelectionOptions, new SelectionFilter(new TypedValue[] { new TypedValue(0, "POLYLINE,LWPOLYLINE") }));
            if (promptSelectionResult.Status == PromptStatus.OK)
            {
                SelectedObject selectedObject = promptSelectionResult.Value[0];
                // flag is true while a distance still has to be asked for. It turns false once
                // option_wucha is accepted, so later passes reuse that value.
                bool flag = true;
                while (true)
                {
                    using (Transaction transaction = Tools.WorkingTransaction())
                    {
                        Entity boundaryEntity = selectedObject.ObjectId.GetObject(OpenMode.ForRead) as Entity;
                        Polyline polyline = boundaryEntity as Polyline;
                        Point3dCollection point3dCollection = new Point3dCollection();
                        // Lightweight polylines give their points by index. Otherwise the entity
                        // is cast to Polyline2d, and each vertex object is opened in this
                        // transaction to read its position.
                        if (polyline != null)
                        {
                            for (int i = 0; i < polyline.NumberOfVertices; i++)
                            {
                                point3dCollection.Add(polyline.GetPoint3dAt(i));
                            }
                        }
                        else
                        {
                            Polyline2d polyline2d = (Polyline2d)boundaryEntity;
                            foreach (ObjectId vertexId in polyline2d)
                            {
                                point3dCollection.Add(polyline2d.VertexPosition((Vertex2d)transaction.GetObject(vertexId, OpenMode.ForRead)));
                            }
                        }
                        SelectionSet selectionSet;
                        // Entities crossing or inside the boundary polygon are selected again on
                        // every pass, so objects moved by an earlier pass are found at their new
                        // places. If this selection fails, the loop ends and control falls through
                        // to the CMDECHO reset.
                        PromptSelectionResult promptSelectionResult2 = Tools.WorkingEditor.SelectCrossingPolygon(point3dCollection);
                        if (promptSelectionResult2.Status != PromptStatus.OK)
                        {
                            break;
                        }
                        selectionSet = promptSelectionResult2.Value;
                        // num is the top of the boundary's extents. It is used only in horizontal
                        // mode, to tell texts near the top from texts lower down.
                        double num = boundaryEntity.Bounds.Value.MaxPoint.Y;
                        string str2 = "\u8bf7\u6307\u5C4F\u5E55\u65B9\u5411\u4ECE\u539F\u70B9\u9009\u62E9\u81F3\u53E6\u4E00\u70B9\uFF1A";
                        if (EMenu.Current.CADversion < 25)
                        {
                            Tools.BoBao_(str2);
                        }
                        Point2d point2d = default(Point2d);
                        Point2d point2d2 = default(Point2d);
                        // If the two-point pick fails after a distance was already set, the
                        // unchanged transaction is committed, flag is reset and the loop restarts,
                        // so the next pass asks for points and then a distance again. A failure on
                        // a pass that would ask for the distance leaves the command without the
                        // CMDECHO reset.
                        if (!Tools.GetMouse2Point(ref point2d, ref point2d2, ""))
                        {
                            if (!flag)
                            {
                                transaction.Commit();
                                flag = true;
                                continue;
                            }
                            return;
                        }
                        // A drag wider than it is tall selects horizontal mode. num3 is the fixed
                        // edge of the band and num4 the far edge: left to right when horizontal,
                        // top to bottom when vertical, so vertical mode pulls content up toward
                        // the upper pick.
                        bool flag2 = Math.Abs(point2d.X - point2d2.X) > Math.Abs(point2d.Y - point2d2.Y);
                        double num3;
                        double num4;
                        if (flag2)
                        {
                            num3 = Math.Min(point2d.X, point2d2.X);
                            num4 = Math.Max(point2d.X, point2d2.X);
                        }
                        else
                        {
                            num3 = Math.Max(point2d.Y, point2d2.Y);
                            num4 = Math.Min(point2d.Y, point2d2.Y);
                        }
                        if (flag)
                        {
                            if (EMenu.Current.CADversion < 25)
                            {
                                Tools.BoBao_("\u8bf7\u6307\u5b9a\u79fb\u52a8\u8ddd\u79bb(\u53c2\u8003\u6b63\u8bcd:0.6MM;\u53cd\u8bcd:1.5mm;\u8bc4\u8bed.5mm):");
                            }
                            PromptDoubleOptions promptDoubleOptions = new PromptDoubleOptions("\u8bf7\u6307\u5b9a\u79fb\u52a8\u8ddd\u79bb(\u53c2\u8003\u6b63\u8bcd:0.6MM;\u53cd\u8bcd:1.5mm;\u8bc4\u8bed.5mm):");
                            promptDoubleOptions.DefaultValue = option_wucha;
                            PromptDoubleResult promptDoubleResult = Tools.WorkingEditor.GetDouble(promptDoubleOptions);
                            // Accepted values are either a ratio from 0.2 to 2.0 or an absolute
                            // length from 10 to 12000. Anything else, or a cancelled prompt, ends
                            // the command.
                            if (promptDoubleResult.Status == PromptStatus.OK && ((promptDoubleResult.Value >= 0.2 && promptDoubleResult.Value <= 2.0) || (promptDoubleResult.Value >= 10.0 && promptDoubleResult.Value <= 12000.0)))
                            {
                                option_wucha = promptDoubleResult.Value;
                            }
                            else
                            {
                                return;
                            }
                            flag = false;
                        }
                        // In vertical mode a stored length above 2000 is replaced by 0.6, and the
                        // replacement stays in option_wucha for later passes.
                        if (!flag2 && option_wucha > 2000.0)
                        {
                            option_wucha = 0.6;
                        }
                        double num5;
                        // num5 is the share of each in-band offset that gets removed. A ratio r
                        // gives 1 - r, so 0.6 keeps 60 percent of the band, and a ratio above 1
                        // makes num5 negative so the band stretches instead. A length L gives 1 -
                        // L/span, so L=500 over a 2000 span gives 0.75 and the band ends up 500
                        // long.
                        if (option_wucha <= 2.0)
                        {
                            num5 = 1.0 - option_wucha;
                        }
                        else
                        {
                            num5 = 1.0 - option_wucha / Math.Abs(num4 - num3);
                        }
                        // num6 is the full shift for anything past the far edge, which keeps it
                        // attached to the band's new end. With a span of 1000 and num5 of 0.4 it
                        // is 400.
                        double num6 = Math.Abs(num4 - num3) * num5;
                        foreach (SelectedObject selectedObject2 in selectionSet)
                        {
                            DBObject @object = transaction.GetObject(selectedObject2.ObjectId, OpenMode.ForWrite);
                            DBText dbtext = @object as DBText;
                            if (dbtext != null)
                            {
                                // Texts matching this pattern are erased rather than moved, in
                                // both modes.
                                if (Regex.IsMatch(dbtext.TextString, "\u4ec5\u4f9b|\u53c2\u8003"))
                                {
                                    dbtext.Erase();
                                }
                                else if (flag2)
                                {
                                    // Left alignment makes Position the text's left insertion
                                    // point, so the X math below acts on that end. Width factors
                                    // above 0.7 are also narrowed to 0.7.
                                    if (dbtext.HorizontalMode != TextHorizontalMode.TextLeft)
                                    {
                                        dbtext.HorizontalMode = TextHorizontalMode.TextLeft;
                                    }
                                    if (dbtext.WidthFactor > 0.7)
                                    {
                                        dbtext.WidthFactor = 0.7;
                                    }
                                    double x = dbtext.Position.X;
                                    // Texts at or left of the band's start stay put; those past
                                    // its far end shift left by num6.
                                    if (x <= num3)
                                    {
                                        continue;
                                    }
                                    if (x > num4)
                                    {
                                        dbtext.Position = new Point3d(x - num6, dbtext.Position.Y, 0.0);
                                        continue;
                                    }
                                    // Texts less than 2000 units below the boundary's top move
                                    // proportionally: with num3=0, x=500 and num5=0.4, the text
                                    // moves to 300. Lower texts get an extra leftward shift equal
                                    // to their own width times (x - num3)/span times num5.
                                    if (num - dbtext.Position.Y < 2000.0)
                                    {
                                        dbtext.Position = new Point3d(x - (x - num3) * num5, dbtext.Position.Y, 0.0);
                                        continue;
                                    }
                                    dbtext.Position = new Point3d(x - ((x - num3) + (dbtext.Bounds.Value.MaxPoint.X - dbtext.Bounds.Value.MinPoint.X) * (x - num3) / Math.Abs(num4 - num3)) * num5, dbtext.Position.Y, 0.0);
                                }
                                else
                                {
                                    double y = dbtext.Position.Y;
                                    // Texts at or above the upper pick stay; texts below the lower
                                    // pick rise by num6.
                                    if (y >= num3)
                                    {
                                        continue;
                                    }
                                    if (y < num4)
                                    {
                                        dbtext.Position = new Point3d(dbtext.Position.X, y + num6, 0.0);
                                        continue;
                                    }
                                    // num7 changes the distance used for in-band texts only: 40
                                    // more for rotation-0 texts starting with D, whitespace and a
                                    // digit, and 330 less for texts starting with SP. With
                                    // num3=1000, y=600, num5=0.4 and num7=0, the text goes to 760,
                                    // so its gap to num3 shrinks from 400 to 240.
                                    double num7 = 0.0;
                                    if (Regex.IsMatch(dbtext.TextString, "^D\\s\\d+") && dbtext.Rotation == 0.0)
                                    {
                                        num7 = 40.0;
                                    }
                                    else if (Regex.IsMatch(dbtext.TextString, "^SP"))
                                    {
                                        num7 = -330.0;
                                    }
                                    dbtext.Position = new Point3d(dbtext.Position.X, y + (num3 - y + num7) * num5, 0.0);
                                }
                            }
                            else
                            {
                                Line line = @object as Line;
                                if (line != null)
                                {
                                    // Each endpoint of a line is tested and moved separately by
                                    // the same rules as text, so a line crossing a band edge
                                    // changes length. Z is written as 0.
                                    if (flag2)
                                    {
                                        double x2 = line.StartPoint.X;
                                        if (x2 > num3)
                                        {
                                            line.StartPoint = new Point3d((x2 > num4) ? (x2 - num6) : (x2 - (x2 - num3) * num5), line.StartPoint.Y, 0.0);
                                        }
                                        x2 = line.EndPoint.X;
                                        if (x2 > num3)
                                        {
                                            line.EndPoint = new Point3d((x2 > num4) ? (x2 - num6) : (x2 - (x2 - num3) * num5), line.EndPoint.Y, 0.0);
                                        }
                                    }
                                    else
                                    {
                                        double y2 = line.StartPoint.Y;
                                        if (y2 < num3)
                                        {
                                            line.StartPoint = new Point3d(line.StartPoint.X, (y2 < num4) ? (y2 + num6) : (y2 + (num3 - y2) * num5), 0.0);
                                        }
                                        y2 = line.EndPoint.Y;
                                        if (y2 < num3)
                                        {
                                            line.EndPoint = new Point3d(line.EndPoint.X, (y2 < num4) ? (y2 + num6) : (y2 + (num3 - y2) * num5), 0.0);
                                        }
                                    }
                                }
                                else
                                {
                                    Polyline polyline2 = @object as Polyline;
                                    if (polyline2 != null)
                                    {
                                        // Only lightweight polylines have their vertices moved,
                                        // one at a time by the same rules. Polyline2d entities and
                                        // every other selected type stay unchanged.
                                        if (flag2)
                                        {
                                            for (int j = 0; j < polyline2.NumberOfVertices; j++)
                                            {
                                                double x3 = polyline2.GetPoint2dAt(j).X;
                                                if (x3 > num3)
                                                {
                                                    polyline2.SetPointAt(j, new Point2d((x3 > num4) ? (x3 - num6) : (x3 - (x3 - num3) * num5), polyline2.GetPoint2dAt(j).Y));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            for (int k = 0; k < polyline2.NumberOfVertices; k++)
                                            {
                                                double y3 = polyline2.GetPoint2dAt(k).Y;
                                                if (y3 < num3)
                                                {
                                                    polyline2.SetPointAt(k, new Point2d(polyline2.GetPoint2dAt(k).X, (y3 < num4) ? (y3 + num6) : (y3 + (num3 - y3) * num5)));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // After the commit, the loop repeats with the same boundary and stored
                        // value, without asking for a distance again.
                        transaction.Commit();
                        continue;
                    }
                }
                // Reached only when the crossing selection fails; this queues a command that sets
                // CMDECHO to 1.
                Tools.WorkingDocument.SendStringToExecute("._CMDECHO 1 ", false, false, false);
            }
        }

        /// <summary>
        /// Shows PrintForm modally through AutoCAD's dialog call, which blocks until the form
        /// closes.
        /// </summary>
        private void ShowPrintForm_Click(object a, EventArgs b)
        {
            CADApp.ShowModalDialog(new PrintForm());
        }

        /// <summary>
        /// Disposes the components container only on explicit disposal, then hands over to the base
        /// control's Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
