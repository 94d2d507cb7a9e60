using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Control;
using CADDraw.Shape;
using CADDraw.Tool;
using CADDraw.Attributes;
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.ComponentModel;
using Autodesk.AutoCAD.Colors;

namespace CADDraw
{
    public partial class QiangJiSuan : UserControl
    {
#if DUPLICATE_OF_QiangJiSuan_Designer // kept in QiangJiSuan.Designer.cs
        public static string wzcd = "";
#endif
        public static bool isDrawLJ = false;
#if DUPLICATE_OF_QiangJiSuan_Designer // kept in QiangJiSuan.Designer.cs
        public static string QiangBH = "";
        public static GridItem gridItem;
#endif
        public static string ItemValue = "";
#if DUPLICATE_OF_QiangJiSuan_Designer // kept in QiangJiSuan.Designer.cs, whose designer creates these controls under its own names
        public static string option ="";
        public static bool IsKouJian = false;
        public static bool CJ = false;
        public static bool IsSXLG = false;
        public static string dic_Qiang_Key = null;
        public static QiangTable form;
        IContainer components;
        Button button1;
        Button button2;
        Button button3;
        Button button4;
        Button button5;
        Button button10;
        internal PropertyGrid propertyGrid1;
        CheckBox checkBox1;
        Button button7;
        ContextMenuStrip contextMenuStrip1;
        ToolStripMenuItem toolStripMenuItem1;
        Button button6;
        Button button8;
        ToolTip toolTip;
        Button button9;
        ToolStripMenuItem 恢复默认值ToolStripMenuItem;
        ToolStripMenuItem toolStripMenuItem2;
        ToolStripMenuItem toolStripMenuItem3;
        ToolStripMenuItem toolStripMenuItem4;
        ToolStripMenuItem toolStripMenuItem5;
        ToolStripMenuItem toolStripMenuItem6;
        ToolStripMenuItem toolStripMenuItem7;
        ToolStripMenuItem toolStripMenuItem8;
        ToolStripMenuItem toolStripMenuItem9;
        ToolStripMenuItem toolStripMenuItem10;
        ToolStripMenuItem toolStripMenuItem11;
        ToolStripMenuItem toolStripMenuItem12;
        ToolStripMenuItem toolStripMenuItem13;
        ToolStripMenuItem toolStripMenuItem14;
        ToolStripMenuItem toolStripMenuItem15;
        ToolStripMenuItem toolStripMenuItem16;
        ToolStripMenuItem toolStripMenuItem17;
        ToolStripMenuItem toolStripMenuItem18;
        ToolStripMenuItem toolStripMenuItem19;
        ToolStripMenuItem toolStripMenuItem20;
#endif

        public QiangJiSuan()
        {
            InitializeComponent();
        }

        private void QiangJiSuan_Load(object sender, EventArgs e)
        {
            propertyGrid1.SelectedObject = EQiangMenu.Current;
        }

        internal void RefreshProperty()
        {
            propertyGrid1.SelectedObject = EQiangMenu.Current;
        }

        public void propertyGrid1_PropertyValueChanged(object s,PropertyValueChangedEventArgs e)
        {
            propertyGrid1.SelectedObject = EQiangMenu.Current;

        }

        private void btnDrawSPJ_MouseUp(object sender, MouseEventArgs e)
        {
            DocumentLock docLock = Tools.WorkingDocument.LockDocument();
            Transaction trans = Tools.WorkingTransaction();
            try
            {
                LayerTools.SetCurrentLayer(Tools.WorkingDatabase, AutoDraw.LayerName_QiangSPJ);

                trans.Commit();
            }
            finally
            {
                if (trans != null)
                {
                    trans.Dispose();
                }
            }
            docLock.Dispose();
            if (DwgTool.QingLayer.Count == 0 || DwgTool.ZhuLayer.Count == 0 || e.Button==MouseButtons.Right)
            {
                DwgTool.Option = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3516);
                Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3526), false, false, false);
            }else{
                Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3566), false, false, false);
            }

        }

        [CommandMethod("AutoID_DrawQiang")]
        public void AutoID_DrawSPJ()
        {
            List<LineS2d_Q> linesQ_Qing = new List<LineS2d_Q>();
            List<LineS2d_Q> linxxQ_ZhuL = new List<LineS2d_Q>();
            List<EText> texts = new List<EText>();
            var frameid = DwgTool.SelectionQiangInfo(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3604), linesQ_Qing, linxxQ_ZhuL, texts);
            if(frameid == null)
            {
                return;
            }
            if (linesQ_Qing.Count < 2 || linxxQ_ZhuL.Count < 2)
            {
                string msg = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3622);
                if (linesQ_Qing.Count < 2)
                {
                    msg = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3644);
                }
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_(msg);
                }
                Tools.WorkingEditor.WriteMessage(msg + "图层设置不正确，无法绘制!");
                return;
            }
            DwgTool.ExcludeCoincide(linesQ_Qing, linxxQ_ZhuL);
            int p = EQiangMenu.Current.SPJ_QiangHou + 50;

            // 确认墙问题
            List<QiangInfo> qiangs = new List<QiangInfo>();

            linesQ_Qing = linesQ_Qing.OrderBy(it => it.lineSegment2d.Length).OrderBy(it => it.IsX).ToList();

            bool flag = false;

            for (int i = 0; i < linesQ_Qing.Count - 1; ++i)
            {
                if (linesQ_Qing[i].num < 0)
                {
                    linesQ_Qing[i].num = i;

                    flag = false;

                    for (int k = i + 1; k < linesQ_Qing.Count; ++k)
                    {
                        if (linesQ_Qing[k].num < 0 && linesQ_Qing[i].lineSegment2d.IsParallelTo(linesQ_Qing[k].lineSegment2d, new Tolerance(0.01, 0.0)))
                        {
                            var c = (linesQ_Qing[i].lineSegment2d.StartPoint - linesQ_Qing[k].lineSegment2d.StartPoint).Length;
                            var m = p;
                            for (var n = 0; n < 3; ++n)
                            {
                                if (c < m)
                                {
                                    var fPoint = Tools.GetPerpendicularFoot(linesQ_Qing[i].lineSegment2d.StartPoint, linesQ_Qing[k].lineSegment2d.StartPoint, linesQ_Qing[k].lineSegment2d.EndPoint, 10.0);
                                    var d = fPoint.Item2;

                                    if (d < 100.0)
                                    {
                                        linesQ_Qing[k].num = 100000;
                                        break;
                                    }
                                    if (d < m)
                                    {
                                        linesQ_Qing[k].num = i;

                                        var dir = fPoint.Item1 - linesQ_Qing[i].lineSegment2d.StartPoint;

                                        qiangs.Add(new QiangInfo(linesQ_Qing[i].lineSegment2d, dir, d + 0.01, linesQ_Qing[i].IsX));
                                        flag = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    m += p;
                                }
                            }
                        }
                        if (flag)
                        {
                            break;
                        }
                    }
                }
            }

            // 处理同线合并
            for (var i = 0; i < qiangs.Count - 1; ++i)
            {
                if (qiangs[i].QiangH > 0)
                {
                    var xLine = qiangs[i].S1;
                    for (var k = i + 1; k < qiangs.Count; ++k)
                    {
                        if (qiangs[k].QiangH > 0)
                        {
                            var iLine = qiangs[k].S1;
                            if (xLine.IsColinearTo(iLine, new Tolerance(0.01, 3.0)))
                            {
                                var selectorIndex = 0;
                                if ((xLine.StartPoint - iLine.StartPoint).Length + (xLine.EndPoint - iLine.StartPoint).Length < xLine.Length + 5.0)
                                {
                                    selectorIndex = 1;
                                }
                                else if ((xLine.StartPoint - iLine.EndPoint).Length + (xLine.EndPoint - iLine.EndPoint).Length < xLine.Length + 5.0)
                                {
                                    selectorIndex = 2;
                                }

                                if (selectorIndex > 0)
                                {
                                    qiangs[i].S1 = new LineSegment2d(selectorIndex == 1 ? xLine.StartPoint : iLine.StartPoint, selectorIndex == 1 ? iLine.EndPoint : xLine.EndPoint);
                                    qiangs[k].QiangH = 0;
                                    xLine = qiangs[i].S1;
                                }
                            }
                        }
                    }
                }
            }


            for (var idx = 0; idx < qiangs.Count; ++idx)
            {
                if (qiangs[idx].QiangH != 0)
                {
                    FindAxisPoints(qiangs[idx].DownQ, linxxQ_ZhuL, new LineSegment2d(qiangs[idx].S1.StartPoint.Add(qiangs[idx].D1 * (-600.0)), qiangs[idx].MidP), qiangs[idx].D1, true);
                    FindAxisPoints(qiangs[idx].UpQ, linxxQ_ZhuL, new LineSegment2d(qiangs[idx].MidP, qiangs[idx].S1.EndPoint.Add(qiangs[idx].D1 * (600.0))), qiangs[idx].D1, false);

                    if (qiangs[idx].DownQ.Count > 1 && qiangs[idx].UpQ.Count > 1)
                    {
                        if (!Tools.IsX(qiangs[idx].S1, 0))
                        {
                            qiangs[idx].DownQ = qiangs[idx].DownQ.OrderByDescending(it => it.X).ToList();
                            qiangs[idx].UpQ = qiangs[idx].UpQ.OrderBy(it => it.X).ToList();
                        }
                        else
                        {
                            qiangs[idx].DownQ = qiangs[idx].DownQ.OrderByDescending(it => it.Y).ToList();
                            qiangs[idx].UpQ = qiangs[idx].UpQ.OrderBy(it => it.Y).ToList();
                        }

                        var readLIne = new LineSegment2d(qiangs[idx].DownQ[0], qiangs[idx].UpQ[0]);
                        qiangs[idx].UD.Add(readLIne);

                        var heightLine = new LineSegment2d(qiangs[idx].DownQ[1], qiangs[idx].UpQ[1]);

                        var offset = EQiangMenu.Current.SPJ_DuanBHC;
                        qiangs[idx].S1 = new LineSegment2d(heightLine.StartPoint.Add(qiangs[idx].D1 * offset), heightLine.EndPoint.Add(qiangs[idx].D1 * (-offset)));


                        if (texts.Count > 0)
                        {
                            for (var i = 0; i < texts.Count; ++i)
                            {
                                if (!texts[i].Mark)
                                {
                                    var dis = Tools.GetPerpendicularFoot(texts[i].Midpoint, Tools.ToPoint3d(heightLine.StartPoint), Tools.ToPoint3d(heightLine.EndPoint), 10.0).Item2;
                                    var isBianHao = Regex.IsMatch(texts[i].Text, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3672));
                                    if (isBianHao && qiangs[idx].Level.Length < 5)
                                    {
                                        if (Math.Abs(qiangs[idx].jdRad - texts[i].Rotation) < 0.1 && dis < 900)
                                        {
                                            qiangs[idx].Level = Tools.ChuLIne(texts[i].Text);
                                            texts[i].Mark = true;
                                        }
                                    }
                                    else if (!isBianHao && texts[i].Text.Contains(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3702)) && qiangs[idx].QiangLevel.Length < 2)
                                    {
                                        var value = 600.0;

                                        for (var j = 0; j < 3; ++j)
                                        {
                                            if (dis < value )
                                            {
                                                qiangs[idx].QiangLevel = texts[i].Text;

                                                texts[i].Mark = true;
                                                break;
                                            }
                                            if (Math.Abs(qiangs[idx].jdRad - texts[i].Rotation) < 0.1)
                                            {
                                                value += 200.0;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // 添加整体布局的构件
                        if (EQiangMenu.Current.SPJ_WanGouFS == D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(3708))
                        {
                            qiangs[idx].LQH = GetEndState(linxxQ_ZhuL, qiangs[idx].V1, qiangs[idx].QiangH, readLIne.StartPoint.Add(qiangs[idx].D1 * (-offset)), qiangs[idx].S1.StartPoint);
                            qiangs[idx].RQH = GetEndState(linxxQ_ZhuL, qiangs[idx].V1, qiangs[idx].QiangH, readLIne.EndPoint.Add(qiangs[idx].D1 * (offset)), qiangs[idx].S1.EndPoint);
                        }
                    }
                    else
                    {
                        qiangs[idx].QiangH = 0;
                    }
                }
            }

            // 开始绘制
            DrawQiangInfos(qiangs);
            // 重复识别
            AutoID_DrawSPJ();
        }

        // 沿着轴网布局
        private void FindAxisPoints(List<Point2d> pts, List<LineS2d_Q> zhuL2ds, LineSegment2d line, Vector2d direction, bool isStart)
        {
            for (var n = 0; n < 6; ++n)
            {
                for (var i = 0; i < zhuL2ds.Count; ++i)
                {
                    if (!line.IsParallelTo(zhuL2ds[i].lineSegment2d, new Tolerance(0.1, 0.0)))
                    {
                        var aPoints = line.IntersectWith(zhuL2ds[i].lineSegment2d);
                        if (aPoints != null)
                        {
                            var hasPoint = false;
                            for (var j = 0; j < pts.Count; ++j)
                            {
                                var vect = aPoints[0] - pts[j];
                                if (vect.Length < 50.0)
                                {
                                    hasPoint = true;
                                }
                            }
                            if (!hasPoint)
                            {
                                pts.Add(aPoints[0]);
                            }
                        }
                    }
                }

                if (pts.Count == 0 && n > 2 || pts.Count > 1)
                {
                    break;
                }

                if (isStart)
                {
                    var spt = line.StartPoint;
                    line = new LineSegment2d(spt.Add(direction * (-500.0)), line.EndPoint);
                }
                else
                {
                    var spt = line.StartPoint;
                    line = new LineSegment2d(spt, line.EndPoint.Add(direction * 500.0));
                }
            }
        }

        // 计算割线状态
        private int GetEndState(List<LineS2d_Q> zhuL2ds, Vector2d normal, int thickness, Point2d startPoint, Point2d endPoint)
        {
            var v = startPoint - endPoint;
            if (v.Length < 100.0)
            {
                return 1;
            }

            int probeLength = thickness / 2 + 110;

            var isEnds = new bool[4];
            var probeLines = new List<LineSegment2d>();
            probeLines.Add(new LineSegment2d(startPoint, startPoint.Add(normal * (-probeLength))));
            probeLines.Add(new LineSegment2d(endPoint, endPoint.Add(normal * (-probeLength))));
            probeLines.Add(new LineSegment2d(startPoint, startPoint.Add(normal * (probeLength))));
            probeLines.Add(new LineSegment2d(endPoint, endPoint.Add(normal * (probeLength))));

            for (var i = 0; i < zhuL2ds.Count; ++i)
            {
                var line = zhuL2ds[i].lineSegment2d;
                if (probeLines[0].IsPerpendicularTo(line, new Tolerance(0.1, 0.0)))
                {
                    for (var j = 0; j < 4; ++j)
                    {
                        if (probeLines[j].IntersectWith(line, new Tolerance(0.1, 0.0)) != null)
                        {
                            isEnds[j] = true;
                        }
                    }
                }
            }

            if (isEnds[0] && isEnds[2])
            {
                if (!isEnds[1] && !isEnds[3])
                {
                    return 2;
                }
                else if (!isEnds[1])
                {
                    return 3;
                }
                else if (!isEnds[3])
                {
                    return 4;
                }
            }
            else
            {
                if (!isEnds[0] && !isEnds[2] && !isEnds[1] && !isEnds[3])
                {
                    return 5;
                }
                else if (!isEnds[0] && !isEnds[1] && isEnds[2] && isEnds[3])
                {
                    return 6;
                }
                else if (isEnds[0] && isEnds[1] && !isEnds[2] && !isEnds[3])
                {
                    return 7;
                }
            }

            return 1;
        }
    }
}
