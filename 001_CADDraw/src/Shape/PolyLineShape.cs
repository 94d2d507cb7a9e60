/*
 * Models a polyline-based steel shape, built either from a point collection with bulges or from an
 * existing AutoCAD Polyline plus its extended data. Each vertex is kept as a PolyVector that holds
 * its bulge, a SuoChi value and a list of joints. SaveXData and the Version-dependent readers
 * share one xdata layout, and UpdatePolyline writes that layout back onto the entity and may
 * recolor it; several editing methods (ExtendAt, UpdateQuantity, SetJietouType, grip moves, SetZG,
 * TransformRange) finish by calling it. WorldDraw either draws into a WorldDraw context or
 * collects entities into a DBObjectCollection, and AddTableRow turns the same vertex data into a
 * Hashtable row. The longest segment sets startPoint and endPoint, which label placement, grips
 * and extension all rely on.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CADDraw.Shape
{
    public class PolyLineShape : SteelShape
    {
        /// <summary>
        /// Layout version written by SaveXData; stored data with a higher version is refused on
        /// load, and versions 2 and 3 go through Setxdata.
        /// </summary>
        int VERSION = 3;
        /// <summary>
        /// Entity this shape reads from and writes xdata to; UpdatePolyline builds a separate new
        /// polyline instead when this is null or a rebuild is asked for.
        /// </summary>
        public Polyline mPoly;
        /// <summary>
        /// One entry per polyline vertex, in vertex order; IsSameShape, CopyShape and ExtendAt
        /// index it in step with mPoly's vertices.
        /// </summary>
        public List<PolyVector> vectors;
        /// <summary>
        /// Unit vector from endPoint back toward startPoint, set by the Polyline constructor; DText
        /// and AddTableRow use its angle to decide when text and end labels flip.
        /// </summary>
        public Vector3d vector3;
        public Vector2d vector2;
        internal Point3d startpt;
        /// <summary>
        /// Index of the first vertex of the longest segment; ExtendAt compares the hit vertex
        /// against it to choose which end to move.
        /// </summary>
        internal int startId;
        /// <summary>
        /// Becomes true once any loaded vertex has a nonzero SuoChi (versions 1 to 3); IsSameShape
        /// then compares SuoChi for two-vertex shapes.
        /// </summary>
        internal bool hasSuochi;
        /// <summary>
        /// Static, so it is shared by every instance: it limits the too-new-version message box to
        /// three showings across all loads.
        /// </summary>
        static int TS = 0;

        public PolyLineShape()
        {
            this.vectors = new List<PolyVector>();
        }
        /// <summary>
        /// pts and b run in parallel: b[i] is the bulge of the segment that starts at pts[i], so b
        /// needs at least pts.Count entries.
        /// </summary>
        public PolyLineShape(Point3dCollection pts, List<double> b)
        {
            this.vectors = new List<PolyVector>();
            mPoly = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            for (int i = 0; i < pts.Count; i++)
            {
                mPoly.AddVertexAt(i, pts[i].ToPoint2d(), b[i], 0, 0);
            }
            if (pts.Count > 1)
            {
                // Seeds startPoint and endPoint with the first segment; the loop below replaces
                // them only with a strictly longer one, so on a tie the earlier segment wins.
                startPoint = pts[0]; ; endPoint = pts[1];
                double l = (endPoint - startPoint).Length;
                for (int i = 0; i < pts.Count; i++)
                {
                    this.vectors.Add(new PolyVector(pts[i], b[i]));
                    // Segment 0 is already the seed, so comparison starts with the segment from
                    // vertex 1 to vertex 2. Example: (0,0),(100,0),(100,300) gives 300 > 100, so
                    // startPoint becomes (100,0) and endPoint (100,300).
                    if (i > 1)
                    {
                        if ((pts[i] - pts[i - 1]).Length > l)
                        {
                            l = (pts[i] - pts[i - 1]).Length;
                            startPoint = pts[i - 1]; ; endPoint = pts[i];
                        }
                    }
                }
            }
            // The prefixes "YBH^" and "ZBH^" are stripped wherever they appear in the menu value
            // before it is stored.
            BH = EMenu.Current.Bh.Replace("YBH^", "").Replace("ZBH^", "");
            JbZj = new GangJinS(EMenu.Current.Ggjj);
            if (EMenu.Current.yccds.Count > 0)
            {
                EMenu.Current.yccds.Clear();
            }
            // Called last so that it sees the completed vectors list and the properties set above.
            Jietou.ComputeJt_pl(this, false, false);
        }

        /// <summary>
        /// xData is read by position: index 1 holds ShapeType and index 2 the layout version, and
        /// the meaning of the later slots depends on that version.
        /// </summary>
        public PolyLineShape(Autodesk.AutoCAD.DatabaseServices.Polyline p, TypedValue[] xData)
        {
            this.vectors = new List<PolyVector>();
            try
            {
                int k = 0;
                double maxL = 0;
                // Finds the longest segment by chord length. k is its end vertex, and strict >
                // keeps the earliest one on ties. With fewer than two vertices k stays 0 and
                // startId becomes -1.
                for (int i = 1; i < p.NumberOfVertices; i++)
                {
                    var l = (p.GetPoint3dAt(i) - p.GetPoint3dAt(i - 1)).Length;
                    if (l > maxL)
                    {
                        maxL = l;
                        k = i;
                    }
                }
                startId = k - 1;
                startPoint = p.GetPoint3dAt(startId);
                endPoint = p.GetPoint3dAt(k);
                // Points from endPoint back to startPoint. Example: start (0,0) and end (100,0)
                // give vector2 = (-1,0).
                vector2 = ((startPoint.ToPoint2d() - endPoint.ToPoint2d()).GetNormal());
                vector3 = vector2.ToVector3d();
                mPoly = p;
                startpt = p.StartPoint;
                ShapeType = (short)xData[1].Value;
                Version = (short)xData[2].Value;
                if (Version > 1)
                {
                    // Data written by a newer layout is not parsed. The constructor returns before
                    // any properties or textStyles are set, and WorldDraw later fills textStyles
                    // when it is still null.
                    if (Version > VERSION)
                    {
                        if (TS < 3)
                        {
                            MessageBox.Show("已è¶'出本程序功能范围，请用新版打开该图件", "帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            TS++;
                        }
                        return;
                    }
                    else
                    {
                        Setxdata(p, xData);
                    }
                }
                else
                {
                    // Versions 0 and 1 keep a shorter layout: slots 3 to 7 are common, and the
                    // per-vertex data starts at 11 for version 0 and at 17 for version 1.
                    BH = (string)xData[3].Value;
                    SL = (int)xData[4].Value;
                    ZG = (string)xData[5].Value;
                    LDbJT = (string)xData[6].Value;
                    RDbJT = (string)xData[7].Value;
                    if (Version == 0)
                    {
                        SPJType = (string)xData[8].Value;
                        JbZj = new GangJinS((string)xData[9].Value);
                        vectors.Clear();
                        int n = (int)xData[10].Value;
                        int m = 11;
                        // Each vertex takes a SuoChi slot, then a joint count n1, then n1 point
                        // slots, so m advances by 2 + n1 for every vertex.
                        for (int i = 0; i < p.NumberOfVertices; i++)
                        {
                            Point3d pt = p.GetPoint3dAt(i);
                            double bulge = p.GetBulgeAt(i);
                            PolyVector v = new PolyVector(pt, bulge);
                            v.SuoChi = (int)xData[m].Value;
                            m++;
                            int n1 = (int)xData[m].Value;
                            m++;
                            for (int j = 0; j < n1; j++)
                            {
                                v.jietous.Add(new Jietou((Point3d)xData[m].Value, 0));
                                m++;
                            }
                            vectors.Add(v);
                        }
                    }
                    else if (Version == 1)
                    {
                        // Version 1 stores the two end texts as position/position/text triples in
                        // slots 8 to 13, left end first.
                        SetLegacyEndText((Point3d)xData[8].Value, (Point3d)xData[10].Value, (string)xData[12].Value, true);
                        SetLegacyEndText((Point3d)xData[9].Value, (Point3d)xData[11].Value, (string)xData[13].Value, false);
                        SPJType = (string)xData[14].Value;
                        JbZj = new GangJinS((string)xData[15].Value);
                        vectors.Clear();
                        int n = (int)xData[16].Value;
                        int m = 17;
                        for (int i = 0; i < p.NumberOfVertices; i++)
                        {
                            Point3d pt = p.GetPoint3dAt(i);
                            double bulge = p.GetBulgeAt(i);
                            PolyVector v = new PolyVector(pt, bulge);
                            v.SuoChi = (int)xData[m].Value;
                            if (v.SuoChi != 0 && !hasSuochi)
                            {
                                hasSuochi = true;
                            }
                            m++;
                            int n1 = (int)xData[m].Value;
                            m++;
                            for (int j = 0; j < n1; j++)
                            {
                                v.jietous.Add(new Jietou((Point3d)xData[m].Value, 0));
                                m++;
                            }
                            vectors.Add(v);
                        }
                    }
                }

                // Runs only when loading did not return early; any cast or index failure above
                // skips it and lands in the catch, which leaves the shape partly filled.
                textStyles = ZG.ZiGao();
            }
            catch (System.Exception ex)
            {
                // Failures are only reported on the editor's command line; the constructor still
                // completes, so callers get the partly filled object.
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Reads the version 2 and 3 layout that SaveXData writes: slots 3 to 14 are fixed, version
        /// 3 adds the two range points in 15 and 16, and per-vertex data follows.
        /// </summary>
        void Setxdata(Polyline a, TypedValue[] b)
        {
            BH = (string)b[3].Value;
            JbZj = new GangJinS((string)b[4].Value);
            Zwz = (string)b[5].Value;
            Ywz = (string)b[6].Value;
            LDbJT = (string)b[7].Value;
            RDbJT = (string)b[8].Value;
            // The end data is rebuilt from the two end texts and joint strings only after all four
            // have been read, because each call takes a pair of them.
            SetEndData(Zwz, LDbJT, true);
            SetEndData(Ywz, RDbJT, false);
            JYB = (Point3d)b[9].Value;
            SL = (int)b[10].Value;
            BZ = (string)b[11].Value;
            SPJType = (string)b[12].Value;
            ZG = (string)b[13].Value;
            Position = (int)b[14].Value;
            if (Version > 2)
            {
                Bjfw_s = (Point3d)b[15].Value;
                Bjfw_e = (Point3d)b[16].Value;
            }
            vectors.Clear();
            // Per-vertex data starts right after the fixed slots, at 17 when the range points are
            // present and at 15 when they are not.
            int m = Version > 2 ? 17 : 15;
            for (int i = 0; i < a.NumberOfVertices; i++)
            {
                Point3d pt = a.GetPoint3dAt(i);
                double bulge = a.GetBulgeAt(i);
                PolyVector v = new PolyVector(pt, bulge);
                // Vertices beyond the end of the stored data keep the default SuoChi and an empty
                // joint list. Once a vertex starts, its count and points are read without further
                // bounds checks.
                if (m < b.Length)
                {
                    v.SuoChi = (int)b[m].Value;
                    if (v.SuoChi != 0 && !hasSuochi)
                    {
                        hasSuochi = true;
                    }
                    m++;
                    int n1 = (int)b[m].Value;
                    m++;
                    for (int j = 0; j < n1; j++)
                    {
                        // Each stored point is the packed joint triple that SaveXData writes; it
                        // is passed to Jietou as it is.
                        v.jietous.Add(new Jietou((Point3d)b[m].Value));
                        m++;
                    }
                }
                vectors.Add(v);
            }
        }

        /// <summary>
        /// Appends the full version 3 layout to bs and sets ShapeType to 17 along the way. The
        /// order here must match Setxdata slot for slot. Codes 1000, 1010 and 1071 are the xdata
        /// string, point and 32-bit integer codes.
        /// </summary>
        public void SaveXData(List<TypedValue> bs)
        {
            ShapeType = 17;
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, ShapeType));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, VERSION));

            bs.Add(new TypedValue(1000, BH));
            bs.Add(new TypedValue(1000, JbZj.ToString()));

            bs.Add(new TypedValue(1000, Zwz));
            bs.Add(new TypedValue(1000, Ywz));
            bs.Add(new TypedValue(1000, LDbJT));
            bs.Add(new TypedValue(1000, RDbJT));

            bs.Add(new TypedValue(1010, JYB));
            bs.Add(new TypedValue(1071, SL));
            bs.Add(new TypedValue(1000, BZ));
            bs.Add(new TypedValue(1000, SPJType));
            bs.Add(new TypedValue(1000, ZG));
            bs.Add(new TypedValue(1071, Position));

            // The range points are always written, so anything saved here loads with Version 3 and
            // reads them back from slots 15 and 16.
            bs.Add(new TypedValue(1010, Bjfw_s));
            bs.Add(new TypedValue(1010, Bjfw_e));

            for (int i = 0; i < vectors.Count; i++)
            {
                bs.Add(new TypedValue(1071, vectors[i].SuoChi));
                bs.Add(new TypedValue(1071, vectors[i].jietous.Count));
                for (int j = 0; j < vectors[i].jietous.Count; j++)
                {
                    // Packs Distance2 into the bits above the low four and ORs in the Type value.
                    // Example: Distance2 300 and a Type of value 2 give (300 << 4) | 2 = 4802.
                    int m = (vectors[i].jietous[j].Distance2 << 4) | (byte)vectors[i].jietous[j].Type;
                    // Each joint becomes one point: X is the packed integer, Y the joint Length
                    // and Z its Distance.
                    bs.Add(new TypedValue(1010, new Point3d(m, vectors[i].jietous[j].Length, vectors[i].jietous[j].Distance)));
                }
            }
        }

        /// <summary>
        /// 由设计值初始化钢板属性
        /// </summary>
        /// <param name="hd">是否默认厚度</param>
        internal void setInfo(bool hd)
        {
            // An empty menu value leaves the current BH in place; otherwise the same prefixes are
            // stripped as in the point constructor.
            if (EMenu.Current.Bh != "")
            {
                BH = EMenu.Current.Bh.Replace("YBH^", "").Replace("ZBH^", "");
            }
            JbZj = new GangJinS(EMenu.Current.Ggjj);
            // A gs count inside the menu string is moved into SL and cleared from JbZj, so it is
            // not kept twice. If SL is still 0 it becomes 1.
            if (JbZj.gs > 0)
            {
                SL = JbZj.gs;
                JbZj.gs = 0;
            }
            if (SL == 0)
            {
                SL = 1;
            }
            LDbJT = EMenu.Current.LDbJT;
            RDbJT = EMenu.Current.RDbJT;
            // The end texts are copied only when hd is set and the menu text is longer than one
            // character; SetEndData then rebuilds each end from its text and joint string.
            if (hd)
            {
                if (EMenu.Current.Zwz.Length > 1)
                {
                    Zwz = EMenu.Current.Zwz;
                    SetEndData(Zwz, LDbJT, true);
                }
                if (EMenu.Current.Ywz.Length > 1)
                {
                    Ywz = EMenu.Current.Ywz;
                    SetEndData(Ywz, RDbJT, false);
                }
            }
        }

        /// <summary>
        /// 将图上属Polyline性赋设计值
        /// </summary> 
        /// <param name="l">总长</param>
        /// <param name="lh">左回</param>
        /// <param name="rh">右回</param>
        internal void setShape(int l, int lh = 0, int rh = 0)
        {
            // Works on the arc between vectors[0] and vectors[1], so at least two vectors must
            // exist. Quantity and BZ come from the current JbZj.jj1.
            BH = EBan.Current.BH_PB.Replace("YBH^", "").Replace("ZBH^", "");
            SL = Tools.GetQuantity(l, JbZj.jj1, Qbj);
            BZ = "方钢管壁厚 " + JbZj.jj1.ToString();
            // n is the default trim applied to an end whose lh or rh is 0. An all-digit BHC_DJ
            // replaces it directly. A value starting with "*" multiplies its first number by zj1,
            // so "*10" with zj1 = 20 gives 200 before ceiling(0).
            int n = 50;
            if (lh == 0 || rh == 0)
            {
                if (Regex.IsMatch(EBan.Current.BHC_DJ, @"^\d+$")) n = int.Parse(EBan.Current.BHC_DJ);
                else if (Regex.IsMatch(EBan.Current.BHC_DJ, @"^\*"))
                    n = ((double)int.Parse(Regex.Match(EBan.Current.BHC_DJ, @"\d+").Value) * JbZj.zj1).ceiling(0);
            }

            if (lh == 0)
            {
                // The start is moved first, and setpt also changes vectors[0].Bulge. The end move
                // below therefore works from the already moved start and the new bulge.
                vectors[0].Pt = setpt(n, vectors[0].Pt);
            }
            else
            {
                vectors[0].Pt = setpt(-DiJin.GetMRZZCD(lh.ToString(), JbZj.zj), vectors[0].Pt);
            }
            if (rh == 0)
            {
                vectors[1].Pt = setpt(-n, vectors[1].Pt);
            }
            else
            {
                vectors[1].Pt = setpt(DiJin.GetMRZZCD(rh.ToString(), JbZj.zj), vectors[1].Pt);
            }
        }


        /// <summary>
        /// Moves pt along the arc of the first segment by a chord of length l and widens or narrows
        /// that arc's bulge to match. A chord of length l on a circle of radius d spans
        /// 2·asin(l/2/d); with d = 1000 and l = 100, an is about 0.05 rad and the point rotates
        /// about 0.1 rad.
        /// </summary>
        Point3d setpt(int l, Point3d pt)
        {
            Point3d mpt = Tools.GetArcCenter(vectors[0].Pt.X, vectors[0].Pt.Y, vectors[1].Pt.X, vectors[1].Pt.Y, vectors[0].Bulge);
            var v = pt - mpt;
            double d = pt.DistanceTo(mpt);
            var an = Math.Asin(l / 2 / d);
            // 4·atan(bulge) is the included angle of the arc.
            var a = Math.Atan(vectors[0].Bulge) * 4;
            int k = 1;
            // k is -1 when the start moves with positive l or the end moves with negative l; in
            // those cases the included angle shrinks by 2|an|, and otherwise it grows by the same
            // amount.
            if ((pt == vectors[0].Pt && l > 0) || (pt == vectors[1].Pt && l < 0))
            {
                k = -1;
            }
            a += Math.Abs(an) * 2 * k;
            vectors[0].Bulge = Math.Tan(a / 4);
            // The rotation uses the signed an, so the sign of l sets which way the point travels
            // around the center.
            return mpt + v.RotateBy(an * 2, Vector3d.ZAxis);
        }

        /// <summary>
        /// a forces a fresh polyline built from vectors (also used when mPoly is null); that
        /// polyline is returned and not stored in mPoly. For b, -2 leaves color alone, -1 derives
        /// the next color from the current one, and any value of 0 or more is used as the color
        /// index.
        /// </summary>
        internal Polyline UpdatePolyline(bool a, int b)
        {
            Polyline p = mPoly; TypedValue[] xD;
            if (p == null | a)
            {
                p = new Polyline(vectors.Count);
                for (int i = 0; i < vectors.Count; i++)
                {
                    p.AddVertexAt(i, vectors[i].Pt.ToPoint2d(), vectors[i].Bulge, 0, 0);
                }
            }
            else if (b == -1)
            {
                // Steps through colors 1 to 6: the index is taken mod 7, then 6 wraps to 1, 4
                // jumps to 6 and the others add one. Example: 3 gives 4, 4 gives 6, 5 gives 6 and
                // 6 gives 1.
                b = p.ColorIndex % 7;
                b = b > 5 ? b - 5 : b != 4 ? b + 1 : b + 2;
            }
            List<TypedValue> tvs = new List<TypedValue>();
            // The entity's XData is replaced by the full layout from SaveXData on every call, so
            // any change to the shape's properties is saved here.
            SaveXData(tvs);
            xD = tvs.ToArray();
            ResultBuffer res = new ResultBuffer(xD);
            p.XData = res;
            // A given index is used only in the 循环色 mode; in any other mode that changes color,
            // the database's current color is applied.
            if (b > -2 && EMenu.Current.IsChangeColor != IsChangeColor.不改变)
            {
                if (b > -1 && EMenu.Current.IsChangeColor == IsChangeColor.循环色)
                    p.ColorIndex = b;
                else
                    p.Color = Tools.WorkingDocument.Database.Cecolor;
            }
            return p;
        }

        public override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd)
        {
            return WorldDraw(wd, null);
        }

        internal void WorldDraw(DBObjectCollection objs)
        {
            WorldDraw(null, objs);
        }

        /// <summary>
        /// Exactly one target is used: when objs is null everything is drawn through wd, and
        /// otherwise copies are added to objs and wd is not touched. Any exception is written to
        /// the editor and reported as false.
        /// </summary>
        bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd, DBObjectCollection objs = null)
        {
            try
            {
                if (textStyles == null)
                {
                    textStyles = ZG.ZiGao();
                }
                // A temporary polyline is built from vectors rather than mPoly, so drawing shows
                // the in-memory vertex data even before UpdatePolyline runs.
                Polyline p = new Polyline();
                for (int i = 0; i < vectors.Count; i++)
                {
                    p.AddVertexAt(i, vectors[i].Pt.ToPoint2d(), 0, 0, 0);
                    p.SetBulgeAt(i, vectors[i].Bulge);
                }
                // An end piece is attached only when that end's text or joint string is longer
                // than one character. AddTableRow later reads the vertices Duanbu adds as lying
                // before the first vector on the left and after the last vector on the right.
                if (Zwz.Length > 1 || LDbJT.Length > 1)
                {
                    Duanbu SteelShapeB = new Duanbu(leftLengths, leftAngle, leftEndType, LDbJT, true);
                    SteelShapeB.ShapeType = 17;
                    SteelShapeB.vector = vector2;
                    if (objs == null)
                        SteelShapeB.AddToPoly(p, wd, null);
                    else
                        SteelShapeB.AddToPoly(p, null, objs);
                }

                if (Ywz.Length > 1 || RDbJT.Length > 1)
                {
                    Duanbu SteelShapeB = new Duanbu(rightLengths, rightAngle, rightEndType, RDbJT, false);
                    SteelShapeB.ShapeType = 17;
                    SteelShapeB.vector = vector2;
                    if (objs == null)
                        SteelShapeB.AddToPoly(p, wd, null);
                    else
                        SteelShapeB.AddToPoly(p, null, objs);
                }
                // Width is set after the end pieces are attached, so it also covers their
                // segments.
                p.ConstantWidth = LineWidth;
                if (objs == null)
                    wd.Geometry.Polyline(p, 0, p.NumberOfVertices - 1);
                else
                    objs.Add((Polyline)p.Clone());

                for (int i = 0; i < vectors.Count - 1; i++)
                {
                    if (vectors[i].Bulge != 0)
                    {
                        // Joints on an arc are placed by walking around the arc center: each
                        // Distance2 is turned into an angle Distance2 / radius and added to the
                        // running angle. Example: Distance2 1000 on a radius of 2000 turns 0.5
                        // rad, clockwise when the bulge is negative.
                        if (vectors[i].jietous.Count > 0)
                        {
                            var c0 = vectors[i].Pt;
                            var c = Tools.GetArcCenter(vectors[i].Pt.X, vectors[i].Pt.Y, vectors[i + 1].Pt.X, vectors[i + 1].Pt.Y, vectors[i].Bulge);
                            var v1 = c0 - c;
                            for (int j = 0; j < vectors[i].jietous.Count; j++)
                            {
                                var r = vectors[i].jietous[j].Distance2 / (v1.Length * 2 * Math.PI);
                                double a1 = r * Math.PI * 2;
                                v1 = v1.RotateBy(a1 * (vectors[i].Bulge > 0 ? 1 : -1), Vector3d.ZAxis);
                                c0 = c + v1;
                                var nomal = v1.RotateBy(-Math.PI / 2, Vector3d.ZAxis);
                                var nomal1 = nomal.GetNormal();
                                // The joint's Distance text sits 500 units along the unit normal,
                                // opposite its direction, from the joint point, using text style
                                // 3.
                                var tow = c0 - nomal1 * 500;
                                var te = new LText(tow, vectors[i].jietous[j].Distance.ToString(), nomal1, TextHorizontalMode.TextMid, TextVerticalMode.TextBottom);
                                if (objs == null)
                                {
                                    vectors[i].jietous[j].Draw(wd, c0, nomal, LineWidth, null);
                                    te.DrawText(wd, textStyles[3], 2);
                                }
                                else
                                {
                                    vectors[i].jietous[j].Draw(null, c0, nomal, LineWidth, objs);
                                    te.AddToCollection(objs, textStyles[3], 2);
                                }
                            }
                        }
                        // Arc segments never reach the straight-segment joint code below.
                        continue;
                    }
                    if (vectors[i].jietous.Count > 0)
                    {
                        var v0 = vectors[i + 1].Pt - vectors[i].Pt;
                        var normal = v0.GetNormal();
                        Point3d c0 = vectors[i].Pt;
                        for (int j = 0; j < vectors[i].jietous.Count; j++)
                        {
                            // On straight segments Distance2 is cumulative: each joint lies
                            // Distance2 further along the segment than the previous one, starting
                            // at the segment's first vertex.
                            c0 = c0.Add(normal * vectors[i].jietous[j].Distance2);
                            LText te = null;
                            // The first joint is labelled midway between the segment start and the
                            // joint, with Distance2 plus half the joint Length; later joints show
                            // their Distance halfway back toward the previous one.
                            if (j == 0)
                            {
                                var tow1 = c0.MidPoint(vectors[i].Pt);
                                var len = ((double)vectors[i].jietous[j].Distance2 + vectors[i].jietous[j].Length / 2).ceiling(10);
                                te = new LText(tow1, len.ToString(), normal, TextHorizontalMode.TextMid, TextVerticalMode.TextBottom);
                            }
                            else
                            {
                                var tow1 = c0 - normal * vectors[i].jietous[j].Distance / 2;
                                te = new LText(tow1, vectors[i].jietous[j].Distance.ToString(), normal, TextHorizontalMode.TextMid, TextVerticalMode.TextBottom);
                            }
                            LText te1 = null;
                            // The last joint also gets a label midway to the segment end: the
                            // remaining chord length plus half its Length.
                            if (j == vectors[i].jietous.Count - 1)
                            {
                                var tow1 = vectors[i + 1].Pt.MidPoint(c0);
                                double len1 = (c0 - vectors[i + 1].Pt).Length + (vectors[i].jietous[j].Length / 2);
                                var len = len1.ceiling(10);
                                te1 = new LText(tow1, len.ToString(), normal, TextHorizontalMode.TextMid, TextVerticalMode.TextBottom);
                            }

                            if (objs == null)
                            {
                                vectors[i].jietous[j].Draw(wd, c0, normal, LineWidth, null);
                                if (te != null)
                                    te.DrawText(wd, textStyles[2], 2);
                                if (te1 != null)
                                    te1.DrawText(wd, textStyles[2], 2);
                            }
                            else
                            {
                                vectors[i].jietous[j].Draw(null, c0, normal, LineWidth, objs);
                                if (te != null)
                                    te.AddToCollection(objs, textStyles[2], 2);
                                if (te1 != null)
                                    te1.AddToCollection(objs, textStyles[2], 2);
                            }
                        }
                    }
                }

                // Stays at the origin unless an arc segment starts within 5 units of startPoint;
                // the BH and quantity texts are then anchored at that arc's midpoint.
                Point3d l1 = new Point3d();
                for (int i = 0; i < vectors.Count - 1; i++)
                {
                    var l2 = vectors[i].Pt.MidPoint(vectors[i + 1].Pt);
                    double len = (vectors[i].Pt - vectors[i + 1].Pt).Length;
                    string si = "";
                    if (vectors[i].Bulge != 0)
                    {
                        l2 = Tools.MidArcPoint(vectors[i].Pt, vectors[i + 1].Pt, vectors[i].Bulge);
                        // Arc segments are labelled at the arc midpoint with the arc length
                        // instead of the chord.
                        len = vectors[i].Pt.getArcLength(vectors[i + 1].Pt, vectors[i].Bulge);
                        var w = startPoint - vectors[i].Pt;
                        if (w.Length < 5)
                        {
                            l1 = l2;
                        }
                    }
                    // A nonzero SuoChi turns the label into a range. Example: length 1000 with
                    // SuoChi 20 shows the ceiling(10) values of 980 and 1020 joined by " ~ ".
                    if (vectors[i].SuoChi != 0)
                    {
                        si = (len - vectors[i].SuoChi).ceiling(10) + " ~ " + (len + vectors[i].SuoChi).ceiling(10);
                    }
                    else
                    {
                        si = (len).ceiling(10).ToString();
                    }
                    var te = new LText((l2), si, (vectors[i + 1].Pt - vectors[i].Pt).GetNormal(), TextHorizontalMode.TextMid, TextVerticalMode.TextTop);
                    if (objs == null)
                    {
                        te.DrawText(wd, textStyles[2], 2);
                    }
                    else
                    {
                        te.AddToCollection(objs, textStyles[2], 2);
                    }
                }
                // A zero X and Y means no arc anchor was found, so the texts go at the midpoint of
                // the longest segment.
                if (l1.X == 0 && l1.Y == 0)
                    l1 = startPoint.MidPoint(endPoint);

                if (BH != "")
                {
                    DText(0, BH, l1, textStyles, wd, objs);
                }
                if (JbZj.zj1 > 0)
                {
                    string s6 = SL.ToString() + JbZj.ToSymbolString(true);
                    // BZ is appended unless it contains the 加工精度等级IT marker; the listed
                    // alternatives are removed first, including every letter G and every dot.
                    if (BZ.Length > 0 && !Regex.IsMatch(BZ, @"加工精度等级IT"))
                        s6 += Regex.Replace(BZ, @"管FJ|孔YATX|大圆|螺纹VMH5|GJJJ|G|\.", "");
                    DText(1, s6, l1, textStyles, wd, objs);
                }
                // The temporary polyline is disposed only after drawing; in collect mode a clone
                // was added to objs instead.
                if (objs == null)
                {
                    p.Dispose();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// k picks both the text style (lfs[k]) and the offset: 0 places text lfs[1].TextSize from
        /// the anchor and any other value places it 30 away, on the side perpendicular to vector3.
        /// </summary>
        void DText(int k, string s, Point3d pt, Autodesk.AutoCAD.GraphicsInterface.TextStyle[] lfs, Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd, DBObjectCollection objs = null)
        {
            Vector3d v = vector3.RotateBy(Math.PI / 2, Vector3d.ZAxis);
            var a = vector3.GetAngleTo(Vector3d.XAxis);
            // GetAngleTo gives an unsigned angle from 0 to π. Past π/2 + 0.393 (when vector3.Y >
            // 0) or past π/2 − 0.393 (otherwise), the offset side flips so the text stays on the
            // same visual side.
            if (a > (Math.PI / 2) + (vector3.Y > 0 ? 0.393 : -0.393))
            {
                v = v * -1;
            }
            Vector3d vv = v;
            double l = k != 0 ? 30 : lfs[1].TextSize;
            pt = pt.Add(vv * l);
            // Shifts the text back along vector3 by Position, the same value the grip "3"
            // placement uses.
            pt = pt.Add(vector3 * (-Position));
            LText te = new LText(pt, s, vector3, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
            if (objs == null)
            {
                te.DrawText(wd, lfs[k], k == 0 ? 2 : 10);
            }
            else
            {
                te.AddToCollection(objs, lfs[k], k == 0 ? 2 : 10);
            }
        }
        /// <summary>
        /// 用于图号表
        /// </summary>
        /// <param name="datarow"></param>
        /// <param name="tuhaobuchong"></param>
        internal void AddTableRow(ArrayList datarow, string tuhaobuchong = "")
        {
            // Shapes with no positive quantity add no row at all.
            if (SL <= 0) return;
            Hashtable ham = new Hashtable();
            if (BH != "")
                ham.Add("型号", BH);

            ham.Add("尺寸", JbZj.GetLevelDiameterText());

            // A groupCount above 1 is shown after a slash, e.g. SL 4 with groupCount 3 gives
            // "4/3".
            ham.Add("长×数量", SL.ToString() + (groupCount > 1 ? ("/" + groupCount.ToString()) : ""));
            // JYB.X above 1 selects the short tabular form: per-segment lengths for two, three or
            // four vertices. With five or more, only the 尺寸计算 and 备注 entries are filled.
            if (JYB.X > 1)
            {
                Point3d p1 = vectors[0].Pt;
                Point3d p2 = vectors[1].Pt;
                var v = p1 - p2;
                var len = v.Length;
                if (vectors.Count > 2)
                {
                    if (vectors.Count == 3)
                    {
                        ham.Add("尺寸计算", "(̵=̵+̵表̵+̵厚̵)̵×̵长");
                        v = vectors[2].Pt - p2;
                        var len1 = v.Length;
                        // The first segment's SuoChi decides whether ranges are shown; the second
                        // segment's range then uses vectors[1].SuoChi, which may be 0 and give
                        // equal ends.
                        if (vectors[0].SuoChi != 0)
                        {
                            int[] l = new int[] { (len - vectors[0].SuoChi).ceiling(10), (len + vectors[0].SuoChi).ceiling(10) };
                            int[] l1 = new int[] { (len1 - vectors[1].SuoChi).ceiling(10), (len1 + vectors[1].SuoChi).ceiling(10) };
                            ham.Add("长度", new string[] { l[0].ToString() + " ~ " + l[1].ToString(), l1[0].ToString() + " ~ " + l1[1].ToString() });
                        }
                        else
                        {
                            ham.Add("长度", new string[] { len.ceiling(10).ToString(), len1.ceiling(10).ToString() });
                        }
                    }
                    else if (vectors.Count == 4)
                    {
                        ham.Add("尺寸计算", "(̵∑̵表̵+̵厚̵)̵×̵长");
                        Point3d p3 = vectors[2].Pt;
                        v = vectors[3].Pt - p3;
                        var len1 = v.Length;
                        v = p3 - p2;
                        var len2 = (v.Length).ceiling(10).ToString();
                        // With four vertices only the first and third lengths become ranges (from
                        // vectors[0] and vectors[2]); the middle length is always a single value.
                        if (vectors[0].SuoChi != 0)
                        {
                            int[] l = new int[] { (len - vectors[0].SuoChi).ceiling(10), (len + vectors[0].SuoChi).ceiling(10) };
                            int[] l1 = new int[] { (len1 - vectors[2].SuoChi).ceiling(10), (len1 + vectors[2].SuoChi).ceiling(10) };
                            ham.Add("长度", new string[] { l[0].ToString() + " ~ " + l[1].ToString(), len2, l1[0].ToString() + " ~ " + l1[1].ToString() });
                        }
                        else
                        {
                            ham.Add("长度", new string[] { len.ceiling(10).ToString(), len2, len1.ceiling(10).ToString() });
                        }
                    }
                    string[] km = new string[] { "JYB(加工比)", JYB.X.ceiling(0) + "%" };
                    ham.Add("备注", km);
                }
                else
                {
                    ham.Add("尺寸计算", "(̵∑̵表̵×̵2̵)̵̵×̵厚̵+長̵");
                    if (vectors[0].SuoChi != 0)
                    {
                        ham.Add("长度", (len - vectors[0].SuoChi).ceiling(10).ToString() + " ~ " + (len + vectors[0].SuoChi).ceiling(10).ToString());
                    }
                    else
                        ham.Add("长度", len.ceiling(10).ToString());
                }
            }
            else
            {
                List<float> dat = new List<float>();
                List<string> ls = new List<string>();
                List<string> lx = new List<string>();
                // A single-arc shape is turned so its chord lies along the X axis, keeping
                // whichever direction, +X or −X, it was nearer. Example: a chord from (0,0) to
                // (0,100) has a1 = π/2 and Y > 0, so it rotates by −π/2 to end at (100,0). This
                // rewrites vectors[1].Pt on the shape itself.
                if (vectors.Count == 2 && vectors[0].Bulge != 0)
                {
                    var v = vectors[1].Pt - vectors[0].Pt;
                    var a1 = v.GetNormal().GetAngleTo(Vector3d.XAxis);
                    if (Math.Abs(a1) > Math.PI / 2)
                    {
                        if (vectors[0].Bulge < 0)
                        {
                            if (-v.GetNormal().Y > 0)
                            {
                                a1 = a1 - Math.PI;
                            }
                            else
                                a1 = Math.PI - a1;
                        }
                        else
                        {
                            if (-v.GetNormal().Y > 0)
                            {
                                a1 = a1 - Math.PI;
                            }
                            else
                                a1 = Math.PI - a1;
                        }
                    }
                    else
                    {
                        if (vectors[0].Bulge < 0)
                        {
                            if (-v.GetNormal().Y < 0)
                            {
                                a1 = -(a1);
                            }
                        }
                        else
                        {
                            if (-v.GetNormal().Y < 0)
                            {
                                a1 = -(a1);
                            }
                        }
                    }
                    v = v.RotateBy(a1, Vector3d.ZAxis);

                    vectors[1].Pt = vectors[0].Pt.Add(v);
                }

                // A joint string starting with a digit is used as text, with "-1" removed if
                // present and added in front otherwise when the text direction is flipped (same
                // test as DText). Other non-empty strings go through GetJieTouName.
                if (LDbJT.Length > 1)
                {
                    if (Regex.IsMatch(LDbJT, @"^[0-9]"))
                    {
                        var a = vector3.GetAngleTo(Vector3d.XAxis);
                        if (a > (Math.PI / 2) + (vector3.Y > 0 ? 0.393 : -0.393))
                        {
                            lx.Add(LDbJT.Contains("-1") ? LDbJT.Replace("-1", "") : "-1" + LDbJT);
                        }
                        else
                        {
                            lx.Add(LDbJT);
                        }
                    }
                    else
                        lx.Add(Jietou.GetJieTouName(LDbJT));
                }
                else
                {
                    lx.Add("");
                }
                // Builds a bulge-free copy with the left end piece attached and emits its extra
                // leading vertices. Example: two added vertices give coordinates for vertices 0
                // and 1, the length of segment 0, and then the gap from vertex 1 to vectors[0].
                if (Zwz.Length > 1)
                {
                    var pp = new Polyline();
                    for (int j = 0; j < vectors.Count; j++)
                    {
                        pp.AddVertexAt(j, vectors[j].Pt.ToPoint2d(), 0, 0, 0);
                    }
                    var sh = new Duanbu(leftLengths, leftAngle, leftEndType, LDbJT, true);
                    sh.AddToPoly(pp, null, null);
                    for (int i = 0; i < pp.NumberOfVertices - vectors.Count + 1; i++)
                    {
                        if (i < pp.NumberOfVertices - vectors.Count)
                        {
                            var pt = pp.GetPoint2dAt(i);
                            dat.Add((float)pt.X);
                            dat.Add((float)-pt.Y);
                        }
                        if (i == pp.NumberOfVertices - vectors.Count)
                        {
                            ls.Add((vectors[0].Pt.DistanceTo(pp.GetPoint3dAt(i - 1))).ceiling(5)+"");
                        }
                        else
                        if (i > 0)
                        {
                            ls.Add(pp.GetLineSegment2dAt(i - 1).Length.ceiling(5) + "");
                        }
                    }
                    pp.Dispose();
                }
                // In the 否 mode the shape is turned about startPoint so its longest segment lies
                // along +X. This happens only when a joint exists or that segment is over 70% of
                // the total length, and only when it is tilted (|X| of its direction below 0.9).
                // vectors are rewritten in place.
                if (EMenu.Current.IsRectify == isDel.否)
                {
                    var v1 = endPoint.ToPoint2d() - startPoint.ToPoint2d();
                    var v2 = v1.GetNormal();
                    bool hasJietou = false;
                    for (int i = 0; i < vectors.Count; i++)
                    {
                        if (vectors[i].jietous.Count > 0)
                        {
                            hasJietou = true;
                            break;
                        }

                    }
                    if (hasJietou || (endPoint - startPoint).Length > mPoly.Length * 0.7)
                    {
                        if (Math.Abs(v2.X) < 0.9)
                        {
                            double a = v2.GetAngleTo(Vector2d.XAxis);
                            Matrix3d mx = Matrix3d.Rotation(v2.Y > 0 ? -a : a, Vector3d.ZAxis, startPoint);
                            for (int i = 0; i < vectors.Count; i++)
                            {
                                vectors[i].Pt = mx * vectors[i].Pt;
                            }
                        }
                    }
                }
                // daCs gets one angle per vertex (−atan(bulge), a quarter of the arc's included
                // angle with the sign flipped, or 0) followed by a 0 for each of that vertex's
                // joints, keeping it in step with the points added to dat.
                List<float> daCs = new List<float>();
                for (int i = 0; i < vectors.Count; i++)
                {
                    // Y is negated in every coordinate written to dat, including the end-piece
                    // points.
                    dat.Add((float)vectors[i].Pt.X);
                    dat.Add((float)-vectors[i].Pt.Y);
                    if (vectors[i].Bulge != 0)
                    {
                        daCs.Add((-(float)Math.Atan(vectors[i].Bulge)));
                    }
                    else
                        daCs.Add(0);
                    for (int j = 0; j < vectors[i].jietous.Count; j++)
                    {
                        daCs.Add(0);//间距角
                    }
                    if (i < vectors.Count - 1)
                    {
                        var d = vectors[i + 1].Pt - vectors[i].Pt;
                        var dk = d.Length.ceiling(10);
                        if (vectors[i].Bulge != 0)
                        {
                            dk = vectors[i].Pt.getArcLength(vectors[i + 1].Pt, vectors[i].Bulge);
                        }
                        // Emits a point and a label for each joint. On arcs the walk advances by
                        // Distance2 plus the joint Length per step; on straight segments it
                        // advances by Distance2 only. sub sums the Distance2 values for the
                        // remainder label.
                        if (vectors[i].jietous.Count > 0)
                        {
                            d = vectors[i + 1].Pt - vectors[i].Pt;
                            var nomal = d.GetNormal();
                            var sub = 0;
                            Point3d cc = vectors[i].Pt;
                            if (vectors[i].Bulge != 0)
                            {
                                var c = Tools.GetArcCenter(vectors[i].Pt.X, vectors[i].Pt.Y, vectors[i + 1].Pt.X, vectors[i + 1].Pt.Y, vectors[i].Bulge);
                                nomal = cc - c;
                                for (int j = 0; j < vectors[i].jietous.Count; j++)
                                {
                                    lx.Add(Jietou.GetJieTouName(vectors[i].jietous[j].Type.ToString()) + vectors[i].jietous[j].Length.ToString());
                                    double len = vectors[i].jietous[j].Length;
                                    var r = (vectors[i].jietous[j].Distance2 + len) / (nomal.Length * 2 * Math.PI);
                                    double a1 = r * Math.PI * 2;
                                    nomal = nomal.RotateBy(a1 * (vectors[i].Bulge > 0 ? 1 : -1), Vector3d.ZAxis);
                                    cc = c + nomal;
                                    dat.Add((float)cc.X);
                                    dat.Add((float)-cc.Y);
                                    if (j == 0)
                                    {
                                        ls.Add((vectors[i].jietous[j].Distance2 + len / 2).ceiling(10) + "");
                                    }
                                    else
                                    {
                                        ls.Add(vectors[i].jietous[j].Distance.ToString());
                                    }
                                    sub += vectors[i].jietous[j].Distance2;
                                }
                            }
                            else
                            {

                                for (int j = 0; j < vectors[i].jietous.Count; j++)
                                {
                                    lx.Add(Jietou.GetJieTouName(vectors[i].jietous[j].Type.ToString()) + vectors[i].jietous[j].Length.ToString());
                                    cc = cc + nomal * vectors[i].jietous[j].Distance2;
                                    dat.Add((float)cc.X);
                                    dat.Add((float)-cc.Y);
                                    if (j == 0)
                                    {
                                        ls.Add(((double)vectors[i].jietous[j].Distance2 + (vectors[i].jietous[j].Length / 2)).ceiling(10) + "");
                                    }
                                    else
                                        ls.Add(vectors[i].jietous[j].Distance.ToString());
                                    sub += vectors[i].jietous[j].Distance2;
                                }
                            }
                            // Remaining-length label after the last joint: segment length minus
                            // the summed Distance2 plus half the last joint's Length. An empty
                            // joint label separates segments except after the second-to-last one.
                            ls.Add(((double)dk - sub + vectors[i].jietous[vectors[i].jietous.Count - 1].Length / 2).ceiling(10) + "");
                            if (i < vectors.Count - 2)
                                lx.Add("");
                        }
                        else
                        {
                            if (vectors[i].Bulge == 0)
                            {
                                ls.Add(dk.ToString());
                            }
                            else
                            {
                                ls.Add(((double)vectors[i].Pt.getArcLength(vectors[i + 1].Pt, vectors[i].Bulge)).ceiling(10) + "");
                            }
                            lx.Add("");
                        }
                    }

                    if (vectors[i].SuoChi != 0 && i < vectors.Count - 1)
                    {
                        // Turns the segment's last label into a range by parsing it back as an
                        // integer, so that label must be a plain number at this point.
                        ls[ls.Count - 1] = ((double)int.Parse(ls[ls.Count - 1]) - vectors[i].SuoChi).ceiling(5) + " ~ " + ((double)int.Parse(ls[ls.Count - 1]) + vectors[i].SuoChi).ceiling(5);
                    }
                }
               

                ham.Add("坐标", daCs.ToArray());
                if (RDbJT.Length > 1)
                {
                    if (Regex.IsMatch(RDbJT, @"^[0-9]"))
                    {
                        var a = vector3.GetAngleTo(Vector3d.XAxis);
                        if (a > (Math.PI / 2) + (vector3.Y > 0 ? 0.393 : -0.393))
                        {
                            lx.Add(RDbJT.Contains("-1") ? RDbJT.Replace("-1", "") : "-1" + RDbJT);
                        }
                        else
                        {
                            lx.Add(RDbJT);
                        }
                    }
                    else
                        lx.Add(Jietou.GetJieTouName(RDbJT));
                }
                else
                {
                    lx.Add("");
                }
                if (Ywz.Length > 1)
                {
                    var pp = new Polyline();
                    for (int j = 0; j < vectors.Count; j++)
                    {
                        pp.AddVertexAt(j, vectors[j].Pt.ToPoint2d(), 0, 0, 0);
                    }
                    var sh = new Duanbu(rightLengths, rightAngle, rightEndType, RDbJT, false);
                    sh.AddToPoly(pp, null, null);
                    // Right-end vertices follow the original ones; the first adds the gap from the
                    // last vector, and each later one adds the segment before it.
                    for (int i = vectors.Count; i < pp.NumberOfVertices; i++)
                    {
                        var pt = pp.GetPoint2dAt(i);
                        dat.Add((float)pt.X);
                        dat.Add((float)-pt.Y);
                        if (i == vectors.Count)
                        {
                            ls.Add((pp.GetPoint3dAt(i).DistanceTo(vectors[vectors.Count - 1].Pt)).ceiling(5) + "");
                        }
                        else
                        if (i > vectors.Count - 1)
                        {
                            ls.Add((pp.GetLineSegment2dAt(i - 1).Length).ceiling(5) + "");
                        }
                    }
                    pp.Dispose();
                }
                ham.Add("定位点标注", dat.ToArray());
                ham.Add("区域标注", ls.ToArray());

                // Drops the second-to-last joint label when there is more than one label beyond
                // the length count. Example: 3 lengths and 5 labels leave 4.
                if (lx.Count > ls.Count + 1) lx.RemoveAt(lx.Count - 2);

                ham.Add("焊接转角", lx.ToArray());
                string[] s15 = new string[] { "底图图号", "è" + "Šä¸¥æ ¼æŒ‰ç…§æœ€æ–°å®šåˆ¶å›¾ä¿®æ”¹" };
                ham.Add("备注1", s15);
            }
            // BZ takes priority; otherwise a positive jj1 is written after the 加工余量 text.
            if (BZ != "")
                ham.Add("备注2", BZ);
            else if (JbZj.jj1 > 0)
                ham.Add("备注2", (JYB.X > 0 ? "加工余量" : "加工余量") + JbZj.jj1.ToString());
            datarow.Add(ham);
        }

        /// <summary>
        /// Two shapes match only if IsSameAs agrees and the vertex counts are equal. For more than
        /// two vertices, each segment must agree within 9 units of chord length, match in direction
        /// when JYB.X is 0, and have the same joint count, first joint Distance and bulge.
        /// </summary>
        internal bool IsSameShape(PolyLineShape a)
        {
            if (IsSameAs(a))
            {
                if (mPoly.NumberOfVertices == a.mPoly.NumberOfVertices)
                {
                    if (mPoly.NumberOfVertices > 2)
                    {
                        for (int i = 0; i < mPoly.NumberOfVertices - 1; i++)
                        {

                            LineSegment2d ls = new LineSegment2d(mPoly.GetPoint3dAt(i).ToPoint2d(), mPoly.GetPoint3dAt(i + 1).ToPoint2d());
                            LineSegment2d ls1 = new LineSegment2d(a.mPoly.GetPoint3dAt(i).ToPoint2d(), a.mPoly.GetPoint3dAt(i + 1).ToPoint2d());
                            if (Math.Abs(ls.Length - ls1.Length) > 9 || (JYB.X == 0 && ls.Direction != ls1.Direction) || vectors[i].jietous.Count != a.vectors[i].jietous.Count)
                            {
                                return false;
                            }
                            if (vectors[i].jietous.Count > 0)
                            {
                                if (vectors[i].jietous[0].Distance != a.vectors[i].jietous[0].Distance)
                                {
                                    return false;
                                }
                            }
                            if (vectors[i].Bulge != a.vectors[i].Bulge)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Two-vertex shapes skip the segment checks; they differ only when this
                        // shape has SuoChi data and the first SuoChi values differ by more than
                        // 10.
                        if (hasSuochi)
                        {
                            if (Math.Abs(vectors[0].SuoChi - a.vectors[0].SuoChi) > 10)
                                return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

       /// <summary>
       /// Tests each segment as a straight chord, arcs included. p must lie inside the segment's
       /// bounding box grown by 50 and within 50 of the line through it. Example: segment
       /// (0,0)-(1000,0) and p (500,30) is selected.
       /// </summary>
       public override bool IsSelSteel(Point3d p)
        {
            bool re = false;
            for (int i = 1; i < mPoly.NumberOfVertices; i++)
            {
                // The bounds are reset for every segment, so each test uses only that segment's
                // own box.
                double minLeft = double.MaxValue;
                double maxLeft = double.MinValue;
                double minRight = double.MaxValue;
                double maxRight = double.MinValue;
                var p1 = mPoly.GetPoint3dAt(i - 1);
                var p2 = mPoly.GetPoint3dAt(i);
                if (minLeft > p1.X) minLeft = p1.X;
                if (minLeft > p2.X) minLeft = p2.X;

                if (minRight > p1.Y) minRight = p1.Y;
                if (minRight > p2.Y) minRight = p2.Y;

                if (maxLeft < p1.X) maxLeft = p1.X;
                if (maxLeft < p2.X) maxLeft = p2.X;

                if (maxRight < p1.Y) maxRight = p1.Y;
                if (maxRight < p2.Y) maxRight = p2.Y;

                if (p.X>maxLeft+50||p.X<minLeft-50||p.Y>maxRight+50||p.Y<minRight-50)
                {
                    continue;
                }

                Vector3d v = p2 - p1;
                var normal = v.GetNormal();
                var normal1 = normal.RotateBy(Math.PI/2,Vector3d.ZAxis);
                var pp = p - p1;
                if (Math.Abs(pp.X * normal1.X + pp.Y * normal1.Y)<50)
                {
                    re = true;
                    break;
                }
            }
            return re;

        }
        internal void SetZG(string a)
        {
            this.ZG = a;
            // -2 rewrites the xdata without touching the color.
            UpdatePolyline(false, -2);
        }

        /// <summary>
        /// Lengthens the shape by k at the vertex found within 150 units of a; nothing happens if
        /// none is that close. Vertices up to and including startId shift backward along the
        /// following segment, and later ones shift forward along the preceding segment, so the
        /// longest segment is never shortened.
        /// </summary>
        internal void ExtendAt(Point3d a, int b)
        {

            if (mPoly == null || mPoly.NumberOfVertices < 2) return;
            var k = EQiangMenu.Current.SPJ_YSCD.GetLae(JbZj.zj1, 0);
            Point2d a1 = a.ToPoint2d();
            double minlen = 150;
            bool run = false;
            int num = 0;
            int m = mPoly.NumberOfVertices - 1;
            // The first vertex within range wins, scanning from vertex 0.
            for (int i = 0; i <= m; i++)
            {
                var vv = mPoly.GetPoint2dAt(i) - a1;
                if (vv.Length < minlen)
                {
                    num = i;
                    run = true;
                    break;
                }
            }
            if (run)
            {
                if (num <= startId)
                {
                    var v0 = mPoly.GetLineSegment2dAt(num).Direction * k;
                    for (int i = num; i >= 0; i--)
                    {
                        mPoly.SetPointAt(i, mPoly.GetPoint2dAt(i) - v0);
                    }
                }
                else
                {
                    var v0 = mPoly.GetLineSegment2dAt(num - 1).Direction * k;
                    for (int i = num; i <= m; i++)
                    {
                        mPoly.SetPointAt(i, mPoly.GetPoint2dAt(i) + v0);
                    }
                }
                // startPoint or endPoint follow the moved vertex only when a was within range of
                // them, so the longest-segment references stay on the geometry.
                var vv = a1 - startPoint.ToPoint2d();
                if (vv.Length < minlen)
                {
                    startPoint = mPoly.GetPoint3dAt(num);
                }
                else
                {
                    vv = a1 - endPoint.ToPoint2d();
                    if (vv.Length < minlen)
                    {
                        endPoint = mPoly.GetPoint3dAt(num);
                    }
                }
                // vectors are rebuilt from mPoly, keeping each vertex's joints and SuoChi, so
                // joint positions can be recomputed from the new geometry.
                for (int j = 0; j < mPoly.NumberOfVertices; j++)
                {
                    vectors[j] = new PolyVector(mPoly.GetPoint3dAt(j), mPoly.GetBulgeAt(j), vectors[j].jietous, vectors[j].SuoChi);
                }
                Jietou.ComputeJt_pl(this, true, false);
                // Same color step as UpdatePolyline applies when given -1, but applied to the
                // caller's b, which is then passed as an explicit index.
                b = b > 5 ? b - 5 : b != 4 ? b + 1 : b + 2;
                UpdatePolyline(false, b);
            }
        }

        /// <summary>
        /// a only replaces SL when positive. b is stored in SL1 when nonzero or when d carries no
        /// zj1. Diameter fields are copied only from a d with positive zj1, and zj2 only when it is
        /// positive as well.
        /// </summary>
        internal void UpdateQuantity(int a, int b, GangJinS d)
        {
            if (a > 0)
            {
                SL = a;
            }
            if (b != 0 || d.zj1 == 0)
            {
                SL1 = b;
            }
            if (d.zj1 > 0)
            {
                JbZj.jb = d.jb;

                JbZj.zj1 = d.zj1;

                if (d.zj2 > 0)
                    JbZj.zj2 = d.zj2;
            }
            if (d.jj1 > 0 && d.jj1 != JbZj.jj1)
            {
                JbZj.jj1 = d.jj1;
                // The first 方钢管壁厚 number in BZ is replaced; when there is none, the empty match at
                // the end appends the new text. This happens only for BZ values carrying the
                // 加工精度等级IT marker.
                if (Regex.IsMatch(BZ, @"加工精度等级IT"))
                {
                    BZ = new Regex(@"方钢管壁厚 \d+|$").Replace(BZ, "方钢管壁厚 " + d.jj1.ToString(), 1);
                }
            }
            UpdatePolyline(false, -1);
        }
        /// <summary>
        /// Entries are matched to vectors by index; extra entries are ignored and vectors past the
        /// list's end keep their SuoChi.
        /// </summary>
        internal void SetSuoChi(List<int> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (i < vectors.Count)
                {
                    this.vectors[i].SuoChi = list[i];
                }
            }
        }

        internal void MoveGripPoints(GripDataCollection a, Vector3d b)
        {
            MoveGrips(a, b);
            // Joint recompute and xdata rewrite run only when MoveGrips flagged a change.
            if (isModified)
            {
                Jietou.ComputeJt_pl(this, true, false);
                UpdatePolyline(false, -1);
            }
        }

        internal void GetGripPoints(GripDataCollection a)
        {
            // ZG must start with an integer; with three comma-separated fields the third one is
            // used instead. int.Parse throws on any other format.
            string[] s = this.ZG.Split(',');
            int k = int.Parse(s[0]);
            if (s.Length == 3)
            {
                k = int.Parse(s[2]);
            }
            Vector3d v = this.endPoint - this.startPoint;
            Vector3d nomal = v.GetNormal();
            Point3d point3d = Tools.MidPoint(this.startPoint, this.endPoint);
            // End grips sit 350 units beyond each end of the longest segment; grip "3" is offset
            // from its midpoint by Position along it and 220 across.
            a.Add(new EGrip("1", this.SPJType, this.endPoint.Add(nomal * 350.0)));
            a.Add(new EGrip("2", this.SPJType, this.startPoint.Add(nomal * -350.0)));
            a.Add(new EGrip("3", this.SPJType, point3d.Add(nomal * (double)this.Position).Add(nomal.RotateBy(Math.PI / 2, Vector3d.ZAxis) * 220.0)));
            for (int i = 0; i < this.vectors.Count - 1; i++)
            {
                if (this.vectors[i].jietous.Count > 0 && this.vectors[i].Bulge == 0.0)
                {
                    v = this.vectors[i + 1].Pt - this.vectors[i].Pt;
                    Vector3d nromal = v.GetNormal();
                    // One grip per straight segment with joints, placed 500 units before the first
                    // joint and carrying that joint's Distance as text.
                    Point3d pt = this.vectors[i].Pt + nromal * (double)(this.vectors[i].jietous[0].Distance2 - 500);
                    a.Add(new EGrip("5", this.SPJType, ((double)this.vectors[i].jietous[0].Distance).ceiling(10).ToString(), pt, nromal, k, -1));
                }
            }
            // The range grips "6" and "10" are offered only when SPJType is empty; both point
            // toward a spot two thirds of Length from startPoint.
            if (this.SPJType == "")
            {
                Point3d pt2 = this.startPoint.Add(this.Length / 3.0 * 2.0 * nomal);
                a.Add(new EGrip("6", this.SPJType, this.Bjfw_s, pt2 - this.Bjfw_s, this));
                a.Add(new EGrip("10", this.SPJType, this.Bjfw_e, pt2 - this.Bjfw_e, this));
            }
        }

        internal void TransformRange(Matrix3d a)
        {
            this.Bjfw_s = this.Bjfw_s.TransformBy(a);
            this.Bjfw_e = this.Bjfw_e.TransformBy(a);
            // Only the range points move; the xdata is rewritten without a color change.
            UpdatePolyline(false, -2);
        }

        /// <summary>
        /// Finds the first joint near b: within 500 units on arcs, using the same angular walk as
        /// WorldDraw, or on straight segments within 80 of the line and within 300 of a cumulative
        /// Distance2 from the segment start. It then sets its type and length and saves; false
        /// means no joint matched.
        /// </summary>
        internal bool SetJietouType(string a, Point3d b)
        {
            bool tru = false;
            int j = 0;
            for (int i = 0; i < vectors.Count - 1; i++)
            {
                if (vectors[i].Bulge != 0)
                {
                    if (vectors[i].jietous.Count > 0)
                    {
                        var c0 = vectors[i].Pt;
                        var c = Tools.GetArcCenter(vectors[i].Pt.X, vectors[i].Pt.Y, vectors[i + 1].Pt.X, vectors[i + 1].Pt.Y, vectors[i].Bulge);
                        var v1 = c0 - c;
                        for (int k = 0; k < vectors[i].jietous.Count; k++)
                        {
                            var r = vectors[i].jietous[k].Distance2 / (v1.Length * 2 * Math.PI);
                            double a1 = r * Math.PI * 2;
                            v1 = v1.RotateBy(a1 * (vectors[i].Bulge > 0 ? 1 : -1), Vector3d.ZAxis);
                            c0 = c + v1;

                            var v2 = b - c0;
                            if (v2.Length < 500)
                            {
                                tru = true;
                                j = k;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    var len = Tools.GetPerpendicularFoot(b, vectors[i].Pt, vectors[i + 1].Pt, 5);
                    if (len.Item2 < 80)
                    {
                        var len1 = b.DistanceTo(vectors[i].Pt);
                        double sum = 0;
                        for (int k = 0; k < vectors[i].jietous.Count; k++)
                        {
                            sum += vectors[i].jietous[k].Distance2;
                            if (len1 > (sum - 300) && len1 < (sum + 300))
                            {
                                tru = true;
                                j = k;
                                break;
                            }
                        }
                    }
                }
                if (tru)
                {
                    var jie = vectors[i].jietous[j];
                    // a must be a JietouType member name, otherwise Enum.Parse throws. The joint
                    // is read, changed and stored back into the list.
                    jie.Type = (JietouType)Enum.Parse(typeof(JietouType), a);
                    bool melen = jie.Length == EMenu.Current.JtLength(JbZj.zj);
                    jie.Length = EMenu.Current.JtLength(JbZj.zj);
                    vectors[i].jietous[j] = jie;
                    // Positions are recomputed only when the standard length differs from the
                    // joint's previous Length.
                    if (!melen)
                    {
                        Jietou.ComputeJt_pl(this, true, false);
                    }
                    UpdatePolyline(false, -1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for fewer than two vertices. The new shape gets its own polyline with the
        /// same points, bulges and closed flag, while the vectors keep this shape's joint lists and
        /// SuoChi values.
        /// </summary>
        internal PolyLineShape CopyShape()
        {
            if (mPoly.NumberOfVertices < 2)
                return null;
            PolyLineShape shape = new PolyLineShape();
            shape.mPoly = new Polyline();
            shape.mPoly.Closed = mPoly.Closed;
            for (int i = 0; i < mPoly.NumberOfVertices; i++)
            {
                shape.mPoly.AddVertexAt(i, mPoly.GetPoint2dAt(i), mPoly.GetBulgeAt(i), 0, 0);
                shape.vectors.Add(new PolyVector(mPoly.GetPoint3dAt(i), mPoly.GetBulgeAt(i), vectors[i].jietous, vectors[i].SuoChi));
            }
            shape.ShapeType = ShapeType;
            shape.startPoint = startPoint;
            shape.endPoint = endPoint;
            shape.BH = BH;
            JbZj.CopyTo(shape.JbZj);
            shape.Zwz = Zwz;
            shape.Ywz = Ywz;
            shape.LDbJT = LDbJT;
            shape.RDbJT = RDbJT;
            shape.Qbj = Qbj;
            shape.Bjfw_s = Bjfw_s;
            shape.Bjfw_e = Bjfw_e;
            shape.SL = SL;
            shape.SL1 = SL1;
            shape.QZ = QZ;
            shape.CD = CD;
            shape.BZ = BZ;
            shape.SPJType = SPJType;
            shape.ZG = ZG;
            shape.JYB = JYB;
            shape.Position = Position;
            shape.vector2 = vector2;
            shape.vector3 = vector3;
            shape.startId = startId;
            return shape;
        }
    }
}
