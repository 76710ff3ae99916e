/*
 * Parses the profile's IP and port, picks socket settings according to which protocol entry is
 * selected, and opens the connection through the base class. On success it locks the web profile
 * controls; invalid input shows a warning instead.
 */
using Xceed.Wpf.AvalonDock.Layout;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using Selbera.Comm.Core;
using System;
using System.Net;
using System.Windows;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    public class WebDeviceCommViewModel : DeviceCommViewModelBase
    {
        public WebDeviceCommViewModel()
            : base()
        {

        }

        public override bool Open()
        {
            IPAddress iP;
            int port;
            // IPAddress.TryParse accepts IPv4 or IPv6 text. Both values must parse, or the warning
            // is shown and nothing is opened.
            if (IPAddress.TryParse(((WebProfileViewModel)Profile).IP, out iP) &&
                int.TryParse(((WebProfileViewModel)Profile).Port, out port))
            {
                // Protocol entry 1 passes false and entry 0 passes true as the third argument. If
                // the selection equals neither entry, settings keeps its previous value.
                if (((WebProfileViewModel)Profile).SelectedProtocol.Equals(((WebProfileViewModel)Profile).ProtocolList[1]))
                {
                    settings = new SocketCommSettings(iP, port, false);
                }

                if (((WebProfileViewModel)Profile).SelectedProtocol.Equals(((WebProfileViewModel)Profile).ProtocolList[0]))
                {
                    settings = new SocketCommSettings(iP, port, true);
                }
    
                if (base.Open())
                {
                    // Success needs both base.Open() and IsOpen. WebEnabled is set back to true
                    // only in Close.
                    if (ClientInstance.IsOpen == true)
                    {
                        ((WebProfileViewModel)Profile).WebEnabled = false;
                        return true;
                    }
                }

                return false;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("IP_OR_PORT_ERROR"), LanguageHelper.Manager.GetString("WARNING"),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }

        }

        public override void Close()
        {
            base.Close();
            ((WebProfileViewModel)Profile).WebEnabled = true;
        }
    }
}
