// The wall vertical bar's attribute dialog that SX opens (like FenBuJin_Attribute): its label values,
// written back to the bar's XData.
using System;
using System.Drawing;
using System.Windows.Forms;
using CADDraw.Shape;

namespace CADDraw.Forms
{
    public class LJ_Attribute : Form
    {
        public Q_LiJin mlijin;

        private static readonly string[] labels = { "编号", "配筋", "起步距", "下插", "上接", "下插长度", "接头长度", "备注", "字高" };
        private readonly TextBox[] boxes = new TextBox[labels.Length];

        public LJ_Attribute()
        {
            Text = "墙立筋属性";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(266, 27 * labels.Length + 50);
            for (int i = 0; i < labels.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(15, 17 + 27 * i), AutoSize = true });
                boxes[i] = new TextBox();
                boxes[i].SetBounds(90, 14 + 27 * i, 160, 21);
                Controls.Add(boxes[i]);
            }
            Button btnOK = new Button { Text = "确定", Location = new Point(90, 27 * labels.Length + 15), Size = new Size(70, 25) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(170, 27 * labels.Length + 15), Size = new Size(70, 25), DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Load += LJ_Attribute_Load;
        }

        private void LJ_Attribute_Load(object sender, EventArgs e)
        {
            string[] values = { mlijin.BH, mlijin.PJ, mlijin.Qbj, mlijin.XiaCha, mlijin.ShangJie, mlijin.XCCD.ToString(), mlijin.Jtcd, mlijin.BZ, mlijin.ZG };
            for (int i = 0; i < values.Length; i++) boxes[i].Text = values[i];
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!int.TryParse(boxes[5].Text, out int xccd))
            {
                MessageBox.Show("下插长度须为整数!");
                return;
            }
            mlijin.BH = boxes[0].Text;
            mlijin.PJ = boxes[1].Text;
            mlijin.Qbj = boxes[2].Text;
            mlijin.XiaCha = boxes[3].Text;
            mlijin.ShangJie = boxes[4].Text;
            mlijin.XCCD = xccd;
            mlijin.Jtcd = boxes[6].Text;
            mlijin.BZ = boxes[7].Text;
            mlijin.ZG = boxes[8].Text;
            mlijin.GetLiJin(-2);
            DialogResult = DialogResult.OK;
        }
    }
}
