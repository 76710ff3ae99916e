using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Selbera.Comm.Common.Device.BaseDevicePlus
{
    /// <summary>
    /// Driver base for CPPI version 3 instruments: the CPPI frames of <see cref="CPPIBaseDevice"/>,
    /// with texts carried as ASCII in fixed-length, NUL-padded fields.
    /// </summary>
    [Serializable]
    public class CPPIV3BaseDevice : CPPIBaseDevice
    {
        public CPPIV3BaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public CPPIV3BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public CPPIV3BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public CPPIV3BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public CPPIV3BaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public CPPIV3BaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public CPPIV3BaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// Reads a text: the reply data as ASCII without the NUL padding.
        /// </summary>
        public iResponse<string> OnExecute(ushort command)
        {
            return OnExecute((string[] values, out string text) =>
            {
                text = values.Length > 0 ? values[0] : string.Empty;
                return true;
            }, command);
        }

        /// <summary>
        /// Reads the texts of the reply (the data split at NUL characters) and turns them into a
        /// value with <paramref name="analyseReturnValue"/>.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, ushort command)
        {
            return OnExecute((byte[] data, out T value) =>
                analyseReturnValue(Encoding.ASCII.GetString(data).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries), out value), command);
        }

        /// <summary>
        /// Writes a text as ASCII in a field of <paramref name="length"/> bytes, cut or padded
        /// with NUL.
        /// </summary>
        public iResponse OnExecute(ushort command, string text, int length)
        {
            byte[] field = new byte[length];
            byte[] bytes = Encoding.ASCII.GetBytes(text ?? string.Empty);
            Array.Copy(bytes, field, Math.Min(bytes.Length, length));
            return OnExecute(command, field);
        }

        /// <summary>
        /// Sends the command with its data under <paramref name="policy"/> and checks that the
        /// device answered it.
        /// </summary>
        public iResponse OnExecute(ushort command, iPolicy policy, byte[] data)
        {
            return Exchange((byte[] reply, out bool ok) =>
            {
                ok = true;
                return true;
            }, iCPPICommand.Build(Address, Control, command, data ?? new byte[0]), command, policy);
        }

        /// <summary>
        /// Resets the instrument. The code base knows no CPPI command code for a reset, so nothing
        /// is sent and the reply is <see cref="iErrorCode.Fault6000"/> (no command).
        /// </summary>
        public iResponse RST()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }
    }
}
