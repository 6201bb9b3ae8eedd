/*
 * Removes near-duplicate points and keeps the order of first appearance, treating points that fall
 * in the same epsilon grid cell as one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

using Autodesk.AutoCAD.ApplicationServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcRx = Autodesk.AutoCAD.Runtime;

using System.Windows.Media.Media3D;
using EllaVio.Models;

using AcWind = Autodesk.AutoCAD.Windows;



namespace EllaVio.HelperClasses
{
    public class Point3dCleaner
    {
        /// <summary>
        /// Each point is keyed by the floor of each coordinate divided by epsilon and is kept only
        /// if its key is new. Example with 0.001: (0,0,0), (0.0004,0,0) and (0.002,0,0) give keys
        /// (0,0,0), (0,0,0) and (2,0,0), so the first and third are returned; -0.0004 would key to
        /// -1 and be kept.
        /// </summary>
        public static List<Point3d> RemoveRedundant(List<Point3d> points, double epsilon = 0.001)
        {
            var cleanPoints = new Dictionary<(long x, long y, long z), Point3d>();
            var orderedList = new List<Point3d>();

            foreach (Point3d p3d in points)
            {
                long x = (long)Math.Floor(p3d.X / epsilon);
                long y = (long)Math.Floor(p3d.Y / epsilon);
                long z = (long)Math.Floor(p3d.Z / epsilon);

                var key = (x, y, z);

                if (!cleanPoints.ContainsKey(key))
                {
                    cleanPoints.Add(key, p3d);
                    orderedList.Add(p3d);
                }
            }
            return orderedList;
        }

    }
}
