/*
 * Code-behind for a WPF user control whose constructor only calls InitializeComponent; every
 * visual element and binding it has comes from the matching XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Pro_MovingCoil_IndicatorFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_MovingCoil_IndicatorFeatureView :UserControl
    {
        public Pro_MovingCoil_IndicatorFeatureView()
        {
            this.InitializeComponent();
        }
    }
}
