using System.Collections.Generic;

namespace Cal2.Wpf.CommonResx.Treeview
{
    /// <summary>
    /// Looks nodes up in the program's tree views.
    /// </summary>
    public static class TreeViewHelper
    {
        /// <summary>
        /// The first node, searched depth first from each root in turn, that stands for the given
        /// object (its <see cref="TreeViewNode.DataContext"/> equals it); null when none does.
        /// </summary>
        public static TreeViewNode FindTreeViewNode(IEnumerable<TreeViewNode> nodes, object dataContext)
        {
            foreach (TreeViewNode root in nodes)
            {
                foreach (TreeViewNode node in root.GetChildrenDepthFirst(true))
                {
                    if (Equals(node.DataContext, dataContext))
                        return node;
                }
            }
            return null;
        }
    }
}
