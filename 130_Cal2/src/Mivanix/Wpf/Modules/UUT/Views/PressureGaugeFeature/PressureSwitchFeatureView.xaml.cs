/*
 * WPF user control code-behind whose only work is loading the XAML layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// PressureSwitchFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureSwitchFeatureView : UserControl
    {
        public PressureSwitchFeatureView()
        {
            InitializeComponent();
        }
    }
}
