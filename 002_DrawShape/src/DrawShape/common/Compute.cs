/*
 * Splits and splices bar drawings held as SteelDrawing objects. MySortList flattens a drawing into
 * parallel lists: segment lengths, per-vertex values, vertex labels, x/y coordinates and optional
 * per-segment values. These lists live in instance fields that every later step reads and changes.
 * Fenjie cuts one bar into several drawings at marker labels, and CalPoint re-spaces each piece's
 * vertices. BuildShapeList stores the splice parameters, reloads the lists, then calls
 * BuildPlainSegments when all lengths are fixed, or BuildRangeSegments (through Cal3 and Cal4)
 * when a length is a range. Each result is an object[] rebuilt through
 * CreateSeltetra.CreateSeltetra_point, so parameters from the last call stay in effect for the
 * next.
 */
using Etable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;


namespace DrawShape.common
{
    /// <summary>
    /// Keeps the drawing now being processed and its flattened lists as shared instance state;
    /// BuildPlainSegments and BuildRangeSegments are public but depend on lists and parameters that
    /// BuildShapeList has just loaded.
    /// </summary>
    public class Compute
    {
        //解析对象
        private SteelDrawing jt;
        /// <summary>
        /// Segment lengths as text, one per segment; an entry may still hold a "a~b" range, an "R"
        /// form or a "*" count until it is parsed.
        /// </summary>
        private List<string> lis_cd;
        /// <summary>
        /// One integer per vertex from the second vertex on, taken from labels that are signed
        /// numbers (0 otherwise); it is used by absolute value in Dgv.GetKoujian to get a deduction
        /// that is then scaled by w.
        /// </summary>
        private List<int> lis_jd;
        /// <summary>
        /// One label per vertex; numeric labels are moved into lis_jd and left as "".
        /// </summary>
        private List<string> lis_jt;

        //计算接驳时用到的参数///////////////
        private List<float> lis_pt;
        /// <summary>
        /// Filled only when some length contains "~", with one value per segment (0 when a segment
        /// has none); an empty list means null is passed on instead of per-segment values.
        /// </summary>
        private List<float> lis_hd;
        /// <summary>
        /// Length available for the first bar; BuildShapeList overwrites it.
        /// </summary>
        private int lenStart = 6000;
        /// <summary>
        /// Stock length of each full bar after the first; every full piece moves forward by lenMid
        /// - jtLen because of the joint overlap.
        /// </summary>
        private int lenMid = 9000;
        /// <summary>
        /// Label written on every new joint vertex, with jtLen appended when jtLen &gt; 0.
        /// </summary>
        private string jtType = "";
        private int jtLen;
        /// <summary>
        /// Diameter factor used to scale deductions and end lengths.
        /// </summary>
        private int w = 20;
        //调整直径数组的大小
        private int num = 11;
        //用户之前标注的调整直径
        private List<int> lis_jieDim = new List<int>();
        /// <summary>
        /// Set once any segment length is a range; it routes BuildShapeList to BuildRangeSegments
        /// and turns on range grouping in Cal3.
        /// </summary>
        private bool isZD = false;
        //成对拆开钢筋的间距
        int dimension;
        //调整左边弯长变右边
        private bool isLeft = false;
        //接驳翻转
        private bool isF = false;
        #region  拆分钢筋

        /// <summary>
        /// Returns a list of object[] { SteelDrawing piece, extra text }. The list is empty when
        /// there are fewer than two segments or the joined labels fail the marker pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList Fenjie(SteelDrawing jt0)
        {
            jt = jt0;
            ArrayList arrJt = new ArrayList();

            MySortList();

            // Marker pattern: the text ends in 5, 特 or D but is not exactly "5"; "5特" and "D"
            // match, "5" does not.
            Regex regex = new Regex(@"^(?!5$).*[5特D]$");
            // The pattern is anchored at both ends, so the joined text matches only when the last
            // label ends in 5, 特 or D.
            if (lis_cd.Count < 2 || !regex.IsMatch(string.Join(",", lis_jt)))
                return arrJt;

            bool is5 = false;

            //处理5特，配对出现的5特拆开

            var tempT = lis_jt.FindAll(t => regex.IsMatch(t)).ToList();
            // is5 is set when at least two labels are markers and the first of them is "5特".
            if (tempT.Count > 1 && tempT[0] == "5特")
                is5 = true;

            // k is the first vertex of the current piece; a piece covers vertices k..i and shares
            // vertex i with the next piece.
            int k = 0;
            for (int i = 1; i < lis_jt.Count; i++)
            {
                // A piece ends at each marker vertex and at the last vertex.
                if (regex.IsMatch(lis_jt[i]) || i == lis_jt.Count - 1)
                {
                    // n vertices give n-1 segments; for example k=0, i=3 gives 4 labels, 3 lengths
                    // and 8 coordinates.
                    int n = i - k + 1;

                    string[] cds = new string[n - 1];
                    int[] jds = new int[n - 1];
                    string[] jts = new string[n];
                    float[] pts = new float[n * 2];
                    float[] hds = null;
                    string three = "";

                    lis_cd.CopyTo(k, cds, 0, cds.Length);
                    lis_jd.CopyTo(k, jds, 0, jds.Length);
                    lis_jt.CopyTo(k, jts, 0, jts.Length);
                    lis_pt.CopyTo(k * 2, pts, 0, pts.Length);
                    if (lis_hd.Count > 0)
                    {
                        hds = new float[n - 1];
                        lis_hd.CopyTo(k, hds, 0, hds.Length);
                    }

                    // A single-segment piece whose length holds "_" is split at '*'; the part
                    // before it stays as the length and the part after it goes into the returned
                    // extra text.
                    if (n == 2 && cds[0].Contains("_"))
                    {
                        string[] ss = cds[0].Split('*');
                        cds[0] = ss[0];
                        three = ss[1];
                    }

                    //提取字首字尾
                    for (int u = 0; u < jts.Length; u++)
                    {
                        // Labels containing "引" take the first label of the whole bar when that
                        // first label ends in 5 (and is not "5").
                        if (jts[u].Contains("引") && Regex.IsMatch(lis_jt[0], @"^(?!5$).*[5]$"))
                        {
                            jts[u] = lis_jt[0];

                        }
                    }


                    // Clears every non-marker label except labels that contain "钢筋直径".
                    for (int u = 0; u < jts.Length; u++)
                    {
                        if (jts[u].Contains("钢筋直径"))
                            continue;
                        if (!regex.IsMatch(jts[u]))
                            jts[u] = "";

                        //调整尾部
                        if (u == jts.Length - 1 && i != lis_jt.Count - 1)
                        {
                            string lastStr = "7,拆,标";
                            if (lastStr.Contains(new Regex(@"^(.).*").Replace(jts[u], "$1")))
                            {
                                if (!is5)
                                {
                                    jts[u] = jts[u].Contains("") ? "" : "";
                                }
                                else
                                {
                                    // In the paired "5特" case, the shared vertex in lis_jt becomes
                                    // "5引", so the next piece (copied from index k=i) starts with
                                    // it; is5 is cleared so this happens once.
                                    lis_jt[i] = "5引";
                                    is5 = false;
                                }

                            }
                            else
                                jts[u] = "5引";
                        }

                    }

                    // Re-spaces the piece so each segment keeps its direction but takes its parsed
                    // length.
                    pts = CalPoint(cds, pts);


                    SteelDrawing jt2 = CreateSeltetra.CreateSeltetra_point(cds, pts, jts, hds, true, null, 0);


                    if (regex.IsMatch(jts[0]))
                    {
                        string lisStr = "_5引";
                        if (!(lisStr.Contains(new Regex(@"^(.).*").Replace(jts[0], ""))))
                        {
                            if (jt2.Shapes.Count > 0 && jt2.Shapes[0] is SteelShape)
                            {
                                ((SteelShape)jt2.Shapes[0]).mVertexs[0].JieTous[0].IsDraw = false;
                            }
                        }
                    }


                    // Pieces with no shapes are dropped.
                    if (jt2.Shapes.Count > 0)
                        arrJt.Add(new object[] { jt2, three });



                    k = i;
                }
            }

            return arrJt;
        }

        //按规则为各位置元素赋值（即容易出错的从第二个起之后的钢筋赋长值）
        [MethodImpl(MethodImplOptions.NoInlining)]
        private float[] CalPoint(string[] a, float[] b)
        {
            // Rebuilds the vertices from the original first vertex, chaining each new vertex from
            // the previous new one. A length that does not parse, or is under the minimum (800 for
            // one or two segments, 500 otherwise), is raised to that minimum. Example: a={"300"},
            // b={0,0,100,50} gives l=800 and ly forced to 0, so c={0,0,800,0}.
            if (a.Length < 1)
                return b;
            float[] c = new float[b.Length];
            c[0] = b[0];
            c[1] = b[1];
            for (int i = 0; i < a.Length; i++)
            {
                float l = 0;
                float.TryParse(a[i], out l);
                int dl = a.Length < 3 ? 800 : 500;
                if (l < dl)
                    l = dl;
                float lx = b[i * 2 + 2] - b[i * 2];
                float ly = b[i * 2 + 3] - b[i * 2 + 1];
                // With a single segment the direction is always made horizontal.
                if (a.Length == 1)
                    ly = 0;
                if (lx == 0)
                {
                    c[i * 2 + 2] = c[i * 2];
                    c[i * 2 + 3] = c[i * 2 + 1] + (ly > 0 ? l : -l);
                }
                else if (ly == 0)
                {
                    c[i * 2 + 2] = c[i * 2] + (lx > 0 ? l : -l);
                    c[i * 2 + 3] = c[i * 2 + 1];
                }
                else
                {
                    // Sloped segment: moves l along the unit vector of the original direction.
                    float v = (float)Math.Sqrt(lx * lx + ly * ly);
                    c[i * 2 + 2] = c[i * 2] + l * lx / v;
                    c[i * 2 + 3] = c[i * 2 + 1] + l * ly / v;
                }
            }
            return c;
        }
        #endregion


        //接驳计算
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList BuildShapeList(SteelDrawing jt0, int lenStart1, int lenMid1, string jtType1, int jtLen1, int zj1, int gs1, bool zfs1, bool fx1)
        {
            // Stores the splice parameters for the helpers to use: first-bar length, stock length,
            // joint label and overlap, diameter, range count, and the left and flip flags.
            jt = jt0;
            lenStart = lenStart1;
            lenMid = lenMid1;
            jtType = jtType1;
            jtLen = jtLen1;
            w = zj1;
            num = gs1;
            isLeft = zfs1;
            isF = fx1;

            ArrayList arraylist = new ArrayList();

            MySortList();


            // Merges runs of 左/右-labelled segments before lengths are read, when the joined labels
            // have no 0, comma or 7 as the first character.
            if (Regex.IsMatch(string.Join("", lis_jt), @"^(?![0,7]).*(左|右)"))
                MergeSideSegments();

            //如果字首有大数字并且大于钢筋总长,且不是变半径，错误

            List<int> cb22 = new List<int>();
            // cb22 holds one integer per segment (the first bound of a range, or 0 when the text
            // does not parse). Each range refills lis_jieDim through ParseRange, so the last range
            // wins.
            for (int i = 0; i < lis_cd.Count; i++)
            {
                int value = 0;
                if (lis_cd[i].Contains("~"))
                {
                    int.TryParse(lis_cd[i].Split('~')[0], out value);
                    lis_jieDim = ParseRange(lis_cd[i]);
                    isZD = true;
                }
                else
                    int.TryParse(lis_cd[i], out value);
                cb22.Add(value);

            }

            int max0 = cb22.Max();
            // Without a range, the longest segment is the only value for Cal3 to process.
            if (lis_jieDim.Count == 0)
                lis_jieDim.Add(max0);

            int sub4 = cb22.Sum();
            // A fixed-length bar shorter than one stock length needs no splice, so the result is
            // empty.
            if (sub4 < lenMid && !isZD)
                return arraylist;


            // Index of the first longest segment; only that segment is spliced in the range case.
            int k = cb22.IndexOf(max0);
            if (isZD == false)
                BuildPlainSegments(ref arraylist, jt);
            else
                BuildRangeSegments(ref arraylist, k, cb22, jt);
            return arraylist;
        }

        //不变径接驳计算
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildPlainSegments(ref ArrayList arrL, SteelDrawing jiantu)
        {
            //操作列表，当右边弯长接驳到左边单根筋时传入
            if (isF)//当旋转180度的时候，需要对图元的值进行翻转
            {
                ReverseList(ref lis_cd, ref lis_jd, ref lis_jt, ref lis_pt, ref lis_hd);
            }


            List<string> lis_cd_add = new List<string>();
            List<string> lis_jt2_add = new List<string>();
            List<float> lis_pt2_add = new List<float>();
            List<float> lis_hd2_add = null;

            List<string> lis_cd_change = new List<string>();

            if (lis_hd.Count > 0)
                lis_hd2_add = new List<float>();
            // The output starts with the original first label and vertex; each segment then
            // appends its pieces and its own end vertex.
            lis_jt2_add.Add(lis_jt[0]);
            lis_pt2_add.Add(lis_pt[0]);
            lis_pt2_add.Add(lis_pt[1]);

            //取出字首长度
            int lenStart1 = lenStart;
            // A leading "引" label uses up part of the first bar, so its end length is taken from
            // the budget.
            if (lis_jt[0].Contains("引"))
                lenStart1 -= Get5Length(lis_jt[0], w);

            //计算
            for (int i = 0; i < lis_cd.Count; i++)
            {
                int v1 = 0;
                int.TryParse(lis_cd[i], out v1);
                // The whole segment fits in what is left of the current bar; keep it and reduce
                // the budget.
                if (lenStart1 > v1)
                {
                    lenStart1 = lenStart1 - v1;
                    lis_cd_add.Add(lis_cd[i]);
                    if (lis_hd.Count > 0) lis_hd2_add.Add(lis_hd[i]);
                }
                else
                {
                    // The segment is cut into s1 (what the current bar still holds), num1 full
                    // stock pieces and a tail l1. Example: budget 6000, v1 20000, lenMid 9000,
                    // jtLen 0 gives v1 14000, num1 1, l1 5000, so the lengths are 6000, 9000, 5000
                    // and the next budget is 4000. A zero remainder turns the last full piece into
                    // the tail; a non-zero tail gets jtLen added for the overlap.
                    v1 = v1 - lenStart1;
                    int s1 = lenStart1;
                    int num1 = v1 / (lenMid - jtLen);
                    int l1 = v1 % (lenMid - jtLen);

                    if (l1 == 0 && num1 > 0)
                    {
                        num1--;
                        l1 = lenMid;
                    }
                    else if (l1 != 0)
                        l1 = l1 + jtLen;

                    lenStart1 = (int)(lenMid - l1);
                    // A tail under 200 shows a message and returns before anything is added to
                    // arrL.
                    if (l1 < 200)
                    {
                        MessageBox.Show("接驳后的数据错误！");
                        return;
                    }
                    List<string> lis_cd1 = new List<string>();
                    lis_cd1.Add(s1 + "");
                    // Two or more equal full pieces are written as one "lenMid~count" entry.
                    if (num1 > 1)
                        lis_cd1.Add(lenMid + "~" + num1);
                    else if (num1 == 1)
                        lis_cd1.Add(lenMid + "");
                    if (l1 > 0)
                        lis_cd1.Add(l1 + "");

                    lis_cd_add.AddRange(lis_cd1);
                    // New joint vertices are spaced evenly along the original segment, whatever
                    // the real piece lengths are.
                    float dx1 = (lis_pt[i * 2 + 2] - lis_pt[i * 2]) / lis_cd1.Count;
                    float dy1 = (lis_pt[i * 2 + 3] - lis_pt[i * 2 + 1]) / lis_cd1.Count;
                    for (int j = 1; j < lis_cd1.Count; j++)
                    {
                        if (jtLen > 0)
                            lis_jt2_add.Add(jtType + jtLen);
                        else
                            lis_jt2_add.Add(jtType);
                        lis_pt2_add.Add(lis_pt[i * 2] + dx1 * j);
                        lis_pt2_add.Add(lis_pt[i * 2 + 1] + dy1 * j);
                    }
                    // The segment's per-segment value is repeated for each piece it was cut into.
                    if (lis_hd.Count > 0)
                    {
                        for (int j = 0; j < lis_cd1.Count; j++)
                            lis_hd2_add.Add(lis_hd[i]);
                    }

                    lis_cd_change.Add(lis_cd[i]);
                }
                // After each original segment the budget also loses the vertex deduction, w times
                // GetKoujian of that vertex's value.
                lenStart1 -= (int)(w * Dgv.GetKoujian(Math.Abs(lis_jd[i])));

                lis_jt2_add.Add(lis_jt[i + 1]);
                lis_pt2_add.Add(lis_pt[(i + 1) * 2]);
                lis_pt2_add.Add(lis_pt[(i + 1) * 2 + 1]);

            }
            //如果是单独3外皮，则要在最后添加“3”，
            if (isLeft && jtType == "3")
            {
                for (int i = lis_jt2_add.Count - 2; i >= 0; i--)
                {
                    if (lis_jt2_add[i].Contains("4"))
                    {
                        lis_jt2_add[i] = lis_jt2_add[i].Replace("4", "3");
                        break;
                    }
                }
            }


            if (isF)//当旋转180度的时候，需要对图元的值进行翻转，在前面改直径值是利用该函数方便改的，但是运算要按照之前的数值来运算，所以在运算之后再转过来
            {
                ReverseList(ref lis_cd_add, ref lis_jd, ref lis_jt2_add, ref lis_pt2_add, ref lis_hd2_add);

            }


            //获得其他标记，如起点，三点弯折等
            List<string> stringList = new List<string>();
            // Text from every DataTextShape is passed on as extra labels, or null when there is
            // none.
            for (int i = 0; i < jiantu.Shapes.Count; i++)
            {
                if (jiantu.Shapes[i] is DataTextShape)
                {
                    stringList.Add((jiantu.Shapes[i] as DataTextShape).Text.Text);
                }
            }

            SteelDrawing jiantu2 = CreateSeltetra.CreateSeltetra_point(lis_cd_add.ToArray(), lis_pt2_add.ToArray(), lis_jt2_add.ToArray(), lis_hd2_add == null ? null : lis_hd2_add.ToArray(), false, stringList.Count > 0 ? stringList.ToArray() : null, 0);


            // Entry: the new drawing, "从" followed by the original lengths that were cut (joined
            // with "，"), and the count num.
            arrL.Add(new object[] { jiantu2, "从" + string.Join("，", lis_cd_change), num });


        }

        //翻转列表
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReverseList(ref List<string> lis_cd, ref List<int> lis_jd, ref List<string> lis_jt, ref List<float> lis_pt, ref List<float> lis_hd)
        {

            // Reverses the lists in place; only lis_pt is replaced by a new list.
            lis_cd.Reverse();
            lis_jd.Reverse();
            // The per-vertex values are shifted so the count stays the same; for example [a,b,0]
            // becomes [0,b,a] and then [b,a,0].
            lis_jd.RemoveAt(0);
            lis_jd.Add(0);

            lis_jt.Reverse();
            if (lis_hd != null) lis_hd.Reverse();

            List<float> lislis_pt3 = new List<float>();
            // Coordinates are reversed as pairs so each x stays with its y.
            for (int i = lis_pt.Count / 2 - 1; i >= 0; i--)
            {
                lislis_pt3.Add(lis_pt[i * 2]);
                lislis_pt3.Add(lis_pt[i * 2 + 1]);
            }
            lis_pt = lislis_pt3;
        }


        //变左右进行计算
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildRangeSegments(ref ArrayList arrL, int index, List<int> lis_cd2, SteelDrawing jiantu)
        {
            // num2 is the length left of the chosen segment and num3 is the length right of it;
            // each side later gets its own vertex deductions and end "引" lengths.
            int num2 = 0;
            int num3 = 0;
            for (int i = 0; i < index; i++)
            {
                num2 += lis_cd2[i];
            }
            for (int i = index + 1; i < lis_cd2.Count; i++)
            {
                num3 += lis_cd2[i];
            }

            // Vertices before index add their deduction to the left side; all the rest add theirs
            // to the right side.
            for (int i = 0; i < lis_jd.Count - 1; i++)
            {
                if (i < index)
                    num2 += (int)(w * Dgv.GetKoujian(Math.Abs(lis_jd[i])));
                else
                    num3 += (int)(w * Dgv.GetKoujian(Math.Abs(lis_jd[i])));
            }

            if (lis_jt[0].Contains("引"))
                num2 += Get5Length(lis_jt[0], w);
            if (lis_jt.Last().Contains("引"))
                num3 += Get5Length(lis_jt.Last(), w);

            // isLeft stays on only for joint type "左" with at least 200 on the right.
            if (isLeft == true)
            {
                if (jtType != "左" || num3 < 200)
                    isLeft = false;
            }

            // For a flipped drawing the two sides swap, and each list from Cal3 is reversed.
            if (isF == true)
            {//当旋转180度的时候，需要对图元的值进行翻转
                int wk = num2;
                num2 = num3;
                num3 = wk;
            }
            int q = 0;
            // Each pass takes a group of range values off lis_jieDim through Cal3 and adds one
            // object[] { drawing, spacing text, count }. At most 20 passes run.
            while (lis_jieDim.Count > 0 && q < 20)
            {
                int d = 1;
                int ldim = lis_jieDim[0];
                object[] objs = new object[] { "", "", "" };

                List<string> lis_cd_add = Cal3(num2, lis_jieDim[0], num3, ref d);
                if (isF == true)
                {
                    lis_cd_add.Reverse();
                }



                //获得其他标记，如起点，三点弯折等
                List<string> stringList = new List<string>();
                for (int i = 0; i < jiantu.Shapes.Count; i++)
                {
                    if (jiantu.Shapes[i] is DataTextShape)
                    {
                        stringList.Add((jiantu.Shapes[i] as DataTextShape).Text.Text);
                    }
                }

                objs[0] = Cal4(lis_cd_add, index, stringList.ToArray());
                // Spacing text: the first value, plus "~" and the last value the group covers;
                // ldim 3000, dimension 100, d 4 gives " 间 3000~3300".
                string tempD = " 间 " + ldim;
                if (d > 1)
                    tempD += ("~" + (ldim + (d - 1) * dimension));
                objs[1] = tempD;
                if (isZD)
                    objs[2] = d;
                else
                    objs[2] = num;
                arrL.Add(objs);
                q++;

            }
        }
        /// <summary>
        /// a is the left length, b the value being spliced, e the right length, and f returns how
        /// many range values this piece list covers (1 unless grouping changes it). Returns the
        /// length strings for the spliced segment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        List<string> Cal3(int a, int b, int e, ref int f)
        {
            //用来记录数量
            int c = 0;
            int num1 = 0;
            int residue = 0;
            // When one stock bar is longer than b, the segment stays a single piece; otherwise the
            // first piece is what the first bar has left after the left side, followed by full
            // pieces and a residue, as in BuildPlainSegments.
            if (lenMid > b)
            {
                c = b;
            }
            else
            {
                c = lenStart - a;

                num1 = (b - c) / (lenMid - jtLen);
                residue = (b - c) % (lenMid - jtLen);
                if (residue == 0 && num1 > 0)
                {
                    num1--;
                    residue = lenMid;
                }
                else if (residue != 0)
                    residue += jtLen;
            }

            bool isTrue = true;
            //接到右边不满足，接到左边
            if (residue + e > lenMid)
            {
                if (lenStart < lenMid)
                {
                    int v1 = (residue + e - lenMid) / 1000 * 1000;
                    if ((residue + e - lenMid) % 1000 > 0)
                        v1 += 1000;
                    c += v1;
                    residue -= v1;
                }
                else
                {
                    int v2 = (lenMid - residue) / 1000 * 1000;
                    if ((lenMid - residue) % 1000 > 0)
                        v2 += 1000;
                    if (c - v2 > 0)
                    {
                        c -= v2;
                        num1++;
                        residue = residue + v2 - (lenMid - jtLen);
                    }
                }
                isTrue = false;
            }

            // A residue of 1 to 199 is shifted by 1000, from a full piece or from the first piece.
            if (residue > 0 && residue < 200)
            {
                if (lenStart < lenMid && num1 > 1)
                {
                    c += 1000;
                    num1--;
                    residue = lenMid + residue - 1000 - jtLen;
                }
                else
                {
                    c -= 1000;
                    residue += 1000;
                }
                isTrue = false;
            }

            if (!isTrue)
                MessageBox.Show("请检查接驳后的钢筋是否满足要求！");

            //分析del
            int s_del = 0;
            // Range grouping: jcd is the piece that changes with the range (the residue, or c when
            // c is the only piece). It counts how many next values, each dimension longer, still
            // fit with e inside lenMid. Example: jcd 5000, dimension 500, e 2000, lenMid 9000
            // fails at i=5, so f=5 and s_del=7000.
            if (isZD && lis_jieDim.Count > 0 && isTrue)
            {
                int jcd = 0;
                //该长度为非变径结束
                if (residue > 0)
                {
                    jcd = residue;
                }
                else if (residue == 0 && num1 == 0)
                {
                    jcd = c;
                }

                for (int i = 1; i < lis_jieDim.Count; i++)
                {

                    if ((jcd + dimension * i + e) > lenMid)
                    {

                        f = i;///***拆分之后的值
                        if (i > 1 || i == lis_jieDim.Count - 1)
                        {
                            s_del = (jcd + dimension * (i - 1));
                        }
                        break;
                    }
                    else
                    {
                        // All remaining values fit, so every one of them is taken and s_del is the
                        // last one.
                        if (i == lis_jieDim.Count - 1 && !((jcd + dimension * (i) + e) > lenMid))
                        {
                            f = i + 1;///***拆分之后的值
                            s_del = (jcd + dimension * i);
                            break;
                        }
                    }
                }
            }
            // Removes the values this piece list covers; the loop in BuildRangeSegments ends when
            // none are left.
            lis_jieDim.RemoveRange(0, f);

            // Local list of length strings, separate from the lis_jd field; the changing piece is
            // written as "start~end" when grouping found an end.
            List<string> lis_jd = new List<string>();
            if (residue == 0 && num1 == 0 && s_del > 0)
                lis_jd.Add(c + "~" + s_del);
            else
                lis_jd.Add(c + "");
            if (num1 > 1)
                lis_jd.Add(lenMid + "~" + num1);
            else if (num1 == 1)
                lis_jd.Add(lenMid + "");
            if (residue > 0)
            {
                if (s_del > 0)
                    lis_jd.Add(residue + "~" + s_del);
                else
                    lis_jd.Add(residue + "");
            }

            return lis_jd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        SteelDrawing Cal4(List<string> lis_cd_add, int a, string[] b)
        {
            // Works on copies, so the shared lists stay unchanged for the next range pass.
            List<string> lis_cd2 = new List<string>(lis_cd);
            List<string> lis_jt2 = new List<string>(lis_jt);
            List<float> lis_pt2 = new List<float>(lis_pt);
            List<float> lis_hd2 = null;
            if (lis_hd.Count > 0)
                lis_hd2 = new List<float>(lis_hd);


            //把选择的段画成折叠
            lis_cd2.RemoveAt(a);
            // Segment a is replaced by the pieces from Cal3.
            lis_cd2.InsertRange(a, lis_cd_add);

            List<string> lis_jt3 = new List<string>();
            List<float> lis_pt3 = new List<float>();
            List<float> lis_hd3 = new List<float>();
            float dx1 = (lis_pt[a * 2 + 2] - lis_pt[a * 2]) / lis_cd_add.Count;
            float dy1 = (lis_pt[a * 2 + 3] - lis_pt[a * 2 + 1]) / lis_cd_add.Count;
            // One joint vertex goes between each pair of pieces, spaced evenly along segment a.
            // Without a joint length, an isLeft splice marks the last joint "5引".
            for (int j = 1; j < lis_cd_add.Count; j++)
            {
                if (jtLen > 0)
                    lis_jt3.Add(jtType + jtLen);
                else if (isLeft && j == lis_cd_add.Count - 1)
                    lis_jt3.Add("5引");
                else
                    lis_jt3.Add(jtType);

                lis_pt3.Add(lis_pt[a * 2] + dx1 * j);
                lis_pt3.Add(lis_pt[a * 2 + 1] + dy1 * j);
                if (lis_hd.Count > 0) lis_hd3.Add(lis_hd[a]);
            }

            lis_jt2.InsertRange(a + 1, lis_jt3);
            lis_pt2.InsertRange(a * 2 + 2, lis_pt3);
            if (lis_hd.Count > 0) lis_hd2.InsertRange(a + 1, lis_hd3);

            //有些图元是没有stringList参数的，将判断为全为空时设为null
            if (b != null && b.All(t => t == ""))
                b = null;

            return CreateSeltetra.CreateSeltetra_point(lis_cd2.ToArray(), lis_pt2.ToArray(), lis_jt2.ToArray(), lis_hd2 == null ? null : lis_hd2.ToArray(), false, b, 0);
        }


        //帮助取出宽度直径
        [MethodImpl(MethodImplOptions.NoInlining)]
        List<int> ParseRange(string a)
        {
            List<int> a2 = new List<int>();
            string pattern = @"^(\d+)~(\d+)";
            if (Regex.IsMatch(a, pattern))
            {
                Match match1 = Regex.Match(a, pattern);
                int v1 = int.Parse(match1.Groups[1].Value);
                int v2 = int.Parse(match1.Groups[2].Value);
                dimension = (int)((Math.Abs(v2 - v1) / (double)(num - 1)));
                for (int i = 0; i < num; i++)
                {
                    a2.Add(Math.Min(v1, v2) + dimension * i);
                }
            }
            else
                a2.Add(int.Parse(a));

            return a2;
        }

        #region 数据转换


        [MethodImpl(MethodImplOptions.NoInlining)]
        void MySortList()
        {
            // GetArray supplies lengths at [0], labels at [1] and coordinates at [2]; xx is the
            // vertex count.
            ArrayList get3 = jt.GetArray();
            lis_cd = ((string[])get3[0]).ToList();
            lis_jd = new List<int>();
            lis_jt = ((string[])get3[1]).ToList();
            lis_pt = ((float[])get3[2]).ToList();
            lis_hd = new List<float>();
            int xx = lis_pt.Count / 2;

            //如果图上有端部调整既为L1~L2时
            bool is53 = false;
            // The trailing "5特" label is dropped when the first steel shape's last vertex ends
            // with a level-1 joint that has a Type.
            SteelShape s2 = null;
            if (jt.Shapes.GetSteels() != null && jt.Shapes.GetSteels().Count > 0)
            {
                s2 = jt.Shapes.GetSteels()[0];
                if (s2.mVertexs != null && s2.mVertexs.Length != 0 && s2.mVertexs.Last().JieTous != null && s2.mVertexs.Last().JieTous.Count > 0 && s2.mVertexs.Last().JieTous.Last().Level == 1 && s2.mVertexs.Last().JieTous.Last().Type != null)
                    is53 = true;
            }
            if (lis_jt.Count > 0 && lis_jt.Count >= xx && lis_jt.Last() == "5特" && is53)
                lis_jt.RemoveAt(lis_jt.Count - 1);

            //第一个和最后一个如果是"若干~若干"
            //处理数值的形式
            //正数移位 
            if (lis_cd[0].Contains("~"))
            {
                // A leading range length moves into the first label with the label's value
                // negated; lengths "1000~2000" with label "30" give the label "1000~2000-30".
                int minus = -int.Parse(lis_jt[0]);
                lis_jt[0] = lis_cd[0] + minus;
                lis_cd.RemoveAt(0);
                if (!lis_cd.Last().Contains("~"))
                    lis_jt.Add("5引");
            }
            // A trailing "5引" is dropped while the labels already cover every vertex.
            if (lis_jt.Count >= xx && lis_jt.Last() == "5引")
                lis_jt.RemoveAt(lis_jt.Count - 1);
            //最后一位是R加变径的情况
            if (lis_cd.Last().Contains("~"))
            {
                int minus = -int.Parse(lis_jt[lis_jt.Count - 1]);
                lis_jt[lis_jt.Count - 1] = lis_cd.Last() + minus;
                lis_cd.RemoveAt(lis_cd.Count - 1);
            }

            // A leading "R" length is removed and "5引" appended; otherwise a missing first label
            // is filled with "5引".
            if (lis_cd[0] == "R")
            {
                lis_cd.RemoveAt(0);
                lis_jt.Add("5引");
            }
            else if (lis_jt.Count < xx)
                lis_jt.Insert(0, "5引");


            if (string.Join("", lis_cd).Contains("~"))
            {
                for (int i = 0; i < lis_cd.Count; i++)
                {
                    if (lis_cd[i].Contains("R"))
                    {
                        // Split on "~" and "R": "3000~R500" gives parts "3000", "" and "500", so
                        // the per-segment value is 500 and the length becomes 3000.
                        string[] s1 = lis_cd[i].Split(new string[] { "~", "R" }, StringSplitOptions.None);
                        float h1 = 0;
                        float.TryParse(s1[2], out h1);
                        lis_hd.Add(h1);
                        float h = 0;
                        float.TryParse(s1[0], out h);
                        lis_cd[i] = h + "";
                    }
                    else
                        lis_hd.Add(0);
                }
            }

            // Labels after the first that are signed numbers become per-vertex values, so lis_jd
            // gets exactly one entry per label from index 1 on.
            Regex regex = new Regex(@"^[±-]\d+$");
            for (int i = 1; i < lis_jt.Count; i++)
            {
                if (regex.IsMatch(lis_jt[i]))
                {
                    lis_jd.Add(int.Parse(lis_jt[i]));
                    lis_jt[i] = "";
                }
                else
                    lis_jd.Add(0);

            }

            // An empty last label is dropped when the labels outnumber the lengths by more than
            // one.
            if (lis_cd.Count < lis_jt.Count && lis_cd.Count != lis_jt.Count - 1 && lis_jt[lis_jt.Count - 1] == "")
            {
                lis_jt.RemoveAt(lis_jt.Count - 1);
            }
        }


        #region 5G情况的算法由B369旋双12到21，均为左，变左右时后面的值错误，为解决这个问题，先把这些情况进行接驳算法处理
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MergeSideSegments()
        {
            // return_length sums the run of merged lengths, return_lengthR sums their range spans,
            // and rnum counts the segments in the run.
            int return_length = 0;
            int return_lengthR = 0;
            int rnum = 0;
            for (int i = 1; i < lis_jt.Count; i++)
            {
                string hz = lis_cd[i - 1];
                int num = 1;
                //判断是否又出现左右关键字
                if (Regex.IsMatch(lis_jt[i], @"有|左|右") || return_length > 0)
                {
                    rnum++;
                    // Length forms: a plain number; "a~b", where the smaller bound is added and
                    // the span is kept apart; and "a*b", where a is multiplied by the count b.
                    if (Regex.IsMatch(hz, @"^\d+$"))
                    {
                        return_length += int.Parse(hz);
                    }
                    else if (Regex.IsMatch(hz, @"^\d+~\d+$"))
                    {
                        string[] cs = hz.Split('~');
                        int v1 = int.Parse(cs[0]);
                        int v2 = int.Parse(cs[1]);
                        if (v1 > v2)
                        {
                            int v = v1;
                            v1 = v2;
                            v2 = v;
                        }
                        return_length += v1;
                        return_lengthR += (v2 - v1);
                    }
                    else if (Regex.IsMatch(hz, @"^\d+\*\d+$"))
                    {
                        string[] cs = hz.Split('*');
                        int v1 = int.Parse(cs[0]);
                        num = int.Parse(cs[1]);
                        return_length += v1 * num;
                    }

                    if (Regex.IsMatch(lis_jt[i], @"^(?![0,7]).*(左|右)"))
                    {
                        // Takes the first run of digits in the label, drops its first digit and
                        // subtracts the rest times the count; a run "5120" subtracts 120.
                        int v1 = int.Parse(Regex.Match(lis_jt[i], @"[0-9]+").Value.Substring(1));
                        return_length -= v1 * num;
                    }
                }

                // When the run ends, its extra vertices, coordinates, values and lengths are
                // removed, and the earlier segment gets the total, or "total~total+span" when
                // there was a range.
                if (return_length > 0 && (i == lis_jt.Count - 1 || !Regex.IsMatch(lis_jt[i], @"^(?![0,7]).*(左|右)")))
                {
                    int l1 = rnum - 1;
                    lis_jt.RemoveRange(i - l1, l1);
                    lis_pt.RemoveRange((i - l1) * 2, l1 * 2);
                    lis_jd.RemoveRange(i - l1 - 1, l1);
                    lis_cd.RemoveRange(i - l1, l1);
                    string s = return_length + "";
                    if (return_lengthR > 0)
                        s = s + "~" + (return_length + return_lengthR);
                    lis_cd[i - l1 - 1] = s;
                    return_length = 0;
                    return_lengthR = 0;
                    rnum = 0;
                }

            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        int Get5Length(string a, int b)
        {
            // The part before "引" selects a weight-table entry at diameter b, multiplied by b; a
            // result under 10 falls back to evaluating that part times b. The part after "引" (0 if
            // absent) adds b times its GetKoujian deduction.
            string[] a3 = a.Split(new string[] { "引" }, StringSplitOptions.RemoveEmptyEntries);
            int old_len = Dgv.Round(DgvGJ.GetWeightTableData(b + "", "直径" + a3[0] + "") * b, 1);
            if (old_len < 10)
                old_len = (int)Dgv.TextToNum(Dgv.Eval(a3[0] + "*" + b, -1), 0);
            old_len += (int)(b * Dgv.GetKoujian((float)Math.Abs(Dgv.TextToNum(a3.Length > 1 ? a3[1] : "", 0))));
            return old_len;
        }
        #endregion


    }
}
