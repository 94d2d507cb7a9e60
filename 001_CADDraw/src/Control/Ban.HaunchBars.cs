/*
 * Builds rebar grids from the marked lines and texts of a slab, merges pairs of selected rebar
 * lines into polylines, and handles several palette buttons of the Ban control. LayKouKuanGrids
 * sets up two DiJin sets, one along a base line and one across it. Each set goes to
 * DiJin.BuGangJinWangGe, which is called again in the reverse direction when the first call
 * returns 0. HeBingJiaYeJin reads XData from the selected lines into SteelShape objects and pairs
 * compatible neighbours. It calls AddMergedLine once per pair and once per unpaired line, then
 * erases the source lines, all in one transaction. The button handlers queue AutoCAD commands or
 * edit the shared EBan.Current state and refresh the palette.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using CADDraw.Forms;
using CADDraw.Tool;
using CADDraw.Shape;
using CADDraw.Attributes;


namespace CADDraw.Control
{
    public partial class Ban : UserControl
    {

        #region 板

        /// <summary>
        /// 不干胶
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LayKouKuanGrids(Transaction trans, List<ELine> eLines, List<EText> ETexts, long id, string kind, List<LineSegment2d> lines)
        {
            // points[0] is the base line midpoint, where both grids are anchored; points[1] is the
            // anchor of the cross grid, which may be moved later.
            Point2d[] points = new Point2d[2];
            int baseIndex = 0;
            // baseIndex ends as the last line with Index > 0, or 0 if no line has one, so eLines
            // must not be empty.
            for (int c = 0; c < eLines.Count; c++)
            {
                if (eLines[c].Index > 0)
                {
                    baseIndex = c;
                }
            }
            LineSegment2d baseLine = eLines[baseIndex].Segment;
            Vector2d direction = baseLine.Direction;
            points[0] = baseLine.MidPoint;
            double range = baseLine.Length * 4;
            // The +1 makes an exactly diagonal or zero-length base line count as horizontal.
            bool horizontal = Math.Abs(baseLine.StartPoint.X - baseLine.EndPoint.X) + 1 > Math.Abs(baseLine.StartPoint.Y - baseLine.EndPoint.Y);

            //文本
            DiJin topRebar = new DiJin(id)
            {
                toLine = new LineSegment2d(points[0].Add(-direction * 1000), points[0].Add(direction * 100))
            };
            // The middle text with selector 0 supplies the spacing and bar data for the grid along
            // the base line.
            topRebar.InitDimMiddleText(ETexts, 0);

            //格子
            if (topRebar.gangJinS != null && topRebar.gangJinS.jj1 > 20)
            {
                // The second clause can only be true when the first one is, so this grid is laid
                // for every kind except "板_不干胶".
                if (kind != "板_不干胶" || (kind == "板_上不干胶" && (int)EBan.Current.DJLa_JYB == 0))
                {
                    if (kind == "板_下不干胶")
                    {
                        // For the lower variant, the start offset is reduced by 10 before the grid
                        // is laid.
                        topRebar.QiBuH -= 10;
                    }

                    // insert comes from La_JYB: if the text holds one of the listed marker
                    // characters, its first number is multiplied by zj1 and rounded with
                    // Tools.ceiling, so "边30" with zj1 = 12 gives 360; a plain number is used as
                    // is.
                    double insert = 0;
                    if (Regex.IsMatch(EBan.Current.La_JYB, "[边切底面中]"))
                    {
                        insert = Tools.ceiling((int.Parse(Regex.Match(EBan.Current.La_JYB, "\\d+").Value) * topRebar.gangJinS.zj1), 0);
                    }
                    else if (Regex.IsMatch(EBan.Current.La_JYB, "\\d+"))
                    {
                        insert = int.Parse(EBan.Current.La_JYB);
                    }

                    // The three extra grid values travel packed in a Point3d; here only Z (insert)
                    // is set.
                    Point3d gridOffset = new Point3d(0, 0, insert);
                    // A return of 0 from the first direction triggers a second try along the
                    // opposite direction from the same midpoint.
                    if (DiJin.BuGangJinWangGe(trans, topRebar, eLines, direction, points[0], range, horizontal, kind, gridOffset, lines) == 0)
                    {
                        DiJin.BuGangJinWangGe(trans, topRebar, eLines, -direction, points[0], range, horizontal, kind, gridOffset, lines);
                    }
                }
            }

            //靠底边
            Vector2d normal = direction.RotateBy(Math.PI / 2);
            // The second set runs along the normal, 90° from the base line, so its grid is
            // perpendicular to the first.
            DiJin bottomRebar = new DiJin(id)
            {
                toLine = new LineSegment2d(points[0].Add(-normal * 1000), points[0].Add(normal * 100))
            };
            // For "板_一压切不干胶", a JBZJ_JYB setting longer than 4 characters overrides the text, and
            // the start offset is computed from QBJ_PB and the new spacing.
            if (kind == "板_一压切不干胶" && EBan.Current.JBZJ_JYB.Length > 4)
            {
                bottomRebar.gangJinS = new GangJinS(EBan.Current.JBZJ_JYB);
                bottomRebar.QiBuH = Tools.QiBuJu(EBan.Current.QBJ_PB, bottomRebar.gangJinS.jj1);
            }
            else
            {
                bottomRebar.InitDimMiddleText(ETexts, 1);
            }

            // Without a positioning step below, the cross grid keeps the midpoint as its anchor.
            points[1] = points[0];
            if (bottomRebar.gangJinS != null && bottomRebar.gangJinS.jj1 > 20)
            {
                bool perpendicular = false;
                if (kind == "板_一压切不干胶")
                {
                    // This reads eLines[0] through eLines[3], so this kind needs at least four
                    // lines; 0.05 is the angular tolerance.
                    perpendicular = eLines[0].Segment.IsPerpendicularTo(eLines[1].Segment, new Tolerance(0.05, 0)) || eLines[0].Segment.IsPerpendicularTo(eLines[3].Segment, new Tolerance(0.05, 0));
                    // Lowers the spacing jj1 by one on this DiJin's own gangJinS before
                    // positioning and grid layout.
                    bottomRebar.gangJinS.jj1--;
                }

                // 定位
                if (kind == "板_靠底边不干胶" || perpendicular)
                {
                    // Moves the anchor to a line end with a smaller X (horizontal) or smaller Y
                    // (vertical). For each line the start point is tested first, and the end point
                    // only if the start point was not taken.
                    for (int c = 0; c < eLines.Count; c++)
                    {
                        if (horizontal)
                        {
                            if (eLines[c].Segment.StartPoint.X < points[1].X)
                            {
                                points[1] = eLines[c].Segment.StartPoint;
                            }
                            else if (eLines[c].Segment.EndPoint.X < points[1].X)
                            {
                                points[1] = eLines[c].Segment.EndPoint;
                            }
                        }
                        else
                        {
                            if (eLines[c].Segment.StartPoint.Y < points[1].Y)
                            {
                                points[1] = eLines[c].Segment.StartPoint;
                            }
                            else if (eLines[c].Segment.EndPoint.Y < points[1].Y)
                            {
                                points[1] = eLines[c].Segment.EndPoint;
                            }
                        }
                    }
                }
                else
                {
                    // Centres the bar pattern: with length 1000, QiBuH 50 and jj1 200, count =
                    // (int)(900/200)+1 = 5 and shift = 200·2+50 = 450. With length 800, count = 4,
                    // and the even count gives shift = 450−100 = 350.
                    int count = (int)((baseLine.Length - bottomRebar.QiBuH * 2) / bottomRebar.gangJinS.jj1) + 1;
                    double shift = (bottomRebar.gangJinS.jj1 * (count / 2)) + bottomRebar.QiBuH;
                    if (count % 2 == 0)
                    {
                        shift -= (bottomRebar.gangJinS.jj1 / 2);
                    }
                    points[1] = points[1].Add(direction * shift);
                }

                double angle = 0;
                double rotation = 0;
                double insert = 0;
                if (Regex.IsMatch(EBan.Current.La_JYB, "[边切底面中]"))
                {
                    insert = Tools.ceiling((int.Parse(Regex.Match(EBan.Current.La_JYB, "\\d+").Value) * bottomRebar.gangJinS.zj1), 0);
                }
                else if (Regex.IsMatch(EBan.Current.La_JYB, "\\d+"))
                {
                    insert = int.Parse(EBan.Current.La_JYB);
                }

                // For this kind, angle is atan(YG_JYB / foot.Item2) in degrees, using the foot of
                // eLines[2]'s start on eLines[0], and rotation is eLines[0].Distance; both go to
                // the grid in X and Y.
                if (kind == "板_一压切不干胶")
                {
                    Tuple<Point2d, double> foot = Tools.GetPerpendicularFoot(eLines[2].Segment.StartPoint, eLines[0].Segment.StartPoint, eLines[0].Segment.EndPoint, 10);
                    angle = Math.Atan(EBan.Current.YG_JYB / foot.Item2) / Math.PI * 180;
                    rotation = eLines[0].Distance;
                }

                Point3d gridOffset = new Point3d(angle, rotation, insert);
                // The cross grid uses !horizontal because it runs along the normal; for "板_靠底边不干胶"
                // the kind string gets the "_靠底边" suffix.
                if (DiJin.BuGangJinWangGe(trans, bottomRebar, eLines, normal, points[1], range, !horizontal, kind + (kind == "板_靠底边不干胶" ? "_靠底边" : ""), gridOffset, lines) == 0)
                {
                    DiJin.BuGangJinWangGe(trans, bottomRebar, eLines, -normal, points[1], range, !horizontal, kind + (kind == "板_靠底边不干胶" ? "_靠底边" : ""), gridOffset, lines);
                }
            }
        }
        #endregion

        #region 板_合并
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {
            // The trailing space ends the command name so AutoCAD runs the merge command below.
            Tools.WorkingDocument.SendStringToExecute("HeBingJiaYeJin ", false, false, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("HeBingJiaYeJin")]
        public void HeBingJiaYeJin()
        {
            string prompt = "\n选择要合并的加腋筋:";
            // For CADversion below 25 the prompt is also passed to Tools.BoBao_ before the
            // selection starts.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(prompt);
            }
            var options = new PromptSelectionOptions();
            options.MessageForAdding = prompt;
            options.SingleOnly = false;//全选
            // Multiple selection is allowed; the filter keeps LINE entities.
            PromptSelectionResult r = Tools.WorkingEditor.GetSelection(options, Tools.SelFilter("<Or LINE"));
            if (r.Status != PromptStatus.OK) { return; }


            Transaction acTrans = Tools.WorkingTransaction();
            try
            {
                List<SteelShape> Lines = new List<SteelShape>();
                for (int i = 0; i < r.Value.Count; i++)
                {
                    ObjectId o = r.Value[i].ObjectId;
                    // Lines are opened for write because they may be erased after merging.
                    var line = o.GetObject(OpenMode.ForWrite) as Line;
                    var xData = line.GetXDataForApplication(AutoDraw.AppName);
                    if (xData != null)
                    {
                        var values = xData.AsArray();
                        // Only lines whose XData has type code 13 in slot 1 and a positive X in
                        // the Point3d at slot 9 become merge candidates.
                        if ((short)values[1].Value == 13)
                        {
                            var rebarInfo = (Point3d)values[9].Value;
                            if (rebarInfo.X > 0)
                            {
                                Lines.Add(new SteelShape(line, xData.AsArray()));
                            }
                        }
                    }
                }

                // merged holds indexes already used, so each line joins at most one pair.
                List<int> merged = new List<int>();
                for (int i = 0; i < Lines.Count; i++)
                {
                    if (!merged.Contains(i))
                    {
                        for (int other = i + 1; other < Lines.Count; other++)
                        {
                            if (!merged.Contains(other))
                            {
                                var normal = Lines[i].Normal;
                                // Normals within 0.1 rad, pointing the same way or opposite, count
                                // as parallel.
                                if (normal.GetAngleTo(Lines[other].Normal) < 0.1 || normal.GetAngleTo(-Lines[other].Normal) < 0.1)
                                {
                                    // A pair also needs equal JbZj, SL values differing by less
                                    // than 2 and the same isSpecialMark, and the two segments must
                                    // lie within 200 of each other.
                                    if ((Lines[i].JbZj.Equal(Lines[other].JbZj) && (Math.Abs(Lines[i].SL - Lines[other].SL) < 2) && Lines[i].isSpecialMark == Lines[other].isSpecialMark))
                                    {
                                        LineSegment2d firstSeg = new LineSegment2d(Lines[i].startPoint.ToPoint2d(), Lines[i].endPoint.ToPoint2d());
                                        LineSegment2d otherSeg = new LineSegment2d(Lines[other].startPoint.ToPoint2d(), Lines[other].endPoint.ToPoint2d());

                                        if (Tools.IsAdjoin(firstSeg, otherSeg, 200))
                                        {
                                            bool horizontal = Math.Abs(firstSeg.StartPoint.X - firstSeg.EndPoint.X) + 1 > Math.Abs(firstSeg.StartPoint.Y - firstSeg.EndPoint.Y);
                                            // The segment with the smaller midpoint X (horizontal)
                                            // or Y (vertical) goes first, so AddMergedLine always
                                            // starts from the lower or left line.
                                            if (horizontal && (firstSeg.MidPoint.X < otherSeg.MidPoint.X) || (!horizontal && (firstSeg.MidPoint.Y < otherSeg.MidPoint.Y)))
                                            {
                                                AddMergedLine(acTrans, Lines[i], Lines[other], firstSeg, otherSeg, horizontal);
                                            }
                                            else
                                            {
                                                AddMergedLine(acTrans, Lines[other], Lines[i], otherSeg, firstSeg, horizontal);
                                            }
                                            merged.Add(i);
                                            merged.Add(other);
                                            // After a pair is found, the inner loop stops, and i
                                            // moves on to its next candidate.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // If no pair was found, nothing is redrawn or erased and the drawing is left
                // unchanged.
                if (merged.Count > 0)
                {
                    // Unpaired lines are redrawn on their own as rotated two-point polylines, so
                    // every candidate is replaced.
                    for (int i = Lines.Count - 1; i >= 0; i--)
                    {
                        if (!merged.Contains(i))
                        {
                            var segment = new LineSegment2d(Lines[i].startPoint.ToPoint2d(), Lines[i].endPoint.ToPoint2d());
                            AddMergedLine(acTrans, Lines[i], null, segment, null, false);
                        }
                    }

                    //最后删除所有老块
                    for (int i = 0; i < Lines.Count; i++)
                    {
                        // All candidates are erased, including the unpaired ones, since they were
                        // redrawn above.
                        Lines[i].sourceLine.Erase();
                    }
                }
                acTrans.Commit();
            }
            finally
            {
                acTrans?.Dispose();

            }
            // Queues a string of spaces on the command line once the transaction has been
            // disposed.
            Tools.WorkingDocument.SendStringToExecute("    ", false, false, false);
        }

        /// <summary>
        /// Draws one polyline for a pair (second not null) or for a single line (second null),
        /// copying attributes from first and placing it on first's layer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddMergedLine(Transaction trans, SteelShape first, SteelShape second, LineSegment2d firstSeg, LineSegment2d secondSeg, bool horizontal)
        {
            Point3dCollection points = new Point3dCollection();
            if (second != null)
            {
                Vector2d direction = firstSeg.Direction;
                Vector2d normal = direction.RotateBy(Math.PI / 2);
                Point2d start = firstSeg.StartPoint;

                //父布的左右贴布距离
                double baseLength = firstSeg.Length - first.JYB.Z;
                // When HBJYJ_JYB is 0, half of JYB.Y is added to the reach.
                double extra = (int)EBan.Current.HBJYJ_JYB != 0 ? 0 : first.JYB.Y / 2;
                double reach = baseLength + extra;

                //父布线 贴接
                double inner = firstSeg.Length - (first.JYB.Z * 2);
                double cos = Math.Cos(first.JYB.X * Math.PI / 180);
                double projected = inner * cos;
                // shrink equals (length − Z)·(1 − cos X). With length 1000, Z 100 and X 60°, it is
                // 900·0.5 = 450.
                double shrink = inner - projected + (first.JYB.Z - (first.JYB.Z * cos));
                // Above 10, in the X = 60° example, start moves 250 along the line and reach drops
                // to 550 (with the Y/2 = 100 extra for mode 0).
                if (shrink > 10) //有向上翘的线
                {
                    double endShrink = first.JYB.Z - (first.JYB.Z * cos); //起始端的收缩距离    
                    start = start.Add(direction * ((shrink + endShrink) / 2));
                    reach -= shrink;
                }

                // Total run of the merged line: two lengths of 1000, both Z 100, Y 200 and shrink
                // 450 give 1000+1000−100−100+200−900 = 1100.
                double total = firstSeg.Length + secondSeg.Length - second.JYB.Z - first.JYB.Z + first.JYB.Y - (shrink * 2);
                Point2d end = start.Add(direction * total);

                // The normal is flipped when the end lies past the start along X or Y, so which
                // side the bend goes to depends on the segment's direction.
                if (((!horizontal) && start.Y < end.Y) || (horizontal && start.X < end.X))
                {
                    normal = normal * -1;
                }

                // rise is reach·tan X: dividing by tan(90−X) is the same thing. In the example,
                // 550·tan 60° ≈ 952.6.
                double rise = reach / Math.Tan((90 - first.JYB.X) * Math.PI / 180);
                Point2d along = start.Add(direction * reach);
                Point2d corner = along.Add(normal * rise);
                points.Add(start.ToPoint3d());
                points.Add(corner.ToPoint3d());
                // U-shaped mode adds a flat run of length JYB.Y at the corner, giving four
                // vertices instead of three.
                if ((int)EBan.Current.HBJYJ_JYB == (int)HBXS_JYB.U型)
                {
                    points.Add(corner.Add(direction * first.JYB.Y).ToPoint3d());
                }
                points.Add(end.ToPoint3d());
            }
            else
            {
                // RotateBy changes the segment passed in, turning it by JYB.X degrees about its
                // midpoint.
                firstSeg.RotateBy(first.JYB.X * Math.PI / 180, firstSeg.MidPoint);

                points.Add(firstSeg.StartPoint.ToPoint3d());
                points.Add(firstSeg.EndPoint.ToPoint3d());
            }

            // Four zero values are passed to PolyLineShape together with the points.
            List<double> k = new List<double>(new double[4]);
            PolyLineShape shape = new PolyLineShape(points, k);
            shape.BH = first.BH;
            first.JbZj.CopyTo(shape.JbZj);
            // A merged shape takes the larger SL of the two lines.
            shape.SL = second == null ? first.SL : Math.Max(first.SL, second.SL);
            shape.ZG = first.ZG;
            // The second line's angle is added to the first only when HBJYJ_JYB is 0.
            shape.JYB = new Point3d(first.JYB.X + (second == null || (int)EBan.Current.HBJYJ_JYB != 0 ? 0 : second.JYB.X), 0, 0);

            if (first.isSpecialMark)
            {
                // CD is read as "min~max". Integer halving of the span gives SuoChi; "100~400"
                // gives 150.
                string[] firstRange = first.CD.Split('~');
                int firstMin = int.Parse(firstRange[0]);
                int firstMax = int.Parse(firstRange[1]);
                shape.vectors[0].SuoChi = Math.Abs((firstMax - firstMin) / 2);

                if (second != null)
                {
                    string[] secondRange = second.CD.Split('~');
                    int secondMin = int.Parse(secondRange[0]);
                    int secondMax = int.Parse(secondRange[1]);
                    // The second line's value goes on the last segment: index 2 when the U shape
                    // has four vertices, otherwise index 1.
                    shape.vectors[(int)EBan.Current.HBJYJ_JYB == (int)HBXS_JYB.U型 ? 2 : 1].SuoChi = Math.Abs((secondMax - secondMin) / 2);

                    if (first.SL != second.SL)
                    {
                        if (first.SL > second.SL)
                        {
                            // When SL differs, the line with the smaller SL uses span/(SL−1)·SL/2
                            // in integer steps; "100~400" with SL 4 gives 300/3·4/2 = 200.
                            shape.vectors[(int)EBan.Current.HBJYJ_JYB == (int)HBXS_JYB.U型 ? 2 : 1].SuoChi = Math.Abs(secondMax - secondMin) / (second.SL - 1) * second.SL / 2;
                        }
                        else
                        {
                            shape.vectors[0].SuoChi = Math.Abs(firstMax - firstMin) / (first.SL - 1) * first.SL / 2;
                        }
                    }
                }
            }

            Tools.AddEntity(trans, shape.UpdatePolyline(false, -1), first.sourceLine.Layer);
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_DataSelect_Click(object sender, EventArgs e)
        {
            // Opens the form as a modal dialog owned by AutoCAD.
            acadApp.ShowModalDialog(form);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void chk_OnlyDraw_CheckedChanged(object sender, EventArgs e)
        {
            // Isckecked mirrors the checkbox state.
            if (chk_OnlyDraw.Checked)
            {
                Isckecked = true;
            }
            else
            {
                Isckecked = false;
            }
        }
        /// <summary>
        /// The attribute applies to toolStripMenuItem1_Click below, despite the region marker
        /// between them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        #region 计算切刀
        
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Queues the "GeZi" command; the trailing space submits it.
            Tools.WorkingDocument.SendStringToExecute("GeZi ", false, false, false);

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_Gujia_MouseDown(object sender, MouseEventArgs e)
        {
            // The mouse button chooses the export sort: right gives "切刀", any other button gives
            // "切刀线". SENDM is then queued.
            if (e.Button == MouseButtons.Right)
            {
                ETreeView.ExportSort = "切刀";
            }
            else
            {
                ETreeView.ExportSort = "切刀线";
            }
            Tools.WorkingDocument.SendStringToExecute("SENDM ", false, false, false);
        }
        #endregion
        #region 按钮

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void IncreaseBanBianHao()
        {
            // Codes without "." are left unchanged. Otherwise the numeric second part from
            // Tools.SplitBianHao is raised by one and the four parts are joined again.
            if (EBan.Current.BH_PB.Contains("."))
            {
                string[] parts = Tools.SplitBianHao(EBan.Current.BH_PB);
                EBan.Current.BH_PB = parts[0] + (Convert.ToInt32(parts[1]) + 1).ToString() + parts[2] + parts[3];
                Palettes.main_Ban.ShowCurrentBan();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btn_DJ_Length_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right click resets the code to "AB1" before it is converted.
                EBan.Current.BH_PB = "AB1";
            }
            // The document is locked while the code is converted and the palette is refreshed.
            using (Tools.WorkingDocument.LockDocument())
            {
                EBan.Current.BH_PB = ToolCenter.CoverBianHao(EBan.Current.BH_PB);
                Palettes.main_Ban.ShowCurrentBan();
            }

        }
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal: owned components are released only on explicit disposal,
            // then the base control cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
