/*
 * Code-behind for a uniformity-test dialog. Its button closes the dialog by clearing a view-model
 * flag. Whenever the Border's data context changes, btn1 becomes the Enter-key default and takes
 * focus.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.ThermostaticBath
{
    /// <summary>
    /// UcUniformityTestModalDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UcUniformityTestModalDialog : UserControl
    {
        public UcUniformityTestModalDialog()
        {


            InitializeComponent();


        }

        void btn_Click(object sender, RoutedEventArgs e)
        {      
            var viewModel = this.DataContext as TemperatureFieldTestProgramViewModelBase;
            // DataContext must be a TemperatureFieldTestProgramViewModelBase for this assignment
            // to work.
            viewModel.IsOpenUniformityTestModalDialog = false;
        }       


        private void Border_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every data-context change, so a newly bound dialog responds to Enter with
            // btn1.
            btn1.IsDefault = true;
            btn1.Focus();
        }

    }
}
