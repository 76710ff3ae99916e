/*
 * WPF user control code-behind holding no logic; its constructor loads the XAML layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// PrecisionDialPressureGaugeFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class PrecisionDialPressureGaugeFeatureView : UserControl
    {
        public PrecisionDialPressureGaugeFeatureView()
        {
            InitializeComponent();
        }
    }
}
