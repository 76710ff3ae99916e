/*
 * Code-behind for a WPF user control; all visible content comes from the paired XAML.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// LocomotivePressureGaugeFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class LocomotivePressureGaugeFeatureView : UserControl
    {
        public LocomotivePressureGaugeFeatureView()
        {
            // Without this call no declared elements would exist.
            InitializeComponent();
        }
    }
}
