/*
 * Drives a 6015T temperature device over whichever transport the chosen constructor hands to the
 * base class, and reads one temperature per request. Every constructor fills in default serial
 * settings, name and retry policy. GetTemperature sends a request under that policy and parses the
 * reply text into a Celsius-style Temperature. It wraps the outcome in an iResponse with the raw
 * result attached, and IsExist reuses it as a presence probe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.MI
{
    public class MI6015T : BaseDevice
    {
        #region VSCode 自动生成代码
        public MI6015T(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Runs after the base constructor, so Policy is set before any read uses it.
            this.ConstructDefaultInfo();
        }
        public MI6015T(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }
        public MI6015T(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
            this.ConstructDefaultInfo();
        }
        public MI6015T(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }
        public MI6015T(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            //--VSCode 构建默认设备方法，不含设备SN
            this.SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));

            // SN stays empty here; callers that need a serial number must set it themselves.
            this.Name = "6015T";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(3000, 500, 3);
        }
        #endregion

        /// <summary>
        /// 检查指定的设备是否存在（有响应：存在；无响应：不存在）。
        /// </summary>
        /// <returns>如果检查成功返回true，否则返回False。</returns>
        public override bool IsExist()
        {
            // A device that answers with text that cannot be parsed also counts as absent.
            return GetTemperature().IsCorrect;
        }

        /// <summary>
        /// 读取温度
        /// </summary>
        public iResponse<Temperature> GetTemperature()
        {
            // The request uses this.Policy from ConstructDefaultInfo.
            var result = base.ExecuteScalar(this.Policy);
            if (result.IsCorrect)
            {
                double temperatureValue;
                bool flag = this.DataParsing(result.GetResultString(), out temperatureValue);
                if (flag)
                {
                    Temperature temperature = new Temperature(temperatureValue, Unit.Parse(1001));
                    return new iResponse<Temperature>(new List<iResult>() { result }, temperature);
                }
                else
                {
                    // The transport succeeded but the text failed to parse, so the code differs
                    // from the no-response case below.
                    return new iResponse<Temperature>(new List<iResult>() { result }, iErrorCode.Fault2001);
                }
            }
            else
            {
                return new iResponse<Temperature>(new List<iResult>() { result }, iErrorCode.Fault2004);
            }
        }

        #region ===== Utilities =====
        /// <summary>
        /// 数据解析
        /// </summary>
        private bool DataParsing(string res, out double data)
        {
            // Any exception while parsing is swallowed and reported as a parse failure.
            try
            {
                if (!string.IsNullOrEmpty(res))
                {
                    res = res.Trim();
                    // The split is case-sensitive, and exactly three of these letters must appear;
                    // for example "xC25.3FyKz" gives "x", "25.3", "y", "z".
                    var arr = res.Split(new char[] { 'C', 'F', 'K' });
                    if (arr.Count() == 4)
                    {
                        // Only the piece between the first and second separator is parsed.
                        string valStr = arr[1]; double val;
                        if (iAnalyzer.ICStringToDouble(valStr, out val))
                        {
                            data = val;
                            return true;
                        }
                    }
                }
            }
            catch { }
            // Every failure path ends here, so data is NaN whenever the method returns false.
            data = double.NaN;
            return false;
        }
        #endregion
    }
}
