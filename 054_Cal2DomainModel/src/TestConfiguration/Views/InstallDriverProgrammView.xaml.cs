/*
 * Code-behind for a Metro window exported as a UI visualizer under
 * "Cal2UI_SoftwareBusiness_InstallDriverProgrammView". Its constructor only loads the XAML markup.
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
    /// Interaction logic for InstallDriverProgrammView.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_SoftwareBusiness_InstallDriverProgrammView")]
    public partial class InstallDriverProgrammView : MetroWindow
    {
        public InstallDriverProgrammView()
        {
            this.InitializeComponent();
        }
    }
}
