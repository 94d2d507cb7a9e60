/*
 * Drags a wide rubber-band segment from a fixed start point to the cursor while a point is picked.
 * Sampler stores each accepted cursor point as the end point, and WorldDraw previews the segment
 * from the start to that point. After the drag, Value returns the last end point.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;

namespace CADDraw.DrawRule
{
    public class Line_FB_Jig : DrawJig
    {
        private Point3d Spt;

        private Point3d Ept;

        public Point3d Value => Ept;

        public Line_FB_Jig(Point3d spt)
        {
            // Both ends start at the given point, so Value returns the start point if no point is
            // ever accepted.
            Ept = (Spt = spt);
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigPromptPointOptions = new JigPromptPointOptions();
            jigPromptPointOptions.UserInputControls = (UserInputControls.NoDwgLimitsChecking | UserInputControls.NoNegativeResponseAccepted | UserInputControls.NoZeroResponseAccepted);
            jigPromptPointOptions.DefaultValue = default(Point3d);
            jigPromptPointOptions.Message = "\n选择下一点";
            // With a base point set, AutoCAD draws its own rubber-band line from the start point
            // alongside the preview.
            jigPromptPointOptions.UseBasePoint = true;
            jigPromptPointOptions.BasePoint = Spt;
            jigPromptPointOptions.AppendKeywordsToMessage = false;
            PromptPointResult promptPointResult = prompts.AcquirePoint(jigPromptPointOptions);
            if (promptPointResult.Status == PromptStatus.OK)
            {
                Ept = promptPointResult.Value;
                return SamplerStatus.OK;
            }
            // Any status other than OK cancels the drag and leaves the end point at its last
            // accepted value.
            return SamplerStatus.Cancel;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            try
            {
                Line line = new Line(Spt, Ept);
                Polyline polyline = new Polyline(2);
                polyline.AddVertexAt(0, Spt.Convert2d(Tool.Tools.Eplane()), 0.0, 0.0, 0.0);
                polyline.AddVertexAt(1, Ept.Convert2d(Tool.Tools.Eplane()), 0.0, 0.0, 0.0);
                // The preview width is a fixed 40 and is not passed through Tools.SetScale as in
                // the other jigs.
                polyline.ConstantWidth = 40.0;
                draw.Geometry.Polyline(polyline, 0, polyline.NumberOfVertices - 1);
                polyline.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
        }
    }
}
