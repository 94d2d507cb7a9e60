/*
 * Models a skeleton line drawn in AutoCAD as a Line entity that carries its settings as
 * application xdata. One constructor builds a new Line from two points and text fields and adds it
 * to the drawing in its own transaction; the other rebuilds the fields from an existing Line and
 * its xdata array, then runs CalcCount. CalcCount sets SL, sideCount, middleCount and cgLength,
 * and DrawShape reads those counts to place cross ticks along the line. DrawShape sends its output
 * either to transient graphics (WorldDraw) or to a collection of polylines (Explode). SaveXData
 * writes fields in the fixed order the second constructor reads by index, and FillJieMian and
 * AddGangJinRow turn Data into seven-column rows.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace CADDraw.Shape
{
    /// <summary>
    /// 绘制骨架
    /// </summary>
    public class GuJin : ShapeBase
    {
        /// <summary>
        /// 具体线段
        /// </summary>
        private Line mZDM_1;
        //起点坐标
        internal Point3d startPoint;
        //终点坐标
        internal Point3d endPoint;
        /// <summary>
        /// 槽钢型号
        /// </summary>
        private GangJinS shape;
        //槽钢线长度
        private double cgLength;
        /// <summary>
        /// Number of ticks at jj1 spacing on each end zone, set by CalcCount and reset to 0 when
        /// the middle remainder is too short for the split layout.
        /// </summary>
        private int sideCount;
        /// <summary>
        /// Number of ticks at jj2 spacing in the middle; DrawShape uses the split layout only when
        /// this is above zero.
        /// </summary>
        private int middleCount;
        /// <summary>
        /// 数量
        /// </summary>
        public int SL;
        /// <summary>
        /// 骨架编号
        /// </summary>
        public string BH;
        /// <summary>
        /// 骨架型号
        /// </summary>
        public string PJ;
        /// <summary>
        /// 骨架方向
        /// </summary>
        public string JieM;
        /// <summary>
        /// 骨间全
        /// </summary>
        public string JMQ;
        /// <summary>
        /// 钢架梁上信息
        /// </summary>
        public string Data;
        /// <summary>
        /// 起步距
        /// </summary>
        public int QBJ;
        /// <summary>
        /// 字高
        /// </summary>
        public string ZG;
        /// <summary>
        /// 骨架编号转为整数，为了后台排序
        /// </summary>
        public int bh_int;
        /// <summary>
        /// 骨架长度
        /// </summary>
        public double len;
        /// <summary>
        /// 重复骨架数量，方便统计
        /// </summary>
        public int count;
        // Sort keys of the renumbering (ToolCenter).
        public int FirstLayer;
        public int SecondLayer;
        public int Sc;
        //构造函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GuJin(Point3d spt, Point3d ept, string bh, string pj, string jiem, string jmq, string data)
        {
            // The blank and 50 defaults are overwritten from the parameters below, while count
            // starts at 1; CalcCount is not run in this constructor, so SL, sideCount and
            // middleCount keep their default of zero on this instance.
            BH = "";
            PJ = "";
            JieM = "";
            JMQ = "";
            Data = "";
            QBJ = 50;
            count = 1;
            mZDM_1 = null;
            startPoint = spt;
            endPoint = ept;
            BH = bh;
            PJ = pj;
            JieM = jiem;
            JMQ = jmq;
            Data = data;
            // QBJ comes from the current menu setting combined with the profile text, and is the
            // inset from each end where DrawShape puts the first tick.
            QBJ = Tools.QiBuJu(EMenu.Current.QBJ, pj);
            ZG = EMenu.Current.ZG.ZG;
            // The parsed profile supplies the jj1 and jj2 step distances used by CalcCount and
            // DrawShape.
            shape = new GangJinS(PJ);
            using (var transaction = Tools.WorkingTransaction())
            {
                // Passing -2 skips every colour branch in AddXData, and because mZDM_1 is null a
                // new Line is made from the two points, tagged with xdata and committed on the
                // skeleton layer.
                Tools.AddEntity(transaction, AddXData(-2), AutoDraw.LayerName_GuJin);
                transaction.Commit();
            }
        }
        /// <summary>
        /// The xData array must follow the layout SaveXData writes; a missing index or a wrong cast
        /// throws, is caught below and only reported, leaving the fields set so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GuJin(Line line, TypedValue[] xData)
        {
            BH = "";
            PJ = "";
            JieM = "";
            JMQ = "";
            Data = "";
            QBJ = 50;
            count = 1;
            try
            {
                mZDM_1 = line;
                len = line.Length;
                this.startPoint = line.StartPoint;
                this.endPoint = line.EndPoint;
                // Index 0 is the application name and index 1 the shape type, so reading starts at
                // 2; the casts follow the group codes, 1070 holding a short and 1071 a 32-bit
                // integer.
                Version = (short)xData[2].Value;
                BH = (string)xData[3].Value;
                PJ = (string)xData[4].Value;
                JieM = (string)xData[5].Value;
                JMQ = (string)xData[6].Value;
                Data = (string)xData[7].Value;
                QBJ = (int)xData[8].Value;
                ZG = (string)xData[9].Value;
                shape = new GangJinS(PJ);
                // The return value is dropped; what matters are the count fields CalcCount sets on
                // this instance.
                this.CalcCount(shape);
            }
            catch (Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// 计算骨间数
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int CalcCount(GangJinS shape)
        {
            double num;
            // The distance is taken from the stored points, so it equals the line length only
            // while they match the Line.
            Vector3d vector3d = startPoint - endPoint;
            // Usable length is the full length minus the QBJ inset at both ends, rounded through
            // Tools.ceiling.
            num = Tools.ceiling(vector3d.Length - QBJ * 2, 0);
            // Worked numbers: length 3100 and QBJ 50 give 3000; with jj1 200 and Gssr 0 this is
            // 3000/200 + 2.001 = 17.001, truncated to 17, or 16 when Gssr is 1; the extra 0.001
            // keeps a quotient like 14.9999 from losing a tick.
            SL = (int)(num / shape.jj1 + 2.001 - Attributes.EMenu.Current.Gssr);
            // A positive jj2 switches to the split layout, with jj1 spacing in the two end zones
            // and jj2 spacing between them.
            if (shape.jj2 > 0)
            {
                // When JMQ matches this pattern its whole text is the end-zone length; int.Parse
                // throws if the text is not a plain integer.
                if (Regex.IsMatch(JMQ, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21630)))
                {
                    cgLength = int.Parse(JMQ);
                }
                else if (JieM.Length > 4 && Regex.IsMatch(JieM, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21644)))
                {
                    // Otherwise part of JieM is extracted, its text after the first character is
                    // substituted into JMQ, and Tools.CalcByJs evaluates the result as the
                    // end-zone length.
                    string text = Regex.Match(JieM, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21670)).Value;
                    if (JMQ.Contains(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21690)) && !JMQ.Contains(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21696)))
                    {
                        // This rewrites the JMQ field itself, so the changed text is what
                        // SaveXData later stores and what IsSame compares.
                        JMQ = JMQ.Replace(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21704), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21710));
                    }
                    cgLength = Tools.CalcByJs(Regex.Replace(JMQ, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21718), text.Substring(1)));
                }
                // If neither branch above set cgLength it keeps its earlier value, which is 0 on a
                // first call; the count uses the same rounding as SL.
                sideCount = (int)((cgLength - QBJ) / shape.jj1 + 2.001 - Attributes.EMenu.Current.Gssr);
                // Middle remainder is the usable length minus both end zones of (sideCount - 1)
                // jj1 steps: with 3000, jj1 150 and sideCount 5 it is 3000 - 4*150*2 = 1800.
                int num2 = (int)num - (sideCount - 1) * shape.jj1 * 2;
                // The middle must hold at least about two jj2 steps (less Gssr) before the split
                // layout is used.
                if (num2 >= shape.jj2 * (2.001 - Attributes.EMenu.Current.Gssr))
                {
                    // Continuing the example with jj2 200 and Gssr 0: 1800/200 = 9 middle ticks,
                    // and SL becomes 5*2 + 9 = 19.
                    middleCount = (int)(num2 / shape.jj2 + Attributes.EMenu.Current.Gssr);
                    SL = sideCount * 2 + middleCount;
                }
                else
                {
                    // SL keeps the uniform jj1 count from above, and middleCount is left as it
                    // was.
                    sideCount = 0;
                }
            }
            // The counts are stored on this instance whichever profile is passed, so a call from
            // FillJieMian with another profile also changes what DrawShape draws.
            return SL;
        }
        /// <summary>
        /// 将数据放入Resbuf中，方便写入xdata
        /// </summary>
        /// <param name="bs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveXData(List<TypedValue> bs)
        {
            try
            {
                // ShapeType 18 and Version 1 are written on every save, so a version read from
                // older xdata is replaced.
                ShapeType = 18;
                Version = 1;
                // Group 1001 with the application name must come first; the remaining groups keep
                // the order the Line constructor reads: version at 2, BH at 3 through ZG at 9.
                bs.Add(new TypedValue(1001, AutoDraw.AppName));
                bs.Add(new TypedValue(1070, ShapeType));
                bs.Add(new TypedValue(1070, Version));
                bs.Add(new TypedValue(1000, BH));
                bs.Add(new TypedValue(1000, PJ));
                bs.Add(new TypedValue(1000, JieM));
                bs.Add(new TypedValue(1000, JMQ));
                bs.Add(new TypedValue(1000, Data));
                bs.Add(new TypedValue(1071, QBJ));
                bs.Add(new TypedValue(1000, ZG));
            }
            catch (Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// A colorID of -2 leaves the colour alone, -1 asks for the next colour in the cycle from
        /// the existing line, and 0 or more is used as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line AddXData(int colorID)
        {
            // The existing Line is reused when this instance was built from one; otherwise a new
            // Line is made from the points.
            Line mZDM_2 = this.mZDM_1;
            if (mZDM_2 == null)
            {
                mZDM_2 = new Line(startPoint, endPoint);
            }
            else if (colorID == -1)
            {
                // Cycle on the index modulo 7: 6 becomes 1, 4 becomes 6, any other value goes up
                // by one, so 1 gives 2, 5 gives 6, and 0 or 7 give 1.
                colorID = mZDM_2.ColorIndex % 7;
                if (colorID > 5)
                {
                    colorID -= 5;
                }
                else if (colorID == 4)
                {
                    colorID += 2;
                }
                else
                {
                    colorID++;
                }
            }
            List<TypedValue> list = new List<TypedValue>();
            SaveXData(list);
            ResultBuffer xData = new ResultBuffer(list.ToArray());
            mZDM_2.XData = xData;
            // A new Line with -1 keeps -1 and falls to the else branch, taking the database's
            // current colour instead of a cycled index.
            if (colorID > -2 && Attributes.EMenu.Current.IsChangeColor != IsChangeColor.不改变)
            {
                if (colorID > -1 && Attributes.EMenu.Current.IsChangeColor == IsChangeColor.循环色)
                {
                    mZDM_2.ColorIndex = colorID;
                }
                else
                {
                    mZDM_2.Color = Tools.WorkingDocument.Database.Cecolor;
                }
            }
            return mZDM_2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsSame(GuJin other)
        {
            // Lengths may differ by up to 50 units; Data, PJ, JieM and JMQ must match exactly,
            // while BH, QBJ and ZG are not compared, and len is 0 on instances from the point
            // constructor.
            if (Math.Abs(len - other.len) <= 50.0 && Data == other.Data)
            {
                // The non-short-circuit | evaluates both comparisons but gives the same result as
                // ||.
                if (!(PJ != other.PJ | (JieM != other.JieM)))
                {
                    return !(JMQ != other.JMQ);
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// 重写WorldDraw方法，实现临时图形（当光标停在一个对象上时，这个对象将被重新绘制）
        /// </summary>
        /// <param name="wd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd)
        {
            // DrawShape always returns true.
            return DrawShape(wd);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Explode(DBObjectCollection va)
        {
            // With a null WorldDraw, va must be non-null here, because DrawShape chooses the
            // WorldDraw branch whenever va is null.
            DrawShape(null, va);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DrawShape(Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd, DBObjectCollection va = null)
        {
            // normal is the unit direction from start to end; v2 is that direction turned a
            // quarter turn about Z, so every tick spans 80 units to either side of the line, 160
            // in all.
            Vector3d v = this.endPoint - this.startPoint;
            Vector3d normal = v.GetNormal();
            Vector3d v2 = normal.RotateBy(1.5707963267948966, Vector3d.ZAxis);
            // The first ticks sit QBJ in from each end; point3d and point3d2 then step inward from
            // these positions.
            Point3d point3d = this.startPoint + normal * (double)QBJ;
            Point3d point3d2 = this.endPoint - normal * (double)QBJ;
            if (va == null)
            {
                wd.Geometry.WorldLine(this.startPoint, this.endPoint);
                wd.Geometry.WorldLine(point3d + v2 * 80.0, point3d + -v2 * 80.0);
                wd.Geometry.WorldLine(point3d2 + v2 * 80.0, point3d2 + -v2 * 80.0);
            }
            else
            {
                AddLine(va, this.startPoint, this.endPoint);
                AddLine(va, point3d + v2 * 80.0, point3d + -v2 * 80.0);
                AddLine(va, point3d2 + v2 * 80.0, point3d2 + -v2 * 80.0);
            }
            // Uniform layout: SL - 2 more ticks step from the start tick by jj1, which with the
            // two end ticks makes SL ticks in all.
            if (middleCount == 0 && SL > 2)
            {
                for (int i = 0; i < SL - 2; i++)
                {
                    point3d += normal * (double)shape.jj1;
                    if (va == null)
                    {
                        wd.Geometry.WorldLine(point3d + v2 * 80.0, point3d + -v2 * 80.0);
                    }
                    else
                    {
                        AddLine(va, point3d + v2 * 80.0, point3d + -v2 * 80.0);
                    }
                }
            }
            else if (middleCount > 0)
            {
                // Split layout: each end gets sideCount - 1 more ticks stepping inward by jj1,
                // then middleCount ticks continue from the start side by jj2.
                for (int j = 1; j < sideCount; j++)
                {
                    point3d += normal * (double)shape.jj1;
                    point3d2 += -normal * (double)shape.jj1;
                    if (va == null)
                    {
                        wd.Geometry.WorldLine(point3d + v2 * 80.0, point3d + -v2 * 80.0);
                        wd.Geometry.WorldLine(point3d2 + v2 * 80.0, point3d2 + -v2 * 80.0);
                    }
                    else
                    {
                        AddLine(va, point3d + v2 * 80.0, point3d + -v2 * 80.0);
                        AddLine(va, point3d2 + v2 * 80.0, point3d2 + -v2 * 80.0);
                    }
                }
                for (int k = 0; k < middleCount; k++)
                {
                    point3d += normal * (double)shape.jj2;
                    if (va == null)
                    {
                        wd.Geometry.WorldLine(point3d + v2 * 80.0, point3d + -v2 * 80.0);
                    }
                    else
                    {
                        AddLine(va, point3d + v2 * 80.0, point3d + -v2 * 80.0);
                    }
                }
            }
            // Style 0 is used for BH, 1 for PJ and 2 for Data, and a label is drawn only when its
            // style's height exceeds 10.
            Autodesk.AutoCAD.GraphicsInterface.TextStyle[] textStyles = Tools.ZiGao(this.ZG);
            Point3d point3d3 = Tools.MidPoint(this.startPoint, this.endPoint);
            if (BH.Length > 0 && textStyles[0].TextSize > 10.0)
            {
                // PJ sits 100 units to the v2 side of the midpoint and BH a further PJ text height
                // beyond it; Data goes on the opposite side, all aligned along the line.
                LText lText = new LText(point3d3 + v2 * (100.0 + textStyles[1].TextSize), BH, normal, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                if (va == null)
                {
                    lText.DrawText(wd, textStyles[0], 10.0);
                }
                else
                {
                    lText.AddToCollection(va, textStyles[0], 10);
                }
            }
            if (PJ.Length > 0 && textStyles[1].TextSize > 10.0)
            {
                LText lText2 = new LText(point3d3 + v2 * 100.0, PJ, normal, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                if (va == null)
                {
                    lText2.DrawText(wd, textStyles[1], 10.0);
                }
                else
                {
                    lText2.AddToCollection(va, textStyles[1], 10);
                }
            }
            if (Data.Length > 0 && textStyles[2].TextSize > 10.0)
            {
                LText lText3 = new LText(point3d3 + -v2 * (100.0 + textStyles[2].TextSize), Data, normal, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                if (va == null)
                {
                    lText3.DrawText(wd, textStyles[2], 10.0);
                }
                else
                {
                    lText3.AddToCollection(va, textStyles[2], 10);
                }
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddLine(DBObjectCollection objs, Point3d sp, Point3d ep)
        {
            // Both vertices are inserted at index 0, so the finished polyline runs from ep back to
            // sp.
            Polyline polyline = new Polyline(2);
            polyline.AddVertexAt(0, Tools.ToPoint2d(sp), 0.0, 0.0, 0.0);
            polyline.AddVertexAt(0, Tools.ToPoint2d(ep), 0.0, 0.0, 0.0);
            objs.Add(polyline);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void FillJieMian(ArrayList jiemian)
        {
            // Each comma-separated piece of Data is split by a pattern into fields; field 0
            // decides whether the piece becomes a row from AddGangJinRow or is handled by the
            // label logic below.
            string[] array = Data.Split(',');
            for (int i = 0; i < array.Length; i++)
            {
                string[] array2 = Regex.Split(array[i], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21730));
                if (array2.Length > 1 && Regex.IsMatch(array2[0], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21740)))
                {
                    AddGangJinRow(jiemian, i, array2);
                    continue;
                }
                string text = "";
                string text2 = "";
                string text3 = "";
                // This chain replaces exact field-0 texts with the forms the tests below expect; a
                // text matching none is left as it was.
                if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21758))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21768);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21782))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21792);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21806))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21816);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21830))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21840);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21854))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21866);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21880))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21892);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21906))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21918);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21932))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21946);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21960) || array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21968))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21976);
                }
                else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21990))
                {
                    array2[0] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(21998);
                }
                string text4 = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22012);
                string text5 = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22072);
                // A match here on a pattern built around text4 uses a fixed label and keeps the
                // whole of field 0 as the detail text.
                if (Regex.IsMatch(array2[0], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22132) + text4 + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22138) + text4 + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22148)))
                {
                    text = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22166);
                    text2 = array2[0];
                }
                else if (Regex.IsMatch(array2[0], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22180)))
                {
                    // Otherwise field 0 is the label, and field 1 becomes the detail only when it
                    // fits the pattern paired with that label; the later test can still replace
                    // it.
                    text = array2[0];
                    if (((array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22198) || array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22212)) || array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22226)) && Regex.IsMatch(array2[1], text5))
                    {
                        text2 = array2[1];
                    }
                    else if (((array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22240) || array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22254)) || array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22268)) && Regex.IsMatch(array2[1], text5 + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22282)))
                    {
                        text2 = array2[1];
                    }
                    else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22316) && Regex.IsMatch(array2[1], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22330)))
                    {
                        text2 = array2[1];
                    }
                    else if (array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22414) && Regex.IsMatch(array2[1], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22428)))
                    {
                        text2 = array2[1];
                    }
                    if ((array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22524) || array2[0] == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22538)) && Regex.IsMatch(array2[1], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22552)))
                    {
                        text2 = array2[1];
                    }
                }
                // A detail containing '*' is split there: the part before stays as the detail and
                // the part after goes, with a prefix, into the count suffix.
                if (Regex.IsMatch(text2, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22626)))
                {
                    string[] array3 = text2.Split('*');
                    text2 = array3[0];
                    text3 = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22648) + array3[1];
                }
                // For merged duplicates (count above 1) the count is appended to the count column.
                if (count > 1)
                {
                    text3 = text3 + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22654) + count;
                }
                text2 = Regex.Replace(text2, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22660), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22676));
                // A row is added only when the label is exactly five characters and the detail is
                // longer than one character; other pieces add nothing.
                if (text.Length != 5 || text2.Length <= 1)
                {
                    continue;
                }
                // A profile found inside the piece itself takes priority over the skeleton's own
                // PJ.
                GangJinS gangJinS = ((!Regex.IsMatch(array[i], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22682))) ? new GangJinS(PJ) : new GangJinS(Regex.Match(array[i], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22732)).Value));
                if (gangJinS.gs == 0)
                {
                    // A zero count is filled from CalcCount, which also rewrites SL, sideCount and
                    // middleCount on this instance.
                    gangJinS.gs = CalcCount(gangJinS);
                }
                if (text == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22898) && gangJinS.GetLevelDiameterText()[0] == 'A')
                {
                    text = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22912);
                }
                // Columns: BH only for the piece at index 0 of Data, label, detail, level/diameter
                // text, count with suffixes, spacing text with jj2 added when above 2, and an
                // empty last column.
                jiemian.Add(new string[7]
                {
                    (i == 0) ? BH : "",
                    text,
                    text2,
                    gangJinS.GetLevelDiameterText(),
                    gangJinS.gs + text3,
                    D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22926) + gangJinS.jj1 + ((gangJinS.jj2 > 2) ? (D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22932) + gangJinS.jj2) : ""),
                    ""
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddGangJinRow(ArrayList jiemian, int i, string[] array2)
        {
            // Field 1 is split on '+': with one part it is the bar spec; with more, the second
            // part is the spec and the first and third give the two end lengths.
            string[] array3 = array2[1].Split('+');
            GangJin gangJin = new GangJin((array3.Length <= 1) ? array3[0] : array3[1]);
            // Both end lengths default to 15 times zj1, so a zj1 of 20 gives 300 for each.
            int[] array4 = new int[2]
            {
                (int)(gangJin.zj1 * 15f),
                (int)(gangJin.zj1 * 15f)
            };
            if (array3.Length > 1)
            {
                if (Regex.IsMatch(array3[0], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22938)))
                {
                    // A part matching this pattern gives a number that is multiplied by zj1; any
                    // other part is parsed as a literal length, and int.Parse throws on
                    // non-numeric text.
                    array4[0] = (int)((float)int.Parse(Regex.Match(array3[0], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22950)).Value) * gangJin.zj1);
                }
                else
                {
                    array4[0] = int.Parse(array3[0]);
                }
                if (array3.Length > 2)
                {
                    if (Regex.IsMatch(array3[2], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22964)))
                    {
                        array4[1] = (int)((float)int.Parse(Regex.Match(array3[2], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22976)).Value) * gangJin.zj1);
                    }
                    else
                    {
                        array4[1] = int.Parse(array3[2]);
                    }
                }
            }
            // Without field 2 the deduction is 100; a matching field 2 gives a deduction from the
            // sum of KouJian's two values, otherwise field 2 is note text, which field 3 replaces
            // when present.
            int num = 100;
            string text = "";
            if (array2.Length > 2)
            {
                if (Regex.IsMatch(array2[2], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(22990)))
                {
                    int[] array5 = KouJian(array2[2], gangJin.zj1);
                    num = array5[0] + array5[1];
                }
                else
                {
                    text = array2[2];
                }
                if (array2.Length > 3)
                {
                    text = array2[3];
                }
            }
            Vector3d v = startPoint - endPoint;
            // The straight length is the point distance minus the deduction, rounded by
            // Tools.ceiling with a step argument of 10.
            int num2 = Tools.ceiling(v.Length - num, 10);
            // The first two characters of field 0 and the rest are each parsed as integers, and a
            // positive value puts the first or second end length before or after the straight
            // length; with 300 ends and 2900 straight the text joins 300, 2900 and 300.
            string text2 = ((int.Parse(array2[0].Substring(0, 2)) <= 0) ? "" : (array4[0] + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23160))) + num2;
            if (int.Parse(array2[0].Substring(2)) > 0)
            {
                text2 = text2 + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23166) + array4[1];
            }
            int num7 = gangJin.gs;
            // The count column shows gs, plus the duplicate count when count is above 1.
            string text3 = num7 + ((count <= 1) ? "" : (D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23172) + count));
            jiemian.Add(new string[7]
            {
                (i == 0) ? BH : "",
                array2[0],
                text2,
                gangJin.GetLevelDiameterText(),
                text3,
                text,
                ""
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] KouJian(string data, float zj)
        {
            // Both 50 values are always overwritten below, since the first part is always passed
            // to GetLae.
            int[] array = new int[2]
            {
                50,
                50
            };
            data = data.Replace(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23178), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23184));
            if (data.Contains(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23190)) && !data.Contains(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23196)))
            {
                data = data.Replace(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23204), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(23210));
            }
            // Text before the first ';' gives the first value; text after it gives the second, and
            // without a ';' the second value copies the first.
            string[] array2 = data.Split(';');
            array[0] = Tools.GetLae(array2[0], zj, 0);
            array[1] = ((array2.Length <= 1) ? array[0] : Tools.GetLae(array2[1], zj, 0));
            return array;
        }
    }
}
