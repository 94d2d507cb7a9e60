/*
 * Two AutoCAD commands edit steel-member lines that carry this program's XData, and they share one
 * splitting helper. HeBing_FB collects selected lines of a single type code that are parallel and
 * have matching end and joint settings. If their lengths or end types differ enough, it writes one
 * averaged line and erases every source line; otherwise it keeps the first line and erases the
 * rest. CutSteel finds tagged lines and type-3 block references near a picked point and replaces
 * each cut line with the two pieces from SplitShape, rebuilding a block definition when one of its
 * lines is cut. Each command makes its edits in one transaction from Tools.WorkingTransaction and
 * then sends "QU" to the command line.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CADDraw.Control
{
    public partial class ToolCenter : System.Windows.Forms.UserControl
    {
        [Autodesk.AutoCAD.Runtime.CommandMethod("HeBing_FB")]
        public void HeBing_FB()
        {
            String str = "选择要合并的分段乙级防火门或甲级钢质防火门:";

            // Below CAD version 25, the prompt text is also passed to Tools.BoBao_ before the
            // selection starts.
            if(EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(str);
            }

            PromptSelectionOptions op = new PromptSelectionOptions();
            op.MessageForAdding = str;
            // The selection filter admits only entities whose CADDRAW_TYPE is 1, 14, 13 or 6, the
            // same codes the switch below accepts.
            PromptSelectionResult res = Tools.WorkingEditor.GetSelection(op, Tools.SelFilter("(or (= CADDRAW_TYPE 1) (= CADDRAW_TYPE 14) (= CADDRAW_TYPE 13) (= CADDRAW_TYPE 6)"));

            // A cancelled or empty selection leaves before any transaction is opened.
            if (res.Status != PromptStatus.OK) return;

            Transaction trans = Tools.WorkingTransaction();
            try
            {
                // shapes holds the accepted segments, with shapes[0] as the reference the others
                // are checked against. L holds their lengths, and LenAll sums their SL values.
                List<SteelShape> shapes = new List<SteelShape>();
                List<double> L = new List<double>();
                int LenAll = 0;
                short currenttZJ = 0;
                for (int i = 0; i < res.Value.Count; i++)
                {
                    Line line = res.Value[i].ObjectId.GetObject(OpenMode.ForRead) as Line;
                    // The second XData value is the type code. The first selected object fixes
                    // currenttZJ, and later objects with a different code are skipped.
                    short ZJ = (short)line.XData.AsArray()[1].Value;
                    if (currenttZJ == 0) currenttZJ = ZJ;
                    if (currenttZJ != ZJ) continue;
                    switch (ZJ)
                    {
                        case 1:
                        case 6:
                            break;
                        case 13:
                            break;
                        case 14:
                            break;
                        default:
                            continue;
                    }

                    SteelShape shape = new SteelShape(line, line.XData.AsArray());

                    if (shapes.Count > 0)
                    {
                        // A segment is merged only if its Normal is within 0.1 rad of the first
                        // segment's Normal or of its reverse, so segments drawn in opposite
                        // directions still count as parallel.
                        if (shape.Normal.GetAngleTo(shapes[0].Normal) < 0.1 || shape.Normal.GetAngleTo(-shapes[0].Normal) < 0.1)
                        {
                            //CD不比
                            if (!shape.JbZj.Equal(shapes[0].JbZj) || shape.LDbJT != shapes[0].LDbJT
                                || shape.RDbJT != shapes[0].RDbJT ||
                                (ZJ != 6 && (shape.Zwz != shapes[0].Zwz || shape.Ywz != shapes[0].Ywz))
                                || (ZJ == 6 && (shape.leftEndType != shapes[0].leftEndType || shape.leftAngle != shapes[0].leftAngle || shape.rightEndType != shapes[0].rightEndType || shape.rightAngle != shapes[0].rightAngle))
                                || ((shapes[0].JieTous.Count > 0 || shape.JieTous.Count > 0) && (shapes[0].JieTous.Count == 0 || shape.JieTous.Count == 0 || shapes[0].JieTous[0].Distance != shape.JieTous[0].Distance))
                                )
                            {
                                // A segment is skipped if JbZj or either end joint type differs.
                                // For types other than 6, differing Zwz/Ywz also skip it; for type
                                // 6, differing end types or angles do. It is also skipped if only
                                // one of the two has joints, or if their first joints have
                                // different Distance values.
                                continue;
                            }

                            // Accepted segments get their midpoint as referencePoint, the same as
                            // the first segment at the else branch.
                            shape.referencePoint = Tools.MidPoint(shape.startPoint, shape.endPoint);

                            shapes.Add(shape);
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        shape.referencePoint = Tools.MidPoint(shape.startPoint, shape.endPoint);

                        shapes.Add(shape);
                    }

                    // Only accepted segments reach this point, so L and LenAll cover exactly the
                    // entries in shapes.
                    L.Add(shape.Length);
                    LenAll += shape.SL;
                }

                // With one or no accepted segment nothing is changed and the transaction is
                // disposed without commit.
                if (shapes.Count > 1)
                {
                    // After sorting, L[0] is the shortest length and the last entry is the
                    // longest, so their difference is the spread tested below.
                    L.Sort();

                    // The first shape takes the summed SL of all segments, for example 3 segments
                    // with SL 400 each give 1200.
                    shapes[0].SL = LenAll;

                    int endIndex = shapes.Count - 1;

                    bool isCul = false;

                    // A new merged line is built when lengths spread by more than 100, or, for
                    // type 6, when the first and last segment's end types differ.
                    if (Math.Abs(L[0] - L[L.Count - 1]) > 100 ||
                        (currenttZJ == 6 && (shapes[0].leftEndType != shapes[endIndex].leftEndType || shapes[0].rightEndType != shapes[endIndex].rightEndType)))
                    {
                        bool isx = Tools.IsX(Tools.ToPoint2d(shapes[0].startPoint), Tools.ToPoint2d(shapes[0].endPoint), 0);

                        // The sort key is (a − b)·(b − a) = −(a − b)², where a is the smaller X
                        // (or Y when isx) of the source line ends and b the smaller of the shape's
                        // start/end. A difference of 5 gives −25 and 0 gives 0, so the segment
                        // with the larger offset sorts first.
                        List<SteelShape> shapes2 = shapes.OrderBy((SteelShape w) =>
                        {
                            Point3d point = Tools.ToPoint3d(Tools.ToPoint2d(w.sourceLine.StartPoint));
                            Point3d point2 = Tools.ToPoint3d(Tools.ToPoint2d(w.sourceLine.EndPoint));
                            Point3d point3 = w.startPoint;
                            Point3d point4 = w.endPoint;
                            return ((isx ? Math.Min(point2.X, point.X) : Math.Min(point2.Y, point.Y)) - (isx ? Math.Min(point3.X, point4.X) : Math.Min(point3.Y, point4.Y))) * ((isx ? Math.Min(point3.X, point4.X) : Math.Min(point3.Y, point4.Y)) - (isx ? Math.Min(point2.X, point.X) : Math.Min(point2.Y, point.Y)));
                        }).ToList();

                        bool isReverse = false;

                        //Tolerance 公差
                        if (Math.Abs(L[0] - L[L.Count - 1]) > 100)
                        {
                            if (shapes2[endIndex].Length > shapes2[0].Length)
                            {
                                // CD becomes two Tools.ceiling values joined by "+", with the
                                // shorter of the first and last sorted segments written first.
                                shapes[0].CD = Tools.ceiling(shapes2[0].Length, 10) + "+" + Tools.ceiling(shapes2[endIndex].Length, 10);
                              
                            }
                            else
                            {
                                shapes[0].CD = Tools.ceiling(shapes2[endIndex].Length, 10) + "+" + Tools.ceiling(shapes2[0].Length, 10);
                                // isReverse records that the longer piece came first in shapes2;
                                // MergeBD uses it to order the end data for type 6.
                                isReverse = true;
                            }
                        }

                        if (currenttZJ == 6)
                        {
                            shapes[0].Zwz = GJLine.MergeBD(shapes2[0].Zwz, shapes2[endIndex].Zwz, isReverse);
                            shapes[0].Ywz = GJLine.MergeBD(shapes2[0].Ywz, shapes2[endIndex].Ywz, isReverse);
                        }

                        Vector3d v1 = shapes2[0].Normal;
                        Vector3d v2 = shapes2[endIndex].Normal;

                        // When the two normals point more than 90° apart the segments run in
                        // opposite directions. Start is then paired with end, so each midpoint
                        // averages ends that lie on the same side.
                        if (v2.GetAngleTo(v1) > Math.PI / 2)
                        {
                            shapes[0].startPoint = Tools.MidPoint(shapes2[0].startPoint, shapes2[endIndex].endPoint);
                            shapes[0].endPoint = Tools.MidPoint(shapes2[0].endPoint, shapes2[endIndex].startPoint);
                        }
                        else
                        {
                            shapes[0].startPoint = Tools.MidPoint(shapes2[0].startPoint, shapes2[endIndex].startPoint);
                            shapes[0].endPoint = Tools.MidPoint(shapes2[0].endPoint, shapes2[endIndex].endPoint);
                        }
                       // Joints are recomputed on the merged shape; the last argument is true only
                       // when the first shape already has joints.
                       Jietou.ComputeJt(shapes[0], true, shapes[0].JieTous.Count > 0 ? true : false);

                        // The merged line is added as a new entity on the first source line's
                        // layer, so every source line is erased below.
                        Tools.AddEntity(trans, shapes[0].GetLine(true, -1), shapes[0].sourceLine.Layer);

                        isCul = true;
                    }
                    else
                    {
                        // Without a merge, the first shape's line is produced with false and no
                        // new entity is added. The first source line is therefore kept and erasure
                        // starts at index 1.
                        shapes[0].GetLine(false, -1);
                    }

                    for (int i = isCul ? 0 : 1; i < shapes.Count; i++)
                    {
                        shapes[i].sourceLine.Erase();
                    }
                    trans.Commit();
                }
            }
            finally
            {
                if (trans != null) trans.Dispose();
            }

            Tools.WorkingDocument.SendStringToExecute("QU", false, false, false);
        }

        [Autodesk.AutoCAD.Runtime.CommandMethod("CutSteel")]
        public void CutSteel()
        {
            //判断选中的图形数据是否符合要求
            PromptPointOptions pop = new PromptPointOptions("\n选择要剖切的点");
            pop.AllowNone = true;
            PromptPointResult pr = Tools.WorkingEditor.GetPoint(pop);
            // A pick equal to the origin ends the command.
            if (pr.Value == Point3d.Origin) return;
            Point3d pointA = new Point3d(pr.Value.X, pr.Value.Y, pr.Value.Z);
            // The crossing window spans 30 units on each side of the picked point in X and Y.
            Point3d pointB = new Point3d(pointA.X - 30, pointA.Y - 30, pointA.Z);
            Point3d pointC = new Point3d(pointA.X + 30, pointA.Y + 30, pointA.Z);

            var psr = Tools.WorkingEditor.SelectCrossingWindow(pointB, pointC);
            if (psr.Status != PromptStatus.OK || psr.Value == null) return;

            Transaction ttrans = Tools.WorkingTransaction();
            try
            {
                foreach (SelectedObject so in psr.Value)
                {
                    Entity ourEntity = so.ObjectId.GetObject(OpenMode.ForRead) as Entity;
                    // Entities with no XData, or whose first XData value is not AutoDraw.AppName,
                    // are skipped before the type code is read.
                    if (ourEntity.XData == null || (string)ourEntity.XData.AsArray()[0].Value != AutoDraw.AppName) continue;
                    short ZJ = (short)ourEntity.XData.AsArray()[1].Value;
                    Line line = ourEntity as Line;
                    if (line != null)
                    {
                        switch (ZJ)
                        {
                            case 1:
                            case 6:
                                break;
                            case 13:
                                break;
                            case 14:
                                break;
                            default:
                                continue;
                        }
                        TypedValue[] tv = ourEntity.GetXDataForApplication(AutoDraw.AppName).AsArray();
                        // The line is cut only when the picked point lies within 50 units of it.
                        if (!Tools.IsPointOnLine(pointA, line.StartPoint, line.EndPoint, 50)) continue;
                        SteelShape shape = new SteelShape(line, tv);
                        Point3d point = pointA;
                        // The offset is the line direction turned 90° about Z, so SplitShape moves
                        // the second piece sideways from the line.
                        SteelShape[] s = SplitShape(shape, point, line.Delta.GetNormal().RotateBy(Math.PI / 2, Vector3d.ZAxis));


                        Tools.AddEntity(ttrans, s[0].GetLine(false, line.ColorIndex), line.Layer);

                        // The second piece gets a different color from the first. With c =
                        // ColorIndex % 7: 6 becomes 1, 4 becomes 6, and any other c becomes c + 1.
                        // For example, 2 gives 3, 5 gives 6 and 0 gives 1.
                        int color1 = line.ColorIndex % 7;
                        color1 = color1 > 5 ? (color1 - 5) : (color1 == 4 ? (color1 + 2) : color1 + 1);
                        Tools.AddEntity(ttrans, s[1].GetLine(false, color1), line.Layer);
                        line.Erase();
                        line.Dispose();
                        continue;
                    }

                    BlockReference br = ourEntity as BlockReference;
                    if (br != null)
                    {
                        // Only block references with type code 3 are cut, through their Q_SPJ
                        // wrapper.
                        if (ZJ != 3) continue;
                        Q_SPJ sPJ = new Q_SPJ(br, br.XData.AsArray());
                        if (sPJ.BlockRef == null) continue;
                        bool Bool = false;
                        List<Entity> List = new List<Entity>();
                        List<ObjectId> erasedIds = new List<ObjectId>();

                        BlockTable BlockTable = BlockTools.WorkingBlockTable(ttrans);
                        BlockTableRecord B = ttrans.GetObject(BlockTable[sPJ.BlockRef.Name], OpenMode.ForRead) as BlockTableRecord;
                        // The picked point is moved into block-definition coordinates by
                        // subtracting the insertion position.
                        Point3d POint = pointA.Add(-sPJ.BlockRef.Position.GetAsVector());
                        foreach (ObjectId id in B)
                        {
                            Entity entity = ttrans.GetObject(id, OpenMode.ForRead) as Entity;

                            Line lien = entity as Line;
                            if (lien != null)
                            {
                                ResultBuffer XDAta = lien.GetXDataForApplication(AutoDraw.AppName);
                                SteelShape shape = new SteelShape(lien, XDAta.AsArray());

                                if (Tools.IsPointOnLine(POint, shape.startPoint, shape.endPoint, 50))
                                {
                                    // A hit line in the block is split at the perpendicular foot
                                    // of the moved point, and both pieces are created with color
                                    // -2.
                                    SteelShape[] s = SplitShape(shape, Tools.GetPerpendicularFoot(POint, shape.startPoint, shape.endPoint, 10).Item1, lien.Delta.GetNormal().RotateBy(Math.PI / 2, Vector3d.ZAxis));
                                    List.Add(s[0].GetLine(false, -2));
                                    List.Add(s[1].GetLine(false, -2));
                                    lien.Erase(true);
                                    lien.Dispose();
                                    Bool = true;
                                }
                                else
                                {
                                    // A line that is not hit is erased and copied with its XData
                                    // into a new Line. Its id is recorded so the erase can be
                                    // undone if nothing in the block is cut.
                                    lien.Erase(true);
                                    erasedIds.Add(id);
                                    Line line3 = new Line(lien.StartPoint, lien.EndPoint);
                                    line3.XData = lien.XData;
                                    lien.Dispose();
                                    List.Add(line3);
                                };
                            }
                            else if (entity is DBText)
                            {
                                // Text is copied property by property into a new DBText, and the
                                // original is erased with its id recorded.
                                DBText text1 = entity as DBText;
                                DBText text2 = new DBText();
                                text2.TextString = text1.TextString;
                                text2.Height = text1.Height;
                                text2.Position = text1.Position;
                                text2.ColorIndex = text1.ColorIndex;
                                text2.VerticalMode = text1.VerticalMode;
                                text2.HorizontalMode = text1.HorizontalMode;
                                text2.AlignmentPoint = text1.AlignmentPoint;
                                text2.Rotation = text1.Rotation;
                                text1.Erase(true);
                                erasedIds.Add(id);
                                text1.Dispose();
                                List.Add(text2);
                            }
                        }

                        if (Bool)
                        {
                            // When a line was cut, the old definition and reference are erased. A
                            // new definition is built from every collected entity, and the block
                            // is inserted again through sPJ.
                            B.Erase(true);
                            B.Dispose();
                            sPJ.BlockRef.Erase(true);
                            sPJ.BlockRef.Dispose();
                            sPJ.BlockRef = null;
                            sPJ.BlockDefId = BlockTools.AddBlockTableRecord(Tools.WorkingDatabase, ttrans, List);
                            sPJ.InsertBlock();
                        }
                        else
                        {
                            // When nothing was cut, the copies made in memory are disposed. Each
                            // erased original is opened with openErased true and restored with
                            // Erase(false).
                            for (int i = 0; i < List.Count; i++)
                            {
                                List[i].Dispose();
                            }
                            foreach (ObjectId erasedId in erasedIds)
                            {
                                ttrans.GetObject(erasedId, OpenMode.ForWrite, true).Erase(false);
                            }
                        }
                    }
                }

                ttrans.Commit();
            }
            finally
            {
                if (ttrans != null) ttrans.Dispose();
            }

            Tools.WorkingDocument.SendStringToExecute("QU", false, false, false);
        }

        private SteelShape[] SplitShape(SteelShape source, Point3d cutPoint, Vector3d offset)
        {
            // With no joints, both halves meet at the cut point itself; otherwise HitJietou gives
            // two points and the index of the joint it hit.
            Point3d[] cutPoints = new Point3d[] { cutPoint, cutPoint };
            int jointIndex = -1;

            if (source.JieTous.Count > 0)
            {
                var split = source.HitJietou(cutPoint);
                cutPoints = split.Item1;
                jointIndex = split.Item2;
            }


            SteelShape shape1 = source.CloneSteel();
            SteelShape shape2 = source.CloneSteel();

            shape1.endPoint = cutPoints[0];
            shape2.startPoint = cutPoints[1];

            // The first piece's right end and the second piece's left end are set to fixed MCGJ
            // values.
            shape1.Ywz = MCGJ.CG1_1LD;
            shape2.Zwz = MCGJ.CG2_1BD;

            // The second piece is moved 200 times the offset. With the unit perpendicular the
            // callers pass, that is 200 units sideways.
            shape2.startPoint = shape2.startPoint.Add(offset * 200);
            shape2.endPoint = shape2.endPoint.Add(offset * 200);

            shape1.JieTous = new List<Jietou>();
            shape2.JieTous = new List<Jietou>();

            // jointIndex -1 means no joint was hit; values of 1000 or more carry an index plus
            // 1000 and are handled below.
            if (jointIndex > -1 && jointIndex < 1000)
            {
                Jietou jt =  source.JieTous[jointIndex];
                // Only a hit joint whose type name contains "S" changes the end types: BM on the
                // first piece, and the joint's own type on the second.
                if (jt.Type.ToString().Contains("S"))
                {
                    shape1.RDbJT = MCGJ.BM;
                    shape2.LDbJT = source.JieTous[jointIndex].Type.ToString();
                }
            }

            int num = source.JieTous.Count;

            if (num > 0)
            {
                // If the only joint was the one hit, both pieces are left with no joints.
                if (!(source.JieTous.Count == 1 && jointIndex > -1 && jointIndex < 1000))
                {
                    if (jointIndex > -1 && jointIndex < 1000)
                    {
                        //一半一半 去掉重复的那很多
                        for (int i = 0; i < jointIndex; i++)
                        {
                            // A hit at index k gives joints 0..k−1 to the first piece and k+1..n−1
                            // to the second, dropping joint k. For example, 4 joints with k = 1
                            // give [0] and [2, 3].
                            shape1.JieTous.Add(source.JieTous[i]);
                        }

                        for (int i = jointIndex + 1; i < num; i++)
                        {
                            shape2.JieTous.Add(source.JieTous[i]);
                        }
                       
                    }
                    else if (jointIndex >= 1000)
                    {
                        //跳过那条不够距离的大洞
                        jointIndex = jointIndex - 1000;
                        // For a coded index, the first piece keeps joints before k. The second
                        // piece gets only joint k, with both distances set to EMenu.Current.Yccd
                        // and its joints recomputed; joints after k go to neither piece.
                        for (int i = 0; i < jointIndex; i++)
                        {
                            shape1.JieTous.Add(source.JieTous[i]);
                        }

                        if (jointIndex < num)
                        {
                            var jt = source.JieTous[jointIndex];//防止不空心

                            jt.Distance = EMenu.Current.Yccd;
                           
                            jt.Distance2 = jt.Distance;
                            shape2.JieTous.Add(jt);
                            Jietou.ComputeJt(shape2, false, true);
                        }
                            
                    }
                }
            }
            return new SteelShape[] {shape1,shape2};
        }
    }
}
