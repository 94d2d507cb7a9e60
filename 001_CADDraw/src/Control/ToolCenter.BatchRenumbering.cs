using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Attributes;
using CADDraw.Tool;
using CADDraw.Shape;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using Autodesk.AutoCAD.Geometry;

namespace CADDraw.Control
{
    public partial class ToolCenter : UserControl
    {
        /// <summary>
        /// 编号修正
        /// </summary>
        /// <param name="ExBH"></param>
        /// <returns></returns>
        public static string CoverBianHao(string ExBH)
        {
            //替换中文符号
            if(ExBH.Contains("，"))
            {
                ExBH = ExBH.Replace("，", ",");
            }
            SelectionFilter sf = new SelectionFilter(new TypedValue[] {
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
            });
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "请选择所有编号为" + ExBH + "的钢梁";
            PromptSelectionResult acSSPrompt = Tools.WorkingEditor.GetSelection(pso, sf);
            if (acSSPrompt.Status == PromptStatus.OK)
            {
                SelectionSet SSet = acSSPrompt.Value;
                if (SSet.Count == 0)
                    return ExBH;
                List<SteelShape> GL = new List<SteelShape>();
                List<SteelShape> BL = new List<SteelShape>();
                List<Ban_FenBuJin> BEditor = new List<Ban_FenBuJin>();
                List<Ban_FenBuJin> LEditor = new List<Ban_FenBuJin>();
                List<Q_SPJ> SPJ = new List<Q_SPJ>();
                List<Q_LiJin> LL = new List<Q_LiJin>();
                List<JC_ChengTai> CT = new List<JC_ChengTai>();
                List<PolyLineShape> ZPLi = new List<PolyLineShape>();
                List<GuJin> GJ = new List<GuJin>();
                List<LaGou> LG = new List<LaGou>();
                using (Transaction trans = Tools.WorkingTransaction())
                {
                    int XZColor = -1;
                    BlockTable blockTable = BlockTools.WorkingBlockTable(trans);
                    for (int i = 0; i < SSet.Count; i++)
                    {
                        Entity ent = trans.GetObject(SSet[i].ObjectId, OpenMode.ForRead) as Entity;
                        ResultBuffer xdata = ent.GetXDataForApplication(AutoDraw.AppName);
                        if (xdata != null)
                        {
                            short type = (short)xdata.AsArray()[1].Value;
                            Line line = ent as Line;
                            if (line != null)
                            {
                                if(type == 1 || type == 6 || type == 14)
                                {
                                    GL.Add(new SteelShape(line, xdata.AsArray()));
                                }else if(type == 13)
                                {
                                    BL.Add(new SteelShape(line, xdata.AsArray()));
                                }else if(type == 18)
                                {
                                    GJ.Add(new GuJin(line, xdata.AsArray()));
                                }else if(type == 4)
                                {
                                    LL.Add(new Q_LiJin(line, xdata.AsArray()));
                                }
                            }
                            else
                            {
                                DBText dbText = ent as DBText;
                                if (dbText != null)
                                {
                                    if(type == 15)
                                    {
                                        BEditor.Add(new Ban_FenBuJin(dbText, xdata.AsArray()));
                                    }else if(type == 16)
                                    {
                                        LEditor.Add(new Ban_FenBuJin(dbText, xdata.AsArray()));
                                    }
                                }
                                else
                                {
                                    BlockReference blockReference = ent as BlockReference;
                                    if (blockReference != null)
                                    {
                                        if (type == 3)
                                        {
                                            SPJ.Add(new Q_SPJ(blockReference, xdata.AsArray()));
                                        }else if(type == 6)
                                        {
                                            CT.Add(new JC_ChengTai(trans, blockReference));
                                        }
                                    }
                                    else
                                    {
                                        Polyline PL = ent as Polyline;
                                        if(PL != null)
                                        {
                                            if(type == 17 || type == 19)
                                            {
                                                if(type == 17)
                                                    ZPLi.Add(new PolyLineShape(PL, xdata.AsArray()));
                                                else if(type == 19)
                                                {
                                                    LG.Add(new LaGou(PL, xdata.AsArray()));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (type != 4)
                            {
                                //输出CAD时检查颜色
                                if (EMenu.Current.ExportColor != IsChangeColor.不改变)
                                {
                                    ChangeColor(trans, blockTable, ent, type, ref XZColor, false);
                                }
                            }
                        }

                    }
                    for (int i = 0; i < SPJ.Count; i++)
                    {
                        int spjIndex;
                        SPJ[i].Index = int.TryParse(new Regex(@"(\d+)").Match(SPJ[i].SpjIns).Value, out spjIndex) ? spjIndex : 0;
                        SPJ[i].Ratio = (SPJ[i].Spt - SPJ[i].TextPoint).Length;
                        for (int j = 0; j < LL.Count; j++)
                        {
                            if (!SPJ[i].IsInOpening(LL[j]))
                                continue;
                            SPJ[i].LiJinList.Add(LL[j]);
                            SPJ[i].Ratio += LL[j].line.Length + LL[j].XCCD;
                        }
                    }
                    if (ExBH.Contains("/A"))
                    {
                        #region 完结模块判断
                        if (BL.Count < 2 && GL.Count < 2 && LEditor.Count < 2 && BEditor.Count < 2 && SPJ.Count < 2
                            && CT.Count < 2 && ZPLi.Count < 2 && GJ.Count < 2 && LG.Count < 2)
                        {
                            MessageBox.Show("当前无可更改项，该做法用于批量修改选中的编号，现在无法修改任何项");
                            ReNumBer();
                        }
                        #endregion
                        #region 批量修改集合
                        //编辑
                        SetFenBuJinBianHao(BEditor, ref ExBH, "/B", XZColor);
                        //巷道
                        SetFenBuJinBianHao(LEditor, ref ExBH, "/L", XZColor);
                        //钢梁
                        SetDiJinBianHao(BL, ref ExBH, XZColor);
                        if (GL.Count > 0)
                        {
                            for (int i = 0; i < GL.Count; i++)
                            {
                                GL[i].auxValue2 = Tools.ceiling(GL[i].Length, GL[i].QZ);
                                GL[i].auxValue1 = (int)(GL[i].auxValue2 + GL[i].leftExtraLength + GL[i].rightExtraLength);
                                if (GL[i].JieTous.Count > 0)
                                    GL[i].JointDistance = GL[i].JieTous[0].Distance;
                            }
                            List<SteelShape> list = GL.OrderByDescending(g => g.TDH).OrderByDescending(g => g.SecondLayer).OrderByDescending(g => g.FirstLayer).OrderByDescending(g => g.auxValue1).OrderByDescending(g => g.Angle).ToList();
                            //EDH
                            string[] BH = Tools.SplitBianHao(ExBH);
                            int _BianHao = Convert.ToInt32(BH[1]);
                            //开始修改名称
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (i > 0 && list[i].IsSameAs(list[i - 1]) == false)
                                    _BianHao++;
                                list[i].BH = BH[0] + _BianHao + BH[3];
                                list[i].GetLine(false, XZColor);
                            }
                            ExBH = BH[0] + ++_BianHao + BH[2] + BH[3];
                        }
                        //SPJ
                        if (SPJ.Count > 0)
                        {
                            List<Q_SPJ> SPJ_L = SPJ.OrderByDescending(g => g.Ratio).OrderByDescending(g => g.Index).ToList();
                            string[] BH = Tools.SplitBianHao(ExBH);
                            int _BianHao = Convert.ToInt32(BH[1]);
                            for (int i = 0; i < SPJ_L.Count; i++)
                            {
                                if (i > 0 && SPJ_L[i].IsSameAs(SPJ_L[i - 1]) == false)
                                    _BianHao++;
                                SPJ_L[i].Number = AddBianHaoPrefix(SPJ_L[i].Number, BH[0] + _BianHao + BH[3]);
                                SPJ_L[i].UpdateTextAndColor(trans, SPJ_L[i].Number, XZColor);
                                SPJ_L[i].UpdateXData(trans);
                            }
                            ExBH = BH[0] + ++_BianHao + BH[2] + BH[3];
                        }
                        //JC
                        if (CT.Count > 0)
                        {
                            List<JC_ChengTai> CTList = CT.OrderBy(ct => ct.JC_WIDTH).OrderBy(ct => ct.Position.X).OrderBy(ct => ct.Position.Y).ToList();
                            string[] BH = Tools.SplitBianHao(ExBH);
                            int _BianHao = Convert.ToInt32(BH[1]);
                            bool[] used = new bool[CTList.Count];
                            for (int i = 0; i < CTList.Count; i++)
                            {
                                if (used[i])
                                    continue;
                                CTList[i].BH = BH[0] + _BianHao + BH[3];
                                CTList[i].ReplaceTextAndBlock(trans, XZColor);
                                used[i] = true;
                                int _able = i + 1;
                                for (; _able < CTList.Count; _able++)
                                {
                                    if (CTList[i].IsSameSteels(CTList[_able]) == false)
                                    {
                                        break;
                                    }
                                    CTList[_able].BH = BH[0] + _BianHao + BH[3];
                                    CTList[_able].ReplaceTextAndBlock(trans, XZColor);
                                    used[_able] = true;
                                }
                                _BianHao++;
                            }
                            ExBH = BH[0] + _BianHao + BH[2] + BH[3];
                        }
                        //CXGS
                        if (ZPLi.Count > 0)
                        {
                            List<PolyLineShape> plist = ZPLi.OrderByDescending(p => p.SecondLayer).OrderByDescending(p => p.FirstLayer).OrderByDescending(p => p.Angle).ToList();
                            //EDH
                            string[] BH = Tools.SplitBianHao(ExBH);
                            int _BianHao = Convert.ToInt32(BH[1]);
                            //开始修改名称
                            for (int i = 0; i < plist.Count; i++)
                            {
                                if (i > 0 && plist[i].IsSameShape(plist[i - 1]) == false)
                                    _BianHao++;
                                plist[i].BH = BH[0] + _BianHao + BH[3];
                                plist[i].UpdatePolyline(false, XZColor);
                            }
                            ExBH = BH[0] + ++_BianHao + BH[2] + BH[3];
                        }
                        //固进
                        if (GJ.Count > 0)
                        {
                            List<GuJin> GJ_L = GJ.OrderByDescending(g => g.FirstLayer).OrderByDescending(g => g.SecondLayer).ToList();
                            string[] BH = Tools.SplitBianHao(ExBH);
                            int _BianHao = Convert.ToInt32(BH[1]);
                            for (int i = 0; i < GJ_L.Count; i++)
                            {
                                if (i > 0 && GJ_L[i].IsSame(GJ_L[i - 1]) == false)
                                    _BianHao++;
                                GJ_L[i].BH = BH[0] + _BianHao + BH[3];
                                GJ_L[i].AddXData(XZColor);
                            }
                            ExBH = BH[0] + ++_BianHao + BH[2] + BH[3];
                        }
                        //拉钩
                        if (LG.Count > 0)
                        {
                            List<LaGou> GJ_L = LG.OrderByDescending(g => g.FirstLayer).OrderBy(g => g.BH).OrderBy(g => g.BH.Length).ToList();
                            string[] BH = Tools.SplitBianHao(ExBH);
                            int _BianHao = Convert.ToInt32(BH[1]);
                            for (int i = 0; i < GJ_L.Count; i++)
                            {
                                if (i > 0 && GJ_L[i].Compare(GJ_L[i - 1]) == false)
                                    _BianHao++;
                                GJ_L[i].BH =  BH[0] + _BianHao + BH[3];
                                GJ_L[i].SaveXData(XZColor);
                            }
                            ExBH = BH[0] + ++_BianHao + BH[2] + BH[3];
                        }
                        #endregion
                    }
                    else if (ExBH.Contains("/B") || ExBH == "/G" || !ExBH.Contains("/D"))
                    {
                        string BH = ExBH == "/G" ? "" : ExBH;
                        string[] _BH = new string[0];
                        if (ExBH.Contains("/G"))
                        {
                            _BH = Tools.SplitBianHao(ExBH);
                            BH = _BH[0] + _BH[1] + _BH[3];
                            ExBH = _BH[0] + (Convert.ToInt32(_BH[1]) + 1) + _BH[2] + _BH[3];
                        }
                        //编辑器编号
                        for (int i = 0; i < BEditor.Count; i++)
                        {
                            BEditor[i].BianHao = BH;
                            BEditor[i].BuildText("分", XZColor);
                        }
                        //巷道编辑器编号
                        for (int i = 0; i < LEditor.Count; i++)
                        {
                            LEditor[i].BianHao = BH;
                            LEditor[i].BuildText("温", XZColor);
                        }
                        //钢梁
                        for (int i = 0; i < GL.Count; i++)
                        {
                            GL[i].BH = BH;
                            GL[i].GetLine(false, XZColor);
                        }
                        //Line钢梁
                        for (int i = 0; i < BL.Count; i++)
                        {
                            BL[i].BH = BH;
                            BL[i].GetLine(false, XZColor);
                        }
                        //SPJ
                        for (int i = 0; i < SPJ.Count; i++)
                        {
                            SPJ[i].Number = BH;
                            SPJ[i].UpdateXData(trans);
                            SPJ[i].UpdateTextAndColor(trans, BH, XZColor);
                        }
                        //CT
                        for (int i = 0; i < CT.Count; i++)
                        {
                            CT[i].BH = BH;
                            CT[i].ReplaceTextAndBlock(trans, XZColor);
                        }
                        for (int i = 0; i < ZPLi.Count; i++)
                        {
                            ZPLi[i].BH = BH;
                            ZPLi[i].UpdatePolyline(false, XZColor);
                        }
                        //GJ
                        for (int i = 0; i < GJ.Count;++i)
                        {
                            GJ[i].BH = BH;
                            GJ[i].AddXData(XZColor);
                        }

                        for (int i = 0; i < LG.Count; ++i)
                        {
                            LG[i].BH = BH;
                            LG[i].SaveXData(XZColor);
                        }
                    }
                    else if (ExBH.Contains("/D"))
                    {
                        string[] BH = Tools.SplitBianHao(ExBH);
                        int _BianHao = Convert.ToInt32(BH[1]);
                        bool Ac = ExBH.Contains("/C");
                        if(GL.Count > 0)
                        {
                            List<SteelShape> GLSHList;
                            if (Ac == false)
                                GLSHList = GL;
                            else
                                GLSHList = GL.OrderBy(a=>a.startPoint.X).OrderBy(a=>a.SC).ToList();
                            for (int i = 0; i < GLSHList.Count; i++)
                            {
                                GLSHList[i].BH = BH[0] + _BianHao + BH[3];
                                GLSHList[i].GetLine(false, XZColor);
                                _BianHao++;
                            }
                        }
                        if(BL.Count > 0)
                        {
                            List<SteelShape> BLSHList;
                            if (Ac == false)
                                BLSHList = BL;
                            else
                                BLSHList = BL.OrderBy(a => a.startPoint.X).OrderBy(a => a.SC).ToList();
                            //确保板类型的班号为单数，这里使用班哨子的方式确定
                            List<long> BanSignList = new List<long>();
                            for (int i = 0; i < BLSHList.Count; i++)
                            {
                                if(BanSignList.Contains(BLSHList[i].BanSign) == false)
                                {
                                    BanSignList.Add(BLSHList[i].BanSign);
                                    string str = BH[0] + _BianHao + BH[3];
                                    BLSHList[i].BH = str;
                                    BLSHList[i].GetLine(false, XZColor);
                                    for (int j = i + 1; j < BLSHList.Count; j++)
                                    {
                                        if (BLSHList[j].BanSign == BLSHList[i].BanSign)
                                        {
                                            BLSHList[j].BH = str;
                                            BLSHList[j].GetLine(false, XZColor);
                                        }
                                    }
                                    _BianHao++;
                                }
                            }
                        }
                        //BA
                        for (int i = 0; i < 2; i++)
                        {
                            List<Ban_FenBuJin> TBLSHList = new List<Ban_FenBuJin>();
                            if (i == 0 && BEditor.Count > 0)
                            {
                                if (Ac == false)
                                    TBLSHList = BEditor;
                                else
                                    TBLSHList = BEditor.OrderBy(a => a.PeiLiaoText.Position.X).OrderBy(a => a.BE_Ycolumn).ToList();
                            }
                            if (i == 1 && LEditor.Count > 0)
                            {
                                if (Ac == false)
                                    TBLSHList = LEditor;
                                else
                                    TBLSHList = LEditor.OrderBy(a => a.PeiLiaoText.Position.X).OrderBy(a => a.GE_Xcolumn).ToList();
                            }
                            List<long> BanSignList = new List<long>();
                            //确保板类型的班号为单数，这里使用班哨子的方式确定
                            for (int j = 0; j < TBLSHList.Count; j++)
                            {
                                if (BanSignList.Contains(TBLSHList[j].Sign) == false)
                                {
                                    BanSignList.Add(TBLSHList[j].Sign);
                                    string str = BH[0] + _BianHao + BH[3];
                                    TBLSHList[j].BianHao = str;
                                    if(i == 0)
                                        TBLSHList[j].BuildText("分", XZColor);
                                    else
                                        TBLSHList[j].BuildText("温", XZColor);
                                    for (int k = j + 1; k < TBLSHList.Count; k++)
                                    {
                                        if (TBLSHList[k].Sign == TBLSHList[j].Sign)
                                        {
                                            TBLSHList[k].BianHao = str;
                                            if (i == 0)
                                                TBLSHList[k].BuildText("分", XZColor);
                                            else
                                                TBLSHList[k].BuildText("温", XZColor);
                                            break;
                                        }
                                    }
                                    _BianHao++;
                                }
                            }
                        }
                        // SPJ
                        if(SPJ.Count > 0)
                        {

                            List<Q_SPJ> QSPJList;
                            if (Ac == false)
                                QSPJList = SPJ;
                            else
                                QSPJList = SPJ.OrderBy(a => a.Spt.X).OrderBy(a => a.TextPoint.X).ToList();
                            for (int i = 0; i < QSPJList.Count; i++)
                            {
                                string BHHHH = AddBianHaoPrefix(QSPJList[i].Number, BH[0] + _BianHao + BH[3]);
                                QSPJList[i].Number = BHHHH;
                                QSPJList[i].UpdateTextAndColor(trans, BHHHH, XZColor);
                                QSPJList[i].UpdateXData(trans);
                                _BianHao++;
                            }
                        }
                        //JC
                        if(CT.Count > 0)
                        {
                            List<JC_ChengTai> JCCT;
                            if (Ac == false)
                                JCCT = CT;
                            else
                                JCCT = CT.OrderBy(a => a.Position.X).OrderBy(a => a.Position.Y).ToList();
                            for (int i = 0; i < JCCT.Count; i++)
                            {
                                JCCT[i].BH = BH[0] + _BianHao + BH[3];
                                JCCT[i].ReplaceTextAndBlock(trans, XZColor);
                                _BianHao++;
                            }
                        }
                        // CXGS
                        if(ZPLi.Count > 0)
                        {
                            List<PolyLineShape> CXGS;
                            if (Ac == false)
                                CXGS = ZPLi;
                            else
                                CXGS = ZPLi.OrderBy(a => a.startpt.X).OrderBy(a => a.SC).ToList();
                            for (int i = 0; i < CXGS.Count; i++)
                            {
                                CXGS[i].BH = BH[0] + _BianHao + BH[3];
                                CXGS[i].UpdatePolyline(false, XZColor);
                                _BianHao++;
                            }
                        }
                        //GJ
                        if(GJ.Count > 0)
                        {
                            List<GuJin> GuJin;
                            if (Ac == false)
                                GuJin = GJ;
                            else
                                GuJin = GJ.OrderBy(g => g.startPoint.X).OrderBy(g => g.Sc).ToList();
                            for (int i = 0; i < GuJin.Count; i++)
                            {
                                GuJin[i].BH = BH[0] + _BianHao + BH[3];
                                GuJin[i].AddXData(XZColor);
                                _BianHao++;
                            }
                        }
                        //LG
                        if(LG.Count > 0)
                        {
                            List<LaGou> lgList;
                            if (Ac == false)
                                lgList = LG;
                            else
                                lgList = LG.OrderBy(g => g.pt0.X).OrderBy(g => g.polyline.StartPoint.X).ToList();
                            for (int i = 0; i < lgList.Count; i++)
                            {
                                lgList[i].BH = BH[0] + _BianHao + BH[3];
                                lgList[i].SaveXData(XZColor);
                                _BianHao++;
                            }
                        }
                        ExBH = BH[0] + _BianHao + BH[2] + BH[3];
                    }
                    trans.Commit();
                }
                optionName = ExBH;
                CoverBianHao(ExBH);
            }
            return optionName;
        }
    }
}
