/*
 * Shows a modal progress window that runs a two-phase export on a BackgroundWorker once it has
 * rendered. In the first phase, every selected object id becomes BrepSimpleClone solids inside one
 * locked-document transaction. In the second phase, those solids go one at a time into an
 * IFCoutCommon.EntryPoint, which then writes the IFC file. The imode field tells the progress
 * handler which phase is reporting, so the label shows processing or writing text with a count out
 * of _iCount. Cancel sets a flag that both loops check before each item, and the window closes
 * itself when the worker finishes.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using IFCout_AS.HelperClasses;
using IFCout_AS.Models;
using EllaVioDBX.ExplodedSolids;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using EllaVio.Models;
using EllaVio.HelperClasses;

namespace IFCout_AS
{
    /// <summary>
    /// Interaction logic for ExportProcessorView.xaml
    /// </summary>
    public partial class ExportProcessorView : Window
    {
        /// <summary>
        /// Created in the constructor but only wired up and started in Window_ContentRendered, so
        /// work begins after the window is on screen.
        /// </summary>
        BackgroundWorker worker;
        
        /// <summary>
        /// Phase flag read by worker_ProgressChanged: 1 while solids are built, 0 while the IFC
        /// model is written; any other value leaves the label as it is.
        /// </summary>
        int imode;
        /// <summary>
        /// Number of selected ids, then of solids while they are written; used as the progress bar
        /// maximum and as the total in the "n / total" label.
        /// </summary>
        int _iCount;
        
        /// <summary>
        /// Set by the Cancel button and checked before each item in both loops, so an item already
        /// in progress still finishes before the loop stops.
        /// </summary>
        bool CancellationPending;
        /// <summary>
        /// Set to true only when a loop stops because of cancellation.
        /// </summary>
        bool _bDone;
        bool _isquazi;
        /// <summary>
        /// True only when the processing phase collected at least one solid; it stays false after
        /// cancellation, a failure, or an empty result.
        /// </summary>
        public bool OK;
        ObjectIdCollection _allids;
        /// <summary>
        /// Translated label prefixes, looked up once here rather than on every progress report.
        /// </summary>
        string sproc = "", swifc = "";

        string _filename = "";
        string _name = "";

        /// <summary>
        /// Filled from ep.Count() only after CreateTheIFCFile succeeds; otherwise it keeps its
        /// default of 0.
        /// </summary>
        public int iCount;
        string _ProjectName = "";
        string _BuildingName = "";
        string _SoreyName = "";
        public ExportProcessorView(ObjectIdCollection allids, string _FilePath, bool isquazi, string ProjectName, string BuildingName, string SoreyName)
        {
            InitializeComponent();
            sproc = EllaVioGV.Translate("Processing File");
            swifc = EllaVioGV.Translate("Writing to IFC file");
            _ProjectName = ProjectName;
            _BuildingName = BuildingName;
            _SoreyName = SoreyName;
            worker = new BackgroundWorker();
            _allids = allids;
            _iCount = _allids.Count;
            _filename = _FilePath;
            ProgressBar.Maximum = _iCount;
            _isquazi = isquazi;
        }
        public List<BrepSimpleClone> GetAllBreps()
        {
            return _AllBreps;
        }
        /// <summary>
        /// The handlers are attached here, so the worker cannot start before the window content
        /// exists to show progress.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            worker.WorkerReportsProgress = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. A null list, from cancellation or an outer exception, skips
        /// the write; an empty list still reaches GenerateIFC.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            imode = 1;
            List < BrepSimpleClone > allBreps = ProgressAllObjectIds();
            if (allBreps != null)
            {
                imode = 0;
                GenerateIFC(_isquazi);
            }
        }

        /// <summary>
        /// Maps the global release setting to a schema: IFC2x3 and IFC2x2 map directly, and any
        /// other value falls back to IFC4.
        /// </summary>
        private bool GenerateIFC(bool isQuazi)
        {
            IFCoutCommon.IFCVersion ifcVersion = IFCoutCommon.IFCVersion.IFC4;

            if (EllaVioGV._ReleaseVersion == ReleaseVersion.IFC2x3)
            {
                ifcVersion = IFCoutCommon.IFCVersion.IFC2x3;
            }
            else if(EllaVioGV._ReleaseVersion == ReleaseVersion.IFC2x2)
            {
                ifcVersion = IFCoutCommon.IFCVersion.IFC2x2;
            }

            IFCoutCommon.EntryPoint ep = new IFCoutCommon.EntryPoint(
                1,
                _filename,
                ifcVersion,
                EllaVioGV._ShowColor,
                _ProjectName, _BuildingName, _SoreyName
                );
            ep.SetNumOFEntities(_AllBreps.Count);
            ep.SetExportLayer(true);
            ep.SetExportWithValueOnly(EllaVioGV.ExportPropWithValues);
            int i = 0;
            _iCount = _AllBreps.Count;
            // When ExportGRID is set, the grid goes to the entry point before any part.
            if (EllaVioGV.ExportGRID)
                GeneralUtils.ExportGrid(ep, _AllBreps);
            // A part that throws is reported and skipped; because i is not advanced, that part adds
            // nothing to the reported count.
            foreach (BrepSimpleClone brepc in _AllBreps)
            {
                // On cancellation, the solids are cleared and the method returns before
                // CreateTheIFCFile is reached.
                if (CancellationPending)
                {
                    _AllBreps.Clear();
                    _bDone = true;
                    return false;
                }
                try
                {
                    //set custom prop
                    if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Tabbed && EllaVioGV._customProps.Count > 0)
                    {
                        // Custom properties are keyed by class name with every "AST" removed; for
                        // example, "ASTBeam" becomes "Beam".
                        string sTemp = brepc._plnt.PnPClassName.Replace("AST", "");
                        GeneralUtils.SetCustomProps(ref ep, ref sTemp);
                    }

                    //write one by one
                    ep.GenerateIFCModel(brepc, isQuazi);
                    // Reports i before incrementing it, so the first written part shows as 0.
                    worker.ReportProgress(i);
                    i++;
                }
                catch (System.Exception ex)
                {
                    Dispatcher.Invoke(() => GeneralUtils.DisplayMessage("Error IFCout : " + ex.Message));
                }
            }
            if (ep.CreateTheIFCFile())
            {
                iCount = ep.Count();
                return true;
            }
            return false;
        }
        /// <summary>
        /// BackgroundWorker raises this on the UI thread, so controls can be set here;
        /// ProgressPercentage carries a raw item count, not a percentage.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressBar.Maximum = _iCount;
            ProgressBar.Value = e.ProgressPercentage;
            if (imode == 1)
                TextLabel.Text = sproc + "...  [" + Path.GetFileName(_filename) + "]  " + e.ProgressPercentage.ToString() + " / " + _iCount.ToString() + " [ " + _name + " ]";
            else if (imode == 0)
                TextLabel.Text = swifc + "...  " + e.ProgressPercentage.ToString() + " / " + _iCount.ToString();

        }
        /// <summary>
        /// Closes the window after the work ends, whether it finished, was cancelled or failed.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Close does not stop the worker; it runs until its loop next reads the flag.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancellationPending = true;
            Close();
        }
        /// <summary>
        /// Filled by ProgressAllObjectIds, iterated by GenerateIFC, and handed out by GetAllBreps.
        /// </summary>
        private List<BrepSimpleClone> _AllBreps = null;

        /// <summary>
        /// Holds the document lock and one transaction around all ids, so each ProcessOneEntity
        /// call reads its entity through the same tr and exploder.
        /// </summary>
        private List<BrepSimpleClone> ProgressAllObjectIds()
        {
            try
            {
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                var db = doc.Database;
                _AllBreps = new List<BrepSimpleClone>();
                _iCount = _allids.Count;

                int i = 0;
                IFCoutGrid _rootGrid = new IFCoutGrid();

                using (var exploder = new MgExplodedSolids())
                {
                    using (doc.LockDocument())
                    {
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            _AllBreps = new List<BrepSimpleClone>();
                                foreach (ObjectId id in _allids)
                                {
                                    if (CancellationPending)
                                    {
                                        _bDone = true;
                                        _AllBreps.Clear();
                                        return null;
                                    }
                                    try
                                    {
                                        // Adds this entity's solids to _AllBreps, which is passed
                                        // by ref.
                                        GeneralUtils.ProcessOneEntity(id, tr, exploder, ref _AllBreps);

                                        i++;
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    // Reports after every id, but i counts only successful ids;
                                    // with 10 ids where the third throws, the last report is 9.
                                    worker.ReportProgress(i);
                                }
                        }
                    }
                }

                // Reached only when the loop completes without cancellation.
                OK = _AllBreps.Count != 0;
                return _AllBreps;
            }
            catch (System.Exception ex)
            {
                // Any error outside the per-id handler is shown and returns null, which makes
                // DoWork skip the IFC write.
                Dispatcher.Invoke(() => GeneralUtils.DisplayMessage("Error IFCout : " + ex.Message));
                return null;
            }
        }
    }
}
