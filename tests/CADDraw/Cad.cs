using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CADDraw;
using Xunit;

namespace Tests.CADDraw
{
    // The plug-in driven as a user drives it: started once through the host's own loading code (stubs/AcadHost),
    // commands and answers typed at the host's command line. Message boxes are read and closed by a timer.
    static class Cad
    {
        public static readonly StringWriter Output = new StringWriter();

        static Cad()
        {
            CommandLine.Output = Output;
            Assert.True(AcadHost.Program.Open(new[] { typeof(AutoDraw).Assembly.Location }));
        }

        public static void Start() { }

        /// <summary>Opens a new empty drawing (the plug-in sets it up as AutoCAD's DocumentActivated makes it do).</summary>
        public static Database NewDrawing() => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Add("acad.dwt").Database;

        /// <summary>Types the text at the command line and runs it to its end; gives what was printed and the message boxes shown.</summary>
        public static (string printed, List<string> boxes) Type(string text)
        {
            int from = Output.GetStringBuilder().Length;
            CommandLine.Type(text);
            var boxes = Dismissing(AcadHost.Program.Loop);
            return (Output.ToString().Substring(from), boxes);
        }

        /// <summary>The entities of the active drawing's model space.</summary>
        public static List<Entity> ModelSpace()
        {
            var db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var space = (BlockTableRecord)tr.GetObject(blocks[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                return space.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        /// <summary>Runs code that may show message boxes: each is closed at once and its text kept.</summary>
        public static List<string> Dismissing(Action action)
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
                action();
            }
            return shown;
        }
    }
}
