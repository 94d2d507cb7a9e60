// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.DatabaseServices), written from the plug-in's calls:
// the in-memory drawing: Database, ObjectId, Handle, nested transactions with rollback, DBObject with XData,
// TypedValue/ResultBuffer, symbol tables (blocks, layers, text styles, registered applications), dictionaries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }
    public enum DuplicateRecordCloning { NotApplicable = 0, Ignore = 1, Replace = 2, Xref = 3, MangleName = 4, UnmangleName = 5 }
    public enum DwgVersion { Current = 29, Newest = 29, AC1015 = 23, AC1024 = 29 }

    public static class HostApplicationServices
    {
        /// <summary>The drawing that commands work on; the host sets it to the active document's database.</summary>
        public static Database WorkingDatabase { get; set; }
    }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
        public override bool Equals(object o) => o is Handle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    /// <summary>Names one object of a drawing.</summary>
    public struct ObjectId : IComparable<ObjectId>
    {
        internal readonly DBObject obj;
        internal ObjectId(DBObject o) { obj = o; }
        public static ObjectId Null => default(ObjectId);
        public bool IsNull => obj == null;
        public bool IsValid => obj != null && obj.db != null;
        public bool IsErased => obj != null && obj.IsErased;
        public bool IsEffectivelyErased => IsErased;
        public Database Database => obj?.db;
        public Handle Handle => obj == null ? new Handle(0) : obj.Handle;
        public RXClass ObjectClass => obj == null ? null : RXClass.GetClass(obj.GetType());
        public DBObject GetObject(OpenMode mode) => GetObject(mode, false, false);
        public DBObject GetObject(OpenMode mode, bool openErased) => GetObject(mode, openErased, false);
        /// <summary>Opens the object through the database's top transaction (so a rollback restores it), or directly when none is open.</summary>
        public DBObject GetObject(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (obj == null) throw new AcException(ErrorStatus.NullObjectId);
            var top = obj.db?.TransactionManager.TopTransaction;
            if (top != null) return top.GetObject(this, mode, openErased, forceOpenOnLockedLayer);
            if (obj.IsErased && !openErased) throw new AcException(ErrorStatus.WasErased);
            obj.isWriteEnabled = mode == OpenMode.ForWrite;
            return obj;
        }
        public int CompareTo(ObjectId other) => Handle.Value.CompareTo(other.Handle.Value);
        public static bool operator ==(ObjectId a, ObjectId b) => a.obj == b.obj;
        public static bool operator !=(ObjectId a, ObjectId b) => a.obj != b.obj;
        public override bool Equals(object o) => o is ObjectId id && id.obj == obj;
        public override int GetHashCode() => obj == null ? 0 : obj.GetHashCode();
        public override string ToString() => "(" + Handle.Value + ")";
    }

    public class ObjectIdCollection : IEnumerable<ObjectId>
    {
        readonly List<ObjectId> items = new List<ObjectId>();
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) { items.AddRange(ids); }
        public int Count => items.Count;
        public ObjectId this[int i] { get => items[i]; set => items[i] = value; }
        public int Add(ObjectId id) { items.Add(id); return items.Count - 1; }
        public void Remove(ObjectId id) => items.Remove(id);
        public void RemoveAt(int i) => items.RemoveAt(i);
        public void Insert(int i, ObjectId id) => items.Insert(i, id);
        public bool Contains(ObjectId id) => items.Contains(id);
        public int IndexOf(ObjectId id) => items.IndexOf(id);
        public void Clear() => items.Clear();
        public void CopyTo(ObjectId[] array, int index) => items.CopyTo(array, index);
        public IEnumerator<ObjectId> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class DBObjectCollection : DisposableWrapper, IEnumerable
    {
        readonly List<DBObject> items = new List<DBObject>();
        public int Count => items.Count;
        public DBObject this[int i] { get => items[i]; set => items[i] = value; }
        public int Add(DBObject o) { items.Add(o); return items.Count - 1; }
        public void Remove(DBObject o) => items.Remove(o);
        public void RemoveAt(int i) => items.RemoveAt(i);
        public void Insert(int i, DBObject o) => items.Insert(i, o);
        public bool Contains(DBObject o) => items.Contains(o);
        public int IndexOf(DBObject o) => items.IndexOf(o);
        public void Clear() => items.Clear();
        public void CopyTo(DBObject[] array, int index) => items.CopyTo(array, index);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class IdMapping : DisposableWrapper, IEnumerable<IdPair>
    {
        internal readonly List<IdPair> pairs = new List<IdPair>();
        public Database DestinationDatabase { get; set; }
        public Database OriginalDatabase { get; set; }
        public IdPair this[ObjectId key] => pairs.First(p => p.Key == key);
        public bool Contains(ObjectId key) => pairs.Any(p => p.Key == key);
        public void Add(IdPair pair) => pairs.Add(pair);
        public IEnumerator<IdPair> GetEnumerator() => pairs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => pairs.GetEnumerator();
    }

    public struct IdPair
    {
        public IdPair(ObjectId key, ObjectId value, bool isCloned) { Key = key; Value = value; IsCloned = isCloned; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
        public bool IsCloned { get; }
    }

    public sealed class Database : DisposableWrapper
    {
        internal readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        long nextHandle = 1;
        public Database() : this(true, true) { }
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            BlockTableId = Add(new BlockTable(), ObjectId.Null);
            LayerTableId = Add(new LayerTable(), ObjectId.Null);
            TextStyleTableId = Add(new TextStyleTable(), ObjectId.Null);
            RegAppTableId = Add(new RegAppTable(), ObjectId.Null);
            LinetypeTableId = Add(new LinetypeTable(), ObjectId.Null);
            ViewTableId = Add(new ViewTable(), ObjectId.Null);
            if (!buildDefaultDrawing) return;
            var bt = (BlockTable)BlockTableId.obj;
            CurrentSpaceId = bt.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            bt.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            Clayer = ((LayerTable)LayerTableId.obj).Add(new LayerTableRecord { Name = "0" });
            Textstyle = ((TextStyleTable)TextStyleTableId.obj).Add(new TextStyleTableRecord { Name = "Standard", FileName = "txt" });
            ((RegAppTable)RegAppTableId.obj).Add(new RegAppTableRecord { Name = "ACAD" });
            ((LinetypeTable)LinetypeTableId.obj).Add(new LinetypeTableRecord { Name = "Continuous" });
        }
        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId TextStyleTableId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId LinetypeTableId { get; }
        public ObjectId ViewTableId { get; }
        public ObjectId CurrentSpaceId { get; set; }
        public ObjectId Clayer { get; set; }
        public ObjectId Textstyle { get; set; }
        public Color Cecolor { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public double Ltscale { get; set; } = 1;
        public bool Fillmode { get; set; } = true;
        public string Filename { get; internal set; } = "";

        /// <summary>Gives obj a handle in this drawing and records its owner.</summary>
        internal ObjectId Add(DBObject obj, ObjectId owner)
        {
            if (obj.db != null) throw new AcException(ErrorStatus.AlreadyInDb);
            obj.db = this; obj.handle = nextHandle++; obj.ownerId = owner; obj.isNew = true;
            objects[obj.handle] = obj;
            TransactionManager.TopTransaction?.Created(obj);
            obj.OnAddedToDatabase();
            return obj.ObjectId;
        }
        /// <summary>Takes an object out of the drawing again (a rolled back creation).</summary>
        internal void Remove(DBObject obj)
        {
            objects.Remove(obj.handle);
            if (obj.ownerId.obj is BlockTableRecord btr) btr.entities.Remove(obj);
            if (obj.ownerId.obj is SymbolTable st) st.records.Remove(obj);
            obj.db = null; obj.handle = 0; obj.erased = true;
        }

        /// <summary>Copies the objects with their XData into owner (a block table record of db), mapping old ids to new ones.</summary>
        public void WblockCloneObjects(ObjectIdCollection ids, ObjectId owner, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            var dest = owner.obj as BlockTableRecord ?? throw new AcException(ErrorStatus.InvalidInput);
            mapping.DestinationDatabase = dest.db; mapping.OriginalDatabase = this;
            foreach (var id in ids)
            {
                if (!(id.obj is Entity e)) continue;
                var copy = (Entity)e.DeepClone(dest, mapping, true);
                if (copy == null) continue;
                foreach (var layer in new[] { e.Layer })
                {
                    var lt = (LayerTable)dest.db.LayerTableId.obj;
                    if (!lt.Has(layer) && e.LayerId.obj is LayerTableRecord src) lt.Add((LayerTableRecord)src.CopyForClone());
                }
                var regapps = (RegAppTable)dest.db.RegAppTableId.obj;
                foreach (var app in copy.XDataApps()) if (!regapps.Has(app)) regapps.Add(new RegAppTableRecord { Name = app });
            }
        }

        /// <summary>DWG files are not rebuilt: writes a plain listing of model space (handle, type, layer) to the file.</summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            var ms = (BlockTableRecord)((BlockTable)BlockTableId.obj)[BlockTableRecord.ModelSpace].obj;
            File.WriteAllLines(fileName, ms.entities.Where(e => !e.IsErased).Select(e => e.Handle + "\t" + e.GetType().Name + "\t" + ((Entity)e).Layer));
            Filename = fileName;
        }
        protected override void DeleteUnmanagedObject() { }
    }

    public class TransactionManager : RXObject
    {
        internal readonly List<Transaction> stack = new List<Transaction>();
        internal TransactionManager(Database db) { Database = db; }
        internal Database Database { get; }
        public Transaction TopTransaction => stack.Count == 0 ? null : stack[stack.Count - 1];
        public int NumberOfActiveTransactions => stack.Count;
        public Transaction StartTransaction() { var t = new Transaction(this); stack.Add(t); return t; }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) => TopTransaction?.AddNewlyCreatedDBObject(obj, add);
        public DBObject GetObject(ObjectId id, OpenMode mode) => id.GetObject(mode);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => id.GetObject(mode, openErased);
    }

    /// <summary>A unit of work on a drawing. Objects it opens or creates are snapshotted on first touch;
    /// Commit keeps the changes (handing the snapshots to the enclosing transaction), Abort or Dispose without Commit restores them.</summary>
    public class Transaction : DisposableWrapper
    {
        readonly Dictionary<DBObject, DBObject> snapshots = new Dictionary<DBObject, DBObject>();
        readonly List<DBObject> created = new List<DBObject>();
        bool ended;
        internal Transaction(TransactionManager manager) { TransactionManager = manager; }
        public TransactionManager TransactionManager { get; }
        internal void Touched(DBObject o)
        {
            if (!created.Contains(o) && !snapshots.ContainsKey(o)) snapshots[o] = o.Snapshot();
        }
        internal void Created(DBObject o) { if (!created.Contains(o)) created.Add(o); }
        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (ended) throw new AcException(ErrorStatus.NotApplicable, "transaction has ended");
            var o = id.obj ?? throw new AcException(ErrorStatus.NullObjectId);
            if (o.db == null) throw new AcException(ErrorStatus.NotInDatabase);
            if (o.IsErased && !openErased) throw new AcException(ErrorStatus.WasErased);
            Touched(o);
            o.isWriteEnabled = mode == OpenMode.ForWrite;
            return o;
        }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add) Created(obj);
            else if (obj.db != null) obj.db.Remove(obj);
        }
        public void Commit()
        {
            if (ended) return;
            End();
            var parent = TransactionManager.TopTransaction;
            if (parent != null)
            {
                foreach (var kv in snapshots) if (!parent.snapshots.ContainsKey(kv.Key) && !parent.created.Contains(kv.Key)) parent.snapshots[kv.Key] = kv.Value;
                foreach (var o in created) if (!parent.created.Contains(o)) parent.created.Add(o);
            }
            else foreach (var o in created) o.isNew = false;
        }
        public void Abort()
        {
            if (ended) return;
            End();
            foreach (var kv in snapshots) kv.Key.Restore(kv.Value);
            for (int i = created.Count - 1; i >= 0; i--) if (created[i].db != null) created[i].db.Remove(created[i]);
        }
        void End()
        {
            ended = true;
            var stack = TransactionManager.stack;
            int i = stack.LastIndexOf(this);
            // transactions started inside this one and still open end with it
            while (stack.Count > i + 1) stack[stack.Count - 1].Abort();
            if (i >= 0) stack.RemoveAt(i);
        }
        protected override void DeleteUnmanagedObject() { if (!ended) Abort(); }
    }

    public enum DxfCode
    {
        Operator = -4, Invalid = -9999, Start = 0, Text = 1, BlockName = 2, AttributeTag = 2, SymbolTableName = 2, Handle = 5, LinetypeName = 6,
        TextStyleName = 7, LayerName = 8, XCoordinate = 10, YCoordinate = 20, ZCoordinate = 30, Real = 40, Int16 = 70, ColorIndex = 62,
        LayoutName = 410, ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001, ExtendedDataControlString = 1002,
        ExtendedDataLayerName = 1003, ExtendedDataBinaryChunk = 1004, ExtendedDataHandle = 1005, ExtendedDataXCoordinate = 1010,
        ExtendedDataWorldXCoordinate = 1011, ExtendedDataWorldPosition = 1011, ExtendedDataWorldXDisp = 1012, ExtendedDataWorldXDir = 1013,
        ExtendedDataReal = 1040, ExtendedDataDist = 1041, ExtendedDataScale = 1042, ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
        /// <summary>The same value held as its XData group code says (1070 short, 1071 int, 1010-1013 Point3d, 1040-1042 double, 1000-1005 string).</summary>
        internal TypedValue Normalized()
        {
            object v = Value;
            switch (TypeCode)
            {
                case 1070: v = Convert.ToInt16(v); break;
                case 1071: v = Convert.ToInt32(v); break;
                case 1040: case 1041: case 1042: v = Convert.ToDouble(v); break;
                case 1010: case 1011: case 1012: case 1013:
                    if (v is Point2d p2) v = new Point3d(p2.X, p2.Y, 0);
                    else if (v is Vector3d v3) v = new Point3d(v3.X, v3.Y, v3.Z);
                    break;
                case 1000: case 1001: case 1002: case 1003: case 1005: v = v?.ToString(); break;
            }
            return new TypedValue(TypeCode, v);
        }
        public override string ToString() => "(" + TypeCode + "," + Value + ")";
        public override bool Equals(object o) => o is TypedValue t && t.TypeCode == TypeCode && Equals(t.Value, Value);
        public override int GetHashCode() => TypeCode ^ (Value?.GetHashCode() ?? 0);
        public static bool operator ==(TypedValue a, TypedValue b) => a.Equals(b);
        public static bool operator !=(TypedValue a, TypedValue b) => !a.Equals(b);
    }

    public class ResultBuffer : DisposableWrapper, IEnumerable
    {
        readonly List<TypedValue> values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { this.values.AddRange(values); }
        public void Add(TypedValue value) => values.Add(value);
        public void Add(object value) => values.Add((TypedValue)value);
        public TypedValue[] AsArray() => values.ToArray();
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(values);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => string.Join("", values);
    }

    public class ResultBufferEnumerator : IEnumerator
    {
        readonly List<TypedValue> values; int i = -1;
        internal ResultBufferEnumerator(List<TypedValue> values) { this.values = values; }
        public TypedValue Current => values[i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++i < values.Count;
        public void Reset() => i = -1;
    }

    /// <summary>Base of everything kept in a drawing: identity, owner, erase state, open state and XData per application.</summary>
    public abstract class DBObject : Drawable
    {
        internal Database db;
        internal long handle;
        internal ObjectId ownerId, extensionDictionary;
        internal bool erased, isNew, isWriteEnabled = true;
        // XData: one list per application, each beginning with (1001, app), in the order the applications were first set
        List<TypedValue[]> xdata = new List<TypedValue[]>();

        public ObjectId ObjectId => db == null ? ObjectId.Null : new ObjectId(this);
        public ObjectId Id => ObjectId;
        public Handle Handle => new Handle(handle);
        public ObjectId OwnerId => ownerId;
        public Database Database => db;
        public bool IsErased => erased;
        /// <summary>The object's extension dictionary; Null when it has none.</summary>
        public ObjectId ExtensionDictionary => extensionDictionary;

        public void Erase() => Erase(true);
        public void Erase(bool erasing)
        {
            if (db == null) throw new AcException(ErrorStatus.NotInDatabase);
            db.TransactionManager.TopTransaction?.Touched(this);
            erased = erasing;
        }
        public bool IsWriteEnabled => isWriteEnabled;
        public void UpgradeOpen() { db?.TransactionManager.TopTransaction?.Touched(this); isWriteEnabled = true; }
        public void DowngradeOpen() => isWriteEnabled = false;
        public void Close() { }
        public void Cancel() { }

        /// <summary>All XData, application by application; null when there is none. Setting it merges per application:
        /// each application named by a 1001 entry is replaced, and removed when only its name is given.</summary>
        public ResultBuffer XData
        {
            get => xdata.Count == 0 ? null : new ResultBuffer(xdata.SelectMany(a => a).ToArray());
            set
            {
                if (value == null) return;
                db?.TransactionManager.TopTransaction?.Touched(this);
                TypedValue[] all = value.AsArray();
                for (int i = 0; i < all.Length;)
                {
                    if (all[i].TypeCode != 1001) throw new AcException(ErrorStatus.InvalidInput, "XData must begin with (1001, application)");
                    int j = i + 1;
                    while (j < all.Length && all[j].TypeCode != 1001) j++;
                    var app = all[i].Value?.ToString();
                    var entry = all.Skip(i).Take(j - i).Select(t => t.Normalized()).ToArray();
                    int at = xdata.FindIndex(a => string.Equals((string)a[0].Value, app, StringComparison.OrdinalIgnoreCase));
                    if (entry.Length == 1) { if (at >= 0) xdata.RemoveAt(at); }
                    else if (at >= 0) xdata[at] = entry;
                    else xdata.Add(entry);
                    i = j;
                }
            }
        }
        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            var a = xdata.FirstOrDefault(x => string.Equals((string)x[0].Value, applicationName, StringComparison.OrdinalIgnoreCase));
            return a == null ? null : new ResultBuffer(a);
        }
        internal virtual void OnAddedToDatabase() { }
        /// <summary>A clone gets its own copies of the objects it owns (vertices, attributes).</summary>
        internal virtual void OnCloned() { }
        internal IEnumerable<string> XDataApps() => xdata.Select(a => (string)a[0].Value);
        /// <summary>XData world positions, displacements and directions, distances and scales follow the object when it is transformed.</summary>
        internal void TransformXData(Matrix3d m)
        {
            double s = m.GetScale();
            for (int k = 0; k < xdata.Count; k++)
                xdata[k] = xdata[k].Select(t =>
                {
                    switch (t.TypeCode)
                    {
                        case 1011: return new TypedValue(1011, m * (Point3d)t.Value);
                        case 1012: return new TypedValue(1012, Point3d.Origin + m * ((Point3d)t.Value).GetAsVector());
                        case 1013: return new TypedValue(1013, Point3d.Origin + (m * ((Point3d)t.Value).GetAsVector()).GetNormal());
                        case 1041: case 1042: return new TypedValue(t.TypeCode, (double)t.Value * s);
                        default: return t;
                    }
                }).ToArray();
        }

        /// <summary>A copy of this object outside any drawing, with its geometry and XData.</summary>
        public override object Clone()
        {
            var c = (DBObject)CopyFields(this, (DBObject)FormatterServices.GetUninitializedObject(GetType()));
            c.db = null; c.handle = 0; c.ownerId = ObjectId.Null; c.erased = false; c.isNew = false; c.isWriteEnabled = true;
            c.OnCloned();
            return c;
        }
        internal DBObject CopyForClone() => (DBObject)Clone();

        /// <summary>Copies this object into owner (through any ObjectOverrule that applies) and records the pair in idMap.</summary>
        public DBObject DeepClone(DBObject ownerObject, IdMapping idMap, bool isPrimary)
        {
            var o = Overrule.Find<ObjectOverrule>(this);
            return o != null ? o.DeepClone(this, ownerObject, idMap, isPrimary) : RealDeepClone(ownerObject, idMap);
        }
        internal DBObject RealDeepClone(DBObject ownerObject, IdMapping idMap)
        {
            var c = (DBObject)Clone();
            if (ownerObject is BlockTableRecord btr && c is Entity e) btr.AppendEntity(e);
            else if (ownerObject is SymbolTable st && c is SymbolTableRecord r) st.Add(r);
            idMap?.Add(new IdPair(ObjectId, c.ObjectId, true));
            return c;
        }

        // the state as it was, for a rollback
        internal DBObject Snapshot() => CopyFields(this, (DBObject)FormatterServices.GetUninitializedObject(GetType()));
        internal void Restore(DBObject snapshot) => CopyFields(snapshot, this);
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static DBObject CopyFields(DBObject from, DBObject to)
        {
            var t = from.GetType();
            if (!fieldCache.TryGetValue(t, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var b = t; b != null && b != typeof(object); b = b.BaseType)
                    list.AddRange(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fieldCache[t] = fields = list.ToArray();
            }
            foreach (var f in fields)
            {
                var v = f.GetValue(from);
                if (v is Array a) v = a.Clone();
                else if (v != null && v.GetType().IsGenericType && (v is IList || v is IDictionary)) v = Activator.CreateInstance(v.GetType(), v);
                f.SetValue(to, v);
            }
            return to;
        }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; } = "";
        public bool IsDependent => Name.Contains("|");
        public bool IsResolved => true;
    }

    /// <summary>A table of named records; enumerates the ids of the records that are not erased.</summary>
    public abstract class SymbolTable : DBObject, IEnumerable
    {
        internal List<DBObject> records = new List<DBObject>();
        SymbolTableRecord Find(string name) => records.Cast<SymbolTableRecord>().FirstOrDefault(r => !r.IsErased && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
        public ObjectId this[string key] => (Find(key) ?? throw new AcException(ErrorStatus.KeyNotFound, key)).ObjectId;
        public bool Has(string key) => Find(key) != null;
        public bool Has(ObjectId id) => id.obj != null && records.Contains(id.obj) && !id.IsErased;
        public ObjectId Add(SymbolTableRecord record)
        {
            // as in AutoCAD, a block named "*" and a letter (*U) is anonymous: it is given the next free number (*U1, *U2 …)
            if (this is BlockTable && System.Text.RegularExpressions.Regex.IsMatch(record.Name, @"^\*[A-Za-z]$"))
                for (int n = 1; ; n++) if (!Has(record.Name + n)) { record.Name += n; break; }
            if (Has(record.Name)) throw new AcException(ErrorStatus.DuplicateRecordName, record.Name);
            db?.TransactionManager.TopTransaction?.Touched(this);
            records.Add(record);
            return db != null ? db.Add(record, ObjectId) : ObjectId.Null;
        }
        public SymbolTableEnumerator GetEnumerator() => new SymbolTableEnumerator(records.Where(r => !r.IsErased).Select(r => r.ObjectId).ToList());
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SymbolTableEnumerator : IEnumerator, IDisposable
    {
        readonly List<ObjectId> ids; int i = -1;
        internal SymbolTableEnumerator(List<ObjectId> ids) { this.ids = ids; }
        public ObjectId Current => ids[i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++i < ids.Count;
        public void Reset() => i = -1;
        public void Dispose() { }
    }

    public sealed class BlockTable : SymbolTable { }
    public sealed class LayerTable : SymbolTable { }
    public sealed class TextStyleTable : SymbolTable { }
    public sealed class RegAppTable : SymbolTable { }
    public sealed class LinetypeTable : SymbolTable { }
    public sealed class ViewTable : SymbolTable { }

    public class RegAppTableRecord : SymbolTableRecord { }
    public class LinetypeTableRecord : SymbolTableRecord { }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
        public string Description { get; set; } = "";
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        public string FileName { get; set; } = "";
        public string BigFontFileName { get; set; } = "";
        public double XScale { get; set; } = 1;
        public double TextSize { get; set; }
        public FontDescriptor Font { get; set; }
    }

    public abstract class AbstractViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; } = 1;
        public double Width { get; set; } = 1;
        public Point3d Target { get; set; }
        public Vector3d ViewDirection { get; set; } = Vector3d.ZAxis;
    }
    public class ViewTableRecord : AbstractViewTableRecord { }

    /// <summary>A block definition: an owner of entities, enumerating the ids of those not erased.</summary>
    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        internal List<DBObject> entities = new List<DBObject>();
        public Point3d Origin { get; set; }
        public bool IsFromExternalReference { get; set; }
        public bool Explodable { get; set; } = true;
        public string Comments { get; set; } = "";
        public ObjectId AppendEntity(Entity entity)
        {
            if (db == null) throw new AcException(ErrorStatus.NotInDatabase);
            db.TransactionManager.TopTransaction?.Touched(this);
            entities.Add(entity);
            return db.Add(entity, ObjectId);
        }
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity) => new ObjectIdCollection(db.objects.Values.OfType<BlockReference>().Where(r => !r.IsErased && r.BlockTableRecord == ObjectId).Select(r => r.ObjectId).ToArray());
        public BlockTableRecordEnumerator GetEnumerator() => new BlockTableRecordEnumerator(entities.Where(e => !e.IsErased).Select(e => e.ObjectId).ToList());
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Named entries of a drawing (an extension dictionary holds those of one object), names compared without case.</summary>
    public class DBDictionary : DBObject
    {
        internal Dictionary<string, ObjectId> entries = new Dictionary<string, ObjectId>();
        public bool Contains(string entryName) => entries.Any(e => string.Equals(e.Key, entryName, StringComparison.OrdinalIgnoreCase) && !e.Value.IsErased);
    }

    public class BlockTableRecordEnumerator : IEnumerator, IDisposable
    {
        readonly List<ObjectId> ids; int i = -1;
        internal BlockTableRecordEnumerator(List<ObjectId> ids) { this.ids = ids; }
        public ObjectId Current => ids[i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++i < ids.Count;
        public void Reset() => i = -1;
        public void Dispose() { }
    }
}
