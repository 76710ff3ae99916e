/*
 * Code-behind for a WPF user control whose whole layout comes from its paired XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// ThermistorThermometerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class ThermistorThermometerFeatureView : UserControl
    {
        public ThermistorThermometerFeatureView()
        {
            // Builds the markup-declared content; without it the control stays blank.
            InitializeComponent();
        }
    }
}
