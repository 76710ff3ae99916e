/*
 * WPF UserControl code-behind; the constructor loads the BatchProMeasurementRecorderFeatureView
 * markup, which supplies everything the control shows.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchNewProcessUUTFeature
{
    /// <summary>
    /// BatchProMeasurementRecorderFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchProMeasurementRecorderFeatureView : UserControl
    {
        public BatchProMeasurementRecorderFeatureView()
        {
            InitializeComponent();
        }
    }
}
