/*
 * Models a reinforcing-bar line in a CAD drawing and turns sets of such lines into SteelShape bar
 * bodies. A GJLine can be built from a plain Line, from a Polyline3d plus its extended-data array,
 * from a bare 2D segment, or from a raft region's spacing and hook settings. Its attributes can be
 * stored in and read back from the Line's extended data. CreateSteelShapes first buckets lines by
 * diameter, then GroupLines and TryJoin chain adjacent lines whose lengths and mark values change
 * in steady steps. Each resulting group becomes one SteelShape. Grouping uses each line's
 * RightSign as a shared marker: negative means not yet grouped, and 0 means taken.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using CADDraw.Attributes;
using CADDraw.Control;
using CADDraw.Tool;

namespace CADDraw.Shape
{
    /// <summary>
    /// 钢筋线
    /// </summary>
    public class GJLine : ELineS2d
    {
        /// <summary>
        /// cad对象
        /// </summary>
        internal Line CadLine;

        /// <summary>
        /// 三维坐标 起点
        /// </summary>
        internal Point3d StartPoint3d;
        /// <summary>
        /// 三维坐标 终点
        /// </summary>
        internal Point3d EndPoint3d;
        /// <summary>
        /// 图层信息
        /// </summary>
        internal int LayerType;

        /// <summary>
        /// 绘制类型
        /// </summary>
        internal int DrawType;

        /// <summary>
        /// 钢筋通用属性
        /// </summary>
        internal GangJinS GangJin;

        /// <summary>
        /// x方向偏移量
        /// </summary>
        internal Int32 OffsetX;

        /// <summary>
        /// y方向偏移量
        /// </summary>
        internal Int32 OffsetY;

        /// <summary>
        /// 坡面到始端垂直距离
        /// </summary>
        internal Int32 SlopeDistance;

        /// <summary>
        /// 左马凳
        /// </summary>
        internal String LeftMark;

        /// <summary>
        /// 右马凳
        /// </summary>
        internal String RightMark;

        /// <summary>
        /// 换到配置单
        /// </summary>
        internal String ConfigText;

        /// <summary>
        /// cad对象
        /// </summary>
        internal Polyline3d CadPolyline;

        /// <summary>
        /// 源钢筋顶面坐标数组
        /// </summary>
        internal Point3dCollection TopPoints;

        /// <summary>
        /// 向量
        /// </summary>
        internal Vector3d Direction3d;

        /// <summary>
        /// 钢筋所在顶面坐标数组中的起始序号
        /// </summary>
        internal int StartIndex;

        /// <summary>
        /// 北斗方向线长匹配<0：Y方向；>0：X方向
        /// </summary>
        internal Int32 LengthMatch;

        /// <summary>
        /// 钢筋Z坐标
        /// </summary>
        internal Double ZValue;


        /// <summary>
        /// 基本
        /// </summary>
        /// <param name="line"></param>
        public GJLine(Line line)
        {
            // Every constructor starts with this same block of defaults, so a line that gets no
            // extended data keeps cover 70/50, slope distance 50 and empty marks.
            LayerType = 1;
            DrawType = 1;
            GangJin = new GangJinS();//钢筋通用属性
            OffsetX = 70; OffsetY = 50;//默认保护层
            SlopeDistance = 50;
            LeftMark = ""; RightMark = ""; ConfigText = "";//初始马凳为空
            LengthMatch = -1;

            CadLine = line;//原始Cad对象
            Point2d L0 = line.StartPoint.ToPoint2d();
            Point2d L1 = line.EndPoint.ToPoint2d();

            // Extended data written by WriteXData has LayerType 5 at index 1, so this test picks
            // out lines that have already been configured. Reading index 1 requires the buffer to
            // hold at least two entries.
            var xd = line.XData; //读取扩展数据
            if (xd != null && (short)xd.AsArray()[1].Value == 5)
            {
                //如果是自定义数据并且是平法配置
                ReadXData();//读扩展数据
                this.line = new LineSegment2d(L0, L1);//线段
            }
            else
            {
                //如果自动识别
                this.line = Tools.Point2dToLineS2d(L0, L1);//通过反复判定确定标注方向
                // Only when Tools.IsX reports the recognised segment as X-oriented is axleNumber
                // set to 0; otherwise it keeps whatever value the base class gave it.
                if (Tools.IsX(this.line, 0)) { axleNumber = 0; }
            }
            // The 3D end points are taken from the possibly reoriented 2D segment, not from the
            // raw Line ends.
            StartPoint3d = Tools.ToPoint3d(this.line.StartPoint);//构造三维始端点
            EndPoint3d = Tools.ToPoint3d(this.line.EndPoint);//构造三维末端点
            moveVector1 = this.line.Direction;//赋值
            midPoint = this.line.MidPoint;//中点先赋值
        }

        /// <summary>
        /// 三维
        /// </summary>
        /// <param name="polyline3"></param>
        public GJLine(Polyline3d polyline3, TypedValue[] xData)
        {
            LayerType = 1;
            DrawType = 1;
            GangJin = new GangJinS();//钢筋通用属性
            OffsetX = 70; OffsetY = 50;//默认保护层
            SlopeDistance = 50;
            LeftMark = ""; RightMark = ""; ConfigText = "";//初始马凳为空
            LengthMatch = -1;

            try
            {
                // This extended-data layout is not the one WriteXData uses. Here index 2 is
                // DrawType, 3 is axleNumber, 4 is the vertex start index, 5 is LengthMatch, 6 is
                // LeftSign, 7 is MiddleSign, 8 holds the GangJin text, and 9 and 10 are the marks.
                CadPolyline = polyline3;
                //扩展数据
                DrawType = (Int16)xData[2].Value;
                axleNumber = (Int16)xData[3].Value;
                StartIndex = (Int32)xData[4].Value;
                LengthMatch = (Int32)xData[5].Value;
                LeftSign = (Int32)xData[6].Value;
                MiddleSign = (Int32)xData[7].Value;
                GangJin = new GangJinS((String)xData[8].Value);
                LeftMark = (String)xData[9].Value; RightMark = (String)xData[10].Value;

                //三维坐标数组
                TopPoints = new Point3dCollection();
                // The stretch points of the 3D polyline are its vertices in order. The bar runs
                // from vertex StartIndex to vertex StartIndex + 1, so StartIndex must be below the
                // last index.
                polyline3.GetStretchPoints(TopPoints);

                StartPoint3d = TopPoints[StartIndex];//构造三维始端点
                EndPoint3d = TopPoints[StartIndex + 1];//构造三维末端点
                Direction3d = (EndPoint3d - StartPoint3d).GetNormal();/////求方向
                // ZValue keeps the original height even when the end points are flattened below.
                ZValue = StartPoint3d.Z;//三维Z坐标

                // Only for the two MiddleSign values -1000 and -500 do the end points keep their
                // Z. Every other line is flattened to Z = 0 before the 2D segment is built.
                if (MiddleSign != -1000 && MiddleSign != -500)//阴影筏板已转换为二维线&&柱下筏板
                {
                    StartPoint3d = new Point3d(StartPoint3d.X, StartPoint3d.Y, 0);//需去除Z值
                    EndPoint3d = new Point3d(EndPoint3d.X, EndPoint3d.Y, 0);//需去除Z值
                }
                line = new LineSegment2d(StartPoint3d.ToPoint2d(), EndPoint3d.ToPoint2d());

                moveVector1 = line.Direction;//赋值
                midPoint = line.MidPoint;//中点先赋值
            }
            catch (Exception ex)
            {
                // Any cast or index failure is only reported to the editor, so the object can be
                // left half-initialised, for example with no line segment.
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// 通用造线法，从cad图元中提取有效图元
        /// </summary>
        /// <param name="L0"></param>
        /// <param name="type"></param>
        internal GJLine(LineSegment2d L0, Int32 type)
        {
            LayerType = 1;
            DrawType = 1;
            GangJin = new GangJinS();//钢筋通用属性
            OffsetX = 70; OffsetY = 50;//默认保护层
            SlopeDistance = 50;
            LeftMark = ""; RightMark = ""; ConfigText = "";//初始马凳为空
            LengthMatch = -1;

            // Unlike the other constructors, this one leaves moveVector1 unset; only the segment,
            // its midpoint and the axis number are filled in.
            line = L0;
            midPoint = line.MidPoint;
            axleNumber = type;//1:Y方向标注

            StartPoint3d = Tools.ToPoint3d(line.StartPoint);//构造三维始端点//CAD在轴为Y
            EndPoint3d = Tools.ToPoint3d(line.EndPoint);//构造三维末端点
        }

        /// <summary>
        /// 按约定区域方向造线
        /// </summary>
        public GJLine(JC_FaBan faBan, GangJinS pj, Boolean isX)
        {
            LayerType = 1;
            DrawType = 1;
            GangJin = new GangJinS();//钢筋通用属性
            OffsetX = 70; OffsetY = 50;//默认保护层
            SlopeDistance = 50;
            LeftMark = ""; RightMark = ""; ConfigText = "";//初始马凳为空
            LengthMatch = -1;

            // isX false gives axleNumber 1 and true gives 0, matching the convention used by the
            // Line constructor.
            axleNumber = !isX ? 1 : 0;//区域影线方向

            // The passed settings are copied into this line's own GangJin, so later edits do not
            // reach pj. The second diameter is then forced to 0.
            pj.CopyTo(GangJin);//钢筋通用属性
            if (GangJin.zj2 > 0) { GangJin.zj2 = 0; }//没有箍筋
            Int32 ns = faBan.Bhc_S;//弯钩长
            // Both the slope distance and the Y offset take the region's Bhc_S value. The X offset
            // takes the start spacing for the chosen direction.
            Int32 js = faBan.Bhc_S;
            SlopeDistance = ns;
            OffsetY = js;
            OffsetX = !isX ? faBan.Qbj_Y : faBan.Qbj_X;//起步距与x轴对应
            LeftMark = faBan.ZWanGou;//始端弯钩
            RightMark = faBan.YWanGou;//终端弯钩
        }


        /// <summary>
        /// 读取缓存的扩展数据
        /// </summary>
        internal void ReadXData()
        {
            try
            {
                // The indices read here mirror WriteXData: 2 DrawType, 3 axleNumber, 4 GangJin
                // text, 5–7 offsets and slope distance, 8–9 marks, 10 LeftSign and 11 MiddleSign.
                var xd = CadLine.XData.AsArray();//cad自定义数据
                DrawType = (Int16)xd[2].Value;
                axleNumber = (Int16)xd[3].Value;//北斗方向
                // When DrawType is not 3, only the draw type and axis number are taken from the
                // data, and the other fields keep their defaults.
                if (DrawType == 3)//平法配置
                {
                    GangJin = new GangJinS((String)xd[4].Value); OffsetX = (Int32)xd[5].Value;
                    OffsetY = (Int32)xd[6].Value; SlopeDistance = (Int32)xd[7].Value; LeftMark = (String)xd[8].Value;
                    RightMark = (String)xd[9].Value;
                    LeftSign = (Int32)xd[10].Value;
                    MiddleSign = (Int32)xd[11].Value;//筏板方向线
                }
            }
            catch (Exception ex)
            {
                // A failure part-way through leaves the fields read so far already assigned.
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }


        /// <summary>
        /// 写入扩展数据
        /// </summary>
        internal void WriteXData()
        {
            // Writing always stamps LayerType 5 and DrawType 3. These are the values the Line
            // constructor and ReadXData look for when the data is read back.
            LayerType = 5; DrawType = 3;
            List<TypedValue> arr = new List<TypedValue>();
            // The DXF group codes used are the standard ones: 1001 for the registered application
            // name, 1070 for 16-bit integers, 1071 for 32-bit integers and 1000 for strings. This
            // is why the reader casts the 1070 values to Int16 and the 1071 values to Int32.
            arr.Add(new TypedValue(1001, AutoDraw.AppName)); arr.Add(new TypedValue(1070, LayerType));
            arr.Add(new TypedValue(1070, DrawType)); arr.Add(new TypedValue(1070, axleNumber));
            arr.Add(new TypedValue(1000, GangJin.ToString())); arr.Add(new TypedValue(1071, OffsetX));
            arr.Add(new TypedValue(1071, OffsetY)); arr.Add(new TypedValue(1071, SlopeDistance));
            arr.Add(new TypedValue(1000, LeftMark)); arr.Add(new TypedValue(1000, RightMark));
            arr.Add(new TypedValue(1071, LeftSign));
            arr.Add(new TypedValue(1071, MiddleSign));//筏板方向线
            // Assigning a new ResultBuffer replaces the extended data on CadLine, so CadLine must
            // be set, which means the object was built from a Line.
            CadLine.XData = new ResultBuffer(arr.ToArray());
        }


        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="target"></param>
        internal void CopyTo(GJLine target)
        {
            // Only the editable bar settings are copied. Geometry, LayerType, DrawType, MiddleSign
            // and LengthMatch stay as they are on the target.
            target.axleNumber = axleNumber;
            GangJin.CopyTo(target.GangJin);
            target.OffsetX = OffsetX; target.OffsetY = OffsetY; target.SlopeDistance = SlopeDistance;
            target.LeftMark = LeftMark; target.RightMark = RightMark; target.LeftSign = LeftSign;
        }


        /// <summary>
        /// Puts the line into the first bucket whose first element has the same zj1, or opens a new
        /// bucket. Buckets therefore appear in the order their diameters first occur in the input.
        /// </summary>
        private void AddByDiameter(List<List<GJLine>> gJLines, GJLine line)
        {
            Boolean flag = false;
            for (int i = 0; i < gJLines.Count; i++)
            {
                if (line.GangJin.zj1 == gJLines[i][0].GangJin.zj1)
                {
                    gJLines[i].Add(line);
                    flag = true;
                    break;
                }
            }
            if (!flag) { gJLines.Add(new List<GJLine>()); gJLines[gJLines.Count - 1].Add(line); }
        }


        /// <summary>
        /// 生成和直径有关的钢筋线矩形钢筋
        /// </summary>
        /// <param name="L2ds"></param>
        /// <param name="type">load时指定的钢筋类</param>
        /// <returns></returns>
        internal List<SteelShape> CreateSteelShapes(List<GJLine> L2ds, string type, object owner, Double distance, Boolean split)
        {
            List<GJLine> sortedLines; Boolean flag = true;
            if (type == "JibengangjinH")
            {
                // LINQ OrderBy is a stable sort, so in this chain the last key, LengthMatch, is
                // the primary order, with MiddleSign and then LeftSign deciding ties.
                sortedLines = L2ds.OrderBy(x => x.LeftSign).OrderBy(x => x.MiddleSign).OrderBy(x => x.LengthMatch).ToList();
                // For this type the passed distance is ignored and set to 2.5 times the first
                // line's spacing. For example, jj1 = 200 gives 500.
                distance = (sortedLines[0].GangJin.jj1 * 2.5);
                if (EFaBan.Current.SCCL_SC == SCCL.不合并) { flag = false; }
            }
            else if (type == "JibengangjinM")
            {
                // All lines are ordered on one axis, chosen from the first line's axleNumber:
                // midpoint X when it is non-zero, otherwise midpoint Y.
                sortedLines = L2ds.OrderBy(x => L2ds[0].axleNumber != 0 ? x.midPoint.X : x.midPoint.Y).ToList();
                flag = EMenu.Current.IsMerge == isDel.是;//筏板在此处设定
            }
            else { sortedLines = L2ds; }
            var arrL = new List<List<GJLine>>();
            Boolean flag2 = false;
            // Finds whether more than one zj1 occurs. The result decides between grouping within
            // each diameter bucket and grouping everything together.
            Single firstZj = sortedLines[0].GangJin.zj1;
            for (Int32 i = 1; i < sortedLines.Count; i++)//是否多种规格
            {
                if (firstZj != sortedLines[i].GangJin.zj1) { flag2 = true; break; }
            }
            if (flag2)
            {
                // With mixed diameters the join distance becomes 4.5 times the first line's
                // spacing, so jj1 = 200 gives 900. This value overrides any distance set above.
                distance = sortedLines[0].GangJin.jj1 * 4.5;
                List<List<GJLine>> gJLines = new List<List<GJLine>>();
                for (Int32 i = 0; i < sortedLines.Count; i++)
                {
                    AddByDiameter(gJLines, sortedLines[i]);//从小到大添加
                }
                for (Int32 i = 0; i < gJLines.Count; i++)
                {
                    GroupLines(arrL, gJLines[i], distance, flag);//按钢筋规格生成钢筋体
                }
            }
            else { GroupLines(arrL, sortedLines, distance, flag); }//生成钢筋体

            // flag3 is true when no more than one group was formed. It is used below when placing
            // the shape.
            var flag3 = arrL.Count <= 1;//是否多规格(马凳在此处设定)

            List<SteelShape> results = new List<SteelShape>();
            for (int i = 0; i < arrL.Count; i++)
            {
                // The order inside each group depends on its first line. If that LengthMatch is at
                // most 1000, lines sort by midpoint X or Y according to axleNumber; otherwise they
                // sort by LeftSign.
                List<GJLine> L2ds_sort = arrL[i].OrderBy(x => arrL[i][0].LengthMatch <= 1000 ?
                                                              (arrL[i][0].axleNumber != 0 ? x.midPoint.X : x.midPoint.Y) :
                                                              x.LeftSign).ToList();
                var max = L2ds_sort.Count;

                SteelShape st;
                // This branch mirrors the Polyline3d constructor: a 2D body from the segment for
                // most lines, and a 3D body from the kept end points for MiddleSign -1000 or -500.
                if (L2ds_sort[0].MiddleSign != -1000 && L2ds_sort[0].MiddleSign != -500)//筏板柱下
                {
                    st = new SteelShape(L2ds_sort[0].line);
                }
                else
                {
                    st = new SteelShape(L2ds_sort[0].StartPoint3d, L2ds_sort[0].EndPoint3d, true);//创建钢筋体
                }

                st.SL = max;//线数量

                if (max > 1)
                {
                    // A length spread over 100 between the first and last line, or different end
                    // marks, makes the shape carry a range.
                    if (Math.Abs(L2ds_sort[0].line.Length - L2ds_sort[max - 1].line.Length) > 100
                        || L2ds_sort[0].LeftMark != L2ds_sort[max - 1].LeftMark
                        || L2ds_sort[0].RightMark != L2ds_sort[max - 1].RightMark)
                    {
                        Boolean tosx = false;
                        if (Math.Abs(L2ds_sort[0].line.Length - L2ds_sort[max - 1].line.Length) > 100)
                        {
                            if (L2ds_sort[max - 1].line.Length > L2ds_sort[0].line.Length)
                            {
                                // The rounded lengths are joined with "+" when the last line is
                                // the longer one. Otherwise they are written last-then-first with
                                // "%", and tosx tells MergeBD to reverse its ranges the same way.
                                st.CD = $"{L2ds_sort[0].line.Length.ceiling(10)}+{L2ds_sort[max - 1].line.Length.ceiling(10)}";
                            }
                            else
                            {
                                st.CD = $"{L2ds_sort[max - 1].line.Length.ceiling(10)}%{L2ds_sort[0].line.Length.ceiling(10)}";
                                tosx = true;
                            }
                        }
                        // Mark ranges are merged only for lines that have a LengthMatch. Other
                        // groups keep the marks that SteelShape set.
                        if (L2ds_sort[0].LengthMatch > -1)
                        {
                            st.Zwz = MergeBD(L2ds_sort[0].LeftMark, L2ds_sort[max - 1].LeftMark, tosx);
                            st.Ywz = MergeBD(L2ds_sort[0].RightMark, L2ds_sort[max - 1].RightMark, tosx);
                        }
                    }

                    // The shape is placed midway between the first and last line of the group. The
                    // exception is when there is a single group with a short CD and neither end
                    // line starts where the first input line starts; then the first input line's
                    // end points are used.
                    if (!(flag3 && st.CD.Length <= 2 && L2ds_sort[0].line.StartPoint != L2ds[0].line.StartPoint && L2ds_sort[max - 1].line.StartPoint != L2ds[0].line.StartPoint))
                    {
                        st.startPoint = L2ds_sort[0].StartPoint3d.MidPoint(L2ds_sort[max - 1].StartPoint3d);
                        st.endPoint = L2ds_sort[0].EndPoint3d.MidPoint(L2ds_sort[max - 1].EndPoint3d);
                    }
                    else
                    {
                        st.startPoint = L2ds[0].StartPoint3d;
                        st.endPoint = L2ds[0].EndPoint3d;
                    }
                }

                if (type == "JibengangjinH") { st.SetXData(); }
                else if (type == "JibengangjinM")
                {
                    // The cast throws when owner is not a BanJin, so this type needs a BanJin
                    // owner.
                    BanJin bj = (BanJin)owner;//抽象类型与其子类型可以进行强制转换
                    if (Ban.IsMJ)
                    {
                        if (L2ds_sort[0].LayerType == 2)//非筏板图层
                        {
                            bj._LeftLable = L2ds_sort[0].LeftMark;
                            bj._RightLable = L2ds_sort[0].RightMark;
                        }
                        else { bj._LeftLable = bj._RightLable = EBan.Current.ZZWG_GaiJ; }
                        bj.RCapValue = 2;//绘制双筋
                    }
                    st.SetBanJinXData(bj, true);//钢筋体Xdata写入(输入上下保护层）
                    // Non-empty line marks take precedence over whatever SetBanJinXData wrote into
                    // Zwz and Ywz.
                    if (L2ds_sort[0].LeftMark.Length > 0) { st.Zwz = L2ds_sort[0].LeftMark; }
                    if (L2ds_sort[0].RightMark.Length > 0) { st.Ywz = L2ds_sort[0].RightMark; }
                }
                else if (type == "nenjinPingFa")
                {
                    //检查钢筋体是否存在于列表内
                    if (IsArrayed(results, st)) { st.Position = st.Position + 1100; }//错开

                    var L = L2ds_sort[0];
                    // Writing the count into RightSign leaves the first line marked as grouped,
                    // since the value is not negative. It also carries the count, the CD text and
                    // the shape's end points into SetFaBanXData.
                    L.RightSign = st.SL;//赋值回去
                    L.ConfigText = st.CD;
                    if (L2ds_sort[0].LengthMatch > -1)
                    {
                        // Merged marks are written back only when the length or a mark contains a
                        // '~' range marker.
                        if (st.CD.Contains('~') || st.Zwz.Contains('~') || st.Ywz.Contains('~'))
                        {
                            L.LeftMark = st.Zwz;
                            L.RightMark = st.Ywz;
                        }
                    }

                    L.StartPoint3d = st.startPoint;
                    L.EndPoint3d = st.endPoint;
                    // Shapes are numbered from 1 in group order.
                    st.SetFaBanXData(L, i + 1);
                }

                if (max > 1)
                {
                    // The diagonal runs between the midpoints of the first and last sorted lines,
                    // spanning the whole group.
                    st.SetDiagonal(L2ds_sort[0].midPoint.ToPoint3d(),
                              L2ds_sort[max - 1].midPoint.ToPoint3d());
                }

                //出现相同几何位置的循环钢筋体
                if (split && st.SL > 1 && st.CD.Length < 3 && st.Length > EMenu.Current.Yccd
                    && st.JbZj.zj2 == 0 && st.Zwz != st.Ywz)
                {
                    // The split applies only to a uniform group: a short CD, more than one line,
                    // no second diameter, different end marks and a length beyond the menu limit.
                    // The count is shared so that st2 gets the larger half: SL 5 gives st2
                    // (int)(2.5 + 0.51) = 3 and st 5 / 2 = 2, while SL 4 gives 2 and 2.
                    SteelShape st2 = st.CloneSteel();
                    st2.SL = (Int32)(st.SL / 2F + 0.51);
                    st.SL = st.SL / 2;
                    st.JbZj.CopyTo(st2.JbZj);//通用属性
                    Jietou.ComputeJt(st2, true, true);
                    Vector3d vec;
                    // The bar direction is rotated 90° about Z and negated, so the copy is moved
                    // 800 units sideways to the clockwise side of the bar.
                    vec = (st2.endPoint - st2.startPoint).GetNormal().RotateBy(Math.PI / 2, Vector3d.ZAxis);
                    st2.startPoint = st2.startPoint.Add(-vec * 800);
                    st2.endPoint = st2.endPoint.Add(-vec * 800);//整体移动
                    results.Add(st2);
                }
                results.Add(st); //放进去这是个钢筋体列表
            }
            return results;
        }

        /// <summary>
        /// 检查是否阵列
        /// </summary>
        /// <param name="shape"></param>
        private Boolean IsArrayed(List<SteelShape> result, SteelShape shape)
        {
            // Shapes are compared only by the midpoints of their start and end points, using
            // straight-line distance.
            Point3d pd3 = shape.startPoint.MidPoint(shape.endPoint);//构造中点
            for (int i = 0; i < result.Count; i++)
            {
                Point3d pd32 = result[i].startPoint.MidPoint(result[i].endPoint);
                Vector3d vec = pd3 - pd32;
                if (vec.Length < 300 && result[i].Position == 0)//负筋阵列距离小于300
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 合并北斗标注
        /// </summary>
        /// <param name="wz0"></param>
        /// <param name="wz1"></param>
        /// <returns></returns>
        public static String MergeBD(String wz0, String wz1, Boolean isReverse)
        {
            // Equal marks, or two empty marks, are returned unchanged. Marks are space-separated
            // tokens.
            if ((wz0.Length == 0 && wz1.Length == 0) || wz0 == wz1) { return wz0; }
            var x = wz0.Split(' '); var x1 = wz1.Split(' ');
            if (x.Length == 1 && x.Length == x1.Length)
            {
                // Single-token marks become "a%b", reversed to "b%a" when isReverse is set. If the
                // first starts with '-', every '-' is stripped and one is put in front, so "-5"
                // and "-7" give "-5%7".
                String st0 = x[0] == x1[0] ? x[0] : isReverse ? $"{x1[0]}%{x[0]}" : $"{x[0]}%{x1[0]}";
                String st = st0;
                if (x[0].StartsWith("-")) { st = "-" + st.Replace("-", ""); }
                return st;
            }
            else if (x.Length > 1 && x.Length == x1.Length && x[0] == x1[0])
            {
                // Multi-token marks must share the first token and the token count. For example,
                // "A 100" and "A 120" give "A+100%120", or "A+120%100" when reversed.
                String st = x[0] + "+" + (x[1] == x1[1] ? x[1] : isReverse ? x1[1] + "%" + x[1] : x[1] + "%" + x1[1]);
                if (x.Length > 2)
                {
                    // Third tokens are parsed as integers. If they differ by less than 100, only
                    // the first value is kept; otherwise a "%" range is written.
                    if (Math.Abs(Int32.Parse(x[2]) - Int32.Parse(x1[2])) < 100)
                    {
                        st += "+" + x[2];
                    }
                    else
                    {
                        st += ("+" + (isReverse ? x1[2] + "%" + x[2] : x[2] + "%" + x1[2]));
                    }
                }
                if (x.Length > 3) { st += "+" + x[3]; }

                return st;
            }
            else { return wz0; }
        }

        /// <summary>
        ///判定是否可相连 
        /// </summary>
        private void GroupLines(List<List<GJLine>> arrL, List<GJLine> L2ds_sort, Double distance, Boolean merge)
        {
            // Grouping is greedy. Each line with a negative RightSign starts a new group, and
            // every later ungrouped line is offered to that group in order. Lines must therefore
            // come in with a negative RightSign to be grouped at all.
            for (int i = 0; i < L2ds_sort.Count; i++)
            {
                if (L2ds_sort[i].RightSign < 0)//还未加入
                {
                    List<GJLine> newList = new List<GJLine>();
                    newList.Add(L2ds_sort[i]);
                    L2ds_sort[i].RightSign = 0;
                    for (int j = i + 1; j < L2ds_sort.Count; j++)
                    {
                        //已生成的线和未生成的线相比
                        if (L2ds_sort[j].RightSign < 0)
                        {
                            L2ds_sort[j].TryJoin(newList, L2ds_sort, j, distance, merge);
                        }
                    }
                    arrL.Add(newList);//添加一个钢筋
                }
            }
        }

        /// <summary>
        /// 判断是否相邻并添加实体
        /// </summary>
        /// <param name="newList">累加的</param>
        /// <param name="index">当次判定</param>
        /// <returns></returns>
        private void TryJoin(List<GJLine> newList, List<GJLine> L2ds_sort, Int32 index, Double distance, Boolean merge)
        {
            //最后一个线添加实体
            GJLine l_1 = newList[newList.Count - 1];
            // A candidate is only ever compared with the last line added to the group, plus the
            // one before it for length and mark steps.
            GJLine l0 = L2ds_sort[index];
            var flag = false;//判断可以相连
            if (Tools.IsAdjoin(l_1.line, l0.line, distance))
            {
                // To be considered, the lines must have identical marks, or share the same
                // non-negative LengthMatch with marks that IsMarkMatch accepts.
                if ((l_1.LeftMark == l0.LeftMark && l_1.RightMark == l0.RightMark)//有一种特殊情况上下不一样时
                    || (l_1.LengthMatch > -1 && l_1.LengthMatch == l0.LengthMatch &&
                    IsMarkMatch(l_1.LeftMark, l0.LeftMark, merge) && IsMarkMatch(l_1.RightMark, l0.RightMark, merge)))
                {
                    var lenth1 = l_1.line.Length;
                    var lenth0 = l0.line.Length;
                    var lenth_1 = newList.Count <= 1 ? 0 : newList[newList.Count - 2].line.Length;//倒数第二
                    //判断是否连接之后的渲染
                    bool IsJoin = l_1.LengthMatch > 1000 ? (newList.Count == 1 || index == L2ds_sort.Count - 1 ? true : L2ds_sort[index + 1].LengthMatch != l0.LengthMatch) : false;
                    // The simplest case is a second line of equal length, within 1, with identical
                    // marks.
                    if (newList.Count < 2 && Math.Abs(lenth1 - lenth0) < 1
                        && l_1.LeftMark == l0.LeftMark && l_1.RightMark == l0.RightMark)
                    {
                        //两根线直接相连
                        flag = true;
                    }
                    else
                    {
                        // A run of three equal lengths joins when the line has no LengthMatch, or
                        // when its marks step evenly.
                        if (newList.Count > 1 && Math.Abs(lenth_1 - lenth0) < 1 && Math.Abs(lenth1 - lenth0) < 1)
                        {
                            if (l_1.LengthMatch == -1 || IsMarkSequence(newList[newList.Count - 2], l_1, l0, IsJoin, merge))
                            {
                                flag = true;
                            }
                        }
                        if (!flag && merge)
                        {
                            // When merging, lengths may change by a constant step. The tolerance
                            // is 1 for LengthMatch up to 1000 and 160 above.
                            var valueI = l_1.LengthMatch <= 1000 ? 1 : 160;
                            if (newList.Count > 1)
                            {
                                //倒数第一个，上一次累加的
                                var lenth = lenth1 - lenth_1;
                                // For example, with lengths 1000 and 1200 in the group and l0 at
                                // 1400, the step is 200 and 1400 − 1200 − 200 = 0, so l0 joins.
                                if (Math.Abs(lenth0 - lenth1 - lenth) < valueI) { flag = true; }

                                if (flag && index < L2ds_sort.Count - 1)
                                {
                                    //如果是一横线跨4孔结束时，可能前后都会匹配到
                                    if (Math.Abs(lenth) > 1 && Math.Abs(lenth0 - L2ds_sort[index + 1].line.Length) < 1)
                                    {
                                        flag = false;
                                    }
                                }
                                if (flag && l_1.LengthMatch > -1)
                                {
                                    if (!IsMarkSequence(newList[newList.Count - 2], l_1, l0, IsJoin, merge)) { flag = false; }
                                }
                            }
                            else
                            {
                                // With only one line in the group there is no step yet. The step
                                // l0 − l_1 is checked against the first later ungrouped line that
                                // touches l0; the loop stops at that line whether or not it fits.
                                var lenth = lenth0 - lenth1;
                                for (int j = index + 1; j < L2ds_sort.Count; j++)
                                {
                                    if (L2ds_sort[j].RightSign >= 0) { continue; }
                                    if (!Tools.IsAdjoin(l0.line, L2ds_sort[j].line, distance)) { continue; }
                                    if (Math.Abs(L2ds_sort[j].line.Length - lenth0 - lenth) < valueI
                                        && (l_1.LengthMatch == -1 || IsMarkSequence(l_1, l0, L2ds_sort[j], IsJoin, merge))) { flag = true; }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (flag)
            {
                newList.Add(l0);//添加这个线
                // Marks the line as taken so that GroupLines and later TryJoin calls skip it.
                l0.RightSign = 0;//表示以添加

            }
        }

        /// <summary>
        /// 马凳一致
        /// </summary>
        /// <returns></returns>
        private Boolean IsMarkMatch(String mark0, String mark1, Boolean merge)
        {
            // Without merging, only equal marks match. With merging, two single-token marks always
            // match, and multi-token marks match when they have the same count and first token.
            if ((mark0.Length == 0 && mark1.Length == 0) || mark0 == mark1) { return true; }
            else if (!merge && mark0 != mark1) { return false; }
            else
            {
                var x = mark0.Split(' '); var x_1 = mark1.Split(' ');
                if (x.Length == 1 && x.Length == x_1.Length) { return true; }
                else if (x.Length > 1 && x.Length == x_1.Length && x[0] == x_1[0]) { return true; }
                else { return false; }
            }
        }

        /// <summary>
        /// 负筋判定标注相同 哪怕马凳一样且符合结果线条长度规律的情况也相连，美观要求
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <param name="third"></param>
        /// <returns></returns>
        private Boolean IsMarkSequence(GJLine first, GJLine second, GJLine third, Boolean isJoin, Boolean merge)
        {
            // The mark-step tolerance is 10 normally and 140 when isJoin is set. Both the left and
            // right marks must pass.
            var yu = !isJoin ? 10 : 140;//约定获取匹配范围
            if (!IsMarkStep(first.LeftMark, second.LeftMark, third.LeftMark, yu, merge)) { return false; }
            if (!IsMarkStep(first.RightMark, second.RightMark, third.RightMark, yu, merge)) { return false; }

            return true;
        }

        /// <summary>
        /// Checks that the second, and if present the third, numeric token of the three marks form
        /// an even step. For example, 100, 120, 140 gives a step of 20 both times and passes.
        /// Without merging, the last two values may also differ by at most 5.
        /// </summary>
        private Boolean IsMarkStep(String mark0, String mark1, String mark2, Int32 tolerance, Boolean merge)
        {
            var x = mark0.Split(' ');
            if (x.Length > 1)
            {
                var j = Int32.Parse(x[1]);
                var x1 = mark1.Split(' '); var x2 = mark2.Split(' ');
                // Only the later two marks must have equal token counts. Marks with a single token
                // skip the check and pass.
                if (x1.Length != x2.Length) { return false; }
                var j1 = Int32.Parse(x1[1]); var j2 = Int32.Parse(x2[1]);
                var lenth = j1 - j;
                if (Math.Abs(j2 - j1 - lenth) > tolerance || (!merge && Math.Abs(j2 - j1) > 5)) { return false; }
                if (x.Length > 2)
                {
                    j = Int32.Parse(x[2]); j1 = Int32.Parse(x1[2]); j2 = Int32.Parse(x2[2]);
                    lenth = j1 - j;
                    if (Math.Abs(j2 - j1 - lenth) > tolerance || (!merge && Math.Abs(j2 - j1) > 5)) { return false; }
                }
            }
            return true;
        }
    }
}
