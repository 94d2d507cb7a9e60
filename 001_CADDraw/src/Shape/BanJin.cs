/*
 * Works out where a slab bar run lies and which bar specification it carries. Init sends the given
 * lines through BoundsBanJinS to get one point per line on the reference segment, sorts those
 * points along the run and from them picks the alignment segment toLine, the end distances and the
 * direction segment mindLine2d. InitDimMiddleText then uses that direction to choose among nearby
 * texts, slab table entries and the project default, and fills gangJinS and QiBuH. Init must
 * therefore run first, and ExTendLine is only set by the first BoundsBanJinS call on an instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.BoundaryRepresentation;
using AcGe = Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Tool;
using CADDraw.Control;
using CADDraw.Attributes;

namespace CADDraw.Shape
{
    // 板筋类
    public class BanJin
    {
        /// <summary>
        /// Decides how Init builds mindLine2d: 13 (the constructor default) copies toLine, 14 spans
        /// the first to the last sorted point, any other value leaves it unchanged.
        /// </summary>
        internal int ShapeType;
        // 板筋线
        internal Line _MidLine;
        // 线方向
        internal LineSegment2d mindLine2d;
        // 对齐线
        internal LineSegment2d toLine;
        // 钢筋信息
        internal GangJinS gangJinS;
        // 原始钢筋信息
        internal string ybanJin;
        // 起步距H
        internal int QiBuH;
        // 起步距V
        internal int QiBuV;
        // 起步基数
        internal int QiBuBouShu;
        internal long memoryAdress;
        // 左右端
        internal double lCaptain;
        /// <summary>
        /// Both end distances are set only in Init, as the gap between an outer point and its
        /// neighbour; they stay at their previous value when only two points are found.
        /// </summary>
        internal double rCaptain;
        // 扩展辅助线
        internal List<Point2d> ExTendLine;
        // 左右端
        internal int LCapValue;
        internal int RCapValue;
        internal string _LeftLable;
        internal string _RightLable;

        /// <summary>
        /// Start distances and base count get defaults here; InitDimMiddleText later recomputes
        /// QiBuH but leaves QiBuV and QiBuBouShu alone.
        /// </summary>
        public BanJin() : base() 
        {
            ShapeType = 13;
            gangJinS = new GangJinS();
            ybanJin = "";
            QiBuH = 50;
            QiBuV = 50;
            QiBuBouShu = 25;
            _LeftLable = "";
            _RightLable = "";
        }

        /// <summary>
        /// Returns false when fewer than two distinct points are found; toLine is written to _this,
        /// while the points, end distances and mindLine2d belong to this instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool Init(BanJin _this, List<LineSegment2d> zzLine, LineSegment2d _BgLine)
        {
            // 1、根据标高线分别将图纸上的所有板筋相关的线分类
            BoundsBanJinS(zzLine, _BgLine, 0, false);
            // The points were deduplicated at 50 units, so two lines closer than that count once
            // and may not reach this minimum.
            if (this.ExTendLine.Count < 2) return false;
            // Tools.IsX on the first line picks the sort axis, so index 0 is always the lowest or
            // leftmost point.
            if (Tools.IsX(zzLine[0], 1))
            {
                //往上是大值 往下是小值
                this.ExTendLine.Sort((a, b) => a.Y.CompareTo(b.Y));
            }
            else
            {
                //往右是大值 往左是小值
                this.ExTendLine.Sort((a, b) => a.X.CompareTo(b.X));
            }
            // 2、选出板筋布置对齐的线
            if (this.ExTendLine.Count > 3)
            {
                // Four or more points: the second and second-to-last become the alignment. Example
                // X = 0, 200, 5200, 5400 gives toLine 200 to 5200, lCaptain 200 and rCaptain 200.
                _this.toLine = Tools.Point2dToLineS2d(ExTendLine[1], ExTendLine[this.ExTendLine.Count - 2]);
                lCaptain = (ExTendLine[0] - ExTendLine[1]).Length;
                rCaptain = (ExTendLine[this.ExTendLine.Count - 2] - ExTendLine[this.ExTendLine.Count - 1]).Length;
            }
            else if (this.ExTendLine.Count == 2)
            {
                _this.toLine = Tools.Point2dToLineS2d(ExTendLine[0], ExTendLine[1]);
            }
            // Three points: the shorter outer gap is taken as the end. Example 0, 200, 5200: kj
            // 200 < js 5000, direction 1, toLine 200 to 5200 and lCaptain 200.
            if (this.ExTendLine.Count == 3)
            {
                double kj = (ExTendLine[0] - ExTendLine[1]).Length;
                double js = (ExTendLine[1] - ExTendLine[2]).Length;
                int direction = kj < js ? 1 : 0;

                _this.toLine = Tools.Point2dToLineS2d(this.ExTendLine[direction], this.ExTendLine[direction + 1]);

                if (direction > 0)
                {
                    lCaptain = (ExTendLine[0] - ExTendLine[1]).Length;
                }
                if (direction == 0)
                {
                    rCaptain = (ExTendLine[1] - ExTendLine[2]).Length;
                }
            }

            if (ShapeType == 14)
            {
                mindLine2d = new LineSegment2d(ExTendLine[0], ExTendLine[this.ExTendLine.Count - 1]);
            }
            //5、如果是根据选择的两根线布置板筋那么这两根线为布置基准线
            if (ShapeType == 13)
            {
                mindLine2d = new LineSegment2d(_this.toLine.StartPoint, _this.toLine.EndPoint);
            }
            // 方向校正
            Tools.LineS2dRectify(ref mindLine2d);
            return true;
        }

        /// <summary>
        /// 2、根据布置基准线读取相应的条筋信息
        /// </summary>
        /// <param name="ETexts"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void InitDimMiddleText(List<EText> ETexts, int layoutNum = 0)
        {
            // Each accepted text overwrites the last, so the last qualifying text in the list
            // wins.
            string BGLetterStr = "";
            double mindLineAngle;
            {
                // Falls back to toLine when mindLine2d is null; an absolute normalised angle up to
                // π/4 is treated as the X direction below.
                Vector2d vector2D = (mindLine2d ?? toLine).Direction;
                mindLineAngle = Tools.RotationRectify(vector2D.Angle);
            }
            for (int i = 0; i < ETexts.Count; i++)
            {
                string text = ETexts[i].Text;
                // 排除电梯厅楼梯厅
                if (System.Text.RegularExpressions.Regex.IsMatch(ETexts[i].Text, "[厅梯１１）}/楼号序＋＋①Ａ蒸＋侧检￥÷甘寸[■●((］室穗橇暮]"))
                {
                    // Texts matching the first character class are never used.
                    continue;
                }
                // Long texts matching this class count only if they contain X and the run is near
                // horizontal, or Y and the run is steeper.
                if (text.Length > 5 && System.Text.RegularExpressions.Regex.IsMatch(text, "[HPB300A1235671012M]"))
                {
                    if (text.Contains("X") && Math.Abs(mindLineAngle) <= Math.PI / 4)
                    {
                        BGLetterStr = text;
                    }
                    if (text.Contains("Y") && Math.Abs(mindLineAngle) > Math.PI / 4)
                    {
                        BGLetterStr = text;
                    }
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(text, "[检厅梯号板面标]"))
                {
                    // Texts matching this class count only when their rotation is within π/4 of
                    // the run angle.
                    if (Math.Abs(ETexts[i].Rotation - mindLineAngle) <= Math.PI / 4)
                    {
                        BGLetterStr = text;
                    }
                }
                else
                {
                    // Any other text is accepted whatever its direction.
                    BGLetterStr = text;
                }
            }
            //4 根据取到的板顶钢筋说明，如果原来说明的钢筋信息没有取到，就用说明的钢筋信息，如果说明的钢筋信息没有取到，就用基本钢筋信息
            if (BGLetterStr.Length > 0)
            {
                //5、根据删除内容校正
                if (Regex.IsMatch(BGLetterStr, "\\d%*Φ%*\\d+@*\\+*-*\\(*\\[*\\d*\\]*\\)*\\d*"))
                {
                    // Strings shaped like a bar specification go through Tools.Corrigendum;
                    // otherwise, with Ban.Isckecked, the text is looked up in the slab table;
                    // otherwise it is discarded.
                    BGLetterStr = Tools.Corrigendum(BGLetterStr);
                }
                //6、根据边界板板厚校正
                else if (CADDraw.Control.Ban.Isckecked)
                {
                    EBan.Current.BanTableData.TryGetValue(BGLetterStr, out string config);
                    if (config != null)
                    {
                        config = config.Replace("Ф", "Φ").Replace("，", ",");
                        string[] configA = config.Split(',');
                        // The first comma-separated entry serves near-horizontal runs or
                        // single-entry values; the second serves steep runs only if it contains a
                        // digit. With no table match the raw text stays.
                        if (configA.Length == 1 || Math.Abs(mindLineAngle) <= Math.PI / 4)
                        {
                            BGLetterStr = configA[0];
                        }
                        else if (configA.Length > 1 && Regex.IsMatch(configA[1], "\\d") && Math.Abs(mindLineAngle) > Math.PI / 4)
                        {
                            BGLetterStr = configA[1];
                        }
                    }
                }
                else
                {
                    BGLetterStr = "";
                }
            }
            // Anything shorter than five characters, empty included, falls back to the project
            // default JBZJ_PB, split at x or X into per-direction parts when it contains a space.
            if (BGLetterStr.Length < 5)
            {
                // 基本板筋
                if (EBan.Current.JBZJ_PB.Contains(' '))
                {
                    string[] v = EBan.Current.JBZJ_PB.Split(new[] { "x", "X" }, StringSplitOptions.RemoveEmptyEntries);
                    if (Tools.IsX(mindLine2d, layoutNum))
                    {
                        BGLetterStr = v[0];
                    }
                    else
                    {
                        BGLetterStr = v.Length > 1 && v[1].Length > 4 ? v[1] : v[0];  // 排除工程中部分错误数据
                    }
                }
                else
                {
                    BGLetterStr = EBan.Current.JBZJ_PB;
                }
            }
            // base钢筋信息
            gangJinS = new GangJinS(BGLetterStr);
            // 起始距H
            QiBuH = Tools.QiBuJu(EBan.Current.QBJ_PB, gangJinS.jj1);
        }

        /// <summary>
        /// 3、将获取相应的布置线
        /// </summary>
        /// <param name="ZZLine"></param>
        /// <param name="_BgLine"></param>
        /// <param name="itemState">0 1 avge standef</param>
        /// <param name="byCrossing"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal List<Point2d> BoundsBanJinS(List<LineSegment2d> ZZLine, LineSegment2d _BgLine, int itemState = 0, bool byCrossing = false)
        {
            // Collects one point on _BgLine per kept line; with itemState 0, lines whose point
            // falls within 50 units of an earlier one are removed from the caller's ZZLine, so the
            // list keeps only the lines that produced points.
            List<Point2d> linePoint = new List<Point2d>();
            // 找布筋线内特定的线
            if (!byCrossing)
            {
                // Each line's midpoint is projected onto the reference segment.
                for (int i = 0; i < ZZLine.Count; i++)
                {
                    // 判定布筋线中中点是否在标高线内
                    Point2d pp = Tools.GetProjectedPoint(ZZLine[i].MidPoint, _BgLine);
                    bool sameOne = false;
                    // 计算是否与之前添加的线几乎重叠
                    if (itemState == 0)
                    {
                        for (int j = 0; j < linePoint.Count; j++)
                        {
                            if ((pp - linePoint[j]).Length < 50)
                            {
                                sameOne = true;
                                // Stepping i back after RemoveAt keeps the next line from being
                                // skipped.
                                ZZLine.RemoveAt(i);
                                i--;
                                break;
                            }
                        }
                    }
                    if (!sameOne)
                    {
                        linePoint.Add(pp);
                    }
                }
            }
            else  // 寻找穿过布筋区的线 
            {
                // 延长线扩展直线
                Point2d point = _BgLine.StartPoint;
                // Both the reference segment and each line are stretched by 100000 in each
                // direction so the segment intersection behaves like an infinite-line intersection
                // within that range.
                Point2d start = point.Add(-_BgLine.Direction * 100000);
                point = _BgLine.EndPoint;
                _BgLine = new LineSegment2d(start, point.Add(_BgLine.Direction * 100000));
                for (int i = 0; i < ZZLine.Count; i++)
                {
                    // 延长线与基准实体之间的交点
                    Vector2d vector2D = ZZLine[i].Direction;
                    point = ZZLine[i].StartPoint;
                    Point2d start1 = point.Add(-vector2D * 100000);
                    point = ZZLine[i].EndPoint;
                    LineSegment2d lineSegment2D = new LineSegment2d(start1, point.Add(vector2D * 100000));
                    Point2d[] secondPoint = _BgLine.IntersectWith(lineSegment2D, new Tolerance(0.1, 1));
                    // Lines that do not intersect are skipped but stay in ZZLine.
                    if (secondPoint != null)
                    {
                        bool sameOne = false;
                        // 计算是否与之前添加的线几乎重叠
                        if (itemState == 0)
                        {
                            for (int j = 0; j < linePoint.Count; j++)
                            {
                                if ((secondPoint[0] - linePoint[j]).Length < 50)
                                {
                                    sameOne = true;
                                    ZZLine.RemoveAt(i);
                                    i--;
                                    break;
                                }
                            }
                        }
                        if (!sameOne)
                        {
                            linePoint.Add(secondPoint[0]);
                        }
                    }
                }
            }

            // Only the first call stores its points; later calls just return theirs.
            if (ExTendLine == null)
            {
                ExTendLine = linePoint;
            }

            return linePoint;

        }
    }
}
