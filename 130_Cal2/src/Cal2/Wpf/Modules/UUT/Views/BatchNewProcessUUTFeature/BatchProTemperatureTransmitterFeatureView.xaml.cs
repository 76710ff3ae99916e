/*
 * Code-behind for a WPF UserControl; the constructor loads the
 * BatchProTemperatureTransmitterFeatureView XAML and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchNewProcessUUTFeature
{
    /// <summary>
    /// BatchProTemperatureTransmitterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchProTemperatureTransmitterFeatureView : UserControl
    {
        public BatchProTemperatureTransmitterFeatureView()
        {
            InitializeComponent();
        }
    }
}
