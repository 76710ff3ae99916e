using System.Windows;
using System.Windows.Controls;
using Mivanix.Metro;
using Mivanix.Metro.Controls;
using Mivanix.Wpf.Helpers;
using Mivanix.Wpf.Modules;
using Mivanix.Wpf.Modules.BaseData;
using Mivanix.Wpf.Modules.DataCenter.Controls;
using Microsoft.Win32;

namespace Mivanix.Wpf.Modules.DialPressureGaugeTestProgram.Controls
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
            // Toggles the popup, so a second click on the feedback button closes what the first
            // one opened.
            feedbackPopup.IsOpen = !feedbackPopup.IsOpen;
        }
    }
}
