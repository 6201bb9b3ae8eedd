/*
 * Plain data holders: a named CustomizedProps owns a list of PropData, each pairing a class name
 * and a property with a modified property string.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace EllaVio.Models
{
    public class PropData
    {
        public string ClassName { get; set; } = "";
        public string Property { get; set; } = "";
        public string ModifiedProperty { get; set; } = "";
    }

    public class CustomizedProps
    {
        public string Name { get; set; } = "";
        public List<PropData> _PropData { get; set; } = new List<PropData>();
        public string OrignalName { get; set; } = "";
    }

    /// <summary>
    /// Plant property names, each kept once, and the display names found for them.
    /// </summary>
    public class PropDataUinq
    {
        public HashSet<string> PropertyNames { get; set; } = new HashSet<string>();
        public List<string> DisplayedNames { get; set; } = new List<string>();
    }

    /// <summary>
    /// The content of a custom property file: its tabs, the group tab name and the tab type,
    /// "General" or "Component".
    /// </summary>
    public class CustomizedPropsFile
    {
        public string GroupName { get; set; } = "";
        public string TabType { get; set; } = "General";
        public List<CustomizedProps> _CustomizedProps { get; set; } = new List<CustomizedProps>();
    }
}
