using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// Tree node for a single instrument type, placed under its classification node.
    /// </summary>
    public class UUTTypeTreeviewNode : Cal2.Wpf.CommonResx.Treeview.TreeViewNode
    {
        public UUTTypeTreeviewNode(UUTType uutType, UUTClassificationsTreeviewNode parent) :
            base(uutType.Name, uutType, parent)
        {
            UUTClassification uutClassification = parent.DataContext as UUTClassification;
            // The icon is chosen by the type's own ID, so types under one classification can show
            // different icons.
            this.Icon = UUTTypeHelper.GetUUTTypeIconString(uutType.UUTTypeID);
        }
    }
}
