using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.MoBan;
using CADDraw.Tool;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;


namespace CADDraw.Control
{
    public partial class MuBanTool : UserControl
    {
#if DUPLICATE_OF_MuBanTool_Designer // kept in Control/MuBanTool.Designer.cs
		public static int ZJCC;

		public static int bubanOption;

		public static int GJType;

		public static string collectOption;

		public static bool GuDaoTiShi = false;
#endif

		public static GridItem gridItem;

#if DUPLICATE_OF_MuBanTool_Designer // kept in Control/MuBanTool.Designer.cs
		public static string ItemValue;
#endif

		private IContainer components = null;

		private ToolTip TTip;

		private Button AddBuBoard;

		private Button AddLSBoard;

		private Button AddBoard;

		private Button Setting;

		private Button Brick;

		internal PropertyGrid Grid;

		private Button AddParts;

		private Button board;

		private ContextMenuStrip xzgdzz;

		private ToolStripMenuItem ckua;

		private ToolStripMenuItem ytua;

		private ToolStripMenuItem zrua;

		private ToolStripMenuItem zfua;

		private ToolStripMenuItem szua;

		private ToolStripMenuItem rmua;

		private ToolStripMenuItem yjua;

		private ToolStripMenuItem zlua;

		private ToolStripMenuItem htua;

		private ToolStripMenuItem rlua;

		private ToolStripMenuItem sbua;

		private Button sbbq;

		private Button phdyb;

		private Button mkdb;

		private Button qljbq;

		private Button bcbxb;

		private Button jfdyb;

#if DUPLICATE_OF_MuBanTool_Designer // kept in Control/MuBanTool.Designer.cs
		public static int option_LS;

		public static string changeOption;

		public static CaiLiaoBiaoForm form;
#endif

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MuBanTool()
		{
			this.InitializeComponent();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void MuBanTool_Load(object sender, EventArgs e)
		{
			LayerTools.CreateLayer(EncryptedStrings.Get(80714), 181);
			LayerTools.CreateLayer(EncryptedStrings.Get(80736), 171);
			LayerTools.CreateLayer(EncryptedStrings.Get(80758), 121);
			LayerTools.CreateLayer(EncryptedStrings.Get(80782), 121);
			LayerTools.CreateLayer(EncryptedStrings.Get(80804), 71);
			LayerTools.CreateLayer(EncryptedStrings.Get(80826), 140);
			LayerTools.CreateLayer(EncryptedStrings.Get(80848), 7);
			LayerTools.CreateLayer(EncryptedStrings.Get(80870), 4);
			LayerTools.CreateLayer(EncryptedStrings.Get(80892), 121);
			this.Grid.SelectedObject = MuBan.Current;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Grid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			this.Grid.SelectedObject = MuBan.Current;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AddBuBoard_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				bubanOption = 1;
			}
			else
			{
				bubanOption = 0;
			}
			Tools.WorkingDocument.SendStringToExecute(EncryptedStrings.Get(80914), true, false, false);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Autodesk.AutoCAD.Runtime.CommandMethodAttribute("EJMBCXBB")]
		public void EJMBCXBB()
		{
			Transaction transaction = Tools.WorkingTransaction();
			try
			{
				Point3d point3d = default(Point3d);
				Autodesk.AutoCAD.DatabaseServices.Polyline polyline = null;
				List<Autodesk.AutoCAD.DatabaseServices.Polyline> list = new List<Autodesk.AutoCAD.DatabaseServices.Polyline>();
				ResultBuffer resultBuffer = null;
				int num = bubanOption;

				if (num == 0)
				{
					string text = EncryptedStrings.Get(80936);
					if (EMenu.Current.CADversion < 25)
					{
						Tools.BoBao_(text);
					}
					PromptEntityOptions promptEntityOptions = new PromptEntityOptions(text);
					promptEntityOptions.SetRejectMessage(text);
					promptEntityOptions.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
					PromptEntityResult entity = Tools.WorkingEditor.GetEntity(promptEntityOptions);
					if (entity.Status == PromptStatus.OK)
					{
						point3d = entity.PickedPoint;
						polyline = (Autodesk.AutoCAD.DatabaseServices.Polyline)transaction.GetObject(entity.ObjectId, OpenMode.ForWrite);
						resultBuffer = polyline.GetXDataForApplication(AutoDraw.AppName);
						if (resultBuffer == null || (short)resultBuffer.AsArray()[1].Value != 42 || (int)resultBuffer.AsArray()[9].Value != 0)
						{
							return;
						}
						list.Add(polyline);
						list.Add(polyline);
					}
				}
				else if (num == 1)
				{
					PromptPointOptions promptPointOptions = new PromptPointOptions(EncryptedStrings.Get(80958));
					promptPointOptions.AllowNone = true;
					PromptPointResult point = Tools.WorkingEditor.GetPoint(promptPointOptions);
					if (point.Status == PromptStatus.OK)
					{
						point3d = point.Value;
						list = this.HuaFen(point3d, true);
						if (list == null)
						{
							return;
						}
						Point3dCollection point3dCollection = new Point3dCollection();
						for (int i = 0; i < list[0].NumberOfVertices; i++)
						{
							point3dCollection.Add(list[0].GetPoint3dAt(i));
						}
						PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.SelectCrossingPolygon(point3dCollection, Tools.SelFilter(EncryptedStrings.Get(81002)));
						if (promptSelectionResult.Status == PromptStatus.OK)
						{
							SelectionSet value = promptSelectionResult.Value;
							bool flag = false;
							for (int j = 0; j < value.Count; j++)
							{
								polyline = (Autodesk.AutoCAD.DatabaseServices.Polyline)transaction.GetObject(value[j].ObjectId, OpenMode.ForWrite);
								resultBuffer = polyline.GetXDataForApplication(AutoDraw.AppName);
								if (resultBuffer != null && (short)resultBuffer.AsArray()[1].Value == 42 && (int)resultBuffer.AsArray()[9].Value == 0)
								{
									flag = true;
									break;
								}
							}
							if (!flag)
							{
								polyline = null;
							}
						}
					}
				}
				if (polyline != null)
				{
					MuBanPolyline muBanPolyline = new MuBanPolyline(list[0], resultBuffer.AsArray());
					Autodesk.AutoCAD.Geometry.Vector2d vector2d = new Autodesk.AutoCAD.Geometry.Vector2d(1.0, 0.0);
					Point2d point2d = default(Point2d);
					this.HuaFen(list[1], new Point3d(point3d.X, point3d.Y, 0.0), ref point2d, ref vector2d);
					this.HuaFenALL(transaction, 42, muBanPolyline.ShapeType1, list, point2d, vector2d, muBanPolyline.BH1, 1, -1);
					transaction.Commit();
					Tools.WorkingDocument.SendStringToExecute(EncryptedStrings.Get(81016), true, false, false);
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

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void RunTemplateCommand_MouseDown(object sender, MouseEventArgs e)
		{
			Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[5] + EncryptedStrings.Get(81038), true, false, false);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Autodesk.AutoCAD.Runtime.CommandMethodAttribute("EJMBSBHB")]
		public void EJMBSBHB()
		{
			PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
			promptSelectionOptions.MessageForAdding = EncryptedStrings.Get(81044);
			PromptSelectionResult selection = Tools.WorkingEditor.GetSelection(promptSelectionOptions, Tools.SelFilter(EncryptedStrings.Get(81064)));
			if (selection.Status == PromptStatus.OK && selection.Value.Count > 0)
			{
				SelectionSet value = selection.Value;
				List<MuBanPolyline> list = new List<MuBanPolyline>();
				Transaction transaction = Tools.WorkingTransaction();
				try
				{
					for (int i = 0; i < value.Count; i++)
					{
						Autodesk.AutoCAD.DatabaseServices.Polyline polyline = transaction.GetObject(value[i].ObjectId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Polyline;
						ResultBuffer xDataForApplication = polyline.GetXDataForApplication(AutoDraw.AppName);
						if (xDataForApplication != null && (short)xDataForApplication.AsArray()[1].Value == 42 && polyline.Area < (double)(MuBanPolyline.Area0 - 20000))
						{
							list.Add(new MuBanPolyline(polyline, xDataForApplication.AsArray()));
						}
					}
					List<int> list2 = new List<int>();
					for (int j = 0; j < list.Count; j++)
					{
						if (list[j].cloneSL <= 0)
						{
							continue;
						}
						for (int k = 0; k < list.Count; k++)
						{
							if (k != j && list[k].cloneSL > 0 && list[j].Pline.Area + list[k].Pline.Area <= (double)MuBanPolyline.Area0)
							{
								Autodesk.AutoCAD.Geometry.Vector3d vector3d = Tools.Centre(list[j].Pline.Bounds.Value) - Tools.Centre(list[k].Pline.Bounds.Value);
								if (vector3d.Length < MuBanPolyline.CC2 + 10)
								{
									Autodesk.AutoCAD.DatabaseServices.Polyline polyline2 = this.MergePolylines(list[j].Pline, list[k].Pline, MuBan.Current.CC1, MuBan.Current.CC2, new Point2d(0.0, 0.0));
									if (polyline2 != null)
									{
										MuBanPolyline muBanPolyline = new MuBanPolyline(polyline2, 42, 5);
										muBanPolyline.BH1 = list[j].BH1;
										muBanPolyline.BH2 = list[j].BH2;
										muBanPolyline.TextV = list[j].TextV;
										muBanPolyline.Ltype = 1;
										muBanPolyline.SaveXData();
										Tools.AddEntity(transaction, muBanPolyline.Pline, AutoDraw.LayerName_FenBuJin);
										list[j].cloneSL = 0;
										list[k].cloneSL = 0;
										list2.Add(j);
										list2.Add(k);
										break;
									}
								}
							}
						}
					}
					if (list2.Count > 0)
					{
						list2.Reverse();
						for (int l = 0; l < list2.Count; l++)
						{
							list[list2[l]].Pline.Erase();
						}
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
				Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[5] + EncryptedStrings.Get(81078), true, false, false);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private Autodesk.AutoCAD.DatabaseServices.Polyline MergePolylines(Autodesk.AutoCAD.DatabaseServices.Polyline first, Autodesk.AutoCAD.DatabaseServices.Polyline second, int maxHeight, int maxWidth, Point2d pickPoint)
		{
			List<LineSegment2d> list = new List<LineSegment2d>();
			int num = 0;
			LineSegment2d item;
			while (num < first.NumberOfVertices)
			{
				item = first.GetLineSegment2dAt(num);
				list.Add(item);
				int num2 = num + 1;
				num = num2;
			}
			List<LineSegment2d> list2 = new List<LineSegment2d>();
			int num3 = 0;
			while (num3 < second.NumberOfVertices)
			{
				item = second.GetLineSegment2dAt(num3);
				list2.Add(item);
				int num2 = num3 + 1;
				num3 = num2;
			}
			int num5 = -1;
			int num6 = -1;
			for (int k = 0; k < list.Count && num5 < 0; k++)
			{
				for (int m = 0; m < list2.Count; m++)
				{
					Autodesk.AutoCAD.Geometry.Vector2d vector2d = list[k].MidPoint - list2[m].MidPoint;
					if (vector2d.Length < 5.0 && Math.Abs(list[k].Length - list2[m].Length) < 5.0)
					{
						num5 = k;
						num6 = m;
						break;
					}
				}
			}
			if (num5 < 0)
			{
				return null;
			}
			list.RemoveAt(num5);
			list2.RemoveAt(num6);
			List<MBLine> list3 = new List<MBLine>();
			for (int i = 0; i < list.Count; i++)
			{
				list3.Add(new MBLine(list[i]));
			}
			for (int j = 0; j < list2.Count; j++)
			{
				list3.Add(new MBLine(list2[j]));
			}
			bool flag = false;
			Autodesk.AutoCAD.DatabaseServices.Polyline polyline = MuBan.CreatePolyline(list3, ref flag);
			if (!flag)
			{
				return null;
			}
			List<Point2d> list4 = new List<Point2d>();
			Autodesk.AutoCAD.DatabaseServices.Polyline polyline2 = this.HPline(polyline, list4, 0);
			Autodesk.AutoCAD.DatabaseServices.Polyline polyline3 = (Autodesk.AutoCAD.DatabaseServices.Polyline)polyline2.Clone();
			int num7 = 0;
			double length = polyline3.GetLineSegment2dAt(0).Length;
			double item2 = Tools.GetPerpendicularFoot(pickPoint, polyline3.GetPoint2dAt(0), polyline3.GetPoint2dAt(1), 10.0).Item2;
			for (int j = 1; j < polyline3.NumberOfVertices; j++)
			{
				if (pickPoint.X != 0.0)
				{
					int next = (j + 1 < polyline3.NumberOfVertices) ? (j + 1) : 0;
					double item3 = Tools.GetPerpendicularFoot(pickPoint, polyline3.GetPoint2dAt(j), polyline3.GetPoint2dAt(next), 10.0).Item2;
					if (item3 < item2)
					{
						item2 = item3;
						num7 = j;
					}
				}
				else if (polyline3.GetLineSegment2dAt(j).Length > length)
				{
					length = polyline3.GetLineSegment2dAt(j).Length;
					num7 = j;
				}
			}
			Autodesk.AutoCAD.Geometry.Vector2d direction = polyline3.GetLineSegment2dAt(num7).Direction;
			double angle = -direction.Angle;
			Autodesk.AutoCAD.Geometry.Vector3d axis = Autodesk.AutoCAD.Geometry.Vector3d.ZAxis;
			Extents3d extents3d = polyline3.Bounds.Value;
			Autodesk.AutoCAD.Geometry.Matrix3d matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(angle, axis, extents3d.MinPoint);
			polyline3.TransformBy(matrix3d);
			extents3d = polyline3.Bounds.Value;
			if (extents3d.MaxPoint.Y - extents3d.MinPoint.Y > (double)(maxHeight + 10))
			{
				return null;
			}
			extents3d = polyline3.Bounds.Value;
			if (extents3d.MaxPoint.X - extents3d.MinPoint.X > (double)(maxWidth + 10))
			{
				return null;
			}
			return polyline2;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void JoinBoard_Click(object sender, EventArgs e)
		{
			Tools.WorkingDocument.SendStringToExecute(EncryptedStrings.Get(81084), true, false, false);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Autodesk.AutoCAD.Runtime.CommandMethodAttribute("EJMBZXCZ")]
		public void EJMBZXCZ()
		{
			string text = EncryptedStrings.Get(81106);
			if (EMenu.Current.CADversion < 25)
			{
				Tools.BoBao_(text);
			}
			PromptEntityOptions promptEntityOptions = new PromptEntityOptions(text);
			promptEntityOptions.SetRejectMessage(text);
			promptEntityOptions.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
			PromptEntityResult entity = Tools.WorkingEditor.GetEntity(promptEntityOptions);
			if (entity.Status != PromptStatus.OK)
			{
				return;
			}
			Transaction transaction = Tools.WorkingTransaction();
			try
			{
				Point3d point3d = entity.PickedPoint;
				List<MuBanPolyline> list = new List<MuBanPolyline>();
				Autodesk.AutoCAD.DatabaseServices.Polyline polyline = (Autodesk.AutoCAD.DatabaseServices.Polyline)transaction.GetObject(entity.ObjectId, OpenMode.ForWrite);
				ResultBuffer xDataForApplication = polyline.GetXDataForApplication(AutoDraw.AppName);
				if (xDataForApplication != null && (short)xDataForApplication.AsArray()[1].Value == 42)
				{
					list.Add(new MuBanPolyline(polyline, xDataForApplication.AsArray()));
					polyline.Highlight();
				}
				text = EncryptedStrings.Get(81130);
				if (EMenu.Current.CADversion < 25)
				{
					Tools.BoBao_(text);
				}
				promptEntityOptions = new PromptEntityOptions(text);
				promptEntityOptions.SetRejectMessage(text);
				promptEntityOptions.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
				PromptEntityResult entity2 = Tools.WorkingEditor.GetEntity(promptEntityOptions);
				if (entity2.Status == PromptStatus.OK && entity2.ObjectId.GetHashCode() != entity.ObjectId.GetHashCode())
				{
					Autodesk.AutoCAD.DatabaseServices.Polyline polyline2 = (Autodesk.AutoCAD.DatabaseServices.Polyline)transaction.GetObject(entity2.ObjectId, OpenMode.ForWrite);
					xDataForApplication = polyline2.GetXDataForApplication(AutoDraw.AppName);
					if (xDataForApplication != null && (short)xDataForApplication.AsArray()[1].Value == 42)
					{
						list.Add(new MuBanPolyline(polyline2, xDataForApplication.AsArray()));
					}
					if (polyline.Area + polyline2.Area <= (double)(MuBanPolyline.Area0 * 2 + 100))
					{
						Autodesk.AutoCAD.Geometry.Vector3d vector3d = Tools.Centre(polyline.Bounds.Value) - Tools.Centre(polyline2.Bounds.Value);
						if (vector3d.Length < MuBanPolyline.CC2 + 10)
						{
							Autodesk.AutoCAD.DatabaseServices.Polyline polyline3 = this.MergePolylines(polyline, polyline2, MuBan.Current.CC2, MuBan.Current.CC2, new Point2d(point3d.X, point3d.Y));
							if (polyline3 != null && list.Count > 1)
							{
								List<Autodesk.AutoCAD.DatabaseServices.Polyline> list2 = new List<Autodesk.AutoCAD.DatabaseServices.Polyline>();
								list2.Add(polyline3);
								list2.Add(polyline3);
								List<Autodesk.AutoCAD.DatabaseServices.Polyline> list3 = list2;
								Autodesk.AutoCAD.Geometry.Vector2d vector2d = new Autodesk.AutoCAD.Geometry.Vector2d(1.0, 0.0);
								Point2d point2d = default(Point2d);
								this.HuaFen(list3[1], new Point3d(point3d.X, point3d.Y, 0.0), ref point2d, ref vector2d);
								this.HuaFenALL(transaction, 42, 5, list3, point2d, vector2d, list[0].BH1, list[0].BH2, list[1].BH2);
								polyline.Erase();
								polyline2.Erase();
								transaction.Commit();
							}
							else
							{
								polyline.Unhighlight();
							}
						}
					}
					Tools.WorkingDocument.SendStringToExecute(EncryptedStrings.Get(81146), true, false, false);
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
}
