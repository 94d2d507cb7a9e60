/*
 * Interactive AutoCAD commands that lengthen, split and cut line and 3D-polyline entities tagged
 * with application XData, handled through GJLine wrappers. Each command takes input from the user:
 * two picked points, a selection set, or an outline returned by a Tools helper. EJFB_YanShen,
 * FenDuan_FB and LineCut open one transaction from Tools.WorkingTransaction, edit or add entities
 * through CalcExtension, AddBarSegment or JiKengSolid3D.ModifyDB, and dispose the transaction in a
 * finally block. RecCut and CoverCut hand their outline to TrimBarsByOutline. Every command except
 * FenDuan_FB then queues "RegenAll" followed by its own name, so it repeats until the user
 * cancels. The checkbox handlers set the shared IsGYDY flag that LineCut reads, and queue their
 * command the same way.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using CADDraw.Tool;
using CADDraw.Shape;
using System.Windows.Forms;
using CADDraw.Attributes;
namespace CADDraw.Control
{
    public partial class FaBanChengTai : UserControl
    {
        /// <summary>
        /// Lengthens the tagged bars that a picked fence line crosses at right angles, by an amount
        /// from CalcExtension, at the end nearest the crossing.
        /// </summary>
        [CommandMethod("EJFB_YanShen")]
        public void EJFB_YanShen()
        {
            Point2d p1 = default(Point2d);
            Point2d p2 = default(Point2d);
            if (!Tools.GetMouse2Point(ref p1, ref p2, ""))
            {
                return;
            }
            LineSegment2d line = new LineSegment2d(p1, p2);
            // Direction is a unit vector, so the fence grows 10 units past each pick. Picking
            // (0,0) then (100,0) gives a fence from (-10,0) to (110,0), so bars lying exactly at a
            // picked point are still crossed.
            Point2d newStartpoint = line.StartPoint - line.Direction * 10;
            Point2d newEndpoint = line.EndPoint + line.Direction * 10;
            line = new LineSegment2d(newStartpoint, newEndpoint);
            Point3dCollection fence = new Point3dCollection();
            fence.Add(Tools.ToPoint3d(line.StartPoint));
            fence.Add(Tools.ToPoint3d(line.EndPoint));
            PromptSelectionResult result = Tools.WorkingEditor.SelectFence(fence, Tools.SelFilter("*7"));
            if (result.Status == PromptStatus.OK)
            {
                Transaction tran = Tools.WorkingTransaction();
                try
                {
                    List<GJLine> horLinesList = new List<GJLine>();
                    List<GJLine> speLinesList = new List<GJLine>();
                    bool isH;//是否是横向
                    bool isMax;
                    for (int i = 0; i < result.Value.Count; i++)
                    {
                        ObjectId id = result.Value[i].ObjectId;
                        // Opened for write because the same transaction later moves the vertices
                        // or endpoints of these entities.
                        Entity ent = id.GetObject(OpenMode.ForWrite) as Entity;
                        ResultBuffer xData = ent.GetXDataForApplication(AutoDraw.AppName);
                        if (xData != null)
                        {
                            // The second XData value holds the type code and must be boxed as a
                            // short, or the unboxing cast throws.
                            short type = (short)xData.AsArray()[1].Value;
                            if (ent is Polyline3d && type == 7)
                            {
                                GJLine GJ = new GJLine((Polyline3d)ent, xData.AsArray());
                                Point3dCollection vertices = new Point3dCollection();
                                ent.GetStretchPoints(vertices);
                                // Only the polyline segment that starts at GJ.StartIndex is tested
                                // against the fence, with Tolerance(0.1, 1). A polyline whose
                                // other segments are perpendicular is not collected.
                                if (line.IsPerpendicularTo(new LineSegment2d(Tools.ToPoint2d(vertices[GJ.StartIndex]), Tools.ToPoint2d(vertices[GJ.StartIndex + 1])), new Tolerance(0.1, 1)))
                                {
                                    speLinesList.Add(GJ);
                                }
                            }
                            else if (ent is Line && line.IsPerpendicularTo(new LineSegment2d(Tools.ToPoint2d(((Line)ent).StartPoint), Tools.ToPoint2d(((Line)ent).EndPoint)), new Tolerance(0.1, 1)))
                            {
                                horLinesList.Add(new GJLine((Line)ent));
                            }
                        }
                    }
                    // isMax is true when the pick runs upward on a line that Tools.IsX rejects, or
                    // rightward on one it accepts. For example, picking from Y=0 to Y=100 on such
                    // a line gives isMax true and an ascending StartIndex order.
                    isH = !Tools.IsX(line, 0);
                    if (isH && p1.Y < p2.Y || (!isH && p1.X < p2.X))
                    {
                        isMax = true;
                    }
                    else
                    {
                        isMax = false;
                    }
                    if (speLinesList.Count > 0)
                    {
                        List<GJLine> speLines;
                        if (!isMax)
                        {
                            speLines = speLinesList.OrderByDescending(x => x.StartIndex).ToList();
                        }
                        else
                        {
                            speLines = speLinesList.OrderBy(x => x.StartIndex).ToList();
                        }
                        for (int i = 0; i < speLines.Count; i++)
                        {
                            Point2d[] intPs = line.IntersectWith(speLines[i].line);
                            if (intPs != null)
                            {
                                // The amounts cycle through inputValues in processing order. With
                                // three values, the fifth bar (i=4) uses inputValues[1].
                                // inputValues must not be empty.
                                int spaceIndex = i % inputValues.Length;
                                int dir = CalcExtension(speLines[i].GangJin.zj1, inputValues[spaceIndex]);
                                // The crossing point decides which end grows: nearer the start
                                // point extends the start side, otherwise the end side.
                                if ((intPs[0] - speLines[i].line.StartPoint).Length < (intPs[0] - speLines[i].line.EndPoint).Length)
                                {
                                    for (int j = 0; j <= speLines[i].StartIndex; j++)
                                    {
                                        // Vertices 0 through StartIndex move back along
                                        // Direction3d by dir, so the first segment lengthens while
                                        // later vertices stay put.
                                        speLines[i].TopPoints[j] -= speLines[i].Direction3d * dir;
                                    }
                                }
                                else
                                {
                                    // Vertices after StartIndex move forward instead, lengthening
                                    // the polyline on its end side.
                                    for (int j = speLines[i].StartIndex + 1; j < speLines[i].TopPoints.Count; j++)
                                    {
                                        speLines[i].TopPoints[j] += speLines[i].Direction3d * dir;
                                    }
                                }
                                // TopPoints is only a working copy until ModifyDB writes it back
                                // to the polyline inside this transaction.
                                JiKengSolid3D.ModifyDB(tran, speLines[i].CadPolyline, speLines[i], speLines[i].TopPoints, "");
                            }
                        }
                    }
                    if (horLinesList.Count > 0)
                    {
                        List<GJLine> horLines;
                        if (!isMax)
                        {
                            horLines = horLinesList.OrderByDescending(x => x.StartIndex).ToList();
                        }
                        else
                        {
                            horLines = horLinesList.OrderBy(x => x.StartIndex).ToList();
                        }
                       

                        for (int i = 0; i < horLines.Count; i++)
                        {
                            Point2d[] intPs = line.IntersectWith(horLines[i].line);
                            if (intPs != null)
                            {
                                int spaceIndex = i % inputValues.Length;
                                int dir = CalcExtension(horLines[i].GangJin.zj1, inputValues[spaceIndex]);
                                // Plain lines are lengthened along moveVector1 rather than their
                                // own direction: the start point moves by -vec*dir and the end
                                // point by +vec*dir.
                                Vector3d vec = Tools.ToVector3d(horLines[i].moveVector1);
                                if ((intPs[0] - horLines[i].line.StartPoint).Length < (intPs[0] - horLines[i].line.EndPoint).Length)
                                {
                                    horLines[i].CadLine.StartPoint += -vec * dir;
                                }
                                else
                                {
                                    horLines[i].CadLine.EndPoint += vec * dir;
                                }
                            }
                        }
                    }
                    tran.Commit();
                }
                finally
                {
                    // If anything throws before Commit, disposing the uncommitted transaction
                    // discards every change made in this run.
                    tran.Dispose();
                }
                // The trailing space acts as Enter. After a regen the command starts again, so the
                // user can keep picking fences.
                Tools.WorkingDocument.SendStringToExecute("RegenAll EJFB_YanShen ", false, false, false);
            }
        }
        /// <summary>
        /// Queues a regen and then FenDuan_FB, so toggling the box starts a split immediately.
        /// </summary>
        private void FaBanChengTai_CheckedChanged(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("RegenAll FenDuan_FB ", false, false, false);
        }
        /// <summary>
        /// Splits each selected bar line in two around a point taken from the selected frames and
        /// circles, leaving a gap as wide as half the frame length on each side.
        /// </summary>
        [CommandMethod("FenDuan_FB")]
        public void FenDuan_FB()
        {
            #region
            PromptSelectionOptions prSelOptions = new PromptSelectionOptions();
            prSelOptions.MessageForAdding = "选择图纸框，交点";
            // Accepts circles or lightweight polylines, which open as Circle and Polyline below.
            SelectionFilter TK_Filter = new SelectionFilter(new TypedValue[]
            {
                new TypedValue((int)DxfCode.Operator,"<OR"),
                new TypedValue((int)DxfCode.Start,"CIRCLE"),
                new TypedValue((int)DxfCode.Start,"LWPOLYLINE"),
                new TypedValue((int)DxfCode.Operator,"OR>"),
            });
            PromptSelectionResult result = Tools.WorkingEditor.GetSelection(prSelOptions, TK_Filter);
            if (result.Status != PromptStatus.OK)
            {
                return;
            }
            if (result.Value.Count == 0)
            {
                return;
            }
            #endregion
            Transaction tran = Tools.WorkingTransaction();
            try
            {
                List<Tuple<Point2d, double>> TKS = new List<Tuple<Point2d, double>>();
                for (int i = 0; i < result.Value.Count; i++)
                {
                    ObjectId id = result.Value[i].ObjectId;
                    Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
                    if (ent is Polyline)
                    {
                        Polyline line = ent as Polyline;
                        // A polyline contributes the midpoint of its first segment (vertices 0 and
                        // 1) together with its whole length, not only that segment's length.
                        Point3d mid = Tools.MidPoint(line.GetPoint3dAt(0), line.GetPoint3dAt(1));
                        TKS.Add(new Tuple<Point2d, double>(Tools.ToPoint2d(mid), line.Length));
                    }
                    else if (ent is Circle)
                    {
                        Circle cic = ent as Circle;
                        // A circle contributes its centre and a width of 0, so lines paired with
                        // it are cut at one point with no gap.
                        TKS.Add(new Tuple<Point2d, double>(Tools.ToPoint2d(cic.Center), 0));
                    }
                }
                // Only a warning; the command carries on in either case.
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_("此功能在16.0版的AutoCAD不稳定");
                }
                prSelOptions.MessageForAdding = "选择分断线";
                result = Tools.WorkingEditor.GetSelection(prSelOptions, Tools.SelFilter("<and:*7,*5,and>"));
                if (result.Status == PromptStatus.OK)
                {
                    List<GJLine> lines = new List<GJLine>();
                    for (int i = 0; i < result.Value.Count; i++)
                    {
                        ObjectId id = result.Value[i].ObjectId;
                        GJLine line = new GJLine(id.GetObject(OpenMode.ForWrite) as Line);
                        // Only lines whose axleNumber matches the first accepted line are kept;
                        // the others are silently ignored.
                        if (lines.Count == 0 || lines[0].axleNumber == line.axleNumber)
                        {
                            lines.Add(line);
                        }

                    }
                    // Sorting by LeftSign fixes which frame each line pairs with below. At least
                    // one line must remain, because lines[0] is read next.
                    lines.Sort((x, y) => { return x.LeftSign.CompareTo(y.LeftSign); });
                    // The first line's moveVector1 is used to offset the cut for every line.
                    Vector2d vecCorss = lines[0].moveVector1;//得到交点垂直方向向量
                    for (int i = 0; i < lines.Count; i++)
                    {
                        // Frames are reused in turn by index. With 2 frames and 5 lines, the third
                        // line (i=2) uses TKS[0] again.
                        Point2d pIn = Tools.GetProjectedPoint(TKS[i % TKS.Count].Item1, lines[i].line);
                        // A frame polyline 400 long gives dis 200. The first piece ends at
                        // pIn+200·vecCorss and the second starts at pIn−200·vecCorss.
                        double dis = TKS[i % TKS.Count].Item2 / 2;
                        if (dis > 10)
                        {
                            // -1 and -2 are passed to AddBarSegment to tell the start-side piece
                            // from the end-side piece.
                            AddBarSegment(tran, lines[i], lines[i].line.StartPoint, pIn + vecCorss * dis, -1);
                            AddBarSegment(tran, lines[i], pIn - vecCorss * dis, lines[i].line.EndPoint, -2);
                        }
                        else
                        {
                            AddBarSegment(tran, lines[i], lines[i].line.StartPoint, pIn, -1);
                            AddBarSegment(tran, lines[i], pIn, lines[i].line.EndPoint, -2);
                        }
                    }
                    // Commit happens only when the second selection succeeds. Otherwise the
                    // finally block disposes the transaction with nothing saved.
                    tran.Commit();
                }
            }
            finally
            {
                tran.Dispose();
            }
        }
        /// <summary>
        /// Sets IsGYDY from mergeNumberCheckBox, whatever the sender, then restarts LineCut.
        /// </summary>
        private void cbLineCutGYDY_CheckedChanged(object sender, EventArgs e)
        {
            if (mergeNumberCheckBox.Checked)
            {
                IsGYDY = true;
            }
            else
            {
                IsGYDY = false;
            }
            Tools.WorkingDocument.SendStringToExecute("RegenAll LineCut ", false, false, false);
        }

        /// <summary>
        /// Cuts every grouped bar line crossed by a picked fence and makes a piece on each side of
        /// the crossing, moved off it by CalcExtension along moveVector1.
        /// </summary>
        [CommandMethod("LineCut")]
        public void LineCut()
        {
            Point2d p1 = default(Point2d);
            Point2d p2 = default(Point2d);
            if (!Tools.GetMouse2Point(ref p1, ref p2, ""))
            {
                return;
            }
            LineSegment2d line = new LineSegment2d(p1, p2);
            Point2d newStartpoint = line.StartPoint - line.Direction * 10;
            Point2d newEndpoint = line.EndPoint + line.Direction * 10;
            line = new LineSegment2d(newStartpoint, newEndpoint);
            Point3dCollection fence = new Point3dCollection();
            fence.Add(Tools.ToPoint3d(line.StartPoint));
            fence.Add(Tools.ToPoint3d(line.EndPoint));
            PromptSelectionResult result = Tools.WorkingEditor.SelectFence(fence, Tools.SelFilter("<OR<and:*5,geID>geID>"));
            if (result.Status == PromptStatus.OK)
            {
                Transaction tran = Tools.WorkingTransaction();
                try
                {
                    // Only the first two groups are processed, so GroupBarLines must return at
                    // least two lists.
                    List<List<GJLine>> Lines = GroupBarLines(result.Value);
                    for (int k = 0; k < 2; k++)
                    {
                        if (Lines[k].Count > 0)
                        {
                            Lines[k].Sort((x, y) => { return x.LeftSign.CompareTo(y.LeftSign); });
                            for (int i = 0; i < Lines[k].Count; i++)
                            {
                                // With IsGYDY set, lines whose LeftSign is odd and positive are
                                // left uncut. A negative odd LeftSign gives a remainder of -1 in
                                // C#, so it is still cut.
                                if (IsGYDY && (Lines[k][i].LeftSign % 2 == 1))
                                {
                                    continue;
                                }
                                Point2d[] intPs = line.IntersectWith(Lines[k][i].line);
                                if (intPs != null)
                                {
                                    Point2d p2ds = Tools.ToPoint2d(Lines[k][i].CadLine.StartPoint);
                                    Point2d p2de = Tools.ToPoint2d(Lines[k][i].CadLine.EndPoint);
                                    // No spacing value is passed here, unlike EJFB_YanShen, which
                                    // passes an entry from inputValues.
                                    int dir = CalcExtension(Lines[k][i].GangJin.zj1, "");
                                    Vector2d v=p2ds-intPs[0];
                                    // A piece is made on a side only if that side is longer than
                                    // 200. For example, a start point 150 from the crossing yields
                                    // no start-side piece, while the end side can still get one.
                                    if (v.Length>200)//200是图块长度
                                    {
                                        // The start-side piece runs from the start to the crossing
                                        // offset by +moveVector1·dir; the end-side piece below
                                        // uses −moveVector1·dir.
                                        AddBarSegment(tran, Lines[k][i], p2ds, intPs[0] + Lines[k][i].moveVector1 * dir, -1);
                                    }
                                    v = intPs[0]-p2de;
                                    if (v.Length > 200)
                                    {
                                        AddBarSegment(tran, Lines[k][i], intPs[0] - Lines[k][i].moveVector1 * dir, p2de, -2);
                                    }
                                }
                            }
                        }
                    }
                    tran.Commit();
                }
                finally
                {
                    tran.Dispose();
                }
                // Re-queues LineCut after a regen, so the user can pick another fence line right
                // away.
                Tools.WorkingDocument.SendStringToExecute("RegenAll LineCut ", false, false, false);
            }
        }
        private void ckGYDY_CheckedChanged(object sender, EventArgs e)
        {
            if (mergeNumberCheckBox.Checked)
            {
                IsGYDY = true;
            }
            else
            {
                IsGYDY = false;
            }
            Tools.WorkingDocument.SendStringToExecute("RegenAll RecCut ", false, false, false);
        }


        /// <summary>
        /// Trims the bars against a rectangle from Tools.GetRecPolyline and repeats. If that helper
        /// returns null, nothing is trimmed or queued, which ends the loop.
        /// </summary>
        [CommandMethod("RecCut")]
        public void RecCut()
        {
            Polyline recLine = Tools.GetRecPolyline();
            if (recLine != null)
            {
                TrimBarsByOutline(recLine);
                Tools.WorkingDocument.SendStringToExecute("RegenAll RecCut ", false, false, false);
            }
        }

        /// <summary>
        /// Same flag update as the other handlers, but restarts CoverCut.
        /// </summary>
        private void cbIsGYDY_CheckedChanged(object sender, EventArgs e)
        {
            if (mergeNumberCheckBox.Checked)
            {
                IsGYDY = true;
            }
            else
            {
                IsGYDY = false;
            }
            Tools.WorkingDocument.SendStringToExecute("RegenAll CoverCut ", false, false, false);
        }
        /// <summary>
        /// Trims the bars against the outline drawn by Tools.DrawBanBianKuan and repeats until that
        /// helper returns null.
        /// </summary>
        [CommandMethod("CoverCut")]
        public void CoverCut()
        {
            Polyline bbLine = Tools.DrawBanBianKuan();
            if (bbLine != null)
            {
                TrimBarsByOutline(bbLine);
                Tools.WorkingDocument.SendStringToExecute("RegenAll CoverCut ", false, false, false);
            }
        }
    }
}
