/*
 * Lets the user pick a current value and passes it to the choose button as its command parameter.
 * The combo box is reset to its first item on construction and whenever the grid's visibility
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// UcThermalSimulationChooseCurrent.xaml 的交互逻辑
    /// </summary>
    public partial class UcThermalSimulationChooseCurrent : UserControl
    {
        public UcThermalSimulationChooseCurrent()
        {
            InitializeComponent();
            // The default selection also runs the handler below, so the button starts with the
            // first value.
            cbChooseCurrent.SelectedIndex = 0;
        }

        private void cbChooseCurrent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The button's command receives whichever value is selected when the button is
            // pressed.
            btnChoose.CommandParameter = cbChooseCurrent.SelectedValue;
        }

        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any change in visibility drops the earlier choice and returns to the first item.
            cbChooseCurrent.SelectedIndex = 0;
        }
    }
}
