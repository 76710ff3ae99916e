/*
 * Code-behind for a user control that only loads its XAML, with no handlers or state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.DigitalBarometerViews
{
    /// <summary>
    /// DigitalBarometerStationSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalBarometerStationSettingView : UserControl
    {
        public DigitalBarometerStationSettingView()
        {
            // Builds the elements declared in the XAML, so it must run before any of them are
            // used.
            InitializeComponent();
        }
    }
}
