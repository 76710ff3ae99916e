/*
 * Drives an MBW473 through text queries to read temperature, relative humidity and dew point.
 * Every constructor passes its connection details to SCPIBaseDevice and then applies the same
 * defaults, including a carriage-return command terminator and the retry settings the reading
 * methods use. Each reading sends one query, lets the base class check the reply, parses it as an
 * invariant-culture number and repeats on failure. IsExist reuses the temperature reading as a
 * presence check.
 */
using System;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;
using System.Threading;
using System.IO.Ports;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.MBW473
{
    [Serializable]
    public class MBW473 : SCPIBaseDevice
    {
        #region 构造函数
        public MBW473(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public MBW473(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public MBW473(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Uses the same 9600 baud, 8 data bits, one stop bit, no parity settings that
        /// ConstructDefaultInfo registers as the device default.
        /// </summary>
        public MBW473(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public MBW473(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public MBW473(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs after the base constructor, so these values override whatever the base set.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            base.Name = "MBW473";
            base.SN = string.Empty;
            base.Tag = new object();
            base.Policy = new iPolicy();
            // Each command sent is terminated with a carriage return.
            base.CmdPostfixs = new char[] { '\r' };
            // Zero retries means each reading makes exactly one attempt.
            base.RetryCount = 0;
            // Passed to Thread.Sleep, so this is a 300 ms pause between attempts.
            base.RetryTimeSpan = 300;
        }
        #endregion

        #region 常用属性
        public iResponse<Temperature> GetCurTemp()
        {
            // Collects the result of every attempt, failed ones included, so the response carries
            // the full exchange history.
            List<iResult> results = new List<iResult>();

            string ans = string.Empty;
            iErrorCode failMsg = new iErrorCode();
            int times = 0;
            while (true)
            {
                iResult result = base.Execute("Tx?");///读取当前点温度
                results.Add(result);
                // A reply that passes this check but does not parse as a number is treated as a
                // failed attempt and retried.
                if (base.AnalyseResult(out ans, out failMsg, result))
                {
                    double temp = 0;
                    // The invariant culture makes a reply such as "23.5" parse the same on any
                    // machine locale.
                    if (double.TryParse(ans, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out temp))
                        return new iResponse<Temperature>(results, new Temperature(temp, TemperatureUnit.C));
                }

                times++;
                // An attempt is made for times 0 through RetryCount. With RetryCount 2, that is
                // three attempts with two sleeps, and there is no sleep after the last one.
                if (times > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            // The error from the last attempt's check is returned alongside Temperature.Empty.
            return new iResponse<Temperature>(results, failMsg, Temperature.Empty);
        }

        public iResponse<Humidity> GetCurHumi()
        {
            List<iResult> results = new List<iResult>();

            string ans = string.Empty;
            iErrorCode failMsg = new iErrorCode();
            int times = 0;
            while (true)
            {
                iResult result = base.Execute("RH?");///读取当前湿度
                results.Add(result);
                if (base.AnalyseResult(out ans, out failMsg, result))
                {
                    double humi = 0;
                    // Relative humidity follows the same attempt, parse and retry path as the
                    // temperature reading.
                    if (double.TryParse(ans, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out humi))
                        return new iResponse<Humidity>(results, new Humidity(humi, HumidityUnit.RH));
                }

                times++;
                if (times > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Humidity>(results, failMsg, Humidity.Empty);
        }

        public iResponse<Temperature> GetCurDew()
        {
            List<iResult> results = new List<iResult>();

            string ans = string.Empty;
            iErrorCode failMsg = new iErrorCode();
            int times = 0;
            while (true)
            {
                iResult result = base.Execute("DP?");///读取当前露点
                results.Add(result);
                if (base.AnalyseResult(out ans, out failMsg, result))
                {
                    double temp = 0;
                    // Dew point is returned as a Celsius temperature, not as a separate quantity
                    // type.
                    if (double.TryParse(ans, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out temp))
                        return new iResponse<Temperature>(results, new Temperature(temp, TemperatureUnit.C));
                }

                times++;
                if (times > RetryCount) break;
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<Temperature>(results, failMsg, Temperature.Empty);
        }
        #endregion

        #region 基类函数重写
        public override bool IsExist()
        {
            // Needs a reply that parses as a number within the retry budget, so a device that
            // answers but returns malformed text counts as absent.
            return GetCurTemp().IsCorrect;
        }
        #endregion
    }
}
