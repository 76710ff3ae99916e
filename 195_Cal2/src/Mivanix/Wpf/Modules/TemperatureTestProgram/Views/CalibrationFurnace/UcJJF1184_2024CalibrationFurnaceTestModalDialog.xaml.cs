/*
 * Code-behind for a modal dialog that answers a uniformity test prompt on one of three calibration
 * furnace test program view models, found by type through DataContext. Both click handlers close
 * the dialog by clearing IsOpenUniformityTestModalDialog. For the two JJF1184 view models they
 * also set IsStopCurrentCalibration: btn_Click sets it false and btn2_Click sets it true. The
 * JJG351 view model has only its dialog flag changed. Each change of DataContext makes btn1 the
 * default button and gives it focus.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.CalibrationFurnace
{
    /// <summary>
    /// UcJJF1184_2024CalibrationFurnaceTestModalDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UcJJF1184_2024CalibrationFurnaceTestModalDialog : UserControl
    {
        public UcJJF1184_2024CalibrationFurnaceTestModalDialog()
        {
            InitializeComponent();
        } 

        /// <summary>
        /// If DataContext is null or none of the three types, nothing changes and the dialog stays
        /// open.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is JJG351_1996_CalibrationFurnaceTestProgramViewModel)
            {
                var viewModel = this.DataContext as JJG351_1996_CalibrationFurnaceTestProgramViewModel;
                viewModel.IsOpenUniformityTestModalDialog = false;
            }
            else if (this.DataContext is JJF1184_2007_CalibrationFrunaceTestProgramViewModel)
            {
                // Setting IsStopCurrentCalibration false is what sets this handler apart from
                // btn2_Click, which sets it true.
                var viewModel = this.DataContext as JJF1184_2007_CalibrationFrunaceTestProgramViewModel;
                viewModel.IsOpenUniformityTestModalDialog = false;
                viewModel.IsStopCurrentCalibration = false;
            }
            else if (this.DataContext is JJF1184_2024_CalibrationFrunaceTestProgramViewModel)
            {
                var viewModel = this.DataContext as JJF1184_2024_CalibrationFrunaceTestProgramViewModel;
                viewModel.IsOpenUniformityTestModalDialog = false;
                viewModel.IsStopCurrentCalibration = false;
            }
        }

        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            // The type checks run in order and the first match wins; JJG351 gets no stop flag from
            // either button.
            if (this.DataContext is JJG351_1996_CalibrationFurnaceTestProgramViewModel)
            {
                var viewModel = this.DataContext as JJG351_1996_CalibrationFurnaceTestProgramViewModel;
                viewModel.IsOpenUniformityTestModalDialog = false;
            }
            else if (this.DataContext is JJF1184_2007_CalibrationFrunaceTestProgramViewModel)
            {
                var viewModel = this.DataContext as JJF1184_2007_CalibrationFrunaceTestProgramViewModel;
                viewModel.IsOpenUniformityTestModalDialog = false;
                viewModel.IsStopCurrentCalibration = true;
            }
            else if (this.DataContext is JJF1184_2024_CalibrationFrunaceTestProgramViewModel)
            {
                var viewModel = this.DataContext as JJF1184_2024_CalibrationFrunaceTestProgramViewModel;
                viewModel.IsOpenUniformityTestModalDialog = false;
                viewModel.IsStopCurrentCalibration = true;
            }
        }

        /// <summary>
        /// IsDefault lets Enter activate btn1. Because this runs on every DataContext change, a
        /// dialog reused with new data starts with focus on btn1 again.
        /// </summary>
        private void Border_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            btn1.IsDefault = true;
            btn1.Focus();
        }
    }
}
