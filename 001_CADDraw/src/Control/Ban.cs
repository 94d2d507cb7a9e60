/*
 * Turns AutoCAD selections and picked points into slab reinforcement drawings, and backs the slab
 * panel's buttons and property grid. PickDiJin reads the selected lines and texts in one
 * transaction and hands them to a DiJin object, choosing the drawing method from how the lines
 * group by direction. MakeArcBan builds a curved slab polyline and a radial bar from concentric
 * arcs and crossing lines. GetRecDiJin draws a panel at a picked point. The static fields hold
 * state shared by every instance and command, such as the layer list that SelDiJinLayers fills and
 * that PickDiJin and btnRectDJ_MouseDown read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using CADDraw.Tool;
using CADDraw.Shape;
using CADDraw.Attributes;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Forms;


namespace CADDraw.Control
{
	public partial class Ban : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Set to true by btnRectDJ_MouseDown before it queues its command.
		/// </summary>
		public static bool isRectDJ = false;
		/// <summary>
		/// An empty list makes PickDiJin's grid path and btnRectDJ_MouseDown call SelDiJinLayers
		/// before drawing.
		/// </summary>
		public static List<string> DJlayerNames = new List<string>();
		public static bool IsMJ = false;
		public static bool isOnlyDraw = false;
		public static List<LineSegment2d> BJFWs = new List<LineSegment2d>();
		public static List<string> layerNames = new List<string>();
		public static GridItem gridItem;
		public static string ItemValue;
		public static int BianKuanType = 0;
		public static bool isDrawBK;
		public static BanTable form = new BanTable();
		public static bool Isckecked = true;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnSelBanType;
		private System.Windows.Forms.Button btnBanCopyFor;
		private System.Windows.Forms.Button btnBanPickUp;
		private System.Windows.Forms.Button btnSelDiJin;
		private System.Windows.Forms.Button btnPickDJ;
		private System.Windows.Forms.Button btnArcBan;
		/// <summary>
		/// Internal so other code can push objects into the grid; ShowCurrentBan and the help
		/// handler point it at EBan.Current.
		/// </summary>
		internal System.Windows.Forms.PropertyGrid gd_Data;
		private System.Windows.Forms.CheckBox chk_IsMJ;
		private System.Windows.Forms.Button btn_NGJ;
		private System.Windows.Forms.Button btn_NGJboth;
		private System.Windows.Forms.Button btn_RoofBan;
		private System.Windows.Forms.Button btn_Gujia;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem oneUnitToolStripMenuItem;
		private System.Windows.Forms.Button btn_DJ_Length;
		private System.Windows.Forms.ToolStripMenuItem DownkeyValueToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem SavetoolStripMenuItem;
		private System.Windows.Forms.Button btn_DataSelect;
		private System.Windows.Forms.CheckBox chk_OnlyDraw;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
		private System.Windows.Forms.Button btnBanCopy;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem piLiangShuaXinToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem miJianToolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Ban()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Pressing help refreshes the grid to the current EBan.Current instead of showing help.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Ban_HelpRequested(System.Object sender, System.EventArgs e)
		{
			gd_Data.SelectedObject = EBan.Current;
		}
		/// <summary>
		/// Called after each successful drawing so the grid shows the values just used.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void ShowCurrentBan()
		{
			gd_Data.SelectedObject = EBan.Current;
			gd_Data.Focus();
		}
		/// <summary>
		/// The right button queues one command string and any other button queues another; all
		/// three flags passed to SendStringToExecute are false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void btnBanCopyFor_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
                Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57694), false, false, false);
				return;
			}
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57720), false, false, false);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[CommandMethod("PickDiJin")]
		public void PickDiJin()
		{
			// The selection is limited by a filter built from a fetched string, and a cancelled or
			// empty prompt ends the command.
			PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57744);
            PromptSelectionResult res = CADDraw.Tool.Tools.WorkingEditor.GetSelection(pso, Tool.Tools.SelFilter(
              D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57760)));

			if (res.Status != PromptStatus.OK) return;

			List<LineSegment2d> lines = new List<LineSegment2d>();
			List<EText> eTexts = new List<EText>();

			// Nothing is saved unless the code reaches trans.Commit(); every early return disposes
			// the transaction without committing it.
			using (Transaction trans = Tools.WorkingTransaction())
			{
				for (int i = 0; i < res.Value.Count; i++)
				{
					ObjectId objId = res.Value[i].ObjectId;
					DBObject obj = objId.GetObject(OpenMode.ForWrite);

					Line line = obj as Line;
					// Only lines longer than 300 units that carry no XData under AutoDraw.AppName
					// count as bar lines, and any line collinear with one already kept is dropped.
					if (line != null && line.Length > 300 && obj.GetXDataForApplication(AutoDraw.AppName) == null)
					{
						LineSegment2d line2D = new LineSegment2d(Tools.ToPoint2d(line.StartPoint), Tools.ToPoint2d(line.EndPoint));

						if (!IsColinearTo(lines, line2D))
							lines.Add(line2D);
					}
					else
					{
						/*文字扫描*/
						DBText dBText = obj as DBText;
						// A text whose midpoint lies within 0.1 of a kept text is treated as a
						// duplicate.
						if (dBText != null)
						{
							bool hasPoint = false;
							EText dText = new EText(dBText);
							for (int j = 0; j < eTexts.Count; j++)
							{
								if (dText.Midpoint.IsEqualTo(eTexts[j].Midpoint, new Tolerance(0.1, 0.1)))
								{
									hasPoint = true;
								}
							}
							if (!hasPoint)
							{
								eTexts.Add(dText);
							}
						}
					}
				}
				// Counts the lines perpendicular to lines[0], using a vector tolerance of 0.05.
				int JXJ_count = 0;

				for (int i = 1; i < lines.Count; i++)
					if (lines[0].Direction.IsPerpendicularTo(lines[i].Direction, new Tolerance(0.05, 0)))
						JXJ_count++;

				List<LineSegment2d> lines_h = new List<LineSegment2d>();
				List<LineSegment2d> lines_v = new List<LineSegment2d>();

				Boolean isDoorJin = true;
				// Needs at least two perpendicular lines and at least two others (lines[0]
				// included). For example, a rectangle of four lines gives 2 and 2, which
				// qualifies.
				if (JXJ_count > 1 && lines.Count - JXJ_count > 1)
				{
					for (int i = 0; i < lines.Count; i++)
					{
						Vector2d l_Direction = lines[i].Direction;
						// Angle lies in [0, 2π), so the modulo gives a value in [0, π). Lines
						// within 0.015 of horizontal, or at π/2+0.015 and above, go to lines_v. A
						// vertical line (π/2 → π/2−0.015) and a 45° line go to lines_h.
						var angle = Math.Abs(l_Direction.Angle % Math.PI) - 0.015;
						if (angle > 0 && angle < Math.PI / 2)
						{
							lines_h.Add(lines[i]);
						}
						else
						{
							lines_v.Add(lines[i]);
						}
					}
					// With exactly two lines in each group, Item2 of GetPerpendicularFoot is read
					// as the spacing. If both spacings are under 501, the set is not treated as a
					// door case.
					if (lines_h.Count == 2 && lines_v.Count == 2)
					{
						double v_length2 = Tools.GetPerpendicularFoot(lines_h[0].MidPoint, lines_h[1].StartPoint, lines_h[1].EndPoint, 5000).Item2;
						double h_length2 = Tools.GetPerpendicularFoot(lines_v[0].MidPoint, lines_v[1].StartPoint, lines_v[1].EndPoint, 5000).Item2;
						if (v_length2 < 501 && h_length2 < 501)
						{
							isDoorJin = false;
						}
					}
				}
				else
					isDoorJin = false;

				DateTime tt = DateTime.Now;
				// ToOADate returns days as a double, so multiplying by 100000 gives an id that
				// changes about every 0.864 s.
				long id = (long)(tt.ToOADate() * 100000);

				if (isDoorJin)//门框连接
				{
					DiJin dijin = new DiJin(id);
					bool isDrawn = false;
					// Six lines per group selects the L-shaped drawing. More than eight in either
					// group tries the grid drawing, and only if the span between the first and
					// last sorted lines exceeds 15000.
					if (lines_h.Count == 6 && lines_v.Count == 6)
					{
						isDrawn = dijin.DrawLBanDiJin(trans, lines_h, lines_v, eTexts);
					}
					else
					if (lines_h.Count > 8 || lines_v.Count > 8)
					{
						// Sorts by the angle of the half-vector from midpoint to start point, so
						// lines run in a consistent order before their end start points are
						// compared.
						lines_h.Sort((a, b) =>
						{
							Vector2d vector1 = a.StartPoint - a.MidPoint;
							Vector2d vector2 = b.StartPoint - b.MidPoint;
							return vector1.Angle.CompareTo(vector2.Angle);
						});
						lines_v.Sort((a, b) =>
						{
							Vector2d vector1 = a.StartPoint - a.MidPoint;
							Vector2d vector2 = b.StartPoint - b.MidPoint;
							return vector1.Angle.CompareTo(vector2.Angle);
						});
						Vector2d vector = lines_h[0].StartPoint - lines_h[lines_h.Count - 1].StartPoint;
						if (vector.Length <= 15000)
							vector = lines_v[0].StartPoint - lines_v[lines_v.Count - 1].StartPoint;
						if (vector.Length > 15000)
						{
							if (DJlayerNames.Count == 0)
							{
								SelDiJinLayers();
							}
							isDrawn = dijin.DrawGridPanels(trans, lines_h, lines_v);
						}
					}
					// If neither special drawing succeeded, two or more lines per group still
					// allow two-way bars. Otherwise a message is shown only when CADversion is
					// below 25, and the command ends uncommitted.
					if (!isDrawn)
					{
						if (lines_h.Count > 1 && lines_v.Count > 1)
						{
							dijin.DrawTwoWayBars(trans, lines_h, lines_v, eTexts, 0);
						}
						else
						{
							if (EMenu.Current.CADversion < 25)
							{
								Tools.BoBao_(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57772));
							}
							return;
						}
					}
				}
				else
				{
					// Single-direction case: the start offset comes from the current slab
					// settings, and a reference segment is obtained. A segment shorter than 100
					// aborts the command.
					DiJin dijin = new DiJin(id);
					dijin.QiBuH = Tools.QiBuJu(EBan.Current.QBJ_PB, EBan.Current.JBZJ_PB);
					dijin.mindLine2d = Tools.GetBJFW_point(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57798), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57814));
					if (dijin.mindLine2d.Length < 100)
					{
						return;
					}
					// Every line must be parallel both to lines[0] and to mindLine2d (tolerance
					// 0.02). At the first mismatch the skew method runs once and the loop breaks.
					// A single selected line skips the loop and takes the parallel path.
					bool IsJX_alignment = true;
					for (int i = 1; i < lines.Count; i++)
					{
						if (!lines[0].IsParallelTo(lines[i], new Tolerance(0.02, 0)) ||
							!dijin.mindLine2d.IsParallelTo(lines[i], new Tolerance(0.02, 0)))
						{
							IsJX_alignment = false;
							if (dijin.InitAcrossSkewLines(lines, eTexts))
							{
								// The bar is drawn along the DiJin's computed middle line on the
								// DiJin layer, with the slab data stored as XData.
								CADDraw.Shape.SteelShape steel = new Shape.SteelShape(dijin._MidLine.StartPoint, dijin._MidLine.EndPoint, false);
								steel.CD = dijin.ybanJin;
								steel.SetBanJinXData(dijin, false);
								Tools.AddEntity(trans, steel.GetLine(false, -2), AutoDraw.LayerName_DiJin);
								break;
							}
							else
							{
								return;
							}
						}
					}
					if (IsJX_alignment)
					{
						if (dijin.InitAcrossParallelLines(lines, eTexts))
						{
							CADDraw.Shape.SteelShape steel = new Shape.SteelShape(dijin._MidLine.StartPoint, dijin._MidLine.EndPoint, false);
							steel.SetBanJinXData(dijin, false);
							Tools.AddEntity(trans, steel.GetLine(false, -2), AutoDraw.LayerName_DiJin);
						}
						else
						{
							return;
						}
					}
				}
				// After committing, the command calls itself, so the user keeps picking sets until
				// a selection is cancelled; each call opens its own transaction.
				trans.Commit();
				ShowCurrentBan();
				PickDiJin();
			}
		}
		/// <summary>
		/// Returns true if L is collinear with any listed segment (vector tolerance 0.1, point
		/// tolerance 1), and false for an empty list.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool IsColinearTo(List<LineSegment2d> lines, LineSegment2d L)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				if (L.IsColinearTo(lines[i], new Tolerance(0.1, 1)))
					return true;
			}
			return false;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[CommandMethod("MakeArcBan")]
		public void MakeArcBan()
		{
            // The prompt text changes after a failed pass so the user knows to reselect.
            string str = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57830);
			List<ArcBanA> listArc;
			List<ArcBanZZ> listLine;
			// Selection repeats until every arc's center lies within 10 units of the first arc's
			// center; a cancelled or empty selection ends the command.
			while (true)
			{
				PromptSelectionOptions pso = new PromptSelectionOptions();
				pso.MessageForAdding = str;
                PromptSelectionResult res = CADDraw.Tool.Tools.WorkingEditor.GetSelection(pso, Tool.Tools.SelFilter(
                  D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57850)));

				listArc = new List<ArcBanA>();
				listLine = new List<ArcBanZZ>();

				if (res.Status != PromptStatus.OK || res.Value.Count <= 0) return;

				bool isSameCenter = true;
				// This transaction is never committed because it only reads geometry.
				using (Transaction trans = Tools.WorkingTransaction())
				{
					for (int i = 0; i < res.Value.Count; i++)
					{
						var obj = trans.GetObject(res.Value[i].ObjectId, OpenMode.ForWrite) as Entity;

						Arc arc = obj as Arc;
						if (arc != null)
						{
							if (listArc.Count != 0)
							{
								Vector3d vector = listArc[0].arc.Center - arc.Center;
								if (vector.Length >= 10)
								{
									isSameCenter = false;
									break;
								}
							}
							listArc.Add(new ArcBanA(arc));
							continue;
						}
						Line line = obj as Line;
						if (line != null)
						{
							listLine.Add(new ArcBanZZ(line));
						}
					}
				}
				if (isSameCenter)
					break;
				str = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57868);
			}
			// Needs two to four arcs and two to four lines; any other count only writes a message.
			if (listArc.Count > 1 && listArc.Count < 5 && listLine.Count > 1 && listLine.Count < 5)
			{
				// Radii are ascending, so arc_min holds the larger radius of the chosen pair.
				// Example: radii 1000, 1100, 1600 give gaps 100 and 500; the wider gap wins, so
				// arc_min is 1600, arc_max is 1100, and arc_max.Distance becomes 100.
				listArc.Sort((a, b) => a.arc.Radius.CompareTo(b.arc.Radius));

				ArcBanA arc_min = listArc[1];
				ArcBanA arc_max = listArc[0];
				if (listArc.Count > 2)
				{
					if (listArc[2].arc.Radius - listArc[1].arc.Radius > listArc[1].arc.Radius - listArc[0].arc.Radius)
					{
						arc_min = listArc[2];
						arc_max = listArc[1];
						arc_max.Distance = listArc[1].arc.Radius - listArc[0].arc.Radius;
					}
					else if (listArc.Count == 3)
					{
						arc_min.Distance = listArc[2].arc.Radius - listArc[1].arc.Radius;
					}
					if (listArc.Count == 4)
					{
						arc_min.Distance = listArc[3].arc.Radius - listArc[2].arc.Radius;
					}
				}

				// For each line, the intersection nearest the line's midpoint is kept, on arc_min
				// as Pt_Max and on arc_max as Pt_Min. A line that misses either arc ends the
				// command.
				bool isLineSort = true;
				Point3dCollection pc_inters = new Point3dCollection();
				for (int i = 0; i < listLine.Count; i++)
				{
					arc_min.arc.IntersectWith(listLine[i].line, Intersect.ExtendBoth, pc_inters, IntPtr.Zero, IntPtr.Zero);
					if (pc_inters.Count == 0) return;

					if (pc_inters[0].DistanceTo(Tools.MidPoint(listLine[i].line.StartPoint, listLine[i].line.EndPoint)) >
						pc_inters[1].DistanceTo(Tools.MidPoint(listLine[i].line.StartPoint, listLine[i].line.EndPoint)))
					{
						listLine[i].Pt_Max = pc_inters[1];
						listLine[i].Vector = pc_inters[1] - arc_min.arc.Center;
					}
					else
					{
						listLine[i].Pt_Max = pc_inters[0];
						listLine[i].Vector = pc_inters[0] - arc_min.arc.Center;
					}
					listLine[i].Angle = new Line(Point3d.Origin, new Point3d(listLine[i].Vector.X, listLine[i].Vector.Y, 0)).Angle;
					pc_inters.Clear();
					arc_max.arc.IntersectWith(listLine[i].line, Intersect.ExtendBoth, pc_inters, IntPtr.Zero, IntPtr.Zero);
					if (pc_inters.Count == 0) return;
					if (pc_inters[0].DistanceTo(Tools.MidPoint(listLine[i].line.StartPoint, listLine[i].line.EndPoint)) >
						pc_inters[1].DistanceTo(Tools.MidPoint(listLine[i].line.StartPoint, listLine[i].line.EndPoint)))
					{
						listLine[i].Pt_Min = pc_inters[1];
					}
					else
					{
						listLine[i].Pt_Min = pc_inters[0];
					}
					pc_inters.Clear();
					// If any line's angle is within 0.1 of 0 or 2π, an angle sort could split
					// neighbours across the seam, so the lines are sorted by Vector length
					// instead.
					if (isLineSort)
					{
						double angle = listLine[i].Angle;
						if (angle < 0.1 || angle > Math.PI * 2 - 0.1)
						{
							isLineSort = false;
						}
					}
				}
				if (isLineSort)
					listLine.Sort((a, b) => a.Angle.CompareTo(b.Angle));
				else
					listLine.Sort((a, b) => a.Vector.Length.CompareTo(b.Vector.Length));

				ArcBanZZ line_first = listLine[0];
				ArcBanZZ line_List = listLine[1];
				// Picks the line pair the same way the arc pair was picked, using the distance
				// between Pt_Max points.
				if (listLine.Count > 2)
				{
					if ((listLine[2].Pt_Max - listLine[1].Pt_Max).Length > (listLine[1].Pt_Max - listLine[0].Pt_Max).Length)
					{
						line_first = listLine[1];
						line_List = listLine[2];
						line_first.Distance = listLine[1].Pt_Max.DistanceTo(listLine[0].Pt_Max);
					}
					else if (listLine.Count == 3)
					{
						line_List.Distance = listLine[1].Pt_Max.DistanceTo(listLine[2].Pt_Max);
					}
					if (listLine.Count == 4)
					{
						line_List.Distance = listLine[2].Pt_Max.DistanceTo(listLine[3].Pt_Max);
					}
				}

				// Positive, because arc_min has the larger radius; the example above gives
				// 1600−1100 = 500.
				double Aradius = arc_min.arc.Radius - arc_max.arc.Radius;
				pc_inters.Add(Tools.MidPoint(line_first.Pt_Max, line_first.Pt_Min));
				pc_inters.Add(Tools.MidPoint(line_List.Pt_Max, line_List.Pt_Min));
				double sA = new Line(arc_min.arc.Center, pc_inters[0]).Angle;
				double eA = new Line(arc_min.arc.Center, pc_inters[1]).Angle;
				// Makes eA exceed sA when both are positive, so that eA−sA is the sweep.
				if (eA > 0 && sA > 0 && sA > eA)
				{
					eA += Math.PI * 2;
				}
				Point3d mP = Tools.MidArcPoint(line_first.Pt_Max, line_List.Pt_Max, Math.Tan((eA - sA) / 4));

				// If the selected arc's own midpoint is farther than one radius from the computed
				// midpoint mP, the computed sweep is on the wrong side. The angles are then
				// swapped, and the bulge becomes −(eA−sA+2π) of the swapped values.
				var temp = Tools.MidArcPoint(arc_min.arc.StartPoint, arc_min.arc.EndPoint, Math.Tan(arc_min.arc.TotalAngle / 4)) - mP;

				bool is_dir = temp.Length > arc_min.arc.Radius;
				if (is_dir)
				{
					double num = sA;
					sA = eA;
					eA = num;
				}
				List<double> bulges = new List<double>();
				double bulgeAngle = eA - sA;
				if (is_dir)
				{
					bulgeAngle = -(eA - sA + Math.PI * 2);
				}
				// The bulge is tan(sweep/4); the second, zero bulge makes the closing segment
				// straight.
				bulges.Add(Math.Tan(bulgeAngle / 4));
				bulges.Add(0);
				PolyLineShape polyLineShape = new PolyLineShape(pc_inters, bulges);

				// Bar data comes from the first space-separated token of JBZJ_PB.
				new GangJinS(EBan.Current.JBZJ_PB.Split(' ')[0]).CopyTo(polyLineShape.JbZj);
				polyLineShape.setShape((int)Aradius, (int)line_first.Distance, (int)line_List.Distance);

				var MidAngle = Tools.getArcLength(line_first.Pt_Max, line_List.Pt_Max, bulges[0]);
				var MaxAngle = Tools.getArcLength(line_first.Pt_Min, line_List.Pt_Min, bulges[0]);
				// The arc lengths through the Pt_Max points and the Pt_Min points are each passed
				// through Tools.ceiling with 5, and half their difference (integer division) is
				// stored.
				polyLineShape.SetSuoChi(new List<int>() { (Tools.ceiling(MidAngle, 5) - Tools.ceiling(MaxAngle, 5)) / 2 });

				// This Arc is never added to the drawing; it only supplies its Length to the bar
				// XData.
				Arc arc = new Arc(arc_min.arc.Center, arc_min.arc.Radius, sA, eA);
				// The bar starts at the middle of the outer arc and runs toward the center by the
				// radial gap, crossing the band.
				Point3d _start = Tools.MidArcPoint(line_first.Pt_Max, line_List.Pt_Max, Math.Tan(bulgeAngle / 4));
				temp = arc_min.arc.Center - _start;
				Point3d _end = _start.Add(temp.GetNormal() * (arc_min.arc.Radius - arc_max.arc.Radius));
				SteelShape steel = new SteelShape(_start, _end, false);
				steel.SetSquareBarXData(arc.Length, (int)arc_min.Distance, (int)arc_max.Distance);
				using (Transaction trans = Tools.WorkingTransaction())
				{
					Tools.AddEntity(trans, polyLineShape.UpdatePolyline(true, -2), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57914));
					Tools.AddEntity(trans, steel.GetLine(false, -2), D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57920));
					trans.Commit();
				}
				ShowCurrentBan();
			}
			else
			{
				CADDraw.Tool.Tools.WorkingEditor.WriteMessage(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57926));
			}
            // Runs after both the drawn and the message branch, but not after the early returns.
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57944), false, false, false);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void btnDJLayers_Click(System.Object sender, System.EventArgs e)
		{
			SelDiJinLayers();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void btnRectDJ_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The flag is set, and layers are requested if none are stored, before the command is
			// queued.
			isRectDJ = true;
			if (DJlayerNames.Count == 0)
			{
				SelDiJinLayers();
			}
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57970), false, false, false);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[CommandMethod("GetRecDiJin")]
		public void GetRecDiJin()
		{
			// Sends message 7 to the drawing window handle before prompting.
			Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);

            PromptPointOptions PPO = new PromptPointOptions(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(57998));
			// Pressing Enter gives PromptStatus.None, which fails the OK check and ends the
			// command without queuing the follow-up string.
			PPO.AllowNone = true;
			PromptPointResult PPR = Tools.WorkingEditor.GetPoint(PPO);
			if (PPR.Status != PromptStatus.OK)
				return;
			using (Transaction trans = Tools.WorkingTransaction())
			{
				// Unlike PickDiJin, this uses id 0. The transaction is committed whether or not
				// DrawPanelAt succeeds, and the grid is refreshed only on success.
				DiJin dijin = new DiJin(0);
				if (dijin.DrawPanelAt(trans, PPR.Value.X, PPR.Value.Y, 0))
				{
					ShowCurrentBan();
				}
				trans.Commit();
			}
            Tools.WorkingDocument.SendStringToExecute(D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(58014), false, false, false);
		}
	}
}
