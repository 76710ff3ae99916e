/*
 * Code-behind for a WPF user control with no behavior of its own; what it shows and binds is
 * declared in its XAML, which InitializeComponent loads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Pro_Digital_IndicatorFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_Digital_IndicatorFeatureView : UserControl
    {
        public Pro_Digital_IndicatorFeatureView()
        {
            this.InitializeComponent();
        }
    }
}
