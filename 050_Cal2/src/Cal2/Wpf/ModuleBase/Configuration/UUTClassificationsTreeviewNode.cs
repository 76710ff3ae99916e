/*
 * Tree view node for a UUT classification, labelled with its Name, holding the classification as
 * data context, and showing the icon the helper gives for type ID 0.
 */
using Cal2.Wpf.Helpers;
using System.Linq.Expressions;
using Cal2.Wpf.CommonResx.Treeview;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    public class UUTClassificationsTreeviewNode : TreeViewNode
    {
        public UUTClassificationsTreeviewNode(UUTClassification uutCategory, TreeViewNode parent)
            : base(uutCategory.Name, uutCategory, parent)
        {
            base.Icon = UUTTypeHelper.GetUUTTypeIconString(0);
        }
    }
}
