/*
 * Builds a fixed two-level tree of property names once, in the constructor, for the caller to show
 * and pick from. The list holds nine group nodes, from Approval to User Attributes. Every child
 * node records its group in _parent, so code handling a picked child can walk up to its heading.
 * Only names are stored here; no values are read from the model, and GetTreeItems returns the same
 * list each time.
 */
using IFCout_AS.Models;
using System;
using System.Collections.Generic;

namespace IFCout_AS.HelperClasses
{
    public class ADSPropertyTree
    {
        /// <summary>
        /// Filled only by the constructor; nothing in this class adds to or removes from it
        /// afterwards.
        /// </summary>
        private List<TreeItemEx> _TreeItems { get; set; }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made through the result show up in
        /// every later call on this instance.
        /// </summary>
        public List<TreeItemEx> GetTreeItems()
        {
            return _TreeItems;
        }

        public ADSPropertyTree()
        {
            _TreeItems = new List<TreeItemEx>();
            // oParent is reassigned to a new node before each group is filled, so the children
            // made after each assignment point their _parent at that group and no other.
            TreeItemEx oParent = new TreeItemEx();
            // Group nodes get no _parent set here; only children are linked upward.
            oParent.Name = "Approval";

            // Children is used straight after new TreeItemEx(), so TreeItemEx has to create that
            // collection itself or this line throws.
            oParent.Children.Add(new TreeItemEx() { Name = "Approval status", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Approval status code", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Approval comment", _parent = oParent });
            // Each group goes into the list only after all its children are added, and list order
            // follows these Add calls.
            _TreeItems.Add(oParent);

            oParent = new TreeItemEx();
            oParent.Name = "Fabrication Data";
            oParent.Children.Add(new TreeItemEx() { Name = "Load Number", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Carrier", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Shipped date", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Delivery date", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Construction class", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Detail class", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Confidence", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Fabrication station", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Supplier", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "PO number", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Requisition number", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Heat number", _parent = oParent });
            _TreeItems.Add(oParent);

            oParent = new TreeItemEx();
            oParent.Name = "Geometry";
            oParent.Children.Add(new TreeItemEx() { Name = "Type", _parent = oParent });
            // These names keep the "[%s]:" text as written, so any lookup by name has to use the
            // exact string, bracket and colon included.
            oParent.Children.Add(new TreeItemEx() { Name = "L section [%s]:", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "L system [%s]:", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "A [%s]:", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Shape", _parent = oParent });
            _TreeItems.Add(oParent);

            oParent = new TreeItemEx();
            oParent.Name = "Material";
            // This child has the same Name as its group, so matching on Name alone can hit either
            // node; compare _parent as well to tell them apart.
            oParent.Children.Add(new TreeItemEx() { Name = "Material", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Coating", _parent = oParent });
            _TreeItems.Add(oParent);

            oParent = new TreeItemEx();
            oParent.Name = "Note";
            oParent.Children.Add(new TreeItemEx() { Name = "Name", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Model Role", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Lot/Phase", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Commodity Number", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Pre defined remark", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Free remark", _parent = oParent });
            _TreeItems.Add(oParent);

            oParent = new TreeItemEx();
            oParent.Name = "Part Mark";
            oParent.Children.Add(new TreeItemEx() { Name = "Single part mark", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Assembly mark", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Preliminary mark", _parent = oParent });
            _TreeItems.Add(oParent);

            oParent = new TreeItemEx();
            oParent.Name = "Properties";
            oParent.Children.Add(new TreeItemEx() { Name = "Diameter", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Length", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Weight", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Exact Weight", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Thickness", _parent = oParent });
            _TreeItems.Add(oParent);

            oParent = new TreeItemEx();
            oParent.Name = "Section";
            oParent.Children.Add(new TreeItemEx() { Name = "Section class", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "Profile", _parent = oParent });
            _TreeItems.Add(oParent);

            oParent = new TreeItemEx();
            oParent.Name = "User Attributes";
            // The numbers are zero-padded, so a plain text sort keeps 01 through 10 in order.
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 01", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 02", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 03", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 04", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 05", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 06", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 07", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 08", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 09", _parent = oParent });
            oParent.Children.Add(new TreeItemEx() { Name = "User Attribute 10", _parent = oParent });
            // After this last Add the tree holds 9 groups and 48 children, with 3, 12, 5, 2, 6, 3,
            // 5, 2 and 10 children in list order.
            _TreeItems.Add(oParent);
        }
    }
}
