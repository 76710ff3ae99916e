/*
 * Code-behind for a Metro window that loads its XAML and is exported as
 * Cal2UI_App_TreeViewDemoView. Its tree2 selection-change handler has an empty body.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.App.Views
{
    /// <summary>
    /// TreeViewDemoView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_App_TreeViewDemoView")]
    public partial class TreeViewDemoView : Metro.Controls.MetroWindow
    {
        public TreeViewDemoView()
        {
            InitializeComponent();
        }

        private void tree2_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            
        }
    }

}
