/*
 * A text record with an insertion point, a string and a rotation on top of CECurve. Point and Text
 * start null.
 */
using System;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.Models
{
    [Serializable]
    public class CEText : CECurve
    {
        public CEText() : base() { }
        public PointXYZ Point { get; set; }

        public string Text { get; set; }

        public double rotation { get; set; }

        public double height { get; set; }

    }
}
