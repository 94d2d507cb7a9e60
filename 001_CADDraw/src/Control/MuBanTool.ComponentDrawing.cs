/*
 * Implements a drawing command that builds one kind of component, chosen by MuBan.Current.HZGJXX,
 * inside a single transaction. Outline-based kinds (顶板, walls, 洞口, 梁口) get a closed outline from
 * DrawPolyline, which runs a PolyLine_FB_Jig and hands the points to CreatePolyline. Beam kinds
 * first read labels through SelectBeamLabels, then draw beams one after another with the same
 * outline path. 坡道 lofts a surface between two picked polylines and thickens it into a solid.
 * Settings are read from MuBan.Current and the BH counter is written back, so the next run
 * continues the numbering.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.DrawRule;
using CADDraw.MoBan;
using CADDraw.Tool;
using D3ENB2lwbSuHcUJqGS;

namespace CADDraw.Control
{
	public partial class MuBanTool : UserControl
	{
		/// <summary>
		/// Runs as the EJMBHZGJ command. Every early return leaves the using block without Commit,
		/// so the transaction is aborted on dispose and nothing from that run is kept.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[CommandMethod("EJMBHZGJ")]
		public void EJMBHZGJ()
		{
			using (Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction())
			{
				// These kinds share one flow: draw a closed outline, then turn it into a slab
				// edge, a wall line or an opening solid.
				if (MuBan.Current.HZGJXX == GJOption.顶板 || MuBan.Current.HZGJXX == default(GJOption) || MuBan.Current.HZGJXX == GJOption.墙 || MuBan.Current.HZGJXX == GJOption.弧墙 || MuBan.Current.HZGJXX == GJOption.梁口 || MuBan.Current.HZGJXX == GJOption.洞口)
				{
					// Width 0 means a two-point pick becomes an axis-aligned rectangle rather than
					// a strip. The bool from DJXHJX controls whether the jig keeps collecting
					// points.
					if (!(DrawPolyline(0, MuBan.Current.DJXHJX == Bool.是) is Autodesk.AutoCAD.DatabaseServices.Polyline polyline2))
					{
						return;
					}
					if (MuBan.Current.HZGJXX == GJOption.顶板)
					{
						if (GetRegions(polyline2, true) is List<Autodesk.AutoCAD.DatabaseServices.Polyline> loops)
						{
							// The point passed on is Tools.MidPoint of vertex 0 and of the first
							// segment's Tools.MidPoint, so it lies on the outline's first edge.
							Point3d point3d = Tools.MidPoint(polyline2.GetPoint3dAt(0), polyline2.GetPoint3dAt(1));
							CreateHangingEdgeBoard(transaction, loops, Tools.MidPoint(polyline2.GetPoint3dAt(0), point3d));
						}
					}
					else if (MuBan.Current.HZGJXX == default(GJOption) || MuBan.Current.HZGJXX == GJOption.墙 || MuBan.Current.HZGJXX == GJOption.弧墙)
					{
						// A BH with no numeric part counts as 1. Convert.ToInt32 throws on any
						// str[1] that is not a plain integer.
						string[] str = Tools.SplitBianHao(MuBan.Current.BH);
						int num = ((str[1].Length > 0) ? Convert.ToInt32(str[1]) : 1);
						MuBanPolyline muBanPolyline = new MuBanPolyline(polyline2, 40, MuBan.Current.HZGJXX == default(GJOption) ? 1 : 2)
						{
							BH1 = str[0] + ((num <= 0) ? "" : num.ToString()) + str[3]
						};
						if (MuBan.Current.HZGJXX == GJOption.弧墙)
						{
							muBanPolyline.Ltype = 6;
							muBanPolyline.TextPt = new Vector3d(50.0, 0.0, 0.0);
						}
						muBanPolyline.SaveXData();
						// The default option goes on layer "墙线" and the others on a looked-up
						// layer. The layer colour is 171 unless the name equals a second looked-up
						// string, in which case it is 181.
						string text = ((MuBan.Current.HZGJXX != default(GJOption)) ? q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83244) : "墙线");
						string text2 = text;
						CADDraw.Tool.LayerTools.CreateLayer(text2, (short)((text2 != q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83288)) ? 171 : 181));
						Tools.AddEntity(transaction, muBanPolyline.Pline, text);
						if (num > 0)
						{
							num++;
						}
						// Rebuilds BH with the advanced number, so each drawn wall gets the next
						// label.
						MuBan.Current.BH = str[0] + num + str[2] + str[3];
					}
					else if (MuBan.Current.HZGJXX == GJOption.洞口 || MuBan.Current.HZGJXX == GJOption.梁口)
					{
						// The outline's vertices serve as the selection region for finding
						// existing solids to cut.
						Point3dCollection point3dCollection = new Point3dCollection();
						for (int i = 0; i < polyline2.NumberOfVertices; i++)
						{
							point3dCollection.Add(polyline2.GetPoint3dAt(i));
						}
						List<Solid3d> list = new List<Solid3d>();
						List<MuBanSolid3d> list2 = new List<MuBanSolid3d>();
						if (MuBan.Current.HZGJXX == GJOption.梁口)
						{
							list = SelectColumnBeamSolids(transaction, null, point3dCollection, 5, default(Vector2d));
						}
						else if (MuBan.Current.HZGJXX == GJOption.洞口)
						{
							list2 = SelectSlabSolids(transaction, null, point3dCollection, 5);
						}
						MuBanSolid3d muBanSolid3d = new MuBanSolid3d();
						// The base level is XDBG scaled by 1000. The height is LDKGD, plus L_DBHD
						// only for 梁口.
						Solid3d solid3d = muBanSolid3d.GetSolid3d(Tools.GetPolyline(polyline2, 1.0), MuBan.Current.XDBG * 1000.0, MuBan.Current.LDKGD + ((MuBan.Current.HZGJXX == GJOption.梁口) ? MuBan.Current.L_DBHD : 0), 3, false);
						if (solid3d != null)
						{
							// The unit direction of the first outline edge goes through
							// Tools.RotateLeft90 and is passed to Update3dSolid as the solid's
							// orientation vector.
							Vector2d vector2d = polyline2.GetPoint2dAt(1) - polyline2.GetPoint2dAt(0);
							Vector2d normal = vector2d.GetNormal();
							muBanSolid3d.Update3dSolid(solid3d, 3, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83310), 0, -1, 1000, Tools.ToVector3d(Tools.RotateLeft90(normal)), "", 1);
							muBanSolid3d.Solid.ColorIndex = 6;
							Tools.AddEntity(transaction, muBanSolid3d.Solid, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83318));
							if (MuBan.Current.HZGJXX == GJOption.梁口)
							{
								CutBeamHole(list, muBanSolid3d.Solid);
							}
							else
							{
								CutWallHoles(transaction, list2, muBanSolid3d.Solid);
							}
						}
					}
				}
				else if (MuBan.Current.HZGJXX == GJOption.框梁 || MuBan.Current.HZGJXX == GJOption.次梁 || MuBan.Current.HZGJXX == GJOption.弧梁)
				{
					// Starts from the chosen option. SelectBeamLabels can switch this to true
					// through ref but never back to false.
					bool isFrameBeam = MuBan.Current.HZGJXX == GJOption.框梁;
					string[] array = SelectBeamLabels(ref isFrameBeam);
					if (array == null)
					{
						return;
					}
					string text3 = ((!isFrameBeam) ? q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83324) : "主次梁网格线");
					string text4 = text3;
					CADDraw.Tool.LayerTools.CreateLayer(text4, 121);
					// Reads the beam width from a named regex group in the section string. If
					// nothing matches, the group value is empty and int.Parse throws
					// FormatException.
					int width = int.Parse(Regex.Match(array[1], q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83370)).Groups[q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83436)].Value);
					int index = 1;
					// Keeps drawing beams until DrawPolyline returns null, for example when the
					// user presses Enter at the first point. index numbers the beams 1, 2, 3 and
					// so on under the same label.
					while (DrawPolyline(width, true) is Autodesk.AutoCAD.DatabaseServices.Polyline pl)
					{
						MuBanPolyline muBanPolyline2 = new MuBanPolyline(pl, 40, isFrameBeam ? 3 : 4);
						if (MuBan.Current.HZGJXX == GJOption.弧梁)
						{
							muBanPolyline2.Ltype = 6;
						}
						SetBeamLabel(muBanPolyline2, array[0], index, new string[2] { array[1], array[2] });
						Tools.AddEntity(transaction, muBanPolyline2.Pline, text4);
						index++;
					}
				}
				else if (MuBan.Current.HZGJXX == GJOption.坡道)
				{
					string text5 = "选择牵引线,或者一组选择未切割的中心线,或者单选闭合中心线";
					if (EMenu.Current.CADversion < 25)
					{
						Tools.BoBao_(text5);
					}
					PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
					promptSelectionOptions.MessageForAdding = text5 + "或输入#设置锚点";
					PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter("LINE,TEXT,LWPOLYLINE,*Polyline3d"));
					if (selection.Status != PromptStatus.OK)
					{
						return;
					}
					// Three or fewer selected objects skip the ramp entirely, and the command
					// still commits and sends its command string.
					if (selection.Value.Count > 3)
					{
						List<int> list3 = new List<int>();
						List<Autodesk.AutoCAD.DatabaseServices.Polyline> list4 = new List<Autodesk.AutoCAD.DatabaseServices.Polyline>();
						for (int i = 0; i < selection.Value.Count; i++)
						{
							if (transaction.GetObject(selection.Value[i].ObjectId, OpenMode.ForWrite) is Autodesk.AutoCAD.DatabaseServices.Entity entity)
							{
								if (entity is DBText dBText)
								{
									// Only a match longer than one character is used as an
									// elevation; other texts are ignored.
									string value = Regex.Match(dBText.TextString, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83514)).Value;
									if (value.Length > 1)
									{
										// Elevation in drawing units: (text + XDBG) × 1000 −
										// PDBH/2. With text 1.5, XDBG 0 and PDBH 200 this gives
										// 1500 − 100 = 1400.
										list3.Add((int)((double.Parse(value) + MuBan.Current.XDBG) * 1000.0 - MuBan.Current.PDBH / 2));
									}
								}
								else if (entity is Autodesk.AutoCAD.DatabaseServices.Polyline item)
								{
									list4.Add(item);
								}
							}
						}
						// Needs exactly two polylines with equal vertex counts and one elevation
						// per vertex. Elevations are applied in the order the texts appear in the
						// selection.
						if (list4.Count == 2 && list4[0].NumberOfVertices == list4[1].NumberOfVertices && list3.Count == list4[0].NumberOfVertices)
						{
							// The two splines act as guide curves; the cross sections are the
							// lines built below.
							LoftProfile[] array2 = new LoftProfile[2];
							array2[0] = new LoftProfile(PolylineToSpline(list4[0], list3));
							array2[1] = new LoftProfile(PolylineToSpline(list4[1], list3));
							LoftProfile[] array3 = new LoftProfile[2];
							// The start points of both rails are joined at the first elevation and
							// the end points at the last, giving the two end cross sections.
							Point3d startPoint = list4[0].StartPoint;
							Point3d point3d2 = new Point3d(startPoint.X, list4[0].StartPoint.Y, list3[0]);
							startPoint = list4[1].StartPoint;
							Point3d point3d3 = new Point3d(startPoint.X, list4[1].StartPoint.Y, list3[0]);
							array3[0] = new LoftProfile(new Line(point3d2, point3d3));
							startPoint = list4[0].EndPoint;
							Point3d point3d4 = new Point3d(startPoint.X, list4[0].EndPoint.Y, list3[list3.Count - 1]);
							startPoint = list4[1].EndPoint;
							Point3d point3d5 = new Point3d(startPoint.X, list4[1].EndPoint.Y, list3[list3.Count - 1]);
							array3[1] = new LoftProfile(new Line(point3d4, point3d5));
							Surface surface = Surface.CreateLoftedSurface(array3, array2, null, new LoftOptions());
							// The second argument thickens the surface to both sides, using PDBH
							// as the thickness.
							Solid3d solid3d2 = surface.Thicken(MuBan.Current.PDBH, true);
							MuBanSolid3d muBanSolid3d2 = new MuBanSolid3d();
							// Area in square drawing units divided by 1e6 and rounded to two
							// places: 12,345,678 becomes 12.35. The volume in the label is that
							// area × PDBH / 1000, so 12.35 with PDBH 200 gives 2.47.
							double area = Math.Round(surface.GetArea() / 1000000.0, 2);
							muBanSolid3d2.Update3dSolid(solid3d2, 6, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83618), 0, 0, 1000, default(Vector3d), q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83544) + area + q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83554) + Math.Round(area * MuBan.Current.PDBH / 1000.0, 3) + q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83590), 7);
							LayerTools.CreateLayer(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83626), 121);
							Tools.AddEntity(transaction, muBanSolid3d2.Solid, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83648));
						}
						else if (list4.Count != 2)
						{
							if (EMenu.Current.CADversion < 25)
							{
								Tools.BoBao_(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83670));
							}
							Tools.WorkingEditor.WriteMessage(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83698));
							return;
						}
						else if (list4[0].NumberOfVertices != list4[1].NumberOfVertices)
						{
							if (EMenu.Current.CADversion < 25)
							{
								Tools.BoBao_(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83728));
							}
							Tools.WorkingEditor.WriteMessage(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83758));
							return;
						}
						else if (list3.Count != list4[0].NumberOfVertices)
						{
							if (EMenu.Current.CADversion < 25)
							{
								Tools.BoBao_(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83790));
							}
							Tools.WorkingEditor.WriteMessage(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83826));
							return;
						}
					}
				}
				// Reached by every branch that did not return early, including a ramp selection of
				// three or fewer objects.
				transaction.Commit();
				Tools.WorkingDocument.SendStringToExecute(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83864), true, false, false);
			}
		}

		/// <summary>
		/// Collects a beam label, a section and a third string from the selected texts, falling
		/// back to MuBan.Current values for any part not found. It returns null when the selection
		/// is cancelled or empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string[] SelectBeamLabels(ref bool isFrameBeam)
		{
			string text = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83886);
			if (EMenu.Current.CADversion < 25)
			{
				Tools.BoBao_(text);
			}
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			promptSelectionOptions.MessageForAdding = text;
			// DXF group code 0 filters the selection by entity type.
			TypedValue[] filterList = new TypedValue[1]
			{
				new TypedValue(0, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83904))
			};
			PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, new SelectionFilter(filterList));
			if (selection.Status != PromptStatus.OK || selection.Value.Count < 1)
			{
				return null;
			}
			string text2 = "";
			string text3 = "";
			string text4 = "";
			SelectionSet value = selection.Value;
			using (Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction())
			{
				// For each of the three patterns, the first text that matches wins. Later matches
				// are skipped by the Length == 0 guards.
				for (int i = 0; i < value.Count; i++)
				{
					if (transaction.GetObject(value[i].ObjectId, OpenMode.ForWrite) is Autodesk.AutoCAD.DatabaseServices.Entity entity && entity is DBText dBText)
					{
						if (text2.Length == 0 && Regex.IsMatch(dBText.TextString, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83916)))
						{
							text2 = Regex.Match(dBText.TextString, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83950)).Value;
							// A label containing either looked-up marker forces isFrameBeam to
							// true for the caller.
							if (text2.Contains(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83984)) || text2.Contains(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(83992)))
							{
								isFrameBeam = true;
							}
						}
						if (text3.Length == 0 && Regex.IsMatch(dBText.TextString, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84000)))
						{
							text3 = Regex.Match(dBText.TextString, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84042)).Value;
						}
						if (text4.Length == 0 && Regex.IsMatch(dBText.TextString, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84084)))
						{
							text4 = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84118) + Regex.Match(dBText.TextString, q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84124)).Value + q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84158);
						}
					}
				}
			}
			// Without a matched label, BH is used with a looked-up substring removed. Without a
			// matched section, L_JM is used.
			string[] obj = new string[3]
			{
				(text2.Length > 0) ? text2 : MuBan.Current.BH.Replace(q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84164), ""),
				(text3.Length > 0) ? text3 : MuBan.Current.L_JM,
				""
			};
			string[] array = obj;
			// A matched third part wins; otherwise a nonzero XDBG builds one, and with XDBG 0 it
			// stays "".
			if (text4.Length > 2)
			{
				array[2] = text4;
			}
			else if (MuBan.Current.XDBG != 0.0)
			{
				array[2] = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84170) + MuBan.Current.XDBG + q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84176);
			}
			return array;
		}

		/// <summary>
		/// Asks for a start point, then repeats jig drags, adding TemPoint each time a drag returns
		/// OK.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Autodesk.AutoCAD.DatabaseServices.Polyline DrawPolyline(int jy, bool b)
		{
			string text = q6vi4cTpwvpAMoYAu4.ibnnlmtQUS(84182);
			if (EMenu.Current.CADversion < 25)
			{
				// Below CADversion 25 every prompt in this code is also passed to Tools.BoBao_.
				Tools.BoBao_(text);
			}
			PromptPointOptions promptPointOptions = new PromptPointOptions(text)
			{
				AllowNone = true
			};
			// AllowNone lets Enter end the prompt with a non-OK status, which makes this method
			// return null.
			PromptPointResult point = Tools.WorkingEditor.GetPoint(promptPointOptions);
			if (point.Status == PromptStatus.OK)
			{
				PolyLine_FB_Jig polyLine_FB_Jig = new PolyLine_FB_Jig(point.Value)
				{
					LineWidth = 10
				};
				// After the first drag, the loop continues only while the jig is not isUndoing and
				// either the option is 弧梁 or 弧墙, or b is false. With b true and any other option,
				// exactly one drag is taken.
				for (bool flag = true; flag; flag = (!(MuBan.Current.HZGJXX != GJOption.弧梁 && MuBan.Current.HZGJXX != GJOption.弧墙) || !b) && !polyLine_FB_Jig.isUndoing)
				{
					if (Tools.WorkingEditor.Drag(polyLine_FB_Jig).Status == PromptStatus.OK)
					{
						polyLine_FB_Jig.Pts.Add(polyLine_FB_Jig.TemPoint);
					}
				}
				// Drops the last collected point before the outline is built.
				polyLine_FB_Jig.Pts.RemoveAt(polyLine_FB_Jig.Pts.Count - 1);
				return CreatePolyline(polyLine_FB_Jig.Pts, jy);
			}
			return null;
		}

		/// <summary>
		/// Returns null for fewer than two points. With more than two points it returns a closed
		/// polygon through them all; with exactly two it returns a closed four-vertex outline.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Autodesk.AutoCAD.DatabaseServices.Polyline CreatePolyline(Point3dCollection ptCollection, int width)
		{
			if (ptCollection.Count < 2)
			{
				return null;
			}
			Autodesk.AutoCAD.DatabaseServices.Polyline polyline = new Autodesk.AutoCAD.DatabaseServices.Polyline();
			if (ptCollection.Count > 2)
			{
				for (int i = 0; i < ptCollection.Count; i++)
				{
					polyline.AddVertexAt(i, Tools.ToPoint2d(ptCollection[i]), 0.0, 0.0, 0.0);
				}
			}
			else if (ptCollection.Count == 2)
			{
				Point2d point2d = Tools.ToPoint2d(ptCollection[0]);
				Point2d point2d2 = Tools.ToPoint2d(ptCollection[1]);
				polyline.AddVertexAt(0, point2d, 0.0, 0.0, 0.0);
				// With a positive width, the segment is offset by width along Tools.RotateLeft90
				// of its unit direction, forming a strip of that width.
				if (width > 0)
				{
					Vector2d vector2d;
					Vector2d vector2d2 = (point2d2 - point2d).GetNormal();
					vector2d = Tools.RotateLeft90(vector2d2);
					polyline.AddVertexAt(1, point2d2, 0.0, 0.0, 0.0);
					polyline.AddVertexAt(2, point2d2 + vector2d * width, 0.0, 0.0, 0.0);
					polyline.AddVertexAt(3, point2d + vector2d * width, 0.0, 0.0, 0.0);
				}
				else
				{
					// With width 0 or less, the two points become opposite corners of an
					// axis-aligned rectangle: (0,0) and (100,50) give (0,0), (100,0), (100,50),
					// (0,50).
					polyline.AddVertexAt(1, new Point2d(point2d2.X, point2d.Y), 0.0, 0.0, 0.0);
					polyline.AddVertexAt(2, point2d2, 0.0, 0.0, 0.0);
					polyline.AddVertexAt(3, new Point2d(point2d.X, point2d2.Y), 0.0, 0.0, 0.0);
				}
			}
			polyline.Closed = true;
			return polyline;
		}
	}
}
