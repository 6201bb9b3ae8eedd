// Stand-in for the Plant 3D host's project and data-link API (Autodesk.ProcessPower.*): a project
// with its drawing files, a data links manager that keeps each linked object's properties in
// memory, and the tables of its project database. There is no Plant project unless one is set.
// Not the host's code.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.ProcessPower.DataObjects;
using Autodesk.ProcessPower.ProjectManager;

namespace Autodesk.ProcessPower.DataObjects
{
    /// <summary>
    /// Keeps each linked object's properties in memory by ObjectId, with row ids assigned in the
    /// order of first SetProperties starting at 1, so an unlinked id gets row 0; there is no
    /// project until PlantApplication.CurrentProject is set.
    /// </summary>
    public class PnPColumn
    {
        public PnPColumn(string name) { Name = name; }
        public string Name { get; }
    }

    public class PnPTable
    {
        public PnPTable(string name) { Name = name; }
        public string Name { get; }
        public List<PnPColumn> AllColumns { get; } = new List<PnPColumn>();
        public StringCollection DerivedTables { get; } = new StringCollection();
    }

    public class PnPTableCollection
    {
        private readonly Dictionary<string, PnPTable> _tables = new Dictionary<string, PnPTable>();
        public PnPTable this[string name] => _tables.TryGetValue(name, out PnPTable t) ? t : null;
        public void Add(PnPTable table) => _tables[table.Name] = table;
    }

    public class PnPDatabase
    {
        public PnPTableCollection Tables { get; } = new PnPTableCollection();
    }
}

namespace Autodesk.ProcessPower.DataLinks
{
    public class DataLinksManager
    {
        private readonly Dictionary<ObjectId, List<KeyValuePair<string, string>>> _links = new Dictionary<ObjectId, List<KeyValuePair<string, string>>>();
        private readonly List<ObjectId> _rows = new List<ObjectId>();
        private readonly PnPDatabase _database = new PnPDatabase();

        public PnPDatabase GetPnPDatabase() => _database;

        public void SetProperties(ObjectId id, List<KeyValuePair<string, string>> properties)
        {
            if (!_links.ContainsKey(id)) _rows.Add(id);
            _links[id] = properties;
        }

        public bool HasLinks(ObjectId id) => _links.ContainsKey(id);

        public int FindAcPpRowId(ObjectId id) => _rows.IndexOf(id) + 1;

        /// <summary>
        /// includeHidden is ignored and every stored pair comes back, whereas the host leaves out
        /// hidden properties unless it is true.
        /// </summary>
        public List<KeyValuePair<string, string>> GetAllProperties(ObjectId id, bool includeHidden) =>
            new List<KeyValuePair<string, string>>(_links[id]);

        public List<KeyValuePair<string, string>> GetAllProperties(int rowId, bool includeHidden) =>
            GetAllProperties(_rows[rowId - 1], includeHidden);

        public StringCollection GetProperties(ObjectId id, StringCollection names, bool includeHidden)
        {
            StringCollection values = new StringCollection();
            foreach (string name in names)
                values.Add(_links[id].FirstOrDefault(p => p.Key == name).Value ?? "");
            return values;
        }
    }
}

namespace Autodesk.ProcessPower.ProjectManager
{
    public class PnPProjectFile
    {
        public string Name { get; set; }
        public string AbsoluteFileName { get; set; }

        public string ResolveFileName(ref bool resolved)
        {
            resolved = File.Exists(AbsoluteFileName);
            return resolved ? Path.GetFullPath(AbsoluteFileName) : "";
        }
    }

    public class PnPProjectDrawing : PnPProjectFile { }

    public class PlantProject
    {
        public string ProjectFolderPath { get; set; }
        public Dictionary<string, Project> ProjectParts { get; } = new Dictionary<string, Project>();
    }

    public class Project
    {
        public PlantProject OwnerPlantProject { get; set; }
        public List<PnPProjectFile> ProjectFiles { get; } = new List<PnPProjectFile>();
        public DataLinks.DataLinksManager DataLinksManager { get; } = new DataLinks.DataLinksManager();
    }

    public static class PnPProjectUtils
    {
        public static Project GetProjectPartForCurrentDocument() =>
            PlantInstance.PlantApplication.CurrentProject?.ProjectParts["Piping"];
    }
}

namespace Autodesk.ProcessPower.PlantInstance
{
    public class PnP3dProjectEnvironment
    {
        public PnP3dProjectEnvironment(Project project) { Project = project; }
        public Project Project { get; }
    }

    public static class PlantApplication
    {
        public static PlantProject CurrentProject { get; set; }

        public static PnP3dProjectEnvironment ProjectPart(string name) => new PnP3dProjectEnvironment(CurrentProject.ProjectParts[name]);
    }
}

namespace Autodesk.ProcessPower.PnP3dObjects
{
    public class Part : Entity { }
    public class Pipe : Part { }
    public class InlineAsset : Part { }
    public class Equipment : Part { }
    public class Support : Part { }
}
