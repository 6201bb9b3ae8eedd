/*
 * Surface and solid records built from the exploded geometry: a flat plane given by its points,
 * the primitive solids given by their centre, axis ends and radii, NURBS curves and surfaces, and
 * tessellations. All of them carry the void flag and surface type of IFCSurface.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.Models
{
    public class IFCFlatPlane : IFCSurface
    {
    }

    public class IFCSphere : IFCSurface
    {
    }

    public class IFCCylinder : IFCSurface
    {
    }

    public class IFCHalfCylinder : IFCSurface
    {
    }

    public class IFCCone : IFCSurface
    {
    }

    public class IFCTorus : IFCSurface
    {
    }

    public class IFCNurbCurve
    {
    }

    public class IFCNurbSurface : IFCSurface
    {
    }

    public class IFCTessellate : IFCSurface
    {
    }
}
