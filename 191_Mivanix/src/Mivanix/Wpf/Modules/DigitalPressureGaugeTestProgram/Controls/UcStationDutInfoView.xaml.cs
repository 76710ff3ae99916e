/*
 * Code-behind for a user control that re-raises its inner view's mask-start event as
 * OnCameraMaskStart, with itself as sender and empty event args.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcStationDutInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class UcStationDutInfoView : UserControl
    {
        public event EventHandler OnCameraMaskStart;

        public UcStationDutInfoView()
        {
            InitializeComponent();
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // The null check skips raising when nothing is subscribed.
            if (OnCameraMaskStart != null)
            {
                OnCameraMaskStart(this, EventArgs.Empty);
            }
        }
    }
}
