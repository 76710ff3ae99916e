/*
 * Code-behind for the visualizer "Cal2UI_UUT_AddTemperatureUUTView". Once the view has loaded, it
 * hides the tab headers of uutTab when the view model is in XCal mode.
 */
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// AddTemperatureUUTView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "Cal2UI_UUT_AddTemperatureUUTView")]
    public partial class AddTemperatureUUTView
    {
        public AddTemperatureUUTView()
        {
            InitializeComponent();
            // The check waits for Loaded so that DataContext is set before it is read.
            Loaded += AddTemperatureUUTView_Loaded;
        }

        // 如果是XCal模式 2017/10/12 add
        private void AddTemperatureUUTView_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be an AddTemperatureUUTViewModel here; any other value makes
            // viewModel null, and the next line throws.
            var viewModel = DataContext as AddTemperatureUUTViewModel;
            if (viewModel.IsXCal)
            {
                foreach (var item in uutTab.Items)
                {
                    var tabItem = item as System.Windows.Controls.TabItem;
                    if (tabItem != null)
                    {
                        // A zero-size collapsed Grid takes no space in the tab strip, while the
                        // tab's content stays in place; items that are not TabItems are skipped.
                        tabItem.Header = new Grid() { Width = 0, Height = 0, Visibility = Visibility.Collapsed };
                    }
                }
            }
        }
    }
}
