/*
 * WPF user control code-behind that only loads its XAML-defined layout on construction.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// IPConvertersFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class IPConvertersFeatureView : UserControl
    {
        public IPConvertersFeatureView()
        {
            InitializeComponent();
        }
    }
}
