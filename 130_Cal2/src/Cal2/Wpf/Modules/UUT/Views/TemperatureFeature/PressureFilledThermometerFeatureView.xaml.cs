/*
 * Backs a WPF user control whose content, layout and bindings are all declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// PressureFilledThermometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureFilledThermometerFeatureView : UserControl
    {
        public PressureFilledThermometerFeatureView()
        {
            // Loads that markup; any code added later should follow this call.
            InitializeComponent();
        }
    }
}
