/*
 * Code-behind for the flow-volume totalizer feature view; the constructor only builds the control
 * from its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for FlowVolumeTotalizersFeatureView.xaml
    /// </summary>
    public partial class FlowVolumeTotalizersFeatureView : UserControl
    {
        public FlowVolumeTotalizersFeatureView()
        {
            InitializeComponent();
        }
    }
}
