/*
 * Backs a WPF user control defined in XAML; it shares its class name with a view in the
 * ProcessInstrumentFeature namespace.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// TemperatureTransmitterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureTransmitterFeatureView : UserControl
    {
        public TemperatureTransmitterFeatureView()
        {
            // Loads the XAML layout that belongs to this control.
            InitializeComponent();
        }
    }
}
