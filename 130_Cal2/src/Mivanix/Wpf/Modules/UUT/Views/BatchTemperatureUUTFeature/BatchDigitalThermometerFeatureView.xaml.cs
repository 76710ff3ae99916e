/*
 * Code-behind for a WPF user control with no logic of its own; everything it shows is declared in
 * its paired XAML.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchTemperatureUUTFeature
{
    /// <summary>
    /// BatchDigitalThermometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchDigitalThermometerFeatureView : UserControl
    {
        public BatchDigitalThermometerFeatureView()
        {
            InitializeComponent();
        }
    }
}
