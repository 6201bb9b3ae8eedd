/*
 * Code-behind for a WPF page that lists the entities collected by GeneralUtils, lets the user
 * narrow the list by type, mark or name text, shows the property name/value pairs of the clicked
 * row, and hides, isolates or shows the listed entities in the active drawing. ListAllEntities
 * fills _AllEntities on each refresh; every filter then rebuilds _entDataList, the rows bound to
 * EntityList, together with _SelectedEntities, which must stay in the same order because a row
 * index is used to look up the entity. The filters do nothing until ListAllEntities has produced a
 * non-null _AllEntities.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;


using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using EllaVio.Models;

namespace IFCout_AS.Views
{
    /// <summary>
    /// Interaction logic for EntityView.xaml
    /// </summary>
    public partial class EntityView : Page
    {
        #region constructor

        #endregion
        public bool IsOk = false; //used to quit the form
        #region properties
        /// <summary>
        /// Object ids of every entity found by GeneralUtils.SetAllEntities; the source from which
        /// _AllEntities is built.
        /// </summary>
        ObjectIdCollection allids = new ObjectIdCollection();
        /// <summary>
        /// Items of TypeComboBox: "ALL" plus each non-empty line number returned by
        /// SetAcadEntities.
        /// </summary>
        HashSet<string> _types = new HashSet<string>();
        /// <summary>
        /// Items of MarkComboBox, refilled in sorted order with "ALL" in front.
        /// </summary>
        HashSet<string> _marks = new HashSet<string>();
        private System.Collections.ObjectModel.ObservableCollection<EntityData> _AllEntities = null;
        /// <summary>
        /// Entity for each row of _entDataList at the same index, so EntityList.SelectedIndex picks
        /// the matching entity's properties.
        /// </summary>
        List<EntityData> _SelectedEntities = new List<EntityData>();
        /// <summary>
        /// Seeded with "ALL" before SetAcadEntities adds to it, so copying it into _types cannot
        /// add "ALL" twice.
        /// </summary>
        HashSet<string> _lineNumbers = new HashSet<string>();
        private List<ASEntData> _entDataList = new List<ASEntData>();
        /// <summary>
        /// Ids of the entities the current type or text filter kept; its count is what NumEntities
        /// shows.
        /// </summary>
        ObjectIdCollection _listIds = new ObjectIdCollection();
        ObjectIdCollection _listIds_Selected = new ObjectIdCollection();   //list used for issolate and show utilities
        private List<ASEntProperty> _properties = new List<ASEntProperty>();
        #endregion

        #region methods
        /// <summary>
        /// GetEmbeddedImage returns null when a resource cannot be loaded, so a missing image
        /// leaves that icon empty instead of stopping the page from opening.
        /// </summary>
        public EntityView()
        {
            this.InitializeComponent();
            RefreshImage.Source = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.Refresh.png");
            HideImage.Source = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.hide.png");
            IsolateImage.Source = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.isolate.png");
            ShowImage.Source = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.show.png");
            ShowAllImage.Source = EllaVioGV.GetEmbeddedImage("IFCout_AS.Image.showall.png");

        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshAll();

        }
        private void RefreshAll()
        {
            // SetInitialProp runs before the entities are read; any exception is swallowed, which
            // can leave the page with its lists cleared but not refilled.
            try
            {
                GeneralUtils.SetInitialProp();
                ListAllEntities();

            }
            catch (System.Exception ex)
            {

            }
        }
        private void TypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Only the selected index matters here; ListFilteredEntities reads the combo's
                // current item again itself.
                int iind = TypeComboBox.SelectedIndex;
                if (iind < 0) return;
                string slevel = TypeComboBox.Items[iind].ToString();
                ListFilteredEntities(slevel);
            }
            catch
            {
            }
        }

        private void FilterBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty text keeps every name, since each string contains the empty string, so
                // only the type filter applies.
                ListFilteredEntitiesAuto("");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Case-insensitive lookup of key in PropNames, returning the value at the same position;
        /// e.g. names ["Size","BOM: Name"] with values ["2in","Valve"] and key "bom: name" give
        /// "Valve". The first usable match wins, a match whose position lies past the end of
        /// PropValues is skipped, and the result is "" when nothing usable is found.
        /// </summary>
        private string GetName(Plant3DPartData plnt, string key)
        {
            string sValue = "";
            int i = 0;
            foreach (string s in plnt.PropNames)
            {
                if (s.ToUpper().Equals(key.ToUpper()) && (plnt.PropValues.Count > i))
                {
                    return plnt.PropValues[i];
                }
                i++;
            }
            return sValue;
        }
        private void ListFilteredEntities(string sCat)
        {
            // Returns before clearing when nothing has been loaded, leaving the current lists as
            // they are.
            if (_AllEntities == null) return;
            _entDataList.Clear();
            _SelectedEntities.Clear();
            _listIds.Clear();
            _listIds_Selected.Clear();

            int iind = TypeComboBox.SelectedIndex;
            if (iind < 0) return;
            string slevel = TypeComboBox.Items[iind].ToString();
            foreach (EntityData eDataloop in _AllEntities)
            {
                if (slevel.Equals("ALL"))
                {
                    _listIds.Add(eDataloop.EID);
                    _SelectedEntities.Add(eDataloop);
                    _entDataList.Add(new ASEntData() { Name = eDataloop.Category, EID = eDataloop.EID, Mark = eDataloop.Mark });
                }
                else if (slevel.Equals(eDataloop.Category))
                {
                    _SelectedEntities.Add(eDataloop);
                    _listIds.Add(eDataloop.EID);
                    _entDataList.Add(new ASEntData() { Name = eDataloop.Name, EID = eDataloop.EID, Mark = eDataloop.Mark });
                }
            }
            NumEntities.Text = _listIds.Count.ToString();
            // Clearing ItemsSource first forces the ListView to rebind, because the same List
            // instance is reused and a List raises no change notifications.
            EntityList.ItemsSource = null;
            EntityList.ItemsSource = _entDataList;
        }
        /// <summary>
        /// Keeps entities whose name contains sCat ignoring case and whose category equals the
        /// selected type, or any category for "ALL"; e.g. sCat "pipe" keeps "PIPE-12 [...]". The
        /// names tested are the decorated ones built in ListAllEntities.
        /// </summary>
        private void ListFilteredEntitiesAuto(string sCat)
        {
            _listIds.Clear();
            if (_AllEntities == null) return;
            _SelectedEntities.Clear();
            _entDataList.Clear();

            int iind = TypeComboBox.SelectedIndex;
            if (iind < 0) return;
            string slevel = TypeComboBox.Items[iind].ToString();
            foreach (EntityData eDataloop in _AllEntities)
            {
                string sName = eDataloop.Name;
                if (sName.ToUpper().Contains(sCat.ToUpper()))
                {
                    if (slevel.Equals("ALL"))
                    {
                        _SelectedEntities.Add(eDataloop);
                        _listIds.Add(eDataloop.EID);
                        _entDataList.Add(new ASEntData() { Name = eDataloop.Name, EID = eDataloop.EID });
                    }
                    else if (eDataloop.Category.Equals(slevel))
                    {
                        _SelectedEntities.Add(eDataloop);
                        _listIds.Add(eDataloop.EID);
                        _entDataList.Add(new ASEntData() { Name = eDataloop.Name, EID = eDataloop.EID });
                    }

                    NumEntities.Text = _listIds.Count.ToString();
                }
            }
            EntityList.ItemsSource = null;
            EntityList.ItemsSource = _entDataList;
        }

        /// <summary>
        /// Empties the entity lists, then rebuilds the type and mark lists. "ALL" is added first so
        /// index 0 is the unfiltered choice.
        /// </summary>
        private void ListAllEntities()
        {
            // Everything is emptied before reading, so on a drawing with no entities the page ends
            // up with empty, unbound lists.
            _types.Clear();
            allids.Clear();
            _marks.Clear();
            _lineNumbers.Clear();
            _AllEntities = null;
            _entDataList.Clear();
            _SelectedEntities.Clear();
            _listIds.Clear();
            EntityList.ItemsSource = null;
            List<int> reds = new List<int>();
            List<int> blues = new List<int>();
            List<int> greens = new List<int>();
            // Fills allids with the ids to list; the three color lists are filled by the same
            // call.
            GeneralUtils.SetAllEntities(ref allids, ref reds, ref blues, ref greens);

            TypeComboBox.ItemsSource = null;
            ElementListView.ItemsSource = null;

            // With no ids the combos stay unbound and _AllEntities stays null, so the filter
            // handlers return early.
            if (allids.Count > 0)
            {
                _types.Add("ALL");
                _lineNumbers.Add("ALL");
                List<EntityData> eDataList = new List<EntityData>();
                // Turns the ids into EntityData, adding each line number and mark it meets to the
                // two sets.
                GeneralUtils.SetAcadEntities(allids, ref eDataList, ref _lineNumbers, ref _marks);

                // A HashSet cannot be sorted, so the marks are copied out, sorted and added back
                // after "ALL".
                List<string> sStrings = new List<string>();
                foreach (string s in _marks)
                {
                    sStrings.Add(s);
                }
                sStrings.Sort();
                _marks.Clear();
                _marks.Add("ALL");
                foreach (string s in sStrings)
                {
                    _marks.Add(s);
                }
                // Sorts by the plain name, before the description is appended below.
                eDataList = eDataList.OrderBy(e => e.Name).ToList();

                _AllEntities = new ObservableCollection<EntityData>();
                foreach (EntityData d in eDataList)
                {
                    EntityData eData = d;
                    // Appends description and BOM name, e.g. Name "P-101", LongDescription "Pipe"
                    // and BOM name "Steel" give "P-101 [Pipe Steel]"; both the rows and the name
                    // filter use this form.
                    eData.Name = d.Name + " [" + d.LongDescription + " " + GetName(d.plnt, "BOM: Name") + "]";
                    _AllEntities.Add(eData);
                }
                TypeComboBox.ItemsSource = null;
                foreach (string s in _lineNumbers)
                {
                    if (s.Length > 0) _types.Add(s);
                }
                MarkComboBox.ItemsSource = null;
                MarkComboBox.ItemsSource = _marks;
                TypeComboBox.ItemsSource = _types;
                // Setting index 0 raises SelectionChanged, which fills the list through
                // ListFilteredEntities; the type is set before the mark so the mark handler finds
                // _SelectedEntities already filled and does not return early.
                TypeComboBox.SelectedIndex = 0;
                MarkComboBox.SelectedIndex = 0; 
            }
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();

        }
        private void Isolate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetSelelectedIds();
                // The document is locked because the drawing is changed from a UI event rather
                // than from a command; with no active document the resulting exception is
                // swallowed and the drawing is left unchanged.
                using (var doclock = AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    // Hides every entity first, then shows only the listed ones.
                    GeneralUtils.ShowAll(false);
                    GeneralUtils.ShowElements(_listIds_Selected, true);
                    GeneralUtils.RefreshDB();
                    
                }
            }
            catch
            {
            }
        }
        private void Hide_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetSelelectedIds();
                using (var doclock = AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    GeneralUtils.ShowElements(_listIds_Selected, false);
                    GeneralUtils.RefreshDB();
                }
            }
            catch
            {
            }
        }
        private void Show_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetSelelectedIds();
                using (var doclock = AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    GeneralUtils.ShowElements(_listIds_Selected, true);
                    GeneralUtils.RefreshDB();
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// Copies the ids of every row currently listed, whatever is selected in EntityList, so
        /// Hide, Show and Isolate act on the whole filtered list.
        /// </summary>
        private void SetSelelectedIds()
        {
            _listIds_Selected.Clear();
            foreach (ASEntData eDataAS in _entDataList)
            {
                _listIds_Selected.Add(eDataAS.EID);
            }
        }
        private void ShowAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                using (var doclock = AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    GeneralUtils.ShowAll(true);
                    GeneralUtils.RefreshDB();
                }

            }
            catch
            {
            }

        }
        /// <summary>
        /// Pairs PropNames and PropValues by position; the index guard keeps a stale selection from
        /// reading past the end of _SelectedEntities, and any other error leaves the property view
        /// empty because its source was cleared first.
        /// </summary>
        private void EntityList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            try
            {
                _properties.Clear();
                ElementListView.ItemsSource = null;
                int iind = EntityList.SelectedIndex;
                if (iind < 0) return;
                if (_SelectedEntities.Count <= iind) return;
                EntityData eData = _SelectedEntities[iind];
                int i = 0;
                foreach (string s in eData.plnt.PropNames)
                {
                    ASEntProperty aSEntProperty = new ASEntProperty() { Property = s, Value = eData.plnt.PropValues[i] };
                    i++;
                    _properties.Add(aSEntProperty);
                }
                ElementListView.ItemsSource = _properties;
            }
            catch (System.Exception ex)
            {
            }
        }

        private void ElementListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Filters all loaded entities by mark alone, ignoring the type and name filters, and
        /// assigns new list instances so EntityList rebinds; it does nothing while
        /// _SelectedEntities is empty, so a type filter must have run first.
        /// </summary>
        private void MarkComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (MarkComboBox.SelectedIndex < 0) return;
            if (_SelectedEntities.Count <= 0) return;
            if (MarkComboBox.SelectedValue == null) return;
            try
            {
                _entDataList = new List<ASEntData>();
                _SelectedEntities = new List<EntityData>();
                string sMark = MarkComboBox.SelectedValue.ToString();
               
                foreach (EntityData eDataloop in _AllEntities)
                {
                    // The mark comparison is exact and case-sensitive, unlike the name filter.
                    if (sMark.Equals("ALL") || eDataloop.Mark.Equals(sMark))
                    {
                        _entDataList.Add(new ASEntData() { Name = eDataloop.Name, EID = eDataloop.EID, Mark = eDataloop.Mark });
                        _SelectedEntities.Add(eDataloop);
                    }
                }
                EntityList.ItemsSource = null;
                EntityList.ItemsSource = _entDataList;
            }
            catch (System.Exception ex)
            {

            }
        }
        #endregion
    }
}
