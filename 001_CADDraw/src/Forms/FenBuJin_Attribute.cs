/*
 * A dialog for editing a Ban_FenBuJin's BianHao, GangJinZhiJu, ChangDu, GenShu and WanGou, then
 * rewriting the label text built from them. Load copies the object's values into the boxes.
 * ApplyValues writes edited boxes back and rebuilds PeiLiaoText. The sync button applies the
 * values and also rewrites other TEXT entities the user picks. The OK button applies the values
 * and calls BuildText. FigureType 15 and 16 choose the label format, and only 16 shows and uses
 * WanGou.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CADDraw.Forms
{
	public class FenBuJin_Attribute : Form
	{
		public Ban_FenBuJin fbj;

		private string savedSpacing;

		private string savedQuantity;

		private IContainer components;

		private Label label1;

		private TextBox textBox1;

		private Label label2;

		private TextBox textBox2;

		private Label label3;

		private TextBox textBox3;

		private TextBox textBox4;

		private Label label4;

		private Button button1;

		private Button button2;

		private Button button3;

		private Label label5;

		private TextBox textBox5;

		public FenBuJin_Attribute(Ban_FenBuJin fbj_)
		{
			savedSpacing = "";
			savedQuantity = "";
			fbj = fbj_;
			InitializeComponent();
		}

		/// <summary>
		/// If the selection is cancelled, ApplyValues is never reached, so edits in the boxes are
		/// not written to fbj.
		/// </summary>
		private void button1_Click(object a, EventArgs b)
		{
			if (fbj == null)
			{
				return;
			}
			PromptSelectionOptions val = new PromptSelectionOptions();
			if (fbj.FigureType == 15)
			{
				val.MessageForAdding = "选择要同步的分布筋文字";
			}
			else if (fbj.FigureType == 16)
			{
				val.MessageForAdding = "选择要同步的温度筋文字";
			}
			PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(val, Tools.SelFilter("TEXT"));
			if (selection.Status != PromptStatus.OK)
			{
				return;
			}
			ApplyValues();
			SelectionSet value = selection.Value;
			Transaction val2 = Tools.WorkingTransaction();
			try
			{
				for (int i = 0; i < value.Count; i = i + 1)
				{
					// Non-text picks are skipped. A text is rewritten only when it carries this
					// app's xdata and the item at index 1 equals fbj.FigureType.
					if (!(val2.GetObject(value[i].ObjectId, OpenMode.ForWrite) is DBText dBText))
					{
						continue;
					}
					ResultBuffer xDataForApplication = dBText.GetXDataForApplication(AutoDraw.AppName);
					if (xDataForApplication != null && (short)xDataForApplication.AsArray()[1].Value == fbj.FigureType)
					{
						if (fbj.FigureType == 15)
						{
							dBText.TextString = fbj.BianHao + "分" + fbj.ChangDu.ToString() + "×" + fbj.GenShu.ToString() + "根" + fbj.GangJinZhiJu.ToString();
						}
						else if (fbj.FigureType == 16)
						{
							dBText.TextString = fbj.BianHao + "温" + fbj.ChangDu.ToString() + "×" + fbj.GenShu.ToString() + "根" + fbj.GangJinZhiJu.ToString() + " " + fbj.WanGou;
						}
					}
				}
				// The commit comes before DialogResult. If any step throws, the finally block
				// disposes the transaction uncommitted, so no picked text changes.
				val2.Commit();
				DialogResult = DialogResult.OK;
			}
			finally
			{
				if (val2 != null)
				{
					val2.Dispose();
				}
			}
		}

		/// <summary>
		/// Each field is assigned only when the box differs from the value's current string form.
		/// int.Parse throws for ChangDu or GenShu text that is not an int, including digit strings
		/// beyond int range.
		/// </summary>
		private void ApplyValues()
		{
			if (fbj.BianHao != textBox1.Text)
			{
				fbj.BianHao = textBox1.Text;
			}
			if (fbj.GangJinZhiJu.ToString() != textBox2.Text)
			{
				fbj.GangJinZhiJu = new GangJinS(textBox2.Text);
			}
			if (fbj.ChangDu.ToString() != textBox3.Text)
			{
				fbj.ChangDu = int.Parse(textBox3.Text);
			}
			if (fbj.GenShu.ToString() != textBox4.Text)
			{
				fbj.GenShu = int.Parse(textBox4.Text);
			}
			if (fbj.WanGou != textBox5.Text)
			{
				fbj.WanGou = textBox5.Text;
			}
			// For example, BianHao "A", ChangDu 3000 and GenShu 5 give "A分3000×5根" followed by
			// GangJinZhiJu's string; type 16 appends a space and WanGou.
			if (fbj.FigureType == 15)
			{
				fbj.PeiLiaoText.TextString = fbj.BianHao + "分" + fbj.ChangDu.ToString() + "×" + fbj.GenShu.ToString() + "根" + fbj.GangJinZhiJu.ToString();
			}
			else if (fbj.FigureType == 16)
			{
				fbj.PeiLiaoText.TextString = fbj.BianHao + "温" + fbj.ChangDu.ToString() + "×" + fbj.GenShu.ToString() + "根" + fbj.GangJinZhiJu.ToString() + " " + fbj.WanGou;
			}
		}

		private void button2_Click(object a, EventArgs b)
		{
			ApplyValues();
			// Any FigureType other than 15 passes "温" to BuildText.
			fbj.BuildText(fbj.FigureType != 15 ? "温" : "分", -1);
			DialogResult = DialogResult.OK;
		}

		private void button3_Click(object a, EventArgs b)
		{
			Close();
		}

		private void FenBuJin_Attribute_Load(object a, EventArgs b)
		{
			textBox1.Text = fbj.BianHao;
			textBox4.Text = fbj.GenShu.ToString();
			savedQuantity = textBox4.Text;
			textBox2.Text = fbj.GangJinZhiJu.ToString();
			textBox3.Text = fbj.ChangDu.ToString();
			savedSpacing = textBox3.Text;
			textBox5.Text = fbj.WanGou;
			// The WanGou box and its label are hidden unless FigureType is 16.
			textBox5.Visible = false;
			label5.Visible = false;
			if (fbj.FigureType == 16)
			{
				Text = "温度筋属性";
				textBox5.Visible = true;
				label5.Visible = true;
			}
		}

		/// <summary>
		/// Runs when focus leaves the box. Text that is not all digits reverts to the value saved
		/// at load or at the last click.
		/// </summary>
		private void textBox3_Validated(object a, EventArgs b)
		{
			if (!Regex.IsMatch(textBox3.Text, "^\\d+$"))
			{
				textBox3.Text = savedSpacing;
			}
		}

		private void textBox3_Click(object a, EventArgs b)
		{
			savedSpacing = textBox3.Text;
		}

		/// <summary>
		/// Records the box text on click, so a later invalid entry can revert to it.
		/// </summary>
		private void textBox4_Click(object a, EventArgs b)
		{
			savedQuantity = textBox4.Text;
		}

		private void textBox4_Validated(object a, EventArgs b)
		{
			if (!Regex.IsMatch(textBox4.Text, "^\\d+$"))
			{
				textBox4.Text = savedQuantity;
			}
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FenBuJin_Attribute));
			label1 = new Label();
			textBox1 = new TextBox();
			label2 = new Label();
			textBox2 = new TextBox();
			label3 = new Label();
			textBox3 = new TextBox();
			textBox4 = new TextBox();
			label4 = new Label();
			button1 = new Button();
			button2 = new Button();
			button3 = new Button();
			label5 = new Label();
			textBox5 = new TextBox();
			SuspendLayout();
			label1.AutoSize = true;
			label1.Location = new Point(27, 47);
			label1.Name = "";
			label1.Size = new Size(53, 12);
			label1.TabIndex = 0;
			label1.Text = "配筋";
			textBox1.Location = new Point(70, 17);
			textBox1.Name = "";
			textBox1.Size = new Size(100, 21);
			textBox1.TabIndex = 1;
			label2.AutoSize = true;
			label2.Location = new Point(27, 20);
			label2.Name = "";
			label2.Size = new Size(29, 12);
			label2.TabIndex = 2;
			label2.Text = "编号";
			textBox2.Location = new Point(70, 44);
			textBox2.Name = "";
			textBox2.Size = new Size(100, 21);
			textBox2.TabIndex = 3;
			label3.AutoSize = true;
			label3.Location = new Point(27, 74);
			label3.Name = "";
			label3.Size = new Size(29, 12);
			label3.TabIndex = 4;
			label3.Text = "长度";
			textBox3.Location = new Point(70, 71);
			textBox3.Name = "";
			textBox3.Size = new Size(100, 21);
			textBox3.TabIndex = 5;
			textBox3.Click += textBox3_Click;
			textBox3.Validated += textBox3_Validated;
			textBox4.Location = new Point(70, 98);
			textBox4.Name = "";
			textBox4.Size = new Size(100, 21);
			textBox4.TabIndex = 6;
			textBox4.Click += textBox4_Click;
			textBox4.Validated += textBox4_Validated;
			label4.AutoSize = true;
			label4.Location = new Point(27, 101);
			label4.Name = "";
			label4.Size = new Size(29, 12);
			label4.TabIndex = 7;
			label4.Text = "根数";
			button1.Location = new Point(29, 156);
			button1.Name = "";
			button1.Size = new Size(55, 25);
			button1.TabIndex = 8;
			button1.Text = "同步";
			button1.UseVisualStyleBackColor = false;
			button1.Click += button1_Click;
			button2.Location = new Point(89, 156);
			button2.Name = "";
			button2.Size = new Size(55, 25);
			button2.TabIndex = 9;
			button2.Text = "确定";
			button2.UseVisualStyleBackColor = false;
			button2.Click += button2_Click;
			button3.Location = new Point(149, 156);
			button3.Name = "";
			button3.Size = new Size(55, 25);
			button3.TabIndex = 10;
			button3.Text = "取消";
			button3.UseVisualStyleBackColor = false;
			button3.Click += button3_Click;
			label5.AutoSize = true;
			label5.Location = new Point(27, 128);
			label5.Name = "";
			label5.Size = new Size(29, 12);
			label5.TabIndex = 12;
			label5.Text = "弯钩";
			textBox5.Location = new Point(70, 125);
			textBox5.Name = "";
			textBox5.Size = new Size(100, 21);
			textBox5.TabIndex = 11;
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new Size(246, 213);
			Controls.Add(label5);
			Controls.Add(textBox5);
			Controls.Add(button3);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(label4);
			Controls.Add(textBox4);
			Controls.Add(textBox3);
			Controls.Add(textBox2);
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(textBox1);
			Controls.Add(label1);
			Icon = (Icon)resources.GetObject("");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "分布筋属性";
			Load += FenBuJin_Attribute_Load;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
