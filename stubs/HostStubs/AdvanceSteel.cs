// Stand-in for the Advance Steel host's API (Autodesk.AdvanceSteel.*): the steel objects that the
// IFCout_AS plug-in reads, kept as plain objects with their properties, and the database manager
// that finds the object behind a drawing entity. Not the host's code.
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.CADLink.Database
{
    public struct ObjectId
    {
        public ObjectId(IntPtr oldIdPtr) { OldIdPtr = oldIdPtr; }
        public IntPtr OldIdPtr { get; }
        public static ObjectId kNull => default;
    }
}

namespace Autodesk.AdvanceSteel.CADAccess
{
    public class FilerObject
    {
        public enum eFilletTypes { kFilletStraight, kFilletConvex, kFilletConcav }
        public enum eObjectType { kUnknown }
        public enum eContourTypes { kUnknown }
        public string Handle { get; set; } = "";
    }

    public class FilerObjectId
    {
        public FilerObjectId(FilerObject filerObject) { FilerObject = filerObject; }
        public FilerObject FilerObject { get; }
    }

    /// <summary>Holds the steel object behind each drawing entity.</summary>
    public static class DatabaseManager
    {
        private static readonly Dictionary<IntPtr, FilerObject> _objects = new Dictionary<IntPtr, FilerObject>();

        public static void Add(CADLink.Database.ObjectId id, FilerObject filerObject) => _objects[id.OldIdPtr] = filerObject;

        public static FilerObjectId GetFilerObjectId(CADLink.Database.ObjectId id, bool includeErased) =>
            _objects.TryGetValue(id.OldIdPtr, out FilerObject o) ? new FilerObjectId(o) : null;

        public static FilerObject Open(FilerObjectId id) => id?.FilerObject;
    }
}

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public class ConstructionElement : CADAccess.FilerObject
    {
        public enum eApprovalStatus { kApprovalStatusNone, kApprovalStatusApproved, kApprovalStatusRejected }
    }

    public class AtomicElement : ConstructionElement { }

    public class MainAlias : AtomicElement { }
}

namespace Autodesk.AdvanceSteel.Modelling
{
    public class Beam : ConstructionTypes.MainAlias { }

    public class PlateBase : ConstructionTypes.MainAlias { }

    public class Plate : PlateBase { }

    public class Slab : PlateBase { }

    public class Wall : PlateBase { }

    public class SpecialPart : ConstructionTypes.MainAlias { }

    public class BoltPattern : ConstructionTypes.AtomicElement { }

    public class ScrewBoltPattern : BoltPattern { }

    public class AnchorPattern : BoltPattern { }

    public class FinitRectScrewBoltPattern : ScrewBoltPattern { }

    public class InfinitRectScrewBoltPattern : ScrewBoltPattern { }

    public class InfinitMidScrewBoltPattern : ScrewBoltPattern { }

    public class CircleScrewBoltPattern : ScrewBoltPattern { }

    public class WeldPoint : ConstructionTypes.ConstructionElement { }

    public class Grid : ConstructionTypes.ConstructionElement { }

    public class Grid1D : Grid { }

    public class PlateFeatWeldFillet : ConstructionTypes.ConstructionElement { }
}

namespace Autodesk.AdvanceSteel.Connection
{
    public class ConnectionHoleFeature : ConstructionTypes.ConstructionElement { }

    public class ConnectionHoleBeam : ConnectionHoleFeature { }
}

namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public class ProjectData { }

    public static class ProjectDataManager
    {
        public static ProjectData GetProjectData() => new ProjectData();
    }
}

namespace Autodesk.AdvanceSteel.Modeler
{
    public class ModelerBody
    {
        public class FaceInfo { }
    }
}

namespace Autodesk.AdvanceSteel.BuildingStructure
{
    public class WorkingPlane : ConstructionTypes.ConstructionElement { }

    public class LevelObject : ConstructionTypes.ConstructionElement { }
}

namespace Autodesk.AdvanceSteel.ConstructionHelper
{
    public class Camera : ConstructionTypes.ConstructionElement { }
}

namespace Autodesk.AdvanceSteel.Profiles
{
    public static class ProfileStaticValues { }
}

namespace Autodesk.AdvanceSteel.Geometry
{
    public struct Point3d { }

    public struct Vector3d { }

    public struct Matrix3d { }

    public class Curve3d { }

    public class Polyline3d : Curve3d { }
}
