/*
 * Turns one selected AutoCAD entity into export data by finding the matching Advance Steel object
 * and filling a Plant3DPartData passed by reference. SetEntityProps opens the object and copies
 * color, id and class name. It then tests the object's type in an else-if chain; for weld, beam,
 * plate, slab, wall, anchor, special part, bolt and isolated-footing objects it builds the
 * matching ADS wrapper and copies its names, values, mark and type into the part data. A final
 * step for atomic elements sets mark and type again and appends the non-blank user attributes, and
 * any exception makes the method return false.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AdvanceSteel.ConstructionTypes;
using IFCout_AS.HelperClasses;
using EllaVio.Models;


namespace IFCout_AS.Models
{
    class ADSEntity : RootADSObject
    {
        /// <summary>
        /// Holds the AutoCAD id given to the constructor; the Advance Steel id is derived from it
        /// only when SetEntityProps runs.
        /// </summary>
        ObjectId _acadID = ObjectId.Null;
        Autodesk.AdvanceSteel.CADLink.Database.ObjectId _asId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId.kNull;
        internal ADSEntity(ObjectId acadID)
        {
            _acadID = acadID;
        }
        /// <summary>
        /// Returns true once the part data has been filled, and false when no Advance Steel object
        /// is found or any step throws; plnt may already hold part of the data when false comes
        /// back.
        /// </summary>
        internal bool SetEntityProps(Autodesk.AutoCAD.DatabaseServices.Transaction acTrans, ref Plant3DPartData plnt)
        {
            try
            {
                // The AutoCAD id is rebuilt from its raw pointer as an Advance Steel database id
                // and then mapped to the filer object id that DatabaseManager.Open needs.
                _asId = DatabaseManager.GetFilerObjectId(new Autodesk.AdvanceSteel.CADLink.Database.ObjectId(_acadID.OldIdPtr), false);
                FilerObject fObj = DatabaseManager.Open(_asId);
                // Entities with no Advance Steel object behind them stop here, before plnt is
                // touched.
                if (fObj == null)
                {
                    return false;
                }

                // Opened read-only with openErased false and forceOpenOnLockedLayer true, so
                // entities on locked layers can still be read; the cast throws for anything that
                // is not an Entity, and the catch turns that into false.
                Entity acadEntity = (Entity)acTrans.GetObject(_acadID, OpenMode.ForRead, false, true);
                // Color is copied only when the entity reports one.
                if (acadEntity.Color != null)
                {
                    IFCout_AS.HelperClasses.GeneralUtils.SetColor(acadEntity, ref plnt, acTrans);
                }
                // Every entity handled here is marked non-structural.
                plnt.IsStructural = false;
                plnt.ObjectId = _acadID;
                // Every "AST" in the DXF class name is removed, so a DXF name of "ASTBEAM" becomes
                // "BEAM".
                plnt.PnPClassName = _acadID.ObjectClass.DxfName.Replace("AST", "");

                // Only the first matching test in this chain runs, so a type that derives from a
                // later-tested type must come before it to reach its own branch.
                if (fObj is WeldPoint)
                {
                    WeldPoint wld = fObj as WeldPoint;
                    ADSWeld adsWld = new ADSWeld(wld);
                    plnt.PropNames = adsWld.PropNames;
                    plnt.PropValues = adsWld.propValues;
                    // The mark joins assembly, main part prefix and main part number with no
                    // separator: "A", "B" and "12" give "AB12".
                    plnt.Mark = wld.Assembly + wld.MainPartPrefix + wld.MainPartNumber;
                }
                else if (fObj is Beam)
                {
                    Beam bm = fObj as Beam;
                    ADSBeam adsBm = new ADSBeam(bm);
                    plnt.PropNames = adsBm.PropNames;
                    plnt.PropValues = adsBm.propValues;
                    plnt.Mark = bm.Assembly + bm.MainPartPrefix + bm.MainPartNumber;
                    plnt.ExtendedType = bm.ProfSectionName;
                    plnt.RoleDescription = adsBm.Name;
                }
                else if (fObj is Plate)
                {
                    Plate pl = fObj as Plate;
                    ADSBAsePlate adsPl = new ADSBAsePlate(pl);
                    plnt.PropNames = adsPl.PropNames;
                    plnt.PropValues = adsPl.propValues;
                    plnt.Mark = pl.Assembly + pl.MainPartPrefix + pl.MainPartNumber;
                    int pla = 0;
                    // GetName's out value is not used; only the returned name is kept as the
                    // extended type.
                    plnt.ExtendedType = pl.GetName(out pla);
                    plnt.RoleDescription = adsPl.Name;
                }
                else if (fObj is Slab)
                {
                    Slab sl= fObj as Slab;
                    // Slabs, like plates and isolated footings, are wrapped as ADSBAsePlate.
                    ADSBAsePlate adsSl = new ADSBAsePlate(sl);
                    plnt.PropNames = adsSl.PropNames;
                    plnt.PropValues = adsSl.propValues;
                    plnt.Mark = sl.Assembly + sl.MainPartPrefix + sl.MainPartNumber;
                    int pla = 0;
                    plnt.ExtendedType = sl.GetName(out pla);
                    plnt.RoleDescription = adsSl.Name;
                }
                else if (fObj is Wall)
                {
                    Wall wl = fObj as Wall;
                    ADSWall adsWl = new ADSWall(wl);
                    plnt.PropNames = adsWl.PropNames;
                    plnt.PropValues = adsWl.propValues;
                    plnt.Mark = wl.Assembly + wl.MainPartPrefix + wl.MainPartNumber;
                    int pla = 0;
                    plnt.ExtendedType = wl.GetName(out pla);
                    plnt.RoleDescription = adsWl.Name;
                }
                else if (fObj is AnchorPattern)
                {
                    AnchorPattern anch = fObj as AnchorPattern;
                    ADSAnchorPattern adsAnch = new ADSAnchorPattern(anch);
                    plnt.PropNames = adsAnch.PropNames;
                    plnt.PropValues = adsAnch.propValues;
                    plnt.Mark = anch.Assembly + anch.MainPartPrefix + anch.MainPartNumber;
                    int pla = 0;
                    plnt.ExtendedType = anch.GetName(out pla);
                    plnt.RoleDescription = adsAnch.Name;
                }
                else if (fObj is SpecialPart)
                {
                    SpecialPart spprt = fObj as SpecialPart;
                    ADSSpecialPart adsSP = new ADSSpecialPart(spprt);
                    plnt.PropNames = adsSP.PropNames;
                    plnt.PropValues = adsSP.propValues;
                    plnt.Mark = spprt.Assembly + spprt.MainPartPrefix + spprt.MainPartNumber;
                    int pla = 0;
                    plnt.ExtendedType = spprt.GetName(out pla);
                    plnt.RoleDescription = adsSP.Name;
                }
                else if (fObj is BoltPattern)
                {
                    BoltPattern boltP = fObj as BoltPattern;
                    ADSScrewBoltPattern adsBoltP = new ADSScrewBoltPattern();
                    // The cast throws InvalidCastException when the bolt pattern is not a
                    // ScrewBoltPattern, and the catch then makes the method return false.
                    adsBoltP.SetParentData((ScrewBoltPattern)boltP);
                    plnt.PropNames = adsBoltP.PropNames;
                    plnt.PropValues = adsBoltP.propValues;
                    plnt.Mark = boltP.Assembly + boltP.MainPartPrefix + boltP.MainPartNumber;
                    int pla = 0;
                    plnt.ExtendedType = boltP.GetName(out pla);
                    plnt.RoleDescription = adsBoltP.Name;
                }
                else if (fObj is PlateContourNotch)
                {

                }
                else if (fObj is PlateFeatVertFillet)
                { 
                    PlateFeatVertFillet asset = fObj as PlateFeatVertFillet; 
                    ADSConstructionElement adsEl = new ADSConstructionElement(); 
                    adsEl.SetParentData(asset);
                }
                else if (fObj is PlateFeatShortening)
                {
                    PlateFeatShortening asset = fObj as PlateFeatShortening;
                    ADSConstructionElement adsEl = new ADSConstructionElement();
                    adsEl.SetParentData(asset);
                }
                else if (fObj is CompoundConstructionObject)
                {
                    CompoundConstructionObject asset = fObj as CompoundConstructionObject;
                    ADSConstructionElement adsEl = new ADSConstructionElement();
                    adsEl.SetParentData(asset);
                }
                else if (fObj is PlateFoldRelation)
                {
                    PlateFoldRelation asset = fObj as PlateFoldRelation;
                    ADSConstructionElement adsEl = new ADSConstructionElement();
                    adsEl.SetParentData(asset);
                }
                else if (fObj is BeamMultiContourNotch)
                {
                    BeamMultiContourNotch asset = fObj as BeamMultiContourNotch;
                    ADSConstructionElement adsEl = new ADSConstructionElement();
                    adsEl.SetParentData(asset);
                }
                else if (fObj is ConnectionHoleBeam)
                {
                    ConnectionHoleBeam asset = fObj as ConnectionHoleBeam;
                    ADSConstructionElement adsEl = new ADSConstructionElement();
                    adsEl.SetParentData(asset);
                }
                else if (fObj is UserDefinedPoint)
                {

                }
                else if (fObj is UserAutoConstructionObject)
                {
                    UserAutoConstructionObject asset = fObj as UserAutoConstructionObject;
                    ADSConstructionElement adsEl = new ADSConstructionElement();
                    adsEl.SetParentData(asset);
                }
                else if (fObj is ConnectionHolePlate)
                {
                    ConnectionHolePlate asset = fObj as ConnectionHolePlate;
                    ADSConstructionElement adsEl = new ADSConstructionElement();
                    adsEl.SetParentData(asset);
                }
                else if (fObj is BeamShortening)
                {
                    BeamShortening asset = fObj as BeamShortening;
                    ADSConstructionElement adsEl = new ADSConstructionElement();
                    adsEl.SetParentData(asset);
                }
                else if (fObj is Camera)
                {
                }
                else if (fObj is Grid1D)
                {
                }
                else if (fObj is ModelViewObject)
                {
                }
                else if (fObj is FootingIsolated)
                {
                    FootingIsolated asset = fObj as FootingIsolated;
                    ADSBAsePlate adsFIso = new ADSBAsePlate(asset);
                    plnt.PropNames = adsFIso.PropNames;
                    plnt.PropValues = adsFIso.propValues;
                    plnt.Mark = asset.Assembly + asset.MainPartPrefix + asset.MainPartNumber;
                    int pla = 0;
                    plnt.ExtendedType = asset.GetName(out pla);
                    int pla1 = 0;
                    // Unlike the other branches, the role description comes from GetName, so it
                    // matches the extended type.
                    plnt.RoleDescription = asset.GetName(out pla1);
                }
                else if (fObj is AreaObject)
                {
                }

                // This runs after the chain for every atomic element, whichever branch matched,
                // and its mark and extended type replace the ones set above.
                if (fObj is AtomicElement)
                {
                    AtomicElement add = (AtomicElement)fObj;
                    plnt.Mark = add.Assembly + add.MainPartPrefix + add.MainPartNumber;
                    int pla = 0;
                    plnt.ExtendedType = add.GetName(out pla);
                    // User attributes 0 to 9 are read; names are built one-based and two digits
                    // wide, so index 0 gives "User Attribute 01", index 8 gives "User Attribute
                    // 09", and index 9 needs the else branch to give "User Attribute 10".
                    for (int i = 0; i < 10; i++)
                    {
                        string userAtt = add.GetUserAttribute(i);
                        // Blank and whitespace-only attributes are skipped; each kept name and
                        // value are appended together so PropNames and PropValues stay aligned by
                        // index.
                        if (userAtt.Trim().Length > 0)
                        {
                            if (i != 9)
                            {
                                plnt.PropNames.Add("User Attribute 0" + (i + 1).ToString());
                                plnt.PropValues.Add(add.GetUserAttribute(i));
                            }
                            else
                            {
                                plnt.PropNames.Add("User Attribute 10");
                                plnt.PropValues.Add(add.GetUserAttribute(i));
                            }
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
