/*
 * Edits the display properties of the selected row in a grid that the caller owns, and updates the
 * shared template defaults in MuBan.Current. On load, the text of the row's "内容" cell is parsed
 * into a RowProp. Blank alignments fall back to the template's values, and the short alignment
 * words are widened to match the combo box items. The set button reverses that mapping, writes the
 * serialized RowProp back into the same cell and copies its values into the template. The colour
 * box and the two checkboxes take effect at once: the box stores the alternating row colour in the
 * template, and the checkboxes hide or show grid rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static CADDraw.MoBan.CaiLiaoBiaoForm;

namespace CADDraw.MoBan
{
    public class RowSetupForm : Form
    {
        public RowSetupForm(DataGridView dgv)
        {
            this.InitializeComponent();
            this.dGVBom = dgv;
        }

        /// <summary>
        /// With no current cell, rowProp is built from an empty string, so its fields come from
        /// RowProp's defaults and any blank alignment uses the template's value.
        /// </summary>
        private void RowSetupForm_Load(object sender, EventArgs e)
        {
            if (this.dGVBom.CurrentCell != null)
            {
                object value = this.dGVBom["内容", this.dGVBom.CurrentCell.RowIndex].Value;
                this.rowProp = new RowProp((value == null) ? "" : (value.ToString() ?? ""));
            }
            if (this.rowProp == null)
            {
                this.rowProp = new RowProp("");
            }
            this.cbxFontSize.Text = this.rowProp.FontSize.ToString();
            // Only the image alignment maps "居中" to "居中对齐"; the text alignment path maps just left
            // and right.
            string text = (this.rowProp.ImageAlign != "") ? this.rowProp.ImageAlign : MuBan.Current.ImageAlign;
            text = text.Replace("靠左", "左对齐");
            text = text.Replace("居中", "居中对齐");
            text = text.Replace("靠右", "右对齐");
            this.cbxImageAlign.Text = text;
            string text2 = (!(this.rowProp.FontAlign != "")) ? MuBan.Current.FontAlign : this.rowProp.FontAlign;
            text2 = text2.Replace("靠左", "左对齐");
            text2 = text2.Replace("靠右", "右对齐");
            this.cbxFontAlign.Text = text2;
            // The colour box shows the template's colour, not a per-row value.
            this.txtColor.BackColor = ColorTranslator.FromHtml(MuBan.Current.Colors);
            this.txtColor.TabStop = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.dGVBom.CurrentCell != null && this.dGVBom.CurrentCell.RowIndex >= 0)
            {
                // int.Parse throws a FormatException if the typed font size is not a whole number.
                this.rowProp.FontSize = int.Parse(this.cbxFontSize.Text);
                string text = this.cbxImageAlign.Text;
                text = text.Replace("左对齐", "靠左");
                text = text.Replace("居中对齐", "居中");
                text = text.Replace("右对齐", "靠右");
                this.rowProp.ImageAlign = text;
                string text2 = this.cbxFontAlign.Text;
                text2 = text2.Replace("左对齐", "靠左");
                text2 = text2.Replace("右对齐", "靠右");
                this.rowProp.FontAlign = text2;
                // The RowProp is stored as text in the "内容" column of the current row.
                this.dGVBom["内容", this.dGVBom.CurrentCell.RowIndex].Value = this.rowProp.Write_RowProp();
            }
            // These template updates also run when there is no current cell, and then they use the
            // values loaded in RowSetupForm_Load.
            MuBan.Current.FontSize = this.rowProp.FontSize;
            MuBan.Current.ImageAlign = this.rowProp.ImageAlign;
            MuBan.Current.FontAlign = this.rowProp.FontAlign;
            base.Close();
        }

        private void txtColor_MouseDown(object sender, MouseEventArgs e)
        {
            // Focus moves off the read-only colour box as soon as the mouse is pressed on it.
            this.btnOK.Focus();
        }

        private void txtColor_Click(object sender, EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                this.txtColor.BackColor = colorDialog.Color;
                MuBan.Current.Colors = ColorTranslator.ToHtml(colorDialog.Color);
            }
        }

        private void label11_Click(object sender, EventArgs e)
        {
            this.txtColor.BackColor = Color.MistyRose;
            MuBan.Current.Colors = ColorTranslator.ToHtml(Color.MistyRose);
        }

        private void chkUnChinese_CheckedChanged(object sender, EventArgs e)
        {
            bool visible = true;
            if (this.chkUnChinese.Checked)
            {
                visible = false;
            }
            // The loop skips the grid's last row. Matching rows are hidden when the box is checked
            // and shown again when it is unchecked. For example, a row with "A" in column 0 and 50
            // characters in column 2 matches, because 50 < 200.
            for (int i = 0; i < this.dGVBom.RowCount - 1; i++)
            {
                object value = this.dGVBom[0, i].Value;
                string text = (value == null) ? "" : (value.ToString() ?? "");
                object value2 = this.dGVBom[2, i].Value;
                string text2 = (value2 == null) ? "" : (value2.ToString() ?? "");
                if (text.Length > 1 || text2.Length < 200)
                {
                    this.dGVBom.Rows[i].Visible = visible;
                }
            }
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            bool visible = true;
            if (this.checkBox2.Checked)
            {
                visible = false;
            }
            for (int i = 0; i < this.dGVBom.RowCount - 1; i++)
            {
                object value = this.dGVBom[1, i].Value;
                string text = (value == null) ? "" : (value.ToString() ?? "");
                object value2 = this.dGVBom[2, i].Value;
                string text2 = (value2 == null) ? "" : (value2.ToString() ?? "");
                // A row matches when its column 1 text is under two characters and its column 2
                // text is longer than 200 characters, so a 200-character value does not match.
                if (text.Length < 2 && text2.Length > 200)
                {
                    this.dGVBom.Rows[i].Visible = visible;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(RowSetupForm));
            this.label1 = new Label();
            this.cbxFontSize = new ComboBox();
            this.cbxImageAlign = new ComboBox();
            this.label2 = new Label();
            this.btnOK = new Button();
            this.label11 = new Label();
            this.txtColor = new TextBox();
            this.chkUnChinese = new CheckBox();
            this.checkBox2 = new CheckBox();
            this.cbxFontAlign = new ComboBox();
            this.label3 = new Label();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(52, 31);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(64, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "数据字号";
            this.cbxFontSize.FormattingEnabled = true;
            this.cbxFontSize.Items.AddRange(new object[]
            {
                "10",
                "11",
                "12",
                "13",
                "14",
                "16",
                "18",
                "20",
                "22"
            });
            this.cbxFontSize.Location = new Point(131, 27);
            this.cbxFontSize.Margin = new Padding(4);
            this.cbxFontSize.Name = "cbxFontSize";
            this.cbxFontSize.Size = new Size(79, 24);
            this.cbxFontSize.TabIndex = 1;
            this.cbxImageAlign.FormattingEnabled = true;
            this.cbxImageAlign.Items.AddRange(new object[]
            {
                "左对齐",
                "居中对齐",
                "右对齐"
            });
            this.cbxImageAlign.Location = new Point(131, 96);
            this.cbxImageAlign.Margin = new Padding(4);
            this.cbxImageAlign.Name = "cbxImageAlign";
            this.cbxImageAlign.Size = new Size(79, 24);
            this.cbxImageAlign.TabIndex = 3;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(52, 65);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(64, 17);
            this.label2.TabIndex = 2;
            this.label2.Text = "图片对齐";
            this.btnOK.ForeColor = Color.Blue;
            this.btnOK.Location = new Point(85, 207);
            this.btnOK.Margin = new Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(107, 37);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "设置";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.label11.AutoSize = true;
            this.label11.ForeColor = Color.Blue;
            this.label11.Location = new Point(52, 135);
            this.label11.Margin = new Padding(4, 0, 4, 0);
            this.label11.Name = "label11";
            this.label11.Size = new Size(64, 17);
            this.label11.TabIndex = 101;
            this.label11.Text = "隔行变色";
            this.label11.Click += new EventHandler(this.label11_Click);
            this.txtColor.BorderStyle = BorderStyle.FixedSingle;
            this.txtColor.Location = new Point(131, 132);
            this.txtColor.Margin = new Padding(4);
            this.txtColor.Name = "txtColor";
            this.txtColor.ReadOnly = true;
            this.txtColor.Size = new Size(79, 22);
            this.txtColor.TabIndex = 102;
            this.txtColor.Click += new EventHandler(this.txtColor_Click);
            this.txtColor.MouseDown += new MouseEventHandler(this.txtColor_MouseDown);
            this.chkUnChinese.AutoSize = true;
            this.chkUnChinese.Location = new Point(41, 173);
            this.chkUnChinese.Margin = new Padding(4);
            this.chkUnChinese.Name = "chkUnChinese";
            this.chkUnChinese.Size = new Size(86, 21);
            this.chkUnChinese.TabIndex = 103;
            this.chkUnChinese.Text = "只显代码";
            this.chkUnChinese.UseVisualStyleBackColor = true;
            this.chkUnChinese.CheckedChanged += new EventHandler(this.chkUnChinese_CheckedChanged);
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new Point(145, 173);
            this.checkBox2.Margin = new Padding(4);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new Size(86, 21);
            this.checkBox2.TabIndex = 104;
            this.checkBox2.Text = "只显中文";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new EventHandler(this.checkBox2_CheckedChanged);
            this.cbxFontAlign.FormattingEnabled = true;
            this.cbxFontAlign.Items.AddRange(new object[]
            {
                "左对齐",
                "居中对齐"
            });
            this.cbxFontAlign.Location = new Point(131, 61);
            this.cbxFontAlign.Margin = new Padding(4);
            this.cbxFontAlign.Name = "cbxFontAlign";
            this.cbxFontAlign.Size = new Size(79, 24);
            this.cbxFontAlign.TabIndex = 106;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(52, 100);
            this.label3.Margin = new Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(64, 17);
            this.label3.TabIndex = 105;
            this.label3.Text = "数字对齐";
            base.AutoScaleDimensions = new SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(273, 267);
            base.Controls.Add(this.cbxFontAlign);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.checkBox2);
            base.Controls.Add(this.chkUnChinese);
            base.Controls.Add(this.txtColor);
            base.Controls.Add(this.label11);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.cbxImageAlign);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.cbxFontSize);
            base.Controls.Add(this.label1);
            base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            base.Margin = new Padding(4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "RowSetupForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "单元格显示属性设置";
            base.Load += new EventHandler(this.RowSetupForm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Grid supplied by the caller; this form reads and writes its cells but does not dispose
        /// it.
        /// </summary>
        private DataGridView dGVBom;

        private CaiLiaoBiaoForm.RowProp rowProp;

        private IContainer components;

        private Label label1;

        private ComboBox cbxFontSize;

        private ComboBox cbxImageAlign;

        private Label label2;

        private Button btnOK;

        private Label label11;

        private TextBox txtColor;

        private CheckBox chkUnChinese;

        private CheckBox checkBox2;

        private ComboBox cbxFontAlign;

        private Label label3;
    }
}
