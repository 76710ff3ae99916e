/*
 * Code-behind for a WPF user control that only loads the layout from its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// NobleMetalTCFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class NobleMetalTCFeatureView : UserControl
    {
        public NobleMetalTCFeatureView()
        {
            // Builds the element tree that the XAML markup describes.
            InitializeComponent();
        }
    }
}
