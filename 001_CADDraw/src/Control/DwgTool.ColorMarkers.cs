/*
 * Implements the EJBTZL command, which tidies coloured marker drawings. The user first picks three
 * groups of marker layers and a maximum thickness. Each selection of marker lines is then
 * processed in one transaction. Wall-layer polylines and lines become 2D segments, and floor-layer
 * lines are trimmed or extended to meet those segments through ModifyLine. Floor-layer polylines
 * are then classified by shape and moved to fixed layers, and single-line texts lying along them
 * are re-layered through InRectangle and GetRotateAngle. PickLayers gathers layer names by hiding
 * each picked layer until the picking ends, and Arrow reshapes two-point arrows into the same
 * four-vertex form as the other markers.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Tool;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace CADDraw.Control
{
    public partial class DwgTool : UserControl
    {
        /// <summary>
        /// 二建图纸标注对齐
        /// </summary>
        [CommandMethod("EJBTZL")]
        public void EJBTZL()
        {
            // An empty wall-layer set ends the command before anything else is asked; the other
            // two sets may be empty.
            var ysb = PickLayers("选择需要转换为墙的色标标注");
            if (ysb.Count == 0) return;
            var dys = PickLayers("选择需要转换为地的色标标注");
            // Only whether this set is empty is used later; it switches the text-matching part on.
            var ddst = PickLayers("选择需要判断是否在地的色标标注上的地           ");
            ShowLayers(ysb);
            ShowLayers(dys);
            ShowLayers(ddst);
            int hr = 100;
            var cout = "设置最大厚度(默认100)";
            if (Attributes.EMenu.Current.CADversion < 25) Tools.BoBao_(cout);
            var pthHdOption = new PromptIntegerOptions(cout);
            pthHdOption.DefaultValue = hr;
            var hdRes = Tools.WorkingEditor.GetInteger(pthHdOption);
            // A cancelled prompt or a value outside 1..999 leaves the limit at 100; this value
            // becomes the snapping distance passed to ModifyLine.
            if (hdRes.Status == PromptStatus.OK && hdRes.Value > 0 && hdRes.Value < 1000) hr = hdRes.Value;
            var pso = new PromptSelectionOptions();
            cout = "选择标注线";
            // The loop keeps asking for new selections after each committed batch, and it ends
            // only when a selection prompt returns anything other than OK.
            while (true)
            {
                if (Attributes.EMenu.Current.CADversion < 25) Tools.BoBao_(cout);
                pso.MessageForAdding = cout;
                var selRes = Tools.WorkingEditor.GetSelection(pso, Tools.SelFilter("标注线"));
                if (selRes.Status != PromptStatus.OK) return;
                UnlockLayer();
                using (var trans = Tools.WorkingTransaction())
                {
                    Tools.WorkingDocument.LockDocument();
                    var selCount = selRes.Value.Count;
                    // Leaving the block through continue disposes the transaction without
                    // committing, so nothing in this selection is changed, and the next prompt
                    // shows the new message.
                    if (selCount > 9999)
                    {
                        cout = "图纸可能已处理过，如仍要继续（增加新线部分） 请重新框选小于9999的部分";
                        continue;
                    }
                    var lines = new List<LineSegment2d>();
                    // A wall set alone or a floor set alone does not enable the wall and floor
                    // conversion; both must be non-empty.
                    bool isNeedStl = ysb.Count > 0 && dys.Count > 0; //需要进行墙线和地面处理
                    bool isNeedZts = ddst.Count > 0;//需要进行色标判断条件
                    if (isNeedStl || isNeedZts)
                    {
                        LayerTools.CreateLayer("AISX-STL", 0);
                        LayerTools.CreateLayer("AISX-STL_2", 4);
                    }

                    List<EText> ztss = new List<EText>(); //色块标记文本
                    List<Polyline> pls = new List<Polyline>(); //色块收集
                    for (var i = 0; i < selCount; i++)
                    {   //遍历选择集对象
                        // Objects are opened for write because the first pass may erase, re-layer
                        // or flatten them.
                        var obj = trans.GetObject(selRes.Value[i].ObjectId, OpenMode.ForWrite);
                        if (isNeedStl || isNeedZts) //需要处理地或墙  或者需要进行色块判断时
                        {
                            if (obj is Polyline || obj is Polyline2d)
                            {
                                var pl = obj as Polyline;
                                // An old-style 2D polyline is swapped for an equivalent
                                // lightweight Polyline in the same owner, so the steps below can
                                // work on a single type.
                                if (pl == null && obj is Polyline2d)
                                {   //处理2d多段线的情况
                                    pl = new Polyline();
                                    var p2d = obj as Polyline2d;
                                    var btrs = trans.GetObject(p2d.OwnerId, OpenMode.ForWrite) as BlockTableRecord;
                                    pl.ConvertFrom(p2d, false);
                                    p2d.Erase(); //删除已经没用2d多段线
                                    btrs.AppendEntity(pl);
                                    trans.AddNewlyCreatedDBObject(pl, true);
                                }

                                if (pl == null) break;
                                // Elevation is forced to 0 so later 2D projections and
                                // intersections lie on the XY plane.
                                if (pl.Elevation != 0) pl.Elevation = 0;//高度设置为0
                                // Layer names are matched exactly against the picked sets, so only
                                // objects on the picked marker layers are processed.
                                if (ysb.Contains(pl.Layer)) //从提取出来的颜色里判断
                                {
                                    var btrs = trans.GetObject(pl.OwnerId, OpenMode.ForWrite) as BlockTableRecord;
                                    var objs = new DBObjectCollection();
                                    // The wall polyline is exploded and erased; each arc segment
                                    // is replaced by its chord, so every wall piece becomes a
                                    // straight Line on AISX-STL and a segment in lines.
                                    pl.Explode(objs);
                                    pl.Erase();
                                    foreach (var ent in objs)
                                    {
                                        if (ent is Line || ent is Arc)
                                        {
                                            Line nl = null;
                                            if (ent is Arc arc)
                                                nl = new Line(arc.StartPoint, arc.EndPoint);
                                            else
                                                nl = ent as Line;

                                            nl.Layer = "AISX-STL";
                                            btrs.AppendEntity(nl);
                                            trans.AddNewlyCreatedDBObject(nl, true);
                                            lines.Add(new LineSegment2d(nl.StartPoint.ToPoint2d(),
                                                nl.EndPoint.ToPoint2d()));
                                        }
                                    }
                                }
                                else if (dys.Contains(pl.Layer))
                                {
                                    // Polylines with more than four vertices are simplified first,
                                    // so that the vertex-count checks further down can recognise
                                    // them.
                                    if (pl.NumberOfVertices > 4) Tools.PolylineOptimize(pl);
                                    pls.Add(pl);
                                }


                            }
                            else if (obj is Line nl)
                            {
                                // A wall line keeps its geometry but moves to AISX-STL_2, so the
                                // second pass no longer matches it as a floor line.
                                if (ysb.Contains(nl.Layer))
                                {
                                    nl.Layer = "AISX-STL_2"; //处理过的障线
                                    lines.Add(new LineSegment2d(nl.StartPoint.ToPoint2d(), nl.EndPoint.ToPoint2d()));
                                }

                                // Z coordinates are flattened after the segment is recorded, and
                                // the recorded segment ignores Z anyway.
                                if (nl.StartPoint.Z != 0 || nl.EndPoint.Z != 0)
                                {   //线的高度不为0时 将高度设置为0
                                    var vats = new Point3d(nl.StartPoint.X, nl.StartPoint.Y, 0);
                                    var vate = new Point3d(nl.EndPoint.X, nl.EndPoint.Y, 0);
                                    nl.StartPoint = vats;
                                    nl.EndPoint = vate;
                                }
                            }
                        }

                        if (isNeedZts) //如果需要对色块进行标记判断
                        {
                            // Only DBText is collected; whitespace-only strings are skipped so
                            // empty labels are never re-layered.
                            if (obj is DBText dbText && dbText.TextString.Trim().Length > 0) //并且文本有内容
                                ztss.Add(new EText(dbText));
                        }
                    }

                    if (lines.Count > 0) //需要处理墙线
                    {
                        for (var i = 0; i < selCount; i++)
                        {   //遍历墙对象
                            // openErased is true because the first pass erased exploded and
                            // converted polylines whose ids are still in the selection set.
                            var obj = trans.GetObject(selRes.Value[i].ObjectId, OpenMode.ForWrite, true);
                            // Only lines still on a floor layer are adjusted; each moves to
                            // AISX-STL_2 and has its ends snapped to the wall segments.
                            if (obj is Line line && dys.Contains(line.Layer))
                            {
                                line.Layer = "AISX-STL_2";
                                ModifyLine(lines, line, hr);
                            }
                        }
                    }

                    // Returning here ends the whole command and not just this batch; the changes
                    // are kept only when some wall segments were produced.
                    if (ztss.Count == 0 || pls.Count == 0)
                    {   //如果文本集合或色块集合是0  说明不需要判断文本 在色块上
                        if (lines.Count > 0) trans.Commit();
                        return;
                    }
                    LayerTools.CreateLayer("AISX-YFF", 6); //创建需要的基本图层
                    LayerTools.CreateLayer("AISX-YFF_2", 6);
                    LayerTools.CreateLayer("LX-JSX", 1);
                    LayerTools.CreateLayer("LX-BLSZF", 2);
                    LayerTools.CreateLayer("ZNZT_GSAO", 7);
                    LayerTools.CreateLayer("AEC-WALL-OTLN", 7);

                    #region 获取色标多段线的方向
                    //方向表示
                    //0:从左至右 1:从右至左 2:从上至下 3:从下至上
                    int plDirection = -1; //方向 -1:自动判断 不为-1时代表方向
                    // Each collected floor polyline is classified in turn; the direction asked for
                    // at the first wide two-point arrow is reused for every later one.
                    for (var p = 0; p < pls.Count; p++)
                    {
                        int vtc = pls[p].NumberOfVertices;
                        var pa = pls[p];
                        if (vtc == 2)
                        {   //处理两个点的线
                            // A two-point polyline counts as an arrow when its start width at
                            // vertex 0 or its constant width exceeds 14.
                            if (pa.GetStartWidthAt(0) > 14 || pa.ConstantWidth > 14)
                            {   //是箭头
                                if (plDirection == -1)
                                {
                                    cout = "选择颜色箭头的方向  \n0:从左至右 1:从右至左 2:从上至下 3:从下至上 \n默认0";
                                    if (Attributes.EMenu.Current.CADversion < 25) Tools.BoBao_(cout);
                                    var pthOption = new PromptIntegerOptions(cout);
                                    pthOption.DefaultValue = 1;
                                    var pthRes = Tools.WorkingEditor.GetInteger(pthOption);
                                    if (pthRes.Status == PromptStatus.OK)
                                        plDirection = pthRes.Value;
                                }

                                // Arrow adds two vertices, but vtc was read before the call, so
                                // the test below still sees 2 for this polyline.
                                if (plDirection == 2)
                                    Arrow(pa); //由于选择2是箭头 但是方向是向上的 绘制错误 需要单独进行一次箭头的转换
                            }
                        }

                        // Four-vertex polylines are always handled; two- or three-vertex ones are
                        // handled only when direction 1 was chosen.
                        if ((plDirection == 1 && (vtc is 2 or 3)) || vtc == 4)
                        {   //绘制箭头 或者 绘制多线段
                            if (pa.Closed) continue; //如果是闭合线 不进行处理
                            // An exception while reading or setting the constant width is
                            // swallowed, leaving the width as it was.
                            try
                            {
                                if (pa.ConstantWidth < 20) //防止填充后线没宽度
                                    pa.ConstantWidth = 40; //没有的话就给个默认宽度
                            }
                            catch
                            {
                            }
                            pa.Color = Color.FromColorIndex(ColorMethod.ByLayer, 256); //颜色 256随层
                            bool isha = false; //是否包含某些地方
                            // The pair sp and ep selects the vertex pair whose segment texts are
                            // matched against; the default 1 and 2 is the middle side of a
                            // four-vertex marker.
                            int sp = 1, ep = 2; //开始点和结束点
                            if (vtc == 4)
                            {
                                // fa is the length of the closing side from vertex 3 to vertex 0,
                                // and fb is the length of the middle side from vertex 1 to vertex
                                // 2. For example, fa=50 and fb=200 gives an inner marker on
                                // LX-JSX, fa=100 and fb=105 gives LX-BLSZF, and fa=100 and fb=150
                                // keeps the current layer.
                                var fa = (pa.GetPoint3dAt(0) - pa.GetPoint3dAt(3)).Length;
                                var fb = (pa.GetPoint3dAt(1) - pa.GetPoint3dAt(2)).Length;
                                if (fa + 100 < fb)
                                {   //内围护
                                    isha = true;
                                    pa.Layer = "LX-JSX";
                                }
                                else if (fa + 10 > fb && fa < fb + 10)
                                {   //内外围护 预留管道宽度都在2-40
                                    pa.Layer = "LX-BLSZF";
                                }
                            }
                            else if (plDirection == 1) //箭头
                            {
                                if (vtc is 2 or 3)
                                {
                                    pa.Layer = "LX-BLSZF";
                                    sp = 0;
                                    ep = 1; //箭头 始点和终点与四合一多段线交换
                                    // For a three-point arrow the longer of the two segments is
                                    // used, so labels are matched along the main shaft.
                                    if (vtc == 3)
                                    {
                                        var fa = (pa.GetPoint3dAt(0) - pa.GetPoint3dAt(1)).Length;
                                        var fb = (pa.GetPoint3dAt(1) - pa.GetPoint3dAt(2)).Length;
                                        if (fa < fb) //将箭头的长点用作指定方向即可
                                        {
                                            sp = 1;
                                            ep = 2;
                                        }
                                    }
                                }
                            }

                            for (var j = 0; j < ztss.Count; j++)
                            {   //遍历文本查找距离进行改变文本显示
                                // A text already claimed by an earlier polyline is skipped, so
                                // each text is re-layered at most once.
                                if (ztss[j].Mark)
                                    continue;
                                // A label of one to four digits counts as numeric; numeric labels
                                // are never assigned to inner markers.
                                var isnum = Regex.IsMatch(ztss[j].Text, @"^\d{1,4}$"); //判断是不是纯数字
                                if (isnum & isha) //如果他需要显示颜色是内墙的话必须 纯数字
                                    continue;

                                // Numeric labels, and labels near inner markers, are searched
                                // within 10 units; other labels use 1.5 times their text height.
                                double fd = 10; //检测距离
                                if (!isnum && !isha)
                                    fd = ztss[j].Entity.Height * 1.5;

                                if (!InRectangle(ztss[j], pls[p].GetPoint3dAt(sp).ToPoint2d(),
                                    pls[p].GetPoint3dAt(ep).ToPoint2d(), fd)) continue;
                                ztss[j].Entity.Color = Color.FromColorIndex(ColorMethod.ByLayer, 256); //颜色随层
                                if (isnum)
                                    ztss[j].Entity.Layer = "LX-JSX";
                                else if (isha)
                                    ztss[j].Entity.Layer = "AEC-WALL-OTLN";
                                else
                                    ztss[j].Entity.Layer = "ZNZT_GSAO";
                                // Marking the text here prevents later polylines in this pass from
                                // claiming it again.
                                ztss[j].Mark = true;
                            }
                        }
                    }

                    // After the commit the message changes, and the loop prompts again for the
                    // next batch.
                    trans.Commit();
                    cout = "二建图纸标注对齐完成，请确定处理工作面完成";
                    #endregion
                }
            }
        }

        /// <summary>
        /// 修改墙线往里面偏移1个pxl 用于解决墙线叠放一起让变成一个深颜色
        /// </summary>
        /// <param name="lines">已经修改过的墙线集合</param>
        /// <param name="line">需要做修改的线</param>
        /// <param name="pxl">修改</param>
        private void ModifyLine(List<LineSegment2d> lines, Line line, double pxl)
        {
            // The counter limits the method to two counted intersections, one for each end of the
            // line.
            int cout = 0; //只修改两端
            var sa = new Line3d(line.StartPoint, line.EndPoint);
            foreach (var lineSegment2d in lines)
            {
                var ps = new Point3d(lineSegment2d.StartPoint.X, lineSegment2d.StartPoint.Y, 0);
                var pe = new Point3d(lineSegment2d.EndPoint.X, lineSegment2d.EndPoint.Y, 0);
                var ab = new Line3d(ps, pe);
                if (ab.IsParallelTo(sa))
                    continue; //如果是平行的 不进行修改 
                // The intersection is taken between infinite lines, so a line can be extended as
                // well as trimmed to reach a wall.
                var ary = ab.IntersectWith(sa);
                if (ary is not { Length: not 0 }) continue;
                var la = (ary[0] - ps).Length;
                // The intersection must lie on the wall segment itself: the distances to both ends
                // must add up to its length within 2 units. For example, for a wall from (50,-100)
                // to (50,100) and a hit at (50,0), 100+100 equals the length 200.
                if (Math.Abs(la + (ary[0] - pe).Length - lineSegment2d.Length) > 2)
                    continue; //交点不在墙线上 不进行修改
                var fa = (ary[0] - line.StartPoint).Length;
                var fb = (ary[0] - line.EndPoint).Length;
                // Example: for a line (0,0)-(1000,0) with pxl 100, a hit at (50,0) gives fa=50 and
                // fb=950, so the start moves to (50,0). A hit at (500,0) is ignored.
                if (fa > pxl && fb > pxl) continue; //两边都大于修改距离 不进行修改
                if (fa != 0 && fa <= fb)
                    line.StartPoint = new Point3d(ary[0].X, ary[0].Y, 0);
                if (fb != 0 && fa > fb)
                    line.EndPoint = new Point3d(ary[0].X, ary[0].Y, 0);

                // The counter also rises when neither end moved because the intersection already
                // coincided with an endpoint.
                cout++;
                if (cout == 2) break; //总共修改两次 够了
            }
        }

        /// <summary>
        /// 获取文字是否在 ps 和pe线上 误差 pd
        /// </summary>
        /// <param name="a">文本</param>
        /// <param name="ps">点1</param>
        /// <param name="pe">点2</param>
        /// <param name="pd">距离</param>
        /// <returns></returns>
        private bool InRectangle(EText a, Point2d ps, Point2d pe, double pd)
        {
            // The segment angle lies in [0, π]. Folding π back to 0 makes opposite directions
            // compare equal.
            double lj2 = GetRotateAngle(ps, pe);
            if (lj2 + 0.0001 >= Math.PI) lj2 -= Math.PI;
            double diff = Math.Abs(lj2 - a.Rotation);
            if (diff + 0.0001 >= Math.PI) diff -= Math.PI;
            // Texts whose rotation differs from the segment by more than 0.08 radians, after
            // folding by π, are rejected before any distance check.
            if (diff > 0.08) return false; //旋转角度差的太离谱直接返回false
            var pa = Tools.GetPerpendicularFoot(a.Midpoint, ps.ToPoint3d(), pe.ToPoint3d(), pd);
            // A result whose second item is 10000 or more, or is above 1.5 times the text height,
            // means the text is not along the segment.
            if (pa.Item2 >= 10000 || pa.Item2 > a.Height * 1.5) return false;
            return true;
        }


        /// <summary>
        /// 获取两点连线和X轴的角度
        /// </summary>
        /// <param name="startPoint">点1</param>
        /// <param name="endPoint">点2</param>
        private double GetRotateAngle(Point2d startPoint, Point2d endPoint)
        {
            var distance = (startPoint - endPoint).Length;
            if (distance == 0) return 0;
            // The sine is rounded to four places before Asin, which also keeps it within [-1, 1],
            // giving an angle between 0 and π/2.
            var fg = Math.Abs(Math.Asin(Math.Round((endPoint.Y - startPoint.Y) / distance, 4)));
            // A negative dx·dy means the segment leans left, so the angle is mirrored. For
            // example, (0,0)-(-1,1) gives 3π/4, while (0,0)-(-1,-1) gives π/4, the same as its
            // reverse.
            if ((endPoint.Y - startPoint.Y) * (endPoint.X - startPoint.X) < 0) fg = Math.PI - fg;
            return fg;
        }
        /// <summary>
        /// 修改箭头往里面偏移200个pxl 用于解决箭头叠放
        /// </summary>
        /// <param name="a">需要修改的箭头线</param>
        private void Arrow(Polyline a)
        {
            if (a.Closed) a.Closed = false;
            var lj2 = GetRotateAngle(a.StartPoint.ToPoint2d(), a.EndPoint.ToPoint2d());
            // Angles above about π/2 are shifted down by π, so the angle falls between -π/2 and
            // π/2 before the quarter turn.
            if (lj2 - 0.01 > 1.5707963267948966 && lj2 <= 4.71238898038469)
            {
                lj2 -= Math.PI; //由于箭头反过来需要减去一个PI 判断角度永远在正负90内
            }
            // Subtracting π/2 gives the perpendicular direction. For example, a horizontal arrow
            // (0,0)-(1000,0) gives -π/2, an offset of (0,-200).
            lj2 -= 1.5707963267948966; //转换为箭头和x轴的角度
            var x = Math.Cos(lj2) * 200;
            var y = Math.Sin(lj2) * 200;
            // The start point is read before the insert. After the insert the original end is at
            // index 2, so index 3 appends after it. (0,0)-(1000,0) becomes
            // (0,-200),(0,0),(1000,0),(1000,-200), matching the four-vertex markers.
            a.AddVertexAt(0, new Point2d(a.StartPoint.X + x, a.StartPoint.Y + y), 0, 0, 0);
            a.AddVertexAt(3, new Point2d(a.EndPoint.X + x, a.EndPoint.Y + y), 0, 0, 0);
            a.ConstantWidth = 40;
        }

        /// <summary>
        /// 右键菜单点击事件
        /// </summary>
        private void Copy_RightClick(object sender, EventArgs e)
        {
            Option = "";
            // The trailing space acts as Enter on the command line, so the EJBTZL command runs on
            // the working document.
            Tools.WorkingDocument.SendStringToExecute("EJBTZL ", false, false, false);
        }



        /// <summary>
        /// 选择图层 选择时隐藏所选物体的图层 结束后重新显示
        /// </summary>
        /// <param name="ha">显示给用户的信息</param>
        /// <returns>已选择的图层集合</returns>
        private HashSet<string> PickLayers(string ha)
        {
            var ayr = new HashSet<string>();
            if (Attributes.EMenu.Current.CADversion < 25) Tools.BoBao_(ha);
            // The -4 NOT brackets exclude dimensions, attribute definitions and viewports from
            // picking.
            var ssFilter = new SelectionFilter(new[]
                { new TypedValue(-4, "<NOT"), new TypedValue(0, "DIMENSION"), new TypedValue(0, "ATTDEF"), new TypedValue(0, "VIEWPORT"), new TypedValue(-4, "NOT>") });
            while (true)
            {
                var pso = new PromptSelectionOptions();
                pso.MessageForAdding = ha;
                // Each prompt takes a single pick; the loop repeats until the user cancels or ends
                // the picking.
                pso.SingleOnly = true;
                var selRes = Tools.WorkingEditor.GetSelection(pso, ssFilter);
                if (selRes.Status != PromptStatus.OK) break;
                using (var trans = Tools.WorkingTransaction())
                {
                    for (var i = 0; i < selRes.Value.Count; i++)
                    {
                        var selObj = selRes.Value[i].ObjectId;
                        var curve = selObj.GetObject(OpenMode.ForRead) as Entity;
                        // Hiding the picked layer stops it from being picked again in a later
                        // round; the set also ignores duplicate names.
                        LayerTools.HiddenLayer(curve.LayerId); //隐藏图层
                        ayr.Add(curve.Layer);
                    }

                    trans.Commit();
                }
            }

            // All layers hidden during picking are shown again before the set is returned; an
            // empty set skips this step.
            if (ayr.Count > 0)
            {   //如果选择集里面有东西
                using (var trans = Tools.WorkingTransaction())
                {
                    foreach (var str in ayr)
                        LayerTools.ShowLayer(str); //显示图层

                    trans.Commit();
                }
            }

            return ayr;
        }
    }
}
