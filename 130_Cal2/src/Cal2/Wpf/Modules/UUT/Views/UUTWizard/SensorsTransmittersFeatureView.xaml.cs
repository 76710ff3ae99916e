/*
 * Code-behind for the sensor and transmitter feature view; the constructor only builds the control
 * from its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for SensorsTransmittersFeatureView.xaml
    /// </summary>
    public partial class SensorsTransmittersFeatureView : UserControl
    {
        public SensorsTransmittersFeatureView()
        {
            InitializeComponent();
        }
    }
}
