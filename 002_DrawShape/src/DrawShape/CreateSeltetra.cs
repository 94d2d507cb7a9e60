/*
 * Builds SteelDrawing objects for bar diagrams from text and coordinate input, then prepares them
 * for display. CreateSeltetra_ZY lays out a straight bar in rows from a list of segment lengths,
 * and TransJt turns each end-type name into hook segments for both ends. CreateSeltetra_point and
 * CreateSeltetra_point1 redraw a polyline from flat coordinate pairs, and CreateFromJTK fills the
 * texts and symbols of a stored diagram. The three generating builders finish the same way: they
 * add SteelShape objects, centre the group, run 起始距离大对先下先上节头 and refreshTextPoint on each bar, and
 * then let wz add free texts and ChangeAngle snap bend angles before Height is recomputed.
 * Exceptions inside the builders are shown in a MessageBox, and whatever was built so far is still
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms;
using Etable;
using Grand;
using System.Data;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using DrawingTools;
using PolylineOffset;

namespace DrawShape
{
    /// <summary>
    /// The class holds no fields; each method works only on its arguments and on the drawing it
    /// builds or is given.
    /// </summary>
    public static class CreateSeltetra
    {
        /// <summary>
        /// Builds a straight bar laid out in rows. db_L and db_R name the left and right end types,
        /// optionally followed by a diameter and interval or extra entries; cd holds the segment
        /// length texts, jt the joint symbol text between segments and wz optional free texts. The
        /// left hook is built backwards from the start vertex. The straight part advances at 0° in
        /// steps of n2 and wraps to a new row after a set number of segments, and the right hook is
        /// appended after the final vertex. When an end type cannot be resolved, a message is shown
        /// and null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SteelDrawing CreateSeltetra_ZY(string[] db_L,
            string[] db_R,
            string[] cd, string[] jt, string[] wz = null)
        {
            // Collects one SteelShape per row; it is returned even when an exception ends the
            // build early.
            SteelDrawing StreelShapeGroup = new SteelDrawing();
            try
            {
                // An empty joint list is treated like a missing one: a single empty entry lets
                // jt.Length and jt[0] be read later without an index error.
                if (jt != null && jt.Length == 0)
                    jt = new string[] { "" };
                List<Vertex> vertexs = new List<Vertex>();
                // Start vertex of the straight part, at (38, 22). Its Level 0 symbol is the slot
                // that a left end symbol later replaces. Left hook vertices are inserted in front
                // of it, so until the straight part starts this vertex is the last one in the
                // list.
                Vertex v = new Vertex(38, 22, 0, null);
                ShapeSymbol jt1 = new ShapeSymbol();
                jt1.Level = 0;
                v.JieTous.Add(jt1);
                vertexs.Add(v);

                PointF p;
                TextLable lable;
                // These end codes are filled by TransJt and copied into each SteelShape when it is
                // created, so rows closed before the right end is read still carry endType 0 and
                // an empty endCD.
                sbyte startType = 0;
                sbyte endType = 0;
                string startCD = "";
                string endCD = "";

                // A missing end list, or one holding a single empty string, defaults to JTB, the
                // name that TransJt's switch leaves without hook geometry.
                if (db_L == null || (db_L.Length == 1 && db_L[0] == ""))
                    db_L = new string[] { JtType.JTB.ToString() };

                if (db_R == null || (db_R.Length == 1 && db_R[0] == ""))
                    db_R = new string[] { JtType.JTB.ToString() };

                if (jt == null)
                    jt = new string[] { "" };
                // Each entry describes one left hook segment: label text, angle in degrees,
                // length, and the value passed as TextLable's fourth argument.
                List<System.Collections.ArrayList> newl = new List<ArrayList>();
                string duanbu = "";
                // TransJt may replace db_L, set startType and startCD from an end code, and put a
                // trailing JtType name into duanbu; it returns the hook triples or null.
                int[] dd = TransJt(ref startType, ref startCD, ref db_L, ref duanbu, true);
                // No triples, a lone entry that is not PTQ and no end code together mean the left
                // end could not be interpreted, so the user is told and no drawing is returned.
                if (dd == null && db_L.Length == 1 && db_L[0] != JtType.PTQ.ToString() && startType == 0)
                {
                    MessageBox.Show("起始节头错误！");
                    return null;
                }

                if (dd != null)
                {
                    // Entry j pairs db_L counted from the back with triple j of dd. For a db_L of
                    // length 3, j = 1 takes db_L[2] with dd[0..2] and j = 2 takes db_L[1] with
                    // dd[3..5]. dd must hold at least 3 × (db_L.Length − 1) values, otherwise the
                    // index error lands in the catch.
                    for (int j = 1; j < db_L.Length; j++)
                        newl.Add(new ArrayList
                        {
                            db_L[db_L.Length-j],
                            dd[j*3-3],
                            dd[j*3-2],
                            dd[j*3-1]
                        });
                }
                if (newl.Count > 0)
                {
                    // Each hook vertex is placed from the current first vertex along the triple's
                    // angle by its length, then inserted in front, so the hook grows outward from
                    // the start point. For example, angle 90 with length 18 puts the new vertex 18
                    // units along DirectionFromAngle(90) from the previous one.
                    for (int i = 0; i < newl.Count; i++)
                    {
                        p = ShapeGeometry.DirectionFromAngle((int)newl[i][1]);
                        Vertex v1 = new Vertex();
                        v1.X = vertexs[0].X + (int)(p.X * (int)newl[i][2]);
                        v1.Y = vertexs[0].Y + (int)(p.Y * (int)newl[i][2]);
                        lable = new TextLable(newl[i][0].ToString(), new PointF(), 0, (int)newl[i][3], new Tuple<int, int>(0, 0), new PointF(), true, false);
                        v1.length = lable;
                        ShapeSymbol jt2 = new ShapeSymbol();
                        jt2.Level = 0;
                        v1.JieTous.Add(jt2);
                        vertexs.Insert(0, v1);
                        // The outermost hook vertex, the last one inserted, gets the end symbol
                        // named by duanbu as a Level 1 symbol. The types JTP, JT_Package, JTP_GJ,
                        // JT_PACKAGED4 and JTPG_C_Package keep the symbol but set IsDraw to false.
                        if (duanbu != "" && i == newl.Count - 1)
                        {
                            jt2 = new ShapeSymbol(1, duanbu, true);
                            if (db_L[0] == JtType.JTP.ToString() || db_L[0] == JtType.JT_Package.ToString() ||
                                db_L[0] == JtType.JTP_GJ.ToString() || db_L[0] == JtType.JT_PACKAGED4.ToString() || db_L[0] == JtType.JTPG_C_Package.ToString())
                                jt2.IsDraw = false;
                            vertexs[0].JieTous[0] = jt2;
                        }
                    }
                }
                // When the first entry is itself a JtType name, its Level 1 symbol replaces the
                // first vertex's symbol and overrides any duanbu symbol set above. With three or
                // more entries, db_L[1] and db_L[2] are read as diameter and interval in the form
                // "18mm". A value that is not a number once "mm" is removed makes Int32.Parse
                // throw, and the build ends in the catch.
                if (Enum.IsDefined(typeof(JtType), db_L[0]))
                {
                    ShapeSymbol jt1b = new ShapeSymbol(1, db_L[0], true);
                    if (db_L.Length > 2)
                    {
                        jt1b.Diameter = Int32.Parse(db_L[1].Replace("mm", ""));
                        jt1b.Interval = Int32.Parse(db_L[2].Replace("mm", ""));
                    }

                    if (db_L[0] == JtType.JTP.ToString() ||
                        db_L[0] == JtType.JT_Package.ToString() || db_L[0] == JtType.JTP_GJ.ToString() ||
                        db_L[0] == JtType.JT_PACKAGED4.ToString() || db_L[0] == JtType.JTPG_C_Package.ToString())
                        jt1b.IsDraw = false;
                    vertexs[0].JieTous[0] = jt1b;
                }

                // n1 is the number of segments in the first row. A lone PTQ or empty left entry
                // allows 5 and moves the start vertex from x = 38 to 3, the x where later rows
                // begin. Otherwise the first row holds up to 4, or cd.Length when cd is shorter.
                int n1 = 4;
                if (db_L[0] == JtType.PTQ.ToString() && db_L.Length == 1 || (db_L[0] == "" && db_L.Length == 1))
                {
                    n1 = 5;
                    vertexs[vertexs.Count - 1].X -= 35;
                    // A leading length of "000" turns jt[0] into the left end symbol instead of a
                    // segment. Every cd entry equal to cd[0] is dropped, because IndexOf returns
                    // the first match, and jt shifts by one so that jt[i] still pairs with cd[i].
                    if (cd[0] == "000")
                    {
                        ShapeSymbol jt1c = new ShapeSymbol(1, jt[0], true);
                        vertexs[0].JieTous[0] = jt1c;
                        cd = cd.Where(s => cd.ToList().IndexOf(s) != 0).ToArray();
                        jt = jt.Skip(1).ToArray();
                    }
                }
                else
                {
                    if (cd.Length < n1) n1 = cd.Length;
                }
                Point newPoint4 = new Point(vertexs[vertexs.Count - 1].X, vertexs[vertexs.Count - 1].Y);
                // n2 is the horizontal step per segment. One segment gets 100, minus 20 for each
                // J_MA or J_MA_D4 end and minus 10 for each J_B or J_M end; J_MA on the left and
                // J_B on the right gives 70. Two segments get 52, and three or more get 34.
                int n2 = 34;
                if (cd.Length == 1)
                {
                    n2 = 100;
                    if (db_L[0] == JtType.J_MA.ToString() || db_L[0] == JtType.J_MA_D4.ToString())
                        n2 -= 20;
                    else if (db_L[0] == JtType.J_B.ToString() || db_L[0] == JtType.J_M.ToString())
                        n2 -= 10;

                    if (db_R[0] == JtType.J_MA.ToString() || db_R[0] == JtType.J_MA_D4.ToString())
                        n2 -= 20;
                    else if (db_R[0] == JtType.J_B.ToString() || db_R[0] == JtType.J_M.ToString())
                        n2 -= 10;
                }
                if (cd.Length == 2)
                    n2 = 52;
                if (cd.Length >= 3)
                    n2 = 34;
                // Remembers the last joint symbol added, so a row break can carry it to the start
                // of the next row.
                ShapeSymbol newjt1 = null;
                // Covers every segment except the last, which is closed after the loop, so jt
                // needs at least cd.Length − 1 entries. Joints are stored as extra symbols on the
                // row's single start vertex, not as new vertices; newPoint4 only tracks how far
                // the row has advanced.
                for (int i = 0; i < cd.Length - 1; i++)
                {
                    if (i < n1)
                    {
                        p = ShapeGeometry.DirectionFromAngle(0);
                        newPoint4.X = newPoint4.X + (int)(p.X * n2);
                        newPoint4.Y = newPoint4.Y + (int)(p.Y * n2);
                        // Segment i's text goes on the vertex itself for the first segment and on
                        // the most recent symbol afterwards, so each symbol labels the segment
                        // that starts at it.
                        lable = new TextLable(cd[i], new PointF(), 0, 1, new Tuple<int, int>(0, 0), new PointF(), true, false);
                        ShapeSymbol jt1b = new ShapeSymbol(jt[i]);
                        newjt1 = jt1b;
                        if (i == 0)
                            vertexs[vertexs.Count - 1].length = lable;
                        else
                            vertexs[vertexs.Count - 1].JieTous[vertexs[vertexs.Count - 1].JieTous.Count - 1].length = lable;

                        vertexs[vertexs.Count - 1].JieTous.Add(jt1b);
                    }
                    else
                    {
                        // Row-break test. With n1 = 4 it holds for i = 4, 9, 14 (4 + 5 × (i / 5)
                        // with integer division), so every row after the first has 5 segments;
                        // with n1 = 5 it holds for 5, 10, 15. This branch is reached only when n1
                        // is 4 or 5, because a smaller n1 equals cd.Length and i never reaches it.
                        if (i == n1 + 5 * (i / (n1 + 1)))
                        {
                            p = ShapeGeometry.DirectionFromAngle(0);
                            // Closes the row. A vertex is put at the row's end, segment i's text
                            // goes on the last symbol (or on the vertex when it has none), and the
                            // row end gets a Level 1 "106.5" symbol. The last joint symbol is
                            // removed here and reused through newjt1 as the next row's first
                            // symbol.
                            Vertex v2 = new Vertex();
                            v2.X = newPoint4.X;
                            v2.Y = newPoint4.Y;
                            lable = new TextLable(cd[i], new PointF(), 0, 1, new Tuple<int, int>(0, 0), new PointF(), true, false);
                            if (vertexs[vertexs.Count - 1].JieTousCount > 0)
                                vertexs[vertexs.Count - 1].JieTous[vertexs[vertexs.Count - 1].JieTous.Count - 1].length = lable;
                            else
                                vertexs[vertexs.Count - 1].length = lable;
                            ShapeSymbol jt2 = new ShapeSymbol(1, "106.5", true);
                            v2.JieTous.Add(jt2);
                            vertexs[vertexs.Count - 1].JieTous.RemoveAt(vertexs[vertexs.Count - 1].JieTous.Count - 1);
                            vertexs.Add(v2);
                            if (vertexs.Count >= 2)
                            {
                                SteelShape ss = new SteelShape
                                {
                                    mVertexs = vertexs.ToArray(),
                                    GjType = "1-1",
                                    GjVersion = "2020",
                                    mEndType = endType,
                                    mStartType = startType,
                                    StartCD = startCD,
                                    EndCD = endCD
                                };
                                Point point = new Point();
                                Point point2 = new Point();
                                ss.GetPoint(0, ref point, ref point2);
                                int y = point2.X - point.X;
                                ss.GetPoint(1, ref point, ref point2);
                                int x = point2.Y - point.Y;
                                // Interior vertices get their bend angle from GetAngle; the first
                                // and last vertices are skipped.
                                for (int j = 1; j < ss.mVertexs.Length - 1; j++)
                                    ss.mVertexs[j].Angle = ss.GetAngle(j);
                                StreelShapeGroup.Shapes.Add(ss);
                            }
                            vertexs.Clear();
                            // The next row starts at x = 3, 45 units below the current row, and
                            // begins with the carried joint symbol, or with a blank Level 0 symbol
                            // if no joint was made yet.
                            Vertex v3 = new Vertex(3, newPoint4.Y + 45, 0, null);
                            newPoint4 = new Point(v3.X, v3.Y);
                            ShapeSymbol jt3 = new ShapeSymbol();
                            jt3.Level = 0;
                            if (newjt1 != null)
                            {
                                jt3 = newjt1;
                            }
                            v3.JieTous.Add(jt3);
                            vertexs.Add(v3);
                        }
                        p = ShapeGeometry.DirectionFromAngle(0);
                        newPoint4.X = newPoint4.X + (int)(p.X * n2);
                        newPoint4.Y = newPoint4.Y + (int)(p.Y * n2);
                        lable = new TextLable(cd[i], new PointF(), 0, 1, new Tuple<int, int>(0, 0), new PointF(), true, false);

                        ShapeSymbol jt2b = new ShapeSymbol(jt[i]);
                        newjt1 = jt2b;
                        // On a break index the new row's start vertex has no earlier symbol, so
                        // the text goes on the vertex; other segments label the last symbol, as in
                        // the first row.
                        if (i == 0 || i == n1 + 5 * (i / (n1 + 1)))
                            vertexs[vertexs.Count - 1].length = lable;
                        else
                            vertexs[vertexs.Count - 1].JieTous[vertexs[vertexs.Count - 1].JieTous.Count - 1].length = lable;
                        vertexs[vertexs.Count - 1].JieTous.Add(jt2b);
                    }
                }
                // When the final segment falls on a break index, the row is closed the same way
                // but with a "104.5" end symbol, and the last row starts at x = 4. The test uses
                // jt.Length rather than cd.Length: with n1 = 4 and cd and jt both of length 5, 4
                // == 4 + 5 × (4 / 5) holds, so the last segment starts a new row.
                if (cd.Length - 1 == n1 + 5 * ((jt.Length - 1) / 5))
                {
                    p = ShapeGeometry.DirectionFromAngle(0);
                    Vertex v4 = new Vertex();
                    v4.X = newPoint4.X;
                    v4.Y = newPoint4.Y;
                    lable = new TextLable(cd[cd.Length - 1], new PointF(), 0, 1, new Tuple<int, int>(0, 0), new PointF(), true, false);
                    if (vertexs[vertexs.Count - 1].JieTousCount > 0)
                        vertexs[vertexs.Count - 1].JieTous[vertexs[vertexs.Count - 1].JieTous.Count - 1].length = lable;
                    else
                        vertexs[vertexs.Count - 1].length = lable;
                    ShapeSymbol jt2c = new ShapeSymbol(1, "104.5", true);
                    v4.JieTous.Add(jt2c);
                    vertexs[vertexs.Count - 1].JieTous.RemoveAt(vertexs[vertexs.Count - 1].JieTous.Count - 1);
                    vertexs.Add(v4);
                    if (vertexs.Count >= 2)
                    {
                        SteelShape ss = new SteelShape
                        {
                            mVertexs = vertexs.ToArray(),
                            GjType = "1-1",
                            GjVersion = "2020",
                            mEndType = endType,
                            mStartType = startType,
                            StartCD = startCD,
                            EndCD = endCD
                        };
                        Point point = new Point();
                        Point point2 = new Point();
                        ss.GetPoint(0, ref point, ref point2);
                        int x = point2.X - point.X;
                        ss.GetPoint(1, ref point, ref point2);
                        int y = point2.Y - point.Y;
                        for (int j = 1; j < ss.mVertexs.Length - 1; j++)
                            ss.mVertexs[j].Angle = ss.GetAngle(j);
                        StreelShapeGroup.Shapes.Add(ss);
                    }
                    vertexs.Clear();
                    Vertex v5 = new Vertex(4, newPoint4.Y + 45, 0, null);
                    newPoint4 = new Point(v5.X, v5.Y);
                    ShapeSymbol jt3 = new ShapeSymbol();
                    jt3.Level = 0;
                    if (newjt1 != null)
                    {
                        jt3 = newjt1;
                    }
                    v5.JieTous.Add(jt3);
                    vertexs.Add(v5);
                }
                // The final vertex ends the straight part one step n2 past the last row position
                // and carries a blank Level 0 symbol; the right hook grows from it.
                p = ShapeGeometry.DirectionFromAngle(0);
                Vertex v6 = new Vertex();
                v6.X = newPoint4.X + (int)(p.X * n2);
                v6.Y = newPoint4.Y + (int)(p.Y * n2);
                lable = new TextLable(cd[cd.Length - 1], new PointF(), 0, 1, new Tuple<int, int>(0, 0), new PointF(), true, false);
                // With no joints the last text always labels the vertex. Otherwise it goes on the
                // vertex only when the last index is a break index, computed here from cd.Length,
                // and on the last symbol in all other cases.
                if (jt.Length == 1 && jt[0] == "")
                    vertexs[vertexs.Count - 1].length = lable;
                else
                {
                    if ((cd.Length - 1) == n1 + 5 * ((cd.Length - 1) / (n1 + 1)))
                        vertexs[vertexs.Count - 1].length = lable;
                    else
                        vertexs[vertexs.Count - 1].JieTous[vertexs[vertexs.Count - 1].JieTous.Count - 1].length = lable;
                }
                ShapeSymbol jt4 = new ShapeSymbol();
                jt4.Level = 0;
                v6.JieTous.Add(jt4);
                vertexs.Add(v6);

                // Right end: TransJt runs with isL false, so its angles come back mirrored and the
                // side bits of each label code swapped.
                List<System.Collections.ArrayList> newr = new List<ArrayList>();
                duanbu = "";
                dd = TransJt(ref endType, ref endCD, ref db_R, ref duanbu, false);
                if (dd == null && db_R.Length == 1 && db_R[0] != JtType.PTQ.ToString() &&
                    endType == 0)
                {
                    MessageBox.Show("结束节头错误！");
                    return null;
                }

                if (dd != null)
                {
                    // Right triples are read from the end of dd. For a db_R of length 3, j = 2
                    // gives db_R[1] with dd[Length − 6 .. Length − 4], and j = 1 gives db_R[2]
                    // with the last three values, so entries come out in db_R order.
                    for (int j = db_R.Length - 1; j > 0; j--)
                        newr.Add(new ArrayList
                    {
                        db_R[db_R.Length-j],
                        dd[dd.Length-j*3],
                        dd[dd.Length-j*3+1],
                        dd[dd.Length-j*3+2]
                    });
                }
                if (newr.Count > 0)
                {
                    // Right hook vertices are appended after the current last vertex. Each
                    // segment's label, with its angle, is stored on the vertex the segment starts
                    // from, and the new vertex's blank symbol also keeps that angle.
                    for (int i = 0; i < newr.Count; i++)
                    {
                        p = ShapeGeometry.DirectionFromAngle((int)newr[i][1]);
                        Vertex v1 = new Vertex();
                        v1.X = vertexs[vertexs.Count - 1].X + (int)(p.X * (int)newr[i][2]);
                        v1.Y = vertexs[vertexs.Count - 1].Y + (int)(p.Y * (int)newr[i][2]);
                        int Angle = (int)newr[i][1];
                        lable = new TextLable(newr[i][0].ToString(), new PointF(), Angle, (int)newr[i][3], new Tuple<int, int>(0, 0), new PointF(), true, false);
                        vertexs[vertexs.Count - 1].length = lable;
                        ShapeSymbol jt2 = new ShapeSymbol();
                        jt2.Level = 0;
                        jt2.Angle = Angle;
                        v1.JieTous.Add(jt2);
                        vertexs.Add(v1);
                        // The duanbu from the right list becomes the final vertex's first symbol;
                        // it is added when that vertex has none and hidden for package-style
                        // types.
                        if (duanbu != "" && i == newr.Count - 1)
                        {
                            jt2 = new ShapeSymbol(1, duanbu, true);
                            if (db_R[0] == JtType.JTP.ToString() || db_R[0] == JtType.JT_Package.ToString() ||
                                db_R[0] == JtType.JTP_GJ.ToString() || db_R[0] == JtType.JT_PACKAGED4.ToString() || db_R[0] == JtType.JTPG_C_Package.ToString())
                                jt2.IsDraw = false;
                            if (vertexs[vertexs.Count - 1].JieTous.Count > 0)
                                vertexs[vertexs.Count - 1].JieTous[0] = jt2;
                            else
                                vertexs[vertexs.Count - 1].JieTous.Add(jt2);
                        }
                    }
                }
                // As at the left end, a JtType name in db_R[0] sets the final vertex's Level 1
                // symbol, with diameter and interval taken from db_R[1] and db_R[2] when given.
                if (Enum.IsDefined(typeof(JtType), db_R[0]))
                {
                    ShapeSymbol jt1b = new ShapeSymbol(1, db_R[0], true);
                    if (db_R.Length > 2)
                    {
                        jt1b.Diameter = Int32.Parse(db_R[1].Replace("mm", ""));
                        jt1b.Interval = Int32.Parse(db_R[2].Replace("mm", ""));
                    }
                    if (db_R[0] == JtType.JTP.ToString() ||
                        db_R[0] == JtType.JT_Package.ToString() || db_R[0] == JtType.JTP_GJ.ToString() ||
                        db_R[0] == JtType.JT_PACKAGED4.ToString() || db_R[0] == JtType.JTPG_C_Package.ToString())
                        jt1b.IsDraw = false;
                    if (vertexs[vertexs.Count - 1].JieTous.Count > 0)
                        vertexs[vertexs.Count - 1].JieTous[0] = jt1b;
                    else
                        vertexs[vertexs.Count - 1].JieTous.Add(jt1b);
                }
                // The remaining vertices, the last row plus the right hook, form the final
                // SteelShape.
                if (vertexs.Count >= 2)
                {
                    SteelShape ss = new SteelShape
                    {
                        mVertexs = vertexs.ToArray(),
                        GjType = "1-1",
                        GjVersion = "2020",
                        mEndType = endType,
                        mStartType = startType,
                        StartCD = startCD,
                        EndCD = endCD
                    };
                    Point point = new Point();
                    Point point2 = new Point();
                    ss.GetPoint(0, ref point, ref point2);
                    int x = point2.X - point.X;
                    ss.GetPoint(1, ref point, ref point2);
                    int y = point2.Y - point.Y;
                    for (int j = 1; j < ss.mVertexs.Length - 1; j++)
                    {
                        ss.mVertexs[j].Angle = ss.GetAngle(j);
                    }
                    StreelShapeGroup.Shapes.Add(ss);
                }

                // Shapes are centred before labels are adjusted and before wz measures the
                // drawing's bounds to place its texts.
                ShapeGeometry.CenterShapes(StreelShapeGroup);

                for (int i = 0; i < StreelShapeGroup.Shapes.Count; i++)
                {
                    if (StreelShapeGroup.Shapes[i] is SteelShape)
                    {
                        CreateSeltetra.起始距离大对先下先上节头(StreelShapeGroup.Shapes[i] as SteelShape);
                        (StreelShapeGroup.Shapes[i] as SteelShape).refreshTextPoint();
                    }
                }

                // Free texts and angle snapping run only when wz has entries and at least one
                // shape was built.
                if (wz != null && wz.Length > 0)
                {
                    if (StreelShapeGroup.Shapes.Count > 0)
                    {
                        CreateSeltetra.wz(wz, ref StreelShapeGroup);
                        ChangeAngle(wz, ref StreelShapeGroup);
                    }
                }
                // mRect is cleared after wz used it for the bounds of the shapes; Height is then
                // taken from GetJTHeight.
                StreelShapeGroup.mRect = System.Drawing.Rectangle.Empty;
                StreelShapeGroup.Height = StreelShapeGroup.GetJTHeight();
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad index or a failed Int32.Parse, is shown with the
                // class and method name; the group built so far is still returned, not null.
                MessageBox.Show(ex.Message + "\r\n" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "\r\n" + MethodBase.GetCurrentMethod().Name);
            }
            return StreelShapeGroup;
        }

        /// <summary>
        /// 坐标增加比例
        /// </summary>
        /// <param name="cd"></param>
        /// <param name="zb"></param>
        /// <param name="jt"></param>
        /// <param name="fenjie"></param>
        /// <param name="wz"></param>
        /// <param name="zoom">坐标加值比例</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SteelDrawing CreateSeltetra_point(string[] cd, float[] zb, string[] jt, float[] hd, bool fenjie = false, string[] wz = null, float zoom = 0)
        {
            // Builds one bar from a polyline. zb holds x, y pairs, cd[k] labels segment k, jt
            // holds end and joint symbol texts per vertex, and hd holds optional bulges in radians
            // per segment. Segment lengths are rescaled from the coordinates, the polyline is
            // redrawn from a fixed start and squeezed when too tall, and non-blank middle jt
            // entries merge vertices into joints. An empty wz, or one holding only empty strings,
            // becomes null; a zoom above 0 hands all the work to CreateSeltetra_point1.
            if (wz != null && wz.All(t => t == ""))
                wz = null;
            if (zoom > 0)
                return CreateSeltetra_point1(cd, zb, jt, hd, fenjie, wz, zoom);

            SteelDrawing object5 = new SteelDrawing();
            List<PointF> pp = new List<PointF>();
            try
            {
                // Pairs are read two at a time. An odd-length zb makes zb[j + 1] throw, and an
                // empty zb makes pp[0] throw below; both end in the catch.
                for (int j = 0; j < zb.Length; j++)
                {
                    pp.Add(new PointF(zb[j], zb[j + 1]));
                    j++;
                }
                float minX = pp[0].X, maxX = pp[0].X;
                // End points closer than 5 units are snapped together, so the later islue test
                // sees the first and last points as equal.
                if (ShapeGeometry.DistanceF(pp[0], pp[pp.Count - 1]) < 5)
                {
                    pp[pp.Count - 1] = pp[0];
                }
                for (int i = 0; i < pp.Count; i++)
                {
                    if (minX > pp[i].X) minX = pp[i].X;
                    if (maxX < pp[i].X) maxX = pp[i].X;
                }

                #region 计算

                List<object[]> newl = new List<object[]>();
                // The horizontal extent of the input is the scale for every segment: a segment's
                // length as a fraction of this width becomes its drawn length.
                float viewWidth = maxX - minX;
                // maxLength is the drawn length of a segment as wide as the whole input: 135, or
                // 105 when there is a single label. offsetH is the height limit applied later: 56,
                // or 41 with fewer than 4 labels.
                int maxLength = 135;
                int offsetH = 56;
                if (cd.Length < 4)
                {
                    if (cd.Length == 1) maxLength = 105;
                    else maxLength = 135;

                    offsetH = 41;
                }
                for (int i = 1; i < pp.Count; i++)
                {
                    float offsetX = pp[i].X - pp[i - 1].X;
                    float offsetY = pp[i].Y - pp[i - 1].Y;
                    PointF offest_ = new PointF(offsetX, offsetY);
                    // Direction in degrees from Atan2, so between −180 and 180.
                    float ck = (float)Math.Atan2(offest_.Y, offest_.X);
                    float ck_ = (float)(ck / Math.PI * 180);
                    // An input with no horizontal extent would divide by zero; using 1 makes each
                    // length the raw distance times maxLength.
                    if (viewWidth == 0) viewWidth = 1;
                    float duan = ShapeGeometry.DistanceInt(Point.Round(pp[i]), Point.Round(pp[i - 1])) / viewWidth;
                    // Short segments, under 15% of the width, get a compressed length clamped to
                    // 13–24. With maxLength 135 the factor is 27 × 13, because 135 / 5 is integer
                    // division, so duan 0.05 gives 17.55 and duan 0.1 gives 35.1, clamped to 24.
                    // Longer segments get duan × maxLength with a floor of 13; for example 0.5 ×
                    // 135 = 67.5.
                    if (duan < 0.15)
                    {
                        float duan_ = (maxLength / 5) * duan * 13;
                        if (duan_ < 13) duan_ = 13;
                        else if (duan_ > 24) duan_ = 24;
                        newl.Add(new object[] { ck_, duan_, cd[i - 1] });
                    }
                    else
                    {
                        float duan_ = (float)(duan * maxLength);
                        if (duan_ < 13) duan_ = 13;
                        newl.Add(new object[] { ck_, duan_, cd[i - 1] });
                    }
                }
                for (int i = 0; i < newl.Count; i++)
                {
                    // When every segment lies within 2° of an axis, segments between 85° and 95°
                    // in size are given a length of at least 20.
                    if (newl.All(t => Math.Abs((float)t[0]) < 2 ||
                        (Math.Abs((float)t[0]) > 88 && Math.Abs((float)t[0]) < 92) ||
                        (Math.Abs((float)t[0]) > 178 && Math.Abs((float)t[0]) < 182) ||
                        (Math.Abs((float)t[0]) > 268 && Math.Abs((float)t[0]) < 272)))
                    {
                        if ((Math.Abs((float)newl[i][0]) < 95 && Math.Abs((float)newl[i][0]) > 85) ||
                            (Math.Abs((float)newl[i][0]) < 275 && Math.Abs((float)newl[i][0]) > 265))
                        {
                            if ((float)newl[i][1] < 20) newl[i][1] = 20f;
                        }

                    }
                }
                // Fixed layout for the two simplest shapes. One exactly horizontal segment is
                // drawn 105 long. Two segments exactly 90° apart, the first lying on an axis, get
                // 105 for the horizontal one and 22 for the other. The comparisons use exact float
                // equality, so a segment only 0.5° off skips this.
                if (fenjie)
                {
                    if (newl.Count == 1 && ((float)newl[0][0] == 0 || (Math.Abs((float)newl[0][0]) == 180)))
                    {
                        newl[0][1] = 105f;
                    }
                    if (newl.Count == 2 && Math.Abs((float)newl[1][0] - (float)newl[0][0]) == 90 && ((float)newl[0][0] == 0 || Math.Abs((float)newl[0][0]) == 180 || Math.Abs((float)newl[0][0]) == 90))
                    {
                        for (int i = 0; i < newl.Count; i++)
                        {
                            if ((float)newl[i][0] == 0 || Math.Abs((float)newl[i][0]) == 180)
                                newl[i][1] = 105f;
                            else
                                newl[i][1] = 22f;
                        }
                    }
                }

                #endregion

                #region 绘制线段和文本

                List<Vertex> vertexs = new List<Vertex>();
                int startType = 0;
                int endType = 0;
                string startCD = "";
                string endCD = "";
                if (cd.Length < 4)
                {
                    Vertex v = new Vertex(35, 22, 0, null);
                    vertexs.Add(v);
                }
                else
                {
                    Vertex v = new Vertex(20, 22, 0, null);
                    vertexs.Add(v);
                }
                bool down = false;
                // Each segment adds the next vertex at the rounded direction × length from the
                // previous one. The segment's label, bend and bulge are stored on the vertex it
                // starts from, and down records any vertex above y = 0.
                for (int i = 0; i < newl.Count; i++)
                {
                    Vertex v = new Vertex();
                    PointF p = ShapeGeometry.DirectionFromAngleF((float)newl[i][0]);
                    v.X = (int)Math.Round((vertexs[vertexs.Count - 1].X + Math.Round(p.X * (float)newl[i][1])));
                    v.Y = (int)Math.Round((vertexs[vertexs.Count - 1].Y + Math.Round(p.Y * (float)newl[i][1])));
                    if (v.Y < 0) down = true;
                    float Angle = (float)newl[i][0];
                    if (i > 0)
                    {
                        // Bend at the previous vertex. The turn is normalised to −180..180 and
                        // rounded to a multiple of 5: away from zero when the remainder exceeds 2
                        // (93 → 95, −93 → −95) and toward zero otherwise (92 → 90). A zero turn
                        // takes the second branch, so the division by Math.Abs(ck0) never sees
                        // zero.
                        int ck0 = (int)(Angle - (float)newl[i - 1][0]);
                        if (ck0 > 180) ck0 -= 360;
                        else if (ck0 < -180) ck0 += 360;
                        if ((Math.Abs(ck0) % 5) > 2)
                            ck0 = ((ck0 / 5) * 5) + 5 * (ck0 / Math.Abs(ck0));
                        else
                            ck0 = (ck0 / 5) * 5;
                        vertexs[vertexs.Count - 1].Angle = ck0;
                    }
                    PointF pL = new PointF();
                    int dw = 1;
                    // Only the last segment, when its angle lies between 80 and 260 or between
                    // −280 and −80, gets label code 9 and a 2-unit x offset instead of code 1.
                    if ((Angle > 80 && Angle < 260) || (Angle > -280 && Angle < -80))
                    {
                        if (i == newl.Count - 1)
                        {
                            dw = 9;
                            pL.X = 2;
                        }
                    }
                    TextLable lable = new TextLable(newl[i][2].ToString(), new PointF(), (int)Angle, dw, new Tuple<int, int>(0, 0), pL, true, true);
                    vertexs[vertexs.Count - 1].length = lable;
                    //hd[i] 0：无弧 负：左弯 正： 右弯
                    if (hd != null && hd.Length > i)
                    {
                        // hd is in radians, and the bulge is stored as whole degrees with the sign
                        // kept; for example, 1.5708 gives 90. A zero entry leaves the vertex's
                        // bulge as it was.
                        if (hd[i] != 0)
                        {
                            var tmphudu = (int)(hd[i] / Math.PI * 180);
                            vertexs[vertexs.Count - 1].Bulge = tmphudu;
                        }
                    }
                    vertexs.Add(v);
                }

                // Shifts every vertex down by 15 when any Y became negative.
                if (down)
                {
                    for (int i = 0; i < vertexs.Count; i++)
                    {
                        vertexs[i].Y += 15;
                    }
                }
                #endregion

                #region 头和尾
                // The bounds of the redrawn chain decide whether it must be squeezed vertically.
                float minY = vertexs[0].Y;
                float maxY = vertexs[0].Y;
                System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
                Graphics g = panel.CreateGraphics();
                System.Drawing.Font f = new System.Drawing.Font("宋体", 9);
                minX = vertexs[0].X;
                maxX = vertexs[0].X;
                for (int i = 0; i < vertexs.Count; i++)
                {
                    if (minX > vertexs[i].X) minX = vertexs[i].X;
                    if (maxX < vertexs[i].X) maxX = vertexs[i].X;
                    if (minY > vertexs[i].Y) minY = vertexs[i].Y;
                    if (maxY < vertexs[i].Y) maxY = vertexs[i].Y;
                }
                viewWidth = maxX - minX;
                float viewHeight = maxY - minY;
                bool islue = false;
                // True when the input's first and last points coincide within 3 units, which
                // includes ends snapped together earlier.
                if (Math.Abs(pp[0].X - pp[pp.Count - 1].X) < 3 && Math.Abs(pp[0].Y - pp[pp.Count - 1].Y) < 3) islue = true;

                // A width/height ratio under 1.5 sets the limit to 56. A closed shape wider than
                // 1.5 times its height gets 27. Otherwise the earlier 56 or 41 stays.
                if (viewWidth / viewHeight < 1.5)
                    offsetH = 56;
                if ((viewWidth > viewHeight * 1.5) && islue)
                    offsetH = 27;
                // Chains taller than offsetH are scaled by offsetH / viewHeight; a limit of 41 and
                // a height of 82 give 0.5. For open shapes, a scaled step whose components are
                // both 13 or less is pushed to ±13 in each non-zero component, so step (20, 0)
                // becomes (10, 0) and then (13, 0). Closed shapes are scaled exactly. Components
                // that were zero stay zero, which also keeps Abs(x1) / x1 from dividing by zero.
                if (viewHeight > offsetH)
                {
                    float scale = (float)offsetH / viewHeight;
                    List<PointF> newpoints = new List<PointF>();
                    for (int i = 1; i < vertexs.Count; i++)
                    {
                        PointF p = (PointF)(new PointF(vertexs[i].X - vertexs[i - 1].X, vertexs[i].Y - vertexs[i - 1].Y));
                        float x = p.X;
                        float y = p.Y;
                        ShapeGeometry.Normalize(ref x, ref y);
                        float d = ShapeGeometry.DistanceF(p, new PointF());
                        float x1 = x * scale * d;
                        float y1 = y * scale * d;
                        if (p.X != 0)
                        {
                            if (islue) p.X = x1;
                            else
                                p.X = (Math.Abs(x1) > 13 || Math.Abs(y1) > 13) ? x1 : 13 * (Math.Abs(x1) / x1);
                        }

                        if (p.Y != 0)
                        {
                            if (islue) p.Y = y1;
                            else
                                p.Y = (Math.Abs(x1) > 13 || Math.Abs(y1) > 13) ? y1 : 13 * (Math.Abs(y1) / y1);
                        }
                        newpoints.Add(p);
                    }
                    // Vertices are rebuilt from the first one by adding the scaled steps, and each
                    // non-empty label's Point.Y moves to the new segment midpoint, an integer
                    // average.
                    for (int i = 1; i < vertexs.Count; i++)
                    {
                        vertexs[i].X = (int)Math.Round(vertexs[i - 1].X + newpoints[i - 1].X);
                        vertexs[i].Y = (int)Math.Round(vertexs[i - 1].Y + newpoints[i - 1].Y);
                        if (vertexs[i - 1].length.Text != null && vertexs[i - 1].length.Text != "")
                        {
                            TextLable newlable = vertexs[i - 1].length;
                            newlable.Point = new PointF(newlable.Point.X, (vertexs[i - 1].Y + vertexs[i].Y) / 2);
                            vertexs[i - 1].length = newlable;
                        }
                    }

                }
                // Counts vertices removed so far, so jt[i] refers to vertexs[i − offset] once
                // earlier joints have been merged.
                int offset = 0;
                if (jt != null)
                {
                    for (int i = 0; i < jt.Length; i++)
                    {
                        if (i == 0)
                        {
                            // First entry. Unless the text holds a one- or two-digit "mm" size,
                            // the part up to and including the first '-' is split off as startCD:
                            // "A-B" gives startCD "A-" and value "B", and without a '-' startCD is
                            // empty. An end code of the form digits-digitsD then sets startType. A
                            // JtType name, checked after "NNmm" sizes are removed, becomes the
                            // first vertex's symbol, built from the full jt[0] text and hidden for
                            // package types. Anything else adds a blank Level 0 symbol.
                            string jtValue = jt[0];
                            if (jtValue != "" && !Regex.Match(jtValue, @"\d{1,2}mm.*?").Success)
                            {
                                int index = jt[0].IndexOf("-") + 1;
                                startCD = jt[0].Substring(0, index);
                                jtValue = jt[0].Substring(index);
                            }
                            if (Regex.Match(jtValue, @"\d{1,2}-\d{1,2}D.*?").Success)
                            {
                                startType = (sbyte)SteelShape.getDuanbuType(jtValue, ref startCD);
                            }
                            else if (Enum.IsDefined(typeof(JtType), Regex.Replace(jtValue, @"\d{1,2}mm", "")))
                            {
                                if (jt[0] != "")
                                {
                                    ShapeSymbol jt1 = new ShapeSymbol(jt[0]);
                                    if (jt1.Type == JtType.JTP.ToString() ||
                                        jt1.Type == JtType.JT_Package.ToString() || jt1.Type == JtType.JTP_GJ.ToString() ||
                                        jt1.Type == JtType.JT_PACKAGED4.ToString() || jt1.Type == JtType.JTPG_C_Package.ToString())
                                        jt1.IsDraw = false;
                                    if (vertexs[0].JieTous.Count > 0)
                                        vertexs[0].JieTous[0] = jt1;
                                    else
                                        vertexs[0].JieTous.Add(jt1);
                                }
                            }
                            else
                            {
                                ShapeSymbol jt1 = new ShapeSymbol();
                                jt1.Level = 0;
                                vertexs[0].JieTous.Add(jt1);
                            }
                        }
                        else if (i == jt.Length - 1)
                        {
                            // Last entry: the same split fills endCD. An end code sets endType, a
                            // JtType name replaces or adds the last vertex's first symbol, and
                            // anything else adds a blank symbol to vertexs[i − offset].
                            string jtValue = jt[jt.Length - 1];
                            if (jtValue != "" && !Regex.Match(jt[i], @"\d{1,2}mm.*?").Success)
                            {
                                int index = jt[i].IndexOf("-") + 1;
                                endCD = jt[i].Substring(0, index);
                                jtValue = jt[i].Substring(index);
                            }
                            if (Regex.Match(jtValue, @"\d{1,2}-\d{1,2}D.*?").Success)
                            {
                                endType = (sbyte)SteelShape.getDuanbuType(jtValue, ref endCD);
                                offset++;
                            }
                            else if (Enum.IsDefined(typeof(JtType), Regex.Replace(jtValue, @"\d{1,2}mm", "")))
                            {
                                if (jtValue != "")
                                {
                                    ShapeSymbol jt1 = new ShapeSymbol(jt[i]);
                                    if (jt1.Type == JtType.JTP.ToString() ||
                                             jt1.Type == JtType.JT_Package.ToString() || jt1.Type == JtType.JTP_GJ.ToString() ||
                                             jt1.Type == JtType.JT_PACKAGED4.ToString() || jt1.Type == JtType.JTPG_C_Package.ToString())
                                        jt1.IsDraw = false;
                                    if (vertexs[vertexs.Count - 1].JieTous.Count > 0)
                                        vertexs[vertexs.Count - 1].JieTous[0] = jt1;
                                    else
                                        vertexs[vertexs.Count - 1].JieTous.Add(jt1);
                                }
                            }
                            else
                            {
                                ShapeSymbol jt1 = new ShapeSymbol();
                                jt1.Level = 0;
                                vertexs[i - offset].JieTous.Add(jt1);
                            }
                        }
                        else
                        {
                            // Middle entries. A blank one adds a Level 0 symbol to its own vertex.
                            // A non-blank one becomes a joint: its symbol takes over that vertex's
                            // segment label and is appended to the previous remaining vertex,
                            // after a blank placeholder if that vertex is the first and has no
                            // symbols; then the vertex is removed. With four vertices and jt[1]
                            // non-blank, vertex 1 is merged into vertex 0, and jt[2] then
                            // addresses the old vertex 2, now at index 1.
                            if (jt[i].Trim() == "")
                            {
                                ShapeSymbol jt1 = new ShapeSymbol();
                                jt1.Level = 0;
                                vertexs[i - offset].JieTous.Add(jt1);
                            }
                            else
                            {
                                ShapeSymbol jt1 = new ShapeSymbol();
                                if (jt[i] != "")
                                {
                                    jt1 = new ShapeSymbol(jt[i]);
                                    jt1.length = vertexs[i - offset].length;
                                }
                                if (i - 1 - offset == 0 && vertexs[i - 1 - offset].JieTous.Count == 0)
                                {
                                    ShapeSymbol jt2 = new ShapeSymbol();
                                    jt2.Level = 0;
                                    vertexs[i - 1 - offset].JieTous.Add(jt2);
                                    vertexs[i - 1 - offset].JieTous.Add(jt1);
                                }
                                else
                                    vertexs[i - 1 - offset].JieTous.Add(jt1);
                                vertexs.RemoveAt(i - offset);
                                offset++;
                            }
                        }
                    }
                }
                // A chain needs at least two vertices to form a SteelShape; the end codes found
                // above go into it.
                if (vertexs.Count >= 2)
                {
                    SteelShape ss = new SteelShape
                    {
                        mVertexs = vertexs.ToArray(),
                        GjType = "1-1",
                        GjVersion = "2020",
                        mEndType = (sbyte)endType,
                        StartCD = startCD,
                        EndCD = endCD,
                        mStartType = (sbyte)startType,
                    };
                    object5.Shapes.Add(ss);
                }

                ShapeGeometry.CenterShapes(object5);
                for (int i = 0; i < object5.Shapes.Count; i++)
                {
                    if (object5.Shapes[i] is SteelShape)
                    {
                        CreateSeltetra.起始距离大对先下先上节头(object5.Shapes[i] as SteelShape);
                        (object5.Shapes[i] as SteelShape).refreshTextPoint();
                    }
                }
                // wz itself does nothing when there are no shapes; ChangeAngle then snaps bends to
                // any angle values listed in wz.
                if (wz != null && wz.Length != 0)
                {
                    if (wz.Length != 0)
                        CreateSeltetra.wz(wz, ref object5);
                    ChangeAngle(wz, ref object5);
                }
                object5.mRect = System.Drawing.Rectangle.Empty;
                #endregion

                // Height is recomputed last, after texts were added and mRect was cleared.
                object5.Height = object5.GetJTHeight();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "\r\n" + MethodBase.GetCurrentMethod().Name);
            }
            return object5;
        }

        /// <summary>
        /// 加上鞭子节头
        /// </summary>
        /// <param name="cd"></param>
        /// <param name="zb"></param>
        /// <param name="jt"></param>
        /// <param name="hd"></param>
        /// <param name="fenjie"></param>
        /// <param name="wz"></param>
        /// <param name="zoom">大于0就加上鞭子节头</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SteelDrawing CreateSeltetra_point1(string[] cd, float[] zb, string[] jt, float[] hd, bool fenjie = false, string[] wz = null, float zoom = 0)
        {
            // Used when zoom is above 0. Coordinates and jt are handled as in
            // CreateSeltetra_point, but segment angles and lengths come from GetBianJiao.GetBJJG
            // instead of width-based scaling. There is no downward shift and no height squeeze,
            // SpacingAdjuster is applied to the vertices, and zoom 1 gives every label code 9.
            // Called directly, wz is not cleared when it holds only empty strings.
            SteelDrawing object5 = new SteelDrawing();
            try
            {
                List<PointF> pp = new List<PointF>();
                for (int j = 0; j < zb.Length; j++)
                {
                    pp.Add(new PointF(zb[j], zb[j + 1]));
                    j++;
                }
                // Ends closer than 5 units are snapped together, as in CreateSeltetra_point.
                if (ShapeGeometry.DistanceF(pp[0], pp[pp.Count - 1]) < 5)
                {
                    pp[pp.Count - 1] = pp[0];
                }
                List<object[]> newl = new List<object[]>();
                // GetBJJG fills newl; the code below reads each entry as angle in degrees, length
                // and label text, the same layout CreateSeltetra_point builds.
                GetBianJiao g = new GetBianJiao(pp, cd);
                g.GetBJJG(newl);

                if (fenjie)
                {
                    if (newl.Count == 1 && ((float)newl[0][0] == 0 || (Math.Abs((float)newl[0][0]) == 180)))
                    {
                        newl[0][1] = 105f;
                    }
                    if (newl.Count == 2 && Math.Abs((float)newl[1][0] - (float)newl[0][0]) == 90 && ((float)newl[0][0] == 0 || Math.Abs((float)newl[0][0]) == 180 || Math.Abs((float)newl[0][0]) == 90))
                    {
                        for (int i = 0; i < newl.Count; i++)
                        {
                            if ((float)newl[i][0] == 0 || Math.Abs((float)newl[i][0]) == 180)
                                newl[i][1] = 105f;
                            else
                                newl[i][1] = 22f;
                        }
                    }
                }

                #region 绘制线段和文本

                List<Vertex> vertexs = new List<Vertex>();
                int startType = 0;
                int endType = 0;
                string startCD = "";
                string endCD = "";
                if (cd.Length < 4)
                {
                    Vertex v = new Vertex(35, 22, 0, null);
                    vertexs.Add(v);
                }
                else
                {
                    Vertex v = new Vertex(20, 22, 0, null);
                    vertexs.Add(v);
                }

                // Same vertex placement, 5° bend rounding and bulge conversion as in
                // CreateSeltetra_point.
                for (int i = 0; i < newl.Count; i++)
                {
                    Vertex v = new Vertex();
                    PointF p = ShapeGeometry.DirectionFromAngleF((float)newl[i][0]);
                    v.X = (int)Math.Round((vertexs[vertexs.Count - 1].X + Math.Round(p.X * (float)newl[i][1])));
                    v.Y = (int)Math.Round((vertexs[vertexs.Count - 1].Y + Math.Round(p.Y * (float)newl[i][1])));
                    float Angle = (float)newl[i][0];
                    if (i > 0)
                    {
                        int ck0 = (int)(Angle - (float)newl[i - 1][0]);
                        if (ck0 > 180) ck0 -= 360;
                        else if (ck0 < -180) ck0 += 360;
                        if ((Math.Abs(ck0) % 5) > 2)
                            ck0 = ((ck0 / 5) * 5) + 5 * (ck0 / Math.Abs(ck0));
                        else
                            ck0 = (ck0 / 5) * 5;
                        vertexs[vertexs.Count - 1].Angle = ck0;
                    }
                    PointF pL = new PointF();
                    int dw = 1;
                    // zoom 1 sets code 9 for every label; a leftward last segment also gets the
                    // 2-unit x offset whatever the zoom is.
                    if (zoom == 1)
                    {
                        dw = 9;
                    }
                    if ((Angle > 80 && Angle < 260) || (Angle > -280 && Angle < -80))
                    {
                        if (i == newl.Count - 1)
                        {
                            dw = 9;
                            pL.X = 2;
                        }
                    }
                    TextLable lable = new TextLable(newl[i][2].ToString(), new PointF(), (int)Angle, dw, new Tuple<int, int>(0, 0), pL, true, true);
                    vertexs[vertexs.Count - 1].length = lable;
                    //hd[i] 0：无弧 负：左弯 正： 右弯
                    if (hd != null && hd.Length > i)
                    {
                        if (hd[i] != 0)
                        {
                            var tmphudu = (int)(hd[i] / Math.PI * 180);
                            vertexs[vertexs.Count - 1].Bulge = tmphudu;
                        }
                    }
                    vertexs.Add(v);
                }

                #region 自动加强节点
                // ToArray copies the vertex references, not the vertices (Vertex is a class, since
                // its fields are edited in place through the list elsewhere here), so any change
                // the adjuster makes reaches the list. It runs before jt merging, so it still sees
                // one vertex per input point.
                new SpacingAdjuster(vertexs.ToArray()).ApplyGapAdjustments();
                #endregion
                // Joint and end symbols are applied exactly as in CreateSeltetra_point, with
                // offset tracking removed vertices.
                int offset = 0;
                if (jt != null)
                {
                    for (int i = 0; i < jt.Length; i++)
                    {
                        if (i == 0)
                        {
                            string jtValue = jt[0];
                            if (jtValue != "" && !Regex.Match(jtValue, @"\d{1,2}mm.*?").Success)
                            {
                                int index = jt[0].IndexOf("-") + 1;
                                startCD = jt[0].Substring(0, index);
                                jtValue = jt[0].Substring(index);
                            }
                            if (Regex.Match(jtValue, @"\d{1,2}-\d{1,2}D.*?").Success)
                            {
                                startType = (sbyte)SteelShape.getDuanbuType(jtValue, ref startCD);
                            }
                            else if (Enum.IsDefined(typeof(JtType), Regex.Replace(jtValue, @"\d{1,2}mm", "")))
                            {
                                if (jt[0] != "")
                                {
                                    ShapeSymbol jt1 = new ShapeSymbol(jt[0]);
                                    if (jt1.Type == JtType.JTP.ToString() ||
                                        jt1.Type == JtType.JT_Package.ToString() || jt1.Type == JtType.JTP_GJ.ToString() ||
                                        jt1.Type == JtType.JT_PACKAGED4.ToString() || jt1.Type == JtType.JTPG_C_Package.ToString())
                                        jt1.IsDraw = false;
                                    if (vertexs[0].JieTous.Count > 0)
                                        vertexs[0].JieTous[0] = jt1;
                                    else
                                        vertexs[0].JieTous.Add(jt1);
                                }
                            }
                            else
                            {
                                ShapeSymbol jt1 = new ShapeSymbol();
                                jt1.Level = 0;
                                vertexs[0].JieTous.Add(jt1);
                            }
                        }
                        else if (i == jt.Length - 1)
                        {
                            string jtValue = jt[i];
                            if (jtValue != "" && !Regex.Match(jt[jt.Length - 1], @"\d{1,2}mm.*?").Success)
                            {

                                int index = jt[jt.Length - 1].IndexOf("-") + 1;
                                endCD = jt[jt.Length - 1].Substring(0, index);
                                jtValue = jt[jt.Length - 1].Substring(index);
                            }
                            if (Regex.Match(jtValue, @"\d{1,2}-\d{1,2}D.*?").Success)
                            {
                                endType = (sbyte)SteelShape.getDuanbuType(jtValue, ref endCD);
                                offset++;
                            }
                            else if (Enum.IsDefined(typeof(JtType), Regex.Replace(jtValue, @"\d{1,2}mm", "")))
                            {
                                if (jtValue != "")
                                {
                                    ShapeSymbol jt1 = new ShapeSymbol(jt[i]);
                                    if (jt1.Type == JtType.JTP.ToString() ||
                                        jt1.Type == JtType.JT_Package.ToString() || jt1.Type == JtType.JTP_GJ.ToString() ||
                                        jt1.Type == JtType.JT_PACKAGED4.ToString() || jt1.Type == JtType.JTPG_C_Package.ToString())
                                        jt1.IsDraw = false;
                                    if (vertexs[vertexs.Count - 1].JieTous.Count > 0)
                                        vertexs[vertexs.Count - 1].JieTous[0] = jt1;
                                    else
                                        vertexs[vertexs.Count - 1].JieTous.Add(jt1);
                                }
                            }
                            else
                            {
                                ShapeSymbol jt1 = new ShapeSymbol();
                                jt1.Level = 0;
                                vertexs[i - offset].JieTous.Add(jt1);
                            }
                        }
                        else
                        {
                            if (jt[i].Trim() == "")
                            {
                                ShapeSymbol jt1 = new ShapeSymbol();
                                jt1.Level = 0;
                                vertexs[i - offset].JieTous.Add(jt1);
                            }
                            else
                            {
                                ShapeSymbol jt1 = new ShapeSymbol();
                                if (jt[i] != "")
                                {
                                    jt1 = new ShapeSymbol(jt[i]);
                                    jt1.length = vertexs[i - offset].length;
                                }
                                if (i - 1 - offset == 0 && vertexs[i - 1 - offset].JieTous.Count == 0)
                                {
                                    ShapeSymbol jt2 = new ShapeSymbol();
                                    jt2.Level = 0;
                                    vertexs[i - 1 - offset].JieTous.Add(jt2);
                                    vertexs[i - 1 - offset].JieTous.Add(jt1);
                                }
                                else
                                    vertexs[i - 1 - offset].JieTous.Add(jt1);
                                vertexs.RemoveAt(i - offset);
                                offset++;
                            }
                        }
                    }
                }
                if (vertexs.Count >= 2)
                {
                    SteelShape ss = new SteelShape
                    {
                        mVertexs = vertexs.ToArray(),
                        GjType = "1-1",
                        GjVersion = "2020",
                        mEndType = (sbyte)endType,
                        StartCD = startCD,
                        EndCD = endCD,
                        mStartType = (sbyte)startType,
                    };
                    object5.Shapes.Add(ss);
                }

                ShapeGeometry.CenterShapes(object5);
                for (int i = 0; i < object5.Shapes.Count; i++)
                {
                    if (object5.Shapes[i] is SteelShape)
                    {
                        CreateSeltetra.起始距离大对先下先上节头(object5.Shapes[i] as SteelShape);
                        (object5.Shapes[i] as SteelShape).refreshTextPoint();
                    }
                }
                // Same ending as CreateSeltetra_point: free texts from wz, then angle snapping.
                if (wz != null && wz.Length != 0)
                {
                    if (wz.Length != 0)
                        CreateSeltetra.wz(wz, ref object5);
                    ChangeAngle(wz, ref object5);
                }
                object5.mRect = System.Drawing.Rectangle.Empty;
                #endregion

                object5.Height = object5.GetJTHeight();
            }
            catch (Exception ex)
            {
                // The message shows the stack trace after its last '里'. If the trace has none,
                // LastIndexOf gives −1 and the whole trace is shown.
                string msg = ex.StackTrace;
                MessageBox.Show(ex.Message + "\r\n" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "\r\n" + msg.Substring(msg.LastIndexOf("里") + 1, msg.Length - msg.LastIndexOf("里") - 1));
            }
            return object5;
        }

        /// <summary>
        /// 通过简图生成
        /// </summary>
        /// <param name="jiantu"></param>
        /// <param name="cd"></param>
        /// <param name="jt"></param>
        /// <param name="wz"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SteelDrawing CreateFromJTK(object jiantu, string[] cd, string[] jt, string[] wz)
        {
            // Fills a stored diagram with values. Steel bars take end and joint symbols from jt
            // and segment lengths from cd, and labels that point to others copy those texts. Text
            // shapes take wz and cd values, and length annotations take wz values. The cd, jt and
            // wz counters run across all shapes in their order in res.Shapes, so values are
            // consumed shape by shape.
            SteelDrawing res = null;
            #region 简图
            try
            {
                // A SteelDrawing argument is edited in place and returned, so the caller's drawing
                // changes too. Other non-null input is read into a new drawing by
                // SteelDrawing.ReadData; null returns null at once.
                if (jiantu is SteelDrawing)
                    res = jiantu as SteelDrawing;
                else
                {
                    if (jiantu != null)
                        res = SteelDrawing.ReadData(jiantu, 0, 0, 190, 45, 1f);
                    else
                        return res;
                }
                bool Lj;
                int indexCD;
                int indexWz;
                bool isdataTextShape;
                // Null joint texts become empty, so the Regex and Enum checks below never receive
                // null.
                if (jt != null && jt.Length > 0)
                {
                    for (int i = 0; i < jt.Length; i++)
                    {
                        if (jt[i] == null)
                            jt[i] = "";
                    }
                }
                Lj = false;
                indexCD = 0;
                int indexJT = 0;
                indexWz = 0;
                isdataTextShape = false;
                for (int i = 0; i < res.Shapes.Count; i++)
                {
                    #region 钢筋
                    if (res.Shapes[i] is SteelShape)
                    {
                        SteelShape steel = res.Shapes[i] as SteelShape;
                        for (int j = 0; j < steel.mVertexs.Length; j++)
                        {
                            if (j == 0)
                            {
                                // Start of a bar: jt[indexJT] is read and the counter moves on,
                                // but it steps back when the entry is an end code or a JtType
                                // name, so only an unrecognised entry is used up here. An end code
                                // sets mStartType and StartCD; a JtType name replaces or adds the
                                // first symbol.
                                if (jt != null && jt.Length > indexJT)
                                {
                                    string jtValue = jt[indexJT];
                                    indexJT++;
                                    if (Regex.Match(jtValue, @"\d{1,2}-\d{1,2}D.*?").Success)
                                    {
                                        steel.mStartType = SteelShape.getDuanbuType(jtValue, ref steel.StartCD);
                                        indexJT--;
                                    }
                                    else if (Enum.IsDefined(typeof(JtType), jtValue) || Enum.IsDefined(typeof(JtType), Regex.Match(jtValue, @"(^[a-zA-Z][0-9a-z]*$)").Value))
                                    {
                                        indexJT--;
                                        if (steel.mVertexs[j].JieTous.Count == 0)
                                            steel.mVertexs[j].JieTous.Add(new ShapeSymbol(jtValue));
                                        else
                                            steel.mVertexs[j].JieTous[0] = new ShapeSymbol(jtValue);
                                    }
                                }
                            }

                            // The end of a bar always reads the last jt entry, whatever indexJT
                            // is; indexJT serves only as the availability check. An end code sets
                            // mEndType and EndCD, and a JtType name becomes the last vertex's
                            // first symbol, placed at that vertex's position.
                            if (j == steel.mVertexs.Length - 1)
                            {
                                if (jt != null && jt.Length > indexJT)
                                {
                                    string jtValue = jt[jt.Length - 1];
                                    indexJT++;
                                    if (Regex.Match(jtValue, @"\d{1,2}-\d{1,2}D.*?").Success)
                                    {
                                        steel.mEndType = SteelShape.getDuanbuType(jtValue, ref steel.EndCD);
                                    }
                                    else if (Enum.IsDefined(typeof(JtType), jtValue) || Enum.IsDefined(typeof(JtType), Regex.Match(jtValue, @"(^[a-zA-Z][0-9a-z]*$)").Value))
                                    {
                                        indexJT--;
                                        ShapeSymbol j1 = new ShapeSymbol(jtValue);
                                        j1.Point = new PointF(steel.mVertexs[j].X, steel.mVertexs[j].Y);
                                        if (steel.mVertexs[j].JieTous.Count == 0)
                                            steel.mVertexs[j].JieTous.Add(j1);
                                        else
                                            steel.mVertexs[j].JieTous[0] = j1;
                                    }
                                }
                            }
                            // Every vertex except the last takes the next cd value as its segment
                            // text, unless its label has a Mark; marked labels take the text of
                            // another label after this loop.
                            if (cd != null && cd.Length > indexCD && j < steel.mVertexs.Length - 1)
                            {

                                TextLable lable = steel.mVertexs[j].length;
                                if (lable.Mark == null)
                                {
                                    lable.Text = cd[indexCD];
                                    indexCD++;
                                    steel.mVertexs[j].length = lable;
                                }
                            }
                        }
                        // Lj records whether any bar has a marked label, which triggers the
                        // numbering pass after the loop.
                        for (int j = 0; j < steel.mVertexs.Length; j++)
                        {
                            TextLable lable = steel.mVertexs[j].length;
                            if (lable.Mark != null)
                            {
                                Lj = true;
                                break;
                            }
                        }
                    }
                    #endregion
                    #region dataTextShape
                    else if (res.Shapes[i] is DataTextShape)
                    {
                        //使用无预填写，添加文字
                        if (wz != null && wz.Length != 0)
                        {
                            // When both wz and cd still have values, the cd text written second is
                            // the one kept, yet both counters advance.
                            DataTextShape texts = res.Shapes[i] as DataTextShape;
                            if (wz.Length > indexWz)
                            {
                                TextLable lable = texts.Text;
                                lable.Text = wz[indexWz];
                                texts.Text = lable;
                                indexWz++;
                            }
                        }

                        if (cd != null && cd.Length != 0)
                        {
                            DataTextShape texts = res.Shapes[i] as DataTextShape;
                            if (cd.Length > indexCD)
                            {
                                TextLable lable = texts.Text;
                                lable.Text = cd[indexCD];
                                texts.Text = lable;
                                indexCD++;
                            }
                        }
                    }
                    #endregion  
                    #region 长度标注
                    else if (res.Shapes[i] is LengthLable)
                    {
                        // Once a length annotation is seen, leftover wz values are no longer added
                        // as free texts at the end.
                        isdataTextShape = true;
                        //使用无预填写，添加文字
                        if (wz != null && wz.Length > 0)
                        {
                            LengthLable texts = res.Shapes[i] as LengthLable;
                            if (wz.Length > indexWz)
                            {
                                TextLable lable = texts.Length;
                                lable.Text = wz[indexWz];
                                texts.Length = lable;
                                indexWz++;
                            }
                        }
                    }
                    #endregion
                }
                // Marked labels. In each bar, labels with text are numbered (1, 0), (1, 1), … in
                // vertex order, using the vertex label where the vertex has no symbols and each
                // symbol's label otherwise. A marked label then takes the text of the vertex label
                // whose Sign equals its Mark; only vertex labels of the non-final vertices are
                // searched, not symbol labels.
                if (Lj)
                {
                    for (int i = 0; i < res.Shapes.Count; i++)
                    {
                        if (res.Shapes[i] is SteelShape)
                        {
                            SteelShape steel = (SteelShape)res.Shapes[i];
                            int offset = 0;
                            for (int j = 0; j < steel.mVertexs.Length; j++)
                            {
                                if (steel.mVertexs[j].JieTousCount == 0)
                                {
                                    if (steel.mVertexs[j].length.Text != null && steel.mVertexs[j].length.Text != "")
                                    {
                                        Tuple<int, int> sign = new Tuple<int, int>(1, offset);
                                        TextLable lable = steel.mVertexs[j].length;
                                        lable.Sign = sign;
                                        steel.mVertexs[j].length = lable;
                                        offset++;
                                    }
                                }
                                else
                                {
                                    for (int m = 0; m < steel.mVertexs[j].JieTous.Count; m++)
                                    {
                                        Tuple<int, int> sign = new Tuple<int, int>(1, offset);
                                        TextLable tltmp = steel.mVertexs[j].JieTous[m].length;
                                        if (tltmp.Text != null && tltmp.Text != "")
                                        {
                                            tltmp.Sign = sign;
                                            steel.mVertexs[j].JieTous[m].length = tltmp;
                                            offset++;
                                        }
                                    }
                                }
                            }
                            for (int j = 0; j < steel.mVertexs.Length; j++)
                            {
                                TextLable lable = steel.mVertexs[j].length;
                                if (lable.Mark != null)
                                {
                                    for (int k = 0; k < steel.mVertexs.Length - 1; k++)
                                    {
                                        // Sign and Mark are separate Tuple instances, so they are
                                        // compared item by item.
                                        var sign = steel.mVertexs[k].length.Sign;
                                        if (sign.Item1 == lable.Mark.Item1 && sign.Item2 == lable.Mark.Item2)
                                        {
                                            lable.Text = steel.mVertexs[k].length.Text;
                                            steel.mVertexs[j].length = lable;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }


                // Only when there are no length annotations: wz values not used by text shapes
                // become free texts, while ChangeAngle still reads the whole wz for angle values.
                if (wz != null && wz.Length != 0 && isdataTextShape == false)
                {
                    var tmpstr2 = wz.Skip(indexWz).ToArray();
                    if (tmpstr2.Length != 0)
                        CreateSeltetra.wz(tmpstr2, ref res);
                    ChangeAngle(wz, ref res);
                }
            }
            catch (Exception ex)
            {
                // The partly filled drawing is still returned after the message.
                MessageBox.Show(ex.Message + "\r\n" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "\r\n" + MethodBase.GetCurrentMethod().Name);
            }
            #endregion

            return res;
        }

        #region private

        /// <summary>
        /// 计算节头 尺寸和角度
        /// </summary>
        /// <param name="startType"></param>
        /// <param name="startCD"></param>
        /// <param name="db"></param>
        /// <param name="duanbu"></param>
        /// <param name="isL"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] TransJt(ref sbyte startType, ref string startCD, ref string[] db, ref string duanbu, bool isL = true)
        {
            // Maps an end-type name in db[0] to hook geometry: a flat array of (angle in degrees,
            // length, label code) triples, one per hook segment, and one "JTB" is appended to the
            // working list per triple. Some names also set startType directly; unknown names
            // return null. For the right end (isL false) the angles are mirrored and the side bits
            // of the label codes swapped. It then reads an end code or end symbol from db and may
            // replace db, so callers must read db only after the call.
            int[] db_L = null;
            string jt = db[0];
            // Starts as a copy of db; the switch only appends JTB entries to it.
            List<string> newl = db.ToList();
            switch (jt)
            {
                case ("JTB"):
                    break;
                case ("J_MQ"):
                    // One triple per segment: J_MQ gives a single 18-unit segment at 90° with
                    // label code 6.
                    db_L = new int[] { 90, 18, 6 };
                    newl.Add("JTB");
                    break;
                case ("J_MO"):
                    db_L = new int[] { -90, 18, 6 };
                    newl.Add("JTB");
                    break;
                case ("J_B"):
                    db_L = new int[] { 135, 18, 2 };
                    newl.Add("JTB");
                    break;
                case ("J_M"):
                    db_L = new int[] { -135, 18, 10 };
                    newl.Add("JTB");
                    break;
                case ("J_MA_D4"):
                    db_L = new int[] { 135, 24, 8, 180, 14, 1 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J4S"):
                    db_L = new int[] { -135, 24, 10, 180, 14, 1 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_MA"):
                    db_L = new int[] { 90, 22, 4, 180, 14, 2 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_MA1"):
                    db_L = new int[] { -90, 22, 6, 180, 14, 1 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_MA2"):
                    db_L = new int[] { 90, 22, 6, 0, 14, 9, -90, 16, 4 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_MB"):
                    db_L = new int[] { 90, 22, 6, 0, 14, 9, -50, 24, 8, 0, 14, 9 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_WA"):
                    db_L = new int[] { 90, 20, 6, 0, 22, 9 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_WA1"):
                    db_L = new int[] { -90, 20, 6, 0, 22, 1 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_ML"):
                    db_L = new int[] { 135, 18, 2, 90, 14, 6 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_MR"):
                    db_L = new int[] { -135, 18, 10, 270, 14, 6 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_ML1"):
                    db_L = new int[] { 135, 18, 2, 90, 14, 6, 0, 14, 9 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("J_MR1"):
                    db_L = new int[] { -135, 18, 10, 270, 14, 6, 0, 14, 1 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("JT135_90_660_J1S"):
                    db_L = new int[] { 90, 22, 6, 0, 14, 9, -90, 18, 8, 0, 14, 8 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("JTPG_C_Package"):
                    db_L = new int[] { -45, 18, 6 };
                    newl.Add("JTB");
                    break;
                case ("J_MS"):
                    db_L = new int[] { 60, 22, 6 };
                    newl.Add("JTB");
                    break;
                case ("JTA_C_P2"):
                    // These names define no hook segments and return null triples; the startType
                    // set here can still be overwritten by the end-code parsing below.
                    startType = -1;
                    break;
                case ("JTA_C_P3"):
                    startType = 1;
                    break;
                case ("JTA_C_P4"):
                    db_L = new int[] { 90, 18, 6 };
                    newl.Add("JTB");
                    startType = -1;
                    break;
                case ("JTA_C_P5"):
                    db_L = new int[] { -90, 18, 6 };
                    newl.Add("JTB");
                    startType = 1;
                    break;
                case ("J_MT"):
                    db_L = new int[] { 135, 18, 2 };
                    newl.Add("JTB");
                    startType = -1;
                    break;
                case ("J_MU"):
                    db_L = new int[] { -135, 18, 10 };
                    newl.Add("JTB");
                    startType = 1;
                    break;
                case ("J_MV"):
                    db_L = new int[] { 90, 20, 6, 0, 22, 9 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    startType = -1;
                    break;
                case ("J_MW"):
                    db_L = new int[] { -90, 20, 6, 0, 22, 1 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    startType = 1;
                    break;
                case ("J_JA"):
                    startType = -3;
                    break;
                case ("J_JA1"):
                    startType = 3;
                    break;
                case ("J_JA2"):
                    startType = -2;
                    break;
                case ("J_JA3"):
                    startType = 2;
                    break;
                case ("JToot07"):
                    db_L = new int[] { 90, 18, 6 };
                    newl.Add("JTB");
                    startType = -3;
                    break;
                case ("JTA_ZC_P1"):
                    db_L = new int[] { -90, 18, 6 };
                    newl.Add("JTB");
                    startType = 3;
                    break;
                case ("J_O"):
                    db_L = new int[] { 90, 18, 6 };
                    newl.Add("JTB");
                    startType = -2;
                    break;
                case ("J_P"):
                    db_L = new int[] { -90, 18, 6 };
                    newl.Add("JTB");
                    startType = 2;
                    break;
                case ("JT135_90_620_J4S"):
                    // The negative length in the second triple makes that segment run opposite to
                    // its 180° direction.
                    db_L = new int[] { -135, 24, 10, 180, -20, 1 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("JT_GBJPL"):
                    db_L = new int[] { 135, 18, 2, 90, 14, 6, 180, 14, 9 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                case ("JT_GBJPR"):
                    db_L = new int[] { -135, 18, 10, 270, 14, 6, 180, 14, 1 };
                    newl.Add("JTB");
                    newl.Add("JTB");
                    newl.Add("JTB");
                    break;
                default:
                    db_L = null;
                    break;
            }
            // Mirroring for the right end: positive angles become 180 − a and all others −180 − a,
            // so 135 → 45, −135 → −45, 90 stays 90 and 0 → −180. In each label code, low bits 0
            // and 2 are swapped while the bits for 4 and 8 are kept: 2 → 0, 6 → 4, 10 → 8, 4 → 6,
            // and 1 and 9 stay as they are.
            if (!isL)
            {
                if (db_L != null)
                {
                    for (int i = 0; i < db_L.Length; i++)
                    {
                        if (i % 3 == 0)
                        {
                            if (db_L[i] > 0)
                            {
                                db_L[i] = 180 - db_L[i];
                            }
                            else
                            {
                                db_L[i] = -180 - db_L[i];
                            }
                            if ((db_L[i + 2] & 3) == 0)
                            {
                                db_L[i + 2] = (db_L[i + 2] & 12) | 2;
                            }
                            else if ((db_L[i + 2] & 3) == 2)
                            {
                                db_L[i + 2] = (db_L[i + 2] & 12) | 0;
                            }
                        }
                    }
                }
            }
            // Single-entry lists. A two-digit size before "mm" under 90 turns db into the list
            // with the added JTB entries and returns at once. Otherwise, a name with letters is
            // read as an end code: either the whole text matches digits-digitsD, or the part after
            // the first '-' is parsed with the prefix as startCD. db keeps its single entry in
            // that branch, so the caller's loop over db_L.Length − 1 entries adds no hook
            // vertices.
            if (db.Length == 1)
            {
                if (Regex.IsMatch(jt, @"[0-9]{2}(?=mm)") && int.Parse(Regex.Match(jt, @"[0-9]{2}(?=mm)").Value) < 90)
                {
                    db = newl.ToArray();
                    return db_L;
                }
                if (Regex.IsMatch(jt, @"[a-zA-Z]{1,}"))
                {
                    if (Regex.IsMatch(jt, @"\d{1,2}-\d{1,2}D.*?"))
                    {
                        startType = (sbyte)SteelShape.getDuanbuType(jt, ref startCD);
                    }
                    else
                    {
                        int index = jt.IndexOf("-") + 1;
                        startCD = jt.Substring(0, index);
                        startType = (sbyte)SteelShape.getDuanbuType(jt.Substring(index), ref startCD);
                    }
                }
                else
                {
                    // A text without letters cannot match this pattern, which needs letters, so db
                    // becomes an empty name followed by the defaults 18mm and 14mm. Because db
                    // then has three entries, the caller's single-entry error check no longer
                    // applies.
                    newl.Clear();
                    //区分出两个值 是定义的值的
                    Match match = Regex.Match(jt, @"(\d{0,2}[a-zA-Z]{1,2})(\d{1,2}mm)(\d{1,2}mm)");
                    newl.Add(match.Groups[1].Value);
                    newl.Add(match.Groups[2].Value == "" ? "18mm" : match.Groups[2].Value);
                    newl.Add(match.Groups[3].Value == "" ? "14mm" : match.Groups[3].Value);
                    db = newl.ToArray();
                }
            }
            else if (db.Length > newl.Count - db.Length + 1)
            {
                // Multi-entry lists. newl.Count − db.Length is the number k of added JTB entries,
                // and when db has more than k + 1 entries, db[k + 1] is checked: a JtType name
                // there makes db's last entry the end symbol (duanbu), and text with letters is
                // read as an end code. In both cases the last entry is then dropped. A J_B list of
                // length 3 has k = 1, so db[2] is checked and db shrinks to 2 entries.
                int ind = newl.Count - db.Length + 1;
                if (Enum.IsDefined(typeof(JtType), db[ind]))
                {
                    duanbu = db[db.Length - 1];
                }
                else if (Regex.IsMatch(db[ind], @"[a-zA-Z]{1,}"))
                {
                    if (Regex.IsMatch(db[ind], @"\d{1,2}-\d{1,2}D.*?"))
                    {
                        startType = (sbyte)SteelShape.getDuanbuType(db[ind], ref startCD);
                    }
                    else
                    {
                        int index = db[ind].IndexOf("-") + 1;
                        startCD = db[ind].Substring(0, index);
                        startType = (sbyte)SteelShape.getDuanbuType(db[ind].Substring(index), ref startCD);
                    }
                }
                var list = db.ToList();
                list.RemoveAt(db.Length - 1);
                db = list.ToArray();
            }
            return db_L;
        }
        /// <summary>
        /// 两端都没有节头
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SteelDrawing CreateSELTETRA_ZY_null(int left, int right)
        {
            // Builds a bar with no end hooks: the two integers become single-entry end lists, and
            // CreateSeltetra_ZY receives one empty length with no joints and no texts. Entries
            // without letters are turned by TransJt into an empty name with default sizes. An
            // exception gives a message and null.
            try
            {
                var p = new SteelDrawing();
                string[] db_L = { left.ToString() };
                string[] db_R = { right.ToString() };
                p = CreateSeltetra_ZY(db_L, db_R, new string[] { "" }, null, null);
                return p;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "\r\n" + MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }
        /// <summary>
        /// 起始距离大对先下先上节头
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void  起始距离大对先下先上节头(SteelShape a)
        {
            // For each bulge-free vertex except the last, decides whether joint labels are
            // staggered. jtCount leaves out the first vertex's leading Level 1 end symbol. The
            // flag is set when any symbol label other than that one is longer than 4 characters,
            // or when the vertex's own label is longer than 4 and the vertex has more than one
            // joint. With the flag and more than one joint, symbols at positions 1, 3, 5… get a
            // label offset 10 units above textLable, which after the first loop still holds the
            // last symbol's label.
            for (int i = 0; i < a.mVertexs.Length - 1; i++)
            {
                Vertex vertex = a.mVertexs[i];
                int jtCount = vertex.JieTousCount;
                if (i == 0 && jtCount > 0 && vertex.JieTous[0].Level == 1)
                {
                    jtCount--;
                }
                TextLable textLable = vertex.length;
                if (vertex.Bulge == 0)
                {
                    bool flag = false;
                    for (int j = 0; j < vertex.JieTous.Count; j++)
                    {
                        // Skips symbol 0 of vertex 0, the one jtCount already leaves out when it
                        // is Level 1.
                        if (i != 0 || j != 0)
                        {
                            if (vertex.length.Text != null && vertex.length.Text.Length > 4 && jtCount > 1)
                                flag = true;
                            textLable = vertex.JieTous[j].length;
                            if (textLable.Text != null && textLable.Text != "")
                            {
                                if (textLable.Text.Length > 4)
                                    flag = true;
                            }
                        }
                    }
                    if (flag && jtCount > 1)
                    {
                        for (int j = 0; j < vertex.JieTous.Count; j++)
                        {
                            if (i != 0 || j != 0)
                            {
                                if ((j + 1) % 2 == 0)
                                {
                                    if (textLable.Text != null && textLable.Text != "")
                                    {
                                        vertex.JieTous[j].length.dPoint = new PointF(textLable.dPoint.X, textLable.dPoint.Y - 10);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 按角度不同显示节头文本的角度
        /// </summary>
        /// <param name="wz"></param>
        /// <param name="seltetra"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeAngle(string[] wz, ref SteelDrawing seltetra)
        {
            // Snaps bend angles to values given in wz. Each entry containing Config.StrPl is
            // converted with Dgv.TextToInt and kept when it lies between 10 and 80. Vertex j,
            // counting from 1, uses the (j − 1)th kept value, or the last one when fewer were
            // given. A bend between 20° and 65° in size that differs from that value is replaced
            // by it with its sign kept, so kept {45} turns −30 into −45 and leaves 90 alone.
            // Vertex 0 is skipped, and a zero angle falls outside the range, so the sign division
            // never sees zero.
            List<int> ar = new List<int>();
            if (wz != null && wz.Length > 0)
            {
                for (int i = 0; i < wz.Length; i++)
                {
                    if (wz[i] != null && wz[i].Contains(Config.StrPl))
                    {
                        int val = Dgv.TextToInt(wz[i]);
                        if (val >= 10 && val <= 80)
                            ar.Add(val);
                    }
                }
                if (ar.Count > 0)
                {
                    for (int i = 0; i < seltetra.Shapes.Count; i++)
                    {
                        if (seltetra.Shapes[i] is SteelShape)
                        {
                            SteelShape shape = seltetra.Shapes[i] as SteelShape;
                            for (int j = 1; j < shape.mVertexs.Length; j++)
                            {
                                // With kept values {30, 45}, vertex 1 uses 30 and vertices 2
                                // onward use 45.
                                int val = ar[j - 1 > ar.Count - 1 ? ar.Count - 1 : j - 1];
                                if (Math.Abs(shape.mVertexs[j].Angle) >= 20 && Math.Abs(shape.mVertexs[j].Angle) <= 65 && Math.Abs(shape.mVertexs[j].Angle) != val)
                                {
                                    shape.mVertexs[j].Angle = val * (shape.mVertexs[j].Angle / Math.Abs(shape.mVertexs[j].Angle));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 替换wz 矩形的文字
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void wz(string[] a, ref SteelDrawing b)
        {
            // Adds each non-empty text as a DataTextShape stacked at the top of the drawing. mRect
            // is first set to the bounds ExpandBounds returns, starting from min 1000 and max
            // −1000, and is cleared once the texts are in. X is the bounds' integer centre minus
            // 95, clamped at 0. Y starts one text height above the top and moves down one height
            // per index, so top 10 and height 12 put texts 0, 1 and 2 at −2, 10 and 22; empty
            // entries still take their slot.
            if (a != null && a.Length != 0)
            {
                if (b.Shapes.Count > 0)
                {
                    int minX = 1000;
                    int maxX = -1000;
                    int minY = 1000;
                    int maxY = -1000;
                    b.ExpandBounds(ref minX, ref maxX, ref minY, ref maxY, 2, false);
                    b.mRect.X = minX;
                    b.mRect.Y = minY;
                    b.mRect.Height = maxY - minY;
                    b.mRect.Width = maxX - minX;
                    for (int i = 0; i < a.Length; i++)
                    {
                        if (a[i] != null && a[i].Length > 0)
                        {
                            // The Panel and its Graphics exist only to measure the text in font 宋体
                            // size 9; the measured height sets the line spacing, and both are
                            // released after each text.
                            Panel p = new Panel();
                            using (Graphics g = p.CreateGraphics())
                            {
                                float width = 0;
                                float height = 0;
                                int tmpAngle = 8;
                                var v2 = ShapeGeometry.MeasureTextSize(a[i], g, new Font("宋体", 9));
                                width = v2.Width + 3;
                                height = v2.Height;
                                bool reveres = true;
                                // Texts containing "级" are created with the reverse flag off; all
                                // others have it on.
                                if (a[i].Contains("级"))
                                    reveres = false;
                                DataTextShape dts = new DataTextShape(new TextLable(a[i], new PointF((Math.Max(((maxX + minX) / 2) - 95, 0)), b.mRect.Y + (height) * (i - 1)), 0,
                                    tmpAngle, new Tuple<int, int>(0, 0), new PointF(), reveres, false));
                                b.Shapes.Add(dts);
                            }
                            p.Dispose();
                        }

                    }

                    b.mRect = System.Drawing.Rectangle.Empty;
                }
            }

        }
        #endregion

    }

}
