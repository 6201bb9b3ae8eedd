// Stand-in for the AutoCAD host's drawing database (Autodesk.AutoCAD.DatabaseServices): an
// in-memory database of objects addressed by ObjectId, read and written through transactions,
// with a block table whose model space holds the entities. Not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId
    {
        internal ObjectId(Database database, long handle) { Database = database; Handle = new Handle(handle); }
        public static ObjectId Null => default;
        public Database Database { get; }
        public Handle Handle { get; }
        public bool IsNull => Database == null;
        public bool IsValid => !IsNull && Database.Objects.ContainsKey(Handle.Value);
        public bool IsErased => IsValid && Database.Objects[Handle.Value].IsErased;
        public bool IsEffectivelyErased => IsErased;
        public bool IsWellBehaved => IsValid;
        public bool IsResident => IsValid;
        /// <summary>The id as the pointer that Advance Steel ids are made from: its handle here.</summary>
        public IntPtr OldIdPtr => new IntPtr(Handle.Value);
        /// <summary>
        /// Builds the id against the active document's database, or with a null database when none
        /// is active, so the same pointer maps to a handle in whichever drawing is current.
        /// AutoCAD's constructor wraps the native id itself.
        /// </summary>
        public ObjectId(IntPtr oldIdPtr) : this(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database, oldIdPtr.ToInt64()) { }
        public RXClass ObjectClass => IsValid ? Database.Objects[Handle.Value].GetRXClass() : null;
        /// <summary>
        /// Ignores mode and needs no open transaction, whereas AutoCAD opens through the top
        /// transaction and throws when none is active.
        /// </summary>
        public DBObject GetObject(OpenMode mode) => Database.Objects[Handle.Value];
        public static bool operator ==(ObjectId a, ObjectId b) => a.Database == b.Database && a.Handle.Value == b.Handle.Value;
        public static bool operator !=(ObjectId a, ObjectId b) => !(a == b);
        public override bool Equals(object o) => o is ObjectId id && id == this;
        public override int GetHashCode() => Handle.Value.GetHashCode();
        public override string ToString() => "(" + Handle.Value + ")";
    }

    public class ObjectIdCollection : List<ObjectId>
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) : base(ids) { }
    }

    public class DBObjectCollection : List<DBObject> { }

    public class DBObject : RXObject
    {
        public ObjectId ObjectId { get; internal set; }
        public ObjectId OwnerId { get; internal set; }
        public Database Database => ObjectId.Database;
        public Handle Handle => ObjectId.Handle;
        public bool IsErased { get; private set; }
        public bool IsWriteEnabled { get; internal set; }
        public ResultBuffer XData { get; set; }
        public void Erase() => IsErased = true;
        public void UpgradeOpen() => IsWriteEnabled = true;
        public void DowngradeOpen() => IsWriteEnabled = false;

        /// <summary>The host's class name, "AcDb" and the type's name unless a class says otherwise.</summary>
        protected virtual string ClassName => "AcDb" + GetType().Name;
        internal RXClass GetRXClass() => new RXClass(ClassName, GetType());

        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            if (XData == null) return null;
            var values = XData.AsArray();
            int start = Array.FindIndex(values, v => v.TypeCode == (short)DxfCode.ExtendedDataRegAppName && (string)v.Value == applicationName);
            if (start < 0) return null;
            int end = Array.FindIndex(values, start + 1, v => v.TypeCode == (short)DxfCode.ExtendedDataRegAppName);
            return new ResultBuffer(values.Skip(start).Take((end < 0 ? values.Length : end) - start).ToArray());
        }
    }

    public class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public ObjectId Id => ObjectId;
        public ObjectId LayerId => Database?.GetLayerId(Layer) ?? ObjectId.Null;
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public int ColorIndex { get => Color.ColorIndex; set => Color = Color.FromColorIndex(ColorMethod.ByAci, (short)value); }
        public string Material { get; set; } = "ByLayer";
        public ObjectId BlockId => OwnerId;
        public bool Visible { get; set; } = true;
        /// <summary>
        /// Every entity type without its own override reports a zero-size box at the origin here,
        /// while AutoCAD computes the box from the geometry.
        /// </summary>
        public virtual Extents3d GeometricExtents => new Extents3d(Point3d.Origin, Point3d.Origin);
        /// <summary>
        /// TransformBy and Explode do nothing in the base class here, unlike AutoCAD, which moves
        /// the entity or breaks it up.
        /// </summary>
        public virtual void TransformBy(Matrix3d transform) { }
        public virtual void Explode(DBObjectCollection entitySet) { }
    }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; }
        public Point3d MaxPoint { get; }
    }

    public abstract class Curve : Entity
    {
        public virtual Point3d StartPoint { get; set; }
        public virtual Point3d EndPoint { get; set; }
        public override Extents3d GeometricExtents => new Extents3d(
            new Point3d(Math.Min(StartPoint.X, EndPoint.X), Math.Min(StartPoint.Y, EndPoint.Y), Math.Min(StartPoint.Z, EndPoint.Z)),
            new Point3d(Math.Max(StartPoint.X, EndPoint.X), Math.Max(StartPoint.Y, EndPoint.Y), Math.Max(StartPoint.Z, EndPoint.Z)));
    }

    public class Line : Curve
    {
        public Line() { }
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public double Length => StartPoint.DistanceTo(EndPoint);
        public override void TransformBy(Matrix3d m) { StartPoint = StartPoint.TransformBy(m); EndPoint = EndPoint.TransformBy(m); }
    }

    public class Circle : Curve
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    }

    public class Arc : Curve
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    }

    public class Ellipse : Curve
    {
        public Point3d Center { get; set; }
        public Vector3d MajorAxis { get; set; }
        public double RadiusRatio { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    }

    public class Polyline : Curve
    {
        private readonly List<Point3d> _vertices = new List<Point3d>();
        public int NumberOfVertices => _vertices.Count;
        public bool Closed { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        /// <summary>
        /// Bulge and widths are ignored and the vertex is stored with z set to 0, so arc segments
        /// become straight ones. AutoCAD keeps the bulge and widths.
        /// </summary>
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth) => _vertices.Insert(index, new Point3d(pt.X, pt.Y, 0));
        public Point3d GetPoint3dAt(int index) => _vertices[index];
    }

    public class Polyline3d : Curve { }

    public class DBPoint : Entity
    {
        public Point3d Position { get; set; }
    }

    /// <summary>A box or a frustum about the origin (as the host makes them), moved by its transform.</summary>
    public class Solid3d : Entity
    {
        protected override string ClassName => "AcDb3dSolid";
        public bool IsBox { get; private set; }
        /// <summary>The box's lengths along x, y and z, or the frustum's height.</summary>
        public double[] Lengths { get; private set; } = new double[0];
        public double BottomRadius { get; private set; }
        public double TopRadius { get; private set; }
        public Matrix3d Transform { get; private set; } = Matrix3d.Identity;

        public void CreateBox(double lengthAlongX, double lengthAlongY, double lengthAlongZ)
        {
            IsBox = true;
            Lengths = new[] { lengthAlongX, lengthAlongY, lengthAlongZ };
            Transform = Matrix3d.Identity;
        }

        /// <summary>
        /// yRadius is ignored, so the base is always circular with xRadius, whereas AutoCAD uses it
        /// for an elliptical base.
        /// </summary>
        public void CreateFrustum(double height, double xRadius, double yRadius, double topXRadius)
        {
            IsBox = false;
            Lengths = new[] { height };
            BottomRadius = xRadius;
            TopRadius = topXRadius;
            Transform = Matrix3d.Identity;
        }

        public override void TransformBy(Matrix3d transform) => Transform = transform * Transform;
    }

    public class Dimension : Entity { }

    public class Face : Entity { }

    public class Body : Entity { }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }
        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; set; }
        public string Name => ((BlockTableRecord)BlockTableRecord.GetObject(OpenMode.ForRead)).Name;
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Rotation { get; set; }
        /// <summary>
        /// Only the Position displacement is used: Rotation, Normal and scale are left out, unlike
        /// AutoCAD, whose block transform includes them.
        /// </summary>
        public Matrix3d BlockTransform => Matrix3d.Displacement(Position.GetAsVector());
        public override void TransformBy(Matrix3d m) => Position = Position.TransformBy(m);
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public static string ModelSpace => "*Model_Space";
        public static string PaperSpace => "*Paper_Space";
        internal readonly List<ObjectId> Entities = new List<ObjectId>();
        public bool IsLayout => Name.StartsWith("*");
        public bool IsFromExternalReference { get; set; }
        public string PathName { get; set; } = "";

        public ObjectId AppendEntity(Entity entity)
        {
            Database.Add(entity, ObjectId);
            Entities.Add(entity.ObjectId);
            return entity.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
    }

    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        internal readonly Dictionary<string, ObjectId> Records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public bool Has(string name) => Records.ContainsKey(name);
        public ObjectId this[string name] => Records.TryGetValue(name, out var id) ? id : throw new Runtime.Exception(ErrorStatus.KeyNotFound);

        /// <summary>
        /// A name already present is silently repointed to the new record, whereas AutoCAD refuses
        /// a duplicate name with an exception.
        /// </summary>
        public ObjectId Add(SymbolTableRecord record)
        {
            Database.Add(record, ObjectId);
            Records[record.Name] = record.ObjectId;
            return record.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() => Records.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockTable : SymbolTable { }

    public class LayerTable : SymbolTable { }

    public enum DxfCode { Start = 0, Text = 1, LayerName = 8, ExtendedDataRegAppName = 1001, ExtendedDataAsciiString = 1000, ExtendedDataReal = 1040, ExtendedDataInteger32 = 1071 }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        private readonly List<TypedValue> _values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { _values.AddRange(values); }
        public void Add(TypedValue value) => _values.Add(value);
        public TypedValue[] AsArray() => _values.ToArray();
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(_values);
        IEnumerator<TypedValue> IEnumerable<TypedValue>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public class ResultBufferEnumerator : IEnumerator<TypedValue>
    {
        private readonly List<TypedValue> _values;
        private int _index = -1;
        internal ResultBufferEnumerator(List<TypedValue> values) { _values = values; }
        public TypedValue Current => _values[_index];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++_index < _values.Count;
        public void Reset() => _index = -1;
        public void Dispose() { }
    }

    public class Transaction : IDisposable
    {
        private readonly TransactionManager _manager;
        internal Transaction(TransactionManager manager) { _manager = manager; }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (id.IsNull) throw new Runtime.Exception(ErrorStatus.NullObjectId);
            var obj = id.Database.Objects[id.Handle.Value];
            if (obj.IsErased && !openErased) throw new Runtime.Exception(ErrorStatus.WasErased);
            obj.IsWriteEnabled = mode == OpenMode.ForWrite;
            return obj;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        /// <summary>
        /// Abort rolls nothing back here, since GetObject hands out the stored object itself and
        /// changes take effect at once. In AutoCAD, Abort, or disposing without Commit, undoes the
        /// transaction's changes.
        /// </summary>
        public void Abort() { }
        public void Dispose() => _manager.Close(this);
    }

    public class TransactionManager
    {
        private readonly Stack<Transaction> _open = new Stack<Transaction>();
        public Transaction TopTransaction => _open.Count > 0 ? _open.Peek() : null;
        public int NumberOfActiveTransactions => _open.Count;

        public Transaction StartTransaction()
        {
            var t = new Transaction(this);
            _open.Push(t);
            return t;
        }

        /// <summary>
        /// Gives an ordinary transaction that is pushed and becomes TopTransaction, unlike AutoCAD,
        /// where open-close transactions are not part of that stack.
        /// </summary>
        public Transaction StartOpenCloseTransaction() => StartTransaction();

        /// <summary>
        /// With no open transaction a throwaway one is used here, whereas AutoCAD throws when no
        /// transaction is active.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer) =>
            (TopTransaction ?? new Transaction(this)).GetObject(id, mode, openErased, forceOpenOnLockedLayer);

        internal void Close(Transaction t)
        {
            if (_open.Count > 0 && _open.Peek() == t) _open.Pop();
        }
    }

    public class Database : IDisposable
    {
        internal readonly Dictionary<long, DBObject> Objects = new Dictionary<long, DBObject>();
        private long _nextHandle = 1;

        /// <summary>A new drawing: a block table with model and paper space, and a layer table with layer 0.</summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            // Both constructor arguments are ignored, so the default tables are built even when
            // buildDefaultDrawing is false. In AutoCAD that gives an empty database meant to be
            // filled by reading a file.
            BlockTableId = Add(new BlockTable(), ObjectId.Null);
            LayerTableId = Add(new LayerTable(), ObjectId.Null);
            var blocks = (BlockTable)BlockTableId.GetObject(OpenMode.ForWrite);
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            ((LayerTable)LayerTableId.GetObject(OpenMode.ForWrite)).Add(new LayerTableRecord { Name = "0" });
            CurrentSpaceId = blocks[BlockTableRecord.ModelSpace];
        }

        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId CurrentSpaceId { get; set; }
        public string Filename { get; set; } = "";
        public string OriginalFileName => Filename;
        public int Insunits { get; set; } = 4;
        public int ApproxNumObjects => Objects.Count;
        public TransactionManager TransactionManager { get; } = new TransactionManager();
        public LayerStateManager LayerStateManager { get; } = new LayerStateManager();

        internal ObjectId Add(DBObject obj, ObjectId owner)
        {
            obj.ObjectId = new ObjectId(this, _nextHandle++);
            obj.OwnerId = owner;
            Objects[obj.ObjectId.Handle.Value] = obj;
            return obj.ObjectId;
        }

        internal ObjectId GetLayerId(string name)
        {
            var layers = (LayerTable)LayerTableId.GetObject(OpenMode.ForRead);
            return layers.Has(name) ? layers[name] : ObjectId.Null;
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int reserved) =>
            Objects.ContainsKey(handle.Value) ? Objects[handle.Value].ObjectId : ObjectId.Null;

        public XrefGraph GetHostDwgXrefGraph(bool includeGhosts) => new XrefGraph(this);

        public void Dispose() { }
    }

    public class LayerStateManager
    {
        private readonly HashSet<string> _states = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public bool HasLayerState(string name) => _states.Contains(name);
        public void SaveLayerState(string name, LayerStateMasks mask, ObjectId viewport) => _states.Add(name);
        /// <summary>
        /// Restores nothing, whereas AutoCAD applies the saved layer properties.
        /// </summary>
        public void RestoreLayerState(string name, ObjectId viewport, int restoreFlags, LayerStateMasks mask) { }
        public void DeleteLayerState(string name) => _states.Remove(name);

        /// <summary>Writes the state's name to fileName; ImportLayerState reads it back.</summary>
        public void ExportLayerState(string name, string fileName)
        {
            if (!HasLayerState(name)) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            System.IO.File.WriteAllText(fileName, name);
        }

        public void ImportLayerState(string fileName)
        {
            if (!System.IO.File.Exists(fileName)) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            _states.Add(System.IO.File.ReadAllText(fileName));
        }
    }

    [Flags]
    public enum LayerStateMasks { None = 0, On = 1, Frozen = 2, Locked = 4, Color = 32 }

    public class GraphNode
    {
        internal readonly List<GraphNode> Children = new List<GraphNode>();
        public int NumOut => Children.Count;
        public GraphNode Out(int index) => Children[index];
    }

    public class XrefGraphNode : GraphNode
    {
        internal XrefGraphNode(string name, Database database) { Name = name; Database = database; }
        public string Name { get; }
        public Database Database { get; }
        public ObjectId BlockTableRecordId { get; internal set; }
        public XrefStatus XrefStatus { get; internal set; } = XrefStatus.Resolved;
    }

    public enum XrefStatus { NotAnXref = 0, Resolved = 1, Unloaded = 2, Unreferenced = 3, FileNotFound = 4, Unresolved = 5 }

    /// <summary>The host drawing as node 0, then one node per external reference block.</summary>
    public class XrefGraph
    {
        private readonly List<XrefGraphNode> _nodes = new List<XrefGraphNode>();

        internal XrefGraph(Database host)
        {
            _nodes.Add(new XrefGraphNode(host.Filename, host));
            foreach (var id in (BlockTable)host.BlockTableId.GetObject(OpenMode.ForRead))
                if (id.GetObject(OpenMode.ForRead) is BlockTableRecord btr && btr.IsFromExternalReference)
                    _nodes.Add(new XrefGraphNode(btr.Name, host) { BlockTableRecordId = id });
            HostDrawing.Children.AddRange(_nodes.Skip(1));
        }

        public int NumNodes => _nodes.Count;
        public XrefGraphNode HostDrawing => _nodes[0];
        public XrefGraphNode GetXrefNode(int index) => _nodes[index];
        public XrefGraphNode GetXrefNode(ObjectId blockTableRecordId) => _nodes.FirstOrDefault(n => n.BlockTableRecordId == blockTableRecordId);
        public GraphNode RootNode => HostDrawing;
    }
}
