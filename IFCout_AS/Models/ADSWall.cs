/*
 * Describes a wall as one Height entry followed by handle, layer and unique id; it chains to the
 * parameterless plate constructor, so no other plate groups are added.
 */
using Autodesk.AdvanceSteel.Modelling;
using Geometric = Autodesk.AdvanceSteel.Geometry;
using GeometricA = Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace IFCout_AS.Models
{
    class ADSWall : ADSBAsePlate
    {

        internal ADSWall(Wall wall)
        {
            propValues.Add(wall.Height.ToString());
            PropNames.Add("Height");
            SetParentData(wall);


        }

        internal ADSWall()
        {

        }


    }
}
