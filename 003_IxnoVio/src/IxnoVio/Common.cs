using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IxnoVio
{
    public static class Common
    {
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int AddFontResource(string file);

        //各组件安装目录下的标志文件，与 JalmerenUpdateForm.GetTreeView 的判断一致
        private static readonly Dictionary<string, string[]> marks = new Dictionary<string, string[]>
        {
            { "图形版", new[] { "图形算量客户端", "StkClient.exe" } },
            { "专业版", new[] { "提示菜单专业版.exe" } },
            { "翻样表", new[] { "翻样系统", "FanYang.exe" } },
            { "电气专家3.0模板", new[] { "电气设计", "电气专家3.0", "EEBIM3.Design.exe" } },
            { "路桥基建", new[] { "路桥基建", "sbriefAppsetup.exe" } },
            { "E筋工具", new[] { "E筋网络", "BraletorJG_8.0-离线包.exe" } },
        };

        private static string UpdateFolder(string name)
        {
            return Path.Combine(Application.StartupPath, "更新主程序", name);
        }

        private static string WindowsFolder(string name)
        {
            return Environment.GetEnvironmentVariable("windir") + @"\" + name;
        }

        public static void CopyFolder(string sourcePath, string destPath)
        {
            Directory.CreateDirectory(destPath);
            foreach (string file in Directory.GetFiles(sourcePath))
            {
                File.Copy(file, Path.Combine(destPath, Path.GetFileName(file)), true);
            }
            foreach (string folder in Directory.GetDirectories(sourcePath))
            {
                CopyFolder(folder, Path.Combine(destPath, Path.GetFileName(folder)));
            }
        }

        public static void CancelReadOnlyAndHide(string file)
        {
            File.SetAttributes(file, File.GetAttributes(file) & ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System));
        }

        public static void FindFiles_CAD(string drive, List<string> paths)
        {
            FindFiles_EJRJ(drive, paths, "图形版");
        }

        public static void FindFiles_EJRJ(string drive, List<string> paths, string option)
        {
            string[] mark = marks[option];
            string own = UpdateFolder("");
            foreach (string file in new MFTScanner().EnumerateFiles(drive, mark[mark.Length - 1], false))
            {
                string root = file;
                foreach (string part in mark)
                {
                    root = Path.GetDirectoryName(root);
                }
                if (root != null && File.Exists(Path.Combine(root, Path.Combine(mark))) && !root.StartsWith(own, StringComparison.OrdinalIgnoreCase) && !paths.Contains(root)
                    && (option != "专业版" || Path.GetFileName(root).Contains(option))
                    && (option != "电气专家3.0模板" || !File.Exists(Path.Combine(root, "电气设计", "电气专家3.0", "电气专家3.0 - 副本.Application"))))
                {
                    paths.Add(root);
                }
            }
        }

        public static void InstallJalmerenTools(List<string> paths, bool extra)
        {
            string tools = UpdateFolder("E筋工具");
            if (!Directory.Exists(tools))
            {
                MessageBox.Show("更新文件夹中未找到 E筋工具 ，请确认 E筋工具安装 工具在独立空间运行！");
                return;
            }
            try
            {
                foreach (string path in paths)
                {
                    CopyFolder(tools, path);
                    if (extra && Directory.Exists(UpdateFolder("附加选项")))
                    {
                        CopyFolder(UpdateFolder("附加选项"), path);
                    }
                }
                MessageBox.Show("本次成功安装 " + paths.Count.ToString() + " 个 E筋工具");
            }
            catch (Exception ex)
            {
                MessageBox.Show("安装E筋工具出现错误：" + ex.Message);
            }
        }

        public static bool InstallFont(string folder)
        {
            string fonts = WindowsFolder("Fonts");
            string sourcePath = Application.StartupPath + folder;
            if (!Directory.Exists(fonts) || !Directory.Exists(sourcePath))
            {
                return false;
            }
            int count = 0;
            try
            {
                foreach (string file in Directory.GetFiles(sourcePath))
                {
                    string name = Path.GetFileName(file);
                    string ext = Path.GetExtension(name).ToLower();
                    if (ext != ".ttf" && ext != ".ttc" && ext != ".otf")
                    {
                        continue;
                    }
                    string dest = Path.Combine(fonts, name);
                    if (!File.Exists(dest))
                    {
                        File.Copy(file, dest);
                    }
                    if (AddFontResource(dest) == 0)
                    {
                        return false;
                    }
                    Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts", Path.GetFileNameWithoutExtension(name) + " (TrueType)", name);
                    count++;
                }
            }
            catch (Exception)//没有 gdi32（非 Windows）或没有权限
            {
                return false;
            }
            MessageBox.Show("成功安装 " + count.ToString() + " 个料表字体！");
            return true;
        }

        //更新文件夹中 修复E筋网络\hosts 的各行：IP 与域名
        private static List<string[]> HostsLines()
        {
            List<string[]> lines = new List<string[]>();
            string file = UpdateFolder(Path.Combine("修复E筋网络", "hosts"));
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 1 && !parts[0].StartsWith("#"))
                    {
                        lines.Add(parts);
                    }
                }
            }
            return lines;
        }

        public static bool HostsUp()
        {
            string hosts = WindowsFolder(@"System32\drivers\etc\hosts");
            List<string[]> entries = HostsLines();
            if (!File.Exists(hosts) || entries.Count == 0)
            {
                return false;
            }
            try
            {
                HashSet<string> names = new HashSet<string>(entries.SelectMany(x => x.Skip(1)), StringComparer.OrdinalIgnoreCase);
                List<string> lines = File.ReadAllLines(hosts).Where(line => line.TrimStart().StartsWith("#") || !line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Any(names.Contains)).ToList();
                lines.AddRange(entries.Select(x => string.Join(" ", x)));
                CancelReadOnlyAndHide(hosts);
                File.WriteAllLines(hosts, lines);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool ModifyingFirewallRulu()
        {
            string netsh = WindowsFolder(@"System32\netsh.exe");
            List<string[]> entries = HostsLines();
            if (!File.Exists(netsh) || entries.Count == 0)
            {
                return false;
            }
            try
            {
                RunHidden(netsh, "advfirewall firewall delete rule name=\"E筋网络\"");
                return RunHidden(netsh, "advfirewall firewall add rule name=\"E筋网络\" dir=out action=allow remoteip=" + string.Join(",", entries.Select(x => x[0]).Distinct()));
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool RunHidden(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
                return process.ExitCode == 0;
            }
        }
    }
}
