/*
 * Provides AutoCAD commands and palette button handlers for single-line text and for evenly spaced
 * lines. The handlers do not do the work themselves; they send a command name to the working
 * document, so each command runs later in a normal command context. The spacing commands keep
 * state in class fields between calls: EJDFX reads the division count `dfs` that the parallel-line
 * button stores. EJBDJZL reads and writes `bdjzlStr`, so the last accepted spacing input becomes
 * the next default. For arc boundaries, EJBDJZL gets its points from get_arc_point. The LISP
 * function EJ_TCH_TEXT takes a list of DXF group values and returns it rebuilt as a "text" entity
 * list.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CADDraw.Control
{
    public partial class DwgTool : UserControl
    {
        /// <summary>
        /// Scans the LISP arguments by DXF group code and returns a new list headed by entity type
        /// "text", followed by the ten recognised fields in a fixed order. Unrecognised codes are
        /// skipped. A code that never appears is still written out with its default: an empty
        /// string, zero, or the origin point. Each value goes back out under the same group code it
        /// came in with, whatever its variable is called.
        /// </summary>
        [LispFunction("EJ_TCH_TEXT")]
        public static ResultBuffer TCH_Text_To_DbText(ResultBuffer R)//[0]创建text
        {
            // A nil argument list from LISP returns nil.
            if (R == null)
            {
                return null;
            }
            string txt = "";
            string texttype = "";
            string style = "";
            double height = 0;
            double twodanggao = 0;
            double kuandufactor = 0;
            Point3d point10 = default(Point3d);
            int Halign = 0, Valign = 0;
            int textcolor = 0;

            ResultBufferEnumerator RE = R.GetEnumerator();

            while (RE.MoveNext())
            {
                TypedValue TV = RE.Current;
                // If a group code repeats, the later value overwrites the earlier one.
                if (TV.TypeCode == 1)
                {
                    txt = Convert.ToString(TV.Value);
                }
                else if (TV.TypeCode == 10)
                {
                    // The cast expects group 10 to carry a Point3d; any other value type throws
                    // here.
                    point10 = (Point3d)TV.Value;
                }
                else if (TV.TypeCode == 8)
                {
                    texttype = Convert.ToString(TV.Value);
                }
                else if (TV.TypeCode == 7)
                {
                    style = Convert.ToString(TV.Value);
                }
                else if (TV.TypeCode == 40)
                {
                    twodanggao = Convert.ToDouble(TV.Value);
                }
                else if (TV.TypeCode == 41)
                {
                    kuandufactor = Convert.ToDouble(TV.Value);
                }
                else if (TV.TypeCode == 50)
                {
                    height = Convert.ToDouble(TV.Value);
                }
                else if (TV.TypeCode == 72)
                {
                    Halign = Convert.ToInt32(TV.Value);
                }
                else if (TV.TypeCode == 73)
                {
                    Valign = Convert.ToInt32(TV.Value);
                }
                else if (TV.TypeCode == 62)
                {
                    textcolor = Convert.ToInt32(TV.Value);
                }
            }

            // Entity type comes first, then the fields in the order the caller receives them.
            ResultBuffer R1 = new ResultBuffer();
            R1.Add(new TypedValue(0, "text"));
            R1.Add(new TypedValue(1, txt));
            R1.Add(new TypedValue(8, texttype));
            R1.Add(new TypedValue(7, style));
            R1.Add(new TypedValue(50, height));
            R1.Add(new TypedValue(40, twodanggao));
            R1.Add(new TypedValue(41, kuandufactor));
            R1.Add(new TypedValue(10, point10));
            R1.Add(new TypedValue(72, Halign));
            R1.Add(new TypedValue(73, Valign));
            R1.Add(new TypedValue(62, textcolor));

            return R1;
        }

        //锁定视口
        private void ButtonExItem10_Click(object sender, EventArgs e)
        {
            // The trailing space acts as Enter, so the command starts as soon as AutoCAD is idle.
            Tools.WorkingDocument.SendStringToExecute("suoDingShiKou ", false, false, false);
        }

        //删除重叠文字
        [CommandMethod("ShanChuChongDieWenZi")]
        public void ShanChuChongDieWenZi()
        {
            PromptSelectionOptions op = new PromptSelectionOptions();
            string msg = "\n请选择要检查的文字：";
            // For CADversion values below 25, the prompt is also passed to Tools.BoBao_ before the
            // selection starts.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(msg);
            }
            op.MessageForAdding = msg;
            // The filter admits only single-line TEXT entities, so the DBText cast below always
            // gets a text object.
            SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue(0, "TEXT") });
            PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(op, filter);
            if (psr.Status == PromptStatus.OK)
            {
                // The document is locked before any text is erased.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument();
                int count = 0;
                using (Transaction tran = Tools.WorkingTransaction())
                {
                    List<DBText> texts = new List<DBText>();
                    for (int i = 0; i < psr.Value.Count; i++)
                    {
                        texts.Add(tran.GetObject(psr.Value[i].ObjectId, OpenMode.ForRead) as DBText);
                    }
                    // The calls are chained OrderBy rather than ThenBy, and each one is a stable
                    // sort of the whole list. The last key, TextString, therefore becomes the
                    // primary key, with Y and then X breaking ties. Equal strings end up next to
                    // each other, ordered by Y.
                    List<DBText> sorted = texts.OrderBy(t => t.Position.X).OrderBy(t => t.Position.Y).OrderBy(t => t.TextString).ToList();
                    // Walks backward and compares each text only with its neighbour in the sorted
                    // list. The later one is erased when the strings match and both X and Y differ
                    // by less than 10. For example, "A" at (0,0) and "A" at (5,3) leave only the
                    // first. Since i never reaches 0, at least one text of each group always
                    // survives.
                    for (int i = sorted.Count - 1; i > 0; i--)
                    {
                        if (string.Equals(sorted[i].TextString, sorted[i - 1].TextString)
                            && Math.Abs(sorted[i].Position.X - sorted[i - 1].Position.X) < 10
                            && Math.Abs(sorted[i].Position.Y - sorted[i - 1].Position.Y) < 10)
                        {
                            // The texts were opened ForRead, so each must be upgraded before
                            // Erase.
                            sorted[i].UpgradeOpen();
                            sorted[i].Erase();
                            sorted[i].Dispose();
                            count++;
                        }
                    }
                    tran.Commit();
                }
                // Reports how many texts were erased, including zero.
                MessageBox.Show("共删除" + count.ToString() + "个重叠文字");
            }
        }

        //文字分层
        private void ButtonExItemTextLayer_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("TEXT_SpliLayer ", false, false, false);
        }

        //按文字方向分到水平、竖直图层
        [CommandMethod("TEXT_SpliLayer")]
        public void TEXT_SpliLayer()
        {
            try
            {
                PromptSelectionOptions op = new PromptSelectionOptions();
                string msg = "\n请选择要分层的文字：";
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_(msg);
                }
                op.MessageForAdding = msg;
                SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue(0, "TEXT") });
                PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(op, filter);
                if (psr.Status == PromptStatus.OK)
                {
                    // Both target layers are prepared before the transaction opens, with 2 and 3
                    // passed to LayerTools.CreateLayer.
                    LayerTools.CreateLayer("TEXT_HOR", 2);
                    LayerTools.CreateLayer("TEXT_VER", 3);
                    using (Transaction tran = Tools.WorkingTransaction())
                    {
                        Tools.WorkingDocument.LockDocument();
                        for (int i = 0; i < psr.Value.Count; i++)
                        {
                            DBText text = tran.GetObject(psr.Value[i].ObjectId, OpenMode.ForWrite) as DBText;
                            // Rotation is in radians. Subtracting π from angles above π folds
                            // opposite reading directions together. Example: 4.712 (270°) becomes
                            // 1.571 and lands on TEXT_VER.
                            double angle = text.Rotation;
                            if (angle > Math.PI)
                            {
                                angle = angle - Math.PI;
                            }
                            // 0.7854 and 2.3562 are π/4 and 3π/4, so text within 45° of horizontal
                            // goes to TEXT_HOR and the rest to TEXT_VER. Example: rotation 3.3
                            // folds to 0.158, which is horizontal.
                            if (angle > 2.3562 || angle < 0.7854)
                            {
                                text.Layer = "TEXT_HOR";
                            }
                            else
                            {
                                text.Layer = "TEXT_VER";
                            }
                            // Setting the colour to ByLayer makes each text show its new layer's
                            // colour instead of any colour set on the text itself.
                            text.Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                        }
                        tran.Commit();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including a selected object that is not text, is only printed to
                // the command line. Because the error skips Commit, no layer change made in the
                // transaction is kept.
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        private void ButtonExItemTextTools_Click(object sender, EventArgs e)
        {
            // Starts the TextTools command the same deferred way as the other buttons.
            Tools.WorkingDocument.SendStringToExecute("TextTools ", false, false, false);
        }

        //平行线
        private void ButtonExItem24_Click(object sender, MouseEventArgs e)
        {
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
            // The palette handler runs outside a command, so the input prompt is issued under a
            // document lock.
            using (Tools.WorkingDocument.LockDocument())
            {
                // Stores the division count, defaulting to 3, in the shared field that EJDFX reads
                // after the command string is sent.
                dfs = Tools.GetInputInt("请输入等分数", 3);
            }
            Tools.WorkingDocument.SendStringToExecute("EJDFX ", false, false, false);
        }

        //标记间距线
        [CommandMethod("EJDFX")]
        public void EJDFX()
        {
            LineSegment2d line = Tools.GetBJFW_point("\n请选择要标记间距线的边界线", "选择第一点:");
            // Nothing is drawn when the count is 1 or less or the picked segment is shorter than
            // 100.
            if (dfs <= 1 || line.Length < 100)
            {
                return;
            }
            // Example: a 900-long segment with dfs 3 gives a space of 300. The loop draws lines at
            // 300 and 600 from the start, skipping both ends. Each line is 1000 long, centred on
            // the segment and perpendicular to it.
            double space = line.Length / dfs;
            Vector2d v1 = line.Direction;
            Vector2d v2 = v1.RotateBy(Math.PI / 2);

            using (Transaction tran = Tools.WorkingTransaction())
            {
                BlockTable bt = tran.GetObject(Tools.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                //获取模型空间
                BlockTableRecord speceRecord = tran.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                for (int i = 1; i < dfs; i++)
                {
                    Point2d pt1 = line.StartPoint + v1 * space * i;
                    Line line1 = new Line(Tools.ToPoint3d(pt1 + v2*500), Tools.ToPoint3d(pt1 - v2 * 500));
                    speceRecord.AppendEntity(line1);
                    tran.AddNewlyCreatedDBObject(line1, true);
                }
                tran.Commit();
                // "jsfw " is sent only after the new lines are committed, so that command sees
                // them.
                Tools.WorkingDocument.SendStringToExecute("jsfw ", false, false, false);
            }
        }

        //选择标记
        private void ButtonExItem80_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("EJBDJZL ", false, false, false);
        }

        //标记间距线
        [CommandMethod("EJBDJZL")]
        public void EJBDJZL()
        {
            // jjboxs.jj1 supplies the first-time default, and jjboxs.zj is substituted into the
            // BHC end-offset expressions further down.
            GangJinS jjboxs = new GangJinS(EMenu.Current.Ggjj);
            PromptStringOptions pt2 = new PromptStringOptions("\n请输入钢筋间距：(输入“/”表示边界向内平分，结尾输入“i”表示在范围内平分)");
            // With no earlier input, the default is "/100i" when jj1 is not positive; otherwise it
            // is a label followed by jj1. After the first run, the last accepted string is offered
            // again.
            if (bdjzlStr.Length == 0)
            {
                pt2.DefaultValue = jjboxs.jj1 <= 0 ? "/100i" : "默认值:" + jjboxs.jj1;
            }
            else 
            {
                pt2.DefaultValue = bdjzlStr;
            }
            PromptResult pr2 = Tools.WorkingEditor.GetString(pt2);
            if (pr2.Status == PromptStatus.OK)
            {
                // Accepts an optional leading "/" or digit, then digits, then an optional i
                // suffix, so "/200i" and "50" pass. Input that fails re-prompts by calling this
                // command again recursively.
                if (!Regex.IsMatch(pr2.StringResult, @"^((\/|[0-9])([0-9]*))([i|I])?$"))//同时满足  /200i         50
                {
                    if (EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_("为了兼容AutoCAD2004的显示模式,不得不将图片暂时放大直接点击继续操作,无特殊格式要求");
                    }
                    EJBDJZL();
                    return;
                }
            }
            else//用户取消
            {
                return;
            }
            // Saving the input here makes it the default the next time the command runs.
            bdjzlStr = pr2.StringResult;
            PromptSelectionOptions op = new PromptSelectionOptions();
            op.MessageForAdding = $"\n请选择一个边界的钢筋画线处理范围：{bdjzlStr}";

            // Repeats for each new pair of boundaries. It ends on cancel, on a selection that is
            // not exactly two curves, or when the computed count drops below one.
            while (true)
            {
                PromptSelectionResult Line_SSR = Tools.WorkingEditor.GetSelection(op, Tools.SelFilter("LINE,ARC"));//获取线
                if (Line_SSR.Status != PromptStatus.OK)
                {
                    return;
                }
                if (Line_SSR.Value.Count != 2)
                {
                    return;
                }

                Tools.WorkingDocument.LockDocument();
                using (Transaction tran = Tools.WorkingTransaction())
                {
                    // Lines are copied into new Line objects that are not in the drawing, so
                    // swapping their endpoints below leaves the selected entities unchanged. Arcs
                    // go into the list as the opened entities, which is why every endpoint swap is
                    // skipped when any arc is chosen.
                    List<Curve> LINES = new List<Curve>();
                    bool isArc = false;
                    SelectionSet SSet1 = Line_SSR.Value;
                    for (int i = 0; i < SSet1.Count; i++)
                    {
                        ObjectId ViewportId_acObjId = SSet1[i].ObjectId;
                        Curve ent = ViewportId_acObjId.GetObject(OpenMode.ForRead) as Curve;
                        Arc arc = ent as Arc;
                        if (arc != null)
                        {
                            LINES.Add(arc);
                            isArc = true;
                            continue;
                        }
                        Line lin = ent as Line;
                        if (lin != null)
                        {
                            LINES.Add(new Line(lin.StartPoint, lin.EndPoint));
                        }
                    }
                    // Without the i suffix, this number is the count of lines to draw. With the
                    // suffix, it is passed to Tools.GetQuantity together with a boundary length.
                    int countQty = MoBan.Common.TextToInt(bdjzlStr);
                    bool _IsBianShang = bdjzlStr[0] == '/';
                    bool _auto = bdjzlStr.Contains("i") || bdjzlStr.Contains("I");
                    // This start distance is kept clear at both ends of each boundary before the
                    // spacing is shared out.
                    int _qibujv = Tools.QiBuJu(EMenu.Current.QBJ, EMenu.Current.Ggjj);
                    string[] bhs = EMenu.Current.BHC.Split(new char[] { ',' });
                    int[] duanjin = new int[2];
                    // Each comma-separated part of BHC has its letters and the listed string
                    // replaced by jjboxs.zj, then is evaluated. The results are the pull-back
                    // distances at the first and second end of every drawn line. With a single
                    // part, both ends use the same value.
                    duanjin[0] = (int)Tools.CalcByJs(Regex.Replace(bhs[0], "[a-zA-Z]|\u5347\u7248", jjboxs.zj));
                    if (bhs.Length > 1)
                    {
                        duanjin[1] = (int)Tools.CalcByJs(Regex.Replace(bhs[1], "[a-zA-Z]|\u5347\u7248", jjboxs.zj));
                    }
                    else
                    {
                        duanjin[1] = duanjin[0];
                    }

                    bool isSame = false;
                    // Tests whether the segment joining the two start points crosses the segment
                    // joining the two end points. If it does, the curves run in opposite
                    // directions. Example: A (0,0)→(0,1000) and B (500,1000)→(500,0) cross, so B's
                    // endpoints are swapped.
                    Point2d[] pts = new LineSegment2d(Tools.ToPoint2d(LINES[1].StartPoint), Tools.ToPoint2d(LINES[0].StartPoint)).IntersectWith(new LineSegment2d(Tools.ToPoint2d(LINES[1].EndPoint), Tools.ToPoint2d(LINES[0].EndPoint)));
                    if (pts != null && pts.Length != 0)
                    {
                        isSame = true;
                    }
                    if (isSame && !isArc)
                    {
                        Point3d pt1 = LINES[1].StartPoint; 
                        LINES[1].StartPoint = LINES[1].EndPoint;
                        LINES[1].EndPoint = pt1;
                    }
                    // With "/", the first curve's end and the second curve's start are exchanged.
                    // The two curves then become the sides joining the selected boundaries.
                    // Example: A (0,0)→(1000,0) and B (0,500)→(1000,500) turn into (0,0)→(0,500)
                    // and (1000,0)→(1000,500). The lines drawn between them then run parallel to
                    // the boundaries, filling inward.
                    if (_IsBianShang && !isArc)
                    {
                        Point3d pt = LINES[0].EndPoint;
                        LINES[0].EndPoint = LINES[1].StartPoint;
                        LINES[1].StartPoint = pt;
                    }

                    double len1 = 0;
                    double len2 = 0;
                    Line line1 = LINES[0] as Line;
                    if (line1 != null)
                    {
                        len1 = line1.Length;
                    }
                    else
                    {
                        Arc arc = LINES[0] as Arc;
                        if (arc != null)
                        {
                            len1 = arc.Length;
                        }
                    }

                    Line line2 = LINES[1] as Line;
                    if (line2 != null)
                    {
                        len2 = line2.Length;
                    }
                    else
                    {
                        Arc arc = LINES[1] as Arc;
                        if (arc != null)
                        {
                            len2 = arc.Length;
                        }
                    }
                    // With the i suffix, the count comes from Tools.GetQuantity for the chosen
                    // length. The longer curve is used unless the string contains "n" or "m".
                    if (_auto)
                    {
                        if (bdjzlStr.Contains("n"))
                        {
                            countQty = Tools.GetQuantity(Math.Min(len1, len2), countQty, _qibujv);
                        }
                        else if (bdjzlStr.Contains("m"))
                        {
                            countQty = Tools.GetQuantity((len1 + len2) / 2, countQty, _qibujv);
                        }
                        else 
                        {
                            countQty = Tools.GetQuantity(Math.Max(len1, len2), countQty, _qibujv);
                        }
                    }
                    // Converts the line count into an interval count. Fewer than two lines leaves
                    // the loop without committing.
                    countQty--;
                    if (countQty < 1)
                        break;

                    // Example: length 1000, start distance 50 and 5 lines give 4 intervals of
                    // (1000−100)/4 = 225. The points fall at 50, 275, 500, 725 and 950.
                    double space1 = (len1 - _qibujv * 2) / countQty;
                    double space2 = (len2 - _qibujv * 2) / countQty;
                    Point2d temPt1 = Tools.ToPoint2d(LINES[0].StartPoint);
                    Point2d temPt2 = Tools.ToPoint2d(LINES[1].StartPoint);
                    List<Point2d> pt1s = new List<Point2d>();
                    if (LINES[0] is Arc arc1)
                        get_arc_point(arc1, _qibujv, space1, countQty, pt1s);
                    else
                        if (LINES[0] is Line line3)
                    {
                        Vector2d v = Tools.ToPoint2d(line3.EndPoint) - temPt1;
                        Vector2d normal = v.GetNormal();
                        for (int i = 0; i < countQty + 1; i++)
                        {
                            pt1s.Add(temPt1 + normal * (_qibujv + space1 * i));
                        }
                    }

                    List<Point2d> pt2s = new List<Point2d>();
                    if (LINES[1] is Arc arc2)
                        get_arc_point(arc2, _qibujv, space2, countQty, pt2s);
                    else
                        if (LINES[1] is Line line4)
                    {
                        Vector2d v = Tools.ToPoint2d(line4.EndPoint) - temPt2;
                        Vector2d normal = v.GetNormal();
                        for (int j = 0; j < countQty + 1; j++)
                        {
                            pt2s.Add(temPt2 + normal * (_qibujv + space2 * j));
                        }
                    }
                    // Arc points cannot be reordered by swapping endpoints, so for
                    // opposite-running arcs the second point list is reversed to pair the points
                    // up.
                    if (isSame && isArc)
                    {
                        pt2s.Reverse();
                    }

                    BlockTable bt = tran.GetObject(Tools.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                    //获取模型空间
                    BlockTableRecord speceRecord =
                        tran.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    // Both lists hold countQty+1 points because each curve is a Line or Arc, so
                    // the two lists are paired by index.
                    for (int i = 0; i < pt1s.Count; i++)
                    {
                        Point2d po1 = pt1s[i];
                        Point2d po2 = pt2s[i];
                        // Each line is pulled back along its own direction: po1 moves toward po2
                        // by the first offset, and po2 toward po1 by the second. Negative offsets
                        // extend the line instead.
                        var rr = po2 - po1;
                        Vector2d normal = rr.GetNormal();
                        if (duanjin[0] != 0)
                            po1 += normal * duanjin[0];
                        if (duanjin[1] != 0)
                            po2 -= normal * duanjin[1];
                        Line line = new Line(Tools.ToPoint3d(po1), Tools.ToPoint3d(po2));
                        speceRecord.AppendEntity(line);
                        tran.AddNewlyCreatedDBObject(line, true);
                    }
                    // Each pair is committed on its own before the loop prompts for the next
                    // boundaries.
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// 弧上从起点量起 qibujv + space * i 处的点（i = 0..count）
        /// </summary>
        private static void get_arc_point(Arc arc, int qibujv, double space, int count, List<Point2d> pts)
        {
            // AutoCAD arcs run counterclockwise from StartAngle, and arc length divided by radius
            // gives the angle in radians. Example: radius 1000, start distance 50 and space 100
            // give offsets of 0.05, 0.15, 0.25… from StartAngle. The points use only the centre's
            // X and Y, so Z is dropped.
            for (int i = 0; i < count + 1; i++)
            {
                double angle = arc.StartAngle + (qibujv + space * i) / arc.Radius;
                pts.Add(new Point2d(arc.Center.X + arc.Radius * Math.Cos(angle), arc.Center.Y + arc.Radius * Math.Sin(angle)));
            }
        }
    }
}
