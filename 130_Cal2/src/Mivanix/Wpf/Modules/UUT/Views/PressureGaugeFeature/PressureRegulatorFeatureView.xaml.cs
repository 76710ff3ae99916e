/*
 * Code-behind for a WPF user control whose layout is declared wholly in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// PressureRegulatorFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureRegulatorFeatureView : UserControl
    {
        public PressureRegulatorFeatureView()
        {
            // Builds that layout; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
