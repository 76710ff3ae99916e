/*
 * Drives a pressure controller that speaks a line-based text protocol, turning each device query
 * or setting into a method that returns an iResponse. Most methods build a command string, define
 * a small handler that parses the device reply, and pass both to the inherited OnExecute. Replies
 * starting with ERR go through GetDeviceErrorCode, and setters also pass an expected value that
 * the handler compares with the device's echo. Composite methods chain these calls, collect each
 * step's iResult content and stop at the first failure. Most pressure reads take the number from
 * the reply but the unit from a separate UNIT query, and pressure setters first switch the device
 * unit with SetPressureUnit, so one call can cost several exchanges in a fixed order. Within this
 * class, object state is written only by ConstructDefaultInfo, GetName and GetSN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.FlukePPC4;
using Selbera.Comm.Devices.Interface;
using System.Threading;
using System.Net;
using System.IO.Ports;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 福禄克PPC气压测试设备
    /// </summary>
    [Serializable]
    public class FlukePPCHGBase : FlukeBaseDevice,
                                              IVersionStringReadable,
                                              IDevTypeModifiable,
                                              ISerialNumberModifiable,
                                              IKeyboardLockable,
                                              IResettable,
                                              IAtmosReadable,
                                              IPressureStableStateReadable,
                                              IPressureUnitModifiable,
                                              IPressureTypeModifiable,
                                              IPressureZeroable,
                                              IPressureRangeReadable,
                                              IPressureMeasurementReadable,
                                              IPressureSetValueModifiable,
                                              IVentable
    {

        /// <summary>
        /// Socket-based construction with an explicit connection-oriented flag. Like every
        /// constructor in this class, it leaves transport setup to the base class and then calls
        /// ConstructDefaultInfo. Every instance therefore starts with the same name, policy,
        /// postfix characters and retry values, whatever the transport.
        /// </summary>
        public FlukePPCHGBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Runs after the base constructor has finished, so any value the base assigned to
            // Name, SN, Tag, Policy, CmdPostfixs, RetryCount or RetryTimeSpan is replaced here.
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Socket-based construction without the connection-oriented flag; the matching base
        /// overload decides how that case is set up before the shared defaults are applied.
        /// </summary>
        public FlukePPCHGBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Serial construction with every line parameter chosen by the caller. ConstructDefaultInfo
        /// still registers the fixed 9600-baud, 8-data-bit, two-stop-bit, no-parity set as the
        /// default comm settings, separately from the values passed here.
        /// </summary>
        public FlukePPCHGBase(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Serial construction from a port name only. It hands the base the same 9600 baud, 8 data
        /// bits, two stop bits and no parity that ConstructDefaultInfo registers as defaults, so
        /// the two literal settings objects must be changed together if the device's line settings
        /// ever differ.
        /// </summary>
        public FlukePPCHGBase(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Construction from a ready CommSettings object; the shared defaults below are applied
        /// after the base has consumed it.
        /// </summary>
        public FlukePPCHGBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Construction around an existing ICommClient for callers that already own the transport;
        /// the object still receives the standard name, policy and terminator defaults.
        /// </summary>
        public FlukePPCHGBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #region << 方法 >>

        /// <summary>
        /// Shared initialisation called at the end of every constructor and sends nothing to the
        /// device. It registers the default serial settings and sets Name to a placeholder that
        /// GetName later overwrites with the type field read from the device. SN starts empty until
        /// GetSN fills it. It also fixes the execution policy, the postfix characters and the retry
        /// values that the base class uses.
        /// </summary>
        void ConstructDefaultInfo()
        {
            // Same settings as the port-name constructor passes to the base: 9600 baud, 8 data
            // bits, two stop bits, no parity, plus three boolean flags passed as they stand.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            // Placeholder identity only; GetName replaces it with the type field of the
            // identification reply when that read succeeds.
            Name = "FlukePPCHG";
            // Empty until GetSN reads the serial field; it stays empty if that read fails.
            SN = String.Empty;
            Tag = new object();
            Policy = new iPolicy(2000, 200, 1);
            // Carriage return followed by line feed are the postfix characters for this device's
            // command lines.
            CmdPostfixs = new char[2] { '\r', '\n' };
            RetryCount = 0;
            RetryTimeSpan = 300;
        }

        /// <summary>
        /// 获取厂商授权号/软件版本号/硬件版本号
        /// </summary>
        /// <returns>Content【0】授权号 Content【1】软件版本号 Content【2】硬件版本号</returns>
        public iResponse<String> GetVersion()
        {
            // Reply handler for the identification query. Spaces are stripped before splitting on
            // commas, so padded fields compare cleanly, and the sixth field, index 5, is returned.
            // A reply with fewer than six fields fails with Fault2001.
            AnalyseReturnValueHandler_Fluke<String> handler = (String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                // Replies that begin with ERR are device error reports. GetDeviceErrorCode turns
                // the whole reply into an iErrorCode and the handler reports failure. The same
                // check opens nearly every handler in this class, before any parsing is tried.
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Example: the reply "A, B, C, D, E, F" becomes "A,B,C,D,E,F", which splits
                    // into six fields, so the result is "F". "A,B,C,D,E" has only five fields and
                    // takes the Fault2001 branch.
                    String[] returnValues = returnValue.Replace(" ", "").Split(',');
                    if (returnValues.Length > 5)
                    {
                        result = returnValues[5];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };


            // GetVersion, GetDevType and GetSerialNumber all send the same *IDN? query and differ
            // only in which comma field they keep and how many fields they require. Each call is a
            // separate exchange.
            return OnExecute(handler, "*IDN?");
        }
        /// <summary>
        /// 读取设备类型
        /// </summary>
        public iResponse<string> GetDevType()
        {
            // Keeps field index 1 of the identification reply, after spaces are removed. At least
            // two fields are needed; a single-field reply is Fault2001. IsExist and GetName both
            // depend on this field.
            AnalyseReturnValueHandler_Fluke<String> handler = (String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    String[] returnValues = returnValue.Replace(" ", "").Split(',');
                    // Example: "X, TYPE, SN, Y" gives the fields "X", "TYPE", "SN", "Y", and the
                    // result is "TYPE".
                    if (returnValues.Length > 1)
                    {
                        result = returnValues[1];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };


            return OnExecute(handler, "*IDN?");
        }
        /// <summary>
        /// 设置设备类型
        /// </summary>
        /// <comment>
        /// 福禄克设备不允许写入设备类型，保留该方法仅为了实现接口功能
        /// </comment>
        [Obsolete("Fluke设备不允许写入设备类型，保留该方法仅为了实现接口功能", true)]
        public iResponse SetDevType(string type)
        {
            // Sends nothing and returns a default iResponse. Because the Obsolete attribute is
            // marked as an error, a direct call through this class's type does not compile, so the
            // method is reachable only through the IDevTypeModifiable interface.
            return new iResponse();
        }


        /// <summary>
        /// 读取设备序列号
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            // Serial-number handler for the identification reply. It requires at least four comma
            // fields after space removal but returns index 2, the third field. For example,
            // "A,B,C,D" yields "C", while "A,B,C" fails with Fault2001 even though index 2 exists.
            AnalyseReturnValueHandler_Fluke<String> handler = (String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    String[] returnValues = returnValue.Replace(" ", "").Split(',');
                    if (returnValues.Length > 3)
                    {
                        result = returnValues[2];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };


            // GetCode and therefore GetSN reach this query, so the serial that GetSN stores comes
            // from the third *IDN? field.
            return OnExecute(handler, "*IDN?");
        }
        /// <summary>
        /// 写入设备序列号
        /// </summary>
        /// <comment>
        /// 福禄克设备不允许写入SN号，保留该方法仅为了实现接口功能
        /// </comment>
        [Obsolete("Fluke设备不允许写入SN号，保留该方法仅为了实现接口功能", true)]
        public iResponse SetSerialNumber(string code)
        {
            // Same pattern as SetDevType: no device traffic, a default response, and a compile
            // error on direct calls through this class.
            return new iResponse();
        }

        /// <summary>
        /// 设置键盘状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            // Exact-echo check with no ERR branch. The reply must equal the command text character
            // for character, so an ERR reply, trailing text or a different case is reported as
            // Fault3002 instead of being decoded.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // Only Open maps to LOCAL. Close and every other value, including UnKnown, send
            // REMOTE, so an undefined state locks the keyboard rather than being rejected.
            if (state == OpenCloseState.Open)
                return OnExecute(handler, "LOCAL", "LOCAL");
            else
                return OnExecute(handler, "REMOTE", "REMOTE");
        }
        /// <summary>
        /// 锁键盘
        /// </summary>
        /// <returns></returns>
        public iResponse LockKeyboard()
        {
            // Locking is expressed as the Close state, which SetKeyboardState turns into the
            // REMOTE command.
            return SetKeyboardState(OpenCloseState.Close);
        }
        /// <summary>
        /// 解键盘
        /// </summary>
        /// <returns></returns>
        public iResponse UnlockKeyboard()
        {
            // Unlocking is the Open state, which sends LOCAL.
            return SetKeyboardState(OpenCloseState.Open);
        }
        /// <summary>
        /// 恢复出厂缺省设置
        /// </summary>
        /// <returns></returns>
        public iResponse Reset()
        {
            // Same exact-echo rule as SetKeyboardState. Success needs the reply to be the literal
            // reset command text; an ERR reply is not decoded and ends as Fault3002.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute(handler, "*RST", "*RST");
        }

        /// <summary>
        /// 获取系统时间
        /// </summary>
        /// <returns>系统时间</returns>
        public iResponse<DateTime> GetSystemDateTime()
        {
            // Accumulates the iResult content of both reads so that a successful response carries
            // the full exchange log of the date and time queries.
            List<iResult> results = new List<iResult>();
            // The date is read first; if it fails, the time is never requested.
            var dateResponse = GetDate();
            results.AddRange(dateResponse.Content);
            // On failure only that step's content is returned, not the accumulated list, and the
            // step's own error code is replaced by Fault3001.
            if (!dateResponse.IsCorrect)
                return new iResponse<DateTime>(dateResponse.Content, iErrorCode.Fault3001);
            // The time is read only after a good date. Because the two values come from separate
            // exchanges, a pair of reads that straddles midnight combines the earlier date with
            // the later time.
            var timeResponse = GetTime();
            results.AddRange(timeResponse.Content);
            if (!timeResponse.IsCorrect)
                return new iResponse<DateTime>(timeResponse.Content, iErrorCode.Fault3001);

            // Year, month and day come from the DATE reading, and hour, minute and second from the
            // TIME reading. Whatever date part TryParse gave the time reading is discarded, and
            // sub-second parts are not carried. Example: a date reading of day D and a time
            // reading of 13:05:09 give day D at 13:05:09.
            DateTime result = new DateTime(dateResponse.Result.Year, dateResponse.Result.Month, dateResponse.Result.Day, timeResponse.Result.Hour, timeResponse.Result.Minute, timeResponse.Result.Second);
            return new iResponse<DateTime>(results, result);
        }
        /// <summary>
        /// 设置系统时间
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            List<iResult> results = new List<iResult>();
            // The date is written before the time. SetTime itself reads TIMEFMT before writing, so
            // a full call is three exchanges in this order.
            var dateResponse = SetDate(dateTime);

            results.AddRange(dateResponse.Content);
            // Stops at the first failed write with Fault3001 and only that step's content. If the
            // date write fails, the time is left untouched on the device.
            if (!dateResponse.IsCorrect)
                return new iResponse<DateTime>(dateResponse.Content, iErrorCode.Fault3001);
            // The same DateTime value is passed on; SetTime uses only its hour, minute and second.
            var timeResponse = SetTime(dateTime);
            results.AddRange(timeResponse.Content);
            if (!timeResponse.IsCorrect)
                return new iResponse<DateTime>(timeResponse.Content, iErrorCode.Fault3001);
            // Success returns the combined content of both writes with no error.
            return new iResponse(results);
        }

        /// <summary>
        /// 读取大气压数值
        /// </summary>
        /// <returns>Result 读数 | ErrorCode 出错代码</returns>
        public iResponse<Pressure> GetAtmos()
        {
            // The ATM reply's unit text is not used. The unit comes from this preceding UNIT
            // query, so a failure there ends the call before ATM is sent and returns the UNIT
            // error unchanged.
            var responsePressureUnit = GetPressureUnit();
            if (!responsePressureUnit.IsCorrect)
                return new iResponse<Pressure>(responsePressureUnit.Content, responsePressureUnit.ErrorCode);


            // Handler for the ATM reply: it collapses spacing, splits into tokens, and parses the
            // first token as the value.
            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                result = Pressure.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Collapses runs of spaces so a padded reply splits into clean tokens.
                    // Example: "12.5   XX" becomes "12.5 XX", giving the tokens "12.5" and "XX"
                    // and a value of 12.5.
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    // A value plus at least one more token is required. A bare number with nothing
                    // after it is treated as malformed and reported as Fault2001.
                    if (returnValues.Length > 1)
                    {
                        double value = Double.NaN;
                        // iAnalyzer.ICStringToDouble decides what text counts as a number; if it
                        // rejects the first token, the read fails with Fault3001.
                        if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                        {
                            errorCode = iErrorCode.Empty;
                            // The lambda captures responsePressureUnit, so the unit read before
                            // the command is attached to the parsed value.
                            result = new Pressure(value, responsePressureUnit.Result);
                            return true;
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3001;
                            result = Pressure.Empty;
                            return false;
                        }
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };
            return OnExecute(handler, "ATM");
        }
        /// <summary>
        /// 获取气压稳定状态
        /// </summary>
        /// <returns>Result 气压稳定状态（R：稳定 | NR：不稳定）| ErrorCode 出错代码</returns>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            // Maps the SR reply by exact text: "R" is stable and "NR" is unstable. Anything else,
            // including the same letters with padding or lower case, is Fault2002.
            AnalyseReturnValueHandler_Fluke<PressureStableState> handler = (String returnValue, out PressureStableState result, out iErrorCode errorCode) =>
            {
                result = PressureStableState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue == "NR")
                    {
                        result = PressureStableState.Unstable;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else if (returnValue == "R")
                    {
                        result = PressureStableState.stable;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2002;
                        return false;
                    }
                }
            };
            // Each call is one SR exchange; IsPressureStable and through it TotalVent build on
            // this read.
            return OnExecute(handler, "SR");
        }
        /// <summary>
        /// 判断压力是否稳定
        /// </summary>
        /// <returns></returns>
        public iResponse IsPressureStable()
        {
            // Turns the stability read into pass or fail. A stable state passes with no error. A
            // successful read of an unstable state fails with Fault3003, and a failed read passes
            // its own error code through. TotalVent treats both kinds of failure alike and keeps
            // polling.
            var responsePressureStableState = GetPressureStableState();
            if (responsePressureStableState.IsCorrect)
            {
                if(responsePressureStableState.Result == PressureStableState.stable)
                    return new iResponse(responsePressureStableState.Content);
                else
                    return new iResponse(responsePressureStableState.Content , iErrorCode.Fault3003);
            }
            else
            {
                // A read failure keeps the original error code, which lets callers tell a
                // communication or parse problem apart from plain instability.
                return new iResponse(responsePressureStableState.Content, responsePressureStableState.ErrorCode);
            }
        }
        /// <summary>
        /// 获取压力单位
        /// </summary>
        /// <returns>Result 压力单位 | ErrorCode 出错代码</returns>
        public iResponse<Unit> GetPressureUnit()
        {
            // Handler for the UNIT reply. The reply carries the unit text with the pressure type
            // letter attached; GetPressureType reads that letter from the same position this
            // handler removes.
            AnalyseReturnValueHandler_Fluke<Unit> handler = (String returnValue, out Unit result, out iErrorCode errorCode) =>
            {
                result = Unit.unknown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // With a comma present, the character just before the first comma is removed,
                    // so "xxg,4" becomes "XX,4". Without a comma, the last character is dropped
                    // and spaces are removed, so "xx g" becomes "XX". The result is upper-cased to
                    // match the keys of UnitStringConverter.StringUnitDictionary.
                    if (returnValue.IndexOf(",") > 0)
                    {
                        // Spaces are not removed in the comma branch, so the dictionary key has to
                        // match any spacing the device keeps around the comma. A comma in the
                        // first position takes the other branch, because IndexOf then returns 0.
                        returnValue = returnValue.Remove(returnValue.IndexOf(",") - 1, 1).ToUpper();
                    }
                    else
                    {
                        // An empty reply reaches Remove(-1) here, which throws
                        // ArgumentOutOfRangeException instead of returning a fault code.
                        returnValue = returnValue.Remove(returnValue.Length - 1).Replace(" ","").ToUpper();
                    }
                    // Text with no entry in the dictionary fails with Fault3001 and leaves the
                    // result as Unit.unknown.
                    if (UnitStringConverter.StringUnitDictionary.ContainsKey(returnValue))
                    {
                        result = UnitStringConverter.StringUnitDictionary[returnValue];
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };
            // This is the same UNIT query that GetPressureType sends. The two handlers read
            // complementary parts of the reply, and each call is its own exchange.
            return OnExecute(handler, "UNIT");
        }
        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <param name="unit">压力单位</param>
        public iResponse SetPressureUnit(Unit unit)
        {
            // The text for each Unit comes from UnitStringConverter.UnitStringDictionary. A unit
            // with no entry returns Fault4000 with empty content before anything is sent.
            String unitString = "";
            if (UnitStringConverter.UnitStringDictionary.ContainsKey(unit))
                unitString = UnitStringConverter.UnitStringDictionary[unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // The current pressure type is read first because the UNIT command carries the unit
            // and the type letter together. Without the letter the device would not receive a
            // complete setting. If the read fails, its response is returned as is and no UNIT=
            // command is sent.
            var response = GetPressureType();
            if (!response.IsCorrect)
                return response;


            // If the unit string contains a comma, the type letter goes just before it; otherwise it
            // is appended. Example: "XX,4" with type T becomes "XXT,4".
            if (unitString.IndexOf(",") > 0)
            {
                unitString = unitString.Insert(unitString.IndexOf(","), PressureTypeLetter(response.Result));
            }
            else
            {
                unitString = unitString + PressureTypeLetter(response.Result);
            }

            // The echo check reuses GetPressureUnit's trimming: it removes the type letter,
            // upper-cases the rest and looks it up. Success requires the resulting Unit to equal
            // the requested one. The type letter in the echo is not compared here.
            AnalyseReturnValueHandler_Fluke_Check<Unit> handler = (String returnValue, Unit parameter, out iErrorCode errorCode) =>
            {
                if(returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue.IndexOf(",") > 0)
                    {
                        returnValue = returnValue.Remove(returnValue.IndexOf(",") - 1, 1).ToUpper();
                    }
                    else
                    {
                        returnValue = returnValue.Remove(returnValue.Length - 1).Replace(" ", "").ToUpper();
                    }

                    // Starts as unknown, so echo text missing from the dictionary falls through to
                    // Fault3002.
                    Unit getUnit = PressureUnit.unknown;
                    if (UnitStringConverter.StringUnitDictionary.ContainsKey(returnValue))
                    {
                        getUnit = UnitStringConverter.StringUnitDictionary[returnValue];
                        // A known unit that differs from the requested one also falls through to
                        // Fault3002.
                        if (getUnit == parameter)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };

            // The Unit enum value, not the command text, is the expected parameter handed to the
            // handler. Every pressure setter in this class calls this method first, so each of
            // them also costs a UNIT read and a UNIT write.
            return OnExecute(handler, "UNIT=" + unitString, unit);
        }
        /// <summary>
        /// 气压调零
        /// </summary>
        public iResponse PressureZero()
        {
            List<iResult> results = new List<iResult>();
            return new iResponse(results );
        }

        /// <summary>
        /// 获取压力类型
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureType> GetPressureType()
        {
            // Reads the type letter from the UNIT reply at the position GetPressureUnit removes.
            // That is the character just before the first comma, or the last character when there
            // is no comma. For example, "xxg,4" gives "g" and "XX a" gives "a".
            AnalyseReturnValueHandler_Fluke<PressureType> handler = (String returnValue, out PressureType result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = PressureType.UnKnown;
                    return false;
                }
                else
                {
                    if (returnValue.IndexOf(",") > 0)
                    {
                        returnValue = returnValue.Substring(returnValue.IndexOf(",") - 1, 1);
                    }
                    else
                    {
                        // An empty reply makes Substring(-1) throw ArgumentOutOfRangeException
                        // instead of returning a fault code.
                        returnValue = returnValue.Substring(returnValue.Length - 1);
                    }
                    // The letter is compared upper-cased, so "g" and "G" both mean Gauge and "a"
                    // and "A" both mean Absolute. Any other letter is Fault3001 with an UnKnown
                    // result.
                    if (returnValue.ToUpper().Equals("G"))
                    {
                        result = PressureType.Gauge;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else if (returnValue.ToUpper().Equals("A"))
                    {
                        result = PressureType.Absolute;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        result = PressureType.UnKnown;
                        return false;
                    }
                }
            };
            // One UNIT exchange per call. SetPressureUnit, GetPressureRange_LowerLimit and the
            // range reads depend on this result.
            return OnExecute(handler, "UNIT");
        }
        /// <summary>
        /// 设置压力类型
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {

            // Reads the current unit first so the command can resend it unchanged with the new
            // type letter. If the read fails, its response is returned as is.
            var responseResult = GetPressureUnit();


            if (!responseResult.IsCorrect)
                return responseResult;

            String unitString ="";

            // If the current unit has no command text in the dictionary, the call fails with
            // Fault2005 before sending, keeping the content of the UNIT read.
            if (UnitStringConverter.UnitStringDictionary.ContainsKey(responseResult.Result))
                unitString = UnitStringConverter.UnitStringDictionary[responseResult.Result];
            else
                return new iResponse(responseResult.Content, iErrorCode.Fault2005);


            // Example: with current unit text "XX,4", Absolute gives "XXA,4". With "XX", the
            // letter is appended and gives "XXA".
            if (unitString.IndexOf(",") > 0)
            {
                // The type letter (G or A) is inserted as text. The echo check compares the
                // upper-cased letter the device returns with the same letter.
                unitString = unitString.Insert( unitString.IndexOf(",") , PressureTypeLetter(type));
            }
            else
            {
                unitString =  unitString + PressureTypeLetter(type);
            }

            // The echo check extracts the letter by the same position rule as GetPressureType. The
            // unit part of the echo is not checked.
            AnalyseReturnValueHandler_Fluke_Check<PressureType> handler = (String returnValue, PressureType parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    if (returnValue.IndexOf(",") > 0)
                    {
                        returnValue = returnValue.Substring(returnValue.IndexOf(",") - 1, 1);
                    }
                    else
                    {
                        returnValue = returnValue.Substring(returnValue.Length - 1);
                    }
                    // The device letter is upper-cased and compared with the type letter of the
                    // requested enum value.
                    if (returnValue.ToUpper().Equals(PressureTypeLetter(parameter)))
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                }
            };
            // The requested PressureType is the parameter the handler compares against. The full
            // call is one UNIT read followed by one UNIT write.
            return OnExecute(handler, "UNIT=" + unitString , type);
        }

        /// <summary>
        /// 获取气压范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            // Holds the content of both limit reads so a successful range carries the whole
            // exchange log.
            List<iResult> results = new List<iResult>();
            // The upper limit is read first. GetPressureRange_LowerLimit then sends UNIT and RANGE
            // again, so RANGE is queried twice per call.
            var response1 = GetPressureRange_UpperLimit();
            results.AddRange(response1.Content);
            if (!response1.IsCorrect)
                return new iResponse<PressureRange>(response1.Content, response1.ErrorCode);

            var response2 = GetPressureRange_LowerLimit();
            results.AddRange(response2.Content);
            if (!response2.IsCorrect)
                return new iResponse<PressureRange>(results, response2.ErrorCode);

            var p1 = response1.Result;
            var p2 = response2.Result;


            // PressureRange takes the lower bound first, hence the order p2, p1. The lower bound
            // carries the unit of the upper limit, because GetPressureRange_LowerLimit copies it.
            return new iResponse<PressureRange>(results, new PressureRange(p2, p1));
        }

        /// <summary>
        /// 测量压力
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            // The unit for the reading comes from this UNIT query. A failure there returns before
            // PR is sent.
            var responsePressureUnit = GetPressureUnit();
            if (!responsePressureUnit.IsCorrect)
                return new iResponse<Pressure>(responsePressureUnit.Content, responsePressureUnit.ErrorCode);


            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    // PR replies need at least three tokens, and the value is the second token;
                    // the first token is skipped unread. Example: "A 12.5 XX" splits into "A",
                    // "12.5" and "XX" and gives 12.5. A two-token reply is Fault2001.
                    if (returnValues.Length > 2)
                    {
                        double value = Double.NaN;
                        // Only the second token is parsed; a non-numeric second token is
                        // Fault3001.
                        if (iAnalyzer.ICStringToDouble(returnValues[1], out value))
                        {
                            errorCode = iErrorCode.Empty;
                            result = new Pressure(value, responsePressureUnit.Result);
                            return true;
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3001;
                            result = Pressure.Empty;
                            return false;
                        }
                    }
                    else
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };
            // Two exchanges per call: UNIT, then PR.
            return OnExecute(handler, "PR");
        }
        /// <summary>
        /// 获取设定值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            // Target pressure reads use the device's current unit, queried here first.
            var responsePressureUnit = GetPressureUnit();
            if (!responsePressureUnit.IsCorrect)
                return new iResponse<Pressure>(responsePressureUnit.Content, responsePressureUnit.ErrorCode);


            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    // The TP reply puts the value first and needs at least one more token after
                    // it. Example: "50 XX" gives 50 in the unit from the UNIT query.
                    if (returnValues.Length > 1)
                    {
                        double value = Double.NaN;
                        if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                        {
                            errorCode = iErrorCode.Empty;
                            result = new Pressure(value, responsePressureUnit.Result);
                            return true;
                        }
                        else
                        {
                            errorCode = iErrorCode.Fault3001;
                            result = Pressure.Empty;
                            return false;
                        }
                    }
                    else
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                }
            };
            // Two exchanges: UNIT, then TP. GetPressureControllerData_AllData and SetControlStat
            // both call this.
            return OnExecute(handler, "TP");
        }
        /// <summary>
        /// 设置压力值
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetTargetPressure(Pressure p)
        {
            // The unit is switched to p.Unit first, so the device reads p.Value in the caller's
            // unit. The device stays in that unit afterwards. If the switch fails, its response is
            // returned and PS is never sent.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {

                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))  returnValue = returnValue.Replace("  "," ");

                    string[] returnValues = returnValue.Split(' ');
                    // Fewer than two tokens in the echo means nothing followed the value, which is
                    // reported as Fault2001.
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    else
                    {
                        double value = Double.NaN;
                        // Only the first token is compared; any unit text after it is ignored.
                        if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                        {
                            // This is exact double equality: the echoed first token must parse to
                            // the same value as p.Value. Any rounding or reformatting by the
                            // device that changes the parsed number fails with Fault5000.
                            if (parameter.Value == value)
                            {
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        }
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };

            // The command text uses the default string conversion of the double. The whole
            // Pressure is the expected parameter, but only its Value is compared.
            return OnExecute(handler, "PS=" + p.Value.ToString(), p);
        }

        /// <summary>
        /// 获取压力控制器全部数据
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            // Starts as a fresh instance and is filled field by field from two reads.
            PressureControllerData_AllData result = new PressureControllerData_AllData();
            List<iResult> results = new List<iResult>();

            // PRR supplies the stability state and current pressure in one read.
            // GetAvailablePressueInfor issues its own UNIT query first.
            var response1 = GetAvailablePressueInfor();
            results.AddRange(response1.Content);
            if (!response1.IsCorrect)
                return new iResponse<PressureControllerData_AllData>(response1.Content, response1.ErrorCode);

            result.StableState = response1.Result.PressureStableState;
            result.CurrentPressure = response1.Result.Pressure;

            // TP supplies the target. GetTargetPressure queries UNIT again, so the whole call is
            // four exchanges: UNIT, PRR, UNIT, TP.
            var response2 = GetTargetPressure();
            results.AddRange(response2.Content);
            if(!response2.IsCorrect)
                return new iResponse<PressureControllerData_AllData>(results, response2.ErrorCode);


            result.StableState = response1.Result.PressureStableState;
            result.CurrentPressure = response1.Result.Pressure;
            // The target pressure carries the unit from the second UNIT query, so a unit change
            // between the reads would give the two pressures different units.
            result.TargetPressure = response2.Result;

            return new iResponse<PressureControllerData_AllData>(results, result);
        }

        /// <summary>
        /// 系统泄压
        /// </summary>
        /// <returns></returns>
        public iResponse Vent()
        {
            // Plain venting opens the vent and returns without waiting for the pressure to settle;
            // TotalVent is the waiting variant.
            return Vent(OpenCloseState.Open);
        }
        /// <summary>
        /// 系统泄压直到气压稳定
        /// </summary>
        /// <param name="maxWaitingTime">等待时长</param>
        /// <returns></returns>
        public iResponse TotalVent(TimeSpan maxWaitingTime)
        {
            // Accumulates the content of the open, every stability poll and the close, so the
            // response records the whole sequence.
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();

            // Opens the vent. If the device rejects this, nothing else is sent and the open step's
            // error is returned.
            var response1 = Vent(OpenCloseState.Open);
            results.AddRange(response1.Content);
            if (!response1.IsCorrect)
            {
                errorCode = response1.ErrorCode;
                return new iResponse(results, errorCode);
            }

            // There is a fixed five-second pause before the first stability check. The timeout
            // clock starts after it, so the call can block for about five seconds plus
            // maxWaitingTime plus the time of the last poll.
            Thread.Sleep(5000);
            var satrtTime = DateTime.Now;
            while (true)
            {
                // A timeout returns Fault3004 with every poll's content and returns before
                // Vent(Close) is sent, so the vent stays open.
                if (DateTime.Now - satrtTime > maxWaitingTime)
                {
                    errorCode = iErrorCode.Fault3004;
                    return new iResponse(results, errorCode);
                }
                // Each poll is one SR exchange whose content is appended, so the response grows
                // with every poll. A failed read and an unstable reading both keep the loop going,
                // and only a stable reading ends it.
                var response2 = IsPressureStable();
                results.AddRange(response2.Content);
                if (response2.IsCorrect)
                    break;
                // There is a one-second gap between polls. For example, a maxWaitingTime of 10
                // seconds allows roughly ten polls after the initial pause, fewer if each exchange
                // is slow.
                Thread.Sleep(1000);
            }


            // The vent is closed once pressure is stable. A failure here is returned with all
            // accumulated content and the close step's own error code.
            var response3 = Vent(OpenCloseState.Close);
            results.AddRange(response3.Content);
            if (!response3.IsCorrect)
            {
                errorCode = response3.ErrorCode;
                return new iResponse(results, errorCode);
            }
            return new iResponse(results);
        }


        /// <summary>
        /// 读取设备序列号
        /// </summary>
        public iResponse<String> GetCode()
        {
            // Alias used by GetSN; it returns the serial field of the identification reply through
            // GetSerialNumber.
            return GetSerialNumber();
        }

        /// <summary>
        /// 读取用户ID号
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetUserIDLabel()
        {
            // Handler for the ID query: apart from the ERR check, the reply is returned whole,
            // with no trimming or splitting.
            AnalyseReturnValueHandler_Fluke<String> handler = (String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "ID");
        }
        /// <summary>
        /// 设置用户ID号
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        public iResponse SetUserIDLabel(String label)
        {
            // The label is appended to ID= exactly as given, with no length or character check.
            String sendCommand = "ID=" + label;
            // Success requires the echo to equal the label upper-cased. For example, the label
            // "ab1" passes only when the echo is "AB1", and an echo of "ab1" fails with Fault3002.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter.ToUpper())
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, label);

        }
        /// <summary>
        /// 读取错误代码描述符串
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetErrorString()
        {
            // Returns the ERR query's reply unchanged. A reply that itself starts with ERR is
            // treated as a device error and decoded by GetDeviceErrorCode, not returned as the
            // requested text.
            AnalyseReturnValueHandler_Fluke<String> handler = (String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "ERR");
        }

        /// <summary>
        /// 读取指令返回格式
        /// </summary>
        /// <returns></returns>
        public iResponse<CommandFormat> GetCommandFormat()
        {
            AnalyseReturnValueHandler_Fluke<CommandFormat> handler = (String returnValue, out CommandFormat result, out iErrorCode errorCode) =>
            {
                result = CommandFormat.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else{
                    // Accepts either the MSGFMT=n form or the bare digit, mapping 0 to Classic and
                    // 1 to Enhanced. Any other text, including padded forms, is Fault2002.
                    switch (returnValue)
                    {
                        case "MSGFMT=0":
                            {
                                result = CommandFormat.Classic;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "MSGFMT=1":
                            {
                                result = CommandFormat.Enhanced;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "0":
                            {
                                result = CommandFormat.Classic;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "1":
                            {
                                result = CommandFormat.Enhanced;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            return OnExecute(handler, "MSGFMT");
        }

        /// <summary>
        /// 设置指令返回格式
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public iResponse SetCommandFormat(CommandFormat format)
        {
            // Exact echo comparison after the ERR check. The expected text is passed separately
            // from the command, so the two can differ.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // The expected echo differs per value: "1" for Enhanced and the full "MSGFMT=0" for
            // Classic.
            if (format == CommandFormat.Enhanced)
            {
                return OnExecute(handler, "MSGFMT=1", "1");
            }
            else if (format == CommandFormat.Classic)
            {
                return OnExecute(handler, "MSGFMT=0", "MSGFMT=0");
            }
            else
            {
                // UnKnown and any other value return Fault4000 with empty content, without sending
                // anything.
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }
        /// <summary>
        /// 读取日期
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetDate()
        {
            // Handler for the DATE reply; result starts at DateTime.MinValue and keeps it on any
            // failure.
            AnalyseReturnValueHandler_Fluke<DateTime> handler = (String returnValue, out DateTime result, out iErrorCode errorCode) =>
            {
                result = DateTime.MinValue;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // DATE replies are eight digits, year, month, day. The two inserts give
                    // YYYY/MM/DD for DateTime.TryParse; the second index is 7 because the first
                    // insert already lengthened the string by one. A reply shorter than six
                    // characters makes Insert throw instead of returning a fault code.
                    String tmp = returnValue.Insert(4, "/").Insert(7, "/");
                    // A string that does not parse after the inserts is Fault2002.
                    if (DateTime.TryParse(tmp, out result))
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2002;
                        return false;
                    }
                }
            };
            return OnExecute(handler, "DATE");
        }
        /// <summary>
        /// 设置日期
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetDate(DateTime date)
        {
            // Builds DATE= followed by the year and the zero-padded month and day; for example,
            // month 3 and day 7 add "03" and "07". The year is written with ToString and no
            // padding.
            String sendCommand = "DATE=" + date.Year.ToString() + date.Month.ToString("00") + date.Day.ToString("00");
            AnalyseReturnValueHandler_Fluke_Check<DateTime> handler = (String returnValue, DateTime parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The echo is reshaped with the same two inserts as GetDate before parsing.
                    String tmp = returnValue.Insert(4, "/").Insert(7, "/");
                    DateTime now = DateTime.MinValue;
                    if (DateTime.TryParse(tmp, out now))
                    {
                        // Only the calendar date is compared; the time part of the argument is
                        // ignored. A parse failure or a different date is Fault3002.
                        if (now.Date == parameter.Date)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand , date);
        }
        /// <summary>
        /// 读取时间
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetTime()
        {
            // Handler for the TIME reply, parsed as is with no reshaping.
            AnalyseReturnValueHandler_Fluke<DateTime> handler = (String returnValue, out DateTime result, out iErrorCode errorCode) =>
            {
                result = DateTime.MinValue;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // For a time-only string, DateTime.TryParse supplies a date part.
                    // GetSystemDateTime uses only the hour, minute and second of this result.
                    if (DateTime.TryParse(returnValue, out result))
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2002;
                        return false;
                    }
                }
            };
            return OnExecute(handler, "TIME");
        }
        /// <summary>
        /// 设置时间
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public iResponse SetTime(DateTime date)
        {
            // The time format is read first because the command text depends on it. A failed read
            // returns Fault3002 with that read's content, and no TIME= command is sent.
            var getTimeFormat = GetTimeFormat();
            if (!getTimeFormat.IsCorrect)
            {
                return new iResponse(getTimeFormat.Content, iErrorCode.Fault3002);
            }
            String sendCommand = "";
            if (getTimeFormat.Result == TimeFormat.H12)
            {
                // Twelve-hour form with an am or pm suffix; noon counts as pm and midnight as am.
                // For example, 13:05:09 becomes "TIME=01:05:09pm", 12:15:00 becomes
                // "TIME=12:15:00pm" and 00:15:00 becomes "TIME=12:15:00am".
                sendCommand = "TIME=" + date.ToString("hh:mm:ss") + ((date.Hour >= 12 ) ? "pm" : "am");
            }
            else if (getTimeFormat.Result == TimeFormat.H24)
            {
                // Twenty-four-hour form; for example, 13:05:09 becomes "TIME=13:05:09".
                sendCommand = "TIME=" + date.ToString("HH:mm:ss");
            }
            else
            {
                // An UnKnown format, which GetTimeFormat never returns on success, still gets a
                // guard: Fault3002 with the read's content.
                return new iResponse(getTimeFormat.Content, iErrorCode.Fault3002);
            }
            
            // Echo handler: it parses the device's echo as a time and compares it with the
            // requested one.
            AnalyseReturnValueHandler_Fluke_Check<DateTime> handler = (String returnValue, DateTime parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    DateTime now = DateTime.MinValue;
                    if (DateTime.TryParse(returnValue, out now))
                    {
                        // The echo is compared by TimeOfDay, so it must parse to exactly the same
                        // hours, minutes and seconds. Sub-second parts of the parameter are ignored.
                        if (now.TimeOfDay == new TimeSpan(parameter.Hour, parameter.Minute, parameter.Second))
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, date);
        }

        /// <summary>
        /// 读取日期/时间格式
        /// </summary>
        /// <returns></returns>
        public iResponse<TimeFormat> GetTimeFormat()
        {
            AnalyseReturnValueHandler_Fluke<TimeFormat> handler = (String returnValue, out TimeFormat result, out iErrorCode errorCode) =>
            {
                result = TimeFormat.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // TIMEFMT=0 means H12 and TIMEFMT=1 means H24; SetTime relies on this mapping
                    // to pick the command layout. Any other text is Fault2002.
                    switch (returnValue)
                    {
                        case "TIMEFMT=0":
                            {
                                result = TimeFormat.H12;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "TIMEFMT=1":
                            {
                                result = TimeFormat.H24;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            return OnExecute(handler, "TIMEFMT");
        }
        /// <summary>
        /// 设置日期/时间格式
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public iResponse SetTimeFormat(TimeFormat format)
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // The reverse of GetTimeFormat's mapping. The echo must equal the whole command text,
            // and an undefined format returns Fault4000 without sending.
            if (format == TimeFormat.H24)
            {
                return OnExecute(handler, "TIMEFMT=1", "TIMEFMT=1");
            }
            else if (format == TimeFormat.H12)
            {
                return OnExecute(handler, "TIMEFMT=0", "TIMEFMT=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }
        /// <summary>
        /// 读取非易失性存储区标志
        /// </summary>
        /// <returns></returns>
        public iResponse<Boolean> GetMemoryState()
        {
            AnalyseReturnValueHandler_Fluke<Boolean> handler = (String returnValue, out Boolean result, out iErrorCode errorCode) =>
            {
                result = false;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Maps MEM=0 to true and MEM=1 to false; any other reply is Fault2002 with a
                    // false result.
                    switch (returnValue)
                    {
                        case "MEM=0":
                            {
                                result = true;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "MEM=1":
                            {
                                result = false;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            return OnExecute(handler, "MEM");
        }
        /// <summary>
        /// 设置自动零开关状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetAutoZeroState(OpenCloseState state)
        {
            // Exact echo check after the ERR check; the expected echo is the full command text in
            // both branches below.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // Open sends AUTOZERO=1 and Close sends AUTOZERO=0. Any other state returns Fault4000
            // with empty content and sends nothing.
            if (state == OpenCloseState.Open)
            {
                return OnExecute(handler, "AUTOZERO=1", "AUTOZERO=1");
            }
            else if (state == OpenCloseState.Close)
            {
                return OnExecute(handler, "AUTOZERO=0", "AUTOZERO=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }
        /// <summary>
        /// 打开自动零
        /// </summary>
        /// <returns></returns>
        public iResponse OpenAutoZero()
        {
            // Convenience wrapper for the Open state.
            return SetAutoZeroState(OpenCloseState.Open);
        }
        /// <summary>
        /// 关闭自动零
        /// </summary>
        /// <returns></returns>
        public iResponse CloseAutoZero()
        {
            // Convenience wrapper for the Close state.
            return SetAutoZeroState(OpenCloseState.Close);
        }
        /// <summary>
        /// 获取自动零状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetAutoZeroState()
        {
            AnalyseReturnValueHandler_Fluke<OpenCloseState> handler = (String returnValue, out OpenCloseState result, out iErrorCode errorCode) =>
            {
                result = OpenCloseState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // AUTOZERO=0 is Close and AUTOZERO=1 is Open, the same pairing
                    // SetAutoZeroState uses. Any other text is Fault2002 with an UnKnown result.
                    switch (returnValue)
                    {
                        case "AUTOZERO=0":
                            {
                                result = OpenCloseState.Close;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "AUTOZERO=1":
                            {
                                result = OpenCloseState.Open;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            return OnExecute(handler, "AUTOZERO");
        }
        /// <summary>
        /// 判断自动零是否打开
        /// </summary>
        public iResponse IsAutoZeroOpen()
        {
            // Pass or fail view of GetAutoZeroState: open passes, closed fails with Fault3003, and
            // read errors pass through with their own code.
            var response = GetAutoZeroState();
            if (response.IsCorrect)
            {
                if (response.Result == OpenCloseState.Open)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }
        /// <summary>
        /// 判断自动零是否关闭
        /// </summary>
        public iResponse IsAutoZeroClose()
        {
            // Mirror of IsAutoZeroOpen: closed passes, open fails with Fault3003, and read errors
            // pass through unchanged.
            var response = GetAutoZeroState();
            if (response.IsCorrect)
            {
                if (response.Result == OpenCloseState.Close)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }
        /// <summary>
        /// 设置屏幕保护
        /// </summary>
        /// <param name="time"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetScreenSaver(int time, ScreenSaverType type)
        {
            // The second field selects the mode, 0 for Pressure and 1 for Factory. For example, a
            // time of 10 with Factory sends "SCRSAV=10,1". Other types return Fault4000 before
            // sending. The time is not range-checked.
            String returnString = String.Empty;
            if (type == ScreenSaverType.Pressure)
                returnString = time.ToString() + ",0";
            else if (type == ScreenSaverType.Factory)
                returnString = time.ToString() + ",1";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Spaces are removed from the echo only, so an echo of "10, 1" matches the
                    // expected "10,1". Any other difference is Fault5000.
                    returnValue = returnValue.Replace(" ", "");
                    if (parameter == returnValue)
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault5000;
                        return false;
                    }
                }
            };

            return OnExecute(handler, "SCRSAV=" + returnString, returnString);
        }
        /// <summary>
        /// 设置GPIB地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse SetGPIBAddress(int address)
        {
            // Echo handler for GPIB=: it parses the echoed address and compares it with the
            // requested one.
            AnalyseReturnValueHandler_Fluke_Check<int> handler = (String returnValue, int parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue, out value))
                    {
                        // The echo is parsed as a double and truncated, so "5.0" matches address
                        // 5. The address is not range-checked before it is sent.
                        if (parameter == (int)value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };

            return OnExecute(handler, "GPIB=" + address.ToString() , address);
        }
        /// <summary>
        /// 读取GPIB地址
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetGPIBAddress()
        {
            AnalyseReturnValueHandler_Fluke<int> handler = (String returnValue, out int result, out iErrorCode errorCode) =>
            {
                result = int.MinValue;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double value = Double.NaN;
                    // Values strictly between 0 and 32 are accepted and then truncated; for
                    // example, "31" gives 31, while "0" and "32" fail with Fault3001. The result
                    // is int.MinValue on any failure.
                    if (iAnalyzer.ICStringToDouble(returnValue, out value) && value > 0 && value < 32)
                    {
                        result = (int)value;
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };

            return OnExecute(handler, "GPIB" );
        }

        /// <summary>
        /// 向COM2发送一个字符串
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public iResponse<String> SendToCOM2(String text)
        {
            AnalyseReturnValueHandler_Fluke<String> handler = (String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            // The text is appended to PASSTHRU= unchanged. The reply is returned as is unless it
            // starts with ERR.
            return OnExecute(handler, "PASSTHRU=" + text);
        }

        /// <summary>
        /// 读取COM1通信参数设置
        /// </summary>
        /// <returns></returns>
        public iResponse<PPC4CommSettings> GetCOM1Settings()
        {
            // Handler for the COM1 reply. The result starts as PPC4CommSettings.Empty and is
            // filled field by field; each failed field returns at once.
            AnalyseReturnValueHandler_Fluke<PPC4CommSettings> handler = (String returnValue, out PPC4CommSettings result, out iErrorCode errorCode) =>
            {
                result = PPC4CommSettings.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The reply layout is baud, parity, data bits, stop bits, separated by commas.
                    // For example, "9600,N,8,1" gives 9600 baud, Parity.None, 8 data bits and
                    // StopBits.One. Fields beyond the fourth are ignored.
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double d_baudrate = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out d_baudrate))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    // The parsed baud rate is truncated to int.
                    result.Baudrate = (int)d_baudrate;
                    // Parity letters are matched as exact text with no trimming: N, O, E, M and S
                    // map to None, Odd, Even, Mark and Space. Anything else, such as " N" with a
                    // leading space, is Fault3001.
                    switch (returnValues[1])
                    {
                        case "N":
                            result.Parity = Parity.None;
                            break;
                        case "O":
                            result.Parity = Parity.Odd;
                            break;
                        case "E":
                            result.Parity = Parity.Even;
                            break;
                        case "M":
                            result.Parity = Parity.Mark;
                            break;
                        case "S":
                            result.Parity = Parity.Space;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    double d_dataBits = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[2], out d_dataBits))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.DataBits = (int)d_dataBits;
                    // Stop-bit text "0", "1", "2" and "M" maps to None, One, Two and OnePointFive;
                    // any other text is Fault3001.
                    switch (returnValues[3])
                    {
                        case "0":
                            result.StopBits = StopBits.None;
                            break;
                        case "1":
                            result.StopBits = StopBits.One;
                            break;
                        case "2":
                            result.StopBits = StopBits.Two;
                            break;
                        case "M":
                            result.StopBits = StopBits.OnePointFive;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }

                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "COM1");
        }
        /// <summary>
        /// 设置COM1通信参数设置
        /// </summary>
        /// <param name="commSettings"></param>
        /// <returns></returns>
        public iResponse SetCOM1Settings(PPC4CommSettings commSettings)
        {
            // The text after COM1= is whatever PPC4CommSettings.ToString produces, so the command
            // layout is defined by that type.
            String sendCommand = commSettings.ToString();
            AnalyseReturnValueHandler_Fluke_Check<PPC4CommSettings> handler = (String returnValue, PPC4CommSettings parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The echo is parsed exactly as GetCOM1Settings parses a reply. All four
                    // fields must then equal the requested ones: a mismatch is Fault3002, a
                    // malformed field Fault3001, and fewer than four fields Fault2001.
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    PPC4CommSettings readValue = PPC4CommSettings.Empty;
                    double d_baudrate = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out d_baudrate))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    readValue.Baudrate = (int)d_baudrate;
                    switch (returnValues[1])
                    {
                        case "N":
                            readValue.Parity = Parity.None;
                            break;
                        case "O":
                            readValue.Parity = Parity.Odd;
                            break;
                        case "E":
                            readValue.Parity = Parity.Even;
                            break;
                        case "M":
                            readValue.Parity = Parity.Mark;
                            break;
                        case "S":
                            readValue.Parity = Parity.Space;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    double d_dataBits = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[2], out d_dataBits))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    readValue.DataBits = (int)d_dataBits;
                    switch (returnValues[3])
                    {
                        case "0":
                            readValue.StopBits = StopBits.None;
                            break;
                        case "1":
                            readValue.StopBits = StopBits.One;
                            break;
                        case "2":
                            readValue.StopBits = StopBits.Two;
                            break;
                        case "M":
                            readValue.StopBits = StopBits.OnePointFive;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    if (readValue.Baudrate == parameter.Baudrate
                        && readValue.DataBits == parameter.DataBits
                        && readValue.Parity == parameter.Parity
                        && readValue.StopBits == parameter.StopBits)
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                }
            };
            // The whole settings value is the expected parameter, and all four of its fields are
            // compared.
            return OnExecute(handler, "COM1=" + sendCommand, commSettings);

        }
        /// <summary>
        /// 读取COM2通信参数设置
        /// </summary>
        /// <returns></returns>
        public iResponse<PPC4CommSettings> GetCOM2Settings()
        {
            // Same parsing as GetCOM1Settings, applied to the COM2 reply; the same field order and
            // letter mappings hold.
            AnalyseReturnValueHandler_Fluke<PPC4CommSettings> handler = (String returnValue, out PPC4CommSettings result, out iErrorCode errorCode) =>
            {
                result = PPC4CommSettings.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double d_baudrate = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out d_baudrate))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Baudrate = (int)d_baudrate;
                    switch (returnValues[1])
                    {
                        case "N":
                            result.Parity = Parity.None;
                            break;
                        case "O":
                            result.Parity = Parity.Odd;
                            break;
                        case "E":
                            result.Parity = Parity.Even;
                            break;
                        case "M":
                            result.Parity = Parity.Mark;
                            break;
                        case "S":
                            result.Parity = Parity.Space;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    double d_dataBits = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[2], out d_dataBits))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.DataBits = (int)d_dataBits;
                    switch (returnValues[3])
                    {
                        case "0":
                            result.StopBits = StopBits.None;
                            break;
                        case "1":
                            result.StopBits = StopBits.One;
                            break;
                        case "2":
                            result.StopBits = StopBits.Two;
                            break;
                        case "M":
                            result.StopBits = StopBits.OnePointFive;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }

                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            // One COM2 exchange; the same exact-text rules for parity and stop bits apply.
            return OnExecute(handler, "COM2");
        }
        /// <summary>
        /// 设置COM2通信参数设置
        /// </summary>
        /// <param name="commSettings"></param>
        /// <returns></returns>
        public iResponse SetCOM2Settings(PPC4CommSettings commSettings)
        {
            // Command text from PPC4CommSettings.ToString, sent after COM2=.
            String sendCommand = commSettings.ToString();
            // Same echo parsing and four-field comparison as SetCOM1Settings.
            AnalyseReturnValueHandler_Fluke_Check<PPC4CommSettings> handler = (String returnValue, PPC4CommSettings parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    PPC4CommSettings readValue = PPC4CommSettings.Empty;
                    double d_baudrate = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out d_baudrate))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    readValue.Baudrate = (int)d_baudrate;
                    switch (returnValues[1])
                    {
                        case "N":
                            readValue.Parity = Parity.None;
                            break;
                        case "O":
                            readValue.Parity = Parity.Odd;
                            break;
                        case "E":
                            readValue.Parity = Parity.Even;
                            break;
                        case "M":
                            readValue.Parity = Parity.Mark;
                            break;
                        case "S":
                            readValue.Parity = Parity.Space;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    double d_dataBits = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[2], out d_dataBits))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    readValue.DataBits = (int)d_dataBits;
                    switch (returnValues[3])
                    {
                        case "0":
                            readValue.StopBits = StopBits.None;
                            break;
                        case "1":
                            readValue.StopBits = StopBits.One;
                            break;
                        case "2":
                            readValue.StopBits = StopBits.Two;
                            break;
                        case "M":
                            readValue.StopBits = StopBits.OnePointFive;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    if (readValue.Baudrate == parameter.Baudrate
                        && readValue.DataBits == parameter.DataBits
                        && readValue.Parity == parameter.Parity
                        && readValue.StopBits == parameter.StopBits)
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                }
            };
            return OnExecute(handler, "COM2=" + sendCommand, commSettings);
        }
        
        public iResponse SetElectricalDriverStat(int number, OpenCloseState state)
        {
            // Builds DRV followed by the driver number and =1 or =0; for example, number 3 with
            // Open gives "DRV3=1". The number is not range-checked.
            String sendString = "DRV" + number.ToString();
            if (state == OpenCloseState.Open)
                sendString = sendString + "=1";
            else if(state == OpenCloseState.Close)
                sendString = sendString + "=0";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // The reply must equal the full command text; an ERR reply is decoded first.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };

            // The full command text doubles as the expected echo.
            return OnExecute(handler, sendString, sendString);
        }
        /// <summary>
        /// 电气驱动控制
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetElectricalDriverStat(int number)
        {
            AnalyseReturnValueHandler_Fluke<OpenCloseState> handler = (String returnValue, out OpenCloseState result, out iErrorCode errorCode) =>
            {
                result = OpenCloseState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The reply is a bare digit: "0" is Close and "1" is Open. Anything else is
                    // Fault2002.
                    switch (returnValue)
                    {
                        case "0":
                            {
                                result = OpenCloseState.Close;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "1":
                            {
                                result = OpenCloseState.Open;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            // The query is DRV with the number appended and no equals sign.
            return OnExecute(handler, "DRV" + number.ToString());
        }
        /// <summary>
        /// 系统泄压
        /// </summary>
        /// <returns></returns>
        public iResponse Vent(OpenCloseState state)
        {
            // The echo passes if it contains the text VENT anywhere. The state in the echo is not
            // checked, and an echo without that text is Fault5000.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue.Contains(parameter))
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            // Sends VENT= followed by the underlying integer of the OpenCloseState value, so the
            // command text depends on that enum's numeric values. TotalVent and Vent() both go
            // through here.
            return OnExecute(handler, "VENT=" + ((int)state).ToString(), "VENT");
        }

        /// <summary>
        /// 设置压力单位和类型
        /// </summary>
        public iResponse SetPressureUnitAndType(Unit unit, PressureType type)
        {
            // Same dictionary lookup as SetPressureUnit. An unmapped unit returns Fault4000 before
            // sending.
            String unitString = "";
            if (UnitStringConverter.UnitStringDictionary.ContainsKey(unit))
                unitString = UnitStringConverter.UnitStringDictionary[unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // Builds the combined unit-and-type text without reading the device first, unlike
            // SetPressureUnit and SetPressureType, so it costs a single exchange.
            if (unitString.IndexOf(",") > 0)
            {
                unitString = unitString.Insert(unitString.IndexOf(","), PressureTypeLetter(type));
            }
            else
            {
                unitString = unitString + PressureTypeLetter(type);
            }

            // The echo is compared with the sent text after removing spaces from the echo and
            // upper-casing both. For example, sent "XXG,4" and echo "xx g,4" become "XXG,4" on
            // both sides and pass.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue.Replace(" ", "").ToUpper() == parameter.ToUpper())
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };

            return OnExecute(handler, "UNIT=" + unitString , unitString);
        }

        /// <summary>
        /// 读取气压上限
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureRange_UpperLimit()
        {
            // Unlike most pressure reads, this one takes the unit from the reply itself instead of
            // from a UNIT query.
            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    // Collapses spacing before splitting, as the other single-value reads do.
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double value = Double.NaN;
                    Unit unit = PressureUnit.unknown;
                    // The value is the first token. The last character of the second token is cut
                    // off before PressureUnit.TryParse; for example, "100 XXg" gives 100 with unit
                    // text "XX". Either parse failing is Fault3001.
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value) 
                        || !PressureUnit.TryParse(returnValues[1].Remove(returnValues[1].Length - 1), out unit))
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result = new Pressure(value, unit);
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            // One RANGE exchange; GetPressureRange and GetPressureRange_LowerLimit both call this.
            return OnExecute(handler, "RANGE");
        }
        /// <summary>
        /// 读取气压下限
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureRange_LowerLimit()
        {
            List<iResult> results = new List<iResult>();
            // The pressure type decides the lower bound, so it is read first. Its failure becomes
            // Fault3001 with only its own content.
            var pressureType = GetPressureType();
            results.AddRange(pressureType.Content);
            if (!pressureType.IsCorrect)
                return new iResponse<Pressure>(pressureType.Content, iErrorCode.Fault3001);

            // The upper limit is read only for its unit; its value is not used here.
            var response2 = GetPressureRange_UpperLimit();
            results.AddRange(response2.Content);


            if (!response2.IsCorrect)
            {
                // A failed upper-limit read is reported as Fault3001 with the content of both
                // reads, hiding the original code.
                return new iResponse<Pressure>(results, iErrorCode.Fault3001);
            }
            else
            {
                // Gauge gives a fixed -100 in the upper limit's unit. That number is a literal in
                // the code and is not read from the device.
                if (pressureType.Result == PressureType.Gauge)
                {
                    return new iResponse<Pressure>(results, new Pressure(-100, response2.Result.Unit));
                }
                else
                {
                    // Absolute 绝压 负压为0
                    return new iResponse<Pressure>(results, new Pressure(0, response2.Result.Unit));
                }
            }
        }
        /// <summary>
        /// 读取压力控制上限
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureControlSettingRange_UpperLimit()
        {


            // UL reads use the unit from the UNIT query. A UNIT failure is reported as Fault3001
            // rather than with its own code.
            var responseUnit = GetPressureUnit();
            if (!responseUnit.IsCorrect)
                return new iResponse<Pressure>(responseUnit.Content, iErrorCode.Fault3001);

            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    // The UL reply's first token is the value and at least one more token must
                    // follow; for example, "200 XX" gives 200 in the queried unit.
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double value = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result = new Pressure(value, responseUnit.Result);
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            // Two exchanges: UNIT, then UL.
            return OnExecute(handler, "UL");

        }
        /// <summary>
        /// 读取压力控制下限
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureControlSettingRange_LowerLimit()
        {
            List<iResult> results = new List<iResult>();
            // The negative-gauge mode decides whether LL is read at all, so MMODE is queried
            // first.
            var isNegative = IsNegativeGaugeMode();
            results.AddRange(isNegative.Content);

            // A failed mode read is reported as Fault3001 and stops the call.
            if (!isNegative.IsCorrect)
                return new iResponse<Pressure>(results, iErrorCode.Fault3001);

            // The unit is needed even when LL is skipped, because the zero result still needs a
            // unit.
            var responseUnit = GetPressureUnit();
            results.AddRange(responseUnit.Content);
            if (!responseUnit.IsCorrect)
                return new iResponse<Pressure>(results, iErrorCode.Fault3001);

            // When the mode is not N, the lower limit is reported as 0 in the current unit and LL
            // is never sent.
            if (isNegative.Result == false)
            {
                return new iResponse<Pressure>(results, new Pressure(0, responseUnit.Result));
            }
            
            // Same parsing as the UL handler: first token as value, unit from the earlier UNIT
            // read.
            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double value = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result = new Pressure(value, responseUnit.Result);
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            // LL failures are reported as Fault3001 with the full content list, whatever code the
            // handler produced.
            var response = OnExecute(handler, "LL");
            results.AddRange(response.Content);
            if (response.IsCorrect)
            {
                return new iResponse<Pressure>(results, response.Result);
            }
            else
            {
                return new iResponse<Pressure>(results, iErrorCode.Fault3001);
            }
        }
        /// <summary>
        /// 读取压力控制范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureControlRange()
        {
            List<iResult> results = new List<iResult>();
            // The upper limit comes from UL. A failure there returns only that step's content and
            // its own code.
            var response1 = GetPressureControlSettingRange_UpperLimit();
            results.AddRange(response1.Content);
            if (!response1.IsCorrect)
                return new iResponse<PressureRange>(response1.Content, response1.ErrorCode);

            // The lower limit comes from LL, or is 0 outside negative-gauge mode. This step
            // queries MMODE and UNIT again, so the call makes up to five exchanges.
            var response2 = GetPressureControlSettingRange_LowerLimit();
            results.AddRange(response2.Content);
            if (!response2.IsCorrect)
                return new iResponse<PressureRange>(results, response2.ErrorCode);

            Pressure upper = response1.Result;
            Pressure lower = response2.Result;
            // The lower bound goes first in PressureRange, matching GetPressureRange.
            return new iResponse<PressureRange>(results, new PressureRange(lower, upper));
        }
        
        /// <summary>
        /// 设置压力控制上限
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetPressureControlSettingRange_UpperLimit(Pressure p)
        {
            // The unit is switched first so that p.Value is written in the caller's unit. A
            // failure here returns before UL is sent.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            // The limit is sent with the default string conversion of the double.
            String sendCommand = "UL=" + p.Value.ToString();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        // Exact equality between the echoed first token and p.Value is required;
                        // anything else, including a parse failure, is Fault5000.
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, p);
        }
        /// <summary>
        /// 设置压力控制下限
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetPressureControlSettingRange_LowerLimit(Pressure p)
        {
            // As with the upper limit, the unit is switched before the value is written.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            // Switches the measurement mode to N before writing LL, so setting a lower limit also
            // changes MMODE. GetPressureControlSettingRange_LowerLimit reads LL only in that mode.
            // If the mode switch fails, LL is not sent.
            var response2 = SetNegativeGaugeMode();
            if (!response2.IsCorrect)
                return response2;

            // The lower limit is sent with the default string conversion of the double.
            String sendCommand = "LL=" + p.Value.ToString();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");

                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        // Exact equality again; the echo must reproduce the written value,
                        // otherwise Fault5000.
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, p);
        }
        /// <summary>
        /// 读取单位系数
        /// </summary>
        /// <returns></returns>
        public iResponse<Double> GetUnitCoefficient()
        {
            AnalyseReturnValueHandler_Fluke<Double> handler = (String returnValue, out Double result, out iErrorCode errorCode) =>
            {
                result = Double.NaN;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    // The whole UCOEF reply must parse as a single number. Any extra text that
                    // ICStringToDouble rejects is Fault3001, and the result stays NaN.
                    if (!iAnalyzer.ICStringToDouble(returnValue, out result))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "UCOEF");
        }
        /// <summary>
        /// 读取自定义单位
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public iResponse<UserUnit> GetUserUnit(int number)
        {
            AnalyseReturnValueHandler_Fluke<UserUnit> handler = (String returnValue, out UserUnit result, out iErrorCode errorCode) =>
            {
                result = UserUnit.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The UDU reply is label then coefficient, separated by a comma. Fewer than
                    // two fields is Fault2001.
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    // The Number comes from the argument, not the reply. The label is the first
                    // field as received, untrimmed, and the coefficient is parsed from the second.
                    result.Number = number;
                    result.Label = returnValues[0];
                    if (!iAnalyzer.ICStringToDouble(returnValues[1], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Coefficient = value;

                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            // For example, number 2 sends "UDU2".
            return OnExecute(handler, "UDU" + number.ToString());
        }
        /// <summary>
        /// 设置自定义单位
        /// </summary>
        /// <param name="userUnit"></param>
        /// <returns></returns>
        public iResponse SetUserUnit(UserUnit userUnit)
        {
            // For example, Number 1, Label "ab" and Coefficient 2.5 give "UDU1=ab,2.5", with the
            // coefficient text taken from the double's ToString.
            String sendCommand = "UDU" + userUnit.Number.ToString() + "=" + userUnit.Label.ToString() + "," + userUnit.Coefficient.ToString();
            AnalyseReturnValueHandler_Fluke_Check<UserUnit> handler = (String returnValue, UserUnit parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[1], out value))
                    {
                        // The label is compared exactly and case-sensitively, and the coefficient
                        // by exact double equality. A mismatch or parse failure is Fault3002.
                        if (value == parameter.Coefficient
                            && returnValues[0] == parameter.Label)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, userUnit);
        }
        /// <summary>
        /// 读取所有的压力数据
        /// </summary>
        /// <returns></returns>
        public iResponse<AvailablePressueInfor> GetAvailablePressueInfor()
        {
            // The unit for all three pressures in the PRR reply comes from this UNIT query.
            var response = GetPressureUnit();
            if(!response.IsCorrect)
                return new iResponse<AvailablePressueInfor>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<AvailablePressueInfor> handler = (String returnValue, out AvailablePressueInfor result, out iErrorCode errorCode) =>
            {
                result = AvailablePressueInfor.Empty;
                
                
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else{

                    // Collapses spacing across the whole reply before it is split on commas.
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");

                    // The PRR reply is comma-separated into stability, pressure, rate and ATM
                    // fields, each numeric field being a value followed by more text. For example,
                    // "R,12.5 XX,0.1 XX,98 XX" gives stable, 12.5, 0.1 and 98, all tagged with the
                    // unit from the UNIT query.
                    String[] returnValues = returnValue.Split(',');

                    // Fewer than four fields is Fault2001; any extra fields are ignored.
                    if (returnValues.Length < 4)
                    { 
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    // The stability field uses the same R and NR codes as SR; anything else is
                    // Fault3001.
                    switch (returnValues[0])
                    {
                        case "R":
                            result.PressureStableState = PressureStableState.stable;
                            break;
                        case "NR":
                            result.PressureStableState = PressureStableState.Unstable;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    String[] doubleValues = returnValues[1].Split(' ');
                    double value = Double.NaN;
                    // Each numeric field needs a value and at least one more space-separated part.
                    // The text after the value is not used, and a field that fails either test is
                    // Fault3001.
                    if (doubleValues.Length < 2 || !iAnalyzer.ICStringToDouble(doubleValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Pressure = new Pressure(value, response.Result);


                    doubleValues = returnValues[2].Split(' ');
                    value = Double.NaN;
                    if (doubleValues.Length < 2 || !iAnalyzer.ICStringToDouble(doubleValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    // The rate is stored as a Pressure carrying the plain pressure unit from the
                    // UNIT query.
                    result.Rate = new Pressure(value, response.Result);
                    
                    
                    doubleValues = returnValues[3].Split(' ');
                    value = Double.NaN;
                    if (doubleValues.Length < 2 || !iAnalyzer.ICStringToDouble(doubleValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.ATM = new Pressure(value, response.Result);

                    errorCode = iErrorCode.Empty;
                    return true;

                }
            };
            // Two exchanges: UNIT, then PRR. GetPressureControllerData_AllData builds on this
            // method.
            return OnExecute(handler, "PRR");
        }
        /// <summary>
        /// 快速读取所有的压力数据
        /// </summary>
        /// <returns></returns>
        public iResponse<AvailablePressueInfor> QuickGetAvailablePressueInfor()
        {
            // Same UNIT-first order as GetAvailablePressueInfor.
            var response = GetPressureUnit();
            if (!response.IsCorrect)
                return new iResponse<AvailablePressueInfor>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<AvailablePressueInfor> handler = (String returnValue, out AvailablePressueInfor result, out iErrorCode errorCode) =>
            {
                result = AvailablePressueInfor.Empty;


                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");

                    String[] returnValues = returnValue.Split(',');

                    // QPRR must return at least six fields, though only the first four are used,
                    // with the same layout and checks as PRR.
                    if (returnValues.Length < 6)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    switch (returnValues[0])
                    {
                        case "R":
                            result.PressureStableState = PressureStableState.stable;
                            break;
                        case "NR":
                            result.PressureStableState = PressureStableState.Unstable;
                            break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    String[] doubleValues = returnValues[1].Split(' ');
                    double value = Double.NaN;
                    if (doubleValues.Length < 2 || !iAnalyzer.ICStringToDouble(doubleValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Pressure = new Pressure(value, response.Result);


                    doubleValues = returnValues[2].Split(' ');
                    value = Double.NaN;
                    if (doubleValues.Length < 2 || !iAnalyzer.ICStringToDouble(doubleValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Rate = new Pressure(value, response.Result);


                    doubleValues = returnValues[3].Split(' ');
                    value = Double.NaN;
                    if (doubleValues.Length < 2 || !iAnalyzer.ICStringToDouble(doubleValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.ATM = new Pressure(value, response.Result);

                    errorCode = iErrorCode.Empty;
                    return true;

                }
            };
            // Two exchanges: UNIT, then QPRR.
            return OnExecute(handler, "QPRR");
        }
        /// <summary>
        /// 读取压力范围是否是负压模式
        /// </summary>
        /// <returns></returns>
        public iResponse<Boolean> IsNegativeGaugeMode()
        {
            AnalyseReturnValueHandler_Fluke<Boolean> handler = (String returnValue, out Boolean result, out iErrorCode errorCode) =>
            {
                result = false;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // An MMODE reply of exactly "N" sets the result to true; any other reply
                    // leaves it false. GetPressureControlSettingRange_LowerLimit uses this to
                    // decide whether to read LL.
                    if (returnValue == "N")
                    {
                        errorCode = iErrorCode.Empty;
                        result = true;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault2002;
                        return true;
                    }
                }
            };
            return OnExecute(handler, "MMODE");
        }
        /// <summary>
        /// 设置负压表模式
        /// </summary>
        /// <returns></returns>
        public iResponse SetNegativeGaugeMode()
        {
            // Exact echo check. The expected echo for each MMODE setter is the bare mode letter,
            // not the full command.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue,String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // Sets mode N and expects "N" back. SetPressureControlSettingRange_LowerLimit calls
            // this before writing LL.
            return OnExecute(handler, "MMODE=N", "N");
        }
        /// <summary>
        /// 设置压力表模式
        /// </summary>
        /// <returns></returns>
        public iResponse SetGaugeMode()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // Sets mode G and expects the bare letter "G" as the echo.
            return OnExecute(handler, "MMODE=G", "G");
        }
        /// <summary>
        /// 设置绝对值模式
        /// </summary>
        /// <returns></returns>
        public iResponse SetAbsoluteMode()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // Sets mode A and expects the bare letter "A" as the echo.
            return OnExecute(handler, "MMODE=A", "A");
        }
        /// <summary>
        /// 读取压力变化速率
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureRate()
        {
            // The rate is tagged with the unit from UNIT, queried first; a failure here returns
            // before RATE is sent.
            var response = GetPressureUnit();
            if (!response.IsCorrect)
                return new iResponse<Pressure>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double value = Double.NaN;
                    // The first token is the rate value; at least one more token must follow, and
                    // a non-numeric value is Fault3001.
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result = new Pressure(value, response.Result);
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "RATE");
        }
        /// <summary>
        /// 设置压力值为快速模式
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetFastTargetPressure(Pressure p)
        {
            // PSF variant of SetTargetPressure, with the same unit switch first and the same
            // exact-value echo check.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            // The value is sent with the default string conversion of the double.
            String sendCommand = "PSF=" + p.Value.ToString();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, p);
        }
        /// <summary>
        /// 设置压力值为缓慢模式
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetSlowTargetPressure(Pressure p)
        {
            // PSS variant of SetTargetPressure; the unit is switched first and the echoed value
            // must match exactly.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            // The value is sent with the default string conversion of the double.
            String sendCommand = "PSS=" + p.Value.ToString();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, p);
        }
        /// <summary>
        /// 缓慢改变设定压力降低
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SlowDecreaseDesiredPressure(Pressure p)
        {
            // DP variant: the unit is switched first, and the echoed first token must equal
            // p.Value exactly or the call fails with Fault5000.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            String sendCommand = "DP=" + p.Value.ToString();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, p);
        }
        /// <summary>
        /// 缓慢改变设定压力升高
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SlowIncreaseDesiredPressure(Pressure p)
        {
            // IP variant: the same unit switch and exact-value echo rule as DP.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            String sendCommand = "IP=" + p.Value.ToString();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, p);
        }
        /// <summary>
        /// 开始快速增压
        /// </summary>
        /// <returns></returns>
        public iResponse StartFastIncreasePressure()
        {
            // Exact echo check shared in form by all the start and stop methods that follow.
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // IF=1 starts the fast increase; the echo must repeat the command exactly, or the call
            // fails with Fault3002.
            return OnExecute(handler, "IF=1", "IF=1");
        }
        /// <summary>
        /// 停止快速增压
        /// </summary>
        /// <returns></returns>
        public iResponse StopFastIncreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // IF=0 stops the fast increase; the same exact-echo rule applies.
            return OnExecute(handler, "IF=0", "IF=0");
        }
        /// <summary>
        /// 开始缓慢增压
        /// </summary>
        /// <returns></returns>
        public iResponse StartSlowIncreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // IS=1 starts the slow increase and expects the command text back unchanged.
            return OnExecute(handler, "IS=1", "IS=1");
        }
        /// <summary>
        /// 停止缓慢增压
        /// </summary>
        /// <returns></returns>
        public iResponse StopSlowIncreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // IS=0 stops the slow increase and expects the command text back unchanged.
            return OnExecute(handler, "IS=0", "IS=0");
        }
        /// <summary>
        /// 开始快速降压
        /// </summary>
        /// <returns></returns>
        public iResponse StartFastDecreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // DF=1 starts the fast decrease and expects the command text back unchanged.
            return OnExecute(handler, "DF=1", "DF=1");
        }
        /// <summary>
        /// 停止快速降压
        /// </summary>
        /// <returns></returns>
        public iResponse StopFastDecreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // DF=0 stops the fast decrease and expects the command text back unchanged.
            return OnExecute(handler, "DF=0", "DF=0");
        }
        /// <summary>
        /// 开始缓慢降压
        /// </summary>
        /// <returns></returns>
        public iResponse StartSlowDecreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // DS=1 starts the slow decrease and expects the command text back unchanged.
            return OnExecute(handler, "DS=1", "DS=1");
        }
        /// <summary>
        /// 停止缓慢降压
        /// </summary>
        /// <returns></returns>
        public iResponse StopSlowDecreasePressure()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // DS=0 stops the slow decrease and expects the command text back unchanged.
            return OnExecute(handler, "DS=0", "DS=0");
        }
        /// <summary>
        /// 设置PPC4压力控制器控制模式
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetPPC4ControlMode(PPC4ControlMode state)
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // DynamicControl sends MODE=1 and StatiCcontrol sends MODE=0, each expecting the full
            // command as the echo. Any other value returns Fault4000 without sending.
            if (state == PPC4ControlMode.DynamicControl)
            {
                return OnExecute(handler, "MODE=1", "MODE=1");
            }
            else if (state == PPC4ControlMode.StatiCcontrol)
            {
                return OnExecute(handler, "MODE=0", "MODE=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }
        /// <summary>
        /// 读取PPC4压力控制器当前力控制模式
        /// </summary>
        /// <returns></returns>
        public iResponse<PPC4ControlMode> GetPPC4ControlMode()
        {
            AnalyseReturnValueHandler_Fluke<PPC4ControlMode> handler = (String returnValue, out PPC4ControlMode result, out iErrorCode errorCode) =>
            {
                result = PPC4ControlMode.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    
                    // MODE=0 maps to StatiCcontrol and MODE=1 to DynamicControl, the reverse of
                    // SetPPC4ControlMode. Any other text is Fault2002 with an UnKnown result.
                    switch (returnValue)
                    {
                        case "MODE=0":
                            {
                                result = PPC4ControlMode.StatiCcontrol;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "MODE=1":
                            {
                                result = PPC4ControlMode.DynamicControl;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            return OnExecute(handler, "MODE");
        }
        /// <summary>
        /// 设置压力稳定百分比
        /// </summary>
        /// <param name="stability"></param>
        /// <returns></returns>
        public iResponse SetPressureStabilityPercent(Double stability)
        {
            AnalyseReturnValueHandler_Fluke_Check<Double> handler = (String returnValue, Double parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // No length check is needed, because Split always returns at least one
                    // element; token 0 exists even for a bare number such as "0.5".
                    string[] returnValues = returnValue.Split(' ');
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        // Exact double equality with the requested percentage; a mismatch or parse
                        // failure is Fault5000.
                        if (parameter == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            // SS% takes a plain number, so no unit switch precedes it, unlike
            // SetPressureStability.
            return OnExecute(handler, "SS%=" + stability.ToString(), stability);
        }
        /// <summary>
        /// 读取压力稳定百分比
        /// </summary>
        /// <returns></returns>
        public iResponse<Double> GetPressureStabilityPercent()
        {
            AnalyseReturnValueHandler_Fluke<Double> handler = (String returnValue, out Double result, out iErrorCode errorCode) =>
            {
                result = Double.NaN;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Only the first space-separated token is parsed; any text after it is
                    // ignored.
                    string[] returnValues = returnValue.Split(' ');
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out result))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "SS%");
        }
        /// <summary>
        /// 读取压力稳定大小
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressureStability()
        {
            // The stability value is tagged with the unit from UNIT, queried first.
            var responsePressureUnit = GetPressureUnit();
            if (!responsePressureUnit.IsCorrect)
                return new iResponse<Pressure>(responsePressureUnit.Content, responsePressureUnit.ErrorCode);


            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double value = Double.NaN;
                    // The first token must parse as a number, otherwise Fault3001; at least two
                    // tokens are required before that.
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result = new Pressure(value, responsePressureUnit.Result);
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "SS");
        }
        /// <summary>
        /// 设置压力稳定大小
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetPressureStability(Pressure p)
        {
            // The unit is switched first so p.Value is written in the caller's unit; a failure
            // returns before SS is sent.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            // The value is sent with the default string conversion of the double.
            String sendCommand = "SS=" + p.Value.ToString();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        // The echoed first token must equal p.Value exactly, otherwise Fault5000.
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, p);
        }
        /// <summary>
        /// 设置压力控制极限百分比
        /// </summary>
        /// <param name="stability"></param>
        /// <returns></returns>
        public iResponse SetControlHoldLimitPercent(Double stability)
        {
            AnalyseReturnValueHandler_Fluke_Check<Double> handler = (String returnValue, Double parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] returnValues = returnValue.Split(' ');
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        if (parameter == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            // HS% takes a plain number with no unit switch; the echo's first token must parse to
            // exactly the same value, otherwise Fault5000.
            return OnExecute(handler, "HS%=" + stability.ToString(), stability);
        }
        /// <summary>
        /// 读取压力控制极限百分比
        /// </summary>
        /// <returns></returns>
        public iResponse<Double> GetControlHoldLimitPercent()
        {
            AnalyseReturnValueHandler_Fluke<Double> handler = (String returnValue, out Double result, out iErrorCode errorCode) =>
            {
                result = Double.NaN;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Only the first token of the HS% reply is parsed; failure is Fault3001 and
                    // leaves NaN.
                    string[] returnValues = returnValue.Split(' ');
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out result))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "HS%");
        }
        /// <summary>
        /// 读取压力控制极限大小
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetControlHoldLimit()
        {
            // The hold-limit value is tagged with the unit from UNIT, read first.
            var responseUnit = GetPressureUnit();
            if (!responseUnit.IsCorrect)
                return new iResponse<Pressure>(responseUnit.Content, responseUnit.ErrorCode);
            
            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double value = Double.NaN;

                    // The first token is the value; at least two tokens are required, and a
                    // non-numeric value is Fault3001.
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result = new Pressure(value, responseUnit.Result);
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "HS");
        }
        /// <summary>
        /// 设置压力控制极限大小
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetControlHoldLimit(Pressure p)
        {
            // The unit is switched first, the same sequence as the other pressure setters.
            var response = SetPressureUnit(p.Unit);
            if (!response.IsCorrect)
                return response;

            // The value is sent with the default string conversion of the double.
            String sendCommand = "HS=" + p.Value.ToString();
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        // Exact double equality with the written value, otherwise Fault5000.
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, p);
        }
        /// <summary>
        /// 读取压力控制器控制状态
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControlMode> GetPressureControlStatus()
        {
            AnalyseReturnValueHandler_Fluke<PressureControlMode> handler = (String returnValue, out PressureControlMode result, out iErrorCode errorCode) =>
            {
                result = default(PressureControlMode);
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double value = Double.NaN;
                    // STAT is parsed as a number and truncated: 1 gives Control and 0 gives
                    // TotalVent. Any other value, or text that does not parse, is Fault3001.
                    if (iAnalyzer.ICStringToDouble(returnValue, out value))
                    {
                        if ((int)value == 1)
                        {
                            result = PressureControlMode.Control;
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                        if ((int)value == 0)
                        {
                            result = PressureControlMode.TotalVent;
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3001;
                    return false;
                }
            };
            return OnExecute(handler, "STAT");
        }
        /// <summary>
        /// 此PPC压力控制器的控制状态
        /// </summary>
        /// <returns></returns>
        public iResponse<Boolean> ISControlMode()
        {
            AnalyseReturnValueHandler_Fluke<Boolean> handler = (String returnValue, out Boolean result, out iErrorCode errorCode) =>
            {
                result = false;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double value = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(returnValue, out value))
                    {
                        // Reads the same STAT value as GetPressureControlStatus but classifies it
                        // differently: 0, 512 and 64 give false, and any other parsed number gives
                        // true. For example, "1" gives true and "512" gives false.
                        switch ((int)value)
                        {
                            case 0:
                                {
                                    result = false;
                                    errorCode = iErrorCode.Empty;
                                    return true;
                                }
                            case 512:
                                {
                                    result = false;
                                    errorCode = iErrorCode.Empty;
                                    return true;
                                }
                            case 64:
                                {
                                    result = false;
                                    errorCode = iErrorCode.Empty;
                                    return true;
                                }
                            default:
                                {
                                    result = true;
                                    errorCode = iErrorCode.Empty;
                                    return true;
                                }
                        }
                    }
                    else
                    {
                        // Only text that does not parse is an error here; every parsed number
                        // produces a result.
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                }
            };
            return OnExecute(handler, "STAT");
        }
        /// <summary>
        /// 设置压力控制
        /// </summary>
        /// <returns></returns>
        public iResponse SetControlStat()
        {
            // The current target pressure is read first and becomes the expected echo value for
            // RETURN. If TP cannot be read, its failed response is returned and nothing else is
            // sent.
            var responseCurrentValue = GetTargetPressure();
            if (!responseCurrentValue.IsCorrect)
                return responseCurrentValue;

            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue,Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    string[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    // The echo's first token must equal the target read beforehand exactly;
                    // otherwise the call fails with Fault5000.
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        if (value == parameter.Value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            // Three exchanges in all: UNIT and TP inside GetTargetPressure, then RETURN.
            return OnExecute(handler, "RETURN", responseCurrentValue.Result);
        }
        /// <summary>
        /// 终止压力输出
        /// </summary>
        /// <returns></returns>
        public iResponse AbortPressureControl()
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // ABORT expects its own command text back unchanged.
            return OnExecute(handler, "ABORT", "ABORT");
        }
        /// <summary>
        /// 获取压力控制气压的不确定度
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetSensorUncertainty()
        {
            AnalyseReturnValueHandler_Fluke<String> handler = (String returnValue, out String result, out iErrorCode errorCode) =>
            {
                result = String.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else{
                    // The PCALUNC:IH reply is returned whole, without parsing.
                    result = returnValue;
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "PCALUNC:IH");
        }
        /// <summary>
        /// 读取可用的显示方式
        /// </summary>
        /// <returns></returns>
        public iResponse<UncertaintyDisplayType> GetUncertaintyDisplayType()
        {
            AnalyseReturnValueHandler_Fluke<UncertaintyDisplayType> handler = (String returnValue, out UncertaintyDisplayType result, out iErrorCode errorCode) =>
            {
                result = UncertaintyDisplayType.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // Matches exact text including the space after the comma. Both "0, 0" and "0,
                    // 1" mean UnDisplay, "1, 0" means MeasuredUncertainty and "1, 1" means
                    // DeliveredUncertainty. Anything else is Fault2002.
                    switch (returnValue)
                    {
                        case "0, 0":
                            {
                                result = UncertaintyDisplayType.UnDisplay;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "0, 1":
                            {
                                result = UncertaintyDisplayType.UnDisplay;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "1, 0":
                            {
                                result = UncertaintyDisplayType.MeasuredUncertainty;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "1, 1":
                            {
                                result = UncertaintyDisplayType.DeliveredUncertainty;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;

                    }
                }
            };
            return OnExecute(handler, "DISPUNC");
        }
        /// <summary>
        /// 设置气压不确定度显示方式
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetUncertaintyDisplayType(UncertaintyDisplayType state)
        {
            // Sends the same spaced forms that GetUncertaintyDisplayType reads; for example,
            // DeliveredUncertainty sends "DISPUNC=1, 1" and expects "1, 1" back exactly. The form
            // "0, 1" is never sent.
            String sendString = string.Empty;
            if (state == UncertaintyDisplayType.UnDisplay)
            {
                sendString = "0, 0";
            }
            else if (state == UncertaintyDisplayType.MeasuredUncertainty)
            {
                sendString = "1, 0";
            }
            else if (state == UncertaintyDisplayType.DeliveredUncertainty)
            {
                sendString = "1, 1";
            }
            else
            {
                // An undefined display type returns Fault4000 with empty content and no device
                // traffic.
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute(handler, "DISPUNC=" + sendString, sendString);
        }
        /// <summary>
        /// 读取PPC4压机泄气阀通断控制状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetAutoPurgeState()
        {
            AnalyseReturnValueHandler_Fluke<OpenCloseState> handler = (String returnValue, out OpenCloseState result, out iErrorCode errorCode) =>
            {
                result = OpenCloseState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    // AUTOPURGE=0 is Close and AUTOPURGE=1 is Open; any other text is Fault2002
                    // with an UnKnown result.
                    switch (returnValue)
                    {
                        case "AUTOPURGE=0":
                            {
                                result = OpenCloseState.Close;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "AUTOPURGE=1":
                            {
                                result = OpenCloseState.Open;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            return OnExecute(handler, "AUTOPURGE");
        }

        /// <summary>
        /// 设置PPC4压机泄气阀通断控制状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetAutoPurgeState(OpenCloseState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // The same pairing in reverse. The echo must equal the full command, and undefined
            // states return Fault4000 unsent.
            if (state == OpenCloseState.Open)
            {
                return OnExecute(handler, "AUTOPURGE=1", "AUTOPURGE=1");
            }
            else if (state == OpenCloseState.Close)
            {
                return OnExecute(handler, "AUTOPURGE=0", "AUTOPURGE=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }
        /// <summary>
        /// 读取PPC4压机真空产生通断控制状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetAutoVACState()
        {
            AnalyseReturnValueHandler_Fluke<OpenCloseState> handler = (String returnValue, out OpenCloseState result, out iErrorCode errorCode) =>
            {
                result = OpenCloseState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    // AUTOVAC=0 is Close and AUTOVAC=1 is Open; any other text is Fault2002.
                    switch (returnValue)
                    {
                        case "AUTOVAC=0":
                            {
                                result = OpenCloseState.Close;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "AUTOVAC=1":
                            {
                                result = OpenCloseState.Open;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            return OnExecute(handler, "AUTOVAC");
        }
        /// <summary>
        /// 设置PPC4压机真空产生通断控制状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetAutoVACState(OpenCloseState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // Open sends AUTOVAC=1 and Close sends AUTOVAC=0; the echo must repeat the command,
            // and other states return Fault4000 unsent.
            if (state == OpenCloseState.Open)
            {
                return OnExecute(handler, "AUTOVAC=1", "AUTOVAC=1");
            }
            else if (state == OpenCloseState.Close)
            {
                return OnExecute(handler, "AUTOVAC=0", "AUTOVAC=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }
        /// <summary>
        /// 获取系统排出端口状态
        /// </summary>
        /// <returns></returns>
        public iResponse<ExhaustPortState> GetExhaustPortState()
        {
            AnalyseReturnValueHandler_Fluke<ExhaustPortState> handler = (String returnValue, out ExhaustPortState result, out iErrorCode errorCode) =>
            {
                result = ExhaustPortState.UnKnown;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // VAC=0 is Atmosphere and VAC=1 is Vacuum; any other text is Fault2002 with an
                    // UnKnown result.
                    switch (returnValue)
                    {
                        case "VAC=0":
                            {
                                result = ExhaustPortState.Atmosphere;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        case "VAC=1":
                            {
                                result = ExhaustPortState.Vacuum;
                                errorCode = iErrorCode.Empty;
                                return true;
                            }
                        default:
                            errorCode = iErrorCode.Fault2002;
                            return false;
                    }
                }
            };
            return OnExecute(handler, "VAC");
        }
        /// <summary>
        /// 设置系统排出端口状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetExhaustPortState(ExhaustPortState state)
        {
            AnalyseReturnValueHandler_Fluke_Check<String> handler = (String returnValue, String parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else if (returnValue == parameter)
                {
                    errorCode = iErrorCode.Empty;
                    return true;
                }
                else
                {
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // Vacuum sends VAC=1 and Atmosphere sends VAC=0; the echo must match the command
            // exactly, and other states return Fault4000 unsent.
            if (state == ExhaustPortState.Vacuum)
            {
                return OnExecute(handler, "VAC=1", "VAC=1");
            }
            else if (state == ExhaustPortState.Atmosphere)
            {
                return OnExecute(handler, "VAC=0", "VAC=0");
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
        }

        /// <summary>
        /// 读取压力精度，单位像素
        /// </summary>
        /// <returns></returns>
        public iResponse<Double> GetResolution()
        {
            AnalyseReturnValueHandler_Fluke<Double> handler = (String returnValue, out Double result, out iErrorCode errorCode) =>
            {
                result = Double.NaN;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {

                    // The whole RES reply must parse as one number, otherwise Fault3001 with a NaN
                    // result.
                    if (!iAnalyzer.ICStringToDouble(returnValue, out result))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "RES");
        }
        /// <summary>
        /// 设置压力精度，单位像素
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetResolution(Double value)
        {
            AnalyseReturnValueHandler_Fluke_Check<Double> handler = (String returnValue, Double parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    double value2 = Double.NaN;
                    // The whole echo is parsed and compared with exact double equality; a mismatch
                    // or parse failure is Fault5000.
                    if (iAnalyzer.ICStringToDouble(returnValue, out value2))
                    {
                        if (parameter == value2)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault5000;
                    return false;
                }
            };
            return OnExecute(handler, "RES=" + value.ToString(), value);
        }
        /// <summary>
        /// 读取气压校验的值
        /// </summary>
        /// <returns></returns>
        public iResponse<SensorCalibrationInfor> GetSensorCalibrationInfor()
        {
            AnalyseReturnValueHandler_Fluke<SensorCalibrationInfor> handler = (String returnValue, out SensorCalibrationInfor result, out iErrorCode errorCode) =>
            {
                result = SensorCalibrationInfor.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The PCAL:IH reply is four comma fields: an adder field, a multiplier, an
                    // eight-digit date and a GaOnly number. Fewer than four is Fault2001.
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    while (returnValues[0].Contains("  "))
                        returnValues[0] = returnValues[0].Replace("  ", " ");

                    // Only the first space-separated token of the first field is used as the
                    // adder; any text after it is ignored.
                    String[] tmpValues = returnValues[0].Split(' ');
                    double value = Double.NaN;

                    if (!iAnalyzer.ICStringToDouble(tmpValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Adder = value;
                    // The multiplier field is parsed as it stands, without trimming.
                    if (!iAnalyzer.ICStringToDouble(returnValues[1], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Mult = value;

                    // Spaces are removed from the date field before the slashes are inserted at
                    // the same offsets GetDate uses. A field shorter than six characters after
                    // that makes Insert throw.
                    returnValues[2] = returnValues[2].Replace(" ", "");
                    String tmp = returnValues[2].Insert(4, "/").Insert(7, "/");
                    DateTime dateTime = DateTime.MinValue;
                    if(!DateTime.TryParse(tmp,out dateTime)){
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }

                    result.CalDate = dateTime;

                    if (!iAnalyzer.ICStringToDouble(returnValues[3], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    // GaOnly is parsed as a double and truncated to int.
                    result.GaOnly = (int)value;

                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "PCAL:IH");
        }
        /// <summary>
        /// 设置气压校验的值
        /// </summary>
        /// <param name="sensorCalibrationInfor"></param>
        /// <returns></returns>
        public iResponse SetSensorCalibrationInfor(SensorCalibrationInfor sensorCalibrationInfor)
        {
            // The date is written as the year followed by a zero-padded month and day, the same
            // layout SetDate uses.
            String tmpString = sensorCalibrationInfor.CalDate.Year.ToString() + sensorCalibrationInfor.CalDate.Month.ToString("00") + sensorCalibrationInfor.CalDate.Day.ToString("00");
            // The command joins adder, multiplier, date and GaOnly with commas, using the default
            // string conversion for the doubles.
            String sendCommand = "PCAL:IH=" + sensorCalibrationInfor.Adder.ToString() + ","
                + sensorCalibrationInfor.Mult.ToString() + ","
                + tmpString + ","
                + sensorCalibrationInfor.GaOnly.ToString();
            AnalyseReturnValueHandler_Fluke_Check<SensorCalibrationInfor> handler = (String returnValue, SensorCalibrationInfor parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The echo is split and reshaped exactly as GetSensorCalibrationInfor reads a
                    // reply.
                    string[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 4)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    
                    while (returnValues[0].Contains("  "))
                        returnValues[0] = returnValues[0].Replace("  ", " ");
                    
                    String[] tmpValues = returnValues[0].Split(' ');
                    returnValues[2] = returnValues[2].Replace(" ", "");
                    String tmp = returnValues[2].Insert(4, "/").Insert(7, "/");
                    DateTime dateTime = DateTime.MinValue;
                    double value1 = Double.NaN; double value2 = Double.NaN; double value3  = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(tmpValues[0], out value1)
                        && iAnalyzer.ICStringToDouble(returnValues[1], out value2)
                        && DateTime.TryParse(tmp, out dateTime)
                        && iAnalyzer.ICStringToDouble(returnValues[3], out value3))
                    {
                        // All four values must match. The date is compared as a full DateTime, and
                        // the parsed echo has no time of day, so CalDate must carry none for the
                        // check to pass. Any mismatch or parse failure is Fault3002.
                        if (value1 == parameter.Adder
                            && value2 == parameter.Mult
                            && dateTime == parameter.CalDate
                            && (int)value3 == parameter.GaOnly)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, sensorCalibrationInfor);
        }
        /// <summary>
        /// 读取大气压校验的值
        /// </summary>
        /// <returns></returns>
        public iResponse<SensorCalibrationInfor> GetBarometerCalibrationInfor()
        {
            AnalyseReturnValueHandler_Fluke<SensorCalibrationInfor> handler = (String returnValue, out SensorCalibrationInfor result, out iErrorCode errorCode) =>
            {
                result = SensorCalibrationInfor.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // The CALAMB reply has the same layout as PCAL:IH without the GaOnly field, so
                    // at least three fields are required.
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    while (returnValues[0].Contains("  "))
                        returnValues[0] = returnValues[0].Replace("  ", " ");

                    String[] tmpValues = returnValues[0].Split(' ');
                    double value = Double.NaN;

                    if (!iAnalyzer.ICStringToDouble(tmpValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Adder = value;
                    if (!iAnalyzer.ICStringToDouble(returnValues[1], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result.Mult = value;

                    // The date field is reshaped the same way as in the PCAL:IH reader.
                    returnValues[2] = returnValues[2].Replace(" ", "");
                    String tmp = returnValues[2].Insert(4, "/").Insert(7, "/");
                    DateTime dateTime = DateTime.MinValue;
                    if (!DateTime.TryParse(tmp, out dateTime))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }

                    result.CalDate = dateTime;

                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "CALAMB");

        }
        /// <summary>
        /// 设置大气压校验的值
        /// </summary>
        /// <param name="sensorCalibrationInfor"></param>
        /// <returns></returns>
        public iResponse SetBarometerCalibrationInfor(SensorCalibrationInfor sensorCalibrationInfor)
        {
            // The date is written as the year followed by a zero-padded month and day.
            String tmpString = sensorCalibrationInfor.CalDate.Year.ToString() + sensorCalibrationInfor.CalDate.Month.ToString("00") + sensorCalibrationInfor.CalDate.Day.ToString("00");
            // The command is adder, multiplier and date joined by commas; there is no GaOnly part
            // for CALAMB.
            String sendCommand = "CALAMB=" + sensorCalibrationInfor.Adder.ToString() + ","
                + sensorCalibrationInfor.Mult.ToString() + ","
                + tmpString;
            AnalyseReturnValueHandler_Fluke_Check<SensorCalibrationInfor> handler = (String returnValue, SensorCalibrationInfor parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    string[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    while (returnValues[0].Contains("  "))
                        returnValues[0] = returnValues[0].Replace("  ", " ");

                    String[] tmpValues = returnValues[0].Split(' ');
                    returnValues[2] = returnValues[2].Replace(" ", "");
                    String tmp = returnValues[2].Insert(4, "/").Insert(7, "/");
                    DateTime dateTime = DateTime.MinValue;
                    double value1 = Double.NaN; double value2 = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(tmpValues[0], out value1)
                        && iAnalyzer.ICStringToDouble(returnValues[1], out value2)
                        && DateTime.TryParse(tmp, out dateTime))
                    {
                        // Adder, multiplier and full DateTime must all match, so CalDate must have
                        // no time of day for the comparison to succeed.
                        if (value1 == parameter.Adder
                            && value2 == parameter.Mult
                            && dateTime == parameter.CalDate)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            return OnExecute(handler, sendCommand, sensorCalibrationInfor);
        }
        /// <summary>
        /// 读取自定义零点偏移量
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetAutoZeroOffset()
        {
            AnalyseReturnValueHandler_Fluke<Pressure> handler = (String returnValue, out Pressure result, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    result = Pressure.Empty;
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    String[] returnValues = returnValue.Split(' ');
                    if (returnValues.Length < 2)
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }

                    double value = Double.NaN;
                    Unit unit = PressureUnit.unknown;
                    // Both the value and the unit come from the reply. The second token is passed
                    // to PressureUnit.TryParse as is; either parse failing is Fault3001.
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value)
                        || !PressureUnit.TryParse(returnValues[1], out unit))
                    {
                        result = Pressure.Empty;
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    result = new Pressure(value, unit);
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "ZOFFSET:IH");
        }
        /// <summary>
        /// 设置自定义零点偏移量
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public iResponse SetAutoZeroOffset(Pressure p)
        {
            // The offset is always written in Pa. p is converted with ToUnit before sending, and
            // the converted Pressure is what the echo is compared with. No unit switch is made on
            // the device.
            Pressure p2 = p.ToUnit(PressureUnit.Pa);
            AnalyseReturnValueHandler_Fluke_Check<Pressure> handler = (String returnValue, Pressure parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    while (returnValue.Contains("  "))
                        returnValue = returnValue.Replace("  ", " ");
                    String[] returnValues = returnValue.Split(' ');
                    double value = Double.NaN;
                    // Token 0 always exists after Split. A parse failure or any difference from
                    // the Pa value is Fault3002.
                    if (iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        if (parameter.Value == value)
                        {
                            errorCode = iErrorCode.Empty;
                            return true;
                        }
                    }
                    errorCode = iErrorCode.Fault3002;
                    return false;
                }
            };
            // p2.Value is concatenated into the command through the default string conversion of
            // the double.
            return OnExecute(handler, "ZOFFSET:IH=" + p2.Value, p2);
        }
        /// <summary>
        /// 获取气压控制极流体设置
        /// </summary>
        /// <returns></returns>
        public iResponse<FluidHeadSetting> GetFluidHeadSetting()
        {
            AnalyseReturnValueHandler_Fluke<FluidHeadSetting> handler = (String returnValue, out FluidHeadSetting result, out iErrorCode errorCode) =>
            {
                result = FluidHeadSetting.Empty;
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    // All spaces are removed before splitting, so "10, cm, N2" becomes "10,cm,N2"
                    // and gives a height of 10, HeightUnit._cm and FluidType.N2.
                    returnValue = returnValue.Replace(" ", "");
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    double value = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    // The height is truncated to int, so "10.7" is stored as 10.
                    result.Height = (int)value;
                    // The unit must be exactly "in" or "cm" and the fluid exactly "He", "Air",
                    // "N2" or "User", case-sensitive; anything else is Fault3001.
                    switch (returnValues[1])
                    {
                        case "in": result.Unit = HeightUnit._in; break;
                        case "cm": result.Unit = HeightUnit._cm; break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    switch (returnValues[2])
                    {
                        case "He": result.FluidType = FluidType.He; break;
                        case "Air": result.FluidType = FluidType.Air; break;
                        case "N2": result.FluidType = FluidType.N2; break;
                        case "User": result.FluidType = FluidType.User; break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    errorCode = iErrorCode.Empty;
                    return true;
                }
            };
            return OnExecute(handler, "HEAD");
        }
        /// <summary>
        /// 设置气压控制极流体设置
        /// </summary>
        /// <param name="fluidHeadSetting"></param>
        /// <returns></returns>
        public iResponse SetFluidHeadSetting(FluidHeadSetting fluidHeadSetting)
        {
            // The text after HEAD= is whatever FluidHeadSetting.ToString produces.
            String paramenter = fluidHeadSetting.ToString();
            AnalyseReturnValueHandler_Fluke_Check<FluidHeadSetting> handler = (String returnValue, FluidHeadSetting parameter, out iErrorCode errorCode) =>
            {
                if (returnValue.StartsWith("ERR"))
                {
                    errorCode = GetDeviceErrorCode(returnValue);
                    return false;
                }
                else
                {
                    returnValue = returnValue.Replace(" ", "");
                    String[] returnValues = returnValue.Split(',');
                    if (returnValues.Length < 3)
                    {
                        errorCode = iErrorCode.Fault2001;
                        return false;
                    }
                    FluidHeadSetting readValue = FluidHeadSetting.Empty;
                    double value = Double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValues[0], out value))
                    {
                        errorCode = iErrorCode.Fault3001;
                        return false;
                    }
                    readValue.Height = (int)value;
                    switch (returnValues[1])
                    {
                        case "in": readValue.Unit = HeightUnit._in; break;
                        case "cm": readValue.Unit = HeightUnit._cm; break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    switch (returnValues[2])
                    {
                        case "He": readValue.FluidType = FluidType.He; break;
                        case "Air": readValue.FluidType = FluidType.Air; break;
                        case "N2": readValue.FluidType = FluidType.N2; break;
                        case "User": readValue.FluidType = FluidType.User; break;
                        default:
                            errorCode = iErrorCode.Fault3001;
                            return false;
                    }
                    // The echo, parsed as in GetFluidHeadSetting, must match all three fields; a
                    // truncated height still has to equal the requested Height.
                    if (readValue.Height == parameter.Height &&
                        readValue.Unit == parameter.Unit &&
                        readValue.FluidType == parameter.FluidType)
                    {
                        errorCode = iErrorCode.Empty;
                        return true;
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3002;
                        return false;
                    }
                }
            };
            return OnExecute(handler, "HEAD=" + paramenter, fluidHeadSetting);
        }
        
        /// <summary>
        /// Presence check: it passes only for a successful identification read whose type field
        /// passes isFlukePPCH. Any failed read counts as not present.
        /// </summary>
        public override bool IsExist()
        {
            var response = GetDevType();
            if (response.IsCorrect)
            {
                 if(isFlukePPCH(response.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Refreshes Name from the type field of the identification reply. On failure Name keeps
        /// its previous value and an empty string is returned.
        /// </summary>
        public override String GetName()
        {
            var response = GetDevType();
            if (response.IsCorrect)
            {
                Name = response.Result;
                return response.Result;
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Refreshes SN from the third identification field through GetCode. On failure SN keeps
        /// its previous value and an empty string is returned.
        /// </summary>
        public override String GetSN()
        {
            var response = GetCode();
            if (response.IsCorrect)
            {
                SN = response.Result;
                return response.Result;
            }
            else
                return String.Empty;
        }


        /// <summary>
        /// The whole ERR reply is the lookup key in FaultIDConverter.FaultDictionary. An unknown
        /// reply still yields an iErrorCode that carries the raw text with an empty description.
        /// Handlers route ERR replies here.
        /// </summary>
        protected iErrorCode GetDeviceErrorCode(String code)
        {
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            else
                return new iErrorCode(code, String.Empty);
        }

        /// <summary>
        /// Uses the first letter of the enum member's name, upper-cased: Gauge gives "G", Absolute
        /// "A" and UnKnown "U". Renaming those members would change the command text sent to the
        /// device and the letters the echo checks expect.
        /// </summary>
        private static String PressureTypeLetter(PressureType type)
        {
            return type.ToString().Substring(0, 1).ToUpper();
        }

        /// <summary>
        /// This is a substring test, so any type text that contains the marker counts, wherever it
        /// appears in the field.
        /// </summary>
        private bool isFlukePPCH(String versionPrefix)
        {
            if (versionPrefix.Contains("PPCH-G"))
                return true;
            else
                return false;
        }
        #endregion
    }
}
