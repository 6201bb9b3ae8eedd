// Stand-in for the AutoCAD host's editor (Autodesk.AutoCAD.EditorInput): the command line that
// collects written messages, and selections over the active document's model space. Not the
// host's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None = 5000, OK = 5100, Keyword = -5005, Error = -5001, Cancel = -5002 }

    public class SelectedObject
    {
        public SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public class SelectionSet : IEnumerable<SelectedObject>
    {
        private readonly List<SelectedObject> _items;
        internal SelectionSet(IEnumerable<ObjectId> ids) { _items = ids.Select(id => new SelectedObject(id)).ToList(); }
        public int Count => _items.Count;
        public SelectedObject this[int index] => _items[index];
        public ObjectId[] GetObjectIds() => _items.Select(o => o.ObjectId).ToArray();
        public IEnumerator<SelectedObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult = null) { Status = status; StringResult = stringResult; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptKeywordOptions
    {
        public PromptKeywordOptions(string message) { Message = message; }
        public string Message { get; set; }
        public List<string> Keywords { get; } = new List<string>();
        public bool AllowNone { get; set; }
    }

    public class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(SelectionSet value) : base(value == null || value.Count == 0 ? PromptStatus.Error : PromptStatus.OK) { Value = value; }
        public SelectionSet Value { get; }
    }

    public class PromptPointOptions
    {
        public PromptPointOptions(string message) { Message = message; }
        public string Message { get; set; }
        public bool AllowNone { get; set; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value) : base(status) { Value = value; }
        public Point3d Value { get; }
    }

    public class Editor
    {
        private readonly Document _document;
        internal Editor(Document document) { _document = document; }

        /// <summary>All that was written to the command line.</summary>
        public StringBuilder Output { get; } = new StringBuilder();

        /// <summary>The entities that the user picks at the next GetSelection; empty means the pick is cancelled.</summary>
        public List<ObjectId> PickedObjects { get; } = new List<ObjectId>();

        /// <summary>The point the user picks at the next GetPoint; none means the pick is cancelled.</summary>
        public Point3d? PickedPoint { get; set; }

        /// <summary>What the user types at the next keyword prompt; none, or a word not offered, cancels it.</summary>
        public string TypedKeyword { get; set; }

        public void WriteMessage(string message) => Output.Append(message);
        public void WriteMessage(string format, params object[] args) => Output.Append(string.Format(format, args));

        public PromptSelectionResult SelectAll()
        {
            var db = _document.Database;
            var space = (BlockTableRecord)db.CurrentSpaceId.GetObject(OpenMode.ForRead);
            return new PromptSelectionResult(new SelectionSet(space.Where(id => !id.IsErased)));
        }

        public PromptSelectionResult GetSelection() => new PromptSelectionResult(new SelectionSet(PickedObjects));

        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            WriteMessage("\n" + options.Message + " [" + string.Join("/", options.Keywords) + "]");
            string word = options.Keywords.Find(k => k.Equals(TypedKeyword, System.StringComparison.OrdinalIgnoreCase));
            // AllowNone is ignored: a missing or unoffered keyword always gives Cancel, whereas
            // AutoCAD returns None for an empty reply when AllowNone is set.
            return word != null ? new PromptResult(PromptStatus.OK, word) : new PromptResult(PromptStatus.Cancel);
        }

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            WriteMessage("\n" + options.Message);
            // AllowNone is ignored here too: with no PickedPoint the result is Cancel, whereas
            // AutoCAD returns None for an empty reply when AllowNone is set.
            return PickedPoint.HasValue ? new PromptPointResult(PromptStatus.OK, PickedPoint.Value) : new PromptPointResult(PromptStatus.Cancel, Point3d.Origin);
        }
    }
}
