/*
 * Previews a polyline being drawn point by point. Pts and Bugles are parallel lists whose last
 * entry is a moving point that follows the cursor. Sampler either updates that point or, for the
 * P, L and U keywords, sets isArcSeg or isUndoing for the caller to act on after the drag.
 * WorldDraw rebuilds a PolyLineShape from both lists on every redraw, and SetBulge turns the
 * current segment into an arc.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CADDraw.Shape;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using CADDraw.Attributes;

namespace CADDraw.DrawRule
{
    public class PolyLine_jig : DrawJig
    {
        /// <summary>
        /// Bulge is tan of a quarter of the arc angle, so -1 gives a clockwise semicircle.
        /// </summary>
        private double arcBulge = -1;
        public Point3dCollection Pts = new Point3dCollection();
        public List<double> Bugles = new List<double>();
        public Point3d TemPoint;
        public bool isArcSeg;
        public bool isUndoing;
        /// <summary>
        /// The start point is added twice, once as the fixed first vertex and once as the moving
        /// point, so the lists start with two entries and zero bulges.
        /// </summary>
        public PolyLine_jig(Point3d spt)
        {
            this.Pts.Add(spt);
            this.Bugles.Add(0);
            this.Pts.Add(spt);
            this.Bugles.Add(0);
        }

        public void SetBulge()
        {
            // Second-to-last is the vertex that begins the segment ending at the moving point.
            // Both lists need at least two entries.
            this.Bugles[this.Bugles.Count - 2] = arcBulge;
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions pointOptions = new JigPromptPointOptions();
            pointOptions.UserInputControls = (UserInputControls.Accept3dCoordinates | UserInputControls.NoZeroResponseAccepted
                | UserInputControls.NoNegativeResponseAccepted | UserInputControls.NullResponseAccepted);
            pointOptions.UseBasePoint = true;
            // Rubber-banding from the last fixed vertex, not from the moving point.
            pointOptions.BasePoint = this.Pts[this.Pts.Count - 2];
            pointOptions.SetMessageAndKeywords("\n请输入下一个点 [附加圆弧段(P)/附加线性段(L)/撤销(U)]:", "P L U");
            PromptPointResult dragResult = prompts.AcquirePoint(pointOptions);
            if (dragResult.Status == PromptStatus.Keyword)
            {
                if (dragResult.StringResult == "P")
                {
                    this.isArcSeg = true;
                }
                else if (dragResult.StringResult == "L")
                {
                    this.isArcSeg = false;
                }
                else if (dragResult.StringResult == "U")
                {
                    this.isUndoing = true;
                }
                // A keyword leaves the moving point where it was and only sets flags.
                return SamplerStatus.OK;
            }
            else if (dragResult.Status == PromptStatus.OK)
            {
                // An unchanged cursor position returns NoChange, so the preview is not redrawn.
                if (this.TemPoint == dragResult.Value)
                {
                    return SamplerStatus.NoChange;
                }
                else
                {
                    this.TemPoint = dragResult.Value;
                    this.Pts[this.Pts.Count - 1] = this.TemPoint;
                    return SamplerStatus.OK;
                }
            }
            else
            {
                // Cancel and every other non-point, non-keyword result are also flagged as undo.
                this.isUndoing = true;
                return SamplerStatus.Cancel;
            }
        }
        protected override bool WorldDraw(WorldDraw draw)
        {
            PolyLineShape polyLine = new PolyLineShape(this.Pts, this.Bugles);
            polyLine.setInfo(true);
            return polyLine.WorldDraw(draw);
        }
    }
}
