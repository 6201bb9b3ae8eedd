/*
 * Registers the add-in's AutoCAD commands. Most of them must first pass IsTerain, which either
 * accepts the answer of the dialog held in dlg or shows a fresh TerrainView and records its
 * outcome in EllaVioGV. Once the check passes, a command increments EllaVioGV.bRevmo8CommandIssued
 * and opens its own dialog. The export paths also require IsUnitsSet, and the full and manual
 * exports require SetExportProp, which reads registry settings and fills the shared
 * EllaVioGV.PropertyList. The command handlers are async void, so nothing awaits them and each
 * catches its own exceptions to show a numbered error message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Diagnostics;
using EllaVio.Views;
using EllaVio.HelperClasses;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using TorviRo.XDATAo1;
using System.Threading.Tasks;

namespace EllaVio
{
    public class MyCommands
    {
        /// <summary>
        /// The static fields _ArcId and UserId are declared further down, but static initializers
        /// run before the first instance exists, so both are already set here. IsTerain replaces
        /// this field, so later checks ask the dialog that was last accepted.
        /// </summary>
        TerrainView dlg = new TerrainView(_ArcId, UserId,"IFCout");

        /// <summary>
        /// Works in three steps. If the current dlg reports true from IsTerraineXAsync, only the
        /// version text is refreshed. If it reports IsQuazi, its RetX text is shown and the call
        /// refuses. Otherwise a new dialog is shown, and on acceptance Email, LicMessage and
        /// isquazi are stored in EllaVioGV. Cancelling the dialog or any exception gives false,
        /// which every caller treats as a refusal.
        /// </summary>
        private async Task<bool> IsTerain()
        {
            try
            {
                if (await dlg.IsTerraineXAsync())
                {
                    EllaVioGV.textbox.Text = TerrainView.CurrentVersion("IFCout");
                    return true;
                }
                if (dlg.IsQuazi())
                {
                    GeneralUtils.DisplayMessage(dlg.RetX());
                    return false;
                }

                // After acceptance this new instance stays in dlg, so the first step of the next
                // call asks it.
                dlg = new TerrainView(_ArcId, UserId, "IFCout");
                if (dlg.ShowDialog() == true)
                {
                    EllaVioGV.Email = dlg.Barried();
                    EllaVioGV.isquazi = false;
                    EllaVioGV.LicMessage = dlg.LicMessage();
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    // This overwrites the false set just above, so the dialog's own answer decides
                    // which of the two command-line messages is written.
                    EllaVioGV.isquazi = dlg.IsQuazi();
                    if (EllaVioGV.isquazi){
                        doc.Editor.WriteMessage("\nIFCout license verified: Valid Autodesk App Store License");
                    }else{
                        doc.Editor.WriteMessage("\nIFCout license verified: Valid VELRENIA License " + dlg.Barried() + " " + EllaVioGV.LicMessage);
                    }

                    // For example, with isquazi true and LicMessage "X" the text becomes "-A X";
                    // with it false it becomes " X", with a leading space.
                    EllaVioGV.textbox.Text = ((EllaVioGV.isquazi) ? "-A" : "") + " " + EllaVioGV.LicMessage;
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
        /// A false result stops every export path before any export dialog opens.
        /// </summary>
        bool IsUnitsSet()
        {
            return GeneralUtils.SetUnits();
        }

        /// <summary>
        /// EllaVioView shows the side palette. LoadViewPalette toggles its visibility, so issuing
        /// the command a second time hides it.
        /// </summary>
        [CommandMethod("EllaVioView")]
        public async void EllaVioViewAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    EllaVioGV.bRevmo8CommandIssued++;
                    EllaVioPlugin.LoadViewPalette();
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 151" + ex.Message);
            }


        }

        /// <summary>
        /// Sets the export flags and EllaVioGV.PropertyList from values stored under "Settings".
        /// Returning false cancels the caller's export. It returns true as well when the user
        /// agrees to go on with no properties.
        /// </summary>
        bool SetExportProp()
        {
            string ret = "";
            // ExportLayer is only ever set to true here. A stored value other than "YES" leaves
            // any earlier true in place.
            if (GeneralUtils.ReadFromRegistry("Settings", "ExportLayer", ref ret))
            {
                if (ret.Equals("YES"))
                {
                    EllaVioGV.ExportLayer = true;
                }
            }
            
            if (GeneralUtils.ReadFromRegistry("Settings", "ShowColor", ref ret))
            {
                if (ret.Equals("YES"))
                {
                    EllaVioGV.m_bShowColor = true;
                }
                else
                {
                    EllaVioGV.m_bShowColor = false;
                }
            }
            // ret is cleared before each of the later reads, so a read that leaves it untouched
            // cannot carry over the previous setting's text.
            ret = "";
            if( GeneralUtils.ReadFromRegistry("Settings", "ExportNestedEntities", ref ret))
            {
                if (ret.Equals("YES"))
                {
                    EllaVioGV.ExportNestedEntities = true;
                }else
                {
                    EllaVioGV.ExportNestedEntities = false;
                }
            }
            
            // Plant drawings take their properties from custom tabs or saved standard lists. Plain
            // drawings take them from the AutoCAD property list in the else branch.
            if (GeneralUtils.IsAcadPlant())
            {
                ret = "";
                // When AlwaysUseCustom is "YES", the custom property file path is read, its groups
                // are loaded, and each "name=value" entry becomes a checked Topic. For example,
                // "Size=10" gives Name "Size" and Value "10"; "a=b=c" splits into three parts and,
                // like an entry with no '=', is skipped.
                if (GeneralUtils.ReadFromRegistry("Settings", "AlwaysUseCustom", ref ret))
                {
                    if (ret.Equals("YES"))
                    {
                        string custompath = "";
                        if (GeneralUtils.ReadFromRegistry("Settings", "UseCustomizedPropFilePath", ref custompath))
                        {

                            if (GeneralUtils.SetGroups(custompath, false))
                            {
                                if (EllaVioGV._customProps.Count > 0)
                                {
                                    // This is the only place in this method that sets the shared
                                    // flag, and nothing here sets it back to false.
                                    EllaVioGV.AlwaysUseCustom = true;
                                    EllaVioGV.PropertyList.Clear();
                                    List<string> list = new List<string>();
                                    GeneralUtils.SetAllProps(ref list);
                                    foreach (string s in list)
                                    {
                                        string[] parts = s.Split('=');
                                        if (parts.Length == 2)
                                        {
                                            Topic t = new Topic();
                                            t.Name = parts[0];
                                            t.Value = parts[1];
                                            t.IsChecked = true;
                                            EllaVioGV.PropertyList.Add(t);
                                        }

                                    }
                                }
                            }

                        }
                        // This is reached when the path is missing, loading fails or no custom
                        // properties were found. The settings dialog is shown. OK returns true
                        // only if custom properties now exist. Cancel asks the user to confirm,
                        // and declining returns false.
                        if (EllaVioGV._customProps.Count == 0)
                        {
                            GeneralUtils.DisplayMessage("There are no custom tabs properties specified to export. Please specify these properties in the dialog box shown next!");
                            SettingsView ss = new SettingsView();
                            ss.ShowDialog();
                            if (ss.OK)
                            {
                                // Returning here skips the standard-property fallback below.
                                return (EllaVioGV._customProps.Count > 0);
                            }
                            else
                            {
                                if (!GeneralUtils.MessageAsk("No custom tabs properties will be exported along the graphics!. Are you sure you want to continue?"))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // When AlwaysUseCustom is not "YES", or cannot be read, the saved standard
                    // properties are loaded straight into the shared list.
                    EllaVioGV.PropertyList.Clear();
                    string val = "";
                    GeneralUtils.SetSavedStandardProperties(ref val, ref EllaVioGV.PropertyList);
                }
                // The fallback runs when the custom path did not set AlwaysUseCustom and the list
                // is still empty. A true flag left from an earlier call skips it. Saved standard
                // properties are loaded into a temporary list and then copied across.
                if (!EllaVioGV.AlwaysUseCustom && EllaVioGV.PropertyList.Count == 0)
                {
                    string val = "";
                    var ff = new List<Topic>();
                    GeneralUtils.SetSavedStandardProperties(ref val, ref ff);
                    foreach (var t in ff)
                    {
                        EllaVioGV.PropertyList.Add(t);
                    }

                    // Same pattern as for custom properties: OK returns true only if properties
                    // now exist, and declining to continue returns false.
                    if (EllaVioGV.PropertyList.Count == 0)
                    {
                        GeneralUtils.DisplayMessage("There are no standard properties specified to export. Please specify these properties in the dialog box shown next!");
                        SettingsView ss = new SettingsView();
                        ss.ShowDialog();
                        if (ss.OK)
                        {
                            return (EllaVioGV.PropertyList.Count > 0);
                        }
                        else
                        {
                            if (!GeneralUtils.MessageAsk("No standard properties will be exported along the graphics!. Are you sure you want to continue?"))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            else
            {
                // Each AutoCAD property is kept when its "AcadProp" registry value is "1", or when
                // no value is stored at all. For example, a stored "0" excludes it.
                EllaVioGV.PropertyList.Clear();
                var ff = new List<Topic>();
                GeneralUtils.ListAcadProps(ref ff);
                foreach (var f in ff)
                {
                    string val = f.Name;
                    ret = "";
                    if (GeneralUtils.ReadFromRegistry("AcadProp", val, ref ret))
                    {
                        if (ret.Equals("1"))
                        {
                            EllaVioGV.PropertyList.Add(f);
                        }
                    }
                    else
                    {
                        //by default all are checked
                        EllaVioGV.PropertyList.Add(f);
                    }
                }
            }
            return true;
        }

        private void DoUnits()
        {
            // Units are the only command, apart from the ribbon and help, that runs without
            // IsUnitsSet or SetExportProp.
            EllaVioGV.bRevmo8CommandIssued++;
            UnitsView export = new UnitsView();
            export.ShowDialog();
            
        }

        [CommandMethod("EllaVioUnits")]
        public async void EllaVioUnitsAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    DoUnits();
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 152" + ex.Message);
            }
        }

        /// <summary>
        /// The order is units first, then properties, then the export options dialog. A false from
        /// either check stops before the dialog.
        /// </summary>
        void DoExport(bool isquazi)
        {
            EllaVioGV.bRevmo8CommandIssued++;
            if (IsUnitsSet())
            {
                if (SetExportProp())
                {
                    ExportOptionsView eo = new ExportOptionsView(isquazi);
                    eo.ShowDialog();
                }
            }
        }

        [CommandMethod("EllaVioExport")]
        public async void EllaVioExportAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    // In this mode the single export still proceeds after the warning, whereas the
                    // batch and manual commands stop.
                    if (EllaVioGV.isquazi)
                    {
                        GeneralUtils.DisplayMessage("This trial version has the following limitations. 1- Only 50% of generated IFC file entities will have color. 2- Only 50% of generated IFC file entities will have data. 3- Maximum number of entities to export is 500.  4- Both manual and batch export are disabled. To purchase fully functional version, go to https://www.vendor.example/ifcout-buy/");

                    }
                    DoExport(EllaVioGV.isquazi);
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 153" + ex.Message);
            }
        }

        /// <summary>
        /// Properties are set by the caller before this method runs, so here only the units are
        /// checked before the batch dialog.
        /// </summary>
        private void DoExportAll(bool isquazi)
        {
            EllaVioGV.bRevmo8CommandIssued++;
            if (IsUnitsSet())
            {
                ReportRunForFilesView export = new ReportRunForFilesView(isquazi);
                export.ShowDialog();

            }
        }

        [CommandMethod("EllaVioExportAll")]
        public async void EllaVioExportAllAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    // When isquazi is set, the command returns before properties or units are
                    // touched.
                    if (EllaVioGV.isquazi)
                    {
                        GeneralUtils.DisplayMessage("This command is not available in a FREE TRIAL. To purchase fully functional version, go to https://www.vendor.example/ifcout-buy/\"");
                        return;
                    }

                    if (SetExportProp())
                    {
                        DoExportAll(EllaVioGV.isquazi);
                    }
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 154" + ex.Message);
            }
        }

        private void DoSettings()
        {
            EllaVioGV.bRevmo8CommandIssued++;
            SettingsView settings = new SettingsView();
            settings.ShowDialog();
            
        }

        [CommandMethod("EllaVioSettings")]
        public async void EllaVioSettingsAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    DoSettings();
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 155" + ex.Message);
            }
        }

        /// <summary>
        /// Has its own catch, so a units or dialog failure is reported under its own number rather
        /// than the caller's.
        /// </summary>
        private void DoManual(bool isquazi)
        {
            EllaVioGV.bRevmo8CommandIssued++;
            try
            {
                if (!IsUnitsSet())
                {
                    return;
                }

                ManualExportView evw = new ManualExportView(isquazi);
                evw.ShowDialog();
                

            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 156" + ex.Message);
            }
        }

        [CommandMethod("MDCIFCManualExport")]
        public async void MDCIFCManualExportAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    // Refuses in the same way as the batch command. Otherwise properties are
                    // prepared before DoManual checks units.
                    if (EllaVioGV.isquazi)
                    {
                        GeneralUtils.DisplayMessage("This command is not available in a FREE TRIAL. To purchase fully functional version, go to https://www.vendor.example/ifcout-buy/");
                        return;
                    }

                    if (SetExportProp())
                    {
                        DoManual(EllaVioGV.isquazi);
                    }
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 157" + ex.Message);
            }


        }

        /// <summary>
        /// This check uses two other EllaVioGV flags rather than isquazi, and the counter is not
        /// incremented when it refuses.
        /// </summary>
        void DoLang()
        {
            if (EllaVioGV.bVELRENIAFree || EllaVioGV.bAdeskAppVersion)
            {
                GeneralUtils.DisplayMessage("This command is not available in a FREE TRIAL");
                return;
            }
            EllaVioGV.bRevmo8CommandIssued++;
            try
            {
                // The entry point is created once and reused on later calls.
                if (EllaVioGV.ep == null)
                {
                    EllaVioGV.ep = new IFCoutCommon.EntryPoint();
                }
                EllaVioGV.ep.SetLanguage();
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 158" + ex.Message);
            }

        }

        [CommandMethod("MDCIFCLanguage")]
        public async void MDCIFCLanguageAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    DoLang();
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 159" + ex.Message);
            }
        }

        /// <summary>
        /// Builds the ribbon tab without passing IsTerain.
        /// </summary>
        [CommandMethod("MDCIFCRIBBON")]
        public void MDCIFCRibbon()
        {
            try
            {
                EllaVioPlugin.LoadRibbon();
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 160" + ex.Message);
            }
        }
        /// <summary>
        /// Opens help without passing IsTerain.
        /// </summary>
        [CommandMethod("EllaVioHelp")]
        public void EllaVioHelp()
        {
            HelpOnTheWeb();
        }
        private static string _ArcId = "YOUR_APP_ID";
        /// <summary>
        /// Read once, when the static fields are first initialized. The "as string" cast gives null
        /// if the variable does not hold a string.
        /// </summary>
        private static string UserId = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ONLINEUSERID") as string;
        static private void HelpOnTheWeb()
        {
            try
            {
                // UseShellExecute must be true on .NET 8 for Process.Start to open a web address
                // in the default browser; with the default of false the start fails.
                Process.Start(new ProcessStartInfo { FileName = "https://www.vendor.example/ifcouthelp", UseShellExecute = true });
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 161" + ex.Message);
            }

        }
    }
}
