/*
 * Describes one plant or structural part for export: parallel lists of property names and values,
 * a class name, a transform, type flags, start and end points, extended data and an identifier.
 * SetProperties fills the two lists from matching key and value collections. It keeps each name at
 * the same index as its value.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace EllaVio.Models
{
    [Serializable]
    public class Plant3DPartData : CECurve
    {
        public List<string> PropNames { get; set; } = new List<string>();
        public List<string> PropValues { get; set; } = new List<string>();
        public string PnPClassName { get; set; } = "";
        /// <summary>
        /// Defaults to the identity matrix, so a part given no transform keeps its coordinates
        /// unchanged.
        /// </summary>
        public Matrix3d Mat { get; set; } = Matrix3d.Identity;
        public string StructuralName { get; set; } = "";
        public ObjectId ObjectId { get; set; } = ObjectId.Null;
        public string ExtendedType { get; set; } = "";
        public bool IsStructural { get; set; } = false;
        public bool IsPlant3d { get; set; } = false;
        public bool IsBlock { get; set; } = false;
        public double InsulationDiameter { get; set; } = 0.0;
        public double Transparency { get; set; } = 0.0;
        public Point3d StartPt { get; set; } = Point3d.Origin;
        public Point3d EndPt { get; set; } = Point3d.Origin;

        public List<XDATAList> XDATAListCol = new List<XDATAList>();

        public string PnPGuid { get; set; } = "";

        // Read and written by the Advance Steel export.
        public string Category { get; set; } = "";
        public string Mark { get; set; } = "";
        public string RoleDescription { get; set; } = "";
        public string LayerName { get; set; } = "";
        public string PreRole { get; set; } = "";
        public string PureRole { get; set; } = "";
        public Autodesk.AdvanceSteel.Geometry.Point3d Origin { get; set; }
        public List<Feature> Features { get; set; } = new List<Feature>();
        public List<ModelBody> modelbodies { get; set; }


        /// <summary>
        /// Pairs keys[i] with vals[i] and adds only pairs whose value is not blank. For example,
        /// keys {A, B, PnPClassName} with vals {"1", " ", "Pipe"} give names {A, PnPClassName},
        /// values {"1", "Pipe"}, and PnPClassName "Pipe". Each call appends to the existing lists;
        /// it does not clear them.
        /// </summary>
        public void SetProperties(StringCollection keys,StringCollection vals)
        {
            for(int i=0; i < keys.Count; i++ )
            {
                // Any exception skips just that pair: a null value or a vals collection shorter
                // than keys. The throw happens before anything is added, so the name and value
                // lists stay the same length.
                try
                {
                    if (vals [i].Trim().Length>0)
                    {
                        PropNames.Add(keys[i]);
                        PropValues.Add(vals[i]);
                        if (keys[i].Equals("PnPClassName"))
                            PnPClassName = vals[i];
                    }
                }
                catch
                {
                }
            }
        }
    }
}
