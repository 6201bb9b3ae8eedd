// Stand-in for the plug-ins' native companion module EllaVioDBX.dll (EllaVioDBX.ExplodedSolids),
// which explodes the host's solids into records of planes, cylinders, curves and meshes through
// the host's geometry kernel. There is no kernel here: a solid explodes into no records. Not the
// module's code.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EllaVioDBX.ExplodedSolids
{
    public class MgExplodedSolids : IDisposable
    {
        private readonly List<List<StringCollection>> _solids = new List<List<StringCollection>>();

        public bool IsDocumentLocked { get; private set; }
        public void LockDocument() => IsDocumentLocked = true;
        public void UnlockDocument() => IsDocumentLocked = false;

        public void ExplodeSolid(ObjectId id, double unitMultiplier, string className, int maxFaces, double minArea,
            ref StringCollection entNames, bool exportMesh, bool createBrep, ref int cylinderState, bool explodeBlock,
            bool isBlock, Vector3d translation, ref StringCollection records, bool combine)
        {
            _solids.Clear();
        }

        public void ExplodeSolid(ObjectId id, double unitMultiplier, string className, int maxFaces, double minArea,
            ref StringCollection entNames, bool exportMesh, bool createBrep, int cylinderState, bool explodeBlock,
            bool isBlock, Vector3d translation, ref StringCollection records, bool combine, int solidIndex,
            double insulationDiameter, ref List<int> indices)
        {
            _solids.Clear();
        }

        public void ConvertFromMgdClass5(ref List<List<StringCollection>> solids)
        {
            solids = new List<List<StringCollection>>(_solids);
        }

        public void Dispose() => UnlockDocument();
    }
}
