/*
 * Code-behind for a WPF user control whose content is defined entirely in its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// PressureControllerFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureControllerFeatureView : UserControl
    {
        public PressureControllerFeatureView()
        {
            // Loads that XAML; the control renders empty without it.
            InitializeComponent();
        }

    }
}
