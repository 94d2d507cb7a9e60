/*
 * Builds AutoCAD 3D formwork solids for arc beams, slabs and hanging edge boards, and provides the
 * command and button handlers that start this work. For an arc beam, one bottom solid is extruded
 * from the outline, then four side solids follow: odd sides follow the arc and even sides are
 * straight strips. Straight strips cut holes into the column and beam solids they cross. For a
 * slab, the solid is placed and an offset solid is subtracted from overlapping column and beam
 * solids. Both selection helpers pick solids by layer, using a crossing polygon and fields read
 * from the app's XData.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.MoBan;
using CADDraw.Properties;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using CADDraw.Tool;
using Autodesk.AutoCAD.Colors;

namespace CADDraw.Control
{
	public partial class MuBanTool : UserControl
	{
		/// <summary>
		/// Needs exactly four sorted bulge points, otherwise nothing is drawn. If edge 0→1 is
		/// shorter than edge 1→2, start becomes 1, so the edge start→start+1 is always the longer
		/// of the first two. Its unit direction, with Z set to 1, becomes the bottom solid's
		/// orientation vector.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateArcBeamSolids(Transaction transaction, MuBanPolyline outline)
		{
			int number = CreateId(outline.BH1, outline.BH2);
			List<Point3d> list = GetSortedBulgePoints(outline.Pline);
			if (list.Count != 4)
			{
				return;
			}
			int start = 0;
			if ((new Point2d(list[1].X, list[1].Y) - new Point2d(list[0].X, list[0].Y)).Length < (new Point2d(list[2].X, list[2].Y) - new Point2d(list[1].X, list[1].Y)).Length)
			{
				start++;
			}
			MuBanSolid3d muBanSolid3d = new MuBanSolid3d();
			Solid3d solid3d = muBanSolid3d.GetSolid3d(outline.Pline, outline.XDBG - outline.GJGao, MuBan.Current.L_DBHD, outline.ShapeType1, true);
			if (solid3d == null)
			{
				return;
			}
			Vector2d normal = (new Point2d(list[start + 1].X, list[start + 1].Y) - new Point2d(list[start].X, list[start].Y)).GetNormal();
			muBanSolid3d.Update3dSolid(solid3d, outline.ShapeType1, outline.BH1, outline.BH2, 0, number, new Vector3d(normal.X, normal.Y, 1.0), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82842), 6);
			muBanSolid3d.Solid.ColorIndex = 134;
			Tools.AddEntity(transaction, muBanSolid3d.Solid, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82852));
			// The side number runs 1 to 4 either way. With start 0, i goes 0..3 and side is i+1.
			// With start 1, i goes 1..4 and side is i. Odd sides become arc pieces and even sides
			// become straight pieces.
			for (int i = start; i < 4 + start; i++)
			{
				this.CreateArcBeamSideSolid(transaction, list, i, outline.ShapeType1, outline.Ltype, outline.BH1, outline.BH2, (start != 1) ? (i + 1) : i, number, outline.XDBG, outline.GJGao);
			}
		}

		/// <summary>
		/// Indices past the list end, such as 4 or 5 on a four-point list, go through WrapIndex.
		/// The solid is extruded from elevation with a height of depth plus L_DBHD.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateArcBeamSideSolid(Transaction transaction, List<Point3d> points, int index, int shapeType, int lineType, string bianHao1, int bianHao2, int side, int number, int elevation, int depth)
		{
			int count = points.Count;
			Point3d point3d = points[WrapIndex(count, index)];
			Point2d point2d = new Point2d(point3d.X, point3d.Y);
			point3d = points[WrapIndex(count, index + 1)];
			Point2d point2d2 = new Point2d(point3d.X, point3d.Y);
			Polyline polyline = null;
			// Even sides get a straight strip extended by MBHD at both ends. Odd sides get an arc
			// outline of thickness MBHD.
			if (side % 2 == 0)
			{
				polyline = this.CreateStraightSideOutline(point2d, point2d2, MuBan.Current.MBHD, MuBan.Current.MBHD);
			}
			else
			{
				polyline = this.CreateArcSideOutline(points, index, MuBan.Current.MBHD);
			}
			MuBanSolid3d muBanSolid3d = new MuBanSolid3d();
			Solid3d solid3d = muBanSolid3d.GetSolid3d(polyline, elevation, depth + MuBan.Current.L_DBHD, shapeType, true);
			if (solid3d == null)
			{
				return;
			}
			Vector2d normal = (point2d2 - point2d).GetNormal();
			// The face direction is the edge's left perpendicular, flipped only for side 1.
			Vector2d vector2d = Tools.RotateLeft90(normal);
			if (side == 1)
			{
				vector2d = -vector2d;
			}
			if (side % 2 == 0)
			{
				// Length is truncated before it is multiplied by CG. An edge of 1234.7 with CG 2
				// gives "2468". The color is 6 for shapeType 4 and 2 otherwise.
				muBanSolid3d.Update3dSolid(solid3d, shapeType, bianHao1, bianHao2, -1, number, Tools.ToVector3d(vector2d), ((int)(point2d2 - point2d).Length * MuBan.Current.CG).ToString(), 1);
				muBanSolid3d.Solid.ColorIndex = ((shapeType == 4) ? 6 : 2);
			}
			else
			{
				muBanSolid3d.V2 = (point2d2 - point2d).GetNormal();
				muBanSolid3d.Update3dSolid(solid3d, shapeType, bianHao1, bianHao2, side, number, Tools.ToVector3d(vector2d), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82874), 6);
			}
			Tools.AddEntity(transaction, muBanSolid3d.Solid, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82884));
			// Only straight sides cut holes. Level 4 keeps column and beam solids whose XData
			// level is below 4.
			if (side % 2 == 0)
			{
				this.CutBeamHole(this.SelectColumnBeamSolids(transaction, polyline, null, 4, default(Vector2d)), muBanSolid3d.Solid);
			}
		}

		/// <summary>
		/// The strip runs from 2 units right of the edge to MBHD+2 units left of it. With MBHD 15,
		/// both points move +2 right, then num is −19, giving a 19-wide band.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Polyline CreateStraightSideOutline(Point2d start, Point2d end, int startExtend, int endExtend)
		{
			int num = -MuBan.Current.MBHD - 4;
			Vector2d normal = (end - start).GetNormal();
			Vector2d vector2d = -Tools.RotateLeft90(normal);
			start = start + vector2d * 2.0;
			end = end + vector2d * 2.0;
			if (startExtend != 0)
			{
				start = start - normal * (double)startExtend;
			}
			if (endExtend != 0)
			{
				end = end + normal * (double)endExtend;
			}
			Polyline polyline = new Polyline();
			polyline.AddVertexAt(0, start, 0.0, 0.0, 0.0);
			polyline.AddVertexAt(1, end, 0.0, 0.0, 0.0);
			polyline.AddVertexAt(2, end + vector2d * (double)num, 0.0, 0.0, 0.0);
			polyline.AddVertexAt(3, start + vector2d * (double)num, 0.0, 0.0, 0.0);
			polyline.Closed = true;
			return polyline;
		}

		/// <summary>
		/// The Z coordinate of each point is used as its bulge. The inner curve starts at the edge
		/// start with that bulge. The outer vertices are pushed by thickness along the directions
		/// from the neighbouring points (index−1→index and index+2→index+1), so the band follows
		/// the arc ends.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Polyline CreateArcSideOutline(List<Point3d> points, int index, int thickness)
		{
			int num = points.Count;
			Point3d point3d2 = points[WrapIndex(num, index)];
			Point2d point2d = new Point2d(point3d2.X, point3d2.Y);
			point3d2 = points[WrapIndex(num, index + 1)];
			Point2d point2d2 = new Point2d(point3d2.X, point3d2.Y);
			point3d2 = points[WrapIndex(num, index - 1)];
			Point2d point2d3 = new Point2d(point3d2.X, point3d2.Y);
			point3d2 = points[WrapIndex(num, index + 2)];
			Point2d point2d4 = new Point2d(point3d2.X, point3d2.Y);
			Vector2d normal = (point2d - point2d3).GetNormal();
			Vector2d normal2 = (point2d2 - point2d4).GetNormal();
			Polyline polyline = new Polyline();
			polyline.AddVertexAt(0, point2d, points[WrapIndex(num, index)].Z, 0.0, 0.0);
			polyline.AddVertexAt(1, point2d2, 0.0, 0.0, 0.0);
			// The outer curve runs back toward the start, so it uses the negated bulge of the
			// inner curve.
			polyline.AddVertexAt(2, point2d2 + normal2 * (double)thickness, -points[WrapIndex(num, index)].Z, 0.0, 0.0);
			polyline.AddVertexAt(3, point2d + normal * (double)thickness, 0.0, 0.0, 0.0);
			polyline.Closed = true;
			return polyline;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void mkdb_MouseDown(object sender, MouseEventArgs e)
		{
			// A right-button press sets GuDaoTiShi before the command is queued. The trailing
			// space acts as Enter.
			GuDaoTiShi = (e.Button == MouseButtons.Right);
			Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[6] + " ", true, false, false);
		}

		/// <summary>
		/// A command that keeps calling itself. After each successful pick it queues itself again,
		/// so it repeats until the prompt returns anything other than OK, such as Enter (AllowNone)
		/// or cancel.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Autodesk.AutoCAD.Runtime.CommandMethod("EJMBBSB_DB")]
		public void EJMBBSB_DB()
		{
			PromptPointOptions promptPointOptions = new PromptPointOptions("\n选择吊边边沿线点: ")
			{
				AllowNone = true
			};
			PromptPointResult point = Tools.WorkingEditor.GetPoint(promptPointOptions);
			if (point.Status == PromptStatus.OK)
			{
				using (Transaction transaction = Tools.WorkingTransaction())
				{
					List<Polyline> list = this.HuaFen(point.Value, false);
					// Returning here disposes the transaction without Commit, so nothing from this
					// pick is kept, and the command is not re-queued.
					if (list == null)
					{
						return;
					}
					this.CreateHangingEdgeBoard(transaction, list, point.Value);
					transaction.Commit();
				}
				Tools.WorkingDocument.SendStringToExecute("EJMBBSB_DB ", true, false, false);
			}
		}

		/// <summary>
		/// Uses polylines[0] as the board outline and polylines[1] for the direction pick, so
		/// HuaFen must return at least two polylines. If the numeric part of BH is empty, it is
		/// treated as 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateHangingEdgeBoard(Transaction transaction, List<Polyline> polylines, Point3d pickPoint)
		{
			string[] array = Tools.SplitBianHao(MuBan.Current.BH);
			int num = (array[1].Length <= 0) ? 1 : Convert.ToInt32(array[1]);
			Point3dCollection point3dCollection = new Point3dCollection();
			int numberOfVertices = polylines[0].NumberOfVertices;
			for (int i = 0; i < numberOfVertices; i++)
			{
				point3dCollection.Add(polylines[0].GetPoint3dAt(i));
			}
			// The defaults are B_Hou for the gap and XDBG in thousandths for the height. Any
			// matching text inside the outline overrides them. Index 0 is the gap and index 1 is
			// the height.
			int[] array2 = this.ReadGapAndEdgeHeight(point3dCollection, MuBan.Current.B_Hou, (int)(MuBan.Current.XDBG * 1000.0));
			MuBanPolyline muBanPolyline = new MuBanPolyline(polylines[0], 40, 5)
			{
				BH1 = array[0] + num.ToString() + array[3],
				XDBG = array2[1],
				GJGao = array2[0]
			};
			muBanPolyline.SaveXData();
			LayerTools.CreateLayer("0-EJMB-MBMB-LXX", 71);
			muBanPolyline.Pline.ConstantWidth = 10.0;
			Tools.AddEntity(transaction, muBanPolyline.Pline, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82982));
			// BH1 is built from parts 0, the number and part 3. The stored BH also re-inserts part
			// 2.
			MuBan.Current.BH = array[0] + num.ToString() + array[2] + array[3];
			this.Grid.SelectedObject = MuBan.Current;
			Vector2d normal = new Vector2d(1.0, 0.0);
			Point2d point = default(Point2d);
			// This overload fills point and normal from the second polyline and the pick point.
			// HuaFenALL uses them to lay out the remaining pieces.
			this.HuaFen(polylines[1], pickPoint, ref point, ref normal);
			this.HuaFenALL(transaction, 42, 5, polylines, point, normal, "", 1, -1);
		}

		/// <summary>
		/// Reads text entities crossing the boundary. When several texts match, the last one read
		/// wins.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int[] ReadGapAndEdgeHeight(Point3dCollection boundary, int gap, int height)
		{
			PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(boundary, new SelectionFilter(new TypedValue[]
			{
				new TypedValue(0, "TEXT")
			}));
			if (promptSelectionResult.Status == PromptStatus.OK && promptSelectionResult != null)
			{
				foreach (SelectedObject selectedObject in promptSelectionResult.Value)
				{
					DBText dbtext = selectedObject.ObjectId.GetObject(OpenMode.ForRead) as DBText;
					// The gap takes the first number in a text starting with "出缝", truncated:
					// "出缝12.7" gives 12.
					if (Regex.IsMatch(dbtext.TextString, "^出缝"))
					{
						Match gapMatch = Regex.Match(dbtext.TextString, "\\d+(\\.\\d+)?");
						if (gapMatch.Success)
						{
							gap = (int)float.Parse(gapMatch.Value);
						}
					}
					else if (Regex.IsMatch(dbtext.TextString, "^吊边高"))
					{
						Match heightMatch = Regex.Match(dbtext.TextString, "\\d+(\\.\\d+)?");
						if (heightMatch.Success)
						{
							// The height is scaled by 1000 before truncation: "吊边高3.25" gives
							// 3250.
							height = (int)(float.Parse(heightMatch.Value) * 1000f);
						}
					}
				}
			}
			return new int[]
			{
				gap,
				height
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateSlabSolids(Transaction transaction, MuBanPolyline outline)
		{
			// The slab solid starts at XDBG−GJGao with thickness MBHD. Its value string is the
			// outline area truncated to an integer.
			int num = CreateId(outline.BH1, outline.BH2);
			MuBanSolid3d muBanSolid3d = new MuBanSolid3d();
			Solid3d solid3d = muBanSolid3d.GetSolid3d(outline.Pline, outline.XDBG - outline.GJGao, MuBan.Current.MBHD, 5, true);
			if (solid3d == null)
			{
				return;
			}
			muBanSolid3d.Update3dSolid(solid3d, 5, outline.BH1, outline.BH2, 0, num, default(Vector3d), ((int)outline.Pline.Area).ToString(), 1);
			Tools.AddEntity(transaction, muBanSolid3d.Solid, D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(82928));
			// A second solid is built from the outline via GetPolyline with 1.0, at XDBG with
			// height GJGao+MBHD. It is subtracted from column and beam solids below level 5.
			Polyline polyline = Tools.GetPolyline(outline.Pline, 1.0);
			Solid3d solid3d2 = muBanSolid3d.GetSolid3d(polyline, outline.XDBG, outline.GJGao + MuBan.Current.MBHD, 5, true);
			this.SubtractSolid(transaction, this.SelectColumnBeamSolids(transaction, outline.Pline, null, 5, default(Vector2d)), solid3d2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<Solid3d> SelectColumnBeamSolids(Transaction transaction, Polyline boundary, Point3dCollection points, int level, Vector2d direction)
		{
			// A non-null boundary replaces any passed points with the vertices of
			// GetPolyline(boundary, −2.0).
			if (boundary != null)
			{
				Polyline polyline2 = Tools.GetPolyline(boundary, -2.0);
				points = new Point3dCollection();
				for (int i = 0; i < polyline2.NumberOfVertices; i++)
				{
					points.Add(polyline2.GetPoint3dAt(i));
				}
			}
			List<Solid3d> list = new List<Solid3d>();
			PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(points, Tools.SelFilter("0-EJMB-ZZHC-TC-YL"));
			if (promptSelectionResult.Status == PromptStatus.OK)
			{
				SelectionSet value = promptSelectionResult.Value;
				for (int j = 0; j < value.Count; j++)
				{
					Solid3d solid3d = transaction.GetObject(value[j].ObjectId, OpenMode.ForWrite) as Solid3d;
					ResultBuffer xdataForApplication = solid3d.GetXDataForApplication(AutoDraw.AppName);
					// A solid is kept when XData item 1 is 41, item 6 is positive and its level
					// (item 2) is below the requested level.
					if (xdataForApplication != null && (short)xdataForApplication.AsArray()[1].Value == 41 && (int)xdataForApplication.AsArray()[6].Value > 0 && (short)xdataForApplication.AsArray()[2].Value < level)
					{
						if (level == 3)
						{
							Point3d point3d = (Point3d)xdataForApplication.AsArray()[10].Value;
							// At level 3, item 10 must match direction in absolute X and Y within
							// 0.1. Opposite directions such as (1,0) and (−1,0) therefore both
							// match.
							if (Math.Abs(Math.Abs(point3d.X) - Math.Abs(direction.X)) < 0.1 && Math.Abs(Math.Abs(point3d.Y) - Math.Abs(direction.Y)) < 0.1)
							{
								list.Add(solid3d);
							}
						}
						else
						{
							list.Add(solid3d);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Uses the same boundary and XData filter as SelectColumnBeamSolids but on the slab layer,
		/// with no direction check. Each hit is wrapped together with its XData values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private List<MuBanSolid3d> SelectSlabSolids(Transaction transaction, Polyline boundary, Point3dCollection points, int level)
		{
			if (boundary != null)
			{
				Polyline polyline2 = Tools.GetPolyline(boundary, -2.0);
				points = new Point3dCollection();
				for (int i = 0; i < polyline2.NumberOfVertices; i++)
				{
					points.Add(polyline2.GetPoint3dAt(i));
				}
			}
			List<MuBanSolid3d> list = new List<MuBanSolid3d>();
			PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(points, Tools.SelFilter("0-EJMB-BSDX-TC-YL"));
			if (promptSelectionResult.Status == PromptStatus.OK)
			{
				SelectionSet value = promptSelectionResult.Value;
				for (int j = 0; j < value.Count; j++)
				{
					Solid3d solid3d = transaction.GetObject(value[j].ObjectId, OpenMode.ForWrite) as Solid3d;
					ResultBuffer xdataForApplication = solid3d.GetXDataForApplication(AutoDraw.AppName);
					if (xdataForApplication != null && (short)xdataForApplication.AsArray()[1].Value == 41 && (int)xdataForApplication.AsArray()[6].Value > 0 && (short)xdataForApplication.AsArray()[2].Value < level)
					{
						list.Add(new MuBanSolid3d(solid3d, xdataForApplication.AsArray()));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns a rectangle of the given width on the right side of start→end, with each end
		/// extended by its own amount when that amount is nonzero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Polyline CreateRectOutline(Point2d start, Point2d end, int width, int startExtend, int endExtend)
		{
			Vector2d normal = (end - start).GetNormal();
			Vector2d vector2d = -Tools.RotateLeft90(normal);
			if (startExtend != 0)
			{
				start = start - normal * (double)startExtend;
			}
			if (endExtend != 0)
			{
				end = end + normal * (double)endExtend;
			}
			Polyline polyline = new Polyline();
			polyline.AddVertexAt(0, start, 0.0, 0.0, 0.0);
			polyline.AddVertexAt(1, end, 0.0, 0.0, 0.0);
			polyline.AddVertexAt(2, end + vector2d * (double)width, 0.0, 0.0, 0.0);
			polyline.AddVertexAt(3, start + vector2d * (double)width, 0.0, 0.0, 0.0);
			polyline.Closed = true;
			return polyline;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void qljbq_Click(object sender, EventArgs e)
		{
			// Queues command MBMLS[3] and then EJMBBSB_DB, so the hanging-edge command runs right
			// after it finishes.
			Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[3] + "EJMBBSB_DB ", true, false, false);
		}
	}
}
