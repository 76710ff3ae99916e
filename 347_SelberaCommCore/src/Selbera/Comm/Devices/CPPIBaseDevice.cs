using System;
using System.Collections.Generic;
using System.Threading;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for instruments that speak the CPPI binary protocol. A request is the frame
    /// <see cref="iCPPICommand"/> builds from <see cref="Address"/>, <see cref="Control"/> and the
    /// command code; the reply has the same layout and its data go to the driver's handler.
    /// </summary>
    [Serializable]
    public class CPPIBaseDevice : BaseDevice
    {
        public CPPIBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public CPPIBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public CPPIBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public CPPIBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public CPPIBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public CPPIBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public CPPIBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// The address (FLAG byte) of the device.
        /// </summary>
        public byte Address { get; set; } = 0xFF;

        /// <summary>
        /// The control byte sent before the command code.
        /// </summary>
        public byte Control { get; set; }

        /// <summary>
        /// Sends the command with its data up to RetryCount + 1 times, waiting RetryTimeSpan ms
        /// between tries, until the reply frame checks out and
        /// <paramref name="analyseReturnValue"/> turns its data into a value (Fault3001 when it
        /// does not). No reply gives Fault0000, a broken frame Fault2001, the reply to another
        /// command Fault2002.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, ushort command, params byte[] data)
        {
            return Exchange(analyseReturnValue, iCPPICommand.Build(Address, Control, command, data ?? new byte[0]), command);
        }

        /// <summary>
        /// Sends the command with its data and checks that the device answered it.
        /// </summary>
        public iResponse OnExecute(ushort command, params byte[] data)
        {
            return OnExecute<bool>(Answered, command, data);
        }

        /// <summary>
        /// The exchange of one request frame: sent until a checked reply frame to
        /// <paramref name="command"/> comes, or the tries are used up.
        /// </summary>
        protected iResponse<T> Exchange<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte[] frame, ushort command, iPolicy policy = null)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                for (int attempt = 0; ; attempt++)
                {
                    iResult result = Execute(new iBinaryCommand(frame), policy);
                    results.Add(result);
                    byte[] data;
                    if (!result.IsCorrect)
                        errorCode = iErrorCode.Fault0000;
                    else if (!iCPPICommand.TryParse(result.Data, command, out data, out errorCode))
                    {
                    }
                    else
                    {
                        T value;
                        if (analyseReturnValue(data, out value))
                            return new iResponse<T>(results, value);
                        errorCode = iErrorCode.Fault3001;
                    }
                    if (attempt >= RetryCount)
                        break;
                    Thread.Sleep(RetryTimeSpan);
                }
                return new iResponse<T>(results, errorCode);
            }
        }

        private static bool Answered(byte[] data, out bool ok)
        {
            ok = true;
            return true;
        }
    }
}
