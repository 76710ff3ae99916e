/*
 * Code-behind for a header control whose feedback button toggles a popup: each click flips IsOpen,
 * so one click opens it and the next closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Controls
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
            feedbackPopup.IsOpen = !feedbackPopup.IsOpen;
        }
    }
}
