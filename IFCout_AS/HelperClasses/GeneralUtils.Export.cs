/*
 * Collects objects from the active drawing and turns each into a BrepSimpleClone of planes, curved
 * surfaces, curves, texts and tessellations, then hands the list to the IFCoutCommon writer.
 * ProgressAllObjectIds walks the ids inside one locked transaction and calls ProcessOneEntity for
 * each id. For Advance Steel objects ProcessOneEntity uses GetASData (properties, colour, holes,
 * grids, parts); other objects go to Tesselate, which parses the exploder's string records through
 * AddToAllBreps. GenerateIFC then writes every brep, with grid axes and customised property
 * groups, while the status bar progress meter shows the count. Shared state lives in EllaVioGV
 * and EllaVioCurrentGlobalVars: export switches, the saved categories and custom property groups
 * loaded by SetInitialProp and SetGroups, and the unit multiplier that scales parsed lengths.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using IFCout_AS.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;
using Feature = EllaVio.Models.Feature;
using EllaVio.Models;
using EllaVio.HelperClasses;
using MessageView = EllaVio.Views.MessageView;
using MessageConfirmView = EllaVio.Views.MessageConfirmView;
using UnitsView = EllaVio.Views.UnitsView;
using static Autodesk.AdvanceSteel.CADAccess.FilerObject;

namespace IFCout_AS.HelperClasses
{
    public static partial class GeneralUtils
    {
        /// <summary>
        /// Native AutoCAD status bar progress meter with a label and the range minPos to maxPos.
        /// GenerateIFC and ProgressAllObjectIds call it before their loops, advance it with
        /// acedSetStatusBarProgressMeterPos, and finish with acedRestoreStatusBar to bring back the
        /// normal status bar.
        /// </summary>
        [DllImport("accore.dll", EntryPoint = "?acedSetStatusBarProgressMeter@@YAHPEB_WHH@Z",
           CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int acedSetStatusBarProgressMeter(string label, int minPos, int maxPos);

        /// <summary>
        /// Moves the meter to a position inside the range set above. Callers pass a counter that
        /// advances only for entities handled without an exception, so after failures the meter
        /// lags behind the loop.
        /// </summary>
        [DllImport("accore.dll", EntryPoint = "?acedSetStatusBarProgressMeterPos@@YAHH@Z",
           CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int acedSetStatusBarProgressMeterPos(int pos);

        /// <summary>
        /// Removes the progress meter and restores the normal status bar; it is called once after
        /// each loop that drove the meter.
        /// </summary>
        [DllImport("accore.dll", EntryPoint = "?acedRestoreStatusBar@@YAXXZ",
           CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern int acedRestoreStatusBar();

        /// <summary>
        /// Loads the customised property groups from an XML-serialised List&lt;CustomizedProps&gt;
        /// into EllaVioGV._customProps. SetCheckedProp, SetCustomProps, DoCustomTabbedProperties
        /// and GenerateIFC read that list in Tabbed mode. Returns true only when at least one group
        /// was loaded; a missing file returns false and keeps the current list.
        /// </summary>
        internal static bool SetGroups(string FileName, bool shoemessage)
        {
            if (!File.Exists(FileName))
                return false;
            try
            {
                // Clearing first means a file that fails to deserialise leaves an empty list and a
                // false result. GetASData then uses standard property filtering even in Tabbed
                // mode, because its Tabbed branch needs at least one group.
                EllaVioGV._customProps.Clear();


                // Reads through an XmlReader over the open stream; the stream is closed after any
                // read, and the empty catch below absorbs any read or format error.
                System.Xml.Serialization.XmlSerializer reader = new System.Xml.Serialization.XmlSerializer(typeof(List<CustomizedProps>));
                using (FileStream file = new FileStream(FileName, FileMode.Open))
                {
                    XmlReader xmlReader = XmlReader.Create(file);
                    EllaVioGV._customProps = (List<CustomizedProps>)reader.Deserialize(xmlReader);
                    file.Close();
                }
            }
            catch
            {
            }
            return (EllaVioGV._customProps.Count > 0);
        }

        /// <summary>
        /// Checks that the folder of a target file exists and can be written to, by creating a temp
        /// file with a random name there and deleting it again. Example: "out.ifc" has no folder
        /// part, so GetDirectoryName returns an empty string and the method returns false with no
        /// message. A folder the user cannot write to raises UnauthorizedAccessException, which is
        /// shown in a dialog and also returns false.
        /// </summary>
        internal static bool IsFolderValidForSaving(string sfile)
        {
            string sfolder = System.IO.Path.GetDirectoryName(sfile);
            if (string.IsNullOrWhiteSpace(sfolder))
            {
                return false;
            }
            try
            {
                if (!System.IO.Directory.Exists(sfolder))
                {
                    return false;
                }
                // To test if the application can write in the directory, we will test by creating a temp file.
                using (System.IO.File.Create(System.IO.Path.Combine(sfolder, System.IO.Path.GetRandomFileName()), 1, System.IO.FileOptions.DeleteOnClose))
                {
                }
                //It can create the file.
                return true;
            }
            catch (System.Exception ex) when (ex is System.UnauthorizedAccessException || ex is System.IO.IOException || ex is System.Security.SecurityException)
            {
                string message = "Cannot save to select folder: " + ex.Message;
                GeneralUtils.DisplayMessage(message);
                return false;
            }
        }

        /// <summary>
        /// Public entry point for the same writability check, so code outside this assembly can
        /// test an output path before exporting.
        /// </summary>
        public static bool isValidFolder(string sfile)
        {
            return IsFolderValidForSaving(sfile);
        }

        /// <summary>
        /// Builds the summary text shown after an export: the entity count, passed in as text,
        /// followed by the current unit multiplier. That multiplier is the same factor MultBy
        /// applies to every parsed length.
        /// </summary>
        public static string GetUnitsUsed(string snum)
        {
            string units = snum + @" Entities have been added to IFC file " +
                @" Units multipication factor: " + EllaVioCurrentGlobalVars.UnitMultiplier().ToString();

            return units;
        }

        /// <summary>
        /// Returns true at once when units are already set; otherwise it shows the modal units
        /// dialog and returns its OK result. Errors are shown as "Error IFC-15". That text does not
        /// contain "Error IFCout", so DisplayMessage does not forward it to the error report.
        /// </summary>
        public static bool SetUnits()
        {
            try
            {
                if (EllaVioCurrentGlobalVars._bUnitsSet)
                {
                    return true;
                }
                EllaVio.Views.UnitsView diag = new EllaVio.Views.UnitsView();
                diag.ShowDialog();
                if (diag.OK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                String s = "Error IFC-15: " + ex.Message;
                DisplayMessage(s);
                return false;
            }
        }

        /// <summary>
        /// Two points count as the same when they are less than 0.1 drawing units apart: (0,0,0)
        /// and (0,0,0.05) match, while (0,0,0) and (0.1,0,0) do not.
        /// </summary>
        private static bool SamePoint(Point3d pt1, Point3d pt2)
        {
            return (pt1.DistanceTo(pt2) < 0.1);
        }

        /// <summary>
        /// Converts a drawing length to export units and rounds it to EllaVioGV.RoundVal
        /// decimals. Example with a multiplier of 25.4 and RoundVal 2: 1.234 becomes 31.3436 and is
        /// returned as 31.34. GetPoint, GetDouble and the parsers built on them pass every length
        /// through here, while angles and direction vectors skip it.
        /// </summary>
        public static double MultBy(double val)
        {
            return Math.Round(val * EllaVioCurrentGlobalVars.UnitMultiplier(), EllaVioGV.RoundVal);
        }

        /// <summary>
        /// Parses a number with invariant culture and NumberStyles.Any. Null, NaN and infinity give
        /// 1; text that does not parse gives 0, because TryParse leaves k at 0. AllowThousands is
        /// part of Any, so "1,5" reads as 15, not 1.5. GetPoint and GetVector split on commas
        /// first, so their coordinates never reach here with a comma.
        /// </summary>
        public static double ConvertToDouble(string Value)
        {
            if (Value == null)
                return 1;

            double k = 0;
            double.TryParse(Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out k);

            if (double.IsNaN(k) || double.IsInfinity(k))
                return 1;

            return k;
        }

        /// <summary>
        /// Calls ZoomExtents on the COM application object through late binding. Any failure is
        /// ignored and the view stays as it was.
        /// </summary>
        public static void RefreshDB()
        {
            try
            {
                var acadApp = Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
                acadApp.GetType().InvokeMember("ZoomExtents", System.Reflection.BindingFlags.InvokeMethod, null, acadApp, null);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets Visible to bval on every entity SelectAll returns. Each entity is opened for write,
        /// including those on locked layers, and the transaction is committed so the change stays
        /// in the drawing. If the selection is cancelled or empty, nothing changes but the
        /// transaction still commits.
        /// </summary>
        public static void ShowAll(bool bval)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction acTrans = acDoc.Database.TransactionManager.StartTransaction())
            {
                PromptSelectionResult selRes = acDoc.Editor.SelectAll();
                if (selRes.Status == PromptStatus.OK)
                {
                    SelectionSet selSet = selRes.Value;
                    foreach (SelectedObject selectedObject in selSet)
                    {
                        if (selectedObject != null)
                        {
                            if (selectedObject.ObjectId.IsErased == false)
                            {
                                if (selectedObject.ObjectId.IsEffectivelyErased == false)
                                {
                                    Entity ent = acTrans.GetObject(selectedObject.ObjectId, OpenMode.ForWrite, false, true) as Entity;
                                    if (ent != null)
                                    {
                                        ent.Visible = bval;
                                    }
                                }
                            }
                        }
                    }
                }
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Applies the same visibility change to a given set of ids, such as the allids filled by
        /// SetAllEntities or SetAllEntitiesFull. Objects that are not entities are skipped, because
        /// the as-cast yields null; erased ids are tested only after the object has been opened.
        /// </summary>
        public static void ShowElements(ObjectIdCollection allids, bool bval)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction acTrans = acDoc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId ent_id in allids)
                {
                    Entity myEnt = acTrans.GetObject(ent_id, OpenMode.ForWrite, false, true) as Entity;

                    if (myEnt != null)
                    {
                        if (ent_id.IsErased == false && ent_id.IsEffectivelyErased == false)
                        {
                            myEnt.Visible = bval;
                        }
                    }
                }
                acTrans.Commit();
            }
        }

        /// <summary>
        /// Whitelist of class names that count as exportable: the listed plant, structure, block,
        /// solid, surface, region and curve classes, plus any class whose name starts with AecsDb
        /// or AecDb. Matching is exact and case-sensitive; every other class, such as text or
        /// dimensions, returns false.
        /// </summary>
        public static bool IsValidEntilty(ObjectId id)
        {
            if (
            id.ObjectClass.Name.Equals("AcPpDb3dEquipment") ||
            id.ObjectClass.Name.Equals("AcPpDb3dSupport") ||
            id.ObjectClass.Name.Equals("AcPpDb3dPipeInlineAsset") ||
            id.ObjectClass.Name.Equals("AcPpDb3dPipe") ||

            id.ObjectClass.Name.Equals("AcPpDb3dStructureMember") ||
            id.ObjectClass.Name.Equals("AcPpDb3dStructureGrating") ||
            id.ObjectClass.Name.Equals("AcPpDb3dStructureStair") ||
            id.ObjectClass.Name.Equals("AcPpDb3dStructureRailing") ||

            id.ObjectClass.Name.Equals("AcPpDb3dStructurePlate") ||
            id.ObjectClass.Name.Equals("AcPpDb3dStructureLadder") ||
            id.ObjectClass.Name.Equals("AcPpDb3dStructureAnchorage") ||
            id.ObjectClass.Name.Equals("AcDbBlockReference") ||

            id.ObjectClass.Name.Equals("AcPpDb3dConnector") ||
            id.ObjectClass.Name.Equals("AcDbSurface") ||
            id.ObjectClass.Name.Equals("AcDb3dSolid") ||
            id.ObjectClass.Name.Equals("AcDbRegion") ||

            id.ObjectClass.Name.Equals("AcDbLine") ||
            id.ObjectClass.Name.Equals("AcDbCircle") ||
            id.ObjectClass.Name.Equals("AcDbArc") ||
            id.ObjectClass.Name.Equals("AcDbEllipse") ||

            id.ObjectClass.Name.Equals("AcDb3dPolyline") ||
            id.ObjectClass.Name.Equals("AcDbPolyline") ||
            id.ObjectClass.Name.Equals("AcDbRegion") ||

            id.ObjectClass.Name.StartsWith("AecsDb") ||
            id.ObjectClass.Name.StartsWith("AecDb")
            )
                return true;
            return false;
        }

        /// <summary>
        /// Shows a modal confirmation dialog with the text s and returns true only when the user
        /// confirms with OK; closing the dialog any other way returns false.
        /// </summary>
        public static bool MessageAsk(string s)
        {
            EllaVio.Views.MessageConfirmView diag = new EllaVio.Views.MessageConfirmView(s);
            diag.ShowDialog();
            if (diag.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shows s in a modal message dialog first, so the user sees the message before any
        /// reporting is tried. Only texts containing "Error IFCout" are also sent to IFCoutCommon's
        /// ReportError, and failures in that reporting are swallowed so they never escape this
        /// call.
        /// </summary>
        public static void DisplayMessage(string s)
        {
            EllaVio.Views.MessageView diag = new EllaVio.Views.MessageView(s);
            diag.ShowDialog();

            //sent to log if Error is generated
            if (s.Contains("Error IFCout"))
            {
                try
                {
                    IFCoutCommon.EntryPoint _IfcUtils = new IFCoutCommon.EntryPoint();
                    _IfcUtils.ReportError("IFCout", s);
                }
                catch
                {
                }
            }
        }
        #region Registry
        /// <summary>
        /// Stores a string value under HKEY_CURRENT_USER in the plug-in's Settings key, with one
        /// subkey per csSection, creating the subkey when it is missing. Every exception is
        /// swallowed, so a failed write is silent and the next ReadFromRegistry for that key just
        /// returns false.
        /// </summary>
        public static void WriteToRegistry(string csSection, string csKey, string csValue)
        {
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser;
                using (Microsoft.Win32.RegistryKey sk = rk.CreateSubKey("SOFTWARE\\VELRENIA Software Solutions LLC\\EllaVioAS\\Settings" + "\\" + csSection)) sk.SetValue(csKey, Microsoft.Win32.RegistryValueKind.String);
                using (Microsoft.Win32.RegistryKey sk = rk.CreateSubKey("SOFTWARE\\VELRENIA Software Solutions LLC\\EllaVioAS\\Settings" + "\\" + csSection)) sk.SetValue(csKey, csValue, Microsoft.Win32.RegistryValueKind.String);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads a value written by WriteToRegistry from the same Settings\csSection key.
        /// Registry.GetValue returns null when the key is missing and the default "" when only the
        /// value is missing. Both cases leave csValue empty and return false, and so does an empty
        /// stored string. A value that is not a string fails the cast, and the catch returns false.
        /// </summary>
        public static bool ReadFromRegistry(string csSection, string csKey, ref string csValue)
        {
            try
            {
                string s = "HKEY_CURRENT_USER" + "\\" +
                                         "SOFTWARE\\VELRENIA Software Solutions LLC".Replace("/ ", "") + "\\"
                                       + "EllaVioAS\\Settings" + "\\" + csSection;
                csValue = (string)Microsoft.Win32.Registry.GetValue(s, csKey, "");
                if (csValue == null)
                {
                    csValue = "";
                    return false;
                }
                if (csValue.Length == 0)
                    return false;
                else
                    return true;
            }
            catch
            {
            }
            return false;
        }

        #endregion Registry
        /// <summary>
        /// Reads the colour of the layer record layerId. It returns false and leaves ec unchanged
        /// when the record cannot be opened or is not a LayerTableRecord.
        /// </summary>
        private static bool GetLayerColor(Transaction acTrans, ref Autodesk.AutoCAD.Colors.Color ec, ObjectId layerId)
        {
            try
            {
                LayerTableRecord ltr = (LayerTableRecord)acTrans.GetObject(layerId, OpenMode.ForRead, false, true);

                ec = ltr.Color;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one colour to each of the three lists. This keeps reds, greens and blues
        /// parallel, with one entry per call and so one per entity in SetAllEntities and
        /// SetAllEntitiesFull. ByLayer colours are replaced by the layer's colour; when that lookup
        /// fails, the entity's own Color is used as it is.
        /// </summary>
        public static void AddColor(Transaction acTrans, Entity acEnt, ref List<int> reds, ref List<int> blues, ref List<int> greens)
        {
            Autodesk.AutoCAD.Colors.Color ec = acEnt.Color;

            if (ec.ColorMethod == Autodesk.AutoCAD.Colors.ColorMethod.ByLayer)
            {
                //take color from layer

                GetLayerColor(acTrans, ref ec, acEnt.LayerId);
            }

            blues.Add(ec.ColorValue.B);
            reds.Add(ec.ColorValue.R);
            greens.Add(ec.ColorValue.G);
        }

        /// <summary>
        /// Saves the layers' lock settings as the state CurrentLayerState and exports it to the
        /// file that RestoreLayerState imports.
        /// </summary>
        public static void SaveLayerStates()
        {
            LayerStateManager layerMgr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.LayerStateManager;
            string sLayoutName = "CurrentLayerState";
            if (layerMgr.HasLayerState(sLayoutName))
                layerMgr.DeleteLayerState(sLayoutName);
            layerMgr.SaveLayerState(sLayoutName, LayerStateMasks.Locked, ObjectId.Null);
            layerMgr.ExportLayerState(sLayoutName, Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\" + "CurrentLayerState.las");
        }
        /// <summary>
        /// Imports the layer state file CurrentLayerState.las from the local application data
        /// folder and restores the state named CurrentLayerState. Import errors are ignored, and
        /// the restore runs only if a state with that name exists in the drawing.
        /// LayerStateMasks.Locked limits the restore to the layers' lock flags and leaves their
        /// other properties as they are.
        /// </summary>
        public static void RestoreLayerState()
        {
            Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            LayerStateManager layerMgr = acCurDb.LayerStateManager;

            string sLayoutName = "CurrentLayerState";
            try
            {
                string sFile = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\" + "CurrentLayerState.las";
                layerMgr.ImportLayerState(sFile);
            }
            catch (System.Exception ex)
            {
            }
            if (layerMgr.HasLayerState(sLayoutName))
            {
                // Restore the previously saved layer state

                layerMgr.RestoreLayerState(sLayoutName, ObjectId.Null,
                                              0, LayerStateMasks.Locked);
            }
        }
        /// <summary>
        /// Adds the hole and weld-fillet features of a plate or beam to plnt.Features when
        /// EllaVioGV._IncludeBoltHole is set. GetASData checks the feature count afterwards: any
        /// feature added here sends the part to TesselatePart instead of GenerateBrepModel. The
        /// whole scan runs in one try block, so an exception ends it and keeps the features added
        /// before the failure.
        /// </summary>
        private static void SetHoles(AtomicElement beam, ref Plant3DPartData plnt)
        {
            try
            {
                if (EllaVioGV._IncludeBoltHole == false)
                    return;

                if ((beam is PlateBase || beam is Beam))
                {
                    double t = 0;
                    if (beam is PlateBase)
                    {
                        t = (beam as PlateBase).Thickness;
                    }
                    // GetFeatures(true) yields the ids of the element's features. Each one is
                    // opened through DatabaseManager and handled by its runtime type; contour
                    // notches and all other types add nothing.
                    IEnumerable<Autodesk.AdvanceSteel.CADLink.Database.ObjectId> features = beam.GetFeatures(true);
                    if (features != null)
                    {
                        int n = beam.NumberOfHoles;
                        foreach (Autodesk.AdvanceSteel.CADLink.Database.ObjectId id in features)
                        {
                            FilerObject temp1 = DatabaseManager.Open(id);
                            if (temp1 is ConnectionHoleFeature)
                            {
                                ConnectionHoleFeature hole = (ConnectionHoleFeature)temp1;
                                Autodesk.AdvanceSteel.Geometry.Point3d ptholeC = hole.GetPatternCenter();
                                Autodesk.AdvanceSteel.Geometry.Point3d Origin = hole.GetCenterPoint();

                                double holedia = hole.Hole.Diameter;
                                double DepthHole = hole.Depth;
                                // Only hole definitions named "Hole" or "Slotted" become features;
                                // other hole kinds are skipped.
                                if (hole.Hole.Name.Equals("Hole") || hole.Hole.Name.Equals("Slotted"))
                                {
                                    Autodesk.AdvanceSteel.Geometry.Point3d[] origins;

                                    Autodesk.AdvanceSteel.Geometry.Point3d[] definitionpoints = null;
                                    hole.GetElementOrigins(out origins);
                                    hole.GetDefinitionPoints(ref definitionpoints);
                                    // Creates one Feature per hole of the pattern. StartPt and
                                    // EndPt lie Depth above and below the origin along the top
                                    // direction, so the exported span is twice the depth: origin
                                    // (0,0,0), normal (0,0,1) and depth 10 give (0,0,10) to
                                    // (0,0,-10). PerpVector points from the hole origin toward the
                                    // pattern centre.
                                    for (int i = 0; i < origins.Length; i++)
                                    {
                                        Feature tempo = new Feature();
                                        tempo.IsHole = true;
                                        tempo.Center = origins[i];
                                        tempo.HoleDepthOrYDist = DepthHole;
                                        tempo.HoleDimOrXDist = holedia;
                                        tempo.Normal = hole.GetTopDirection();
                                        Autodesk.AdvanceSteel.Geometry.Vector3d v1 = tempo.Normal;
                                        v1.IsParallelTo(Autodesk.AdvanceSteel.Geometry.Vector3d.kZAxis);

                                        Autodesk.AdvanceSteel.Geometry.Vector3d p1 = (ptholeC - origins[i]).GetNormal();
                                        tempo.StartPt = tempo.Center + tempo.Normal * DepthHole;
                                        tempo.EndPt = tempo.Center - tempo.Normal * DepthHole;
                                        tempo.PerpVector = p1;

                                        plnt.Features.Add(tempo);
                                    }
                                }
                            }
                            else if (temp1 is PlateContourNotch)
                            {
                            }
                            else if (temp1 is PlateFeatWeldFillet)
                            {
                                // A weld fillet becomes a non-hole Feature. It carries the X and Y
                                // distances, the fillet type mapped into the model's eFilletTypes,
                                // and the vertices of its context polygon.
                                PlateFeatWeldFillet notch = (PlateFeatWeldFillet)temp1;
                                Feature tempo = new Feature();
                                tempo.IsHole = false;
                                tempo.HoleDepthOrYDist = notch.DistanceOnY;
                                tempo.HoleDimOrXDist = notch.DistanceOnX;
                                //
                                if (notch.FilletType == FilerObject.eFilletTypes.kFilletStraight)
                                {
                                    tempo.type = eFilletTypes.kFilletStraight;
                                }
                                else if (notch.FilletType == FilerObject.eFilletTypes.kFilletConcav)
                                {
                                    tempo.type = eFilletTypes.kFilletConcav;
                                }
                                else if (notch.FilletType == FilerObject.eFilletTypes.kFilletConvex)
                                {
                                    tempo.type = eFilletTypes.kFilletConvex;
                                }
                                //

                                tempo.FeaturesPts = new List<Autodesk.AdvanceSteel.Geometry.Point3d>();
                                foreach (Autodesk.AdvanceSteel.Geometry.Point3d pt in notch.ContextPolygon.Vertices)
                                {
                                    tempo.FeaturesPts.Add(pt);
                                }
                                //
                                if (tempo.FeaturesPts.Count > 2)
                                {
                                    Autodesk.AutoCAD.Geometry.Point3d tempPt1 = new Autodesk.AutoCAD.Geometry.Point3d(
                                    tempo.FeaturesPts[0].x,
                                    tempo.FeaturesPts[0].y,
                                    tempo.FeaturesPts[0].z
                                    );
                                    Autodesk.AutoCAD.Geometry.Point3d tempPt2 = new Autodesk.AutoCAD.Geometry.Point3d(
                                    tempo.FeaturesPts[1].x,
                                    tempo.FeaturesPts[1].y,
                                    tempo.FeaturesPts[1].z
                                    );
                                    Autodesk.AutoCAD.Geometry.Point3d tempPt3 = new Autodesk.AutoCAD.Geometry.Point3d(
                                   tempo.FeaturesPts[2].x,
                                   tempo.FeaturesPts[2].y,
                                   tempo.FeaturesPts[2].z
                                   );
                                    Autodesk.AutoCAD.Geometry.Plane p = new Autodesk.AutoCAD.Geometry.Plane(tempPt1,
                                        tempPt2,
                                        tempPt3
                                        );
                                    //
                                    tempo.Normal = new Autodesk.AdvanceSteel.Geometry.Vector3d(p.Normal.X, p.Normal.Y, p.Normal.Z);
                                }
                                //

                                plnt.Features.Add(tempo);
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
        /// When EllaVioGV._ShowColor is set, copies the entity's RGB into plnt, taking the
        /// layer's colour for ByLayer; if the layer cannot be opened, plnt keeps its previous
        /// colour. A LAYER property is appended on every call, even with colour export off.
        /// GetASData calls this after filtering properties, so the property filter never removes
        /// LAYER there. Each repeated call on the same plnt, as from TesselatePart, appends another
        /// entry.
        /// </summary>
        public static void SetColor(Entity acadEnt, ref Plant3DPartData plnt, Transaction acTrans)
        {
            if (EllaVioGV._ShowColor)
            {
                Autodesk.AutoCAD.Colors.Color ec = acadEnt.Color;
                if (ec.ColorMethod == Autodesk.AutoCAD.Colors.ColorMethod.ByLayer)
                {
                    //take color from layer
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.ObjectId LayerId = acadEnt.LayerId;

                        LayerTableRecord ltr = (LayerTableRecord)acTrans.GetObject(LayerId, OpenMode.ForRead, false, true);

                        Autodesk.AutoCAD.Colors.Color ec1 = ltr.Color;
                        plnt.Red = ec1.ColorValue.R;
                        plnt.Green = ec1.ColorValue.G;
                        plnt.Blue = ec1.ColorValue.B;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    plnt.Red = ec.ColorValue.R;
                    plnt.Green = ec.ColorValue.G;
                    plnt.Blue = ec.ColorValue.B;
                }
            }

            plnt.PropNames.Add("LAYER");
            plnt.PropValues.Add(acadEnt.Layer);
        }

        /// <summary>
        /// Decides whether a tree item starts ticked, based on the saved categories: the first
        /// saved entry with the same name and parent name decides. Items without a parent count as
        /// ticked, and so do items with no saved entry, including the case where nothing is saved.
        /// </summary>
        public static bool IsChecked(TreeItemEx item)
        {
            foreach (TreeItemExport exItem in EllaVioGV.SavedCategories)
            {
                if (item._parent == null)
                {
                    return true;
                }
                if (exItem.Name.Equals(item.Name) && exItem.ParentName.Equals(item._parent.Name))
                {
                    if (exItem._isSelected)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Parses "x,y" or "x,y,z" into a point, with every coordinate scaled by MultBy. Only
        /// exactly three parts give a z value: "1,2" and also "1,2,3,4" become (x,y,0) after
        /// scaling. Fewer than two parts returns false and leaves pt unchanged; a null string
        /// throws inside and also returns false.
        /// </summary>
        private static bool GetPoint(string s, ref Point3d pt)
        {
            try
            {
                string[] props = s.Split(',');
                if (props.Length >= 2)
                {
                    double x = GeneralUtils.ConvertToDouble(props[0]);
                    double y = GeneralUtils.ConvertToDouble(props[1]);
                    if (props.Length == 3)
                    {
                        double z = GeneralUtils.ConvertToDouble(props[2]);
                        pt = new Point3d(GeneralUtils.MultBy(x), GeneralUtils.MultBy(y), GeneralUtils.MultBy(z));
                        return true;
                    }
                    else
                    {
                        pt = new Point3d(GeneralUtils.MultBy(x), GeneralUtils.MultBy(y), 0);
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Parses exactly three comma-separated parts into a unit vector. No unit scaling is
        /// applied because only the direction is kept: "0,0,5" becomes (0,0,1). Any other number of
        /// parts returns false and the caller's default stays.
        /// </summary>
        private static bool GetVector(string s, ref Vector3d pt)
        {
            try
            {
                string[] props = s.Split(',');
                if (props.Length == 3)
                {
                    double x = GeneralUtils.ConvertToDouble(props[0]);
                    double y = GeneralUtils.ConvertToDouble(props[1]);
                    double z = GeneralUtils.ConvertToDouble(props[2]);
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
        /// Parses a length and scales it with MultBy. ConvertToDouble does not throw, so this
        /// returns true even for text that is not a number; such text yields 0 instead of a
        /// failure.
        /// </summary>
        private static bool GetDouble(string s, ref double d)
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
        /// Works like GetDouble but only rounds to RoundVal decimals, for angles that must not be
        /// scaled by the unit multiplier. Text that is not a number also yields 0 with a true
        /// result.
        /// </summary>
        private static bool GetDoubleNoScale(string s, ref double d)
        {
            try
            {
                double x = GeneralUtils.ConvertToDouble(s);
                d = Math.Round(x, EllaVioGV.RoundVal);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Parses an integer flag with the current culture. Unlike the double helpers, it returns
        /// false for text that is not a number, and that stops the calling Add method from adding
        /// its surface.
        /// </summary>
        private static bool GetInt(string s, ref int d)
        {
            try
            {
                int x = 0;
                if (int.TryParse(s, out x))
                {
                    d = x;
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
        /// PLANE record: every token after the tag is a boundary point. Tokens that do not parse
        /// are skipped, so the plane can have fewer points than tokens. The plane is still added
        /// through AddToPlanes even when no point parsed.
        /// </summary>
        private static void AddPlane(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                IFCFlatPlane plane = new IFCFlatPlane();
                for (int i = 1; i < obj.Count; i++)
                {
                    Point3d pt = Point3d.Origin;
                    if (GetPoint(obj[i], ref pt))
                    {
                        plane._points.Add(new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z));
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
        /// SPHERE record: [1] centre, [2] radius scaled as a length, [3] void flag, where 1 marks a
        /// void and any other integer a solid. A bad centre or flag drops the sphere.
        /// </summary>
        private static void AddSphere(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                IFCSphere sphere = new IFCSphere();
                Point3d pt = Point3d.Origin;
                if (GetPoint(obj[1], ref pt))
                {
                    sphere.Center = pt;
                    double r = 0;
                    if (GetDouble(obj[2], ref r))
                    {
                        sphere.Radius = r;
                        int inttype = 0;
                        if (GetInt(obj[3], ref inttype))
                        {
                            sphere.bIsVoid = inttype == 1;
                            //sphere
                            sphere._surfaceType = SurfaceType.Sphere;
                            sphere.Radius = r;
                            sphere.Center = pt;
                            brep.AddToSpheres( sphere);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// CYLINDER record: [1] base point, [2] and [3] offsets of the start and end along the
        /// axis, [4] radius, [5] axis direction, [6] void flag. Example: base (0,0,0), offsets 10
        /// and 50 and axis "0,0,1" give startPt (0,0,10) and endPt (0,0,50). The offsets are scaled
        /// by MultBy like the base point, so both stay in export units.
        /// </summary>
        private static void AddCylinder(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                IFCCylinder cylinder = new IFCCylinder();
                Point3d pt = Point3d.Origin;
                if (GetPoint(obj[1], ref pt))
                {
                    double len = 0, hei = 0;
                    if (GetDouble(obj[2], ref len))
                    {
                        if (GetDouble(obj[3], ref hei))
                        {
                            double r = 0;
                            if (GetDouble(obj[4], ref r))
                            {
                                Vector3d v = Vector3d.XAxis;
                                if (GetVector(obj[5], ref v))
                                {
                                    int inttype = 0;
                                    if (GetInt(obj[6], ref inttype))
                                    {
                                        cylinder.startPt = (pt + v * len);
                                        cylinder.endPt = (pt + v * hei);
                                        cylinder.Radius = r;
                                        cylinder.bIsVoid = inttype == 1;
                                        cylinder._surfaceType = SurfaceType.Cylinder;
                                        brep.AddToCylinders(cylinder);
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
        /// ECCREDUCER record: [1] and [2] centres, [3] and [4] normals, [5] and [6] the values
        /// named angle and angle1, [7] type. The CircularArc3d(center, normal, radius) constructor
        /// used below takes those two values as radii and builds full circles, which is why they
        /// are read with GetDouble and scaled like lengths. Only type 0 is added, and it is marked
        /// with _isReducer.
        /// </summary>
        private static void AddEccReducer(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                IFCHalfCylinder halfcylinder = new IFCHalfCylinder();
                halfcylinder._isReducer = true;

                Point3d pt = Point3d.Origin;
                Point3d pt1 = Point3d.Origin;
                if (GetPoint(obj[1], ref pt) && GetPoint(obj[2], ref pt1))
                {
                    {
                        Vector3d v = Vector3d.XAxis;
                        Vector3d v1 = Vector3d.XAxis;
                        if (GetVector(obj[3], ref v) && GetVector(obj[4], ref v1))
                        {
                            double angle = 0;
                            double angle1 = 0;
                            if (GetDouble(obj[5], ref angle) && GetDouble(obj[6], ref angle1))
                            {
                                int inttype = 0;
                                if (GetInt(obj[7], ref inttype))
                                {
                                    if (inttype == 0)
                                    {
                                        Autodesk.AutoCAD.Geometry.CircularArc3d circArc = new Autodesk.AutoCAD.Geometry.CircularArc3d(pt, v, angle);
                                        Autodesk.AutoCAD.Geometry.CircularArc3d circArc1 = new Autodesk.AutoCAD.Geometry.CircularArc3d(pt1, v1, angle1);
                                        halfcylinder._curves.Add(circArc);
                                        halfcylinder._curves.Add(circArc1);
                                        halfcylinder._surfaceType = SurfaceType.HalfCylinder;
                                        brep.AddToHalfCylinders(halfcylinder);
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
        /// CIRCLE record: [1] centre, [2] normal, [3] scaled radius. It is added to brep._curves as
        /// a CECircle; AddToAllBreps dispatches here only for exactly four tokens.
        /// </summary>
        private static void AddCircle(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                CECircle cecircle = new CECircle();
                Point3d pt = Point3d.Origin;
                if (GetPoint(obj[1], ref pt))
                {
                    Vector3d v = Vector3d.XAxis;
                    if (GetVector(obj[2], ref v))
                    {
                        double r = 0;
                        if (GetDouble(obj[3], ref r))
                        {
                            cecircle.Center = new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z);
                            cecircle.Normal = new EllaVio.Models.VectorXYZ(v.X, v.Y, v.Z);
                            cecircle.Radius = r;
                            brep._curves.Add(cecircle);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// LINE record: [1] start point and [2] end point, both scaled. AddToAllBreps dispatches
        /// here only for exactly three tokens.
        /// </summary>
        private static void AddLine(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                CELine meLine = new CELine();
                Point3d pt = Point3d.Origin;
                Point3d pt1 = Point3d.Origin;
                if (GetPoint(obj[1], ref pt) && GetPoint(obj[2], ref pt1))
                {
                    meLine.StartPt = new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z);
                    meLine.EndPt = new EllaVio.Models.PointXYZ(pt1.X, pt1.Y, pt1.Z);
                    brep._curves.Add(meLine);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ARC record: [1] goes to Pt1, [2] is the normal, [3] is the radius kept as
        /// CalculatedRadius, and [4] and [5] go to Pt2 and Pt3. AddPolyline reads the same layout
        /// for each ARC segment.
        /// </summary>
        private static void AddArc(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                CEArc arc = new CEArc();
                Point3d c = Point3d.Origin;
                if (GetPoint(obj[1], ref c))
                {
                    arc.Pt1 = new EllaVio.Models.PointXYZ(c.X, c.Y, c.Z);
                    Vector3d v = Vector3d.XAxis;
                    if (GetVector(obj[2], ref v))
                    {
                        arc.Normal = new EllaVio.Models.VectorXYZ(v.X, v.Y, v.Z);
                        double r = 0;
                        if (GetDouble(obj[3], ref r))
                        {
                            Point3d pt = Point3d.Origin;
                            Point3d pt1 = Point3d.Origin;
                            if (GetPoint(obj[4], ref pt) && GetPoint(obj[5], ref pt1))
                            {
                                arc.Pt2 = new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z);
                                arc.Pt3 = new EllaVio.Models.PointXYZ(pt1.X, pt1.Y, pt1.Z);
                                arc.CalculatedRadius = r;
                                brep._curves.Add(arc);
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
        /// POLYLINE record: a sequence of segments, each a LINE tag with two points or an ARC tag
        /// with five values laid out as in AddArc. A segment whose values fail to parse is skipped,
        /// while the index still moves past it.
        /// </summary>
        private static void AddPolyline(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                for (int i = 1; i < obj.Count; i++)
                {
                    if (obj.Count <= i)
                        break;
                    string s = obj[i];
                    if (s.Equals("LINE"))
                    {
                        // A LINE tag at index i needs tokens i+1 and i+2; if the record ends
                        // earlier, the rest is abandoned. Example with 4 tokens: LINE at 1 uses
                        // tokens 2 and 3, while LINE at 2 breaks because 4 <= 4.
                        if (obj.Count <= i + 2)
                            break;
                        //line
                        CELine meLine = new CELine();
                        Point3d pt = Point3d.Origin;
                        Point3d pt1 = Point3d.Origin;
                        if (GetPoint(obj[i + 1], ref pt) && GetPoint(obj[i + 2], ref pt1))
                        {
                            meLine.StartPt = new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z);
                            meLine.EndPt = new EllaVio.Models.PointXYZ(pt1.X, pt1.Y, pt1.Z);
                            brep._curves.Add(meLine);
                        }
                        // Together with the loop's i++, this moves to i+3, the token after the
                        // second point.
                        i = i + 2;
                    }
                    else if (s.Equals("ARC"))
                    {
                        // An ARC tag needs tokens i+1 to i+5; a shorter tail ends the parse.
                        if (obj.Count <= i + 5)
                            break;
                        CEArc arc = new CEArc();
                        Point3d c = Point3d.Origin;
                        if (GetPoint(obj[i + 1], ref c))
                        {
                            arc.Pt1 = new EllaVio.Models.PointXYZ(c.X, c.Y, c.Z);

                            Vector3d v = Vector3d.XAxis;
                            if (GetVector(obj[i + 2], ref v))
                            {
                                arc.Normal = new EllaVio.Models.VectorXYZ(v.X, v.Y, v.Z);
                                double r = 0;
                                if (GetDouble(obj[i + 3], ref r))
                                {
                                    Point3d pt = Point3d.Origin;
                                    Point3d pt1 = Point3d.Origin;
                                    if (GetPoint(obj[i + 4], ref pt) && GetPoint(obj[i + 5], ref pt1))
                                    {
                                        arc.Pt2 = new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z);
                                        arc.Pt3 = new EllaVio.Models.PointXYZ(pt1.X, pt1.Y, pt1.Z);
                                        arc.CalculatedRadius = r;
                                        brep._curves.Add(arc);
                                    }
                                }
                            }
                        }
                        // With the loop's i++ this lands on i+5, the arc's last point. That token
                        // is neither LINE nor ARC, so the next pass skips it and the tag at i+6 is
                        // read normally.
                        i = i + 4;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ELLIPSE record: [1] centre, [2] normal, [3] major and [4] minor radius (both scaled),
        /// [5] major axis and [6] minor axis as unit vectors. AddToAllBreps dispatches here only
        /// for exactly seven tokens.
        /// </summary>
        private static void AddEllipse(System.Collections.Specialized.StringCollection obj, ref BrepSimpleClone brep)
        {
            try
            {
                CEEllipse eleps = new CEEllipse();
                Point3d pt = Point3d.Origin;
                if (GetPoint(obj[1], ref pt))
                {
                    Vector3d v = Vector3d.XAxis;
                    if (GetVector(obj[2], ref v))
                    {
                        double r = 0;
                        double r1 = 0;
                        if (GetDouble(obj[3], ref r) && GetDouble(obj[4], ref r1))
                        {
                            eleps.Center = new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z);
                            eleps.Normal = new EllaVio.Models.VectorXYZ(v.X, v.Y, v.Z);
                            Vector3d v1 = Vector3d.XAxis;
                            if (GetVector(obj[5], ref v1))
                            {
                                Vector3d v2 = Vector3d.XAxis;
                                if (GetVector(obj[6], ref v2))
                                {
                                    eleps.MajorAxis = new EllaVio.Models.PointXYZ(v1.X, v1.Y, v1.Z);
                                    eleps.MinorAxis = new EllaVio.Models.PointXYZ(v2.X, v2.Y, v2.Z);
                                    eleps.MajorRadius = r;
                                    eleps.MinorRadius = r1;
                                    brep._curves.Add(eleps);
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
        /// Dispatches each string record of one exploded solid on its first token to the matching
        /// Add method, which appends to brep. Token counts are checked here so the Add methods can
        /// read fixed positions; records with an unknown tag or a wrong count are ignored, and
        /// empty records are skipped. Each Add method and each inline branch catches its own
        /// errors, so one bad record does not stop the rest.
        /// </summary>
        public static void AddToAllBreps(List<System.Collections.Specialized.StringCollection> objData, ref BrepSimpleClone brep)
        {
            for (int i = 0; i < objData.Count; i++)
            {
                System.Collections.Specialized.StringCollection NewStrings = objData[i];
                if (NewStrings.Count > 0)
                {
                    // PLANE has no count check, because AddPlane reads however many point tokens
                    // follow the tag.
                    if (NewStrings[0].Equals("PLANE"))
                    {
                        AddPlane(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("SPHERE") && NewStrings.Count > 3)
                    {
                        AddSphere(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("CYLINDER") && NewStrings.Count > 6)
                    {
                        AddCylinder(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("HALFCYLINDER") && NewStrings.Count == 8)
                    {
                        AddHalfCylinder(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("CONE") && NewStrings.Count > 9)
                    {
                        AddCone(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("TORUS") && NewStrings.Count > 9)
                    {
                        AddTorus(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("ECCREDUCER") && NewStrings.Count == 9)
                    {
                        AddEccReducer(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("CIRCLE") && NewStrings.Count == 4)
                    {
                        AddCircle(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("LINE") && NewStrings.Count == 3)
                    {
                        AddLine(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("ARC") && NewStrings.Count == 6)
                    {
                        AddArc(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("POLYLINE") && NewStrings.Count >= 4)
                    {
                        AddPolyline(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("3DPOLYLINE") && NewStrings.Count >= 3)
                    {
                        Add3dPolyline(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("ELLIPSE") && NewStrings.Count == 7)
                    {
                        AddEllipse(NewStrings, ref brep);
                    }
                    else if (NewStrings[0].Equals("TEXT") && NewStrings.Count >= 6)
                    {
                        try
                        {
                            // TEXT record: [1] insertion point, [2] reference vector, [3] rotation
                            // angle, [4] text, [5] height. The angle is read with GetAngle, with
                            // no unit scaling or rounding, and passed to RotateBy, which takes
                            // radians. Normal is the Y axis rotated by that angle about the
                            // reference vector; blank text is not added.
                            CEText ctext = new CEText();
                            Point3d pt = Point3d.Origin;

                            Vector3d refVec = Vector3d.ZAxis;
                            if (GetPoint(NewStrings[1], ref pt) && GetVector(NewStrings[2], ref refVec))
                            {
                                ctext.Point = new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z);
                                double angle = 0;
                                if (GetAngle(NewStrings[3], ref angle))
                                {
                                    double wdth = 0;
                                    if (GetDouble(NewStrings[5], ref wdth))
                                    {
                                        ctext.rotation = angle;
                                        ctext.Text = NewStrings[4];
                                        double d = 0;
                                        if (GetDouble(NewStrings[5], ref d))
                                        {
                                            ctext.height = d;
                                            Vector3d t = Vector3d.YAxis;
                                            t = t.RotateBy(angle, new Vector3d(refVec.X, refVec.Y, refVec.Z));
                                            ctext.Normal = new EllaVio.Models.VectorXYZ(t.X, t.Y, t.Z);
                                            if (ctext.Text.Trim().Length > 0)
                                            {
                                                brep.Texts.Add(ctext);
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
                    else if (NewStrings[0].Contains("TESSELLATE"))
                    {
                        try
                        {
                            // TESSELLATE record (any tag containing that word): a token with
                            // exactly one '=' closes the current point list and starts a new one.
                            // Tokens with three comma parts are added as scaled points, and
                            // anything else is ignored. Only lists closed by a marker reach
                            // _AllPoints: the tokens TESSELLATE, a=b, 1,0,0, 0,1,0, c=d give two
                            // lists, the first empty and the second holding two points.
                            IFCTessellate it = new IFCTessellate();
                            Point3d pt1 = Point3d.Origin;
                            List<Point3d> tempPts = new List<Point3d>();
                            for (int nd = 1; nd < NewStrings.Count; nd++)
                            {
                                string strFirst = NewStrings[nd];
                                string[] xx = strFirst.Split('=');
                                if (xx.Length == 2)
                                {
                                    //new point list
                                    it._AllPoints.Add(tempPts);
                                    tempPts = new List<Point3d>();
                                }
                                else
                                {
                                    string[] props = strFirst.Split(',');
                                    if (props != null && props.Length == 3)
                                    {
                                        if (GetPoint(strFirst, ref pt1))
                                        {
                                            tempPts.Add(pt1);
                                        }
                                    }
                                }
                            }
                            // The tessellation is kept once at least one marker was seen, even if
                            // its lists hold no points.
                            if (it._AllPoints.Count > 0)
                            {
                                brep._tesselates.Add(it);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses an angle with the current culture, with no unit scaling or rounding. Unlike
        /// GetDouble, it returns false for text that is not a number, and that drops the TEXT
        /// record.
        /// </summary>
        private static bool GetAngle(string s, ref double d)
        {
            double x;
            if (
            double.TryParse(s, out x))
            {
                d = x;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts one modeler body into flat planes. With UsePolyFaces, each face gives a
        /// triangle from its first three points, collected in ifccys for the caller to install.
        /// Otherwise faces become planes with outer and inner contours that go straight into brep
        /// through AddToPlanes, leaving ifccys empty. ProcessOneEntity therefore assigns ifccys
        /// only when it is not empty.
        /// </summary>
        public static void AddOneModelBody(ModelBody modelbody, ref List<IFCFlatPlane> ifccys, ref BrepSimpleClone brep)
        {
            if (modelbody.UsePolyFaces)
            {
                List<List<Point3d>> polyfaces = modelbody.PolyFaces;
                for (int i = 0; i < polyfaces.Count; i++)
                {
                    IFCFlatPlane plane = new IFCFlatPlane();
                    // Only the first three points of each poly face are used. A face with fewer
                    // points throws, and ProcessOneEntity's catch then drops the whole part.
                    for (int j = 0; j < 3; j++)
                    {
                        Point3d pt = new Point3d(polyfaces[i][j].X, polyfaces[i][j].Y, polyfaces[i][j].Z);
                        plane._points.Add(new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z));
                    }
                    plane._surfaceType = SurfaceType.Plane;
                    ifccys.Add(plane);
                }
                return;
            }
            Autodesk.AdvanceSteel.Geometry.Point3d[] vertices = modelbody.vertices;
            Autodesk.AdvanceSteel.Modeler.ModelerBody.FaceInfo[] faces = modelbody.faces;

            if (faces != null)
            {
                for (int i = 0; i < faces.Length; i++)
                {
                    IFCFlatPlane plane = new IFCFlatPlane();
                    Autodesk.AdvanceSteel.Modeler.ModelerBody.FaceInfo face = faces[i];

                    int[] outcontourvertices = face.OuterContour;
                    // Each contour index is matched by scanning the vertex array, which gives the
                    // same result as vertices[index] for indices in range. Indices outside the
                    // array are skipped without error.
                    for (int j = 0; j < outcontourvertices.Length; j++)
                    {
                        for (int k = 0; k < vertices.Length; k++)
                        {
                            if (outcontourvertices[j] == k)
                            {
                                Point3d pt = new Point3d(vertices[k].x, vertices[k].y, vertices[k].z);
                                plane._points.Add(new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z));
                            }
                        }
                    }
                    plane._surfaceType = SurfaceType.Plane;

                    //void
                    int[][] innercontours = face.InnerContours;
                    // Inner contours become openings in the face; each one that resolved at least
                    // one vertex is kept in _innerpoints.
                    if (innercontours != null)
                    {
                        for (int ij = 0; ij < innercontours.Length; ij++)
                        {
                            List<EllaVio.Models.PointXYZ> tempor = new List<EllaVio.Models.PointXYZ>();
                            int[] innercontourvertices = innercontours[ij];
                            for (int ik = 0; ik < innercontourvertices.Length; ik++)
                            {
                                for (int il = 0; il < vertices.Length; il++)
                                {
                                    if (innercontourvertices[ik] == il)
                                    {
                                        Point3d pt = new Point3d(vertices[il].x, vertices[il].y, vertices[il].z);
                                        tempor.Add(new EllaVio.Models.PointXYZ(pt.X, pt.Y, pt.Z));
                                    }
                                }
                            }
                            if (tempor.Count > 0)
                                plane._innerpoints.Add(tempor);
                        }
                    }
                    brep.AddToPlanes(plane);
                }
            }
        }

        /// <summary>
        /// Explodes one drawing object through the MgExplodedSolids wrapper and converts the string
        /// records it returns into a single BrepSimpleClone appended to _AllBreps. Layer and colour
        /// are copied from the entity first. All solids the exploder reports are merged into that
        /// one brep, and nothing is added when it reports none.
        /// </summary>
        public static void Tesselate(EllaVioDBX.ExplodedSolids.MgExplodedSolids mgExplode, Transaction acTrans, ref Plant3DPartData plnt, ObjectId id, ref List<BrepSimpleClone> _AllBreps, bool bExportMesh)
        {
            //tesselate the beams
            int totalcount = 0;
            Entity myEnt = (Entity)acTrans.GetObject(id, OpenMode.ForRead, false, true);
            plnt.LayerName = myEnt.Layer;
            if (myEnt.Color != null)
            {
                SetColor(myEnt, ref plnt, acTrans);
            }

            System.Collections.Specialized.StringCollection entNames = new System.Collections.Specialized.StringCollection();

            // mgExplode is the caller's instance, so the caller disposes it.
            {
                int nCrossVerifyHandle = 1;
                bExportMesh = true; // Irrespective config file, we are exporting in Mesh

                bool bCreateBrep = true;
                int iCylinderState = 1;

                bool isblock = false;
                List<int> retIndices = new List<int>();
                // nCrossVerifyHandle is fixed at 1, so this branch runs on every call.
                if (nCrossVerifyHandle != 0)
                {
                    System.Collections.Specialized.StringCollection retCollection1 = new System.Collections.Specialized.StringCollection();
                    // The arguments include the unit multiplier, the part class name, the minimum
                    // face area from EllaVioGV and the part's block translation. The call fills
                    // entNames, which is then shared with the brep below.
                    mgExplode.ExplodeSolid(id,
                                            EllaVioCurrentGlobalVars.UnitMultiplier(),
                                            plnt.PnPClassName,
                                            1000,
                                            EllaVioGV._MinArea,
                                            ref entNames,
                                            bExportMesh,
                                            bCreateBrep,
                                            iCylinderState,
                                            isblock,
                                            plnt.IsBlock,
                                            plnt.Mat.Translation,
                                            ref retCollection1,
                                            false,
                                            -1,
                                            plnt.InsulationDiameter,
                                            ref retIndices);

                    List<List<System.Collections.Specialized.StringCollection>> solids = new List<List<System.Collections.Specialized.StringCollection>>();
                    // Each outer list item holds the records of one solid. AddToAllBreps appends
                    // all of them to the same brep, and totalcount sums their record counts.
                    mgExplode.ConvertFromMgdClass5(ref solids);
                    if (solids.Count == 0)
                        return;
                    int index = 0;
                    BrepSimpleClone brep = new BrepSimpleClone();
                    foreach (List<System.Collections.Specialized.StringCollection> meSolid in solids)
                    {
                        if (meSolid.Count == 0)
                            continue;

                        brep.iEllipCylinder = iCylinderState;
                        brep.entNames = entNames;
                        AddToAllBreps(meSolid, ref brep);
                        brep._plnt = plnt;
                        totalcount += meSolid.Count;
                    }
                    // Class names that do not start with AST are replaced by the object's DXF
                    // name, which is stored both as PnPClassName and as ExtendedType; AddTorus
                    // compares ExtendedType with ELBOW.
                    if (!plnt.PnPClassName.StartsWith("AST"))
                    {
                        plnt.ExtendedType = plnt.PnPClassName = id.ObjectClass.DxfName;
                    }
                    brep._plnt = plnt;
                    _AllBreps.Add(brep);
                    index++;
                }
            }
        }

        /// <summary>
        /// Sets the IFC writer's property mode and passes it a copy of every customised group,
        /// converted to IFCoutCommon types. Standard maps to LikePer, Tabbed to ExportCustomProp,
        /// and any other mode to PerIFCEntity. GenerateIFC calls this for each brep in Tabbed mode,
        /// with stype set to the brep's class name without AST, so OrignalName names the entity
        /// being written.
        /// </summary>
        internal static void SetCustomProps(ref IFCoutCommon.EntryPoint _IfcUtils, ref string stype)
        {
            IFCoutCommon.ExportedPropertyMode mode = IFCoutCommon.ExportedPropertyMode.PerIFCEntity;
            if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Standard)
            {
                mode = IFCoutCommon.ExportedPropertyMode.LikePer;
            }
            else if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Tabbed)
            {
                mode = IFCoutCommon.ExportedPropertyMode.ExportCustomProp;
            }
            _IfcUtils.SetExportedPropertyMode(mode);
            List<IFCoutCommon.CustomizedProps> cps1 = new List<IFCoutCommon.CustomizedProps>();
            foreach (CustomizedProps cps in EllaVioGV._customProps)
            {
                IFCoutCommon.CustomizedProps cp1 = new IFCoutCommon.CustomizedProps();
                cp1.Name = cps.Name;
                cp1.OrignalName = stype;
                List<IFCoutCommon.PropData> pdatas1 = new List<IFCoutCommon.PropData>();
                foreach (PropData pdata in cps._PropData)
                {
                    IFCoutCommon.PropData pdata1 = new IFCoutCommon.PropData();
                    pdata1.Property = pdata.Property;
                    pdata1.ModifiedProperty = pdata.ModifiedProperty;
                    pdata1.ClassName = pdata.ClassName;
                    pdatas1.Add(pdata1);
                    cp1.OrignalName = stype;
                }
                cp1._PropData = pdatas1;
                cps1.Add(cp1);
            }
            _IfcUtils.SetcustomProps(cps1);
        }

        /// <summary>
        /// Fills _EntityProps with one Plant3DPartData for each non-erased object from SelectAll
        /// whose properties ADSEntity could read, collecting marks and PnPClassName values in the
        /// two sets. Colours and ids are recorded for each object, including those whose properties
        /// fail, so reds, greens, blues and allids can hold more entries than _EntityProps. The
        /// transaction is disposed without Commit.
        /// </summary>
        public static void SetAllEntitiesFull(ref Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection allids,
            ref List<Plant3DPartData> _EntityProps, ref List<int> reds, ref List<int> blues, ref List<int> greens,
            ref HashSet<string> _marks, ref HashSet<string> _lineNumbers)
        {
            _EntityProps.Clear();
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction acTrans = acDoc.Database.TransactionManager.StartTransaction())
            {
                PromptSelectionResult selRes = acDoc.Editor.SelectAll();
                if (selRes.Status == PromptStatus.OK)
                {
                    SelectionSet selSet = selRes.Value;
                    HashSet<string> _Categories = new HashSet<string>();
                    foreach (SelectedObject selectedObject in selSet)
                    {
                        if (selectedObject != null)
                        {
                            if (selectedObject.ObjectId.IsErased == false)
                            {
                                if (selectedObject.ObjectId.IsEffectivelyErased == false)
                                {
                                    Entity ent = acTrans.GetObject(selectedObject.ObjectId, OpenMode.ForRead, false, true) as Entity;

                                    GeneralUtils.AddColor(acTrans, ent, ref reds, ref blues, ref greens);
                                    allids.Add(selectedObject.ObjectId);
                                    ADSEntity adsEntity = new ADSEntity(selectedObject.ObjectId);
                                    Plant3DPartData plnt = new Plant3DPartData();
                                    plnt.Category = selectedObject.ObjectId.ObjectClass.DxfName;
                                    plnt.ObjectId = selectedObject.ObjectId;
                                    if (adsEntity.SetEntityProps(acTrans, ref plnt))
                                    {
                                        _marks.Add(plnt.Mark);
                                        _lineNumbers.Add(plnt.PnPClassName);
                                        _EntityProps.Add(plnt);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // OrderBy is a stable sort, so parts of one class keep their selection order after
            // sorting by DXF class name.
            _EntityProps = _EntityProps.OrderBy(x => x.Category).ToList();
        }

        /// <summary>
        /// Builds EllaVioGV._EntityProps with at most one sample part per Advance Steel DXF
        /// class. Objects that are not Advance Steel objects are skipped, and later objects of a
        /// class already seen are passed over.
        /// </summary>
        public static void SetAllEntities(ref Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection allids,
            ref List<int> reds, ref List<int> blues, ref List<int> greens)
        {
            EllaVioGV._EntityProps.Clear();
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction acTrans = acDoc.Database.TransactionManager.StartTransaction())
            {
                PromptSelectionResult selRes = acDoc.Editor.SelectAll();
                if (selRes.Status == PromptStatus.OK)
                {
                    SelectionSet selSet = selRes.Value;
                    HashSet<string> _Categories = new HashSet<string>();
                    foreach (SelectedObject selectedObject in selSet)
                    {
                        if (selectedObject != null)
                        {
                            if (selectedObject.ObjectId.IsErased == false)
                            {
                                if (selectedObject.ObjectId.IsEffectivelyErased == false)
                                {
                                    FilerObject partFiler = DatabaseManager.Open(DatabaseManager.GetFilerObjectId(new Autodesk.AdvanceSteel.CADLink.Database.ObjectId(selectedObject.ObjectId.OldIdPtr), false));

                                    if (partFiler != null)
                                    {
                                        // HashSet.Add returns false for a class that was already
                                        // seen, so only the first object of each DXF class is
                                        // examined.
                                        if (!_Categories.Add(selectedObject.ObjectId.ObjectClass.DxfName))
                                        {
                                            continue;
                                        }
                                        Entity ent = acTrans.GetObject(selectedObject.ObjectId, OpenMode.ForRead, false, true) as Entity;

                                        // Colour and id are recorded before the category filter
                                        // below, so filtered classes still add entries to reds,
                                        // greens, blues and allids.
                                        GeneralUtils.AddColor(acTrans, ent, ref reds, ref blues, ref greens);
                                        allids.Add(selectedObject.ObjectId);
                                        ADSEntity adsEntity = new ADSEntity(selectedObject.ObjectId);
                                        Plant3DPartData plnt = new Plant3DPartData();
                                        // Replace removes every occurrence of AST, so a name such
                                        // as ASTBEAM becomes BEAM. Block references, grids, user
                                        // dialogs, holes and classes starting with X are then left
                                        // out of the list.
                                        plnt.Category = selectedObject.ObjectId.ObjectClass.DxfName.Replace("AST", "");
                                        if (plnt.Category.Equals("BLOCKREFERENCEEX") || plnt.Category.Equals("GRID") || plnt.Category.Equals("USERDIALOG") || plnt.Category.StartsWith("X") || plnt.Category.StartsWith("HOLE"))
                                            continue;
                                        plnt.ExtendedType = partFiler.ToString();
                                        if (adsEntity.SetEntityProps(acTrans, ref plnt))
                                        {
                                            EllaVioGV._EntityProps.Add(plnt);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Stable sort by category, the same as in SetAllEntitiesFull.
            EllaVioGV._EntityProps = EllaVioGV._EntityProps.OrderBy(x => x.Category).ToList();
        }
        /// <summary>
        /// Splits the features of every ASTGRID brep into axes parallel to the X axis and all
        /// others, converts both groups to IFCoutCommon features with their labels in Tag1, and
        /// passes them to the writer. IsParallelTo also accepts opposite directions, so a line
        /// drawn from +X toward -X goes into the first group. Nothing is sent when there is no grid
        /// feature.
        /// </summary>
        internal static void ExportGrid(IFCoutCommon.EntryPoint _IfcUtils, List<BrepSimpleClone> _AllBreps)
        {
            List<Feature> f1 = new List<Feature>();
            List<Feature> f2 = new List<Feature>();
            foreach (BrepSimpleClone brep in _AllBreps)
            {
                if (brep._plnt.PnPClassName.ToUpper().Equals("ASTGRID"))
                {
                    foreach (Feature f in brep._plnt.Features)
                    {
                        Autodesk.AdvanceSteel.Geometry.Vector3d dir = (f.EndPt - f.StartPt).GetNormal();
                        Autodesk.AdvanceSteel.Geometry.Vector3d dirX = Autodesk.AdvanceSteel.Geometry.Vector3d.kXAxis;
                        if (dir.IsParallelTo(dirX))
                        {
                            f1.Add(f);
                        }
                        else
                        {
                            f2.Add(f);
                        }
                    }
                }
            }
            if (f1.Count > 0 || f2.Count > 0)
            {
                List<IFCoutCommon.Feature> ftList1 = new List<IFCoutCommon.Feature>();
                List<IFCoutCommon.Feature> ftList2 = new List<IFCoutCommon.Feature>();
                foreach (Feature f1a in f1)
                {
                    IFCoutCommon.Feature f1b = new IFCoutCommon.Feature();
                    f1b.StartPt = new IFCoutCommon.PointXYZ(f1a.StartPt.x, f1a.StartPt.y, f1a.StartPt.z);
                    f1b.EndPt = new IFCoutCommon.PointXYZ(f1a.EndPt.x, f1a.EndPt.y, f1a.EndPt.z);
                    f1b.Tag1 = f1a.Tag1;
                    ftList1.Add(f1b);
                }
                foreach (Feature f2a in f2)
                {
                    IFCoutCommon.Feature f2b = new IFCoutCommon.Feature();
                    f2b.StartPt = new IFCoutCommon.PointXYZ(f2a.StartPt.x, f2a.StartPt.y, f2a.StartPt.z);
                    f2b.EndPt = new IFCoutCommon.PointXYZ(f2a.EndPt.x, f2a.EndPt.y, f2a.EndPt.z);
                    f2b.Tag1 = f2a.Tag1;
                    ftList2.Add(f2b);
                }
                _IfcUtils.SetFeatures(ftList1, ftList2);
            }
        }
        /// <summary>
        /// Writes all breps to _filename. The IFC version comes from EllaVioGV._ReleaseVersion:
        /// IFC2x3 and IFC2x2 map directly, and any other value gives IFC4. Grids are sent first
        /// when grid export is on, then each brep is written, with custom property groups reset for
        /// each brep in Tabbed mode. A brep that throws is skipped and does not advance the
        /// progress counter. Returns true, and sets iCount from the writer's count, only when the
        /// file is created.
        /// </summary>
        internal static bool GenerateIFC(string _filename, List<BrepSimpleClone> _AllBreps, ref int iCount, bool isQuazi, string ProjectName, string BuildingName, string SoreyName)
        {
            IFCoutCommon.IFCVersion relver = IFCoutCommon.IFCVersion.IFC4;
            if (EllaVioGV._ReleaseVersion == ReleaseVersion.IFC2x3)
            {
                relver = IFCoutCommon.IFCVersion.IFC2x3;
            }
            else if (EllaVioGV._ReleaseVersion == ReleaseVersion.IFC2x2)
            {
                relver = IFCoutCommon.IFCVersion.IFC2x2;
            }
            IFCoutCommon.EntryPoint _IfcUtils = new IFCoutCommon.EntryPoint(1, _filename, relver, EllaVioGV._ShowColor, ProjectName, BuildingName, SoreyName);
            _IfcUtils.SetNumOFEntities(_AllBreps.Count);

            _IfcUtils.SetExportLayer(true);
            _IfcUtils.SetExportWithValueOnly(EllaVioGV.ExportPropWithValues);
            int indx = 0;
            acedSetStatusBarProgressMeter("Writing to IFC... " + _AllBreps.Count.ToString() + " Entities", 0, _AllBreps.Count);
            if (EllaVioGV.ExportGRID == true)
            {
                ExportGrid(_IfcUtils, _AllBreps);
            }
            foreach (BrepSimpleClone brep in _AllBreps)
            {
                acedSetStatusBarProgressMeterPos(indx);
                try
                {
                    if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Tabbed && EllaVioGV._customProps.Count > 0)
                    {
                        string temp = brep._plnt.PnPClassName.Replace("AST", "");
                        SetCustomProps(ref _IfcUtils, ref temp);
                    }

                    _IfcUtils.GenerateIFCModel(brep, isQuazi);
                    indx++;
                }
                catch (System.Exception ex)
                {
                }
            }
            GeneralUtils.acedRestoreStatusBar();
            if (_IfcUtils.CreateTheIFCFile())
            {
                iCount = _IfcUtils.Count();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns one object id into zero or more breps. GetASData handles Advance Steel objects and
        /// may already add a tessellated brep, setting HolesWasTesselated; otherwise the part's
        /// modeler bodies become planes here. Objects GetASData rejects, such as plain AutoCAD
        /// entities and weld points, are tessellated only when EllaVioGV._bIncludeAcadEntities is
        /// set.
        /// </summary>
        internal static void ProcessOneEntity(ObjectId id, Transaction acTrans, EllaVioDBX.ExplodedSolids.MgExplodedSolids mgExplode, ref List<BrepSimpleClone> _AllBreps)
        {
            IFCoutGrid _IFCoutGrid = new IFCoutGrid();
            bool bExportMesh = false;
            // Reset before GetASData, so the check below sees only a tessellation made for this
            // object and not one left over from the previous object.
            EllaVioGV.HolesWasTesselated = false;
            Plant3DPartData plnt = new Plant3DPartData();
            if (GeneralUtils.GetASData(id, ref plnt, acTrans, ref _IFCoutGrid, mgExplode, ref _AllBreps))
            {
                // Erased or null ids stop here only when they are also not well-behaved; an erased
                // id that IsWellBehaved accepts goes on to the IsValid and IsResident test.
                if (id.IsErased || id.IsEffectivelyErased || id.IsNull)
                {
                    if (!id.IsWellBehaved)
                    {
                        return;
                    }
                }
                if (!id.IsValid || !id.IsResident)
                    return;

                // Annotation classes (viewports, text, points, dimensions, helices, leaders)
                // produce no brep, and grid objects are dropped when grid export is off.
                if (
                    id.ObjectClass.Name.Equals("AcDbViewport") ||
                     id.ObjectClass.Name.Equals("AcDbMText") ||
                      id.ObjectClass.Name.Equals("AcDbText") ||
                           id.ObjectClass.Name.Equals("AcDbPoint") ||
                           id.ObjectClass.Name.Contains("Dimension") ||
                           id.ObjectClass.Name.Contains("AcDbHelix") ||
                           id.ObjectClass.Name.Equals("AcDbLeader"))
                    return;
                if (id.ObjectClass.Name.ToUpper().Equals("ASTGRID") && EllaVioGV.ExportGRID == false)
                    return;
                plnt.IsPlant3d = false;
                plnt.IsStructural = false;
                string ss = id.ObjectClass.Name;
                plnt.IsStructural = true;
                // Working plane representations go through the exploder when working-plane export
                // is on, instead of the modeler-body path below.
                if (ss.ToUpper().Equals("ASTWORKINGPLANEREPR") && (EllaVioGV.ExportWP == true))
                {
                    bExportMesh = false;
                    Tesselate(mgExplode, acTrans, ref plnt, id, ref _AllBreps, bExportMesh);
                }
                else
                if (EllaVioGV.HolesWasTesselated == false)
                {
                    // When TesselatePart has already produced this part's brep, this branch is
                    // skipped so the part is not exported twice.
                    BrepSimpleClone brep = new BrepSimpleClone();
                    try
                    {
                        if (plnt.modelbodies != null)
                        {
                            // A single body fills _planes, and several bodies each become one list
                            // in _Multiplanes. An empty body list ends the method without a brep,
                            // while a null list still adds a brep that carries only the part data.
                            if (plnt.modelbodies.Count == 1)
                            {
                                List<IFCFlatPlane> ifcys = new List<IFCFlatPlane>();
                                GeneralUtils.AddOneModelBody(plnt.modelbodies[0], ref ifcys, ref brep);

                                if (ifcys.Count > 0)
                                {
                                    brep._planes = ifcys;
                                }
                            }
                            else if (plnt.modelbodies.Count > 1)
                            {
                                for (int i = 0; i < plnt.modelbodies.Count; i++)
                                {
                                    List<IFCFlatPlane> ifcys = new List<IFCFlatPlane>();
                                    GeneralUtils.AddOneModelBody(plnt.modelbodies[i], ref ifcys, ref brep);

                                    if (ifcys.Count > 0)
                                    {
                                        brep._Multiplanes.Add(ifcys);
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        brep._plnt = plnt;
                        _AllBreps.Add(brep);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                if (EllaVioGV._bIncludeAcadEntities)
                {
                    bExportMesh = false;
                    Tesselate(mgExplode, acTrans, ref plnt, id, ref _AllBreps, bExportMesh);
                }
            }
        }

        /// <summary>
        /// Runs the conversion over every id inside one document lock and one transaction, with a
        /// single exploder shared by all ids, and returns the collected breps. Per-entity
        /// exceptions are swallowed and that entity is left out. An exception outside the loop
        /// returns null instead of a list, so callers must handle null.
        /// </summary>
        internal static List<BrepSimpleClone> ProgressAllObjectIds(ObjectIdCollection _allids)
        {
            try
            {
                Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                // Get the current database
                Database acCurDb = acDoc.Database;
                List<BrepSimpleClone> _AllBreps = new List<BrepSimpleClone>();
                int cnt = _allids.Count;
                int ind = 0;
                using (EllaVioDBX.ExplodedSolids.MgExplodedSolids mgExplode = new EllaVioDBX.ExplodedSolids.MgExplodedSolids())
                {
                    using (acDoc.LockDocument())
                    {
                        using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                        {
                            acedSetStatusBarProgressMeter("Processing... " + _allids.Count.ToString() + " Entities", 0, _allids.Count);
                            foreach (ObjectId id in _allids)
                            {
                                acedSetStatusBarProgressMeterPos(ind);
                                try
                                {
                                    ProcessOneEntity(id, acTrans, mgExplode, ref _AllBreps);
                                    ind++;
                                }
                                catch
                                {
                                }
                            }
                            acedRestoreStatusBar();
                        }
                    }
                }
                return _AllBreps;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces plnt's property lists with only the properties listed in the customised groups,
        /// matched without regard to case. The output follows the order of groups and entries, not
        /// the entity's, and uses the group's spelling of each name. A property listed in several
        /// groups is added once per listing. The catch covers a value index past the end of
        /// PropValues.
        /// </summary>
        private static void DoCustomTabbedProperties(ref Plant3DPartData plnt, ref List<string> PropValuesCust, ObjectId acadID, string sparent)
        {
            List<string> PropNamesCust = new List<string>();
            foreach (CustomizedProps cp in EllaVioGV._customProps)
            {
                foreach (PropData pData in cp._PropData)
                {
                    int c = 0;
                    foreach (string name in plnt.PropNames)
                    {
                        try
                        {
                            if (pData.Property.ToUpper().Equals(name.ToUpper()))
                            {
                                PropNamesCust.Add(pData.Property);
                                PropValuesCust.Add(plnt.PropValues[c]);
                            }
                        }
                        catch
                        {
                        }
                        c++;
                    }
                }
            }
            plnt.PropNames = PropNamesCust;
            plnt.PropValues = PropValuesCust;
            plnt.ObjectId = acadID;
        }

        /// <summary>
        /// With saved categories, keeps only the properties whose names match a ticked saved entry,
        /// in the entity's own order. Entries under USER ATTRIBUTES must match exactly; others
        /// ignore case, and their parent name is not compared. Without saved categories nothing is
        /// filtered and plnt.ObjectId is not set here.
        /// </summary>
        private static void DoStandardProperties(ref Plant3DPartData plnt, ref List<string> PropValuesCust, ObjectId acadID, string sparent, ref List<string> PropNamesCust)
        {
            if (EllaVioGV.SavedCategories.Count > 0)
            {
                int c = 0;
                foreach (string name in plnt.PropNames)
                {
                    bool bhasClass = false;

                    foreach (TreeItemExport saCat in EllaVioGV.SavedCategories)
                    {
                        if (saCat.ParentName.ToUpper().Equals(("USER ATTRIBUTES")))
                        {
                            if (name.Equals(saCat.Name) && saCat._isSelected)
                            {
                                bhasClass = true;
                                break;
                            }
                        }
                        else
                        {
                            if ((name.ToUpper().Equals(saCat.Name.ToUpper())) && saCat._isSelected)
                            {
                                bhasClass = true;
                                break;
                            }
                        }
                    }

                    if (bhasClass)
                    {
                        PropNamesCust.Add(plnt.PropNames[c]);
                        PropValuesCust.Add(plnt.PropValues[c]);
                    }
                    c++;
                }
                plnt.PropNames = PropNamesCust;
                plnt.PropValues = PropValuesCust;

                plnt.ObjectId = acadID;
            }
            else
                plnt.PropNames = plnt.PropNames;//we dont use here
        }

        /// <summary>
        /// Builds ACIS solids for the element with CreateACIS, explodes each one through Tesselate
        /// into a temporary list, and merges their planes and tessellations into one brep for the
        /// part; the other surface and curve lists of the temporary breps are not carried over.
        /// Setting HolesWasTesselated tells ProcessOneEntity that the part's brep already exists.
        /// Each Tesselate call also sets plnt's layer from the temporary solid and, through
        /// SetColor, appends another LAYER property.
        /// </summary>
        private static void TesselatePart(AtomicElement atomic, EllaVioDBX.ExplodedSolids.MgExplodedSolids mgExplode, ref Plant3DPartData plnt, ref  List<BrepSimpleClone> _AllBreps, Transaction acTrans)
        {
            var beamIds = atomic.CreateACIS();
            BrepSimpleClone brepret = new BrepSimpleClone();
            foreach (var item in beamIds)
            {
                ObjectId tempId = new ObjectId(item.AsOldId());
                bool bExportMesh = false;
                List<BrepSimpleClone> _AllBreps1 = new List<BrepSimpleClone>();
                GeneralUtils.Tesselate(mgExplode, acTrans, ref plnt, tempId, ref _AllBreps1, bExportMesh);
                foreach (BrepSimpleClone brep in _AllBreps1)
                {
                    foreach (IFCFlatPlane ifccys in brep._planes)
                    {
                        brepret._planes.Add(ifccys);
                    }
                    foreach (IFCTessellate ifctessls in brep._tesselates)
                    {
                        brepret._tesselates.Add(ifctessls);
                    }
                }
            }
            brepret._plnt = plnt;
            _AllBreps.Add(brepret);
            EllaVioGV.HolesWasTesselated = true;
        }
        /// <summary>
        /// Exports a grid object as features. Each element's curve is taken in the grid's
        /// coordinate system and turned into a polyline; two-vertex polylines give the start and
        /// end points, and the left label goes to Tag1 for ExportGrid. Elements whose polyline has
        /// another vertex count are still added, with their points left at defaults. Role, class
        /// name, origin and the rounded X axis of the grid frame are copied to plnt.
        /// </summary>
        private static void DoGrids(ObjectId acadID, ref bool bsuccess, ref Plant3DPartData plnt, FilerObject partFiler)
        {
            Grid1D gd = partFiler as Grid1D;
            gd.CenterPoint.TransformBy(gd.CS);
            gd.GetAllElements(out GridElement[] ss);
            plnt.PreRole = gd.PureRole;
            plnt.RoleDescription = gd.RoleDescription;
            plnt.PnPClassName = acadID.ObjectClass.DxfName;

            Autodesk.AdvanceSteel.Geometry.Matrix3d mat = gd.CS;
            Autodesk.AdvanceSteel.Geometry.Point3d origin;
            Autodesk.AdvanceSteel.Geometry.Vector3d xaxis;
            Autodesk.AdvanceSteel.Geometry.Vector3d yaxis;
            Autodesk.AdvanceSteel.Geometry.Vector3d zaxis;
            mat.GetCoordSystem(out origin, out xaxis, out yaxis, out zaxis);
            plnt.Normal = new EllaVio.Models.VectorXYZ(Math.Round(xaxis.x, 1), Math.Round(xaxis.y, 1), Math.Round(xaxis.z, 1));
            var dval = gd.GetLevel();

            double[] ar = gd.AxisFrame;
            plnt.Origin = origin;

            foreach (GridElement element in ss)
            {
                Feature f1 = new Feature();
                Autodesk.AdvanceSteel.Geometry.Curve3d c = null;
                element.GetCurve(ref c, gd.CS);

                Autodesk.AdvanceSteel.Geometry.Polyline3d poly = c.GetPolyline3d();
                string text1 = element.GetTextAt(GridElement.eLocation.eLocation_Left);

                string tex2 = element.GetTextAt(GridElement.eLocation.eLocation_Right);

                var k1 = mat.GetTranslation();

                if (poly.VertexCount == 2)
                {
                    f1.Center = poly.Vertices[0];
                    f1.HoleOrigin = poly.Vertices[1];
                    f1.StartPt = poly.Vertices[0];
                    f1.EndPt = poly.Vertices[1];
                }
                f1.Tag1 = text1;
                plnt.Features.Add(f1);
            }
            bsuccess = true;
        }

        /// <summary>
        /// Exports a hole feature object as one Feature per hole origin, with the normal pointing
        /// opposite to the top direction. SetHoles, by contrast, keeps the top direction and also
        /// sets depth, diameter and end points.
        /// </summary>
        private static void DoConnectionHoles(ref Plant3DPartData plnt, FilerObject partFiler, ref bool bsuccess)
        {
            ConnectionHoleFeature ch = partFiler as ConnectionHoleFeature;
            ch.GetElementOrigins(out Autodesk.AdvanceSteel.Geometry.Point3d[] ss);
            for (int i = 0; i < ss.Length; i++)
            {
                Feature f1 = new Feature();
                f1.IsHole = true;
                f1.Center = ss[i];
                f1.Normal = ch.GetTopDirection().Negate();
                plnt.Features.Add(f1);
            }
            bsuccess = true;
        }

        /// <summary>
        /// Gives a part without features one model body, the vertices and faces of its modeler
        /// body, which ProcessOneEntity turns into planes through AddOneModelBody.
        /// </summary>
        private static void GenerateBrepModel(AtomicElement atomic, Entity myEnt, ref Plant3DPartData plnt)
        {
            Autodesk.AdvanceSteel.Modeler.ModelerBody body = atomic.GetModelerBody();
            ModelBody modelbody = new ModelBody();
            modelbody.vertices = body.Vertices;
            modelbody.faces = body.Faces;
            plnt.modelbodies = new List<ModelBody> { modelbody };
        }

        /// <summary>
        /// A working plane has no model body: with ExportWP its representation is tessellated by
        /// ProcessOneEntity, and the empty body list leaves it out otherwise.
        /// </summary>
        private static void DoWorkingPlanes(ObjectId acadID, ref Plant3DPartData plnt, Entity myEnt, ref bool bsuccess, FilerObject partFiler)
        {
            plnt.PnPClassName = acadID.ObjectClass.DxfName;
            plnt.modelbodies = new List<ModelBody>();
            bsuccess = true;
        }

        /// <summary>
        /// GetASData with its own exploder; a tessellated part's brep is not kept.
        /// </summary>
        public static bool GetASData(ObjectId acadID, ref Plant3DPartData plnt, Transaction acTrans, ref IFCoutGrid _IFCoutGrid)
        {
            List<BrepSimpleClone> _AllBreps = new List<BrepSimpleClone>();
            using (EllaVioDBX.ExplodedSolids.MgExplodedSolids mgExplode = new EllaVioDBX.ExplodedSolids.MgExplodedSolids())
            {
                return GetASData(acadID, ref plnt, acTrans, ref _IFCoutGrid, mgExplode, ref _AllBreps);
            }
        }

        /// <summary>
        /// Fills plnt from an Advance Steel object and returns whether it was handled. Returns
        /// false when the id is not an Advance Steel object or is a weld point, which sends it to
        /// the plain-entity path in ProcessOneEntity. Properties are read and filtered first;
        /// SetColor then adds colour and the LAYER entry, so the filter never removes LAYER. Grids,
        /// hole features and working planes have their own handlers, and any other type returns
        /// true with only properties and colour set.
        /// </summary>
        public static bool GetASData(ObjectId acadID, ref Plant3DPartData plnt, Transaction acTrans, ref IFCoutGrid _IFCoutGrid, EllaVioDBX.ExplodedSolids.MgExplodedSolids mgExplode, ref List<BrepSimpleClone> _AllBreps)
        {
            FilerObject partFiler = DatabaseManager.Open(DatabaseManager.GetFilerObjectId(new Autodesk.AdvanceSteel.CADLink.Database.ObjectId(acadID.OldIdPtr), false));
            List<string> strings = new List<string>();
            List<string> PropValuesCust = new List<string>();
            if (partFiler == null)
                return false;
            bool bsuccess = true;
            Entity myEnt = (Entity)acTrans.GetObject(acadID, OpenMode.ForRead, false, true);
            plnt.LayerName = myEnt.Layer;
            string sparent = acadID.ObjectClass.DxfName.Replace("AST", "");

            ADSEntity adsEntity = new ADSEntity(acadID);
            if (adsEntity.SetEntityProps(acTrans, ref plnt))
            {
                if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Tabbed && EllaVioGV._customProps.Count > 0)
                {
                    DoCustomTabbedProperties(ref plnt, ref PropValuesCust, acadID, sparent);
                }
                else
                {
                    DoStandardProperties(ref plnt, ref PropValuesCust, acadID, sparent, ref strings);
                }
            }
            if (myEnt.Color != null)
            {
                SetColor(myEnt, ref plnt, acTrans);
            }

            if (partFiler is WeldPoint)
            {
                bsuccess = false;
            }
            else if (partFiler is AtomicElement)
            {
                AtomicElement atomic = partFiler as AtomicElement;

                adsEntity.Position = atomic.CenterPoint;
                plnt.PreRole = atomic.PureRole;

                plnt.PnPClassName = acadID.ObjectClass.DxfName;
                // SetHoles runs first because its feature count decides the branch below: a part
                // with any feature from SetHoles, or an ASTSPECIALPART, goes through
                // TesselatePart, and other atomic elements go through GenerateBrepModel.
                SetHoles(atomic, ref plnt);
                //only for atomic elements
                if (plnt.Features.Count > 0 || plnt.PnPClassName.ToUpper().Equals("ASTSPECIALPART"))
                {
                    TesselatePart(atomic, mgExplode, ref plnt, ref _AllBreps, acTrans);
                }
                else
                {
                    GenerateBrepModel(atomic, myEnt, ref plnt);
                }

                int deci = plnt.PnPClassName.Trim().Length;

                bsuccess = true;
            }
            else if (partFiler is Grid)
            {
                DoGrids(acadID, ref bsuccess, ref plnt, partFiler);
            }
            else if (partFiler is ConnectionHoleFeature)
            {
                DoConnectionHoles(ref plnt, partFiler, ref bsuccess);
            }
            else if (partFiler is Autodesk.AdvanceSteel.BuildingStructure.WorkingPlane)
            {
                DoWorkingPlanes(acadID, ref plnt, myEnt, ref bsuccess, partFiler);
            }
            return bsuccess;
        }
    }
}
