/*
 * Collects what is exported from one drawing into one serializable container: source file names,
 * an identifier and a time string, one list per geometry record type, element, steel and plant
 * part records, and levels. Every list starts empty. Clear resets the strings and empties the
 * lists so one instance can be filled again.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using EllaVio.HelperClasses;
using System.Resources;

namespace EllaVio.Models
{
    [Serializable]
    public class ElementDataFile
    {
        public string RevitFile = "";
        public string AcadFile = "";
        public string ProtoclID = "";
        public string _time = "";
        public List<CELine> _Lines = new List<CELine>();
        public List<CEArc> _Arcs = new List<CEArc>();
        public List<CECircle> _Circles = new List<CECircle>();
        public List<CEEllipse> _Ellipses = new List<CEEllipse>();
        public List<CEPolyline> _Splines = new List<CEPolyline>();
        public List<CEText> _Texts = new List<CEText>();
        public List<CEGrid> _Grids = new List<CEGrid>();
        public List<ElementData> _ElementDataCollection = new List<ElementData>();
        public List<SteelData> _SteelShapes = new List<SteelData>();
        public List<Plant3DPartData> _Plant3DPartDataCollection = new List<Plant3DPartData>();

        /// <summary>
        /// Serializers that honor NonSerialized skip the levels. Clear also leaves this list
        /// untouched, so levels outlive a Clear.
        /// </summary>
        [NonSerialized]
        public List<LINKo7Level> _Levels = new List<LINKo7Level>();

        public ElementDataFile() { }

        /// <summary>
        /// Empties the lists in place instead of replacing them, so any code holding a reference to
        /// one of them also sees it empty.
        /// </summary>
        public void Clear()
        {
            RevitFile = "";
            AcadFile = "";
            ProtoclID = "";
            _time = "";
            _Lines.Clear();
            _Arcs.Clear();
            _Circles.Clear();
            _Ellipses.Clear();
            _Splines.Clear();
            _Texts.Clear();
            _Grids.Clear();
            _ElementDataCollection .Clear();
            _SteelShapes .Clear();
            _Plant3DPartDataCollection .Clear();
        }


    }
}
