/*
 * WPF user control code-behind; constructing it just loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// DigitalBarometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalBarometerFeatureView : UserControl
    {
        public DigitalBarometerFeatureView()
        {
            InitializeComponent();
        }
    }
}
