//This file defines the TVItem class, which represents an item in a tree view or list view

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Media;

namespace EllaVio.HelperClasses
{
    /// <summary>
    /// Item entry ordered by file name, carrying spec type, element number, group and colour data,
    /// structural defaults and an optional list of type items.
    /// </summary>
    public class TVItem: IComparable
    {
        /// <summary>
        /// SpecType starts at 1. Properties not set here keep their language defaults: IsSubFolder
        /// is false, ParentID and ID are Guid.Empty, TypeName, RevmoGroup, RevmoGroupColor and
        /// ListItems_Type are null, and the colour ints are 0.
        /// </summary>
        public TVItem()
        {
            SpecType = 1;
            EID = 0;
            IsRoot = false;
            RevmoGroupDescription = "";
            FileName = "";
            IsType = false;
            Category = BuiltInCategory.OST_Columns;
            EID = 0;
            FullPath = "";
            StructuralCodeName = "";
            StructuralFamilyNameKey = "";
            StructuralMaterialType1 = StructuralMaterialType.Concrete;
            StructuralSectionShape1 = StructuralSectionShape.ConcreteCross;
        }

        public int SpecType { get; set; }
        public int EID { get; set; }
        public bool IsRoot { get; set; }
        public bool IsSubFolder { get; set; }
        public Guid ParentID { get; set; }
        public Guid ID { get; set; }
        public string FullPath { get; set; }
        public string FileName { get; set; }
        public bool IsType { get; set; }
        public string TypeName { get; set; }
        public string RevmoGroup { get; set; }
        public SolidColorBrush RevmoGroupColor { get; set; }
        public string RevmoGroupDescription { get; set; }
        public int RColor { get; set; }
        public int GColor { get; set; }
        public int BColor { get; set; }

        public BuiltInCategory Category { get; set; }

 
        public string StructuralCodeName { get; set; }

        public string StructuralFamilyNameKey { get; set; }

        public StructuralMaterialType StructuralMaterialType1 { get; set; }

        public StructuralSectionShape StructuralSectionShape1 { get; set; }

        /// <summary>
        /// XmlIgnore and null until assigned.
        /// </summary>
        [XmlIgnore]
        public List<TVItem> ListItems_Type { get; set; }

        /// <summary>
        /// Orders by FileName using culture-sensitive String.Compare, so 'A.dwg' compared with
        /// 'B.dwg' gives a negative result, and a null FileName sorts before any string. A
        /// non-TVItem argument throws on the cast.
        /// </summary>
        public int CompareTo(Object obj)
        {
            TVItem aView = (TVItem)obj;
            return String.Compare(this.FileName, aView.FileName);
        }
    }
}
