/*
 * Renames and splits rebar groups drawn by the plugin, where each entity is recognised by its
 * xdata for AutoDraw.AppName. AddPrefixSuffix asks for a selection again and again. Each round it
 * sorts the tagged lines, texts, block references and polylines by the type code stored as the
 * second xdata item. It then changes every number with a prefix, a suffix or a removal and redraws
 * the shapes in a shifted colour inside one transaction. ZhaKai splits a single picked group: a
 * line or polyline is divided between the original and a copy placed by dragging, and the two
 * block kinds have their definitions rebuilt with the picked bars split. CloneSteel and
 * ClonePolyLineShape halve the count, adjust joints and end gaps, run the drag, and return the new
 * entity or null if the drag is cancelled; the caller adds it and commits.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Web.Script.Serialization;
//窗体的别名    
using WinFormApp = System.Windows.Forms.Application;
//CAD的别名    
using CadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

using CADDraw.Shape;
using CADDraw.DrawRule;
using CADDraw.Tool;
using CADDraw.Attributes;

namespace CADDraw.Control
{
    public partial class ToolCenter : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The mode is chosen from the first character of fix, so fix must hold at least one
        /// character.
        /// </summary>
        public void AddPrefixSuffix(string fix)
        {
            // The filter matches only on the registered application name, so any entity the plugin
            // tagged can be picked; the type code is sorted out later.
            SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName) });
            PromptSelectionOptions opt = new PromptSelectionOptions();
            opt.MessageForAdding = "\n选择对象[" + fix + "]：";
            PromptSelectionResult result = Tools.WorkingEditor.GetSelection(opt, filter);
            if (result.Status != PromptStatus.OK)
            {
                return;
            }
            SelectionSet selSet = result.Value;
            if (selSet.Count == 0)
            {
                return;
            }
            // There is one list per shape kind. The lists are filled in the loop and processed
            // only after it, once the shared colour is known.
            List<SteelShape> steels = new List<SteelShape>();
            List<SteelShape> steels2 = new List<SteelShape>();
            List<Ban_FenBuJin> neiZhiJins = new List<Ban_FenBuJin>();
            List<Ban_FenBuJin> xiaZhiJins = new List<Ban_FenBuJin>();
            List<Q_SPJ> spjs = new List<Q_SPJ>();
            List<Q_LiJin> liJins = new List<Q_LiJin>();
            List<JC_ChengTai> chengTais = new List<JC_ChengTai>();
            List<PolyLineShape> plines = new List<PolyLineShape>();
            using (Transaction trans = Tools.WorkingTransaction())
            {
                // -1 means no colour has been taken yet.
                int colorIndex = -1;
                for (int k = 0; k < selSet.Count; k++)
                {
                    DBObject obj = trans.GetObject(selSet[k].ObjectId, OpenMode.ForWrite);
                    ResultBuffer rb = obj.GetXDataForApplication(AutoDraw.AppName);
                    if (rb == null)
                    {
                        continue;
                    }
                    // The second xdata value is the shape type code and picks the wrapper class. A
                    // code not listed for an entity's kind is skipped, but that entity can still
                    // set the colour.
                    var xType = (Int16)rb.AsArray()[1].Value;
                    if (obj is Line ln)
                    {
                        if (xType == 1 || xType == 6 || xType == 14)
                        {
                            steels.Add(new SteelShape(ln, rb.AsArray()));
                        }
                        else if (xType == 13)
                        {
                            steels2.Add(new SteelShape(ln, rb.AsArray()));
                        }
                        else if (xType == 4)
                        {
                            liJins.Add(new Q_LiJin(ln, rb.AsArray()));
                        }
                        // Only the first recognised entity's colour counts. The % 7 folds index
                        // numbers into 0..6; for example, ByLayer (256) gives 4.
                        if (colorIndex == -1)
                        {
                            colorIndex = ln.ColorIndex % 7;
                        }
                    }
                    else if (obj is DBText txt)
                    {
                        if (xType == 15)
                        {
                            neiZhiJins.Add(new Ban_FenBuJin(txt, rb.AsArray()));
                        }
                        else if (xType == 16)
                        {
                            xiaZhiJins.Add(new Ban_FenBuJin(txt, rb.AsArray()));
                        }
                        if (colorIndex == -1)
                        {
                            colorIndex = txt.ColorIndex % 7;
                        }
                    }
                    else if (obj is BlockReference br)
                    {
                        if (xType == 3)
                        {
                            spjs.Add(new Q_SPJ(br, rb.AsArray()));
                        }
                        else if (xType == 6)
                        {
                            // Unlike the other wrappers, JC_ChengTai is built here from the
                            // transaction and the reference, not from the xdata array.
                            chengTais.Add(new JC_ChengTai(trans, br));
                        }
                        if (colorIndex == -1)
                        {
                            // For a block, the colour comes from the first entity in its
                            // definition rather than from the reference.
                            BlockTable bt = BlockTools.WorkingBlockTable(trans);
                            BlockTableRecord btr = trans.GetObject(bt[br.Name], OpenMode.ForWrite) as BlockTableRecord;
                            foreach (ObjectId id in btr)
                            {
                                colorIndex = (trans.GetObject(id, OpenMode.ForWrite) as Entity).ColorIndex % 7;
                                break;
                            }
                        }
                    }
                    else if (obj is Polyline pl && xType == 17)
                    {
                        plines.Add(new PolyLineShape(pl, rb.AsArray()));
                        if (colorIndex == -1)
                        {
                            colorIndex = pl.ColorIndex % 7;
                        }
                    }
                }

                // Steps to the next colour: 0 to 1, 1 to 2, 2 to 3, 3 to 4, 4 and 5 to 6, and 6 to
                // 1. If nothing set a colour, -1 becomes 0.
                if (colorIndex > 5)
                {
                    colorIndex -= 5;
                }
                else if (colorIndex == 4)
                {
                    colorIndex = 6;
                }
                else
                {
                    colorIndex += 1;
                }

                //1:前缀 2:后缀 3:移除
                int mode;
                // For example, fix "-A" appends A, "/A" strips every A, and "A" or any other
                // leading character is prepended whole.
                if (fix[0] == '-')
                {
                    mode = 2;
                }
                else if (fix[0] == '/')
                {
                    mode = 3;
                }
                else
                {
                    mode = 1;
                }
                string text = mode == 1 ? fix : fix.Substring(1);

                string ApplyFix(string old)
                {
                    if (mode == 1)
                    {
                        return text + old;
                    }
                    if (mode == 2)
                    {
                        return old + text;
                    }
                    // Removal uses string.Replace, so every occurrence of text in the number is
                    // dropped, not just a leading or trailing one.
                    return old.Replace(text, "");
                }

                // Each wrapper gets its new number and is redrawn with the shared colour. The two
                // slab bar lists pass different label texts to BuildText.
                foreach (var ban in neiZhiJins)
                {
                    ban.BianHao = ApplyFix(ban.BianHao);
                    ban.BuildText("分", colorIndex);
                }
                foreach (var ban in xiaZhiJins)
                {
                    ban.BianHao = ApplyFix(ban.BianHao);
                    ban.BuildText("温", colorIndex);
                }
                foreach (var steel in steels)
                {
                    steel.BH = ApplyFix(steel.BH);
                    steel.GetLine(false, colorIndex);
                }
                foreach (var steel in steels2)
                {
                    steel.BH = ApplyFix(steel.BH);
                    steel.GetLine(false, colorIndex);
                }
                // For Q_SPJ, the number is written back to the xdata before the block text and
                // colour are refreshed.
                foreach (var spj in spjs)
                {
                    string number = ApplyFix(spj.Number);
                    spj.Number = number;
                    spj.UpdateXData(trans);
                    spj.UpdateTextAndColor(trans, number, colorIndex);
                }
                foreach (var jc in chengTais)
                {
                    jc.BH = ApplyFix(jc.BH);
                    jc.ReplaceTextAndBlock(trans, colorIndex);
                }
                foreach (var shp in plines)
                {
                    shp.BH = ApplyFix(shp.BH);
                    shp.UpdatePolyline(false, colorIndex);
                }
                trans.Commit();
            }
            // Runs the whole command again with the same fix. The chain ends only through the
            // early returns when the selection is cancelled or empty.
            AddPrefixSuffix(fix);
        }

        /// <summary>
        /// Registered as the ZhaKai command. The picked entity's type code chooses one of four
        /// split paths. For block-based shapes, the pick point also decides which bars inside the
        /// block are split. Every edit shares one transaction on the locked document, and it is
        /// committed even when nothing was split.
        /// </summary>
        [CommandMethod("ZhaKai")]
        public void ZhaKai()
        {
            PromptEntityOptions opt = new PromptEntityOptions("请选择需要拆分的钢筋（线或线组合）或吊筋（圈梁钢筋）：");
            opt.SetRejectMessage("请选择线或多段线或钢筋构件");
            opt.AddAllowedClass(typeof(Line), true);
            opt.AddAllowedClass(typeof(Polyline), true);
            opt.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult result = Tools.WorkingEditor.GetEntity(opt);
            if (result.Status == PromptStatus.OK)
            {
                using (Tools.WorkingDocument.LockDocument())
                using (Transaction trans = Tools.WorkingTransaction())
                {
                    // ObjectId.GetObject opens through the top transaction, so the lock and the
                    // transaction above must exist before this call.
                    Entity ent = result.ObjectId.GetObject(OpenMode.ForWrite) as Entity;
                    ResultBuffer rb1 = ent.GetXDataForApplication(AutoDraw.AppName);
                    if (rb1 != null)
                    {
                        var xType = (Int16)rb1.AsArray()[1].Value;
                        if (ent is Line ln && (xType == 1 || xType == 6 || xType == 13 || xType == 14))
                        {
                            SteelShape steel = new SteelShape(ln, rb1.AsArray());
                            // SL is the bar count; a single bar cannot be halved, so nothing is
                            // done.
                            if (steel.SL > 1)
                            {
                                // A zero vector, because a free line is already in drawing
                                // coordinates.
                                Line newLine = ToolCenter.CloneSteel(trans, ent, steel, new Vector3d());
                                Tools.AddEntity(trans, newLine,ent.Layer);
                            }
                        }
                        else if (ent is Polyline pl && xType == 17)
                        {
                            PolyLineShape shp = new PolyLineShape(pl, rb1.AsArray());
                            if (shp.SL > 1)
                            {
                                Polyline pLine = ClonePolyLineShape(shp);
                                Tools.AddEntity(trans, pLine, ent.Layer);
                                // Rewrites the original polyline, whose SL was lowered by
                                // ClonePolyLineShape.
                                shp.UpdatePolyline(false, -1);
                            }
                        }
                        else if (ent is BlockReference br)
                        {
                            if (xType == 3)
                            {
                                Q_SPJ jxWall = new Q_SPJ(br, rb1.AsArray());
                                // Nothing is rebuilt when the wrapper holds no block reference.
                                if(jxWall.BlockRef!=null)
                                {
                                    BlockTable bt = BlockTools.WorkingBlockTable(trans);
                                    using (BlockTableRecord dyBlockRecord = trans.GetObject(bt[jxWall.BlockRef.Name], OpenMode.ForWrite) as BlockTableRecord)
                                    {
                                        // offV is a pure translation from definition coordinates
                                        // to drawing coordinates.
                                        var offV = jxWall.BlockRef.Position - dyBlockRecord.Origin;
                                        List<Entity> vs = new List<Entity>();
                                        foreach (ObjectId id1 in dyBlockRecord)
                                        {
                                            var ss = (trans.GetObject(id1, OpenMode.ForWrite) as Entity);

                                            if (ss is Line ln1)
                                            {
                                                ResultBuffer rb = ln1.GetXDataForApplication(AutoDraw.AppName);
                                                SteelShape steel = new SteelShape(ln1, rb.AsArray());
                                                // A bar counts as picked when its shifted 2D segment
                                                // passes within 50 drawing units of the pick point.
                                                // Several close bars can each be split, each with
                                                // its own drag.
                                                if (Math.Abs((new LineSegment2d(Tools.ToPoint2d(steel.startPoint  + offV), Tools.ToPoint2d(steel.endPoint + offV)).GetDistanceTo(Tools.ToPoint2d(result.PickedPoint)))) < 50)
                                                {
                                                    Line newLine = ToolCenter.CloneSteel(trans, ent, steel, offV);
                                                    if (newLine != null)
                                                    {
                                                        steel.GetLine(false, -1);//删除当前区域的原钢筋
                                                        vs.Add(steel.GetLine(true, -2));//将处理前的钢筋添加到集合
                                                        vs.Add(newLine);
                                                    }
                                                }
                                                else//非当前区域的钢筋
                                                {
                                                    vs.Add(steel.GetLine(true, -2));
                                                }
                                            }
                                            else if(ss is DBText txt)
                                            {
                                                vs.Add(txt.Clone() as DBText);
                                            }
                                            // Each definition entity is erased after being copied
                                            // into vs, because the definition is rebuilt from vs
                                            // alone.
                                            ss.Erase(true);
                                        }
                                        dyBlockRecord.Erase(true);

                                        jxWall.BlockRef.Erase(true);
                                        // The new definition is built from vs, whose entities stay
                                        // in definition coordinates, and then a fresh reference is
                                        // inserted.
                                        jxWall.BlockDefId = BlockTools.AddBlockTableRecord(Tools.WorkingDatabase, trans, vs);
                                        jxWall.InsertBlock();
                                        jxWall.BlockRef.Dispose();
                                    }
                                }
                            }
                            else if (xType == 6)
                            {
                                JC_ChengTai jc = new JC_ChengTai(br, rb1.AsArray());
                                var tr = jc.mBr;
                                if (tr != null)
                                {
                                    BlockTable bt = BlockTools.WorkingBlockTable(trans);
                                    using (BlockTableRecord dyBlockRecord = trans.GetObject(bt[tr.Name], OpenMode.ForWrite) as BlockTableRecord)
                                    {
                                        // Uses the same per-bar split as the Q_SPJ branch, but
                                        // here the collected entities are moved into drawing
                                        // coordinates before the JC_ChengTai is rebuilt.
                                        var offV = tr.Position - dyBlockRecord.Origin;
                                        List<Entity> vs = new List<Entity>();
                                        string xmBH = "";
                                        foreach (ObjectId id1 in dyBlockRecord)
                                        {
                                            var ss = (trans.GetObject(id1, OpenMode.ForWrite) as Entity);

                                            if (ss is Line ln1)
                                            {
                                                ResultBuffer rb = ln1.GetXDataForApplication(AutoDraw.AppName);
                                                SteelShape steel = new SteelShape(ln1, rb.AsArray());
                                                if (Math.Abs((new LineSegment2d(Tools.ToPoint2d(steel.startPoint + offV), Tools.ToPoint2d(steel.endPoint + offV)).GetDistanceTo(Tools.ToPoint2d(result.PickedPoint)))) < 50)
                                                {
                                                    Line newLine = ToolCenter.CloneSteel(trans, ent, steel, offV);
                                                    if (newLine != null)
                                                    {
                                                        steel.GetLine(false, -1);//删除当前区域的原钢筋
                                                        vs.Add(steel.GetLine(true, -2));//将处理前的钢筋添加到集合
                                                        vs.Add(newLine);
                                                    }
                                                }
                                                else//非当前区域的钢筋
                                                {
                                                    vs.Add(steel.GetLine(true, -2));
                                                }
                                            }
                                            else if (ss is DBText txt)
                                            {
                                                // The last text found in the definition becomes the
                                                // number of the rebuilt block.
                                                xmBH = txt.TextString;
                                                vs.Add(txt.Clone() as DBText);
                                            }
                                            ss.Erase(true);
                                        }
                                        var newBasePoint = dyBlockRecord.Origin;
                                        dyBlockRecord.Erase(true);

                                        tr.Erase(true);

                                        // Moves every copy by offV into drawing coordinates, to
                                        // match the base point of origin plus offV passed below.
                                        foreach (var item in vs)
                                        {
                                            item.TransformBy(Matrix3d.Displacement(offV));
                                        }
                                        var newjc = new JC_ChengTai(vs, newBasePoint+ offV, xmBH);
                                        newjc.CreateBlock();
                                        newjc.InsertBlock();
                                        tr.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    trans.Commit();
                }

                // Runs the timer handler at once, after the split has been committed.
                timer2_Tick(this, new EventArgs());
            }
        }

        /// <summary>
        /// Splits a polyline bar group. The original keeps the larger half of SL, while a copy
        /// takes the rest, is drawn one colour step on, and is dragged sideways into place. Returns
        /// null if the drag is cancelled; by then the original's SL in memory has already been
        /// lowered.
        /// </summary>
        public static Polyline ClonePolyLineShape(PolyLineShape steel)
        {
            PolyLineShape newsteel = steel.CopyShape();

            // For example, SL 5 gives the original 3 (2.5 + 0.51 truncated) and the copy 2; SL 4
            // gives 2 and 2, so the total is kept.
            steel.SL =(int)( (steel.SL / 2f)+0.51f);
            newsteel.SL = newsteel.SL / 2;

            // The same colour step as in AddPrefixSuffix: 6 to 1, 4 to 6, and every other value
            // plus one.
            int clrIndex = steel.mPoly.ColorIndex % 7;
            if (clrIndex > 5)
            {
                clrIndex = 1;
            }
            else if (clrIndex == 4)
            {
                clrIndex = 6;
            }
            else
            {
                clrIndex += 1;
            }
            var ent = newsteel.UpdatePolyline(false, clrIndex);
            SteelShape_Jig jig = new SteelShape_Jig(newsteel);
            var dResult = Tools.WorkingEditor.Drag(jig);//设置钢筋第二个画点的位置
            if (dResult.Status != PromptStatus.OK)
            {
                return null;
            }

            var v1 = newsteel.endPoint - newsteel.startPoint;
            Vector3d NewNormal = Tools.RotateLeft90(v1.GetNormal());
            Vector3d v0 = new Vector3d();
            Vector3d v2 = jig.Value - Tools.MidPoint(steel.startPoint + v0, steel.endPoint + v0);

            // dd is the dot product of the drag offset with the bar's normal in XY, which is the
            // signed perpendicular distance. The copy therefore moves only across the bar, never
            // along it.
            double dd = (v2.X * NewNormal.X + v2.Y * NewNormal.Y);

            Matrix3d transform = Matrix3d.Displacement(NewNormal * dd);//新的向量偏移

            bool hasJT = false;
            // Each vertex is moved, and its PolyVector is rebuilt from the new point and bulge
            // while keeping its joints and SuoChi.
            for (int i = 0; i < newsteel.mPoly.NumberOfVertices; i++)
            {
                newsteel.mPoly.SetPointAt(i, Tools.ToPoint2d(newsteel.mPoly.GetPoint3dAt(i).TransformBy(transform)));
                newsteel.vectors[i] = new PolyVector(newsteel.mPoly.GetPoint3dAt(i),
                    newsteel.mPoly.GetBulgeAt(i), newsteel.vectors[i].jietous, newsteel.vectors[i].SuoChi);
                if (newsteel.vectors[i].jietous.Count > 0)
                {
                    hasJT = true;
                }
            }

            // Joint positions are recomputed and the copy redrawn only if at least one vertex
            // carries joints.
            if (hasJT)
            {
                Jietou.ComputeJt_pl(newsteel, true, true);
                newsteel.UpdatePolyline(false, -1);
            }
            // ent is the entity returned by the first UpdatePolyline call, made before the
            // vertices were moved.
            return ent;
        }

        /// <summary>
        /// Splits a straight bar group like ClonePolyLineShape, and also adjusts the welded end
        /// gap, the two diameters and the joints. v1 is the translation into drawing coordinates,
        /// zero for a free line. It places only the jig and the midpoint reference, so the returned
        /// line stays in the bar's own coordinates, moved only across the bar. Returns null when
        /// the drag is cancelled.
        /// </summary>
        public static Line CloneSteel(Transaction tr, Entity ent, SteelShape steel, Vector3d v1)
        {
            int num = steel.SL;
            SteelShape newsteel = steel.CloneSteel();

            // Uses the same split as ClonePolyLineShape: the original keeps the rounded-up half
            // and the copy the rounded-down half.
            steel.SL = (int)((steel.SL / 2f) + 0.51f);
            newsteel.SL = newsteel.SL / 2;

            //判断是否需要分散拆分，EndLength==端头留空距离
            if (steel.EndLength > 0)
            {
                // offsetLen is one bar spacing taken from the end gap of the original count num.
                double offsetLen = steel.EndLength / (num - 1); //两端各少的间距

                // Even count, for example 4 bars with EndLength 300: offsetLen is 100. The
                // original's end moves back 50 and the copy's moves forward 50 along their Normal.
                // Both gaps become 200, and CD is rebuilt from that value.
                if (num % 2 == 0)
                {
                    steel.endPoint = steel.endPoint - steel.Normal * offsetLen/2;
                    newsteel.endPoint = newsteel.endPoint + newsteel.Normal * offsetLen /2;

                    newsteel.EndLength = steel.EndLength = steel.EndLength -(int)(offsetLen+0.501);
                    newsteel.CD = steel.CD = "焊间" + newsteel.EndLength.ToString();
                }
                else if(newsteel.SL>1)
                {
                    // Odd count, for example 5 bars with EndLength 400: the original keeps 3 bars
                    // and 400, and the copy gets 2 bars and 400 - 200 = 200.
                    newsteel.EndLength = newsteel.EndLength - (int)(offsetLen * 2 + 0.501);
                    newsteel.CD = "焊间" + newsteel.EndLength.ToString();
                }
                // A half left with one bar has no spacing, so its gap and CD are cleared. With 3
                // bars the copy gets 1 and so skipped the branch above.
                if (steel.SL == 1)
                {
                    steel.EndLength = 0;
                    steel.CD = "";
                }
                if (newsteel.SL == 1)
                {
                    newsteel.EndLength = 0;
                    newsteel.CD = "";
                }
            }
            // When the group holds two different diameters, the copy takes zj2 as its only
            // diameter, both halves drop zj2, and the copy's end data are reset for both ends.
            if (steel.JbZj.zj2 > 0 && steel.JbZj.zj2 != steel.JbZj.zj1)
            {
                newsteel.JbZj.zj1 = steel.JbZj.zj2;
                newsteel.JbZj.zj2 = 0;
                steel.JbZj.zj2 = 0;
                newsteel.SetEndData(newsteel.Zwz, newsteel.LDbJT,true);
                newsteel.SetEndData(newsteel.Ywz, newsteel.RDbJT,false);
                
                // Joints are rebuilt only when the original is longer than the menu's Yccd length.
                // Each half uses the menu's joint type and a joint length from its own diameter.
                if (steel.Length > EMenu.Current.Yccd)
                {
                    var length = EMenu.Current.JtLength(steel.JbZj.zj);
                    steel.JieTou = new Jietou((JietouType)Enum.Parse(typeof(JietouType), EMenu.Current.Jtlx), length, EMenu.Current.Yccd, true);
                    Jietou.ComputeJt(steel, false, false);
                    var length1 = EMenu.Current.JtLength(newsteel.JbZj.zj);

                    newsteel.JieTou = new Jietou((JietouType)Enum.Parse(typeof(JietouType), EMenu.Current.Jtlx), length1, EMenu.Current.Yccd, true);
                    Jietou.ComputeJt(newsteel, false, false);
                    // newsteel.InitLablePoints(): SteelShape draws its label at Position from the bar's middle, nothing to set up here
                }
            }
            else
            {
                // newsteel.InitLablePoints(): as above
            }
            // The original is redrawn with its new values first. ent1 is created before the v1
            // shift below, so it stays in the bar's own coordinates.
            steel.GetLine(false,-2);
            var ent1 = newsteel.GetLine(true, -1);
            // Only the shape data are shifted, so the jig previews the copy at its drawing
            // position.
            newsteel.startPoint = newsteel.startPoint.Add(v1);
            newsteel.endPoint = newsteel.endPoint.Add(v1);
            SteelShape_Jig jig = new SteelShape_Jig(newsteel);
            var dResult = Tools.WorkingEditor.Drag(jig);//设置钢筋第二个画点的位置
            if (dResult.Status != PromptStatus.OK)
            {
                return null;
            }
            var v2 = newsteel.endPoint - newsteel.startPoint;
            v2 = v2.GetNormal();
            Vector3d NewNormal = v2.RotateBy(Math.PI / 2, Vector3d.ZAxis);

            Vector3d v1V = jig.Value - Tools.MidPoint(steel.startPoint + v1, steel.endPoint + v1);
            // Example: a bar from (0,0) to (1000,0) gives NewNormal (0,1). Dragging to (300,250)
            // gives an offset of (-200,250) from the midpoint and a dd of 250, so ent1 moves 250
            // across the bar and not along it.
            double dd = (v1V.X * NewNormal.X + v1V.Y * NewNormal.Y);
            Matrix3d transform = Matrix3d.Displacement(NewNormal * dd);//新的向量偏移

            ent1.TransformBy(transform);
            return ent1;
        }


    }
}
