/*
 * Grid line entry holding a name, an object id and start and end points. Name and IsSelected are
 * written by XmlSerializer, while the id and points are XmlIgnore.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Xml.Serialization;


namespace EllaVio.HelperClasses
{
    public class GridData: ViewModelBase
    {
        public string Name { get; set; }
        [XmlIgnore]
        public ObjectId OID { get; set; }
        [XmlIgnore]
        public Point3d StartPt { get; set; }
        [XmlIgnore]
        public Point3d EndPt { get; set; }

        private bool _IsSelected;

        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                // Notifies bound views only when the selection actually changes.
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
    }
}
