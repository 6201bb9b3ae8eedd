/*
 * Describes a linear steel member as named properties and labels it a column or a beam. The
 * constructor calls the groups in a fixed order: section, part marks, a Name entry, notes,
 * approval, fabrication, geometry, material and weights. Handle, layer and unique id are recorded
 * last, so they are the final three entries.
 */
using Autodesk.AdvanceSteel.BuildingStructure;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using Geometric = Autodesk.AdvanceSteel.Geometry;
using GeometricA = Autodesk.AutoCAD.Geometry;
using System;
using Autodesk.AutoCAD.DatabaseServices;
namespace IFCout_AS.Models
{
    class ADSBeam : ADSMainAlias
    {
        void SetSection(Beam beam)
        {
            PropNames.Add("Section class");
            PropNames.Add("Profile");
            
            propValues.Add(beam.ProfSectionName);
            propValues.Add(beam.Runname);
        }
        void SetGeometry(Beam beam)
        {

             
            PropNames.Add("Type");
            // The labels keep their [%s] placeholder as literal text. L section comes from
            // GetLength and L system from SysLength.
            PropNames.Add("L section [%s]:");
            PropNames.Add("L system [%s]:");
            PropNames.Add("A [%s]:"); 
            PropNames.Add("Shrink");

            propValues.Add(beam.Role);
            propValues.Add(beam.GetLength().ToString());  
            double temp_Val = beam.SysLength;
            propValues.Add(temp_Val.ToString());
            propValues.Add(beam.GetPaintArea().ToString());
            propValues.Add(beam.ShrinkValue.ToString ());
        }
        void SetProperties(Beam beam)
        {

            // Exact Weight holds GetStandardWeight and Weight holds GetWeightPerMeter.
            PropNames.Add("Exact Weight");
            PropNames.Add("Weight");

            propValues.Add (beam.GetStandardWeight().ToString());
            propValues.Add(beam.GetWeightPerMeter().ToString());

        }
        internal ADSBeam(Autodesk.AdvanceSteel.Modelling.Beam beam)
        {
            SetSection(beam);
            SetPartMark(beam);
            PropNames.Add("Name");
            propValues.Add(beam.ProfSectionName );
            SetNote (beam);
            SetApproval(beam);
            SetFabrication(beam);
            SetGeometry(beam);
            SetMaterial(beam);
            SetProperties(beam);
            Geometric.Point3d pStart = beam.GetPointAtStart();
            Geometric.Point3d pEnd = beam.GetPointAtEnd();
            // A member counts as a column when its end heights differ by more than 0.1 drawing
            // units. For example, start z 0 and end z 3000 gives Column, while start z 0 and end z
            // 0.05 gives Beam.
            if (Math.Abs(pStart.z - pEnd.z) > 0.1)
            {
                Name = "Column";
            }
            else
            {
                Name = "Beam";
            }

            SetParentData(beam);
        }

        internal ADSBeam()
        {

        }
    }
}
