// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.Runtime), written from the plug-in's calls:
// the wrapper bases, runtime classes, errors and the overrule registry that Entity and Drawable consult.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : MarshalByRefObject, IDisposable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() { if (!IsDisposed) { IsDisposed = true; DeleteUnmanagedObject(); } GC.SuppressFinalize(this); }
        protected virtual void DeleteUnmanagedObject() { }
    }

    public abstract class RXObject : DisposableWrapper, ICloneable
    {
        public static RXClass GetClass(Type type) => RXClass.GetClass(type);
        public virtual object Clone() => MemberwiseClone();
    }

    /// <summary>The runtime class of a managed type, with AutoCAD's DXF names for the entity kinds.</summary>
    public class RXClass : RXObject
    {
        static readonly Dictionary<Type, RXClass> classes = new Dictionary<Type, RXClass>();
        static readonly Dictionary<string, string> dxfNames = new Dictionary<string, string>
        {
            ["Polyline"] = "LWPOLYLINE", ["Polyline2d"] = "POLYLINE", ["Polyline3d"] = "POLYLINE", ["DBText"] = "TEXT",
            ["BlockReference"] = "INSERT", ["Solid3d"] = "3DSOLID", ["AttributeReference"] = "ATTRIB", ["AttributeDefinition"] = "ATTDEF",
            ["BlockTableRecord"] = "BLOCK_RECORD", ["LayerTableRecord"] = "LAYER", ["TextStyleTableRecord"] = "STYLE", ["RegAppTableRecord"] = "APPID",
        };
        RXClass(Type type) { Type = type; }
        public static RXClass GetClass(Type type)
        {
            lock (classes)
            {
                if (!classes.TryGetValue(type, out var c)) classes[type] = c = new RXClass(type);
                return c;
            }
        }
        internal Type Type { get; }
        public string Name => "AcDb" + Type.Name;
        public string DxfName => dxfNames.TryGetValue(Type.Name, out var n) ? n : Type.Name.ToUpperInvariant();
        public override string ToString() => Name;
    }

    public enum ErrorStatus
    {
        OK = 0, NotApplicable = 3, InvalidInput = 4, KeyNotFound = 6, NullObjectId = 12, WasErased = 33, NotOpenForWrite = 81,
        InvalidIndex = 91, DuplicateKey = 126, DuplicateRecordName = 131, NotInDatabase = 150, AlreadyInDb = 151, NotImplementedYet = 250,
        GeneralModelingFailure = 263, UserBreak = 347
    }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : base(status.ToString()) { ErrorStatus = status; }
        public Exception(ErrorStatus status, string message) : base(message) { ErrorStatus = status; }
        public ErrorStatus ErrorStatus { get; }
    }

    /// <summary>Base of every overrule. AddOverrule registers one for a runtime class (and the classes derived from it);
    /// objects consult the registry while Overruling is on, filtered by the overrule's XData application.</summary>
    public abstract class Overrule : RXObject
    {
        static readonly List<KeyValuePair<RXClass, Overrule>> registry = new List<KeyValuePair<RXClass, Overrule>>();
        string xdataApp;
        public static bool Overruling { get; set; }
        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool addAtHead)
        {
            var entry = new KeyValuePair<RXClass, Overrule>(targetClass, overrule);
            if (addAtHead) registry.Insert(0, entry); else registry.Add(entry);
        }
        public void SetXDataFilter(string appName) => xdataApp = appName;
        public virtual bool IsApplicable(RXObject overruledSubject)
        {
            if (xdataApp == null) return true;
            return overruledSubject is DatabaseServices.DBObject o && o.GetXDataForApplication(xdataApp) != null;
        }
        /// <summary>The first registered overrule of kind T that applies to subject, while Overruling is on; null otherwise.</summary>
        internal static T Find<T>(RXObject subject, Func<T, bool> extra = null) where T : Overrule
        {
            if (!Overruling || subject == null) return null;
            foreach (var e in registry.ToList())
                if (e.Value is T o && e.Key.Type.IsInstanceOfType(subject) && (extra == null || extra(o)) && o.IsApplicable(subject)) return o;
            return null;
        }
    }
}
