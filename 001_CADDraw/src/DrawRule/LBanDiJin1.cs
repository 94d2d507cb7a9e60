/*
 * Shows a list of polyline frames while the user moves the cursor, draws an X over each frame that
 * contains the cursor, and remembers that frame's index. Sampler stores each acquired point in
 * pickPoint. WorldDraw then redraws every frame and runs the containment test against that point.
 * The caller reads Index after the drag finishes.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Tool;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Attributes;

namespace CADDraw.DrawRule
{
    public class LBanDiJin1 : DrawJig
    {
        /// <summary>
        /// Stays null until the first sample, so nothing is crossed before the cursor moves.
        /// </summary>
        internal Point3d? pickPoint = null;
        private List<Polyline> frames = new List<Polyline>();
        /// <summary>
        /// Holds the last frame found to contain the point; if several frames do, the highest index
        /// wins. It keeps its previous value, starting at 0, when no frame contains the point.
        /// </summary>
        internal int Index;

        public LBanDiJin1(List<Polyline> p)
        {            
            this.frames = p;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions pointOptions = new JigPromptPointOptions
            {
                UserInputControls = UserInputControls.AcceptOtherInputString,
                Cursor = CursorType.NoSpecialCursor,
                Message = "\n请选择要进行板锯排版操作的图框",
                AppendKeywordsToMessage = false
            };
            PromptPointResult dragResult = prompts.AcquirePoint(pointOptions);
            // Stored before the status check, so a cancelled prompt still leaves its value here.
            this.pickPoint = dragResult.Value;
            if (dragResult.Status == PromptStatus.Cancel)
            {
                return SamplerStatus.Cancel;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            for (int i = 0; i < frames.Count; i++)
            {
                draw.Geometry.Polyline(frames[i], 0, frames[i].NumberOfVertices);
                if (this.pickPoint.HasValue && Tools.GetPointContainment(frames[i], this.pickPoint.Value))
                {
                    Index = i;
                    DrawCross(this.frames[i], draw);
                }
            }
            return true;
        }

        private void DrawCross(Polyline polyline, WorldDraw draw)
        {
            // Crosses the diagonals between vertices 0–2 and 1–3, which assumes at least four
            // vertices, as in a rectangle.
            draw.Geometry.WorldLine(polyline.GetPoint3dAt(0), polyline.GetPoint3dAt(2));
            draw.Geometry.WorldLine(polyline.GetPoint3dAt(1), polyline.GetPoint3dAt(3));
        }       
    }
}
