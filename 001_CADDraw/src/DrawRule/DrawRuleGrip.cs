/*
 * Customises AutoCAD grip editing for entities that carry this application's extended data. Both
 * overridden methods read the application's XData and take its first value after the application
 * name as a tag. The entity type and that tag choose a helper class (SteelShape, Q_LiJin, Q_SPJ,
 * PolyLineShape, LaGou, MuBanPolyline, MuBanSolid3d), which supplies or moves the custom grips.
 * When a grip moves, the helper's edit runs first. Then every EGrip is stripped from the
 * collection, the base overrule moves the grips that remain, and steel lines are rebuilt from
 * their updated XData.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using CADDraw.MoBan;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;

namespace CADDraw.DrawRule
{
    /// <summary>
    /// Entities without this application's XData are left to the base grip behaviour in both
    /// methods.
    /// </summary>
    public class DrawRuleGrip : GripOverrule
    {
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // GetXDataForApplication returns null when the entity has no XData registered under
            // AutoDraw.AppName, so only tagged entities reach the custom branches.
            ResultBuffer xData = entity.GetXDataForApplication(AutoDraw.AppName);
            if (xData == null)
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                return;
            }
            // Index 0 of the XData array holds the registered application name, so index 1 is the
            // tag. The unboxing cast only succeeds when that value is stored as a 16-bit integer.
            int num = (short)xData.AsArray()[1].Value;
            if (entity is Line)
            {
                switch (num)
                {
                    case 1:
                    case 6:
                    case 13:
                    case 14:
                        // Tags 1, 6, 13 and 14 are all treated as basic steel members built from a
                        // single Line.
                        new SteelShape((Line)entity, xData.AsArray()).GetGrips(grips);
                        break;
                }
            }
            if (entity is Line && num == 4)
            {
                new Q_LiJin((Line)entity, xData.AsArray()).AddGrips(grips);
            }
            if (entity is BlockReference && num == 3)
            {
                // For tag 3 block references, the base grips are added before the Q_SPJ grips. The
                // early return keeps the base grips from being appended a second time at the end
                // of the method.
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                new Q_SPJ((BlockReference)entity, xData.AsArray()).AddGrips(grips);
                return;
            }
            if (entity is Polyline && num == 17)
            {
                new PolyLineShape((Polyline)entity, xData.AsArray()).GetGripPoints(grips);
            }
            if (entity is Polyline && num == 19)
            {
                new LaGou((Polyline)entity, xData.AsArray()).Grips(grips);
            }
            if (entity is Polyline && (num == 40 || num == 42))
            {
                new MuBanPolyline((Polyline)entity, xData.AsArray()).GetVertexAt(grips);
            }
            if (entity is Solid3d && num == 51)
            {
                new MuBanSolid3d((Solid3d)entity, xData.AsArray()).AddGrip(grips);
            }
            // For every entity except tag 3 blocks, the base grips are appended after any custom
            // grips the helpers added.
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
        /// <summary>
        /// 对基本钢构件做拉伸后，修改对应的编辑点
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="grips"></param>
        /// <param name="offset"></param>
        /// <param name="bitFlags"></param>
        public override void MoveGripPointsAt(Entity entity, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // Any exception raised while moving grips is caught below and written to the command
            // line, so a failing helper does not stop the grip edit.
            try
            {
                ResultBuffer xDatRb = entity.GetXDataForApplication(AutoDraw.AppName);
                if (xDatRb == null) return;

                // Same tag lookup as in GetGripPoints.
                int Src_TagValue = (short)xDatRb.AsArray()[1].Value;
                // These stay at the origin unless the entity is a steel line. They keep the steel
                // shape's end points from before the move, so the post-move step below can measure
                // how far each end shifted.
                Point3d Src_startPoint = new Point3d();
                Point3d Src_endPoint = new Point3d();
                ObjectId id = entity.Id;
                // Only database-resident entities (with a valid ObjectId) get the type-specific
                // handling. For any other entity, only the EGrip removal and the base move further
                // down run.
                if (id.IsValid)
                {
                    if (entity is Line)
                    {
                        switch (Src_TagValue)
                        {
                            case 1:
                            case 6:
                            case 13:
                            case 14:
                                SteelShape Src_Shape = new SteelShape(entity as Line, entity.GetXDataForApplication(AutoDraw.AppName).AsArray());
                                Src_startPoint = Src_Shape.startPoint;
                                Src_endPoint = Src_Shape.endPoint;
                                // The start and end points are read before MoveGrips is called, so
                                // they hold the pre-move geometry.
                                Src_Shape.MoveGrips(grips, offset);
                                break;
                        }
                    }
                    if (entity is Line && Src_TagValue == 4)
                    {
                        Q_LiJin shape = new Q_LiJin(entity as Line, xDatRb.AsArray());
                        shape.MoveGrips(grips, offset);
                    }

                    //---图形拉伸时，再次计算编辑点，并改变对应的属性值
                    if (entity is BlockReference && Src_TagValue == 3)
                    {
                        // The block is edited only when the first grip being moved is an EGrip,
                        // meaning one of the custom grips Q_SPJ added.
                        if (grips.Count > 0 && grips[0] is EGrip)
                        {
                            BlockReference blkRef = entity as BlockReference;
                            Q_SPJ q_SPJ = new Q_SPJ(blkRef, xDatRb.AsArray());
                            Document doc = CADDraw.Tool.Tools.WorkingDocument;
                            // The document is locked because the block definition is modified from
                            // inside a grip callback, outside a normal command context.
                            using (DocumentLock moc = doc.LockDocument())
                            {
                            using (Transaction transaction = CADDraw.Tool.Tools.WorkingTransaction())
                            {
                                EGrip PickGrip = grips[0] as EGrip;


                                BlockTable blockTable = CADDraw.Tool.BlockTools.WorkingBlockTable(transaction);
                                // The shared block definition is opened for write, so every
                                // reference to this block name sees the changed geometry.
                                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[blkRef.Name], OpenMode.ForWrite) as BlockTableRecord;


                                //计算该梯 的Y方向对应的原编辑点
                                Point3d OldPt = PickGrip.GripPoint;
                                Point3d OldInsertPt = blkRef.Position;
                                // Subtracting the insertion point gives the grip position relative
                                // to the block origin. This only undoes translation: rotation and
                                // scale of the reference are not removed. For example, a grip at
                                // (1200,300,0) on a block inserted at (1000,0,0) gives
                                // (200,300,0).
                                Point3d UnitVector = OldPt.Add(-OldInsertPt.GetAsVector());
                                foreach (ObjectId objId in blockTableRecord)
                                {
                                    Entity _entity = transaction.GetObject(objId, OpenMode.ForWrite) as Entity;

                                    if (_entity is Line)
                                    {
                                        Line l = _entity as Line;
                                        // Lines for which the second value returned by
                                        // GetPerpendicularFoot is 500 or more are skipped, so only
                                        // lines near the picked grip are considered.
                                        if (Tools.GetPerpendicularFoot(UnitVector, l.StartPoint, l.EndPoint, 701).Item2 >= 500) continue;

                                        // XData index 18 of each line in the block holds the
                                        // identifier that is matched against the grip's Tag2.
                                        string lineGUID = l.GetXDataForApplication(AutoDraw.AppName).AsArray()[18].Value.ToString();
                                        if (PickGrip.Tag2 == lineGUID)
                                        {
                                            ResultBuffer xDatRb1 = l.GetXDataForApplication(AutoDraw.AppName);
                                            SteelShape Src_steel = new SteelShape(l, xDatRb1.AsArray());
                                            // Only the line whose identifier equals Tag2 has its
                                            // stored attributes updated with the offset.
                                            Src_steel.MoveGrips(grips, offset); //--将被拉伸的那段线段的属性更新了
                                        }

                                    }
                                    else if (_entity is DBText && PickGrip.Tag == ConstParameter.MarkLeaderText)
                                    {
                                        // AttributeDefinition derives from DBText, so it is
                                        // excluded here to keep attribute definitions in place.
                                        if (_entity is AttributeDefinition) continue;

                                        DBText text = _entity as DBText;

                                        text.Position = text.Position.Add(offset);
                                        // The alignment point is shifted only when it is not the
                                        // origin, so texts whose alignment point is at the origin
                                        // keep it there.
                                        if (text.AlignmentPoint != Point3d.Origin)
                                        {
                                            text.AlignmentPoint = text.AlignmentPoint.Add(offset);
                                        }

                                        // Q_SPJ's stored text position is advanced together with
                                        // each text moved, and is written back by UpdateXData at
                                        // the end of the transaction.
                                        q_SPJ.TextPoint = q_SPJ.TextPoint.Add(offset);

                                    }
                                }

                                if (PickGrip.Tag == ConstParameter.BodyEndPoint)
                                {
                                    foreach (ObjectId objId in blockTableRecord)
                                    {
                                        Entity _entity = transaction.GetObject(objId, OpenMode.ForWrite) as Entity;

                                        if (_entity is Line)
                                        {
                                            Line l = _entity as Line;
                                            // Only lines passing within a tolerance of 10 from the
                                            // block-relative grip point are candidates.
                                            if (!Tools.IsPointOnLine(UnitVector, l.StartPoint, l.EndPoint, 10)) continue;

                                            Vector3d OldBianHuaVector = l.EndPoint - l.StartPoint;
                                            Vector3d VectorUnit = OldBianHuaVector.GetNormal();


                                            // The drag offset is projected onto the line's
                                            // direction in the XY plane. For example, a line along
                                            // +X dragged by (30,40,0) gives 30, so the start point
                                            // slides 30 along the line and the end stays fixed.
                                            double BianHuaValue = VectorUnit.X * offset.X + VectorUnit.Y * offset.Y;

                                            string lineGUID = l.GetXDataForApplication(AutoDraw.AppName).AsArray()[18].Value.ToString();
                                            if (PickGrip.Tag2 == lineGUID)
                                            {
                                                l.StartPoint = l.StartPoint + BianHuaValue * VectorUnit;
                                                // After the matching line is changed, the loop
                                                // stops, so at most one line is stretched per move.
                                                break;
                                            }

                                        }

                                    }
                                }
                                else if (PickGrip.Tag == ConstParameter.BodyEndPointMove)
                                {
                                    foreach (ObjectId objId in blockTableRecord)
                                    {
                                        Entity _entity = transaction.GetObject(objId, OpenMode.ForWrite) as Entity;

                                        if (_entity is Line)
                                        {
                                            Line l = _entity as Line;
                                            if (!Tools.IsPointOnLine(UnitVector, l.StartPoint, l.EndPoint, 10)) continue;

                                            Vector3d OldBianHuaVector = l.EndPoint - l.StartPoint;
                                            Vector3d VectorUnit = OldBianHuaVector.GetNormal();


                                            double BianHuaValue = VectorUnit.X * offset.X + VectorUnit.Y * offset.Y;

                                            string lineGUID = l.GetXDataForApplication(AutoDraw.AppName).AsArray()[18].Value.ToString();
                                            if (PickGrip.Tag2 == lineGUID)
                                            {
                                                // Mirrors the BodyEndPoint branch, but only the end
                                                // point moves along the line direction.
                                                l.EndPoint = l.EndPoint + BianHuaValue * VectorUnit;
                                                break;
                                            }

                                        }

                                    }
                                }
                                else if (PickGrip.Tag == ConstParameter.LadderWidthChange)
                                {
                                    foreach (ObjectId objId in blockTableRecord)
                                    {
                                        Entity _entity = transaction.GetObject(objId, OpenMode.ForWrite) as Entity;

                                        if (_entity is Line)
                                        {
                                            Line l = _entity as Line;
                                            if (!Tools.IsPointOnLine(UnitVector, l.StartPoint, l.EndPoint, 10)) continue;

                                            Vector3d OldBianHuaVector = l.EndPoint - l.StartPoint;
                                            OldBianHuaVector = OldBianHuaVector.GetNormal();
                                            // The direction is turned 90° about Z, so the
                                            // projection measures sideways movement. For a line
                                            // along +X, the normal is (0,1,0), and an offset of
                                            // (30,40,0) moves both ends 40 in Y.
                                            Vector3d VectorUnit = OldBianHuaVector.RotateBy(Math.PI / 2, Vector3d.ZAxis);


                                            double BianHuaValue = VectorUnit.X * offset.X + VectorUnit.Y * offset.Y;

                                            string lineGUID = l.GetXDataForApplication(AutoDraw.AppName).AsArray()[18].Value.ToString();
                                            if (PickGrip.Tag2 == lineGUID)
                                            {
                                                l.StartPoint = l.StartPoint + BianHuaValue * VectorUnit;
                                                // Both end points move by the same amount, so the
                                                // matched line is translated parallel to itself and
                                                // keeps its length.
                                                l.EndPoint = l.EndPoint + BianHuaValue * VectorUnit;
                                                break;
                                            }

                                        }

                                    }
                                }

                                // The updated Q_SPJ state is written to the block reference's
                                // XData before the commit, inside the same transaction as the
                                // geometry changes.
                                q_SPJ.UpdateXData(transaction);

                                transaction.Commit();
                            }
                            }
                        }
                    }

                    //----//---- 以上为梯绘制的设置



                    if (entity is Polyline && Src_TagValue == 19)
                    {
                        // The remaining tagged types delegate moving entirely to their helper
                        // classes.
                        new LaGou((Polyline)entity, entity.GetXDataForApplication(AutoDraw.AppName).AsArray()).MoveGripPoints(grips, offset);
                    }
                    if (entity is Polyline && Src_TagValue == 17)
                    {
                        new PolyLineShape((Polyline)entity, entity.GetXDataForApplication(AutoDraw.AppName).AsArray()).MoveGripPoints(grips, offset);
                    }
                    if (entity is Polyline && (Src_TagValue == 40 || Src_TagValue == 42))
                    {
                        new MuBanPolyline((Polyline)entity, entity.GetXDataForApplication(AutoDraw.AppName).AsArray()).MoveGripPointsAt(grips, offset);
                    }
                    if (entity is Solid3d && Src_TagValue == 51)
                    {
                        new MuBanSolid3d((Solid3d)entity, entity.GetXDataForApplication(AutoDraw.AppName).AsArray()).MoveGrip(grips, offset);
                    }
                    else if (entity is Line && Src_TagValue == 5)
                    {
                        // Tag 5 lines are moved here by the base overrule. The later base call
                        // excludes tag 5, so they are not moved twice.
                        base.MoveGripPointsAt(entity, grips, offset, bitFlags);
                    }
                }

                // Custom EGrips have already been handled above and are removed before the base
                // move. The loop runs from the end, so removing an item does not shift the indices
                // still to be visited.
                int i = grips.Count - 1;
                for (; i >= 0; i--)
                {
                    if (grips[i] is EGrip)
                    {
                        grips.Remove(grips[i]);
                    }
                }
                // The base move runs only when ordinary grips remain after the removal.
                if (grips.Count > 0 && Src_TagValue != 5)
                {
                    base.MoveGripPointsAt(entity, grips, offset, bitFlags);
                }
                // The entity id is read again, so the post-move rebuild also applies only to
                // database-resident entities.
                id = entity.Id;
                if (id.IsValid)
                {
                    if (entity is Line)
                    {
                        switch (Src_TagValue)
                        {
                            case 1:
                            case 6:
                            case 13:
                            case 14:
                                {
                                    Line l = (Line)entity;
                                    ResultBuffer desXDatRb = l.GetXDataForApplication(AutoDraw.AppName);
                                    SteelShape Des_Shape = new SteelShape(l, desXDatRb.AsArray());
                                    // The shape is rebuilt from the XData as it stands after the
                                    // move, and its BreakHeight is set to 10 before the end-point
                                    // comparison.
                                    Des_Shape.BreakHeight = 10;
                                    // If both ends shifted by more than 10 from their pre-move
                                    // positions, the whole member was dragged and MoveDiagonal
                                    // handles it. If only one end shifted beyond 10, the member
                                    // was stretched: the joints are recomputed and the line is
                                    // redrawn. If neither end moved that far, nothing is redone.
                                    if (Src_startPoint.DistanceTo(Des_Shape.startPoint) > 10 && Src_endPoint.DistanceTo(Des_Shape.endPoint) > 10)
                                    {
                                        Des_Shape.MoveDiagonal(grips, offset);
                                    }
                                    else if (Src_startPoint.DistanceTo(Des_Shape.startPoint) > 10 || Src_endPoint.DistanceTo(Des_Shape.endPoint) > 10)
                                    {
                                        Jietou.ComputeJt(Des_Shape, true, true);
                                        using (Transaction transaction = CADDraw.Tool.Tools.WorkingTransaction())
                                        {
                                            // GetLine runs inside its own transaction, which is
                                            // committed so the redrawn geometry is kept.
                                            Des_Shape.GetLine(false, -1);
                                            transaction.Commit();
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception is reported only by its message, and the grip edit continues
                // without rethrowing.
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }
    }
}
