using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System;
using Autodesk.Windows;
using EllaVio.Models;
using EllaVio.HelperClasses;

namespace IFCout_AS.HelperClasses
{
    /// <summary>
    /// Static state shared by every command and panel in the session. Values set by one command
    /// stay visible to the next until something overwrites them.
    /// </summary>
    public static class EllaVioGV
    {
        // this is a global variable class that holds the values of the variables that are used in the application

        internal static bool bAdeskAppVersion = false; //Acad app version or Standalone verion
        internal static int MaxQuaziNum = 500000;
        internal static List<CustomizedProps> _customProps = new List<CustomizedProps>(); //list used for customized property file
        internal static List<Plant3DPartData> _EntityProps = new List<Plant3DPartData>(); //Added for Plant specific names and values
        internal static ExportedPropertyMode _ExportedPropertyMode = ExportedPropertyMode.Component;

        internal static bool _bUseMapping = false;
        internal static System.Collections.Generic.HashSet<string> allProps = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// Reads the interface language code for csSection under the current user's settings key.
        /// Returns true only for a non-empty code other than "en". A missing key or value leaves
        /// csValue as "" and returns false without touching bTranslate, and so does any exception.
        /// </summary>
        public static bool ReadLangRegistry(string csSection, string csKey, ref string csValue)
        {
            try
            {
                string csKeyPath = @"HKEY_CURRENT_USER\SOFTWARE\VELRENIA Software Solutions LLC\VELRENIALanguages\Settings\" + csSection;
                csValue = (string)Microsoft.Win32.Registry.GetValue(csKeyPath, csKey, "");
                if (csValue == null)
                {
                    csValue = "";
                    return false;
                }
                if (csValue.Length == 0)
                {
                    return false;
                }
                // Turned on before the "en" test, so any other non-empty code enables translation
                // and "en" switches it back off.
                bTranslate = true;
                if (csValue.Equals("en"))
                {
                    bTranslate = false;
                    return false;
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns s unchanged unless bTranslate is set. The translator is created on first use and
        /// then reused. If creating it or the lookup throws, the original text is returned instead
        /// of an exception.
        /// </summary>
        public static string Translate(string s)
        {
            string sOriginal = s;
            string sTranslated;
            if (bTranslate)
            {
                try
                {
                    if (TranslationEntryPoint == null)
                    {
                        TranslationEntryPoint = new IFCoutCommon.EntryPoint();
                    }
                    sTranslated = TranslationEntryPoint.Translate(s);
                }
                catch
                {
                    sTranslated = sOriginal;
                }
            }
            else
            {
                return sOriginal;
            }
            return sTranslated;
        }

        /// <summary>
        /// A stored "0" disables the property type and any other stored value enables it. A missing
        /// entry or a failed read counts as disabled here.
        /// </summary>
        public static bool SetNextFlagProp(string s)
        {
            try
            {
                string sValue = "";
                if (GeneralUtils.ReadFromRegistry("PropertiesTypes", s, ref sValue))
                {
                    if (sValue.Equals("0"))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same test on the "PropertiesTypes_Acad" section, but a missing entry or a failed read
        /// counts as enabled.
        /// </summary>
        public static bool SetNextFlagPropAcad(string s)
        {
            try
            {
                string sValue = "";
                if (GeneralUtils.ReadFromRegistry("PropertiesTypes_Acad", s, ref sValue))
                {
                    if (sValue.Equals("0"))
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Same section as SetNextFlagProp, but a missing entry counts as enabled, so the two
        /// disagree for properties with no stored value.
        /// </summary>
        public static bool SetNextFlagProp1(string s)
        {
            try
            {
                string sValue = "";
                if (GeneralUtils.ReadFromRegistry("PropertiesTypes", s, ref sValue))
                {
                    if (sValue.Equals("0"))
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// name is the full manifest resource name, e.g. "IFCout_AS.Image.Refresh.png". A missing
        /// or undecodable resource gives null, so an Image shows blank instead of throwing.
        /// </summary>
        internal static BitmapSource GetEmbeddedImage(string name)
        {
            try
            {
                return BitmapFrame.Create(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name));
            }
            catch
            {
                return null;
            }
        }

        static internal bool bVELRENIAFree = false; //added for checking overall license status
        static internal bool isquazi = false;
        /// <summary>
        /// Stays null until Translate runs with bTranslate set.
        /// </summary>
        static public IFCoutCommon.EntryPoint TranslationEntryPoint = null;
        static public ReleaseVersion _ReleaseVersion = ReleaseVersion.IFC4;
        static internal List<DatabaseIds> _databaseIds = new List<DatabaseIds>(); //new list for dictionary ids
        static public Boolean _ShowColor = true;
        static public string CurrentVersion = "";
        static public bool ExportGRID = false;
        static public bool ExportWP = false;
        static public bool ExportPropWithValues = false;
        static public bool HolesWasTesselated = false;
        static public List<TreeItemExport> SavedCategories = new List<TreeItemExport>();
        static public IFCoutCommon.EntryPoint ep = null;
        static public List<Topic> PropertyList = new List<Topic>(); //list of topics saved in the properties.xml file
        static public bool bUseBooleanOperator = false;

        static public ObservableCollection<TreeViewModel> _treeModels = new ObservableCollection<TreeViewModel>(); //collection of treeviewmodels
        static public double _MinArea = 5.0;   //used for ifcspace area calculation
        static public int RoundVal = 5; // Used for rounding cartesian values
        static public Autodesk.AutoCAD.Geometry.Matrix3d TransformMatrix = Autodesk.AutoCAD.Geometry.Matrix3d.Identity;
        static public bool _bWithKnots = false;
        static public string sFile = "IFCout_ADVS_Props.xml";
        static public string sFullPath = "";
        public static bool bCadTypeSet = false; //used to determine whether the cad to ifc types are set or not
        public static bool TranformCheck = false;
        public static bool _IncludeBoltHole = true; //to control whether bolt holes in the structural connections should be exported

        static  internal string FilePath = "";
        static  internal string TempMessage = "TEMPORARILY AVAILABLE";

        static  internal string _UserId = "";
        static  internal string _ProductName = "IFCout";
        
        static  internal bool AcadPlant = false;
        static  internal string AcadVer = "";

        static  internal bool bLineWasMoved = false;
        static  internal string EntryDate = "";
        static  internal DateTime StartTime = DateTime.Now; //System.DateTime Class ;
        static  internal DateTime EndTime = DateTime.Now; //System.DateTime Class 

        static  internal string Email = ""; //email associated at the time the license is created
        static  internal string LicMessage = ""; //Error message, if any, recieved during the License verification
        static  internal Autodesk.Windows.RibbonLabel textbox = new Autodesk.Windows.RibbonLabel();
        static  internal string _AreaId = "XXX"; //Area Id manually entered for new installations
        static  internal bool _AdskCustomer = false;
        static  internal bool m_bSignedIn = false;
        static  internal string Key = "";
        static  internal string CryptoIV = "";
        static  internal string sLicenseStatus = "NOT VERIFIED";
        static  internal int _activeMode = -1; //Hole, Edit, or Move Grip

        static  internal bool bNetworkLicense = false; //+++ for Network license
        static  internal string key = "LICENSE_KEY_PLACEHOLDER"; //=== Used For License Generation
        static  internal string _VELRENIAEmail = "licensing@ifcexport.example"; //=== Email associated with IFCout
        static  internal string pingMessage = " ";
        static  internal int Timeout = 30000; //timeout for verifying the license - ms
        static  internal bool CalledFromSignInForm = false;
        static  internal string _IsPointInBoundary = "";
        static  internal string sLastMessage = "";
        static  internal bool m_bExactPoint = false; //used for picking near a point
        static  internal int bRevmo8CommandIssued = 0; //used for creating revmo8 index following an error
        static  internal List<string> LogFileLines = new List<string>(); //used for printing a log file of IFCout process
        static  internal bool IncludeXref = false; //used to set Xref option From Creat L7ifc;
        public static Boolean _bIncludeAcadEntities = false;
        /// <summary>
        /// Set by ReadLangRegistry and read by Translate.
        /// </summary>
        public static bool bTranslate = false;
        static internal string AppType = "";
        static public string ActiveDouble = ""; //Values of the active double.
        public static List<string> DocumentsActivated = new List<string>();
        static public Autodesk.AutoCAD.ApplicationServices.Document Doc = null;
        static public bool LINKo7RibbonIsLoaded = false;
        static public RibbonLabel _Linko7ConnectionLabel = null; //The Linko7 connection label that shows the username in the ribbon
        static public Autodesk.Windows.RibbonButton _StartButton = null;
        public static string SharedModelFile = "\\SharedModelFile.l7sf";
        public static string SharedModelFileXML = "\\SharedModelFile.xml";
        public static TVNode TreeRootNode = null;
        public static List<string> _DWGNames = new List<string>();
        public static List<Autodesk.AutoCAD.DatabaseServices.Database> _DWGDBs = new List<Autodesk.AutoCAD.DatabaseServices.Database>();


    }






}
