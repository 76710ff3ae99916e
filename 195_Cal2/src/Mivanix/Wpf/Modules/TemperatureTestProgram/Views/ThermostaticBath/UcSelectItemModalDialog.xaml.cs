/*
 * Code-behind for a selection dialog. One handler closes it through a view-model flag. Another
 * lets a click anywhere on a bordered row check that row's radio button.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TemperatureField;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.Views.ThermostaticBath
{
    /// <summary>
    /// UcSelectItemModalDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UcSelectItemModalDialog : UserControl
    {
        public UcSelectItemModalDialog()
        {
            InitializeComponent();
        }

        void btn_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as TemperatureFieldTestProgramViewModelBase;
            // Closing works only through this flag, so DataContext must be a
            // TemperatureFieldTestProgramViewModelBase.
            viewModel.IsOpenSelectItemModalDialog = false;
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {           
            // sender is expected to be a Border.
            var border = sender as Border;
            var grid = border.Child as Grid;
            // If the Border's child is not a Grid, the click does nothing.
            if (grid != null)
            {
                // Searches only the Grid's direct children and takes the first RadioButton. A
                // button nested deeper is not found.
                var radioButton=grid.Children.OfType<RadioButton>().FirstOrDefault();
                if(radioButton!=null)
                    radioButton.IsChecked = true;
            }
        }
    }
}
