/*
 * A Metro window exported as "Cal2UI_UcCommunicationConfigurationView2". Once loaded, it hosts a
 * new UcCommunicationConfiguration in its config panel. Its OK and Cancel buttons raise close
 * requests with true or false on the CommunicationConfigurationViewModel found in DataContext. The
 * hosted control has no DataContext set here, so it inherits this window's DataContext through the
 * visual tree.
 */
namespace Cal2.DomainModel.TestConfiguration.Views
{
    using System.ComponentModel.Composition;
    using Cal2.DomainModel.TestConfiguration.ViewModels;
    using Cal2.Metro.Controls;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Windows.UI;
    using Windows1 = System.Windows;
    using WindowsInput1 = System.Windows.Input;
    using WindowsControls1 = System.Windows.Controls;
    
    /// <summary>
    /// Interaction logic for UcCommunicationConfigurationV2.xaml
    /// </summary>
    [ExportUIVisualizer("Cal2UI_UcCommunicationConfigurationView2")]
    public partial class UcCommunicationConfigurationV2 : MetroWindow 
    {
        public UcCommunicationConfigurationV2()
        {
            this.InitializeComponent();
            // The embedded control is created on Loaded rather than in the constructor, after the
            // XAML tree, including the config panel, is in place.
            this.Loaded += UcCommunicationConfigurationV2_Loaded;
        }

        void UcCommunicationConfigurationV2_Loaded(object sender, Windows1.RoutedEventArgs e)
        {
            UcCommunicationConfiguration uc1 = new UcCommunicationConfiguration();
            // The left margin of -50 pulls the control 50 units left of its slot, and the top
            // margin of 20 pushes it down.
            uc1.Margin = new Windows1.Thickness(-50d,20,0,0);
            this.config.Children.Add(uc1);
        }

        /// <summary>
        /// The click does nothing unless DataContext is a CommunicationConfigurationViewModel.
        /// Otherwise it asks the view model to close with true.
        /// </summary>
        private void Button_OK_Click(object sender, Windows1.RoutedEventArgs e)
        {
            CommunicationConfigurationViewModel vm = this.DataContext as CommunicationConfigurationViewModel;
            if (vm != null)
            {
                vm.RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// Same lookup as OK, but the close request carries false. A null or other DataContext
        /// leaves the window open.
        /// </summary>
        private void Button_Cancel_Click(object sender, Windows1.RoutedEventArgs e)
        {
            CommunicationConfigurationViewModel vm = this.DataContext as CommunicationConfigurationViewModel;
            if (vm != null)
            {
                vm.RaiseCloseRequest(false);
            }

        }

    }
}
