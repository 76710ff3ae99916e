/*
 * Reaches a USB instrument through its virtual COM port. Open looks the port name up by vendor id,
 * product id and optional location. It then opens an inner iSerialPortClient fixed at 115200 baud,
 * 8 data bits, no parity and one stop bit, copying only encoding, timeouts and buffer sizes from
 * the USB settings. The inner client's DataReceived calls Poll here, which reads through that
 * client and passes the bytes on to OnReceived. Close unhooks that handler before dropping the
 * inner client.
 */
using System;
using System.Collections.Generic;
using Selbera.IO.USB;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// A USB link, made from <see cref="UsbCommSettings"/>: the instrument's virtual serial port
    /// (USB CDC), found by vendor id, product id and location.
    /// </summary>
    public class iUsbClient : CommClientBase
    {
        private iSerialPortClient _port;

        public iUsbClient(UsbCommSettings settings)
            : base(settings)
        {
        }

        public override bool IsOpen
        {
            get { return _port != null && _port.IsOpen; }
        }

        public override void Close()
        {
            if (_port != null)
            {
                // Unhooking first keeps late events of the closing port from calling Poll.
                _port.DataReceived -= PortDataReceived;
                _port.Close();
                _port = null;
            }
        }

        public override void Write(byte[] data)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The USB link is not open.");
            _port.Write(data);
        }

        protected override bool Open()
        {
            UsbCommSettings settings = Settings as UsbCommSettings;
            if (settings == null)
                return false;
            string portName = FindPortName(settings);
            if (portName == null)
                return false;
            SerialPortCommSettings serial = new SerialPortCommSettings(portName, 115200, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None);
            serial.Encoding = settings.Encoding;
            serial.ReadTimeout = settings.ReadTimeout;
            serial.WriteTimeout = settings.WriteTimeout;
            serial.ReadBufferSize = settings.ReadBufferSize;
            serial.WriteBufferSize = settings.WriteBufferSize;
            iSerialPortClient port = new iSerialPortClient(serial);
            // If Connect fails, the new client is left unused and Open returns false.
            if (!port.Connect())
                return false;
            port.DataReceived += PortDataReceived;
            _port = port;
            return true;
        }

        protected override void Poll()
        {
            // Local copy, since Close may null the field on another thread.
            iSerialPortClient port = _port;
            if (port == null)
                return;
            byte[] data;
            int count = port.Read(out data);
            if (count > 0)
                OnReceived(data, count);
        }

        private void PortDataReceived()
        {
            Poll();
        }

        /// <summary>
        /// The serial port of the matching device: the part in brackets of its friendly name,
        /// e.g. "USB Serial Device (COM7)" gives COM7.
        /// </summary>
        private static string FindPortName(UsbCommSettings settings)
        {
            List<DeviceProperties> devices = new List<DeviceProperties>();
            if (!USBDevice.Find(settings.Vid, settings.Pid, ref devices))
                return null;
            foreach (DeviceProperties device in devices)
            {
                // An empty Location accepts every matching device; the first one with a bracketed
                // name wins.
                if (!string.IsNullOrEmpty(settings.Location) && device.DeviceLocation != settings.Location)
                    continue;
                string name = device.FriendlyName ?? string.Empty;
                // Uses the last pair of brackets: in "USB Serial Device (COM7)" open is 18 and
                // close is 23, so Substring(19, 4) is taken. Names without such a pair are
                // skipped.
                int open = name.LastIndexOf('(');
                int close = name.LastIndexOf(')');
                if (open >= 0 && close > open)
                    return name.Substring(open + 1, close - open - 1);
            }
            return null;
        }
    }
}
