/*
 * View model that declares no members beyond an empty constructor. It provides only what
 * ViewModelBase supplies.
 */
using System.Net.Sockets;
using Selbera.Comm.Core;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using System.Windows;
using Selbera.CommTool.ADATool.Command;
using Selbera.CommTool.ADATool.DeviceComm.View;
using System.Windows.Controls;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    public class NetWorkServerViewModel : ViewModelBase
    {
        public NetWorkServerViewModel() { }
    }
}
