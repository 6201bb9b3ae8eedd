/*
 * Represents one selectable file in a bound list, with a name, a location and a selection flag.
 * Each setter raises a property-changed notification through ViewModelBase only when the value
 * actually changes, so assigning the same value again does not cause redundant UI updates.
 */
using EllaVio.HelperClasses;

namespace EllaVio.Models
{
    public class ImportFilesModel:ViewModelBase
    {
        private string _Name;
        public string Name { get { return _Name; } set { if (_Name != value) { _Name = value; RaisePropertyChanged(() => Name); } } }

        private string _Location;

        public string Location { get { return _Location; } set { if (_Location != value) { _Location = value; RaisePropertyChanged(() => Location); } } }


        private bool _IsSelected;
        public bool IsSelected
        {
            get 
            {
                return _IsSelected;
            }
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
