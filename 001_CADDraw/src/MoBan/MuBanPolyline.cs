/*
 * Wraps an AutoCAD polyline outline with labelling attributes, stores those attributes as extended
 * data on the polyline, and draws the outline with dimension and label text either to a viewport
 * or into a collection of new entities. Attributes start from defaults taken from MuBan.Current,
 * or are read back from xdata in the same order SaveXData writes them; that xdata constructor also
 * loads the text styles and flags near-rectangular outlines. WorldDraw and WorldDraw1 both go
 * through DrawLible, which picks the labels from ShapeType, ShapeType1 and Ltype. The grip methods
 * let the label offset TextPt be dragged and saved again, and Clone builds an Ltype 2 copy,
 * rotating it so its longest segment lies along X when the outline is upright or the text runs
 * vertically.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using static CADDraw.Tool.Tools;
using CADDraw.Tool;
using System.Text.RegularExpressions;
using CADDraw.Shape;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace CADDraw.MoBan
{
    /// <summary>
    /// ShapeType and Version are not declared in this class, so they come from ShapeBase; both are
    /// written to and read from xdata here.
    /// </summary>
    public class MuBanPolyline : ShapeBase
    {
        /// <summary>
        /// Set only by the xdata constructor, for ShapeType 42 with Ltype above 1 and a
        /// near-rectangular outline; Clone copies it and isEqual requires it to match.
        /// </summary>
        internal bool isTK;//是否口型图;
        /// <summary>
        /// Direction the label text runs along; it defaults to +X and is stored in xdata as a
        /// point.
        /// </summary>
        public Vector3d TextV;
        /// <summary>
        /// Label offset, held as a vector: it is added to the bounds centre for most labels, and to
        /// the bounds minimum point for the Ltype 9 rectangle.
        /// </summary>
        public Vector3d TextPt;
        public int ShapeType1;//1,2上层,3,4下层,5窗过梁;
        public string BH1;//型号或编号;
        public int BH2;//编号
        /// <summary>
        /// Held in thousandths: the polyline constructor multiplies MuBan.Current.XDBG by 1000 and
        /// DrawLible divides by 1000 for display, so 0.9 becomes 900 and prints as "0.9". Its sign
        /// picks the wording.
        /// </summary>
        public int XDBG;
        /// <summary>
        /// Defaults to MuBan.Current.CG. For ShapeType1 1 or 2 it is printed only when it differs
        /// from CG; for ShapeType1 5 it is always printed.
        /// </summary>
        public int GJGao;
        public string JM;//孔
        public int Ltype;//1口,2板,9指定ID的板或口
        public int SL;//数量
        /// <summary>
        /// Ltype 2 labels append BH1 only when the polyline's area is not exactly this value.
        /// </summary>
        public static int Area0 = 1674450;
        private Polyline polyline;
        public Polyline Pline { get { return polyline; } set { polyline = value; } }
        internal Point2d OldCentre;//排序用的中心点(米)
        /// <summary>
        /// Recomputed on every read from the centre of the current bounds.
        /// </summary>
        internal double Y { get { return Tools.Centre(polyline.Bounds.Value).Y; } }
        /// <summary>
        /// Filled from ZG only by the xdata constructor. DrawLible uses index 0 for main labels, 1
        /// for the second label line and 2 for segment dimensions.
        /// </summary>
        private TextStyle[] styles;
        public string ZG;

        /// <summary>
        /// Ltype 2 labels start at CC2 + 200 units to the right of the bounds' minimum X.
        /// </summary>
        public static int CC2 = 1830;
        private Point2d minP;
        /// <summary>
        /// Used by Clone. It attaches no polyline and leaves XDBG and GJGao at zero.
        /// </summary>
        public MuBanPolyline(int type0, int type1)
        {
            BH1 = "";
            JM = "";
            SL = 1;
            ZG = MuBan.Current.MBZG;
            TextV = new Vector3d(1, 0, 0);

            SL = 1;
            ShapeType = type0;
            ShapeType1 = type1;
        }
        /// <summary>
        /// XDBG is taken only when MuBan.Current.XDBG is non-zero and is converted to thousandths.
        /// </summary>
        public MuBanPolyline(Polyline polyline, int type0, int type1)
        {
            BH1 = "";
            JM = "";
            SL = 1;
            ZG = MuBan.Current.MBZG;
            TextV = new Vector3d(1, 0, 0);

            this.polyline = polyline;
            SL = 1;
            this.ShapeType = type0;
            this.ShapeType1 = type1;
            if (MuBan.Current.XDBG != 0)
            {
                this.XDBG = (int)(1000 * MuBan.Current.XDBG);
            }
            GJGao = MuBan.Current.CG;
        }
        /// <summary>
        /// The indexes match the order SaveXData writes; index 0 holds the application name. A
        /// short buffer or a wrong type is caught and reported, and every field not yet reached
        /// keeps the default set above.
        /// </summary>
        public MuBanPolyline(Polyline polyline, TypedValue[] xData)
        {
            BH1 = "";
            JM = "";
            SL = 1;
            ZG = MuBan.Current.MBZG;
            TextV = new Vector3d(1, 0, 0);

            try
            {
                this.polyline = polyline;
                // Values stored with code 1070 come back as short, so they are unboxed as short
                // and then widened.
                ShapeType = (short)xData[1].Value;
                ShapeType1 = (short)xData[2].Value;
                Version = (short)xData[3].Value;
                BH1 = (string)xData[4].Value;
                BH2 = (int)xData[5].Value;
                XDBG = (int)xData[6].Value;
                GJGao = (int)xData[7].Value;
                JM = (string)xData[8].Value;
                Ltype = (int)xData[9].Value;
                SL = (int)xData[10].Value;
                ZG = (string)xData[11].Value;
                // Both vectors were saved as 1010 points and are turned back into vectors here.
                Point3d TextV1 = (Point3d)xData[12].Value;
                TextV = new Vector3d(TextV1.X, TextV1.Y, TextV1.Z);
                Point3d TextPt1 = (Point3d)xData[13].Value;
                TextPt = new Vector3d(TextPt1.X, TextPt1.Y, TextPt1.Z);
                styles = Tools.ZiGao(ZG);

                // lines2 is filled by MuBanSolid3d.GetMaxLengthID. The outline counts as
                // rectangular when it has four vertices, its first two segments are within 0.01
                // rad of a right angle, and each pair of opposite segments differs in length by
                // less than 10.
                if (ShapeType == 42 && Ltype > 1)
                {
                    List<LineSegment2d> lines2 = new List<LineSegment2d>();
                    MuBanSolid3d.GetMaxLengthID(polyline, lines2);
                    if (polyline.NumberOfVertices == 4 && Math.Abs(lines2[0].Direction.GetAngleTo(lines2[1].Direction) - Math.PI / 2) < 0.01 && Math.Abs(lines2[0].Length - lines2[2].Length) < 10
                         && Math.Abs(lines2[1].Length - lines2[3].Length) < 10)
                    {
                        isTK = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Replaces the polyline's whole xdata and forces Version to 1. It uses code 1001 for the
        /// app name, 1070 for 16-bit integers, 1071 for 32-bit integers, 1000 for strings and 1010
        /// for points, and the xdata constructor depends on this exact order.
        /// </summary>
        public void SaveXData()
        {
            try
            {
                Version = 1;
                List<TypedValue> list = new List<TypedValue>();
                list.Add(new TypedValue(1001, AutoDraw.AppName));
                // ShapeType and ShapeType1 go out as 16-bit values, so they must fit in a short.
                list.Add(new TypedValue(1070, ShapeType));
                list.Add(new TypedValue(1070, ShapeType1));
                list.Add(new TypedValue(1070, Version));
                list.Add(new TypedValue(1000, BH1));
                list.Add(new TypedValue(1071, BH2));
                list.Add(new TypedValue(1071, XDBG));
                list.Add(new TypedValue(1071, GJGao));
                list.Add(new TypedValue(1000, JM));
                list.Add(new TypedValue(1071, Ltype));
                list.Add(new TypedValue(1071, SL));
                list.Add(new TypedValue(1000, ZG));
                list.Add(new TypedValue(1010, new Point3d(TextV.X, TextV.Y, TextV.Z)));
                list.Add(new TypedValue(1010, new Point3d(TextPt.X, TextPt.Y, TextPt.Z)));

                ResultBuffer resultBuffer = new ResultBuffer(list.ToArray());
                polyline.XData = resultBuffer;
            }
            catch (Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Adds one grip, tagged "移动", at the bounds centre plus TextPt, which is where most labels
        /// are anchored.
        /// </summary>
        internal void GetVertexAt(GripDataCollection grips)
        {
            Extents3d p = this.polyline.Bounds.Value;
            Point3d point3d = Tools.Centre(p);

            grips.Add(new EGrip("移动", "", point3d + this.TextPt));
        }

        /// <summary>
        /// The TextV parameter is the drag offset, not the field. For each grip tagged "移动", TextPt
        /// grows by that offset and the xdata is saved again; with TextPt (100,0) and a drag of
        /// (50,20), TextPt becomes (150,20).
        /// </summary>
        internal void MoveGripPointsAt(GripDataCollection grips, Vector3d TextV)
        {
            foreach (GripData item in grips)
            {
                if (item is EGrip && (item as EGrip).Tag == "移动")
                {
                    Extents3d p = this.polyline.Bounds.Value;
                    Point3d point3d = Tools.Centre(p);

                    Point3d pt = point3d + this.TextPt + TextV;
                    this.TextPt = pt - point3d;
                    SaveXData();
                }
            }
        }

        /// <summary>
        /// Draws into the viewport only; entitySet stays null.
        /// </summary>
        public override bool WorldDraw(WorldDraw wd)
        {
            return DrawLible(wd, null);
        }
        /// <summary>
        /// Adds the outline and text as new entities to entitySet instead of drawing them.
        /// </summary>
        internal void WorldDraw1(DBObjectCollection entitySet)
        {
            DrawLible(null, entitySet);
        }
        /// <summary>
        /// Callers pass exactly one of wd and entitySet; the text branches test which one is set.
        /// Always returns true.
        /// </summary>
        private bool DrawLible(WorldDraw wd, DBObjectCollection entitySet = null)
        {
            if (entitySet == null)
            {
                wd.Geometry.Polyline(polyline, 0, this.polyline.NumberOfVertices);
            }
            else
            {
                // The copy takes only the vertices, with bulge 0, so any arcs come out as straight
                // segments in the collection output.
                Polyline polyline2 = new Polyline();
                for (int i = 0; i < this.polyline.NumberOfVertices; i++)
                {
                    polyline2.AddVertexAt(i, this.polyline.GetPoint2dAt(i), 0, 0, 0);
                }
                polyline2.Closed = true;
                entitySet.Add((Polyline)polyline2.Clone());
            }
            // Dimensions each segment, including the closing one back to vertex 0, for ShapeType
            // 40 and 42.
            if (this.ShapeType == 40 || this.ShapeType == 42)
            {
                int numberOfVertices = this.polyline.NumberOfVertices;
                for (int i = 0; i < numberOfVertices; i++)
                {
                    Point3d sp = this.polyline.GetPoint3dAt(i);
                    // The next index wraps to 0 after the last vertex, so the final segment closes
                    // the outline.
                    LineSegment3d lineSegment3d = new LineSegment3d(sp, this.polyline.GetPoint3dAt((i + 1 <= numberOfVertices - 1) ? (i + 1) : 0));
                    if (this.polyline.GetBulgeAt(i) != 0.0)
                    {
                        Point3d textPoint = Tools.MidArcPoint(this.polyline.GetPoint3dAt(i), this.polyline.GetPoint3dAt((i + 1 <= numberOfVertices - 1) ? (i + 1) : 0), this.polyline.GetBulgeAt(i));

                        double arcLength = Tools.getArcLength(this.polyline.GetPoint3dAt(i), this.polyline.GetPoint3dAt((i + 1 <= numberOfVertices - 1) ? (i + 1) : 0), this.polyline.GetBulgeAt(i));

                        // An arc's length is rounded with Tools.ceiling(…, 5), while a straight
                        // segment uses 0. The arc text sits at the arc's midpoint but runs along
                        // the chord.
                        int num = Tools.ceiling(arcLength, 5);
                        LText ltext = new LText(textPoint, num.ToString(), lineSegment3d.Direction, TextHorizontalMode.TextMid, TextVerticalMode.TextTop);
                        if (wd != null)
                        {
                            ltext.DrawText(wd, this.styles[2], 10);
                        }
                        else if (entitySet != null)
                        {
                            ltext.AddToCollection(entitySet, this.styles[2], 10);
                        }
                    }
                    else
                    {
                        Point3d textPoint = lineSegment3d.MidPoint;
                        int num = Tools.ceiling(lineSegment3d.Length, 0);
                        LText ltext = new LText(textPoint, num.ToString(), lineSegment3d.Direction, TextHorizontalMode.TextMid, TextVerticalMode.TextTop);
                        if (wd != null)
                        {
                            ltext.DrawText(wd, this.styles[2], 10);
                        }
                        else if (entitySet != null)
                        {
                            ltext.AddToCollection(entitySet, this.styles[2], 10);
                        }
                    }
                }
            }
            // Anchor for the main label: the bounds centre shifted by the user-dragged TextPt.
            Point3d point3d = Tools.Centre(this.polyline.Bounds.Value) + this.TextPt;//中点

            if (this.ShapeType == 40)
            {
                LText ltext = null;
                LText ltext2 = null;
                string str;
                // For example, XDBG 900 gives ",门下洞0.9高" and -1200 gives ",门上洞-1.2高".
                if (this.XDBG == 0)
                {
                    str = "";
                }
                else
                {
                    string str2 = (this.XDBG > 0) ? ",门下洞" : ",门上洞";
                    str = str2 + (this.XDBG / 1000f).ToString("0.#") + "高";
                }
                if (this.ShapeType1 == 1 || this.ShapeType1 == 2 || this.ShapeType1 == 5)
                {
                    // The main label is BH1, with "，第n" added only when BH2 is positive, centred
                    // on the anchor.
                    ltext = new LText(point3d, this.BH1 + ((this.BH2 > 0) ? ("，第" + this.BH2.ToString()) : ""), TextV, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                    string text = "";
                    if (((this.ShapeType1 == 1 || this.ShapeType1 == 2) && GJGao != MuBan.Current.CG) || this.ShapeType1 == 5)
                    {
                        text = "高" + this.GJGao.ToString();
                    }
                    if (str.Length > 0)
                    {
                        text += str;
                    }
                    if (text.Length > 0)
                    {
                        // The second line is placed 1.8 × styles[1] text height from the anchor,
                        // opposite the direction Tools.RotateLeft90(TextV) returns.
                        ltext2 = new LText(point3d - Tools.RotateLeft90(TextV) * styles[1].TextSize * 1.8, text, TextV, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
                    }
                }
                else if (this.ShapeType1 == 3 || this.ShapeType1 == 4)
                {
                    // A single left-aligned line that also carries JM and the XDBG text.
                    ltext = new LText(point3d, this.BH1 + ((this.BH2 > 0) ? ("，第" + this.BH2.ToString()) : "") + "，" + this.JM + str, TextV, TextHorizontalMode.TextLeft, TextVerticalMode.TextVerticalMid);
                }
                if (wd != null)
                {

                    ltext.DrawText(wd, this.styles[0], 10);
                    if (ltext2 != null)
                    {
                        ltext2.DrawText(wd, this.styles[1], 10);
                    }
                }
                else if (entitySet != null)
                {
                    ltext.AddToCollection(entitySet, this.styles[0], 10);
                    if (ltext2 != null)
                    {
                        ltext2.AddToCollection(entitySet, this.styles[1], 10);
                    }
                }
            }
            else
            {
                // Shape types other than 40 are labelled by Ltype; other Ltype values add no text.
                List<LText> ltextList = new List<LText>();

                if (this.Ltype == 1)
                {
                    // Unlike ShapeType 40, "，第" is added even when BH2 is 0.
                    ltextList.Add(new LText(point3d, this.BH1 + "，第" + this.BH2.ToString(), TextV, TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid));
                }
                else if (this.Ltype == 2)
                {
                    Point3d minPoint = this.polyline.Bounds.Value.MinPoint;
                    // This anchor ignores TextPt: X is fixed from the bounds' minimum X and Y is
                    // the middle of the bounds.
                    point3d = new Point3d(minPoint.X + CC2 + 200, (minPoint.Y + this.polyline.Bounds.Value.MaxPoint.Y) / 2, 0);
                    string str = this.SL.ToString() + "片";
                    if (this.polyline.Area != MuBanPolyline.Area0)
                    {
                        str += "," + this.BH1;
                    }
                    // Text under 100 characters stays on one line. From 100 to 199 characters it
                    // is split into 2 rows, and from 200 upward into 3.
                    if (str.Length < 100)
                    {
                        ltextList.Add(new LText(point3d, str, TextV, TextHorizontalMode.TextLeft, TextVerticalMode.TextVerticalMid));
                    }
                    else
                    {
                        int targetHang = 0;
                        if (str.Length >= 200)
                        {
                            targetHang = 3;
                        }
                        else
                        {
                            targetHang = 2;
                        }
                        // Shifts the first row up by 1.5 × text height × rows / 3.2 so the rows,
                        // each 1.5 text heights below the one before, sit around the anchor.
                        point3d = point3d + Tools.RotateLeft90(TextV) * styles[0].TextSize * 1.5 * targetHang / 3.2;
                        string[] ss = str.Split(',');
                        // Comma pieces per row; for example, 7 pieces over 2 rows gives 4 per row,
                        // so the rows take 4 and 3 pieces.
                        int line = ss.Length / targetHang + 1;
                        for (int i = 0; i < targetHang; i++)
                        {
                            string st = string.Join(",", ss, i * line, Math.Min(line, ss.Length - i * line));
                            ltextList.Add(new LText(point3d - Tools.RotateLeft90(TextV) * styles[0].TextSize * 1.5 * i, st, TextV, TextHorizontalMode.TextLeft, TextVerticalMode.TextVerticalMid));
                        }
                    }
                }
                else if (this.Ltype == 9)
                {
                    // When JM contains three dash-separated numbers such as "3-600-400", the
                    // second and third give the width and height of a rectangle drawn from the
                    // bounds' minimum point plus TextPt, here 600 by 400.
                    if (Regex.IsMatch(this.JM, @"\d+-\d+-\d+"))
                    {
                        Polyline pl = new Polyline();
                        Point3d bp = this.polyline.Bounds.Value.MinPoint + TextPt;

                        Match m = Regex.Match(JM, @"\d+-(?<sp1>\d+)-(?<sp2>\d+)");
                        int kuan = int.Parse(m.Groups["sp1"].Value);
                        int gao = int.Parse(m.Groups["sp2"].Value);
                        pl.AddVertexAt(0, Tools.ToPoint2d(bp), 0, 0, 0);
                        pl.AddVertexAt(1, new Point2d(bp.X + kuan, bp.Y), 0, 0, 0);
                        pl.AddVertexAt(2, new Point2d(bp.X + kuan, bp.Y + gao), 0, 0, 0);
                        pl.AddVertexAt(3, new Point2d(bp.X, bp.Y + gao), 0, 0, 0);
                        pl.Closed = true;
                        if (wd != null)
                        {
                            wd.Geometry.Polyline(pl, 0, pl.NumberOfVertices);
                        }
                        else
                        {
                            entitySet.Add(pl);
                        }
                    }
                }

                // All of these labels use styles[0].
                if (ltextList.Count > 0)
                {
                    if (wd != null)
                    {
                        for (int i = 0; i < ltextList.Count; i++)
                        {
                            ltextList[i].DrawText(wd, this.styles[0], 10);
                        }
                    }
                    else if (entitySet != null)
                    {
                        for (int i = 0; i < ltextList.Count; i++)
                        {
                            ltextList[i].AddToCollection(entitySet, this.styles[0], 10);
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns true only when isTK matches, the areas differ by less than 1000, the vertex
        /// counts are equal and the lengths differ by less than 10.
        /// </summary>
        internal bool isEqual(MuBanPolyline mp)
        {
            if (this.isTK == mp.isTK && Math.Abs(polyline.Area - mp.polyline.Area) < 1000 && polyline.NumberOfVertices == mp.polyline.NumberOfVertices && Math.Abs(polyline.Length - mp.polyline.Length) < 10)
            {
                return true;
            }
            if (this.isTK != mp.isTK && Math.Abs(polyline.Area - mp.polyline.Area) < 1000 && polyline.NumberOfVertices == mp.polyline.NumberOfVertices && Math.Abs(polyline.Length - mp.polyline.Length) < 10)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// The copy is always Ltype 2 with horizontal text. It takes BH1 and SL from cloneBH1 and
        /// cloneSL, and BH2, XDBG and GJGao keep their defaults.
        /// </summary>
        internal MuBanPolyline Clone()
        {
            MuBanPolyline muBanPolyline = new MuBanPolyline(ShapeType, ShapeType1);
            muBanPolyline.polyline = (Polyline)this.polyline.Clone();

            Point3d minPoint = this.polyline.Bounds.Value.MinPoint;
            Point3d maxPoint = this.polyline.Bounds.Value.MaxPoint;

            // Rotation happens when the text is not close to horizontal or the outline is more
            // than 100 units taller than it is wide.
            if (Math.Abs(TextV.Y) > 0.1 || maxPoint.Y - minPoint.Y - 100 > maxPoint.X - minPoint.X)
            {
                int maxID = 0;
                double maxLength = muBanPolyline.polyline.GetLineSegment2dAt(0).Length;
                for (int i = 1; i < muBanPolyline.polyline.NumberOfVertices; i++)
                {
                    if (muBanPolyline.polyline.GetLineSegment2dAt(i).Length > maxLength)
                    {
                        maxLength = muBanPolyline.polyline.GetLineSegment2dAt(i).Length;
                        maxID = i;
                    }
                }
                Vector2d direction = muBanPolyline.polyline.GetLineSegment2dAt(maxID).Direction;

                // Rotates about the original minimum point by minus the longest segment's angle,
                // so that segment ends up along +X; a segment at 90° turns by -90°.
                Matrix3d matrix3d = Matrix3d.Rotation(-direction.Angle, Vector3d.ZAxis, minPoint);
                muBanPolyline.polyline.TransformBy(matrix3d);
            }
            // The copy's BH1 and SL come from the clone fields, not from this object's BH1 and SL.
            muBanPolyline.BH1 = this.cloneBH1;
            muBanPolyline.isTK = this.isTK;
            muBanPolyline.JM = this.JM;
            muBanPolyline.SL = this.cloneSL;
            muBanPolyline.ZG = this.ZG;
            muBanPolyline.TextV = new Vector3d(1, 0, 0);
            muBanPolyline.TextPt = this.TextPt;
            muBanPolyline.Ltype = 2;
            return muBanPolyline;
        }
        /// <summary>
        /// These values are what the next Clone gives its copy as SL and BH1.
        /// </summary>
        internal int cloneSL = 1;
        internal string cloneBH1 = "";
    }
}
