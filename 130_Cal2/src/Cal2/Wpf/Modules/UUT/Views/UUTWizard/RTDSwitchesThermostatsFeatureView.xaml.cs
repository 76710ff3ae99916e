/*
 * Code-behind for the RTD switch and thermostat feature view; the constructor only builds the
 * control from XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for RTDSwitchesThermostatsFeatureView.xaml
    /// </summary>
    public partial class RTDSwitchesThermostatsFeatureView : UserControl
    {
        public RTDSwitchesThermostatsFeatureView()
        {
            InitializeComponent();
        }
    }
}
