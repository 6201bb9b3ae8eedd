/*
 * Adds role, role description and level fields to ADSObject, plus a SetParentData overload for a
 * ConstructionElement that forwards to the base, so handle, layer and unique id are recorded the
 * same way.
 */
using Autodesk.AdvanceSteel.BuildingStructure;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace IFCout_AS.Models
{
    class ADSConstructionElement : ADSObject 
    {
        internal void SetParentData(ConstructionElement con)
        {
            base.SetParentData(con);
        }


        /// <summary>
        /// The role fields start empty and the level starts null; nothing in this class fills them.
        /// </summary>
        internal ADSConstructionElement()
        {
            PureRole = "";
            RoleDescription = "";
            Role = "";
            _Level = null;
        }
        protected string PureRole { get; set; }
        protected string RoleDescription { get; set; }
        protected string Role { get; set; }
        protected Autodesk.AdvanceSteel.BuildingStructure.LevelObject _Level { get; set; }
    }
}
