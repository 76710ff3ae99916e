/*
 * MetroWindow exported under its full name through ExportUIVisualizer; besides loading its markup,
 * it handles a MediaEnded event by moving the media's position forward.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant
{
    /// <summary>
	/// SELVENO4001HomePageView.xaml 的交互逻辑
	/// </summary>
    [ExportUIVisualizer("Cal2.Wpf.Modules.Calibrator.Views.SoftWareTaskImportAssistant.SELVENO4001HomePageView")]
    public partial class SELVENO4001HomePageView : MetroWindow
    {
        public SELVENO4001HomePageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The sender must be a MediaElement or the cast throws; the new position is the current
        /// one plus one millisecond.
        /// </summary>
        private void element_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(System.TimeSpan.FromMilliseconds(1));
        }
    }
}
