/*
 * Adds fabrication, approval and weight fields for main parts, plus a SetParentData overload for a
 * MainAlias that passes the element up the chain to the step recording handle, layer and unique
 * id. The constructor gives every field a default of empty text, zero weight and a rejected
 * approval status.
 */
using Autodesk.AdvanceSteel.BuildingStructure;
using Autodesk.AdvanceSteel.ConstructionTypes;
using static Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement;

namespace IFCout_AS.Models
{
    class ADSMainAlias : ADSAtomicObject
    {

        internal void SetParentData(MainAlias mal)
        {
            base.SetParentData(mal);
        }

        internal ADSMainAlias()
        {
            DeliveryDate = "";
            ShippedDate = "";
            HeatNumber = "";
            RequisitionNumber = ""; 
            PONumber = "";
            Supplier = "";
            FabricationStation = "";
            Carrier = "";
            LoadNumber = "";
            ApprovalComment = "";
            ApprovalStatusCode = "";
            // Approval status starts as rejected rather than as an unset value.
            ApprovalStatus = eApprovalStatus.kApprovalStatusRejected; 
            Weight = 0;
        }
        protected double Weight { get; set; } 
        protected string DeliveryDate { get; set; }
        protected string ShippedDate { get; set; }
        protected string HeatNumber { get; set; }
        protected string RequisitionNumber { get; set; }
        protected string PONumber { get; set; }
        protected string Supplier { get; set; }
        protected string FabricationStation { get; set; }
        protected string Carrier { get; set; }
        protected string LoadNumber { get; set; }
        protected string ApprovalComment { get; set; }
        protected string ApprovalStatusCode { get; set; }
        protected eApprovalStatus ApprovalStatus { get; set; }
    }
}
