/*
 * Generates and edits 3D rebar polylines in AutoCAD from 3D solids, and also sweeps a circle along
 * 3D polylines and cuts elevation profiles through solids. The main rebar command copies a picked
 * solid and offsets it inward by the cover. It explodes the copy into planar faces held as
 * RegionFace edge lists and disables faces that reach outside an optional range box or already
 * carry bars. RegionFace.SetRebars then traces bars across adjacent faces, and the command
 * lengthens or hooks each bar end before writing it as a Polyline3d with type-7 xdata from
 * RebarPolyline.SetXdata. Two hook-editing commands read that xdata back through GJLine, rebuild
 * one or both hooked ends with ApplyHook and replace the entity through ModifyDB. The static
 * RegionFace.Cover must be set before bars are traced, and FaBanChengTai.FB_CT_ZD switches
 * range-box, groove and layer behaviour throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using CADDraw.Attributes;
using CADDraw.Tool;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using CADDraw.DrawRule;
using static CADDraw.Tool.Tools;
using CADDraw.Control;

namespace CADDraw.Shape
{
    /// <summary>
    /// Static container for the commands and their geometry helpers; no instance fields are
    /// declared.
    /// </summary>
    public class JiKengSolid3D
    {
        /// <summary>
        /// Builds a solid by sweeping a radius-10 circle along a simple open 3D polyline through
        /// pts, without adding it to any database, so the caller owns the result. pts needs at
        /// least two points, since pts[1] sets the circle normal.
        /// </summary>
        private static Solid3d CreateCriclerSlot3dByPolyline(List<Point3d> pts)//根据polyline创建solid3d
        {
            Point3d centerPoint = pts[0];
            // The circle sits on the first vertex with its normal along the first segment, so the
            // profile is perpendicular to the path where the sweep starts.
            Circle circle = new Circle(centerPoint, (pts[1] - pts[0]).GetNormal(), 10);
            Point3dCollection pts3d = new Point3dCollection(pts.ToArray());
            var polyline3d = new Polyline3d(Poly3dType.SimplePoly, pts3d, false);
            Solid3d slot3d = new Solid3d();
            slot3d.CreateSweptSolid(circle, polyline3d, new SweepOptions());

            return slot3d;
        }


        /// <summary>
        /// Turns each selected 3D polyline that sweeps successfully into a radius-10 tube on layer
        /// 锁定，桩体 or 锁定，桩体1, after switching 边坡开挖区域 on and the AutoDraw 3D layer off.
        /// </summary>
        [CommandMethod("Polyline3dToSolid3d")]
        public static void Polyline3dToSolid3d()
        {
            using (Transaction tr = WorkingTransaction())
            {
                //选择实体
                SelectionFilter selectionFilter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "POLYLINE") });
                // The POLYLINE DXF filter admits old-style 2D and 3D polylines; the cast below
                // keeps only the 3D ones. Any status other than OK leaves the drawing unchanged.
                PromptSelectionResult psr = Application.DocumentManager.MdiActiveDocument.Editor.GetSelection(selectionFilter);
                if (psr.Status != PromptStatus.OK)
                {
                    return;
                }
                // Layer visibility changes are made inside this transaction, so they only take
                // effect with the commit at the end.
                LayerTable lt = WorkingDatabase.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;
                //打开边坡开挖区域
                if (lt.Has(("边坡开挖区域")))
                {
                    ObjectId oi = lt["边坡开挖区域"];
                    (oi.GetObject(OpenMode.ForWrite) as LayerTableRecord).IsOff = false;
                }
                if (lt.Has(AutoDraw.LayerName_3d))
                {
                    ObjectId oi = lt[AutoDraw.LayerName_3d];
                    (oi.GetObject(OpenMode.ForWrite) as LayerTableRecord).IsOff = true;
                }
                string layerName = "锁定，桩体";
                LayerTools.CreateLayer(layerName, 7);
                string layerName2 = "锁定，桩体1";
                LayerTools.CreateLayer(layerName2, 140);
                var x = psr.Value;
                for (int i = 0; i < x.Count; i++)
                {
                    ObjectId oid = x[i].ObjectId;
                    // The double cast gives null for selected 2D polylines, which are then
                    // skipped.
                    Polyline3d polyline3d = oid.GetObject(OpenMode.ForWrite) as Entity as Polyline3d;
                    //实体对象转换成polyline3d类型
                    if (polyline3d != null)
                    {
                        Point3dCollection pts = new Point3dCollection();
                        // GetStretchPoints yields the vertex positions; the polyline needs at
                        // least two of them, because pts[1] is read below.
                        polyline3d.GetStretchPoints(pts);//获取polyline节点坐标
                        //创建截面圆
                        Point3d centerPoint = pts[0];
                        Circle circle = new Circle(centerPoint, (pts[1] - pts[0]).GetNormal(), 10);
                        Solid3d slot3d = new Solid3d();
                        //放样建立solid3d
                        try
                        {
                            // The sweep runs along the selected entity itself. If it throws, the
                            // message goes to the command line and this polyline gets no solid,
                            // but the loop continues with the next one.
                            slot3d.CreateSweptSolid(circle, polyline3d, new SweepOptions());
                            // The layer is chosen by IsX on the plan projections of the first and
                            // last vertices: true selects 锁定，桩体, false selects 锁定，桩体1.
                            bool dingPV3d = IsX(Tools.ToPoint2d(pts[0]), Tools.ToPoint2d(pts[pts.Count - 1]), 0);
                            Tools.AddEntity(tr, slot3d, dingPV3d ? layerName : layerName2);
                        }
                        catch (System.Exception ex)
                        {
                            WorkingEditor.WriteMessage(ex.Message);
                        }
                    }
                }
                // One commit covers the layer switches and every solid added in the loop.
                tr.Commit();
            }
        }

        /// <summary>
        /// 根据钻孔3D实体粗估生成钢筋
        /// </summary>
        [CommandMethod("JiSuangJiCuGJ")]
        public static void JiSuangJiCuGJ()
        {
            // Steps: an optional range box, the pick of the hole solid, rebar specs (optionally
            // overridden from a table text inside the box), inward offset and face parsing, face
            // disabling, a direction search from the pick point, bar generation per direction, end
            // treatment per bar and writing. Every return before the commit discards the work done
            // in this transaction.
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // Gets vertices only when FB_CT_ZD is positive; the face filter further down tests
                // the same flag.
                Polyline fnkPtl = new Polyline(); // 范围框
                // FB_CT_ZD values 1 and 2 both ask for a box and differ in the prompt suffix.
                // Value 2 also produces groove bars on layer XG_齿槽.
                if (FaBanChengTai.FB_CT_ZD > 0)
                {
                    // 指定范围框
                    var strP = "指定范围框的第一个对角点" + (FaBanChengTai.FB_CT_ZD == 1 ? "(上层筋承台方按)：" : "(桩身方量按)：");
                    if (EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_(strP);
                    }
                    // AllowNone lets Enter end the prompt, but only an OK status continues, so
                    // Enter cancels the command just like Escape.
                    PromptPointOptions ppo = new PromptPointOptions(strP)
                    {
                        AllowNone = true //允许回车或空格
                    };
                    PromptPointResult ppr = WorkingEditor.GetPoint(ppo);
                    if (ppr.Status != PromptStatus.OK)
                    {
                        return;
                    }
                    // The jig is dragged from the first corner. Its four Pts are converted into
                    // the plane from Eplane() and become the vertices of a closed 2D polyline.
                    Rect_FB_Jig jig = new Rect_FB_Jig(ppr.Value);
                    if (WorkingEditor.Drag(jig).Status != PromptStatus.OK)
                    {
                        return;
                    }
                    for (var i = 0; i < 4; i++)
                    {
                        var pt1 = jig.Pts[i];
                        var pt = pt1.Convert2d(Eplane());
                        fnkPtl.AddVertexAt(i, pt, 0, 0, 0);
                    }
                    fnkPtl.Closed = true;
                }

                // 选择孔身
                var promptStrAsk = "请选择钻孔3d实体";
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_(promptStrAsk);
                }
                // Only a Solid3d can be picked. The pick point kept in per later decides the main
                // bar direction.
                PromptEntityOptions peo = new PromptEntityOptions(promptStrAsk);
                peo.SetRejectMessage(promptStrAsk);
                peo.AddAllowedClass(typeof(Solid3d), true);
                PromptEntityResult per = Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(peo);

                if (per.Status == PromptStatus.OK)
                {
                    //配筋表桩号
                    string kjValT = EFaBan.Current.JBZJ_FB_X;
                    // These are the default X and Y bar specs and the two extra specs. The table
                    // branch may replace them, and later code compares kjValT and pdValT with the
                    // defaults to detect a replacement.
                    string pdValT = EFaBan.Current.JBZJ_FB_Y;
                    string spj_fb = EFaBan.Current.SPJ_FB;
                    string spj_jk = EFaBan.Current.SPJ_JK;
                    // In table mode the first TEXT crossing the range box is the key into
                    // ChengTaiBiaoData. Entries 3 and 4 become the X and Y specs, and entry 5
                    // becomes the extra spec for mode 2 (spj_jk) or mode 1 (spj_fb). A missing key
                    // or no text keeps the defaults.
                    if (EFaBan.Current.duPJB == DuPJB.读配筋表)
                    {
                        Point3dCollection pts = new Point3dCollection();
                        for (int j = 0; j < fnkPtl.NumberOfVertices; j++)
                        {
                            pts.Add(fnkPtl.GetPoint3dAt(j));
                        }
                        var ps = WorkingEditor.SelectCrossingPolygon(pts, new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "TEXT") }));
                        if (ps.Status == PromptStatus.OK)
                        {
                            ObjectId oid = ps.Value[0].ObjectId;
                            var txt = (oid.GetObject(OpenMode.ForWrite) as DBText).TextString.Trim();
                            if (EFaBan.Current.ChengTaiBiaoData.ContainsKey(txt))
                            {
                                var zArray = EFaBan.Current.ChengTaiBiaoData[txt];
                                kjValT = zArray[3];
                                pdValT = zArray[4];
                                if (FaBanChengTai.FB_CT_ZD == 2)
                                {
                                    spj_jk = zArray[5];
                                }
                                else if (FaBanChengTai.FB_CT_ZD == 1)
                                {
                                    spj_fb = zArray[5];
                                }
                            }
                        }
                    }

                    JC_JiKen jk = new JC_JiKen(EFaBan.Current.KS_JK, EFaBan.Current.PD_JK, EFaBan.Current.PK_JK, kjValT);
                    // A spec string longer than four characters counts as present and replaces
                    // ZJ_MGJ_CD; mode 1 takes spj_fb and mode 2 takes spj_jk.
                    if (FaBanChengTai.FB_CT_ZD == 1 && spj_fb.Length > 4)
                    {
                        jk.ZJ_MGJ_CD = new GangJinS(spj_fb);
                    }
                    if (FaBanChengTai.FB_CT_ZD == 2 && spj_jk.Length > 4)
                    {
                        jk.ZJ_MGJ_CD = new GangJinS(spj_jk);
                    }
                    // MS_MGJ_CD and DM_MGJ_CD are rebuilt only when the table changed the X or Y
                    // spec.
                    if (kjValT != EFaBan.Current.JBZJ_FB_X) { jk.MS_MGJ_CD = new GangJinS(kjValT); }
                    if (pdValT != EFaBan.Current.JBZJ_FB_Y) { jk.DM_MGJ_CD = new GangJinS(pdValT); }
                    // Index 0 is the X-direction spec and index 1 the Y-direction spec; the
                    // drawing loop indexes this array with lh.
                    GangJinS[] zj = new GangJinS[] { new GangJinS(kjValT), new GangJinS(pdValT) };

                    List<RegionFace> regions = new List<RegionFace>();
                    // The picked solid is only read. All geometry work runs on an
                    // identity-transformed copy, which is offset inward by biancheng厚[1] so its
                    // faces lie where the bars go.
                    Solid3d kdS = (Solid3d)tr.GetObject(per.ObjectId, OpenMode.ForRead);
                    Solid3d kdS2 = (Solid3d)kdS.GetTransformedCopy(Matrix3d.Identity);
                    try
                    {
                        kdS2.OffsetBody(-jk.biancheng厚[1]);
                    }
                    catch (System.Exception)
                    {
                        if (EMenu.Current.CADversion < 25)
                        {
                            Tools.BoBao_("计算钻孔3d实体较差的请在”图实转换“的配筋表(XG)中将桩身配筋改为0！否则配筋很可能会穿透钻孔。");
                        }
                        // If the offset fails, the user decides: OK continues with the un-offset
                        // copy, and Cancel returns, discarding the transaction.
                        System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show("粗估可能有误，继续吗？", "问题", System.Windows.Forms.MessageBoxButtons.OKCancel);
                        if (dr == System.Windows.Forms.DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                    // Must be set before SetRebars, because CreateVerticalRebars and TraceRebar
                    // read this static value for the top margin and for end trimming.
                    RegionFace.Cover = jk.biancheng厚[1];
                    DBObjectCollection regs = new DBObjectCollection();
                    // Exploding the solid yields its faces. Pieces that are not Regions are
                    // ignored, and Parse returns null for a face bounded by anything other than
                    // lines and splines, so that face is left out.
                    kdS2.Explode(regs);

                    for (int i = 0; i < regs.Count; i++)
                    {
                        if (regs[i] is Region)
                        {
                            var v0 = RegionFace.Parse((Region)regs[i]);
                            if (v0 != null)
                            {
                                regions.Add(v0);
                            }
                        }
                    }

                    //剔除外面的面
                    if (FaBanChengTai.FB_CT_ZD > 0)
                    {
                        // In box mode a face is disabled as soon as the plan projection of any
                        // edge endpoint gets 0 from PointInPolygon, so a face that reaches outside
                        // the box gets no new bars.
                        foreach (var v0 in regions)
                        {
                            foreach (var v2 in v0)
                            {
                                if (PointInPolygon(Tools.ToPoint2d(v2.Item1), fnkPtl, null) == 0 || PointInPolygon(Tools.ToPoint2d(v2.Item2), fnkPtl, null) == 0)
                                {
                                    v0.Enabled = false;
                                    break;
                                }
                            }
                        }
                    }

                    // The bounding box of the original solid, flattened to Z = 0, serves as a
                    // crossing window for finding rebar polylines already drawn over the hole.
                    var bounds = kdS.Bounds.Value;
                    var minPt = Tools.ToPoint2d(bounds.MinPoint);
                    var maxPt = Tools.ToPoint2d(bounds.MaxPoint);

                    Point3dCollection pts2 = new Point3dCollection();
                    pts2.Add(Tools.ToPoint3d(minPt));
                    pts2.Add(new Point3d(minPt.X, maxPt.Y, 0));
                    pts2.Add(Tools.ToPoint3d(maxPt));
                    pts2.Add(new Point3d(maxPt.X, minPt.Y, 0));

                    PromptSelectionResult pr = WorkingEditor.SelectCrossingPolygon(pts2, new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "POLYLINE") }));

                    if (pr.Status == PromptStatus.OK)
                    {
                        List<Point3d[]> pl = new List<Point3d[]>();
                        for (int i = 0; i < pr.Value.Count; i++)
                        {
                            Polyline3d polyline3d = (pr.Value[i].ObjectId.GetObject(OpenMode.ForWrite) as Polyline3d);
                            if (polyline3d != null)
                            {
                                ResultBuffer res = polyline3d.GetXDataForApplication(AutoDraw.AppName);
                                if (res != null)
                                {
                                    // Element 1 of the xdata is the type code written by SetXdata;
                                    // 7 marks a rebar polyline.
                                    if ((short)res.AsArray()[1].Value == 7)
                                    {
                                        GJLine gjLine = new GJLine(polyline3d, res.AsArray());

                                        // MiddleSign -1000 is the SubIndex written for groove
                                        // bars, so groove bars do not disable faces. For every
                                        // other bar the midpoint, start and end are kept.
                                        if (gjLine.MiddleSign != -1000)
                                        {
                                            pl.Add(new Point3d[] { Tools.MidPoint(gjLine.StartPoint3d, gjLine.EndPoint3d), gjLine.StartPoint3d, gjLine.EndPoint3d });
                                        }
                                    }
                                }

                            }
                        }

                        if (pl.Count > 0)
                        {
                            // For each existing bar, the first enabled face whose plan contains
                            // its midpoint is disabled, and SetRebars then skips that face. Faces
                            // with Orientation ≤ 2 need the midpoint strictly inside; faces coded
                            // 4 or 8 also accept a midpoint on the edge.
                            for (int i = 0; i < pl.Count; i++)
                            {
                                foreach (var v0 in regions)
                                {
                                    if (v0.Enabled)
                                    {
                                        var zt1 = v0.PointInFace(pl[i][0]);
                                        if (v0.Orientation <= 2 && zt1 > 0 || ((v0.Orientation == 4 || v0.Orientation == 8) && zt1 != 0))
                                        {
                                            // On faces larger than 4,000,000 square units, a bar
                                            // shorter than 1800 only counts when both of its ends
                                            // are strictly inside; otherwise continue moves on to
                                            // the next face. Example: a 1500-long bar with one end
                                            // on the edge leaves a 3000×3000 face enabled.
                                            if (v0.Area > 4000 * 1000)
                                            {
                                                //跨界判断
                                                Vector3d vect2 = pl[i][1] - pl[i][2];
                                                if (vect2.Length < 1800)
                                                {
                                                    var zt2 = v0.PointInFace(pl[i][1]);
                                                    var zt3 = v0.PointInFace(pl[i][2]);
                                                    if (zt2 <= 0 || zt3 <= 0)
                                                    {
                                                        continue;
                                                    }
                                                }
                                            }
                                            v0.Enabled = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The main direction defaults to +X. The first face edge, enabled or not,
                    // whose perpendicular-foot result from the pick point has Item2 below 500
                    // supplies the direction instead. That edge direction is turned a quarter turn
                    // and negated when Tools.IsX rejects it.
                    Vector2d v2d = new Vector2d(1, 0);
                    Point2d perP = Tools.ToPoint2d(per.PickedPoint);
                    bool found = false;
                    foreach (var v0 in regions)
                    {
                        foreach (var item in v0)
                        {
                            if (Tools.GetPerpendicularFoot(perP, Tools.ToPoint2d(item.Item1), Tools.ToPoint2d(item.Item2), 10).Item2 < 500)
                            {
                                var l2d = Tools.Point2dToLineS2d(Tools.ToPoint2d(item.Item1), Tools.ToPoint2d(item.Item2));
                                v2d = l2d.Direction;
                                if (!Tools.IsX(l2d, 0))
                                {
                                    v2d = -Tools.RotateLeft90(v2d);
                                }
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }

                    // The offset copy can be disposed here because RegionFace keeps only copied
                    // points, not the solid or its regions.
                    kdS2.Dispose();
                    if (regions.Count > 0)
                    {
                        // gJ is whichever of MS_MGJ_CD and DM_MGJ_CD has the larger of its two
                        // diameters, with ties going to DM_MGJ_CD. It drives lae, the groove-bar
                        // xdata and the groove spacing.
                        GangJinS gJ = Math.Max(jk.MS_MGJ_CD.zj1, jk.MS_MGJ_CD.zj2) > Math.Max(jk.DM_MGJ_CD.zj1, jk.DM_MGJ_CD.zj2) ? jk.MS_MGJ_CD : jk.DM_MGJ_CD;
                        float lae = 0, lazj = 0;
                        float[] spae = new float[2];
                        if (jk.ZJ_MGJ_CD == null)
                        {
                            jk.ZJ_MGJ_CD = gJ;
                        }
                        // A two-diameter spec collapses to one: zj1 12 with zj2 16 becomes zj1 16
                        // and zj2 0.
                        if (gJ.zj2 > 0)
                        {
                            gJ.zj1 = Math.Max(gJ.zj1, (float)gJ.zj2);
                            gJ.zj2 = 0;
                        }

                        // These anchorage lengths serve groove bars and type-0 ends. lae and lazj
                        // come from the larger main diameter, and spae from the two extra-spec
                        // diameters, with spae[1] repeating spae[0] when there is no second
                        // diameter.
                        if (FaBanChengTai.FB_CT_ZD > 0)
                        {
                            lae = Tools.GetLae(EFaBan.Current.FSJXWZ_ZD, gJ.zj1, 1);//直筋
                            lazj = Tools.GetLae(EFaBan.Current.La_JK, gJ.zj1, 1);//直筋
                            spae[0] = Tools.GetLae(EFaBan.Current.SPJWZ_ZD, jk.ZJ_MGJ_CD.zj1, 0);//箍筋
                            spae[1] = jk.ZJ_MGJ_CD.zj2 <= 0 ? spae[0] : Tools.GetLae(EFaBan.Current.SPJWZ_ZD, jk.ZJ_MGJ_CD.zj2, 0);//箍筋
                            LayerTools.CreateLayer("XG_齿槽", 6);
                        }

                        BlockTableRecord btr = (BlockTableRecord)tr.GetObject(WorkingDatabase.CurrentSpaceId, OpenMode.ForWrite);
                        List<List<RebarPolyline>> k颜色1 = new List<List<RebarPolyline>>();
                        List<List<RebarPolyline>> k颜色2 = new List<List<RebarPolyline>>();

                        // Bit 0 of modex selects groove handling (mode 2) and bit 1 the slope-fill
                        // spacing correction in AdjustStep; for example, mode 2 with 斜坡Fill gives
                        // 3.
                        int modex = FaBanChengTai.FB_CT_ZD == 2 ? 1 : 0;

                        if (jk.斜坡Fill) modex += 2;

                        // kj is the start offset for Y-direction bars on sloped and vertical
                        // faces. It stays 最小截面 unless the X and Y spacings differ; then QiBuJu
                        // derives it from QBJ_FB and the Y spacing.
                        int kj = jk.最小截面;
                        if (zj[0].jj1 != zj[1].jj1)
                        {
                            kj = QiBuJu(EFaBan.Current.QBJ_FB, zj[1].jj1);
                        }

                        // bold means mode 1 with its own extra spec. In bold mode and in mode 2,
                        // both start offsets come from QiBuJu with the extra spec's spacing, and
                        // 最小截面 is overwritten with that value.
                        var bold = spj_fb.Length > 4 && FaBanChengTai.FB_CT_ZD == 1;
                        if (bold)
                        {
                            jk.ZJ_MGJ_CD = new GangJinS(spj_fb);
                        }
                        if (bold || FaBanChengTai.FB_CT_ZD == 2)
                        {
                            kj = jk.最小截面 = QiBuJu(EFaBan.Current.QBJ_FB, jk.ZJ_MGJ_CD.jj1);
                        }

                        // Fills k颜色1 with X-direction bar groups and k颜色2 with Y-direction groups.
                        // In bold or groove mode the extra spec's spacing replaces the face
                        // spacing on sloped and vertical faces, and gJ's spacing sets the
                        // groove-bar spacing.
                        RegionFace.SetRebars(regions, zj[0].jj1, zj[1].jj1, jk.最小截面, kj, k颜色1, k颜色2, v2d, modex, (bold || modex % 2 > 0) ? jk.ZJ_MGJ_CD.jj1 : 0, gJ.jj1);

                        // lh 0 draws the X groups and lh 1 the Y groups, each with its own
                        // diameters, anchorage lengths, hook data and layer.
                        for (int lh = 0; lh < 2; lh++)
                        {
                            // Alternate bars can use different diameters, with index 0 or 1 picked
                            // by the parity of the bar's Number. With spec diameters 12 and 14,
                            // bars 0, 2 and 4 use 12 and bars 1 and 3 use 14; a single-diameter
                            // spec repeats zj1.
                            float[] aes = new float[] { zj[lh].zj1, zj[lh].zj2 <= 0 ? zj[lh].zj1 : (float)zj[lh].zj2 };
                            string laJk = EFaBan.Current.La_JK;
                            // exDw holds anchorage lengths and backAe the matching diameters,
                            // ordered main even, main odd, extra-spec even, extra-spec odd.
                            // Entries 2 and 3 serve Kind > 999 bars in bold mode, and entry 2
                            // serves flat groove-mode bars.
                            float[] exDw = new float[]
                            { Tools.GetLae(laJk, aes[0], 0), Tools.GetLae(laJk, aes[1], 0),
                              Tools.GetLae(laJk, jk.ZJ_MGJ_CD.zj1, 0), 0 };
                            exDw[3] = jk.ZJ_MGJ_CD.zj2 <= 0 ? exDw[2] : Tools.GetLae(laJk, jk.ZJ_MGJ_CD.zj2, 0);
                            float[] backAe = new float[]
                            { aes[0], aes[1], jk.ZJ_MGJ_CD.zj1, jk.ZJ_MGJ_CD.zj1 };
                            backAe[3] = jk.ZJ_MGJ_CD.zj2 <= 0 ? backAe[2] : (float)jk.ZJ_MGJ_CD.zj2;

                            // Without a range box, spae follows this direction's own diameters
                            // instead of the extra spec.
                            if (FaBanChengTai.FB_CT_ZD == 0)
                            {
                                spae[0] = Tools.GetLae(EFaBan.Current.SPJWZ_ZD, aes[0], 0);
                                spae[1] = Tools.GetLae(EFaBan.Current.SPJWZ_ZD, aes[1], 0);
                            }
                            int[] wgds = null;
                            int wgAngle = 0;
                            int wg1st = 0;
                            // Parses this direction's hook spec for its first diameter. An
                            // unparsed spec leaves wg1st at 0, so no hooks are added at type-2
                            // ends.
                            GetWGxateData(EFaBan.Current.ZWG_FB, zj[lh].zj1.ToString(), ref wgds, ref wgAngle, ref wg1st);

                            //设置层
                            short colorIndex = (short)(lh + 1);
                            if (FaBanChengTai.FB_CT_ZD > 0)
                            {
                                colorIndex = (short)(colorIndex + 2);
                            }
                            string Lname = "XG_直竖筋" + (lh == 0 ? "_X" : "_Y") + colorIndex;
                            LayerTools.CreateLayer(Lname, colorIndex);

                            // Counts groups from 1 within this direction. The count is stored
                            // through SetXdata's group argument, which is added to Kind.
                            int stepNo = 0;

                            foreach (var r2s in (lh == 0 ? k颜色1 : k颜色2))
                            {
                                stepNo++;

                                for (int j = 0; j < r2s.Count; j++)
                                {
                                    //起始处筋的方向
                                    var startPosi = r2s[j].Number % 2;

                                    // Groove bars carry SubIndex -1. Every other bar is turned so
                                    // its main segment runs toward +X (lh 0) or +Y (lh 1).
                                    // Reversing swaps the end types and mirrors MainIndex: with 5
                                    // points and MainIndex 1, main points 1 and 2 become 3 and 2,
                                    // so MainIndex becomes 5 - 2 - 1 = 2.
                                    if (r2s[j].SubIndex != -1)
                                    {
                                        //起始弯钩方向
                                        if ((lh == 0 && r2s[j][r2s[j].MainIndex].X > r2s[j][r2s[j].MainIndex + 1].X)
                                            || (lh == 1 && r2s[j][r2s[j].MainIndex].Y > r2s[j][r2s[j].MainIndex + 1].Y))
                                        {
                                            r2s[j].Reverse();
                                            var temfp = r2s[j].StartType;
                                            r2s[j].StartType = r2s[j].EndType;
                                            r2s[j].EndType = temfp;
                                            r2s[j].MainIndex = r2s[j].Count - 2 - r2s[j].MainIndex;
                                        }
                                    }

                                    //连接
                                    if (r2s[j].MainIndex > 1 && Math.Abs(r2s[j][0].Z - r2s[j][1].Z) < 1)
                                    {
                                        // A first leg that is flat within 1 unit is dropped when
                                        // at least two legs precede the main segment. MainIndex is
                                        // decremented so it still points at the same point.
                                        r2s[j].RemoveAt(0);
                                        r2s[j].MainIndex -= 1;
                                    }
                                    // Likewise, the last point is dropped when at least two legs
                                    // follow the main segment and the last leg is flat within 1
                                    // unit.
                                    if (r2s[j].Count - r2s[j].MainIndex > 3 && Math.Abs(r2s[j][r2s[j].Count - 1].Z - r2s[j][r2s[j].Count - 2].Z) < 1)
                                    {
                                        r2s[j].RemoveAt(r2s[j].Count - 1);
                                    }

                                    // xie is the unit main direction. For a two-point bar that
                                    // climbs more than 1 unit, it is replaced by the flattened
                                    // direction, and xie2 records the slope for the contact-face
                                    // and leg choices below.
                                    var vt3_AHH = r2s[j][r2s[j].MainIndex + 1] - r2s[j][r2s[j].MainIndex];
                                    Vector3d xie = vt3_AHH.GetNormal();
                                    bool xie2 = false;
                                    if (r2s[j].Count == 2 && Math.Abs(r2s[j][0].Z - r2s[j][1].Z) > 1)
                                    {
                                        xie = new Point3d(r2s[j][1].X, r2s[j][1].Y, r2s[j][0].Z) - r2s[j][0];
                                        xie = xie.GetNormal();
                                        xie2 = true;
                                    }

                                    bool cock = false;

                                    if (FaBanChengTai.FB_CT_ZD == 2 && r2s[j].SubIndex == -1)
                                    {
                                        //方筋
                                        if (r2s[j][r2s[j].MainIndex].Z > r2s[j][r2s[j].MainIndex + 1].Z)
                                        {
                                            // A groove bar is turned so its main segment climbs.
                                            // AddRebar normally builds it that way already, since
                                            // its last point is the higher one.
                                            r2s[j].Reverse();
                                            var temfp = r2s[j].StartType;
                                            r2s[j].StartType = r2s[j].EndType;
                                            r2s[j].EndType = temfp;
                                            r2s[j].MainIndex = r2s[j].Count - 2 - r2s[j].MainIndex;
                                        }
                                        //起始处筋
                                        var vt1_AHH = (r2s[j][1] - r2s[j][0]).GetNormal();
                                        // Point 0 is rebuilt at Tools.ceiling(lae, 10) before
                                        // point 1 along the first leg. The end is then extended by
                                        // lazj along the main segment before searching for the
                                        // upward horizontal face it meets.
                                        r2s[j][0] = r2s[j][1] - vt1_AHH * Tools.ceiling(lae, 10);
                                        //终止处筋
                                        var vt2_AHH = (r2s[j][2] - r2s[j][1]).GetNormal();
                                        //外延终点
                                        var pt2 = r2s[j][2] + vt2_AHH * Tools.ceiling(lazj, 10);
                                        //底部接触点
                                        var jcp2_AHH = RegionFace.FindContact(regions, r2s[j][2], pt2, 0, jk.biancheng厚[0] - jk.biancheng厚[1], 2, false);
                                        // If no face is within reach, the bar ends at the full
                                        // extension. Unless 斜坡钢筋 is 是 or 1, it gets a GetLae leg
                                        // back along the first leg's direction.
                                        if (jcp2_AHH == null)
                                        {
                                            r2s[j][2] = pt2;
                                            //创建弯钩
                                            if (jk.斜坡钢筋 != "是" && jk.斜坡钢筋 != "1")
                                            {
                                                r2s[j].Add(r2s[j][2] + vt1_AHH * Tools.GetLae(jk.斜坡钢筋, gJ.zj1, 0));
                                            }
                                        }
                                        else
                                        {
                                            double rebardle = 0;
                                            // If a face is reached, the end moves to the contact.
                                            // With 延伸 the leg is the unused part of lazj, at least
                                            // 100; otherwise the leg is GetLae, and 当直筋 adds no
                                            // leg. Example: lazj 700 and a contact 450 away give
                                            // 250.
                                            if (jk.斜坡钢筋 == "延伸")
                                            {
                                                rebardle = Math.Max(lazj - (r2s[j][2] - jcp2_AHH.Value).Length, 100);
                                            }
                                            else
                                            {
                                                rebardle = Tools.GetLae(jk.斜坡钢筋, gJ.zj1, 0);
                                            }
                                            var rebardle2 = Tools.ceiling(rebardle, 10);
                                            r2s[j][2] = jcp2_AHH.Value;
                                            if (jk.斜坡钢筋 != "当直筋")
                                            {
                                                r2s[j].Add(r2s[j][2] + vt1_AHH * rebardle2);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // In groove mode, cock marks a 3- or 4-point non-groove
                                        // bar whose points all lie within 1 unit of the first
                                        // point's Z. Such flat bars take the extra spec for
                                        // anchorage and xdata.
                                        if (FaBanChengTai.FB_CT_ZD == 2 && r2s[j].Count > 2 && r2s[j].Count < 5)
                                        {
                                            cock = true;
                                            for (int t1 = 1; t1 < r2s[j].Count; t1++)
                                            {
                                                if (Math.Abs(r2s[j][0].Z - r2s[j][t1].Z) > 1)
                                                {
                                                    cock = false;
                                                    break;
                                                }
                                            }
                                        }

                                        // fszj shifts the bend points of type-0 ends along the
                                        // main direction by one main-bar diameter. With stirrups
                                        // outside (Spj_ZD.在外) it is the negative extra-spec
                                        // diameter, so the shift goes the other way.
                                        var fszj = Math.Max(jk.MS_MGJ_CD.zj1, jk.DM_MGJ_CD.zj1);
                                        if (EFaBan.Current.Spj_ZD == Spj_ZD.在外)
                                        {
                                            fszj = -jk.ZJ_MGJ_CD.zj1;
                                        }

                                        // Picks this bar's anchorage length and diameter:
                                        // extra-spec values for Kind > 999 bars in bold mode,
                                        // otherwise the direction's own, each indexed by parity.
                                        var backde = (r2s[j].Kind > 999 & bold) ? exDw[2 + startPosi] : exDw[startPosi];
                                        var aeBar = (r2s[j].Kind > 999 & bold) ? backAe[2 + startPosi] : backAe[startPosi];
                                        // anchored is true when some type-1 end already has a leg
                                        // beyond the main segment. Type-2 ends use it to choose
                                        // between a hook and an anchorage leg.
                                        bool anchored = (r2s[j].StartType == 1 && r2s[j].MainIndex > 0) || (r2s[j].EndType == 1 && r2s[j].Count - r2s[j].MainIndex > 2);

                                        //起始处筋
                                        if (r2s[j].StartType == 0 && r2s[j].MainIndex > 0)
                                        {
                                            //加大起始处筋的长度
                                            var vt1_AHH = (r2s[j][1] - r2s[j][0]).GetNormal();
                                            // Type-0 start (groove stub): the corner moves by fszj
                                            // along xie, and point 0 is rebuilt at this parity's
                                            // spae, back along the original leg direction.
                                            r2s[j][1] = r2s[j][1] + xie * fszj;
                                            r2s[j][0] = r2s[j][1] - vt1_AHH * spae[startPosi];
                                        }
                                        else if (r2s[j].StartType == 1)
                                        {
                                            // Type-1 start: the bar is extended straight back by
                                            // the anchorage length. The contact test then looks
                                            // for an upward horizontal face, or a downward one
                                            // when a two-point sloped bar starts at its lower end.
                                            var vt1_AHH = (r2s[j][1] - r2s[j][0]).GetNormal();
                                            var pt2 = r2s[j][0];
                                            var pt3 = pt2 - vt1_AHH * (cock ? exDw[2] : backde);
                                            // exd0 is biancheng厚[0] - biancheng厚[1], which places
                                            // the contact that far below an upward face. A 斜坡钢筋
                                            // value starting with a digit or ~ lets the contact
                                            // lie beyond the extension.
                                            var jcp2_AHH = RegionFace.FindContact(regions, r2s[j][0], pt3, 0, jk.biancheng厚[0] - jk.biancheng厚[1], (xie2 && r2s[j][0].Z < r2s[j][1].Z) ? 1 : 2, Regex.IsMatch(jk.斜坡钢筋, @"^[\d~]+"));
                                            if (jcp2_AHH == null)
                                            {
                                                // If there is no horizontal contact, vertical faces
                                                // are tried next. On a hit the end moves there, and
                                                // the remaining length, at least 100, becomes a leg
                                                // a quarter turn from xie. Example: backde 600 and a
                                                // contact 560 away leave 40, which is raised to 100.
                                                var jcp = RegionFace.FindContact(regions, r2s[j][0], pt3, 0, jk.biancheng厚[0] - jk.biancheng厚[1], 4, false);
                                                if (jcp != null)
                                                {
                                                    var rebardle = backde - (r2s[j][0] - jcp.Value).Length;
                                                    var rebardle2 = Math.Max(Tools.ceiling(rebardle, 10), 100);
                                                    r2s[j][0] = jcp.Value;

                                                    var pt4 = r2s[j][0] + RotateVector(xie, Math.PI / 2, rebardle2);
                                                    var jcp4 = RegionFace.FindContact(regions, r2s[j][0], pt4, 0, jk.biancheng厚[0] - jk.biancheng厚[1], 2, false);

                                                    // If that leg would cross an upward horizontal face,
                                                    // it is cut there and the remainder, again at least
                                                    // 100, continues along xie. Each inserted point
                                                    // increments MainIndex.
                                                    if (jcp4 == null)
                                                    {
                                                        r2s[j].Insert(0, pt4);
                                                        r2s[j].MainIndex += 1;
                                                    }
                                                    else
                                                    {
                                                        //派接点
                                                        rebardle = rebardle2 - (r2s[j][0] - jcp4.Value).Length;
                                                        rebardle2 = Math.Max(Tools.ceiling(rebardle, 10), 100);//派接长度
                                                        r2s[j].Insert(0, jcp4.Value);
                                                        r2s[j].MainIndex += 1;
                                                        r2s[j].Insert(0, r2s[j][0] + xie * rebardle2);
                                                        r2s[j].MainIndex += 1;
                                                    }
                                                }
                                                else
                                                {

                                                    // If nothing is met, the bar ends at the full
                                                    // extension. A purely numeric 斜坡钢筋 then adds a
                                                    // GetLae leg against xie when the bar is sloped or
                                                    // already has a start leg.
                                                    r2s[j][0] = pt3;

                                                    if (Regex.IsMatch(jk.斜坡钢筋, @"^\d+$") && (xie2 || (!xie2 && r2s[j].MainIndex > 0)))
                                                    {
                                                        r2s[j].Insert(0, r2s[j][0] + -xie * Tools.GetLae(jk.斜坡钢筋, aeBar, 0));
                                                        r2s[j].MainIndex += 1;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // If an upward face is met, the end moves to the
                                                // contact. The leg back along -xie is the unused
                                                // anchorage (at least 100), or a fixed GetLae length
                                                // when 斜坡钢筋 is a number; 当直筋 stops without a leg.
                                                var rebardle = backde - (r2s[j][0] - jcp2_AHH.Value).Length;
                                                var rebardle2 = Math.Max(Tools.ceiling(rebardle, 10), 100);

                                                if (Regex.IsMatch(jk.斜坡钢筋, @"^[\d]+$"))
                                                {
                                                    rebardle2 = Tools.ceiling(Tools.GetLae(jk.斜坡钢筋, aeBar, 0), 10);
                                                }

                                                r2s[j][0] = jcp2_AHH.Value;

                                                if (jk.斜坡钢筋 != "当直筋")
                                                {
                                                    r2s[j].Insert(0, r2s[j][0] + -xie * rebardle2);
                                                    r2s[j].MainIndex += 1;
                                                }

                                            }
                                        }
                                        else if (r2s[j].StartType == 2)
                                        {

                                            // Type-2 start (the trace reached an upward horizontal
                                            // face): a horizontal-face bar qualifies if it is not
                                            // anchored and has at most one start leg no longer
                                            // than the upper wall width minus biancheng厚[1]. Such
                                            // a bar loses its start legs and gets the configured
                                            // hook.
                                            if (!anchored && r2s[j].MainIndex <= 1 && r2s[j].Kind <= 999 && (r2s[j].MainIndex <= 0 || (r2s[j][1] - r2s[j][0]).Length <= (jk.DangQian墙宽_上_下[0] - jk.biancheng厚[1])))
                                            {
                                                for (int b = 0; b < r2s[j].MainIndex; b++)
                                                {
                                                    r2s[j].RemoveAt(0);
                                                }
                                                r2s[j].MainIndex = 0;

                                                // wg1st 1 or 2 adds one leg of wgds[0], turned
                                                // -wgAngle degrees from xie; wg1st 3 adds a second
                                                // leg of wgds[1] against xie. Hook type 4 is not
                                                // built here.
                                                if (wg1st > 0 && wg1st < 4)
                                                {
                                                    r2s[j].Insert(0, r2s[j][0] + RotateVector(xie, -wgAngle * Math.PI / 180, wgds[0]));
                                                    r2s[j].MainIndex += 1;

                                                    if (wg1st > 2)
                                                    {
                                                        r2s[j].Insert(0, r2s[j][0] + -xie * wgds[1]);
                                                        r2s[j].MainIndex += 1;
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                // Otherwise the end is pulled back toward point 1 by
                                                // the cover difference and gets a leg along xie. The
                                                // leg is a GetLae length when the bar is anchored
                                                // and 斜坡钢筋 is numeric, or else the wall's shortfall
                                                // against backde. Example: wall 400, cover 50 and
                                                // backde 500 give a 150 leg; a 600 wall gives none.
                                                var vt2_AHH = (r2s[j][0] - r2s[j][1]).GetNormal();
                                                if (jk.biancheng厚[0] - jk.biancheng厚[1] != 0)
                                                {
                                                    r2s[j][0] = r2s[j][0] - vt2_AHH * (jk.biancheng厚[0] - jk.biancheng厚[1]);
                                                }
                                                if (anchored && Regex.IsMatch(jk.斜坡钢筋, @"^[\d~]+"))
                                                {
                                                    var ext1 = Tools.ceiling(Tools.GetLae(jk.斜坡钢筋, aeBar, 0), 10);
                                                    r2s[j].Insert(0, r2s[j][0] + xie * ext1);
                                                    r2s[j].MainIndex += 1;
                                                }
                                                else if (jk.DangQian墙宽_上_下[0] - jk.biancheng厚[0] < backde)
                                                {
                                                    var ext1 = Math.Max(Tools.ceiling(backde - (jk.DangQian墙宽_上_下[0] - jk.biancheng厚[0]), 10), 100);
                                                    r2s[j].Insert(0, r2s[j][0] + xie * ext1);
                                                    r2s[j].MainIndex += 1;
                                                }
                                            }
                                        }


                                        //结束处筋
                                        if (r2s[j].EndType == 0 && r2s[j].Count > r2s[j].MainIndex + 2)
                                        {
                                            //加大结束处筋的长度
                                            var vt1_AHH = (r2s[j][r2s[j].Count - 1] - r2s[j][r2s[j].Count - 2]).GetNormal();
                                            // The end side mirrors the start: type 0 moves the
                                            // corner by -xie·fszj and rebuilds the last point at
                                            // spae, still indexed by startPosi.
                                            r2s[j][r2s[j].Count - 2] = r2s[j][r2s[j].Count - 2] - xie * fszj;
                                            r2s[j][r2s[j].Count - 1] = r2s[j][r2s[j].Count - 2] + vt1_AHH * spae[startPosi];
                                        }
                                        else if (r2s[j].EndType == 1)
                                        {
                                            // Type-1 end: the bar is extended past the last point
                                            // along the last leg. The contact search,
                                            // vertical-face fallback and leg rules match the start
                                            // side, but legs are appended instead of inserted and
                                            // directions are mirrored.
                                            var p1Aid = r2s[j].Count - 1;
                                            var pt3 = r2s[j][p1Aid];
                                            var v1_AHH = (r2s[j][p1Aid] - r2s[j][p1Aid - 1]).GetNormal();
                                            var pt2 = pt3.Add(v1_AHH * (cock ? exDw[2] : backde));
                                            var jcp2_AHH = RegionFace.FindContact(regions, r2s[j][p1Aid], pt2, 0, jk.biancheng厚[0] - jk.biancheng厚[1], (xie2 && r2s[j][p1Aid].Z < r2s[j][p1Aid - 1].Z) ? 1 : 2, Regex.IsMatch(jk.斜坡钢筋, @"^[\d~]+"));
                                            if (jcp2_AHH == null)
                                            {
                                                var jcp = RegionFace.FindContact(regions, r2s[j][p1Aid], pt2, 0, jk.biancheng厚[0] - jk.biancheng厚[1], 4, false);
                                                if (jcp != null)
                                                {
                                                    var rebardle = backde - (r2s[j][p1Aid] - jcp.Value).Length;
                                                    var rebardle2 = Math.Max(Tools.ceiling(rebardle, 10), 100);
                                                    r2s[j][p1Aid] = jcp.Value;
                                                    var pt5 = r2s[j][p1Aid] + RotateVector(xie, Math.PI / 2, rebardle2);
                                                    var jcp4 = RegionFace.FindContact(regions, r2s[j][p1Aid], pt5, 0, jk.biancheng厚[0] - jk.biancheng厚[1], 2, false);


                                                    if (jcp4 == null)
                                                    {
                                                        r2s[j].Add(pt5);

                                                    }
                                                    else
                                                    {
                                                        r2s[j].Add(jcp4.Value);
                                                        rebardle = rebardle2 - (r2s[j][p1Aid] - jcp4.Value).Length;
                                                        rebardle2 = Math.Max(Tools.ceiling(rebardle, 10), 100);//派接长度
                                                        // r2s[j][p1Aid + 1] is the contact point just
                                                        // appended, so the last leg starts there and runs
                                                        // against xie.
                                                        r2s[j].Add(r2s[j][p1Aid + 1] + xie * -rebardle2);

                                                    }
                                                }
                                                else
                                                {
                                                    r2s[j][p1Aid] = pt2;
                                                    if (Regex.IsMatch(jk.斜坡钢筋, @"^\d+$") && (xie2 || (!xie2 && p1Aid > r2s[j].MainIndex + 1)))
                                                    {
                                                        r2s[j].Add(r2s[j][p1Aid] + xie * Tools.GetLae(jk.斜坡钢筋, aeBar, 0));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                var rebardle = backde - (r2s[j][p1Aid] - jcp2_AHH.Value).Length;
                                                var rebardle2 = Math.Max(Tools.ceiling(rebardle, 10), 100);
                                                if (Regex.IsMatch(jk.斜坡钢筋, @"^[\d]+$"))
                                                {
                                                    rebardle2 = Tools.ceiling(Tools.GetLae(jk.斜坡钢筋, aeBar, 0), 10);
                                                }
                                                r2s[j][p1Aid] = jcp2_AHH.Value;

                                                if (jk.斜坡钢筋 != ("当直筋"))
                                                {
                                                    r2s[j].Add(r2s[j][p1Aid] + xie * rebardle2);
                                                }

                                            }
                                        }
                                        else if (r2s[j].EndType == 2)
                                        {
                                            var p1Aid = r2s[j].Count - 1;//最后一个点
                                            // Type-2 end: same test as on the start side. The
                                            // while loop trims the bar back to the main segment's
                                            // end, and the hook is then built from -xie so it
                                            // mirrors the start hook.
                                            if (!anchored && p1Aid <= r2s[j].MainIndex + 2 && r2s[j].Kind <= 999 && (p1Aid <= r2s[j].MainIndex + 1 || (r2s[j][p1Aid] - r2s[j][p1Aid - 1]).Length <= (jk.DangQian墙宽_上_下[0] - jk.biancheng厚[1])))
                                            {
                                                while (r2s[j].Count - 1 > r2s[j].MainIndex + 1)
                                                {
                                                    r2s[j].RemoveAt(r2s[j].Count - 1);
                                                }
                                                if (wg1st > 0 && wg1st < 4)
                                                {
                                                    r2s[j].Add(r2s[j][r2s[j].Count - 1] + RotateVector(-xie, -wgAngle * Math.PI / 180, wgds[0]));
                                                    if (wg1st > 2)
                                                    {
                                                        r2s[j].Add(r2s[j][r2s[j].Count - 1] + xie * wgds[1]);
                                                    }
                                                }


                                            }
                                            else
                                            {

                                                // Otherwise the end is pulled back by the cover
                                                // difference and given a leg against xie, using the
                                                // same length rules as the start side.
                                                var vt2_AHH = (r2s[j][p1Aid] - r2s[j][p1Aid - 1]).GetNormal();

                                                if (jk.biancheng厚[0] - jk.biancheng厚[1] != 0)
                                                {
                                                    r2s[j][p1Aid] = r2s[j][p1Aid] - vt2_AHH * (jk.biancheng厚[0] - jk.biancheng厚[1]);
                                                }

                                                if (anchored && Regex.IsMatch(jk.斜坡钢筋, @"^[\d~]+"))
                                                {
                                                    var ext1 = Tools.ceiling(Tools.GetLae(jk.斜坡钢筋, aeBar, 0), 10);
                                                    r2s[j].Add(r2s[j][p1Aid] - xie * ext1);
                                                }
                                                else if (jk.DangQian墙宽_上_下[0] - jk.biancheng厚[0] < backde)
                                                {
                                                    var ext1 = Math.Max(Tools.ceiling(backde - (jk.DangQian墙宽_上_下[0] - jk.biancheng厚[0]), 10), 100);
                                                    r2s[j].Add(r2s[j][p1Aid] - xie * ext1);
                                                }
                                            }
                                        }
                                    }

                                    // The finished points become a simple open 3D polyline,
                                    // appended to the current space below.
                                    var rebarPoly = new Point3dCollection(r2s[j].ToArray());
                                    Polyline3d p3d = new Polyline3d(Poly3dType.SimplePoly, rebarPoly, false);


                                    // Groove bars go to XG_齿槽 in colour 6 and are described with
                                    // -1, which SetHookText treats like a Y bar; all other bars
                                    // use this direction's layer and colour.
                                    if (FaBanChengTai.FB_CT_ZD == 2 && r2s[j].SubIndex == -1)
                                    {
                                        p3d.ColorIndex = 6;
                                        p3d.Layer = "XG_齿槽";
                                        SetHookText(r2s[j], -1);//筋的标记与筋的方向统一
                                    }
                                    else
                                    {
                                        p3d.ColorIndex = colorIndex;
                                        p3d.Layer = Lname;
                                        SetHookText(r2s[j], lh);//筋的标记与筋的方向统一
                                    }

                                    if (FaBanChengTai.FB_CT_ZD == 2 && r2s[j].SubIndex == -1)
                                    {
                                        // -1000 is written as the SubIndex of groove bars, and the
                                        // existing-bar scan reads it back as MiddleSign and
                                        // ignores those bars. Their spec text is gJ.
                                        r2s[j].SubIndex = -1000;
                                        r2s[j].SetXdata(p3d, lh, stepNo, gJ.ToString());
                                    }
                                    else if (cock)
                                    {
                                        // Flat groove-mode bars take the extra spec, using its
                                        // second diameter on odd bars when there is one. The text
                                        // is jb, the diameter, @ and the spacing.
                                        float no = jk.ZJ_MGJ_CD.zj1;
                                        if (startPosi > 0 && jk.ZJ_MGJ_CD.zj2 > 0) { no = (float)jk.ZJ_MGJ_CD.zj2; }
                                        r2s[j].SetXdata(p3d, lh, stepNo, jk.ZJ_MGJ_CD.jb + no + "@" + jk.ZJ_MGJ_CD.jj1);
                                    }
                                    else
                                    {
                                        // A main segment that rises more than 100 is flagged with
                                        // SubIndex -500 before writing.
                                        if (Math.Abs(r2s[j][r2s[j].MainIndex].Z - r2s[j][r2s[j].MainIndex + 1].Z) > 100)
                                        {
                                            r2s[j].SubIndex = -500;
                                        }
                                        // Bold-mode bars from sloped or vertical faces use the
                                        // extra spec with the parity diameter; all others use this
                                        // direction's spec.
                                        if (r2s[j].Kind > 999 & bold)
                                        {
                                            r2s[j].SetXdata(p3d, lh, stepNo, jk.ZJ_MGJ_CD.jb + backAe[2 + startPosi] + "@" + jk.ZJ_MGJ_CD.jj1);
                                        }
                                        else
                                        {
                                            r2s[j].SetXdata(p3d, lh, stepNo, zj[lh].jb + aes[startPosi] + "@" + zj[lh].jj1);
                                        }
                                    }

                                    btr.AppendEntity(p3d);
                                    tr.AddNewlyCreatedDBObject(p3d, true);
                                }
                            }
                        }

                        // The commit happens only when faces were parsed; with none, the
                        // transaction is disposed and no bars are written.
                        tr.Commit();
                    }
                    if (FaBanChengTai.FB_CT_ZD > 0)
                    {
                        // In box mode the string "_H " is queued to run on the command line after
                        // this command returns.
                        WorkingDocument.SendStringToExecute("_H ", false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// 由直线与3D实体生成三维多段线剖面。
        /// </summary>
        /// <param name="L0">线段对象</param>
        /// <returns>返还polyline3d实体</returns>
        public static Polyline3d GetDiXingPolyline3d(LineSegment2d L0)
        {
            // The fence along L0 picks the 3D solids it crosses. Each solid is copied and offset
            // inward by 50 before its faces are parsed, and the first solid that yields any cut
            // segment produces the profile.
            Point3dCollection pts = new Point3dCollection();
            pts.Add(Tools.ToPoint3d(L0.StartPoint));
            pts.Add(Tools.ToPoint3d(L0.EndPoint));
            var ps = WorkingEditor.SelectFence(pts, new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "SOLID3D") }));
            if (ps.Status != (PromptStatus.OK) || ps.Value.Count == 0)
            {
                return null;
            }
            for (var k = 0; k < ps.Value.Count; k++)
            {
                List<RegionFace> regions = new List<RegionFace>();
                ObjectId oid = ps.Value[k].ObjectId;
                Solid3d solid3d = (Solid3d)((Solid3d)oid.GetObject(OpenMode.ForRead)).GetTransformedCopy(Matrix3d.Identity);
                solid3d.OffsetBody(-50);

                DBObjectCollection regs = new DBObjectCollection();
                solid3d.Explode(regs);

                for (int i = 0; i < regs.Count; i++)
                {
                    if (regs[i] is Region)
                    {
                        var v0 = RegionFace.Parse((Region)regs[i]);
                        if (v0 != null)
                        {
                            regions.Add(v0);
                        }
                        else
                        {
                            // A single face with an edge that is neither line nor spline empties
                            // the list, so that solid yields no profile and the next one is tried.
                            regions.Clear();
                            break;
                        }
                    }
                }

                // isX decides whether L0 is treated as running along X. It picks the coordinate
                // used for the range test and for sorting.
                var isX = Tools.IsX(L0, 0);
                List<Point3d[]> pl = new List<Point3d[]>();

                for (int i = 0; i < regions.Count; i++)
                {
                    // Upward horizontal faces are skipped. Every other face is cut by the vertical
                    // plane through L0, whose normal is L0's direction turned left a quarter turn.
                    if (regions[i].Orientation == 2)
                    {
                        continue;
                    }
                    var vt_a1_DGE = regions[i].Intersect(Tools.ToPoint3d(L0.StartPoint), Tools.ToVector3d(Tools.RotateLeft90(L0.Direction)), Tools.ToVector3d(L0.Direction));
                    for (int j = 0; j < vt_a1_DGE.Count; j++)
                    {
                        // A cut segment is kept when either end lies within L0's X range (or Y
                        // range), with StartPoint as the lower bound and EndPoint as the upper
                        // bound.
                        if ((isX && vt_a1_DGE[j].Item1.X >= L0.StartPoint.X && vt_a1_DGE[j].Item1.X <= L0.EndPoint.X) ||
                        (isX && vt_a1_DGE[j].Item2.X >= L0.StartPoint.X && vt_a1_DGE[j].Item2.X <= L0.EndPoint.X) ||
                        (!isX && vt_a1_DGE[j].Item1.Y >= L0.StartPoint.Y && vt_a1_DGE[j].Item1.Y <= L0.EndPoint.Y) ||
                        (!isX && vt_a1_DGE[j].Item2.Y >= L0.StartPoint.Y && vt_a1_DGE[j].Item2.Y <= L0.EndPoint.Y))
                        {
                            Point3d[] d3d = new Point3d[] {
                                vt_a1_DGE[j].Item1,
                                vt_a1_DGE[j].Item2,
                                Tools.MidPoint(vt_a1_DGE[j].Item1, vt_a1_DGE[j].Item2)
                            };
                            pl.Add(d3d);
                        }
                    }
                }

                if (pl.Count > 0)
                {
                    if (isX)
                    {
                        // Segments are ordered by their midpoints along L0.
                        pl.Sort((a, b) => a[2].X.CompareTo(b[2].X));
                    }
                    else
                    {
                        pl.Sort((a, b) => a[2].Y.CompareTo(b[2].Y));
                    }

                    // The first and last points are later snapped to the perpendicular feet of
                    // L0's ends on the first and last segments, unless the foot result's Item2 is
                    // 10000 or more.
                    var pt = Tools.GetPerpendicularFoot(Tools.ToPoint3d(L0.StartPoint), pl[0][0], pl[0][1], 10);
                    var pt_2 = Tools.GetPerpendicularFoot(Tools.ToPoint3d(L0.EndPoint), pl[pl.Count - 1][0], pl[pl.Count - 1][1], 10);
                    Point3dCollection pts2 = new Point3dCollection();

                    // Endpoints are added in segment order, skipping any already in the
                    // collection.
                    for (var il = 0; il < pl.Count; il++)
                    {
                        if (!pts2.Contains(pl[il][0])) pts2.Add(pl[il][0]);
                        if (!pts2.Contains(pl[il][1])) pts2.Add(pl[il][1]);
                    }
                    if (pt.Item2 < 10000) pts2[0] = pt.Item1;
                    if (pt_2.Item2 < 10000) pts2[pts2.Count - 1] = pt_2.Item1;

                    // The returned polyline is in no database; the caller owns it.
                    var pr = new Polyline3d(Poly3dType.SimplePoly, pts2, false);
                    var v2 = L0.Direction;
                    // The profile is laid flat. It is first rotated about Z at L0's start so L0
                    // runs along +X, then given a quarter turn about -X so elevation becomes Y: a
                    // point 100 above the start ends up 100 along +Y from it.
                    var matx = Matrix3d.Rotation(-v2.Angle, Vector3d.ZAxis, Tools.ToPoint3d(L0.StartPoint));

                    pr.TransformBy(matx);
                    pr.TransformBy(Matrix3d.Rotation(Math.PI / 2, new Vector3d(-1, 0, 0), Tools.ToPoint3d(L0.StartPoint)));
                    return pr;
                }

            }

            // Returns null when the fence finds no solid or no solid produces a segment.
            return null;
        }

        /// <summary>
        /// 修改范围内钢筋的弯钩
        /// </summary>
        [CommandMethod("XG3DDBWG")]
        public static void XG3DDBWG()
        {
            //修改范围
            var promptStrAsk = "指定范围框的对角点";
            // Rebuilds the hooks of each type-7 rebar polyline whose main segment has an end
            // inside a dragged box. The hook spec is ZWG_FB or, when ChangeValue is set, the bar's
            // own mark adjusted by ModifySXG.
            PromptPointOptions ppo = new PromptPointOptions(promptStrAsk)
            {
                AllowNone = true //允许回车或空格
            };
            PromptPointResult ppr = WorkingEditor.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }
            Rect_FB_Jig jig = new Rect_FB_Jig(ppr.Value);
            // This only sets the jig's drawing width; the box itself is read from jig.Pts.
            jig.LineWidth = 10;

            if (WorkingEditor.Drag(jig).Status != PromptStatus.OK)
            {
                return;
            }
            Polyline rect = new Polyline(4);
            Point3dCollection fwPts = new Point3dCollection();
            for (var i = 0; i < 4; i++)
            {
                var pt1 = jig.Pts[i];
                var pt = pt1.Convert2d(Eplane());
                rect.AddVertexAt(i, pt, 0, 0, 0);
                fwPts.Add(Tools.ToPoint3d(pt));
            }
            rect.Closed = true;

            // A crossing selection can return polylines that merely pass through the box; the
            // per-end test below decides what changes.
            var psr = WorkingEditor.SelectCrossingPolygon(fwPts, SelFilter("POLYLINE"));

            if (psr.Status != (PromptStatus.OK))
            {
                return;
            }

            using (Transaction tr = WorkingTransaction())
            {
                for (var k = 0; k < psr.Value.Count; k++)
                {
                    ObjectId oid = psr.Value[k].ObjectId;
                    Entity et = oid.GetObject(OpenMode.ForWrite) as Entity;
                    var res = et.GetXDataForApplication(AutoDraw.AppName);
                    if (res == null)
                    {
                        continue;
                    }
                    // Element 1 of the xdata is the type code. Only Polyline3d entities of type 7
                    // are treated as bars; others are left alone.
                    var types = (short)res.AsArray()[1].Value;
                    if ((et) is Polyline3d pl3d && types == 7)
                    {
                        GJLine gjLine = new GJLine(pl3d, res.AsArray());
                        Point3dCollection pts = new Point3dCollection();
                        //获取polyline节点坐标
                        pl3d.GetStretchPoints(pts);
                        // t is 1 when the main start is inside, 2 when the main end is inside and
                        // 3 when both are; a PointInPolygon result above 0 is taken as inside.
                        int t = 0;
                        //获取有效节点
                        if (PointInPolygon(Tools.ToPoint2d(pts[gjLine.StartIndex]), rect, null) > 0)
                        {
                            t = 1;
                        }
                        if (PointInPolygon(Tools.ToPoint2d(pts[gjLine.StartIndex + 1]), rect, null) > 0)
                        {
                            t = t == 1 ? 3 : 2;
                        }

                        if (t > 0)
                        {
                            // With ChangeValue set, the start mark is adjusted when t is 1 and the
                            // end mark otherwise. The result is applied to every end that t names.
                            string s1 = EFaBan.Current.ZWG_FB;
                            if (FaBanChengTai.ChangeValue != 0)
                            {
                                string nr = t == 1 ? gjLine.LeftMark : gjLine.RightMark;
                                s1 = ModifySXG(nr, FaBanChengTai.ChangeValue);
                            }

                            // ApplyHook edits pts in place and updates gjLine. ModifyDB then
                            // writes a replacement entity and erases the old one.
                            ApplyHook(gjLine, s1, pts, t);
                            ModifyDB(tr, et, gjLine, pts);
                        }
                    }
                }

                tr.Commit();
            }

            WorkingDocument.SendStringToExecute("_H ", false, false, false);
        }

        /// <summary>
        /// Replaces ent with a new simple 3D polyline through pts on ent's layer, or adds it on
        /// layerName when ent is null. The type-7 xdata is rewritten from gJLine's fields; Kind
        /// stays 0, so the stored Kind + group value is LengthMatch itself.
        /// </summary>
        public static void ModifyDB(Transaction tr, Entity ent, GJLine gJLine, Point3dCollection pts, string layerName = "")
        {
            var p3 = new Polyline3d(Poly3dType.SimplePoly, pts, false);
            RebarPolyline rp = new RebarPolyline();
            rp.MainIndex = gJLine.StartIndex;
            rp.Number = gJLine.LeftSign;
            rp.SubIndex = gJLine.MiddleSign;
            rp.StartHook = gJLine.LeftMark;
            rp.EndHook = gJLine.RightMark;
            rp.SetXdata(p3, gJLine.axleNumber, gJLine.LengthMatch, gJLine.GangJin.ToString());
            if (ent != null)
            {
                Tools.AddEntity(tr, p3, ent.Layer);
                ent.Erase();
            }
            else
            {
                Tools.AddEntity(tr, p3, layerName);
            }
        }

        /// <summary>
        /// 修改所选钢筋一端的弯钩
        /// </summary>
        [CommandMethod("XG3DDBWG_DX")]
        public static void XG3DDBWG_DX()
        {
            // Picks one rebar polyline and rebuilds the hook at the main-segment end nearer the
            // pick point, using YWG_FB or an adjusted mark.
            var strP = "请选择多段线";
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(strP);
            }
            PromptEntityOptions peo = new PromptEntityOptions(strP);
            peo.SetRejectMessage(strP);
            peo.AddAllowedClass(typeof(Polyline3d), true);
            PromptEntityResult per = Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(peo);
            if (per.Status == PromptStatus.OK)
            {
                using (Transaction tr = WorkingTransaction())
                {
                    WorkingDocument.LockDocument();
                    Entity ent = tr.GetObject(per.ObjectId, OpenMode.ForWrite) as Entity;
                    ResultBuffer res = ent.GetXDataForApplication(AutoDraw.AppName);
                    if (res != null)  //polyline3d数据
                    {
                        var types = (short)res.AsArray()[1].Value;  //数据类别
                        if ((ent) is Polyline3d pl3d && types == 7)
                        {
                            GJLine gjLine = new GJLine(pl3d, res.AsArray());//加载polyline3d的数据
                            Point3dCollection pts = new Point3dCollection();
                            pl3d.GetStretchPoints(pts);//获取polyline有效节点
                            int t = 1;  //=1为起始处弯钩
                            // A distance tie keeps t = 1, the start end.
                            if (per.PickedPoint.DistanceTo(pts[gjLine.StartIndex]) > per.PickedPoint.DistanceTo(pts[gjLine.StartIndex + 1]))
                            {
                                t = 2;//=2为结束处弯钩
                            }

                            string s1 = EFaBan.Current.YWG_FB;
                            if (FaBanChengTai.ChangeValue != 0)
                            {
                                string nr = t == 1 ? gjLine.LeftMark : gjLine.RightMark;
                                s1 = ModifySXG(nr, FaBanChengTai.ChangeValue);
                            }

                            ApplyHook(gjLine, s1, pts, t);
                            ModifyDB(tr, ent, gjLine, pts);
                            // The commit happens only for a type-7 Polyline3d; any other pick ends
                            // with the transaction discarded.
                            tr.Commit();
                        }
                    }
                }
                WorkingDocument.SendStringToExecute("_H ", false, false, false);
            }
        }

        /// <summary>
        /// Adjusts a hook mark by v1, with parts split on × or *. A mark of one character, or one
        /// with more than four parts, comes back unchanged.
        /// </summary>
        private static string ModifySXG(string nr, int v1)
        {
            if (nr.Length > 1)
            {
                string[] nrs = nr.Split(new string[] { "×", "*" }, StringSplitOptions.RemoveEmptyEntries);

                if (nrs.Length > 4)
                {
                    return nr;
                }
                else if (nrs.Length < 2)
                {
                    // Single part: the whole mark is parsed as a number and v1 is added, so "90"
                    // with 5 gives "95". A non-numeric mark makes int.Parse throw.
                    var v = int.Parse(nr) + v1;
                    nr = v.ToString();
                }
                else if (Math.Abs(v1) > 3)
                {
                    // An absolute v1 above 3 changes the second part and rejoins the parts with *:
                    // "135*100" with 10 gives "135*110".
                    var v = int.Parse(nrs[1]) + v1;
                    nrs[1] = v.ToString();
                    nr = string.Join("*", nrs);
                }
                else if (nrs.Length > 2)
                {
                    // With three or more parts, -1 drops the last part ("90*100*50" becomes
                    // "90*100") and -2 toggles its sign ("90*100*-50"). Other small values, and
                    // any small value on a two-part mark, change nothing.
                    if (v1 == -1)
                    {
                        nr = string.Join("*", nrs, 0, nrs.Length - 1);
                    }
                    else if (v1 == -2)
                    {
                        var index = nrs.Length - 1;
                        if (nrs[index][0] == '-')
                        {
                            nrs[index] = nrs[index].Substring(1);
                        }
                        else
                        {
                            nrs[index] = "-" + nrs[index];
                        }
                        nr = string.Join("*", nrs);
                    }
                }
            }
            return nr;
        }


        /// <summary>
        /// Rebuilds one or both hooked ends of a bar in pts: t 1 the start, 2 the end, 3 both. The
        /// main segment is StartIndex..StartIndex+1, and xie is taken from it before any point
        /// moves.
        /// </summary>
        private static void ApplyHook(GJLine gJLine, string sXG, Point3dCollection pts, int t)
        {
            int c22 = gJLine.StartIndex;
            int[] wgds = null;
            int wgAngle = 0;
            int wg1st = 0;
            // Hook legs are sized for the bar's first diameter.
            GetWGxateData(sXG, gJLine.GangJin.zj1.ToString(), ref wgds, ref wgAngle, ref wg1st);//明细表中弯钩数据
            Vector3d peo = pts[c22 + 1] - pts[c22];
            var xie = peo.GetNormal();//筋朝向
            // Start side: all points before the main segment are removed and hook legs are
            // inserted in front. c22 counts the insertions, so it ends as the new main start; an
            // unparsed spec (wg1st 0) leaves the end straight.
            if (t != 2)
            {
                for (int c1 = 0; c1 < c22; c1++)
                {
                    pts.RemoveAt(0);
                }
                c22 = 0;
                // wg1st 1 or 2 gives one leg of wgds[0], turned -wgAngle degrees from xie. wg1st 3
                // adds wgds[1] back along -xie. wg1st 4 adds a rising quarter-turn leg of wgds[1]
                // and, if wgds[2] is not 0, a further wgds[2] leg along -xie.
                if (wg1st > 0 && wg1st < 5)
                {
                    pts.Insert(0, pts[0] + RotateVector(xie, -wgAngle * Math.PI / 180, wgds[0]));
                    c22 += 1;
                    if (wg1st == 3)
                    {
                        pts.Insert(0, pts[0] + -xie * wgds[1]);
                        c22 += 1;
                    }
                    else if (wg1st == 4)
                    {
                        pts.Insert(0, pts[0] + RotateVector(xie, Math.PI / 2, wgds[1]));
                        c22 += 1;
                        if (wgds[2] != 0)
                        {
                            pts.Insert(0, pts[0] + -xie * wgds[2]);
                            c22 += 1;
                        }
                    }
                }
                gJLine.LeftMark = sXG;
            }

            // End side: points past the main end are removed and legs are appended, with the first
            // leg mirrored through -xie.
            if (t > 1)
            {
                while (pts.Count > c22 + 2)
                {
                    pts.RemoveAt(pts.Count - 1);
                }
                if (wg1st > 0 && wg1st < 5)
                {
                    pts.Add(pts[pts.Count - 1] + RotateVector(-xie, -wgAngle * Math.PI / 180, wgds[0]));
                    if (wg1st == 3)
                    {
                        pts.Add(pts[pts.Count - 1] + xie * wgds[1]);
                    }
                    else if (wg1st == 4)
                    {
                        pts.Add(pts[pts.Count - 1] + RotateVector(xie, Math.PI / 2, wgds[1]));
                        if (wgds[2] != 0)
                        {
                            pts.Add(pts[pts.Count - 1] + xie * wgds[2]);
                        }
                    }
                }

                gJLine.RightMark = sXG;
            }
            // StartIndex has to match the rebuilt points, because ModifyDB writes it as MainIndex.
            gJLine.StartIndex = c22;
        }

        /// <summary>
        /// Turns v about the horizontal axis perpendicular to it and returns the negated result
        /// scaled to l. For v = +X: a = π/2 gives +Z·l, a = -π/2 gives -Z·l and a = 0 gives -X·l. A
        /// vertical v gives a zero axis, so v needs a horizontal component.
        /// </summary>
        private static Vector3d RotateVector(Vector3d v, double a, double l)
        {
            var vec = v.CrossProduct(Vector3d.ZAxis).GetNormal();
            var matx = Matrix3d.Rotation(a, -vec, new Point3d(0, 0, 0));
            v = (-v.TransformBy(matx));
            return v * l;
        }


        /// <summary>
        /// 分解弯钩数据：角度、各段长度与弯钩类型
        /// </summary>
        /// <param name="sXg">弯钩数据</param>
        /// <param name="gg">钢筋直径</param>
        /// <param name="gs">返回各段长度</param>
        /// <param name="angle">返回弯钩角度</param>
        /// <param name="iss">返回弯钩类型</param>
        private static void GetWGxateData(string sXg, string gg, ref int[] gs, ref int angle, ref int iss)
        {
            // Leaves all outputs untouched for a spec of one character or more than four parts.
            // Example with gg "12": "135*10d" gives angle 135, a length CalcByJs evaluates from
            // "10*12", and iss 2.
            if (sXg.Length > 1)
            {
                // x and X are accepted as the × separator.
                sXg = Regex.Replace(sXg, @"x|X", @"×");
                string[] sXgs = sXg.Split(new string[] { "×", "*" }, StringSplitOptions.RemoveEmptyEntries);
                if (sXgs.Length > 4)
                {
                    return;
                }
                int a1 = 1;
                int kj;
                // A single part is only a length. Its angle is 90, or -90 when the part starts
                // with -; so "-15d" gives angle -90 and the length expression 15*12.
                if (sXgs.Length < 2)
                {
                    kj = 1;
                    if (sXgs[0].Length > 1 && sXgs[0][0] == '-')
                    {
                        sXgs[0] = sXgs[0].Substring(1);
                        kj = -1;
                    }
                    angle = 90 * kj;
                    a1 = 0;
                }
                else
                {
                    angle = int.Parse(sXgs[0]);
                }

                int[] i1 = new int[sXgs.Length - a1];
                int c12 = 0;
                for (int c1 = a1; c1 < sXgs.Length; c1++)
                {
                    if (sXgs[c1].Length > 0)
                    {
                        // Each length part is an integer, a range a~b taken as its integer mean
                        // (100~150 gives 125), or an expression in which d stands for the diameter
                        // gg. Any other text leaves 0.
                        if (Regex.IsMatch(sXgs[c1], @"^\d+$"))
                        {
                            i1[c12] = int.Parse(sXgs[c1]);
                        }
                        else if (Regex.IsMatch(sXgs[c1], @"^\d+~\d+$"))
                        {
                            var sXgs4 = sXgs[c1].Split('~');
                            i1[c12] = (int.Parse(sXgs4[0]) + int.Parse(sXgs4[1])) / 2;//范围值
                        }
                        else if (Regex.IsMatch(sXgs[c1], @"^[\+|\-|\*|\/|\(|\)|\d|d]+(\.[\d]+)?$"))
                        {
                            // (?<=\d)d inserts the multiplication that 10d implies, giving 10*d
                            // before d is replaced by gg.
                            i1[c12] = (int)CalcByJs(Regex.Replace(sXgs[c1], @"(?<=\d)d", "*d").Replace("d", gg));
                        }
                    }
                    c12 += 1;
                }

                gs = new int[i1.Length];
                for (int c1 = 0; c1 < i1.Length; c1++)
                {
                    gs[c1] = i1[c1];
                }

                // iss is 1 for one leg at ±90°, 2 for one leg whose angle magnitude is above 9 and
                // at most 135, 3 for two lengths and 4 for three. Any other case keeps the
                // caller's iss.
                if (i1.Length == 1) //单钩 1=直角弯钩，2=斜弯钩
                {
                    if (Math.Abs(angle) == 90)
                    {
                        iss = 1;
                        return;
                    }
                    else if (Math.Abs(angle) <= 135 && Math.Abs(angle) > 9)
                    {
                        iss = 2;
                        return;
                    }
                }
                else if (i1.Length == 2)
                {
                    iss = 3;
                    return;
                }
                else if (i1.Length == 3)
                {
                    iss = 4;
                    return;
                }

            }

        }

        /// <summary>
        /// Writes StartHook and EndHook as text for the legs on each side of the main segment: the
        /// bend angle and length of the adjacent leg, then up to two further legs. Example: a leg
        /// from (0,0,-200) up to (0,0,0) before a +X main segment gives angle 90, not -90, because
        /// the Z of the direction falls across the bend.
        /// </summary>
        private static void SetHookText(RebarPolyline b, int kV1_JB)
        {
            bool bt = kV1_JB == 0; //b为竖筋

            //起始处
            if (b.MainIndex > 0)
            {
                var vt3_AHH = (b[b.MainIndex] - b[b.MainIndex - 1]);
                var line = Tools.ceiling(vt3_AHH.Length, 5);
                var angle = GetBendAngle(b[b.MainIndex - 1], b[b.MainIndex], b[b.MainIndex], b[b.MainIndex + 1]);
                b.StartHook = angle + "," + line;

                //上一段
                if (b.MainIndex > 1)
                {
                    vt3_AHH = b[b.MainIndex - 2] - b[b.MainIndex - 1];
                    var line1 = Tools.ceiling(vt3_AHH.Length, 5);
                    if (b.MainIndex == 2)
                    {
                        var vt2_AHH = Tools.ToPoint2d(b[b.MainIndex - 1]) - Tools.ToPoint2d(b[b.MainIndex - 2]);
                        // A second leg with a plan length under 10 is written as its length
                        // followed by 5. Otherwise it is written as 0 then the length, negated
                        // when the leg runs toward -X (bt) or -Y.
                        if (vt2_AHH.Length < 10) //水平投影长度为0时
                        {
                            b.StartHook = b.StartHook + "," + line1 + ",5";
                        }
                        else
                        {
                            // bt selects X comparisons for direction 0 and Y comparisons
                            // otherwise, including the -1 passed for groove bars.
                            if (bt && b[b.MainIndex - 2].X > b[b.MainIndex - 1].X || (!bt && b[b.MainIndex - 2].Y > b[b.MainIndex - 1].Y))
                            {
                                line1 = -line1;
                            }
                            b.StartHook = b.StartHook + ",0," + line1;
                        }
                    }
                    else if (b.MainIndex == 3)
                    {
                        // With three start legs, the text gets the second leg's length, then 0 and
                        // the signed third leg.
                        vt3_AHH = b[b.MainIndex - 3] - b[b.MainIndex - 2];
                        var line2 = Tools.ceiling(vt3_AHH.Length, 5);
                        if (bt && b[b.MainIndex - 3].X > b[b.MainIndex - 2].X || (!bt && b[b.MainIndex - 3].Y > b[b.MainIndex - 2].Y))
                        {
                            line2 = -line2;
                        }
                        b.StartHook = b.StartHook + "," + line1 + ",0," + line2;
                    }
                }
            }

            //结束处
            var et = b.MainIndex + 1;
            // The end side mirrors the start, measuring legs from the far end of the main segment
            // at index MainIndex + 1.
            if (b.Count > et + 1)
            {
                var vt4_AHH = b[et] - b[et + 1];
                var line1 = Tools.ceiling(vt4_AHH.Length, 5);
                var angle1 = GetBendAngle(b[b.MainIndex], b[et], b[et], b[et + 1]);
                b.EndHook = angle1 + "," + line1;

                //下一段
                if (b.Count - et > 2)
                {
                    vt4_AHH = b[et + 1] - b[et + 2];
                    var line2 = Tools.ceiling(vt4_AHH.Length, 5);
                    if (b.Count - et == 3)
                    {
                        var vt2_AHH = Tools.ToPoint2d(b[et + 1]) - Tools.ToPoint2d(b[et + 2]);
                        if (vt2_AHH.Length < 10) //水平投影长度为0时
                        {
                            b.EndHook = b.EndHook + "," + line2 + ",5";
                        }
                        else
                        {

                            if (bt && (b[et + 1].X > b[et + 2].X) || (!bt && (b[et + 1].Y > b[et + 2].Y)))
                            {
                                line2 = -line2;
                            }
                            b.EndHook = b.EndHook + ",0," + line2;
                        }
                    }
                    else if (b.Count - et == 4)
                    {
                        vt4_AHH = b[et + 2] - b[et + 3];
                        var line3 = Tools.ceiling(vt4_AHH.Length, 5);
                        if (bt && (b[et + 2].X > b[et + 3].X) || (!bt && (b[et + 2].Y > b[et + 3].Y)))
                        {
                            line3 = -line3;
                        }
                        b.EndHook = b.EndHook + "," + line2 + ",0," + line3;
                    }
                }
            }
        }

        /// <summary>
        /// Angle in degrees between the two segment directions, passed through Tools.ceiling with
        /// 0. It is negative when the second direction's Z exceeds the first's by more than 0.01,
        /// that is, when the bar turns upward.
        /// </summary>
        private static int GetBendAngle(Point3d pt1, Point3d pt2, Point3d pt3, Point3d pt4)
        {
            var vt = (pt2 - pt1).GetNormal();
            var vt_2 = (pt4 - pt3).GetNormal();
            int angle = Tools.ceiling(vt.GetAngleTo(vt_2) * 180 / Math.PI, 0);
            if (vt_2.Z - vt.Z > 0.01)
            {
                return -angle;
            }
            return angle;
        }

        /// <summary>
        /// A bar as an ordered point list whose main segment is MainIndex..MainIndex+1, plus the
        /// fields written to xdata. End types are 1 by default, 0 where a groove stub was added and
        /// 2 where tracing met an upward horizontal face.
        /// </summary>
        public class RebarPolyline : List<Point3d>
        {
            /// <summary>
            /// 起始端类型
            /// </summary>
            internal int StartType = 1;
            /// <summary>
            /// 结束端类型
            /// </summary>
            internal int EndType = 1;
            /// <summary>
            /// 主段起点序号
            /// </summary>
            internal int MainIndex;
            /// <summary>
            /// 0 for bars from horizontal faces and 1000 for bars from sloped or vertical faces;
            /// tests use &gt; 999.
            /// </summary>
            internal int Kind;
            /// <summary>
            /// Index of the section along its face; its parity picks the diameter.
            /// </summary>
            internal int Number;
            /// <summary>
            /// Index of the span within that section; -1 for groove bars, while -1000 and -500 are
            /// set just before writing.
            /// </summary>
            internal int SubIndex;
            internal int Reserved;
            internal string Note = "";
            internal string StartHook = "";
            internal string EndHook = "";

            /// <summary>
            /// Replaces this application's xdata on line with eleven values in fixed order: app
            /// name, type 7, version 1, direction, MainIndex, Kind + group, Number, SubIndex, spec,
            /// StartHook and EndHook. Readers rely on these positions, such as element 1 for the
            /// type.
            /// </summary>
            internal void SetXdata(Polyline3d line, int direction, int group, string spec)
            {
                int type = 7;
                int version = 1;
                List<TypedValue> values = new List<TypedValue>();
                values.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, type));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, version));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, direction));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, MainIndex));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, Kind + group));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, Number));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, SubIndex));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, spec));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, StartHook));
                values.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, EndHook));
                line.XData = new ResultBuffer(values.ToArray());
            }
        }

        /// <summary>
        /// A planar face of the offset solid, stored as its boundary edges with each edge reduced
        /// to its two endpoints, plus the face normal, an orientation code and the area. Disabled
        /// faces get no bars.
        /// </summary>
        private class RegionFace : List<Tuple<Point3d, Point3d>>
        {
            private Vector3d Normal;
            /// <summary>
            /// 0=斜面 1=法向朝下的水平面 2=法向朝上的水平面 4=竖直面
            /// </summary>
            internal int Orientation;
            /// <summary>
            /// Region area, compared against 4,000,000 when existing bars are matched to faces.
            /// </summary>
            internal double Area;
            internal bool Enabled;
            /// <summary>
            /// 保护层厚度
            /// </summary>
            internal static float Cover;
            /// <summary>
            /// Overlap bars created while tracing bars from other faces; SetRebars moves them into
            /// a result list and clears this field.
            /// </summary>
            private List<RebarPolyline> ExtraRebars;

            /// <summary>
            /// 面域转换
            /// </summary>
            internal static RegionFace Parse(Region rSolid)
            {
                RegionFace v0 = new RegionFace();
                v0.Normal = rSolid.Normal;
                v0.Orientation = 0;
                v0.Area = rSolid.Area;
                v0.Enabled = true;
                // A normal within 1e-6 of vertical gives code 1 (downward) or 2 (upward), and a
                // normal within 1e-6 of horizontal gives 4; anything else stays 0. Code 8 is
                // tested elsewhere but never produced here.
                if (Math.Abs(Vector3d.XAxis.DotProduct(v0.Normal)) < 1E-06 && Math.Abs(Vector3d.YAxis.DotProduct(v0.Normal)) < 1E-06)
                {
                    v0.Orientation = v0.Normal.Z < 0 ? 1 : 2;
                }
                else if (Math.Abs(Vector3d.ZAxis.DotProduct(v0.Normal)) < 1E-06)
                {
                    v0.Orientation = 4;
                }

                DBObjectCollection regs = new DBObjectCollection();
                // The region's boundary is exploded into curves. A spline keeps only its
                // endpoints, so curved edges become chords, and any other curve type rejects the
                // whole face with null.
                rSolid.Explode(regs);

                for (int i = 0; i < regs.Count; i++)
                {
                    if (regs[i] is Line)
                    {
                        Line l1 = (Line)regs[i];
                        v0.Add(new Tuple<Point3d, Point3d>(l1.StartPoint, l1.EndPoint));
                        continue;
                    }
                    else if (regs[i] is Spline)
                    {
                        Spline l1 = (Spline)regs[i];
                        v0.Add(new Tuple<Point3d, Point3d>(l1.StartPoint, l1.EndPoint));
                        continue;
                    }
                    return null;
                }
                return v0;
            }

            /// <summary>
            /// 求平面与本面的交线段
            /// </summary>
            /// <param name="pMid3">平面上的点</param>
            /// <param name="pMU0">平面法向量</param>
            /// <param name="dir_kzj">交线的参考方向</param>
            internal List<Tuple<Point3d, Point3d>> Intersect(Point3d pMid3, Vector3d pMU0, Vector3d dir_kzj)
            {
                // Cuts this face with the plane through pMid3 with normal pMU0 and returns the
                // inside spans of the cut line, ordered along it.
                var pScm = new List<CrossPoint>();
                var pScm2 = new List<CrossPoint>();

                // The cut line runs along pMU0 × Normal, flipped if needed to point within 90° of
                // dir_kzj. Distances along it are measured from the first crossing found.
                var vec0 = pMU0.CrossProduct(this.Normal).GetNormal(); //交线方向

                if (vec0.DotProduct(dir_kzj) < 0)     // 方向保持一致  0-180
                {
                    vec0 = -vec0;
                }

                Point3d? p0 = null;
                double zj1, zj2, dZ;
                Point3d ptInt;
                CrossPoint crossPoint;

                //与各个边线的相交点
                for (int i = 0; i < this.Count; i++)
                {
                    zj1 = pMU0.DotProduct(this[i].Item1 - pMid3);
                    zj2 = pMU0.DotProduct(this[i].Item2 - pMid3);

                    // pd1 uses a strict negative-side test and pd2 a strict positive-side test. An
                    // endpoint lying on the plane therefore counts as positive side for pd1 and as
                    // negative side for pd2.
                    bool pd1 = (zj1 < -1E-06) != (zj2 < -1E-06);
                    bool pd2 = (zj1 > 1E-06) != (zj2 > 1E-06);

                    //边线穿过平面时
                    if (pd1 || pd2)
                    {
                        // Linear interpolation: zj1 -30 and zj2 70 give dZ 0.3, a point 30% of the
                        // way along the edge from Item1.
                        dZ = zj1 / (zj1 - zj2);
                        ptInt = this[i].Item1 + (this[i].Item2 - this[i].Item1) * dZ;

                        if (!p0.HasValue) p0 = ptInt;

                        crossPoint = new CrossPoint(ptInt, vec0.DotProduct(ptInt - p0.Value));
                        if (pd1) pScm.Add(crossPoint);
                        if (pd2) pScm2.Add(crossPoint);
                    }
                }

                // An odd crossing count cannot be paired into spans, so it throws.
                if (pScm.Count % 2 > 0) throw new System.Exception("计算穿孔有误");
                if (pScm2.Count % 2 > 0) throw new System.Exception("计算穿孔有误");

                pScm.Sort((a, b) => a.Distance.CompareTo(b.Distance));
                pScm2.Sort((a, b) => a.Distance.CompareTo(b.Distance));

                List<Interval> pLst = new List<Interval>();
                // Sorted crossings are paired first with second, third with fourth and so on,
                // giving inside spans.
                for (int i = 1; i < pScm.Count; i = i + 2)
                {
                    pLst.Add(new Interval(pScm[i - 1].Distance, pScm[i].Distance));
                }

                // Spans from the second list are merged with overlapping spans from the first.
                // Merge widens the new span and empties the old one, and emptied spans are dropped
                // below.
                for (int i = 1; i < pScm2.Count; i = i + 2)
                {
                    var item = new Interval(pScm2[i - 1].Distance, pScm2[i].Distance);

                    foreach (var item2 in pLst)
                        item2.Merge(item);

                    pLst.Add(item);
                }

                pLst.Sort((a, b) => a.Start.CompareTo(b.Start));//距离
                List<Tuple<Point3d, Point3d>> pScm3 = new List<Tuple<Point3d, Point3d>>();
                foreach (var item in pLst)
                {
                    // Zero-length spans are skipped; each remaining span becomes a segment
                    // measured from p0 along the cut direction.
                    if (item.Start != item.End)
                        pScm3.Add(new Tuple<Point3d, Point3d>(p0.Value + vec0 * item.Start, p0.Value + vec0 * item.End));
                }

                return pScm3;
            }

            /// <summary>
            /// 此点是否在面的边线上
            /// </summary>
            private bool IsOnBoundary(Point3d point1)
            {
                // A point is on the boundary when it lies within 1 of the face plane and within a
                // Manhattan distance of 1 of its foot on some edge.
                if (this.Count < 3)
                    return false;

                //共面
                if (Math.Abs(this.Normal.DotProduct(point1 - this[0].Item1)) > 1) return false;

                for (int i = 0; i < this.Count; i++)
                {
                    var pt1 = this[i].Item1;
                    var pt2 = this[i].Item2;

                    var vet = (pt2 - pt1).GetNormal();
                    // aaa is the point's position along the edge; a point projecting before the
                    // edge's start or past its end is not checked against that edge.
                    var aaa = vet.DotProduct(point1 - pt1);
                    if (aaa < 0 || aaa > vet.DotProduct(pt2 - pt1)) continue;
                    var pt3 = pt1 + vet * aaa;
                    if (Math.Abs((pt3 - point1).X) + Math.Abs((pt3 - point1).Y) + Math.Abs((pt3 - point1).Z) < 1)
                    {
                        return true;
                    }
                }

                return false;
            }


            /// <summary>
            /// 获取边界在指定方向上的最小最大距离
            /// </summary>
            private void GetExtent(Point3d mid, Vector3d v2, out double ds, out double de)
            {
                // Minimum and maximum of the Item1 endpoints' positions along v2, measured from
                // mid. Both start at 0, so the range always includes mid itself.
                double s = 0, s2 = 0;
                for (int i = 0; i < this.Count; i++)
                {
                    var p1 = v2.DotProduct(this[i].Item1 - mid);
                    if (p1 < s) s = p1;
                    else if (p1 > s2) s2 = p1;
                }
                ds = s;
                de = s2;
            }

            /// <summary>
            /// 最低点与最高点
            /// </summary>
            private void GetLowHigh(out Point3d p1, out Point3d p2)
            {
                // Lowest and highest endpoints by Z; on ties the first one found is kept.
                var f = this[0].Item1;
                p1 = f;
                p2 = f;
                for (int i = 1; i < this.Count; i++)
                {
                    if (p1.Z > this[i].Item1.Z) p1 = this[i].Item1;
                    if (p2.Z < this[i].Item1.Z) p2 = this[i].Item1;
                    if (p1.Z > this[i].Item2.Z) p1 = this[i].Item2;
                    if (p2.Z < this[i].Item2.Z) p2 = this[i].Item2;
                }
            }

            /// <summary>
            /// 按各面生成两个方向的钢筋
            /// </summary>
            internal static void SetRebars(List<RegionFace> rs, int xa, int xb, int xd, int xe, List<List<RebarPolyline>> xjns, List<List<RebarPolyline>> yjns, Vector2d v2d, int mode, int stepOverride = 0, int grooveStep = 0)
            {
                //筋的正负方向
                Vector2d v2 = -Tools.RotateLeft90(v2d);

                // In slope-fill mode, the spacing along a downward-facing sloped face is widened
                // so that its plan spacing equals step: step 200 on a face with -Z·n = 0.8 becomes
                // 250. Faces with -Z·n below 0.01, and modes 0 and 1, keep step.
                int AdjustStep(Vector3d n, int step)
                {
                    if (mode < 2)
                    {
                        return step;
                    }
                    double a = -Vector3d.ZAxis.DotProduct(n);
                    if (a < 0.01)
                    {
                        return step;
                    }
                    return (int)(step / a);
                }

                // Bottom faces (Orientation 1) come first and get bars in both directions: along
                // v2d at spacing xa into xjns, and along v2 at spacing xb into yjns.
                foreach (var v0 in rs)
                {
                    if (v0.Orientation == 1 && v0.Enabled)
                    {
                        v0.CreateHorizontalRebars(rs, v2d, xa, xjns);
                        v0.CreateHorizontalRebars(rs, v2, xb, yjns);
                    }
                }

                //齿槽处筋
                if (mode == 1 || mode == 3)
                {
                    // In groove modes (1 and 3), sloped faces whose normal is perpendicular to v2d
                    // or to v2 get groove bars, added to that direction's list.
                    foreach (var v0 in rs)
                    {
                        if (v0.Enabled && v0.Orientation == 0)
                        {
                            if (Math.Abs(Tools.ToVector3d(v2d).DotProduct(v0.Normal)) < 1E-06)
                            {
                                v0.CreateGrooveRebars(rs, v2d, grooveStep, true, xjns);
                            }
                            else if (Math.Abs(Tools.ToVector3d(v2).DotProduct(v0.Normal)) < 1E-06)
                            {
                                v0.CreateGrooveRebars(rs, v2, grooveStep, false, yjns);
                            }
                        }
                    }
                }

                // Next, enabled sloped and vertical faces that are not grooves get bars along
                // whichever direction is perpendicular to their normal, within 0.001. The start
                // offset is xd for X; for Y it is xd in groove modes and xe otherwise.
                foreach (var v0 in rs)
                {

                    if (v0.IsGroove(rs))
                    {
                        continue;
                    }

                    if (v0.Enabled && (v0.Orientation == 0 || v0.Orientation == 4))
                    {
                        if (Math.Abs(Tools.ToVector3d(v2d).DotProduct(v0.Normal)) < 0.001)
                        {
                            v0.CreateVerticalRebars(rs, v2d, AdjustStep(v0.Normal, stepOverride > 0 ? stepOverride : xa), xd, mode, xjns);
                        }
                        else if (Math.Abs(Tools.ToVector3d(v2).DotProduct(v0.Normal)) < 0.001)
                        {
                            v0.CreateVerticalRebars(rs, v2, AdjustStep(v0.Normal, stepOverride > 0 ? stepOverride : xb), (mode == 1 || mode == 3) ? xd : xe, mode, yjns);
                        }
                    }
                }

                // Overlap bars collected during tracing are added last, as a separate group in the
                // opposite direction's list, and then cleared so a later call starts empty.
                foreach (var v0 in rs)
                {
                    if (v0.ExtraRebars != null)
                    {
                        if (Math.Abs(Tools.ToVector3d(v2d).DotProduct(v0.Normal)) < 0.001)
                        {
                            yjns.Add(v0.ExtraRebars);
                        }
                        else if (Math.Abs(Tools.ToVector3d(v2).DotProduct(v0.Normal)) < 0.001)
                        {
                            xjns.Add(v0.ExtraRebars);
                        }
                        v0.ExtraRebars = null;
                    }
                }

            }

            /// <summary>
            /// 是否为齿槽处的面
            /// </summary>
            private bool IsGroove(List<RegionFace> rs)
            {
                // A vertical face counts as a groove side when a vertical cut through the middle
                // of its width gives a single segment whose two ends each touch an upward
                // horizontal face.
                if (Orientation != 4)
                {
                    return false;
                }

                //找齿槽长度
                var ptm = this[0].Item1;

                // Horizontal direction lying in the face.
                var v2 = new Vector3d(-Normal.Y, Normal.X, 0);

                this.GetExtent(ptm, v2, out double zd1, out double zd2);

                double jZ = (zd1 + zd2) / 2;

                ptm = ptm + v2 * jZ;

                var pts = this.Intersect(ptm, v2, Normal);
                if (pts.Count != 1) return false;

                var pL1 = this.FindAdjacent(rs, pts[0].Item1, new List<RegionFace> { this });
                if (pL1 == null || pL1.Orientation != 2) return false;

                var pL2 = this.FindAdjacent(rs, pts[0].Item2, new List<RegionFace> { this });
                if (pL2 == null || pL2.Orientation != 2) return false;

                return true;
            }

            /// <summary>
            /// 水平面上按间距生成筋
            /// </summary>
            private void CreateHorizontalRebars(List<RegionFace> rs, Vector2d v2d, int kjiap, List<List<RebarPolyline>> polys)
            {
                var ptm = this[0].Item1; //内部任意取一个点

                var v2 = new Vector3d(-v2d.Y, v2d.X, 0);

                // Sections start 25 inside the lower extent and stop 5 short of the upper one,
                // stepping by kjiap, which must be positive. Example: extent -5..1000 at spacing
                // 200 gives sections at 20, 220 … 820, plus one at 995 because the remaining 175
                // is more than 0.4 of a step.
                this.GetExtent(ptm, v2, out double zd1, out double zd2);

                //筋离边界最少距离
                zd1 += 25;
                zd2 -= 5;
                List<RebarPolyline> pt_new = new List<RebarPolyline>();
                int nu_pts = 0;
                for (var d = zd1; d < zd2; d += kjiap)
                {
                    this.CreateRebarsAt(rs, ptm + v2 * d, v2, v2d, 0, nu_pts++, 0, pt_new);

                    if (d + kjiap > zd2 && (zd2 - d) / kjiap > 0.4)
                    {
                        //补一条线
                        this.CreateRebarsAt(rs, ptm + v2 * zd2, v2, v2d, 0, nu_pts++, 0, pt_new);
                    }

                }
                // Empty groups are not added.
                if (pt_new.Count > 0)
                {
                    polys.Add(pt_new);
                }
            }

            /// <summary>
            /// 斜面及竖直面上按间距生成筋
            /// </summary>
            private void CreateVerticalRebars(List<RegionFace> rs, Vector2d v2d, int kjiap, int jiapD, int modeObj, List<List<RebarPolyline>> polys)
            {
                //最低点 到最高点
                this.GetLowHigh(out Point3d q1, out Point3d q2);

                // Sections climb the face along v3, the in-face direction perpendicular to the
                // bars and pointing up. They run from jiapD above the lowest point to 1.6 × Cover
                // short of the highest. Vertical faces are cut by horizontal planes and other
                // faces by vertical planes across v2d, and every bar here gets Kind 1000.
                var v1 = Tools.ToVector3d(v2d);
                var v3 = this.Normal.CrossProduct(v1);

                v3 = v3.GetNormal();
                if (v3.Z < 0) v3 = -v3;

                var v2 = new Vector3d(-v2d.Y, v2d.X, 0);
                if (Orientation == 4) v2 = Vector3d.ZAxis;

                double zd1 = jiapD;  //最低处
                double zd2 = v3.DotProduct(q2 - q1) - Cover * 1.6;  //最高处

                List<RebarPolyline> pt_new = new List<RebarPolyline>();
                int nu_pts = 0;

                for (var d = zd1; d < zd2; d += kjiap)
                {
                    this.CreateRebarsAt(rs, q1 + v3 * d, v2, v2d, 1000, nu_pts++, modeObj, pt_new);
                    if (d + kjiap > zd2 && (zd2 - d) / kjiap > 0.4)
                    {
                        //补一条线
                        this.CreateRebarsAt(rs, q1 + v3 * zd2, v2, v2d, 1000, nu_pts++, modeObj, pt_new);
                    }
                }

                if (pt_new.Count > 0)
                {
                    polys.Add(pt_new);
                }
            }


            /// <summary>
            /// 在指定截面处生成钢筋
            /// </summary>
            private void CreateRebarsAt(List<RegionFace> rs, Point3d a, Vector3d v1, Vector2d v2d, int jcp1, int jcp2, int kzj3, List<RebarPolyline> polys)
            {
                // Each span of the section becomes one bar. The trace from Item1 is built outward
                // and reversed so it precedes Item1, and MainIndex is set to Item1's index. Item2
                // is then added and traced the other way, so the main segment runs Item1→Item2.
                var v2 = Tools.ToVector3d(v2d);//垂直方向向量
                //与各多边形边的交点
                var pts = this.Intersect(a, v1, v2);

                if (pts.Count == 0) return;

                for (int c1 = 0; c1 < pts.Count; c1++)
                {
                    var p1 = pts[c1].Item1; //交点1
                    RebarPolyline pt_new = new RebarPolyline();
                    pt_new.Kind = jcp1;
                    pt_new.Number = jcp2;
                    pt_new.SubIndex = c1;
                    pt_new.Add(p1);//第一个点

                    //筋的走向方向
                    this.TraceRebar(rs, p1, v1, v2, pt_new, kzj3, ref pt_new.StartType);

                    pt_new.Reverse();
                    pt_new.MainIndex = pt_new.Count() - 1;
                    p1 = pts[c1].Item2;       //交点2
                    pt_new.Add(p1);
                    this.TraceRebar(rs, p1, v1, -v2, pt_new, kzj3, ref pt_new.EndType);


                    polys.Add(pt_new);
                }
            }

            /// <summary>
            /// 沿相邻面追踪筋的走向
            /// </summary>
            private void TraceRebar(List<RegionFace> rs, Point3d pStart, Vector3d dir_v, Vector3d dir_n, RebarPolyline p1, int step, ref int bl)
            {
                // Extends the bar's last point across adjacent faces, adding points and setting
                // the end type bl. Every face visited joins the exclusion list so the search does
                // not turn back, and f1 limits the repeated neighbour searches to about eleven.
                int f1 = 0;

                List<RegionFace> list_v0s2 = new List<RegionFace>();
                list_v0s2.Add(this);
                RegionFace v0 = this.FindAdjacent(rs, pStart, list_v0s2);
                List<Tuple<Point3d, Point3d>> pts;

                while (true)
                {
                    if (v0 == null) return;

                    // A neighbour facing along dir_n ends the bar. The last point moves along
                    // dir_n by an amount derived from the bisector of the two normals and scaled
                    // by Cover: for this face's normal -Z, a neighbour normal +X and dir_n +X, the
                    // shift is exactly Cover.
                    if (dir_n.DotProduct(v0.Normal) > 0)
                    {
                        var vt5_AHH = (v0.Normal + Normal);

                        var d1 = v0.Normal.DotProduct(vt5_AHH);
                        var lent = dir_n.DotProduct(vt5_AHH * (Cover / d1));

                        p1[p1.Count - 1] = pStart + dir_n * lent;
                        return;
                    }

                    // Groove mode applies on vertical faces, or when bit 0 of step (groove mode)
                    // is set. In that mode the neighbour is cut by a horizontal plane instead of
                    // the section plane.
                    bool grooveMode = Orientation == 4 || (step & 1) == 1;//齿槽处/反箍处
                    if (grooveMode)
                    {
                        pts = v0.Intersect(pStart, Vector3d.ZAxis, -Tools.ToVector3d(Tools.ToVector2d(Normal).GetNormal()));
                    }
                    else
                    {
                        pts = v0.Intersect(pStart, dir_v, -Normal);
                    }
                    list_v0s2.Add(v0);

                    if (pts.Count == 0)
                    {
                        if (f1++ > 10) return;

                        v0 = this.FindAdjacent(rs, pStart, list_v0s2);
                        continue;
                    }

                    if (!grooveMode)
                    {
                        break;
                    }

                    //齿槽
                    var vt2 = (pts[0].Item2 - pts[0].Item1).GetNormal();
                    // In groove mode, a neighbour cut that is not parallel to dir_n adds a
                    // 100-long stub along that cut and sets the end type to 0; a parallel cut
                    // moves on to the next neighbour.
                    if (Math.Abs(dir_n.DotProduct(vt2)) <= 0.999)
                    {
                        p1.Add(p1[p1.Count - 1] + vt2 * 100);
                        bl = 0;
                        return;  //齿槽处的筋与齿槽平行
                    }
                    if (f1++ > 10) return;
                    v0 = this.FindAdjacent(rs, pStart, list_v0s2);
                }

                // Normal mode: the bar follows the first span across the neighbour to its far end.
                p1.Add(pts[0].Item2);//记录
                var v2 = this.FindAdjacent(rs, pts[0].Item2, list_v0s2);//前向方向

                if (v2 != null)
                {
                    list_v0s2.Add(v2);

                    // If the next face is sloped or vertical, was reached through a single span
                    // and faces against dir_n, the bar crosses onto it as well.
                    if (pts.Count == 1 && (v2.Orientation == 0 || v2.Orientation == 4 || v2.Orientation == 8) && dir_n.DotProduct(v2.Normal) < -0.01) //直线进入
                    {
                        pts = v2.Intersect(pts[0].Item2, dir_v, -Normal);

                        if (pts.Count <= 0)
                        {
                            return;
                        }
                        // If the last leg came from that face's outer side, the crossing is
                        // instead recorded as a separate two-point overlap bar on that face,
                        // numbered by its ExtraRebars count, and tracing stops.
                        if (v2.Normal.DotProduct(p1[p1.Count - 2] - p1[p1.Count - 1]) > 0)
                        {
                            if (v2.ExtraRebars == null) v2.ExtraRebars = new List<RebarPolyline>();

                            //增加一个重叠筋
                            var pMp = new RebarPolyline();
                            pMp.Add(pts[0].Item1);
                            pMp.Add(pts[0].Item2);

                            pMp.Number = v2.ExtraRebars.Count;
                            v2.ExtraRebars.Add(pMp);
                            return;
                        }

                        p1.Add(pts[0].Item2);
                        var v3 = this.FindAdjacent(rs, pts[0].Item2, list_v0s2);//前向方向
                        // An upward horizontal face beyond either step gives end type 2.
                        if (v3 != null && v3.Orientation == 2)
                        {
                            bl = 2;
                        }
                        return;
                    }
                    if (v2.Orientation == 2)
                    {
                        bl = 2;
                    }
                    return;
                }

                //无相邻面时
                if (p1[p1.Count - 2].Z < p1[p1.Count - 1].Z)
                {
                    // With no next face and a rising last leg, the end is pulled back along the
                    // leg to keep Cover from the top; for a 45° leg the pull is about 0.414 ×
                    // Cover.
                    var vt3 = p1[p1.Count - 2] - p1[p1.Count - 1];
                    var v4 = vt3.GetNormal();

                    vt3 = Tools.ToVector3d(Tools.ToVector2d(p1[p1.Count - 1] - p1[p1.Count - 2]));
                    var v5 = vt3.GetNormal();

                    var v6 = v4 + v5;

                    var d1 = Vector3d.ZAxis.DotProduct(v6);
                    var lent = v4.DotProduct(v6 * (Cover / d1));
                    p1[p1.Count - 1] = p1[p1.Count - 1] - v4 * lent;
                }
            }

            /// <summary>
            /// 生成齿槽处的筋
            /// </summary>
            private void CreateGrooveRebars(List<RegionFace> rs, Vector2d v2d, int step, bool jiao, List<List<RebarPolyline>> polys)
            {
                // Builds groove bars for a sloped face at least 100 high. Its endpoints are sorted
                // along v2, and bars are fanned from each extreme, pairing the first sorted
                // endpoint with the third and the last with the third from last.
                Point3d q1, q2;
                this.GetLowHigh(out q1, out q2);

                if (Math.Abs(q1.Z - q2.Z) < 100) return;

                var v2 = Tools.ToVector3d(v2d);

                var pts1 = new List<Tuple<Point3d, double>>();

                for (int i = 0; i < this.Count; i++)
                {
                    pts1.Add(new Tuple<Point3d, double>(this[i].Item1, v2.DotProduct(this[i].Item1 - q1)));
                    pts1.Add(new Tuple<Point3d, double>(this[i].Item2, v2.DotProduct(this[i].Item2 - q1)));
                }
                pts1.Sort((a, b) => a.Item2.CompareTo(b.Item2));

                // A three-point groove bar: a 100 horizontal stub, the foot and the top. SubIndex
                // -1 marks it as a groove bar, with a type-0 start and a type-1 end after the main
                // segment, points 1→2.
                void AddRebar(Point3d pt1, Point3d pt2, Point3d pt3, int number, List<RebarPolyline> rebars)
                {
                    RebarPolyline obj = new RebarPolyline();
                    obj.Add(pt1);
                    obj.Add(pt2);
                    obj.Add(pt3);

                    obj.Number = number;
                    obj.SubIndex = -1;
                    obj.StartType = 0;
                    obj.MainIndex = obj.EndType = 1;
                    rebars.Add(obj);
                }

                void CreateRebars(Tuple<Point3d, double> pt1, Tuple<Point3d, double> pt2, Vector3d dir)
                {
                    if (pt1.Item1.Z > pt2.Item1.Z)
                    {
                        // Runs only when pt1 is higher than pt2. Bar count: ends 1000 apart at
                        // step 200 give (int)(5 - 0.35) = 4 bars, plus a corner bar when jiao is
                        // set; less than one step apart gives none.
                        var dif = Math.Abs(pt1.Item2 - pt2.Item2);
                        //筋条数
                        var cnt = dif < step ? 0 : (int)(dif / step - 0.35);

                        Point3d p1 = pt1.Item1;
                        Point3d p2 = pt2.Item1;
                        // shp3 is a 100-long horizontal stub that continues in plan from p1 past
                        // p2.
                        Vector3d shp3 = Tools.ToVector3d(Tools.ToVector2d(p2 - p1).GetNormal()) * 100;
                        int bz = 0; //筋号
                        List<RebarPolyline> pt_new3 = new List<RebarPolyline>();

                        if (jiao) AddRebar(p2 + shp3, p2, p1, bz++, pt_new3);

                        // Each further bar moves the top point by step and the foot by 30 along
                        // dir.
                        for (int k = 0; k < cnt; k++)
                        {
                            p1 = p1 + dir * step;
                            p2 = p2 + dir * 30;
                            AddRebar(p2 + shp3, p2, p1, bz++, pt_new3);
                        }

                        if (pt_new3.Count > 0)
                        {
                            polys.Add(pt_new3);
                        }
                    }
                }

                // Called once from each end of the sorted list, with opposite directions, so both
                // fans step toward the middle.
                CreateRebars(pts1[0], pts1[2], v2);
                CreateRebars(pts1[pts1.Count - 1], pts1[pts1.Count - 3], -v2);
            }

            //查找经过此点的相邻面
            private RegionFace FindAdjacent(List<RegionFace> rs, Point3d pStart, List<RegionFace> pai)
            {
                // Returns the first face in list order that is not excluded, is not a downward
                // horizontal face and has pStart on its boundary. Exclusion compares references,
                // because List<T> does not override Equals.
                for (int j3 = 0; j3 < rs.Count; j3++)
                {
                    bool cf = true;

                    foreach (var zc2 in pai)
                    {
                        if (rs[j3].Equals(zc2))
                        {
                            cf = false;
                            break;//不继续比较了
                        }
                    }

                    if (cf && rs[j3].Orientation != 1 && rs[j3].IsOnBoundary(pStart))
                    {
                        return rs[j3];
                    }
                }
                return null;
            }

            /// <summary>
            /// 求线段与指定类型面的接触点
            /// </summary>
            internal static Point3d? FindContact(List<RegionFace> rs, Point3d p0, Point3d p1, int exb0, int exd0, int mode1, bool extand)
            {
                // Finds where segment p0→p1 meets a face of orientation mode1. p0 must lie more
                // than exd0 behind the face, and p1 must be past -exb0 unless mode1 is 2 and
                // extand lets the line run on. The crossing must fall inside the face's plan or on
                // its edge, and the first matching face in list order wins.
                foreach (var v0 in rs)
                {
                    if (v0.Orientation == mode1)
                    {
                        var p2 = v0[0].Item1;
                        double d1 = v0.Normal.DotProduct(p0 - p2);
                        var d2 = v0.Normal.DotProduct(p1 - p2);
                        if (d1 < -exd0)//起点在内侧
                        {
                            if (d2 > -exb0 || (mode1 == 2 && extand))//尾点
                            {
                                var ds = d1 / (d1 - d2);
                                var ptm = p0 + (p1 - p0) * ds;//中转点
                                // The reference point is lowered by exd0 except on downward faces,
                                // and the crossing is recomputed. Example: an upward face at Z 0,
                                // exd0 20, p0 at Z -100 and p1 at Z 50 give a point at Z -20.
                                if (v0.PointInFace(ptm) != 0)
                                {
                                    //边界点
                                    p2 = new Point3d(p2.X, p2.Y, v0.Orientation != 1 ? p2.Z - exd0 : p2.Z);
                                    d1 = v0.Normal.DotProduct(p0 - p2);
                                    d2 = v0.Normal.DotProduct(p1 - p2);
                                    ds = d1 / (d1 - d2);
                                    return p0 + (p1 - p0) * ds;
                                }
                            }
                        }

                    }
                }
                return null;
            }

            /// <summary>
            /// 射线法判断点的XY投影是否在面内：1=在内，0=在外，-1=在边上
            /// </summary>
            internal int PointInFace(Point3d pt)
            {
                // Ray casting toward +X on the plan projection: each edge crossing the point's Y
                // on its right toggles zt. An exact hit on an edge end or a horizontal edge
                // returns -1 early, as does a zero cross product, and faces with fewer than three
                // edges return 0.
                int zt = 0;//交点
                if (this.Count < 3)
                    return 0;

                for (int i = 0; i < this.Count; i++)
                {
                    var pt1 = this[i].Item1;
                    var pt2 = this[i].Item2;
                    //与边线重合
                    if (pt2.Y == pt.Y)
                    {
                        if (pt2.X == pt.X || (pt1.Y == pt.Y && (pt2.X > pt.X) == (pt1.X < pt.X)))
                        {
                            return -1;
                        }
                    }

                    // The edge straddles the point's Y. When both ends lie to the right it
                    // crosses; when the ends lie on opposite sides, the sign of the cross product
                    // decides.
                    if ((pt1.Y < pt.Y) != (pt2.Y < pt.Y))  //与线相交
                    {
                        if (pt1.X >= pt.X)
                        {
                            if (pt2.X > pt.X) zt = 1 - zt;
                            else
                            {
                                double rd = (double)((pt1.X - pt.X) * (pt2.Y - pt.Y) - (pt2.X - pt.X) * (pt1.Y - pt.Y));
                                if (Math.Abs(rd) < 1E-06) return -1;
                                if ((rd > 0) == (pt2.Y > pt1.Y)) zt = 1 - zt;
                            }
                        }
                        else if (pt2.X > pt.X)
                        {
                            double rd = (double)((pt1.X - pt.X) * (pt2.Y - pt.Y) - (pt2.X - pt.X) * (pt1.Y - pt.Y));
                            if (Math.Abs(rd) < 1E-06) return -1;
                            if ((rd > 0) == (pt2.Y > pt1.Y)) zt = 1 - zt;
                        }
                    }
                }
                return zt;
            }

            /// <summary>
            /// A crossing of the cut plane with an edge, together with its signed distance along
            /// the cut line.
            /// </summary>
            private struct CrossPoint
            {
                internal Point3d Point;
                internal double Distance;

                internal CrossPoint(Point3d point, double distance)
                {
                    Point = point;
                    Distance = distance;
                }
            }

            /// <summary>
            /// A span of distances along a cut line; Start equal to End marks an empty span.
            /// </summary>
            private class Interval
            {
                internal double Start;
                internal double End;

                internal Interval(double start, double end)
                {
                    Start = start;
                    End = end;
                }

                /// <summary>
                /// If other overlaps this span, other grows to cover both and this span is emptied
                /// to 0..0; an empty span is left as it is.
                /// </summary>
                internal void Merge(Interval other)
                {
                    if (Start == End)
                    {
                        return;
                    }
                    if (other.Start <= End && other.End >= Start)
                    {
                        other.Start = Math.Min(Start, other.Start);
                        other.End = Math.Max(End, other.End);
                        Start = End = 0;
                    }
                }
            }
        }
    }
}
