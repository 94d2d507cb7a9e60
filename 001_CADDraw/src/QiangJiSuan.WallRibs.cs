using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using CADDraw.Tool;
using CADDraw.Shape;
using CADDraw.Attributes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection.Emit;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CADDraw
{
    /// <summary>
    /// 建立墙肋
    /// </summary>
    public partial class QiangJiSuan : UserControl
    {
        /// <summary>
        /// 请在CAD中选择墙身、筋，进行墙肋建模。
        /// </summary>
        [CommandMethod("CreateShapes")]
        public void CreateShapes()
        {
            PromptSelectionOptions options = new PromptSelectionOptions();
            options.MessageForAdding = "请在CAD中选择墙身和筋。";
            
            PromptSelectionResult result = Tools.WorkingEditor.GetSelection(options,
                Tools.SelFilter("Polyline"));
            if (result.Status != PromptStatus.OK)
            {
                return;
            }
            SelectionSet selectionSet = result.Value;
            using (Transaction acTrans = Tools.WorkingTransaction())
            {
                Q_SPJ q_sj = null;
                List<Q_LiJin> liJins = new List<Q_LiJin>();
                for (int i = 0; i < selectionSet.Count; i++)
                {
                    DBObject dbObject = acTrans.GetObject(selectionSet[i].ObjectId, OpenMode.ForRead);
                    ResultBuffer rbOne = dbObject.GetXDataForApplication(AutoDraw.AppName);//验证是否是自定义的类

                    if (rbOne != null)
                    {
                        if ((short)rbOne.AsArray()[1].Value == 3)//墙身
                        {
                            if (dbObject is BlockReference block)
                            {
                                if (q_sj != null)
                                {
                                    continue;
                                }
                                q_sj = new Q_SPJ(block, rbOne.AsArray());
                            }
                        }
                        else if ((short)rbOne.AsArray()[1].Value == 4)//筋
                        {
                            if (dbObject is Line line)
                            {
                                liJins.Add(new Q_LiJin(line, rbOne.AsArray()));
                            }
                        }
                    }
                }

                if (q_sj != null)
                {
                    List<Q_LiJin> yongHuLiJins = new List<Q_LiJin>();
                    for (int i = 0; i < liJins.Count; i++)
                    {
                        if (q_sj.IsInOpening(liJins[i]))
                        {
                            liJins[i].hx1 = 1;
                        }
                        yongHuLiJins.Add(liJins[i]);
                    }

                    if (yongHuLiJins.Count == 0) return;

                    bool isx = Tools.IsX(new LineSegment2d(yongHuLiJins[0].Spt.ToPoint2d(), yongHuLiJins[0].Ept.ToPoint2d()));
                    List<Q_LiJin>[] isxms = new List<Q_LiJin>[] { new List<Q_LiJin>(), new List<Q_LiJin>() };
                    for (int i = 0; i < yongHuLiJins.Count; i++)
                    {
                        for (int j = i + 1; j < yongHuLiJins.Count; j++)
                        {
                            if (yongHuLiJins[j].hx1 > 0)
                            {
                                Vector3d distence = yongHuLiJins[i].Spt - yongHuLiJins[j].Spt;//两根筋间距，判断是同一根筋接起来
                                if (distence.Length < q_sj.Qianghou * 2)
                                {
                                    int index = 0;
                                    if (Regex.IsMatch(yongHuLiJins[i].BZ, @"S\d+-\d+") && Regex.IsMatch(yongHuLiJins[j].BZ, @"N\d+-\d+"))//如果是三层内外非的话，分到下层（外非）
                                    {
                                        if (yongHuLiJins[i].BZ.Contains("-2"))
                                        {
                                            index = 1;
                                        }
                                    }
                                    else if ((isx && yongHuLiJins[i].Spt.Y > yongHuLiJins[j].Spt.Y) || (!isx && yongHuLiJins[i].Spt.X < yongHuLiJins[j].Spt.X))//如果在上层
                                    {
                                        index = 1;
                                    }
                                    isxms[index].Add(yongHuLiJins[i]);//上层筋
                                    isxms[index == 0 ? 1 : 0].Add(yongHuLiJins[j]);//下层筋
                                    yongHuLiJins[i].hx1 = 0;
                                    yongHuLiJins[j].hx1 = 0;
                                }
                            }
                        }
                        if (yongHuLiJins[i].hx1 > 0)
                        {
                            isxms[0].Add(yongHuLiJins[i]);
                            if (yongHuLiJins[i].JS > 1)
                            {
                                isxms[1].Add(yongHuLiJins[i]);
                            }
                            yongHuLiJins[i].hx1 = 0;
                        }
                    }

                    if (isxms[0].Count == 0) return;

                    //生成墙身，筋
                    BlockTable bt = BlockTools.WorkingBlockTable(acTrans);//图块表
                    BlockTableRecord bti = acTrans.GetObject(bt[q_sj.BlockRef.Name], OpenMode.ForRead) as BlockTableRecord;
                    SteelShape[] shangXiaCengUp = new SteelShape[2];
                    foreach (ObjectId id in bti)
                    {
                        Line shapeLine = acTrans.GetObject(id, OpenMode.ForWrite) as Line;
                        if (shapeLine != null)
                        {
                            ResultBuffer rbOne = shapeLine.GetXDataForApplication(AutoDraw.AppName);//验证是否是自定义的类
                            SteelShape spj = new SteelShape(shapeLine, rbOne.AsArray());
                            if (spj.SPJType == "墙顶钢筋" || spj.SPJType == "中间钢筋" || spj.SPJType == "墙底钢筋")
                            {
                                shangXiaCengUp[0] = spj;
                            }
                            else if (spj.SPJType == "上层钢筋" || spj.SPJType == "下层钢筋")
                            {
                                shangXiaCengUp[1] = spj;
                            }
                        }
                    }

                    if (shangXiaCengUp[0] == null || (shangXiaCengUp[0].SPJType != "墙顶钢筋" && shangXiaCengUp[1] == null)) return;


                    //标注拉筋
                    Polyline3d hengxiangDiJlpoly3d = GetCutLineXy(new LineSegment2d(q_sj.Spt.ToPoint2d(), q_sj.Ept.ToPoint2d()));//创建一个底层的图形
                    if (hengxiangDiJlpoly3d == null)
                    {
                        hengxiangDiJlpoly3d = JiKengSolid3D.GetDiXingPolyline3d(new LineSegment2d(q_sj.Spt.ToPoint2d(), q_sj.Ept.ToPoint2d()));
                    }

                    Vector2d vector2X = new Vector2d(1, 0);
                    Vector2d vector2Y = new Vector2d(0, 1);

                    PromptPointResult pPtRes;
                    pPtRes = Tools.WorkingEditor.GetPoint("请指定拉筋标注的位置");
                    if (pPtRes.Status == PromptStatus.OK)
                    {
                        int duanBuhouchang = EQiangMenu.Current.SPJ_DuanBHC;
                        Point2d qiadianpt = pPtRes.Value.ToPoint2d() + vector2X * duanBuhouchang;
                        int zhuanwandianbiaoshi = 10;
                        if (EQiangMenu.Current.HZPBT == PBTXX.单侧上接)
                        {
                            zhuanwandianbiaoshi = 11;
                        }
                        else if (EQiangMenu.Current.HZPBT == PBTXX.单侧插筋与上接)
                        {
                            zhuanwandianbiaoshi = 12;
                        }
                        if (EQiangMenu.Current.HZPBT == PBTXX.双侧插筋)
                        {
                            zhuanwandianbiaoshi = 20;
                        }
                        if (EQiangMenu.Current.HZPBT == PBTXX.双侧上接)
                        {
                            zhuanwandianbiaoshi = 21;
                        }
                        if (EQiangMenu.Current.HZPBT == PBTXX.双侧插筋与上接)
                        {
                            zhuanwandianbiaoshi = 22;
                        }
                        double hdHcD = q_sj.LineVector.Length + duanBuhouchang * 2;
                        for (int mm = 0; mm < (zhuanwandianbiaoshi > 19 ? 2 : 1); mm++)
                        {
                            if (mm == 1)//标第二个转弯点时，右平行方向偏移
                            {
                                qiadianpt = qiadianpt.Add(vector2X * (hdHcD + 400));
                            }
                            Point3d InsertPtZJ = qiadianpt.Add(-vector2X * duanBuhouchang).ToPoint3d();
                            for (int i = 0; i < 2; i++)
                            {
                                for (int j = 0; j < 2; j++)
                                {
                                    Line line = null;
                                    if (i == 0)//水平两条线
                                    {
                                        line = new Line(InsertPtZJ, InsertPtZJ.Add(vector2X.ToVector3d() * hdHcD));
                                        if (j == 1)
                                        {
                                            if (zhuanwandianbiaoshi % 10 < 1)
                                            {
                                                continue;
                                            }
                                            line.TransformBy(Matrix3d.Displacement(InsertPtZJ.Add(vector2Y.ToVector3d() * q_sj.CengGao) - InsertPtZJ));
                                        }
                                    }
                                    else//垂直两条线
                                    {
                                        Point3d spt = InsertPtZJ.Add(-vector2Y.ToVector3d() * isxms[0][0].XCCD);
                                        Point3d ept;
                                        if (zhuanwandianbiaoshi % 10 >= 1)
                                        {
                                            ept = InsertPtZJ.Add(vector2Y.ToVector3d() * q_sj.CengGao);
                                        }
                                        else
                                        {
                                            ept = InsertPtZJ;
                                        }
                                        line = new Line(spt, ept);
                                        if (j == 1)
                                        {
                                            line.TransformBy(Matrix3d.Displacement(InsertPtZJ.Add(vector2X.ToVector3d() * hdHcD) - InsertPtZJ));
                                        }
                                    }
                                    line.Color=Autodesk.AutoCAD.Colors.Color.FromRgb(248, 153, 30);
                                    Tools.AddEntity(acTrans, line, AutoDraw.LayerName_JK_X);
                                }
                            }

                            //墙身拉筋坑（底部）
                            if (hengxiangDiJlpoly3d != null)
                            {
                                Point3d ept = pPtRes.Value;
                                Point3d ipfr = ept.Add(vector2X.ToVector3d() * duanBuhouchang);
                                if (mm == 0)
                                {
                                    hengxiangDiJlpoly3d.TransformBy(Matrix3d.Displacement(ipfr - q_sj.Spt));//水平中线移动到标注的拉筋点的位置
                                    Tools.AddEntity(acTrans, hengxiangDiJlpoly3d, "墙身钢筋");
                                }
                                else
                                {
                                    Polyline3d hengxinag1 = (Polyline3d)hengxiangDiJlpoly3d.Clone();
                                    hengxinag1.TransformBy(Matrix3d.Displacement(qiadianpt.ToPoint3d() - ipfr));//水平中线移动到标注的拉筋点的位置
                                    Tools.AddEntity(acTrans, hengxinag1, "墙身钢筋");
                                }
                            }

                            //生成墙顶、中间、墙底钢筋,上、下层筋
                            if (shangXiaCengUp[mm] != null)
                            {
                                for (int i2 = 0; i2 < 2; i2++)
                                {
                                    if (i2 == 0 && zhuanwandianbiaoshi % 10 == 1) continue;//只做上接筋
                                    if (i2 == 1 && zhuanwandianbiaoshi % 10 < 1) continue;//只做插筋

                                    int gangJinShu = i2 <= 0 ? 2 : shangXiaCengUp[mm].SL;
                                    GangJinS[] henggjs = null;
                                    bool isHEngWQf = false;
                                    if (shangXiaCengUp[mm].JbZj.zj2 > 0)
                                    {
                                        henggjs = ChaiFenGangJin(shangXiaCengUp[mm].JbZj);
                                        isHEngWQf = true;
                                    }

                                    SteelShape qdSS = shangXiaCengUp[mm].CloneSteel();

                                    Point2d zxpt = new Point2d().GetProjectedPoint(new LineSegment2d(qdSS.startPoint.ToPoint2d(), qdSS.endPoint.ToPoint2d()));
                                    Point3d qdSpt = qiadianpt.Add(vector2X * (zxpt - qdSS.startPoint.ToPoint2d()).Length).ToPoint3d();

                                    Point3d lxpt = qdSpt.Add(vector2X.ToVector3d() * qdSS.Length);
                                    for (int k = 0; k < gangJinShu; k++)
                                    {
                                        Vector3d wyi = vector2Y.ToVector3d() * (50 + qdSS.JbZj.jj1 * k);
                                        if (i2 == 0)
                                        {
                                            wyi = -wyi;
                                        }
                                        qdSS.startPoint = qdSpt.Add(wyi);//起点
                                        qdSS.endPoint = lxpt.Add(wyi);//终点
                                        qdSS.sourceLine=new Line(qdSS.startPoint,qdSS.endPoint);
                                        qdSS.SL = 1;
                                        qdSS.ZG = "墙身钢筋";
                                        if (isHEngWQf)
                                        {
                                            henggjs[k % 2].CopyTo(qdSS.JbZj);
                                        }
                                        Tools.AddEntity(acTrans, qdSS.GetLine(false, -2), EQiangMenu.Current.HZPBT==PBTXX.无?AutoDraw.LayerName_QiangSPJ: AutoDraw.LayerName_DiJin);
                                    }
                                }
                            }

                            //标墙身筋
                            foreach (Q_LiJin liJin in isxms[mm])
                            {
                                if (liJin.XiaCha.Length < 3)//插筋盖筋未获取成功时
                                {
                                    if(EMenu.Current.CADversion < 25)
                                    {
                                        Tools.BoBao_("该筋没有找到对应的插筋或接筋可能会导致墙肋那文件打开看到的筋可能看不到，您可以通过完善转弯筋缺失的信息重新出图即可。");
                                    }
                                    Tools.WorkingEditor.WriteMessage("该筋没有找到对应的插筋或接筋可能会导致墙肋那文件打开看到的筋可能看不到，您可以通过完善转弯筋缺失的信息重新出图即可。");
                                   
                                }
                                else
                                {
                                    Vector3d distence = liJin.Spt - q_sj.Spt;
                                    double nextSpace = distence.Length + liJin.stman;//当前筋距离底边平行方向长度
                                    GangJinS[] liJinHeng = null;
                                    bool isLJHWQF = false;
                                    if (liJin.Jbz.zj2 > 0)
                                    {
                                        liJinHeng = ChaiFenGangJin(liJin.Jbz);
                                        isLJHWQF = true;
                                    }

                                    Point2d ljpt = qiadianpt.Add(vector2X * nextSpace);//标墙身筋插筋或锚固长度

                                    //插筋结束钢筋处理
                                    List<Q_LiJin> chaJins = liJin.ParseJieJin(liJin.XiaCha, false);//获取所有的盖筋
                                    if (chaJins.Count == 1)
                                    {
                                        chaJins.Add(chaJins[0]);
                                    }

                                    SteelShape[] cjjg = new SteelShape[] { chaJins[0].ToSteelShape(), chaJins.Count > 1 ? chaJins[1].ToSteelShape() : chaJins[0].ToSteelShape() };
                                    if (zhuanwandianbiaoshi % 10 != 1)//插筋筋
                                    {
                                        if (liJin.XiaCha.Length < 3) continue;
                                        Point2d cspoint = ljpt.Add(-vector2Y * chaJins[0].XCCD);//插筋第二个盖筋端点
                                        for (int jj = 0; jj < liJin.DS; jj++)//墙肋筋
                                        {
                                            int mmmjj = jj % 2;
                                            if (isLJHWQF)
                                            {
                                                liJinHeng[jj % 2].CopyTo(cjjg[mmmjj].JbZj);
                                            }
                                            cjjg[mmmjj].startPoint = (cspoint.Add(vector2X * cjjg[mmmjj].JbZj.jj1 * jj)).ToPoint3d();//起点
                                            cjjg[mmmjj].endPoint = cjjg[mmmjj].startPoint.Add(vector2Y.ToVector3d() * chaJins[mmmjj].Jscd);
                                            Tools.AddEntity(acTrans, cjjg[mmmjj].GetLine(false, -2), AutoDraw.LayerName_QiangLJ);
                                        }
                                    }

                                    //接筋结束钢筋处理
                                    if (zhuanwandianbiaoshi % 10 > 0 && liJin.ShangJie.Length >= 3)
                                    {
                                        List<Q_LiJin> jiejins = liJin.ParseJieJin(liJin.ShangJie, true);//获取所有的盖筋
                                        if (jiejins.Count == 1)
                                        {
                                            jiejins.Add(jiejins[0]);
                                        }
                                        SteelShape[] jjjg = new SteelShape[] { jiejins[0].ToSteelShape(), jiejins.Count > 1 ? jiejins[1].ToSteelShape() : jiejins[0].ToSteelShape() };

                                        //获取插筋间距（标筋）
                                        int[] mdxas = new int[2] { chaJins[0].Jscd - chaJins[0].XCCD, chaJins[0].Jscd - chaJins[0].XCCD };
                                        if (chaJins.Count > 1)
                                        {
                                            mdxas[1] = chaJins[1].Jscd - chaJins[1].XCCD;
                                        }
                                        Point2d[] jjspoints = new Point2d[2];//接筋拉筋第一根起点
                                        jjspoints[0] = ljpt.Add(vector2Y * (mdxas[0] - Tools.CalcByJs(chaJins[0].Jtcd.Replace("L", jjjg[0].JbZj.zj))));//吧jt1的值代入jtcd计算
                                        jjspoints[1] = ljpt.Add(vector2Y * (mdxas[1] - Tools.CalcByJs(chaJins[1].Jtcd.Replace("L", jjjg[1].JbZj.zj))));
                                        for (int jj = 0; jj < liJin.DS; jj++)
                                        {
                                            int mmmjj = jj % 2;
                                            if (isLJHWQF)
                                            {
                                                liJinHeng[mmmjj].CopyTo(jjjg[mmmjj].JbZj);
                                            }
                                            jjjg[mmmjj].startPoint = (jjspoints[jj % 2].Add(vector2X * jjjg[mmmjj].JbZj.jj1 * jj)).ToPoint3d();//起点
                                            jjjg[mmmjj].endPoint = jjjg[mmmjj].startPoint.Add(vector2Y.ToVector3d() * jiejins[mmmjj].Jscd);
                                            Tools.AddEntity(acTrans, jjjg[mmmjj].GetLine(false, -2), AutoDraw.LayerName_GaiJin);
                                        }
                                    }
                                }
                            }
                        }
                        acTrans.Commit();
                    }
                }
            }
        }

        private GangJinS[] ChaiFenGangJin(GangJinS gangJin)
        {
            GangJinS[] gangJinSs = new GangJinS[2];
            gangJinSs[0] = new GangJinS();
            gangJinSs[1] = new GangJinS();
            gangJin.CopyTo(gangJinSs[0]);
            gangJin.CopyTo(gangJinSs[1]);
            gangJinSs[1].zj1 = gangJin.zj2;
            gangJinSs[0].zj2 = 0;
            gangJinSs[1].zj2 = 0;
            return gangJinSs;
        }
    }
}
