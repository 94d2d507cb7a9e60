/*
 * Provides editor commands and panel button handlers that convert and rescale geometry in the
 * active drawing. Arcs are halved again and again by DivideArc and then replaced with chord lines.
 * Selected objects are scaled uniformly about their combined extents, or stretched along one axis
 * about a picked base point by ScaleViewports, which rewrites Point3d properties through
 * reflection and polyline vertices directly. Multi-line text is split into one single-line text
 * per line in model space. EJZXSF and EJDXSF share the static factor levelDifferenceParam as their
 * prompt default, and EJDXSF keeps its axis choice in DivisionSquareArea_One between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Reflection;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;
using AcException = Autodesk.AutoCAD.Runtime.Exception;
using CADApp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Data;
using CADDraw.Attributes;
using System.Text.RegularExpressions;
using CADDraw.Tool;

namespace CADDraw.Control
{
public partial class DwgTool : UserControl
{
/// <summary>
/// 圆弧转直线
/// </summary>
[CommandMethod ("ArcToLine")]
public void ArcToLine()
{
PromptSelectionOptions prSelOpts = new PromptSelectionOptions();
prSelOpts.MessageForAdding = "\u5708\u9009\u5706\u5F27\u8F6C\u76F4\u7EBF";
// Only entities whose DXF type is ARC can be picked; a cancelled or empty pick ends the command
// before any transaction is opened.
PromptSelectionResult prSelRet = Tools.WorkingEditor.GetSelection(prSelOpts, new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "ARC") }));
if (prSelRet.Status != PromptStatus.OK) return;
Transaction trans = Tools.WorkingTransaction();
try
{
for (int i = 0; i < prSelRet.Value.Count; i++)
{
// Each arc is opened for write because it is erased once its chord lines exist; the list starts
// with the database arc itself, which DivideArc replaces with new in-memory halves.
Arc ar = prSelRet.Value[i].ObjectId.GetObject(OpenMode.ForWrite) as Arc;
List<Arc> Arcs = new List<Arc>();
Arcs.Add(ar);
DivideArc(ref Arcs);
if (Arcs.Count > 0)
{
int colorIndex = ar.ColorIndex;
string layer = ar.Layer;
foreach (Arc j in Arcs)
{
Line l = new Line(j.StartPoint, j.EndPoint);
// Swaps the ends when X decreases, otherwise when Y decreases, so start (0,5) end (3,2) becomes
// (3,2) to (0,5).
if (j.StartPoint.X > j.EndPoint.X)
{
l.StartPoint = j.EndPoint;
l.EndPoint = j.StartPoint;
}
else if (j.StartPoint.Y > j.EndPoint.Y)
{
l.StartPoint = j.EndPoint;
l.EndPoint = j.StartPoint;
}
l.ColorIndex = colorIndex;
Tools.AddEntity(trans, l, layer);
}
// The source arc is erased in the same transaction that adds its lines, so a failure before Commit
// leaves it in place.
ar.Erase();
}
}
trans.Commit();
}
finally
{
if (trans != null) trans.Dispose();
}
}

/// <summary>
/// 圆弧线分
/// </summary>
/// <param name="a"></param>
private void DivideArc(ref List<Arc> a)
{
// Only the first arc is measured because every pass splits all arcs into equal halves of the same
// radius and angle. While the point from MidArcPoint is more than 50 units from the chord
// midpoint, every arc is halved and the method recurses, giving one, two, four, eight pieces on
// successive passes.
Point3d sPoint = a[0].StartPoint;
Point3d ePoint = a[0].EndPoint;
Point3d midPoint = Tools.MidArcPoint(sPoint, ePoint, Math.Tan(a[0].TotalAngle / 4));
Point3d point2 = Tools.MidPoint(sPoint, ePoint);
if (midPoint.DistanceTo(point2) > 50)
{
List<Arc> l = new List<Arc>();
for (int i = 0; i < a.Count; i++)
{
Arc arc1 = new Arc(a[i].Center, a[i].Radius, a[i].StartAngle, a[i].StartAngle + a[i].TotalAngle / 2);
Arc arc2 = new Arc(a[i].Center, a[i].Radius, a[i].StartAngle + a[i].TotalAngle / 2, a[i].EndAngle);
l.Add(arc1); l.Add(arc2);
// Arcs in the incoming list are disposed only from the second pass on; on the first pass the
// single entry is the database arc that the caller still erases.
if (a.Count > 1)
{
a[i].Dispose();
}
}
a.Clear();
a = l;
DivideArc(ref a);
}
}

/// <summary>
/// 圆弧转折线
/// </summary>
/// <param name="a">弧</param>
/// <param name="minSegmentLength">最小长度</param>
/// <param name="maxSegmentLength">最大长度</param>
/// <param name="maxAngle">最大角度</param>
private void ArcToObliquiery(Arc a, int minSegmentLength, double maxSegmentLength, int maxAngle, List<Point2d> points)
{
// r is the diameter, so minSegmentLength * 2 / r equals minSegmentLength / Radius, the angle in
// radians spanned by that arc length; radius 10 and length 5 give 0.5 rad.
double r = a.Radius * 2;
double x = minSegmentLength * 2 / r;
double sinA = Math.Sin(x), cosA = Math.Cos(x);
Point2d centerPoint = (a.Center).ToPoint2d();
Vector2d v = (a.StartPoint.ToPoint2d() - centerPoint);
// Rotates the start vector counterclockwise by that angle with the 2D rotation formula, giving the
// first point after the arc start.
v = new Vector2d(-v.Y * sinA + v.X * cosA, v.X * sinA + v.Y * cosA);
points.Add(centerPoint + v);
double z = maxSegmentLength * 2 / r;
sinA = Math.Sin(z); cosA = Math.Cos(z);
// maxAngle is used as a step count: each pass rotates by maxSegmentLength / Radius radians and
// appends one more point, without checking the arc's end angle.
for (int i = 0; i < maxAngle; i++)
{
v = new Vector2d(-v.Y * sinA + v.X * cosA, v.X * sinA + v.Y * cosA);
points.Add(centerPoint + v);
}
}

/// <summary>
/// 图纸1叠加到图纸2
/// </summary>
private void DTOP10(object sender, System.EventArgs e)
{
// The trailing space acts as Enter so the queued command runs, sent without activating the
// document or echoing.
Tools.WorkingDocument.SendStringToExecute("\u53E0\u52A0\u56FE\u5C42" + " ", false, false, false);
}

private void CommandButton_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
{
// Right-click queues the one-axis scaling command; any other button queues the uniform one.
if (e.Button == MouseButtons.Right)
Tools.WorkingDocument.SendStringToExecute("EJDXSF ", false, false, false);
else
Tools.WorkingDocument.SendStringToExecute("EJZXSF ", false, false, false);
}

/// <summary>
/// 按比例缩放选中对象
/// </summary>
[CommandMethod ("EJZXSF")]
public static void EJZXSF()
{
// When CADversion is below 25, the prompt text is also passed through Tools.BoBao_ before each
// input.
if (EMenu.Current.CADversion < 25)
{
Tools.BoBao_("\u8BF7\u4ED4\u7EC6\u8F93\u5165\u7F29\u653E\u6BD4\u4F8B\uFF08\u5EFA\u8BAE\u4FDD\u7559\u5C0F\u6570\u70B9\u540E\u56DB\u4F4D\uFF09\r\n\u5EFA\u8BAE\u586B\u57280.0001~10000");
}
var prd = new PromptDoubleOptions("\u8BF7\u4ED4\u7EC6\u8F93\u5165\u7F29\u653E\u6BD4\u4F8B\u6216\u8F93\u5165\u6BD4\u4F8B\u5176\u4ED6\u5C5E\u6027<CP\u56FA\u5B9A\u4E3A\u5BF9\u89D2\u7EBF\u7F29\u653E>");
// The last accepted factor, kept in the static levelDifferenceParam that EJDXSF also writes, is
// offered as the default.
prd.DefaultValue = levelDifferenceParam;
var dResult = Tools.WorkingEditor.GetDouble(prd);

// Zero and negative factors end the command without changing anything.
if (dResult.Status != PromptStatus.OK || dResult.Value <= 0)
{
return;
}
levelDifferenceParam = dResult.Value;
if (EMenu.Current.CADversion < 25)
{
Tools.BoBao_("\u6846\u9009\u8981\u7F29\u653E\u7684\u5BF9\u8C61");
}
PromptSelectionOptions pso = new PromptSelectionOptions();
pso.MessageForAdding = "\u6846\u9009\u8981\u7F29\u653E\u7684\u5BF9\u8C61";

// Selection repeats with the same factor until a pick is cancelled or empty; each selection is
// scaled and committed in its own transaction.
while (true)
{

PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(pso);

if (psr.Status != PromptStatus.OK) break;
Extents3d ext = new Extents3d();
List<Entity> list = new List<Entity>();
Transaction trans = Tools.WorkingTransaction();
try
{
foreach (SelectedObject so in psr.Value)
{
var ent = trans.GetObject(so.ObjectId, OpenMode.ForWrite) as Entity;
if (ent != null)
{

// The first entity's extents seed the box so the default-constructed Extents3d is never merged in;
// later ones enlarge it.
if (list.Count == 0)
ext = ent.GeometricExtents;
else
ext.AddExtents(ent.GeometricExtents);
list.Add(ent);
}
}

// All entities of one selection share a single matrix that scales about Tools.Centre of the
// combined box, so their layout scales together; with factor 2, a gap of 10 between two objects
// becomes 20.
Matrix3d tranform = Matrix3d.Scaling(levelDifferenceParam, Tools.Centre(ext));
foreach (var item in list)
{
item.TransformBy(tranform);
}


trans.Commit();
}
finally
{
if (trans != null) trans.Dispose();
}
}
}
/// <summary>
/// 根据缩放比例缩放视图视口
/// </summary>
[CommandMethod ("EJDXSF")]
public static void EJDXSF()
{
if (EMenu.Current.CADversion < 25)
{
Tools.BoBao_("\u8BF7\u4ED4\u7EC6\u8F93\u5165\u7F29\u653E\u6BD4\u4F8B\uFF08\u5EFA\u8BAE\u4FDD\u7559\u5C0F\u6570\u70B9\u540E\u56DB\u4F4D\uFF09\r\n\u5EFA\u8BAE\u8F93\u5165\u00B1\uFF0C\u8F93\u51650\u4E3A\u900F\u89C6\u7F29\u653E\uFF0C\u8F93\u51651\u4E3A\u5E73\u884C\u7F29\u653E" + (DivisionSquareArea_One == 0 ? "(\u5DF2\u9009\u4E2D\u900F\u89C6\u6A21\u5F0F)" : "\u5DF2\u9009\u4E2D\u5E73\u884C\u6A21\u5F0F") + "\r\nctrl\u952E\u5207\u6362\u900F\u89C6 \u5E73\u884C\r\n\u5EFA\u8BAE\u586B\u57280.0001~10000");
}
var prd = new PromptDoubleOptions("\u8BF7\u4ED4\u7EC6\u8F93\u5165\u7F29\u653E\u6BD4\u4F8B" + (DivisionSquareArea_One == 0 ? "\r\n\u5F53\u524D\u5DF2\u9009\u4E2D<\u900F\u89C6>\u8BF7\u91CD\u65B0\u9009\u62E9\u7F29\u653E\u6A21\u5F0F" : "\r\n\u5F53\u524D\u5DF2\u9009\u4E2D<\u5E73\u884C>\u8BF7\u91CD\u65B0\u9009\u62E9\u7F29\u653E\u6A21\u5F0F"));
prd.DefaultValue = levelDifferenceParam;
var dResult = Tools.WorkingEditor.GetDouble(prd);

// Negative values end the command. 0 and 1 are mode choices: 0 stores X-only, 1 stores Y-only, and
// the command restarts so a factor can be entered, e.g. typing 1 then 1.5 stretches Y by 1.5.
if (dResult.Status != PromptStatus.OK || dResult.Value < 0) return;
if (dResult.Value == 0 || dResult.Value == 1)
{
DivisionSquareArea_One = (int)(dResult.Value);
EJDXSF();
return;
}
else
levelDifferenceParam = dResult.Value;

if (EMenu.Current.CADversion < 25)
{
Tools.BoBao_("\u6846\u9009\u8981\u7F29\u653E\u7684\u89C6\u53E3");
}
PromptSelectionOptions pso = new PromptSelectionOptions();
pso.MessageForAdding = "\u6846\u9009\u8981\u7F29\u653E\u7684\u89C6\u53E3";

PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(pso);

if (psr.Status != PromptStatus.OK) return;
if (EMenu.Current.CADversion < 25)
{
Tools.BoBao_("\u8BF7\u8F93\u5165\u57FA\u70B9\uFF08\u5EFA\u8BAE\u9009\u63E9\u5411\u5DE6\u4E0A\u89D2\u70B9)");
}
PromptPointResult ppr = Tools.WorkingEditor.GetPoint("\u8BF7\u8F93\u5165\u57FA\u70B9\uFF08\u5EFA\u8BAE\u9009\u63E9\u5411\u5DE6\u4E0A\u89D2\u70B9)");
if (ppr.Status != PromptStatus.OK) return;
// The offset keeps the base point fixed on the scaled axis: X' = X*k + (Px - k*Px), so with k = 2
// and Px = 100 a point at X 150 moves to 200 while X 100 stays at 100; the other axis gets factor
// 1 and offset 0.
if (DivisionSquareArea_One == 0)
ScaleViewports(psr.Value.GetObjectIds(), levelDifferenceParam, 1, ppr.Value.X - levelDifferenceParam * ppr.Value.X, 0);
else
ScaleViewports(psr.Value.GetObjectIds(), 1, levelDifferenceParam, 0, ppr.Value.Y - levelDifferenceParam * ppr.Value.Y);
}


/// <summary>
/// 执行所有视口缩放
/// </summary>
/// <param name="ids">对象</param>
/// <param name="scaleX">X</param>
/// <param name="scaleY">Y</param>
/// <param name="OffsetX">偏移X</param>
/// <param name="OffsetY">偏移Y</param>
private static void ScaleViewports(ObjectId[] ids, double scaleX, double scaleY, double OffsetX, double OffsetY)
{
// One transaction covers every selected id; ids that are not entities are skipped, and each entity
// gets the axis transform on its point properties and, for polylines, on its vertices.
Transaction trans = Tools.WorkingTransaction();
try
{
foreach (ObjectId i in ids)
{
Entity ent = trans.GetObject(i, OpenMode.ForWrite) as Entity;
if (ent == null) continue;
setProp(ent, scaleX, scaleY, OffsetX, OffsetY);
scalePolyline(ent, scaleX, scaleY, OffsetX, OffsetY);
}
trans.Commit();
}
finally
{
if (trans != null) trans.Dispose();
}
}
private static void scalePolyline(Entity val, double scaleX, double scaleY, double OffsetX, double OffsetY)
{
// Polyline vertices are not Point3d properties, so each 2D vertex is transformed here by index;
// bulges and widths are left as they are.
if (!(val is Polyline)) return;
Polyline line = val as Polyline;

var num = line.NumberOfVertices;
for (int k = 0; k < num; k++)
{
var vstart = line.GetPoint2dAt(k);
vstart = new Point2d(vstart.X * scaleX + OffsetX, vstart.Y * scaleY + OffsetY);
line.SetPointAt(k, vstart);
}
}
private static void setProp(Entity ea, double scaleX, double scaleY, double OffsetX, double OffsetY)
{
// Reflection visits every public readable and writable Point3d property of the runtime type,
// applying X*scaleX+OffsetX and Y*scaleY+OffsetY while keeping Z.
PropertyInfo[] arr = ea.GetType().GetProperties();
for (int j = 0; j < arr.Length; j++)
{
PropertyInfo p = arr[j];
if (p.PropertyType == typeof(Point3d) && p.CanRead && p.CanWrite)
{
var v = (Point3d)p.GetValue(ea, null);
var vx = v.X * scaleX + OffsetX;
var vy = v.Y * scaleY + OffsetY;
v = new Point3d(vx, vy, v.Z);
// Setters that throw are ignored, so one rejected property does not stop the remaining properties
// or the other entities.
try
{
p.SetValue(ea, v, null);
}
catch { }
}
}
}
/// <summary>
/// 多重引线批量缩放
/// </summary>
private void LeaderBatchScale_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
{
// Right-click and other buttons queue two different batch commands, each followed by a space that
// submits it.
if (e.Button == MouseButtons.Right)
Tools.WorkingDocument.SendStringToExecute("\u591A\u91CD\u5F15\u7EBF\u6279\u91CF\u7F29\u653E" + " ", false, false, false);
else
Tools.WorkingDocument.SendStringToExecute("\u4E1D\u72B6\u7EBF\u6279\u91CF\u7F29\u653E" + " ", false, false, false);
}
private void BlockTextToText_Click(object sender, System.EventArgs e)
{
Tools.WorkingDocument.SendStringToExecute("LuanMaChuLi ", false, false, false);
}



/// <summary>
/// 分割多行文本，返回文本及其命令对象
/// </summary>
[CommandMethod ("MTEXT_TEXT")]
public static void MTEXT_TEXT()
{
// DXF group code 0 is the entity type, so only MTEXT objects are selectable.
PromptSelectionResult PmtSelestionRes = Tools.WorkingEditor.GetSelection(new SelectionFilter(new TypedValue[]
{new TypedValue(
0,
"MTEXT")
}));
if (PmtSelestionRes.Status != PromptStatus.OK)
{
return;
}
Transaction trans = Tools.WorkingTransaction();
ApplicationServices.DocumentLock docLock = null;
try
{
// The document is locked for the writes; the transaction is disposed before the lock is released
// in the finally block.
docLock = Tools.WorkingDocument.LockDocument(); BlockTable blockTable = trans.GetObject(Tools.WorkingDocument.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
// Model space is opened for write because every new single-line text is appended there, whatever
// space the source text was in.
BlockTableRecord blockTableRecord = trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
foreach (SelectedObject obj in PmtSelestionRes.Value)
{
Autodesk.AutoCAD.DatabaseServices.MText Mtext = trans.GetObject(obj.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.MText;
MTtoT(trans, blockTableRecord, Mtext);
}
trans.Commit();
}
finally
{
if (trans != null) trans.Dispose();
if (docLock != null) docLock.Dispose();
}
}

public static void MTtoT(Transaction acTrans, BlockTableRecord acBlkTblRec, Autodesk.AutoCAD.DatabaseServices.MText Eobj)
{
String[] sArray;
int abc = 0;
int def = 0;
int ghf = 0;
// Paragraph break codes become newlines so each paragraph yields one text line.
sArray = Eobj.Text.Replace(@"\P", "\n").Split('\n');
Autodesk.AutoCAD.Geometry.Point3d txtLocation;
txtLocation = Eobj.Location;
Double H = Eobj.TextHeight;
if (sArray.Length > 1)
{
// H becomes the line pitch: text height plus the leftover height spread over the gaps. Height 2.5,
// three lines and ActualHeight 10 give 2.5 + (10 - 7.5) / 2 = 3.75.
H = H + (Eobj.ActualHeight - sArray.Count() * Eobj.TextHeight) / (sArray.Length - 1);
}
AttachmentPoint acTY = Eobj.Attachment;
// abc holds the horizontal justification as 0 left, 1 centre or 2 right, matching the
// TextHorizontalMode values it is later cast to; ghf stays 0, which casts to the baseline vertical
// mode.
if (acTY == AttachmentPoint.BaselineLeft || acTY == AttachmentPoint.BottomLeft || acTY == AttachmentPoint.MiddleLeft || acTY == AttachmentPoint.TopLeft)
{
abc = 0;
}
else if (acTY == AttachmentPoint.BaselineCenter || acTY == AttachmentPoint.BottomCenter || acTY == AttachmentPoint.MiddleCenter || acTY == AttachmentPoint.TopCenter)
{
abc = 1;
}
else if (acTY == AttachmentPoint.MiddleRight || acTY == AttachmentPoint.TopRight || acTY == AttachmentPoint.BottomRight || acTY == AttachmentPoint.BaselineRight)
{
abc = 2;
}
var mtv = new Autodesk.AutoCAD.Geometry.Vector3d(Math.Cos(Eobj.Rotation), Math.Sin(Eobj.Rotation), 0);
// Rotating the text direction by 1.5π gives the perpendicular pointing down relative to the text,
// so line i sits i * H below the first.
var LocationVector = mtv.RotateBy(Math.PI * 1.5, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis);
// Only left-aligned multi-line text is shifted down one text height before its lines are placed.
if (abc == 0 && sArray.Length > 1)
{
txtLocation = txtLocation.Add(LocationVector * Eobj.TextHeight);
}
for (int i = 0; i <= sArray.Length - 1; i++)
{
// The regex strips inline formatting groups from a brace up to the next semicolon. Blank lines are
// skipped but still advance i, so their gap is kept.
sArray[i] = new System.Text.RegularExpressions.Regex("{[^;}]*;")
.Replace(sArray[i], "").Trim();
if (sArray[i] != "")
{
DBText acText = new DBText();
acText.SetDatabaseDefaults();
acText.Position = txtLocation.Add(LocationVector * H * (double)i);
acText.Height = Eobj.TextHeight;
acText.WidthFactor = 0.8;
ReplaceSteelBarSymbol(ref sArray[i]);
acText.TextString = sArray[i];
acText.TextStyleId = Eobj.TextStyleId;
acText.Layer = Eobj.Layer;
acText.Color = Eobj.Color;
acText.Rotation = Eobj.Rotation;
// For centred or right-aligned text the alignment point is set to the computed position, because
// non-left modes place text by AlignmentPoint; left text keeps Position alone.
if (abc > 0 | ghf > 0)
{
acText.HorizontalMode = (TextHorizontalMode)abc;
acText.VerticalMode = (TextVerticalMode)ghf;
acText.AlignmentPoint = acText.Position;
}
acBlkTblRec.AppendEntity(acText);
acTrans.AddNewlyCreatedDBObject(acText, true);
}
}
// The MText was opened for read by the caller, so it is upgraded to write before being erased.
Eobj.UpgradeOpen();
Eobj.Erase(true);
}

}
}
