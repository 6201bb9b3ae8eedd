/*
 * Selectable tree node for WPF binding whose check state spreads both ways. Setting IsSelected
 * pushes the value down to every descendant, then asks the parent to recompute its state from its
 * children, and that recomputation climbs further up. PropertyChanged is raised for each node
 * whose value actually changed. The parent link is set only through the two-argument constructor,
 * so items added to Children without it do not update a parent.
 */
using IFCout_AS.HelperClasses;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection.Emit;


namespace IFCout_AS.Models
{
    public class TreeItemEx : INotifyPropertyChanged
    {
        public ObservableCollection<TreeItemEx> Children { get; set; } = new ObservableCollection<TreeItemEx>();
        private bool _isSelected;
        public TreeItemEx _parent;
        public TreeItemEx() { }
        public string Name { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                this.SetIsSelected(value, true, true);
            }
        }

        /// <summary>
        /// Returning when the value is unchanged stops the downward and upward passes from looping
        /// and from raising duplicate notifications. Children are updated with updateParent false,
        /// so the parent is rechecked once, here, after all of them hold the new value.
        /// </summary>
        private void SetIsSelected(bool value, bool updateChildren, bool updateParent)
        {
            if (value == _isSelected)
                return;

            _isSelected = value;

            if (updateChildren)
                foreach (TreeItemEx child in this.Children)
                    child.SetIsSelected(_isSelected, true, false);

            if (updateParent && _parent != null)
                _parent.VerifyCheckState();

            OnPropertyChanged("IsSelected");
        }

        /// <summary>
        /// The result is the first child's value: the loop stops at the first child that differs
        /// without changing state, and with no children state stays false. For example, children
        /// [true, false] give true and [false, true] give false. The node is then set without
        /// touching its children and passes the check on to its own parent.
        /// </summary>
        private void VerifyCheckState()
        {
            bool state = false;
            for (int i = 0; i < this.Children.Count; ++i)
            {
                bool current = this.Children[i].IsSelected;
                if (i == 0)
                    state = current;
                else if (state != current)
                {
                    break;
                }
            }
            this.SetIsSelected(state, false, true);
        }

        public TreeItemEx(string name, TreeItemEx parent = null)
        {
            Name = name;
            _parent = parent;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

}
