/*
 * Wrap Advance Steel weld, bolt, anchor and special-part objects in ADSAtomicObject subclasses
 * that gather each part's mark, material, note and parent data, and for welds and anchors also add
 * named values. Names go into PropNames and values into propValues, and the two lists are read by
 * position, so each add to one needs a matching add to the other at the same point. Screw bolt
 * patterns are built in two steps, the parameterless constructor and then SetParentData, while
 * welds, anchors and special parts do all their work in the constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AutoCAD.Geometry;

namespace IFCout_AS.Models
{
    class ADSWeld : ADSAtomicObject
    {
        internal ADSWeld(WeldPoint wld)
        {
            // The seven values are added in the same order as the seven names below, so index 4 is
            // Length in both lists and a new entry must go into both lists at the same position.
            propValues.Add(wld.Prefix);
            propValues.Add(wld.DoubleWeldText);
            propValues.Add(wld.MainWeldText);
            propValues.Add(wld.AdditionalData);
            propValues.Add(wld.Length.ToString());
            propValues.Add(wld.Thickness.ToString());
            propValues.Add(wld.Pitch.ToString());

            PropNames.Add("Prefix");
            PropNames.Add("Double Weld Text");
            PropNames.Add("Main Weld Text");
            PropNames.Add("Additional Data");
            PropNames.Add("Length");
            PropNames.Add("Thickness");
            PropNames.Add("Pitch");
            SetPartMark(wld);
            SetMaterial(wld);
            SetNote(wld);
            SetParentData(wld);
        }
    }

    class ADSBoltPattern : ADSAtomicObject
    {
        /// <summary>
        /// Each level sets mark, material and note for its own parameter type, then passes the same
        /// object up through base.SetParentData.
        /// </summary>
        internal void SetParentData(BoltPattern pattern)
        {
            SetPartMark(pattern);
            SetMaterial(pattern);
            SetNote(pattern);
            base.SetParentData(pattern);
        }
        internal ADSBoltPattern()
        {

        }
        internal int NumberOfScrews { get; set; }
    }
    class ADSScrewBoltPattern : ADSBoltPattern
    {
        internal void SetParentData(ScrewBoltPattern pattern)
        {
            SetPartMark(pattern);
            SetMaterial(pattern);
            SetNote(pattern);
            base.SetParentData(pattern);
        }
        internal ADSScrewBoltPattern()
        {

        }
    }
    class ADSAnchorPattern : ADSScrewBoltPattern
    {
        internal ADSAnchorPattern(AnchorPattern pattern)
        {
            SetPartMark(pattern);
            SetMaterial(pattern);
            SetNote(pattern);
            propValues.Add(pattern.AnchorPartName);
            propValues.Add((pattern.Radius * 2).ToString());
            PropNames.Add("Anchor Part Name");
            PropNames.Add("Diameter");
            SetParentData(pattern);
        }
    }
    class ADSSpecialPart : ADSAtomicObject
    {
        internal ADSSpecialPart(SpecialPart sppart)
        {
            SetPartMark(sppart);
            SetMaterial(sppart);
            SetNote(sppart);
            SetParentData(sppart);
        }
        internal ADSSpecialPart()
        {

        }
    }
}
