/*
 * Static state shared by every command and view of the session: the export settings read from the
 * registry, the licence outcome, the collected entities and parts, and the insulation colour.
 * Values set by one command stay visible to the next until something overwrites them.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Windows;
using EllaVio.Models;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace EllaVio.HelperClasses
{
    internal static class EllaVioGV
    {
        internal enum AcadVersionType { AutoCAD, Plant3D }

        internal static AcadVersionType _AcadVersionType = AcadVersionType.AutoCAD;
        internal static bool bCadTypeSet = false;
        internal static bool AcadPlant = false;
        internal static string AcadVer = "";
        internal static bool bAdeskAppVersion = false;
        internal static bool bVELRENIAFree = false;

        internal static bool isquazi = false;
        internal static int MaxQuaziNum = 500000;
        internal static string Email = "";
        internal static string LicMessage = "";
        internal static int bRevmo8CommandIssued = 0;

        internal static bool LINKo7RibbonIsLoaded = false;
        internal static RibbonLabel textbox = new RibbonLabel();
        internal static List<Document> DocumentsActivated = new List<Document>();
        internal static Document Doc;
        internal static IFCoutCommon.EntryPoint ep;

        internal static bool m_bShowColor = true;
        internal static bool m_bExportMesh = false;
        internal static bool ExportLayer = false;
        internal static bool ExportNestedEntities = false;
        internal static bool bExplodeBlock = false;
        internal static bool _ExplodeBlocksCheck = false;
        internal static bool _bIncludeAcadEntities = false;
        internal static bool bMoveToOrigin = false;
        internal static bool bReduceFileSize = false;
        internal static bool bUseActualProperties = false;
        internal static bool AlwaysUseCustom = false;
        internal static bool _bExportWithValueOnly = false;
        internal static int RoundVal = 6;
        internal static Matrix3d Mat = Matrix3d.Identity;

        internal static bool AddInsulation = false;
        internal static bool UsePipeColor = false;
        internal static double InsulationTranceperancy = 0;
        internal static int R = 0;
        internal static int G = 0;
        internal static int B = 0;

        /// <summary>The settings window's choice: its custom tabs (AlwaysUseCustom), else its standard list.</summary>
        internal static ExportedPropertyMode _ExportedPropertyMode => AlwaysUseCustom ? ExportedPropertyMode.Tabbed : ExportedPropertyMode.Standard;
        internal static List<Topic> PropertyList = new List<Topic>();
        internal static List<CustomizedProps> _customProps = new List<CustomizedProps>();
        internal static List<CustomizedProps> _PropListData = new List<CustomizedProps>();
        /// <summary>The tabs that the settings window saved (.iftp), as the export reads them.</summary>
        internal static CustomizedPropsFile _CustomizedPropsFile => new CustomizedPropsFile() { _CustomizedProps = _customProps };

        internal static List<DatabaseIds> _databaseIds = new List<DatabaseIds>();
        internal static List<BrepSimpleClone> combinedbreps = new List<BrepSimpleClone>();

        /// <summary>
        /// Returns s unchanged until a language has been set on ep by MDCIFCLanguage.
        /// </summary>
        internal static string Translate(string s)
        {
            return ep == null ? s : ep.Translate(s);
        }

        /// <summary>
        /// Reads an image embedded in this assembly, such as "EllaVio.Image.ifcout.png"; a missing
        /// resource gives null.
        /// </summary>
        internal static ImageSource GetEmbeddedImage(string name)
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
            if (stream == null) return null;
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            return image;
        }
    }
}
