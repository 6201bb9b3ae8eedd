/*
 * Level row with name, elevation text, index, floor height and layer name. XmlSerializer writes
 * all of these except IsSelected, the one property that raises change notification.
 */
using System;
using System.Xml.Serialization;

namespace EllaVio.HelperClasses
{
    public class LevelData: ViewModelBase
    {
        public string Name { get; set; }
        public string ElevationS { get; set; }
        public int Index { get; set; }
        public double FloorHeight { get; set; }
        public string LayerName { get; set; }
        private bool _IsSelected;
        [XmlIgnore]
        public bool IsSelected
        {
            get => _IsSelected;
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
