/*
 * Builds and tidies AutoCAD polylines and supplies the small geometry helpers they use. The
 * interactive methods read points from WorkingEditor, through plain prompts or the PolyLine_FB_Jig
 * and Rect_FB_Jig jigs, and return null, false or a default segment when a prompt is not accepted.
 * The methods that write entities open a WorkingTransaction, add the entity with AddEntity on a
 * named layer and commit. SetBGJWGinfo offsets a closed outline and finds the edge nearest a
 * picked point, plus the extreme vertices on one side of it. Many helpers call a segment "X" when
 * it runs more horizontally, then reorder endpoints to run left-to-right or bottom-to-top.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CADDraw.Attributes;
using CADDraw.DrawRule;
using CADDraw.Shape;

namespace CADDraw.Tool
{
    public static partial class Tools
    {
        #region ????

        /// <summary>
        /// Collects vertices interactively and returns them as a closed polyline, or null if the
        /// first point prompt is not accepted. Each accepted drag appends the jig's TemPoint to
        /// Pts. The loop ends only when the jig sets isUndoing, so other drag results simply prompt
        /// again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Polyline DrawBanBianKuan()
        {
            // The same text is used as the point prompt and, when CADversion is below 25, is also
            // passed to BoBao_.
            string s = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(16700);
            if (EMenu.Current.CADversion < 25)
            {
                BoBao_(s);
            }
            bool LoopDraw = true;
            PromptPointOptions op = new PromptPointOptions(s) { AllowNone = true };
            PromptPointResult res = WorkingEditor.GetPoint(op);
            if (res.Status == PromptStatus.OK)
            {
                PolyLine_FB_Jig polylineJig = new PolyLine_FB_Jig(res.Value);
                while (LoopDraw)
                {
                    if (WorkingEditor.Drag(polylineJig).Status == PromptStatus.OK)
                        polylineJig.Pts.Add(polylineJig.TemPoint);

                    if (polylineJig.isUndoing)
                        LoopDraw = false;
                }
                // The last entry of Pts is dropped before conversion. GetPolyline then returns
                // null if fewer than two points remain.
                polylineJig.Pts.RemoveAt(polylineJig.Pts.Count - 1);
                return GetPolyline(polylineJig.Pts);
            }
            return null;
        }
        #endregion

        #region ??????

        /// <summary>
        /// Draws an open four-vertex polyline along bjfw in colour index 2 on
        /// AutoDraw.LayerName_GuJin, in its own transaction. The first 150 units widen from 0 to
        /// 150 and the middle run keeps width 20. The last 150 units narrow from 150 to 0, giving a
        /// tip at each end. For a segment 1000 long, the middle part is 700 long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HuaBuJinFangWei(LineSegment2d bjfw)
        {
            Polyline polyline = new Polyline();
            Vector2d v = bjfw.Direction;
            polyline.AddVertexAt(0, bjfw.StartPoint, 0, 0, 150);
            polyline.AddVertexAt(1, bjfw.StartPoint + v * 150, 0, 20, 20);
            polyline.AddVertexAt(2, bjfw.EndPoint - v * 150, 0, 150, 0);
            // The widths of the final vertex have no effect because the polyline is not closed.
            polyline.AddVertexAt(3, bjfw.EndPoint, 0, 0, 0);
            polyline.ColorIndex = 2;
            using (Transaction trans = WorkingTransaction())
            {
                AddEntity(trans, polyline, AutoDraw.LayerName_GuJin);
                trans.Commit();
            }
        }
        #endregion
        /// <summary>
        /// Turns a point list into a closed polyline. Fewer than two points give null, and three or
        /// more become vertices in their given order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Polyline GetPolyline(Point3dCollection Pts)
        {
            if (Pts.Count < 2)
                return null;
            Polyline pl = new Polyline();
            if (Pts.Count > 2)
            {
                for (int i = 0; i < Pts.Count; i++)
                {
                    pl.AddVertexAt(i, ToPoint2d(Pts[i]), 0, 0, 0);
                }
            }
            else if (Pts.Count == 2)
            {
                // Two points are read as opposite corners of an axis-aligned rectangle only when
                // both dx and dy exceed 100. Otherwise the closed polyline is returned with no
                // vertices. For example, (0,0) and (500,300) give (0,0), (0,300), (500,300),
                // (500,0).
                if (Math.Abs(Pts[1].X - Pts[0].X) > 100)
                {
                    if (Math.Abs(Pts[1].Y - Pts[0].Y) > 100)
                    {
                        double xmin = Math.Min(Pts[1].X, Pts[0].X), ymin = Math.Min(Pts[1].Y, Pts[0].Y);
                        double xmax = Math.Max(Pts[1].X, Pts[0].X), ymax = Math.Max(Pts[1].Y, Pts[0].Y);

                        pl.AddVertexAt(0, new Point2d(xmin, ymin), 0, 0, 0);
                        pl.AddVertexAt(1, new Point2d(xmin, ymax), 0, 0, 0);
                        pl.AddVertexAt(2, new Point2d(xmax, ymax), 0, 0, 0);
                        pl.AddVertexAt(3, new Point2d(xmax, ymin), 0, 0, 0);
                    }
                }
            }
            pl.Closed = true;
            return pl;

        }

        #region ???????

        /// <summary>
        /// Works out the chosen edge of an outline and the extreme vertices relative to it, and
        /// returns whether that edge is X-like. When eLines is empty, polyline is replaced by an
        /// accepted offset, and one ELine per edge is built with Index 1 on the edge nearest pt.
        /// The vertices go into ptc. sPt needs room for two points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetBGJWGinfo(ref Polyline polyline, ref List<ELine> eLines, ref Vector2d v, ref Point2d[] sPt, ref double len, ref Point3dCollection ptc, Point3d pt, int bhc = 50)
        {

            int num = polyline.NumberOfVertices;
            int select = 0;
            if (eLines.Count == 0)
            {
                int bz;
                for (bz = 0; bz < 2; bz++)
                {
                    bool offsetFound = false;
                    // The distance is bhc when bz is 0 and -bhc when bz is 1, so both sides are
                    // tried. The first offset that passes the length test is kept, and the
                    // original outline stays if none passes.
                    foreach (DBObject dbObj in polyline.GetOffsetCurves((double)(bhc - bhc * 2 * bz)))
                    {
                        Polyline polylineoff = dbObj as Polyline;
                        if (polylineoff != null)
                        {
                            // With the default 50, an offset passes only if it is shorter than the
                            // original plus 100. So for a 1000 by 500 rectangle (length 3000), the
                            // inner copy (2600) is kept and the outer one (3400) is not.
                            if ((bhc > 0 && polylineoff.Length < polyline.Length + bhc * 2) || (bhc < 0 && polylineoff.Length > polyline.Length))
                            {
                                polyline = polylineoff;
                                num = polyline.NumberOfVertices;
                                offsetFound = true;
                                break;
                            }
                        }
                    }
                    if (offsetFound)
                        break;
                }
                Point3d point = polyline.GetClosestPointTo(pt, false);
                bool marked = false;
                for (int ndx = 0; ndx < num; ndx++)
                {
                    Point2d sp = ToPoint2d(polyline.GetPoint3dAt(ndx));
                    // The edge after the last vertex wraps back to vertex 0, so a closed outline
                    // yields as many edges as vertices.
                    Point2d ep = ToPoint2d(polyline.GetPoint3dAt((ndx + 1 <= num - 1) ? (ndx + 1) : 0));
                    ELine el2 = new ELine(sp, ep);
                    // Only the first edge containing the closest point is marked, so a point on a
                    // shared corner selects the earlier edge.
                    if (!marked && polyline.GetLineSegment2dAt(ndx).IsOn(ToPoint2d(point)))
                    {
                        el2.Index = 1;
                        marked = true;
                    }
                    eLines.Add(el2);
                }

            }
            // The last marked ELine wins, and index 0 is used when none is marked. When eLines was
            // passed in filled, num still comes from the current polyline.
            for (int i = 0; i < eLines.Count; i++)
            {
                if (eLines[i].Index > 0)
                {
                    select = i;
                }
            }
            LineSegment2d l0 = eLines[select].Segment;
            v = l0.Direction;
            sPt[0] = l0.MidPoint;
            bool isx = IsX(l0, 0);
            Extents3d polylineextents = (Extents3d)polyline.Bounds;
            Point2d min = ToPoint2d(polylineextents.MinPoint);
            Point2d max = ToPoint2d(polylineextents.MaxPoint);
            Point2d ct = ToPoint2d(MidPoint(min, max));
            // Twice the larger bounding-box side, so the perpendicular line built below spans well
            // past the outline.
            len = Math.Max(max.X - min.X, max.Y - min.Y) * 2;
            // In pass 0 the reference is the chosen edge. In pass 1 it is a line through the
            // bounding-box centre, perpendicular to that edge, and the sense of "X" is flipped.
            // Each pass keeps in sPt[i] the vertex lying below (X-like) or left of the foot with
            // the largest Item2. If no vertex qualifies, sPt[0] stays the edge midpoint and sPt[1]
            // keeps its incoming value.
            for (int i = 0; i < 2; i++)
            {
                double tempLen = 0;
                bool isxw = isx;
                Vector2d v2;
                if (i == 1)
                {
                    isxw = !isxw;
                    v2 = v.RotateBy(Math.PI / 2);
                    l0 = new LineSegment2d(ct + (-v2 * len), ct + (v2 * len));
                }
                for (int j = 0; j < num; j++)
                {
                    if (i == 0)
                    {
                        // ptc is filled only in the first pass, so each vertex is added once.
                        ptc.Add(polyline.GetPoint3dAt(j));
                    }
                    Point2d pt1 = ToPoint2d(polyline.GetPoint3dAt(j));
                    Tuple<Point2d, double> tup = GetPerpendicularFoot(pt1, l0.StartPoint, l0.EndPoint, len);
                    if ((isxw && pt1.Y < tup.Item1.Y) || (!isxw && pt1.X < tup.Item1.X))
                    {
                        if (tup.Item2 > tempLen)
                        {
                            tempLen = tup.Item2;
                            sPt[i] = pt1;
                        }
                    }
                }
            }

            return isx;

        }
        #endregion

        #region ??????????

        /// <summary>
        /// Asks for two points, with the second rubber-banded from the first, and returns them as
        /// an ordered segment. If either prompt is not accepted, a default LineSegment2d is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LineSegment2d GetBJFW_point(string Message1, string Message2)
        {
            LineSegment2d l = new LineSegment2d();
            PromptPointOptions ptOptions = new PromptPointOptions(Message1) { AllowNone = true };
            PromptPointResult ptResult = WorkingEditor.GetPoint(ptOptions);
            if (ptResult.Status != PromptStatus.OK) return l;
            ptOptions.Message = Message2;
            ptOptions.BasePoint = ptResult.Value;
            ptOptions.UseBasePoint = true;
            PromptPointResult ptResult1 = WorkingEditor.GetPoint(ptOptions);
            if (ptResult1.Status == PromptStatus.OK)
            {
                // Point2dToLineS2d swaps the picks when needed, so the segment runs left-to-right
                // or bottom-to-top whichever way the user picked.
                l = Point2dToLineS2d(ToPoint2d(ptResult.Value), ToPoint2d(ptResult1.Value));
            }
            else
            {
                l = new LineSegment2d();
            }
            return l;
        }
        #endregion

        #region ??????
        /// <summary>
        /// Adds a closed, blue border polyline with constant width and application XData, unless a
        /// matching one is already on the layer. When points is given, a new polyline is built from
        /// them and the passed polyline is ignored. An empty layerName means
        /// AutoDraw.LayerName_BanBorder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Polyline DrawBBKpolyline(Polyline polyline, double width = 40, Point2d[] points = null, string layerName = "")
        {
            using (Transaction trans = WorkingTransaction())
            {
                if (layerName == "")
                {
                    layerName = AutoDraw.LayerName_BanBorder;
                }
                if (points != null)
                {
                    polyline = new Polyline();
                    for (int i = 0; i < points.Length; i++)
                    {
                        polyline.AddVertexAt(i, points[i], 0, 0, 0);
                    }
                }
                Point3dCollection pts = new Point3dCollection();
                for (int i = 0; i < polyline.NumberOfVertices; i++)
                {
                    pts.Add(polyline.GetPoint3dAt(i));
                }
                // DXF group 8 filters the crossing selection by layer. The selection polygon is
                // the outline's own vertices.
                PromptSelectionResult dr = WorkingEditor.SelectCrossingPolygon(pts, new SelectionFilter(new TypedValue[] { new TypedValue(8, layerName) }));
                if (dr.Status == PromptStatus.OK)
                {
                    Extents3d extents3 = (Extents3d)polyline.Bounds;
                    Point3d lct = Centre(extents3);
                    double crLen = polyline.Length;
                    for (int i = 0; i < dr.Value.Count; i++)
                    {
                        ObjectId id = dr.Value[i].ObjectId;
                        Polyline lp = id.GetObject(OpenMode.ForWrite) as Polyline;
                        if (lp != null)
                        {
                            Extents3d extents = (Extents3d)lp.Bounds;
                            Point3d lct2 = Centre(extents);
                            double lpLen = lp.Length;
                            Vector3d v = lct - lct2;
                            // An existing polyline whose bounding-box centre is within 5 units and
                            // whose length differs by less than 50 counts as the same border. The
                            // new polyline is then returned without being added, and the
                            // transaction ends uncommitted.
                            if (v.Length < 5 && Math.Abs(crLen - lpLen) < 50)
                            {
                                return polyline;
                            }
                        }
                    }
                }
                polyline.ConstantWidth = width;
                polyline.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Blue);
                polyline.Closed = true;
                // The XData is tagged with AutoDraw.AppName and holds a 16-bit 0 (1070) and a
                // 32-bit BH_DJ (1071) from EBan.Current.
                ResultBuffer rb = new ResultBuffer(
                  new TypedValue[] {
                         new TypedValue(1001, AutoDraw.AppName),
                         new TypedValue(1070, 0),
                         new TypedValue(1071, EBan.Current.BH_DJ)
                  });
                polyline.XData = rb;
                AddEntity(trans, polyline, layerName);
                trans.Commit();
                return polyline;

            }
        }
        #endregion

        #region ??????????

        /// <summary>
        /// Gets a rectangle from one picked corner and a Rect_FB_Jig drag. It returns false,
        /// changing nothing, if either step is not accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetRectPolyline(Polyline polyline, Point3dCollection points, string mes)
        {
            PromptPointOptions promptOps = new PromptPointOptions(mes) { AllowNone = true };
            PromptPointResult pResult = WorkingEditor.GetPoint(promptOps);
            if (pResult.Status != PromptStatus.OK) return false; Rect_FB_Jig jig = new Rect_FB_Jig(pResult.Value);
            if (WorkingEditor.Drag(jig).Status != PromptStatus.OK) return false;
            // The four jig corners are projected onto Eplane() and inserted at indices 0 to 3, so
            // an empty polyline ends with exactly these vertices. The same projected points are
            // appended to points.
            for (int i = 0; i < 4; i++)
            {
                Point3d p = jig.Pts[i];
                Point2d p2d = p.Convert2d(Eplane());
                polyline.AddVertexAt(i, p2d, 0, 0, 0);
                points.Add(ToPoint3d(p2d));
            }
            polyline.Closed = true; return true;
        }
        #endregion

        #region ???????
        /// <summary>
        /// Rescales a pixel-style width to drawing units, taking one twentieth of the view width
        /// over the screen width less 70. For example, a 40000-wide view on a 1920-pixel screen
        /// gives 2000 / 1850 ≈ 1.081, so 10 becomes 10 after truncation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetScale(ref int lineWidth)
        {
            double v = WorkingEditor.GetCurrentView().Width / 20;
            double scale;
            Rectangle bound = Screen.PrimaryScreen.Bounds;
            scale = v / (bound.Width - 70);
            lineWidth = (int)(lineWidth * scale);
        }
        #endregion

        #region ?????????

        /// <summary>
        /// Removes nearly collinear vertices in place and returns true only when at least one was
        /// removed. Vertex 0 is always kept. Each later vertex is tested against the line from the
        /// last kept vertex to the next original vertex, and the last vertex is tested against
        /// vertex 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PolylineOptimize(Polyline polyline)
        {
            if (polyline != null && polyline.NumberOfVertices > 2)
            {

                int count = polyline.NumberOfVertices;
                List<Point2d> pts = new List<Point2d>();
                pts.Add(ToPoint2d(polyline.GetPoint3dAt(0)));
                for (int i = 1; i < count; i++)
                {

                    int j;
                    if (i + 1 <= count - 1)
                    {
                        j = i + 1;
                    }
                    else
                    {
                        j = 0;
                    }
                    int i2 = j;
                    Point2d pt = ToPoint2d(polyline.GetPoint3dAt(i));
                    // A vertex is kept only when Item2 exceeds 2.
                    if (GetPerpendicularFoot(pt, pts[pts.Count - 1], ToPoint2d(polyline.GetPoint3dAt(i2)), 10).Item2 > 2)
                    {
                        pts.Add(pt);
                    }
                }
                // Kept points are written over the first slots, then trailing vertices are removed
                // from the end. For example, 5 vertices with 3 kept means setting 0 to 2, then
                // removing 4 and 3.
                if (pts.Count < count)
                {
                    for (int i = 0; i < pts.Count; i++)
                    {
                        polyline.SetPointAt(i, pts[i]);
                    }
                    for (int i = count - 1; i >= pts.Count; i--)
                    {
                        polyline.RemoveVertexAt(i);
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region ??X???
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsX(this LineSegment2d L1, int xy = 0)
        {
            return IsX(L1.StartPoint, L1.EndPoint, xy);
        }

        /// <summary>
        /// A 45-degree vector counts as X because of the 0.0001 slack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsX(Vector2d v)
        {
            return Math.Abs(v.X) + 0.0001 > Math.Abs(v.Y);
        }

        /// <summary>
        /// A segment is X-like unless dy exceeds dx by more than 1. When xy is 1, it is also not
        /// X-like if ceiling gives equal results for dy and dx. For example, dx 100 and dy 100.5 is
        /// X-like with xy 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsX(Point2d spt, Point2d ept, int xy = 0)
        {
            double dx = Math.Abs(spt.X - ept.X);
            double dy = Math.Abs(spt.Y - ept.Y);
            if (dy > dx + 1 || ceiling(dy, 0) == ceiling(dx, 0) && xy == 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The angle is in radians in [0, 2π). It is X-like only within π/4 of the positive X
        /// direction, so an angle near π returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsX(double ang)
        {
            if (ang <= 0.78539816339744828 || ang > 5.4977871437821381)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region ?????

        /// <summary>
        /// Direction orders the endpoints before the segment is built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LineSegment2d Point2dToLineS2d(Point2d pt1, Point2d pt2)
        {
            Direction(ref pt1, ref pt2);
            return new LineSegment2d(pt1, pt2);
        }

        /// <summary>
        /// Orders by X when isX is true and by Y otherwise, whatever the real slope.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Line Point2dsToLine(Point2d pt1, Point2d pt2, bool isX)
        {
            int ix;
            if (isX)
            {
                ix = 1;
            }
            else
            {
                ix = 0;
            }
            PointRectify(ref pt1, ref pt2, ix);
            return new Line(ToPoint3d(pt1), ToPoint3d(pt2));
        }

        /// <summary>
        /// Reverses L0 if its start lies right of its end (X-like) or above its end (otherwise).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LineS2dRectify(ref LineSegment2d L0)
        {
            bool b = false;
            Point2d pt1;
            Point2d pt2;
            if (IsX(L0, 0))
            {
                pt1 = L0.StartPoint;
                pt2 = L0.EndPoint;
                if (pt1.X > pt2.X)
                {
                    b = true;
                }
            }
            else
            {
                pt1 = L0.StartPoint;
                pt2 = L0.EndPoint;
                if (pt1.Y > pt2.Y) b = true;
            }
            if (b)
            {
                L0 = new LineSegment2d(L0.EndPoint, L0.StartPoint);
            }

        }

        /// <summary>
        /// Swaps the points so they run left-to-right when the direction is mostly horizontal (ties
        /// included), and bottom-to-top otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Direction(ref Point2d p1, ref Point2d p2)
        {
            Vector2d v;
            bool isx = false;
            v = (p2 - p1).GetNormal();
            if (Math.Abs(v.X) + 0.0001 > Math.Abs(v.Y))
            {
                if (p1.X > p2.X) isx = true;
            }
            else
            {
                if (p1.Y > p2.Y) isx = true;
            }
            if (isx)
            {
                Point2d pt = p1;
                p1 = p2;
                p2 = pt;
            }
        }

        /// <summary>
        /// isX -1 classifies with IsX. Zero or less forces ordering by Y, and a positive value
        /// forces ordering by X.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PointRectify(ref Point2d pt1, ref Point2d pt2, int isX = -1)
        {
            bool b;
            if (isX != -1)
            {
                if (isX <= 0)
                {
                    b = false;
                }
                else
                {
                    b = true;
                }
            }
            else
            {
                b = IsX(pt1, pt2, 0);
            }
            bool b1 = false;
            if (b)
            {
                if (pt1.X > pt2.X) b1 = true;
            }
            else
            {
                if (pt1.Y > pt2.Y) b1 = true;
            }
            if (b1)
            {
                Point2d pt = pt1;
                pt1 = pt2;
                pt2 = pt;
            }
        }

        /// <summary>
        /// Decides from the XY direction only. Z travels with its point when swapped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PointRectify(ref Point3d pt1, ref Point3d pt2, int isX = -1)
        {
            Vector2d v;
            bool isx = false;
            v = (ToPoint2d(pt2) - ToPoint2d(pt1)).GetNormal();
            if (Math.Abs(v.X) + 0.0001 > Math.Abs(v.Y))
            {
                if (pt1.X > pt2.X) isx = true;
            }
            else
            {
                if (pt1.Y > pt2.Y) isx = true;
            }
            if (isx)
            {
                Point3d pt = pt1;
                pt1 = pt2;
                pt2 = pt;
            }
        }

        /// <summary>
        /// Returns true and leaves v alone when X + Y ≥ 0. Otherwise it negates v and returns
        /// false, so afterwards v always has X + Y ≥ 0. For example, (-1,0) becomes (1,0) with
        /// false, and (1,-1) stays with true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Direction(ref Vector3d v)
        {

            if (v.X > 0)
            {
                if (v.X >= -v.Y)
                {
                    return true;
                }
            }
            else if (v.Y >= -v.X)
            {
                return true;
            }
            v = -v;
            return false;
        }

        /// <summary>
        /// Folds a rotation toward (-0.01, π-0.05] by one shift of π. For example, -π/2 becomes
        /// π/2, 3.12 becomes about -0.022, and 4 becomes about 0.858.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RotationRectify(this double Rotation)
        {
            if (Rotation < -0.01)
            {
                Rotation += Math.PI;
            }
            else if (Rotation > Math.PI)
            {
                Rotation -= Math.PI;
            }
            if (Rotation > Math.PI - 0.05)
            {
                Rotation -= Math.PI;
            }
            return Rotation;
        }

        /// <summary>
        /// Returns in degrees the turn between pt1→pt and pt→pt2 from their XY dot product. A
        /// straight continuation gives 0 and a right-angle turn gives 90.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetIncludedAngle(Point3d pt1, Point3d pt, Point3d pt2, double bulge = 0)
        {

            Vector3d normal = (pt - pt1).GetNormal();
            Vector3d v2 = (pt2 - pt).GetNormal();
            float angle = (float)(Math.Acos(normal.X * v2.X + normal.Y * v2.Y) * 180.0 / Math.PI);
            // For an arc from pt to pt2, the first direction is compared with the radius from the
            // arc centre to pt instead, folded into 0 to 90.
            if (bulge != 0)
            {
                Point3d p2 = pt;
                Point3d p = GetArcCenter(pt.X, pt.Y, pt2.X, pt2.Y, bulge);
                v2 = (p2 - p).GetNormal();
                angle = (float)Math.Abs(Math.Acos(normal.X * v2.X + normal.Y * v2.Y) * 180.0 / Math.PI);
                if (angle > 90)
                {
                    angle = Math.Abs(180f - angle);
                }
            }
            return angle;
        }

        // A picked point at whole drawing units (the bar jig's start and end).
        internal static Point3d AdjustPoint(this Point3d p)
        {
            // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            return new Point3d(Math.Round(p.X), Math.Round(p.Y), Math.Round(p.Z));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point3d MidPoint(this Point3d p1, Point3d p2)
        {
            return p1.Add((p2 - p1) / 2.0);
        }

        /// <summary>
        /// The result has Z 0. SetBGJWGinfo uses it for the bounding-box centre.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point3d MidPoint(Point2d p1, Point2d p2)
        {
            Point2d pt = p1.Add((p2 - p1) / 2.0);
            return new Point3d(pt.X, pt.Y, 0);
        }

        /// <summary>
        /// Offsets the chord midpoint by the sagitta, which is bulge times half the chord,
        /// perpendicular to the chord. Both branches give an offset of -bulge × half-chord along
        /// the left normal. For example, (0,0) to (10,0) with bulge 1 gives (5,-5).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point3d MidArcPoint(Point3d sp, Point3d ep, double bulge)
        {
            double sign = -1.0;
            if (bulge > 0)
            {
                bulge = -bulge;
                sign = -sign;
            }
            Vector3d v = (ep - sp) / 2.0;
            Point3d pt = sp + v;
            double len = bulge * sign * v.Length;
            return pt + v.GetNormal().RotateBy(Math.PI / 2, Vector3d.ZAxis) * len;
        }

        /// <summary>
        /// atan(bulge) is a quarter of the included angle, and the radius is half the chord over
        /// the sine of half that angle. For example, chord 10 and bulge 1 give radius 5 and angle
        /// π, so 15.7 truncates to 15.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int getArcLength(this Point3d sp, Point3d ep, double bulge)
        {
            double h = Math.Atan(bulge);
            double fangjiao = h * 4;
            double lenWhole;
            Vector3d v = sp - ep;
            double halfChord = v.Length / 2;
            lenWhole = Math.Sin(h * 2);
            double radius = halfChord / lenWhole;
            return Math.Abs((int)((Math.PI * 2) * radius * (fangjiao / (Math.PI * 2))));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPointOnLine(Point3d point, Point3d startPoint, Point3d endPoint, int tolerance = 3)
        {
            // The tolerance is both passed to GetPerpendicularFoot and compared with Item2, and
            // the limit is inclusive.
            if (GetPerpendicularFoot(point, startPoint, endPoint, tolerance).Item2 <= tolerance) { return true; }
            else
                return false;
        }
        #endregion

    }
}
