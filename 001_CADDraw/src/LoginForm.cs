// The sign-in dialog that ShowMuBanLeftForm opens when the automatic sign-in fails. It signs in against the
// maker's server the way Palettes.AutoLogin does; only the server's answer 200 lets it close with OK, and then
// the sign-in is kept (MuBan p1, p2, p4) for the automatic sign-in.
using System;
using System.Drawing;
using System.Windows.Forms;
using CADDraw.MoBan;

namespace CADDraw
{
    public class LoginForm : Form
    {
        private readonly TextBox tbName = new TextBox();
        private readonly TextBox tbCode = new TextBox();

        public LoginForm()
        {
            Text = "登录";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(260, 120);
            Label lbName = new Label { Text = "用户名", Location = new Point(12, 15), AutoSize = true };
            Label lbCode = new Label { Text = "设备号", Location = new Point(12, 45), AutoSize = true };
            tbName.SetBounds(70, 12, 175, 21);
            tbCode.SetBounds(70, 42, 175, 21);
            Button btnOK = new Button { Text = "登录", Location = new Point(89, 80) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(170, 80), DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new System.Windows.Forms.Control[] { lbName, lbCode, tbName, tbCode, btnOK, btnCancel });
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            HttpSendWebMan.Name = tbName.Text.Trim();
            HttpSendWebMan.MCode = tbCode.Text.Trim();
            ResponseEntity response = null;
            try
            {
                response = new HttpSendWebMan(MuBan.xU.ibnnlmtQUS(14210)).AutoHandle(MuBan.xU.ibnnlmtQUS(14222), MuBan.IPV4);
            }
            catch (Exception)
            {
            }
            if (response == null || response.Code != 200)
            {
                MessageBox.Show(response == null ? "无法连接服务器,登录失败!" : response.Message, "登录");
                return;
            }
            MuBan.Tag = response.Tag;
            MuBan.Current.p1 = MuBan.zfjm1(HttpSendWebMan.Name);
            MuBan.Current.p2 = MuBan.zfjm1(HttpSendWebMan.MCode);
            MuBan.Current.p4 = MuBan.zfjm1(MuBan.IPV4);
            DialogResult = DialogResult.OK;
        }
    }
}
