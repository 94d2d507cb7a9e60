/*
 * Provides a WinForms dialog that takes a beam's reinforcement text and either draws it into the
 * active AutoCAD document or rewrites the description of an existing beam. The button caption
 * doubles as the mode flag: the default constructor leaves draw mode, while the Line-based
 * constructor switches to edit mode and builds GuJin_ from the line's xdata. In draw mode DrawGuJ
 * keeps asking for two points, may draw separate bars through ApplySteelInfo, and passes the
 * remaining text to a new GuJin. The five text boxes are saved to ETreeView.GuJinInfo as an
 * '&'-joined string on closing and restored from it on load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Text.RegularExpressions;
using CADDraw.Attributes;
using CADDraw.Control;
using CADDraw.Shape;
using CADDraw.Tool;

namespace CADDraw.Forms
{
    public class DrawGuJin : Form
    {
        public DrawGuJin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edit mode: DrawGuJin_Load and btnDraw_Click test the caption set here, so it must match
        /// their string literals exactly.
        /// </summary>
        public DrawGuJin(Line line, TypedValue[] xData)
        {
            InitializeComponent();
            GuJin_ = new GuJin(line, xData);
            btnDraw.Text = "更改钢筋说明";
        }

        private void DrawGuJin_Load(object sender, EventArgs e)
        {
            // The order of this array fixes the field order of the '&'-joined ETreeView.GuJinInfo
            // string that DrawGuJin_FormClosing writes.
            _xbox = new[] { txBH, txPJ, txJieM, txJMQ, txData };
            string[] guJinInfo = null;
            if (btnDraw.Text == "更改钢筋说明")
            {
                var guJinInfo1 = new[] { GuJin_.BH, GuJin_.PJ, GuJin_.JieM, GuJin_.JMQ, GuJin_.Data };
                // Full-width closing parentheses in the stored data are shown as M in the text
                // box.
                guJinInfo1[4] = guJinInfo1[4].Replace("）", "M");
                guJinInfo = guJinInfo1;
            }
            else if (ETreeView.GuJinInfo.Length > 20)
                guJinInfo = ETreeView.GuJinInfo.Split(new[] { '&' }, _xbox.Length);

            // Splitting with a count of five keeps any further '&' inside the last field, so
            // multi-entry data text survives the round trip; fewer than five parts leaves the
            // designer defaults in place.
            if (guJinInfo != null && guJinInfo.Length >= _xbox.Length)
                for (var i = 0; i < _xbox.Length; i++)
                    _xbox[i].Text = guJinInfo[i];
            cbHzj.Checked = EMenu.Current.HuaZhuJin;
        }

        private void DrawGuJin_FormClosing(object sender, FormClosingEventArgs e)
        {
            ETreeView.GuJinInfo = _xbox[0].Text;
            for (var i = 1; i < _xbox.Length; i++)
                ETreeView.GuJinInfo += "&" + _xbox[i].Text;
            EMenu.Current.HuaZhuJin = cbHzj.Checked;
        }

        private void txJieM_Validated(object sender, EventArgs e)
        {
            // The data box is recomputed only when the section and bar texts are long enough and
            // the parsed section passes the bounds below; otherwise the user's text stays.
            if (txJieM.Text.Length <= 4 || txPJ.Text.Length <= 5) return;
            var jM = Tools.GetJieMian(txJieM.Text);
            if (jM[0] <= 50 || jM[1] < 100) return;
            txPJ.Text = txPJ.Text
                .Replace("∮", "φ").Replace("，", ",");
            var pjGj = new GangJinS(txPJ.Text);
            // Each dimension is reduced by 50, so a jM of 300 and 600 gives 250@550.
            var zgge = $"{jM[0] - 50}@{jM[1] - 50}";
            var zgkj = "";
            var zggj = "";
            if (pjGj.zhishu > 2)
            {
                // 如果配筋根数>2
                // 如果是偶数 按一遍 否则按两遍
                var nn = pjGj.zhishu % 2 > 0 ? 2 : 1;
                // With 4 bars and jM[0] of 300, nn is 1 and the base is (300-90)/(4-1)*1+40 = 110
                // before Tools.ceiling with step 10; above 5 bars a suffix of (bars-2)/2 is added,
                // so 6 bars give /2.
                if (pjGj.zhishu > 3 && jM[0] >= 200)
                {
                    // 如果配筋根数>3 且截面条件允许
                    zgkj = $"{Tools.ceiling((jM[0] - 90) / (pjGj.zhishu - 1) * nn + 40, 10)}@{jM[1] - 50}";
                    if (pjGj.zhishu > 5)
                        zgkj += "/" + (pjGj.zhishu - 2) / 2;
                }

                // An odd bar count adds an entry that holds only a spacing.
                if (nn > 1)
                    zggj = $"@{jM[1] - 50}";
            }

            // Entries are joined with commas, and the length checks skip zgkj and zggj while they
            // are still empty.
            txData.Text = zgge;
            if (zgkj.Length > 4) txData.Text += "," + zgkj;
            if (zggj.Length > 2) txData.Text += "," + zggj;
        }

        private void btnDraw_Click(object sender, EventArgs e)
        {
            switch (btnDraw.Text)
            {
                case "绘制钢筋":
                    DrawGuJ();
                    break;
                case "更改钢筋说明":
                    // All five fields go back to the GuJin and its xdata in one transaction before
                    // closing; '&' separators become commas with empty pieces dropped, so a&&b
                    // becomes a,b.
                    using (var ts = Tools.WorkingTransaction())
                    {
                        GuJin_.BH = txBH.Text;
                        GuJin_.PJ = txPJ.Text;
                        GuJin_.JieM = txJieM.Text;
                        GuJin_.JMQ = txJMQ.Text;
                        GuJin_.Data = string.Join(",", txData.Text.Split(new[] { "&" },
                            StringSplitOptions.RemoveEmptyEntries));
                        GuJin_.AddXData(-1);
                        ts.Commit();
                    }

                    Close();
                    break;
            }
        }

        public void DrawGuJ()
        {
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 0x0007, IntPtr.Zero, IntPtr.Zero);
            // The lock is released on every exit path below, before returning or recursing.
            var docLock = Tools.WorkingDocument.LockDocument();
            PromptPointOptions ppo = new PromptPointOptions("指定梁左边界:");
            ppo.AllowNone = true;
            PromptPointResult ppr = Tools.WorkingEditor.GetPoint(ppo);
            // Cancelling or pressing Enter at either prompt ends the drawing loop, because the
            // method returns here instead of recursing.
            if (ppr.Status != PromptStatus.OK) { docLock.Dispose(); return; }
            PromptPointOptions ppo2 = new PromptPointOptions("指定梁右边界:");
            ppo2.AllowNone = true;
            ppo2.BasePoint = ppr.Value;
            ppo2.UseBasePoint = true;
            PromptPointResult ppr2 = Tools.WorkingEditor.GetPoint(ppo2);
            if (ppr2.Status != PromptStatus.OK) { docLock.Dispose(); return; }
            // Both picks are flattened to Z = 0; picks 200 units apart or less draw nothing and
            // the prompt repeats.
            Point3d p1_ = new Point3d(ppr.Value.X, ppr.Value.Y, 0);
            Point3d p2_ = new Point3d(ppr2.Value.X, ppr2.Value.Y, 0);
            Vector3d vTmp = p1_ - p2_;
            if (vTmp.Length > 200)
            {
                var bh = txBH.Text;
                // Tools.SplitBianHao splits a '#' number; the drawn label drops part 2, but the
                // box keeps it and part 1 goes up by one, so the next beam is numbered one higher.
                if (txBH.Text.Contains("#"))
                {
                    var bhTmp = Tools.SplitBianHao(txBH.Text);
                    bh = bhTmp[0] + bhTmp[1] + bhTmp[3];
                    txBH.Text = bhTmp[0] + (Convert.ToInt32(bhTmp[1]) + 1) + bhTmp[2] + bhTmp[3];
                }
                Tools.PointRectify(ref p1_, ref p2_, -1);

                var zj = txData.Text.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (cbHzj.Checked)
                {
                    vTmp = p2_ - p1_; // 方向
                    Vector3d v1 = Tools.RotateLeft90(vTmp.GetNormal()); // 构件的双向的垂线
                    // With two or more comma parts, the first becomes Φ10 and the second must
                    // parse as an integer spacing; otherwise the default text and spacing 200 are
                    // used.
                    var zjzj = EMenu.Current.ZG.ZG.Split(',');
                    string zhuJinStr;
                    var jcz = 200;
                    if (zjzj.Length > 1)
                    {
                        zjzj[0] = "Φ10";
                        zhuJinStr = String.Join("+", zjzj);
                        jcz = int.Parse(zjzj[1]);
                    }
                    else
                        zhuJinStr = "Φ12+1Φ16";

                    // Each drawn bar sits further out along v1: with jcz 200 the first is offset
                    // 520 and the second 200*5.4 = 1080.
                    float j = 2.6f;
                    for (var i = 0; i < zj.Count; i++)
                    {
                        string[] zjfg = System.Text.RegularExpressions.Regex.Split(zj[i], "[:：]");
                        // Only entries with an ASCII or full-width colon whose prefix contains a
                        // digit from 2 to 9 become separate bars.
                        if (zjfg.Length <= 1 || !Regex.IsMatch(zjfg[0], "[2-9]"))
                            continue;
                        using (var ts = Tools.WorkingTransaction())
                        {
                            Point3d p3 = p1_ - v1 * (double)jcz * j;
                            Point3d p4 = p2_ - v1 * (double)jcz * j;
                            SteelShape steel = new SteelShape(p3, p4, false)
                            {
                                BH = bh,
                                ZG = zhuJinStr
                            };
                            ApplySteelInfo(zjfg, steel);

                            Tools.AddEntity(ts, steel.GetLine(false, -2), AutoDraw.LayerName_GuJin);
                            ts.Commit();
                            // Drawn entries are removed and the index is stepped back so the next
                            // entry is not skipped; what is left goes into the GuJin text.
                            zj.RemoveAt(i);
                            i--;
                            j += 2.8f;
                        }
                    }
                }

                var zhujin = String.Join(",", zj);
                new GuJin(p1_, p2_, bh, txPJ.Text, txJieM.Text, txJMQ.Text, zhujin);
            }
            docLock.Dispose();
            // The recursive call asks for the next beam and repeats until the user cancels.
            DrawGuJ();
        }

        /// <summary>
        /// a holds the colon-separated parts of one entry: a[0] gives two two-character codes, for
        /// top and bottom, so it needs at least four characters; a[1] is a '+'-separated bar list;
        /// optional a[2] and a[3] give end trimming or a note.
        /// </summary>
        private void ApplySteelInfo(string[] a, SteelShape b)
        {
            var aMt = a[1].Split('+');
            // 纵筋
            var zjPra = aMt.Length <= 1 ? aMt[0] : aMt[1];
            b.JbZj = new GangJinS(zjPra);
            // The count parsed into gs moves to SL and is then cleared, so JbZj keeps only the bar
            // description.
            b.SL = b.JbZj.gs;
            b.JbZj.gs = 0;

            // 上筋
            var zj = "";
            // 下筋
            var zj2 = "";
            // 上筋
            var g1 = a[0].Substring(0, 2);
            // 下筋
            var g2 = a[0].Substring(2, 2);

            if (g1 != "通长")
            {
                // Top bars come from the first '+' part when there are at least two parts, and
                // bottom bars from the third when there are three; otherwise 2Φ12 is used, with a
                // prefix chosen by the code.
                zj = aMt.Length > 1 ? aMt[0] : "2Φ12";
                switch (g1)
                {
                    case "集中":
                        zj = "1Φ10+" + zj;
                        break;
                    case "拉筋":
                        zj = "4φ8@200+" + zj;
                        break;
                    case "腰筋":
                        zj = "Μ14+" + zj;
                        break;
                }
            }

            if (g2 != "无筋")
            {
                zj2 = aMt.Length > 2 ? aMt[2] : "2Φ12";
                switch (g2)
                {
                    case "集中":
                        zj2 = "1Φ10+" + zj2;
                        break;
                    case "拉筋":
                        zj2 = "4φ8@200+" + zj2;
                        break;
                    case "腰筋":
                        zj2 = "Μ14+" + zj2;
                        break;
                }
            }

            // Both ends are trimmed by 50 unless a[2] contains 下调, in which case GuJin.KouJian
            // computes the amounts; a[3], when present, replaces any note taken from a[2].
            var sjJwr = new[] { 50, 50 };
            var koujian = "";
            if (a.Length > 2)
            {
                if (Regex.IsMatch(a[2], "下调"))
                    sjJwr = GuJin.KouJian(a[2], b.JbZj.zj1);
                else
                    koujian = a[2];
                if (a.Length > 3)
                    koujian = a[3];
            }

            // The start point moves along Normal and the end point moves against it, by these
            // amounts.
            b.startPoint += b.Normal * sjJwr[0];
            b.endPoint -= b.Normal * sjJwr[1];
            b.BZ = koujian;

            if (zj.Length > 1)
            {
                b.Zwz = zj;
                b.SetEndData(zj, "", true);
            }

            if (zj2.Length > 1)
            {
                b.Ywz = zj2;
                b.SetEndData(zj2, "", false);
            }

            // 绘制箍筋节头
            if (b.Length > EMenu.Current.Yccd && b.JbZj.zj2 == 0)
            {
                // A joint is added only when the bar is longer than EMenu.Current.Yccd and
                // JbZj.zj2 is zero; Jtlx must name a JietouType member or Enum.Parse throws.
                new Jietou((JietouType)Enum.Parse(typeof(JietouType), EMenu.Current.Jtlx), EMenu.Current.JtLength(b.JbZj.zj), EMenu.Current.Yccd, true);
                Jietou.ComputeJt(b, false, false);
            }
        }

        private IContainer components;
        /// <summary>
        /// Only the edit constructor sets this; it stays null in draw mode, where the edit branch
        /// cannot run.
        /// </summary>
        private GuJin GuJin_;
        private TextBox[] _xbox;

        private void label6_Click(object sender, EventArgs e)
        {
            new InfoForm("InfoForm.xml").Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the defaults JL-01, 4Φ18, 300x600, 无 and 4Φ16&amp;, forces upper case on the bar
        /// and zone boxes and lower case on the section box, and hooks up the Validated, Click,
        /// Load and FormClosing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DrawGuJin));
            var label1 = new Label();
            txBH = new TextBox();
            var label2 = new Label();
            var label5 = new Label();
            var label11 = new Label();
            var label12 = new Label();
            txPJ = new TextBox();
            txJieM = new TextBox();
            txJMQ = new TextBox();
            txData = new TextBox();
            btnDraw = new Button();
            lbInfo = new Label();
            toolTip = new ToolTip(components);
            cbHzj = new CheckBox();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            label1.Location = new Point(33, 25);
            label1.Name = "label1";
            label1.Size = new Size(35, 14);
            label1.TabIndex = 0;
            label1.Text = "编号";
            txBH.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            txBH.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txBH.Location = new Point(74, 22);
            txBH.Name = "txBH";
            txBH.Size = new Size(215, 23);
            txBH.TabIndex = 1;
            txBH.Text = "JL-01";
            txBH.TextAlign = HorizontalAlignment.Center;
            label2.AutoSize = true;
            label2.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            label2.Location = new Point(33, 60);
            label2.Name = "label2";
            label2.Size = new Size(35, 14);
            label2.TabIndex = 2;
            label2.Text = "平法";
            label5.AutoSize = true;
            label5.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            label5.Location = new Point(33, 95);
            label5.Name = "label5";
            label5.Size = new Size(35, 14);
            label5.TabIndex = 3;
            label5.Text = "截面";
            label11.AutoSize = true;
            label11.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            label11.Location = new Point(33, 130);
            label11.Name = "label11";
            label11.Size = new Size(35, 14);
            label11.TabIndex = 4;
            label11.Text = "加密";
            label12.AutoSize = true;
            label12.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            label12.Location = new Point(36, 166);
            label12.Name = "label12";
            label12.Size = new Size(29, 60);
            label12.TabIndex = 5;
            label12.Text = "值钢筋";
            txPJ.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            txPJ.CharacterCasing = CharacterCasing.Upper;
            txPJ.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txPJ.Location = new Point(74, 57);
            txPJ.Name = "txPJ";
            txPJ.Size = new Size(215, 23);
            txPJ.TabIndex = 6;
            txPJ.Text = "4Φ18";
            txPJ.TextAlign = HorizontalAlignment.Center;
            toolTip.SetToolTip(txPJ, "实现高级编辑功能！");
            txJieM.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            txJieM.CharacterCasing = CharacterCasing.Lower;
            txJieM.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txJieM.Location = new Point(74, 92);
            txJieM.Name = "txJieM";
            txJieM.Size = new Size(215, 23);
            txJieM.TabIndex = 7;
            txJieM.Text = "300x600";
            txJieM.TextAlign = HorizontalAlignment.Center;
            toolTip.SetToolTip(txJieM, "截面尺寸，用“x”，且x小写！");
            txJieM.Validated += txJieM_Validated;
            txJMQ.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            txJMQ.CharacterCasing = CharacterCasing.Upper;
            txJMQ.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txJMQ.Location = new Point(74, 127);
            txJMQ.Name = "txJMQ";
            txJMQ.Size = new Size(215, 23);
            txJMQ.TabIndex = 8;
            txJMQ.Text = "无";
            txJMQ.TextAlign = HorizontalAlignment.Center;
            txData.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            txData.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            txData.Location = new Point(74, 162);
            txData.Multiline = true;
            txData.Name = "txData";
            txData.Size = new Size(215, 137);
            txData.TabIndex = 9;
            txData.Text = "4Φ16&";
            toolTip.SetToolTip(txData, "多个箍筋组的话用英文逗号隔开");
            btnDraw.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
            btnDraw.BackColor = SystemColors.ButtonFace;
            btnDraw.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            btnDraw.ForeColor = Color.Blue;
            btnDraw.Location = new Point(144, 307);
            btnDraw.Name = "btnDraw";
            btnDraw.Size = new Size(82, 30);
            btnDraw.TabIndex = 10;
            btnDraw.Text = "绘制钢筋";
            btnDraw.UseVisualStyleBackColor = false;
            btnDraw.Click += btnDraw_Click;
            lbInfo.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            lbInfo.AutoSize = true;
            lbInfo.Font = new Font("微软雅黑", 10.5F, FontStyle.Regular, GraphicsUnit.Point, 134);
            lbInfo.Location = new Point(295, 194);
            lbInfo.Name = "lbInfo";
            lbInfo.Size = new Size(21, 14);
            lbInfo.TabIndex = 11;
            lbInfo.Text = "详";
            toolTip.SetToolTip(lbInfo, "查看格式详解");
            lbInfo.Click += label6_Click;
            cbHzj.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            cbHzj.AutoSize = true;
            cbHzj.Location = new Point(83, 316);
            cbHzj.Name = "cbHzj";
            cbHzj.Size = new Size(60, 16);
            cbHzj.TabIndex = 12;
            cbHzj.Text = "绘架立";
            cbHzj.UseVisualStyleBackColor = true;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(338, 347);
            Controls.Add(cbHzj);
            Controls.Add(lbInfo);
            Controls.Add(btnDraw);
            Controls.Add(txData);
            Controls.Add(txJMQ);
            Controls.Add(txJieM);
            Controls.Add(txPJ);
            Controls.Add(label12);
            Controls.Add(label11);
            Controls.Add(label5);
            Controls.Add(label2);
            Controls.Add(txBH);
            Controls.Add(label1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DrawGuJin";
            TopMost = true;
            FormClosing += DrawGuJin_FormClosing;
            Load += DrawGuJin_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private TextBox txBH;
        private TextBox txPJ;
        private TextBox txJieM;
        private TextBox txJMQ;
        private TextBox txData;
        private Button btnDraw;
        private Label lbInfo;
        private ToolTip toolTip;
        private CheckBox cbHzj;
    }
}
