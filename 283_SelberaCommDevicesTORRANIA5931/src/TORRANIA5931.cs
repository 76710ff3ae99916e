namespace Selbera.Comm.Devices.TORRANIA5931
{
    using System;
    using System.Collections.Generic;
    using Selbera.Comm.Commander;
    using Selbera.Comm.Core;
    using Selbera.Domain.Thermology;

    /// <summary>
    /// 当前温湿度查询信息
    /// </summary>
    public class DeviceCurrentInfo
    {
        /// <summary>
        /// 露点温度
        /// </summary>
        public Temperature DewPointTemperature { get; set; }

        /// <summary>
        /// 当前温度
        /// </summary>
        public Temperature CurrentTemperature { get; set; }

        /// <summary>
        /// 相对湿度
        /// </summary>
        public Humidity RelativeHumidity { get; set; }
    }

    /// <summary>
    /// Device: Meteorological,TORRANIA5931,Minitem
    /// </summary>
    [Serializable]
    public class TORRANIA5931 : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TORRANIA5931"/> class.
        /// </summary>
        /// <param name="ipAddress">IP Address</param>
        /// <param name="port">Port</param>
        /// <param name="isConnectionOriented">是否为Tcp连接</param>
        public TORRANIA5931(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TORRANIA5931"/> class.
        /// </summary>
        /// <param name="ipAddress">IP Address-(Default isConnectionOriented)</param>
        /// <param name="port">Port</param>
        public TORRANIA5931(System.Net.IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TORRANIA5931"/> class.
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public TORRANIA5931(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TORRANIA5931"/> class.
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        public TORRANIA5931(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TORRANIA5931"/> class.
        /// </summary>
        /// <param name="settings">通讯方式设置</param>
        public TORRANIA5931(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TORRANIA5931"/> class.
        /// </summary>
        /// <param name="commInstance">通讯实例 ICommClient</param>
        public TORRANIA5931(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Constructs the default info.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Every constructor calls this, so these defaults (9600 baud, 8 data bits, one stop
            // bit, no parity) are applied whichever transport is chosen.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));
            this.Name = "TORRANIA5931";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new Selbera.Comm.Commander.iPolicy();
            // Commands and replies are framed with CR LF.
            this.CmdPostfixs = new[] { '\r', '\n' };

            // Retry count 0 means reply checking is disabled for the temperature and humidity
            // query, so GetCurData makes a single attempt.
            this.RetryCount = 0;//查询温湿度参数 暂时不开回复检查
            this.RetryTimeSpan = 300;
        }

        /// <summary>
        /// Gets the current data.
        /// </summary>
        /// <returns>设备实时参数</returns>
        public iResponse<DeviceCurrentInfo> GetCurData()
        {
            string message = string.Empty;
            iErrorCode code = new iErrorCode();
            List<iResult> results = new List<iResult>();
            var retryFlag = 0;

            while (true)
            {
                var result = this.Execute("001_GetCurData_END");
                // Results from every attempt, including failed ones, are kept so the caller can
                // inspect the whole exchange.
                results.Add(result);
                if (this.AnalyseResult(out message, out code, result))
                {
                    // A successful analysis with an empty message is treated as a failed attempt.
                    if (!string.IsNullOrEmpty(message))
                    {
                        string[] msgsArray = message.Split('_');//m=58.00_c=19.30_p=5070.99_h=53.51_a=0.25_n=1024.10_t=20.01_s=-1975014.61_d=9.60■
                        double temp1, temp2, temp3;
                        // The reply must split into at least 9 underscore-separated key=value fields, and
                        // the values of the d, t and h fields must parse as numbers; otherwise this
                        // attempt counts as failed and is retried.
                        if (msgsArray.Length >= 9 && TryParseField(msgsArray[8], out temp1) && TryParseField(msgsArray[6], out temp2) && TryParseField(msgsArray[3], out temp3))
                        {
                            DeviceCurrentInfo info = new DeviceCurrentInfo();
                            // The d field is taken as dew point and the t field as current temperature,
                            // both in degrees Celsius; the h field becomes relative humidity.
                            info.DewPointTemperature = new Temperature(temp1, TemperatureUnit.C);
                            info.CurrentTemperature = new Temperature(temp2, TemperatureUnit.C);
                            info.RelativeHumidity = new Humidity(temp3, HumidityUnit.RH);

                            return new iResponse<DeviceCurrentInfo>(results, info);
                        }
                    }
                }

                retryFlag++;
                // With RetryCount 0 the query is sent only once; RetryCount n allows n+1 attempts
                // in total.
                if (retryFlag > this.RetryCount)
                {
                    break;
                }

                // The pause comes only between attempts, never after the last one, so a failing
                // call blocks for about RetryCount × RetryTimeSpan ms plus the time spent on each
                // execution.
                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // On failure, the response still carries every attempt's result, together with a
            // default error code.
            return new iResponse<DeviceCurrentInfo>(results, new iErrorCode());
        }

        private static bool TryParseField(string field, out double value)
        {
            return double.TryParse(field.Substring(field.IndexOf('=') + 1), out value);
        }

        /// <summary>
        /// 设备是否存在
        /// </summary>
        /// <returns>[true:存在;false:不存在]</returns>
        public override bool IsExist()
        {
            // Presence means a complete, parseable reading. A device that answers with malformed
            // data is reported as absent, and this call is subject to the same retries and delays.
            return this.GetCurData().IsCorrect;
        }
    }
}
