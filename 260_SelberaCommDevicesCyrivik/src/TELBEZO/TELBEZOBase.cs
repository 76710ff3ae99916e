/*
 * Drives calibrators of the C, ITC, TELBEZO, MTC and ETC models over the Cyrivik binary protocol.
 * Each command is built with BinaryHelper.GetCommandBuffer, sent through OnExecute or
 * OnExecuteCheckError, and its reply is decoded in a handler delegate. A successful GetDeviceInfo,
 * which SetLogOn and GetTemperatureRange both call, sets the inherited isLogon flag, and SetLogOff
 * clears it. The serial-number, temperature, unit and setpoint commands call CheckLogon first and
 * return without sending anything when it fails. The target temperature is never read back from
 * the device: SetTargetTemperature caches the last accepted value and GetTargetTemperature returns
 * that cache.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;
using System.Text;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;
using Selbera.Domain;

namespace Selbera.Comm.Devices.Cyrivik.TELBEZO
{
    /// <summary>
    /// Driver for the C and TELBEZO family of calibrators. It speaks the binary Cyrivik protocol over a
    /// serial port. GetDeviceInfo fills in the model, the protocol and firmware versions, and sets
    /// the logon flag.
    /// </summary>
    public class TELBEZOBase : CyrivikBinaryDeviceBase
    { /// <summary>
        /// 回复命令的结束标志
        /// </summary>
        public const char RESPONSE_TERMINATOR = (char)4;
        #region 构造函数
        /// <summary>
        /// Both constructors pass the port name or settings to the base constructor unchanged and
        /// add no setup of their own.
        /// </summary>
        public TELBEZOBase(string serialPortName)
            : base(serialPortName)
        {

        }
        public TELBEZOBase(CommSettings settings)
            : base(settings)
        {

        }
        #endregion

        #region base class method
        public override void ConstructDefaultInfo()
        {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                   true,
                   true,
                   true, 
                   9600, 
                   8, 
                   StopBits.One, 
                   Parity.None
                   )
               );
            Name = "ATC";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();
            Policy.RequestTimeOut = 3000;
            Policy.TryCount = 3;

            // RetryCount (2) and Policy.TryCount (3) are assigned independently here, and neither
            // is derived from the other.
            this.RetryCount = 2;
            RetryTimeSpan = 300;//重试间隔
        }
        #endregion
        /// <summary>
        /// 当前的目标温度
        /// </summary>
        public Temperature CurrentTargetTemperature
        { get; set; }

        #region 型號和名稱庫
        /// <summary>
        ///  型號和名稱庫
        /// </summary>
        public static readonly Dictionary<UInt16, string> InstrumentNames = new Dictionary<ushort, string>(){
            {2091, "C-140"    },
            {2092, "C-320"    },
            {2093, "C-320-2"  },
            {2094, "C-650"    },
            {2095, "C-650-2"  },
            {2096, "ITC-155 A"},
            {2097, "ITC-320 A"},
            {2098, "ITC-650 A"},
            {2099, "TELBEZO-140 A"},
            {2100, "TELBEZO-320 A"},
            {2101, "TELBEZO-320 B"},
            {2102, "TELBEZO-650 A"},
            {2103, "TELBEZO-650 B"},
            {2104, "MTC-140 A"},
            {2105, "MTC-320 A"},
            {2106, "MTC-320 B"},
            {2107, "MTC-650 A"},
            {2108, "MTC-650 B"},
            {2109, "TELBEZO-1200 A"},
            {2200, "ETC-125 A"},
            {2201, "ETC-400 A"},
            {2202, "ETC-400 R"}
        };

        /// <summary>
        /// 根据设备返回的型号编号获取型号名称
        /// </summary>
        private static string GetModelStr(byte[] buffer, int startIndex)
        {
            // Returns an empty string for a null or too-short buffer, or for a number missing from
            // InstrumentNames; for example, 2099 gives "TELBEZO-140 A".
            if (buffer == null || buffer.Length < startIndex + 2)
                return string.Empty;
            UInt16 modelNo = IBitConverter.ToUInt16(buffer, startIndex, false);
            string name = string.Empty;
            if (InstrumentNames.ContainsKey(modelNo))
                name = InstrumentNames[modelNo];
            return name;
        }
        #endregion 型號和名稱庫
        #region 型號和控制溫度范围
        /// <summary>
        /// Keyed by the exact model names, spaces included, that GetModelStr returns. Each of the
        /// 22 names in InstrumentNames has an entry here.
        /// </summary>
        public static readonly Dictionary<string, TemperatureRange> ControlRanges =
            new Dictionary<string, TemperatureRange>(){
            {"C-140"   ,new TemperatureRange(-40,  140 ,TemperatureUnit.C)},//c580
            {"C-320", new TemperatureRange(0,  320     ,TemperatureUnit.C)},//c580
            {"C-320-2" , new TemperatureRange(0,  320  ,TemperatureUnit.C)},//c580
            {"C-650"   ,new TemperatureRange(0,  650   ,TemperatureUnit.C)},//c580
            {"C-650-2" ,new TemperatureRange(0,  650   ,TemperatureUnit.C)},//c580
            {"ITC-155 A",new TemperatureRange(-40,155  ,TemperatureUnit.C)},//iTC
            {"ITC-320 A",new TemperatureRange(0, 320   ,TemperatureUnit.C)},//iTC
            {"ITC-650 A",new TemperatureRange(0, 650   ,TemperatureUnit.C)},//iTC
            {"TELBEZO-140 A",new TemperatureRange(-25, 140 ,TemperatureUnit.C)},//telbeZo
            {"TELBEZO-320 A",new TemperatureRange(0, 320   ,TemperatureUnit.C)},//telbeZo
            {"TELBEZO-320 B",new TemperatureRange(0, 320   ,TemperatureUnit.C)},//telbeZo
            {"TELBEZO-650 A",new TemperatureRange(0, 650   ,TemperatureUnit.C)},//telbeZo
            {"TELBEZO-650 B",new TemperatureRange(0, 650   ,TemperatureUnit.C)},//telbeZo
            {"MTC-140 A",new TemperatureRange(-40, 140 ,TemperatureUnit.C)},//mTC
            {"MTC-320 A",new TemperatureRange(0, 320   ,TemperatureUnit.C)},//mTC
            {"MTC-320 B",new TemperatureRange(0, 320   ,TemperatureUnit.C)},//mTC
            {"MTC-650 A",new TemperatureRange(0, 650   ,TemperatureUnit.C)},//mTC
            {"MTC-650 B",new TemperatureRange(0, 650   ,TemperatureUnit.C)},//mTC
            {"TELBEZO-1200 A",new TemperatureRange(0, 1200 ,TemperatureUnit.C)},
            {"ETC-125 A",new TemperatureRange(-40, 125 ,TemperatureUnit.C)},
            {"ETC-400 A",new TemperatureRange(0, 400   ,TemperatureUnit.C)},
            {"ETC-400 R",new TemperatureRange(0, 400   ,TemperatureUnit.C)}
            };
        #endregion 型號和名稱庫
        #region 代理函数
        /// <summary>
        /// 处理从设备接收的查询设备序列号的返回值
        /// </summary>
        /// <param name="returnValue">从设备接收的数据</param>
        /// <param name="result">序列号的字符串表示</param>
        /// <returns>如果从设备接收的数据符合通信协议返回真，否则返回假</returns>
        private bool GetSNRValueAnalyseHandler(byte[] returnValue, out string result)
        {
            result = null;
            byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);

            // The last payload byte is not part of the serial number, so the payload must hold at
            // least two bytes; for example, 7 bytes give a 6-character SN, which is also stored in
            // the SN property.
            if (data != null && data.Length > 1)
            {
                SN = Encoding.ASCII.GetString(data, 0, data.Length - 1);
                result = SN;
                return true;
            }
            else
                return false;
        }
        #endregion
        public override bool IsExist()
        {
            try
            {
                // Presence is inferred from a non-empty serial number. A failed logon check, an
                // unusable reply or any exception all report the device as absent.
                string sn = GetSN();

                if (!string.IsNullOrEmpty(sn))
                {
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        public override string GetSN()
        {
            // CheckLogon gets true here, whereas the other guarded commands pass false. On failure
            // an empty string is returned, and SN keeps its earlier value because it is cleared
            // only afterwards.
            if (!CheckLogon(true))
                return "";
            SN = string.Empty;
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(9);
            AnalyseReturnValueHandler_Byte<string> del = GetSNRValueAnalyseHandler;
            var response = this.OnExecute(del, sentBuffer);
            return response.Result;
        }
        /// <summary>
        ///  发送获取设备信息的命令
        /// </summary>
        /// <returns>包含执行过程中的通信数据，通信结果，设备相关的信息</returns>
        public override iResponse GetDeviceInfo()
        {
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(1);
            AnalyseReturnValueHandler_Byte del = (returnValue) =>
            {
                byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);
                // The model is set from the first two bytes before the 6-byte check. Only a full
                // payload also sets the version strings and the logon flag.
                model = GetModelStr(data, 0);
                if (!(data == null || data.Length < 6))
                {
                    UInt16 protocol = IBitConverter.ToUInt16(data, 2, false);
                    UInt16 softNo = IBitConverter.ToUInt16(data, 4, false);
                    // A dot is inserted after the first digit, so 12 becomes "1.2" and 205 becomes
                    // "2.05".
                    protocolVersion = (protocol).ToString().Insert(1, ".");
                    softversion = (softNo).ToString().Insert(1, ".");
                    // This is the only place in this class that sets isLogon to true; SetLogOn and
                    // GetTemperatureRange reach it through this method.
                    isLogon = true;
                    return true;
                }
                else
                    return false;

            };
            return OnExecuteCheckError(del, sentBuffer);
        }

        public override iResponse SetLogOn()
        {
            iResponse response = GetDeviceInfo();
            // The info query's content, correctness and error code are copied into a plain
            // iResponse; a correct result means isLogon was set.
            iResponse result = new iResponse(response.Content, response.IsCorrect, response.ErrorCode);

            return result;
        }

        public override iResponse SetLogOff()
        {
            // The flag is cleared before the command goes out, so the driver counts itself logged
            // off even if the device rejects or misses the command.
            isLogon = false;
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(2);
            iResponse result = OnExecuteCheckError(sentBuffer);
            return result;
        }

        /// <summary>
        /// 设置目标温度
        /// </summary>
        /// <param name="celsius">目标温度值</param>
        /// <returns> 包含该次执行过程的信息和结果的对象</returns>
        override public iResponse SetTargetTemperature(Temperature celsius)
        {
            //初始化设备检查 
            if (!CheckLogon(false))
                return new iResponse(new List<iResult>(), iErrorCode.Fault0000);

            // The request carries the value converted to the unit parsed from "℃", while the cache
            // below keeps the caller's original value and unit.
            Temperature celsiusData = Temperature.ConvertTo(celsius,Unit.Parse("℃"));
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x04, IBitConverter.GetBytes((float)celsiusData.Value, false));
            iResponse response = OnExecuteCheckError(sentBuffer);
            // CurrentTargetTemperature changes only when the device accepts the command, so
            // GetTargetTemperature does not report a value the device refused.
            if (response.IsCorrect)
                CurrentTargetTemperature = new Temperature(celsius.Value, celsius.Unit);
            return response;
        }

        public iResponse<KeyValuePair<Unit, int>> GetTempeatureUnit()
        {
            //初始化设备检查
            if (!CheckLogon(false))
                return new iResponse<KeyValuePair<Unit, int>>(new List<iResult>(), iErrorCode.Fault0000);
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x0d);
            AnalyseReturnValueHandler_Byte<KeyValuePair<Unit, int>> del = (byte[] returnValue, out KeyValuePair<Unit, int> result) =>
            {
                Unit mode = TemperatureUnit.C;
                int tolerance = 1;
                result = new KeyValuePair<Unit, int>();
                byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);
                // Only byte 0 is read, so any non-empty payload is accepted.
                if (!(data == null || data.Length == 0))
                {
                    byte mode0 = data[0];
                    // Bit 0 selects the unit and bit 1 the tolerance value: 0x03 gives (F, 1),
                    // 0x02 gives (C, 1) and 0x01 gives (F, 0). Kelvin is never reported.
                    mode = (mode0 & 0x01) == 1 ? TemperatureUnit.F : TemperatureUnit.C;
                    tolerance = ((mode0 & 0x02) == 0x02) ? 1 : 0;
                    result = new KeyValuePair<Unit, int>(mode, tolerance);
                    return true;
                }
                else
                    return false;
            };
            return this.OnExecute(del, sentBuffer);
        }

        public iResponse SetTemperatureUnit(Unit unit)
        {
            //初始化设备检查
            if (!CheckLogon(false))
                return new iResponse(new List<iResult>(), iErrorCode.Fault0000);
            // Only Fahrenheit maps to 1; every other unit, Kelvin included, is sent as 0.
            byte unitByte = (byte)((unit.Value == TemperatureUnit.F.Value) ? 1 : 0);
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x0e, new byte[] { unitByte });
            iResponse response = OnExecuteCheckError(sentBuffer);
            return response;
        }

        public iResponse<double> GetMaxSetpoint()
        {
            //初始化设备检查
            if (!CheckLogon(false))
                return new iResponse<double>(new List<iResult>(), iErrorCode.Fault0000);
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x11);
            AnalyseReturnValueHandler_Byte<double> del = (byte[] returnValue, out double result)  =>
            {
                // 100.0 is only a placeholder left in result when the payload has fewer than 4
                // bytes and the handler returns false.
                result = 100.0;
                byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);
                if (!(data == null || data.Length < 4))
                {
                    result = IBitConverter.ToSingle(data, 0, false);
                    return true;
                }
                else
                    return false;
            };
            return this.OnExecute(del, sentBuffer);
        }

        public override iResponse<Temperature> GetCurrentTemperature()
        {
            //初始化设备检查
            if (!CheckLogon(false))
                return new iResponse<Temperature>(new List<iResult>(), iErrorCode.Fault0000);

            // Unlike the target, the current temperature is read from the device with command
            // 0x1d. The float at offset 0 of a payload of at least 4 bytes is labelled Celsius.
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x1d);
             AnalyseReturnValueHandler_Byte<Temperature> del = (byte[] returnValue,out Temperature result)=>
            {
                result = Temperature.Empty;
                byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);
                if (!(data == null || data.Length < 4))
                {
                    result = new Temperature(IBitConverter.ToSingle(data, 0, false), TemperatureUnit.C);
                    return true;
                }
                else
                    return false;
            };
             return this.OnExecute(del, sentBuffer);
        }

        /// <summary>
        /// No request is sent. After the logon check this returns the cached
        /// CurrentTargetTemperature with an empty exchange list and a new iErrorCode, so the value
        /// reflects only the last accepted SetTargetTemperature on this instance, in the caller's
        /// unit.
        /// </summary>
        public override iResponse<Temperature> GetTargetTemperature()
        {
            //初始化设备检查
            if (!CheckLogon(false))
                return new iResponse<Temperature>(new List<iResult>(), iErrorCode.Fault0000);
            //返回设置端保存的数值

            return new iResponse<Temperature>(new List<iResult>(), true, new iErrorCode(),CurrentTargetTemperature);
        }
        public override iResponse<TemperatureRange> GetTemperatureRange()
        {
            // This method does not call CheckLogon, but the GetDeviceInfo it sends sets isLogon on
            // success. It fails with TemperatureRange.Empty when the query fails or the model name
            // is not in ControlRanges.
            iResponse response = GetDeviceInfo();
            if (response.IsCorrect && ControlRanges.ContainsKey(model))
            {
                return new iResponse<TemperatureRange>(response.Content, true, response.ErrorCode, ControlRanges[model]);
            }
            else
                return new iResponse<TemperatureRange>(response.Content, false, response.ErrorCode, TemperatureRange.Empty);
        }
    }
}
