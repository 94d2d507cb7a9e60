/*
 * Provides AutoCAD commands that edit template modules drawn as polylines or 3D solids tagged with
 * this program's extended data: renumbering part codes, pushing one face of a solid by a set
 * distance, and changing a stored module property. Panel button handlers store a choice in a
 * shared field (option_LS or changeOption) and then queue the matching command, which reads that
 * field when it runs. Each command selects entities, reads and rewrites their extended data inside
 * one transaction, commits, and queues a regen so the drawing shows the new values.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.MoBan;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Windows;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CADDraw.Control
{
    public partial class MuBanTool : System.Windows.Forms.UserControl
    {
        //自动生成件号
        [CommandMethod("EJMBCXBH")]
        public void EJMBCXBH()
        {
            // Only shows a message on CAD versions below 25; the command then carries on to the
            // selection prompt.
            if (EMenu.Current.CADversion < 25) Tools.BoBao_("命令\"CXBH\"该功能需要CAD2015及以上版本支持，您可以通过以下快捷键调用该功能：\"CtrL+X,H\"");

            var getPlineOpts = new PromptSelectionOptions { MessageForAdding = "请选择需要重新生成件号字母的" + MuBan.Current.BH + "模块(包括辅助线)" };
            var getPlineRes = Tools.WorkingEditor.GetSelection(getPlineOpts, Tools.SelFilter("LWPOLYLINE"));
            if (getPlineRes.Status != PromptStatus.OK || getPlineRes.Value.Count < 1) return;

            SelectionSet set = getPlineRes.Value;
            using (Transaction acTrans = Tools.WorkingTransaction())
            {
                var moBans = new List<MuBanPolyline>();
                for (int i = 0; i < set.Count; i++)
                {
                    if (!(acTrans.GetObject(set[i].ObjectId, OpenMode.ForWrite) is Polyline pl)) continue;
                    var xdata = pl.GetXDataForApplication(AutoDraw.AppName);
                    // Element 1 of the extended data holds the data format and element 2 holds the
                    // module type; both are stored as short values.
                    if (xdata == null || (short)xdata.AsArray()[1].Value != (int)EmXdataFormat.MoBan) continue;
                    if ((short)xdata.AsArray()[2].Value == (int)EmMuBanType.Line || (short)xdata.AsArray()[2].Value == (int)EmMuBanType.FZLine)
                    {
                        var muBan = new MuBanPolyline(pl, xdata.AsArray());
                        var centre = pl.Bounds.Value.Centre();
                        // The centre is divided by 1000 and truncated, so modules whose centres
                        // fall in the same 1000-unit band sort as equal; for example (2450, 7999)
                        // becomes (2, 7).
                        muBan.OldCentre = new Point2d((int)(centre.X / 1000), (int)(centre.Y / 1000));
                        moBans.Add(muBan);
                    }
                }
                if (moBans.Count > 0)
                {
                    // OrderBy is stable, so the second sort by Y keeps the X order among equal Y
                    // values: modules are numbered row by row from low Y, left to right within a
                    // row.
                    moBans = moBans.OrderBy(o => o.OldCentre.X).OrderBy(o => o.OldCentre.Y).ToList();
                    string[] arrBH = Tools.SplitBianHao(MuBan.Current.BH);
                    // An empty numeric part gives start 0, and then no number is written into any
                    // module's code.
                    int start = arrBH[1].Length > 0 ? int.Parse(arrBH[1]) : 0;
                    for (int i = 0; i < moBans.Count; i++)
                    {
                        // With start 5 and three modules, the codes get 5, 6 and 7 between part 0
                        // and part 3, and the current code then holds 8 for the next run.
                        moBans[i].BH1 = arrBH[0] + (start > 0 ? start.ToString() : "") + arrBH[3];
                        moBans[i].SaveXData();
                        if (start > 0) start++;
                    }
                    // Commits only when at least one module qualified; otherwise the transaction
                    // is disposed and nothing is written.
                    acTrans.Commit();
                    MuBan.Current.BH = arrBH[0] + start.ToString() + arrBH[2] + arrBH[3];
                }
                // Queued to run after this command ends, so the regen shows the new codes stored
                // in the extended data.
                Tools.WorkingDocument.SendStringToExecute("(command ^C^C\"regen\")", true, false, false);
            }
        }
       
        /// <summary>
        /// Sorts the modules by Y and, for each one, writes BH1 when s is non-empty and BH2 when v
        /// is positive; with v = 3 the modules get 3, 4, 5 in Y order.
        /// </summary>
        private void SetBianHao(Transaction tran, List<MuBanPolyline> moBans, string s, int v)
        {
            moBans = moBans.OrderBy(o => o.Y).ToList();
            for (int i = 0; i < moBans.Count; i++)
            {
                if (s.Length > 0) moBans[i].BH1 = s;
                if (v > 0) moBans[i].BH2 = v + i;
                moBans[i].SaveXData();
            }
        }

       private void ReLaTop_Click(object sender, EventArgs e)
        {
            // The option is passed through a field because a queued command cannot take arguments;
            // TransSolid copies it when it starts.
            option_LS = 1;
            Tools.WorkingDocument.SendStringToExecute("EJMBLS ", true, false, false);
        }
       private void ReLaBottom_Click(object sender, EventArgs e)
        {
            option_LS = 2;
            Tools.WorkingDocument.SendStringToExecute("EJMBLS ", true, false, false);
        }
       private void ReLaNegative_Click(object sender, EventArgs e)
        {
            option_LS = 3;
            Tools.WorkingDocument.SendStringToExecute("EJMBLS ", true, false, false);
        }
       private void ReLaPositive_Click(object sender, EventArgs e)
        {
            option_LS = 4;
            Tools.WorkingDocument.SendStringToExecute("EJMBLS ", true, false, false);
        }
        /// <summary>
        /// 重拉实体
        /// </summary>
        [CommandMethod("EJMBLS")]
        public void TransSolid()
        {
            int option = option_LS;
            // Selects only 3D solids that carry extended data registered under this program's
            // application name.
            var tvs = new[] { new TypedValue((int)DxfCode.Operator, "<and"),
                new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                new TypedValue((int)DxfCode.Start, "3DSOLID"),
                new TypedValue((int) DxfCode.Operator, "and>") };
            if (EMenu.Current.CADversion < 25) Tools.BoBao_("命令\"LS\"该功能需要CAD2015及以上版本支持，您可以通过以下快捷键调用该功能：\"CtrL+X,L\"");
            var getSolidOpts = new PromptSelectionOptions { MessageForAdding = "请选择需要重拉的长板(调整长度/压板位置板)" };
            var getSolidRes = Tools.WorkingEditor.GetSelection(getSolidOpts, new SelectionFilter(tvs));
            if (getSolidRes.Status != PromptStatus.OK) return;

            using (Transaction acTrans = Tools.WorkingTransaction())
            {
                for (int i = 0; i < getSolidRes.Value.Count; i++)
                {
                    SelectedObject solidObj = getSolidRes.Value[i];
                    var solid3d = acTrans.GetObject(solidObj.ObjectId, OpenMode.ForWrite) as Solid3d;
                    var cols = new DBObjectCollection();
                    // Explode yields the solid's faces as separate regions; they are used only to
                    // pick a face and are not added to the drawing.
                    solid3d.Explode(cols);
                    Region regHX = null;

                    Vector2d direv = new Vector2d();
                    // Options 3 and 4 first take the direction from a face lying parallel to the
                    // XY plane: the longer side of its bounding box sets the axis, and option 3
                    // points it negative while option 4 points it positive. If several such faces
                    // exist, the last one decides.
                    if (option == 3 || option == 4)
                    {
                        for (int j = 0; j < cols.Count; j++)
                        {
                            var regK = (Region)cols[j];
                            var rectk = regK.Bounds.Value;
                            var nform = regK.Normal;
                          
                            // A normal with zero X and Y marks a face parallel to the XY plane.
                            if (nform.X == 0 && nform.Y == 0)
                            {
                                if ((rectk.MaxPoint.X - rectk.MinPoint.X) > (rectk.MaxPoint.Y - rectk.MinPoint.Y))
                                {
                                    if (option == 3) direv = new Vector2d(-1, 0);
                                    else direv = new Vector2d(1, 0);
                                }
                                else
                                {
                                    if (option == 3) direv = new Vector2d(0, -1);
                                    else direv = new Vector2d(0, 1);
                                }
                            }
                          
                        }
                    }
                    for (int j = 0; j < cols.Count; j++)
                    {
                        var reg = (Region)cols[j];
                        // For options 1 and 2 the chosen face is the XY-parallel face whose bottom
                        // is highest (option 1) or lowest (option 2).
                        if (option == 1 || option == 2)
                        {
                            var nform = reg.Normal;
                            if (nform.X == 0 && nform.Y == 0)
                            {
                                if (regHX == null)
                                {
                                    regHX = reg;
                                }
                                else
                                {
                                    if (option == 1 && regHX.Bounds.Value.MinPoint.Z < reg.Bounds.Value.MinPoint.Z)
                                        regHX = reg;
                                    else
                                    if (option == 2 && regHX.Bounds.Value.MinPoint.Z > reg.Bounds.Value.MinPoint.Z)
                                        regHX = reg;
                                }
                            }
                        }
                        else if (option == 3 || option == 4)
                        {
                            if (option == 4)
                            {
                                var nform = reg.Normal;
                                // Option 4 keeps only side faces whose normal has no Z part;
                                // option 3 looks at every face.
                                if (nform.Z != 0) continue;
                            }
                            var nform1 = reg.Normal;
                            // The dot product of the normal's XY part with the direction is
                            // positive only when the angle is under 90 degrees, so only faces
                            // facing along the direction are chosen, and the last such face wins.
                            // If no XY-parallel face was found the direction stays zero, the angle
                            // is exactly 90 degrees, and no face is chosen.
                            var ansd = Math.Acos(nform1.X * direv.X + nform1.Y * direv.Y);
                            if (ansd<Math.PI/2.0)//如果方向相反则不会切换
                            {
                                regHX = reg;
                            }
                        }
                    }
                    // When no face was chosen the solid is left unchanged.
                    if (regHX != null)
                    {
                        // The exploded region is not itself part of the solid, so the matching
                        // face is found again among the solid's boundary faces by comparing
                        // bounding boxes, and the first match is used.
                        var faces = new Brep(new FullSubentityPath(new ObjectId[] { solid3d.ObjectId }, new SubentityId())).Faces;
                        foreach (Autodesk.AutoCAD.BoundaryRepresentation.Face item in faces)
                        {
                            var region = solid3d.GetSubentity(item.SubentityPath) as Region;
                            if (regHX.Bounds.Value.MaxPoint == region.Bounds.Value.MaxPoint && 
                                regHX.Bounds.Value.MinPoint == region.Bounds.Value.MinPoint)
                            {
                                // Moves that face along its own outward normal by LSCC; with LSCC
                                // 100 and normal (1,0,0) the face moves 100 units in +X,
                                // lengthening the board.
                                solid3d.TransformFaces(new[] { item.SubentityPath.SubentId },
                                    Matrix3d.Displacement(regHX.Normal * MuBan.Current.LSCC));
                                break;
                            }
                        }
                    }
                }
                acTrans.Commit();
            }
            Tools.WorkingDocument.SendStringToExecute("(command ^C^C\"regen\")", true, false, false);
        }
        private void ChangeMaterialName_Click(object sender, EventArgs e)
        {
            // The option text is compared as a literal in EJMBXGGJZ, so it must match the strings
            // tested there.
            changeOption = "字高";
            Tools.WorkingDocument.SendStringToExecute("EJMBXGGJZ ", true, false, false);
        }
        private void ChangeWallThickness_Click(object sender, EventArgs e)
        {
            changeOption = "相对标高";
            Tools.WorkingDocument.SendStringToExecute("EJMBXGGJZ ", true, false, false);
        }
        private void ChangePipeHoleHeight_Click(object sender, EventArgs e)
        {
            changeOption = "层高";
            Tools.WorkingDocument.SendStringToExecute("EJMBXGGJZ ", true, false, false);
        }
        private void ChangeDrillHeight_Click(object sender, EventArgs e)
        {
            changeOption = "板厚";
            Tools.WorkingDocument.SendStringToExecute("EJMBXGGJZ ", true, false, false);
        }
        private void ChangeMachiningCode_Click(object sender, EventArgs e)
        {
            changeOption = "截面";
            Tools.WorkingDocument.SendStringToExecute("EJMBXGGJZ ", true, false, false);
        }
         [CommandMethod("EJMBXGGJZ")]
        //修改组件属性
        public void EJMBXGGJZ()
        {
            if (EMenu.Current.CADversion < 25) Tools.BoBao_("命令\"" + changeOption + "\"该功能需要CAD2015及以上版本支持，您可以通过以下快捷键调用该功能：\"CtrL+X,S\"");

            var getPlineOpts = new PromptSelectionOptions { MessageForAdding = "请选择需要改变" + changeOption + "的组件(四棱锥为孔底部直径)" };
            var getPlineRes = Tools.WorkingEditor.GetSelection(getPlineOpts, Tools.SelFilter("LWPOLYLINE"));
            if (getPlineRes.Status == PromptStatus.OK && getPlineRes.Value.Count > 0)
            {
                SelectionSet set = getPlineRes.Value;
                using (Transaction acTrans = Tools.WorkingTransaction())
                {
                    for (int i = 0; i < set.Count; i++)
                    {
                        if (!(acTrans.GetObject(set[i].ObjectId, OpenMode.ForWrite) is Polyline pl)) continue;
                        var xdata = pl.GetXDataForApplication(AutoDraw.AppName);
                        if (xdata == null) continue;
                        var xtype = (short)xdata.AsArray()[1].Value;
                        // Both module formats are accepted, but a module in the MuBan_LS format
                        // can only have the 字高 option changed.
                        if (xtype != (int)EmXdataFormat.MoBan && xtype != (int)EmXdataFormat.MuBan_LS) continue;
                        var muBan = new MuBanPolyline(pl, xdata.AsArray());
                        if (changeOption == "字高")
                        {
                            muBan.ZG = ItemValue;
                        }
                        else if (xtype != (int)EmXdataFormat.MuBan_LS)
                        {
                            if (changeOption == "相对标高")
                            {
                                // The value is converted to thousandths and truncated; "2.5" gives
                                // 2500.
                                muBan.XDBG = (int)(float.Parse(ItemValue) * 1000);
                            }
                            else if (changeOption == "层高" || changeOption == "板厚")
                            {
                                // The 层高 and 板厚 options both write the same GJGao field.
                                muBan.GJGao = int.Parse(ItemValue);
                            }
                            else if (changeOption == "截面")
                            {
                                muBan.JM = ItemValue;
                                //可能孔高后面有收缩
                                var astr = Regex.Match(ItemValue, @"(?<![\d\.])((\d+(\.\d+)?)\+(\d+(\.\d+)?)=(\d+(\.\d+)?))(?![\d\.])$");
                                // For "150+30=180", GJGao becomes 150.
                                if (astr.Success) muBan.GJGao = (int)double.Parse(astr.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
                                if (astr.Success && ((short)xdata.AsArray()[2].Value == (int)EmMuBanType.KW || (short)xdata.AsArray()[2].Value == (int)EmMuBanType.KW80))
                                {
                                    //检测钢管尺寸和大小, 改变大小板颜色
                                    double sized = double.Parse(astr.Groups[6].Value, System.Globalization.CultureInfo.InvariantCulture);
                                    // For KW and KW80 modules, the polyline is recolored to 121
                                    // when c lies within 2 units of the length of its first or
                                    // second segment.
                                    if (Math.Abs(sized - pl.GetLineSegment2dAt(0).Length) < 2 ||
                                        Math.Abs(sized - pl.GetLineSegment2dAt(1).Length) < 2)
                                        pl.ColorIndex = 121;
                                }
                            }
                        }
                        // Saved for every accepted module, including those where no field was
                        // changed.
                        muBan.SaveXData();
                    }
                    acTrans.Commit();
                }
                Tools.WorkingDocument.SendStringToExecute("(command ^C^C\"regen\")", true, false, false);
            }
        }
        //材料表对话框
        private void ShowMaterialTable_Click(object sender, EventArgs e)
        {
            // Shows the form through AutoCAD's modal dialog call so that it is parented to the
            // AutoCAD window.
            AcadApp.ShowModalDialog(form);
        }
        protected override void Dispose(bool disposing)
        {
            // Frees the designer-created components only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
