/*
 * Code-behind for a user control that re-raises a mask-start notification from a child handler as
 * its own OnCameraMaskStart event. It passes itself as sender and empty event args.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcPrecisePressureGaugeStationDutInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class UcPrecisePressureGaugeStationDutInfoView : UserControl
    {
        public UcPrecisePressureGaugeStationDutInfoView()
        {
            InitializeComponent();
        }

        public event EventHandler OnCameraMaskStart;


        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // Skips raising when no handler is subscribed.
            if (OnCameraMaskStart != null)
            {
                OnCameraMaskStart(this, EventArgs.Empty);
            }
        }
    }
}
