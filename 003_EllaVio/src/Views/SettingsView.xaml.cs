/*
 * Backs the WPF dialog that sets IFC export options inside AutoCAD. On construction it reads the
 * saved options from the "Settings" registry key into checkboxes and the EllaVioGV globals, and
 * the Set button writes them back. Plain AutoCAD shows a tickable list of property topics. AutoCAD
 * Plant shows insulation options and one of three property modes: component properties, a standard
 * list saved as an .ifsp file, or custom tab groups saved as an .ifcp file. Both file kinds are
 * held in the shared _CustomizedPropsFile field, and edits set _bmodified so that closing the
 * window offers to save.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.Windows;
using EllaVio.HelperClasses;
using EllaVio.Models;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using Color = Autodesk.AutoCAD.Colors.Color;
using StringConverter = Autodesk.AutoCAD.Runtime.StringConverter;
using ColorDialog = Autodesk.AutoCAD.Windows.ColorDialog;

namespace EllaVio.Views
{
    public partial class SettingsView : Window

    {
        /// <summary>
        /// Full set of properties for the component type chosen in CompTypeListBox. ApplyFilter1
        /// copies matching entries from it into PropertyListFiltered, which is the list
        /// PropertiesListBox shows.
        /// </summary>
        List<PropData> PropertyList = new List<PropData>();
        List<PropData> PropertyListFiltered = new List<PropData>();
        /// <summary>
        /// Properties chosen in standard mode. AddButton_Click adds to it and RemoveButton_Click
        /// removes from it. It is re-sorted by Property after additions and renames. SaveToXML
        /// writes it out as one group named "Standard".
        /// </summary>
        List<PropData> ExportedPropertiesList = new List<PropData>();
        /// <summary>
        /// Topics from ListAcadProps with repeated names dropped, bound to XDATAListView. In
        /// OKButton_Click_1 their IsChecked flags decide which names reach EllaVioGV.PropertyList.
        /// </summary>
        List<Topic> PropertyListAcad = new List<Topic>();
        HashSet<string> PLNTPropNames = new HashSet<string>();
        /// <summary>
        /// Tab group being edited in tabbed mode. SetSelectedGroup points it at an entry of
        /// _CustomizedPropsFile._CustomizedProps, so renames and property edits made through it
        /// change that entry. AddGroupButton_Click replaces it with a new object.
        /// </summary>
        CustomizedProps _CustomizedProps = new CustomizedProps();
       
        /// <summary>
        /// Path of the custom tab file (.ifcp) that SaveGroups, SaveGroupsToXML and SetGroups use.
        /// </summary>
        string _filename = "";
        private bool _bIntialized;
        /// <summary>
        /// Stored by DoPlant under TransparencyValue, next to the combo box index stored under
        /// Transparency.
        /// </summary>
        double transparency = 0.4;
        /// <summary>
        /// Set by edits to groups or exported properties and cleared after a successful save.
        /// Window_Closing asks whether to save while it is true.
        /// </summary>
        private bool _bmodified;
        /// <summary>
        /// Path of the standard property file (.ifsp). SetPlantOptions reads it from the registry,
        /// and the open and save dialogs replace it.
        /// </summary>
        string sFullPath = "";
        /// <summary>
        /// Result for the caller: true only after OKButton_Click_1 runs to its end, false after
        /// Cancel_Click.
        /// </summary>
        public bool OK { get; set; }
        /// <summary>
        /// Loaded or saved group file. Both the standard-mode code (ListExportedProps,
        /// OpenButton_Click, SaveToXML) and the tab-group code assign this one field, so loading
        /// one kind of file replaces whatever the other mode held.
        /// </summary>
        CustomizedPropsFile _CustomizedPropsFile = new CustomizedPropsFile();
        /// <summary>
        /// Cache of "Property=ModifiedProperty" strings from GeneralUtils.SetAllProps.
        /// SetCommonProps fills it only when it is empty and reuses it on later calls.
        /// </summary>
        List<string> PropsCol = new List<string>();
        /// <summary>
        /// Raw topic list from GeneralUtils.ListAcadProps. It can repeat names until ListAcadProps
        /// filters them into PropertyListAcad.
        /// </summary>
        List<Topic> AcadProplist = new List<Topic>();
        /// <summary>
        /// Builds the dialog from saved state: it translates the captions, then branches on the
        /// AutoCAD edition. The save, remove-file and modify buttons start disabled. Each is
        /// enabled later, once a property list or a selection gives it something to work on.
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
        
            this.Icon = EllaVioGV.GetEmbeddedImage("EllaVio.Image.ifcout.png");
            this.Title = "[IFCout] " + EllaVioGV.Translate("Export Settings");
            downi.Source = EllaVioGV.GetEmbeddedImage("EllaVio.Image.addimage.png");
            upi.Source = EllaVioGV.GetEmbeddedImage("EllaVio.Image.noimage.png");

            IncludeAcad.Content = EllaVioGV.Translate("Include AutoCAD Primitive Entities?");
            OKButton.Content = EllaVioGV.Translate("Set");
            Cancel.Content = EllaVioGV.Translate("Close");
            maxnumlbl.Content = EllaVioGV.Translate("Use Max. No. Planes per Entity?");
            OptimizeFileSize.Content = EllaVioGV.Translate("Optimize File Size");
            OpenButton.Content = EllaVioGV.Translate("Open...");
            SaveButton.Content = EllaVioGV.Translate("Save");
            SaveAs.Content = EllaVioGV.Translate("Save As...");
            ExportWithValueOnly.Content = EllaVioGV.Translate("Export Only Properties With Values?");
            TransparencyLabel.Text = EllaVioGV.Translate("Trancparency %");
            TabNameEdit.ToolTip = EllaVioGV.Translate("Type in here new Tab name. If left blank, component name will be displayed");
            AllStandardPropertiesGroup.Header = EllaVioGV.Translate("All Standard Properties");
            UseCustom.Content = EllaVioGV.Translate("Export Custom Tabs Properties");
            AddButtontxt.Text = EllaVioGV.Translate("Add");
            RemoveButtontxt.Text =  EllaVioGV.Translate("Remove");
            AddGroupButton.Content = EllaVioGV.Translate("Add");
            ModifyGroupButton.Content = EllaVioGV.Translate("Modify");
            OpenGroupButton.Content =  EllaVioGV.Translate("Open");
            SaveGroupButton.Content = EllaVioGV.Translate("Save");
            SaveAsGroupButton.Content = EllaVioGV.Translate("Save...");
            ExportNestedEntities.Content = EllaVioGV.Translate("Export Nested Entities Separately?");
            ExportLayerCheck.Content = EllaVioGV.Translate("Export Layer?");
            InsulationGroup.Header = EllaVioGV.Translate("Insulation");
            IncludeInsulation.Content = EllaVioGV.Translate("Export Insulation Graphics?");
            UsePipeColor.Content = EllaVioGV.Translate("Use Pipe Color?");
            SetColorButton.Content = EllaVioGV.Translate("Select Color");
            ShowColorCheck.Content = EllaVioGV.Translate("Show Color?");
            ExportedPropertiesGroup.Header = EllaVioGV.Translate("Exported Properties");
            SaveButton.IsEnabled = false;
            SaveAs.IsEnabled = false;
            moveButton.IsEnabled = false;
            ModifyCustomPropButton.IsEnabled = false;
            EllaVioGV.bUseActualProperties = false;
            if (EllaVioGV._AcadVersionType != AcadVersionType.Plant)
            {
                this.PlantGrid.Visibility= Visibility.Collapsed;
                InsulationGroup.Visibility = Visibility.Collapsed;
                AcadGrid.Visibility = Visibility.Visible;
                // Chained assignment: all four property-mode controls collapse, because the mode
                // choice is read only by DoPlant, which runs only for Plant.
                UseDefualt.Visibility=UseStandard.Visibility= UseCustom.Visibility=IncludeAcad.Visibility =System.Windows.Visibility.Collapsed;
                ListAcadProps();
            }
            else
            {
                AcadGrid.Visibility = Visibility.Collapsed;
                // Adds nine choices, "10" through "90". Index 4, selected next, is "50", the
                // default used when no Transparency index is stored.
                for (int i = 10; i < 100; i += 10)
                {
                    TransparencyBox.Items.Add(i.ToString());
                }
                TransparencyBox.SelectedIndex = 4;
                // Runs after the combo box is filled so that a stored transparency index can be
                // selected. SetPlantOptions then restores the mode and its file, and
                // ListStandardProps fills the component type list.
                GetInsulationSettings();
                if (File.Exists(sFullPath))
                {
                    FilePathLabel.Text= sFullPath;
                }
                SetPlantOptions();
                ListStandardProps();
            }
            // With no stored value the face limit shows 10000. SetOptions reads the same key again
            // and overwrites the text only when the key exists.
            string s = "";
            if (!GeneralUtils.ReadFromRegistry("Settings", "MaxNumFaces", ref s))
            {
                MaxNumFaces.Text = "10000";
            }
            else
            {
                MaxNumFaces.Text = s;
            }

            _bIntialized = true;
            SetOptions();
            string snested = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "ExportNestedEntities", ref snested))
            {
                if (snested.Equals("YES"))
                {
                    EllaVioGV.ExportNestedEntities = true;
                }
                else
                {
                    EllaVioGV.ExportNestedEntities = false;
                }
            }
            // IncludeAcad shows the current global flag, not a registry value. OKButton_Click_1
            // updates the flag and writes the IncludeAcad key.
            IncludeAcad.IsChecked = EllaVioGV._bIncludeAcadEntities;
        }
        /// <summary>
        /// Copies the general export options from the registry into both the checkboxes and the
        /// EllaVioGV globals. A stored "YES" turns an option on and any other stored text turns it
        /// off. When a key is missing, ShowColor, ExportWithValueOnly, UseMaxNumFaces and
        /// OptimizeFileSize are shown ticked. ExportNestedEntities and ExportLayer keep their XAML
        /// state in that case. Any exception is reported in a message, and the options after it are
        /// left unread.
        /// </summary>
        private void SetOptions()
        {
            try
            {
                string s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "ShowColor", ref s))
                {
                    if (s.Equals("YES"))
                    {
                        ShowColorCheck.IsChecked = true;
                        EllaVioGV.m_bShowColor = true;
                    }
                    else
                    {
                        EllaVioGV.m_bShowColor = false;
                        ShowColorCheck.IsChecked = false;
                    }
                }
                else
                {
                    ShowColorCheck.IsChecked = true;
                }

                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "ExportNestedEntities", ref s))
                {
                    if (s.Equals("YES"))
                    {
                        EllaVioGV.ExportNestedEntities = true;
                        ExportNestedEntities.IsChecked = true;
                    }
                    else
                    {
                        EllaVioGV.ExportNestedEntities = false;
                        ExportNestedEntities.IsChecked = false;
                    }
                }

                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "ExportLayer", ref s))
                {
                    if (s.Equals("YES"))
                    {
                        EllaVioGV.ExportLayer = true;
                        ExportLayerCheck.IsChecked = true;
                    }
                    else
                    {
                        ExportLayerCheck.IsChecked = false;
                    }
                }
                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "ExportWithValueOnly", ref s))
                {
                    if (s.Equals("YES"))
                    {
                        EllaVioGV._bExportWithValueOnly = true;
                        ExportWithValueOnly.IsChecked = true;
                    }
                    else
                    {
                        EllaVioGV._bExportWithValueOnly = false;
                        ExportWithValueOnly.IsChecked = false;
                    }
                }
                else
                {
                    EllaVioGV._bExportWithValueOnly = true;
                    ExportWithValueOnly.IsChecked = true;
                }
                s = "";
                // UseMaxNumFaces "YES" ticks maxnumlbl and disables the MaxNumFaces box, as
                // maxnumlbl_Checked does. The number is only editable, and only validated in
                // OKButton_Click_1, when the option is off.
                if (GeneralUtils.ReadFromRegistry("Settings", "UseMaxNumFaces", ref s))
                {
                    if (s.Equals("YES"))
                    {
                        MaxNumFaces.IsEnabled = false;
                        maxnumlbl.IsChecked = true;
                    }
                    else
                    {
                        MaxNumFaces.IsEnabled = true;
                        maxnumlbl.IsChecked = false;
                    }
                }
                else
                {
                    MaxNumFaces.IsEnabled = false;
                    maxnumlbl.IsChecked = true;
                }
                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "MaxNumFaces", ref s))
                {
                    MaxNumFaces.Text = s;
                }

                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "OptimizeFileSize", ref s))
                {
                    if (s.Equals("YES"))
                    {
                        OptimizeFileSize.IsChecked = true;
                        EllaVioGV.bReduceFileSize = true;
                    }
                    else
                    {
                        EllaVioGV.bReduceFileSize = false;
                        OptimizeFileSize.IsChecked = false;
                    }
                }
                else
                {
                    OptimizeFileSize.IsChecked = true;
                    EllaVioGV.bReduceFileSize = true;
                }
            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 91 " + ex.Message);
            }
        }
        /// <summary>
        /// Restores the Plant-only options: the insulation flag, then the property mode.
        /// PropertiesMode "0" means component, "1" means standard, and any other stored text means
        /// tabbed. DoPlant writes the codes "0", "1" and "2". Each mode then loads its own file.
        /// Standard mode reads StandardPropFilePath into sFullPath and lists it. Tabbed mode reads
        /// CustomizedPropFilePath into _filename and loads the groups when that file exists.
        /// </summary>
        private void SetPlantOptions()
        {
            try
            {
                string s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "AddInsulation", ref s))
                {
                    if (s.Equals("YES"))
                    {
                        IncludeInsulation.IsChecked = true;
                        EllaVioGV.AddInsulation = true;
                    }
                    else
                    {
                        IncludeInsulation.IsChecked = false;
                        EllaVioGV.AddInsulation = false;
                    }
                }
                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "PropertiesMode", ref s))
                {
                    if (s.Equals("0"))
                    {
                        EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Component;
                        UseDefualt.IsChecked = true;
                        this.PropertyTab.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (s.Equals("1"))
                    {
                        EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Standard;
                        UseStandard.IsChecked = true;
                        this.PropertyTab.Visibility = System.Windows.Visibility.Visible;
                        sFullPath = "";
                        // ReadFromRegistry fills sFullPath through ref, so ListExportedProps reads
                        // the stored path.
                        if (GeneralUtils.ReadFromRegistry("Settings", "StandardPropFilePath", ref sFullPath))
                        {
                            ListExportedProps();
                        }
                    }
                    else
                    {
                        this.PropertyTab.Visibility = System.Windows.Visibility.Visible;
                        EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Tabbed;
                        UseCustom.IsChecked = true;
                        s = "";
                        // The path goes straight into _filename through ref, so SetGroups and
                        // later saves use it.
                        if (GeneralUtils.ReadFromRegistry("Settings", "CustomizedPropFilePath", ref _filename))
                        {
                            FilePathLabel1.Text = _filename;
                            if (File.Exists(_filename) == true)
                            {
                                SetGroups(_filename, false);
                            }
                        }
                    }
                }
                else
                {
                    // With no stored mode, component mode is the default and the property tab
                    // keeps its XAML visibility.
                    EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Component;
                    UseDefualt.IsChecked = true;
                }

            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 142 " + ex.Message);
            }
        }
        /// <summary>
        /// Marks the dialog as not accepted. Closing still raises Window_Closing, which can offer
        /// to save pending property edits.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            OK = false;
            Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        private void TransparencyBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Opens AutoCAD's colour dialog. Only a colour picked by index (IsByAci) updates
        /// EllaVioGV.R, G and B and repaints the ColorImage swatch. Cancelling or any other kind of
        /// pick leaves them unchanged. The method returns 0 in every case.
        /// </summary>
        private int AcadColorDialog()
        {
            ColorDialog DialogBox;
            DialogBox = new ColorDialog();

            var DialogResult = DialogBox.ShowDialog();

            if (DialogResult == System.Windows.Forms.DialogResult.OK)
            {

                Color myColor = DialogBox.Color;

                if (myColor.IsByAci == true)
                {
                    // ColorValue gives the index colour as a System.Drawing.Color, whose R, G and
                    // B lie in 0-255 and fit the byte casts below.
                    EllaVioGV.R = (myColor.ColorValue).R;
                    EllaVioGV.G = (myColor.ColorValue).G;
                    EllaVioGV.B = (myColor.ColorValue).B;

                    ColorImage.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, (Byte)EllaVioGV.R, (Byte)EllaVioGV.G, (Byte)EllaVioGV.B));
                }
            }
            return 0;
        }
        private void SetColorButton_Click(object sender, RoutedEventArgs e)
        {
            AcadColorDialog();
        }
        /// <summary>
        /// Disables the colour button while the pipe colour option is on. The null check covers
        /// Checked firing while the XAML is still loading, before SetColorButton has been assigned.
        /// </summary>
        private void UsePipeColor_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SetColorButton == null)
                {
                    return;
                }
                SetColorButton.IsEnabled = false;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Re-enables the colour button when the pipe colour option is cleared. It has the same
        /// guard against events raised during XAML loading.
        /// </summary>
        private void UsePipeColor_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SetColorButton == null)
                {
                    return;
                }
                SetColorButton.IsEnabled = true;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Turning on insulation graphics enables the transparency, colour and pipe-colour
        /// controls. The null check skips events raised during XAML loading, before all three
        /// controls exist.
        /// </summary>
        private void IncludeInsulation_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TransparencyBox == null || SetColorButton == null || UsePipeColor == null)
                {
                    return;
                }
                TransparencyBox.IsEnabled = true;
                SetColorButton.IsEnabled = true;
                UsePipeColor.IsEnabled = true;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Turning insulation graphics off locks the same three controls. Their values stay as they
        /// are and are still written by DoPlant.
        /// </summary>
        private void IncludeInsulation_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TransparencyBox == null || SetColorButton == null || UsePipeColor == null)
                {
                    return; 
                }
                TransparencyBox.IsEnabled = false;
                SetColorButton.IsEnabled = false;
                UsePipeColor.IsEnabled = false;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reads UsePipeColor, the transparency index and R, G, B from the registry. The index is
        /// applied only when it is below the item count. With nine items, a stored "4" selects 50
        /// and a stored "12" is ignored. Unparsable text becomes 0 and selects 10. A missing colour
        /// key leaves that EllaVioGV value as it was before the swatch is painted.
        /// </summary>
        private void GetInsulationSettings()
        {
            try
            {
                string s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "UsePipeColor", ref s))
                {
                    if (s.Equals("YES"))
                    {
                        UsePipeColor.IsChecked = true;
                        EllaVioGV.UsePipeColor = true;
                    }
                    else
                    {
                        UsePipeColor.IsChecked = false;
                        EllaVioGV.UsePipeColor = false;
                    }
                }
                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "Transparency", ref s))
                {
                    int.TryParse(s, out int n);
                    if (TransparencyBox.Items.Count > n)
                    {
                        TransparencyBox.SelectedIndex = n;
                    }
                }
                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "R", ref s))
                {
                    int.TryParse(s, out int n);
                    EllaVioGV.R = n;
                }
                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "G", ref s))
                {
                    int.TryParse(s, out int n);
                    EllaVioGV.G = n;
                }
                s = "";
                if (GeneralUtils.ReadFromRegistry("Settings", "B", ref s))
                {
                    int.TryParse(s, out int n);
                    EllaVioGV.B = n;
                }
                // The byte casts keep only the low eight bits, so R, G and B are expected in
                // 0-255, the range AcadColorDialog writes.
                ColorImage.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, (Byte)EllaVioGV.R, (Byte)EllaVioGV.G, (Byte)EllaVioGV.B));
            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 90 " + ex.Message);
            }
        }
        /// <summary>
        /// Turns all five group-editing buttons on or off together. ListGroups calls it with true
        /// once at least one group exists.
        /// </summary>
        private void EnableButtons(bool b)
        {
            try
            {
                ModifyGroupButton.IsEnabled = b;
                RemoveGroupButton.IsEnabled = b;
                SaveGroupButton.IsEnabled = b;
                SaveAsGroupButton.IsEnabled = b;
                AddGroupButton.IsEnabled = b;
            }
            catch
            {
            }
        }
        private void GroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Removes the selected tab group after confirmation. SetSelectedGroup supplies its index,
        /// and every other group is copied in order. For example, with groups 0, 1 and 2 and index
        /// 1 selected, the new file holds 0 and 2. The change stays in memory until the groups are
        /// saved.
        /// </summary>
        private void RemoveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int n = 0;
                if (!SetSelectedGroup(ref n))
                {
                    return;
                }
                if (!GeneralUtils.MessageAsk("Are you sure you want to remove selected group?"))
                {
                    return;
                }
                // A fresh file object carries only the remaining groups, under the same group name
                // and tab type.
                CustomizedPropsFile C = new CustomizedPropsFile { GroupName = _CustomizedPropsFile.GroupName, TabType = _CustomizedPropsFile.TabType };
                for (int i = 0; i < _CustomizedPropsFile._CustomizedProps.Count; i++)
                {
                    if (i != n)
                    {
                        C._CustomizedProps.Add(_CustomizedPropsFile._CustomizedProps[i]);
                    }
                }
                _CustomizedPropsFile = C;
                // ListGroups rebinds the view and selects the first remaining group. If none
                // remain, it empties the group property list.
                ListGroups();
                _bmodified = true;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Saves to the current .ifcp path, or asks for a path when that file does not exist. Any
        /// exception is swallowed.
        /// </summary>
        private void SaveGroupButton_Click(object sender, RoutedEventArgs e)
        {
           try
            {
                SaveGroups(false);
            }
            catch
            {

            }   
        }
        /// <summary>
        /// Always asks for a new .ifcp path, even when the current file exists.
        /// </summary>
        private void SaveAsGroupButton_Click(object sender, RoutedEventArgs e)
        {
           try
            {
                SaveGroups(true);
            }
            catch
            {

            }
          
        }
        /// <summary>
        /// Renames the selected tab group. The edit dialog starts with the current name. On OK,
        /// _CustomizedProps, which SetSelectedGroup took from index n, gets the new name and is put
        /// back at n before the list is redrawn.
        /// </summary>
        private void ModifyGroupButton_Click(object sender, RoutedEventArgs e)
        {
          try
            {
                int n = 0;
                if(!SetSelectedGroup(ref n))
                {
                    return;

                }
                EditOneFieldIFC E = new EditOneFieldIFC();
                E.bShowApplyToAll = false;
                E.DlgTitle = "Modify Tab";
                E.LabelName.Text = "New Name";
                E.Value = _CustomizedProps.Name;
                E.ShowDialog();
                if (E.OK)
                {
                    _CustomizedProps.Name = E.Value;

                    _CustomizedPropsFile._CustomizedProps[n] = _CustomizedProps;

                    ListGroups();

                    _bmodified = true;
                }
            }
            catch
            {

            }

        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // In standard mode the exported list is saved, otherwise the custom tab groups. If the
            // group list is empty, SaveGroups deletes the file at _filename.
            if (_bmodified)
            {
                if (GeneralUtils.MessageAsk("You have made changes to the current settings, do you want to save these changes?"))
                {
                    if (UseStandard.IsChecked == true) SaveProps(false); else SaveGroups( false);
                }
            }
        }
        private void ExportedPropertiesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Rebuilds PropertyListFiltered from PropertyList. A blank filter keeps every entry.
        /// Otherwise a case-insensitive substring test on ModifiedProperty decides, so "dia" keeps
        /// "Outside Diameter". ItemsSource is detached first because a plain List raises no change
        /// notifications. NumProps then shows the new count.
        /// </summary>
        private void ApplyFilter1(string s)
        {
            try
            {
                PropertiesListBox.ItemsSource = null;
                PropertyListFiltered.Clear();
                foreach (PropData db in PropertyList)
                {
                    if (s.Trim().Length == 0)
                    {
                        PropertyListFiltered.Add(db);
                    }
                    else
                    {
                        if (db.ModifiedProperty.ToUpper().Contains(s.ToUpper()))
                        {
                            PropertyListFiltered.Add(db);
                        }
                    }
                }
                PropertiesListBox.ItemsSource = PropertyListFiltered;
                NumProps.Text = PropertyListFiltered.Count.ToString();
            }
            catch
            {

            }

        }
        /// <summary>
        /// The text is upper-cased and trimmed here, and ApplyFilter1 upper-cases both sides again,
        /// so letter case never affects the match.
        /// </summary>
        private void FilterBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string s = FilterBox1.Text.ToUpper().Trim();

                ApplyFilter1(s);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Saves the standard list to sFullPath, or through a dialog when that file does not exist,
        /// then clears the unsaved flag.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {

            try
            {

                SaveProps(false);
                _bmodified = false;
            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 190 " + ex.Message);
            }
        }
        /// <summary>
        /// Forces the save dialog, but only when there is at least one exported property.
        /// </summary>
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
                if (ExportedPropertiesList.Count > 0)
                {
                    SaveProps(true);

                }
                else
                {
                GeneralUtils.DisplayMessage("No data to save!");
                }
            

        }

        /// <summary>
        /// Loads the standard property file at sFullPath into _CustomizedPropsFile through
        /// GeneralUtils.SetSavedStandardProperties. The properties of all its groups are flattened
        /// into ExportedPropertiesList. If the file object, its group list or every group is
        /// missing, the method returns with the list empty and the buttons unchanged. Otherwise
        /// TabNameEdit takes the stored GroupName, and the save, modify and remove-file buttons are
        /// enabled only when a property was found.
        /// </summary>
        private void ListExportedProps()
        {
            try
            {
                ExportedPropertiesList.Clear();

                GeneralUtils.SetSavedStandardProperties(sFullPath, ref _CustomizedPropsFile);
                if (_CustomizedPropsFile == null)
                {
                    return;
                }
                if (_CustomizedPropsFile._CustomizedProps == null)
                {
                    return;
                }
                if (_CustomizedPropsFile._CustomizedProps.Count == 0)
                {
                    return;
                }


                foreach (CustomizedProps s in _CustomizedPropsFile._CustomizedProps)
                {
                    foreach (PropData n in s._PropData)
                    {
                        ExportedPropertiesList.Add(n);
                    }
                }
                // Sorting uses Property, the internal name, not the displayed ModifiedProperty, so
                // renaming an entry does not move it.
                ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Property).ToList();
                ExportedPropertiesListBox.ItemsSource = null;
                ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;
                TabNameEdit.Text = _CustomizedPropsFile.GroupName;
                if (File.Exists(sFullPath))
                {
                    FilePathLabel.Text = sFullPath;
                }
                if (ExportedPropertiesList.Count > 0)
                {
                    SaveButton.IsEnabled = true;
                    SaveAs.IsEnabled = true;
                    ModifyCustomPropButton.IsEnabled = true;
                    moveButton.IsEnabled = true;
                }
                else
                {
                    SaveButton.IsEnabled = false;
                    SaveAs.IsEnabled = false;
                    ModifyCustomPropButton.IsEnabled = false;
                    moveButton.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 191 " + ex.Message);
            }
        }
        /// <summary>
        /// Renames one property of the selected tab group. The GroupPropertyListBox index is used
        /// directly as the _PropData index, which lines up when ListGroupProp has listed every
        /// entry of the group. An index past the end returns without a message.
        /// </summary>
        private void ModifyCustomPropButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int n = GroupPropertyListBox.SelectedIndex;
                if (n < 0)
                {
                    return;
                }
                if (_CustomizedProps._PropData.Count <= n)
                {
                    return;
                }
                string s = _CustomizedProps._PropData[n].ModifiedProperty;
                EditOneFieldIFC E = new EditOneFieldIFC();
                E.bShowApplyToAll = false;
                E.DlgTitle = "Modify Property";
                E.DlgLabel = "New Name";
                E.Value = s;
                E.ShowDialog();
                if (E.OK)
                {
                    _CustomizedProps._PropData[n].ModifiedProperty = E.Value;
                    _bmodified = true;
                    ListGroupProp();
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Renames an entry of ExportedPropertiesList in standard mode. Only ModifiedProperty
        /// changes, so the re-sort by Property keeps the entry at index n. Rebinding makes the list
        /// box show the new name.
        /// </summary>
        private void ModifyPropButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int n = ExportedPropertiesListBox.SelectedIndex;
                if (n < 0)
                {
                    return;
                }
                if (ExportedPropertiesList.Count <= n)
                {
                    return;
                }
                string s = ExportedPropertiesList[n].ModifiedProperty;
                EditOneFieldIFC E = new EditOneFieldIFC();
                E.bShowApplyToAll = false;
                E.DlgTitle = "Modify Property";
                E.DlgLabel = "New Name";
                E.Value = s;
                E.ShowDialog();
                if (E.OK)
                {
                    ExportedPropertiesList[n].ModifiedProperty = E.Value;
                    ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Property).ToList();
                    ExportedPropertiesListBox.ItemsSource = null;
                    ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;
                    _bmodified = true;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Fetches property topics through GeneralUtils.ListAcadProps and keeps the first topic for
        /// each name. Each kept topic is ticked from the "AcadProp" registry key under its own
        /// name. A stored "1" ticks it, any other stored text clears it, and a name never saved is
        /// ticked by default. OKButton_Click_1 writes these keys back.
        /// </summary>
        private void ListAcadProps()
        {
            try
            {

                PropertyListAcad.Clear();

                AcadProplist.Clear();
                GeneralUtils.ListAcadProps(ref AcadProplist);

                HashSet<string> distinctSpeedIds = new HashSet<string>();

                foreach (Topic n in AcadProplist)
                {
                    // Add returns false for a name already seen, so a second topic with the same
                    // name is skipped, and only the first one's XdataList can be exported.
                    if (distinctSpeedIds.Add(n.Name))
                    {
                        string s = "";
                        if (GeneralUtils.ReadFromRegistry("AcadProp", n.Name, ref s))
                        {
                            if (s.Equals("1"))
                            {
                                n.IsChecked = true;
                            }
                            else
                            {
                                n.IsChecked = false;
                            }
                        }
                        else
                        {
                            n.IsChecked = true;
                        }
                        PropertyListAcad.Add(n);
                    }
                }
                XDATAListView.ItemsSource = null;
                XDATAListView.ItemsSource = PropertyListAcad;
            }
            catch(Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 192" + ex.Message);
            }
        }
        private void PropertiesListBoxModified_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        /// <summary>
        /// Adds the properties selected in PropertiesListBox to the target of the current mode.
        /// Standard mode appends to ExportedPropertiesList, then re-sorts and rebinds it. Tabbed
        /// mode requires a selected group and appends to that group. With nothing selected, only a
        /// message is shown.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var selectedItems = PropertiesListBox.SelectedItems;
                if (selectedItems.Count > 0)
                {
                    if (UseStandard.IsChecked == true)
                    {

                        foreach (PropData db in selectedItems)
                        {
                            bool bexists = false;
                            foreach (PropData d in ExportedPropertiesList)
                            {
                                // Duplicates are judged by displayed name: two entries with
                                // different Property values but the same ModifiedProperty count as
                                // one, and the second is not added.
                                if (db.ModifiedProperty.Equals(d.ModifiedProperty))
                                {
                                    bexists = true;
                                    break;
                                }
                            }
                            if (!bexists)
                            {
                                ExportedPropertiesList.Add(db);
                            }
                        }
                        ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Property).ToList();
                        ExportedPropertiesListBox.ItemsSource = null;
                        ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;
                        if (ExportedPropertiesList.Count > 0)
                        {
                            SaveButton.IsEnabled = true;
                            SaveAs.IsEnabled = true;
                            ModifyCustomPropButton.IsEnabled = true;
                        }
                    }
                    else
                    {
                        // _CustomizedProps is expected to be the group at this index.
                        // GroupListView_SelectionChanged sets it through SetSelectedGroup whenever
                        // the selection moves.
                        int n = 0;
                        n = GroupListView.SelectedIndex;
                        if (n == -1)
                        {
                            GeneralUtils.DisplayMessage("No Tab name has been specified to add these properties to.");
                            return;
                        }
                        if (_CustomizedProps != null)
                        {
                            if (_CustomizedProps._PropData != null)
                            {
                                foreach (PropData db in selectedItems)
                                {
                                    bool bexists = false;
                                    foreach (PropData d in _CustomizedProps._PropData)
                                    {
                                        // Here duplicates are judged by Property, the internal
                                        // name, so a property already added and then renamed is
                                        // still caught.
                                        if (db.Property.Equals(d.Property))
                                        {
                                            bexists = true;
                                            break;
                                        }
                                    }
                                    if (!bexists)
                                    {
                                        // A new PropData carries only Property and
                                        // ModifiedProperty, so renaming it inside the group leaves
                                        // the entry in the source list unchanged.
                                        PropData d = new PropData();
                                        d.Property = db.Property;
                                        d.ModifiedProperty = db.ModifiedProperty;
                                        _CustomizedProps._PropData.Add(d);
                                        // The list box is updated directly rather than through
                                        // ListGroupProp, and the group is stored back in its slot
                                        // in the file object.
                                        GroupPropertyListBox.Items.Add(d.ModifiedProperty);
                                        _CustomizedPropsFile._CustomizedProps[n] = _CustomizedProps;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    GeneralUtils.DisplayMessage("No Properties have been selected to add");
                }
                    

               
            }
            catch
            {

            }
        }
        /// <summary>
        /// Removes the selected properties. Standard mode removes them from ExportedPropertiesList
        /// and updates the save buttons. Tabbed mode asks for confirmation, then rebuilds the
        /// group's _PropData without the selected names and redraws it.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (UseStandard.IsChecked == true)
                {
                    var selectedItems = ExportedPropertiesListBox.SelectedItems;
                    if (selectedItems.Count > 0)
                    {
                        foreach (PropData db in selectedItems)
                        {
                            // SelectedItems holds the PropData entries bound from
                            // ExportedPropertiesList, so Remove finds each of them in that list.
                            ExportedPropertiesList.Remove(db);
                        }
                        ExportedPropertiesListBox.ItemsSource = null;
                        ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;
                        if (ExportedPropertiesList.Count > 0)
                        {
                            SaveButton.IsEnabled = true;
                            SaveAs.IsEnabled = true;
                            ModifyCustomPropButton.IsEnabled = true;
                        }
                        else
                        {
                            SaveButton.IsEnabled = false;
                            SaveAs.IsEnabled = false;
                            ModifyCustomPropButton.IsEnabled = false;
                        }
                    }
                    else
                    {
                        GeneralUtils.DisplayMessage("No Properties have been selected to remove");
                    }
                }
                else
                {
                    int n = 0;
                    n = GroupListView.SelectedIndex;
                    if (n == -1)
                    {
                        GeneralUtils.DisplayMessage("No Tab name has been specified to remove these properties from.");
                        return;
                    }
                    var selectedItems = GroupPropertyListBox.SelectedItems;
                    if (selectedItems.Count <= 0)
                    {
                        return;
                    }
                    if (GeneralUtils.MessageAsk("Are you sure you want to remove selected properties?") == false)
                    {
                        return;
                    }
                    // GroupPropertyListBox holds plain strings, so entries are matched by
                    // ModifiedProperty ignoring case. Selecting "Size" also drops an entry named
                    // "SIZE".
                    List<PropData> C= new List<PropData>();
                    foreach( PropData s in _CustomizedProps._PropData)
                    {
                        bool bexists = false;
                        foreach (object X in selectedItems)
                        {
                            if (X.ToString().Equals(s.ModifiedProperty, StringComparison.OrdinalIgnoreCase))
                            {
                                bexists = true;
                                break;
                            }
                        }
                        if(!bexists)
                        {
                            C.Add(s);
                        }
                    }
                    _CustomizedProps._PropData = C;
                    _CustomizedPropsFile._CustomizedProps[n] = _CustomizedProps;
                  
                    ListGroupProp();
                    _bmodified = true;
                }
               
            }
            catch
            {

            }
        }
        /// <summary>
        /// Remove and Modify become available once a property of the group is selected.
        /// </summary>
        private void GroupPropertyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if(GroupPropertyListBox.SelectedIndex == -1)
                {
                    return;
                }
                RemoveButton.IsEnabled=true;
                ModifyCustomPropButton.IsEnabled = true;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Deletes the standard property file at sFullPath after confirmation, then empties the
        /// exported list and the path label. It does nothing when the file is absent. If the delete
        /// throws, the list and label stay as they were.
        /// </summary>
        private void moveButton_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(sFullPath)==true)
            {
                if (GeneralUtils.MessageAsk("Are you sure you want to remove file " + sFullPath) == false)
                {
                    return;
                }
                try
                {
                    File.Delete(sFullPath);
                    ExportedPropertiesList.Clear();
                    ExportedPropertiesListBox.ItemsSource = null;
                    FilePathLabel.Text = "";
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Standard mode shows the standard tab, hides CustomTap, shows the add and remove buttons
        /// and switches TabControlMain to its second page.
        /// </summary>
        private void UseStandard_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                StandardTab.Visibility = System.Windows.Visibility.Visible;
                CustomTap.Visibility = System.Windows.Visibility.Collapsed;
                AddButton.Visibility= System.Windows.Visibility.Visible;
                RemoveButton.Visibility =System.Windows.Visibility.Visible;
                this.PropertyTab.Visibility = System.Windows.Visibility.Visible;
                this.TabControlMain.SelectedIndex = 1;
                
            }
            catch
            {

            }
        }
        /// <summary>
        /// Custom mode is the mirror of UseStandard_Checked: CustomTap is shown, the standard tab
        /// is hidden, and the second page is selected.
        /// </summary>
        private void AlwaysUseCustom_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                StandardTab.Visibility = System.Windows.Visibility.Collapsed;
                CustomTap.Visibility = System.Windows.Visibility.Visible;
                AddButton.Visibility = System.Windows.Visibility.Visible;
                RemoveButton.Visibility = System.Windows.Visibility.Visible;
                this.PropertyTab.Visibility = System.Windows.Visibility.Visible;
                this.TabControlMain.SelectedIndex = 1;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Component mode hides both property tabs and the add and remove buttons, and returns
        /// TabControlMain to its first page.
        /// </summary>
        private void UseDefualt_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                StandardTab.Visibility = System.Windows.Visibility.Collapsed;
                CustomTap.Visibility = System.Windows.Visibility.Collapsed;
                AddButton.Visibility = System.Windows.Visibility.Collapsed;
                RemoveButton.Visibility = System.Windows.Visibility.Collapsed;
                this.PropertyTab.Visibility = System.Windows.Visibility.Collapsed;
                this.TabControlMain.SelectedIndex = 0;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Saves the Plant-only settings and sets EllaVioGV._ExportedPropertyMode. Insulation,
        /// transparency and colour go to the registry first. Then comes the PropertiesMode code
        /// that SetPlantOptions reads, with the matching file path taken from that mode's path
        /// label. The second block can override the mode just set. It returns false only for the
        /// custom-tab case with no groups.
        /// </summary>
        private bool DoPlant()
        {
            try
            {
                if (IncludeInsulation.IsChecked == true)
                {
                    EllaVioGV.AddInsulation = true;
                    GeneralUtils.WriteToRegistry("Settings", "AddInsulation", "YES");
                }
                else
                {
                    EllaVioGV.AddInsulation = false;
                    GeneralUtils.WriteToRegistry("Settings", "AddInsulation", "NO");
                }

                // TransparencyValue is written from the transparency field. Transparency holds the
                // combo box index that GetInsulationSettings restores.
                GeneralUtils.WriteToRegistry("Settings", "TransparencyValue", transparency.ToString());
                GeneralUtils.WriteToRegistry("Settings", "Transparency", this.TransparencyBox.SelectedIndex.ToString());
                GeneralUtils.WriteToRegistry("Settings", "UsePipeColor", UsePipeColor.IsChecked == true ? "YES" : "NO");
                GeneralUtils.WriteToRegistry("Settings", "R", EllaVioGV.R.ToString());
                GeneralUtils.WriteToRegistry("Settings", "G", EllaVioGV.G.ToString());
                GeneralUtils.WriteToRegistry("Settings", "B", EllaVioGV.B.ToString());
                if (UseDefualt.IsChecked == true)
                {
                    EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Component;
                    GeneralUtils.WriteToRegistry("Settings", "PropertiesMode", "0");
                }
                else if (UseStandard.IsChecked == true)
                {
                    EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Standard;
                    // The label text, not sFullPath, becomes the stored path. ListExportedProps,
                    // OpenButton_Click and SaveByDialog set that label.
                    GeneralUtils.WriteToRegistry("Settings", "StandardPropFilePath", FilePathLabel.Text);
                    GeneralUtils.WriteToRegistry("Settings", "PropertiesMode", "1");
                   
                }
                else
                {
                    EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Tabbed;
                    GeneralUtils.WriteToRegistry("Settings", "CustomizedPropFilePath", FilePathLabel1.Text);
                    GeneralUtils.WriteToRegistry("Settings", "PropertiesMode", "2");
                }
                // This block decides the final mode. A custom-tab choice needs at least one group
                // in the current file.
                if (UseCustom.IsChecked == true)
                {
                    if (_CustomizedPropsFile._CustomizedProps.Count == 0)
                    {
                        GeneralUtils.DisplayMessage("You have selected 'Use Customized Tabs Properties' but no properties have been specified.");
                        // Returning here skips only the rest of DoPlant. The registry values above
                        // are already written, and OKButton_Click_1 keeps the dialog open.
                        return false;
                    }
                    EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Tabbed;
                }
                else
                {
                    // Otherwise the exported list is copied into EllaVioGV.PropertyList. Standard
                    // mode is kept only when that list has entries: UseStandard with an empty list
                    // ends as Component here, while the registry holds "1".
                    EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Component;
                    EllaVioGV.PropertyList.Clear();
                    foreach (PropData p in ExportedPropertiesList)
                    {
                        EllaVioGV.PropertyList.Add(p);
                    }
                    if (UseStandard.IsChecked == true && EllaVioGV.PropertyList.Count > 0)
                    {
                        EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Standard;
                    }
                    else
                    {
                        EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Component;
                    }
                }
            }
            catch(Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 194 " + ex.Message);
            }
            return true;
        }
        /// <summary>
        /// Applies and saves all options, then closes with OK set. The face limit is checked first.
        /// When that option is off, a value of 1 or less, or text that does not parse (read as 0),
        /// shows a message. The box is then reset to GeneralUtils.GetMaxNumber(), and the method
        /// returns with the dialog open and the later settings unsaved.
        /// </summary>
        private void OKButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {

                #region Opions


                // A ticked maxnumlbl means the limit box is disabled, so its text is neither
                // validated nor saved.
                if (maxnumlbl.IsChecked == true)
                {
                    GeneralUtils.WriteToRegistry("Settings", "UseMaxNumFaces", "YES");
                }
                else
                {
                   
                    GeneralUtils.WriteToRegistry("Settings", "UseMaxNumFaces", "NO");
                    try
                    {
                        // TryParse turns "abc" into 0 without throwing, which then fails the
                        // greater-than-1 test. For example, "5000" passes and is stored as typed.
                        int.TryParse(MaxNumFaces.Text, out int m);
                        if (m <= 1)
                        {
                            GeneralUtils.DisplayMessage("Max. number must be greater than 1");
                            MaxNumFaces.Text = GeneralUtils.GetMaxNumber().ToString();
                            return;
                        }
                        GeneralUtils.WriteToRegistry("Settings", "MaxNumFaces", MaxNumFaces.Text);
                    }
                    catch
                    {
                        GeneralUtils.DisplayMessage("Invalid number");
                        return;
                    }
                }

                if (ShowColorCheck.IsChecked == true)
                {
                    EllaVioGV.m_bShowColor = true;
                    GeneralUtils.WriteToRegistry("Settings", "ShowColor", "YES");
                }
                else
                {
                    EllaVioGV.m_bShowColor = false;
                    GeneralUtils.WriteToRegistry("Settings", "ShowColor", "NO");
                }
                if (ExportNestedEntities.IsChecked == true)
                {
                    EllaVioGV.ExportNestedEntities = true;
                    GeneralUtils.WriteToRegistry("Settings", "ExportNestedEntities", "YES");
                }
                else
                {
                    EllaVioGV.ExportNestedEntities = false;
                    GeneralUtils.WriteToRegistry("Settings", "ExportNestedEntities", "NO");
                }

                if (OptimizeFileSize.IsChecked == true)
                {
                    EllaVioGV.bReduceFileSize = true;
                    GeneralUtils.WriteToRegistry("Settings", "OptimizeFileSize", "YES");
                }
                else
                {
                    EllaVioGV.bReduceFileSize = false;
                    GeneralUtils.WriteToRegistry("Settings", "OptimizeFileSize", "NO");
                }
                if (ExportWithValueOnly.IsChecked == true)
                {
                    EllaVioGV._bExportWithValueOnly = true;
                    GeneralUtils.WriteToRegistry("Settings", "ExportWithValueOnly", "YES");
                }
                else
                {
                    EllaVioGV._bExportWithValueOnly = false;
                    GeneralUtils.WriteToRegistry("Settings", "ExportWithValueOnly", "NO");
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

                // ExportLayer is saved and copied to the global in two separate steps. Both follow
                // the same checkbox state.
                GeneralUtils.WriteToRegistry("Settings", "ExportLayer", ExportLayerCheck.IsChecked == true ? "YES" : "NO");
                if (ExportLayerCheck.IsChecked == true)
                {
                    EllaVioGV.ExportLayer = true;
                }
                else
                {
                    EllaVioGV.ExportLayer = false;
                }
                #endregion
                if (EllaVioGV._AcadVersionType == AcadVersionType.Plant)
                {

                    // A false result leaves the dialog open with OK still false. The general
                    // options above have already been saved.
                    if (!DoPlant()) return;
                }
                else
                {
                    // In plain AutoCAD the export list is rebuilt from the ticked topics. Each
                    // becomes a PropData whose Property and ModifiedProperty are the topic name
                    // and which carries the topic's XdataList. The state of every topic is saved
                    // as "1" or "0" under "AcadProp" for ListAcadProps to restore.
                    EllaVioGV.PropertyList.Clear();
                    foreach (Topic t in PropertyListAcad)
                    {
                        GeneralUtils.WriteToRegistry("AcadProp", t.Name, t.IsChecked ? "1" : "0");
                        if (t.IsChecked)
                        {
                            PropData p = new PropData();
                            p.Property = t.Name;
                            p.ModifiedProperty = t.Name;
                            p.XdataList=t.XdataList;
                            EllaVioGV.PropertyList.Add(p);
                        }
                    }

                }

                OK = true;

                this.Close();
            }
            catch(Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 193" + ex.Message);
            }
        }
        /// <summary>
        /// Ticking the option locks the face-count box. Unticking it unlocks the box so a number
        /// can be typed.
        /// </summary>
        private void maxnumlbl_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                MaxNumFaces.IsEnabled = false;
            }
            catch
            {

            }
        }
        private void maxnumlbl_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                MaxNumFaces.IsEnabled = true;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Fills the property lists for the "ALL" component entry from PropsCol. Each string is
        /// split on '=' and is used only when it has exactly two parts. For example, "Size=Nominal
        /// Size" gives Property "Size" and ModifiedProperty "Nominal Size", while "Size" or "A=B=C"
        /// is skipped. Entries get ClassName "ALL". Both lists are sorted by Property, and the
        /// filtered list is bound and counted in the group header.
        /// </summary>
        private void SetCommonProps()
        {
            try
            {
                if (PropsCol == null)
                {
                    PropsCol = new List<string>();
                }
                if (PropsCol.Count == 0)
                {
                    GeneralUtils.SetAllProps(ref PropsCol);
                }
                PropertyList.Clear();
            PropertyListFiltered.Clear();

            foreach (string l in PropsCol)
            {
                string[] n = l.Split('=');
                if (n.Length == 2)
                {
                    PropData p = new PropData();
                    p.ClassName = "ALL";
                    p.Property = n[0];
                    p.ModifiedProperty = n[1];
                    PropertyList.Add(p);
                    PropertyListFiltered.Add(p);
                }
            }
            NumProps.Text = PropertyListFiltered.Count.ToString();

                PropertyList = PropertyList.OrderBy(n => n.Property).ToList();
                PropertyListFiltered = PropertyListFiltered.OrderBy(n => n.Property).ToList();
                PropertiesListBox.ItemsSource = null;
                PropertiesListBox.ItemsSource = PropertyListFiltered;
                AllStandardPropertiesGroup.Header = EllaVioGV.Translate("All Standard Properties [" + PropertyListFiltered.Count.ToString() + "]");
            }
            catch
            {

            }
        }
        /// <summary>
        /// Rebinds GroupListView to the groups of the current file. With at least one group,
        /// selecting index 0 fires GroupListView_SelectionChanged, which makes that group current
        /// and lists its properties. With none, the current group's properties are cleared and the
        /// property box is redrawn empty.
        /// </summary>
        private void ListGroups()
        {
            try
            {
                GroupListView.ItemsSource = null;
                GroupListView.ItemsSource = _CustomizedPropsFile._CustomizedProps;
                if (_CustomizedPropsFile._CustomizedProps.Count > 0)
                {
                    GroupListView.SelectedIndex = 0;
                    EnableButtons(true);
                }
                else
                {
                    if (_CustomizedProps != null)
                    {
                        _CustomizedProps._PropData.Clear();
                    }
                    ListGroupProp();
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Adds a tab to the current group file and appends it only when the dialog returns OK. For
        /// a "General" file the suggested name continues from the existing tabs: with two tabs it
        /// is "Tab-3".
        /// </summary>
        private void AddGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_CustomizedPropsFile == null)
                {
                    GeneralUtils.DisplayMessage("No group has been specified!");
                    return;
                }
                int n = CompTypeListBox.SelectedIndex;
                EditOneFieldIFC E = new EditOneFieldIFC();
                E.bShowApplyToAll = false;
                E.DlgTitle = "Add New Tab";
                E.DlgLabel = "Tab Name";
                _CustomizedProps = new CustomizedProps();
                if (_CustomizedPropsFile.TabType.Equals("General"))
                {
                    E.Value ="Tab-"+ (_CustomizedPropsFile._CustomizedProps.Count + 1).ToString();
                }
                else
                {

                    // For other tab types a component type is required. CompTypeListBox index 0 is
                    // "ALL" and is refused, and index k maps to EllaVioGV._PropListData[k - 1].
                    if(n == -1 || n== 0)
                    {
                        GeneralUtils.DisplayMessage("No Component Type has been selected");
                        return;
                    }
                    n = n - 1;

                    if (EllaVioGV._PropListData.Count <= n)
                    {
                        return;
                    }
                    CustomizedProps C = EllaVioGV._PropListData[n];

                    E.Value = C.Name;
                    // OrignalName keeps the component type's name even if the tab is given a
                    // different display name in the dialog.
                    _CustomizedProps.OrignalName = C.Name;
                }
                E.ShowDialog();
                if (E.OK)
                {
                    _CustomizedProps.Name = E.Value;
                    _CustomizedPropsFile._CustomizedProps.Add(_CustomizedProps);
                    ListGroups();
                    _bmodified = true;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Loads the properties of the chosen component type into PropertyList and
        /// PropertyListFiltered. Index 0 is "ALL" and uses SetCommonProps, while any other index k
        /// reads EllaVioGV._PropListData[k - 1]. The count check allows k to equal the count, which
        /// is still in range after the shift: with three types, k = 3 reads entry 2.
        /// </summary>
        private void CompTypeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int n = CompTypeListBox.SelectedIndex;
                if(n == -1)
                {
                    return;
                }
                if (EllaVioGV._PropListData.Count < n)
                {
                    return;
                }
                if (n == 0)
                {
                    SetCommonProps();
                    return;
                }
                n = n - 1;
                CustomizedProps C = EllaVioGV._PropListData[n];
                PropertyList.Clear();
            PropertyListFiltered.Clear();

            foreach (PropData d in C._PropData)
            {
                // This writes ClassName onto the shared PropData objects held in
                // EllaVioGV._PropListData.
                d.ClassName = C.Name;
                PropertyList.Add(d);
                PropertyListFiltered.Add(d);
            }
            NumProps.Text = PropertyListFiltered.Count.ToString();

            PropertyList = PropertyList.OrderBy(n => n.Property).ToList();
            PropertyListFiltered = PropertyListFiltered.OrderBy(n => n.Property).ToList();
            PropertiesListBox.ItemsSource = null;
            PropertiesListBox.ItemsSource = PropertyListFiltered;
                AllStandardPropertiesGroup.Header = EllaVioGV.Translate("All Standard Properties [" + PropertyListFiltered.Count.ToString() + "]");

            }
            catch
            {

            }
        }
        /// <summary>
        /// Turns the GroupListView selection into an index and points _CustomizedProps at that
        /// group. It returns false, leaving _CustomizedProps unchanged, when nothing is selected or
        /// the index is past the end of the group list. In those cases index still receives the
        /// selection value.
        /// </summary>
        private bool SetSelectedGroup(ref int index)
        {
           try
            {
                index = GroupListView.SelectedIndex;
                if (index == -1)
                {
                    return false;
                }
                if (index >= _CustomizedPropsFile._CustomizedProps.Count)
                {
                    return false;

                }
                // _CustomizedProps now refers to the list entry itself, so edits made through it
                // show up in _CustomizedPropsFile.
                _CustomizedProps = _CustomizedPropsFile._CustomizedProps[index];
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Redraws GroupPropertyListBox from the current group, showing ModifiedProperty for each
        /// entry whose Property is not empty. An empty result disables Modify, and
        /// GroupPropertyListBox_SelectionChanged enables it again when a property is selected.
        /// </summary>
        private void ListGroupProp()
        {
            try
            {

                GroupPropertyListBox.Items.Clear();
                foreach (PropData p in _CustomizedProps._PropData)
                {
                    if (p.Property.Length > 0)
                    {
                        GroupPropertyListBox.Items.Add(p.ModifiedProperty);
                    }
                }
                if (GroupPropertyListBox.Items.Count == 0)
                {
                    ModifyCustomPropButton.IsEnabled = false;
                }

            }
            catch
            {

            }
        }
        /// <summary>
        /// Each selection change makes the picked group current and lists its properties.
        /// ListGroups relies on this when it selects index 0.
        /// </summary>
        private void GroupListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int n = 0;
                if (SetSelectedGroup(ref n) == false)
                {
                    return;
                }
                ListGroupProp();
             }
            catch
            {

            }
        }
        /// <summary>
        /// For Plant, fills CompTypeListBox with "ALL" followed by each component type name from
        /// EllaVioGV._PropListData. Selecting index 0 fires CompTypeListBox_SelectionChanged, which
        /// loads the common properties. SetCommonProps is also called beforehand when there are no
        /// component types.
        /// </summary>
        private void ListStandardProps()
        {
            try
            {
                PropertyList.Clear();
                PropertyListFiltered.Clear();
                if (EllaVioGV._AcadVersionType == AcadVersionType.Plant)
                {
                    if (EllaVioGV._PropListData.Count == 0)
                    {
                        SetCommonProps();
                    }
                    CompTypeListBox.Items.Clear();
                    CompTypeListBox.Items.Add("ALL");
                    foreach (CustomizedProps c in EllaVioGV._PropListData)
                    {
                        CompTypeListBox.Items.Add(c.Name);
                    }
                    if (CompTypeListBox.Items.Count > 0)
                    {
                        CompTypeListBox.SelectedIndex = 0;
                    }
                }

            }
            catch(Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 194 " + ex.Message);
            }
        }
        /// <summary>
        /// Starts a new, empty group file. The dialog's apply-to-all box picks the tab type. Ticked
        /// gives "Component", whose tabs AddGroupButton_Click ties to component types; unticked
        /// gives "General". The group view and path label are cleared, and a save dialog opens at
        /// once with the group name as the suggested file name.
        /// </summary>
        private void AddTabGroupButton_Click(object sender, RoutedEventArgs e)
        {
            EditOneFieldIFC E = new EditOneFieldIFC();
            E.bShowApplyToAll = true;
            E.DlgTitle = "Add New Group";
            E.DlgLabel = "Group Name";
            E.Value = "Group-1";
            E.ShowDialog();
            if(E.OK)
            {
                _CustomizedPropsFile = new CustomizedPropsFile();
                _CustomizedPropsFile.GroupName = E.Value;
                _CustomizedPropsFile.TabType = "General";
                if(E.bApplyToAll)
                {
                    _CustomizedPropsFile.TabType = "Component";
                }
                GroupNameLbl.Text = E.Value;
                AddGroupButton.IsEnabled = true;
                _bmodified = true;
                GroupListView.ItemsSource = null;
                GroupListView.ItemsSource = _CustomizedPropsFile._CustomizedProps;
                FilePathLabel1.Text = "";
                GroupPropertyListBox.Items.Clear();
                ShowSaveAs(E.Value);
            }


        }
        /// <summary>
        /// Writes the standard list to sFullPath as XML, overwriting any existing file. A new file
        /// object is built with GroupName taken from TabNameEdit and a single group named
        /// "Standard" holding every exported property. EllaVioGV.PropertyList is refreshed from the
        /// same list. _CustomizedPropsFile is left pointing at the new object.
        /// </summary>
        private void SaveToXML()
        {
            _CustomizedPropsFile = new CustomizedPropsFile();
            _CustomizedPropsFile.GroupName = TabNameEdit.Text.Trim();

            List<CustomizedProps> C = new List<CustomizedProps>();
            EllaVioGV.PropertyList.Clear();
            foreach (PropData p in ExportedPropertiesList)
            {
                EllaVioGV.PropertyList.Add(p);
            }
            CustomizedProps L = new CustomizedProps();
            L.Name = "Standard";
            foreach (PropData p in EllaVioGV.PropertyList)
            {
                L._PropData.Add(p);
            }
            C.Add(L);
            _CustomizedPropsFile._CustomizedProps = C;
            XmlSerializer SerializerObj = new XmlSerializer(_CustomizedPropsFile.GetType());
            // Any IO exception propagates to the caller. SaveButton_Click shows it in a message,
            // and Window_Closing does not catch it.
            StreamWriter WriteFileStream = new StreamWriter(sFullPath);
            SerializerObj.Serialize(WriteFileStream, _CustomizedPropsFile);
            WriteFileStream.Close();
        }
        /// <summary>
        /// Asks for an .ifsp path. On OK it saves there, stores the path under
        /// PropertyFileLocation, reports it and shows it in FilePathLabel, which DoPlant later
        /// stores as StandardPropFilePath. Returns false when the user cancels.
        /// </summary>
        private bool SaveByDialog()
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = "Property File (*.ifsp)|*.ifsp";
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == true)
            {
                sFullPath = saveFileDialog1.FileName;
                SaveToXML();
                GeneralUtils.WriteToRegistry("Settings", "PropertyFileLocation", sFullPath);
                GeneralUtils.DisplayMessage("File: " + saveFileDialog1.FileName + " has been saved");
                FilePathLabel.Text = sFullPath;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Saves the standard list. bshow forces the dialog. Otherwise an existing file at
        /// sFullPath is overwritten without asking, and a missing one falls back to the dialog.
        /// Returns true when a file was written and false when the dialog is cancelled.
        /// </summary>
        private bool SaveProps(bool bshow)
        {
            if (bshow == true)
            {
                return SaveByDialog();
            }
            if (File.Exists(sFullPath))
            {
                SaveToXML();
                GeneralUtils.WriteToRegistry("Settings", "PropertyFileLocation", sFullPath);
                return true;
            }
            return SaveByDialog();


        }
        /// <summary>
        /// Opens an .ifcp group file. _filename is set before SetGroups because SetGroups shows
        /// _filename in the path label. The path is then stored as CustomizedPropFilePath so that
        /// SetPlantOptions reloads it next time.
        /// </summary>
        private void OpenGroupButton_Click(object sender, RoutedEventArgs e)
        {
           try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();

                openFileDialog1.Filter = "Custom Property File(*.ifcp) | *.ifcp";
                openFileDialog1.FilterIndex = 2;
                openFileDialog1.RestoreDirectory = true;

                if (openFileDialog1.ShowDialog() == true)
                {
                    this._filename = openFileDialog1.FileName;
                    SetGroups(openFileDialog1.FileName, true);
                    GeneralUtils.WriteToRegistry("Settings", "CustomizedPropFilePath", _filename);
                    FilePathLabel1.Text = _filename;
                }

            }
            catch
            {

            }
        }
        /// <summary>
        /// Serialises the whole current group file to _filename, replacing its contents. Any error
        /// is shown and reported as false, so callers skip their success message and keep
        /// _bmodified set.
        /// </summary>
        private bool SaveGroupsToXML()
        {
            try
            {
                XmlSerializer SerializerObj = new XmlSerializer(_CustomizedPropsFile.GetType());
                StreamWriter WriteFileStream = new StreamWriter(this._filename);
                SerializerObj.Serialize(WriteFileStream, _CustomizedPropsFile);
                WriteFileStream.Close();
                return true;
            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Asks for an .ifcp path, pre-filled with sname, which is empty by default. On OK it saves
        /// there, stores the path as CustomizedPropFilePath, clears _bmodified and shows the path.
        /// If the save fails, _filename already holds the new path, but the registry and label keep
        /// the old one.
        /// </summary>
        private void ShowSaveAs(string sname="")
        {
          
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.Filter = "Custom Property File (*.ifcp)|*.ifcp";
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;
            saveFileDialog1.FileName= sname;
            if (saveFileDialog1.ShowDialog() == true)
            {
                this._filename = saveFileDialog1.FileName;
                if (!SaveGroupsToXML()) return;
                GeneralUtils.DisplayMessage("File: " + saveFileDialog1.FileName + " has been saved");
                GeneralUtils.WriteToRegistry("Settings", "CustomizedPropFilePath", saveFileDialog1.FileName);
                _bmodified = false;
                FilePathLabel1.Text = _filename;
            }
        }
        /// <summary>
        /// With groups present, saveas or a missing file leads to ShowSaveAs, and an existing file
        /// is overwritten and reported. Any failure to delete the file in the empty case is
        /// ignored.
        /// </summary>
        private void SaveGroups(bool saveas)
        {
                if(_CustomizedPropsFile._CustomizedProps.Count>0)
                { 
                    if (saveas == true)
                    {
                        ShowSaveAs();
                    }
                    else if (File.Exists(_filename))
                    {
                        if (!SaveGroupsToXML()) return;
                        GeneralUtils.DisplayMessage("File: " + _filename + " has been saved");
                        _bmodified = false;
                    }
                    else
                    {
                        ShowSaveAs();
                    }
                }
                else
                {
                    if (File.Exists(_filename))
                    {
                        try
                        {
                            File.Delete(_filename);
                        }
                        catch { }
                    }
                }

        }
        /// <summary>
        /// Opens an .ifsp standard property file through GeneralUtils.SetSTDProps, which fills
        /// _CustomizedPropsFile. The properties of all its groups are flattened into
        /// ExportedPropertiesList, sorted by Property, and copied into EllaVioGV.PropertyList
        /// straight away, so the global list matches the file.
        /// </summary>
        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.Filter = "Property File(*.ifsp) | *.ifsp";
                openFileDialog1.FilterIndex = 2;
                openFileDialog1.RestoreDirectory = true;

                if (openFileDialog1.ShowDialog() == true)
                {
                    sFullPath = openFileDialog1.FileName;
                    ExportedPropertiesListBox.ItemsSource = null;
                    ExportedPropertiesList.Clear();
                    GeneralUtils.SetSTDProps(sFullPath, ref _CustomizedPropsFile);
                    TabNameEdit.Text = _CustomizedPropsFile.GroupName;
                    foreach (CustomizedProps s in _CustomizedPropsFile._CustomizedProps)
                    {
                        foreach (PropData n in s._PropData)
                        {
                            ExportedPropertiesList.Add(n);
                        }
                    }
                    ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Property).ToList();
                    ExportedPropertiesListBox.ItemsSource = null;
                    ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;
                    EllaVioGV.PropertyList.Clear();
                    foreach (PropData n in ExportedPropertiesList)
                    {
                        EllaVioGV.PropertyList.Add(n);
                    }

                    FilePathLabel.Text = sFullPath;
                    SaveButton.IsEnabled = true;
                    SaveAs.IsEnabled = true;
                    if (ExportedPropertiesList.Count > 0)
                    {
                        SaveButton.IsEnabled = true;
                        SaveAs.IsEnabled = true;
                        ModifyCustomPropButton.IsEnabled = true;
                    }
                    else
                    {
                        SaveButton.IsEnabled = false;
                        SaveAs.IsEnabled = false;
                        ModifyCustomPropButton.IsEnabled = false;
                    }
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Loads groups from FileName into _CustomizedPropsFile through GeneralUtils.SetGroups,
        /// passing shoemessage on, then lists them. The path label shows _filename rather than
        /// FileName, so callers set _filename first. AddGroupButton is enabled only when the loaded
        /// group name is not blank.
        /// </summary>
        private void SetGroups(string FileName, bool shoemessage)
        {
            try
            {
                GroupListView.ItemsSource = null;
                GeneralUtils.SetGroups(FileName, shoemessage,ref _CustomizedPropsFile);
                ListGroups();
                FilePathLabel1.Text = _filename;
                GroupNameLbl.Text = _CustomizedPropsFile.GroupName;
                if(_CustomizedPropsFile.GroupName.Trim().Length>0)
                {
                    AddGroupButton.IsEnabled = true;
                }
            }
            catch
            {

            }
        }
    }
}
