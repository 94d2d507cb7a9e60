/*
 * Shows a given string in a multiline box inside a topmost, screen-centred window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CADDraw.Forms
{
	public class InfoForm : Form
	{
		private string txt_s;

		private IContainer components;

		private TextBox textBox1;

		public InfoForm(string txt)
		{
			txt_s = "";
			InitializeComponent();
			txt_s = txt;
		}

		private void InfoForm_Load(object a, EventArgs b)
		{
			textBox1.Text = txt_s;
			// Clears the selection and puts the caret at the start, so the text is not shown
			// highlighted.
			textBox1.Select(0, 0);
		}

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InfoForm));
			textBox1 = new TextBox();
			SuspendLayout();
			textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			textBox1.Font = new Font("宋体", 10.5f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
			textBox1.Location = new Point(12, 12);
			textBox1.Multiline = true;
			textBox1.Name = "";
			textBox1.Size = new Size(372, 364);
			textBox1.TabIndex = 0;
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(396, 388);
			Controls.Add(textBox1);
			Icon = (Icon)resources.GetObject("");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "";
			ShowIcon = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "说明";
			TopMost = true;
			Load += InfoForm_Load;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
