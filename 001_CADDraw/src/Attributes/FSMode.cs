// The text-style choices of ETextStyle_Height.ETextStyle ("tssdeng,gbcbig或txt,hztxt").
namespace CADDraw.Attributes
{
    public class FSMode
    {
        public static readonly FSMode Instance = new FSMode();

        public string FangS { get; } = "tssdeng,gbcbig";

        public string KaiT { get; } = "txt,hztxt";
    }
}
