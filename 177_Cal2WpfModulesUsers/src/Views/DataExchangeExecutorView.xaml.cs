/*
 * Window for DataExchangeExecutorViewModel, exported under the key that DataExchangeToolViewModel
 * passes to ShowDialog; the constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.Users.Views
{
    /// <summary>
    /// DataExchangeExecutorView.xaml 的互動邏輯
    /// </summary>
    [ExportUIVisualizer("Cal2UI_DataExchangeExecutorView")]
    public partial class DataExchangeExecutorView : Cal2.Metro.Controls.MetroWindow
    {
        public DataExchangeExecutorView()
        {
            InitializeComponent();
        }
    }
}
