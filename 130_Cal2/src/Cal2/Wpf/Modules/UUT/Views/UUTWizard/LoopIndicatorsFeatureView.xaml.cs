/*
 * Code-behind for the loop-indicator feature view; the constructor only builds the control from
 * its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for LoopIndicatorsFeatureView.xaml
    /// </summary>
    public partial class LoopIndicatorsFeatureView : UserControl
    {
        public LoopIndicatorsFeatureView()
        {
            InitializeComponent();
        }
    }
}
