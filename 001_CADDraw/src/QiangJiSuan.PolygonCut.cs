/*
 * Clips wall lines against a boundary polyline the user draws, and builds a height profile of
 * where a 2D segment crosses wall lines. PolygonCut selects lines on the wall summary layer that
 * cross the boundary and keeps those whose xdata marks them as the DuanBHCG wall type. It splits
 * them into two direction groups, then trims, splits or erases each by how often it meets the
 * boundary, with TrimToPoint moving the endpoint and refreshing the shape's attributes and joints.
 * GetCutLineXy relies on GetExtrude for each crossing height. The event handlers chain steps by
 * queuing command strings that run after the current command ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Shape;
using CADDraw.Tool;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

#pragma warning disable CS0436

namespace CADDraw
{
    public partial class QiangJiSuan : UserControl
    {
        //绘制墙体传感器切断线
        Polyline3d GetCutLineXy(LineSegment2d seg)
        {
            // Two-point fence along seg; the result is null when nothing on the layer is crossed
            // or no crossing line yields an intersection.
            Point3dCollection pl = new Point3dCollection();
            pl.Add(CADDraw.Tool.Tools.ToPoint3d(seg.StartPoint));
            pl.Add(CADDraw.Tool.Tools.ToPoint3d(seg.EndPoint));

            // The nested AND/OR groups hold a single condition, so the filter reduces to a
            // layer-name match.
            var values = new List<TypedValue>();
            values.Add(new TypedValue((int)DxfCode.Operator, "<AND"));
            values.Add(new TypedValue((int)DxfCode.Operator, "<OR"));
            values.Add(new TypedValue((int)DxfCode.LayerName, "墙体汇总"));
            values.Add(new TypedValue((int)DxfCode.Operator, "OR>"));
            values.Add(new TypedValue((int)DxfCode.Operator, "AND>"));

            var res = Tool.Tools.WorkingEditor.SelectFence(pl, new SelectionFilter(values.ToArray()));
            if (res.Status != PromptStatus.OK || res.Value.Count == 0) return null;

            List<Point3d> rst = new List<Point3d>();
            for (int i = 0; i < res.Value.Count; i++)
            {
                // ObjectId.GetObject uses the top transaction, so the caller must already have one
                // open.
                var id = res.Value[i].ObjectId;
                var line = id.GetObject(OpenMode.ForRead) as Line;
                if (line == null) continue;
                // Only the first intersection of each crossing line is kept; non-Line entities are
                // skipped.
                var point2ds = seg.IntersectWith(new LineSegment2d(Tool.Tools.ToPoint2d(line.StartPoint), Tool.Tools.ToPoint2d(line.EndPoint)));
                if (point2ds == null) continue;
                var bool0 = false;
                var extrude0 = GetExtrude(line, point2ds[0]);
                for (int j = 0; j < rst.Count; j++)
                {
                    var xyDev = point2ds[0] - Tool.Tools.ToPoint2d(rst[j]);
                    // Crossings within 5 units in plan and 5 in height of a stored point count as
                    // duplicates, so coincident wall lines add one vertex.
                    if (xyDev.Length < 5 && Math.Abs(extrude0 - rst[j].Z) < 5)
                    {
                        bool0 = true;
                    }
                }
                if (!bool0)
                {
                    rst.Add(new Point3d(point2ds[0].X, point2ds[0].Y, extrude0));
                }
            }
            if (rst.Count > 0)
            {
                // Points are ordered along the segment: by X normally, by Y when Tools.IsX reports
                // the segment as the other orientation.
                if (!Tool.Tools.IsX(seg, 0))
                    rst.Sort((a, b) => a.X.CompareTo(b.X));
                else
                    rst.Sort((a, b) => a.Y.CompareTo(b.Y));

                Point3dCollection pts = new Point3dCollection();
                // The segment's own endpoints become the first and last vertices, taking the
                // heights of the nearest crossings so the profile has no jump at either end.
                pts.Add(new Point3d(seg.StartPoint.X, seg.StartPoint.Y, rst[0].Z));
                for (int i = 0; i < rst.Count; i++)
                {
                    pts.Add(rst[i]);
                }
                pts.Add(new Point3d(seg.EndPoint.X, seg.EndPoint.Y, rst[rst.Count - 1].Z));
                Polyline3d line33 = new Polyline3d(Poly3dType.SimplePoly, pts, false);
                var uvec = seg.Direction;
                // Rotating by minus the segment angle about its start lays the segment along +X.
                var matrix = Matrix3d.Rotation(-uvec.Angle, Vector3d.ZAxis, Tool.Tools.ToPoint3d(seg.StartPoint));
                line33.TransformBy(matrix);
                // A quarter turn about -X maps (x, y, z) relative to the start to (x, z, -y), so
                // height becomes Y and the profile stands as a 2D elevation.
                line33.TransformBy(Matrix3d.Rotation(Math.PI / 2, new Vector3d(-1, 0, 0), Tool.Tools.ToPoint3d(seg.StartPoint)));
                // The finished profile is shifted 50 units along +Y.
                line33.TransformBy(Matrix3d.Displacement(new Vector3d(0, 1, 0) * 50));
                return line33;
            }
            return null;
        }

        /// <summary>
        /// Height of line at plan point p, interpolated by horizontal distance from the start.
        /// Example: start Z 0, end Z 100, plan length 200, p 50 from start gives 0 + (100/200)*50 =
        /// 25.
        /// </summary>
        double GetExtrude(Line line, Point2d p)
        {
            double rstExtrude = line.StartPoint.Z;
            var deltaExtrude = line.EndPoint.Z - line.StartPoint.Z;
            // Height changes of 5 or less are treated as flat and return the start Z; a line with
            // no plan length but a larger rise makes b1 zero and the result non-finite.
            if (Math.Abs(deltaExtrude) > 5)
            {
                var a = Tool.Tools.ToPoint2d(line.StartPoint) - p;
                var a1 = a.Length;
                var b = Tool.Tools.ToPoint2d(line.StartPoint) - Tool.Tools.ToPoint2d(line.EndPoint);
                var b1 = b.Length;
                var c = line.StartPoint - line.EndPoint;
                var c1 = c.Length;
                rstExtrude = rstExtrude + (deltaExtrude / b1) * a1;
            }
            return rstExtrude;
        }

        //多段线裁剪墙体
        [CommandMethod("PolygonCut")]
        public void PolygonCut()
        {
            // The boundary's vertices become the crossing-polygon selection window.
            var pl = Tool.Tools.GetRecPolyline();
            if (pl == null)
                return;
            Point3dCollection pts = new Point3dCollection();
            for (int i = 0; i < pl.NumberOfVertices; i++)
            {
                pts.Add(pl.GetPoint3dAt(i));
            }
            var res = Tool.Tools.WorkingEditor.SelectCrossingPolygon(pts, Tool.Tools.SelFilter("墙体汇总"));
            if (res.Status != PromptStatus.OK) return;
            var t = Tool.Tools.WorkingTransaction();
            try
            {
                // Index 0 holds lines Tools.IsX accepts, index 1 the rest; the split decides the
                // sort axis for cut points.
                List<List<SteelShape>> lis = new List<List<SteelShape>>();
                lis.Add(new List<SteelShape>());
                lis.Add(new List<SteelShape>());

                for (int i = 0; i < res.Value.Count; i++)
                {
                    var id = res.Value[i].ObjectId;
                    var line = id.GetObject(OpenMode.ForWrite) as Line;
                    var td = line?.GetXDataForApplication(AutoDraw.AppName)?.AsArray();
                    if (td == null)
                        continue;
                    // Only lines whose second xdata value equals the DuanBHCG wall type are cut;
                    // lines without this application's xdata are ignored.
                    if ((short)td[1].Value == (short)WallInType.DuanBHCG)
                    {
                        lis[Tool.Tools.IsX(Tool.Tools.ToPoint2d(line.StartPoint), Tool.Tools.ToPoint2d(line.EndPoint), 0) ? 0 : 1].Add(new SteelShape(line, td));
                    }
                }
                var out0 = Attributes.EQiangMenu.Current.SPJ_DuanBHC;
                for (int i = 0; i < 2; i++)
                {
                    if (lis[i].Count > 0)
                    {
                        // The first line's direction stands for the whole group and sets which way
                        // the gap offsets in TrimToPoint go.
                        var nor = (lis[i][0].endPoint - lis[i][0].startPoint).GetNormal();
                        foreach (var item in lis[i])
                        {
                            Point3dCollection rstpoint = new Point3dCollection();
                            item.sourceLine.IntersectWith(pl, Intersect.OnBothOperands, rstpoint, (IntPtr)0, (IntPtr)0);
                            // One crossing means one end lies inside the boundary; that end is
                            // pulled back to the crossing, and if neither end tests inside the
                            // line is left unchanged.
                            if (rstpoint.Count == 1)
                            {
                                if (Tool.Tools.GetPointContainment(pl, item.endPoint)) //夹子在内部
                                {
                                    TrimToPoint(item, nor, rstpoint[0], 2);
                                }
                                else if (Tool.Tools.GetPointContainment(pl, item.startPoint))
                                {
                                    TrimToPoint(item, nor, rstpoint[0], 1);
                                }
                            }
                            else if (rstpoint.Count == 2)
                            {
                                // Two crossings mean the boundary cuts through the middle; sorting
                                // puts the cut nearer the start first.
                                List<Point3d> cutPts = new List<Point3d>(new Point3d[] { rstpoint[0], rstpoint[1] });
                                if (i == 0)
                                    cutPts.Sort((a, b) => a.X.CompareTo(b.X));
                                else
                                    cutPts.Sort((a, b) => a.Y.CompareTo(b.Y));
                                // A remainder beyond the far cut is kept only if over 300 long: a
                                // clone starts there and is added on the original layer.
                                var vec1 = cutPts[1] - item.endPoint;
                                if (vec1.Length > 300)
                                {
                                    var clone = item.CloneSteel();
                                    TrimToPoint(clone, nor, cutPts[1], 1);
                                    Tool.Tools.AddEntity(t, clone.sourceLine, item.sourceLine.Layer);
                                }
                                // The near part is kept only if over 300 long; otherwise the
                                // original line is erased.
                                var vec0 = cutPts[0] - item.startPoint;
                                if (vec0.Length > 300)
                                {
                                    TrimToPoint(item, nor, cutPts[0], 2);
                                }
                                else
                                {
                                    item.sourceLine.Erase();
                                }
                            }
                        }
                    }
                }
                // Changes are saved only when the loop finishes; an exception skips Commit, and
                // disposing the uncommitted transaction discards them.
                t.Commit();
            }
            finally
            {
                t?.Dispose();
            }
            // Queued after the transaction is closed; the trailing space submits the command.
            Tool.Tools.WorkingDocument.SendStringToExecute("qujdb ", false, false, false);
        }


        /// <summary>
        /// sp 2 moves the end point, sp 1 the start point; any other value only rebuilds joints and
        /// the line. A gap of SPJ_DuanBHC is left before the cut: vec (1,0,0), p (1000,0,0),
        /// SPJ_DuanBHC 20 gives an end at 980 or a start at 1020.
        /// </summary>
        void TrimToPoint(SteelShape entity, Vector3d vec, Point3d p, int sp)
        {
            var num = Attributes.EQiangMenu.Current.SPJ_DuanBHC;
            if (sp == 2)
            {
                // The end is set short of p against vec, and the drawing line follows when
                // present.
                entity.endPoint = p.Add(vec * (-num));
                if (entity.sourceLine != null)
                    ((Curve)entity.sourceLine).EndPoint = entity.endPoint;
                // The end-corner attribute depends on the sensor type; the end-cap attribute is
                // set to the solid-wall-end value.
                if (entity.SPJType == "直行传感器" || entity.SPJType == "U型传感器" || entity.SPJType == "外角传感器")
                    entity.Ywz = "直角";
                else entity.Ywz = "钝角";
                entity.RDbJT = "实墙端部";
            }
            else if (sp == 1)
            {
                // The start is placed past p along vec, mirroring the end case.
                entity.startPoint = p.Add(vec * (num));
                if (entity.sourceLine != null)
                    ((Curve)entity.sourceLine).StartPoint = entity.startPoint;
                if (entity.SPJType == "竖直传感器" || entity.SPJType == "双排传感器")
                    entity.Zwz = "直角";
                else entity.Zwz = "钝角";
                entity.LDbJT = "实墙";
            }
            // Joints are recomputed only if the shape had any.
            if (entity.JieTous.Count > 0)
            {
                entity.JieTous.Clear();
                CADDraw.Shape.Jietou.ComputeJt(entity, false, false);
            }
            // sourceLine is replaced with the line GetLine builds from the updated shape, so
            // callers that add the entity afterwards add this rebuilt line.
            entity.sourceLine = entity.GetLine(false, -2);
        }

        void UpdateCallBack(object sender, EventArgs e)
        {
            // Queues the window refresh command once an update event fires.
            Tool.Tools.WorkingDocument.SendStringToExecute("RefreshWindow ", false, false, false);
        }


        void SelectConfigOver(object sender, EventArgs e)
        {
            // Finishing the configuration selection starts the PolygonCut command.
            Tool.Tools.WorkingDocument.SendStringToExecute("PolygonCut ", false, false, false);
        }

        void ExportEventOver(object sender, EventArgs e)
        {
            // Finishing an export queues CreateShapes.
            Tool.Tools.WorkingDocument.SendStringToExecute("CreateShapes ", false, false, false);
        }


        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on explicit disposal, then defers to the
            // UserControl base.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
