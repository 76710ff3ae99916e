/*
 * Gives CPPI version 2 drivers their request calls on top of CPPIBaseDevice. Its constructors pass
 * network, serial, USB, settings-based and ready-made links straight to the base. Each OnExecute
 * frames address, control byte, command and payload with iCPPICommand.Build, then hands the frame
 * to Exchange together with the command byte.
 */
using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for CPPI version 2 instruments, whose requests name address, control byte and
    /// a one-byte command code each time.
    /// </summary>
    [Serializable]
    public class CPPIV2BaseDevice : CPPIBaseDevice
    {
        public CPPIV2BaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public CPPIV2BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public CPPIV2BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public CPPIV2BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public CPPIV2BaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public CPPIV2BaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public CPPIV2BaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte address, byte control, byte command, byte[] data)
        {
            // A null payload becomes an empty array, so Build always gets data.
            return Exchange(analyseReturnValue, iCPPICommand.Build(address, control, command, data ?? new byte[0]), command);
        }

        public iResponse OnExecute(byte address, byte control, byte command, byte[] data)
        {
            // Accepts any reply without looking at its bytes and marks the result as true and
            // valid, so this call adds no check of its own beyond what Exchange does.
            AnalyseReturnValueHandler_Byte<bool> answered = (byte[] reply, out bool ok) =>
            {
                ok = true;
                return true;
            };
            return OnExecute(answered, address, control, command, data);
        }
    }
}
