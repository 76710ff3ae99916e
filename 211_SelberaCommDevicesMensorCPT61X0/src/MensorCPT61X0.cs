/*
 * Reads pressure, pressure unit, range limits and identity fields from a pressure device by
 * sending short text queries through the inherited Execute and parsing each reply. Each query
 * method runs the same retry loop. It sends the query, appends the exchange to its own
 * protocolinfos log and tries to parse the reply. On failure it sleeps RetryTimeSpan and repeats
 * until the attempt count exceeds RetryCount, then returns the last error. GetPressure and
 * GetPressureRange call GetPressureUnit first, so their logs also hold the unit exchanges. Every
 * constructor ends in ConstructDefaultInfo, and the iDevice overrides reuse the identity queries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;


namespace Selbera.Comm.Devices.MensorCPT61X0
{
    /// <summary>
    /// Device wrapper built on SCPIBaseDevice; it adds no fields, and all settings it uses are
    /// inherited properties set in ConstructDefaultInfo.
    /// </summary>
    [Serializable]
    public class MensorCPT61X0:SCPIBaseDevice
    {
        /// <summary>
        /// Network constructor; isConnectionOriented is handed unchanged to the base class.
        /// </summary>
        public MensorCPT61X0(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public MensorCPT61X0(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor with explicit line settings; ConstructDefaultInfo still installs its
        /// own default comm settings afterwards.
        /// </summary>
        public MensorCPT61X0(string serialPortName, int baudrate, int databits,
            StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial constructor taking only the port name; it passes 9600 baud, 8 data bits, one stop
        /// bit and no parity, the same defaults ConstructDefaultInfo sets.
        /// </summary>
        public MensorCPT61X0(string serialPortName)
            : base(serialPortName,new DefaultDeviceCommSettings(
                false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public MensorCPT61X0(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public MensorCPT61X0(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs after the base constructor in every overload, so the values here replace whatever
        /// the base set for these properties.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "Mensor CPT61X0";
            this.SN = string.Empty;
            this.Tag = new Object();
            this.Policy = new Selbera.Comm.Commander.iPolicy();
            // Commands are terminated with carriage return plus line feed, and every parser below
            // strips "\r\n" from the reply text before splitting it.
            this.CmdPostfixs = new char[] { '\r', '\n' };
            // With RetryCount 0 each query loop runs exactly once: i becomes 1, 1 > 0 breaks, and
            // Thread.Sleep is never reached.
            this.RetryCount = 0;
            // Passed to Thread.Sleep, so it is 300 milliseconds between attempts once RetryCount
            // is raised above zero.
            this.RetryTimeSpan = 300;
        }

        /// <summary>
        /// 获取压力
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure()
        {
            List<iResult> protocolinfos = new List<iResult>();
            string strAnalyseResult = string.Empty;
            iErrorCode ec = new iErrorCode();
            int i = 0;
            while (true)
            {
                // The unit is queried again on every pressure attempt, and GetPressureUnit retries
                // on its own. With RetryCount 1, the worst case is two outer attempts × (two unit
                // exchanges + one pressure exchange) = six exchanges, all kept in the log.
                iResponse<Unit> resPressureUnit = this.GetPressureUnit();
                protocolinfos.AddRange(resPressureUnit.Content);
                if (resPressureUnit.IsCorrect == false)
                {
                    // A unit failure overwrites the unit call's own error with Fault2003 and skips
                    // the pressure query for this attempt.
                    ec = iErrorCode.Fault2003;
                }
                else
                {
                    iResult _result = this.Execute(@"#*?");
                    protocolinfos.Add(_result);
                    // ec takes whatever error AnalyseResult reports. Parsing only happens when it
                    // returns true.
                    if (this.AnalyseResult(out strAnalyseResult, out ec, _result))
                    {
                        string raw = strAnalyseResult.Replace("\r\n", string.Empty);
                        // Matches one non-space character, optional whitespace, then a number with
                        // an optional minus sign, optional integer digits, an optional point and
                        // at least one digit. With "R 1.2E3", group 1 is "1.2", because there is
                        // no end anchor and the exponent is ignored. "X -.5" gives "-.5".
                        Regex pattern = new Regex(@"^\S\s*(-?\d*\.?\d+)");
                        Match m = pattern.Match(raw);
                        if (m.Success == false)
                            ec = iErrorCode.Fault2001;

                        if (m.Success)
                        {
                            string strPressure = m.Groups[1].Value;
                            if (string.IsNullOrEmpty(strPressure) == false)
                            {
                                double pressureVal = double.NaN;
                                // A string the regex accepted can still fail this conversion,
                                // which is reported as Fault2003 rather than Fault2001.
                                if (DataConverter.ICStringToDouble(strPressure, out pressureVal) == false)
                                    ec = iErrorCode.Fault2003;
                                else
                                    return new iResponse<Pressure>(
                                        protocolinfos,
                                        new Pressure(pressureVal, resPressureUnit.Result));
                            }
                        }
                    }
                }

                // i counts finished attempts, so the loop makes RetryCount + 1 attempts at most.
                i++;
                if (i > this.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }

            // ec keeps the error from the last attempt only; if the regex did not match, it is
            // Fault2001.
            return new iResponse<Pressure>(protocolinfos,
                ec, default(Pressure)
                );
        }

        /// <summary>
        /// 获取压力单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetPressureUnit()
        {
            List<iResult> protocolinfos = new List<iResult>();
            string strAnalyseResult = string.Empty;
            iErrorCode ec = new iErrorCode();
            int i = 0;
            while (true)
            {
                // The reply is split on single spaces and the third field is read as a unit code.
                // For example, "A B 22" gives trips[2] = "22", which maps to kPa. Two spaces in a
                // row produce an empty field, which shifts the code out of index 2.
                iResult _result = this.Execute(@"#*U?");
                protocolinfos.Add(_result);
                if (this.AnalyseResult(out strAnalyseResult, out ec, _result))
                {
                    string raw = strAnalyseResult.Replace("\r\n", string.Empty);
                    string[] trips = raw.Split(' ');
                    if (trips.Length < 3)
                        ec = iErrorCode.Fault2001;
                    else
                    {
                        // Only the codes 22, 23 and 36 are recognised. Any other code gives
                        // Fault2003 and a retry, while a reply with fewer than three fields gives
                        // Fault2001.
                        switch (trips[2].Trim())
                        {
                            case "22":
                                return new iResponse<Unit>(
                                    protocolinfos, PressureUnit.kPa);
                            case "23":
                                return new iResponse<Unit>(
                                    protocolinfos, PressureUnit.Pa);
                            case "36":
                                return new iResponse<Unit>(
                                    protocolinfos, PressureUnit.MPa);
                            default:
                                ec = iErrorCode.Fault2003;
                                break;
                        }
                    }
                }
                i++;
                if (i > this.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            // On failure the result is PressureUnit.unknown with the error from the last attempt.
            return new iResponse<Unit>(
                protocolinfos, ec, PressureUnit.unknown
                );
        }

        /// <summary>
        /// 获取设备SN
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceSN()
        {
            List<iResult> protocolinfos = new List<iResult>();
            string strAnalyseResult = string.Empty;
            iErrorCode ec = new iErrorCode();
            int i = 0;
            while (true)
            {
                // The serial number is the third comma-separated field of the "#*ID?" reply. For
                // example, "a,b,c,d" yields "c", trimmed of surrounding spaces.
                iResult _result = this.Execute(@"#*ID?");
                protocolinfos.Add(_result);
                if (this.AnalyseResult(out strAnalyseResult, out ec, _result))
                {
                    string raw = strAnalyseResult.Replace("\r\n", string.Empty);
                    string[] trips = raw.Split(',');
                    if (trips.Length > 2)
                    {
                        string SN = trips[2].Trim();
                        return new iResponse<string>(
                            protocolinfos, SN
                            );
                    }
                    else
                        ec = iErrorCode.Fault2001;
                }
                i++;
                if (i > this.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(
                protocolinfos, ec, string.Empty
                );
        }

        /// <summary>
        /// 获取设备型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDeviceType()
        {
            List<iResult> protocolinfos = new List<iResult>();
            string strAnalyseResult = string.Empty;
            iErrorCode ec = new iErrorCode();
            int i = 0;
            while (true)
            {
                // The same "#*ID?" query as GetDeviceSN, but the second field is returned. More
                // than two fields are still required, so a two-field reply fails with Fault2001
                // even though index 1 exists.
                iResult _result = this.Execute(@"#*ID?");
                protocolinfos.Add(_result);
                if (this.AnalyseResult(out strAnalyseResult, out ec, _result))
                {
                    string raw = strAnalyseResult.Replace("\r\n", string.Empty);
                    string[] trips = raw.Split(',');
                    if (trips.Length > 2)
                    {
                        string strType = trips[1].Trim();
                        return new iResponse<string>(
                            protocolinfos, strType
                            );
                    }
                    else
                        ec = iErrorCode.Fault2001;
                }
                i++;
                if (i > this.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<string>(
                protocolinfos, ec, string.Empty
                );
        }

        /// <summary>
        /// 获取压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange()
        {
            List<iResult> protocolinfos = new List<iResult>();
            // Has no retry loop of its own. The unit, upper and lower queries each retry
            // independently in that order, and the first failure returns immediately with that
            // sub-call's error code and the exchanges gathered so far.
            iResponse<Unit> resPressureUnit = this.GetPressureUnit();
            protocolinfos.AddRange(resPressureUnit.Content);
            if (resPressureUnit.IsCorrect == false)
                return new iResponse<PressureRange>(protocolinfos, resPressureUnit.ErrorCode);

            iResponse<double> resUpper = this.GetRangeUpperLimit();
            protocolinfos.AddRange(resUpper.Content);
            if (resUpper.IsCorrect == false)
                return new iResponse<PressureRange>(protocolinfos, resUpper.ErrorCode);

            iResponse<double> resLower = this.GetRangeLowerLimit();
            protocolinfos.AddRange(resLower.Content);
            if (resLower.IsCorrect == false)
                return new iResponse<PressureRange>(protocolinfos, resLower.ErrorCode);


            // The PressureRange constructor receives the lower limit first, then the upper limit,
            // then the unit.
            return new iResponse<PressureRange>(protocolinfos,
                new PressureRange(resLower.Result, resUpper.Result, resPressureUnit.Result)
                );
        }

        /// <summary>
        /// 读取量程上线
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetRangeUpperLimit()
        {
            List<iResult> protocolinfos = new List<iResult>();
            string strAnalyseResult = string.Empty;
            iErrorCode ec = new iErrorCode();
            int i = 0;
            while (true)
            {
                // The upper limit is the third space-separated field of the "#*R+?" reply. For
                // example, a third field of "100.0" returns 100.0.
                iResult _result = this.Execute(@"#*R+?");
                protocolinfos.Add(_result);
                if (this.AnalyseResult(out strAnalyseResult, out ec, _result))
                {
                    string raw = strAnalyseResult.Replace("\r\n", string.Empty);
                    string[] trips = raw.Split(' ');
                    if (trips.Length < 3)
                        ec = iErrorCode.Fault2001;
                    else
                    {
                        double upper = double.NaN;
                        // double.TryParse here uses the invariant culture, so the decimal separator
                        // does not depend on the machine's locale settings.
                        if (double.TryParse(trips[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out upper))
                        {
                            return new iResponse<double>(protocolinfos, upper);
                        }
                        else
                            ec = iErrorCode.Fault2003;
                    }
                }
                i++;
                if (i > this.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<double>(
                protocolinfos, ec, double.NaN
                );
        }

        /// <summary>
        /// 读取量程下线
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetRangeLowerLimit()
        {
            List<iResult> protocolinfos = new List<iResult>();
            string strAnalyseResult = string.Empty;
            iErrorCode ec = new iErrorCode();
            int i = 0;
            while (true)
            {
                // Sends "#*R-?", and like the upper limit it returns NaN together with the last
                // error when every attempt fails.
                iResult _result = this.Execute(@"#*R-?");
                protocolinfos.Add(_result);
                if (this.AnalyseResult(out strAnalyseResult, out ec, _result))
                {
                    string raw = strAnalyseResult.Replace("\r\n", string.Empty);
                    string[] trips = raw.Split(' ');
                    if (trips.Length < 3)
                        ec = iErrorCode.Fault2001;
                    else
                    {
                        double lower = double.NaN;
                        // Parsed the same way as the upper limit, from the third space-separated
                        // field, with the invariant culture.
                        if (double.TryParse(trips[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lower))
                        {
                            return new iResponse<double>(protocolinfos, lower);
                        }
                        else
                            ec = iErrorCode.Fault2003;
                    }
                }
                i++;
                if (i > this.RetryCount)
                {
                    break;
                }
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<double>(
                protocolinfos, ec, double.NaN
                );
        }

        #region iDevice接口
        /// <summary>
        /// Presence is probed through GetDeviceType. Any failed or unparsable identity reply, after
        /// all retries, yields false.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> resTyp = GetDeviceType();
            if (resTyp.IsCorrect)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the stored Name without contacting the device.
        /// </summary>
        public override string GetName()
        {
            return this.Name;
        }

        /// <summary>
        /// Queries the device on every call and returns an empty string on failure. The SN property
        /// cleared in ConstructDefaultInfo is not updated here.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> resSN = this.GetDeviceSN();
            if (resSN.IsCorrect)
            {
                return resSN.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// 实现当前对象的字符串表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Matches GetName, so the display text follows any later change to Name.
            return this.Name;
        }

        #endregion
    }
}
