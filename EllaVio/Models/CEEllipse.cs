/*
 * An ellipse record with center, major-axis and minor-axis points and two radii. Unlike the other
 * curve records, its points start at the origin rather than null.
 */
using System;

namespace EllaVio.Models
{
    [Serializable]
    public class CEEllipse : CECurve
    {
        public CEEllipse() : base() { }
        public PointXYZ Center { get; set; } = new PointXYZ();
        public PointXYZ MajorAxis { get; set; } = new PointXYZ();
        public PointXYZ MinorAxis { get; set; } = new PointXYZ();
        public double MajorRadius { get; set; }
        public double MinorRadius { get; set; }

    }
}
