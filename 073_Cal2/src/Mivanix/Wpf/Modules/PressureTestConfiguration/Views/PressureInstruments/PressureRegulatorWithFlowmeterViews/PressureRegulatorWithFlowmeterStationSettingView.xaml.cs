/*
 * Code-behind for a user control that only loads its XAML; its constructor adds no handlers,
 * fields or other logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Views.PressureInstruments.PressureRegulatorWithFlowmeterViews
{
    /// <summary>
    /// PressureRegulatorWithFlowmeterStationSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureRegulatorWithFlowmeterStationSettingView : UserControl
    {
        public PressureRegulatorWithFlowmeterStationSettingView()
        {
            // Builds the elements declared in the XAML, so it must run before any of them are
            // used.
            InitializeComponent();
        }
    }
}
