/*
 * Plain record of a spec type, element number, name, path, family name and category, with no
 * change notification.
 */
using System.Xml.Serialization;
using System.Windows;


namespace EllaVio.HelperClasses
{
    public class SymbolData
    {
        public int SpecType { get; set; }
        public int EID { get; set; }
        public string Name { get; set; }
        public string FullPath { get; set; }
        public string FamilyName { get; set; }
        public BuiltInCategory Category { get; set; }
    }
}
