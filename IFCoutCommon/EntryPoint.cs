/*
 * The IFC writer that both plug-ins hand their parts to. EntryPoint takes the export settings and
 * one EllaVio.Models.BrepSimpleClone per part, and CreateTheIFCFile writes them as an ISO-10303-21
 * file in the chosen schema: project, site, building and storey, owner history, millimetre units,
 * each part as an IfcBuildingElementProxy with its geometry, colour, layer and property sets, and
 * the grid axes as an IfcGrid. Planes become the faces of a faceted brep, with their inner loops as
 * inner bounds; each tessellation becomes a faceted brep; spheres, cylinders and cones become CSG
 * solids, and those marked as voids become openings in their part.
 * Not written: half cylinders, tori, eccentric reducers, curves, NURBS surfaces, the grouped
 * planes of _Multiplanes and texts.
 * It also translates the plug-ins' texts: SetLanguage offers the languages whose translation file
 * (LANGUAGE.lang, one "text=translation" a line) lies beside the plug-in, and stores the choice
 * for later sessions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Part = EllaVio.Models.BrepSimpleClone;

namespace IFCoutCommon
{
    /// <summary>
    /// CreateTheIFCFile writes IFC4 as "IFC4", IFC2x3 as "IFC2X3" and IFC2x2 as "IFC2X2_FINAL";
    /// with IFC4, openings and the grid also get one more trailing "$" attribute.
    /// </summary>
    public enum IFCVersion { IFC2x2, IFC2x3, IFC4 }

    /// <summary>
    /// WriteProperties writes nothing for None and NoAdderIFCOut, one property set per tab for
    /// Tabbed and ExportCustomProp, and a single set of all part properties for every other value.
    /// </summary>
    public enum ExportedPropertyMode { None, Standard, Tabbed, PerIFCEntity, LikePer, ExportCustomProp, NoAdderIFCOut }

    /// <summary>The base of the parts that the plug-ins hand to the writer.</summary>
    public class BrepSimpleClone { }

    /// <summary>
    /// Read-only after construction; WriteGrid copies its coordinates into Point3d values.
    /// </summary>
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
        /// <summary>
        /// Both ends must be set: WriteGrid reads their coordinates and writes the axis as a
        /// two-point polyline labelled with Tag1.
        /// </summary>
        public PointXYZ StartPt { get; set; }
        public PointXYZ EndPt { get; set; }
        public string Tag1 { get; set; } = "";
    }

    /// <summary>
    /// Property is looked up by exact name in the part's PropNames; a non-empty ModifiedProperty
    /// replaces it as the name written to the file.
    /// </summary>
    public class PropData
    {
        public string ClassName { get; set; } = "";
        public string Property { get; set; } = "";
        public string ModifiedProperty { get; set; } = "";
    }

    /// <summary>
    /// Name becomes the property set name; OrignalName is compared with the part's class name when
    /// component-specific export is on.
    /// </summary>
    public class CustomizedProps
    {
        public string Name { get; set; } = "";
        public string OrignalName { get; set; } = "";
        public List<PropData> _PropData { get; set; } = new List<PropData>();
    }

    /// <summary>
    /// Expected order of use: construct with the file path, set the options, call SetNumOFEntities,
    /// hand in each part with GenerateIFCModel, then call CreateTheIFCFile. The property mode and
    /// tabs are captured per part, so they must be set before the parts they apply to.
    /// </summary>
    public class EntryPoint
    {
        /// <summary>
        /// The 64 digits of the IFC GlobalId encoding; Guid uses each six bits of the number as an
        /// index into it.
        /// </summary>
        private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";
        /// <summary>Where the chosen language is stored between sessions ("en" for English).</summary>
        private const string LanguageKey = @"HKEY_CURRENT_USER\SOFTWARE\VELRENIA Software Solutions LLC\VELRENIALanguages\Settings\Language";
        /// <summary>
        /// Static, so one language serves every EntryPoint of the session; an empty value means
        /// none has been loaded yet.
        /// </summary>
        private static string _language = "";
        /// <summary>
        /// Maps a source text to its translation in the loaded language; empty for a language
        /// without a file.
        /// </summary>
        private static Dictionary<string, string> _translations = new Dictionary<string, string>();

        /// <summary>A part as handed in, with the property settings in force at that moment.</summary>
        private class HeldPart
        {
            public Part Model;
            /// <summary>
            /// Decided once in GenerateIFCModel; false keeps the geometry but drops the colour and
            /// every property set.
            /// </summary>
            public bool KeepColourAndData;
            public ExportedPropertyMode Mode;
            /// <summary>
            /// The list set by the latest SetcustomProps call at that moment; a later call with
            /// another list does not change parts already held.
            /// </summary>
            public List<CustomizedProps> Tabs;
        }

        /// <summary>
        /// 1 selects the other application name for the header, the application entity and the
        /// owner history; any other value writes the default name.
        /// </summary>
        private readonly int _mode;
        private readonly string _filePath;
        private readonly IFCVersion _version;
        private readonly bool _showColor;
        private readonly string _project = "", _building = "", _storey = "";
        /// <summary>
        /// Replaced by SetNumOFEntities, which discards any parts held before it.
        /// </summary>
        private List<HeldPart> _parts = new List<HeldPart>();
        private readonly List<Feature> _uAxes = new List<Feature>(), _vAxes = new List<Feature>();
        /// <summary>
        /// All false until their setters are called.
        /// </summary>
        private bool _reduceFileSize, _exportLayer, _valueOnly, _componentSpecific;
        private string _groupTabName = "";
        private ExportedPropertyMode _propertyMode = ExportedPropertyMode.Standard;
        private List<CustomizedProps> _customProps = new List<CustomizedProps>();

        /// <summary>
        /// The writing state below is created anew by each CreateTheIFCFile call, so a second call
        /// writes a complete file again with ids from 1.
        /// </summary>
        private StringBuilder _data;
        private int _lastId;
        /// <summary>
        /// Keyed by the full formatted point entity, so only points that are equal to twelve
        /// decimals are shared.
        /// </summary>
        private Dictionary<string, int> _sharedPoints;
        /// <summary>
        /// Set in WriteSpatialStructure and referenced by every later entity, which is why the
        /// spatial structure is written first.
        /// </summary>
        private int _ownerHistory, _context, _world;

        /// <summary>
        /// Leaves the file path null, so CreateTheIFCFile returns false; this form serves only
        /// translation and the choice of language.
        /// </summary>
        public EntryPoint() { }

        public EntryPoint(int mode, string filePath, IFCVersion version, bool showColor)
        {
            _mode = mode;
            _filePath = filePath;
            _version = version;
            _showColor = showColor;
        }

        public EntryPoint(int mode, string filePath, IFCVersion version, bool showColor, string project, string building, string storey)
            : this(mode, filePath, version, showColor)
        {
            // Null names become empty, and WriteSpatialStructure then writes "Project", "Building"
            // or "Storey" in their place.
            _project = project ?? "";
            _building = building ?? "";
            _storey = storey ?? "";
        }

        /// <summary>When set, equal points are written once and shared by every face that uses them.</summary>
        public void ReduceFileSize(bool reduce) { _reduceFileSize = reduce; }
        /// <summary>
        /// Sets only the capacity, at least 0; any parts handed in before are dropped, so this must
        /// be called before GenerateIFCModel.
        /// </summary>
        public void SetNumOFEntities(int count) { _parts = new List<HeldPart>(Math.Max(0, count)); }
        public void SetExportLayer(bool exportLayer) { _exportLayer = exportLayer; }
        public void SetExportedPropertyMode(ExportedPropertyMode mode) { _propertyMode = mode; }
        public void SetExportWithValueOnly(bool valueOnly) { _valueOnly = valueOnly; }
        public void SetGroupTabName(string name) { _groupTabName = name ?? ""; }
        public void SetcustomProps(List<CustomizedProps> props) { _customProps = props ?? new List<CustomizedProps>(); }
        public void SetComponentSpecific(bool componentSpecific) { _componentSpecific = componentSpecific; }

        public void SetFeatures(List<Feature> first, List<Feature> second)
        {
            // Appends to the axes already held, so calling twice keeps both sets; the first list
            // becomes the grid's U axes and the second its V axes.
            _uAxes.AddRange(first);
            _vAxes.AddRange(second);
        }

        /// <summary>
        /// Keeps the part with the property settings in force now. In the trial (isQuazi) only
        /// every second part keeps its colour and its data.
        /// </summary>
        public void GenerateIFCModel(BrepSimpleClone model, bool isQuazi)
        {
            // The count before adding decides: in the trial the first, third, fifth and later odd
            // parts keep colour and data, while the second, fourth and later even ones do not.
            _parts.Add(new HeldPart
            {
                Model = (Part)model,
                KeepColourAndData = !isQuazi || _parts.Count % 2 == 0,
                Mode = _propertyMode,
                Tabs = _customProps,
            });
        }

        public int Count() => _parts.Count;

        /// <summary>Asks on the command line for a language with a translation file beside the plug-in.</summary>
        public void SetLanguage()
        {
            // Needs an active document for its command line.
            Editor ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;
            PromptKeywordOptions options = new PromptKeywordOptions("\nLanguage");
            options.Keywords.Add("English");
            // Each LANGUAGE.lang file in the plug-in folder adds a keyword named LANGUAGE.
            options.Keywords.AddRange(Directory.GetFiles(PluginFolder(), "*.lang").Select(Path.GetFileNameWithoutExtension));
            PromptResult result = ed.GetKeywords(options);
            if (result.Status != PromptStatus.OK)
                return;
            LoadLanguage(result.StringResult);
            // English is stored as "en"; any other choice is stored under its own name and
            // reloaded by Translate in a later session.
            Microsoft.Win32.Registry.SetValue(LanguageKey, "Key", _language == "English" ? "en" : _language);
        }

        /// <summary>Reads the translations of LANGUAGE.lang beside the plug-in; none for English.</summary>
        private static void LoadLanguage(string language)
        {
            // _language is set even when no file is found, so Translate does not read the registry
            // again.
            _language = language;
            _translations = new Dictionary<string, string>();
            string file = Path.Combine(PluginFolder(), _language + ".lang");
            if (!File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                // Only the first "=" splits the line: "a=b=c" maps "a" to "b=c". Lines with no "="
                // or starting with one are skipped, and a repeated key keeps its last translation.
                int eq = line.IndexOf('=');
                if (eq > 0)
                    _translations[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }

        /// <summary>The translation of s in the chosen language, else s. With no choice made in this
        /// session, the stored language is loaded first.</summary>
        public string Translate(string s)
        {
            // Only the first call of a session reads the registry; with nothing stored, "en" is
            // loaded.
            if (_language == "")
            {
                string stored = Microsoft.Win32.Registry.GetValue(LanguageKey, "Key", "") as string;
                LoadLanguage(string.IsNullOrEmpty(stored) ? "en" : stored);
            }
            // A null text, or one with no translation, comes back unchanged.
            return s != null && _translations.TryGetValue(s, out string t) ? t : s;
        }

        public void ReportError(string product, string message)
        {
            // With no active document nothing is written.
            AcadApp.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + product + ": " + message);
        }

        private static string PluginFolder() => Path.GetDirectoryName(typeof(EntryPoint).Assembly.Location);

        /// <summary>Writes the file; false when it cannot be written.</summary>
        public bool CreateTheIFCFile()
        {
            // An empty or null path writes nothing.
            if (string.IsNullOrEmpty(_filePath))
                return false;
            try
            {
                // The state is reset, so entity ids start again at 1 and no point is shared with
                // an earlier file.
                _data = new StringBuilder();
                _lastId = 0;
                _sharedPoints = new Dictionary<string, int>();
                // The spatial structure comes first because it sets the owner history, context and
                // world placement that every part refers to.
                int storey = WriteSpatialStructure(out int storeyPlacement);
                List<int> contained = new List<int>();
                foreach (HeldPart part in _parts)
                    contained.Add(WritePart(part, storeyPlacement));
                // The grid is written only when at least one axis was given.
                if (_uAxes.Count + _vAxes.Count > 0)
                    contained.Add(WriteGrid(storeyPlacement));
                // One relation places every part and the grid in the storey.
                Add("IFCRELCONTAINEDINSPATIALSTRUCTURE(" + Guid() + "," + Ref(_ownerHistory) + ",$,$," + List(contained) + "," + Ref(storey) + ")");

                string schema = _version == IFCVersion.IFC4 ? "IFC4" : _version == IFCVersion.IFC2x3 ? "IFC2X3" : "IFC2X2_FINAL";
                // The header is built after the data, and the data is appended whole, so every
                // entity keeps the id that Add gave it.
                StringBuilder file = new StringBuilder();
                file.Append("ISO-10303-21;\nHEADER;\n");
                file.Append("FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');\n");
                // The time stamp is local time in ISO form, formatted with the invariant culture.
                file.Append("FILE_NAME(" + Str(Path.GetFileName(_filePath)) + ",'" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "',(''),(''),'IFCoutCommon','" + AppName() + "','');\n");
                file.Append("FILE_SCHEMA(('" + schema + "'));\nENDSEC;\nDATA;\n");
                file.Append(_data);
                file.Append("ENDSEC;\nEND-ISO-10303-21;\n");
                // Written as UTF-8 without a byte order mark; any exception while writing, such as
                // one from an invalid path, gives false.
                File.WriteAllText(_filePath, file.ToString(), new UTF8Encoding(false));
                return true;
            }
            catch
            {
                return false;
            }
        }

        private string AppName() => _mode == 1 ? "IFCout-AS" : "IFCout";

        private int WriteSpatialStructure(out int storeyPlacement)
        {
            // The person and organization are written with unset or empty fields, apart from the
            // organization name.
            int person = Add("IFCPERSON($,$,'',$,$,$,$,$)");
            int organization = Add("IFCORGANIZATION($,'IFCout',$,$,$)");
            int user = Add("IFCPERSONANDORGANIZATION(" + Ref(person) + "," + Ref(organization) + ",$)");
            int application = Add("IFCAPPLICATION(" + Ref(organization) + ",'1.0'," + Str(AppName()) + "," + Str(AppName()) + ")");
            // The creation date is the number of whole UTC seconds since 1970-01-01, which is how
            // IFC time stamps count.
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            _ownerHistory = Add("IFCOWNERHISTORY(" + Ref(user) + "," + Ref(application) + ",$,.ADDED.,$,$,$," + now + ")");

            // Lengths are in millimetres, areas and volumes in square and cubic metres, and angles
            // in radians.
            int units = Add("IFCUNITASSIGNMENT((" + Ref(Add("IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.)")) + ","
                + Ref(Add("IFCSIUNIT(*,.AREAUNIT.,$,.SQUARE_METRE.)")) + "," + Ref(Add("IFCSIUNIT(*,.VOLUMEUNIT.,$,.CUBIC_METRE.)")) + ","
                + Ref(Add("IFCSIUNIT(*,.PLANEANGLEUNIT.,$,.RADIAN.)")) + "))");
            // One axis placement at the origin with world Z and X is reused by every local
            // placement that follows.
            _world = Placement(Point3d.Origin, Vector3d.ZAxis, Vector3d.XAxis);
            // A 3D model context with precision 1.E-05, referenced by every shape representation.
            _context = Add("IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,1.E-05," + Ref(_world) + ",$)");
            int project = Add("IFCPROJECT(" + Guid() + "," + Ref(_ownerHistory) + "," + Str(Name(_project, "Project")) + ",$,$,$,$,(" + Ref(_context) + ")," + Ref(units) + ")");

            // The site, building and storey placements form a chain, each relative to the one
            // before and none with an offset.
            int sitePlacement = Add("IFCLOCALPLACEMENT($," + Ref(_world) + ")");
            int site = Add("IFCSITE(" + Guid() + "," + Ref(_ownerHistory) + ",'Site',$,$," + Ref(sitePlacement) + ",$,$,.ELEMENT.,$,$,$,$,$)");
            int buildingPlacement = Add("IFCLOCALPLACEMENT(" + Ref(sitePlacement) + "," + Ref(_world) + ")");
            int building = Add("IFCBUILDING(" + Guid() + "," + Ref(_ownerHistory) + "," + Str(Name(_building, "Building")) + ",$,$," + Ref(buildingPlacement) + ",$,$,.ELEMENT.,$,$,$)");
            storeyPlacement = Add("IFCLOCALPLACEMENT(" + Ref(buildingPlacement) + "," + Ref(_world) + ")");
            int storey = Add("IFCBUILDINGSTOREY(" + Guid() + "," + Ref(_ownerHistory) + "," + Str(Name(_storey, "Storey")) + ",$,$," + Ref(storeyPlacement) + ",$,$,.ELEMENT.,0.)");

            // The project contains the site, the site contains the building and the building
            // contains the storey.
            Add("IFCRELAGGREGATES(" + Guid() + "," + Ref(_ownerHistory) + ",$,$," + Ref(project) + ",(" + Ref(site) + "))");
            Add("IFCRELAGGREGATES(" + Guid() + "," + Ref(_ownerHistory) + ",$,$," + Ref(site) + ",(" + Ref(building) + "))");
            Add("IFCRELAGGREGATES(" + Guid() + "," + Ref(_ownerHistory) + ",$,$," + Ref(building) + ",(" + Ref(storey) + "))");
            return storey;
        }

        /// <summary>
        /// Empty and white-space names count as missing.
        /// </summary>
        private static string Name(string given, string fallback) => string.IsNullOrWhiteSpace(given) ? fallback : given;

        private int WritePart(HeldPart part, int storeyPlacement)
        {
            Part model = part.Model;
            // A part without data is written with an empty class name and with no properties or
            // layer.
            EllaVio.Models.Plant3DPartData data = model._plnt ?? new EllaVio.Models.Plant3DPartData();
            List<int> solids = new List<int>();
            List<int> voids = new List<int>();

            List<int> faces = new List<int>();
            // All planes of the part become faces of one closed shell; faces that Face rejects
            // with 0 are left out.
            foreach (EllaVio.Models.IFCFlatPlane plane in model._planes)
            {
                int face = Face(plane._points.Select(p => new Point3d(p.x, p.y, p.z)).ToList(),
                    plane._innerpoints.Select(loop => loop.Select(p => new Point3d(p.x, p.y, p.z)).ToList()));
                if (face != 0)
                    faces.Add(face);
            }
            if (faces.Count > 0)
                solids.Add(Add("IFCFACETEDBREP(" + Ref(Add("IFCCLOSEDSHELL(" + List(faces) + ")")) + ")"));
            // Each tessellation becomes its own brep, so one part can hold several solids.
            foreach (EllaVio.Models.IFCTessellate tessellation in model._tesselates)
            {
                List<int> facets = tessellation._AllPoints.Select(facet => Face(facet, Enumerable.Empty<List<Point3d>>())).Where(f => f != 0).ToList();
                if (facets.Count > 0)
                    solids.Add(Add("IFCFACETEDBREP(" + Ref(Add("IFCCLOSEDSHELL(" + List(facets) + ")")) + ")"));
            }
            // Void primitives are kept apart: they do not go into the body but become openings
            // once the element is written.
            foreach (EllaVio.Models.IFCSphere sphere in model._spheres)
                (sphere.bIsVoid ? voids : solids).Add(Csg("IFCSPHERE(" + Ref(Placement(sphere.Center, Vector3d.ZAxis, Vector3d.XAxis)) + "," + Real(sphere.Radius) + ")"));
            foreach (EllaVio.Models.IFCCylinder cylinder in model._cylinders)
            {
                // Placed at startPt with the axis towards endPt and the axis length as height; an
                // axis of zero length gives no solid.
                Vector3d axis = cylinder.endPt - cylinder.startPt;
                if (axis.Length > 0)
                    (cylinder.bIsVoid ? voids : solids).Add(Csg("IFCRIGHTCIRCULARCYLINDER(" + Ref(Placement(cylinder.startPt, axis.GetNormal(), Perpendicular(axis))) + "," + Real(axis.Length) + "," + Real(cylinder.Radius) + ")"));
            }
            foreach (EllaVio.Models.IFCCone cone in model._cones)
            {
                // The cone stands on BaseCenter with the distance to Apex as its height: base
                // (0,0,0) and apex (0,0,50) give height 50 along Z.
                Vector3d axis = cone.Apex - cone.BaseCenter;
                if (axis.Length > 0)
                    (cone.bIsVoid ? voids : solids).Add(Csg("IFCRIGHTCIRCULARCONE(" + Ref(Placement(cone.BaseCenter, axis.GetNormal(), Perpendicular(axis))) + "," + Real(axis.Length) + "," + Real(cone.Radius) + ")"));
            }

            string className = data.PnPClassName ?? "";
            // Each element gets its own placement under the storey, with no offset.
            int placement = Add("IFCLOCALPLACEMENT(" + Ref(storeyPlacement) + "," + Ref(_world) + ")");
            string shape = "$";
            // An element with no solid keeps "$" as its shape, so it is written with no geometry.
            if (solids.Count > 0)
            {
                int representation = Add("IFCSHAPEREPRESENTATION(" + Ref(_context) + ",'Body','SolidModel'," + List(solids) + ")");
                shape = Ref(Add("IFCPRODUCTDEFINITIONSHAPE($,$,(" + Ref(representation) + "))"));
                // Colour needs both the show-colour setting and a part that keeps its colour; the
                // layer needs the export-layer setting and a layer name.
                if (_showColor && part.KeepColourAndData)
                    Colour(solids, model.RED, model.GREEN, model.BLUE);
                if (_exportLayer && !string.IsNullOrEmpty(data.LayerName))
                    Add("IFCPRESENTATIONLAYERASSIGNMENT(" + Str(data.LayerName) + ",$,(" + Ref(representation) + "),$)");
            }
            // The class name is written both as the Name and as the ObjectType.
            int element = Add("IFCBUILDINGELEMENTPROXY(" + Guid() + "," + Ref(_ownerHistory) + "," + Str(className) + ",$," + Str(className) + "," + Ref(placement) + "," + shape + ",$,$)");

            // Each void gets its own opening, placed relative to the element, and a relation that
            // cuts it from that element.
            foreach (int item in voids)
            {
                int representation = Add("IFCSHAPEREPRESENTATION(" + Ref(_context) + ",'Body','SolidModel',(" + Ref(item) + "))");
                int opening = Add("IFCOPENINGELEMENT(" + Guid() + "," + Ref(_ownerHistory) + ",'Opening',$,$," + Ref(Add("IFCLOCALPLACEMENT(" + Ref(placement) + "," + Ref(_world) + ")")) + ","
                    + Ref(Add("IFCPRODUCTDEFINITIONSHAPE($,$,(" + Ref(representation) + "))")) + ",$" + (_version == IFCVersion.IFC4 ? ",$" : "") + ")");
                Add("IFCRELVOIDSELEMENT(" + Guid() + "," + Ref(_ownerHistory) + ",$,$," + Ref(element) + "," + Ref(opening) + ")");
            }

            // Trial parts that lose their data get no property sets.
            if (part.KeepColourAndData)
                WriteProperties(part, data, element);
            return element;
        }

        private void WriteProperties(HeldPart part, EllaVio.Models.Plant3DPartData data, int element)
        {
            ExportedPropertyMode mode = part.Mode;
            if (mode == ExportedPropertyMode.None || mode == ExportedPropertyMode.NoAdderIFCOut)
                return;
            if (mode == ExportedPropertyMode.Tabbed || mode == ExportedPropertyMode.ExportCustomProp)
            {
                foreach (CustomizedProps tab in part.Tabs)
                {
                    // With component-specific export, a tab applies only when its OrignalName
                    // equals the class name exactly, case included.
                    if (_componentSpecific && !tab.OrignalName.Equals(data.PnPClassName))
                        continue;
                    List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
                    foreach (PropData property in tab._PropData)
                    {
                        // IndexOf takes the first matching name; a property that is not found, or
                        // that has no value at that index, is written with an empty value.
                        int index = data.PropNames.IndexOf(property.Property);
                        string value = index >= 0 && index < data.PropValues.Count ? data.PropValues[index] : "";
                        string name = string.IsNullOrEmpty(property.ModifiedProperty) ? property.Property : property.ModifiedProperty;
                        values.Add(new KeyValuePair<string, string>(name, value));
                    }
                    PropertySet(tab.Name, values, element);
                }
                return;
            }
            // Every other mode writes one set named by the group tab name, else the class name,
            // else "Properties". Names and values pair by index: names A and B with the single
            // value 10 give A=10 and B empty.
            PropertySet(Name(_groupTabName, Name(data.PnPClassName, "Properties")),
                data.PropNames.Select((name, i) => new KeyValuePair<string, string>(name, i < data.PropValues.Count ? data.PropValues[i] : "")).ToList(), element);
        }

        /// <summary>One property set of single values; with value-only export empty values are left out.</summary>
        private void PropertySet(string name, List<KeyValuePair<string, string>> values, int element)
        {
            List<int> properties = new List<int>();
            foreach (KeyValuePair<string, string> value in values)
            {
                if (_valueOnly && string.IsNullOrWhiteSpace(value.Value))
                    continue;
                // Each value is written as an IFCLABEL text, whatever it holds.
                properties.Add(Add("IFCPROPERTYSINGLEVALUE(" + Str(value.Key) + ",$,IFCLABEL(" + Str(value.Value ?? "") + "),$)"));
            }
            // A set with no properties, such as one whose values were all empty under value-only
            // export, is not written.
            if (properties.Count == 0)
                return;
            int set = Add("IFCPROPERTYSET(" + Guid() + "," + Ref(_ownerHistory) + "," + Str(name) + ",$," + List(properties) + ")");
            Add("IFCRELDEFINESBYPROPERTIES(" + Guid() + "," + Ref(_ownerHistory) + ",$,$,(" + Ref(element) + ")," + Ref(set) + ")");
        }

        private void Colour(List<int> items, int red, int green, int blue)
        {
            // Each channel from 0 to 255 is scaled to the range 0 to 1: 128 becomes 0.501960784314
            // once Real rounds it to twelve decimals.
            int colour = Add("IFCCOLOURRGB($," + Real(red / 255.0) + "," + Real(green / 255.0) + "," + Real(blue / 255.0) + ")");
            // A transparency of 0, so the surface is fully opaque.
            int rendering = Add("IFCSURFACESTYLERENDERING(" + Ref(colour) + ",0.,$,$,$,$,$,$,.NOTDEFINED.)");
            int style = Add("IFCSURFACESTYLE($,.BOTH.,(" + Ref(rendering) + "))");
            int assignment = Add("IFCPRESENTATIONSTYLEASSIGNMENT((" + Ref(style) + "))");
            // One style is shared by all solids of the part, with one styled item for each solid.
            foreach (int item in items)
                Add("IFCSTYLEDITEM(" + Ref(item) + ",(" + Ref(assignment) + "),$)");
        }

        private int WriteGrid(int storeyPlacement)
        {
            List<int> curves = new List<int>();
            // The lambda adds each polyline to curves as it goes, so after both calls curves holds
            // the U axes and then the V axes for the footprint curve set.
            Func<List<Feature>, string> axes = features => List(features.Select(f =>
            {
                int curve = Add("IFCPOLYLINE((" + Ref(Point(new Point3d(f.StartPt.X, f.StartPt.Y, f.StartPt.Z))) + "," + Ref(Point(new Point3d(f.EndPt.X, f.EndPt.Y, f.EndPt.Z))) + "))");
                curves.Add(curve);
                // A same sense of .T. means each axis runs from its StartPt to its EndPt.
                return Add("IFCGRIDAXIS(" + Str(f.Tag1) + "," + Ref(curve) + ",.T.)");
            }).ToList());
            // u is built before v, which gives the order of the curves.
            string u = axes(_uAxes), v = axes(_vAxes);
            int representation = Add("IFCSHAPEREPRESENTATION(" + Ref(_context) + ",'FootPrint','GeometricCurveSet',(" + Ref(Add("IFCGEOMETRICCURVESET(" + List(curves) + ")")) + "))");
            int placement = Add("IFCLOCALPLACEMENT(" + Ref(storeyPlacement) + "," + Ref(_world) + ")");
            return Add("IFCGRID(" + Guid() + "," + Ref(_ownerHistory) + ",'Grid',$,$," + Ref(placement) + "," + Ref(Add("IFCPRODUCTDEFINITIONSHAPE($,$,(" + Ref(representation) + "))")) + "," + u + "," + v + ",$" + (_version == IFCVersion.IFC4 ? ",$" : "") + ")");
        }

        /// <summary>A face of an outer loop and its inner loops; 0 when the outer loop has fewer than three points.</summary>
        private int Face(List<Point3d> outer, IEnumerable<List<Point3d>> inner)
        {
            // 0 is never an entity id, since Add starts at 1, so callers use it to drop the face.
            if (outer.Count < 3)
                return 0;
            List<int> bounds = new List<int> { Add("IFCFACEOUTERBOUND(" + Ref(Add("IFCPOLYLOOP(" + List(outer.Select(Point).ToList()) + ")")) + ",.T.)") };
            // Inner loops with fewer than three points are left out silently.
            foreach (List<Point3d> loop in inner.Where(l => l.Count >= 3))
                bounds.Add(Add("IFCFACEBOUND(" + Ref(Add("IFCPOLYLOOP(" + List(loop.Select(Point).ToList()) + ")")) + ",.T.)"));
            return Add("IFCFACE(" + List(bounds) + ")");
        }

        private int Csg(string primitive) => Add("IFCCSGSOLID(" + Ref(Add(primitive)) + ")");

        private int Point(Point3d p)
        {
            string entity = "IFCCARTESIANPOINT((" + Real(p.X) + "," + Real(p.Y) + "," + Real(p.Z) + "))";
            // Without size reduction every call writes a new point, even for equal coordinates.
            if (!_reduceFileSize)
                return Add(entity);
            // Points are keyed by their written text, so 1.0000000000001 and 1.0 both print as 1.0
            // and share one entity.
            if (!_sharedPoints.TryGetValue(entity, out int id))
                _sharedPoints[entity] = id = Add(entity);
            return id;
        }

        private int Placement(Point3d origin, Vector3d axis, Vector3d refDirection)
        {
            // The origin goes through Point and so can be shared; the directions are always
            // written anew.
            return Add("IFCAXIS2PLACEMENT3D(" + Ref(Point(origin)) + "," + Ref(Direction(axis)) + "," + Ref(Direction(refDirection)) + ")");
        }

        private int Direction(Vector3d v) => Add("IFCDIRECTION((" + Real(v.X) + "," + Real(v.Y) + "," + Real(v.Z) + "))");

        private static Vector3d Perpendicular(Vector3d axis)
        {
            // Crossing with Z, or with X when the axis lies within about 26 degrees of Z, keeps
            // the cross product far from zero; for the axis (0,0,1) this gives (0,0,1)×(1,0,0) =
            // (0,1,0).
            Vector3d other = Math.Abs(axis.GetNormal().Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis;
            return axis.CrossProduct(other).GetNormal();
        }

        private int Add(string entity)
        {
            // Ids count up from 1; in a concatenation the inner Add calls run first, so a
            // referenced entity always gets a lower id than the one that refers to it.
            _lastId++;
            _data.Append('#').Append(_lastId).Append('=').Append(entity).Append(";\n");
            return _lastId;
        }

        private static string Ref(int id) => "#" + id;

        private static string List(List<int> ids) => "(" + string.Join(",", ids.Select(Ref)) + ")";

        private static string Real(double d)
        {
            // The invariant culture keeps the dot; at least one and at most twelve decimals are
            // written, so 5 gives 5.0 and 1/3 gives 0.333333333333.
            string s = d.ToString("0.0###########", CultureInfo.InvariantCulture);
            // A tiny negative value rounds to -0.0, which is written as 0.0 instead.
            return s == "-0.0" ? "0.0" : s;
        }

        /// <summary>A STEP string: quotes and backslashes doubled, other than printable ASCII as \X2\ hex.</summary>
        private static string Str(string s)
        {
            StringBuilder sb = new StringBuilder("'");
            foreach (char c in s ?? "")
            {
                // For example, O'Neil becomes 'O''Neil' and é becomes \X2\00E9\X0\; null gives ''.
                if (c == '\'') sb.Append("''");
                else if (c == '\\') sb.Append("\\\\");
                else if (c >= 32 && c < 127) sb.Append(c);
                else sb.Append("\\X2\\").Append(((int)c).ToString("X4")).Append("\\X0\\");
            }
            return sb.Append('\'').ToString();
        }

        /// <summary>A new IFC GlobalId: the 128 bits of a GUID in 22 characters of six bits.</summary>
        private static string Guid()
        {
            byte[] bytes = System.Guid.NewGuid().ToByteArray();
            // Bytes 0 to 7 and 8 to 15 are read as the low and high halves of one 128-bit number.
            ulong high = BitConverter.ToUInt64(bytes, 8), low = BitConverter.ToUInt64(bytes, 0);
            char[] id = new char[22];
            // Filled from the end: each step takes the lowest six bits and shifts the whole number
            // right by six. The 22 steps cover 132 bits, so the first character holds only the top
            // two bits and is always one of '0' to '3'.
            for (int i = 21; i >= 0; i--)
            {
                id[i] = Alphabet[(int)(low & 63)];
                low = (low >> 6) | (high << 58);
                high >>= 6;
            }
            return "'" + new string(id) + "'";
        }
    }
}
