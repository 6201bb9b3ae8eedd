/*
 * A serializable x, y, z point, zero by default, that can measure the straight-line distance to
 * another point by turning both into AutoCAD Point3d values.
 */
using System;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.Models
{
    [Serializable]
    public class PointXYZ
    {
        public PointXYZ()
        {
            this.x = 0;
            this.y = 0;
            this.z = 0;
        }
        public PointXYZ(double _x, double _y, double _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        /// <summary>
        /// The distance is Euclidean and gives the same result in either direction: (0,0,0) to
        /// (3,4,0) gives 5. A null argument throws when p.x is read.
        /// </summary>
        public double DistanceTo(PointXYZ p)
        {
            Point3d point3Dp = new Point3d(p.x, p.y, p.z);
            Point3d point3DThis = new Point3d(this.x, this.y, this.z);
            return point3Dp.DistanceTo(point3DThis);
        }
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }
        }

}
