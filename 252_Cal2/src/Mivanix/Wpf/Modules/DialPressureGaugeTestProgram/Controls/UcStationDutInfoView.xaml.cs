/*
 * Code-behind for a user control that forwards a mask-start notification from a child handler as
 * its own OnCameraMaskStart event. It uses itself as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.Controls
{
    /// <summary>
    /// UcStationDutInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class UcStationDutInfoView : UserControl
    {
        public UcStationDutInfoView()
        {
            InitializeComponent();
        }

        public event EventHandler OnCameraMaskStart;


        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // With no subscribers the event is not raised.
            if (OnCameraMaskStart != null)
            {
                OnCameraMaskStart(this, EventArgs.Empty);
            }
        }
    }
}
