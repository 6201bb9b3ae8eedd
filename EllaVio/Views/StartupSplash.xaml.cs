/*
 * Runs one of three long jobs on a BackgroundWorker behind a progress window, and closes the
 * window when the job ends. The constructor picks the job through imode. Mode 2 collects Plant 3D
 * parts from one drawing's model space into EllaVioGV._databaseIds. Mode 0 explodes every
 * collected part and parses the returned string records into BrepSimpleClone shapes. Mode 1 writes
 * a given list of breps to an IFC file. Work starts in Window_ContentRendered; counts come back
 * through worker_ProgressChanged to drive the bar and label, and the cancel button raises a flag
 * that each job polls between items, with results left in _AllBreps and csMessage.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.ProcessPower.DataLinks;
using Autodesk.ProcessPower.DataObjects;
using EllaVio.HelperClasses;
using EllaVio.Models;
using EllaVioDBX.ExplodedSolids;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;



namespace EllaVio.Views
{
    /// <summary>
    /// Interaction logic for StartupSplash.xaml
    /// </summary>
    public partial class StartupSplash : Window
    {


        /// <summary>
        /// Chooses both the job worker_DoWork runs and the label format in worker_ProgressChanged:
        /// 0 explodes collected parts, 1 writes IFC, 2 collects parts from acCurDb. Only the
        /// constructors assign it, and the bool-first constructor leaves it at its default of 0.
        /// </summary>
        private int imode;
        private BackgroundWorker worker;
        /// <summary>
        /// When true, ProgressAllObjectIds keeps only the parts whose PnPClassName equals an entry
        /// of m_entityfilter; when false, or when the filter list is empty, every part passes this
        /// test.
        /// </summary>
        private bool m_bManual = false;
        private List<string> m_entityfilter;
        /// <summary>
        /// The breps to be written in mode 1. Only the internal constructor sets it, and only
        /// GenerateIFC reads it.
        /// </summary>
        private List<BrepSimpleClone> breps = null;
        /// <summary>
        /// Drawing read by SetAllIds in mode 2; its file name, without extension, fills _filename
        /// for the label.
        /// </summary>
        private Database acCurDb;
        

        /// <summary>
        /// When true, SetAllIds skips entities whose Visible flag is false. The two-argument
        /// Database constructor leaves it false, so that path also collects invisible entities.
        /// </summary>
        private bool _bVisible;

        /// <summary>
        /// Passed to GenerateIFCModel in mode 1; in mode 0 it caps how many parts are exploded,
        /// using EllaVioGV.MaxQuaziNum.
        /// </summary>
        private bool _isquazi = false;

        private List<Plant3DPartData> _AllPlnData;
        private bool _bIncludeAcadEntities;

        /// <summary>
        /// Set by a job only when it stops early because CancellationPending was raised. Once it is
        /// set, CancelButton_Click closes the window without asking again.
        /// </summary>
        private bool _bDone = false;

        /// <summary>
        /// Window-level stop flag, distinct from BackgroundWorker's own CancellationPending
        /// property. CancelButton_Click writes it on the UI thread and each job reads it between
        /// items on the worker thread.
        /// </summary>
        private bool CancellationPending = false;
        
        /// <summary>
        /// Created anew at the start of ProgressAllObjectIds and filled by AddPipe, AddOneEnt and
        /// AddCombinedEnts. It stays null for modes 1 and 2, so GetBrep returns null after those
        /// jobs.
        /// </summary>
        private List<BrepSimpleClone> _AllBreps;

        /// <summary>
        /// Stored on every brep built here. AddToShapes hands ExplodeSolid a local copy by ref, so
        /// the explode call cannot change this field.
        /// </summary>
        private int iEllipCylinder = 10;

        public bool OK = false;

        /// <summary>
        /// Defaults to IFC4; GenerateIFC maps only IFC2x3 and IFC2x2 to other output versions.
        /// </summary>
        private ReleaseVersion _releaseVersion = ReleaseVersion.IFC4;

        private string FilePath = "";

        /// <summary>
        /// Maximum of the progress bar and the total shown after the slash in the label.
        /// </summary>
        private int _iCount = 100;

        /// <summary>
        /// Set on the worker thread for each exploded part, then read by worker_ProgressChanged to
        /// show the part's DXF class name and record count.
        /// </summary>
        private string _name = "";
        private string _filename = "";

        /// <summary>
        /// Stays empty unless GenerateIFC writes the file. It then holds the units text built from
        /// the entity count, followed by a newline and FilePath.
        /// </summary>
        public string csMessage = "";

        /// <summary>
        /// Mode 1 constructor. The bar length is the number of breps, so each brep handed to
        /// GenerateIFCModel moves the bar by one.
        /// </summary>
        internal StartupSplash(ReleaseVersion releaseVersion, List<BrepSimpleClone> _breps, string _FilePath, bool isquazi)
        {
            InitializeComponent();
            try
            {
                _isquazi = isquazi;
                _releaseVersion = releaseVersion;
                breps = _breps;
                FilePath = _FilePath;
                imode = 1;
                // A list of 250 breps gives a bar maximum of 250, and the label reads "Writing to
                // IFC file...  n / 250".
                _iCount = _breps.Count;
                ProgressBar.Maximum = _iCount;
                worker = new BackgroundWorker();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Mode 2 constructor without the visibility filter: _bVisible keeps its default false, so
        /// hidden entities are collected too.
        /// </summary>
        public StartupSplash(Database db,bool isquazi)
        {
            InitializeComponent();

            _isquazi = isquazi;

            acCurDb = db;
            imode = 2;
            _filename = System.IO.Path.GetFileNameWithoutExtension(acCurDb.Filename);

            // The bar length is an estimate, a quarter of the database's approximate object count,
            // using integer division before the cast. For example 10 003 objects give 2500.
            // SetAllIds reports one step per model-space entity it processes, so the real count
            // can pass this maximum.
            _iCount = (int)(db.ApproxNumObjects / 4);
            ProgressBar.Maximum = _iCount;
            worker = new BackgroundWorker();
        }

        /// <summary>
        /// Mode 2 constructor that can restrict collection to visible entities through bVisible.
        /// </summary>
        public StartupSplash(Database db, bool bVisible, bool isquazi)
        {
            InitializeComponent();
            _isquazi = isquazi;
            acCurDb = db;
            imode = 2;
            _filename = System.IO.Path.GetFileNameWithoutExtension(acCurDb.Filename);
            _bVisible = bVisible;

            _iCount = (int) (db.ApproxNumObjects / 4);
            ProgressBar.Maximum = _iCount;
            worker = new BackgroundWorker();
        }

        /// <summary>
        /// This constructor leaves imode at its default of 0, which makes the worker run
        /// ProgressAllObjectIds. The bar length is the total number of parts already collected
        /// across all files in EllaVioGV._databaseIds.
        /// </summary>
        public StartupSplash(bool bManual, List<string> entityfilter, ReleaseVersion releaseVersion,bool isquazi)
        {
            InitializeComponent();
            _isquazi = isquazi;

            // The button caption goes through the translation helper, while the other constructors
            // keep the caption from the XAML.
            CancelButton.Content = EllaVioGV.Translate("Cancel");

            _releaseVersion = releaseVersion;
            // The bar length is the sum of parts over every file already collected. For two files
            // with 120 and 80 parts it is 200.
            _iCount = 0;
            
            m_bManual = bManual;
            m_entityfilter = entityfilter;
            // Copied from the global setting at construction time, so later changes to the global
            // do not reach this window.
            _bIncludeAcadEntities = EllaVioGV._bIncludeAcadEntities;
            foreach (DatabaseIds d in EllaVioGV._databaseIds)
            {
                _iCount += d._Plants.Count;
            }

            ProgressBar.Maximum = _iCount;
            
            worker = new BackgroundWorker();
        }

        /// <summary>
        /// Runs once the window has first been drawn, so the splash is visible before any work
        /// starts. The handlers are attached here and not in a constructor, so all constructors
        /// share this setup.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without WorkerReportsProgress, the ReportProgress calls made by the jobs would throw
            // InvalidOperationException.
            worker.WorkerReportsProgress = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the jobs must not touch WPF controls directly; they
        /// only call ReportProgress and set fields. Any imode other than 0, 1 or 2 does nothing,
        /// and the window closes right away.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (imode == 0)
            {
                ProgressAllObjectIds();
            }
            else if (imode == 1)
            {
                GenerateIFC(_isquazi);
            }
            else if (imode == 2)
            {
                SetAllIds();
            }

           
        }

        /// <summary>
        /// Raised on the thread that created the worker, the UI thread here, so the controls can be
        /// updated directly. ProgressPercentage carries an absolute item count, not a percentage,
        /// and WPF coerces ProgressBar.Value into Minimum..Maximum. A count above _iCount therefore
        /// leaves the bar full while the label still shows the raw number.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressBar.Value = e.ProgressPercentage;
            if (imode== 0)
            {
                // For mode 0 the label shows the current file, the running count against _iCount,
                // and _name for the last exploded part, for example "VALVE # Faces= 12".
                TextLabel.Text = "Processing File...  [" + _filename + "]  " + e.ProgressPercentage.ToString() + " / " + _iCount.ToString() + " [ " + _name +" ]" ;
            }
            else if (imode==1)
            {
                TextLabel.Text = "Writing to IFC file...  " + e.ProgressPercentage.ToString() + " / " + _iCount.ToString();
            }
            else if  (imode== 2)
            {
                TextLabel.Text = "Collecting entities from File:  " + _filename + "  " + e.ProgressPercentage.ToString() + " / " + _iCount.ToString();
            }
            else
            {
                TextLabel.Text = "Collecting properties:  " + e.ProgressPercentage.ToString() + " / " + _iCount.ToString();
            }
        }

        /// <summary>
        /// BackgroundWorker raises this event when DoWork returns, whether it finished, stopped on
        /// cancellation or threw, since an exception is caught into e.Error. Closing here therefore
        /// always ends the splash.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Close();
           
        }

        /// <summary>
        /// Returns the list built in mode 0; it is null before ProgressAllObjectIds has run.
        /// </summary>
        internal List<BrepSimpleClone> GetBrep()
        {
            return _AllBreps;
            
        }

        /// <summary>
        /// Accepts two or more components. Exactly three gives x, y and z. Two, or more than three,
        /// uses only x and y with z set to 0. Coordinates are scaled by MultBy and then moved by
        /// EllaVioGV.Mat when bMoveToOrigin is set. Any parse exception returns false and leaves pt
        /// unchanged.
        /// </summary>
        private bool GetPoint(string s, ref Point3d pt)
        {
            try
            {
                // Each component goes through GeneralUtils.ConvertToDouble, so the accepted number
                // format is whatever that helper parses; any exception it throws lands in the
                // catch. For example "10,20" becomes (MultBy(10), MultBy(20), 0) before the
                // optional transform.
                string[] val = s.Split(',');
                if (val.Length >= 2)
                {
                    double x = GeneralUtils.ConvertToDouble(val[0]);
                    double y = GeneralUtils.ConvertToDouble(val[1]);
                    if (val.Length == 3)
                    {
                        double z = GeneralUtils.ConvertToDouble(val[2]);
                        pt = new Point3d(GeneralUtils.MultBy(x), GeneralUtils.MultBy(y), GeneralUtils.MultBy(z));
                        if (EllaVioGV.bMoveToOrigin)
                        {
                            pt = pt.TransformBy(EllaVioGV.Mat);
                        }

                        return true;
                    }
                    pt = new Point3d(GeneralUtils.MultBy(x), GeneralUtils.MultBy(y), 0);
                   
                    
                    if (EllaVioGV.bMoveToOrigin)
                    {
                        pt = pt.TransformBy(EllaVioGV.Mat);
                    }

                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }


        }

        /// <summary>
        /// Needs exactly three components. Unlike GetPoint, the result is neither scaled by MultBy
        /// nor moved by EllaVioGV.Mat; it is only normalized, so "0,0,5" gives (0,0,1). On failure
        /// pt keeps the caller's value.
        /// </summary>
        private bool GetVector(string s, ref Vector3d pt)
        {
            try
            {
                string[] val = s.Split(',');
                if (val.Length == 3)
                {
                    double x = GeneralUtils.ConvertToDouble(val[0]);
                    double y = GeneralUtils.ConvertToDouble(val[1]);
                    double z = GeneralUtils.ConvertToDouble(val[2]);

                    pt = new Vector3d(x, y, z).GetNormal();
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Used for lengths such as radii and offsets, so the parsed value is scaled by
        /// GeneralUtils.MultBy like point coordinates are.
        /// </summary>
        private bool GetDouble(string s, ref double d)
        {
            try
            {
                double x = GeneralUtils.ConvertToDouble(s);
                d = GeneralUtils.MultBy(x);
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// For angles and parameters: the value is rounded to EllaVioGV.RoundVal decimals and not
        /// scaled.
        /// </summary>
        private bool GetDoubleNoScale(string s, ref double d)
        {
            try
            {
                double x = GeneralUtils.ConvertToDouble(s);
                d = Math.Round(x,EllaVioGV.RoundVal);
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Uses int.TryParse, so "1" and " 1 " parse but "1.0" does not. Callers treat the value 1
        /// as the void flag; every other value, such as 0 or 2, means solid.
        /// </summary>
        private bool GetInt(string s, ref int d)
        {
            try
            {
                if (int.TryParse(s, out int val))
                {
                    d = val;
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Every entry after the keyword is a boundary point. Entries that GetPoint rejects are
        /// skipped, and the plane is still added with whatever points parsed, even none.
        /// </summary>
        private void AddPlane(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                
                IFCFlatPlane plane = new IFCFlatPlane();
                for (int i=1; i < obj.Count; i++)
                {
                    Point3d pt = Point3d.Origin;
                    if (GetPoint(obj[i], ref pt))
                    {
                        plane._points.Add(new PointXYZ(pt.X, pt.Y, pt.Z));
                    }
                }
                plane._surfaceType = SurfaceType.Plane;
                brep.AddToPlanes(plane);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Record layout: obj[1] centre, obj[2] radius (scaled), obj[3] void flag. The sphere is
        /// added only when all three parse, and AddToAllBreps checks that index 3 exists.
        /// </summary>
        private void AddSphere(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {

                IFCSphere sp = new IFCSphere();
                Point3d pt = Point3d.Origin;
                if (GetPoint(obj[1], ref pt))
                {
                    sp.Center = pt;
                    double rad = 0;
                    if (GetDouble(obj[2], ref rad))
                    {
                        sp.Radius = rad;
                        int val = 0;
                        if (GetInt(obj[3], ref val))
                        {
                            sp.bIsVoid = val == 1;
                            sp._surfaceType = SurfaceType.Sphere;
                            sp.Radius = rad; sp.Center = pt;
                            brep.AddToSpheres(sp);
                        }

                        
                    }


                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Record layout: obj[1] base point, obj[2] start offset, obj[3] end offset, obj[4] radius,
        /// obj[5] axis direction, obj[6] void flag. The axis ends are the base point moved along
        /// the unit axis by each offset.
        /// </summary>
        private void AddCylinder(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {

                IFCCylinder sp = new IFCCylinder();
                Point3d cen = Point3d.Origin;
                
                if (GetPoint(obj[1], ref cen))
                {
                    double d0 = 0;
                    if (GetDouble(obj[2], ref d0))
                    {

                        double d1 = 0;
                        if (GetDouble(obj[3], ref d1))
                        {
                            double rad = 0;
                            if (GetDouble(obj[4], ref rad))
                            {
                                Vector3d nrm = Vector3d.XAxis;
                                if (GetVector(obj[5], ref nrm))
                                {
                                    int val = 0;
                                    if (GetInt(obj[6], ref val))
                                    {
                                        // Example: base (0,0,0), axis "0,0,2" normalized to
                                        // (0,0,1), offsets -5 and 5 give startPt (0,0,-5) and
                                        // endPt (0,0,5). The offsets are already scaled by MultBy
                                        // and the axis is not, so the ends sit in the same units
                                        // as the base point.
                                        sp.startPt = cen + (nrm * d0);
                                        sp.endPt = cen + (nrm * d1);
                                        sp.Radius = rad;
                                        sp.bIsVoid = val == 1;
                                        sp._surfaceType = SurfaceType.Cylinder;
                                        brep.AddToCylinders(sp);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Record layout: obj[1] to obj[3] define the first arc and obj[4] to obj[6] the second,
        /// each passed to CircularArc3d's three-point constructor, which builds an arc from the
        /// first point through the second to the third. obj[7] must be 0; any other flag value adds
        /// nothing.
        /// </summary>
        private void AddHalfCylinder(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                

                IFCHalfCylinder sp = new IFCHalfCylinder();
                Point3d mid1 = Point3d.Origin;
                Point3d e1 = Point3d.Origin;
                Point3d ss1 = Point3d.Origin;

                Point3d mid2 = Point3d.Origin;
                Point3d e2 = Point3d.Origin;
                Point3d ss2 = Point3d.Origin;
                if (GetPoint(obj[1], ref mid1))
                {
                    if (GetPoint(obj[2], ref e1))
                    {
                        if (GetPoint(obj[3], ref ss1))
                        {
                            if (GetPoint(obj[4], ref mid2))
                            {
                                if (GetPoint(obj[5], ref e2))
                                {
                                    if (GetPoint(obj[6], ref ss2))
                                    {
                                        int val = 0;
                                        if (GetInt(obj[7], ref val))
                                        {
                                            if (val == 0)
                                            {
                                                CircularArc3d cr1 = new CircularArc3d(mid1, e1, ss1);
                                                CircularArc3d cr2 = new CircularArc3d(mid2, e2, ss2);
                                                sp._curves.Add(cr1);
                                                sp._curves.Add(cr2);
                                                sp._surfaceType = SurfaceType.HalfCylinder;
                                                brep.AddToHalfCylinders(sp);
                                            }
                                            
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

        }


        /// <summary>
        /// Record layout: obj[1] base centre, obj[2] apex, obj[3] half angle (rounded, not scaled),
        /// obj[4] lower bound, obj[5] axis of symmetry, obj[6] reference axis, obj[7] length,
        /// obj[8] radius, obj[9] void flag. Each field is stored as it parses, but the cone joins
        /// the brep only if every field up to obj[9] parses.
        /// </summary>
        private void AddCone(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                IFCCone sp = new IFCCone();

                Point3d pt = Point3d.Origin;

                if (GetPoint(obj[1], ref pt))
                {
                    sp.BaseCenter = pt;
                    Point3d apx = Point3d.Origin;
                    if (GetPoint(obj[2], ref apx))
                    {
                        sp.Apex = apx;
                        double angle = 0;
                        if (GetDoubleNoScale(obj[3], ref angle))
                        {
                            sp.HalfAngle = angle;
                            double low = 0;
                            if (GetDouble(obj[4], ref low))
                            {
                                sp.LowerBound = low;
                                Vector3d v1 = Vector3d.XAxis;
                                if (GetVector(obj[5], ref v1))
                                {
                                    sp.AxisOfSymmetry = v1;
                                    Vector3d v2 = Vector3d.XAxis;
                                    if (GetVector(obj[6], ref v2))
                                    {
                                        sp.ReferenceAxis = v2;
                                        double length = 0;
                                        if (GetDouble(obj[7], ref length))
                                        {
                                            double rad = 0;
                                            if (GetDouble(obj[8], ref rad))
                                            {
                                                int isvoid = 0;
                                                if (GetInt(obj[9], ref isvoid))
                                                {
                                                    sp.bIsVoid = isvoid == 1;
                                                    sp.Radius = rad;
                                                    sp.Length = length;
                                                    sp._surfaceType = SurfaceType.Cone;
                                                    brep.AddToCones(sp);
                                                    
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

        }


        /// <summary>
        /// Record layout: obj[1] centre, obj[2] and obj[3] start and end angles (rounded, not
        /// scaled), obj[4] major radius, obj[5] minor radius, obj[6] axis of symmetry, obj[7]
        /// reference axis, obj[8] lemon flag (any non-zero), obj[9] void flag (only 1).
        /// </summary>
        private void AddTorus(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                IFCTorus sp = new IFCTorus();

                Point3d pt = Point3d.Origin;

                if (GetPoint(obj[1], ref pt))
                {
                    sp.Center = pt;
                    double pa1 = 0;
                    if (GetDoubleNoScale(obj[2], ref pa1))
                    {
                        sp.ds21 = pa1;
                        double pa2 = 0;
                        if (GetDoubleNoScale(obj[3], ref pa2))
                        {
                            sp.ds22 = pa2;
                            double rad1 = 0;
                            if (GetDouble(obj[4], ref rad1))
                            {
                                sp.MajorRadius = rad1;
                                double rad2 = 0;
                                if (GetDouble(obj[5], ref rad2))
                                {
                                    sp.MinorRadius = rad2;
                                    Vector3d v1 = Vector3d.XAxis;
                                    if (GetVector(obj[6], ref v1))
                                    {
                                        sp.AxisOfSymmetry = v1;
                                        Vector3d v2 = Vector3d.XAxis;
                                        if (GetVector(obj[7], ref v2))
                                        {
                                            int val = 0;
                                            if (GetInt(obj[8], ref val))
                                            {
                                                int val1 = 0;
                                                if (GetInt(obj[9], ref val1))
                                                {
                                                    sp.bIsVoid = val1 == 1;
                                                    sp.IsLemon = val != 0;
                                                    sp.ReferenceAxis = v2;
                                                    sp.FullTorus = true;
                                                    // A torus is marked full unless the owning part's
                                                    // ExtendedType is exactly "ELBOW". The check reads
                                                    // brep._plnt, so the caller must set _plnt before
                                                    // AddToAllBreps, as AddOneEnt and AddCombinedEnts
                                                    // do.
                                                    if (brep._plnt.ExtendedType.Equals("ELBOW"))
                                                    {
                                                        sp.FullTorus = false;
                                                    }

                                                    sp._surfaceType = SurfaceType.Torus;
                                                    Vector3d refv = sp.ReferenceAxis;
                                                    Vector3d axis = sp.AxisOfSymmetry;
                                                    CircularArc3d arc = new CircularArc3d(sp.Center, axis, refv, sp.MajorRadius, sp.ds21, sp.ds22);
                                                    Point3d pt1 = arc.StartPoint;
                                                    Point3d pt2 = arc.EndPoint;
                                                    Vector3d nrm1 = (pt1 - sp.Center).GetNormal();
                                                    Vector3d nrm2 = (pt2 - sp.Center).GetNormal();
                                                    // The start angle from obj[2] is also kept as Angle;
                                                    // the end angle stays in ds22.
                                                    sp.Angle = pa1;

                                                    brep.AddToToruses(sp);
                                                }
                                            }
                                                
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Stored as an IFCHalfCylinder flagged as a reducer. Each end is a full circle built from
        /// a centre, a unit normal and a scaled radius: obj[1] and obj[2] are the centres, obj[3]
        /// and obj[4] the normals, obj[5] and obj[6] the radii, obj[7] a flag that must be 0.
        /// AddToAllBreps requires exactly nine entries, and this method reads up to obj[7].
        /// </summary>
        private void AddEccReducer(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                IFCHalfCylinder sp = new IFCHalfCylinder();
                sp._isReducer = true;
                Point3d mid1 = Point3d.Origin;
                Point3d mid2 = Point3d.Origin;
              
                if (GetPoint(obj[1], ref mid1))
                {
                    if (GetPoint(obj[2], ref mid2))
                    {
                        Vector3d nrm1 = Vector3d.XAxis;
                        Vector3d nrm2 = Vector3d.XAxis;
                        if (GetVector(obj[3], ref nrm1))
                        {
                            if (GetVector(obj[4], ref nrm2))
                            {
                                double rad1 = 0;
                                double rad2 = 0;
                                if (GetDouble(obj[5], ref rad1))
                                {
                                    if (GetDouble(obj[6], ref rad2))
                                    {
                                        int val = 0;
                                        if (GetInt(obj[7], ref val))
                                        {
                                            if (val == 0)
                                            {
                                                CircularArc3d cr1 = new CircularArc3d(mid1, nrm1, rad1);
                                                CircularArc3d cr2 = new CircularArc3d(mid2, nrm2, rad2);
                                                sp._curves.Add(cr1);
                                                sp._curves.Add(cr2);
                                                sp._surfaceType = SurfaceType.HalfCylinder;
                                                brep.AddToHalfCylinders(sp);
                                            }

                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Record layout: obj[1] centre, obj[2] normal, obj[3] radius. The result goes to
        /// brep._curves rather than a surface list, converted to PointXYZ and VectorXYZ.
        /// </summary>
        private void AddCircle(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                CECircle cc = new CECircle();
                Point3d cen = Point3d.Origin;
                if (GetPoint(obj[1], ref cen))
                {
                    Vector3d nrm = Vector3d.XAxis;
                    if (GetVector(obj[2], ref nrm))
                    {
                        double rad = 0;
                        if (GetDouble(obj[3], ref rad))
                        {
                            cc.Center = new PointXYZ(cen.X, cen.Y, cen.Z);
                            cc.Normal = new VectorXYZ(nrm.X, nrm.Y, nrm.Z);
                            cc.Radius = rad;
                            brep._curves.Add(cc);
                        }
                    }
                }
            }
            catch
            {
            }



        }

        /// <summary>
        /// Two points make one line segment in brep._curves; if either point fails to parse,
        /// nothing is added.
        /// </summary>
        private void AddLine(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                CELine cc = new CELine();
                Point3d pt1 = Point3d.Origin;
                Point3d pt2 = Point3d.Origin;
                if (GetPoint(obj[1], ref pt1))
                {
                    if (GetPoint(obj[2], ref pt2))
                    {
                        cc.StartPt = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                        cc.EndPt = new PointXYZ(pt2.X, pt2.Y, pt2.Z);
                        brep._curves.Add(cc);
                    }
                    
                }
            }
            catch
            {
            }



        }

        /// <summary>
        /// Record layout: obj[1] first point, obj[2] normal, obj[3] radius, obj[4] and obj[5] the
        /// other two points. The radius is stored as CalculatedRadius alongside the three points.
        /// </summary>
        private void AddArc(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                CEArc cc = new CEArc();
                Point3d pt1 = Point3d.Origin;
                
                if (GetPoint(obj[1], ref pt1))
                {
                    cc.Pt1 = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                    Vector3d nrm = Vector3d.XAxis;
                    if (GetVector(obj[2], ref nrm))
                    {
                        cc.Normal = new VectorXYZ(nrm.X, nrm.Y, nrm.Z);
                        double r = 0;
                        if (GetDouble(obj[3], ref r))
                        {
                            Point3d pt2= Point3d.Origin;
                            Point3d pt3 = Point3d.Origin;
                            if (GetPoint(obj[4], ref pt2))
                            { 
                                if (GetPoint(obj[5], ref pt3))
                            {
                                cc.Pt2 = new PointXYZ(pt2.X, pt2.Y, pt2.Z);
                                cc.Pt3 = new PointXYZ(pt3.X, pt3.Y, pt3.Z);
                                cc.CalculatedRadius = r;
                                brep._curves.Add(cc);
                            }
                                    
                        }
                    }
                    }
                }
            }
            catch
            {
            }
            
        }


        /// <summary>
        /// Walks a sequence of tagged segments, where "LINE" is followed by two points and "ARC" by
        /// five fields in the AddArc order. Example: [POLYLINE, LINE, p1, p2, ARC, a, n, r, b, c]
        /// has 10 entries. At i=1 the line uses indices 2 and 3, and i becomes 4. At i=4 the arc
        /// uses indices 5 to 9, i becomes 8 and then 9, and "c" matches no tag, so the loop moves
        /// on and ends.
        /// </summary>
        private void AddPolyline(StringCollection obj, ref BrepSimpleClone brep)
        {
            
            try
            {
                for (int i=1; i < obj.Count; i++)
                {
                    if (obj.Count <= i)
                    {
                        break;
                    }
                    string crvType = obj[i];
                    if (crvType.Equals("LINE"))
                    {

                        // Stops the whole walk when the two points a LINE needs are not all
                        // present, so a truncated tail is dropped instead of read out of range.
                        if (obj.Count <= i+2)
                        {
                            break;
                        }
                        CELine cc = new CELine();
                        Point3d pt1 = Point3d.Origin;
                        Point3d pt2 = Point3d.Origin;
                        if (GetPoint(obj[i + 1], ref pt1))
                        {
                            if (GetPoint(obj[i + 2], ref pt2))
                            {
                                cc.StartPt = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                                cc.EndPt = new PointXYZ(pt2.X, pt2.Y, pt2.Z);
                                brep._curves.Add(cc);
                            }
                        }
                        // Together with the loop's own increment this moves i three places, onto
                        // the tag after the two points.
                        i = i + 2;
                    }
                    else if (crvType.Equals("ARC"))
                    {
                        if (obj.Count <= i+5)
                        {
                            break;
                        }
                        CEArc cc = new CEArc();
                        Point3d pt1 = Point3d.Origin;

                        if (GetPoint(obj[i + 1], ref pt1))
                        {
                            cc.Pt1 = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                            Vector3d nrm = Vector3d.XAxis;
                            if (GetVector(obj[i + 2], ref nrm))
                            {
                                cc.Normal = new VectorXYZ(nrm.X, nrm.Y, nrm.Z);
                                double r = 0;
                                if (GetDouble(obj[i + 3], ref r))
                                {
                                    Point3d pt2 = Point3d.Origin;
                                    Point3d pt3 = Point3d.Origin;
                                    if (GetPoint(obj[i + 4], ref pt2))
                                    {
                                        if (GetPoint(obj[i + 5], ref pt3))
                                        {
                                            cc.Pt2 = new PointXYZ(pt2.X, pt2.Y, pt2.Z);
                                            cc.Pt3 = new PointXYZ(pt3.X, pt3.Y, pt3.Z);
                                            cc.CalculatedRadius = r;
                                            brep._curves.Add(cc);
                                        }

                                    }
                                }
                            }
                        }
                        // This moves i only five places in total, onto the arc's last point
                        // string. That string matches neither tag, so the next pass simply steps
                        // over it to the following tag.
                        i = i + 4;
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Every pair of neighbouring points becomes one line segment, so n points give n-1
        /// segments. For [3DPOLYLINE, p1, p2, p3] the result is p1-p2 and p2-p3. A point that fails
        /// to parse drops both segments that touch it.
        /// </summary>
        private void Add3dPolyline(StringCollection obj, ref BrepSimpleClone brep)
        {

            try
            {
                for (int i = 1; i < obj.Count - 1; i++)
                {
                    string pt1s = obj[i];
                    string pt2s = obj[i + 1];
                    CELine cc = new CELine();
                    Point3d pt1 = Point3d.Origin;
                    Point3d pt2 = Point3d.Origin;
                    if (GetPoint(pt1s, ref pt1))
                    {
                        if (GetPoint(pt2s, ref pt2))
                        {
                            cc.StartPt = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                            cc.EndPt = new PointXYZ(pt2.X, pt2.Y, pt2.Z);
                            brep._curves.Add(cc);
                        }
                    }
                }
            }
            catch
            {
            }

        }


        /// <summary>
        /// Record layout: obj[1] centre, obj[2] normal, obj[3] major radius, obj[4] minor radius,
        /// obj[5] major axis direction, obj[6] minor axis direction. Both axes are normalized by
        /// GetVector and stored as PointXYZ values, while the lengths are kept in the radii.
        /// </summary>
        private void AddEllipse(StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                CEEllipse cc = new CEEllipse();
                Point3d cen = Point3d.Origin;
                if (GetPoint(obj[1], ref cen))
                {
                    Vector3d nrm = Vector3d.XAxis;
                    if (GetVector(obj[2], ref nrm))
                    {
                        double rad = 0;
                        double rad2 = 0;
                        if (GetDouble(obj[3], ref rad))
                        {
                            if (GetDouble(obj[4], ref rad2))
                            {
                                cc.Center = new PointXYZ(cen.X, cen.Y, cen.Z);
                                cc.Normal = new VectorXYZ(nrm.X, nrm.Y, nrm.Z);
                                Vector3d nrm1 = Vector3d.XAxis;
                                if (GetVector(obj[5], ref nrm1))
                                {
                                    Vector3d nrm2 = Vector3d.XAxis;
                                    if (GetVector(obj[6], ref nrm2))
                                    {
                                        cc.MajorAxis = new PointXYZ(nrm1.X, nrm1.Y, nrm1.Z);
                                        cc.MinorAxis = new PointXYZ(nrm2.X, nrm2.Y, nrm2.Z);
                                        cc.MajorRadius = rad;
                                        cc.MinorRadius = rad2;
                                        brep._curves.Add(cc);
                                    }
                                }


                            }
                        }
                    }
                }
            }
            catch
            {
            }



        }


        /// <summary>
        /// Unlike the other Add methods, this one has no try block, so an exception here reaches
        /// the caller; on the ProgressAllObjectIds path that is the per-part catch, which skips the
        /// rest of that part.
        /// </summary>
        private void AddNurbSurface(StringCollection obj, ref BrepSimpleClone brep)
        {
            
            

            IFCNurbSurface nurb = new IFCNurbSurface();

            IFCNurbCurve crv = null;
            CELine cline = null;
            CEArc ec = null;
            CEEllipse ee = null;
            CECircle cir = null;
          

            List<string> crvList = new List<string>();
            List<string> crvListArc = new List<string>();
            List<string> crvListEllips = new List<string>();
            List<string> crvListLine = new List<string>();
            

            bool bCrv = false;
            bool bArc = false;
            bool bLine = false;
            bool bEllips = false; 

            // Each entry is tested against every keyword independently. Plain properties use
            // "key=value", where a value must split into exactly two parts on '=', and the
            // repeated keys controlPoint, uKnot, vKnot and weight append to lists in the order
            // they appear.
            for (int i=1; i < obj.Count; i++)
            {
                string s = obj[i];
                if (s.Contains("degreeInU"))
                {
                    string[] val = s.Split('=');
                    if (val.Length == 2)
                    {
                        int number = 0;
                        if (GetInt(val[1], ref number))
                        {
                            nurb.degreeInU = number;
                        }
                    }
                }

                if (s.Contains("degreeInV"))
                {
                    string[] val = s.Split('=');
                    if (val.Length == 2)
                    {
                        int number = 0;
                        if (GetInt(val[1], ref number))
                        {
                            nurb.degreeInV = number;
                        }
                    }
                }

                if (s.Contains("numControlPointsInU"))
                {
                    string[] val = s.Split('=');
                    if (val.Length == 2)
                    {
                        int number = 0;
                        if (GetInt(val[1], ref number))
                        {
                            nurb.numControlPointsInU = number;
                        }
                    }
                }

                if (s.Contains("numControlPointsInV"))
                {
                    string[] val = s.Split('=');
                    if (val.Length == 2)
                    {
                        int number = 0;
                        if (GetInt(val[1], ref number))
                        {
                            nurb.numControlPointsInV = number;
                        }
                    }
                }

                if (s.Contains("controlPoint"))
                {
                    string[] val = s.Split('=');
                    if (val.Length == 2)
                    {
                        Point3d pt = Point3d.Origin;
                        if (GetPoint(val[1], ref pt))
                        {

                            nurb.ControlPoints.Add(pt);
                        }
                    }
                }

                if (s.Contains("uKnot"))
                {
                    string[] val = s.Split('=');
                    if (val.Length == 2)
                    {
                        double number = 0;
                        if (GetDouble(val[1], ref number))
                        {
                            nurb.uKnots.Add(number);
                        }
                    }
                }

                if (s.Contains("vKnot"))
                {
                    string[] val = s.Split('=');
                    if (val.Length == 2)
                    {
                        double number = 0;
                        if (GetDouble(val[1], ref number))
                        {
                            nurb.vKnots.Add(number);
                        }
                    }
                }

                if (s.Contains("weight"))
                {
                    string[] val = s.Split('=');
                    if (val.Length == 2)
                    {
                        double number = 0;
                        if (GetDouble(val[1], ref number))
                        {
                            nurb.weights.Add(number);
                        }
                    }
                }

                    
                    // Every curve block uses the same marker scheme. The buffer is filled before
                    // the start and end markers are tested, so the start marker itself is not
                    // stored but the end marker is, as the buffer's last entry. Each end marker
                    // also resets its buffer.
                    if (bLine)
                {
                    crvListLine.Add(s);
                }
                if (s.Equals("CrvTypeLINE"))
                {
                    bLine = true;
                    cline = new CELine();
                }

                if (s.Equals("CrvTypeLINE_END"))
                {
                    bLine = false;
                    // More than two entries means at least two point strings plus the end marker;
                    // the first two are read as the start and end points.
                    if (crvListLine.Count > 2)
                    {
                        Point3d pt1 = Point3d.Origin;
                        Point3d pt2 = Point3d.Origin;
                        if (GetPoint(crvListLine[0], ref pt1))
                        {
                            if (GetPoint(crvListLine[1], ref pt2))
                            {
                                cline.StartPt = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                                cline.EndPt = new PointXYZ(pt2.X, pt2.Y, pt2.Z);
                                nurb.lineCurves.Add(cline);
                            }
                        }
                    }
                    crvListLine = new List<string>();
                }


                if (bArc)
                {
                    crvListArc.Add(s);
                }
                if (s.Equals("CrvTypeARC"))
                {
                    bArc = true;
                    ec = new CEArc();
                    cir = new CECircle();
                }

                if (s.Equals("CrvTypeARC_END"))
                {
                    bArc = false;
                    // Exactly seven entries means six fields plus the end marker: three points, a
                    // normal, a scaled radius, and a kind string. The kind "Circle" stores a
                    // circle centred on the first point; any other kind stores an arc through the
                    // three points.
                    if (crvListArc.Count == 7)
                    {
                        Point3d pt1 = Point3d.Origin;
                        Point3d pt2 = Point3d.Origin;
                        Point3d pt3 = Point3d.Origin;
                        Vector3d nrm = Vector3d.ZAxis;
                        double r = 0;
                        if (GetPoint(crvListArc[0], ref pt1))
                        {
                            if (GetPoint(crvListArc[1], ref pt2))
                            {
                                if (GetPoint(crvListArc[2], ref pt3))
                                {
                                    if (GetVector(crvListArc[3], ref nrm))
                                    {
                                        if (GetDouble(crvListArc[4], ref r))
                                        {
                                            if (crvListArc[5].Equals("Circle"))
                                            {
                                                cir.Center = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                                                cir.Radius = r;
                                                cir.Normal = new VectorXYZ(nrm.X, nrm.Y, nrm.Z);
                                                nurb.circleCurves.Add(cir);
                                            }
                                            else
                                            {
                                                ec.Pt1 = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                                                ec.CalculatedRadius = r;
                                                ec.Pt2 = new PointXYZ(pt2.X, pt2.Y, pt2.Z);
                                                ec.Pt3 = new PointXYZ(pt3.X, pt3.Y, pt3.Z);
                                                ec.Normal = new VectorXYZ(nrm.X, nrm.Y, nrm.Z);
                                                nurb.arcleCurves.Add(ec);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    crvListArc = new List<string>();
                }



                if (bEllips)
                {
                    crvListEllips.Add(s);
                }
                if (s.Equals("CrvTypeELLIPSE"))
                {
                    bEllips = true;
                    ee = new CEEllipse();
                }

                if (s.Equals("CrvTypeELLIPSE_END"))
                {
                    bEllips = false;
                    // Exactly five entries means four fields plus the end marker: centre, major
                    // radius, minor radius and normal, with both radii scaled by MultBy.
                    if (crvListEllips.Count == 5)
                    {
                        Point3d pt1 = Point3d.Origin;
                        Vector3d nrm = Vector3d.ZAxis;
                        double rmi = 0;
                        double rmj = 0;
                        if (GetPoint(crvListEllips[0], ref pt1))
                        {
                            if (GetDouble(crvListEllips[1], ref rmi))
                            {
                                if (GetDouble(crvListEllips[2], ref rmj))
                                {
                                    if (GetVector(crvListEllips[3], ref nrm))
                                    {
                                        ee.Center = new PointXYZ(pt1.X, pt1.Y, pt1.Z);
                                        ee.MajorRadius = rmi;
                                        ee.MinorRadius = rmj;
                                        ee.Normal = new VectorXYZ(nrm.X, nrm.Y, nrm.Z);
                                        nurb.ellipsCurves.Add(ee);
                                    }
                                }
                            }
                        }

                    }
                    crvListEllips = new List<string>();
                }

                if (bCrv)
                {
                    crvList.Add(s);
                }
                if (s.Equals("CrvTypeNURB"))
                {
                    bCrv = true;
                    crv = new IFCNurbCurve();
                }

                // The buffered entries are matched in else-if order, GCrv, CTRLCrv, KnCrv, WCrv,
                // StartPointCrv, EndPointCrv, so each entry feeds at most one field. Knots and
                // weights go through GetDouble and are scaled like lengths.
                if (s.Equals("CrvTypeNURB_END"))
                {
                    bCrv = false;
                    foreach (string s1 in crvList)
                    {
                        if (s1.Contains("GCrv"))
                        {
                            string[] val = s1.Split('=');
                            if (val.Length == 2)
                            {
                                int number = 0;
                                if (GetInt(val[1], ref number))
                                {
                                    crv.degree = number;
                                }
                            }
                        }
                        else if (s1.Contains("CTRLCrv"))
                        {
                            string[] val1 = s1.Split('=');
                            if (val1.Length == 2)
                            {
                                Point3d pt = Point3d.Origin;
                                if (GetPoint(val1[1], ref pt))
                                {
                                    crv.ControlPoints.Add(pt);
                                }
                            }
                        }
                        else if (s1.Contains("KnCrv"))
                        {
                            string[] val1 = s1.Split('=');
                            if (val1.Length == 2)
                            {
                                double number = 0;
                                if (GetDouble(val1[1], ref number))
                                {
                                    crv.uKnots.Add(number);
                                }
                            }
                        }
                        else if (s1.Contains("WCrv"))
                        {
                            string[] val1 = s1.Split('=');
                            if (val1.Length == 2)
                            {
                                double number = 0;
                                if (GetDouble(val1[1], ref number))
                                {
                                    crv.weights.Add(number);
                                }
                            }
                        }
                        else if (s1.Contains("StartPointCrv"))
                        {
                            string[] val1 = s1.Split('=');
                            if (val1.Length == 2)
                            {
                                Point3d pt = Point3d.Origin;
                                if (GetPoint(val1[1], ref pt))
                                {
                                    crv.StartPt = pt;
                                }
                            }
                        }
                        else if (s1.Contains("EndPointCrv"))
                        {
                            string[] val1 = s1.Split('=');
                            if (val1.Length == 2)
                            {
                                Point3d pt = Point3d.Origin;
                                if (GetPoint(val1[1], ref pt))
                                {
                                    crv.EndPt = pt;
                                }
                            }
                        }
                    }
                    // The curve is added even when none of its entries parsed, so an empty block
                    // still yields an IFCNurbCurve.
                    nurb.nurbCurves.Add(crv);
                    crvList = new List<string>();
                }

                if (s.Equals("NURBSURFACE_END"))
                {
                    // The surface joins the brep only when this end marker appears. A record
                    // without it builds the surface and then discards it.
                    brep._nurbSurfaces.Add(nurb);
                }
            }
        }

        /// <summary>
        /// Dispatches each record on its first string to the matching Add method, and all shapes go
        /// into the one brep passed in. The count checks make sure every index an Add method reads
        /// exists. For example a CYLINDER needs more than six entries because AddCylinder reads
        /// obj[6]. Records that are empty or have an unknown keyword are ignored.
        /// </summary>
        private void AddToAllBreps(List<StringCollection> objData, ref BrepSimpleClone brep)
        {
            

            for (int i = 0; i < objData.Count; i++)
            {
                StringCollection obj = objData[i];
                if (obj.Count > 0)
                {
                    if (obj[0].Equals("PLANE"))
                    {
                        AddPlane(obj, ref brep);
                    }
                    else if (obj[0].Equals("SPHERE"))
                    {
                        if (obj.Count > 3)
                        {
                            AddSphere(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("CYLINDER"))
                    {
                        if (obj.Count > 6)
                        {
                            AddCylinder(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("HALFCYLINDER"))
                    {
                        // Exactly eight entries: the keyword, six points and the flag.
                        if (obj.Count == 8)
                        {
                            AddHalfCylinder(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("CONE"))
                    {
                        if (obj.Count > 9)
                        {
                            AddCone(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("TORUS"))
                    {
                        if (obj.Count  > 9)
                        {
                            AddTorus(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("ECCREDUCER"))
                    {
                        if (obj.Count == 9)
                        {
                            AddEccReducer(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("CIRCLE"))
                    {
                        // LINE, ARC, CIRCLE and ELLIPSE require exact lengths, so a record with an
                        // extra field is ignored.
                        if (obj.Count == 4)
                        {
                            AddCircle(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("LINE"))
                    {
                        if (obj.Count == 3)
                        {
                            AddLine(obj, ref brep);
                        }

                    }
                    else if (obj[0].Equals("ARC"))
                    {
                        if (obj.Count == 6)
                        {
                            AddArc(obj, ref brep);
                        }

                    }
                    else if (obj[0].Equals("POLYLINE"))
                    {
                        if (obj.Count >= 4)
                        {
                            AddPolyline(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("3DPOLYLINE"))
                    {
                        if (obj.Count >= 3)
                        {
                            Add3dPolyline(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("ELLIPSE"))
                    {
                        if (obj.Count == 7)
                        {
                            AddEllipse(obj, ref brep);
                        }
                    }
                    else if (obj[0].Equals("NURBSURFACE"))
                    {
                        // At least twelve entries are required before parsing starts; the content
                        // is then read by keyword rather than by position.
                        if (obj.Count >= 12)
                        {
                            AddNurbSurface(obj, ref brep);
                        }
                    }
                    else if (obj[0].Contains("TESSELLATE"))
                    {
                        // Matched with Contains, so any keyword that includes TESSELLATE is
                        // accepted.
                        try
                        {
                            IFCTessellate ti = new IFCTessellate();
                            Point3d pt = Point3d.Origin;
                            List<Point3d> points = new List<Point3d>();
                            for (int j = 1; j < obj.Count; j++)
                            {
                                string s = obj[j];
                                // An entry that splits into exactly two parts on '=' closes the
                                // group collected so far; other entries with three comma-separated
                                // parts are points. For [TESSELLATE, k=v, p1, p2, k=v, p3], the
                                // first marker adds an empty group, the second adds [p1,p2], and
                                // p3 is still in the open list when the loop ends, so it is not
                                // added.
                                string[] val = s.Split('=');
                                if (val.Length == 2)
                                {
                                    //add last and got new
                                    ti._AllPoints.Add(points);
                                    points = new List<Point3d>();
                                }
                                else
                                {
                                    string[] val2 = s.Split(',');
                                    if (val2 != null)
                                    {
                                        if (val2.Length == 3)
                                        {
                                            if (GetPoint(s, ref pt))
                                            {
                                                points.Add(pt);
                                            }

                                        }
                                    }

                                    
                                }
                            }
                            
                            // The tessellation is kept only if at least one group was closed, even
                            // an empty one.
                            if (ti._AllPoints.Count > 0)
                            {
                                brep._tesselates.Add(ti);
                            }
                            
                        }
                        catch
                        {
                        }
                    }
                    else if (obj[0].Equals("TEXT") )
                    {
                        // Record layout: obj[1] insertion point, obj[2] a vector that must parse,
                        // obj[3] rotation (rounded, not scaled), obj[4] the text itself, stored as
                        // it is.
                        if (obj.Count >= 5)
                        {
                            try
                            {
                                CEText cet = new CEText();
                                Point3d pt = Point3d.Origin;
                                Vector3d rrotation = Vector3d.ZAxis;
                                if (GetPoint(obj[1], ref pt))
                                {
                                    
                                    if (GetVector(obj[2], ref rrotation))
                                    {
                                        cet.Point = new PointXYZ(pt.X, pt.Y, pt.Z);
                                        double rotation = 0;
                                        if (GetDoubleNoScale(obj[3], ref rotation))
                                        {
                                            cet.rotation = rotation;
                                            cet.Text = obj[4];
                                            brep.Texts.Add(cet);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// When a job has already stopped on cancellation (_bDone), the window closes at once.
        /// Otherwise a Yes answer raises the flag and closes the window while the worker may still
        /// be between checks.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is raised only when the user confirms, so the worker stops at its next
            // check.

            if (_bDone)
            {
                this.Close();
                return;
            }
            if (MessageBox.Show("Are you sure you want to end export now?","Close Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                CancellationPending = true;
                Close();
            }
        }

        /// <summary>
        /// Mode 2 job. It walks the model space of acCurDb once, passes each live entity to
        /// GeneralUtils.SetSelectionData to gather parts into a new DatabaseIds, and appends that
        /// to the global list only if it holds at least one part.
        /// </summary>
        private void SetAllIds()
        {

            DatabaseIds dd = new DatabaseIds();
            dd.db = acCurDb;

            {


                DataLinksManager dlm = null;
                // If no data links manager is available, the job ends without touching the global
                // list, and the window closes with nothing collected.
                GeneralUtils.SetDataLink(ref dlm);
                if (dlm == null)
                {
                    return;
                }

                _filename = System.IO.Path.GetFileNameWithoutExtension(acCurDb.Filename);
                try
                {
                    Plant3DUtils _pnt = new Plant3DUtils();

                    int iTotal = 0;


                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = acCurDb.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(acCurDb.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as BlockTableRecord;

                        foreach (ObjectId objId in btr)
                        {
                            // Erased and effectively erased ids are both skipped; the second check
                            // also covers objects whose owner is erased.
                            if (!objId.IsErased)
                            {
                                if (objId.IsEffectivelyErased)
                                {
                                    continue;
                                }
                                try
                                {
                                    // Cancelling clears the whole global list, including files
                                    // collected by earlier runs, so a later mode 0 run starts with
                                    // nothing.
                                    if (CancellationPending)
                                    {

                                        _bDone = true;
                                        EllaVioGV._databaseIds.Clear();
                                        return;
                                    }
                                    // The last two arguments are openErased false and
                                    // forceOpenOnLockedLayer true, so entities on locked layers
                                    // are still opened for reading.
                                    Entity obje = tr.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false, true) as Entity;
                                    if (_bVisible)
                                    {
                                        if (!obje.Visible)
                                        {
                                            continue;
                                        }
                                    }
                                    // Adds whatever part data the helper finds for this entity to
                                    // dd; the progress count below rises for every entity
                                    // processed, whether or not a part was added.
                                    GeneralUtils.SetSelectionData(ref dd, tr, dlm, objId, true);

                                    iTotal++;
                                    worker.ReportProgress(iTotal);
                                }
                                catch (Exception ee)
                                { }
                            }
                        }
                        

                        // A drawing with no collected parts adds no entry, so the mode 0 bar total
                        // counts only files that contribute parts.
                        if (dd._Plants.Count > 0)
                        {
                            EllaVioGV._databaseIds.Add(dd);
                        }
                    }
                }
                catch (Exception e)
                {
                }

            }
        }
        

        /// <summary>
        /// Only a CYLINDER record with more than six entries produces a brep; any other record
        /// leaves brep unchanged and adds nothing to _AllBreps. The shared properties are set
        /// before the check, so they are stored on brep either way.
        /// </summary>
        private void AddPipe(ref BrepSimpleClone brep, StringCollection col, bool isInsulation, StringCollection entNames, Plant3DPartData plnt)
        {
            
            brep.iEllipCylinder = iEllipCylinder;
            brep.entNames = entNames;
            brep._plnt = plnt;
            

            if (col.Count > 6)
            {
                if (col[0].Equals("CYLINDER"))
                {
                    brep._IsInsulation = isInsulation;
                    AddCylinder(col, ref brep);
                    _AllBreps.Add(brep);
                }
            }
        }

        /// <summary>
        /// The first record of the first group becomes the pipe body in the part's own colour. When
        /// exactly two groups come back, the part has a positive insulation diameter and insulation
        /// export is on, the group whose first record has the larger value in field 4 is added a
        /// second time as insulation.
        /// </summary>
        private void DoPipe(List<List<StringCollection>> objData5, StringCollection entNames, Plant3DPartData plnt)
        {
            if (objData5.Count > 0)
            {
                List<StringCollection> objData = objData5[0];
                BrepSimpleClone brep1 = new BrepSimpleClone();
                AddPipe(ref brep1, objData[0], false, entNames, plnt);
                brep1.RED = plnt.Red;
                brep1.GREEN = plnt.Green;
                brep1.BLUE = plnt.Blue;
            }

             if ((objData5.Count == 2) && (plnt.InsulationDiameter > 0) && EllaVioGV.AddInsulation)
            {
                List<StringCollection> objData = objData5[0];
                List<StringCollection> objData1 = objData5[1];

                if ((objData.Count > 0) && (objData1.Count > 0))
                {
                    StringCollection objCol = objData[0];
                    StringCollection objCol1 = objData1[0];

                    if ((objCol.Count > 6) && (objCol1.Count > 6))
                    {

                        double d1;
                        double d2;
                        // Field 4 is the cylinder radius in AddCylinder's layout. It is compared
                        // here with double.TryParse, unscaled and in the current culture. For
                        // example "60" against "50" picks the first group as insulation; equal
                        // values or a larger second value pick the second.
                        if (double.TryParse(objCol[4], out d1) && (double.TryParse(objCol1[4], out d2)))
                        {
                            if (d1 > d2)
                            {
                                BrepSimpleClone brep = new BrepSimpleClone();
                                AddPipe(ref brep, objCol, true, entNames, plnt);

                                // Insulation uses the global colour unless UsePipeColor is on, in
                                // which case it takes the pipe's own colour.
                                if (!EllaVioGV.UsePipeColor)
                                {
                                    brep.RED = EllaVioGV.R;
                                    brep.GREEN = EllaVioGV.G;
                                    brep.BLUE = EllaVioGV.B;
                                }
                                else
                                {
                                    brep.RED = plnt.Red;
                                    brep.GREEN = plnt.Green;
                                    brep.BLUE = plnt.Blue;
                                }
                            }
                            else
                            {
                                BrepSimpleClone brep = new BrepSimpleClone();
                                AddPipe(ref brep, objCol1, true,entNames, plnt);
                                if (!EllaVioGV.UsePipeColor)
                                {
                                    brep.RED = EllaVioGV.R;
                                    brep.GREEN = EllaVioGV.G;
                                    brep.BLUE = EllaVioGV.B;
                                }
                                else
                                {
                                    brep.RED = plnt.Red;
                                    brep.GREEN = plnt.Green;
                                    brep.BLUE = plnt.Blue;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mode 0 job. It holds a document lock through MgExplodedSolids while it explodes every
        /// collected part of every file, skipping filtered classes, and turns the returned records
        /// into breps in _AllBreps. Exceptions are caught per part, so one failing part does not
        /// stop the others.
        /// </summary>
        private void ProgressAllObjectIds()
        {
            try
            {
                using (MgExplodedSolids obj = new MgExplodedSolids())
                {
                    _AllBreps = new List<BrepSimpleClone>();
                    obj.LockDocument();
                    int iTotal = 0;
                    foreach (DatabaseIds dd in EllaVioGV._databaseIds)
                    {
                        _filename = System.IO.Path.GetFileNameWithoutExtension(dd.db.Filename);
                        foreach (Plant3DPartData plnt in dd._Plants)
                        {
                            try
                            {
                                ObjectId objid = plnt.ObjectId;
                                // An erased or null id is skipped only when it is also not well
                                // behaved; otherwise it goes on to the IsValid and IsResident
                                // checks.
                                if (objid.IsErased || objid.IsEffectivelyErased || objid.IsNull)
                                {
                                    if (!objid.IsWellBehaved)
                                    {
                                        continue;
                                    }
                                }

                                if (!objid.IsValid)
                                {
                                    continue;
                                }
                                if (!objid.IsResident)
                                {
                                    continue;
                                }

                                // Viewports, text, multiline text, points, leaders, helixes,
                                // attribute definitions and any class whose name contains
                                // "Dimension" are not exploded, and neither are parts whose
                                // PnPClassName is "POINT".
                                if (objid.ObjectClass.Name.Equals("AcDbViewport"))
                                {
                                    continue;
                                }

                                if (objid.ObjectClass.Name.Equals("AcDbMText"))
                                {
                                    continue;
                                }

                                if (plnt.PnPClassName.Equals("POINT"))
                                {
                                    continue;
                                }

                                if (objid.ObjectClass.Name.Equals("AcDbText"))
                                {
                                    continue;
                                }

                                if (objid.ObjectClass.Name.Equals("AcDbPoint"))
                                {
                                    continue;
                                }

                                if (objid.ObjectClass.Name.Contains("Dimension"))
                                {
                                    continue;
                                }

                                if (objid.ObjectClass.Name.Contains("AcDbHelix"))
                                {
                                    continue;
                                }

                                if (objid.ObjectClass.Name.Contains("AcDbAttributeDefinition"))
                                {
                                    continue;
                                }

                                if (objid.ObjectClass.Name.Equals("AcDbLeader"))
                                {
                                    continue;
                                }

                                if (_isquazi)
                                {
                                    // iTotal counts records as well as parts, so this cap is
                                    // reached sooner than the part count suggests. Once it is
                                    // passed, every remaining part is skipped, but the loops still
                                    // run to the end.
                                    if (iTotal > EllaVioGV.MaxQuaziNum) 
                                    { 
                                        continue;
                                    }
                                }

                                // On cancel, both the breps built so far and the global part list
                                // are cleared, so GetBrep returns an empty list.
                                if (CancellationPending)
                                {

                                    _bDone = true;
                                    _AllBreps.Clear();
                                    EllaVioGV._databaseIds.Clear();
                                    return;
                                }

                                bool bAdd = true;
                                if (m_bManual)
                                {
                                    if (m_entityfilter.Count > 0)
                                    {
                                        bAdd = false;
                                        foreach (string s in m_entityfilter)
                                        {
                                            if (s.Equals(plnt.PnPClassName))
                                            {
                                                bAdd = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (!bAdd)
                                {
                                    continue;
                                }

                                int icount = 0;
                                // AddToShapes adds this part's record count to iTotal, and the
                                // next line adds one more for the part itself. Three parts with
                                // five records each report 6, 12 and 18 against a bar maximum of
                                // 3.
                                AddToShapes(obj, plnt, objid, ref icount,ref iTotal);

                                iTotal++;

                                _name = objid.ObjectClass.DxfName + " # Faces= " +  icount.ToString();

                                worker.ReportProgress(iTotal);

                            }
                            catch (Exception ee)
                            {

                            }
                        }
                    }

                    obj.UnlockDocument();
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Explodes one part through obj and turns its records into breps: a pipe through DoPipe,
        /// otherwise one brep per solid when blocks are exploded and one combined brep when not.
        /// icount receives the number of records and is added to iTotal.
        /// </summary>
        private void AddToShapes(MgExplodedSolids obj, Plant3DPartData plnt, ObjectId objid, ref int icount, ref int iTotal)
        {
            StringCollection entNames = new StringCollection();
            StringCollection retCollection = new StringCollection();
            // A local copy is passed by ref so the explode call cannot change the iEllipCylinder
            // field.
            int iCylinder = iEllipCylinder;
            obj.ExplodeSolid(objid, EllaVioCurrentGlobalVars.UnitMultiplier(), plnt.PnPClassName, GeneralUtils.GetMaxNumber(), 0, ref entNames, EllaVioGV.m_bExportMesh, true, ref iCylinder, EllaVioGV.bExplodeBlock, plnt.IsBlock, plnt.Mat.Translation, ref retCollection, false);
            List<List<StringCollection>> objData5 = new List<List<StringCollection>>();
            // objData5 receives the explode results as a list of record groups; each record is a
            // StringCollection whose first entry is the keyword that AddToAllBreps or AddPipe
            // dispatches on.
            obj.ConvertFromMgdClass5(ref objData5);
            // Block names beginning with '*' are removed before the names are stored on the breps.
            entNames = RemoveAnynumousBlks(entNames);
            int iadded = 0;
            // The test is case-sensitive and exact, so only PnPClassName "Pipe" takes the pipe
            // path.
            if (plnt.PnPClassName.Equals("Pipe"))
            {
                DoPipe(objData5, entNames, plnt);
                foreach (List<StringCollection> objData in objData5) icount += objData.Count;
            }
            else if (EllaVioGV.bExplodeBlock)
            {
                AddMultipleEnts(objData5, entNames, plnt, ref icount, objid, ref iadded);
            }
            else
            {
                AddCombinedEnts(ref iadded, entNames, plnt, ref icount, objData5, objid);
            }
            iTotal += icount;
        }

        /// <summary>
        /// Builds a sub-part from an XDATA list. The application name becomes the class name, and
        /// each "name=value" entry adds one property name and one value. Entries that do not split
        /// into exactly two parts, such as "a=b=c" or "flag", are skipped. Colour is copied from
        /// the parent part.
        /// </summary>
        private void SetNewPart(XDATAList sup, ref Plant3DPartData subpart,Plant3DPartData plnt)
        {
            subpart.PnPClassName = sup.AppName;
            foreach (string s in sup.PropValues)
            {
                string[] propVals = s.Split('=');
                if (propVals.Length == 2)
                {
                    subpart.PropNames.Add(propVals[0]);
                    subpart.PropValues.Add(propVals[1]);
                }
            }

            subpart.Red = plnt.Red;
            subpart.Green = plnt.Green;
            subpart.Blue = plnt.Blue;
            subpart.IsPlant3d = true; 

        }

        /// <summary>
        /// Example: ["*U12", "VALVE", "*D3"] becomes ["VALVE"]. The order of the kept names is
        /// preserved.
        /// </summary>
        private StringCollection RemoveAnynumousBlks(StringCollection entNamesSub)
        {
            StringCollection st = new StringCollection();
            foreach (string s in entNamesSub)
            {
                if (!s.StartsWith("*"))
                {
                    st.Add(s);
                }
            }
            return st;
        }

        /// <summary>
        /// Builds one brep from one record group, coloured like the part, and appends it to
        /// _AllBreps. iadded and icount are running totals the caller passes through, one per group
        /// and one per record.
        /// </summary>
        private void AddOneEnt(List<StringCollection> objData1, StringCollection entNames, Plant3DPartData plnt,ref int icount,ObjectId id,ref int iadded)
        {
            BrepSimpleClone brep = new BrepSimpleClone();
            brep._plnt = plnt;
            brep.iEllipCylinder = iEllipCylinder;
            brep.entNames = entNames;
            AddToAllBreps(objData1, ref brep);
            iadded += 1;
            icount += objData1.Count;
            brep.RED = plnt.Red;
            brep.GREEN = plnt.Green;
            brep.BLUE = plnt.Blue;
            // StructuralName is written on the shared part object, so every brep made from this
            // part sees the same DXF class name.
            plnt.StructuralName = id.ObjectClass.DxfName;
            _AllBreps.Add(brep);
        }
        /// <summary>
        /// Merges every non-empty record group into a single brep, so a part whose blocks are not
        /// exploded gives one brep. iadded is reset to 0 here, and the brep is added only if at
        /// least one group was non-empty.
        /// </summary>
        private void AddCombinedEnts(ref int iadded, StringCollection entNames, Plant3DPartData plnt, ref int icount, List<List<StringCollection>> objData5,ObjectId id)
        {
            iadded = 0;
            BrepSimpleClone brep = new BrepSimpleClone();
            foreach (List<StringCollection> objData1 in objData5)
            {
                if (objData1.Count != 0)
                {

                    brep.iEllipCylinder = iEllipCylinder;
                    brep.entNames = entNames;
                    brep._plnt = plnt;
                    AddToAllBreps(objData1, ref brep);
                    iadded += 1;
                    icount += objData1.Count;
                }
            }
            if (iadded > 0)
            {
                brep.RED = plnt.Red;
                brep.GREEN = plnt.Green;
                brep.BLUE = plnt.Blue;
                plnt.StructuralName = id.ObjectClass.DxfName;
                _AllBreps.Add(brep);
            }
        }
        /// <summary>
        /// Each non-empty group becomes its own brep through AddOneEnt. All of them share the same
        /// entNames collection and part object.
        /// </summary>
        private void AddMultipleEnts(List<List<StringCollection>> objData5, StringCollection entNames, Plant3DPartData plnt, ref int icount,ObjectId id, ref int iadded)
        {
            foreach (List<StringCollection> objData1 in objData5)
            {
                if (objData1.Count != 0)
                {
                    AddOneEnt(objData1, entNames, plnt, ref icount, id, ref iadded);
                }
            }
        }
        /// <summary>
        /// Mode 1 job. It configures one IFCoutCommon.EntryPoint from the global export settings,
        /// passes it every brep in order, and then asks it to write FilePath. csMessage is filled
        /// only when writing succeeds.
        /// </summary>
        private void GenerateIFC(bool isQuazi)
        {
            try
            {

                // Any release other than IFC2x3 or IFC2x2 is written as IFC4.
                IFCoutCommon.IFCVersion releaseVersion = IFCoutCommon.IFCVersion.IFC4;
                if (_releaseVersion == ReleaseVersion.IFC2x3)
                {
                    releaseVersion = IFCoutCommon.IFCVersion.IFC2x3;
                }
                else if (_releaseVersion == ReleaseVersion.IFC2x2)
                {
                    releaseVersion = IFCoutCommon.IFCVersion.IFC2x2;
                }


                IFCoutCommon.EntryPoint ee = new IFCoutCommon.EntryPoint(0, FilePath, releaseVersion, EllaVioGV.m_bShowColor);
                int iCount = 0;
                ee.ReduceFileSize(EllaVioGV.bReduceFileSize);
                ee.SetNumOFEntities(breps.Count);
                ee.SetExportLayer(EllaVioGV.ExportLayer);

                // Property modes other than Standard and Tabbed are passed on as None.
                IFCoutCommon.ExportedPropertyMode eMode= IFCoutCommon.ExportedPropertyMode.None;
                if (EllaVioGV._ExportedPropertyMode== HelperClasses.ExportedPropertyMode.Standard)
                {
                    eMode = IFCoutCommon.ExportedPropertyMode.Standard;
                }
                else if (EllaVioGV._ExportedPropertyMode == HelperClasses.ExportedPropertyMode.Tabbed)
                {
                    eMode = IFCoutCommon.ExportedPropertyMode.Tabbed;
                }
                ee.SetExportedPropertyMode(eMode);
                ee.SetExportWithValueOnly(EllaVioGV._bExportWithValueOnly);
                ee.SetGroupTabName(EllaVioGV._CustomizedPropsFile.GroupName);


                // Custom property mappings are copied into the exporter's own types only in Tabbed
                // mode, and only when at least one is defined. The component-specific flag is then
                // set for every tab type except "General".
                if ((EllaVioGV._ExportedPropertyMode== HelperClasses.ExportedPropertyMode.Tabbed) && (EllaVioGV._CustomizedPropsFile._CustomizedProps.Count>0))
                {
                    List<IFCoutCommon.CustomizedProps> sss = new List<IFCoutCommon.CustomizedProps>();

                    foreach (Models.CustomizedProps cpro in EllaVioGV._CustomizedPropsFile._CustomizedProps)
                    {
                        IFCoutCommon.CustomizedProps cp = new IFCoutCommon.CustomizedProps();
                        cp.Name = cpro.Name;
                        cp.OrignalName = cpro.OrignalName;
                        List<IFCoutCommon.PropData> ppp = new List<IFCoutCommon.PropData>();
                        foreach (Models.PropData spp in cpro._PropData)
                        {
                            IFCoutCommon.PropData p = new IFCoutCommon.PropData();
                            p.Property = spp.Property;
                            p.ModifiedProperty = spp.ModifiedProperty;
                            ppp.Add(p);
                        }

                        cp._PropData = ppp;



                        sss.Add(cp);

                    }

                    ee.SetcustomProps(sss);
                    ee.SetComponentSpecific(!EllaVioGV._CustomizedPropsFile.TabType.Equals("General"));
                }

                foreach (BrepSimpleClone t in breps)
                {

                    // Cancelling here returns before CreateTheIFCFile, so no file is written, and
                    // it also clears the global part list.
                    if (CancellationPending)
                    {
                        _bDone = true;
                        EllaVioGV._databaseIds.Clear();
                        return;
                    }
                    try
                    {
                        // A brep that throws is skipped, but the counter still advances, so the
                        // bar reaches its maximum even when some breps fail.
                        ee.GenerateIFCModel(t, isQuazi);
                    }
                    catch
                    {
                    }
                    iCount++;
                    worker.ReportProgress(iCount);
                }

                // csMessage is built only when the file was created; the count in it comes from
                // the exporter, not from the number of breps passed in.
                if (ee.CreateTheIFCFile())
                {
                    csMessage = GeneralUtils.GetUnitsUsed(ee.Count().ToString());
                    csMessage += " \n" + FilePath;
                }
            }
            catch (Exception e)
            {
            }

        }
    }
}
