/*
 * A straight segment record that adds start and end points to CECurve. Both points start null
 * until assigned.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.Models
{
    [Serializable]
    public class CELine : CECurve
    {
        public CELine() : base() { }
        public PointXYZ StartPt { get; set; }
        public PointXYZ EndPt { get; set; }
     }
}
