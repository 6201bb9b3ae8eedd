/*
 * One node of the property tree that the settings view shows and stores as XML: a group or a
 * property, its map name, the name of its group and whether it is exported. SetTree builds the
 * default tree: one root holding ADSPropertyTree's groups, each with its properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using IFCout_AS.Models;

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
            TreeViewModel root = new TreeViewModel() { Name = rootName, _isChecked = isChecked };
            foreach (TreeItemEx group in new ADSPropertyTree().GetTreeItems())
            {
                root.Children.Add(new TreeViewModel()
                {
                    Name = group.Name,
                    _isChecked = isChecked,
                    Children = group.Children.Select(p => new TreeViewModel() { Name = p.Name, ParentName = group.Name, _isChecked = isChecked }).ToList(),
                });
            }
            treeModels.Add(root);
        }
    }
}
