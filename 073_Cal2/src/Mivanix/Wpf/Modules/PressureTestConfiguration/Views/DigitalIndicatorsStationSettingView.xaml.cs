/*
 * Code-behind for a user control that defines no behaviour of its own beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views
{
    /// <summary>
    /// DigitalIndicatorsStationSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalIndicatorsStationSettingView : UserControl
    {
        public DigitalIndicatorsStationSettingView()
        {
            // Builds the elements declared in the XAML, so it must run before any of them are
            // used.
            InitializeComponent();
        }
    }
}
