/*
 * Shows the interface-selection dialog bound to its view model. Any CloseRequest sets DialogResult
 * to true, which ends the modal window with a positive result.
 */
using Cal2.Device.Interfaces.ViewModels;
using Cal2.Metro.Controls;

namespace Cal2.Device.Interfaces.Views
{
    /// <summary>
    /// SelectInterfaceView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectInterfaceView : MetroWindow
    {
        public SelectInterfaceView(SelectInterfaceViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;

            vm.CloseRequest += (sender, e) => { this.DialogResult = true; };
        }
    }
}
