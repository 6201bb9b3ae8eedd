/*
 * Small 3D point and vector type; each method returns a new XYZ or a number and leaves the fields
 * of the instance unchanged.
 */
using System;

namespace IFCout_AS.HelperClasses
{
    class XYZ
    {
        public double _x;
        public double _y;
        public double _z;
   
        public XYZ(double x, double y, double z)
        {
            this._x = x;
            this._y = y;
            this._z = z;
        }
        public XYZ Normalize()
        {
            double norm = Math.Sqrt(_x * _x + _y * _y + _z * _z);
            return new XYZ(_x / norm, _y / norm, _z / norm);
        }

        public XYZ Vector(XYZ pt)
        {
            // Points from this point to pt: going from (1,2,3) to (4,6,3) gives (3,4,0), whose
            // length from DistanceTo is 5 and whose Normalize result is (0.6,0.8,0).
            return new XYZ(pt._x - _x, pt._y - _y, pt._z - _z);
        }
        public double DistanceTo(XYZ pt)
        {
            double dX = _x - pt._x;
            double dY = _y - pt._y;
            double dZ = _z - pt._z;

            return System.Math.Sqrt(dX * dX + dY * dY + dZ * dZ);
        }
    }
}
