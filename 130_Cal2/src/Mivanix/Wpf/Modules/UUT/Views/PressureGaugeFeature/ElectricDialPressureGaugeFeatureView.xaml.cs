/*
 * Code-behind for a WPF user control whose content is declared entirely in its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// ElectricDialPressureGaugeFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class ElectricDialPressureGaugeFeatureView : UserControl
    {
        public ElectricDialPressureGaugeFeatureView()
        {
            // Builds the element tree; nothing else happens here.
            InitializeComponent();
        }
    }
}
