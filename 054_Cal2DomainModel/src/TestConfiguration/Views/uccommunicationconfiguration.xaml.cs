/*
 * A plain WPF user control, not a window, and not exported as a visualizer, that only loads its
 * XAML. UcCommunicationConfigurationV2 creates it in code and places it inside its own panel.
 */
namespace Cal2.DomainModel.TestConfiguration.Views
{
    using System.ComponentModel.Composition;
    using Cal2.DomainModel.TestConfiguration.ViewModels;
    using Cal2.Metro.Controls;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.UI;
    using Windows1 = System.Windows;
    using WindowsControl1 = System.Windows.Controls;
    using WindowsInput1 = System.Windows.Input;

    /// <summary>
    /// Interaction logic for UcCommunicationConfiguration.xaml
    /// </summary>
    public partial class UcCommunicationConfiguration : WindowsControl1::UserControl
    {
        public UcCommunicationConfiguration()
        {
            this.InitializeComponent();
        }
    }
}
