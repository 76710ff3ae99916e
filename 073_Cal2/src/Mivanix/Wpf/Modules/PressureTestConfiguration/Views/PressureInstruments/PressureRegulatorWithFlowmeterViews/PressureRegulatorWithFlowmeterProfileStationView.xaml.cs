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
    /// PressureRegulatorWithFlowmeterProfileStationView.xaml 的交互逻辑
    /// </summary>
    public partial class PressureRegulatorWithFlowmeterProfileStationView : UserControl
    {
        public PressureRegulatorWithFlowmeterProfileStationView()
        {
            // Loads the XAML markup; named elements are null until this call returns.
            InitializeComponent();
        }
    }
}
