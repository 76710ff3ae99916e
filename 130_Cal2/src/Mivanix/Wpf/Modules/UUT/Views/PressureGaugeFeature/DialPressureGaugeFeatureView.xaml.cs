/*
 * Code-behind for a WPF user control whose layout lives wholly in its paired XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.Views.PressureGaugeFeature
{
    /// <summary>
    /// DialPressureGaugeFeatureView.xaml 的交互逻辑
    /// </summary>
    public partial class DialPressureGaugeFeatureView : UserControl
    {
        public DialPressureGaugeFeatureView()
        {
            // Creates the XAML-declared elements; the control is empty otherwise.
            InitializeComponent();
        }
    }
}
