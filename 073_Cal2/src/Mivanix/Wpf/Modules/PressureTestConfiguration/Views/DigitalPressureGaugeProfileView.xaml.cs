/*
 * Code-behind for a user control whose elements and bindings are all declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DigitalPressureGaugeProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalPressureGaugeProfileView : UserControl
    {
        public DigitalPressureGaugeProfileView()
        {
            // Loads the XAML markup; named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
