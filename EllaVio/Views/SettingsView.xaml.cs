/*
 * Drives a WPF settings dialog that chooses which entity properties the IFC export writes and
 * under which names, and stores its options in the registry and in XML property files. The
 * constructor checks whether AutoCAD Plant is running. In plain AutoCAD the dialog shows a
 * checkbox list whose ticks are kept under the AcadProp registry key. In Plant it offers two
 * modes: a standard mode, where one exported list is saved to an .ifsp file, and a tab mode, where
 * named tabs held in EllaVioGV._customProps are saved to an .iftp file. Candidate properties come
 * either from GeneralUtils.SetAllProps as key=value strings or from a scan of the drawing's
 * selectable entities, external references included. The Set button writes the remaining options
 * to EllaVioGV and the registry and sets OK, and closing with unsaved tab edits offers to save
 * them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EllaVio.Models;
using Winforms = System.Windows.Forms;
using Media = System.Windows.Media;
using System;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.ProcessPower.DataLinks;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Acsm = Autodesk.ProcessPower.ProjectManager;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using System.ComponentModel;
using EllaVio.HelperClasses;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using System.IO;
using Microsoft.Win32;
using System.Data.OleDb;
using System.Xml.Serialization;
using System.Windows.Media.Effects;

namespace EllaVio.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : Window
    {
        /// <summary>
        /// Stays false until the constructor finishes, so ListStandardRadio_Checked ignores the
        /// check made during construction. In plain AutoCAD that call would otherwise clear the
        /// property list that ListAcadProps has just filled.
        /// </summary>
        private bool _bIntialized=false;
        /// <summary>
        /// Set to true only by the Set button once its checks pass. Cancel sets it to false, and
        /// closing the window any other way leaves it at its default of false.
        /// </summary>
        public bool OK { get; set; }

        /// <summary>
        /// The tab currently selected in GroupListBox. It is the same object held in
        /// EllaVioGV._customProps, so changes to its _PropData change the shared list directly; the
        /// later write-backs by index only store the same reference again.
        /// </summary>
        private CustomizedProps _CustomizedProps = null;
        private CustomizedProps StandardProps = null;

        /// <summary>
        /// Every candidate property as a Topic, with the source key as Name and the display name as
        /// Value. In plain AutoCAD this list is bound to XDATAListView, and each entry's IsChecked
        /// is what gets saved.
        /// </summary>
        private List<Topic> PropertyList = new List<Topic>();
        /// <summary>
        /// The subset of PropertyList shown in PropertiesListBox. ApplyFilter1 rebuilds it, and
        /// other methods replace it with reordered copies, so the list box must be rebound after
        /// each replacement.
        /// </summary>
        private List<Topic> PropertyListFiltered = new List<Topic>();
        /// <summary>
        /// The standard-mode export list shown in ExportedPropertiesListBox. It is written to the
        /// .ifsp file and copied into EllaVioGV.PropertyList.
        /// </summary>
        private List<Topic> ExportedPropertiesList = new List<Topic>();
        private List<Topic> MappedPropertiesList = new List<Topic>();
        /// <summary>
        /// Keys already seen during a drawing scan, so a property found on many entities enters
        /// PropertyList only once. It is cleared before each scan.
        /// </summary>
        private HashSet<string> PLNTPropNames = new HashSet<string>();

        /// <summary>
        /// Set by edits to tabs or to exported names, and cleared by tab saves. Window_Closing
        /// reads it to decide whether to offer saving the tabs.
        /// </summary>
        private bool _bmodified = false;

        /// <summary>
        /// Path of the tab file (.iftp). It comes from the registry value UseCustomizedPropFilePath
        /// or from the open and save dialogs.
        /// </summary>
        private string _filename = "";

        /// <summary>
        /// Percent value parsed from the selected TransparencyBox item, for example 50 for the
        /// fifth item. The initial 0.4 is kept only if no item is ever selected.
        /// </summary>
        private double transparency = 0.4;
        /// <summary>
        /// Path of the standard property file (.ifsp). ListExportedProps fills it from the saved
        /// settings, and the open and save dialogs replace it.
        /// </summary>
        private string sFullPath = "";

        public SettingsView()
        {
            // Named controls exist only after InitializeComponent, so every caption, visibility
            // and enabled-state change below must come after this call.
            InitializeComponent();
            string sResourceImage = "EllaVio.Image.ifcout.png";
            this.Icon = (Media.ImageSource)EllaVioGV.GetEmbeddedImage(sResourceImage);

            // Translates the XAML captions at run time; any control not set here keeps the text
            // written in the XAML.
            this.Title = "[IFCout] "+ EllaVioGV.Translate("Export Settings");
            OKButton.Content = EllaVioGV.Translate("Set");
            Cancel.Content = EllaVioGV.Translate("Cancel");

            maxnumlbl.Text = EllaVioGV.Translate("Max. No. Planes per Entity");

            OpenButton.Content = EllaVioGV.Translate("Open...");
            SaveButton.Content = EllaVioGV.Translate("Save");
            SaveAs.Content = EllaVioGV.Translate("Save As...");
            AllStandardPropertiesGroup.Header = EllaVioGV.Translate("All Standard Properties");
            AddStdPropertyButton.Content = EllaVioGV.Translate("Add >>");
            RemoveStdPropertyButton.Content = EllaVioGV.Translate("<< Remove");

            AddGroupButton.Content = EllaVioGV.Translate("Add");
            ModifyGroupButton.Content = EllaVioGV.Translate("Modify");
            OpenGroupButton.Content = EllaVioGV.Translate("Open");
            SaveGroupButton.Content = EllaVioGV.Translate("Save");
            SaveAsGroupButton.Content = EllaVioGV.Translate("Save...");


            AddPropButton.Content = EllaVioGV.Translate("Add >>");
            RemovePropButton.Content = EllaVioGV.Translate("<< Remove");

            // Replaces the label text translated a few statements earlier, so that earlier text
            // never shows.
            maxnumlbl.Text= EllaVioGV.Translate("Max. number of faces/Surfaces:");

            ExportNestedEntities.Content = EllaVioGV.Translate("Export Nested Entities Separately?");
            ExportLayerCheck.Content = EllaVioGV.Translate("Export Layer?");

            InsulationGroup.Header = EllaVioGV.Translate("Insulation");
            IncludeInsulation.Content = EllaVioGV.Translate("Export Insulation Graphics?");

            TransparencyGroup.Header = EllaVioGV.Translate("Transparency %");
            UsePipeColor.Content = EllaVioGV.Translate("Use Pipe Color?");

            SetColorButton.Content = EllaVioGV.Translate("Select Color");
            ShowColorCheck.Content = EllaVioGV.Translate("Show Color?");

            ExportedPropertiesGroup.Header = EllaVioGV.Translate("Exported Properties");

            // The save and modify buttons start disabled. ListExportedProps and the add handlers
            // enable them once the exported list has items.
            SaveButton.IsEnabled = false;
            SaveAs.IsEnabled = false;
            AddPropButton.IsEnabled = false;
            RemovePropButton.IsEnabled = false;
            ModifyCustomPropButton.IsEnabled = false;

            // Reset so the standard key list is assumed until the user picks the "Used in Drawing"
            // source, which sets the flag to true.
            EllaVioGV.bUseActualProperties = false;

            // Plain AutoCAD has no Plant property data, so the Plant and insulation panels are
            // hidden and only the checkbox list is shown.
            if (!GeneralUtils.IsAcadPlant())
            {
                PlantGrid.Visibility = Visibility.Collapsed;
                InsulationGroup.Visibility = Visibility.Collapsed;

                AcadGrid.Visibility = Visibility.Visible;

                // Fills PropertyList and binds it to XDATAListView. The _bIntialized guard keeps
                // the radio check below from clearing it again.
                ListAcadProps();
            }
            else
            {
                AcadGrid.Visibility = Visibility.Collapsed;

                // Adds the transparency choices 10, 20, … 90, nine items in all. Index 4 is the
                // default "50"; selecting it runs TransparencyBox_SelectionChanged, which sets
                // transparency and EllaVioGV.InsulationTranceperancy.
                for (int i = 10; i < 100; i += 10)
                {
                    TransparencyBox.Items.Add(i.ToString());
                }

                TransparencyBox.SelectedIndex = 4;
                // Must run after the box is filled, because the saved transparency is an item
                // index and is applied only when it is below Items.Count.
                GetInsulationSettings();

                if (File.Exists(sFullPath))
                {
                    FilePathLabel.Text = sFullPath;
                }

                // Sets the property-source radio buttons, whose Checked handlers switch between
                // the standard and tab panels; this call may also load the tab file.
                SetPlantOptions();

                // Order matters. The exported list loads first, which also fills sFullPath and the
                // path label. Then come the key candidates, and last the tab panel's candidate
                // list, built from PropertyList.
                ListExportedProps();
                ListStandardProps();
                SetStandardGroupPropertyList();
            }

            // Raises ListStandardRadio_Checked, which returns at once because _bIntialized is
            // still false.
            ListStandardRadio.IsChecked = true;

            // Default limit from GeneralUtils.GetMaxNumber. SetOptions replaces it when the
            // registry holds a MaxNumFaces value under Settings.
            MaxNumFaces.Text = GeneralUtils.GetMaxNumber().ToString();

            _bIntialized = true;
            // Runs after the flag is set; its IsChecked changes raise no handlers that depend on
            // the flag.
            SetOptions();
        }

        /// <summary>
        /// Reads the general options from the Settings registry key, where each flag is stored as
        /// "YES" or "NO". Any stored text other than "YES" unticks the box. A missing ShowColor
        /// entry ticks the box without changing EllaVioGV.m_bShowColor, and a missing nested-entity
        /// or layer entry leaves both the box and the global as they were.
        /// </summary>
        private void SetOptions()
        {
            string sShowColor = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "ShowColor", ref sShowColor))
            {
                if (sShowColor.Equals("YES"))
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

            string value = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "ExportNestedEntities", ref value))
            {
                if (value.Equals("YES"))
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

            value = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "ExportLayer", ref value))
            {
                if (value.Equals("YES"))
                {
                    EllaVioGV.ExportLayer = true;
                    ExportLayerCheck.IsChecked = true;
                }
                else
                {
                    ExportLayerCheck.IsChecked = false;
                }
            }

            value = "";
            // The faces limit is restored as raw text without checking; OKButton_Click_1 validates
            // whatever the box holds when Set is pressed.
            if (GeneralUtils.ReadFromRegistry("Settings", "MaxNumFaces", ref value))
            {
                MaxNumFaces.Text = value;
            }
        }

        /// <summary>
        /// Restores the insulation flag, the property-source choice and the tab file for Plant.
        /// Checking a radio button here raises its Checked handler, which shows the matching panel.
        /// When no choice is stored, standard mode is selected and EllaVioGV.AlwaysUseCustom is set
        /// to false. The tab file is loaded, without messages, only when its path exists on disk
        /// and custom mode is on.
        /// </summary>
        private void SetPlantOptions()
        {
            string value = "";
            bool bExist = GeneralUtils.ReadFromRegistry("Settings", "AddInsulation", ref value);
            if (bExist)
            {
                if (value.Equals("YES"))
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

            value = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "AlwaysUseCustom", ref value))
            {
                if (value.Equals("YES"))
                {
                    EllaVioGV.AlwaysUseCustom = true;
                    AlwaysUseCustom.IsChecked = true;
                }
                else
                {
                    UseStandard.IsChecked = true;
                }
            }
            else
            {
                UseStandard.IsChecked = true;
                EllaVioGV.AlwaysUseCustom = false;
            }

            value = "";

            // Reads straight into _filename by reference, so later tab saves and the tab path
            // label use this path even when the tabs are not loaded here.
            bool bExistFilePath = GeneralUtils.ReadFromRegistry("Settings", "UseCustomizedPropFilePath", ref _filename);
            if (bExistFilePath)
            {
                if (File.Exists(_filename))
                {
                    if (EllaVioGV.AlwaysUseCustom)
                    {
                        SetGroups(_filename,false);
                    }
                }
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Close still raises Window_Closing, so unsaved tab edits are offered for saving even
            // after Cancel.
            OK = false;
            this.Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Collects Plant properties from every entity in one block definition of an external
        /// drawing; SetSelectionData calls it for block references found in that drawing's model
        /// space. A nested block reference is expanded through GeneralUtils.GetBlockrefEntities,
        /// and each entity it returns is read except attribute definitions; other entities are read
        /// directly. Each entity has its own try block, so a failure skips only that entity.
        /// </summary>
        private void AddFromXref(Autodesk.AutoCAD.DatabaseServices.Transaction acTrans, DataLinksManager dbm,
                                    BlockReference blRef, BlockTableRecord acBlkTblRec, List<string> PropsCol)
        {
            foreach (ObjectId btrObjId in acBlkTblRec)
            {
                try
                {

                    if (btrObjId.IsEffectivelyErased) continue;

                    // The last two arguments also open erased objects and objects on locked
                    // layers. A result that is not an Entity is skipped.
                    Entity ent = acTrans.GetObject(btrObjId, OpenMode.ForRead, false, true) as Entity;
                    if (ent == null) continue;

                    // if blockref
                    if (btrObjId.ObjectClass.Name == Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(BlockReference)).Name)
                    {
                        BlockReference bRef1 = ent as BlockReference;

                        List<SelectedEntity> entities = new List<SelectedEntity>();
                        GeneralUtils.GetBlockrefEntities(bRef1, acTrans, ref entities);

                        foreach (var oni in entities)
                        {
                            ObjectId oid = oni.Id;

                            // Attribute definitions are recognised by their runtime class name and
                            // carry no Plant data to read.
                            if (oid.ObjectClass.Name.Equals("AcDbAttributeDefinition")) continue;

                            Entity nested = (acTrans.GetObject(oid, OpenMode.ForRead, false, true) as Entity);

                            SetPlantProp(nested, dbm, PropsCol);

                        }
                        // Stops the block reference itself from also being read as a single entity
                        // after its contents.
                        continue;
                    }

                    SetPlantProp(ent, dbm, PropsCol);

                }
                catch (System.Exception)
                {
                }

            }
        }

        /// <summary>
        /// The item text is a percent such as "30". It is parsed into transparency and published to
        /// EllaVioGV at once, before Set is pressed. A selected index of -1, as when the list is
        /// cleared, is ignored.
        /// </summary>
        private void TransparencyBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = TransparencyBox.SelectedIndex;
            if (index == -1) return;

            // TryParse writes 0 into transparency when the text is not a number; the items added
            // by the constructor always parse.
            double.TryParse(TransparencyBox.Items[index].ToString(), out transparency);

            EllaVioGV.InsulationTranceperancy = transparency;
        }
        /// <summary>
        /// Shows AutoCAD's colour picker. For a colour chosen by index (ACI), it stores the RGB
        /// equivalent in EllaVioGV.R, G and B and paints the ColorImage swatch. A cancelled dialog,
        /// or a colour not given by index, changes nothing. The RGB values reach the registry only
        /// when DoPlant runs.
        /// </summary>
        private int AcadColorDialog()
        {

            Autodesk.AutoCAD.Windows.ColorDialog col = new Autodesk.AutoCAD.Windows.ColorDialog();
            if (col.ShowDialog() == Winforms.DialogResult.OK)
            {
                Autodesk.AutoCAD.Colors.Color mycolor = col.Color;

                if (mycolor.IsByAci)
                {
                    EllaVioGV.R = mycolor.ColorValue.R;
                    EllaVioGV.G = mycolor.ColorValue.G;
                    EllaVioGV.B = mycolor.ColorValue.B;

                    ColorImage.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255,
                    (byte)EllaVioGV.R, (byte)EllaVioGV.G, (byte)EllaVioGV.B));
                }
            }
            return 0;
        }

        private void SetColorButton_Click(object sender, RoutedEventArgs e)
        {
            AcadColorDialog();
        }

        private void UsePipeColor_Checked(object sender, RoutedEventArgs e)
        {
            // UsePipeColor comes before SetColorButton in the XAML, so the null check lets the
            // handler return quietly if it fires before that field is assigned.
            if (SetColorButton != null) SetColorButton.IsEnabled = false;
        }

        private void UsePipeColor_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SetColorButton != null) SetColorButton.IsEnabled = true;
        }

        private void IncludeInsulation_Checked(object sender, RoutedEventArgs e)
        {
            // All three controls come after IncludeInsulation in the XAML, so these checks cover a
            // Checked event raised before they are assigned.
            if (TransparencyBox == null ||
                SetColorButton == null ||
                UsePipeColor == null) return;
            TransparencyBox.IsEnabled = true;
            SetColorButton.IsEnabled = true;
            UsePipeColor.IsEnabled = true;
        }

        private void IncludeInsulation_Unchecked(object sender, RoutedEventArgs e)
        {
            TransparencyBox.IsEnabled = false;
            SetColorButton.IsEnabled = false;
            UsePipeColor.IsEnabled = false;
        }

        /// <summary>
        /// Restores the pipe-colour flag, the transparency index and the RGB colour from the
        /// registry, then paints the swatch. Transparency is stored as an item index: "2" selects
        /// "30", unparsable text gives index 0 ("10"), and an index past the last item is ignored.
        /// A missing R, G or B value leaves that EllaVioGV value as it was.
        /// </summary>
        private void GetInsulationSettings()
        {
            string val = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "UsePipeColor", ref val))
            {
                if (val.Equals("YES"))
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

            val = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "Transparency", ref val))
            {

                int index;
                int.TryParse(val, out index);
                if (TransparencyBox.Items.Count > index)
                {
                    TransparencyBox.SelectedIndex = index;
                }
            }

            val = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "R", ref val))
            {
                int sR = 0;
                int.TryParse(val, out sR);
                EllaVioGV.R = sR;
            }

            val = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "G", ref val))
            {
                int sG = 0;
                int.TryParse(val, out sG);
                EllaVioGV.G = sG;
            }

            val = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "B", ref val))
            {
                int sB = 0;
                int.TryParse(val, out sB);
                EllaVioGV.B = sB;
            }

            ColorImage.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255,
            (byte)EllaVioGV.R, (byte)EllaVioGV.G, (byte)EllaVioGV.B));

        }

        /// <summary>
        /// Turns the tab editing and saving buttons on or off together; ListGroups calls it with
        /// true when at least one tab exists.
        /// </summary>
        private void EnableButtons(bool b)
        {
            ModifyGroupButton.IsEnabled = b;
            RemoveGroupButton.IsEnabled = b;
            SaveGroupButton.IsEnabled = b;
            SaveAsGroupButton.IsEnabled = b;
        }

        /// <summary>
        /// Rebuilds GroupListBox from the tab names in EllaVioGV._customProps and selects the first
        /// tab. Its SelectionChanged handler then sets _CustomizedProps and lists that tab's
        /// properties. With no tabs there is no valid selection, so the last tab's property data is
        /// cleared here and the right-hand list is emptied directly.
        /// </summary>
        private void ListGroups()
        {
            GroupListBox.Items.Clear();
            foreach (var s in EllaVioGV._customProps)
            {
                GroupListBox.Items.Add(s.Name);
            }

            if (GroupListBox.Items.Count > 0)
            {
                GroupListBox.SelectedIndex = 0;
                EnableButtons(true);
            }
            else
            {
                if (_CustomizedProps != null) _CustomizedProps._PropData.Clear();
                ListGroupProp();
            }
        }

        private void GroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = 0;
            // SetSelectedGroup also updates _CustomizedProps, so the tab must be resolved before
            // ListGroupProp reads it. A cleared list (index -1) leaves the old tab in place.
            if (!SetSelectedGroup(ref index)) return;

            ListGroupProp();
        }

        /// <summary>
        /// Proposes a name from the tab count, for example "Tab-3" when two tabs exist; names are
        /// not checked for duplicates. The new empty tab is appended, but ListGroups then selects
        /// the first tab, so afterwards _CustomizedProps refers to the first tab, not the new one.
        /// </summary>
        private void AddGroupButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new EditOneFieldIFC();
            dlg.DlgTitle = "Add New Tab";
            dlg.DlgLabel = "Tab Name";
            dlg.Value = "Tab-" + (EllaVioGV._customProps.Count + 1).ToString();
            dlg.ShowDialog();
            if (dlg.OK)
            {
                _CustomizedProps = new CustomizedProps();
                _CustomizedProps.Name = dlg.Value;
                EllaVioGV._customProps.Add(_CustomizedProps);
                ListGroups();
                _bmodified = true;
            }
        }

        /// <summary>
        /// After confirmation, builds a new list without the selected index and assigns it to
        /// EllaVioGV._customProps, replacing the list object instead of removing the entry in
        /// place. Any exception is swallowed and leaves the tabs as they were.
        /// </summary>
        private void RemoveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = 0;
                if (!SetSelectedGroup(ref index)) return;

                if (!GeneralUtils.MessageAsk("Are you sure you want to remove selected group?")) return;

                List<CustomizedProps> prop = new List<CustomizedProps>();
                for (int i = 0; i < EllaVioGV._customProps.Count; i++)
                {
                    if (i != index)
                    {
                        prop.Add(EllaVioGV._customProps[i]);
                    }
                }

                EllaVioGV._customProps = prop;
                ListGroups();
                _bmodified = true;
            }
            catch
            {

            }

        }

        /// <summary>
        /// Writes the tabs to _filename, or asks for a path when that file does not exist; with no
        /// tabs, SaveGroups deletes the file instead. The modified flag is cleared only by a save.
        /// </summary>
        private void SaveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            SaveGroups(false);
        }

        /// <summary>
        /// Add is enabled only when both a candidate and a tab are selected.
        /// </summary>
        private void AllPropertyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AllPropertyListBox.SelectedIndex == -1) return;
            if (GroupListBox.SelectedIndex == -1) return;

            AddPropButton.IsEnabled = true;
        }

        /// <summary>
        /// Lists the display name (ModifiedProperty) of each entry in the selected tab, skipping
        /// entries whose source Property is empty. With no tab selected the list is only cleared.
        /// </summary>
        private void ListGroupProp()
        {
            GroupPropertyListBox.Items.Clear();
            if (_CustomizedProps == null) return;

            foreach (PropData p in _CustomizedProps._PropData)
            {
                if (p.Property.Length > 0) GroupPropertyListBox.Items.Add(p.ModifiedProperty);
            }

        }
        private void GroupPropertyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GroupPropertyListBox.SelectedIndex == -1) return;

            RemovePropButton.IsEnabled = true;
        }

        /// <summary>
        /// Always asks for a new tab file path. As with Save, the modified flag is cleared only by
        /// a save.
        /// </summary>
        private void SaveAsGroupButton_Click(object sender, RoutedEventArgs e)
        {
            SaveGroups(true);
        }

        /// <summary>
        /// Linear, case-sensitive search of the selected tab's source keys (Property). Returns
        /// false when no tab is selected.
        /// </summary>
        private bool PropertyExists(string s1)
        {
            if (_CustomizedProps == null) return false;

            foreach (PropData p in _CustomizedProps._PropData)
            {
                if (p.Property.Equals(s1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// After confirmation, keeps every entry of the selected tab whose ModifiedProperty does
        /// not match, ignoring case, the text of any selected item. The filtered list is stored
        /// back into the tab and then relisted.
        /// </summary>
        private void RemovePropButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = GroupListBox.SelectedIndex;
                if (index == -1) return;

                var stItems = GroupPropertyListBox.SelectedItems;

                if (stItems.Count <= 0) return;
                if (!GeneralUtils.MessageAsk("Are you sure you want to remove selected properties?")) return;

                List<PropData> p = new List<PropData>();

                foreach (PropData d in _CustomizedProps._PropData)
                {
                    bool recheck = false;
                    foreach (var si in stItems)
                    {
                        if (si.ToString().Equals(d.ModifiedProperty, StringComparison.OrdinalIgnoreCase))
                        {
                            recheck = true;
                            break;
                        }
                    }

                    if (recheck == false) p.Add(d);
                }

                _CustomizedProps._PropData = p;
                EllaVioGV._customProps[index] = _CustomizedProps;

                ListGroupProp();
                _bmodified = true;

            }
            catch
            {

            }

        }

        /// <summary>
        /// Resolves GroupListBox's selection into _CustomizedProps and returns its index by
        /// reference. It returns false for no selection or for an index past the end of the tab
        /// list; in that case _CustomizedProps keeps its previous value.
        /// </summary>
        private bool SetSelectedGroup(ref int index)
        {
            index = GroupListBox.SelectedIndex;
            if (index == -1) return false;
            if (index >= EllaVioGV._customProps.Count) return false;

            _CustomizedProps = EllaVioGV._customProps[index];
            return true;
        }

        /// <summary>
        /// Refills the tab panel's candidate list with the Value of each PropertyList entry that
        /// contains the filter text, ignoring case; empty or blank text shows every entry. For
        /// example, "siz" matches "Size", because both sides are upper-cased before the comparison.
        /// </summary>
        private void ApplyFilter(string s)
        {
            AllPropertyListBox.Items.Clear();

            foreach (var p in PropertyList)
            {
                if (s.Trim().Length == 0)
                {
                    AllPropertyListBox.Items.Add(p.Value);
                }
                else if (p.Value.ToUpper().Contains(s.ToUpper()))
                {
                    AllPropertyListBox.Items.Add(p.Value);
                }
            }
        }
        private void FilterBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any exception from filtering is swallowed, so typing in the box never raises an
                // error.
                string s = FilterBox.Text.ToUpper().Trim();
                ApplyFilter(s);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Renames the selected tab in place. Because _CustomizedProps is the object held in the
        /// list, the write-back by index keeps the same reference, and ListGroups then reselects
        /// the first tab.
        /// </summary>
        private void ModifyGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = 0;
                if (!SetSelectedGroup(ref index)) return;

                var dlg = new EditOneFieldIFC();
                dlg.DlgTitle = "Modify Group";
                dlg.LabelName.Text = "New Name";
                dlg.Value = _CustomizedProps.Name;
                dlg.ShowDialog();
                if (dlg.OK)
                {
                    _CustomizedProps.Name = dlg.Value;
                    EllaVioGV._customProps[index] = _CustomizedProps;
                    ListGroups();
                    _bmodified = true;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs on every close, including after Set and Cancel. A yes saves only the tabs through
        /// SaveGroups, not the standard exported list, and the close is never cancelled here.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_bmodified)
            {
                if (GeneralUtils.MessageAsk("You have made changes to the current settings, do you want to save these changes?"))
                {
                    SaveGroups(false);
                }
            }
        }

        /// <summary>
        /// Commits the Plant-only options. It first saves the standard exported list:
        /// SaveProps(false) overwrites sFullPath when that file exists and otherwise asks for a
        /// path. It then stores the insulation settings. The property source is checked last:
        /// custom mode needs at least one tab and standard mode at least one exported property. A
        /// failed check shows a message, skips the rest of this method and returns false, so the
        /// window stays open; otherwise the choice is stored, and in standard mode
        /// EllaVioGV.PropertyList is refilled from the exported list.
        /// </summary>
        private bool DoPlant()
        {
            SaveProps(false);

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

            // Two values are stored. TransparencyValue holds the parsed percent, for example 50,
            // and Transparency holds the item index, for example 4; GetInsulationSettings reads
            // back the index.
            GeneralUtils.WriteToRegistry("Settings", "TransparencyValue", transparency.ToString());
            GeneralUtils.WriteToRegistry("Settings", "Transparency", TransparencyBox.SelectedIndex.ToString());

            GeneralUtils.WriteToRegistry("Settings", "UsePipeColor", UsePipeColor.IsChecked == true ? "YES" : "NO");
            GeneralUtils.WriteToRegistry("Settings", "R", EllaVioGV.R.ToString());
            GeneralUtils.WriteToRegistry("Settings", "G", EllaVioGV.G.ToString());
            GeneralUtils.WriteToRegistry("Settings", "B", EllaVioGV.B.ToString());

            if (AlwaysUseCustom.IsChecked == true)
            {
                if (EllaVioGV._customProps.Count == 0)
                {
                    GeneralUtils.DisplayMessage("You have selected 'Use Customized Tabs Properties' but no properties have been spedified.");
                    return false;
                }

                GeneralUtils.WriteToRegistry("Settings", "AlwaysUseCustom", "YES");
                EllaVioGV.AlwaysUseCustom = true;
            }
            else
            {
                GeneralUtils.WriteToRegistry("Settings", "AlwaysUseCustom", "NO");
                EllaVioGV.AlwaysUseCustom = false;

                if (ExportedPropertiesList.Count == 0)
                {
                    GeneralUtils.DisplayMessage("There are no properties to export specified. It is either you have selected 'Use Customized Tabs Properties' or you must specify at least one 'Standard Property'.");
                    return false;
                }

                EllaVioGV.PropertyList.Clear();
                foreach (Topic p in ExportedPropertiesList)
                {
                    EllaVioGV.PropertyList.Add(p);
                }
            }
            return true;
        }
        /// <summary>
        /// Applies the shared options in order. The show-colour, nested-entity and layer flags go
        /// to EllaVioGV and the registry first, then the faces limit is checked, then the Plant or
        /// AutoCAD properties are stored. A rejected limit or Plant check returns with the window
        /// still open, but the flags above are already stored. Any exception shows a message and
        /// also keeps the window open.
        /// </summary>
        private void OKButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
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

                GeneralUtils.WriteToRegistry("Settings", "ExportLayer", ExportLayerCheck.IsChecked == true ? "YES" : "NO");
                if (ExportLayerCheck.IsChecked == true)
                {
                    EllaVioGV.ExportLayer = true;
                }
                else
                {
                    EllaVioGV.ExportLayer = false;
                }

                try
                {
                    int max = 0;
                    int.TryParse(MaxNumFaces.Text, out max);
                    // int.TryParse gives 0 for text that is not a number, so "abc", an empty box
                    // and "1" are all rejected and the box is reset to GeneralUtils.GetMaxNumber;
                    // "2" or more is accepted.
                    if (max <= 1)
                    {
                        GeneralUtils.DisplayMessage("Max. number must be greater than 1");
                        MaxNumFaces.Text = GeneralUtils.GetMaxNumber().ToString();
                        return;
                    }
                    else
                    {
                        // The text is stored as typed, once it has parsed to a value above 1.
                        GeneralUtils.WriteToRegistry("MaxNumFaces", "Number", MaxNumFaces.Text);
                    }

                }
                catch
                {
                    GeneralUtils.DisplayMessage("Invalid number");
                    return;
                }

                if (GeneralUtils.IsAcadPlant())
                {
                    if (!DoPlant()) return;
                }
                else
                {

                    // In plain AutoCAD every listed property is passed on, ticked or not. The tick
                    // is saved per name under AcadProp as "1" or "0", and ListAcadProps reads it
                    // back the next time the dialog opens.
                    EllaVioGV.PropertyList.Clear();

                    int nPropSet = 0;
                    foreach (var item in PropertyList)
                    {
                        GeneralUtils.WriteToRegistry("AcadProp", item.Name, item.IsChecked ? "1" : "0");

                        EllaVioGV.PropertyList.Add(item);

                        nPropSet++;
                    }
                }

                OK = true;
                this.Close();
            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 193" + ex.Message);
            }
        }

        private void ExportedPropertiesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Appends each selected candidate to the export list unless a Topic with the same Name is
        /// already there, so each key is exported once. The Topic objects are the ones held in
        /// PropertyList, not copies.
        /// </summary>
        private void AddStdPropertyButton_Click(object sender, RoutedEventArgs e)
        {
            var addItems = PropertiesListBox.SelectedItems;
            if (addItems.Count > 0)
            {
                foreach (Topic p in addItems)
                {
                    bool found = false;

                    foreach (Topic ep in ExportedPropertiesList)
                    {
                        if (p.Name.Equals(ep.Name))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                        ExportedPropertiesList.Add(p);
                }

                // List<T> raises no change notifications, so the ItemsSource is detached and
                // reassigned to make the list box show the new contents.
                ExportedPropertiesListBox.ItemsSource = null;
                ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;

                if (ExportedPropertiesList.Count > 0)
                {
                    SaveButton.IsEnabled = true;
                    SaveAs.IsEnabled = true;

                    ModifyCustomPropButton.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Removes the selected Topics from the backing list, rebinds it, and enables the save and
        /// modify buttons only while the list still has items.
        /// </summary>
        private void RemoveStdPropertyButton_Click(object sender, RoutedEventArgs e)
        {
            var removeItems = ExportedPropertiesListBox.SelectedItems;
            if (removeItems.Count > 0)
            {
                foreach (Topic p in removeItems)
                {
                    ExportedPropertiesList.Remove(p);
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
        }

        private void PropertiesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Uses the same matching rule as ApplyFilter, but builds PropertyListFiltered from Topics
        /// for the standard panel. The ItemsSource is detached while the list is rebuilt and bound
        /// again afterwards.
        /// </summary>
        private void ApplyFilter1(string s)
        {
            PropertiesListBox.ItemsSource = null;
            PropertyListFiltered.Clear();

            foreach (var p in PropertyList)
            {
                if (s.Trim().Length == 0)
                {
                    PropertyListFiltered.Add(p);
                }
                else if (p.Value.ToUpper().Contains(s.ToUpper()))
                {
                    PropertyListFiltered.Add(p);
                }
            }

            PropertiesListBox.ItemsSource = PropertyListFiltered;
        }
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
        /// Overwrites the current .ifsp file, or asks for a path when it does not exist. The
        /// modified flag stays, since Window_Closing offers to save the tabs.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            SaveProps(false);
        }

        /// <summary>
        /// Save As needs a non-empty export list and always asks for a path.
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
        /// Reads one entity's Plant properties through GeneralUtils.GetPipingProperties and adds
        /// each key not yet in PLNTPropNames to both PropertyList and PropertyListFiltered. The
        /// display name comes from the first matching "key=value" entry in PropsCol: "Size=1" keeps
        /// "Size", "Size=Nominal" gives "Nominal", and a key with no well-formed entry keeps its
        /// own name.
        /// </summary>
        private void SetPlantProp(Entity acEnt, DataLinksManager dbm, List<string> PropsCol)
        {
            List<KeyValuePair<string, string>> props = new List<KeyValuePair<string, string>>();
            GeneralUtils.GetPipingProperties(acEnt.ObjectId, dbm, ref props);

            foreach (KeyValuePair<string, string> kvp in props)
            {
                // HashSet.Add returns false for a key already recorded, so a repeated key skips
                // the PropsCol search entirely.
                bool bNew = PLNTPropNames.Add(kvp.Key);

                if (bNew)
                {

                    bool bExist = false;

                    foreach (string sKeyValue in PropsCol)
                    {
                        string[] sKeyPaiArray = sKeyValue.Split('=');
                        // Entries without exactly one '=' split into more or fewer than two parts
                        // and are ignored.
                        if (sKeyPaiArray.Length != 2) continue;
                        if (sKeyPaiArray[0].Equals(kvp.Key))
                        {
                            Topic topic = new Topic();
                            topic.IsChecked = true;

                            if (sKeyPaiArray[1].Equals("1"))
                            {
                                topic.Name = kvp.Key;
                                topic.Value = kvp.Key;
                            }
                            else
                            {
                                topic.Name = kvp.Key;
                                topic.Value = sKeyPaiArray[1];
                            }

                            PropertyList.Add(topic);
                            PropertyListFiltered.Add(topic);
                            bExist = true;
                            break;
                        }
                    }

                    if (!bExist)
                    {
                        Topic topic = new Topic();
                        topic.IsChecked = true;

                        topic.Name = kvp.Key;
                        topic.Value = kvp.Key;

                        PropertyList.Add(topic);

                        PropertyListFiltered.Add(topic);
                    }
                }
            }
        }
        /// <summary>
        /// Handles one selected object. A plain entity, or a block reference whose definition is in
        /// the current drawing, is read as a single entity. A reference to an external drawing is
        /// followed into that drawing's database, where each model-space entity is read and block
        /// references are passed to AddFromXref. Errors inside the external drawing are swallowed,
        /// so it contributes whatever was collected before the failure.
        /// </summary>
        private void SetSelectionData(Transaction acTrans, DataLinksManager dbm, ObjectId id, bool noxref, List<string> PropsCol)
        {
            Entity acEnt = acTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;
            if (acEnt == null) return;

            // if blockref
            if (id.ObjectClass.Name == Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(BlockReference)).Name)
            {
                BlockReference blkRef = acEnt as BlockReference;
                BlockTableRecord bkrBTR = acTrans.GetObject(blkRef.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;

                if (bkrBTR.IsFromExternalReference)
                {
                    try
                    {

                        Database currDb = Acad.DocumentManager.MdiActiveDocument.Database;
                        // The xref graph of the host drawing maps the block definition to its
                        // node, whose Database holds the external drawing's objects.
                        XrefGraph xrg = currDb.GetHostDwgXrefGraph(true);

                        XrefGraphNode xNode = xrg.GetXrefNode(bkrBTR.ObjectId);
                        Database xdb = xNode.Database;

                        // look into the db
                        using (Transaction acCurTrans = xdb.TransactionManager.StartTransaction())
                        {
                            // load block-table
                            BlockTable xbt = (BlockTable)acCurTrans.GetObject(xdb.BlockTableId, OpenMode.ForRead);

                            // Open the Block table record Model space
                            BlockTableRecord acBlkTblRec = (BlockTableRecord)acCurTrans.GetObject(xbt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                            // iterate through records
                            foreach (ObjectId btrObjId in acBlkTblRec)
                            {
                                // Erased objects are skipped before opening; GetObject would
                                // otherwise open them, since it is asked to open erased objects.
                                if (btrObjId.IsErased || btrObjId.IsEffectivelyErased) continue;

                                Entity ent = acCurTrans.GetObject(btrObjId, OpenMode.ForRead, false, true) as Entity;

                                // if blockref
                                if (btrObjId.ObjectClass.Name == Autodesk.AutoCAD.Runtime.RXObject.GetClass(typeof(BlockReference)).Name)
                                {
                                    BlockReference bRef1 = ent as BlockReference;
                                    BlockTableRecord bkrBTR1 = acCurTrans.GetObject(bRef1.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;

                                    AddFromXref(acCurTrans, dbm, bRef1, bkrBTR1, PropsCol);

                                }
                                else
                                {
                                    SetPlantProp(ent, dbm, PropsCol);
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }

                }
                else
                {
                    SetPlantProp(acEnt, dbm, PropsCol);
                    return;
                }
            }
            else
            {
                SetPlantProp(acEnt, dbm, PropsCol);
            }
        }

        /// <summary>
        /// Builds the "Used in Drawing" candidates by selecting all entities in the active drawing
        /// and passing each one, except erased objects and points, to SetSelectionData inside a
        /// single read transaction. It needs a DataLinksManager from GeneralUtils.SetDataLink and
        /// returns with nothing added when none is available. The PropsCol entries from
        /// GeneralUtils.SetAllProps supply the display names. Any exception ends the scan silently,
        /// keeping what was collected so far.
        /// </summary>
        private void SetActualPrperties()
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document acActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.DatabaseServices.Database acCurDb1 = acActiveDocument.Database;
                DataLinksManager dbm = null;
                GeneralUtils.SetDataLink(ref dbm);

                if (dbm == null)
                {
                    return;
                }

                List<string> PropsCol = new List<string>();

                GeneralUtils.SetAllProps(ref PropsCol);

                // iterate through all entities
                using (Transaction acCurTrans = acCurDb1.TransactionManager.StartTransaction())
                {
                    PromptSelectionResult acBaseSSPrompt = acActiveDocument.Editor.SelectAll();

                    if (acBaseSSPrompt.Status == PromptStatus.OK)
                    {
                        SelectionSet acBaseSS = acBaseSSPrompt.Value;

                        // The status-bar progress meter spans 0 to the selection count and is
                        // restored after the loop.
                        GeneralUtils.acedSetStatusBarProgressMeter(EllaVioGV.Translate("Getting ") + acBaseSS.Count.ToString() + EllaVioGV.Translate(" Entities"), 0, acBaseSS.Count);
                        int sscount = 0;

                        foreach (SelectedObject acSSObj in acBaseSS)
                        {
                            // Check to make sure a valid SelectedObject object was returned
                            if (acSSObj != null)
                            {
                                if (acSSObj.ObjectId.IsErased) continue;
                                if (acSSObj.ObjectId.IsEffectivelyErased) continue;

                                GeneralUtils.acedSetStatusBarProgressMeterPos(sscount++);

                                Autodesk.AutoCAD.DatabaseServices.Entity acEnt = acCurTrans.GetObject(acSSObj.ObjectId, OpenMode.ForRead, false, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                                // Points are left out of the scan.
                                if (acEnt is DBPoint) continue;

                                SetSelectionData(acCurTrans, dbm, acSSObj.ObjectId, false, PropsCol);
                            }
                        }
                        GeneralUtils.acedRestoreStatusBar();
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds both candidate lists from the "key=value" strings returned by
        /// GeneralUtils.SetAllProps. "Size=1" gives Name and Value "Size", "Size=Nominal" gives
        /// Name "Size" and Value "Nominal", and strings without exactly one '=' are skipped. Both
        /// lists are sorted by Name and the standard list box is rebound. In plain AutoCAD the
        /// lists are only cleared, and the header shows "[0]".
        /// </summary>
        private void ListStandardProps()
        {
            PropertyList.Clear();
            PropertyListFiltered.Clear();
            if (GeneralUtils.IsAcadPlant())
            {
                List<string> PropsCol = new List<string>();
                GeneralUtils.SetAllProps(ref PropsCol);
                foreach (string s in PropsCol)
                {
                    string[] sKeyPaiArray = s.Split('=');
                    if (sKeyPaiArray.Length != 2) continue;
                    string val = sKeyPaiArray[1];

                    Topic topic = new Topic();
                    topic.IsChecked = true;

                    if (val.Equals("1"))
                    {
                        topic.Name = sKeyPaiArray[0];
                        topic.Value = sKeyPaiArray[0];
                    }
                    else
                    {
                        topic.Name = sKeyPaiArray[0];
                        topic.Value = sKeyPaiArray[1];
                    }

                    PropertyList.Add(topic);
                    PropertyListFiltered.Add(topic);
                }

                // OrderBy returns new lists, so the fields now refer to new objects and any
                // binding to the old list must be replaced, as the next lines do.
                PropertyList = PropertyList.OrderBy(n => n.Name).ToList();
                PropertyListFiltered = PropertyListFiltered.OrderBy(n => n.Name).ToList();
                PropertiesListBox.ItemsSource = null;
                PropertiesListBox.ItemsSource = PropertyListFiltered;
            }

            AllStandardPropertiesGroup.Header = EllaVioGV.Translate("All Standard Properties [" + PropertyListFiltered.Count.ToString() + "]");

        }

        /// <summary>
        /// Loads the saved standard export list and its path through
        /// GeneralUtils.SetSavedStandardProperties, which fills sFullPath and
        /// ExportedPropertiesList by reference. The list is sorted by Name, shown, and the save and
        /// modify buttons are enabled only when it has items.
        /// </summary>
        private void ListExportedProps()
        {
            ExportedPropertiesList.Clear();
            GeneralUtils.SetSavedStandardProperties(ref sFullPath, ref ExportedPropertiesList);

            // Sorting creates a new list, so the field must be reassigned before it is bound.
            ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Name).ToList();
            ExportedPropertiesListBox.ItemsSource = null;
            ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;

            FilePathLabel.Text = sFullPath;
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

        /// <summary>
        /// Switches the candidates back to the key list from SetAllProps; the _bIntialized guard
        /// skips this during construction.
        /// </summary>
        private void ListStandardRadio_Checked(object sender, RoutedEventArgs e)
        {
            if (!_bIntialized) return;
            EllaVioGV.bUseActualProperties = false;
            ListStandardProps();
            SetStandardGroupPropertyList();
        }

        /// <summary>
        /// Feeds both panels from the current candidates. The tab panel gets the Value strings in
        /// Name order, and the standard panel is rebound to a Name-sorted PropertyListFiltered.
        /// Text already in either filter box is not reapplied.
        /// </summary>
        private void SetStandardGroupPropertyList()
        {
            AllPropertyListBox.Items.Clear();
            PropertyList = PropertyList.OrderBy(n => n.Name).ToList();
            PropertyListFiltered = PropertyListFiltered.OrderBy(n => n.Name).ToList();

            foreach (Topic p in PropertyList)
            {
                AllPropertyListBox.Items.Add(p.Value);
            }

            PropertiesListBox.ItemsSource = null;
            PropertiesListBox.ItemsSource = PropertyListFiltered;
        }
        /// <summary>
        /// Replaces the candidates with the properties found on entities in the drawing. The set of
        /// seen keys is cleared first so every key can be added again, and the scan runs only under
        /// Plant.
        /// </summary>
        private void ListSUserRadio_Checked(object sender, RoutedEventArgs e)
        {
            PLNTPropNames.Clear();

            EllaVioGV.bUseActualProperties = true;
            PropertyList.Clear();
            PropertyListFiltered.Clear();
            if (GeneralUtils.IsAcadPlant())
            {
                SetActualPrperties();
                SetStandardGroupPropertyList();
            }
        }

        /// <summary>
        /// Only panel visibility changes here; DoPlant stores the choice when Set is pressed.
        /// </summary>
        private void UseStandard_Checked(object sender, RoutedEventArgs e)
        {
            StandardTab.Visibility = Visibility.Visible;
            CustomTap.Visibility = Visibility.Collapsed;
        }

        private void AlwaysUseCustom_Checked(object sender, RoutedEventArgs e)
        {
            StandardTab.Visibility = Visibility.Collapsed;
            CustomTap.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// Loads the tab file through GeneralUtils.SetGroups, showing messages when shoemessage is
        /// true. Only on success are the tabs relisted and the path shown. The label shows
        /// _filename, so each caller sets that field before calling.
        /// </summary>
        private void SetGroups(string FileName, bool shoemessage)
        {
            GroupListBox.Items.Clear();
            bool exist = GeneralUtils.SetGroups(FileName, shoemessage);
            if (exist)
            {
                ListGroups();
                FilePathLabel1.Text = _filename;
            }
        }


        /// <summary>
        /// The chosen .iftp file becomes the current tab file and is recorded in the registry even
        /// when loading it reports failure.
        /// </summary>
        private void OpenGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.Filter = "Custom Property File(*.iftp) | *.iftp";
                openFileDialog1.FilterIndex = 2;
                openFileDialog1.RestoreDirectory = true;

                if (openFileDialog1.ShowDialog() == true)
                {
                    _filename = openFileDialog1.FileName;
                    SetGroups(openFileDialog1.FileName,true);
                    GeneralUtils.WriteToRegistry("Settings", "UseCustomizedPropFilePath", _filename);
                    FilePathLabel1.Text = _filename;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Serialises the whole EllaVioGV._customProps list with XmlSerializer into _filename;
        /// StreamWriter creates the file or overwrites an existing one.
        /// </summary>
        private void SaveGroupsToXML()
        {
            var serializer = new XmlSerializer(EllaVioGV._customProps.GetType());
            var writer = new StreamWriter(_filename);
            serializer.Serialize(writer, EllaVioGV._customProps);
            writer.Close();
        }
        /// <summary>
        /// Asks for a tab file path. On confirmation the path becomes _filename, the tabs are
        /// written, the path is recorded in the registry and the modified flag is cleared;
        /// cancelling changes nothing.
        /// </summary>
        private void ShowSaveAs()
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "Custom Property File (*.iftp)|*.iftp";
            saveFileDialog1.FilterIndex = 2;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == true)
            {
                _filename = saveFileDialog1.FileName;
                SaveGroupsToXML();
                GeneralUtils.DisplayMessage("File: " + saveFileDialog1.FileName + " has been saved");
                GeneralUtils.WriteToRegistry("Settings", "UseCustomizedPropFilePath", saveFileDialog1.FileName);

                _bmodified = false;
            }
        }
        /// <summary>
        /// With at least one tab, saveas or a missing file asks for a path, and otherwise _filename
        /// is overwritten. With no tabs, the existing file at _filename is deleted instead of being
        /// written, and a failed delete is ignored.
        /// </summary>
        private void SaveGroups(bool saveas)
        {
            if (EllaVioGV._customProps.Count > 0)
            {
                if (saveas)
                {
                    ShowSaveAs();
                }
                else
                {
                    if (File.Exists(_filename))
                    {
                        SaveGroupsToXML();
                        GeneralUtils.DisplayMessage("File: " + _filename + " has been saved");
                        _bmodified = false;
                    }
                    else
                    {
                        ShowSaveAs();
                    }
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
                    catch
                    {

                    }

                }
            }
        }

        /// <summary>
        /// Asks for an .ifsp path. On confirmation the path becomes sFullPath, the export list is
        /// written, the PropertyFileLocation registry value records the path and the label shows
        /// it. Returns false when the dialog is cancelled.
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
        /// bshow forces the dialog. Otherwise an existing sFullPath is overwritten and a missing
        /// file falls back to the dialog. Returns true when the list was written.
        /// </summary>
        private bool SaveProps(bool bshow)
        {
            if (bshow)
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
        /// Writes the standard export list in the same XML shape as the tab file: a list holding
        /// one CustomizedProps named "Standard", whose entries carry the key as Property and the
        /// display name as ModifiedProperty. It also refills EllaVioGV.PropertyList from
        /// ExportedPropertiesList before building the entries.
        /// </summary>
        private void SaveToXML()
        {
            List<CustomizedProps> _customProps = new List<CustomizedProps>();

            EllaVioGV.PropertyList.Clear();

            foreach (Topic p in ExportedPropertiesList)
            {
                EllaVioGV.PropertyList.Add(p);
            }

            CustomizedProps ct = new CustomizedProps();
            ct.Name = "Standard";

            foreach (var p in EllaVioGV.PropertyList)
            {
                PropData pp = new PropData();
                pp.Property = p.Name;
                pp.ModifiedProperty = p.Value;
                ct._PropData.Add(pp);
            }
            _customProps.Add(ct);
            var serializer = new XmlSerializer(_customProps.GetType());
            var writer = new StreamWriter(sFullPath);
            serializer.Serialize(writer, _customProps);
            writer.Close();


        }
        /// <summary>
        /// Loads an .ifsp file through GeneralUtils.SetSTDProps into ExportedPropertiesList, sorts
        /// it by Name, shows it, copies it into EllaVioGV.PropertyList and makes it the current
        /// file. The registry path is updated only when the list is later saved.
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
                    GeneralUtils.SetSTDProps(sFullPath, ref ExportedPropertiesList);


                    ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Name).ToList();
                    ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;

                    EllaVioGV.PropertyList.Clear();
                    foreach (Topic p in ExportedPropertiesList)
                    {
                        EllaVioGV.PropertyList.Add(p);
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
        /// Adds each selected candidate to the selected tab unless PropertyExists finds the Name of
        /// a Topic with that Value there. The candidate list shows display names, so each one is
        /// mapped back through PropertyList: every Topic whose Value equals the text adds one
        /// entry, with that Topic's Name as Property and the text as ModifiedProperty. The tab's
        /// entries are then sorted by display name and relisted.
        /// </summary>
        private void AddPropButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = GroupListBox.SelectedIndex;
                if (index == -1) return;

                if (AllPropertyListBox.SelectedIndex < 0) return;

                foreach (var c in AllPropertyListBox.SelectedItems)
                {
                    if (!PropertyList.Any(t => c.ToString().Equals(t.Value.ToString()) && PropertyExists(t.Name.ToString())))
                    {
                        PropData p = new PropData();
                        p.ModifiedProperty = c.ToString();

                        foreach (Topic t in PropertyList)
                        {
                            if (c.ToString().Equals(t.Value.ToString()))
                            {
                                p.Property = t.Name;
                                _CustomizedProps._PropData.Add(p);
                                _bmodified = true;
                            }
                        }
                    }
                }

                // ModifyCustomPropButton_Click treats the list box index as an index into
                // _PropData, so the tab entries and the list must stay in the same order.
                _CustomizedProps._PropData = _CustomizedProps._PropData.OrderBy(p => p.ModifiedProperty).ToList();
                EllaVioGV._customProps[index] = _CustomizedProps;

                ListGroupProp();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Renames only the display name (ModifiedProperty) of the selected tab entry and keeps its
        /// source key. The list box index is used directly as the _PropData index.
        /// </summary>
        private void ModifyCustomPropButton_Click(object sender, RoutedEventArgs e)
        {
            int index = GroupPropertyListBox.SelectedIndex;
            if (index < 0) return;
            if (_CustomizedProps._PropData.Count <= index) return;

            string val = _CustomizedProps._PropData[index].ModifiedProperty;

            var dlg = new EditOneFieldIFC();
            dlg.DlgTitle = "Modify Property";
            dlg.DlgLabel = "New Name";
            dlg.Value = val;
            dlg.ShowDialog();
            if (dlg.OK)
            {
                _CustomizedProps._PropData[index].ModifiedProperty = dlg.Value;
                _bmodified = true;
                ListGroupProp();
            }
        }

        /// <summary>
        /// Renames the Value of the selected exported Topic, then sorts by Name again. The rename
        /// does not change Name, so the order stays the same. A Topic added through Add &gt;&gt; is
        /// the same object as in PropertyList, so its new name is also held there.
        /// </summary>
        private void ModifyPropButton_Click(object sender, RoutedEventArgs e)
        {
            int IndexOfProp = ExportedPropertiesListBox.SelectedIndex;
            if (IndexOfProp < 0) return;
            if (ExportedPropertiesList.Count <= IndexOfProp) return;

            string val = ExportedPropertiesList[IndexOfProp].Value;

            var dlg = new EditOneFieldIFC();
            dlg.DlgTitle = "Modify Property";
            dlg.DlgLabel = "New Name";
            dlg.Value = val;
            dlg.ShowDialog();
            if (dlg.OK)
            {
                ExportedPropertiesList[IndexOfProp].Value = dlg.Value;
                ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Name).ToList();
                ExportedPropertiesListBox.ItemsSource = null;
                ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;
                _bmodified = true;
            }
        }

        /// <summary>
        /// Builds the plain AutoCAD checkbox list from GeneralUtils.ListAcadProps, keeping the
        /// first Topic for each Name. Each starts ticked and is unticked only when the AcadProp
        /// registry holds something other than "1" for its name, so properties never saved before
        /// appear ticked. The list is bound to XDATAListView, whose check boxes write IsChecked
        /// back through a two-way binding.
        /// </summary>
        private void ListAcadProps()
        {
            try
            {
                PropertyList.Clear();
                List<Topic> CollecctionOfExportedEntities = new List<Topic>();
                GeneralUtils.ListAcadProps(ref CollecctionOfExportedEntities);

                HashSet<string> PropertyNamesHash = new HashSet<string>();

                foreach (Topic p in CollecctionOfExportedEntities)
                {
                    // HashSet.Add returns false for a Name already kept, so later duplicates are
                    // dropped.
                    if (PropertyNamesHash.Add(p.Name))
                    {

                        p.IsChecked = true;

                        string val = "";
                        if (GeneralUtils.ReadFromRegistry("AcadProp", p.Name, ref val))
                        {
                            if (!val.Equals("1")) p.IsChecked = false;
                        }

                        PropertyList.Add(p);
                    }
                }

                XDATAListView.ItemsSource = null;
                XDATAListView.ItemsSource = PropertyList;
            }
            catch (Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 192" + ex.Message);

            }
        }
    }
}
