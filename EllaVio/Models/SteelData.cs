/*
 * A steel member record with a section name, start and end points, a long id, a file path, a
 * material code and standard, and three axis vectors. Its reference-typed members start null, and
 * EID starts at 0.
 */
using System;

namespace EllaVio.Models
{
    [Serializable]
    public class SteelData : CECurve
    {
        public string Name { get; set; }
        public PointXYZ StartPt { get; set; }
        public PointXYZ EndPt { get; set; }
        public long EID { get; set; }
        public string FullPath { get; set; }
        public string Materialcode { get; set; }
        public string MaterialStandard { get; set; }
        public VectorXYZ XAxis { get; set; }
        public VectorXYZ YAxis { get; set; }
        public VectorXYZ ZAxis { get; set; }
        public SteelData() : base() { }

    }
}
