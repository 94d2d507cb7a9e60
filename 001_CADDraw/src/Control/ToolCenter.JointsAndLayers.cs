using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;

using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Microsoft.VisualBasic.CompilerServices;
using System.Data.Odbc;
using System.Web;
using Microsoft.VisualBasic.FileIO;
using NPOI.HSSF.UserModel;
#if ZRX
using ZRXGraphicsDotNET;
#endif


namespace CADDraw.Control
{
    public partial class ToolCenter : System.Windows.Forms.UserControl
    {
        //计算节头并暂时插入
        internal bool InsertTempJoint(Point3d pp, Vector3d vv, Line d)
        {
            if (Tools.IsPointOnLine(pp - vv, d.StartPoint, d.EndPoint)) //计算最近点 近的当半节头 StartPoint  EndPoint
            {
                int oldest = 0;
                double disTemp = (pp - vv).DistanceTo(d.StartPoint);
                if (disTemp < (d.StartPoint - d.EndPoint).Length / 3)
                {
                    oldest = 1;
                }
                else
                {
                    disTemp = (pp - vv).DistanceTo(d.EndPoint);
                    if (disTemp < (d.StartPoint - d.EndPoint).Length / 3)
                    {
                        oldest = 2;
                    }
                }
                if (oldest > 0)
                {
                    SteelShape steel1 = new SteelShape(d, d.GetXDataForApplication(AutoDraw.AppName).AsArray());
                    int 放钢筋的长度 = Tools.GetLae(EQiangMenu.Current.SPJ_YSCD, steel1.JbZj.zj1);
                    if (steel1.QZ > 10)
                    {
                        double temp = Tools.ceiling(d.Length, steel1.QZ);
                        放钢筋的长度 += (int)(temp - d.Length);
                    }
                    var dv = d.Delta;
                    var vNOrmal = dv.GetNormal();
                    if (oldest == 1)
                    {
                        //移动到端头处  
                        d.StartPoint = d.StartPoint - vNOrmal * 放钢筋的长度;
                    }
                    else
                    {
                        //移动到端头处
                        d.EndPoint = d.EndPoint + vNOrmal * 放钢筋的长度;
                    }
                    SteelShape steel2 = new SteelShape(d, d.GetXDataForApplication(AutoDraw.AppName).AsArray());
                    steel2.QZ = 10;
                    if (steel2.JbZj.zj2 == 0)
                    {
                        EMenu.Current.yccds.Clear();
                        for (int i = 0; i < steel2.JieTous.Count; i++)
                        {
                            if (steel2.JieTous[i].Distance > 50)
                            {
                                EMenu.Current.yccds.Add(steel2.JieTous[i].Distance);
                            }
                        }
                        Jietou.ComputeJt(steel2, true, true);
                    }
                    int cc = d.ColorIndex % 7;
                    cc = cc > 5 ? (cc - 5) : (cc == 4 ? (cc + 2) : (cc + 1));
                    steel2.GetLine(false, cc);
                    return true;
                }

            }
            return false;




        }
        #region 暂时插入
        /// <summary>
        /// 输入临界距离后计算节头
        /// </summary>
        [CommandMethod("ComputeJTCD")]
        public static void ComputeJTCD()
        {
            Tools.WorkingEditor.WriteMessage(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(92932));
            PromptStringOptions optionss = new PromptStringOptions(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93000)) { DefaultValue = CSCD.Contains(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93068)) ? CSCD : (EMenu.Current.Yccd).ToString() };
            //输入要计算的钝角的距离，距离要大于最大的钝角距离
            PromptResult optionResult = Tools.WorkingEditor.GetString(optionss);
            EMenu.Current.yccds = new List<int>();
            if (optionResult.Status == PromptStatus.OK && Regex.IsMatch(optionResult.StringResult, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93074)))
            {
                string[] aayccd = optionResult.StringResult.Split('+');
                for (int i = 0; i < aayccd.Length; i++)
                {
                    int ljjl = Convert.ToInt32(aayccd[i]);
                    //临界距离不合法
                    if (ljjl < Math.Max(EMenu.Current.JtLength("")+100, 1000) || ljjl > Math.Max(EMenu.Current.Yccd, 80000))
                    {
                        Tools.WorkingEditor.WriteMessage(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93086));
                        break;
                    }
                    EMenu.Current.yccds.Add(ljjl);
                }
                CSCD = optionResult.StringResult;
            }
            if (EMenu.Current.yccds.Count > 0)
            {
                ETreeView.recOption = 3;//按输入的临界距离计算
                ComJT();
                return;
            }
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93132), false, false, false);

        }
        #endregion
        #region 计算筋头
        /// <summary>
        /// 计算节头
        /// </summary>
        [CommandMethod("ComJT")]
        public static void ComJT()
        {
            //选择钢筋
            Point3d? point3DPick = null;
            SelectionSet selSets = null;
            if (ETreeView.recOption > 10)
            {
                //开始选择的点
                PromptEntityOptions options = new PromptEntityOptions(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93160));
                options.SetRejectMessage(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93180));
                options.AddAllowedClass(typeof(BlockReference), true);
                PromptEntityResult entRes = Tools.WorkingEditor.GetEntity(options);
                if (entRes.Status == PromptStatus.OK)
                {
                    selSets = SelectionSet.FromObjectIds(new ObjectId[] { entRes.ObjectId });
                    point3DPick = entRes.PickedPoint;
                }
            }
            else
            {
                var res = Tools.WorkingEditor.GetSelection(Tools.SelFilter(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93200)));
                if (res.Status == PromptStatus.OK)
                {
                    selSets = res.Value;
                }
            }


            if (selSets != null && selSets.Count > 0)
            {
                #region 遍历这些钢筋
                DocumentLock mLoc = Tools.WorkingDocument.LockDocument();
                using (Transaction trans = Tools.WorkingTransaction())
                {
                    int HSDColor = -1;
                    for (int i = 0; i < selSets.Count; i++)
                    {
                        Entity ee = trans.GetObject(selSets[i].ObjectId, OpenMode.ForWrite) as Entity;
                        var xDatas = ee.GetXDataForApplication(AutoDraw.AppName);
                        if (xDatas == null)
                        {
                            continue;
                        }
                        short code = (short)(xDatas.AsArray()[1].Value);
                        if (ee is Line)
                        {
                            switch (code)
                            {
                                //单根钢筋和插筋 可以计算节头
                                case 1:
                                case 6:
                                case 13:
                                case 14:
                                    Line d = ee as Line;
                                    SteelShape steel = new SteelShape(d, xDatas.AsArray());
                                    if (ETreeView.recOption == 1 || ETreeView.recOption == 3)
                                    {
                                        Jietou.ComputeJt(steel, ETreeView.recOption == 3);
                                    }
                                    //计算节约长度
                                    else if (ETreeView.recOption == 2)
                                    {
                                        Jietou.ComputeJt(steel, true, true);
                                    }
                                    #region 颜色变化
                                    if (HSDColor == -1)
                                    {
                                        HSDColor = d.ColorIndex % 7;
                                        HSDColor = HSDColor > 5 ? (HSDColor - 5) : (HSDColor == 4 ? (HSDColor + 2) : (HSDColor + 1));
                                    }
                                    #endregion
                                    //重新加载图形
                                    steel.GetLine(false, -1);
                                    //计算节头后原始的图形被删掉了 那么就能多次选择多个进行排序了
                                    break;
                            }
                        }
                        if (ee is Polyline)
                        {
                            Polyline d = ee as Polyline;
                            switch (code)
                            {
                                //单根钢筋
                                case 17:
                                    #region 节头计算
                                    PolyLineShape polyLineShape = new PolyLineShape(d, xDatas.AsArray());
                                    if (ETreeView.recOption == 1 || ETreeView.recOption == 3)
                                    {
                                        Jietou.ComputeJt_pl(polyLineShape);
                                    }
                                    else if (ETreeView.recOption == 2)
                                    {
                                        Jietou.ComputeJt_pl(polyLineShape, true, true);
                                    }
                                    #endregion
                                    //重新加载图形
                                    polyLineShape.UpdatePolyline(false, -1);
                                    break;
                            }
                        }
                        if (ee is BlockReference)
                        {
                            BlockReference bi = ee as BlockReference;
                            if (code == 3 || code == 6)
                            {
                                Q_SPJ qspj = null;
                                JC_ChengTai jc = null;
                                BlockReference qiTaiBlock = null;
                                if (code == 3)
                                {
                                    qspj = new Q_SPJ(bi, xDatas.AsArray());
                                    qiTaiBlock = qspj.BlockRef;
                                }
                                else
                                {
                                    jc = new JC_ChengTai(bi, xDatas.AsArray());
                                    qiTaiBlock = jc.mBr;
                                }
                                if (qiTaiBlock != null)
                                {
                                    BlockTable bt = BlockTools.WorkingBlockTable(trans);
                                    BlockTableRecord btr = trans.GetObject(bt[qiTaiBlock.Name], OpenMode.ForWrite) as BlockTableRecord;
                                    var movePoint = qiTaiBlock.Position - btr.Origin;

                                    foreach (ObjectId itemId in btr)
                                    {
                                        Line d = (trans.GetObject(itemId, OpenMode.ForWrite) as Entity) as Line;
                                        if (d != null)
                                        {
                                            //重新读取一下
                                            var resultBuff = d.GetXDataForApplication(AutoDraw.AppName);
                                            if (resultBuff == null)
                                            {
                                                continue;
                                            }
                                            SteelShape steel = new SteelShape(d, resultBuff.AsArray());
                                            if (ETreeView.recOption >= 10) {
                                                var pp = point3DPick.Value;
                                                Point3d rr = d.StartPoint;
                                                double disanceDuan = Tools.GetPerpendicularFoot(pp, rr + movePoint, d.EndPoint + movePoint).Item2;
                                                if (disanceDuan >= 200) {
                                                    continue;
                                                }
                                            }
                                            if (ETreeView.recOption == 1 || ETreeView.recOption == 11)
                                            {
                                                Jietou.ComputeJt(steel);
                                            }
                                            //计算节约长度
                                            else if (ETreeView.recOption == 2 || ETreeView.recOption == 12)
                                            {
                                                Jietou.ComputeJt(steel, true, true);
                                            }
                                            #region 颜色变化
                                            if (HSDColor == -1)
                                            {
                                                HSDColor = d.ColorIndex % 7;
                                                HSDColor = HSDColor > 5 ? (HSDColor - 5) : (HSDColor == 4 ? (HSDColor + 2) : (HSDColor + 1));
                                            }
                                            #endregion
                                            //重新加载图形
                                            steel.GetLine(false, HSDColor);
                                            //计算节头后原始的图形被删掉了 那么就能多次选择多个进行排序了
                                           
                                            if (code == 3)
                                            {
                                                qspj.UpdateXData(trans);
                                            }
                                            else if (code == 6)
                                            {
                                                jc.UpdateXData();
                                            }
                                            if (ETreeView.recOption > 10) {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    trans.Commit();
                }
                mLoc.Dispose();
#endregion


            }
            else
            {
                return;
            }
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93220), false, false, false);
        }
        #endregion



        [CommandMethod("YC")]
        public void HiddenLayer_()
        {
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93236), false, false, false);
        }

        [CommandMethod("XS")]
        public void ShowLayer_()
        {
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93264), false, false, false);
        }

        [CommandMethod("QX")]
        public void ShowAllLayer_()
        {
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93308), false, false, false);
        }

        /// <summary>
        /// 隐藏图层
        /// </summary>
        [CommandMethod("HiddenLayer")]
        public void HiddenLayer()
        {
            var sttr = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93338);
            if (EMenu.Current.CADversion < 25) {
                Tools.BoBao_(sttr);
            }
            var res = Tools.WorkingEditor.GetSelection(new PromptSelectionOptions() { MessageForAdding = sttr, SingleOnly =true });
            if (res.Status == PromptStatus.OK)
            {
                using (Transaction trans = Tools.WorkingTransaction())
                {
                    for (int i = 0; i < res.Value.Count; i++)
                    {
                        ObjectId id = res.Value[i].ObjectId;
                        var pp = (id.GetObject(OpenMode.ForRead) as Entity).LayerId;
                        LayerTools.HiddenLayer(pp);
                    }
                    trans.Commit();
                }
                timer2_Tick(this, new EventArgs());
            }
        }
        /// <summary>
        /// 显示全部图层
        /// </summary>

        [CommandMethod("ShowAllLayer")]
        public static void ShowAllLayer()
        {
            object dynLayerCollection = NewLateBinding.LateGet(NewLateBinding.LateGet(Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication, null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93358), new object[0], null, null, null), null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93390), new object[0], null, null, null);
            int intLayerCount;
            intLayerCount = (int)NewLateBinding.LateGet(dynLayerCollection, null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93406), new object[0], null, null, null);
            for (int intCounter = 0; intCounter < intLayerCount; intCounter++)
            {
                NewLateBinding.LateSet(NewLateBinding.LateGet(dynLayerCollection, null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93420), new object[] { intCounter }, null, null, null), null, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93432), new object[] { true }, null, null);
            }
        }
        /// <summary>
        /// ’显示选择图层
        /// </summary>
        [CommandMethod("ShowLayer")]
        public void ShowLayer()
        {
            var res = Tools.WorkingEditor.GetSelection(new PromptSelectionOptions() { MessageForAdding = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93450) });
            //打开现有的绘图，然后逐个关闭绘图中的图层
            if (res.Status == PromptStatus.OK)
            {
                using (Transaction trans = Tools.WorkingTransaction())
                {
                    List<string> strLayers = new List<string>();
                    ObjectId[] ids = res.Value.GetObjectIds();
                    //获取选择的图层，筛选去除已经关闭掉的图层            
                    for (int i = 0; i < ids.Length; i++)
                    {
                        ObjectId id = ids[i];
                        Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
                        if (!strLayers.Exists((sttr) => sttr == ent.Layer))
                        {
                            strLayers.Add(ent.Layer);
                        }
                    }
                    //遍历全部图层
                    ObjectId layerTableId = Tools.WorkingDatabase.LayerTableId;
                    foreach (ObjectId id in (SymbolTable)layerTableId.GetObject(OpenMode.ForWrite))
                    {
                        LayerTableRecord ltr = id.GetObject(OpenMode.ForWrite) as LayerTableRecord;
                        //如果该图层不在选择校正
                        if (strLayers.IndexOf(ltr.Name) == -1)
                        {
                            //此图层关闭去掉
                            ltr.IsOff = true;
                        }
                    }
                    trans.Commit();
                }
                ShowLayer();
            }
        }
        public static void HighlightLayer(string layName, bool isHighlight)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            PromptSelectionResult psr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.SelectAll(new SelectionFilter(new[] { new TypedValue((int)DxfCode.LayerName, layName) }));
            if (psr.Status == PromptStatus.OK)
            {
                ObjectId[] objIds = psr.Value.GetObjectIds();
                using (Transaction tran = db.TransactionManager.StartTransaction())
                {
                    for (int i = 0; i < objIds.Length; i++)
                    {
                        Entity ent = (Entity)objIds[i].GetObject(OpenMode.ForRead);
                        if (isHighlight)
                        {
                            ent.Highlight();
                        }
                        else
                        {
                            ent.Unhighlight();
                        }
                    }
                    tran.Commit();
                }
            }
        }
        [CommandMethod("ShowLayer_Highlight")]
        public void ShowLayer_Highlight()//选图层高亮 选多个图片
        {
            Document doc = Tools.WorkingDocument;
            DocumentLock mLoc = doc.LockDocument();
            using (Transaction trans = Tools.WorkingTransaction())
            {
                List<string> aps = new List<string>();
                while (true)
                {
                    var pp = new PromptEntityOptions(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(93462)) { AllowNone = true };
                    PromptEntityResult per = Tools.WorkingEditor.GetEntity(pp);
                    if (per.Status != PromptStatus.OK)
                    {
                        break;
                    }
                    Entity ent = trans.GetObject(per.ObjectId, OpenMode.ForWrite) as Entity;
                    aps.Add(ent.Layer);
                    ToolCenter.HighlightLayer(ent.Layer, true);
                }
                if (aps.Count > 0) {
                    ObjectId layerTableId = Tools.WorkingDatabase.LayerTableId;
                    foreach (ObjectId id in (SymbolTable)layerTableId.GetObject(OpenMode.ForWrite))
                    {
                        LayerTableRecord ltr = id.GetObject(OpenMode.ForWrite) as LayerTableRecord;
                        if (aps.IndexOf(ltr.Name) == -1)
                        {
                            ltr.IsOff = true;
                        }
                    }
                    for (int i = 0; i < aps.Count; i++)
                    {
                        HighlightLayer(aps[i], false);
                    }
                }
                trans.Commit();
            }
            mLoc.Dispose();
        }
       
       
    }
}
