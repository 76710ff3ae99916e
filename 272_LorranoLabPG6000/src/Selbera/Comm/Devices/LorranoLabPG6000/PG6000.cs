/*
 * Drives a pressure controller over a line-based text protocol, reached through a network endpoint
 * or a serial port by way of the SCPI base device. Each read builds an "AT*...:0" query and passes
 * a parsing handler to OnExecute. The handler checks for "OK!", strips the echoed command and that
 * marker, then splits the rest on ':' and spaces. Each write sends an "AT+..." command in a retry
 * loop built on Execute and AnalyseResult, with sleeps of RetryTimeSpan between attempts.
 * Composite methods chain several reads or writes and collect every iResult. Private helpers
 * translate between the device's unit numbers or names and PressureUnit values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.Interface;
using System.IO.Ports;
using Selbera.Domain;
using System.Threading;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.LorranoLabPG6000
{
    /// <summary>
    /// 泽佳PG-6000压力控制器
    /// </summary>
    public class PG6000 : SCPIBaseDevice, 
                          IVersionStringReadable,
                          IPressureMeasurementReadable,
                          IPressureControllerDataReadable_PressureData,
                          IPressureControllerDataReadable_AllData,
                          IPressureRangeReadable,
                          IPressureUnitModifiable,
                          IPressureSetValueModifiable,
                          IPressureStableStateReadable,
                          IPressureControlModeModifiable
    {
        /// <summary>
        /// Channel number added after a colon to every read and write command, as in
        /// "AT*ReadPressure:0" or "AT+SetUnit:0,1". The info query used for the version and serial
        /// number is the one command sent without it.
        /// </summary>
        const int CHANNEL_INDEX = 0;

        #region 构造

        /// <summary>
        /// Every constructor passes its transport arguments to the base and then calls
        /// ConstructDefaultInfo. Name, line terminator and policy are therefore set the same way
        /// whichever transport is chosen.
        /// </summary>
        public PG6000(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public PG6000(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public PG6000(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// With only a port name given, the serial link is fixed at 9600 baud, 8 data bits, one
        /// stop bit and no parity. ConstructDefaultInfo records the same settings as the defaults.
        /// </summary>
        public PG6000(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public PG6000(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public PG6000(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        #endregion

        #region 常量
        /// <summary>
        /// Marker that the device adds to a reply on success. Read handlers reject replies without
        /// it and strip it before parsing. Write loops turn a readable reply that lacks it into
        /// Fault3002.
        /// </summary>
        const string SEND_SUCCESS = "OK!";
        #endregion

        #region 重写构造函数部分

        /// <summary>
        /// 构造函数部分
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // This runs after the base constructor, so these values replace whatever the base set.
            // The default settings match the serial-only constructor's 9600 8N1.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));

            this.Name = "PG6000";
            // SN starts empty and is filled only when GetSN reads the serial number successfully.
            this.SN = string.Empty;
            this.Tag = new object();

            // Outgoing commands and incoming replies are framed with CR LF.
            this.CmdPostfixs = new char[] { '\r', '\n' };

            // The policy numbers are passed as they stand. The retry loops below read RetryCount
            // and RetryTimeSpan from the base class.
            this.Policy = new iPolicy(2000, 500, 3);
        }
        #endregion

        #region IVersionStringReadable

        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion()
        {
            // The version and the serial number come from the same info reply, and GetSerialNumber
            // sends this same text.
            string cmd = "AT*TakeInfo";

            AnalyseReturnValueHandler<string> handler = (string[] returnValue, out string result) =>
            {
                result = string.Empty;
                // The echoed command becomes a space and "OK!" is removed, leaving only the info
                // fields. Unlike the pressure readers, this handler does not reject a reply that
                // lacks "OK!".
                string temp = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, "").Trim();

                // Everything from just after "Ver:" to the end of the remaining text is taken as
                // the version. For example, "... Ver: 2.1" gives "2.1". A missing label, or
                // nothing after it, fails the parse with an empty result.
                int ver = temp.IndexOf("Ver:");
                if (ver > -1)
                {
                    string str = temp.Substring(ver + 4);
                    if (str.Length > 0)
                    {
                        result = str.Trim();
                        return true;
                    }
                }

                return false;
            };

            return OnExecute(handler, cmd);
        }
        #endregion

        #region IDevTypeReadable

        /// <summary>
        /// 获取设备类型
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDevType()
        {
            // The answer comes from a constant without any device exchange, so the result list is
            // empty.
            return new iResponse<string>(new List<iResult>(), "PG6000");
        }

        #endregion

        #region ISerialNumberReadable

        public iResponse<string> GetSerialNumber()
        {
            // Same query as GetVersion. Here the serial number is the text between the "DeviceID:"
            // and "Manufacturer:" labels.
            string cmd = "AT*TakeInfo";

            AnalyseReturnValueHandler<string> handler = (string[] returnValue, out string result) =>
            {
                result = string.Empty;
                string temp = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, "").Trim();

                int dId = temp.IndexOf("DeviceID:");
                int man = temp.IndexOf("Manufacturer:");

                // Both labels must be present, with Manufacturer after DeviceID, so that the
                // length passed to Substring is not negative.
                if (dId > -1 && man > -1 && man > dId)
                {
                    // 9 is the length of "DeviceID:". Example: "DeviceID:AB12 Manufacturer:Q"
                    // gives dId 0 and man 14. Substring(9, 5) returns "AB12 ", which is trimmed to
                    // "AB12".
                    string str = temp.Substring(dId + 9, man - dId - 9);
                    if (str.Length > 0)
                    {
                        result = str.Trim();
                        return true;
                    }
                }

                return false;
            };

            return OnExecute(handler, cmd);
        }

        #endregion

        #region IPressureMeasurementReadable

        public iResponse<Pressure> GetPressure()
        {
            // Sent as "AT*ReadPressure:0". The handler expects a reply of the form "label:value
            // unit" together with "OK!".
            string cmd = "AT*ReadPressure";

            AnalyseReturnValueHandler<Pressure> handler = (string[] returnValue, out Pressure result) =>
            {
                result = Pressure.Empty;
                // A reply without "OK!" fails at once and leaves Pressure.Empty as the result.
                if (returnValue[0].Contains(SEND_SUCCESS))
                {
                    string temp = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, " ").Trim();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        // Only the text between the first and second colon is used. For example,
                        // "P:1013.25 hPa" gives value[1] = "1013.25 hPa", then strs = ["1013.25",
                        // "hPa"], and finally Pressure(1013.25, hPa).
                        string[] value = temp.Split(new char[] { ':' });
                        if (value.Length > 1)
                        {
                            // The split is on single spaces and keeps empty entries. A space right
                            // after the colon therefore puts an empty string in strs[0] and moves
                            // the number to strs[1].
                            string[] strs = value[1].Split(new char[] { ' ' });

                            if (strs.Length > 1)
                            {
                                double p = DataConverter.ICStringToDouble(strs[0]);
                                Unit u = GetUnitFromString(strs[1]);

                                // A NaN from the number conversion fails the parse, and so does a
                                // unit name that GetUnitFromString does not know. In both cases
                                // Pressure.Empty is kept.
                                if (!double.IsNaN(p) && !u.IsEmpty())
                                {
                                    result = new Pressure(p, u);
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            };

            return OnExecute(handler, string.Format("{0}:{1}", cmd, CHANNEL_INDEX));
        }
        #endregion

        #region IPressureControllerDataReadable_PressureData

        public iResponse<PressureControllerData_PressureData> GetPressureControllerData_PressureData()
        {
            // Three separate device reads run in a fixed order: current pressure, set point,
            // stable state. Each read's iResults are collected whatever its outcome.
            List<iResult> results = new List<iResult>();
            PressureControllerData_PressureData data = PressureControllerData_PressureData.Empty;

            iResponse<Pressure> pressure = GetPressure();
            results.AddRange(pressure.Content);
            // A failed read leaves its field at the Empty default and does not stop the later
            // reads.
            if (pressure.IsCorrect)
            {
                data.CurrentPressure = pressure.Result;
            }

            iResponse<Pressure> target = GetTargetPressure();
            results.AddRange(target.Content);
            if (target.IsCorrect)
            {
                data.TargetPressure = target.Result;
            }

            iResponse<PressureStableState> stablestate = GetPressureStableState();
            results.AddRange(stablestate.Content);
            if (stablestate.IsCorrect)
            {
                data.StableState = stablestate.Result;
            }

            // The partly filled data is returned with all exchanges, and no error code is passed
            // here.
            return new iResponse<PressureControllerData_PressureData>(results, data);
        }

        #endregion

        #region IPressureControllerDataReadable_AllData

        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            // Same as the pressure-data variant plus a fourth read of the control mode, so each
            // call sends four commands.
            List<iResult> results = new List<iResult>();
            PressureControllerData_AllData data = PressureControllerData_AllData.Empty;

            iResponse<Pressure> pressure = GetPressure();
            results.AddRange(pressure.Content);
            if (pressure.IsCorrect)
            {
                data.CurrentPressure = pressure.Result;
            }

            iResponse<Pressure> target = GetTargetPressure();
            results.AddRange(target.Content);
            if (target.IsCorrect)
            {
                data.TargetPressure = target.Result;
            }

            iResponse<PressureStableState> stablestate = GetPressureStableState();
            results.AddRange(stablestate.Content);
            if (stablestate.IsCorrect)
            {
                data.StableState = stablestate.Result;
            }

            iResponse<PressureControlMode> controlMode = GetPressureControlMode();
            results.AddRange(controlMode.Content);
            if (controlMode.IsCorrect)
            {
                data.ControlMode = controlMode.Result;
            }

            // No error code is set. The caller sees which reads failed only through the collected
            // results and the fields left at their defaults.
            return new iResponse<PressureControllerData_AllData>(results, data);
        }

        #endregion

        #region IPressureRangeReadable

        public iResponse<PressureRange> GetPressureRange()
        {
            // A fixed range of 300 to 1100 hPa built from constants. The device is not queried and
            // the result list is empty.
            return new iResponse<PressureRange>(new List<iResult>(), new PressureRange(300, 1100, PressureUnit.hPa));
        }
        #endregion

        #region IPressureUnitModifiable

        public iResponse<Unit> GetPressureUnit()
        {
            // The reply carries a unit number after the colon, which GetUnitFromNumber maps back
            // to a unit. For example, "Unit:1" gives hPa.
            string cmd = "AT*ReadUnit";

            AnalyseReturnValueHandler<Unit> handler = (string[] returnValue, out Unit result) =>
            {
                result = Unit.unknown;
                if (returnValue[0].Contains(SEND_SUCCESS))
                {
                    string temp = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, " ").Trim();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        string[] value = temp.Split(new char[] { ':' });
                        if (value.Length > 1)
                        {
                            int unitIndex = 0;

                            // Text that is not an integer fails the parse. The mapped unit must
                            // also pass the IsEmpty check before it is accepted.
                            if (int.TryParse(value[1], out unitIndex))
                            {
                                Unit u = GetUnitFromNumber(unitIndex);

                                if (!u.IsEmpty())
                                {
                                    result = u;
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            };

            return OnExecute(handler, string.Format("{0}:{1}", cmd, CHANNEL_INDEX));
        }

        public iResponse SetPressureUnit(Unit unit)
        {
            string cmd = "AT+SetUnit";
            // A unit outside the device table (IDs 0 to 7) gives -1 and returns Fault4000 at once,
            // without sending a command. bar is one such unit, even though GetUnitFromString
            // accepts it in replies.
            int unitID = GetUnitIDFromUnit(unit);

            if (unitID == -1)
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }

            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // count starts at 0 and the loop breaks once count exceeds RetryCount, so up to
            // RetryCount + 1 sends are made (4 when RetryCount is 3). RetryTimeSpan is slept
            // between attempts, but not after the last one.
            int count = 0;
            do
            {
                // hPa, with ID 1, is sent as "AT+SetUnit:0,1".
                iResult result = this.Execute(string.Format("{0}:{1},{2}", cmd, CHANNEL_INDEX, unitID));
                results.Add(result);

                string str = string.Empty;

                // When AnalyseResult fails, err keeps the code it reported. A readable reply
                // without "OK!" becomes Fault3002. Either case goes on to another attempt.
                if (this.AnalyseResult(out str, out err, result))
                {
                    if (str.Contains(SEND_SUCCESS))
                    {
                        return new iResponse(results);
                    }
                    else
                    {
                        err = iErrorCode.Fault3002;
                    }
                }

                count++;
                if (count > this.RetryCount)
                    break;

                Thread.Sleep(RetryTimeSpan);
            }
            while (true);

            // Once the attempts are used up, the error from the last attempt is returned together
            // with every attempt's result.
            return new iResponse(results, err);
        }


        #endregion

        #region IPressureSetValueModifiable

        /// <summary>
        /// 获取定压值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetTargetPressure()
        {
            // Same reply shape and parsing as GetPressure: a number and a unit name after the
            // first colon. The reply must also contain "OK!".
            string cmd = "AT*ReadSetPoint";

            AnalyseReturnValueHandler<Pressure> handler = (string[] returnValue, out Pressure result) =>
            {
                result = Pressure.Empty;
                if (returnValue[0].Contains(SEND_SUCCESS))
                {
                    string temp = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, " ").Trim();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        string[] value = temp.Split(new char[] { ':' });
                        if (value.Length > 1)
                        {
                            string[] strs = value[1].Split(new char[] { ' ' });

                            if (strs.Length > 1)
                            {
                                double p = DataConverter.ICStringToDouble(strs[0]);
                                Unit u = GetUnitFromString(strs[1]);

                                if (!double.IsNaN(p) && !u.IsEmpty())
                                {
                                    result = new Pressure(p, u);
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            };

            return OnExecute(handler, string.Format("{0}:{1}", cmd, CHANNEL_INDEX));
        }

        /// <summary>
        /// 设置定值值
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public iResponse SetTargetPressure(Pressure pressure)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();
            string str = string.Empty;

            // The set point is written first, and control mode is entered only if that write
            // succeeded. A failure in either step returns at once with that step's error code and
            // the exchanges made so far.
            iResponse response = SetTargetPressureHandle(pressure);
            results.AddRange(response.Content);
            // The failing step's error code is passed on to the caller.
            if (!response.IsCorrect)
                return new iResponse(results, response.ErrorCode);

            // Switching to control is what makes the controller act on the new set point. It uses
            // the same retry loop as the other writes.
            response = ChangeToPressureControl();
            results.AddRange(response.Content);
            if (!response.IsCorrect)
                return new iResponse(results, response.ErrorCode);

            return new iResponse(results);
        }

        /// <summary>
        /// 处理设置定压
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public iResponse SetTargetPressureHandle(Pressure pressure)
        {
            string cmd = "AT+SetPoint";

            // The value is always sent in hPa whatever unit the caller used. For example, 101.325
            // kPa becomes 1013.25.
            double valueInhPa = pressure.ToUnit(PressureUnit.hPa).Value;

            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // Same retry scheme as SetPressureUnit: up to RetryCount + 1 sends, success only on a
            // reply containing "OK!", and Fault3002 for a readable reply without it.
            int count = 0;
            do
            {
                // InvariantCulture keeps '.' as the decimal separator under any system locale,
                // giving "AT+SetPoint:0,1013.25" rather than a comma form.
                iResult result = this.Execute(string.Format(CultureInfo.InvariantCulture, "{0}:{1},{2}", cmd, CHANNEL_INDEX, valueInhPa));
                results.Add(result);

                string str = string.Empty;

                if (this.AnalyseResult(out str, out err, result))
                {
                    if (str.Contains(SEND_SUCCESS))
                    {
                        return new iResponse(results);
                    }
                    else
                    {
                        err = iErrorCode.Fault3002;
                    }
                }

                count++;
                if (count > this.RetryCount)
                    break;

                Thread.Sleep(RetryTimeSpan);
            }
            while (true);

            return new iResponse(results, err);
        }

        #endregion

        #region IPressureStableStateReadable

        /// <summary>
        /// 获取压力是否稳定
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureStableState> GetPressureStableState()
        {
            // After the colon the reply carries "1" for steady and "0" for unsteady. Any other
            // text fails the parse and leaves Unknown.
            string cmd = "AT*ReadStable";

            AnalyseReturnValueHandler<PressureStableState> handler = (string[] returnValue, out PressureStableState result) =>
            {
                result = PressureStableState.Unknown;
                if (returnValue[0].Contains(SEND_SUCCESS))
                {
                    string temp = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, " ").Trim();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        string[] value = temp.Split(new char[] { ':' });
                        if (value.Length > 1)
                        {
                            // The comparison is an exact string match, so "1" with any surrounding
                            // characters left after the split does not count as steady.
                            if (value[1] == "1")
                            {
                                result = PressureStableState.Steady;
                                return true;

                            }
                            else if (value[1] == "0")
                            {
                                result = PressureStableState.Unsteady;
                                return true;
                            }
                        }
                    }
                }

                return false;
            };

            return OnExecute(handler, string.Format("{0}:{1}", cmd, CHANNEL_INDEX));
        }

        /// <summary>
        /// Turns the stable-state reading into pass or fail. Steady succeeds, Unsteady returns
        /// Fault3003, and a failed read passes on its own error code. The exchange results are kept
        /// in every case.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> response = GetPressureStableState();
            if (response.IsCorrect)
            {
                if (response.Result == PressureStableState.Steady)
                    return new iResponse(response.Content);
                else
                    return new iResponse(response.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(response.Content, response.ErrorCode);
            }
        }

        #endregion

        #region IPressureControlModeModifiable


        /// <summary>
        /// 获取模式状态
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            // After the colon the reply names the mode as a word. An unrecognised word fails the
            // parse and leaves unknown.
            string cmd = "AT*ReadMode";

            AnalyseReturnValueHandler<PressureControlMode> handler = (string[] returnValue, out PressureControlMode result) =>
            {
                result = PressureControlMode.unknown;
                if (returnValue[0].Contains(SEND_SUCCESS))
                {
                    string temp = returnValue[0].Replace(cmd, " ").Replace(SEND_SUCCESS, " ").Trim();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        string[] value = temp.Split(new char[] { ':' });
                        if (value.Length > 1)
                        {
                            // Mode words are compared exactly and with case.
                            if (value[1] == "Measure")
                            {
                                result = PressureControlMode.Measure;
                                return true;
                            }
                            if (value[1] == "Standby")
                            {
                                result = PressureControlMode.Measure;
                                return true;
                            }
                            else if (value[1] == "Vent")
                            {
                                result = PressureControlMode.Vent;
                                return true;
                            }
                            else if (value[1] == "Control")
                            {
                                result = PressureControlMode.Control;
                                return true;
                            }
                        }
                    }
                }

                return false;
            };

            return OnExecute(handler, string.Format("{0}:{1}", cmd, CHANNEL_INDEX));
        }

        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            // Only Measure, Control and Vent map to a device command. Any other mode returns
            // Fault4000 without sending anything.
            if (mode == PressureControlMode.Measure)
                return ChangeToPressureMeasure();
            else if (mode == PressureControlMode.Control)
                return ChangeToPressureControl();
            else if (mode == PressureControlMode.Vent)
                return ChangeToVent();

            return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
        }


        #endregion

        #region 设置模式
        /// <summary>
        /// 改变到压力控制模式
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureControl()
        {
            // Sent as "AT+Control:0,ON". SetTargetPressure calls this after writing the set point,
            // and SetPressureControlMode calls it for Control.
            string cmd = "AT+Control";

            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            // Retry loop: each attempt's result is kept, "OK!" ends it with success, and after
            // RetryCount + 1 attempts the last error is returned.
            int count = 0;
            do
            {
                iResult result = this.Execute(string.Format("{0}:{1},ON", cmd, CHANNEL_INDEX));
                results.Add(result);

                string str = string.Empty;

                if (this.AnalyseResult(out str, out err, result))
                {
                    if (str.Contains(SEND_SUCCESS))
                    {
                        return new iResponse(results);
                    }
                    else
                    {
                        err = iErrorCode.Fault3002;
                    }
                }

                count++;
                if (count > this.RetryCount)
                    break;

                Thread.Sleep(RetryTimeSpan);
            }
            while (true);

            return new iResponse(results, err);
        }

        /// <summary>
        /// 改变到压力测量模式
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToPressureMeasure()
        {
            // Sent as "AT+Measure:0,ON", with the same retry loop and error handling as
            // ChangeToPressureControl.
            string cmd = "AT+Measure";

            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            int count = 0;
            do
            {
                iResult result = this.Execute(string.Format("{0}:{1},ON", cmd, CHANNEL_INDEX));
                results.Add(result);

                string str = string.Empty;

                if (this.AnalyseResult(out str, out err, result))
                {
                    if (str.Contains(SEND_SUCCESS))
                    {
                        return new iResponse(results);
                    }
                    else
                    {
                        err = iErrorCode.Fault3002;
                    }
                }

                count++;
                if (count > this.RetryCount)
                    break;

                Thread.Sleep(RetryTimeSpan);
            }
            while (true);

            return new iResponse(results, err);
        }

        /// <summary>
        /// 改变到排气模式
        /// </summary>
        /// <returns></returns>
        public iResponse ChangeToVent()
        {
            // Sent as "AT+Vent:0,ON", with the same retry loop and error handling as
            // ChangeToPressureControl.
            string cmd = "AT+Vent";

            List<iResult> results = new List<iResult>();
            iErrorCode err = new iErrorCode();

            int count = 0;
            do
            {
                iResult result = this.Execute(string.Format("{0}:{1},ON", cmd, CHANNEL_INDEX));
                results.Add(result);

                string str = string.Empty;

                if (this.AnalyseResult(out str, out err, result))
                {
                    if (str.Contains(SEND_SUCCESS))
                    {
                        return new iResponse(results);
                    }
                    else
                    {
                        err = iErrorCode.Fault3002;
                    }
                }

                count++;
                if (count > this.RetryCount)
                    break;

                Thread.Sleep(RetryTimeSpan);
            }
            while (true);

            return new iResponse(results, err);
        }

        #endregion

        #region 重写事件接口部分

        /// <summary>
        /// Presence test that reads the serial number. It returns true only if the read succeeds
        /// and the text contains "PG6000" in any letter case, because the text is upper-cased
        /// before the check.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> response = this.GetSerialNumber();
            if (response.IsCorrect)
            {
                if (!string.IsNullOrEmpty(response.Result) && response.Result.ToUpper().Contains("PG6000"))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// The name comes from GetDevType's constant, so no device exchange is made. On success it
        /// is also stored in Name.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> response = this.GetDevType();
            if (response.IsCorrect)
            {
                base.Name = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// On success the serial number is stored in SN. On failure an empty string is returned and
        /// SN is left unchanged.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> response = this.GetSerialNumber();
            if (response.IsCorrect)
            {
                base.SN = response.Result;
                return response.Result;
            }
            else
                return string.Empty;
        }
        #endregion

        #region 内部使用
        /// <summary>
        /// 根据单位得到单位序号
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        int GetUnitIDFromUnit(Unit unit)
        {
            // Device unit numbers 0 to 7. These must stay the inverse of GetUnitFromNumber, so
            // that a unit set with SetPressureUnit reads back the same through GetPressureUnit.
            // Any other unit gives -1.
            if (unit == PressureUnit.psi)
                return 0;
            else if (unit == PressureUnit.hPa)
                return 1;
            else if (unit == PressureUnit.mbar)
                return 2;
            else if (unit == PressureUnit.kPa)
                return 3;
            else if (unit == PressureUnit.MPa)
                return 4;
            else if (unit == PressureUnit.inHg)
                return 5;
            else if (unit == PressureUnit.mmHg)
                return 6;
            else if (unit == PressureUnit.mmH2O)
                return 7;
            else
                return -1;
        }

        /// <summary>
        /// 根据编号获取单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        Unit GetUnitFromNumber(int unit)
        {
            // Inverse of GetUnitIDFromUnit. A number outside 0 to 7 gives PressureUnit.unknown.
            switch (unit)
            {
                case 0:
                    return PressureUnit.psi;
                case 1:
                    return PressureUnit.hPa;
                case 2:
                    return PressureUnit.mbar;
                case 3:
                    return PressureUnit.kPa;
                case 4:
                    return PressureUnit.MPa;
                case 5:
                    return PressureUnit.inHg;
                case 6:
                    return PressureUnit.mmHg;
                case 7:
                    return PressureUnit.mmH2O;
                default:
                    return PressureUnit.unknown;
            }
        }

        /// <summary>
        /// 根据单位名称获取单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        Unit GetUnitFromString(string unit)
        {
            // Maps unit names found in pressure and set-point replies, with exact and
            // case-sensitive matching. It also accepts bar and "mH2O", which have no number in the
            // unit table. Those units can be read but not set with SetPressureUnit, and "mH2O"
            // maps to the 20 °C variant.
            switch (unit)
            {
                case "hPa":
                    return PressureUnit.hPa;
                case "kPa":
                    return PressureUnit.kPa;
                case "MPa":
                    return PressureUnit.MPa;
                case "mH2O":
                    return PressureUnit.mH2O_20C;
                case "mmHg":
                    return PressureUnit.mmHg;
                case "bar":
                    return PressureUnit.bar;
                case "mbar":
                    return PressureUnit.mbar;
                case "inHg":
                    return PressureUnit.inHg;
                case "psi":
                    return PressureUnit.psi;
                case "mmH2O":
                    return PressureUnit.mmH2O;
                default:
                    return PressureUnit.unknown;
            }
        }
        #endregion
    }
}
