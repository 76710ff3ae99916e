using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.ModBus;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for Modbus RTU instruments: frames of station, function code, data and the
    /// Modbus CRC-16 (low byte first); register data is big-endian.
    /// </summary>
    [Serializable]
    public class ModbusBaseDevice : BaseDevice
    {
        public ModbusBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public ModbusBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public ModbusBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public ModbusBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public ModbusBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public ModbusBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public ModbusBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// A device on a serial port with the driver's defaults and the given DTR, RTS and
        /// handshake settings.
        /// </summary>
        public ModbusBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings, bool dtrEnable, bool rtsEnable, Handshake handshake)
            : this(LineSettings(serialPortName, defaultSettings, dtrEnable, rtsEnable, handshake))
        {
            SetDefaultDeviceCommSettings(defaultSettings);
        }

        private const byte ReadHoldingRegisters = 0x03;
        private const byte WriteSingleRegister = 0x06;

        /// <summary>
        /// The Modbus address of the device.
        /// </summary>
        public byte Station { get; set; } = 1;

        public ModBusType ModBusType { get; set; }

        /// <summary>
        /// Reads values out of register data.
        /// </summary>
        public ByteTransformBase ByteTransform { get; } = new ByteTransformBase();

        private static SerialPortCommSettings LineSettings(string serialPortName, DefaultDeviceCommSettings defaultSettings, bool dtrEnable, bool rtsEnable, Handshake handshake)
        {
            SerialPortCommSettings settings = defaultSettings.ToSerialPortCommSettings(serialPortName);
            settings.DtrEnable = dtrEnable;
            settings.RtsEnable = rtsEnable;
            settings.Handshake = handshake;
            return settings;
        }

        /// <summary>
        /// A request to read <paramref name="length"/> holding registers from the register
        /// <paramref name="address"/> (decimal text).
        /// </summary>
        public iBinaryCommand BuildReadRegisterCommand(string address, int length)
        {
            ushort start = ushort.Parse(address, NumberStyles.Integer, CultureInfo.InvariantCulture);
            return new iBinaryCommand(Frame(ReadHoldingRegisters, (byte)(start >> 8), (byte)start, (byte)(length >> 8), (byte)length));
        }

        /// <summary>
        /// Reads <paramref name="length"/> registers from <paramref name="address"/> (decimal
        /// text) with the read function <paramref name="function"/> (3 holding, 4 input); the
        /// result is the register bytes as the device sends them.
        /// </summary>
        public iResponse<byte[]> ReadModBusBase(byte function, string address, ushort length)
        {
            ushort start = ushort.Parse(address, NumberStyles.Integer, CultureInfo.InvariantCulture);
            iBinaryCommand command = new iBinaryCommand(Frame(function, (byte)(start >> 8), (byte)start, (byte)(length >> 8), (byte)length));
            return OnExecute((byte[] data, out byte[] registers) =>
            {
                registers = data;
                return true;
            }, command);
        }

        /// <summary>
        /// A request to write the two bytes (high, low) into the register
        /// <paramref name="address"/> (decimal text).
        /// </summary>
        public iBinaryCommand BuildWriteOneRegisterCommand(string address, byte[] data)
        {
            ushort start = ushort.Parse(address, NumberStyles.Integer, CultureInfo.InvariantCulture);
            return new iBinaryCommand(Frame(WriteSingleRegister, (byte)(start >> 8), (byte)start, data[0], data[1]));
        }

        /// <summary>
        /// Writes one register and checks the device's echo.
        /// </summary>
        public iResponse WriteOneRegister(string address, byte high, byte low)
        {
            return OnExecute(BuildWriteOneRegisterCommand(address, new[] { high, low }));
        }

        public iResponse WriteOneRegister(string address, short value)
        {
            return WriteOneRegister(address, (byte)(value >> 8), (byte)value);
        }

        /// <summary>
        /// Checks a reply: no reply gives Fault0000, a bad CRC Fault2001, another station or
        /// function Fault2002, a Modbus exception the device error of its code. The data are the
        /// register bytes of a read, or the echoed address and value of a write.
        /// </summary>
        public bool AnalyseResult(out byte[] data, out iErrorCode errorCode, iResult result)
        {
            data = new byte[0];
            errorCode = new iErrorCode();
            byte[] reply = result == null || !result.IsCorrect ? null : result.Data;
            if (reply == null || reply.Length < 5)
            {
                errorCode = iErrorCode.Fault0000;
                return false;
            }
            ushort crc = (ushort)new CRCEntity(CRCCoding.MODBUS_RTU_CRC16).Sum(Slice(reply, 0, reply.Length - 2));
            if (reply[reply.Length - 2] != (byte)crc || reply[reply.Length - 1] != (byte)(crc >> 8))
            {
                errorCode = iErrorCode.Fault2001;
                return false;
            }
            byte[] request = result.Command == null ? null : result.Command.Data;
            if (reply[0] != (request != null && request.Length > 0 ? request[0] : Station))
            {
                errorCode = iErrorCode.Fault2002;
                return false;
            }
            byte function = request != null && request.Length > 1 ? request[1] : reply[1];
            if (reply[1] == (byte)(function | 0x80))
            {
                errorCode = GetDeviceErrorCode(reply[2].ToString(CultureInfo.InvariantCulture));
                return false;
            }
            if (reply[1] != function)
            {
                errorCode = iErrorCode.Fault2002;
                return false;
            }
            if (function == ReadHoldingRegisters || function == 0x04)
            {
                int count = reply[2];
                if (reply.Length < 3 + count + 2)
                {
                    errorCode = iErrorCode.Fault2001;
                    return false;
                }
                data = Slice(reply, 3, count);
            }
            else
            {
                data = Slice(reply, 2, reply.Length - 4);
            }
            return true;
        }

        /// <summary>
        /// Sends the request up to RetryCount + 1 times, waiting RetryTimeSpan ms between
        /// tries, until the reply checks out and <paramref name="analyseReturnValue"/> turns its
        /// data into a value (Fault3001 when it does not).
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, iBinaryCommand command)
        {
            lock (ExecuteLock)
            {
                List<iResult> results = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();
                for (int attempt = 0; ; attempt++)
                {
                    iResult result = Execute(command);
                    results.Add(result);
                    byte[] data;
                    if (AnalyseResult(out data, out errorCode, result))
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

        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte[] command)
        {
            return OnExecute(analyseReturnValue, new iBinaryCommand(command));
        }

        /// <summary>
        /// Sends the request and checks the reply with <paramref name="analyseReturnValue"/>.
        /// </summary>
        public iResponse OnExecute(AnalyseReturnValueHandler_Byte analyseReturnValue, iBinaryCommand command)
        {
            AnalyseReturnValueHandler_Byte<bool> check = (byte[] data, out bool accepted) =>
            {
                accepted = analyseReturnValue(data);
                return accepted;
            };
            return OnExecute(check, command);
        }

        /// <summary>
        /// Sends a write request and checks that the device answered it.
        /// </summary>
        public iResponse OnExecute(iBinaryCommand command)
        {
            AnalyseReturnValueHandler_Byte<bool> answered = (byte[] data, out bool ok) =>
            {
                ok = true;
                return true;
            };
            return OnExecute(answered, command);
        }

        public iResponse OnExecuteCheckError(iBinaryCommand command)
        {
            return OnExecute(command);
        }

        public iResponse OnExecuteCheckError(byte[] command)
        {
            return OnExecute(new iBinaryCommand(command));
        }

        /// <summary>
        /// Station, function code and data, followed by the Modbus CRC-16 (low byte first).
        /// </summary>
        protected byte[] Frame(byte function, params byte[] data)
        {
            List<byte> frame = new List<byte> { Station, function };
            frame.AddRange(data);
            ushort crc = (ushort)new CRCEntity(CRCCoding.MODBUS_RTU_CRC16).Sum(frame.ToArray());
            frame.Add((byte)crc);
            frame.Add((byte)(crc >> 8));
            return frame.ToArray();
        }

        private static byte[] Slice(byte[] bytes, int start, int count)
        {
            byte[] part = new byte[Math.Max(0, count)];
            Array.Copy(bytes, start, part, 0, part.Length);
            return part;
        }
    }
}
