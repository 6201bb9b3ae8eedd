/*
 * Advance Steel part features for the export: a hole (centre, axis, depth and diameter) or a
 * contour feature such as a notch or weld fillet (its points, sizes and fillet type), and a
 * modeler body given by its vertices and faces or, with UsePolyFaces, by poly faces.
 */
using System.Collections.Generic;
using Autodesk.AdvanceSteel.Geometry;
using static Autodesk.AdvanceSteel.CADAccess.FilerObject;

namespace EllaVio.Models
{
    public class Feature
    {
        public bool IsHole { get; set; }
        public Point3d Center { get; set; }
        public Point3d HoleOrigin { get; set; }
        public Point3d StartPt { get; set; }
        public Point3d EndPt { get; set; }
        public Vector3d Normal { get; set; }
        public Vector3d PerpVector { get; set; }
        public double HoleDepthOrYDist { get; set; }
        public double HoleDimOrXDist { get; set; }
        public eFilletTypes type { get; set; }
        public string Tag1 { get; set; } = "";
        public List<Point3d> FeaturesPts { get; set; } = new List<Point3d>();
    }

    public class ModelBody
    {
        public bool UsePolyFaces { get; set; }
        public List<List<Autodesk.AutoCAD.Geometry.Point3d>> PolyFaces { get; set; } = new List<List<Autodesk.AutoCAD.Geometry.Point3d>>();
        public Point3d[] vertices { get; set; }
        public Autodesk.AdvanceSteel.Modeler.ModelerBody.FaceInfo[] faces { get; set; }
    }
}
