// Stand-in for the plug-ins' native companion module EllaVioDBX.dll (EllaVioDBX.ExplodedSolids),
// which explodes the host's solids into records through the host's geometry kernel. Not the
// module's code. It reads the stand-in drawing's solids (boxes and frustums): a box gives one PLANE
// record a face ("x,y,z" corners), a frustum of equal radii one CYLINDER record (base point, the two
// offsets along the axis, radius, axis direction, void flag); all in world coordinates and drawing
// units, with invariant culture. Other entities and unequal frustums give no records.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EllaVioDBX.ExplodedSolids
{
    public class MgExplodedSolids : IDisposable
    {
        private static readonly int[][] BoxFaces =
        {
            new[] { 0, 3, 2, 1 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 },
            new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 },
        };

        private readonly List<List<StringCollection>> _solids = new List<List<StringCollection>>();

        public bool IsDocumentLocked { get; private set; }
        public void LockDocument() => IsDocumentLocked = true;
        public void UnlockDocument() => IsDocumentLocked = false;

        public void ExplodeSolid(ObjectId id, double unitMultiplier, string className, int maxFaces, double minArea,
            ref StringCollection entNames, bool exportMesh, bool createBrep, ref int cylinderState, bool explodeBlock,
            bool isBlock, Vector3d translation, ref StringCollection records, bool combine)
        {
            _solids.Clear();
            if (!(id.GetObject(OpenMode.ForRead) is Solid3d solid))
                return;
            List<StringCollection> solidRecords = Explode(solid, maxFaces);
            if (solidRecords.Count == 0)
                return;
            entNames.Add(className);
            _solids.Add(solidRecords);
        }

        public void ExplodeSolid(ObjectId id, double unitMultiplier, string className, int maxFaces, double minArea,
            ref StringCollection entNames, bool exportMesh, bool createBrep, int cylinderState, bool explodeBlock,
            bool isBlock, Vector3d translation, ref StringCollection records, bool combine, int solidIndex,
            double insulationDiameter, ref List<int> indices)
        {
            ExplodeSolid(id, unitMultiplier, className, maxFaces, minArea, ref entNames, exportMesh, createBrep,
                ref cylinderState, explodeBlock, isBlock, translation, ref records, combine);
        }

        /// <summary>One record list for each solid of the last ExplodeSolid.</summary>
        public void ConvertFromMgdClass5(ref List<List<StringCollection>> solids)
        {
            solids = new List<List<StringCollection>>(_solids);
        }

        public void Dispose() => UnlockDocument();

        private static List<StringCollection> Explode(Solid3d solid, int maxFaces)
        {
            List<StringCollection> records = new List<StringCollection>();
            if (solid.IsBox && maxFaces >= BoxFaces.Length)
            {
                double x = solid.Lengths[0] / 2, y = solid.Lengths[1] / 2, z = solid.Lengths[2] / 2;
                Point3d[] corners =
                {
                    new Point3d(-x, -y, -z), new Point3d(x, -y, -z), new Point3d(x, y, -z), new Point3d(-x, y, -z),
                    new Point3d(-x, -y, z), new Point3d(x, -y, z), new Point3d(x, y, z), new Point3d(-x, y, z),
                };
                foreach (int[] face in BoxFaces)
                {
                    StringCollection plane = new StringCollection { "PLANE" };
                    plane.AddRange(face.Select(i => Text(corners[i].TransformBy(solid.Transform))).ToArray());
                    records.Add(plane);
                }
            }
            else if (!solid.IsBox && solid.Lengths.Length == 1 && solid.BottomRadius == solid.TopRadius)
            {
                double height = solid.Lengths[0];
                Point3d bottom = new Point3d(0, 0, -height / 2).TransformBy(solid.Transform);
                Vector3d axis = Vector3d.ZAxis.TransformBy(solid.Transform);
                records.Add(new StringCollection
                {
                    "CYLINDER", Text(bottom), Text(0.0), Text(height * axis.Length),
                    Text(solid.BottomRadius * axis.Length), Text(axis.GetNormal()), "0",
                });
            }
            return records;
        }

        private static string Text(double d) => d.ToString(CultureInfo.InvariantCulture);
        private static string Text(Point3d p) => Text(p.X) + "," + Text(p.Y) + "," + Text(p.Z);
        private static string Text(Vector3d v) => Text(v.X) + "," + Text(v.Y) + "," + Text(v.Z);
    }
}
