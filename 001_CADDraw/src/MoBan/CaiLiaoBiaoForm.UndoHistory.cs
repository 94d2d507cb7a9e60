using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace CADDraw.MoBan
{
    // Members the other CaiLiaoBiaoForm files call and no file holds, written from their callers.
    public partial class CaiLiaoBiaoForm
    {
        // the table title shown when no table is open (as the other files write it)
        private const string DefaultLibraryText = "未命名";
        // "插入表格": the formwork statistics command that draws the panels into the drawing
        private const string InsertTableCommand = "EJMBTJMB ";

        // undo steps: every edit keeps the table's text (Convert_Table); historyList holds them, undoStack the undone ones
        private void SaveTemp()
        {
            historyList.Add(Convert_Table(dataGridView1));
            undoStack.Clear();
        }

        private void DeleteTemp()
        {
            historyList.Clear();
            undoStack.Clear();
        }

        private void Undos()
        {
            if (historyList.Count < 2) return;
            undoStack.Push(historyList[historyList.Count - 1]);
            historyList.RemoveAt(historyList.Count - 1);
            LoadTemp((string)historyList[historyList.Count - 1]);
        }

        private void Rework_()
        {
            if (undoStack.Count == 0) return;
            string table = (string)undoStack.Pop();
            historyList.Add(table);
            LoadTemp(table);
        }

        private void LoadTemp(string table)
        {
            isLoaded = false;
            dataGridView1.Rows.Clear();
            convertToDataGrid(table);
            isLoaded = true;
            MuBan.Current.Lb_save = true;
            saveButton.Enabled = true;
        }

        // the grid's rows (without the new-row line) as a table with the grid's column names
        public static DataTable DataGridViewToDataTable(DataGridView dgv)
        {
            DataTable dt = new DataTable();
            for (int i = 0; i < dgv.ColumnCount; i++)
            {
                dt.Columns.Add(dgv.Columns[i].Name);
            }
            for (int r = 0; r < dgv.RowCount; r++)
            {
                if (dgv.Rows[r].IsNewRow) continue;
                DataRow row = dt.NewRow();
                for (int i = 0; i < dgv.ColumnCount; i++)
                {
                    row[i] = dgv[i, r].Value + "";
                }
                dt.Rows.Add(row);
            }
            return dt;
        }

        // a saved table file (MB_Table, its Biao the grid as JSON rows) as a DataTable; empty when the file is missing
        private DataTable XmlToDataTable_mb(string path)
        {
            DataTable dt = new DataTable();
            if (!File.Exists(path)) return dt;
            MB_Table tb = MB_Table.XmlDeserializeTable(path);
            if (tb.Biao.Length < 3) return dt;
            JavaScriptSerializer jsc = new JavaScriptSerializer();
            jsc.MaxJsonLength = int.MaxValue;
            List<string[]> list = jsc.Deserialize<List<string[]>>(tb.Biao);
            foreach (string name in list[0])
            {
                dt.Columns.Add(name);
            }
            for (int r = 1; r < list.Count; r++)
            {
                dt.Rows.Add(list[r]);
            }
            return dt;
        }

        // cuts a long text into lines of at most max characters, at a comma past min where there is one
        private static List<string> WrapText(string text, int min, int max)
        {
            List<string> lines = new List<string>();
            if (max < 1) return lines;
            while (text.Length > max)
            {
                int cut = text.LastIndexOf(',', max - 1);
                cut = cut >= min ? cut + 1 : max;
                lines.Add(text.Substring(0, cut));
                text = text.Substring(cut);
            }
            if (text.Length > 0) lines.Add(text);
            return lines;
        }

        // "统计工程量": the quantities (数量) of the tables under the chosen folder, summed
        private void Statistics(TreeNode node)
        {
            tables = new List<DataTable>();
            nameList = new List<string>();
            pathList = new List<string>();
            keyList = new List<string>();
            CollectTables(node, node.Name);
            float sum = 0f;
            foreach (DataTable dt in tables)
            {
                if (!dt.Columns.Contains("数量")) continue;
                foreach (DataRow row in dt.Rows)
                {
                    sum += Common.TextToNum(row["数量"] + "");
                }
            }
            MessageBox.Show(node.Text + ": " + tables.Count + " 个材料表, 数量合计 " + sum, "统计工程量", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        // "材料表对应楼栋": the copied table (infoTexts, see CopyNode) pasted into each building under the chosen node
        private void MaterialsBindBuildings(TreeNode node)
        {
            string source = infoTexts[1];
            foreach (TreeNode building in node.Nodes.Cast<TreeNode>().ToList())
            {
                infoTexts[1] = source;
                PasteNode(building);
            }
        }

        // the tree's menu after the library path changed: the tree is read again from the new path
        private void contextmenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            RefreshTreeView();
        }
    }
}
