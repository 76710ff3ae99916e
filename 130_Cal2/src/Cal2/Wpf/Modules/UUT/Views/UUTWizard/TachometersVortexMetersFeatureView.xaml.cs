/*
 * Code-behind for the tachometer and vortex meter feature view; the constructor only builds the
 * control from XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for TachometersVortexMetersFeatureView.xaml
    /// </summary>
    public partial class TachometersVortexMetersFeatureView : UserControl
    {
        public TachometersVortexMetersFeatureView()
        {
            InitializeComponent();
        }
    }
}
