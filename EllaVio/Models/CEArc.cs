/*
 * An arc record given by three points, two angles and a stored radius on top of CECurve.
 * CalculatedRadius is a plain stored value; nothing here derives it from the points or checks that
 * they agree.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.Models
{
    [Serializable]
    public class CEArc : CECurve
    {
        public CEArc() : base() { }
        public PointXYZ Pt1 { get; set; }
        public PointXYZ Pt2 { get; set; }
        public PointXYZ Pt3 { get; set; }
        public double Angle1 { get; set; }
        public double Angle2 { get; set; }
        public double CalculatedRadius { get; set; }


    }
}
