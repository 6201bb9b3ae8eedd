/*
 * Lets hash-based collections treat AutoCAD points as equal when every coordinate differs by less
 * than a tolerance. Equals does the tolerance test, and GetHashCode hashes the coordinates rounded
 * to a multiple of that tolerance.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.HelperClasses
{
    public class Point3dComparer : IEqualityComparer<Point3d>
    {
        private readonly double _epsilon;

        public Point3dComparer(double epsilon = 1e-6)
        {
            _epsilon = epsilon;
        }

        public bool Equals(Point3d p1, Point3d p2)
        {
            // The comparison is strict, so a difference of exactly epsilon counts as different.
            return Math.Abs(p1.X - p2.X) < _epsilon &&
                   Math.Abs(p1.Y - p2.Y) < _epsilon &&
                   Math.Abs(p1.Z - p2.Z) < _epsilon;
        }

        public int GetHashCode(Point3d p)
        {
            unchecked
            {
                int hash = 17;
                // Round to epsilon before hashing to ensure nearby points have same hash
                hash = hash * 31 + RoundToEpsilon(p.X).GetHashCode();
                hash = hash * 31 + RoundToEpsilon(p.Y).GetHashCode();
                hash = hash * 31 + RoundToEpsilon(p.Z).GetHashCode();
                return hash;
            }
        }

        private double RoundToEpsilon(double value)
        {
            // Example with 1e-6: 2.3e-6 becomes round(2.3) * 1e-6 = 2e-6. Math.Round rounds a .5
            // midpoint to the even neighbor.
            return Math.Round(value / _epsilon) * _epsilon;
        }
    }
}
