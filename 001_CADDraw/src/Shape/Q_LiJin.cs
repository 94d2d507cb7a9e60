/*
 * Turns a straight line entity into a rebar annotation for a wall connection zone. Its spec, start
 * distance, lap texts and label offset are stored in the line's XData, and the object draws a row
 * of small circles along the line plus a text label. One constructor looks up a rebar key in the
 * wall table data and adds new lines inside one working transaction. Another rebuilds the object
 * from an existing line, choosing the XData layout by the stored version number. Drawing, grip
 * editing and property changes share the Spt, Ept, DS, Jbz, tzif and to fields, and changes are
 * written back through SaveXData. Export parses the upper and lower lap texts (ShangJie, XiaCha)
 * into Hashtable rows, using this instance's parse fields as scratch state that CloneJieJin
 * snapshots for each row.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using CADDraw.Tool;
using CADDraw.Attributes;

namespace CADDraw.Shape
{
    public class Q_LiJin : ShapeBase
    {
        /// <summary>
        /// 基本线对象
        /// </summary>
        internal Line line = null;
        /// <summary>
        /// Object id of the entity. When the creating constructor adds several lines, it keeps the
        /// id of the last one added.
        /// </summary>
        public ObjectId oid;

        /// <summary>
        /// 线端点坐标
        /// </summary>
        public Point3d Spt, Ept;
        /// <summary>
        /// 编号
        /// </summary>
        public string BH;
        /// <summary>
        /// 配筋文字
        /// </summary>
        public string PJ;
        /// <summary>
        /// 起步距
        /// </summary>
        public string Qbj = "距梁边50mm";
        /// <summary>
        /// 下插信息
        /// </summary>
        public string XiaCha = "";
        /// <summary>
        /// 上接信息
        /// </summary>
        public string ShangJie = "";
        /// <summary>
        /// 下插起点距
        /// </summary>
        public int XCCD = 500;
        /// <summary>
        /// 接筋长度信息
        /// </summary>
        public string Jtcd = "";
        /// <summary>
        /// 备注
        /// </summary>
        public string BZ = "";
        /// <summary>
        /// 标注的字高
        /// </summary>
        public string ZG = "ZJ";
        /// <summary>
        /// 排布的道数
        /// </summary>
        internal int DS = 1;
        /// <summary>
        /// 排布道下的筋数
        /// </summary>
        internal int JS = 2;

        /// <summary>
        /// 纵筋对象
        /// </summary>
        internal GangJinS Jbz = new GangJinS();
        /// <summary>
        /// 接筋排布类型(1=第一排 2=第二排 3=两排均分 0=单排)
        /// </summary>
        internal int Zsl1 = 0;
        /// <summary>
        /// 接筋长度(按5取整)
        /// </summary>
        internal int Jcd = 0;
        /// <summary>
        /// 接筋标识文字
        /// </summary>
        internal string Zjc = "";
        /// <summary>
        /// 接筋个数
        /// </summary>
        internal int Jscd = 0;
        /// <summary>
        /// 左侧长度
        /// </summary>
        internal string Znum;
        /// <summary>
        /// 右侧长度
        /// </summary>
        internal string Yjie;
        /// <summary>
        /// 左接头类型
        /// </summary>
        internal string Zma = "";
        /// <summary>
        /// 右接头类型
        /// </summary>
        internal string Yma = "";
        /// <summary>
        /// 起步距数值
        /// </summary>
        internal int stman;
        /// <summary>
        /// 标注相对中点的偏移
        /// </summary>
        internal Vector3d to = new Vector3d();
        /// <summary>
        /// 标注整体缩放比
        /// </summary>
        internal int fs = 1;
        internal int hx1;
        // Sort keys and values of the wall tables (QiangJiSuan variants).
        internal int TuKuang;
        internal int Material;
        internal int NS;
        internal int HouDu;
        internal int ZhiJing;
        internal string JiaoJinType = "";
        internal int QiMoDistance;
        internal int JtrDistance;
        /// <summary>
        /// 标注文字样式
        /// </summary>
        internal TextStyle[] tzif;

        /// <summary>
        /// Sets the same defaults as the other constructors, but leaves line null and writes no
        /// XData. CloneJieJin uses it to get a fresh instance with its own GangJinS and an fs of 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Q_LiJin() { BH = ""; PJ = "B<2C14>"; Qbj = "距梁边50mm"; XiaCha = ""; ShangJie = ""; XCCD = 500; Jtcd = "LJ1300"; BZ = ""; ZG = "ZJ"; DS = 1; JS = 2; Jbz = new GangJinS(); Zjc = ""; Znum = ""; Yjie = ""; Zma = ""; Yma = ""; stman = 50; fs = 1; }
        /// <summary>
        /// 根据起止点和配筋名称生成连接区钢筋线
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="ep"></param>
        /// <param name="key"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Q_LiJin(Point3d sp, Point3d ep, string key)
        {
            // Defaults are set first, so the fields keep them when GetSpecialGangJ returns an
            // empty spec and the constructor exits early.
            BH = ""; PJ = "B<2C14>"; Qbj = "距梁边50mm"; XiaCha = ""; ShangJie = ""; XCCD = 500; Jtcd = "LJ1300"; BZ = ""; ZG = "ZJ"; DS = 1; JS = 2; Jbz = new GangJinS(); Zjc = ""; Znum = ""; Yjie = ""; Zma = ""; Yma = ""; stman = 50; fs = 1;

            // GetSpecialGangJ also sets ShangJie and XiaCha as a side effect. An empty result
            // stops here, so no entity is created.
            string type = GetSpecialGangJ(key);//根据已知钢筋规格名称找既有表中的钢筋类型
            if (type.Length == 0) return;
            // ydis becomes the unit direction from sp to ep, and v its left-hand perpendicular,
            // which is used to spread multiple layers apart.
            Vector3d v, ydis = ep - sp; ydis = ydis.GetNormal(); v = ydis.RotateBy(Math.PI / 2, Vector3d.ZAxis);

            #region 创建钢筋线对象并加到数据库
            // All layers are added under one transaction. The finally block disposes it, so an
            // exception before Commit leaves none of the new lines in the database.
            Transaction trans = Tools.WorkingTransaction();
            try
            {
                Spt = sp; Ept = ep;
                // A spec such as 'A,B' holds one layer per comma-separated part, and each layer
                // becomes its own line.
                PJ = type; string[] str_A = PJ.Split(',');
                int nI = str_A.Length;
                for (int n = 0; n < nI; n++)
                {
                    string[] pj = str_A[n].Split('*');
                    Jbz = new GangJinS(pj[0]);
                    // A part written as 'spec*n' gives n bars per row, capped at 9; without '*' JS
                    // is 2.
                    if (pj.Length > 1) JS = Math.Min(int.Parse(pj[1]), 9);
                    else JS = (pj.Length == 1) ? 2 : 1;
                    // Clearing line makes GetLiJin build a new Line for each layer instead of
                    // reusing the previous one.
                    line = null;
                    if (nI > 1)
                    {
                        // With two or more layers, the first is shifted 75 units to the -v side
                        // and every later one 75 units to the +v side, and each is tagged as
                        // bottom or top in BZ. With a single layer, the line runs exactly from sp
                        // to ep.
                        Spt = sp.Add((n == 0 ? -v : v) * 75);
                        Ept = ep.Add((n == 0 ? -v : v) * 75);
                        PJ = str_A[n]; BZ = (n == 0) ? "<底筋>" : "<面筋>";
                    }

                    // The start distance text, lower start distance and lap length come from the
                    // wall menu. XCCD must parse as an integer; otherwise the exception leaves the
                    // constructor after the transaction is disposed.
                    Qbj = EQiangMenu.Current.LJ_QiBuJu; XCCD = int.Parse(EQiangMenu.Current.LJ_XiaChaCD); Jtcd = EQiangMenu.Current.LJ_JTCD;
                    ydis = Ept - Spt;
                    // The bar count is the clear length over the spacing, plus 2.001, minus Gssr,
                    // truncated; stman is still its default 50 here. Example: a 1000-long line
                    // with jj1 200 gives (1000-100)/200 = 4.5, plus 2.001 = 6.501, before Gssr is
                    // subtracted.
                    DS = (int)((ydis.Length - stman * 2) / Jbz.jj1 + 2.001 - EMenu.Current.Gssr);//道数
                    tzif = Tools.ZiGao(ZG);
                    // -2 skips any color change, but GetLiJin still creates the Line and writes
                    // its XData before it is added.
                    Line hj = GetLiJin(-2);
                    oid = Tools.AddEntity(trans, hj, AutoDraw.LayerName_QiangLJ);
                }
                trans.Commit();
            }
            finally
            {
                if (trans != null) trans.Dispose();
            }
            #endregion
        }

        /// <summary>
        /// Returns the entity line, creating it if needed, after rewriting its XData. colorID -2
        /// keeps the color, -1 advances it one step in a cycle, and a non-negative value is used as
        /// the index.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Line GetLiJin(int colorID)
        {
            // The Line is created lazily from Spt and Ept. An existing line is reused as is, so
            // later changes to Spt or Ept do not move it here.
            if (line == null) line = new Line(Spt, Ept);
            if (colorID == -1)
            {
                colorID = line.ColorIndex % 7;
                // Cycle over the current index mod 7: 0→1, 1→2, 2→3, 3→4, 4→6, 5→6, 6→1. Example:
                // index 11 gives 11 % 7 = 4, which maps to 6.
                colorID = colorID <= 5 ? (colorID == 4 ? colorID + 2 : colorID + 1) : colorID - 5;
            }
            // XData is rewritten on every call, whatever the color argument, so this method also
            // serves as the save path for property changes.
            SaveXData();
            // Values of -2 and below leave the color alone, as does the 不改变 setting. Otherwise
            // cyclic mode applies the non-negative index, and any other mode takes the drawing's
            // current color (Cecolor).
            if (colorID > -2 && EMenu.Current.IsChangeColor != IsChangeColor.不改变)
            {
                if (colorID > -1 && EMenu.Current.IsChangeColor == IsChangeColor.循环色)
                    line.ColorIndex = colorID;
                else
                    line.Color = Tools.WorkingDocument.Database.Cecolor;
            }
            return line;
        }

        /// <summary>
        /// Writes the persistent fields to the line's XData under the application name. line must
        /// already be set by GetLiJin or the reading constructor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveXData()
        {
            try
            {
                List<TypedValue> tvs = new List<TypedValue>();
                // ShapeType 4 and Version 8 are stamped on each save. The reading constructor uses
                // the version to pick the layout and to know whether BH (above 6) and the offset
                // (above 7) are present.
                ShapeType = 4; Version = 8;
                // This order defines the indices read back: 0 app name, 1 type, 2 version, 3 PJ, 4
                // Qbj, 5 XiaCha, 6 ShangJie, 7 BZ, 8 XCCD, 9 Jtcd, 10 ZG, 11 BH, 12 label offset.
                // The reader's version branches depend on it.
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, ShapeType));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, Version));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, PJ));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, Qbj));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, XiaCha));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, ShangJie));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, BZ));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, XCCD));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, Jtcd));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, ZG));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, BH));
                // The label offset `to` is written as a point value and turned back into a vector
                // when read.
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataXCoordinate, new Point3d(to.X, to.Y, to.Z)));
                ResultBuffer rb = new ResultBuffer(tvs.ToArray());
                line.XData = rb;
            }
            catch (System.Exception e)
            {
                // Failures are only reported on the command line; the XData assignment is not
                // reached in that case.
                Tools.WorkingEditor.WriteMessage(e.Message);
            }
        }

        /// <summary>
        /// 根据钢筋线和扩展数据生成对象
        /// </summary>
        /// <param name="line"></param>
        /// <param name="xData"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Q_LiJin(Line line, TypedValue[] xData)
        {
            // Starts from the same defaults, so fields missing from older XData layouts keep them.
            BH = "";
            PJ = "B<2C14>"; Qbj = "距梁边50mm"; XiaCha = ""; ShangJie = ""; XCCD = 500; Jtcd = "LJ1300"; BZ = ""; ZG = "ZJ"; DS = 1; JS = 2; Jbz = new GangJinS();
            Zjc = ""; Znum = ""; Yjie = ""; Zma = ""; Yma = "";

            stman = 50;
            fs = 1;
            try
            {
                // The passed entity becomes this object's line, so later GetLiJin and SaveXData
                // calls write their XData straight to it; it has to be open for write at that
                // point.
                this.line = line;
                oid = line.ObjectId;
                Spt = line.StartPoint; Ept = line.EndPoint;
                // xData is expected with the version at index 2. A shorter array or a value of
                // another type throws, and the error is reported below, keeping whatever fields
                // were read so far.
                Version = (short)xData[2].Value;

                // Below version 5, only the defaults and endpoints are kept, and DS stays 1
                // because the recalculation below is skipped.
                if (Version >= 5) {
                    // Version 5 has PJ through ShangJie one index later than the newer layout, JS
                    // as its own integer at index 8, XCCD, Jtcd and ZG at 9 to 11, and no BZ.
                    if (Version == 5) {
                        PJ = (string)xData[4].Value; string[] pj = PJ.Split('*');
                        Jbz = new GangJinS(pj[0]);
                        Qbj = (string)xData[5].Value;
                        XiaCha = (string)xData[6].Value;
                        ShangJie = (string)xData[7].Value;
                        JS = (int)xData[8].Value;
                        XCCD = (int)xData[9].Value;
                        Jtcd = xData[10].Value.ToString();
                        ZG = (string)xData[11].Value;
                    }
                    else if (Version > 5) {
                        PJ = (string)xData[3].Value; string[] pj = PJ.Split('*');
                        Jbz = new GangJinS(pj[0]);
                        // JS comes from the '*n' suffix of PJ, capped at 9; without that suffix
                        // the default 2 stays.
                        if(pj.Length>1) JS = Math.Min(int.Parse(pj[1]), 9);
                        Qbj = (string)xData[4].Value;
                        XiaCha = (string)xData[5].Value;
                        ShangJie = (string)xData[6].Value;
                        BZ = (string)xData[7].Value;
                        XCCD = (int)xData[8].Value;
                        Jtcd = xData[9].Value.ToString();
                        ZG = (string)xData[10].Value;
                        // BH and the label offset exist only from versions 7 and 8, so older lines
                        // keep an empty number and a zero offset.
                        if (Version > 6) BH = (string)xData[11].Value;
                        if (Version > 7) { Point3d t = (Point3d)xData[12].Value; to = new Vector3d(t.X, t.Y, t.Z); }
                    }

                    tzif = Tools.ZiGao(ZG);
                    // Unlike the creating constructor, stman is derived here from the Qbj text and
                    // the spacing, and reduced by 40 when the text contains '距梁边'. DS then uses
                    // the same formula as at creation.
                    stman = Tools.QiBuJu(Qbj, Jbz.jj1);
                    if (Regex.IsMatch(Qbj, "距梁边"))
                        stman = stman - 40;
                    DS = (int)(((Ept - Spt).Length - stman * 2) / Jbz.jj1 + 2.001 - EMenu.Current.Gssr);
                }
            }
            catch (System.Exception e) { Tools.WorkingEditor.WriteMessage(e.Message); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetSpecialGangJ(string cgj)
        {
            string t = ""; string[] rpj;
            // An empty LJ_LiJin menu value returns an empty string, which makes the creating
            // constructor stop. Otherwise that menu value is the fallback spec.
            if (EQiangMenu.Current.LJ_LiJin != "")
            {
                t = EQiangMenu.Current.LJ_LiJin;
                // A key shorter than 2 characters in the '集中标' mode is replaced by the first table
                // key containing '集中标' or '原位标'.
                if (cgj.Length < 2 && QiangJiSuan.dic_Qiang_Key == "集中标") foreach (var s in EQiangMenu.Current.QiangBiaoData.Keys) if (s.Contains("集中标") || s.Contains("原位标")) { cgj = s; break; }
                // ShangJie and XiaCha start from menu defaults. A matching table row overrides the
                // spec with column 3, and each lap text with column 6 or 7 when that column is
                // non-empty.
                ShangJie = EQiangMenu.Current.LJ_ShangJie; XiaCha = EQiangMenu.Current.LJ_XiaCha;
                if (cgj != "" && EQiangMenu.Current.QiangBiaoData.TryGetValue(cgj, out rpj))
                {
                    rpj = EQiangMenu.Current.QiangBiaoData[cgj]; t = rpj[3];
                    if (rpj[6] != null && rpj[6] != "") XiaCha = rpj[6]; else XiaCha = EQiangMenu.Current.LJ_XiaCha;
                    if (rpj[7] != null && rpj[7] != "") ShangJie = rpj[7]; else ShangJie = EQiangMenu.Current.LJ_ShangJie;
                }
            }
            return t;
        }
        /// <summary>
        /// 修改连接区钢筋属性
        /// </summary>
        /// <param name="t"></param>
        /// <param name="newjs"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ChangeGangJin(int t, GangJinS newjs)
        {
            // Zero values in newjs mean the old value is kept: the grade and both diameters are
            // replaced only when zj1 is positive, and the spacing only when jj1 is positive.
            if (newjs.zj1 > 0) { Jbz.jb = newjs.jb; Jbz.zj1 = newjs.zj1; Jbz.zj2 = newjs.zj2; }
            if (newjs.jj1 > 0) Jbz.jj1 = newjs.jj1;
            // -1 advances the line color one step in GetLiJin's cycle and rewrites the XData.
            GetLiJin(-1);
        }
        /// <summary>
        /// 修改字高
        /// </summary>
        /// <param name="newzif"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ChangeZiGao(string newzif)
        {
            ZG = newzif;
            // Only ZG and the XData change; -2 leaves the color as it is.
            GetLiJin(-2);
        }

        /// <summary>
        /// 修改标注信息
        /// </summary>
        /// <param name="q"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void CopyBiaoZhuTo(Q_LiJin q)
        {
            // Copies the annotation texts and lengths only. Jbz, DS, JS, BH and the label offset
            // stay as they are on q, and q's XData is not written here.
            q.PJ = PJ; q.Qbj = Qbj; q.ShangJie = ShangJie; q.XiaCha = XiaCha; q.XCCD = XCCD; q.Jtcd = Jtcd; q.BZ = BZ; q.ZG = ZG;
        }

        /// <summary>
        /// 添加夹点
        /// </summary>
        /// <param name="grips"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void AddGrips(GripDataCollection grips)
        {
            Point3d m1 = Tools.MidPoint(Spt, Ept);
            Vector3d v1 = Tools.RotateLeft90((Ept - Spt).GetNormal());//中点垂线
            // The single grip, tagged 'Double', sits at the label position: the midpoint plus the
            // offset `to`, moved 1.5 text heights along the left perpendicular. tzif must already
            // be set.
            grips.Add(new EGrip("Double", "", m1 + to + v1 * tzif[1].TextSize * 1.5));
        }

        /// <summary>
        /// 修改用to移动标记的地方
        /// </summary>
        /// <param name="grips"></param>
        /// <param name="offset">to偏移量</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void MoveGrips(GripDataCollection grips, Vector3d offset)
        {
            foreach (GripData gd in grips)
            {
                // Only the 'Double' grip moves the label. The candidate offset is the current one
                // plus the drag offset.
                if (gd is EGrip && (gd as EGrip).Tag == "Double")
                {
                    Point3d m1 = Tools.MidPoint(Spt, Ept); Point3d m2 = m1 + to + offset;
                    Vector3d v2 = m2 - m1; double l1 = v2.Length; v2 = Spt - Ept;
                    if (l1 < v2.Length)//保证to偏移不会大于线长
                    {
                        // Example: on a 1000-long line, a candidate offset of length 1200 fails
                        // the test and `to` keeps its value; one of length 600 is stored and
                        // written to XData at once.
                        to = m2 - m1;
                        SaveXData();
                    }
                }
            }
        }

        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="wd"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool WorldDraw(WorldDraw wd) { return WorldDrawOrNot(wd, null); }

        /// <summary>
        /// Passing a collection makes WorldDrawOrNot add Circle and text entities to it instead of
        /// drawing them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void CollectEntities(DBObjectCollection db) { WorldDrawOrNot(null, db); }
        /// <summary>
        /// Whether to draw through wd or collect into DB is decided by DB being null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WorldDrawOrNot(WorldDraw wd, DBObjectCollection DB = null)//以wd=null表示收集db不绘制
        {
            Vector3d v1 = Ept - Spt; v1 = v1.GetNormal();
            // Bars run from stman inside the start to stman inside the end, and hpt advances by
            // the spacing.
            Point3d hpt = Spt.Add(v1 * (double)stman); Point3d ept = Ept.Add(-v1 * (double)stman);
            for (int i = 0; i < DS; i++)
            {
                // Once hpt has passed ept, the direction to ept turns back (angle near π, above 3
                // radians), so the remaining bars are pinned at ept. Example: length 1000, stman
                // 50, jj1 200 and DS 6 give circles at 50, 250, 450, 650 and 850; the sixth, which
                // would fall at 1050, is placed at 950.
                Vector3d t1 = ept - hpt; t1 = t1.GetNormal(); if (t1.GetAngleTo(v1) > 3) hpt = ept;
                // Each bar is a circle of radius 20 in the XY plane.
                if (DB == null) wd.Geometry.Circle(hpt, 20, Vector3d.ZAxis); else DB.Add(new Circle(hpt, Vector3d.ZAxis, 20));
                hpt = hpt.Add(v1 * Jbz.jj1);
            }
            // The label is drawn only when a diameter is set (zj1 above 0).
            if (Jbz.zj1 > 0)
            {
                Point3d mpt = Tools.MidPoint(Spt, Ept);
                // The label reads: BH followed by '号梁' when BH is set, the bar count DS, the spec
                // symbol, the staggered-lap phrase, JS, then BZ.
                string wenz = "" + (BH.Length <= 0 ? "" : BH + "号梁 ") + DS + Jbz.ToSymbolString(true) + " 筋分两批错开搭接 "
                              + JS + BZ;
                // \P is the MText paragraph break, so the selected lap text goes on its own line.
                // Other LJ_XSXX values add nothing.
                if (EQiangMenu.Current.LJ_XSXX == LJ_XSXX.上接) wenz += "\\P" + ShangJie;
                else if (EQiangMenu.Current.LJ_XSXX == LJ_XSXX.下插) wenz += "\\P" + XiaCha;
                else if (EQiangMenu.Current.LJ_XSXX == LJ_XSXX.上接与下插) wenz += "\\P" + ShangJie + "\\P" + XiaCha;
                // The text is centered at the midpoint plus `to` and aligned with the line
                // direction.
                LText ltext = new LText(mpt + to, wenz, v1, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                // tzif is filled here when it is missing, for example on lines read from XData
                // older than version 5.
                if (tzif == null) tzif = Tools.ZiGao(ZG);
                if (DB == null) ltext.DrawText(wd, tzif[1], 10); else ltext.AddToCollection(DB, tzif[1], 10);
            }
            return true;
        }
        /// <summary>
        /// 根据接筋信息输出接筋钢筋集合
        /// </summary>
        /// <param name="LJT"></param>
        /// <param name="wumg"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ExportJieJin(ArrayList LJT, QiangExport wumg)
        {
            // Upper laps are exported only when the export options request them and ShangJie has
            // at least 3 characters. They are parsed with b true and written without the
            // reverse-direction tags.
            if (wumg.SJGJ)
            {
                if (ShangJie.Length >= 3)
                {
                // ParseJieJin uses this object's Zsl1, Jcd, Zjc, Jscd, Znum, Yjie, Zma, Yma and
                // possibly BZ as scratch, so afterwards they hold the last parsed row.
                List<Q_LiJin> A1 = ParseJieJin(ShangJie, true);

                // By default every row gets DS*JS bars. When the first parsed row is kind 1 or 2
                // (rows with second lengths), GetDaoCounts splits DS across the slots instead.
                int[] dao = new int[1] { DS * JS };
                if (A1.Count > 0 && A1[0].Zsl1 != 0 && A1[0].Zsl1 != 3)
                    dao = GetDaoCounts(A1.Count);
                OutputJieJin(LJT, A1, dao, false, false);
                }
            }
            // Lower laps depend on the QiangJiSuan.CJ flag. They are parsed with b false, marked
            // as inserted (d true), and take IsKouJian for the '到离端25+' prefix.
            if (QiangJiSuan.CJ)
            {
                if (XiaCha.Length < 3) return;
                List<Q_LiJin> A = ParseJieJin(XiaCha, false);

                int[] dao = new int[1] { DS * JS };
                if (A.Count > 0 && A[0].Zsl1 != 0 && A[0].Zsl1 != 3)
                    dao = GetDaoCounts(A.Count);
                OutputJieJin(LJT, A, dao, true, wumg.IsKouJian);
            }
        }
        /// <summary>
        /// 生成接筋并进行信息输出
        /// </summary>
        /// <param name="LJT"></param>
        /// <param name="ljt"></param>
        /// <param name="dao"></param>
        /// <param name="d"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OutputJieJin(ArrayList LJT, List<Q_LiJin> ljt, int[] dao, bool d = false, bool e = false)
        {
            // With two rows and two diameters in the first, the first row keeps zj1 and the second
            // takes zj2 as its only diameter. This edits the cloned rows, not this.Jbz.
            if (ljt.Count > 1 && ljt[0].Jbz.zj2 > 0)
            {
                ljt[0].Jbz.zj2 = 0;
                ljt[1].Jbz.zj1 = ljt[1].Jbz.zj2;
                ljt[1].Jbz.zj2 = 0;
            }
            for (int i = 0; i < ljt.Count; i++)
            {
                // For two rows, when d is false, or when d is true and the first row is kind 3,
                // the total DS*JS is halved and the first row takes the larger half. Example:
                // DS*JS = 7 gives (int)(3.5+0.51) = 4 and (int)(3.5+0.01) = 3.
                if (ljt.Count == 2) if (!d || d && ljt[0].Zsl1 == 3) dao = new int[1] { (int)(DS * JS / 2f + (i == 0 ? 0.51 : 0.01)) };//接筋有两排时道数减半输出
                // A row still holding two diameters is written twice, splitting each count the
                // same way: 5 becomes 3 for zj1 and 2 for zj2. The row's zj1 is overwritten before
                // the second entry.
                if (ljt[i].Jbz.zj2 > 0)
                {
                    int[] t = new int[dao.Length];
                    for (int ii = 0; ii < dao.Length; ii++) t[ii] = (int)(dao[ii] / 2f + 0.51f);
                    AddJieJinInfo(LJT, ljt[i], t, d, e);

                    ljt[i].Jbz.zj1 = ljt[i].Jbz.zj2;
                    for (int ii = 0; ii < dao.Length; ii++) t[ii] = (int)(dao[ii] / 2f + 0.01f);
                    AddJieJinInfo(LJT, ljt[i], t, d, e);
                }
                else AddJieJinInfo(LJT, ljt[i], dao, d, e);
            }
        }
        /// <summary>
        /// 输出接筋信息
        /// </summary>
        /// <param name="LJT"></param>
        /// <param name="lkj"></param>
        /// <param name="DAO"></param>
        /// <param name="XCnei"></param>
        /// <param name="XCfangxiang"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddJieJinInfo(ArrayList LJT, Q_LiJin lkj, int[] DAO, bool XCnei = false, bool XCfangxiang = false)
        {
            // Each Hashtable is one export row with the keys 'gangj', 'num', 'colum' and 'zh',
            // plus 'length', 'length2' and 'annopara' when there is data for them.
            Hashtable temp = new Hashtable();//用于批量输出
            temp.Add("gangj", lkj.Jbz.jb + lkj.Jbz.zj1.ToString());
            // Kind 1 uses DAO[0] and kind 2 uses DAO[3], times JS; other rows with DAO take DAO[0]
            // as a finished count. The DAO-null branches use DS*JS, halved by integer division for
            // kind 3, and that branch also raises this object's DS by one when JS is 1 and DS is
            // odd. fs multiplies every case.
            if (lkj.Zsl1 == 1 && DAO != null) temp.Add("num", DAO[0] * JS * fs);
            else if (lkj.Zsl1 == 2 && DAO != null) temp.Add("num", DAO[3] * JS * fs);
            else if (DAO != null) temp.Add("num", DAO[0] * fs);
            else if (lkj.Zsl1 == 3) { temp.Add("num", DS * JS / 2 * fs); if (JS == 1 && DS % 2 > 0) DS = DS + 1; }
            else temp.Add("num", DS * JS * fs);

            // The left length goes out as GetLengthArray's array when Znum has more than one
            // character or a left joint type is set.
            if (lkj.Znum.Length > 1 || lkj.Zma.Length > 0) temp.Add("length", GetLengthArray(lkj.Znum, lkj.Zma));//输出表达式

            // 'colum' carries the Zjc tag when it is longer than 6 characters, otherwise the
            // rounded lap length Jcd.
            temp.Add("colum", lkj.Zjc.Length > 6 ? lkj.Zjc : lkj.Jcd.ToString());

            if (lkj.Yjie.Length > 1 || lkj.Yma.Length > 0) temp.Add("length2", GetLengthArray(lkj.Yjie, lkj.Yma));

            // The 'zh' text starts with BH and the '@' spacing. Inserted bars with IsKouJian get
            // the '到离端25+' prefix, and BZ is appended. Inserted bars also get a '方向相反' tag, plus
            // the XCCD start distance when it is above 50.
            string str_PJ = lkj.BH + "@" + lkj.Jbz.jj1;
            if (XCnei && XCfangxiang) str_PJ = "到离端25+" + str_PJ;
            if (lkj.BZ != "") str_PJ = str_PJ + lkj.BZ;
            if (XCnei)
            {
                string[] Q1 = { "方向相反" }; temp.Add("annopara", Q1);
                if (lkj.XCCD > 50) str_PJ = str_PJ + " 起步距" + lkj.XCCD;
            }
            if (str_PJ != "") temp.Add("zh", str_PJ);
            LJT.Add(temp);

            // A nonzero Jscd adds a second entry for the row: kind 1 uses DAO[1], kind 2 uses
            // DAO[2], times JS; other rows use DS*JS. Its start distance for inserted bars is
            // fixed at 25.
            if (lkj.Jscd != 0)
            {
                Hashtable temp1 = new Hashtable();
                temp1.Add("gangj", lkj.Jbz.jb + lkj.Jbz.zj1.ToString());
                if (lkj.Zsl1 == 1 && DAO != null) temp1.Add("num", DAO[1] * JS * fs);
                else if (lkj.Zsl1 == 2 && DAO != null) temp1.Add("num", DAO[2] * JS * fs);
                else temp1.Add("num", DS * JS * fs);
                temp1.Add("colum", lkj.Jscd.ToString());
                if (lkj.Yjie.Length > 1 || lkj.Yma.Length > 0) temp1.Add("length", GetLengthArray(lkj.Yjie, lkj.Yma));
                string str_PJ2 = "@" + lkj.Jbz.jj1;
                if (lkj.BZ != "") str_PJ2 = str_PJ2 + lkj.BZ;
                if (XCnei && XCfangxiang) str_PJ2 = "到离端25+" + str_PJ2;
                if (XCnei) { string[] Q2 = { "方向相反" }; temp1.Add("annopara", Q2); str_PJ2 = str_PJ2 + " 起步距25"; }
                if (str_PJ2 != "") temp1.Add("zh", str_PJ2);
                LJT.Add(temp1);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal Q_LiJin CloneJieJin()
        {
            // Snapshot of the current parse state. Jbz goes through CopyTo into the clone's
            // separate GangJinS, so OutputJieJin's diameter edits on a clone act on that object.
            // stman, fs, the offset and the line are not copied and keep the default constructor's
            // values.
            Q_LiJin temp = new Q_LiJin();
            temp.BH = BH;
            temp.PJ = PJ; temp.Qbj = Qbj; temp.XiaCha = XiaCha; temp.ShangJie = ShangJie; temp.XCCD = XCCD; temp.Jtcd = Jtcd; temp.BZ = BZ; temp.ZG = ZG;
            temp.DS = DS; temp.JS = JS; Jbz.CopyTo(temp.Jbz); temp.Zsl1 = Zsl1;
            temp.Jcd = Jcd; temp.Zjc = Zjc; temp.Jscd = Jscd;
            temp.Znum = Znum; temp.Yjie = Yjie; temp.Zma = Zma; temp.Yma = Yma;
            return temp;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal SteelShape ToSteelShape()
        {
            // Builds a single-count SteelShape from the spec, with the spacing as the remark and
            // the left and right length texts and joint types.
            SteelShape temp = new SteelShape();
            Jbz.CopyTo(temp.JbZj);
            temp.SL = 1; temp.ZG = ""; temp.SPJType = ""; temp.BZ = "间距" + Jbz.jj1;
            temp.Zwz = Znum; temp.Ywz = Yjie; temp.LDbJT = Zma; temp.RDbJT = Yma;
            return temp;
        }
        /// <summary>
        /// 根据接筋文字信息解析成Q_LiJin对象
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal List<Q_LiJin> ParseJieJin(string a, bool b = false)
        {
            List<Q_LiJin> list = new List<Q_LiJin>();
            // Lap text is split on \P paragraph breaks, the 'PX' and '\X' markers, and spaces.
            // Each remaining token becomes one row.
            string[] nums = a.Split(new string[] { "\\P", "PX", " ", "\\X" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < nums.Length; i++)
            {
                // Scratch fields are reset for each token because ParseLengthInfo and
                // NormalizeExpression fill them and CloneJieJin snapshots them at the end of the
                // iteration.
                Zsl1 = 0; Zjc = ""; Jscd = 0; Znum = ""; Yjie = ""; Zma = ""; Yma = "";
                string temp = System.Text.RegularExpressions.Regex.Match(nums[i], @"\(.*?\)").Value;
                // A bracketed part longer than 4 characters, brackets included, sets Jscd; with
                // 'n+x' it also sets the right length x. Example: '(300+200)' gives Jscd 300 and
                // Yjie '200', while a part such as '(12)' stays in the token.
                if (temp.Length > 4)
                {
                    nums[i] = nums[i].Replace(temp, "");
                    temp = temp.Substring(1, temp.Length - 2);
                    if (temp.Contains("+"))
                    {
                        string[] pp = temp.Split('+');
                        Jscd = int.Parse(pp[0]); Yjie = pp[1];
                    }
                    else Jscd = int.Parse(temp);
                }
                // Tokens containing '-' are split on '+': two parts are left/lap or lap/right, and
                // three parts are left, lap and right. Tokens without '-' are a single lap length
                // in mode 2.
                if (nums[i].Contains("-"))
                {
                    string[] nhs = nums[i].Split('+');
                    // With two parts and b still false, the first digit runs are compared.
                    // Example: '-1200+500' gives 500*2 = 1000 < 1200, so 1200 goes to Jcd and 500
                    // to Yjie; '-500+1300' keeps b false, so 500 goes to Znum and 1300 to Jcd.
                    // Once set, b stays true for later tokens.
                    if (nhs.Length == 2 && !b)
                    {
                        int num1 = int.Parse(Regex.Match(nhs[0], @"\d+").Value);
                        int num2 = int.Parse(Regex.Match(nhs[1], @"\d+").Value);
                        if (num2 * 2 < num1) { b = true; }
                    }
                    ParseLengthInfo(nhs[0], b && nhs.Length != 3 ? 2 : 1);
                    if (nhs.Length == 2)
                    {
                        int num = !b ? 2 : 3;
                        ParseLengthInfo(NormalizeExpression(nhs[1], num), num);
                    }
                    else if (nhs.Length > 2) { ParseLengthInfo(nhs[1], 2); ParseLengthInfo(NormalizeExpression(nhs[2], 3), 3); }
                }
                else ParseLengthInfo(NormalizeExpression(nums[i], 2), 2);
                list.Add(CloneJieJin());
            }
            // Row kinds: two rows that both have Jscd are 1 and 2, and a single row with Jscd is
            // 1. Two rows without that pair are both 3, and anything else stays 0.
            if (list.Count == 2 && list[0].Jscd != 0 && list[1].Jscd != 0) { list[0].Zsl1 = 1; list[1].Zsl1 = 2; }//双排
            else if (list.Count == 1 && list[0].Jscd != 0) list[0].Zsl1 = 1;
            else if (list.Count == 2) { list[0].Zsl1 = 3; list[1].Zsl1 = 3; }
            return list;
        }
        /// <summary>
        /// 按接筋排数分配各排的道数
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int[] GetDaoCounts(int a)
        {
            // Deals DS bar positions into four slots, read by AddJieJinInfo as: 0 and 1 for the
            // main and second length of row 1, 3 and 2 for those of row 2.
            int[] daoCounts = new int[4];
            if (a == 2)
            {
                // Two rows repeat the slot pattern 0,2,1,3,1,2 over each six positions. Example:
                // DS 8 gives slots [2,2,3,1].
                for (int i = 0; i < DS; i++)
                {
                    if (i % 6 == 0) daoCounts[0]++;
                    if (i % 6 == 1) daoCounts[2]++;
                    if (i % 6 == 2) daoCounts[1]++;
                    if (i % 6 == 3) daoCounts[3]++;
                    if (i % 6 == 4) daoCounts[1]++;
                    if (i % 6 == 5) daoCounts[2]++;
                }
            }
            else if (a == 1)
            {
                // One row repeats 0,1,1, so a third of the bars go to the main length. Example: DS
                // 7 gives [3,4,0,0]. Any other row count leaves all slots at zero.
                for (int i = 0; i < DS; i++)
                {
                    if (i % 3 == 0) daoCounts[0]++;
                    if (i % 3 == 1) daoCounts[1]++;
                    if (i % 3 == 2) daoCounts[1]++;
                }
            }
            return daoCounts;
        }

        /// <summary>
        /// 整理接筋表达式
        /// </summary>
        /// <param name="d"></param>
        /// <param name="ljyt"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal string NormalizeExpression(string d, int ljyt)
        {
            // A leading '-', '=' or '+' makes the result start with an extra '+' in front of the
            // unchanged text ('-500' becomes '+-500'), and any 'P+' pieces are removed.
            string fu = Regex.IsMatch(d, @"^[-=+]") ? "+" : "";//标注符号 
            if (fu == "+") d = d.Replace("P+", "");
            if (ljyt == 2)
            {
                // In mode 2, a trailing joint code such as 'a-b' (letters a to f around a sign)
                // sets the left and right joint names; without a match, both names come from an
                // empty code. The names, not the codes, are then removed from d.
                Match m = Regex.Match(d, @"(?<q1>[a-f])(?<c1>[-=+])(?<q2>[a-f])$");
                Zma = Jietou.GetJieTouName(m.Groups["q1"].Value);
                Yma = Jietou.GetJieTouName(m.Groups["q2"].Value);

                if (Zma.Length > 0) d = d.Replace(Zma, "");
                if (Yma.Length > 0) d = d.Replace(Yma, "");
            }
            // Outside mode 1, a trailing pattern of 2–3 digits, a space and an '@' spacing is
            // moved from d into BZ.
            if (ljyt != 1 && Regex.IsMatch(d, @"(?<ce>[^@])(?<a>\d{2,3})(?<c>[ ])(?<jj>@\d{2,3})"))
            {
                BZ = Regex.Match(d, @"\d{2,3}([ ])(\@\d{2,3})$").Value;
                d = d.Replace(BZ, "");
            }
            return fu + d;
        }
        /// <summary>
        /// 解析长度与接头类型
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ParseLengthInfo(string a, int b)
        {
            string str;
            // Without '#', the first 2–4 digit number is the length. A letter code after it, with
            // an optional comma and sign, sets the left joint type unless one is already set or
            // this is the right length (mode 3). Example: '1300,c' gives 1300 and the code 'c'.
            if (!Regex.IsMatch(a, @"\#"))//正常数据处理
            {
                Match match = Regex.Match(a, @"[=+-]{0,1}(?<shuzi>\d{2,4})(?<fh>\,{0,1})(?<ma>[a-zA-Z][=+-]{0,1}[a-zA-Z]{0,1})?([+=-])?");
                if (b != 3 && Zma.Length == 0)
                    Zma = Jietou.GetJieTouName(match.Groups["ma"].Value);
                str = match.Groups["shuzi"].Value;
            }
            else str = a;
            // Mode 2 is the lap length, rounded by Tools.ceiling with a step of 5, plus any ',#'
            // type tag kept in Zjc. Mode 1 is the left length Znum and mode 3 the right length
            // Yjie, both kept as text.
            if (b == 2)
            {
                Jcd = CADDraw.Tool.Tools.ceiling(int.Parse(str), 5);
                if (Regex.IsMatch(a, @"\,\#"))
                {
                    Zjc = Regex.Match(a, @"\,\#(?<type>[=+-]{0,1}[a-z]{1}[=+-]{0,1}[a-z]{0,1})\b").Value;
                }
            }
            else if (b == 1) Znum = str;
            else if (b == 3) Yjie = str;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string[] GetLengthArray(string str, string rd)
        {
            string[] shuz = null; int hf = 0;
            // Joint types other than '压筋' and '切筋' take an extra last slot. A length longer than
            // one character gives a direction word ('反' when it starts with '-', which is then
            // stripped, otherwise '正') followed by the number. Example: '-500' with no joint gives
            // ['反', '500'].
            if (rd.Length > 0 && rd != "压筋" && rd != "切筋") hf = 1;
            if (str.Length > 1)
            {
                shuz = new string[2 + hf];
                if (str[0] == '-') { shuz[0] = "反"; str = str.Substring(1); }
                else shuz[0] = "正";
                shuz[1] = str;
            }
            if (hf > 0)
            {
                string rs = rd;
                // The joint name goes in the last slot; the first Replace renames '(双层大直径钢筋)' to
                // '(双层筋大直径)'.
                if (Regex.IsMatch(rs, @"\(双层大直径钢筋\)"))
                    rs = rs.Replace("(双层大直径钢筋)", "(双层筋大直径)").Replace("(双层大直径)", "(双层大直径钢筋)");
                // When the joint text holds a signed number and a length is present, a '+' is put
                // in front of it, or its leading '-' is dropped when it has one.
                if (Regex.IsMatch(rd, @"(?<jie>[-=+])(?<num>\d{2}.\d{2,5}\b)") && str.Length > 1 && str[0] != '-') rs = rs[0] != '-' ? "+" + rs : rs.Substring(1);
                if (shuz != null) shuz[shuz.Length - 1] = rs;
                else shuz = new string[] { rs };
            }
            // The result is null when there is neither a length nor an extra joint slot.
            return shuz;
        }
        /// <summary>
        /// 判断两对象的接筋标注是否一致
        /// </summary>
        /// <param name="q"></param>
        /// <param name="dif"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool IsSameBiaoZhu(Q_LiJin q, bool dif)
        {
            // Equal spec, DS and JS are required, plus equal ShangJie when dif is false or equal
            // XiaCha when dif is true. The other lap text, BZ and BH are not compared.
            if (!q.Jbz.Equal(Jbz) || q.DS != DS || q.JS != JS || (!dif && q.ShangJie != ShangJie || dif && q.XiaCha != XiaCha)) return false;
            return true;
        }
    }
}
