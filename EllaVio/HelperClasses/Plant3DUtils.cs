/*
 * Reads the drawings and model-space entities of the active AutoCAD or Plant 3D document, plus the
 * Plant 3D data-link properties attached to them, and hands the results to an export step. A
 * DataLinksManager is looked up once by SetPlantLink and cached in _dlm. GetPlantEntities,
 * SetAllEntities and SetAllPlantProperties call SetPlantLink first, while AddPlantProperties
 * assumes it has already run. The entity walks open objects read-only inside a transaction, filter
 * them by runtime class name, and append to lists the caller passes by ref, with HashSets keeping
 * category and property lists free of repeats. ShowSteelElements reuses GetAllSteelMembers to
 * toggle visibility, and ProgressAllObjectIds can set a displacement matrix before it opens the
 * export dialog.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EllaVio.Models;
using EllaVio.Views;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EllaVio.HelperClasses
{
    public class Plant3DUtils
    {
        /// <summary>
        /// Cached data links manager. It stays null until SetPlantLink finds a project part for the
        /// current document, and SetAllEntities resets it to null after a disposed-object error so
        /// that it is fetched again.
        /// </summary>
        private Autodesk.ProcessPower.DataLinks.DataLinksManager _dlm;
        /// <summary>
        /// Defaults to IFC4 and is replaced by the two-argument constructor. ProgressAllObjectIds
        /// has a parameter with the same name, which shadows this field inside that method.
        /// </summary>
        private HelperClasses.ReleaseVersion _ReleaseVersion = ReleaseVersion.IFC4;
        public int iTotalPlanes;
        public int iNumDonePlanes;
        public string sMessage = "";

        public Plant3DUtils(ReleaseVersion ReleaseVersion, List<Topic> propertyList)
        {
            _ReleaseVersion = ReleaseVersion;
        }


        public Plant3DUtils()
        {
        }

        /// <summary>
        /// Both lists are appended to and never cleared, and every accepted file adds exactly one
        /// entry to each, so a name and its path share an index. Any exception ends the scan
        /// silently, which can leave the lists partly filled.
        /// </summary>
        public void SetProjectFile(ref List<string> ProjectFiles, ref List<string> ProjectFilesPath)
        {
            if (EllaVioGV._AcadVersionType == EllaVioGV.AcadVersionType.Plant3D)
            {
                // Returns null when the document is not part of a Plant project; in that case
                // nothing is added.
                Autodesk.ProcessPower.ProjectManager.Project currentProject = Autodesk.ProcessPower.ProjectManager.PnPProjectUtils.GetProjectPartForCurrentDocument();
                if (currentProject != null)
                {
                    try
                    {
                        string ProjectFolderPath = currentProject.OwnerPlantProject.ProjectFolderPath;
                        foreach (Autodesk.ProcessPower.ProjectManager.PnPProjectFile pnPProjectFile in currentProject.ProjectFiles)
                        {
                            // Only drawing entries of the project are listed; other project file
                            // kinds are skipped.
                            if (pnPProjectFile != null && pnPProjectFile is Autodesk.ProcessPower.ProjectManager.PnPProjectDrawing)
                            {
                                ProjectFiles.Add(pnPProjectFile.Name);
                                bool bResolved = false;
                                // The resolved name is used only when ResolveFileName reports
                                // success through bResolved. Otherwise the absolute file name is
                                // the fallback, so each listed name still gets one path.
                                string sFile = pnPProjectFile.ResolveFileName(ref bResolved);
                                if (bResolved)
                                {
                                    ProjectFilesPath.Add(sFile);
                                }
                                else
                                {
                                    ProjectFilesPath.Add(pnPProjectFile.AbsoluteFileName);
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                try
                {
                    // Outside Plant 3D, every .dwg under the active drawing's folder, including
                    // all subfolders, is listed with its bare file name and full path.
                    string sCurPath = System.IO.Path.GetDirectoryName(AcadApp.DocumentManager.MdiActiveDocument.Name);
                    string[] files = System.IO.Directory.GetFileSystemEntries(sCurPath, "*.dwg", System.IO.SearchOption.AllDirectories);
                    foreach (string sFileName in files)
                    {
                        ProjectFiles.Add(System.IO.Path.GetFileName(sFileName));
                        ProjectFilesPath.Add(sFileName);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Fetches the manager lazily. Once _dlm is set it is reused without another lookup until
        /// something clears it. Returns true only when a manager is available, and any exception
        /// yields false.
        /// </summary>
        public bool SetPlantLink()
        {
            try
            {
                Autodesk.ProcessPower.ProjectManager.Project currentProject = null;
                if (_dlm == null)
                {
                    currentProject = Autodesk.ProcessPower.ProjectManager.PnPProjectUtils.GetProjectPartForCurrentDocument();
                    if (currentProject != null)
                    {
                        _dlm = currentProject.DataLinksManager;
                    }
                }

                if (_dlm == null)
                    return false;
                else
                    return true;

            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// PnPClassName always comes first, followed by the names of checked topics in list order.
        /// An exact, case-sensitive repeat of PnPClassName is skipped. For example, checked
        /// {"Size", "PnPClassName"} gives ["PnPClassName", "Size"]. Other repeated names are not
        /// filtered.
        /// </summary>
        public void SetPlantProperties(ref StringCollection propNames, List<Topic> propertyList)
        {
            //these are mandatory properties to retrive.
            propNames.Add("PnPClassName");

            foreach (var item in propertyList)
            {
                if (item.IsChecked)
                {
                    if (!item.Name.Equals("PnPClassName"))
                        propNames.Add(item.Name);
                }
            }
        }

        /// <summary>
        /// Uses _dlm as already set by SetPlantLink. The returned values come back in the same
        /// order as PropNames, and both collections go to plnt.SetProperties together. Objects
        /// without links get nothing, and every exception, including a null manager, is swallowed.
        /// </summary>
        public void AddPlantProperties(ref EllaVio.Models.Plant3DPartData plnt, ObjectId id, StringCollection PropNames)
        {
            try
            {
                if (PropNames.Count > 0)
                {
                    if (_dlm.HasLinks(id))
                    {
                        StringCollection objids = _dlm.GetProperties(id, PropNames, true); // get the properties send to the scope in a parameter
                        plnt.SetProperties(PropNames, objids);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Fills three caller-owned lists. plantObjIds and entnames get one entry per accepted
        /// entity at matching indexes, and PlantFilterList gets one checked Topic per distinct
        /// category. The method does nothing when no data links manager can be obtained.
        /// </summary>
        public void GetPlantEntities(ref List<Topic> PlantFilterList, ref ObjectIdCollection plantObjIds, ref List<string> entnames)
        {
            if (!SetPlantLink())
                return;

            HashSet<string> _Categories = new HashSet<string>();
            HashSet<string> _AllCategories = new HashSet<string>();

            Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;
            using (Transaction curTrans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = curTrans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                ObjectId model = bt[BlockTableRecord.ModelSpace];
                BlockTableRecord blockRec = curTrans.GetObject(model, OpenMode.ForRead) as BlockTableRecord;
                // This is a lazy sequence over model space, enumerated twice: once to count
                // entities for the progress meter, then again to process them.
                var entities = blockRec.Cast<ObjectId>();

                int count = 0;
                foreach (ObjectId id in entities)
                    count++;

                int iPosCount = 0;
                GeneralUtils.acedSetStatusBarProgressMeter(EllaVioGV.Translate("Getting ") + count.ToString() + EllaVioGV.Translate(" Entities"), 0, count);
                foreach (ObjectId id in entities)
                {
                    // The third and fourth arguments let erased objects be opened. The erased
                    // check further down then skips them, after the meter has already advanced, so
                    // the meter still reaches count.
                    Entity ent = curTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;
                    GeneralUtils.acedSetStatusBarProgressMeterPos(iPosCount);
                    iPosCount++;

                    if (id.IsErased || id.IsEffectivelyErased)
                        continue;

                    // For Plant 3D classes, the category is the entity's PnPClassName link
                    // property. Entities without links, or whose lookup throws, are skipped
                    // entirely.
                    if (id.ObjectClass.Name.Equals("AcPpDb3dEquipment") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dSupport") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dPipeInlineAsset") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dPipe") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dConnector") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dStructureMember") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dStructureGrating") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dStructureStair") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dStructureRailing") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dStructurePlate") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dStructureLadder") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dConnector") ||
                        id.ObjectClass.Name.Equals("AcDbSurface") ||
                        id.ObjectClass.Name.Equals("AcPpDb3dStructureAnchorage"))
                    {
                        //since Plant 3D 2024 get category from PnPClassName
                        try
                        {
                            if (_dlm.HasLinks(id))
                            {
                                StringCollection propNames = new StringCollection();
                                propNames.Add("PnPClassName");
                                StringCollection objids = _dlm.GetProperties(id, propNames, true); // get the properties send to the scope in a parameter
                                // Exactly one property was requested, so a single returned value
                                // is the only accepted case.
                                if (objids.Count == 1)
                                {
                                    plantObjIds.Add(id);
                                    entnames.Add(objids[0]);
                                    // HashSet.Add returns false for a category already seen. Each
                                    // category therefore yields one Topic carrying the ID of its
                                    // first entity, while every entity still lands in plantObjIds
                                    // and entnames.
                                    if (_Categories.Add(objids[0]))
                                    {
                                        Topic propTopic = new Topic() { IsChecked = true, Name = objids[0], Value = "", ID = id };
                                        PlantFilterList.Add(propTopic);
                                    }
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }

                    }
                    else if (id.ObjectClass.Name.Equals("AcDb3dSolid") || id.ObjectClass.Name.Equals("AcDbRegion") ||
                        id.ObjectClass.Name.Equals("AcDbLine") || id.ObjectClass.Name.Equals("AcDbCircle") ||
                        id.ObjectClass.Name.Equals("AcDbArc") || id.ObjectClass.Name.Equals("AcDbEllipse") ||
                        id.ObjectClass.Name.Equals("AcDbBlockReference") || id.ObjectClass.Name.Equals("AcDb3dPolyline") ||
                        id.ObjectClass.Name.Equals("AcDbPolyline"))
                    {
                        // Plain AutoCAD geometry needs no data link. Its category is the DXF name
                        // of its class; for example, an AcDbLine gives "LINE".
                        plantObjIds.Add(id);
                        string sCategory = id.ObjectClass.DxfName;
                        entnames.Add(sCategory);
                        if (_Categories.Add(sCategory))
                        {
                            Topic propTopic = new Topic() { IsChecked = true, Name = sCategory, Value = "", ID = id };
                            PlantFilterList.Add(propTopic);
                        }
                    }
                }

                GeneralUtils.acedRestoreStatusBar();
            }
        }

        /// <summary>
        /// Scans everything SelectAll returns, not only model space, and keeps
        /// AcPpDb3dStructureMember objects only. Start points, end points and ids are appended in
        /// the same order, so index i of each list describes the same member. The transaction is
        /// only read from and is never committed.
        /// </summary>
        public List<ObjectId> GetAllSteelMembers(ref List<Point3d> startPts, ref List<Point3d> endPts)
        {
            List<ObjectId> retObjIds = new List<ObjectId>();

            Document acDoc = AcadApp.DocumentManager.MdiActiveDocument;
            using (Transaction curTrans = acDoc.Database.TransactionManager.StartTransaction())
            {
                // Any status other than OK, such as an empty drawing, leaves all three lists
                // empty.
                var acSSPrompt = acDoc.Editor.SelectAll();
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    foreach (Autodesk.AutoCAD.EditorInput.SelectedObject acSSObj in acSSPrompt.Value)
                    {
                        if (acSSObj != null)
                        {
                            if (acSSObj.ObjectId.IsErased)
                                continue;

                            if (acSSObj.ObjectId.IsEffectivelyErased)
                                continue;

                            Entity acEnt = curTrans.GetObject(acSSObj.ObjectId, OpenMode.ForRead, false, true) as Entity;
                            if (acEnt == null) continue;

                            if (acEnt.ObjectId.ObjectClass.Name.Equals("AcPpDb3dStructureMember"))
                            {
                                Curve acCurve = acEnt as Curve;

                                startPts.Add(acCurve.StartPoint);
                                endPts.Add(acCurve.EndPoint);

                                retObjIds.Add(acEnt.ObjectId);
                            }
                        }
                    }
                }

            }

            return retObjIds;
        }

        /// <summary>
        /// Shows or hides every structural member that GetAllSteelMembers finds. The collected end
        /// points are not needed here and are discarded.
        /// </summary>
        public void ShowSteelElements(bool bVal)
        {
            List<Point3d> startPts = new List<Point3d>();
            List<Point3d> endPts = new List<Point3d>();

            List<ObjectId> selObjIds = GetAllSteelMembers(ref startPts, ref endPts);

            using (Transaction curTrans = AcadApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId ent in selObjIds)
                {
                    // Each object is opened for write because Visible is being changed.
                    Entity acEnt = curTrans.GetObject(ent, OpenMode.ForWrite, false, true) as Entity;
                    if (acEnt == null) continue;

                    if (ent.IsErased)
                        continue;

                    if (ent.IsEffectivelyErased)
                        continue;

                    acEnt.Visible = bVal;
                }

                // Without this commit, disposing the transaction would roll back the visibility
                // changes.
                curTrans.Commit();
            }
        }

        /// <summary>
        /// Appends one EntityData per live entity in allids. Linked Plant objects get descriptions
        /// built from their properties, linked-less Plant objects are skipped, and all other
        /// entities are described by their DXF name. Returns false only when no manager can be
        /// obtained or an error escapes the loop.
        /// </summary>
        internal bool SetAllEntities(ObjectIdCollection allids, ref List<EntityData> _AllEntities)
        {
            if (!SetPlantLink())
                return false;

            // The order here fixes the indexes read below: 0 ShortDescription, 1 PartSizeLongDesc,
            // 2 LineNumberTag, 3 PnPClassName, 4 Size.
            StringCollection propNames = new StringCollection();
            propNames.Add("ShortDescription");
            propNames.Add("PartSizeLongDesc");
            propNames.Add("LineNumberTag");
            propNames.Add("PnPClassName");
            propNames.Add("Size");

            try
            {
                GeneralUtils.acedSetStatusBarProgressMeter(EllaVioGV.Translate("Getting ") + allids.Count.ToString() + EllaVioGV.Translate(" Entities"), 0, allids.Count);
                int iPosCount = 0;
                using (Transaction curTrans = AcadApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in allids)
                    {
                        try
                        {
                            if (id.IsErased)
                                continue;

                            if (id.IsEffectivelyErased)
                                continue;

                            // The meter advances only for entities that are not erased, so it can
                            // stop short of allids.Count.
                            GeneralUtils.acedSetStatusBarProgressMeterPos(iPosCount);
                            iPosCount++;

                            Entity ent = curTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;

                            if (ent != null)
                            {
                                // Plant objects are recognised either by their .NET type (pipe,
                                // inline asset, equipment, support) or, for structure parts and
                                // connectors, by class name.
                                if (ent is Autodesk.ProcessPower.PnP3dObjects.Pipe ||
                                    ent is Autodesk.ProcessPower.PnP3dObjects.InlineAsset ||
                                    ent is Autodesk.ProcessPower.PnP3dObjects.Equipment ||
                                    ent is Autodesk.ProcessPower.PnP3dObjects.Support ||
                                    id.ObjectClass.Name == "AcPpDb3dStructureMember" ||
                                    id.ObjectClass.Name == "AcPpDb3dStructureAnchor" ||
                                    id.ObjectClass.Name == "AcPpDb3dStructureStair" ||
                                    id.ObjectClass.Name == "AcPpDb3dStructureRailing" ||
                                    id.ObjectClass.Name == "AcPpDb3dStructurePlate" ||
                                    id.ObjectClass.Name == "AcPpDb3dConnector" ||
                                    id.ObjectClass.Name == "AcPpDb3dStructureLadder")
                                {
                                    StringCollection prop = new StringCollection();
                                    prop.Add("PnPClassName");
                                    if (_dlm.HasLinks(id))
                                    {
                                        StringCollection objid = _dlm.GetProperties(id, prop, true); // get the properties send to the scope in a parameter

                                        StringCollection objids = _dlm.GetProperties(id, propNames, true); // get the properties send to the scope in a parameter

                                        // An empty or blank short description falls back to the
                                        // class name. For example, Size "100", ShortDescription
                                        // "", PnPClassName "Pipe" and PartSizeLongDesc "X" give
                                        // the name "100 Pipe [X]".
                                        string sShortDesc = objids[0];
                                        if (sShortDesc.Trim().Length == 0)
                                            sShortDesc = objids[3];

                                        EntityData aData = new EntityData();

                                        aData.Name = objids[4] + " " + sShortDesc + " [" + objids[1] + "]";

                                        aData.LongDescription = objids[1];
                                        aData.EID = id;
                                        aData.Category = objids[3];
                                        aData.LineNumber = objids[2];

                                        // These class-specific names replace the generic one built
                                        // above; members keep only their Size value, and anchors
                                        // get "Footing " plus the size.
                                        if (id.ObjectClass.Name == "AcPpDb3dStructureRailing")
                                            aData.Name = "Structure Railing " + sShortDesc + " [" + objids[1] + "]";

                                        if (id.ObjectClass.Name == "AcPpDb3dStructureMember")
                                            aData.Name = objids[4];

                                        if (id.ObjectClass.Name == "AcPpDb3dStructureAnchor")
                                            aData.Name = "Footing " + objids[4];

                                        _AllEntities.Add(aData);
                                    }
                                }
                                else
                                {
                                    // Entities that matched none of the Plant kinds use their DXF
                                    // name as category, name and long description.
                                    EntityData aData = new EntityData();
                                    aData.Category = id.ObjectClass.DxfName;
                                    aData.Name = id.ObjectClass.DxfName;
                                    aData.LongDescription = id.ObjectClass.DxfName;
                                    aData.EID = id;

                                    _AllEntities.Add(aData);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Clearing _dlm makes SetPlantLink fetch the manager again from the
                            // current project for the remaining entities; without one the method
                            // returns false. Every other error just skips this entity.
                            if (ex.Message.Contains("Cannot access a disposed object"))
                            {
                                _dlm = null;
                                if (!SetPlantLink())
                                {
                                    GeneralUtils.acedRestoreStatusBar();
                                    return false;
                                }
                            }
                        }
                    }
                    GeneralUtils.acedRestoreStatusBar();
                }
                // Reaches true even when individual entities were skipped because of errors.
                return true;
            }
            catch
            {
                GeneralUtils.acedRestoreStatusBar();
                return false;
            }
        }

        /// <summary>
        /// Builds a deduplicated list of property names across the Plant classes present in the
        /// drawing. Each class is sampled only once, through the first selected entity of that
        /// class, and nothing happens outside Plant 3D or without a manager.
        /// </summary>
        public void SetAllPlantProperties(ref List<Topic> PropertyList)
        {
            if (EllaVioGV._AcadVersionType != EllaVioGV.AcadVersionType.Plant3D)
                return;

            if (!SetPlantLink())
                return;

            bool bPlant3DConn = false;
            Document acDoc = AcadApp.DocumentManager.MdiActiveDocument;

            using (Transaction curTrans = acDoc.Database.TransactionManager.StartTransaction())
            {
                var acSSPrompt = acDoc.Editor.SelectAll();
                if (acSSPrompt.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    HashSet<string> categories = new HashSet<string>();
                    HashSet<string> allProperties = new HashSet<string>();
                    foreach (Autodesk.AutoCAD.EditorInput.SelectedObject acSSObj in acSSPrompt.Value)
                    {
                        try
                        {
                            if (acSSObj != null)
                            {
                                if (acSSObj.ObjectId.IsErased)
                                    continue;

                                if (acSSObj.ObjectId.IsEffectivelyErased)
                                    continue;

                                ObjectId ent = acSSObj.ObjectId;
                                Entity acEnt = curTrans.GetObject(ent, OpenMode.ForRead, false, true) as Entity;

                                if (ent.ObjectClass.Name.Equals("AcPpDb3dEquipment") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dSupport") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dPipeInlineAsset") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dPipe") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dStructureMember") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dStructureGrating") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dStructureStair") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dStructureRailing") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dStructurePlate") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dStructureLadder") ||
                                    ent.ObjectClass.Name.Equals("AcPpDb3dStructureAnchorage"))
                                {
                                    // categories.Add returns true only for the first entity of a
                                    // class, so each class costs at most one GetAllProperties
                                    // call.
                                    if (categories.Add(ent.ObjectClass.Name))
                                    {
                                        if (!_dlm.HasLinks(ent))
                                            continue;

                                        // Returns the entity's property name/value pairs. Only the
                                        // keys are used, and allProperties keeps a key from being
                                        // added again when another class shares it.
                                        var allPropInfo = _dlm.GetAllProperties(ent, true);

                                        foreach (var info in allPropInfo)
                                        {
                                            if (allProperties.Add(info.Key))
                                            {
                                                // New topics start checked with an empty value, and
                                                // their ID records the entity the property was first
                                                // read from.
                                                Topic propTopic = new Topic() { IsChecked = true, Name = info.Key, Value = "", ID = ent };
                                                PropertyList.Add(propTopic);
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
                }

            }

        }

        /// <summary>
        /// When EllaVioGV.bMoveToOrigin is set, the user picks a reference point; cancelling
        /// returns null without opening the dialog. The point is scaled per coordinate by
        /// GeneralUtils.MultBy, and EllaVioGV.Mat becomes the move from that scaled point to the
        /// origin. For example, a scaled point (10, 20, 0) gives a displacement of (-10, -20, 0).
        /// </summary>
        internal List<BrepSimpleClone> ProgressAllObjectIds(bool bManual, List<string> exportMeshs, ReleaseVersion _ReleaseVersion, bool isquazi)
        {
            if (EllaVioGV.bMoveToOrigin)
            {
                Autodesk.AutoCAD.EditorInput.Editor ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;
                Autodesk.AutoCAD.EditorInput.PromptPointOptions ptOptions = new Autodesk.AutoCAD.EditorInput.PromptPointOptions("\nSpecify a reference point on an entity:");
                Autodesk.AutoCAD.EditorInput.PromptPointResult ptResult = ed.GetPoint(ptOptions);
                if (ptResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    Point3d refPt = ptResult.Value;
                    Point3d scaledPt = new Point3d(GeneralUtils.MultBy(refPt.X), GeneralUtils.MultBy(refPt.Y), GeneralUtils.MultBy(refPt.Z));
                    if (EllaVioGV.bMoveToOrigin)
                        EllaVioGV.Mat = Matrix3d.Displacement(Point3d.Origin - scaledPt);
                }
                else
                {
                    return null;
                }
            }

            try
            {
                StartupSplash startPage = new StartupSplash(bManual, exportMeshs, _ReleaseVersion, isquazi);
                // ShowDialog blocks until the splash window closes, so GetBrep reads the finished
                // result. Any exception from the dialog makes the method return null.
                startPage.ShowDialog();
                return startPage.GetBrep();
            }
            catch (System.Exception)
            {

            }
            return null;
        }
    }
}
