/*
 * Revises wall lines in an AutoCAD drawing by comparing segments on the QingLayer layers against
 * segments on the ZhuLayer layers. SelQiangZhuLayers fills both layer lists from the user's picks
 * and then queues AutoID_DrawQiang or QiangTuRevise, depending on Option. QiangTuRevise collects
 * segments through SelectionQiangInfo and cleans them with ExcludeCoincide. It then trims
 * QingLayer segments where ZhuLayer segments overlap them and merges overlapping survivors.
 * Finally it erases the selected QingLayer entities, redraws the survivors on layer 墙, and calls
 * itself again until the selection is cancelled. Each segment's num marks its state: negative
 * means live, and 100000 means dropped.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text.RegularExpressions;
using System.Windows.Forms;

using Line = Autodesk.AutoCAD.DatabaseServices.Line;

namespace CADDraw.Control
{
    public partial class DwgTool : UserControl
    {
        [CommandMethod("QiangTuRevise")]
        public void QiangTuRevise()
        {
            // The lock is released by hand on each normal exit: after a cancelled selection, after
            // the commit, and when either layer list is empty. The success path releases it before
            // the recursive call, so the next round can take its own lock.
            DocumentLock docLock = Tools.WorkingDocument.LockDocument();
            // Queues LAYERSTATE_RESTORE with a layer-state name and the Enter presses that answer
            // its prompts. Because each round re-enters this method, it is queued again every
            // round.
            Tools.WorkingDocument.SendStringToExecute("LAYERSTATE_RESTORE\nlets80g\n\n", false, false, false);

            #region 修正墙图
            // Revision runs only when both layer lists filled by SelQiangZhuLayers are non-empty;
            // otherwise the method just releases the lock.
            if (QingLayer.Count > 0) //清虚报图层
            {

                if (ZhuLayer.Count > 0)
                {
                    List<LineS2d_Q> qiangL2ds = new List<LineS2d_Q>();
                    List<LineS2d_Q> zhuL2ds = new List<LineS2d_Q>();
                    List<EText> ETexts = new List<EText>();
                    // SelectionQiangInfo fills qiangL2ds from QingLayer entities and zhuL2ds from
                    // ZhuLayer entities. The whole selection it returns is kept for the erase step
                    // below.
                    SelectionSet sel = SelectionQiangInfo("请选择剖面线所在墙图：", qiangL2ds, zhuL2ds, ETexts);
                    // A null selection means the prompt was cancelled. Clearing both lists ends
                    // the repeat loop started by the recursive call below, so another run needs
                    // SelQiangZhuLayers first.
                    if (sel == null)
                    {
                        QingLayer.Clear();
                        ZhuLayer.Clear();
                        docLock.Dispose();
                        return;
                    }
                    Transaction tr = Tools.WorkingTransaction();
                    try
                    {
                        //首先修正标注图的线
                        ExcludeCoincide(qiangL2ds, zhuL2ds);
                        // The original count caps how far the splitting below may grow the list.
                        int qiangCount = qiangL2ds.Count;
                        int i = 0;
                        // A while loop that re-reads Count is used because splitting appends
                        // entries, and those new entries are then visited and checked against the
                        // ZhuLayer segments too.
                        while (i < qiangL2ds.Count)
                        {
                            // Only live entries are trimmed; ExcludeCoincide may already have
                            // marked some with 100000.
                            if (qiangL2ds[i].num < 0)
                            {
                                LineSegment2d line1 = (qiangL2ds[i].lineSegment2d);
                                for (int j = 0; j < zhuL2ds.Count; j++)
                                {
                                    // Tolerance here takes a vector tolerance of 0.01 and a point
                                    // tolerance of 5.
                                    if (zhuL2ds[j].num <= 0 && (line1).IsColinearTo((zhuL2ds[j].lineSegment2d), new Tolerance(0.01, 5)))
                                    {
                                        Point2d p1 = line1.StartPoint;
                                        Point2d p2 = line1.EndPoint;
                                        double lw = line1.Length + 5;
                                        // L1 and L2 sum the distances from the ZhuLayer end and
                                        // start points to both ends of line1. A sum near
                                        // line1.Length means that point lies on line1; a larger
                                        // sum means it lies beyond an end.
                                        double L1 = (zhuL2ds[j].lineSegment2d.EndPoint - p1).Length + (zhuL2ds[j].lineSegment2d.EndPoint - p2).Length;
                                        double L2 = (zhuL2ds[j].lineSegment2d.StartPoint - p1).Length + (zhuL2ds[j].lineSegment2d.StartPoint - p2).Length;
                                        // Neither ZhuLayer point lies on line1, whether the lines
                                        // are apart or the ZhuLayer segment spans past both ends,
                                        // so the pair is skipped.
                                        if (L1 > lw && L2 > lw) continue;
                                        // Nearly equal sums here mean both ZhuLayer points lie on
                                        // line1, so the ZhuLayer segment sits inside it.
                                        if (Math.Abs(L1 - L2) < 2)
                                        {
                                            List<Point2d> pis = new List<Point2d>();
                                            pis.AddRange(new Point2d[] { line1.StartPoint, line1.EndPoint, zhuL2ds[j].lineSegment2d.StartPoint, zhuL2ds[j].lineSegment2d.EndPoint });
                                            // Sorts the four points by their projection on line1's
                                            // direction. Example: line1 (0,0)-(1000,0) and
                                            // ZhuLayer (600,0)-(400,0) give 0, 400, 600, 1000, so
                                            // pis[0]-pis[1] and pis[2]-pis[3] are the uncovered
                                            // pieces on either side.
                                            pis.Sort((a, b) =>
                                            {
                                                return (a - line1.StartPoint).DotProduct(line1.Direction).CompareTo((b - line1.StartPoint).DotProduct(line1.Direction));
                                            });
                                            bool line1change = false;
                                            // A piece longer than 150 replaces line1. If both
                                            // pieces qualify, the second becomes a new entry
                                            // copied from this one; if only the second qualifies,
                                            // it replaces line1; if neither does, line1 stays
                                            // whole. In the example, (0,0)-(400,0) stays in place
                                            // and (600,0)-(1000,0) is appended.
                                            if ((pis[0] - pis[1]).Length > 150)
                                            {
                                                qiangL2ds[i].lineSegment2d = new LineSegment2d(pis[0], pis[1]);
                                                line1change = true;
                                            }
                                            if ((pis[2] - pis[3]).Length > 150)
                                            {
                                                if (line1change)
                                                    qiangL2ds.Add(new LineS2d_Q(qiangL2ds[i], new LineSegment2d(pis[2], pis[3])));
                                                else
                                                    qiangL2ds[i].lineSegment2d = new LineSegment2d(pis[2], pis[3]);
                                            }
                                        }
                                        else
                                        {
                                            // One ZhuLayer point lies on line1 and the other
                                            // beyond it, so the covered end is cut off. Example:
                                            // line1 (0,0)-(1000,0) and ZhuLayer (-200,0)-(300,0)
                                            // give L2 = 1400 > 1020, and the ZhuLayer end is 300
                                            // from p1, so line1 becomes (300,0)-(1000,0). A
                                            // ZhuLayer point within 5 of the end leaves nothing to
                                            // cut.
                                            if (L2 > line1.Length + 20 && (zhuL2ds[j].lineSegment2d.EndPoint - p1).Length > 5)
                                            {
                                                qiangL2ds[i].lineSegment2d = new LineSegment2d(zhuL2ds[j].lineSegment2d.EndPoint, qiangL2ds[i].lineSegment2d.EndPoint);
                                            }
                                            else if (L1 > line1.Length + 20 && (zhuL2ds[j].lineSegment2d.StartPoint - p2).Length > 5)
                                            {
                                                // Mirror case: the ZhuLayer segment runs past
                                                // line1's end point, so line1 keeps its start and
                                                // now ends at the ZhuLayer start.
                                                qiangL2ds[i].lineSegment2d = new LineSegment2d(qiangL2ds[i].lineSegment2d.StartPoint, zhuL2ds[j].lineSegment2d.StartPoint);
                                            }
                                        }
                                        // line1 is refreshed so the next ZhuLayer segment is
                                        // compared against the trimmed segment, not the original.
                                        line1 = qiangL2ds[i].lineSegment2d;
                                    }
                                }
                            }
                            // Stops once the list holds more than twice the original count,
                            // bounding the appends. For example, with 10 original segments the
                            // loop stops after a 21st exists.
                            if (qiangCount * 2 < qiangL2ds.Count) break;
                            i++;
                        }
                        //排除重合的线
                        for (int k = 0; k < qiangL2ds.Count - 1; k++)
                        {
                            // Second pass: overlapping colinear live segments are merged into the
                            // earlier entry, and the later ones are marked 100000.
                            if (qiangL2ds[k].num < 0)
                            {
                                LineSegment2d line1 = (qiangL2ds[k].lineSegment2d);
                                for (int j = k + 1; j < qiangL2ds.Count; j++)
                                {
                                    if (qiangL2ds[j].num >= 0) continue;
                                    if ((line1).IsColinearTo((qiangL2ds[j].lineSegment2d), new Tolerance(0.001, 5)))
                                    {
                                        LineSegment2d line2 = (qiangL2ds[j].lineSegment2d);

                                        double dist = (line1.MidPoint - line2.MidPoint).Length;
                                        // Midpoints and lengths both within 2 mean a duplicate,
                                        // which is simply dropped.
                                        if (dist < 2 && Math.Abs(line1.Length - line2.Length) < 2)
                                        {
                                            qiangL2ds[j].num = 100000;
                                        }
                                        else if (dist < line1.Length / 2 + line2.Length / 2 + 2)
                                        {
                                            // Reached when the midpoints are closer than half the
                                            // summed lengths plus 2, so the segments overlap or
                                            // touch. If line2 starts on line1, the merge spans
                                            // line1.Start to line2.End; otherwise it spans
                                            // line2.Start to line1.End. Example: (0,0)-(500,0)
                                            // with (400,0)-(900,0) gives 400+100 = 500 < 502, so
                                            // the merge is (0,0)-(900,0).
                                            if (((line1).StartPoint - (line2).StartPoint).Length + ((line1).EndPoint - (line2).StartPoint).Length < line1.Length + 2)
                                            {
                                                qiangL2ds[k].lineSegment2d = new LineSegment2d(line1.StartPoint, line2.EndPoint);
                                            }
                                            else
                                            {
                                                qiangL2ds[k].lineSegment2d = new LineSegment2d(line2.StartPoint, line1.EndPoint);
                                            }
                                            // midle is kept in step with the new segment's
                                            // midpoint.
                                            qiangL2ds[k].midle = qiangL2ds[k].lineSegment2d.MidPoint;
                                            qiangL2ds[j].num = 100000;
                                            // The merged segment is compared against the remaining
                                            // entries.
                                            line1 = qiangL2ds[k].lineSegment2d;
                                        }
                                    }
                                }
                            }
                        }
                        //删除修正前的所有线
                        for (int p = 0; p < sel.Count; p++)
                        {
                            ObjectId id = sel[p].ObjectId;
                            Entity item = id.GetObject(OpenMode.ForWrite) as Entity;
                            // Every selected entity on a QingLayer layer is erased, including
                            // texts and short lines that were never collected. ZhuLayer entities
                            // stay, and the surviving segments are redrawn below as new lines.
                            if (QingLayer.Contains(item.Layer))
                                item.Erase();
                        }
                        LayerTools.CreateLayer("墙", 4);
                        for (int p = 0; p < qiangL2ds.Count; p++)
                        {
                            if (qiangL2ds[p].num >= 0) continue;
                            // The same 150 minimum as at collection applies again, since trimming
                            // can leave short pieces.
                            if (qiangL2ds[p].lineSegment2d.Length > 150)
                                Tools.AddEntity(tr, new Line(qiangL2ds[p].lineSegment2d.StartPoint.ToPoint3d(), qiangL2ds[p].lineSegment2d.EndPoint.ToPoint3d()), "墙");
                        }


                        // The commit keeps both the erasures and the new lines; the finally block
                        // disposes the transaction even if a step throws.
                        tr.Commit();
                    }
                    finally
                    {
                        if (tr != null)
                            tr.Dispose();
                    }
                    docLock.Dispose();
                    // Starts another round with the same layer lists and prompts again. Rounds
                    // repeat until the selection prompt is cancelled, which clears the lists.
                    QiangTuRevise();
                    return;
                }
            }
            #endregion
            docLock.Dispose();
        }
        #region 选择修正墙图
        /// <summary>
        /// 选择剖面墙图所在的图层
        /// </summary>
        [CommandMethod("SelQiangZhuLayers")]
        public void SelQiangZhuLayers()
        {
            // Two rounds run: z 0 collects QingLayer and z 1 collects ZhuLayer. Each message array
            // is indexed by z.
            string[] Messages = new string[] { "请选择清虚报图（选中任意线段清虚报图线所在图层全部显示）：", "请选择轴网图（选中任意线段剖轴网图线所在图层全部显示）：" };
            for (int z = 0; z < 2; z++)
            {
                // BoBao_ is called only when CADversion is below 25.
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_(Messages[z]);
                }
                List<string> Layers = new List<string>();
                // Picks one entity per prompt until the prompt returns anything other than OK,
                // such as after Enter.
                while (true)
                {
                    PromptSelectionOptions options = new PromptSelectionOptions();
                    options.MessageForAdding = Messages[z] + "按回车结束选择";
                    options.SingleOnly = true;
                    // The filter ORs entity type names. For z 0 the first term uses the Option
                    // field's value as a type name, and for z 1 it uses ZHT; LINE and a long list
                    // of other types follow.
                    TypedValue[] value = new TypedValue[] { new TypedValue((int)DxfCode.Operator, "<OR"), new TypedValue((int)DxfCode.Start, z == 0 ? DwgTool.Option : "ZHT"),
                    new TypedValue((int)DxfCode.Start, "LINE"),new TypedValue((int)DxfCode.Start, "AECC_ALIGNMENT_2D,AECC_ALIGNMENT_DRAINAGE_2D,AECC_ALIGNMENT_SEGMENTED_2D,AECC_ALIGNMENT_SPIRAL_2D,ARC,BREAK,CAMERA,COORDINATIONMODEL,DIMENSION,DWFUNDERLAY,HATCH,HELIX,LEADER,LIGHT,LINE,PIPE_BEND,POINTOBJ,POLYLINE,POLYLINE_2D,POLYLINE_3D,POLYLINE_PFACE,POLYLINE_MESH,RAY,REGION,SPLINE,SURFACE_BLEND,SURFACE_CURVE,SURFACE_ENVELOPE,SURFACE_FILLET,SURFACE_NETWORK,SURFACE_OFFSET,SURFACE_PATCH,SURFACE_REVOLVED_PATCH,SURFACE_PLANE,SURFACE_EXTRUDED_PATCH,SURFACE_LOFTED_PATCH,SURFACE_SWEPT_PATCH,SURFACE_TRIMMED,TABLE,VIEWPORT,WIPEOUT,XLINE,POLYLINE,POINTCLOUDEX"),new TypedValue((int)DxfCode.Operator,"OR>")
                    };
                    SelectionFilter filter = new SelectionFilter(value);
                    PromptSelectionResult result = Tools.WorkingEditor.GetSelection(options, filter);
                    if (result.Status != PromptStatus.OK)
                        break;
                    for (int i = 0; i < result.Value.Count; i++)
                    {
                        Transaction tr = Tools.WorkingTransaction();
                        try
                        {
                            ObjectId id = result.Value[i].ObjectId;
                            Entity item = id.GetObject(OpenMode.ForRead) as Entity;
                            // Each pick's layer is passed to HiddenLayer and its name recorded,
                            // each in its own committed transaction. Repeated picks on one layer
                            // repeat the name, and Distinct removes the copies below.
                            LayerTools.HiddenLayer(item.LayerId);
                            Layers.Add(item.Layer);
                            tr.Commit();
                        }
                        finally
                        {
                            if (tr != null)
                                tr.Dispose();
                        }

                    }
                }
                // With no pick the whole command stops, and the layer lists keep whatever they
                // held before.
                if (Layers.Count == 0)
                {
                    string[] Messages2 = new string[] { "必须要选择剖面图所在图层中的一根线段，请重新选择！", "必须要选择轴网图所在图层中的一根线段，请重新选择" };
                    if (EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_(Messages2[z]);
                    }
                    Tools.WorkingEditor.WriteMessage(Messages2[z] + "命令已终止");
                    break;
                }
                if (z == 0)
                    QingLayer = Layers.Distinct().ToList();//清虚报图层
                else
                    ZhuLayer = Layers.Distinct().ToList();//轴网图层
            }
            // Every collected layer is passed to ShowLayer after picking ends.
            Transaction tr1 = Tools.WorkingTransaction();
            try
            {
                foreach (var item in QingLayer)
                {
                    LayerTools.ShowLayer(item);
                }
                foreach (var item in ZhuLayer)
                {
                    LayerTools.ShowLayer(item);
                }
                tr1.Commit();
            }
            finally
            {
                if (tr1 != null)
                    tr1.Dispose();
            }
            // The follow-up command is queued only if both lists are non-empty. Option selects
            // AutoID_DrawQiang for SelZhuLayer or QiangTuRevise for SelQingLayer; any other value
            // queues nothing.
            if (QingLayer.Count > 0)
            {
                if (ZhuLayer.Count > 0)
                {
                    if (Option == "SelZhuLayer")
                    {
                        Tools.WorkingDocument.SendStringToExecute("AutoID_DrawQiang\n", false, false, false);
                    }
                    else if (Option == "SelQingLayer") //选择修正墙图
                    {
                        Tools.WorkingDocument.SendStringToExecute("QiangTuRevise\n", false, false, false);
                    }
                }
            }
        }
        #endregion
        #region 剖轴网图
        /// <summary>
        /// 选择两个图同的范围
        /// </summary>
        public static SelectionSet SelectionQiangInfo(string mess, List<LineS2d_Q> qiangL2ds, List<LineS2d_Q> zhuL2ds, List<EText> ETexts)
        {
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(mess);
            }
            PromptSelectionOptions options = new PromptSelectionOptions();
            options.MessageForAdding = mess;
            // The OR filter admits an entity that is one of the listed types or lies on any
            // ZhuLayer or QingLayer layer. The loop below sorts entities by layer again and
            // ignores the rest.
            SelectionFilter filter = new SelectionFilter(
                new TypedValue[]
                {
                        new TypedValue((int)DxfCode.Operator, "<OR"),
                        new TypedValue((int)DxfCode.Start, "POLYLINE,DIMENSION,LINE,ARC,TEXT,POINTOBJ"),
                        new TypedValue((int)DxfCode.LayerName,string.Join(",",ZhuLayer)),
                        new TypedValue((int)DxfCode.LayerName,string.Join(",",QingLayer)),
                        new TypedValue((int)DxfCode.Operator,"OR>")
                }
                );
            PromptSelectionResult result = Tools.WorkingEditor.GetSelection(options, filter);
            if (result.Status != PromptStatus.OK)
                return null;
            // The transaction is only read through and is disposed without a commit.
            Transaction tr = Tools.WorkingTransaction();
            try
            {
                SelectionSet objs = result.Value;
                for (int i = 0; i < objs.Count; i++)
                {
                    ObjectId id = objs[i].ObjectId;
                    Entity item = id.GetObject(OpenMode.ForRead) as Entity;
                    // ZhuLayer is tested first, so a layer present in both lists is treated as
                    // ZhuLayer.
                    if (ZhuLayer.Contains(item.Layer))
                    {
                        // ZhuLayer polylines and lines are kept at any length; QingLayer ones must
                        // exceed 150.
                        if (item is Polyline pline1)
                            AddExplodedLines(pline1, zhuL2ds);
                        else if (item is Line line)
                        {
                            zhuL2ds.Add(new LineS2d_Q(line));
                        }
                    }
                    else if (QingLayer.Contains(item.Layer))
                    {
                        if (item is Polyline pline2)
                            AddExplodedLines(pline2, qiangL2ds, true);
                        else if (item is Line line)
                        {
                            if (line.Length > 150)
                                qiangL2ds.Add(new LineS2d_Q(line));
                        }
                        else if (item is DBText dBText)
                        {
                            string Text = dBText.TextString;
                            // Keeps texts containing 轴网生成, or a 墙 not directly followed by a
                            // character in the U+4E00–U+9FA5 range. For example, 墙1 matches but 墙体
                            // does not.
                            if (Text.Contains("轴网生成") || Regex.IsMatch(Text, @"墙(?![\u4E00-\u9FA5])"))
                            {
                                ETexts.Add(new EText(dBText));
                            }
                        }
                    }
                }
            }
            finally
            {
                if (tr != null)
                    tr.Dispose();
            }

            // The whole selection is returned, including entities on neither layer list.
            return result.Value;
        }
        /// <summary>
        /// 炸开多段线，收集其中的直线与圆弧弦线
        /// </summary>
        private static void AddExplodedLines(Polyline polyline, List<LineS2d_Q> L2ds, bool skipShort = false)
        {
            // Explode fills obj with new entities built from the polyline's segments and leaves
            // the polyline itself in place.
            DBObjectCollection obj = new DBObjectCollection();
            polyline.Explode(obj);
            foreach (Entity item in obj)
            {
                if (item is Line || item is Arc)
                {
                    Line line;
                    if (item is Arc arc)
                    {
                        // An arc is replaced by its chord from start point to end point, so bulged
                        // segments become straight.
                        line = new Line(arc.StartPoint, arc.EndPoint);
                    }
                    else
                        line = item as Line;
                    // With skipShort only pieces longer than 150 are kept; otherwise every piece
                    // is kept.
                    if ((skipShort && line.Length > 150) || !skipShort)
                        L2ds.Add(new LineS2d_Q(line));
                }
            }
        }
        /// <summary>
        /// 排除重合的轴线,保证轴线线段上只有一根线
        /// </summary>
        public static void ExcludeCoincide(List<LineS2d_Q> qiangL2ds, List<LineS2d_Q> zhuL2ds)
        {
            //去除轴线上重复的线
            for (int i = 0; i < zhuL2ds.Count - 1; i++)
            {
                // Merges overlapping colinear ZhuLayer segments so that each run becomes one
                // segment; segments shorter than 50 are dropped.
                if (zhuL2ds[i].num >= 0) continue;
                LineSegment2d line1 = (zhuL2ds[i].lineSegment2d);
                if (line1.Length < 50) { zhuL2ds[i].num = 100000; continue; }
                for (int j = i + 1; j < zhuL2ds.Count; j++)
                {
                    if (zhuL2ds[j].num >= 0) continue;
                    LineSegment2d line2 = (zhuL2ds[j].lineSegment2d);
                    if ((line1).IsColinearTo((line2), new Tolerance(0.01, 3)))
                    {
                        int type = 0; //type=1表示line1在line2的基础上修改，为2表示line2在line1上修改
                        // Type 1 applies when line2's start lies on line1; type 2 applies when
                        // line2's end does. Example: (0,0)-(500,0) with (450,0)-(800,0) gives
                        // 450+50 = 500 < 505, so type 1 applies and the merge is (0,0)-(800,0).
                        if ((line1.StartPoint - line2.StartPoint).Length + (line1.EndPoint - line2.StartPoint).Length < line1.Length + 5)
                            type = 1;
                        else if ((line1.StartPoint - line2.EndPoint).Length + (line1.EndPoint - line2.EndPoint).Length < line1.Length + 5)
                            type = 2;
                        if (type > 0)
                        {
                            zhuL2ds[j].num = 100000;
                            zhuL2ds[i].lineSegment2d = new LineSegment2d(type == 1 ? line1.StartPoint : line2.StartPoint, type == 1 ? line2.EndPoint : line1.EndPoint);
                            // Later segments are checked against the merged one, so a chain stored
                            // in order merges in one pass.
                            line1 = zhuL2ds[i].lineSegment2d;
                        }
                    }
                }

            }
            //去除轴线包裹下的线
            for (int i = 0; i < zhuL2ds.Count; i++)
            {
                // Second pass: drops QingLayer segments that lie along a ZhuLayer segment.
                if (zhuL2ds[i].num >= 0) continue;
                LineSegment2d line1 = (zhuL2ds[i].lineSegment2d);
                for (int j = 0; j < qiangL2ds.Count; j++)
                {
                    if (qiangL2ds[j].num >= 0) continue;
                    LineSegment2d line2 = (qiangL2ds[j].lineSegment2d);
                    // Short QingLayer segments are dropped here as well, but only when at least
                    // one live ZhuLayer segment lets this loop run.
                    if (line2.Length < 150)
                        qiangL2ds[j].num = 100000;
                    else if ((line1).IsColinearTo((line2), new Tolerance(0.01, 3)))
                    {
                        // A QingLayer segment at least 3 longer than the ZhuLayer segment is kept
                        // for QiangTuRevise to trim.
                        if (line2.Length >= line1.Length + 3) continue;
                        // Otherwise it is dropped when its midpoint lies on the ZhuLayer segment.
                        // Example: ZhuLayer (0,0)-(1000,0) and QingLayer (200,0)-(500,0) have
                        // midpoint 350, giving 350+650 = 1000 < 1003.
                        if ((line1.StartPoint - line2.MidPoint).Length + (line1.EndPoint - line2.MidPoint).Length < line1.Length + 3)
                        {
                            qiangL2ds[j].num = 100000;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Queues SelQiangZhuLayers, which then queues the follow-up named by Option.
        /// </summary>
        private void 剖轴网图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("SelQiangZhuLayers\n", false, false, false);

        }

        /// <summary>
        /// Queues QiangTuRevise directly; it does nothing unless both layer lists were filled
        /// earlier.
        /// </summary>
        private void 修正墙线ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("QiangTuRevise\n", false, false, false);

        }

        /// <summary>
        /// After ShowAllLayer, sends a window message to the document window's handle.
        /// </summary>
        private void 显示所有图层ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolCenter.ShowAllLayer();
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Queues the TTTTTUUUUU command.
        /// </summary>
        private void 外框与外墙线重线ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("TTTTTUUUUU\n", false, false, false);

        }
    }
}
