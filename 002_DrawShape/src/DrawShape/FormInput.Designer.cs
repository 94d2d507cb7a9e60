namespace DrawShape
{
    partial class FormInput
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txbFormula;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tsBtnOK;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txbFormula = new System.Windows.Forms.TextBox();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsBtnOK = new System.Windows.Forms.ToolStripButton();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // txbFormula
            // 
            this.txbFormula.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txbFormula.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txbFormula.Location = new System.Drawing.Point(12, 41);
            this.txbFormula.Name = "txbFormula";
            this.txbFormula.Size = new System.Drawing.Size(313, 26);
            this.txbFormula.TabIndex = 0;
            this.txbFormula.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.tsBtnOK });
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(337, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip";
            // 
            // tsBtnOK
            // 
            this.tsBtnOK.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBtnOK.Image = DrawShape.Properties.Resources.LoadBitmap20();
            this.tsBtnOK.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnOK.Name = "tsBtnOK";
            this.tsBtnOK.Size = new System.Drawing.Size(23, 22);
            this.tsBtnOK.Text = "OK";
            this.tsBtnOK.Click += new System.EventHandler(this.tsBtnOKClick);
            // 
            // FormInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(337, 82);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.txbFormula);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormInput";
            this.ShowIcon = false;
            this.Text = "Formula";
            this.Load += new System.EventHandler(this.FormInput_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
