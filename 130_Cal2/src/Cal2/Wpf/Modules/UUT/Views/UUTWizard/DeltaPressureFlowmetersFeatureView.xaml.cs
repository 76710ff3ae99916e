/*
 * Code-behind for the delta-pressure flowmeter feature view; the constructor only builds the
 * control from its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for DeltaPressureFlowmetersFeatureView.xaml
    /// </summary>
    public partial class DeltaPressureFlowmetersFeatureView : UserControl
    {
        public DeltaPressureFlowmetersFeatureView()
        {
            InitializeComponent();
        }
    }
}
