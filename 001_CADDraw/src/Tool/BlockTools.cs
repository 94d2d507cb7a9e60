// Block helpers of the plug-in: the drawing's block table and current space, block definitions built from
// entities, references inserted with XData and attributes, and clipped blocks exploded.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace CADDraw.Tool
{
    public static class BlockTools
    {
        public static BlockTable WorkingBlockTable(Transaction tr)
        {
            return (BlockTable)tr.GetObject(Tools.WorkingDatabase.BlockTableId, OpenMode.ForRead);
        }

        // The current space (model space or the active layout), open for writing.
        public static BlockTableRecord WorkingBlockTableRecord(Transaction tr)
        {
            return (BlockTableRecord)tr.GetObject(Tools.WorkingDatabase.CurrentSpaceId, OpenMode.ForWrite);
        }

        // A new anonymous block holding the entities (their coordinates are the block's own).
        public static ObjectId AddBlockTableRecord(Database db, Transaction tr, IEnumerable<Entity> entities)
        {
            BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
            BlockTableRecord btr = new BlockTableRecord { Name = "*U" };
            ObjectId id = bt.Add(btr);
            tr.AddNewlyCreatedDBObject(btr, true);
            foreach (Entity entity in entities)
            {
                btr.AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
            }
            return id;
        }

        // Adds attribute definitions to a block, in the transaction that is open.
        public static void AddAttsToBlock(ObjectId blockId, AttributeDefinition[] definitions)
        {
            Transaction tr = blockId.Database.TransactionManager.TopTransaction;
            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(blockId, OpenMode.ForWrite);
            foreach (AttributeDefinition definition in definitions)
            {
                btr.AppendEntity(definition);
                tr.AddNewlyCreatedDBObject(definition, true);
            }
        }

        // Inserts the block into a space; each attribute gets the value its tag has in the dictionary.
        public static ObjectId InsertBlockReference(ObjectId spaceId, Transaction tr, string layer, ObjectId blockId, Point3d position, ResultBuffer xData, Dictionary<string, string> values)
        {
            BlockTableRecord space = (BlockTableRecord)tr.GetObject(spaceId, OpenMode.ForWrite);
            BlockReference br = new BlockReference(position, blockId);
            br.Layer = layer;
            ObjectId id = space.AppendEntity(br);
            tr.AddNewlyCreatedDBObject(br, true);
            if (xData != null)
            {
                br.XData = xData;
            }
            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(blockId, OpenMode.ForRead);
            foreach (ObjectId entityId in btr)
            {
                if (!(tr.GetObject(entityId, OpenMode.ForRead) is AttributeDefinition definition) || definition.Constant) continue;
                AttributeReference attribute = new AttributeReference();
                attribute.SetAttributeFromBlock(definition, br.BlockTransform);
                if (values != null)
                {
                    foreach (KeyValuePair<string, string> value in values)
                    {
                        if (string.Equals(value.Key, definition.Tag, StringComparison.OrdinalIgnoreCase)) attribute.TextString = value.Value;
                    }
                }
                br.AttributeCollection.AppendAttribute(attribute);
                tr.AddNewlyCreatedDBObject(attribute, true);
            }
            return id;
        }

        // Whether the reference is clipped (XCLIP keeps its boundary under ACAD_FILTER in the extension
        // dictionary); extents is then the reference's extents.
        public static bool IsTailoring(Transaction tr, BlockReference br, ref Extents2d extents)
        {
            if (br.ExtensionDictionary.IsNull) return false;
            DBDictionary dictionary = (DBDictionary)tr.GetObject(br.ExtensionDictionary, OpenMode.ForRead);
            if (!dictionary.Contains("ACAD_FILTER")) return false;
            Extents3d box = br.GeometricExtents;
            extents = new Extents2d(box.MinPoint.X, box.MinPoint.Y, box.MaxPoint.X, box.MaxPoint.Y);
            return true;
        }

        // Explodes the reference into the space; its attributes become texts. With clip, only what lies
        // inside it is kept.
        public static void ExplodeBlockA(BlockReference br, Transaction tr, BlockTableRecord space, Extents2d? clip)
        {
            List<Entity> parts = new List<Entity>();
            DBObjectCollection exploded = new DBObjectCollection();
            br.Explode(exploded);
            foreach (DBObject item in exploded)
            {
                if (item is AttributeDefinition || !(item is Entity entity)) item.Dispose();
                else parts.Add(entity);
            }
            foreach (ObjectId attributeId in br.AttributeCollection)
            {
                if (tr.GetObject(attributeId, OpenMode.ForRead) is AttributeReference attribute && !attribute.Invisible)
                {
                    DBText text = new DBText();
                    text.Layer = attribute.Layer;
                    text.Color = attribute.Color;
                    text.TextString = attribute.TextString;
                    text.Height = attribute.Height;
                    text.Rotation = attribute.Rotation;
                    text.Position = attribute.Position;
                    parts.Add(text);
                }
            }
            foreach (Entity part in parts)
            {
                if (clip.HasValue)
                {
                    Extents3d? box = part.Bounds;
                    if (!box.HasValue || box.Value.MinPoint.X < clip.Value.MinPoint.X || box.Value.MinPoint.Y < clip.Value.MinPoint.Y || box.Value.MaxPoint.X > clip.Value.MaxPoint.X || box.Value.MaxPoint.Y > clip.Value.MaxPoint.Y)
                    {
                        part.Dispose();
                        continue;
                    }
                }
                space.AppendEntity(part);
                tr.AddNewlyCreatedDBObject(part, true);
            }
        }
    }
}
