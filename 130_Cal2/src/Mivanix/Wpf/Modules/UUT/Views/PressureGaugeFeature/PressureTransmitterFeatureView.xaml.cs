/*
 * Code-behind for a WPF user control with no logic; its content is declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// PressureTransmitterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureTransmitterFeatureView : UserControl
    {
        public PressureTransmitterFeatureView()
        {
            // Creates the declared elements; required before display.
            InitializeComponent();
        }
    }
}
