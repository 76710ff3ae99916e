/*
 * Plain WPF user-control code-behind whose only work is loading its XAML layout.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.BatchTemperatureUUTFeature
{
    /// <summary>
    /// BatchSPRTFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchSPRTFeatureView : UserControl
    {
        public BatchSPRTFeatureView()
        {
            // Named elements from the XAML exist only after this call returns.
            InitializeComponent();
        }
    }
}
