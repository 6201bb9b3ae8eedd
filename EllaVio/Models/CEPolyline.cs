/*
 * A polyline record kept as separate lists of arc and line pieces. The constructor creates both
 * lists empty, and the order of pieces between the two lists is not recorded.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace EllaVio.Models
{
    [Serializable]
    public class CEPolyline : CECurve
    {
        public CEPolyline() : base() 
        {
            Arcs = new List<CEArc>();
            Lines = new List<CELine> ();
        }
        public List<CEArc> Arcs { get; set; }
        public List<CELine> Lines { get; set; }


    }
}
