/*
 * The geometry of one exported part: its planes, primitive solids, curves, NURBS surfaces,
 * tessellations and texts, the part data it came from and its RGB colour. The AddTo… methods
 * append to the matching list.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace EllaVio.Models
{
    /// <summary>
    /// Derives from the empty IFCoutCommon.BrepSimpleClone, so EntryPoint.GenerateIFCModel can
    /// accept it through the base type and cast it back to this class; a part of any other type
    /// makes that cast throw.
    /// </summary>
    public class BrepSimpleClone : IFCoutCommon.BrepSimpleClone
    {
        /// <summary>
        /// The writer takes the element name, the layer and the property values from here; when
        /// this is null a blank Plant3DPartData is used, so the part is still written, only without
        /// data.
        /// </summary>
        public Plant3DPartData _plnt { get; set; }
        public StringCollection entNames { get; set; } = new StringCollection();
        public int iEllipCylinder { get; set; }
        public bool _IsInsulation { get; set; }
        /// <summary>
        /// Each channel is expected from 0 to 255; the writer divides it by 255, so 255 becomes
        /// 1.0.
        /// </summary>
        public int RED { get; set; }
        public int GREEN { get; set; }
        public int BLUE { get; set; }

        /// <summary>
        /// All planes of one part go into a single closed shell of one faceted brep.
        /// </summary>
        public List<IFCFlatPlane> _planes { get; set; } = new List<IFCFlatPlane>();
        public List<List<IFCFlatPlane>> _Multiplanes { get; set; } = new List<List<IFCFlatPlane>>();
        public List<IFCSphere> _spheres { get; set; } = new List<IFCSphere>();
        public List<IFCCylinder> _cylinders { get; set; } = new List<IFCCylinder>();
        public List<IFCHalfCylinder> _halfCylinders { get; set; } = new List<IFCHalfCylinder>();
        public List<IFCCone> _cones { get; set; } = new List<IFCCone>();
        public List<IFCTorus> _toruses { get; set; } = new List<IFCTorus>();
        public List<CECurve> _curves { get; set; } = new List<CECurve>();
        public List<IFCNurbSurface> _nurbSurfaces { get; set; } = new List<IFCNurbSurface>();
        public List<IFCTessellate> _tesselates { get; set; } = new List<IFCTessellate>();
        public List<CEText> Texts { get; set; } = new List<CEText>();

        /// <summary>
        /// Only the planes and the four primitive kinds have AddTo methods; the other lists are
        /// filled through their getters.
        /// </summary>
        public void AddToPlanes(IFCFlatPlane plane) { _planes.Add(plane); }
        public void AddToSpheres(IFCSphere sphere) { _spheres.Add(sphere); }
        public void AddToCylinders(IFCCylinder cylinder) { _cylinders.Add(cylinder); }
        public void AddToHalfCylinders(IFCHalfCylinder halfCylinder) { _halfCylinders.Add(halfCylinder); }
        public void AddToCones(IFCCone cone) { _cones.Add(cone); }
        public void AddToToruses(IFCTorus torus) { _toruses.Add(torus); }
    }
}
