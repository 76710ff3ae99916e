/*
 * WPF user control code-behind whose constructor only runs InitializeComponent, so all display and
 * bindings come from the XAML half of this partial class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Pro_MeasurementRecorderFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_MeasurementRecorderFeatureView :UserControl
    {
        public Pro_MeasurementRecorderFeatureView()
        {
            this.InitializeComponent();
        }
    }
}
