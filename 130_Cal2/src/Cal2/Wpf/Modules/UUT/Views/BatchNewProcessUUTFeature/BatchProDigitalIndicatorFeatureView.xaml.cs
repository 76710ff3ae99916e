/*
 * WPF UserControl code-behind; constructing it loads the BatchProDigitalIndicatorFeatureView XAML,
 * and nothing else runs here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchNewProcessUUTFeature
{
    /// <summary>
    /// BatchProDigitalIndicatorFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchProDigitalIndicatorFeatureView : UserControl
    {
        public BatchProDigitalIndicatorFeatureView()
        {
            // Without this call the control would be created with no content from its XAML.
            InitializeComponent();
        }
    }
}
