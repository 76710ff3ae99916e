/*
 * Re-raises a mask-start notification from a nested view as this control's own OnCameraMaskStart
 * event, with this control as the sender.
 */
using System;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Views
{
    /// <summary>
    /// DigitalIndicatorStationDutInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalIndicatorStationDutInfoView : UserControl
    {
        public event EventHandler OnCameraMaskStart;
        
        public DigitalIndicatorStationDutInfoView()
        {
            InitializeComponent();
        }

        private void UcDutInfoAndCameraStationView_OnMaskStart(object sender, EventArgs e)
        {
            // With no subscriber nothing is raised, and the incoming sender and arguments are
            // replaced rather than passed on.
            if (OnCameraMaskStart != null)
                OnCameraMaskStart(this, EventArgs.Empty);
        }
    }
}
