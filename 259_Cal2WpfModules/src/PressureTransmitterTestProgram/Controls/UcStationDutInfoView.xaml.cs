/*
 * Code-behind that loads its XAML content and relays an inner mask-start notification outward as
 * its own OnCameraMaskStart event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Controls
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
            // The null check skips raising when nobody has subscribed; the sender is replaced by
            // this control.
            if (OnCameraMaskStart != null)
                OnCameraMaskStart(this, EventArgs.Empty);
        }
    }
}
