using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Windows.Forms;
using Autodesk.AutoCAD.Windows;
using CADDraw.Tool;
using CADDraw.Shape;
using CADDraw.Attributes;
using CADDraw.Ribbon;

namespace CADDraw
{
    public class AutoDraw : IExtensionApplication
    {
        /// <summary>
        /// c# line override
        /// </summary>
        public static CADDraw.DrawRule.DrawRuleLine lineOverrule = null;
        /// <summary>
        /// c# 绘制钢筋夹点
        /// </summary>
        private static CADDraw.DrawRule.DrawRuleGrip drawRuleGrip = null;
        /// <summary>
        /// 优化钢筋
        /// </summary>
        private static CADDraw.DrawRule.DrawRulePolyline drawRulePo = null;
        /// <summary>
        /// 优化钢筋爆炸
        /// </summary>
        private static CADDraw.DrawRule.ExplodeOverRule explodeOverRule = null;
        /// <summary>
        /// 添加文字记录
        /// </summary>
        private static CADDraw.DrawRule.DrawRuleText drawRuleText = null;
        /// <summary>
        /// 块参照另存为 自动打散
        /// </summary>
        private static BlockRefOverRule blockRefOverRule = null;
        /// <summary>
        /// 绘制类反应筋
        /// </summary>
        private static CADDraw.DrawRule.DrawRuleSolid3D drawRuleS3d = null;
        /// <summary>
        /// 图层名称
        /// </summary>
        public static string LayerName = "变压器图元";
        /// <summary>
        /// 腹板X筋
        /// </summary>
        public static string LayerName_FB_X = "腹板X筋";
        /// <summary>
        /// 腹板Y筋
        /// </summary>
        public static string LayerName_FB_Y = "腹板Y筋";
        /// <summary>
        /// 结扣X筋
        /// </summary>
        public static string LayerName_JK_X = "结扣X筋";
        /// <summary>
        /// 结扣Y筋
        /// </summary>
        public static string LayerName_JK_Y = "结扣Y筋";
        /// <summary>
        /// 腹板网筋
        /// </summary>
        public static string LayerName_FB_XW = "腹板网筋";
        /// <summary>
        /// 腹板网筋
        /// </summary>
        public static string LayerName_FB_YW = "腹板网筋";
        /// <summary>
        /// 拆图示意
        /// </summary>
        public static string LayerName_CT = "拆图示意";
        /// <summary>
        /// 墙纵筋
        /// </summary>
        public static string LayerName_QiangSPJ = "墙纵筋";
        /// <summary>
        /// 墙拉筋
        /// </summary>
        public static string LayerName_QiangLJ = "墙拉筋";
        /// <summary>
        /// 底筋
        /// </summary>
        public static string LayerName_DiJin = "底筋";
        /// <summary>
        /// 架筋
        /// </summary>
        public static string LayerName_JiaYeJin = "架筋";
        /// <summary>
        /// 板轮廓
        /// </summary>
        public static string LayerName_BanBorder = "Ban";
        /// <summary>
        /// 盖筋
        /// </summary>
        public static string LayerName_GaiJin = "盖筋";
        /// <summary>
        /// 分布筋
        /// </summary>
        public static string LayerName_FenBuJin = "变压器图元";
        /// <summary>
        /// 温度筋
        /// </summary>
        public static string LayerName_WenDuJin = "变压器图元";
        /// <summary>
        /// 应用程序内部表名
        /// </summary>
        public static string AppName = "JCAD_Data_Core";
        /// <summary>
        /// 板程序内部表名
        /// </summary>
        public static string FaBanAppName = "JCAD_Data_BanCore";
        /// <summary>
        /// 箍筋
        /// </summary>
        public static string LayerName_GuJin = "猎鹰图元";
        /// <summary>
        /// 引用底筋
        /// </summary>
        public static string LayerName_3d = "三维引用";
        public static bool BoBaoYY = false;
        /// <summary>
        /// 拉钩默认参数文件
        /// </summary>
        public static string GongNengLei = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(AutoDraw).Assembly.Location), "LaGou.txt");
        /// <summary>
        /// CAD 完成启动需要执行的函数
        /// </summary>
        public void Initialize()
        {
            //监听文档
            Acap.DocumentManager.DocumentActivated += DocumentManager_DocumentActivated;
            //使修改对象支持RXAPP.XData
            ApplyOverruleRegAppId();
            using (var tr = Tools.WorkingTransaction())
            {
                ShapeBase.Register(AppName);
                tr.Commit();
            }
            if (lineOverrule == null)
            {
                lineOverrule = new DrawRule.DrawRuleLine();
                AddOverrule(typeof(Line), lineOverrule, AppName);
            }
            if (drawRuleGrip == null)
            {
                drawRuleGrip = new DrawRule.DrawRuleGrip();
                AddOverrule(typeof(Line), drawRuleGrip, AppName);
                AddOverrule(typeof(Polyline), drawRuleGrip, AppName);
                AddOverrule(typeof(BlockReference), drawRuleGrip, AppName);
                AddOverrule(typeof(Solid3d), drawRuleGrip, AppName);
            }
            if (drawRulePo == null)
            {
                drawRulePo = new DrawRule.DrawRulePolyline();
                AddOverrule(typeof(Polyline), drawRulePo, AppName);
            }
            if (explodeOverRule == null)
            {
                explodeOverRule = new DrawRule.ExplodeOverRule();
                AddOverrule(typeof(Line), explodeOverRule, AppName);
                AddOverrule(typeof(Polyline), explodeOverRule, AppName);
                AddOverrule(typeof(DBText), explodeOverRule, AppName);
            }
            if (drawRuleText == null)
            {
                drawRuleText = new DrawRule.DrawRuleText();
                AddOverrule(typeof(DBText), drawRuleText, AppName);
            }
            if (blockRefOverRule == null)
            {
                blockRefOverRule = new BlockRefOverRule();
                AddOverrule(typeof(BlockReference), blockRefOverRule, AppName);
            }
            if (drawRuleS3d == null)
            {
                drawRuleS3d = new DrawRule.DrawRuleSolid3D();
                AddOverrule(typeof(Solid3d), drawRuleS3d, AppName);

            }


            Tools.MakeBrandInfo();
            EJAddRibbon();
        }
        /// <summary>
        /// 添加记录
        /// </summary>
        void AddOverrule(Type className, Overrule overrule, string appName)
        {
            Overrule.AddOverrule(RXObject.GetClass(className), overrule, false);
            overrule.SetXDataFilter(appName);
            Overrule.Overruling = true;
        }
        private void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            ApplyOverruleRegAppId();
        }
        /// <summary>
        /// 不然无法获取扩展数据的 会提示 asArray()
        /// </summary>
        void ApplyOverruleRegAppId()
        {
            if (Tools.WorkingDocument != null)
            {
                DocumentLock acLckDoc = Tools.WorkingDocument.LockDocument();
                using (Transaction trans = Tools.WorkingTransaction())
                {
                    LayerTools.CreateLayer(LayerName, 0);
                    LayerTools.CreateLayer(LayerName_FB_X, 0);
                    LayerTools.CreateLayer(LayerName_FB_Y, 0);
                    LayerTools.CreateLayer(LayerName_JK_X, 0);
                    LayerTools.CreateLayer(LayerName_JK_Y, 0);
                    LayerTools.CreateLayer(LayerName_FB_XW, 0);
                    LayerTools.CreateLayer(LayerName_FB_YW, 0);
                    LayerTools.CreateLayer(LayerName_CT, 0);
                    LayerTools.CreateLayer(LayerName_QiangSPJ, 0); //墙 纵筋
                    LayerTools.CreateLayer(LayerName_QiangLJ, 0); //墙 拉筋
                    LayerTools.CreateLayer(LayerName_DiJin, 0);//底筋
                    LayerTools.CreateLayer(LayerName_JiaYeJin, 0); //架筋
                    LayerTools.CreateLayer(LayerName_GaiJin, 0); //盖筋
                    LayerTools.CreateLayer(LayerName_FenBuJin, 0); //分布筋
                    LayerTools.CreateLayer(LayerName_BanBorder, 0); //板轮廓
                    LayerTools.CreateLayer(LayerName_WenDuJin, 0); //温度筋
                    LayerTools.CreateLayer(LayerName_GuJin, 0); //箍筋
                    LayerTools.CreateLayer(LayerName_3d, 0); //3d
                    ShapeBase.Register(AppName);
                    ShapeBase.Register(FaBanAppName);
                    Control.Ban.layerNames.Clear();
                    Control.Ban.DJlayerNames.Clear();
                    Control.DwgTool.QingLayer.Clear();
                    Control.DwgTool.ZhuLayer.Clear();

                    trans.Commit();
                }
                acLckDoc.Dispose();
            }


        }

        [CommandMethod("EndOverRule")]
        public void EndOverRule()
        {
            Overrule.Overruling = false;
        }

        public void Terminate()
        {
            Tools.UnloadHelpSystem();
        }

        #region 根据界面参数生成工具栏


        [CommandMethod("EJAddRibbon")]
        public static void EJAddRibbon()
        {
            var ribbonControl = SubClass.GetRibbonControl();
            if (MoBan.MuBan.Current.ShowEJTool == MoBan.Bool.是)
            {
                var t1 = ribbonControl.AddTab("1");
                t1.AddPanel(0, "点厚板", "C:/工作/材料/十点饭厚板.png");
                t1.AddPanel(1, "锁筋", "C:/工作/材料/十点饭锁筋.png");
                t1.Add(ribbonControl.Count + 1);
            }
            if (EMenu.Current.ShowMBSH == BS_MBSHToolShowEnum.固定显示)
            {
                var t2 = ribbonControl.AddTab("2");
                t2.AddPanel(0, "智能骨架", "C:/工作/材料/智能骨架大.png");
                t2.AddPanel(1, "测试", "C:/工作/材料/八点饭以上点状筋.png");
                t2.Add(ribbonControl.Count + 1);
            }
        }
        #endregion

    }
}
