using System;
using System.Windows.Forms;
using DrawShape;

namespace DrawShapeExample
{
    /// <summary>
    /// The rebar-table program's part, in short: builds the sketch of a bar from its end types and lengths,
    /// opens the sketch editor and prints every sketch the editor hands back (save buttons).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // both ends hooked (J_MA: hook lengths 150 and 300), one straight length of 6000
            SteelDrawing sketch = CreateSeltetra.CreateSeltetra_ZY(
                new[] { "J_MA", "150", "300", "" }, new[] { "J_MA", "150", "300", "" }, new[] { "6000" }, new string[0]);
            Print(sketch, 0);
            Application.Run(SteelDrawing.OpenWindow(sketch, Print));
        }

        static void Print(SteelDrawing drawing, int mode)
        {
            Console.WriteLine((mode == 0 ? "sketch" : mode == 1 ? "added" : "replaced") + ": " + drawing.GetStr());
            Console.WriteLine("lengths: " + string.Join(" ", drawing.GetCD()));
        }
    }
}
