/*
 * WPF user control code-behind; constructing it just loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// SphygmomanometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class SphygmomanometerFeatureView : UserControl
    {
        public SphygmomanometerFeatureView()
        {
            InitializeComponent();
        }

    }
}
