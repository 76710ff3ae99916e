/*
 * MetroWindow exported through ExportUIVisualizer under a key ending in SWHomePageView rather than
 * the class name, so lookups must use that string.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant
{
    /// <summary>
	/// SELVENO700SHomePageView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant.SWHomePageView")]
    public partial class SELVENO700SHomePageView : MetroWindow
    {
        public SELVENO700SHomePageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The sender must be a MediaElement or the cast throws; its position is set to the current
        /// one plus one millisecond.
        /// </summary>
        private void element_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(System.TimeSpan.FromMilliseconds(1));
        }
    }
}
