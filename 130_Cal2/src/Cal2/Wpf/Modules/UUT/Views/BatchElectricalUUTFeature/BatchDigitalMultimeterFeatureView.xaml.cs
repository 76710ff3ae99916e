/*
 * Code-behind for a WPF UserControl whose constructor just loads the
 * BatchDigitalMultimeterFeatureView XAML, so all its layout lives in markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchElectricalUUTFeature
{
    /// <summary>
    /// BatchDigitalMultimeterFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchDigitalMultimeterFeatureView : UserControl
    {
        public BatchDigitalMultimeterFeatureView()
        {
            InitializeComponent();
        }
    }
}
