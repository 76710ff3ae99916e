/*
 * Code-behind for the station device info view. It forwards a mask-start notification from an
 * inner view to its own subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Controls
{
    /// <summary>
    /// UcBloodPressureSimulatorStationDutInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class UcBloodPressureSimulatorStationDutInfoView : UserControl
    {
        public event EventHandler OnCameraMaskStart;
        /// <summary>
        /// Constructor.
        /// </summary>
        public UcBloodPressureSimulatorStationDutInfoView()
        {
            InitializeComponent();
			
        }
        /// <summary>
        /// Re-raises OnCameraMaskStart with this control as sender and empty arguments. Nothing
        /// happens when there are no subscribers.
        /// </summary>
        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            if (OnCameraMaskStart != null)
                OnCameraMaskStart(this, EventArgs.Empty);
        }

    }
}
