/*
 * Defines the plug-in's AutoCAD commands: units, export, settings, ribbon, language, help and view
 * palette. All of them except ribbon and help first await IsTerain, which runs the licence check
 * through the TerrainView held in dlg and, on success, copies its results into EllaVioGV through
 * SetData. Export also reads registry settings for customised properties, loads or builds the
 * saved category list, and opens ExportOptionsView. The units, export, settings and view commands
 * add one to EllaVioGV.bRevmo8CommandIssued, which the plug-in's Terminate checks. Each async
 * void command returns to AutoCAD at its first await and continues when the check completes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO;
using System.Threading.Tasks;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Xml.Serialization;
using IFCout_AS.HelperClasses;
using IFCout_AS.Views;

using IFCout_AS.Models;
using EllaVio.HelperClasses;
using UnitsView = EllaVio.Views.UnitsView;

namespace IFCout_AS
{
    #region EllaVio_AS Class
    // In order for the command to be discoverable by AutoCAD, you need to
    // set the CommandMethod attribute on each method you want to expose.

    public class MyCommands
    {
        #region Variables
        /// <summary>
        /// Passed, together with UserId and the product name, to every TerrainView this class
        /// creates.
        /// </summary>
        private static string _ArcId = "<APP_STORE_APP_ID>";
		
        /// <summary>
        /// Static, so ONLINEUSERID is read once when the class is first used and not again for
        /// later commands.
        /// </summary>
        private static string UserId = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ONLINEUSERID") as string;
        /// <summary>
        /// An instance field; AutoCAD keeps a separate command object per document for instance
        /// command methods, so each document has its own dlg until IsTerain replaces it.
        /// </summary>
        TorviRo.XDATAo1.TerrainView dlg = new TorviRo.XDATAo1.TerrainView(_ArcId, UserId, IFCout_AS.HelperClasses.EllaVioGV._ProductName);

        #endregion
        /// <summary>
        /// Copies the check results from dlg into the globals; isquazi is reset to false and then
        /// overwritten by dlg.IsQuazi(), which also picks the licence line printed to the command
        /// line.
        /// </summary>
        private void SetData()
        {
            EllaVioGV.Email = dlg.Barried();
            EllaVioGV.isquazi = false;
            EllaVioGV.LicMessage = dlg.LicMessage();
            EllaVioGV.CurrentVersion = dlg.GetCurrentVersion();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            EllaVioGV.isquazi = dlg.IsQuazi();
            if (EllaVioGV.isquazi)
            {
                doc.Editor.WriteMessage("\n" + IFCout_AS.HelperClasses.EllaVioGV._ProductName + " license verified: Valid Autodesk App Store License");
            }
            else
            {
                doc.Editor.WriteMessage("\n" + IFCout_AS.HelperClasses.EllaVioGV._ProductName + " license verified: Valid VELRENIA License " + EllaVioGV.Email + " " + EllaVioGV.LicMessage);
            }
            // Shows the product version followed by RetX in square brackets.
            EllaVioGV.textbox.Text = TorviRo.XDATAo1.TerrainView.CurrentVersion(IFCout_AS.HelperClasses.EllaVioGV._ProductName) + "[" + dlg.RetX() + "]";


        }
        /// <summary>
        /// Has three outcomes. If the async check passes, SetData runs and true is returned.
        /// Otherwise, if IsQuazi is set, RetX is shown and false is returned without a dialog.
        /// Otherwise a new TerrainView is shown modally, and true is returned only if it returns
        /// true. Any exception gives false.
        /// </summary>
        private async Task<bool> IsTerain()
        {
            try
            {
                

                if (await dlg.IsTerraineXAsync())
                {
                    SetData();
                    return true;
                }
               
                if (dlg.IsQuazi())
                {
                    GeneralUtils.DisplayMessage(dlg.RetX());
                    return false;
                }

                // Replaces dlg, so SetData afterwards reads the results of the dialog just shown.
                dlg = new TorviRo.XDATAo1.TerrainView(_ArcId, UserId, IFCout_AS.HelperClasses.EllaVioGV._ProductName);
                var response = dlg.ShowDialog();

                if (response == true)
                {
                    SetData();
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
        /// DoExport goes on only when SetUnits returns true.
        /// </summary>
        private bool IsUnitsSet()
        {
            return GeneralUtils.SetUnits();
        }
        private void DoUnit()
        {
            UnitsView dlg = new UnitsView();
            dlg.ShowDialog();
        }
        /// <summary>
        /// Counts the command only when the licence check passes.
        /// </summary>
        [CommandMethod("_.EllaVioASUnits")]
        public async void EllaVioASUnitsAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    DoUnit();
                    EllaVioGV.bRevmo8CommandIssued += 1;
                }
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFC-13: " + ex.Message);
            }
        }
        /// <summary>
        /// Does nothing, and counts nothing, when units are not set; otherwise it prepares
        /// SavedCategories and opens the export options dialog.
        /// </summary>
        private void DoExport(bool isquazi)
        {
            if (IsUnitsSet())
            {
                //read file first, if not then default
                string filelocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IFCoutADS");
                // The saved file lives in ApplicationData under the IFCoutADS folder, named by
                // EllaVioGV.sFile.
                EllaVioGV.sFullPath = Path.Combine(filelocation, EllaVioGV.sFile);
                if (File.Exists(EllaVioGV.sFullPath))
                {
                    // A read or parse error is ignored and leaves SavedCategories as it was.
                    try
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(ObservableCollection<TreeViewModel>));
                        if (ser != null)
                        {
                            using (StreamReader reader = new StreamReader(EllaVioGV.sFullPath))
                            if (reader != null)
                            {
                                // The settings window saves its property tree: each property under its group.
                                EllaVioGV.SavedCategories = ((ObservableCollection<TreeViewModel>)ser.Deserialize(reader))[0].Children.SelectMany(g => g.Children)
                                    .Select(p => new TreeItemExport() { Name = p.Name, ParentName = p.ParentName, _isSelected = p._isChecked == true }).ToList();
                                reader.Close();
                            }
                        }
                    }
                    catch
                    {

                    }

                }
                else
                {
                    // Cleared first so repeated exports do not append defaults twice.
                    EllaVioGV.SavedCategories.Clear();
                    //default
                    ADSPropertyTree adspropertyTree = new ADSPropertyTree();
                    List<TreeItemEx> treeItems = adspropertyTree.GetTreeItems();
                    // The default is every child of every top-level tree item, marked selected; a
                    // parent with two children gives two entries that share its ParentName.
                    foreach (TreeItemEx item in treeItems)
                    {
                        item.IsSelected = true;
                        foreach (TreeItemEx item1 in item.Children)
                        {
                            TreeItemExport tie = new TreeItemExport();
                            tie.ParentName = item.Name;
                            tie.Name = item1.Name;
                            tie._isSelected = true;
                            EllaVioGV.SavedCategories.Add(tie);
                        }
                    }
                }
                ExportOptionsView dlg = new ExportOptionsView(isquazi);
                dlg.ShowDialog();
                EllaVioGV.bRevmo8CommandIssued += 1;
            }
        }
        /// <summary>
        /// The licence check runs first, and the counter is incremented even when the check fails.
        /// </summary>
        [CommandMethod("_.EllaVioASExport")]
        public async void EllaVioASExportAsync()
        {
            try
            {
                
                if (await IsTerain())
                {
                    //v1.0.8 - check for settings

                    string value = "";
                    if (GeneralUtils.ReadFromRegistry("Settings", "UseCustomizedProp", ref value))
                    {
                        // The match is case-sensitive; _ExportedPropertyMode is not reset here, so
                        // it keeps its current value when the setting is absent or not "YES".
                        if (value.Equals("YES"))
                        {
                            EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Tabbed;
                            string sFilePath = "";

                            if (GeneralUtils.ReadFromRegistry("Settings", "CustomizedPropFilePath", ref sFilePath))
                            {
                                // The customised property file is loaded only when Tabbed mode was
                                // switched on and a path is stored.
                                GeneralUtils.SetGroups(sFilePath, false);
                            }
                        }
                    }
                    DoExport(EllaVioGV.isquazi);
                }
                EllaVioGV.bRevmo8CommandIssued += 1;
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFC-11: " + ex.Message);
            }
        }

        private void DoSetting()
        {
            SettingsView dlg = new SettingsView();
            dlg.ShowDialog();
        }
        [CommandMethod("_.EllaVioASSettings")]
        public async void EllaVioASSettingsAsync()
        {
            try
            {
                if (await IsTerain())
                {
                    DoSetting();
                }
                // Counted even when the licence check fails.
                EllaVioGV.bRevmo8CommandIssued += 1;
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFC-55: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the ribbon without a licence check and without counting.
        /// </summary>
        [CommandMethod("_.MDCIFCASRIBBON")]
        public void MDCIFCRibbon()
        {
            try
            {
                EllaVioPlugin.LoadRibbon();
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFC-436: " + ex.Message);
            }
        }

        private void DoLang()
        {
            try
            {
                // Creates the shared entry point on first use and reuses it on later calls.
                if (EllaVioGV.ep == null)
                    EllaVioGV.ep = new IFCoutCommon.EntryPoint();
                EllaVioGV.ep.SetLanguage();
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 120" + ex.Message);
            }
        }
        /// <summary>
        /// Not counted; exceptions from the check are caught inside IsTerain.
        /// </summary>
        [CommandMethod("_.MDCIFCLanguage")]
        public async void MDCIFCLanguageAsync()
        {
            if(await IsTerain())
            {
                DoLang();
            }
        }

        [CommandMethod("_.EllaVioASHelp")]
        /// <summary>
        /// Help on the web
        /// </summary>
        public void EllaVioASHelp()
        {
            // Opens help without a licence check; on .NET Framework, Process.Start with a web
            // address opens it in the default browser.
            HelpOnTheWeb();
        }

        private static void HelpOnTheWeb()
        {

            try
            {
                System.Diagnostics.Process.Start("https://www.vendor-software.example/ifcoutashelp");
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 123" + ex.Message);
            }
        }
        
        [CommandMethod("_.EllaVioASView")]
        public async void EllaVioASViewAsync()
        {
            
            // LoadViewPalette toggles the palette, so running this command again hides it.
            if (await IsTerain())
            {             
                try
                {
                    EllaVioPlugin.LoadViewPalette();
                }
                catch (System.Exception ex)
                {
                    GeneralUtils.DisplayMessage("Error IFCout : 150" + ex.Message);
                }
            }
            // Counted whether or not the licence check passes.
            EllaVioGV.bRevmo8CommandIssued += 1;
        }




    }
    #endregion
}
