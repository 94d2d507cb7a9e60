/*
 * Models a reinforcing-bar outline as a polyline of Vertex objects whose segments are straight or
 * arcs (Bulge), with an optional hook at each end, joint symbols per vertex (JieTous), and length
 * and angle labels. The class draws and edits this outline. Draw asks BuildPath for the outline
 * and draws it with dashed end pieces and a dotted overlay. It then places the end labels and
 * calls refreshTextPoint, so that DrawSegmentText and DrawJoints read current label positions and
 * running numbers. Editing entry points such as MoveGrip, Drag, Insert, AddJt and SetTextMark
 * change mVertexs in place and recompute stored corner angles where the geometry moves, and Save
 * and Load write and read the same state in a fixed field order. The running label number that
 * refreshTextPoint assigns as Tuple(1, n) is the key Drag, SetTextMark, MatchText and
 * DrawSegmentText use to find a label, so it has to be refreshed after the vertex or joint lists
 * change.
 */
using BoundsMeasurement;
using DrawingTools;
using Grand;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DrawShape
{
    #region 钢筋形状
    /// <summary>
    /// Vertex 0 and the last vertex keep their end symbol in JieTous slot 0, while mid-segment
    /// joints live at slot 1 and above of the vertex that starts the segment; several loops below
    /// skip or treat slot 0 specially for this reason.
    /// </summary>
    public class SteelShape : IShape
    {
        private int lineWidth;
        /// <summary>
        /// Draw only tests bit 0 of Status, which switches the outline pens to red; Clone copies
        /// the whole value.
        /// </summary>
        public int Status { get; set; }
        private DashStyle lineType;
        public DashStyle LineType
        {
            get
            {
                return lineType;
            }
            set
            {
                lineType = value;
            }
        }
        public int LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                lineWidth = value;
            }
        }
        private int fontSize;
        public int FontSize
        {
            get
            {
                return fontSize;
            }
            set
            {
                // The setter never lets the size drop below the configured JTFontSize; with
                // JTFontSize 12, assigning 9 stores 12. The constructors write the field directly
                // with 10, and the second constructor then goes through this setter.
                fontSize = Math.Max(value, Etable.Table.setup.JTFontSize);
            }
        }
        /// <summary>
        /// Texts drawn at the midpoint of the first and last path segments. BuildPath fills an
        /// empty one with a circled digit matching the hook type, and SetTextMark only accepts
        /// replacements that contain 'm'.
        /// </summary>
        public string StartCD = "";
        public string EndCD = "";
        /// <summary>
        /// When true, the matching end label is drawn in blue even outside edit mode; when false it
        /// is drawn light gray and only when Draw's isDraw flag is set. SetShowDb toggles these
        /// flags.
        /// </summary>
        public bool StartCDDraw = false;
        public bool EndCDDraw = false;

        /// <summary>
        /// Hook kind at the start: magnitude 1, 2 or 3 selects the tick, head or tail arrow helper
        /// in BuildPath, and 0 means no hook. The sign is passed through to those helpers and is
        /// flipped by changeDuanBu(0) and by mirroring in Transform.
        /// </summary>
        public sbyte mStartType = 0;

        public sbyte mEndType = 0;
        /// <summary>
        /// Either 0 or 7. With 7, Draw strokes the first (mSLineType) or last (mELineType) path
        /// segment dashed and on its own; Save folds the 7 into the hook type integer and Load
        /// unpacks it again.
        /// </summary>
        public byte mSLineType = 0;
        public byte mELineType = 0;

        /// <summary>
        /// 0 for no overlay, 1 for a dotted overlay from the start up to the first vertex with
        /// several joints, 2 for one from the end backwards; ToggleDashMode sets it.
        /// </summary>
        public byte mDashLine = 0;

        /// <summary>
        /// Ordered vertices; segment k runs from mVertexs[k] to mVertexs[k+1] and takes its Bulge,
        /// its length label and its mid joints from mVertexs[k]. Most members index the array
        /// without checks and assume at least two entries.
        /// </summary>
        public Vertex[] mVertexs;
        public string GjType = "";
        public string GjVersion = "";

        /// <summary>
        /// Leaves mVertexs null, so Draw returns at once until vertices are assigned, inserted or
        /// loaded.
        /// </summary>
        public SteelShape()
        {
            lineWidth = 2;
            lineType = DashStyle.Solid;
            fontSize = 10;
        }
        /// <summary>
        /// Stores the array reference itself, so later edits made through mVertexs are also seen by
        /// whoever holds the array passed in.
        /// </summary>
        public SteelShape(Vertex[] vs, sbyte st, sbyte et)
        {
            lineWidth = 2;
            lineType = DashStyle.Solid;
            fontSize = 10;
            mVertexs = vs;
            this.mStartType = st;
            this.mEndType = et;
            this.FontSize = 9;
        }

        /// <summary>
        /// Each vertex is cloned through Vertex.Clone, while the style and end fields are assigned
        /// directly. The clone's FontSize goes through the clamping setter, and GjType and
        /// GjVersion are not carried over.
        /// </summary>
        public IShape Clone()
        {
            var shape = new SteelShape();

            shape.mStartType = mStartType;
            shape.mEndType = mEndType;

            shape.StartCD = StartCD;
            shape.EndCD = EndCD;
            shape.StartCDDraw = StartCDDraw;
            shape.EndCDDraw = EndCDDraw;

            shape.mVertexs = mVertexs.Select(t => t.Clone()).ToArray();
            shape.LineWidth = this.LineWidth;
            shape.LineType = this.LineType;
            shape.FontSize = this.FontSize;
            shape.Status = this.Status;
            shape.mSLineType = this.mSLineType;
            shape.mELineType = this.mELineType;
            shape.mDashLine = this.mDashLine;
            return shape;
        }

        /// <summary>
        /// Static fields, shared by every SteelShape. Draw replaces labelFont whenever its size no
        /// longer equals JTFontSize, so a changed setting reaches all shapes on their next draw.
        /// </summary>
        static Font labelFont = new Font("宋体", 10f);
        static Font denseLabelFont = new Font("宋体", 10f);
        /// <summary>
        /// labelPattern, together with checks for '*' and '×', decides in refreshTextPoint and
        /// SetTextMark whether a label keeps the text it has or is renamed to an '@' placeholder.
        /// </summary>
        static Regex labelPattern = new Regex("");

        /// <summary>
        /// isDraw marks edit mode, in which hint graphics such as gray labels and unset angle marks
        /// appear; drawWZ turns on angle, length and joint labels. Order matters here: BuildPath
        /// may fill StartCD and EndCD before they are drawn, and refreshTextPoint must run before
        /// DrawSegmentText reads label positions.
        /// </summary>
        public void Draw(DrawContext g, object mark, bool isDraw, bool drawWZ)
        {
            // Fewer than two vertices give no segment, so nothing is drawn.
            if (mVertexs == null || mVertexs.Length < 2) return;
           // Slot 0 of the last vertex is reserved for an end symbol. An entry there that is not
           // level 1 is removed during drawing, so drawing itself can change the joint list.
           if(mVertexs[mVertexs.Length-1].JieTous.Count>0)
            {
                if (mVertexs[mVertexs.Length - 1].JieTous[0].Level!=1)
                {
                    mVertexs[mVertexs.Length - 1].JieTous.RemoveAt(0);
                }
            }
            // pen strokes the outline, pen2 the dashed end pieces and pen3 the white dotted
            // overlay. The two colored pens start dark blue, turn black when ShowGrid is on and
            // red when Status bit 0 is set.
            Pen pen = new Pen(Color.FromArgb(0, 0, 160), LineWidth);
            Pen pen2 = new Pen(Color.FromArgb(0, 0, 160), LineWidth);
            Pen pen3 = new Pen(Color.White, LineWidth);
            pen3.DashStyle = DashStyle.Dot;
            pen3.DashPattern = new float[] { 1.5f, 1.5f };

            if (ShapeGeometry.ShowGrid)
            {
                pen.Color = Color.Black;
                pen2.Color = Color.Black;
            }
            pen.DashStyle = this.LineType;
            pen2.DashStyle = this.LineType;
            if ((this.Status & 1) == 1)
            {
                pen.Color = Color.Red;
                pen2.Color = Color.Red;
            }

            // The shared label font is compared with the setting on every draw rather than when
            // the setting changes.
            if (!(labelFont.Size == Etable.Table.setup.JTFontSize))
            {
                FontSize = Etable.Table.setup.JTFontSize;
                labelFont = new Font("黑体", FontSize);
            }
            // Angle marks are drawn before the outline, so the bar is painted over them.
            if (drawWZ)
                DrawAngles(g, isDraw);
            g.SetMark("steelshape");
            using (GraphicsPath path = BuildPath(g))
            {
                GraphicsPath gp = path;
                if (ShapeGeometry.AntiAliasText)
                    g.Smoothing(true);

                // ps and ts copy the path's points and types, so end points can be dropped and a
                // new path built from them.
                PointF[] ps = gp.PathPoints;
                byte[] ts = gp.PathTypes;
                // Dashed start: the first segment is stroked alone with a 2-on, 1-off dash. The
                // first point is then removed from both arrays and gp is rebuilt, so the solid
                // stroke starts at the second point.
                if (mSLineType == 7)
                {
                    GraphicsPath gp2 = new GraphicsPath();
                    gp2.AddLine(gp.PathPoints[0], gp.PathPoints[1]);
                    pen2.DashStyle = DashStyle.Dash;
                    pen2.DashPattern = new float[] { 2f, 1f };
                    g.DrawPath(pen2, gp2);
                    var list = ps.ToList();
                    list.RemoveAt(0);
                    ps = list.ToArray();
                    var list1 = ts.ToList();
                    list1.RemoveAt(0);
                    ts = list1.ToArray();
                    gp = new GraphicsPath(ps, ts);
                }
                // Same for the end, using the last two points. When both ends are dashed, this
                // works on the path already shortened at the start.
                if (mELineType == 7)
                {
                    GraphicsPath gp2 = new GraphicsPath();
                    gp2.AddLine(gp.PathPoints[gp.PointCount - 1], gp.PathPoints[gp.PointCount - 2]);
                    pen2.DashStyle = DashStyle.Dash;
                    pen2.DashPattern = new float[] { 2f, 1f };
                    g.DrawPath(pen2, gp2);
                    var list = ps.ToList();
                    list.RemoveAt(list.Count - 1);
                    ps = list.ToArray();
                    var list1 = ts.ToList();
                    list1.RemoveAt(list1.Count - 1);
                    ts = list1.ToArray();
                    gp = new GraphicsPath(ps, ts);
                }

                // Collects the dotted overlay; it stays empty when mDashLine is 0 and is then not
                // drawn.
                GraphicsPath dlgp = new GraphicsPath();
                if (mDashLine != 0)
                {
                    if (mDashLine == 1)
                    {
                        // Walks from the start and adds each whole segment until it reaches the
                        // first vertex with more than one joint. It then ends at that vertex's
                        // slot-1 joint point, the first mid-segment joint, and stops.
                        for (int i = 0; i < mVertexs.Length - 1; i++)
                        {
                            if (mVertexs[i].JieTous.Count > 1)
                            {
                                dlgp.AddLine(mVertexs[i].X, mVertexs[i].Y, mVertexs[i].JieTous[1].Point.X, mVertexs[i].JieTous[1].Point.Y);
                                break;
                            }
                            dlgp.AddLine(mVertexs[i].X, mVertexs[i].Y, mVertexs[i + 1].X, mVertexs[i + 1].Y);
                        }
                    }
                    else if (mDashLine == 2)
                    {
                        // Mirror of the walk above, from the end backwards. It stops at the last
                        // joint point of the vertex that starts the segment containing it.
                        for (int i = mVertexs.Length - 1; i > 0; i--)
                        {
                            if (mVertexs[i - 1].JieTous.Count > 1)
                            {
                                dlgp.AddLine(mVertexs[i].X, mVertexs[i].Y, mVertexs[i - 1].JieTous[mVertexs[i - 1].JieTous.Count - 1].Point.X, mVertexs[i - 1].JieTous[mVertexs[i - 1].JieTous.Count - 1].Point.Y);
                                break;
                            }
                            dlgp.AddLine(mVertexs[i].X, mVertexs[i].Y, mVertexs[i - 1].X, mVertexs[i - 1].Y);
                        }
                    }
                }

                // With a BoundsDrawContext that has DebugEnabled, the final path points are shown
                // in a message box before the outline is drawn.
                if (g is BoundsDrawContext && (g as BoundsDrawContext).DebugEnabled)
                    MessageBox.Show(string.Join("\r\n", gp.PathPoints));

                g.DrawPath(pen, gp);
                // The dotted overlay is skipped for a BoundsDrawContext, so only the outline is
                // drawn into it.
                if (dlgp.PointCount > 0 && !(g is BoundsDrawContext))
                    g.DrawPath(pen3, dlgp);
                dlgp.Dispose();

                pen2.Dispose();
                pen3.Dispose();
                g.Smoothing(false);
                // End label font is three points below FontSize; with the default 10 that is 7.
                using (Font drawFont = new Font("Arial", FontSize - 3))
                {
                    // The start label sits at the midpoint of the first remaining path segment,
                    // which after a dashed start is the segment following the dashed one.
                    if (isDraw || StartCDDraw)
                    {
                        if (StartCD != "")
                        {
                            PointF cd_p = gp.PathPoints[0];
                            PointF cd_p2 = gp.PathPoints[1];
                            PointF cd_p3 = new PointF((cd_p.X + cd_p2.X) / 2f, (cd_p.Y + cd_p2.Y) / 2f);
                            float x = cd_p2.X - cd_p.X;
                            float y = cd_p2.Y - cd_p.Y;
                            ShapeGeometry.Normalize(ref x, ref y);
                            var jd = Math.Atan2(y, x);
                            int angle = (int)(jd / Math.PI * 180);
                            // Keeps the text upright. Atan2 gives -180..180, and angles above 80
                            // or below -80 are turned half way round; for example 90 becomes 270
                            // and -90 becomes 90.
                            if (angle > 80 && angle < 280 || angle > -280 && angle < -80)
                            {
                                angle += 180;
                                while (angle > 360)
                                    angle -= 360;
                            }
                            // Tuple(4, 0) tags the start label and Tuple(4, 1) the end label;
                            // SetTextMark and SetShowDb dispatch on these values.
                            var textPlace1 = new Tuple<int, int>(4, 0);

                            Color color1 = Color.LightGray;
                            if (StartCDDraw)
                                color1 = Color.Blue;
                            g.SetMark(new TextMark(StartCD, cd_p3, angle, 1, drawFont.Size, color1, textPlace1));
                            g.DrawString(StartCD, drawFont, color1, cd_p3.X, cd_p3.Y, 1, angle);
                        }
                    }
                    if (isDraw || EndCDDraw)
                    {
                        if (EndCD != "")
                        {
                            // The end label uses the last two path points, that is the final
                            // segment after any dashed-end trimming.
                            PointF cd_p = gp.PathPoints[gp.PointCount - 2];
                            PointF cd_p2 = gp.PathPoints[gp.PointCount - 1];
                            PointF cd_p3 = new PointF((cd_p.X + cd_p2.X) / 2f, (cd_p.Y + cd_p2.Y) / 2f);
                            float x = cd_p2.X - cd_p.X;
                            float y = cd_p2.Y - cd_p.Y;
                            ShapeGeometry.Normalize(ref x, ref y);
                            var jd = Math.Atan2(y, x);
                            int angle = (int)(jd / Math.PI * 180);
                            if (angle > 80 && angle < 280 || angle > -280 && angle < -80)
                            {
                                angle += 180;
                                while (angle > 360)
                                    angle -= 360;
                            }
                            var textPlace1 = new Tuple<int, int>(4, 1);

                            Color color1 = Color.LightGray;
                            if (EndCDDraw)
                                color1 = Color.Blue;
                            g.SetMark(new TextMark(EndCD, cd_p3, angle, 1, drawFont.Size, color1, textPlace1));
                            g.DrawString(EndCD, drawFont, color1, cd_p3.X, cd_p3.Y, 1, angle);
                        }
                    }
                    drawFont.Dispose();
                }
            }

            pen.Dispose();

            // The rest draws the text labels, which callers turn off with drawWZ.
            if (!drawWZ) return;
            Tuple<int, int> mk_text = null;
            // Only a TextMark whose Mark is a Tuple<int,int> names a label to highlight or hide;
            // anything else leaves mk_text null.
            if (mark != null && mark is TextMark && ((TextMark)mark).Mark is Tuple<int, int>)
                mk_text = (Tuple<int, int>)((TextMark)mark).Mark;

            // Recomputes label positions and running numbers before any label is drawn.
            refreshTextPoint();
            int index = 0;

            int index2 = 0;
            // index2 totals the extra joints, counting count minus one for each vertex with more
            // than one joint; a total above one selects denseLabelFont. For example, two vertices
            // with two joints each give 2.
            for (int i = 0; i < mVertexs.Length - 1; i++)
            {
                if (mVertexs[i].JieTous.Count > 1)
                    index2 += mVertexs[i].JieTous.Count - 1;
            }

            // index is passed by reference across all segments, so each label's running number
            // lines up with the Sign numbers refreshTextPoint assigned.
            for (int i = 0; i < mVertexs.Length - 1; i++)
                if (index2 > 1)
                    DrawSegmentText(g, denseLabelFont, mVertexs[i], mVertexs[i + 1], mk_text, isDraw, ref index);
                else
                    DrawSegmentText(g, labelFont, mVertexs[i], mVertexs[i + 1], mk_text, isDraw, ref index);
            // Joint symbols are drawn last, on top of the length labels.
            DrawJoints(g, isDraw);
        }

        /// <summary>
        /// Draws the labels belonging to the segment that starts at o. index advances once per
        /// label slot, so it keeps pace with refreshTextPoint's numbering even when a label is
        /// skipped.
        /// </summary>
        private void DrawSegmentText(DrawContext g, Font font, Vertex o, Vertex v, Tuple<int, int> mk, bool isDraw, ref int index)
        {
            int isCount = o.JieTousCount;

            // The first vertex's level-1 slot 0 is its end symbol, not a split of the segment, so
            // it is not counted.
            if (index == 0 && isCount > 0 && o.JieTous[0].Level == 1)
                isCount--;

            if (isCount == 0)
            {
                bool isDrag = false;
                if (mk != null)
                {
                    // The low 15 bits of Item1 give the mark kind, with 1 meaning a length label,
                    // and Item2 gives the running number. When the 0x8000 bit is also set, the
                    // matching label is skipped but index still advances.
                    isDrag = ((mk.Item1 & 0x7fff) == 1) && mk.Item2 == index;
                    if (isDrag && (mk.Item1 & 0x8000) == 0x8000)
                    {
                        index++;
                        return;
                    }
                }
                o.length.Draw(
                    g,
                    font,
                    o.length.Point,
                    o.length.Point,
                    o.length.Sign,
                    isDrag,
                    isDraw
                );
                index++;
            }
            else
            {
                // With joints, slot 0 stands for the segment's own length label, and slots 1 and
                // above for the pieces after each joint.
                for (int i = 0; i < o.JieTous.Count; i++)
                {
                    bool isDrag = false;
                    if (mk != null)
                    {
                        isDrag = ((mk.Item1 & 0x7fff) == 1) && mk.Item2 == index;
                        if (isDrag && (mk.Item1 & 0x8000) == 0x8000)
                        {
                            index++;
                            continue;
                        }
                    }

                    if (i == 0)
                        o.length.Draw(
                            g, font,
                            o.length.Point,
                            o.length.Point,
                            o.length.Sign,
                            isDrag,
                            isDraw
                        );
                    else
                        o.JieTous[i].length.Draw(
                            g,
                            font,
                            o.JieTous[i].length.Point,
                            o.JieTous[i].length.Point,
                            o.JieTous[i].length.Sign,
                            isDrag,
                            isDraw
                        );
                    index++;
                }
            }
        }

        /// <summary>
        /// Draws an angle mark at each interior vertex whose two adjoining segments are straight;
        /// AngState chooses which angle is shown and on which side of the corner.
        /// </summary>
        private void DrawAngles(DrawContext g, bool isDraw)
        {
            Font fontAngle = new Font("Arial", FontSize - 4);
            for (int i = 1; i < mVertexs.Length - 1; i++)
            {
                // Skips the corner when either adjoining segment is an arc, that is when the
                // vertex or its predecessor has a Bulge.
                if (mVertexs[i].Bulge != 0 || mVertexs[i - 1].Bulge != 0) continue;

                Vertex c = mVertexs[i];
                Vertex p = mVertexs[i - 1];
                Vertex n = mVertexs[i + 1];

                Point linePointP = new Point(c.X - p.X, c.Y - p.Y);
                Point linePointN = new Point(n.X - c.X, n.Y - c.Y);
                float ajd = (float)Math.Atan2(linePointP.Y, linePointP.X);
                float bjd = (float)Math.Atan2(linePointN.Y, linePointN.X);

                // Directions converted to whole degrees, truncated toward zero.
                int ajd1 = (int)(ajd / Math.PI * 180);
                int bjd1 = (int)(bjd / Math.PI * 180);

                float l1_X = linePointP.X, l1_Y = linePointP.Y, l2_X = linePointN.X, l2_Y = linePointN.Y;
                ShapeGeometry.Normalize(ref l1_X, ref l1_Y);
                ShapeGeometry.Normalize(ref l2_X, ref l2_Y);

                // The turn between the incoming and outgoing directions is folded into 0..180; for
                // example, directions 170 and -170 give 340, which folds to 20.
                int angle2 = Math.Abs(bjd1 - ajd1);
                if (angle2 > 180)
                    angle2 = 360 - angle2;
                int angle1 = angle2;
                // The cross product's sign makes angle1 a signed sweep for DrawArc that follows
                // the turn direction.
                if (l1_X * l2_Y - l1_Y * l2_X < 0)
                {
                    angle1 = -angle1;
                }

                // The displayed value comes from the stored vertex Angle, rounded to a multiple of
                // 5 with remainders above 2 rounding away from zero: 47 gives 45, 48 gives 50 and
                // -48 gives -50. Zero takes the else branch, so the division by its absolute value
                // is never reached.
                angle2 = c.Angle;
                if (Math.Abs(angle2 % 5) > 2)
                {
                    angle2 = angle2 / 5 * 5 + 5 * (angle2 / Math.Abs(angle2));
                }
                else
                    angle2 = angle2 / 5 * 5;

                int startAngle = ajd1;
                float t1_X = linePointP.X;
                float t1_Y = linePointP.Y;
                ShapeGeometry.Normalize(ref t1_X, ref t1_Y);
                float t2_X = linePointN.X;
                float t2_Y = linePointN.Y;
                ShapeGeometry.Normalize(ref t2_X, ref t2_Y);
                // One pen per corner: blue, unless AngState 0 turns it light gray.
                using (Pen pen = new Pen(Color.Blue, 1f))
                {
                    // State 0 is a gray hint shown only in edit mode (isDraw), and it uses the
                    // rounded value.
                    if (mVertexs[i].AngState == 0)
                    {
                        pen.Color = Color.LightGray;
                        if (isDraw)
                        {
                            // Label position: BulgeOffsetPoint between the points 5 units along
                            // each leg, then pushed 8 units further away from the corner.
                            PointF beginP = new PointF(c.X + t1_X * 5, c.Y + t1_Y * 5);
                            PointF endP = new PointF(c.X + t2_X * 5, c.Y + t2_Y * 5);
                            PointF p3 = ShapeGeometry.BulgeOffsetPoint(beginP.X, beginP.Y, endP.X, endP.Y, bjd - ajd);
                            PointF vect1 = new PointF(p3.X - c.X, p3.Y - c.Y);
                            float nx1 = vect1.X;
                            float ny1 = vect1.Y;
                            ShapeGeometry.Normalize(ref nx1, ref ny1);
                            p3 = new PointF(p3.X + nx1 * 8, p3.Y + ny1 * 8);

                            g.DrawLine(pen, c.X, c.Y, c.X + t1_X * 8, c.Y + t1_Y * 8);
                            // An arc of radius 5 around the corner, starting at the incoming
                            // direction and sweeping the signed turn.
                            g.DrawArc(pen, new RectangleF(c.X - 5, c.Y - 5, 10, 10), startAngle, angle1);
                            // Tuple(3, i) tags the angle label of vertex i; SetTextMark parses an
                            // edited text back into that vertex's Angle.
                            g.SetMark(new TextMark(Math.Abs(angle2).ToString(), p3, 0, 5,
                                fontAngle.Size, pen.Color, new Tuple<int, int>(3, i)));
                            g.DrawString(Math.Abs(angle2).ToString(), fontAngle, pen.Color, p3.X, p3.Y, 5, 0);
                        }
                    }
                    // States 1 to 4 are always drawn in blue and show the stored Angle without
                    // rounding. State 1 shows the turn itself, state 2 the same on the reversed
                    // legs, and states 3 and 4 the supplement 180 - |Angle|.
                    if (mVertexs[i].AngState == 1)
                    {
                        PointF beginP = new PointF(c.X + t1_X * 5, c.Y + t1_Y * 5);
                        PointF endP = new PointF(c.X + t2_X * 5, c.Y + t2_Y * 5);
                        PointF p3 = ShapeGeometry.BulgeOffsetPoint(beginP.X, beginP.Y, endP.X, endP.Y, bjd - ajd);
                        PointF vect1 = new PointF(p3.X - c.X, p3.Y - c.Y);
                        float nx1 = vect1.X;
                        float ny1 = vect1.Y;
                        ShapeGeometry.Normalize(ref nx1, ref ny1);
                        p3 = new PointF(p3.X + nx1 * 8, p3.Y + ny1 * 8);
                        g.DrawLine(pen, c.X, c.Y, c.X + t1_X * 8, c.Y + t1_Y * 8);
                        g.DrawArc(pen, new RectangleF(c.X - 5, c.Y - 5, 10, 10), startAngle, angle1);
                        g.SetMark(new TextMark(Math.Abs(mVertexs[i].Angle).ToString(), new PointF(p3.X, p3.Y), 0, 5,
                            fontAngle.Size, pen.Color, new Tuple<int, int>(3, i)));
                        g.DrawString(Math.Abs(mVertexs[i].Angle).ToString(), fontAngle, pen.Color, p3.X, p3.Y, 5, 0);
                    }
                    else if (mVertexs[i].AngState == 2)
                    {
                        // State 2 mirrors the construction through the corner, with reversed leg
                        // directions and an arc that starts 180 degrees back.
                        PointF beginP = new PointF(c.X - t1_X * 5, c.Y - t1_Y * 5);
                        PointF endP = new PointF(c.X - t2_X * 5, c.Y - t2_Y * 5);
                        PointF p3 = ShapeGeometry.BulgeOffsetPoint(beginP.X, beginP.Y, endP.X, endP.Y, bjd - ajd);
                        PointF vect1 = new PointF(p3.X - c.X, p3.Y - c.Y);
                        float nx1 = vect1.X;
                        float ny1 = vect1.Y;
                        ShapeGeometry.Normalize(ref nx1, ref ny1);
                        p3 = new PointF(p3.X + nx1 * 8, p3.Y + ny1 * 8);
                        g.DrawLine(pen, c.X, c.Y, c.X - t2_X * 8, c.Y - t2_Y * 8);
                        g.DrawArc(pen, new RectangleF(c.X - 5, c.Y - 5, 10, 10), startAngle - 180, angle1);
                        g.SetMark(new TextMark(Math.Abs(mVertexs[i].Angle).ToString(), new PointF(p3.X, p3.Y), 0, 5,
                            fontAngle.Size, pen.Color, new Tuple<int, int>(3, i)));
                        g.DrawString(Math.Abs(mVertexs[i].Angle).ToString(), fontAngle, pen.Color, p3.X, p3.Y, 5, 0);
                    }
                    else if (mVertexs[i].AngState == 3)
                    {
                        PointF beginP = new PointF(c.X - t1_X * 5, c.Y - t1_Y * 5);
                        PointF endP = new PointF(c.X + t2_X * 5, c.Y + t2_Y * 5);
                        PointF p3 = ShapeGeometry.BulgeOffsetPoint(beginP.X, beginP.Y, endP.X, endP.Y, bjd - ajd);
                        PointF vect1 = new PointF(p3.X - c.X, p3.Y - c.Y);
                        float nx1 = vect1.X;
                        float ny1 = vect1.Y;
                        ShapeGeometry.Normalize(ref nx1, ref ny1);
                        p3 = new PointF(p3.X + nx1 * 8, p3.Y + ny1 * 8);
                        // For the supplement, the arc starts on the reversed incoming leg, and the
                        // sign of the rounded value picks a sweep of -(180 - angle1) or 180 +
                        // angle1. For example, angle1 = 60 with a positive value sweeps -120.
                        if (angle2 > 0)
                            g.DrawArc(pen, new RectangleF(c.X - 5, c.Y - 5, 10, 10), startAngle + 180, -(180 - angle1));
                        else
                            g.DrawArc(pen, new RectangleF(c.X - 5, c.Y - 5, 10, 10), startAngle + 180, 180 + angle1);

                        g.SetMark(new TextMark((180 - Math.Abs(mVertexs[i].Angle)).ToString(), new PointF(p3.X, p3.Y), 0, 5,
                            fontAngle.Size, pen.Color, new Tuple<int, int>(3, i)));
                        g.DrawString((180 - Math.Abs(mVertexs[i].Angle)).ToString(), fontAngle, pen.Color, p3.X, p3.Y, 5, 0);
                    }
                    else if (mVertexs[i].AngState == 4)
                    {
                        PointF beginP = new PointF(c.X + t1_X * 5, c.Y + t1_Y * 5);
                        PointF endP = new PointF(c.X - t2_X * 5, c.Y - t2_Y * 5);
                        PointF p3 = ShapeGeometry.BulgeOffsetPoint(beginP.X, beginP.Y, endP.X, endP.Y, bjd - ajd);
                        PointF vect1 = new PointF(p3.X - c.X, p3.Y - c.Y);
                        float nx1 = vect1.X;
                        float ny1 = vect1.Y;
                        ShapeGeometry.Normalize(ref nx1, ref ny1);
                        p3 = new PointF(p3.X + nx1 * 8, p3.Y + ny1 * 8);

                        // State 4 draws both rays, one along the incoming leg and one against the
                        // outgoing leg.
                        g.DrawLine(pen, c.X, c.Y, c.X + t1_X * 8, c.Y + t1_Y * 8);
                        g.DrawLine(pen, c.X, c.Y, c.X - t2_X * 8, c.Y - t2_Y * 8);
                        if (angle2 > 0)
                            g.DrawArc(pen, new RectangleF(c.X - 5, c.Y - 5, 10, 10), startAngle, -(180 - angle1));
                        else
                            g.DrawArc(pen, new RectangleF(c.X - 5, c.Y - 5, 10, 10), startAngle, 180 + angle1);
                        g.SetMark(new TextMark((180 - Math.Abs(mVertexs[i].Angle)).ToString(), new PointF(p3.X, p3.Y), 0, 5,
                            fontAngle.Size, pen.Color, new Tuple<int, int>(3, i)));
                        g.DrawString((180 - Math.Abs(mVertexs[i].Angle)).ToString(), fontAngle, pen.Color, p3.X, p3.Y, 5, 0);
                    }

                }
            }
            fontAngle.Dispose();
        }
        /// <summary>
        /// Draws every level-1 joint symbol with its text. Each is tagged Tuple(2, i, j) for vertex
        /// i and slot j, so changeJtType, delSelectedJoint, HideJT and SetTextMark can find it
        /// again.
        /// </summary>
        private void DrawJoints(DrawContext g, bool isDraw)
        {
            Font font = new Font("Arial", 8);

            for (int i = 0; i < mVertexs.Length; i++)
            {
                var v = mVertexs[i];
                Vertex nextp = null;
                if (i == mVertexs.Length - 1)
                    nextp = mVertexs[i - 1];
                else
                    nextp = mVertexs[i + 1];
                if (v.JieTous == null) continue;
                for (int j = 0; j < v.JieTous.Count; j++)
                {
                    // The text is placed 4 units from the joint point at right angles to this
                    // direction. The X flip for directions within 90 degrees of zero, and the Y
                    // flip after it, decide which side of the bar it lands on.
                    PointF offset = ShapeGeometry.DirectionFromAngle(v.JieTous[j].Angle);

                    double jd = Math.Atan2(offset.Y, offset.X);
                    int angle1 = (int)(jd / Math.PI * 180);
                    if (angle1 > 90 && angle1 < 270 || angle1 > -270 && angle1 < -90)
                    {
                    }
                    else
                        offset.X = -offset.X;

                    offset.Y = -offset.Y;
                    Color color1;
                    // Hidden joints (IsDraw false) are still drawn, but in light gray.
                    if (!v.JieTous[j].IsDraw)
                        color1 = Color.LightGray;
                    else
                        color1 = Color.Black;
                    if (v.JieTous[j].Level == 1)
                    {
                        // The same tuple is stored on the symbol as Sign and set as the current
                        // mark before the symbol is drawn.
                        var textPlace = new Tuple<int, int, int>(2, i, j);

                        g.SetMark(textPlace);
                        v.JieTous[j].Sign = textPlace;
                        v.JieTous[j].Draw(g, color1, false);

                        // The text is Diameter, Type and Interval run together, each number
                        // included only when positive; for example, Diameter 12, Type "K" and
                        // Interval 200 give "12K200".
                        string jint = v.JieTous[j].Type;
                        if (v.JieTous[j].Diameter > 0)
                            jint = v.JieTous[j].Diameter.ToString() + jint;

                        if (v.JieTous[j].Interval > 0)
                            jint += v.JieTous[j].Interval.ToString();

                        // The text mark is registered only in edit mode, although the text itself
                        // is drawn in both modes.
                        if (isDraw)
                            g.SetMark(new TextMark(jint.ToString(),
                                new PointF(v.JieTous[j].Point.X + offset.Y * 4, v.JieTous[j].Point.Y - offset.X * 4), v.JieTous[j].Angle, 9, font.Size, color1, textPlace));

                        if (jint != "0" && jint != "")//不打印抗震等级0
                            g.DrawString(jint, font, color1, v.JieTous[j].Point.X + offset.Y * 4, v.JieTous[j].Point.Y - offset.X * 4, 9, v.JieTous[j].Angle);
                    }
                }
            }

            font.Dispose();
        }

        /// <summary>
        /// Builds the outline in three parts: an optional start hook, then a straight leg (with a
        /// possible rounded corner) or an arc for each segment, then an optional end hook. It also
        /// fills StartCD or EndCD with a circled digit when empty, so building the path changes the
        /// shape as a side effect.
        /// </summary>
        private GraphicsPath BuildPath(DrawContext g)
        {
            GraphicsPath gp = new GraphicsPath();
            Vertex preP = mVertexs[0];
            // The hook helpers receive the signed type, the end vertex and its neighbour; true
            // marks the start end.
            if (this.mStartType != 0)
            {
                if (Math.Abs(mStartType) == 1)
                {
                    ShapeGeometry.AppendTickArrow(gp, mStartType, preP, mVertexs[1], true);
                    if (StartCD == "")
                        StartCD = "①";
                }
                else if (Math.Abs(mStartType) == 2)
                {
                    ShapeGeometry.AppendHeadArrow(gp, mStartType, preP, mVertexs[1], true);
                    if (StartCD == "")
                        StartCD = "②";
                }
                else if (Math.Abs(mStartType) == 3)
                {
                    ShapeGeometry.AppendTailArrow(gp, mStartType, preP, mVertexs[1], true);
                    if (StartCD == "")
                        StartCD = "③";
                }
            }
            Vertex curp = null;
            // ps is the pen position, where the next piece of path begins; after a start hook it
            // is the hook's last point.
            PointF ps = new PointF(preP.X, preP.Y);
            if (gp.PointCount > 0)
                ps = gp.GetLastPoint();

            for (int i = 1; i < mVertexs.Length; i++)
            {
                curp = mVertexs[i];
                // Straight segment from preP to curp.
                if (preP.Bulge == 0)
                {
                    // Not the last vertex, so curp is a corner between two legs and may get a
                    // fillet.
                    if (i != mVertexs.Length - 1)
                    {
                        Vertex p = preP;
                        Vertex c = curp;
                        Vertex n = mVertexs[i + 1];

                        Vector2d pl = new Vector2d(c.X - p.X, c.Y - p.Y).Normal();
                        Vector2d nl = new Vector2d(n.X - c.X, n.Y - c.Y).Normal();
                        // The corner is drawn sharp when both adjoining legs are longer than 4
                        // units, or when the two leg directions agree to one decimal (collinear).
                        // Otherwise the code below tries a radius-4 fillet.
                        if (ShapeGeometry.DistanceInt(Point.Round(ps), new Point(c.X, c.Y)) > 4
                        && ShapeGeometry.DistanceInt(new Point(c.X, c.Y), new Point(n.X, n.Y)) > 4
                        || (Math.Round(pl.X, 1) == Math.Round(nl.X, 1) && Math.Round(pl.Y, 1) == Math.Round(nl.Y, 1)))
                        {
                            if (i == 1)
                            {
                                // For the first leg with a head-arrow end type, the line starts
                                // from the path's current last point when the path already has
                                // points.
                                if (Math.Abs(mEndType) == 2)
                                {

                                    float l1_X = curp.X - ps.X, l1_Y = curp.Y - ps.Y;
                                    ShapeGeometry.Normalize(ref l1_X, ref l1_Y);
                                    PointF temppp = ps;
                                    if (gp.PointCount > 0)
                                        temppp = gp.GetLastPoint();

                                    gp.AddLine(temppp.X, temppp.Y, curp.X, curp.Y);
                                    ps = new Point(curp.X, curp.Y);
                                }
                                else
                                {
                                    gp.AddLine(ps.X, ps.Y, curp.X, curp.Y);
                                    ps = new Point(curp.X, curp.Y);
                                }
                            }
                            else
                            {
                                gp.AddLine(ps.X, ps.Y, curp.X, curp.Y);
                                ps = new Point(curp.X, curp.Y);
                            }
                            preP = curp;
                            continue;
                        }

                        // Fillet: pau1 and pau2 are unit vectors from the corner toward the
                        // previous and next vertices. Their sum points along the bisector, and
                        // scaling it by r / |d|, where d is its component across the outgoing leg,
                        // puts the centre r units from that leg.
                        int r = 4;
                        PointF p1 = new PointF(p.X - c.X, p.Y - c.Y);
                        PointF n1 = new PointF(n.X - c.X, n.Y - c.Y);
                        float pau11 = p1.X, pau12 = p1.Y, pau21 = n1.X, pau22 = n1.Y;
                        ShapeGeometry.Normalize(ref pau11, ref pau12);
                        ShapeGeometry.Normalize(ref pau21, ref pau22);
                        PointF vect = new PointF(-pau22, pau21);
                        PointF half = new PointF(pau11 + pau21, pau12 + pau22);
                        float d = vect.X * half.X + vect.Y * half.Y;
                        float x = r / Math.Abs(d);
                        half = new PointF(half.X * x, half.Y * x);
                        PointF center = new PointF(half.X + c.X, half.Y + c.Y);
                        // Start angle of the arc, taken from the centre toward the first tangent
                        // point; the cross product's sign picks the perpendicular on the inner
                        // side.
                        float pau1Pi = (float)Math.Atan2(-(double)pau11, pau12);
                        if ((pau11 * pau22 - pau12 * pau21) < 0)
                            pau1Pi = (float)Math.Atan2(pau11, -(double)pau12);
                        // Calculate angle changed
                        float angle = (float)Math.Acos(pau11 * pau21 + pau12 * pau22);
                        // acos of the dot product is the angle between the legs in radians. Below
                        // 0.35 (about 20 degrees) or above 2.8 (about 160 degrees) the fillet is
                        // skipped and a plain line goes to the corner.
                        if (angle <= 0.35 || angle >= 2.8)
                        {
                            gp.AddLine(ps.X, ps.Y, curp.X, curp.Y);
                            ps = new Point(curp.X, curp.Y);
                            preP = curp;
                            continue;
                        }

                        // The arc sweep is the turn, pi minus the angle between the legs, signed
                        // by the cross product; a right-angle corner sweeps pi/2.
                        angle = (float)(Math.PI) - angle;

                        if (pau11 * pau22 - pau12 * pau21 > 0)
                            angle = -angle;

                        // Tangent points on the incoming leg (jd1) and outgoing leg (jd2), offset
                        // r from the centre at right angles to each leg, on the side the cross
                        // product selects.
                        PointF jd1 = new PointF(center.X + pau12 * r, center.Y - pau11 * r);
                        PointF jd2 = new PointF(center.X - pau22 * r, center.Y + pau21 * r);
                        if (pau11 * pau22 - pau12 * pau21 < 0)
                        {
                            jd1 = new PointF(center.X - pau12 * r, center.Y + pau11 * r);
                            jd2 = new PointF(center.X + pau22 * r, center.Y - pau21 * r);
                        }
                        gp.AddLine(ps.X, ps.Y, jd1.X, jd1.Y);

                        // A zero cross product means collinear legs: the line reaches jd1 and no
                        // arc is added.
                        if (pau11 * pau22 - pau12 * pau21 == 0)
                        {
                            ps = new Point(curp.X, curp.Y);
                            preP = curp;
                            continue;
                        }

                        if (curp.Bulge == 0 && preP.Bulge == 0)
                        {
                            if (r > 0f)
                            {
                                // Radians are converted to degrees by 57.29578 (180 / pi), and the
                                // pen then continues from jd2, the end of the arc.
                                gp.AddArc(new RectangleF(center.X - r, center.Y - r, r * 2, r * 2), pau1Pi * 57.29578f, angle * 57.29578f);
                                ps = jd2;
                            }
                            else
                                ps = new Point(curp.X, curp.Y);
                        }
                        else
                        {
                            ps = new Point(curp.X, curp.Y);
                        }
                        preP = curp;
                        continue;
                    }
                    // The last straight segment before an end hook stops 5 units short of the
                    // vertex along the approach direction, leaving room for the hook; arriving
                    // horizontally at x = 100, the line ends at x = 95.
                    if (mEndType != 0)
                    {
                        float temX = curp.X - ps.X;
                        float temY = curp.Y - ps.Y;
                        ShapeGeometry.Normalize(ref temX, ref temY);
                        Point nup = new Point(curp.X, curp.Y);
                        if (mEndType != 0)
                        {
                            nup = new Point((int)Math.Round(curp.X - temX * 5), (int)Math.Round(curp.Y - temY * 5));
                        }
                        gp.AddLine(ps.X, ps.Y, nup.X, nup.Y);
                        preP = curp;
                        continue;
                    }
                    gp.AddLine(ps.X, ps.Y, curp.X, curp.Y);
                    preP = curp;
                    continue;
                }
                // Arc segment from the pen position to curp. Bulge is a quarter of the sweep in
                // degrees, so the arc spans Bulge * 4 degrees; for example, the Bulge of 25 that
                // changeArc sets gives 100 degrees.
                if (preP.Bulge != 0)
                {
                    Point nup = new Point(curp.X, curp.Y);
                    // Before an end hook, the arc ends 4 units short, measured along the direction
                    // from the pen position to the vertex.
                    if (i == mVertexs.Length - 1 && mEndType != 0)
                    {
                        Vector2d pl = new Vector2d(curp.X - ps.X, curp.Y - ps.Y).Normal();
                        nup.X = (int)(nup.X - pl.X * 4);
                        nup.Y = (int)(nup.Y - pl.Y * 4);
                    }
                    // Radius and start angle come from the pen position relative to the centre
                    // that BulgeCenter returns.
                    var zx = ShapeGeometry.BulgeCenter(ps.X, ps.Y, nup.X, nup.Y, preP.Bulge);
                    var x = ps.X - zx.X;
                    var y = ps.Y - zx.Y;
                    var radius = (float)Math.Sqrt(x * x + y * y);
                    var rect = new RectangleF(zx.X - radius, zx.Y - radius, radius * 2, radius * 2);
                    float jd = (float)(Math.Atan2(y, x) * 180 / Math.PI);
                    gp.AddArc(rect, jd, preP.Bulge * 4);
                    ps = new Point(nup.X, nup.Y);
                }
                preP = curp;
            }
            // The end hook uses the last vertex and the one before it; false marks the end side.
            if (this.mEndType != 0)
            {
                if (Math.Abs(mEndType) == 1)
                {
                    ShapeGeometry.AppendTickArrow(gp, mEndType, preP, mVertexs[mVertexs.Length - 2], false);
                    if (EndCD == "")
                        EndCD = "①";
                }
                else if (Math.Abs(mEndType) == 2)
                {
                    ShapeGeometry.AppendHeadArrow(gp, mEndType, preP, mVertexs[mVertexs.Length - 2], false);
                    if (EndCD == "")
                        EndCD = "②";
                }
                else if (Math.Abs(mEndType) == 3)
                {
                    ShapeGeometry.AppendTailArrow(gp, mEndType, preP, mVertexs[mVertexs.Length - 2], false);
                    if (EndCD == "")
                        EndCD = "③";
                }
            }

            // Drops any path point with an infinite coordinate. The same indices are removed from
            // the point and type lists, working from the back so earlier indices stay valid.
            if (gp.PathPoints.Where(t => t.X > float.MaxValue || t.Y > float.MaxValue || t.X < float.MinValue || t.Y < float.MinValue).Count() > 0)
            {
                var lp = gp.PathPoints.ToList();
                var lp2 = gp.PathTypes.ToList();
                List<int> removeIndeies = new List<int>();
                for (int i = 0; i < lp.Count; i++)
                {
                    if (lp[i].X > float.MaxValue || lp[i].Y > float.MaxValue || lp[i].X < float.MinValue || lp[i].Y < float.MinValue)
                        removeIndeies.Add(i);
                }
                for (int i = removeIndeies.Count - 1; i >= 0; i--)
                {
                    lp.RemoveAt(removeIndeies[i]);
                    lp2.RemoveAt(removeIndeies[i]);
                }
                gp.Reset();
                gp = new GraphicsPath(lp.ToArray(), lp2.ToArray());
            }

            return gp;
        }

        /// <summary>
        /// Toggles rotation of all segment and joint length labels together, using the first
        /// vertex's label as the current state. If it is rotated, every label goes back to angle 0;
        /// otherwise each label gets its segment's direction in whole degrees. The last vertex
        /// starts no segment and is not touched.
        /// </summary>
        public void ASSS(Graphics g)
        {
            if (mVertexs[0].length.Rotate)
            {
                for (int i = 0; i < mVertexs.Length - 1; i++)
                {
                    float left_X = mVertexs[i + 1].X - mVertexs[i].X;
                    float left_Y = mVertexs[i + 1].Y - mVertexs[i].Y;
                    float left_X2 = left_X, left_Y2 = left_Y;
                    ShapeGeometry.Normalize(ref left_X2, ref left_Y2);

                    var jd = Math.Atan2(left_Y, left_X);
                    int angle1 = (int)(jd / Math.PI * 180);

                    //计算线角度
                    mVertexs[i].length.Angle = 0;
                    mVertexs[i].length.Rotate = false;

                    if (mVertexs[i].JieTous.Count > 0)
                    {
                        for (int j = 0; j < mVertexs[i].JieTous.Count; j++)
                        {
                            mVertexs[i].JieTous[j].length.Angle = 0;
                            mVertexs[i].JieTous[j].length.Rotate = false;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < mVertexs.Length - 1; i++)
                {
                    float left_X = mVertexs[i + 1].X - mVertexs[i].X;
                    float left_Y = mVertexs[i + 1].Y - mVertexs[i].Y;
                    float left_X2 = left_X, left_Y2 = left_Y;
                    ShapeGeometry.Normalize(ref left_X2, ref left_Y2);

                    var jd = Math.Atan2(left_Y, left_X);
                    int angle1 = (int)(jd / Math.PI * 180);

                    //计算线角度
                    mVertexs[i].length.Angle = angle1;
                    mVertexs[i].length.Rotate = true;

                    if (mVertexs[i].JieTous.Count > 0)
                    {
                        for (int j = 0; j < mVertexs[i].JieTous.Count; j++)
                        {
                            mVertexs[i].JieTous[j].length.Angle = angle1;
                            mVertexs[i].JieTous[j].length.Rotate = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a grip drag, with the grip's Sign saying what the grip belongs to. An int is a
        /// vertex index, a string starting with "long" or "short" adds a vertex before the start or
        /// after the end, and a Tuple&lt;int,int&gt; is the midpoint grip of an arc segment.
        /// </summary>
        public void MoveGrip(Grip g, float x, float y)
        {
            if (g.Sign is int)
            {
                int index = (int)g.Sign;
                // Vertex.Move returns the moved vertex, which replaces the array entry.
                mVertexs[index] = mVertexs[index].Move((int)x, (int)y);

                // Stored corner angles around the moved vertex are recomputed next; with only two
                // vertices there are no corners.
                if (mVertexs.Length <= 2) return;
                // GetAngle needs an index of at least 1, so each branch only recomputes corners
                // that exist next to the moved vertex; moving vertex 0, for example, changes the
                // corner at vertex 1 only.
                if (index == 0)
                {
                    mVertexs[index + 1].Angle = GetAngle(index + 1);

                }
                else if (index == mVertexs.Length - 1)
                {
                    mVertexs[index - 1].Angle = GetAngle(index - 1);
                }
                else if (index == 1)
                {
                    mVertexs[index].Angle = GetAngle(index);
                    mVertexs[index + 1].Angle = GetAngle(index + 1);
                }
                else if (index == mVertexs.Length - 2)
                {
                    mVertexs[index].Angle = GetAngle(index);
                    mVertexs[index - 1].Angle = GetAngle(index - 1);
                }
                else
                {
                    mVertexs[index + 1].Angle = GetAngle(index + 1);
                    mVertexs[index].Angle = GetAngle(index);
                    mVertexs[index - 1].Angle = GetAngle(index - 1);
                }
            }
            else if (g.Sign is string)
            {
                string index1 = (string)g.Sign;
                if (index1.StartsWith("long"))
                {
                    // The new vertex sits at the grip position plus the drag offset, snapped to
                    // the first vertex's X or Y when close to it.
                    Vertex nv = new Vertex((int)(g.Location.X + x), (int)(g.Location.Y + y), 0, null);
                    ShapeGeometry.SnapIfClose(mVertexs[0].X, ref nv.X);
                    ShapeGeometry.SnapIfClose(mVertexs[0].Y, ref nv.Y);
                    nv.AngState = 0;

                    // The new label gets alignment 9 when the drag direction lies between 60 and
                    // 270 degrees or below -100, and alignment 1 otherwise.
                    double jd = Math.Atan2(y, x);
                    int angle = (int)(jd / Math.PI * 180);
                    int textAlignment = 1;
                    if (angle < 270 && angle > 60 || angle < -100)
                    {
                        textAlignment = 9;
                    }
                    // The new first vertex starts the new segment, so it receives a default "30"
                    // length label tagged Tuple(1, 0).
                    nv.length = new TextLable("30", new PointF(0, 0), 0, textAlignment, new Tuple<int, int>(1, 0), new PointF(0, 0), true, true, null);
                    Insert(0, nv);
                }
                else if (index1.StartsWith("short"))
                {
                    Vertex nv = new Vertex((int)(g.Location.X + x), (int)(g.Location.Y + y), 0, null);
                    ShapeGeometry.SnapIfClose(mVertexs[mVertexs.Length - 1].X, ref nv.X);
                    ShapeGeometry.SnapIfClose(mVertexs[mVertexs.Length - 1].Y, ref nv.Y);
                    nv.AngState = 0;

                    double jd = Math.Atan2(y, x);
                    int angle = (int)(jd / Math.PI * 180);
                    int textAlignment = 1;
                    if (angle < 270 && angle > 60 || angle < -100)
                    {
                        textAlignment = 9;
                    }

                    // Appending at the end makes the old last vertex the start of a segment, so it
                    // receives the label before the new vertex is added.
                    mVertexs[mVertexs.Length - 1].length = new TextLable("30", new PointF(0, 0), 0, textAlignment, new Tuple<int, int>(1, 0), new PointF(0, 0), true, true, null);
                    Insert(mVertexs.Length, nv);
                }
            }
            else if (g.Sign is Tuple<int, int>)
            {
                // Arc grip: Item1 is the segment index, and bargin is the signed distance of the
                // dragged point from the chord, measured along the chord's normal cp.
                Tuple<int, int> index = (Tuple<int, int>)g.Sign;
                PointF cp1 = new PointF(mVertexs[index.Item1].X, mVertexs[index.Item1].Y);
                PointF cp2 = new PointF(mVertexs[index.Item1 + 1].X, mVertexs[index.Item1 + 1].Y);
                PointF cp = ShapeGeometry.DirectionBetween(cp1, cp2);
                cp = new PointF(-cp.Y, cp.X);

                float dl = ShapeGeometry.DistanceF(cp1, cp2) / 2;
                float bargin = (g.Location.X + x - cp1.X) * cp.X + (g.Location.Y + y - cp1.Y) * cp.Y;
                // atan(sagitta / half chord) equals a quarter of the arc's sweep, which is the
                // Bulge convention BuildPath uses. A 100-long chord with the point 50 away gives
                // 45, a half circle, and the sign follows the side of the chord.
                float bulge1 = (float)(Math.Atan(Math.Abs(bargin) / dl) * 180 / Math.PI);
                if (bargin > 0)
                    bulge1 = -bulge1;
                // Stored truncated to whole degrees; LastPoint is moved to the matching arc
                // midpoint.
                mVertexs[index.Item1].Bulge = (int)bulge1;
                g.LastPoint = ShapeGeometry.BulgeOffsetPoint(cp1.X, cp1.Y, cp2.X, cp2.Y, bulge1);

            }
        }

        /// <summary>
        /// A TextMark of kind 1 moves only the matching length label's offset dPoint, and a
        /// TextMark of any other kind changes nothing. Without a TextMark, every vertex is moved by
        /// (x, y) truncated to whole units.
        /// </summary>
        public void Drag(float x, float y, object mark)
        {
            if (mark != null && mark is TextMark)
            {
                TextMark tm = (TextMark)mark;
                if (tm.Mark is Tuple<int, int>)
                {
                    Tuple<int, int> index = (Tuple<int, int>)tm.Mark;
                    if (index.Item1 == 1)
                    {
                        for (int i = 0; i < mVertexs.Length; i++)
                        {
                            // Labels without text or Sign are skipped. A vertex whose own label
                            // does not match searches its level-1 joint labels from slot 1 on.
                            if (mVertexs[i].length.Text == null || mVertexs[i].length.Text == "" ||
                                mVertexs[i].length.Sign == null) continue;

                            if (mVertexs[i].length.Sign.Item2 == index.Item2)
                            {
                                TextLable tl3 = mVertexs[i].length;
                                // Only the offset dPoint changes; refreshTextPoint rewrites Point
                                // but not dPoint, so the move survives the next layout.
                                tl3.dPoint.X += x;
                                tl3.dPoint.Y += y;
                                mVertexs[i].length = tl3;
                            }
                            else
                            {
                                if (mVertexs[i].JieTousCount > 0)
                                {
                                    for (int j = 1; j < mVertexs[i].JieTous.Count; j++)
                                    {
                                        if (mVertexs[i].JieTous[j].Level != 1
                                            || mVertexs[i].JieTous[j].length.Text == null
                                            || mVertexs[i].JieTous[j].length.Text == "") continue;
                                        if (mVertexs[i].JieTous[j].length.Sign.Item2 == index.Item2)
                                        {
                                            TextLable tl3 = mVertexs[i].JieTous[j].length;
                                            tl3.dPoint.X += x;
                                            tl3.dPoint.Y += y;
                                            mVertexs[i].JieTous[j].length = tl3;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < mVertexs.Length; i++)
                {
                    mVertexs[i] = mVertexs[i].Move((int)x, (int)y);
                }
            }
        }

        /// <summary>
        /// Inserts v at index (0 to Length), then recomputes every interior corner angle and clears
        /// all label links and highlight colours through cancelMark. A null or empty array becomes
        /// a single-vertex array, and cancelMark still runs for it.
        /// </summary>
        public void Insert(int index, Vertex v)
        {
            if (mVertexs == null || mVertexs.Length == 0)
            {
                mVertexs = new Vertex[1]; mVertexs[0] = v;
            }
            else
            {
                List<Vertex> ps = new List<Vertex>(mVertexs);
                ps.Insert(index, v);
                mVertexs = ps.ToArray();

                for (int i = 1; i < mVertexs.Length - 1; i++)
                {
                    mVertexs[i].Angle = GetAngle(i);
                }
            }
            cancelMark();
        }

        /// <summary>
        /// Applies an edited label text, dispatching on the mark. Tuple(1, n) is a length label,
        /// (3, i) a vertex angle, (4, 0 or 1) an end label and Tuple(2, i, j) a joint symbol; the
        /// 0x8000 bit of Item1 is masked off before kinds are compared.
        /// </summary>
        public void SetTextMark(TextMark textMark)
        {
            if (textMark.Mark is Tuple<int, int>)
            {
                // Empty input leaves everything unchanged.
                if (textMark.Text == "") return;
                // Any character other than a digit or '.' turns every '.' into a space, so "2.5x3"
                // becomes "2 5x3", while purely numeric text keeps its dots.
                if (Regex.IsMatch(textMark.Text, @"[^0-9.]"))
                    textMark.Text = textMark.Text.Replace("."," ");    
                Tuple<int, int> dai = (Tuple<int, int>)textMark.Mark;
                if ((dai.Item1 & 0x7fff) == 1)
                {
                    for (int i = 0; i < mVertexs.Length - 1; i++)
                    {
                        if (mVertexs[i].length.Sign.Item1 == (dai.Item1 & 0x7fff) && mVertexs[i].length.Sign.Item2 == dai.Item2)
                        {
                            TextLable Tl = mVertexs[i].length;
                            if (!labelPattern.Match(textMark.Text).Success && textMark.Text.IndexOf('*') == -1 && textMark.Text.IndexOf('×') == -1)
                            {
                                // On the first or last segment the text may carry an end symbol
                                // name, so SplitTextRuns cuts it into runs of letters (tag L) and
                                // runs of other characters (tag R).
                                if (i == 0 || i == mVertexs.Length - 2)
                                {
                                    var rtl = SplitTextRuns(textMark.Text);
                                    // A single segment is both first and last, so both of its ends
                                    // are examined.
                                    if (i == 0 && i == mVertexs.Length - 2)
                                    {
                                        var td = rtl[0];
                                        // At the start, a leading run tagged R whose text is a
                                        // JtType name becomes a level-1 symbol in slot 0 of the
                                        // first vertex. When there are more runs, the label text
                                        // becomes the second run.
                                        if (td[0] == "R")
                                        {
                                            string jt = td[1];
                                            if (Enum.IsDefined(typeof(JtType), jt))
                                            {
                                                var jt1 = new ShapeSymbol(1, jt, true);
                                                // Symbols of type SL, YJ, HL, SF or XR are created
                                                // hidden (IsDraw false), the same rule AddJt
                                                // applies.
                                                if (jt1.Type == "SL" || jt1.Type == "YJ" || jt1.Type == "HL" || jt1.Type == "SF" || jt1.Type == "XR")
                                                    jt1.IsDraw = false;

                                                if (mVertexs[i].JieTous.Count > 0)
                                                    mVertexs[i].JieTous[0] = jt1;
                                                else
                                                    mVertexs[i].JieTous.Add(jt1);
                                            }
                                            if (rtl.Count > 1)
                                                textMark.Text = rtl[1][1].ToString();
                                        }
                                        // At the end, a trailing letter run that is a JtType name
                                        // goes into slot 0 of the next vertex, and the text
                                        // becomes the run before it. For example, "300HL" splits
                                        // into 300 and HL; if HL is a JtType name, the end symbol
                                        // is set and the text becomes "300".
                                        if (rtl.Count - 1 > 0)
                                        {
                                            var td2 = rtl[rtl.Count - 1];
                                            if (td2[0] == "L")
                                            {
                                                string jt = td2[1];
                                                if (Enum.IsDefined(typeof(JtType), jt))
                                                {
                                                    var jt1 = new ShapeSymbol(1, jt, true);
                                                    if (jt1.Type == "SL" || jt1.Type == "YJ" || jt1.Type == "HL" || jt1.Type == "SF" || jt1.Type == "XR")
                                                        jt1.IsDraw = false;
                                                    if (mVertexs[i + 1].JieTous != null && mVertexs[i + 1].JieTous.Count > 0)
                                                        mVertexs[i + 1].JieTous[0] = jt1;
                                                    else
                                                        mVertexs[i + 1].JieTous.Add(jt1);
                                                }

                                                if (rtl.Count > 1)
                                                    textMark.Text = rtl[rtl.Count - 2][1].ToString();
                                            }
                                        }
                                    }
                                    else if (i == 0)
                                    {
                                        var td = rtl[0];
                                        if (td[0] == "R")
                                        {
                                            string jt = td[1];
                                            if (Enum.IsDefined(typeof(JtType), jt))
                                            {
                                                var jt1 = new ShapeSymbol(1, jt, true);
                                                if (jt1.Type == "SL" || jt1.Type == "YJ" || jt1.Type == "HL" || jt1.Type == "SF" || jt1.Type == "XR")
                                                    jt1.IsDraw = false;

                                                if (mVertexs[i].JieTous.Count > 0)
                                                    mVertexs[i].JieTous[0] = jt1;
                                                else
                                                    mVertexs[i].JieTous.Add(jt1);
                                            }

                                            if (rtl.Count > 1)
                                                textMark.Text = rtl[1][1].ToString();
                                        }
                                    }
                                    else if (i == mVertexs.Length - 2)
                                    {
                                        var td2 = rtl[rtl.Count - 1];
                                        if (td2[0] == "L")
                                        {
                                            string jt = td2[1];
                                            if (Enum.IsDefined(typeof(JtType), jt))
                                            {
                                                var jt1 = new ShapeSymbol(1, jt, true);
                                                if (jt1.Type == "SL" || jt1.Type == "YJ" || jt1.Type == "HL" || jt1.Type == "SF" || jt1.Type == "XR")
                                                    jt1.IsDraw = false;
                                                if (mVertexs[i + 1].JieTous != null && mVertexs[i + 1].JieTous.Count > 0)
                                                    mVertexs[i + 1].JieTous[0] = jt1;
                                                else
                                                    mVertexs[i + 1].JieTous.Add(jt1);
                                            }

                                            if (rtl.Count > 1)
                                                textMark.Text = rtl[rtl.Count - 2][1].ToString();
                                        }
                                    }
                                }
                            }
                            // FormatDimensionText combines the entered text with the label's
                            // current text to produce the stored form.
                            Tl.Text = ShapeGeometry.FormatDimensionText(textMark.Text, Tl.Text);
                            mVertexs[i].length = Tl;
                        }
                        // A label linked to the edited one through MatchText (its Mark equals the
                        // edited mark) is updated as well, formatted against the text of the label
                        // whose Sign equals that Mark.
                        if (mVertexs[i].length.Mark != null && mVertexs[i].length.Mark.Item1 == (dai.Item1 & 0x7fff) && mVertexs[i].length.Mark.Item2 == dai.Item2)
                        {
                            int temp1 = -1;
                            for (int j = 0; j < mVertexs.Length - 1; j++)
                            {
                                if (mVertexs[j].length.Sign.Item1 == mVertexs[i].length.Mark.Item1 && mVertexs[j].length.Sign.Item2 == mVertexs[i].length.Mark.Item2)
                                    temp1 = j;
                            }
                            // When no label has that Sign, the linked label is left alone.
                            if (temp1 < 0) continue;
                            TextLable tls = mVertexs[i].length;
                            TextLable tlsx = mVertexs[temp1].length;
                            tls.Text = ShapeGeometry.FormatDimensionText(textMark.Text, tlsx.Text);
                            mVertexs[i].length = tls;
                        }
                        // Joint length labels carrying the same running number are updated too;
                        // slot 0 of the first vertex is its end symbol and is skipped.
                        if (mVertexs[i].JieTous != null)
                        {
                            for (int j = 0; j < mVertexs[i].JieTous.Count; j++)
                            {
                                if (mVertexs[i].JieTous[j].Level != 1) continue;
                                if (mVertexs[i].JieTous[j].length.Text == null || mVertexs[i].JieTous[j].length.Text == "" ||
                                    (i == 0 && j == 0 && mVertexs[i].JieTous[j].Level == 1)
                                    ) continue;
                                if (mVertexs[i].JieTous[j].length.Sign.Item1 == (dai.Item1 & 0x7fff) && mVertexs[i].JieTous[j].length.Sign.Item2 == dai.Item2)
                                {
                                    TextLable tl = mVertexs[i].JieTous[j].length;
                                    // Texts that fail labelPattern and contain no '*' or '×' are
                                    // stored as entered; all others pass through
                                    // FormatDimensionText.
                                    if (!labelPattern.Match(textMark.Text).Success && textMark.Text.IndexOf('*') == -1 && textMark.Text.IndexOf('×') == -1)
                                        tl.Text = textMark.Text;
                                    else
                                        tl.Text = ShapeGeometry.FormatDimensionText(textMark.Text, tl.Text);
                                    mVertexs[i].JieTous[j].length = tl;
                                }
                            }
                        }
                    }
                }
                else if ((dai.Item1 & 0x7fff) == 3)
                {
                    // Angle label: a text containing '°' has its last character dropped before
                    // int.Parse, which throws FormatException on any other non-numeric text.
                    if (textMark.Text.Length > 0)
                    {
                        string ttt = textMark.Text;
                        if (ttt.Contains('°')) ttt = ttt.Substring(0, ttt.Length - 1);
                        mVertexs[dai.Item2].Angle = int.Parse(ttt);
                    }
                }
                else if ((dai.Item1 & 0x7fff) == 4)
                {
                    // End labels accept only text that contains 'm'; anything else is ignored.
                    if (dai.Item2 == 0)
                    {
                        if (textMark.Text.IndexOf('m') != -1)
                            StartCD = textMark.Text;
                    }
                    else if (dai.Item2 == 1)
                    {
                        if (textMark.Text.IndexOf('m') != -1)
                            EndCD = textMark.Text;
                    }
                }
            }
            if (textMark.Mark is Tuple<int, int, int>)
            {
                Tuple<int, int, int> mk = (Tuple<int, int, int>)textMark.Mark;
                // Joint symbol edit: a new ShapeSymbol is built from the text and keeps the old
                // symbol's length label.
                if (mk.Item1 == 2)
                {
                    string xxx = textMark.Text;

                    ShapeSymbol jt_ = new ShapeSymbol(xxx);
                    jt_.length = mVertexs[mk.Item2].JieTous[mk.Item3].length;
                    mVertexs[mk.Item2].JieTous[mk.Item3] = jt_;
                }
            }
        }

        /// <summary>
        /// Splits a length label typed as pieces joined by '+' into the segment's own label plus
        /// one new level-1 joint of type jt per extra piece. Unlike SetTextMark, the mark kind here
        /// is compared with the label's Sign without masking 0x8000.
        /// </summary>
        public void SetTextMarks(TextMark textMark, string jt = "")
        {
            if (textMark.Mark is Tuple<int, int>)
            {
                Tuple<int, int> dai = (Tuple<int, int>)textMark.Mark;
                if ((dai.Item1 & 0x7fff) == 1)
                {
                    for (int i = 0; i < mVertexs.Length - 1; i++)
                    {
                        if (mVertexs[i].length.Sign.Item1 == dai.Item1 && mVertexs[i].length.Sign.Item2 == dai.Item2)
                        {
                            // Makes sure vertex 0 has its slot-0 entry before any joints are
                            // appended.
                            if (mVertexs[0].JieTous.Count == 0)
                                mVertexs[0].JieTous.Add(new ShapeSymbol());
                            TextLable Tl = mVertexs[i].length;
                            if (textMark.Text.IndexOf('+') != -1)
                            {
                                string[] ls = textMark.Text.Split('+');
                                Tl.Text = ShapeGeometry.FormatDimensionText(ls[0], "@0");
                                Point p1 = new Point(mVertexs[i].X, mVertexs[i].Y);
                                Point p2 = new Point(mVertexs[i + 1].X, mVertexs[i + 1].Y);
                                var jl = ShapeGeometry.DistanceInt(p1, p2);
                                float left_X = p2.X - p1.X, left_Y = p2.Y - p1.Y;
                                ShapeGeometry.Normalize(ref left_X, ref left_Y);
                                var jd = Math.Atan2(left_Y, left_X);
                                int angle = (int)(jd / Math.PI * 180);
                                if (angle > 80 && angle < 280 || angle > -280 && angle < -80)
                                {
                                    angle += 180;
                                    while (angle > 360)
                                        angle -= 360;
                                }
                                // Labels are spaced evenly: the segment is cut into as many equal
                                // parts as there are pieces, and each label sits at the middle of
                                // its part. A 300-long segment with "a+b+c" starts at 50 and puts
                                // the two new labels at 150 and 250 from the start.
                                PointF p = new PointF(p1.X + left_X * jl / ls.Length / 2, p1.Y + left_Y * jl / ls.Length / 2);
                                for (int j = 1; j < ls.Length; j++)
                                {
                                    ShapeSymbol jt1 = new ShapeSymbol(1, jt, true);
                                    p = new PointF(p.X + left_X * jl / ls.Length, p.Y + left_Y * jl / ls.Length);
                                    var text1 = ShapeGeometry.FormatDimensionText(ls[j], "@0");
                                    // New labels are tagged Tuple(1, 0); refreshTextPoint
                                    // renumbers and repositions them on the next draw.
                                    TextLable text = new TextLable(text1, p, angle, Tl.Alignment, new Tuple<int, int>(1, 0), new PointF(0, 0), true);
                                    jt1.length = text;

                                    mVertexs[i].JieTous.Add(jt1);
                                }

                            }
                            mVertexs[i].length = Tl;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the type of the joint at vertex Item2, slot Item3, for a Tuple(2, i, j) mark. Types
        /// containing "钢筋" are refused with a message box unless the joint is slot 0 of the first
        /// or last vertex.
        /// </summary>
        public virtual void changeJtType(string jtType, Tuple<int, int, int> sign)
        {
            if (sign.Item1 == 2)
            {
                if (!((sign.Item2 == 0 && sign.Item3 == 0) || (sign.Item2 == mVertexs.Length - 1 && sign.Item3 == 0)))
                {
                    if (jtType.IndexOf("钢筋") > -1)
                    {
                        MessageBox.Show("钢筋需要放置在支座处，不能放置在中间!");
                        return;
                    }
                }
                mVertexs[sign.Item2].JieTous[sign.Item3].Type = jtType;
            }
        }

        /// <summary>
        /// Slot 0 is reset to an empty ShapeSymbol instead of being removed, so later joints stay
        /// at slot 1 and above, which the layout and drawing code expect.
        /// </summary>
        public void delSelectedJoint(Tuple<int, int, int> sign)
        {
            if (sign.Item1 == 2)
            {
                if (sign.Item3 != 0)
                    mVertexs[sign.Item2].JieTous.RemoveAt(sign.Item3);
                else
                    mVertexs[sign.Item2].JieTous[sign.Item3] = new ShapeSymbol();
            }
        }

        /// <summary>
        /// Removes vertex sign. When it is the first or last vertex, its stored Angle is first
        /// handed to the vertex that becomes the new end; other corner angles are not recomputed
        /// here.
        /// </summary>
        public void delSelectedGrip(int sign)
        {
            List<Vertex> vs = mVertexs.ToList();
            if (sign == 0)
            {
                vs[1].Angle = vs[0].Angle;
            }
            else if (sign == mVertexs.Length - 1)
            {
                vs[sign - 1].Angle = vs[sign].Angle;
            }
            vs.RemoveAt(sign);
            mVertexs = vs.ToArray();
        }

        /// <summary>
        /// Adds a joint symbol of jtType at p, on the first segment whose expanded box or arc hit
        /// test contains p. Near the first or last vertex it becomes that end's slot-0 symbol
        /// instead.
        /// </summary>
        public void AddJt(PointF p, string jtType)
        {
            Vertex preP = mVertexs[0];
            for (int i = 1; i < mVertexs.Length; i++)
            {
                Vertex nextP = mVertexs[i];
                if (ShapeGeometry.IsInsideExpandedBox(Point.Round(p), new Point(preP.X, preP.Y), new Point(nextP.X, nextP.Y)) ||
                    ShapeGeometry.IsOnArcHit(new Point(preP.X, preP.Y), new Point(nextP.X, nextP.Y), preP.Bulge, Point.Round(p)))
                {
                    if (ShapeGeometry.IsNear(new Point(preP.X, preP.Y), p) && i == 1)
                    {
                        ShapeSymbol jt13 = new ShapeSymbol(1, jtType, true);
                        if (jt13.Type == "SL" || jt13.Type == "YJ" || jt13.Type == "HL" || jt13.Type == "SF" || jt13.Type == "XR")
                            jt13.IsDraw = false;
                        if (mVertexs[0].JieTous.Count > 0)
                            mVertexs[0].JieTous[0] = jt13;
                        else
                            mVertexs[0].JieTous.Add(jt13);
                        return;
                    }
                    if (ShapeGeometry.IsNear(new Point(nextP.X, nextP.Y), p) && i == mVertexs.Length - 1)
                    {
                        ShapeSymbol jt13 = new ShapeSymbol(1, jtType, true);
                        if (jt13.Type == "SL" || jt13.Type == "YJ" || jt13.Type == "HL" || jt13.Type == "SF" || jt13.Type == "XR")
                            jt13.IsDraw = false;
                        if (mVertexs[mVertexs.Length-1].JieTous.Count > 0)
                            mVertexs[mVertexs.Length - 1].JieTous[0] = jt13;
                        else
                            mVertexs[mVertexs.Length - 1].JieTous.Add(jt13);
                        return;
                    }

                    // Mid-segment symbols whose type contains "钢筋" are refused with a message box.
                    if (jtType.IndexOf("钢筋") > -1)
                    {
                        MessageBox.Show("钢筋需要放置在支座处，不能放置在中间!");
                        return;
                    }
                    ShapeSymbol jt1 = new ShapeSymbol(1, jtType, true);
                    // The label text is "@" plus the segment number, tagged Tuple(1, Length);
                    // refreshTextPoint later renumbers and repositions it.
                    TextLable tl = new TextLable("@" + i.ToString(), new PointF((nextP.X - preP.X) / 2, (nextP.Y - preP.Y) / 2), 0, 1, new Tuple<int, int>(1, mVertexs.Length), new PointF(0, 0), true);
                    jt1.length = tl;
                    // A vertex without joints first gets a level-0 placeholder, so the new joint
                    // lands in slot 1 and slot 0 stays free for an end symbol.
                    if (mVertexs[i - 1].JieTous.Count > 0)
                        mVertexs[i - 1].JieTous.Add(jt1);
                    else
                    {
                        mVertexs[i - 1].JieTous.Add(new ShapeSymbol() { Level = 0 });
                        mVertexs[i - 1].JieTous.Add(jt1);
                    }
                    return;
                }
                preP = nextP;
            }
        }
        /// <summary>
        /// Toggles the segment under p between straight and arc: a straight segment gets Bulge 25
        /// (a 100-degree arc in BuildPath), and an arc becomes straight. Only the first segment hit
        /// changes.
        /// </summary>
        public void changeArc(PointF p)
        {
            Vertex preP = mVertexs[0];
            for (int i = 1; i < mVertexs.Length; i++)
            {
                Vertex nextP = mVertexs[i];
                if (preP.Bulge == 0)
                {
                    if (ShapeGeometry.IsInsideExpandedBox(Point.Round(p), new Point(preP.X, preP.Y), new Point(nextP.X, nextP.Y)))
                    {
                        mVertexs[i - 1].Bulge = 25;
                        return;
                    }
                }
                else
                {
                    if (ShapeGeometry.IsOnArcHit(new Point(preP.X, preP.Y), new Point(nextP.X, nextP.Y), preP.Bulge, Point.Round(p)))
                    {
                        mVertexs[i - 1].Bulge = 0;
                        return;
                    }
                }
                preP = nextP;
            }
        }

        /// <summary>
        /// lx 0 flips the side of the existing hook by negating its type. Values 1 to 3 set that
        /// hook kind with a positive sign and its circled-digit label, 4 removes the hook and
        /// clears the label, and other values do nothing.
        /// </summary>
        public void changeDuanBu(int lx, bool start)
        {
            if (lx == 0)
            {
                if (start)
                    mStartType = (sbyte)(-1 * mStartType);
                else
                    mEndType = (sbyte)(-1 * mEndType);
            }
            else if (lx == 1)
            {
                if (start)
                {
                    this.mStartType = 1;
                    StartCD = "①";
                }
                else
                {
                    this.mEndType = 1;
                    EndCD = "①";
                }
            }
            else if (lx == 2)
            {
                if (start)
                {
                    this.mStartType = 2;
                    StartCD = "②";
                }
                else
                {
                    this.mEndType = 2;
                    EndCD = "②";
                }
            }
            else if (lx == 3)
            {
                if (start)
                {
                    this.mStartType = 3;
                    StartCD = "③";
                }
                else
                {
                    this.mEndType = 3;
                    EndCD = "③";
                }
            }
            else if (lx == 4)
            {
                if (start)
                {
                    mStartType = 0;
                    StartCD = "";
                }
                else
                {
                    mEndType = 0;
                    EndCD = "";
                }
            }
        }

        /// <summary>
        /// Links the segment label numbered sign to the one numbered mark: the former copies mark's
        /// text, records mark in its Mark field and turns light gray. It returns false when sign
        /// equals mark or when no label has a Sign equal to sign. If no label matches mark, the
        /// text copied is that of a new TextLable.
        /// </summary>
        public bool MatchText(Tuple<int, int> sign, Tuple<int, int> mark)
        {
            TextLable tl0 = new TextLable();
            for (int i = 0; i < mVertexs.Length - 1; i++)
            {
                Tuple<int, int> sign2 = mVertexs[i].length.Sign;
                if (sign2.Item1 == mark.Item1 && sign2.Item2 == mark.Item2)
                {
                    tl0 = mVertexs[i].length;
                }
            }
            for (int i = 0; i < mVertexs.Length - 1; i++)
            {
                Tuple<int, int> sign2 = mVertexs[i].length.Sign;
                // A label cannot be linked to itself; this test does not depend on i, so it ends
                // the loop on the first pass.
                if (mark.Item1 == sign.Item1 && mark.Item2 == sign.Item2)
                    break;
                if (sign2.Item1 == sign.Item1 && sign2.Item2 == sign.Item2)
                {
                    TextLable tl = mVertexs[i].length;
                    tl.Mark = mark;
                    tl.Color = Color.FromArgb(0xE2, 0xE2, 0xE2);
                    tl.Text = tl0.Text;
                    mVertexs[i].length = tl;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the link and resets the colour to black on every vertex's own label; joint labels
        /// are not touched.
        /// </summary>
        public void cancelMark()
        {
            for (int i = 0; i < mVertexs.Length; i++)
            {
                TextLable tl = mVertexs[i].length;
                tl.Color = Color.Black;
                tl.Mark = null;
                mVertexs[i].length = tl;
            }
        }

        /// <summary>
        /// Switches a corner's angle mark between the hint state 0 and state 1; any state other
        /// than 0 goes back to 0.
        /// </summary>
        public void ShowAngle(int index)
        {
            if (mVertexs[index].AngState == 0)
            {
                mVertexs[index].AngState = 1;
            }
            else if (mVertexs[index].AngState != 0)
            {
                mVertexs[index].AngState = 0;
            }
        }

        /// <summary>
        /// Cycles 0, 1, 2, 3, 4 and back to 1, so state 0 is only left, never returned to; values
        /// above 4 are left as they are.
        /// </summary>
        public void ChangeAngleState(int index)
        {
            int state = mVertexs[index].AngState;

            if (state < 4)
                mVertexs[index].AngState = state + 1;
            else if (state == 4)
                mVertexs[index].AngState = 1;
        }

        /// <summary>
        /// Toggles visibility of the joint at vertex Item2, slot Item3; hidden joints are still
        /// drawn in light gray.
        /// </summary>
        public void HideJT(Tuple<int, int, int> tu)
        {
            mVertexs[tu.Item2].JieTous[tu.Item3].IsDraw = !mVertexs[tu.Item2].JieTous[tu.Item3].IsDraw;
        }

        /// <summary>
        /// Sets the alignment on every segment label whose Sign equals the mark; only kind 1
        /// without the 0x8000 bit can match.
        /// </summary>
        public void ChangeAlignment(TextMark textMark, int alignment)
        {
            if (textMark.Mark is Tuple<int, int>)
            {
                Tuple<int, int> dai = (Tuple<int, int>)textMark.Mark;
                if (dai.Item1 == 1)
                {
                    for (int i = 0; i < mVertexs.Length - 1; i++)
                    {
                        if (mVertexs[i].length.Sign.Item1 == dai.Item1 && mVertexs[i].length.Sign.Item2 == dai.Item2)
                        {
                            TextLable Tl = mVertexs[i].length;
                            Tl.Alignment = alignment;
                            mVertexs[i].length = Tl;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies matrix to every vertex, truncating the results to whole units. Label offsets
        /// (dPoint) go through matrix1, which keeps the linear part and drops the translation, so a
        /// pure translation leaves them unchanged.
        /// </summary>
        public void Transform(Matrix matrix)
        {
            var ys = matrix.Elements;
            Matrix matrix1 = new Matrix(ys[0], ys[1], ys[2], ys[3], 0, 0);

            for (int i = 0; i < mVertexs.Length; i++)
            {
                var t = (PointF)ShapeGeometry.TransformPoint(matrix, new Point(mVertexs[i].X, mVertexs[i].Y));
                mVertexs[i].X = (int)t.X;
                mVertexs[i].Y = (int)t.Y;

                if (mVertexs[i].length.Text != null && mVertexs[i].length.Text != "")
                {
                    mVertexs[i].length.dPoint = ShapeGeometry.TransformPointF(matrix1, mVertexs[i].length.dPoint);
                }

                for (int j = 0; j < mVertexs[i].JieTous.Count; j++)
                {
                    if (mVertexs[i].JieTous[j].length.Text != null && mVertexs[i].JieTous[j].length.Text != "")
                    {
                        mVertexs[i].JieTous[j].length.dPoint = ShapeGeometry.TransformPointF(matrix1, mVertexs[i].JieTous[j].length.dPoint);
                    }
                }
            }

            // An element of exactly -1 in either scale position is taken as a mirror, and the hook
            // types are negated to flip their side.
            if (ys[0] == -1 || ys[3] == -1)
            {
                if (this.mStartType != 0) this.mStartType = (sbyte)(-this.mStartType);
                if (this.mEndType != 0) this.mEndType = (sbyte)(-this.mEndType);
            }
            matrix1.Dispose();
        }

        /// <summary>
        /// Toggles StartCDDraw or EndCDDraw for the marks (4, 0) and (4, 1).
        /// </summary>
        public void SetShowDb(TextMark textMark)
        {
            if (textMark.Mark is Tuple<int, int>)
            {
                Tuple<int, int> dai = (Tuple<int, int>)textMark.Mark;
                if (dai.Item1 == 4)
                {
                    if (dai.Item2 == 0)
                        StartCDDraw = StartCDDraw ? false : true;
                    else if (dai.Item2 == 1)
                        EndCDDraw = EndCDDraw ? false : true;
                }
            }
        }

        /// <summary>
        /// Toggles the dashed start (a true) or dashed end (a false) between 0 and 7; any other
        /// value is left as it is.
        /// </summary>
        internal void ToggleLineStyle(bool a)
        {
            if (a)
            {
                if (mSLineType == 0)
                {
                    mSLineType = 7;
                }
                else if (mSLineType == 7)
                    mSLineType = 0;
            }
            else
            {
                if (mELineType == 0)
                {
                    mELineType = 7;
                }
                else if (mELineType == 7)
                    mELineType = 0;
            }
        }

        /// <summary>
        /// Acts only when some vertex has more than one joint, since the overlay in Draw runs up to
        /// such a vertex. With a true, mode 1 toggles against 0; with a false, mode 2 does;
        /// switching from the other mode goes straight to the requested one.
        /// </summary>
        internal void ToggleDashMode(bool a)
        {
            bool vs = true;
            for (int i = 0; i < mVertexs.Length; i++)
            {
                if (mVertexs[i].JieTous.Count > 1)
                {
                    vs = false;
                    break;
                }
            }
            if (vs) return;
            if (a)
            {
                if (mDashLine != 1)
                    mDashLine = 1;
                else
                    mDashLine = 0;
            }
            else
            {
                if (mDashLine != 2)
                    mDashLine = 2;
                else
                    mDashLine = 0;
            }
        }

        /// <summary>
        /// Appends grips: a circle at each vertex tagged with its index, and a circle at the
        /// midpoint of each arc tagged Tuple(index, Bulge). It also adds a cross 10 units beyond
        /// each end, tagged with a "long..." or "short..." string that MoveGrip turns into a new
        /// vertex.
        /// </summary>
        public void GetGrip(List<Grip> grips)
        {
            if (mVertexs.Length < 2) return;
            for (int i = 0; i < mVertexs.Length; i++)
            {
                grips.Add(new CircleGrip(mVertexs[i].X, mVertexs[i].Y, i));
                if (mVertexs[i].Bulge != 0 && i != mVertexs.Length - 1)
                {
                    var p = ShapeGeometry.BulgeOffsetPoint(mVertexs[i].X, mVertexs[i].Y, mVertexs[i + 1].X, mVertexs[i + 1].Y, mVertexs[i].Bulge);
                    grips.Add(new CircleGrip(p.X, p.Y, new Tuple<int, int>(i, mVertexs[i].Bulge)));
                }
            }
            // With a straight first segment, the cross lies on the backward extension from vertex
            // 0. With an arc, it lies along the tangent at vertex 0, which is the radius direction
            // turned a quarter turn, with the radius reversed for a negative Bulge.
            if (mVertexs[0].Bulge == 0)
            {
                float x = mVertexs[0].X - mVertexs[1].X, y = mVertexs[0].Y - mVertexs[1].Y;
                // The grip is added only when Normalize returns true.
                if (ShapeGeometry.Normalize(ref x, ref y))
                    grips.Add(new CrossGrip(mVertexs[0].X + x * 10, mVertexs[0].Y + y * 10, "long_down"));
            }
            else
            {
                var p = ShapeGeometry.BulgeCenter(mVertexs[0].X, mVertexs[0].Y, mVertexs[1].X, mVertexs[1].Y, mVertexs[0].Bulge);
                float x = mVertexs[0].X - p.X, y = mVertexs[0].Y - p.Y;
                if (mVertexs[0].Bulge < 0)
                {
                    x = -x;
                    y = -y;
                }
                if (ShapeGeometry.Normalize(ref x, ref y))
                    grips.Add(new CrossGrip(mVertexs[0].X + y * 10, mVertexs[0].Y - x * 10, "long_up"));
            }

            // Same for the end, with the radius reversed for a positive Bulge.
            if (mVertexs[mVertexs.Length - 2].Bulge == 0)
            {
                float x = mVertexs[mVertexs.Length - 1].X - mVertexs[mVertexs.Length - 2].X, y = mVertexs[mVertexs.Length - 1].Y - mVertexs[mVertexs.Length - 2].Y;
                if (ShapeGeometry.Normalize(ref x, ref y))
                    grips.Add(new CrossGrip(mVertexs[mVertexs.Length - 1].X + x * 10, mVertexs[mVertexs.Length - 1].Y + y * 10, "short"));
            }
            else
            {
                var p = ShapeGeometry.BulgeCenter(mVertexs[mVertexs.Length - 2].X, mVertexs[mVertexs.Length - 2].Y, mVertexs[mVertexs.Length - 1].X, mVertexs[mVertexs.Length - 1].Y, mVertexs[mVertexs.Length - 2].Bulge);
                float x = mVertexs[mVertexs.Length - 1].X - p.X, y = mVertexs[mVertexs.Length - 1].Y - p.Y;
                if (mVertexs[mVertexs.Length - 2].Bulge > 0)
                {
                    x = -x;
                    y = -y;
                }
                if (ShapeGeometry.Normalize(ref x, ref y))
                    grips.Add(new CrossGrip(mVertexs[mVertexs.Length - 1].X + y * 10, mVertexs[mVertexs.Length - 1].Y - x * 10, "short_up"));
            }
        }

        /// <summary>
        /// Clears JieTous, then fills it with the level-1 symbols of every vertex except the last.
        /// The last vertex adds its slot-0 symbol when that symbol is level 1 and not of type SL.
        /// </summary>
        public void GetJoint(List<ShapeSymbol> JieTous)
        {
            JieTous.Clear();
            if (mVertexs.Length < 2) return;

            for (int i = 0; i < mVertexs.Length - 1; i++)
            {
                Vertex nextV = mVertexs[i];
                if (nextV.JieTous == null) continue;
                for (int j = 0; j < nextV.JieTous.Count; j++)
                {
                    if (nextV.JieTous[j].Level == 1)
                        JieTous.Add(nextV.JieTous[j]);
                }
            }
            if (mVertexs[mVertexs.Length - 1].JieTous.Count > 0)
            {
                if (mVertexs[mVertexs.Length - 1].JieTous[0].Level == 1 && mVertexs[mVertexs.Length - 1].JieTous[0].Type!="SL")
                {
                    JieTous.Add(mVertexs[mVertexs.Length - 1].JieTous[0]);
                }
            }
        }

        /// <summary>
        /// Recomputes, segment by segment, the position, angle and running number of each length
        /// label and joint label, plus the position and angle of joint symbols. The counter b
        /// numbers labels 0, 1, 2 and so on in drawing order; these numbers become Sign.Item2 and
        /// must match the index DrawSegmentText advances.
        /// </summary>
        public void refreshTextPoint()
        {
            int b = 0;
            for (int i = 0; i < mVertexs.Length - 1; i++)
            {
                Vertex p = mVertexs[i];
                Vertex c = mVertexs[i + 1];

                if (p.Bulge == 0)
                {
                    float l1_X = c.X - p.X, l1_Y = c.Y - p.Y;
                    var jd = Math.Atan2(l1_Y, l1_X);
                    int angle1 = (int)(jd / Math.PI * 180);
                    // Upright rule for labels on straight segments, using the ranges 81..259 and
                    // -279..-101 here; for example, 120 becomes 300.
                    if (angle1 > 80 && angle1 < 260 || angle1 > -280 && angle1 < -100)
                    {
                        angle1 += 180;
                        while (angle1 > 360)
                            angle1 -= 360;
                    }

                    int JieTous = p.JieTousCount;
                    // The first vertex's level-1 slot 0 is its end symbol: it is placed on the
                    // vertex at the segment angle and not counted as a split.
                    if (i == 0 && JieTous > 0 && p.JieTous[0].Level == 1)
                    {
                        JieTous--;
                        p.JieTous[0].Point = new PointF(p.X, p.Y);
                        p.JieTous[0].Angle = angle1;
                    }
                    // Same for the end symbol at the last vertex, using the last segment's angle.
                    if (i == mVertexs.Length - 2 && c.JieTous.Count > 0 && c.JieTous[0].Level == 1)
                    {
                        c.JieTous[0].Point = new PointF(c.X, c.Y);
                        c.JieTous[0].Angle = angle1;
                    }
                    var sign = new Tuple<int, int>(1, b);

                    // The segment is cut into JieTous + 1 equal pieces. The segment's own label
                    // goes to the middle of the first piece, or to the middle of the segment when
                    // there are no joints; from (0,0) to (300,0) with 2 joints, the pieces are 100
                    // long and the label sits at (50,0).
                    float ddls_X = (float)l1_X / 2, ddls_Y = (float)l1_Y / 2;
                    if (JieTous > 0)
                    {
                        ddls_X = (float)l1_X / (JieTous + 1);
                        ddls_Y = (float)l1_Y / (JieTous + 1);
                    }
                    PointF vx = new PointF(p.X, p.Y);
                    PointF ve = new PointF(ddls_X + vx.X, ddls_Y + vx.Y);
                    PointF op = ve;

                    if (JieTous > 0)
                    {
                        op = new PointF((ve.X + vx.X) / 2, (ve.Y + vx.Y) / 2);
                    }

                    int jij = angle1;
                    var text = p.length;
                    // Texts that fail labelPattern and contain no '*' or '×' are renamed to "@"
                    // plus b + 1, so such labels always show their current running number.
                    if (text.Text != null && !labelPattern.Match(text.Text).Success && text.Text.IndexOf('*') == -1 && text.Text.IndexOf('×') == -1)
                    {
                        text.Text = "@" + (b + 1).ToString();
                        p.length = text;
                    }
                    p.length.Angle = jij;
                    p.length.Point = op;
                    p.length.Sign = sign;

                    b++;

                    if (JieTous > 0)
                    {
                        for (int jt_i = 0; jt_i < p.JieTous.Count; jt_i++)
                        {
                            // Skips the first vertex's end symbol.
                            if (i == 0 && jt_i == 0) continue;

                            text = p.JieTous[jt_i].length;


                            if (text.Text == null || text.Text == "") continue;

                            sign = new Tuple<int, int>(1, b);

                            // SL joints in slots 1 and 2 are placed according to the numbers in
                            // their label texts rather than evenly.
                            if (p.JieTous[jt_i].Type == "SL")
                            {
                                if (jt_i == 1)//上
                                {
                                    // 起点 结合 终点
                                    PointF A = new PointF(p.X, p.Y);
                                    PointF B = new PointF(A.X + ddls_X * 2, A.Y + ddls_Y * 2);

                                    // A label that does not start with a digit is reset to "0", so
                                    // a leading number can always be read.
                                    if (!System.Text.RegularExpressions.Regex.IsMatch(p.length.Text, @"^\d"))
                                        p.length.Text = "0";

                                    if (!System.Text.RegularExpressions.Regex.IsMatch(p.JieTous[jt_i].length.Text, @"^\d"))
                                        p.JieTous[jt_i].length.Text = "0";

                                    int d1; int.TryParse(System.Text.RegularExpressions.Regex.Match(p.length.Text, @"^\d+").Value, out d1);            //筋长
                                    int d2; int.TryParse(System.Text.RegularExpressions.Regex.Match(p.JieTous[jt_i].length.Text, @"^\d+").Value, out d2);  //筋接缝长度

                                    var lenAB = ShapeGeometry.DistanceF(A, B);
                                    // The joint goes 60% of the way from A to B when the segment's
                                    // number exceeds the joint's number, and 40% otherwise; 500
                                    // against 300 puts it at 0.6 of AB. The two labels then sit
                                    // halfway to it from either side.
                                    if (d1 > d2)
                                        lenAB *= 0.6f;
                                    else
                                        lenAB *= 0.4f;

                                    float l2_X = B.X - A.X, l2_Y = B.Y - A.Y;
                                    ShapeGeometry.Normalize(ref l2_X, ref l2_Y);

                                    PointF midP = new PointF(A.X + l2_X * lenAB, A.Y + l2_Y * lenAB);
                                    p.JieTous[jt_i].Point = midP;
                                    p.length.Point = new PointF((A.X + midP.X) / 2, (A.Y + midP.Y) / 2);
                                    p.JieTous[jt_i].length.Point = new PointF((B.X + midP.X) / 2, (B.Y + midP.Y) / 2);

                                    p.JieTous[jt_i].length.Angle = jij;
                                    p.JieTous[jt_i].length.Sign = sign;
                                    p.JieTous[jt_i].Angle = jij;
                                }
                                else if (jt_i == 2)
                                {
                                    // Slot 2 starts at the end of the first piece and compares the
                                    // numbers of slots 1 and 2 in the same way.
                                    var A = ve;
                                    var B = new PointF(A.X + ddls_X * 2, A.Y + ddls_Y * 2);

                                    if (!System.Text.RegularExpressions.Regex.IsMatch(p.JieTous[jt_i - 1].length.Text, @"^\d"))
                                        p.JieTous[jt_i - 1].length.Text = "0";

                                    if (!System.Text.RegularExpressions.Regex.IsMatch(p.JieTous[jt_i].length.Text, @"^\d"))
                                        p.JieTous[jt_i].length.Text = "0";

                                    int d3; int.TryParse(System.Text.RegularExpressions.Regex.Match(p.JieTous[jt_i - 1].length.Text, @"^\d+").Value, out d3);//筋长
                                    int d4; int.TryParse(System.Text.RegularExpressions.Regex.Match(p.JieTous[jt_i].length.Text, @"^\d+").Value, out d4);   //筋接缝长度

                                    var lgAB = ShapeGeometry.DistanceF(A, B);
                                    if (d3 > d4)
                                        lgAB *= 0.6f;
                                    else
                                        lgAB *= 0.4f;

                                    float l3_X = B.X - A.X, l3_Y = B.Y - A.Y;
                                    ShapeGeometry.Normalize(ref l3_X, ref l3_Y);

                                    PointF midP = new PointF(A.X + l3_X * lgAB, A.Y + l3_Y * lgAB);
                                    p.JieTous[jt_i].Point = midP;
                                    p.JieTous[jt_i - 1].length.Point = new PointF((p.JieTous[jt_i - 1].Point.X + midP.X) / 2, (p.JieTous[jt_i - 1].Point.Y + midP.Y) / 2);
                                    p.JieTous[jt_i].length.Point = new PointF((B.X + midP.X) / 2, (B.Y + midP.Y) / 2);

                                    p.JieTous[jt_i].length.Angle = jij;
                                    p.JieTous[jt_i].length.Sign = sign;
                                    p.JieTous[jt_i].Angle = jij;
                                }
                            }
                            else
                            {
                                // Other joints sit at successive piece boundaries, with their
                                // labels at the middle of the following piece. In the
                                // (0,0)-(300,0) example, the joint points are (100,0) and (200,0)
                                // and the labels are at (150,0) and (250,0).
                                p.JieTous[jt_i].Point = ve;
                                vx = ve;
                                ve = new PointF(ddls_X + vx.X, ddls_Y + vx.Y);
                                op = new PointF((ve.X + vx.X) / 2, (ve.Y + vx.Y) / 2);
                                vx = ve;
                                if (!labelPattern.Match(text.Text).Success && text.Text.IndexOf('*') == -1 && text.Text.IndexOf('×') == -1)
                                {
                                    text.Text = "@" + (b + 1).ToString();
                                    p.JieTous[jt_i].length = text;
                                }
                                p.JieTous[jt_i].length.Angle = jij;
                                p.JieTous[jt_i].length.Point = op;
                                p.JieTous[jt_i].length.Sign = sign;
                                p.JieTous[jt_i].Angle = jij;
                            }

                            b++;
                        }
                    }
                }
                else
                {
                    // Arc segment: centre, radius, and the start and end angles around the centre
                    // in radians.
                    PointF zx = ShapeGeometry.BulgeCenter(p.X, p.Y, c.X, c.Y, p.Bulge);

                    float x = p.X - zx.X;
                    float y = p.Y - zx.Y;
                    var radius = (float)Math.Sqrt(x * x + y * y);
                    var jd = (float)Math.Atan2(y, x);

                    float x2 = c.X - zx.X;
                    float y2 = c.Y - zx.Y;
                    var jd2 = (float)Math.Atan2(y2, x2);

                    // The angles are unwrapped so the end exceeds the start for a positive Bulge,
                    // or the start exceeds the end for a negative one; jd2 - jd is then the signed
                    // sweep.
                    if (p.Bulge > 0)
                    {
                        while (jd2 < jd)
                        {
                            jd2 += (float)(Math.PI * 2);
                        }
                    }
                    else
                    {
                        while (jd2 > jd)
                        {
                            jd += (float)(Math.PI * 2);
                        }
                    }
                    // 获取交点的个数
                    int JieTous = p.JieTousCount;
                    if (i == 0 && JieTous > 0 && p.JieTous[0].Level == 1)
                        JieTous--;

                    // 获取当前文字
                    TextLable text = p.length;
                    if (JieTous == 0)
                    {
                        var sign = new Tuple<int, int>(1, b);

                        var tMidP = ShapeGeometry.BulgeOffsetPoint(p.X, p.Y, c.X, c.Y, p.Bulge);

                        //旋转角度
                        double jd2A = Math.Atan2(c.Y - p.Y, c.X - p.X);
                        int angle = (int)(jd2A / Math.PI * 180);

                        // The chord direction is folded into -90..90 for the label rotation.
                        int r = angle;
                        if (angle > 90)
                            r = 180 - angle;
                        if (angle < -90)
                            r = angle + 180;

                        if (text.Text != null && !labelPattern.Match(text.Text).Success && text.Text.IndexOf('*') == -1 && text.Text.IndexOf('×') == -1)
                        {
                            text.Text = "@" + (b + 1).ToString();
                            p.length = text;
                        }
                        p.length.Angle = r;
                        p.length.Point = tMidP;
                        p.length.Sign = sign;

                        if (i == 0 && p.JieTous.Count > 0 && p.JieTous[0].Level == 1)
                        {
                            p.JieTous[0].Point = new PointF(p.X, p.Y);
                            // The start symbol is turned by twice the Bulge: the tangent at an
                            // arc's end differs from the chord by half the sweep, which is 2 *
                            // Bulge degrees.
                            p.JieTous[0].Angle = p.Bulge * -2;
                        }

                        b++;
                    }
                    else
                    {
                        // 计算每一段圆弧的弧度角度
                        var mx = jd2 - jd;
                        // rmx is half of one piece when the arc is cut into JieTous + 1 equal
                        // pieces. Labels sit at odd multiples of it and joint points at even
                        // multiples, each found by rotating a point about the centre zx.
                        var rmx = mx / ((JieTous + 1) * 2);

                        var firstX = x;
                        var firstY = y;
                        ShapeGeometry.Normalize(ref firstX, ref firstY);
                        firstX = zx.X + firstX * radius;
                        firstY = zx.Y + firstY * radius;

                        var organP = new PointF(p.X, p.Y);
                        var endP = new PointF(p.X, p.Y);

                        for (int j = 0; j < p.JieTous.Count; j++)
                        {
                            var sign = new Tuple<int, int>(1, b);

                            if (j == 0)
                            {
                                // Rotation of a point about zx by -rmx or -2 * rmx, written out
                                // with cos and sin.
                                var touSX = (float)((firstX - zx.X) * Math.Cos(-rmx) + (firstY - zx.Y) * Math.Sin(-rmx) + zx.X);
                                var touSY = (float)(-(firstX - zx.X) * Math.Sin(-rmx) + (firstY - zx.Y) * Math.Cos(-rmx) + zx.Y);

                                var touEX = (float)((endP.X - zx.X) * Math.Cos(-rmx * 2) + (endP.Y - zx.Y) * Math.Sin(-rmx * 2) + zx.X);
                                var touEY = (float)(-(endP.X - zx.X) * Math.Sin(-rmx * 2) + (endP.Y - zx.Y) * Math.Cos(-rmx * 2) + zx.Y);

                                // Adding 90 turns the radius direction into the tangent direction
                                // for the text, and the upright rule follows.
                                double jd1 = (jd + rmx * (j * 2 + 1)) * 180 / Math.PI + 90;

                                if (jd1 > 80 && jd1 < 260 || jd1 > -280 && jd1 < -100)
                                {
                                    jd1 += 180;
                                    while (jd1 > 360)
                                        jd1 -= 360;
                                }

                                double jd2T = jd1;
                                double jd3 = (jd + rmx * (j * 2)) * 180 / Math.PI + 90;

                                if (jd3 > 80 && jd3 < 260 || jd3 > -280 && jd3 < -100)
                                {
                                    jd3 += 180;
                                    while (jd3 > 360)
                                        jd3 -= 360;
                                }

                                double jd2B = jd3;

                                text = p.JieTous[j].length;
                                if (text.Text != null && !labelPattern.Match(text.Text).Success && text.Text.IndexOf('*') == -1 && text.Text.IndexOf('×') == -1)
                                {
                                    text.Text = "@" + (b + 1).ToString();
                                    p.JieTous[j].length = text;
                                }

                                // For j = 0 the segment's own label takes the first piece, while
                                // the slot-0 joint point is set to the arc start, because endP
                                // still holds p.
                                p.length.Angle = (int)jd2T;
                                p.length.Point = new PointF(touSX, touSY);
                                p.length.Sign = sign;

                                p.JieTous[j].Point = endP;
                                p.JieTous[j].Angle = (int)jd2B;

                                organP.X = touSX;
                                organP.Y = touSY;
                                endP.X = touEX;
                                endP.Y = touEY;

                                b++;

                            }
                            else
                            {
                                // Each later joint moves both the label position and the joint
                                // point on by one full piece, 2 * rmx.
                                var touSX = (float)((organP.X - zx.X) * Math.Cos(-rmx * 2) + (organP.Y - zx.Y) * Math.Sin(-rmx * 2) + zx.X);
                                var touSY = (float)(-(organP.X - zx.X) * Math.Sin(-rmx * 2) + (organP.Y - zx.Y) * Math.Cos(-rmx * 2) + zx.Y);

                                var touEX = (float)((endP.X - zx.X) * Math.Cos(-rmx * 2) + (endP.Y - zx.Y) * Math.Sin(-rmx * 2) + zx.X);
                                var touEY = (float)(-(endP.X - zx.X) * Math.Sin(-rmx * 2) + (endP.Y - zx.Y) * Math.Cos(-rmx * 2) + zx.Y);

                                text = p.JieTous[j].length;
                                if (text.Text != null && !labelPattern.Match(text.Text).Success && text.Text.IndexOf('*') == -1 && text.Text.IndexOf('×') == -1)
                                {
                                    text.Text = "@" + (b + 1).ToString();
                                    p.JieTous[j].length = text;
                                }

                                double jd1 = (jd + rmx * (j * 2 + 1)) * 180 / Math.PI + 90;

                                if (jd1 > 80 && jd1 < 260 || jd1 > -280 && jd1 < -100)
                                {
                                    jd1 += 180;
                                    while (jd1 > 360)
                                        jd1 -= 360;
                                }
                                double jd1a = jd1;

                                p.JieTous[j].length.Angle = (int)jd1a;
                                p.JieTous[j].length.Point = new PointF(touSX, touSY);
                                p.JieTous[j].length.Sign = sign;

                                double jdPoint = (jd + rmx * (j * 2)) * 180 / Math.PI + 90;

                                if (jdPoint > 80 && jdPoint < 260 || jdPoint > -280 && jdPoint < -100)
                                {
                                    jdPoint += 180;
                                    while (jdPoint > 360)
                                        jdPoint -= 360;
                                }
                                double jd2a = jdPoint;

                                p.JieTous[j].Point = endP;
                                p.JieTous[j].Angle = (int)jd2a;

                                organP.X = touSX;
                                organP.Y = touSY;
                                endP.X = touEX;
                                endP.Y = touEY;

                                b++;
                            }
                        }
                    }
                }
            }
            // After the loop, the last vertex's level-1 end symbol is placed on that vertex. After
            // an arc it is turned by 2 * Bulge, the tangent deviation at the arc's end.
            if (mVertexs[mVertexs.Length - 1].JieTous.Count > 0)
            {
                if (mVertexs[mVertexs.Length - 1].JieTous[0].Level == 1)
                {
                    mVertexs[mVertexs.Length - 1].JieTous[0].Point = new PointF(mVertexs[mVertexs.Length - 1].X, mVertexs[mVertexs.Length - 1].Y);
                    if (mVertexs[mVertexs.Length - 2].Bulge != 0)
                        mVertexs[mVertexs.Length - 1].JieTous[0].Angle = mVertexs[mVertexs.Length - 2].Bulge * 2;
                }
            }
        }

        /// <summary>
        /// Returns the vertices with the least and greatest X (type 0) or Y (any other type); on
        /// ties the earlier vertex is kept.
        /// </summary>
        public void GetPoint(int type, ref Point p1, ref Point p2)
        {
            p1 = new Point(mVertexs[0].X, mVertexs[0].Y);
            p2 = new Point(mVertexs[0].X, mVertexs[0].Y);
            if (type == 0)
            {
                for (int i = 0; i < mVertexs.Length; i++)
                {
                    if (p1.X > mVertexs[i].X)
                        p1 = new Point(mVertexs[i].X, mVertexs[i].Y);
                    if (p2.X < mVertexs[i].X)
                        p2 = new Point(mVertexs[i].X, mVertexs[i].Y);
                }
            }
            else
            {
                for (int i = 0; i < mVertexs.Length; i++)
                {
                    if (p1.Y > mVertexs[i].Y)
                        p1 = new Point(mVertexs[i].X, mVertexs[i].Y);
                    if (p2.Y < mVertexs[i].Y)
                        p2 = new Point(mVertexs[i].X, mVertexs[i].Y);
                }
            }
        }

        /// <summary>
        /// Returns the signed corner angle at vertex i in whole degrees, rounded to a multiple of 5
        /// as in DrawAngles and signed by the turn direction. i must be at least 1; for the last
        /// vertex the outgoing leg is zero, and Atan2 gives 0 for it.
        /// </summary>
        public int GetAngle(int i)
        {
            Vertex n = mVertexs[i];
            if (i < mVertexs.Length - 1)
            {
                n = mVertexs[i + 1];
            }
            Vertex c = mVertexs[i];
            Vertex p = mVertexs[i - 1];

            Point linePointP = new Point(c.X - p.X, c.Y - p.Y);
            Point linePointN = new Point(n.X - c.X, n.Y - c.Y);
            float ajd = (float)Math.Atan2(linePointP.Y, linePointP.X);
            float bjd = (float)Math.Atan2(linePointN.Y, linePointN.X);

            int ajd1 = (int)(ajd / Math.PI * 180);
            int bjd1 = (int)(bjd / Math.PI * 180);

            float l1_X = linePointP.X, l1_Y = linePointP.Y, l2_X = linePointN.X, l2_Y = linePointN.Y;
            ShapeGeometry.Normalize(ref l1_X, ref l1_Y);
            ShapeGeometry.Normalize(ref l2_X, ref l2_Y);

            // For example, incoming 0 and outgoing 93 give 93; the remainder 3 rounds it up to 95,
            // and then the cross product's sign is applied.
            int angle2 = Math.Abs(bjd1 - ajd1);
            if (angle2 > 180)
                angle2 = 360 - angle2;
            if (Math.Abs(angle2 % 5) > 2)
            {
                angle2 = angle2 / 5 * 5 + 5 * (angle2 / Math.Abs(angle2));
            }
            else
                angle2 = angle2 / 5 * 5;
            if (l1_X * l2_Y - l1_Y * l2_X < 0f)
            {
                angle2 = -angle2;
            }

            if (angle2 < -180)
                angle2 = 360 + angle2;

            return angle2;
        }
        #region 构件读写
        /// <summary>
        /// Splits a string into runs of consecutive ASCII letters tagged "L" and runs of all other
        /// characters tagged "R", each stored as {tag, text}. For example, "HL300" gives {L, HL}
        /// and {R, 300}, and an empty string yields one entry with both fields null.
        /// </summary>
        private List<string[]> SplitTextRuns(string a)
        {
            var list = new List<string[]>();
            var item = new string[2];
            foreach (char c in a)
            {
                if (Regex.IsMatch(c.ToString(), @"[a-zA-Z]"))
                {
                    if (item[0] == "R")
                    {
                        list.Add(item);
                        item = new string[2];
                    }
                    item[0] = "L";
                    item[1] += c.ToString();
                }
                else
                {
                    if (item[0] == "L")
                    {
                        list.Add(item);
                        item = new string[2];
                    }
                    item[0] = "R";
                    item[1] += c.ToString();
                }
            }
            list.Add(item);
            return list;
        }

        /// <summary>
        /// Writes the shape in a fixed order, which Load reads on its path for arrfCode above 3 and
        /// version above 7. Line style and width are reduced to flags (Solid or not, width 1 or
        /// not). A dashed end is folded into the hook type by adding 7, so type -2 with a dashed
        /// start is written as 5.
        /// </summary>
        internal void Save(Grand.FStream stream)
        {
            //形状文件版本
            stream.WriteInt32(0);
            //从4版本写起
            stream.WriteInt32(4);
            if (LineType == DashStyle.Solid)
                stream.WriteBool(true);
            else
                stream.WriteBool(false);
            if (LineWidth == 1)
                stream.WriteBool(true);
            else
                stream.WriteBool(false);
            stream.WriteInt32(FontSize);
            int ty1 = mStartType;
            if (mSLineType == 7)
                ty1 += mSLineType;
            stream.WriteInt32(ty1);
            stream.WriteText(StartCD, Encoding.UTF8);
            stream.WriteBool(StartCDDraw);
            int ty2 = mEndType;
            if (mELineType == 7)
                ty2 += mELineType;
            stream.WriteInt32(ty2);

            stream.WriteText(EndCD, Encoding.UTF8);
            stream.WriteBool(EndCDDraw);
            stream.WriteInt32((int)mDashLine);
            stream.WriteInt32(mVertexs.Length);
            for (int j = 0; j < mVertexs.Length; j++)
            {
                Vertex vertex = mVertexs[j];
                stream.WriteInt32(vertex.X);
                stream.WriteInt32(vertex.Y);
                stream.WriteInt32(vertex.Bulge);
                stream.WriteInt32(vertex.AngState);
                stream.WriteInt32(vertex.Angle);
                stream.WriteText(vertex.length.Text, Encoding.UTF8);
                // Label positions and offsets are written truncated to whole units.
                stream.WriteInt32((int)vertex.length.Point.X);
                stream.WriteInt32((int)vertex.length.Point.Y);
                stream.WriteInt32((int)vertex.length.dPoint.X);
                stream.WriteInt32((int)vertex.length.dPoint.Y);
                stream.WriteInt32(vertex.length.Angle);
                stream.WriteBool(vertex.length.huansuan);
                ((ArrayStream)stream).WriteByte((byte)vertex.length.Alignment);
                stream.WriteBool(vertex.length.Rotate);
                // Only Item2 of a label link is written, or -1 for none; Load rebuilds it as
                // Tuple(1, n).
                if (vertex.length.Mark != null)
                    stream.WriteInt32(vertex.length.Mark.Item2);
                else
                    stream.WriteInt32(-1);
                stream.WriteInt32(vertex.JieTous.Count);
                for (int ii = 0; ii < vertex.JieTous.Count; ii++)
                {
                    ShapeSymbol jt = vertex.JieTous[ii];
                    stream.WriteText(jt.Type, Encoding.UTF8);
                    stream.WriteInt32(jt.Level);
                    stream.WriteInt32(jt.Diameter);
                    stream.WriteInt32(jt.Interval);
                    stream.WriteBool(jt.IsDraw);
                    stream.WriteText(jt.length.Text, Encoding.UTF8);
                    stream.WriteInt32((int)jt.length.Point.X);
                    stream.WriteInt32((int)jt.length.Point.Y);
                    stream.WriteInt32((int)jt.length.dPoint.X);
                    stream.WriteInt32((int)jt.length.dPoint.Y);
                    stream.WriteInt32(jt.length.Angle);
                    stream.WriteBool(jt.length.huansuan);
                    ((ArrayStream)stream).WriteByte((byte)jt.length.Alignment);
                    stream.WriteBool(jt.length.Rotate);
                    if (jt.length.Mark != null)
                        stream.WriteInt32(jt.length.Mark.Item2);
                    else
                        stream.WriteInt32(-1);
                }
            }
        }

        /// <summary>
        /// Reads a shape written by Save, or an older layout selected by version and by the leading
        /// arrfCode. On any exception it shows the message and returns false. mVertexs is only
        /// replaced once every vertex has been read, although the style and end fields may already
        /// have changed.
        /// </summary>
        internal bool Load(Grand.FStream stream, int version)
        {
            try
            {
                int arrfCode = stream.ReadInt32();

                sbyte ty1, ty2;
                int value;
                List<Vertex> vertices;
                // Before version 7, line style and width are integers; from version 7 on they are
                // the two flags Save writes, with non-solid read back as Dash and the other width
                // as 2.
                if (version < 7)
                {
                    int num2 = stream.ReadInt32();
                    if (num2 == 1)
                        LineType = DashStyle.Solid;
                    else if (num2 == 2)
                        LineType = DashStyle.Dash;
                    LineWidth = stream.ReadInt32();
                }
                else
                {
                    //线类型
                    bool ls = stream.ReadBool();
                    if (ls)
                        LineType = DashStyle.Solid;
                    else
                        LineType = DashStyle.Dash;
                    bool lw = stream.ReadBool();
                    if (lw)
                        LineWidth = 1;
                    else
                        LineWidth = 2;
                }
                // Goes through the clamping FontSize setter.
                FontSize = stream.ReadInt32();
                ty1 = (sbyte)stream.ReadInt32();
                // Values above 3 carry the dashed flag, and 7 is subtracted: 5 gives a dashed end
                // with hook type -2, and 7 gives a dashed end without a hook.
                if (ty1 > 3)
                {
                    mSLineType = 7;
                    mStartType = (sbyte)(ty1 - 7);
                }
                else
                    mStartType = ty1;
                // Text fields are read with ReadText from version 8 on and with
                // ShapeGeometry.ReadString for versions 4 to 7; below that they are not read and
                // keep their current values.
                if (version > 7)
                    StartCD = stream.ReadText(Encoding.UTF8);
                else if (version > 3)
                    StartCD = ShapeGeometry.ReadString(stream);

                if (version > 5)
                    StartCDDraw = stream.ReadBool();

                ty2 = (sbyte)stream.ReadInt32();
                if (ty2 > 3)
                {
                    mELineType = 7;
                    mEndType = (sbyte)(ty2 - 7);
                }
                else
                    mEndType = ty2;
                if (version > 7)
                    EndCD = stream.ReadText(Encoding.UTF8);
                else if (version > 3)
                    EndCD = ShapeGeometry.ReadString(stream);
                if (version > 5)
                    EndCDDraw = stream.ReadBool();
                // mDashLine is only present when arrfCode is above 3.
                if (arrfCode > 3)
                {
                    mDashLine = (byte)stream.ReadInt32();
                }
                value = stream.ReadInt32();
                // A vertex count of zero or less fails without touching mVertexs.
                if (value <= 0)
                    return false;
                vertices = new List<Vertex>();
                for (int i = 0; i < value; i++)
                {
                    Vertex vertex = new Vertex();
                    vertex.X = stream.ReadInt32();
                    vertex.Y = stream.ReadInt32();
                    vertex.Bulge = stream.ReadInt32();
                    vertex.AngState = stream.ReadInt32();
                    // With arrfCode 0, the angle is stored as text from version 7 on; int.Parse
                    // throws on bad text, and the catch turns that into false.
                    if (arrfCode == 0)
                    {
                        if (version > 7)
                        {
                            vertex.Angle = int.Parse(stream.ReadText(Encoding.UTF8));
                            vertex.length.Text = stream.ReadText(Encoding.UTF8);
                        }
                        else
                        {
                            if (version < 7)
                                vertex.Angle = stream.ReadInt32();
                            else
                                vertex.Angle = int.Parse(ShapeGeometry.ReadString(stream));
                            vertex.length.Text = ShapeGeometry.ReadString(stream);
                        }
                    } 
                    else
                    {
                        vertex.Angle = stream.ReadInt32();
                        if (version > 7)
                            vertex.length.Text = stream.ReadText(Encoding.UTF8);
                        else
                            vertex.length.Text = ShapeGeometry.ReadString(stream);
                    }
                    // Before version 7, label positions are floats; later they are whole numbers.
                    if (version < 7)
                    {
                        vertex.length.Point = new PointF(stream.ReadFloat(), stream.ReadFloat());
                        vertex.length.dPoint = new PointF(stream.ReadFloat(), stream.ReadFloat());
                    }
                    else
                    {
                        vertex.length.Point = new PointF(stream.ReadInt32(), stream.ReadInt32());
                        vertex.length.dPoint = new PointF(stream.ReadInt32(), stream.ReadInt32());
                    }

                    vertex.length.Angle = stream.ReadInt32();
                    vertex.length.huansuan = stream.ReadBool();
                    if (version < 7)
                        vertex.length.Alignment = stream.ReadInt32();
                    else
                        vertex.length.Alignment = ((ArrayStream)stream).ReadByte();
                    vertex.length.Rotate = stream.ReadBool();
                    int mkIndex = stream.ReadInt32();
                    if (mkIndex != -1)
                    {
                        vertex.length.Mark = new Tuple<int, int>(1, mkIndex);
                    }
                    vertex.length.Color = Color.Black;
                    int jtcount = stream.ReadInt32();
                    List<ShapeSymbol> jts = new List<ShapeSymbol>();
                    for (int ii = 0; ii < jtcount; ii++)
                    {
                        ShapeSymbol jt = new ShapeSymbol();
                        if (version > 7)
                            jt.Type = stream.ReadText(Encoding.UTF8);
                        else
                        {
                            // Versions 3 and 4 store the joint type as an enum number, which is
                            // turned into its JtType name; those versions also carry a float
                            // Angle.
                            if (version == 3 || version == 4)
                            {
                                int b = stream.ReadInt32();
                                jt.Type = Enum.GetName(typeof(JtType), b);
                            }
                            else
                                jt.Type = ShapeGeometry.ReadString(stream);
                        }
                        jt.Level = stream.ReadInt32();
                        jt.Diameter = stream.ReadInt32();
                        if (version > 3)
                            jt.Interval = stream.ReadInt32();
                        jt.IsDraw = stream.ReadBool();
                        if (version == 3 || version == 4)
                            jt.Angle = (int)stream.ReadFloat();
                        if (version > 7)
                            jt.length.Text = stream.ReadText(Encoding.UTF8);
                        else
                            jt.length.Text = ShapeGeometry.ReadString(stream);
                        if (version < 7)
                        {
                            jt.length.Point = new PointF(stream.ReadFloat(), stream.ReadFloat());
                            jt.length.dPoint = new PointF(stream.ReadFloat(), stream.ReadFloat());
                        }
                        else
                        {
                            jt.length.Point = new PointF(stream.ReadInt32(), stream.ReadInt32());
                            jt.length.dPoint = new PointF(stream.ReadInt32(), stream.ReadInt32());
                        }

                        jt.length.Angle = stream.ReadInt32();
                        jt.length.huansuan = stream.ReadBool();
                        if (version < 7)
                            jt.length.Alignment = stream.ReadInt32();
                        else
                            jt.length.Alignment = ((ArrayStream)stream).ReadByte();
                        jt.length.Rotate = stream.ReadBool();
                        int mkIndex2 = stream.ReadInt32();
                        if (mkIndex2 != -1)
                        {
                            jt.length.Mark = new Tuple<int, int>(1, mkIndex2);
                        }
                        jt.length.Color = Color.Black;
                        jts.Add(jt);
                    }
                    vertex.JieTous = jts.ToList();
                    vertices.Add(vertex);
                }
                mVertexs = vertices.ToArray();
                return true;
            }
            catch (Exception EX)
            {
                MessageBox.Show(EX.Message);
                return false;
            }
        }
        #endregion

        #region static
        /// <summary>
        /// Parses a hook description. An optional prefix up to and including ':' goes to cd; then
        /// 90, 135 or 180 (with or without '°') give types 3, 2 and 1, and any '-' makes the type
        /// negative. "A:-135°" gives cd "A:" and -2, other numbers give 0, and an empty cd receives
        /// a default circled digit.
        /// </summary>
        public static sbyte getDuanbuType(string s, ref string cd)
        {
            sbyte a = 0;
            if (s.IndexOf(":") != -1)
            {
                cd = s.Substring(0, s.IndexOf(":") + 1);
                s = s.Substring(s.IndexOf(":") + 1);
            }
            string s1 = s.Replace("-", "");
            if (s.IndexOf("°") != -1)
                s1 = s1.Replace("°", "");
            if (s1 == "90")
            {
                a = 3;
                if (cd == "")
                    cd = "①";
            }
            else if (s1 == "135")
            {
                a = 2;
                if (cd == "")
                    cd = "②";
            }
            else if (s1 == "180")
            {
                a = 1;
                if (cd == "")
                    cd = "③";
            }

            if (s.IndexOf("-") != -1)
                a = (sbyte)(-1 * a);

            return a;
        }

        /// <summary>
        /// Text form of a hook: |n| of 3, 2 and 1 map to -90, -135 and -180, negated when n is
        /// negative. cd is put in front unless it equals the circled digit tested for that type; n
        /// = 2 with cd "②" gives "-135", n = -2 with cd "A:" gives "A:135", and n = 0 gives "0".
        /// </summary>
        public static string getDuanbuType(sbyte n, string cd)
        {
            string s = "";
            int j = 0;
            int i = Math.Abs(n);
            if (i == 3)
                j = -90;
            else if (i == 2)
                j = -135;
            else if (i == 1)
                j = -180;
            if (n < 0)
                j = -1 * j;
            if (i == 3 && cd != "①")
                s = cd + j.ToString();
            else if (i == 2 && cd != "②")
                s = cd + j.ToString();
            else if (i == 1 && cd != "③")
                s = cd + j.ToString();
            else
                s = j.ToString();
            return s;
        }

        /// <summary>
        /// Same angle mapping as above without any text; 0 means no hook.
        /// </summary>
        public static int getDuanbuAngle(sbyte n)
        {
            int j = 0;
            int i = Math.Abs(n);
            if (i == 3)
                j = -90;
            else if (i == 2)
                j = -135;
            else if (i == 1)
                j = -180;
            if (n < 0)
                j = -1 * j;
            return j;
        }
        #endregion

        #region grip

        /// <summary>
        /// Round grip drawn at the local origin; its size is divided by the current X scale, so it
        /// keeps the same size on screen at any zoom.
        /// </summary>
        private class CircleGrip : Grip
        {
            public CircleGrip(float x, float y, object sign) :
                base(x, y, sign)
            {

            }
            public override void Draw(Graphics g, int s)
            {
                float ff = 1 / g.Transform.Elements[0];

                // State 1 fills it red and other states plum; any non-zero state adds a red ring.
                g.FillEllipse(s == 1 ? RedBrush : PlumBrush, -ff * 5, -ff * 5, ff * 10, ff * 10);
                if (s != 0)
                {
                    using (Pen pen = new Pen(Color.Red, ff))
                    {
                        g.DrawEllipse(pen, -ff * 6, -ff * 6, ff * 12, ff * 12);
                    }
                }
            }

            /// <summary>
            /// x and y are offsets from the grip, and the hit radius is 5 units: (3, 4) hits and
            /// (4, 4) does not.
            /// </summary>
            public override bool Hit(int x, int y)
            {
                return x * x + y * y <= 25;
            }
        }

        /// <summary>
        /// Cross grip with arms reaching 6 screen units from the local origin, light green in state
        /// 1 and green otherwise; it adds no Hit override of its own.
        /// </summary>
        private class CrossGrip : Grip
        {
            public CrossGrip(float x, float y, object sign) :
                base(x, y, sign)
            {

            }
            public override void Draw(Graphics g, int s)
            {
                float ff = 1 / g.Transform.Elements[0];
                Pen pen = new Pen(s == 1 ? LightGreenBrush : GreenBrush, ff * 2);
                ff *= 6;
                g.DrawLine(pen, -ff, 0, ff, 0);
                g.DrawLine(pen, 0, -ff, 0, ff);
            }
        }
        #endregion
   
    }
    #endregion
}
