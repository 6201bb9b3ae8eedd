/*
 * One node of the property tree that the settings view shows and stores as XML: a group or a
 * property, its map name, the name of its group and whether it is exported. SetTree starts a tree
 * with a single root; the groups and properties come from the stored settings file.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IFCout_AS.HelperClasses
{
    public class TreeViewModel
    {
        public string Name { get; set; } = "";
        public string MapName { get; set; } = "";
        public string ParentName { get; set; } = "";
        public bool? _isChecked { get; set; } = false;
        public List<TreeViewModel> Children { get; set; } = new List<TreeViewModel>();

        public static void SetTree(string rootName, ref ObservableCollection<TreeViewModel> treeModels, bool isChecked)
        {
            treeModels.Add(new TreeViewModel() { Name = rootName, _isChecked = isChecked });
        }
    }
}
