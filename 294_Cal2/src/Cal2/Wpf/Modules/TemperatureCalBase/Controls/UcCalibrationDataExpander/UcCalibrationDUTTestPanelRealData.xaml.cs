/*
 * Code-behind for a live data panel of the device under test; double-clicking its list box opens
 * the communication settings panel by setting IsOpenCommSettingPanel on the
 * TemperatureTestProgramViewModelBase data context, but only while no test is running.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationDataExpander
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
            TemperatureTestProgramViewModelBase _vm = this.DataContext as TemperatureTestProgramViewModelBase;
            if (_vm != null && !_vm.IsRunning)
                (this.DataContext as TemperatureTestProgramViewModelBase).IsOpenCommSettingPanel = true;
        }
    }
}
