/*
 * Bindable container for the specification tree nodes, a second list of items, the X and Y grid
 * lists and the levels, plus a model view name and path. The constructor fills every collection
 * field directly, so the getters return empty collections rather than null until a setter assigns
 * something else. Each collection setter notifies only when a different instance is assigned;
 * changes to items inside a collection are reported by ObservableCollection itself. Only TVItems,
 * ModelViewName and ModelViewPath are written by XmlSerializer.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using static System.Net.Mime.MediaTypeNames;
using System.Windows;
using System.Security.Authentication.ExtendedProtection;
using System.Security.Policy;

namespace EllaVio.HelperClasses
{
    public class SpecificationViewModel: ViewModelBase
    {
        private ObservableCollection<TVNode> _TVItems;
        /// <summary>
        /// ModelViewName and ModelViewPath are plain auto-properties and raise no notification.
        /// </summary>
        public string ModelViewName { get; set; }
        public string ModelViewPath { get; set; }

        public ObservableCollection<TVNode> TVItems
        {
            get { return _TVItems; }
            set
            {
                // ObservableCollection does not override equality, so this compares references. A
                // new instance with equal contents still notifies; assigning the same instance
                // again does not.
                if(_TVItems != value)
                {
                    _TVItems = value;
                    RaisePropertyChanged(() => TVItems);
                }
            }
        }

        public SpecificationViewModel()
        {
            _TVItems = new ObservableCollection<TVNode>();
            _lbtwoItems = new ObservableCollection<TVItem>();
            _GridsX = new ObservableCollection<GridData>();
            _GridsY = new ObservableCollection<GridData>();
            _Levels = new ObservableCollection<LevelData>();
        }

        [XmlIgnore]
        public ObservableCollection<TVItem> lbtwoItems
        {
            get { return _lbtwoItems; }
            set
            {
                if (_lbtwoItems != value)
                {
                    _lbtwoItems = value;
                    RaisePropertyChanged(() => lbtwoItems);
                }
            }
        }

        private ObservableCollection<TVItem> _lbtwoItems;

        private ObservableCollection<GridData> _GridsX;
        private ObservableCollection<GridData> _GridsY;
        private ObservableCollection<LevelData> _Levels;

        [XmlIgnore]
        public ObservableCollection<LevelData> Levels
        {
            get { return _Levels; }
            set
            {
                if (_Levels != value)
                {
                    _Levels = value;
                    RaisePropertyChanged(() => Levels);
                }
            }
        }

        [XmlIgnore]
        public ObservableCollection<GridData> GridsX
        {
            get { return _GridsX; }
            set
            {
                if (_GridsX != value)
                {
                    _GridsX = value;
                    RaisePropertyChanged(() => GridsX);
                }
            }
        }

        [XmlIgnore]
        public ObservableCollection<GridData> GridsY
        {
            get { return _GridsY; }
            set
            {
                if (_GridsY != value)
                {
                    _GridsY = value;
                    RaisePropertyChanged(() => GridsY);
                }
            }
        }
    }
}
