/*
 * Cuts reinforcement bar entities where they cross a closed outline polyline or opening shapes,
 * and redraws the remaining pieces with end marks. Each entry point selects bars on the two bar
 * layers by crossing polygon, crossing window or fence, then splits them by axleNumber with
 * GroupBarLines. For each bar, CalcExtension gives an extension length and FilterIntersections
 * reduces the crossing points to usable pairs. Straight bars are rebuilt through SplitBarAtPoints
 * and AddBarSegment, while 3D polyline bars are rewritten through JiKengSolid3D.ModifyDB. Bar
 * changes are made inside a transaction from Tools.WorkingTransaction, which is committed before
 * it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;

namespace CADDraw.Control
{
    public partial class FaBanChengTai : UserControl
    {
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private void TrimBarsByOutline(Polyline outline)
	    {
		    // Only the vertex points are used, so the selection polygon has straight edges even
		    // where the outline has arcs.
		    Point3dCollection point3DCollection = new Point3dCollection();
		    for (int i = 0; i < outline.NumberOfVertices; i++)
		    {
			    point3DCollection.Add(outline.GetPoint3dAt(i));
		    }
		    // If nothing is selected, the status is not OK and the method does nothing.
		    PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(point3DCollection, Tools.SelFilter("<or<and<layer,=,Dw_JK_QC_dimPE,>,<xdata,=,0000,>></xdata></and><and<layer,=,Dw_JK_QC_dimPD,>,<xdata,=,0000,>></xdata></and></or>"));
		    if (promptSelectionResult.Status == PromptStatus.OK)
		    {
			    Transaction transaction = Tools.WorkingTransaction();
			    try
			    {
				    List<List<GJLine>> list = GroupBarLines(promptSelectionResult.Value);
				    // GroupBarLines always returns two lists: index 0 holds bars with axleNumber 0
				    // and index 1 holds bars with axleNumber 1.
				    for (int i = 0; i < 2; i++)
				    {
					    if (list[i].Count > 0)
					    {
						    list[i].Sort((GJLine x, GJLine y) => x.EndPoint3d.Y.CompareTo(y.EndPoint3d.Y));
						    // Axle 0 bars order their crossing points by Y and axle 1 bars by X,
						    // so the points run along the bar.
						    bool isX = list[i][0].axleNumber == 0;
						    for (int j = 0; j < list[i].Count; j++)
						    {
							    // When IsGYDY is set, bars whose LeftSign is odd are left
							    // untouched.
							    if (!IsGYDY || list[i][j].LeftSign % 2 != 1)
							    {
								    Point3dCollection point3DCollection2 = new Point3dCollection();
								    if (list[i][j].CadPolyline != null)
								    {
									    // A 3D polyline bar gets a straight Line from its start
									    // point to its end point, so the intersection below runs
									    // on a Line for both kinds of bar.
									    list[i][j].CadLine = new Line(list[i][j].StartPoint3d, list[i][j].EndPoint3d);
								    }
								    // OnBothOperands keeps only points that lie on both the bar
								    // and the outline, with no extension of either.
								    list[i][j].CadLine.IntersectWith(outline, Intersect.OnBothOperands, point3DCollection2, new IntPtr(0), new IntPtr(0));
								    List<Point2d> list2 = new List<Point2d>();
								    for (int num = 0; num < point3DCollection2.Count; num++)
								    {
									    list2.Add(Tools.ToPoint2d(point3DCollection2[num]));
								    }
								    // The bar's zj1 is the diameter, and the empty expression
								    // makes CalcExtension use EFaBan.Current.YS_QG.
								    int num2 = CalcExtension(list[i][j].GangJin.zj1, "");
								    if (list[i][j].CadPolyline != null)
								    {
									    // Only one or two crossings are handled for polyline bars;
									    // with none or three or more the bar stays as it is.
									    if (list2.Count > 0 && list2.Count < 3)
									    {
										    list2.Sort((Point2d x, Point2d y) => (!isX) ? x.X.CompareTo(y.X) : x.Y.CompareTo(y.Y));
										    // The original RightMark is saved because the first
										    // piece is marked "outline", and the saved value goes
										    // back onto the second piece.
										    string endAnchor = list[i][j].RightMark;
										    Point3dCollection point3DCollection3 = new Point3dCollection();
										    // The first piece is TopPoints[0..StartIndex] plus the
										    // first crossing pushed num2 along Direction3d. The
										    // second piece is the last crossing pulled back num2
										    // plus the remaining TopPoints. Example: with
										    // StartIndex 1 and four TopPoints, the first piece is
										    // [0],[1],cut and the second is cut,[2],[3].
										    int bendIndex = list[i][j].StartIndex;
										    for (int num = 0; num < bendIndex + 1; num++)
										    {
											    point3DCollection3.Add(list[i][j].TopPoints[num]);
										    }
										    point3DCollection3.Add(new Point3d(list2[0].X, list2[0].Y, list[i][j].ZValue) + (double)num2 * list[i][j].Direction3d);
										    list[i][j].RightMark = "outline";
										    // This call passes the existing CadPolyline. The
										    // second call passes null together with that
										    // polyline's layer.
										    JiKengSolid3D.ModifyDB(transaction, list[i][j].CadPolyline, list[i][j], point3DCollection3);
										    Point3dCollection point3DCollection4 = new Point3dCollection();
										    point3DCollection4.Add(new Point3d(list2[list2.Count - 1].X, list2[list2.Count - 1].Y, list[i][j].ZValue) - (double)num2 * list[i][j].Direction3d);
										    for (int num3 = bendIndex + 1; num3 < list[i][j].TopPoints.Count; num3++)
										    {
											    point3DCollection4.Add(list[i][j].TopPoints[num3]);
										    }
										    // StartIndex and LeftMark are reset before the second
										    // write so that the second piece starts with its cut
										    // end.
										    list[i][j].StartIndex = 0;
										    list[i][j].LeftMark = "line";
										    list[i][j].RightMark = endAnchor;
										    JiKengSolid3D.ModifyDB(transaction, null, list[i][j], point3DCollection4, list[i][j].CadPolyline.Layer);
									    }
								    }
								    else if (FilterIntersections(list2, num2, isX))
								    {
									    SplitBarAtPoints(transaction, list[i][j], list2, num2);
								    }
								    else if (list2.Count > 0)
								    {
									    try
									    {
										    if (Tools.GetPointContainment(outline, list[i][j].EndPoint3d))
										    {
											    // Segment type -1 marks a piece whose cut is at its
											    // right (end) side.
											    AddBarSegment(transaction, list[i][j], Tools.ToPoint2d(list[i][j].StartPoint3d), list2[0].Add(list[i][j].moveVector1 * (double)num2), -1);
										    }
										    else if (Tools.GetPointContainment(outline, list[i][j].StartPoint3d))
										    {
											    AddBarSegment(transaction, list[i][j], list2[0].Add(-list[i][j].moveVector1 * (double)num2), Tools.ToPoint2d(list[i][j].EndPoint3d), -2);
										    }
									    }
									    catch (Exception)
									    {
									    }
								    }
							    }
						    }
					    }
				    }
				    // The commit comes after every bar is processed. If an exception escapes
				    // first, the finally block disposes the transaction without commit, which
				    // discards all changes.
				    transaction.Commit();
			    }
			    finally
			    {
				    if (transaction != null)
				    {
					    transaction.Dispose();
				    }
			    }
		    }
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private void BreakBarsAtOpenings(Polyline outline)
	    {
		    Point3dCollection point3DCollection = new Point3dCollection();
		    int numberOfVertices = outline.NumberOfVertices;
		    for (int i = 0; i < numberOfVertices; i++)
		    {
			    point3DCollection.Add(outline.GetPoint3dAt(i));
		    }
		    // Opening shapes are entities on the dim layer that cross the outline.
		    PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(point3DCollection, Tools.SelFilter("<and<layer,=,Dw_JK_QC_dim,>,<xdata,=,0000,>></xdata></and>"));
		    if (promptSelectionResult.Status == PromptStatus.OK)
		    {
			    Transaction transaction = Tools.WorkingTransaction();
			    try
			    {
				    List<Entity> list = new List<Entity>();
				    // The search box starts as the outline's bounds and grows to cover every
				    // polyline, circle and ellipse that was selected.
				    Point2d point2d = Tools.ToPoint2d(outline.Bounds.Value.MinPoint);
				    Point2d point2d2 = Tools.ToPoint2d(outline.Bounds.Value.MaxPoint);
				    for (int j = 0; j < promptSelectionResult.Value.Count; j++)
				    {
					    Entity obj = promptSelectionResult.Value[j].ObjectId.GetObject(OpenMode.ForWrite) as Entity;
					    if (obj is Polyline || obj is Autodesk.AutoCAD.DatabaseServices.Circle || obj is Autodesk.AutoCAD.DatabaseServices.Ellipse)
					    {
						    Polyline polyline = obj as Polyline;
						    if (polyline != null)
						    {
							    // Polyline openings are set to elevation 0 before their
							    // intersections with bar lines are computed.
							    polyline.Elevation = 0.0;
							    list.Add(polyline);
						    }
						    else
						    {
							    list.Add(obj);
						    }
						    if (obj.Bounds.Value.MinPoint.X < point2d.X)
						    {
							    point2d = new Point2d(obj.Bounds.Value.MinPoint.X, point2d.Y);
						    }
						    if (obj.Bounds.Value.MinPoint.Y < point2d.Y)
						    {
							    point2d = new Point2d(point2d.X, obj.Bounds.Value.MinPoint.Y);
						    }
						    if (obj.Bounds.Value.MaxPoint.X > point2d2.X)
						    {
							    point2d2 = new Point2d(obj.Bounds.Value.MaxPoint.X, point2d2.Y);
						    }
						    if (obj.Bounds.Value.MaxPoint.Y > point2d2.Y)
						    {
							    point2d2 = new Point2d(point2d2.X, obj.Bounds.Value.MaxPoint.Y);
						    }
					    }
				    }
				    if (list.Count > 0)
				    {
					    // A margin of 100 is added on each side. Example: openings spanning X
					    // 0..500 give a window from -100 to 600.
					    point2d = new Point2d(point2d.X - 100.0, point2d.Y - 100.0);
					    point2d2 = new Point2d(point2d2.X + 100.0, point2d2.Y + 100.0);
					    PromptSelectionResult promptSelectionResult2 = Tools.WorkingEditor.SelectCrossingWindow(Tools.ToPoint3d(point2d), Tools.ToPoint3d(point2d2), Tools.SelFilter("<or<and<layer,=,Dw_JK_QC_dimPE,>,<xdata,=,0000,>></xdata></and><and<layer,=,Dw_JK_QC_dimPD,>,<xdata,=,0000,>></xdata></and></or>"));
					    if (promptSelectionResult2.Status == PromptStatus.OK)
					    {
						    List<List<GJLine>> list2 = GroupBarLines(promptSelectionResult2.Value);
						    for (int k = 0; k < 2; k++)
						    {
							    if (list2[k].Count > 0)
							    {
								    bool isX = list2[k][0].axleNumber == 0;
								    for (int l = 0; l < list2[k].Count; l++)
								    {
									    if (!IsGYDY || list2[k][l].LeftSign % 2 != 1)
									    {
										    int num = CalcExtension(list2[k][l].GangJin.zj1, "");
										    List<Point2d> list3 = new List<Point2d>();
										    for (int m = 0; m < list.Count; m++)
										    {
											    Point3dCollection point3DCollection2 = new Point3dCollection();
											    list2[k][l].CadLine.IntersectWith(list[m], Intersect.OnBothOperands, point3DCollection2, new IntPtr(0), new IntPtr(0));
											    // A shape that the bar meets at only one point does
											    // not count as an opening for that bar.
											    if (point3DCollection2.Count > 1)
											    {
												    List<Point2d> list4 = new List<Point2d>();
												    for (int n = 0; n < point3DCollection2.Count; n++)
												    {
													    list4.Add(Tools.ToPoint2d(point3DCollection2[n]));
												    }
												    // Each opening's crossings are filtered on their own
												    // and then pooled, so one opening's pairs cannot
												    // cancel another's.
												    if (FilterIntersections(list4, num, isX))
												    {
													    for (int num2 = 0; num2 < list4.Count; num2++)
													    {
														    list3.Add(list4[num2]);
													    }
												    }
											    }
										    }
										    // The pooled points are split only when they are an
										    // even count of two or more. They are first sorted
										    // along the bar.
										    if (list3.Count > 1 && list3.Count % 2 == 0)
										    {
											    list3.Sort((Point2d x, Point2d y) => !isX ? x.X.CompareTo(y.X) : x.Y.CompareTo(y.Y));
											    SplitBarAtPoints(transaction, list2[k][l], list3, num);
										    }
									    }
								    }
							    }
						    }
						    // When no bars are found, the transaction is disposed without commit,
						    // which also undoes the elevation changes made to the openings.
						    transaction.Commit();
					    }
				    }
			    }
			    finally
			    {
				    if (transaction != null)
				    {
					    transaction.Dispose();
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// The list is changed in place. It is sorted along the bar, near-duplicates are removed
	    /// when the count is odd, and then pairs shorter than 2*extension+100 are dropped. The
	    /// result is true only when an even count of at least two points remains.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private bool FilterIntersections(List<Point2d> points, int extension, bool isX)
	    {
		    if (points.Count > 1)
		    {
			    points.Sort((Point2d x, Point2d y) => ((!isX) ? x.X.CompareTo(y.X) : x.Y.CompareTo(y.Y)));
			    // An odd count is thinned by removing each point within 3 units of its
			    // predecessor, working from the back. Example: Y values 0, 1.5, 800 become 0, 800.
			    if (points.Count % 2 == 1)
			    {
				    for (int num = points.Count - 1; num > 0; num--)
				    {
					    Vector2d val = points[num] - points[num - 1];
					    if (val.Length < 3.0)
					    {
						    points.RemoveAt(num);
					    }
				    }
			    }
			    if (points.Count > 1 && points.Count % 2 == 0)
			    {
				    // Pairs are checked from the end, so removing a pair does not shift the
				    // indices still to be visited. Example: with extension 30 the limit is 160, so
				    // the pair 0, 120 is removed.
				    for (int num2 = points.Count - 1; num2 > 0; num2 -= 2)
				    {
					    Vector2d val = points[num2] - points[num2 - 1];
					    if (val.Length < (double)(extension * 2 + 100))
					    {
						    points.RemoveAt(num2);
						    points.RemoveAt(num2 - 1);
					    }
				    }
			    }
		    }
		    // A list left with zero or one point yields false.
		    if (points.Count > 1)
		    {
			    return points.Count % 2 == 0;
		    }
		    return false;
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private void TrimBarsAlongEdges(Polyline outline)
	    {
		    // Each outline edge, including the closing edge from the last vertex back to the
		    // first, is used as a fence. Every Polyline found on the bar layers is flattened and
		    // passed to TrimBarsByOutline as the outline, while Line and Polyline3d bars on this
		    // path are skipped.
		    int numberOfVertices = outline.NumberOfVertices;
		    for (int i = 0; i < numberOfVertices; i++)
		    {
			    Point3dCollection point3DCollection = new Point3dCollection();
			    point3DCollection.Add(outline.GetPoint3dAt(i));
			    point3DCollection.Add(outline.GetPoint3dAt((i + 1 <= numberOfVertices - 1) ? (i + 1) : 0));
			    PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectFence(point3DCollection, Tools.SelFilter("<or<and<layer,=,Dw_JK_QC_dimPE,>,<xdata,=,0000,>></xdata></and><and<layer,=,Dw_JK_QC_dimPD,>,<xdata,=,0000,>></xdata></and></or>"));
			    if (promptSelectionResult.Status != PromptStatus.OK)
			    {
				    continue;
			    }
			    for (int j = 0; j < promptSelectionResult.Value.Count; j++)
			    {
				    // Each selected entity gets its own transaction, so every one commits on its
				    // own.
				    Transaction transaction = Tools.WorkingTransaction();
				    try
				    {
					    if (promptSelectionResult.Value[j].ObjectId.GetObject(OpenMode.ForWrite) as Entity is Polyline polyline)
					    {
						    polyline.Elevation = 0.0;
						    TrimBarsByOutline(polyline);
					    }
					    transaction.Commit();
				    }
				    finally
				    {
					    if (transaction != null)
					    {
						    transaction.Dispose();
					    }
				    }
			    }
		    }
	    }

	    /// <summary>
	    /// A plain digit string is parsed directly. A string with an operator character has D or d
	    /// replaced by the diameter, is evaluated by Tools.CalcByJs, and is rounded by
	    /// Tools.ceiling. Example: "35*d" with diameter 20 is evaluated as "35*20". An empty or
	    /// non-matching string returns 0.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private int CalcExtension(float diameter, string expression = "")
	    {
		    int result = 0;
		    string text = ((!(expression == "")) ? expression : EFaBan.Current.YS_QG);
		    if (Regex.IsMatch(text, "^\\d+$"))
		    {
			    result = int.Parse(text);
		    }
		    else if (Regex.IsMatch(text, "[+|/|*|\\-|\\(|\\)]"))
		    {
			    text = text.Replace("D", "" + diameter).Replace("d", "" + diameter);
			    result = Tools.ceiling(Tools.CalcByJs(text));
		    }
		    return result;
	    }

	    /// <summary>
	    /// Entities without xdata for AutoDraw.AppName are skipped. The second xdata value selects
	    /// the kind of bar: 5 for a Line and 7 for a Polyline3d, and any other value is ignored.
	    /// The result always has two entries, even when one or both are empty.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private List<List<GJLine>> GroupBarLines(SelectionSet selection)
	    {
		    List<GJLine> list = new List<GJLine>();
		    for (int i = 0; i < selection.Count; i++)
		    {
			    Entity obj = selection[i].ObjectId.GetObject(OpenMode.ForWrite) as Entity;
			    TypedValue[] array = obj.GetXDataForApplication(AutoDraw.AppName).AsArray();
			    if (array == null)
			    {
				    continue;
			    }
			    if (obj is Line line && (short)array[1].Value == 5)
			    {
				    list.Add(new GJLine(line));
			    }
			    else if (obj is Polyline3d polyline3d && (short)array[1].Value == 7)
			    {
				    list.Add(new GJLine(polyline3d, array));
			    }
		    }
		    List<List<GJLine>> list2 = new List<List<GJLine>>();
		    list2.Add(list.FindAll((GJLine x) => x.axleNumber == 0));
		    list2.Add(list.FindAll((GJLine x) => x.axleNumber == 1));
		    // The order compares one bar's end coordinate with the other bar's start coordinate.
		    list2[0].Sort((GJLine x, GJLine y) => x.EndPoint3d.Y.CompareTo(y.StartPoint3d.Y));
		    list2[1].Sort((GJLine x, GJLine y) => x.EndPoint3d.X.CompareTo(y.StartPoint3d.X));
		    return list2;
	    }

	    /// <summary>
	    /// With a sorted, even list of points, the kept pieces are start to points[0], points[i-1]
	    /// to points[i] for each even i, and points[last] to end. Each kept piece is lengthened by
	    /// extension past its cut along moveVector1.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private void SplitBarAtPoints(Transaction transaction, GJLine bar, List<Point2d> points, int extension)
	    {
		    Point2d point = Tools.ToPoint2d(bar.CadLine.StartPoint);
		    Point2d point2d = Tools.ToPoint2d(bar.CadLine.EndPoint);
		    Vector2d direction = bar.moveVector1;
		    Vector2d val = point - points[0];
		    // A piece is written only if its length exceeds 100 and its length plus extension
		    // exceeds 150. Example: with extension 30, a gap of 110 gives 140 and is skipped,
		    // while 130 gives 160 and is kept.
		    if (val.Length > 100.0)
		    {
			    val = point - points[0];
			    if (val.Length + (double)extension > 150.0)
			    {
				    AddBarSegment(transaction, bar, point, points[0].Add(direction * (double)extension), -1);
			    }
		    }
		    int num = points.Count - 1;
		    // i runs 2, 4, ... below the last index, taking each gap between consecutive pairs.
		    for (int i = 2; i < num; i += 2)
		    {
			    val = points[i - 1] - points[i];
			    if (val.Length > 100.0)
			    {
				    val = points[i - 1] - points[i];
				    if (val.Length + (double)extension > 150.0)
				    {
					    // Type 2 marks a middle piece that is cut at both ends.
					    AddBarSegment(transaction, bar, points[i - 1].Add(-direction * (double)extension), points[i].Add(direction * (double)extension), 2);
				    }
			    }
		    }
		    val = points[num] - point2d;
		    if (val.Length > 100.0)
		    {
			    val = points[num] - point2d;
			    if (val.Length + (double)extension > 150.0)
			    {
				    AddBarSegment(transaction, bar, points[num].Add(-direction * (double)extension), point2d, -2);
			    }
		    }
	    }

	    /// <summary>
	    /// segmentType -2 puts EFaBan.Current.WG_QG on the left mark, -1 puts it on the right mark,
	    /// and 1 to 3 put it on both. The value is also stored as MiddleSign. The new line takes
	    /// the bar's colour, data and layer, and the original bar line is erased.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
	    private void AddBarSegment(Transaction transaction, GJLine bar, Point2d start, Point2d end, int segmentType)
	    {
		    GJLine gJLine = new GJLine(new Line(Tools.ToPoint3d(start), Tools.ToPoint3d(end)));
		    gJLine.CadLine.ColorIndex = bar.CadLine.ColorIndex;
		    bar.CopyTo(gJLine);
		    if ((segmentType > 0 && segmentType < 4) || segmentType == -2)
		    {
			    gJLine.LeftMark = EFaBan.Current.WG_QG;
		    }
		    if (segmentType == -1 || (segmentType > 0 && segmentType < 4))
		    {
			    gJLine.RightMark = EFaBan.Current.WG_QG;
		    }
		    gJLine.MiddleSign = segmentType;
		    gJLine.WriteXData();
		    Tools.AddEntity(transaction, gJLine.CadLine, bar.CadLine.Layer);
		    bar.CadLine.Erase();
		    gJLine.CadLine.Dispose();
	    }
    }
}
