/*
 * Code-behind for a WPF UserControl whose constructor only loads its BatchTransmitterFeatureView
 * XAML into this instance.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchThermohygrometerUUTFeature
{
    /// <summary>
    /// BatchTransmitterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchTransmitterFeatureView : UserControl
    {
        public BatchTransmitterFeatureView()
        {
            // Must run before any code uses elements declared in the markup.
            InitializeComponent();
        }
    }
}
