/*
 * Normalises numbers typed into property fields, merges and trims axis-aligned 2D lines, and wraps
 * an AutoCAD solid whose fields are kept as XData on the entity. The two converters clean up
 * numbers typed as text: one divides values whose magnitude is above 20 by 1000, and the other
 * multiplies values below 20 by 1000 into an integer. MBLine keeps a segment ordered along its
 * axis, so JoinLine can merge colinear neighbours and LineCut can trim a segment where it crosses
 * a polyline. MuBanSolid3d builds a prism or loft from a closed outline, and Update3dSolid then
 * SaveXData writes its fields in a fixed order that the XData constructor reads back by index. It
 * draws a text label at the solid's box centre shifted by TextV, and its one grip moves that
 * offset.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Tool;
using CADDraw.Shape;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.EditorInput;

namespace CADDraw.MoBan
{
    /// <summary>
    /// 膨胀层风格转换器
    /// </summary>
    public class BGStrConverter : StringConverter
    {
        /// <summary>
        /// Text that fails the pattern gives 0. A match whose magnitude is above 20 is divided by
        /// 1000 and rounded to three places: "150" gives 0.15 and "-150" gives -0.15, while "1.5"
        /// and "20" are returned unchanged.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value.ToString().Trim();

            // The pattern takes an optional leading minus and digits with at most one dot, so ".5"
            // and "1e3" fail and fall through to 0.
            if (s.Length > 0 && Regex.IsMatch(s, "^-?(([0-9]\\d*\\.?\\d*)|(0\\.\\d*[0-9]))$"))
            {
                double d = double.Parse(s);
                if (Math.Abs(d) > 20)
                    return Math.Round(d / 1000, 3);
                else
                    return d;
            }
            else
                return 0;
        }
    }

    /// <summary>
    /// 层高风格转换器
    /// </summary>
    public class CGStrConverter : StringConverter
    {
        /// <summary>
        /// The result is always an int. "3.2" is below 20 and becomes 3200, "2800" stays 2800, and
        /// "2800.7" is truncated to 2800; a minus sign, an empty string or any other mismatch
        /// returns 3000.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value.ToString().Trim();

            if (s.Length > 0 && Regex.IsMatch(s, "^(([0-9]\\d*\\.?\\d*)|(0\\.\\d*[0-9]))$"))
            {
                double d = double.Parse(s);
                // The cast truncates after scaling, so "2.9999" gives 2999 rather than 3000.
                if (Math.Abs(d) < 20)
                    return (int)(d * 1000);
                else
                    return (int)d;
            }
            else
                return 3000;
        }
    }
    /// <summary>
    /// 表示一条 X 轴或者 Y 轴走向的直线
    /// </summary>
    public class MBLine
    {
        /// <summary>
        /// 0 means the line is still active; JoinLine and LineCut set -1 when a line has been
        /// absorbed or should be discarded, and the line stays in its list.
        /// </summary>
        public int Mark;
        public bool IsX;
        public LineSegment2d L;

        /// <summary>
        /// 从一条现有的直线构建一个新的本类的对象
        /// 本线的起点始终在终点的左下方
        /// </summary>
        /// <param name="L0">当前直线</param>
        public MBLine(LineSegment2d L0)
        {
            // The segment is normalised through Tools.LineS2dRectify before its direction is
            // derived from it.
            Tools.LineS2dRectify(ref L0);
            L = L0;
            IsX = Tools.IsX(L);
        }

        /// <summary>
        /// 从一个基本图形直线对象构建一个新的本类的对象
        /// 本线的起点始终在终点的左下方
        /// </summary>
        /// <param name="line"></param>
        public MBLine(Line line)
        {
            L = new LineSegment2d(line.StartPoint.ToPoint2d(), line.EndPoint.ToPoint2d());
            Tools.LineS2dRectify(ref L);
            IsX = Tools.IsX(L);
        }

        /// <summary>
        /// 从一个基本图形直线对象构建一个新的本类的对象
        /// </summary>
        /// <param name="line"></param>
        public MBLine(Line line, bool isx)
        {
            L = new LineSegment2d(line.StartPoint.ToPoint2d(), line.EndPoint.ToPoint2d());
            // The caller's direction is used for both the endpoint ordering and IsX, instead of
            // deriving it from the geometry.
            LineS2dRectify(ref L, isx);
            IsX = isx;
        }

        /// <summary>
        /// 直线段由左至右或者有下至上
        /// </summary>
        /// <param name="L0"></param>
        /// <param name="isx"></param>
        public static void LineS2dRectify(ref LineSegment2d L0, bool isx)
        {
            // Swaps the endpoints when the start lies beyond the end along the chosen axis. For
            // example, (5,0)-(1,0) with isx true becomes (1,0)-(5,0); equal coordinates are left
            // as they are.
            bool b = false;
            if (isx)
            {
                if (L0.StartPoint.X > L0.EndPoint.X)
                    b = true;
            }
            else
            {
                if (L0.StartPoint.Y > L0.EndPoint.Y)
                    b = true;
            }
            if (b)
            {
                L0 = new LineSegment2d(L0.EndPoint, L0.StartPoint);
            }
        }

        /// <summary>
        /// 合并轴线
        /// 要求直线平行且非常近，合并成一条（暂定）
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="minLen"></param>
        public static void JoinLine(List<MBLine> lines, double minLen = 0)
        {
            // This is a pairwise scan over lines with Mark 0. An absorbed partner gets Mark -1 and
            // line i takes over the merged extent, so JoinLine only gives correct extents when
            // every line is ordered the same way along its axis.
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Mark == 0)
                {
                    Point2d sp1 = lines[i].L.StartPoint;
                    Point2d ep1 = lines[i].L.EndPoint;
                    for (int k = i + 1; k < lines.Count; k++)
                    {
                        if (lines[k].Mark == 0 && lines[i].IsX == lines[k].IsX && lines[i].L.IsColinearTo(lines[k].L, new Tolerance(0.01, 5)))
                        {
                            int mNbr_head = 0;
                            int sNbr_end = 0;
                            // This is an ellipse test. If the distances from k's start to i's two
                            // ends add up to less than i's length plus 2*minLen+2, then k's start
                            // lies on or near segment i. Example: i runs (0,0)-(10,0) and k starts
                            // at (12,0); the sum is 14, which fails with minLen 0 (limit 12) and
                            // passes with minLen 2 (limit 16).
                            if ((lines[k].L.StartPoint - sp1).Length + (lines[k].L.StartPoint - ep1).Length < lines[i].L.Length + minLen * 2 + 2)
                            {
                                mNbr_head = 1;
                            }
                            if ((lines[k].L.EndPoint - sp1).Length + (lines[k].L.EndPoint - ep1).Length < lines[i].L.Length + minLen * 2 + 2)
                            {
                                sNbr_end = 1;
                            }
                            if (mNbr_head + sNbr_end > 0)
                            {
                                lines[k].Mark = -1;
                                // Each end of i is kept where k's matching end falls inside i;
                                // otherwise it is extended to k's end.
                                lines[i].L.Set(mNbr_head > 0 ? sp1 : lines[k].L.StartPoint, sNbr_end > 0 ? ep1 : lines[k].L.EndPoint);
                                // If both of k's ends are inside i, then k is contained and i's
                                // extent has not changed, so the scan goes on with the same
                                // sp1/ep1. Otherwise i has grown, and i-- with break restarts the
                                // scan for this line using its new endpoints.
                                if (mNbr_head + sNbr_end >= 2)
                                    continue;
                                else
                                {
                                    i--;
                                    break;
                                }
                            }
                            // The second test swaps the roles and asks whether i's own endpoints
                            // lie within k, which catches a k that overhangs i at one or both
                            // ends.
                            mNbr_head = 0;
                            sNbr_end = 0;
                            if ((lines[k].L.StartPoint - sp1).Length + (lines[k].L.EndPoint - sp1).Length < lines[k].L.Length + minLen * 2 + 2)
                            {
                                mNbr_head = 1;
                            }
                            if ((lines[k].L.StartPoint - ep1).Length + (lines[k].L.EndPoint - ep1).Length < lines[k].L.Length + minLen * 2 + 2)
                            {
                                sNbr_end = 1;
                            }
                            if (mNbr_head + sNbr_end > 0)
                            {
                                lines[k].Mark = -1;
                                // Any end of i that lies inside k is replaced by k's end. If both
                                // lie inside, i takes on k's full extent, and the scan always
                                // restarts.
                                lines[i].L.Set(mNbr_head > 0 ? lines[k].L.StartPoint : sp1, sNbr_end > 0 ? lines[k].L.EndPoint : ep1);
                                {
                                    i--;
                                    break;
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 以轴线切割墙线
        /// 如果无法切割或线段自外轴线切出来的线段短于minLen则Mark为-1
        /// 如果能切割则返回后半段或者null
        /// </summary>
        /// <param name="line"></param>
        /// <param name="polyline"></param>
        /// <param name="minLen"></param>
        /// <returns></returns>
        public static MBLine LineCut(MBLine line, Polyline polyline, double minLen)
        {
            // Builds one LineSegment2d per vertex index of the polyline.
            List<LineSegment2d> Ls = new List<LineSegment2d>();
            for (int i = 0; i < polyline.NumberOfVertices; i++)
            {
                Ls.Add(polyline.GetLineSegment2dAt(i));
            }

            List<Point2d> PPs = new List<Point2d>();
            for (int i = 0; i < Ls.Count; i++)
            {
                // Edges nearly parallel to the line, within a 0.1 tolerance, are skipped because
                // they give no single crossing point. Only the first intersection of each
                // remaining edge is kept.
                if (!line.L.IsParallelTo(Ls[i], new Tolerance(0.1, 5)))
                {
                    Point2d[] PP = line.L.IntersectWith(Ls[i], new Tolerance(0.01, 5));
                    if (PP != null)
                        PPs.Add(PP[0]);
                }
            }
            if (PPs.Count > 1)
            {
                // The order direction comes from Tools.IsX on the geometry, not from line.IsX.
                if (Tools.IsX(line.L))
                    PPs.Sort((a, b) => a.X.CompareTo(b.X));//X向墙
                else
                    PPs.Sort((a, b) => a.Y.CompareTo(b.Y));//Y向墙
                // len1 is the stub before the first crossing and len2 is the stub after the last;
                // whatever lies between the outer crossings is discarded.
                double len1 = (line.L.StartPoint - PPs[0]).Length;
                double len2 = (line.L.EndPoint - PPs[PPs.Count - 1]).Length;
                // With both stubs at or below minLen, the line is only marked -1, its geometry is
                // left alone and null is returned.
                if (len1 <= minLen && len2 <= minLen)//两头都短
                {
                    line.Mark = -1; //被切割梁直线
                }
                else if (len1 > minLen && len2 > minLen)  //两头都长,切两段
                {
                    // The start part stays in line and the end part comes back as a new MBLine.
                    // Example: line (0,0)-(100,0) crossing at x=30 and x=60 with minLen 10 becomes
                    // 0–30, and 60–100 is returned.
                    Point2d p1 = line.L.EndPoint;
                    line.L.Set(line.L.StartPoint, PPs[0]);
                    return new MBLine(new LineSegment2d(PPs[PPs.Count - 1], p1));
                }
                else
                {
                    if (len1 > minLen) //起段长终段短
                    {
                        line.L.Set(line.L.StartPoint, PPs[0]);
                    }
                    else if (len2 > minLen)//起段短终段长
                    {
                        line.L.Set(PPs[PPs.Count - 1], line.L.EndPoint);
                    }
                }
            }
            else if (PPs.Count == 1)
            {
                // With a single crossing the longer side is kept, and a tie keeps the start side.
                // Example: 0–100 crossing at 30 becomes 30–100. Both sides have to be strictly
                // shorter than minLen for the line to be marked -1.
                double len1 = (line.L.StartPoint - PPs[0]).Length;
                double len2 = (line.L.EndPoint - PPs[0]).Length;
                if (len1 < minLen && len2 < minLen)
                {
                    line.Mark = -1; //两短直线
                }
                else if (len1 >= len2)
                {
                    line.L.Set(line.L.StartPoint, PPs[0]);
                }
                else if (len1 < len2)
                {
                    line.L.Set(PPs[0], line.L.EndPoint);
                }
            }
            // Null also comes back when there are no crossings, and in that case the line is left
            // unchanged.
            return null;
        }


    }

    public class MuBanSolid3d : ShapeBase
    {
        /// <summary>
        /// 显示3D实体
        /// </summary>
        public static bool IsShowSolid3d = false;

        //数据信息
        public int ShapeType1 = 0;//第二类型
        public string BH1;//标记或墙体步骤
        public int BH2 = 0;//标记或墙体图层编号
        public int ID = 0;//ID,在单个文件中的几何信心ID
        public int Sign = 0;//标志，区分平行实体
        public string Data;//数据，如墙体厚度，墙体高度
        public int Mark = 0;//标记为，用来辅助创建实体
        public Vector3d V3;//起始点到基线上一点的三维向量
        public Vector2d V2;//基线的二维向量
        public Vector3d TextV;//文本偏移值

        //内部   
        internal Solid3d Solid;
        /// <summary>
        /// Set in the XData-reading constructor; DrawText uses index 2.
        /// </summary>
        internal TextStyle[] TextStyles;
        /// <summary>
        /// The left perpendicular of V2's unit direction, computed when loading.
        /// </summary>
        internal Vector3d U1;

        public MuBanSolid3d() { BH1 = ""; Data = ""; }

        /// <summary>
        /// 从图形实体中读取扩增数据
        /// </summary>
        /// <param name="solid3d"></param>
        /// <param name="xData"></param>
        public MuBanSolid3d(Solid3d solid3d, TypedValue[] xData)
        {
            // These are assigned before the try, so if the read fails part way they hold empty
            // strings rather than null.
            BH1 = "";
            Data = "";
            try
            {
                Solid = solid3d;

                // Index 0 holds the application name. Indexes 1 to 12 must follow the exact order
                // SaveXData writes, and the casts must match the 16- or 32-bit codes used there.
                ShapeType = (Int16)xData[1].Value;
                ShapeType1 = (Int16)xData[2].Value;
                Version = (Int16)xData[3].Value;
                BH1 = (string)xData[4].Value;
                BH2 = (Int32)xData[5].Value;
                ID = (Int32)xData[6].Value;
                Sign = (Int32)xData[7].Value;
                Data = (string)xData[8].Value;
                Mark = (Int32)xData[9].Value;

                // Vectors are kept as XData points. V2 is rebuilt from X and Y only, since
                // SaveXData writes it with Z set to 0.
                Point3d P3 = (Point3d)xData[10].Value;
                V3 = new Vector3d(P3.X, P3.Y, P3.Z);
                Point3d P2 = (Point3d)xData[11].Value;
                V2 = new Vector2d(P2.X, P2.Y);
                Point3d P = (Point3d)xData[12].Value;
                TextV = new Vector3d(P.X, P.Y, P.Z);
                TextStyles = Tools.ZiGao(MuBan.Current.MBZG);
                U1 = Tools.RotateLeft90(V2.GetNormal()).ToVector3d();

            }
            catch (System.Exception ex)
            {
                // A short array or a mismatched type only prints a message; fields read before the
                // failure keep their values and the rest keep their defaults.
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// 保存扩增数据
        /// </summary>
        public void SaveXData()
        {
            try
            {
                Version = 1;
                List<TypedValue> lst = new List<TypedValue>();
                // AutoCAD accepts entity XData only when the application name is registered in the
                // drawing's RegAppTable.
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, ShapeType));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, ShapeType1));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, Version));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, BH1));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, BH2));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, ID));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, Sign));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, Data));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, Mark));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataXCoordinate, new Point3d(V3.X, V3.Y, V3.Z)));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataXCoordinate, new Point3d(V2.X, V2.Y, 0)));
                lst.Add(new TypedValue((int)DxfCode.ExtendedDataXCoordinate, new Point3d(TextV.X, TextV.Y, TextV.Z)));

                ResultBuffer rb = new ResultBuffer(lst.ToArray());
                // Assigning XData needs Solid to be set and open for write; otherwise the
                // exception is reported by the catch below.
                Solid.XData = rb;
            }
            catch (System.Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        internal Solid3d GetSolid3d(Polyline polyline,double elevation,int height,int mbStep,bool isAddArifice)
        {
            // This is the bottom elevation. From step 3 on, the solid hangs height below
            // elevation, so elevation 3000 with height 200 gives 2800. Below step 3 the bottom is
            // -height plus MuBan.Current.Q_XDTG, so with Q_XDTG 0 it is -200.
            double elevationT=mbStep >= 3 ? elevation - height : (-height) + MuBan.Current.Q_XDTG;
            if (isAddArifice)
            {
                Entity[] loops = new Entity[0];
                Solid3d solid=new Solid3d { RecordHistory=true};

                // This closes the caller's polyline in place before cloning it. The loft runs from
                // the bottom clone to the top clone with no guide curves.
                if (!polyline.Closed) polyline.Closed = true;
                Polyline polyline1 = (Polyline)polyline.Clone();
                Polyline polyline2 = (Polyline)polyline.Clone();
                polyline1.Elevation = elevation;
                polyline2.Elevation = elevationT;
                Entity[] paths = new Entity[] { polyline2, polyline1 };
                solid.CreateLoftedSolid(paths, loops, null, new LoftOptions());
                return solid;
            }
            else
            {
                // Without the loft, vertex rings at the top elevation and at elevationT are passed
                // to Tools.CreateSolid in that order.
                int NumberOfVertices = polyline.NumberOfVertices;
                Point3d[] pts1 = new Point3d[NumberOfVertices];
                Point3d[] pts2 = new Point3d[NumberOfVertices];
                for (int i = 0; i < NumberOfVertices; i++)
                {
                    pts2[i] = new Point3d(polyline.GetPoint3dAt(i).X, polyline.GetPoint3dAt(i).Y, elevation);
                    pts1[i] = new Point3d(polyline.GetPoint3dAt(i).X, polyline.GetPoint3dAt(i).Y, elevationT);
                }

                return Tools.CreateSolid(pts2, pts1);
            }

        }

        /// <summary>
        /// ShapeType is fixed at 41 and the step goes into ShapeType1. V2 and TextV are not
        /// touched, so SaveXData writes whatever values they already hold.
        /// </summary>
        internal void Update3dSolid(Solid3d solid3d, int MbStep, string BH1, int BH2, int ID, int Sign, Vector3d V3, string Data, int Mark)
        {
            this.Solid = solid3d;
            this.ShapeType = 41;
            this.ShapeType1 = MbStep;
            this.BH1 = BH1;
            this.BH2 = BH2;
            this.ID = ID;
            this.Sign = Sign;
            this.V3 = V3;
            this.Data = Data;
            this.Mark = Mark;

            SaveXData();
        }

        /// <summary>
        /// Appends one segment per vertex, including the closing segment from the last vertex back
        /// to the first, and returns the index of the longest. lines must be empty on entry because
        /// lines[i] is read back by loop index. A tie keeps the earlier index, so a 10 by 5
        /// rectangle returns 0, and no vertices also returns 0.
        /// </summary>
        public static int GetMaxLengthID(Polyline polyline, List<LineSegment2d> lines)
        {
            double length = 0;
            int maxLengthID = 0;
            for (int i = 0, j = polyline.NumberOfVertices; i < j; i++)
            {
                lines.Add(new LineSegment2d(polyline.GetPoint2dAt(i), polyline.GetPoint2dAt(i + 1 <= j - 1 ? i + 1 : 0)));
                if (lines[i].Length > length)
                {
                    length = lines[i].Length;
                    maxLengthID = i;
                }
            }

            return maxLengthID;
        }

        /// <summary>
        /// 添加下拉三角
        /// </summary>
        /// <param name="grips">夹点集</param>
        internal void AddGrip(GripDataCollection grips)
        {
            // The grip sits at the solid's box centre shifted by TextV, the same offset DrawText
            // adds to the label position.
            Point3d P0 = Solid.Bounds.Value.Centre();
            grips.Add(new EGrip("Mov", "", P0 + TextV));
        }
        /// <summary>
        /// 偏移夹点
        /// </summary>
        /// <param name="grips"></param>
        /// <param name="v2"></param>
        internal void MoveGrip(GripDataCollection grips, Vector3d v2)
        {
            foreach (GripData item in grips)
            {
                // TextV is shifted and saved once for every grip tagged "Mov" in the collection.
                if (item is EGrip && (item as EGrip).Tag == "Mov")
                {
                    TextV = TextV + v2;
                    SaveXData();
                }
            }
        }
        #region 绘制实体
        /// <summary>
        /// Only the text label is drawn through this path, and the result is DrawText's, which is
        /// always true.
        /// </summary>
        public override bool WorldDraw(WorldDraw wd)
        {
            return DrawText(wd);
        }

        internal void Draw(DBObjectCollection ms)
        {
            DrawText(null, ms);
        }

        /// <summary>
        /// When ms is null the label goes to the WorldDraw context; otherwise it is added to the
        /// collection. The text direction is V2 rotated 90 degrees to the left.
        /// </summary>
        private bool DrawText(WorldDraw wd= null, DBObjectCollection ms = null)
        {
            var e1 = Solid.Bounds.Value;
            var P1 = Tools.MidPoint(e1.MinPoint, e1.MaxPoint) + TextV;
            var text = new LText(P1 , Data, Tools.RotateLeft90(V2).ToVector3d(), TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
            if (ms == null)
                text.DrawText(wd, TextStyles[2], 10);
            else            
                text.AddToCollection(ms, TextStyles[2], 10);
            return true;
        }
        #endregion
    }

}
