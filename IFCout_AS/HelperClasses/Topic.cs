/*
 * Observable list entry with a name, a check state, a text value, three colour ints and an AutoCAD
 * ObjectId. Only Name, IsChecked and Value notify. Each of these setters raises its notice only
 * when the new value differs, so assigning the current value is silent.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace IFCout_AS.HelperClasses
{
        public class Topic : ViewModelBase
        {
            private string _Name;
            private bool _IsChecked;
            public int RED;
            public int BLUE;
            public int GREEN;
            private string _Value = "";
            /// <summary>
            /// ID starts as ObjectId.Null, so a Topic not yet linked to an entity can be recognised
            /// by comparing with that value.
            /// </summary>
            public ObjectId ID = ObjectId.Null;
            public Topic()
            {
                _Name = "";
                _IsChecked = false;
                _Value = "";

            }
            public string Name
            {
                get { return _Name; }
                set
                {
                    if (_Name != value)
                    {
                       
                        _Name = value;
                        RaisePropertyChanged(() => Name);

                    }

                }
            }

            public bool IsChecked
            {
                get { return _IsChecked; }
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
