/*
 * Describes entries of a steel section table and groups them by section family. SteelShape carries
 * one section's name and key, two type enums, and its dimensions and section properties as
 * doubles. SteelShapeGroup holds a unit-system string, a code that defaults to AISC, and one list
 * per family, each created empty so entries can be added at once. Nothing here converts or checks
 * values; they are held as given, with UnitSystem recorded beside them as plain text.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EllaVio.Models
{
    /// <summary>
    /// String members default to empty, numeric members to 0, and the two enum properties to their
    /// default value until assigned.
    /// </summary>
    public class SteelShape
    {
        public string RevitRFAFilePath { get; set; } ="";
        public string ShapeName { get; set; } = "";
        public string SectionNameKey { get; set; } = "";
        public SteelShapeType _SteelShapeType { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double FlangeThickness { get; set; }
        public double WebThickness { get; set; }
        public double WebFillet { get; set; }
        public double CentroidVertical { get; set; }
        public double SectionArea { get; set; }
        public double FlangeFillet { get; set; }
        public StructType _StructType { get; set; }
        public double NominalWeight { get; set; }
        public double MomentofInertiastrongaxis { get; set; }
        public double MomentofInertiaweakaxis { get; set; }
        public double ElasticModulusstrongaxis { get; set; }
        public double ElasticModulusweakaxis { get; set; }
        public double PlasticModulusstrongaxis { get; set; }
        public double PlasticModulusweakaxis { get; set; }
        public double TorsionalMomentofInertia { get; set; }
        public double WarpingConstant { get; set; }
        public double BoltSpacing { get; set; }
        public double PrincipalAxesAngle { get; set; }
        public double FlangeThicknessLocation { get; set; }
        public double WallNominalThickness { get; set; }
        public double WallDesignThickness { get; set; }
        public double OuterFillet { get; set; }
        public double InnerFillet { get; set; }
        public double Diameter { get; set; }
        public double TopWebFillet { get; set; }
        public double CentroidHorizontal { get; set; }
        public double BoltSpacingShorterFlange { get; set; }
        public double BoltSpacing1LongerFlange { get; set; }
        public double BoltSpacing2LongerFlange { get; set; }
        public double Perimeter { get; set; }



    }

    /// <summary>
    /// The shape lists are public fields, not properties. Which list a shape belongs in is decided
    /// by the caller; nothing here reads _SteelShapeType to sort them.
    /// </summary>
    public class SteelShapeGroup
    {
        public string UnitSystem { get; set; } = "";
        /// <summary>
        /// Defaults to "AISC" unless the loader sets another code.
        /// </summary>
        public string Code { get; set; } = "AISC";
        public List<SteelShape> _WShapes = new List<SteelShape> ();

        public List<SteelShape> _CShapes = new List<SteelShape>();
        public List<SteelShape> _WTShapes = new List<SteelShape>();
        public List<SteelShape> _SShapes = new List<SteelShape>();
        public List<SteelShape> _STShapes = new List<SteelShape>();
        public List<SteelShape> _LShapes = new List<SteelShape>();
        public List<SteelShape> _LUShapes = new List<SteelShape>();
        public List<SteelShape> _MShapes = new List<SteelShape>();
        public List<SteelShape> _MCShapes = new List<SteelShape>();
        public List<SteelShape> _MTShapes = new List<SteelShape>();
        public List<SteelShape> _PIPEShapes = new List<SteelShape>();
        public List<SteelShape> _HSSRECShapes = new List<SteelShape>();
        public List<SteelShape> _HSSROUNDShapes = new List<SteelShape>();
        public List<SteelShape> _HSSSQUAREShapes = new List<SteelShape>();
        public List<SteelShape> _HPShapes = new List<SteelShape>();
    }
}
