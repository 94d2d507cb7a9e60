/*
 * Builds one rebar schedule record (number, length, count, grade/diameter/spacing, hook, extension
 * and start distance) and turns it into AutoCAD rebar lines and labelled schedule texts. An
 * instance is filled either from the current panel settings in EBan.Current or by parsing an
 * existing DBText together with its XData values. DrawByRectangle and DrawByPolyline take a closed
 * polyline and the user's selected segments and gather crossing points. From those points they
 * either place rebar lines through DrawLines, DrawFenBuJinLine and DrawWenDuJinLine, or place
 * schedule texts through DrawTextFrame. DrawTextFrame calls CreateSteel before BuildText, because
 * BuildText writes into the PeiLiaoText that CreateSteel creates. A second instance with Sign + 1
 * is built whenever the _WDJ settings produce extra bars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;
using System.Windows.Forms;
using CADDraw.Tool;
using System.Text.RegularExpressions;
using CADDraw.Attributes;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using static CADDraw.StringTable;


namespace CADDraw.Shape
{
    /// <summary>
    /// 钢筋数据生成类
    /// </summary>
    public class Ban_FenBuJin
    {
        /// <summary>
        /// 配料图文字类型（15或16）
        /// </summary>
        internal int FigureType;
        /// <summary>
        /// 钢筋配料图绘图防重号
        /// </summary>
        internal long Sign;
        /// <summary>
        /// 配料文本
        /// </summary>
        internal DBText PeiLiaoText;
        /// <summary>
        /// 初始化钢筋数据生成类
        /// </summary>
        /// <param name="sign">绘图防重号</param>
        /// <param name="bh">编号</param>
        /// <param name="fw">钢筋类型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Ban_FenBuJin(long sign, string bh, string fw)
        {
            // Both constructors start from the same defaults, so the string fields are non-null
            // and GangJinZhiJu exists even if the settings branches below leave them unchanged.
            // YanShenChangDu stays 150 when the configured length matches neither pattern.
            FontHeight = 200;
            TextContent = "";
            BianHao = "";
            WanGou = "";
            GangJinZhiJu = new GangJinS();
            QiBuJu = 50;
            YanShenChangDu = 150;
            ExtraInfo = "";
            Multiplier = 1;
            Sign = sign;
            // An empty bh falls back to the panel's BH_PB setting, with two table strings removed
            // from it.
            BianHao = bh.Length > 0 ? bh : EBan.Current.BH_PB.Replace(DdNo3[21002], "").Replace(DdNo3[21008], "");
            // The matching branch reads the _WDJ settings, which are the ones used for the bars
            // later drawn on LayerName_WenDuJin. The else branch reads the _FBJ settings, which
            // carry no hook value, so WanGou stays empty there.
            if (fw == DdNo3[21014])
            {
                GangJinZhiJu = new GangJinS(EBan.Current.JBZJ_WDJ);
                WanGou = EBan.Current.WGCD_WDJ;
                // A value matching the pattern is taken as a plain integer. Otherwise, if it
                // contains the table token, that token is replaced by the diameter zj1 and the
                // text is evaluated as an expression.
                if (Regex.IsMatch(EBan.Current.LJ_WDJ, DdNo3[21020]))
                {
                    YanShenChangDu = int.Parse(EBan.Current.LJ_WDJ);
                }
                else if (EBan.Current.LJ_WDJ.Contains(DdNo3[21034]))
                {
                    // The expression result is truncated by the int cast; for example, 240.6 is
                    // stored as 240.
                    YanShenChangDu = (int)Tools.CalcByJs(EBan.Current.LJ_WDJ.Replace(DdNo3[21040], GangJinZhiJu.zj1.ToString()));
                }
            }
            else
            {
                GangJinZhiJu = new GangJinS(EBan.Current.JBZJ_FBJ);
                // This is the same two-way parsing as in the _WDJ branch, here applied to LJ_FBJ
                // with the diameter from JBZJ_FBJ.
                if (Regex.IsMatch(EBan.Current.LJ_FBJ, DdNo3[21046]))
                {
                    YanShenChangDu = int.Parse(EBan.Current.LJ_FBJ);
                }
                else if (EBan.Current.LJ_FBJ.Contains(DdNo3[21060]))
                {
                    YanShenChangDu = (int)Tools.CalcByJs(EBan.Current.LJ_FBJ.Replace(DdNo3[21066], GangJinZhiJu.zj1.ToString()));
                }
            }
            // This step must follow the GangJinZhiJu assignment, because the start distance is
            // derived from its spacing jj1.
            QiBuJu = Tools.QiBuJu(EBan.Current.QBJ_PB, GangJinZhiJu.jj1);
            // The text height is the size of the third ZiGao entry, never below 100; for example,
            // 80 becomes 100 and 250 stays 250.
            FontHeight = Math.Max((int)Tools.ZiGao(EMenu.Current.ZG.ZG)[2].TextSize, 100);
        }
        /// <summary>
        /// 初始化钢筋数据生成类
        /// </summary>
        /// <param name="dBText">配料文本</param>
        /// <param name="tvList">配料图信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Ban_FenBuJin(DBText dBText, TypedValue[] tvList)
        {
            FontHeight = 200;
            TextContent = "";
            BianHao = "";
            WanGou = "";
            GangJinZhiJu = new GangJinS();
            QiBuJu = 50;
            YanShenChangDu = 150;
            ExtraInfo = "";
            Multiplier = 1;
            // The passed text is kept by reference, so a later BuildText edits this same entity
            // rather than a copy.
            PeiLiaoText = dBText;
            
            // tvList follows the layout BuildText writes: [1] is the figure type 15/16 stored as a
            // 1070 short, [2] is a short (written as 3), and [3] holds the sign as a string.
            FigureType = (short)tvList[1].Value;
            // Only the value 15 selects '分'; every other figure type is treated as '温', and only
            // that case reads the hook group below.
            var rexstr = FigureType != 15 ? '温' : '分';
            // All fields come from named groups of a single regex match. If the text does not
            // match, the groups are empty and int.Parse throws a FormatException.
            Match match = Regex.Match(PeiLiaoText.TextString, DdNo3[21072]);
            BianHao = match.Groups[DdNo3[21258]].Value;
            ChangDu = int.Parse(match.Groups[DdNo3[21264]].Value);
            GenShu = int.Parse(match.Groups[DdNo3[21270]].Value);
            GangJinZhiJu = new GangJinS(match.Groups[DdNo3[21276]].Value);
            if (rexstr == '温')
            {
                WanGou = match.Groups[DdNo3[21282]].Value;          //弯钩信息
            }
            // A marker above 2, such as the 3 that BuildText writes, means the sign sits directly
            // in tvList[3]. A null value there becomes an empty string, which long.Parse rejects.
            if ((short)tvList[2].Value > 2)
            {
                //通过防重码获取信息
                Sign = long.Parse(tvList[3].Value?.ToString() ?? "");
                return;
            }
            // For older marker values the sign string is first cleaned by a regex replacement, and
            // it is parsed only if something pattern-matching remains. Otherwise Sign keeps the
            // field default 0.
            string sign = tvList[3].Value?.ToString() ?? "";//如果第三个figure信息为空，从配料图名获取防重号
            sign = Regex.Replace(sign, DdNo3[21288], "");
            if (sign.Length > 0 && Regex.IsMatch(sign, DdNo3[21296]))
            { 
                Sign = long.Parse(sign);
            }
        }
        /// <summary>
        /// 生成钢筋配料图文本
        /// </summary>
        /// <param name="fw">文本内容类型</param>
        /// <param name="c">图形颜色，若填-1，则自动识别颜色，-2则不改变颜色</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DBText BuildText(string fw, int c)
        {
            // XData order is app name (1001), figure type (1070: 15 when fw equals the table
            // entry, otherwise 16), marker 3 (1070) and Sign as a 1000 string. The DBText
            // constructor reads these back by index.
            List<TypedValue> tvs = new List<TypedValue>();
            tvs.Add(new TypedValue(1001, AutoDraw.AppName));
            tvs.Add(new TypedValue(1070, fw == DdNo3[21310] ? 15 : 16));
            tvs.Add(new TypedValue(1070, 3));
            tvs.Add(new TypedValue(1000, Sign));
            ResultBuffer rb = new ResultBuffer(tvs.ToArray());
            // PeiLiaoText must already exist here; it comes either from the DBText constructor or
            // from CreateSteel.
            PeiLiaoText.XData = rb;
            // The schedule line is rebuilt from the current fields. The hook text is appended only
            // when fw differs from the table entry.
            PeiLiaoText.TextString = BianHao + fw + ChangDu + DdNo3[21316] + GenShu 
                + DdNo3[21322] + GangJinZhiJu + (fw != DdNo3[21328] ? DdNo3[21334] + WanGou : "");
            // With -1 the colour advances from the current index modulo 7: 0→1, 1→2, 2→3, 3→4,
            // 4→6, 5→6, 6→1. ByLayer (256) gives 256 % 7 = 4, which becomes 6.
            if (c == -1)
            {
                //按顺序切换颜色
                c = PeiLiaoText.ColorIndex % 7;
                c = (c <= 5) ? ((c == 4) ? (c + 2) : (c + 1)) : (c - 5);
            }
            // -2 leaves the colour untouched, as does the 不改变 menu mode. The cycling mode with a
            // non-negative index sets ColorIndex; every other case takes the drawing's current
            // colour Cecolor.
            if (c > -2 && EMenu.Current.IsChangeColor != IsChangeColor.不改变)
            {
                if (c > -1 && EMenu.Current.IsChangeColor == IsChangeColor.循环色)
                {
                    PeiLiaoText.ColorIndex = c;
                }
                else
                {
                    PeiLiaoText.Color = Tools.WorkingDocument.Database.Cecolor;
                }
            }  
            return PeiLiaoText;
        }
        /// <summary>
        /// 更新根数及钢筋信息并重新生成文本
        /// </summary>
        /// <param name="gs">根数</param>
        /// <param name="qjyj1">钢筋信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateText(int gs, GangJinS qjyj1)
        {
            // Non-positive arguments keep the stored values. Grade and diameter are replaced
            // together, while spacing is replaced on its own. The text is then rebuilt with colour
            // -1, so each update also advances the colour.
            if (gs > 0) GenShu = gs;
            if (qjyj1.zj1 > 0)
            {
                GangJinZhiJu.jb = qjyj1.jb;
                GangJinZhiJu.zj1 = qjyj1.zj1;
            }
            if (qjyj1.jj1 > 0)
            {
                GangJinZhiJu.jj1 = qjyj1.jj1;
            }
            // FigureType is only set by the DBText constructor. An instance built from settings
            // has 0 here and takes the non-15 string.
            BuildText((FigureType != 15 ? DdNo3[21340] : DdNo3[21346]), -1);
        }
        /// <summary>
        /// 插入钢筋曲线
        /// </summary>
        /// <param name="lar">实体列表</param>
        /// <param name="fw">钢筋类型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddSteelShape(ArrayList lar, char fw)
        {
            // The shape is a straight bar from the origin along X with length ChangDu, carrying
            // diameter, count, the Multiplier group count and the number. It is appended to lar
            // through AddToTable.
            SteelShape sst = new SteelShape();
            GangJinZhiJu.CopyTo(sst.JbZj);
            sst.startPoint = Point3d.Origin;
            sst.endPoint = sst.startPoint.Add(Vector3d.XAxis * ChangDu);
            sst.SetRebarText(GangJinZhiJu.ToString());
            sst.SL = GenShu;
            sst.groupCount = Multiplier;
            sst.BH = BianHao;
            // A hook is applied only to '温' bars with a non-empty WanGou, and the same hook is set
            // on both ends.
            if (fw == '温' && WanGou.Length > 0)
            {
                sst.Zwz = sst.Ywz = WanGou;
                sst.SetEndData(sst.Zwz, "", true);
                sst.SetEndData(sst.Ywz, "", false);
            }
            // The note combines the type character, a table string and the spacing jj1.
            sst.BZ = fw + DdNo3[21352] + GangJinZhiJu.jj1;
            sst.AddToTable(lar);
        }
        /// <summary>
        /// 将点投影到线段方向并排序
        /// </summary>
        /// <param name="FJPoints"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<Point2d> ProjectPoints(List<Point2d> FJPoints, LineSegment2d a)
        {
            // Each point is projected onto the infinite line through a.StartPoint along the unit
            // Direction, using the dot product times direction. For example, (5,3) against a line
            // from (0,0) along X gives (5,0).
            List<Point2d> points = new List<Point2d>();
            Vector2d a1 = a.Direction;
            for (int i = 0; i < FJPoints.Count; i++)
            {
                Vector2d bdir = FJPoints[i] - a.StartPoint;
                Vector2d c1 = (a1.X * bdir.X + a1.Y * bdir.Y) * a1;
                points.Add(a.StartPoint.Add(c1));
            }
            // The projected points are ordered by X for a line that Tools.IsX accepts, and by Y
            // otherwise.
            if (!Tools.IsX(a))
            {
                points.Sort((p1, p2) => p1.Y.CompareTo(p2.Y));
            }
            else
            {
                points.Sort((p1, p2) => p1.X.CompareTo(p2.X));
            }
            return points;
        }
        /// <summary>
        /// 依据矩形闭合多段线及所选线段生成分布筋
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="pline">闭合多段线</param>
        /// <param name="lines">所选线段</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawByRectangle(Transaction tr, Polyline pline, List<LineSegment2d> lines)
        {
            // Only 4 or 6 vertices are accepted. Edges are built as i→i+1, with the last edge
            // wrapping to vertex 0, and each edge is checked as perpendicular to the one before it
            // with tolerance 0.1.
            bool flag = true;
            int vtsCount = pline.NumberOfVertices;//闭合线端点数
            List<LineSegment2d> fJLines = new List<LineSegment2d>();
            if (vtsCount == 4 || vtsCount == 6)
            {
                fJLines.Add(new LineSegment2d(pline.GetPoint3dAt(0).ToPoint2d(), pline.GetPoint3dAt(1).ToPoint2d()));
                for (int i = 1; i < vtsCount; i++)
                {
                    fJLines.Add(new LineSegment2d(pline.GetPoint3dAt(i).ToPoint2d(), pline.GetPoint3dAt(i + 1 < vtsCount ? i + 1 : 0).ToPoint2d()));
                    if (!fJLines[i - 1].IsPerpendicularTo(fJLines[i], new Tolerance(0.1, 1)))
                    {
                        flag = false;
                        break;
                    }
                }
            }
            else { return; }
            if (!flag) return;//所选闭合多段线为非矩形;
            // The bounding box gives both the strict inside test for segment ends and the centre
            // used to locate the inner corner of a six-vertex outline.
            var exts = pline.Bounds;
            var ext1 = exts.Value.MinPoint; var ext2 = exts.Value.MaxPoint;
            Point2d rectCenter = new Point2d((ext1.X + ext2.X) / 2.0, (ext1.Y + ext2.Y) / 2.0);
            // For six vertices, the vertex closest to the box centre is taken as the inner corner.
            // The two edges touching it are dropped, leaving four edges; for example, indexP 3
            // keeps 5–0, 0–1, 1–2 and 4–5, in that order.
            if (vtsCount == 6)
            {
                double minDist = (pline.GetPoint3dAt(0).ToPoint2d() - rectCenter).Length;
                int indexP = 0;
                for (int v = 1; v < vtsCount; v++)
                {
                    double dist = (pline.GetPoint3dAt(v).ToPoint2d() - rectCenter).Length;
                    if (dist < minDist)
                    {
                        minDist = dist;
                        indexP = v;
                    }
                }
                fJLines = new List<LineSegment2d>();
                int p = indexP + 2;
                for (int j = p; j < p + vtsCount; j++)
                {
                    int indexS = j % vtsCount;
                    int indexE = (j + 1) % vtsCount;
                    if (indexS != indexP && indexE != indexP)
                        fJLines.Add(new LineSegment2d(pline.GetPoint3dAt(indexS).ToPoint2d(),
                        pline.GetPoint3dAt(indexE).ToPoint2d()));
                }
            }
            //对用户选择的线段做处理,得到配筋数据
            List<Tuple<Point2d, int>>[] resultPoints = new List<Tuple<Point2d, int>>[2]{
                new List<Tuple<Point2d, int>>(), new List<Tuple<Point2d, int>>() };
            bool[] defualtJinExist = new bool[4];
            for (int i = 0; i < lines.Count; i++)
            {
                int pointsIndex = Tools.IsX(lines[i]) ? 0 : 1;
                int tmpCount = 0;
                // The start point is tested first and the end point only if the start produced
                // nothing. For the first crossed edge, the crossing and the inside endpoint are
                // recorded and that edge is marked as having a bar.
                for (int j = 0; j < 2 && tmpCount == 0; j++)
                {
                    Point2d tp = j != 0 ? lines[i].EndPoint : lines[i].StartPoint;
                    if (tp.X > ext1.X && tp.X < ext2.X && tp.Y > ext1.Y && tp.Y < ext2.Y)
                    {
                        for (int k1 = 0; k1 < 4; k1++)
                        {
                            if (!lines[i].IsParallelTo(fJLines[k1], new Tolerance(0.1, 0)))
                            {
                                Point2d[] ptss = lines[i].IntersectWith(fJLines[k1]);
                                if (ptss != null && Tools.PointInPolygon(tp, pline) > 0)
                                {
                                    resultPoints[pointsIndex].Add(Tuple.Create(ptss[0], 1));
                                    resultPoints[pointsIndex].Add(Tuple.Create(tp, 0));
                                    defualtJinExist[k1] = true;
                                    tmpCount++;
                                    break;
                                }
                            }
                        }
                    }
                }
                // A segment with neither end strictly inside still counts if its midpoint is
                // inside the polygon. In that case every non-parallel edge it meets, normally two,
                // contributes a crossing.
                if (tmpCount == 0)
                {
                    if (Tools.PointInPolygon(lines[i].MidPoint, pline) > 0)//两个端点不在框内的线段,根据两边筋判断
                    {
                        for (int k1 = 0; k1 < 4; k1++)
                        {
                            if (!lines[i].IsParallelTo(fJLines[k1], new Tolerance(0.1, 0)))
                            {
                                Point2d[] rts = lines[i].IntersectWith(fJLines[k1]);
                                if (rts != null)
                                {
                                    resultPoints[pointsIndex].Add(Tuple.Create(rts[0], 1));
                                    defualtJinExist[k1] = true;
                                }
                            }
                        }
                    }
                }
            }
            //添加原有筋
            for (int i = 0; i < 4; i++)
            {
                // An edge without a selected bar contributes its midpoint to the opposite list, so
                // each list keeps points along one direction only.
                if (!defualtJinExist[i])
                {
                    int index = Tools.IsX(fJLines[i]) ? 1 : 0;
                    resultPoints[index].Add(Tuple.Create(fJLines[i].MidPoint, 0));
                }
            }
            // Each list needs at least two points and one needs more than two. The test is
            // repeated after NormalizePoints, because merging close points can shrink the lists.
            if (Math.Min(resultPoints[0].Count, resultPoints[1].Count) > 1 && Math.Max(resultPoints[0].Count, resultPoints[1].Count) > 2)
            {
                NormalizePoints(resultPoints[0]);
                NormalizePoints(resultPoints[1]);
            }
            else
            {
                return;
            }
            if (Math.Min(resultPoints[0].Count, resultPoints[1].Count) > 1 && Math.Max(resultPoints[0].Count, resultPoints[1].Count) > 2)
            {
                bool  z = false;
                // z decides which list becomes points1. A list 0 with exactly two points swaps. If
                // neither list has two, spans decide; for example, list 0 spanning 2400 and list 1
                // spanning 4000 swaps.
                if (resultPoints[0].Count == 2)
                {
                    z = true;
                }
                else if (resultPoints[1].Count != 2)
                {
                    var x1 = resultPoints[0][0].Item1 - resultPoints[0][resultPoints[0].Count - 1].Item1;
                    var x2 = resultPoints[1][0].Item1 - resultPoints[1][resultPoints[1].Count - 1].Item1;
                    if (x1.Length < 2500 && x2.Length > 3500 || x1.Length < 3300 && x2.Length > 5000) z = true;
                }
                if (EBan.Current.XSFS_FBJ == XSFS_FBJ.文字框)
                {
                    DrawTextFrame(tr, resultPoints[z ? 1 : 0], resultPoints[z ? 0 : 1]);
                }
                else
                {
                    DrawLines(tr, resultPoints[z ? 1 : 0], resultPoints[z ? 0 : 1]);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NormalizePoints(List<Tuple<Point2d, int>> points)
        {
            // The first two points define the reference line, and every later point is replaced by
            // its projection onto it. This needs at least two points, which the caller's count
            // check ensures.
            LineSegment2d zHLine = new LineSegment2d(points[0].Item1, points[1].Item1);
            for (int m = 2; m < points.Count; m++)
            {
                points[m] = Tuple.Create(points[m].Item1.GetProjectedPoint(zHLine), points[m].Item2);
            }
            if (zHLine.IsX())
            {
                points.Sort((p1, p2) => p1.Item1.X.CompareTo(p2.Item1.X));
            }
            else
            {
                points.Sort((p1, p2) => p1.Item1.Y.CompareTo(p2.Item1.Y));
            }
            // Walking backwards, any point within 100 of its predecessor is removed, so indices
            // still to be visited are not shifted. Points that are all close together can collapse
            // to one.
            if (points.Count > 2)
            {
                for (int m = points.Count - 1; m > 0; m--)
                {
                    if ((points[m].Item1 - points[m - 1].Item1).Length < 100)
                    {
                        points.RemoveAt(m);
                    }
                }
            }
            // Only the two lowest and two highest points are kept; for example, six points keep
            // indices 0, 1, 4 and 5.
            if (points.Count > 4)
            {
                points.RemoveRange(2, points.Count - 4);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetDistances(List<Tuple<Point2d, int>> points, ref double[] dist, ref Point2d[] ptS)
        {
            // With four points, the two outer spans go to dist and the inner pair 1–2 to ptS. With
            // three, the pair next to a flag-0 start becomes ptS. With two, only ptS is set and
            // dist keeps the caller's zeros.
            if (points.Count > 3)
            {
                dist[0] = (points[0].Item1 - points[1].Item1).Length;
                dist[1] = (points[2].Item1 - points[3].Item1).Length;
                ptS[0] = points[1].Item1; ptS[1] = points[2].Item1;
            }
            else if (points.Count == 3)
            {
                if (points[0].Item2 == 0)
                {
                    dist[0] = (points[1].Item1 - points[2].Item1).Length;
                    ptS[0] = points[0].Item1; ptS[1] = points[1].Item1;
                }
                else
                {
                    dist[0] = (points[0].Item1 - points[1].Item1).Length;
                    ptS[0] = points[1].Item1; ptS[1] = points[2].Item1;
                }
            }
            else if (points.Count == 2)
            {
                ptS[0] = points[0].Item1; ptS[1] = points[1].Item1;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawLines(Transaction tr, List<Tuple<Point2d, int>> points1, List<Tuple<Point2d, int>> points2)
        {
            Vector2d dir1, dir2;
            // The directions come from the first two points of each list; both lists hold at least
            // two points when called from DrawByRectangle.
            dir1 = (points1[1].Item1 - points1[0].Item1).GetNormal();
            dir2 = (points2[1].Item1 - points2[0].Item1).GetNormal();
            // Distribution bars are drawn only if JBZJ_FBJ is longer than 5 characters and points1
            // has four points. With two points in points2, a single line spans the inner pair and
            // sits between those two points.
            if (points1.Count > 3 && EBan.Current.JBZJ_FBJ.Length > 5)
            {
                //确定插入位置      
                if (points2.Count == 2)
                {
                    DrawFenBuJinLine(tr, dir1, new LineSegment2d(points1[1].Item1, points1[2].Item1), points2[0].Item1.ToPoint3d(), points2[1].Item1.ToPoint3d());
                }
                else if (points2.Count > 3)
                {
                    // 长向拉通 gives 1 and 短向拉通 gives 2. The full spans len1 and len2 then decide
                    // which direction runs through: 10 lets the points1 lines use the outer points
                    // 0–3, and 20 does the same for points2. With 0, both use the inner 1–2.
                    int n4ac = 0;
                    if (EBan.Current.XSFS_FBJ == XSFS_FBJ.长向拉通)
                    {
                        n4ac = 1;
                    }
                    else if (EBan.Current.XSFS_FBJ == XSFS_FBJ.短向拉通)
                    {
                        n4ac = 2;
                    }
                    if (n4ac > 0)
                    {
                        double len1 = (points1[0].Item1 - points1[3].Item1).Length;
                        double len2 = (points2[0].Item1 - points2[3].Item1).Length;
                        if (len1 >= len2 && n4ac == 1 || len1 < len2 && n4ac == 2)
                        {
                            n4ac = 10;
                        }
                        else
                        {
                            n4ac = 20;
                        }
                    }
                    // Each direction gets two lines, placed centrally over the pairs 0–1 and 2–3
                    // of the other list.
                    DrawFenBuJinLine(tr, dir1, new LineSegment2d(points1[n4ac == 10 ? 0 : 1].Item1, points1[n4ac == 10 ? 3 : 2].Item1), points2[0].Item1.ToPoint3d(), points2[1].Item1.ToPoint3d());
                    DrawFenBuJinLine(tr, dir1, new LineSegment2d(points1[n4ac == 10 ? 0 : 1].Item1, points1[n4ac == 10 ? 3 : 2].Item1), points2[2].Item1.ToPoint3d(), points2[3].Item1.ToPoint3d());

                    DrawFenBuJinLine(tr, dir2, new LineSegment2d(points2[n4ac == 20 ? 0 : 1].Item1, points2[n4ac == 20 ? 3 : 2].Item1), points1[0].Item1.ToPoint3d(), points1[1].Item1.ToPoint3d());
                    DrawFenBuJinLine(tr, dir2, new LineSegment2d(points2[n4ac == 20 ? 0 : 1].Item1, points2[n4ac == 20 ? 3 : 2].Item1), points1[2].Item1.ToPoint3d(), points1[3].Item1.ToPoint3d());
                }
            }
            // Extra _WDJ bars need JBZJ_WDJ longer than 5 characters and both full spans longer
            // than CD_WDJ. A Sign + 1 instance then draws one bar each way across the inner
            // region.
            if (EBan.Current.JBZJ_WDJ.Length > 5 && points1.Count > 3 && points2.Count > 3)
            {
                if (points1[0].Item1 - points1[3].Item1 is Vector2d vec1 && vec1.Length > EBan.Current.CD_WDJ)
                {
                    if (points2[0].Item1 - points2[3].Item1 is Vector2d vec2 && vec2.Length > EBan.Current.CD_WDJ)
                    {
                        Ban_FenBuJin pBan2 = new Ban_FenBuJin(Sign + 1, BianHao, DdNo3[21358]);
                        DrawWenDuJinLine(pBan2, tr, dir1, new LineSegment2d(points1[1].Item1, points1[2].Item1), points2[1].Item1.ToPoint3d(), points2[2].Item1.ToPoint3d());
                        DrawWenDuJinLine(pBan2, tr, dir2, new LineSegment2d(points2[1].Item1, points2[2].Item1), points1[1].Item1.ToPoint3d(), points1[2].Item1.ToPoint3d());
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawWenDuJinLine(Ban_FenBuJin FJJBan, Transaction tr, Vector2d dir, LineSegment2d ln2d, Point3d p1, Point3d p2)
        {
            // The segment is moved parallel so that the midpoint of p1–p2 lies on it. The move
            // changes ln2d in place, and the callers pass a freshly built segment.
            Point2d mPt = p1.MidPoint(p2).ToPoint2d();
            Point2d testPt = mPt.GetProjectedPoint(ln2d);
            ln2d.TransformBy(Matrix2d.Displacement(mPt - testPt));//线段平移至两点中点
            // Both ends are extended by the second instance's YanShenChangDu along dir, so its own
            // settings rather than this instance's decide the overhang.
            ln2d = new LineSegment2d(ln2d.StartPoint - dir * FJJBan.YanShenChangDu, ln2d.EndPoint + dir * FJJBan.YanShenChangDu);
            SteelShape newSt = new SteelShape(ln2d);
            newSt.SetDiagonal(p1, p2);
            // The count comes from the range length between Bjfw_s and Bjfw_e that SetDiagonal
            // derives, together with that instance's spacing and start distance.
            newSt.SL = Tools.GetQuantity(newSt.Bjfw_s.DistanceTo(newSt.Bjfw_e), FJJBan.GangJinZhiJu.jj1, FJJBan.QiBuJu);
            newSt.Zwz = FJJBan.WanGou; newSt.Ywz = FJJBan.WanGou;
            newSt.SetFenBuJinXData(FJJBan, DdNo3[21364]);
            Tools.AddEntity(tr, newSt.GetLine(false, -2), AutoDraw.LayerName_WenDuJin);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawFenBuJinLine(Transaction tr, Vector2d dir, LineSegment2d ln2d, Point3d p1, Point3d p2)
        {
            // Example: segment (0,0)–(1000,0), p1 (500,200), p2 (500,600) gives midpoint
            // (500,400). The shift is then (0,400), and with dir along X and extension 150 the bar
            // runs (-150,400)–(1150,400).
            Point2d mPt = p1.MidPoint(p2).ToPoint2d();
            Point2d testPt = mPt.GetProjectedPoint(ln2d);
            ln2d.TransformBy(Matrix2d.Displacement(mPt - testPt));//线段平移至两点中点
            ln2d = new LineSegment2d(ln2d.StartPoint - dir * YanShenChangDu, ln2d.EndPoint + dir * YanShenChangDu);
            SteelShape newSt = new SteelShape(ln2d);
            newSt.SetDiagonal(p1, p2);
            newSt.SL = Tools.GetQuantity(newSt.Bjfw_s.DistanceTo(newSt.Bjfw_e), GangJinZhiJu.jj1, QiBuJu);
            // Unlike the _WDJ variant, this bar carries no hook and goes on AutoDraw.LayerName.
            newSt.SetFenBuJinXData(this, DdNo3[21370]);
            Tools.AddEntity(tr, newSt.GetLine(false, -2), AutoDraw.LayerName);
        }
        /// <summary>
        /// 文字框法钢筋配料图
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="points1"></param>
        /// <param name="points2"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawTextFrame(Transaction tr, List<Tuple<Point2d, int>> points1, List<Tuple<Point2d, int>> points2)
        {
            Vector2d dir1, dir2;
            dir1 = (points1[1].Item1 - points1[0].Item1).GetNormal();
            // dir2 is dir1 turned 90° left, and q2 is the rotation given to the schedule texts.
            dir2 = dir1.RotateLeft90();
            double q2;
            q2 = dir1.Angle;
            double[] dist1 = new double[2], dist2 = new double[2];
            Point2d[] ptS1 = new Point2d[2], ptS2 = new Point2d[2];
            GetDistances(points1, ref dist1, ref ptS1);
            GetDistances(points2, ref dist2, ref ptS2);
            Point2d mpt1 = new LineSegment2d(ptS1[0], ptS1[1]).MidPoint;
            Point2d mpt2 = new LineSegment2d(ptS2[0], ptS2[1]).MidPoint;
            // The foot of mpt2 on a long line through mpt1 along dir2 gives a point central in
            // both directions of the inner region. That point anchors the frame and the texts.
            var nearest = mpt2.GetPerpendicularFoot(mpt1.Add(-dir2 * 20000), mpt1.Add(dir2 * 20000), 10);
            Point2d nearestPt = nearest.Item1;
            double d1 = (ptS1[0] - ptS1[1]).Length;
            double d2 = (ptS2[0] - ptS2[1]).Length;
            // The d1 × d2 rectangle around nearestPt is shown only as temporary editor vectors in
            // colour 6 and is not added to the database.
            Point2d[] cPoints = new Point2d[4];
            cPoints[0] = nearestPt.Add(-dir1 * d1 / 2).Add(-dir2 * d2 / 2);
            cPoints[1] = cPoints[0].Add(dir2 * d2);
            cPoints[2] = cPoints[1].Add(dir1 * d1);
            cPoints[3] = cPoints[0].Add(dir1 * d1);
            for (int k2 = 0; k2 < cPoints.Length; k2++)
            {
                Tools.WorkingEditor.DrawVector(cPoints[k2].ToPoint3d(), cPoints[k2 + 1 < cPoints.Length ? k2 + 1 : 0].ToPoint3d(), 6, true);
            }
            // With two points in points2, one text is produced, and the lengths go through
            // Tools.ceiling with QZ_FBJ. When points2 starts with a flag-0 point and d2 > d1, bars
            // run along dir2 and are counted over both outer spans of points1.
            if (points2.Count == 2 && EBan.Current.JBZJ_FBJ.Length > 5)
            {
                if (points1.Count > 3)
                {
                    if (points2[0].Item2 == 0 && d2 > d1)
                    {
                        int gs = 0;
                        gs = Tools.GetQuantity(dist1[0], GangJinZhiJu.jj1, QiBuJu) + Tools.GetQuantity(dist1[1], GangJinZhiJu.jj1, QiBuJu);
                        CreateSteel(Tools.ceiling(d2 + YanShenChangDu * 2, EBan.Current.QZ_FBJ), gs, nearestPt, dir2.Angle, DdNo3[21376]);
                    }
                    else
                    {
                        CreateSteel(Tools.ceiling(d1 + YanShenChangDu * 2, EBan.Current.QZ_FBJ), Tools.GetQuantity(d2, GangJinZhiJu.jj1, QiBuJu), nearestPt, q2, DdNo3[21382]);
                    }
                }
                else
                {
                    // With points1 at three points or fewer, bars run along dir2 and are counted
                    // over the larger of its two spans.
                    CreateSteel(Tools.ceiling(d2 + YanShenChangDu * 2, EBan.Current.QZ_FBJ), Tools.GetQuantity(Math.Max(dist1[0], dist1[1]), GangJinZhiJu.jj1, QiBuJu), nearestPt, dir2.Angle, DdNo3[21388]);
                }

                Tools.AddEntity(tr, BuildText("分", -2), AutoDraw.LayerName_FenBuJin);
            }
            else if (points1.Count > 2 && points2.Count > 2)
            {
                // For two-way layouts the text stack is shifted 150 along dir2. Each entry of
                // pBanDatas is {kind, length 1, count 1, length 2, count 2}, in step with pBans.
                nearestPt = nearestPt.Add(dir2 * 150);
                List<Ban_FenBuJin> pBans = new List<Ban_FenBuJin>();
                List<int[]> pBanDatas = new List<int[]>();
                if (EBan.Current.JBZJ_FBJ.Length > 5)
                {
                    pBans.Add(this);
                    int gs1 = Tools.ceiling(d1 + YanShenChangDu * 2, EBan.Current.QZ_FBJ);
                    int gs2 = Tools.ceiling(d2 + YanShenChangDu * 2, EBan.Current.QZ_FBJ);
                    // A span of 100 or less adds no bars; for example, outer spans 80 and 1200
                    // count only the 1200.
                    int gs_fgj = (dist2[0] > 100 ? Tools.GetQuantity(dist2[0], GangJinZhiJu.jj1, QiBuJu) : 0) +
                        (dist2[1] > 100 ? Tools.GetQuantity(dist2[1], GangJinZhiJu.jj1, QiBuJu) : 0);
                    int gs_zgj = (dist1[0] > 100 ? Tools.GetQuantity(dist1[0], GangJinZhiJu.jj1, QiBuJu) : 0) +
                        (dist1[1] > 100 ? Tools.GetQuantity(dist1[1], GangJinZhiJu.jj1, QiBuJu) : 0);
                    pBanDatas.Add(new int[5] { 1, gs1, gs_fgj, gs2, gs_zgj });
                }
                if (EBan.Current.JBZJ_WDJ.Length > 5 && points1.Count > 3 && points2.Count > 3)
                {
                    if ((points1[0].Item1 - points1[3].Item1).Length > EBan.Current.CD_WDJ && (points2[0].Item1 - points2[3].Item1).Length > EBan.Current.CD_WDJ)
                    {
                        // The Sign + 1 instance reads the _WDJ settings, so its extension, spacing
                        // and QZ_WDJ rounding differ from this instance's.
                        Ban_FenBuJin pBan2 = new Ban_FenBuJin(Sign + 1, BianHao, DdNo3[21400]);
                        pBans.Add(pBan2);
                        int gs1 = Tools.ceiling(d1 + pBan2.YanShenChangDu * 2, EBan.Current.QZ_WDJ);
                        int gs1_f = Tools.GetQuantity(d2, pBan2.GangJinZhiJu.jj1, pBan2.QiBuJu);
                        int gs2 = Tools.ceiling(d2 + pBan2.YanShenChangDu * 2, EBan.Current.QZ_WDJ);
                        int gs2_f = Tools.GetQuantity(d1, pBan2.GangJinZhiJu.jj1, pBan2.QiBuJu);
                        pBanDatas.Add(new int[5] { 2, gs1, gs1_f, gs2, gs2_f });
                    }
                }
                if (pBans.Count == 0) return;
                // The stack starts 1.5 text heights per instance back and advances 1.5 heights per
                // text. With two instances and a height of 200, texts sit at -600, -300, 0 and
                // +300 from nearestPt.
                Point2d startPt = nearestPt.Add(-dir2 * (pBans[0].FontHeight * 1.5 * pBans.Count));
                for (int i = 0; i < pBans.Count; i++)
                {
                    string fw1 = pBanDatas[i][0] == 1 ? DdNo3[21412] : DdNo3[21406];
                    // CreateSteel makes a fresh DBText on each call, so the two BuildText calls
                    // per instance add two separate entities.
                    pBans[i].CreateSteel(pBanDatas[i][1], pBanDatas[i][2], startPt, q2, fw1);
                    Tools.AddEntity(tr, pBans[i].BuildText(fw1, -2), fw1 == DdNo3[21418] ? AutoDraw.LayerName_FenBuJin : AutoDraw.LayerName_WenDuJin);
                    startPt = startPt.Add(dir2 * pBans[0].FontHeight * 1.5);
                    pBans[i].CreateSteel(pBanDatas[i][3], pBanDatas[i][4], startPt, q2, DdNo3[21424]);
                    Tools.AddEntity(tr, pBans[i].BuildText(fw1, -2), fw1 == DdNo3[21430] ? AutoDraw.LayerName_FenBuJin : AutoDraw.LayerName_WenDuJin);
                    startPt = startPt.Add(dir2 * pBans[0].FontHeight * 1.5);
                }
            }
        }
        /// <summary>
        /// 文字高度
        /// </summary>
        internal int FontHeight;
        /// <summary>
        /// 文本内容
        /// </summary>
        internal string TextContent;
        /// <summary>
        /// 编号
        /// </summary>
        internal string BianHao;
        /// <summary>
        /// 弯钩
        /// </summary>
        internal string WanGou;
        /// <summary>
        /// 钢筋及钢筋间距
        /// </summary>
        internal GangJinS GangJinZhiJu;
        /// <summary>
        /// 起步距
        /// </summary>
        internal int QiBuJu;
        /// <summary>
        /// 两端延伸长度
        /// </summary>
        internal int YanShenChangDu;
        /// <summary>
        /// 根数(N)
        /// </summary>
        internal int GenShu;
        /// <summary>
        /// 单筋长度
        /// </summary>
        internal int ChangDu;
        internal int Reserved1;
        internal string ExtraInfo;
        /// <summary>
        /// Both constructors set this to 1, and AddSteelShape copies it to the shape's groupCount.
        /// </summary>
        internal int Multiplier;
        internal int Reserved2;
        // Sort keys of the renumbering (ToolCenter).
        internal int BE_Ycolumn;
        internal int GE_Xcolumn;
        /// <summary>
        /// 绘制钢筋配料图
        /// </summary>
        /// <param name="len">长度</param>
        /// <param name="gs">根数</param>
        /// <param name="mpt">对齐点</param>
        /// <param name="angle">角度</param>
        /// <param name="fw">文字类型（默认："分"）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateSteel(int len, int gs, Point2d mpt, double angle, string fw = "分")
        {
            // A new text replaces PeiLiaoText, so any earlier one stays with whoever holds it.
            // GenShu and ChangDu are stored so that BuildText can rebuild the same numbers.
            PeiLiaoText = new DBText();
            TextContent = BianHao + fw + len + DdNo3[21436] + gs + DdNo3[21442] + GangJinZhiJu.GetLevelDiameterText();
            // The hook is appended only when fw equals the table entry.
            TextContent += fw == DdNo3[21448] ? DdNo3[21454] + WanGou : "";
            GenShu = gs;
            ChangDu = len;
            PeiLiaoText.TextString = TextContent;
            PeiLiaoText.Height = FontHeight;
            PeiLiaoText.Position = mpt.ToPoint3d();
            PeiLiaoText.Rotation = angle;
            // With centre/middle justification AutoCAD places the text by AlignmentPoint, which is
            // therefore set to the same point as Position.
            PeiLiaoText.VerticalMode = TextVerticalMode.TextVerticalMid;
            PeiLiaoText.HorizontalMode = TextHorizontalMode.TextCenter;
            PeiLiaoText.AlignmentPoint = mpt.ToPoint3d();
        }
        /// <summary>
        /// 依据闭合多段线及所选线段生成分布筋
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="pline">闭合多段线</param>
        /// <param name="lines">所选线段</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawByPolyline(Transaction tr, Polyline pline, List<LineSegment2d> lines)
        {

            int vtsCount = pline.NumberOfVertices;//闭合线端点数
            List<EFBJData> efbjDatas = new List<EFBJData>();
            // One EFBJData is built per polyline edge i→i+1, with the last edge wrapping to vertex
            // 0, so edge k's neighbours are k−1 and k+1 modulo the count.
            efbjDatas.Add(new EFBJData(pline.GetPoint3dAt(0).ToPoint2d(), pline.GetPoint3dAt(1).ToPoint2d()));
            for (int i = 1; i < vtsCount; i++)
            {
                efbjDatas.Add(new EFBJData(pline.GetPoint3dAt(i).ToPoint2d(), pline.GetPoint3dAt(i + 1 < vtsCount ? i + 1 : 0).ToPoint2d()));
            }
            int lineCount = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                int tmpCount = 0; int tmpIndex = 0;
                for (int k = 0; k < efbjDatas.Count; k++)
                {
                    if (!lines[i].IsParallelTo(efbjDatas[k].SelectedLine, new Tolerance(0.1, 0)))
                    {
                        Point2d[] rts = lines[i].IntersectWith(efbjDatas[k].SelectedLine);
                        if (rts != null)
                        {
                            // On a four-edge outline, a segment with neither end inside crosses
                            // through. It marks edge k and the opposite edge k±2 with FitError -2,
                            // and the opposite PointA is the crossing projected onto that edge.
                            if (efbjDatas.Count == 4 && Tools.PointInPolygon(lines[i].StartPoint, pline) < 1 && Tools.PointInPolygon(lines[i].EndPoint, pline) < 1)
                            {
                                if (efbjDatas[k].FitError != -2)
                                {
                                    int opIndex = k + 2 <= 3 ? k + 2 : k - 2;
                                    efbjDatas[k].PointA = rts[0];
                                    efbjDatas[opIndex].PointA = rts[0].GetProjectedPoint(efbjDatas[opIndex].SelectedLine);
                                    efbjDatas[k].FitError = efbjDatas[opIndex].FitError = -2; tmpCount = 2;
                                }
                            }
                            else
                            {
                                // A segment ending inside claims each crossed edge that is not yet
                                // taken, storing the crossing as PointA and flagging ShowRed.
                                if (!efbjDatas[k].ShowRed && efbjDatas[k].FitError != -2)
                                {
                                    tmpIndex = k;
                                    tmpCount = tmpCount + 1;
                                    efbjDatas[k].PointA = rts[0];
                                    efbjDatas[k].FitError = 0;
                                    efbjDatas[k].ShowRed = true;
                                }
                            }
                        }
                    }
                }
                // Exactly one claimed edge gets the inside endpoint as PointB, and its FitError
                // becomes the inside length. More than one adds 10 to lineCount, which rules out
                // the later lineCount == 4 test.
                if (tmpCount == 1)
                {
                    if (Tools.PointInPolygon(lines[i].StartPoint, pline) > 0)
                    {
                        efbjDatas[tmpIndex].PointB = lines[i].StartPoint;
                    }
                    else if (Tools.PointInPolygon(lines[i].EndPoint, pline) > 0)
                    {
                        efbjDatas[tmpIndex].PointB = lines[i].EndPoint;
                    }
                    efbjDatas[tmpIndex].FitError = (efbjDatas[tmpIndex].PointB - efbjDatas[tmpIndex].PointA).Length;
                    lineCount = lineCount + 1;
                }
                else if (tmpCount > 1)
                {
                    lineCount = lineCount + 10;
                }
            }
            int resetCount = 0;
            // The -2 marks are counted and then cleared to 0, so later FitError > 200 tests ignore
            // through-crossing edges.
            if (efbjDatas.Count == 4)//十字型则通过比较判断
            {
                for (int i = 0; i < 4; i++)
                {
                    if (efbjDatas[i].FitError == -2)
                    {
                        resetCount = resetCount + 1;
                        efbjDatas[i].FitError = 0;
                    }
                }
            }
            if (lineCount == 0 || resetCount == 4)
            {
                return;
            }
            if (resetCount == 2)
            {
                // For one through-crossing, edge 1 is used when edge 0 carries an inside bar over
                // 200, and edge 0 otherwise. For example, marks on edges 0 and 2 leave edge 0 at
                // 0, which selects index 0.
                int index = efbjDatas[0].FitError > 200 ? 1 : 0;
                var pt = GetOffsetPoints(efbjDatas, index);
                DrawFenBuJinLine(tr, efbjDatas[index].MoveVector, new LineSegment2d(pt[0], pt[1]), efbjDatas[index].PointA.ToPoint3d(), efbjDatas[index <= 1 ? index + 2 : index - 2].PointA.ToPoint3d());
                return;
            }
            for (int i = 0; i < efbjDatas.Count; i++)
            {
                // Every edge whose inside bar is longer than 200 gets a distribution line,
                // distributed between PointB and PointA.
                if (efbjDatas[i].FitError > 200)
                {
                    var pt = GetOffsetPoints(efbjDatas, i);
                    DrawFenBuJinLine(tr, efbjDatas[i].MoveVector, new LineSegment2d(pt[0], pt[1]), efbjDatas[i].PointB.ToPoint3d(), efbjDatas[i].PointA.ToPoint3d());
                }
            }
            // Extra _WDJ bars need exactly four single-edge segments on a four-edge outline, and
            // both FirstPoint–NearestPoint distances must exceed CD_WDJ.
            if (EBan.Current.JBZJ_WDJ.Length > 5 && efbjDatas.Count == 4 && lineCount == 4)
            {
                double[] dens = new double[2];
                dens[0] = (efbjDatas[1].NearestPoint - efbjDatas[1].FirstPoint).Length;
                dens[1] = (efbjDatas[0].NearestPoint - efbjDatas[0].FirstPoint).Length;
                if (dens.Min() > EBan.Current.CD_WDJ)
                {
                    Ban_FenBuJin pBan2 = new Ban_FenBuJin(Sign + 1, BianHao, DdNo3[21460]);
                    for (int i = 0; i < 2; i++)
                    {
                        Vector2d dir = (efbjDatas[1 + i].SelectedLine.EndPoint - efbjDatas[1 + i].SelectedLine.StartPoint).GetNormal();
                        // The bar length is the edge distance minus the inside lengths at both
                        // ends. For example, 5000 − 1200 − 1300 gives a bar of 2500 starting at
                        // PointB.
                        var ePt = efbjDatas[i].PointB + dir * (dens[i] - efbjDatas[i].FitError - efbjDatas[i + 2].FitError);
                        DrawWenDuJinLine(pBan2, tr, dir, new LineSegment2d(efbjDatas[i].PointB, ePt), efbjDatas[1 - i].PointB.ToPoint3d(), efbjDatas[3 - i].PointB.ToPoint3d());
                    }
                }
            }
        }
        /// <summary>
        /// 判断点是否正向或负向偏移后相交
        /// </summary>
        /// <param name="fbjData"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Point2d[] GetOffsetPoints(List<EFBJData> fbjData, int index)
        {
            int count = fbjData.Count;
            // indexN and indexP are the previous and next edges with wrap-around; for example,
            // index 0 of 4 gives neighbours 3 and 1.
            int indexN = index != 0 ? index - 1 : count - 1;
            Point2d pt1 = fbjData[index].FirstPoint;
            // When the previous edge carries a bar longer than 200, pt1 moves along MoveVector. It
            // moves forward by that bar's length when the foot result's second item is below
            // 100000, and back by the length minus YanShenChangDu otherwise.
            if (fbjData[indexN].FitError > 200)
            {
                if (fbjData[indexN].PointB.GetPerpendicularFoot(fbjData[index].FirstPoint, fbjData[index].NearestPoint, 10).Item2 < 100000)
                {
                    pt1 = pt1 + fbjData[index].MoveVector * fbjData[indexN].FitError;
                }
                else
                {
                    pt1 = pt1 - fbjData[index].MoveVector * (fbjData[indexN].FitError - YanShenChangDu);
                }
            }
            int indexP = index + 1 <= count - 1 ? index + 1 : index + 1 - count;
            Point2d pt2 = fbjData[index].NearestPoint;
            // This is the same rule for pt2 with the next edge, using opposite signs so that the
            // end moves toward or away from pt1 symmetrically.
            if (fbjData[indexP].FitError > 200)
            {
                if (fbjData[indexP].PointB.GetPerpendicularFoot(fbjData[index].FirstPoint, fbjData[index].NearestPoint, 10).Item2 < 100000)
                {
                    pt2 = pt2 - fbjData[index].MoveVector * fbjData[indexP].FitError;
                }
                else
                {
                    pt2 = pt2 + fbjData[index].MoveVector * (fbjData[indexP].FitError - YanShenChangDu);
                }
            }
            return new Point2d[2] { pt1, pt2 };
        }
    }
}
