/*
 * Manual export: the user checks the entity classes to export and gives the IFC file. Export
 * selects the drawing's entities and runs GeneralUtils.ProcessExport filtered to those classes,
 * in the IFC version stored by ExportOptionsView.
 */
using EllaVio.HelperClasses;
using EllaVio.Models;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace EllaVio.Views
{
    public partial class ManualExportView : Window
    {
        private readonly bool _isquazi;
        private readonly List<Topic> _types = new List<Topic>();

        public ManualExportView(bool isquazi)
        {
            InitializeComponent();
            _isquazi = isquazi;
            Title = "[IFCout] " + EllaVioGV.Translate("Manual Export");
            ExportButton.Content = EllaVioGV.Translate("Export");
            Cancel.Content = EllaVioGV.Translate("Cancel");
            List<string> typesCol = new List<string>();
            GeneralUtils.SetAllTypes(ref typesCol);
            foreach (string s in typesCol)
                _types.Add(new Topic() { IsChecked = false, Name = s, Value = "" });
            ItemsList.ItemsSource = _types;
        }

        /// <summary>
        /// The version index stored under "Settings" by ExportOptionsView: 0 IFC2x3, 1 IFC4, any
        /// other IFC2x2; IFC4 when none is stored.
        /// </summary>
        internal static ReleaseVersion SavedReleaseVersion()
        {
            string s = "";
            if (!GeneralUtils.ReadFromRegistry("Settings", "IFCVersion", ref s) || s == "1") return ReleaseVersion.IFC4;
            return s == "0" ? ReleaseVersion.IFC2x3 : ReleaseVersion.IFC2x2;
        }

        internal static void BrowseIFCFile(System.Windows.Controls.TextBox path)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "IFC Industry Foundation Classes Format (*.ifc)|*.ifc";
            if (saveFileDialog1.ShowDialog() == true)
                path.Text = saveFileDialog1.FileName;
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            BrowseIFCFile(Path);
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> entityfilter = _types.Where(t => t.IsChecked).Select(t => t.Name).ToList();
            if (Path.Text.Trim().Length == 0 || entityfilter.Count == 0)
                return;
            Close();
            if (GeneralUtils.IsAcadPlant()) GeneralUtils.SelectAll();
            else GeneralUtils.SelectAllAcad();
            GeneralUtils.ProcessExport(Path.Text, SavedReleaseVersion(), true, entityfilter, true, false, _isquazi);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
