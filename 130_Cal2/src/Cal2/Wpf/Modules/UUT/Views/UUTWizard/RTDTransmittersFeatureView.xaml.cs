/*
 * Code-behind for the RTD transmitter feature view; the constructor only builds the control from
 * its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for RTDTransmittersFeatureView.xaml
    /// </summary>
    public partial class RTDTransmittersFeatureView : UserControl
    {
        public RTDTransmittersFeatureView()
        {
            InitializeComponent();
        }
    }
}
