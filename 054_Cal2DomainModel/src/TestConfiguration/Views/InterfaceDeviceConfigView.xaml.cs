/*
 * Code-behind for a Metro window exported as a UI visualizer under
 * "Cal2UI_InterfaceDeviceConfigView". The constructor only loads the XAML, which defines the
 * layout.
 */
namespace Cal2.DomainModel.TestConfiguration.Views
{
    using System.ComponentModel.Composition;
    using Cal2.DomainModel.TestConfiguration.ViewModels;
    using Cal2.Metro.Controls;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.UI;
    using Windows1 = System.Windows;
    using WindowsInput1 = System.Windows.Input;
    
    /// <summary>
    /// Interaction logic for InterfaceDeviceConfigView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_InterfaceDeviceConfigView")]
    public partial class InterfaceDeviceConfigView : MetroWindow
    {
        public InterfaceDeviceConfigView()
        {
            this.InitializeComponent();
        }
    }
}
