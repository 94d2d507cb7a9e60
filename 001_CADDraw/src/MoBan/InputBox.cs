/*
 * Shows a small modal text-entry dialog and returns what the user typed once it closes. The static
 * ShowInputBox overloads build a fresh form, overwrite the designer's title, prompt and default
 * text only with non-blank arguments, show it modally, and read the text box back after it closes.
 * Enter and the OK-side button close the form and keep the text. Escape and the other button clear
 * the text first, so the caller gets an empty string.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using D3ENB2lwbSuHcUJqGS;

namespace CADDraw.MoBan
{

    public class InputBox : Form
    {
        private System.Windows.Forms.Label lblPrompt;

        private System.Windows.Forms.TextBox txtInput;

        private System.Windows.Forms.Button btnYes;

        private System.Windows.Forms.Button btnNo;
        private Container components;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputBox()
        {
            this.InitializeComponent();
            // Keeps the dialog above non-topmost windows so it is not hidden behind the window
            // that opened it.
            this.TopMost = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Each loop body ends in break, so it runs at most once and works as an if: components
            // are disposed only on explicit disposal, and the base form is always disposed.
            while (disposing)
            {
                while (this.components != null)
                {
                    this.components.Dispose();
                    break;
                }
                break;
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.lblPrompt = new System.Windows.Forms.Label();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            base.SuspendLayout();
            this.lblPrompt.BackColor = SystemColors.ButtonFace;
            this.lblPrompt.FlatStyle = FlatStyle.System;
            this.lblPrompt.Font = new Font(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42608), 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lblPrompt.ForeColor = Color.Gray;
            this.lblPrompt.Location = new Point(20, 12);
            this.lblPrompt.Name = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42616);
            this.lblPrompt.Size = new Size(250, 49);
            this.lblPrompt.TabIndex = 1;
            this.lblPrompt.Text = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42640);
            this.lblPrompt.TextAlign = ContentAlignment.MiddleLeft;
            this.txtInput.Location = new Point(20, 35);
            this.txtInput.Name = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42678);
            this.txtInput.Size = new Size(260, 21);
            this.txtInput.TabIndex = 2;
            this.txtInput.KeyDown += new KeyEventHandler(this.txtInput_KeyDown);
            this.btnYes.Location = new Point(60, 65);
            this.btnYes.Name = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42706);
            this.btnYes.Size = new Size(70, 23);
            this.btnYes.TabIndex = 3;
            this.btnYes.Text = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42734);
            this.btnYes.UseVisualStyleBackColor = true;
            this.btnYes.Click += new EventHandler(this.btnYes_Click);
            this.btnNo.Location = new Point(170, 65);
            this.btnNo.Name = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42744);
            this.btnNo.Size = new Size(70, 23);
            this.btnNo.TabIndex = 4;
            this.btnNo.Text = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42768);
            this.btnNo.UseVisualStyleBackColor = true;
            this.btnNo.Click += new EventHandler(this.btnNo_Click);
            this.AutoScaleBaseSize = new Size(6, 14);
            this.ClientSize = new Size(300, 100);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.lblPrompt);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42778);
            this.Text = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(42798);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
        
        /// <summary>
        /// Enter goes through the same path as the first button and keeps the text; Escape goes
        /// through the second button and clears it; other keys fall through to normal text editing.
        /// </summary>
        private void txtInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.btnYes_Click(sender, e);
                return;
            }
            while (e.KeyCode == Keys.Escape)
            {
                this.btnNo_Click(sender, e);
                break;
            }
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            // The text is cleared before Close because the static callers read txtInput.Text after
            // ShowDialog returns, so a cancelled dialog yields an empty string, the same as an
            // empty entry.
            this.txtInput.Text = string.Empty;
            this.Close();
        }
        
        /// <summary>
        /// Places the dialog at the given screen coordinates. A title, prompt or default that is
        /// empty or only whitespace leaves the designer value in place; a null argument throws
        /// NullReferenceException at Trim.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ShowInputBox(int Left, int Top, string Title, string Prompt, string DefaultResponse)
        {
            InputBox inputBox = new InputBox();
            while (Title.Trim() != string.Empty)
            {
                inputBox.Text = Title;
                break;
            }
            while (Prompt.Trim() != string.Empty)
            {
                inputBox.lblPrompt.Text = Prompt;
                break;
            }
            while (DefaultResponse.Trim() != string.Empty)
            {
                inputBox.txtInput.Text = DefaultResponse;
                break;
            }
            // Manual start position is needed, or the form ignores Left and Top when it is shown.
            inputBox.StartPosition = FormStartPosition.Manual;
            inputBox.Left = Left;
            inputBox.Top = Top;
            // ShowDialog blocks until the form closes, and the form object stays readable
            // afterwards. Closing with the title-bar button skips both click handlers, so whatever
            // text is in the box is returned.
            inputBox.ShowDialog();
            return inputBox.txtInput.Text;
        }

        /// <summary>
        /// Same as the coordinate overload, but lets the caller pick a FormStartPosition instead of
        /// an exact location.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ShowInputBox(FormStartPosition Position, string Title, string Prompt, string DefaultResponse)
        {
            InputBox inputBox = new InputBox();
            inputBox.StartPosition = Position;
            while (Title.Trim() != string.Empty)
            {
                inputBox.Text = Title;
                break;
            }
            while (Prompt.Trim() != string.Empty)
            {
                inputBox.lblPrompt.Text = Prompt;
                break;
            }
            while (DefaultResponse.Trim() != string.Empty)
            {
                inputBox.txtInput.Text = DefaultResponse;
                break;
            }
            inputBox.ShowDialog();
            return inputBox.txtInput.Text;
        }

        /// <summary>
        /// The remaining overloads centre the dialog on screen and pass empty strings, which the
        /// blank checks treat as keeping the designer defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ShowInputBox()
        {
            return InputBox.ShowInputBox(FormStartPosition.CenterScreen, string.Empty, string.Empty, string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ShowInputBox(string Title)
        {
            return InputBox.ShowInputBox(FormStartPosition.CenterScreen, Title, string.Empty, string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ShowInputBox(string Title, string Prompt)
        {
            return InputBox.ShowInputBox(FormStartPosition.CenterScreen, Title, Prompt, string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ShowInputBox(string Title, string Prompt, string DefaultResponse)
        {
            return InputBox.ShowInputBox(FormStartPosition.CenterScreen, Title, Prompt, DefaultResponse);
        }
    }
}
