/*
 * Hosts an activation dialog with two tabs, one for typing an activation key and one for choosing
 * a license file, bound to an ActivateViewModel. The constructor runs localization setup before
 * InitializeComponent, so the language dictionary is already merged when the markup loads, then
 * lets the view model close this window through CloseAction. Tab switching is done here in
 * code-behind: each switch moves the indicator column, toggles which content panel is visible and
 * restyles both tab headers. Clicking the file area forwards to the view model's file-selection
 * command.
 */
using System.Windows;
using System.Windows.Input;
using ACalMobileServer.ViewModel;

namespace ACalMobileServer
{
    public partial class ActivateWindow : Window
    {
        public ActivateWindow()
        {
            // Initialize localization system
            Localization.Initialize();
            
            InitializeComponent();
            var viewModel = new ActivateViewModel();
            viewModel.CloseAction = () => this.Close();
            this.DataContext = viewModel;
            
            // Opening on the key tab is done in Loaded, so the panels and header styles start in a
            // known state each time the window is shown.
            this.Loaded += ActivateWindow_Loaded;
        }
        
        private void ActivateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            SwitchToActivationKeyTab();
        }
        
        private void ActivationKeyTab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SwitchToActivationKeyTab();
        }
        
        private void LicenseFileTab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SwitchToLicenseFileTab();
        }
        
        private void FileSelectArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Execute SelectFile command in ViewModel
            var viewModel = this.DataContext as ActivateViewModel;
            // The null-conditional skips the call if DataContext is not an ActivateViewModel.
            viewModel?.SelectLicenseFileCommand.Execute(null);
        }
        
        private void SwitchToActivationKeyTab()
        {
            // Column 0 belongs to the key tab and column 1 to the file tab; the indicator sits
            // under whichever column is set.
            System.Windows.Controls.Grid.SetColumn(TabIndicator, 0);
            ActivationKeyContent.Visibility = System.Windows.Visibility.Visible;
            LicenseFileContent.Visibility = System.Windows.Visibility.Collapsed;
            
            UpdateTabAppearance(ActivationKeyTab, LicenseFileTab);
        }
        
        private void SwitchToLicenseFileTab()
        {
            System.Windows.Controls.Grid.SetColumn(TabIndicator, 1);
            ActivationKeyContent.Visibility = System.Windows.Visibility.Collapsed;
            LicenseFileContent.Visibility = System.Windows.Visibility.Visible;
            
            UpdateTabAppearance(LicenseFileTab, ActivationKeyTab);
        }
        
        /// <summary>
        /// Only a tab whose direct child is a TextBlock is restyled; any other child is left as is.
        /// FindResource throws if PrimaryBlue or TextDark cannot be found.
        /// </summary>
        private void UpdateTabAppearance(System.Windows.Controls.Border activeTab, System.Windows.Controls.Border inactiveTab)
        {
            var activeText = activeTab.Child as System.Windows.Controls.TextBlock;
            if (activeText != null)
            {
                activeText.Foreground = (System.Windows.Media.SolidColorBrush)this.FindResource("PrimaryBlue");
                activeText.FontWeight = FontWeights.SemiBold;
            }
            
            var inactiveText = inactiveTab.Child as System.Windows.Controls.TextBlock;
            if (inactiveText != null)
            {
                inactiveText.Foreground = (System.Windows.Media.SolidColorBrush)this.FindResource("TextDark");
                inactiveText.FontWeight = FontWeights.Normal;
            }
        }
    }
}
