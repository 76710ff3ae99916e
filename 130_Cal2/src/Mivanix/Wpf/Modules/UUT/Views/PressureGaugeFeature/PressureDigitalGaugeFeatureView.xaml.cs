/*
 * Code-behind for a WPF user control whose class name differs from this file's name.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// DigitalPressureGaugeFeatureView.xaml 的交互逻辑
    /// </summary>

    public partial class DigitalPressureGaugeFeatureView : UserControl
    {
        public DigitalPressureGaugeFeatureView()
        {
            // Loads the paired XAML, creating every declared element.
            InitializeComponent();
        }
    }
}
