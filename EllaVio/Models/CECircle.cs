/*
 * A circle record adding a center point and radius to CECurve. Center starts null.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace EllaVio.Models
{
    [Serializable]
    public class CECircle : CECurve
    {
        public CECircle() : base() { }
        public PointXYZ Center { get; set; }
        public double Radius { get; set; }
    }
}
