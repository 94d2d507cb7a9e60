/*
 * Keeps a tree of material-table folders and .mdb template files in step with the folder under
 * MuBan.Current.Lb_path1, and saves the user's ordering of that tree in a text file. Copy and
 * paste duplicate a folder or .mdb file on disk and add matching nodes. BuildNodePath turns a
 * node's chain of texts into a path relative to Lb_path1, writing into the shared selectedPath
 * field, so each caller clears that field first. Drag-and-drop reorders siblings and rewrites the
 * order file through ToDatatable and NodeToTxt. ToTreeView reads that file back to sort the rows
 * it passes to CaiLiaoBiaoForm_Load, and ToExcel_ exports the templates under the selected node to
 * a timestamped .xls file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace CADDraw.MoBan
{
	public partial class CaiLiaoBiaoForm : Form
	{
		/// <summary>
		/// Records the copy source in infoTexts for PasteNode: [0] source level, [1] full path
		/// without extension, [2] display text, [3] ".mdb" when a file of that name exists, else
		/// empty, which marks a folder copy.
		/// </summary>
		private void CopyNode(TreeNode node)
		{
			this.selectedPath = "";
			this.BuildNodePath(this.treeView1, node);
			this.infoTexts[0] = node.Level.ToString();
			this.infoTexts[1] = MuBan.Current.Lb_path1 + this.selectedPath;
			this.infoTexts[2] = node.Text;
			this.infoTexts[3] = (File.Exists(MuBan.Current.Lb_path1 + this.selectedPath + ".mdb") ? ".mdb" : "");
			// Pending grid edits are written out before the copy, so the source file on disk holds
			// the latest data.
			if (MuBan.Current.Lb_save)
			{
				this.SaveTable("");
				MuBan.Current.Lb_save = false;
				this.saveButton.Enabled = false;
			}
		}

		/// <summary>
		/// Pastes the source held in infoTexts; a folder may land beside the target or under it,
		/// while an .mdb file always lands in the target's folder.
		/// </summary>
		private void PasteNode(TreeNode node)
		{
			int level = node.Level;
			int num = Common.TextToInt(this.infoTexts[0]);
			// Example: a level-2 source may be pasted onto a level-1 node (as its child) or onto a
			// level-2 node (as its sibling), but not onto level 0 or level 3.
			if (num < level || num > level + 1)
			{
				MessageBox.Show("新建菜单必须在选择菜单的同一级或下一级！");
				return;
			}
			string text = "";
			string text2 = "";
			this.selectedPath = "";
			if (this.infoTexts[3] == "")
			{
				this.BuildNodePath(this.treeView1, node);
				// Sibling paste: keep the parent's path up to and including its last backslash;
				// for a root node LastIndexOf gives -1, so the prefix becomes empty.
				if (num == level)
				{
					int num2 = this.selectedPath.LastIndexOf("\\");
					this.selectedPath = this.selectedPath.Substring(0, num2 + 1);
				}
				else
				{
					this.selectedPath += "\\";
				}
				text = this.GetCopyDirectoryName(MuBan.Current.Lb_path1 + this.selectedPath, this.infoTexts[2]);
				text2 = MuBan.Current.Lb_path1 + this.selectedPath + text;
				this.CopyDir(this.infoTexts[1], text2, "");
			}
			else
			{
				// Files are only pasted under a folder node, so a root target is ignored silently.
				if (level < 1)
				{
					return;
				}
				// A template node stands for a file, so its folder is used as the destination.
				if (node.Name.Contains("NodeMuBan"))
				{
					node = node.Parent;
				}
				this.BuildNodePath(this.treeView1, node);
				text = this.GetCopyFileName(MuBan.Current.Lb_path1 + this.selectedPath + "\\", this.infoTexts[2], this.infoTexts[3]);
				text2 = MuBan.Current.Lb_path1 + this.selectedPath + "\\" + text + this.infoTexts[3];
				File.Copy(this.infoTexts[1] + this.infoTexts[3], text2);
			}
			TreeNode treeNode = new TreeNode();
			treeNode.Text = text;
			treeNode.Name = text2;
			int num3 = node.Level;
			if (this.infoTexts[3] != "")
			{
				// File nodes always use the level-3 image pair, 6 and 7, the same pair
				// AddDirectoryNodes gives .mdb nodes.
				num3 = 3;
			}
			treeNode.ImageIndex = num3 * 2;
			treeNode.SelectedImageIndex = num3 * 2 + 1;
			// A folder pasted as a sibling is attached to the target's parent; a level-0 source
			// always goes to the root collection, because its level check forces a level-0 target.
			if (this.infoTexts[0] != "0" && this.infoTexts[3] == "" && num == level)
			{
				node = node.Parent;
			}
			if (this.infoTexts[0] == "0")
			{
				this.treeView1.Nodes.Add(treeNode);
			}
			else
			{
				node.Nodes.Add(treeNode);
			}
			if (this.infoTexts[3] == "")
			{
				// Fills the new folder node from the copied directory on disk, so its subtree
				// mirrors the copy.
				this.AddDirectoryNodes(treeNode, text2);
			}
			// Clearing the source path marks the copy as used.
			this.infoTexts[1] = "";
		}

		/// <summary>
		/// Appends "副本" at least once, and again while the name is taken: "A" becomes "A副本", or
		/// "A副本副本" if that folder already exists.
		/// </summary>
		private string GetCopyDirectoryName(string path, string name)
		{
			do
			{
				name += "副本";
			}
			while (Directory.Exists(path + name));
			return name;
		}

		/// <summary>
		/// Same scheme as GetCopyDirectoryName, but tests for a file with the given extension.
		/// </summary>
		private string GetCopyFileName(string path, string name, string extension)
		{
			do
			{
				name += "副本";
			}
			while (File.Exists(path + name + extension));
			return name;
		}

		/// <summary>
		/// Recursively adds subfolders, then .mdb files, under parentNode; returns false when the
		/// path is missing or holds neither, leaving the node unchanged.
		/// </summary>
		private bool AddDirectoryNodes(TreeNode parentNode, string path)
		{
			bool result;
			if (!Directory.Exists(path))
			{
				result = false;
			}
			else
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(path);
				if (directoryInfo.GetDirectories().Length + directoryInfo.GetFiles("*.mdb").Length == 0)
				{
					result = false;
				}
				else
				{
					int level = parentNode.Level;
					// num is both the count of folders added and the index of the new child, which
					// matches only while parentNode had no children before this call.
					int num = -1;
					DirectoryInfo[] directories = directoryInfo.GetDirectories();
					for (int i = 0; i < directories.Length; i++)
					{
						DirectoryInfo directoryInfo2 = directories[i];
						num++;
						TreeNode treeNode = new TreeNode();
						treeNode.Text = directoryInfo2.Name;
						// The node name is the full path with every occurrence of Lb_path1
						// removed, giving a path relative to the library root.
						treeNode.Name = directoryInfo2.FullName.Replace(MuBan.Current.Lb_path1, "");
						treeNode.ToolTipText = directoryInfo2.Name;
						// A child folder's images are chosen by depth: a child of a level-0 node
						// gets 2 and 3, a child of a level-1 node gets 4 and 5.
						treeNode.ImageIndex = level * 2 + 2;
						treeNode.SelectedImageIndex = level * 2 + 3;
						parentNode.Nodes.Add(treeNode);
						this.AddDirectoryNodes(parentNode.Nodes[num], path + "\\" + directoryInfo2.Name);
					}
					FileInfo[] files = directoryInfo.GetFiles("*.mdb");
					for (int i = 0; i < files.Length; i++)
					{
						FileInfo fileInfo = files[i];
						// The search pattern can also match longer extensions, so only names truly
						// ending in .mdb are kept, in any case.
						if (fileInfo.Name.ToLower().EndsWith(".mdb"))
						{
							TreeNode treeNode2 = new TreeNode();
							// Drops the four-character ".mdb" suffix from the display text.
							treeNode2.Text = fileInfo.Name.Substring(0, fileInfo.Name.Length - 4);
							treeNode2.Name = fileInfo.FullName.Replace(MuBan.Current.Lb_path1, "");
							treeNode2.ToolTipText = treeNode2.Text;
							treeNode2.Expand();
							treeNode2.ImageIndex = 6;
							treeNode2.SelectedImageIndex = 7;
							parentNode.Nodes.Add(treeNode2);
						}
					}
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Restyles nodes along two backslash paths: along oldPath the root gets image 0 and its
		/// child image 2, the last segment being skipped; along newPath the root gets 1 and its
		/// child gets 6 for a template node or 3 otherwise. Segments past the second are ignored,
		/// and only ImageIndex changes.
		/// </summary>
		private void MarkNodes(string oldPath, string newPath)
		{
			string[] array = oldPath.Split(new char[]
			{
				'\\'
			});
			int[] array2 = new int[array.Length];
			// Any exception while clearing the old marks is swallowed, so the new path is still
			// marked.
			try
			{
				for (int i = 0; i < array.Length - 1; i++)
				{
					if (i == 0)
					{
						array2[i] = -1;
						for (int j = 0; j < this.treeView1.Nodes.Count; j++)
						{
							if (this.treeView1.Nodes[j].Text == array[i])
							{
								this.treeView1.Nodes[j].ImageIndex = 0;
								array2[i] = j;
								break;
							}
						}
					}
					else if (i == 1 && array2[0] > -1)
					{
						array2[i] = -1;
						for (int j = 0; j < this.treeView1.Nodes[array2[0]].GetNodeCount(true); j++)
						{
							if (this.treeView1.Nodes[array2[0]].Nodes[j].Text == array[i])
							{
								this.treeView1.Nodes[array2[0]].Nodes[j].ImageIndex = 2;
								array2[i] = j;
								break;
							}
						}
					}
				}
			}
			catch
			{
			}
			string[] array3 = newPath.Split(new char[]
			{
				'\\'
			});
			int[] array4 = new int[array3.Length];
			for (int i = 0; i < array3.Length; i++)
			{
				if (i == 0)
				{
					for (int j = 0; j < this.treeView1.Nodes.Count; j++)
					{
						if (this.treeView1.Nodes[j].Text == array3[i])
						{
							this.treeView1.Nodes[j].ImageIndex = 1;
							array4[i] = j;
							break;
						}
					}
				}
				else if (i == 1 && array4[0] > -1)
				{
					for (int j = 0; j < this.treeView1.Nodes[array4[0]].Nodes.Count; j++)
					{
						if (this.treeView1.Nodes[array4[0]].Nodes[j].Text == array3[i])
						{
							this.treeView1.Nodes[array4[0]].Nodes[j].ImageIndex = (this.treeView1.Nodes[array4[0]].Nodes[j].Name.Contains("NodeMuBan") ? 6 : 3);
							array4[i] = j;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Prepends texts from node up to its root, so for root R, child S and grandchild T it
		/// yields "R\S\T"; the result is added to whatever selectedPath already holds.
		/// </summary>
		private void BuildNodePath(TreeView treeView, TreeNode node)
		{
			TreeNode parent = new TreeNode();
			parent = node.Parent;
			if (parent == null)
			{
				this.selectedPath = this.selectedPath.Insert(0, node.Text);
			}
			else
			{
				this.selectedPath = this.selectedPath.Insert(0, "\\" + node.Text);
				this.BuildNodePath(treeView, parent);
			}
		}

		/// <summary>
		/// Prepends only the ancestors' texts, each followed by a backslash, so for T under R\S it
		/// adds "R\S\" in front of selectedName; for a root node it adds nothing.
		/// </summary>
		private void BuildParentPath(TreeView treeView, TreeNode node)
		{
			TreeNode parent = new TreeNode();
			parent = node.Parent;
			if (parent != null)
			{
				this.selectedName = this.selectedName.Insert(0, parent.Text + "\\");
				this.BuildParentPath(treeView, parent);
			}
		}

		/// <summary>
		/// Gets the visible grid's header texts and widths to lay out the sheet, then exports every
		/// non-empty template table under the selected node.
		/// </summary>
		public void ToExcel_()
		{
			// Unsaved edits are written first so the exported tables read current data; Lb_save
			// itself is left set.
			if (MuBan.Current.Lb_save)
			{
				this.SaveTable("");
			}
			this.tables = new List<DataTable>();
			this.nameList = new List<string>();
			this.pathList = new List<string>();
			this.keyList = new List<string>();
			string[] array = new string[this.dataGridView1.ColumnCount];
			int[] array2 = new int[this.dataGridView1.ColumnCount];
			for (int i = 0; i < this.dataGridView1.ColumnCount; i++)
			{
				array[i] = this.dataGridView1.Columns[i].HeaderText;
				array2[i] = this.dataGridView1.Columns[i].Width;
			}
			this.CollectTables(this.treeView1.SelectedNode, this.treeView1.SelectedNode.Name);
			// Builds the output folder next to the project: with Lb_path1 "D:\P\X\" and
			// Project_name "X", "X\" is removed to give "D:\P\", then "X\加密材料表\" is appended.
			string text = MuBan.Current.Lb_path1.Replace(MuBan.Current.Project_name + "\\", "") + MuBan.Current.Project_name + "\\加密材料表\\";
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			string fileName = text + this.treeView1.SelectedNode.Text + "材料表_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
			this.MuBanToExcel(fileName, this.tables, array, array2, 30, this.nameList, this.pathList, this.keyList);
		}

		/// <summary>
		/// Walks parentNode's subtree depth-first; when MuBan.Current.bool_checked is set,
		/// unchecked nodes and their whole subtrees are skipped.
		/// </summary>
		private void CollectTables(TreeNode parentNode, string rootName)
		{
			for (int i = 0; i < parentNode.Nodes.Count; i++)
			{
				if (!MuBan.Current.bool_checked || parentNode.Nodes[i].Checked)
				{
					if (parentNode.Nodes[i].Name.Contains("NodeMuBan"))
					{
						this.selectedPath = "";
						this.BuildNodePath(this.treeView1, parentNode.Nodes[i]);
						DataTable dataTable = this.XmlToDataTable_mb(MuBan.Current.Lb_path1 + this.selectedPath + ".mdb");
						if (dataTable.Rows.Count > 0)
						{
							// The four lists grow together, so one index in each describes the
							// same table; empty tables add nothing to any of them.
							this.tables.Add(dataTable);
							this.nameList.Add(rootName);
							// Removes the prefix rootName + "\" wherever it appears, leaving a
							// path relative to the export root, e.g. "R\S\T" with root "R" gives
							// "S\T".
							string text = this.selectedPath.Replace(rootName + "\\", "");
							text = text.Replace("\\" + Path.GetFileNameWithoutExtension(parentNode.Nodes[i].Text) + "\\", "\\");
							this.pathList.Add(text);
							this.keyList.Add(text);
						}
					}
					else
					{
						this.CollectTables(parentNode.Nodes[i], rootName);
					}
				}
			}
		}

		/// <summary>
		/// Only a left-button drag starts a move, carrying the dragged TreeNode as the payload.
		/// </summary>
		private void TreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.DoDragDrop(e.Item, DragDropEffects.Move);
			}
		}

		/// <summary>
		/// Only TreeNode data can be dropped; anything else shows the no-drop effect.
		/// </summary>
		private void TreeView_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Reorders only among siblings: a drop on a node with a different parent, or on empty
		/// space, does nothing.
		/// </summary>
		private void TreeView_DragDrop(object sender, DragEventArgs e)
		{
			TreeNode clickNode = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
			Point pt = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
			TreeNode nodeAt = this.treeView1.GetNodeAt(pt);
			// The clone, with its subtree, is placed first and the original removed after, so
			// [A,B,C] with C dropped on A becomes [C,A,B], while A dropped on C becomes [B,A,C],
			// landing before the target.
			TreeNode treeNode = (TreeNode)clickNode.Clone();
			if (nodeAt != null && nodeAt.Parent == clickNode.Parent)
			{
				if (clickNode.Level == 0)
				{
					this.treeView1.Nodes.Insert(nodeAt.Index, treeNode);
				}
				else
				{
					nodeAt.Parent.Nodes.Insert(nodeAt.Index, treeNode);
				}
				this.treeView1.SelectedNode = treeNode;
				clickNode.Remove();
				// The new order is saved at once so it survives a reload through ToTreeView.
				this.ToDatatable();
			}
		}

		/// <summary>
		/// Overwrites the order file with one line per node in tree order; when the tree is empty,
		/// the file is deleted instead.
		/// </summary>
		public void ToDatatable()
		{
			if (this.treeView1.Nodes.Count > 0)
			{
				List<string> list = new List<string>();
				this.NodeToTxt(this.treeView1.Nodes, list);
				StreamWriter streamWriter = new StreamWriter(this.dataFilePath, false, Encoding.UTF8);
				using (List<string>.Enumerator enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string value = enumerator.Current;
						streamWriter.WriteLine(value);
					}
				}
				streamWriter.Close();
			}
			else if (File.Exists(this.dataFilePath))
			{
				File.Delete(this.dataFilePath);
			}
		}

		/// <summary>
		/// Writes lines in pre-order: a root as "R", a level-1 template (image 6) as "R&amp;S@", a
		/// level-1 folder (image 3) as "R&amp;S", a level-2 node as "R&amp;S&amp;T"; level-1 nodes
		/// with other images add no line.
		/// </summary>
		public void NodeToTxt(TreeNodeCollection treeNodes, List<string> lis)
		{
			foreach (TreeNode treeNode in treeNodes)
			{
				if (treeNode.Level == 0)
				{
					lis.Add(treeNode.Text);
				}
				else if (treeNode.Level == 1 && treeNode.ImageIndex == 6)
				{
					lis.Add(treeNode.Parent.Text + "&" + treeNode.Text + "@");
				}
				else if (treeNode.Level == 1 && treeNode.ImageIndex == 3)
				{
					lis.Add(treeNode.Parent.Text + "&" + treeNode.Text);
				}
				else if (treeNode.Level == 2)
				{
					lis.Add(string.Concat(treeNode.Parent.Parent.Text, "&", treeNode.Parent.Text, "&", treeNode.Text, ""));
				}
				else if (treeNode.Nodes.Count == 0)
				{
					TreeNode treeNode2 = treeNode;
					for (int i = treeNode.Level; i >= 0; i += -1)
					{
						if (i > 3)
						{
							MessageBox.Show("分类错误！" + treeNode2.Text + "  建议将文件移出文件夹!", "材料库文件分类点", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						else if (i > 0)
						{
							treeNode2 = treeNode2.Parent;
						}
					}
				}
				if (treeNode.Nodes.Count > 0)
				{
					this.NodeToTxt(treeNode.Nodes, lis);
				}
			}
		}

		/// <summary>
		/// Adds one row per node, with ancestor texts in the first columns; level-2 nodes get a row
		/// only for image 6 (".MDB" appended) or image 4, and level-3 nodes fill all four columns.
		/// </summary>
		public void NodeToTable(TreeNodeCollection treeNodes, DataTable dt)
		{
			foreach (TreeNode treeNode in treeNodes)
			{
				if (treeNode.Level == 0)
				{
					DataRow dataRow = dt.NewRow();
					dataRow[0] = treeNode.Text;
					dt.Rows.Add(dataRow);
				}
				else if (treeNode.Level == 1)
				{
					DataRow dataRow2 = dt.NewRow();
					dataRow2[0] = treeNode.Parent.Text;
					dataRow2[1] = treeNode.Text;
					dt.Rows.Add(dataRow2);
				}
				else if (treeNode.Level == 2 && treeNode.ImageIndex == 6)
				{
					DataRow dataRow3 = dt.NewRow();
					dataRow3[0] = treeNode.Parent.Parent.Text;
					dataRow3[1] = treeNode.Parent.Text;
					dataRow3[2] = treeNode.Text + ".MDB";
					dt.Rows.Add(dataRow3);
				}
				else if (treeNode.Level == 2 && treeNode.ImageIndex == 4)
				{
					DataRow dataRow4 = dt.NewRow();
					dataRow4[0] = treeNode.Parent.Parent.Text;
					dataRow4[1] = treeNode.Parent.Text;
					DataRow dataRow5 = dataRow4;
					int index = 2;
					string text = treeNode.Text;
					if (text == null)
					{
						text = "";
					}
					dataRow5[index] = text;
					dt.Rows.Add(dataRow4);
				}
				else if (treeNode.Level == 3)
				{
					DataRow dataRow6 = dt.NewRow();
					dataRow6[0] = treeNode.Parent.Parent.Parent.Text;
					dataRow6[1] = treeNode.Parent.Parent.Text;
					dataRow6[2] = treeNode.Parent.Text;
					dataRow6[3] = treeNode.Text + ".MDB";
					dt.Rows.Add(dataRow6);
				}
				else if (treeNode.Nodes.Count == 0)
				{
					DataRow dataRow7 = dt.NewRow();
					TreeNode treeNode2 = treeNode;
					for (int j = treeNode.Level; j >= 0; j += -1)
					{
						if (j > 3)
						{
							MessageBox.Show("分类错误！" + treeNode2.Text + "  建议将文件移出文件夹!", "材料库文件分类点", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						else
						{
							dataRow7[j] = treeNode2.Text;
							if (j > 0)
							{
								treeNode2 = treeNode2.Parent;
							}
						}
					}
				}
				if (treeNode.Nodes.Count > 0)
				{
					this.NodeToTable(treeNode.Nodes, dt);
				}
			}
		}

		/// <summary>
		/// Rebuilds the tree from GetAcadPath rows, ordered by the positions saved in the order
		/// file; with fewer than two rows nothing is loaded.
		/// </summary>
		public void ToTreeView()
		{
			try
			{
				DataTable dt = this.GetAcadPath();
				if (dt.Rows.Count >= 2)
				{
					DataTable dataTable = new DataTable();
					if (File.Exists(this.dataFilePath))
					{
						dataTable.Columns.Add("表", Type.GetType("System.String"));
						dataTable.Columns.Add("工作表", Type.GetType("System.String"));
						dataTable.Columns.Add("序号", Type.GetType("System.String"));
						using (StreamReader streamReader = new StreamReader(this.dataFilePath, Encoding.UTF8))
						{
							string text;
							while ((text = streamReader.ReadLine()) != null)
							{
								if (text != "")
								{
									DataRow dataRow = dataTable.NewRow();
									string[] array = text.Split(new char[]
									{
										'&'
									});
									// Splitting on '&' means "R&S@" fills two columns, "R" and
									// "S@", and "R&S&T" fills three.
									for (int i = 0; i < Math.Min(array.Length, 4); i++)
									{
										dataRow[i] = array[i];
									}
									dataTable.Rows.Add(dataRow);
								}
							}
							streamReader.Close();
						}
					}
					if (dataTable != null && dataTable.Rows.Count > 0)
					{
						for (int num = 0; num < dt.Rows.Count; num++)
						{
							DataRow dataRow2 = dt.Rows[num];
							// Keys are col0[&col1][@col2] on both sides, so saved "R&S@" matches a
							// data row (R, S, "") and saved "R&S&T" matches (R, S, T).
							string text2 = (string)dataRow2[0];
							if (!(dataRow2[1] is DBNull))
							{
								text2 = text2 + "&" + (string)dataRow2[1];
							}
							if (!(dataRow2[2] is DBNull))
							{
								text2 = text2 + "@" + (string)dataRow2[2];
							}
							for (int num4 = 0; num4 < dataTable.Rows.Count; num4++)
							{
								DataRow dataRow3 = dataTable.Rows[num4];
								string text3 = (string)dataRow3[0];
								if (!(dataRow3[1] is DBNull))
								{
									text3 = text3 + "&" + (string)dataRow3[1];
								}
								if (!(dataRow3[2] is DBNull))
								{
									text3 = text3 + "@" + (string)dataRow3[2];
								}
								if (text2 == text3)
								{
									// The index of the matching saved line becomes the row's sort
									// position; unmatched rows keep their existing value.
									dataRow2[3] = num4;
									break;
								}
							}
						}
						dt.DefaultView.Sort = "edit ASC";
					}
					DataTable dataTable2 = dt.DefaultView.ToTable();
					// Iterating from the end keeps indexes valid while rows are removed; rows with
					// 工作表 "0" and an empty 序号 are dropped.
					for (int j = dataTable2.Rows.Count - 1; j >= 0; j += -1)
					{
						if (dataTable2.Rows[j]["工作表"].ToString() == "0" && dataTable2.Rows[j]["序号"].ToString() == "")
						{
							dataTable2.Rows.RemoveAt(j);
						}
					}
					this.CaiLiaoBiaoForm_Load(dataTable2, this.treeView1.Nodes);
				}
			}
			catch (Exception ex)
			{
				// Any failure is reported with its message and this method's type and name, and
				// the tree is left as it was.
				MessageBox.Show(string.Concat("错误:  ", ex.Message, "\r\n程序出错:", MethodBase.GetCurrentMethod().DeclaringType.FullName, "\r\n程序出错: ", MethodBase.GetCurrentMethod().Name));
			}
		}
	}
}
