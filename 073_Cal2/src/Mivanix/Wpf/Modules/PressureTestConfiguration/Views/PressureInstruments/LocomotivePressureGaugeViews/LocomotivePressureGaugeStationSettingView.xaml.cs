/*
 * Code-behind for a user control that only loads its XAML, with no event handlers or state of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.LocomotivePressureGaugeViews
{
    /// <summary>
    /// LocomotivePressureGaugeStationSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class LocomotivePressureGaugeStationSettingView : UserControl
    {
        public LocomotivePressureGaugeStationSettingView()
        {
            // Builds the elements declared in the XAML, so it must run before any of them are
            // used.
            InitializeComponent();
        }
    }
}
