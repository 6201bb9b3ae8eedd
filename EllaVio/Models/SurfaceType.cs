/*
 * Names surface kinds; Sphere is 0 and None is last at 7, so an unset field reads Sphere, not
 * None.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;

namespace EllaVio.Models {
    public enum SurfaceType {
        Sphere = 0,
        Cylinder,
        Cone,
        Torus,
        Plane,
        Curve,
        HalfCylinder,
        None
    }
}
