/*
 * Plain serializable record of a serial port server's type, name, IP address and MAC, plus the
 * first port number and the count of ports.
 */
using System;
using System.Net;
using Cal2.Util;

namespace Cal2.Device.Communications
{
    [Serializable]
    public class SerialPortServerInfo
    {
        public SerialPortServerType Type { get; set; }

        public string ServerName { get; set; }

        public IPAddress IPAddress { get; set; }

        public int StartPortNumber { get; set; }

        public int PortCount { get; set; }

        public string MAC { get; set; }
    }
}
