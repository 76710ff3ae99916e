/*
 * Code-behind for a dialog control that closes itself by clearing a flag on its view model. It
 * relies on DataContext being a TemperatureFieldTestProgramViewModelBase.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.ThermostaticBath
{
    /// <summary>
    /// UcRedoUniformityTestModalDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UcRedoUniformityTestModalDialog : UserControl
    {
        public UcRedoUniformityTestModalDialog()
        {
            InitializeComponent();
        }


        private void btn1_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as TemperatureFieldTestProgramViewModelBase;
            // The dialog does not hide itself; it only sets this view-model flag to false. The
            // cast fails to null if the DataContext is another type.
            viewModel.IsOpenRedoUniformityTestModalDialog = false;
        }
      
    }
}
