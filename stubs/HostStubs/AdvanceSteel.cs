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
        public IntPtr AsOldId() => OldIdPtr;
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
        public string Layer { get; set; } = "0";
        public string Handle { get; set; } = "";
        public long UniqueId { get; set; }
        public long GetUniqueId() => UniqueId;
    }

    /// <summary>Holds the steel object behind each drawing entity.</summary>
    public static class DatabaseManager
    {
        private static readonly Dictionary<IntPtr, FilerObject> _objects = new Dictionary<IntPtr, FilerObject>();

        public static void Add(CADLink.Database.ObjectId id, FilerObject filerObject) => _objects[id.OldIdPtr] = filerObject;

        public static CADLink.Database.ObjectId GetFilerObjectId(CADLink.Database.ObjectId id, bool includeErased) =>
            _objects.ContainsKey(id.OldIdPtr) ? id : CADLink.Database.ObjectId.kNull;

        public static FilerObject Open(CADLink.Database.ObjectId id) => _objects.TryGetValue(id.OldIdPtr, out FilerObject o) ? o : null;
    }
}

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public class ConstructionElement : CADAccess.FilerObject
    {
        public enum eApprovalStatus { kApprovalStatusNone, kApprovalStatusApproved, kApprovalStatusRejected }
        public string Assembly { get; set; } = "";
        public string MainPartPrefix { get; set; } = "";
        public string MainPartNumber { get; set; } = "";
        public string Role { get; set; } = "";
        public string PureRole { get; set; } = "";
        public string RoleDescription { get; set; } = "";
        public string Material { get; set; } = "";
        public string Coating { get; set; } = "";
        public string CoatingDescription { get; set; } = "";
        public string Name { get; set; } = "";
        public string GetName(out int translated) { translated = 0; return Name; }
    }

    public class AtomicElement : ConstructionElement
    {
        public Modeler.ModelerBody Body { get; set; } = new Modeler.ModelerBody();
        public Modeler.ModelerBody GetModelerBody() => Body;
        public Geometry.Point3d CenterPoint { get; set; }
        public string Denotation { get; set; } = "";
        public string ItemNumber { get; set; } = "";
        public string Note { get; set; } = "";
        public string MaterialDescription { get; set; } = "";
        public string SinglePartPrefix { get; set; } = "";
        public string SinglePartNumber { get; set; } = "";
        public string PreliminaryPartPrefix { get; set; } = "";
        public string PreliminaryPartNumber { get; set; } = "";
        public string PreliminaryPartPositionNumber { get; set; } = "";
        public string DSTVName { get; set; } = "";
        public int ExplicitQuantity { get; set; } = 1;
        public int NumberOfHoles { get; set; }
        public int StructuralMember { get; set; }
        public double SpecificGravity { get; set; }
        public double UnwindStartFactor { get; set; }
        public double Volume { get; set; }
        public bool AssemblyUsedForNumbering { get; set; }
        public bool CoatingUsedForNumbering { get; set; }
        public bool DennotationUsedForNumbering { get; set; }
        public bool HolesUsedForNumbering { get; set; }
        public bool ItemNumberUsedForNumbering { get; set; }
        public bool MainPartUsedForCollisionCheck { get; set; }
        public bool MainPartUsedForNumbering { get; set; }
        public bool MainPartUsedForBOM { get; set; }
        public bool MaterialUsedForNumbering { get; set; }
        public bool NoteUsedForNumbering { get; set; }
        public bool RoleUsedForNumbering { get; set; }
        public bool SinglePartUsedForBOM { get; set; }
        public bool SinglePartUsedForCollisionCheck { get; set; }
        public bool SinglePartUsedForNumbering { get; set; }
        public List<string> UserAttributes { get; } = new List<string>();
        public List<CADLink.Database.ObjectId> Features { get; } = new List<CADLink.Database.ObjectId>();
        public List<CADLink.Database.ObjectId> AcisBodies { get; } = new List<CADLink.Database.ObjectId>();
        public string GetDSTVName(out int translated) { translated = 0; return DSTVName; }
        public IEnumerable<CADLink.Database.ObjectId> GetFeatures(bool includeConnectionFeatures) => Features;
        public string GetUserAttribute(int index) => index < UserAttributes.Count ? UserAttributes[index] : "";
        /// <summary>
        /// Returns whatever was put in AcisBodies and creates nothing, unlike the host, which
        /// builds new ACIS solids from the part.
        /// </summary>
        public IEnumerable<CADLink.Database.ObjectId> CreateACIS() => AcisBodies;
    }

    public class MainAlias : AtomicElement
    {
        public eApprovalStatus ApprovalStatus { get; set; }
        public string ApprovalStatusCode { get; set; } = "";
        public string ApprovalComment { get; set; } = "";
        public string LoadNumber { get; set; } = "";
        public string Carrier { get; set; } = "";
        public string ShippedDate { get; set; } = "";
        public string DeliveryDate { get; set; } = "";
        public int GalvanizingConstructionClass { get; set; }
        public int GalvanizingDetailClass { get; set; }
        public int GalvanizingConfidence { get; set; }
        public string FabricationStation { get; set; } = "";
        public string Supplier { get; set; } = "";
        public string PONumber { get; set; } = "";
        public string RequisitionNumber { get; set; } = "";
        public string HeatNumber { get; set; } = "";
    }

    public class FeatureObject : ConstructionElement { }
}

namespace Autodesk.AdvanceSteel.Modelling
{
    public class ProfileType
    {
        public string SectionName { get; set; } = "";
        public string SectionClass { get; set; } = "";
        /// <summary>
        /// GetStaticValues hands back an empty values object here, and the other Get calls before
        /// GetSectionClass do nothing, whereas the host fills these from the section's table data.
        /// </summary>
        public void GetStaticValues(out Profiles.ProfileStaticValues values) { values = new Profiles.ProfileStaticValues(); }
        public void GetStructuralData() { }
        public void GetDSTVValues() { }
        public void GetSectionShape() { }
        public void GetParameters() { }
        public void GetSectionClass(out string section, out string classType) { section = SectionName; classType = SectionClass; }
    }

    public class Beam : ConstructionTypes.MainAlias
    {
        public string ProfSectionName { get; set; } = "";
        public string Runname { get; set; } = "";
        public double SysLength { get; set; }
        public double ShrinkValue { get; set; }
        public double PaintArea { get; set; }
        public double Weight { get; set; }
        public Geometry.Point3d StartPoint { get; set; }
        public Geometry.Point3d EndPoint { get; set; }
        public ProfileType ProfileType { get; } = new ProfileType();
        public double GetLength() => (EndPoint - StartPoint).GetLength();
        public double GetPaintArea() => PaintArea;
        public double GetStandardWeight() => Weight;
        /// <summary>
        /// Derived here as Weight over the start-to-end distance, so points 5000 apart with Weight
        /// 500 give 0.1, and coincident points give 0. The host reads this value from the profile's
        /// data, not from the part's weight.
        /// </summary>
        public double GetWeightPerMeter() => GetLength() > 0 ? Weight / GetLength() : 0;
        public Geometry.Point3d GetPointAtStart() => StartPoint;
        public Geometry.Point3d GetPointAtEnd() => EndPoint;
        public ProfileType GetProfType() => ProfileType;
    }

    public class PlateBase : ConstructionTypes.MainAlias
    {
        public long ASId { get; set; }
        public double Length { get; set; }
        public double Width { get; set; }
        public double Radius { get; set; }
        public double Thickness { get; set; }
        public double PaintArea { get; set; }
        public double Weight { get; set; }
        /// <summary>
        /// A Radius above 0 is taken as a circle (Radius 100 gives about 628.3) and anything else
        /// as a Length by Width rectangle (400 by 200 gives 1200). The host measures the plate's
        /// actual contour, which may be any polygon.
        /// </summary>
        public double GetCircumference() => Radius > 0 ? 2 * Math.PI * Radius : 2 * (Length + Width);
        public double GetPaintArea() => PaintArea;
        public double GetStandardWeight() => Weight;
        public double GetWeight() => Weight;
    }

    public class Plate : PlateBase { }

    public class Slab : PlateBase { }

    public class Wall : PlateBase
    {
        public double Height { get; set; }
    }

    public class SpecialPart : ConstructionTypes.MainAlias
    {
        public double Weight { get; set; }
    }

    public class BoltPattern : ConstructionTypes.AtomicElement
    {
        public string BoltAssembly { get; set; } = "";
        public string AssemblyLocation { get; set; } = "";
        public string Standard { get; set; } = "";
        public double ScrewDiameter { get; set; }
        public double ScrewLength { get; set; }
        public double BindingLength { get; set; }
        public double BindingLengthAddition { get; set; }
        public double HoleTolerance { get; set; }
    }

    public class ScrewBoltPattern : BoltPattern { }

    public class FinitRectScrewBoltPattern : ScrewBoltPattern { }

    public class InfinitRectScrewBoltPattern : ScrewBoltPattern { }

    public class InfinitMidScrewBoltPattern : ScrewBoltPattern { }

    public class CircleScrewBoltPattern : ScrewBoltPattern { }

    public class AnchorPattern : BoltPattern
    {
        public string AnchorPartName { get; set; } = "";
        public string AnchorType { get; set; } = "";
        public double AnchorUnfoldedLength { get; set; }
        public double Length { get; set; }
        public double Height { get; set; }
        public double Radius { get; set; }
        public double ThreadLength { get; set; }
        public double MaxTopDiameter { get; set; }
        public double MaxBottomDiameter { get; set; }
        public double Dx { get; set; }
        public double Dy { get; set; }
        public double Wx { get; set; }
        public double Wy { get; set; }
        public int Nx { get; set; }
        public int Ny { get; set; }
        public int NumberOfScrews => Nx * Ny;
        public double Weight { get; set; }
        public Geometry.Polyline3d[] AnchorAxis { get; set; } = new Geometry.Polyline3d[0];
        public double GetWeight() => Weight;
        public void GetAnchorAxis(out Geometry.Polyline3d[] axis) { axis = AnchorAxis; }
    }

    public class WeldPattern : ConstructionTypes.AtomicElement
    {
        public enum eSeamPosition { kMain, kOpposite }
    }

    public class WeldPoint : WeldPattern
    {
        public string Prefix { get; set; } = "";
        public string AdditionalData { get; set; } = "";
        public string MainWeldText { get; set; } = "";
        public string DoubleWeldText { get; set; } = "";
        public double MainEffectiveThroat { get; set; }
        public double DoubleEffectiveThroat { get; set; }
        public double MainPreparationDepth { get; set; }
        public double DoublePreparationDepth { get; set; }
        public double MainRootOpening { get; set; }
        public double DoubleRootOpening { get; set; }
        public double Length { get; set; }
        public double Pitch { get; set; }
        public double SeamDistance { get; set; }
        public double SingleSeamLength { get; set; }
        public double Thickness { get; set; }
        public Geometry.Point3d CenterPoint { get; set; }
        public Dictionary<eSeamPosition, string> WeldTypes { get; } = new Dictionary<eSeamPosition, string>();
        public Dictionary<eSeamPosition, string> FaceShapes { get; } = new Dictionary<eSeamPosition, string>();
        public Geometry.Point3d GetCenterPoint() => CenterPoint;
        public string GetWeldType(eSeamPosition position) => WeldTypes.TryGetValue(position, out string s) ? s : "";
        public string GetFaceShape(eSeamPosition position) => FaceShapes.TryGetValue(position, out string s) ? s : "";
    }

    public class GridElement
    {
        public enum eLocation { eLocation_Left, eLocation_Right }
        public Geometry.Curve3d Curve { get; set; }
        public Dictionary<eLocation, string> Texts { get; } = new Dictionary<eLocation, string>();
        public void GetCurve(ref Geometry.Curve3d curve, Geometry.Matrix3d cs) { curve = Curve; }
        public string GetTextAt(eLocation location) => Texts.TryGetValue(location, out string s) ? s : "";
    }

    public class Grid : ConstructionTypes.ConstructionElement
    {
        public Geometry.Point3d CenterPoint { get; set; }
        public Geometry.Matrix3d CS { get; set; } = Geometry.Matrix3d.Identity;
        public double[] AxisFrame { get; set; } = new double[0];
        public double Level { get; set; }
        public GridElement[] Elements { get; set; } = new GridElement[0];
        public double GetLevel() => Level;
        public void GetAllElements(out GridElement[] elements) { elements = Elements; }
    }

    public class Grid1D : Grid { }

    public class FootingIsolated : PlateBase { }

    public class PlateContourNotch : ConstructionTypes.FeatureObject { }

    public class PlateFeatShortening : ConstructionTypes.FeatureObject { }

    public class PlateFeatVertFillet : ConstructionTypes.FeatureObject { }

    public class BeamShortening : ConstructionTypes.FeatureObject { }

    public class BeamMultiContourNotch : ConstructionTypes.FeatureObject { }

    public class ConnectionHoleBeam : Connection.ConnectionHoleFeature { }

    public class ConnectionHolePlate : Connection.ConnectionHoleFeature { }

    public class PlateFoldRelation : ConstructionTypes.ConstructionElement { }

    public class CompoundConstructionObject : ConstructionTypes.ConstructionElement { }

    public class UserAutoConstructionObject : ConstructionTypes.ConstructionElement { }

    public class UserDefinedPoint : ConstructionTypes.ConstructionElement { }

    public class ModelViewObject : ConstructionTypes.ConstructionElement { }

    public class AreaObject : ConstructionTypes.ConstructionElement { }

    public class Camera : ConstructionHelper.Camera { }

    public class PlateFeatWeldFillet : ConstructionTypes.FeatureObject
    {
        public Geometry.Polyline3d ContextPolygon { get; set; } = new Geometry.Polyline3d();
        public double DistanceOnX { get; set; }
        public double DistanceOnY { get; set; }
        public CADAccess.FilerObject.eFilletTypes FilletType { get; set; }
    }
}

namespace Autodesk.AdvanceSteel.Connection
{
    public class HoleDefinition
    {
        public string Name { get; set; } = "";
        public double Diameter { get; set; }
    }

    public class ConnectionHoleFeature : ConstructionTypes.ConstructionElement
    {
        public double Depth { get; set; }
        public HoleDefinition Hole { get; } = new HoleDefinition();
        public Geometry.Point3d CenterPoint { get; set; }
        public Geometry.Vector3d TopDirection { get; set; } = Geometry.Vector3d.kZAxis;
        public Geometry.Point3d[] DefinitionPoints { get; set; } = new Geometry.Point3d[0];
        public Geometry.Point3d[] ElementOrigins { get; set; } = new Geometry.Point3d[0];
        public Geometry.Point3d GetCenterPoint() => CenterPoint;
        public Geometry.Point3d GetPatternCenter() => CenterPoint;
        public Geometry.Vector3d GetTopDirection() => TopDirection;
        public void GetDefinitionPoints(ref Geometry.Point3d[] points) { points = DefinitionPoints; }
        public void GetElementOrigins(out Geometry.Point3d[] origins) { origins = ElementOrigins; }
    }

}

namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public class Document { }

    public static class DocumentManager
    {
        public static bool IsCurrentDocumentLocked { get; private set; }
        /// <summary>
        /// Only the flag changes and no drawing is actually locked, whereas the host locks the
        /// current document.
        /// </summary>
        public static void LockCurrentDocument() => IsCurrentDocumentLocked = true;
        public static void UnlockCurrentDocument() => IsCurrentDocumentLocked = false;
        /// <summary>
        /// Each call gives a new, empty Document, so two calls never return the same object. The
        /// host returns the document that is open.
        /// </summary>
        public static Document GetCurrentDocument() => new Document();
    }

    public class ProjectData
    {
        public enum eID { ID_ProjectData_FileName_Body, ID_ProjectData_BuildToPartID_ProjectName }
        public Dictionary<eID, string> Data { get; } = new Dictionary<eID, string>();
        public string GetData(eID id) => Data.TryGetValue(id, out string s) ? s : "";
    }

    public static class ProjectDataManager
    {
        public static ProjectData Current { get; set; } = new ProjectData();
        public static ProjectData GetProjectData() => Current;
    }
}

namespace Autodesk.AdvanceSteel.Modeler
{
    public class ModelerBody
    {
        public Geometry.Point3d[] Vertices { get; set; } = new Geometry.Point3d[0];
        public FaceInfo[] Faces { get; set; } = new FaceInfo[0];

        public class FaceInfo
        {
            public int[] OuterContour { get; set; } = new int[0];
            public int[][] InnerContours { get; set; } = new int[0][];
        }
    }
}

namespace Autodesk.AdvanceSteel.BuildingStructure
{
    public class WorkingPlane : ConstructionTypes.ConstructionElement { }

    public class BuildingStructureManager
    {
        public static BuildingStructureManager getBuildingStructureManager() => new BuildingStructureManager();
    }

    public class LevelObject : ConstructionTypes.ConstructionElement { }
}

namespace Autodesk.AdvanceSteel.ConstructionHelper
{
    public class Camera : ConstructionTypes.ConstructionElement { }
}

namespace Autodesk.AdvanceSteel.Profiles
{
    public class ProfileStaticValues { }
}

namespace Autodesk.AdvanceSteel.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public double x { get; }
        public double y { get; }
        public double z { get; }
        public Point3d TransformBy(Matrix3d m) => m.Apply(this);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.x + v.x, p.y + v.y, p.z + v.z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.x - v.x, p.y - v.y, p.z - v.z);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public double x { get; }
        public double y { get; }
        public double z { get; }
        public static Vector3d kXAxis => new Vector3d(1, 0, 0);
        public static Vector3d kZAxis => new Vector3d(0, 0, 1);
        public double GetLength() => Math.Sqrt(x * x + y * y + z * z);
        public Vector3d GetNormal() => GetLength() == 0 ? this : this * (1 / GetLength());
        public Vector3d Negate() => this * -1;
        public bool IsParallelTo(Vector3d v)
        {
            Vector3d c = new Vector3d(y * v.z - z * v.y, z * v.x - x * v.z, x * v.y - y * v.x);
            return c.GetLength() <= 1e-10 * GetLength() * v.GetLength();
        }
        public static Vector3d operator *(Vector3d v, double d) => new Vector3d(v.x * d, v.y * d, v.z * d);
    }

    /// <summary>A 4 x 4 transform, row-major.</summary>
    public struct Matrix3d
    {
        private double[] _m;
        private double[] M => _m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        public Matrix3d(double[] m) { _m = m; }
        public static Matrix3d Identity => new Matrix3d(null);
        internal Point3d Apply(Point3d p) => new Point3d(
            M[0] * p.x + M[1] * p.y + M[2] * p.z + M[3],
            M[4] * p.x + M[5] * p.y + M[6] * p.z + M[7],
            M[8] * p.x + M[9] * p.y + M[10] * p.z + M[11]);
        public Vector3d GetTranslation() => new Vector3d(M[3], M[7], M[11]);
        public void GetCoordSystem(out Point3d origin, out Vector3d xAxis, out Vector3d yAxis, out Vector3d zAxis)
        {
            origin = new Point3d(M[3], M[7], M[11]);
            xAxis = new Vector3d(M[0], M[4], M[8]);
            yAxis = new Vector3d(M[1], M[5], M[9]);
            zAxis = new Vector3d(M[2], M[6], M[10]);
        }
    }

    public class Curve3d
    {
        public Point3d[] Points { get; set; } = new Point3d[0];
        public Polyline3d GetPolyline3d() => new Polyline3d() { Vertices = Points };
    }

    public class Polyline3d : Curve3d
    {
        public Point3d[] Vertices { get; set; } = new Point3d[0];
        public int VertexCount => Vertices.Length;
    }
}
