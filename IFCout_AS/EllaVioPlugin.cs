/*
 * Serves as the plug-in entry point, which AutoCAD loads through the ExtensionApplication
 * attribute. Initialize loads the companion EllaVioDBX.dll from the assembly's folder, then
 * hooks ribbon palette creation and document destruction and reads the language file. The ribbon
 * tab is rebuilt by LoadRibbon whenever the ribbon palette set is activated or a workspace loads.
 * LoadViewPalette toggles one static palette set that hosts an EntityView. Terminate calls
 * PingSystem only if the command counter in EllaVioGV is above zero.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using IFCout_AS.Views;
using System.Windows.Media;


// This line is not mandatory, but improves loading performances
[assembly: ExtensionApplication(typeof(IFCout_AS.EllaVioPlugin))]
[assembly: CommandClass(typeof(IFCout_AS.MyCommands))]


namespace IFCout_AS
{
    #region Common
    public class EllaVioPlugin : IExtensionApplication
    {
        #region Variables
        /// <summary>
        /// The EntityView hosted by the palette; it is assigned when the palette is first created
        /// and is null before that.
        /// </summary>
        public static EntityView _FrameView = null;

        /// <summary>
        /// One palette set per session; once created it is only shown or hidden, never created
        /// again.
        /// </summary>
        private static Autodesk.AutoCAD.Windows.PaletteSet _ps = null;

        /// <summary>
        /// Stays false when the DLL file is missing, and set to true once the module is loaded or
        /// found already loaded.
        /// </summary>
        private static bool _bDBXLoaded = false;

        #endregion

        #region IExtensionApplication Members

        /// <summary>
        /// If the DLL is missing, a message is shown and the method returns before any event is
        /// hooked, so the ribbon, palette hiding and language file are then not set up.
        /// </summary>
        void IExtensionApplication.Initialize()
        {
            if (_bDBXLoaded == false)
            {
                string RootPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string fullPath = RootPath + "\\EllaVioDBX.dll";
                string modulename = "EllaVioDBX.dll";
                bool bExists = false;

                if (File.Exists(fullPath))
                {
                    bExists = true;
                }
                if (bExists == false)
                {
                    GeneralUtils.DisplayMessage("File " + fullPath + " doesn't exist, you may need to uninstall then reinstall IFCout");
                    return;
                }
                else
                {
                    // LoadModule is called only when the module is not yet loaded; both branches
                    // mark it as loaded.
                    if (Autodesk.AutoCAD.Runtime.SystemObjects.DynamicLinker.IsModuleLoaded(modulename) == false)
                    {
                        Autodesk.AutoCAD.Runtime.SystemObjects.DynamicLinker.LoadModule(fullPath, true, true);
                        _bDBXLoaded = true;
                    }
                    else
                    {
                        _bDBXLoaded = true;
                    }
                }

            }
            EllaVioGV.DocumentsActivated.Clear();
            DocumentCollection doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
            // The ribbon palette set may not exist yet at load time, so the tab is built from the
            // events that this subscription attaches, or on Idle when the ribbon already exists.
            Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSetCreated += RibbonServices_RibbonPaletteSetCreated;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += LoadRibbonOnIdle;

            doc.DocumentToBeDestroyed += callback_DocumentTobeDestroyed;
            GeneralUtils.ReadLanguageFile();
        }
        /// <summary>
        /// Rebuilds the ribbon only for an activated document that has a window; any error is
        /// ignored.
        /// </summary>
        private void callback_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            try
            {
                if (e.Document != null && e.Document.Window != null)
                {
                    LoadRibbon();
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Hooks the new ribbon palette set so the tab is built again each time a workspace loads
        /// or the palette is activated.
        /// </summary>
        void RibbonServices_RibbonPaletteSetCreated(object sender, EventArgs e)
        {
            (sender as Autodesk.AutoCAD.Ribbon.RibbonPaletteSet).WorkspaceLoaded += new EventHandler(RibbonPaletteSet_WorkspaceLoaded);
            (sender as Autodesk.AutoCAD.Ribbon.RibbonPaletteSet).PaletteActivated += new PaletteActivatedEventHandler(Ribbon_PaletteActivated);
        }

        void Ribbon_PaletteActivated(object sender, PaletteActivatedEventArgs e)
        {
            LoadRibbon();
        }

        void RibbonPaletteSet_WorkspaceLoaded(object sender, EventArgs e)
        {
            LoadRibbon();
        }

        /// <summary>
        /// Toggles visibility: the first call creates and shows the palette, the second hides it,
        /// the third shows it again.
        /// </summary>
        public static void LoadViewPalette()
        {
            try
            {
                if (_ps != null)
                    _ps.Visible = !_ps.Visible;
                else
                {
                    // The fixed GUID gives the palette a stable identity, so AutoCAD can keep its
                    // size and position between sessions.
                    _ps = new Autodesk.AutoCAD.Windows.PaletteSet("[IFCout]View", new Guid("{F423C2BB-F2A3-4F7D-BF32-D0DC0A0165C3}"));
                    _ps.Size = new System.Drawing.Size(400, 600);
                    // Docking is limited to the left and right sides.
                    _ps.DockEnabled = Autodesk.AutoCAD.Windows.DockSides.Left | Autodesk.AutoCAD.Windows.DockSides.Right;
                    _ps.Load += new Autodesk.AutoCAD.Windows.PalettePersistEventHandler(ps_Load);
                    _ps.Save += new Autodesk.AutoCAD.Windows.PalettePersistEventHandler(ps_Save);

                    _FrameView = new EntityView();
                    _ps.AddVisual("View", _FrameView);

                    _ps.Visible = true;
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 163" + ex.Message);
            }
        }

        /// <summary>
        /// Waits on Idle until the ribbon exists, then builds the tab, rebuilds it on each
        /// workspace change and removes itself so the subscription is made once.
        /// </summary>
        private void LoadRibbonOnIdle(object sender, EventArgs e)
        {
            if (Autodesk.Windows.ComponentManager.Ribbon != null)
            {
                LoadRibbon();
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SystemVariableChanged += (o, ev) =>
                {
                    // WSCURRENT holds the current workspace name; ToUpper makes the name match
                    // case-insensitive.
                    if (ev.Name.ToUpper() == "WSCURRENT")
                    {
                        LoadRibbon();
                    }
                };
                Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= LoadRibbonOnIdle;
            }
        }
        /// <summary>
        /// Reads ACADVER and passes the counter, email, version and product name to Pingal; any
        /// failure is ignored.
        /// </summary>
        private void PingSystem()
        {
            try
            {
                string curVersion = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACADVER");
                TorviRo.XDATAo1.TerrainView dlg = new TorviRo.XDATAo1.TerrainView("", "", "IFCout-AS");

                dlg.Pingal(EllaVioGV.bRevmo8CommandIssued, EllaVioGV.Email, curVersion, "IFCout-AS");
            }
            catch
            {
            }
        }


        /// <summary>
        /// Only calls PingSystem when at least one counted command ran this session.
        /// </summary>
        void IExtensionApplication.Terminate()
        {
            try
            {
                if (EllaVioGV.bRevmo8CommandIssued > 0)
                {
                    PingSystem();
                }
            }
            catch
            {

            }
        }
        private static void HidePalettes()
        {
            // DocumentToBeDestroyed fires before removal, so a count of 1 means the last open
            // document is closing.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Count == 1) //close and open on the same session
            {
                if (_ps != null)
                    _ps.Visible = false;
            }
        }
        public static void callback_DocumentTobeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            HidePalettes();
        }
        /// <summary>
        /// Does nothing until both the ribbon palette set and its control exist; the loaded flag is
        /// set after the tab call returns.
        /// </summary>
        public static void LoadRibbon()
        {
            if (Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet != null)
            {
                var ribbonControl = Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl;
                if (ribbonControl != null)
                {
                    Ribbon ribbon = new Ribbon();
                    ribbon.CreateLINKo7RibbonTab(ribbonControl);
                    EllaVioGV.LINKo7RibbonIsLoaded = true;
                }
            }
        }
        /// <summary>
        /// Handles the Load event of the PaletteSet control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        static private void ps_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handles the Save event of the PaletteSet control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        static private void ps_Save(object sender, EventArgs e)
        {
        }

        #endregion
    }
    #endregion
}
