/*
 * Drags a rectangle with one corner fixed at the start point and the opposite corner at the
 * cursor. Sampler stores each accepted point as the opposite corner. WorldDraw rebuilds the four
 * corners into Pts and previews them as a closed wide polyline, and Value returns the opposite
 * corner.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;

namespace CADDraw.DrawRule
{
    public class Rect_FB_Jig : DrawJig
    {
        public Point3d Spt, Ept;
        public int LineWidth;
        public Point3dCollection Pts;

        public Point3d Value => Ept;

        public Rect_FB_Jig(Point3d pt)
        {
            LineWidth = 40;
            Pts = new Point3dCollection();
            Ept = (Spt = pt);
            // Width starts at 40 and is then adjusted by Tools.SetScale.
            Tool.Tools.SetScale(ref LineWidth);
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigPromptPointOptions = new JigPromptPointOptions();
            jigPromptPointOptions.UserInputControls = (UserInputControls.NoDwgLimitsChecking | UserInputControls.NoNegativeResponseAccepted | UserInputControls.NoZeroResponseAccepted);
            jigPromptPointOptions.DefaultValue = default(Point3d);
            jigPromptPointOptions.Message = "\n选择下一点";
            jigPromptPointOptions.AppendKeywordsToMessage = false;
            PromptPointResult promptPointResult = prompts.AcquirePoint(jigPromptPointOptions);
            if (promptPointResult.Status == PromptStatus.OK)
            {
                Ept = promptPointResult.Value;
                return SamplerStatus.OK;
            }
            return SamplerStatus.Cancel;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            try
            {
                Polyline polyline = new Polyline(4);
                // Cleared on every redraw so Pts holds only the four corners of the latest
                // preview.
                Pts.Clear();
                // Spt (0,0,0) and Ept (100,50,0) give (0,0,0), (0,50,0), (100,50,0), (100,0,0);
                // the two built corners take Z 0 whatever Z the picked points have.
                Point3d[] array = new Point3d[4]
                {
                    Spt,
                    new Point3d(Spt.X, Ept.Y, 0.0),
                    Ept,
                    new Point3d(Ept.X, Spt.Y, 0.0)
                };
                for (int i = 0; i < 4; i++)
                {
                    Pts.Add(array[i]);
                    // Each vertex is inserted at index 0, so the polyline holds the corners in
                    // reverse order of Pts; the closed outline is the same either way.
                    polyline.AddVertexAt(0, array[i].Convert2d(Tool.Tools.Eplane()), 0.0, 0.0, 0.0);
                }
                polyline.ConstantWidth = LineWidth;
                polyline.Closed = true;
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
