/*
 * A plain x, y, z triple used for vectors. The parameterless constructor leaves all three at 0,
 * and the other stores the given values as they are, with no normalization.
 */
using System;

namespace EllaVio.Models
{
    // Define the VectorXYZ class
    [Serializable]
    public class VectorXYZ
    {
        public VectorXYZ() { }

        public VectorXYZ(double _x, double _y, double _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }
    }
}
