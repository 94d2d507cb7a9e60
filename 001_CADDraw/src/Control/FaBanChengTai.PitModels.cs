/*
 * Partial UserControl code for a property-grid palette: a context menu tailored to the selected
 * grid row, and AutoCAD commands that read rebar text and draw pit outlines and lofted 3D solids.
 * Menu handlers mostly set shared fields (Option_JK, ChangeValue, ETreeView statics) and then
 * queue a command string, so the command body runs after the handler returns and reads those
 * fields then. ChangeMenuStripForItem records the clicked row in gridItem and ItemValue, which
 * SelJBZJ and the 导巷 handlers use later. Results go to the EFaBan.Current and EMenu.Current
 * settings and are redrawn through Set_Select.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CADDraw.Shape;
using Autodesk.AutoCAD.Runtime;
using System.Windows.Forms;
using System.Security;
using Autodesk.AutoCAD.DatabaseServices;
using CADDraw.Control;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using CADDraw.Attributes;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Forms;
using System.Text.RegularExpressions;
using CADDraw.Tool;
using Autodesk.AutoCAD.Colors;
using System.Linq;

namespace CADDraw.Control
{
    public partial class FaBanChengTai : UserControl
    {
        private void propertyGrid1_Selecting(object sender, CancelEventArgs e)
        {
            // Picks which context-menu items to show by substring-matching the selected row's
            // label. The branches are tested in order and the first match wins, so a label
            // containing "左弯钩" never reaches the "弯钩▼" branch.
            var grid = propertyGrid.SelectedGridItem.Label;
            if (grid.Contains("左弯钩") || grid.Contains("右弯钩"))
            {
                ChangeMenuStripForItem(e, new int[] { 0, 2, 3, 4, 5 });
            }
            else if (grid.Contains("弯钩▼") || grid.Contains("延伸"))
            {
                ChangeMenuStripForItem(e, new int[] { 22, 23, 13, 12 });
            }
            else if (grid.Contains("X向钢筋") || grid.Contains("Y向钢筋") || grid.Contains("水平筋▼"))
            {
                ChangeMenuStripForItem(e, new int[] { 6, 14 });
            }
            else if (grid.Contains("锚固长度"))
            {
                ChangeMenuStripForItem(e, new int[] { 21 });
            }
            else if (grid.Contains("坡度"))
            {
                ChangeMenuStripForItem(e, new int[] { 16, 20, 7, 10, 11, 8 });
            }
            else if (grid.Contains("坡宽"))
            {
                ChangeMenuStripForItem(e, new int[] { 17, 20, 7, 10, 11, 8 });
            }
            else if (grid.Contains("坑深"))
            {
                ChangeMenuStripForItem(e, new int[] { 18, 20, 7, 10, 11, 8 });
            }
            else
            {
                // No label matched, so cancelling stops the menu from opening at all.
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Shows only the listed item indexes and hides the rest. The order of indexes does not
        /// matter, since each is only tested with Contains.
        /// </summary>
        private void ChangeMenuStripForItem(CancelEventArgs e, int[] indexes)
        {
            // Only items 0 to 23 are touched, so the menu must hold at least 24 items; any item
            // beyond index 23 keeps its current visibility.
            for (int i = 0; i < 24; i++)
            {
                if (indexes.Contains(i))
                {
                    contextMenuStrip.Items[i].Visible = true;
                }
                else
                {
                    contextMenuStrip.Items[i].Visible = false;
                }
            }

            // Remembers the row the menu was opened on, because later handlers such as SelJBZJ and
            // 导巷方向 act on it after the grid selection may have changed.
            gridItem = this.propertyGrid.SelectedGridItem;
            // Throws if the selected row's Value is null.
            ItemValue = this.propertyGrid.SelectedGridItem.Value.ToString();
            e.Cancel = false;
            return;
        }

        private void 选择面板图_Click(object sender, EventArgs e)
        {
            Application.ShowModalDialog(form);
        }
        //重新编号
        private void 重新编号_Click(object sender, EventArgs e)
        {
            var newbianhao = Tools.GetBianHao();
            if (newbianhao.Length > 0)
            {
                EFaBan.Current.BianHao_CT = newbianhao;
                Palettes.main_FaBanChengTai.Set_Select();
            }
        }
        //面板编号
        private void 面板编号_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right click first resets the number to "1#-CT", so CoverBianHao starts from
                // that base instead of the current number.
                EFaBan.Current.BianHao_CT = "1#-CT";
            }
            Tools.WorkingDocument.LockDocument();
            EFaBan.Current.BianHao_CT = ToolCenter.CoverBianHao(EFaBan.Current.BianHao_CT);
            Palettes.main_FaBanChengTai.Set_Select();
        }
        //导巷方向
        private void 导巷方向_Click(object sender, EventArgs e)
        {
            // These static fields must be set before the command is queued, because XGDBWG runs
            // only after this handler returns and reads them then.
            ETreeView.changeOption = 1;
            ETreeView.DBwz = ItemValue;
            ETreeView.JTWG = "导线方向";
            string command = "XGDBWG ";
            // The trailing space in the command string acts as Enter, so the command starts
            // without further input.
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        //导巷间床
        private void 导巷间床_Click(object sender, EventArgs e)
        {
            ETreeView.changeOption = 1;
            ETreeView.DBwz = ItemValue;
            ETreeView.JTWG = "导线间距";
            string command = "XGDBWG ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        //选择面板宽度
        private void 选择面板宽度_Click(object sender, EventArgs e)
        {
            // Resetting to 0 means the queued command runs with no hook-length change.
            ChangeValue = 0;
            string command = "XG3DDBWG ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        private void 选择面板宽度ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Prompts first and only queues the command if a non-zero change is in place. A value
            // kept from an earlier prompt also counts.
            ExportPoint();
            if (ChangeValue != 0)
            {
                string command = "XG3DDBWG ";
                Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
            }
        }
        //选择面板长度
        private void 选择面板长度_Click(object sender, EventArgs e)
        {
            ChangeValue = 0;
            string command = "XG3DDBWG_DX ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        private void 选择面板长度ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportPoint();
            if (ChangeValue != 0)
            {
                string command = "XG3DDBWG_DX ";
                Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
            }
        }
        private void ExportPoint()
        {
            // Sends a window message to the drawing window before prompting, so the editor can
            // take the integer input from this palette's click.
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
            Autodesk.AutoCAD.EditorInput.PromptIntegerOptions jd = new PromptIntegerOptions("\n输入弯钩长度的增减值");
            // The previous value is offered as the default. If the user cancels or enters 0,
            // ChangeValue keeps its old value. For example, with ChangeValue 0, cancelling leaves
            // it 0 and the caller queues nothing.
            jd.DefaultValue = ChangeValue;
            PromptIntegerResult pr2 = Tools.WorkingEditor.GetInteger(jd);

            if (pr2.Status == PromptStatus.OK && pr2.Value != 0)
            {
                ChangeValue = pr2.Value;
            }
        }
        //选择钻孔
        private void 选择钻孔_Click(object sender, EventArgs e)
        {
            string command = "SelJBZJ ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        [CommandMethod("SelJBZJ")]
        public void SelJBZJ()
        {
            string str = "请选择配筋文字";
            // Below version 25 the prompt text is also passed to BoBao_ before the pick.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(str);
            }
            PromptEntityOptions promptEntityOptions2 = new PromptEntityOptions("\n选择配筋文字:");
            promptEntityOptions2.SetRejectMessage("必须选择一个文本");
            promptEntityOptions2.AddAllowedClass(typeof(DBText), true);
            var pr2 = Tools.WorkingEditor.GetEntity(promptEntityOptions2);
            if (pr2.Status != PromptStatus.OK)
            {
                return;
            }

            // The transaction is only used to read the picked text and is never committed.
            var tr = Tools.WorkingTransaction();
            using (tr)
            {
                var ent = (DBText)pr2.ObjectId.GetObject(OpenMode.ForRead);
                if (gridItem != null)
                {
                    // "n" matches one run of digits, and each Regex.Match below keeps only the
                    // first run, or an empty string if there is none.
                    string s = Tools.CadToText(ent.TextString);
                    string n = "[0-9]+";
                    if (gridItem.Label.Contains("倾向"))
                    {
                        if (gridItem.Label.Contains("底板"))
                        {
                            // A dotted pair fills both fields: "12.14" gives X = "12" and Y =
                            // "14". Otherwise only X changes, so "C16" gives X = "16" and Y keeps
                            // its value.
                            if (Regex.IsMatch(s, n + @"\." + n))
                            {
                                Match m = Regex.Match(s, @"([0-9]+)\.([0-9]+)");
                                EFaBan.Current.JBZJ_FB_X = m.Groups[1].Value;
                                EFaBan.Current.JBZJ_FB_Y = m.Groups[2].Value;
                            }
                            else
                            {
                                EFaBan.Current.JBZJ_FB_X = Regex.Match(s, n).Value;
                            }
                        }
                        else if (gridItem.Label.Contains("出水"))
                        {
                            EFaBan.Current.JBZJ_FB_Y = Regex.Match(s, n).Value;
                        }
                        else if (gridItem.Label.Contains("稳定"))
                        {
                            EFaBan.Current.SPJ_FB = Regex.Match(s, n).Value;
                        }
                        else if (gridItem.Label.Contains("静水"))
                        {
                            EFaBan.Current.SPJ_JK = Regex.Match(s, n).Value;
                        }
                        Palettes.main_FaBanChengTai.Set_Select();

                    }
                    else if (gridItem.Label.Contains("规格间距"))
                    {
                        // Matches an optional capital letter, a digit run, an optional "/digits"
                        // and then "@digits". "C12/14@200" is kept whole, "12@150" gives "12@150",
                        // and text with no "@" gives an empty string.
                        EMenu.Current.Ggjj = Regex.Match(s, @"[A-Z]?" + n + @"(/" + n + ")?@" + n).Value;
                        Palettes.main_ETreeView.Set_Select();
                    }
                }
            }
        }
        //绘制钻井坑木模型
        private void 绘制钻井坑木模型_Click(object sender, EventArgs e)
        {
            // Option_JK chooses both how the boundary is picked and where the pit parameters come
            // from in HuiZhiFaBanJiKengMoXing: -1 uses the panel values, and 0 or 2 read them from
            // texts inside the boundary.
            Option_JK = -1;
            string command = "HuiZhiFaBanJiKengMoXing ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        private void 生成钻井坑木模型_Click(object sender, EventArgs e)
        {
            // With -1, ShengChengKengJing ignores every selected text, so each pit depth comes
            // from the panel settings.
            Option_JK = -1;
            string command = "ShengChengKengJing ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        private void 执行绘图命令_Click(object sender, EventArgs e)
        {
            string command = "CommandPlaceholder2";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        //绘制回采区域
        private void 绘制回采区域_Click(object sender, EventArgs e)
        {
            Option_JK = 0;
            string command = "HuiZhiFaBanJiKengMoXing ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        //绘制巷道煤柱
        private void 绘制巷道煤柱_Click(object sender, EventArgs e)
        {
            Option_JK = 2;
            string command = "HuiZhiFaBanJiKengMoXing ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }

        [CommandMethod("HuiZhiFaBanJiKengMoXing")]
        public void HuiZhiJiKengMoXing()
        {
            using (var tr = Tools.WorkingTransaction())
            {
                // Option_JK 0 asks for a rectangle, and 2 or -1 use DrawBanBianKuan. Any other
                // value, such as 1, leaves polyLine null, so the command draws nothing and does
                // not repeat.
                Polyline polyLine = null;
                if (Option_JK == 0)
                {
                    polyLine = Tools.GetRecPolyline();
                }
                else if (Option_JK == 2 || Option_JK == -1)
                {
                    polyLine = Tools.DrawBanBianKuan();
                }
                
                if (polyLine != null)
                {
                    // The boundary vertices form a crossing polygon used to collect the TEXT
                    // entities lying on or inside the outline.
                    Point3dCollection pts = new Point3dCollection();
                    for (int n = 0; n < polyLine.NumberOfVertices; n++)
                    {
                        pts.Add(polyLine.GetPoint3dAt(n));
                    }
                    List<DBText> prompt = new List<DBText>();
                    PromptSelectionResult pr2 = Tools.WorkingEditor.SelectCrossingPolygon(pts, new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "TEXT") }));
                    if (pr2.Status == PromptStatus.OK && pr2 != null)
                    {
                        foreach (SelectedObject pk in pr2.Value)
                        {
                            // The "as" cast yields null for anything that is not a DBText. The
                            // filter only admits TEXT, so every entry here should be a DBText.
                            prompt.Add(pk.ObjectId.GetObject(OpenMode.ForRead) as DBText);
                        }
                    }

                    List <Autodesk.AutoCAD.Geometry.LineSegment2d> li = new List<Autodesk.AutoCAD.Geometry.LineSegment2d>();
                    List<Autodesk.AutoCAD.Geometry.LineSegment2d> li2 = new List<Autodesk.AutoCAD.Geometry.LineSegment2d>();

                    // When H2WBJ_JK is 0, a copy of the boundary is kept on the JiaYeJin layer.
                    // The original polyline is still passed by ref to DrawJiKenBody.
                    if (EFaBan.Current.H2WBJ_JK == 0)
                    {
                        Tools.AddEntity(tr, (Polyline)polyLine.Clone(), AutoDraw.LayerName_JiaYeJin);
                    }
                    if (Option_JK == -1)
                    {
                        // With -1, the pit is built from the panel's depth, slope, slope width and
                        // X value, and the collected texts are not used.
                        JC_JiKen jiken = new JC_JiKen(EFaBan.Current.KS_JK, EFaBan.Current.PD_JK, EFaBan.Current.PK_JK, EFaBan.Current.JBZJ_FB_X);
                        DrawJiKenBody(tr, jiken, ref polyLine, li, li2);
                    }
                    else
                    {
                        // For 0 and 2, the parameters come from the texts found inside the
                        // boundary.
                        JC_JiKen jiken = GetJiKenParameters(polyLine, prompt);
                        DrawJiKenBody(tr, jiken, ref polyLine, li, li2);
                    }

                    tr.Commit();   
                    // Re-queues itself after committing, so the user can draw one pit after
                    // another. The loop stops once a boundary pick yields no polyline.
                    Tools.WorkingDocument.SendStringToExecute("HuiZhiFaBanJiKengMoXing ", false, false, false);

                }
            }
        }

        //绘制断层带岩胶底板开采区域
        private void 绘制断层带岩胶底板开采区域_Click(object sender, EventArgs e)
        {
            Option_JK = 0;
            string command = "DCKXZZ ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }    
        //绘制断层带岩胶底板开采区域308x
        private void 绘制断层带岩胶底板开采区域308x_Click(object sender, EventArgs e)
        {
            Option_JK = 0;
            string command = "DCKXZZ308x ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
        //生成坑井模型
        [CommandMethod("ShengChengKengJing")]
        public void ShengChengKengJing()
        {
            string str = "生成钻井坑木模型-请选择区域边界数据及孔号,按回车生成模型,否则选择物体";

            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(str);
            }
            PromptSelectionOptions ops = new PromptSelectionOptions();
            ops.MessageForAdding = str;
            // The filter admits only lightweight polylines and single-line text.
            PromptSelectionResult proptSelRes = Tools.WorkingEditor.GetSelection(ops, Tools.SelFilter("LWPOLYLINE,TEXT"));
            if (proptSelRes.Status == PromptStatus.OK)
            {
                var tr = Tools.WorkingTransaction();
                using (tr)
                {
                    SelectionSet ss = proptSelRes.Value;
                    List<Autodesk.AutoCAD.DatabaseServices.DBText> lsti = new List<Autodesk.AutoCAD.DatabaseServices.DBText>();
                    List<Autodesk.AutoCAD.DatabaseServices.Polyline> polyLineList = new List<Autodesk.AutoCAD.DatabaseServices.Polyline>();
                    for (int i = 0; i < ss.Count; i++)
                    {
                        var entId = ss[i].ObjectId;
                        // Entities are opened for write because the chosen polylines are edited in
                        // place: optimized, closed, moved to a new layer and given a new
                        // elevation.
                        var ent = entId.GetObject((OpenMode.ForWrite)) as Entity;
                        Autodesk.AutoCAD.DatabaseServices.DBText dBText = ent as Autodesk.AutoCAD.DatabaseServices.DBText;
                        if (dBText != null)
                        {
                            // Texts are collected only when Option_JK is 0 or higher. With -1, set
                            // by the 生成 menu item, every outline uses the default depth.
                            if (Option_JK > -1)
                            {
                                lsti.Add(dBText);
                            }
                        }
                        else
                        {
                            Autodesk.AutoCAD.DatabaseServices.Polyline polyR = ent as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            // An outline needs at least three vertices to enclose an area worth
                            // lofting.
                            if (polyR != null && polyR != null && polyR.NumberOfVertices > 2)
                            {
                                polyLineList.Add(polyR);
                            }
                        }
                    }
                    JC_JiKen jiken = new JC_JiKen(EFaBan.Current.KS_JK, EFaBan.Current.PD_JK, EFaBan.Current.PK_JK, EFaBan.Current.JBZJ_FB_X);
                    for (int i = 0; i < polyLineList.Count; i++)
                    {
                        Tools.PolylineOptimize(polyLineList[i]);
                        if (!polyLineList[i].Closed)
                        {
                            polyLineList[i].Closed = true;
                        }

                        // The default thickness is the first entry of the pit's wall-width array.
                        // It is replaced per outline by a qualifying text inside that outline.
                        int dmax = jiken.DangQian墙宽_上_下[0];
                        if (lsti.Count > 0)
                        {
                            for (int j = 0; j < lsti.Count; j++)
                            {
                                var p0 = Tools.ToPoint2d(lsti[j].Position);
                                if (Tools.PointInPolygon(p0, polyLineList[i]) > 0)
                                {
                                    // Takes the digits after "底板", allowing spaces between them.
                                    // Only values from 200 to 9999 with at least two digits are
                                    // accepted. For example, "底板 350" sets dmax to 350. When
                                    // several texts qualify, the last one in selection order wins.
                                    string matvalue = Regex.Match(lsti[j].TextString, @"(?<=底板)\s*\d+").Value;
                                    if (matvalue.Length > 1 && int.Parse(matvalue) > 199 && int.Parse(matvalue) < 10000)
                                    {
                                        dmax = int.Parse(matvalue);
                                    }
                                }
                            }
                        }

                        polyLineList[i].Layer = AutoDraw.LayerName_JiaYeJin;
                        double elevdown;
                        // XDBG_FB is scaled by -1000. For example, 2.5 gives elevdown -2500, and
                        // with dmax 350 elevup is -2150.
                        if (EFaBan.Current.XDBG_FB == 0)
                        {
                            elevdown = 0.0;
                        }
                        else
                        {
                            elevdown = EFaBan.Current.XDBG_FB * -1000.0;
                        }
                        double elevup = elevdown + dmax;

                        var ents = new Entity[] { };
                        var solid = new Solid3d();
                        solid.RecordHistory = true;
                        // Elevations are the negatives of those values. In the example, the
                        // outline sits at 2500 and its clone at 2150, and the solid is lofted
                        // between the two.
                        polyLineList[i].Elevation = -elevdown;
                        var others = new[] { polyLineList[i], (Polyline)polyLineList[i].Clone() };
                        others[1].Elevation = -elevup;
                        solid.CreateLoftedSolid(others, ents, null, new LoftOptions());
                        Tools.AddEntity(tr, solid, AutoDraw.LayerName_3d);

                        //在轮廓拉升出来的体内选择物体
                        Point3dCollection pts = new Point3dCollection();
                        // Builds a second polygon from the outline with the value 5000, and uses
                        // it as the crossing window for the solids the new body should cut.
                        Polyline selectRange = Tools.GetPolyline(polyLineList[i], 5000);
                        for (int n = 0; n < selectRange.NumberOfVertices; n++)
                        {
                            pts.Add(selectRange.GetPoint3dAt(n));
                        }

                        PromptSelectionResult pr2 = Tools.WorkingEditor.SelectCrossingPolygon(pts, new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "3DSOLID,POLYLINE") }));
                        if (pr2.Status == PromptStatus.OK)
                        {
                            foreach (SelectedObject so in pr2.Value)
                            {
                                var solid2 = so.ObjectId.GetObject((OpenMode.ForWrite)) as Solid3d;
                                if (solid2 != null)
                                {
                                    // Subtracts the new body from the first Solid3d found and then
                                    // stops, so at most one existing solid is cut per outline.
                                    // Polylines that pass the filter fail the cast and are
                                    // skipped.
                                    solid2.BooleanOperation(BooleanOperationType.BoolSubtract, solid);
                                    break;
                                }
                            }
                        }

                    }



                    // A single commit covers every outline. An exception before this point leaves
                    // all of them undrawn.
                    tr.Commit();

                }
            }
        }

        private void 选择含水区域_MouseClick(object sender, MouseEventArgs e)
        {
            // Right click sets option 1 and left click sets option 2. Both also set
            // isJiSuangDuanBu before JiSuangJiKen is queued to read them.
            isJiSuangDuanBu = true;
            if (e.Button == MouseButtons.Right)
            {
                Option_JK = 1;              
            }
            else
            {
                Option_JK = 2;
            }
            string command = "JiSuangJiKen ";
            Tools.WorkingDocument.SendStringToExecute(command, false, false, false);
        }
    }
}
