/*
 * Bindable item whose Name, Value, IsChecked and IsMesh setters store a new value and call
 * RaisePropertyChanged only when it differs from the current one, so assigning the same value
 * again fires nothing. The object id, the red, blue and green components and the string list are
 * plain fields and raise no notification when changed.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace EllaVio.HelperClasses
{
    public class Topic : ViewModelBase
    {
        private string _Value = "";
        private string _Name;
        private bool _IsChecked;
        private bool _IsMesh;

        /// <summary>
        /// Starts as ObjectId.Null until a caller sets it; the colour fields default to 0 and no
        /// range is enforced.
        /// </summary>
        public ObjectId ID = ObjectId.Null;
        public int RED;
        public int BLUE;
        public int GREEN;
        public List<string> XdataList = new List<string>();

        /// <summary>
        /// Sets the backing fields directly, so construction raises no change notifications and
        /// Name starts as an empty string rather than null.
        /// </summary>
        public Topic()  //Constructor
        {
            _Name = "";
            _IsChecked = false;
            _IsMesh = false;
            _Value = "";
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if(_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged(()=> Name);
                }
            }
        }


        public bool IsMesh
        {
            get
            {
                return _IsMesh;
            }
            set
            {
                if (_IsMesh != value)
                {
                    _IsMesh = value;
                    RaisePropertyChanged(() => IsMesh);
                }
            }
        }

        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    RaisePropertyChanged(() => IsChecked);
                }
            }
        }

        public string Value
        {
            get { return _Value; }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    RaisePropertyChanged(() => Value);
                }
            }
        }


    }
}
