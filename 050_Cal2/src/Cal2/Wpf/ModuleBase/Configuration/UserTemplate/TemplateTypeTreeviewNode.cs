/*
 * Wraps a TemplateTypeBase in a tree view node under the given parent, labelled with its localized
 * Name and shown with its IconSourceUri.
 */
using Cal2.Wpf.CommonResx.Treeview;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTypeTreeviewNode : TreeViewNode
    {
        public TemplateTypeTreeviewNode(TemplateTypeBase templateTypeBase, TreeViewNode parent)
            : base(templateTypeBase.Name, templateTypeBase, parent)
        {
            Icon = templateTypeBase.IconSourceUri;
        }
    }
}
