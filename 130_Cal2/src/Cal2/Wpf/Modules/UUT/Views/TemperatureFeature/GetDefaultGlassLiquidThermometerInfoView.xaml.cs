/*
 * Code-behind for a MetroWindow that is exported as a UI visualizer under a string key; the
 * constructor only loads its XAML.
 */
using Cal2.Metro.Controls;
using Cal2.Windows.UI;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    [ExportUIVisualizer("Cal2UI_Temperature_GetDefaultGlassLiquidThermometerInfoView")]
    public partial class GetDefaultGlassLiquidThermometerInfoView : MetroWindow
    {
        public GetDefaultGlassLiquidThermometerInfoView()
        {
            InitializeComponent();
        }
    }
}
