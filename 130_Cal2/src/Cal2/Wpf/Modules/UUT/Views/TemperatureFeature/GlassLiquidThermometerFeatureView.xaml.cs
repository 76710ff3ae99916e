/*
 * Supplies the constructor for a WPF user control whose content is declared entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// GlassLiquidThermometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class GlassLiquidThermometerFeatureView : UserControl
    {
        public GlassLiquidThermometerFeatureView()
        {
            // Instantiates the XAML-declared elements; the control stays blank if this call is
            // removed.
            InitializeComponent();
        }
    }
}
