/*
 * Code-behind for a user control whose content and layout come entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DialPressureGaugeProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class DialPressureGaugeProfileView : UserControl
    {
        public DialPressureGaugeProfileView()
        {
            // Loads the XAML markup; named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
