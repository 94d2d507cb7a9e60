/*
 * AutoCAD commands that edit rebar lines carrying this application's extended data. They join two
 * segments into one, add joints at a picked point, and draw S-shaped shear hooks on line ends.
 * Each command opens a transaction and rebuilds SteelShape or PolyLineShape wrappers from the
 * entity XData. It moves their points or changes their values, lets the wrapper redraw, commits,
 * and then runs again so the user can keep picking until a prompt gives no usable result. SPJYS
 * stores the hook length in EQiangMenu.Current.SPJ_YSCD before choosing window or single-pick
 * drawing, and AddShearHook reads that stored value. Lines pass the filters only with type codes
 * 1, 6, 13 or 14 in the second XData value, and polylines only with 17.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Shape;
using CADDraw.Attributes;
using CADDraw.Tool;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;
namespace CADDraw.Control
{
    public partial class ToolCenter : UserControl
    {


        #region 连接钢筋;钢筋加接头
        #region 连接钢筋
        /// <summary>
        /// 连接钢筋
        /// </summary>
        [CommandMethod("JoinSteel")]
        public void JoinSteel()
        {
            string prompt = "选择要连接的，箍筋/螺旋箍/环形箍/螺旋筋/矩形柱箍筋多段钢筋线";
            if (EMenu.Current.CADversion < 25)
                Tools.BoBao_(prompt);
            var opts = new PromptSelectionOptions();
            opts.MessageForAdding = prompt;
            // The selection is filtered to Line entities, and the command exits without queueing
            // itself again unless exactly two lines are selected.
            var selRes = Tools.WorkingEditor.GetSelection(opts, Tools.SelFilter("Line"));
            if (selRes.Status != PromptStatus.OK || selRes.Value.Count != 2)
            {
                return;
            }

            using (Transaction trans = Tools.WorkingTransaction())
            {
                List<Line> lines = new List<Line>();
                List<SteelShape> shapes = new List<SteelShape>();
                for (int i = 0; i < selRes.Value.Count; i++)
                {
                    var lineID = selRes.Value[i].ObjectId;
                    Line line = lineID.GetObject(OpenMode.ForRead) as Line;
                    // The second XData value is read as a short type code; lines whose code is not
                    // 1, 6, 13 or 14 are skipped.
                    var xd = (short)line.XData.AsArray()[1].Value;
                    if (xd != 1
                        && xd != 6
                        && xd != 13
                        && xd != 14)
                    {
                        continue;
                    }
                    lines.Add(new Line(line.StartPoint, line.EndPoint));
                    var ss = new SteelShape(line, line.XData.AsArray());
                    // The first accepted line becomes the reference. A second one is kept only if
                    // its Normal is parallel or antiparallel within 0.1 rad, its JbZj is equal,
                    // its SL is not larger and its SL1 matches; otherwise shapes stays at one
                    // entry and nothing changes.
                    if (shapes.Count > 0)
                    {
                        //需要检测前面的都是一样的类型,,除几个一样的,后面的有不一样的情况
                        if (ss.Normal.GetAngleTo(shapes[0].Normal) < 0.1
                            || ss.Normal.GetAngleTo(-shapes[0].Normal) < 0.1)
                        {
                            if (ss.JbZj.Equal(shapes[0].JbZj) && ss.SL <= shapes[0].SL
                                && ss.SL1 == shapes[0].SL1)
                            {
                                shapes.Add(ss);
                            }
                        }
                    }
                    else
                    {
                        shapes.Add(ss);
                    }
                }
                if (shapes.Count == 2)
                {
                    //匹配好首尾,开始吧
                    int maxF1F2 = 0;
                    var ax = new double[4];
                    // These are the four end-to-end distances between the shapes, and the largest
                    // one decides which ends are the outer ones. Example: first (0,0)-(100,0),
                    // second (150,0)-(300,0) gives ax = 50, 150, 300, 200, so maxF1F2 becomes 4.
                    ax[0] = (shapes[1].startPoint - shapes[0].endPoint).Length;
                    ax[1] = (shapes[1].startPoint - shapes[0].startPoint).Length;
                    ax[2] = (shapes[1].endPoint - shapes[0].startPoint).Length;
                    ax[3] = (shapes[1].endPoint - shapes[0].endPoint).Length;

                    // A tie for the largest distance matches no branch and leaves maxF1F2 at 0.
                    // The second shape's start is then moved, and no end data is copied.
                    if (ax[0] > ax[1] && ax[0] > ax[2] && ax[0] > ax[3])
                    {
                        maxF1F2 = 1;
                    }
                    else if (ax[3] > ax[0] && ax[3] > ax[1] && ax[3] > ax[2])
                    {
                        maxF1F2 = 2;
                    }
                    else if (ax[1] > ax[0] && ax[1] > ax[2] && ax[1] > ax[3])
                    {
                        maxF1F2 = 3;
                    }
                    else if (ax[2] > ax[0] && ax[2] > ax[1] && ax[2] > ax[3])
                    {
                        maxF1F2 = 4;
                    }

                    Point2d comP;
                    // For cases 3 and 4 the first shape's start is its outer end, so that point is
                    // projected. In the example, (0,0) projects onto the second line at (0,0).
                    if (maxF1F2 >= 3)
                    {
                        comP = shapes[0].startPoint.ToPoint2d();
                    }
                    else
                    {
                        comP = shapes[0].endPoint.ToPoint2d();

                    }
                    //第一条线上的点,向第二条线画垂线,补尾巴 
                     Point2d newP = Tools.GetProjectedPoint(comP, new LineSegment2d(shapes[1].startPoint.ToPoint2d(), shapes[1].endPoint.ToPoint2d()));
                    //补数据

                    if (maxF1F2 == 1 || maxF1F2 == 3)
                    {
                        // For cases 1 and 3 the second shape's start is its far end, so its end
                        // point is moved to the projection. The source line is updated too, so the
                        // entity matches the shape.
                        shapes[1].endPoint = newP.ToPoint3d();
                        shapes[1].sourceLine.EndPoint = shapes[1].endPoint;
                    }
                    else
                    {//首部
                        // For cases 2 and 4 the start point is moved instead. In the example, the
                        // second line then spans (0,0)-(300,0).
                        shapes[1].startPoint = newP.ToPoint3d();
                        shapes[1].sourceLine.StartPoint = shapes[1].startPoint;
                    }
                    if (maxF1F2 == 1)
                    {
                        // The second shape takes the first shape's end data from the absorbed
                        // side: Ywz and RDbJT when the first shape's end point is outer, Zwz and
                        // LDbJT when its start point is. The flag is true when the second shape's
                        // start was the moved end.
                        shapes[1].SetEndData(shapes[0].Ywz, shapes[0].RDbJT, false);
                    }
                    else if (maxF1F2 == 3)
                    {
                        shapes[1].SetEndData(shapes[0].Zwz, shapes[0].LDbJT, false);

                    }
                    else if (maxF1F2 == 2)
                    {
                        shapes[1].SetEndData(shapes[0].Ywz, shapes[0].RDbJT, true);
                    }
                    else if (maxF1F2 == 4)
                    {
                        shapes[1].SetEndData(shapes[0].Zwz, shapes[0].LDbJT, true);

                    }
                    // Joints are recomputed for the lengthened shape before GetLine redraws it
                    // with -1 as the colour argument.
                    Jietou.ComputeJt(shapes[1], true, false);
                    shapes[1].GetLine(false, -1);
                    // With equal SL the first line is erased outright. Otherwise its SL is reduced
                    // by the second's and it is redrawn; for example, SL 4 and 1 leaves 3 on the
                    // first line.
                    if (shapes[1].SL == shapes[0].SL)
                    {
                        shapes[0].sourceLine.Erase();
                    }
                    else
                    {
                        shapes[0].SL -= shapes[1].SL;
                        shapes[0].GetLine(false, -1);
                    }

                    // The commit happens only when two compatible shapes were found. Otherwise the
                    // transaction is disposed without a commit.
                    trans.Commit();
                }
            }
            // The command is queued again, so it repeats until a selection fails or does not hold
            // exactly two lines.
            Tools.WorkingDocument.SendStringToExecute("JoinSteel\n", false, false, false);
        }

        #endregion
        #region 为钢筋添加接头
        /// <summary>
        /// 为钢筋添加接头
        /// </summary>
        [CommandMethod("AddJT")]
        public void AddJT()
        {
            var pso = new PromptPointOptions("选择钢筋设置接头,回车取消");
            pso.AllowNone = true;
            var prr = Tools.WorkingEditor.GetPoint(pso);
            // The loop stops when the returned point is the origin; a real pick at exactly 0,0,0
            // also ends it.
            if (prr.Value == Point3d.Origin)
            {
                return;
            }
            // Z is flattened, and a 60-unit crossing square is built around the pick. Example: a
            // pick at (100,200) selects through (70,170)-(130,230).
            var aPoint = new Point3d(prr.Value.X, prr.Value.Y, 0);
            var LeftT = new Point3d(aPoint.X - 30, aPoint.Y - 30, 0);
            var RightB = new Point3d(aPoint.X + 30, aPoint.Y + 30, 0);
            var selRes = Tools.WorkingEditor.SelectCrossingWindow(LeftT, RightB);
            if (selRes.Status != PromptStatus.OK || selRes.Value == null)
            {
                return;
            }
            using (Transaction trans = Tools.WorkingTransaction())
            {
                foreach (SelectedObject info in selRes.Value)
                {
                    var ent = info.ObjectId.GetObject(OpenMode.ForRead) as Entity;
                    // Entities without XData, or whose first XData value is not AutoDraw.AppName,
                    // are ignored.
                    if (ent.XData == null || (string)ent.XData.AsArray()[0].Value != AutoDraw.AppName)
                        continue;
                    var lx = (short)ent.XData.AsArray()[1].Value;
                    Line line = ent as Line;
                    if (line != null)
                    {
                        if (lx != 1
                         && lx != 6
                         && lx != 13
                         && lx != 14)
                        {
                            continue;
                        }

                        // The pick must lie within tolerance 50 of the line, so only lines near
                        // the point get a joint. Every such line inside the square receives one.
                        if (!Tools.IsPointOnLine(aPoint, line.StartPoint, line.EndPoint, 50))
                        {
                            continue;
                        }
                        var xdArray = ent.GetXDataForApplication(AutoDraw.AppName).AsArray();
                        var shape = new SteelShape(line, xdArray);
                        // The joint type comes from EMenu.Current.Jtlx and is placed at the
                        // flattened pick point.
                        shape.AddJietou(EMenu.Current.Jtlx, aPoint);
                    }
                }
                trans.Commit();
            }
            // Calls itself to ask for the next point.
            AddJT();
        }
        #endregion
        #endregion

        #region 绘制剪力筋S形

        /// <summary>
        /// 绘制剪力筋S形
        /// </summary>
        [CommandMethod("SPJYS")]
        public void SPJYS()
        {
            if (EMenu.Current.CADversion < 25)
                Tools.BoBao_("点击后,鼠标左右点击翻转弯钩方向,默认135°,可自己输入角度 102/90");
            // The default answer is the last stored length. Typing "d" measures it with the mouse
            // instead.
            var peo = new PromptStringOptions("输入线段长度< 启动鼠标交互d > \n一、绘制s形弯钩基础线 \n二、绘制标准s形钢筋");
            peo.DefaultValue = EQiangMenu.Current.SPJ_YSCD;
            var Res = Tools.WorkingEditor.GetString(peo);
            if (Res.Status == PromptStatus.OK)
            {
                var lensrt = Res.StringResult;
                if (lensrt == "d")
                {

                    Point2d ed = default(Point2d), sd = default(Point2d);
                    //基础样子,就是一条线,需要几个连续的吗?一个线和折线
                    Tools.GetMouse2Point(ref sd, ref ed, "");
                    var w = ed - sd;
                    // A drag longer than 1 unit becomes integer text through Tools.ceiling with 0.
                    // A shorter drag restarts the command.
                    if (w.Length > 1)
                    {
                        w = ed - sd;
                        //vec2.Length 向量长度
                        int ww = Tools.ceiling(w.Length, 0);
                        lensrt = ww.ToString();
                    }
                    else
                    { SPJYS(); }
                }
                //如果需要闭口
                if (lensrt.Contains("+")
                    && !lensrt.Contains("#"))
                {
                    lensrt = lensrt.Replace('+', '#');
                }
                // The pattern accepts a positive integer without a leading zero ("350") or a digit
                // optionally preceded by digits, a dot and one digit ("12.34"). "0350" and any
                // text with '#' fail it and restart the prompt.
                if (Regex.IsMatch(lensrt, @"(^[1-9]\d*$)|(^([0-9]+\.[0-9]{1})?[\d]$)"))
                {
                    // The length is stored before drawing, because AddShearHook reads it from this
                    // setting. isMultiSelect then picks the window or single-pick path.
                    EQiangMenu.Current.SPJ_YSCD = lensrt;
                    if (isMultiSelect)
                    {
                        DrawShearHooksInWindow();
                    }
                    else
                    {
                        DrawShearHookAtPick();
                    }
                }
                else
                {
                    SPJYS();
                }
            }
        }

        /// <summary>
        /// 绘制多个剪力筋输入
        /// </summary>
        private void DrawShearHooksInWindow()
        {
            string prompt = "选择,需要绘制剪力筋S形钢筋的基础线";
            if (EMenu.Current.CADversion < 25)
                Tools.BoBao_(prompt);
            var poly = new Polyline(4);
            Point3dCollection collection = new Point3dCollection();
            // The user draws a rectangle that fills poly and collection. A false result ends the
            // loop.
            if (!Tools.GetRectPolyline(poly, collection, prompt + EQiangMenu.Current.SPJ_YSCD + "#:长边闭口,需要注意起步弯钩和和末尾弯钩质检关系,如果所有的线都没有添加,请检查是否编写了编号;\n \n 起步弯钩和和末尾弯钩每隔里面的线是双数!否则会导致显示不正确,如果设置不对 可以执行第三步编辑取消"))
                return;

            // Lines and polylines crossing that polygon are collected.
            var selRest = Tools.WorkingEditor.SelectCrossingPolygon(collection, Tools.SelFilter("Line,Polyline"));

            if (selRest.Status != PromptStatus.OK)
                return;
            // A value of -1 means no colour is chosen yet. The first accepted entity's ColorIndex
            // modulo 7 is then used for every hook in this pass.
            int color = -1;
            using (Transaction trans = Tools.WorkingTransaction())
            {
                for (int i = 0; i < selRest.Value.Count; i++)
                {
                    var lineID = selRest.Value[i].ObjectId;
                    var ent = lineID.GetObject(OpenMode.ForRead) as Entity;
                    var xd = ent.GetXDataForApplication(AutoDraw.AppName);
                    if (xd == null)
                    {
                        // Entities without this application's XData are skipped.
                        continue;//避免添加了标记
                    }
                    var lx = (short)xd.AsArray()[1].Value;
                    Line line = ent as Line;
                    if (line != null)
                    {
                        if (lx != 1
                         && lx != 6
                         && lx != 13
                         && lx != 14)
                        {
                            continue;
                        }
                        if (color < 0)
                            color = line.ColorIndex % 7;
                        var shape = new SteelShape(line, xd.AsArray());
                        // A start point inside the rectangle gets a hook at the start (direction
                        // 1), and an end point inside gets one at the end (direction 2). Both can
                        // happen for one line, each on a fresh SteelShape.
                        if (Tools.GetPointContainment(poly, shape.startPoint))
                        {
                            AddShearHook(new SteelShape(line, line.XData.AsArray()), 1, color);
                        }
                        if (!Tools.GetPointContainment(poly, shape.endPoint))
                        {
                            continue;
                        }
                        AddShearHook(new SteelShape(line, line.XData.AsArray()), 2, color);
                    }
                    else
                    {
                        Polyline pLine = ent as Polyline;
                        if (pLine != null && lx == 17)
                        {
                            var newLine = new PolyLineShape(pLine, xd.AsArray());
                            int _numerlines = 0;
                            bool is_in = false;
                            // Scanning stops at the first inside vertex with index above 0. Vertex
                            // 0 is used only when no later vertex is inside. Example: vertices 0
                            // and 3 inside gives 3.
                            for (int s = 0; s < newLine.mPoly.NumberOfVertices; s++)
                            {
                                if (Tools.GetPointContainment(poly, newLine.mPoly.GetPoint3dAt(s)))
                                {
                                    _numerlines = s;
                                    is_in = true;
                                    if (s > 0)
                                        break;
                                }
                            }
                            if (is_in)
                            {
                                if (color < 0)
                                    color = pLine.ColorIndex % 7;
                                // The polyline is extended at that vertex with the shared colour.
                                newLine.ExtendAt(newLine.mPoly.GetPoint3dAt(_numerlines), color);
                            }

                        }
                    }
                }
                trans.Commit();
            }
            // Restarts for another rectangle until one is declined.
            DrawShearHooksInWindow();
        }
        /// <summary>
        /// 绘制剪力筋S形钢筋
        /// </summary>
        private void DrawShearHookAtPick()
        {
            string prompt = "选择,需要绘制剪力筋S形钢筋的基础线";
            if (EMenu.Current.CADversion < 25)
                Tools.BoBao_(prompt);
            prompt = prompt + "波浪线长度<" + EQiangMenu.Current.SPJ_YSCD + "#:长边闭口>";
            var opts = new PromptEntityOptions("选择一条,需要绘制S形弯钩线" + prompt);
            opts.SetRejectMessage("只允许选择:" + prompt);
            // Lines, polylines and block references may be picked. Each is handled by its own
            // branch below.
            opts.AddAllowedClass(typeof(Line), true);
            opts.AddAllowedClass(typeof(Polyline), true);
            opts.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult selRes = Tools.WorkingEditor.GetEntity(opts);

            if (selRes.Status != PromptStatus.OK)
            {
                return;
            }

            // The document is locked for the edit, then a transaction is opened.
            using (Tools.WorkingDocument.LockDocument())
            using (Transaction trans = Tools.WorkingTransaction())
            {
                var ent = selRes.ObjectId.GetObject(OpenMode.ForRead) as Entity;
                var xd = ent.GetXDataForApplication(AutoDraw.AppName);
                if (xd != null)
                {//选中我们的钢筋
                    var lx = (short)xd.AsArray()[1].Value;
                    Line line = ent as Line;
                    if (line != null)
                    {

                        if (lx == 1
                         || lx == 6
                         || lx == 13
                         || lx == 14)
                        {
                            //高度一致
                            if (selRes.PickedPoint.Z != line.StartPoint.Z)
                            {
                                Tools.WorkingEditor.WriteMessage("不支持竖着的线段,用线段斜着绘制!");
                                if (EMenu.Current.CADversion < 25)
                                    Tools.BoBao_("目前不支持斜着绘制线段JM5:JM5会用到,建议:高度当线段绘制i");
                            }
                            else
                            {
                                var shape = new SteelShape(line, line.XData.AsArray());
                                // Picks within a third of the length from the start add a start
                                // hook, and picks within a third from the end add an end hook.
                                // Example: with length 900, picks closer than 300 to either end
                                // count, and a pick in the middle third adds nothing.
                                if (selRes.PickedPoint.DistanceTo(shape.startPoint) < shape.Length / 3)
                                {
                                    //头部添加S形弯钩
                                    AddShearHook(shape, 1, line.ColorIndex % 7);
                                }
                                else if (selRes.PickedPoint.DistanceTo(shape.endPoint) < shape.Length / 3)
                                {
                                    //尾部添加S形弯钩
                                    AddShearHook(shape, 2, line.ColorIndex % 7);
                                }
                            }
                        }
                    }
                    else
                    {
                        BlockReference breff = ent as BlockReference;
                        if (breff != null)
                        {
                            Q_SPJ qs = null;
                            JC_ChengTai cte = null;
                            BlockReference br = null;
                            // Code 3 wraps the block as Q_SPJ. Any other code wraps it as
                            // JC_ChengTai, and both wrappers expose the block reference used
                            // below.
                            if (lx == 3)
                            {
                                qs = new Q_SPJ(breff, xd.AsArray());
                                br = qs.BlockRef;
                            }
                            else
                            {
                                cte = new JC_ChengTai(breff, xd.AsArray());
                                br = cte.mBr;
                            }
                            if (br != null)
                            {
                                var bt = BlockTools.WorkingBlockTable(trans);
                                var btr = trans.GetObject(bt[br.Name],
                                                                  OpenMode.ForRead) as BlockTableRecord;

                                // The offset between the insertion point and the block definition
                                // origin lets InsertTempJoint relate the pick to lines stored in
                                // definition coordinates.
                                var offPoint = br.Position - btr.Origin;
                                foreach (var id in btr)
                                {
                                    var entVar = trans.GetObject(id, OpenMode.ForRead) as Entity;
                                    var wallLine = entVar as Line;
                                    if (wallLine != null)
                                    {
                                        // Stops at the first line that takes the joint. XData is
                                        // then written back by the Q_SPJ wrapper for code 3 and by
                                        // JC_ChengTai for code 6; other codes write nothing.
                                        if (InsertTempJoint(selRes.PickedPoint, offPoint, wallLine))
                                        {

                                            if (lx == 3)
                                            {

                                                qs.UpdateXData(trans);
                                            }
                                            else if (lx == 6)
                                            {
                                                cte.UpdateXData();
                                            }
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                        else
                        {
                            Polyline pLine = ent as Polyline;
                            if (pLine != null && lx == 17)
                            {
                                var newLine = new PolyLineShape(pLine, xd.AsArray());
                                // A polyline with code 17 is extended at the picked point in its
                                // own colour modulo 7.
                                newLine.ExtendAt(selRes.PickedPoint, pLine.ColorIndex % 7);
                            }

                        }
                    }
                }
                trans.Commit();
            }
            // Asks for the next entity until a pick is cancelled.
            DrawShearHookAtPick();
        }
        /// <summary>
        /// 绘制剪力筋S形钢筋
        /// </summary>
        /// <param name="line">钢筋</param>
        /// <param name="direction">方向</param>
        internal void AddShearHook(SteelShape line, int direction, int _color)
        {
            // The hook length comes from Tools.GetLae with the stored length and the bar's zj1.
            int sbLae = Tools.GetLae(EQiangMenu.Current.SPJ_YSCD, line.JbZj.zj1, 0);
            if (line.QZ > 10)
            {
                // When QZ is over 10, the gap between the length and its Tools.ceiling result is
                // added. Example: length 1234 rounded to 1250 adds 16.
                int final_length = Tools.ceiling(line.Length, line.QZ);
                sbLae += (int)(final_length - line.Length);
            }
            // Direction 1 moves the start back along Normal, and any other value moves the end
            // forward by the same amount.
            if (direction == 1)
            {//确保长度延长了我们始终S形弯钩的长度
                line.startPoint = line.startPoint - line.Normal * sbLae;
            }
            else
            {
                line.endPoint = line.endPoint + line.Normal * sbLae;
            }
            // A CD containing '#' that DealText splits into three parts keeps the spread between
            // parts 0 and 2, recentred on the current Length. Integer division halves it: parts
            // 1000 and 1200 with Length 1500 give "1400#1600".
            if (line.CD != "" && line.CD.Contains("#"))
            {
                var lsd = LText.DealText(line.CD);
                if (lsd.Count == 3)
                {//需要修改
                    var valmax = System.Math.Abs(int.Parse(lsd[2]) - int.Parse(lsd[0]));
                    line.CD = (System.Math.Round(line.Length - valmax / 2)).ToString() + "#" + (System.Math.Round(line.Length + valmax / 2)).ToString();
                }
            }
            //添加剪力筋信息
            Jietou.ComputeJt(line, true, true);
            //剪力筋继续保持
            _color = _color > 5 ? _color - 5 : (_color == 4 ? _color + 2 : _color + 1);
            // Joints are computed with both flags true before redrawing. The colour is shifted so
            // the hook differs from its bar: 0-3 become 1-4, 4 and 5 become 6, and 6 becomes 1.
            line.GetLine(false, _color);
        }
    }
    #endregion
}
