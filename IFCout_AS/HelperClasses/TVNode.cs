/*
 * Tree node for a view of structural items, holding naming, category, type and material fields, a
 * colour, and child nodes in Nodes. The constructor gives every member a value, so a new node has
 * an empty child collection and empty strings instead of nulls. CompareTo treats two nodes as the
 * same item when SpecType, FullPath, Name and IsType all agree; other fields, such as EID or
 * Category, play no part. Only ItemColor raises a change notice.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Xml.Serialization;
using EllaVio.HelperClasses;

namespace IFCout_AS.HelperClasses
{
    public class TVNode : ViewModelBase, IComparable
    {

        #region Constructor
        /// <summary>
        /// Sets the defaults: SpecType 0, IsType false, EID 0, Category OST_Columns, concrete
        /// material with the ConcreteCross shape, and a black colour.
        /// </summary>
        public TVNode()
        {
            Nodes = new ObservableCollection<TVNode>();
            SpecType = 0;
            IsType = false;
            Category = BuiltInCategory.OST_Columns;
            FamilyName = "";
            Name = "";
            EID = 0;
            FullPath = "";
            StructuralCodeName = "";
            StructuralFamilyNameKey = "";
            StructuralMaterialType1 = StructuralMaterialType.Concrete;
            StructuralSectionShape1 = StructuralSectionShape.ConcreteCross;
            _ItemColor = Colors.Black;

        }


        #endregion

        #region Color

        /// <summary>
        /// Backing field for ItemColor. The property carries XmlIgnore, so a node loaded from XML
        /// keeps the black colour set in the constructor.
        /// </summary>
        private Color _ItemColor;
        /// <summary>
        /// Color of Item
        /// </summary>

        [XmlIgnore()]
        public Color ItemColor
        {
            get => _ItemColor;
            set
            {
                // Color is a struct, so != compares the channel values, and assigning an equal
                // colour raises no notice.
                if (_ItemColor != value)
                {
                    _ItemColor = value;
                    RaisePropertyChanged(() => ItemColor);
                }
            }
        }
        #endregion

        #region Family name

        public string FamilyName { get; set; }

        #endregion

        #region Category integer
        /// <summary>
        /// Category integer
        /// </summary>
        public BuiltInCategory Category { get; set; }

        #endregion

        #region Name

        /// <summary>
        /// Name of item
        /// </summary>
        public string Name { get; set; }

        #endregion

        #region Stucture spec type

        /// <summary>
        /// Spec type can either be column beam or Frame
        /// </summary>
        public int SpecType { get; set; }

        #endregion

        #region Element id

        /// <summary>
        /// Element id in Autocad, this can also refer to a type id.
        /// </summary>
        public int EID { get; set; }
        #endregion

        #region Full path

        /// <summary>
        /// use full path to check if this is unique item
        /// </summary>
        public string FullPath { get; set; }

        #endregion

        #region IsType

        /// <summary>
        /// Flag indicated if the item is a beam type or instance.
        /// </summary>
        public bool IsType { get; set; }

        #endregion

        #region Structural code name
        /// <summary>
        /// Structural code name
        /// </summary>
        public string StructuralCodeName { get; set; }
        #endregion

        #region Structural code family name key

        /// <summary>
        /// Structural code family name key
        /// </summary>
        public string StructuralFamilyNameKey { get; set; }
        #endregion

        #region structural material type1

        /// <summary>
        /// Structural material type
        /// </summary>
        public StructuralMaterialType StructuralMaterialType1 { get; set; }
        #endregion

        #region Structural section shape

        /// <summary>
        /// Structural section shape
        /// </summary>
        public StructuralSectionShape StructuralSectionShape1 { get; set; }

        #endregion

        #region Nodes

        /// <summary>
        /// Nodes collection, making it a tree
        /// </summary>
        public ObservableCollection<TVNode> Nodes { get; set; }

        #endregion

        #region CompareTo object
        /// <summary>
        /// Compare this to another node
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>0 if match</returns>
        public int CompareTo(object obj)
        {
            // obj must be a non-null TVNode: another type makes the cast throw
            // InvalidCastException, and null makes the next line throw.
            TVNode tvNode = (TVNode)obj;

            // String.Equals here is ordinal and case-sensitive, so Name "Col" against "col" gives
            // 1. Two nodes with equal SpecType, FullPath, Name and IsType give 0 even if their EID
            // differs.
            if (tvNode.SpecType == SpecType && tvNode.FullPath.Equals(FullPath) && tvNode.Name.Equals(Name) && tvNode.IsType == IsType)
            {
                return 0;
            }
            return 1;
        }
        #endregion
    }
}
