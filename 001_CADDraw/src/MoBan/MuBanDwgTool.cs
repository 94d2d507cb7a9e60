/*
 * Provides a palette user control of AutoCAD drawing-cleanup buttons, plus three registered
 * AutoCAD commands that edit the drawing directly. Most button handlers only queue a named command
 * with SendStringToExecute, and that command runs after the handler returns. Some handlers first
 * set an option on DwgTool so the queued command can read it. 组合文字_Click does not queue anything;
 * it locks the document and edits text itself. EJMBQZBH numbers selected polylines, EJMBSDYBZ
 * erases selected text by its leading character, and EJMBTQLKX chains line segments into outlines.
 * The designer code decides which handler each button runs, and the control's Load event runs
 * 标准库_Click.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Control;
using CADDraw.Tool;

namespace CADDraw.MoBan
{
    #region
    /// <summary>
    /// Palette control whose buttons are created and wired in InitializeComponent, which the
    /// constructor calls.
    /// </summary>
    public class MuBanDwgTool : UserControl
    {
        /// <summary>
        /// Owns toolTip1, which is created with this container, so disposing components in Dispose
        /// also releases the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// A button's caption and handler are set in InitializeComponent and differ from its field
        /// name. For example, 区域库 shows 加下划线 and runs 加下划线_Click, and 标重复线 shows 关闭 and runs
        /// 关闭面板_Click.
        /// </summary>
        private System.Windows.Forms.Button 选图组;
        private System.Windows.Forms.Button 复制;
        private System.Windows.Forms.Button 选块;
        private System.Windows.Forms.Button 点击;
        private System.Windows.Forms.Button 加下划线;
        private System.Windows.Forms.Button 关闭面板;
        private System.Windows.Forms.Button 加工程量;
        private System.Windows.Forms.Button 块统计;
        private System.Windows.Forms.Button 图片处理;
        private System.Windows.Forms.Button 新选块;
        private System.Windows.Forms.Button 标准库;
        private System.Windows.Forms.Button 实体比例;
        private System.Windows.Forms.Button 删除锁闭;
        private System.Windows.Forms.Button 全纸处理;
        private System.Windows.Forms.Button 清图纸;
        private System.Windows.Forms.Button 插图框;
        private System.Windows.Forms.Button 统计输出;
        private System.Windows.Forms.Button 标重复线;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button 地区库;
        private System.Windows.Forms.Button 重置;
        private System.Windows.Forms.Button 区域库;
        #region//构造函数
        /// <summary>
        /// Wraps one selected polyline with its bounding-box centre, a coarse grid cell used to
        /// order the labels, and the direction EJMBQZBH uses for the label text.
        /// </summary>
        public class BHPolyline
        {
            public Polyline PL;
            public Autodesk.AutoCAD.Geometry.Point3d MPT;
            /// <summary>
            /// Grid cell that EJMBQZBH sorts by.
            /// </summary>
            public Autodesk.AutoCAD.Geometry.Point2d Temp;
            public Autodesk.AutoCAD.Geometry.Vector2d V2;
            public BHPolyline(Autodesk.AutoCAD.DatabaseServices.Polyline polyline)
            {
                this.PL = polyline;
                // The centre comes from Bounds.Value, so the polyline must have extents; reading
                // Value of an empty nullable throws.
                MPT = Tools.Centre(polyline.Bounds.Value);
                // Truncates the centre to a 1000-unit cell: a centre at (2500, 7300) gives (2, 7).
                // The cast truncates toward zero, so x = -500 and x = 500 both give column 0.
                Temp = new Autodesk.AutoCAD.Geometry.Point2d((int)((MPT.X) / 1000), (int)((MPT.Y) / 1000));
                // Four-vertex polylines are treated as boxes. The text runs horizontally when the
                // width exceeds 300 and width + 200 exceeds the height. A 400 × 550 box gives 600
                // > 550, so (1, 0); any box 300 wide or narrower gives (0, 1).
                if (polyline.NumberOfVertices == 4)
                {
                    Autodesk.AutoCAD.Geometry.Point3d min = polyline.Bounds.Value.MinPoint;
                    Autodesk.AutoCAD.Geometry.Point3d max = polyline.Bounds.Value.MaxPoint;
                    if ((max.X - min.X) > 300 && (max.X - min.X + 200) > (max.Y - min.Y))
                    {
                        V2 = new Autodesk.AutoCAD.Geometry.Vector2d(1, 0);
                    }
                    else
                    {
                        V2 = new Autodesk.AutoCAD.Geometry.Vector2d(0, 1);
                    }
                    // Returns early, so the longest-segment lookup below runs only for polylines
                    // without exactly four vertices.
                    return;
                }
                // Here the direction is the segment in lss at the index GetMaxLengthID returns, so
                // that index has to be valid for the list after the call.
                List<Autodesk.AutoCAD.Geometry.LineSegment2d> lss = new List<Autodesk.AutoCAD.Geometry.LineSegment2d>();
                int number = MuBanSolid3d.GetMaxLengthID(polyline, lss);
                V2 = lss[number].Direction;
            }
        }
        #endregion
        #region//图纸工具
        /// <summary>
        /// InitializeComponent creates every button and attaches its handler; until it runs, the
        /// button fields are null.
        /// </summary>
        public MuBanDwgTool()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Attached to the control's Load event, not to the 标准库 button, so DwgTool.IsExistsGJFH
        /// runs when the palette loads.
        /// </summary>
        private void 标准库_Click(object sender, EventArgs e)
        {
            DwgTool.IsExistsGJFH();
        }
        private void 元素图库_Click(object sender, EventArgs e)
        {
            // The trailing newline submits the command name. The command is queued and runs after
            // this handler has returned.
            Tools.WorkingDocument.SendStringToExecute("TJ\n", false, false, false);
        }
        /// <summary>
        /// Registered command: writes a running number at the centre of each selected polyline,
        /// then stores the next number into MuBan.Current.BH.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("EJMBQZBH")]
        public void EJMBQZBH()
        {
            PromptSelectionOptions op = new PromptSelectionOptions();
            String Prompt = "\n请选有中心坐标的多段线(线框内必需有成组的编号标注)";
            // When CADversion is below 25, the prompt also goes to Tools.BoBao_; it is set as the
            // selection message in every case.
            if (Attributes.EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(Prompt);
            }
            op.MessageForAdding = Prompt + "， 并按<回车>键确认";
            var qq2 = new Autodesk.AutoCAD.DatabaseServices.TypedValue[] {
                new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start,"LWPolyline")};
            Autodesk.AutoCAD.EditorInput.SelectionFilter sf2 = new Autodesk.AutoCAD.EditorInput.SelectionFilter(qq2);
            var r2 = Tools.WorkingEditor.GetSelection(op, sf2);
            List<BHPolyline> list_pl = new List<BHPolyline>();
            // Stops before opening a transaction when the selection does not return OK.
            if (r2.Status != PromptStatus.OK) return;
            using (Transaction trans = Tools.WorkingTransaction())
            {
                // If t[1] is empty, numbering starts at 1; otherwise t[1] is parsed as the start
                // value and must be an integer string.
                string[] t = Tools.SplitBianHao(MuBan.Current.BH);
                int a = (t[1].Length <= 0) ? 1 : Convert.ToInt32(t[1]);
                // Takes the first comma-separated field of MBZG, parses it as a double and
                // truncates it. For example, "350.7,…" gives 350, which is passed to AddDBText.
                int b = (int)Convert.ToDouble((MuBan.Current.MBZG.Split(','))[0]);
                //initialization
                for (int i = 0; i < r2.Value.Count; i++)
                {
                    // The LWPolyline type filter on the selection is what lets this cast hold for
                    // each selected object.
                    Polyline e = (Polyline)(trans.GetObject(r2.Value[i].ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead));
                    list_pl.Add(new BHPolyline(e));
                }
                BlockTable bt2 = (Autodesk.AutoCAD.DatabaseServices.BlockTable)trans.GetObject(
                    Tools.WorkingDocument.Database.BlockTableId,
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)trans.GetObject(
                    bt2[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace],
                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                LayerTools.CreateLayer(MuBan.MText, 4);//坐标标注图素	
                // LINQ OrderBy is stable, so the second sort by column keeps the row order among
                // ties. Cells (1,2), (0,5), (1,0) come out as (0,5), (1,0), (1,2): column by
                // column, with the lowest row first.
                list_pl = list_pl.OrderBy(x => x.Temp.Y).OrderBy(x => x.Temp.X).ToList();
                for (int i = 0; i < list_pl.Count; i++)
                {
                    // Each label is built from t[0], the running number and t[3], so the numbers
                    // follow the sorted order.
                    string str = t[0] + a.ToString() + t[3];
                    MuBanTool.AddDBText(trans, list_pl[i].MPT, list_pl[i].V2, str, b, MuBan.MText, -1);
                    a = a + 1;
                }
                trans.Commit();
                // After the loop, a is one past the last label, so the next run continues the
                // sequence. Starting at 5 with three polylines writes 5, 6 and 7, and stores a
                // number built with 8.
                MuBan.Current.BH = t[0] + a.ToString() + t[2] + t[3];
            }
        }
        private void 全纸处理_Click(object sender, EventArgs e)
        {
            DwgTool.TuZhiChuLi();
        }
        private void 图片处理_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("TDCL\n", false, false, false);
        }
        private void 加下划线_Click(object sender, EventArgs e)
        {
            // Sets the option before queuing TJXHX, so the command sees "AN" when it runs later.
            DwgTool.Option = "AN";
            Tools.WorkingDocument.SendStringToExecute("TJXHX\n", false, false, false);
        }
        private void 铜厂库_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("BGZWZK\n", false, false, false);
        }
        private void 清图纸_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("ZTQTL\n", false, false, false);
        }
        private void 清图框_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("MBTKQK\n", false, false, false);
        }
        private void 查找文字_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("CZWZ\n", false, false, false);
        }
        private void 实体比例_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("MBH\n", false, false, false);
        }
        /// <summary>
        /// Attached to MouseDown, so e arrives as MouseEventArgs. The right button sets option_area
        /// to 1 and any other button sets 0, before MuBanIsCP is queued.
        /// </summary>
        private void 标重复线_Click(object sender, EventArgs e)
        {
            if (e is MouseEventArgs)
            {
                MouseEventArgs mouse = (MouseEventArgs)e;
                if (mouse.Button == MouseButtons.Right)
                {
                    DwgTool.option_area = 1;
                }
                else
                {
                    DwgTool.option_area = 0;
                }
            }
            Tools.WorkingDocument.SendStringToExecute("MuBanIsCP\n", false, false, false);
        }
        private void 点击_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("CSNX\n", false, false, false);
        }
        /// <summary>
        /// Also a MouseDown handler. The right button closes and disposes the left palette form and
        /// returns without queuing GBMB; any other button queues GBMB.
        /// </summary>
        private void 关闭面板_Click(object sender, EventArgs e)
        {
            if (e is MouseEventArgs)
            {
                MouseEventArgs mouse = (MouseEventArgs)e;
                if (mouse.Button == MouseButtons.Right)
                {
                    Palettes.MuBanLeftForm.Close();
                    Palettes.MuBanLeftForm.Dispose();
                    // Clearing the reference leaves Palettes.MuBanLeftForm pointing at no disposed
                    // form.
                    Palettes.MuBanLeftForm = null;
                    return;
                }
            }
            Tools.WorkingDocument.SendStringToExecute("GBMB\n", false, false, false);
        }
        private void 删除锁闭_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("MBBC\n", false, false, false);
        }
        private void 全显_Click(object sender, EventArgs e)
        {
            ToolCenter.ShowAllLayer();
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
        }
        private void 复制_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("CLMB\n", false, false, false);
        }
        [Autodesk.AutoCAD.Runtime.CommandMethod("EJMBSDYBZ")]
        /// <summary>
        /// 十点引标注
        /// </summary>
        public void EJMBSDYBZ()
        {
            PromptSelectionOptions op = new PromptSelectionOptions();
            string Prompt = "请选择要转换十点引标注的文字";
            if (Attributes.EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(Prompt);
            }
            op.MessageForAdding = Prompt;
            var qq2 = new Autodesk.AutoCAD.DatabaseServices.TypedValue[] {
                new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start,"TEXT")
            };
            Autodesk.AutoCAD.EditorInput.SelectionFilter sf2 = new Autodesk.AutoCAD.EditorInput.SelectionFilter(qq2);
            var result = Tools.WorkingEditor.GetSelection(sf2);
            // Returns without opening a transaction when the selection fails or is empty.
            if (result.Status != PromptStatus.OK || result.Value.Count < 1)
                return;
            SelectionSet ss = result.Value;
            using (Transaction trans = Tools.WorkingTransaction())
            {
                for (int i = 0; i < ss.Count; i++)
                {
                    Autodesk.AutoCAD.DatabaseServices.DBText dbText = trans.GetObject(ss[i].ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.DBText;
                    if (!System.Text.RegularExpressions.Regex.IsMatch(dbText.TextString, "^[\u00013-9]"))
                    {
                        dbText.Erase();
                    }
                }
                trans.Commit();
            }
        }
        #region 组合文字
        /// <summary>
        /// Runs from the palette rather than inside a command, so it locks the document itself
        /// before editing text in a transaction.
        /// </summary>
        private void 组合文字_Click(object sender, EventArgs e)
        {
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
            using (Tools.WorkingDocument.LockDocument())
            {
            string Prompt = "请选择要组合成编号的文字";
            if (Attributes.EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(Prompt);
            }
            PromptSelectionOptions op = new PromptSelectionOptions();
            op.MessageForAdding = Prompt;
            var qq2 = new Autodesk.AutoCAD.DatabaseServices.TypedValue[] {
                new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)DxfCode.Start,"TEXT")
            };
            Autodesk.AutoCAD.EditorInput.SelectionFilter sf2 = new Autodesk.AutoCAD.EditorInput.SelectionFilter(qq2);
            var result = Tools.WorkingEditor.GetSelection(sf2);
            if (result.Status != PromptStatus.OK || result.Value.Count < 1)
                return;
            SelectionSet ss = result.Value;
            using (Transaction trans = Tools.WorkingTransaction())
            {
                List<string> ls = new List<string>();
                List<DBText> ss2 = new List<DBText>();
                for (int i = 0; i < ss.Count; i++)
                {
                    DBText dbText = trans.GetObject(ss[i].ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as DBText;
                    // Texts matching the full-code pattern become candidates: a capital letter and
                    // digits/digits, then Chinese and alphanumeric groups joined by - and /. Every
                    // other selected text is treated as a short code to complete.
                    if (System.Text.RegularExpressions.Regex.IsMatch(dbText.TextString, @"^[A-Z]\d+/\d+-[\u4E00-\u9FA5]+/[A-Za-z0-9]+-\d+-[\u4E00-\u9FA5]+/[a-zA-Z0-9]+-\d+"))
                    {
                        ls.Add(dbText.TextString);
                    }
                    else
                    {
                        ss2.Add(dbText);
                    }
                }
                // Each short text takes the first candidate, in selection order, that is longer
                // and starts with it (ordinal comparison). "A12" becomes "A12/3-甲/B4-5-乙/C6-7".
                // Candidates are never changed, and a short text with no match keeps its value.
                for (int k = 0; k < ss2.Count; k++)
                {
                    for (int m = 0; m < ls.Count; m++)
                    {
                        if (ls[m].Length > ss2[k].TextString.Length)
                        {
                            if (ls[m].Substring(0, ss2[k].TextString.Length) == ss2[k].TextString)
                            {
                                ss2[k].TextString = ls[m];
                                break;
                            }
                        }
                    }
                }
                trans.Commit();
            }
            }
        }
        #endregion
        private void 重置_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("RTMB\n", false, false, false);
        }
        /// <summary>
        /// Registered command: breaks selected lines and polylines into segments, marks segments
        /// with a free end, chains the segments into polylines, then queues CQAUTO.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("EJMBTQLKX")]
        /// <summary>
        /// 提取墙体中线
        /// </summary>
        public void EJMBTQLKX()
        {
            string Prompt = "请选图形线段，空调点电气座点等";
            if (Attributes.EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(Prompt);
            }
            PromptSelectionOptions op = new PromptSelectionOptions
            {
                MessageForAdding = Prompt
            };
            var result = Tools.WorkingEditor.GetSelection(Tools.SelFilter("Polyline,Line"));
            if (result.Status != PromptStatus.OK || result.Value.Count < 1)
                return;
            using (Transaction trans = Tools.WorkingTransaction())
            {
                SelectionSet ss = result.Value;
                List<MBLine> mbLines = new List<MBLine>();
                //提取环边线
                for (int i = 0; i < ss.Count; i++)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity ent = trans.GetObject(ss[i].ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    Polyline pl;
                    if ((pl = ent as Polyline) != null)
                    {
                        // Source polylines are opened for write and set closed in the drawing, so
                        // the closing segment joins the loop below and the change is saved on
                        // commit.
                        pl.Closed = true;	//多段线全部按着关闭处理
                        for (int j = 0; j < pl.NumberOfVertices; j++)
                        {
                            Autodesk.AutoCAD.Geometry.LineSegment2d li2d = pl.GetLineSegment2dAt(j);
                            // Segments of length 2 or less are skipped, here and for plain lines,
                            // so tiny pieces never reach the joining step.
                            if (li2d.Length > 2)
                            {
                                mbLines.Add(new MBLine(li2d));
                            }
                        }
                    }
                    else
                    {
                        Autodesk.AutoCAD.DatabaseServices.Line li;
                        if ((li = ent as Autodesk.AutoCAD.DatabaseServices.Line) != null && li.Length > 2)
                        {
                            mbLines.Add(new MBLine(li));
                        }
                    }
                }
                //修理这些线段
                MBLine.JoinLine(mbLines, 0);	//对线段进行连接修复
                //环边线标记不能封口的图元标记-1
                for (int j = 0; j < mbLines.Count; j++)
                {
                    // count ends at 0, 1 or 2. Each end adds at most 1, when it lies within 3
                    // units of an end of another line not yet marked -1.
                    int count = 0;	//计数端点数
                    Autodesk.AutoCAD.Geometry.Point2d pointS = mbLines[j].L.StartPoint;
                    Autodesk.AutoCAD.Geometry.Point2d pointE = mbLines[j].L.EndPoint;
                    for (int k = 0; k < mbLines.Count; k++)
                    {
                        if (k != j && mbLines[k].Mark != -1)
                        {
                            Autodesk.AutoCAD.Geometry.Vector2d v1 = pointS - mbLines[k].L.StartPoint;
                            if (v1.Length < 3)
                            {
                                count++;
                                break;
                            }
                            v1 = pointS - mbLines[k].L.EndPoint;
                            if (v1.Length < 3)
                            {
                                count++;
                                break;
                            }
                        }
                    }
                    for (int k = 0; k < mbLines.Count; k++)
                    {
                        if (k != j && mbLines[k].Mark != -1)
                        {
                            Autodesk.AutoCAD.Geometry.Vector2d v1 = pointE - mbLines[k].L.StartPoint;
                            if (v1.Length < 3)
                            {
                                count++;
                                break;
                            }
                            v1 = pointE - mbLines[k].L.EndPoint;
                            if (v1.Length < 3)
                            {
                                count++;
                                break;
                            }
                        }
                    }
                    // A line with fewer than two connected ends is marked -1. Because the inner
                    // loops skip marked lines, marks set earlier in this pass change which ends
                    // count for later lines.
                    if (count < 2)
                    {
                        mbLines[j].Mark = -1;	//List Remove 无效
                    }
                }
                //生成环边
                LayerTools.CreateLayer(MuBan.MPoly, 171);
                LayerTools.ShowLayer("0M-HBQ");//0M-环边墙
                // Each pass builds one polyline from mbLines. The loop exits only once no line has
                // Mark 0, so CreatePolyline has to move used lines off Mark 0 for the loop to end.
                while (true)
                {
                    bool Closed = false;
                    Polyline item = MuBan.CreatePolyline(mbLines, ref Closed);
                    // Only results with more than two vertices are added. Open outlines go in
                    // colour 1 on 0M-HBQ; closed ones get width 10 on 0M-CXQ.
                    if (item.NumberOfVertices > 2)
                    {
                        item.Closed = Closed;
                        if (!Closed)
                        {
                            item.ColorIndex = 1;
                            Tools.AddEntity(trans, item, "0M-HBQ");
                        }
                        else
                        {
                            item.ConstantWidth = 10;
                            Tools.AddEntity(trans, item, "0M-CXQ");
                        }
                    }
                    bool go_on = false;
                    for (int k = 0; k < mbLines.Count; k++)
                    {
                        if (mbLines[k].Mark == 0)
                        {
                            go_on = true;
                            break;
                        }
                    }
                    if (!go_on)
                        break;
                }
                trans.Commit();
                // CQAUTO is queued after the commit, so it runs on the committed geometry once
                // this command has finished.
                Tools.WorkingDocument.SendStringToExecute("CQAUTO\n", false, false, false);
            }
        }
        private void 清环边墙_Click(object sender, EventArgs e)
        {
            // Runs the EJMBTQLKX command above through the command line instead of calling it
            // directly.
            Tools.WorkingDocument.SendStringToExecute("EJMBTQLKX\n", false, false, false);
        }
        #region//横向齐号 
        private void 横向齐号_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("HXQH\n", false, false, false);
        }
        private void 纵向齐号_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("ZXQH\n", false, false, false);
        }
        private void 清文字_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("MBWZ\n", false, false, false);
        }
        #endregion
        /// <summary>
        /// 清空所有
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null if InitializeComponent never ran; disposing it also disposes
            // toolTip1.
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }
        #endregion
        #region//Windows Form Designer generated code
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.选图组 = new System.Windows.Forms.Button();
            this.复制 = new System.Windows.Forms.Button();
            this.选块 = new System.Windows.Forms.Button();
            this.点击 = new System.Windows.Forms.Button();
            this.加下划线 = new System.Windows.Forms.Button();
            this.关闭面板 = new System.Windows.Forms.Button();
            this.加工程量 = new System.Windows.Forms.Button();
            this.块统计 = new System.Windows.Forms.Button();
            this.图片处理 = new System.Windows.Forms.Button();
            this.新选块 = new System.Windows.Forms.Button();
            this.标准库 = new System.Windows.Forms.Button();
            this.实体比例 = new System.Windows.Forms.Button();
            this.删除锁闭 = new System.Windows.Forms.Button();
            this.全纸处理 = new System.Windows.Forms.Button();
            this.清图纸 = new System.Windows.Forms.Button();
            this.插图框 = new System.Windows.Forms.Button();
            this.统计输出 = new System.Windows.Forms.Button();
            this.标重复线 = new System.Windows.Forms.Button();
            this.地区库 = new System.Windows.Forms.Button();
            this.重置 = new System.Windows.Forms.Button();
            this.区域库 = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // 选图组
            // 
            this.选图组.Location = new System.Drawing.Point(3, 96);
            this.选图组.Name = "选图组";
            this.选图组.Size = new System.Drawing.Size(75, 25);
            this.选图组.TabIndex = 162;
            this.选图组.Text = "清图框";
            this.选图组.UseVisualStyleBackColor = true;
            this.选图组.Click += new System.EventHandler(this.清图框_Click);
            // 
            // 复制
            // 
            this.复制.Location = new System.Drawing.Point(83, 127);
            this.复制.Name = "复制";
            this.复制.Size = new System.Drawing.Size(75, 25);
            this.复制.TabIndex = 161;
            this.复制.Text = "横向齐号";
            this.复制.UseVisualStyleBackColor = true;
            this.复制.Click += new System.EventHandler(this.横向齐号_Click);
            // 
            // 选块
            // 
            this.选块.Location = new System.Drawing.Point(83, 34);
            this.选块.Name = "选块";
            this.选块.Size = new System.Drawing.Size(75, 25);
            this.选块.TabIndex = 159;
            this.选块.Text = "清图纸";
            this.选块.UseVisualStyleBackColor = true;
            this.选块.Click += new System.EventHandler(this.清图纸_Click);
            // 
            // 点击
            // 
            this.点击.Location = new System.Drawing.Point(84, 96);
            this.点击.Name = "点击";
            this.点击.Size = new System.Drawing.Size(75, 25);
            this.点击.TabIndex = 158;
            this.点击.Text = "清环边墙";
            this.点击.UseVisualStyleBackColor = true;
            this.点击.Click += new System.EventHandler(this.清环边墙_Click);
            // 
            // 加下划线
            // 
            this.加下划线.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.加下划线.Location = new System.Drawing.Point(83, 3);
            this.加下划线.Name = "加下划线";
            this.加下划线.Size = new System.Drawing.Size(75, 25);
            this.加下划线.TabIndex = 157;
            this.加下划线.Text = "图片处理";
            this.加下划线.UseVisualStyleBackColor = false;
            this.加下划线.Click += new System.EventHandler(this.图片处理_Click);
            // 
            // 关闭面板
            // 
            this.关闭面板.Location = new System.Drawing.Point(3, 127);
            this.关闭面板.Name = "关闭面板";
            this.关闭面板.Size = new System.Drawing.Size(75, 25);
            this.关闭面板.TabIndex = 156;
            this.关闭面板.Text = "纵向齐号";
            this.关闭面板.UseVisualStyleBackColor = true;
            this.关闭面板.Click += new System.EventHandler(this.纵向齐号_Click);
            // 
            // 加工程量
            // 
            this.加工程量.Location = new System.Drawing.Point(3, 65);
            this.加工程量.Name = "加工程量";
            this.加工程量.Size = new System.Drawing.Size(75, 25);
            this.加工程量.TabIndex = 154;
            this.加工程量.Text = "铜厂库";
            this.加工程量.UseVisualStyleBackColor = true;
            this.加工程量.Click += new System.EventHandler(this.铜厂库_Click);
            // 
            // 块统计
            // 
            this.块统计.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.块统计.Location = new System.Drawing.Point(3, 3);
            this.块统计.Name = "块统计";
            this.块统计.Size = new System.Drawing.Size(75, 25);
            this.块统计.TabIndex = 153;
            this.块统计.Text = "图纸处理";
            this.块统计.UseVisualStyleBackColor = false;
            this.块统计.Click += new System.EventHandler(this.全纸处理_Click);
            // 
            // 图片处理
            // 
            this.图片处理.Location = new System.Drawing.Point(83, 65);
            this.图片处理.Name = "图片处理";
            this.图片处理.Size = new System.Drawing.Size(75, 25);
            this.图片处理.TabIndex = 151;
            this.图片处理.Text = "查找文字";
            this.图片处理.UseVisualStyleBackColor = true;
            this.图片处理.Click += new System.EventHandler(this.查找文字_Click);
            // 
            // 新选块
            // 
            this.新选块.Location = new System.Drawing.Point(83, 158);
            this.新选块.Name = "新选块";
            this.新选块.Size = new System.Drawing.Size(75, 25);
            this.新选块.TabIndex = 163;
            this.新选块.Text = "元素图库";
            this.新选块.UseVisualStyleBackColor = true;
            this.新选块.Click += new System.EventHandler(this.元素图库_Click);
            // 
            // 标准库
            // 
            this.标准库.Location = new System.Drawing.Point(0, 251);
            this.标准库.Name = "标准库";
            this.标准库.Size = new System.Drawing.Size(75, 25);
            this.标准库.TabIndex = 164;
            this.标准库.Text = "复制";
            this.toolTip1.SetToolTip(this.标准库, "复制");
            this.标准库.UseVisualStyleBackColor = true;
            this.标准库.Click += new System.EventHandler(this.复制_Click);
            // 
            // 实体比例
            // 
            this.实体比例.Location = new System.Drawing.Point(3, 189);
            this.实体比例.Name = "实体比例";
            this.实体比例.Size = new System.Drawing.Size(75, 25);
            this.实体比例.TabIndex = 169;
            this.实体比例.Text = "点击";
            this.实体比例.UseVisualStyleBackColor = true;
            this.实体比例.Click += new System.EventHandler(this.点击_Click);
            // 
            // 删除锁闭
            // 
            this.删除锁闭.Location = new System.Drawing.Point(84, 189);
            this.删除锁闭.Name = "删除锁闭";
            this.删除锁闭.Size = new System.Drawing.Size(75, 25);
            this.删除锁闭.TabIndex = 168;
            this.删除锁闭.Text = "标重复线";
            this.toolTip1.SetToolTip(this.删除锁闭, "左键：标重复线；右键：标重复线并按面积设定");
            this.删除锁闭.UseVisualStyleBackColor = true;
            this.删除锁闭.MouseDown += new System.Windows.Forms.MouseEventHandler(this.标重复线_Click);
            // 
            // 全纸处理
            // 
            this.全纸处理.Location = new System.Drawing.Point(0, 220);
            this.全纸处理.Name = "全纸处理";
            this.全纸处理.Size = new System.Drawing.Size(75, 25);
            this.全纸处理.TabIndex = 167;
            this.全纸处理.Text = "实体比例";
            this.toolTip1.SetToolTip(this.全纸处理, "实体比例");
            this.全纸处理.UseVisualStyleBackColor = true;
            this.全纸处理.Click += new System.EventHandler(this.实体比例_Click);
            // 
            // 清图纸
            // 
            this.清图纸.Location = new System.Drawing.Point(3, 158);
            this.清图纸.Name = "清图纸";
            this.清图纸.Size = new System.Drawing.Size(75, 25);
            this.清图纸.TabIndex = 166;
            this.清图纸.Text = "清文字";
            this.清图纸.UseVisualStyleBackColor = true;
            this.清图纸.Click += new System.EventHandler(this.清文字_Click);
            // 
            // 插图框
            // 
            this.插图框.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.插图框.Location = new System.Drawing.Point(57, 391);
            this.插图框.Name = "插图框";
            this.插图框.Size = new System.Drawing.Size(48, 25);
            this.插图框.TabIndex = 172;
            this.插图框.Text = "删锁闭";
            this.插图框.UseVisualStyleBackColor = false;
            this.插图框.Click += new System.EventHandler(this.删除锁闭_Click);
            // 
            // 统计输出
            // 
            this.统计输出.Location = new System.Drawing.Point(110, 391);
            this.统计输出.Name = "统计输出";
            this.统计输出.Size = new System.Drawing.Size(48, 25);
            this.统计输出.TabIndex = 171;
            this.统计输出.Text = "全显";
            this.统计输出.UseVisualStyleBackColor = true;
            this.统计输出.Click += new System.EventHandler(this.全显_Click);
            // 
            // 标重复线
            // 
            this.标重复线.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.标重复线.Location = new System.Drawing.Point(3, 391);
            this.标重复线.Name = "标重复线";
            this.标重复线.Size = new System.Drawing.Size(48, 25);
            this.标重复线.TabIndex = 170;
            this.标重复线.Text = "关闭";
            this.toolTip1.SetToolTip(this.标重复线, "右键：关闭左侧面板(校管梁 & 板)");
            this.标重复线.UseVisualStyleBackColor = false;
            this.标重复线.MouseDown += new System.Windows.Forms.MouseEventHandler(this.关闭面板_Click);
            // 
            // 地区库
            // 
            this.地区库.Location = new System.Drawing.Point(80, 251);
            this.地区库.Name = "地区库";
            this.地区库.Size = new System.Drawing.Size(75, 25);
            this.地区库.TabIndex = 173;
            this.地区库.Text = "组合文字";
            this.toolTip1.SetToolTip(this.地区库, "选择文字：短编号补全为以它开头的完整编号");
            this.地区库.UseVisualStyleBackColor = true;
            this.地区库.Click += new System.EventHandler(this.组合文字_Click);
            // 
            // 重置
            // 
            this.重置.Location = new System.Drawing.Point(80, 220);
            this.重置.Name = "重置";
            this.重置.Size = new System.Drawing.Size(75, 25);
            this.重置.TabIndex = 174;
            this.重置.Text = "重置";
            this.toolTip1.SetToolTip(this.重置, "重置");
            this.重置.UseVisualStyleBackColor = true;
            this.重置.Click += new System.EventHandler(this.重置_Click);
            // 
            // 区域库
            // 
            this.区域库.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.区域库.Location = new System.Drawing.Point(3, 34);
            this.区域库.Name = "区域库";
            this.区域库.Size = new System.Drawing.Size(75, 25);
            this.区域库.TabIndex = 175;
            this.区域库.Text = "加下划线";
            this.toolTip1.SetToolTip(this.区域库, "加下划线(标注类型 AN)");
            this.区域库.UseVisualStyleBackColor = false;
            this.区域库.Click += new System.EventHandler(this.加下划线_Click);
            // 
            // MuBanDwgTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.区域库);
            this.Controls.Add(this.重置);
            this.Controls.Add(this.地区库);
            this.Controls.Add(this.插图框);
            this.Controls.Add(this.统计输出);
            this.Controls.Add(this.标重复线);
            this.Controls.Add(this.清图纸);
            this.Controls.Add(this.全纸处理);
            this.Controls.Add(this.标准库);
            this.Controls.Add(this.删除锁闭);
            this.Controls.Add(this.实体比例);
            this.Controls.Add(this.新选块);
            this.Controls.Add(this.选图组);
            this.Controls.Add(this.复制);
            this.Controls.Add(this.选块);
            this.Controls.Add(this.点击);
            this.Controls.Add(this.加下划线);
            this.Controls.Add(this.关闭面板);
            this.Controls.Add(this.加工程量);
            this.Controls.Add(this.块统计);
            this.Controls.Add(this.图片处理);
            this.Name = "MuBanDwgTool";
            this.Size = new System.Drawing.Size(180, 434);
            this.Load += new System.EventHandler(this.标准库_Click);
            this.ResumeLayout(false);

        }
        #endregion
    }
    #endregion
}
