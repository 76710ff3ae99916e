/*
 * A header user control whose only behaviour beyond setup is a button click that toggles the
 * feedback popup between open and closed.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Domain;
using Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Properties;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcStationPanelHeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class UcStationPanelHeaderView : UserControl
    {
        public UcStationPanelHeaderView()
        {
            // This must run before any handler so that named elements such as feedbackPopup exist
            // when the click handler reads them.
            InitializeComponent();
        }
        /// <summary>
        /// 调出反馈菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFeedback_Click(object sender, RoutedEventArgs e)
        {
            //调出反馈菜单
            this.feedbackPopup.IsOpen = !this.feedbackPopup.IsOpen;
        }
    }
}
