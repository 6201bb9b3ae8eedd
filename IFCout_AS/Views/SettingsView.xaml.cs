/*
 * Edits the export options for properties. Two modes are offered: a tree of standard properties,
 * which OK writes as XML to EllaVioGV.sFullPath, or user-defined tabs, each a list of PropData,
 * held in EllaVioGV._customProps and saved to .ifcp files. The constructor reads the mode and the
 * last tab-file path from the registry, loads that file, and parses the standard property list;
 * Window_Loaded then labels and binds the tree. Selecting a tab in GroupListBox points
 * _CustomizedProps at the matching _customProps entry, and the property handlers work through that
 * reference. GroupListBox rows are kept in the same order as _customProps, so a list index doubles
 * as a list position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using System.Xml.Serialization;

using Microsoft.Win32;

using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using EllaVio.Models;
using ExportedPropertyMode = EllaVio.HelperClasses.ExportedPropertyMode;

namespace IFCout_AS.Views
{
    public partial class SettingsView : Window
    {
        /// <summary>
        /// The tab being edited. SetSelectedGroup and AddGroupButton_Click set it, and the property
        /// handlers assume it is the tab selected in GroupListBox.
        /// </summary>
        private CustomizedProps _CustomizedProps;
        /// <summary>
        /// The tree node from the last selection; DeleteButton_Click matches on its Name and
        /// ParentName.
        /// </summary>
        private TreeViewModel _selectedItem;
        /// <summary>
        /// Set by removing a tab or removing properties, and cleared by SaveFile; while it is true,
        /// Window_Closing saves the tabs.
        /// </summary>
        private bool _bModified = false;
        /// <summary>
        /// Built in the constructor from EllaVioGV.allProps; it is the source list that
        /// AddButton_Click_1 copies from.
        /// </summary>
        private List<PropData> _AllStandardProps { get; set; } = new List<PropData>();

        public bool OK { get; set; }

        List<Topic> PropertyList = new List<Topic>();

        /// <summary>
        /// Path of the current .ifcp file. It is empty until it comes from the registry, an Open or
        /// a Save As; File.Exists("") is false, so an empty name sends a plain Save to the Save As
        /// dialog.
        /// </summary>
        private string _filename = "";

        public SettingsView()
        {
            InitializeComponent();

            Icon = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.ifcout.png");

            Title = "[IFCout] " + EllaVioGV.Translate("Export Options");

            OKButton.Content = EllaVioGV.Translate("OK");
            CancelButton.Content = EllaVioGV.Translate("Cancel");
            AddButton.Content = EllaVioGV.Translate("Add") + ">>";
            RemoveButton.Content = "<<" + EllaVioGV.Translate("Remove");

            StandardPropertiesGroup.Header = EllaVioGV.Translate("Standard Properties");
            CustomizedTabsGroup.Header = EllaVioGV.Translate("Customized Tabs");

            UseCustomizedPropCheck.Content = EllaVioGV.Translate("Use Customized Tabs");

            AddButton.ToolTip = EllaVioGV.Translate("Add property from Standard Proprties list to the selected group");

            AddGroupButton.Content = EllaVioGV.Translate("Add");
            AddGroupButton.ToolTip = EllaVioGV.Translate("Add new Tab");

            ModifyGroupButton.Content = EllaVioGV.Translate("Modify");
            ModifyGroupButton.ToolTip = EllaVioGV.Translate("Modify selected Tab");

            RemoveGroupButton.Content = EllaVioGV.Translate("Remove");
            RemoveGroupButton.ToolTip = EllaVioGV.Translate("Remove selected Tab");

            OpenGroupButton.Content = EllaVioGV.Translate("Open");
            OpenGroupButton.ToolTip = EllaVioGV.Translate("Open previously saved Tabs file");

            SaveGroupButton.Content = EllaVioGV.Translate("Save");
            SaveGroupButton.ToolTip = EllaVioGV.Translate("Save current Tabs");

            SaveAsGroupButton.Content = EllaVioGV.Translate("SaveAs...");
            SaveAsGroupButton.ToolTip = EllaVioGV.Translate("Save current Tabs to a file file");

            // These stay disabled until GroupListBox_SelectionChanged sees a valid tab, and
            // nothing in this window disables them again.
            ModifyGroupButton.IsEnabled = false;
            RemoveGroupButton.IsEnabled = false;
            SaveGroupButton.IsEnabled = false;
            SaveAsGroupButton.IsEnabled = false;

            string st = "";
            // A missing value, or any text other than exactly "YES" (case-sensitive), leaves the
            // window in standard-property mode.
            if (GeneralUtils.ReadFromRegistry("Settings", "UseCustomizedProp", ref st))
            {
                if (st.Equals("YES"))
                {
                    EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Tabbed;
                    UseCustomizedPropCheck.IsChecked = true;
                }
                else
                {
                    StandardPropCheck.IsChecked = true;
                }
            }
            else
            {
                StandardPropCheck.IsChecked = true;
            }

            st = "";

            if(GeneralUtils.ReadFromRegistry("Settings", "CustomizedPropFilePath", ref st))
            {
                // The false reaches GeneralUtils.SetGroups as shoemessage; OpenGroupButton_Click
                // passes true. The path is kept in _filename even if loading fails, so a later
                // Save targets the same file.
                SetGroups(st, false);

                _filename = st;

                FileLocation.Text = _filename;
                
            }

            GeneralUtils.SetStandardProps();

            foreach( var s in EllaVioGV.allProps )
            {
                // Only entries with exactly one '=' are used. For example, "Name = Label" gives
                // Property "Name" and ModifiedProperty "Label", while "a=b=c" splits into three
                // parts and is skipped.
                var s_items = s.Split('=');
                if (s_items.Length == 2)
                {
                    PropData pd = new PropData();
                    pd.Property = s_items[0].Trim();
                    pd.ModifiedProperty = s_items[1].Trim();
                    _AllStandardProps.Add(pd);
                    
                }
               
               
            }


            // Clearing ItemsSource first makes the list box re-read the collection even when the
            // same instance is assigned again.
            StandardPropertyListBox.ItemsSource = null;
            StandardPropertyListBox.ItemsSource = _AllStandardProps;
        }

        /// <summary>
        /// Empties the tab list before loading, so a failed load leaves no stale names on screen.
        /// ListGroups runs only when GeneralUtils.SetGroups returns true.
        /// </summary>
        private void SetGroups( string FileName, Boolean shoemessage )
        {
            GroupListBox.Items.Clear();

            if(GeneralUtils.SetGroups(FileName, shoemessage))
            {
                ListGroups();
               
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
          
            // Walks two levels below _treeModels[0], which must exist. Each leaf with a MapName
            // gets the map name appended, so "Height" with MapName "H" becomes "Height   [H]".
            GeneralUtils.SetInitialProp();

            foreach ( var t in EllaVioGV._treeModels[0].Children)
            {
                if (t.Children.Count > 0)
                {

                    foreach ( var p in t.Children)
                    {
                        if(p.MapName.Length > 0)
                        {
                            var s = p.Name;

                            // Names that already hold both brackets are left alone, so running
                            // Loaded again does not append the suffix a second time.
                            if (s.Contains("[") && s.Contains("]"))
                            {

                            }
                            else
                            {
                                p.Name = s + "   [" + p.MapName + "]";
                            }

                           
                        }

                    }
                }
            }

            PropertyTreeCtrl.ItemsSource = EllaVioGV._treeModels;

           

        }

        /// <summary>
        /// The tree is written to EllaVioGV.sFullPath. The window closes only if the write
        /// succeeds; on error it stays open and shows the message.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The serializer is built from the runtime type of _treeModels; the same file is
                // presumably read back with a matching type.
                XmlSerializer objSerialiser = new XmlSerializer(EllaVioGV._treeModels.GetType());
                StreamWriter objFileStream = new StreamWriter(EllaVioGV.sFullPath);
                objSerialiser.Serialize(objFileStream, EllaVioGV._treeModels);
                objFileStream.Close();

                Close();
            }
            catch(Exception e1)
            {
                GeneralUtils.DisplayMessage("Error IFCout: 223" + e1.Message);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            OK = false;
            Close();
        }

        private void PropertyTreeCtrl_Selected(object sender, RoutedEventArgs e)
        {
            var tree = sender as TreeView;
            // Only nodes with no children can receive a standard property, so Add is enabled just
            // for leaves.
            _selectedItem = tree.SelectedItem as TreeViewModel;


            AddButton.IsEnabled = false;

            if (_selectedItem.Children.Count <= 0)
            {
                AddButton.IsEnabled = true;

            }

        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedItem != null)
            {
                // Only second-level nodes that have children are searched, and the loop stops at
                // the first one whose Name equals the selection's ParentName.
                foreach (var t in EllaVioGV._treeModels[0].Children)
                {
                    if (t.Children.Count > 0)
                    {
                        if (_selectedItem.ParentName.Equals(t.Name))
                        {
                            List<TreeViewModel> p = new List<TreeViewModel>();

                            // The children are rebuilt without every node whose Name equals the
                            // selected one, so all entries sharing that name are removed together.
                            foreach (var d in t.Children)
                            {
                                if (!d.Name.Equals(_selectedItem.Name))
                                {
                                    p.Add(d);
                                }


                            }

                            t.Children = p;

                            // Children is now a new list, so the tree is unbound and rebound to
                            // redraw it.
                            PropertyTreeCtrl.ItemsSource = null;

                            PropertyTreeCtrl.ItemsSource = EllaVioGV._treeModels;

                            break;

                        }


                    }

                }
            }
        }

        //customized property tab

        private void AddGroupButton_Click(object sender, RoutedEventArgs e)
        {
            EditOneFieldIFC etf = new EditOneFieldIFC();
            etf.DlgTitle = "Add New Tab";
            etf.LabelName.Text = "Tab Name";
            // The default name follows the current count; with two tabs present it is "Tab-3".
            etf.Value = "Tab-" + (EllaVioGV._customProps.Count + 1).ToString();
            etf.ShowDialog();

            if (etf.OK)
            {
                _CustomizedProps = new CustomizedProps();
                _CustomizedProps.Name = etf.Value;
                EllaVioGV._customProps.Add(_CustomizedProps);
                // The new tab is added at the end, but ListGroups selects the first tab, and that
                // selection resets _CustomizedProps.
                ListGroups();
            }
        }

        /// <summary>
        /// Turns the GroupListBox selection into an index into _customProps and points
        /// _CustomizedProps at that entry. It returns false when nothing is selected or the index
        /// is past the end, and every caller stops on false.
        /// </summary>
        private Boolean SetSelectedGroup(ref int index)
        {
            index = GroupListBox.SelectedIndex;
            if (index == -1)
                return false;

            if( index >= EllaVioGV._customProps.Count)
            {
                return false;
            }

            _CustomizedProps = EllaVioGV._customProps[index];

            return true;
        }

        private void ModifyGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var nindex = 0;
                if (!SetSelectedGroup(ref nindex))
                    return;

                EditOneFieldIFC etf = new EditOneFieldIFC();
                etf.DlgTitle = "Modify Tab";

                etf.LabelName.Text = "New Name";
                etf.Value = _CustomizedProps.Name;

                etf.ShowDialog();

                if (etf.OK)
                {
                    _CustomizedProps.Name = etf.Value;

                    // The renamed entry is stored back at the same index. ListGroups then rebuilds
                    // the names and selects the first tab.
                    EllaVioGV._customProps[nindex] = _CustomizedProps;

                    ListGroups();

                }
            }
            catch
            {

            }
        }

        private void RemoveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var nindex = 0;
                if (!SetSelectedGroup(ref nindex))
                    return;

                if (!GeneralUtils.MessageAsk("Are you sure you want to remove selected tab?"))
                    return;

                // The list is rebuilt without position nindex and replaces the global list, which
                // keeps the remaining tabs in their order.
                List<CustomizedProps> _cp = new List<CustomizedProps>();
                for( int k = 0; k < EllaVioGV._customProps.Count; k ++ )
                {
                    if (k != nindex)
                        _cp.Add(EllaVioGV._customProps[k]);
                }

                EllaVioGV._customProps = _cp;

                ListGroups();

                // Marks the change, so closing the window saves it or, once no tabs remain,
                // deletes the file.
                _bModified = true;
            }
            catch
            {

            }
        }

        private void OpenGroupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PropertyList.Clear();

                OpenFileDialog dlgOpen = new OpenFileDialog();
                dlgOpen.Filter = "Custom Property File(*.ifcp) | *.ifcp";
                dlgOpen.FilterIndex = 2;
                dlgOpen.RestoreDirectory = true;

                if (dlgOpen.ShowDialog() == true)
                {
                    // The path is kept and written to the registry even if the load reports
                    // failure; the constructor reloads it on the next open.
                    _filename = dlgOpen.FileName;

                    SetGroups(dlgOpen.FileName, true);

                    FileLocation.Text = dlgOpen.FileName;

                    GeneralUtils.WriteToRegistry("Settings", "CustomizedPropFilePath", _filename);

                }
            }
            catch
            {

            }
        }

        private void SaveFile()
        {
            
            var ct = _filename;

            // Overwrites _filename with the whole tab list. This method has no catch, so an I/O
            // error reaches the caller, and in that case _bModified stays set.
            XmlSerializer serializer = new XmlSerializer(typeof(List<CustomizedProps>));
            StreamWriter writer = new StreamWriter(ct);

            serializer.Serialize(writer, EllaVioGV._customProps);

            writer.Close();

            _bModified = false;
        }

        private void SaveGroups( Boolean saveas)
        {

            // With tabs present, Save As always prompts, and a plain Save overwrites only a file
            // that already exists. Otherwise it falls back to the dialog.
            if ( EllaVioGV._customProps.Count > 0 )
            {
                if ( saveas )
                {
                    ShowSaveAs();
                    return;
                }
                if ( File.Exists( _filename ) )
                {
                    SaveFile();

                    GeneralUtils.DisplayMessage("File: " + _filename + " has been saved");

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
                 // With no tabs left, the previous file is deleted and any error is ignored;
                 // _bModified is not cleared on this path.
                 if ( File.Exists( _filename ) )
                     try
                     {
                         File.Delete( _filename );
                     }
                     catch
                     {
                     }

             }
            
        }

        private void SaveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            SaveGroups( false );

        }

        private void ShowSaveAs()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "Custom Property File (*.ifcp)|*.ifcp";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == true)
            {

                // Cancelling the dialog changes nothing, including _bModified. On confirm, the
                // chosen path becomes the current file and the registry default.
                _filename = saveFileDialog.FileName;

                SaveFile();

                GeneralUtils.DisplayMessage("File: " + saveFileDialog.FileName + " has been saved");

                GeneralUtils.WriteToRegistry("Settings", "CustomizedPropFilePath", saveFileDialog.FileName);

            }
        }

        private void SaveAsGroupButton_Click(object sender, RoutedEventArgs e)
        {
            SaveGroups( true );

        }

        private void GroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var nindex = 0;
            if (!SetSelectedGroup(ref nindex))
                return;

            // The buttons are enabled only after SetSelectedGroup confirms the index; the tab's
            // properties are then shown.
            ModifyGroupButton.IsEnabled = true;
            RemoveGroupButton.IsEnabled = true;
            SaveGroupButton.IsEnabled = true;
            SaveAsGroupButton.IsEnabled = true;
            ListGroupProp();

        }

        /// <summary>
        /// Checks the current tab only, and matches Property exactly (case-sensitive). With no tab
        /// yet it reports false.
        /// </summary>
        private Boolean PropertyExists (string s1)
        {
            if (_CustomizedProps == null)
                return false;

            foreach( var p in _CustomizedProps._PropData )
            {
                if (p.Property.Equals(s1))
                    return true;
            }

            return false;
        }

        private void GroupPropertyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void RemovePropButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int iprop = 0;
                // Unlike the other handlers, this one reads the index directly and relies on
                // _CustomizedProps already being that tab through the selection handler.
                iprop = GroupListBox.SelectedIndex;
                if (iprop == -1)
                    return;

                var index = GroupPropertyListBox.SelectedIndex;
                if (index < 0)
                    return;

                if (!GeneralUtils.MessageAsk("Are you sure you want to remove selected property?"))
                    return;

                // The selected row's ToString text is compared with each Property ignoring case,
                // and every match is dropped, not just the selected row.
                var s1 = GroupPropertyListBox.Items[index].ToString();

                List<PropData> _pd = new List<PropData>();

                foreach (var s in _CustomizedProps._PropData)
                {
                    if (!s1.Equals(s.Property, StringComparison.OrdinalIgnoreCase))
                    {
                        _pd.Add(s);
                    }
                }

                _CustomizedProps._PropData = _pd;

                EllaVioGV._customProps[iprop] = _CustomizedProps;
                ListGroupProp();
            }
            catch
            {

            }
        }

        private void AddButton_Click_1(object sender, RoutedEventArgs e)
        {
            // With several items selected, each one is handled on its own. A failing item is
            // skipped by the empty catch, so the rest are still added.
            var i1 = StandardPropertyListBox.SelectedItems;
            if( i1.Count == 0 )
            {
                GeneralUtils.DisplayMessage("No item(s) have been checked");
                return;
            }

            foreach( var i in i1 )
            {
                try
                {
                    int iprop = 0;
                    // The tab check is inside the loop, so with no tab selected the method returns
                    // on the first item and nothing is added.
                    iprop = GroupListBox.SelectedIndex;
                    if (iprop == -1)
                        return;

                    var pd = (PropData)i;
                    // A Property already in the tab is skipped, so adding the same selection twice
                    // leaves one entry.
                    if (PropertyExists(pd.Property))
                    {
                        continue;
                    }
                    // A copy, so renaming it in this tab leaves the standard entry as it is.
                    _CustomizedProps._PropData.Add(new PropData { ClassName = pd.ClassName, Property = pd.Property, ModifiedProperty = pd.ModifiedProperty });
                    EllaVioGV._customProps[iprop] = _CustomizedProps;

                }
                catch
                {
                }

            }

            // Refreshed once after the loop, not once per item.
            ListGroupProp();

        }

        private void ModifyPropButon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int iprop = 0;
                if (!SetSelectedGroup(ref iprop))
                    return;

                var index = GroupPropertyListBox.SelectedIndex;
                if (index == -1)
                    return;

                // The row index is also the _PropData index, because ListGroupProp binds that same
                // list.
                var s1 = _CustomizedProps._PropData[index].ModifiedProperty;

                EditOneFieldIFC etf = new EditOneFieldIFC();
                etf.DlgTitle = "Modify Property Name";

                etf.LabelName.Text = "New Name";

                etf.Value = s1;

                etf.ShowDialog();

                if (etf.OK)
                {
                    // Only the display name ModifiedProperty changes; Property, used for duplicate
                    // checks and removal, keeps its value.
                    EllaVioGV._customProps[iprop]._PropData[index].ModifiedProperty = etf.Value;

                    // Rebuilding the tab list selects the first tab, which refreshes the property
                    // view from that tab.
                    ListGroups();

                }
            }
            catch
            {
            }
        }

        private void ListGroupProp()
        {
            // _PropData is a plain list with no change notifications, so it is unbound and rebound
            // to show edits. _CustomizedProps must not be null here.
            GroupPropertyListBox.ItemsSource = null;

            GroupPropertyListBox.ItemsSource = _CustomizedProps._PropData;
        }

        /// <summary>
        /// Adds names in _customProps order, which is what SetSelectedGroup relies on when it maps
        /// an index.
        /// </summary>
        private void ListGroups()
        {
            GroupListBox.Items.Clear();

            foreach( var cp in EllaVioGV._customProps )
            {
                GroupListBox.Items.Add(cp.Name);
            }

            // Selecting index 0 after the clear raises SelectionChanged, and that handler lists
            // the properties, so this branch returns early.
            if ( GroupListBox.Items.Count > 0 )
            {
                GroupListBox.SelectedIndex = 0;
                return;
            }
            else
            {
                // With no tabs left, the last tab's properties are cleared, so the property list
                // shows empty.
                if( _CustomizedProps != null )
                    _CustomizedProps._PropData.Clear();
            }
            ListGroupProp();

        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            int iprop = 0;
            if (!SetSelectedGroup(ref iprop))
                return;

            var l1 = GroupPropertyListBox.SelectedItems;
            if( l1.Count == 0 )
            {
                return;
            }

            if ( !GeneralUtils.MessageAsk( "Are you sure you want to remove " + l1.Count.ToString() + " items?" ) )
                return;

            foreach( var l2 in l1 )
            {
                // Each selected PropData is removed from the tab's list by Remove's equality, so
                // only the first equal entry goes per selected item.
                EllaVioGV._customProps[iprop]._PropData.Remove((PropData)l2);
            }

            // Re-points the working tab at the global list before refreshing, so the view and
            // _customProps agree.
            _CustomizedProps._PropData = EllaVioGV._customProps[iprop]._PropData;

            ListGroupProp();

            _bModified = true;

        }

        private void AddPropButon_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int iprop = 0;
                if (!SetSelectedGroup(ref iprop))
                    return;

                EditOneFieldIFC etf = new EditOneFieldIFC();

                etf.DlgTitle = "Add New Property";

                etf.LabelName.Text = "New Name";

                etf.Value = "";

                etf.ShowDialog();

                if (etf.OK)
                {
                    PropData _pd = new PropData();

                    // The typed text serves as both key and display name. An empty value is
                    // accepted, and no duplicate check is made here.
                    _pd.Property = etf.Value;
                    _pd.ModifiedProperty = etf.Value;

                    EllaVioGV._customProps[iprop]._PropData.Add(_pd);

                    ListGroups();

                }
            }
            catch
            {
            }
        }

        private void UseCustomizedPropCheck_Checked(object sender, RoutedEventArgs e)
        {
            // Stores "NO", switches to per-component export, and shows only the property tree; the
            // handler below does the reverse.
            GeneralUtils.WriteToRegistry("Settings", "UseCustomizedProp", "NO");
            EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Component;
            CustomizedTabsGroup.Visibility = Visibility.Collapsed;
            StandardPropertyListBox.Visibility = Visibility.Collapsed;

            PropertyTreeCtrl.Visibility = Visibility.Visible;

        }

        private void UseCustomizedPropCheck_Checked_1(object sender, RoutedEventArgs e)
        {
            // Stores "YES", which the constructor reads back as tabbed mode, and shows the tab
            // editor in place of the tree.
            GeneralUtils.WriteToRegistry("Settings", "UseCustomizedProp", "YES");
            EllaVioGV._ExportedPropertyMode = ExportedPropertyMode.Tabbed;
            CustomizedTabsGroup.Visibility = Visibility.Visible;
            StandardPropertyListBox.Visibility = Visibility.Visible;

            PropertyTreeCtrl.Visibility = Visibility.Collapsed;
        }

        private void StandardPropertyListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            

        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Saves to the current file, or asks for one. Cancelling that dialog does not cancel
            // the close, so the changes are then lost.
            if( _bModified )
            {
                SaveGroups(false);
            }
        }

    }
}
