/*
 * Choice sets for reading drawing entities and writing them out: entity kinds, extrusion and
 * insertion modes, target units and format releases, planes, stick-frame members, materials and
 * section shapes. Each is a plain enum with no behavior, so any stored or serialized integer
 * depends on member order.
 */
using System.Windows;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace EllaVio.HelperClasses {
    public enum CEExtrudeType {
        Extrude = 0,
        Revlove
    }
    public enum CEType {
        /// <summary>
        /// None comes before StickFrame, so None is 11 and not the largest value; a range check
        /// that stops at None would leave StickFrame out.
        /// </summary>
        Line = 0, Arc, Circle, Text, Ellipse, Polyline, Family, Grid, PropertyLine, Level, CustomFamily, None, StickFrame
    }
    public enum ConnectionMode {
        Auto = 0, Manual, Insert
    }
    public enum ExtrudeType {
        Extrude = 0,Sweep, Revolve, Loft
    }
    public enum IFCUnits{
        Metre = 0,
        Centimetre, 
        Millimetre,
        Foot,
        Inch
    }
    public enum InsertionOption {
        Door = 0, FrameColumn, Footing, FrameBeamSystem, FrameBeam, FrameWall, Column
    }
    public enum PlaneType {
        XY, XZ, YZ
    }
    public enum ReleaseVersion {
        /// <summary>
        /// Values do not follow release order: IFC2x2 is 2, after IFC4 at 1, so comparing these
        /// numerically does not rank releases.
        /// </summary>
        IFC2x3 = 0,
        IFC4,
        IFC2x2
    }
    public enum StickFrameMemberLineType{
        sflLine,
        sflArc
    }
    public enum StickFrameMemberType {
        sfColumn,
        sfBeam,
        sfBrace,
        sfWall,
        sfFooting,
        sfPile
    }
    public enum StructuralMaterialType{
        Undefined = 0,
        Steel,
        Concrete,
        Wood,
        Other,
        PrecastConcrete,
        Generic,
        Aluminum
    }
    public enum StructuralSectionShape{
        /// <summary>
        /// Invalid is 0 and so is the value of an unset field of this type.
        /// </summary>
        Invalid,
        NotDefined,
        RectangleParameterized,
        PipeStandard,
        IParallelFlange,
        ISlopedFlange,
        IWideFlange,
        CParallelFlange,
        CSlopedFlange,
        LAngle,
        RectangularBar,
        RoundBar,
        RectangleHSS,
        RoundHSS,
        IWelded,
        ISplitParallelFlange,
        ISplitSlopedFlange,
        StructuralTees,
        CProfile,
        CProfileWithLips,
        CProfileWithFold,
        LProfile,
        LProfileWithLips,
        ZProfile,
        ZProfileWithLips,
        SigmaProfile,
        SigmaProfileWithLips,
        SigmaProfileWithFold,
        UserDefined,
        ConcreteRectangle,
        ConcreteRectangleCut,
        ConcreteT,
        ConcreteCross,
        ConcreteRound
    }
    public enum BuiltInCategory {
        OST_Columns
    }
    public enum ExportedPropertyMode {
        Component,
        Standard,
        Tabbed
    }
}
