/*
 * Runs the folder tree of the material-table library. The tree mirrors folders and .csv files
 * under MuBan.Current.Lb_path1: top-level project folders, section folders beneath them, and table
 * files, where any node whose Name contains ".csv" counts as a table. A click on a table loads it
 * into dataGridView1, after offering to save pending edits when MuBan.Current.Lb_save is set. A
 * right click builds a menu for the node's level, and MenuStrip2_ItemClicked dispatches on the
 * item text to rename, open the folder, add, delete, refresh or export. Most steps clear the
 * shared selectedPath (and selectedName) to "" and then call BuildNodePath or BuildParentPath,
 * then read that field to build disk paths.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Speech.Synthesis;
using System.Windows.Forms;

namespace CADDraw.MoBan
{
    public partial class CaiLiaoBiaoForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Handles both left and right clicks on a node: a table node is opened first, then a right
        /// click also shows the level-specific menu.
        /// </summary>
        private void TreeView_NodeMouseClick(object a, TreeNodeMouseClickEventArgs b)
        {
            int x;
            int y;
            Point mousePosition;
            // The pointer position is read at click time in screen coordinates, so the menu opened
            // at the end appears where the user clicked.
            mousePosition = MousePosition;
            x = mousePosition.X;
            mousePosition = MousePosition;
            y = mousePosition.Y;
            // A right click does not select a node by itself in a TreeView, so the clicked node is
            // selected here; the menu handlers all act on treeView1.SelectedNode.
            treeView1.SelectedNode = b.Node;
            if (b.Node.Name.Contains(".csv"))
            {
                // After the prefix is stripped, the label holds the relative path of the table now
                // shown, which is compared with the clicked node's path.
                string text = libraryPathLabel.Text.Replace("材料表 - ", "");
                selectedPath = "";
                BuildNodePath(treeView1, b.Node);
                // Clicking the table that is already open skips the reload, so its unsaved grid
                // contents are kept.
                if (text != selectedPath)
                {
                    if (MuBan.Current.Lb_save)
                    {
                        // The save prompt appears only while the currently shown table still
                        // exists as a .csv file; otherwise any pending edits are dropped.
                        if (File.Exists(MuBan.Current.Lb_path1 + text + ".csv"))
                        {
                            if (MessageBox.Show(libraryPathLabel.Text + "已修改,需要保存吗?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                            {
                                SaveTable("");
                            }
                        }
                    }
                    // MarkNodes gets the previous and the new table path before the new table is
                    // loaded.
                    MarkNodes(text, selectedPath);
                    // OpenTable gets the path without the ".csv" extension; a null result leaves
                    // the grid disabled under the label "未命名".
                    MB_Table dt = OpenTable(dataGridView1, MuBan.Current.Lb_path1 + selectedPath);
                    if (dt != null)
                    {
                        ShowTable(selectedPath, dt);
                    }
                    else
                    {
                        libraryPathLabel.Text = "未命名";
                        dataGridView1.Enabled = false;
                    }
                }
            }

            if (b.Button == MouseButtons.Right)
            {
                MenuStrip2.Items.Clear();
                string[] items = null;
                // Nodes deeper than level 2 get no menu. Level 0 gets the project items, level 1
                // the section items and level 2 the table items.
                if (b.Node.Level > 2)
                {
                    return;
                }
                else if (b.Node.Level == 0)
                {
                    items = new string[] { "复制", "粘贴", "删除", "重命名文件名", "新增栋号", "新增标段", "显示文件夹", "刷新目录", "材料表文件路径设置" };
                }
                else if (b.Node.Level == 1)
                {
                    items = new string[] { "新增文件", "重命名文件名", "显示文件夹", "统计工程量", "材料表对应楼栋", "删除文件", "刷新目录" };
                }
                else if (b.Node.Level == 2)
                {
                    items = new string[] { "打开文件", "重命名文件名", "显示文件夹", "删除文件", "材料表Excel导出", "刷新目录" };
                }
                foreach (string item in items)
                {
                    // Every entry in the three lists is longer than one character, so all of them
                    // become menu items; only five of them get an icon.
                    if (item.Length > 1)
                    {
                        ToolStripMenuItem toolstripitem = new ToolStripMenuItem();
                        if (item == "复制")
                        {
                            toolstripitem.Image = CADDraw.Properties.Resources.复制;
                        }
                        else if (item == "粘贴")
                        {
                            toolstripitem.Image = CADDraw.Properties.Resources.粘贴;
                        }
                        else if (item == "删除")
                        {
                            toolstripitem.Image = CADDraw.Properties.Resources.删除;
                        }
                        else if (item == "重命名文件名")
                        {
                            toolstripitem.Image = CADDraw.Properties.Resources.重命名;
                        }
                        else if (item == "新增栋号")
                        {
                            toolstripitem.Image = CADDraw.Properties.Resources.新增栋号;
                        }
                        toolstripitem.Text = item;
                        this.MenuStrip2.Items.Add(toolstripitem);
                    }
                }
                this.MenuStrip2.Show(x, y);
            }
        }

        /// <summary>
        /// Restores the folder icon for levels 0 and 2 after a node changes state, matching the
        /// image indexes 0 and 2 that FileIssue gives new project and section nodes; deeper nodes
        /// keep their image.
        /// </summary>
        private void TreeView_ResetNodeImage(object a, TreeViewEventArgs b)
        {
            if (b.Node.Level == 0)
            {
                b.Node.ImageIndex = 0;
                return;
            }
            if (b.Node.Level == 1)
            {
                b.Node.ImageIndex = 2;
                return;
            }
        }

        private void TreeView_AfterLabelEdit(object a, NodeLabelEditEventArgs b)
        {
            // A null Label means the edit ended without a change; an empty one is rejected too.
            // Both cancel the edit so the node keeps its old text.
            if (b.Label == null || b.Label.Length == 0)
            {
                b.CancelEdit = true;
                if (b.Node.Text.Trim() == "")
                {
                    MessageBox.Show("未选择,请确认选择了节点", "重命名", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                return;
            }
            else
            {
                // Besides the usual Windows path characters, a full-width colon, square brackets
                // and spaces are refused too. Example: "A 1" is rejected because of its space.
                if (b.Label.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '\"', '>', '<', '|', '：', '[', ']', ' ' }) == -1)
                {
                    b.Node.EndEdit(false);
                    selectedPath = "";
                    BuildNodePath(treeView1, b.Node);
                    selectedName = "";
                    BuildParentPath(treeView1, b.Node);
                    // selectedName holds the parent's relative path, so path2 is the sibling
                    // location with the new name. Example: renaming table "材料表1" to "B" inside a
                    // section builds root + parent path + "B", and then "B.csv".
                    string path2 = MuBan.Current.Lb_path1 + selectedName + b.Label;
                    if (!b.Node.Name.Contains(".csv"))
                    {
                        if (!Directory.Exists(path2))
                        {
                            // A folder node is renamed by moving its directory. An existing target
                            // cancels the edit instead, so nothing on disk is overwritten.
                            Directory.Move(MuBan.Current.Lb_path1 + selectedPath, path2);
                        }
                        else
                        {
                            MessageBox.Show("有重名文件,请重新选择", "重命名", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            b.CancelEdit = true;
                        }
                    }
                    else
                    {
                        if (!File.Exists(path2 + ".csv"))
                        {
                            File.Move(MuBan.Current.Lb_path1 + selectedPath + ".csv", path2 + ".csv");
                            // Only the label is updated after a table rename; the file move is
                            // what keeps the tree text and the disk name in step.
                            libraryPathLabel.Text = selectedName.Replace("材料表", "") + b.Label;
                        }
                        else
                        {
                            MessageBox.Show("有重名文件,请重新选择", "重命名", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            b.CancelEdit = true;
                        }
                    }
                }
                else
                {
                    b.CancelEdit = true;
                    MessageBox.Show("文件名不能包含以下字符串：\\/:*?\"<>|" + Environment.NewLine + "或者包含[]符号", "重命名", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
        }

        /// <summary>
        /// Every action is chosen by comparing the clicked item's text, so a menu string must match
        /// these literals exactly. Any exception is shown in a message box instead of escaping the
        /// event.
        /// </summary>
        private void MenuStrip2_ItemClicked(object a, ToolStripItemClickedEventArgs b)
        {
            try
            {
                MenuStrip2.Close();
                if (b.ClickedItem.Text == "重命名文件名")
                {
                    treeView1.SelectedNode.BeginEdit();
                }
                else if (b.ClickedItem.Text == "显示树状图")
                {
                    // Flips the tree's check boxes and stores the new state in
                    // MuBan.Current.bool_checked.
                    if (treeView1.CheckBoxes)
                    {
                        treeView1.CheckBoxes = false;
                    }
                    else
                    {
                        treeView1.CheckBoxes = true;
                    }
                    MuBan.Current.bool_checked = treeView1.CheckBoxes;
                }
                else if (b.ClickedItem.Text == "显示文件夹")
                {
                    Show(treeView1.SelectedNode);
                }
                else if (b.ClickedItem.Text == "材料表文件路径设置")
                {
                    FolderBrowserDialog folderDlg = new FolderBrowserDialog();
                    folderDlg.Description = "路径设置";
                    if (folderDlg.ShowDialog() == DialogResult.OK)
                    {
                        // The library root is always the chosen folder plus "材料表\"; its "Temp\"
                        // subfolder becomes dataFilePath, and the settings are saved after the
                        // menu is rebuilt.
                        MuBan.Current.Lb_path1 = folderDlg.SelectedPath + "\\材料表\\";
                    }
                    else
                    {
                        return;
                    }
                    if (!MuBan.Current.Lb_path1.Contains("材料表"))
                    {
                        MuBan.Current.Lb_path1 += "材料表\\";
                    }
                    dataFilePath = MuBan.Current.Lb_path1 + "Temp\\";
                    contextmenuStrip2_Opening(null, null);
                    CADDraw.Tool.Tools.SaveSettings();
                }
                else if (b.ClickedItem.Text == "刷新目录")
                {
                    ToDatatable();
                    RefreshTreeView();
                }
                else if (b.ClickedItem.Text.Contains("新增"))
                {
                    // Maps menu text to a node kind: "新增栋号" to 项目, "新增标段" to 标段, and any other
                    // "新增" item (the level-1 "新增文件") to 材料表.
                    Adds(treeView1.SelectedNode, b.ClickedItem.Text == "新增栋号" ? "项目" : b.ClickedItem.Text == "新增标段" ? "标段" : "材料表");
                }
                else if (b.ClickedItem.Text == "统计工程量")
                {
                    Statistics(treeView1.SelectedNode);
                }
                else if (b.ClickedItem.Text == "材料表对应楼栋" && infoTexts[1] != "")
                {
                    MaterialsBindBuildings(treeView1.SelectedNode);
                }
                else if (b.ClickedItem.Text == "删除文件")
                {
                    DelFile(treeView1.SelectedNode);
                    selectedPath = "";
                    // After DelFile runs, the path is rebuilt from whatever node is selected now,
                    // and that node's table is shown if a .csv exists for it. Otherwise the grid
                    // is cleared and disabled.
                    BuildNodePath(treeView1, treeView1.SelectedNode);
                    libraryPathLabel.Text = "未命名";
                    if (!File.Exists(MuBan.Current.Lb_path1 + selectedPath + ".csv"))
                    {
                        dataGridView1.Rows.Clear();
                        dataGridView1.Enabled = false;
                    }
                    else
                    {
                        MB_Table dt = OpenTable(dataGridView1, MuBan.Current.Lb_path1 + selectedPath);
                        if (dt != null)
                        {
                            ShowTable(selectedPath, dt);
                        }
                    }
                }
                else if (b.ClickedItem.Text == "材料表Excel导出")
                {
                    ToExcel_();
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message, "右键", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Opens a node's folder through the shell. A table node is replaced by its parent folder,
        /// and with no node or a missing folder the library root is opened instead.
        /// </summary>
        private void Show(TreeNode SelectedNode)
        {
            string path = "";
            if (SelectedNode != null)
            {
                if (SelectedNode.Name.Contains(".csv"))
                {
                    SelectedNode = SelectedNode.Parent;
                }
                selectedPath = "";
                BuildNodePath(treeView1, SelectedNode);
                path = MuBan.Current.Lb_path1 + selectedPath;
            }
            if (path == "" || !Directory.Exists(path))
            {
                Process.Start(MuBan.Current.Lb_path1);
            }
            else
            {
                Process.Start(path);
            }
        }

        private void DelFile(TreeNode SelectedNode)
        {
            // The confirmation names treeView1.SelectedNode, which is the node the menu handler
            // passes in.
            if (MessageBox.Show("确定要将" + treeView1.SelectedNode.Text + "清除吗?", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
            {
                selectedPath = "";
                BuildNodePath(treeView1, SelectedNode);
                if (treeView1.SelectedNode.Name.Contains(".csv"))
                {
                    // Tables and folders are sent to the Recycle Bin, not deleted outright, with
                    // only error dialogs shown. The tree node is removed only after a confirmed
                    // delete.
                    FileSystem.DeleteFile(MuBan.Current.Lb_path1 + selectedPath + ".csv", UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                }
                else
                {
                    FileSystem.DeleteDirectory(MuBan.Current.Lb_path1 + selectedPath, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                }
                treeView1.Nodes.Remove(SelectedNode);
            }
        }

        /// <summary>
        /// 复制文件夹对话框
        /// </summary>
        private bool CopyDir(string sourcePath = "", string destinationPath = "", string Suffix = "")
        {
            // Copies a folder tree and reports success. Any exception shows its message and makes
            // the result false.
            bool bol = false;
            try
            {
                string fileName = "";
                string destDirName = "";
                // If the destination is new, it is created. If it exists, Suffix is appended to
                // form a new folder name; with an empty Suffix the copy merges into the existing
                // folder.
                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath.Trim());
                }
                else
                {
                    destinationPath = (destinationPath + Suffix).Trim();
                    Directory.CreateDirectory(destinationPath);
                }
                string[] fileList = Directory.GetFileSystemEntries(sourcePath);
                foreach (string file in fileList)
                {
                    if (Directory.Exists(file))
                    {
                        destDirName = destinationPath + "\\" + file.Substring(file.LastIndexOf("\\") + 1);
                        if (!Directory.Exists(destDirName))
                        {
                            Directory.CreateDirectory(destDirName);
                        }
                        // Each subfolder is created before the nested call, so that call finds it
                        // existing and, with an empty suffix, copies into it unchanged.
                        CopyDir(file, destDirName, "");
                    }
                    else
                    {
                        fileName = file.Substring(file.LastIndexOf("\\") + 1);
                        destDirName = destinationPath + "\\" + fileName;
                        // Each file that already exists asks separately whether to overwrite;
                        // answering no skips that file.
                        if (File.Exists(destDirName))
                        {
                            if (MessageBox.Show("文件已经存在,是否覆盖?", "材料表", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                File.Copy(file, destDirName, true);
                            }
                        }
                        else
                        {
                            File.Copy(file, destDirName);
                        }
                    }
                }
                bol = true;
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
            return bol;
        }

        /// <summary>
        /// 新增节点文件
        /// </summary>
        private void FileIssue(TreeNode SelectedNode, string RFP, string Suffix, int imageIndex)
        {
            // FileShowName returns the first free number for the prefix. Example: with folders 项目1
            // and 项目2 present it returns 3, so folder 项目3 is created. Its full path becomes the
            // node Name, and imageIndex plus one is its selected image.
            int ys = FileShowName(Suffix + "\\" + RFP);
            string path = Suffix + "\\" + RFP + ys.ToString();
            Directory.CreateDirectory(path);
            TreeNode node = new TreeNode();
            node.Text = RFP + ys.ToString();
            node.Name = path;
            node.ImageIndex = imageIndex;
            node.SelectedImageIndex = imageIndex + 1;
            // Only a 项目 folder is added as a root node; any other kind is added under
            // SelectedNode. The new node is then selected.
            if (RFP == "项目")
            {
                this.treeView1.Nodes.Add(node);
            }
            else
            {
                SelectedNode.Nodes.Add(node);
            }
            this.treeView1.SelectedNode = node;
        }

        /// <summary>
        /// 材料列表
        /// </summary>
        private void FormFileAdd(TreeNode SelectedNode, string itemText)
        {
            // Offers to save the open table before the grid is cleared for the new one.
            if (MuBan.Current.Lb_save)
            {
                if (MessageBox.Show(libraryPathLabel.Text + "已修改,需要保存吗?", "材料表", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    SaveTable("");
                }
            }

            // A table node is replaced by its folder. selectedPath must already be "" here, as
            // Adds sets it before this call.
            if (SelectedNode.Name.Contains(".csv"))
            {
                SelectedNode = SelectedNode.Parent;
            }
            BuildNodePath(treeView1, SelectedNode);
            // The number comes from TableCount, which probes files named with a "ming1.bj1"
            // ending, not the .csv files themselves.
            int count_Csv = TableCount(MuBan.Current.Lb_path1 + selectedPath + "\\" + itemText);
            string path = MuBan.Current.Lb_path1 + selectedPath + "\\" + itemText + count_Csv.ToString() + ".csv";

            // RowCount above 1 is tested because the grid can hold a single blank row for new
            // entries.
            if (dataGridView1.RowCount > 1)
            {
                dataGridView1.Rows.Clear();
            }
            scaleTextBox.Text = "0";
            fileNameTextBox.Text = "";
            // The label is set before SaveTable runs. Backslashes in the path become "》" and
            // "/未命名" is removed.
            libraryPathLabel.Text = (selectedPath + "\\材料表" + count_Csv.ToString()).Replace("/未命名", "").Replace("\\", "》");
            SaveTable("");
            DeleteTemp();
            // The fresh table starts clean: the modified flag is cleared and saving is disabled
            // until the grid is edited. Table nodes use images 6 and 7.
            MuBan.Current.Lb_save = false;
            saveButton.Enabled = false;
            dataGridView1.Enabled = true;
            TreeNode node = new TreeNode();
            node.Text = "材料表" + count_Csv.ToString();
            node.Name = path;
            node.ImageIndex = 6;
            node.SelectedImageIndex = 7;
            SelectedNode.Nodes.Add(node);
            this.treeView1.SelectedNode = node;
        }

        /// <summary>
        /// Counts up from 1 until Suffix + number names no existing folder. The result is never
        /// below 1.
        /// </summary>
        private int FileShowName(string Suffix)
        {
            int i = 0;
            string RFP = "";
            do
            {
                i += 1;
                RFP = Suffix + i.ToString();
            }
            while (Directory.Exists(RFP));
            return i;
        }

        /// <summary>
        /// Works like FileShowName, but tests for files named pathname + number + "ming1.bj1".
        /// </summary>
        private int TableCount(string pathname)
        {
            int i = 0;
            string RFP = "";
            do
            {
                i += 1;
                RFP = pathname + i.ToString() + "ming1.bj1";
            }
            while (File.Exists(RFP));
            return i;
        }

        /// <summary>
        /// 新增文件
        /// </summary>
        /// <param name="itemText"></param>
        public void FormAdds(string itemText)
        {
            // A 项目 is always created at the root. With nothing selected, a project is created
            // first and becomes the parent for the requested item.
            if (itemText == "项目")
            {
                Adds(null, itemText);
                return;
            }

            TreeNode SelectedNode = treeView1.SelectedNode;
            if (SelectedNode == null)
            {
                Adds(null, "项目");
                SelectedNode = treeView1.SelectedNode;
            }
            int i = SelectedNode.Level;
            // A 标段 always goes under the level-0 project, so a selected table (level 2) or section
            // (level 1) is walked up to it.
            if (itemText == "标段")
            {
                if (i == 2)
                {
                    SelectedNode = SelectedNode.Parent.Parent;
                }
                else if (i == 1)
                {
                    SelectedNode = SelectedNode.Parent;
                }
            }
            Adds(SelectedNode, itemText);
        }

        /// <summary>
        /// 新增文件夹或文件
        /// </summary>
        public void Adds(TreeNode SelectedNode, string itemText)
        {
            // When the library root folder is missing, the user is asked for a location, which
            // gets "材料表\" appended. If the dialog is cancelled, the old path is kept.
            if (!Directory.Exists(MuBan.Current.Lb_path1))
            {
                FolderBrowserDialog folderDlg = new FolderBrowserDialog();
                folderDlg.Description = "请选择保存材料表路径";
                if (folderDlg.ShowDialog() == DialogResult.OK)
                {
                    MuBan.Current.Lb_path1 = folderDlg.SelectedPath + "\\材料表\\";
                    if (!MuBan.Current.Lb_path1.Contains("材料表"))
                    {
                        MuBan.Current.Lb_path1 += "材料表\\";
                    }
                }
            }
            int bgs = 0;
            // A null node or the kind 项目 leads straight to FileIssue under the library root with
            // image 0.
            if (SelectedNode == null || itemText == "项目")
            {
                FileIssue(SelectedNode, itemText, MuBan.Current.Lb_path1, bgs);
                return;
            }
            // selectedPath is cleared once here and is relied on by both FormFileAdd and the 标段
            // branch.
            selectedPath = "";
            int i = SelectedNode.Level;
            if (itemText == "材料表")
            {
                FormFileAdd(SelectedNode, itemText);
            }
            else if (itemText == "标段")
            {
                // A section requested from a level-1 node is created beside it, under the same
                // project.
                if (i == 1)
                {
                    SelectedNode = SelectedNode.Parent;
                }
                BuildNodePath(treeView1, SelectedNode);
                string szs = MuBan.Current.Lb_path1 + selectedPath;
                // Section folders use images 2 and 3, matching the level-1 image that
                // TreeView_ResetNodeImage restores.
                bgs = 2;
                FileIssue(SelectedNode, itemText, szs, bgs);
            }
        }
    }
}
