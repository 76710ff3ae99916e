/*
 * Drives a pressure controller over a text command protocol, inheriting transport and command
 * execution from SCPIBaseDevice and implementing a set of device-capability interfaces on top of
 * it. Every constructor funnels into ConstructDefaultInfo, which fixes the serial defaults, the
 * line-feed terminator, the timing policy and the retry settings that the command helpers later
 * read. Most operations build one or more command strings and pass them to OnExecute together with
 * a delegate. The delegate strips the echoed header from each reply and parses or checks what
 * remains, and the method returns the resulting iResponse. Setters usually follow each write with
 * a matching query, so the delegate can confirm that the device now reports the requested value.
 * Venting and zeroing poll a status query once per second until it reports completion or a
 * deadline passes.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Serialization;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.PACE;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Devices.PACE;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Fluke PACE控制器
    /// </summary>
    [Serializable]
    public class PACEBase : SCPIBaseDevice
        , IVersionStringReadable
        , IDevTypeModifiable
        , ISerialNumberModifiable
        , IResettable
        , IKeyboardLockable
        , ISystemDateTimeModifiable
        , IVentable
        , IAtmosReadable
        , IPressureUnitModifiable
        , IPressureSetValueModifiable
        , IPressureRangeReadable
        , IPressureMeasurementReadable
        , IPressureZeroable
        , IPressureTypeModifiable
        , IPressureStableStateReadable
        , IPressureControlModeModifiable
    {
        /// <summary>
        /// Network constructor; like every other constructor it ends by calling
        /// ConstructDefaultInfo, so the device defaults are set after the base class has set up the
        /// transport.
        /// </summary>
        public PACEBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public PACEBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public PACEBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Serial constructor that takes only a port name and passes 9600 baud, 8 data bits, two
        /// stop bits and no parity, the same values ConstructDefaultInfo registers as defaults.
        /// </summary>
        public PACEBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public PACEBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Wraps an existing communication client instead of opening a new transport.
        /// </summary>
        public PACEBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造该设备的一些默认信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers the same serial framing the port-name constructor uses; it is called on
            // every construction path, including those that received explicit settings.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            Name = "PACE";
            SN = string.Empty;
            Tag = new Object();
            // Policy is the default execution policy that GetPressureControllerData_AllData passes
            // to Execute; SetSystemDateTime supplies its own policy instead.
            Policy = new iPolicy(2000, 200, 1);
            // Line feed is the command terminator.
            CmdPostfixs = new char[] { '\n' };
            // RetryCount and RetryTimeSpan drive the retry loop in
            // GetPressureControllerData_AllData: with a count of 0 the loop makes two attempts,
            // sleeping 300 ms between them.
            RetryCount = 0;
            RetryTimeSpan = 300;
        }

        #region IVersionStringReadable 成员

        /// <summary>
        /// Sends the identity query and takes the fourth comma-separated field; the three identity
        /// getters each issue their own query and differ only in which field they return. For a
        /// reply of A,B,C,D this returns D, GetDevType returns B and GetSerialNumber returns C.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return OnExecute<string>(delegate(string[] returnValue, out string result)
            {
                result = string.Empty;
                // A reply with fewer than four fields counts as a parse failure, and result stays
                // empty.
                string[] tempStr = returnValue[0].Split(new char[] { ',' });
                //产品型号,机组型号,SN号,固件版本号
                if (tempStr.Length > 3)
                {
                    result = tempStr[3];
                    return true;
                }
                else
                {
                    return false;
                }
            }, "*IDN?");
        }

        #endregion

        #region IDevTypeModifiable 成员

        /// <summary>
        /// Returns the second identity field; IsExist and GetName rely on it.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            return OnExecute<string>(delegate(string[] returnValue, out string result)
            {
                result = string.Empty;
                string[] tempStr = returnValue[0].Split(new char[] { ',' });
                //产品型号,机组型号,SN号,固件版本号
                if (tempStr.Length > 3)
                {
                    result = tempStr[1];
                    return true;
                }
                else
                {
                    return false;
                }
            }, "*IDN?");
        }

        /// <summary>
        /// Marked obsolete with the error flag, so a direct call through a PACEBase reference fails
        /// to compile; a call through the interface still compiles and gets an empty response
        /// without contacting the device.
        /// </summary>
        [Obsolete("PACE设备不允许写入设备类型，保留该方法仅为了实现接口功能", true)]
        public iResponse SetDevType(string type)
        {
            return new iResponse();
        }

        #endregion

        #region ISerialNumberModifiable 成员

        /// <summary>
        /// Returns the third identity field, which GetCode and therefore GetSN also use.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return OnExecute<string>(delegate(string[] returnValue, out string result)
            {
                result = string.Empty;
                string[] tempStr = returnValue[0].Split(new char[] { ',' });
                //产品型号,机组型号,SN号,固件版本号
                if (tempStr.Length > 3)
                {
                    result = tempStr[2];
                    return true;
                }
                else
                {
                    return false;
                }
            }, "*IDN?");
        }

        /// <summary>
        /// Same compile-time block as SetDevType; calls through the interface receive an empty
        /// response.
        /// </summary>
        [Obsolete("PACE设备不允许写入SN号，保留该方法仅为了实现接口功能", true)]
        public iResponse SetSerialNumber(string code)
        {
            return new iResponse();
        }

        #endregion

        #region IResettable 成员

        /// <summary>
        /// Sends the reset command with no reply expected and wraps its single result in a
        /// response.
        /// </summary>
        public iResponse Reset()
        {
            List<iResult> results = new List<iResult>();
            iResult result1 = ExetuteNonQuery("*RST");
            results.Add(result1);
            return new iResponse(results);
        }

        #endregion

        #region IKeyboardLockable 成员

        /// <summary>
        /// Open maps to the local command and every other state maps to the remote command;
        /// LockKeyboard and UnlockKeyboard are thin wrappers over this mapping.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> results = new List<iResult>();
            iResult result1 = null;
            if (state == OpenCloseState.Open_OCS)
                result1 = ExetuteNonQuery("LOC");
            else
                result1 = ExetuteNonQuery("REM");
            results.Add(result1);
            return new iResponse(results);
        }
        /// <summary>
        /// Locking goes through the Closed state and so sends the remote command; unlocking goes
        /// through Open and sends the local command.
        /// </summary>
        public iResponse LockKeyboard()
        {
            iResponse result = SetKeyboardState(OpenCloseState.Closed_OCS);
            return result;
        }
        public iResponse UnlockKeyboard()
        {
            iResponse result = SetKeyboardState(OpenCloseState.Open_OCS);
            return result;
        }

        #endregion

        #region ISystemDateTimeModifiable 成员

        /// <summary>
        /// Issues the date query and then the time query; the count 2 matches the two reply entries
        /// the delegate reads, entry 0 as the date and entry 1 as the time.
        /// </summary>
        public iResponse<DateTime> GetSystemDateTime()
        {
            string qDateCmdStr = "SYSTem:DATE?";
            string qTimeCmdStr = "SYSTem:TIME?";
            return OnExecute<DateTime>(delegate(string[] returnValue, out DateTime result)
             {
                 // Strips each echoed header and all spaces, turns the date commas into slashes
                 // and the time commas into colons, and joins the two with a space. Replies of the
                 // form Y,M,D and h,m,s thus become Y/M/D h:m:s before DateTime.TryParse reads
                 // them with the current culture.
                 string temp = returnValue[0].Replace(":SYST:DATE", "").Replace(" ", "").Replace(",", "/") + " " + returnValue[1].Replace(":SYST:TIME", "").Replace(" ", "").Replace(",", ":");
                 result = DateTime.MinValue;
                 if (DateTime.TryParse(temp, out result))
                     return true;
                 return false;
             }, 2, qDateCmdStr, qTimeCmdStr);
        }
        public iResponse SetSystemDateTime(DateTime dateTime)
        {

            // Date and time are written as unpadded comma-separated integers, the same layout the
            // query replies are parsed from.
            string setDateCmdStr = "SYSTem:DATE " + dateTime.Year.ToString() + "," + dateTime.Month.ToString() + "," + dateTime.Day.ToString();
            string setTimeCmdStr = "SYSTem:TIME " + dateTime.Hour.ToString() + "," + dateTime.Minute.ToString() + "," + dateTime.Second.ToString();
            string qDateCmdStr = "SYSTem:DATE?";
            string qTimeCmdStr = "SYSTem:TIME?";
            // The check delegate receives the requested dateTime as parameter along with the two
            // query replies. The setting is confirmed when the date, hour and minute match exactly
            // and the seconds differ by less than 5, which leaves room for the time spent between
            // writing and reading back.
            return OnExecute<DateTime>(delegate(string[] returnValue, DateTime parameter)
            {
                string temp = returnValue[0].Replace(":SYST:DATE", "").Replace(" ", "").Replace(",", "/") + " " + returnValue[1].Replace(":SYST:TIME", "").Replace(" ", "").Replace(",", ":")+"";
                DateTime date = DateTime.MinValue;
                if (DateTime.TryParse(temp, out date))
                {
                    if (date.Date == parameter.Date && date.Hour == parameter.Hour && date.Minute == parameter.Minute && System.Math.Abs(date.Second - parameter.Second) < 5)
                        return true;
                }
                return false;
            }, dateTime, new iPolicy(5000, 50, 1), 2, setDateCmdStr, setTimeCmdStr, qDateCmdStr, qTimeCmdStr);
        }

        #endregion

        #region IVentable 成员

        /// <summary>
        /// Starts venting and reads the vent state back; the parameter string 1,2 is split so that
        /// a read-back of either 1 or 2 counts as success.
        /// </summary>
        public iResponse Vent()
        {
            string ventCmd = "SOURce:PRESsure:LEVel:IMMediate:AMPLitude:VENT 1";
            string qVentCmd = "SOURce:PRESsure:LEVel:IMMediate:AMPLitude:VENT?";
            return OnExecute<string>(delegate(string[] returnValue, string parameter)
            {
                // Removing the header and the spaces leaves only the state digit for the
                // comparison.
                string temp = returnValue[0].Replace(":SOUR:PRES:LEV:IMM:AMPL:VENT", "").Replace(" ", "");
                string[] tempArray = parameter.Split(new char[] { ',' });
                if (temp == tempArray[0] || temp == tempArray[1])
                {
                    return true;
                }
                else
                    return false;
            }, "1,2", ventCmd, qVentCmd);
        }
        /// <summary>
        /// Starts venting through Vent, then polls the vent status once per second until its reply
        /// contains 0 or maxWaitingTime has elapsed. The results of every command, including each
        /// poll, are collected into the returned response.
        /// </summary>
        public iResponse TotalVent(TimeSpan maxWaitingTime)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = iErrorCode.Empty;

            // Step 1: 发送放气命令
            iResponse ventCmdResult = Vent();
            results.AddRange(ventCmdResult.Content);
            // If the vent command itself is not confirmed, polling is skipped and Vent's own error
            // code is returned.
            if (!ventCmdResult.IsCorrect)
            {
                errorCode = ventCmdResult.ErrorCode;
                return new iResponse(results, errorCode);
            }
            Thread.Sleep(10);
            string queryVentCmd = ":SOUR:VENT?";

            // Step 2: 等待放气完成
            AnalyseReturnValueHandler_Check<string> analyserHandler = new AnalyseReturnValueHandler_Check<string>(delegate(string[] returnValue, string parameter)
            {
                if (returnValue[0].Contains(parameter))
                {
                    return true;
                }
                else
                    return false;
            });
            TimeSpan span = maxWaitingTime;
            DateTime currentTime = DateTime.Now;
            // The deadline is fixed before the first poll, and the timeout test follows each
            // query, so at least one poll is sent even for a zero wait. With a 5 second wait,
            // polls run at roughly 0, 1, 2, 3, 4 and 5 seconds before the check after the last one
            // reports the timeout.
            DateTime timeoutPoint = currentTime + span;
            while (true)
            {
                // The check delegate passes when the status reply contains the parameter 0
                // anywhere in its text.
                iResponse response = OnExecute<string>(analyserHandler, "0", queryVentCmd);
                results.AddRange(response.Content);
                // Step 3: 检测是否已经完成放气 
                if (response.IsCorrect)
                {
                    break;
                }
                // A timeout is reported as Fault3004, the same code PressureZero uses when its
                // deadline passes.
                if (currentTime >= timeoutPoint)
                {
                    errorCode = iErrorCode.Fault3004;
                    break;
                }

                // The clock is refreshed only after the sleep, so the timeout test sees the time
                // of the last wake-up, not the moment the query returned.
                Thread.Sleep(1000);
                currentTime = DateTime.Now;
            }

            if (errorCode.IsEmpty())
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }

        #endregion

        #region IAtmosReadable 成员

        /// <summary>
        /// Reads the current pressure unit first and the barometric reading second, so the returned
        /// Pressure carries whatever unit the device is set to. If either reply fails to parse, the
        /// result stays Pressure.Empty.
        /// </summary>
        public iResponse<Pressure> GetAtmos()
        {
            string qPressureUnitCmdStr = "UNIT:PRESsure?";
            string qAtmosCmdStr = "SENSe:PRESsure:BARometer?";
            return OnExecute<Pressure>(delegate(string[] returnValue, out Pressure result)
            {
                result = Pressure.Empty;
                string temp = returnValue[0].Replace(":UNIT:PRES", "").Replace(" ", "");
                Unit unit = Unit.unknown;
                if (!PressureUnit.TryParse(temp, out unit))
                    return false;
                temp = returnValue[1].Replace(":SENS:PRES:BAR", "").Replace(" ", "");
                double val = double.NaN;
                if (iAnalyzer.ICStringToDouble(temp, out val))
                {
                    result = new Pressure(val, unit);
                    return true;
                }
                return false;
            }, 2, qPressureUnitCmdStr, qAtmosCmdStr);
        }

        #endregion

        #region IPressureUnitModifiable 成员

        /// <summary>
        /// Strips the echoed header and the spaces from the unit reply and parses what remains with
        /// PressureUnit.TryParse.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            string qCmdStr = "UNIT:PRESsure?";
            return OnExecute<Unit>(delegate(string[] returnValue, out Unit result)
            {
                result = Unit.unknown;
                string temp = returnValue[0].Replace(":UNIT:PRES", "").Replace(" ", "");
                if (PressureUnit.TryParse(temp, out result))
                    return true;
                else
                    return false;
            }, qCmdStr);
        }

        /// <summary>
        /// Writes the unit using the enum's name as the command argument, then reads it back; the
        /// check succeeds only when the parsed read-back equals the requested unit.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            string setCmdStr = "UNIT:PRESsure " + unit.ToString();
            string qCmdStr = "UNIT:PRESsure?";
            return OnExecute<Unit>(delegate(string[] returnValue, Unit parameter)
            {
                Unit result = Unit.unknown;
                string temp = returnValue[0].Replace(":UNIT:PRES", "").Replace(" ", "");
                if (PressureUnit.TryParse(temp, out result))
                    return parameter == result;
                return false;
            }, unit, setCmdStr, qCmdStr);
        }

        #endregion

        #region IPressureSetValueModifiable 成员

        /// <summary>
        /// Returns the current setpoint paired with the device's active unit, using the same
        /// unit-then-value query pattern as GetAtmos and GetPressure.
        /// </summary>
        public iResponse<Pressure> GetTargetPressure()
        {
            string qUnitCmdStr = "UNIT:PRESsure?";
            string qCmdStr = "SOURce:PRESsure:LEVel:IMMediate:AMPLitude?";
            return OnExecute<Pressure>(delegate(string[] returnValue, out Pressure result)
             {
                 result = Pressure.Empty;
                 string temp = returnValue[0].Replace(":UNIT:PRES", "").Replace(" ", "");
                 Unit unit = Unit.unknown;
                 if (!PressureUnit.TryParse(temp, out unit))
                     return false;
                 temp = returnValue[1].Replace(":SOUR:PRES:LEV:IMM:AMPL", "").Replace(" ", "");
                 double val = double.NaN;
                 if (iAnalyzer.ICStringToDouble(temp, out val))
                 {
                     result = new Pressure(val, unit);
                     return true;
                 }
                 return false;
             }, 2, qUnitCmdStr, qCmdStr);
        }
        /// <summary>
        /// Switches the device unit to p's unit before writing the value, so the number is
        /// interpreted in that unit. It then reads the unit and the setpoint back and finally sends
        /// the output-on command, the same string SetPressureControlMode uses for control mode.
        /// </summary>
        public iResponse SetTargetPressure(Pressure p)
        {
            string unitCmdStr = "UNIT:PRESsure " + p.Unit.ToString();
            string setCmdStr = "SOURce:PRESsure:LEVel:IMMediate:AMPLitude " + iAnalyzer.DoubleToICString(p.Value);
            string qUnitCmdStr = "UNIT:PRESsure?";
            string qCmdStr = "SOURce:PRESsure:LEVel:IMMediate:AMPLitude?";
            string startCmdStr = "OUTP:STAT 1";
            // Of the five commands, the delegate reads two replies: entry 0 for the unit query and
            // entry 1 for the setpoint query. It succeeds only when the rebuilt Pressure equals p.
            return OnExecute<Pressure>(delegate(string[] returnValue, Pressure parameter)
           {
               string tempStr = returnValue[0].Replace(":UNIT:PRES", "").Replace(" ", "");
               Unit unit = Unit.unknown;
               if (!PressureUnit.TryParse(tempStr, out unit))
                   return false;
               tempStr = returnValue[1].Replace(":SOUR:PRES:LEV:IMM:AMPL", "").Replace(" ", "");
               double val = double.NaN;
               if (iAnalyzer.ICStringToDouble(tempStr, out val))
               {
                   return parameter == new Pressure(val, unit);
               }
               return false;
           }, p, 2, unitCmdStr, setCmdStr, qUnitCmdStr, qCmdStr, startCmdStr);
        }

        #endregion

        #region IPressureMeasurementReadable 成员

        /// <summary>
        /// Reads the measured pressure together with the active unit; entry 0 holds the unit reply
        /// and entry 1 holds the measurement.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            string qUnitCmdStr = "UNIT:PRESsure?";
            string qCmdStr = "SENSe:PRESsure?";
            return OnExecute<Pressure>(delegate(string[] returnValue, out Pressure result)
            {
                result = Pressure.Empty;
                string temp = returnValue[0].Replace(":UNIT:PRES", "").Replace(" ", "");
                Unit unit = Unit.unknown;
                if (!PressureUnit.TryParse(temp, out unit))
                    return false;
                temp = returnValue[1].Replace(":SENS:PRES", "").Replace(" ", "");
                double val = double.NaN;
                if (iAnalyzer.ICStringToDouble(temp, out val))
                {
                    result = new Pressure(val, unit);
                    return true;
                }
                return false;
            }, 2, qUnitCmdStr, qCmdStr);
        }

        #endregion

        #region IPressureZeroable 成员

        /// <summary>
        /// Starts an automatic zero, then polls the zero status once per second until its reply
        /// contains 0. The loop, the timeout handling and the result collection mirror TotalVent.
        /// </summary>
        public iResponse PressureZero()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = iErrorCode.Empty;

            // Step 1: 进行清零操作
            string pressureZeroCmdStr = "CALibration:PRESsure:ZERO:AUTO 1";
            iResult preResult = ExetuteNonQuery(pressureZeroCmdStr);
            results.Add(preResult);
            // A failed start is reported as Fault0000 instead of the command's own error, and no
            // polling happens.
            if (!preResult.IsCorrect)
            {
                errorCode = iErrorCode.Fault0000;
                return new iResponse(results, errorCode);
            }

            // Step 2: 等待清零完成
            string queryPressureZeroCmd = "CALibration:PRESsure:ZERO:AUTO?";
            AnalyseReturnValueHandler_Check<string> analyserHandler = new AnalyseReturnValueHandler_Check<string>(delegate(string[] returnValue, string parameter)
            {
                if (returnValue[0].Contains(parameter))
                {
                    return true;
                }
                else
                    return false;
            });
            // The deadline is fixed at 15 seconds from the start of polling and cannot be changed
            // by the caller.
            TimeSpan span = TimeSpan.FromSeconds(15);
            DateTime currentTime = DateTime.Now;
            DateTime timeoutPoint = currentTime + span;
            while (true)
            {
                iResponse response = OnExecute<string>(analyserHandler, "0", queryPressureZeroCmd);
                results.AddRange(response.Content);
                // Step 3: 检测是否已经完成清零
                if (response.IsCorrect)
                {
                    break;
                }
                if (currentTime >= timeoutPoint)
                {
                    errorCode = iErrorCode.Fault3004;
                    break;
                }

                Thread.Sleep(1000);
                currentTime = DateTime.Now;
            }

            if (errorCode.IsEmpty())
            {
                return new iResponse(results);
            }
            else
            {
                return new iResponse(results, errorCode);
            }
        }
        #endregion

        #region IPressureTypeModifiable 成员

        /// <summary>
        /// Queries the range descriptor and extracts the trailing type letter from a quoted value.
        /// For a reply containing "7.00barG" the groups are 7.00, bar and G, and only the G is
        /// passed to ParameterMapping.String2PressureType.
        /// </summary>
        public iResponse<PressureType> GetPressureType()
        {
            string qCmd = ":SOUR:PRES:RANG?";
            return OnExecute<PressureType>(delegate(string[] returnValue, out PressureType result)
            {
                result = PressureType.UnKnown;
                // The unit group accepts any run of characters other than comma or semicolon,
                // including the omega sign. The type group takes a G, g, A or a, optionally
                // preceded by a dot, right before the closing quote.
                string pattern = "\"(?<upper>(-?\\d+)(\\.\\d+)?)(?<unitDisplay>((?![,;])[\\x00-\\xff\\u03A9])+)(?<type>\\.?[GgAa])\"";
                Match match = Regex.Match(returnValue[0], pattern);
                if (!match.Success)
                {
                    return false;
                }
                // Any exception from the mapping becomes a parse failure instead of escaping the
                // delegate.
                try
                {
                    result = ParameterMapping.String2PressureType(match.Groups["type"].Value);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }, 1, qCmd);
        }

        /// <summary>
        /// Always answers with Fault6000 and an empty result list, and sends nothing to the device.
        /// </summary>
        public iResponse SetPressureType(PressureType type)
        {
            // 该设备不支持设置压力类型
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        #endregion

        #region IPressureStableStateReadable 成员

        /// <summary>
        /// Reads the pressure operation condition register and tests bit value 4. A reply of 5
        /// gives Stable_PSS because 5 &amp; 4 is 4, while a reply of 3 gives UnStable_PSS.
        /// </summary>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            string qCmd = ":STAT:OPER:PRES:COND?";
            return OnExecute<PressureStableState>(delegate(string[] returnValue, out PressureStableState result)
            {
                result = PressureStableState.UnKnown;
                int stableMask = 0x0004;
                try
                {
                    // Only the header is removed; int.Parse tolerates the leftover leading space,
                    // and a non-numeric reply throws and is reported as a parse failure.
                    int val = int.Parse(returnValue[0].Replace(":STAT:OPER:PRES:COND", ""));
                    if ((val & stableMask) != 0)
                    {
                        result = PressureStableState.Stable_PSS;
                    }
                    else
                    {
                        result = PressureStableState.UnStable_PSS;
                    }
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }, qCmd);
        }

        /// <summary>
        /// Turns the stability reading into a pass or fail response: stable passes, unstable
        /// becomes Fault3003, and a failed read keeps its original error code.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> result = GetPressureStableState();
            if (result.IsCorrect)
            {
                if (result.Result == PressureStableState.Stable_PSS)
                    return new iResponse(result.Content);
                else
                    return new iResponse(result.Content, iErrorCode.Fault3003);
            }
            return new iResponse(result.Content, result.ErrorCode);
        }

        #endregion

        #region IPressureControlModeModifiable 成员

        /// <summary>
        /// Maps the output state digit to a mode: 0 is measure and 1 is control. Any other digit
        /// still counts as a successful read but leaves the mode UnKnown.
        /// </summary>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            string cmd = ":OUTP:STAT?";
            return OnExecute<PressureControlMode>(delegate(string[] returnValue, out PressureControlMode result)
            {
                result = PressureControlMode.UnKnown;
                string pattern = ":OUTP:STAT (?<isControl>\\d+)";
                Match match = Regex.Match(returnValue[0], pattern);
                if (!match.Success)
                {
                    return false;
                }

                switch (match.Groups["isControl"].Value)
                {
                    case "0":
                        result = PressureControlMode.Measure_PCM;
                        break;
                    case "1":
                        result = PressureControlMode.Control_PCM;
                        break;
                    default:
                        break;

                }
                return true;
            }, 1, cmd);
        }

        /// <summary>
        /// Vent and zero modes are delegated to Vent and PressureZero, whose responses are returned
        /// unchanged.
        /// </summary>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            if (mode == PressureControlMode.Vent_PCM)
            {
                return Vent();
            }
            else if (mode == PressureControlMode.Zero_PCM)
            {
                return PressureZero();
            }

            // Starts from the measure command, so any mode other than control, vent or zero sends
            // the output-off string.
            string cmdStr = ":OUTP:STAT 0";
            switch (mode)
            {
                case PressureControlMode.Measure_PCM:
                    cmdStr = ":OUTP:STAT 0";
                    break;
                case PressureControlMode.Control_PCM:
                    cmdStr = ":OUTP:STAT 1";
                    break;
            }

            // 执行当前的命令
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = iErrorCode.Empty;
            // Unlike the setters above, this sends the command without a read-back check; the
            // response carries only the command's own result.
            iResult retCmdResult = ExetuteNonQuery(cmdStr);
            results.Add(retCmdResult);

            if (errorCode.IsEmpty())
                return new iResponse(results);
            return new iResponse(results, errorCode);
        }

        /// <summary>
        /// Convenience wrappers that select control or measure mode through SetPressureControlMode.
        /// </summary>
        public iResponse ChangeToPressureControl()
        {
            return SetPressureControlMode(PressureControlMode.Control_PCM);
        }

        public iResponse ChangeToPressureMeasure()
        {
            return SetPressureControlMode(PressureControlMode.Measure_PCM);
        }

        #endregion

        #region IPressureRangeReadable 成员

        /// <summary>
        /// Combines the upper limit read from the device with the fixed lower limit from
        /// GetPressureRange_LowerLimit. It stops at the first half that fails and returns that
        /// half's error.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> results = new List<iResult>();
            iResponse<Pressure> upperLimit = GetPressureRange_UpperLimit();
            results.AddRange(upperLimit.Content);
            if (!upperLimit.IsCorrect)
                return new iResponse<PressureRange>(upperLimit.Content, upperLimit.ErrorCode);
            iResponse<Pressure> lowerLimit = GetPressureRange_LowerLimit();
            results.AddRange(lowerLimit.Content);
            if (!lowerLimit.IsCorrect)
                return new iResponse<PressureRange>(results, lowerLimit.ErrorCode);

            Pressure upper = upperLimit.Result;
            Pressure lower = lowerLimit.Result;
            return new iResponse<PressureRange>(results, new PressureRange(lower, upper));
        }

        #endregion

        #region IPressureControllerInfoReadable 成员

        /// <summary>
        /// Sends five queries as one batch and parses the combined reply in a single pass in
        /// GetPressureControllerData_AllDataHandler. The order of cmds must therefore match the
        /// field order the handler's pattern expects: unit, measured pressure, setpoint, condition
        /// register and output state.
        /// </summary>
        public virtual iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            #region 准备操作
            // Step 1: 进行命令的编写
            string qUnitCmdStr = "UNIT:PRES?";
            string qCmdStr = "SENSe:PRESsure?";
            string qTargetCmdStr = "SOURce:PRESsure:LEVel:IMMediate:AMPLitude?";
            string qModeCmdStr = "STAT:OPER:PRES:COND?";
            string qOutputCmdStr = "OUTP:STAT?";
            string[] cmds = new string[] { qUnitCmdStr, qCmdStr, qTargetCmdStr, qModeCmdStr, qOutputCmdStr };
            AnalyseReturnValueHandler<PressureControllerData_AllData> analyzeHandler = GetPressureControllerData_AllDataHandler;
            #endregion

            #region 执行阶段
            // ExecuteLock is held for every attempt, including the sleeps between them, so the
            // batch and its retries are not interleaved with other work guarded by the same lock.
            lock (ExecuteLock)
            {
                List<iResult> iResults = new List<iResult>();
                iErrorCode error = new iErrorCode();
                for (int i = 0; ; i++)
                {
                    // Step 1: 根据获得的策略以及当前需要发送的方法逐个执行命令
                    iResult tempS = Execute(Policy, cmds);

                    // Step 2: 写入返回结果，供日后进行查看
                    iResults.Add(tempS);

                    // Step 3: 根据预置的分析方法对返回的结果进行“分析”工作
                    string returnResult = string.Empty;
                    // AnalyseResult turns the raw execution result into one reply string and an
                    // error code; that whole string is handed to the handler as a single-element
                    // array.
                    if (AnalyseResult(out returnResult, out error, tempS))
                    {
                        // Step 4: 执行预置的分析方法，如果失败，则继续后续的命令
                        PressureControllerData_AllData result;
                        if (analyzeHandler(new string[] { returnResult }, out result))
                            return new iResponse<PressureControllerData_AllData>(iResults, result);
                        // A reply that arrived but did not match the expected pattern is recorded
                        // as Fault3001 for this attempt.
                        error = iErrorCode.Fault3001;
                    }

                    // Step 5: 确定现在时刻已经走到了什么时刻，如果“I do my duty”（执行重复发送的预期时间），则停下然后退出，否则继续执行
                    if (i > RetryCount)
                    {
                        // The break test runs after each attempt, so RetryCount + 2 attempts are
                        // made; with the default RetryCount of 0 that is two attempts about 300 ms
                        // apart.
                        break;
                    }
                    Thread.Sleep(RetryTimeSpan);
                }
                // After the last attempt, that attempt's error is returned together with every
                // attempt's raw result and a default data value.
                return new iResponse<PressureControllerData_AllData>(iResults, false, error, default(PressureControllerData_AllData));
            }
            #endregion
        }

        /// <summary>
        /// Alias for the serial number, used by GetSN.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return GetSerialNumber();
        }

        #endregion

        #region IPressureSettingRangeReadable 成员

        /// <summary>
        /// Reads the source range descriptor and returns its numeric part as a Pressure in the unit
        /// named between the number and the type letter. For "7.00barG" that is 7.00 in whatever
        /// unit Unit.Parse makes of bar, and the type letter is ignored here.
        /// </summary>
        public iResponse<Pressure> GetPressureRange_UpperLimit()
        {
            string cmdStr = "SOURCe:PRESsure:RANGe?";
            return OnExecute<Pressure>(delegate(string[] returnValue, out Pressure result)
        {
            result = Pressure.Empty;
            Match match = new Regex("\"(?<upper>(-?\\d+)(\\.\\d+)?)(?<unitDisplay>((?![,;])[\\x00-\\xff\\u03A9])+)(?<type>\\.?[GgAa])\"").Match(returnValue[0]);
            if (!match.Success || match.Groups.Count < 4)
            {
                return false;
            }

            try
            {
                // Errors from the number conversion or the unit parse throw inside the try and are
                // reported as a failed parse instead of an exception.
                double val = DataConverter.ICStringToDouble(match.Groups["upper"].Value);
                string unitDisplayWord = match.Groups["unitDisplay"].Value;
                Unit unit = Unit.Parse(unitDisplayWord);
                result = new Pressure(val, unit);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }, 1, cmdStr);
        }

        /// <summary>
        /// Does not query the device: the lower limit is always -1 bar, returned with an empty
        /// result list.
        /// </summary>
        public iResponse<Pressure> GetPressureRange_LowerLimit()
        {
            Pressure p = new Pressure(-1, PressureUnit.bar);
            return new iResponse<Pressure>(new List<iResult>(), p);
        }

        #endregion

        #region IPressureControlSettingRangeReadable 成员

        /// <summary>
        /// The three control-setting-range getters return default-constructed responses without
        /// sending anything.
        /// </summary>
        public iResponse<Pressure> GetPressureControlSettingRange_UpperLimit()
        {
            return new iResponse<Pressure>();
        }

        public iResponse<Pressure> GetPressureControlSettingRange_LowerLimit()
        {
            return new iResponse<Pressure>();
        }

        public iResponse<PressureRange> GetPressureControlSettingRange()
        {
            return new iResponse<PressureRange>();
        }

        #endregion

        #region IPressureRateModifiable 成员

        /// <summary>
        /// Sets the unit, the slew rate and the linear slew mode, each followed by its query. The
        /// change is accepted only when the three read-backs show the requested unit, a value that
        /// forms an equal Pressure, and the mode LIN.
        /// </summary>
        public iResponse SetPressureRate(Pressure rate)
        {
            string unitCmdStr = "UNIT:PRESsure " + rate.Unit.ToString();
            string setCmdStr = "SOURCE:PRESsure:SLEW " + rate.Value.ToString();
            string qUnitCmdStr = "UNIT:PRESsure?";
            string qCmdStr = "SOURCE:PRESsure:SLEW?";
            // PressureRateType.LINear.ToString() yields LINear, while the check expects the
            // upper-cased read-back to be exactly LIN.
            string setTypeCmdStr = "SOURCE:PRESsure:SLEW:MODE " + PressureRateType.LINear.ToString();
            string qTypeCmdStr = "SOURCE:PRESsure:SLEW:MODE?";
            // The commands alternate between write and query. The count 3 matches the three
            // replies the delegate reads: entry 0 is the unit, entry 1 the slew value and entry 2
            // the slew mode.
            return OnExecute<Pressure>(delegate(string[] returnValue, Pressure parameter)
            {
                string tempStr = returnValue[0].Replace(":UNIT:PRES", "").Replace(" ", "");
                Unit unit = Unit.unknown;
                if (!PressureUnit.TryParse(tempStr, out unit))
                    return false;
                tempStr = returnValue[1].Replace(":SOUR:PRES:SLEW", "").Replace(" ", "");
                double val = double.NaN;
                if (!iAnalyzer.ICStringToDouble(tempStr, out val))
                {
                    return false;
                }
                tempStr = returnValue[2].Replace(":SOUR:PRES:SLEW:MODE", "").Replace(" ", "");
                if (tempStr.ToUpper() == "LIN")
                {
                    return parameter == new Pressure(val, unit);
                }
                return false;
            }, rate, 3, unitCmdStr, qUnitCmdStr, setCmdStr, qCmdStr, setTypeCmdStr, qTypeCmdStr); ;
        }

        /// <summary>
        /// Sets the slew rate to the minimum keyword in linear mode. It is confirmed only when the
        /// mode reads back as LIN and the slew value parses to exactly 0.
        /// </summary>
        public iResponse SetPressureRateLower()
        {
            string setRateCmd = "SOURCE:PRESsure:SLEW min";
            string qRateCmd = "SOURCE:PRESsure:SLEW?";
            string setTypeCmd = "SOURCE:PRESsure:SLEW:MODE linear";
            string qTypeCmdStr = "SOURCE:PRESsure:SLEW:MODE?";
            return OnExecute<string>(delegate(string[] returnValue, string parameter)
            {
                string tempStr = returnValue[0].Replace(":SOUR:PRES:SLEW", "").Replace(" ", "");
                double val = double.NaN;
                if (!iAnalyzer.ICStringToDouble(tempStr, out val))
                {
                    return false;
                }
                tempStr = returnValue[1].Replace(":SOUR:PRES:SLEW:MODE", "").Replace(" ", "");
                if (tempStr.ToUpper() == parameter)
                {
                    return val == 0;
                }
                return false;
            }, "LIN", setRateCmd, qRateCmd, setTypeCmd, qTypeCmdStr);

        }

        /// <summary>
        /// There is no separate middle setting, so this applies the maximum slew rate through
        /// SetPressureRangeUpper.
        /// </summary>
        public iResponse SetPressureRangeMiddle()
        {
            iResponse result1 = SetPressureRangeUpper();
            return result1;
        }

        /// <summary>
        /// Sets the slew rate to the maximum keyword; the check looks only for the echoed slew
        /// header in the reply, not at the value.
        /// </summary>
        public iResponse SetPressureRangeUpper()
        {
            string setRateCmd = "SOURCE:PRESsure:SLEW max";
            string qRateCmd = "SOURCE:PRESsure:SLEW?";
            return OnExecute<string>(delegate(string[] returnValue, string parameter)
            {
                return returnValue[0].Contains(parameter);
            }, ":SOUR:PRES:SLEW", setRateCmd, qRateCmd);
        }

        /// <summary>
        /// Returns the slew rate paired with the active pressure unit, reading the unit first and
        /// the rate second.
        /// </summary>
        public iResponse<Pressure> GetPressureRate()
        {
            string qUnitCmdStr = "UNIT:PRESsure?";
            string qCmdStr = "SOURCE:PRESsure:SLEW?";
            return OnExecute<Pressure>(delegate(string[] returnValue, out Pressure result)
            {
                result = Pressure.Empty;
                string temp = returnValue[0].Replace(":UNIT:PRES", "").Replace(" ", "");
                Unit unit = Unit.unknown;
                if (!PressureUnit.TryParse(temp, out unit))
                    return false;
                temp = returnValue[1].Replace(":SOUR:PRES:SLEW", "").Replace(" ", "");
                double val = double.NaN;
                if (iAnalyzer.ICStringToDouble(temp, out val))
                {
                    result = new Pressure(val, unit);
                    return true;
                }
                return false;
            }, 2, qUnitCmdStr, qCmdStr);
        }

        #endregion

        #region IPressureRateRangeReadable 成员

        /// <summary>
        /// Returns a default-constructed response without contacting the device.
        /// </summary>
        public iResponse<PressureRange> GetPressureRateRange()
        {
            return new iResponse<PressureRange>();
        }

        #endregion

        #region IPressureRateTypeModifiable 成员

        /// <summary>
        /// Writes the enum name as the slew mode and reads it back. Only MAXimum and LINear can be
        /// confirmed, because any other requested type falls through to false.
        /// </summary>
        public iResponse SetPressureRateType(PressureRateType type)
        {
            string setTypeCmd = "SOURCE:PRESsure:SLEW:MODE " + type.ToString();
            string qTypeCmd = "SOURce:PRESsure:SLEW:MODE?";
            return OnExecute<PressureRateType>(delegate(string[] returnValue, PressureRateType parameter)
            {
                string temp = returnValue[0].Replace(":SOUR:PRES:SLEW:MODE", "").Replace(" ", "");
                switch (parameter)
                {
                    case PressureRateType.MAXimum:
                        return temp.ToUpper() == "MAX";
                    case PressureRateType.LINear:
                        return temp.ToUpper() == "LIN";
                    default:
                        break;
                }

                return false;
            }, type, setTypeCmd, qTypeCmd);
        }

        /// <summary>
        /// Compares the whole upper-cased reply with MAX and LIN; anything else yields UnKnown and
        /// a failed read.
        /// </summary>
        public iResponse<PressureRateType> GetPressureRateType()
        {
            string qTypeCmd = "SOURce:PRESsure:SLEW:TYPE?";
            return OnExecute<PressureRateType>(delegate(string[] returnValue, out PressureRateType result)
            {
                string temp = returnValue[0].ToUpper();
                if (temp.Equals("MAX"))
                {
                    result = PressureRateType.MAXimum;
                    return true;
                }
                else if (temp.Equals("LIN"))
                {
                    result = PressureRateType.LINear;
                    return true;
                }
                else
                {
                    result = PressureRateType.UnKnown;
                    return false;
                }
            }, qTypeCmd);
        }

        #endregion

        #region Role
        #region 内部功能
        /// <summary>
        /// Treats the device as present when the identity query succeeds and its model field
        /// contains the name string that isFlukePPC4 looks for; a failed query also reports
        /// absence.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> res = GetDevType();
            if (res.IsCorrect)
            {
                if (isFlukePPC4(res.Result))
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Refreshes Name from the identity model field on success; on failure Name is left
        /// unchanged and an empty string is returned.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> res = GetDevType();
            if (res.IsCorrect)
            {
                Name = res.Result;
                return res.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Refreshes SN from the serial number field in the same way, and returns an empty string
        /// on failure.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> res = GetCode();
            if (res.IsCorrect)
            {
                SN = res.Result;
                return res.Result;
            }
            return string.Empty;
        }
        #endregion
        /// <summary>
        /// Looks the device error code up in FaultIDConverter.FaultDictionary; unknown codes are
        /// still wrapped, with an empty description.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            return new iErrorCode(code, string.Empty);
        }
        /// <summary>
        /// Substring match on the model field, so any model name that contains the name string
        /// passes.
        /// </summary>
        private bool isFlukePPC4(string versionPrefix)
        {
            if (versionPrefix.Contains("PACE"))
                return true;
            return false;
        }
        #endregion

        #region 私有数据

        #region 压力采集数据
        /// <summary>
        /// 压力采集控制器数据的处理器
        /// </summary>
        private bool GetPressureControllerData_AllDataHandler(string[] returnValue, out PressureControllerData_AllData result)
        {
            result = default(PressureControllerData_AllData);
            // Expects the five replies joined by semicolons in the cmds order, each with its
            // short-form header and one space before the value; a missing or reordered field makes
            // the whole match fail.
            string pattern = ":UNIT:PRES (?<unitDisplay>((?![,;])[\\x00-\\xff\\u03A9])+);" +
                ":SENS:PRES (?<current>(-?\\d+)(\\.\\d+)?);" +
                ":SOUR:PRES:LEV:IMM:AMPL (?<target>(-?\\d+)(\\.\\d+)?);" +
                ":STAT:OPER:PRES:COND (?<stable>\\d+);" +
                ":OUTP:STAT (?<isControl>\\d+)";
            Regex reg = new Regex(pattern);
            Match match = reg.Match(returnValue[0]);
            if (!match.Success)
            {
                return false;
            }

            // For the reply :UNIT:PRES BAR;:SENS:PRES 1.5;:SOUR:PRES:LEV:IMM:AMPL
            // 2.0;:STAT:OPER:PRES:COND 4;:OUTP:STAT 1 this yields 1.5 and 2.0 in the parsed unit,
            // Stable_PSS because 4 & 4 is non-zero, and Control_PCM.
            try
            {
                // Step 1: 读取单位
                Unit unit = Unit.Parse(match.Groups["unitDisplay"].Value);

                // Step 2: 读取当前压力
                double current = DataConverter.ICStringToDouble(match.Groups["current"].Value);
                // Current and target pressure share the single unit taken from the first field.
                result.CurrentPressure = new Pressure(current, unit);

                // Step 3: 读取目标压力
                double target = DataConverter.ICStringToDouble(match.Groups["target"].Value);
                result.TargetPressure = new Pressure(target, unit);

                // Step 4: 读取稳定状态
                int stableMask = 0x0004;
                int val = int.Parse(match.Groups["stable"].Value);
                // Same stability bit test as GetPressureStableState.
                if ((val & stableMask) != 0)
                {
                    result.StableState = PressureStableState.Stable_PSS;
                }
                else
                {
                    result.StableState = PressureStableState.UnStable_PSS;
                }

                // Step 5: 控制状态
                switch (match.Groups["isControl"].Value)
                {
                    // Same output-state mapping as GetPressureControlMode; other digits leave
                    // ControlMode at its default.
                    case "0":
                        result.ControlMode = PressureControlMode.Measure_PCM;
                        break;
                    case "1":
                        result.ControlMode = PressureControlMode.Control_PCM;
                        break;
                    default:
                        break;
                }

                return true;
            }
            catch (Exception)
            {
                // Any parse exception becomes a failed match, which the retry loop then records as
                // Fault3001.
                return false;
            }
        }

        #endregion
        #endregion
    }
}
