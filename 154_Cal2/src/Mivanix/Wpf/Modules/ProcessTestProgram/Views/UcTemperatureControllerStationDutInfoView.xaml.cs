/*
 * Forwards a mask-start notification from an embedded view as this control's OnCameraMaskStart
 * event, sent from this control with empty arguments.
 */
using System;
using System.Windows.Controls;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// UcTemperatureControllerStationDutInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class UcTemperatureControllerStationDutInfoView
    {
        public event EventHandler OnCameraMaskStart;

        public UcTemperatureControllerStationDutInfoView()
        {
            InitializeComponent();
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // With no subscriber attached, the notification is simply dropped.
            if (OnCameraMaskStart != null)
                OnCameraMaskStart(this, EventArgs.Empty);
        }
    }
}
