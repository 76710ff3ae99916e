/*
 * Code-behind for a WPF UserControl that only calls InitializeComponent, leaving everything it
 * displays to the BatchProCircuitDetectorFeatureView markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchNewProcessUUTFeature
{
    /// <summary>
    /// 批量BatchProCircuitDetectorFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchProCircuitDetectorFeatureView : UserControl
    {
        public BatchProCircuitDetectorFeatureView()
        {
            InitializeComponent();
        }
    }
}
