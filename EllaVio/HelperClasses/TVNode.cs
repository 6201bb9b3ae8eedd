/*
 * Bindable tree node whose Nodes collection holds its children. The constructor gives every
 * property a non-null default, including an empty child collection, and sets the colour backing
 * field to black without notification. Only ItemColor raises change notification, and it is left
 * out of XML. CompareTo acts as a match test over four properties.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace EllaVio.HelperClasses
{
    public class TVNode: ViewModelBase, IComparable
    {
        public TVNode()
        {
            // Defaults are SpecType 0, category OST_Columns, concrete material and the
            // ConcreteCross section, with empty strings for all text.
            Nodes = new ObservableCollection<TVNode>();
            SpecType = 0;
            IsType = false;
            FamilyName = "";
            Name = "";
            EID = 0;
            FullPath = "";
            Category = BuiltInCategory.OST_Columns;
            StructuralCodeName = "";
            StructuralFamilyNameKey = "";
            StructuralMaterialType1 = StructuralMaterialType.Concrete;
            StructuralSectionShape1 = StructuralSectionShape.ConcreteCross;
            _ItemColor = Colors.Black;
        }

        public string FamilyName { get; set; }
        public BuiltInCategory Category { get; set; }

        public string Name { get; set; }     //This is the name

        public int SpecType { get; set; }   //This is the specificationType Main is 1 and Type is 2

        public int EID { get; set; }    //This the Element ID in Revit, common to both Main and Type

        public string FullPath { get; set; }

        public bool IsType { get; set; }        //This is the flag for Main (false), or Type (true),

        public string StructuralCodeName { get; set; }

        public string StructuralFamilyNameKey { get; set; }

        public StructuralMaterialType StructuralMaterialType1 { get; set; }

        public StructuralSectionShape StructuralSectionShape1 { get; set; }

        [XmlIgnore]
        public System.Windows.Media.Color ItemColor
        {
            get
            {
                return _ItemColor;
            }
            set
            {
                if (_ItemColor != value)
                {
                    _ItemColor = value;
                    RaisePropertyChanged(() => ItemColor);
                }
            }
        }


        public ObservableCollection<TVNode> Nodes { get; set; }    //Only the Main has Type as its children

        private Color _ItemColor;

        /// <summary>
        /// Returns 0 when SpecType, FullPath, Name and IsType all match and 1 otherwise; it never
        /// returns a negative value. Example: two nodes with SpecType 2, the same path and name and
        /// IsType true give 0, while a different Name gives 1. A null or non-TVNode argument
        /// throws, as does a null FullPath or Name on the argument.
        /// </summary>
        public int CompareTo(Object obj)
        {
            TVNode aView = (TVNode)obj;
            
            if (aView.SpecType == this.SpecType &&
                aView.FullPath.Equals(this.FullPath) &&
                aView.Name.Equals(this.Name) &&
                aView.IsType == this.IsType)
                return 0;
            else
                return 1;
        }

    }
}
