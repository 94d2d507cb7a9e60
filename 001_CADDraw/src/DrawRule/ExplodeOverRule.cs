/*
 * Replaces AutoCAD's explode and move/copy behaviour for entities tagged with this application's
 * extended data. Both overrides read the tag list stored under AutoDraw.AppName and branch on the
 * short code in its second entry. Each branch hands the entity and its tag list to a shape class,
 * which either builds the exploded pieces or adjusts the entity. Explode erases the source once a
 * branch has produced pieces and otherwise falls back to the default explode. TransformBy always
 * finishes with the default transform.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Shape;
using System;
using System.Collections.Generic;

namespace CADDraw.DrawRule
{
    public class ExplodeOverRule : TransformOverrule
    {

        /// <summary>
        /// 对实体进行运行命令操作
        /// </summary>
        /// <param name="entity">要分解的实体</param>
        /// <param name="entitySet">返回实体集合</param>
        public override void Explode(Entity entity, DBObjectCollection entitySet)
        {
            // Stays false unless a recognised branch finishes, so an exception anywhere in the try
            // block also leads to the default explode below.
            var handled = false;
            try
            {
                if (entity.XData != null)
                {
                    var tvs = entity.GetXDataForApplication(AutoDraw.AppName).AsArray();
                    if (tvs != null)
                    {
                        // Opened for write because the Erase call at the end of a handled branch
                        // requires it.
                        entity.UpgradeOpen();
                        var res = false;
                        // The code is unboxed as a short, so a tag list with fewer than two
                        // entries or another value type there throws; the empty catch then leaves
                        // the default explode to run.
                        int type = (short)tvs[1].Value;
                        if (entity is Line && (type == 1 || type == 6 || type == 13 || type == 14))
                        {
                            new SteelShape(entity as Line, tvs).Explode(entitySet);
                            res = true;
                        }
                        else if (entity is Polyline && (type == 17 || type == 19 || type == 22 || type == 42))
                        {
                            if (type == 17)
                            {
                                new PolyLineShape(entity as Polyline, tvs).WorldDraw(entitySet);
                            }
                            else if (type == 42)
                            {
                                new MoBan.MuBanPolyline(entity as Polyline, tvs).WorldDraw1(entitySet);
                            }
                            else
                            {
                                new LaGou(entity as Polyline, tvs).SetToDBC(entitySet);
                            }

                            // Only the first Polyline the shape class put into entitySet is
                            // written straight to the drawing in blue and taken out of the set.
                            // The break right after the removal keeps the shifted indexes from
                            // mattering, and any remaining pieces go back to AutoCAD as the
                            // explode result.
                            using (Transaction trans = Tool.Tools.WorkingTransaction())
                            {
                                for (int i = 0; i < entitySet.Count; i++)
                                {
                                    if (entitySet[i] is Polyline)
                                    {
                                        Tool.Tools.AddEntity(trans, (Polyline)entitySet[i], ConstColor.CONST_BLUE);
                                        entitySet.Remove(entitySet[i]);
                                        break;
                                    }
                                }
                                trans.Commit();
                            }
                            res = true;
                        }
                        else if (entity is Line && type == 4)
                        {
                            new Q_LiJin(entity as Line, tvs).CollectEntities(entitySet);
                            res = true;
                        }
                        else
                        if (entity is Line && type == 18)
                        {
                            new GuJin(entity as Line, tvs).Explode(entitySet);
                            res = true;
                        }
                        else
                        if (entity is DBText dBText)
                        {
                            if (type == 15 || type == 16)
                            {
                                if (type == 15 || type == 16)
                                {
                                    // Text pieces are not returned as explode output: every piece
                                    // is added to the drawing in yellow and the set is then
                                    // cleared, so only the erase of the source text follows. A
                                    // DBText with any other code leaves res false and gets the
                                    // default explode.
                                    DrawRuleText.DrawText(dBText, null, entitySet);
                                    using (Transaction trans = Tool.Tools.WorkingTransaction())
                                    {
                                        for (int i = 0; i < entitySet.Count; i++)
                                        {
                                            Tool.Tools.AddEntity(trans, (Entity)entitySet[i], ConstColor.CONST_YELLOW);
                                        }
                                        trans.Commit();
                                    }
                                    entitySet.Clear();
                                    res = true;
                                }
                            }
                        }

                        // Pieces still in entitySet take the source entity's layer before AutoCAD
                        // receives them, and the source is erased so it is replaced rather than
                        // duplicated.
                        if (res)
                        {
                            handled = true;
                            foreach (Entity item in entitySet)
                            {
                                item.Layer = entity.Layer;
                            }
                            entity.Erase();
                        }
                    }
                }
            }
            catch
            {
            }
            if (!handled)
            {
                base.Explode(entity, entitySet);
            }
        }

        /// <summary>
        /// 控制实体的移动或拷贝
        /// </summary>
        /// <param name="entity">移动实体</param>
        /// <param name="transform">移动矩阵</param>
        public override void TransformBy(Entity entity, Matrix3d transform)
        {
            try
            {
                // Shape-specific handling runs only while Attributes.EMenu.Current.IsMove is 0;
                // any other value, or an entity without extended data, gets only the default
                // transform at the end.
                if (entity.XData != null && Attributes.EMenu.Current.IsMove == 0)
                {
                    var tvs = entity.GetXDataForApplication(AutoDraw.AppName).AsArray();
                    // Returning here stops the default transform from being applied a second time
                    // by the call at the end of the method.
                    if (tvs == null)
                    {
                        base.TransformBy(entity, transform);
                        return;
                    }
                    int type = (short)tvs[1].Value;
                    // Shape classes get the matrix before the default transform moves the entity
                    // itself; unlisted codes are moved by the default transform alone.
                    if (entity is Line)
                    {
                        switch (type)
                        {
                            case 1:
                            case 6:
                            case 13:
                            case 14:
                                new SteelShape(entity as Line, tvs).TransformDiagonal(transform);
                                break;
                            default:
                                break;
                        }
                    }
                    else if (entity is DBText)
                    {
                        if (type == 21 || type == 22)
                        {
                            new Ban_JianBan((DBText)entity, tvs).catch_zbzh(transform);
                        }
                    }
                    else if (entity is Polyline entity1 && type == 17)
                    {
                        new PolyLineShape(entity1, tvs).TransformRange(transform);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            base.TransformBy(entity, transform);
        }
    }
}
