/*
 * Defines a MetroWindow tagged with ExportUIVisualizer under the key
 * Cal2UI_Scan_TemperatureTransmitterView, with its content declared in XAML and no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Cal2.Metro.Controls;

using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// ScanTemperatureTransmitterView.xaml 的交互逻辑
    /// </summary>
    [ExportUIVisualizer("Cal2UI_Scan_TemperatureTransmitterView")]

    public partial class ScanTemperatureTransmitterView : MetroWindow
    {
        

        public ScanTemperatureTransmitterView()
        {
            // Loads the window's XAML content; until this runs, no named child elements exist.
            InitializeComponent();
        }
    }
}
