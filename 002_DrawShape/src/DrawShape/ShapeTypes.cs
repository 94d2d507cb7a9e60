using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace DrawShape
{
    /// <summary>A figure of a sketch: drawn, hit-tested through its DrawContext, dragged, edited by its grips.</summary>
    public interface IShape
    {
        /// <summary>Bit 1: selected; bit 2: hidden while an edited copy is shown.</summary>
        int Status { get; set; }
        IShape Clone();
        void Draw(DrawContext g, object mark, bool isDraw, bool drawWZ);
        void Drag(float x, float y, object mark);
        void GetGrip(List<Grip> grips);
        void MoveGrip(Grip g, float x, float y);
        void Transform(Matrix matrix);
    }

    /// <summary>Hands an edited sketch back to the table: mode 1 adds it, mode 2 replaces the current one.</summary>
    public delegate void DelToTable(SteelDrawing drawing, int mode);

    /// <summary>Unit of the lengths shown (parsed by name in SteelDrawing.SetDW).</summary>
    public enum ShapeUnitMode { mm, cm, m, mcm }

    /// <summary>Figure codes of the binary sketch format.</summary>
    public enum ShapeType { Steel, Line, Rect, Circle, Arc, DataText, Text, XJLoop, Length }

    /// <summary>Joint and end types of a bar (stored by number in format versions 3 and 4).</summary>
    public enum JtType
    {
        JTB, JTP, JT_Package, JTP_GJ, JT_PACKAGED4, JTPG_C_Package, PTQ,
        J_MQ, J_MO, J_B, J_M, J_MA_D4, J4S, J_MA, J_MA1, J_MA2, J_MB, J_WA, J_WA1, J_ML, J_MR, J_ML1, J_MR1,
        JT135_90_660_J1S, J_MS, JTA_C_P2, JTA_C_P3, JTA_C_P4, JTA_C_P5, J_MT, J_MU, J_MV, J_MW,
        J_JA, J_JA1, J_JA2, J_JA3, JToot07, JTA_ZC_P1, J_O, J_P, JT135_90_620_J4S, JT_GBJPL, JT_GBJPR,
        SL, YJ, HL, SF, XR
    }

    /// <summary>Kinds of marks a shape hands to the editor (first item of the mark's tuple).</summary>
    public enum Note { Note1 = 1, Jointline = 2, Note4 = 4 }

    /// <summary>States of the selection frame (SizeRectShape).</summary>
    public static class RectStatus
    {
        public const int Normal = 0;
        public const int Resize = 1;
    }

    /// <summary>Status bits of a shape.</summary>
    public static class Status
    {
        /// <summary>Picked for editing: the editor draws the picked copy instead.</summary>
        public const int Marked = 2;
    }
}
