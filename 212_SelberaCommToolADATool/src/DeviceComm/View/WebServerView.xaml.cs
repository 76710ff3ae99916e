/*
 * Creates a WebServerViewModel, binds the control to it, and then passes the view to the model
 * through its view field. Model code can then reach this control, and it is also reachable through
 * the public wsvm field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Selbera.IO.USB;
using Selbera.Comm.Core;
using Selbera.CommTool.ADATool.Command;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using Selbera.CommTool.ADATool.DeviceComm.ViewModel;
using System.Windows.Threading;
using System.Net.Sockets;

namespace Selbera.CommTool.ADATool.DeviceComm.View
{
    /// <summary>
    /// Class WebServerView.
    /// </summary>
    public partial class WebServerView : UserControl
    {
        public WebServerViewModel wsvm = new WebServerViewModel();
        /// <summary>
        /// Constructor
        /// </summary>
        public WebServerView()
        {
            InitializeComponent();
            this.DataContext = wsvm;
            wsvm.view = this;
        }
    }
}
