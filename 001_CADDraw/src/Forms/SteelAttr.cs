/*
 * Dialog that shows and edits the attributes of a SteelShape or PolyLineShape: total length with
 * joint positions, head and tail text, number, count, bar spec and remark. The shape passed to the
 * constructor is kept in shape1, and on Load the private string properties read from it fill the
 * text boxes. On OK, Save_updat_Click writes changed values back to the shape. It rebuilds joints
 * through EMenu.Current.yccds and Jietou when the length box differs from a freshly computed
 * TotalLen1, then redraws the shape and returns DialogResult.OK. The parameterless constructor
 * leaves shape1 null, so Load and save rely on the other constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;

namespace CADDraw.Forms
{
    public class SteelAttr : Form
    {
        public SteelAttr()
        {
            InitializeComponent();
        }

        public SteelAttr(ShapeBase shape)
        {
            InitializeComponent();
            // Every property below and both click handlers read this reference, so it must be set
            // before the form loads.
            shape1 = shape;
        }

        public bool update;
        private ShapeBase shape1;
        private IContainer components;
        private System.Windows.Forms.TextBox Jzcds;
        private System.Windows.Forms.Label jzy11;
        private System.Windows.Forms.TextBox JF;
        private System.Windows.Forms.Label jzy12;
        private System.Windows.Forms.TextBox JFQuantity;
        private System.Windows.Forms.Label jzy13;
        private System.Windows.Forms.TextBox Sz;
        private System.Windows.Forms.Label d0;
        private System.Windows.Forms.TextBox Zbzdj;
        private System.Windows.Forms.TextBox Jzy2;
        private System.Windows.Forms.Label EndL;
        private System.Windows.Forms.Label StartL;
        private System.Windows.Forms.Button Js;
        private System.Windows.Forms.Button Jzy1;
        private System.Windows.Forms.TextBox Quote;
        private System.Windows.Forms.Label Cancel;

        #region 窗口初始化
        private void SteelAttr_Load(object sender, EventArgs e)
        {
            // A result of zero or one character, such as an empty string when a SteelShape has
            // neither joints nor an end length, falls back to the plain shape length; that cast
            // requires shape1 to be a SteelShape.
            Quote.Text = TotalLen1.Length <= 1 ? ((SteelShape)shape1).Length.ToString() : TotalLen1;
            Jzy2.Text = StartL1;
            Zbzdj.Text = EndL1;
            JFQuantity.Text = JFdj1;
            Sz.Text = Jfwzdj;
            JF.Text = Jfwzdj1;
            Jzcds.Text = BZ;
        }

        #endregion

        //节头定位属性
        string TotalLen1
        {
            get
            {
                string text = "";
                if (shape1 is PolyLineShape)
                {
                    PolyLineShape shape = shape1 as PolyLineShape;
                    // Adding 0.501 before truncating rounds to the nearest integer, e.g. 1234.5
                    // becomes 1235 and 1234.49 becomes 1234.
                    int Length = (int)(shape.mPoly.Length + 0.501);//长度
                    List<int> TempLenghts = new List<int>();//临时的节头定位
                    int lengthADD = 0;                      //临时叠加
                    // The last vector is skipped, so only joints stored on the earlier vectors are
                    // collected.
                    for (int i = 0; i < shape.vectors.Count - 1; i++)//对点进行处理节头定位
                    {
                        if (shape.vectors[i].jietous.Count > 0)//如果存在节头重新进行计算节头属性
                        {
                            for (int j = 0; j < shape.vectors[i].jietous.Count; j++)
                            {
                                TempLenghts.Add(shape.vectors[i].jietous[j].Distance);
                                lengthADD += shape.vectors[i].jietous[j].Length;
                            }
                        }
                    }
                    //如果存在节头则调到默认,如果不存在则改需要变的方法
                    if (TempLenghts.Count > 0)
                    {
                        // The final segment is the remainder of the length, e.g. length 12000 with
                        // one joint at 9000 of length 500 gives 12000 - 9000 + 500 = 3500, shown
                        // as "9000+3500".
                        TempLenghts.Add(Length - TempLenghts.Sum() + lengthADD);
                        text = string.Join("+", TempLenghts);
                    }
                    else
                    {
                        text = Length.ToString();
                    }
                }
                //括号里面属性
                else if(shape1 is SteelShape)
                {
                    SteelShape steelShape = shape1 as SteelShape;
                    if (steelShape.JieTous.Count > 0)//节头个数
                    {
                        double lengthADD = 0;//当前节头长度
                        for(int i=0;i< steelShape.JieTous.Count; i++)
                        {
                            //当已开洞大小，两边字符串长度不收
                            if (steelShape.JieTous[i].Distance2 != 0 && steelShape.JieTous[i].Distance2 != steelShape.JieTous[i].Distance)
                            {
                                // A second distance that is non-zero and different from the first
                                // is shown as a range "a~b"; otherwise only the first distance is
                                // written.
                                text += steelShape.JieTous[i].Distance.ToString() + "~" + steelShape.JieTous[i].Distance2.ToString() + "+";
                            }
                            else
                            {
                                text += steelShape.JieTous[i].Distance.ToString() + "+";
                            }

                            lengthADD += steelShape.JieTous[i].Distance - steelShape.JieTous[i].Length;
                        }

                        double jttotal =0;//括号长度

                        if (steelShape.JieTous.Count > 0)
                        {
                            // The bracket length is the shape length plus both extra lengths minus
                            // the summed (Distance - Length) of every joint, e.g. 12000 with one
                            // joint at 9000 of length 500 gives 12000 - 8500 = 3500.
                            jttotal = steelShape.Length + steelShape.leftExtraLength + steelShape.rightExtraLength - lengthADD;
                        }
                        //如果在第一个位置是开洞，平口长度/2 ~ 平口长度/2
                        if (steelShape.EndLength != 0)
                        {
                            // A non-zero end length turns the last segment into a range centred on
                            // the bracket length, each side passed through Tools.ceiling with step
                            // 10.
                            text = text + Tools.ceiling(jttotal - (steelShape.EndLength / 2), 10) + "~" + Tools.ceiling(jttotal + (steelShape.EndLength / 2), 10);
                        }
                        else
                        {
                            text = text + Tools.ceiling(jttotal, steelShape.QZ);
                        }
                    }
                    else if (steelShape.EndLength != 0)
                    {
                        // Without joints, a non-zero end length still produces a range, centred on
                        // the shape length itself.
                        text = Tools.ceiling(steelShape.Length - (steelShape.EndLength / 2), 10) + "~" + Tools.ceiling(steelShape.Length + (steelShape.EndLength / 2), 10);
                    }
                    if(text=="0")
                    {
                        // A result of exactly "0" is replaced by the shape length passed through
                        // Tools.ceiling with the shape's QZ.
                        text = Tools.ceiling(steelShape.Length, steelShape.QZ).ToString();
                    }
                }
                // One trailing '-' is stripped from the final string before it is returned.
                if (text.EndsWith("-"))
                {
                    text = text.Substring(0, text.Length - 1);
                }
                return text;
            }
        }
        string StartL1
        {
            get
            {
                string text = "";
                if (shape1 is SteelShape)
                {
                    text = (shape1 as SteelShape).Zwz;
                }
                return text;
            }
        }
        string EndL1
        {
            get
            {
                string text = "";
                if (shape1 is SteelShape)
                {
                    text = (shape1 as SteelShape).Ywz;
                }
                return text;
            }
        }
        string Jfwzdj
        {
            get
            {
                string BH = "";
                if (shape1 is SteelShape)
                {
                    BH = (shape1 as SteelShape).BH.ToString();
                }
                else if (shape1 is PolyLineShape)
                {
                    BH = (shape1 as PolyLineShape).BH.ToString();
                }
                return BH;
            }
        }
        string JFdj1
        {
            get {
                string text = "";
                if (shape1 is SteelShape)
                {
                    text = (shape1 as SteelShape).SL.ToString();
                }
                else if (shape1 is PolyLineShape)
                {
                    text = (shape1 as PolyLineShape).SL.ToString();
                }
                return text; }
        }
        string BZ {
            get {
                string BZ = "";
                if (shape1 is SteelShape)
                {
                    BZ = (shape1 as SteelShape).BZ;
                }
                return BZ; }
        }
        string Jfwzdj1
        {
            get
            {
                string BZ = "";
                if (shape1 is SteelShape)
                {
                    BZ = (shape1 as SteelShape).JbZj.ToString();
                } else if (shape1 is PolyLineShape)
                {
                    BZ = (shape1 as PolyLineShape).JbZj.ToString();
                }
                return BZ;
            }
        }

        //保存修改属性
        private void Save_updat_Click(object sender, EventArgs e)
        {
            //直线
            SteelShape shape = (SteelShape)shape1;
            //保存边头定位属性
            if (shape.Zwz != Jzy2.Text) shape.Zwz = CADDraw.Shape.Duanbu.FormatDb(Jzy2.Text);
            // Both end texts are compared raw but stored after Duanbu.FormatDb, so the stored
            // value may differ from what was typed.
            if (shape.Ywz != Zbzdj.Text) shape.Ywz = CADDraw.Shape.Duanbu.FormatDb(Zbzdj.Text);
            if (Sz.Text != shape.BH) shape.BH = Sz.Text;
            if (Jzcds.Text != shape.BZ) shape.BZ = Jzcds.Text;
            //polyline属性
            PolyLineShape polyLine = shape as PolyLineShape;
            // The polyline branch and the straight branch below each rebuild joints and redraw
            // with their own calls; the fields set above apply to both.
            if (polyLine!=null)
            {
                // Bar specs of four characters or fewer are ignored here; a spec whose jj1 differs
                // from the current one recalculates the count before the new values are copied in.
                if (JF.Text.Length > 4 && JF.Text!= Jfwzdj1)
                {
                    GangJinS s = new GangJinS(JF.Text);
                    if (s.jj1 != shape.JbZj.jj1)
                    {
                        QuantityAlter(shape, s.jj1);
                    }
                    s.CopyTo(shape.JbZj);
                }
                int quantityValue;
                // After a spacing change QuantityAlter has already put the new count into
                // JFQuantity, so this check then finds no difference and a typed count is not
                // applied.
                if (JFQuantity.Text != "" && JFQuantity.Text != shape.SL.ToString() && int.TryParse(JFQuantity.Text, out quantityValue))
                {
                    shape.SL = quantityValue;
                }
                //调整节头定位
                if (Quote.Text.Trim() != TotalLen1)
                {
                    // The shared yccds list carries the parsed joint distances to
                    // Jietou.ComputeJt_pl.
                    EMenu.Current.yccds.Clear();
                    string[] yt = Quote.Text.Trim().Split('+');
                    // The last '+' segment is the remainder and is not parsed; any other
                    // non-integer segment prints a message and returns without setting
                    // DialogResult, leaving the dialog open.
                    for (int i = 0; i < yt.Length - 1; i++)
                    {
                        int jtValue;
                        if (!int.TryParse(yt[i].Trim(), out jtValue))
                        {
                            Tools.WorkingEditor.WriteMessage("\n节头定位非法");
                            return;
                        }
                        EMenu.Current.yccds.Add(jtValue);
                    }
                    Jietou.ComputeJt_pl(polyLine, true, false);
                }
                // Runs on every OK for a polyline, whether or not joints were recomputed.
                polyLine.UpdatePolyline(false, -1);
            }
            else
            {
                string JT = Quote.Text.Trim();
                if (JT != TotalLen1)
                {
                    EMenu.Current.yccds = new List<int>();
                    //判断TotalLen是否为数字文本
                    //数字 平+平如222+222
                    string[] yt1 = null;
                    // Only text containing '+', '~' or '-' is split into segments; plain digits
                    // skip straight to the total-length check.
                    if (Regex.IsMatch(JT, "[+~-]"))
                    {
                        string[] ytDistance = JT.Split('+');
                        for (int i = 0; i < ytDistance.Length; i++)
                        {
                            if (Regex.IsMatch(ytDistance[i].Trim(), "^[0-9]+$"))
                            {
                                int x = Convert.ToInt32(ytDistance[i]);
                                // For shapes longer than 1000 each distance must reach
                                // max(JtLength(zj) + 100, min(Length - 10, 1000)) and must not
                                // exceed Yccd, e.g. JtLength 700 on a 12000 shape gives a lower
                                // bound of 1000.
                                if ((shape.Length > 1000 && x < Math.Max(EMenu.Current.JtLength(shape.JbZj.zj) + 100, Math.Min(shape.Length - 10, 1000))) || x > EMenu.Current.Yccd)
                                {
                                    Tools.WorkingEditor.WriteMessage("\n节头定位非法");
                                    return;
                                }
                                EMenu.Current.yccds.Add(x); //提取数字字符
                            }
                            else if (Regex.IsMatch(ytDistance[i].Trim(), "[~-]"))//带异型字符
                            {
                                // A segment with '~' or '-' is kept as a pair of bounds; when
                                // several appear, the last one wins.
                                yt1 = ytDistance[i].Split(new char[] { '~', '-' });
                            }
                        }
                    }
                    // A mismatch between a plain number and the shape length only prints a
                    // warning; processing continues.
                    if (Regex.IsMatch(JT, "^[0-9]+$") && Int32.Parse(JT) != shape.Length)
                    {
                        Tools.WorkingEditor.WriteMessage("\n节头定位与总长不相等");
                    }
                    //存在则清除节头
                    if (shape.JieTous.Count > 0)
                    {
                        shape.JieTous.Clear();
                    }
                    // Existing joints, the hole text and the end length are reset before ComputeJt
                    // runs, so that method starts from the new yccds list only.
                    shape.CD = "";
                    shape.EndLength = 0;
                    //如果带异型符号 开洞口
                    if (yt1 != null)//示例1176~1192
                    {
                        // Half the gap between the two bounds, using integer division, centres a
                        // range on the shape length, e.g. 1176~1192 gives 8, and a 12000 shape
                        // gets "11992~12008".
                        int Interval = Math.Abs(Int32.Parse(yt1[0]) - Int32.Parse(yt1[1])) / 2;//异型间隔
                        shape.CD = (int)(shape.Length - Interval) + "~" + (int)(shape.Length + Interval);
                    }
                    //重新进行计算节头属性
                    Jietou.ComputeJt(shape, false, false);
                }
                
                if (JF.Text != "" && JF.Text != Jfwzdj1)
                {
                    GangJinS s = new GangJinS(JF.Text);
                    if (s.jj1 != shape.JbZj.jj1)
                    {
                        QuantityAlter(shape, s.jj1);
                    }
                    s.CopyTo(shape.JbZj);
                }
                int quantityValue;
                if (JFQuantity.Text != "" && JFQuantity.Text != shape.SL.ToString() && int.TryParse(JFQuantity.Text, out quantityValue))
                {
                    // The count difference times the bar spacing gives the shift passed to
                    // AdjustDiagonal, e.g. 10 to 12 bars at spacing 150 gives 300; the spacing
                    // used here is the one just copied in from JF.
                    int 差值 = quantityValue - shape.SL;
                    shape.SL = quantityValue;
                    int 总变化值 = 差值 * shape.JbZj.jj1;
                    shape.AdjustDiagonal(总变化值);//调换点的值
                }
                //钢筋定位匹配
                if (Regex.IsMatch(BZ, "^[a-z]*$") && !BZ.Contains("S" + shape.JbZj.jj1.ToString()))
                {
                    shape.BZ = Regex.Replace(BZ, "^[a-z]*$", "S" + shape.JbZj.jj1.ToString());
                }
                shape.GetLine(false, -1);

            }
            // Setting DialogResult on a modal form closes it and reports success to the caller.
            DialogResult = DialogResult.OK;
        }
        //临时计算
        void QuantityAlter(SteelShape sw,int jj)
        {
            // Recomputes the bar count for a new spacing jj and writes it to both the shape and
            // JFQuantity.
            int qtty = sw.SL;
            double lengthDbl = (sw.Bjfw_e - sw.Bjfw_s).Length;
            // The count is first recomputed from the span between Bjfw_s and Bjfw_e at the old
            // spacing to check that it matches the stored SL.
            int qty2= Tools.GetQuantity(lengthDbl, sw.JbZj.jj1,sw.Qbj);
            if (qtty != qty2)
            {
                // On a mismatch the span is rebuilt from the stored count, e.g. 10 bars at spacing
                // 150 with Qbj 50 gives 9 × 150 + 100 = 1450.
                lengthDbl = (qtty - 1) * sw.JbZj.jj1 + sw.Qbj * 2;
            }
            sw.SL = Tools.GetQuantity(lengthDbl, jj, sw.Qbj);
            JFQuantity.Text = sw.SL.ToString();
        }

        private void ExitBtn_Click(object sender, EventArgs e)
        {
            // Cancel is reported to the caller and the shape is left untouched.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// 窗口界面
        /// </summary>
        private void InitializeComponent()
        {
            this.Jzcds = new System.Windows.Forms.TextBox();
            this.jzy11 = new System.Windows.Forms.Label();
            this.JF = new System.Windows.Forms.TextBox();
            this.jzy12 = new System.Windows.Forms.Label();
            this.JFQuantity = new System.Windows.Forms.TextBox();
            this.jzy13 = new System.Windows.Forms.Label();
            this.Sz = new System.Windows.Forms.TextBox();
            this.d0 = new System.Windows.Forms.Label();
            this.Zbzdj = new System.Windows.Forms.TextBox();
            this.Jzy2 = new System.Windows.Forms.TextBox();
            this.EndL = new System.Windows.Forms.Label();
            this.StartL = new System.Windows.Forms.Label();
            this.Js = new System.Windows.Forms.Button();
            this.Jzy1 = new System.Windows.Forms.Button();
            this.Quote = new System.Windows.Forms.TextBox();
            this.Cancel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Jzcds
            // 
            this.Jzcds.Location = new System.Drawing.Point(224, 122);
            this.Jzcds.Name = "Jzcds";
            this.Jzcds.Size = new System.Drawing.Size(101, 21);
            this.Jzcds.TabIndex = 33;
            // 
            // jzy11
            // 
            this.jzy11.AutoSize = true;
            this.jzy11.Location = new System.Drawing.Point(190, 125);
            this.jzy11.Name = "jzy11";
            this.jzy11.Size = new System.Drawing.Size(29, 12);
            this.jzy11.TabIndex = 32;
            this.jzy11.Text = "备注";
            // 
            // JF
            // 
            this.JF.Location = new System.Drawing.Point(64, 122);
            this.JF.Name = "JF";
            this.JF.Size = new System.Drawing.Size(100, 21);
            this.JF.TabIndex = 31;
            // 
            // jzy12
            // 
            this.jzy12.AutoSize = true;
            this.jzy12.Location = new System.Drawing.Point(5, 125);
            this.jzy12.Name = "jzy12";
            this.jzy12.Size = new System.Drawing.Size(53, 12);
            this.jzy12.TabIndex = 30;
            this.jzy12.Text = "筋-筋距";
            // 
            // JFQuantity
            // 
            this.JFQuantity.Location = new System.Drawing.Point(225, 95);
            this.JFQuantity.Name = "JFQuantity";
            this.JFQuantity.Size = new System.Drawing.Size(100, 21);
            this.JFQuantity.TabIndex = 29;
            // 
            // jzy13
            // 
            this.jzy13.AutoSize = true;
            this.jzy13.Location = new System.Drawing.Point(190, 98);
            this.jzy13.Name = "jzy13";
            this.jzy13.Size = new System.Drawing.Size(29, 12);
            this.jzy13.TabIndex = 28;
            this.jzy13.Text = "根数";
            // 
            // Sz
            // 
            this.Sz.Location = new System.Drawing.Point(64, 95);
            this.Sz.Name = "Sz";
            this.Sz.Size = new System.Drawing.Size(100, 21);
            this.Sz.TabIndex = 27;
            // 
            // d0
            // 
            this.d0.AutoSize = true;
            this.d0.Location = new System.Drawing.Point(29, 98);
            this.d0.Name = "d0";
            this.d0.Size = new System.Drawing.Size(29, 12);
            this.d0.TabIndex = 26;
            this.d0.Text = "编号";
            // 
            // Zbzdj
            // 
            this.Zbzdj.Location = new System.Drawing.Point(64, 68);
            this.Zbzdj.Name = "Zbzdj";
            this.Zbzdj.Size = new System.Drawing.Size(261, 21);
            this.Zbzdj.TabIndex = 25;
            // 
            // Jzy2
            // 
            this.Jzy2.Location = new System.Drawing.Point(64, 39);
            this.Jzy2.Name = "Jzy2";
            this.Jzy2.Size = new System.Drawing.Size(261, 21);
            this.Jzy2.TabIndex = 24;
            // 
            // EndL
            // 
            this.EndL.AutoSize = true;
            this.EndL.Location = new System.Drawing.Point(17, 71);
            this.EndL.Name = "EndL";
            this.EndL.Size = new System.Drawing.Size(41, 12);
            this.EndL.TabIndex = 23;
            this.EndL.Text = "尾部:";
            // 
            // StartL
            // 
            this.StartL.AutoSize = true;
            this.StartL.Location = new System.Drawing.Point(17, 42);
            this.StartL.Name = "StartL";
            this.StartL.Size = new System.Drawing.Size(41, 12);
            this.StartL.TabIndex = 22;
            this.StartL.Text = "头部:";
            // 
            // Js
            // 
            this.Js.Location = new System.Drawing.Point(224, 178);
            this.Js.Name = "Js";
            this.Js.Size = new System.Drawing.Size(75, 23);
            this.Js.TabIndex = 21;
            this.Js.Text = "取消";
            this.Js.UseVisualStyleBackColor = true;
            this.Js.Click += new System.EventHandler(this.ExitBtn_Click);
            // 
            // Jzy1
            // 
            this.Jzy1.Location = new System.Drawing.Point(53, 178);
            this.Jzy1.Name = "Jzy1";
            this.Jzy1.Size = new System.Drawing.Size(75, 23);
            this.Jzy1.TabIndex = 20;
            this.Jzy1.Text = "确定";
            this.Jzy1.UseVisualStyleBackColor = true;
            this.Jzy1.Click += new System.EventHandler(this.Save_updat_Click);
            // 
            // Quote
            // 
            this.Quote.Location = new System.Drawing.Point(64, 12);
            this.Quote.Name = "Quote";
            this.Quote.Size = new System.Drawing.Size(261, 21);
            this.Quote.TabIndex = 19;
            // 
            // Cancel
            // 
            this.Cancel.AutoSize = true;
            this.Cancel.Location = new System.Drawing.Point(29, 15);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(29, 12);
            this.Cancel.TabIndex = 34;
            this.Cancel.Text = "总长";
            // 
            // SteelAttr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(336, 239);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Jzcds);
            this.Controls.Add(this.jzy11);
            this.Controls.Add(this.JF);
            this.Controls.Add(this.jzy12);
            this.Controls.Add(this.JFQuantity);
            this.Controls.Add(this.jzy13);
            this.Controls.Add(this.Sz);
            this.Controls.Add(this.d0);
            this.Controls.Add(this.Zbzdj);
            this.Controls.Add(this.Jzy2);
            this.Controls.Add(this.EndL);
            this.Controls.Add(this.StartL);
            this.Controls.Add(this.Js);
            this.Controls.Add(this.Jzy1);
            this.Controls.Add(this.Quote);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TotalLen";
            this.ShowIcon = false;
            this.Text = "钢筋属性";
            this.Load += new System.EventHandler(this.SteelAttr_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
