/*
 * Copies bundled update folders from the application's own directory into installations found on
 * local drives, and also searches drives for files by name. Each update button runs EJFYUpdate,
 * which makes checked tree nodes that pass a per-option file check into copy targets. If none
 * qualify, a whole-drive search fills the tree with checked candidate folders, and a second click
 * does the copy. The tree view is shared by install mode (checkboxes on) and file-search mode
 * (checkboxes off), and handlers switch modes by clearing the nodes. Right-click and double-click
 * open a listed path through the shell.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace IxnoVio
{
    public partial class JalmerenUpdateForm : Form
    {

        public JalmerenUpdateForm()
        {
            InitializeComponent();
            this.Text += "V" + Application.ProductVersion.Substring(2);
            foreach (string i in Directory.GetLogicalDrives())
            {
                // Entries look like "C:\"; leaving the picker empty makes 文件搜索 scan every drive.
                comboBox1.Items.Add(i);//驱动器列表
            }
        }

        private void 图形版更新_Click(object sender, EventArgs e)
        {
            EJFYUpdate("图形版");
        }
        private void 专业版更新_Click(object sender, EventArgs e)
        {
            EJFYUpdate("专业版");
        }
        private void 翻样表更新_Click(object sender, EventArgs e)
        {
            EJFYUpdate("翻样表");
        }
        private void 模板更新_Click(object sender, EventArgs e)
        {
            EJFYUpdate("电气专家3.0模板");
        }
        private void 路桥基建更新_Click(object sender, EventArgs e)
        {
            EJFYUpdate("路桥基建");
        }
        /// <summary>
        /// Works in two clicks: the first usually finds candidate folders, the second copies into
        /// the ones still checked.
        /// </summary>
        private void EJFYUpdate(string option)
        {
            try
            {
                // A tree left in search mode holds file paths, not install folders, so those nodes
                // are dropped before targets are collected.
                if (!treeView1.CheckBoxes)
                {
                    treeView1.CheckBoxes = true;
                    treeView1.Nodes.Clear();
                }
                // The source folder is named after the option, and its contents are copied into
                // each target.
                string sourceFilePath = Application.StartupPath + @"\更新主程序\" + option;
                if (!Directory.Exists(sourceFilePath))
                {
                    MessageBox.Show("更新文件夹中未找到 " + option + " ，请确认 E筋工具安装 工具在独立空间运行！");
                    return;
                }
                List<string> cx_path = GetTreeView(option);
                if (cx_path.Count == 0)
                {
                    // The search fills the tree and returns; nothing is copied until the user
                    // clicks again with those nodes checked.
                    GetEXEPath(option);
                    return;
                }
                if (cx_path.Count > 0)
                {
                    for (int i = 0; i < cx_path.Count; i++)
                    {
                        try
                        {
                            Common.CopyFolder(sourceFilePath, cx_path[i]);
                            if (option == "路桥基建")
                            {
                                // The .pdb is deleted only when the exe beside it exists; the
                                // second check targets a name ending in a full-width parenthesis.
                                if (File.Exists(cx_path[i] + @"\路桥基建\广联达路桥基建快捷操作工具.exe"))
                                {
                                    File.Delete(cx_path[i] + @"\路桥基建\广联达路桥基建快捷操作工具.pdb");
                                }
                                if (File.Exists(cx_path[i] + @"\路桥基建\广联达路桥基建快捷操作工具.exe）"))
                                {
                                    File.Delete(cx_path[i] + @"\路桥基建\广联达路桥基建快捷操作工具.exe）");
                                }
                            }
                            string i_path = cx_path[i] + @"\更新记录.log";
                            if (File.Exists(i_path))
                            {
                                // The read-only and hidden attributes are cleared first, because
                                // File.Delete throws on a read-only file.
                                Common.CancelReadOnlyAndHide(i_path);
                                File.Delete(i_path);
                            }
                            // Unchecking the node marks the folder as done. After a copy error the
                            // method returns, so earlier targets stay unchecked and later ones
                            // stay checked.
                            for (int j = 0; j < treeView1.Nodes.Count; j++)
                            {
                                if (treeView1.Nodes[j].Text == cx_path[i])
                                {
                                    treeView1.Nodes[j].Checked = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("拷贝文件出现错误：" + ex.Message);
                            return;
                        }
                    }
                    MessageBox.Show("本次成功搜索更新 " + cx_path.Count.ToString() + " 个 " + option + " ,非搜索选项的，需自行选取进行更新哦！");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("更新前搜索" + option + "出现错误：" + ex.Message);
            }
        }

        /// <summary>
        /// Same two-click pattern, but with no source-folder check; the checkbox value is passed on
        /// as the extra install option.
        /// </summary>
        private void E筋工具安装_Click(object sender, EventArgs e)//工具安装
        {
            if (!treeView1.CheckBoxes)
            {
                treeView1.CheckBoxes = true;
                treeView1.Nodes.Clear();
            }
            List<string> cx_path = GetTreeView("E筋工具");
            if (cx_path.Count == 0)
            {
                GetEXEPath("E筋工具");
                return;
            }
            else
            {
                Common.InstallJalmerenTools(cx_path, checkBox1.Checked);
            }
        }

        /// <summary>
        /// Keeps only checked nodes that pass the test for the given option; any option not listed
        /// here adds nothing.
        /// </summary>
        private List<string> GetTreeView(string xx)
        {
            List<string> pathName = new List<string>();
            if (treeView1.Nodes != null)
            {
                for (int i = 0; i < treeView1.Nodes.Count; i++)
                {
                    if (treeView1.Nodes[i].Checked)
                    {
                        string qc = treeView1.Nodes[i].Text;

                        if (xx == "专业版")
                        {
                            string[] aa = qc.Split(new char[] { '\\' });
                            // Only the last path segment counts, so "D:\软件\专业版" matches but
                            // "D:\专业版\bin" does not.
                            if (aa[aa.Length - 1].Contains(xx))
                            {
                                pathName.Add(treeView1.Nodes[i].Text);
                            }
                        }
                        else if (xx == "图形版" && File.Exists(treeView1.Nodes[i].Text + @"\图形算量客户端\StkClient.exe"))
                        {
                            pathName.Add(treeView1.Nodes[i].Text);
                        }
                        else if ((xx == "翻样表") && File.Exists(treeView1.Nodes[i].Text + @"\翻样系统\FanYang.exe"))
                        {
                            pathName.Add(treeView1.Nodes[i].Text);
                        }
                        else if (xx == "电气专家3.0模板" && File.Exists(treeView1.Nodes[i].Text + @"\电气设计\电气专家3.0\EEBIM3.Design.exe") && !File.Exists(treeView1.Nodes[i].Text + @"\电气设计\电气专家3.0\电气专家3.0 - 副本.Application"))
                        {
                            pathName.Add(treeView1.Nodes[i].Text);
                        }
                        else if (xx == "路桥基建" && File.Exists(treeView1.Nodes[i].Text + @"\路桥基建\sbriefAppsetup.exe"))
                        {
                            pathName.Add(treeView1.Nodes[i].Text);
                        }
                        else if (xx == "E筋工具" && File.Exists(treeView1.Nodes[i].Text + @"\E筋网络\BraletorJG_8.0-离线包.exe"))
                        {
                            pathName.Add(treeView1.Nodes[i].Text);
                        }
                    }
                }
                if (pathName.Count == 0)
                {
                    // Clearing here guarantees that GetEXEPath always starts from an empty tree.
                    treeView1.Nodes.Clear();
                }
            }
            return pathName;
        }


        /// <summary>
        /// Scans every non-removable drive: 图形版 uses FindFiles_CAD, the five other named options
        /// use FindFiles_EJRJ, and any other value searches nothing.
        /// </summary>
        private void GetEXEPath(string xx)
        {
            List<string> paths = new List<string>();
            string[] drivers = Directory.GetLogicalDrives();
            label1.Text = "文件搜索中 → " + (xx == "路桥基建" ? "提示菜单路桥基建.exe ..." : "提示菜单专业版.exe ...");
            // Refresh forces a repaint now, because the scan blocks the UI thread until it
            // finishes.
            label1.Refresh();
            foreach (string dirves in drivers)//全盘遍历
            {
                try
                {
                    if (new DriveInfo(dirves).DriveType != DriveType.Removable)
                    {
                        if (xx == "图形版")//搜索图形版时：用遍历比较准
                        {
                            Common.FindFiles_CAD(dirves, paths);
                        }
                        else if (xx == "专业版" || xx == "翻样表" || xx == "电气专家3.0模板" || xx == "路桥基建" || xx == "E筋工具")//搜索专业版翻样表时:用直接索引法比较快
                        {
                            Common.FindFiles_EJRJ(dirves, paths, xx);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error on one drive, such as a drive that isn't ready, is shown and the
                    // loop moves on to the next drive.
                    MessageBox.Show("遍历 " + dirves + " 时错误：" + ex.Message);
                }
            }
            label1.Text = "";
            if (paths.Count > 0)
            {
                for (int i = 0; i < paths.Count; i++)
                {
                    treeView1.Nodes.Add(paths[i]);
                    // Indexing node i matches paths[i] only because the tree was empty before this
                    // loop.
                    treeView1.Nodes[i].Checked = true;
                }
            }
            else
            {
                // For the remaining options an empty result ends without a message.
                if (xx == "图形版")
                {
                    MessageBox.Show("全盘搜索不到 图形算量客户端\\StkClient.exe, 说明没有或没有安装！");
                }
                else if(xx == "专业版" || xx == "翻样表" || xx == "电气专家3.0模板")
                {
                    MessageBox.Show("全盘搜索不到 " + xx + " ，说明该模块没有安装，点击组件名称进行下载安装试试！");
                }
            }
        }

        private void 修复E筋网络_Click(object sender, EventArgs e)
        {
            // Both calls run before the test, so the second is attempted even if the first fails;
            // the message appears only when both return true.
            bool a = Common.HostsUp();
            bool b = Common.ModifyingFirewallRulu();
            if (a && b)
            {
                MessageBox.Show("请完全关闭浏览器，重新打开浏览器 软件与培训中心，登录个人账户然后同步学习记录！");
            }
        }

        private void 修复料表字体_Click(object sender, EventArgs e)
        {
            Common.InstallFont(@"\更新主程序\修复料表");
        }

        private void 文件搜索_Click(object sender, EventArgs e)
        {
            // Search text shorter than two characters, such as "a", is ignored.
            if (textBox1.TextLength < 2)
            {
                return;
            }
            treeView1.Nodes.Clear();//清除treevies文本
            treeView1.CheckBoxes = false;
            List<string> paths = new List<string>();
            label1.Text = "文件搜索中 → " + textBox1.Text + " ...";
            label1.Refresh();
            try
            {
                // "*.exe" searches with a wildcard; a text starting with '.', such as ".e*", does
                // not.
                bool wildcard = textBox1.Text.Contains("*") && (textBox1.Text[0] != '.');
                if (comboBox1.Text.Length == 0)
                {
                    foreach (string drive in Directory.GetLogicalDrives())
                    {
                        foreach (string fileFullPath in new MFTScanner().EnumerateFiles(drive, textBox1.Text, wildcard))
                        {
                            paths.Add(fileFullPath);
                        }
                    }
                }
                else
                {
                    foreach (string fileFullPath in new MFTScanner().EnumerateFiles(comboBox1.Text, textBox1.Text, wildcard))
                    {
                        paths.Add(fileFullPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the scan early, but any paths already found are still listed.
                MessageBox.Show(ex.Message);
            }
            label1.Text = "";
            if (paths.Count > 0)
            {
                for (int i = 0; i < paths.Count; i++)
                {
                    treeView1.Nodes.Add(paths[i]);
                }
            }
        }

        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Uses the node selected by the right-click handler and opens the folder that contains
            // the listed path.
            contextMenuStrip1.Close();
            if (e.ClickedItem.Text == "打开文件位置")
            {
                System.Diagnostics.Process.Start(Path.GetDirectoryName(treeView1.SelectedNode.Text));
            }
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right) { return; }
            if (e.Node == null) { return; }

            // The node is selected first so that the menu item acts on the node that was
            // right-clicked.
            treeView1.SelectedNode = e.Node;
            contextMenuStrip1.Show(treeView1, e.X, e.Y);
        }

        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Opens the listed path itself: a file in search mode, or a folder in install mode.
            System.Diagnostics.Process.Start(treeView1.SelectedNode.Text);
        }
    }
}
