/*
 * Plain data holders for the export: per-file export state, drawing paths, serialisable settings
 * with their list of drawings, language pairs, and a grouping of an AutoCAD Database with its
 * object ids and part data. None has behaviour beyond constructors. The constructors start string
 * properties as empty rather than null, so they can be read or compared without a null check.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using EllaVio.Models;

namespace IFCout_AS.HelperClasses
{
    public class ExportFileData
    {
        internal bool IsDownloaded { get; set; }
        internal string IFCoutFilePath { get; set; }
        internal string FullPath { get; set; }
        public ExportFileData()
        {
            IFCoutFilePath = "";
            FullPath = "";
        }
        
    }
   
    public class DrawingPath
    {
        public string Path
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public DrawingPath()
        {
             Path ="";
             Name = "";
        }
    }

    /// <summary>
    /// Where a listed drawing comes from.
    /// </summary>
    public enum SourceType { Drawing }

    [System.Serializable()]
    public  class DrawingData
    {
        public SourceType _SourceType;
        public string DWGPath { get; set; }
        public DrawingData()
        {
            DWGPath = "";
        }        
    }

    /// <summary>
    /// Carries the serialisable attribute like DrawingData, whose instances sit in _DrawingDataCol;
    /// runtime serialisation of these settings needs every stored type to be serialisable.
    /// </summary>
    [System.Serializable()]
    public class IFCCloudSettings
    {

        public bool PlaceIFCFileInSameFolder
        {
            get;
            set;
        }
        public bool ExportAllinFolder
        {
            get;
            set;
        }
        public bool CombineFiles
        {
            get;
            set;
        }

        public List<DrawingData> _DrawingDataCol = new List<DrawingData>();
        public string ConfigFilePath { get; set; }
        public string IFCoutAppToLoad { get; set; }
        public string _sLastLaunchedLanguage { get; set; }
        public string IFCoutAppToLoadDBX { get; set; }
        public SourceType _SourceType;
        public string LogFilesFolder { get; set; }
        public string AutoCADLocation { get; set; }
        public string IFCFolderLocation { get; set; }
        public string ConfigFileName { get; set; }
        public string CombindFileName { get; set; }
        /// <summary>
        /// The colour defaults to R 0, G 255, B 0. It is held as three ints with no range check, so
        /// values outside 0 to 255 are stored as given.
        /// </summary>
        public int R = 0;
        public int G = 255;
        public int B = 0;
        /// <summary>
        /// InsulationTranceperancy starts at 0.4 and MaxNumFaces at 100; the constructor does not
        /// touch these field initialisers.
        /// </summary>
        public double InsulationTranceperancy = 0.4;
        public double UnitMultiplier { get; set; }

        public bool UsePipeColor;

        public bool ShowColor { get; set; }

        public bool UseMeshing { get; set; }

        public bool IncludeAcadEntities { get; set; }

        /// <summary>
        /// The public bool fields UsePipeColor, AddInsulation and ExportNestedEntities start false,
        /// while the four bool properties set in the constructor start true.
        /// </summary>
        public bool AddInsulation;

        public bool ExportNestedEntities;

        public bool DeleteDownloads
        {
            get;
            set;
        }
        public List<string> PropList
        {
            get;
            set;
        }
        public int MaxNumFaces = 100;

        public IFCCloudSettings()
        {
            ConfigFilePath = "";
            IFCoutAppToLoad = "";
            _sLastLaunchedLanguage = "";
            PropList = new List<string>();
            IFCoutAppToLoadDBX = "";
            LogFilesFolder = "";
            AutoCADLocation = "";
            IFCFolderLocation = "";
            ConfigFileName = "";
            CombindFileName = "";
            // UnitMultiplier starts at 1.0, so multiplying by it leaves a value unchanged until it
            // is set.
            UnitMultiplier = 1.0;
            
            ShowColor = true; 
            UseMeshing = true;

            IncludeAcadEntities = true;

            DeleteDownloads = true;

        }
        
    }

    public class LanguageItem
    {
        public string English { get; set; }
        public string Local { get; set; }
        public int Serial { get; set; }

        public LanguageItem()
        {
            English = "";
            Local = "";
        }
    }

    public class DatabaseIds
    {
        public Database db;

        public ObjectIdCollection AllIds;

        public string FileName { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned; _Plants, by contrast, is
        /// created with the object.
        /// </summary>
        internal ExportFileData FileExport { get; set; }
        internal List<Plant3DPartData> _Plants = new List<Plant3DPartData>();

        public DatabaseIds()
        {
            FileName = "";
        }


    }
}
