/*
 * Jig with three modes, picked by the constructor. A start point previews a new SteelShape from
 * that base point to the cursor. An existing SteelShape is shifted sideways, perpendicular to its
 * own direction. A PolyLineShape is previewed as a copy moved so the midpoint of its start and end
 * points follows the cursor. Sampler stores each accepted point in pointStart, with Z set to zero
 * and passed through AdjustPoint. WorldDraw renders whichever mode is set. Value returns that
 * point after the drag.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using CADDraw.Shape;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using CADDraw.Tool;
using Autodesk.AutoCAD.EditorInput;

namespace CADDraw.DrawRule
{
    public class SteelShape_Jig : DrawJig
    {
        private Point3d basePoint;

        private Point3d pointStart;

        private SteelShape steel;

        private PolyLineShape polyLine;

        public SteelShape_Jig(Point3d spt)
        {
            // Round-tripping through Point2d sets Z to zero.
            Point3d pt = spt.ToPoint2d().ToPoint3d().AdjustPoint();
            Point3d startPoint = pt;
            this.pointStart = pt;
            this.basePoint = startPoint;
        }

        /// <summary>
        /// In this mode and the polyline mode, basePoint stays at the origin and is unused.
        /// </summary>
        public SteelShape_Jig(SteelShape steel)
        {
            this.steel = steel;
        }

        public SteelShape_Jig(PolyLineShape steel)
        {
            this.polyLine = steel;
        }

        public Point3d Value => pointStart;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions pointOptions = new JigPromptPointOptions();
            pointOptions.UserInputControls =
                UserInputControls.Accept3dCoordinates | UserInputControls.NoZeroResponseAccepted | UserInputControls.NoNegativeResponseAccepted;
            pointOptions.DefaultValue = new Point3d();
            pointOptions.AppendKeywordsToMessage = false;
            bool flag = false;            
            PromptPointResult dragResult;
            // The polyline mode is checked first, then the new-steel mode, then shifting the given
            // steel.
            if (this.polyLine != null)
            {
                dragResult = prompts.AcquirePoint(pointOptions);
                flag = dragResult != null && dragResult.Status == PromptStatus.OK;
            }
            else if (this.steel == null)
            {
                pointOptions.Message = "\n请输入下一个点 ";
                pointOptions.UseBasePoint = true;
                pointOptions.BasePoint = this.basePoint;               
                dragResult = prompts.AcquirePoint(pointOptions);
                flag = dragResult != null && dragResult.Status == PromptStatus.OK;
            }
            else
            {
                dragResult = prompts.AcquirePoint(pointOptions);
                if (dragResult.Status == PromptStatus.OK)
                {
                    //这里要变向,因为两点确定钢板U向已经定了，所以只能按照钢板U向方向位移来判断
                    Vector3d normalUV = this.steel.endPoint - this.steel.startPoint;
                    normalUV = normalUV.GetNormal();
                    Vector3d normalVU = normalUV.RotateBy(Math.PI / 2, Vector3d.ZAxis);
                    Vector3d vector3d = dragResult.Value - Tools.MidPoint(this.steel.startPoint, steel.endPoint);
                    Vector3d vectorV = normalVU * (vector3d.X * normalVU.X + vector3d.Y * normalVU.Y);
                    this.steel.startPoint = this.steel.startPoint.Add(vectorV);
                    this.steel.endPoint = this.steel.endPoint.Add(vectorV);
                    flag = true;
                }
            }
            if (flag)
            {
                // Any accepted point returns OK; this jig never reports NoChange.
                this.pointStart = dragResult.Value.ToPoint2d().ToPoint3d().AdjustPoint();
                return SamplerStatus.OK;
            }
            // Any status other than OK, including a null result, ends the drag as cancelled.
            return SamplerStatus.Cancel;
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (this.polyLine != null)
            {
                // Offset from the original polyline's start–end midpoint to the cursor.
                Vector3d vector = this.pointStart - Tools.MidPoint(this.polyLine.startPoint, this.polyLine.endPoint);
                PolyLineShape polyLineShape = this.polyLine.CopyShape();
                // Vertices of the copy are rewritten from the original's vertices plus the offset,
                // keeping each bulge. The original polyline is only read, never changed.
                for (int i = 0; i < polyLineShape.mPoly.NumberOfVertices; i++)
                {
                    polyLineShape.vectors[i] = new PolyVector(this.polyLine.mPoly.GetPoint3dAt(i) + vector, this.polyLine.mPoly.GetBulgeAt(i));
                }
                return polyLineShape.WorldDraw(draw);
            }
            if (this.steel == null)
            {
                // A new steel from the base point to the cursor is built on every redraw.
                SteelShape msteel = new SteelShape(this.basePoint, this.pointStart, false);
                msteel.SetXData();
                return msteel.WorldDraw(draw);
            }
            return this.steel.WorldDraw(draw);
        }
    }
}
