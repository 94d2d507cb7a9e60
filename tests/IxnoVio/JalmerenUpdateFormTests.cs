using IxnoVio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests.IxnoVio
{
    // Each job of the update tool, through the form's own click handlers, on folders the test makes: the update
    // folder beside the running program (the form reads Application.StartupPath: under vstest the test host's
    // folder), the install roots in a temp folder. Message boxes are read and closed by a timer.
    public class JalmerenUpdateFormTests : IDisposable
    {
        readonly string update = Path.Combine(Application.StartupPath, "更新主程序");
        readonly string disk = Path.Combine(Path.GetTempPath(), "ixnovio-" + Guid.NewGuid());
        readonly string windir = Environment.GetEnvironmentVariable("windir");
        readonly JalmerenUpdateForm form = new JalmerenUpdateForm();

        public void Dispose()
        {
            form.Dispose();
            Environment.SetEnvironmentVariable("windir", windir);
            foreach (string folder in new[] { update, disk })
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        static string Make(string file, string text = "")
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        T Field<T>(string name) => (T)typeof(JalmerenUpdateForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        List<string> Click(string button)
        {
            var shown = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        shown.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                typeof(JalmerenUpdateForm).GetMethod(button + "_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            }
            return shown;
        }

        [Theory]
        [InlineData("图形版更新", "图形版", "图形算量客户端/StkClient.exe")]
        [InlineData("专业版更新", "专业版", "提示菜单专业版.exe")]
        [InlineData("翻样表更新", "翻样表", "翻样系统/FanYang.exe")]
        [InlineData("模板更新", "电气专家3.0模板", "电气设计/电气专家3.0/EEBIM3.Design.exe")]
        [InlineData("路桥基建更新", "路桥基建", "路桥基建/sbriefAppsetup.exe")]
        public void UpdateFindsTheRootThenCopiesTheUpdateIntoIt(string button, string option, string mark)
        {
            string root = Path.Combine(disk, "E筋专业版");
            Make(Path.Combine(root, mark), "old");
            Make(Path.Combine(update, option, mark), "new");//the update folder looks like a root too: the search skips it
            string log = Make(Path.Combine(root, "更新记录.log"));
            var paths = new List<string>();
            foreach (string drive in new[] { disk, update })
            {
                if (option == "图形版") Common.FindFiles_CAD(drive, paths);
                else Common.FindFiles_EJRJ(drive, paths, option);
            }
            Assert.Equal(new[] { root }, paths);

            TreeNode node = Field<TreeView>("treeView1").Nodes.Add(root);//the first click lists and ticks it
            node.Checked = true;
            Assert.Contains("成功搜索更新 1 个 " + option, Assert.Single(Click(button)));
            Assert.Equal("new", File.ReadAllText(Path.Combine(root, mark)));
            Assert.False(File.Exists(log) || node.Checked);
        }

        [Fact]
        public void UpdateWithoutItsUpdateFolderOnlySaysSo()
        {
            Assert.StartsWith("更新文件夹中未找到 图形版", Assert.Single(Click("图形版更新")));
        }

        [Fact]
        public void ToolInstallCopiesTheToolsAndTheExtrasIntoTheRoot()
        {
            string root = Path.Combine(disk, "E筋");
            Make(Path.Combine(root, "E筋网络", "BraletorJG_8.0-离线包.exe"));
            Make(Path.Combine(update, "E筋工具", "E筋网络", "工具.dll"));
            Make(Path.Combine(update, "附加选项", "附加.dll"));
            var paths = new List<string>();
            Common.FindFiles_EJRJ(disk, paths, "E筋工具");
            Field<TreeView>("treeView1").Nodes.Add(Assert.Single(paths)).Checked = true;
            Assert.Equal(new[] { "本次成功安装 1 个 E筋工具" }, Click("E筋工具安装"));
            Assert.True(File.Exists(Path.Combine(root, "E筋网络", "工具.dll")) && File.Exists(Path.Combine(root, "附加.dll")));
        }

        [Fact]
        public void FontRepairCopiesTheFontsToWindowsButRegistersThemOnlyOnWindows()
        {
            Environment.SetEnvironmentVariable("windir", disk);
            Directory.CreateDirectory(Path.Combine(disk, "Fonts"));
            Make(Path.Combine(update, "修复料表", "料表.ttf"));
            Make(Path.Combine(update, "修复料表", "说明.txt"));
            Assert.Empty(Click("修复料表字体"));//no gdi32 here: not reported as installed
            Assert.Equal(new[] { "料表.ttf" }, Directory.GetFiles(Path.Combine(disk, "Fonts")).Select(Path.GetFileName));
        }

        [Fact]
        public void NetworkRepairRewritesTheHostsEntriesAndNeedsNetshForTheFirewall()
        {
            Environment.SetEnvironmentVariable("windir", disk);
            string hosts = Make(Path.Combine(disk, "System32", "drivers", "etc", "hosts"), "# hosts\n127.0.0.1 localhost\n127.0.0.9 www.ejin.example\n");
            File.SetAttributes(hosts, FileAttributes.ReadOnly);
            Make(Path.Combine(update, "修复E筋网络", "hosts"), "127.0.0.2 www.ejin.example\n");
            Assert.Empty(Click("修复E筋网络"));//no netsh here: the firewall rule fails, so no message
            Assert.Equal(new[] { "# hosts", "127.0.0.1 localhost", "127.0.0.2 www.ejin.example" }, File.ReadAllLines(hosts));
            Assert.False(File.GetAttributes(hosts).HasFlag(FileAttributes.ReadOnly));
            Assert.False(Common.ModifyingFirewallRulu());
        }

        [Fact]
        public void FileSearchListsMatchingFilesFromTwoLetters()
        {
            Make(Path.Combine(disk, "a.dwg"));
            Make(Path.Combine(disk, "sub", "B.DWG"));
            Make(Path.Combine(disk, "c.txt"));
            Field<ComboBox>("comboBox1").Text = disk;
            string[] Search(string text)
            {
                Field<TextBox>("textBox1").Text = text;
                Click("文件搜索");
                return Field<TreeView>("treeView1").Nodes.Cast<TreeNode>().Select(n => Path.GetFileName(n.Text)).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            }
            Assert.Equal(new[] { "B.DWG", "a.dwg" }, Search(".dwg"));
            Assert.Equal(new[] { "c.txt" }, Search("*.txt"));
            Assert.Equal(new[] { "c.txt" }, Search("c"));//one letter: nothing happens
        }
    }
}
