using System.Windows.Controls;

namespace Cal2.Wpf.CommonResx.Treeview
{
    /// <summary>
    /// The tree view that the task download windows place for their folder nodes.
    /// </summary>
    public class ExTreeView : TreeView
    {
    }
}
