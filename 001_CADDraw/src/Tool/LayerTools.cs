using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Runtime.CompilerServices;

namespace CADDraw.Tool
{
    /// <summary>
    /// Only CreateLayer opens its own transaction. The other methods open objects with
    /// ObjectId.GetObject, which needs a transaction already open on the database.
    /// </summary>
    public static class LayerTools
    {
        /// <summary>
        /// Create a new Layer
        /// </summary>
        /// <param name="LayerName">The name of the layer you want to create</param>
        /// <param name="color">The layer color</param>
        /// <returns>New layer of the inquiry currently exists Object ID</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ObjectId CreateLayer(string LayerName, short color = 0)
        {
            ObjectId layerObjectId = ObjectId.Null;
            try
            {
                Database db = Tools.WorkingDatabase;
                using (Transaction LayerTransaction = Tools.WorkingTransaction())
                {
                    LayerTable lt = LayerTransaction.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                    // An existing layer of that name is reused rather than created again.
                    if (lt.Has(LayerName))
                    {
                        layerObjectId = lt[LayerName];
                        // A color of 0 or less leaves the color untouched, so the default of 0
                        // keeps an existing layer's color and gives a new layer its default.
                        if (color > 0)
                        {
                            (layerObjectId.GetObject(OpenMode.ForWrite) as LayerTableRecord).Color = Color.FromColorIndex(ColorMethod.ByAci, color);
                        }
                    }
                    else
                    {
                        LayerTableRecord newLayer = new LayerTableRecord();
                        newLayer.Name = LayerName;
                        if (color > 0)
                        {
                            newLayer.Color = Color.FromColorIndex(ColorMethod.ByAci, color);
                        }
                        // The record must be added to the table and then registered with the
                        // transaction, or it is not saved when the transaction commits.
                        layerObjectId = lt.Add(newLayer);
                        LayerTransaction.AddNewlyCreatedDBObject(newLayer, true);
                    }
                    // Without this commit, disposing the transaction rolls back the new layer and
                    // any color change.
                    LayerTransaction.Commit();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported on the command line and not rethrown. If the failure
                // happens before an id is found, ObjectId.Null is returned.
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
            return layerObjectId;
        }

        /// <summary>
        /// Hide the layer
        /// </summary>
        /// <param name="layerID">layer object ID</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HiddenLayer(this ObjectId layerID)
        {
            (layerID.GetObject(OpenMode.ForWrite) as LayerTableRecord).IsOff = true;
        }

        /// <summary>
        /// Show the layer
        /// </summary>
        /// <param name="layerID">layer object ID</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowLayer(this ObjectId layerID)
        {
            (layerID.GetObject(OpenMode.ForWrite) as LayerTableRecord).IsOff = false;
        }

        /// <summary>
        /// Show layer
        /// </summary>
        /// <param name="LayerName">Name of Layer</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowLayer(string LayerName)
        {
            ObjectId layerTableID = Tools.WorkingDatabase.LayerTableId;
            LayerTable lt = layerTableID.GetObject(OpenMode.ForRead) as LayerTable;
            if (!lt.Has(LayerName))
            {
                return;
            }
            // From here the variable holds the layer record's id, not the table's.
            layerTableID = lt[LayerName];
            (layerTableID.GetObject(OpenMode.ForWrite) as LayerTableRecord).IsOff = false;
        }


        /// <summary>
        /// Display all layers
        /// </summary>
        /// <param name="layerTableID">Layer table object ID</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowAllLayer(this ObjectId layerTableID)
        {
            foreach (ObjectId id in (layerTableID.GetObject(OpenMode.ForWrite) as LayerTable))
            {
                (id.GetObject(OpenMode.ForWrite) as LayerTableRecord).IsOff = false;//enabled all layers
            }
        }

        /// <summary>
        /// Set the current operating layer
        /// </summary>
        /// <param name="db">The target database</param>
        /// <param name="LayerName">Layer name</param>
        /// <returns>Boolean value marking the successful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetCurrentLayer(this Database db, string LayerName)
        {
            ObjectId layerTableID = db.LayerTableId;
            LayerTable LayerTableData = layerTableID.GetObject(OpenMode.ForRead) as LayerTable;

            // An unknown name returns false and leaves the current layer unchanged.
            if (!LayerTableData.Has(LayerName))
                return false;
            layerTableID = LayerTableData[LayerName];
            db.Clayer = layerTableID;

            return true;
        }
    }
}
