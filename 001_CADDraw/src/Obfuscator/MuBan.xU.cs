// MuBan.xU: the string decoder under the name Palettes.cs calls it by; it reads the same table.
using D3ENB2lwbSuHcUJqGS;

namespace CADDraw.MoBan
{
    public partial class MuBan
    {
        internal static class xU
        {
            public static string ibnnlmtQUS(int id) { return q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(id); }
        }
    }
}
