/*
 * A user control that re-raises its inner station view's mask-start event as OnCameraMaskStart.
 */
using System;
using System.Windows.Controls;
using Cal2.Wpf.Modules.ProcessTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    public partial class TemperatureIndicatorsStationDutInfoView : UserControl
    {
        #region 自訂事件
        public event EventHandler OnCameraMaskStart;
        #endregion

        public TemperatureIndicatorsStationDutInfoView()
        {
            InitializeComponent();
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // The control passes itself as sender and sends empty arguments, whatever the inner
            // control supplied.
            OnCameraMaskStart?.Invoke(this, EventArgs.Empty);
        }
    }
}
