// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.Windows), written from the plug-in's calls:
// a PaletteSet is a real WinForms tool window whose tabs host the controls added to it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.AutoCAD.Windows
{
    public enum DockSides { None = 0, Left = 1, Right = 2, Top = 4, Bottom = 8 }

    /// <summary>A window AutoCAD shows; the base has no screen window (a zero handle) and keeps its size.</summary>
    public class Window
    {
        Size size;
        public virtual IntPtr Handle => IntPtr.Zero;
        public virtual Size Size { get => size; set => size = value; }
    }

    public class Palette
    {
        internal Palette(string name) { Name = name; }
        public string Name { get; }
    }

    public class PaletteSetSizeEventArgs : EventArgs
    {
        internal PaletteSetSizeEventArgs(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    public delegate void PaletteSetSizeEventHandler(object sender, PaletteSetSizeEventArgs e);

    public class PaletteSet : Window, IDisposable
    {
        readonly Form form;
        readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        public PaletteSet(string name)
        {
            form = new Form { Text = name, FormBorderStyle = FormBorderStyle.SizableToolWindow, StartPosition = FormStartPosition.Manual, ShowInTaskbar = false };
            form.Controls.Add(tabs);
            // closing a palette set hides it, as AutoCAD does; Visible shows it again
            form.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; form.Hide(); } };
            form.SizeChanged += (s, e) => SizeChanged?.Invoke(this, new PaletteSetSizeEventArgs(form.Width, form.Height));
        }

        public event PaletteSetSizeEventHandler SizeChanged;

        public override IntPtr Handle => form.Handle;
        public override Size Size { get => form.Size; set => form.Size = value; }
        public Size MinimumSize { get => form.MinimumSize; set => form.MinimumSize = value; }
        public Point Location { get => form.Location; set => form.Location = value; }
        public DockSides DockEnabled { get; set; }
        public bool Visible { get => form.Visible; set => form.Visible = value; }

        public Palette Add(string name, Control control)
        {
            var page = new TabPage(name);
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            tabs.TabPages.Add(page);
            UseContextMenuStrips(control);
            return new Palette(name);
        }

        /// <summary>Mono's PropertyGrid carries a ContextMenu of its own, which hides the grid's ContextMenuStrip; .NET's has none.</summary>
        static void UseContextMenuStrips(Control control)
        {
            if (control is PropertyGrid grid && grid.ContextMenuStrip != null) grid.ContextMenu = null;
            foreach (Control child in control.Controls) UseContextMenuStrips(child);
        }

        public void Close() => form.Hide();

        public void Dispose() => form.Dispose();
    }
}
