/*
 * Previews a closed, wide, red polyline through a list of points while the user picks the next
 * point. The list starts with the start point twice, and Sampler overwrites only its last entry
 * with the cursor point. WorldDraw rebuilds the polyline from the whole list and keeps a copy in
 * pLine. isUndoing records that input ended by cancel, by the "闭合" keyword, or by any other result
 * that is not a point.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;

namespace CADDraw.DrawRule
{
    public class PolyLine_FB_Jig : DrawJig
    {
        public Point3dCollection Pts;
        public Point3d TemPoint;

        public bool isUndoing;

        public int LineWidth;

        public Polyline pLine;

        public PolyLine_FB_Jig(Point3d spt)
        {
            Pts = new Point3dCollection();
            LineWidth = 60;
            pLine = new Polyline();
            // The second copy is the moving entry that Sampler overwrites; this class itself never
            // adds more points to the list.
            Pts.Add(spt);
            Pts.Add(spt);
            Tool.Tools.SetScale(ref LineWidth);
        }

        /// <summary>
        /// 从用户那里获取DrawJig所需的点
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigPromptPointOptions = new JigPromptPointOptions();
            jigPromptPointOptions.UserInputControls = UserInputControls.InitialBlankTerminatesInput;
            jigPromptPointOptions.Message = "\n 指定下一点: ";
            PromptPointResult sRes = prompts.AcquirePoint(jigPromptPointOptions);
            if (sRes.Status == PromptStatus.Cancel)
            {
                isUndoing = true;
                return SamplerStatus.Cancel;
            }
            if (sRes.Status == PromptStatus.Keyword)
            {
                if (sRes.StringResult == "闭合")
                {
                    isUndoing = true;
                }
                // A keyword returns OK without moving any point.
                return SamplerStatus.OK;
            }
            if (sRes.Status == PromptStatus.OK)
            {
                // An unchanged cursor point returns NoChange, so AutoCAD skips the redraw.
                if (TemPoint == sRes.Value)
                {
                    return SamplerStatus.NoChange;
                }
                TemPoint = sRes.Value;
                Pts[Pts.Count - 1] = TemPoint;
                return SamplerStatus.OK;
            }
            isUndoing = true;
            return SamplerStatus.Cancel;

        }

        /// <summary>
        /// World几何图形的绘制
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            try
            {
                Polyline polyline = new Polyline();
                for (int i = 0; i < Pts.Count; i++)
                {
                    polyline.AddVertexAt(i, Pts[i].Convert2d(Tool.Tools.Eplane()), 0.0, 0.0, 0.0);
                }
                polyline.ConstantWidth = LineWidth;
                // Closing adds the segment from the last point back to the first, so with only the
                // two initial entries the preview is a single segment.
                polyline.Closed = true;
                polyline.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Red);
                polyline.ColorIndex = 1;
                draw.Geometry.Polyline(polyline, 0, polyline.NumberOfVertices - 1);
                // The clone keeps the last previewed shape, with its width, closure and colour,
                // readable through pLine after the drag; the preview polyline itself is disposed.
                pLine = (Polyline)polyline.Clone();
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
