/*
 * WPF user control code-behind; construction only loads its XAML.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    public partial class PressureSensorFeatureView : UserControl
    {
        public PressureSensorFeatureView()
        {
            InitializeComponent();
        }
    }
}
