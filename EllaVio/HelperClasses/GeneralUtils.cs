/*
 * Collects the settings, entity lists and per-entity data the IFC export needs, and supplies small
 * geometry and UI helpers. Settings are stored as string values under a per-user registry key
 * (ReadFromRegistry and WriteToRegistry) and copied into the static state of EllaVioGV and
 * EllaVioCurrentGlobalVars; other methods then read that state, such as m_bShowColor, ExportLayer,
 * PropertyList and the unit multiplier. Entity gathering runs a select-all on the active document
 * inside a read transaction and skips erased objects. It turns the objects into Plant3DPartData
 * parts carrying colour, layer, XData groups or Plant properties, held in a DatabaseIds stored in
 * EllaVioGV._databaseIds. ProcessExport drives the StartupSplash dialogs that build and write the
 * geometry, and the point, line and sort helpers work in drawing units scaled by MultBy.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.ProcessPower.DataLinks;
using Autodesk.ProcessPower.DataObjects;
using Autodesk.ProcessPower.PlantInstance;
using Autodesk.ProcessPower.ProjectManager;
using Microsoft.Win32;
using EllaVio.Models;
using EllaVio.Views;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace EllaVio.HelperClasses
{
    #region Class GeneralUtils

    internal static partial class GeneralUtils
    {
        /// <summary>
        /// These three functions bind to the status-bar progress meter exported by accore.dll under
        /// their exact exported names, so the entry points must match the host's export table.
        /// SetAcadEntitiesFiltered and SetAcadEntities call them in the order start, set position,
        /// restore.
        /// </summary>
        [DllImport("accore.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, EntryPoint = "?acedSetStatusBarProgressMeter@@YAHPEB_WHH@Z")]
        public static extern int acedSetStatusBarProgressMeter(string label, int minPos, int maxPos);

        [DllImport("accore.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, EntryPoint = "?acedSetStatusBarProgressMeterPos@@YAHH@Z")]
        public static extern int acedSetStatusBarProgressMeterPos(int pos);

        [DllImport("accore.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, EntryPoint = "?acedRestoreStatusBar@@YAXXZ")]
        public static extern int acedRestoreStatusBar();

        /// <summary>
        /// Loads the insulation and colour options from the Settings section into EllaVioGV. A key
        /// that is absent or holds an empty string leaves the current EllaVioGV value as it was.
        /// Any exception is swallowed, so the keys after the failing one are not read.
        /// </summary>
        internal static void SetInsulationOptions()
        {
            try
            {
                string csVal = "";
                if (ReadFromRegistry("Settings", "AddInsulation", ref csVal))
                {
                    // Only the exact, case-sensitive text YES turns the option on; any other
                    // non-empty text turns it off.
                    if (csVal.Equals("YES"))
                    {
                        EllaVioGV.AddInsulation = true;
                    }
                    else
                    {
                        EllaVioGV.AddInsulation = false;
                    }
                }
                // csVal is not cleared before this read, but ReadFromRegistry assigns it on a
                // normal return, so the previous key's text is not tested here.
                if (ReadFromRegistry("Settings", "UsePipeColor", ref csVal))
                {
                    if (csVal.Equals("YES"))
                    {
                        EllaVioGV.UsePipeColor = true;
                    }
                    else
                    {
                        EllaVioGV.UsePipeColor = false;
                    }
                }

                csVal = "";
                if (ReadFromRegistry("Settings", "TransparencyValue", ref csVal))
                {
                    // The start value 5.0 does not survive a bad value, because TryParse assigns 0
                    // when the text does not parse. A stored abc therefore sets the transparency
                    // to 0, while a stored 40 sets 40.
                    double n = 5.0;
                    double.TryParse(csVal, out n);
                    EllaVioGV.InsulationTranceperancy = n;
                }
                csVal = "";
                if (ReadFromRegistry("Settings", "R", ref csVal))
                {
                    // Each colour channel is parsed the same way. Unparsable text gives 0, and no
                    // range check is made, so a stored 300 is kept as 300.
                    int n = 0;
                    int.TryParse(csVal, out n);
                    EllaVioGV.R = n;
                }
                csVal = "";
                if (ReadFromRegistry("Settings", "G", ref csVal))
                {
                    int n = 0;
                    int.TryParse(csVal, out n);
                    EllaVioGV.G = n;
                }
                csVal = "";
                if (ReadFromRegistry("Settings", "B", ref csVal))
                {
                    int n = 0;
                    int.TryParse(csVal, out n);
                    EllaVioGV.B = n;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Set the Groups from Customized Groups Xml
        /// </summary>
        /// <param name="FileName">Xml FileName</param>
        /// <param name="shoemessage">Display Messages</param>
        /// <returns>If Darta is existing  returns true else false</returns>
        internal static bool SetGroups(string FileName, bool shoemessage)
        {
            // A missing file returns false before _customProps is touched, so the groups loaded
            // earlier remain.
            if (!File.Exists(FileName))
            {
                return false;
            }
            try
            {
                // The shared list is cleared before parsing, so a file that fails to deserialize
                // leaves _customProps empty and the method returns false through the catch.
                EllaVioGV._customProps.Clear();
                XmlSerializer reader = new XmlSerializer(typeof(List<CustomizedProps>));

                using (StreamReader file = new StreamReader(FileName))
                if (file != null)
                {
                    // The deserialized list replaces the shared one. The result is true only when
                    // the XML held at least one CustomizedProps entry.
                    EllaVioGV._customProps = (List<CustomizedProps>)reader.Deserialize(file);
                    file.Close();
                }
                return EllaVioGV._customProps.Count > 0;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Checks whether a target path can be used. GetFullPath runs first, so a malformed path
        /// throws into the catch and yields false. With allowRelativePaths set, the result is only
        /// whether the path is rooted. Otherwise the path needs a non-empty root and a parent
        /// folder without the read-only attribute, and the user is told why when either test fails.
        /// </summary>
        internal static bool IsValidPath(string path, bool allowRelativePaths = false)
        {
            bool isValid = true;

            try
            {
                string fullPath = Path.GetFullPath(path);

                if (allowRelativePaths)
                {
                    // GetFullPath accepted it, so a relative path is as valid as a rooted one.
                    isValid = true;
                }
                else
                {
                    // Trimming the slashes makes a root made only of separators count as empty.
                    // For \folder the root \ trims to nothing and is rejected, and a relative path
                    // such as out\a.ifc also has an empty root. C:\x keeps C:, and a UNC path
                    // keeps its server and share.
                    string root = Path.GetPathRoot(path).Trim(new[] { '\\', '/' });

                    isValid = !String.IsNullOrEmpty(root);

                    if (isValid)
                    {
                        DirectoryInfo dir = new DirectoryInfo(path);

                        // dir.Parent is the folder that would contain the path, so for
                        // C:\exports\a.ifc the attribute test is made on C:\exports. A bare drive
                        // root has no parent, so the access throws and the method returns false.
                        if (dir.Parent.Attributes.HasFlag(FileAttributes.ReadOnly))
                        {
                            GeneralUtils.DisplayMessage("File location :" + path + " is read only. Please select a different folder.");
                            return false;
                        }
                    }
                    else
                    {
                        GeneralUtils.DisplayMessage("File location :" + path + " is invalid. Please select a different folder.");
                        return false;
                    }
                }
            }
            catch (System.Exception)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Accepts every folder: it returns true without reading sfile.
        /// </summary>
        internal static bool isValidFolder(string sfile)
        {
            return true;
        }

        /// <summary>
        /// Builds the completion text shown after a write. snum is the entity count as text, and
        /// the multiplier printed is the same one MultBy applies to coordinates.
        /// </summary>
        internal static string GetUnitsUsed(string snum)
        {
            return snum + " Entities have been added to IFC file \n" + "Units multipication factor " + EllaVioCurrentGlobalVars.UnitMultiplier().ToString();
        }

        /// <summary>
        /// Looks up s among name=display entries and returns the text after the equals sign, for
        /// example Spool Number for SpoolNumber. Entries that do not split into exactly two parts
        /// are skipped, and an unknown name is returned unchanged.
        /// </summary>
        private static string GetDisplayName(string s, List<string> PropsColDef)
        {
            foreach (string str in PropsColDef)
            {
                string[] ss = str.Split('=');
                if (ss.Length == 2)
                {
                    if (ss[0].Equals(s))
                    {
                        return ss[1];
                    }
                }
            }
            return s;

        }

        /// <summary>
        /// Merges one table's columns into uniquedata. A column is recorded only when
        /// PropertyNames.Add reports it as new, so a column shared by several tables appears once,
        /// with the display name found for it in PropsColDef.
        /// </summary>
        private static void AddToUniqueData(ref PropDataUinq uniquedata, PnPTable tblPipes, List<string> PropsColDef)
        {
            foreach (PnPColumn item in tblPipes.AllColumns)
            {
                string n1 = GetDisplayName(item.Name, PropsColDef);
                if (uniquedata.PropertyNames.Add(item.Name))
                {
                    // Display names are appended only when non-empty. SetAllProps pairs them with
                    // PropertyNames by position, so the two collections must grow in step.
                    if (n1.Length > 0)
                    {
                        uniquedata.DisplayedNames.Add(n1);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the fallback name=display list used when the Plant database cannot be read. The
        /// part before the equals sign is the column name matched by GetDisplayName, and the part
        /// after is used verbatim as the display text, so editing an entry changes both the
        /// matching and the text shown.
        /// </summary>
        private static void SetDefaultProps(ref List<string> PropsCol)
        {
            PropsCol.Add("AcquisitionProperties=Acquisition Properties");
            PropsCol.Add("ActuatorHeight=Actuator Height");
            PropsCol.Add("ActuatorType=Actuator Type");
            PropsCol.Add("ActuatorWidth=Actuator Width");
            PropsCol.Add("Area=1");
            PropsCol.Add("AreaWeight=Area Weight");
            PropsCol.Add("AreaWeightUnit=Area Weight Unit");
            PropsCol.Add("BOP=1");
            PropsCol.Add("BOS=1");
            PropsCol.Add("BranchAngle1=Branch Angle1");
            PropsCol.Add("BranchAngle2=Branch Angle2");
            PropsCol.Add("Cage=1");
            PropsCol.Add("Code=1");
            PropsCol.Add("COG X=1");
            PropsCol.Add("COG Y=1");
            PropsCol.Add("COG Z=1");
            PropsCol.Add("ColumnID=Column ID");
            PropsCol.Add("Comment=1");
            PropsCol.Add("CompatibleStandard=Compatible Standard");
            PropsCol.Add("ComponentDesignation=Component Designation");
            PropsCol.Add("ConnectionPortCount=Connection Port Count");
            PropsCol.Add("ContentIsoSymbolDefinition=Content Iso Symbol Definition");
            PropsCol.Add("ControlValve=Control Valve");
            PropsCol.Add("COS X=1");
            PropsCol.Add("COS Y=1");
            PropsCol.Add("COS Z=1");
            PropsCol.Add("CurveRadius=Curve Radius");
            PropsCol.Add("CutbackAngle=Cutback Angle");
            PropsCol.Add("CutLength=Cut Length");
            PropsCol.Add("DesignPressureFactor=Design Pressure Factor");
            PropsCol.Add("DesignStd=Design Std");
            PropsCol.Add("Eccentricity=1");
            PropsCol.Add("End X=1");
            PropsCol.Add("End Y=1");
            PropsCol.Add("End Z=1");
            PropsCol.Add("EndConnections=End Connections");
            PropsCol.Add("EndType=End Type");
            PropsCol.Add("EngagementLength=Engagement Length");
            PropsCol.Add("Facing=1");
            PropsCol.Add("Failure=1");
            PropsCol.Add("Fixed=1");
            PropsCol.Add("FlangeStd=Flange Std");
            PropsCol.Add("FlangeThickness=Flange Thickness");
            PropsCol.Add("FlowDependent=Flow Dependent");
            PropsCol.Add("From Height=1");
            PropsCol.Add("GasketStd=Gasket Std");
            PropsCol.Add("Height=1");
            PropsCol.Add("InsulationSpec=Insulation Spec");
            PropsCol.Add("InsulationThickness=Insulation Thickness");
            PropsCol.Add("InsulationType=Insulation Type");
            PropsCol.Add("ItemCode=Item Code");
            PropsCol.Add("JointType=Joint Type");
            PropsCol.Add("Justification=1");
            PropsCol.Add("Length=1");
            PropsCol.Add("LengthUnit=Length Unit");
            PropsCol.Add("LinearWeight=Linear Weight");
            PropsCol.Add("LinearWeightUnit=Linear Weight Unit");
            PropsCol.Add("LineNumberTag=Line Number Tag");
            PropsCol.Add("LoopNumber=Loop Number");
            PropsCol.Add("Manufacturer=1");
            PropsCol.Add("MatchingPipeOd=Matching Pipe Od");
            PropsCol.Add("Material=1");
            PropsCol.Add("Materialcode=Material code");
            PropsCol.Add("MaterialStandard=Material Standard");
            PropsCol.Add("MaxLength=Max Length");
            PropsCol.Add("MinCutLength=Min Cut Length");
            PropsCol.Add("MinLength=Min Length");
            PropsCol.Add("NominalDiameter=Nominal Diameter");
            PropsCol.Add("NominalUnit=Nominal Unit");
            PropsCol.Add("Normally=1");
            PropsCol.Add("Number=1");
            PropsCol.Add("Offset=1");
            PropsCol.Add("OperatorType=Operator Type");
            PropsCol.Add("Other=1");
            PropsCol.Add("PartCategory=Part Category");
            PropsCol.Add("PartFamilyId=Part Family Id");
            PropsCol.Add("PartFamilyLongDesc=Part Family Long Description");
            PropsCol.Add("PartSizeLongDesc=Part Size Long Description");
            PropsCol.Add("PartSubType=Part Sub Type");
            PropsCol.Add("PathAngle=Path Angle");
            PropsCol.Add("PnPClassName=1");
            PropsCol.Add("PnPGuid=1");
            PropsCol.Add("PnPID=1");
            PropsCol.Add("PnPRevision=1");
            PropsCol.Add("PnPStatus=1");
            PropsCol.Add("PnPTimestamp=1");
            PropsCol.Add("PortName=Port Name");
            PropsCol.Add("Position X=1");
            PropsCol.Add("Position Y=1");
            PropsCol.Add("Position Z=1");
            PropsCol.Add("PressureClass=Pressure Class");
            PropsCol.Add("Reference=1");
            PropsCol.Add("Required Spec=1");
            PropsCol.Add("Schedule=1");
            PropsCol.Add("SegmentCount=Segment Count");
            PropsCol.Add("Service=1");
            PropsCol.Add("Shape Size=1");
            PropsCol.Add("Shop_Field=1");
            PropsCol.Add("ShortDescription=Short Description");
            PropsCol.Add("Size=1");
            PropsCol.Add("SizeRecordId=Size Record Id");
            PropsCol.Add("Spec=1");
            PropsCol.Add("SpecRecordId=Spec Record Id");
            PropsCol.Add("SpoolNumber=Spool Number");
            PropsCol.Add("Start X=1");
            PropsCol.Add("Start Y=1");
            PropsCol.Add("Start Z=1");
            PropsCol.Add("Status=1");
            PropsCol.Add("Step Size=1");
            PropsCol.Add("StepSizeRecordId=Step Size Record Id");
            PropsCol.Add("SupportDetail=Support Detail");
            PropsCol.Add("SupportType=Support Type");
            PropsCol.Add("Tag=1");
            PropsCol.Add("TieInNumber=Tie InNumber");
            PropsCol.Add("To Height=1");
            PropsCol.Add("TOP=1");
            PropsCol.Add("TOS=1");
            PropsCol.Add("TracingSpec=Tracing Spec");
            PropsCol.Add("TracingType=Tracing Type");
            PropsCol.Add("Type=1");
            PropsCol.Add("Unit=1");
            PropsCol.Add("UseFixedLength=Use Fixed Length");
            PropsCol.Add("ValveAlignment=Valve Alignment");
            PropsCol.Add("ValveBodyType=Valve Body Type");
            PropsCol.Add("ValveCode=Valve Code");
            PropsCol.Add("ValveDetail=Valve Detail");
            PropsCol.Add("WallThickness=Wall Thickness ");
            PropsCol.Add("Weight=1");
            PropsCol.Add("WeightUnit=Weight Unit");
        }

        /// <summary>
        /// Builds the name=display list offered for property filtering from the columns of the
        /// Plant piping database: every table derived from PipeRunComponent, plus the equipment,
        /// fastener and structure tables. Outside Plant, or when no DataLinksManager is found,
        /// PropsCol is left as passed. If reading throws, or nothing is gathered, PropsCol is
        /// replaced by the default list.
        /// </summary>
        internal static void SetAllProps(ref List<string> PropsCol)
        {
            if (!GeneralUtils.IsAcadPlant())
            {
                return;
            }
            List<string> PropsColDef = new List<string>();
            try
            {

                SetDefaultProps(ref PropsColDef);


                DataLinksManager dlm = null;
                SetDataLink(ref dlm);

                if (dlm == null) return;

                // These lookups run inside the try, so a failure in any of them falls through to
                // the default list at the end.
                Autodesk.ProcessPower.ProjectManager.Project project = PlantApplication.CurrentProject.ProjectParts["Piping"];
                PnP3dProjectEnvironment plantProjEnv = PlantApplication.ProjectPart("Piping");
                PnPDatabase iDb = dlm.GetPnPDatabase();
                PnPTable tblPipeRun = iDb.Tables["PipeRunComponent"];
                StringCollection strDerivedTables = tblPipeRun.DerivedTables;
                PropDataUinq uniquedata = new PropDataUinq();
                foreach (string s in strDerivedTables)
                {
                    // A derived-table name with no table in this database is skipped rather than
                    // passed to AddToUniqueData.
                    PnPTable tblSys = iDb.Tables[s];
                    if (tblSys == null)
                    {
                        continue;
                    }
                    AddToUniqueData(ref uniquedata, tblSys, PropsColDef);
                }
                PnPTable tblEquipment = iDb.Tables["Equipment"];
                PnPTable tblFasteners = iDb.Tables["Fasteners"];
                PnPTable tblStructureMember = iDb.Tables["StructureMember"];
                PnPTable tblStructureLadder = iDb.Tables["StructureLadder"];
                PnPTable tblStructurePlate = iDb.Tables["StructurePlate"];
                PnPTable tblStructureRailing = iDb.Tables["StructureRailing"];
                PnPTable tblStructureStair = iDb.Tables["StructureStair"];
                PnPTable tblStructureStep = iDb.Tables["StructureStep"];
                PnPTable tblConnector = iDb.Tables["P3dConnector"];
                AddToUniqueData(ref uniquedata, tblEquipment, PropsColDef);
                AddToUniqueData(ref uniquedata, tblFasteners, PropsColDef);
                AddToUniqueData(ref uniquedata, tblStructureMember, PropsColDef);
                AddToUniqueData(ref uniquedata, tblStructureLadder, PropsColDef);
                AddToUniqueData(ref uniquedata, tblStructurePlate, PropsColDef);
                AddToUniqueData(ref uniquedata, tblStructureRailing, PropsColDef);
                AddToUniqueData(ref uniquedata, tblStructureStair, PropsColDef);
                AddToUniqueData(ref uniquedata, tblStructureStep, PropsColDef);

                // Pairs the ind-th property name with the ind-th display name, producing entries
                // such as SpoolNumber=Spool Number.
                int ind = 0;
                foreach (string s in uniquedata.PropertyNames)
                {
                    PropsCol.Add(s + "=" + uniquedata.DisplayedNames[ind]);
                    ind++;
                }

                // The list is sorted by the whole entry, which in effect sorts by column name. Any
                // entries the caller passed in are sorted with the new ones and also count toward
                // the non-empty test.
                PropsCol.Sort();
                if (PropsCol.Count > 0)
                {
                    return;
                }
            }
            catch
            {

            }
            // Reached after an exception or an empty result. The caller's variable is pointed at
            // the default list, and whatever it held is discarded.
            PropsCol = PropsColDef;
        }

        /// <summary>
        /// Fills TypesCol with the type names offered for filtering. Under Plant this is a fixed
        /// list of Plant and DXF names ending with Other. Under plain AutoCAD it is the distinct
        /// DXF names of the non-erased objects returned by a select-all of the active document, in
        /// the order they are first met.
        /// </summary>
        internal static void SetAllTypes(ref List<string> TypesCol)
        {
            if (GeneralUtils.IsAcadPlant())
            {
                TypesCol.Add("3DFACE");
                TypesCol.Add("3DSOLID");
                TypesCol.Add("ARC");
                TypesCol.Add("BlindFlange");
                TypesCol.Add("Cap");
                TypesCol.Add("Columns");
                TypesCol.Add("Elbow");
                TypesCol.Add("Face");
                TypesCol.Add("Flange");
                TypesCol.Add("HeatExchanger");
                TypesCol.Add("InlineInstrument");
                TypesCol.Add("LINE");
                TypesCol.Add("LWPOLYLINE");
                TypesCol.Add("MESH");
                TypesCol.Add("MiscEquipment");
                TypesCol.Add("Nipple");
                TypesCol.Add("Olet");
                TypesCol.Add("OrificePlate");
                TypesCol.Add("P3dConnector");
                TypesCol.Add("Pipe");
                TypesCol.Add("Plug");
                TypesCol.Add("Pump");
                TypesCol.Add("Reducer");
                TypesCol.Add("SpectacleBlind");
                TypesCol.Add("StructureAnchor");
                TypesCol.Add("StructureGrating");
                TypesCol.Add("StructureLadder");
                TypesCol.Add("StructureMember");
                TypesCol.Add("StructurePlate");
                TypesCol.Add("StructureRailing");
                TypesCol.Add("StructureStair");
                TypesCol.Add("Support");
                TypesCol.Add("Swage");
                TypesCol.Add("Tank");
                TypesCol.Add("Tee");
                TypesCol.Add("Valve");
                TypesCol.Add("Vessel");
                TypesCol.Add("Other");
            }
            else
            {
                PromptSelectionResult acSSPrompt = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.SelectAll();
                HashSet<string> h1 = new HashSet<string>();
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    foreach (SelectedObject acSSObj in acSSPrompt.Value)
                    {
                        if (acSSObj != null)
                        {
                            if (!acSSObj.ObjectId.IsErased)
                            {
                                if (!acSSObj.ObjectId.IsEffectivelyErased)
                                {
                                    // The HashSet keeps each DXF name once, so a drawing with 500
                                    // lines adds LINE a single time.
                                    if (h1.Add(acSSObj.ObjectId.ObjectClass.DxfName))
                                    {
                                        TypesCol.Add(acSSObj.ObjectId.ObjectClass.DxfName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds PropertyList with one Topic for each selected entity that has XData. The Topic
        /// is named after the entity's XData application and holds its string values. The
        /// transaction only reads and is disposed without a commit.
        /// </summary>
        internal static void ListAcadProps(ref List<Topic> PropertyList)
        {
            try
            {
                PropertyList.Clear();
                HashSet<string> h1 = new HashSet<string>();
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database dbCurrent = document.Database;
                List<string> li1 = new List<string>();
                DBObjectCollection objs = new DBObjectCollection();

                using (Transaction acTrans = dbCurrent.TransactionManager.StartTransaction())
                {
                    PromptSelectionResult acSSPrompt = doc.Editor.SelectAll();
                    if (acSSPrompt.Status == PromptStatus.OK)
                    {
                        DatabaseIds _DatabaseId = new DatabaseIds(); _DatabaseId.db = dbCurrent;

                        foreach (SelectedObject acSSObj in acSSPrompt.Value)
                        {
                            if (acSSObj != null)
                            {
                                if (!acSSObj.ObjectId.IsErased)
                                {
                                    if (!acSSObj.ObjectId.IsEffectivelyErased)
                                    {
                                        // Passing true as the last GetObject argument opens
                                        // entities on locked layers as well, so they are not
                                        // skipped.
                                        Entity ent1 = acTrans.GetObject(acSSObj.ObjectId, OpenMode.ForRead, false, true) as Entity;
                                        List<string> props = new List<string>();
                                        try
                                        {
                                            string strVal = "";
                                            ResultBuffer resBuffer = ent1.XData;

                                            if (resBuffer != null)
                                            {
                                                int count = 0;
                                                Topic _topic = new Topic();
                                                // Code 1001 is the XData application name and 1000 a
                                                // string value. When an entity carries several
                                                // applications, the Topic keeps the last name but
                                                // gathers the strings of all of them.
                                                foreach (TypedValue resBul in resBuffer)
                                                {
                                                    if (resBul.TypeCode.Equals(1001))
                                                    {
                                                        li1.Add((string)resBul.Value);
                                                        _topic.Name = (string)resBul.Value;
                                                    }
                                                    if (resBul.TypeCode.Equals(1000))
                                                    {
                                                        try
                                                        {
                                                            strVal = (string)resBul.Value;
                                                            props.Add(strVal);
                                                            _topic.XdataList.Add(strVal);
                                                            // A Topic is marked checked only when at least one
                                                            // string value was read. An entity whose XData holds
                                                            // only other codes gives an unchecked Topic.
                                                            _topic.IsChecked = true;
                                                        }
                                                        catch
                                                        {

                                                        }
                                                    }
                                                    count++;
                                                }
                                                // Entities that share an application name each add
                                                // their own Topic, so the list can contain repeated
                                                // names.
                                                PropertyList.Add(_topic);
                                                resBuffer.Dispose();
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Sorting assigns a new list to the caller's variable. An exception above skips
                // the sort and reports through DisplayMessage, whose error prefix also triggers
                // ReportError.
                PropertyList = PropertyList.OrderBy(n => n.Name).ToList();
            }
            catch (System.Exception e)
            {
                DisplayMessage("Error IFCout : 192" + e.Message);
            }
        }

        /// <summary>
        /// Runs one export pass. It can first ask for a reference point, then lets the first
        /// StartupSplash dialog gather the filtered geometry as BrepSimpleClone objects. It then
        /// either appends them to EllaVioGV.combinedbreps or shows a second StartupSplash that
        /// writes them to FilePath. With bCombine false and a blank FilePath, nothing is written
        /// and no message is shown.
        /// </summary>
        internal static void ProcessExport(String FilePath, ReleaseVersion _ReleaseVersion,
            bool bManual, List<string> entityfilter, bool bShowMessage, bool bCombine, bool isquazi)
        {
            List<BrepSimpleClone> breps = new List<BrepSimpleClone>();
            // The picked point is scaled with MultBy before the displacement is built, so Mat
            // moves that point to the origin in export units. For example, a multiplier of 1000
            // and a pick at (1,2,0) give a displacement of (-1000,-2000,0). Cancelling the prompt
            // keeps the previous Mat.
            if (EllaVioGV.bMoveToOrigin)
            {
                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                PromptPointOptions ppo =
                new PromptPointOptions("\nSpecify a reference point on an entity:");
                PromptPointResult ppr = ed.GetPoint(ppo);
                if (ppr.Status == PromptStatus.OK)
                {
                    Point3d pt = ppr.Value;
                    Point3d p = new Point3d(MultBy(pt.X), MultBy(pt.Y), MultBy(pt.Z));
                    EllaVioGV.Mat = Matrix3d.Displacement(Point3d.Origin - p);
                }
            }

            try
            {
                // An exception while building or showing the gathering dialog is swallowed. breps
                // then stays the empty list, which leads to the no-entities message.
                StartupSplash collectSplash = new StartupSplash(bManual, entityfilter, _ReleaseVersion, isquazi);

                collectSplash.ShowDialog();
                breps = collectSplash.GetBrep();
            }
            catch (System.Exception)
            {

            }
            // A null from GetBrep ends the pass silently, unlike an empty list, which reaches the
            // no-entities message.
            if (breps == null) return;
            if ((breps != null) && (breps.Count > 0))
            {
                // With bCombine the parts are only accumulated: no file is written here and no
                // message is shown.
                if ((bCombine))
                {
                    foreach (BrepSimpleClone bb in breps)
                    {
                        EllaVioGV.combinedbreps.Add(bb);
                    }
                }
                else if (FilePath.Trim().Length > 0)
                {
                    StartupSplash writeSplash = new StartupSplash(_ReleaseVersion, breps,
                        FilePath, isquazi);
                    writeSplash.ShowDialog();
                    // A failed write is reported only when csMessage has text and OK is false. On
                    // success the entity count, the multiplier and the path are shown. Both
                    // messages appear only when bShowMessage is set.
                    if ((writeSplash.csMessage.Length > 0) && (!writeSplash.OK))
                    {
                        if (bShowMessage)
                        {
                            GeneralUtils.DisplayMessage(writeSplash.csMessage);
                        }
                    }
                    if (writeSplash.OK)
                    {
                        if (bShowMessage)
                        {
                            GeneralUtils.DisplayMessage(GetUnitsUsed(breps.Count.ToString()) + " \n" + FilePath);
                            return;
                        }
                    }
                }
            }
            else
            {
                if (bShowMessage)
                {
                    GeneralUtils.DisplayMessage("No entities have been exported, please check your filters");
                    if (IsAcadPlant())
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Fetches the DataLinksManager of the current project's Piping part and returns whether
        /// one was found. If the lookup throws, it returns false and leaves dlm as it was, so
        /// callers pass in null and test dlm afterwards.
        /// </summary>
        internal static bool SetDataLink(ref DataLinksManager dlm)
        {
            try
            {
                Autodesk.ProcessPower.ProjectManager.Project project = PlantApplication.CurrentProject.ProjectParts["Piping"];
                dlm = project.DataLinksManager;
                return (dlm != null);

            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Select all visible Plant 3d Entities
        /// </summary>
        internal static bool SelectAll(bool bVisible = false)
        {
            try
            {
                Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database dbCurrent = document.Database;
                DataLinksManager dlm = null;
                SetDataLink(ref dlm);
                // Without a data-links manager nothing is gathered, and _databaseIds keeps its old
                // content because the clear below has not run yet.
                if (dlm == null)
                {
                    return false;
                }

                // The shared list is cleared first, so each call replaces the previous selection.
                // At most one DatabaseIds, started on the active drawing, is added.
                EllaVioGV._databaseIds.Clear();
                DBObjectCollection objs = new DBObjectCollection();

                using (Transaction acTrans = dbCurrent.TransactionManager.StartTransaction())
                {

                    PromptSelectionResult acSSPrompt = document.Editor.SelectAll();
                    if (acSSPrompt.Status == PromptStatus.OK)
                    {
                        DatabaseIds _DatabaseId = new DatabaseIds(); _DatabaseId.db = dbCurrent;

                        foreach (SelectedObject acSSObj in acSSPrompt.Value)
                        {

                            if (acSSObj != null)
                            {
                                if (!acSSObj.ObjectId.IsErased)
                                {
                                    if (!acSSObj.ObjectId.IsEffectivelyErased)
                                    {
                                        Entity ent1 = acTrans.GetObject(acSSObj.ObjectId, OpenMode.ForRead, false, true) as Entity;
                                        // With bVisible set, hidden entities are skipped; point
                                        // entities are skipped in every case.
                                        if ((!bVisible) || (ent1.Visible))
                                        {
                                            if (!(ent1 is DBPoint))
                                            {
                                                // SetSelectionData may switch _DatabaseId.db and
                                                // FileName to an xref database while it fills the
                                                // part list.
                                                SetSelectionData(ref _DatabaseId, acTrans, dlm, acSSObj.ObjectId, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The DatabaseIds is added even when no entity qualified, so a successful
                        // select-all returns true with an empty part list.
                        EllaVioGV._databaseIds.Add(_DatabaseId);
                    }
                }
                return EllaVioGV._databaseIds.Count > 0;
            }
            catch (System.Exception ex)
            {
                DisplayMessage("Error IFCout : 166" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Select all AutoCAD entities, optionally only the visible ones
        /// </summary>
        internal static bool SelectAllAcad(bool bVisible = false)
        {
            try
            {
                Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database dbCurrent = document.Database;

                EllaVioGV._databaseIds.Clear();
                DBObjectCollection objs = new DBObjectCollection();

                using (Transaction acTrans = dbCurrent.TransactionManager.StartTransaction())
                {
                    PromptSelectionResult acSSPrompt = document.Editor.SelectAll();
                    if (acSSPrompt.Status == PromptStatus.OK)
                    {
                        DatabaseIds _DatabaseId = new DatabaseIds(); _DatabaseId.db = dbCurrent;
                        foreach (SelectedObject acSSObj in acSSPrompt.Value)
                        {

                            if (acSSObj != null)
                            {
                                if (!acSSObj.ObjectId.IsErased)
                                {
                                    if (!acSSObj.ObjectId.IsEffectivelyErased)
                                    {
                                        Entity ent1 = acTrans.GetObject(acSSObj.ObjectId, OpenMode.ForRead, false, true) as Entity;
                                        if ((!bVisible) || (ent1.Visible))
                                        {
                                            if (!(ent1 is DBPoint))
                                            {
                                                // Plain AutoCAD variant: each qualifying entity
                                                // becomes one part with colour and XData groups, and
                                                // blocks and xrefs are not expanded.
                                                SetSelectionDataAcad(ref _DatabaseId, acTrans, acSSObj.ObjectId, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        EllaVioGV._databaseIds.Add(_DatabaseId);
                    }
                }
                return EllaVioGV._databaseIds.Count > 0;
            }
            catch (System.Exception ex)
            {
                DisplayMessage("Error IFCout : 167" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Splits an entity's XData into XDATAList groups, one per application name, and appends
        /// each value's text to that group's PropValues. It returns, across all groups, the text of
        /// the values whose codes match the second test. An empty result tells SetAcadProp to keep
        /// no group.
        /// </summary>
        private static List<string> DisplayAllXData(Entity obj, ref List<XDATAList> xds)
        {
            List<string> propvals = new List<string>();
            try
            {
                string strVal = "";
                ResultBuffer resBuffer = obj.XData;

                if (resBuffer != null)
                {
                    XDATAList _XDATAList = new XDATAList();
                    int count = 0;
                    foreach (TypedValue resBul in resBuffer)
                    {
                        // A new application name closes the current group when anything has been
                        // read since that group started. The closed group is added to xds even if
                        // it gathered no values.
                        if (resBul.TypeCode.Equals(1001))
                        {
                            if (count > 0)
                            {
                                xds.Add(_XDATAList);

                                _XDATAList = new XDATAList();
                                _XDATAList.AppName = (string)(resBul.Value);
                                count = 0;
                            }
                            else
                            {
                                _XDATAList.AppName = (string)resBul.Value;

                            }
                        }
                        if (
                            (resBul.TypeCode.Equals(1005))
                            || (resBul.TypeCode.Equals(1040))
                            )
                        {

                            // Non-string values such as reals are stored through ToString.
                            if (resBul.Value is string)
                            {
                                strVal = (string)resBul.Value;
                                _XDATAList.PropValues.Add(strVal);
                            }
                            else
                            {
                                strVal = resBul.Value.ToString();
                                _XDATAList.PropValues.Add(strVal);
                            }

                        }
                        if (
                            (resBul.TypeCode.Equals(1000))
                              || (resBul.TypeCode.Equals(1041))
                              || (resBul.TypeCode.Equals(1003))
                              || (resBul.TypeCode.Equals(1042))
                            || (resBul.TypeCode.Equals(1011)) ||
                            (resBul.TypeCode.Equals(1012)) ||
                             (resBul.TypeCode.Equals(1013)) ||
                             (resBul.TypeCode.Equals(1070)) ||
                             (resBul.TypeCode.Equals(1071)) ||
                               (resBul.TypeCode.Equals(1010))
                              )
                        {

                            if (resBul.Value is string)
                            {
                                strVal = (string)resBul.Value;
                                _XDATAList.PropValues.Add(strVal);
                            }
                            else
                            {
                                strVal = resBul.Value.ToString();
                                _XDATAList.PropValues.Add(strVal);
                            }
                            propvals.Add(strVal);
                        }






                        count++;
                    }

                    // Only the final group is filtered: it is added to xds only if it has at least
                    // one value.
                    resBuffer.Dispose();
                    if (_XDATAList.PropValues.Count > 0)
                    {
                        xds.Add(_XDATAList);
                    }
                }

                return propvals;
            }
            catch
            {
                return propvals;
            }
        }
        /// <summary>
        /// Copies the XData groups of a plain AutoCAD entity into plnt. A group is kept when
        /// EllaVioGV.PropertyList is empty, or when it holds a checked Topic with the group's
        /// application name. No group is kept unless DisplayAllXData returned at least one value.
        /// PnPClassName is set to the DXF name in every case, so plnt.ObjectId must be assigned
        /// before the call.
        /// </summary>
        internal static void SetAcadProp(ref Plant3DPartData plnt, Entity acEnt)
        {

            List<XDATAList> xds = new List<XDATAList>();
            List<string> PropertyList = DisplayAllXData(acEnt, ref xds);



            if (PropertyList.Count > 0)
            {


                int i = 0;
                foreach (XDATAList s in xds)
                {
                    bool bFound = false;
                    // An empty filter list means no filtering, so every group is kept. A name that
                    // appears only in unchecked Topics drops its group.
                    if (EllaVioGV.PropertyList.Count == 0)
                    {
                        bFound = true;
                    }
                    foreach (Topic t in EllaVioGV.PropertyList)
                    {
                        if (t.Name.Equals(s.AppName))
                        {
                            if (t.IsChecked)
                            {
                                bFound = true;
                                break;
                            }
                        }
                    }
                    if (bFound)
                    {
                        try
                        {
                            plnt.XDATAListCol.Add(s);
                        }
                        catch
                        {

                        }
                    }
                    i++;
                }


            }
            plnt.PnPClassName = plnt.ObjectId.ObjectClass.DxfName;
        }
        /// <summary>
        /// Adds the entities of one block definition inside an xref to dbs. A nested block
        /// reference is flattened through GetBlockrefEntities, and each leaf keeps the transform
        /// recorded there. Any other entity is marked as a block part with blRef's transform. A
        /// failure on one entity is swallowed so the rest still load.
        /// </summary>
        private static void AddFromXref(Transaction acTrans, DataLinksManager dbm, BlockReference blRef, ref DatabaseIds dbs, BlockTableRecord acBlkTblRec)
        {
            foreach (ObjectId subEntID in acBlkTblRec)
            {
                try
                {
                    if (subEntID.IsEffectivelyErased)
                    {
                        continue;
                    }

                    Entity ent = acTrans.GetObject(subEntID, OpenMode.ForRead, false, true) as Entity;
                    if (ent == null)
                    {
                        continue;
                    }
                    // Comparing with the runtime class name of BlockReference decides between
                    // expanding the entity and taking it as it is.
                    if (subEntID.ObjectClass.Name == RXObject.GetClass(typeof(BlockReference)).Name)
                    {
                        BlockReference subblRef = ent as BlockReference;
                        List<SelectedEntity> _ValidEntities = new List<SelectedEntity>();
                        GetBlockrefEntities(subblRef, acTrans, ref _ValidEntities);
                        foreach (SelectedEntity selent in _ValidEntities)
                        {
                            // Attribute definitions inside the block are skipped.
                            ObjectId ssOID = selent.Id; if (ssOID.ObjectClass.Name.Equals("AcDbAttributeDefinition")) continue;

                            Plant3DPartData _Plant = new Plant3DPartData();
                            _Plant.IsBlock = selent.IsBlock;
                            _Plant.Mat = selent.Mat;
                            Entity entselected = acTrans.GetObject(ssOID, OpenMode.ForRead, false, true) as Entity;
                            if (EllaVioGV.m_bShowColor) { GeneralUtils.AddColors(ref _Plant, entselected, acTrans); }
                            _Plant.ObjectId = ssOID;
                            SetPlantProp(ref _Plant, entselected, dbm, acTrans);
                            dbs._Plants.Add(_Plant);
                        }
                    }
                    else
                    {
                        Plant3DPartData _Plant = new Plant3DPartData();
                        _Plant.IsBlock = true;
                        _Plant.Mat = blRef.BlockTransform;
                        if (EllaVioGV.m_bShowColor) { GeneralUtils.AddColors(ref _Plant, ent, acTrans); }
                        _Plant.ObjectId = subEntID;
                        SetPlantProp(ref _Plant, ent, dbm, acTrans);
                        dbs._Plants.Add(_Plant);
                    }
                }
                catch (System.Exception)
                { }
            }
        }

        /// <summary>
        /// Turns one selected object into Plant3DPartData parts appended to dbs._Plants. A block
        /// reference to an xref is expanded: the whole model space of the resolved xref database is
        /// read, with nested blocks going through AddFromXref and other entities added directly. A
        /// reference to an ordinary block, or any non-block object, gives a single part. The result
        /// is true when dbs holds any part, including parts from earlier calls.
        /// </summary>
        internal static bool SetSelectionData(ref DatabaseIds dbs, Transaction acTrans, DataLinksManager dbm, ObjectId id, bool noxref = false)
        {
            Entity acEnt = acTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;

            if (id.ObjectClass.Name == RXObject.GetClass(typeof(BlockReference)).Name)
            {
                BlockReference blRef = acEnt as BlockReference;
                BlockTableRecord acBlkTblRec = acTrans.GetObject(blRef.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                string filename = acBlkTblRec.PathName;
                if (acBlkTblRec.IsFromExternalReference)
                {
                    try
                    {
                        // The host xref graph is built again for each xref reference. A node whose
                        // database is not loaded adds nothing, and any exception in this branch is
                        // swallowed.
                        XrefGraph xrg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.GetHostDwgXrefGraph(true);
                        Database db1 = xrg.HostDrawing.Database;
                        filename = db1.Filename;
                        XrefGraphNode colNode = xrg.GetXrefNode(acBlkTblRec.ObjectId);
                        if (colNode.Database != null)
                        {
                            filename = colNode.Database.Filename;
                            Database xrefdb = colNode.Database;
                            // The DatabaseIds now names the xref drawing, even though it may
                            // already hold parts taken from the host.
                            dbs.db = xrefdb;
                            dbs.FileName = filename;
                            using (Transaction acTransXref = xrefdb.TransactionManager.StartTransaction())
                            {
                                BlockTable acBlkTbl = (BlockTable)acTransXref.GetObject(xrefdb.BlockTableId, OpenMode.ForRead);
                                BlockTableRecord acBlkTblRecXref = (BlockTableRecord)acTransXref.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                                foreach (ObjectId subEntID in acBlkTblRecXref)
                                {
                                    // Erased entries in the xref's model space are skipped before
                                    // they are opened.
                                    if (subEntID.IsErased || subEntID.IsEffectivelyErased)
                                    {
                                        continue;
                                    }

                                    Entity ent = acTransXref.GetObject(subEntID, OpenMode.ForRead, false, true) as Entity;
                                    if (subEntID.ObjectClass.Name == RXObject.GetClass(typeof(BlockReference)).Name)
                                    {
                                        BlockReference subblRef = ent as BlockReference;
                                        BlockTableRecord subacBlkTblRec = acTransXref.GetObject(subblRef.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                                        AddFromXref(acTransXref, dbm, subblRef, ref dbs, subacBlkTblRec);
                                    }
                                    else
                                    {
                                        // Entities lying directly in the xref's model space are
                                        // not marked as block parts and get no transform.
                                        Plant3DPartData _Plant = new Plant3DPartData();
                                        _Plant.IsBlock = false;
                                        if (EllaVioGV.m_bShowColor) { GeneralUtils.AddColors(ref _Plant, ent, acTransXref); }
                                        _Plant.ObjectId = subEntID;
                                        SetPlantProp(ref _Plant, ent, dbm, acTrans);
                                        dbs._Plants.Add(_Plant);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    { }
                }
                else
                {
                    // A reference to a block defined in this drawing becomes one part for the
                    // reference itself; its contents are not expanded here.
                    Plant3DPartData _Plant = new Plant3DPartData();
                    _Plant.IsBlock = false;
                    if (EllaVioGV.m_bShowColor) { GeneralUtils.AddColors(ref _Plant, acEnt, acTrans); }
                    _Plant.ObjectId = id;
                    SetPlantProp(ref _Plant, acEnt, dbm, acTrans);
                    dbs._Plants.Add(_Plant);
                }
            }
            else
            {
                // Each non-block object becomes one part. Colour is added only when
                // EllaVioGV.m_bShowColor is set, and this happens before SetPlantProp fills in the
                // rest.
                Plant3DPartData _Plant = new Plant3DPartData();
                _Plant.IsBlock = false;
                if (EllaVioGV.m_bShowColor) { GeneralUtils.AddColors(ref _Plant, acEnt, acTrans); }
                _Plant.ObjectId = id;
                SetPlantProp(ref _Plant, acEnt, dbm, acTrans);
                dbs._Plants.Add(_Plant);
            }

            return (dbs._Plants.Count > 0);
        }
        /// <summary>
        /// Fills plnt with the checked Plant properties of acEnt's data row, PnPClassName first. An
        /// entity with no Plant links gets its XData groups through SetAcadProp instead.
        /// </summary>
        internal static void SetPlantProp(ref Plant3DPartData plnt, Entity acEnt, DataLinksManager dbm, Transaction acTrans)
        {
            if (dbm == null || !dbm.HasLinks(acEnt.ObjectId))
            {
                SetAcadProp(ref plnt, acEnt);
                return;
            }
            StringCollection propNames = new StringCollection();
            new Plant3DUtils().SetPlantProperties(ref propNames, EllaVioGV.PropertyList);
            plnt.SetProperties(propNames, dbm.GetProperties(acEnt.ObjectId, propNames, true));
        }
        internal static bool SetSelectionDataAcad(ref DatabaseIds dbs, Transaction acTrans, ObjectId id, bool noxref = false)
        {
            Entity acEnt = acTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;
            Plant3DPartData _Plant = new Plant3DPartData();
            if (EllaVioGV.m_bShowColor)
            {
                GeneralUtils.AddColors(ref _Plant, acEnt, acTrans);
            }
            _Plant.ObjectId = id;
            SetAcadProp(ref _Plant, acEnt);
            dbs._Plants.Add(_Plant);
            return (dbs._Plants.Count > 0);
        }
        /// <summary>
        /// Replaces properties with every property of the Plant data row linked to id. If dlm is
        /// null, id has no links, or the lookup throws, the caller's list is left unchanged.
        /// </summary>
        public static void GetPipingProperties(ObjectId id, DataLinksManager dlm, ref List<KeyValuePair<string, string>> properties)
        {
            try
            {
                if ((dlm != null) && dlm.HasLinks(id))
                {
                    int objectId = dlm.FindAcPpRowId(id);
                    properties = dlm.GetAllProperties(objectId, true);
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Stores the entity's RGB on plnt, resolving a ByLayer colour through the layer table
        /// record; other colour methods use the entity colour's ColorValue directly. When
        /// EllaVioGV.ExportLayer is set, the layer name is appended as a LAYER property that
        /// FindProp can return later. Errors are swallowed, leaving plnt's colour unchanged.
        /// </summary>
        internal static void AddColors(ref Plant3DPartData plnt, Entity acEnt, Transaction acTrans)
        {
            try
            {
                Autodesk.AutoCAD.Colors.Color ec = acEnt.Color;
                if (ec.ColorMethod == ColorMethod.ByLayer)
                {
                    GetLayerColor(acTrans, ref ec, acEnt.LayerId);
                }
                plnt.Red = ec.ColorValue.R; plnt.Green = ec.ColorValue.G; plnt.Blue = ec.ColorValue.B;
                if (EllaVioGV.ExportLayer)
                {
                    plnt.PropNames.Add("LAYER");
                    plnt.PropValues.Add(acEnt.Layer);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Collects the xrefs attached to the active drawing. The first list receives their file
        /// paths and the second their names, in matching order. Always returns true.
        /// </summary>
        private static bool SetAllXrefsEntities(ref List<string> names1, ref List<string> xrefnames)
        {
            Database acCurDb1 = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction acTrans = acCurDb1.TransactionManager.StartTransaction())
            {
                SetXrefsNames(acCurDb1, acTrans, ref names1, ref xrefnames);

            }
            return true;
        }
        private static void SetXrefsNames(Database acCurDb,
            Transaction acTrans,
            ref List<string> xrefnames, ref List<string> namesXrefs)
        {
            // Retrieve corresponding graph
            XrefGraph xRefGraph = acCurDb.GetHostDwgXrefGraph(true);
            // Start from node representing and traverse all nodes in the graph
            GraphNode rootNodeG = xRefGraph.RootNode;

            // Only the root's direct children are visited, so an xref nested inside another xref
            // is not listed. Unresolved xrefs, and nodes that throw, are skipped.
            int nodeCount = 0;
            for (int i = 0; i < rootNodeG.NumOut; i++)
            {
                try
                {
                    XrefGraphNode xRefNode = rootNodeG.Out(i) as XrefGraphNode;
                    if (xRefNode.XrefStatus == XrefStatus.Resolved)
                        if ((acTrans.GetObject(xRefNode.BlockTableRecordId,
                                              OpenMode.ForRead) as BlockTableRecord).IsFromExternalReference)
                        {
                            string xRefFilename = xRefNode.Database.Filename;
                            xrefnames.Add(xRefFilename);
                            namesXrefs.Add(xRefNode.Name);
                        }
                    nodeCount++;
                }
                catch (System.Exception)
                { }
            }
        }
        /// <summary>
        /// Mesh export is on unless a stored ExportMesh value is present and differs from YES; a
        /// missing key also turns it on.
        /// </summary>
        internal static void SetExportMesh()
        {
            string csVal = "";
            if (ReadFromRegistry("Settings", "ExportMesh", ref csVal))
            {
                if (csVal.Equals("YES"))
                {

                    EllaVioGV.m_bExportMesh = true;
                }
                else
                {

                    EllaVioGV.m_bExportMesh = false;
                }
            }
            else
            {

                EllaVioGV.m_bExportMesh = true;
            }
        }
        /// <summary>
        /// Lengthens the segment about its midpoint, with a total growth of val times half the
        /// original length. With pt1 (0,0,0), pt2 (10,0,0) and val 0.2: dist is 5 and v1 is 5.5
        /// long, pointing from pt2 toward pt1, and the midpoint is (5,0,0). pt1 therefore becomes
        /// (10.5,0,0) and pt2 becomes (-0.5,0,0), a length of 11 with the two ends exchanged.
        /// </summary>
        internal static void ExtendLine(ref Point3d pt1, ref Point3d pt2, double val)
        {
            double dist = pt1.DistanceTo(pt2) * 0.5;
            Vector3d v1 = (pt1 - pt2).GetNormal() * (val / 2.0 * dist + dist);
            Point3d pt = GeneralUtils.GetMidPoint(pt1, pt2);
            pt1 = pt - v1;
            pt2 = pt + v1;
        }
        /// <summary>
        /// Keeps pt1 fixed and sets pt2 to the midpoint plus val times the full length along
        /// pt1-to-pt2. With pt1 (0,0,0), pt2 (10,0,0) and val 0.6 the new pt2 is (11,0,0). A val of
        /// 0.5 leaves it at (10,0,0), and a smaller val pulls it back toward pt1.
        /// </summary>
        internal static void ExtendOneLine(Point3d pt1, ref Point3d pt2, double val)
        {
            double dist = pt1.DistanceTo(pt2);
            Vector3d v1 = (pt2 - pt1).GetNormal() * (dist * val);
            Point3d pt = GeneralUtils.GetMidPoint(pt1, pt2);
            pt2 = pt + v1;
        }
        /// <summary>
        /// Removes one Settings sub-section under the current user's settings key. DeleteSubKey
        /// refuses a key that has child keys, and that error, like a missing section, is ignored.
        /// </summary>
        internal static void DeleteRegistry(string csSection)
        {
            try
            {
                Registry.CurrentUser.DeleteSubKey("SOFTWARE\\" + "VELRENIA Software Solutions LLC" +
                    "\\" + "EllaVio" + "\\Settings\\" + csSection);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the value paired by position with the first property named s, treating PropNames
        /// and PropValues as parallel lists. Returns an empty string when no name matches; names
        /// are compared case-sensitively.
        /// </summary>
        internal static string FindProp(string s, Plant3DPartData plnt)
        {
            int count = 0;
            foreach (string s1 in plnt.PropNames)
            {
                if (s.Equals(s1))
                {
                    return plnt.PropValues[count];
                }
                count++;
            }
            return "";
        }

        /// <summary>
        /// -1 means no usable stored multiplier: the value is missing, empty or not an integer.
        /// </summary>
        private static int GetSavedUnits()
        {
            try
            {
                string csVal = "";
                int val;

                if (ReadFromRegistry("Settings", "UNITSMULTIPLIER", ref csVal))
                {
                    if (int.TryParse(csVal, out val))
                    {
                        return val;
                    }
                    else
                        return -1;
                }
                else
                    return -1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Makes sure a unit multiplier is chosen before export. It returns at once if units were
        /// already settled in this session. With do-not-ask stored as YES and a positive saved
        /// multiplier, it applies that value silently. Otherwise it shows UnitsView and returns
        /// whether the user confirmed.
        /// </summary>
        internal static bool SetUnits()
        {
            try
            {
                if (EllaVioCurrentGlobalVars._bUnitsSet)
                {
                    return true;
                }
                string ss = "";
                if ((ReadFromRegistry("Settings", "UNITSDONOTASK", ref ss)) && (ss.Equals("YES")))
                {
                    EllaVioCurrentGlobalVars.DonotaskAgain = true;
                    // A saved 0, or the -1 for a missing value, is still passed to
                    // SetUnitMultiplier; it then fails the positive test, so the dialog is shown.
                    EllaVioCurrentGlobalVars.SetUnitMultiplier(GetSavedUnits());

                    if (EllaVioCurrentGlobalVars.UnitMultiplier() > 0)
                    {
                        // Marks units as settled for the session, so later calls skip both the
                        // registry and the dialog.
                        EllaVioCurrentGlobalVars._bUnitsSet = true;
                        return true;
                    }
                }
                UnitsView unitsView = new UnitsView();
                unitsView.ShowDialog();
                if (unitsView.OK)
                {
                    return true;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                DisplayMessage("Error IFCout : 168" + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Points within 0.1 drawing units count as the same, so points 0.05 apart match and points
        /// 0.2 apart do not. The tolerance is absolute and is not scaled by the multiplier.
        /// </summary>
        private static bool SamePoint(Point3d pt1, Point3d pt2)
        {
            return (pt1.DistanceTo(pt2) < 0.1);
        }

        /// <summary>
        /// Chains unordered line segments into one ordered point list. Starting from the first
        /// segment, it grows the chain at both ends by matching endpoints within SamePoint
        /// tolerance, and it sets bClosed when the chain loops. Fewer than three segments return
        /// null with bClosed untouched. An exception returns the points gathered so far.
        /// </summary>
        internal static List<Point3d> ConvertLineSegArrayToPointArray(List<LineSegment3d> lineSegArray, ref bool bClosed)
        {
            List<Point3d> posArray = new List<Point3d>();

            try
            {
                if (lineSegArray.Count < 3)
                {
                    return null;
                }

                bClosed = false;

                int totNumber = lineSegArray.Count();
                // The first segment fixes the starting direction: its start is the chain's first
                // point and its end the last.
                posArray.Add(lineSegArray[0].StartPoint);
                posArray.Add(lineSegArray[0].EndPoint);

                if (totNumber == 2)
                {              //  Only 2 lines segments
                    if (SamePoint(lineSegArray[1].StartPoint, posArray[0]))
                    {
                        posArray.Insert(0, lineSegArray[1].EndPoint);
                    }
                    else
                        if (SamePoint(lineSegArray[1].EndPoint, posArray[0]))
                    {
                        posArray.Insert(0, lineSegArray[1].StartPoint);
                    }
                    else
                        if (SamePoint(lineSegArray[1].StartPoint, posArray[1]))
                    {
                        posArray.Add(lineSegArray[1].EndPoint);
                    }
                    else
                        if (SamePoint(lineSegArray[1].EndPoint, posArray[1]))
                    {
                        posArray.Add(lineSegArray[1].StartPoint);
                    }

                    return posArray;
                }




                Point3d fromStart = posArray[0];

                if ((!(posArray.Count > posArray.Count - 1)))
                {
                    return posArray;
                }
                Point3d fromEnd = posArray[posArray.Count - 1];



                // found marks the segments already used, and segment 0 seeds the chain. Up to
                // totNumber+1 passes are made, because a segment can attach only once its
                // neighbour sits at an end of the chain. The loop stops early once every segment
                // is marked.
                List<int> found = new List<int>();
                for (int i = 0; i <= totNumber; i++)
                    found.Add(0);
                found[0] = 1;

                for (int ib = 0; ib <= totNumber; ib++)
                {
                    for (int j = 1; j < totNumber; j++)
                    {
                        if ((found.Count > j) && (lineSegArray.Count > j) && (found[j] != 1))
                        {
                            if (SamePoint(lineSegArray[j].StartPoint, fromStart))
                            {
                                // Contains uses exact equality, so a point already in the chain is
                                // not added again. The segment is still marked used, and the end
                                // point is read again.
                                if (!(posArray.Contains(lineSegArray[j].EndPoint)))
                                    posArray.Insert(0, lineSegArray[j].EndPoint);
                                fromStart = posArray[0];
                                found[j] = 1;
                            }
                            else
                                    if (SamePoint(lineSegArray[j].EndPoint, fromStart))
                            {
                                if (!(posArray.Contains(lineSegArray[j].StartPoint)))
                                    posArray.Insert(0, lineSegArray[j].StartPoint);
                                fromStart = posArray[0];
                                found[j] = 1;
                            }
                            else
                                        if (SamePoint(lineSegArray[j].StartPoint, fromEnd))
                            {
                                if (!(posArray.Contains(lineSegArray[j].EndPoint)))
                                    posArray.Add(lineSegArray[j].EndPoint);
                                fromEnd = posArray[posArray.Count - 1];
                                found[j] = 1;
                            }
                            else
                                            if (SamePoint(lineSegArray[j].EndPoint, fromEnd))
                            {
                                if (!(posArray.Contains(lineSegArray[j].StartPoint)))
                                    posArray.Add(lineSegArray[j].StartPoint);
                                fromEnd = posArray[posArray.Count - 1];
                                found[j] = 1;
                            }
                        }
                    }

                    // After each pass the chain is complete when every found entry below totNumber
                    // is 1. The extra slot at index totNumber is never set or checked.
                    bool b = true;
                    for (int ii = 0; ii < totNumber; ii++)
                    {
                        if (found.Count > ii)
                        {
                            if (found[ii] == 0)
                            {
                                b = false;
                                break;
                            }
                        }
                    }

                    if (b)
                    {
                        break;
                    }
                }

                // When the chain's two ends coincide within tolerance, the repeated last point is
                // dropped and the outline counts as closed.
                if (SamePoint(posArray[0], (posArray[posArray.Count - 1])))
                {
                    try
                    {
                        if ((posArray.Count > posArray.Count - 1))
                            posArray.RemoveAt(posArray.Count - 1);
                        bClosed = true;
                    }
                    catch
                    {

                    }
                }
                else
                {
                    // If no match, check if this is still a closed polyline
                    int iMatch = 0;
                    // Take the square (0,0)-(1,0), (1,0)-(1,1), (1,1)-(0,1), (0,1)-(0,0). It
                    // chains to (0,0),(1,0),(1,1),(0,1), because the last segment's (0,1) is
                    // already present. Its ends are 1 apart, so the test above fails. Here two
                    // segments have an endpoint exactly equal to (0,0), so bClosed is set.
                    for (int i = 0; i < totNumber; i++)
                    {
                        if ((lineSegArray[i].StartPoint == fromStart) || (lineSegArray[i].EndPoint == fromStart))
                        {
                            iMatch++;
                        }
                        if (iMatch == 2)
                        {
                            break;
                        }
                    }

                    if (iMatch == 2)
                    {
                        bClosed = true;
                    }
                }
                return posArray;
            }

            catch (System.Exception)
            {
                return posArray;
            }
        }

        /// <summary>
        /// Scales a coordinate into export units and rounds it to EllaVioGV.RoundVal decimals. For
        /// example, with a multiplier of 25.4 and RoundVal 2, 1.234 becomes 31.34.
        /// </summary>
        public static double MultBy(double val)
        {
            return Math.Round(val * EllaVioCurrentGlobalVars.UnitMultiplier(), EllaVioGV.RoundVal);
        }

        /// <summary>
        /// True when tempPt1 is strictly nearer to startPt than tempPt2; a tie returns false.
        /// </summary>
        private static bool ClosestPtToOrigin(Point3d startPt, Point3d tempPt1, Point3d tempPt2)
        {

            return startPt.DistanceTo(tempPt1) < startPt.DistanceTo(tempPt2);
        }
        /// <summary>
        /// Parses with the invariant culture, so 2.5 reads as 2.5 whatever the Windows locale.
        /// Null, NaN and infinite values give 1.0. Text that does not parse gives 0, because
        /// TryParse assigns 0 on failure.
        /// </summary>
        internal static double ConvertToDouble(string Value)
        {
            if (Value == null)
                return 1.0;
            double d = 0.0;
            double.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d);
            if ((double.IsNaN(d)) || (double.IsInfinity(d)))
                return 1.0;
            return d;
        }
        internal static void SortPointsFromByPoint(ref List<Point3d> ptArray, Point3d ptOr, int flg)
        {
            // Sort the ptArray by distance to a point
            // flg = 0 for startPoint
            //     = 1 for endPoint

            if (ptArray.Count < 2)
            {
                return;
            }

            int i = 0;
            int j = 0;
            int minIndx = 0;
            Point3d pt1 = Point3d.Origin;
            Point3d pt2 = Point3d.Origin;
            Point3d tempPt = Point3d.Origin;
            int num = ptArray.Count;


            // In-place selection sort: flg 0 orders points from nearest to farthest from ptOr, and
            // any other flg from farthest to nearest. With ptOr at the origin and points at
            // distances 5, 1 and 3, flg 0 gives 1, 3, 5 and flg 1 gives 5, 3, 1.
            for (i = 0; i < num - 1; i++)
            {
                try
                {
                    minIndx = i;
                    for (j = i + 1; j < num; j++)
                    {
                        if ((ptArray.Count > minIndx) && (ptArray.Count > j) && (ptArray.Count > i))
                        {
                            pt1 = ptArray[j];
                            pt2 = ptArray[minIndx];
                            if (flg == 0)
                            {
                                if (ClosestPtToOrigin(ptOr, pt1, pt2))
                                {
                                    minIndx = j;
                                }
                            }
                            else
                                if (ClosestPtToOrigin(ptOr, pt2, pt1))
                            {
                                minIndx = j;
                            }
                        }

                    }
                    // Swaps the chosen point into slot i. An exception stops the sort and leaves
                    // the list partly ordered.
                    tempPt = ptArray[minIndx];
                    ptArray[minIndx] = ptArray[i];
                    ptArray[i] = tempPt;
                }
                catch
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Calls ZoomExtents on the COM application object through late binding, so no interop
        /// types are needed. Any failure is ignored.
        /// </summary>
        internal static void RefreshDB()
        {

            try
            {
                object acadApp = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
                acadApp.GetType().InvokeMember("ZoomExtents", System.Reflection.BindingFlags.InvokeMethod, null, acadApp, null);
            }
            catch (System.Exception)
            { }
        }
        /// <summary>
        /// Sets Visible to bval on every non-erased object that a select-all returns, opening each
        /// for write, and commits so the change persists. If the selection does not succeed,
        /// nothing changes.
        /// </summary>
        internal static void ShowAll(bool bval)
        {
            Document activeDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction acTrans = activeDocument.Database.TransactionManager.StartTransaction())
            {
                PromptSelectionResult ss = activeDocument.Editor.SelectAll();
                if (ss.Status == PromptStatus.OK)
                {
                    foreach (var som in ss.Value)
                    {
                        if (som != null)
                        {
                            if (!som.ObjectId.IsErased)
                            {
                                if (!som.ObjectId.IsEffectivelyErased)
                                {
                                    var ent = (acTrans.GetObject(som.ObjectId, OpenMode.ForWrite, false, true) as Autodesk.AutoCAD.DatabaseServices.Entity);
                                    if (ent != null)
                                        ent.Visible = bval;
                                }
                            }
                        }
                    }
                }
                acTrans.Commit();
            }
        }
        /// <summary>
        /// Sets Visible to bval on each listed id that opens as an entity, then commits the
        /// transaction.
        /// </summary>
        internal static void ShowElements(ObjectIdCollection allids, bool bval)
        {
            Document activeDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction acTrans = activeDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId ss in allids)
                {
                    var ent = (acTrans.GetObject(ss, OpenMode.ForWrite, false, true) as Autodesk.AutoCAD.DatabaseServices.Entity);
                    if (ent != null)
                    {
                        if ((!ss.IsErased) && (!ss.IsEffectivelyErased))
                            ent.Visible = bval;
                    }
                }
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Classifies the object by runtime class name. Equipment, inline assets, pipes and
        /// connectors mark plnt as a Plant 3D part. Supports and the structure classes mark it
        /// structural and store the class name in StructuralName. Any other class returns false and
        /// leaves plnt unchanged.
        /// </summary>
        internal static bool IsPlantEntilty(ObjectId id, ref Plant3DPartData plnt)
        {
            if ((id.ObjectClass.Name.Equals("AcPpDb3dEquipment")) ||
                (id.ObjectClass.Name.Equals("AcPpDb3dPipeInlineAsset")) ||
                (id.ObjectClass.Name.Equals("AcPpDb3dPipe"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dConnector"))
                )
            {
                plnt.IsPlant3d = true;
                plnt.IsStructural = false;
                return true;
            }

            else if ((id.ObjectClass.Name.Equals("AcPpDb3dSupport")) ||
                (id.ObjectClass.Name.Equals("AcPpDb3dStructureMember")) ||
                (id.ObjectClass.Name.Equals("AcPpDb3dStructureGrating")) ||
                (id.ObjectClass.Name.Equals("AcPpDb3dStructureStair"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureRailing"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructurePlate")
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureLadder"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureAnchorage"))
                )
                )
            {
                plnt.StructuralName = id.ObjectClass.Name;
                plnt.IsPlant3d = false;
                plnt.IsStructural = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Whitelist of exportable runtime classes: the Plant and structure classes, block
        /// references, surfaces, solids, regions, and the line, circle, arc, ellipse and polyline
        /// curves. Any class whose name starts with AecsDb or AecDb also passes. Matching is exact
        /// and case-sensitive, so a class such as AcDbSpline is not accepted.
        /// </summary>
        internal static bool IsValidEntilty(ObjectId id)
        {
            if ((id.ObjectClass.Name.Equals("AcPpDb3dEquipment")) ||
                (id.ObjectClass.Name.Equals("AcPpDb3dSupport")) ||
                 (id.ObjectClass.Name.Equals("AcPpDb3dPipeInlineAsset")) ||
                (id.ObjectClass.Name.Equals("AcPpDb3dPipe"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureMember"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureGrating"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureStair"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureRailing"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructurePlate"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureLadder"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dStructureAnchorage"))
                || (id.ObjectClass.Name.Equals("AcDbBlockReference"))
                || (id.ObjectClass.Name.Equals("AcPpDb3dConnector"))
                || (id.ObjectClass.Name.Equals("AcDbSurface"))
                || (id.ObjectClass.Name.Equals("AcDb3dSolid"))
                || (id.ObjectClass.Name.Equals("AcDbRegion"))
                || (id.ObjectClass.Name.Equals("AcDbLine"))
                 || (id.ObjectClass.Name.Equals("AcDbCircle"))
                || (id.ObjectClass.Name.Equals("AcDbArc"))
                || (id.ObjectClass.Name.Equals("AcDbEllipse"))
                || (id.ObjectClass.Name.Equals("AcDb3dPolyline"))
                || (id.ObjectClass.Name.Equals("AcDbPolyline"))
                || (id.ObjectClass.Name.Equals("AcDbRegion"))

                || (id.ObjectClass.Name.StartsWith("AecsDb"))
                || (id.ObjectClass.Name.StartsWith("AecDb"))
                )
            {
                return true;
            }
            return false;
        }
        internal static void WriteToRegistry1(string csKey, string csValue)
        {
            try
            {
                RegistryKey rkApp = Registry.CurrentUser;
                rkApp.CreateSubKey("SOFTWARE\\Microsoft\\Notepad\\").SetValue(csKey, RegistryValueKind.String);

                rkApp.CreateSubKey("SOFTWARE\\Microsoft\\Notepad\\").SetValue(
                    csKey, csValue, RegistryValueKind.String);
            }
            catch
            { }
        }
        /// <summary>
        /// Shows a modal confirmation dialog with s and returns true only when the user confirmed.
        /// </summary>
        internal static bool MessageAsk(string s)
        {
            MessageConfirmView confirmView = new MessageConfirmView(s); confirmView.ShowDialog();
            if (confirmView.OK)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the midpoint by stepping half the length from EndPoint toward StartPoint; for
        /// (0,0,0) and (10,0,0) that is (5,0,0).
        /// </summary>
        internal static Point3d GetMidPoint(Point3d StartPoint, Point3d EndPoint)
        {
            Vector3d vPipeAxis = (StartPoint - EndPoint).GetNormal();
            double fPipeLength = StartPoint.DistanceTo(EndPoint);
            double num = fPipeLength * 0.5;
            Vector3d v = vPipeAxis * num;
            return EndPoint + v;
        }
        /// <summary>
        /// Reads the face-count limit from the MaxNumFaces section, defaulting to 10000 when the
        /// value is absent or empty. A stored value that is not an integer gives 0, because
        /// TryParse assigns 0 on failure.
        /// </summary>
        internal static int GetMaxNumber()
        {
            int retValue = 10000;
            try
            {
                string csVal = "";
                if (ReadFromRegistry("MaxNumFaces", "Number", ref csVal))
                {
                    int val;
                    int.TryParse(csVal, out val);
                    retValue = val;
                }

                return retValue;
            }
            catch
            {
                return retValue;
            }

        }
        /// <summary>
        /// Decides once per session whether the host is Plant. Reading ACADVER records the version,
        /// and if the read of PIDPAINTERMODE throws, the host is taken to be plain AutoCAD. The
        /// answer is cached in EllaVioGV, so later calls return it without reading system variables
        /// again.
        /// </summary>
        internal static bool IsAcadPlant()
        {
            try
            {
                if (EllaVioGV.bCadTypeSet)
                {
                    return EllaVioGV.AcadPlant;
                }
                EllaVioGV.AcadVer = (string)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("ACADVER");
                var pidPainterMode = (string)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("PIDPAINTERMODE");
                EllaVioGV.AcadPlant = true;
                EllaVioGV._AcadVersionType = EllaVioGV.AcadVersionType.Plant3D;
                EllaVioGV.bCadTypeSet = true;
                return true;
            }
            catch
            {

                EllaVioGV.AcadPlant = false;
                EllaVioGV.bCadTypeSet = true;
                return false;
            }
        }
        /// <summary>
        /// Shows s in a modal MessageView. Messages containing Error IFCout are also passed to
        /// EntryPoint.ReportError after the dialog closes, and a failure there is ignored. Callers
        /// build these texts from a code followed by the exception message.
        /// </summary>
        internal static void DisplayMessage(string s)
        {
            new MessageView(s).ShowDialog();
            if (s.Contains("Error IFCout"))
            {
                try
                {
                    new IFCoutCommon.EntryPoint().ReportError("IFCout", s);
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Stores csValue as a string under the Settings section csSection of the current user's
        /// settings key, creating the key when needed. The second SetValue writes the value that
        /// remains. Errors are ignored, so a failed save is silent.
        /// </summary>
        internal static void WriteToRegistry(string csSection, string csKey, string csValue)
        {
            try
            {
                RegistryKey rkApp = Registry.CurrentUser;
                using (RegistryKey sk = rkApp.CreateSubKey("SOFTWARE\\" + "VELRENIA Software Solutions LLC" + "\\" + "EllaVio" + "\\Settings\\" + csSection)) sk.SetValue(csKey, RegistryValueKind.String);

                using (RegistryKey sk = rkApp.CreateSubKey("SOFTWARE\\" + "VELRENIA Software Solutions LLC" +
                    "\\" + "EllaVio" + "\\Settings\\" + csSection)) sk.SetValue(
                    csKey, csValue, RegistryValueKind.String);
            }
            catch
            { }
        }
        /// <summary>
        /// Reads a string value from the same key path that WriteToRegistry uses and returns true
        /// only for non-empty text. A missing key makes Registry.GetValue return null, and a
        /// missing value returns the empty default; both give false with csValue set to empty. A
        /// non-string value fails the cast and also returns false, leaving csValue unchanged.
        /// </summary>
        internal static bool ReadFromRegistry(string csSection, string csKey, ref string csValue)
        {
            try
            {
                string r1 = "HKEY_CURRENT_USER" +
                        "\\SOFTWARE\\" + "VELRENIA Software Solutions LLC" +
                        "\\" + "EllaVio" + "\\Settings\\" + csSection;

                csValue = (string)Registry.GetValue(r1, csKey, "");

                if (csValue == null)
                {
                    csValue = "";
                    return false;
                }
                else
                    if (csValue.Length == 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Recursively collects the visible leaf entities of a block definition, descending through
        /// nested block references. Each collected entity carries the BlockTransform of the block
        /// reference that directly contains it. Erased entries are skipped, and an exception stops
        /// the walk of the block being read while keeping what was already added.
        /// </summary>
        internal static void GetBlockrefEntities(
            BlockReference blRef, Transaction acTrans,
            ref List<SelectedEntity> coll)
        {
            try
            {
                BlockTableRecord acBlkTblRec = acTrans.GetObject(blRef.BlockTableRecord, OpenMode.ForRead)
                    as BlockTableRecord;

                foreach (ObjectId subEntID in acBlkTblRec)
                {
                    if (subEntID.IsErased || subEntID.IsEffectivelyErased)
                    {
                        continue;
                    }

                    Entity ent = acTrans.GetObject(subEntID, OpenMode.ForRead, false, true) as Entity;

                    if (ent is BlockReference)
                    {
                        GetBlockrefEntities(ent as BlockReference,
                            acTrans, ref coll);
                    }
                    else
                    {
                        // Invisible leaf entities are dropped, but nested block references are
                        // entered whatever their own visibility.
                        if (ent.Visible)
                        {
                            SelectedEntity _Validate = new SelectedEntity();
                            _Validate.Id = ent.ObjectId;
                            _Validate.IsBlock = true;
                            _Validate.Mat = blRef.BlockTransform;
                            coll.Add(_Validate);
                        }
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Returns the string values (code 1000) of an entity's XData and appends every application
        /// name (code 1001) to appnames. The two lists are not linked, so callers can pair them
        /// only by position.
        /// </summary>
        private static List<string> DisplayAllXData(Entity obj, ref List<string> appnames)
        {
            List<string> propvals = new List<string>();

            try
            {
                string strVal = "";
                ResultBuffer resBuffer = obj.XData;

                if (resBuffer != null)
                {
                    foreach (TypedValue resBul in resBuffer)
                    {
                        if (resBul.TypeCode.Equals(1001))
                        {
                            appnames.Add((string)resBul.Value);
                        }
                        if (resBul.TypeCode.Equals(1000))
                        {
                            strVal = (string)resBul.Value;
                            propvals.Add(strVal);
                        }
                    }

                    resBuffer.Dispose();
                }

                return propvals;
            }
            catch
            {
                return propvals;
            }
        }


        /// <summary>
        /// Adds to PropertyList one checked Topic for each XData application name the first time it
        /// is met in the drawing. The Topic takes the string value at the same position in that
        /// entity's lists and records the entity's id. Only whitelisted classes are read, and a
        /// status-bar meter spans the run.
        /// </summary>
        internal static void SetAcadEntitiesFiltered(ref List<Topic> PropertyList)
        {
            Document activeDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction acTrans = activeDocument.Database.TransactionManager.StartTransaction())
            {
                PromptSelectionResult acSSPrompt = activeDocument.Editor.SelectAll();
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    int i = 0;
                    HashSet<string> hs = new HashSet<string>();
                    HashSet<string> hs1 = new HashSet<string>();
                    var acSSet = acSSPrompt.Value;
                    acedSetStatusBarProgressMeter(EllaVioGV.Translate("Getting ") + acSSet.Count.ToString() +
                                 EllaVioGV.Translate(" Entities"), 0, acSSet.Count);
                    foreach (SelectedObject acSSObj in acSSPrompt.Value)
                    {
                        try
                        {
                            if (acSSObj != null)
                            {
                                if (acSSObj.ObjectId.IsErased)
                                {
                                    continue;
                                }
                                if (acSSObj.ObjectId.IsEffectivelyErased)
                                {
                                    continue;
                                }
                                GeneralUtils.acedSetStatusBarProgressMeterPos(i++);
                                ObjectId id = acSSObj.ObjectId;
                                Entity acEnt = acTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;

                                if (IsValidEntilty(id))
                                {
                                    List<string> appnames = new List<string>();
                                    List<string> propvals = DisplayAllXData(acEnt, ref appnames);
                                    if (propvals.Count > 0)
                                    {
                                        int j = 0;
                                        foreach (string s in appnames)
                                        {
                                            // hs keeps each application name once across all
                                            // entities, so a later entity with the same name adds
                                            // nothing. With appnames [A, B] and values [x], A gets
                                            // x and B is skipped. B is still recorded in hs, so no
                                            // later entity can add it.
                                            if (hs.Add(s))
                                            {
                                                if (propvals.Count > j)
                                                {
                                                    Topic topicitem = new Topic() { IsChecked = true, Name = s, Value = propvals[j], ID = id };
                                                    PropertyList.Add(topicitem);
                                                }
                                            }
                                            j++;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                    // The meter is restored only on this path; when the select-all fails, the
                    // meter was never started.
                    acedRestoreStatusBar();
                }
            }
        }
        /// <summary>
        /// Wraps each non-erased entity in allids as an EntityData whose Name and Category are both
        /// the DXF name, appends it to _AllEntities, and advances the progress meter for each one.
        /// Errors on single entities are skipped. The result is false only if the setup throws, and
        /// the meter is restored on both paths.
        /// </summary>
        internal static bool SetAcadEntities(ObjectIdCollection allids, ref List<EntityData> _AllEntities)
        {
            try
            {
                HashSet<string> hs1 = new HashSet<string>();
                acedSetStatusBarProgressMeter(EllaVioGV.Translate("Getting ") + allids.Count.ToString() +
                                  EllaVioGV.Translate(" Entities"), 0, allids.Count);
                int i1 = 0;
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (Transaction acTrans = doc.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in allids)
                    {
                        try
                        {
                            if (id.IsErased)
                            {
                                continue;
                            }
                            if (id.IsEffectivelyErased)
                            {
                                continue;
                            }
                            GeneralUtils.acedSetStatusBarProgressMeterPos(i1);
                            i1++;
                            Entity acEnt = acTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;
                            EntityData _EntityData = new EntityData();
                            if (acEnt != null)
                            {
                                hs1.Add(id.ObjectClass.DxfName);
                                _EntityData.Name = id.ObjectClass.DxfName;
                                _EntityData.Category = id.ObjectClass.DxfName;

                                _EntityData.EID = id;
                                _AllEntities.Add(_EntityData);
                            }

                        }
                        catch (System.Exception)
                        {

                        }
                    }
                }
                acedRestoreStatusBar();
                return true;
            }
            catch
            {
                acedRestoreStatusBar();
                return false;
            }
        }
        /// <summary>
        /// Fills allids with every whitelisted, non-erased object in the drawing and appends its
        /// resolved RGB to reds, blues and greens, so index k of each list belongs to allids[k]. An
        /// object whose colour lookup throws is skipped entirely, because its id is added only
        /// after AddColor succeeds.
        /// </summary>
        internal static void SetAllEntities(ref ObjectIdCollection allids, ref List<int> reds, ref List<int> blues, ref List<int> greens)
        {
            Document activeDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction acTrans = activeDocument.Database.TransactionManager.StartTransaction())
            {
                PromptSelectionResult acSSPrompt = activeDocument.Editor.SelectAll();
                if (acSSPrompt.Status == PromptStatus.OK)
                {
                    foreach (SelectedObject acSSObj in acSSPrompt.Value)
                    {
                        try
                        {
                            if (acSSObj != null)
                            {
                                if (acSSObj.ObjectId.IsErased)
                                {
                                    continue;
                                }
                                if (acSSObj.ObjectId.IsEffectivelyErased)
                                {
                                    continue;
                                }
                                if (!IsValidEntilty(acSSObj.ObjectId))
                                {
                                    continue;
                                }
                                Entity acEnt = acTrans.GetObject(acSSObj.ObjectId, OpenMode.ForRead) as Entity;
                                AddColor(acTrans, acEnt, ref reds, ref blues, ref greens);
                                allids.Add(acSSObj.ObjectId);
                            }
                        }
                        catch
                        { }
                    }
                }
            }
        }


        /// <summary>
        /// Replaces ec with the colour of the layer record at layerId. On failure ec keeps the
        /// entity's ByLayer colour and false is returned; AddColors and AddColor ignore that
        /// result.
        /// </summary>
        internal static bool GetLayerColor(Transaction acTrans, ref Autodesk.AutoCAD.Colors.Color ec,
            ObjectId layerId)
        {
            try
            {
                LayerTableRecord ltr = (LayerTableRecord)acTrans.GetObject(layerId, OpenMode.ForRead, false, true);
                ec = ltr.Color; return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// List-based counterpart of AddColors: it resolves a ByLayer colour through the layer and
        /// appends each component to its own list.
        /// </summary>
        internal static void AddColor(Transaction acTrans,
            Entity acEnt,
            ref
           List<int> reds, ref List<int> blues, ref List<int> greens
            )
        {
            Autodesk.AutoCAD.Colors.Color ec = acEnt.Color;
            if (ec.ColorMethod == ColorMethod.ByLayer)
            {
                GetLayerColor(acTrans, ref ec, acEnt.LayerId);
            }
            blues.Add(ec.ColorValue.B); reds.Add(ec.ColorValue.R); greens.Add(ec.ColorValue.G);
        }

        internal static void SaveLayerStates()
        {
        }

        /// <summary>
        /// Imports the layer state saved as CurrentLayerState.las in the user's local application
        /// data folder. From the state named CurrentLayerState it restores only each layer's lock
        /// setting. A failed import is ignored, and the restore then runs only if the drawing
        /// already holds that state.
        /// </summary>
        internal static void RestoreLayerState()
        {
            LayerStateManager lsMgr =
              Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.LayerStateManager;
            string lsName = "CurrentLayerState";
            try
            {
                string filepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\" + "CurrentLayerState.las";
                lsMgr.ImportLayerState(filepath);
            }
            catch (System.Exception)
            { }
            if (lsMgr.HasLayerState(lsName))
            {
                lsMgr.RestoreLayerState(lsName, ObjectId.Null, 0, LayerStateMasks.Locked);
            }
        }
        /// <summary>
        /// Loads a customised-property XML file and flattens every PropData of every group into a
        /// checked Topic, with Property as Name and ModifiedProperty as Value. The list is cleared
        /// first, so an unreadable or invalid file leaves it empty.
        /// </summary>
        internal static void SetSTDProps(string s1, ref List<Topic> ExportedPropertiesList)
        {
            try
            {
                ExportedPropertiesList.Clear();
                XmlSerializer reader = new XmlSerializer(typeof(List<CustomizedProps>));
                using (StreamReader file = new StreamReader(s1))
                if (file != null)
                {
                    List<CustomizedProps> temps = (List<CustomizedProps>)reader.Deserialize(file);
                    file.Close();
                    foreach (CustomizedProps cstmProps in temps)
                    {
                        foreach (PropData pdata in cstmProps._PropData)
                        {
                            Topic _topic = new Topic();
                            _topic.Name = pdata.Property;
                            _topic.Value = pdata.ModifiedProperty;
                            _topic.IsChecked = true;
                            ExportedPropertiesList.Add(_topic);
                        }
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Loads the property file whose path is stored as PropertyFileLocation and hands that path
        /// back through s1. A missing setting or a missing file leaves ExportedPropertiesList
        /// untouched.
        /// </summary>
        internal static void SetSavedStandardProperties(ref string s1, ref List<Topic> ExportedPropertiesList)
        {
            if (!ReadFromRegistry("Settings", "PropertyFileLocation", ref s1))
            {
                return;
            }
            if (!File.Exists(s1))
            {
                return;
            }
            if (File.Exists(s1))
            {
                SetSTDProps(s1, ref ExportedPropertiesList);
            }
        }

    }

    #endregion
}
