/*
 * Builds the left-hand folder tree of the material table from a directory on disk and keeps tree
 * check marks consistent. GetAcadPath scans the directory at MuBan.Current.Lb_path1 through
 * GetDataTablePath into a DataTable, one row per folder or file found, each column holding one
 * path level. CaiLiaoBiaoForm_Load turns those rows into nested TreeNodes keyed by their
 * backslash-joined path. Checking a node pushes its state down to every descendant, guarded by the
 * shared firstLoad flag so the recursive Checked changes do not re-enter the handler.
 */
using System.Windows.Forms;

namespace CADDraw.MoBan
{
	public partial class CaiLiaoBiaoForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Fills rootNodes in three passes, one per column, so every first-level node exists before
        /// second-level nodes are looked up under it, and likewise for the third level. Example row
        /// ("Pipe","Steel","a.mnu"): pass 0 adds "Pipe" named "Pipe"; pass 1 adds "Steel" named
        /// "Pipe\Steel" under it; pass 2 descends through both and adds "a.mnu" named
        /// "Pipe\Steel\a.mnu" with images 4 and 5.
        /// </summary>
        void CaiLiaoBiaoForm_Load(System.Data.DataTable table, TreeNodeCollection rootNodes)
        {
            for (int arr = 0; arr < 3; arr++)
            {
                for (int n = 0; n < table.Rows.Count; n++)
                {
                    TreeNodeCollection nodes = rootNodes;
                    System.Data.DataRow dataRow = table.Rows[n];
                    if (!(dataRow[arr] is System.DBNull))
                    {
                        string text = (string)dataRow[arr];
                        string text2 = (string)dataRow[0];
                        // Walks down from the root by node name, extending the key by one path
                        // segment per level; the parent node must already exist, because the
                        // collection's name indexer yields no node for a missing key.
                        for (int i = 1; i <= arr; i++)
                        {
                            nodes = nodes[text2].Nodes;
                            text2 = text2 + "\\" + (string)dataRow[i];
                        }
                        // Many rows share their leading columns, so this check keeps one node per
                        // path.
                        if (!nodes.ContainsKey(text2))
                        {
                            // Lisp entries show their name cut at the first ".lsp" and use images
                            // 6 and 7, while the node Name keeps the full key with the extension.
                            if (text.Contains(".lsp"))
                            {
                                text = text.Split(new string[]
                                {
                                ".lsp"
                                }, System.StringSplitOptions.RemoveEmptyEntries)[0];
                                TreeNode treeNode = new TreeNode();
                                treeNode.Text = text;
                                treeNode.Name = text2;
                                treeNode.ToolTipText = text;
                                treeNode.Expand();
                                treeNode.ImageIndex = 6;
                                treeNode.SelectedImageIndex = 7;
                                nodes.Add(treeNode);
                            }
                            else
                            {
                                TreeNode treeNode2 = new TreeNode();
                                treeNode2.Text = text;
                                treeNode2.Name = text2;
                                treeNode2.ToolTipText = text;
                                treeNode2.Expand();
                                // Each depth gets its own image pair: 0/1 for the first level, 2/3
                                // for the second, 4/5 for the third.
                                treeNode2.ImageIndex = arr * 2;
                                treeNode2.SelectedImageIndex = arr * 2 + 1;
                                nodes.Add(treeNode2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only two folder levels below Lb_path1 are read; the root is passed at depth -1 so that
        /// the first call works at depth 0.
        /// </summary>
        System.Data.DataTable GetAcadPath()
        {
            System.IO.DirectoryInfo fileInfo = new System.IO.DirectoryInfo(MuBan.Current.Lb_path1);
            System.Data.DataTable dataTable = new System.Data.DataTable();
            dataTable.Columns.Add("TU", System.Type.GetType("System.String"));
            dataTable.Columns.Add("SheBei", System.Type.GetType("System.String"));
            dataTable.Columns.Add("GuanDao", System.Type.GetType("System.String"));
            dataTable.Columns.Add("LSP", System.Type.GetType("System.String"));
            GetDataTablePath(ref dataTable, fileInfo, -1);
            return dataTable;
        }

        void GetDataTablePath(ref System.Data.DataTable dt, System.IO.DirectoryInfo di, int count)
        {
            // count becomes the depth of di below the root: 0 for the root itself, 1 for its
            // direct subfolders.
            count++;
            System.IO.DirectoryInfo[] directories = di.GetDirectories();
            // A folder with no subfolders yields a row of its own and its ancestors' names, filled
            // from column count-1 back to column 0; for the root, count is 0 and the row stays
            // empty, and for a leaf first-level folder only column 0 is set, which can repeat a
            // row already added by the loop below.
            if (directories.Length == 0)
            {
                System.Data.DataRow dataRow = dt.NewRow();
                System.IO.DirectoryInfo directoryInfo = di;
                for (int i = 0; i < count; i++)
                {
                    dataRow[count - 1 - i] = directoryInfo.Name;
                    directoryInfo = directoryInfo.Parent;
                }
                dt.Rows.Add(dataRow);
            }
            else
            {
                for (int j = 0; j < directories.Length; j++)
                {
                    System.IO.DirectoryInfo directoryInfo2 = directories[j];
                    // At depth 0 each subfolder gives one row per .lsp file in it, or one row with
                    // only the folder name if it has none, and is then scanned one level deeper.
                    if (count == 0)
                    {
                        string name = directoryInfo2.Name;
                        System.IO.FileInfo[] files = directoryInfo2.GetFiles("*.lsp");
                        if (files.Length == 0)
                        {
                            System.Data.DataRow dataRow2 = dt.NewRow();
                            dataRow2[0] = name;
                            dt.Rows.Add(dataRow2);
                        }
                        else
                        {
                            for (int k = 0; k < files.Length; k++)
                            {
                                // Keeps only names ending in ".lsp" in any letter case.
                                if (files[k].Name.ToLower().EndsWith(".lsp"))
                                {
                                    System.Data.DataRow dataRow3 = dt.NewRow();
                                    dataRow3[0] = name;
                                    dataRow3[1] = files[k].Name;
                                    dt.Rows.Add(dataRow3);
                                }
                            }
                        }
                        GetDataTablePath(ref dt, directories[j], count);
                    }
                    else if (count == 1)
                    {
                        string name2 = directoryInfo2.Parent.Name;
                        string name3 = directoryInfo2.Name;
                        System.IO.FileInfo[] files2 = directoryInfo2.GetFiles("*.mnu");
                        if (files2.Length == 0)
                        {
                            System.Data.DataRow dataRow4 = dt.NewRow();
                            dataRow4[0] = name2;
                            dataRow4[1] = name3;
                            dt.Rows.Add(dataRow4);
                        }
                        else
                        {
                            for (int l = 0; l < files2.Length; l++)
                            {
                                if (files2[l].Name.ToLower().EndsWith(".mnu"))
                                {
                                    System.Data.DataRow dataRow5 = dt.NewRow();
                                    dataRow5[0] = name2;
                                    dataRow5[1] = name3;
                                    dataRow5[2] = files2[l].Name;
                                    dt.Rows.Add(dataRow5);
                                }
                            }
                        }
                    }
                }
            }
        }

        void BaogaonBiao_FromTreeviewAfterCheck(object sender, TreeViewEventArgs e)
        {   
            // firstLoad is cleared while children are updated because each Checked assignment
            // raises AfterCheck again; those nested calls return here at once, and the flag is set
            // back afterwards.
            if (!this.firstLoad)
            {
                return;
            }
            this.firstLoad = false;
            SetChildNodeCheckedState(e.Node, e.Node.Checked);
            this.firstLoad = true;
        }

        /// <summary>
        /// Recurses depth-first and gives every descendant of parentNode the same check state.
        /// </summary>
        void SetChildNodeCheckedState(TreeNode parentNode, bool isChecked)
        {
            System.Collections.IEnumerator enumerator = parentNode.Nodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    TreeNode treeNode = (TreeNode)enumerator.Current;
                    treeNode.Checked = isChecked;
                    if (treeNode.Nodes.Count > 0)
                    {
                        this.SetChildNodeCheckedState(treeNode, isChecked);
                    }
                }
            }
            finally
            {
                // Disposes the enumerator if it supports disposal, as a foreach loop would.
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        private void treeView1_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Lets the control draw every node in its usual way.
            e.DrawDefault = true;
        }

        protected override void Dispose(bool disposing)
        {
            // imageList1 was created inside components, so disposing the container releases that
            // list as well.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
	}
}
