using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.CommonResx.Treeview
{
    /// <summary>
    /// A node of the program's tree views (instrument types, folders, templates...): a name, the
    /// object it stands for (<see cref="DataContext"/>), its child nodes and the selected, expanded
    /// and three-state checked marks that the tree view binds to.
    /// </summary>
    public class TreeViewNode : SimpleViewModel
    {
        private string _Name;
        private string _Icon;
        private bool _IsSelected;
        private bool _IsExpanded;
        private bool? _IsChecked = false;
        private double _PrefixWidth;

        /// <summary>
        /// A node without a name, data or parent (filled in by the caller).
        /// </summary>
        public TreeViewNode()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// A node named <paramref name="name"/> without data.
        /// </summary>
        public TreeViewNode(string name, TreeViewNode parentNode)
            : this(name, null, parentNode)
        {
        }

        /// <summary>
        /// A node named <paramref name="name"/> for <paramref name="dataContext"/>; the caller adds
        /// it to the parent's <see cref="Nodes"/>.
        /// </summary>
        /// <param name="name">Text of the node.</param>
        /// <param name="dataContext">The object the node stands for.</param>
        /// <param name="parentNode">The parent node, null for a root node.</param>
        public TreeViewNode(string name, object dataContext, TreeViewNode parentNode)
        {
            _Name = name;
            DataContext = dataContext;
            ParentNode = parentNode;
            Nodes = new ObservableCollection<TreeViewNode>();
        }

        /// <summary>
        /// Id of the object the node stands for (folder, group...).
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The object the node stands for.
        /// </summary>
        public object DataContext { get; set; }

        /// <summary>
        /// The parent node, null for a root node.
        /// </summary>
        public TreeViewNode ParentNode { get; set; }

        /// <summary>
        /// A node without a parent.
        /// </summary>
        public bool IsRootNode
        {
            get { return ParentNode == null; }
        }

        /// <summary>
        /// The child nodes.
        /// </summary>
        public ObservableCollection<TreeViewNode> Nodes { get; set; }

        /// <summary>
        /// Depth of the node as its tree gives it (folder level, group level...).
        /// </summary>
        public int Level { get; set; }

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, nameof(Name)); }
        }

        /// <summary>
        /// Image (path or pack URI) shown before the name.
        /// </summary>
        public string Icon
        {
            get { return _Icon; }
            set { SetPropertyValue(ref _Icon, value, nameof(Icon)); }
        }

        /// <summary>
        /// Image shown while the node is expanded.
        /// </summary>
        public string ExpandedIcon { get; set; }

        /// <summary>
        /// Image shown while the node is collapsed.
        /// </summary>
        public string NotExpandedIcon { get; set; }

        /// <summary>
        /// Width kept free before the name (room for a mark), so marked and unmarked rows align.
        /// </summary>
        public double PrefixWidth
        {
            get { return _PrefixWidth; }
            set { SetPropertyValue(ref _PrefixWidth, value, nameof(PrefixWidth)); }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, nameof(IsSelected)); }
        }

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set { SetPropertyValue(ref _IsExpanded, value, nameof(IsExpanded)); }
        }

        /// <summary>
        /// Checked, unchecked, or null when only some of the children are checked. Setting true or
        /// false sets every child alike and updates the parents.
        /// </summary>
        public virtual bool? IsChecked
        {
            get { return _IsChecked; }
            set { SetIsChecked(value, true, true); }
        }

        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (_IsChecked == value)
            {
                return;
            }
            _IsChecked = value;
            if (updateChildren && value.HasValue && Nodes != null)
            {
                foreach (TreeViewNode node in Nodes)
                {
                    node.SetIsChecked(value, true, false);
                }
            }
            if (updateParent && ParentNode != null)
            {
                ParentNode.UpdateCheckedFromChildren();
            }
            RaisePropertyChanged(nameof(IsChecked));
        }

        private void UpdateCheckedFromChildren()
        {
            bool? state = null;
            for (int i = 0; i < Nodes.Count; i++)
            {
                bool? current = Nodes[i].IsChecked;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            SetIsChecked(state, false, true);
        }

        /// <summary>
        /// Selects the node and expands it and its parents, so it shows.
        /// </summary>
        public void SelectAndExpand()
        {
            IsSelected = true;
            for (TreeViewNode node = this; node != null; node = node.ParentNode)
            {
                node.IsExpanded = true;
            }
        }

        /// <summary>
        /// The nodes below this one, depth first (parents before their children), as a list taken
        /// at the time of the call.
        /// </summary>
        /// <param name="includeSelf">Whether the node itself comes first.</param>
        public List<TreeViewNode> GetChildrenDepthFirst(bool includeSelf)
        {
            List<TreeViewNode> nodes = new List<TreeViewNode>();
            if (includeSelf)
            {
                nodes.Add(this);
            }
            foreach (TreeViewNode child in Nodes ?? new ObservableCollection<TreeViewNode>())
            {
                nodes.AddRange(child.GetChildrenDepthFirst(true));
            }
            return nodes;
        }
    }
}
