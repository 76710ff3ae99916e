/*
 * Code-behind for a WPF user control whose visual tree and bindings all come from the paired XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.SpaceTemperatureFieldFeature
{
    /// <summary>
    /// EnvironmentalTestEquipmentFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class EnvironmentalTestEquipmentFeatureView : UserControl
    {
        public EnvironmentalTestEquipmentFeatureView()
        {
            // Must run first so that named XAML elements exist before anything touches them.
            InitializeComponent();
        }
    }
}
