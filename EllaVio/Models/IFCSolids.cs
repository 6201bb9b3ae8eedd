/*
 * Surface and solid records built from the exploded geometry: a flat plane given by its points,
 * the primitive solids given by their centre, axis ends and radii, NURBS curves and surfaces, and
 * tessellations. All of them carry the void flag and surface type of IFCSurface.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.Models
{
    /// <summary>
    /// The writer makes one face from each plane: _points form the outer bound and each list in
    /// _innerpoints forms an inner bound, read as a hole.
    /// </summary>
    public class IFCFlatPlane : IFCSurface
    {
        /// <summary>
        /// At least three points are needed; a plane with fewer is dropped from the shell, and so
        /// is any inner loop with fewer.
        /// </summary>
        public List<PointXYZ> _points { get; set; } = new List<PointXYZ>();
        public List<List<PointXYZ>> _innerpoints { get; set; } = new List<List<PointXYZ>>();
    }

    public class IFCSphere : IFCSurface
    {
        /// <summary>
        /// The writer places the sphere at Center with the world Z and X directions.
        /// </summary>
        public Point3d Center { get; set; }
        public double Radius { get; set; }
    }

    /// <summary>
    /// The writer places the cylinder at startPt with its axis pointing to endPt and its height
    /// equal to their distance; start (0,0,0) and end (0,0,100) give height 100 along Z. Equal
    /// points give no solid.
    /// </summary>
    public class IFCCylinder : IFCSurface
    {
        public Point3d startPt { get; set; }
        public Point3d endPt { get; set; }
        public double Radius { get; set; }
    }

    public class IFCHalfCylinder : IFCSurface
    {
        public List<CircularArc3d> _curves { get; set; } = new List<CircularArc3d>();
        public bool _isReducer { get; set; }
    }

    /// <summary>
    /// The writer uses only BaseCenter, Apex and Radius: the cone stands on BaseCenter with Radius
    /// as its base radius and the distance to Apex as its height; equal points give no solid.
    /// </summary>
    public class IFCCone : IFCSurface
    {
        public Point3d Apex { get; set; }
        public Point3d BaseCenter { get; set; }
        public Vector3d AxisOfSymmetry { get; set; }
        public Vector3d ReferenceAxis { get; set; }
        public double HalfAngle { get; set; }
        public double Length { get; set; }
        public double LowerBound { get; set; }
        public double Radius { get; set; }
    }

    public class IFCTorus : IFCSurface
    {
        public Point3d Center { get; set; }
        public Vector3d AxisOfSymmetry { get; set; }
        public Vector3d ReferenceAxis { get; set; }
        public double MajorRadius { get; set; }
        public double MinorRadius { get; set; }
        public double Angle { get; set; }
        public double ds21 { get; set; }
        public double ds22 { get; set; }
        public bool FullTorus { get; set; }
        public bool IsLemon { get; set; }
    }

    public class IFCNurbCurve
    {
        public int degree { get; set; }
        public Point3d StartPt { get; set; }
        public Point3d EndPt { get; set; }
        public List<Point3d> ControlPoints { get; set; } = new List<Point3d>();
        public List<double> uKnots { get; set; } = new List<double>();
        public List<double> weights { get; set; } = new List<double>();
    }

    public class IFCNurbSurface : IFCSurface
    {
        public int degreeInU { get; set; }
        public int degreeInV { get; set; }
        public int numControlPointsInU { get; set; }
        public int numControlPointsInV { get; set; }
        public List<Point3d> ControlPoints { get; set; } = new List<Point3d>();
        public List<double> uKnots { get; set; } = new List<double>();
        public List<double> vKnots { get; set; } = new List<double>();
        public List<double> weights { get; set; } = new List<double>();
        public List<IFCNurbCurve> nurbCurves { get; set; } = new List<IFCNurbCurve>();
        public List<CELine> lineCurves { get; set; } = new List<CELine>();
        public List<CEArc> arcleCurves { get; set; } = new List<CEArc>();
        public List<CECircle> circleCurves { get; set; } = new List<CECircle>();
        public List<CEEllipse> ellipsCurves { get; set; } = new List<CEEllipse>();
    }

    /// <summary>
    /// Each inner list is one facet; a tessellation becomes one faceted brep of its facets, and
    /// facets with fewer than three points are dropped.
    /// </summary>
    public class IFCTessellate : IFCSurface
    {
        public List<List<Point3d>> _AllPoints { get; set; } = new List<List<Point3d>>();
    }
}
