/*
 * Provides two AutoCAD commands that edit text labels and lay out plate grids from the Ban
 * control. XiuGaiGaoCa rewrites the XData and text of selected labels whose text starts with 底脚
 * from the current EBan settings. A mouse handler stores which button was used in isDrawBK and
 * queues DianBuJiaYeBan. That command gets a four-vertex boundary polyline, either drawn or
 * derived from a picked point. GetELines then matches each edge to beam lines on the layers in
 * DJlayerNames, and DrawBanBianKouKuan uses those matches to build a corner polyline and lay grids
 * through LayKouKuanGrids.
 */
#pragma warning disable CS1591
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CADDraw.Control
{
    public partial class Ban : UserControl
    {
        /// <summary>
        /// Command that updates selected labels in place, then calls itself again so the user can
        /// pick another batch. The loop ends only when a selection does not return OK, for example
        /// when the user cancels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("XiuGaiGaoCa")]
        public void XiuGaiGaoCa()
        {
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("本程序8.5 版以上使用");
            }
            PromptSelectionOptions ops = new PromptSelectionOptions
            {
                MessageForAdding = "选择筋板标注"
            };
            PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(ops, Tools.SelFilter("TEXT"));
            if (psr.Status == PromptStatus.OK)
            {
                using (var t = Tools.WorkingTransaction())
                {
                    foreach (SelectedObject id in psr.Value)
                    {
                        // The selection filter admits only TEXT entities, so the cast targets
                        // DBText. The object is opened for write because both its XData and its
                        // text may change.
                        DBText bt = id.ObjectId.GetObject(OpenMode.ForWrite) as DBText;
                        if (bt.TextString.StartsWith("底脚", StringComparison.Ordinal))
                        {
                            ResultBuffer rb = bt.GetXDataForApplication(AutoDraw.AppName);
                            if (rb != null)
                            {
                                var typedValues = rb.AsArray();
                                if (typedValues != null)
                                {
                                    // Ban_JianBan is rebuilt from the stored XData. Only entries
                                    // whose ShapeType is 21 are changed; other labels that start
                                    // with the same prefix are left as they are.
                                    Ban_JianBan jianBan = new Ban_JianBan(bt, typedValues);
                                    //筋板
                                    if (jianBan.ShapeType == 21)
                                    {
                                        jianBan.GaoCa = (int)EBan.Current.GC_JB;
                                        jianBan.BanHou = EBan.Current.BH_DJ;
                                        // The XData is written back before the text is replaced,
                                        // so the stored values and the visible label both reflect
                                        // the current EBan settings.
                                        jianBan.SaveXData(bt, jianBan.ShapeType);
                                        bt.TextString = "底脚外径(700)X" + EBan.Current.GC_JB;
                                    }
                                }

                            }
                        }
                    }
                    // All labels in this batch are committed together before the command calls
                    // itself for the next selection.
                    t.Commit();
                }
                XiuGaiGaoCa();
            }
        }

        /// <summary>
        /// Mouse handler for the button. A right click sets isDrawBK so the queued command draws
        /// the boundary itself, and any other button makes it ask for a point. The flag must be set
        /// before queuing, because SendStringToExecute runs the command only after this handler
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DianBuJiaYeBanClick(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            // The beam layer list is filled lazily on the first click. GetELines keeps only lines
            // whose layer is in DJlayerNames.
            if (DJlayerNames.Count == 0)
            {
                SelDiJinLayers();
            }
            if (args.Button == MouseButtons.Right)
            {
                isDrawBK = true;
            }
            else { isDrawBK = false; }
            Tools.WorkingDocument.SendStringToExecute("DianBuJiaYeBan" + "\n", false, false, false);
        }

        /// <summary>
        /// Main command. It gets a boundary, requires exactly four vertices, finds the beam line
        /// for each edge and then draws the grids. Each failure writes a message and stops, and a
        /// failed beam search also queues bb7.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("DianBuJiaYeBan")]
        public void DianBuJiaYeBan()
        {
            Point3d insertPoint = new Point3d();
            Polyline banBian;
            List<ELine> list_eLine;
            if (isDrawBK)
            {
                //一点绘板板边口宽疏筋板
                banBian = Tools.DrawBanBianKuan();
                if (banBian != null)
                {
                    // In drawing mode the first vertex of the drawn boundary serves as the
                    // reference point that GetELines measures from.
                    insertPoint = banBian.GetPoint3dAt(0);
                }
            }
            else
            {
                PromptPointOptions promptPointOptions = new PromptPointOptions("\n     回车后新建筋板标记文字；\n     （0）底脚外径优先级依次为：\n     图纸已有的筋板文字；\n     图纸已有的加劲板文字；\n     图纸已有的分配梁文字；\n     现绘筋板文字；\n     加劲板文字。")
                {
                    AllowNone = true
                };
                PromptPointResult promptPointResult = Tools.WorkingEditor.GetPoint(promptPointOptions);
                if (promptPointResult.Status != PromptStatus.OK)
                {
                    // Although AllowNone is set, pressing Enter returns a non-OK status, so the
                    // command also ends here.
                    return;
                }
                var xyz = promptPointResult.Value;
                // Z is set to zero so the later distance and closest-point calculations stay in
                // the drawing plane.
                insertPoint = new Point3d(xyz.X, xyz.Y, 0);
                banBian = GuDaoTangCeToPolyline(insertPoint);
            }

            if (banBian == null)
            {
                Tools.WorkingEditor.WriteMessage("\n     未绘制出板边口宽疏筋板，请认真检查原因！");
                return;
            }
            if (banBian.NumberOfVertices != 4)
            {
                Tools.WorkingEditor.WriteMessage("\n     很抱歉，当前程序仅支持绘制矩形轨道！");
                return;
            }
            list_eLine = new List<ELine>();
            //生成四条边方向的直线
            if (!GetELines(insertPoint, banBian, list_eLine))
            {
                Tools.WorkingEditor.WriteMessage("\n     未在图纸中找到设计筋板所需的梁线条");
                Tools.WorkingDocument.SendStringToExecute("bb7" + "\n", false, false, false);
                return;
            }
            DrawBanBianKouKuan(list_eLine, banBian);
        }

        /// <summary>
        /// 寻找周边梁线，返回是否找到
        /// </summary>
        /// <param name="eLines">用于返回的边线</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool GetELines(Point3d centerPoint, Polyline polyline, List<ELine> eLines)
        {
            // GetELines finds the boundary point closest to the reference point, so the edge
            // nearest the user's pick can be tagged.
            var cenPoint = polyline.GetClosestPointTo(centerPoint, false);
            int n = polyline.NumberOfVertices;
            bool f = false;
            for (int i = 0; i < n; i++)
            {
                var pt1 = polyline.GetPoint3dAt(i);
                var pt2 = polyline.GetPoint3dAt(i >= n - 1 ? 0 : i + 1);
                var nn = Tools.GetPerpendicularFoot(centerPoint, pt1, pt2);
                var eLine = new ELine(new Line(pt1, pt2), nn.Item1, nn.Item2, centerPoint);
                // Only the first edge that contains the closest point gets Index 1. When that
                // point is a shared vertex, the edge with the lower index wins because f blocks
                // later matches.
                if (!f && polyline.GetLineSegment2dAt(i).IsOn(Tools.ToPoint2d(cenPoint)))
                {
                    eLine.Index = 1;
                    f = true;
                }
                eLines.Add(eLine);
            }
            //按四条边拓展探测区域
            var pt2s = new Point3dCollection();
            for (int i = 0; i < 2; i++)
            {
                // The boundary is offset by +3000 and by −3000. Which sign points outward depends
                // on the vertex order, so the length check keeps only the curve that grew by more
                // than 1000. Its vertices form the 3000-wide search ring.
                var pls = polyline.GetOffsetCurves(3000 - i * 6000);
                foreach (var item in pls)
                {
                    if (item is Polyline pl && pl.Length > polyline.Length + 1000)
                    {
                        for (int j = 0; j < pl.NumberOfVertices; j++)
                        {
                            pt2s.Add(pl.GetPoint3dAt(j));
                        }
                        break;
                    }
                }
            }
            //根据生成的点集合，周边寻找梁
            var psr = Tools.WorkingEditor.SelectCrossingPolygon(pt2s, new SelectionFilter(new TypedValue[] { new TypedValue(0, "LINE") }));
            if (psr != null && psr.Status == PromptStatus.OK)
            {
                using (var t = Tools.WorkingTransaction())
                {
                    var dbLines = new List<ELine>();
                    //进行筛选，筛选出符合条件的线条
                    foreach (SelectedObject item in psr.Value)
                    {
                        Line line = t.GetObject(item.ObjectId, OpenMode.ForWrite, false) as Line;
                        // Only lines on the beam layers that are longer than 250 count as
                        // candidates. With fewer than 8 candidates no edge is updated, and the
                        // method still returns true.
                        if (DJlayerNames.Contains(line.Layer) && line.Length > 250)
                        {
                            dbLines.Add(new ELine(Tools.ToPoint2d(line.StartPoint), Tools.ToPoint2d(line.EndPoint)));
                        }
                    }
                    if (dbLines.Count >= 8)
                    {
                        for (int i = 0; i < eLines.Count; i++)
                        {
                            for (int j = 0; j < dbLines.Count; j++)
                            {
                                // Every candidate's Direction is reset for each edge, so marks
                                // left from the previous edge do not carry over.
                                dbLines[j].Direction = 0;
                                if (eLines[i].Segment.IsParallelTo(dbLines[j].Segment, new Tolerance(0.5, 1)))
                                {
                                    var res = Tools.GetPerpendicularFoot(eLines[i].Segment.MidPoint, dbLines[j].Segment.StartPoint, dbLines[j].Segment.EndPoint);
                                    // A parallel line counts as this edge's beam only if its
                                    // distance from the edge midpoint is strictly between 199 and
                                    // 3000. If any edge finds no such line, the whole method
                                    // returns false.
                                    if (res.Item2 > 199 && res.Item2 < 3000)
                                    {
                                        dbLines[j].Distance = res.Item2;
                                        dbLines[j].Direction = -1;
                                    }
                                }
                            }
                            var nn = dbLines.FindAll(e => e.Direction < 0).OrderBy(e => e.Distance).ToList();
                            if (nn.Count < 1)
                            {
                                return false;
                            }
                            else    //找到重复线条处理
                            {
                                if (nn.Count > 1)
                                {
                                    if (nn[0].Distance > 299)
                                    {
                                        // Candidates closer than 50 to the previous one are
                                        // removed. The loop runs backward so removals do not shift
                                        // indices that are still to be checked. Example: distances
                                        // 350, 370 and 600 become 350 and 600.
                                        for (int k = nn.Count - 1; k > 0; k--)
                                        {
                                            if (nn[k].Distance - nn[k - 1].Distance < 50)
                                            {
                                                nn.RemoveAt(k);
                                            }
                                        }
                                        if (nn.Count > 1)
                                        {
                                            // With two distinct beams, Value1 is the gap between
                                            // them and Value2 is the nearer distance, and the edge
                                            // is shifted onto the nearer beam. Example: 350 and
                                            // 600 give Value1 = 250, Value2 = 350, and
                                            // OffsetSegment on the 350 line.
                                            eLines[i].Value1 = nn[1].Distance - nn[0].Distance;
                                            eLines[i].Value2 = nn[0].Distance;
                                            eLines[i].OffsetSegment = new LineSegment2d(nn[0].Segment.StartPoint, nn[0].Segment.EndPoint);
                                            continue;
                                        }
                                    }
                                }
                                // A single beam, a nearest beam at 299 or less, or duplicates that
                                // collapsed to one all lead here. Value1 is the nearest distance,
                                // and OffsetSegment stays on the boundary edge itself.
                                if (nn.Count == 1 || nn[0].Distance <= 299)
                                {
                                    eLines[i].Value1 = nn[0].Distance;
                                    eLines[i].OffsetSegment = new LineSegment2d(eLines[i].Segment.StartPoint, eLines[i].Segment.EndPoint);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 绘制板边口宽疏筋板
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawBanBianKouKuan(List<ELine> eLines, Polyline a)
        {
            // Builds the corner polyline. Vertex i is where edge i meets the edge before it, so it
            // corresponds to vertex i of the boundary a, while ptc collects the boundary's own
            // vertices.
            var polyline = new Polyline();
            var ptc = new Point3dCollection();
            for (int i = 0; i < 4; i++)
            {
                ptc.Add(a.GetPoint3dAt(i));
                var points = eLines[i].OffsetSegment.IntersectWith(eLines[i == 0 ? 3 : i - 1].OffsetSegment, new Tolerance(0.1, 8000));
                if (points != null)
                {
                    polyline.AddVertexAt(polyline.NumberOfVertices, points[0], 0, 0, 0);
                }
            }
            // Any missing intersection leaves fewer than four corners, and the routine stops after
            // queuing qxbb.
            if (polyline.NumberOfVertices != 4)
            {
                Tools.WorkingEditor.WriteMessage("\n          板边口宽处理出错！");
                Tools.WorkingDocument.SendStringToExecute("qxbb" + "\n", false, false, false);
                return;
            }
            polyline.Closed = true;
            using (var t = Tools.WorkingTransaction())
            {
                // A single id derived from the current OLE date is passed to every LayKouKuanGrids
                // call in this run.
                var uid = (long)(DateTime.Now.ToOADate() * 1000000);
                var eTexts = new List<EText>();
                // Text already inside the original boundary is gathered as EText and passed to
                // each grid layout call.
                var psr = Tools.WorkingEditor.SelectCrossingPolygon(ptc, new SelectionFilter(new TypedValue[] { new TypedValue(0, "TEXT") }));

                List<LineSegment2d> sw = new List<LineSegment2d>();
                if (psr != null && psr.Status == PromptStatus.OK)
                {
                    foreach (SelectedObject item in psr.Value)
                    {
                        eTexts.Add(new EText(item.ObjectId.GetObject(OpenMode.ForRead) as DBText));
                    }
                }
                if (EBan.Current.DJLa_JYB == DJMG_JYB.按板底筋)
                {
                    var lista = new List<ELine>();
                    for (int i = 0; i < 4; i++)
                    {
                        int n = i + 1 > 3 ? 0 : i + 1;
                        // In the 按板底筋 mode, the grid edges come from the new corner polyline, but
                        // each one keeps the Value1 found for the matching boundary edge.
                        var el = new ELine(polyline.GetPoint2dAt(i), polyline.GetPoint2dAt(n));
                        el.Value1 = eLines[i].Value1;
                        lista.Add(el);
                    }
                    // The rectangle test uses the original edges: the first two must be
                    // perpendicular, and opposite sides must differ in length by less than 10.
                    // Only a shape that fails this test, together with 环抱加密区 in MRZZ_DJ, produces
                    // the segments in sw.
                    bool isRectangle = eLines.Count == 4 && eLines[0].Segment.IsPerpendicularTo(eLines[1].Segment, new Tolerance(0.05, 0)) &&
                    Math.Abs(eLines[0].Segment.Length - eLines[2].Segment.Length) < 10 &&
                    Math.Abs(eLines[1].Segment.Length - eLines[3].Segment.Length) < 10;
                    if (!isRectangle && EBan.Current.MRZZ_DJ.Contains("环抱加密区"))
                    {
                        sw = OffsetEdgeLines(lista, polyline, null);
                    }
                    LayKouKuanGrids(t, lista, eTexts, uid, "板底口宽筋", sw);

                }
                else
                {
                    LayKouKuanGrids(t, eLines, eTexts, uid, "板边口宽筋", sw);
                }

                for (int i = 0; i < 4; i++)
                {
                    // Value2 above 299 is set only when two separate beams were found for the
                    // edge. For those edges an extra strip is laid between the new polyline edge
                    // and the original boundary edge.
                    if (eLines[i].Value2 > 299)
                    {
                        var eLs = new List<ELine>();
                        int n = i + 1 > 3 ? 0 : i + 1;
                        // The four lines trace the strip from the new corner i to the new corner
                        // n, back along the original edge, and closed again at corner i. The first
                        // line carries the edge's Value1 and Index 1.
                        eLs.Add(new ELine(polyline.GetPoint2dAt(i), polyline.GetPoint2dAt(n)));
                        eLs.Add(new ELine(polyline.GetPoint2dAt(n), a.GetPoint2dAt(n)));
                        eLs.Add(new ELine(a.GetPoint2dAt(n), a.GetPoint2dAt(i)));
                        eLs.Add(new ELine(a.GetPoint2dAt(i), polyline.GetPoint2dAt(i)));
                        eLs[0].Value1 = eLines[i].Value1;
                        eLs[0].Index = 1;
                        LayKouKuanGrids(t, eLs, eTexts, uid, "板边口宽封板筋", sw);
                    }
                }
                // The corner polyline is drawn and the grids are committed in one transaction.
                // After that, the counter is increased and qxbb is queued.
                Tools.DrawBBKpolyline(polyline, 40);
                t.Commit();
                IncreaseBanBianHao();
                Tools.WorkingDocument.SendStringToExecute("qxbb" + "\n", false, false, false);
            }
        }
    }
}
