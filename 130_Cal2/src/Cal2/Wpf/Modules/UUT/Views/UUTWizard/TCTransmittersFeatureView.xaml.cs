/*
 * Code-behind for the TC transmitter feature view; the constructor only builds the control from
 * its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for TCTransmittersFeatureView.xaml
    /// </summary>
    public partial class TCTransmittersFeatureView : UserControl
    {
        public TCTransmittersFeatureView()
        {
            InitializeComponent();
        }
    }
}
