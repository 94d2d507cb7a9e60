/*
 * Holds one straight bar between startPoint and endPoint with its end hooks, joints, counts and
 * labels, and moves that state between AutoCAD XData, drawing and grip editing. State comes from a
 * Line's XData (current or version 7–8 layout) or from settings objects through the Set…XData
 * methods. SetEndData then turns the Zwz/Ywz and LDbJT/RDbJT texts into the per-end arrays,
 * angles, end types and extra lengths that drawing, grips, joint positions and the table all read.
 * GetLine stores the state back as XData in SaveXData's order after each edit. DrawShape serves
 * both display and explode. JbZj must be set before end texts are parsed.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using cadQ = CADDraw.Attributes.EMenu;
using agc = CADDraw.Attributes.EMenu;
using la = CADDraw.Tool.Tools;
using zy = CADDraw.Tool.Tools;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace CADDraw.Shape
{
    /// <summary>
    /// Bar shape built on ShapeBase; ShapeType, Version and LineWidth are not declared here and
    /// come from the base. Fields are public or internal so that settings, table and renumbering
    /// code can read and write them directly.
    /// </summary>
    public class SteelShape : ShapeBase
    {
        /// <summary>
        /// Format number written at index 2 of the XData; GetXData refuses data stored with a
        /// higher number than this.
        /// </summary>
        private int currentVersion;
        /// <summary>
        /// Line entity this shape was read from; only the Line/XData constructor sets it. GetLine
        /// reuses it in place, and the 长度/标尺 grip branch of MoveGrips reads its Delta, so that
        /// branch needs a shape built from a Line.
        /// </summary>
        internal Line sourceLine;
        internal Point3d startPoint;
        internal Point3d endPoint;
        public string BH;
        public GangJinS JbZj;
        public string Zwz;
        public string Ywz;
        public string LDbJT;
        public string RDbJT;
        /// <summary>
        /// Stored at XData index 9; AddToTable only tests JYB.X &gt; 0 to put a "※" in front of the
        /// remark column.
        /// </summary>
        public Point3d JYB;
        /// <summary>
        /// Bjfw_s and Bjfw_e are the two ends of a segment across the bar, placed by SetDiagonal
        /// and moved by the diagonal grips; their distance feeds la.GetQuantity when SL is
        /// recomputed.
        /// </summary>
        public Point3d Bjfw_s;
        public Point3d Bjfw_e;
        /// <summary>
        /// Defaults to 50 in every constructor; MoveDiagonalEnd uses it as the floor for how short
        /// the Bjfw segment may get.
        /// </summary>
        public int Qbj;
        /// <summary>
        /// Drawn as the leading number of the spec text and written to the table as 根数; AddToTable
        /// skips the shape entirely when it is 0.
        /// </summary>
        public int SL;
        /// <summary>
        /// Drawn in parentheses after SL unless ShapeType is 13 or 14; for ShapeType 13 it is added
        /// on top of the quantity recomputed from the Bjfw segment.
        /// </summary>
        public int SL1;
        /// <summary>
        /// Second argument to la.ceiling wherever an overall length text is produced; defaults to
        /// 5.
        /// </summary>
        public int QZ;
        /// <summary>
        /// Holds a length range such as "2750~3250" when EndLength is in use; a non-empty CD
        /// switches the plain length text in DrawShape to the EndLength range form.
        /// </summary>
        public string CD;
        /// <summary>
        /// Width of the length range; non-zero makes length texts appear as "low~high" with
        /// EndLength/2 (integer division) taken off and added on.
        /// </summary>
        public int EndLength;
        /// <summary>
        /// Empty string marks an ordinary bar: only then are piece-length texts, first/last piece
        /// grips and the two diagonal grips produced. Every grip carries this value as Tag2, and
        /// MoveGrips stops when a grip's Tag2 differs.
        /// </summary>
        public string SPJType;
        /// <summary>
        /// Kept as a long but stored in XData as a string (group 1000) and read back with
        /// long.Parse.
        /// </summary>
        public long BanSign;
        public string BZ;
        /// <summary>
        /// Offset of the label texts and the 标号 grip along the bar from its midpoint; MoveGrips
        /// keeps it within ±Length/2.
        /// </summary>
        public int Position;
        /// <summary>
        /// Comma-separated text setting passed to la.ZiGao to build textStyles; GetGrips parses its
        /// first item, or its third when there are three, as an integer offset.
        /// </summary>
        public string ZG;
        /// <summary>
        /// Joint template stored alone at XData index 22 packed into a Point3d; InitJietou replaces
        /// it for long bars.
        /// </summary>
        public Jietou JieTou;
        /// <summary>
        /// Joints along the bar in order from startPoint. Each Distance is measured from the near
        /// end of the previous joint (or from the start extended by leftExtraLength) to the far end
        /// of this joint. Drawing, hit tests and the table all walk the list with that rule.
        /// </summary>
        public List<Jietou> JieTous;
        /// <summary>
        /// leftTexts through leftExtraLength (and the right-hand set) are derived only by
        /// SetEndData from Zwz/LDbJT: segment texts and lengths, hook angle, end type 0–4 and the
        /// extra length added to the bar.
        /// </summary>
        internal string[] leftTexts;
        internal int[] leftLengths;
        internal int leftAngle;
        internal int leftEndType;
        internal double leftExtraLength;
        internal string[] rightTexts;
        internal int[] rightLengths;
        internal int rightAngle;
        internal int rightEndType;
        internal double rightExtraLength;
        internal string auxText1;
        internal int auxValue1;
        internal int flangeSign;
        internal string auxText2;
        internal int auxValue2;
        internal int auxValue3;
        /// <summary>
        /// Starts at 1; above 1 the table count gains an "(x" group suffix.
        /// </summary>
        internal int groupCount;
        /// <summary>
        /// Set when "fendanix" appears in CD, Zwz or Ywz; IsSameAs then also requires equal SL.
        /// </summary>
        internal bool isSpecialMark;
        /// <summary>
        /// Result flag of MoveGrips; it is true after every completed call that reaches the end of
        /// that method.
        /// </summary>
        internal bool isModified;
        internal bool keepOnStretch;
        internal Point3d referencePoint;
        /// <summary>
        /// Text styles from la.ZiGao(ZG): index 0 draws BH, 1 the count/spec text and its offset, 2
        /// the length texts, 3 the angle texts produced during explode.
        /// </summary>
        internal TextStyle[] textStyles;
        /// <summary>
        /// Static, so all shapes share it: the version warning box is shown at most three times per
        /// process however many newer shapes are read.
        /// </summary>
        private static int versionWarningCount;
        // Sort keys and state of the renumbering (ToolCenter) and material-table export (ETreeView).
        public int JointDistance;
        public bool Exported;
        public int TDH;
        public int FirstLayer;
        public int SecondLayer;
        public double Angle;
        public int SC;
        public int BreakHeight;

        /// <summary>
        /// Every constructor sets the same defaults: empty strings so Length checks and
        /// concatenations work, Qbj 50, QZ 5, groupCount 1, an empty joint list, and ZG copied from
        /// the current menu setting at construction time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SteelShape()
        {
            this.currentVersion = 9;
            this.BH = "";
            this.JbZj = new GangJinS();
            this.Zwz = "";
            this.Ywz = "";
            this.LDbJT = "";
            this.RDbJT = "";
            this.Qbj = 50;
            this.QZ = 5;
            this.CD = "";
            this.SPJType = "";
            this.BZ = "";
            this.ZG = agc.Current.ZG.ZG;
            this.JieTous = new List<Jietou>();
            this.auxText1 = "";
            this.auxText2 = "";
            this.groupCount = 1;
        }

        /// <summary>
        /// Builds the shape from a 2D segment; end types stay 0 and the end arrays stay null until
        /// SetEndData runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SteelShape(LineSegment2d L2d)
        {
            this.currentVersion = 9;
            this.BH = "";
            this.JbZj = new GangJinS();
            this.Zwz = "";
            this.Ywz = "";
            this.LDbJT = "";
            this.RDbJT = "";
            this.Qbj = 50;
            this.QZ = 5;
            this.CD = "";
            this.SPJType = "";
            this.BZ = "";
            this.ZG = agc.Current.ZG.ZG;
            this.JieTous = new List<Jietou>();
            this.auxText1 = "";
            this.auxText2 = "";
            this.groupCount = 1;
            this.startPoint = zy.ToPoint3d(L2d.StartPoint);
            this.endPoint = zy.ToPoint3d(L2d.EndPoint);
        }

        /// <summary>
        /// With is3d false the Z of both points is forced to 0, so lengths and directions are
        /// measured in plan; CloneSteel relies on this form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SteelShape(Point3d spt, Point3d ept, bool is3d = false)
        {
            this.currentVersion = 9;
            this.BH = "";
            this.JbZj = new GangJinS();
            this.Zwz = "";
            this.Ywz = "";
            this.LDbJT = "";
            this.RDbJT = "";
            this.Qbj = 50;
            this.QZ = 5;
            this.CD = "";
            this.SPJType = "";
            this.BZ = "";
            this.ZG = agc.Current.ZG.ZG;
            this.JieTous = new List<Jietou>();
            this.auxText1 = "";
            this.auxText2 = "";
            this.groupCount = 1;
            this.startPoint = new Point3d(spt.X, spt.Y, is3d ? spt.Z : 0.0);
            this.endPoint = new Point3d(ept.X, ept.Y, is3d ? ept.Z : 0.0);
        }

        /// <summary>
        /// Reads a shape back from a drawing Line and its XData. Joints are loaded as stored
        /// (isComputeJT false) rather than recomputed. Any exception, such as a cast on a malformed
        /// buffer, is written to the editor instead of thrown, so the object is still created with
        /// whatever fields were set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SteelShape(Line line, TypedValue[] xData)
        {
            this.currentVersion = 9;
            this.BH = "";
            this.JbZj = new GangJinS();
            this.Zwz = "";
            this.Ywz = "";
            this.LDbJT = "";
            this.RDbJT = "";
            this.Qbj = 50;
            this.QZ = 5;
            this.CD = "";
            this.SPJType = "";
            this.BZ = "";
            this.ZG = agc.Current.ZG.ZG;
            this.JieTous = new List<Jietou>();
            this.auxText1 = "";
            this.auxText2 = "";
            this.groupCount = 1;
            try
            {
                this.sourceLine = line;
                // A NaN endpoint leaves the points, ShapeType and all XData fields at their
                // defaults.
                if (!double.IsNaN(((Curve)line).StartPoint.X) && !double.IsNaN(((Curve)line).EndPoint.X))
                {
                    this.startPoint = ((Curve)line).StartPoint;
                    this.endPoint = ((Curve)line).EndPoint;
                    // Index 1 holds the 1070 ShapeType written second by SaveXData.
                    this.ShapeType = (short)xData[1].Value;
                    this.GetXData(xData, false);
                }
            }
            catch (Exception ex)
            {
                la.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Distance between the two points rounded to a whole number; every length text, InitJietou
        /// and the table use this rounded value.
        /// </summary>
        public double Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Math.Round((this.endPoint - this.startPoint).Length);
            }
        }

        /// <summary>
        /// Unit direction from startPoint to endPoint.
        /// </summary>
        public Vector3d Normal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (this.endPoint - this.startPoint).GetNormal();
            }
        }

        /// <summary>
        /// 以钢架线为基准设置对角线
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetDiagonal(Point3d a, Point3d b)
        {
            // Builds a line perpendicular to the bar through the point 67% of the way along it,
            // then projects a and b onto that line. E.g. bar (0,0)→(1000,0), a=(100,300):
            // pointOnCurve is (670,0), the perpendicular is (0,1), so Bjfw_s becomes (670,300).
            // Length must already reflect the final start and end points.
            Vector3d vector3d1 = (this.endPoint - this.startPoint).GetNormal();
            Vector3d vector3d2 = vector3d1.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);
            Point3d pointOnCurve = this.startPoint + this.Length * 0.67 * vector3d1;
            this.Bjfw_s = this.GetPerpendicularPoint(a, pointOnCurve, vector3d2);
            this.Bjfw_e = this.GetPerpendicularPoint(b, pointOnCurve, vector3d2);
        }

        /// <summary>
        /// 计算垂点
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="pointOnCurve"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Point3d GetPerpendicularPoint(Point3d pt, Point3d pointOnCurve, Vector3d v)
        {
            // Projects pt onto the line through pointOnCurve along v using only X and Y; v must be
            // unit length because the dot product is not divided by its length. E.g. pointOnCurve
            // (670,0), v (0,1), pt (100,300): dot = 300, result (670,300).
            Vector3d vector3d = pt - pointOnCurve;
            Vector3d vector = (v.X * vector3d.X + v.Y * vector3d.Y) * v;
            return pointOnCurve + vector;
        }

        /// <summary>
        /// 保存钢架线的xdata数据
        /// </summary>
        /// <param name="bs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveXData(List<TypedValue> bs)
        {
            // The order here fixes the index layout ReadCurrentXData expects: 0 app name, 1
            // ShapeType, 2 version, 3 BH, 4 JbZj, 5 Zwz, 6 Ywz, 7 LDbJT, 8 RDbJT, 9 JYB, 10–11
            // Bjfw, 12 Qbj, 13 SL, 14 SL1, 15 QZ, 16 CD, 17 BZ, 18 SPJType, 19 BanSign, 20
            // Position, 21 ZG, 22 JieTou, then joint pairs from 23. Reordering breaks reading of
            // saved drawings.
            bs.Add(new TypedValue(1001, AutoDraw.AppName));
            bs.Add(new TypedValue(1070, this.ShapeType));
            bs.Add(new TypedValue(1070, this.currentVersion));
            bs.Add(new TypedValue(1000, this.BH));
            bs.Add(new TypedValue(1000, this.JbZj.ToString()));
            bs.Add(new TypedValue(1000, this.Zwz));
            bs.Add(new TypedValue(1000, this.Ywz));
            bs.Add(new TypedValue(1000, this.LDbJT));
            bs.Add(new TypedValue(1000, this.RDbJT));
            bs.Add(new TypedValue(1010, this.JYB));
            bs.Add(new TypedValue(1010, this.Bjfw_s));
            bs.Add(new TypedValue(1010, this.Bjfw_e));
            bs.Add(new TypedValue(1071, this.Qbj));
            bs.Add(new TypedValue(1071, this.SL));
            bs.Add(new TypedValue(1071, this.SL1));
            bs.Add(new TypedValue(1071, this.QZ));
            bs.Add(new TypedValue(1000, this.CD));
            bs.Add(new TypedValue(1000, this.BZ));
            bs.Add(new TypedValue(1000, this.SPJType));
            // BanSign is a long, so it is stored as text and parsed back with long.Parse.
            bs.Add(new TypedValue(1000, this.BanSign.ToString()));
            bs.Add(new TypedValue(1071, this.Position));
            bs.Add(new TypedValue(1000, this.ZG));
            // The template joint is packed into a point: X = type as a byte, Y = length, Z =
            // Distance; its Distance2 is not stored and is read back with 0.
            bs.Add(new TypedValue(1010, new Point3d((double)(byte)this.JieTou.Type, (double)this.JieTou.Length, (double)this.JieTou.Distance)));
            // With no joints the buffer ends at index 22, which ReadCurrentXData treats as "no
            // joint list".
            if (this.JieTous.Count <= 0)
                return;
            foreach (Jietou jieTou in this.JieTous)
            {
                // Each joint takes two entries, a packed point and its Distance2; the reader steps
                // by two and stops at the first entry that is not a Point3d.
                bs.Add(new TypedValue(1010, new Point3d((double)(byte)jieTou.Type, (double)jieTou.Length, (double)jieTou.Distance)));
                bs.Add(new TypedValue(1071, jieTou.Distance2));
            }
        }

        /// <summary>
        /// Dispatches on the stored version: below 7 nothing is read; 7–8 use the legacy layout; 9
        /// up to currentVersion use ReadCurrentXData; anything newer shows a warning and leaves
        /// defaults. After reading, ZG, textStyles and the joints are settled. Failures show a
        /// message box listing the main fields instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetXData(TypedValue[] xData, bool isComputeJT = true)
        {
            try
            {
                this.Version = (short)xData[2].Value;
                if (this.Version < 7)
                    return;
                if (this.Version > 8)
                {
                    // A newer format cannot be laid out safely, so the shape keeps its defaults
                    // rather than reading shifted indices.
                    if (this.Version > this.currentVersion)
                    {
                        if (versionWarningCount < 3)
                        {
                            MessageBox.Show("图纸数据版本高于当前程序版本，请升级程序", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            ++versionWarningCount;
                        }
                        return;
                    }
                    this.ReadCurrentXData(xData);
                }
                else
                {
                    // Legacy layout: SL sits at 4 and JbZj at 5. The hook geometry is packed in
                    // points at 6/7 and 10/11 with texts at 8/9, and SetLegacyEndText rebuilds Zwz
                    // and Ywz from them.
                    this.BH = (string)xData[3].Value;
                    this.SL = (int)xData[4].Value;
                    this.JbZj = new GangJinS((string)xData[5].Value);
                    this.SetLegacyEndText((Point3d)xData[6].Value, (Point3d)xData[10].Value, (string)xData[8].Value, true);
                    this.SetLegacyEndText((Point3d)xData[7].Value, (Point3d)xData[11].Value, (string)xData[9].Value, false);
                    this.Position = (int)xData[12].Value;
                    this.ZG = (string)xData[13].Value;
                    this.EndLength = (int)xData[14].Value;
                    this.LDbJT = (string)xData[15].Value;
                    this.RDbJT = (string)xData[16].Value;
                    // SetEndData re-parses the texts SetLegacyEndText just produced so the per-end
                    // arrays, angles and extra lengths exist; JbZj was already read at index 5,
                    // which SetEndData needs.
                    this.SetEndData(this.Zwz, this.LDbJT, true);
                    this.SetEndData(this.Ywz, this.RDbJT, false);
                    // When the parsed left hook has a negative angle and LDbJT matches one of the
                    // two patterns, a single "-" is put in front; the first-character check stops
                    // a second "-" on a repeated load.
                    if (this.leftAngle < 0 && Regex.IsMatch(this.LDbJT, "b\\-[0-9]{1,3}$|dpgj\\-[0,9]{1,3}$") && this.LDbJT[0] != '-')
                        this.LDbJT = "-" + this.LDbJT;
                    if (this.rightAngle < 0 && Regex.IsMatch(this.RDbJT, "b\\-[0-9]{1,3}$|dpgj\\-[0,9]{1,3}$") && this.RDbJT[0] != '-')
                        this.RDbJT = "-" + this.RDbJT;
                    this.CD = (string)xData[17].Value;
                    this.SPJType = (string)xData[18].Value;
                    this.SL1 = (int)xData[19].Value;
                    this.JieTou = new Jietou((Point3d)xData[20].Value, 0);
                    if (this.CD.Contains("fendanix"))
                        this.isSpecialMark = true;
                    // Fields 21–26 exist only in longer legacy buffers; shorter ones keep the
                    // constructor defaults for Bjfw, Qbj, BZ, BanSign and QZ.
                    if (this.Version > 6 && xData.Length > 21)
                    {
                        this.Bjfw_s = (Point3d)xData[21].Value;
                        this.Bjfw_e = (Point3d)xData[22].Value;
                        this.Qbj = (int)xData[23].Value;
                        this.BZ = (string)xData[24].Value;
                        // BanSign is present only from version 8; version 7 data gets 0.
                        this.BanSign = this.Version <= 7 ? 0L : long.Parse((string)xData[25].Value);
                        this.QZ = (int)xData[26].Value;
                        if (xData.Length > 27)
                        {
                            this.JieTous.Clear();
                            // The legacy joint pairs start at index 27, four later than in the
                            // current layout.
                            for (int index = 27; index < xData.Length; index += 2)
                            {
                                if (xData[index].Value.GetType() != typeof(Point3d))
                                    break;
                                this.JieTous.Add(new Jietou((Point3d)xData[index].Value, (int)xData[index + 1].Value));
                            }
                        }
                    }
                }
                // An empty ZG is replaced with a fixed default so la.ZiGao receives a value.
                if (this.ZG.Length == 0)
                    this.ZG = "font7";
                this.textStyles = la.ZiGao(this.ZG);
                // Shapes with JbZj.zj2 > 0 carry no joints; otherwise joints are recomputed by
                // Jietou.ComputeJt only when the caller asks, and the Line constructor asks not
                // to.
                if (this.JbZj.zj2 > 0)
                    this.JieTous.Clear();
                else if (isComputeJT)
                    Jietou.ComputeJt(this, false, false);
            }
            catch (Exception ex)
            {
                // Lists key fields with the message so the failing shape can be found in the
                // drawing.
                MessageBox.Show(ex.Message + "/r/nBH-" + this.Zwz + "/r/nzjbj-" + this.LDbJT + "/r/nYBH-" + this.Ywz + "/r/nYbj-" + this.RDbJT + "/r/nbH-" + this.BH + "/r/nZD-" + this.SL.ToString() + "/r/nX-" + Math.Round(this.startPoint.X).ToString() + "/r/nY-" + Math.Round(this.startPoint.Y).ToString() + "/r/nL-" + this.Length.ToString());
            }
        }

        /// <summary>
        /// Reads the version 9 layout written by SaveXData. There is no length check before index
        /// 22, so a short buffer throws and lands in GetXData's catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadCurrentXData(TypedValue[] xData)
        {
            this.BH = (string)xData[3].Value;
            this.JbZj = new GangJinS((string)xData[4].Value);
            this.Zwz = (string)xData[5].Value;
            this.Ywz = (string)xData[6].Value;
            this.LDbJT = (string)xData[7].Value;
            this.RDbJT = (string)xData[8].Value;
            // Parsing the end texts here works because JbZj was assigned two lines earlier;
            // SetEndData reads its zj and zj1.
            this.SetEndData(this.Zwz, this.LDbJT, true);
            this.SetEndData(this.Ywz, this.RDbJT, false);
            this.JYB = (Point3d)xData[9].Value;
            this.Bjfw_s = (Point3d)xData[10].Value;
            this.Bjfw_e = (Point3d)xData[11].Value;
            this.Qbj = (int)xData[12].Value;
            this.SL = (int)xData[13].Value;
            this.SL1 = (int)xData[14].Value;
            this.QZ = (int)xData[15].Value;
            this.CD = (string)xData[16].Value;
            // "fendanix" in any of the three texts marks the shape. When CD is a range "a~b",
            // EndLength becomes |a−b|: "1200~1500" gives 300. Non-numeric parts make int.Parse
            // throw.
            if (this.CD.Contains("fendanix") || this.Zwz.Contains("fendanix") || this.Ywz.Contains("fendanix"))
            {
                this.isSpecialMark = true;
                if (this.CD.Contains("~"))
                {
                    string[] strArray = this.CD.Split('~');
                    this.EndLength = Math.Abs(int.Parse(strArray[0]) - int.Parse(strArray[1]));
                }
            }
            this.BZ = (string)xData[17].Value;
            this.SPJType = (string)xData[18].Value;
            this.BanSign = long.Parse((string)xData[19].Value);
            this.Position = (int)xData[20].Value;
            this.ZG = (string)xData[21].Value;
            this.JieTou = new Jietou((Point3d)xData[22].Value, 0);
            // Exactly 23 entries means no joint list; the stored JieTous are then left as they
            // were.
            if (xData.Length <= 23)
                return;
            this.JieTous.Clear();
            for (int index = 23; index < xData.Length; index += 2)
            {
                if (xData[index].Value.GetType() != typeof(Point3d))
                    break;
                this.JieTous.Add(new Jietou((Point3d)xData[index].Value, (int)xData[index + 1].Value));
            }
        }

        /// <summary>
        /// Parses an end text into segments and stores them for one side (left when isZBj). It
        /// strips a trailing "-xx123-" style suffix, splits on "~" and "+", and gives up when there
        /// are more than four parts. It then sums the segment lengths plus la.GetKoujian
        /// deductions, scaled by JbZj.zj1, into the side's extra length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetEndData(string str, string bJt, bool isZBj)
        {
            // The side's derived fields are reset first so a short or rejected text leaves end
            // type 0 and null arrays rather than stale values.
            if (isZBj)
            {
                this.Zwz = str;
                this.LDbJT = bJt;
                this.leftTexts = null;
                this.leftLengths = null;
                this.leftAngle = 0;
                this.leftEndType = 0;
                this.leftExtraLength = 0.0;
            }
            else
            {
                this.Ywz = str;
                this.RDbJT = bJt;
                this.rightTexts = null;
                this.rightLengths = null;
                this.rightAngle = 0;
                this.rightEndType = 0;
                this.rightExtraLength = 0.0;
            }
            float num1 = 0.0f;
            // Texts of one character or less skip parsing; only the LDbJT/RDbJT deduction below
            // can still add extra length.
            if (str.Length > 1)
            {
                str = Regex.Replace(str, "-[a-z]{2}[0-9]{3}-$", "");
                string[] strArray = str.Split(new string[2]
                {
          "~",
          "+"
                }, StringSplitOptions.RemoveEmptyEntries);
                // More than four parts returns early, so the side keeps end type 0, null arrays
                // and zero extra length, and the LDbJT/RDbJT deduction is skipped too.
                if (strArray.Length > 4)
                    return;
                int start = 1;
                int angle;
                // A numeric first part is the hook angle only when at least one more part follows.
                // Otherwise the angle is 90, or −90 when the first part starts with "-", and every
                // part is a segment. E.g. "-250": one part, angle −90, segment "250" with length
                // 250.
                if (strArray.Length < 2 || !int.TryParse(strArray[0], out angle))
                {
                    int num3 = 1;
                    if (strArray[0].Length > 1 && strArray[0][0] == '-')
                    {
                        strArray[0] = strArray[0].Substring(1);
                        num3 = -1;
                    }
                    angle = 90 * num3;
                    start = 0;
                }
                int[] numArray = new int[strArray.Length - start];
                string[] strArray1 = new string[strArray.Length - start];
                int index1 = 0;
                for (int index2 = start; index2 < strArray.Length; ++index2)
                {
                    if (strArray[index2].Length > 0)
                    {
                        // Pure digits give the segment length. "js-" texts are evaluated by
                        // la.CalcByJs after "js-" is replaced with JbZj.zj. Any other text keeps
                        // length 0 but is still stored as the segment's text.
                        if (Regex.IsMatch(strArray[index2], "^[0-9]{1,9}$"))
                        {
                            numArray[index1] = int.Parse(strArray[index2]);
                        }
                        else if (Regex.IsMatch(strArray[index2], "^[0-9]{1,3}~[0-9]{1,3}$"))
                        {
                            string[] strArray2 = strArray[index2].Split('~');
                            numArray[index1] = (int.Parse(strArray2[0]) + int.Parse(strArray2[1])) / 2;
                        }
                        else if (Regex.IsMatch(strArray[index2], "^js-[0-9~js]{2,}$"))
                            numArray[index1] = (int)la.CalcByJs(strArray[index2].Replace("js-", this.JbZj.zj));
                        // The stored text drops one leading "-" so labels show the bare value.
                        strArray1[index1] = strArray[index2][0] != '-' ? strArray[index2] : strArray[index2].Substring(1);
                    }
                    ++index1;
                }
                if (isZBj)
                {
                    this.leftLengths = new int[numArray.Length];
                    this.leftTexts = new string[numArray.Length];
                    for (int index2 = 0; index2 < numArray.Length; ++index2)
                    {
                        this.leftTexts[index2] = strArray1[index2];
                        this.leftLengths[index2] = numArray[index2];
                        // Extra length starts as the sum of absolute segment lengths; e.g.
                        // "135~300~100" gives angle 135, lengths [300,100] and 400 before
                        // deductions.
                        this.leftExtraLength += (double)Math.Abs(numArray[index2]);
                    }
                    this.leftAngle = angle;
                    // End type follows the segment count. One segment gives 1 at ±90°, 2 for 4° <
                    // |angle| ≤ 135°, and otherwise stays 0. Two segments give 3, three give 4,
                    // and four (only possible without a leading angle) give 0.
                    if (numArray.Length == 1)
                    {
                        if (Math.Abs(angle) == 90)
                            this.leftEndType = 1;
                        else if (Math.Abs(angle) <= 135 && Math.Abs(angle) > 4)
                            this.leftEndType = 2;
                    }
                    else if (numArray.Length == 2)
                        this.leftEndType = 3;
                    else if (numArray.Length == 3)
                        this.leftEndType = 4;
                }
                else
                {
                    this.rightLengths = new int[numArray.Length];
                    this.rightTexts = new string[numArray.Length];
                    for (int index2 = 0; index2 < numArray.Length; ++index2)
                    {
                        this.rightTexts[index2] = strArray1[index2];
                        this.rightLengths[index2] = numArray[index2];
                        this.rightExtraLength += (double)Math.Abs(numArray[index2]);
                    }
                    this.rightAngle = angle;
                    // The right side has no angle range check: one segment gives 1 at exactly ±90°
                    // and 2 for any other angle.
                    if (numArray.Length == 1)
                        this.rightEndType = Math.Abs(angle) != 90 ? 2 : 1;
                    else if (numArray.Length == 2)
                        this.rightEndType = 3;
                    else if (numArray.Length == 3)
                        this.rightEndType = 4;
                }
                // Deduction for the hook angle; with two segments and a second segment under 10
                // the supplement angle's deduction is added, otherwise the first deduction is
                // doubled. A non-zero third segment adds the 90° deduction.
                num1 = la.GetKoujian((float)Math.Abs(angle));
                if (numArray.Length > 1)
                {
                    num1 = numArray.Length == 2 && numArray[1] < 10 ? num1 + la.GetKoujian((float)(180 - Math.Abs(angle))) : num1 + num1;
                    if (numArray.Length == 3 && numArray[2] != 0)
                        num1 += la.GetKoujian(90f);
                }
            }
            int num2;
            // When the LDbJT/RDbJT text begins with at least two digit, "s" or "~" characters and
            // with an integer, that integer's absolute value adds its la.GetKoujian deduction plus
            // 3 for 180 and 10 for anything else.
            if (Regex.IsMatch(bJt, "^[0-9s1-9~]{2,}") && int.TryParse(Regex.Match(bJt, "^[0-9]+").Value, out num2))
            {
                num2 = Math.Abs(num2);
                num1 += la.GetKoujian((float)num2) + (num2 == 180 ? 3 : 10);
            }
            // The accumulated deduction is multiplied by JbZj.zj1 before being added, so a zero
            // zj1 adds nothing beyond the segment sum.
            if (isZBj)
                this.leftExtraLength += (double)num1 * (double)this.JbZj.zj1;
            else
                this.rightExtraLength += (double)num1 * (double)this.JbZj.zj1;
        }

        /// <summary>
        /// Rebuilds an end text for version 7–8 data from two packed points. A stored string longer
        /// than two characters wins, with a leading space when s.X is negative. Otherwise the
        /// integer parts are joined, e.g. s=(135,300,0), e=(0,100,0) gives "135 300*100". When no
        /// case applies a fixed default text is used. Only Zwz or Ywz is set; the caller parses it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetLegacyEndText(Point3d s, Point3d e, string str, bool isZBj)
        {
            string s1 = "font3";
            if (str.Length > 2)
            {
                s1 = (s.X < 0.0 ? " " : "") + str;
            }
            else if (s.Z != 0.0)
            {
                if (e.Y != 0.0)
                    s1 = (int)s.X + " " + (int)s.Y + "*" + (int)e.Y + "p" + (int)s.Z;
                else
                    s1 = (int)s.X + " " + (int)s.Y + "p" + (int)s.Z;
            }
            else if (s.Y != 0.0 && s.Z == 0.0)
            {
                if (e.Y != 0.0)
                    s1 = (int)s.X + " " + (int)s.Y + "*" + (int)e.Y;
                else
                    s1 = (int)s.X + " " + (int)s.Y;
            }
            else if (s.X != 0.0 && s.Y == 0.0)
            {
                if (e.X != 0.0)
                    s1 = (int)s.X + " " + (int)e.X;
                else
                    s1 = s.X.ToString("###");
            }
            if (isZBj)
                this.Zwz = s1;
            else
                this.Ywz = s1;
        }

        /// <summary>
        /// Returns a Line carrying the current state as freshly built XData. With newLine false and
        /// a source line present, that same entity is edited, so callers wrap this in a transaction
        /// and commit. colorID −2 keeps the colour, −1 steps to the next colour in a cycle, and any
        /// value ≥ 0 is used as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line GetLine(bool newLine, int colorID = -2)
        {
            Line l = this.sourceLine;
            if (l == null || newLine)
                l = new Line(this.startPoint, this.endPoint);
            else
            {
                // Endpoints are only rewritten when they drifted more than 4 units, so small
                // numeric differences leave the entity geometry untouched.
                if (((Curve)l).StartPoint.DistanceTo(this.startPoint) > 4.0)
                    ((Curve)l).StartPoint = this.startPoint;
                if (((Curve)l).EndPoint.DistanceTo(this.endPoint) > 4.0)
                    ((Curve)l).EndPoint = this.endPoint;
            }
            if (colorID == -1)
            {
                // Next colour in the cycle from ColorIndex mod 7: 0–3 go up by one, 4 and 5 both
                // go to 6 (5 is skipped), and 6 goes to 1. E.g. ColorIndex 4 gives 6.
                int index = ((Entity)l).ColorIndex % 7;
                int num = index <= 5 ? (index != 4 ? index + 1 : index + 2) : index - 5;
                colorID = num;
            }
            List<TypedValue> bs = new List<TypedValue>();
            this.SaveXData(bs);
            ((DBObject)l).XData = new ResultBuffer(bs.ToArray());
            // Colour is changed only when the menu allows it. The cycle colour applies in 循环色
            // mode; any other allowed case takes the database's current colour.
            if (colorID > -2 && cadQ.Current.IsChangeColor != IsChangeColor.不改变)
            {
                if (colorID > -1 && cadQ.Current.IsChangeColor == IsChangeColor.循环色)
                    ((Entity)l).ColorIndex = colorID;
                else
                    ((Entity)l).Color = la.WorkingDocument.Database.Cecolor;
            }
            return l;
        }

        /// <summary>
        /// 设置钢架线的xdata属性
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetXData()
        {
            // Fills the shape from the current menu settings for a new bar. Order matters: JbZj is
            // set before the ends are trimmed with expressions that use zj, before SetEndData, and
            // before InitJietou reads the trimmed Length.
            this.ShapeType = (short)1;
            if (agc.Current.Bh != "")
                this.BH = agc.Current.Bh.Replace("YBH^", "").Replace("ZBH^", "");
            this.JbZj = new GangJinS(agc.Current.Ggjj);
            // A count inside the spec text is moved into SL and cleared from JbZj so it is held
            // only once.
            if (this.JbZj.gs > 0)
            {
                this.SL = this.JbZj.gs;
                this.JbZj.gs = 0;
            }
            // BHC shortens the bar at both ends along its direction: the first comma item trims
            // the start; the second, if present, trims the end, otherwise the first value is used
            // for both. "0zj" is replaced by JbZj.zj before la.CalcByJs evaluates it.
            if (agc.Current.BHC.Length > 0)
            {
                Vector3d normal = (this.endPoint - this.startPoint).GetNormal();
                string[] strArray = agc.Current.BHC.Split(',');
                int num = (int)la.CalcByJs(Regex.Replace(strArray[0], "0zj", this.JbZj.zj));
                this.startPoint += normal * (double)num;
                if (strArray.Length > 1)
                    num = (int)la.CalcByJs(Regex.Replace(strArray[1], "0zj", this.JbZj.zj));
                this.endPoint = this.endPoint + -normal * (double)num;
            }
            this.Qbj = la.QiBuJu(agc.Current.QBJ, this.JbZj.jj1);
            this.Zwz = agc.Current.Zwz;
            this.Ywz = agc.Current.Ywz;
            this.LDbJT = agc.Current.LDbJT;
            this.RDbJT = agc.Current.RDbJT;
            // End texts of one character or less are not parsed, so those sides keep end type 0
            // and null arrays.
            if (this.Zwz.Length > 1)
                this.SetEndData(this.Zwz, this.LDbJT, true);
            if (this.Ywz.Length > 1)
                this.SetEndData(this.Ywz, this.RDbJT, false);
            if (this.JbZj.jj1 > 0)
                this.BZ = "方钢管壁厚 " + this.JbZj.jj1.ToString();
            this.InitJietou(this.Length, false);
        }

        /// <summary>
        /// 设置分布筋的XData
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFenBuJinXData(Ban_FenBuJin fenBu, string fw)
        {
            // Fills the shape from a distribution-bar object; fw "正" selects the QZ_FBJ setting,
            // anything else QZ_WDJ.
            this.ShapeType = (short)1;
            this.BH = fenBu.BianHao;
            fenBu.GangJinZhiJu.CopyTo(this.JbZj);
            this.Qbj = fenBu.QiBuJu;
            if (fw == "正")
                this.QZ = EBan.Current.QZ_FBJ;
            else
                this.QZ = EBan.Current.QZ_WDJ;
            this.BZ = "方钢管壁厚 " + this.JbZj.jj1.ToString();
            this.InitJietou(this.Length, false);
        }

        /// <summary>
        /// 设置法兰XData
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFaBanXData(GJLine fb, int bh)
        {
            // Fills a flange-type shape (ShapeType 6) from a GJLine. MiddleSign −1000 gets the
            // fixed BH "法兰"; otherwise BH is "YBH" or "ZBH" by axleNumber plus the given number.
            // SL is at least 1. Unless the menu mode is 规格, the menu's end texts replace the
            // line's own marks.
            this.ShapeType = (short)6;
            this.startPoint = fb.StartPoint3d;
            this.endPoint = fb.EndPoint3d;
            if (fb.MiddleSign == -1000)
            {
                this.flangeSign = fb.MiddleSign;
                this.BH = "法兰";
            }
            else
                this.BH = (fb.axleNumber != 0 ? "YBH" : "ZBH") + bh.ToString();
            this.JbZj = fb.GangJin;
            this.SL = Math.Max(fb.RightSign, 1);
            this.CD = fb.ConfigText;
            this.BZ = "方钢管壁厚 " + this.JbZj.jj1.ToString();
            this.Qbj = fb.OffsetX;
            string strZbj = fb.LeftMark;
            string str2 = fb.RightMark;
            if (EFaBan.Current.WGMS_SC != WGMS.规格)
            {
                strZbj = EFaBan.Current.ZWG_FB;
                str2 = EFaBan.Current.YWG_FB;
            }
            // Empty LDbJT/RDbJT texts are passed, so only the hook segments and angle contribute
            // extra length.
            if (strZbj.Length > 1)
                this.SetEndData(strZbj, "", true);
            if (str2.Length > 1)
                this.SetEndData(str2, "", false);
            this.InitJietou(this.Length, false);
        }

        /// <summary>
        /// Fills a wall bar for type 1, 2 or 3 (a value outside that range throws at the BZ line).
        /// The entry for the type picks SPJType from one of two name lists depending on whether
        /// SpjIns equals SpjOut. It replaces JbZj only when the matching spec contains "js-"; WGFS
        /// 2 forces SPJType to "横伸".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetQiangXData(int type, Q_SPJ spj)
        {
            this.BH = "";
            this.ShapeType = (short)1;
            string[] strArray1 = new string[3]
            {
        Q_SPJType.Secondary.GetEnumDescription(),
        Q_SPJType.Main.GetEnumDescription(),
        Q_SPJType.Serration.GetEnumDescription()
            };
            string[] strArray2 = new string[3]
            {
        "再穿杆",
        "槽钢壁厚",
        "高压再穿杆"
            };
            string[] strArray3 = new string[3]
            {
        spj.SpjIns,
        spj.SpjMid,
        spj.SpjOut
            };
            for (int index = 1; index < 4; ++index)
            {
                if (type == index)
                {
                    if (spj.SpjIns != spj.SpjOut)
                        this.SPJType = strArray2[index - 1];
                    else
                        this.SPJType = strArray1[index - 1];
                    if (!strArray3[index - 1].Contains("js-"))
                        break;
                    this.JbZj = new GangJinS(strArray3[index - 1]);
                    break;
                }
            }
            if (spj.WGFS == 2)
                this.SPJType = "横伸";
            string dbwz = EQiangMenu.Current.DBwz;
            string str1 = EQiangMenu.Current.ZJwz;
            // WGFS 0 uses the base-plate text for both ends unless it is "无底板": type 1 prefixes
            // "-p20", type 3 uses it plain, and type 2 is handled after this block.
            if (spj.WGFS == 0)
            {
                if (dbwz != "无底板")
                {
                    if (type == 1)
                        this.Zwz = this.Ywz = "-p20" + dbwz;
                    else if (type == 3)
                        this.Zwz = this.Ywz = dbwz;
                }
            }
            else if (spj.WGFS == 1)
            {
                // For WGFS 1, each end uses its side value: A for type 1, B for type 3. A negative
                // value adds "-p20". A magnitude of at most 1 takes the ZJwz text, a larger one
                // the value built from Lae: "150*90" gives round(150·0.8) = "120*60", and a Lae
                // without "*" falls back to ZJwz. An end with A < 0 and B > 0 takes the base-plate
                // text instead.
                string[] strArray4 = EMenu.Current.Lae.Split('*');
                string str2 = strArray4.Length <= 1 ? str1 : Math.Round(int.Parse(strArray4[0]) * 0.8).ToString() + "*60";
                if (type == 1)
                {
                    if (spj.StartSideA < 0 && spj.StartSideB > 0)
                        this.Zwz = (spj.StartSideA >= 0 || !(dbwz != "") ? "" : "-p20") + dbwz;
                    else
                        this.Zwz = (spj.StartSideA >= 0 ? "" : "-p20") + (Math.Abs(spj.StartSideA) <= 1 ? str1 : str2);
                    if (spj.EndSideA < 0 && spj.EndSideB > 0)
                        this.Ywz = (spj.EndSideA >= 0 || !(dbwz != "") ? "" : "-p20") + dbwz;
                    else
                        this.Ywz = (spj.EndSideA >= 0 ? "" : "-p20") + (Math.Abs(spj.EndSideA) <= 1 ? str1 : str2);
                }
                else if (type == 3)
                {
                    if (spj.StartSideA < 0 && spj.StartSideB > 0)
                        this.Zwz = (spj.StartSideB >= 0 || !(dbwz != "") ? "" : "-p20") + dbwz;
                    else
                        this.Zwz = (spj.StartSideB >= 0 ? "" : "-p20") + (Math.Abs(spj.StartSideB) <= 1 ? str1 : str2);
                    if (spj.EndSideA < 0 && spj.EndSideB > 0)
                        this.Ywz = (spj.EndSideB >= 0 || !(dbwz != "") ? "" : "-p20") + dbwz;
                    else
                        this.Ywz = (spj.EndSideB >= 0 ? "" : "-p20") + (Math.Abs(spj.EndSideB) <= 1 ? str1 : str2);
                }
            }
            if (type == 2 && dbwz != "无底板")
                this.Zwz = this.Ywz = "-p20" + dbwz;
            // Count from storey height: (CengGao − SPJzb − 50) / jj1 + 2.001 − Gssr, truncated.
            // E.g. 3000, 200, jj1 150, Gssr 0: 2750/150 = 18.33, plus 2.001 gives 20.33, so SL =
            // 20. Type 2 with more than three rows multiplies by Paishu − 2.
            this.SL = (int)((spj.CengGao - spj.SPJzb - 50f) / this.JbZj.jj1 + 2.001 - EMenu.Current.Gssr);
            if (type == 2 && spj.Paishu > 3)
                this.SL *= spj.Paishu - 2;
            this.BZ = strArray2[type - 1] + "壁厚 " + this.JbZj.jj1.ToString();
            this.InitJietou(this.Length, false);
        }

        /// <summary>
        /// 设置板筋的XData
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetBanJinXData(BanJin banJin, bool isBc = false)
        {
            // Fills a plate bar from a BanJin. SetDiagonal needs the bar's own points already set,
            // as it uses Length. SL counts along the plate's mind line via la.GetQuantity plus
            // LCapValue. SL1 takes LCapValue unless isBc.
            this.ShapeType = banJin.ShapeType;
            this.BH = EBan.Current.BH_PB.Replace("YBH^", "").Replace("ZBH^", "");
            this.BanSign = banJin.memoryAdress;
            this.JbZj = banJin.gangJinS;
            if (banJin.mindLine2d != null)
            {
                this.SetDiagonal(la.ToPoint3d(banJin.mindLine2d.StartPoint), la.ToPoint3d(banJin.mindLine2d.EndPoint));
                this.SL1 = isBc ? 0 : banJin.LCapValue;
                this.SL = la.GetQuantity((banJin.mindLine2d.EndPoint - banJin.mindLine2d.StartPoint).Length, banJin.gangJinS.jj1, banJin.QiBuH) + banJin.LCapValue;
            }
            this.BZ = "方钢管壁厚 " + banJin.gangJinS.jj1.ToString();
            this.Qbj = banJin.QiBuH;
            this.QZ = banJin.QiBuBouShu;
            // End texts are parsed for ShapeType 14 or when a left label exists; RCapValue 2 then
            // puts the label at a quarter of the length. Otherwise the label goes to Length/6
            // capped at 900: 3000 gives 500, 6000 gives 900.
            if (this.ShapeType == (short)14 || banJin._LeftLable.Length > 1)
            {
                if (banJin.RCapValue == 2)
                    this.Position = (int)this.Length / 4;
                this.SetEndData(banJin._LeftLable, "", true);
                this.SetEndData(banJin._RightLable, "", false);
            }
            else
                this.Position = Math.Min((int)this.Length / 6, 900);
            this.InitJietou(this.Length, isBc);
        }

        /// <summary>
        /// 生成方杆，后台只负责生成线，头部需要自已计算
        /// </summary>
        /// <param name="len"></param>
        /// <param name="jthead"></param>
        /// <param name="jtend"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetSquareBarXData(double len, int jthead = 0, int jtend = 0)
        {
            // Builds a square bar (ShapeType 13); JbZj comes from the last space-separated token
            // of the menu spec. SL is counted from the len argument with the current Qbj before
            // the ends move.
            this.ShapeType = (short)13;
            this.BH = EBan.Current.BH_PB.Replace("YBH^", "").Replace("ZBH^", "");
            string[] strArray = EBan.Current.JBZJ_PB.Split(' ');
            this.JbZj = new GangJinS(strArray[strArray.Length - 1]);
            this.SL = la.GetQuantity(len, this.JbZj.jj1, this.Qbj);
            this.BZ = "方钢管壁厚 " + this.JbZj.jj1.ToString();
            int num1 = 50;
            Vector3d xaxis1 = (this.endPoint - this.startPoint).GetNormal();
            // The default end offset is 50. BHC_DJ may replace it with a plain 1–3 digit number,
            // or with "Nzj", which becomes la.ceiling of N·zj1.
            if (jthead == 0 || jtend == 0)
            {
                if (Regex.IsMatch(EBan.Current.BHC_DJ, "^[0-9]{1,3}$"))
                    num1 = int.Parse(EBan.Current.BHC_DJ);
                else if (Regex.IsMatch(EBan.Current.BHC_DJ, "[0-9]{1,3}zj"))
                    num1 = la.ceiling(int.Parse(Regex.Match(EBan.Current.BHC_DJ, "[0-9]{1,3}(?=zj)").Value) * this.JbZj.zj1, 0);
            }
            // A zero joint code pulls that end inward by the offset; a non-zero code pushes the
            // end outward by DiJin.GetMRZZCD for that code and zj.
            if (jthead == 0)
                this.startPoint = this.startPoint + xaxis1 * (double)num1;
            else
                this.startPoint = this.startPoint + -xaxis1 * (double)DiJin.GetMRZZCD(jthead.ToString(), this.JbZj.zj);
            if (jtend == 0)
                this.endPoint = this.endPoint + -xaxis1 * (double)num1;
            else
                this.endPoint = this.endPoint + xaxis1 * (double)DiJin.GetMRZZCD(jtend.ToString(), this.JbZj.zj);
            this.InitJietou(this.Length, false);
        }

        /// <summary>
        /// 如果钢架线太长且斜度不大时，会发生一节头做二节头，二节头做三节头是超长的情况
        /// </summary>
        /// <param name="len"></param>
        /// <param name="isBc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitJietou(double len, bool isBc = false)
        {
            // Only bars longer than the Yccd setting and with JbZj.zj2 == 0 get a new template
            // joint, of the menu's joint type, length and spacing, after which Jietou.ComputeJt
            // lays out JieTous. Shorter bars keep their existing joints. Enum.Parse throws when
            // Jtlx is not a JietouType name.
            if (len > cadQ.Current.Yccd && this.JbZj.zj2 == 0)
            {
                this.JieTou = new Jietou((JietouType)Enum.Parse(typeof(JietouType), cadQ.Current.Jtlx), cadQ.Current.JtLength(this.JbZj.zj), cadQ.Current.Yccd, true);
                Jietou.ComputeJt(this, isBc, false);
            }
        }

        /// <summary>
        /// 鼠标点击获取，判断选中第几个接头，返回点击位置，此版本，只需要考虑xy坐标即可
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Tuple<Point3d[], int> HitJietou(Point3d p)
        {
            // Walks the joint centres from the start. The first centre is Distance0 −
            // leftExtraLength − Length0/2 along the bar, e.g. 6000 − 200 − 200 = 5600. Each next
            // centre adds Distance(i+1) − (Length(i) + Length(i+1))/2. Needs at least one joint
            // because entry 0 is read first.
            Point3d[] pointWithOut2d = new Point3d[2] { p, p };
            Vector3d normal = (this.endPoint - this.startPoint).GetNormal();
            Point3d point3d = this.startPoint + normal * ((double)this.JieTous[0].Distance - this.leftExtraLength - (double)(this.JieTous[0].Length / 2));
            for (int index1 = 0; index1 < this.JieTous.Count; ++index1)
            {
                // A hit within max(half joint length, 100) returns that joint's two end points and
                // its index.
                if (p.DistanceTo(point3d) <= (double)Math.Max(this.JieTous[index1].Length / 2, 100))
                {
                    pointWithOut2d[0] = point3d + normal * (double)this.JieTous[index1].Length / 2.0;
                    pointWithOut2d[1] = point3d + -normal * (double)this.JieTous[index1].Length / 2.0;
                    return new Tuple<Point3d[], int>(pointWithOut2d, index1);
                }
                // A point nearer the start than the current centre lies in the gap before joint i,
                // reported as 1000 + i; past the last joint the result is 1000 + Count with both
                // points equal to p.
                if (this.startPoint.DistanceTo(p) < this.startPoint.DistanceTo(point3d))
                    return new Tuple<Point3d[], int>(pointWithOut2d, 1000 + index1);
                if (index1 < this.JieTous.Count - 1)
                    point3d += normal * (double)(this.JieTous[index1 + 1].Distance - (this.JieTous[index1].Length + this.JieTous[index1 + 1].Length) / 2);
            }
            return new Tuple<Point3d[], int>(pointWithOut2d, 1000 + this.JieTous.Count);
        }

        /// <summary>
        /// 钢架线整体移动时发生
        /// </summary>
        /// <param name="gripDataCollection"></param>
        /// <param name="v"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void MoveDiagonal(GripDataCollection gripDataCollection, Vector3d v)
        {
            // Shifts both Bjfw points with the moved bar, then rewrites the XData without changing
            // colour; the Line is edited inside the working transaction and committed.
            Matrix3d matrix3d = Matrix3d.Displacement(v);
            this.Bjfw_s = this.Bjfw_s.TransformBy(matrix3d);
            this.Bjfw_e = this.Bjfw_e.TransformBy(matrix3d);
            Transaction transaction = la.WorkingTransaction();
            try
            {
                this.GetLine(false, -2);
                transaction.Commit();
            }
            finally
            {
                transaction?.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AdjustDiagonal(int sjPBlen)
        {
            // Intersects the Bjfw segment with the bar in plan; with no intersection nothing
            // changes.
            LineSegment2d lineSegment2d1 = new LineSegment2d(la.ToPoint2d(this.Bjfw_s), la.ToPoint2d(this.Bjfw_e));
            LineSegment2d second = new LineSegment2d(la.ToPoint2d(this.startPoint), la.ToPoint2d(this.endPoint));
            Point2d[] point2dArray = lineSegment2d1.IntersectWith(second);
            if (point2dArray != null)
            {
                Point3d point = la.ToPoint3d(point2dArray[0]);
                Vector3d vector3d = (this.Bjfw_s - this.Bjfw_e).GetNormal();
                // A non-degenerate segment grows by sjPBlen, half at each end; a negative value
                // shrinks it, e.g. −400 pulls each end in by 200.
                if (this.Bjfw_s.DistanceTo(point) != 0.0 || this.Bjfw_e.DistanceTo(point) != 0.0)
                {
                    this.Bjfw_s += vector3d * (double)sjPBlen / 2.0;
                    this.Bjfw_e += -vector3d * (double)sjPBlen / 2.0;
                    // An end that has crossed past the intersection (its vector from the
                    // intersection points the opposite way, within 0.1 rad) is set onto the
                    // intersection, and the other end is pushed further by the same distance so
                    // the total length is kept.
                    if (Math.Abs((this.Bjfw_s - point).GetAngleTo(vector3d) - Math.PI) < 0.1)
                    {
                        this.Bjfw_e += this.Bjfw_s.DistanceTo(point) * -vector3d;
                        this.Bjfw_s = point;
                    }
                    if (Math.Abs((this.Bjfw_e - point).GetAngleTo(-vector3d) - Math.PI) < 0.1)
                    {
                        this.Bjfw_s += this.Bjfw_e.DistanceTo(point) * vector3d;
                        this.Bjfw_e = point;
                    }
                }
                else
                {
                    // When both ends sit on the intersection the segment is rebuilt centred there
                    // with length SL · jj1.
                    sjPBlen = this.SL * this.JbZj.jj1;
                    this.Bjfw_s = point + vector3d * (double)sjPBlen / 2.0;
                    this.Bjfw_e = point + -vector3d * (double)sjPBlen / 2.0;
                }
            }
            lineSegment2d1.Dispose();
            second.Dispose();
        }

        /// <summary>
        /// 获取钢架线的夹点
        /// </summary>
        /// <param name="gripDataCollection"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void GetGrips(GripDataCollection gripDataCollection)
        {
            // Text offset for the measurement grips comes from ZG; int.Parse expects an integer
            // first item (or third item when there are three).
            string[] strArray = this.ZG.Split(',');
            int jbjHigh = int.Parse(strArray[0]);
            if (strArray.Length == 3)
                jbjHigh = int.Parse(strArray[2]);
            Vector3d normal = (this.endPoint - this.startPoint).GetNormal();
            Point3d middPt = la.MidPoint(this.startPoint, this.endPoint);
            // Two 长度 grips sit 350 beyond each end; the 标号 grip sits at Position from the midpoint
            // and 220 to the left of the bar direction.
            gripDataCollection.Add(new EGrip("长度", this.SPJType, this.endPoint + normal * 350.0));
            gripDataCollection.Add(new EGrip("长度", this.SPJType, this.startPoint + normal * -350.0));
            gripDataCollection.Add(new EGrip("标号", this.SPJType, middPt + normal * (double)this.Position + normal.RotateBy(Math.PI / 2.0, Vector3d.ZAxis) * 220.0));
            this.AddEndGrips(gripDataCollection, null);
            int num1 = 1;
            Vector3d vector3d = normal;
            // num1 flips the side on which measurement grips are offset when the bar points
            // leftward, using a 0.1 rad margin whose sign depends on the Y direction.
            if (normal.GetAngleTo(Vector3d.XAxis) > Math.PI / 2.0 + (normal.Y > 0.0 ? 0.1 : -0.1))
                num1 = -num1;
            List<Jietou> jieTous = this.JieTous;
            if (jieTous.Count > 0)
            {
                Point3d point3d1 = this.startPoint;
                Point3d point3d2 = this.startPoint + normal * ((double)jieTous[0].Distance - this.leftExtraLength - (double)(jieTous[0].Length / 2));
                for (int index = 0; index < jieTous.Count; ++index)
                {
                    string tag = "标尺";
                    string format = "";
                    // Lap and weld joints (搭接, 单面焊, 双面焊) get a 长度 grip showing the joint length;
                    // other types get 标尺. The joint index is passed so MoveGrips can find the
                    // joint.
                    if (jieTous[index].Type == JietouType.搭接 || jieTous[index].Type == JietouType.单面焊 || jieTous[index].Type == JietouType.双面焊)
                    {
                        tag = "长度";
                        format = jieTous[index].Length.ToString();
                    }
                    gripDataCollection.Add(new EGrip(tag, this.SPJType, format, point3d2, vector3d, jbjHigh, index));
                    // For an ordinary bar with a left hook, an extra 标尺 grip with index −1 shows
                    // the first piece including the hook: distance to the first centre plus half
                    // the joint plus leftExtraLength.
                    if (index == 0 && this.leftExtraLength > 0.0 && this.SPJType == "")
                    {
                        Point3d middPt1 = la.MidPoint(point3d1, point3d2);
                        Point3d point3d3 = middPt1 + normal.RotateBy(-Math.PI / 2.0 * (double)num1, Vector3d.ZAxis) * (double)jbjHigh;
                        string str = la.ceiling(point3d2.DistanceTo(point3d1) + (double)(jieTous[index].Length / 2) + this.leftExtraLength, this.QZ).ToString();
                        gripDataCollection.Add(new EGrip("标尺", this.SPJType, str, point3d3, vector3d, jbjHigh, -1));
                    }
                    point3d1 = point3d2;
                    if (index < jieTous.Count - 1)
                        point3d2 = point3d2 + normal * (double)(jieTous[index + 1].Distance - (jieTous[index].Length + jieTous[index + 1].Length) / 2);
                }
                // Last piece: distance from the last joint centre to the end, plus half that joint
                // and rightExtraLength. With EndLength it shows a range, e.g. 3000 and EndLength
                // 300 give la.ceiling of 2850 and 3150.
                if (this.rightEndType > 0 && this.SPJType == "")
                {
                    Point3d middPt1 = la.MidPoint(point3d1, this.endPoint);
                    Point3d point3d3 = middPt1 + normal.RotateBy(-Math.PI / 2.0 * (double)num1, Vector3d.ZAxis) * (double)jbjHigh;
                    double num2 = point3d1.DistanceTo(this.endPoint) + (double)(jieTous[jieTous.Count - 1].Length / 2) + this.rightExtraLength;
                    if (this.EndLength != 0)
                        gripDataCollection.Add(new EGrip("标尺", this.SPJType, la.ceiling(num2 - (double)(this.EndLength / 2), 10).ToString() + "~" + la.ceiling(num2 + (double)(this.EndLength / 2), 10).ToString(), point3d3, vector3d, jbjHigh, -1));
                    else
                        gripDataCollection.Add(new EGrip("标尺", this.SPJType, la.ceiling(num2, this.QZ).ToString(), point3d3, vector3d, jbjHigh, -1));
                }
            }
            else if (this.SPJType == "")
            {
                // Without joints a single 标尺 grip shows the whole length including both extra
                // lengths.
                Point3d point3d1 = middPt + normal.RotateBy(-Math.PI / 2.0 * (double)num1, Vector3d.ZAxis) * (double)jbjHigh;
                double d = this.Length + this.leftExtraLength + this.rightExtraLength;
                if (this.EndLength != 0)
                    gripDataCollection.Add(new EGrip("标尺", this.SPJType, la.ceiling(d - (double)(this.EndLength / 2), 10).ToString() + "~" + la.ceiling(d + (double)(this.EndLength / 2), 10).ToString(), point3d1, vector3d, jbjHigh, -1));
                else
                    gripDataCollection.Add(new EGrip("标尺", this.SPJType, la.ceiling(d, this.QZ).ToString(), point3d1, vector3d, jbjHigh, -1));
            }
            if (!(this.SPJType == ""))
                return;
            // The two diagonal grips point toward the spot two thirds of the way along the bar and
            // pass the shape itself so the grip can refer back to it.
            Point3d point3d = this.startPoint + this.Length / 3.0 * 2.0 * normal;
            gripDataCollection.Add(new EGrip("增加一端下料", this.SPJType, this.Bjfw_s, point3d - this.Bjfw_s, this));
            gripDataCollection.Add(new EGrip("增加另一端下料", this.SPJType, this.Bjfw_e, point3d - this.Bjfw_e, this));
        }

        /// <summary>
        /// 夹点移动
        /// </summary>
        /// <param name="gripDataCollection"></param>
        /// <param name="offSet"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void MoveGrips(GripDataCollection gripDataCollection, Vector3d offSet)
        {
            // Applies grip moves. The Bjfw/bar intersection is computed first (falling back to
            // Bjfw_s) for the diagonal grips. Each grip tag changes a different field, and at the
            // end the Line's XData is rewritten in a transaction.
            this.isModified = false;
            bool flag1 = true;
            LineSegment2d lineSegment2d1 = new LineSegment2d(la.ToPoint2d(this.Bjfw_s), la.ToPoint2d(this.Bjfw_e));
            LineSegment2d second = new LineSegment2d(la.ToPoint2d(this.startPoint), la.ToPoint2d(this.endPoint));
            Point2d[] point2dArray = lineSegment2d1.IntersectWith(second);
            Point3d point3 = this.Bjfw_s;
            if (point2dArray != null)
                point3 = la.ToPoint3d(point2dArray[0]);
            lineSegment2d1.Dispose();
            second.Dispose();
            foreach (GripData data in gripDataCollection)
            {
                EGrip egrip1 = data as EGrip;
                if (egrip1 == null)
                    continue;
                // A grip with a different Tag2 ends the whole call immediately, before XData is
                // rewritten.
                if (egrip1.Tag2 != this.SPJType)
                    return;
                switch (egrip1.Tag)
                {
                    case "字符1":
                        // Toggles the hook marker: text without a leading "-" gets "-p" in front,
                        // otherwise only the "-" is dropped; "300" becomes "-p300", then "p300".
                        if (this.Zwz.Length > 1)
                        {
                            this.Zwz = this.Zwz[0] != '-' ? "-p" + this.Zwz : this.Zwz.Substring(1);
                            this.isModified = true;
                        }
                        break;
                    case "字符2":
                        if (this.Ywz.Length > 1)
                        {
                            this.Ywz = this.Ywz[0] != '-' ? "-p" + this.Ywz : this.Ywz.Substring(1);
                            this.isModified = true;
                        }
                        break;
                    case "标号":
                        {
                            // Turns the drag into a signed shift along the bar, capped at half the
                            // length and negated when the drag points against the bar. Position is
                            // then clamped to ±Length/2, e.g. length 3000, Position 1400 plus 300
                            // gives 1500. flag1 false keeps the colour when the line is rewritten.
                            int length = (int)this.Length;
                            Vector3d normal1 = (this.endPoint - this.startPoint).GetNormal();
                            double angleTo1 = normal1.GetAngleTo(offSet);
                            double num = Math.Cos(angleTo1);
                            double d = offSet.X * num + offSet.Y * num;
                            int val2 = (int)(d * normal1.X + d * normal1.Y);
                            if (val2 > length / 2)
                                val2 = length / 2;
                            if (Math.Abs(angleTo1) > Math.PI / 2.0)
                                val2 = -val2;
                            this.Position += val2;
                            if (Math.Abs(this.Position) > length / 2)
                                this.Position = length / 2 * this.Position / Math.Abs(this.Position);
                            this.isModified = true;
                            flag1 = false;
                            break;
                        }
                    case "长度":
                    case "标尺":
                        {
                            Vector3d normal2 = this.sourceLine.Delta.GetNormal();
                            double angleTo2 = normal2.GetAngleTo(offSet);
                            double num = Math.Cos(angleTo2);
                            double d = offSet.X * num + offSet.Y * num;
                            int val2 = (int)(d * normal2.X + d * normal2.Y);
                            // For bars not close to horizontal the drag length is used as the
                            // shift instead of the projected value.
                            if (Math.Abs(normal2.X) + 0.01 < 1.0)
                                val2 = (int)offSet.Length;
                            int index = egrip1.index;
                            // Index −1 marks the piece-length grips, which cannot be dragged, so
                            // the call ends without changes.
                            if (index == -1)
                                return;
                            Jietou jieTou = this.JieTous[index];
                            if (Math.Abs(angleTo2) > Math.PI / 2.0)
                            {
                                // Dragging back shortens Distance and Distance2. If Distance
                                // reaches 0 a sole joint is removed; otherwise the joint merges
                                // with the next one into a single joint with Distance = old
                                // Distance(i) + Distance(i+1) − its length. The last of several
                                // joints is left at its reduced value.
                                int distance1 = this.JieTous[index].Distance;
                                jieTou.Distance -= val2;
                                jieTou.Distance2 -= val2;
                                this.JieTous[index] = jieTou;
                                if (jieTou.Distance <= 0)
                                {
                                    if (this.JieTous.Count == 1 && index == 0)
                                    {
                                        this.JieTous.RemoveAt(index);
                                    }
                                    else if (this.JieTous.Count > index + 1)
                                    {
                                        int num7 = distance1 + this.JieTous[index + 1].Distance;
                                        this.JieTous.RemoveAt(index);
                                        this.JieTous.RemoveAt(index);
                                        jieTou.Distance = num7 - jieTou.Length;
                                        this.JieTous.Insert(index, jieTou);
                                    }
                                }
                            }
                            else
                            {
                                // Dragging forward lengthens Distance and Distance2; Distance is
                                // capped at the Yccd setting, which also clears Distance2.
                                jieTou.Distance += val2;
                                jieTou.Distance2 += val2;
                                if (jieTou.Distance > cadQ.Current.Yccd)
                                {
                                    jieTou.Distance = cadQ.Current.Yccd;
                                    jieTou.Distance2 = 0;
                                }
                                this.JieTous[index] = jieTou;
                                // The last joint is removed when the dragged grip would land
                                // beyond the end of the source line in the bar direction.
                                if (index == this.JieTous.Count - 1)
                                {
                                    Vector3d toEnd = egrip1.GripPoint + normal2 * (double)val2 - ((Curve)this.sourceLine).EndPoint;
                                    if (toEnd.GetNormal() == normal2)
                                        this.JieTous.RemoveAt(index);
                                }
                            }
                            // The shared menu list yccds is rebuilt from the joint spacings above
                            // 50 before Jietou.ComputeJt reflows the joints; the list lives on the
                            // menu object and is replaced on every such drag.
                            cadQ.Current.yccds.Clear();
                            for (int index1 = 0; index1 < this.JieTous.Count; ++index1)
                            {
                                if (this.JieTous[index1].Distance > 50)
                                    cadQ.Current.yccds.Add(this.JieTous[index1].Distance);
                            }
                            if (this.JieTous.Count > 0)
                                Jietou.ComputeJt(this, true, false);
                            this.isModified = true;
                            break;
                        }
                    case "增加一端下料":
                        this.isModified = this.MoveDiagonalEnd(offSet, point3, true);
                        break;
                    case "增加另一端下料":
                        this.isModified = this.MoveDiagonalEnd(offSet, point3, false);
                        break;
                }
            }
            // ShapeType 17 is never rewritten here. Other shapes get their XData rewritten,
            // cycling the colour unless only the label moved.
            if (this.isModified && this.ShapeType != (short)17)
            {
                Transaction transaction = la.WorkingTransaction();
                try
                {
                    this.GetLine(false, flag1 ? -1 : -2);
                    transaction.Commit();
                }
                finally
                {
                    transaction?.Dispose();
                }
            }
            else
                this.isModified = true;
        }

        /// <summary>
        /// Moves one Bjfw end along the segment, outward from the other end; a segment with no plan
        /// length uses the bar's perpendicular. The shift is the drag projected on that direction.
        /// Always returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool MoveDiagonalEnd(Vector3d offSet, Point3d pshort, bool isS)
        {
            Vector3d vector3d1 = (this.Bjfw_s - this.Bjfw_e).GetNormal();
            if (!isS)
                vector3d1 = (this.Bjfw_e - this.Bjfw_s).GetNormal();
            double num1 = this.Bjfw_s.DistanceTo(this.Bjfw_e);
            if (vector3d1.X == 0.0 && vector3d1.Y == 0.0)
            {
                Vector3d normal = (this.endPoint - this.startPoint).GetNormal();
                vector3d1 = normal.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);
            }
            double num2 = offSet.X * vector3d1.X + offSet.Y * vector3d1.Y;
            // Keeps a minimum size: jj1 + 2·Qbj when EndLength is in use, 2·Qbj otherwise. The
            // shift is clamped so that the current length plus twice the shift meets that floor.
            if (this.EndLength != 0)
            {
                if (num1 + num2 * 2.0 < (double)(this.JbZj.jj1 + this.Qbj * 2))
                    num2 = -num1 / 2.0 + (double)(this.JbZj.jj1 / 2) + (double)this.Qbj;
            }
            else if (num1 + num2 * 2.0 < (double)(this.Qbj * 2))
                num2 = -num1 / 2.0 + (double)this.Qbj;
            if (isS)
                this.Bjfw_s = this.Bjfw_s + num2 * vector3d1;
            else
                this.Bjfw_e = this.Bjfw_e + num2 * vector3d1;
            // With an EndLength range both ends move symmetrically and the range is rescaled per
            // bar. SL must be at least 2 here. E.g. EndLength 300, SL 4 gives step 100; a new SL
            // of 6 gives EndLength 500, and Length 3000 gives CD "2750~3250".
            if (this.EndLength != 0)
            {
                if (isS)
                    this.Bjfw_e = this.Bjfw_e + num2 * -vector3d1;
                else
                    this.Bjfw_s = this.Bjfw_s + num2 * -vector3d1;
                double num3 = (double)(this.EndLength / (this.SL - 1));
                this.SL = la.GetQuantity(this.Bjfw_s.DistanceTo(this.Bjfw_e), this.JbZj.jj1, this.Qbj) + (this.ShapeType != (short)13 ? 0 : this.SL1);
                this.EndLength = (int)((double)(this.SL - 1) * num3);
                this.CD = (this.Length - (double)(this.EndLength / 2)).ToString() + "~" + (this.Length + (double)(this.EndLength / 2)).ToString();
            }
            // As in AdjustDiagonal, an end pushed past the intersection is set onto it, and the
            // other end moves by the overshoot.
            Vector3d vector3d2 = (!isS ? this.Bjfw_e : this.Bjfw_s) - pshort;
            if (Math.Abs(vector3d2.GetAngleTo(vector3d1) - Math.PI) < 0.1)
            {
                if (isS)
                {
                    this.Bjfw_e = this.Bjfw_e + this.Bjfw_s.DistanceTo(pshort) * -vector3d1;
                    this.Bjfw_s = pshort;
                }
                else
                {
                    this.Bjfw_s = this.Bjfw_s + this.Bjfw_e.DistanceTo(pshort) * -vector3d1;
                    this.Bjfw_e = pshort;
                }
            }
            // Without a range SL is recounted after the clamp; square bars (ShapeType 13) add SL1.
            if (this.EndLength == 0)
                this.SL = la.GetQuantity(this.Bjfw_s.DistanceTo(this.Bjfw_e), this.JbZj.jj1, this.Qbj) + (this.ShapeType != (short)13 ? 0 : this.SL1);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ChangeQuantity(int len, int d)
        {
            // d == 3 multiplies SL by len, any other d adds len: SL 5, len 2 gives 10 or 7. The
            // line is then rewritten with the next colour.
            this.SL = d != 3 ? this.SL + len : this.SL * len;
            this.GetLine(false, -1);
        }

        /// <summary>
        /// 影响钢架线结果后刷新钢架线
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateRebar(int len, int len2, GangJinS jbj)
        {
            // len −1 keeps SL. SL1 is replaced when len2 is non-zero or jbj has no zj1. Grade and
            // diameters are copied only from a jbj with zj1 > 0.
            if (len > -1)
                this.SL = len;
            if (len2 != 0 || jbj.zj1 == 0f)
                this.SL1 = len2;
            if (jbj.zj1 > 0f)
            {
                this.JbZj.jb = jbj.jb;
                this.JbZj.zj1 = jbj.zj1;
                this.JbZj.zj2 = jbj.zj2;
            }
            // A changed positive jj1 is stored, and a "N.Nmm" value inside BZ is replaced by the
            // new wall-thickness text when such a value is present.
            if (jbj.jj1 > 0 && jbj.jj1 != this.JbZj.jj1)
            {
                this.JbZj.jj1 = jbj.jj1;
                if (Regex.IsMatch(this.BZ, "[0-9]{1,2}\\.[0-9]{1,2}mm"))
                    this.BZ = Regex.Replace(this.BZ, "[0-9]{1,2}\\.[0-9]{1,2}mm", "方钢管壁厚 " + jbj.jj1.ToString());
            }
            this.GetLine(false, -1);
        }

        /// <summary>
        /// 钢架线选择
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsSelSteel(Point3d p)
        {
            // Selected when the point lies within 50 units of the bar in plan.
            bool flag = false;
            LineSegment2d lineSegment2d = new LineSegment2d(la.ToPoint2d(this.startPoint), la.ToPoint2d(this.endPoint));
            if (Math.Abs(lineSegment2d.GetDistanceTo(la.ToPoint2d(p))) < 50.0)
                flag = true;
            lineSegment2d.Dispose();
            return flag;
        }

        /// <summary>
        /// 修改接头类型——右键功能
        /// </summary>
        /// <param name="jietouType"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool ChangeJietouType(string jietouType, Point3d p)
        {
            // Walks the joint centres from the start: begin at −leftExtraLength, add min(Distance,
            // Distance2) minus half of this joint and of the previous one. A joint whose centre is
            // within 100 of the point's straight distance from the start gets the new type and the
            // menu joint length.
            double num1 = p.DistanceTo(this.startPoint);
            double num2 = -this.leftExtraLength;
            for (int index = 0; index < this.JieTous.Count; ++index)
            {
                double num3 = num2;
                int num4 = Math.Min(this.JieTous[index].Distance, this.JieTous[index].Distance2);
                int num5 = index != 0 ? (this.JieTous[index - 1].Length + this.JieTous[index].Length) / 2 : this.JieTous[index].Length / 2;
                num2 = num3 + (double)(num4 - num5);
                if (num1 > num2 - 100.0 && num1 < num2 + 100.0)
                {
                    Jietou jieTou = this.JieTous[index];
                    jieTou.Type = (JietouType)Enum.Parse(typeof(JietouType), jietouType);
                    jieTou.Length = cadQ.Current.JtLength(this.JbZj.zj);
                    this.JieTous[index] = jieTou;
                    this.GetLine(false, -1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 添加接头——右键功能
        /// </summary>
        /// <param name="jietouType"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool AddJietou(string jietouType, Point3d p)
        {
            // Adds a joint centred at the clicked distance d from the start, with the menu joint
            // length. With no joints its Distance is d + length/2 + leftExtraLength, passed
            // through la.ceiling with 10.
            double d = p.DistanceTo(this.startPoint);
            double num1 = -this.leftExtraLength;
            int length = cadQ.Current.JtLength(this.JbZj.zj);
            int num2;
            if (this.JieTous.Count == 0)
            {
                num2 = la.ceiling(d + (double)(length / 2) + this.leftExtraLength, 10);
            }
            else
            {
                // num1 tracks the far end of joint i; a click more than 500 before joint i's near
                // end splits that piece. E.g. one joint with Distance 6000 and length 400, click
                // at 2000: joint 0 becomes 4200 and a new joint with Distance 2200 goes in front.
                for (int index = 0; index < this.JieTous.Count; ++index)
                {
                    double num3 = num1;
                    int num4 = Math.Min(this.JieTous[index].Distance, this.JieTous[index].Distance2);
                    int num5 = index > 0 ? this.JieTous[index - 1].Length : 0;
                    num1 = num3 + (double)(num4 - num5);
                    double num6 = num1 - (double)this.JieTous[index].Length - 500.0;
                    if (d < num6)
                    {
                        int distance1 = this.JieTous[index].Distance;
                        Jietou jieTou = this.JieTous[index];
                        jieTou.Distance = la.ceiling(num1 - d + (double)(length / 2), 10);
                        jieTou.Distance2 = jieTou.Distance;
                        this.JieTous[index] = jieTou;
                        this.JieTous.Insert(index, new Jietou((JietouType)Enum.Parse(typeof(JietouType), jietouType), length, distance1 - jieTou.Distance + length, true));
                        this.GetLine(false, -1);
                        return true;
                    }
                    // Clicks within 500 of an existing joint are refused so joints do not overlap.
                    if (d >= num6 && d <= num1 + 500.0)
                        return false;
                }
                // Past every joint the new joint is appended, measured from the near end of the
                // last joint to its own far end.
                num2 = la.ceiling(d - num1 + (double)this.JieTous[this.JieTous.Count - 1].Length + (double)(length / 2), 10);
            }
            this.JieTous.Add(new Jietou((JietouType)Enum.Parse(typeof(JietouType), jietouType), length, num2, true));
            this.GetLine(false, -1);
            return true;
        }

        /// <summary>
        /// 修改数值
        /// </summary>
        /// <param name="texTempTag"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <param name="isMain"></param>
        /// <param name="isRefresh"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ModifyValue(string texTempTag, string value, int index, bool isMain, bool isRefresh = true)
        {
            // index selects the edit. 1 re-parses the end text. 4 does the same but prefixes "-"
            // when that side's angle is negative (except for "无钢管加强板") and removes a fixed marker
            // substring. 2 sets the LDbJT/RDbJT text without re-parsing, so extra length is
            // unchanged. 3 toggles the "-p" marker. isRefresh false skips the XData rewrite.
            if (index == 1)
                this.SetEndData(texTempTag, value, isMain);
            else if (index == 4)
            {
                if (texTempTag != "无钢管加强板")
                {
                    if (isMain && this.leftAngle < 0 || !isMain && this.rightAngle < 0)
                    {
                        texTempTag = "-" + texTempTag;
                        if (texTempTag.Contains("fendanix"))
                            texTempTag = texTempTag.Replace("js-jownfendanix", "");
                    }
                }
                this.SetEndData(texTempTag, value, isMain);
            }
            else if (index == 2)
            {
                if (isMain)
                    this.LDbJT = value;
                else
                    this.RDbJT = value;
            }
            else if (index == 3)
            {
                if (isMain && this.Zwz.Length > 1)
                    this.Zwz = this.Zwz[0] != '-' ? "-p" + this.Zwz : this.Zwz.Substring(1);
                else if (!isMain && this.Ywz.Length > 1)
                    this.Ywz = this.Ywz[0] != '-' ? "-p" + this.Ywz : this.Ywz.Substring(1);
            }
            if (!isRefresh)
                return;
            this.GetLine(false, -1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetRebarText(string jb)
        {
            // Finds a count in the form digits, "(" or "（", digits: in "12(3)…" the part "12(3"
            // sets SL 12 and SL1 3. That part is removed, and JbZj is rebuilt from the rest with
            // the old jj1 wall-thickness text appended.
            string oldValue = Regex.Match(jb, "[0-9]{1,3}(\\(|（)[0-9]{1,3}").Value.Replace('（', '(');
            if (oldValue != null && oldValue != "" && !oldValue.Contains("("))
            {
                this.SL = int.Parse(oldValue);
            }
            else if (oldValue.Contains("("))
            {
                this.SL = int.Parse(oldValue.Split('(')[0]);
                this.SL1 = int.Parse(oldValue.Split('(')[1]);
            }
            jb = Regex.Replace(jb, "[0-9]{1,3}(\\(|（)[0-9]{1,3}", "");
            this.JbZj = new GangJinS(jb + "方钢管壁厚 " + this.JbZj.jj1.ToString());
        }

        /// <summary>
        /// 添加端部夹点
        /// </summary>
        /// <param name="gripDataCollection"></param>
        /// <param name="entities">传Null时为显示夹点，传入对象时生成交角文字</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEndGrips(GripDataCollection gripDataCollection, DBObjectCollection entities = null)
        {
            // Adds a grip at the middle of each hook segment. The first segment turns from the bar
            // direction by the hook angle at the left and by 180 − angle at the right. Angles are
            // negated for leftward bars so hooks stay on the same visual side. End type 3 adds a
            // segment back along the bar, type 4 a perpendicular one (side by angle sign), then a
            // final segment along the bar.
            Vector3d normal = (this.endPoint - this.startPoint).GetNormal();
            Vector3d vector3d = normal.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);
            int leftAngle = this.leftAngle;
            int rightAngle = this.rightAngle;
            if (normal.GetAngleTo(Vector3d.XAxis) > Math.PI / 2.0 + (normal.Y > 0.0 ? 0.1 : -0.1))
            {
                leftAngle = -leftAngle;
                rightAngle = -rightAngle;
            }
            if (this.leftEndType > 0)
            {
                Vector3d vector3d1 = normal.RotateBy((double)leftAngle * Math.PI / 180.0, Vector3d.ZAxis);
                Point3d point3d = this.startPoint + vector3d1 * (double)-this.leftLengths[0];
                gripDataCollection.Add(new EGrip("R禾K", this.SPJType, this.leftTexts[0], la.MidPoint(this.startPoint, point3d), vector3d1, 200, -1));
                if (this.leftEndType > 2)
                {
                    Vector3d vector3d2 = this.leftEndType <= 3 ? -normal : (leftAngle <= 0 ? vector3d : -vector3d);
                    gripDataCollection.Add(new EGrip("R禾1", this.SPJType, this.leftTexts[1], la.MidPoint(point3d, point3d + vector3d2 * (double)this.leftLengths[1]), vector3d2, 200, -1));
                    point3d = point3d + vector3d2 * (double)this.leftLengths[1];
                }
                if (this.leftEndType > 3)
                    gripDataCollection.Add(new EGrip("R禾2", this.SPJType, this.leftTexts[2], la.MidPoint(point3d, point3d + -normal * (double)this.leftLengths[2]), normal, 200, -1));
            }
            if (this.rightEndType > 0)
            {
                Vector3d vector3d1 = normal.RotateBy((double)(180 - rightAngle) * Math.PI / 180.0, Vector3d.ZAxis);
                Point3d point3d = this.endPoint + vector3d1 * (double)-this.rightLengths[0];
                gripDataCollection.Add(new EGrip("L禾K", this.SPJType, this.rightTexts[0], la.MidPoint(this.endPoint, point3d), vector3d1, 200, -1));
                if (this.rightEndType > 2)
                {
                    Vector3d vector3d2 = this.rightEndType <= 3 ? normal : (rightAngle <= 0 ? vector3d : -vector3d);
                    gripDataCollection.Add(new EGrip("L禾1", this.SPJType, this.rightTexts[1], la.MidPoint(point3d, point3d + vector3d2 * (double)this.rightLengths[1]), vector3d2, 200, -1));
                    point3d = point3d + vector3d2 * (double)this.rightLengths[1];
                }
                if (this.rightEndType > 3)
                    gripDataCollection.Add(new EGrip("L禾2", this.SPJType, this.rightTexts[2], la.MidPoint(point3d, point3d + normal * (double)this.rightLengths[2]), normal, 200, -1));
            }
            // When a collection is given (during explode), any grip in the collection tagged 交角度数
            // with text becomes an LText drawn with textStyles[3].
            if (entities == null)
                return;
            for (int index = 0; index < gripDataCollection.Count; ++index)
            {
                EGrip egrip = gripDataCollection[index] as EGrip;
                if (egrip != null && egrip.Tag == "交角度数" && egrip.str.Length > 1)
                    new LText(egrip.GripPoint, egrip.str, egrip.Direction, TextHorizontalMode.TextMid, TextVerticalMode.TextBase).AddToCollection(entities, this.textStyles[3], 2);
            }
        }

        /// <summary>
        /// 反转接头顺序
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ReverseJietous()
        {
            // Reverses the joint spacing while keeping each joint's type and length in place. E.g.
            // total 12000, Distances [6000, 5000], lengths 400: the last piece is 12000 − 5600 −
            // 4600 = 1800, and the new Distances are [1800, 5000].
            if (this.JieTous.Count <= 0)
                return;
            List<Jietou> jietouList = new List<Jietou>();
            // Total length including both hooks minus each Distance − Length leaves the last
            // piece, from the near end of the last joint to the extended end.
            double num = this.Length + this.leftExtraLength + this.rightExtraLength;
            List<Jietou> jieTous = new List<Jietou>();
            for (int index = 0; index < this.JieTous.Count; ++index)
            {
                jieTous.Add(this.JieTous[index]);
                num -= (double)(this.JieTous[index].Distance - this.JieTous[index].Length);
            }
            int num1 = 0;
            for (int index = this.JieTous.Count; index > 0; --index)
            {
                Jietou jieTou = jieTous[num1];
                // The first entry gets the computed last piece, and entry k gets the old entry
                // Count − k; Distance2 is reset to match.
                jieTou.Distance = index != this.JieTous.Count ? this.JieTous[index].Distance : (int)num;
                jieTou.Distance2 = jieTou.Distance;
                jietouList.Add(jieTou);
                ++num1;
            }
            this.JieTous = jietouList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SteelShape CloneSteel()
        {
            // Copies the bar state into a new shape. JbZj is copied into the new object, but the
            // end-segment arrays are shared with this shape. sourceLine and textStyles are not
            // copied, so the clone makes a new Line in GetLine and rebuilds its styles when first
            // drawn. Joints go into a new list; with none, the clone keeps its constructor's empty
            // list.
            SteelShape targetS = new SteelShape(this.startPoint, this.endPoint, false);
            targetS.ShapeType = this.ShapeType;
            targetS.BH = this.BH;
            this.JbZj.CopyTo(targetS.JbZj);
            targetS.Zwz = this.Zwz;
            targetS.Ywz = this.Ywz;
            targetS.LDbJT = this.LDbJT;
            targetS.RDbJT = this.RDbJT;
            targetS.JYB = this.JYB;
            targetS.leftTexts = this.leftTexts;
            targetS.rightTexts = this.rightTexts;
            targetS.leftLengths = this.leftLengths;
            targetS.rightLengths = this.rightLengths;
            targetS.leftAngle = this.leftAngle;
            targetS.rightAngle = this.rightAngle;
            targetS.leftEndType = this.leftEndType;
            targetS.rightEndType = this.rightEndType;
            targetS.leftExtraLength = this.leftExtraLength;
            targetS.rightExtraLength = this.rightExtraLength;
            targetS.Qbj = this.Qbj;
            targetS.Bjfw_s = this.Bjfw_s;
            targetS.Bjfw_e = this.Bjfw_e;
            targetS.SL = this.SL;
            targetS.SL1 = this.SL1;
            targetS.QZ = this.QZ;
            targetS.CD = this.CD;
            targetS.EndLength = this.EndLength;
            targetS.BZ = this.BZ;
            targetS.SPJType = this.SPJType;
            targetS.BanSign = this.BanSign;
            targetS.Position = this.Position;
            targetS.ZG = this.ZG;
            targetS.JieTou = this.JieTou;
            if (this.JieTous.Count > 0)
            {
                targetS.JieTous = new List<Jietou>();
                for (int index = 0; index < this.JieTous.Count; ++index)
                    targetS.JieTous.Add(this.JieTous[index]);
            }

            return targetS;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetTextHeight(string zg)
        {
            // Stores the new text setting in the XData; textStyles are not rebuilt here.
            this.ZG = zg;
            this.GetLine(false, -2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TransformDiagonal(Matrix3d mt)
        {
            // Applies a transform to the Bjfw points and writes the XData back without changing
            // colour.
            this.Bjfw_s = this.Bjfw_s.TransformBy(mt);
            this.Bjfw_e = this.Bjfw_e.TransformBy(mt);
            this.GetLine(false, -2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WorldDraw(WorldDraw wd)
        {
            // Display and explode share DrawShape; a null collection means draw through wd,
            // otherwise entities are added to the collection.
            return this.DrawShape(wd, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Explode(DBObjectCollection dBObjectCollection)
        {
            this.DrawShape(null, dBObjectCollection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DrawShape(WorldDraw wd, DBObjectCollection dBObjectCollection = null)
        {
            // Builds a two-vertex polyline and lets the two Duanbu ends add hook geometry. Piece
            // or length texts, the BH label and the count/spec text follow. Each text is skipped
            // when its style's size is 10 or less. Errors go to the editor and return false.
            try
            {
                // textStyles are built lazily for clones and shapes that never went through
                // GetXData.
                if (this.textStyles == null)
                    this.textStyles = la.ZiGao(this.ZG);
                Vector3d normal1 = (this.endPoint - this.startPoint).GetNormal();
                int num = la.ceiling((this.startPoint - this.endPoint).Length, 0);
                Polyline polyline = new Polyline();
                polyline.AddVertexAt(0, new Point2d(this.startPoint.X, this.startPoint.Y), 0.0, 0.0, 0.0);
                polyline.AddVertexAt(1, new Point2d(this.endPoint.X, this.endPoint.Y), 0.0, 0.0, 0.0);
                Duanbu duanbu1 = new Duanbu(this.leftLengths, this.leftAngle, this.leftEndType, this.LDbJT, true);
                Duanbu duanbu2 = new Duanbu(this.rightLengths, this.rightAngle, this.rightEndType, this.RDbJT, false);
                if (dBObjectCollection != null)
                {
                    duanbu1.AddToPoly(polyline, (WorldDraw)null, dBObjectCollection);
                    duanbu2.AddToPoly(polyline, (WorldDraw)null, dBObjectCollection);
                }
                else
                {
                    duanbu1.AddToPoly(polyline, wd, (DBObjectCollection)null);
                    duanbu2.AddToPoly(polyline, wd, (DBObjectCollection)null);
                }
                polyline.ConstantWidth = (double)this.LineWidth;
                bool flag1 = true;
                // Texts read along the bar unless it points leftward beyond a 0.393 rad margin, in
                // which case they are reversed so they do not appear upside down.
                if (normal1.GetAngleTo(Vector3d.XAxis) > Math.PI / 2.0 + (normal1.Y > 0.0 ? 0.393 : -0.393))
                    flag1 = false;
                if (this.JieTous.Count > 0)
                {
                    Point3d pt1 = this.startPoint;
                    // Piece texts use min(Distance, Distance2); the first piece is shown without
                    // leftExtraLength, e.g. Distance 6000 with leftExtraLength 200 shows 5800.
                    Point3d ptEnd1 = this.startPoint + normal1 * ((double)Math.Min(this.JieTous[0].Distance, this.JieTous[0].Distance2) - this.leftExtraLength - (double)(this.JieTous[0].Length / 2));
                    string str1 = "";
                    for (int index = 0; index < this.JieTous.Count; ++index)
                    {
                        Point3d middPt = la.MidPoint(pt1, ptEnd1);
                        if (index == 0)
                            str1 = la.ceiling((ptEnd1 - pt1).Length + (double)(this.JieTous[index].Length / 2), 10).ToString();
                        else if (index > 0)
                            str1 = la.ceiling((ptEnd1 - pt1).Length + (double)((this.JieTous[index - 1].Length + this.JieTous[index].Length) / 2), 10).ToString();
                        // A Distance2 that is set and differs from Distance is shown as a range
                        // "piece~Distance2".
                        if (this.JieTous[index].Distance2 != 0 && this.JieTous[index].Distance2 != this.JieTous[index].Distance)
                            str1 = str1 + "~" + this.JieTous[index].Distance2.ToString();
                        LText ltext = new LText(middPt, str1, flag1 ? normal1 : -normal1, TextHorizontalMode.TextMid, TextVerticalMode.TextTop);
                        Jietou jieTou = this.JieTous[index];
                        if (dBObjectCollection == null)
                        {
                            ltext.DrawText(wd, this.textStyles[2], 4.0);
                            jieTou.Draw(wd, ptEnd1, normal1, (double)this.LineWidth, (DBObjectCollection)null);
                        }
                        else
                        {
                            ltext.AddToCollection(dBObjectCollection, this.textStyles[2], 4);
                            jieTou.Draw((WorldDraw)null, ptEnd1, normal1, (double)this.LineWidth, dBObjectCollection);
                        }
                        pt1 = ptEnd1;
                        if (index < this.JieTous.Count - 1)
                            ptEnd1 = ptEnd1 + normal1 * (double)(Math.Min(this.JieTous[index + 1].Distance, this.JieTous[index + 1].Distance2) - (this.JieTous[index].Length + this.JieTous[index + 1].Length) / 2);
                    }
                    Point3d pt2 = la.MidPoint(pt1, this.endPoint);
                    double num1 = (this.endPoint - pt1).Length + (double)(this.JieTous[this.JieTous.Count - 1].Length / 2);
                    string str2 = this.EndLength == 0 ? la.ceiling(num1, 10).ToString() : la.ceiling((int)(num1 - (double)(this.EndLength / 2)), 10).ToString() + "~" + la.ceiling((int)(num1 + (double)(this.EndLength / 2)), 10).ToString();
                    LText ltext1 = new LText(pt2, str2, flag1 ? normal1 : -normal1, TextHorizontalMode.TextMid, TextVerticalMode.TextTop);
                    if (dBObjectCollection == null)
                        ltext1.DrawText(wd, this.textStyles[2], 4.0);
                    else
                        ltext1.AddToCollection(dBObjectCollection, this.textStyles[2], 4);
                }
                else if (this.SPJType == "" && this.textStyles[2].TextSize > 10.0)
                {
                    string format;
                    // Without joints, a non-empty CD shows the EndLength range around the rounded
                    // length; otherwise a single value is shown with QZ.
                    if (this.CD != "")
                        format = la.ceiling(num - this.EndLength / 2, 10).ToString() + "~" + la.ceiling(num + this.EndLength / 2, 10).ToString();
                    else
                        format = la.ceiling(num, this.QZ).ToString();
                    Point3d middPt = la.MidPoint(this.startPoint, this.endPoint);
                    Point3d pt = middPt + normal1 * (double)this.Position;
                    LText ltext = new LText(pt, format, flag1 ? normal1 : -normal1, TextHorizontalMode.TextMid, TextVerticalMode.TextTop);
                    if (dBObjectCollection == null)
                        ltext.DrawText(wd, this.textStyles[2], 4.0);
                    else
                        ltext.AddToCollection(dBObjectCollection, this.textStyles[2], 4);
                }
                // The BH label sits beside the spec text, offset sideways by the spec text size;
                // labels containing "fendanix" are not drawn.
                if (this.BH != "" && this.textStyles[0].TextSize > 10.0)
                {
                    Point3d point3d = la.MidPoint(this.startPoint, this.endPoint);
                    int num1 = flag1 ? 1 : -1;
                    Point3d pt = point3d + normal1 * (double)this.Position;
                    Point3d ptEnd = pt + normal1.RotateBy(Math.PI / 2.0 * (double)num1, Vector3d.ZAxis) * this.textStyles[1].TextSize;
                    string str = this.BH;
                    Vector3d vec = flag1 ? normal1 : -normal1;
                    LText ltext = new LText(ptEnd, str, vec, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                    if (!this.BH.Contains("fendanix"))
                    {
                        if (dBObjectCollection == null)
                            ltext.DrawText(wd, this.textStyles[0], 2.0);
                        else
                            ltext.AddToCollection(dBObjectCollection, this.textStyles[0], 2);
                    }
                }
                if (this.JbZj.zj1 > 0f && this.textStyles[1].TextSize > 10.0)
                {
                    // Spec text is SL, "(SL1)" for shapes other than 13/14, then the symbol spec.
                    // A BH ending in "&" becomes a "BH#" prefix. Typed bars add "L=" with the
                    // length or CD, and the "L=" is then removed again. BZ is appended without its
                    // leading wall-thickness words unless it consists only of "t" letters.
                    string str1 = this.SL.ToString();
                    if (this.SL1 != 0 && this.ShapeType != (short)13 && this.ShapeType != (short)14)
                        str1 = str1 + "(" + this.SL1.ToString() + ")";
                    if (this.BH != "" && this.BH[this.BH.Length - 1] == '&')
                        str1 = this.BH.Substring(0, this.BH.Length - 1) + "#" + str1;
                    string str2 = str1;
                    if (this.SPJType.Length > 0)
                        str2 = str2 + this.JbZj.ToSymbolString(true) + (this.CD == "" ? "L=" + la.ceiling(num, this.QZ).ToString() : "L=" + this.CD);
                    else
                        str2 += this.JbZj.ToSymbolString(true);
                    string oldValue = str2.Replace("L=", "");
                    if (this.BZ.Length > 0 && !Regex.IsMatch(this.BZ, "^t{2,}$"))
                        oldValue += Regex.Replace(this.BZ, "(方钢管壁厚|瑕疵壁厚|辫结壁厚)\\s{1,}", "");
                    Point3d middPt = la.MidPoint(this.startPoint, this.endPoint);
                    Point3d pt = middPt + normal1 * (double)this.Position;
                    LText ltext = new LText(pt, oldValue, flag1 ? normal1 : -normal1, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                    if (dBObjectCollection == null)
                        ltext.DrawText(wd, this.textStyles[1], 4.0);
                    else
                        ltext.AddToCollection(dBObjectCollection, this.textStyles[1], 4);
                }
                if (dBObjectCollection == null)
                {
                    wd.Geometry.Polyline(polyline, 0, polyline.NumberOfVertices - 1);
                    polyline.Dispose();
                }
                else
                {
                    // During explode the angle texts are produced only when the menu is in 分解显示
                    // mode; the polyline itself is added last.
                    if (cadQ.Current.IsShowDB == isShowDB.分解显示)
                    {
                        GripDataCollection gripDataCollection = new GripDataCollection();
                        this.AddEndGrips(gripDataCollection, dBObjectCollection);
                    }
                    dBObjectCollection.Add((DBObject)polyline);
                }
                return true;
            }
            catch (Exception ex)
            {
                la.WorkingEditor.WriteMessage(ex.Message);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddToTable(ArrayList jgTable)
        {
            // Adds one table row. SPJType rows containing "SPJtype" or equal to "jt_fsd" are a
            // seven-column string array; all others are a Hashtable keyed by column names. The
            // call rewrites BZ, LDbJT and RDbJT on the shape itself, not on a copy.
            if (this.SL == 0)
                return;
            if (this.SPJType.Contains("SPJtype") || this.SPJType == "jt_fsd")
            {
                string[] strArray1 = this.SPJType.Split(',');
                string str1 = strArray1[0];
                string str2 = this.CD.Length <= 3 ? la.ceiling(this.Length, 10).ToString() : this.CD;
                // For code "1210" the description is left text, length, right text; otherwise it
                // is the second SPJType item, left text and length. CD replaces the length when
                // longer than three characters.
                string str3 = str1 == "1210" ? this.leftTexts[0] + " " + str2 + " " + this.rightTexts[0] : strArray1[1] + " " + this.leftTexts[0] + " " + str2;
                string str4 = this.SL.ToString();
                if (str1 == "S_CorssTube2Flage" && this.CD.Length > 3)
                    str4 = (this.SL / 2).ToString() + "(x2)";
                if (this.groupCount > 1)
                    str4 = str4 + "(x" + this.groupCount.ToString();
                string[] strArray2 = new string[7]
                {
          this.BH,
          str1,
          str3,
          this.JbZj.GetLevelDiameterText(),
          str4,
          this.BZ,
          ""
                };
                jgTable.Add(strArray2);
                return;
            }
            Hashtable ht = new Hashtable();
            if (this.BH != "")
                ht.Add("标号", this.BH.Replace("#", ""));
            ht.Add("角钢做参照，否则水平距离为中心线", this.JbZj.GetLevelDiameterText());
            if (this.groupCount > 1)
                ht.Add("根数", this.SL.ToString() + "(x" + this.groupCount.ToString());
            else
                ht.Add("根数", this.SL);
            // End texts are converted to joint names where Jietou.GetJieTouName knows them, then
            // each end is packed with Duanbu.DbToJtData.
            if (!this.SPJType.Contains("enboCurve"))
            {
                if (Jietou.GetJieTouName(this.LDbJT).Length > 0)
                    this.LDbJT = Jietou.GetJieTouName(this.LDbJT);
                if (Jietou.GetJieTouName(this.RDbJT).Length > 0)
                    this.RDbJT = Jietou.GetJieTouName(this.RDbJT);
                ht.Add("左端头", Duanbu.DbToJtData(this.leftEndType, this.leftAngle, this.leftTexts, this.leftLengths, this.LDbJT, true));
                ht.Add("右端头", Duanbu.DbToJtData(this.rightEndType, this.rightAngle, this.rightTexts, this.rightLengths, this.RDbJT, false));
            }
            if (this.SPJType != "jt_fsd" && Regex.IsMatch(this.SPJType, "^jt[\\d]{1}|^jt_d_w_fzt_j_[\\d]{1,}$"))
                this.BZ = "瑕疵壁厚 " + this.BZ;
            string[] strArray = new string[this.JieTous.Count + 1];
            if (this.JieTous.Count > 0)
            {
                Vector3d normal = (this.endPoint - this.startPoint).GetNormal();
                List<string> stringList = new List<string>();
                Point3d point3d1 = this.startPoint;
                Point3d point3d2 = this.startPoint + normal * ((double)Math.Min(this.JieTous[0].Distance, this.JieTous[0].Distance2) - this.leftExtraLength - (double)(this.JieTous[0].Length / 2));
                for (int index = 0; index < this.JieTous.Count; ++index)
                {
                    // 标尺 gets one length per piece (with Distance2 ranges) plus the last piece,
                    // following the same centre walk as DrawShape. 断点里程 gets the joint type's
                    // first character (or its number text when the type has no name) followed by
                    // the joint length.
                    double num1 = (point3d2 - point3d1).Length + (double)((this.JieTous[index].Length + (index != 0 ? this.JieTous[index - 1].Length : 0)) / 2);
                    if (this.JieTous[index].Distance2 != 0 && this.JieTous[index].Distance2 != this.JieTous[index].Distance)
                        strArray[index] = la.ceiling(num1, 10).ToString() + "~" + la.ceiling((double)this.JieTous[index].Distance2, 0).ToString();
                    else
                        strArray[index] = la.ceiling(num1, 10).ToString();
                    point3d1 = point3d2;
                    if (index < this.JieTous.Count - 1)
                        point3d2 = point3d2 + normal * (double)(Math.Min(this.JieTous[index + 1].Distance, this.JieTous[index + 1].Distance2) - (this.JieTous[index].Length + this.JieTous[index + 1].Length) / 2);
                    Jietou jieTou = this.JieTous[index];
                    string typeName = jieTou.Type.ToString() == "0" ? jieTou.Type.ToString() : jieTou.Type.ToString().Substring(0, 1);
                    stringList.Add(typeName + jieTou.Length.ToString());
                }
                double num4 = (this.endPoint - point3d1).Length + (double)(this.JieTous[this.JieTous.Count - 1].Length / 2);
                if (this.EndLength != 0)
                    strArray[strArray.Length - 1] = la.ceiling(num4 - (double)(this.EndLength / 2), 10).ToString() + "~" + la.ceiling(num4 + (double)(this.EndLength / 2), 10).ToString();
                else
                    strArray[strArray.Length - 1] = la.ceiling(num4, 10).ToString();
                ht.Add("断点里程", stringList.ToArray());
                this.BZ = "长度" + la.ceiling(this.Length, 10).ToString() + this.BZ;
            }
            else if (this.EndLength != 0)
            {
                strArray[0] = la.ceiling(this.Length - (double)(this.EndLength / 2), 10).ToString() + "~" + la.ceiling(this.Length + (double)(this.EndLength / 2), 10).ToString();
            }
            else
            {
                strArray[0] = la.ceiling(this.Length, this.QZ).ToString();
            }
            // "baby" shapes replace the 标尺 list with the rounded length and the first left segment
            // text.
            if (this.SPJType.Contains("baby"))
            {
                ht.Add("类型", "baby");
                strArray = new string[2];
                strArray[0] = la.ceiling(this.Length, this.QZ).ToString();
                strArray[1] = this.leftTexts[0];
            }
            ht.Add("标尺", strArray);
            // Slanted hooks (angle neither 0 nor ±90) add an angle note to BZ. "1210+" texts give
            // only the degrees; others give "∠", la.ceiling of sin(angle)·first segment with 5,
            // then the degrees. E.g. 45° and 300 give sin 45°·300 ≈ 212. The last character is
            // dropped before the note is added.
            if (this.leftAngle != 0 && Math.Abs(this.leftAngle) != 90 || this.rightAngle != 0 && Math.Abs(this.rightAngle) != 90)
            {
                string str = "";
                if (this.leftAngle != 0 && Math.Abs(this.leftAngle) != 90)
                {
                    if (this.leftTexts[0].Contains("1210+"))
                        str = str + "" + Math.Abs(this.leftAngle).ToString() + "°";
                    else
                        str = str + "∠" + la.ceiling(Math.Sin((double)(Math.Abs(this.leftAngle) / 180f) * Math.PI) * (double)this.leftLengths[0], 5).ToString() + "" + Math.Abs(this.leftAngle).ToString() + "°";
                }
                if (this.rightAngle != 0 && Math.Abs(this.rightAngle) != 90)
                {
                    if (this.rightTexts[0].Contains("1210+"))
                        str = str + "" + Math.Abs(this.rightAngle).ToString() + "°";
                    else
                        str = str + "∠" + la.ceiling(Math.Sin((double)(Math.Abs(this.rightAngle) / 180f) * Math.PI) * (double)this.rightLengths[0], 5).ToString() + "" + Math.Abs(this.rightAngle).ToString() + "°";
                }
                this.BZ = "交角共：" + str.Substring(0, str.Length - 1) + "，" + this.BZ;
            }
            if (this.BZ != "")
                ht.Add("长度", (this.JYB.X > 0.0 ? "※" : "") + this.BZ);
            jgTable.Add(ht);
        }

        /// <summary>
        /// 判断两根钢架线是否相同
        /// </summary>
        /// <param name="s1"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsSameAs(SteelShape s1)
        {
            // Two bars match when rounded lengths differ by at most 10 and spec, CD, special mark
            // and BZ are equal (plus SL for special bars). The ends must match possibly mirrored,
            // and the joints must have the same count, Distances (first one without
            // leftExtraLength) and types. Joint lengths and Distance2 are not compared.
            if (Math.Abs(la.ceiling(s1.Length, s1.QZ) - la.ceiling(this.Length, this.QZ)) > 10 || !this.JbZj.Equal(s1.JbZj) || this.CD != s1.CD || this.isSpecialMark != s1.isSpecialMark || this.BZ != s1.BZ)
                return false;
            if (this.isSpecialMark && this.SL != s1.SL)
                return false;
            if (!this.IsSameEnds(s1))
                return false;
            if (this.JieTous.Count != s1.JieTous.Count)
                return false;
            if (this.JieTous.Count > 0)
            {
                for (int index = 0; index < this.JieTous.Count; ++index)
                {
                    int distance1 = this.JieTous[index].Distance;
                    int distance2 = s1.JieTous[index].Distance;
                    if (index == 0)
                    {
                        distance1 -= (int)this.leftExtraLength;
                        distance2 -= (int)s1.leftExtraLength;
                    }
                    if (distance1 != distance2)
                        return false;
                    if (this.JieTous[index].Type != s1.JieTous[index].Type)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断两端端部是否相同
        /// </summary>
        /// <param name="s1"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsSameEnds(SteelShape s1)
        {
            // Allows a bar to match its mirror. It fails only when no end type of one equals any
            // end type of the other; the segment arrays may match directly or crosswise.
            if (s1.leftEndType != this.leftEndType && s1.rightEndType != this.rightEndType && s1.leftEndType != this.rightEndType && s1.rightEndType != this.leftEndType)
                return false;
            if (s1.leftEndType > 0 || this.leftEndType > 0 || s1.rightEndType > 0 || this.rightEndType > 0)
            {
                if (!this.IsEqual(s1.leftLengths, this.leftLengths) || !this.IsEqual(s1.rightLengths, this.rightLengths))
                {
                    if (!this.IsEqual(s1.leftLengths, this.rightLengths) || !this.IsEqual(s1.rightLengths, this.leftLengths))
                        return false;
                }
                // Different angles still match when one end is straight on both and the other ends
                // agree in magnitude, or when all angles are negated directly or crosswise. E.g.
                // left 30 / right 0 matches left 0 / right −30.
                if (s1.leftAngle != this.leftAngle || s1.rightAngle != this.rightAngle)
                {
                    int num1 = Math.Abs(s1.leftAngle);
                    int num2 = Math.Abs(s1.rightAngle);
                    int num3 = Math.Abs(this.leftAngle);
                    int num4 = Math.Abs(this.rightAngle);
                    if (num1 != 0 || num3 != 0 || num2 != num4)
                    {
                        if (num2 != 0 || num4 != 0 || num1 != num3)
                        {
                            if (num1 != 0 || num4 != 0 || num2 != num3)
                            {
                                if (num2 != 0 || num3 != 0 || num1 != num4)
                                {
                                    if (s1.leftAngle != -this.leftAngle || s1.rightAngle != -this.rightAngle)
                                    {
                                        if (s1.leftAngle != -this.rightAngle || s1.rightAngle != -this.leftAngle)
                                            return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 判断两个整形数组是否相等
        /// </summary>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEqual(int[] n1, int[] n2)
        {
            // Two null arrays count as equal, one null array does not, otherwise the elements are
            // compared in order.
            if (n1 == null && n2 == null)
                return true;
            return n1 != null && n2 != null && ((IEnumerable<int>)n1).SequenceEqual<int>((IEnumerable<int>)n2);
        }
    }
}
