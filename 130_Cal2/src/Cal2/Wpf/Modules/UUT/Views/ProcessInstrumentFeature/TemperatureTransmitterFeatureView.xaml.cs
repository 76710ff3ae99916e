/*
 * Backs a WPF user control whose layout lives entirely in its paired XAML and which adds no
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeature
{
    /// <summary>
    /// TemperatureTransmitterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureTransmitterFeatureView : UserControl
    {
        public TemperatureTransmitterFeatureView()
        {
            // Builds the XAML-defined content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
