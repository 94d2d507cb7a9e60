// Part of the AutoCAD stand-in, with no AutoCAD counterpart: the command line that AutoCAD's window has. It holds
// the typed text that the Editor's prompts read (the host types standard input into it, a test may type any text),
// the strings that Document.SendStringToExecute queues until the running command ends, and writes prompts,
// echoed answers and Editor.WriteMessage text to Output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Autodesk.AutoCAD.EditorInput
{
    public static class CommandLine
    {
        static readonly object sync = new object();
        static readonly StringBuilder typed = new StringBuilder();
        static readonly List<string> afterCommand = new List<string>();
        static bool atLineStart = true;

        public static TextWriter Output { get; set; } = Console.Out;

        /// <summary>Whether each answer read is written after its prompt, as a transcript shows it.</summary>
        public static bool Echo { get; set; } = true;

        /// <summary>Called while no typed text is waiting; answers false once no more will come (the answer is then a cancel).</summary>
        public static Func<bool> Wait { get; set; }

        public static bool InCommand { get; private set; }

        /// <summary>Set once all input has been read and no more will come.</summary>
        public static bool AtEnd { get; private set; }

        public static void Type(string text)
        {
            lock (sync) { typed.Append(text); AtEnd = false; }
        }

        /// <summary>Runs text as if typed: at once when no command runs, else after the running command.</summary>
        public static void Send(string text)
        {
            lock (sync)
            {
                if (InCommand) afterCommand.Add(text);
                else typed.Insert(0, text);
            }
        }

        public static void BeginCommand() => InCommand = true;

        public static void EndCommand()
        {
            lock (sync)
            {
                InCommand = false;
                typed.Insert(0, string.Concat(afterCommand));
                afterCommand.Clear();
            }
        }

        public static void Write(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            if (atLineStart && text[0] == '\n') text = text.Substring(1);
            Output.Write(text.Replace("\n", Environment.NewLine));
            if (text.Length > 0) atLineStart = text[text.Length - 1] == '\n';
            Output.Flush();
        }

        /// <summary>Reads one answer, ended by a newline, or by a space too unless spaces are allowed.
        /// Gives "" for Enter and null for a cancel (ESC, or the end of input).</summary>
        public static string Read(bool allowSpaces)
        {
            string answer = null;
            while (answer == null)
            {
                lock (sync)
                {
                    int end = 0;
                    while (end < typed.Length && typed[end] != '\n' && typed[end] != '\r' && (allowSpaces || typed[end] != ' ')) end++;
                    if (end < typed.Length)
                    {
                        answer = typed.ToString(0, end);
                        int skip = typed[end] == '\r' && end + 1 < typed.Length && typed[end + 1] == '\n' ? 2 : 1;
                        typed.Remove(0, end + skip);
                    }
                }
                if (answer == null && (Wait == null || !Wait()))
                {
                    lock (sync)
                    {
                        answer = typed.Length > 0 ? typed.ToString() : null;
                        typed.Clear();
                    }
                    if (answer == null) { AtEnd = true; break; }
                }
            }
            if (answer != null && (answer.IndexOf('\x1b') >= 0 || answer.Trim().Equals("ESC", StringComparison.OrdinalIgnoreCase)))
                answer = null;
            if (Echo && !AtEnd) Write((answer ?? "*Cancel*") + "\n");
            else atLineStart = true;
            return answer;
        }
    }
}
