/*
 * Code-behind for the TC switch and thermostat feature view; the constructor only builds the
 * control from its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for TCSwitchesThermostatsFeatureView.xaml
    /// </summary>
    public partial class TCSwitchesThermostatsFeatureView : UserControl
    {
        public TCSwitchesThermostatsFeatureView()
        {
            InitializeComponent();
        }
    }
}
