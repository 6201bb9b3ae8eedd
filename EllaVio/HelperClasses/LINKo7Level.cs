/*
 * Serializable level record. XmlSerializer writes only Name and Elevation; height, extension, the
 * text forms, the object id and the selection flag are XmlIgnore.
 */
using System;
using EllaVio.Models;
using Autodesk.AutoCAD.DatabaseServices;
using System.Xml.Serialization;

namespace EllaVio.HelperClasses
{
    [Serializable]
    public class LINKo7Level: ViewModelBase
    {
        /// <summary>
        /// Auto-properties raise no change notification; only IsSelected tells bound views when it
        /// changes.
        /// </summary>
        public string Name { get; set; }
        public double Elevation { get; set; }
        [XmlIgnore]
        public double Height { get; set; }
        [XmlIgnore]
        public string ColumnHeightS { get; set; }
        [XmlIgnore]
        public string ColumnExtensionS { get; set; }
        [XmlIgnore]
        public double Extension { get; set; }
        [XmlIgnore]
        public string ElevationS { get; set; }
        [XmlIgnore]
        public ObjectId OID { get; set; }
        private bool _IsSelected;
        [XmlIgnore]
        public bool IsSelected
        {
            get => _IsSelected;
            set
            {
                // Because of the equality check, assigning the current value fires no
                // notification.
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
        
    }
}
