/*
 * Builds serial-port settings from the profile's current selections and opens the connection
 * through the base class. On success it locks the serial profile controls and titles the docked
 * pane with the port name. Close removes that lock.
 */
using Xceed.Wpf.AvalonDock.Layout;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using Selbera.Comm.Core;
using System.Windows;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    public class SerialDeviceCommViewModel : DeviceCommViewModelBase
    {
        public SerialDeviceCommViewModel()
            : base()
        {

        }

        public override bool Open()
        {
            // settings is assigned first so it already holds the current port, baud rate, framing,
            // DTR/RTS and handshake choices when base.Open() runs. Each cast assumes Profile is a
            // SerialProfileViewModel and throws InvalidCastException otherwise.
            settings = new SerialPortCommSettings(((SerialProfileViewModel)Profile).SelectedSerialPort,
                                                   ((SerialProfileViewModel)Profile).SelectedBaudRate,
                                                   ((SerialProfileViewModel)Profile).SelectedDataBit,
                                                   ((SerialProfileViewModel)Profile).SelectedStopBit,
                                                   ((SerialProfileViewModel)Profile).SelectedParityBit,
                                                   ((SerialProfileViewModel)Profile).IsDTR,
                                                   ((SerialProfileViewModel)Profile).IsRTS,
                                                   ((SerialProfileViewModel)Profile).SelectedHandshake);

            if (base.Open())
            {
                // A true result from base.Open() is not enough on its own: the client must also
                // report IsOpen, otherwise the profile stays editable and false is returned.
                if (ClientInstance.IsOpen == true)
                {
                    ((SerialProfileViewModel)Profile).SerialEnabled = false;
                    view.anchor.Title = ((SerialProfileViewModel)Profile).SelectedSerialPort;
                    return true;
                }
            }

            return false;
        }

        public override void Close()
        {
            base.Close();
            ((SerialProfileViewModel)Profile).SerialEnabled = true;
        }
    }
}
