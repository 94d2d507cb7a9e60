/*
 * Adds AutoCAD cleanup commands and two button handlers to the DwgTool control. LuanMaChuLi edits
 * selected text in one transaction: it turns attribute definitions into plain text, moves
 * justified text, points text styles at new font files and runs ReplaceSteelBarSymbol. A second
 * transaction then rebuilds any text whose position no longer matches the position recorded in the
 * first. ZhuanDuoDuanXian and the buttons build command strings and queue them with
 * SendStringToExecute. QianLiFenJieKuai explodes some selected blocks directly and queues
 * per-entity commands for the rest, using flag2 to pick a different format after the first queued
 * command and to decide whether a final command is queued.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Tool;
using Interaction = Microsoft.VisualBasic.Interaction;

namespace CADDraw.Control;

public partial class DwgTool : UserControl
{
	/// <summary>
	/// Works in two transactions, because the second pass compares each text's stored position with
	/// the position read back after the first commit.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[CommandMethod("LuanMaChuLi")]
	public void LuanMaChuLi()
	{
		// Runs before the prompt, so it still takes effect if the selection is cancelled.
		UnlockLayer();
		// Holds object[3] entries {DBText, X, Y}; it outlives the first using block so the second
		// transaction can read it.
		List<object> list = new List<object>();
		using (Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction())
		{
			// Group code -4 entries open and close a grouping around the two group-0 entity-type
			// entries; all values come from StringTable.
			SelectionFilter filter = new SelectionFilter(new TypedValue[4]
			{
				new TypedValue(-4, StringTable.Get(63230)),
				new TypedValue(0, StringTable.Get(63240)),
				new TypedValue(0, StringTable.Get(63252)),
				new TypedValue(-4, StringTable.Get(63268))
			});
			// Names of text styles already rewritten, so each style record is changed at most once
			// per run.
			List<string> list2 = new List<string>();
			PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(filter);
			if (selection.Status != PromptStatus.OK)
			{
				return;
			}
			// Returning here disposes the transaction without a commit, so nothing is changed when
			// Replace_GJFH is empty.
			if (Replace_GJFH.Count == 0)
			{
				MessageBox.Show(StringTable.Get(63278));
				return;
			}
			ObjectId id = Tools.WorkingDatabase.BlockTableId;
			id = ((SymbolTable)id.GetObject(OpenMode.ForRead))[BlockTableRecord.ModelSpace];
			BlockTableRecord blockTableRecord = id.GetObject(OpenMode.ForWrite) as BlockTableRecord;
			foreach (SelectedObject item in selection.Value)
			{
				if (item == null)
				{
					continue;
				}
				id = item.ObjectId;
				DBObject dBObject = id.GetObject(OpenMode.ForWrite);
				// Objects that carry xdata under AutoDraw.AppName are left untouched.
				if (dBObject.GetXDataForApplication(AutoDraw.AppName) != null)
				{
					continue;
				}
				// The replacement text shows the definition's tag. It is not added to list, so no
				// later step in this run processes it.
				if (dBObject is AttributeDefinition attributeDefinition)
				{
					DBText dBText = new DBText();
					dBText.Position = attributeDefinition.Position;
					dBText.Height = attributeDefinition.Height;
					dBText.TextString = attributeDefinition.Tag;
					dBText.Rotation = attributeDefinition.Rotation;
					dBText.Layer = attributeDefinition.Layer;
					dBText.Color = attributeDefinition.Color;
					dBText.HorizontalMode = attributeDefinition.HorizontalMode;
					dBText.VerticalMode = attributeDefinition.VerticalMode;
					dBText.WidthFactor = attributeDefinition.WidthFactor;
					// If the alignment point cannot be copied, the error is ignored and the new
					// text keeps its default alignment point.
					try
					{
						dBText.AlignmentPoint = attributeDefinition.AlignmentPoint;
					}
					catch
					{
					}
					dBText.TextStyleId = attributeDefinition.TextStyleId;
					blockTableRecord.AppendEntity(dBText);
					transaction.AddNewlyCreatedDBObject(dBText, add: true);
					attributeDefinition.Erase(true);
					continue;
				}
				if (!(dBObject is DBText dBText2))
				{
					continue;
				}
				Point3d position = dBText2.Position;
				// For justified text, num is the distance from position to alignment point along
				// the text's up vector (-sin r, cos r), minus the full height for top and half the
				// height for middle. Example: rotation 0, position (10,2), alignment (10,6),
				// TextTop, height 2 gives num = 4 - 2 = 2, so position moves to (10,4). A result
				// of 1 or less leaves the text where it is.
				if (dBText2.HorizontalMode != TextHorizontalMode.TextLeft || dBText2.VerticalMode != TextVerticalMode.TextBase)
				{
					Point2d point2d = Tools.ToPoint2d(dBText2.AlignmentPoint);
					Vector2d vector2d = new Vector2d(0.0 - Math.Sin(dBText2.Rotation), Math.Cos(dBText2.Rotation));
					double num = vector2d.DotProduct(point2d - Tools.ToPoint2d(position));
					if (dBText2.VerticalMode == TextVerticalMode.TextTop)
					{
						num -= dBText2.Height;
					}
					else if (dBText2.VerticalMode == TextVerticalMode.TextVerticalMid || dBText2.HorizontalMode == TextHorizontalMode.TextMid)
					{
						num -= dBText2.Height / 2.0;
					}
					if (Math.Abs(num) > 1.0)
					{
						dBText2.Position = Tools.ToPoint3d(Tools.ToPoint2d(position) + vector2d * num);
						position = dBText2.Position;
					}
				}
				// Records the position after any shift; the second pass checks each text against
				// this value.
				list.Add(new object[3] { dBText2, position.X, position.Y });
				if (!list2.Contains(dBText2.TextStyleName))
				{
					list2.Add(dBText2.TextStyleName);
					// The style is fetched for write. Its main and big font files become the
					// EMenu.Current values plus ".shx", and its XScale becomes 0.7.
					TextStyleTableRecord textStyleTableRecord = transaction.GetObject(dBText2.TextStyleId, OpenMode.ForWrite) as TextStyleTableRecord;
					textStyleTableRecord.FileName = EMenu.Current.ZG.FileName + ".shx";
					textStyleTableRecord.BigFontFileName = EMenu.Current.ZG.BigFontFileName + ".shx";
					textStyleTableRecord.XScale = 0.7;
				}
				string s = dBText2.TextString;
				// When ReplaceSteelBarSymbol returns true, the edited string is trimmed and
				// stored. A width factor outside 0.7..1.0 is reset to 0.7, e.g. 1.2 becomes 0.7
				// while 0.8 is kept.
				if (ReplaceSteelBarSymbol(ref s))
				{
					dBText2.TextString = s.Trim();
					if (dBText2.WidthFactor < 0.7 || dBText2.WidthFactor > 1.0)
					{
						dBText2.WidthFactor = 0.7;
					}
				}
				else
				{
					dBText2.TextStyleId = dBText2.TextStyleId;
				}
			}
			transaction.Commit();
		}
		// When no text was recorded, the second transaction is never opened.
		if (list.Count == 0)
		{
			return;
		}
		using Autodesk.AutoCAD.DatabaseServices.Transaction transaction2 = Tools.WorkingTransaction();
		ObjectId id2 = Tools.WorkingDatabase.BlockTableId;
		id2 = ((SymbolTable)id2.GetObject(OpenMode.ForRead))[BlockTableRecord.ModelSpace];
		BlockTableRecord blockTableRecord2 = id2.GetObject(OpenMode.ForWrite) as BlockTableRecord;
		for (int i = 0; i < list.Count; i++)
		{
			object[] array = list[i] as object[];
			DBText dBText3 = (DBText)array[0];
			double num2 = (double)array[1];
			double num3 = (double)array[2];
			id2 = dBText3.ObjectId;
			DBText dBText4 = id2.GetObject(OpenMode.ForRead) as DBText;
			Point3d position2 = dBText4.Position;
			// Exact double comparison: only a text that sits exactly at its recorded point is kept
			// as is.
			if (position2.X == num2 && position2.Y == num3)
			{
				continue;
			}
			// The rebuilt text copies no justification, so it uses DBText's default modes at the
			// recorded point.
			DBText dBText5 = new DBText();
			dBText5.Position = new Point3d(num2, num3, 0.0);
			dBText5.Height = dBText4.Height;
			dBText5.TextString = dBText4.TextString;
			dBText5.Layer = dBText4.Layer;
			dBText5.Rotation = dBText4.Rotation;
			dBText5.TextStyleId = dBText4.TextStyleId;
			dBText5.Color = dBText4.Color;
			dBText5.ColorIndex = dBText4.ColorIndex;
			blockTableRecord2.AppendEntity(dBText5);
			transaction2.AddNewlyCreatedDBObject(dBText5, add: true);
			dBText5.WidthFactor = dBText4.WidthFactor;
			dBText4.UpgradeOpen();
			dBText4.Erase(true);
		}
		transaction2.Commit();
	}

	/// <summary>
	/// Queues a fixed StringTable command; it runs after this handler returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CommandButton1_Click(object sender, EventArgs e)
	{
		Tools.WorkingDocument.SendStringToExecute(StringTable.Get(63348), false, false, false);
	}

	/// <summary>
	/// Prompts for an integer with default 40. An accepted value from 0 to 100 is used, and
	/// anything else falls back to 40 (e.g. 150 gives 40). A cancelled prompt queues nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[CommandMethod("ZhuanDuoDuanXian")]
	public void ZhuanDuoDuanXian()
	{
		string text = StringTable.Get(63386);
		if (EMenu.Current.CADversion < 25)
		{
			Tools.BoBao_(text);
		}
		int num = 40;
		PromptIntegerOptions options = new PromptIntegerOptions(text);
		options.DefaultValue = 40;
		PromptIntegerResult integer = Tools.WorkingEditor.GetInteger(options);
		if (integer.Status == PromptStatus.OK)
		{
			if (integer.Value >= 0 && integer.Value <= 100)
			{
				num = integer.Value;
			}
			// The value is placed between StringTable pieces; the finished string runs once the
			// current command ends.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(StringTable.Get(63398));
			stringBuilder.Append(StringTable.Get(63460));
			stringBuilder.Append(StringTable.Get(63506));
			stringBuilder.Append(StringTable.Get(63560));
			stringBuilder.Append(StringTable.Get(63688));
			stringBuilder.Append(num.ToString());
			stringBuilder.Append(StringTable.Get(63774));
			stringBuilder.Append(StringTable.Get(63792));
			stringBuilder.Append(StringTable.Get(63840));
			Tools.WorkingDocument.SendStringToExecute(stringBuilder.ToString(), false, false, false);
		}
	}

	/// <summary>
	/// Queues a fixed StringTable command, like CommandButton1_Click.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CommandButton2_Click(object sender, EventArgs e)
	{
		Tools.WorkingDocument.SendStringToExecute(StringTable.Get(63860), false, false, false);
	}

	/// <summary>
	/// flag records that something was acted on, which triggers the closing beep. flag2 records
	/// that a command has already been queued, which switches the format strings used and enables
	/// the final system-variable step.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	[CommandMethod("QianLiFenJieKuai")]
	public void QianLiFenJieKuai()
	{
		UnlockLayer();
		bool flag = false;
		using Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();
		// A -4 grouping wraps 18 group-0 entity-type entries.
		List<TypedValue> list = new List<TypedValue>();
		list.Add(new TypedValue(-4, StringTable.Get(63898)));
		list.Add(new TypedValue(0, StringTable.Get(63908)));
		list.Add(new TypedValue(0, StringTable.Get(63924)));
		list.Add(new TypedValue(0, StringTable.Get(63944)));
		list.Add(new TypedValue(0, StringTable.Get(63966)));
		list.Add(new TypedValue(0, StringTable.Get(63998)));
		list.Add(new TypedValue(0, StringTable.Get(64032)));
		list.Add(new TypedValue(0, StringTable.Get(64058)));
		list.Add(new TypedValue(0, StringTable.Get(64090)));
		list.Add(new TypedValue(0, StringTable.Get(64114)));
		list.Add(new TypedValue(0, StringTable.Get(64134)));
		list.Add(new TypedValue(0, StringTable.Get(64164)));
		list.Add(new TypedValue(0, StringTable.Get(64200)));
		list.Add(new TypedValue(0, StringTable.Get(64230)));
		list.Add(new TypedValue(0, StringTable.Get(64258)));
		list.Add(new TypedValue(0, StringTable.Get(64280)));
		list.Add(new TypedValue(0, StringTable.Get(64314)));
		list.Add(new TypedValue(0, StringTable.Get(64336)));
		list.Add(new TypedValue(0, StringTable.Get(64366)));
		list.Add(new TypedValue(-4, StringTable.Get(64402)));
		SelectionFilter filter = new SelectionFilter(list.ToArray());
		PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(filter);
		if (selection.Status != PromptStatus.OK)
		{
			return;
		}
		SelectionSet value = selection.Value;
		Document document = Tools.WorkingDocument;
		using DocumentLock documentLock = document.LockDocument();
		Database database = document.Database;
		BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
		BlockTableRecord modelSpace = transaction.GetObject(((SymbolTable)blockTable)[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
		bool flag2 = false;
		foreach (SelectedObject item in value)
		{
			if (item == null)
			{
				continue;
			}
			Entity entity = transaction.GetObject(item.ObjectId, OpenMode.ForRead) as Entity;
			if (!(entity != null))
			{
				continue;
			}
			// A block definition that is not explodable is made explodable, which changes the
			// definition itself.
			if (entity is BlockReference blockReference)
			{
				flag = true;
				BlockTableRecord blockTableRecord = transaction.GetObject(blockReference.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
				if (blockTableRecord.IsFromExternalReference)
				{
					Tools.WorkingEditor.WriteMessage(StringTable.Get(64412));
				}
				if (!blockTableRecord.Explodable)
				{
					Tools.WorkingEditor.WriteMessage(StringTable.Get(64432));
					blockTableRecord.UpgradeOpen();
					blockTableRecord.Explodable = true;
				}
				entity.UpgradeOpen();
				Extents2d extents = default(Extents2d);
				// Xrefs, references for which IsTailoring returns true, and references with
				// attributes are exploded into model space by BlockTools and then erased. If
				// either step throws, the error is swallowed and the loop moves on. Other
				// references get a queued command keyed by handle.
				if (blockTableRecord.IsFromExternalReference || BlockTools.IsTailoring(transaction, blockReference, ref extents) || blockReference.AttributeCollection.Count > 0)
				{
					try
					{
						BlockTools.ExplodeBlockA(blockReference, transaction, modelSpace, null);
						entity.Erase(true);
					}
					catch
					{
					}
				}
				else if (flag2)
				{
					// Convert.ToString(value, 16) writes the handle in lowercase hex, e.g. 42
					// becomes "2a".
					Tools.WorkingDocument.SendStringToExecute(string.Format(StringTable.Get(64460), Convert.ToString(entity.Handle.Value, 16)), true, false, false);
				}
				else
				{
					Tools.WorkingDocument.SendStringToExecute(string.Format(StringTable.Get(64520), Convert.ToString(entity.Handle.Value, 16)), true, false, false);
					flag2 = true;
				}
				continue;
			}
			// Entities whose DXF name matches neither StringTable name get a queued command;
			// matching ones are exploded in memory below.
			if (!(item.ObjectId.ObjectClass.DxfName == StringTable.Get(64594)) && !(item.ObjectId.ObjectClass.DxfName == StringTable.Get(64614)))
			{
				if (flag2)
				{
					Tools.WorkingDocument.SendStringToExecute(string.Format(StringTable.Get(64984), Convert.ToString(entity.Handle.Value, 16)), true, false, false);
				}
				else
				{
					Tools.WorkingDocument.SendStringToExecute(string.Format(StringTable.Get(65044), Convert.ToString(entity.Handle.Value, 16)), true, false, false);
					flag2 = true;
				}
				flag = true;
				continue;
			}
			entity.UpgradeOpen();
			DBObjectCollection dBObjectCollection = new DBObjectCollection();
			// The exploded objects are never added to the database; they are only read for text
			// properties.
			entity.Explode(dBObjectCollection);
			bool flag3 = false;
			Point3d position = default(Point3d);
			double height = 0.0;
			double rotation = 0.0;
			double widthFactor = 0.0;
			int horizontalMode = 0;
			int verticalMode = 0;
			int colorIndex = 0;
			// The first DBText supplies every property. Later ones only raise height to the
			// maximum, e.g. 2.5 then 3.5 gives 3.5.
			foreach (Entity explodedEntity in dBObjectCollection)
			{
				if (!(explodedEntity is DBText dBText))
				{
					continue;
				}
				if (flag3)
				{
					height = Math.Max(height, dBText.Height);
					continue;
				}
				position = dBText.Position;
				height = dBText.Height;
				rotation = dBText.Rotation;
				widthFactor = dBText.WidthFactor;
				horizontalMode = (int)dBText.HorizontalMode;
				verticalMode = (int)dBText.VerticalMode;
				// Horizontal mode 5 with vertical mode 0 is passed on as left/baseline (0, 0).
				if (verticalMode == 0 && horizontalMode == 5)
				{
					verticalMode = 0;
					horizontalMode = 0;
				}
				colorIndex = dBText.ColorIndex;
				flag3 = true;
			}
			if (flag3)
			{
				string text = StringTable.Get(64636);
				string text2 = StringTable.Get(64730);
				// string.Format fills the assembled template with the hex handle, X, Y, height,
				// rotation, width factor, the two modes and the colour index, in that order.
				string command = StringTable.Get(64892) + text + StringTable.Get(64914) + text2 + StringTable.Get(64920);
				command = string.Format(command, Convert.ToString(entity.Handle.Value, 16), position.X, position.Y, height, rotation, widthFactor, horizontalMode, verticalMode, colorIndex);
				Tools.WorkingDocument.SendStringToExecute(command, true, false, false);
				flag = true;
			}
		}
		// Runs only if at least one command was queued: a system variable is set to 1 and one more
		// command follows.
		if (flag2)
		{
			Tools.SetSystemVariable(StringTable.Get(65118), 1);
			Tools.WorkingDocument.SendStringToExecute(StringTable.Get(65136), true, false, false);
		}
		// The commit applies direct explosions, erasures and Explodable changes; queued commands
		// run after the method returns.
		transaction.Commit();
		if (flag)
		{
			Interaction.Beep();
		}
	}
}
