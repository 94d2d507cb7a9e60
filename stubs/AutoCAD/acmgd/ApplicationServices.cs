// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.ApplicationServices and .Core), written from the plug-in's calls:
// the application with its documents, dialogs and system variables. One process holds the documents the host opens;
// SendStringToExecute hands its text to the CommandLine, which runs it after the current command as if typed.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public class Application
    {
        static readonly Dictionary<string, object> systemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        protected Application() { }

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        /// <summary>The release of the AutoCAD .NET API (2023) that this stand-in follows.</summary>
        public static Version Version => new Version(24, 2);

        /// <summary>System variables are kept; their effects on AutoCAD's display and plotting are not rebuilt.</summary>
        public static void SetSystemVariable(string name, object value) => systemVariables[name] = value;
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Application : Core.Application
    {
        Application() { }

        /// <summary>Shows the dialog; the forms that were enabled before are enabled again after it, as .NET does
        /// (Mono leaves them disabled when the dialog ends by hiding itself).</summary>
        public static DialogResult ShowModalDialog(Form formToShow)
        {
            var enabled = new List<Form>();
            foreach (Form f in System.Windows.Forms.Application.OpenForms) if (f != formToShow && f.Enabled) enabled.Add(f);
            var result = formToShow.ShowDialog();
            foreach (var f in enabled) if (!f.IsDisposed) f.Enabled = true;
            return result;
        }

        public static void ShowModelessDialog(Form formToShow) => formToShow.Show();

        /// <summary>AutoCAD's menus are not rebuilt.</summary>
        public static object MenuGroups => null;

        public static object MenuBar => null;

        /// <summary>The COM automation object, as far as the plug-in reaches it late bound: ActiveDocument.Layers.</summary>
        public static object AcadApplication { get; } = new AcadApplicationObject();
    }

    public class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollection
    {
        readonly List<Document> documents = new List<Document>();
        Document active;
        internal DocumentCollection() { }

        public event DocumentCollectionEventHandler DocumentActivated;

        public Document MdiActiveDocument
        {
            get => active;
            set
            {
                active = value;
                HostApplicationServices.WorkingDatabase = value?.Database;
                DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }

        /// <summary>Opens a new empty drawing (model space, layer 0, text style Standard) and makes it the active document.</summary>
        public Document Add(string templateFileName)
        {
            // until it is saved, a new drawing's file name is the template's, as in AutoCAD
            var document = new Document(new Database(true, false) { Filename = templateFileName }, "Drawing" + (documents.Count + 1) + ".dwg");
            documents.Add(document);
            MdiActiveDocument = document;
            return document;
        }
    }

    public class Document
    {
        internal Document(Database database, string name)
        {
            Database = database;
            Name = name;
            Editor = new Editor(this);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public string Name { get; }

        /// <summary>The drawing window: there is no screen window for a drawing here, so its handle is zero.</summary>
        public Windows.Window Window { get; } = new Windows.Window();

        public DocumentLock LockDocument() => new DocumentLock();

        /// <summary>Queues text for the command line: it runs after the current command, as if typed.</summary>
        public void SendStringToExecute(string command, bool bActivateDocument, bool bCopyToClipboard, bool bWrapUpInactiveDoc) => CommandLine.Send(command);
    }

    /// <summary>A lock on the document; one command runs at a time here, so there is nothing to wait for.</summary>
    public class DocumentLock : DisposableWrapper { }

    /// <summary>The late-bound automation objects the plug-in reaches: ActiveDocument.Layers, with Count, Item(i) and LayerOn.</summary>
    public class AcadApplicationObject
    {
        public AcadDocumentObject ActiveDocument => new AcadDocumentObject(Core.Application.DocumentManager.MdiActiveDocument.Database);
    }

    public class AcadDocumentObject
    {
        readonly Database database;
        internal AcadDocumentObject(Database database) { this.database = database; }
        public AcadLayersObject Layers => new AcadLayersObject(database);
    }

    public class AcadLayersObject
    {
        readonly List<ObjectId> ids = new List<ObjectId>();
        internal AcadLayersObject(Database database)
        {
            using (var tr = database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in (LayerTable)tr.GetObject(database.LayerTableId, OpenMode.ForRead)) ids.Add(id);
                tr.Commit();
            }
        }
        public int Count => ids.Count;
        public AcadLayerObject Item(object index) => new AcadLayerObject(ids[Convert.ToInt32(index)]);
    }

    public class AcadLayerObject
    {
        readonly ObjectId id;
        internal AcadLayerObject(ObjectId id) { this.id = id; }
        public bool LayerOn
        {
            get => !Layer(OpenMode.ForRead, l => l.IsOff);
            set => Layer(OpenMode.ForWrite, l => l.IsOff = !value);
        }
        bool Layer(OpenMode mode, Func<LayerTableRecord, bool> f)
        {
            using (var tr = id.Database.TransactionManager.StartTransaction())
            {
                bool result = f((LayerTableRecord)tr.GetObject(id, mode));
                tr.Commit();
                return result;
            }
        }
    }
}
