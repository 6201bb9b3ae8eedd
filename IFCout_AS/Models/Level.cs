/*
 * Selectable level and grid entries for lists in the interface; each raises a change notice from
 * IsSelected only when the value changes. XmlIgnore keeps members out of XML serialisation. Of the
 * members shown, LINKo7Level writes only Name and Elevation, GridData writes Name and IsSelected,
 * and LevelData writes everything but IsSelected. The ObjectId and point members are never
 * written.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Xml.Serialization;
using EllaVio.Models;
using IFCout_AS.HelperClasses;

namespace IFCout_AS.Models
{
    [Serializable()]
    public class LINKo7Level : ViewModelBase
    {
        private bool _IsSelected = false;
        public string Name { get; set; }

        [XmlIgnore()]
        public double Height { get; set; }

        [XmlIgnore()]
        public string ColumnHeightS { get; set; }

        [XmlIgnore()]
        public string ColumnExtensionS { get; set; }

        [XmlIgnore()]
        public double Extension { get; set; }

        [XmlIgnore()]
        public string ElevationS { get; set; }

        /// <summary>
        /// Elevation is the only numeric member kept in XML here; ElevationS is ignored, so it is
        /// not restored when an instance is loaded.
        /// </summary>
        public double Elevation { get; set; }

        [XmlIgnore()]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
     
                    _IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);

                }

            }
            }

        [XmlIgnore()]
        public ObjectId OID { get; set; }
    }

    /// <summary>
    /// The grid data handed through an Advance Steel export.
    /// </summary>
    public class IFCoutGrid
    {
    }

    public class GridData : ViewModelBase
    {
        private bool _IsSelected = false;
        public string Name { get; set; }

        [XmlIgnore()]
        public ObjectId OID { get; set; }

        [XmlIgnore()]
        public Point3d StartPt{ get; set; }
        [XmlIgnore()]
        public Point3d EndPt { get; set; }


        /// <summary>
        /// Unlike the other two classes, this IsSelected has no XmlIgnore, so a saved grid keeps
        /// its selection.
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {

                    _IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);

                }

            }
        }
    }

    public class LevelData : ViewModelBase
    {
        private bool _IsSelected = false;
        public string Name { get; set; }

        /// <summary>
        /// ElevationS is kept as text, and this class stores no numeric elevation beside it.
        /// </summary>
        public string ElevationS { get; set; }
        public int Index { get; set; }
        public double FloorHeight { get; set; }
        public string LayerName { get; set; }


        [XmlIgnore()]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {

                    _IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);

                }

            }
        }
    }
}
