/*
 * Code-behind for the IFC export options window: the constructor translates the labels and loads
 * the mesh, block and insulation flags from the shared EllaVioGV state and the registry, and
 * Window_Loaded fills in a default file path and the IFC version. The checkbox handlers and the OK
 * click copy the user's choices back into EllaVioGV. OK then takes either the Plant route
 * (DoPlant) or the plain AutoCAD route (DoAcad). Each route fills EllaVioGV._databaseIds by
 * select-all, visible-only or on-screen picking, then passes FilePath, _ReleaseVersion and
 * _isquazi to GeneralUtils.ProcessExport.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.ProcessPower.DataLinks;
using EllaVio.HelperClasses;
using Microsoft.Win32;

namespace EllaVio.Views;

/// <summary>
/// Interaction logic for ExportOptionsView.xaml
/// </summary>
public partial class ExportOptionsView : Window
{
    /// <summary>
    /// Starts as IFC4 to match the combo's default index 1; IFcFormatcombo_SelectionChanged
    /// overwrites it.
    /// </summary>
    private ReleaseVersion _ReleaseVersion = ReleaseVersion.IFC4;

    /// <summary>
    /// Stored from the constructor and passed unchanged as the last argument of each ProcessExport
    /// call.
    /// </summary>
    private bool _isquazi;

    /// <summary>
    /// Set only in OKButton_Click, before DoPlant or DoAcad read it.
    /// </summary>
    private string? FilePath = "";

    public ExportOptionsView(bool isquazi)
    {
        InitializeComponent();
        Icon = (ImageSource)EllaVioGV.GetEmbeddedImage("EllaVio.Image.ifcout.png");
        Title = "[IFCout] " + EllaVioGV.Translate("Export Options");
        ExportFileLocationGroup.Header = EllaVioGV.Translate("Export File Location");
        ExportOptionsGroup.Header = EllaVioGV.Translate("Export Options");
        IncludeAcad.Content = EllaVioGV.Translate("Include AutoCAD Primitive Entities?");
        All.Content = EllaVioGV.Translate("All");
        Select.Content = EllaVioGV.Translate("Select");
        Visible.Content = EllaVioGV.Translate("Visible");
        IfcFormatGroup.Header = EllaVioGV.Translate("IFC Format");
        OKButton.Content = EllaVioGV.Translate("OK");
        CancelButton.Content = EllaVioGV.Translate("Close");
        browse.Content = EllaVioGV.Translate("Browse...");


        var s1 = "";
        // The suffix is shown only when custom properties exist and AlwaysUseCustom is on.
        if (EllaVioGV._customProps.Count > 0 && EllaVioGV.AlwaysUseCustom)
            s1 = EllaVioGV.Translate(" [Custom Tabs Properties are used]");

        // The text "Scale Factor= " and the multiplier value are joined first, and that whole
        // string goes to Translate; the suffix is appended after translating.
        scalfactor.Text = EllaVioGV.Translate("Scale Factor= " + EllaVioCurrentGlobalVars.UnitMultiplier()) + s1;
        MoveToOrigin.Content = EllaVioGV.Translate("Move to origin?");
        _isquazi = isquazi;

        // The XAML checks ExportMesh by default, so it is cleared only when the shared flag is
        // off; the uncheck fires ExportMesh_Unchecked, which writes false back to the same flag.
        if (!EllaVioGV.m_bExportMesh) ExportMesh.IsChecked = false;


        ExplodeBlocksCheck.IsChecked = false;
        // Setting IsChecked to true fires ExplodeBlocksCheck_Checked, which writes true back to
        // bExplodeBlock.
        if (EllaVioGV.bExplodeBlock) ExplodeBlocksCheck.IsChecked = true;


        String ss = "";
        // Only the exact text "YES" turns insulation on. If the key cannot be read, AddInsulation
        // keeps its previous value.
        if (GeneralUtils.ReadFromRegistry("Settings", "AddInsulation", ref ss))
        {
            if (ss.Equals("YES"))
                EllaVioGV.AddInsulation = true;
            else
                EllaVioGV.AddInsulation = false;
        }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // The default target uses the drawing's folder and name with an .ifc extension, e.g.
            // C:\Jobs\Unit1.dwg becomes C:\Jobs\Unit1.ifc. Any exception here is swallowed, which
            // leaves the path box empty.
            var fname = Application.DocumentManager.MdiActiveDocument.Name;
            var justname = System.IO.Path.GetFileNameWithoutExtension(fname);
            Path.Text = System.IO.Path.GetDirectoryName(fname) + "\\" + justname + ".ifc";
            // This true is overwritten at the end of the method by the saved _bIncludeAcadEntities
            // flag.
            IncludeAcad.IsChecked = true;
            GeneralUtils.SetInsulationOptions();
        }
        catch
        {
        }

        // The insertion order defines the index mapping in IFcFormatcombo_SelectionChanged: 0 is
        // IFC2x3, 1 is IFC4 and 2 is IFC2x2.
        IFcFormatcombo.Items.Add("IFC2x3");
        IFcFormatcombo.Items.Add("IFC4");
        IFcFormatcombo.Items.Add("IFC2x2");

        var bset = false;
        var s = "";
        int index;
        // Setting SelectedIndex fires SelectionChanged, which sets _ReleaseVersion and writes the
        // same index back to the registry.
        if (GeneralUtils.ReadFromRegistry("Settings", "IFCVersion", ref s))
        {
            if (int.TryParse(s, out index))
            {
                IFcFormatcombo.SelectedIndex = index;
                bset = true;
            }
        }

        // With no readable stored index, the selection falls back to IFC4.
        if (!bset) IFcFormatcombo.SelectedIndex = 1;
        IncludeAcad.IsChecked = EllaVioGV._bIncludeAcadEntities;
    }

    /// <summary>
    /// Needs a Plant DataLinksManager and returns false before touching the list if none is found.
    /// Otherwise it clears _databaseIds and prompts the user. The valid picks go into one
    /// DatabaseIds entry, which is added even if every pick was filtered out. If the prompt is
    /// cancelled, the list stays empty.
    /// </summary>
    private bool SelectOnSecreen()
    {
        try
        {
            var dd = Application.DocumentManager.MdiActiveDocument;
            var db = dd.Database;
            DataLinksManager? dataLinksManager = null;
            GeneralUtils.SetDataLink(ref dataLinksManager);
            if (dataLinksManager == null)
                return false;
            EllaVioGV._databaseIds.Clear();
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // The transaction is handed to SetSelectionData and never committed, so it is
                // aborted when the using block ends.
                var res = dd.Editor.GetSelection();
                if (res.Status == PromptStatus.OK)
                {
                    var ddbb = new DatabaseIds();
                    ddbb.db = db;
                    var ids = res.Value;
                    // Null entries are skipped, as are ids that are erased or effectively erased.
                    foreach (SelectedObject? id in ids)
                        if (id != null)
                            if (!id.ObjectId.IsErased)
                                if (!id.ObjectId.IsEffectivelyErased)
                                    GeneralUtils.SetSelectionData(ref ddbb, tr, dataLinksManager, id.ObjectId);
                    EllaVioGV._databaseIds.Add(ddbb);
                }
            }

            return EllaVioGV._databaseIds.Count > 0;
        }
        catch (Exception ex)
        {
            GeneralUtils.DisplayMessage("Error IFCout : 170" + ex.Message);
            return false;
        }
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// The current file name is offered in the dialog only if it contains ".ifc". The path box
    /// changes only when the user confirms the dialog.
    /// </summary>
    private void Button_Click_1(object sender, RoutedEventArgs e)
    {
        try
        {
            var saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "IFC Industry Foundation Classes Format (*.ifc)|*.ifc";
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;
            if (Path.Text.Length > 0)
            {
                var fname = System.IO.Path.GetFileName(Path.Text);
                if (fname.Length > 0)
                    if (fname.Contains(".ifc"))
                        saveFileDialog1.FileName = fname;
            }

            if (saveFileDialog1.ShowDialog() == true)
                Path.Text = saveFileDialog1.FileName;
        }
        catch
        {
        }
    }

    private void IFcFormatcombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var index = IFcFormatcombo.SelectedIndex;
        // An index of -1 (no selection) leaves the version and the registry as they are.
        if (index < 0)
            return;

        if (index == 0)
            _ReleaseVersion = ReleaseVersion.IFC2x3;
        else if (index == 1)
            _ReleaseVersion = ReleaseVersion.IFC4;
        else
            _ReleaseVersion = ReleaseVersion.IFC2x2;
        // The chosen index is saved on each change, so the next Window_Loaded restores it.
        GeneralUtils.WriteToRegistry("Settings", "IFCVersion", index.ToString());
    }

    private void IncludeAcad_Checked(object sender, RoutedEventArgs e)
    {
    }

    private void IncludeAcad_Unchecked(object sender, RoutedEventArgs e)
    {
    }

    private void ExportMesh_Checked(object sender, RoutedEventArgs e)
    {
        // The mesh flag is written to shared state as soon as the box changes, not when OK is
        // pressed.
        EllaVioGV.m_bExportMesh = true;
    }

    private void ExportMesh_Unchecked(object sender, RoutedEventArgs e)
    {
        EllaVioGV.m_bExportMesh = false;
    }

    private void DoPlant()
    {
        // The radio choice decides how _databaseIds is filled. The Select route's return value is
        // ignored, and a cancelled pick is caught by the count check below.
        if (All.IsChecked == true) GeneralUtils.SelectAll();
        else if (Select.IsChecked == true)
            SelectOnSecreen();
        else if (Visible.IsChecked == true) GeneralUtils.SelectAll(true);
        if (EllaVioGV._databaseIds.Count == 0)
        {
            GeneralUtils.DisplayMessage("No entities were found");
            return;
        }
        // When no properties are set and IsAcadPlant is false, answering yes opens SettingsView
        // modally, then closes this window without exporting.
        if (EllaVioGV.PropertyList.Count == 0 && !GeneralUtils.IsAcadPlant())
            if (GeneralUtils.MessageAsk(
                    "There are no properties specified to export along the graphics. Do you wany to specify them now?"
                ))
            {
                var p = new SettingsView();
                p.ShowDialog();
                GeneralUtils.DisplayMessage("Please Run the Export again!");
                Close();
                return;
            }

        GeneralUtils.ProcessExport(FilePath, _ReleaseVersion, false, new List<string>(), true, false, _isquazi);
    }


    /// <summary>
    /// The unit check runs first, then the path is validated. ".ifc" is appended only when ".IFC"
    /// appears nowhere in the path, in any case, e.g. C:\out\model becomes C:\out\model.ifc.
    /// </summary>
    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (!GeneralUtils.SetUnits()) return;
            FilePath = Path.Text.Trim();
            if (FilePath.Length == 0)
            {
                GeneralUtils.DisplayMessage("Export File Location cannot be null");
                return;
            }

            if (!GeneralUtils.isValidFolder(FilePath)) return;
            if (!FilePath.ToUpper().EndsWith(".IFC")) FilePath = FilePath + ".ifc";
            // These flags are copied into EllaVioGV before the export runs.
            EllaVioGV.bMoveToOrigin = false;
            if (MoveToOrigin.IsChecked == true) EllaVioGV.bMoveToOrigin = true;
            EllaVioGV._bIncludeAcadEntities = false;
            if (IncludeAcad.IsChecked == true) EllaVioGV._bIncludeAcadEntities = true;
            EllaVioGV._ExplodeBlocksCheck = false;
            if (ExplodeBlocksCheck.IsChecked == true) EllaVioGV._ExplodeBlocksCheck = true;

            if (GeneralUtils.IsAcadPlant())
            {
                if (EllaVioGV.AddInsulation)
                {
                    // A value of "0" means the insulation display is off. If the user declines to
                    // continue, the method returns and the window stays open.
                    var o = Application.GetSystemVariable("PLANTINSULATIONDISPLAY");
                    if (o != null)
                        if (o.ToString() == "0")
                            if (!GeneralUtils.MessageAsk(
                                    "Export Insulation option is set but System Variable 'PLANTINSULATIONDISPLAY' is OFF. \nThis variable must be set to ON for the insulation graphics to be exported.\nDo you still want to continue?"
                                ))
                                return;
                }

                DoPlant();
            }
            else
            {
                DoAcad();
            }

            // The window closes after either route, even when that route stopped because no
            // entities were found. An exception skips this and leaves the window open.
            Close();
        }
        catch (Exception ex)
        {
            GeneralUtils.DisplayMessage("Error IFCout : 171" + ex.Message);
        }
    }

    /// <summary>
    /// Mirrors DoPlant, using the AutoCAD selection helpers and without the property-list prompt.
    /// </summary>
    private void DoAcad()
    {
        if (All.IsChecked == true) GeneralUtils.SelectAllAcad();
        else if (Select.IsChecked == true)
            SelectOnSecreenAcad();
        else if (Visible.IsChecked == true) GeneralUtils.SelectAllAcad(true);
        if (EllaVioGV._databaseIds.Count == 0)
        {
            GeneralUtils.DisplayMessage("No entities were found");
            return;
        }

        GeneralUtils.ProcessExport(FilePath, _ReleaseVersion, false, new List<string>(), true, false, _isquazi);
    }

    /// <summary>
    /// Same flow as SelectOnSecreen, but it needs no DataLinksManager and collects the picks with
    /// SetSelectionDataAcad. Errors are reported with code 172.
    /// </summary>
    private bool SelectOnSecreenAcad()
    {
        try
        {
            var dd = Application.DocumentManager.MdiActiveDocument;
            var db = dd.Database;
            EllaVioGV._databaseIds.Clear();
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var res = dd.Editor.GetSelection();
                if (res.Status == PromptStatus.OK)
                {
                    var ddbb = new DatabaseIds();
                    ddbb.db = db;
                    var ids = res.Value;
                    foreach (SelectedObject? id in ids)
                        if (id != null)
                            if (!id.ObjectId.IsErased)
                                if (!id.ObjectId.IsEffectivelyErased)
                                    GeneralUtils.SetSelectionDataAcad(ref ddbb, tr, id.ObjectId);
                    EllaVioGV._databaseIds.Add(ddbb);
                }
            }

            return EllaVioGV._databaseIds.Count > 0;
        }
        catch (Exception ex)
        {
            GeneralUtils.DisplayMessage("Error IFCout : 172" + ex.Message);
            return false;
        }
    }

    private void ExplodeBlocksCheck_Checked(object sender, RoutedEventArgs e)
    {
        // The XAML wires this handler only to the Checked event, so in practice it runs when the
        // box becomes checked.
        if (ExplodeBlocksCheck.IsChecked == true)
            EllaVioGV.bExplodeBlock = true;
        else
            EllaVioGV.bExplodeBlock = false;
    }
}
