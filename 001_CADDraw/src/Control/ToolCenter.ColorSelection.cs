/*
 * Registers AutoCAD commands and button handlers that reselect, redirect and recolour drawn rebar
 * entities tagged with AutoDraw.AppName extended data. GaiBJFW and EJZJFYS open the selected
 * entities for write. They rebuild SteelShape, PolyLineShape or Q_LiJin objects from each entity's
 * xdata sort ID, and change direction, quantity or colour. EJXZQBGJ and EJAYSXZ only build
 * filtered selections and leave the result as the implied (pickfirst) selection. Mouse handlers
 * set the option_bjys field or pick a command name, then queue the command with
 * SendStringToExecute. ChangeColor holds the same colour-cycling rule GaiBJFW uses inline, for
 * callers that pass a transaction and block table.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CADDraw.Control
{
    public partial class ToolCenter : UserControl
    {
        [Autodesk.AutoCAD.Runtime.CommandMethod("GaiBJFW")]
        public void GaiBJFW()
        {
            string 请选择构件列表 = "请框选构造柱、梁、板或墙更改输入方向";
            // The prompt is also passed to Tools.BoBao_ only when EMenu.Current.CADversion is
            // below 25; every later prompt in the file uses the same check.
            if (EMenu.Current.CADversion < 25) Tools.BoBao_(请选择构件列表);
            PromptSelectionOptions setEnt = new PromptSelectionOptions();
            setEnt.MessageForAdding = 请选择构件列表;
            // The filter comes from Tools.SelFilter over Models.CHENG_ZHI_Models_Type. Cancelling
            // or an empty pick ends the command here, before any direction segment is asked for.
            var psr = Tools.WorkingEditor.GetSelection(setEnt, Tools.SelFilter(Models.CHENG_ZHI_Models_Type));
            if (psr.Status != PromptStatus.OK) return;

            List<LineSegment2d> lines = new List<LineSegment2d>();
            LineSegment2d lineSegment2d;
            do
            {
                lineSegment2d = Tools.GetBJFW_point("输入标记方向线段起点", "输入标记方向线段终点");
                // A segment shorter than 100 drawing units ends input, even on the first pass. In
                // that case lines stays empty and the command returns below without touching the
                // selection.
                if (lineSegment2d.Length < 100) break;
                lines.Add(lineSegment2d);
                // In multi-select mode each accepted segment is handed to Tools.HuaBuJinFangWei
                // and the loop keeps asking. Otherwise the loop runs once, so exactly one segment
                // is used.
                if (ToolCenter.isMultiSelect) Tools.HuaBuJinFangWei(lineSegment2d);
            } while (ToolCenter.isMultiSelect);
            if (lines.Count == 0) return;
            using (var tr = Tools.WorkingTransaction())
            {
                for (int i = 0; i < psr.Value.Count; i++)
                {
                    var ent = tr.GetObject(psr.Value[i].ObjectId, OpenMode.ForWrite);
                    var xdata = ent.GetXDataForApplication(AutoDraw.AppName);
                    // Entities without AutoDraw xdata are skipped silently. Only previously drawn
                    // shapes, which carry their parameters in xdata, can be re-directed.
                    if (xdata != null) // 二次修改
                    {
                        // Element 1 of the xdata is unboxed directly to short as the shape's sort
                        // ID. A different stored type would throw an invalid cast here.
                        short sortID = (short)xdata.AsArray()[1].Value;
                        // Lines with sort IDs 1, 6, 13, 14 or 18 go through SteelShape; polylines
                        // are handled only for sort ID 17 below. Every other combination falls
                        // through unchanged.
                        if (ent is Line line && (sortID == 1 || sortID == 6 || sortID == 13 || sortID == 14 || sortID == 18))
                        {
                            SteelShape steelShape = new SteelShape(line, xdata.AsArray());
                            // Shapes whose jj1 is 49 or less are rejected with a message box, and
                            // the loop moves on to the next entity.
                            if (steelShape.JbZj.jj1 > 49)
                            {
                                steelShape.Bjfw_s = Tools.ToPoint3d(lines[0].StartPoint);
                                // In multi-select mode the end point is set equal to the start
                                // point. Only the first segment's start is recorded as the marker
                                // position, while all segments still count toward the quantity.
                                steelShape.Bjfw_e = ToolCenter.isMultiSelect ? steelShape.Bjfw_s : Tools.ToPoint3d(lines[0].EndPoint);
                                // SL is the sum of Tools.GetQuantity over every entered segment,
                                // each computed from its length, the shape's jj1 and
                                // EMenu.Current.QBJ.
                                steelShape.SL = Tools.GetQuantity(lines[0].Length, steelShape.JbZj.jj1, EMenu.Current.QBJ);
                                for (int j = 1; j < lines.Count; j++)
                                {
                                    steelShape.SL += Tools.GetQuantity(lines[j].Length, steelShape.JbZj.jj1, EMenu.Current.QBJ);
                                }
                                // Colour cycle: index % 7 maps 0→1, 1→2, 2→3, 3→4, 4→6, 5→6, 6→1.
                                // For example, colour 12 gives 12 % 7 = 5, which becomes 6. The
                                // shape is then redrawn in that colour, so a re-edited bar looks
                                // different from before.
                                int num = line.ColorIndex % 7;
                                int num2;
                                if (num <= 5)
                                {
                                    if (num != 4)
                                    {
                                        num2 = num + 1;
                                    }
                                    else
                                    {
                                        num2 = num + 2;
                                    }
                                }
                                else
                                {
                                    num2 = num - 5;
                                }
                                num = num2;
                                steelShape.GetLine(false, num);
                            }
                            else
                                System.Windows.Forms.MessageBox.Show("基础板保护层不支持修改钢筋方向！");
                        }
                        else if (ent is Polyline polyline && sortID == 17)
                        {
                            PolyLineShape polyLineShape = new PolyLineShape(polyline, xdata.AsArray());
                            if (polyLineShape.JbZj.jj1 > 49)
                            {
                                polyLineShape.Bjfw_s = Tools.ToPoint3d(lines[0].StartPoint);
                                polyLineShape.Bjfw_e = ToolCenter.isMultiSelect ? polyLineShape.Bjfw_s : Tools.ToPoint3d(lines[0].EndPoint);
                                polyLineShape.SL = Tools.GetQuantity(lines[0].Length, polyLineShape.JbZj.jj1, EMenu.Current.QBJ);
                                for (int j = 1; j < lines.Count; j++)
                                {
                                    polyLineShape.SL += Tools.GetQuantity(lines[j].Length, polyLineShape.JbZj.jj1, EMenu.Current.QBJ);
                                }
                                // Unlike the line branch, the polyline is updated with -1 as the
                                // colour argument rather than a cycled colour.
                                polyLineShape.UpdatePolyline(false, -1);
                            }
                            else
                                System.Windows.Forms.MessageBox.Show("基础板保护层不支持修改钢筋方向！");
                        }
                    }
                }
                // A single commit covers every modified entity. If an exception escapes the loop,
                // disposal without commit discards all changes.
                tr.Commit();
            }
            // The command re-queues itself, so the user can keep editing batch after batch. The
            // chain stops when the selection prompt is cancelled or no segment of length 100 or
            // more is entered, because both paths return before this line.
            Tools.WorkingDocument.SendStringToExecute("GaiBJFW ", false, false, false);
        }
        /// <summary>
        /// Opens an InfoForm for the named image. Show is modeless, so the user can keep working in
        /// the drawing while it is open.
        /// </summary>
        private void 查看说明(object sender, EventArgs e) => new Forms.InfoForm("CAD地图向导.jpg").Show();
        private void Button3_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click queues 2PLZCD and any other button queues PLZCD. The trailing space
            // acts as Enter on the command line.
            if (e.Button == MouseButtons.Right) Tools.WorkingDocument.SendStringToExecute("2PLZCD ", false, false, false);
            else Tools.WorkingDocument.SendStringToExecute("PLZCD ", false, false, false);
        }
        [Autodesk.AutoCAD.Runtime.CommandMethod("EJXZQBGJ")]
        public void EJXZQBGJ()
        {
            // Both conditions must hold: the entity carries AutoDraw xdata and lies on
            // AutoDraw.LayerName_BanBorder.
            SelectionFilter selectionFilter = new SelectionFilter(new TypedValue[]
            {
                new TypedValue((int)DxfCode.Operator, "<AND"),
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                new TypedValue((int)DxfCode.LayerName, AutoDraw.LayerName_BanBorder),//板保护层
                new TypedValue((int)DxfCode.Operator, "AND>")
            });
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "选择图纸钢筋";
            if (EMenu.Current.CADversion < 25) Tools.BoBao_("选择图纸钢筋");
            PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(pso, selectionFilter);
            if (psr.Status != PromptStatus.OK) return;
            using (var trans = Tools.WorkingTransaction())
            {
                // The document is locked before the selection is pushed back to the editor.
                Tools.WorkingDocument.LockDocument();
                List<ObjectId> ids = new List<ObjectId>();
                for (int i = 0; i < psr.Value.Count; i++) ids.Add(psr.Value[i].ObjectId);
                // Passing the picked ids to SetImpliedSelection leaves them selected as the
                // pickfirst set, so the next command can act on them directly.
                Tools.WorkingEditor.SetImpliedSelection(ids.ToArray());
                trans.Commit();
            }
        }

        [Autodesk.AutoCAD.Runtime.CommandMethod("EJAYSXZ")]
        public void EJAYSXZ()
        {
            PromptSelectionOptions pso = new PromptSelectionOptions();
            string 选择钢筋颜色 = "选择绘制好的钢筋";
            if (EMenu.Current.CADversion < 25) Tools.BoBao_(选择钢筋颜色);
            pso.MessageForAdding = 选择钢筋颜色;
            // This first pick has no filter; it only samples the colours and layers the user wants
            // to match.
            PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(pso);
            if (psr.Status != PromptStatus.OK) return;
            Tools.WorkingDocument.LockDocument();
            List<int> colorIndices = new List<int>();
            List<string> layerNames = new List<string>();
            using (Transaction tr = Tools.WorkingTransaction())
            {
                for (int i = 0; i < psr.Value.Count; i++)
                {
                    Entity entity = tr.GetObject(psr.Value[i].ObjectId, OpenMode.ForRead) as Entity;
                    // Colour index 256 means ByLayer. Such entities contribute layer names instead
                    // of a colour index.
                    int colorIndex = entity.ColorIndex;
                    if (colorIndex == 256)
                    {
                        LayerTable layerTable = (LayerTable)Tools.WorkingDatabase.LayerTableId.GetObject(OpenMode.ForRead);
                        // If the entity's layer is missing from the layer table, the whole command
                        // returns with nothing selected.
                        if (layerTable.Has(entity.Layer))
                        {
                            LayerTableRecord layerTableRecord = layerTable[entity.Layer].GetObject(OpenMode.ForWrite) as LayerTableRecord;
                            colorIndex = layerTableRecord.Color.ColorIndex;
                            layerNames.Add(layerTableRecord.Name);
                            using (SymbolTableEnumerator enumerator = layerTable.GetEnumerator())
                            {
                                while (enumerator.MoveNext())
                                {
                                    ObjectId layerId = enumerator.Current;
                                    LayerTableRecord layerTableRecord2 = layerId.GetObject(OpenMode.ForWrite) as LayerTableRecord;
                                    // Besides the entity's own layer, every layer whose colour
                                    // index equals that layer's colour, or equals 256, is added
                                    // once. A ByLayer bar on a layer coloured 3 therefore also
                                    // brings in all other layers coloured 3.
                                    if (layerTableRecord2.Color.ColorIndex == colorIndex || layerTableRecord2.Color.ColorIndex == 256)
                                    {
                                        if (!layerNames.Contains(layerTableRecord2.Name))
                                        {
                                            layerNames.Add(layerTableRecord2.Name);
                                        }
                                    }
                                }
                            }
                            // The continue keeps the layer's resolved colour out of colorIndices.
                            // ByLayer picks match only by layer name.
                            continue;
                        }
                        return;
                    }
                    if (!colorIndices.Contains(colorIndex))
                    {
                        colorIndices.Add(colorIndex);
                    }
                }
                // The filter ORs every collected colour index and layer name. For example, picking
                // a red (1) bar and a ByLayer bar on layer L yields <OR, colour 1, layer L, ...,
                // OR>.
                if (colorIndices.Count > 0 || layerNames.Count > 0)
                {
                    List<TypedValue> typedValues = new List<TypedValue>();
                    typedValues.Add(new TypedValue((int)DxfCode.Operator, "<OR"));
                    //第二步选择相同颜色引线和相同图层引线
                    for (int j = 0; j < colorIndices.Count; j++)
                    {
                        typedValues.Add(new TypedValue((int)DxfCode.ColorIndex, colorIndices[j]));
                    }
                    for (int j = 0; j < layerNames.Count; j++)
                    {
                        typedValues.Add(new TypedValue((int)DxfCode.LayerName, layerNames[j]));

                    }
                    typedValues.Add(new TypedValue((int)DxfCode.Operator, "OR>"));
                    string 请框选 = "框选相同颜色或图层钢筋";
                    if (EMenu.Current.CADversion < 25) Tools.BoBao_(请框选);
                    pso.MessageForAdding = 请框选;
                    // The second prompt reuses the same options object with the new message and
                    // applies the OR filter to the window selection.
                    PromptSelectionResult prosult = Tools.WorkingEditor.GetSelection(pso, new SelectionFilter(typedValues.ToArray()));
                    if (prosult.Status != PromptStatus.OK) return;
                    List<ObjectId> finalObjectIds = new List<ObjectId>();
                    for (int j = 0; j < prosult.Value.Count; j++)
                    {
                        Entity entity = tr.GetObject(prosult.Value[j].ObjectId, OpenMode.ForRead) as Entity;
                        // Post-filter: ByLayer entities are kept because they can only have passed
                        // the filter by layer. Explicit colours are kept only if collected in the
                        // first pick. An entity on a listed layer with some other explicit colour
                        // is dropped.
                        if (entity.ColorIndex == 256)
                        {
                            //图层上的钢筋
                            finalObjectIds.Add(prosult.Value[j].ObjectId);
                        }
                        else if (entity.ColorIndex != 256 && colorIndices.Contains(entity.ColorIndex))
                        {
                            //其他相同颜色钢筋
                            finalObjectIds.Add(prosult.Value[j].ObjectId);
                        }
                    }
                    Tools.WorkingEditor.SetImpliedSelection(finalObjectIds.ToArray());
                    tr.Commit();
                }
            }

        }

        [Autodesk.AutoCAD.Runtime.CommandMethod("EJZJFYS")]
        public void EJZJFYS()
        {
            // Only the AutoDraw application name is filtered. Entity type and sort ID are checked
            // per object below.
            SelectionFilter selectionFilter = new SelectionFilter(new TypedValue[]
            {
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName)
            });
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "选择图纸钢筋";
            PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(pso, selectionFilter);
            if (psr.Status == PromptStatus.OK)
            {
                int[] array;
                // When option_bjys is not 1, colours are keyed by spacing jj1 (100 to 210 in steps
                // of 10); when it is 1, they are keyed by diameter zj1. Both tables have 12
                // entries, matching array3 position by position.
                if (option_bjys != 1) array = new int[]
                {
                        100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200, 210
                };
                else array = new int[]
                {
                        6, 8, 10, 12, 14, 16, 18, 20,22,25,28,32
                };
                int[] array2 = array;
                // Positions map to colours 1–6, repeated twice. Spacing 150 sits at index 5 and
                // gets colour 6, while 160 sits at index 6 and wraps back to colour 1.
                int[] array3 = new int[]
                {
                    1,
                    2,
                    3,
                    4,
                    5,
                    6,
                    1,
                    2,
                    3,
                    4,
                    5,
                    6
                };
                SelectionSet selectionSet = psr.Value;
                using (Transaction transaction = Tools.WorkingTransaction())
                {
                    for (int j = 0; j < selectionSet.Count; j++)
                    {
                        DBObject ent = transaction.GetObject(selectionSet[j].ObjectId, OpenMode.ForWrite);
                        ResultBuffer resultBuffer = ent.GetXDataForApplication(AutoDraw.AppName);
                        if (resultBuffer != null)
                        {
                            short sortID = (short)resultBuffer.AsArray()[1].Value;
                            if (ent is Line line)
                            {
                                // Sort IDs 1, 6, 13 and 14 use SteelShape, and sort 4 uses Q_LiJin
                                // with its Jbz parameters. Sort 18, which GaiBJFW accepts, gets no
                                // recolouring here.
                                if (sortID == 1 || sortID == 6 || sortID == 13 || sortID == 14)
                                {
                                    SteelShape steelShape = new SteelShape(line, resultBuffer.AsArray());
                                    // The diameter is truncated to int before an exact IndexOf
                                    // match, so 25.0 matches entry 25 (index 9, colour 4). Any
                                    // value not in the table falls back to colour 7.
                                    int num = Array.IndexOf(array2, option_bjys != 1 ? steelShape.JbZj.jj1 : (int)steelShape.JbZj.zj1);
                                    line.ColorIndex = ((num >= 0) ? array3[num] : 7);
                                }
                                else if (sortID == 4)
                                {
                                    Q_LiJin q_LiJin = new Q_LiJin(line, resultBuffer.AsArray());
                                    int num = Array.IndexOf(array2, option_bjys != 1 ? q_LiJin.Jbz.jj1 : (int)q_LiJin.Jbz.zj1);
                                    line.ColorIndex = ((num >= 0) ? array3[num] : 7);
                                }
                            }
                            else if (ent is Polyline polyline && sortID == 17)
                            {
                                PolyLineShape polyLineShape = new PolyLineShape(polyline, resultBuffer.AsArray());
                                int num = Array.IndexOf(array2, option_bjys != 1 ? polyLineShape.JbZj.jj1 : (int)polyLineShape.JbZj.zj1);
                                polyline.ColorIndex = ((num >= 0) ? array3[num] : 7);
                            }
                        }
                    }
                    transaction.Commit();
                }
            }
        }

        private void 平面钢筋修改直径(object sender, MouseEventArgs e)
        {
            // A right click sets option_bjys to 2, which selects the spacing table. Any other
            // button sets 1, which selects the diameter table. The field must be set before the
            // queued EJZJFYS runs, because that command reads it.
            if (e.Button == MouseButtons.Right) option_bjys = 2;
            else option_bjys = 1;
            Tools.WorkingDocument.SendStringToExecute("EJZJFYS ", false, false, false);
        }

        /// <summary>
        /// colorID is passed by reference. A caller passing -1 in cycle mode gets the computed
        /// colour back and can reuse it for later entities, so they share one colour.
        /// </summary>
        public static void ChangeColor(Transaction tr, BlockTable bt, Entity obj, int bm, ref int colorID, bool isChangeColor = true)
        {
            if (colorID == -1 && EMenu.Current.ExportColor == IsChangeColor.循环色)
            {
                // For bm 3 and a block reference, the base colour comes from the block
                // definition's first entity, and only if that entity is a Line. The break stops
                // after the first entity whatever its type.
                if (bm == 3)
                {
                    if (obj is BlockReference reference)
                    {
                        BlockTableRecord record = (BlockTableRecord)tr.GetObject(bt[reference.Name], OpenMode.ForWrite);
                        foreach (ObjectId id in record)
                        {
                            if (tr.GetObject(id, OpenMode.ForWrite) is Entity e && e is Line line)
                            {
                                colorID = line.ColorIndex % 7;
                            }
                            break;
                        }
                    }
                    else
                    {
                        colorID = obj.ColorIndex % 7;
                    }
                }
                else colorID = obj.ColorIndex % 7;
                // Same cycle as GaiBJFW, for example 4→6 and 6→1. If the block's first entity was
                // not a Line, colorID is still -1 here and becomes 0.
                colorID = colorID <= 5 ? colorID == 4 ? colorID + 2 : colorID + 1 : colorID - 5;
            }
            if (isChangeColor)
            {
                // A non-negative colorID in cycle mode sets the index. Otherwise the entity takes
                // the database's current colour (Cecolor).
                if (colorID > -1 && EMenu.Current.ExportColor == IsChangeColor.循环色) obj.ColorIndex = colorID;
                else obj.Color = Tools.WorkingDocument.Database.Cecolor;

                // For bm 3 or 6 block references, every Line inside the block definition gets the
                // same colour. The definition is shared, so every reference to that block changes
                // with it.
                if (bm == 3 || bm == 6)
                {
                    if (obj is BlockReference reference)
                    {
                        BlockTableRecord record = (BlockTableRecord)tr.GetObject(bt[reference.Name], OpenMode.ForWrite);
                        foreach (ObjectId id in record)
                        {
                            if (tr.GetObject(id, OpenMode.ForWrite) is Entity e && e is Line line)
                            {
                                if (colorID > -1 && EMenu.Current.ExportColor == IsChangeColor.循环色) line.ColorIndex = colorID;
                                else line.Color = Tools.WorkingDocument.Database.Cecolor;
                            }
                        }
                    }
                }
            }
        }

        private void Button2_MouseDown(object sender, MouseEventArgs e)
        {
            // Queues PMGJXS with a trailing space to run it as if typed at the command line.
            Tools.WorkingDocument.SendStringToExecute("PMGJXS ", false, false, false);
        }
    }
}
