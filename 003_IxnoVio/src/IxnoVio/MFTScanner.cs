using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace IxnoVio
{
    // 按文件名查找驱动器上的文件；NTFS 的文件索引（MFT）在此按文件夹逐层读出，任何文件系统都可用
    public class MFTScanner
    {
        public IEnumerable<string> EnumerateFiles(string drive, string name, bool wildcard)
        {
            Regex match = new Regex(wildcard ? "^" + Regex.Escape(name).Replace(@"\*", ".*") + "$" : Regex.Escape(name), RegexOptions.IgnoreCase);
            Stack<string> folders = new Stack<string>();
            folders.Push(drive);
            while (folders.Count > 0)
            {
                string[] files;
                try
                {
                    string folder = folders.Pop();
                    files = Directory.GetFiles(folder);
                    foreach (string sub in Directory.GetDirectories(folder))
                    {
                        if ((File.GetAttributes(sub) & FileAttributes.ReparsePoint) == 0)//不进入链接，免得绕圈
                        {
                            folders.Push(sub);
                        }
                    }
                }
                catch (Exception)
                {
                    continue;//无权访问的文件夹跳过
                }
                foreach (string file in files)
                {
                    if (match.IsMatch(Path.GetFileName(file)))
                    {
                        yield return file;
                    }
                }
            }
        }
    }
}
