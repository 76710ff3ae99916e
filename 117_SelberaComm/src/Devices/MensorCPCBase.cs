using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.MensorCPC;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using LightThermology = Selbera.Domain.Thermology;
using LightMechanics = Selbera.Domain.Mechanics;
using System.Linq;
using System.Threading;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Mensor压力控制设备的SCPI CPC600/1100系列实现
    /// </summary>
    [Serializable]
    public class MensorCPCBase : SCPIBaseDevice,
                                 IVersionStringReadable,
                                 IDevTypeModifiable,
                                 ISerialNumberModifiable,
                                 IResettable,
                                 IKeyboardLockable,
                                 ISystemDateTimeModifiable,
                                 IVentable,
                                 IAtmosReadable,

                                 IPressureUnitModifiable,
                                 IPressureSetValueModifiable,
                                 IPressureRangeReadable,
                                 IPressureMeasurementReadable,
                                 IPressureZeroable,
                                 IPressureTypeModifiable,
                                 IPressureStableStateReadable,
                                 IPressureControlModeModifiable,
                                 IPressureControllerDataReadable_AllData,
                                 ITemperatureMeasureValueReadable
    {
        /// <summary>
        /// Network constructor. Like every constructor in this class, it leaves the transport
        /// details to SCPIBaseDevice and then calls ConstructDefaultInfo. The name, serial default,
        /// policy, terminators and retry settings therefore come out the same whichever transport
        /// is chosen. isConnectionOriented is forwarded unchanged.
        /// </summary>
        public MensorCPCBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Network constructor that lets the base class decide the connection style; the shared
        /// defaults are applied afterwards.
        /// </summary>
        public MensorCPCBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor with every line parameter given explicitly. ConstructDefaultInfo
        /// still registers 9600/8/two stop bits/no parity as the default settings, separately from
        /// the values passed here.
        /// </summary>
        public MensorCPCBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Serial constructor that needs only a port name. It supplies 9600 baud, 8 data bits, two
        /// stop bits and no parity, the same DefaultDeviceCommSettings that ConstructDefaultInfo
        /// registers afterwards, so the two literals have to be changed together to stay
        /// consistent.
        /// </summary>
        public MensorCPCBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Builds the device from a prepared CommSettings object and then applies the shared
        /// defaults.
        /// </summary>
        public MensorCPCBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an already created ICommClient; the shared defaults are still applied after the
        /// base constructor runs.
        /// </summary>
        public MensorCPCBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared initialisation called last by every constructor. Because it runs after the base
        /// constructor, it overwrites any value the base class gave these properties.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers the default serial parameters with the base class; the three leading
            // booleans are passed through as they stand.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));

            // 设备信息
            this.Name = "MensorCPC";
            // SN stays empty until GetSN reads the serial-number field from the device and stores
            // it.
            this.SN = string.Empty;
            this.Tag = new object();

            // 通讯控制
            this.Policy = new iPolicy(2000, 200, 1);
            // Each command line is framed with a carriage return and a line feed.
            this.CmdPostfixs = new char[] { '\r', '\n' };
            this.RetryCount = 0;
            this.RetryTimeSpan = 300;
        }

        #region IVersionStringReadable接口实现

        /// <summary>
        /// Reads the fourth field of the comma-separated *IDN? reply. GetDevType and
        /// GetSerialNumber send the same query and differ only in the index they take. Example: a
        /// reply A,B,C,D yields D here, B from GetDevType and C from GetSerialNumber.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string result)
            {
                result = string.Empty;
                // 按照返回值的规范进行分割
                string[] splits = returnValue[0].Split(new char[] { ',' });
                // A reply with three or fewer fields makes this handler return false, so the
                // response is marked failed and result stays empty.
                if (splits.Length > 3)
                {
                    // 第四位表示数据发布版本
                    result = splits[3];
                    return true;
                }
                else
                {
                    return false;
                }
            };

            return this.OnExecute<string>(handler, "*IDN?");
        }

        /// <summary>
        /// Returns the second *IDN? field. IsExist passes it to isCPC and GetName copies it into
        /// Name. The reply still needs more than three fields even though only index 1 is used.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string result)
            {
                result = string.Empty;
                // 按照返回值的规范进行分割
                string[] splits = returnValue[0].Split(new char[] { ',' });
                if (splits.Length > 3)
                {
                    // 第二位表示类型版本
                    result = splits[1];
                    return true;
                }
                else
                {
                    return false;
                }
            };

            return this.OnExecute<string>(handler, "*IDN?");
        }



        #endregion

        #region IDevTypeModifiable接口实现

        /// <summary>
        /// Marked obsolete with error set to true, so a direct call through the class type does not
        /// compile. A call made through the IDevTypeModifiable interface still reaches this body,
        /// which sends nothing and returns a new empty iResponse.
        /// </summary>
        [Obsolete("Mensor设备不允许写入设备类型，保留该方法仅为了实现接口功能", true)]
        public iResponse SetDevType(string type)
        {
            //Mensor设备不允许写入设备类型
            return new iResponse();
        }

        #endregion

        #region ISerialNumberModifiable接口实现

        /// <summary>
        /// The serial number is the third *IDN? field, and only a reply with more than three fields
        /// is accepted. GetCode, and through it GetSN, reach the device through this method.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string result)
            {
                result = string.Empty;
                // 按照返回值的规范进行分割
                string[] splits = returnValue[0].Split(new char[] { ',' });
                if (splits.Length > 3)
                {
                    // 第三位表示设备序列号
                    result = splits[2];
                    return true;
                }
                else
                {
                    return false;
                }
            };

            return this.OnExecute<string>(handler, "*IDN?");
        }

        /// <summary>
        /// Same compile-time block as SetDevType. Through the ISerialNumberModifiable interface it
        /// sends nothing and returns an empty iResponse.
        /// </summary>
        [Obsolete("Fluke设备不允许写入SN号，保留该方法仅为了实现接口功能", true)]
        public iResponse SetSerialNumber(string code)
        {
            return new iResponse();
        }

        #endregion

        #region IResettable接口实现

        /// <summary>
        /// Sends *RST as a non-query and wraps its single iResult. No readback follows to confirm
        /// that the reset happened.
        /// </summary>
        public iResponse Reset()
        {
            List<iResult> iResults = new List<iResult>();

            iResult result = this.ExetuteNonQuery("*RST");
            iResults.Add(result);

            return new iResponse(iResults);
        }


        #endregion

        #region IKeyboardLockable接口实现

        /// <summary>
        ///  设置键盘状态
        /// </summary>
        /// <param name="state">键盘状态</param>
        /// <returns></returns>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            List<iResult> iResults = new List<iResult>();

            iResult result = null;

            // Only OpenCloseState.Open unlocks (KLOCk OFF); Close and any other state send KLOCk
            // ON.
            if (state == OpenCloseState.Open)
                result = this.ExetuteNonQuery("SYSTem:KLOCk OFF");
            else
                result = this.ExetuteNonQuery("SYSTem:KLOCk ON");

            // The lock command has no readback of its own. Instead the result is confirmed through
            // IsExist, which sends *IDN? and requires the type field to pass isCPC.
            iResults.Add(result);
            // 检测设备是否正确调用该命令
            if (this.IsExist())
                return new iResponse(iResults);
            // On this path the identification exchange made by IsExist is not added to iResults;
            // only the lock command's result is returned, flagged with Fault3002.
            return new iResponse(iResults, iErrorCode.Fault3002);
        }
        /// <summary>
        /// Locking maps to OpenCloseState.Close, which sends KLOCk ON.
        /// </summary>
        public iResponse LockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Close);
        }

        /// <summary>
        /// Unlocking maps to OpenCloseState.Open, which sends KLOCk OFF.
        /// </summary>
        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Open);
        }
        #endregion

        #region ISystemDateTimeModifiable接口实现

        /// <summary>
        /// Sends the date and time queries as two separate commands, and the handler reads one
        /// reply from each.
        /// </summary>
        public iResponse<System.DateTime> GetSystemDateTime()
        {
            string commandDate = "SYSTem:DATE?";
            string commandTime = "SYSTem:TIME?";

            AnalyseReturnValueHandler<DateTime> handler = delegate(string[] returnValue, out DateTime result)
            {
                // Spaces are removed, commas become '/' in the date and ':' in the time, and the
                // two parts are joined with a space. Example: "2019, 9, 9" and "13, 5, 7" become
                // "2019/9/9 13:5:7". The joined text is then parsed with DateTime.TryParse under
                // the current culture.
                string date = returnValue[0].Replace(" ", "").Replace(",", "/") + " " + returnValue[1].Replace(" ", "").Replace(",", ":");
                // If TryParse rejects the text, result stays at DateTime.MinValue and the handler
                // returns false.
                result = DateTime.MinValue;
                if (DateTime.TryParse(date, out result))
                    return true;

                return false;
            };

            return this.OnExecute<DateTime>(handler, 2, commandDate, commandTime);
        }

        /// <summary>
        /// Writes the date and the time without zero padding, for example "2019,9,9" and "13,5,7".
        /// Both are read back in the same OnExecute call, which uses its own iPolicy.
        /// </summary>
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            string commandDate = "SYSTem:DATE " + dateTime.Year.ToString() + "," + dateTime.Month.ToString() + "," + dateTime.Day.ToString();
            string commandTime = "SYSTem:TIME " + dateTime.Hour.ToString() + "," + dateTime.Minute.ToString() + "," + dateTime.Second.ToString();
            string commandGetDate = "SYSTem:DATE?";
            string commandGetTime = "SYSTem:TIME?";

            AnalyseReturnValueHandler_Check<DateTime> handler = delegate(string[] returnValue, DateTime parameter)
            {
                string date = returnValue[0].Replace(" ", "").Replace(",", "/") + " " + returnValue[1].Replace(" ", "").Replace(",", ":");
                DateTime dateparam = DateTime.MinValue;
                if (DateTime.TryParse(date, out dateparam))
                {
                    // The readback must match the calendar date, hour and minute exactly, and the
                    // seconds must differ by less than 5. Example: a request for 10:15:03 passes
                    // on a readback of 10:15:07. A request for 10:15:58 fails on 10:16:01 because
                    // the minute differs, although only three seconds passed.
                    if (dateparam.Date == parameter.Date && dateparam.Hour == parameter.Hour && dateparam.Minute == parameter.Minute && Math.Abs(dateparam.Second - parameter.Second) < 5)
                        return true;
                }
                return false;
            };

            // Four commands go out in the order set date, set time, read date, read time. The
            // check delegate reads returnValue[0] as the date reply and returnValue[1] as the time
            // reply.
            return this.OnExecute<DateTime>(handler, dateTime, new iPolicy(5000, 50, 1), 2, commandDate, commandTime, commandGetDate, commandGetTime);
        }

        #endregion

        #region IVentable接口实现

        /// <summary>
        /// Enters vent mode in two exchanges: a non-query OUTPut:MODE VENT, a fixed 500 ms pause,
        /// then an OUTPut:MODE? readback. Results of both exchanges are returned together, and on a
        /// failed readback the response carries the readback's own error code.
        /// </summary>
        public iResponse Vent()
        {
            List<iResult> iResults = new List<iResult>();

            iResult result1 = this.ExetuteNonQuery("OUTPut:MODE VENT");
            iResults.Add(result1);
            Thread.Sleep(500);
            AnalyseReturnValueHandler_Check<string> handler = delegate(string[] returnValue, string parameter)
            {
                // Quotes and spaces are removed but case is kept, so only an exact "VENT" matches.
                // SetPressureControlMode, by contrast, uppercases both sides before comparing.
                returnValue[0] = returnValue[0].Replace("\"", "").Replace(" ", "");
                if (returnValue[0] == parameter)
                {
                    return true;
                }
                else
                    return false;
            };
            // The expected text "VENT" is passed as the check parameter, and OUTPut:MODE? is the
            // only command sent in this exchange.
            iResponse result2 = this.OnExecute<string>(handler, "VENT", "OUTPut:MODE?");
            iResults.AddRange(result2.Content);

            if (result2.IsCorrect)
            {
                return new iResponse(iResults);
            }

            else
                return new iResponse(iResults, result2.ErrorCode);
        }
        /// <summary>
        /// Vents, waits for the pressure to settle, and vents again. After the first Vent it sleeps
        /// 5 s, then polls IsPressureStable once a second until it reports stable or maxWaitingTime
        /// runs out. The clock starts after the 5 s sleep, so a 30 s limit can take about 35 s plus
        /// exchange time before Fault3004 is returned. Every intermediate iResult, failed stability
        /// polls included, is collected into the response.
        /// </summary>
        public iResponse TotalVent(TimeSpan maxWaitingTime)
        {
            List<iResult> iResults = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            iResponse response = this.Vent();
            iResults.AddRange(response.Content);
            if (!response.IsCorrect)
            {
                errorCode = response.ErrorCode;
                return new iResponse(iResults, errorCode);
            }

            Thread.Sleep(5000);
            DateTime start = DateTime.Now;
            while (true)
            {
                // The limit is checked before each poll, so a negative maxWaitingTime returns
                // Fault3004 without querying stability at all.
                if ((DateTime.Now - start) > maxWaitingTime)
                {
                    errorCode = iErrorCode.Fault3004;
                    return new iResponse(iResults, errorCode);
                }
                response = this.IsPressureStable();
                iResults.AddRange(response.Content);
                // A stability read that fails to parse is treated like an unstable reading and
                // retried, because IsPressureStable reports both cases as incorrect.
                if (response.IsCorrect)
                {
                    break;
                }
                else
                    Thread.Sleep(1000);//等1秒再判断是否稳定
            }

            // Second Vent, sent once the pressure is stable. If it fails, the run reports that
            // error even though the waiting succeeded.
            response = this.Vent();
            iResults.AddRange(response.Content);
            if (!response.IsCorrect)
            {
                errorCode = response.ErrorCode;
                return new iResponse(iResults, errorCode);
            }
            return new iResponse(iResults);
        }
        #endregion

        #region IAtmosReadable接口实现

        /// <summary>
        /// Pairs the current unit code with the barometric reading. Field 0 must be a key of
        /// UnitIDConverter.CodeUnitDictionary and field 1 must be accepted by
        /// iAnalyzer.ICStringToDouble. The value comes back in whatever unit the device is set to
        /// at that moment.
        /// </summary>
        public iResponse<Pressure> GetAtmos()
        {
            AnalyseReturnValueHandler<Pressure> handler = delegate(string[] returnValue, out Pressure result)
            {
                result = Pressure.Empty;
                // 第一个如果不同，说明返回的不是气压值
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;
                // 单位转换
                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    // An unknown unit code fails the whole read even when the pressure value
                    // itself is numeric.
                    return false;
                }

                code = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(code, out d))
                {
                    result = new Pressure(d, unit);
                    return true;
                }
                else
                    return false;

            };

            // Both queries travel in one line. The handler takes returnValue[0] as the UNIT:INDEX?
            // reply and returnValue[1] as the barometric value.
            return this.OnExecute<Pressure>(handler, 2, "UNIT:INDEX?;MEASure:BAROmetric?");
        }

        #endregion

        #region IPressureUnitModifiable接口实现

        /// <summary>
        /// 获得当前压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            // Only the numeric code returned by UNIT:INDEX? is understood here. A code missing
            // from CodeUnitDictionary leaves Unit.unknown and fails the response.
            AnalyseReturnValueHandler<Unit> handler = delegate(string[] returnValue, out Unit result)
            {
                string code = returnValue[0].Replace(" ", "");
                result = Unit.unknown;
                // 单位转换
                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    result = UnitIDConverter.CodeUnitDictionary[code];
                    return true;
                }
                else
                    return false;
            };

            return this.OnExecute<Unit>(handler, "UNIT:INDEX?");
        }

        /// <summary>
        /// First translates unit into the device code with the reverse dictionary. Otherwise the
        /// set and the readback go out as one line, and the check passes only if the code read back
        /// maps to the same Unit.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {

            string code = "";
            // A unit with no code returns Fault4000 and an empty result list without contacting
            // the device.
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(unit))
                code = UnitIDConverter.UnitCodeDictionary[unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            AnalyseReturnValueHandler_Check<Unit> handler = delegate(string[] returnValue, Unit parameter)
            {
                string code2 = returnValue[0].Replace(" ", "");
                Unit unit1 = Unit.unknown;
                // 单位转换
                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code2))
                {
                    unit1 = UnitIDConverter.CodeUnitDictionary[code2];
                    if (unit1 == parameter)
                        return true;
                }
                return false;
            };

            return this.OnExecute<Unit>(handler, unit, "UNIT:INDEX " + code.ToString() + ";UNIT:INDEX?");
        }

        #endregion

        #region IPressureSetValueModifiable接口实现

        /// <summary>
        /// Reads the active setpoint together with the unit in effect at the time of the query,
        /// using the same two-field parse as GetAtmos.
        /// </summary>
        public iResponse<Pressure> GetTargetPressure()
        {
            AnalyseReturnValueHandler<Pressure> handler = delegate(string[] returnValue, out Pressure result)
            {
                result = Pressure.Empty;
                // 第一个如果不同，说明返回的不是目标值
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;
                // 单位转换
                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                code = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(code, out d))
                {
                    result = new Pressure(d, unit);
                    return true;
                }
                else
                    return false;

            };

            return this.OnExecute<Pressure>(handler, 2, "UNIT:INDEX?;SOURce:PRESsure?");
        }

        /// <summary>
        /// Besides writing the setpoint, the combined line switches the output to control mode, so
        /// a successful call also starts pressure control. It also leaves UNIT:INDEX set to p's
        /// unit. Example: value 100 in a unit whose code is c sends "UNIT:INDEX c;SOURce:PRESsure
        /// 100;OUTPut:MODE CONTrol;UNIT:INDEX?;SOURce:PRESsure?".
        /// </summary>
        public iResponse SetTargetPressure(Pressure p)
        {
            string unitCode = "";

            // If p's unit has no device code, Fault4000 is returned before anything is sent, so
            // the output mode is left unchanged.
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit))
                unitCode = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmdUnit = "UNIT:INDEX " + unitCode;
            string cmdPressure = "SOURce:PRESsure " + p.Value.ToString();
            string cmdOutMode = "OUTPut:MODE CONTrol";
            string cmdGetUnit = "UNIT:INDEX?";
            string cmdGetSetVal = "SOURce:PRESsure?";

            AnalyseReturnValueHandler_Check<Pressure> handler = delegate(string[] returnValue, Pressure parameter)
            {
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;

                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                code = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(code, out d))
                {
                    // Acceptance uses the Pressure == operator on the readback value and unit
                    // built here, so the readback must satisfy that operator's notion of equality
                    // with p.
                    return parameter == new Pressure(d, unit);
                }
                else return false;

            };

            // The delegate reads returnValue[0] as the unit code and returnValue[1] as the
            // setpoint, which are the replies to the last two commands in the line.
            return this.OnExecute<Pressure>(handler, p, 2, string.Join(";", cmdUnit, cmdPressure, cmdOutMode, cmdGetUnit, cmdGetSetVal));
        }
        #endregion

        #region IPressureRangeReadable接口实现

        /// <summary>
        /// Builds the sensor range from two separate reads, upper first and then lower. Each read
        /// also queries SENSe:Unit?, so a successful call makes four exchanges. The PressureRange
        /// constructor receives lower before upper.
        /// </summary>
        public iResponse<LightMechanics.PressureRange> GetPressureRange()
        {
            List<iResult> iResults = new List<iResult>();
            iResponse<Pressure> result1 = this.GetPressureRange_UpperLimit();
            iResults.AddRange(result1.Content);
            // If the upper read fails, its own content and error are returned and the lower limit
            // is never requested.
            if (!result1.IsCorrect)
                return new iResponse<LightMechanics.PressureRange>(result1.Content, result1.ErrorCode);

            iResponse<Pressure> result2 = this.GetPressureRange_LowerLimit();
            iResults.AddRange(result2.Content);
            if (!result2.IsCorrect)
                return new iResponse<LightMechanics.PressureRange>(iResults, result2.ErrorCode);

            LightMechanics.Pressure upper = result1.Result;
            LightMechanics.Pressure lower = result2.Result;

            return new iResponse<LightMechanics.PressureRange>(iResults, new LightMechanics.PressureRange(lower, upper));
        }

        #endregion

        #region IPressureMeasurementReadable接口实现

        /// <summary>
        /// Current measured pressure paired with the unit code read in the same line, using the
        /// same two-field parse as GetAtmos with MEASure? as the value query.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            AnalyseReturnValueHandler<Pressure> handler = delegate(string[] returnValue, out Pressure result)
            {
                result = Pressure.Empty;
                // 第一个如果不同，说明返回的不是测量值值
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;
                // 单位转换
                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                code = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(code, out d))
                {
                    result = new Pressure(d, unit);
                    return true;
                }
                else
                    return false;

            };

            return this.OnExecute<Pressure>(handler, 2, "UNIT:INDEX?;MEASure?");
        }

        #endregion

        #region IPressureZeroable接口实现
        /// <summary>
        ///对压力传感器进行校零，校零的过程是设定零值，校准时间几分钟不等
        ///校准时的压力范围不能超过压力控制设备的额定范围,也不能超过压力传感器的满量程
        /// </summary>
        /// <returns></returns>
        public iResponse PressureZero()
        {
            // Starts the zero routine and queries CALibration:MODE? in the same line. The check
            // passes only when that reply, stripped of spaces, is exactly "1". The method returns
            // once that reply is checked and does not poll further.
            AnalyseReturnValueHandler_Check<string> handler = delegate(string[] returnValue, string parameter)
            {
                returnValue[0] = returnValue[0].Replace(" ", "");
                if (returnValue[0] == parameter)
                {
                    return true;
                }
                else
                    return false;
            };
            // The check parameter "1" is compared with the CALibration:MODE? reply, the only reply
            // the handler reads.
            return this.OnExecute<string>(handler, "1", "CALibration:ZERO:RUN;CALibration:MODE?");
        }

        #endregion

        #region IPressureTypeModifiable接口实现

        public iResponse<PressureType> GetPressureType()
        {
            // Quotes are removed and the text is uppercased before matching GAUGE or ABSOLUTE, but
            // spaces are not removed, so a reply padded with spaces ends as UnKnown and a failed
            // response. GetSensePressureType reads the same distinction as 0 or 1 from SENSe:ABS?.
            AnalyseReturnValueHandler<Selbera.Comm.Data.Common.PressureType> handler = delegate(string[] returnValue, out PressureType result)
            {
                string code = returnValue[0].Replace("\"", "").ToUpper();
                if (code.Equals("GAUGE"))
                {
                    result = PressureType.Gauge;
                    return true;
                }
                else if (code.Equals("ABSOLUTE"))
                {
                    result = PressureType.Absolute;
                    return true;
                }
                else
                {
                    result = PressureType.UnKnown;
                    return false;
                }
            };

            return this.OnExecute<Selbera.Comm.Data.Common.PressureType>(handler, "SENSe:PRESsure:MODE?");
        }

        public iResponse SetPressureType(PressureType type)
        {
            // Quotes and spaces are removed, but case is kept for the comparison with the expected
            // word.
            AnalyseReturnValueHandler_Check<string> handler = delegate(string[] returnValue, string parameter)
            {
                returnValue[0] = returnValue[0].Replace("\"", "").Replace(" ", "");
                if (returnValue[0] == parameter)
                {
                    return true;
                }
                else
                    return false;
            };

            // Absolute is written with the short form ABS, but the readback must be the full word
            // ABSOLUTE. Any type other than Absolute or Gauge returns Fault4000 without an
            // exchange.
            if (type == PressureType.Absolute)
                return this.OnExecute<string>(handler, "ABSOLUTE", "SENSe:PRESsure:MODE ABS;SENSe:PRESsure:MODE?");
            else if (type == PressureType.Gauge)
                return this.OnExecute<string>(handler, "GAUGE", "SENSe:PRESsure:MODE GAUGE;SENSe:PRESsure:MODE?");
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
        }

        #endregion

        #region IPressureStableStateReadable接口实现

        public iResponse<PressureStableState> GetPressureStableState()
        {
            // Maps the OUTPut:STABle? flag to a stable state after removing spaces.
            AnalyseReturnValueHandler<PressureStableState> handler = delegate(string[] returnValue, out PressureStableState result)
            {
                string code = returnValue[0].Replace(" ", "");
                result = PressureStableState.Unknown;
                // Only "0" and "1" are recognised. Any other reply leaves result at Unknown and
                // returns false, so Unknown never arrives inside a successful response.
                switch (code)
                {
                    case "0":
                        result = PressureStableState.Unstable;
                        return true;
                    case "1":
                        result = PressureStableState.Stable;
                        return true;
                    default:
                        return false;
                }
            };

            return this.OnExecute<PressureStableState>(handler, "OUTPut:STABle?");
        }

        /// <summary>
        /// Turns the stable-state read into pass or fail: Stable gives a plain response, Unstable
        /// gives Fault3003, and a failed read passes through its own error. TotalVent polls this
        /// method until it passes.
        /// </summary>
        public iResponse IsPressureStable()
        {
            iResponse<PressureStableState> result = this.GetPressureStableState();
            if (result.IsCorrect)
            {
                if (result.Result == PressureStableState.Stable)
                    return new iResponse(result.Content);
                return new iResponse(result.Content, iErrorCode.Fault3003);
            }
            else
            {
                return new iResponse(result.Content, result.ErrorCode);
            }

        }

        #endregion

        #region IPressureControlModeModifiable接口实现

        public iResponse<PressureControlMode> GetPressureControlMode()
        {
            // Removes quotes and spaces from the OUTPut:MODE? reply and uppercases it, so
            // "Control" and "CONTROL" both map to Control. GetPressureControllerData_AllData
            // repeats this normalisation and mapping for its mode field.
            AnalyseReturnValueHandler<PressureControlMode> handler = delegate(string[] returnValue, out PressureControlMode result)
            {
                string code = returnValue[0].Replace("\"", "").ToUpper().Replace(" ", "");
                if (code.Equals("MEASURE"))
                {
                    result = PressureControlMode.Measure;
                    return true;
                }
                else if (code.Equals("CONTROL"))
                {
                    result = PressureControlMode.Control;
                    return true;
                }
                else if (code.Equals("VENT"))
                {
                    result = PressureControlMode.Vent;
                    return true;
                }
                else
                {
                    result = PressureControlMode.Unknown;
                    return false;
                }
            };

            return this.OnExecute<PressureControlMode>(handler, "OUTPut:MODE?");
        }

        /// <summary>
        /// Sends the mode in its SCPI short-form spelling, waits 500 ms, then reads OUTPut:MODE?
        /// back in a second exchange. Unknown or any other mode returns Fault4000 before anything
        /// is sent.
        /// </summary>
        public iResponse SetPressureControlMode(PressureControlMode mode)
        {
            string param = string.Empty;

            if (mode == PressureControlMode.Measure)
                param = "MEASure";
            else if (mode == PressureControlMode.Control)
                param = "CONTrol";
            else if (mode == PressureControlMode.Vent)
                param = "VENT";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            List<iResult> iResults = new List<iResult>();
            // The mode change is a non-query. Its iResult is kept so the caller sees it alongside
            // the readback result.
            iResult result1 = this.ExetuteNonQuery("OUTPut:MODE " + param);
            iResults.Add(result1);
            Thread.Sleep(500);
            AnalyseReturnValueHandler_Check<string> handler = delegate(string[] returnValue, string parameter)
            {
                // Both sides are uppercased, so the sent "CONTrol" matches a reply of "CONTROL"
                // and "MEASure" matches "MEASURE".
                string workMode = returnValue[0].Replace("\"", "").ToUpper().Replace(" ", "");

                if (workMode == parameter.ToUpper())
                {
                    return true;
                }
                else
                    return false;
            };

            iResponse result2 = this.OnExecute<string>(handler, param, "OUTPut:MODE?");
            iResults.AddRange(result2.Content);

            // Any readback failure is reported as Fault3002, replacing whatever error code
            // OnExecute produced.
            if (!result2.IsCorrect)
                return new iResponse(iResults, iErrorCode.Fault3002);
            else
                return new iResponse(iResults);
        }

        /// <summary>
        /// Shortcut for SetPressureControlMode with Control, including its 500 ms pause and
        /// readback.
        /// </summary>
        public iResponse ChangeToPressureControl()
        {
            return this.SetPressureControlMode(PressureControlMode.Control);
        }

        /// <summary>
        /// Shortcut for SetPressureControlMode with Measure.
        /// </summary>
        public iResponse ChangeToPressureMeasure()
        {
            return this.SetPressureControlMode(PressureControlMode.Measure);
        }

        #endregion

        #region IPressureControllerDataReadable_AllData接口实现

        // 都适用,但是有的没有目标值
        public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
        {
            // Five queries go out as one line, and the handler reads their replies by position: 0
            // unit code, 1 stable flag, 2 output mode, 3 measured pressure, 4 target pressure.
            // Reordering the joined commands requires changing these indexes to match.
            string cmdUnit = "UNIT:INDEX?";
            string cmdStableState = "OUTPut:STABle?";
            string cmdControlMode = "OUTPut:MODE?";
            string cmdPressure = "MEASure?";
            string cmdTargetPressure = "SOURce:PRESsure?";

            AnalyseReturnValueHandler<PressureControllerData_AllData> handler = delegate(string[] returnValue, out PressureControllerData_AllData result)
            {
                // isSucceed lets the remaining fields be filled even when one is bad. An unknown
                // unit or an unparsable target marks the read as failed, but parsing continues. An
                // unparsable measured pressure returns false at once. Unrecognised stable or mode
                // replies only set Unknown and do not fail the read.
                bool isSucceed = true;
                // 公共部分，所用单位
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;

                if (!UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    isSucceed = false;
                }
                else
                    unit = UnitIDConverter.CodeUnitDictionary[code];

                // result is assigned here, before the first early return, so the out parameter is
                // always set when the handler exits.
                result = PressureControllerData_AllData.Empty;
                // 当前压力
                double d = double.NaN;
                // returnValue[3] is parsed without first removing spaces, unlike the unit and
                // stable-flag fields.
                if (!iAnalyzer.ICStringToDouble(returnValue[3], out d))
                {
                    return false;
                }

                // If the unit code was unknown, unit is still Unit.unknown here, and both
                // pressures carry it while the response is marked failed.
                result.CurrentPressure = new Pressure(d, unit);

                // 当前压力目标值
                double d2 = double.NaN;
                if (!iAnalyzer.ICStringToDouble(returnValue[4], out d2))
                    isSucceed = false;
                else result.TargetPressure = new Pressure(d2, unit);
                // 设定点是否达成
                code = returnValue[1].Replace(" ", "");
                if (code == "0")
                    result.StableState = PressureStableState.Unstable;
                else if (code == "1")
                    result.StableState = PressureStableState.Stable;
                else
                    result.StableState = PressureStableState.Unknown;

                // 当前工作模式
                code = returnValue[2].Replace("\"", "").ToUpper().Replace(" ", "");
                if (code.Equals("MEASURE"))
                    result.ControlMode = PressureControlMode.Measure;
                else if (code.Equals("CONTROL"))
                    result.ControlMode = PressureControlMode.Control;
                else if (code.Equals("VENT"))
                    result.ControlMode = PressureControlMode.Vent;
                else
                    result.ControlMode = PressureControlMode.Unknown;

                if (isSucceed)
                    return true;
                else return false;
            };

            return this.OnExecute<PressureControllerData_AllData>(handler, 5, string.Join(";", cmdUnit, cmdStableState, cmdControlMode, cmdPressure, cmdTargetPressure));
        }

        #endregion

        #region ITemperatureMeasureValueReadable接口实现
        /// <summary>
        ///  获取温度项
        /// </summary>
        /// <returns></returns>
        public iResponse<LightThermology.Temperature> GetTemperature()
        {
            // Parses the single temperature reply and labels it with TemperatureUnit.C. No
            // temperature unit is queried from the device.
            AnalyseReturnValueHandler<LightThermology.Temperature> handler = delegate(string[] returnValue, out LightThermology.Temperature result)
            {
                double temperature = double.NaN;
                Unit unit = LightThermology.TemperatureUnit.C;
                // If the reply is not numeric, result becomes Temperature.Empty and the handler
                // returns false.
                if (iAnalyzer.ICStringToDouble(returnValue[0], out temperature))
                {
                    result = new LightThermology.Temperature(temperature, unit);
                    return true;
                }
                else
                {
                    result = LightThermology.Temperature.Empty;
                    return false;
                }

            };
            return this.OnExecute<LightThermology.Temperature>(handler, "MEASure:TEMPerature?");
        }


        #endregion

        #region ICodeModifiable接口实现
        /// <summary>
        ///  获取设备Code
        ///  Mensor设备和Fluke设备不同
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCode()
        {
            // The code is the serial-number field of *IDN?. GetSN stores it in the SN property.
            return this.GetSerialNumber();
        }
        #endregion

        #region ICalibrationDateModifiable
        /// <summary>
        /// 获取控制器校准日期
        /// </summary>
        /// <returns></returns>
        public iResponse<System.DateTime> GetCalibrationDate()
        {
            // Removes spaces and quotes, splits on '.', and rebuilds the parts in reverse order
            // separated by '/' before calling DateTime.TryParse. Example: "01.02.2019" becomes
            // "2019/02/01". A reply with fewer than three parts, or text TryParse rejects, fails
            // the read.
            AnalyseReturnValueHandler<DateTime> handler = delegate(string[] returnValue, out DateTime result)
            {
                string[] splits = returnValue[0].Replace(" ", "").Replace("\"", "").Split(new char[] { '.' });
                result = DateTime.MinValue;
                if (splits.Length > 2)
                {
                    if (DateTime.TryParse(splits[2] + "/" + splits[1] + "/" + splits[0], out result))
                    {
                        return true;
                    }
                }
                return false;
            };

            return this.OnExecute<DateTime>(handler, "CALibration:DATE?");
        }
        /// <summary>
        /// 设置控制器校准日期
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public iResponse SetCalibrationDate(System.DateTime dateTime)
        {
            // Writes year, month and day separated by commas without padding, then reads the date
            // back in the same line under the separate iPolicy. The time of day in dateTime plays
            // no part in either the command or the check.
            string commandSetDate = "CALibration:DATE " + dateTime.Year.ToString() + "," + dateTime.Month.ToString() + "," + dateTime.Day.ToString();
            string commandReadDate = "CALibration:DATE?";
            AnalyseReturnValueHandler_Check<DateTime> handler = delegate(string[] returnValue, DateTime parameter)
            {
                string[] splits = returnValue[0].Replace(" ", "").Replace("\"", "").Split(new char[] { '.' });
                DateTime result = DateTime.MinValue;
                if (splits.Length > 2)
                {
                    if (DateTime.TryParse(splits[2] + "/" + splits[1] + "/" + splits[0], out result))
                    {
                        // Only the Date parts are compared, using the same reverse-order rebuild
                        // of the dotted reply as GetCalibrationDate.
                        if (result.Date == parameter.Date)//MENSOR设备日期返回格式为09.09.2019
                            return true;
                    }
                }
                return false;
            };

            return this.OnExecute<DateTime>(handler, dateTime, new iPolicy(5000, 50, 1), string.Join(";", commandSetDate, commandReadDate));
        }
        #endregion

        #region IMensorFeatures接口实现
        /// <summary>
        /// 从设备端获取最近的错误代码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetErrorString()
        {
            // Returns the raw first reply field unparsed. The handler itself never fails, so a
            // failed response can only come from OnExecute.
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string result)
            {
                result = returnValue[0];
                return true;
            };

            return this.OnExecute<string>(handler, "SYSTem:ERRor?");
        }

        /// <summary>
        /// 获取设备支持的SCPI版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSCPIVersion()
        {
            // Same raw pass-through as GetErrorString, sending SYSTem:VERSion? instead.
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string result)
            {
                result = returnValue[0];
                return true;
            };
            return this.OnExecute<string>(handler, "SYSTem:VERSion?");
        }
        /// <summary>
        /// Takes its unit from SENSe:Unit?, a text unit parsed by PressureUnit.TryParse, instead of
        /// the UNIT:INDEX? code most reads use. That makes two exchanges. The delegate captures
        /// response and reads response.Result when the limit reply arrives.
        /// </summary>
        public iResponse<LightMechanics.Pressure> GetPressureRange_UpperLimit()
        {
            iResponse<Unit> response = this.GetSensePressureUnit();
            if (!response.IsCorrect)
                return new iResponse<LightMechanics.Pressure>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler<LightMechanics.Pressure> handler = delegate(string[] returnValue, out LightMechanics.Pressure result)
            {
                result = LightMechanics.Pressure.Empty;
                string value = returnValue[0].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(value, out d))
                {
                    result = new LightMechanics.Pressure(d, response.Result);
                    return true;
                }
                else
                    return false;

            };
            return this.OnExecute<LightMechanics.Pressure>(handler, "SENSe:PRESsure:RANGe:UPPer?");
        }
        /// <summary>
        /// Mirror of GetPressureRange_UpperLimit for the lower end, including the separate
        /// SENSe:Unit? exchange. GetPressureRange calls it second.
        /// </summary>
        public iResponse<LightMechanics.Pressure> GetPressureRange_LowerLimit()
        {
            iResponse<Unit> response = this.GetSensePressureUnit();
            if (!response.IsCorrect)
                return new iResponse<LightMechanics.Pressure>(response.Content, response.ErrorCode);

            AnalyseReturnValueHandler<LightMechanics.Pressure> handler = delegate(string[] returnValue, out LightMechanics.Pressure result)
            {

                result = LightMechanics.Pressure.Empty;

                string value = returnValue[0].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(value, out d))
                {
                    result = new LightMechanics.Pressure(d, response.Result);
                    return true;
                }
                else
                    return false;

            };
            return this.OnExecute<LightMechanics.Pressure>(handler, "SENSe:PRESsure:RANGe:LOWer?");
        }
        /// <summary>
        /// 获取压力控制设定值范围上限
        /// </summary>
        /// <returns></returns>
        public iResponse<LightMechanics.Pressure> GetPressureControlSettingRange_UpperLimit()
        {
            // Reads the upper limit for the control setpoint from CALCulate:LIMit:UPPer?, paired
            // with UNIT:INDEX?. This limit is separate from the sensor range read through
            // SENSe:PRESsure:RANGe.
            AnalyseReturnValueHandler<LightMechanics.Pressure> handler = delegate(string[] returnValue, out LightMechanics.Pressure result)
            {
                string unitCode = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;

                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(unitCode))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[unitCode];
                }
                else
                {
                    result = LightMechanics.Pressure.Empty;
                    return false;
                }

                string value = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(value, out d))
                {
                    result = new LightMechanics.Pressure(d, unit);
                    return true;
                }
                else
                {
                    result = LightMechanics.Pressure.Empty;
                    return false;
                }
            };
            return this.OnExecute<LightMechanics.Pressure>(handler, 2, "UNIT:INDEX?;CALCulate:LIMit:UPPer?");
        }
        /// <summary>
        /// 获取压力控制设定值范围下限
        /// </summary>
        /// <returns></returns>
        public iResponse<LightMechanics.Pressure> GetPressureControlSettingRange_LowerLimit()
        {
            // Lower control-setpoint limit, parsed the same way as the upper one. Every failure
            // path sets result to Pressure.Empty.
            AnalyseReturnValueHandler<LightMechanics.Pressure> handler = delegate(string[] returnValue, out LightMechanics.Pressure result)
            {
                string unitCode = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;

                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(unitCode))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[unitCode];
                }
                else
                {
                    result = LightMechanics.Pressure.Empty;
                    return false;
                }

                string value = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(value, out d))
                {
                    result = new LightMechanics.Pressure(d, unit);
                    return true;
                }
                else
                {
                    result = LightMechanics.Pressure.Empty;
                    return false;
                }
            };
            return this.OnExecute<LightMechanics.Pressure>(handler, 2, "UNIT:INDEX?;CALCulate:LIMit:LOWer?");
        }
        /// <summary>
        /// 获取控制范围
        /// </summary>
        /// <returns></returns>
        public iResponse<LightMechanics.PressureRange> GetPressureControlRange()
        {
            // Reads both control limits in one exchange of three replies: unit at index 0, lower
            // at 1, upper at 2.
            AnalyseReturnValueHandler<LightMechanics.PressureRange> handler = delegate(string[] returnValue, out LightMechanics.PressureRange result)
            {
                result = LightMechanics.PressureRange.Empty;

                // 第一个如果不同，说明返回的不是上下限
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;
                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                string v1 = returnValue[1].Replace(" ", "");
                string v2 = returnValue[2].Replace(" ", "");

                double lower = double.NaN;
                double upper = double.NaN;

                // Both values must parse. The && stops at the first failure, and result keeps
                // PressureRange.Empty.
                if (iAnalyzer.ICStringToDouble(v1, out lower) && iAnalyzer.ICStringToDouble(v2, out upper))
                {
                    result = new LightMechanics.PressureRange(new LightMechanics.Pressure(lower, unit), new LightMechanics.Pressure(upper, unit));
                    return true;
                }
                else
                {
                    return false;
                }
            };
            return this.OnExecute<LightMechanics.PressureRange>(handler, 3, "UNIT:INDEX?;CALCulate:LIMit:LOWer?;CALCulate:LIMit:UPPer?");
        }
        /// <summary>
        ///  设置压力控制设定值范围上限
        /// </summary>
        /// <param name="p">压力值</param>
        /// <returns></returns>
        public iResponse SetPressureControlSettingRange_UpperLimit(LightMechanics.Pressure p)
        {
            // Follows the SetTargetPressure pattern without the output mode change: set unit, set
            // upper limit, read both back, and compare using Pressure equality. A unit without a
            // device code returns Fault4000 before sending.
            string unitCode = "";
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit))
                unitCode = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmdUnit = "UNIT:INDEX " + unitCode;
            string cmdPressure = "CALCulate:LIMit:UPPer " + p.Value.ToString();
            string cmdGetUnit = "UNIT:INDEX?";
            string cmdGetSetVal = "CALCulate:LIMit:UPPer?";

            AnalyseReturnValueHandler_Check<LightMechanics.Pressure> handler = delegate(string[] returnValue, LightMechanics.Pressure parameter)
            {
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;

                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                code = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(code, out d))
                {
                    return parameter == new LightMechanics.Pressure(d, unit);
                }
                else return false;

            };

            return this.OnExecute<LightMechanics.Pressure>(handler, p, 2, string.Join(";", cmdUnit, cmdPressure, cmdGetUnit, cmdGetSetVal));
        }
        /// <summary>
        ///  设置压力控制设定值范围下限
        /// </summary>
        /// <param name="p">压力值</param>
        /// <returns></returns>
        public iResponse SetPressureControlSettingRange_LowerLimit(LightMechanics.Pressure p)
        {
            // Lower-limit counterpart of SetPressureControlSettingRange_UpperLimit, with the same
            // unit lookup, single combined line and equality check.
            string unitCode = "";
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit))
                unitCode = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmdUnit = "UNIT:INDEX " + unitCode;
            string cmdPressure = "CALCulate:LIMit:LOWer " + p.Value.ToString();
            string cmdGetUnit = "UNIT:INDEX?";
            string cmdGetSetVal = "CALCulate:LIMit:LOWer?";

            AnalyseReturnValueHandler_Check<LightMechanics.Pressure> handler = delegate(string[] returnValue, LightMechanics.Pressure parameter)
            {
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;

                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                code = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(code, out d))
                {
                    return parameter == new LightMechanics.Pressure(d, unit);
                }
                else return false;

            };

            return this.OnExecute<LightMechanics.Pressure>(handler, p, 2, string.Join(";", cmdUnit, cmdPressure, cmdGetUnit, cmdGetSetVal));
        }
        /// <summary>
        /// 设置控制范围
        /// </summary>
        /// <param name="range">压力范围</param>
        /// <returns></returns>
        public iResponse SetPressureControlSettingRange(LightMechanics.PressureRange range)
        {
            // Sets the range's unit, then writes the lower limit before the upper in one line,
            // then reads unit, lower and upper back. Example: 0 to 700 in a unit with code c sends
            // "UNIT:INDEX c;CALCulate:LIMit:LOWer 0;CALCulate:LIMit:UPPer 700" followed by the
            // three queries.
            string unitCode = "";
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(range.Unit))
                unitCode = UnitIDConverter.UnitCodeDictionary[range.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);


            string cmdUnit = "UNIT:INDEX " + unitCode;
            string cmdLower = "CALCulate:LIMit:LOWer " + range.LowerValue.ToString();
            string cmdUpper = "CALCulate:LIMit:UPPer " + range.UpperValue.ToString();
            string commandGetUnit = "UNIT:INDEX?";
            string commandGetLower = "CALCulate:LIMit:LOWer?";
            string commandGetUpper = "CALCulate:LIMit:UPPer?";

            AnalyseReturnValueHandler_Check<LightMechanics.PressureRange> handler = delegate(string[] returnValue, LightMechanics.PressureRange parameter)
            {
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;

                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                string v1 = returnValue[1].Replace(" ", "");
                string v2 = returnValue[2].Replace(" ", "");

                double lower = double.NaN;
                double upper = double.NaN;

                if (iAnalyzer.ICStringToDouble(v1, out lower) && iAnalyzer.ICStringToDouble(v2, out upper))
                {
                    // The check rebuilds a PressureRange from the three replies and compares it
                    // with range through the PressureRange == operator.
                    return parameter == new LightMechanics.PressureRange(new LightMechanics.Pressure(lower, unit), new LightMechanics.Pressure(upper, unit));
                }
                else
                    return false;
            };

            return this.OnExecute<LightMechanics.PressureRange>(handler, range, 3, string.Join(";", cmdUnit, cmdLower, cmdUpper, commandGetUnit, commandGetLower, commandGetUpper));
        }
        //压力变化速率
        /// <summary>
        ///  获得测量期间的压力变化速率
        /// </summary>
        /// <returns>kPa/s  变化速率</returns>
        public iResponse<double> GetPressureRate()
        {
            // Returns the number from MEASure:RATE? as a bare double with no unit attached. Spaces
            // are removed before parsing.
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                result = double.NaN;
                string code = returnValue[0].Replace(" ", "");

                if (iAnalyzer.ICStringToDouble(code, out result))
                {

                    return true;
                }
                else
                    return false;

            };

            return this.OnExecute<double>(handler, "MEASure:RATE?");
        }
        /// <summary>
        /// 调整目标压力上的最大压力变化速率
        /// </summary>
        /// <param name="rateMode">压力变化速率模式</param>
        /// <returns></returns>
        public iResponse SetPressureRateMode(PressureRate rateMode)
        {
            // Maps the three presets to fixed slew rates for SetMAXPressureRate: High 100, Middle
            // 50, Low 0.1. Any other PressureRate value returns Fault4000 without sending.
            double rate = double.NaN;

            if (rateMode == PressureRate.High)
                rate = 100;
            else if (rateMode == PressureRate.Middle)
                rate = 50;
            else if (rateMode == PressureRate.Low)
                rate = 0.1;
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // The preset goes through the same write-and-readback as a direct call, including its
            // exact-equality check.
            return this.SetMAXPressureRate(rate);
        }
        // 提供接口，实现此设备可设定的压力变化速率
        /// <summary>
        ///  获取目标压力设定上的最大压力速率
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetMAXPressureRate()
        {
            // Returns the current SOURCE:PRESsure:SLEW value as a bare double.
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                result = double.NaN;
                string code = returnValue[0].Replace(" ", "");

                if (iAnalyzer.ICStringToDouble(code, out result))
                {
                    return true;
                }
                else
                    return false;

            };

            return this.OnExecute<double>(handler, "SOURCE:PRESsure:SLEW?");
        }
        /// <summary>
        /// 设置目标上的最大压力速率
        /// </summary>
        /// <param name="rate"> 压力变化速率   数值范围0.1-100kPa/s   CPC设备根据压力变化速率控制速率变化 </param>
        /// <returns></returns>
        public iResponse SetMAXPressureRate(double rate)
        {
            // Formats the rate with double.ToString, writes it, and reads it back in the same
            // line. The check requires exact equality between the parsed readback and rate, with
            // no tolerance, unlike SetPressureStability.
            string commandSetRate = "SOURCE:PRESsure:SLEW " + rate.ToString();
            string commandGetRate = "SOURCE:PRESsure:SLEW?";

            AnalyseReturnValueHandler_Check<double> handler = delegate(string[] returnValue, double parameter)
            {
                string code = returnValue[0].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(code, out d))
                {
                    return parameter == d;
                }
                else return false;

            };

            return this.OnExecute<double>(handler, rate, string.Join(";", commandSetRate, commandGetRate));
        }


        //零点调整命令
        /// <summary>
        /// 获得校零值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetZeroAdjustment()
        {
            // Reads the zero offset paired with the current unit code, using the same two-field
            // parse as GetPressure.
            AnalyseReturnValueHandler<LightMechanics.Pressure> handler = delegate(string[] returnValue, out LightMechanics.Pressure result)
            {
                result = LightMechanics.Pressure.Empty;

                // 第一个如果不同，说明返回的不是上下限
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;
                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                string v1 = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(v1, out d))
                {
                    result = new LightMechanics.Pressure(d, unit);
                    return true;
                }
                else
                {
                    return false;
                }
            };

            return this.OnExecute<LightMechanics.Pressure>(handler, 2, "UNIT:INDEX?;CALibration:ZERO?");
        }

        /// <summary>
        /// 设置零点校准值
        /// </summary>
        /// <param name="p">当前供电压力计控制器待测系统压力为0时的压力值，压力值范围为（-5,5）kPa，所以这里取值在-5-5kpa</param>
        /// <returns>格式化返回的数据</returns>
        public iResponse SetZeroAdjustment(Pressure p)
        {
            // Unlike the other setters, the write and the readback are separate exchanges. Unit
            // and zero value go out as one non-query, then after 500 ms the unit and zero value
            // are queried. A unit without a device code returns Fault4000 before anything is sent.
            string unitCode = "";
            if (UnitIDConverter.UnitCodeDictionary.ContainsKey(p.Unit))
                unitCode = UnitIDConverter.UnitCodeDictionary[p.Unit];
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            string cmdUnit = "UNIT:INDEX " + unitCode;
            string cmdPressure = "CALibration:ZERO " + p.Value.ToString();
            string cmdGetUnit = "UNIT:INDEX?";
            string cmdGetSetVal = "CALibration:ZERO?";

            List<iResult> iResults = new List<iResult>();
            // The unit change and the zero value are sent in one line, and no readback is part of
            // this exchange.
            iResult result1 = this.ExetuteNonQuery(cmdUnit + ";" + cmdPressure);
            iResults.Add(result1);
            Thread.Sleep(500);
            AnalyseReturnValueHandler_Check<LightMechanics.Pressure> handler = delegate(string[] returnValue, LightMechanics.Pressure parameter)
            {
                string code = returnValue[0].Replace(" ", "");
                Unit unit = Unit.unknown;

                if (UnitIDConverter.CodeUnitDictionary.ContainsKey(code))
                {
                    unit = UnitIDConverter.CodeUnitDictionary[code];
                }
                else
                {
                    return false;
                }

                code = returnValue[1].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(code, out d))
                {
                    // The readback passes only when the unit matches and the device value differs
                    // from the requested value by under 5. For example, a request of 1.2
                    // passes if the device reports anything from -3.8 to 6.2 in the same unit.
                    return Math.Abs(d - parameter.Value) < 5 && unit == parameter.Unit;
                }
                else return false;
            };

            // Only the two queries are sent here. The delegate takes the unit from returnValue[0]
            // and the zero value from returnValue[1].
            iResponse response= this.OnExecute<LightMechanics.Pressure>(handler, p, 2, string.Join(";", cmdGetUnit,cmdGetSetVal));

            iResults.AddRange(response.Content);

            // A failed readback is reported as Fault3002 in place of OnExecute's own code, and the
            // results of both exchanges are returned.
            if (!response.IsCorrect)
                return new iResponse(iResults, iErrorCode.Fault3002);
            else return new iResponse(iResults);
        }
        /// <summary>
        /// 获取压力传感器的名称(传感器的产品名称和状态名称，还可能获取传感器型号，是一个16个字符的字符长的字符串)
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSenseName()
        {
            // Returns the sensor name with double quotes removed and no other parsing. The handler
            // never fails.
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string result)
            {
                result = returnValue[0].Replace("\"", "");
                return true;
            };

            return this.OnExecute<string>(handler, "SENSe:NAME?");
        }
        /// <summary>
        ///获取压力类型
        /// </summary>
        /// <returns>0-GAUGE  1-ABSOLUTE</returns>
        public iResponse<PressureType> GetSensePressureType()
        {
            // After removing spaces, "0" maps to Gauge and "1" to Absolute. Any other reply gives
            // UnKnown and a failed response.
            AnalyseReturnValueHandler<PressureType> handler = delegate(string[] returnValue, out PressureType result)
            {
                string code = returnValue[0].Replace(" ", "");
                if (code.Equals("0"))
                {
                    result = PressureType.Gauge;
                    return true;
                }
                else if (code.Equals("1"))
                {
                    result = PressureType.Absolute;
                    return true;
                }
                else
                {
                    result = PressureType.UnKnown;
                    return false;
                }
            };

            return this.OnExecute<PressureType>(handler, "SENSe:ABS?");
        }
        /// <summary>
        /// 获取压力的分辨率
        /// </summary>
        /// <returns></returns>
        public iResponse<LightMechanics.Pressure> GetSenseResolution()
        {
            // Like the range limits, the resolution is paired with the SENSe:Unit? unit fetched
            // first. If that read fails, its content and error are returned and SENSe:RESolution?
            // is never sent.
            iResponse<Unit> response = this.GetSensePressureUnit();
            if (!response.IsCorrect)
            {
                return new iResponse<LightMechanics.Pressure>(response.Content, response.ErrorCode);
            }
            AnalyseReturnValueHandler<LightMechanics.Pressure> handler = delegate(string[] returnValue, out LightMechanics.Pressure result)
            {
                result = LightMechanics.Pressure.Empty;
                string value = returnValue[0].Replace(" ", "");
                double d = double.NaN;

                if (iAnalyzer.ICStringToDouble(value, out d))
                {
                    result = new LightMechanics.Pressure(d, response.Result);
                    return true;
                }
                else
                    return false;

            };
            return this.OnExecute<LightMechanics.Pressure>(handler, "SENSe:RESolution?");
        }
        /// <summary>
        /// 获得压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetSensePressureUnit()
        {
            AnalyseReturnValueHandler<Unit> handler = delegate(string[] returnValue, out Unit result)
            {
                // Spaces and quotes are removed and the text is passed to PressureUnit.TryParse.
                // This is the unit as text, distinct from the numeric code UNIT:INDEX? returns,
                // and the range and resolution reads rely on it.
                string code = returnValue[0].Replace(" ", "").Replace("\"", "");
                result = Unit.unknown;
                if (LightMechanics.PressureUnit.TryParse(code, out result))
                    return true;
                return false;
            };

            return this.OnExecute<Unit>(handler, "SENSe:Unit?");
        }
        /// <summary>
        /// 用于查询当前压力单位的指数编号。单位在仪器中定义。在这个转换系数中，它表示NIST参考单位_气压单位
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetSensePressureUnitFactor()
        {
            // Returns the current sensor unit's factor as a bare double after removing spaces.
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                string code = returnValue[0].Replace(" ", "");
                if (iAnalyzer.ICStringToDouble(code, out result))
                {
                    return true;
                }
                return false;
            };
            return this.OnExecute<double>(handler, "SENSe:Unit:VALue?");
        }
        /// <summary>
        /// 获取由index参数编号的压力单位。单位名称为三个字符的字符串
        /// </summary>
        /// <param name="index">是一个数字，用于索引单位表中保存压力单位的项。
        /// 仪器中已定义了单位，包括MPa、kPa、Pa、bar、mbar、psi、psf、inHg、cmHg、mmHg、inH20,cmH2O,mmH2O,%ATM。可用于压力传感表</param> 
        /// <returns></returns>
        public iResponse<string> GetCodeUnitName(int index)
        {
            // The index sits between the keyword and the question mark, so index 3 sends
            // "UNIT:NAME 3?". The first reply field is returned unchanged, quotes included.
            AnalyseReturnValueHandler<string> handler = delegate(string[] returnValue, out string result)
            {
                result = returnValue[0];
                return true;
            };

            return this.OnExecute<string>(handler, "UNIT:NAME " + index.ToString() + "?");
        }
        /// <summary>
        /// 查询由index参数指定的压力单位的转换系数
        /// 转换系数独立于当前压力单位
        /// 所有压力单位的转换系数都缩减为被称为NIST参考单元的单一单元，这就是PASCAL。因此，非Pa单位的转换系数总是小于1.
        /// </summary>
        /// <param name="index"> 单位编号</param>
        /// <returns></returns>
        public iResponse<double> GetCodeUnitFactor(int index)
        {
            // Same index placement as GetCodeUnitName; index 3 sends "UNIT:FACTor 3?" and the
            // reply is parsed as a double.
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                string code = returnValue[0].Replace(" ", "");
                if (iAnalyzer.ICStringToDouble(code, out result))
                {
                    return true;
                }
                return false;
            };

            return this.OnExecute<double>(handler, "UNIT:FACTor " + index.ToString() + "?");
        }
        /// <summary>
        /// 查询当前输出状态
        /// </summary>
        /// <returns>当前输出模式，0-关闭 1-打开，必须选择性返回必须选择性返回 Control、Measure、Vent </returns>
        public iResponse<PressureControlMode> GetOutputState()
        {
            // Maps OUTPut:STATe? replies to control modes: "0" to Measure and "1" to Control. Vent
            // cannot come back from this query, and any other reply gives Unknown and a failed
            // response.
            AnalyseReturnValueHandler<PressureControlMode> handler = delegate(string[] returnValue, out PressureControlMode result)
            {
                string code = returnValue[0].Replace(" ", "");
                if (code.Equals("0"))
                {
                    result = PressureControlMode.Measure;
                    return true;
                }
                else if (code.Equals("1"))
                {
                    result = PressureControlMode.Control;
                    return true;
                }
                else
                {
                    result = PressureControlMode.Unknown;                    
                    return false;
                }
            };
            
            return this.OnExecute<PressureControlMode>(handler,  "OUTPut:STATe?");
        }
            /// <summary>
            ///  设置当前输出状态
            /// </summary>
            /// <param name="mode"> 输出模式, 0-关闭 1-打开，必须选择性返回 Control、Measure、Vent </param>
        public iResponse SetOutputState(PressureControlMode mode)
        {
            // Measure sends "0" and Control sends "1". Vent and Unknown return Fault4000 without
            // sending.
            string param = string.Empty;

            if (mode == PressureControlMode.Measure)
                param = "0";
            else if (mode == PressureControlMode.Control)
                param = "1";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // 报文格式 OUTPut:STATe 1
            //          查询命令：OUTPut:STATe?
            //          回复：1或者0
            AnalyseReturnValueHandler_Check<string> handler = delegate(string[] returnValue, string parameter)
            {
                string modeParameter = returnValue[0].Replace(" ", "");
                if (modeParameter.Equals(parameter))
                {
                    return true;
                }
                else
                    return false;
            };

            // Set and query travel together as a single-element command array. The readback must
            // equal the sent digit once spaces are removed.
            return this.OnExecute<string>(handler, param, new string[] {"OUTPut:STATe " + param + ";OUTPut:STATe?"});
            
        }
        /// <summary>
        /// 查询目标压力放气时的压放气时的压力单位选择状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetAutoVentState()
        {
            // "0" maps to Close and "1" to Open. Any other reply gives UnKnown and a failed
            // response.
            AnalyseReturnValueHandler<OpenCloseState> handler = delegate(string[] returnValue, out OpenCloseState result)
            {
                string code = returnValue[0].Replace(" ", "");
                if (code.Equals("0"))
                {
                    result = OpenCloseState.Close;
                    return true;
                }
                else if (code.Equals("1"))
                {
                    result = OpenCloseState.Open;
                    return true;
                }
                else
                {
                    result = OpenCloseState.UnKnown;
                    return false;
                }
            };

            return this.OnExecute<OpenCloseState>(handler, "OUTPut:AUTOvent?");
        }
        /// <summary>
        /// 设置目标压力放气时的压放气时的压力单位选择状态
        /// </summary>
        /// <param name="state">0-关闭 1-打开 </param>
        /// <returns>返回格式化检测结果</returns>
        public iResponse SetAutoVentState(OpenCloseState state)
        {
            // Close writes "0" and Open writes "1", followed by a readback in the same line. Other
            // states return Fault4000 without sending.
            string param = string.Empty;

            if (state == OpenCloseState.Close)
                param = "0";
            else if (state == OpenCloseState.Open)
                param = "1";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            AnalyseReturnValueHandler_Check<string> handler = delegate(string[] returnValue, string parameter)
            {
                // Quotes and spaces are removed and both sides uppercased before comparing. For
                // the digits used here that leaves the values unchanged.
                string code = returnValue[0].Replace("\"", "").ToUpper().Replace(" ", "");
                if (code == parameter.ToUpper())
                {
                    return true;
                }
                else
                    return false;
            };

            return this.OnExecute<string>(handler, param, "OUTPut:AUTOvent " + param + ";OUTPut:AUTOvent?");
        }
        /// <summary>
        /// 设置稳定度
        /// 查询命令：解析目标压力到达的压力值稳定度值，回复：0或者1
        /// </summary>
        /// <param name="stability"> 稳定度范围0-1kPa   默认值为0.1kPa</param>
        /// <returns>返回格式化检测结果</returns>
        public iResponse SetPressureStability(double stability)
        {
            // Writes the tolerance and reads it back in one line. The readback passes when it
            // differs from stability by less than 0.000001. Example: 0.1 passes on a readback of
            // 0.1000000 but fails on 0.101.
            string command1 = "SOURce:PRESsure:TOLerance " + stability.ToString();
            string command2 = "SOURce:PRESsure:TOLerance?";
            AnalyseReturnValueHandler_Check<double> handler = delegate(string[] returnValue, double parameter)
            {
                double tolerance = double.NaN;
                if (iAnalyzer.ICStringToDouble(returnValue[0], out tolerance))
                {
                    if (Math.Abs(parameter - tolerance) < 0.000001)
                        return true;
                }
                return false;
            };

            return this.OnExecute<double>(handler,stability, string.Join(";", command1,command2));
        }
        /// <summary>
        ///  获取稳定度
        /// 查询命令：SOURCE:PRESsure:TOLerance?
        /// 回复： ：0或者1
        /// </summary>
        /// <returns>0-1kPa</returns>
        public iResponse<double> GetPressureStability()
        {
            // Parses returnValue[0] as it arrives, without removing spaces first.
            AnalyseReturnValueHandler<double> handler = delegate(string[] returnValue, out double result)
            {
                result = double.NaN;

                if (iAnalyzer.ICStringToDouble(returnValue[0], out result))
                    return true;
                return false;
            };

            return this.OnExecute<double>(handler, "SOURCE:PRESsure:TOLerance?");
        }
        /// <summary>
        /// 获得设备电子状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> GetElectronicStatus()
        {
            // The reply must contain "OK". Any other reply sets result to false and also makes the
            // handler fail, so a successful response always carries true and a false status
            // arrives as a failed response.
            AnalyseReturnValueHandler<bool> handler = delegate(string[] returnValue, out bool result)
            {
                string code = returnValue[0];
                if (code.Contains("OK"))
                {
                    result = true;
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };

            return this.OnExecute<bool>(handler,"TEST:ELECtronic?");
        }
        /// <summary>
        /// 获得设备继电器状态
        /// 返回字符串，该字符串包含单词OFF或ON。如果该字符串包含OFF，则中继打开，如果该字符串包含ON，则继电器闭合。
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetRelayState(int number)
        {
            // Inserts the number as "TEST:RELay n?". A reply containing OFF maps to Close and one
            // containing ON maps to Open. OFF is tested first, so a reply containing both maps to
            // Close. Matching is case-sensitive substring search.
            AnalyseReturnValueHandler<OpenCloseState> handler = delegate(string[] returnValue, out OpenCloseState result)
            {
                string code = returnValue[0];
                if (code.Contains("OFF"))
                {
                    result = OpenCloseState.Close;
                    return true;
                }
                else if (returnValue[0].Contains("ON"))
                {
                    result = OpenCloseState.Open;
                    return true;
                }
                else
                {
                    result = OpenCloseState.UnKnown;
                    return false;
                }
            };

            return this.OnExecute<OpenCloseState>(handler, "TEST:RELay " + number.ToString() + "?");
        }
        /// <summary>
        /// 设置输出继电器状态
        /// 执行命令后对应的继电器将会发声咔哒声响
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetRelayState(int number,OpenCloseState state)
        {
            // Close writes OFF and Open writes ON. Any other state returns Fault4000 without
            // sending.
            string modeParameter = string.Empty;

            if (state == OpenCloseState.Close)
                modeParameter = "OFF";
            else if (state == OpenCloseState.Open)
                modeParameter = "ON";
            else
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);

            // Set and query share one line. For relay 2 and Open the text is "TEST:RELay2
            // ON;TEST:RELay 2?".
            string command = "TEST:RELay" + number.ToString()+" "+ modeParameter + ";TEST:RELay " + number.ToString() + "?";

            AnalyseReturnValueHandler_Check<string> handler = delegate(string[] returnValue, string parameter)
            {
                // The check looks for the captured modeParameter rather than its parameter
                // argument; both hold the same text. The match is a substring test, like
                // GetRelayState.
                if (returnValue[0].Contains(modeParameter))
                {
                    return true;
                }
                else
                    return false;
            };

            return this.OnExecute<string>(handler,modeParameter,command);
        }
        #endregion

        #region SCPIBaseDevice的重载和扩展
        /// <summary>
        /// Treats the device as present when *IDN? parses and its type field passes isCPC. Any
        /// communication or parse failure yields false rather than an error. SetKeyboardState uses
        /// this as its post-command check.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> result = this.GetDevType();
            if (result.IsCorrect)
            {
                if (this.isCPC(result.Result))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// On success, copies the *IDN? type field into Name and returns it. On failure Name keeps
        /// its previous value, initially the one ConstructDefaultInfo set, and an empty string is
        /// returned.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> result = this.GetDevType();
            if (result.IsCorrect)
            {
                this.Name = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Same pattern as GetName for the SN property, reading through GetCode and
        /// GetSerialNumber.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> result = this.GetCode();
            if (result.IsCorrect)
            {
                this.SN = result.Result;
                return result.Result;
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Wraps a device error code with its description from FaultIDConverter.FaultDictionary, or
        /// with an empty description when the code is not listed. The code itself is kept in both
        /// cases.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            else
                return new iErrorCode(code, string.Empty);
        }

        #endregion

        #region Private相关
        /// <summary>
        /// Case-sensitive substring test on the identification type field, so the marker may appear
        /// anywhere in the text.
        /// </summary>
        private bool isCPC(string versionPrefix)
        {
            if (versionPrefix.Contains("CPC"))
                return true;
            else
                return false;
        }
        #endregion
    }
}
