// Stand-in for the AutoCAD host's runtime API (Autodesk.AutoCAD.Runtime): the plug-in
// attributes, the extension-application interface and the module linker. Not the host's code.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>
    /// The attributes and interface only hold their arguments; nothing here registers commands or
    /// calls Initialize or Terminate.
    /// </summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [Flags]
    public enum CommandFlags { Modal = 0, Transparent = 1, UsePickSet = 2, Redraw = 4, NoPaperSpace = 8, Session = 0x200000 }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public CommandMethodAttribute(string globalName, CommandFlags flags) : this(globalName) { Flags = flags; }
        public CommandMethodAttribute(string groupName, string globalName, CommandFlags flags) : this(globalName, flags) { GroupName = groupName; }
        public CommandMethodAttribute(string groupName, string globalName, string localizedNameId, CommandFlags flags) : this(groupName, globalName, flags) { LocalizedNameId = localizedNameId; }
        public string GroupName { get; }
        public string GlobalName { get; }
        public string LocalizedNameId { get; }
        public CommandFlags Flags { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    /// <summary>Keeps the names of the modules that were loaded in this session.</summary>
    public class DynamicLinker
    {
        private readonly HashSet<string> _modules = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public bool IsModuleLoaded(string name) => _modules.Contains(name);
        /// <summary>
        /// Only the file name is recorded, after backslashes become slashes so that a full path
        /// ending in a.dll gives a.dll; no module is loaded, unlike the host.
        /// </summary>
        public void LoadModule(string fileName, bool printit, bool loadasextension) => _modules.Add(System.IO.Path.GetFileName(fileName.Replace('\\', '/')));
    }

    public static class SystemObjects
    {
        public static DynamicLinker DynamicLinker { get; } = new DynamicLinker();
    }

    public class RXObject : IDisposable
    {
        public static RXClass GetClass(Type type) => new RXClass(type == typeof(DatabaseServices.Solid3d) ? "AcDb3dSolid" : "AcDb" + type.Name, type);
        public virtual void Dispose() { }
    }

    public class RXClass : RXObject
    {
        internal RXClass(string name, Type type) { Name = name; Type = type; }
        internal Type Type { get; }
        public string Name { get; }
        /// <summary>
        /// DxfName strips AcDb and uppercases the rest, so Polyline gives POLYLINE, where the
        /// host's AcDbPolyline reports LWPOLYLINE.
        /// </summary>
        public string DxfName => Name.Replace("AcDb", "").ToUpperInvariant();
        public bool IsDerivedFrom(RXClass other) => other.Type.IsAssignableFrom(Type);
    }

    public enum ErrorStatus { OK = 0, NotApplicable = 3, InvalidInput = 5, KeyNotFound = 24, NullObjectId = 62, WasErased = 84 }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : base(status.ToString()) { ErrorStatus = status; }
        public ErrorStatus ErrorStatus { get; }
    }
}
