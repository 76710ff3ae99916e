/*
 * Code-behind for the visualizer "Cal2UI_UUT_AddThermohygrometerUUTView". After loading, in XCal
 * mode it replaces every uutTab header with an empty, collapsed element so the tab strip
 * disappears.
 */
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// AddThermohygrometerUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "Cal2UI_UUT_AddThermohygrometerUUTView")]
    public partial class AddThermohygrometerUUTView
    {
        public AddThermohygrometerUUTView()
        {
            InitializeComponent();
            // The handler runs on Loaded, by which time DataContext has been assigned.
            Loaded += AddThermohygrometerUUTView_Loaded;
        }

        // 如果是XCal模式 2017/10/12 add
        private void AddThermohygrometerUUTView_Loaded(object sender, RoutedEventArgs e)
        {
            // The as-cast gives null for any other DataContext type, and reading IsXCal then
            // throws NullReferenceException.
            var viewModel = DataContext as AddThermohygrometerUUTViewModel;
            if (viewModel.IsXCal)
            {
                foreach (var item in uutTab.Items)
                {
                    var tabItem = item as System.Windows.Controls.TabItem;
                    if (tabItem != null)
                    {
                        // Collapsing a zero-size header hides each tab header, but the tab items
                        // and their content remain.
                        tabItem.Header = new Grid() { Width = 0, Height = 0, Visibility = Visibility.Collapsed };
                    }
                }
            }
        }
    }
}
