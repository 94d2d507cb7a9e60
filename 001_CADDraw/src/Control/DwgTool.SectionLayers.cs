/*
 * Turns AutoCAD text, polyline and line entities into binary records in memory streams, and hosts
 * drawing commands that explode hatches into lines and move section-drawing objects onto new
 * layers. Each record starts with a type tag and a shared header of colour and layer, then
 * entity-specific fields, all built from small primitive writers that append to the same stream in
 * call order. A reader must consume fields in exactly that order. The commands run inside
 * transactions on the working document and are started from menu items by sending the command name
 * to the command line.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CADDraw.Control
{
    public partial class DwgTool : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Record layout: tag "DBText", header, one anchor point, text, height, rotation, the
        /// caller's XElevation, then a short packing the alignment. Returns null if any write
        /// throws, so callers must check for null before reading the stream.
        /// </summary>
        private MemoryStream CreateDBTextMemoryStream(DBText entity, double XElevation)
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                WriteString("DBText", memoryStream);
                WriteEntityBase(entity, memoryStream);
                TextHorizontalMode textHorizontalMode = entity.HorizontalMode;
                TextVerticalMode verticalMode = entity.VerticalMode;
                // Horizontal code: Center and Mid give 1, Right gives 2, and every other
                // horizontal mode, such as Left, Aligned or Fit, stays 0. Vertical code: Mid gives
                // 1, Top gives 2, and Baseline or Bottom stay 0.
                int num = 0;
                int num2 = 0;

                if (textHorizontalMode == TextHorizontalMode.TextCenter ||
                    textHorizontalMode == TextHorizontalMode.TextMid)
                {
                    num = 1;
                }
                else if (textHorizontalMode == TextHorizontalMode.TextRight)
                {
                    num = 2;
                }

                if (verticalMode == TextVerticalMode.TextVerticalMid)
                {
                    num2 = 1;
                }
                else if (verticalMode == TextVerticalMode.TextTop)
                {
                    num2 = 2;
                }

                // Only when both codes are 0 is Position the meaningful anchor. Every other
                // alignment writes AlignmentPoint instead.
                if (num == 0 && num2 == 0)//左線中
                {
                    Write3DPoint(entity.Position, memoryStream);
                }
                else
                {
                    Write3DPoint(entity.AlignmentPoint, memoryStream);
                }

                WriteString(entity.TextString, memoryStream);
                WriteDouble(entity.Height, memoryStream);
                WriteDouble(entity.Rotation, memoryStream);
                WriteDouble(XElevation, memoryStream);
                // Packs the horizontal code into bits 0–1 and the vertical code into bits 2–3. For
                // example, Right with Top gives 2 + (2 << 2) = 10, and Center with Mid gives 1 + 4
                // = 5.
                num += num2 << 2;
                WriteShort((short)num, memoryStream);
                return memoryStream;
            }
            catch
            {
                // The stream is released here because the caller receives null and never sees it.
                memoryStream.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Record layout: tag "Polyline", header, constant width, a closed flag byte, the vertex
        /// count, then per vertex an X/Y pair and its bulge. That is 24 bytes per vertex, so 3
        /// vertices add 72 bytes after the count.
        /// </summary>
        private MemoryStream CreatePolylineMemoryStream(Polyline entity)
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                WriteString("Polyline", memoryStream);
                WriteEntityBase(entity, memoryStream);
                int numberOfVertices = entity.NumberOfVertices;
                WriteDouble(entity.ConstantWidth, memoryStream);
                WriteBool(entity.Closed, memoryStream);
                WriteInt32(numberOfVertices, memoryStream);
                for (int i = 0; i < numberOfVertices; i++)
                {
                    Write2DPoint(entity.GetPoint2dAt(i), memoryStream);
                    WriteDouble(entity.GetBulgeAt(i), memoryStream);
                }

                return memoryStream;
            }
            catch
            {
                memoryStream.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Record layout: tag "Line", header, then start and end points written as 3D points, so
        /// each Z is stored as 0.
        /// </summary>
        private MemoryStream CreateLineMemoryStream(Line entity)
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                WriteString("Line", memoryStream);
                WriteEntityBase(entity, memoryStream);
                Write3DPoint(entity.StartPoint, memoryStream);
                Write3DPoint(entity.EndPoint, memoryStream);
                return memoryStream;
            }
            catch
            {
                memoryStream.Dispose();
                return null;
            }
        }

        /// <summary>
        /// Shared header: the colour as a 32-bit ARGB integer, then the layer name. For the
        /// "defpoints" layer an Int32 0 is written, which is the same bytes WriteString produces
        /// for an empty name, so readers see an empty layer.
        /// </summary>
        private void WriteEntityBase(Entity entity, MemoryStream ms)
        {
            System.Drawing.Color cad_tColor = GetSqlCadColor(entity);
            WriteInt32(cad_tColor.ToArgb(), ms);

            // Ordinal, case-sensitive comparison, so a layer spelled with different case is
            // written by name.
            if (entity.Layer == "defpoints")
            {
                WriteInt32(0, ms);
            }
            else
            {
                WriteString(entity.Layer, ms);
            }
        }

        /// <summary>
        /// Resolves the colour that is serialized. ByBlock becomes opaque white. ByLayer reads the
        /// layer record's colour in its own transaction. An explicit colour uses its own RGB. In
        /// both RGB cases pure black (0,0,0) is replaced by white, and alpha is always 255.
        /// </summary>
        private System.Drawing.Color GetSqlCadColor(Entity entity)
        {
            if (entity.Color.IsByBlock)//塊顏色
            {
                return System.Drawing.Color.FromArgb(255, 255, 255, 255);//白色
            }
            else if (entity.Color.IsByLayer)//圖層顏色
            {
                byte r = 0;
                byte g = 0;
                byte b = 0;
                using (Transaction tr = Tools.WorkingTransaction())
                {
                    LayerTableRecord LayerTR = tr.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;
                    r = LayerTR.Color.ColorValue.R;
                    g = LayerTR.Color.ColorValue.G;
                    b = LayerTR.Color.ColorValue.B;
                }
                if (r == 0 && g == 0 && b == 0)
                {
                    return System.Drawing.Color.FromArgb(255, 255, 255, 255);//白色
                }
                return System.Drawing.Color.FromArgb(255, r, g, b);
            }
            else//特殊顏色
            {
                byte r = entity.Color.ColorValue.R;
                byte g = entity.Color.ColorValue.G;
                byte b = entity.Color.ColorValue.B;
                if (!(r == 0 && g == 0 && b == 0))
                {
                    return System.Drawing.Color.FromArgb(255, r, g, b);
                }
                return System.Drawing.Color.FromArgb(255, 255, 255, 255);//白色
            }
        }

        /// <summary>
        /// Writes a 4-byte byte-count prefix followed by UTF-16 little-endian bytes. For example,
        /// "AB" gives prefix 4 and then 4 bytes. Null and empty both write only a 0 prefix, so a
        /// reader cannot tell them apart.
        /// </summary>
        private void WriteString(string str, MemoryStream ms)
        {
            if (string.IsNullOrEmpty(str))
            {
                WriteInt32(0, ms);
                return;
            }

            byte[] bytes = Encoding.Unicode.GetBytes(str);
            WriteInt32(bytes.Length, ms);
            ms.Write(bytes, 0, bytes.Length);
        }

        private void WriteBool(bool value, MemoryStream ms)
        {
            ms.WriteByte((byte)((value ? 1 : 0)));
        }

        /// <summary>
        /// This and the following numeric writers use BitConverter, so byte order is the machine's
        /// native order.
        /// </summary>
        private void WriteShort(short num, MemoryStream ms)
        {
            ms.Write(BitConverter.GetBytes(num), 0, 2);
        }

        private void WriteInt32(int num, MemoryStream ms)
        {
            ms.Write(BitConverter.GetBytes(num), 0, 4);
        }

        private void WriteDouble(double num, MemoryStream ms)
        {
            ms.Write(BitConverter.GetBytes(num), 0, 8);
        }

        /// <summary>
        /// Always stores Z as 0.0 rather than pt.Z, so every point is projected onto the XY plane
        /// while keeping the 24-byte three-double layout.
        /// </summary>
        private void Write3DPoint(Point3d pt, MemoryStream ms)
        {
            WriteDouble(pt.X, ms);
            WriteDouble(pt.Y, ms);
            WriteDouble(0.0, ms);
        }

        private void Write2DPoint(Point2d pt, MemoryStream ms)
        {
            WriteDouble(pt.X, ms);
            WriteDouble(pt.Y, ms);
        }
        /// <summary>
        /// The trailing space in the command string acts as Enter, so the command runs without
        /// further input.
        /// </summary>
        private void TSMI_VerticalSection_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("EJTCFJ ", false, false, false);
        }
        /// <summary>
        /// Replaces each selected hatch with plain lines. Arcs become their chord, pieces of length
        /// 50 or less are dropped, and the hatch is erased. Objects in the selection that are not
        /// hatches are left as they are.
        /// </summary>
        [CommandMethod("EJTCFJ")]
        public void EJTCFJ()
        {
            string prompt = "请选择高密度线.";
            // The prompt is passed to Tools.BoBao_ only when CADversion is below 25.
            if (Attributes.EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(prompt);
            }

            PromptSelectionResult selectionResult = Tools.WorkingEditor.GetSelection();
            if (selectionResult.Status != PromptStatus.OK)
            {
                return;
            }

            Transaction tr = Tools.WorkingTransaction();
            using (tr)
            {
                BlockTable NewBlockTable = tr.GetObject(Tools.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord NewBtr = tr.GetObject(NewBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Tools.WorkingDocument.LockDocument();
                SelectionSet selectionSet = selectionResult.Value;

                for (int i = 0; i < selectionSet.Count; i++)
                {
                    if (tr.GetObject(selectionSet[i].ObjectId, OpenMode.ForWrite) is Hatch hatch)
                    {
                        try
                        {
                            // A hatch on layer "0" sends its lines to a layer named after its
                            // pattern, created first. Any other hatch keeps its own layer name,
                            // and its lines are not given a layer explicitly.
                            string layerName = (hatch.Layer == "0") ? hatch.PatternName : hatch.Layer;
                            if (hatch.Layer == "0")
                            {
                                LayerTools.CreateLayer(layerName, 0);
                            }

                            DBObjectCollection dbObjectCollection = new DBObjectCollection();
                            // Explode fills the collection with new entities that are not in the
                            // database, which is why they can be appended to model space below.
                            // Exploded pieces other than Line or Arc are not added.
                            hatch.Explode(dbObjectCollection);
                            foreach (Entity entity in dbObjectCollection)
                            {
                                if (entity is Line || entity is Arc)
                                {
                                    Line line = null;
                                    Arc arc = entity as Arc;
                                    if (arc != null)
                                    {
                                        // An arc is replaced by the straight segment between its
                                        // endpoints, so its curvature is lost.
                                        line = new Line(arc.StartPoint, arc.EndPoint);
                                    }
                                    else
                                    {
                                        line = (entity as Line);
                                    }

                                    // The length test applies after arc conversion, so a short
                                    // chord of a long arc is also dropped.
                                    if (line.Length > 50)
                                    {
                                        NewBtr.AppendEntity(line);
                                        if (hatch.Layer == "0")
                                        {
                                            line.Layer = layerName;
                                        }

                                        tr.AddNewlyCreatedDBObject(line, add: true);
                                    }
                                }
                            }

                            hatch.Erase();
                        }
                        catch (System.Exception ex)
                        {
                            Tools.WorkingEditor.WriteMessage(ex.Message);
                        }
                    }
                }

                tr.Commit();
                // The regen is queued, so it runs after this command returns.
                Tools.WorkingDocument.SendStringToExecute("_Regen ", false, false, false);
            }
        }

        private void TSMI_HorizontalSection_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("EJLTCZL ", false, false, false);
        }

        /// <summary>
        /// Has the user pick the layers of three groups one object at a time, then repeatedly
        /// select regions. In each region it reassigns texts, lines and polylines on those layers
        /// to fixed target layers chosen by group and direction, and resets their colour to
        /// ByLayer.
        /// </summary>
        [CommandMethod("EJLTCZL")]
        public void EJLTCZL()
        {
            HashSet<string> layerNamesX = SelLayers("请选择X方向地下水系统填平/加标记图层文字/线标注.", Tools.SelFilter("TEXT,INSERT,ARC,LINE,HATCH,*POLYLINE"));
            // An empty X set means nothing was picked, so no layer was hidden and returning here
            // leaves the drawing as it was.
            if (layerNamesX.Count == 0)
            {
                return;
            }

            HashSet<string> layerNamesY = SelLayers("请选择X方向厚度注释.", Tools.SelFilter("TEXT,INSERT,ARC,LINE,HATCH,*POLYLINE"));
            HashSet<string> layerNamesXT = SelLayers("请选择Y方向地下水系统填平/加标记文字/线标注.", Tools.SelFilter("TEXT,INSERT,ARC,LINE,HATCH,*POLYLINE"));
            // Layers hidden during picking are made visible again before the region loop starts.
            ShowLayers(layerNamesX);
            ShowLayers(layerNamesY);
            ShowLayers(layerNamesXT);

            PromptSelectionOptions opt2 = new PromptSelectionOptions();
            string prompt2 = "请选择各断面图符图区:";
            // One pass per region selection. The loop ends only when a selection is cancelled or
            // otherwise not OK.
            while (true)
            {
                if (Attributes.EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_(prompt2);
                }

                opt2.MessageForAdding = prompt2;
                PromptSelectionResult selectionResult2 = Tools.WorkingEditor.GetSelection(opt2, Tools.SelFilter("ARC,LINE,HATCH,*POLYLINE,SOLID,CIRCLE,TEXT,Insert,MText"));
                if (selectionResult2.Status != PromptStatus.OK)
                {
                    break;
                }

                UnlockLayer();
                using (Transaction tr = Tools.WorkingTransaction())
                {
                    Tools.WorkingDocument.LockDocument();
                    int count = selectionResult2.Value.Count;
                    // Batches of 1 to 9999 objects are processed and committed. A larger batch
                    // skips all changes, and the transaction is disposed without commit.
                    if (count > 0 && count < 10000)
                    {
                        LayerTools.CreateLayer("0415图示注释", 2);
                        LayerTools.CreateLayer("030块状填充", 3);
                        LayerTools.CreateLayer("040勾状纹饰", 4);
                        LayerTools.CreateLayer("1图圈线", 1);
                        // With no layers in the third set, a notice is shown, but the batch is
                        // still processed.
                        if (layerNamesXT.Count == 0)
                        {
                            if (Attributes.EMenu.Current.CADversion < 25)
                            {
                                Tools.BoBao_("您没有指定X方向厚度标注图层.脚本仅对图块,\n腐蚀线,及文字做了颜色方向变化.");
                            }

                            Tools.WorkingEditor.WriteMessage("您没有指定X方向厚度标注图层.\n脚本仅对图块,腐蚀线,及文字做了颜色方向变化.");
                        }

                        for (int i = 0; i < count; i++)
                        {
                            Entity entity = tr.GetObject(selectionResult2.Value[i].ObjectId, OpenMode.ForWrite) as Entity;
                            // Texts are checked against the X set first, so a layer found in both
                            // sets follows the X rule. The colour reset to ByLayer applies to
                            // every text in the region, matched or not.
                            if (entity is DBText dBText)
                            {
                                if (layerNamesX.Contains(dBText.Layer))
                                {
                                    if (Tools.IsX(dBText.Rotation))
                                    {
                                        dBText.Layer = "0400滨线相(X轴方向)";
                                    }
                                    else
                                    {
                                        dBText.Layer = "04010孔中线(Y轴方向)";
                                    }
                                }
                                else if (layerNamesXT.Contains(dBText.Layer) && dBText.Layer != "0412风化.冻土.水位(加粗勾状线)")
                                {
                                    dBText.Layer = "0416水岩剖面厚度(等效孔)";
                                }

                                dBText.Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                                continue;
                            }

                            // Arcs, hatches, solids, circles, blocks and MText can be in the
                            // selection, but no branch here changes them.
                            if (entity is Line || entity is Polyline)
                            {
                                if (layerNamesX.Contains(entity.Layer))
                                {
                                    bool flag = false;
                                    if (entity is Line line)
                                    {
                                        flag = Tools.IsX(Tools.ToPoint2d(line.StartPoint), Tools.ToPoint2d(line.EndPoint));
                                    }
                                    else if (entity is Polyline polyline)
                                    {
                                        // A polyline's direction is judged from its first segment,
                                        // vertices 0 and 1, only.
                                        flag = Tools.IsX(polyline.GetPoint2dAt(0), polyline.GetPoint2dAt(1));
                                    }

                                    if (flag)
                                    {
                                        entity.Layer = "04011滨线相(X轴方向)";
                                    }
                                    else
                                    {
                                        entity.Layer = "04012孔中线(Y轴方向)";
                                    }
                                }
                                else if (layerNamesY.Contains(entity.Layer))
                                {
                                    entity.Layer = "0402滨线相(Y轴方向)";
                                }
                                else if (layerNamesXT.Contains(entity.Layer))
                                {
                                    entity.Layer = "0401水岩剖面厚度注释(等效孔)";
                                }

                                entity.Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                            }
                        }

                        tr.Commit();
                        continue;
                    }

                    // Reached only when the batch was not processed. The notice appears only for
                    // CADversion below 25.
                    if (count > 9999 && Attributes.EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_("看你这密度！\r\n一个一个选就这么多实体太多了。\r\n卡的慌。\r\n本次过滤失败。");
                    }
                }
            }
        }

        /// <summary>
        /// Loops over single picks until the user ends picking. Each picked object's layer is added
        /// to the set and hidden, so the next pick cannot hit it. The layers stay hidden until
        /// ShowLayers is called, and the set may be empty.
        /// </summary>
        private HashSet<string> SelLayers(string prompt, SelectionFilter filter)
        {
            HashSet<string> hashSet = new HashSet<string>();
            if (Attributes.EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(prompt);
            }

            while (true)
            {
                PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
                promptSelectionOptions.MessageForAdding = prompt;
                promptSelectionOptions.SingleOnly = true;
                PromptSelectionResult selectionResult = Tools.WorkingEditor.GetSelection(promptSelectionOptions, filter);
                if (selectionResult.Status != PromptStatus.OK)
                {
                    break;
                }

                using (Transaction transaction = Tools.WorkingTransaction())
                {
                    for (int i = 0; i < selectionResult.Value.Count; i++)
                    {
                        ObjectId objectId = selectionResult.Value[i].ObjectId;
                        Entity entity = objectId.GetObject(OpenMode.ForRead) as Entity;
                        LayerTools.HiddenLayer(entity.LayerId);
                        hashSet.Add(entity.Layer);
                    }

                    transaction.Commit();
                }
            }

            return hashSet;
        }

        private void ShowLayers(HashSet<string> layerNames)
        {
            // An empty set skips opening a transaction at all.
            if (layerNames.Count > 0)
            {
                using (Transaction transaction = Tools.WorkingTransaction())
                {
                    foreach (string layerName in layerNames)
                    {
                        LayerTools.ShowLayer(layerName);
                    }

                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Compares the Euclidean distance between two integer triples with the width field. For
        /// example, (10,0,0) against (13,4,0) gives √(9+16+0) = 5, which is true only if width is
        /// greater than 5.
        /// </summary>
        private bool IsSame(int x1, int y1, int z1, int x2, int y2, int z2)
        {
            int num = x1 - x2;
            int num2 = y1 - y2;
            int num3 = z1 - z2;
            return Math.Sqrt(num * num + num2 * num2 + num3 * num3) < width;
        }

        /// <summary>
        /// Walks every model-space object in a read transaction and gathers each distinct entity
        /// Color into a local set.
        /// </summary>
        [CommandMethod("GetAllColors")]
        public void GetAllColors()
        {
            Database workingDatabase = Tools.WorkingDocument.Database;
            Transaction transaction = workingDatabase.TransactionManager.StartTransaction();
            using (transaction)
            {
                BlockTable blockTable = (BlockTable)transaction.GetObject(workingDatabase.BlockTableId, OpenMode.ForRead);
                BlockTableRecord blockTableRecord = (BlockTableRecord)transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                HashSet<Color> hashSet = new HashSet<Color>();
                BlockTableRecordEnumerator enumerator = blockTableRecord.GetEnumerator();
                // The enumerator is disposed in finally, so it is released even if reading an
                // object throws.
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ObjectId current = enumerator.Current;
                        Entity entity = transaction.GetObject(current, OpenMode.ForRead) as Entity;
                        if (entity != null)
                        {
                            hashSet.Add(entity.Color);
                        }

                        entity.GetType().GetProperty("ColorIndex").GetValue(entity, null);
                        if (entity.ColorIndex >= 0)
                        {
                            _ = entity.ColorIndex;
                        }
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Components are disposed only on an explicit dispose, not during finalization. The base
        /// control is disposed in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
