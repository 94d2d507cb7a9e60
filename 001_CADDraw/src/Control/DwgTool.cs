/*
 * Cleans up AutoCAD drawing content from a WinForms panel. It converts old-style 2D polylines to
 * lightweight polylines, rewrites steel-bar symbols in single-line text, flattens lines lying off
 * Z=0, remaps text-style fonts, deletes coinciding duplicate texts and relocates texts flagged for
 * moving. The work runs either over the working block table record or, through the EJTZCL command,
 * over repeated user selections. Each pass runs in a fixed order: DoBianJiTuZhi for each entity
 * inside one transaction, then OtCL to fix styles, remove duplicates and commit, then
 * FinishTuZhiChuLi in a second transaction to move texts, report the counters and release the
 * document lock.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Interaction = Microsoft.VisualBasic.Interaction;
using System.Linq;
using Exception = System.Exception;
using Path = System.IO.Path;

namespace CADDraw.Control
{
    public partial class DwgTool : UserControl
    {
        public static int dfs;
        public static string bdjzlStr;
        /// <summary>
        /// 级差比率
        /// </summary>
        private static double levelDifferenceParam;
        /// <summary>
        /// 除根面积
        /// </summary>
        private static int DivisionSquareArea_One;
        /// <summary>
        /// 除根面积
        /// </summary>
        private static Dictionary<string, List<string[]>> DivisionSquareArea_dic_Two;

        public static string Key_str;//标注关键字
        public static List<string> QingLayer;
        public static List<string> ZhuLayer;
        public static string Option;//标注类型
        public static int option_join;//面积标注方式
        public static int option_area;//计算面积大小设定
        private int width;

        private IContainer components;
        private Button button68;
        private Button button69;
        private Button button70;
        private Button button71;
        private Button button72;
        private Button button73;
        private Button button74;
        private Button button75;
        private Button button76;
        private Button button77;
        private Button button78;
        private Button button79;
        private Button button80;
        private Button button81;
        private ToolTip toolTip;
        private Button button82;
        private Button button83;
        private Button button84;
        private Button button85;
        private Button button86;
        private Button button87;
        private Button button88;
        private Button button89;
        private Button button90;
        private Button button91;
        private Button button92;
        private Button button93;
        private Button button94;
        private Button button95;
        private Button button96;

        /// <summary>
        /// 默认构造
        /// </summary>
        public DwgTool()
        {
            width = 150;
            InitializeComponent();
        }
        /// <summary>
        /// 图纸处理：右键处理整个图纸，左键处理选择的对象
        /// </summary>
        private void button1_Click(object sender, MouseEventArgs args)
        {
            // Unlocking comes first because both passes open entities ForWrite, and AutoCAD
            // refuses write access to entities on locked layers.
            UnlockLayer();
            // Nothing else runs until Replace_GJFH has entries; the check comes after unlocking,
            // so layers stay unlocked even when it returns here.
            if (Replace_GJFH.Count == 0)
            {
                MessageBox.Show("请选择除根表格数据");
                return;
            }
            if (args.Button == MouseButtons.Right)
            {
                TuZhiChuLi();
            }
            else
            {
                // A left click queues the EJTZCL command text, so the selection prompt runs in the
                // document's command context rather than inside the button event; the true
                // argument activates the document first.
                Tools.WorkingDocument.SendStringToExecute("EJTZCL\n", true, false, false);
            }
        }

        /// <summary>
        /// 二级图纸处理
        /// </summary>
        [CommandMethod("EJTZCL")]
        public static void EJTZCL()
        {
            // The nested OR groups accept any object carrying extended data registered under
            // AutoDraw.AppName, or any entity whose DXF type matches one of the five listed names.
            TypedValue[] Filter = new TypedValue[] {
                new TypedValue((int)DxfCode.Operator, "<or"),
                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                new TypedValue((int)DxfCode.Start, "Polyline"),
                new TypedValue((int)DxfCode.Start, "MText"),
                new TypedValue((int)DxfCode.Start, "Dimension"),
                new TypedValue((int)DxfCode.Start, "TEXT"),
                new TypedValue((int)DxfCode.Start, "Line"),
                new TypedValue((int)DxfCode.Operator, "or>"),
                new TypedValue((int)DxfCode.Operator, "or>")
            };
            PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(new SelectionFilter(Filter.ToArray()));
            if (psr.Status == PromptStatus.OK)
            {
                // The lock is not disposed in this method; FinishTuZhiChuLi releases it after its
                // own transaction.
                DocumentLock dl = Tools.WorkingDocument.LockDocument();
                // Counters are filled by reference: rr, kk and tt by DoBianJiTuZhi, ss and dd by
                // OtCL, and all of them are then handed to FinishTuZhiChuLi in that call's
                // argument order.
                int rr = 0, dd = 0, ss = 0, kk = 0, tt = 0;
                List<CADText> es = new List<CADText>();
                Transaction ots = Tools.WorkingTransaction();
                try
                {
                    List<ObjectId> TextStyles = new List<ObjectId>();
                    List<DBText> dts = new List<DBText>();
                    for (int i = 0; i < psr.Value.Count; i++)
                    {
                        DBObject dBObject = ots.GetObject(psr.Value[i].ObjectId, OpenMode.ForWrite);
                        DoBianJiTuZhi(ots, dBObject, TextStyles, dts, es, ref rr, ref kk, ref tt);
                    }
                    OtCL(ots, TextStyles, dts, es, ref ss, ref dd);
                }
                finally
                {
                    // OtCL commits inside the try; if an exception escapes before that, disposing
                    // without a commit rolls back every change made in this pass.
                    ots.Dispose();
                }
                FinishTuZhiChuLi(dl, es, ref rr, ref kk, ref tt, ref ss, ref dd);
                // Calling itself reopens the selection prompt, so the command keeps processing new
                // selections until the prompt returns anything other than OK; each round gets its
                // own lock, transaction and counters.
                EJTZCL();
            }
        }

        public static void TuZhiChuLi()
        {
            if (Tools.WorkingDocument == null) { return; }
            DocumentLock dl = Tools.WorkingDocument.LockDocument();
            int rr = 0, dd = 0, ss = 0, kk = 0, tt = 0;
            List<CADText> es = new List<CADText>();
            Transaction ots = Tools.WorkingTransaction();
            try
            {
                List<ObjectId> TextStyles = new List<ObjectId>();
                List<DBText> dts = new List<DBText>();
                // Every object in the record that BlockTools.WorkingBlockTableRecord returns is
                // opened ForWrite, so a locked layer anywhere in that space matters here.
                foreach (ObjectId id in BlockTools.WorkingBlockTableRecord(ots))
                {
                    var dBObject = ots.GetObject(id, OpenMode.ForWrite);
                    DoBianJiTuZhi(ots, dBObject, TextStyles, dts, es, ref rr, ref kk, ref tt);
                }
                OtCL(ots, TextStyles, dts, es, ref ss, ref dd);
            }
            finally
            {
                ots.Dispose();
            }
            FinishTuZhiChuLi(dl, es, ref rr, ref kk, ref tt, ref ss, ref dd);
            Interaction.Beep();
        }

        /// <summary>
        /// Applies the fixes for a single entity and collects what later steps need. Style ids go
        /// into TextStyles without duplicates, and each DBText whose extents can be read goes into
        /// es with those extents. dsg counts texts whose symbols were replaced, dx counts converted
        /// 2D polylines and ax counts MText objects.
        /// </summary>
        private static void DoBianJiTuZhi(Transaction ots, DBObject dBObject, List<ObjectId> TextStyles, List<DBText> dts, List<CADText> es, ref int dsg, ref int dx, ref int ax)
        {
            {
                if (dBObject is Polyline2d)
                {
                    try
                    {
                        // ConvertFrom with false builds the lightweight polyline from the old one.
                        // The original is erased and the new one appended to the same owner
                        // record, so it stays in whichever space held the original. Any exception
                        // is swallowed.
                        Polyline ef = new Polyline();
                        var bt = ots.GetObject(dBObject.OwnerId, OpenMode.ForWrite) as BlockTableRecord;
                        ef.ConvertFrom(dBObject as Polyline2d, false);
                        dBObject.Erase();
                        bt.AppendEntity(ef);
                        ots.AddNewlyCreatedDBObject(ef, true);
                        dx++;
                    }
                    catch (Exception) { }
                }
                if (dBObject is MText mText)
                {
                    // MText only contributes its style id and a count; its contents are left
                    // unchanged.
                    if (!TextStyles.Contains(mText.TextStyleId))
                    {
                        TextStyles.Add(mText.TextStyleId);
                    }
                    ax++;
                }
                else if (dBObject is DBText dt)
                {
                    try
                    {
                        // If reading GeometricExtents throws, the catch skips this text entirely,
                        // so it is neither de-duplicated, restyled through dts nor moved.
                        var extents = dt.GeometricExtents;
                        es.Add(new CADText(dt, extents));
                        if (!TextStyles.Contains(dt.TextStyleId))
                        {
                            TextStyles.Add(dt.TextStyleId);
                        }
                        string str = dt.TextString;
                        // ReplaceSteelBarSymbol edits str by reference and returns true when it
                        // changed it; the text is written back only in that case.
                        bool isMove = ReplaceSteelBarSymbol(ref str);
                        if (isMove)
                        {
                            dt.TextString = str;
                            // Width factors outside 0.7 to 1 are reset to 0.7: 1.2 becomes 0.7,
                            // 0.5 becomes 0.7, and 0.85 is kept.
                            if (dt.WidthFactor < 0.7 || dt.WidthFactor > 1)
                            {
                                dt.WidthFactor = 0.7;
                            }
                        }
                        dts.Add(dt);
                        if (isMove)
                        {
                            dsg++;
                        }
                    }
                    catch
                    { }
                }
                else if (dBObject is Line line)
                {
                    //对直线的Z轴进行判断，清零处理
                    Point3d ps = line.StartPoint;
                    // A line with both endpoints at Z=0 is left untouched. If either endpoint has
                    // a nonzero Z, both endpoints are projected onto Z=0 with X and Y kept, so
                    // (10,5,0)-(20,5,3) becomes (10,5,0)-(20,5,0).
                    if (ps.Z == 0)
                    {
                        ps = line.EndPoint;
                        if (ps.Z == 0)
                        {
                            return;
                        }
                    }
                    line.StartPoint = new Point3d(line.StartPoint.X, line.StartPoint.Y, 0);
                    line.EndPoint = new Point3d(line.EndPoint.X, line.EndPoint.Y, 0);
                }
            }
        }

        /// <summary>
        /// Second phase, in the same transaction as the scan: it rewrites the font files of each
        /// collected style, deletes coinciding texts and commits. dd counts deleted duplicates and
        /// dsg counts styles switched to the TSSDT0/TSSDT1 pair.
        /// </summary>
        private static void OtCL(Transaction ots, List<ObjectId> TextStyles, List<DBText> dts, List<CADText> es, ref int dd, ref int dsg)
        {
            //修改替换文本的样式
            for (int p = 0; p < TextStyles.Count; p++)
            {
                TextStyleTableRecord text = (TextStyleTableRecord)ots.GetObject(TextStyles[p], OpenMode.ForWrite);
                // Only the exact spellings simplex and SIMPLEX take this branch, so a style named
                // Simplex falls through to the checks below. Styles without a big font get
                // TSSDLTSK.shx; styles that have one get TSSDT0.shx with TSSDT1 as their big font.
                if (text.Name == "simplex" || text.Name == "SIMPLEX")
                {
                    text.FileName = text.Name + ".shx";
                    text.BigFontFileName = "";
                }
                else if (text.BigFontFileName == "")
                {
                    text.FileName = "TSSDLTSK.shx";
                }
                else
                {
                    text.FileName = "TSSDT0.shx";
                    text.BigFontFileName = "TSSDT1";
                    dsg++;
                }
            }
            for (int p = 0; p < dts.Count; p++)
            {
                dts[p].TextStyleId = dts[p].TextStyleId;
            }
            //去除重复文字
            for (int i = 0; i < es.Count; i++)
            {
                // Each entry is compared only with later entries and is deleted at its first
                // match. Of two coinciding texts, the later one in es survives. For three
                // coinciding texts A, B and C, A is removed on matching B and B on matching C.
                if (es[i].E != null)
                {
                    for (int j = i + 1; j < es.Count; j++)
                    {
                        if (es[i].Coincide(es[j]))
                        {
                            dd++;
                            es[i].Dele();
                            break;
                        }
                    }
                }
            }
            // This commit covers the polyline conversions, text edits, style changes and deletions
            // made through ots; the caller still disposes ots afterwards.
            ots.Commit();
        }

        /// <summary>
        /// Third phase, run after the first transaction has been disposed. It must receive the lock
        /// its caller obtained and has not yet released, because it disposes that lock at the end.
        /// </summary>
        private static void FinishTuZhiChuLi(DocumentLock dl, List<CADText> es, ref int dd, ref int kk, ref int tt, ref int ss, ref int dsg)
        {
            //进行文字移动的时候需要排在最后
            using (Transaction ot = Tools.WorkingTransaction())
            {
                bool ismove = false;
                for (int i = 0; i < es.Count; i++)
                {
                    if (es[i].E != null)
                    {
                        // Objects obtained in the finished transaction are no longer open, so each
                        // remaining text is reopened by its ObjectId in ot and stored back into
                        // its CADText before IsMove is evaluated.
                        es[i].E = (DBText)ot.GetObject(es[i].E.ObjectId, OpenMode.ForRead);
                        if (es[i].IsMove)
                        {
                            // A move is done by adding a copy through Tools.AddEntity with the
                            // given string and then deleting the original entry.
                            Tools.AddEntity(ot, es[i].Copy(), "楼块底部注塔");//添加一个复制的对象
                            es[i].Dele();
                            ismove = true;
                        }
                    }
                }
                // The transaction is committed only when at least one copy was added; otherwise
                // disposing it discards nothing of value.
                if (ismove)
                {
                    ot.Commit();
                }
            }
            // A phrase is added only for counters above zero, while the closing 个文字! is always
            // appended.
            string str = "清理完毕!  ";
            if (dd > 0) str += dd.ToString() + "个文字重合!  ";
            if (dsg > 0) str += dsg.ToString() + "个文字无对应样式!  ";
            if (ss > 0) str += ss.ToString() + "个多线转换多段线成功!  ";
            if (kk > 0) str += kk.ToString() + "个任意文字调整!  ";
            Tools.WorkingEditor.WriteMessage(str + "个文字!");
            // Disposing here ends the document lock taken in TuZhiChuLi or EJTZCL.
            dl.Dispose();
        }
        /// <summary>
        /// 解锁图层所有图层
        /// </summary>
        [CommandMethod("UnlockLayer")]
        public static void UnlockLayer()
        {
            // Takes its own lock and transaction, opens each layer record for write and clears
            // IsLocked where it is set. Nothing is relocked afterwards, so layers unlocked before
            // a cleanup stay unlocked.
            Document doc = Tools.WorkingDocument;
            using (var dl = doc.LockDocument())
            {
            var db = doc.Database;
            using (Transaction tr = Tools.WorkingTransaction())
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                using (var lte = lt.GetEnumerator())
                {
                    while (lte.MoveNext())
                    {
                        ObjectId li = lte.Current;
                        LayerTableRecord ltr = li.GetObject(OpenMode.ForWrite) as LayerTableRecord;
                        if (ltr.IsLocked)
                        {
                            ltr.IsLocked = false;
                        }
                    }
                }
                tr.Commit();
            }
            }
        }

        /// <summary>
        /// 发送处理命令
        /// </summary>
        private void LButton_Click(object sender, EventArgs e)
        {
            // Queues the command text without activating the document first (the first false),
            // unlike the left-click path in button1_Click.
            Tools.WorkingDocument.SendStringToExecute("xxqledmxqx\n", false, false, false);
        }
    }
}
