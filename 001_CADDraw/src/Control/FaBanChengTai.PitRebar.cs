/*
 * Adds an AutoCAD command that turns selected boundary polylines into pit solids and rebar
 * drawings, plus a menu handler that fills in the slope-bar end texts. The command reads the
 * selection, and for each border GetJiKenParameters builds a JC_JiKen from the panel settings and
 * any texts inside the border. DrawJiKenBody then offsets and lofts the border and fills the
 * paired outer and inner edge lists. For four-sided borders, DrawBottomSteel and DrawSlopeSteel
 * use those lists to place bars, and both hand off to AddSteelLine. The static Option_JK mode and
 * the EFaBan.Current settings steer almost every branch.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
namespace CADDraw.Control
{
    public partial class FaBanChengTai : UserControl
    {
        /// <summary>
        /// Command entry point. It collects texts and borders from one selection and processes
        /// every border in one transaction. Bars are drawn only for borders that pass the rectangle
        /// test. The transaction is committed only when at least one border was found; otherwise it
        /// is disposed without a commit, so nothing it added is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("JiSuangJiKen")]
        public void JiSuangJiKen()
        {
            string text = "请选择板的边界线：";
            // An Option_JK of -1 means no texts are read, so the prompt only asks for borders.
            bool readTexts = FaBanChengTai.Option_JK > -1;
            if (readTexts)
            {
                text = "请选择板的边界线，框选范围内的配筋表及编号：";
            }
            // For CAD versions below 25, the prompt text is also passed to Tools.BoBao_ before the
            // selection starts.
            bool isOldVersion = EMenu.Current.CADversion < 25;
            if (isOldVersion)
            {
                Tools.BoBao_(text);
            }
            PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
            promptSelectionOptions.MessageForAdding = text;
            // LINE and MTEXT entities pass this filter, but the loop below keeps only DBText and
            // Polyline objects, so they are ignored.
            PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("_DXF,LINE,LWPOLYLINE,MTEXT,TEXT"));
            bool isSelected = selection.Status == PromptStatus.OK;
            if (isSelected)
            {
                Transaction transaction = Tools.WorkingTransaction();
                try
                {
                    SelectionSet value = selection.Value;
                    List<DBText> texts = new List<DBText>();
                    List<Polyline> borders = new List<Polyline>();
                    for (int i = 0; i < value.Count; i++)
                    {
                        ObjectId objectId = value[i].ObjectId;
                        Entity entity = objectId.GetObject(OpenMode.ForRead, false, false) as Entity;
                        DBText dbtext = entity as DBText;
                        bool isText = dbtext != null;
                        if (isText)
                        {
                            // Texts are kept only when Option_JK allows reading them; otherwise
                            // GetJiKenParameters receives an empty list and uses the panel
                            // defaults.
                            bool keepText = FaBanChengTai.Option_JK > -1;
                            if (keepText)
                            {
                                texts.Add(dbtext);
                            }
                        }
                        else
                        {
                            Polyline polyline = entity as Polyline;
                            // A polyline with two or fewer vertices cannot enclose an area and is
                            // skipped.
                            bool isBorder = polyline != null && polyline != null && polyline.NumberOfVertices > 2;
                            if (isBorder)
                            {
                                borders.Add(polyline);
                            }
                        }
                    }
                    for (int j = 0; j < borders.Count; j++)
                    {
                        Polyline border = borders[j];
                        JC_JiKen jiKen = this.GetJiKenParameters(border, texts);
                        List<LineSegment2d> outerLines = new List<LineSegment2d>();
                        List<LineSegment2d> innerLines = new List<LineSegment2d>();
                        // The border is passed by ref because DrawJiKenBody replaces it with an
                        // offset copy when KouBu is non-zero. The erase, the vertex count and the
                        // rectangle test below then act on that copy.
                        this.DrawJiKenBody(transaction, jiKen, ref border, outerLines, innerLines);
                        // Uses the same H2WBJ_JK condition under which DrawJiKenBody draws the
                        // inner outline, so the outline takes the border's place in the drawing.
                        bool eraseBorder = FaBanChengTai.Option_JK != 1 && EFaBan.Current.H2WBJ_JK == isDel.否;
                        if (eraseBorder)
                        {
                            border.Erase(true);
                        }
                        int numberOfVertices = border.NumberOfVertices;
                        // Rebar is drawn only in modes above 0 and only for four-sided borders.
                        // Opposite outer edges must differ in length by less than 10, and the
                        // first corner must be perpendicular within an angular tolerance of 0.05.
                        bool isRectangle = FaBanChengTai.Option_JK > 0 && numberOfVertices == 4 && Math.Abs(outerLines[0].Length - outerLines[2].Length) < 10.0 && Math.Abs(outerLines[1].Length - outerLines[3].Length) < 10.0 && outerLines[0].IsPerpendicularTo(outerLines[1], new Tolerance(0.05, 0.0));
                        if (isRectangle)
                        {
                            // Every bar drawn for this border shares this tag. For example, an
                            // OADate of 2.5 gives 2500000.
                            long banSign = (long)(DateTime.Now.ToOADate() * 1000000.0);
                            // k = 0 lays bars along edge 0, spread across edge 1. k = 1 lays bars
                            // along edge 1, spread across edge 2. Together they cover both plan
                            // directions.
                            for (int k = 0; k < 2; k++)
                            {
                                this.DrawBottomSteel(transaction, jiKen, outerLines[k], outerLines[k + 1], banSign);
                            }
                            for (int l = 0; l < numberOfVertices; l++)
                            {
                                // Runs from the outer edge midpoint to its perpendicular foot on
                                // the matching inner edge, so its length is the plan width of that
                                // slope.
                                LineSegment2d slopeLine = new LineSegment2d(outerLines[l].MidPoint, Tools.GetProjectedPoint(outerLines[l].MidPoint, innerLines[l]));
                                this.DrawSlopeSteel(transaction, jiKen, outerLines[l], slopeLine, banSign);
                            }
                            // Called once per drawn rectangle, after all of its bars.
                            IncreaseBianHao();
                        }
                    }
                    bool hasBorders = borders.Count > 0;
                    if (hasBorders)
                    {
                        transaction.Commit();
                    }
                }
                finally
                {
                    bool hasTransaction = transaction != null;
                    if (hasTransaction)
                    {
                        transaction.Dispose();
                    }
                }
                bool runScript = FaBanChengTai.Option_JK > -1;
                if (runScript)
                {
                    // SendStringToExecute queues the string to run after this command returns, so
                    // the script starts only after the transaction has been closed.
                    Tools.WorkingDocument.SendStringToExecute("Script" + Keyboard.Return + "frince" + Keyboard.Return.ToString(), false, false, false);
                }
            }
        }

        /// <summary>
        /// Builds the pit body for one border. The border is closed and optionally offset by KouBu,
        /// and an inner outline is made by offsetting it by a depth-based amount. Both outlines are
        /// placed at their depths, and a solid may be lofted between them. Matching edges i→i+1 of
        /// both outlines are appended to outerLines and innerLines, which the caller indexes by
        /// edge number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawJiKenBody(Transaction transaction, JC_JiKen jiKen, ref Polyline border, List<LineSegment2d> outerLines, List<LineSegment2d> innerLines)
        {
            Tools.PolylineOptimize(border);
            bool isOpen = !border.Closed;
            if (isOpen)
            {
                // Closing the border makes the offset and the loft treat it as a loop.
                border.Closed = true;
            }
            border.Layer = AutoDraw.LayerName_JiaYeJin;
            bool hasOutset = jiKen.KouBu != 0;
            if (hasOutset)
            {
                // Even when the offset result has too few vertices it still replaces the border,
                // but it is added to the drawing only when it is valid.
                border = Tools.GetPolyline(border, (double)jiKen.KouBu);
                bool isValid = border.NumberOfVertices > 2;
                if (isValid)
                {
                    Tools.AddEntity(transaction, border, AutoDraw.LayerName_DiJin);
                }
            }
            double offset = jiKen.wallHeight_BiLi[0];
            bool fromSlope = FaBanChengTai.Option_JK == -1;
            if (fromSlope)
            {
                // In slope mode the inner offset is the depth divided by the tangent of the slope
                // angle, passed through Tools.ceiling with 5. For example, a depth of 1000 at 45°
                // gives 1000.
                offset = Tools.ceiling(jiKen.DangQian墙宽_上_下[0] / Math.Tan(jiKen.PaMo_JiaoDu[0] * 3.141592653589793 / 180.0), 5);
            }
            Polyline polyline = Tools.GetPolyline(border, offset);
            int numberOfVertices = polyline.NumberOfVertices;
            bool hasVertices = numberOfVertices > 2;
            if (hasVertices)
            {
                Point3d[] outerPoints = new Point3d[numberOfVertices];
                Point3d[] innerPoints = new Point3d[numberOfVertices];
                // XDBG_FB is scaled by -1000. For example, 1.5 gives a baseDepth of -1500, and 0
                // leaves the base at 0.
                double baseDepth = (EFaBan.Current.XDBG_FB != 0.0) ? (EFaBan.Current.XDBG_FB * -1000.0) : 0.0;
                // In modes above -1, the bottom lies DangQian墙宽_上_下[0] + WallLength[0] below the
                // base and the top lies DangQian墙宽_上_下[0] below it. In mode -1 the bottom is base
                // + DangQian墙宽_上_下[0] and the top is the base. Both are negated into Z below.
                double bottomDepth = baseDepth + (double)jiKen.DangQian墙宽_上_下[0] + (double)((FaBanChengTai.Option_JK > -1) ? jiKen.WallLength[0] : 0);
                double topDepth = baseDepth + (double)((FaBanChengTai.Option_JK > -1) ? jiKen.DangQian墙宽_上_下[0] : 0);
                for (int i = 0; i < numberOfVertices; i++)
                {
                    Point3d point3d = polyline.GetPoint3dAt(i);
                    // With fewer than six inner vertices, each outer point becomes the border
                    // vertex nearest the inner vertex, which keeps pairs matched even if the
                    // offset shifted the start vertex. Otherwise pairs are matched by index, which
                    // relies on the border having at least as many vertices as the offset.
                    bool useNearest = FaBanChengTai.Option_JK > -1 && numberOfVertices < 6;
                    if (useNearest)
                    {
                        Point3d nearest = border.GetPoint3dAt(0);
                        for (int j = 1; j < border.NumberOfVertices; j++)
                        {
                            // Linear scan over all border vertices. The first vertex holds unless
                            // a later one is strictly closer.
                            Vector3d vector3d = point3d - border.GetPoint3dAt(j);
                            double length = vector3d.Length;
                            vector3d = point3d - nearest;
                            bool isCloser = length < vector3d.Length;
                            if (isCloser)
                            {
                                nearest = border.GetPoint3dAt(j);
                            }
                        }
                        outerPoints[i] = new Point3d(nearest.X, nearest.Y, -bottomDepth);
                    }
                    else
                    {
                        outerPoints[i] = new Point3d(border.GetPoint3dAt(i).X, border.GetPoint3dAt(i).Y, -bottomDepth);
                    }
                    innerPoints[i] = new Point3d(point3d.X, point3d.Y, -topDepth);
                }
                // Mode 1 draws no solid, only the outline and the edge lists.
                bool drawSolid = FaBanChengTai.Option_JK != 1;
                if (drawSolid)
                {
                    Entity[] guideEntities = new Entity[0];
                    Solid3d solid3d = new Solid3d();
                    solid3d.RecordHistory = true;
                    Solid3d loftedSolid = solid3d;
                    // Setting the elevations moves both outlines to their depths, so the loft runs
                    // from the top section to the bottom section; the border in the drawing keeps
                    // this new elevation.
                    border.Elevation = -bottomDepth;
                    polyline.Elevation = -topDepth;
                    Entity[] crossSections = new Entity[]
                    {
                    polyline,
                    border
                    };
                    loftedSolid.CreateLoftedSolid(crossSections, guideEntities, null, new LoftOptions());
                    Tools.AddEntity(transaction, loftedSolid, AutoDraw.LayerName_3d);
                }
                // The inner outline is drawn with a constant width of 10, in blue, on the
                // BanBorder layer.
                bool drawBorder = EFaBan.Current.H2WBJ_JK == isDel.否;
                if (drawBorder)
                {
                    polyline.ConstantWidth = 10.0;
                    polyline.Color = Color.FromColor(System.Drawing.Color.Blue);
                    Tools.AddEntity(transaction, polyline, AutoDraw.LayerName_BanBorder);
                }
                for (int k = 0; k < numberOfVertices; k++)
                {
                    int next;
                    // The last vertex wraps back to 0 so the closing edge is included. For four
                    // vertices the edges are 0-1, 1-2, 2-3 and 3-0.
                    bool hasNext = k + 1 <= numberOfVertices - 1;
                    if (hasNext)
                    {
                        next = k + 1;
                    }
                    else
                    {
                        next = 0;
                    }
                    int index = next;
                    outerLines.Add(new LineSegment2d(Tools.ToPoint2d(outerPoints[k]), Tools.ToPoint2d(outerPoints[index])));
                    innerLines.Add(new LineSegment2d(Tools.ToPoint2d(innerPoints[k]), Tools.ToPoint2d(innerPoints[index])));
                }
            }
        }

        /// <summary>
        /// Draws one set of bottom bars parallel to edge. Each end is trimmed according to its
        /// side's wallHeight_BiLi. The bar is centred on spreadEdge, and the bar count comes from
        /// spreadEdge's length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawBottomSteel(Transaction transaction, JC_JiKen jiKen, LineSegment2d edge, LineSegment2d spreadEdge, long banSign)
        {
            LineSegment2d lineSegment2d = new LineSegment2d(edge.StartPoint, edge.EndPoint);
            bool isX = Tools.IsX(lineSegment2d, 0);
            // Uses the ZJ_MGJ_CD spec when present; otherwise MS_MGJ_CD for edges that Tools.IsX
            // accepts, and DM_MGJ_CD for the rest.
            jiKen.InitBasedOnBJ((jiKen.ZJ_MGJ_CD == null) ? (isX ? jiKen.MS_MGJ_CD : jiKen.DM_MGJ_CD) : jiKen.ZJ_MGJ_CD);
            LineSegment2d baseLine = lineSegment2d;
            Vector2d direction = baseLine.Direction;
            Point2d[] array = new Point2d[2];
            // Default ends sit wall_height模板高 inside each end. The checked cast throws
            // OverflowException if the value falls outside the short range.
            array[0] = baseLine.StartPoint.Add(direction * (double)checked((short)jiKen.wall_height模板高));
            array[1] = baseLine.EndPoint.Add(-direction * (double)checked((short)jiKen.wall_height模板高));
            for (int i = 0; i < 2; i++)
            {
                // A side whose wallHeight_BiLi exceeds 10, or any side when both end texts are
                // shorter than 4, gets its end text refreshed: computed when isJiSuangDuanBu is
                // set, otherwise copied from ZWG_FB (left) or YWG_FB (right).
                if (jiKen.wallHeight_BiLi[i] > 10.0 || (jiKen.斜坡钢筋结果[0].Length < 4 && jiKen.斜坡钢筋结果[1].Length < 4))
                {
                    if (FaBanChengTai.isJiSuangDuanBu)
                    {
                        jiKen.XiePoGangJinChangDu(i, null);
                    }
                    else
                    {
                        jiKen.斜坡钢筋结果[i] = ((i == 0) ? EFaBan.Current.ZWG_FB : EFaBan.Current.YWG_FB);
                    }
                    // A sloped side ends biancheng宽_N[i] inside the edge end.
                    bool isSloped = jiKen.wallHeight_BiLi[i] > 10.0;
                    if (isSloped)
                    {
                        Point2d endPoint;
                        if (i != 0)
                        {
                            endPoint = lineSegment2d.EndPoint.Add(-direction * (double)((short)jiKen.biancheng宽_N[i]));
                        }
                        else
                        {
                            endPoint = lineSegment2d.StartPoint.Add(direction * (double)((short)jiKen.biancheng宽_N[i]));
                        }
                        array[i] = endPoint;
                    }
                }
                else
                {
                    // A flat side ends wallHeight_BiLi[i] + 扣筋长度 inside the edge end.
                    Point2d endPoint;
                    if (i != 0)
                    {
                        endPoint = lineSegment2d.EndPoint.Add(-direction * ((double)((short)jiKen.wallHeight_BiLi[i]) + (double)((short)jiKen.扣筋长度)));
                    }
                    else
                    {
                        endPoint = lineSegment2d.StartPoint.Add(direction * ((double)((short)jiKen.wallHeight_BiLi[i]) + (double)((short)jiKen.扣筋长度)));
                    }
                    array[i] = endPoint;
                }
            }
            lineSegment2d = new LineSegment2d(array[0], array[1]);
            // Shifts the bar by the vector from its foot point to spreadEdge's midpoint, so it
            // passes through that midpoint.
            lineSegment2d.TransformBy(Matrix2d.Displacement(spreadEdge.MidPoint - Tools.GetProjectedPoint(spreadEdge.MidPoint, lineSegment2d)));
            // The count is (spread length − 2·biancheng宽_N[0] − 50) / spacing + 1.65, truncated.
            // For example, 3000, 100 and 200 give 13.75 + 1.65 = 15.4, so 15 bars.
            this.AddSteelLine(transaction, jiKen, lineSegment2d, (int)(((spreadEdge.Length - (double)((short)jiKen.biancheng宽_N[0]) * 2.0 - 50.0) / jiKen.XieJiao_MGJ_CD.jj1) + 1.65), false, banSign, isX);
        }

        /// <summary>
        /// Draws the bars lying on one slope face. It sets XP_BiLi as the ratio of slope length to
        /// depth, counts the bars along the slope, and moves and trims their ends by each side's
        /// wallHeight_BiLi. It then places the line at the middle bar's plan position along
        /// slopeLine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawSlopeSteel(Transaction transaction, JC_JiKen jiKen, LineSegment2d edge, LineSegment2d slopeLine, long banSign)
        {
            double num = (slopeLine.Length > 10.0) ? slopeLine.Length : 0.0;
            // XP_BiLi = √(W² + run²) / W, with a run under 10 treated as 0. For example, W = 1000
            // and run = 1000 give about 1.414, and a run of 0 gives 1.
            jiKen.XP_BiLi = Math.Sqrt((double)jiKen.WallLength[0] * (double)jiKen.WallLength[0] + num * num) / (double)jiKen.WallLength[0];
            LineSegment2d lineSegment2d = new LineSegment2d(edge.StartPoint, edge.EndPoint);
            bool isX = Tools.IsX(lineSegment2d, 0);
            jiKen.InitBasedOnBJ((jiKen.ZJ_MGJ_CD == null) ? (isX ? jiKen.MS_MGJ_CD : jiKen.DM_MGJ_CD) : jiKen.ZJ_MGJ_CD);
            // The count is ((min wall length − biancheng厚[1]) · XP_BiLi − 最小截面 − 50) / spacing +
            // 1.65, truncated. For example, 1000, 100, 1.414, 50 and 200 give (1272.6 − 100) / 200
            // + 1.65 ≈ 7.5, so 7 bars.
            int count = (int)(((Math.Min(jiKen.WallLength[0], jiKen.WallLength[1]) - jiKen.biancheng厚[1]) * jiKen.XP_BiLi - jiKen.最小截面 - 50.0) / jiKen.XieJiao_MGJ_CD.jj1 + 1.65);
            // The middle bar's position along the slope, converted to depth by dividing by
            // XP_BiLi, then offset by biancheng厚[1].
            double middle = ((count - 1.0) / 2.0 * jiKen.XieJiao_MGJ_CD.jj1 + jiKen.最小截面) / jiKen.XP_BiLi + jiKen.biancheng厚[1];
            Vector2d direction = lineSegment2d.Direction;
            Point2d[] array = new Point2d[2];
            array[0] = lineSegment2d.StartPoint.Add(direction * (double)jiKen.wall_height模板高);
            array[1] = lineSegment2d.EndPoint.Add(-direction * (double)jiKen.wall_height模板高);
            // End trimming and the along-slope placement apply only when the plan run exceeds 100;
            // shallower faces take the fixed placement further below.
            bool isSloped = num > 100.0;
            if (isSloped)
            {
                double firstDepth = jiKen.WallLength[0] - (double)jiKen.biancheng厚[1] - jiKen.最小截面 / jiKen.XP_BiLi;
                // Depths of the first and last bar, passed to XiePoGangJinChangDu. With one bar or
                // none, the last depth is 0.
                double lastDepth = (count <= 1) ? 0.0 : (firstDepth - jiKen.XieJiao_MGJ_CD.jj1 * (count - 1) / jiKen.XP_BiLi);
                double[] depths = new double[]
                {
                firstDepth,
                lastDepth
                };
                for (int i = 0; i < 2; i++)
                {
                    bool setEnds = jiKen.wallHeight_BiLi[i] > 10.0 || (jiKen.斜坡钢筋结果[0].Length < 4 && jiKen.斜坡钢筋结果[1].Length < 4);
                    if (setEnds)
                    {
                        if (FaBanChengTai.isJiSuangDuanBu)
                        {
                            // Side end texts are only computed when that side's wallHeight_BiLi is
                            // above -10.
                            bool calculate = jiKen.wallHeight_BiLi[i] > -10.0;
                            if (calculate)
                            {
                                jiKen.XiePoGangJinChangDu(i, depths);
                            }
                        }
                        else
                        {
                            jiKen.斜坡钢筋结果[i] = ((i == 0) ? EFaBan.Current.ZWG_FB : EFaBan.Current.YWG_FB);
                        }
                    }
                    bool sideSloped = jiKen.wallHeight_BiLi[i] > 10.0 || jiKen.wallHeight_BiLi[i] < -10.0;
                    if (sideSloped)
                    {
                        // A sloped side moves its end by middle · height / length, less
                        // wall_height模板高 · SpPart_BiLi[i] for outward slopes. An inward side (<
                        // -10) gets no such cover but loses 扣筋长度 instead. A positive move extends
                        // the line past that end.
                        double ratio = jiKen.wallHeight_BiLi[i] / jiKen.WallLength[i];
                        double shift = middle * ratio;
                        double cover = (jiKen.wallHeight_BiLi[i] < -10.0) ? 0.0 : (jiKen.wall_height模板高 * jiKen.SpPart_BiLi[i]);
                        double move = shift - cover;
                        bool isInward = jiKen.wallHeight_BiLi[i] < -10.0;
                        if (isInward)
                        {
                            move -= jiKen.扣筋长度;
                        }
                        Point2d endPoint;
                        if (i != 0)
                        {
                            endPoint = lineSegment2d.EndPoint.Add(direction * move);
                        }
                        else
                        {
                            endPoint = lineSegment2d.StartPoint.Add(-direction * move);
                        }
                        array[i] = endPoint;
                    }
                    else
                    {
                        // A flat side is pulled in by 扣筋长度 only when either end text is longer
                        // than 3.
                        bool hasAnchor = jiKen.斜坡钢筋结果[0].Length > 3 || jiKen.斜坡钢筋结果[1].Length > 3;
                        if (hasAnchor)
                        {
                            Point2d endPoint;
                            if (i != 0)
                            {
                                endPoint = lineSegment2d.EndPoint.Add(-direction * jiKen.扣筋长度);
                            }
                            else
                            {
                                endPoint = lineSegment2d.StartPoint.Add(direction * jiKen.扣筋长度);
                            }
                            array[i] = endPoint;
                        }
                    }
                }
            }
            lineSegment2d = new LineSegment2d(array[0], array[1]);
            bool moveAlongSlope = num > 100.0;
            if (moveAlongSlope)
            {
                // Moves the bar along slopeLine by √((middle·XP_BiLi)² − middle²), the plan run at
                // the middle bar. For example, middle 500 and XP_BiLi 1.414 give about 500.
                lineSegment2d.TransformBy(Matrix2d.Displacement(slopeLine.StartPoint.Add(slopeLine.Direction * Math.Sqrt(middle * jiKen.XP_BiLi * (middle * jiKen.XP_BiLi) - middle * middle)) - slopeLine.StartPoint));
            }
            else
            {
                float diameter;
                if (!isX)
                {
                    diameter = jiKen.DM_MGJ_CD.zj1;
                }
                else
                {
                    diameter = jiKen.MS_MGJ_CD.zj1;
                }
                // On shallow faces, each end whose wallHeight_BiLi is under 10 is pulled in by
                // Tools.ceiling(diameter + 1, 5). The line is then placed a fixed 600 along
                // slopeLine.
                int endOffset = Tools.ceiling(diameter + 1f, 5);
                Point2d startPoint = (jiKen.wallHeight_BiLi[0] < 10.0) ? array[0].Add(direction * (double)endOffset) : array[0];
                Point2d endPoint = (jiKen.wallHeight_BiLi[1] < 10.0) ? array[1].Add(-direction * (double)endOffset) : array[1];
                lineSegment2d = new LineSegment2d(startPoint, endPoint);
                lineSegment2d.TransformBy(Matrix2d.Displacement(slopeLine.StartPoint.Add(slopeLine.Direction * 600.0) - slopeLine.StartPoint));
            }
            this.AddSteelLine(transaction, jiKen, lineSegment2d, count, true, banSign, isX);
        }

        /// <summary>
        /// Wraps the line in a SteelShape, fills its spec, count, end texts, label and tags, and
        /// adds the shape's line to the X or Y layer by direction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddSteelLine(Transaction transaction, JC_JiKen jiKen, LineSegment2d line, int count, bool isSlope, long banSign, bool isX)
        {
            SteelShape steelShape = new SteelShape(line);
            jiKen.XieJiao_MGJ_CD.CopyTo(steelShape.JbZj);
            steelShape.SL = count;
            // The single & evaluates both bool operands but gives the same result as &&. When a
            // slope face tilts overall, CD holds the shortest and longest bar lengths.
            bool varyLength = count > 1 & isSlope && Math.Abs(jiKen.wallHeight_BiLi[0] + jiKen.wallHeight_BiLi[1]) > 10.0;
            if (varyLength)
            {
                double ratio = (jiKen.wallHeight_BiLi[0] + jiKen.wallHeight_BiLi[1]) / (double)jiKen.WallLength[0] / jiKen.XP_BiLi;
                // For example, 7 bars at 200 with a ratio of 0.1 spread by 120, so the lengths are
                // line length ∓ 60 before Tools.ceiling with 10.
                double spread = (count - 1.0) * jiKen.XieJiao_MGJ_CD.jj1 * ratio;
                steelShape.CD = Tools.ceiling(line.Length - spread / 2.0, 10).ToString() + "/1" + Tools.ceiling(line.Length + spread / 2.0, 10).ToString();
            }
            // When both sides are flat, both ends get the same fixed text.
            bool flatEnds = isSlope && Math.Abs(jiKen.wallHeight_BiLi[0]) < 10.0 && Math.Abs(jiKen.wallHeight_BiLi[1]) < 10.0;
            if (flatEnds)
            {
                string endText = "DJA20170530";
                steelShape.Ywz = endText;
                steelShape.Zwz = endText;
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    // Empty end texts leave the shape's default ends; index 0 goes to Zwz and
                    // index 1 to Ywz.
                    bool hasEnd = jiKen.斜坡钢筋结果[i].Length > 0;
                    if (hasEnd)
                    {
                        bool isLeft = i == 0;
                        if (isLeft)
                        {
                            steelShape.Zwz = jiKen.斜坡钢筋结果[i];
                        }
                        else
                        {
                            steelShape.Ywz = jiKen.斜坡钢筋结果[i];
                        }
                    }
                }
            }
            steelShape.BZ = "@" + steelShape.JbZj.jj1.ToString();
            // The label is BianHao_CT with every "D_CT_" removed.
            steelShape.BH = EFaBan.Current.BianHao_CT.Replace("D_CT_", "");
            steelShape.BanSign = banSign;
            steelShape.ShapeType = 13;
            steelShape.ZG = EMenu.Current.ZG.ZG;
            bool isBottom = !isSlope;
            if (isBottom)
            {
                // Only bottom bars get Position 600; slope bars keep the shape's default.
                steelShape.Position = 600;
            }
            Tools.AddEntity(transaction, steelShape.GetLine(false, -2), isX ? AutoDraw.LayerName_JK_X : AutoDraw.LayerName_JK_Y);
        }

        /// <summary>
        /// Builds a JC_JiKen from the current panel values and stores one end text per side into
        /// ZWG_FB and YWG_FB. A side that already has a result longer than 2 gets "_", and the
        /// others get XiePoGangJinChangDu's return value. The panel is then refreshed through
        /// Set_Select.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void batchCapThicknessMenuItem_Click(object sender, EventArgs e)
        {
            JC_JiKen jiKen = new JC_JiKen(EFaBan.Current.KS_JK, EFaBan.Current.PD_JK, EFaBan.Current.PK_JK, EFaBan.Current.JBZJ_FB_X);
            if (jiKen.斜坡钢筋结果[0].Length > 2)
            {
                EFaBan.Current.ZWG_FB = "_";
            }
            else
            {
                EFaBan.Current.ZWG_FB = jiKen.XiePoGangJinChangDu(0, null);
            }
            if (jiKen.斜坡钢筋结果[1].Length > 2)
            {
                EFaBan.Current.YWG_FB = "_";
            }
            else
            {
                EFaBan.Current.YWG_FB = jiKen.XiePoGangJinChangDu(1, null);
            }
            Palettes.main_FaBanChengTai.Set_Select();
        }

        /// <summary>
        /// Starts from the panel values KS_JK, PD_JK and KB_JK, then lets texts inside the border
        /// override them. Insideness uses the border's bounding box, so texts in the corners of a
        /// non-rectangular border also count. When several texts match, the later one in the list
        /// wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private JC_JiKen GetJiKenParameters(Polyline border, List<DBText> texts)
        {
            string sL = EFaBan.Current.KS_JK;
            string text = EFaBan.Current.PD_JK;
            int outset = EFaBan.Current.KB_JK;
            bool hasTexts = texts.Count > 0;
            if (hasTexts)
            {
                Point3d minPoint = border.Bounds.Value.MinPoint;
                Point3d maxPoint = border.Bounds.Value.MaxPoint;
                for (int i = 0; i < texts.Count; i++)
                {
                    Point3d position = texts[i].Position;
                    bool isInside = minPoint.X <= position.X && position.X <= maxPoint.X && minPoint.Y <= position.Y && position.Y <= maxPoint.Y;
                    if (isInside)
                    {
                        string key = texts[i].TextString.Trim();
                        // In table mode a text that is a table key supplies 板顶-style values: sL
                        // becomes column 1 minus BHou_JK, and column 2 replaces the slope text
                        // when it is longer than one character. int.Parse throws FormatException
                        // on non-numeric entries.
                        bool fromTable = EFaBan.Current.duPJB == DuPJB.读配筋表 && EFaBan.Current.ChengTaiBiaoData.ContainsKey(key);
                        if (fromTable)
                        {
                            string[] array = EFaBan.Current.ChengTaiBiaoData[key];
                            sL = (int.Parse(array[1]) - int.Parse(EFaBan.Current.BHou_JK)).ToString();
                            bool hasSlope = array[2].Length > 1;
                            if (hasSlope)
                            {
                                text = array[2];
                            }
                        }
                        else
                        {
                            // Otherwise only the first run of digits is used, and it needs at
                            // least two digits. For example, "H60" yields 60, which falls in 30–90
                            // for the pattern 板厚|h|H and so becomes the PD text.
                            string value = Regex.Match(texts[i].TextString, "\\d+").Value;
                            bool hasNumber = value.Length > 1;
                            if (hasNumber)
                            {
                                int number = int.Parse(value);
                                if (Regex.IsMatch(texts[i].TextString, "板厚|h|H") && number > 29 && number < 91)
                                {
                                    text = value;
                                }
                                else if (Regex.IsMatch(texts[i].TextString, "标高") && number > 99 && number < 3000)
                                {
                                    // A value in 100–2999 next to 标高 becomes the outset KouBu; a
                                    // value in 200–9999 next to 层顶 or 板顶 becomes sL.
                                    outset = number;
                                }
                                else if ((Regex.IsMatch(texts[i].TextString, "层顶") || Regex.IsMatch(texts[i].TextString, "板顶")) && number > 199 && number < 10000)
                                {
                                    sL = value;
                                }
                            }
                        }
                    }
                }
            }
            JC_JiKen jiKen = new JC_JiKen(sL, text, EFaBan.Current.PK_JK, EFaBan.Current.JBZJ_FB_X);
            // A second end text longer than 3 is replaced by the first, so both sides share it.
            bool copyFirst = jiKen.斜坡钢筋结果[1].Length > 3;
            if (copyFirst)
            {
                jiKen.斜坡钢筋结果[1] = jiKen.斜坡钢筋结果[0];
            }
            // XP_BiLi is seeded from SpPart_BiLi[0]; DrawSlopeSteel recomputes it before use.
            jiKen.XP_BiLi = jiKen.SpPart_BiLi[0];
            // KouBu set here drives the border offset in DrawJiKenBody; 0 leaves the border
            // unchanged.
            jiKen.KouBu = outset;
            return jiKen;
        }
    }
}
