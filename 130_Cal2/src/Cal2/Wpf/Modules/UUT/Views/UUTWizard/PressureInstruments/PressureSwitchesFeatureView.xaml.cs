/*
 * Code-behind for the pressure switches feature view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.UUTWizard.PressureInstruments
{
    public partial class PressureSwitchesFeatureView : UserControl
    {
        public PressureSwitchesFeatureView()
        {
            InitializeComponent();
            
        }
    }
}
