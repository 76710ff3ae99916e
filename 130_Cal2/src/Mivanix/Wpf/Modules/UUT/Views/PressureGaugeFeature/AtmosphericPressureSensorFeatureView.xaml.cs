/*
 * WPF user control code-behind; the view's content is declared in XAML, which the constructor
 * loads.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// AtmosphericPressureSensorFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class AtmosphericPressureSensorFeatureView : UserControl
    {
        public AtmosphericPressureSensorFeatureView()
        {
            InitializeComponent();
        }
    }
}
