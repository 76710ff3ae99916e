/*
 * User control that creates a SendProfileViewModel and uses it as its DataContext. It also hands
 * the view model a back-reference to the control, so the view model can reach its view.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.Profile.View
{
    /// <summary>
    /// SendProfileView.xaml 的交互逻辑
    /// </summary>
    public partial class SendProfileView : UserControl
    {
        public SendProfileView()
        {
            InitializeComponent();
            this.DataContext = sdpvm;
            sdpvm.view = this;
        }
        public DeviceComm.ViewModel.DeviceCommViewModelBase dcbvm = null;
        public ViewModel.SendProfileViewModel sdpvm = new ViewModel.SendProfileViewModel();
    }
}
