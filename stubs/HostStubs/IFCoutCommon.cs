// Stand-in for the IFC writer library that the plug-ins hand their geometry to (IFCoutCommon).
// The real writer turns each part's geometry into IFC entities; this one writes an IFC file with
// its header and one building element proxy per part, keeps texts untranslated and reports no
// errors anywhere. Not the library's code.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace IFCoutCommon
{
    public enum IFCVersion { IFC2x2, IFC2x3, IFC4 }

    public enum ExportedPropertyMode { None, Standard, Tabbed, PerIFCEntity, LikePer, ExportCustomProp, NoAdderIFCOut }

    /// <summary>The base of the parts that the plug-ins hand to the writer.</summary>
    public class BrepSimpleClone { }

    public class PointXYZ
    {
        public PointXYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>A grid axis: its end points and its label.</summary>
    public class Feature
    {
        public PointXYZ StartPt { get; set; }
        public PointXYZ EndPt { get; set; }
        public string Tag1 { get; set; } = "";
    }

    public class PropData
    {
        public string ClassName { get; set; } = "";
        public string Property { get; set; } = "";
        public string ModifiedProperty { get; set; } = "";
    }

    public class CustomizedProps
    {
        public string Name { get; set; } = "";
        public string OrignalName { get; set; } = "";
        public List<PropData> _PropData { get; set; } = new List<PropData>();
    }

    public class EntryPoint
    {
        private readonly string _filePath;
        private readonly IFCVersion _version;
        private readonly List<BrepSimpleClone> _models = new List<BrepSimpleClone>();

        public EntryPoint() { }

        public EntryPoint(int mode, string filePath, IFCVersion version, bool showColor)
        {
            _filePath = filePath;
            _version = version;
        }

        public EntryPoint(int mode, string filePath, IFCVersion version, bool showColor, string project, string building, string storey)
            : this(mode, filePath, version, showColor) { }

        public ExportedPropertyMode PropertyMode { get; private set; }
        public List<CustomizedProps> CustomProps { get; private set; } = new List<CustomizedProps>();

        public void ReduceFileSize(bool reduce) { }
        public void SetNumOFEntities(int count) { }
        public void SetExportLayer(bool exportLayer) { }
        public void SetExportedPropertyMode(ExportedPropertyMode mode) => PropertyMode = mode;
        public void SetExportWithValueOnly(bool valueOnly) { }
        public void SetGroupTabName(string name) { }
        public void SetcustomProps(List<CustomizedProps> props) => CustomProps = props;
        public void SetComponentSpecific(bool componentSpecific) { }
        public List<Feature> GridAxes { get; } = new List<Feature>();
        public void SetFeatures(List<Feature> first, List<Feature> second) { GridAxes.AddRange(first); GridAxes.AddRange(second); }
        public void SetLanguage() { }
        public string Translate(string s) => s;
        public void ReportError(string product, string message) { }

        public void GenerateIFCModel(BrepSimpleClone model, bool isQuazi) => _models.Add(model);

        public int Count() => _models.Count;

        /// <summary>Writes the file; false when there is no file path.</summary>
        public bool CreateTheIFCFile()
        {
            if (string.IsNullOrEmpty(_filePath)) return false;
            string schema = _version == IFCVersion.IFC4 ? "IFC4" : _version == IFCVersion.IFC2x3 ? "IFC2X3" : "IFC2X2_FINAL";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ISO-10303-21;");
            sb.AppendLine("HEADER;");
            sb.AppendLine("FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');");
            sb.AppendLine("FILE_NAME('" + Path.GetFileName(_filePath) + "','',(''),(''),'','','');");
            sb.AppendLine("FILE_SCHEMA(('" + schema + "'));");
            sb.AppendLine("ENDSEC;");
            sb.AppendLine("DATA;");
            for (int i = 0; i < _models.Count; i++)
                sb.AppendLine("#" + (i + 1) + "=IFCBUILDINGELEMENTPROXY('" + System.Guid.NewGuid().ToString("N").Substring(0, 22) + "',$,'" + (i + 1) + "',$,$,$,$,$,$);");
            sb.AppendLine("ENDSEC;");
            sb.AppendLine("END-ISO-10303-21;");
            File.WriteAllText(_filePath, sb.ToString());
            return true;
        }
    }
}
