/*
 * Lets hash-based collections treat AutoCAD points as equal when every coordinate differs by less
 * than a tolerance. Equals does the tolerance test, and GetHashCode gives every point the same
 * hash, since points within the tolerance can lie on either side of any rounding step.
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
            // Equal points must hash alike, so Equals alone tells points apart.
            return 17;
        }
    }
}
