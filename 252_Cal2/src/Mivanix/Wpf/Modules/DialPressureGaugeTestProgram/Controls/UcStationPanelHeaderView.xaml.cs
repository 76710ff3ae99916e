/*
 * Code-behind for a station panel header user control. Its only behavior is opening or closing
 * feedbackPopup whenever the feedback button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro;
using Cal2.Metro.Controls;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Microsoft.Win32;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcStationPanelHeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class UcStationPanelHeaderView : UserControl
    {
        public UcStationPanelHeaderView()
        {
            InitializeComponent();
        }

        private void btnFeedback_Click(object sender, RoutedEventArgs e)
        {
            // Inverting IsOpen lets a second click close the popup that the first click opened.
            feedbackPopup.IsOpen = !feedbackPopup.IsOpen;
        }
    }
}
