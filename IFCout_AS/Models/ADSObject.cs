/*
 * Base types that describe one Advance Steel object as two lists, property names and property
 * values, matched by index. RootADSObject creates both lists and holds a display Name and a
 * Position. ADSObject records the object's handle, layer and unique id and appends them as three
 * named properties. Derived types append more pairs, so each step must add as many names as values
 * to keep the pairing intact.
 */
using Autodesk.AdvanceSteel.CADAccess;
using DatabaseServices = Autodesk.AutoCAD.DatabaseServices;
using Geometry = Autodesk.AutoCAD.Geometry;
using Runtime = Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;

namespace IFCout_AS.Models
{
    class RootADSObject
    {
        internal RootADSObject() 
        {
            propValues = new List<string>();
            PropNames = new List<string>();
        }
        public string Name = "";
        public List<string> PropNames ;
        public List<string> propValues;
        public Autodesk.AdvanceSteel.Geometry.Point3d Position;

    }
    class ADSObject : RootADSObject
    {
        /// <summary>
        /// Appends three entries at the end of both lists; a second call on the same object adds
        /// them again.
        /// </summary>
        internal void SetParentData(FilerObject filer)
        {
            Handle = filer.Handle;
            Layer = filer.Layer;
            UniqueId = filer.GetUniqueId().ToString();
            propValues.Add(Handle);
            propValues.Add(Layer);
            propValues.Add(UniqueId);
            PropNames.Add("Handle");
            PropNames.Add("Layer");
            PropNames.Add("Unique Id");
        }
        internal ADSObject()
        {
            Handle = "";
            Layer = "";
            UniqueId = "";
        }
        protected FilerObject.eObjectType _ADSObjectType { get; set; }
        protected FilerObject.eContourTypes _ADSContourTypes { get; set; }
        protected string Handle { get; set; }
        protected string Layer { get; set; }
        protected string UniqueId { get; set; }
    }
}
