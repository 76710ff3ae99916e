/*
 * Serial-port settings, tagged with CommMode.SerialPort for the base CommSettings: port name, line
 * format, handshake and the DTR and RTS lines. The shortest constructor gives 9600 baud, 8 data
 * bits, one stop bit and no parity. The longest sets DTR, RTS and handshake on top of those.
 */
using System;
using System.IO.Ports;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Settings of a serial-port link.
    /// </summary>
    [Serializable]
    public class SerialPortCommSettings : CommSettings
    {
        public SerialPortCommSettings(string portName)
            : this(portName, 9600, 8, StopBits.One, Parity.None)
        {
        }

        public SerialPortCommSettings(string portName, int baudrate, int dataBits, StopBits stopBits, Parity parity)
            : base(CommMode.SerialPort)
        {
            PortName = portName;
            Baudrate = baudrate;
            DataBits = dataBits;
            StopBits = stopBits;
            Parity = parity;
            // Every constructor starts with no handshake; DTR and RTS stay false unless the
            // longest constructor sets them.
            Handshake = Handshake.None;
        }

        /// <summary>
        /// The port with its DTR and RTS lines and its handshake as well.
        /// </summary>
        public SerialPortCommSettings(string portName, int baudrate, int dataBits, StopBits stopBits, Parity parity, bool dtrEnable, bool rtsEnable, Handshake handshake)
            : this(portName, baudrate, dataBits, stopBits, parity)
        {
            DtrEnable = dtrEnable;
            RtsEnable = rtsEnable;
            Handshake = handshake;
        }

        /// <summary>
        /// Name of the port, e.g. COM3 or /dev/ttyUSB0.
        /// </summary>
        public string PortName { get; set; }

        public int Baudrate { get; set; }

        public int DataBits { get; set; }

        public StopBits StopBits { get; set; }

        public Parity Parity { get; set; }

        public Handshake Handshake { get; set; }

        public bool DtrEnable { get; set; }

        public bool RtsEnable { get; set; }

        public override string ToString()
        {
            // Gives, for example, COM3,9600,8,One,None; handshake, DTR and RTS are left out, so
            // two settings that differ only in those print the same.
            return string.Format("{0},{1},{2},{3},{4}", PortName, Baudrate, DataBits, StopBits, Parity);
        }
    }
}
