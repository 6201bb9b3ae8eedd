/*
 * Shows the settings for writing the current drawing's objects to an IFC file and runs the export
 * when the user confirms. The constructor fills the project, building and storey names from the
 * Advance Steel project data, falling back to registry values. Window_Loaded then fills the format
 * list, the default output path and the option boxes from the registry and the shared EllaVioGV
 * settings. On export, IsValidSettings writes the options back and fixes FilePath, then
 * OKButton_Click gathers object ids through SetAllEntities or SelectOnSecreen, converts them and
 * generates the file, saving layer states beforehand and restoring them afterwards.
 */
using Autodesk.AdvanceSteel.BuildingStructure;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EllaVio.HelperClasses;
using EllaVio.Models;
using Autodesk.AdvanceSteel.DocumentManagement;
using MessageView = EllaVio.Views.MessageView;

namespace IFCout_AS.Views
{
    public partial class ExportOptionsView : Window
    {
        /// <summary>
        /// Passed through unchanged to GeneralUtils.GenerateIFC.
        /// </summary>
        private bool _isquazi;

        /// <summary>
        /// Written by IsValidSettings and read by OKButton_Click, so it holds the checked output
        /// path only after IsValidSettings has returned true.
        /// </summary>
        private string FilePath = "";

        public ObservableCollection<TreeItemEx> PropertyTreeElements { get; set; }

        /// <summary>
        /// Captions and the colour and AutoCAD-entity boxes are set from EllaVioGV here;
        /// Window_Loaded may later override the boxes from the registry.
        /// </summary>
        public ExportOptionsView(bool isquazi)
        {
            InitializeComponent();
            Icon = (ImageSource)EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.ifcoutn.png");
            Title = "[IFCout-AS] " + EllaVioGV.Translate("Export to IFC") + EllaVioGV.CurrentVersion;
            ExportFileLocationGroup.Header = EllaVioGV.Translate("Export File Location");
            All.Content = EllaVioGV.Translate("All");
            Select.Content = EllaVioGV.Translate("Select");
            Visible.Content = EllaVioGV.Translate("Visible");
            OKButton.Content = EllaVioGV.Translate("Export..");
            CancelButton.Content = EllaVioGV.Translate("Close");
            browse.Content = EllaVioGV.Translate("Browse...");
            ShowColorCheck.Content = EllaVioGV.Translate("Show Object Color?");
            IfcFormatGroup.Header = EllaVioGV.Translate("IFC Format");
            string str = "";
            // The suffix appears only in tabbed property mode with at least one custom property.
            if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Tabbed && EllaVioGV._customProps.Count > 0)
            {
                str = " [Custom Tabs are Used]";
            }
            // The whole composed line, including the multiplier and the suffix, goes through
            // Translate as one string.
            scalfactor.Text = EllaVioGV.Translate("Scale Factor= " + EllaVioCurrentGlobalVars.UnitMultiplier().ToString() + str);
            // sFullPath becomes the application-data folder joined with IFCoutADS and sFile; this
            // dialog only sets it.
            EllaVioGV.sFullPath = System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IFCoutADS"), EllaVioGV.sFile);
            ShowColorCheck.IsChecked = EllaVioGV._ShowColor;
            IncludeAcad.IsChecked = EllaVioGV._bIncludeAcadEntities;
            _isquazi = isquazi;
            // The document stays locked while the project data is read and is unlocked in the
            // finally block even when a read throws; the exception itself is discarded, so the
            // name boxes keep whatever was set before it.
            DocumentManager.LockCurrentDocument();
            try
            {
                // The transaction is disposed without a commit, as only reads happen inside it.
                using (Transaction transaction = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Database.TransactionManager.StartTransaction())
                {
                    BuildingStructureManager.getBuildingStructureManager();
                    DocumentManager.GetCurrentDocument();
                    ProjectData projectData = ProjectDataManager.GetProjectData();
                    ProjectName.Text = projectData.GetData(ProjectData.eID.ID_ProjectData_FileName_Body);
                    BuildingName.Text = projectData.GetData(ProjectData.eID.ID_ProjectData_BuildToPartID_ProjectName);
                    SoreyName.Text = "Default Storey";
                    // The storey name comes from the registry only when the building name from the
                    // project data is blank; otherwise "Default Storey" stays.
                    if (BuildingName.Text.Trim().Length == 0)
                    {
                        string value = "";
                        if (GeneralUtils.ReadFromRegistry("Settings", "SoreyName", ref value))
                        {
                            SoreyName.Text = value;
                        }
                    }
                    // Each name falls back to its registry value only when the project data left
                    // it blank, and stays blank if no value is stored.
                    if (BuildingName.Text.Trim().Length == 0)
                    {
                        string value = "";
                        if (GeneralUtils.ReadFromRegistry("Settings", "BuildingName", ref value))
                        {
                            BuildingName.Text = value;
                        }
                    }
                    if (ProjectName.Text.Trim().Length == 0)
                    {
                        string value = "";
                        if (GeneralUtils.ReadFromRegistry("Settings", "ProjectName", ref value))
                        {
                            ProjectName.Text = value;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                DocumentManager.UnlockCurrentDocument();
            }
        }

        /// <summary>
        /// Registry values override the constructor's settings; a missing key leaves the box and
        /// the EllaVioGV setting as they were, except TesselateBoltHole, which then defaults to
        /// ticked. Exceptions are swallowed, so a failure part-way leaves the remaining boxes
        /// untouched.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IFcFormatcombo.Items.Add("IFC2x3");
                IFcFormatcombo.Items.Add("IFC4");
                IFcFormatcombo.Items.Add("IFC2x2");
                // Setting the index raises SelectionChanged, which sets _ReleaseVersion to IFC4 as
                // the default; the item order must match the index mapping in
                // IFcFormatcombo_SelectionChanged.
                IFcFormatcombo.SelectedIndex = 1;
                string mdiActiveFileName = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name;
                // The output path defaults to the drawing's folder and name with an .ifc
                // extension, e.g. D:\Models\Hall.dwg becomes D:\Models\Hall.ifc.
                Path.Text = System.IO.Path.GetDirectoryName(mdiActiveFileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(mdiActiveFileName) + ".ifc";
                string value = "";
                // Any stored value other than exactly "YES" (case-sensitive) counts as no.
                if (GeneralUtils.ReadFromRegistry("Settings", "ShowColor", ref value))
                {
                    if (value.Equals("YES"))
                    {
                        EllaVioGV._ShowColor = true;
                        ShowColorCheck.IsChecked = true;
                    }
                    else
                    {
                        EllaVioGV._ShowColor = false;
                        ShowColorCheck.IsChecked = false;
                    }
                }
                value = "";
                // Only a stored "YES" changes ExportPropWithValues; otherwise it keeps its current
                // value, and no box in this dialog shows it.
                if (GeneralUtils.ReadFromRegistry("Settings", "ExportPropWithValues", ref value) && value.Equals("YES"))
                {
                    EllaVioGV.ExportPropWithValues = true;
                }
                value = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "TesselateBoltHole", ref value))
                {
                    if (value.Equals("YES"))
                    {
                        TesselateBoltHole.IsChecked = true;
                    }
                    else
                    {
                        TesselateBoltHole.IsChecked = false;
                    }
                }
                else
                {
                    TesselateBoltHole.IsChecked = true;
                }
                value = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "ExportGRID", ref value))
                {
                    if (value.Equals("YES"))
                    {
                        EllaVioGV.ExportGRID = true;
                        ExportGRID.IsChecked = true;
                    }
                    else
                    {
                        EllaVioGV.ExportGRID = false;
                        ExportGRID.IsChecked = false;
                    }
                }
                value = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "ExportWP", ref value))
                {
                    if (value.Equals("YES"))
                    {
                        EllaVioGV.ExportWP = true;
                        ExportWP.IsChecked = true;
                    }
                    else
                    {
                        EllaVioGV.ExportWP = false;
                        ExportWP.IsChecked = false;
                    }
                }
                value = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "IncludeAcad", ref value))
                {
                    if (value.Equals("YES"))
                    {
                        IncludeAcad.IsChecked = true;
                        EllaVioGV._bIncludeAcadEntities = true;
                    }
                    else
                    {
                        IncludeAcad.IsChecked = false;
                        EllaVioGV._bIncludeAcadEntities = false;
                    }
                }
                value = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "IncludeBoltHole", ref value))
                {
                    if (value.Equals("YES"))
                    {
                        IncludeBoltHole.IsChecked = true;
                        EllaVioGV._IncludeBoltHole = true;
                    }
                    else
                    {
                        IncludeBoltHole.IsChecked = false;
                        EllaVioGV._IncludeBoltHole = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prompts the user to pick objects and appends each picked id that is not erased to
        /// allids; a cancelled prompt adds nothing. If opening an object throws, the catch shows
        /// the message and returns false, keeping ids already added. The result reports whether
        /// allids holds any ids, including any held on entry; OKButton_Click ignores it and checks
        /// the count itself.
        /// </summary>
        private bool SelectOnSecreen(ref ObjectIdCollection allids)
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                using (Transaction tr = mdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    PromptSelectionResult prompt = mdiActiveDocument.Editor.GetSelection();
                    if (prompt.Status == PromptStatus.OK)
                    {
                        foreach (SelectedObject obj in prompt.Value)
                        {
                            if (obj != null && !obj.ObjectId.IsErased && !obj.ObjectId.IsEffectivelyErased)
                            {
                                tr.GetObject(obj.ObjectId, OpenMode.ForRead, false, true);
                                allids.Add(obj.ObjectId);
                            }
                        }
                    }
                }
                return allids.Count > 0;
            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout: 203" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds every non-erased object that SelectAll returns to allids; with bvisible true only
        /// entities whose Visible flag is set are added. There is no catch here, so exceptions
        /// reach OKButton_Click's handler, and an empty drawing or failed selection leaves allids
        /// unchanged.
        /// </summary>
        private void SetAllEntities(ref ObjectIdCollection allids, bool bvisible)
        {
            Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction transaction = mdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                PromptSelectionResult promptSelectionResult = mdiActiveDocument.Editor.SelectAll();
                if (promptSelectionResult.Status == PromptStatus.OK)
                {
                    foreach (SelectedObject selectedObject in promptSelectionResult.Value)
                    {
                        if (selectedObject != null && !selectedObject.ObjectId.IsErased && !selectedObject.ObjectId.IsEffectivelyErased)
                        {
                            Entity entity = transaction.GetObject(selectedObject.ObjectId, OpenMode.ForRead, false, true) as Entity;
                            if (bvisible)
                            {
                                if (entity.Visible)
                                {
                                    allids.Add(selectedObject.ObjectId);
                                }
                            }
                            else
                            {
                                allids.Add(selectedObject.ObjectId);
                            }
                        }
                    }
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing here skips IsValidSettings, so nothing is written to the registry; only a
            // format chosen in the combo box, applied on selection, stays in EllaVioGV.
            Close();
        }

        /// <summary>
        /// Offers a save dialog prefilled with the current file name. On confirmation OpenFile
        /// creates or truncates the chosen file, which is closed straight away before its path goes
        /// into the text box. Any error is ignored and the path stays as it was.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "IFC Industry Foundation Classes Format (*.ifc)|*.ifc";
                saveFileDialog.FilterIndex = 2;
                saveFileDialog.RestoreDirectory = true;
                // Only the file-name part is offered; RestoreDirectory puts the process's current
                // directory back after the dialog closes.
                string fileName = System.IO.Path.GetFileName(Path.Text);
                saveFileDialog.FileName = fileName;
                if (saveFileDialog.ShowDialog() == true)
                {
                    Stream stream = saveFileDialog.OpenFile();
                    if (stream != null)
                    {
                        stream.Close();
                        Path.Text = saveFileDialog.FileName;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps index 0 to IFC2x3, 1 to IFC4 and any other non-negative index to IFC2x2, matching
        /// the order in which Window_Loaded adds the items; -1 (no selection) leaves
        /// _ReleaseVersion alone.
        /// </summary>
        private void IFcFormatcombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedIndex = IFcFormatcombo.SelectedIndex;
            if (selectedIndex >= 0)
            {
                if (selectedIndex == 0)
                {
                    EllaVioGV._ReleaseVersion = ReleaseVersion.IFC2x3;
                }
                else if (selectedIndex == 1)
                {
                    EllaVioGV._ReleaseVersion = ReleaseVersion.IFC4;
                }
                else
                {
                    EllaVioGV._ReleaseVersion = ReleaseVersion.IFC2x2;
                }
            }
        }

        /// <summary>
        /// The XAML wires both IncludeBoltHole and ExportGRID to this handler, so ticking either
        /// enables TesselateBoltHole; the null check covers the event firing before that control is
        /// connected.
        /// </summary>
        private void IncludeBoltHole_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TesselateBoltHole != null)
                {
                    TesselateBoltHole.IsEnabled = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unticking either IncludeBoltHole or ExportGRID also disables and clears
        /// TesselateBoltHole, so IsValidSettings then saves "NO" for it.
        /// </summary>
        private void IncludeBoltHole_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TesselateBoltHole != null)
                {
                    TesselateBoltHole.IsEnabled = false;
                    TesselateBoltHole.IsChecked = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the three names to the registry before any check, so they persist even when the
        /// export is refused. Returns false for an empty path or one that
        /// GeneralUtils.isValidFolder rejects. Otherwise it writes each option to the registry as
        /// YES or NO, mirrors all but TesselateBoltHole into EllaVioGV, and returns true.
        /// </summary>
        private bool IsValidSettings()
        {
            GeneralUtils.WriteToRegistry("Settings", "SoreyName", SoreyName.Text);
            GeneralUtils.WriteToRegistry("Settings", "BuildingName", BuildingName.Text);
            GeneralUtils.WriteToRegistry("Settings", "ProjectName", ProjectName.Text);
            FilePath = Path.Text.Trim();
            if (FilePath.Length == 0)
            {
                GeneralUtils.DisplayMessage("File name cannot be null");
                return false;
            }
            if (!GeneralUtils.isValidFolder(FilePath))
            {
                return false;
            }
            // A path ending in ".ifc" in any case is kept as it is; otherwise the extension is
            // appended, e.g. D:\out\frame becomes D:\out\frame.ifc. The folder check above ran on
            // the path before this step.
            if (!FilePath.ToUpper().EndsWith(".IFC"))
            {
                FilePath += ".ifc";
            }
            // Tesselation is only stored in the registry here; no EllaVioGV setting changes for
            // it.
            if (TesselateBoltHole.IsChecked == true)
            {
                GeneralUtils.WriteToRegistry("Settings", "TesselateBoltHole", "YES");
            }
            else
            {
                GeneralUtils.WriteToRegistry("Settings", "TesselateBoltHole", "NO");
            }
            if (ExportGRID.IsChecked == true)
            {
                EllaVioGV.ExportGRID = true;
                GeneralUtils.WriteToRegistry("Settings", "ExportGRID", "YES");
            }
            else
            {
                EllaVioGV.ExportGRID = false;
                GeneralUtils.WriteToRegistry("Settings", "ExportGRID", "NO");
            }
            if (ExportWP.IsChecked == true)
            {
                EllaVioGV.ExportWP = true;
                GeneralUtils.WriteToRegistry("Settings", "ExportWP", "YES");
            }
            else
            {
                EllaVioGV.ExportWP = false;
                GeneralUtils.WriteToRegistry("Settings", "ExportWP", "NO");
            }
            if (IncludeBoltHole.IsChecked == true)
            {
                EllaVioGV._IncludeBoltHole = true;
                GeneralUtils.WriteToRegistry("Settings", "IncludeBoltHole", "YES");
            }
            else
            {
                EllaVioGV._IncludeBoltHole = false;
                GeneralUtils.WriteToRegistry("Settings", "IncludeBoltHole", "NO");
            }
            if (ShowColorCheck.IsChecked == true)
            {
                EllaVioGV._ShowColor = true;
                GeneralUtils.WriteToRegistry("Settings", "ShowColor", "YES");
            }
            else
            {
                EllaVioGV._ShowColor = false;
                GeneralUtils.WriteToRegistry("Settings", "ShowColor", "NO");
            }
            if (IncludeAcad.IsChecked == true)
            {
                EllaVioGV._bIncludeAcadEntities = true;
                GeneralUtils.WriteToRegistry("Settings", "IncludeAcad", "YES");
            }
            else
            {
                EllaVioGV._bIncludeAcadEntities = false;
                GeneralUtils.WriteToRegistry("Settings", "IncludeAcad", "NO");
            }
            return true;
        }

        /// <summary>
        /// Runs the steps in order: units, then settings (which set FilePath), then saving layer
        /// states before any objects are gathered. The early returns for failed units, invalid
        /// settings or an empty collection keep the dialog open; otherwise it closes after success
        /// or after a caught error.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!GeneralUtils.SetUnits())
                {
                    return;
                }
                if (!IsValidSettings())
                {
                    return;
                }
                GeneralUtils.SaveLayerStates();
                ObjectIdCollection objectIdCollection = new ObjectIdCollection();
                // All starts checked and the three buttons share one panel, so one of these
                // branches runs.
                if (All.IsChecked == true)
                {
                    SetAllEntities(ref objectIdCollection, false);
                }
                else if (Select.IsChecked == true)
                {
                    SelectOnSecreen(ref objectIdCollection);
                }
                else if (Visible.IsChecked == true)
                {
                    SetAllEntities(ref objectIdCollection, true);
                }
                // Also reached when the pick was cancelled in Select mode.
                if (objectIdCollection.Count == 0)
                {
                    GeneralUtils.DisplayMessage("No entities were found in drawing to export");
                    return;
                }
                // Cleared on every export before the objects are converted.
                EllaVioGV._bWithKnots = false;
                List<BrepSimpleClone> breps = GeneralUtils.ProgressAllObjectIds(objectIdCollection);
                // If conversion yields no clones, no file is written and no message is shown, yet
                // layer states are still restored and the dialog closes.
                if (breps.Count > 0)
                {
                    int count = 0;
                    // GenerateIFC fills count, which GetUnitsUsed and Translate turn into the
                    // message text.
                    GeneralUtils.GenerateIFC(FilePath, breps, ref count, _isquazi, ProjectName.Text, BuildingName.Text, SoreyName.Text);
                    new MessageView(EllaVioGV.Translate(GeneralUtils.GetUnitsUsed(count.ToString())), "  " + FilePath).ShowDialog();
                }
                GeneralUtils.RestoreLayerState();
            }
            catch (Exception ex)
            {
                // The error path restores layer states just as the success path does.
                GeneralUtils.RestoreLayerState();
                GeneralUtils.DisplayMessage("Error IFCout: 204" + ex.Message);
            }
            Close();
        }
    }
}
