/*
 * Models a bar layout drawn inside a closed polyline boundary. The polyline's extended data holds
 * the numbering, the reinforcement text, the layout mode, the bar direction and the label offset,
 * and the constructor reads these back by fixed index in the order SaveXData writes them.
 * UpdateStyle turns those values into an inset boundary, a start point, row and column counts and
 * label strings, then calls SetShowEnum with no target just to count bars into SL. Drawing, to the
 * screen or into an entity collection for exploding, reruns SetShowEnum to place circles and adds
 * three text lines at the label point. The label grip edits TextV and writes the data back, ToTXT
 * and ReadTXT save and restore public properties in a text file, and AddDG and Compare supply
 * table rows and grouping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Attributes;
using CADDraw.Tool;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace CADDraw.Shape
{
    public class LaGou : ShapeBase
    {
        #region 属性
        /// <summary>
        /// polyline is the stored boundary. polylineNew is the inset boundary built by UpdateStyle,
        /// and bars are placed only at grid points that fall inside it.
        /// </summary>
        internal Polyline polyline, polylineNew;
        internal Point2d pt0;           //起点坐标
        internal TextStyle[] style;

        /// <summary>
        /// Perpendicular to Vector2 (Vector2 turned a quarter turn). Rows step along it, and the
        /// label lines are stacked along it.
        /// </summary>
        internal Vector2d v2j;          //基准线方向
        internal GangJinS gangjin;      //钢筋属性
        /// <summary>
        /// Comma-split Data. Index 0 picks the label form, index 2 becomes ry1, and from index 3
        /// onward the fields feed ry2 and the table row.
        /// </summary>
        internal string[] strData;
        internal string ry1 = "";   //计算钢筋根数
        internal string ry2 = "";   //图上显示语言文字

        /// <summary>
        /// Set by UpdateStyle from the extent divided by the spacing, plus one, so both edges get a
        /// bar position.
        /// </summary>
        internal int row, col;//放置的行数和列数
        internal int r0;    //夹点管理用参数

        #endregion
        #region IJXProp属性接口赋值
        private string bh = "";
        public string BH
        {
            get { return bh; }
            set { bh = value; }
        }
        private string pj = "";
        public string PJ
        {
            get { return pj; }
            set { pj = value; }
        }
        private string data = "";
        public string Data
        {
            get { return data; }
            set { data = value; }
        }
        private string bjfs = "";
        public string BJFS
        {
            get { return bjfs; }
            set { bjfs = value; }
        }
        private string zyqd = "";
        public string ZYQD
        {
            get { return zyqd; }
            set { zyqd = value; }
        }
        private string sxqd = "";
        public string SXQD
        {
            get { return sxqd; }
            set { sxqd = value; }
        }
        #endregion
        /// <summary>
        /// Saved as a short (1 or 0). When true, the layout asks for the axis-aligned rectangle
        /// path in UpdateStyle.
        /// </summary>
        public bool IsJX;
        public int SL;
        public string ZG;
        /// <summary>
        /// Direction that the bars in a row step along. It is also the text direction of all three
        /// labels.
        /// </summary>
        public Vector2d Vector2;
        /// <summary>
        /// Offset of the label point from the boundary's bounding-box centre, so the label follows
        /// the shape when it moves.
        /// </summary>
        public Vector3d TextV;
        // Sort keys of the renumbering (ToolCenter) and the table export (ETreeView).
        public int BhNo;
        public int FirstLayer;
        #region 构造函数
        public LaGou()
        {
            ZG = EMenu.Current.ZG.ZG;
            style = Tools.ZiGao(ZG);
        }
        public LaGou(Polyline polyline, TypedValue[] xData)
        {
            ZG = EMenu.Current.ZG.ZG;

            // A missing or mistyped entry throws, and the message is written to the editor. Fields
            // read before the failure keep their values, but style stays null, so drawing returns
            // false and no grip is offered.
            try
            {
                this.polyline = polyline;
                Version = (short)xData[2].Value;
                BH = (string)xData[3].Value;
                PJ = (string)xData[4].Value;
                Data = (string)xData[5].Value;
                IsJX = (short)xData[6].Value > 0 ? true : false;
                Point3d v = (Point3d)xData[7].Value;
                Vector2 = new Vector2d(v.X, v.Y);
                // Version 2 stores the label offset itself. Older data stores an absolute point,
                // so the current bounds centre is subtracted to get the offset.
                if (Version == 2)
                {
                    Point3d v3 = (Point3d)xData[8].Value;
                    TextV = new Vector3d(v3.X, v3.Y, v3.Z);
                }
                else
                {
                    TextV = (Point3d)xData[8].Value - Tools.Centre(polyline.Bounds.Value);
                }
                BJFS = (string)xData[9].Value;
                ZYQD = (string)xData[10].Value;
                SXQD = (string)xData[11].Value;
                SL = (int)xData[12].Value;
                ZG = (string)xData[13].Value;
                UpdateStyle();
            }
            catch (System.Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        private void UpdateStyle()
        {
            // A zero second spacing falls back to the first, so square grids need only one spacing
            // in PJ.
            gangjin = new GangJinS(PJ);
            if (gangjin.jj2 == 0) gangjin.jj2 = gangjin.jj1;
            // The placeholder character in the edge-distance expressions is replaced by the
            // matching bar spacing before Tools.CalcByJs evaluates the text.
            double spacing1 = Tools.CalcByJs(ZYQD.Replace("洹", gangjin.jj1 + ""));
            double spacing2 = Tools.CalcByJs(SXQD.Replace("洹", gangjin.jj2 + ""));
            strData = Data.Split(',');
            ry1 = strData[2];
            // ry2 starts with "@" for label forms B and H. Form M takes its text from field 5 and
            // every other form from field 3, so Data needs at least 4 fields (6 for M).
            ry2 = (strData[0] == "B" || strData[0] == "H") ? "@" : "";
            ry2 += strData[0] == "M" ? strData[5] : strData[3];
            Point2d min = Tools.ToPoint2d(polyline.Bounds.Value.MinPoint); Point2d max = Tools.ToPoint2d(polyline.Bounds.Value.MaxPoint);
            Point2d o = Tools.ToPoint2d(Tools.Centre(polyline.Bounds.Value));
            Vector2d l = max - min;
            double L = l.Length;

            v2j = Vector2.RotateBy(Math.PI / 2);

            bool isEquidistant = IsJX;
            // The rectangle path is used only when the boundary has 4 vertices and its two
            // diagonals differ by at most 5, as a rectangle's diagonals do. An unset IsJX also
            // takes this path when Vector2 is exactly (1,0) and the same test holds with a strict
            // < 5.
            if (IsJX)//等利边布筋 ***最正常 顶点最少为4
            {
                if (polyline.NumberOfVertices != 4 || Math.Abs((polyline.GetPoint2dAt(0) - polyline.GetPoint2dAt(2)).Length - (polyline.GetPoint2dAt(1) - polyline.GetPoint2dAt(3)).Length) > 5)
                    isEquidistant = false;
            }
            else if (Vector2 == new Vector2d(1, 0) && polyline.NumberOfVertices == 4)
            {
                if (Math.Abs((polyline.GetPoint2dAt(0) - polyline.GetPoint2dAt(2)).Length - (polyline.GetPoint2dAt(1) - polyline.GetPoint2dAt(3)).Length) < 5)
                    isEquidistant = true;
            }

            if (isEquidistant)
            {
                // Inset = edge distance minus the spacing scaled by (1 - Gssr), floored at 0. For
                // example, spacing1 300, jj1 200 and Gssr 0.5 give 300 - 100 = 200.
                double deltaX = Math.Max(spacing1 - gangjin.jj1 * (1 - EMenu.Current.Gssr), 0);
                double deltaY = Math.Max(spacing2 - gangjin.jj2 * (1 - EMenu.Current.Gssr), 0);

                Point2d ptStart = new Point2d(min.X + deltaX, min.Y + deltaY);
                Point2d ptEnd = new Point2d(max.X - deltaX, max.Y - deltaY);

                polylineNew = new Polyline();
                polylineNew.AddVertexAt(0, ptStart, 0, 0, 0);
                polylineNew.AddVertexAt(1, new Point2d(ptStart.X, ptEnd.Y), 0, 0, 0);
                polylineNew.AddVertexAt(2, ptEnd, 0, 0, 0);
                polylineNew.AddVertexAt(3, new Point2d(ptEnd.X, ptStart.Y), 0, 0, 0);
                polylineNew.Closed = true;
                pt0 = min + Vector2 * spacing1 + v2j * spacing2;//起点坐标

                // Truncating division plus one. A 1000-wide box with jj1 200 gives col 6, and 1050
                // also gives 6.
                col = (int)((max.X - min.X) / gangjin.jj1) + 1;
                row = (int)((max.Y - min.Y) / gangjin.jj2) + 1;
            }
            else
            {
                // General shape: the boundary is offset by the negated inset distance. The grid is
                // then laid out in the frame of Vector2 and v2j instead of the world axes.
                polylineNew = Tools.GetPolyline(polyline, -(double)(Math.Max(spacing1 - gangjin.jj1 * (1 - EMenu.Current.Gssr), 0)));

                // L is the bounding-box diagonal, so lines of half-length L through the centre are
                // long enough to take the projection of every vertex.
                LineSegment2d LineV = new LineSegment2d(o + (-Vector2 * L), o + (Vector2 * L));
                LineSegment2d LineH = new LineSegment2d(o + (-v2j * L), o + (v2j * L));

                var lstV = new List<Point2d>();
                var lstH = new List<Point2d>();

                for (int i = 0; i < polyline.NumberOfVertices; i++)
                {
                    lstV.Add(Tools.GetProjectedPoint(polyline.GetPoint2dAt(i), LineV));//得到外边的点
                    lstH.Add(Tools.GetProjectedPoint(polyline.GetPoint2dAt(i), LineH));//得到外边的点
                }
                //计算第一根钢筋的起点  不需要由Polyline的左下方得来！不需要用Bounds 重复计算降低性能
                lstV.Sort((a, b) => a.X.CompareTo(b.X));
                lstH.Sort((a, b) => a.Y.CompareTo(b.Y));

                // p0 is the vertex projection lowest in Y on the v2j line. The line through it
                // along Vector2 is one edge of the shape's box in the rotated frame.
                Point2d p0 = lstH[0]; LineSegment2d LineW = new LineSegment2d(p0 + (-Vector2 * L), p0 + (Vector2 * L));

                // Projecting the lowest-X projection onto that edge gives the box corner the grid
                // starts from. It is then moved in by spacing1 along both directions.
                pt0 = Tools.GetProjectedPoint(lstV[0], LineW);
                pt0 = pt0 + Vector2 * spacing1 + v2j * spacing1;//起点坐标

                Vector2d v;
                // Columns come from the spread of projections along Vector2 and rows from the
                // spread along v2j, each divided by its spacing, plus one.
                v = lstV[lstV.Count - 1] - lstV[0]; col = (int)(v.Length / gangjin.jj1) + 1;
                v = lstH[lstH.Count - 1] - lstH[0]; row = (int)(v.Length / gangjin.jj2) + 1;
            }
            style = Tools.ZiGao(ZG);
            // Both targets are null, so this pass draws nothing and only recomputes SL for the
            // labels and the table.
            SetShowEnum(null, null);
        }
        #endregion

        #region 常规函数
        /// <summary>
        /// colorID -1 derives a colour from the current one, -2 leaves the colour untouched (used
        /// after a grip edit), and values of 0 or more are applied directly.
        /// </summary>
        public void SaveXData(int colorID)
        {
            try
            {
                ShapeType = 19;
                Version = 2;
                List<TypedValue> tvList = new List<TypedValue>();
                // The order here must match the indices read by the constructor: 0 app name, 1
                // type, 2 version, 3 BH and so on up to 13 ZG.
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName));
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, ShapeType));     //1070 
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, Version));       //1070 
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, BH));          //1000  构件编号
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, PJ));          //1000  钢筋配筋
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, Data));        //1000  数据

                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, (short)(IsJX ? 1 : 0)));            //排序
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataWorldPosition, new Point3d(Vector2.X, Vector2.Y, 0)));   //1010 
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataWorldPosition, new Point3d(TextV.X, TextV.Y, TextV.Z)));  //1010 
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, BJFS));          // 1000 
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, ZYQD));          //  1000 
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, SXQD));          //1000   

                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, SL));              //数量1071
                tvList.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, ZG));
                ResultBuffer rb = new ResultBuffer(tvList.ToArray());
                polyline.XData = rb;

                if (polyline != null && colorID == -1)//不指定颜色
                {
                    // Maps ColorIndex % 7 onto 1–6: 0→1, 1→2, 2→3, 3→4, 4→6, 5→6, 6→1. For
                    // example, ColorIndex 10 gives 3 and then 4.
                    colorID = polyline.ColorIndex % 7;
                    colorID = colorID <= 5 ? (colorID == 4 ? colorID + 2 : colorID + 1) : colorID - 5;
                }
                //整体颜色随机
                if (colorID > -2 && EMenu.Current.IsChangeColor != IsChangeColor.不改变)
                {
                    // With the cycling-colour setting, the index is applied. Any other changing
                    // setting uses the database's current colour instead.
                    if (colorID > -1 && EMenu.Current.IsChangeColor == IsChangeColor.循环色)
                        polyline.ColorIndex = colorID;
                    else
                        polyline.Color = Tools.WorkingDocument.Database.Cecolor;
                }
            }
            catch (System.Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        internal void ToTXT()
        {
            StreamWriter sw = new StreamWriter(AutoDraw.GongNengLei, false, System.Text.Encoding.UTF8);
            try
            {
                // Only public properties are written, one "Name=value" line each, so public fields
                // such as IsJX and SL are not saved.
                var pis = GetType().GetProperties();
                foreach (var pi in pis)
                    sw.WriteLine(pi.Name + "=" + pi.GetValue(this, null));
                sw.Close();
            }
            finally
            {
                if (sw != null)
                    sw.Dispose();
            }
        }
        internal void ReadTXT()
        {
            string file = AutoDraw.GongNengLei;
            if (!File.Exists(file)) return;
            List<string> lst = new List<string>();
            //读取文件，生成对象
            StreamReader sr = new StreamReader(file, System.Text.Encoding.UTF8);
            try
            {
                // Blank lines are skipped, and every other line is kept for matching by property
                // name.
                for (string line = sr.ReadLine(); line != null; line = sr.ReadLine())
                {
                    if (line != "")
                        lst.Add(line);
                }
                sr.Close(); sr.Dispose();
            }
            finally
            {
                if (sr != null)
                    sr.Dispose();
            }
            if (lst.Count > 0)
            {
                try
                {
                    var pis = GetType().GetProperties();
                    foreach (var pi in pis)
                    {
                        foreach (string line in lst)
                        {
                            int index = line.IndexOf('=');
                            // The first line whose text before "=" equals the property name wins.
                            // An empty value breaks out and leaves that property unchanged.
                            if (index > 0 && pi.Name == line.Substring(0, index))
                            {
                                var str = line.Substring(pi.Name.Length + 1);
                                if (str.Length <= 0) break;
                                // Convert.ChangeType turns the text back into the property's type.
                                // A failure aborts the rest of the load, and the error is shown in
                                // a message box.
                                pi.SetValue(this, Convert.ChangeType(str, pi.PropertyType), null);
                                break;
                            }
                        }
                    }
                    // Data may have changed, so strData is split again. ry1, ry2 and the layout
                    // are not rebuilt here.
                    strData = Data.Split(',');
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message + "\n可以尝试删除该文件所在目录（很可能是大小写写错了）");
                }
            }
        }
        #endregion
        #region 夹点部分
        internal void Grips(GripDataCollection grips)
        {
            if (style == null) return;
            Point3d m = Tools.Centre(polyline.Bounds.Value);
            // The grip sits one and a half text heights along v2j from the label point, near the
            // top line of text.
            grips.Add(new EGrip("文字偏移", "", m + TextV + Tools.ToVector3d(v2j) * style[0].TextSize * 1.5));
        }
        internal void MoveGripPoints(GripDataCollection grips, Vector3d v)
        {
            foreach (GripData item in grips)
            {
                if (item is EGrip && (item as EGrip).Tag == "文字偏移")
                {
                    Point3d c = Tools.Centre(polylineNew.Bounds.Value);
                    Point3d pt3 = c + TextV + v;

                    //判断顶点是否在内部
                    int n = polylineNew.NumberOfVertices;
                    Point2d[] vertices = new Point2d[n];
                    for (int i = 0; i < n; i++) vertices[i] = polylineNew.GetPoint2dAt(i);

                    // A move is accepted only when the new label point is not outside the inset
                    // boundary. Rejected moves leave TextV as it was.
                    if (Tools.PointInPolygon(Tools.ToPoint2d(pt3), null, vertices) != 0)
                    {
                        TextV = pt3 - c;
                        // -2 writes the new offset to the extended data without touching the
                        // colour.
                        SaveXData(-2);
                    }
                }
            }
        }
        #endregion
        #region 创建形石方法
        private void SetShowEnum(WorldDraw vs, DBObjectCollection vsCollection = null)
        {
            if (polylineNew == null) return;
            SL = 0;
            Point2d pt1 = pt0;

            int n = polylineNew.NumberOfVertices;
            Point2d[] vertices = new Point2d[n];
            for (int i = 0; i < n; i++) vertices[i] = polylineNew.GetPoint2dAt(i);//获得构件内部点

            // Layout B makes a second pass, shifted half a spacing along both directions, giving a
            // staggered second grid. Other layouts make one pass.
            for (int k = 1; k <= (BJFS == "B" ? 2 : 1); k++)
            {
                for (int j = 0; j < row; j++)
                {
                    Point2d p0 = pt1 + v2j * (j * gangjin.jj2);
                    for (int i = 0; i < col; i++)
                    {
                        Point2d pt = p0 + Vector2 * (i * gangjin.jj1);
                        // Only points inside the inset boundary are drawn and counted. For
                        // example, 3 rows by 4 columns, all inside, with layout B gives SL 24.
                        if (Tools.PointInPolygon(pt, null, vertices) > 0)
                        {
                            // Circles of radius 20 go to the screen when vs is set, into the
                            // collection when it is set, and nowhere when both are null.
                            if (vs != null)
                                vs.Geometry.Circle(Tools.ToPoint3d(pt), 20, Vector3d.ZAxis);
                            else if (vsCollection != null)
                                vsCollection.Add(new Circle(Tools.ToPoint3d(pt), Vector3d.ZAxis, 20));
                            SL++;
                        }
                    }
                }
                Point2d mm = pt1 + (Vector2 * (gangjin.jj1 / 2));
                pt1 = mm + (v2j * (gangjin.jj2 / 2));
            }
        }

        public override bool WorldDraw(WorldDraw wd) { return RealWordDraw(wd); }

        //分解显示
        internal void SetToDBC(DBObjectCollection dbset) { RealWordDraw(null, dbset); }
        //提取主绘制Function
        private bool RealWordDraw(WorldDraw vs, DBObjectCollection vsCollection = null)
        {
            if (style == null) return false;
            // Screen drawing draws the bars and the original boundary. Exploding adds the bars and
            // a straight-edged copy of the inset boundary only in the exploded display mode, and
            // otherwise adds just the text.
            if (vsCollection == null)
            {
                SetShowEnum(vs, vsCollection); vs.Geometry.Polyline(polyline, 0, polyline.NumberOfVertices);
            }
            else if (EMenu.Current.IsShowDB == isShowDB.分解显示)
            {
                SetShowEnum(vs, vsCollection);
                Polyline pline = new Polyline();
                for (int i = 0; i < polylineNew.NumberOfVertices; i++)
                    pline.AddVertexAt(i, polylineNew.GetPoint2dAt(i), 0, 0, 0);
                pline.Closed = true;
                vsCollection.Add(pline);

            }
            Point3d pt = Tools.Centre(polyline.Bounds.Value);
            // Three lines are stacked along v2j: the number above the label point, the count and
            // spacing text on it, and below it the bar total, bar symbol and first letter of BJFS.
            LText topText = new LText(pt + TextV + Tools.ToVector3d(v2j) * style[0].TextSize, BH, Tools.ToVector3d(Vector2), TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
            if (vsCollection == null) topText.DrawText(vs, style[0], 10); else topText.AddToCollection(vsCollection, style[0], 10);
            LText midText = new LText(pt + TextV, ry1 + "根@" + ry2, Tools.ToVector3d(Vector2), TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
            if (vsCollection == null) midText.DrawText(vs, style[1], 10); else midText.AddToCollection(vsCollection, style[1], 10);
            Point3d pt2 = pt + TextV - Tools.ToVector3d(v2j) * style[1].TextSize;
            LText botText = new LText(pt2, SL.ToString() + gangjin.ToSymbol(PJ) + BJFS[0].ToString(), Tools.ToVector3d(Vector2), TextHorizontalMode.TextMid, TextVerticalMode.TextVerticalMid);
            if (vsCollection == null) botText.DrawText(vs, style[1], 10); else botText.AddToCollection(vsCollection, style[1], 10);
            return true;
        }
        #endregion
        internal void AddDG(ArrayList Est)
        {
            //这个IF是避免0根钢筋，此时文字依旧是正常生成的。
            if (SL > 0)
            {
                string a0 = string.Join(",", strData, 3, strData.Length - 3);
                // PJ must contain "@", because the text after the first "@" is the spacing shown
                // in the row. a0 rejoins the Data fields from index 3 onward.
                string[] LTstr = { BH, strData[1], a0, gangjin.GetLevelDiameterText(), SL.ToString(), "@" + PJ.Split('@')[1] + BJFS[0].ToString(), "" };
                Est.Add(LTstr);
            }
        }

        /// <summary>
        /// Two layouts match when their bar specifications are equal and their ry1 and ry2 texts
        /// agree. Number, count and shape are not compared.
        /// </summary>
        internal bool Compare(LaGou lg)
        {
            if (!gangjin.Equal(lg.gangjin) || ry2 != lg.ry2 || ry1 != lg.ry1)
                return false;

            return true;
        }
    }
}
