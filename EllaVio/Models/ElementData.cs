/*
 * Describes one exported element: its level by name and elevation, host id, name, category, ids,
 * height, family and structural data. Its geometry is held either as lists of arcs and lines or as
 * a single arc, circle, ellipse, polyline or line. The constructor creates empty Arcs and Lines
 * and an empty HostUId, and FamilyCurveType starts at -1. The single-shape properties and Points
 * start null.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using EllaVio.HelperClasses;

namespace EllaVio.Models
{
    [Serializable]
    public class ElementData : CECurve
    {
        /// <summary>
        /// Marked NonSerialized, so serializers that honor it keep only LevelName and
        /// LevelElevation and drop the level object itself.
        /// </summary>
        [NonSerialized]
        public LINKo7Level level;
        public string LevelName { get; set; } = "";
        public double LevelElevation { get; set; }
        public string HostUId { get; set; }
        public string Name { get; set; }
        public List<PointXYZ> Points { get; set; }
        public BuiltInCategory Category { get; set; }
        public int EID { get; set; }
        public int FamilyCurveType { get; set; } = -1;
        public double Height { get; set; }
        public string FamilyName { get; set; }
        public List <CEArc> Arcs { get; set; }
        public List <CELine> Lines { get; set; }
        public CEArc Arc { get; set; }
        public CECircle Circle { get; set; }
        public CEEllipse Ellipse { get; set; }
        public CEPolyline Polyline { get; set; }
        public CELine Line { get; set; }
        public string FullPath { get; set; }
        public int SpecType { get; set; }

        public string StructuralCodeName { get; set; }
        public string StructuralFamilyNameKey { get; set; }
        public int StructuralMaterialType1 { get; set;  }

        public int StructuralSectionShape1 { get; set; }
        // Constructor
        public ElementData() 
        {
            Arcs = new List<CEArc> ();
            Lines = new List<CELine> ();
            HostUId = "";
        }
    }
}
