/*
 * Code-behind for a panel user control that forwards UI events to the OnlineSolutionViewModel held
 * in its DataContext. A double-click on the list opens the communication settings panel only when
 * no run is in progress, and checking or unchecking the box redraws the DUT data lines.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    /// <summary>
    /// UcCalibrationDUTTestPanelRealData.xaml 的交互逻辑
    /// </summary>
    public partial class UcCalibrationDUTTestPanelRealData : UserControl
    {
        public UcCalibrationDUTTestPanelRealData()
        {
            InitializeComponent();
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // IsRunning is read first, so a double-click during a run does nothing at all.
            if (!(this.DataContext as OnlineSolutionViewModel).IsRunning)
                (this.DataContext as OnlineSolutionViewModel).IsOpenCommSettingPanel = true;
        }

        /// <summary>
        /// Checked and Unchecked both call the same refresh, so either toggle rebuilds the lines
        /// from the view model's state.
        /// </summary>
        private void che_Unchecked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as OnlineSolutionViewModel).RefreshDutDataLine();
        }

        private void che_Checked(object sender, RoutedEventArgs e)
        {
            (this.DataContext as OnlineSolutionViewModel).RefreshDutDataLine();
        }
    }
}
