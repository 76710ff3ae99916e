/*
 * Code-behind for a Metro window exported as a UI visualizer under
 * "Cal2UI_TestConfiguration_SerialPortConfigView". It only loads its XAML.
 */
namespace Cal2.DomainModel.TestConfiguration.Views
{
    using System.ComponentModel.Composition;
    using Cal2.DomainModel.TestConfiguration.ViewModels;
    using Cal2.Metro.Controls;
    using Cal2.Windows.UI;
    using WindowsInput1 = System.Windows.Input;

    /// <summary>
    /// Interaction logic for SerialPortConfigView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_TestConfiguration_SerialPortConfigView")]
    public partial class SerialPortConfigView : MetroWindow
    {
        public SerialPortConfigView()
        {
            this.InitializeComponent();
        }
    }
}
