/*
 * Runs as the add-in's AutoCAD extension application. Initialize loads EllaVioDBX.dll from the
 * assembly's folder once, clears DocumentsActivated, and subscribes to ribbon palette set creation
 * and to document destruction. The ribbon tab is built again whenever that palette set loads a
 * workspace or activates a palette. The side palette is created on first use and toggled on later
 * calls, and it is hidden when the last document closes. On Terminate, if any command incremented
 * the counter, PingSystem passes it with Email and the AutoCAD version to TerrainView.Pingal.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Media;

using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using System.Management;
using System.Net.NetworkInformation;
using EllaVio.Views;
using EllaVio.HelperClasses;
using System.Reflection.Emit;
using System.IO;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Linq.Expressions;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Image = System.Drawing.Image;
using TorviRo.XDATAo1;
using System.Security;
using System.Security.Authentication;
using System.Security.Policy;

namespace EllaVio
{
    public class EllaVioPlugin : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// Replaced each time the palette set is created, and public so other code can reach the
        /// hosted view.
        /// </summary>
        public static LevelGridView _FrameView;

        private static PaletteSet _ps;

        /// <summary>
        /// Static, so the module load in Initialize is attempted at most until it succeeds once.
        /// </summary>
        private static bool _bDBXLoaded;

        void IExtensionApplication.Initialize()
        {
            try
            {
                if (!_bDBXLoaded)
                {
                    string productionPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string assemblyPath = productionPath + "\\EllaVioDBX.dll";
                    string moduleName = "EllaVioDBX.dll";

                    bool bFound = false;
                    if (File.Exists(assemblyPath))
                    {
                        bFound = true;
                    }

                    // Returning here also skips the event subscriptions below, so no ribbon or
                    // document handlers are attached in this session.
                    if (!bFound)
                    {
                        GeneralUtils.DisplayMessage($"File {assemblyPath} doesn't exist, you may need to uninstall then reinstall IFCout");
                        return;
                    }

                    // Whether this call loads the module or finds it already loaded, the flag is
                    // set so later calls skip the load.
                    if (!SystemObjects.DynamicLinker.IsModuleLoaded(moduleName))
                    {
                        SystemObjects.DynamicLinker.LoadModule(assemblyPath, true, true);
                        _bDBXLoaded = true;
                    }
                    else
                    {
                        _bDBXLoaded = true;
                    }
                }


                // Activate the RibbonPaletteSet creation integration
                EllaVioGV.DocumentsActivated.Clear();
                // Subscriptions happen last. Any exception in Initialize is shown, and AutoCAD
                // keeps loading.
                DocumentCollection docMgr = Application.DocumentManager;
                Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSetCreated += new System.EventHandler(RibbonServices_RibbonPaletteSetCreated);
                docMgr.DocumentToBeDestroyed += new DocumentCollectionEventHandler(callback_DocumentTobeDestroyed);
                
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : " + ex.Message);
            }


        }

        /// <summary>
        /// Each created ribbon palette set gets both handlers, and both of them call LoadRibbon.
        /// </summary>
        private void RibbonServices_RibbonPaletteSetCreated(object sender, EventArgs e)
        {
            (sender as Autodesk.AutoCAD.Ribbon.RibbonPaletteSet).WorkspaceLoaded += RibbonPaletteSet_WorkspaceLoaded;
            (sender as RibbonPaletteSet).PaletteActivated += new PaletteActivatedEventHandler(Ribbon_PaletteActivated);

        }

        static private void HidePalettes()
        {

            // The document being destroyed is still counted, so a count of 1 means the last open
            // document is closing.
            if (Application.DocumentManager.Count == 1)
            {
                if (_ps != null)
                {
                    _ps.Visible = false;
                }
            }
        }

        public static void callback_DocumentTobeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            HidePalettes();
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
        /// Empty identifiers are passed because only Pingal is used on this dialog. Any failure is
        /// ignored so shutdown continues.
        /// </summary>
        void PingSystem()
        {

            try
            {
                string ver = (string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACADVER");

                TerrainView dlg = new TerrainView("", "", "IFCout");
                
                dlg.Pingal(EllaVioGV.bRevmo8CommandIssued, 
                    EllaVioGV.Email, ver, "IFCout");
            }
            catch { }
        }

        void IExtensionApplication.Terminate()
        {
            try
            {
                // The ping is sent only if at least one command incremented the counter during the
                // session.
                if (EllaVioGV.bRevmo8CommandIssued > 0)
                {
                    PingSystem();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Does nothing if the ribbon palette set or its control does not exist yet. The loaded
        /// flag is set only after the tab has been built.
        /// </summary>
        public static void LoadRibbon()
        {
            if (Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet != null)
            {
                RibbonControl ribbon = Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl;
                if (ribbon != null)
                {
                    Ribbon ribbon1 = new Ribbon();
                    ribbon1.CreateLINKo7RibbonTab(Autodesk.AutoCAD.Ribbon.RibbonServices.RibbonPaletteSet.RibbonControl);
                    EllaVioGV.LINKo7RibbonIsLoaded = true;
                }
            }
        }

        /// <summary>
        /// The persist handlers are attached but empty, so nothing is read or written through them.
        /// </summary>
        private static void ps_Load(object sender, PalettePersistEventArgs e)
        {
        }

        private static void ps_Save(object sender, PalettePersistEventArgs e)
        {
        }

        /// <summary>
        /// The first call creates and shows the palette set, and later calls flip Visible. For
        /// example, the second call hides it and the third shows it again.
        /// </summary>
        public static void LoadViewPalette()
        {
            try
            {
                if (_ps != null)
                {
                    _ps.Visible = !_ps.Visible;
                    return;
                }
                // The fixed GUID lets AutoCAD recognize this palette set across sessions.
                _ps = new PaletteSet("[IFCout]ViewPlant", new Guid("{8D2B33C9-BFFE-4BA1-B62A-B80476788E34}"));
                _ps.Size = new System.Drawing.Size(400, 600);
                _ps.DockEnabled = DockSides.Right | DockSides.Left;

                _ps.Load += ps_Load;
                _ps.Save += ps_Save;
                _FrameView = new LevelGridView();

                _ps.AddVisual("View", _FrameView);


                _ps.Visible = true;
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 163" + ex.Message);
            }
        }
    }
}
