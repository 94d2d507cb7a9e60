using System.Collections.Generic;
using System.IO;
using System.Text;

namespace StringResources
{
    /// <summary>The library's texts by number, read from StringTable.txt (lines "id&lt;TAB&gt;text") shipped inside DrawShape.dll.</summary>
    public static class StringTable
    {
        static Dictionary<int, string> texts;

        public static string Get(int id)
        {
            if (texts == null)
            {
                var table = new Dictionary<int, string>();
                using (Stream s = typeof(StringTable).Assembly.GetManifestResourceStream("StringTable.txt"))
                using (var reader = new StreamReader(s, Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) table[int.Parse(line.Substring(0, tab))] = line.Substring(tab + 1);
                    }
                }
                texts = table;
            }
            return texts[id];
        }

        public static string GetString(int id)
        {
            return Get(id);
        }
    }
}
