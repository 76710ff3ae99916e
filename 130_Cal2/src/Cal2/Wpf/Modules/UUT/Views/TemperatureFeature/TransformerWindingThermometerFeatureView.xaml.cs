/*
 * Constructs a WPF user control whose content, layout and bindings are declared entirely in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// TransformerWindingThermometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class TransformerWindingThermometerFeatureView : UserControl
    {
        public TransformerWindingThermometerFeatureView()
        {
            // Creates the XAML-defined elements when the control is instantiated.
            InitializeComponent();
        }
    }
}
