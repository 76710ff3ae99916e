/*
 * WPF UserControl code-behind; the constructor builds the element tree described by
 * BatchProAnalogIndicatorFeatureView XAML and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchNewProcessUUTFeature
{
    /// <summary>
    /// BatchProAnalogIndicatorFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchProAnalogIndicatorFeatureView : UserControl
    {
        public BatchProAnalogIndicatorFeatureView()
        {
            // Builds the element tree from the markup and wires up its named elements for this
            // instance.
            InitializeComponent();
        }
    }
}
