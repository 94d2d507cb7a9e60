/*
 * Abstract base for shapes kept as extended entity data: it registers an application name in the
 * working database, starts an xdata buffer with that name, and gives drawing and hit-test hooks
 * that return false until overridden.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Tool;

namespace CADDraw.Shape
{
    public abstract class ShapeBase
    {

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected ShapeBase()
		{
			LineWidth = 20;
			ShapeType = 1;
			Version = 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Register(string name)
		{
			RegAppTable obj = Tools.WorkingRegAppTable;
			// The record is only added when the name is missing, so repeated calls add no
			// duplicates.
			bool flag = !obj.Has(name);
			if (flag)
			{
				RegAppTableRecord regAppTableRecord = new RegAppTableRecord();
				regAppTableRecord.Name = name;
				obj.Add(regAppTableRecord);
				// The new record joins the active transaction, so one must be open on the working
				// database.
				Tools.WorkingDatabase.TransactionManager.AddNewlyCreatedDBObject(regAppTableRecord, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void GetBuffer(List<TypedValue> bs)
		{
			// Group code 1001 marks the registered application name that heads an xdata chain;
			// overrides can append their values after it.
			bs.Add(new TypedValue(1001, AutoDraw.AppName));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool WorldDraw(WorldDraw wd)
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool IsSelSteel(Point3d p)
		{
			return false;
		}

		public int LineWidth;

		public int ShapeType;

		public int Version;

    }
}
