/*
 * Drives a temperature controller through a SCPI-style text protocol, reached through a network
 * endpoint, a serial port, a USB vid/pid location, a settings object or an existing client. All
 * seven constructors pass their transport arguments to the base and then call
 * ConstructDefaultInfo, which sets the newline terminator, a response policy and UTF-8 encoding
 * before any command is sent. Query methods build a command and hand OnExecute a delegate that
 * receives the reply lines and returns whether they parsed, filling an out value. Most setters go
 * through OnExecuteCheckError, and the private Inner helpers hold the parsers that several queries
 * share. GetControllingTemperatureSettings and SetControllingTemperatureSettings chain several
 * single-command calls, and the overrides at the end let the base device probe the instrument and
 * cache its Name and SN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Globalization;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Because every constructor ends in ConstructDefaultInfo, each instance gets the same name,
    /// terminator, policy and encoding whatever transport it was built on.
    /// </summary>
    public class CF41 : SCPI_ECHO_BaseDevice
    {
        #region 构造函数
        public CF41(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public CF41(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CF41(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// The serial-only constructor uses 9600 baud, 8 data bits, one stop bit and no parity, the
        /// same values ConstructDefaultInfo registers as defaults.
        /// </summary>
        public CF41(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public CF41(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        public CF41(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();

        }

        public CF41(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        #region 初始化

        /// <summary>
        /// Order matters at the end: the encoding is written into CommInstance.Settings, and that
        /// same object is then passed back through SetCommSettings so the client is handed the
        /// updated settings.
        /// </summary>
        void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "TELBEZO";
            this.SN = String.Empty;
            this.Tag = new Object();

            // Replies end at a newline, and the same array is passed into the policy so the
            // terminator used for commands and for reading replies is the same.
            this.CmdPostfixs = new char[] { '\n' };
            // The Inner numeric helpers build their own policy with 5000 in the first position but
            // reuse this policy's Eof, so they keep the newline terminator.
            this.Policy = new iPolicy(2000, 100, 1, this.CmdPostfixs);

            this.RetryCount = 0;
            this.RetryTimeSpan = 300;

            this.CommInstance.Settings.Encoding = Encoding.UTF8;

            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }
        #endregion

        #region *功能指令*

        #region 清除寄存器至默认状态:*CLS
        /// <summary>
        /// Sends *CLS as a non-query and wraps its single result in an iResponse, the same pattern
        /// Reset uses for *RST.
        /// </summary>
        public iResponse ClearRegister()
        {
            var results = new List<iResult>();
            iResult ret = this.ExetuteNonQuery("*CLS");
            results.Add(ret);

            return new iResponse(results);
        }
        #endregion

        #region 获取控制器固件版本信息:SYSTem:VERSion?
        public iResponse<string> GetVersion()
        {
            string cmd = @"SYSTem:VERSion?";

            return InnerGetString(cmd);
        }
        #endregion

        #region 获取产品序列号:DIAGnostic:IDN?
        public iResponse<string> GetSerialNumber()
        {
            string cmd = @"DIAGnostic:IDN?";

            // Keeps only the first comma-separated field of the first reply line, with single
            // quotes and outer spaces removed; e.g. the reply 'TX01', v2 yields TX01.
            return OnExecute(delegate(string[] returnValue, out string result)
            {
                var results = returnValue[0].Split(',');
                if (results.Length >= 1)
                {
                    result = results[0].Replace("'", "").Trim();
                    return true;
                }
                else
                {
                    result = String.Empty;
                    return false;
                }
            }, cmd);
        }
        #endregion

        #region 设置产品序列号:DIAGnostic:IDN "字符串"
        public iResponse SetSerialNumber(string SN)
        {
            // The serial number is appended as given, with no quotes added around it.
            string cmd = @"DIAGnostic:IDN " + SN;

            return OnExecuteCheckError(cmd);
        }
        #endregion

        #region 获取设备型号:DIAGnostic:MODel?
        public iResponse<string> GetDevType()
        {
            string cmd = @"DIAGnostic:MODel?";

            return InnerGetString(cmd);
        }
        #endregion

        #region 获取控制器应用版本信息:SYSTem:VERSion?
        /// <summary>
        /// Sends the same SYSTem:VERSion? query as GetVersion, so both methods return the same
        /// reply string.
        /// </summary>
        public iResponse<string> GetiVersion_Application()
        {
            string cmd = @"SYSTem:VERSion?";

            return InnerGetString(cmd);
        }
        #endregion

        #region 复位:*RST
        public iResponse Reset()
        {
            var results = new List<iResult>();
            iResult ret = this.ExetuteNonQuery("*RST");
            results.Add(ret);

            return new iResponse(results);
        }
        #endregion

        #endregion

        #region 温度/湿度值操作指令

        #region 读取温度/湿度值范围:SOURce:TEMPerature:RANGe?
        /// <summary>
        /// Expects at least two comma-separated numbers, lower then upper; e.g. "-20,80" gives
        /// {-20, 80}. A failed query keeps its error code, fewer than two fields gives Fault2003,
        /// and a failed parse of either number also gives Fault2003 while still returning the
        /// array.
        /// </summary>
        public iResponse<double[]> GetSetTemperatureRange()
        {
            string cmd = @"SOURce:TEMPerature:RANGe?";

            double[] range = new double[2];

            iResponse<string> retValue = this.OnExecute(cmd);
            if (!retValue.IsCorrect) return new iResponse<double[]>(retValue.Content, retValue.ErrorCode);

            string[] v = retValue.Result.Split(',');
            if (v.Length < 2) return new iResponse<double[]>(retValue.Content, iErrorCode.Fault2003);

            bool rt = true;
            rt &= Double.TryParse(v[0], out range[0]);
            rt &= Double.TryParse(v[1], out range[1]);

            var ret = new iResponse<double[]>(retValue.Content, rt, rt ? iErrorCode.Empty : iErrorCode.Fault2003, range);

            return ret;
        }

        /// <summary>
        /// Same query, but the range comes back through the out parameter in Celsius and the
        /// response's Result tells whether both numbers parsed. Once the reply has two fields the
        /// response is built as correct, so callers such as GetControllingTemperatureSettings test
        /// Result, not IsCorrect.
        /// </summary>
        public iResponse<bool> GetSetTemperatureRange(out TemperatureRange range)
        {
            string cmd = @"SOURce:TEMPerature:RANGe?";

            range = TemperatureRange.Empty;

            iResponse<string> retValue = this.OnExecute(cmd);
            if (!retValue.IsCorrect) return new iResponse<bool>(retValue.Content, retValue.ErrorCode);

            string[] v = retValue.Result.Split(',');
            if (v.Length < 2) return new iResponse<bool>(retValue.Content, iErrorCode.Fault2003);

            bool rt = true;
            Unit unit = TemperatureUnit.C;
            double val, val2;
            rt &= Double.TryParse(v[0], out val);
            rt &= Double.TryParse(v[1], out val2);
            // TryParse leaves 0 when it fails, so a range is still built; e.g. "abc,80" yields 0
            // to 80 with Result false.
            range = new TemperatureRange(val, val2, unit);

            var ret = new iResponse<bool>(retValue.Content, true, iErrorCode.Empty, true);
            ret.Result = rt;

            return ret;
        }
        #endregion

        #region 设置目标温度:SOURce:TEMPerature:TARGet

        #region 设置目标温度 摄氏度为单位
        /// <summary>
        /// Sends the target as a bare Celsius number with no range check;
        /// SetTargetTemperatureWithinLimit is the variant that takes a Temperature.
        /// </summary>
        public iResponse SetTargetTemperature(double t)
        {
            // The invariant culture keeps a point as the decimal separator whatever the current
            // culture is, so the command carries "25.5".
            string cmd = @"SOURce:TEMPerature:TARGet " + t.ToString(CultureInfo.InvariantCulture);

            return OnExecuteCheckError(cmd);
        }
        #endregion

        #region 设置目标温度 范围为控制系统平台最大、最小值
        public iResponse SetTargetTemperatureWithinLimit(Temperature t, Temperature slew)
        {
            // The target is converted to Celsius and formatted with DataConverter to seven digits,
            // whereas SetTargetTemperature uses the invariant culture's ToString; the slew argument
            // is not sent.
            string cmd = @"SOURce:TEMPerature:TARGet " + DataConverter.DoubleToICString(t.ToUnit(TemperatureUnit.C).Value, 7);

            return OnExecuteCheckError(cmd);
        }

        #endregion

        #endregion

        #region 获取当前的设置温度:SOURce:TEMPerature:TARGet?

        /// <summary>
        /// Reads the active set point through InnerGetTemperature, which labels the number as
        /// Celsius.
        /// </summary>
        public iResponse<Temperature> GetCurrentSetTemperature()
        {
            string cmd = @"SOURce:TEMPerature:TARGet?";

            return InnerGetTemperature(cmd);
        }
        #endregion

        #region 测量模式:SOURce:TEMPerature:STATus:MEASure
        /// <summary>
        /// Sends the mode command with no argument and no question mark, so only the error check
        /// decides success.
        /// </summary>
        public iResponse SetTemperatureMeasureMode()
        {
            string cmd = @"SOURce:TEMPerature:STATus:MEASure";

            return OnExecuteCheckError(cmd);
        }
        #endregion

        #region 获取当前实时温度数据:MEASure:SCALar:TEMPerature?

        /// <summary>
        /// Needs at least nine comma-separated fields in the first reply line; with fewer, the
        /// delegate returns false and pv stays null. Field 0 is the measured temperature, field 4
        /// the heating power, field 5 a state code and field 7 the compressor flag, where only "1"
        /// counts as on.
        /// </summary>
        public iResponse<TemperatureControllerProcessValue> GetCurrentControlData()
        {
            string cmd = @"MEASure:SCALar:TEMPerature?";

            return OnExecute(delegate(string[] returnValue, out TemperatureControllerProcessValue pv)
            {
                pv = null;
                var sourceValues = returnValue[0].Split(',');
                if (sourceValues.Length > 8)
                {
                    Unit unit = TemperatureUnit.C;
                    pv = new TemperatureControllerProcessValue();
                    double tp;
                    // If field 0 does not parse, MeasureTemperature is left unset, but the other
                    // fields are still filled and the delegate still returns true.
                    if (iAnalyzer.ICStringToDouble(sourceValues[0], out tp))
                    {
                        pv.MeasureTemperature = new Temperature(tp, unit);
                    }

                    // Codes 0, 2 and 3 map to Heating, PreservingHeat and DeHumidification, while
                    // 1 and any other text map to Unknown. The raw field is compared as it stands,
                    // so " 2" with a leading space falls to Unknown.
                    switch (sourceValues[5])
                    {
                        case "0":
                            {
                                pv.ControlState = ControllingTemperatureState.Heating;
                            }
                            break;
                        case "1":
                            {
                                pv.ControlState = ControllingTemperatureState.Unknown;
                            }
                            break;
                        case "2":
                            {
                                pv.ControlState = ControllingTemperatureState.PreservingHeat;
                            }
                            break;
                        case "3":
                            {
                                pv.ControlState = ControllingTemperatureState.DeHumidification;
                            }
                            break;
                        default:
                            {
                                pv.ControlState = ControllingTemperatureState.Unknown;
                            }
                            break;
                    }

                    pv.IsCompressor = new bool?(sourceValues[7].Equals("1"));
                    pv.HeatingPower = double.Parse(sourceValues[4]);

                    return true;
                }
                else
                {
                    return false;
                }
            }, cmd);
        }

        /// <summary>
        /// Uses the same query as GetCurrentControlData but keeps only the first field; e.g.
        /// "23.45,..." gives 23.45. An empty first line returns false with 0.
        /// </summary>
        public iResponse<double> GetCurrentTemperature()
        {
            string cmd = @"MEASure:SCALar:TEMPerature?";

            return OnExecute(delegate(string[] returnValue, out double result)
            {
                if (returnValue[0].Length > 0)
                {
                    var results = returnValue[0].Split(',');
                    DataConverter.ICStringToDouble(results[0], out result);

                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            }, cmd);
        }

        #endregion

        #region 设置到达温度值的稳定度:SOURce:TEMPerature:STABility
        /// <summary>
        /// 设置到达目标温度后的稳定度
        /// </summary>
        /// <param name="t">稳定度</param>
        /// <returns></returns>
        public iResponse SetStability(double t)
        {
            // The value is sent without a unit; GetControllingTemperatureSettings reads the same
            // value back and treats it as Celsius.
            string cmd = @"SOURce:TEMPerature:STABility " + t.ToString(CultureInfo.InvariantCulture);

            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取到达目标温度后的稳定度
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetStability()
        {
            string cmd = @"SOURce:TEMPerature:STABility?";

            return InnerGetDouble(cmd);
        }
        #endregion

        #region 设置温度控制的偏差:SOURce:TEMPerature:TARTolerance

        /// <summary>
        /// Sets the tolerance around the target; GetControlDeviation reads it back with the same
        /// TARTolerance keyword plus a question mark.
        /// </summary>
        public iResponse SetControlDeviation(double t)
        {
            string cmd = @"SOURce:TEMPerature:TARTolerance " + t.ToString(CultureInfo.InvariantCulture);

            return OnExecuteCheckError(cmd);
        }

        public iResponse<double> GetControlDeviation()
        {
            string cmd = @"SOURce:TEMPerature:TARTolerance?";

            return InnerGetDouble(cmd);
        }
        #endregion

        #region 设施温度值小数位数:SOURce:TEMPerature: Resolution

        public iResponse SetCurrentTemperatureDisplayDecimals(int decimals)
        {
            // The count goes out with default integer formatting; e.g. 2 sends
            // "SOURce:TEMPerature:Resolution 2", which GetCurrentTemperatureDisplayDecimals reads
            // back.
            string cmd = @"SOURce:TEMPerature:Resolution " + String.Format("{0}", decimals);

            return OnExecuteCheckError(cmd);
        }
        #endregion

        #region 参数指令

        #region 设置温度值的单位
        /// <summary>
        /// 设置温度控制仪的温度单位，固定使用摄氏度。
        /// </summary>
        /// <param name="unit">温度的单位</param>
        /// <returns>设置结果</returns>
        public iResponse SetTemperatureUnit(Unit unit)
        {
            // Sends nothing to the device: the unit argument is ignored and a fixed response is
            // returned, matching the summary's fixed use of Celsius.
            return new iResponse(null, true, iErrorCode.Fault0000);
        }
        #endregion

        #region 获取温度控制范围
        /// <summary>
        /// Returns a fixed -30 to 100 °C without asking the device; because the method is virtual,
        /// a derived device can report its own limits.
        /// </summary>
        public virtual iResponse<TemperatureRange> GetRatedControlRange()
        {
            return new iResponse<TemperatureRange>(null, new TemperatureRange(-30, 100, TemperatureUnit.C));
        }
        #endregion

        #endregion

        #region 获得温度稳定持续时间
        /// <summary>
        /// 获得温度稳定持续时间
        /// </summary>
        /// <returns>温度稳定持续时间</returns>
        public iResponse<double> GetStabilityTime()
        {
            // GetControllingTemperatureSettings converts this reading to an int, so the dwell
            // value is rounded there.
            string cmd = "SOURce:TEMPerature:DWELlminutes?";

            return InnerGetDouble(cmd);
        }
        #endregion

        #region 设置温度稳定持续时间
        /// <summary>
        /// 设置温度稳定持续时间
        /// </summary>
        /// <param name="time">温度稳定持续时间</param>
        /// <returns>设置成功或者失败</returns>
        public iResponse SetStabilityTime(double time)
        {
            // Formatted with the invariant culture; e.g. 1.5 goes out as
            // "SOURce:TEMPerature:DWELlminutes 1.5".
            string cmd = @"SOURce:TEMPerature:DWELlminutes " + String.Format(CultureInfo.InvariantCulture, "{0}", time);

            return OnExecuteCheckError(cmd);
        }
        #endregion

        #region 设置温度控制范围

        public iResponse SetTemperatureRange(double down, double up)
        {
            // Both limits go in one command as lower,upper, the order GetSetTemperatureRange reads
            // them back; e.g. (-20, 80) sends "SOURce:TEMPerature:RANGe -20,80". The limits are
            // not compared here.
            string cmd = @"SOURce:TEMPerature:RANGe " + String.Format(CultureInfo.InvariantCulture, "{0},{1}", down, up);

            return OnExecuteCheckError(cmd);
        }
        #endregion

        #region 读取温度值小数位数
        /// <summary>
        /// 读取温度值小数位数
        /// </summary>
        /// <returns>读取的温度值小数位数操作成功与否</returns>
        public iResponse<int> GetCurrentTemperatureDisplayDecimals()
        {
            string cmd = @"SOURce:TEMPerature:Resolution?";

            return OnExecute(delegate(string[] returnValue, out int decimals)
            {
                // decimals starts at 2, so a null or empty reply returns false with 2. A
                // non-numeric reply makes TryParse set it to 0 and return false.
                decimals = 2;
                if (returnValue != null && returnValue[0].Length > 0)
                {
                    return Int32.TryParse(returnValue[0], out decimals);
                }

                return false;
            }, String.Format(cmd, new object[] { }));
        }
        #endregion
        #endregion

        #region 控温参数读取/设置

        #region 读取控温参数
        /// <summary>
        /// 读取控温参数
        /// </summary>
        /// <returns></returns>
        public iResponse<ControllingTemperatureSettings> GetControllingTemperatureSettings()
        {
            // Each of the three reads is independent: a failed one leaves that setting at its
            // default while the others are still filled, and the response is built the same way
            // whatever the reads returned.
            var settings = new ControllingTemperatureSettings();
            settings.Unit = TemperatureUnit.C;

            iResponse<double> response = this.GetStability();
            if (response.IsCorrect)
                settings.Stability = new Temperature(response.Result, settings.Unit);

            iResponse<double> response2 = this.GetStabilityTime();
            if (response2.IsCorrect)
                settings.StabilityDurationTime = Convert.ToInt32(response2.Result);

            TemperatureRange range;
            // Result is tested rather than IsCorrect because the out overload reports a parse
            // failure only in Result.
            if (this.GetSetTemperatureRange(out range).Result)
                settings.SetPointRange = range;

            return new iResponse<ControllingTemperatureSettings>(null, settings);
        }
        #endregion

        public iResponse SetControllingTemperatureSettings(ControllingTemperatureSettings settings)
        {
            // Accumulates the three set results; the returned response reports success only
            // when all three succeeded.
            bool result = true;

            // The stability is converted to Celsius first, because SetStability sends a bare
            // number.
            var t = settings.Stability;
            t=t.ToUnit(TemperatureUnit.C);
            // The commands are sent in the order stability, dwell time, then range, and all three
            // are sent even after a failure, since &= evaluates its right side every time.
            result &= this.SetStability(t.Value).IsCorrect;
            result &= this.SetStabilityTime(settings.StabilityDurationTime).IsCorrect;
            result &= this.SetTemperatureRange(settings.SetPointRange.LowerValue, settings.SetPointRange.UpperValue).IsCorrect;

            var results = new List<iResult>();
            // One built iResult stands for all three commands and carries the combined flag; the
            // error code is Fault3002 when any of them failed.
            results.Add(new iResult(CommInstance, null, Policy, null, result));

            return new iResponse(results, result ? iErrorCode.Empty : iErrorCode.Fault3002);
        }
        #endregion

        #region 帮助指令

        #region 询问指定命令是否可执行
        /// <summary>
        /// 询问指定命令是否可执行
        /// </summary>
        /// <param name="commandRegx">指定命令参数</param>
        /// <returns>指定命令是否可执行</returns>
        public iResponse<bool> IsSupportedCommand(string commandRegx)
        {
            // The pattern is substituted into the template; e.g. "SOUR*" sends "*HELP? SOUR*".
            string cmd = @"*HELP? {0}";

            return OnExecute(delegate(string[] returnValue, out bool result)
            {
                result = false;
                if (string.IsNullOrEmpty(returnValue[0]))
                    return false;

                // The reply is searched for TOTAL: in any letter case, and the single character
                // right after it decides; e.g. "Total:3" gives true and "Total:0" gives false.
                // Because the delegate returns result, a zero count comes back the same way as an
                // unparsable reply.
                int index = returnValue[0].ToUpper().IndexOf("TOTAL:");
                if (index < 0)
                    return false;

                // A length of at least index + 7 guarantees that the character at index + 6, just
                // past the six characters of "TOTAL:", exists.
                if (returnValue[0].Length < index + 7)
                    return false;

                result = returnValue[0][index + 6] != '0';
                return result;
            }, String.Format(cmd, commandRegx));
        }

        #endregion

        #endregion

        /// <summary>
        /// Expects a colon-separated reply with at least four fields, with F and OVER in the second
        /// and third; e.g. "255:F:OVER:ECHO" sets IsSupportECHO. Any other reply, or a failed
        /// query, leaves IsSupportECHO as it was.
        /// </summary>
        public override void Initialize()
        {
            string cmd = @"255:R:OVER";
            var ret = InnerGetString(cmd);

            if (ret.IsCorrect)
            {
                string[] groups = ret.Result.Split(':');
                if (groups.Length > 3)
                {
                    if (groups[1] == "F" && groups[2] == "OVER")
                    {
                        if (groups[3].Contains("ECHO"))
                        {
                            this.IsSupportECHO = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Identifies the device by its version reply: true only when the query succeeds and the
        /// text contains TCB in any letter case, e.g. "tcb-2.1".
        /// </summary>
        public override bool IsExist()
        {
            var ret = GetVersion();
            if (ret.IsCorrect)
            {
                if (isTCB(ret.Result)) return true;
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Caches the model in Name, replacing the default set in ConstructDefaultInfo; on failure
        /// Name is kept and an empty string is returned.
        /// </summary>
        public override string GetName()
        {
            var ret = GetDevType();
            if (ret.IsCorrect)
            {
                Name = ret.Result;
                return ret.Result;
            }
            else return String.Empty;
        }

        /// <summary>
        /// Caches the serial number in SN the same way; on failure SN is kept and an empty string
        /// is returned.
        /// </summary>
        public override string GetSN()
        {
            var ret = GetSerialNumber();
            if (ret.IsCorrect)
            {
                SN = ret.Result;
                return ret.Result;
            }
            else return String.Empty;
        }

        /// <summary>
        /// 比较版本信息中是否包含TCB
        /// </summary>
        private bool isTCB(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("TCB")) return true;
            else return false;
        }

        #region Inner Methods

        /// <summary>
        /// Hands the commands straight to the base OnExecute with the default policy and returns
        /// the reply string without parsing.
        /// </summary>
        iResponse<string> InnerGetString(params string[] cmd)
        {
            return this.OnExecute(cmd);
        }

        iResponse<int> InnerGetInt32(params string[] cmd)
        {
            return OnExecute(delegate(string[] returnValue, out int result)
            {
                if (returnValue[0].Length > 0)
                {
                    result = Convert.ToInt32(returnValue[0]);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            }, new iPolicy(5000, 100, 1, this.Policy.Eof), cmd);

        }

        /// <summary>
        /// Passes the first reply line to DataConverter.ICStringToDouble, unlike
        /// GetSetTemperatureRange, which uses Double.TryParse; an empty line returns false with 0.
        /// </summary>
        iResponse<double> InnerGetDouble(params string[] cmd)
        {
            return OnExecute(delegate(string[] returnValue, out double result)
            {
                if (returnValue[0].Length > 0)
                {
                    DataConverter.ICStringToDouble(returnValue[0], out result);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            }, new iPolicy(5000, 100, 1, this.Policy.Eof), cmd);
        }

        /// <summary>
        /// Uses the default policy, unlike InnerGetDouble, and labels the number as Celsius; an
        /// empty reply gives a default Temperature and false.
        /// </summary>
        iResponse<Temperature> InnerGetTemperature(string cmd)
        {

            return OnExecute(delegate(string[] returnValue, out Temperature range)
            {
                if (returnValue[0].Length > 0)
                {
                    double val;
                    DataConverter.ICStringToDouble(returnValue[0], out val);
                    range = new Temperature(val, TemperatureUnit.C);
                    return true;
                }
                else
                {
                    range = new Temperature();
                    return false;
                }
            }, cmd);
        }

        iResponse<bool> InnerGetBoolean(params string[] cmd)
        {
            return OnExecute(delegate(string[] returnValue, out bool result)
            {
                if (returnValue[0].Length > 0)
                {
                    // Only the exact text "1" reads as true; "0", "ON" or " 1" read as false yet
                    // still count as parsed.
                    result = returnValue[0].Equals("1");
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            }, new iPolicy(5000, 100, 1, this.Policy.Eof), cmd);
        }

        /// <summary>
        /// Sends the commands and succeeds only when the first reply line equals p exactly, with no
        /// trimming or case folding.
        /// </summary>
        iResponse InnerSetParameter(string p, params string[] cmd)
        {
            AnalyseReturnValueHandler_Check<string> functor = delegate(string[] returnValue, string parameter)
            {
                if (returnValue[0] == parameter) return true;
                else return false;
            };

            return base.OnExecute<string>(functor, p, cmd);
        }
        #endregion
    }
}
