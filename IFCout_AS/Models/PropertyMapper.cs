/*
 * Supplies the fixed table of property names with their value-type codes, and a nested Translation
 * type that picks a language symbol from the registry. GetPropertiesNames builds a fresh sorted
 * dictionary on every call, so callers may change the result without affecting later calls.
 */
using Autodesk.AutoCAD.DatabaseServices;
using IFCout_AS.HelperClasses;
using System;
using System.Collections.Generic;

namespace IFCout_AS.Models
{
    class PropertyMapper
    {
        /// <summary>
        /// Keys are matched by exact text, so names must stay as written; a duplicate key in this
        /// initializer would throw ArgumentException each time the method runs. The empty key sorts
        /// first under the default string comparer.
        /// </summary>
        internal SortedDictionary<string, int> GetPropertiesNames()
        {
            return new SortedDictionary<string, int>
            {
                //0 for int, 1 for double and 2 for string
                {"", 1},
                {"Volume", 1 },
                {"Preliminary Part Position Number", 2},
                {"Preliminary Part Number", 2},
                {"Preliminary Part Prefix", 2},
                {"Single Part Number", 2},
                {"Main Part Number", 2},
                {"Holes Used For Numbering", 0},
                {"Structural Member", 0},
                {"Main Part Used For Collision Check", 0},
                {"Single Part Used For Collision Check", 0},
                {"Main Part Used For BOM", 0},
                {"Single Part Used For BOM", 0},
                {"Role Used For Numbering", 0},
                {"Note Used ForNum bering", 0},
                {"Assembly Used For Numbering", 0},
                {"Item Number Used For Numbering", 0},
                {"Dennotation Used For Numbering", 0},
                {"Coating Used For Numbering", 0},
                {"Material Used For Numbering", 0},
                {"Main Part Used For Numbering", 0},
                {"Single Part Used For Numbering", 0},
                {"Single Part Prefix", 2},
                {"Main Part Prefix", 2},
                {"Explicit Quantity", 0},
                {"Number OfHoles", 0},
                {"Specific Gravity", 1},
                {"Item Number", 2},
                {"Note", 2},
                {"Assembly", 2},
                {"Denotation", 2},
                {"Unwind Start Factor", 2},
                {"Coating Description", 2},
                {"Coating", 2},
                {"Material Description", 2},
                {"Material", 2},
                {"Profile Section Name", 2},
                {"Profile Section Type", 2},
                {"System Length", 1},
                {"Deviation", 1},
                {"Shrink Value", 1},
                {"Angle", 1},
                {"Profile Name", 2},
                {"Run Name", 2},
                {"Radius", 1},
                {"Length Increment", 1},
                {"Width", 1},
                {"Length", 1},
                {"UpperZPos", 1},
                {"LowerZPos", 1},
                {"Thickness", 1},
                {"Portioning", 1},
                {"Max Bottom Diameter", 1},
                {"Max Top Diameter", 1},
                {"Anchor Part Name", 2},
                {"Wy", 1},
                {"Wx", 1},
                {"Dy", 1},
                {"Dx", 1},
                {"Anchor Unfolded Length", 1},
                {"Thread Length", 1},
                {"Height", 1},
                {"Block Name",2},
                {"Depth", 1},
                {"Paint Area", 1},
                {"Scale", 1},
                {"Weight", 1},
                {"Perimeter", 1},
                {"Model Role", 2},
                {"Section Class", 2}
            };
        }

        internal string Key { get; set; } = "";
        /// <summary>
        /// Code inside PropertyMapper that names Translation gets this nested type, not the
        /// namespace-level Translation with the same members.
        /// </summary>
        public class Translation
        {
            /// <summary>
            /// Starts as "en" and changes only when GeneralUtils.ReadFromRegistry reports success;
            /// a false result or any exception leaves "en".
            /// </summary>
            public String Symbol { get; set; } = "en";

            public Translation()
            {
                try
                {
                    string lng = "";
                    if (GeneralUtils.ReadFromRegistry("Language", "Key", ref lng))
                    {
                        Symbol = lng;
                    }
                }
                catch
                {
                }

            }
            /// <summary>
            /// These three are not set by the constructor and stay null until assigned.
            /// </summary>
            public String name { get; set; }
            public String nativeName { get; set; }
            public String dir { get; set; }
        }

     
    }
}
