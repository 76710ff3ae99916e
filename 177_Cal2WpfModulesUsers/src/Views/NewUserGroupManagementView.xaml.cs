/*
 * Window whose tree keeps check marks consistent: a click inside a node walks up to its
 * TreeViewItem, focuses it so it becomes the selected item, and then pushes that ModuleAuthority's
 * IsChecked value down to its children and up to its parents.
 */
using System.Windows;
using Cal2.Windows.UI;using Cal2.Metro.Controls;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// NewUserGroupManagementView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Users_NewUserGroupManagementView")]
    public partial class NewUserGroupManagementView : MetroWindow
    {
        public NewUserGroupManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only the exact runtime type matches, so subclasses of T are skipped; returns null when
        /// source is null or no ancestor matches.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }
        private void treeNode_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = (VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem);
            if (item != null)
            {
                // Focus has to come first, because focusing a TreeViewItem selects it and
                // eachCheckedNode reads SelectedItem.
                item.Focus();
                eachCheckedNode();
                e.Handled = true;
            }
        }
        private void eachCheckedNode()
        {
            if (this.tvZsmTree.SelectedItem != null) {
                ModuleAuthority module = (ModuleAuthority)this.tvZsmTree.SelectedItem;
                module.SetChildrenChecked(module.IsChecked);
                module.SetParentChecked(module.IsChecked);
            }
        }
    }
}
