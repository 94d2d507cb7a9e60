// The wall horizontal-bar block's attribute dialog that SX opens (like FenBuJin_Attribute): number and
// text height of the block, written back to the block, its number text and its XData.
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using CADDraw.Shape;
using CADDraw.Tool;

namespace CADDraw.Forms
{
    public class SPJ_Attribute : Form
    {
        public Q_SPJ mSpj;

        private readonly TextBox tbNumber = new TextBox();
        private readonly TextBox tbZG = new TextBox();

        public SPJ_Attribute()
        {
            Text = "墙水平筋属性";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(246, 110);
            Label lbNumber = new Label { Text = "编号", Location = new Point(20, 17), AutoSize = true };
            Label lbZG = new Label { Text = "字高", Location = new Point(20, 44), AutoSize = true };
            tbNumber.SetBounds(70, 14, 150, 21);
            tbZG.SetBounds(70, 41, 150, 21);
            Button btnOK = new Button { Text = "确定", Location = new Point(70, 75), Size = new Size(70, 25) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(150, 75), Size = new Size(70, 25), DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new System.Windows.Forms.Control[] { lbNumber, lbZG, tbNumber, tbZG, btnOK, btnCancel });
            Load += (s, e) => { tbNumber.Text = mSpj.Number; tbZG.Text = mSpj.ZG; };
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            bool zgChanged = tbZG.Text != mSpj.ZG;
            mSpj.Number = tbNumber.Text;
            mSpj.ZG = tbZG.Text;
            using (Transaction tr = Tools.WorkingTransaction())
            {
                mSpj.UpdateTextAndColor(tr, mSpj.Number, -2);
                mSpj.UpdateXData(tr);
                tr.Commit();
            }
            if (zgChanged) mSpj.ApplyZG(mSpj.ZG);
            DialogResult = DialogResult.OK;
        }
    }
}
