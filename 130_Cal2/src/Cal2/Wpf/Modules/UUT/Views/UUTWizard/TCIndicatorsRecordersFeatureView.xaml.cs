/*
 * Code-behind for the TC indicator and recorder feature view; the constructor only builds the
 * control from its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for TCIndicatorsRecordersFeatureView.xaml
    /// </summary>
    public partial class TCIndicatorsRecordersFeatureView : UserControl
    {
        public TCIndicatorsRecordersFeatureView()
        {
            InitializeComponent();
        }
    }
}
