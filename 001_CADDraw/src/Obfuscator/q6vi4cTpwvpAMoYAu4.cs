// The obfuscator's string decoder, written once: the plug-in's texts stand in Resources/strings.txt
// (one "id<TAB>text" line each, see that file's head), embedded in CADDraw.dll. Every decoder name the
// code calls (StringDecryptor, StringDecoder, StringTable.Get/GetString/DdNo3[], EncryptedStrings, Cass,
// ASCEncoding, "…".ibnnlmtQUS, MuBan.xU) reads the same table: they share one id space.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace D3ENB2lwbSuHcUJqGS
{
    internal static class q6vi4cTpwvpAMoYAu4
    {
        private static readonly Dictionary<int, string> texts = Load();

        public static string ibnnlmtQUS(int id)
        {
            return texts.TryGetValue(id, out string text) ? text : "";
        }

        private static Dictionary<int, string> Load()
        {
            Dictionary<int, string> table = new Dictionary<int, string>();
            Stream stream = typeof(q6vi4cTpwvpAMoYAu4).Assembly.GetManifestResourceStream("CADDraw.Resources.strings.txt");
            if (stream == null) return table;
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    int tab = line.IndexOf('\t');
                    if (line.StartsWith("#") || tab < 1 || !int.TryParse(line.Substring(0, tab), out int id) || table.ContainsKey(id)) continue;
                    table.Add(id, Unescape(line.Substring(tab + 1)));
                }
            }
            return table;
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    if (n == 't' || n == 'n' || n == 'r' || n == '\\') sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                    else sb.Append(c).Append(n); // any other backslash stays, as a regex's \d needs
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}

namespace CADDraw
{
    using D3ENB2lwbSuHcUJqGS;

    // "…".ibnnlmtQUS(id): the literal is the obfuscated text; the id alone finds it.
    internal static class StringDecoderExtensions
    {
        public static string ibnnlmtQUS(this string encrypted, int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
    }

    internal static class StringDecryptor
    {
        public static string Decrypt(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
    }

    internal static class StringDecoder
    {
        public static string Decode(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
    }

    internal static class StringTable
    {
        public static string Get(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
        public static string GetString(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
        public static string ibnnlmtQUS(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }

        // DdNo3[id] (with `using static CADDraw.StringTable;`).
        public static readonly StringIndexer DdNo3 = new StringIndexer();
    }

    internal sealed class StringIndexer
    {
        public string this[int id] { get { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); } }
    }

    internal static class EncryptedStrings
    {
        public static string Get(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
    }

    internal static class Cass
    {
        public static string ibnnlmtQUS(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
    }

    internal static class ASCEncoding
    {
        public static string ibnnlmtQUS(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
    }
}
