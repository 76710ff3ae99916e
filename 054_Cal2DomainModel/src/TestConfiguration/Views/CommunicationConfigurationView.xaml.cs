/*
 * A dialog window built around a CommunicationConfigurationViewModel. It closes itself as accepted
 * whenever that view model raises CloseRequest.
 */
namespace Cal2.DomainModel.TestConfiguration.Views
{
    using System.ComponentModel.Composition;
    using Cal2.DomainModel.TestConfiguration.ViewModels;
    using Cal2.Metro.Controls;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.UI;

    /// <summary>
    /// Interaction logic for CommunicationConfigurationView.xaml
    /// </summary>
    public partial class CommunicationConfigurationView : MetroWindow
    {
        /// <summary>
        /// The view model is used only to subscribe to CloseRequest, and DataContext is not
        /// assigned here. The subscription keeps this window reachable from the view model.
        /// </summary>
        public CommunicationConfigurationView(CommunicationConfigurationViewModel vm)
        {
            this.InitializeComponent();
            vm.CloseRequest += this.vm_CloseRequest;
        }

        /// <summary>
        /// DialogResult is always set to true here. In WPF, setting it closes a window that was
        /// opened with ShowDialog.
        /// </summary>
        private void vm_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
