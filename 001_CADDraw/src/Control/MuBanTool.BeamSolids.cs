/*
 * Builds formwork solids in an AutoCAD transaction from four-sided MuBanPolyline outlines. Beam
 * outlines go through CreateBeamSolids: it extrudes a bottom solid, then calls CreateBeamSideSolid
 * once per edge. Outlines with bulges go through CreateArcWallSolids instead, whose vertex order
 * comes from GetSortedBulgePoints. Settings are read from MuBan.Current, and point lists are
 * indexed with WrapIndex so each edge loop can run past the last vertex. SetBeamLabel,
 * CollectBeamLine and FindSectionAndElevation prepare labels and candidate lines from drawing
 * entities.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CADDraw.Control
{
	public partial class MuBanTool :System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Needs at least two texts. If the regex finds no width or height groups in the first
		/// text, the empty group value makes int.Parse throw.
		/// </summary>
		private void SetBeamLabel(CADDraw.MoBan.MuBanPolyline polyline, string bh1, int bh2, string[] texts)
		{
			polyline.BH1 = bh1;
			polyline.BH2 = bh2;
			polyline.JM = texts[0];
			Match match = Regex.Match(polyline.JM, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82492));
			// Width only checks the drawn outline. Height alone is stored, as GJGao.
			int width = int.Parse(match.Groups[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82558)].Value);
			int height = int.Parse(match.Groups[D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82564)].Value);
			polyline.GJGao = height;
			// XDBG changes only when the second text has two or more characters. The matched
			// number is scaled by 1000, so 3.5 becomes 3500.
			if (texts[1].Length > 1)
			{
				polyline.XDBG = (int)(float.Parse(Regex.Match(texts[1], D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82570)).Value) * 1000f);
			}
			// Item2 is the distance from the middle of edge 2 to the line through vertices 0 and
			// 1, the measured width across the outline. A label width of 300 against a measured
			// 302 sets ColorIndex 1.
			double distance = CADDraw.Tool.Tools.GetPerpendicularFoot(polyline.Pline.GetLineSegment2dAt(2).MidPoint, polyline.Pline.GetPoint2dAt(0), polyline.Pline.GetPoint2dAt(1), 10.0).Item2;
			if (Math.Abs((double)width - distance) > 1.0)
			{
				polyline.Pline.ColorIndex = 1;
			}
			Autodesk.AutoCAD.Geometry.LineSegment2d lineSegment2dAt = polyline.Pline.GetLineSegment2dAt(0);
			polyline.TextV = CADDraw.Tool.Tools.ToVector3d(lineSegment2dAt.Direction);
			// For a 4000-long first edge this gives -TextV * 1500 (half length minus 500). For
			// 2000 it gives -TextV * 800, because edges under 3000 subtract only 200.
			polyline.TextPt = -polyline.TextV * (lineSegment2dAt.Length / 2.0 - (double)((lineSegment2dAt.Length >= 3000.0) ? 500 : 200));
			// Runs after every field is set, so the saved extended data includes them.
			polyline.SaveXData();
		}

		/// <summary>
		/// Called repeatedly with the same direction and isX variables. The first accepted line
		/// sets them, and every later line is compared against that line.
		/// </summary>
		private void CollectBeamLine(Autodesk.AutoCAD.DatabaseServices.Line line, List<CADDraw.MoBan.MBLine> liangs, bool flag, ref Autodesk.AutoCAD.Geometry.Vector2d direction, ref bool isX)
		{
			// Lines of 300 or less are ignored and leave direction and isX untouched.
			if (line.Length > 300.0)
			{
				if (liangs.Count == 0)
				{
					direction = (CADDraw.Tool.Tools.ToPoint2d(line.EndPoint) - CADDraw.Tool.Tools.ToPoint2d(line.StartPoint)).GetNormal();
					isX = CADDraw.Tool.Tools.IsX(CADDraw.Tool.Tools.ToPoint2d(line.EndPoint), CADDraw.Tool.Tools.ToPoint2d(line.StartPoint), 0);
					liangs.Add(new CADDraw.MoBan.MBLine(line, isX));
				}
				else
				{
					double angleTo = direction.GetAngleTo((CADDraw.Tool.Tools.ToPoint2d(line.EndPoint) - CADDraw.Tool.Tools.ToPoint2d(line.StartPoint)).GetNormal());
					// Accepts lines within 0.05 rad of parallel or antiparallel (3.13 is just
					// under π). Accepted lines take the first line's isX.
					if (angleTo < 0.05 || angleTo > 3.13)
					{
						liangs.Add(new CADDraw.MoBan.MBLine(line, isX));
					}
				}
			}
		}

		/// <summary>
		/// Returns a section and an elevation, taken from the first matching text in list order
		/// that lies under 2000 from the line through start and end. Any slot left empty falls back
		/// to its default argument.
		/// </summary>
		private string[] FindSectionAndElevation(List<Autodesk.AutoCAD.DatabaseServices.DBText> biaozhus, Autodesk.AutoCAD.Geometry.Point2d start, Autodesk.AutoCAD.Geometry.Point2d end, string defaultSection, string defaultElevation)
		{
			string[] result = new string[2]
			{
				"",
				""
			};
			for (int i = 0; i < biaozhus.Count; i++)
			{
				if (CADDraw.Tool.Tools.GetPerpendicularFoot(CADDraw.Tool.Tools.ToPoint2d(biaozhus[i].Position), start, end, 10.0).Item2 >= 2000.0)
				{
					continue;
				}
				if (result[0].Length == 0 && Regex.IsMatch(biaozhus[i].TextString, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82604)))
				{
					result[0] = Regex.Match(biaozhus[i].TextString, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82646)).Value;
				}
				if (result[1].Length == 0 && Regex.IsMatch(biaozhus[i].TextString, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82688)))
				{
					// The matched part is wrapped between two fixed strings.
					result[1] = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82722) + Regex.Match(biaozhus[i].TextString, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82728)).Value + D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82762);
				}
			}
			if (result[0].Length == 0)
			{
				result[0] = defaultSection;
			}
			if (result[1].Length == 0)
			{
				result[1] = defaultElevation;
			}
			return result;
		}

		private void CreateBeamSolids(Autodesk.AutoCAD.DatabaseServices.Transaction tr, CADDraw.MoBan.MuBanPolyline muBan)
		{
			int bh = CreateId(muBan.BH1, muBan.BH2);
			List<Autodesk.AutoCAD.Geometry.LineSegment2d> segments = new List<Autodesk.AutoCAD.Geometry.LineSegment2d>();
			// One segment per vertex. Edges 0 to 2 are read below, so at least three vertices are
			// needed.
			for (int i = 0; i < muBan.Pline.NumberOfVertices; i++)
			{
				segments.Add(muBan.Pline.GetLineSegment2dAt(i));
			}
			// Rectangular means the first two edges are within 0.01 rad of perpendicular and edges
			// 0 and 2 differ by less than 10 in length.
			bool isRect = Math.Abs(segments[0].Direction.GetAngleTo(segments[1].Direction) - Math.PI / 2.0) < 0.01 && Math.Abs(segments[0].Length - segments[2].Length) < 10.0;
			List<Autodesk.AutoCAD.Geometry.Point2d> points = GetSortedPoints(muBan.Pline);
			int start = 0;
			// Makes points[start] to points[start + 1] a long edge. For a 200 by 6000 outline,
			// edge 0 is 200, which is under 6000, so start becomes 1.
			if ((points[1] - points[0]).Length < (points[2] - points[1]).Length)
			{
				start++;
			}
			bool isType4 = muBan.Ltype == 0 && muBan.ShapeType1 == 4;
			int mbhd = CADDraw.MoBan.MuBan.Current.MBHD;
			// Pulls both long edges in by mbhd at each end. With mbhd 18, a 6000 edge becomes
			// 5964. Both points and the polyline change, so the side solids later see the
			// shortened corners.
			if (isType4 & isRect && (int)CADDraw.MoBan.MuBan.Current.L_CLSRZL == 0)
			{
				Autodesk.AutoCAD.Geometry.Vector2d direction = (points[start + 1] - points[start]).GetNormal();
				points[start] += direction * (double)mbhd;
				points[start + 1] -= direction * (double)mbhd;
				points[WrapIndex(4, start - 1)] += direction * (double)mbhd;
				points[WrapIndex(4, start + 2)] -= direction * (double)mbhd;
				muBan.Pline = new Autodesk.AutoCAD.DatabaseServices.Polyline();
				for (int i = 0; i < 4; i++)
				{
					muBan.Pline.AddVertexAt(i, points[i], 0.0, 0.0, 0.0);
				}
			}
			CADDraw.MoBan.MuBanSolid3d muBanSolid3d = new CADDraw.MoBan.MuBanSolid3d();
			// Lengthens both short edges by mbhd at each end along their own direction, widening
			// the outline by 2 * mbhd: 200 becomes 236 with mbhd 18. Only the polyline changes;
			// points keep their values.
			if ((int)CADDraw.MoBan.MuBan.Current.L_SFBB == 0 && muBan.Pline.NumberOfVertices == 4)
			{
				Autodesk.AutoCAD.Geometry.Point2d[] expanded = new Autodesk.AutoCAD.Geometry.Point2d[4];
				int previous = WrapIndex(4, start - 1);
				Autodesk.AutoCAD.Geometry.Vector2d direction1 = (points[start] - points[previous]).GetNormal();
				expanded[previous] = points[previous] - direction1 * (double)mbhd;
				expanded[start] = points[start] + direction1 * (double)mbhd;
				Autodesk.AutoCAD.Geometry.Vector2d direction2 = (points[start + 2] - points[start + 1]).GetNormal();
				expanded[start + 1] = points[start + 1] - direction2 * (double)mbhd;
				expanded[start + 2] = points[start + 2] + direction2 * (double)mbhd;
				muBan.Pline = new Autodesk.AutoCAD.DatabaseServices.Polyline();
				for (int i = 0; i < 4; i++)
				{
					muBan.Pline.AddVertexAt(i, expanded[i], 0.0, 0.0, 0.0);
				}
			}
			// When no solid is produced, the method returns before any side solids are made.
			Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d = muBanSolid3d.GetSolid3d(muBan.Pline, muBan.XDBG - muBan.GJGao, CADDraw.MoBan.MuBan.Current.L_DBHD, muBan.ShapeType1, false);
			if (solid3d == null)
			{
				return;
			}
			Autodesk.AutoCAD.Geometry.LineSegment2d lineSegment2d = muBan.Pline.GetLineSegment2dAt(start);
			Autodesk.AutoCAD.Geometry.Vector2d vector = (points[start + 1] - points[start]).GetNormal();
			// Adding 0.501 before truncating rounds half up: 5999.5 gives 6000 and 5999.4 gives
			// 5999.
			int length = (int)(lineSegment2d.Length + 0.501);
			muBanSolid3d.Update3dSolid(solid3d, muBan.ShapeType1, muBan.BH1, muBan.BH2, 0, bh, new Autodesk.AutoCAD.Geometry.Vector3d(vector.X, vector.Y, 1.0), length.ToString(), 1);
			muBanSolid3d.Solid.ColorIndex = 134;
			CADDraw.Tool.Tools.AddEntity(tr, muBanSolid3d.Solid, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82768));
			// Side numbers run 1 to 4 whichever start is chosen (j + 1 for start 0, j for start
			// 1). Odd sides are therefore long edges, and side 1 is the edge from points[start].
			for (int j = start; j < 4 + start; j++)
			{
				CreateBeamSideSolid(tr, points, j, muBan.ShapeType1, muBan.Ltype, muBan.BH1, muBan.BH2, (start != 1) ? (j + 1) : j, bh, muBan.XDBG, muBan.GJGao, isRect);
			}
		}

		private void CreateBeamSideSolid(Autodesk.AutoCAD.DatabaseServices.Transaction tr, List<Autodesk.AutoCAD.Geometry.Point2d> points, int index, int shapeType, int ltype, string bh1, int bh2, int side, int bh, int xdbg, int gjgao, bool isRect)
		{
			// index reaches start + 3 and is offset by up to +2 and -1 below. For count 4 that
			// spans -1 to 6, all inside WrapIndex's single wrap.
			int count = points.Count;
			Autodesk.AutoCAD.Geometry.Point2d start = points[WrapIndex(count, index)];
			Autodesk.AutoCAD.Geometry.Point2d end = points[WrapIndex(count, index + 1)];
			int mbhd = CADDraw.MoBan.MuBan.Current.MBHD;
			Autodesk.AutoCAD.DatabaseServices.Polyline polyline;
			// Even sides are short end edges. Width starts at -mbhd, and its sign picks which way
			// CreateMiteredOutline builds from the edge.
			if (side % 2 == 0)
			{
				int width = -mbhd;
				// With ltype 1 on side 4 or ltype 2 on side 2, the width becomes positive and the
				// edge is not shifted.
				if (ltype > 0 && ((ltype == 1 && side == 4) || (ltype == 2 && side == 2)))
				{
					width = -width;
				}
				else
				{
					Autodesk.AutoCAD.Geometry.Vector2d offset = -CADDraw.Tool.Tools.RotateLeft90((end - start).GetNormal());
					// The edge moves by 2 along a perpendicular from RotateLeft90. The width grows
					// by 4 to cover the gap: with mbhd 18 it becomes 22 in the first branch and
					// -22 in the second.
					if (ltype == 0 && shapeType == 4 && (int)CADDraw.MoBan.MuBan.Current.L_CLSRZL == 0)
					{
						start -= offset * 2.0;
						end -= offset * 2.0;
						width = mbhd + 4;
					}
					else
					{
						start += offset * 2.0;
						end += offset * 2.0;
						width -= 4;
					}
				}
				if (isRect)
				{
					if (ltype == 0 && shapeType == 4 && (int)CADDraw.MoBan.MuBan.Current.L_CLSRZL == 0)
					{
						polyline = CreateRectOutline(start, end, width, 0, 0);
					}
					else
					{
						polyline = CreateRectOutline(start, end, width, mbhd, mbhd);
					}
				}
				else
				{
					// Non-rectangular outlines use the neighbouring vertices so the ends follow
					// the adjacent edges.
					polyline = CreateMiteredOutline(start, end, points[WrapIndex(count, index - 1)], points[WrapIndex(count, index + 2)], width, mbhd, mbhd);
				}
			}
			else if (isRect)
			{
				// Odd long sides get a plain strip mbhd thick with no end extension.
				polyline = CreateRectOutline(start, end, mbhd, 0, 0);
			}
			else
			{
				polyline = CreateMiteredOutline(start, end, points[WrapIndex(count, index - 1)], points[WrapIndex(count, index + 2)], mbhd, 0, 0);
			}
			CADDraw.MoBan.MuBanSolid3d muBanSolid3d = new CADDraw.MoBan.MuBanSolid3d();
			int dbhd = CADDraw.MoBan.MuBan.Current.L_DBHD;
			bool isType4 = side % 2 == 0 && ltype == 0 && shapeType == 4;
			// The extra L_DBHD height is dropped for this end-side case, and for long sides when
			// L_SFBB is 0.
			if (isType4 & isRect && (int)CADDraw.MoBan.MuBan.Current.L_CLSRZL == 0)
			{
				dbhd = 0;
			}
			if (side % 2 > 0 && (int)CADDraw.MoBan.MuBan.Current.L_SFBB == 0 && dbhd > 0)
			{
				dbhd = 0;
			}
			Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d = muBanSolid3d.GetSolid3d(polyline, xdbg, gjgao + dbhd, shapeType, false);
			if (solid3d == null)
			{
				return;
			}
			Autodesk.AutoCAD.Geometry.Vector2d vector = CADDraw.Tool.Tools.RotateLeft90((end - start).GetNormal());
			// Only side 1 flips its direction, so sides 1 and 3 get normals computed from their
			// own edge directions.
			if (side == 1)
			{
				vector = -vector;
			}
			if (side % 2 == 0)
			{
				// The cast applies to Length before multiplying by CG: 236.7 becomes 236 * CG.
				int length = (int)(end - start).Length * CADDraw.MoBan.MuBan.Current.CG;
				muBanSolid3d.Update3dSolid(solid3d, shapeType, bh1, bh2, -1, bh, CADDraw.Tool.Tools.ToVector3d(vector), length.ToString(), 1);
				muBanSolid3d.Solid.ColorIndex = ((shapeType != 4) ? 2 : 6);
			}
			else
			{
				// Long sides set V2 to the edge direction and pass their side number. End sides
				// pass -1.
				muBanSolid3d.V2 = (end - start).GetNormal();
				muBanSolid3d.Update3dSolid(solid3d, shapeType, bh1, bh2, side, bh, CADDraw.Tool.Tools.ToVector3d(vector), ((int)((end - start).Length + 0.501)).ToString(), 1);
			}
			CADDraw.Tool.Tools.AddEntity(tr, muBanSolid3d.Solid, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82790));
			// End sides are passed with solids found by SelectColumnBeamSolids to CutBeamHole.
			// Long sides use CreateHoles with their normal instead.
			if (side % 2 == 0)
			{
				List<Autodesk.AutoCAD.DatabaseServices.Solid3d> heads = SelectColumnBeamSolids(tr, polyline, null, 4, default(Autodesk.AutoCAD.Geometry.Vector2d));
				CutBeamHole(heads, muBanSolid3d.Solid);
				return;
			}
			if (side % 2 == 1)
			{
				List<Autodesk.AutoCAD.DatabaseServices.Solid3d> head = SelectColumnBeamSolids(tr, polyline, null, 3, vector);
				CreateHoles(tr, head, muBanSolid3d.Solid);
			}
		}

		/// <summary>
		/// The end extensions are divided by the sine of the angle to each neighbour edge, so the
		/// distance measured perpendicular to that edge equals the requested value. At 90° sin is
		/// 1; at 60° an extension of 18 becomes about 20.8.
		/// </summary>
		private Autodesk.AutoCAD.DatabaseServices.Polyline CreateMiteredOutline(Autodesk.AutoCAD.Geometry.Point2d start, Autodesk.AutoCAD.Geometry.Point2d end, Autodesk.AutoCAD.Geometry.Point2d previous, Autodesk.AutoCAD.Geometry.Point2d next, int width, int startExtend, int endExtend)
		{
			Autodesk.AutoCAD.Geometry.Vector2d direction = (end - start).GetNormal();
			Autodesk.AutoCAD.Geometry.Vector2d startSide = (start - previous).GetNormal();
			Autodesk.AutoCAD.Geometry.Vector2d endSide = (end - next).GetNormal();
			double startAngle = direction.GetAngleTo(startSide);
			// Folding the angle into 0 to π/2 makes the sine independent of which way the
			// neighbour edge points.
			if (startAngle > Math.PI / 2.0)
			{
				startAngle = Math.PI - startAngle;
			}
			double endAngle = direction.GetAngleTo(endSide);
			if (endAngle > Math.PI / 2.0)
			{
				endAngle = Math.PI - endAngle;
			}
			if (startExtend != 0)
			{
				start -= direction * (double)startExtend / Math.Sin(startAngle);
			}
			if (endExtend != 0)
			{
				end += direction * (double)endExtend / Math.Sin(endAngle);
			}
			Autodesk.AutoCAD.DatabaseServices.Polyline polyline = new Autodesk.AutoCAD.DatabaseServices.Polyline();
			polyline.AddVertexAt(0, start, 0.0, 0.0, 0.0);
			polyline.AddVertexAt(1, end, 0.0, 0.0, 0.0);
			// The far corners follow the neighbour edges rather than the edge normal. A positive
			// width moves away from the neighbour vertex, a negative one toward it.
			polyline.AddVertexAt(2, end + endSide * (double)width / Math.Sin(endAngle), 0.0, 0.0, 0.0);
			polyline.AddVertexAt(3, start + startSide * (double)width / Math.Sin(startAngle), 0.0, 0.0, 0.0);
			polyline.Closed = true;
			return polyline;
		}

		/// <summary>
		/// Wraps by adding or subtracting count once, so it is valid only from -count to 2 * count
		/// - 1. For count 4, 5 gives 1 and -1 gives 3.
		/// </summary>
		private int WrapIndex(int count, int index)
		{
			if (index > count - 1)
			{
				index -= count;
			}
			else if (index < 0)
			{
				index += count;
			}
			return index;
		}

		private void CreateArcWallSolids(Autodesk.AutoCAD.DatabaseServices.Transaction tr, CADDraw.MoBan.MuBanPolyline muBan)
		{
			int bh = CreateId(muBan.BH1, muBan.BH2);
			List<Autodesk.AutoCAD.Geometry.Point3d> list = GetSortedBulgePoints(muBan.Pline);
			// Outlines that do not give exactly four vertices produce nothing.
			if (list.Count != 4)
			{
				return;
			}
			int start = 0;
			// Compares chord lengths only; the bulge kept in Z is ignored.
			double firstLength = (new Autodesk.AutoCAD.Geometry.Point2d(list[1].X, list[1].Y) - new Autodesk.AutoCAD.Geometry.Point2d(list[0].X, list[0].Y)).Length;
			double secondLength = (new Autodesk.AutoCAD.Geometry.Point2d(list[2].X, list[2].Y) - new Autodesk.AutoCAD.Geometry.Point2d(list[1].X, list[1].Y)).Length;
			if (firstLength < secondLength)
			{
				start++;
			}
			int count = list.Count;
			for (int i = start; i < list.Count + start; i++)
			{
				// Same side numbering as the beam loop. Odd sides follow the arc edges through
				// CreateArcSideOutline, and even sides are straight strips extended by MBHD at
				// both ends.
				int side = (start != 1) ? (i + 1) : i;
				Autodesk.AutoCAD.Geometry.Point2d p1 = new Autodesk.AutoCAD.Geometry.Point2d(list[WrapIndex(count, i)].X, list[WrapIndex(count, i)].Y);
				Autodesk.AutoCAD.Geometry.Point2d p2 = new Autodesk.AutoCAD.Geometry.Point2d(list[WrapIndex(count, i + 1)].X, list[WrapIndex(count, i + 1)].Y);
				Autodesk.AutoCAD.DatabaseServices.Polyline polyline = (side % 2 != 0) ? CreateArcSideOutline(list, i, CADDraw.MoBan.MuBan.Current.MBHD) : CreateStraightSideOutline(p1, p2, CADDraw.MoBan.MuBan.Current.MBHD, CADDraw.MoBan.MuBan.Current.MBHD);
				CADDraw.MoBan.MuBanSolid3d muBanSolid3d = new CADDraw.MoBan.MuBanSolid3d();
				Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d = muBanSolid3d.GetSolid3d(polyline, muBan.XDBG, muBan.GJGao, 1, true);
				if (solid3d == null)
				{
					// A failed solid ends the loop, and solids added for earlier sides stay in the
					// transaction.
					return;
				}
				Autodesk.AutoCAD.Geometry.Vector2d vector = CADDraw.Tool.Tools.RotateLeft90((p2 - p1).GetNormal());
				if (side == 1)
				{
					vector = -vector;
				}
				if (side % 2 == 0)
				{
					int length = (int)(p2 - p1).Length * CADDraw.MoBan.MuBan.Current.CG;
					muBanSolid3d.Update3dSolid(solid3d, muBan.ShapeType1, muBan.BH1, muBan.BH2, -1, bh, CADDraw.Tool.Tools.ToVector3d(vector), length.ToString(), 1);
					muBanSolid3d.Solid.ColorIndex = 2;
				}
				else
				{
					muBanSolid3d.V2 = (p2 - p1).GetNormal();
					muBanSolid3d.Update3dSolid(solid3d, muBan.ShapeType1, muBan.BH1, muBan.BH2, side, bh, CADDraw.Tool.Tools.ToVector3d(vector), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82812), 6);
				}
				CADDraw.Tool.Tools.AddEntity(tr, muBanSolid3d.Solid, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82820));
			}
		}

		/// <summary>
		/// Returns the vertices with each bulge stored in Z, reversed when PolygonDirection returns
		/// true. The list is then rotated to begin at the vertex nearest the minimum corner of the
		/// bounds.
		/// </summary>
		private List<Autodesk.AutoCAD.Geometry.Point3d> GetSortedBulgePoints(Autodesk.AutoCAD.DatabaseServices.Polyline polyline)
		{
			List<Autodesk.AutoCAD.Geometry.Point2d> list = new List<Autodesk.AutoCAD.Geometry.Point2d>();
			List<Autodesk.AutoCAD.Geometry.Point3d> list2 = new List<Autodesk.AutoCAD.Geometry.Point3d>();
			for (int i = 0; i < polyline.NumberOfVertices; i++)
			{
				list.Add(polyline.GetPoint2dAt(i));
				Autodesk.AutoCAD.Geometry.Point2d point2dAt = polyline.GetPoint2dAt(i);
				list2.Add(new Autodesk.AutoCAD.Geometry.Point3d(point2dAt.X, point2dAt.Y, polyline.GetBulgeAt(i)));
			}
			if (CADDraw.Tool.Tools.PolygonDirection(list))
			{
				list2.Reverse();
			}
			Autodesk.AutoCAD.DatabaseServices.Extents3d extents = polyline.Bounds.Value;
			Autodesk.AutoCAD.Geometry.Point2d minPoint = CADDraw.Tool.Tools.ToPoint2d(extents.MinPoint);
			int nearest = 0;
			double length = (minPoint - new Autodesk.AutoCAD.Geometry.Point2d(list2[0].X, list2[0].Y)).Length;
			int count = list.Count;
			for (int i = 1; i < count; i++)
			{
				double length2 = (minPoint - new Autodesk.AutoCAD.Geometry.Point2d(list2[i].X, list2[i].Y)).Length;
				if (length2 < length)
				{
					length = length2;
					nearest = i;
				}
			}
			if (nearest != 0)
			{
				Autodesk.AutoCAD.Geometry.Point3d[] array = new Autodesk.AutoCAD.Geometry.Point3d[count];
				for (int i = 0; i < count; i++)
				{
					// Rotation by nearest: for four vertices with nearest 2, the order becomes 2,
					// 3, 0, 1.
					array[i] = list2[(i + nearest <= count - 1) ? (i + nearest) : (i + nearest - count)];
				}
				for (int i = 0; i < count; i++)
				{
					list2[i] = array[i];
				}
			}
			return list2;
		}
	}
}
