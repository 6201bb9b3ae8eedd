/*
 * Holds a NURBS surface description: boundary splines, control points, U and V knot vectors and
 * degrees. All members are private, so only code inside the class can reach them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

using EllaVio.Models;

namespace EllaVio.Models
{
    public class BrepNurbSurface
    {
        IList<BrepNurbSpline> _Curves { get; set; } = new List<BrepNurbSpline>();
        IList<Point3d> controlPoints { get; set; } = new List<Point3d>();
        IList<double> knotsU { get; set; } = new List<double>();
        IList<double> knotsV { get; set; } = new List<double>();
        int degreeU { get; set; }
        int degreeV { get; set; }

    }

    public class BrepNurbSpline
    {
    }
}
