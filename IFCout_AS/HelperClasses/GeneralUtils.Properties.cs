/*
 * Reads Advance Steel and AutoCAD entities from the active drawing into property records, keeps
 * only the properties the user selected, parses simple IFC surfaces from string records and hands
 * prepared breps to an IFC writer. SetAcadEntities walks object ids inside one locked transaction
 * and calls GetASDataNoGeom, which opens each Advance Steel object and dispatches by its type to a
 * type-specific property writer. Each of those writers passes its pairs through SetCheckedProp, so
 * the order of its calls fixes the order of the parallel key and value lists. SetCheckedProp reads
 * shared EllaVioGV state: either the tree loaded by SetInitialProp or the Tabbed-mode custom
 * groups. In tree mode SetInitialProp must therefore run first.
 */
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AutoCAD.Geometry;
using IFCout_AS.Models;
using IFCout_AS.Views;
using EllaVioDBX.ExplodedSolids;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;


using AsoBim = Autodesk.AdvanceSteel.Modelling;
using AsoCon = Autodesk.AdvanceSteel.Connection;
using AsoCADAcc = Autodesk.AdvanceSteel.CADAccess;
using AsoCADLk = Autodesk.AdvanceSteel.CADLink;
using AsoGeo = Autodesk.AdvanceSteel.Geometry;
using AdDb = Autodesk.AutoCAD.DatabaseServices;
using AsoPrf = Autodesk.AdvanceSteel.Profiles;
using AsoModlr = Autodesk.AdvanceSteel.Modeler;

using AcCol = Autodesk.AutoCAD.Colors;
using AcDbSrv = Autodesk.AutoCAD.DatabaseServices;
using EllaVio.Models;
using EllaVio.HelperClasses;
using MessageView = EllaVio.Views.MessageView;
using MessageConfirmView = EllaVio.Views.MessageConfirmView;
using UnitsView = EllaVio.Views.UnitsView;

namespace IFCout_AS.HelperClasses {
    public static partial class GeneralUtils {



        /// <summary>
        /// Returns false when Path.GetFullPath throws, which covers null, empty and malformed
        /// paths; the catch turns every exception into false without a message. When
        /// allowRelativePaths is false, the path also needs a real root and a parent folder that is
        /// not read-only. Each of those two failures shows a message before returning false.
        /// </summary>
        public static bool IsValidPath(string path, bool allowRelativePaths = false) {
            bool isValid = true;
            try {
                string fullPath = Path.GetFullPath(path);
                
                if (allowRelativePaths) {
                    // GetFullPath accepted it, so a relative path is as valid as a rooted one.
                    isValid = true;
                } else {
                    string root = Path.GetPathRoot(path);
                    // The root must hold more than slashes. C:\out\a.ifc has root C:\, which trims
                    // to C:, so it passes. \out\a.ifc has root \, which trims to nothing, so it is
                    // rejected. A bare relative path has an empty root and is rejected the same
                    // way.
                    isValid = string.IsNullOrEmpty(root.Trim(new[] { '\\', '/' })) == false;
                    if (isValid) {
                        // The path is treated as a folder, so for C:\out\a.ifc the parent that
                        // gets checked is C:\out. For a drive root such as C:\ the parent is null,
                        // and the resulting exception lands in the catch and gives false.
                        DirectoryInfo dirInfo = new DirectoryInfo(path);
                        if (dirInfo.Parent.Attributes.HasFlag(FileAttributes.ReadOnly)) {
                            DisplayMessage("File location :" + path + " is read only. Please select a different folder.");
                            return false;
                        }
                    } else {
                        DisplayMessage("File location :" + path + " is invalid. Please select a different folder.");
                        return false;
                    }

                }
            } catch (Exception ex) {
                isValid = false;
            }

            return isValid;

        }


        /// <summary>
        /// Adds one Plant3DPartData per exported entity to dbs._Plants and returns true if that
        /// list holds any entry afterwards, including entries left by earlier calls that shared the
        /// same dbs. A block reference is expanded into its members, and members that are
        /// themselves block references are flattened through GetBlockrefEntities. Any other entity
        /// gets a single record holding only its id and IsBlock false; GetASData is not called for
        /// it.
        /// </summary>
        public static bool SetSelectionData(ref DatabaseIds dbs, AdDb.Transaction acTrans, AdDb.ObjectId id, bool noxref) {

            AdDb.Entity acadEnt = acTrans.GetObject(id, AdDb.OpenMode.ForRead, false, true) as AdDb.Entity;

            // The class is recognised by comparing runtime class names, so only real
            // BlockReference objects take this branch. When noxref is set, an external-reference
            // block returns false at once, and this call adds nothing to dbs.
            if (id.ObjectClass.Name == AdDb.BlockReference.GetClass(typeof(AdDb.BlockReference)).Name) {
                AdDb.BlockReference blRef = acadEnt as AdDb.BlockReference;
                AdDb.BlockTableRecord blRec = acTrans.GetObject(blRef.BlockTableRecord, AdDb.OpenMode.ForRead) as AdDb.BlockTableRecord;
                if (blRec.IsFromExternalReference && noxref) return false;
                // One grid instance is passed by reference to every GetASData call for this
                // block's members, so whatever GetASData records in it is shared across them.
                IFCoutGrid grid = new IFCoutGrid();
                // So we add each entity into an array of partdata
                foreach (AdDb.ObjectId objid in blRec) {
                    // Each member sits in its own try, so a member that throws is skipped and the
                    // rest of the block is still exported.
                    try {
                        if (objid.IsEffectivelyErased) continue;
                        AdDb.Entity acadEnt1 = acTrans.GetObject(objid, AdDb.OpenMode.ForRead, false, true) as AdDb.Entity;
                        if (acadEnt1 == null) continue;
                        if (objid.ObjectClass.Name == AdDb.BlockReference.GetClass(typeof(AdDb.BlockReference)).Name) {
                            AdDb.BlockReference blRef1 = acadEnt1 as AdDb.BlockReference;
                            List<SelectedEntity> blockrefEntities = new List<SelectedEntity>();
                            // A nested reference is flattened into its visible leaf entities. Each
                            // leaf becomes a record whose IsBlock and Mat come from its
                            // SelectedEntity, and the loop then moves on without adding a record
                            // for the nested reference itself.
                            GetBlockrefEntities(blRef1, acTrans, ref blockrefEntities);
                            foreach (SelectedEntity selectedEntity in blockrefEntities) {
                                AdDb.ObjectId id1 = selectedEntity.Id;
                                Plant3DPartData plantEntity = new Plant3DPartData();
                                GetASData(id1, ref plantEntity, acTrans, ref grid);
                                plantEntity.IsBlock = selectedEntity.IsBlock;
                                plantEntity.Mat = selectedEntity.Mat;
                                acTrans.GetObject(id1, AcDbSrv.OpenMode.ForRead, false, true);
                                plantEntity.ObjectId = id1;
                                dbs._Plants.Add(plantEntity);
                            }
                            continue;
                        }
                        // A direct member of the block is marked as a block part and carries the
                        // outer reference's BlockTransform, the matrix that places block-space
                        // geometry in the drawing.
                        Plant3DPartData plnt1 = new Plant3DPartData();
                        GetASData(objid, ref plnt1, acTrans, ref grid);
                        plnt1.IsBlock = true;
                        plnt1.Mat = blRef.BlockTransform;
                        plnt1.ObjectId = objid;
                        dbs._Plants.Add(plnt1);
                    } catch (Exception egas) {
                    }
                }
            } else {
                Plant3DPartData plnt = new Plant3DPartData();
                plnt.IsBlock = false;
                plnt.ObjectId = id;
                dbs._Plants.Add(plnt);
            }

            return dbs._Plants.Count > 0;
        }



        /// <summary>
        /// Returns true as soon as any network interface reports availability. Otherwise it pings a
        /// public host once with a 32-byte buffer and a 1000 ms timeout. A failed reply or an
        /// exception shows a warning, and every path still returns true, so the check only informs
        /// the user.
        /// </summary>
        internal static bool IsConnected() {
            try {
                try {
                    if (NetworkInterface.GetIsNetworkAvailable()) return true;
                } catch {
                }

                Ping myPing = new Ping();
                String host = "google.com";
                byte[] buffer = new byte[32];
                int timeout = 1000;
                PingOptions pingOptions = new PingOptions();
                PingReply reply = myPing.Send(host, timeout, buffer, pingOptions);

                if (reply.Status == IPStatus.Success) { return true; }
                DisplayMessage("WARNING : No Internet connection was detected");
                return true;
            } catch (Exception ex) {
                DisplayMessage("WARNING : No Internet connection was detected");
                return true;

            }

        }
        /// <summary>
        /// Resizes the segment about its midpoint. With d the original length, both ends are placed
        /// (val/2 + 1)·d/2 from the midpoint, so the new length is d·(1 + val/2). Example: pt1
        /// (0,0,0), pt2 (10,0,0), val 0.2 gives a half-length of 0.1·5 + 5 = 5.5 and a length of
        /// 11. A val of 0 keeps the length, and a negative val shortens it.
        /// </summary>
        public static void ExtendLine(ref Point3d pt1, ref Point3d pt2, double val) {

            double dDis = pt1.DistanceTo(pt2);
            double hald = dDis * 0.5;

            Vector3d V1 = (pt1 - pt2).GetNormal();
            Vector3d V2 = V1 * (val / 2.0 * hald + hald);


            Point3d midpoint = IFCout_AS.HelperClasses.GeneralUtils.GetMidPoint(pt1, pt2);

            pt1 = midpoint - V2;
            pt2 = midpoint + V2;

        }

        /// <summary>
        /// Moves only pt2, and measures from the midpoint rather than from pt1: pt2 ends up d·val
        /// beyond the midpoint along the pt1→pt2 direction. Example: pt1 (0,0,0), pt2 (10,0,0)
        /// gives midpoint (5,0,0). A val of 1 puts pt2 at (15,0,0), a val of 0.5 leaves it at
        /// (10,0,0), and values below 0.5 pull it back toward pt1.
        /// </summary>
        public static void ExtendOneLine(Point3d pt1, ref Point3d pt2, double val) {

            double dDis = pt1.DistanceTo(pt2);

            Vector3d V1 = (pt2 - pt1).GetNormal();
            Vector3d V2 = V1 * (dDis * val);

            Point3d midpoint = IFCout_AS.HelperClasses.GeneralUtils.GetMidPoint(pt1, pt2);

            pt2 = midpoint + V2;
        }

        public static void SaveLanguage() {
        }
        public static void ReadLanguageFile() {
            string language = "";
            EllaVioGV.ReadLangRegistry("Language", "Key", ref language);
        }

        public static void DeleteRegistry(string csSection) {
            try {



                RegistryKey my_key1 = Registry.CurrentUser;
                // DeleteSubKey throws when the subkey is missing or still has child keys, and the
                // catch turns both into a silent no-op.
                my_key1.DeleteSubKey(@"SOFTWARE\VELRENIA Software Solutions LLC\EllaVioAS\Settings\" + csSection);
            } catch { }

        }

        /// <summary>
        /// Returns the UNITSMULTIPLIER value saved under the Settings section. It returns -1 when
        /// the value is missing, is not a whole number such as 2.5, or when reading it throws.
        /// Callers see -1 in all three cases and cannot tell them apart.
        /// </summary>
        private static int GetSavedUnits() {
            try {
                string ilevels = string.Empty;
                if (ReadFromRegistry(@"Settings", "UNITSMULTIPLIER", ref ilevels)) {

                    int sint;
                    if (Int32.TryParse(ilevels, out sint)) return sint;
                    return -1;
                } else return -1;
            } catch {
                return -1;
            }
        }
        /// <summary>
        /// Chains line segments that share end points into one ordered point list and reports
        /// through bClosed whether the chain closes. Fewer than three segments return null, and
        /// bClosed keeps whatever value the caller set. The first segment seeds the chain, and
        /// every other segment is attached at whichever end it touches, so the result runs from one
        /// free end to the other whatever order the segments arrive in. An exception returns the
        /// points gathered so far.
        /// </summary>
        public static List<Point3d> ConvertLineSegArrayToPointArray(List<LineSegment3d> lineSegArray, ref bool bClosed) {
            List<Point3d> sortedArray = new List<Point3d>();
            try {
                if (lineSegArray.Count < 3) return null;
                bClosed = false;
                int size = lineSegArray.Count();
                sortedArray.Add(lineSegArray[0].StartPoint);
                sortedArray.Add(lineSegArray[0].EndPoint);

                if (size == 2) //Must be a pline if for Updated Fabric so add both lines and make the order based on pt1
                {
                    if (SamePoint(lineSegArray[1].StartPoint, sortedArray[0])) sortedArray.Insert(0, lineSegArray[1].EndPoint);
                    else if (SamePoint(lineSegArray[1].EndPoint, sortedArray[0])) sortedArray.Insert(0, lineSegArray[1].StartPoint);
                    else if (SamePoint(lineSegArray[1].StartPoint, sortedArray[1])) sortedArray.Add(lineSegArray[1].EndPoint);
                    else if (SamePoint(lineSegArray[1].EndPoint, sortedArray[1])) sortedArray.Add(lineSegArray[1].StartPoint);
                    return sortedArray;
                }

                Point3d startPt = sortedArray[0];

                if (sortedArray.Count <= sortedArray.Count - 1)
                    return sortedArray;
                Point3d endPt = sortedArray[sortedArray.Count - 1];

                // em flags which segments are already in the chain. Entry 0 starts at 1 because
                // segment 0 seeded the chain, and every other entry starts at 0. It holds size+1
                // entries, one more than there are segments.
                List<int> em = new List<int>();
                int msz;

                for (msz = 0; msz <= size; msz++) {
                    if (msz == 0)
                        em.Add(1);
                    else
                        em.Add(0);
                }

                // Each outer pass tries every unused segment against both ends of the chain. A
                // segment that touches neither end yet may fit once a later segment has grown the
                // chain, so up to size+1 passes run. The loop stops early once every segment is
                // flagged.
                for (int i = 0; i <= size; i++) {
                    for (int k = 1; k < size; k++) {
                        if (em.Count > k && lineSegArray.Count > k && em[k] != 1) {
                            // Matches use SamePoint against the current ends, and the Contains
                            // check keeps a point already in the chain from being added twice.
                            // Example: A (0,0)-(1,0), B (1,0)-(1,1), C (1,1)-(0,0). The chain
                            // starts as [(0,0),(1,0)]. B's start touches the end, so (1,1) is
                            // appended. C's end touches the start, but (1,1) is already present,
                            // so C is only flagged, giving [(0,0),(1,0),(1,1)].
                            if (SamePoint(lineSegArray[k].StartPoint, startPt)) {
                                if (!sortedArray.Contains(lineSegArray[k].EndPoint)) sortedArray.Insert(0, lineSegArray[k].EndPoint);
                                startPt = sortedArray[0];
                                em[k] = 1;
                            } else if (SamePoint(lineSegArray[k].EndPoint, startPt)) {
                                if (!sortedArray.Contains(lineSegArray[k].StartPoint)) sortedArray.Insert(0, lineSegArray[k].StartPoint);
                                startPt = sortedArray[0];
                                em[k] = 1;
                            } else if (SamePoint(lineSegArray[k].StartPoint, endPt)) {
                                if (!sortedArray.Contains(lineSegArray[k].EndPoint)) sortedArray.Add(lineSegArray[k].EndPoint);
                                endPt = sortedArray[sortedArray.Count - 1];
                                em[k] = 1;
                            } else if (SamePoint(lineSegArray[k].EndPoint, endPt)) {
                                if (!sortedArray.Contains(lineSegArray[k].StartPoint)) sortedArray.Add(lineSegArray[k].StartPoint);
                                endPt = sortedArray[sortedArray.Count - 1];
                                em[k] = 1;
                            }
                        }
                    }

                    bool allvert = true;
                    for (int m = 0; m < size; m++)
                        if (em.Count > m && em[m] == 0) { allvert = false; break; }

                    if (allvert) break;
                }
                //If we are a closed polyline then there will be one extra point
                if (SamePoint(sortedArray[0], sortedArray[sortedArray.Count - 1])) {
                    try {
                        {
                            if (sortedArray.Count > sortedArray.Count - 1) {
                                // A repeated closing point is dropped so each corner appears once,
                                // and the chain is then marked closed.
                                sortedArray.RemoveAt(sortedArray.Count - 1);
                                bClosed = true;
                            }
                        }
                    } catch { }
                } else {
                    // When the first and last points differ, the chain still counts as closed if
                    // two segments meet at the start point; here they are compared with == rather
                    // than SamePoint. In the A, B, C example, A starts and C ends at (0,0), so
                    // ibuilt reaches 2 and bClosed becomes true.
                    int ibuilt = 0;
                    for (int k = 0; k < size; k++) {
                        if (lineSegArray[k].StartPoint == startPt || lineSegArray[k].EndPoint == startPt) ibuilt++;
                        if (ibuilt == 2) break;
                    }
                    if (ibuilt == 2) bClosed = true;
                }

            } catch (Exception egas) {
                return sortedArray;
            }
            return sortedArray;
        }
        /// <summary>
        /// True only when tempPt1 is strictly closer to startPt than tempPt2. Equal distances give
        /// false, so on a tie SortPointsFromByPoint keeps the earlier candidate.
        /// </summary>
        private static bool ClosestPtToOrigin(Point3d startPt, Point3d tempPt1, Point3d tempPt2) {
            return startPt.DistanceTo(tempPt1) < startPt.DistanceTo(tempPt2);
        }

        /// <summary>
        /// Sorts ptArray in place by distance from ptOr with a selection sort: flg 0 puts the
        /// nearest point first, and any other value puts the farthest first. Example with ptOr at
        /// the origin and points at x = 5, 1, 3: the first pass picks x = 1 and swaps it with 5,
        /// and the second pass swaps 3 ahead of 5, so flg 0 yields 1, 3, 5. Lists with fewer than
        /// two points are left unchanged. An exception stops the sort and keeps the passes already
        /// done.
        /// </summary>
        public static void SortPointsFromByPoint(ref List<Point3d> ptArray, Point3d ptOr, int flg) {
            if (ptArray.Count < 2) return;
            int ctx, cty, ptIndex;

            Point3d pt1 = Point3d.Origin;
            Point3d pt2 = Point3d.Origin;
            Point3d temppoint = Point3d.Origin;
            int count = ptArray.Count;

            for (ctx = 0; ctx < count - 1; ctx++) {
                try {
                    ptIndex = ctx;
                    for (cty = ctx + 1; cty < count; cty++) {
                        if (ptArray.Count > ptIndex && ptArray.Count > cty && ptArray.Count > ctx) {
                            pt1 = ptArray[cty];// !if there is a miss-match her it must be a plant model role.. with count =1 so we can just ignore
                            pt2 = ptArray[ptIndex];
                            if (flg == 0) {
                                if (ClosestPtToOrigin(ptOr, pt1, pt2))
                                    ptIndex = cty;
                            } else {
                                if (ClosestPtToOrigin(ptOr, pt2, pt1))
                                    ptIndex = cty;
                            }
                        }
                    }
                    temppoint = ptArray[ptIndex];
                    ptArray[ptIndex] = ptArray[ctx];
                    ptArray[ctx] = temppoint;
                } catch { break; }
            }
        }



        /// <summary>
        /// True only for an exact, case-sensitive match of the object's runtime class name against
        /// eleven fixed class names. Every other class, including ordinary AutoCAD and Advance
        /// Steel entities, gives false.
        /// </summary>
        public static bool IsPlantEntilty(AdDb.ObjectId id) {
            if (id.ObjectClass.Name.Equals("AcPpDb3dEquipment") || id.ObjectClass.Name.Equals("AcPpDb3dSupport") ||
                 id.ObjectClass.Name.Equals("AcPpDb3dPipeInlineAsset") || id.ObjectClass.Name.Equals("AcPpDb3dPipe") || id.ObjectClass.Name.Equals("AcPpDb3dStructureMember") ||
                 id.ObjectClass.Name.Equals("AcPpDb3dStructureGrating") || id.ObjectClass.Name.Equals("AcPpDb3dStructureStair") || id.ObjectClass.Name.Equals("AcPpDb3dStructureRailing") ||
                 id.ObjectClass.Name.Equals("AcPpDb3dStructurePlate") || id.ObjectClass.Name.Equals("AcPpDb3dStructureLadder") || id.ObjectClass.Name.Equals("AcPpDb3dStructureAnchorage"))
                return true;
            else return false;
        }

        /// <summary>
        /// Walks from EndPoint halfway back toward StartPoint along their unit direction. Example:
        /// StartPoint (0,0,0) and EndPoint (10,0,0) give direction (-1,0,0) and a half-distance of
        /// 5, so the result is (10,0,0) + (-5,0,0) = (5,0,0).
        /// </summary>
        public static Point3d GetMidPoint(Point3d StartPoint, Point3d EndPoint) {

            Vector3d MidPointVector = (StartPoint - EndPoint).GetNormal();
            double dDis = StartPoint.DistanceTo(EndPoint);
            double hald1 = dDis * 0.5;

            Vector3d pvect = MidPointVector * hald1;

            return EndPoint + pvect;
        }


        /// <summary>
        /// The first call fixes the answer in EllaVioGV, and later calls return the cached value.
        /// </summary>
        public static bool IsAcadPlant()  {
            try {
                if (EllaVioGV.bCadTypeSet) 
                    return EllaVioGV.AcadPlant;
                // ACADVER is stored before the probe, so it is kept even when the probe below
                // fails. Reading PIDPAINTERMODE throws on a host that does not define that system
                // variable, and the catch then records AcadPlant as false. Either way bCadTypeSet
                // becomes true, so later calls skip the probe while it stays set.
                EllaVioGV.AcadVer =(string)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("ACADVER");
                Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("PIDPAINTERMODE");
                EllaVioGV.AcadPlant = true;// It would have crashed if it didn't have this var
                EllaVioGV.bCadTypeSet = true;
                return true;
            } catch {
                EllaVioGV.AcadPlant = false;
                EllaVioGV.bCadTypeSet = true;
                return false;
            }
        }
        /// <summary>
        /// Writes csValue as a string value named csKey under a per-section subkey of the current
        /// user's cloud settings branch. CreateSubKey opens the subkey, or creates it along with
        /// any missing parents. Any registry failure is swallowed, so a caller cannot tell whether
        /// the value was saved.
        /// </summary>
        public static void WriteToRegistry_Cloud(string csSection, string csKey, string csValue) {
            try {
                RegistryKey my_key = Microsoft.Win32.Registry.CurrentUser;
                my_key.CreateSubKey(@"SOFTWARE\VELRENIA Software Solutions LLC\EllaVio_Cloud\Settings\" + csSection).SetValue(csKey, RegistryValueKind.String);
                my_key.CreateSubKey(@"SOFTWARE\VELRENIA Software Solutions LLC\EllaVio_Cloud\Settings\" + csSection).SetValue(csKey, csValue, Microsoft.Win32.RegistryValueKind.String);

            } catch { }

        }
        /// <summary>
        /// Stores the value in the Product section under the name IFCFormat. A reader has to
        /// reverse both steps, decoding the Base64 first and then decrypting with the same
        /// EllaVioGV.key.
        /// </summary>
        public static void SetTerrain(string s2) {
            try {

                // The value is encrypted with EllaVioGV.key, then Base64-encoded so it can be
                // stored as a registry string. Failures are ignored.
                WriteToRegistry(@"Product", "IFCFormat", SQLLite.Base64Encode(SQLLite.EncryptString(s2, EllaVioGV.key)));

            } catch { }

        }
        /// <summary>
        /// Appends every visible, non-erased leaf entity of the block to coll, descending into
        /// nested block references recursively, so a reference inside a reference contributes its
        /// leaves but never itself. Each entry gets only Id and IsBlock false. One try wraps the
        /// walk of each block. An exception, including one from a member that is not an Entity,
        /// ends that block's walk, keeps the entries already added and is not passed on.
        /// </summary>
        public static void GetBlockrefEntities(AdDb.BlockReference blRef, AdDb.Transaction acTrans, ref List<SelectedEntity> coll) {
            try {
                AdDb.BlockTableRecord blRec = acTrans.GetObject(blRef.BlockTableRecord, AdDb.OpenMode.ForRead) as AdDb.BlockTableRecord;
                foreach (AdDb.ObjectId objid in blRec) {
                    if (objid.IsErased || objid.IsEffectivelyErased) continue;
                    AdDb.Entity entid = acTrans.GetObject(objid, AdDb.OpenMode.ForRead, false, true) as AdDb.Entity;
                    if (entid is AdDb.BlockReference) {
                        GetBlockrefEntities(entid as AdDb.BlockReference, acTrans, ref coll);
                    } else {
                        // Invisible leaves are skipped, so hidden parts of a block are not
                        // exported.
                        if (entid.Visible) {
                            SelectedEntity selEntity = new SelectedEntity();
                            selEntity.Id = objid;
                            selEntity.IsBlock = false;
                            coll.Add(selEntity);
                        }
                        
                    }
                }
            } catch {
            }
        }



        /// <summary>
        /// Splits an entity's XData into application names (group code 1001), appended to appnames,
        /// and string values (group code 1000), returned as a list; other group codes are ignored.
        /// Both lists keep XData order, so when each application carries exactly one string, the
        /// n-th string belongs to the n-th name. SetAcadEntitiesFiltered relies on that pairing. An
        /// entity with no XData, or an exception part way through, returns whatever strings were
        /// gathered.
        /// </summary>
        static List<string> DisplayAllXData(AdDb.Entity obj, ref List<string> appnames) {
            List<string> strs = new List<string>();
            try {
                string str;
                AdDb.ResultBuffer rb = obj.XData;
                if (rb == null) return strs;

                {
                    AdDb.ResultBufferEnumerator rbe = rb.GetEnumerator();
                    while (rbe.MoveNext()) {
                        AdDb.TypedValue tv = rbe.Current;
                        if (tv.TypeCode.Equals((Int16)1001)) {
                            appnames.Add((string)tv.Value);
                        }
                        if (tv.TypeCode.Equals((Int16)1000)) {
                            str = (string)tv.Value;
                            strs.Add(str);

                        }
                    }
                    rb.Dispose();
                }
                return strs;
            } catch {
                return strs;
            }
        }



        /// <summary>
        /// Builds one Topic per XData application name found across all entities in the active
        /// drawing, taking the value paired with that name by position. Names are de-duplicated
        /// over the whole drawing through all_key, so only the first entity carrying a name
        /// contributes its value and id. The transaction is only read through and is disposed
        /// without a commit.
        /// </summary>
        public static void SetAcadEntitiesFiltered(ref List<Topic> PropertyList) {

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (AdDb.Transaction acTrans = doc.Database.TransactionManager.StartTransaction()) {

                Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt = doc.Editor.SelectAll();
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK) {
                    int ictx = 0;
                    HashSet<string> all_key = new HashSet<string>();
                    HashSet<string> all_value = new HashSet<string>();

                    Autodesk.AutoCAD.EditorInput.SelectionSet ss = acSSPrompt.Value;
                    // The progress meter's range is the full selection size, but the position
                    // advances only for entities that are not erased, so when erased entries are
                    // present it stops short of the end.
                    acedSetStatusBarProgressMeter("Getting... " + ss.Count.ToString() + " Entities", 0, ss.Count);


                    foreach (Autodesk.AutoCAD.EditorInput.SelectedObject objNext in ss) {
                        try {
                            if (objNext != null) {
                                if (objNext.ObjectId.IsErased || objNext.ObjectId.IsEffectivelyErased) continue;
                                acedSetStatusBarProgressMeterPos(ictx++);
                                AdDb.ObjectId id = objNext.ObjectId;
                                Autodesk.AutoCAD.DatabaseServices.Entity acadEnt = acTrans.GetObject(id, AdDb.OpenMode.ForRead, false, true) as Autodesk.AutoCAD.DatabaseServices.Entity;

                                if (IsValidEntilty(id)) {
                                    List<string> appnamesAdd = new List<string>();
                                    List<string> list_in_string = DisplayAllXData(acadEnt, ref appnamesAdd);
                                    if (list_in_string.Count > 0) {


                                        int ictx1 = 0;
                                        // ictx1 advances for every name, including duplicates, so
                                        // positions stay aligned with the string list. Example:
                                        // XData [1001 A, 1000 x, 1001 B, 1000 y] gives A=x and
                                        // B=y. With [1001 A, 1000 x, 1000 z, 1001 B, 1000 y], B
                                        // takes position 1 and pairs with z. A name without a
                                        // string at its position adds nothing.
                                        foreach (string appname in appnamesAdd) {
                                            if (all_key.Add(appname)) {
                                                if (list_in_string.Count > ictx1) {
                                                    Topic t1 = new Topic();
                                                    t1.IsChecked = EllaVioGV.SetNextFlagPropAcad(appname);
                                                    t1.Name = appname;
                                                    t1.Value = list_in_string[ictx1];
                                                    t1.ID = id;
                                                    PropertyList.Add(t1);
                                                }
                                            }

                                            ictx1++;
                                        }
                                    }
                                }
                            }
                        } catch { }
                    }
                    acedRestoreStatusBar();

                }
            }
        }

      
        /// <summary>
        /// Collects the ids of all visible, non-erased entities in the active drawing into allids,
        /// calling AddColor with the three colour lists for each entity before its id is added.
        /// Invisible entities are left out, and an entity that throws is skipped without stopping
        /// the walk. The lists are appended to, not cleared, so the caller must pass them empty to
        /// get only this drawing's entries.
        /// </summary>
        public static void SetAllEntitiesVisible(ref AdDb.ObjectIdCollection allids, ref List<int> reds, ref List<int> blues, ref List<int> greens) {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (AdDb.Transaction acTrans = doc.Database.TransactionManager.StartTransaction()) {

                Autodesk.AutoCAD.EditorInput.PromptSelectionResult acSSPrompt = doc.Editor.SelectAll();
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK) {
                       foreach (Autodesk.AutoCAD.EditorInput.SelectedObject objNext in acSSPrompt.Value) {
                        try {
                            if (objNext != null) {
                                if (objNext.ObjectId.IsErased || objNext.ObjectId.IsEffectivelyErased) continue;

                                Autodesk.AutoCAD.DatabaseServices.Entity acadEnt = acTrans.GetObject(objNext.ObjectId, AdDb.OpenMode.ForRead, false, true) as Autodesk.AutoCAD.DatabaseServices.Entity;

                                if (acadEnt.Visible) {
                                    AddColor(acTrans, acadEnt, ref reds, ref blues, ref greens);
                                    allids.Add(objNext.ObjectId);
                                }
                            }
                        } catch { }

                    }
                }
            }
           
 

        }
        /// <summary>
        /// Writes plate properties in a fixed order through SetCheckedProp, so only keys the user
        /// selected reach the lists, in the order of these calls. Measured values go through
        /// Math.Round with two digits, which rounds halves to even: 0.125 becomes 0.12. ToString
        /// then formats with the current culture, so the decimal separator follows the thread's
        /// culture settings.
        /// </summary>
        private static void SetPlateProperties(AsoBim.PlateBase beam, ref List<string> propKeys, ref List<string> propValues, Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement atomic) {
            int MainPartPrefix;
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Name",beam.GetName(out MainPartPrefix).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Handle",beam.Handle.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "BOM: Name",beam.MainPartUsedForBOM.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Length", Math.Round(beam.Length, 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Width", Math.Round(beam.Width, 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Thickness", Math.Round(beam.Thickness, 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Material",beam.Material.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Coating", atomic.Coating + " [" + atomic.CoatingDescription + "]");
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Weight", Math.Round(beam.GetStandardWeight(), 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Exact weight", Math.Round(beam.GetStandardWeight(), 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Painting area", Math.Round(beam.GetPaintArea(), 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Perimeter", Math.Round(beam.GetCircumference(), 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "Model Role",beam.PureRole.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "ID",beam.ASId.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "HOLES: Bolt Holes", atomic.NumberOfHoles.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Plates", "HOLES: All holes", atomic.NumberOfHoles.ToString());
        }

        /// <summary>
        /// Writes bolt-pattern properties through SetCheckedProp. Unlike the plate writer, it does
        /// not round measured values, which keep full ToString precision. In Tabbed mode only the
        /// key decides, so the parent text passed here matters only when filtering against the
        /// property tree.
        /// </summary>
        private static void SetFinitRectBoltProperties(AsoBim.FinitRectScrewBoltPattern beam, ref List<string> propKeys, ref List<string> propValues, AtomicElement atomic) {
            int MainPartPrefix;
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Name", beam.GetName(out MainPartPrefix).ToString());
            int npf;
            beam.GetDSTVName(out npf);
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Handle",beam.Handle.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts", "Bolt type",beam.Standard.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt assembly", beam.BoltAssembly.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Assembly location",beam.AssemblyLocation.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt length",beam.ScrewLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt diameter",beam.ScrewDiameter.ToString()); //to_string not showing all decimals
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Drilled hole tolerance",beam.HoleTolerance.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Material",beam.Material.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Coating",beam.Coating.ToString() + " [" +beam.CoatingDescription + "]");
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Grip length",beam.BindingLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Grip length Offset",beam.BindingLengthAddition.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Model Role",beam.PureRole.ToString());
        }

        /// <summary>
        /// Same keys and order as the finite rectangular bolt writer, except that the Model Role
        /// value here comes from Role rather than PureRole.
        /// </summary>
        private static void SetInfinitMidBoltProperties(AsoBim.InfinitMidScrewBoltPattern beam, ref List<string> propKeys, ref List<string> propValues, AtomicElement atomic) {
            int MainPartPrefix;
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Name", beam.GetName(out MainPartPrefix).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Handle", beam.Handle.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts", "Bolt type", beam.Standard.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt assembly", beam.BoltAssembly.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Assembly location", beam.AssemblyLocation.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt length", beam.ScrewLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt diameter", beam.ScrewDiameter.ToString()); //to_string not showing all decimals
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Drilled hole tolerance", beam.HoleTolerance.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Material", beam.Material.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Coating", beam.Coating.ToString() + " [" + beam.CoatingDescription + "]");
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Grip length", beam.BindingLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Grip length Offset", beam.BindingLengthAddition.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Model Role", beam.Role.ToString());
        }

        /// <summary>
        /// Follows the same key sequence as the other bolt writers, for circular bolt patterns, and
        /// passes values unrounded.
        /// </summary>
        private static void SetCircleScrewBoltProperties(AsoBim.CircleScrewBoltPattern beam, ref List<string> propKeys, ref List<string> propValues, AtomicElement atomic) {
            int MainPartPrefix;
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Name",beam.GetName(out MainPartPrefix).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Handle",beam.Handle.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts", "Bolt type",beam.Standard.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt assembly", beam.BoltAssembly.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Assembly location", beam.AssemblyLocation.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt Radius",beam.ScrewLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt diameter",beam.ScrewDiameter.ToString()); //to_string not showing all decimals
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Drilled hole tolerance",beam.HoleTolerance.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Material",beam.Material.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Coating",beam.Coating.ToString() + " [" +beam.CoatingDescription + "]");
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Grip length",beam.BindingLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Grip length Offset",beam.BindingLengthAddition.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Model Role",beam.Role.ToString());
        }

        /// <summary>
        /// Same keys and order as the other bolt writers, for infinite rectangular patterns, with
        /// Model Role taken from Role.
        /// </summary>
        private static void SetInfinitRectBoltProperties(AsoBim.InfinitRectScrewBoltPattern beam, ref List<string> propKeys, ref List<string> propValues, AtomicElement atomic) {
            int MainPartPrefix;
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Name", beam.GetName(out MainPartPrefix).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Handle", beam.Handle.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts", "Bolt type", beam.Standard.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt assembly", beam.BoltAssembly.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Assembly location", beam.AssemblyLocation.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt length", beam.ScrewLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Bolt diameter", beam.ScrewDiameter.ToString()); //to_string not showing all decimals
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Drilled hole tolerance", beam.HoleTolerance.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Material", beam.Material.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Coating", beam.Coating.ToString() + " [" + beam.CoatingDescription + "]");
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Grip length", beam.BindingLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Grip length Offset", beam.BindingLengthAddition.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Bolts ", "Model Role", beam.Role.ToString());
        }

        /// <summary>
        /// Writes anchor properties under the single parent Anchors, so in tree mode every key is
        /// looked up under that one node. Values are passed unrounded.
        /// </summary>
        private static void SetAnchorProperties(AsoBim.AnchorPattern beam, ref List<string> propKeys, ref List<string> propValues, AtomicElement atomic) {
            int MainPartPrefix;

            SetCheckedProp(ref propKeys, ref propValues, "Common", "Name", beam.GetName(out MainPartPrefix).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Handle", beam.Handle.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Anchor type", beam.AnchorType.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Anchor assembly", beam.BoltAssembly.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Anchor length", beam.Length.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Anchor unfolded length", beam.AnchorUnfoldedLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Anchor diameter", beam.ScrewDiameter.ToString()); //to_string not showing all decimals
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Drilled hole tolerance", beam.HoleTolerance.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Material", beam.Material.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Coating", beam.Coating.ToString() + " [" + beam.CoatingDescription + "]");
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Grip length", beam.ThreadLength.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Anchors", "Model Role", beam.Role.ToString());
        }

        /// <summary>
        /// Builds one EntityData per non-erased, non-viewport id, holding a document lock and a
        /// single transaction for the whole walk. Ids that GetASDataNoGeom recognises take their
        /// name, category, mark and role from the Advance Steel data. All other ids become generic
        /// entries named by their DXF class with category Acad. names1 and marks collect the
        /// distinct categories and marks seen. Returns true once the walk finishes, or false if
        /// locking or starting the transaction fails; the status bar is restored on both paths.
        /// </summary>
        public static bool SetAcadEntities(AdDb.ObjectIdCollection allids, ref List<EntityData> _AllEntities, ref HashSet<string> names1, ref HashSet<string> marks) {
            try {
                acedSetStatusBarProgressMeter("Getting " + allids.Count.ToString() + " Entities", 0, allids.Count);
                int ict = 0;
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                AdDb.Database acCurDb = doc.Database;
                using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = doc.LockDocument()) {
                    //Make sure no one tries to edit the model from under our feet
                    using (AdDb.Transaction acTrans = acCurDb.TransactionManager.StartTransaction()) {
                        foreach (AdDb.ObjectId id in allids) {
                            try {
                                if (id.IsErased || id.IsEffectivelyErased) continue;
                                // ict counts only entries that completed, so ids that are skipped
                                // or throw do not move the progress position.
                                acedSetStatusBarProgressMeterPos(ict);

                                // Viewports are dropped before any data is gathered, so they get
                                // no EntityData at all.
                                if (id.ObjectClass.DxfName.Equals("VIEWPORT"))
                                    continue;

                                Plant3DPartData plantEntity = new Plant3DPartData();

                                if (GetASDataNoGeom(id, ref plantEntity, acTrans)) {
                                    EntityData data = new EntityData();
                                    data.Name = plantEntity.StructuralName;
                                    data.Category = plantEntity.Category;
                                    data.Mark = plantEntity.Mark;
                                    data.LongDescription = plantEntity.PreRole;
                                    data.EID = id;
                                    names1.Add(data.Category);
                                    marks.Add(data.Mark);
                                    data.plnt = plantEntity;
                                    _AllEntities.Add(data);

                                } else {
                                    // An id with no Advance Steel data keeps whatever Mark the
                                    // fresh Plant3DPartData holds, and that value is still added
                                    // to marks.
                                    EntityData data = new EntityData();
                                    data.Name = id.ObjectClass.DxfName;
                                    data.Category = "Acad";
                                    data.Mark = plantEntity.Mark;
                                    data.LongDescription = "AutoCAD Entity";
                                    data.EID = id;
                                    names1.Add(data.Category);
                                    marks.Add(data.Mark);
                                    data.plnt = plantEntity;
                                    _AllEntities.Add(data);
                                }

                                ict++;
                            } catch (Exception ex) {
                            }
                        }
                    }
                    acedRestoreStatusBar();
                    return true;
                }
            } catch {
                acedRestoreStatusBar();
                return false;
            }
        }
        /// <summary>
        /// Looks up sval among propKeys regardless of case and returns the value at the same index
        /// of propValues, which assumes the two lists stay in step. The first match wins, and an
        /// empty string comes back when no key matches. Example: keys [Color, Name] with values
        /// [ByLayer, B12] and sval NAME return B12.
        /// </summary>
        static string GetPropValue(List<string> propKeys, List<string> propValues, string sval) {
            int cnt = 0;
            foreach (string prp in propKeys) {
                if (prp.ToUpper().Equals(sval.ToUpper())) {
                    return propValues[cnt];
                }
                cnt++;
            }
            return "";
        }
        /// <summary>
        /// Loads the property-selection tree into EllaVioGV._treeModels from an XML file in a
        /// folder under the user's roaming application data. It creates the folder if needed and
        /// records the file path in EllaVioGV.sFullPath. When the file is missing, a new collection
        /// is built with an All Properties tree instead. A file that XmlSerializer cannot read
        /// throws out of this method. SetCheckedProp and SetBeamProperties read the tree this
        /// fills, so it must run before properties are gathered.
        /// </summary>
        public static void SetInitialProp() {
            string folderpath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "IFCoutADS");
            if (!Directory.Exists(folderpath))
                Directory.CreateDirectory(folderpath);
            EllaVioGV.sFullPath = Path.Combine(folderpath, EllaVioGV.sFile);
            if (File.Exists(EllaVioGV.sFullPath)) {
                XmlSerializer serializer = new XmlSerializer(typeof(ObservableCollection<TreeViewModel>));
                using (var subReq = new FileStream(EllaVioGV.sFullPath, FileMode.Open)) {

                XmlReader xmlReader = XmlReader.Create(subReq);

                EllaVioGV._treeModels = (ObservableCollection<TreeViewModel>)serializer.Deserialize(xmlReader);
                subReq.Close();
                }
            } else {
                EllaVioGV._treeModels = new ObservableCollection<TreeViewModel>();
                TreeViewModel.SetTree("All Properties", ref EllaVioGV._treeModels, true);
            }
        }

        /// <summary>
        /// Writes beam properties through SetCheckedProp, returning with nothing added when the
        /// tree is not loaded or is empty. Name, Handle and BOM: Name are added only for nodes
        /// whose MapName is empty under the third child of the root, so the root needs at least
        /// three children or the index throws. The remaining keys are passed for every beam, and
        /// SetCheckedProp alone decides whether they are kept.
        /// </summary>
        private static void SetBeamProperties(
            AsoBim.Beam beam, ref List<
                string> propKeys, ref List<string> propValues,
            Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement atomic,
            AdDb.Entity acadEnt) {
            if (EllaVioGV._treeModels == null) return;
            if (EllaVioGV._treeModels.Count == 0) return;

            var profType = beam.GetProfType();
            Autodesk.AdvanceSteel.Profiles.ProfileStaticValues statval;
            profType.GetStaticValues(out statval);
            profType.GetStructuralData();
            profType.GetDSTVValues();
            profType.GetSectionShape();
            string classType;
            string section;
            // GetSectionClass supplies the section name and class text that become the Section and
            // Section Class values below.
            profType.GetSectionClass(out section, out classType);
            profType.GetParameters();

            foreach (TreeViewModel tvm in EllaVioGV._treeModels[0].Children[2].Children) {
                if (tvm.MapName.Length <= 0) {
                    if (tvm.ParentName.Equals("Common")) {

                        if (tvm.Name.Equals("Name")) {
                            SetCheckedProp(ref propKeys, ref propValues, "Common", "Name", SetProperty.GetName(beam));

                        } else if (tvm.Name.Equals("Handle")) {

                            SetCheckedProp(ref propKeys, ref propValues, "Common", "Handle", SetProperty.Handle(beam));

                        }

                    } else if (tvm.ParentName.Equals("Beams")) {
                        if (tvm.Name.Equals("BOM: Name")) {

                            SetCheckedProp(ref propKeys, ref propValues, "Beams", "BOM: Name", SetProperty.MainPartUsedForBOM(beam));

                        }

                    }
                }
            }

            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Section Class", classType);
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Section", section);
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Material",  beam.Material.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Coating", atomic.Coating + " [" + atomic.CoatingDescription + "]");
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "System length", Math.Round(beam.SysLength, 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Real length", Math.Round(beam.GetLength(), 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Shrink (draw)",beam.ShrinkValue.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Weight", Math.Round(beam.GetStandardWeight(), 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Exact weight", Math.Round(beam.GetStandardWeight(), 2).ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Painting area", Math.Round(beam.GetPaintArea(), 2).ToString());
            // Insertion line coordinates are written unrounded, one key per axis, from the beam's
            // start and end points.
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Insertion line from X", beam.GetPointAtStart().x.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Insertion line from Y", beam.GetPointAtStart().y.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Insertion line from Z", beam.GetPointAtStart().z.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Insertion line to X",beam.GetPointAtEnd().x.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Insertion line to Y", beam.GetPointAtEnd().y.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Insertion line to Z", beam.GetPointAtEnd().z.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "Model Role", beam.Role.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "ID", acadEnt.Id.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Beams", "HOLES: Bolt Holes", atomic.HolesUsedForNumbering.ToString());
            SetCheckedProp(ref propKeys, ref propValues,"Beams", "HOLES: All holes", atomic.NumberOfHoles.ToString());
        }

        /// <summary>
        /// Casts partFiler to WeldPoint, so it throws for any other object; callers check the type
        /// first. The name is built as ASTWELD | prefix | main weld text. The point is written as
        /// x,y,z joined with commas. Paired main and opposite seam values are written as main |
        /// opposite.
        /// </summary>
        private static void SetWeldProperties(AsoCADAcc.FilerObject partFiler, ref List<string> propKeys, ref List<string> propValues, string Handle) {
            AsoBim.WeldPoint mbWp = (AsoBim.WeldPoint)partFiler;
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Name", "ASTWELD | " + mbWp.Prefix + " | " + mbWp.MainWeldText);
            SetCheckedProp(ref propKeys, ref propValues, "Common", "Handle", Handle);
            SetCheckedProp(ref propKeys, ref propValues, "Welds", "Point", mbWp.GetCenterPoint().x + "," + mbWp.GetCenterPoint().y + "," + mbWp.GetCenterPoint().z);
            SetCheckedProp(ref propKeys, ref propValues, "Welds", "Weld Type",mbWp.GetWeldType(AsoBim.WeldPattern.eSeamPosition.kMain) + " | " + mbWp.GetWeldType(AsoBim.WeldPattern.eSeamPosition.kOpposite));
            SetCheckedProp(ref propKeys, ref propValues, "Welds", "Length",mbWp.Length.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Welds", "Weld Thickness",mbWp.Thickness.ToString());
            SetCheckedProp(ref propKeys, ref propValues, "Welds", "Surfcae Shape",mbWp.GetFaceShape(AsoBim.WeldPattern.eSeamPosition.kMain) + " | "+ mbWp.GetFaceShape(AsoBim.WeldPattern.eSeamPosition.kOpposite));
            SetCheckedProp(ref propKeys, ref propValues, "Welds", "Weld Preparation",mbWp.MainPreparationDepth + " | " + mbWp.DoublePreparationDepth);
            SetCheckedProp(ref propKeys, ref propValues, "Welds", "Additional data",mbWp.AdditionalData);
            SetCheckedProp(ref propKeys, ref propValues, "Welds", "Model Role",mbWp.PureRole + " | " + mbWp.Role + " | " + mbWp.RoleDescription);
        }
        /// <summary>
        /// Adds the four mark keys and their values straight to the lists, bypassing
        /// SetCheckedProp, so they are present whatever the user selected. Marks join prefix and
        /// number, so prefix B with number 12 gives B12. Exceptions are swallowed.
        /// </summary>
        private static void AddPartandAssemblyMarks(Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement beam, ref List<string> propKeys, ref List<string> propValues) {
            try {
                
                propKeys.Add("Single part mark");
                propKeys.Add("Assembly mark");
                propKeys.Add("Lot/Phase");
                propKeys.Add("Commodity number");

                propValues.Add(beam.SinglePartPrefix + beam.SinglePartNumber);
                propValues.Add(beam.MainPartPrefix + beam.MainPartNumber);
                propValues.Add(beam.Assembly);
                propValues.Add(beam.ItemNumber);
            } catch { }
        }

        /// <summary>
        /// Adds the same four unfiltered mark entries and also sets plnt.Mark by joining the
        /// Assembly value (listed as Lot/Phase) with the main part prefix and number: L1, B and 12
        /// give L1B12. Unlike AddPartandAssemblyMarks it has no try, so a failing getter reaches
        /// the caller.
        /// </summary>
        private static void SetBasicData(AtomicElement beam, ref Plant3DPartData plnt, ref List<string> propKeys, ref List<string> propValues) {

            propKeys.Add("Single part mark");
            propKeys.Add("Assembly mark");
            propKeys.Add("Lot/Phase");
            propKeys.Add("Commodity number");

            propValues.Add(beam.SinglePartPrefix + beam.SinglePartNumber);
            propValues.Add(beam.MainPartPrefix + beam.MainPartNumber);
            propValues.Add(beam.Assembly);
            propValues.Add(beam.ItemNumber);

            plnt.Mark = beam.Assembly + beam.MainPartPrefix + beam.MainPartNumber;

        }
        /// <summary>
        /// Fills plnt with the Advance Steel data for acadID. It returns true when the object is a
        /// weld, an atomic element, a feature, a grid or a working plane, and false for plain
        /// AutoCAD entities, cameras and other types. StructuralName starts as the DXF class name
        /// and is overwritten by each recognised type.
        /// </summary>
        public static bool GetASDataNoGeom(AdDb.ObjectId acadID, ref Plant3DPartData plnt, AdDb.Transaction acTrans) {
            // The direct cast throws for objects that are not entities; in SetAcadEntities the
            // per-id catch absorbs that.
            AdDb.Entity acadEnt = (AdDb.Entity)acTrans.GetObject(acadID, AdDb.OpenMode.ForRead, false, true);
            // The AutoCAD id's OldIdPtr is wrapped as an Advance Steel id and mapped to its filer
            // object. When Open yields null, none of the branches run and the method returns
            // false.
            AsoCADLk.Database.ObjectId filerid = new AsoCADLk.Database.ObjectId(acadID.OldIdPtr);
            AsoCADLk.Database.ObjectId dbobjId = AsoCADAcc.DatabaseManager.GetFilerObjectId(filerid, false);
            AsoCADAcc.FilerObject partFiler = AsoCADAcc.DatabaseManager.Open(dbobjId);//for custom entities we don't have a getter so we hack open as filer object
            List<string> propKeys = new List<string>();
            List<string> propValues = new List<string>();
            plnt.StructuralName = acadID.ObjectClass.DxfName;
            if (partFiler != null) {

                // The weld test must stay ahead of the AtomicElement test. A WeldPoint is passed
                // to SetBasicData where an AtomicElement is expected, so a weld would otherwise
                // match the next branch. Welds get Category Weld and IsStructural false, and their
                // role falls back from PureRole to Role when PureRole is empty.
                if (partFiler is AsoBim.WeldPoint) {
                    SetWeldProperties(partFiler, ref propKeys, ref propValues, acadID.Handle.ToString());
                    AsoBim.WeldPoint weld = partFiler as AsoBim.WeldPoint;
                    SetBasicData(weld, ref plnt, ref propKeys, ref propValues);
                    plnt.PreRole = weld.PureRole.Length > 0 ? weld.PureRole : weld.Role;
                    plnt.RoleDescription = weld.RoleDescription;
                    plnt.PnPClassName = acadID.ObjectClass.DxfName;
                    plnt.PropNames = propKeys;
                    plnt.PropValues = propValues;
                    plnt.IsStructural = false;
                    plnt.ObjectId = acadID;
                    plnt.Category = "Weld";
                    return true;
                } else if (partFiler is AtomicElement) {

                    AtomicElement beam = partFiler as AtomicElement;
                    SetBasicData(beam, ref plnt, ref propKeys, ref propValues);
                    // SetBasicData and SetAttribs run before the type-specific writer, so every
                    // atomic element's lists start with the four marks, then Color, any selected
                    // user attributes and LAYER.
                    plnt.PreRole =beam.PureRole.Length > 0 ?beam.PureRole :beam.Role;
                    plnt.RoleDescription =beam.RoleDescription;
                    plnt.PnPClassName = acadID.ObjectClass.DxfName;

                    SetAttribs(acadEnt, ref propKeys, ref propValues, beam);


                    // Beam is tested before the other types. A beam whose PureRole reads COLUMN,
                    // in any letter case, is categorised as Column, and every other beam as Beam.
                    if (partFiler is AsoBim.Beam) {

                        AsoBim.Beam beam1 = (AsoBim.Beam)partFiler;
                        SetBeamProperties(beam1, ref propKeys, ref propValues, beam, acadEnt); //no plnt update needed
                        plnt.StructuralName = "Beam";

                        if (beam1.PureRole.ToUpper().Equals("COLUMN")) {
                            plnt.Category = "Column";
                        } else plnt.Category = "Beam";
                    } else if (partFiler is AsoBim.PlateBase) {
                        SetPlateProperties((AsoBim.PlateBase)partFiler, ref propKeys, ref propValues, beam);
                        plnt.StructuralName = "StructurePlate";
                        plnt.Category = "Plate";
                    } else if (partFiler is AsoBim.AnchorPattern) {
                        // this is the head of the anchor
                        AsoBim.AnchorPattern toolModify = (AsoBim.AnchorPattern)partFiler;
                        AsoGeo.Polyline3d[] anchorAxis;
                        toolModify.GetAnchorAxis(out anchorAxis);
                        plnt.StructuralName = "Anchor";
                        SetAnchorProperties(toolModify, ref propKeys, ref propValues, beam);
                        plnt.Category = "Anchor";
                    } else if (partFiler is AsoBim.InfinitRectScrewBoltPattern) {
                        AsoBim.InfinitRectScrewBoltPattern toolModify = (AsoBim.InfinitRectScrewBoltPattern)partFiler;
                        plnt.StructuralName = "Bolt";
                        SetInfinitRectBoltProperties(toolModify, ref propKeys, ref propValues, beam);
                        plnt.Category = "Bolt";

                    } else if (partFiler is AsoBim.FinitRectScrewBoltPattern) {
                        AsoBim.FinitRectScrewBoltPattern toolModify = (AsoBim.FinitRectScrewBoltPattern)partFiler;
                        plnt.StructuralName = "Bolt";
                        plnt.Category = "Bolt";
                        SetFinitRectBoltProperties(toolModify, ref propKeys, ref propValues, beam);
                    } else if (partFiler is AsoBim.InfinitMidScrewBoltPattern) {
                        AsoBim.InfinitMidScrewBoltPattern toolModify = (AsoBim.InfinitMidScrewBoltPattern)partFiler;
                        plnt.StructuralName = "Bolt";
                        plnt.Category = "Bolt";
                       
                        SetInfinitMidBoltProperties(toolModify, ref propKeys, ref propValues, beam);
                        
                    } else if (partFiler is AsoBim.CircleScrewBoltPattern) {
                        AsoBim.CircleScrewBoltPattern toolModify = (AsoBim.CircleScrewBoltPattern)partFiler;
                        plnt.Category = "Bolt";
                        plnt.StructuralName = "Bolt";
                        SetCircleScrewBoltProperties(toolModify, ref propKeys, ref propValues, beam);
                    } else if (partFiler is AsoBim.SpecialPart) {
                        AsoBim.SpecialPart sp = (AsoBim.SpecialPart)partFiler;
                        plnt.PureRole =sp.RoleDescription;
                        plnt.Category = "Special Part";
                        plnt.StructuralName = "Special Part";
                        propKeys.Add("Weight");
                        propValues.Add(sp.Weight.ToString());

                        plnt.StructuralName = "SpecialPart";
                        plnt.IsStructural = true;
                    } else if (beam is AsoBim.Wall) {
                        AsoBim.Wall sp = (AsoBim.Wall)beam;

                        plnt.StructuralName = "StructurePlate";
                        propKeys.Add("Weight");
                        propValues.Add(sp.GetWeight().ToString());
                        plnt.PureRole =GetPropValue(propKeys, propValues, "Name") + "-[" +sp.SinglePartPrefix + GetPropValue(propKeys, propValues, "Material") + "]";
                        plnt.Category = "Wall";
                    } else if (beam is AsoBim.Slab) {
                        AsoBim.Slab sp = (AsoBim.Slab)beam;

                        plnt.StructuralName = "StructurePlate";
                        propKeys.Add("Weight");
                        propValues.Add(sp.GetWeight().ToString());
                        plnt.PureRole =GetPropValue(propKeys, propValues, "Name") + "-[" + sp.SinglePartPrefix + GetPropValue(propKeys, propValues, "Material") + "]";
                        plnt.Category = "Slab";
                    } else if (beam is AsoBim.FootingIsolated) {
                        AsoBim.FootingIsolated sp = (AsoBim.FootingIsolated)beam;
                        plnt.StructuralName = "FootingIsolated";

                        propKeys.Add("Weight");
                        propValues.Add(sp.GetWeight().ToString());
                        plnt.PureRole =GetPropValue(propKeys, propValues, "Name") + "-[" + sp.SinglePartPrefix + GetPropValue(propKeys, propValues, "Material") + "]";
                        plnt.Category = "FootingIsolated";
                    } else {
                        plnt.StructuralName = "Other";
                    }

                    // Every atomic element, whether a recognised type or Other, ends with the
                    // collected lists attached and IsStructural true.
                    plnt.PropNames = propKeys;
                    plnt.PropValues = propValues;
                    plnt.IsStructural = true;
                    plnt.ObjectId = acadID;
                    return true;
                } else if (partFiler is Autodesk.AdvanceSteel.ConstructionHelper.Camera) {

                } else if (partFiler is FeatureObject) {
                    plnt.StructuralName = "Feature";
                    return true;
                } else if (partFiler is AsoBim.Grid) {
                    
                    plnt.IsStructural = false;
                    plnt.ObjectId = acadID;
                    // ASTGRID is the marker GenerateIFC checks to skip grids when writing.
                    plnt.PnPClassName = "ASTGRID";
                    if (partFiler == null) return false;
                    return true;
                } else if (partFiler is Autodesk.AdvanceSteel.BuildingStructure.WorkingPlane) {
                    plnt.IsStructural = false;
                    plnt.ObjectId = acadID;
                    plnt.PnPClassName = acadEnt.ObjectId.ObjectClass.DxfName;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses a half-cylinder from a string record: entries 1 to 6 hold three points for each
        /// end arc, entry 7 is a void flag, and entry 0 is not read here. Each arc uses the
        /// three-point CircularArc3d constructor, which passes through the points in the order
        /// given. Only a flag of 0 produces a surface, so void half-cylinders are dropped. A record
        /// with fewer than eight entries, or a point that fails to parse, leaves brep unchanged.
        /// </summary>
        private static void AddHalfCylinder(StringCollection obj, ref BrepSimpleClone brep) {
            try {
                IFCHalfCylinder ifcHalfCylinder = new IFCHalfCylinder();
                List<Curve3d> curves = new List<Curve3d>();

                Autodesk.AutoCAD.Geometry.Point3d ptStart1 = new Autodesk.AutoCAD.Geometry.Point3d();
                Autodesk.AutoCAD.Geometry.Point3d pt2Start12 = new Autodesk.AutoCAD.Geometry.Point3d();
                Autodesk.AutoCAD.Geometry.Point3d ptMidStart11 = new Autodesk.AutoCAD.Geometry.Point3d();

                Autodesk.AutoCAD.Geometry.Point3d ptStart2 = new Autodesk.AutoCAD.Geometry.Point3d();
                Autodesk.AutoCAD.Geometry.Point3d pt2Start22 = new Autodesk.AutoCAD.Geometry.Point3d();
                Autodesk.AutoCAD.Geometry.Point3d ptMidStart22 = new Autodesk.AutoCAD.Geometry.Point3d();

                if (GetPoint(obj[1], ref ptStart1) && GetPoint(obj[2], ref pt2Start12) && GetPoint(obj[3], ref ptMidStart11) && GetPoint(obj[4], ref ptStart2) && GetPoint(obj[5], ref pt2Start22) && GetPoint(obj[6], ref ptMidStart22)) {
                    {
                        int ivoid = 0;
                        if (GetInt(obj[7], ref ivoid) && ivoid == 0) {

                            CircularArc3d circ1 = new CircularArc3d(ptStart1, pt2Start12, ptMidStart11);
                            CircularArc3d circ2 = new CircularArc3d(ptStart2, pt2Start22, ptMidStart22);
                            ifcHalfCylinder._curves.Add(circ1);
                            ifcHalfCylinder._curves.Add(circ2);

                            ifcHalfCylinder._surfaceType = SurfaceType.HalfCylinder;
                            brep.AddToHalfCylinders(ifcHalfCylinder);

                        }
                    }
                }
            } catch { }
        }
        /// <summary>
        /// Parses a cone from entries 1 to 9 in a fixed order: base centre, apex, half angle, lower
        /// bound, symmetry axis, reference axis, length, radius and void flag. Each value must
        /// parse before the next is read, so one bad entry drops the whole cone. The half angle
        /// goes through GetDoubleNoScale while lengths use GetDouble. A void flag of 1 marks a
        /// void, and any other value gives a solid cone.
        /// </summary>
        private static void AddCone(StringCollection obj, ref BrepSimpleClone brep) {
            try {
                IFCCone ifcCone = new IFCCone();

                Autodesk.AutoCAD.Geometry.Point3d ptBaseCenter = new Autodesk.AutoCAD.Geometry.Point3d();
                if (GetPoint(obj[1], ref ptBaseCenter)) {
                    ifcCone.BaseCenter = ptBaseCenter;
                    Autodesk.AutoCAD.Geometry.Point3d ptStart = new Autodesk.AutoCAD.Geometry.Point3d();
                    if (GetPoint(obj[2], ref ptStart)) {
                        ifcCone.Apex = ptStart;
                        double HalfAngle = 0.0;
                        if (GetDoubleNoScale(obj[3], ref HalfAngle)) {
                            ifcCone.HalfAngle = HalfAngle;
                            double LowerBound = 0.0;
                            if (GetDouble(obj[4], ref LowerBound)) {
                                ifcCone.LowerBound = LowerBound;
                                Autodesk.AutoCAD.Geometry.Vector3d AxisOfSymmetry = new Autodesk.AutoCAD.Geometry.Vector3d();
                                if (GetVector(obj[5], ref AxisOfSymmetry)) {
                                    ifcCone.AxisOfSymmetry = AxisOfSymmetry;
                                    Autodesk.AutoCAD.Geometry.Vector3d Unit_normal_Of = new Autodesk.AutoCAD.Geometry.Vector3d();
                                    if (GetVector(obj[6], ref Unit_normal_Of)) {

                                        ifcCone.ReferenceAxis = Unit_normal_Of;
                                        double Length = 0.0;
                                        if (GetDouble(obj[7], ref Length)) {
                                            double Radius = 0.0;
                                            if (GetDouble(obj[8], ref Radius)) {
                                                int ivoid = 0;
                                                if (GetInt(obj[9], ref ivoid)) {
                                                    ifcCone.bIsVoid = ivoid == 1;
                                                    ifcCone.Radius = Radius;
                                                    ifcCone.Length = Length;
                                                    double t1 = ifcCone.Apex.DistanceTo(ifcCone.BaseCenter);
                                                    ifcCone._surfaceType = SurfaceType.Cone;
                                                    brep.AddToCones(ifcCone);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } catch { }
        }
        /// <summary>
        /// Parses a torus record into an IFCTorus from entries 1 to 9: centre, start and end
        /// angles, major and minor radius, symmetry axis, reference axis, a flag that sets IsLemon
        /// when non-zero, and the void flag. As with the cone, angles go through GetDoubleNoScale,
        /// and every value must parse before the next is read.
        /// </summary>
        private static void AddTorus(StringCollection obj, ref BrepSimpleClone brep) {
            try {
                //This is not in IFC 2x2 and IFC 2x3 manual or specification (neither is eccentric reducer)
                IFCTorus ifcTorus = new IFCTorus();

                Autodesk.AutoCAD.Geometry.Point3d ptStart = new Autodesk.AutoCAD.Geometry.Point3d();
                if (GetPoint(obj[1], ref ptStart)) {
                    ifcTorus.Center = ptStart;
                    double Angle = 0.0;
                    if (GetDoubleNoScale(obj[2], ref Angle)) {
                        ifcTorus.ds21 = Angle;
                        double ds22 = 0.0;
                        if (GetDoubleNoScale(obj[3], ref ds22)) {
                            ifcTorus.ds22 = ds22;
                            double Radius = 0.0;
                            if (GetDouble(obj[4], ref Radius)) {
                                ifcTorus.MajorRadius = Radius;
                                double MinorRadius = 0.0;
                                if (GetDouble(obj[5], ref MinorRadius)) {
                                    ifcTorus.MinorRadius = MinorRadius;
                                    Autodesk.AutoCAD.Geometry.Vector3d Axis = new Autodesk.AutoCAD.Geometry.Vector3d();
                                    if (GetVector(obj[6], ref Axis)) {
                                        ifcTorus.AxisOfSymmetry = Axis;
                                        Autodesk.AutoCAD.Geometry.Vector3d Rad_Axis = new Autodesk.AutoCAD.Geometry.Vector3d();
                                        if (GetVector(obj[7], ref Rad_Axis)) {
                                            int smlen = 0;
                                            // Ten entries are read; the caller's count check asks
                                            // for all ten.
                                            if (GetInt(obj[8], ref smlen)) {
                                                int ivoid = 0;
                                                if (GetInt(obj[9], ref ivoid)) {
                                                    ifcTorus.bIsVoid = ivoid == 1;
                                                    ifcTorus.IsLemon = smlen != 0;

                                                    ifcTorus.ReferenceAxis = Rad_Axis;
                                                    ifcTorus.FullTorus = true;
                                                    // A torus is a full ring unless the owning part's
                                                    // ExtendedType is exactly ELBOW. A null ExtendedType
                                                    // throws here, and the catch abandons the torus.
                                                    if (brep._plnt.ExtendedType.Equals("ELBOW"))
                                                        ifcTorus.FullTorus = false;

                                                    ifcTorus._surfaceType = SurfaceType.Torus;

                                                    Autodesk.AutoCAD.Geometry.Vector3d refAxis = ifcTorus. ReferenceAxis,
                                                   symmetryAxis = ifcTorus. AxisOfSymmetry;

                                                    Autodesk.AutoCAD.Geometry.CircularArc3d circ = new Autodesk.AutoCAD.Geometry.CircularArc3d(
                                                        ifcTorus.Center, symmetryAxis, refAxis, // plane
                                                        ifcTorus.MajorRadius, //radius
                                                        ifcTorus.ds21, ifcTorus.ds22); // angles
                                                    Autodesk.AutoCAD.Geometry.Point3d sPt = circ.StartPoint, ePt = circ.EndPoint;
                                                    Autodesk.AutoCAD.Geometry.Vector3d startVect = (sPt - ifcTorus.Center).GetNormal(),
                                                                        endVect =  (ePt - ifcTorus.Center).GetNormal();
                                                    ifcTorus.Angle = Angle;

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Turns a point list into straight segments between neighbouring points, starting at entry
        /// 1. Example: a record of five entries, entry 0 plus four points, gives three lines p1-p2,
        /// p2-p3 and p3-p4. A point that fails to parse drops the two lines that touch it, and the
        /// rest are still added.
        /// </summary>
        private static void Add3dPolyline(StringCollection obj, ref BrepSimpleClone brep) {
            try {

                for (int i = 1; i < obj.Count - 1; i++) {
                    string s1 = obj[i];
                    string s2 = obj[i + 1];
                    CELine line = new CELine();
                    Autodesk.AutoCAD.Geometry.Point3d point1 = new Autodesk.AutoCAD.Geometry.Point3d();
                    Autodesk.AutoCAD.Geometry.Point3d point2 = new Autodesk.AutoCAD.Geometry.Point3d();
                    if (GetPoint(s1, ref point1) && GetPoint(s2, ref point2)) {

                        line.StartPt = new PointXYZ(point1.X, point1.Y, point1.Z);
                        line.EndPt = new PointXYZ(point2.X, point2.Y, point2.Z);
                        brep._curves.Add(line);

                    }
                }

            } catch { }

        }
        /// <summary>
        /// Writes all breps to _filename through IFCoutCommon.EntryPoint and returns whether the
        /// file was created; iCount is set only on success. Release version 0 selects IFC4, IFC2x2
        /// selects IFC2x2, and any other value selects IFC2x3. Custom property groups are copied
        /// into the writer's own types only in Tabbed mode with at least one group.
        /// </summary>
        public static bool GenerateIFC(string _filename, List<BrepSimpleClone> _AllBreps, ref int iCount, bool isQuazi) {
            IFCoutCommon.IFCVersion ifcVersion = IFCoutCommon.IFCVersion.IFC2x3;
            if (EllaVioGV._ReleaseVersion == 0)
                ifcVersion = IFCoutCommon.IFCVersion.IFC4;
            else if (EllaVioGV._ReleaseVersion == ReleaseVersion.IFC2x2)
                ifcVersion = IFCoutCommon.IFCVersion.IFC2x2;

            IFCoutCommon.EntryPoint aEntryPoint = new IFCoutCommon.EntryPoint(1, _filename, ifcVersion, EllaVioGV._ShowColor);

            // The writer is told the full brep count, grids included, even though grids are
            // skipped below.
            aEntryPoint.SetNumOFEntities(_AllBreps.Count);
            if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Tabbed && EllaVioGV._customProps.Count > 0) {
                IFCoutCommon.ExportedPropertyMode eom = IFCoutCommon.ExportedPropertyMode.NoAdderIFCOut;
                if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Standard)
                    eom = IFCoutCommon.ExportedPropertyMode.Standard;
                else if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Tabbed)
                    eom = IFCoutCommon.ExportedPropertyMode.Tabbed;

                aEntryPoint.SetExportedPropertyMode(eom);
                List<IFCoutCommon.CustomizedProps> customs = new List<IFCoutCommon.CustomizedProps>();
                foreach (CustomizedProps custProps in EllaVioGV._customProps) {
                    IFCoutCommon.CustomizedProps cust = new IFCoutCommon.CustomizedProps();
                    cust.Name = custProps.Name;
                    List<IFCoutCommon.PropData> propData = new List<IFCoutCommon.PropData>();
                    foreach (PropData pp in custProps._PropData) {
                        IFCoutCommon.PropData pd = new IFCoutCommon.PropData();

                        pd.Property = pp.Property;
                        pd.ModifiedProperty = pp.ModifiedProperty;
                        propData.Add(pd);
                    }
                    cust._PropData = propData;
                    customs.Add(cust);
                }
                aEntryPoint.SetcustomProps(customs);
            }
            int ii = 0;
            acedSetStatusBarProgressMeter("Writing to IFC... " + _AllBreps.Count.ToString() + " Entities", 0, _AllBreps.Count);
            // Grid entries are skipped without advancing ii, and a brep whose conversion throws is
            // skipped and does not count either.
            foreach (BrepSimpleClone bc in _AllBreps) {
                acedSetStatusBarProgressMeterPos(ii);

                if ( bc._plnt.PnPClassName.Equals("ASTGRID")) continue;
                try {
                    // In Quazi mode, writing stops once ii exceeds MaxQuaziNum. ii counts
                    // successful writes from 0, so with MaxQuaziNum 10, eleven entities are
                    // written before the break.
                    if (isQuazi == true) if (ii > EllaVioGV.MaxQuaziNum) break;
                    aEntryPoint.GenerateIFCModel(bc, isQuazi);
                    ii++;
                } catch (Exception obj) {
                }
            }
            acedRestoreStatusBar();
            if (aEntryPoint.CreateTheIFCFile()) {

                iCount = aEntryPoint.Count();

                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds key and val to the parallel lists only when the user selected that property, and at
        /// most once per call. In Tabbed mode with custom groups, the key must equal,
        /// case-sensitively, a Property in any group, and parent is ignored. Otherwise the tree
        /// must be loaded: the first root child named parent is searched for children named key,
        /// and the first checked one adds the pair. Example: parent Plates with key Length is kept
        /// only when root → Plates → Length is checked.
        /// </summary>
        public static void SetCheckedProp(ref List<string> propKeys, ref List<string> propValues, string parent, string key, string val) {

            if (EllaVioGV._ExportedPropertyMode == ExportedPropertyMode.Tabbed && EllaVioGV._customProps.Count > 0) {
                foreach (CustomizedProps custP in EllaVioGV._customProps) {
                    foreach (PropData pp in custP._PropData) {
                        if (pp.Property.Equals(key)) {
                            propKeys.Add(key);
                            propValues.Add(val);
                            return;
                        }
                    }
                }
            } else {
                if (EllaVioGV._treeModels.Count == 0) return;
                foreach (TreeViewModel tvm in EllaVioGV._treeModels[0].Children) {
                    if (tvm.Name.Equals(parent)) {
                        foreach (TreeViewModel tvm1 in tvm.Children) {
                            if (tvm1.Name.Equals(key))
                                if (tvm1._isChecked.Value) {
                                    propKeys.Add(key);
                                    propValues.Add(val);
                                    return;
                                }
                        }
                        // Only the first node named parent is searched; this break keeps any later
                        // node with the same name from being consulted.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Appends the entity's colour and layer straight to the lists, unfiltered, and passes each
        /// non-blank Advance Steel user attribute through SetCheckedProp. The colour entry is added
        /// whenever Color is not null, so it comes before the user attributes, and LAYER always
        /// comes last.
        /// </summary>
        private static void SetAttribs(AdDb.Entity acadEnt, ref List<string> propKeys, ref List<string> propValues, AtomicElement atomic) {

            Autodesk.AutoCAD.Colors.Color ee = acadEnt.Color;
            if (ee != null) { // colors
                propKeys.Add("Color");
                // ByLayer is written as "ByLayer", ByAci as its R,G,B values, for example "255,0,0",
                // and any other method as the colour's own text.
                if (ee.ColorMethod == Autodesk.AutoCAD.Colors.ColorMethod.ByLayer) {
                    propValues.Add("ByLayer");
                } else if (ee.ColorMethod == Autodesk.AutoCAD.Colors.ColorMethod.ByAci) {
                    propValues.Add(ee.ColorValue.R.ToString() + "," + ee.ColorValue.G.ToString() + "," + ee.ColorValue.B.ToString());
                } else {
                    propValues.Add(ee.ToString());
                }

            }

            // Indexes 0 to 9 become User Attribute 01 to User Attribute 10. i = 0 gives 01, and i
            // = 9 takes the second form because the first would produce User Attribute 010. These
            // names match the keys listed in SetDefaultProps.
            for (int i = 0; i < 10; i++) {
                if (atomic.GetUserAttribute(i).Trim().Length > 0) {

                    if(i!=9)
                        SetCheckedProp(ref propKeys, ref propValues, "User Attributes", "User Attribute 0" + (i + 1).ToString(), atomic.GetUserAttribute(i));
                    else
                        SetCheckedProp(ref propKeys, ref propValues, "User Attributes", "User Attribute " + (i + 1).ToString(), atomic.GetUserAttribute(i));
                }

            }

            propKeys.Add("LAYER");
            propValues.Add(acadEnt.Layer);

        }

        /// <summary>
        /// Fills plnt from a weld like the weld branch of GetASDataNoGeom, but without the mark
        /// entries, without Category and without the fallback from PureRole to Role; PreRole is
        /// PureRole as it stands.
        /// </summary>
        private static void DoWelds(ref Plant3DPartData plnt, AsoBim.WeldPoint partFiler, ref List<string> propKeys, ref List<string> propValues, AdDb.ObjectId acadID) {
            SetWeldProperties(partFiler, ref propKeys, ref propValues, acadID.Handle.ToString());

            AsoBim.WeldPoint mbWp = (AsoBim.WeldPoint)partFiler;
            plnt.PreRole =mbWp.PureRole;
            plnt.RoleDescription =mbWp.RoleDescription;
            plnt.PnPClassName = acadID.ObjectClass.DxfName;
            plnt.PropNames = propKeys;
            plnt.PropValues = propValues;
            plnt.IsStructural = false;
            plnt.ObjectId = acadID;
        }

        /// <summary>
        /// Appends the default property catalogue as Key = Label strings. SetStandardProps splits
        /// each entry on '=' and trims both halves, so the text before '=' must equal a gathered
        /// property name exactly for it to match.
        /// </summary>
        private static void SetDefaultProps(ref List<string> propeAds) {

            propeAds.Add("AdditionalData = Additional Data");
            propeAds.Add("AnchorPartName = Anchor Part Name");
            propeAds.Add("Angle = Angle");
            propeAds.Add("Annotation = Annotation");
            propeAds.Add("ApprovalComment = Approval Comment");
            propeAds.Add("ApprovalStatus = Approval Status");
            propeAds.Add("ApprovalStatusCode = Approval StatusCode");
            propeAds.Add("Area = Area");
            propeAds.Add("Assembly = Assembly");
            propeAds.Add("BoltAssembly = Bolt Assembly");
            propeAds.Add("Carrier = Carrier");
            propeAds.Add("Coating = Coating");
            propeAds.Add("CoatingDescription = Coating Description");
            propeAds.Add("DeliveryDate = Delivery Date");
            propeAds.Add("Denotation = Denotation");
            propeAds.Add("Deviation = Deviation");
            propeAds.Add("DoubleWeldText = Double Weld Text");
            propeAds.Add("FabricationStation = Fabrication Station");
            propeAds.Add("Grade = Grade");
            propeAds.Add("Handle = Handle");
            propeAds.Add("HeatNumber = Heat Number");
            propeAds.Add("Height = Height");
            propeAds.Add("ItemNumber = Item Number");
            propeAds.Add("Layer = Layer");
            propeAds.Add("Length = Length");
            propeAds.Add("LoadNumber = Load Number");
            propeAds.Add("MainPartNumber = Main Part Number");
            propeAds.Add("MainPartPrefix = Main Part Prefix");
            propeAds.Add("MainWeldText = Main Weld Text");

            propeAds.Add("Material = Material");
            propeAds.Add("MaterialDescription = Material Description");
            propeAds.Add("Note = Note");
            propeAds.Add("NumberOfScrews = Number Of Screws");
            propeAds.Add("PaintArea = Paint Area");
            propeAds.Add("Pitch = Pitch");
            propeAds.Add("PONumber = PONumber");
            propeAds.Add("Prefix = Prefix");
            propeAds.Add("PreliminaryPartNumber = Preliminary Part Number");
            propeAds.Add("PreliminaryPartPositionNumber = Preliminary Part Position Number");
            propeAds.Add("PreliminaryPartPrefix = Preliminary Part Prefix");

            propeAds.Add("ProfName = Profile Name");
            propeAds.Add("ProfSectionName = Profile Section Name");
            propeAds.Add("ProfSectionType = Profile Section Type");
            propeAds.Add("PureRole = Pure Role");
            propeAds.Add("Radius = Radius");
            propeAds.Add("RequisitionNumber = Requisition Number");
            propeAds.Add("Role = Role");
            propeAds.Add("RoleDescription = Role Description");
            propeAds.Add("Runname = Run Name");
            propeAds.Add("ScrewDiameter = Screw Diameter");
            propeAds.Add("ScrewLength = Screw Length");
            propeAds.Add("ShippedDate = Shipped Date");
            propeAds.Add("SinglePartNumber = Single Part Number");
            propeAds.Add("SinglePartPrefix = Single Part Prefix");
            propeAds.Add("Standard = Standard");
            propeAds.Add("Supplier = Supplier");

            propeAds.Add("SysLength = System Length");
            propeAds.Add("Thickness = Thickness");
            propeAds.Add("UniqueId = Unique Id");
            propeAds.Add("Volume = Volume");
            propeAds.Add("Weight = Weight");
            propeAds.Add("WeightPerMeter = Weight Per Meter");
            propeAds.Add("Width = Width");
            propeAds.Add("User Attribute 01 = User Attribute 01");
            propeAds.Add("User Attribute 02 = User Attributes 02");
            propeAds.Add("User Attribute 03 = User Attributes 03");
            propeAds.Add("User Attribute 04 = User Attributes 04");
            propeAds.Add("User Attribute 05 = User Attributes 05");
            propeAds.Add("User Attribute 06 = User Attributes 06");
            propeAds.Add("User Attribute 07 = User Attributes 07");
            propeAds.Add("User Attribute 08 = User Attributes 08");
            propeAds.Add("User Attribute 09 = User Attributes 09");
            propeAds.Add("User Attribute 10 = User Attributes 10");


        }


        /// <summary>
        /// Rebuilds EllaVioGV.allProps. With gathered entity data, it adds an entry written as
        /// Key=Label, without spaces, for each property name of each entity that equals a catalogue
        /// key, then returns with the entries in discovery order. With no entity data, it copies
        /// the catalogue as written and then sorts it.
        /// </summary>
        internal static void SetStandardProps() {
            AdDb.ObjectIdCollection allids = new AdDb.ObjectIdCollection();

            List<int> reds = new List<int>(); List<int> blues = new List<int>(); List<int> greens = new List<int>();
            SetAllEntities(ref allids, ref reds, ref blues, ref greens);

            EllaVioGV.allProps.Clear();
            List<string> propDefs = new List<string>();
            SetDefaultProps(ref propDefs);

            if (EllaVioGV._EntityProps.Count > 0) {
               
                foreach (Plant3DPartData data in EllaVioGV._EntityProps) {

                    int cnt = 0;
                    foreach (string s in data.PropNames) {
                        foreach (string dp in propDefs) {
                            string[] ss = dp.Split('=');
                            // The match is case-sensitive after trimming. A gathered Material
                            // matches the catalogue's Material, while the LAYER key from
                            // SetAttribs does not match Layer.
                            if (s.Trim().Equals(ss[0].Trim())) {
                                string s1 = s.Trim() + "=" + ss[1].Trim();
                                EllaVioGV.allProps.Add(s1);
                                break;
                            }
                        }
                        cnt++;
                    }
                }
                return;
            } else {
                foreach (string dp in propDefs) {
                    EllaVioGV.allProps.Add(dp);
                }
            }

            //Now sort the list in alphabetical order
            List<string> mm = new List<string>();

            foreach (string dp in EllaVioGV.allProps) {
                mm.Add(dp);
            }
            EllaVioGV.allProps.Clear();
            // List.Sort with the default comparer orders the catalogue alphabetically using the
            // current culture's string comparison.
            mm.Sort();
            foreach (string dp in mm) {
                EllaVioGV.allProps.Add(dp);

            }

        }
    }
}
