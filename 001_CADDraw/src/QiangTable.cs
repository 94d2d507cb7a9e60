// The wall table (墙身表, like BanTable and ChengTaiTable): one row a wall number, with the values the wall
// commands read from EQiangMenu.QiangBiaoData (墙厚 [1], 水平分布筋 [2], 垂直分布筋 [3], 拉筋 [4], 标高 [5],
// 下插 [6], 上接 [7]); saving writes them back and keeps them in the settings file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CADDraw.Attributes;
using CADDraw.Tool;

namespace CADDraw
{
    public class QiangTable : Form
    {
        private static readonly string[] headers = { "编号", "墙厚", "水平分布筋", "垂直分布筋", "拉筋", "标高", "下插", "上接" };
        private readonly DataGridView dgv = new DataGridView();

        public QiangTable()
        {
            Text = "墙身表";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(640, 360);
            dgv.SetBounds(8, 8, 624, 310);
            dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            foreach (string header in headers) dgv.Columns.Add(header, header);
            Button btnSave = new Button { Text = "保存", Location = new Point(476, 327), Size = new Size(75, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button btnClose = new Button { Text = "关闭", Location = new Point(557, 327), Size = new Size(75, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            btnSave.Click += btnSave_Click;
            CancelButton = btnClose;
            Controls.AddRange(new System.Windows.Forms.Control[] { dgv, btnSave, btnClose });
            Load += (s, e) => ReadData();
        }

        private void ReadData()
        {
            dgv.Rows.Clear();
            foreach (KeyValuePair<string, string[]> item in EQiangMenu.Current.QiangBiaoData.OrderBy(p => p.Key))
            {
                int r = dgv.Rows.Add();
                for (int j = 0; j < headers.Length && j < item.Value.Length; j++) dgv[j, r].Value = item.Value[j];
                dgv[0, r].Value = item.Key;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Dictionary<string, string[]> data = new Dictionary<string, string[]>();
            for (int row = 0; row < dgv.RowCount - 1; row++)
            {
                string[] values = new string[headers.Length];
                for (int col = 0; col < values.Length; col++) values[col] = (dgv[col, row].Value ?? "").ToString().Trim();
                if (values[0].Length == 0) continue;
                if (!int.TryParse(values[1], out _))
                {
                    MessageBox.Show("墙厚须为整数! 编号：" + values[0]);
                    return;
                }
                data[values[0]] = values;
            }
            EQiangMenu.Current.QiangBiaoData = data;
            Tools.SaveSettings();
            ReadData();
        }
    }

    // The options of the wall material export (QiangJiSuan.ETL): wall thickness, the second line's value,
    // whether the upper splice bars are listed and whether lengths are deducted.
    public class QiangExport
    {
        public string Text1 = "";
        public string Text2 = "";
        public bool SJGJ;
        public bool IsKouJian;
    }
}
