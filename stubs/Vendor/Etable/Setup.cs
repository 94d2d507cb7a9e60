// Stand-in for the settings of the rebar-table program Etable (not in this repository) that DrawShape reads
// and writes: the sketch font size, the sketch editor's window option, the last data-text name, the angle mark.
namespace Etable
{
    public class Table
    {
        /// <summary>The table's settings.</summary>
        public static Setup setup = new Setup();
    }

    public class Setup
    {
        /// <summary>Smallest font size of a sketch's length labels.</summary>
        public int JTFontSize = 9;
    }

    public static class CommonSetup
    {
        /// <summary>Name of the last data text placed in a sketch (R1, R2, ...).</summary>
        public static string p7 = "";
        /// <summary>The sketch editor keeps its place on the screen.</summary>
        public static bool JTFormLocation = false;
    }

    public static class Config
    {
        /// <summary>Mark of a text that gives the bend angle of a sketch, as in "∠45".</summary>
        public static string StrPl = "∠";
    }
}
