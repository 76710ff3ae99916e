/*
 * Handles the buttons of the uniformity-test modal dialog shared by two furnace test program view
 * models. Each button closes the dialog by clearing IsOpenUniformityTestModalDialog on whichever
 * of those view models is the DataContext. For the JJF1184 view model, btn_Click clears
 * IsStopCurrentCalibration and btn2_Click sets it, so the button chosen decides that flag. With
 * any other DataContext the clicks do nothing.
 */
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel.Composition;

using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.CalibrationFurnace
{
    public partial class UcCalibrationFurnaceTestModalDialog: UserControl
    {
        public UcCalibrationFurnaceTestModalDialog()
        {
            InitializeComponent();

        }

        void btn_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is JJG351_1996_CalibrationFurnaceTestProgramViewModel)
            {
                JJG351_1996_CalibrationFurnaceTestProgramViewModel vm = this.DataContext as JJG351_1996_CalibrationFurnaceTestProgramViewModel;
                vm.IsOpenUniformityTestModalDialog = false;
            }
            else if (this.DataContext is JJF1184_2007_CalibrationFrunaceTestProgramViewModel)
            {
                JJF1184_2007_CalibrationFrunaceTestProgramViewModel vm = this.DataContext as
                    JJF1184_2007_CalibrationFrunaceTestProgramViewModel;
                vm.IsOpenUniformityTestModalDialog = false;
                // Clearing the stop flag is the only difference from btn2_Click.
                vm.IsStopCurrentCalibration = false;
            }

        }

        void btn2_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is JJG351_1996_CalibrationFurnaceTestProgramViewModel)
            {
                JJG351_1996_CalibrationFurnaceTestProgramViewModel vm = this.DataContext as JJG351_1996_CalibrationFurnaceTestProgramViewModel;
                vm.IsOpenUniformityTestModalDialog = false;
            }
            else if (this.DataContext is JJF1184_2007_CalibrationFrunaceTestProgramViewModel)
            {
                JJF1184_2007_CalibrationFrunaceTestProgramViewModel vm = this.DataContext as
                    JJF1184_2007_CalibrationFrunaceTestProgramViewModel;
                vm.IsOpenUniformityTestModalDialog = false;
                // Setting the stop flag is the only difference from btn_Click.
                vm.IsStopCurrentCalibration = true;
            }
        }

        /// <summary>
        /// Each time the data context changes, btn1 becomes the default button and takes focus, so
        /// Enter activates it.
        /// </summary>
        private void Border_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            btn1.IsDefault = true;
            btn1.Focus();
        }
    }
}
