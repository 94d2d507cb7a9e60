/*
 * Collects layer names from picked lightweight polylines, finds and simplifies a closed boundary
 * around a point or a drawn outline, and hands it to LayoutSlabRebar. Click handlers set the
 * shared static flags isRectDJ and isOnlyDraw and fill DJlayerNames when it is empty, then queue a
 * command with SendStringToExecute. GuDaoTangCe then chooses which follow-on command to queue, so
 * each step runs only after the previous command ends. DJlayerNames is shared by every entry
 * point.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CADDraw.Control
{
	public partial class Ban : UserControl
	{
		/// <summary>
		/// Prompts for one polyline at a time until any non-OK status, such as Esc or an empty
		/// Enter. Each picked layer is hidden and recorded, and all recorded layers are shown again
		/// after the loop ends. The lock and transaction are released in finally, even when an
		/// exception is thrown.
		/// </summary>
		[CommandMethod("SelDiJinLayers")]
		public static void SelDiJinLayers()
		{
			Ban.DJlayerNames.Clear();
			Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, IntPtr.Zero, IntPtr.Zero);
			IDisposable documentLock = Tools.WorkingDocument.LockDocument();
			Transaction transaction = Tools.WorkingTransaction();
			try
			{
				string text = "请选择地津图元\n";
				// Only versions below 25 also get the prompt through BoBao_.
				if (EMenu.Current.CADversion < 25)
				{
					Tools.BoBao_(text);
				}
				while (true)
				{
					PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
					promptSelectionOptions.MessageForAdding = text;
					promptSelectionOptions.SingleOnly = true;
					PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, new SelectionFilter(new TypedValue[]
					{
						new TypedValue(0, "LWPOLYLINE")
					}));
					if (selection.Status != PromptStatus.OK)
					{
						break;
					}
					for (int i = 0; i < selection.Value.Count; i++)
					{
						ObjectId objectId = selection.Value[i].ObjectId;
						Entity entity = objectId.GetObject(OpenMode.ForRead, false) as Entity;
						// Hiding the layer keeps its entities out of the remaining picks in this
						// loop.
						LayerTools.HiddenLayer(entity.LayerId);
						Ban.DJlayerNames.Add(entity.Layer);
					}
				}
				// Duplicates are removed, so picks on layers A, B, A leave [A, B].
				Ban.DJlayerNames = Enumerable.ToList<string>(Enumerable.Distinct<string>(Ban.DJlayerNames));
				if (Ban.DJlayerNames.Count != 0)
				{
					foreach (string LayerName in Ban.DJlayerNames)
					{
						LayerTools.ShowLayer(LayerName);
					}
				}
			}
			finally
			{
				if (transaction != null)
				{
					transaction.Dispose();
				}
				documentLock.Dispose();
			}
		}

		private void OnPointToDjMouseClick(object sender, MouseEventArgs e)
		{
			// Clearing isRectDJ makes GuDaoTangCe queue _GDTCYC rather than _AddDJ. Layer
			// selection runs synchronously before PointToDj is queued.
			Ban.isRectDJ = false;
			if (Ban.DJlayerNames.Count == 0)
			{
				Ban.SelDiJinLayers();
			}
			Tools.WorkingDocument.SendStringToExecute("PointToDj ", false, false, false);
		}

		[CommandMethod("PointToDj")]
		public void PointToDj()
		{
			PromptPointOptions promptPointOptions = new PromptPointOptions("请指定点：\n");
			// Pressing Enter returns None, which does nothing.
			promptPointOptions.AllowNone = true;
			PromptPointResult point = Tools.WorkingEditor.GetPoint(promptPointOptions);
			if (point.Status == PromptStatus.OK)
			{
				Point3d value = point.Value;
				double x = value.X;
				value = point.Value;
				// The Z value is dropped so the boundary trace works in the XY plane.
				Ban.GuDaoTangCe(new Point3d(x, value.Y, 0.0));
			}
		}

		/// <summary>
		/// A null boundary queues _BoundingRecTo instead of laying out rebar.
		/// </summary>
		public static void GuDaoTangCe(Point3d pt)
		{
			Polyline polyline = Ban.GuDaoTangCeToPolyline(pt);
			if (polyline == null)
			{
				Tools.WorkingDocument.SendStringToExecute("_BoundingRecTo ", false, false, false);
				return;
			}
			Ban.LayoutSlabRebar(pt, polyline);
			if (Ban.isRectDJ)
			{
				Tools.WorkingDocument.SendStringToExecute("_AddDJ ", false, false, false);
				return;
			}
			Tools.WorkingDocument.SendStringToExecute("_GDTCYC ", false, false, false);
		}

		public static Polyline GuDaoTangCeToPolyline(Point3d pt)
		{
			// Uses the first traced polyline whose bounding-box diagonal is at least 1200. A
			// 1000×700 box, with a diagonal of about 1220.7, passes; an 800×600 box, with a
			// diagonal of 1000, is skipped.
			foreach (DBObject dbObject in Tools.WorkingEditor.TraceBoundary(pt, false))
			{
				Polyline polyline;
				if ((polyline = (dbObject as Polyline)) != null && (polyline.Bounds.Value.MinPoint - polyline.Bounds.Value.MaxPoint).Length >= 1200.0)
				{
					int num = 0;
					do
					{
						int numberOfVertices = polyline.NumberOfVertices;
						List<Point2d> list = new List<Point2d>();
						list.Add(Tools.ToPoint2d(polyline.GetPoint3dAt(0)));
						for (int i = 1; i < numberOfVertices; i++)
						{
							// The index wraps so that the last vertex is tested against vertex 0.
							int num2 = (i + 1 <= numberOfVertices - 1) ? (i + 1) : 0;
							Point2d point2d = Tools.ToPoint2d(polyline.GetPoint3dAt(i));
							// A vertex is kept when GetPerpendicularFoot's second value exceeds
							// 2.0 against the segment from the last kept point to the next raw
							// vertex. Vertex 0 is kept here and rechecked below.
							if (Tools.GetPerpendicularFoot(point2d, list[list.Count - 1], Tools.ToPoint2d(polyline.GetPoint3dAt(num2)), 10.0).Item2 > 2.0)
							{
								list.Add(point2d);
							}
						}
						if (list.Count > 2 && Tools.GetPerpendicularFoot(list[0], list[list.Count - 1], list[1], 10.0).Item2 < 3.0)
						{
							list.RemoveAt(0);
						}
						// Working backward, where two consecutive edges are both shorter than
						// DBBHRCD, the edges on either side (j+1→j and j-2→j-3, wrapping) are
						// intersected. Vertices j and j-1 are then removed and j-2 becomes the
						// corner.
						if (list.Count > 4)
						{
							for (int j = list.Count - 1; j > 1; j--)
							{
								Vector2d vector2d = list[j] - list[j - 1];
								if (vector2d.Length < EBan.Current.DBBHRCD)
								{
									vector2d = list[j - 1] - list[j - 2];
									if (vector2d.Length < EBan.Current.DBBHRCD)
									{
										LineSegment2d line2d = new LineSegment2d(list[(j + 1 <= list.Count - 1) ? (j + 1) : 0], list[j]);
										Point2d point = list[j - 2];
										LineSegment2d line2d2 = new LineSegment2d(point, list[(j - 3 >= 0) ? (j - 3) : (list.Count - 1)]);
										Point2d[] array = line2d.IntersectWith(line2d2, new Tolerance(0.1, 1000.0));
										// A null result means the lines do not meet, so the points
										// stay unchanged.
										if (array != null)
										{
											list.RemoveAt(j);
											list.RemoveAt(j - 1);
											list[j - 2] = array[0];
											j -= 2;
										}
									}
								}
							}
						}
						// A single edge shorter than 101 is collapsed in the same way, unless its
						// neighbouring edges are nearly parallel.
						if (list.Count > 3)
						{
							for (int k = list.Count - 1; k > 0; k--)
							{
								Vector2d vector2d2 = list[k] - list[k - 1];
								if (vector2d2.Length < 101.0)
								{
									LineSegment2d line2d3 = new LineSegment2d(list[(k + 1 <= list.Count - 1) ? (k + 1) : 0], list[k]);
									Point2d point2 = list[k - 1];
									LineSegment2d line2d4 = new LineSegment2d(point2, list[(k - 2 >= 0) ? (k - 2) : (list.Count - 1)]);
									if (!line2d3.IsParallelTo(line2d4, new Tolerance(0.1, 5.0)))
									{
										Point2d[] array2 = line2d3.IntersectWith(line2d4, new Tolerance(0.1, 1000.0));
										if (array2 != null)
										{
											list.RemoveAt(k);
											list[k - 1] = array2[0];
											k--;
										}
									}
								}
							}
						}
						// The polyline is rebuilt only when vertices were dropped. The new one is
						// closed and has zero bulges and widths.
						if (list.Count < numberOfVertices)
						{
							polyline = new Polyline();
							for (int l = 0; l < list.Count; l++)
							{
								polyline.AddVertexAt(l, list[l], 0.0, 0.0, 0.0);
							}
							polyline.Closed = true;
						}
						num++;
					}
					while (polyline.NumberOfVertices > 4 && num < 2);
					return polyline;
				}
			}
			return null;
		}

		/// <summary>
		/// Offsets every edge and rejoins neighbours at their intersections. It returns an empty
		/// list unless each edge pair yields a corner.
		/// </summary>
		private static List<LineSegment2d> OffsetEdgeLines(List<ELine> eLines, Polyline boundary, DiJin diJin)
		{
			List<LineSegment2d> list = new List<LineSegment2d>();
			List<LineSegment2d> list2 = new List<LineSegment2d>();
			for (int i = 0; i < eLines.Count; i++)
			{
				Vector2d vector2d2;
				double num = eLines[i].Distance;
				if (Ban.IsMJ)
				{
					// int.Parse throws when BHC_GaiJ is not an integer.
					num = eLines[i].Distance - (double)int.Parse(EBan.Current.BHC_GaiJ);
				}
				else if (eLines[i].Distance > 0.0)
				{
					// The "#" in MRZZ_DJ is replaced with Tools.ceiling(Distance, 0) before
					// evaluation; for example, "#*2" with 150 becomes "150*2".
					num = Tools.CalcByJs(Regex.Replace(EBan.Current.MRZZ_DJ, "#", Tools.ceiling(eLines[i].Distance, 0).ToString()));
				}
				else if (diJin != null)
				{
					// IsMJ is false in this branch, so QiBuV is used.
					num = (double)((!Ban.IsMJ) ? diJin.QiBuV : int.Parse(EBan.Current.BHC_GaiJ));
					// The pattern matches any text containing "MJ". The leading digits are then
					// multiplied by zj1, and text with no leading digits makes int.Parse throw.
					if (Regex.IsMatch(EBan.Current.BHC_DJ, "#*MJ"))
					{
						num = (double)Tools.ceiling((double)int.Parse(Regex.Match(EBan.Current.BHC_DJ, "^\\d*").Value) * diJin.gangJinS.zj1, 0);
					}
					// A negative distance places the offset line inside the boundary.
					num *= -1.0;
				}
				vector2d2 = eLines[i].Segment.Direction;
				Vector2d vector2d = vector2d2.RotateBy(1.5707963267948966);
				Point2d point2d;
				Point2d point2d2 = (point2d = eLines[i].Segment.StartPoint).Add(vector2d * num);
				LineSegment2d lineSegment2d = new LineSegment2d(point2d2, (point2d = eLines[i].Segment.EndPoint).Add(vector2d * num));
				bool pointContainment = Tools.GetPointContainment(boundary, Tools.ToPoint3d(lineSegment2d.MidPoint));
				// The side is corrected by testing the midpoint, so positive distances end outside
				// the boundary and negative ones end inside.
				if ((num > 0.0 && pointContainment) || (num < 0.0 && !pointContainment))
				{
					point2d2 = (point2d = eLines[i].Segment.StartPoint).Add(-vector2d * num);
					lineSegment2d = new LineSegment2d(point2d2, (point2d = eLines[i].Segment.EndPoint).Add(-vector2d * num));
				}
				list2.Add(lineSegment2d);
			}
			Polyline polyline = new Polyline();
			int num2 = 0;
			for (int j = 0; j < list2.Count; j++)
			{
				// Vertex j is where edge j meets the previous edge, wrapping to the last edge for
				// j = 0.
				int num3 = (j != 0) ? (j - 1) : (list2.Count - 1);
				Point2d[] array = list2[j].IntersectWith(list2[num3], new Tolerance(0.1, 5000.0));
				if (array != null)
				{
					polyline.AddVertexAt(num2, array[0], 0.0, 0.0, 0.0);
					num2++;
				}
			}
			if (polyline.NumberOfVertices == eLines.Count)
			{
				int numberOfVertices = polyline.NumberOfVertices;
				for (int k = 0; k < numberOfVertices; k++)
				{
					list.Add(new LineSegment2d(polyline.GetPoint2dAt(k), polyline.GetPoint2dAt((k + 1 <= numberOfVertices - 1) ? (k + 1) : 0)));
				}
			}
			return list;
		}

		private void OnYiXingBanMouseClick(object sender, MouseEventArgs e)
		{
			Ban.isRectDJ = false;
			if (e.Button == MouseButtons.Right)
			{
				// A right-click only draws the outline and skips layer selection.
				Ban.isOnlyDraw = true;
			}
			else
			{
				Ban.isOnlyDraw = false;
				if (Ban.DJlayerNames.Count == 0)
				{
					Ban.SelDiJinLayers();
				}
			}
			Tools.WorkingDocument.SendStringToExecute("_.YiXingBan ", true, false, false);
		}

		[CommandMethod("YiXingBan")]
		public void YiXingBan()
		{
			Polyline polyline = Tools.DrawBanBianKuan();
			if (polyline != null)
			{
				if (Ban.isOnlyDraw)
				{
					Tools.DrawBBKpolyline(polyline, 40.0, null, "");
				}
				else
				{
					// A seed point is taken a quarter of the way along edge 0, then moved a tenth
					// of the way toward vertex 2. With vertices (0,0), (4000,0) and (4000,3000),
					// this gives (1000,0) and then (1300,300).
					Point3d point3d = polyline.GetPoint3dAt(0) + (polyline.GetPoint3dAt(1) - polyline.GetPoint3dAt(0)).GetNormal() * (polyline.GetPoint3dAt(1) - polyline.GetPoint3dAt(0)).Length / 4.0;
					Point3d point3d2 = point3d + (polyline.GetPoint3dAt(2) - point3d).GetNormal() * (polyline.GetPoint3dAt(2) - point3d).Length / 10.0;
					Ban.LayoutSlabRebar(point3d2, polyline);
				}
				// Layer selection is queued after either branch has run.
				Tools.WorkingDocument.SendStringToExecute("_SelDiJinLayers ", true, false, false);
			}
		}
	}
}
