/*
 * Shows a single template polygon in a MuBanControl and lets the user save it. A delimited string
 * of vertex coordinates, a list of numbers and label positions is parsed into an EMuBanShape,
 * either by the string constructor or by SetData, which also centres it. Both paths write the
 * shared static CommonTool.m_Matrix, so view scale and offset are global rather than per form.
 * Saving sets IsSave and hides the form, and closing is turned into hiding. One instance is
 * therefore reused, and callers read the result through IsSave and GetData.
 */
using CADDraw;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CADDraw.MoBan
{
    public class MoBanJianTuForm : Form
    {
        private MuBanControl cadView;
        /// <summary>
        /// Set only by the save button. The caller checks it after the form hides.
        /// </summary>
        public bool IsSave;
        public MoBanJianTuForm()
        {
            this.cadView = new MuBanControl();
            this.cadView.BorderStyle = BorderStyle.FixedSingle;
            this.cadView.Location = new Point(12, 12);
            this.cadView.Name = "cadView";
            this.cadView.Size = new Size(540, 300);
            this.cadView.TabIndex = 0;
            this.InitializeComponent();
            Controls.Add(this.cadView);
            // This is a pure scale of 1/E1 with no offset. With E1 = 2, one model unit draws as
            // half a pixel.
            float num = 1f / CommonTool.E1;
            CommonTool.m_Matrix = new Matrix(num, 0f, 0f, num, 0f, 0f);
        }

        public MoBanJianTuForm(string str)
        {
            this.cadView = new MuBanControl();
            // The expected format is "x,y,x,y...|n,n...|tx,ty,tx,ty...". With any other section
            // count, the constructor returns without adding a shape or building the form's
            // controls.
            string[] array = str.Split('|');
            if (array.Length != 3)
            {
                return;
            }
            string[] array2 = array[0].Split(',');
            string[] array3 = array[1].Split(',');
            string[] array4 = array[2].Split(',');
            List<PointF> list = new List<PointF>();
            // Values are read in pairs (i-1, i), and an odd trailing value is dropped. For
            // example, "0,0,10,0,10,5" gives (0,0), (10,0) and (10,5).
            for (int i = 1; i < array2.Length; i += 2)
            {
                list.Add(new PointF(float.Parse(array2[i - 1]), float.Parse(array2[i])));
            }
            List<float> list2 = new List<float>();
            for (int j = 0; j < array3.Length; j++)
            {
                list2.Add(float.Parse(array3[j]));
            }
            EMuBanShape mBanJianShape = new EMuBanShape(list.ToArray(), list2.ToArray(), null);
            // EMuBanShape decides how many texts exist. The third section must supply two values
            // per text, or indexing past its end throws.
            for (int k = 0; k < mBanJianShape.Texts.Count; k++)
            {
                mBanJianShape.Texts[k].dPoint.X = float.Parse(array4[k * 2]);
                mBanJianShape.Texts[k].dPoint.Y = float.Parse(array4[k * 2 + 1]);
            }
            this.cadView.Shapes.Add(mBanJianShape);
            this.cadView.BorderStyle = BorderStyle.FixedSingle;
            this.cadView.Location = new Point(12, 12);
            this.cadView.Name = "cadView";
            this.cadView.Size = new Size(540, 300);
            this.cadView.TabIndex = 0;
            this.InitializeComponent();
            Controls.Add(this.cadView);
            float num = 1f / CommonTool.E1;
            CommonTool.m_Matrix = new Matrix(num, 0f, 0f, num, 0f, 0f);
        }

        /// <summary>
        /// Uses the same format as the string constructor, but the label section is optional.
        /// Existing shapes are discarded and the view is re-centred on the new polygon.
        /// </summary>
        public void SetData(string str)
        {
            this.cadView.Shapes.Clear();
            string[] array = str.Split('|');
            string[] array2 = array[0].Split(',');
            string[] array3 = array[1].Split(',');
            List<PointF> list = new List<PointF>();
            // The min and max values start at 0, so the bounding box always includes the origin.
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            float num4 = 0f;
            int num5 = 1;
            while (num5 < array2.Length)
            {
                float num6 = float.Parse(array2[num5 - 1]);
                float num7 = float.Parse(array2[num5]);
                list.Add(new PointF(num6, num7));
                num5 += 2;
                if (num6 > num3)
                {
                    num3 = num6;
                }
                if (num6 < num)
                {
                    num = num6;
                }
                if (num7 > num4)
                {
                    num4 = num7;
                }
                if (num7 < num2)
                {
                    num2 = num7;
                }
            }
            List<float> list2 = new List<float>();
            for (int j = 0; j < array3.Length; j++)
            {
                list2.Add(float.Parse(array3[j]));
            }
            EMuBanShape mBanJianShape = new EMuBanShape(list.ToArray(), list2.ToArray(), null);
            if (array.Length > 2)
            {
                string[] array4 = array[2].Split(',');
                for (int k = 0; k < mBanJianShape.Texts.Count; k++)
                {
                    mBanJianShape.Texts[k].dPoint.X = float.Parse(array4[k * 2]);
                    mBanJianShape.Texts[k].dPoint.Y = float.Parse(array4[k * 2 + 1]);
                }
            }
            // t2 is half the box size, which equals the box centre because the minimum is at most
            // 0. For example, with width 540, E1 = 2 and x in 0..200: t3.X is 540, t2.X is 100 and
            // dx is (540-100)*0.5 = 220. So x = 100 maps to 100*0.5+220 = 270, the middle of the
            // control.
            PointF t2 = new PointF((num3 - num) / 2f, (num4 - num2) / 2f);
            PointF t3 = new PointF(this.cadView.Width * CommonTool.E1 / 2, this.cadView.Height * CommonTool.E1 / 2);
            float num8 = 1f / CommonTool.E1;
            CommonTool.m_Matrix = new Matrix(num8, 0f, 0f, num8, (t3.X - t2.X) * num8, (t3.Y - t2.Y) * num8);
            this.cadView.Shapes.Add(mBanJianShape);
            // Leaves nothing selected after loading.
            this.cadView.CurrentShape = null;
            this.cadView.Invalidate();
        }

        private void btn_add_Click(object a, EventArgs b)
        {
            this.cadView.AddSmallPanel();
        }

        private void btn_edit_Click(object a, EventArgs b)
        {
            this.cadView.AddLargePanel();
        }

        private void MoBanJianTuForm_Resize(object a, EventArgs b)
        {
            // Keeps fixed 70 px and 120 px margins around the view. The side column of controls
            // sits 6 px right of the view, and the hint label sits below it.
            this.cadView.Height = base.Height - 70;
            this.cadView.Width = base.Width - 120;
            this.btn_add.Left = this.cadView.Left + this.cadView.Width + 6;
            this.btn_edit.Left = this.cadView.Left + this.cadView.Width + 6;
            this.btn_count.Left = this.cadView.Left + this.cadView.Width + 6;
            this.btn_save.Left = this.cadView.Left + this.cadView.Width + 6;
            this.btn_del.Left = this.cadView.Left + this.cadView.Width + 6;
            this.label1.Left = this.cadView.Left + this.cadView.Width + 6;
            this.label2.Left = this.cadView.Left + this.cadView.Width + 6;
            this.txtAngle.Left = this.cadView.Left + this.cadView.Width + 6;
            this.txtLength.Left = this.cadView.Left + this.cadView.Width + 6;
            this.label3.Top = this.cadView.Top + this.cadView.Height + 3;
        }

        private void btn_del_Click(object a, EventArgs b)
        {
            // Clears the shapes together with every piece of selection and preview state, so no
            // stale grip or shape stays reachable.
            this.cadView.Shapes.Clear();
            this.cadView.CurrentShape = null;
            this.cadView.LastShape = null;
            this.cadView.PreviewShape = null;
            this.cadView.Grips.Clear();
            this.cadView.Invalidate();
        }

        private void btn_count_Click(object a, EventArgs b)
        {
            if (this.cadView.CurrentShape != null)
            {
                // Reports the area of the selected shape's vertex list. If nothing is selected, a
                // message appears instead.
                double num = CommonTool.Area(this.cadView.CurrentShape.Pts);
                MessageBox.Show(num.ToString());
            }
            else
            {
                MessageBox.Show("未画图形！");
            }
        }

        private void txtAngle_Validated(object a, EventArgs b)
        {
            this.ApplyAngleLength();
        }

        private void txtLength_Validated(object a, EventArgs b)
        {
            this.ApplyAngleLength();
        }

        /// <summary>
        /// Moves the selected vertex so that the edge from its predecessor has the typed angle in
        /// degrees and the typed length. This only happens when the grip's Sign is an int, which is
        /// used as the vertex index. Non-numeric text makes float.Parse throw.
        /// </summary>
        private void ApplyAngleLength()
        {
            if (this.cadView.SelectedGrip != null)
            {
                object sign = this.cadView.SelectedGrip.Sign;
                if (sign is int)
                {
                    int num = (int)sign;
                    float num2 = float.Parse(this.txtAngle.Text) / 180f * (float)Math.PI;
                    float num3 = float.Parse(this.txtLength.Text);
                    List<PolyPoint> pts = this.cadView.SelectedGrip.Shape.Pts;
                    // Index 0 wraps to the last vertex, so the closing edge is handled.
                    PolyPoint polyPoint = pts[(num - 1 != -1) ? (num - 1) : (pts.Count - 1)];
                    float num4 = (float)Math.Cos(num2);
                    float num5 = (float)Math.Sin(num2);
                    CommonTool.Normalize(ref num4, ref num5);
                    // Y is subtracted because screen Y grows downward. For example, from (10,20)
                    // at 90° with length 5, the result is (10,15).
                    PointF pointF = new PointF(polyPoint.X + num4 * num3, polyPoint.Y - num5 * num3);
                    // Coordinates are truncated to whole numbers here.
                    pts[num] = new PolyPoint((int)pointF.X, (int)pointF.Y, 0f);
                    this.cadView.UpdateView(false);
                    this.cadView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Enter applies the value right away. Validated covers the case where focus leaves the
        /// box.
        /// </summary>
        private void txtAngle_PreviewKeyDown(object a, PreviewKeyDownEventArgs b)
        {
            if (b.KeyCode == Keys.Return)
            {
                this.ApplyAngleLength();
            }
        }

        private void txtLength_PreviewKeyDown(object a, PreviewKeyDownEventArgs b)
        {
            if (b.KeyCode == Keys.Return)
            {
                this.ApplyAngleLength();
            }
        }

        public string GetData()
        {
            // Each shape's ToContent output is joined with no separator. With no shapes, the
            // result is an empty string.
            string text = "";
            for (int i = 0; i < this.cadView.Shapes.Count; i++)
            {
                text = text + this.cadView.Shapes[i].ToContent();
            }
            return text;
        }

        private void btn_save_Click(object a, EventArgs b)
        {
            // Hiding instead of closing keeps cadView and its shapes alive for GetData.
            this.IsSave = true;
            Hide();
        }

        private void MoBanJianTuForm_FormClosing(object a, FormClosingEventArgs b)
        {
            Hide();
            // Cancelling turns every user close into a hide, so the form is never disposed this
            // way, and SetData can refill it later.
            b.Cancel = true;
        }
        private IContainer components;
        private Button btn_add;
        private Button btn_edit;
        private Button btn_count;
        private Button btn_save;
        private Button btn_del;
        private Label label1;
        private Label label2;
        internal TextBox txtAngle;
        internal TextBox txtLength;
        private Label label3;
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most controls start hidden: only the save button and the view added in the constructor
        /// are visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn_add = new Button();
            this.btn_edit = new Button();
            this.btn_count = new Button();
            this.btn_save = new Button();
            this.btn_del = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtAngle = new TextBox();
            this.txtLength = new TextBox();
            this.label3 = new Label();
            base.SuspendLayout();
            this.btn_add.Location = new Point(558, 12);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new Size(75, 26);
            this.btn_add.TabIndex = 1;
            this.btn_add.Text = "新建";
            this.btn_add.UseVisualStyleBackColor = true;
            this.btn_add.Visible = false;
            this.btn_add.Click += this.btn_add_Click;
            this.btn_edit.Location = new Point(558, 44);
            this.btn_edit.Name = "btn_edit";
            this.btn_edit.Size = new Size(75, 26);
            this.btn_edit.TabIndex = 2;
            this.btn_edit.Text = "编辑";
            this.btn_edit.UseVisualStyleBackColor = true;
            this.btn_edit.Visible = false;
            this.btn_edit.Click += this.btn_edit_Click;
            this.btn_count.Location = new Point(558, 76);
            this.btn_count.Name = "btn_count";
            this.btn_count.Size = new Size(75, 26);
            this.btn_count.TabIndex = 3;
            this.btn_count.Text = "模板面积";
            this.btn_count.UseVisualStyleBackColor = true;
            this.btn_count.Visible = false;
            this.btn_count.Click += this.btn_count_Click;
            this.btn_save.ForeColor = Color.Blue;
            this.btn_save.Location = new Point(558, 108);
            this.btn_save.Name = "btn_save";
            this.btn_save.Size = new Size(75, 26);
            this.btn_save.TabIndex = 4;
            this.btn_save.Text = "保存退出";
            this.btn_save.UseVisualStyleBackColor = true;
            this.btn_save.Click += this.btn_save_Click;
            this.btn_del.Location = new Point(558, 140);
            this.btn_del.Name = "btn_del";
            this.btn_del.Size = new Size(75, 26);
            this.btn_del.TabIndex = 5;
            this.btn_del.Text = "删除图形";
            this.btn_del.UseVisualStyleBackColor = true;
            this.btn_del.Visible = false;
            this.btn_del.Click += this.btn_del_Click;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(558, 169);
            this.label1.Name = "label1";
            this.label1.Size = new Size(29, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "角度";
            this.label1.Visible = false;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(558, 208);
            this.label2.Name = "label2";
            this.label2.Size = new Size(29, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "长度";
            this.label2.Visible = false;
            this.txtAngle.Location = new Point(558, 185);
            this.txtAngle.Name = "txtAngle";
            this.txtAngle.Size = new Size(75, 21);
            this.txtAngle.TabIndex = 8;
            this.txtAngle.Visible = false;
            this.txtAngle.PreviewKeyDown += this.txtAngle_PreviewKeyDown;
            this.txtAngle.Validated += this.txtAngle_Validated;
            this.txtLength.Location = new Point(558, 224);
            this.txtLength.Name = "txtLength";
            this.txtLength.Size = new Size(75, 21);
            this.txtLength.TabIndex = 9;
            this.txtLength.Visible = false;
            this.txtLength.PreviewKeyDown += this.txtLength_PreviewKeyDown;
            this.txtLength.Validated += this.txtLength_Validated;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(17, 323);
            this.label3.Name = "label3";
            this.label3.Size = new Size(587, 12);
            this.label3.TabIndex = 10;
            this.label3.Text = "操作步骤：单击新建按钮或者输入角度和长度画线段——画完后点击保存图形——点击保存退出键退出";
            this.label3.Visible = false;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new Size(644, 346);
            base.Controls.Add(this.txtLength);
            base.Controls.Add(this.txtAngle);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.btn_del);
            base.Controls.Add(this.btn_save);
            base.Controls.Add(this.btn_count);
            base.Controls.Add(this.btn_edit);
            base.Controls.Add(this.btn_add);
            base.Controls.Add(this.label3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "MoBanJianTuForm";
            this.ShowIcon = false;
            this.Text = "模板图形";
            base.FormClosing += this.MoBanJianTuForm_FormClosing;
            base.Resize += this.MoBanJianTuForm_Resize;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
