/*
 * Talks to a device named CC30 over the protocol of its CPPIV3BaseDevice base. Each public method
 * sends one fixed command code through the base OnExecute. For reads, it also passes a lambda that
 * checks the reply length, fills the out result and returns whether parsing succeeded. Measurement
 * functions travel as two-byte codes held in MeasureItemDic: setting a function looks a code up
 * forward, and decoding a reply searches the table in reverse. Every constructor hands its
 * transport arguments to the base and then applies the same default settings and name, and
 * IsExist, GetName and GetSN build device identification on top of the version, device-type and
 * serial-number reads.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Linq;

using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Comm.Common.Device.BaseDevicePlus;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using System.Net;
using Selbera.Comm.Devices.CC30.Enum;
using Selbera.Comm.Devices.CC30.Struct;


namespace Selbera.Comm.Devices.CC30.Base
{
    /// <summary>
    /// Backs the version, device-type, serial-number and manufacture-date interfaces with the read
    /// and write commands below.
    /// </summary>
    public class CC30Base
       : CPPIV3BaseDevice,
        IVersionReadable,
        IVersionStringReadable,
        IDevTypeModifiable,
        ISerialNumberModifiable,
        IManufactureDateModifiable
    {
        /// <summary>
        /// Command codes sent to the device as ushort. Outside the CC_ group, each setter is one
        /// above its getter, and the version and hardware-version reads have no setter. GetVersion
        /// and GetiVersion share 262.
        /// </summary>
        private static class CommandCode
        {
            public const ushort GetDevType = 258;
            public const ushort SetDevType = 259;
            public const ushort GetFactoryCode = 260;
            public const ushort SetFactoryCode = 261;
            public const ushort GetVersion = 262;
            public const ushort GetHardVersion = 264;
            public const ushort GetDiagTag = 266;
            public const ushort SetDiagTag = 267;
            public const ushort GetManufactureDate = 270;
            public const ushort SetManufactureDate = 271;
            public const ushort GetDeviceFactoryDate = 272;
            public const ushort SetDeviceFactoryDate = 273;
            public const ushort SetUploadState = 513;
            public const ushort SetUploadInterval = 514;
            public const ushort CC_SetMeasureFunction = 528;
            public const ushort CC_GetMeasureFunction = 529;
            public const ushort CC_GetMeasureValue = 530;
            public const ushort CC_SetMeasureZero = 531;
            public const ushort CC_GetMeasureZero = 532;
        }

        /// <summary>
        /// Two-byte function codes per MeasureItem. The enum aliases (U1, U10, U100, I, LoopPower)
        /// share values with these keys, so they resolve to the same entries. Replies are matched
        /// back by reading each pair as one Int16, so every pair must stay unique or the reverse
        /// lookup picks the last match.
        /// </summary>
        public Dictionary<MeasureItem, byte[]> MeasureItemDic = new Dictionary<MeasureItem, byte[]>()
        {
            { MeasureItem.Ch_meas_V_100mV, new byte[2]}, 
            { MeasureItem.Ch_meas_V_1V, new byte[]{0,1}},
            { MeasureItem.Ch_meas_V_10V, new byte[]{0,2}},
            { MeasureItem.Ch_meas_mA_SINK, new byte[]{1,0}},
            { MeasureItem.Ch_meas_mA_SRC, new byte[]{1,1}},
            { MeasureItem.Ch_meas_HART_0, new byte[]{2,0}}, 
            { MeasureItem.Ch_meas_HART_1, new byte[]{2,1}}
        };


        public CC30Base(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public CC30Base(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CC30Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial shortcut that opens the port at 115200 baud, 8 data bits, one stop bit and no
        /// parity, the same values ConstructDefaultInfo registers.
        /// </summary>
        public CC30Base(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 115200, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public CC30Base(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public CC30Base(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs in every constructor after the base is built, so the default comm settings and the
        /// initial Name apply whatever transport was chosen. GetName later overwrites Name with the
        /// type the device reports.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 115200, 8, StopBits.One, Parity.None));
            Name = "CC30";
        }

        #region protocol v3 interface

        /// <summary>
        /// Sends the same command as GetVersion but parses the first returned string into an
        /// iVersion. An empty reply array makes the parse report failure with a default result.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            return OnExecute<iVersion>(
                (string[] returnValue, out iVersion result) =>
                {
                    result = default(iVersion);

                    if (returnValue.Length > 0)
                    {
                        result = iAnalyzer.SELVENOVersionToiVersion(returnValue[0]);
                        return true;
                    }
                    else
                        return false;
                },
                CommandCode.GetVersion);
        }

        /// <summary>
        /// 获取硬件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetHardVersion()
        {
            // Hands back the reply string from the base OnExecute overload with no parsing in this
            // class; GetVersion and GetDevType work the same way.
            return OnExecute(CommandCode.GetHardVersion);
        }

        /// <summary>
        /// 获取软件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            return OnExecute(CommandCode.GetVersion);
        }

        /// <summary>
        /// 获取设备类型（厂商名称）
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            return OnExecute(CommandCode.GetDevType);
        }

        /// <summary>
        /// 设置设备类型（厂商名称）
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetDevType(string type)
        {
            // Writes of the device type, serial number and diagnostic tag all use the string
            // overload of OnExecute with the same argument 16.
            return OnExecute(CommandCode.SetDevType, type, 16);
        }

        /// <summary>
        /// 获取厂家序列号(出厂编码)
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSerialNumber()
        {
            return OnExecute(CommandCode.GetFactoryCode);
        }

        /// <summary>
        /// 设置厂家序列号(出厂编码)
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetSerialNumber(string code)
        {
            return OnExecute(CommandCode.SetFactoryCode, code, 16);
        }

        /// <summary>
        /// 获取生产时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetManufactureDate()
        {
            return OnExecute<DateTime>(
                (byte[] returnValue, out DateTime result) =>
                {
                    result = new DateTime();

                    // Reply layout: bytes 0-1 hold the year as an Int16 in machine byte order,
                    // byte 2 the month and byte 3 the day. Any other length counts as a failed
                    // parse.
                    if (returnValue.Length == 4)
                    {
                        result = new DateTime(BitConverter.ToInt16(returnValue, 0), returnValue[2], returnValue[3]);
                        return true;
                    }
                    else
                        return false;
                },
                CommandCode.GetManufactureDate);
        }

        /// <summary>
        /// 设置生产时间
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetManufactureDate(DateTime date)
        {
            // Mirrors the read layout: two year bytes from IntTo2ByteArrayLittleEndian, then month
            // and day, four bytes in all. The time of day is not sent.
            List<byte> parameter = iCPPIV3Command.IntTo2ByteArrayLittleEndian((ushort)date.Year).ToList();
            parameter.Add((byte)date.Month);
            parameter.Add((byte)date.Day);
            return OnExecute(CommandCode.SetManufactureDate, parameter.ToArray());
        }

        /// <summary>
        /// 获取设备出厂时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetDeviceFactoryDate()
        {
            return OnExecute<DateTime>(
                (byte[] returnValue, out DateTime result) =>
                {
                    result = new DateTime();

                    // Uses the same four-byte year, month, day layout as GetManufactureDate.
                    if (returnValue.Length == 4)
                    {
                        result = new DateTime(BitConverter.ToInt16(returnValue, 0), returnValue[2], returnValue[3]);
                        return true;
                    }
                    else
                        return false;
                },
                CommandCode.GetDeviceFactoryDate);
        }

        /// <summary>
        /// 设置设备出厂时间
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetDeviceFactoryDate(DateTime date)
        {
            // Uses the same four-byte encoding as SetManufactureDate.
            List<byte> parameter = iCPPIV3Command.IntTo2ByteArrayLittleEndian((ushort)date.Year).ToList();
            parameter.Add((byte)date.Month);
            parameter.Add((byte)date.Day);
            return OnExecute(CommandCode.SetDeviceFactoryDate, parameter.ToArray());
        }

        /// <summary>
        /// 获取诊断 TAG
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDiagnosticTag()
        {
            return OnExecute(CommandCode.GetDiagTag);
        }

        /// <summary>
        /// 设置诊断 TAG
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticTag(string tag)
        {
            return OnExecute(CommandCode.SetDiagTag, tag, 16);
        }

        /// <summary>
        /// CC- 设置测量功能
        /// </summary>
        /// <param name="measureItem"></param>
        /// <returns></returns>
        public iResponse SetMeasureFunction(MeasureItem measureItem)
        {
            byte[] result;            

            MeasureItemDic.TryGetValue(measureItem, out result);
            return OnExecute(CommandCode.CC_SetMeasureFunction, result);
        }

        /// <summary>
        /// CC- 获取测量功能
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureItem> GetMeasureFunction()
        {
            return OnExecute<MeasureItem>(
                (byte[] returnValue, out MeasureItem result) =>
                {
                    result = MeasureItem.Ch_meas_V_100mV;
                    if (returnValue.Length == 2)
                    {
                        // The two reply bytes and each table code are read as Int16 and compared,
                        // so a reply of {1,1} matches Ch_meas_mA_SRC. If nothing matches,
                        // LastOrDefault yields a default pair whose Key is the enum's zero value,
                        // so an unknown code reads as Ch_meas_V_100mV.
                        result = MeasureItemDic.Where(t=>BitConverter.ToInt16(t.Value, 0)==BitConverter.ToInt16(returnValue, 0)).LastOrDefault().Key;
                        return true;
                    }
                    else
                        return false;
                },
                CommandCode.CC_GetMeasureFunction);
        }

        /// <summary>
        /// CC- 获取测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureValue> GetMeasureValue()
        {
            return OnExecute<MeasureValue>(
                (byte[] returnValue, out MeasureValue result) =>
                {
                    result = new MeasureValue();
                    // Expects an 18-byte reply. Bytes 0 and 17 form the function code, bytes 1-8
                    // hold the reading as a double, and bytes 9-16 hold the AD value as a double.
                    if (returnValue.Length == 18)
                    {
                        // The function code sits around the two doubles, so its first and last
                        // bytes are joined again before the same Int16 reverse lookup that
                        // GetMeasureFunction uses.
                        byte[] temp = new byte[] { returnValue[0], returnValue[17] };
                        result.Item = MeasureItemDic.Where(t => BitConverter.ToInt16(t.Value, 0) == BitConverter.ToInt16(temp, 0)).LastOrDefault().Key;
                        double value = BitConverter.ToDouble(returnValue, 1);

                        switch (result.Item)
                        {                            
                            case MeasureItem.Ch_meas_mA_SINK:
                            case MeasureItem.Ch_meas_mA_SRC:
                                // Current readings are multiplied by 1000 and tagged mA, so a raw
                                // 0.02 becomes 20 mA. Voltage readings keep their raw value in V,
                                // and HART items get an unknown unit.
                                result.Value = new PhysicalQuantity(value * 1000, CurrentUnit.mA);
                                break;
                            case MeasureItem.Ch_meas_V_100mV:
                            case MeasureItem.Ch_meas_V_1V:
                            case MeasureItem.Ch_meas_V_10V:
                                result.Value = new PhysicalQuantity(value, VoltageUnit.V);
                                break;
                            case MeasureItem.Ch_meas_HART_0:
                            case MeasureItem.Ch_meas_HART_1:
                                result.Value = new PhysicalQuantity(value, Unit.unknown);
                                break;
                            default:
                                break;
                        }
                        // The AD value is stored raw and unscaled for every item.
                        result.ADValue = BitConverter.ToDouble(returnValue, 9);
                        return true;
                    }
                    else
                        return false;
                },
                CommandCode.CC_GetMeasureValue);
        }

        /// <summary>
        /// 设置测量调零状态
        /// </summary>
        /// <param name="state">Open:打开；Close:关闭</param>
        /// <returns></returns>
        public iResponse SetMeasureZero(OpenCloseState state)
        {
            // The only command in this class given an explicit iPolicy (3000, 100, 2). The payload
            // is one byte: 0x01 for Open and 0x00 for Close.
            return OnExecute(CommandCode.CC_SetMeasureZero, 
                new iPolicy(3000, 100, 2), 
                new byte[] {
                    state == OpenCloseState.Open ? (byte)0x01 : (byte)0x00
                });
        }

        /// <summary>
        /// CC- 获取测量调零状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureZero()
        {
            return OnExecute<OpenCloseState>(
                (byte[] returnValue, out OpenCloseState result) =>
                {
                    result = OpenCloseState.Close;
                    if (returnValue.Length == 1)
                    {
                        // Only 0x01 means Open; any other single byte reads as Close.
                        if (returnValue[0] == 0x01)
                            result = OpenCloseState.Open;
                        return true;
                    }
                    else
                        return false;
                },
                CommandCode.CC_GetMeasureZero);
        }

        /// <summary>
        /// 开关指定通道的自动上传
        /// </summary>
        /// <param name="state">开启\关闭</param>
        /// <returns></returns>
        public iResponse SetUploadState(OpenCloseState state)
        {
            // The payload is two bytes: the state flag (0x01 or 0x00) followed by a fixed 0x00.
            byte[] bytes = new byte[]{state == OpenCloseState.Open ? (byte)0x01 : (byte)0x00, (byte)0x00};
            return OnExecute(CommandCode.SetUploadState, bytes);
        }

        /// <summary>
        /// 设置指定通道的自动上传间隔
        /// </summary>
        /// <param name="interval">上传间隔</param>
        /// <returns></returns>
        public iResponse SetUploadInterval(ushort interval)
        {
            // The interval goes out as the two bytes built by IntTo2ByteArrayLittleEndian, and any
            // ushort from 0 to 65535 is passed on without checks.
            return OnExecute(CommandCode.SetUploadInterval, iCPPIV3Command.IntTo2ByteArrayLittleEndian(interval));
        }
        #endregion

        public override bool IsExist()
        {
            iResponse<iVersion> iVersionResult = GetiVersion();
            if (iVersionResult.IsCorrect)
            {
                // The device counts as present only if the version parses and its Prefix ends with
                // "EM". A failed read or any other prefix gives false.
                if (iVersionResult.Result.Prefix.EndsWith("EM"))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        public override string GetName()
        {
            iResponse<string> responseDevType = GetDevType();
            if (responseDevType.IsCorrect)
            {
                // Caches the reported type in Name. On failure, Name keeps its earlier value (e.g.
                // "CC30" from ConstructDefaultInfo) and the caller gets an empty string.
                Name = responseDevType.Result;
                return responseDevType.Result;
            }
            else
            {
                return string.Empty;
            }
        }

        public override string GetSN()
        {
            iResponse<string> responseManufacturerCode = GetSerialNumber();
            if (responseManufacturerCode.IsCorrect)
            {
                // Caches the serial number in SN. A failed read returns an empty string and leaves
                // SN unchanged.
                SN = responseManufacturerCode.Result;
                return responseManufacturerCode.Result;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
