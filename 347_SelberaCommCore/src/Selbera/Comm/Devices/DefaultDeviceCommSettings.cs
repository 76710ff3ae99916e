using System;
using System.IO.Ports;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The communication defaults a driver declares for its device: the serial line values
    /// (taken when a driver is made from a bare port name) and three reply-handling flags.
    /// </summary>
    [Serializable]
    public class DefaultDeviceCommSettings
    {
        public DefaultDeviceCommSettings(bool IsEndCharRemovedInBuffer, bool IsEndCharRemovedInComplete, bool IsEchoReplyEnabled,
            int BaudRate, int DataBits, StopBits StopBits, Parity Parity)
        {
            this.IsEndCharRemovedInBuffer = IsEndCharRemovedInBuffer;
            this.IsEndCharRemovedInComplete = IsEndCharRemovedInComplete;
            this.IsEchoReplyEnabled = IsEchoReplyEnabled;
            this.BaudRate = BaudRate;
            this.DataBits = DataBits;
            this.StopBits = StopBits;
            this.Parity = Parity;
        }

        /// <summary>
        /// The terminator is removed from the bytes as they are buffered.
        /// </summary>
        public bool IsEndCharRemovedInBuffer { get; private set; }

        /// <summary>
        /// The terminator is removed from a complete reply.
        /// </summary>
        public bool IsEndCharRemovedInComplete { get; private set; }

        /// <summary>
        /// The device echoes each command before its reply.
        /// </summary>
        public bool IsEchoReplyEnabled { get; private set; }

        public int BaudRate { get; private set; }

        public int DataBits { get; private set; }

        public StopBits StopBits { get; private set; }

        public Parity Parity { get; private set; }

        /// <summary>
        /// Serial settings for <paramref name="portName"/> with these line values.
        /// </summary>
        public SerialPortCommSettings ToSerialPortCommSettings(string portName)
        {
            return new SerialPortCommSettings(portName, BaudRate, DataBits, StopBits, Parity);
        }
    }
}
