/*
 * Code-behind for a WPF user control that adds no logic; the constructor only calls
 * InitializeComponent to build the layout and bindings declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;



namespace Cal2.Wpf.Modules.UUT.Views.ProcessInstrumentFeatureNew
{
    /// <summary>
    /// Pro_TemperatureSwitchFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_TemperatureSwitchFeatureView :UserControl
    {
        public Pro_TemperatureSwitchFeatureView()
        {
            this.InitializeComponent();
        }
    }
}
