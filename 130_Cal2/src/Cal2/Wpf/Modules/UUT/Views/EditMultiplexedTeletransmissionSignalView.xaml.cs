/*
 * Code-behind for the visualizer "Cal2UI_EditMultiplexedTeletransmissionSignalView". It loads the
 * XAML and provides a click handler that closes the window.
 */
using Cal2.Windows.UI;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.Views
{
    /// <summary>
    /// EditMultiplexedTeletransmissionSignalView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer(UIType = "Cal2UI_EditMultiplexedTeletransmissionSignalView")]
    public partial class EditMultiplexedTeletransmissionSignalView
    {
        public EditMultiplexedTeletransmissionSignalView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only closes the window; no view-model state is read or changed here.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
