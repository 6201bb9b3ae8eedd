/*
 * A grid line record with start and end points and a Bubble string on top of CECurve. Points and
 * Bubble start null.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.Models
{
    [Serializable]
    public class CEGrid : CECurve
    {
        public CEGrid() : base() { }
        public PointXYZ StartPt { get; set; }
        public PointXYZ EndPt { get; set; }
        public string Bubble { get; set; }
    }
}
