using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for SCPI instruments that can echo each command before the reply. While
    /// <see cref="IsSupportECHO"/> is set, the echoed command line is dropped from each reply.
    /// </summary>
    [Serializable]
    public class SCPI_ECHO_BaseDevice : SCPIBaseDevice
    {
        public SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public SCPI_ECHO_BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public SCPI_ECHO_BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public SCPI_ECHO_BaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public SCPI_ECHO_BaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public SCPI_ECHO_BaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// Whether the instrument echoes each command line before its reply.
        /// </summary>
        public bool IsSupportECHO { get; set; }

        /// <summary>
        /// As <see cref="SCPIBaseDevice.AnalyseResult"/>, without the echoed command line.
        /// </summary>
        public override bool AnalyseResult(out string value, out iErrorCode errorCode, iResult result)
        {
            if (!base.AnalyseResult(out value, out errorCode, result))
                return false;
            if (!IsSupportECHO)
                return true;
            string command = result.GetCommandString().Trim();
            string text = result.GetResultString().Replace("\0", "").Replace("\r", "");
            string[] lines = text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int first = lines.Length > 1 && lines[0].Trim() == command ? 1 : 0;
            value = string.Join(";", lines, first, lines.Length - first).Trim();
            if (value.Length == 0)
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
            return true;
        }
    }
}
