/*
 * Drives a temperature device that speaks a line-based text command protocol, over IP or a serial
 * port, on top of SCPIBaseDevice. Every constructor ends with ConstructDefaultInfo, which stores
 * the default serial settings (9600 baud, 8 data bits, one stop bit, no parity), the name, the
 * policy and the command terminator. Each command method runs the same loop: it executes a command
 * string, keeps every attempt's result, checks it with AnalyseResult, and either returns on a
 * usable reply or sleeps RetryTimeSpan and tries again. IsExist probes the device through a
 * current-temperature read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.IO.Ports;
using System.Threading;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Domain.Thermology;


namespace Selbera.Comm.Devices.BelnoRio
{
    public class BelnoRio : SCPIBaseDevice
    {
        #region 构造
        public BelnoRio(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { ConstructDefaultInfo(); }
        public BelnoRio(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { ConstructDefaultInfo(); }
        public BelnoRio(string serialPortName, int baudrate,
            int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { ConstructDefaultInfo(); }
        /// <summary>
        /// The settings passed to the base here are the same ones ConstructDefaultInfo then stores
        /// as the defaults.
        /// </summary>
        public BelnoRio(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        { ConstructDefaultInfo(); }
        public BelnoRio(CommSettings settings)
            : base(settings)
        { ConstructDefaultInfo(); }
        public BelnoRio(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                    false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "BelnoRio";
            SN = String.Empty;
            Tag = new object();
            Policy = new iPolicy(2000, 500, 3);
            // Each command sent is terminated with carriage return and line feed.
            CmdPostfixs = new char[] { '\r', '\n' };
        }
        #endregion

        public string GetVersion()
        {
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int retries = 0;

            // The loop makes RetryCount + 1 attempts in all, with a sleep between attempts but
            // none after the last. For example, with RetryCount 3 the loop breaks once retries
            // reaches 4.
            while (true)
            {
                iResult result = this.Execute("*VER?");
                results.Add(result);

                // An attempt succeeds only when AnalyseResult returns true and the reply is
                // non-empty.
                if (AnalyseResult(out response, out errorCode, result))
                    if (!string.IsNullOrEmpty(response))
                        return response;

                retries++;
                if (retries > this.RetryCount) break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            // When every attempt fails, the method returns an empty string, the same value as an
            // empty reply, so callers cannot tell the two apart.
            return String.Empty;
        }

        public iResponse<Temperature> GetCurrentTemperature()
        {
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int retries = 0;

            while (true)
            {
                iResult result = this.Execute("FETC? (@tc)");
                results.Add(result);

                if (AnalyseResult(out response, out errorCode, result))
                    if (!string.IsNullOrEmpty(response))
                    {
                        // The reply is split on '=' and only the second piece is parsed. For
                        // example, a reply "TC=25.3" yields 25.3, read as Celsius. Any pieces
                        // after the second are ignored.
                        string[] strs = response.Split(new char[] { '=' });
                        double t;
                        // A reply with no '=' or an unparsable number counts as a failed attempt
                        // and goes on to a retry. Parsing uses the invariant culture, so '.' is
                        // the decimal separator and ',' is accepted as a thousands separator.
                        if (strs.Length > 1 && double.TryParse(strs[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out t))
                        {
                            Temperature temperature = new Temperature(t, TemperatureUnit.C);
                            return new iResponse<Temperature>(results, temperature);
                        }
                    }

                retries++;
                if (retries > this.RetryCount) break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            // On failure, the response carries every attempt's result with a new iErrorCode, not
            // the errorCode filled in by AnalyseResult.
            return new iResponse<Temperature>(results, new iErrorCode());
        }

        public iResponse<Temperature> GetTargetTemperature()
        {
            List<iResult> results = new List<iResult>();
            string response = string.Empty;
            iErrorCode errorCode = new iErrorCode();
            int retries = 0;

            while (true)
            {
                // Same flow as GetCurrentTemperature, but it queries the ts channel instead of tc.
                iResult result = this.Execute("FETC? (@ts)");
                results.Add(result);

                if (AnalyseResult(out response, out errorCode, result))
                    if (!string.IsNullOrEmpty(response))
                    {
                        string[] strs = response.Split(new char[] { '=' });
                        double t;
                        if (strs.Length > 1 && double.TryParse(strs[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out t))
                        {
                            Temperature temperature = new Temperature(t, TemperatureUnit.C);
                            return new iResponse<Temperature>(results, temperature);
                        }
                    }

                retries++;
                if (retries > this.RetryCount) break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Temperature>(results, new iErrorCode());
        }

        public iResponse SetTargetTemperature(Temperature t)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string response = string.Empty;
            int retries = 0;

            while (true)
            {
                // t.Value is sent as it is, with no unit conversion, so a Temperature in another
                // unit is passed through unchanged. The value is formatted with the invariant
                // culture.
                string cmd = string.Format(CultureInfo.InvariantCulture, "TARGET:TC={0}", t.Value);
                iResult result = this.Execute(cmd);
                results.Add(result);

                // Any non-empty reply counts as success, and its content is not checked.
                if (AnalyseResult(out response, out errorCode, result))
                    if (!string.IsNullOrEmpty(response))
                        return new iResponse(results);

                retries++;
                if (retries > this.RetryCount) break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            // Unlike the temperature reads, failure here returns the errorCode from the last
            // AnalyseResult call.
            return new iResponse(results, errorCode);
        }

        public iResponse Reset()
        {
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string response = string.Empty;
            int retries = 0;

            while (true)
            {
                // Reset uses the same success rule as SetTargetTemperature, so it succeeds only if
                // the device sends a non-empty reply to *RST.
                iResult result = this.Execute("*RST");
                results.Add(result);

                if (AnalyseResult(out response, out errorCode, result))
                    if (!string.IsNullOrEmpty(response))
                        return new iResponse(results);

                retries++;
                if (retries > this.RetryCount) break;
                Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse(results, errorCode);
        }

        public override bool IsExist()
        {
            // True only if a current temperature was read and parsed within the retry loop. A
            // device that does not respond makes this call wait through every retry sleep before
            // it returns false.
            return GetCurrentTemperature().IsCorrect;
        }
    }
}
