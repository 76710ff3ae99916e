/*
 * Backs a WPF user control whose layout and bindings are declared entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// SurfaceThermometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class SurfaceThermometerFeatureView : UserControl
    {
        public SurfaceThermometerFeatureView()
        {
            // Builds the XAML content; leaving it out would produce an empty control.
            InitializeComponent();
        }
    }
}
