/*
 * Drives the export settings window. The constructor translates the control texts, then takes one
 * of two paths: outside Plant 3D it fills a checkable list of AutoCAD properties, and inside Plant
 * 3D it loads the insulation options, the saved standard property file and any named property
 * groups. In Plant 3D the left-hand list (PropertyList, filtered into PropertyListFiltered) comes
 * either from the standard catalogue or from a scan of every entity in the drawing. The user moves
 * entries into ExportedPropertiesList or into the selected CustomizedProps group and can rename
 * their export labels. Standard properties go to an .ifsp file and groups to an .iftp file, both
 * written with XmlSerializer. Options travel through the registry as YES/NO strings or numbers,
 * and the Set button copies them into the shared EllaVioGV fields before closing with OK true.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.ProcessPower.DataLinks;
using Microsoft.Win32;
using EllaVio.HelperClasses;
using EllaVio.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using Visibility = System.Windows.Visibility;

namespace EllaVio.Views
{
    public partial class SettingsView : Window
    {
        /// <summary>
        /// Stays false while the constructor fills the lists. The constructor checks
        /// ListStandardRadio while it is still false, so that radio button's handler returns
        /// without rebuilding the lists a second time.
        /// </summary>
        bool _bIntialized = false;
        /// <summary>
        /// Set true only when the Set button finishes its work; Cancel sets it false, so the caller
        /// can tell whether the settings were applied.
        /// </summary>
        public bool OK { get; set; }
        /// <summary>
        /// The group selected in GroupListBox, assigned by SetSelectedGroup from
        /// EllaVioGV._customProps. It refers to the same object as the list entry, so changing its
        /// Name or _PropData changes the stored group directly.
        /// </summary>
        CustomizedProps _CustomizedProps = null;

        /// <summary>
        /// Source for both property pickers: the standard catalogue, the properties found in the
        /// drawing, or, outside Plant 3D, the AutoCAD properties shown with check boxes.
        /// </summary>
        List<Topic> PropertyList = new List<Topic>();
        /// <summary>
        /// Entries of PropertyList that match FilterBox1; bound as the ItemsSource of
        /// PropertiesListBox and holding the same Topic objects.
        /// </summary>
        List<Topic> PropertyListFiltered = new List<Topic>();
        /// <summary>
        /// Properties chosen for the standard export, bound to ExportedPropertiesListBox; written
        /// to the .ifsp file and copied into EllaVioGV.PropertyList.
        /// </summary>
        List<Topic> ExportedPropertiesList = new List<Topic>();
        List<Topic> MappedPropertiesList = new List<Topic>();

        /// <summary>
        /// Property names already seen during a drawing scan. SetPlantProp checks the result of Add
        /// so that each name yields one Topic; ListSUserRadio_Checked clears it before each scan.
        /// </summary>
        HashSet<string> PLNTPropNames = new HashSet<string>();

        /// <summary>
        /// Path of the property group (.iftp) file. It is read from the registry value
        /// UseCustomizedPropFilePath or set by the group open and save dialogs.
        /// </summary>
        string _filename = "";
        CustomizedProps StandardProps;
        /// <summary>
        /// Transparency percent taken from the text of the selected combo item, e.g. 50 for the
        /// item at index 4.
        /// </summary>
        double transparency = 0.4;
        /// <summary>
        /// Path of the standard property (.ifsp) file; SaveProps overwrites it when it exists.
        /// </summary>
        string sFullPath = "";
        /// <summary>
        /// Set by each group or property edit and cleared by saves; while it is set, Window_Closing
        /// offers to save the groups.
        /// </summary>
        bool _bmodified = false;

        public SettingsView()
        {
            InitializeComponent();
            Icon = EllaVioGV.GetEmbeddedImage("EllaVio.Image.ifcout.png");
            Title = "[IFCout] " + EllaVioGV.Translate("Export Settings");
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

            maxnumlbl.Text = EllaVioGV.Translate("Max. number of faces/Surfaces:");
            ExportNestedEntities.Content = EllaVioGV.Translate("Export Nested Entities Separately?");
            ExportLayerCheck.Content = EllaVioGV.Translate("Export Layer?");
            InsulationGroup.Header = EllaVioGV.Translate("Insulation");
            IncludeInsulation.Content = EllaVioGV.Translate("Export Insulation Graphics?");
            TransparencyGroup.Header = EllaVioGV.Translate("Transparency %");
            UsePipeColor.Content = EllaVioGV.Translate("Use Pipe Color?");
            SetColorButton.Content = EllaVioGV.Translate("Select Color");
            ShowColorCheck.Content = EllaVioGV.Translate("Show Color?");
            ExportedPropertiesGroup.Header = EllaVioGV.Translate("Exported Properties");



            // The save buttons stay off until ListExportedProps or OpenButton_Click finds at least
            // one exported property; the group property buttons wait for a selection.
            SaveButton.IsEnabled = false;
            SaveAs.IsEnabled = false;

            AddPropButton.IsEnabled = false;
            RemovePropButton.IsEnabled = false;
            ModifyCustomPropButton.IsEnabled = false;

            // The window starts in standard-catalogue mode; ListSUserRadio_Checked turns this on
            // when the user asks for the drawing's own properties.
            EllaVioGV.bUseActualProperties = false;
            // Outside Plant 3D only the AutoCAD property list and the general options are shown;
            // the insulation group is hidden.
            if (!GeneralUtils.IsAcadPlant())
            {
                PlantGrid.Visibility = Visibility.Hidden;
                InsulationGroup.Visibility = Visibility.Hidden;
                AcadGrid.Visibility = Visibility.Visible;
                ListAcadProps();
            }
            else
            {
                AcadGrid.Visibility = Visibility.Hidden;


                // Adds the nine items 10, 20, ... 90, where index 4 is 50. Selecting it fires
                // TransparencyBox_SelectionChanged, which sets transparency to 50 before any
                // registry value is read.
                for (int m = 10; m < 100; m += 10)
                {
                    TransparencyBox.Items.Add(m.ToString());
                }
                TransparencyBox.SelectedIndex = 4;

                // Must come after the items are filled, because GetInsulationSettings applies a
                // saved index only when it is below Items.Count.
                GetInsulationSettings();
                if (File.Exists(sFullPath))
                {
                    FilePathLabel.Text = sFullPath;
                }
                // SetPlantOptions checks one of the source radio buttons, whose handlers switch
                // between the standard and group panels, and it may load the group file.
                SetPlantOptions();
                ListExportedProps();
                // ListStandardProps fills PropertyList before SetStandardGroupPropertyList copies
                // its values into the group picker.
                ListStandardProps();
                SetStandardGroupPropertyList();
            }
            // Checked before _bIntialized is set, so its handler returns without reloading the
            // lists built above.
            ListStandardRadio.IsChecked = true;
            // Default limit; SetOptions replaces it with the stored text when the registry holds
            // one.
            MaxNumFaces.Text = GeneralUtils.GetMaxNumber().ToString();
            _bIntialized = true;
            SetOptions();
        }
        /// <summary>
        /// Restores the general options from the registry, where each flag is kept as YES or NO. A
        /// missing ShowColor value leaves the box checked, while a missing ExportNestedEntities or
        /// ExportLayer value leaves its box in its initial state.
        /// </summary>
        void SetOptions()
        {
            string sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "ShowColor", ref sValue))
            {
                if (sValue.Equals("YES"))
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

            sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "ExportNestedEntities", ref sValue))
            {
                if (sValue.Equals("YES"))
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

            sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "ExportLayer", ref sValue))
            {
                if (sValue.Equals("YES"))
                {
                    EllaVioGV.ExportLayer = true;
                    ExportLayerCheck.IsChecked = true;
                }
                else
                {
                    ExportLayerCheck.IsChecked = false;
                }
            }

            sValue = "";
            // The limit is shown as stored text without parsing; OKButton_Click_1 checks it when
            // Set is pressed.
            if (GeneralUtils.ReadFromRegistry("Settings", "MaxNumFaces", ref sValue))
            {
                MaxNumFaces.Text = sValue;
            }
        }
        /// <summary>
        /// Restores the Plant 3D choices: the insulation flag, whether group properties replace the
        /// standard list, and the group file path.
        /// </summary>
        void SetPlantOptions()
        {
            string sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "AddInsulation", ref sValue))
            {
                if (sValue.Equals("YES"))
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


            sValue = "";
            // A stored NO and a missing value both select UseStandard. Checking either radio
            // button runs its handler, which shows the matching panel.
            if (GeneralUtils.ReadFromRegistry("Settings", "AlwaysUseCustom", ref sValue))
            {
                if (sValue.Equals("YES"))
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
            sValue = "";
            // The group file is loaded only when it exists and custom groups are in use; SetGroups
            // is passed false for its message flag here.
            if (GeneralUtils.ReadFromRegistry("Settings", "UseCustomizedPropFilePath", ref _filename))
            {
                if (File.Exists(_filename) && EllaVioGV.AlwaysUseCustom)
                {
                    SetGroups(_filename, false);
                }
            }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            OK = false;
            Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Collects piping properties for every entity in an external reference's block definition.
        /// Block references inside it are expanded with GetBlockrefEntities, and every other entity
        /// goes straight to SetPlantProp. An exception from one entity is caught, so the loop
        /// carries on with the next.
        /// </summary>
        void AddFromXref(Transaction acTrans, DataLinksManager dbm, BlockReference blRef, BlockTableRecord acBlkTblRec, List<string> PropsCol)
        {
            foreach (ObjectId acObjId in acBlkTblRec)
            {
                try
                {

                    if (acObjId.IsEffectivelyErased)
                        continue;
                    Entity acEnt;

                    // Open the selected object for read
                    if ((acEnt = acTrans.GetObject(acObjId, OpenMode.ForRead, false, true) as Entity) == null)
                    {
                        continue;
                    }
                    // Class names are compared, so only true block references take the expansion
                    // path.
                    if (acObjId.ObjectClass.Name == RXObject.GetClass(typeof(BlockReference)).Name)
                    {
                        BlockReference br = acEnt as BlockReference;

                        List<SelectedEntity> SelectedEntities = new List<SelectedEntity>();
                        GeneralUtils.GetBlockrefEntities(br, acTrans, ref SelectedEntities);

                        foreach (SelectedEntity se in SelectedEntities)
                        {
                            ObjectId id;
                            id = se.Id;
                            // Attribute definitions returned by the expansion are left out.
                            if (!id.ObjectClass.Name.Equals("AcDbAttributeDefinition"))
                            {
                                Entity acEnt123;

                                // Open the selected object for read
                                acEnt123 = acTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;
                                SetPlantProp(acEnt123, dbm, PropsCol);
                            }
                        }

                    }
                    else
                    {
                        SetPlantProp(acEnt, dbm, PropsCol);
                    }
                }
                catch (System.Exception)
                {

                }



            }






        }

        /// <summary>
        /// Reads the percent from the text of the chosen item and passes it to EllaVioGV at once,
        /// e.g. index 2 gives 30. A cleared selection (-1) leaves the value unchanged.
        /// </summary>
        private void TransparencyBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nIndex = TransparencyBox.SelectedIndex;
            if (nIndex == -1)
                return;
            double.TryParse(TransparencyBox.Items[nIndex].ToString(), out transparency);
            EllaVioGV.InsulationTranceperancy = transparency;
        }

        /// <summary>
        /// Shows the AutoCAD colour dialog. For a colour picked by index it stores the RGB values
        /// in EllaVioGV and paints the ColorImage swatch with them. A colour of any other kind, or
        /// a cancelled dialog, changes nothing. The return value is always 0.
        /// </summary>
        int AcadColorDialog()
        {
            Autodesk.AutoCAD.Windows.ColorDialog acClrDlg = new Autodesk.AutoCAD.Windows.ColorDialog();

            // Show the dialog and get result.
            if (acClrDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Autodesk.AutoCAD.Colors.Color color;
                color = acClrDlg.Color;
                if (color.IsByAci)
                {
                    EllaVioGV.R = color.ColorValue.R;
                    EllaVioGV.G = color.ColorValue.G;
                    EllaVioGV.B = color.ColorValue.B;

                    ColorImage.Background = new SolidColorBrush
                           (System.Windows.Media.Color.FromArgb(255, (byte)EllaVioGV.R, (byte)EllaVioGV.G, (byte)EllaVioGV.B));
                }
            }
            return 0;
        }

        private void SetColorButton_Click(object sender, RoutedEventArgs e)
        {
            AcadColorDialog();
        }

        /// <summary>
        /// With the pipe colour in use, the custom colour button is disabled. The null check
        /// returns early while the button field is still unassigned.
        /// </summary>
        private void UsePipeColor_Checked(object sender, RoutedEventArgs e)
        {
            if (SetColorButton != null)
                SetColorButton.IsEnabled = false;
        }


        private void UsePipeColor_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SetColorButton != null)
                SetColorButton.IsEnabled = true;
        }

        /// <summary>
        /// Re-enables the transparency and colour controls for insulation; it returns early while
        /// any of the three fields is still unassigned.
        /// </summary>
        private void IncludeInsulation_Checked(object sender, RoutedEventArgs e)
        {
            if (TransparencyBox == null || SetColorButton == null || UsePipeColor == null)
                return;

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
        /// Loads pipe-colour use, the transparency index and the custom RGB colour from the
        /// registry, then paints the swatch. Text that fails to parse becomes 0.
        /// </summary>
        void GetInsulationSettings()
        {
            string sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "UsePipeColor", ref sValue))
            {
                if (sValue.Equals("YES"))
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


            sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "Transparency", ref sValue))
            {
                int nTrans = 0;
                int.TryParse(sValue, out nTrans);
                // With the nine items, stored indexes up to 8 are applied, e.g. 2 selects 30
                // percent, while 12 is ignored. A stored -1 also passes and clears the selection,
                // which the change handler ignores.
                if (TransparencyBox.Items.Count > nTrans)
                {
                    TransparencyBox.SelectedIndex = nTrans;
                }

            }

            sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "R", ref sValue))
            {
                int R = 0;
                int.TryParse(sValue, out R);
                EllaVioGV.R = R;
            }
            sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "G", ref sValue))
            {
                int G = 0;
                int.TryParse(sValue, out G);
                EllaVioGV.G = G;
            }
            sValue = "";
            if (GeneralUtils.ReadFromRegistry("Settings", "B", ref sValue))
            {
                int B = 0;
                int.TryParse(sValue, out B);
                EllaVioGV.B = B;
            }
            // The swatch is painted even when no colour is stored, using the values EllaVioGV
            // already holds.
            ColorImage.Background = new SolidColorBrush
              (System.Windows.Media.Color.FromArgb(255, (byte)EllaVioGV.R, (byte)EllaVioGV.G, (byte)EllaVioGV.B));
        }
        /// <summary>
        /// Switches the buttons that act on the selected group; Add and Open stay available.
        /// </summary>
        void EnableButtons(bool b)
        {
            ModifyGroupButton.IsEnabled = b;
            RemoveGroupButton.IsEnabled = b;
            SaveGroupButton.IsEnabled = b;
            SaveAsGroupButton.IsEnabled = b;
        }
        /// <summary>
        /// Rebuilds the group list from EllaVioGV._customProps. Clearing the items drops the
        /// selection, so setting index 0 afterwards fires GroupListBox_SelectionChanged, which
        /// makes the first group current and lists its properties. As a result, after any add,
        /// rename or remove the first group is shown.
        /// </summary>
        void ListGroups()
        {
            GroupListBox.Items.Clear();
            foreach (CustomizedProps cp in EllaVioGV._customProps)
            {
                GroupListBox.Items.Add(cp.Name);
            }
            if (GroupListBox.Items.Count > 0)
            {
                GroupListBox.SelectedIndex = 0;
                EnableButtons(true);
            }
            else
            {
                // With no groups left, the entries of the previously current group are cleared, so
                // the right-hand list ends up empty.
                if (_CustomizedProps != null)
                    _CustomizedProps._PropData.Clear();
                ListGroupProp();
            }
        }

        /// <summary>
        /// Follows the selection. SetSelectedGroup rejects -1 or an index past the group count;
        /// otherwise the chosen group becomes current and its properties are listed.
        /// </summary>
        private void GroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            int index = 0;
            if (!SetSelectedGroup(ref index))
                return;
            ListGroupProp();


        }

        /// <summary>
        /// Asks for a name, proposing Tab- plus one more than the group count (e.g. Tab-3 when two
        /// groups exist), and appends an empty group. ListGroups then reselects the first group, so
        /// _CustomizedProps ends on that group rather than on the new one.
        /// </summary>
        private void AddGroupButton_Click(object sender, RoutedEventArgs e)
        {
            EditOneFieldIFC dlg = new EditOneFieldIFC();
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
        /// After confirmation, builds a new list holding every group except the one at the selected
        /// index and replaces EllaVioGV._customProps with it. Exceptions are caught and ignored.
        /// </summary>
        private void RemoveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = 0;

                if (!SetSelectedGroup(ref index))
                    return;

                if (!GeneralUtils.MessageAsk("Are you sure you want to remove selected group?"))
                    return;
                List<CustomizedProps> _cps = new List<CustomizedProps>();
                for (int i = 0; i < EllaVioGV._customProps.Count; i++)
                {
                    if (i != index)
                    {
                        _cps.Add(EllaVioGV._customProps[i]);
                    }
                }
                EllaVioGV._customProps = _cps;

                ListGroups();
                _bmodified = true;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Writes the groups to the current file, or asks for a path when that file does not exist.
        /// </summary>
        private void SaveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            SaveGroups(false);
        }

        /// <summary>
        /// Enables Add only while both a property and a target group are selected; this handler
        /// never disables the button.
        /// </summary>
        private void AllPropertyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (AllPropertyListBox.SelectedIndex == -1)
                return;

            if (GroupListBox.SelectedIndex == -1)
                return;

            AddPropButton.IsEnabled = true;
        }

        /// <summary>
        /// Shows the export label (ModifiedProperty) of each entry in the current group, skipping
        /// entries whose Property name is empty.
        /// </summary>
        void ListGroupProp()
        {
            GroupPropertyListBox.Items.Clear();
            foreach (PropData pd in _CustomizedProps._PropData)
            {
                if (!(pd.Property.Length > 0))
                    continue;
                GroupPropertyListBox.Items.Add(pd.ModifiedProperty);
            }
        }

        private void GroupPropertyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GroupPropertyListBox.SelectedIndex == -1)
                return;
            RemovePropButton.IsEnabled = true;
        }

        private void SaveAsGroupButton_Click(object sender, RoutedEventArgs e)
        {
            SaveGroups(true);
        }
        /// <summary>
        /// Tells whether the current group already holds an entry whose Property equals the given
        /// text; with no current group it returns false.
        /// </summary>
        bool PropertyExists(string s1)
        {
            if (_CustomizedProps == null)
                return false;
            foreach (PropData pd in _CustomizedProps._PropData)
            {
                if (pd.Property.Equals(s1))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Keeps each entry of the current group whose ModifiedProperty matches none of the
        /// selected labels, ignoring case, so entries that share a label are removed together; e.g.
        /// selecting Size removes both Size and SIZE. The kept entries replace _PropData and the
        /// group is written back at the selected index.
        /// </summary>
        private void RemovePropButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = 0;
                index = GroupListBox.SelectedIndex;
                if (index == -1)
                    return;
                IList selecteditems = GroupPropertyListBox.SelectedItems;
                if (!(selecteditems.Count > 0))
                    return;
                if (!GeneralUtils.MessageAsk("Are you sure you want to remove selected properties?"))
                    return;

                List<PropData> d2 = new List<PropData>();

                foreach (PropData pd in _CustomizedProps._PropData)
                {
                    bool found = false;
                    foreach (Object o in selecteditems)
                    {
                        if (o.ToString().Equals(pd.ModifiedProperty, StringComparison.OrdinalIgnoreCase))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        d2.Add(pd);
                    }
                }
                _CustomizedProps._PropData = d2;
                EllaVioGV._customProps[index] = _CustomizedProps;
                ListGroupProp();
                _bmodified = true;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Makes the GroupListBox selection the current group. It returns false and leaves
        /// _CustomizedProps as it was when nothing is selected or when the index has no matching
        /// entry in EllaVioGV._customProps; index receives the selection in every case.
        /// </summary>
        bool SetSelectedGroup(ref int index)
        {
            index = GroupListBox.SelectedIndex;
            if (index == -1)
                return false;
            if (index >= EllaVioGV._customProps.Count)
                return false;
            _CustomizedProps = EllaVioGV._customProps[index];
            return true;
        }
        /// <summary>
        /// Refills the group picker with the PropertyList values that contain the filter text,
        /// compared in upper case, and shows all values for a blank filter. E.g. PIPE matches
        /// PipeSpec and LinePipe.
        /// </summary>
        void ApplyFilter(string s)
        {
            AllPropertyListBox.Items.Clear();

            foreach (Topic t in PropertyList)
            {

                if (s.Trim().Length == 0)
                {
                    AllPropertyListBox.Items.Add(t.Value);
                    continue;
                }
                if (t.Value.ToUpper().Contains(s.ToUpper()))
                {
                    AllPropertyListBox.Items.Add(t.Value);
                }

            }
        }

        /// <summary>
        /// Exceptions raised while filtering are caught and ignored.
        /// </summary>
        private void FilterBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            try
            {
                string filter = FilterBox.Text.ToUpper().Trim();
                ApplyFilter(filter);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Renames the selected group in place; ListGroups then shows the new name and reselects
        /// the first group.
        /// </summary>
        private void ModifyGroupButton_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                int index = 0;
                if (!SetSelectedGroup(ref index))
                    return;
                EditOneFieldIFC dlg = new EditOneFieldIFC();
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
        /// Runs after Set, after Cancel and when the window's close box is used. Unsaved group
        /// edits lead to a save prompt, and SaveGroups then writes the file or asks for one.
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
        /// Applies the Plant 3D settings. It writes the standard property file first, then stores
        /// the insulation, transparency and colour values, and finally checks that the chosen
        /// property source has content. Transparency is stored twice, as the percent
        /// (TransparencyValue) and as the combo index (Transparency); GetInsulationSettings reads
        /// back the index. It returns false, and the window stays open, when that check fails.
        /// </summary>
        bool DoPlant()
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

            GeneralUtils.WriteToRegistry("Settings", "TransparencyValue", transparency.ToString());
            GeneralUtils.WriteToRegistry("Settings", "Transparency", TransparencyBox.SelectedIndex.ToString());


            GeneralUtils.WriteToRegistry("Settings", "UsePipeColor", UsePipeColor.IsChecked == true ? "YES" : "NO");
            GeneralUtils.WriteToRegistry("Settings", "R", EllaVioGV.R.ToString());
            GeneralUtils.WriteToRegistry("Settings", "G", EllaVioGV.G.ToString());
            GeneralUtils.WriteToRegistry("Settings", "B", EllaVioGV.B.ToString());
            // Custom mode needs at least one group; without one a message is shown and the method
            // returns before AlwaysUseCustom is written.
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
                // Standard mode needs at least one exported property. Without one the method
                // returns before EllaVioGV.PropertyList is replaced, with AlwaysUseCustom already
                // stored as NO.
                if (ExportedPropertiesList.Count == 0)
                {
                    GeneralUtils.DisplayMessage("There are no properties to export specified. It is either you have selected 'Use Customized Tabs Properties' or you must specify at least one 'Standard Property'.");
                    return false;
                }
                // The Topic references are copied, so EllaVioGV.PropertyList holds the same
                // objects as the exported list.
                EllaVioGV.PropertyList.Clear();
                foreach (Topic t in ExportedPropertiesList)
                {

                    EllaVioGV.PropertyList.Add(t);
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the general options to EllaVioGV and the registry and checks the face limit. It
        /// then runs DoPlant in Plant 3D or stores the AutoCAD property choices, and closes with OK
        /// set. Any exception is shown with its message and the window stays open.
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
                    int num;
                    // Text that fails to parse gives 0, so non-numbers and values of 1 or less all
                    // get the message and the text is reset to GetMaxNumber. E.g. 1 is refused,
                    // while 2 is written under MaxNumFaces, Number.
                    int.TryParse(MaxNumFaces.Text, out num);
                    if (num <= 1)
                    {
                        GeneralUtils.DisplayMessage("Max. number must be greater than 1");
                        MaxNumFaces.Text = GeneralUtils.GetMaxNumber().ToString();
                        return;
                    }
                    GeneralUtils.WriteToRegistry("MaxNumFaces", "Number", MaxNumFaces.Text);
                }
                catch
                {
                    GeneralUtils.DisplayMessage("Invalid number");
                    return;
                }


                if (GeneralUtils.IsAcadPlant())
                {
                    if (!DoPlant())
                        return;
                }
                else
                {
                    // Each AutoCAD property is stored under AcadProp as 1 for checked or 0 for
                    // unchecked, which ListAcadProps reads back. All of them, checked or not, go
                    // into EllaVioGV.PropertyList.
                    EllaVioGV.PropertyList.Clear();
                    int i = 0;
                    foreach (Topic t in PropertyList)
                    {
                        GeneralUtils.WriteToRegistry("AcadProp", t.Name, t.IsChecked ? "1" : "0");
                        EllaVioGV.PropertyList.Add(t);
                        i++;
                    }

                }
                OK = true;
                Close();
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 193" + ex.Message);
            }
        }

        private void ExportedPropertiesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Appends each selected Topic whose Name is not yet exported; the object itself is added,
        /// not a copy. ItemsSource is set to null and back because a List&lt;T&gt; raises no change
        /// notifications, and the ListBox would otherwise keep showing the old items.
        /// </summary>
        private void AddStdPropertyButton_Click(object sender, RoutedEventArgs e)
        {
            IList selecteditems = PropertiesListBox.SelectedItems;
            if (selecteditems.Count > 0)
            {
                foreach (Topic t in selecteditems)
                {
                    bool found = false;
                    foreach (Topic tt in ExportedPropertiesList)
                    {
                        if (t.Name.Equals(tt.Name))
                        {
                            found = true; break;
                        }
                    }
                    if (!found)
                    {
                        ExportedPropertiesList.Add(t);
                    }
                }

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
        /// Removes each selected Topic by reference and rebinds the list. The save and modify
        /// buttons are enabled only while some exported property remains.
        /// </summary>
        private void RemoveStdPropertyButton_Click(object sender, RoutedEventArgs e)
        {
            IList selecteditems = ExportedPropertiesListBox.SelectedItems;
            if (selecteditems.Count > 0)
            {
                foreach (Topic t in selecteditems)
                {
                    ExportedPropertiesList.Remove(t);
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
        /// Rebuilds PropertyListFiltered from PropertyList with the same upper-case substring match
        /// as ApplyFilter and rebinds PropertiesListBox. The binding is dropped first because the
        /// list being cleared is the one the ListBox shows.
        /// </summary>
        void ApplyFilter1(string s)
        {
            PropertiesListBox.ItemsSource = null;
            PropertyListFiltered.Clear();
            foreach (Topic t in PropertyList)
            {
                if (s.Trim().Length == 0)
                {
                    PropertyListFiltered.Add(t);
                    continue;
                }
                if (t.Value.ToUpper().Contains(s.ToUpper()))
                {
                    PropertyListFiltered.Add(t);
                }
            }
            PropertiesListBox.ItemsSource = PropertyListFiltered;
        }
        private void FilterBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string filter = FilterBox1.Text.ToUpper().Trim();
                ApplyFilter1(filter);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the exported list to its current file, or asks for a path when that file does not
        /// exist.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            SaveProps(false);
        }

        /// <summary>
        /// Always asks for a new path, but only when there is something to save.
        /// </summary>
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            if (ExportedPropertiesList.Count > 0)
            {
                SaveProps(true);
                return;
            }
            GeneralUtils.DisplayMessage("No data to save!");
        }

        /// <summary>
        /// Reads the piping properties of one entity and adds a Topic for each name not yet seen in
        /// this scan. A PropsCol entry of the form Name=1 keeps the name as the label, while
        /// Name=Label uses the text after the equals sign; e.g. Size=Nominal Size gives Name Size
        /// and Value Nominal Size. Names with no two-part entry in PropsCol fall back to the name
        /// itself.
        /// </summary>
        void SetPlantProp(Entity acEnt, DataLinksManager dbm, List<string> PropsCol)
        {
            List<KeyValuePair<string, string>> PropList = new List<KeyValuePair<string, string>>();
            GeneralUtils.GetPipingProperties(acEnt.ObjectId, dbm, ref PropList);

            foreach (KeyValuePair<string, string> kvp in PropList)
            {
                // HashSet.Add returns false for a name already seen, which skips it even when it
                // comes from another entity or from an xref.
                if (PLNTPropNames.Add(kvp.Key))
                {
                    bool bfound = false;
                    foreach (string s in PropsCol)
                    {
                        string[] keyValuePairs = s.Split('=');
                        if (keyValuePairs.Length == 2)
                        {
                            if (keyValuePairs[0].Equals(kvp.Key))
                            {
                                Topic t = new Topic();
                                t.IsChecked = true;
                                if (keyValuePairs[1].Equals("1"))
                                {
                                    t.Name = kvp.Key;
                                    t.Value = kvp.Key;
                                }
                                else
                                {
                                    t.Name = kvp.Key;
                                    t.Value = keyValuePairs[1];
                                }
                                PropertyList.Add(t);
                                PropertyListFiltered.Add(t);
                                bfound = true;
                                break;
                            }
                        }
                    }
                    if (!bfound)
                    {
                        Topic t = new Topic();
                        t.IsChecked = true;
                        t.Name = kvp.Key;
                        t.Value = kvp.Key;
                        PropertyList.Add(t);
                        PropertyListFiltered.Add(t);
                    }
                }
            }
        }
        /// <summary>
        /// Routes one selected object to SetPlantProp. A block reference to an external drawing is
        /// followed into that drawing's model space, where nested block references go to
        /// AddFromXref and other entities are read directly. An exception there is caught and the
        /// rest of that xref is skipped. Other block references and plain entities are read as they
        /// are.
        /// </summary>
        void SetSelectionData(Transaction acTrans, DataLinksManager dbm, ObjectId id, bool noxref, List<string> PropsCol)
        {
            Entity acEnt;
            // Open the selected object for read
            acEnt = acTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;

            if (acEnt != null)
            {
                if (id.ObjectClass.Name == RXObject.GetClass(typeof(BlockReference)).Name)
                {
                    BlockReference br = acEnt as BlockReference;

                    // The block's definition tells whether the reference points to an external
                    // drawing.
                    BlockTableRecord btr = acTrans.GetObject(br.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                    string PathName = btr.PathName;
                    if (btr.IsFromExternalReference)
                    {
                        try
                        {
                            // The xref graph maps this block table record to its node, whose
                            // Database holds the referenced drawing.
                            XrefGraph _xrefGraph = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.GetHostDwgXrefGraph(true);

                            String _hostDrawingPath = _xrefGraph.HostDrawing.Database.Filename;
                            XrefGraphNode _xrefGraphNode = _xrefGraph.GetXrefNode(btr.ObjectId);
                            PathName = _xrefGraphNode.Database.Filename;
                            Database _xreffedDatabase = _xrefGraphNode.Database;
                            // Objects in the referenced database are opened through a transaction
                            // of that database, not through the host transaction passed in.
                            using (Transaction acTr = _xreffedDatabase.TransactionManager.StartTransaction())
                            {
                                BlockTable acBlkTbl;
                                acBlkTbl = acTr.GetObject(_xreffedDatabase.BlockTableId,
                                                             OpenMode.ForRead) as BlockTable;
                                BlockTableRecord acModelSpace = acTr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                             OpenMode.ForRead) as BlockTableRecord;
                                foreach (ObjectId acObjId in acModelSpace)
                                {
                                    if (acObjId.IsErased || acObjId.IsEffectivelyErased)
                                        continue;

                                    Entity acEnt1;

                                    // Open the selected object for read
                                    acEnt1 = acTr.GetObject(acObjId, OpenMode.ForRead, false, true) as Entity;
                                    if (acObjId.ObjectClass.Name == RXObject.GetClass(typeof(BlockReference)).Name)
                                    {
                                        BlockReference br1 = acEnt1 as BlockReference;

                                        BlockTableRecord btr1 = acTr.GetObject(br1.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                                        AddFromXref(acTr, dbm, br1, btr1, PropsCol);
                                    }

                                    else

                                    {
                                        SetPlantProp(acEnt1, dbm, PropsCol);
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

                        // A local block reference is read as the reference entity itself, without
                        // looking into its definition.
                        SetPlantProp(acEnt, dbm, PropsCol);
                        return;
                    }
                }
                else
                {
                    SetPlantProp(acEnt, dbm, PropsCol);
                 
                }
            }

        }
        /// <summary>
        /// Scans every object in the current drawing for piping properties to fill PropertyList. It
        /// needs a DataLinksManager and returns without output when there is none. The Name=Label
        /// catalogue is loaded once and handed to SetPlantProp for each object. Any exception ends
        /// the scan, keeping whatever was collected so far.
        /// </summary>
        void SetActualPrperties()
        {
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database hostDb = mdiActiveDocument.Database;
                DataLinksManager dbm = null;
                GeneralUtils.SetDataLink(ref dbm);
                if (dbm == null)
                    return;
                List<string> Props = new List<string>();
                GeneralUtils.SetAllProps(ref Props);
                using (Transaction acTr = hostDb.TransactionManager.StartTransaction())
                {

                    PromptSelectionResult acSSPrompt = mdiActiveDocument.Editor.SelectAll();

                    if (acSSPrompt.Status == PromptStatus.OK)
                    {
                        SelectionSet acSSet = acSSPrompt.Value;

                        // The meter range is the full selection count, taken before any object is
                        // filtered out.
                        GeneralUtils.acedSetStatusBarProgressMeter(EllaVioGV.Translate("Getting ") + acSSet.Count.ToString() + EllaVioGV.Translate(" Entities"), 0, acSSet.Count);
                        {
                            int i = 0;
                            foreach (SelectedObject acSSObj in acSSet)
                            {
                                if (acSSObj == null)
                                    continue;



                                if (acSSObj.ObjectId.IsErased)
                                {
                                    continue;
                                }
                                if (acSSObj.ObjectId.IsEffectivelyErased)
                                {
                                    continue;
                                }

                                GeneralUtils.acedSetStatusBarProgressMeterPos(i++);

                                Entity Acent;
                                Acent = acTr.GetObject(acSSObj.ObjectId, OpenMode.ForRead, false, true) as Entity;
                                // Point objects are skipped before any property lookup.
                                if (Acent is Autodesk.AutoCAD.DatabaseServices.DBPoint)
                                {
                                    continue;
                                }
                                SetSelectionData(acTr, dbm, acSSObj.ObjectId, false, Props);


                            }
                            GeneralUtils.acedRestoreStatusBar();
                        }
                    }
                }
            }
            catch (System.Exception )
            {


            }
        }


        /// <summary>
        /// Rebuilds PropertyList and PropertyListFiltered from the standard catalogue returned by
        /// SetAllProps, parsing each Name=1 or Name=Label line as SetPlantProp does. Lines without
        /// exactly one equals sign are dropped. Both lists are sorted by Name and the header shows
        /// the count. Outside Plant 3D the lists are only cleared and the header shows 0.
        /// </summary>
        void ListStandardProps()
        {


            PropertyList.Clear();
            PropertyListFiltered.Clear();

            if (GeneralUtils.IsAcadPlant())
            {
                List<string> props = new List<string>();
                GeneralUtils.SetAllProps(ref props);
                foreach (string t in props)
                {
                    Topic st = new Topic();
                    string[] keyValuePairs = t.Split('=');
                    if (keyValuePairs.Length == 2)
                    {
                        string key = keyValuePairs[1];


                        Topic mt = new Topic();
                        mt.IsChecked = true;
                        if (key.Equals("1"))
                        {
                            mt.Name = keyValuePairs[0];
                            mt.Value = keyValuePairs[0];
                        }
                        else
                        {
                            mt.Name = keyValuePairs[0];
                            mt.Value = keyValuePairs[1];
                        }
                        PropertyList.Add(mt);
                        PropertyListFiltered.Add(mt);
                    }
                }

                PropertyList = PropertyList.OrderBy(n => n.Name).ToList();
                PropertyListFiltered = PropertyListFiltered.OrderBy(n => n.Name).ToList();
                PropertiesListBox.ItemsSource = null;
                PropertiesListBox.ItemsSource = PropertyListFiltered;
            }
            AllStandardPropertiesGroup.Header = EllaVioGV.Translate("All Standard Properties [" + PropertyListFiltered.Count.ToString() + "]");


        }

        /// <summary>
        /// Loads the saved standard properties and their file path through
        /// SetSavedStandardProperties, sorts them by Name and shows them. The save and modify
        /// buttons are enabled only when some were found.
        /// </summary>
        void ListExportedProps()
        {
            ExportedPropertiesList.Clear();
            GeneralUtils.SetSavedStandardProperties(ref sFullPath, ref ExportedPropertiesList);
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
        /// Switches the pickers back to the standard catalogue once the window is built; during
        /// construction the guard skips it because the lists are already filled.
        /// </summary>
        private void ListStandardRadio_Checked(object sender, RoutedEventArgs e)
        {
            if (!_bIntialized)
                return;
            EllaVioGV.bUseActualProperties = false;
            ListStandardProps();
            SetStandardGroupPropertyList();


        }

        /// <summary>
        /// Sorts both property lists by Name and fills the group picker with every value, without
        /// applying FilterBox. The standard picker is then rebound, because the sort creates new
        /// list objects.
        /// </summary>
        void SetStandardGroupPropertyList()
        {
            AllPropertyListBox.Items.Clear();

            PropertyList = PropertyList.OrderBy(n => n.Name).ToList();
            PropertyListFiltered = PropertyListFiltered.OrderBy(n => n.Name).ToList();
            foreach (Topic t in PropertyList)
            {
                AllPropertyListBox.Items.Add(t.Value);
            }

            PropertiesListBox.ItemsSource = null;
            PropertiesListBox.ItemsSource = PropertyListFiltered;
        }
        /// <summary>
        /// Replaces the picker contents with the properties found in the current drawing.
        /// PLNTPropNames is cleared so the scan can add names again, and both lists are emptied
        /// because SetPlantProp only appends.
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
        /// Shows the standard property panel in place of the group panel; the choice is written to
        /// the registry only when Set is pressed.
        /// </summary>
        private void UseStandard_Checked(object sender, RoutedEventArgs e)
        {
            StandardTab.Visibility = Visibility.Visible;
            CustomTap.Visibility = Visibility.Hidden;


        }

        /// <summary>
        /// Shows the group panel in place of the standard panel; DoPlant reads this radio button
        /// when Set is pressed.
        /// </summary>
        private void AlwaysUseCustom_Checked(object sender, RoutedEventArgs e)
        {
            StandardTab.Visibility = Visibility.Hidden;
            CustomTap.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Clears the group list and loads groups from the file through GeneralUtils.SetGroups;
        /// only on success are the groups relisted. The label shows _filename rather than FileName,
        /// so OpenGroupButton_Click assigns _filename before the call.
        /// </summary>
        void SetGroups(string FileName, bool shoemessage)
        {
            GroupListBox.Items.Clear();
            if (GeneralUtils.SetGroups(FileName, shoemessage))
            {
                ListGroups();
                FilePathLabel1.Text = _filename;

            }

        }

        /// <summary>
        /// Loads a group file chosen by the user and stores its path under
        /// UseCustomizedPropFilePath, which SetPlantOptions reads when the window next opens.
        /// </summary>
        private void OpenGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();

                openFileDialog.Filter = "Custom Property File(*.iftp) | *.iftp";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == true)
                {
                    _filename = openFileDialog.FileName;
                    SetGroups(openFileDialog.FileName, true);
                    GeneralUtils.WriteToRegistry("Settings", "UseCustomizedPropFilePath", _filename);
                    FilePathLabel1.Text = _filename;
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Serializes the whole group list to _filename as XML, overwriting any existing file. The
        /// standard file uses the same List&lt;CustomizedProps&gt; shape with a single group.
        /// </summary>
        void SaveGroupsToXML()
        {
            var serializer = new XmlSerializer(EllaVioGV._customProps.GetType());
            var writer = new StreamWriter(_filename);
            serializer.Serialize(writer, EllaVioGV._customProps);
            writer.Close();
        }
        /// <summary>
        /// Asks for an .iftp path, writes the groups there, reports the save, records the path for
        /// the next session and clears the modified flag. Cancelling changes nothing.
        /// </summary>
        void ShowSaveAs()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "Custom Property File (*.iftp)|*.iftp";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == true)
            {
                _filename = saveFileDialog.FileName;
                SaveGroupsToXML();
                GeneralUtils.DisplayMessage("File: " + saveFileDialog.FileName + " has been saved");
                GeneralUtils.WriteToRegistry("Settings", "UseCustomizedPropFilePath", saveFileDialog.FileName);
                _bmodified = false;
            }

        }
        /// <summary>
        /// With groups present, saveas or a missing file leads to the dialog; otherwise the current
        /// file is overwritten. With no groups left, the current file is deleted and any error is
        /// ignored, so no stale groups remain on disk.
        /// </summary>
        void SaveGroups(bool saveas)
        {
            if (EllaVioGV._customProps.Count > 0)
            {
                if (saveas)
                {
                    ShowSaveAs();
                    return;
                }
                if (File.Exists(_filename))
                {
                    SaveGroupsToXML();
                    GeneralUtils.DisplayMessage("File: " + _filename + " has been saved");
                    _bmodified = false;
                    return;
                }
                else
                {
                    ShowSaveAs();
                    return;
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
        /// Asks for an .ifsp path, writes the standard list there and records it as
        /// PropertyFileLocation; returns false when the user cancels.
        /// </summary>
        bool SaveByDialog()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "Property File (*.ifsp)|*.ifsp";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == true)
            {
                sFullPath = saveFileDialog.FileName;
                SaveToXML();

                GeneralUtils.WriteToRegistry("Settings", "PropertyFileLocation", sFullPath);
                GeneralUtils.DisplayMessage("File: " + saveFileDialog.FileName + " has been saved");
                FilePathLabel.Text = sFullPath;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Writes the standard list. bshow always asks for a path, an existing file is overwritten
        /// without a message, and a missing file falls back to the dialog.
        /// </summary>
        bool SaveProps(bool bshow)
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

        void SaveToXML()
        {
            // Write all currently established properties to an external file.
            var strList = new List<CustomizedProps>();
            // EllaVioGV.PropertyList is refreshed from ExportedPropertiesList first, so saving
            // also applies the list to the export.
            EllaVioGV.PropertyList.Clear();


            foreach (Topic t in ExportedPropertiesList)
            {

                EllaVioGV.PropertyList.Add(t);
            }



            // The list is stored as one group named Standard, each entry keeping the Topic Name as
            // Property and its shown label as ModifiedProperty.
            CustomizedProps c1 = new CustomizedProps();
            c1.Name = "Standard";
            foreach (Topic t in EllaVioGV.PropertyList)
            {
                var pd = new PropData();
                pd.Property = t.Name;
                pd.ModifiedProperty = t.Value;
                c1._PropData.Add(pd);
            }
            strList.Add(c1);
            var serializer = new XmlSerializer(strList.GetType());
            var writer = new StreamWriter(sFullPath);
            serializer.Serialize(writer, strList);
            writer.Close();
        }

        /// <summary>
        /// Replaces the exported list with the properties that SetSTDProps reads from a chosen
        /// .ifsp file, sorted by Name, and copies them into EllaVioGV.PropertyList at once.
        /// Exceptions are caught and ignored.
        /// </summary>
        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Property File(*.ifsp) | *.ifsp";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == true)
                {
                    sFullPath = openFileDialog.FileName;

                    ExportedPropertiesListBox.ItemsSource = null;
                    ExportedPropertiesList.Clear();
                    GeneralUtils.SetSTDProps(sFullPath, ref ExportedPropertiesList);
                    ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Name).ToList();
                    ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;
                    EllaVioGV.PropertyList.Clear();
                    foreach (Topic t in ExportedPropertiesList)
                    {

                        EllaVioGV.PropertyList.Add(t);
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
        /// Adds each selected label to the current group unless PropertyExists reports the Name of
        /// a Topic with that Value present. Each label is paired with the Name of the PropertyList
        /// Topic whose Value equals it, and a label with no matching Topic adds nothing. The group
        /// is then sorted by label and written back at the selected index.
        /// </summary>
        private void AddPropButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int index = 0;
                index = GroupListBox.SelectedIndex;
                if (index == -1)
                    return;
                if (AllPropertyListBox.SelectedIndex < 0)
                    return;

                foreach (Object o in AllPropertyListBox.SelectedItems)
                {
                    if (PropertyList.Any(t => o.ToString().Equals(t.Value.ToString()) && PropertyExists(t.Name.ToString())))
                        continue;
                    PropData pd = new PropData();
                    pd.ModifiedProperty = o.ToString();
                    foreach (Topic t in PropertyList)
                    {
                        if (o.ToString().Equals(t.Value.ToString()))
                        {
                            pd.Property = t.Name.ToString();
                            _CustomizedProps._PropData.Add(pd);
                            _bmodified = true;
                        }
                    }
                }
                _CustomizedProps._PropData = _CustomizedProps._PropData.OrderBy(p => p.ModifiedProperty).ToList();
                EllaVioGV._customProps[index] = _CustomizedProps;
                ListGroupProp();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Renames the export label of one group entry chosen by its position in
        /// GroupPropertyListBox; Property keeps the original name, so only the exported heading
        /// changes.
        /// </summary>
        private void ModifyCustomPropButton_Click(object sender, RoutedEventArgs e)
        {
            int index = GroupPropertyListBox.SelectedIndex;
            if (index < 0)
                return;
            if (_CustomizedProps._PropData.Count <= index)
                return;
            string A = _CustomizedProps._PropData[index].ModifiedProperty;

            EditOneFieldIFC dlg = new EditOneFieldIFC();
            dlg.DlgTitle = "Modify Property";
            dlg.DlgLabel = "New Name";
            dlg.Value = A;
            dlg.ShowDialog();

            if (dlg.OK)
            {
                _CustomizedProps._PropData[index].ModifiedProperty = dlg.Value;
                _bmodified = true;
                ListGroupProp();
            }
        }

        /// <summary>
        /// Renames the label of the selected exported property. The Topic is edited in place, so
        /// when it came from the left list that list shows the new label too. The list is then
        /// re-sorted by Name, which the edit does not change, and rebound.
        /// </summary>
        private void ModifyPropButton_Click(object sender, RoutedEventArgs e)
        {
            int index = 0;
            index = ExportedPropertiesListBox.SelectedIndex;

            if (index < 0)
                return;
            if (ExportedPropertiesList.Count <= index)
                return;
            string A = ExportedPropertiesList[index].Value;

            EditOneFieldIFC dlg = new EditOneFieldIFC();
            dlg.DlgTitle = "Modify Property";
            dlg.DlgLabel = "New Name";
            dlg.Value = A;
            dlg.ShowDialog();

            if (dlg.OK)
            {
                ExportedPropertiesList[index].Value = dlg.Value;
                ExportedPropertiesList = ExportedPropertiesList.OrderBy(n => n.Name).ToList();
                ExportedPropertiesListBox.ItemsSource = null;
                ExportedPropertiesListBox.ItemsSource = ExportedPropertiesList;
                _bmodified = true;
            }
        }

        /// <summary>
        /// Fills the AutoCAD property list from GeneralUtils.ListAcadProps, keeping the first Topic
        /// for each Name. Each entry starts checked and is unchecked only when the registry holds a
        /// value other than 1 under AcadProp, so a property never saved before appears checked.
        /// Errors are shown with their message.
        /// </summary>
        void ListAcadProps()
        {
            try
            {
                PropertyList.Clear();
                List<Topic> tmp = new List<Topic>();

                GeneralUtils.ListAcadProps(ref tmp);
                HashSet<string> hset = new HashSet<string>();

                foreach (Topic t in tmp)
                {
                    if (hset.Add(t.Name))
                    {
                        t.IsChecked = true;
                        string sval = "";
                        if (GeneralUtils.ReadFromRegistry("AcadProp", t.Name, ref sval))
                        {
                            if (!sval.Equals("1"))
                            {
                                t.IsChecked = false;
                            }
                        }


                        PropertyList.Add(t);
                    }
                }
                XDATAListView.ItemsSource = null;
                XDATAListView.ItemsSource = PropertyList;
            }
            catch (System.Exception ex)
            {
                GeneralUtils.DisplayMessage("Error IFCout : 192" + ex.Message);

            }
        }
    }
}
