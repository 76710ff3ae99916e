/*
 * Code-behind for a Metro window exported as a UI visualizer under the key
 * "Cal2UI_CascadeDeviceCommConfigView". The constructor only loads the XAML, so layout and
 * bindings come from the markup.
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
    /// Interaction logic for CascadeDeviceCommConfigView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_CascadeDeviceCommConfigView")]
    public partial class CascadeDeviceCommConfigView : MetroWindow
    {
        public CascadeDeviceCommConfigView()
        {
            this.InitializeComponent();
        }
    }
}
