/*
 * Batch export of the project's drawings into one IFC file. The user checks the drawings; each is
 * opened in turn, its parts are collected into EllaVioGV.combinedbreps and it is closed again,
 * then all collected parts are written together to the given file.
 */
using Autodesk.AutoCAD.ApplicationServices;
using EllaVio.HelperClasses;
using EllaVio.Models;
using System.Collections.Generic;
using System.Windows;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EllaVio.Views
{
    public partial class ReportRunForFilesView : Window
    {
        private readonly bool _isquazi;
        private readonly List<Topic> _files = new List<Topic>();
        /// <summary>
        /// Parallel to _files: the export pairs _files[i] with _paths[i], so SetProjectFile must
        /// give names and paths in the same order and count.
        /// </summary>
        private readonly List<string> _paths = new List<string>();

        public ReportRunForFilesView(bool isquazi)
        {
            InitializeComponent();
            _isquazi = isquazi;
            Title = "[IFCout] " + EllaVioGV.Translate("Export All");
            ExportButton.Content = EllaVioGV.Translate("Export");
            Cancel.Content = EllaVioGV.Translate("Cancel");
            List<string> names = new List<string>();
            new Plant3DUtils().SetProjectFile(ref names, ref _paths);
            foreach (string s in names)
                _files.Add(new Topic() { IsChecked = true, Name = s, Value = "" });
            ItemsList.ItemsSource = _files;
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            ManualExportView.BrowseIFCFile(Path);
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            if (Path.Text.Trim().Length == 0)
                return;
            Close();
            ReleaseVersion releaseVersion = ManualExportView.SavedReleaseVersion();
            // Emptied first, so that parts left from an earlier run are not written into this
            // file.
            EllaVioGV.combinedbreps.Clear();
            DocumentCollection docs = AcadApp.DocumentManager;
            Document current = docs.MdiActiveDocument;
            for (int i = 0; i < _files.Count; i++)
            {
                if (!_files[i].IsChecked)
                    continue;
                // Opened read-only and then made the active document, since the selection and the
                // export work on the active drawing.
                Document doc = docs.Open(_paths[i], true);
                docs.MdiActiveDocument = doc;
                if (GeneralUtils.IsAcadPlant()) GeneralUtils.SelectAll();
                else GeneralUtils.SelectAllAcad();
                GeneralUtils.ProcessExport("", releaseVersion, false, new List<string>(), false, true, _isquazi);
                // Closed without saving once its parts are collected, before the next drawing is
                // opened.
                doc.CloseAndDiscard();
            }
            // The drawing that was active before the run becomes active again.
            docs.MdiActiveDocument = current;
            // With no parts collected, no file is written and no message is shown.
            if (EllaVioGV.combinedbreps.Count == 0)
                return;
            StartupSplash view = new StartupSplash(releaseVersion, EllaVioGV.combinedbreps, Path.Text, _isquazi);
            view.ShowDialog();
            // A non-empty csMessage from the splash window is shown to the user.
            if (view.csMessage.Length > 0)
                GeneralUtils.DisplayMessage(view.csMessage);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
