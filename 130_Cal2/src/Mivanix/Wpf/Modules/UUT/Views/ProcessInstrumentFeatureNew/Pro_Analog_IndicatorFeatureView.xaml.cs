/*
 * Code-behind for a WPF user control that holds no logic; its constructor only builds the layout
 * declared in the matching XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Pro_Analog_IndicatorFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_Analog_IndicatorFeatureView : UserControl
    {
        public Pro_Analog_IndicatorFeatureView()
        {
            this.InitializeComponent();
        }
    }
}
