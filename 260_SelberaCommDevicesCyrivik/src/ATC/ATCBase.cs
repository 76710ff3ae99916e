/*
 * Drives an ATC calibrator over the Cyrivik binary protocol. Each public command builds a request
 * with BinaryHelper.GetCommandBuffer from a command code and an optional payload, then sends it
 * through OnExecute or OnExecuteCheckError. Where a reply carries data, a handler delegate decodes
 * the payload returned by BinaryHelper.ResolveResponseBytes. GetDeviceInfo stores the model name
 * and version strings in inherited fields, and GetTemperatureRange calls it first and then looks
 * that stored model up in ControlRanges. The current and target temperatures both come from the
 * reply to command 0x03, read at different offsets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;
using Selbera.Domain;
namespace Selbera.Comm.Devices.Cyrivik.ATC
{
    /// <summary>
    /// Driver for the ATC family of calibrators, on the same binary protocol. Unlike the TELBEZO
    /// driver, its commands here do not check the logon state first, and it reads both the current
    /// and target temperatures from the device.
    /// </summary>
    public class ATCBase : CyrivikBinaryDeviceBase
    {
        /// <summary>
        /// 回复命令的结束标志
        /// </summary>
        public const char RESPONSE_TERMINATOR = (char)4;
        #region 构造函数
        /// <summary>
        /// Both constructors pass the port name or the settings to the base constructor unchanged
        /// and do no setup of their own.
        /// </summary>
        public ATCBase(string serialPortName)
            : base(serialPortName)
        {

        }
        public ATCBase(CommSettings settings)
            : base(settings)
        {
        }
        #endregion
        #region base class method
        /// <summary>
        /// The serial settings and retry policy are the same as for the TELBEZO driver: 9600 8N1, 3000
        /// ms timeout, 3 tries, and retries spaced 300 ms apart.
        /// </summary>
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

            // RetryCount (2) is a separate property from Policy.TryCount (3) set above; this
            // method assigns each one directly, and neither is derived from the other.
            this.RetryCount = 2;
            RetryTimeSpan = 300;//重试间隔
        }
        #endregion

        #region 型號和名稱庫
        /// <summary>
        ///  型號和名稱庫
        /// </summary>
        public static readonly Dictionary<UInt16, string> InstrumentNames = new Dictionary<ushort, string>(){
            {3021,  "ATC-155A"},
            {3022,  "ATC-320A"},
            {3023,  "ATC-650A"},
            {3024,  "ATC-156A"},
            {3025,  "ATC-157A"},
            {3026,  "ATC-125A"},
            {3027,  "ATC-140A"},
            {3028,  "ATC-250A"},
            {3121,  "ATC-155B"},
            {3122,  "ATC-320B"},
            {3123,  "ATC-650B"},
            {3124,  "ATC-156B"},
            {3125,  "ATC-157B"},
            {3126,  "ATC-125B"},
            {3127,  "ATC-140B"},
            {3128,  "ATC-250B"}
        };

        /// <summary>
        /// 根据设备返回的型号编号获取型号名称
        /// </summary>
        private static string GetModelStr(byte[] buffer, int startIndex)
        {
            // Two bytes are needed from startIndex. A null or shorter buffer yields an empty
            // string, and so does a model number missing from InstrumentNames, so callers see an
            // unknown model as "" rather than an exception.
            if (buffer == null || buffer.Length < startIndex + 2)
                return string.Empty;
            // The 16-bit model number is read with the same false flag used for every multi-byte
            // field in this driver; for example, 3121 maps to "ATC-155B".
            UInt16 modelNo = IBitConverter.ToUInt16(buffer, startIndex, false);
            string name = string.Empty;
            if (InstrumentNames.ContainsKey(modelNo))
                name = InstrumentNames[modelNo];
            return name;
        }
        #endregion 型號和名稱庫

        #region 型號和控制溫度范围
        /// <summary>
        /// Keyed by the model names from InstrumentNames, not by the numeric codes. Each of the 16
        /// names there has an entry, so any model that GetModelStr resolves has a range, while an
        /// empty model string finds none.
        /// </summary>
        public static readonly Dictionary<string, TemperatureRange> ControlRanges =
            new Dictionary<string, TemperatureRange>(){
            {"ATC-155A",new TemperatureRange(-40,155,TemperatureUnit.C)},
            {"ATC-320A",new TemperatureRange(0, 320,TemperatureUnit.C)},
            {"ATC-650A",new TemperatureRange(0, 650,TemperatureUnit.C)},
            {"ATC-156A",new TemperatureRange(-40, 155,TemperatureUnit.C)},
            {"ATC-157A",new TemperatureRange(-45, 155,TemperatureUnit.C)},
            {"ATC-125A",new TemperatureRange(-90, 125,TemperatureUnit.C)},
            {"ATC-140A",new TemperatureRange(-40, 140,TemperatureUnit.C)},
            {"ATC-250A",new TemperatureRange(0, 250,TemperatureUnit.C)},
            {"ATC-155B",new TemperatureRange(-40, 155,TemperatureUnit.C)},
            {"ATC-320B",new TemperatureRange(0,320,TemperatureUnit.C)},
            {"ATC-650B",new TemperatureRange(0, 650,TemperatureUnit.C)},
            {"ATC-156B",new TemperatureRange(-40, 155,TemperatureUnit.C)},
            {"ATC-157B",new TemperatureRange(-40, 155,TemperatureUnit.C)},
            {"ATC-125B",new TemperatureRange(-90, 125,TemperatureUnit.C)},
            {"ATC-140B",new TemperatureRange(-40, 140,TemperatureUnit.C)},
            {"ATC-250B",new TemperatureRange(0, 250,TemperatureUnit.C)}
            };
        #endregion 型號和名稱庫
        #region 代理函数
        /// <summary>
        /// 处理从设备接收的查询设备序列号的返回值
        /// </summary>
        /// <param name="returnValue">从设备接收的数据</param>
        /// <param name="result">序列号的字符串表示</param>
        /// <returns>如果从设备接收的数据符合通信协议返回真，否则返回假</returns>
        private bool GetSNRValueAnalyseHandler(byte[] returnValue,out string result)
        {
            // result starts as null, so a rejected reply leaves the caller with null rather than
            // an older serial number.
            result = null;
            byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);

            // At least two bytes are required because the last payload byte is dropped; for
            // example, a 9-byte payload gives an 8-character serial number. The decoded text is
            // also stored in SN.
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
                // The device counts as present when it accepts the remote-mode command. Any
                // exception during the exchange is treated as absence instead of being passed on.
                iResponse response = SetRemoteMode();
                return response.IsCorrect;
            }
            catch
            {
                return false;
            }
        }
        public override string GetSN()
        {
            // SN is cleared first so that, if the reply is rejected, the property does not keep a
            // serial number from an earlier call.
            SN = string.Empty;
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(9);
            AnalyseReturnValueHandler_Byte<string> del = GetSNRValueAnalyseHandler;
            var response = this.OnExecute(del, sentBuffer);
            return response.Result;
        }
        /// <summary>
        /// 10.发送 置入遥控模式 命令
        /// </summary>
        /// <returns>
        /// 包含执行过程中发生的通信数据和通信错误数据，通信执行结果，从设备相关的实体数据的对象
        /// </returns>
        /// <remarks>
        /// 设备类会在MEGA面板使用,该面板本身并不控制更改通讯模式，所以不调用此方法
        /// </remarks>
        public iResponse SetRemoteMode()
        {
            // Command 0x10 has no payload; only the error status of its reply is checked, and no
            // data is decoded.
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x10);
            iResponse result = OnExecuteCheckError(sentBuffer);
            return result;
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
                // The model is set before the length check. A payload of 2 to 5 bytes therefore
                // still updates the model even though the handler returns false, and a null or
                // 1-byte payload sets it to an empty string.
                model = GetModelStr(data, 0);
                if (!(data == null || data.Length < 6))
                {
                    UInt16 protocol = IBitConverter.ToUInt16(data, 2, false);
                    UInt16 softNo = IBitConverter.ToUInt16(data, 4, false);
                    // A dot is inserted after the first digit: 21 becomes "2.1" and 105 becomes
                    // "1.05", while a single digit such as 5 becomes "5.".
                    protocolVersion = (protocol).ToString().Insert(1, ".");
                    softversion = (softNo).ToString().Insert(1, ".");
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
            // Logging on here is only a device-info query, which also refreshes the model and
            // version strings; the returned response copies that query's content, correctness and
            // error code.
            iResponse result = new iResponse(response.Content, response.IsCorrect, response.ErrorCode);

            return result;
        }

        public override iResponse SetLogOff()
        {
            // Command 2 carries no payload, and only its error status is checked.
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(2);
            iResponse result = OnExecuteCheckError(sentBuffer);
            return result;
        }

        /// <summary>
        /// 设置目标温度
        /// </summary>
        /// <param name="celsius">目标温度值</param>
        /// <returns> 包含该次执行过程的信息和结果的对象</returns>
        public override iResponse SetTargetTemperature(Temperature celsius)
        {
            // The value is written as a 4-byte float in whatever unit the Temperature holds, with
            // no conversion here. Narrowing the double to a float can round it slightly.
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x04, IBitConverter.GetBytes((float)celsius.Value, false));
            iResponse response = OnExecuteCheckError(sentBuffer);
            return response;
        }

        public iResponse<KeyValuePair<Unit, int>> GetTempeatureUnit()
        {
            // Command 0x0d asks for the unit setting. The handler needs at least 5 payload bytes
            // even though it reads only bytes 0 and 2.
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x0d);

            // The tolerance is taken from byte 2 of the resolved payload.
            AnalyseReturnValueHandler_Byte<KeyValuePair<Unit, int>> del = (byte[] returnValue, out KeyValuePair<Unit, int> result) =>
            {
                Unit mode = TemperatureUnit.C;
                int tolerance = 1;
                result = new KeyValuePair<Unit, int>();

                byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);
                if (!(data == null || data.Length < 5))
                {
                    // Unit codes are 0x00 for Celsius, 0x01 for Fahrenheit and 0x02 for Kelvin;
                    // any other code falls back to Celsius rather than failing the read.
                    switch (data[0])
                    {
                        case 0x00:
                            mode = TemperatureUnit.C;
                            break;
                        case 0x01:
                            mode = TemperatureUnit.F;
                            break;
                        case 0x02:
                            mode = TemperatureUnit.K;
                            break;
                        default:
                            mode = TemperatureUnit.C;
                            break;
                    }
                    tolerance = data[2];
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
            byte unitByte = 0x00;
            // Units are compared by their Value. Anything other than F or K is sent as Celsius,
            // and these are the same codes that GetTempeatureUnit decodes.
            if (unit.Value == TemperatureUnit.F.Value)
            {
                unitByte = 0x01;
            }
            else if (unit.Value == TemperatureUnit.K.Value)
            {
                unitByte = 0x02;
            }
            else
            {
                unitByte = 0x00;//0x00 = C, 0x01 = F, 0x02 = K
            }
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x0e, new byte[] { unitByte });
            iResponse response = OnExecuteCheckError(sentBuffer);
            return response;
        }

        public iResponse<double> GetMaxSetpoint()
        {
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x11);
            AnalyseReturnValueHandler_Byte<double> del = (byte[] returnValue, out double result)  =>
            {
                // 100.0 is only a placeholder left in result when the payload has fewer than 4
                // bytes and the handler returns false.
                result = 100.0;
                byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);
                if (!(data == null || data.Length < 4))
                {
                    // The float in the first four bytes is widened to double.
                    result = IBitConverter.ToSingle(data, 0,false);
                    return true;
                }
                else
                    return false;
            };
            return this.OnExecute(del, sentBuffer);
        }

        public override iResponse<Temperature> GetCurrentTemperature()
        {
            // The reply to command 0x03 must hold at least 33 payload bytes. The current
            // temperature is the float at offset 4, always labelled Celsius.
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x03);
             AnalyseReturnValueHandler_Byte<Temperature> del = (byte[] returnValue,out Temperature result)=>
            {
                result = Temperature.Empty;
                byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);
                if (!(data == null || data.Length < 33))
                {
                    result = new Temperature(IBitConverter.ToSingle(data, 4, false), TemperatureUnit.C);
                    return true;
                }
                else
                    return false;
            };
             return this.OnExecute(del, sentBuffer);
        }

        public override iResponse<Temperature> GetTargetTemperature()
        {
            // Sends the same 0x03 command as GetCurrentTemperature but keeps the float at offset
            // 0, so reading both values costs two round trips.
            byte[] sentBuffer = BinaryHelper.GetCommandBuffer(0x03);
             AnalyseReturnValueHandler_Byte<Temperature> del = (byte[] returnValue,out Temperature result)=>
            {
                result = Temperature.Empty;
                byte[] data = BinaryHelper.ResolveResponseBytes(returnValue);
                if (!(data == null || data.Length < 33))
                {
                    result = new Temperature(IBitConverter.ToSingle(data, 0, false),TemperatureUnit.C);
                    return true;
                }
                else
                    return false;
            };
             return this.OnExecute(del, sentBuffer);
        }
        public override iResponse<TemperatureRange> GetTemperatureRange()
        {
            // GetDeviceInfo is sent on every call to refresh the model. A range comes back only
            // when that query succeeds and the model name is in ControlRanges; otherwise the
            // response is false with TemperatureRange.Empty, still carrying the exchange's content
            // and error code.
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
