// Stand-in for the maker's CtTool1_Univ library (not in this repository), written from CADDraw's calls:
// the property-set bases and converters of the column property grids (Attributes_CST, Attributes_Civil),
// the text-style choices (FSMode) and a joint's size (PointInfoL).
using System.Collections;
using System.ComponentModel;

namespace CtTool1_Univ
{
    // A joint's length, width and height (CADDraw.Jiexi.BinaryResourceBinary.Jietou).
    public class PointInfoL
    {
        public double L;
        public double W;
        public double H;

        public PointInfoL(double l, double w, double h)
        {
            L = l;
            W = w;
            H = h;
        }
    }
}

namespace CtTool1_Univ.PropSet
{
    // The text-style choices (font, big font) that CADDraw's TextStyleItem offers.
    public class FSMode
    {
        public static readonly FSMode Instance = new FSMode();

        public string FangS { get; } = "tssdeng,gbcbig";

        public string KaiT { get; } = "txt,hztxt";
    }
}

namespace CtTool1_Univ.XjDataReader
{
    // The values a column property set keeps; its properties read and write them by index.
    public class CstQxBase
    {
        protected string bianhao = "";
        protected string[] pvalue = { "", "", "", "", "", "", "", "" };
        protected bool[] flags = new bool[2];
        protected bool[] flags2 = new bool[1];
        protected int[] flags4 = new int[3];
        protected int cs;
        protected int kd;
        protected int ccjtcd;
        protected string jtlx = "";
    }

    public class CivilQxBase : CstQxBase
    {
    }

    // A list of choices that the grid offers; other text may be typed.
    public abstract class ChoiceConverter : StringConverter
    {
        protected abstract string[] Choices { get; }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection((ICollection)Choices);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }
    }

    // Concrete strength grades.
    public class HntqdPropItem : ChoiceConverter
    {
        protected override string[] Choices => new[] { "C15", "C20", "C25", "C30", "C35", "C40", "C45", "C50", "C55", "C60", "C65", "C70", "C75", "C80" };
    }

    // Rebar strength grades.
    public class GridSteelItem : ChoiceConverter
    {
        protected override string[] Choices => new[] { "HPB300", "HRB335", "HRB400", "HRB500" };
    }

    // A member's number (typed).
    public class gridBmItem : StringConverter
    {
    }

    // A stirrup count (typed).
    public class gjgsItem : StringConverter
    {
    }
}
