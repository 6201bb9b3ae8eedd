/*
 * Appends property groups read from an Advance Steel element to the shared name and value lists:
 * fabrication and approval data from a MainAlias, and material, notes and part marks from an
 * AtomicElement. Each method adds its names first and then its values in the same order, so the
 * i-th name of a group matches its i-th value. Callers choose which groups to call and in what
 * order, and that choice fixes the order of the exported properties.
 */
using Autodesk.AdvanceSteel.BuildingStructure;
using Autodesk.AdvanceSteel.ConstructionTypes;
using System;

namespace IFCout_AS.Models
{
    class ADSAtomicObject : ADSConstructionElement 
    {
        /// <summary>
        /// Adds twelve names and then twelve values. The three galvanizing enums are turned into
        /// text with every lowercase k removed, which drops the k prefix of the enum member name.
        /// </summary>
        internal void SetFabrication(MainAlias beam)
        {
            PropNames.Add("Load Number");
            PropNames.Add("Carrier");
            PropNames.Add("Shipped date");
            PropNames.Add("Delivery date");
            PropNames.Add("Construction class");
            PropNames.Add("Detail class");
            PropNames.Add("Confidence");
            PropNames.Add("Fabrication station");
            PropNames.Add("Supplier");
            PropNames.Add("PO number");
            PropNames.Add("Requisition number");
            PropNames.Add("Heat number");

              
            propValues.Add(beam.LoadNumber);
            propValues.Add(beam.Carrier);
            propValues.Add(beam.ShippedDate);
            propValues.Add(beam.DeliveryDate);
            String temp_string = beam.GalvanizingConstructionClass.ToString();
            propValues.Add(temp_string.Replace("k", ""));
            temp_string  = beam.GalvanizingDetailClass.ToString();
            propValues.Add(temp_string.Replace("k", ""));
            temp_string =  beam.GalvanizingConfidence.ToString();
            propValues.Add(temp_string.Replace("k", ""));
            propValues.Add(beam.FabricationStation);
            propValues.Add(beam.Supplier);
            propValues.Add(beam.PONumber);
            propValues.Add(beam.RequisitionNumber);
            propValues.Add(beam.HeatNumber);
        }
        internal void SetApproval(MainAlias beam)
        {
            PropNames.Add("Approval status"); 
            PropNames.Add("Approval status code"); 
            PropNames.Add("Approval comment"); 
             
            // For example, kApprovalStatusRejected becomes "ApprovalStatusRejected". The replace
            // removes every lowercase k in the text, not only the first one.
            String temp_string = beam.ApprovalStatus.ToString();
            propValues.Add(temp_string.Replace("k", ""));
            propValues.Add(beam.ApprovalStatusCode);
            propValues.Add(beam.ApprovalComment);   
        }
     
        internal void SetMaterial(AtomicElement beam)
        {
            PropNames.Add("Material");
            PropNames.Add("Coating");
            propValues.Add(beam.Material);
            propValues.Add(beam.Coating);
        }
        /// <summary>
        /// The labels differ from the source members: Lot/Phase comes from Assembly, Commodity
        /// Number from ItemNumber, Pre defined remark from Note and Free remark from Denotation.
        /// </summary>
        internal void SetNote(AtomicElement beam)
        {
            PropNames.Add("Model Role");
            PropNames.Add("Lot/Phase");
            PropNames.Add("Commodity Number");
            PropNames.Add("Pre defined remark");
            PropNames.Add("Free remark");
            propValues.Add(beam.RoleDescription);
            propValues.Add(beam.Assembly);
            propValues.Add(beam.ItemNumber);
            propValues.Add(beam.Note);
            propValues.Add(beam.Denotation);
        }
        /// <summary>
        /// Single part and assembly marks are read from their number members; the preliminary mark
        /// comes from its prefix member.
        /// </summary>
        internal void SetPartMark(AtomicElement beam)
        {
            PropNames.Add("Single part mark");
            PropNames.Add("Assembly mark");
            PropNames.Add("Preliminary mark");
            propValues.Add(beam.SinglePartNumber);
            propValues.Add(beam.MainPartNumber );
            propValues.Add(beam.PreliminaryPartPrefix);
        }
        /// <summary>
        /// Overload that forwards up the chain to ADSObject.SetParentData.
        /// </summary>
        internal void SetParentData(AtomicElement atom)
        {
            base.SetParentData(atom);
        }
    }
}
