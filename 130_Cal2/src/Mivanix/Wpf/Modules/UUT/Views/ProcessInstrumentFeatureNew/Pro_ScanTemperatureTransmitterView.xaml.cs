/*
 * MetroWindow with no code-behind logic, tagged through ExportUIVisualizer with a literal string
 * key that does not follow renames of the class; the constructor only builds its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Metro.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Pro_ScanTemperatureTransmitterView.xaml 的交互逻辑
    /// </summary>
    [Cal2.Windows.UI.ExportUIVisualizer("Cal2UI_Scan_Pro_TemperatureTransmitterView")]
    public partial class Pro_ScanTemperatureTransmitterView : MetroWindow
    {
        public Pro_ScanTemperatureTransmitterView()
        {
            InitializeComponent();
        }
    }
}
