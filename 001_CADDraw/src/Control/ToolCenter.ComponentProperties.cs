/*
 * Defines two AutoCAD commands on the ToolCenter control. SX lets the user pick one drawing object
 * tagged with this application's extended data. It then opens the property dialog that matches
 * both the object's entity type and the shape type code stored in that data. The dispatch is a run
 * of independent type-and-code checks rather than an else-if chain. ReNumBer asks for a numbering
 * string, stores it in optionName and passes it to CoverBianHao, so the last accepted string is
 * shared as the prompt default for the next run.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Tool;
using CADDraw.Forms;
using CADDraw.Shape;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CADDraw.Control
{
    public partial class ToolCenter : UserControl
    {
        #region 定义命令
        /// <summary>
        /// 修改构件属性
        /// </summary>
        [CommandMethod("SX")]
        public void SX()
        {
            // Group code 1001 matches the registered application name that opens an xdata block,
            // so only entities carrying AutoDraw.AppName xdata can be picked.
            SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue(1001, AutoDraw.AppName) });
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = "选择构件";
            // SingleOnly ends the prompt after one pick, which is why only res.Value[0] is read
            // below.
            opts.SingleOnly = true;

            PromptSelectionResult res = Tools.WorkingEditor.GetSelection(opts, filter);
            if (res.Status == PromptStatus.OK)
            {
                SelectedObject obj = res.Value[0];
                using (Transaction trans = Tools.WorkingTransaction())
                {
                    // The object is opened for write within this transaction, which is committed
                    // only after whichever dialog runs has closed.
                    DBObject biaozhu = trans.GetObject(obj.ObjectId, OpenMode.ForWrite);
                    ResultBuffer rb = biaozhu.GetXDataForApplication(AutoDraw.AppName);
                    // The buffer is null when the object has no xdata for this application; then
                    // no dialog opens and the transaction is disposed without Commit.
                    if (rb != null)
                    {
                        // Index 0 of an xdata buffer is the 1001 application name, so index 1
                        // holds the shape type code; unboxing to short requires it to be stored as
                        // a 16-bit integer, or an InvalidCastException is thrown.
                        short name = (short)rb.AsArray()[1].Value;
                        BlockReference bkR = biaozhu as BlockReference;
                        //三角牛腿属性修改
                        if (bkR != null && name == (short)ShapType.T3_SanJiaoNT)
                        {
                            using (SPJ_Attribute sp = new SPJ_Attribute())
                            {
                                // The whole xdata array goes to Q_SPJ, and BlockRefId is then set
                                // separately from the reference's own ObjectId.
                                sp.mSpj = new Q_SPJ(bkR, rb.AsArray());
                                sp.mSpj.BlockRefId = bkR.ObjectId;
                                sp.ShowInTaskbar = false;
                                AcAp.ShowModalDialog(sp);
                            }
                        }
                        //加劲板属性修改
                        Line Xline = biaozhu as Line;
                        // Each branch is a separate if, so a Line is tested against every code: T4
                        // goes to LJ_Attribute, while T1, T6, T13 and T14 go to SteelAttr in the
                        // next branch.
                        if (Xline != null && name == (short)ShapType.T4_JiaJinBan)
                        {
                            using (LJ_Attribute sp = new LJ_Attribute())
                            {
                                sp.mlijin = new Q_LiJin(Xline, rb.AsArray());
                                sp.ShowInTaskbar = false;
                                AcAp.ShowModalDialog(sp);
                            }
                        }
                        //型钢属性修改
                        Line Xl = biaozhu as Line;
                        if (Xl != null && (name == (short)ShapType.T1_XinGang || name == (short)ShapType.T6_CoorNT || name == (short)ShapType.T13_LiJin || name == (short)ShapType.T14_Fangloupan))
                        {
                            // SteelAttr takes a shape object; here it is a SteelShape built from
                            // the line, and the same dialog is reused below with a PolyLineShape
                            // for T17 polylines.
                            using (SteelAttr sp = new SteelAttr(new SteelShape(Xl, rb.AsArray())))
                            {
                                sp.ShowInTaskbar = false;
                                AcAp.ShowModalDialog(sp);
                            }
                        }
                        //孤立基础双击属性修改
                        Line line = biaozhu as Line;
                        if (line != null && name == (short)ShapType.T18_GuLijiChu)
                        {
                            using (DrawGuJin drawHuan = new DrawGuJin(line, rb.AsArray()))
                            {
                                drawHuan.ShowInTaskbar = false;
                                AcAp.ShowModalDialog(drawHuan);
                            }
                        }
                        //拉筋
                        Polyline polyLine = biaozhu as Polyline;
                        // Polylines route by code: T19 to LaGouForm, T17 to SteelAttr and T0 to
                        // BanBoderAttr, which is the only dialog built without the xdata array.
                        if (polyLine != null && name == (short)ShapType.T19_LaGou)
                        {
                            using (LaGouForm drawHuan = new LaGouForm(polyLine, rb.AsArray()))
                            {
                                drawHuan.ShowInTaskbar = false;
                                AcAp.ShowModalDialog(drawHuan);
                            }
                        }

                        Polyline polyLine1 = biaozhu as Polyline;
                        if (polyLine1 != null && name == (short)ShapType.T17_HuanLiang)
                        {
                            using (SteelAttr sp = new SteelAttr(new PolyLineShape(polyLine1, rb.AsArray())))
                            {
                                sp.ShowInTaskbar = false;
                                AcAp.ShowModalDialog(sp);
                            }
                        }
                        DBText text = biaozhu as DBText;
                        if (text != null)
                        {
                            // Texts with code T15 or T16 share the same FenBuJin_Attribute dialog
                            // through Ban_FenBuJin.
                            if (name == (short)ShapType.T15_FenBuJin || name == (short)ShapType.T16_MaZhiBan)
                            {
                                using (FenBuJin_Attribute sp = new FenBuJin_Attribute(new Ban_FenBuJin(text, rb.AsArray())))
                                {
                                    sp.ShowInTaskbar = false;
                                    AcAp.ShowModalDialog(sp);
                                }
                            }
                        }
                        //板件名称修改
                        Polyline polyline = biaozhu as Polyline;
                        if (polyline != null && name == (short)ShapType.T0_XingGangB)
                        {
                            using (BanBoderAttr sp = new BanBoderAttr(polyline))
                            {
                                sp.ShowInTaskbar = false;
                                AcAp.ShowModalDialog(sp);
                            }
                        }
                        // Commit is reached whenever xdata was found, even if no branch matched
                        // the type and code.
                        trans.Commit();
                    }
                }
            }
        }
        /// <summary>
        /// 编号
        /// </summary>
        [CommandMethod("ReNumBer")]
        public static void ReNumBer()
        {
            PromptStringOptions strOpt = new PromptStringOptions("请输入编号");
            // optionName outlives each call, so the last accepted entry is offered here as the
            // default.
            strOpt.DefaultValue = optionName;
            PromptResult str = Tools.WorkingEditor.GetString(strOpt);
            // On cancel or any other non-OK status the command returns, leaving optionName
            // unchanged and CoverBianHao uncalled.
            if (str.Status != PromptStatus.OK) return;
            optionName = str.StringResult;
            // The entered string is stored before it is passed on, so the value used now and the
            // next default are the same.
            ToolCenter.CoverBianHao(optionName);

        }

        #endregion
    }
}
