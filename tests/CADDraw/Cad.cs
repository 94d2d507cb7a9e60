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
            Started = Output.ToString();
        }

        /// <summary>What the host printed while it loaded the plug-in.</summary>
        public static readonly string Started;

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

        /// <summary>The values of an object's plug-in XData (JCAD_Data_Core); [1] is its kind.</summary>
        public static object[] Data(Entity e) => e.GetXDataForApplication("JCAD_Data_Core").AsArray().Select(v => v.Value).ToArray();
        public static short Kind(Entity e) => (short)Data(e)[1];

        public static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        public static Button Button(Control palette, string text) => All(palette).OfType<Button>().Single(c => c.Text == text);

        /// <summary>Presses a palette button as a Button raises it: a left click MouseDown, MouseClick and Click, a right click only MouseDown and MouseUp.</summary>
        public static void Press(Button button, MouseButtons mouse = MouseButtons.Left)
        {
            var e = new MouseEventArgs(mouse, 1, 5, 5, 0);
            foreach (var on in mouse == MouseButtons.Left ? new[] { "OnMouseDown", "OnMouseClick", "OnClick" } : new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { e });
        }

        /// <summary>Runs code while a timer answers each window of the given type that it opens (a modal dialog).</summary>
        public static void Answering(string formType, Action<Form> answer, Action run)
        {
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == formType && f.Visible).ToArray()) answer(form);
                    timer.Start();
                };
                timer.Start();
                run();
            }
        }

        /// <summary>Runs code while each file dialog it opens (Mono's DialogForm) is answered with the given file name.</summary>
        public static void SavingAs(string file, Action run) => Answering("DialogForm", form =>
        {
            var dialog = form.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = file;
            ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
        }, run);

        /// <summary>Opens the palette's tab and gives the rows of its property grid.</summary>
        public static IEnumerable<GridItem> GridRows(Control palette)
        {
            ((TabControl)palette.Parent.Parent).SelectedTab = (TabPage)palette.Parent;
            var root = All(palette).OfType<PropertyGrid>().Single().SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            return Rows(root);
        }

        /// <summary>Opens the palette's tab, right-clicks its settings row and gives the menu item.</summary>
        public static ToolStripItem GridMenuItem(Control palette, string row, string item)
        {
            var grid = All(palette).OfType<PropertyGrid>().Single();
            grid.SelectedGridItem = GridRows(palette).First(r => r.Label.Contains(row));
            grid.ContextMenuStrip.Show(grid, System.Drawing.Point.Empty);
            return grid.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == item);
        }

        /// <summary>Opens the palette's tab, right-clicks its settings row and chooses the menu item.</summary>
        public static void GridMenu(Control palette, string row, string item) => GridMenuItem(palette, row, item).PerformClick();

        static IEnumerable<GridItem> Rows(GridItem item) => item.GridItems.Cast<GridItem>().SelectMany(i => new[] { i }.Concat(Rows(i)));
    }
}
