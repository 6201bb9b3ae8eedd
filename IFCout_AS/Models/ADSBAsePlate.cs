/*
 * Describes a plate as named properties: part marks, approval, fabrication, material, notes,
 * weight and size, then geometry, with handle, layer and unique id last. A null plate leaves the
 * object with both lists empty.
 */
using Autodesk.AdvanceSteel.Modelling;
using Geometric = Autodesk.AdvanceSteel.Geometry;
using GeometricA = Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using IFCout_AS.HelperClasses;
using TorviRo;

namespace IFCout_AS.Models
{
    class ADSBAsePlate : ADSMainAlias
    { 
   
        /// <summary>
        /// L section and L system are both taken from Length, so the two values always match.
        /// </summary>
        void SetGeometry(PlateBase  beam)
        {
            PropNames.Add("Type");
            PropNames.Add("L section [%s]:");
            PropNames.Add("L system [%s]:");
            PropNames.Add("A [%s]:"); 

            propValues.Add(beam.Role);
            propValues.Add(beam.Length.ToString());
            double temp_Val = beam.Length;
            propValues.Add(temp_Val.ToString());
            propValues.Add(beam.GetPaintArea().ToString());
        }
        
        void SetProperties_Plate(PlateBase  plate)
        {
            PropNames.Add("Exact Weight");
            PropNames.Add("Diameter");
            PropNames.Add("Length");
            PropNames.Add("Thickness");
            propValues.Add(plate.GetStandardWeight().ToString());
            // Diameter is twice the radius; for example, radius 50 gives "100".
            propValues.Add((plate.Radius  * 2).ToString());
            propValues.Add(plate.Length.ToString());
            propValues.Add(plate.Thickness.ToString());
        }


        internal ADSBAsePlate(PlateBase  plate)
        {
            if (plate == null)
            {
                // do not proceed with the object
                return;
            }


            SetPartMark(plate);
            SetApproval(plate);
            SetFabrication(plate);
            SetMaterial(plate);
            SetNote(plate);

            SetProperties_Plate(plate);
                 
            SetGeometry(plate);  
            SetParentData(plate);
            

        }

        /// <summary>
        /// ADSWall's constructor chains here, so walls get none of the plate groups.
        /// </summary>
        internal ADSBAsePlate()
        {

        }
    }
}
