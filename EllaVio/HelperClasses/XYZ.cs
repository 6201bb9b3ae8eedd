/*
 * Simple mutable 3D value with public coordinates that gives a unit vector, a difference vector
 * and a straight-line distance.
 */
using System;

namespace EllaVio.HelperClasses
{
    internal class XYZ
    {
        public double _x;
        public double _y;
        public double _z;

        public XYZ(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Divides each component by the Euclidean length; a zero-length value gives NaN
        /// components, since 0/0 is NaN for doubles.
        /// </summary>
        public XYZ Normalize()
        {
            double length = Math.Sqrt(_x * _x + _y * _y + _z * _z);
            return new XYZ(_x / length, _y / length, _z / length);
        }

        /// <summary>
        /// The result points from this value to pt, that is pt minus this.
        /// </summary>
        public XYZ Vector(XYZ pt)
        {
            return new XYZ(pt._x - _x, pt._y - _y, pt._z - _z);
        }

        public double DistanceTo(XYZ pt)
        {
            double dx = _x - pt._x;
            double dy = _y - pt._y;
            double dz = _z - pt._z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
