// Stand-in for the AutoCAD host's application API (Autodesk.AutoCAD.ApplicationServices):
// one session holding documents, each with a database and an editor, and the system
// variables that the plug-ins read. Not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        public Document(string name, Database database) { Name = name; Database = database; Editor = new Editor(this); }
        public string Name { get; }
        public Database Database { get; }
        public Editor Editor { get; }
        public Autodesk.AutoCAD.Windows.Window Window { get; } = new Autodesk.AutoCAD.Windows.Window();
        public DocumentLock LockDocument() => new DocumentLock();
        public List<string> SentStrings { get; } = new List<string>();
        /// <summary>
        /// Only records the command in SentStrings and runs nothing, whereas AutoCAD queues the
        /// string to run on the document's command line.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => SentStrings.Add(command);
        public void CloseAndDiscard() => Core.Application.DocumentManager.Close(this);
    }


    public class DocumentLock : IDisposable { public void Dispose() { } }

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> _documents = new List<Document>();
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentCollectionEventHandler DocumentCreated;
        public Document MdiActiveDocument { get; set; }
        public Document CurrentDocument => MdiActiveDocument;
        public int Count => _documents.Count;
        public IEnumerator GetEnumerator() => _documents.GetEnumerator();

        /// <summary>Adds a document and makes it the active one, as the host does on opening.</summary>
        public Document Add(Document document)
        {
            _documents.Add(document);
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(document));
            MdiActiveDocument = document;
            DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(document));
            return document;
        }

        /// <summary>Opens a drawing as a new, empty database named after the file; DWG files are not read here.</summary>
        public Document Open(string fileName, bool forReadOnly) =>
            Add(new Document(fileName, new Database(true, false) { Filename = fileName }));

        public void Close(Document document)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(document));
            _documents.Remove(document);
            if (MdiActiveDocument == document) MdiActiveDocument = _documents.Count > 0 ? _documents[0] : null;
        }
    }

    public class SystemVariableChangedEventArgs : EventArgs
    {
        public SystemVariableChangedEventArgs(string name) { Name = name; }
        public string Name { get; }
    }

    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);

    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static object AcadApplication => Core.Application.AcadApplication;
        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);
        public static void ShowAlertDialog(string message) => Core.Application.ShowAlertDialog(message);
        public static bool? ShowModalWindow(System.Windows.Window window) => Core.Application.ShowModalWindow(window);
        public static event EventHandler Idle { add => Core.Application.Idle += value; remove => Core.Application.Idle -= value; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        /// <summary>
        /// These are fixed starting values that nothing updates. DWGNAME and DWGPREFIX stay as set
        /// here when documents open or switch, unlike AutoCAD, where they follow the active
        /// drawing.
        /// </summary>
        private static readonly Dictionary<string, object> _variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["ACADVER"] = "25.0s (LMS Tech)",
            ["PIDPAINTERMODE"] = "0",
            ["INSUNITS"] = (short)4,
            ["LUNITS"] = (short)2,
            ["DWGPREFIX"] = "",
            ["DWGNAME"] = "Drawing1.dwg",
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static object AcadApplication { get; set; } = new object();
        public static event EventHandler Idle;
        public static event SystemVariableChangedEventHandler SystemVariableChanged;

        /// <summary>The messages that the alert dialog would show, in order.</summary>
        public static List<string> Alerts { get; } = new List<string>();

        /// <summary>
        /// A name missing from the table gives null here, whereas AutoCAD throws for a name it does
        /// not know.
        /// </summary>
        public static object GetSystemVariable(string name) => _variables.TryGetValue(name, out var v) ? v : null;

        public static void SetSystemVariable(string name, object value)
        {
            _variables[name] = value;
            SystemVariableChanged?.Invoke(null, new SystemVariableChangedEventArgs(name));
        }

        public static void ShowAlertDialog(string message) => Alerts.Add(message);

        /// <summary>No window can be shown here: the dialog is taken as cancelled.</summary>
        public static bool? ShowModalWindow(System.Windows.Window window) => false;

        /// <summary>
        /// The host raises Idle itself when it has nothing to do. Here it fires only when RaiseIdle
        /// is called.
        /// </summary>
        public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);
    }
}
