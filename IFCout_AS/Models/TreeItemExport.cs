/*
 * Serializable export-tree entry holding a name, a parent name and a selection flag that starts
 * true.
 */
using System;

namespace IFCout_AS.Models
{
    [Serializable]
    public class TreeItemExport
    {
        public string Name { get; set; } = "";
        public string ParentName { get; set; } = "";
        public bool _isSelected = true;
    }
}
