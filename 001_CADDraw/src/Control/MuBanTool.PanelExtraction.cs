/*
 * Builds flat, labelled panel outlines from selected 3D solids that carry the program's XData and
 * draws them next to a picked point. The EJMBTQDY command sorts the solids into four shape-type
 * groups. For each solid, one of the two SJD_Sld3dGetPolyline overloads collects outline
 * polylines. Consecutive solids that share a Sign value are then laid out together as one named
 * batch. Shape types 1 and 2 are placed in horizontal rows by RecreateShapeEntituleC, and types 3
 * and 4 in vertical stacks by XZ_RecreateShapeEntituleC. The layout methods pass the running y and
 * the rightmost x back by ref, so each batch and group starts clear of the previous one, and every
 * entity is added inside the command's single transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using CADDraw.Tool;
using CADDraw.Attributes;
using CADDraw.Control;
using CADDraw.MoBan;

namespace CADDraw.Control
{ 
    public partial class MuBanTool : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Runs the whole extraction in one transaction that is committed only at the end. The
        /// early returns leave through the using block without Commit, so nothing is kept when no
        /// solid qualifies or the point prompt is cancelled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("EJMBTQDY")]
        public void EJMBTQDY()
        {
            // For CADversion values below 25, the prompt text is also passed to Tools.BoBao_
            // before the selection starts.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("选择EJ实体体");
            }
            PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
            promptSelectionOptions.MessageForAdding = "选择EJ实体体";
            // Only 3DSOLID entities can be picked; their XData is checked in the loop below.
            PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("3DSOLID"));
            if (selection.Status != PromptStatus.OK)
            {
                return;
            }
            // Holds one bucket per shape type 1 to 4, and bucket index = shape type - 1.
            List<MuBanSolid3d>[] solids = new[] { new List<MuBanSolid3d>(), new List<MuBanSolid3d>(), new List<MuBanSolid3d>(), new List<MuBanSolid3d>() };
            using (Transaction transaction = Tools.WorkingTransaction())
            {
                SelectionSet sSet = selection.Value;
                for (int i = 0; i < sSet.Count; i++)
                {
                    Entity ent = transaction.GetObject(sSet[i].ObjectId, OpenMode.ForRead) as Entity;
                    ResultBuffer resultBuffers = ent.GetXDataForApplication(AutoDraw.AppName);
                    // A solid qualifies only if its XData has 41 in slot 1 and a value other than
                    // -1 in slot 6; solids without XData are skipped.
                    if (resultBuffers != null && (short)resultBuffers.AsArray()[1].Value == 41 && (int)resultBuffers.AsArray()[6].Value != -1)
                    {
                        Solid3d solid3d = ent as Solid3d;
                        if (solid3d != null)
                        {
                            int shapeType = (short)resultBuffers.AsArray()[2].Value;
                            // Shape types outside 1..4 are dropped silently, so an index below
                            // never overflows the array.
                            if (shapeType > 0 && shapeType < 5)
                            {
                                solids[shapeType - 1].Add(new MuBanSolid3d(solid3d, resultBuffers.AsArray()));
                            }
                        }
                    }
                }
                // Stops before asking for a point when no solid qualified.
                if (solids[0].Count + solids[1].Count + solids[2].Count + solids[3].Count == 0)
                {
                    return;
                }
                string info = "请选择标题框右下角插入点";
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_(info);
                }
                PromptPointOptions promptPointOptions = new PromptPointOptions(info) { AllowNone = true };
                PromptPointResult promptResult = Tools.WorkingEditor.GetPoint(promptPointOptions);
                if (promptResult.Status != PromptStatus.OK)
                {
                    return;
                }
                Point3d pt = promptResult.Value;
                double x = pt.X;
                // Each non-empty group is laid out as its own column; an empty group is skipped,
                // which also keeps the do-while below from indexing an empty list.
                for (int i = 0; i < 4; i++)
                {
                    if (solids[i].Count == 0)
                    {
                        continue;
                    }
                    // The second OrderBy is a stable re-sort, so the final order is by BH2, with
                    // equal BH2 values kept in BH1 order.
                    solids[i] = solids[i].OrderBy((MuBanSolid3d n) => n.BH1).OrderBy((MuBanSolid3d n) => n.BH2).ToList();
                    // Each group starts 2000 to the right of x. Because the layout methods write
                    // their right edge back into x through ref, a later group begins 2000 past the
                    // widest piece of the earlier groups.
                    double xMaxOffset = x + 2000;
                    // y goes back to the picked point's height for every group, so groups sit side
                    // by side rather than below each other.
                    double y = pt.Y;
                    int j = 0;
                    List<MuBanPolyline> polylines = new List<MuBanPolyline>();
                    if (i == 0 || i == 1)
                    {
                        // Horizontal rows start one CG lower, and RecreateShapeEntituleC puts its
                        // title back up at y + CG - 400.
                        y -= MuBan.Current.CG;
                        do
                        {
                            // Solids with Mark 6 go through the overload that looks for a matching
                            // existing polyline or unrolls a curved surface; the others take the
                            // overload that keeps flat region faces.
                            if (solids[i][j].Mark == 6)
                            {
                                SJD_Sld3dGetPolyline(solids[i][j], polylines, i, solids[i][j].ID);
                            }
                            else
                            {
                                SJD_Sld3dGetPolyline(solids[i][j], polylines, i);
                            }
                            // A batch closes at the end of the list or when the next solid's Sign
                            // differs. Solids with the same Sign must therefore be adjacent after
                            // the sort to land in one batch.
                            if (j + 1 >= solids[i].Count || solids[i][j + 1].Sign != solids[i][j].Sign)
                            {
                                // The batch title is the last solid's BH1, followed by "/BH2" when
                                // BH2 is positive; for example BH1 "A3" and BH2 2 give "A3/2".
                                RecreateShapeEntituleC(transaction, i + 1, polylines, xMaxOffset, ref y, ref x, solids[i][j].BH1 + (solids[i][j].BH2 <= 0 ? "" : "/" + solids[i][j].BH2));
                                polylines = new List<MuBanPolyline>();
                            }
                            j++;
                        }
                        while (j < solids[i].Count);
                    }
                    else if (i == 2 || i == 3)
                    {
                        // Vertical stacks start at the picked y itself; their title is drawn 400
                        // below it.
                        do
                        {
                            if (solids[i][j].Mark == 6)
                            {
                                SJD_Sld3dGetPolyline(solids[i][j], polylines, i, solids[i][j].ID);
                            }
                            else
                            {
                                SJD_Sld3dGetPolyline(solids[i][j], polylines, i);
                            }
                            if (j + 1 >= solids[i].Count || solids[i][j + 1].Sign != solids[i][j].Sign)
                            {
                                // Same batching as above, but the title separator is "@"; for
                                // example BH1 "B1" and BH2 3 give "B1@3".
                                XZ_RecreateShapeEntituleC(transaction, i + 1, polylines, xMaxOffset, ref y, ref x, solids[i][j].BH1 + (solids[i][j].BH2 <= 0 ? "" : "@" + solids[i][j].BH2));
                                polylines = new List<MuBanPolyline>();
                            }
                            j++;
                        }
                        while (j < solids[i].Count);
                    }
                }
                // A single commit keeps all rows, stacks, titles and hatch-division output
                // together.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Adds at most one polyline per call, from the first qualifying piece of the exploded
        /// solid. A large upward-facing region is matched to an existing polyline under it, and a
        /// large curved surface is unrolled into a rectangle. Regions pass only when id is 0, their
        /// normal is within about 25° of +Z and their area exceeds 30000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SJD_Sld3dGetPolyline(MuBanSolid3d solid3D, List<MuBanPolyline> polylines, int shapeType, int id)
        {
            // The solid is exploded through a clone, so the selected solid itself is left as it
            // is.
            Solid3d solid3d = (Solid3d)solid3D.Solid.Clone();
            DBObjectCollection solid3Ds = new DBObjectCollection();
            solid3d.Explode(solid3Ds);
            for (int i = 0; i < solid3Ds.Count; i++)
            {
                Region region = solid3Ds[i] as Region;
                if (region != null)
                {
                    if (id != 0 || region.Normal.Z <= 0.900000 || region.Area <= 30000.000000)
                    {
                        continue;
                    }
                    Extents3d? bounds = region.Bounds;
                    Extents3d value = bounds.Value;
                    Point3d minPoint = value.MinPoint;
                    bounds = region.Bounds;
                    value = bounds.Value;
                    Point3d maxPoint = value.MaxPoint;
                    // The region's bounding box is projected to Z = 0 and used as a crossing
                    // polygon. Anything whose footprint overlaps the face is found, even if it
                    // lies at another elevation.
                    Point3dCollection selWindow = new Point3dCollection
                    {
                        new Point3d(minPoint.X, minPoint.Y, 0),
                        new Point3d(maxPoint.X, minPoint.Y, 0),
                        new Point3d(maxPoint.X, maxPoint.Y, 0),
                        new Point3d(minPoint.X, maxPoint.Y, 0)
                    };
                    PromptSelectionResult psr3 = Tools.WorkingEditor.SelectCrossingPolygon(selWindow, Tools.SelFilter("EJmnEJ"));
                    if (psr3.Status != PromptStatus.OK)
                    {
                        continue;
                    }
                    // This inner transaction only reads and clones, and it is never committed. The
                    // added MuBanPolyline holds a clone, and that clone is added to the drawing
                    // later by the layout method.
                    using (Transaction transaction = Tools.WorkingTransaction())
                    {
                        SelectionSet sSet = psr3.Value;
                        for (int j = 0; j < sSet.Count; j++)
                        {
                            Polyline p1 = transaction.GetObject(sSet[j].ObjectId, OpenMode.ForWrite) as Polyline;
                            ResultBuffer resultBuffers = p1.GetXDataForApplication(AutoDraw.AppName);
                            // Only polylines whose XData has 40 in slot 1, 6 in slot 9 and shape
                            // type 3 or 4 in slot 2 are used.
                            if (resultBuffers != null && (short)resultBuffers.AsArray()[1].Value == 40 && (int)resultBuffers.AsArray()[9].Value == 6)
                            {
                                short shapeType_1 = (short)resultBuffers.AsArray()[2].Value;
                                if (shapeType_1 == 3 || shapeType_1 == 4)
                                {
                                    MuBanPolyline mubanPolyline = new MuBanPolyline(42, shapeType);
                                    mubanPolyline.Pline = (Polyline)p1.Clone();
                                    // k becomes the chord direction of the first arc segment with
                                    // a radius over 200. If there is no such arc, k stays 0 and
                                    // the rotation below does nothing.
                                    double k = 0;
                                    for (int l = 0; l < mubanPolyline.Pline.NumberOfVertices; l++)
                                    {
                                        if (mubanPolyline.Pline.GetSegmentType(l) != SegmentType.Arc)
                                        {
                                            continue;
                                        }
                                        CircularArc2d circularArc2d = mubanPolyline.Pline.GetArcSegment2dAt(l);
                                        if (circularArc2d.Radius > 200)
                                        {
                                            Vector2d vector2d1 = circularArc2d.EndPoint - circularArc2d.StartPoint;
                                            vector2d1 = vector2d1.GetNormal();
                                            k = vector2d1.Angle;
                                            break;
                                        }
                                    }
                                    // Rotating by -k about the region's lower-left corner turns
                                    // that chord parallel to X. For example, a chord at 30° is
                                    // rotated by -30°.
                                    Matrix3d matrix3d = Matrix3d.Rotation(-k, Vector3d.ZAxis, minPoint);
                                    mubanPolyline.Pline.TransformBy(matrix3d);
                                    mubanPolyline.TextV = new Vector3d(1, 0, 0);
                                    mubanPolyline.Ltype = 6;
                                    mubanPolyline.SaveXData();
                                    polylines.Add(mubanPolyline);
                                    // The first match ends the method, so the remaining exploded
                                    // pieces are not looked at.
                                    return;
                                }
                            }
                        }
                    }
                }
                // A curved face that explodes into exactly two lines and two arcs is treated as a
                // rolled band and flattened.
                Surface surface = solid3Ds[i] as Surface;
                if (surface != null && surface.GetArea() > 30000.000000)
                {
                    DBObjectCollection solid3Ds2 = new DBObjectCollection();
                    surface.Explode(solid3Ds2);
                    List<Line> lines = new List<Line>();
                    List<double> lengths = new List<double>();
                    for (int j = 0; j < solid3Ds2.Count; j++)
                    {
                        Line line = solid3Ds2[j] as Line;
                        if (line != null)
                        {
                            lines.Add(line);
                            continue;
                        }
                        Arc arc = solid3Ds2[j] as Arc;
                        if (arc != null)
                        {
                            lengths.Add(arc.Length);
                        }
                    }
                    if (lines.Count == 2 && lengths.Count == 2)
                    {
                        Polyline polyline = new Polyline();
                        // The width is the longer arc length and the height the longer line; for
                        // example, arcs of 1570.8 and lines of 500 give a 1570.8 × 500 rectangle
                        // at the origin.
                        double width = Math.Max(lengths[0], lengths[1]);
                        double height = Math.Max(lines[0].Length, lines[1].Length);
                        polyline.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
                        polyline.AddVertexAt(1, new Point2d(width, 0), 0, 0, 0);
                        polyline.AddVertexAt(2, new Point2d(width, height), 0, 0, 0);
                        polyline.AddVertexAt(3, new Point2d(0, height), 0, 0, 0);
                        polyline.Closed = true;
                        MuBanPolyline mubanPolyline = new MuBanPolyline(42, shapeType);
                        mubanPolyline.Pline = polyline;
                        mubanPolyline.TextV = new Vector3d(1, 0, 0);
                        mubanPolyline.Ltype = 6;
                        mubanPolyline.SaveXData();
                        polylines.Add(mubanPolyline);
                        // Stops after the first flattened surface, so each solid gives at most one
                        // rectangle here.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other overload, this one keeps every face that qualifies and hands each to
        /// AddRegionPolyline. Only regions with an area of at least 30001 are considered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SJD_Sld3dGetPolyline(MuBanSolid3d solid3D, List<MuBanPolyline> polylines, int shapeType)
        {
            int id = solid3D.ID;
            Solid3d solid3d = (Solid3d)solid3D.Solid.Clone();
            DBObjectCollection solid3Ds = new DBObjectCollection();
            solid3d.Explode(solid3Ds);
            for (int i = 0; i < solid3Ds.Count; i++)
            {
                Region region = solid3Ds[i] as Region;
                if (region != null && region.Area >= 30001)
                {
                    // When ID is 0, upward faces (normal Z > 0.9) are taken. Otherwise,
                    // near-vertical faces (|Z| ≤ 0.1) are taken whose normal X and Y each lie
                    // within 0.1 of the solid's V3 direction.
                    if (id == 0)
                    {
                        if (region.Normal.Z > 0.900000)
                        {
                            AddRegionPolyline(polylines, region, shapeType, solid3D);
                        }
                    }
                    else if (Math.Abs(region.Normal.Z) <= 0.100000 && Math.Abs(solid3D.V3.Y - region.Normal.Y) < 0.100000 && Math.Abs(solid3D.V3.X - region.Normal.X) < 0.100000)
                    {
                        AddRegionPolyline(polylines, region, shapeType, solid3D);
                    }
                }
            }
        }

        /// <summary>
        /// Lays a batch out left to right starting at (x, y), one piece after another. It updates
        /// maxX with the row's right edge and moves y down for the next batch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecreateShapeEntituleC(Transaction trans, int shapeType, List<MuBanPolyline> polylines, double x, ref double y, ref double maxX, string name)
        {
            if (polylines.Count <= 0)
            {
                return;
            }
            Point3d pt = new Point3d(x, y, 0);
            for (int i = 0; i < polylines.Count; i++)
            {
                Extents3d? bounds = polylines[i].Pline.Bounds;
                Extents3d value = bounds.Value;
                Point3d point3d = value.MinPoint;
                bounds = polylines[i].Pline.Bounds;
                value = bounds.Value;
                Point3d point3d2 = value.MaxPoint;
                if (i == 0)
                {
                    // The title goes to the left of the row (x - 1000) and up by CG - 400.
                    // "(开0角度)" is appended when the first piece has Ltype 6, which both paths of
                    // the four-argument overload set.
                    AddDBText(trans, new Point3d(x - 1000, y + MuBan.Current.CG - 400, 0), new Vector2d(1, 0), name + ((polylines[i].Ltype != 6) ? "" : "(开0角度)"), 400, "缺省", -1);
                }
                // The bounds are read before the move, so this shifts the piece's lower-left
                // corner onto pt.
                polylines[i].Pline.TransformBy(Matrix3d.Displacement(pt - point3d));
                polylines[i].ShapeType1 = shapeType;
                // Each piece is named after the batch with a 1-based suffix, for example "A3/2-1"
                // and "A3/2-2", and BH2 holds the same index.
                polylines[i].BH1 = name + "-" + (i + 1);
                polylines[i].BH2 = i + 1;
                polylines[i].SaveXData();
                Tools.AddEntity(trans, polylines[i].Pline, "0-EJMB-MBMB-LXX");
                // With LZPB set, the piece is divided through HuaFen/HuaFenALL from a seed point
                // just inside its lower-left corner (+5, +10). The same polyline is passed as both
                // list entries.
                if (MuBan.Current.LZPB == Bool.是)
                {
                    bounds = polylines[i].Pline.Bounds;
                    value = bounds.Value;
                    Point3d minPoint = value.MinPoint;
                    List<Polyline> ployMTopBtm = new List<Polyline>
                    {
                        polylines[i].Pline,
                        polylines[i].Pline
                    };
                    Vector2d textNor = new Vector2d(1, 0);
                    Point2d basePoint = new Point2d();
                    Point3d pointLXK = new Point3d(minPoint.X + 5, minPoint.Y + 10, 0);
                    HuaFen(ployMTopBtm[1], pointLXK, ref basePoint, ref textNor);
                    HuaFenALL(trans, 42, shapeType, ployMTopBtm, basePoint, textNor, name + "-" + (i + 1), 1, -1);
                }
                // The next piece starts 500 past this one's right edge. For example, from x =
                // 12000, widths of 3000 and 2000 place the pieces at 12000 and 15500.
                pt = new Point3d(pt.X + (point3d2.X - point3d.X) + 500, pt.Y, 0);
                // maxX takes the advanced pt.X, which includes the 500 gap. In the example above
                // it ends at 18000.
                if (pt.X - 500 > maxX)
                {
                    maxX = pt.X;
                }
            }
            // The next batch is placed one CG plus 500 lower.
            y -= MuBan.Current.CG + 500;
        }

        /// <summary>
        /// Stacks a batch downward from y, with pieces left-aligned at x. It returns the stack's
        /// lowest y and its rightmost x through ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XZ_RecreateShapeEntituleC(Transaction trans, int shapeType, List<MuBanPolyline> polylines, double x, ref double y, ref double maxX, string name)
        {
            if (polylines.Count <= 0)
            {
                return;
            }
            Point3d pt = new Point3d(x, y, 0);
            for (int i = 0; i < polylines.Count; i++)
            {
                Extents3d? bounds = polylines[i].Pline.Bounds;
                Extents3d value = bounds.Value;
                Point3d point3d = value.MinPoint;
                bounds = polylines[i].Pline.Bounds;
                value = bounds.Value;
                Point3d point3d2 = value.MaxPoint;
                if (i == 0)
                {
                    // The stack's title goes 1500 left of x and 400 below the starting y.
                    AddDBText(trans, new Point3d(x - 1500, y - 400, 0), new Vector2d(1, 0), name + ((polylines[i].Ltype != 6) ? "" : "(开0角度)"), 400, "缺省", -1);
                }
                // Each piece's top lands at the previous bottom, with a 200 gap after the first
                // piece. For example, from y = 0, heights of 800 and 600 put the bottoms at -800
                // and -1600.
                y = pt.Y - (point3d2.Y - point3d.Y) - ((i == 0) ? 0 : 200);
                pt = new Point3d(pt.X, y, 0);
                polylines[i].Pline.TransformBy(Matrix3d.Displacement(pt - point3d));
                polylines[i].ShapeType1 = shapeType;
                polylines[i].BH1 = name + "-" + (i + 1);
                polylines[i].BH2 = i + 1;
                polylines[i].SaveXData();
                Tools.AddEntity(trans, polylines[i].Pline, "0-EJMB-MBMB-LXX");
                if (MuBan.Current.LZPB == Bool.是)
                {
                    bounds = polylines[i].Pline.Bounds;
                    value = bounds.Value;
                    Point3d minPoint = value.MinPoint;
                    List<Polyline> ployLftRit = new List<Polyline>
                    {
                        polylines[i].Pline,
                        polylines[i].Pline
                    };
                    Vector2d textNor = new Vector2d(1, 0);
                    Point2d basePoint = new Point2d();
                    Point3d pointLXK = new Point3d(minPoint.X + 150, minPoint.Y + 5, 0);
                    // For the first piece, the seed point can move from the bottom-left to the
                    // top-left. This happens when the first and third segments GetMaxLengthID
                    // collects differ in length by more than 10 and the left-most vertex lies at
                    // the top edge.
                    if (i == 0)
                    {
                        List<LineSegment2d> getLines = new List<LineSegment2d>();
                        MuBanSolid3d.GetMaxLengthID(polylines[i].Pline, getLines);
                        int indexOfMinPoint = 0;
                        if (Math.Abs(getLines[0].Length - getLines[2].Length) > 10)
                        {
                            // This looks for a vertex whose X is within 5 of the left bound and
                            // prefers one whose Y also matches the bottom. If none does, the last
                            // X match is kept.
                            for (int j = 0; j < polylines[i].Pline.NumberOfVertices; j++)
                            {
                                if (Math.Abs(minPoint.X - polylines[i].Pline.GetPoint3dAt(j).X) < 5)
                                {
                                    indexOfMinPoint = j;
                                    if (Math.Abs(minPoint.Y - polylines[i].Pline.GetPoint3dAt(j).Y) < 5)
                                    {
                                        break;
                                    }
                                }
                            }
                            // A left-most vertex at the top of the bounds means the piece's low
                            // corner is not at the bottom-left, so the seed moves to 5 below the
                            // top edge.
                            if (Math.Abs(polylines[i].Pline.GetPoint3dAt(indexOfMinPoint).Y - polylines[i].Pline.Bounds.Value.MaxPoint.Y) < 5)
                            {
                                pointLXK = new Point3d(minPoint.X + 150, polylines[i].Pline.Bounds.Value.MaxPoint.Y - 5, 0);
                            }
                        }
                    }
                    HuaFen(ployLftRit[1], pointLXK, ref basePoint, ref textNor);
                    HuaFenALL(trans, 42, shapeType, ployLftRit, basePoint, textNor, name + "-" + (i + 1), 1, -1);
                }
                // maxX grows to this piece's right edge, x + width, when that lies further right.
                maxX = ((x + (point3d2.X - point3d.X) > maxX) ? (x + (point3d2.X - point3d.X)) : maxX);
            }
            // A 500 gap separates this stack from the next batch below it.
            y -= 500;
        }
    }
}
