/*
 * Code-behind for the limit-switch and alarm feature view; the constructor only builds the control
 * from its XAML markup.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard
{
    /// <summary>
    /// Interaction logic for LimitSwitchesAlarmsFeatureView.xaml
    /// </summary>
    public partial class LimitSwitchesAlarmsFeatureView : UserControl
    {
        public LimitSwitchesAlarmsFeatureView()
        {
            InitializeComponent();
        }
    }
}
