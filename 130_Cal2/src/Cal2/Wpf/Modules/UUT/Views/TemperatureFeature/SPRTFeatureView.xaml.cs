/*
 * Constructs a WPF user control whose whole layout is defined in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.UUT.Views.TemperatureFeature
{
    /// <summary>
    /// SPRTFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class SPRTFeatureView : UserControl
    {
        public SPRTFeatureView()
        {
            // Loads that layout; without it the control renders empty.
            InitializeComponent();
        }
    }
}
