/*
 * Code-behind for the instantaneous flowmeter feature view; the constructor only builds the
 * control from its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for InstantaneousFlowmetersFeatureView.xaml
    /// </summary>
    public partial class InstantaneousFlowmetersFeatureView : UserControl
    {
        public InstantaneousFlowmetersFeatureView()
        {
            InitializeComponent();
        }
    }
}
