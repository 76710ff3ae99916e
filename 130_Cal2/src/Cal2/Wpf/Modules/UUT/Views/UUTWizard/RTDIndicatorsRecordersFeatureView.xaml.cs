/*
 * Code-behind for the RTD indicator and recorder feature view; the constructor only builds the
 * control from XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for RTDIndicatorsRecordersFeatureView.xaml
    /// </summary>
    public partial class RTDIndicatorsRecordersFeatureView : UserControl
    {
        public RTDIndicatorsRecordersFeatureView()
        {
            InitializeComponent();
        }
    }
}
