/*
 * Talks to a dew-point instrument through the SCPIBaseDevice base: it sends short text queries and
 * turns the replies into typed responses. Each constructor passes its connection arguments to the
 * base and then calls ConstructDefaultInfo, which sets the name, the default comm settings, the CR
 * LF command postfix and the retry settings. Every query method runs the same loop. It calls
 * Execute, records the raw iResult, lets AnalyseResult pull out the payload and error code, and
 * parses the payload where a typed value is needed. It then either returns a success or sleeps
 * RetryTimeSpan before the next attempt. IsExist checks for the device by reading its temperature.
 */
namespace Selbera.Comm.Devices.MBW373
{
    using System;
    using System.Net;
    using System.IO.Ports;
    using Selbera.Comm.Core;
    using Selbera.Comm.Commander;
    using Selbera.Comm.Common;
    using System.Collections.Generic;
    using Selbera.Domain.Thermology;

    /// <summary>
    /// MBW373露点仪
    /// </summary>
    [Serializable]
    public class MBW373 : SCPIBaseDevice
    {
        /// <summary>
        ///  初始化一个新的<see cref="Selbera.Comm.Devices.MBW373.MBW373"/>实例。
        /// <para>可以通过调用Open()函数打开连接</para>
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented">如果是面向连接的形式则为true，如果是面向无连接方式则为false</param>
        public MBW373(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor ends with this call, so every instance gets the same name, postfix
            // and retry defaults whichever connection form it uses, and these values are set after
            // the base constructor has run.
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化一个新的<see cref="Selbera.Comm.Devices.MBW373.MBW373"/>实例。
        /// <para>可以通过调用Open()函数打开连接</para>
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public MBW373(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化一个新的<see cref="Selbera.Comm.Devices.MBW373.MBW373"/>实例。
        /// <para>可以通过调用Open()函数打开连接</para>
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public MBW373(String serialPortName, Int32 baudrate, Int32 databits, System.IO.Ports.StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化一个新的<see cref="Selbera.Comm.Devices.MBW373.MBW373"/>实例。
        /// <para>可以通过调用Open()函数打开连接</para>
        /// </summary>
        /// <param name="serialPortName"></param>
        public MBW373(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, Parity.None))
        {
            // Passes the same 9600 baud, 8 data bits, one stop bit and no parity settings that
            // ConstructDefaultInfo registers, so a port name alone is enough to build a working
            // serial instance.
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化一个新的<see cref="Selbera.Comm.Devices.MBW373.MBW373"/>实例。
        /// <para>需要调用Open()函数进行打开连接</para>
        /// </summary>
        /// <param name="settings"></param>
        public MBW373(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化一个新的<see cref="Selbera.Comm.Devices.MBW373.MBW373"/>实例。
        /// <para>该构造方法，将使用传入commInstance以及该commInstance维护的连接。</para>
        /// <para>在调用Close()时候，不会关闭该连接。</para>
        /// </summary>
        /// <param name="commInstance"></param>
        public MBW373(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 构建一些默认信息。
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, one stop bit and no parity as this device's
            // default comm settings, matching the values the port-name constructor passes to the
            // base.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, Parity.None));
            this.Name = "MBW373";
            this.SN = String.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();
            // Stores carriage return and line feed as the command postfix characters for the base
            // to use with the query strings sent below.
            this.CmdPostfixs = new Char[] { '\r', '\n' };
            // With zero, each query loop below runs exactly once (index 0 <= 0) and never sleeps;
            // setting it to 2 gives three attempts with two pauses between them.
            this.RetryCount = 0;
            // Passed straight to Thread.Sleep, so it is in milliseconds: 300 ms between attempts.
            this.RetryTimeSpan = 300;
        }

        /// <summary>
        /// 获得设备序列号
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetSerialNumber()
        {
            // Collects the raw result of every attempt and is returned on both success and
            // failure, so callers can see each try, not just the last.
            var resultList = new List<iResult>();
            String resultPayload = String.Empty;
            iErrorCode errCode = new iErrorCode();

            // The <= bound makes RetryCount + 1 attempts in total.
            for (int index = 0; index <= this.RetryCount; index++)
            {
                iResult sendResult = this.Execute("ID?");
                resultList.Add(sendResult);
                // On success the payload is returned as is; on failure errCode is overwritten, so
                // the error returned after the loop is the one from the last attempt.
                if (base.AnalyseResult(out resultPayload, out errCode, sendResult))
                    return new iResponse<String>(resultList, resultPayload);
                // Skipping the sleep after the final attempt lets a failure return at once instead
                // of waiting a useless extra RetryTimeSpan.
                if (index < this.RetryCount)
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // A failed response carries the last error code and an empty payload.
            return new iResponse<String>(resultList, errCode, String.Empty);
        }

        /// <summary>
        /// 获得设备型号
        /// </summary>
        /// <returns></returns>
        public iResponse<String> GetDeviceType()
        {
            var resultList = new List<iResult>();
            String resultPayload = String.Empty;
            iErrorCode errCode = new iErrorCode();

            for (int index = 0; index <= this.RetryCount; index++)
            {
                // Same retry loop as GetSerialNumber; only the query string differs.
                iResult sendResult = this.Execute("IDN?");
                resultList.Add(sendResult);
                if (base.AnalyseResult(out resultPayload, out errCode, sendResult))
                    return new iResponse<String>(resultList, resultPayload);
                if (index < this.RetryCount)
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<String>(resultList, errCode, String.Empty);
        }

        /// <summary>
        /// 获得稳定状态 
        /// <para>true: 数据稳定</para>
        /// <para>false: 数据不稳定</para>
        /// </summary>
        /// <returns></returns>
        public iResponse<Boolean> GetStableStatus()
        {
            var resultList = new List<iResult>();
            String resultPayload = String.Empty;
            iErrorCode errCode = new iErrorCode();

            for (int index = 0; index <= this.RetryCount; index++)
            {
                iResult sendResult = this.Execute("Stable?");
                resultList.Add(sendResult);
                Boolean result;
                // Boolean.TryParse accepts only "True" or "False", ignoring case and surrounding
                // whitespace, so a reply such as "1" is treated like a failed attempt and retried.
                if (base.AnalyseResult(out resultPayload, out errCode, sendResult) && Boolean.TryParse(resultPayload, out result))
                    return new iResponse<Boolean>(resultList, result);
                if (index < this.RetryCount)
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // On failure the value is false, which looks the same as "not stable", so callers must
            // check IsCorrect before trusting the value.
            return new iResponse<Boolean>(resultList, errCode, false);
        }

        /// <summary>
        /// 获得当前温度
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurTemp()
        {
            var resultList = new List<iResult>();
            String resultPayload = String.Empty;
            iErrorCode errCode = new iErrorCode();

            for (int index = 0; index <= this.RetryCount; index++)
            {
                iResult sendResult = this.Execute("Tx?");
                resultList.Add(sendResult);
                Double result;
                // Double.TryParse here uses the invariant culture, so the device's dot decimal
                // separator is read the same way whatever the machine's culture.
                if (base.AnalyseResult(out resultPayload, out errCode, sendResult) && Double.TryParse(resultPayload, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
                    return new iResponse<Temperature>(resultList, new Temperature(result, TemperatureUnit.C));
                if (index < this.RetryCount)
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            // Temperature.Empty marks a failed read; together with the error code it tells callers
            // there is no usable value.
            return new iResponse<Temperature>(resultList, errCode, Temperature.Empty);
        }

        /// <summary>
        /// 获得当前湿度
        /// </summary>
        /// <returns></returns>
        public iResponse<Humidity> GetCurHumi()
        {
            var resultList = new List<iResult>();
            String resultPayload = String.Empty;
            iErrorCode errCode = new iErrorCode();

            for (int index = 0; index <= this.RetryCount; index++)
            {
                iResult sendResult = this.Execute("RH?");
                resultList.Add(sendResult);
                Double result;
                // The value is taken as relative humidity with the same invariant-culture parsing
                // as GetCurTemp, so "45.2" becomes Humidity(45.2, RH).
                if (base.AnalyseResult(out resultPayload, out errCode, sendResult) && Double.TryParse(resultPayload, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
                    return new iResponse<Humidity>(resultList, new Humidity(result, HumidityUnit.RH));
                if (index < this.RetryCount)
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Humidity>(resultList, errCode, Humidity.Empty);
        }

        /// <summary>
        /// 读当前冷镜温度，当逻辑运算器输出满足条件时，该值有效
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurDew()
        {
            var resultList = new List<iResult>();
            String resultPayload = String.Empty;
            iErrorCode errCode = new iErrorCode();

            for (int index = 0; index <= this.RetryCount; index++)
            {
                iResult sendResult = this.Execute("DP?");
                resultList.Add(sendResult);
                Double result;
                // The dew-point reply is wrapped as Celsius, the same as the air temperature; the
                // loop does not check the logic condition that the summary says makes the value
                // valid.
                if (base.AnalyseResult(out resultPayload, out errCode, sendResult) && Double.TryParse(resultPayload, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
                    return new iResponse<Temperature>(resultList, new Temperature(result, TemperatureUnit.C));
                if (index < this.RetryCount)
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Temperature>(resultList, errCode, Temperature.Empty);
        }

        /// <summary>
        /// 读当前镜面结霜温度，当逻辑运算器输出满足条件时，该值有效
        /// </summary>
        /// <returns></returns>
        public iResponse<Temperature> GetCurFrost()
        {
            var resultList = new List<iResult>();
            String resultPayload = String.Empty;
            iErrorCode errCode = new iErrorCode();

            for (int index = 0; index <= this.RetryCount; index++)
            {
                iResult sendResult = this.Execute("FP?");
                resultList.Add(sendResult);
                Double result;
                // Same as GetCurDew but sends the frost-point query; a reply that fails to parse
                // counts as a failed attempt.
                if (base.AnalyseResult(out resultPayload, out errCode, sendResult) && Double.TryParse(resultPayload, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result))
                    return new iResponse<Temperature>(resultList, new Temperature(result, TemperatureUnit.C));
                if (index < this.RetryCount)
                    System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }
            return new iResponse<Temperature>(resultList, errCode, Temperature.Empty);
        }

        /// <summary>
        /// 设备是否存在
        /// </summary>
        /// <returns>存在返回true，不存在返回false</returns>
        public override bool IsExist()
        {
            // Presence is decided by one full GetCurTemp call, including its retries. A transport
            // failure, an error from AnalyseResult or a reply that is not a number all report the
            // device as absent.
            return this.GetCurTemp().IsCorrect;
        }
    }
}
