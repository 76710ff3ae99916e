/*
 * Drives a DHC2 unit at 9600 baud by sending "AUTODISP sample 1" or "AUTODISP sample 0" to toggle
 * its automatic sample output, then reads the lines it streams. IsExist only tries to switch that
 * output off and reports whether the command succeeded. Each Get method runs a full read cycle
 * through EnsureDataReady. The cycle clears the link, switches output on if SecdOutStatus is
 * false, resets the Current fields to Empty and polls the port up to three times. Received text is
 * cut into lines longer than 40 characters, and the static TryParse methods pick humidity,
 * temperature and dewpoint by regular expression from lines starting with "SAMPLE RH", each from
 * the newest line that yields it.
 */
using System;
using System.IO.Ports;
using System.Net;

namespace Selbera.Comm.Devices.DordeRia
{
    /// <summary>
    /// 表示DHC2露点信号发生器
    /// <see>
    ///     <cref>Selbera.Comm.Devices.DordeRia.DHC2</cref>
    /// </see>
    /// </summary>
    public class DHC2 : SCPIBaseDevice
    {
        /// <summary>
        /// 当前湿度
        /// </summary>
        public Selbera.Domain.Thermology.Humidity CurrentHumidity;

        /// <summary>
        /// 当前温度
        /// </summary>
        public Selbera.Domain.Thermology.Temperature CurrentTemperature;

        /// <summary>
        /// 当前露点
        /// </summary>
        public Selbera.Domain.Thermology.Temperature CurrentDewpoint;

        /// <summary>
        /// 是否开启DHC输出
        /// </summary>
        public bool SecdOutStatus = false;

        /// <summary>
        /// 是否正在读取
        /// </summary>
        public bool IsReading = false;

        /// <summary>
        /// Lock object that, with IsReading, lets one thread at a time run the read cycle in
        /// EnsureDataReady.
        /// </summary>
        private readonly object _syncRoot = new object();

        #region Constructors

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC2</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="ipAddress">
        /// IP地址信息
        /// </param>
        /// <param name="port">
        /// 端口
        /// </param>
        /// <param name="isConnectionOriented">
        /// 是否面向连接的
        /// </param>
        public DHC2(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) {
            // ConstructDefaultInfo is called by each constructor, so name, postfix characters,
            // policy and default serial settings do not depend on the transport.
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC2</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="ipAddress">
        /// IP地址信息
        /// </param>
        /// <param name="port">
        /// 端口
        /// </param>
        public DHC2(IPAddress ipAddress, int port)
            : base(ipAddress, port) {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC2</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="serialPortName">
        /// 串行端口名称
        /// </param>
        /// <param name="baudrate">
        /// 波特率
        /// </param>
        /// <param name="databits">
        /// 数据位
        /// </param>
        /// <param name="stopBits">
        /// 停止位
        /// </param>
        /// <param name="parity">
        /// 校验位
        /// </param>
        public DHC2(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC2</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="serialPortName">
        /// 串行端口名称
        /// </param>
        public DHC2(string serialPortName)
            : base(
                serialPortName,
                new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None)) {
            // The same 9600 baud, 8 data bits, one stop bit, no parity values that
            // ConstructDefaultInfo registers as defaults.
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC2</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="settings">
        ///     <see>
        ///         <cref>CommSettings</cref>
        ///     </see>
        /// </param>
        public DHC2(Selbera.Comm.Core.CommSettings settings)
            : base(settings) {
            this.ConstructDefaultInfo();
        }

        #endregion

        /// <summary>
        /// 构造默认值
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 9600 baud, 8 data bits, one stop bit and no parity as default serial
            // settings; the three leading flags are passed through as they stand.
            this.SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "DHC2";
            this.SN = string.Empty;
            this.Tag = new object();
            // Carriage return and line feed become the command postfix characters; OperateRecData
            // splits received text on the same two characters.
            this.CmdPostfixs = new char[] { '\r', '\n' };
            // Policy used by Execute, with arguments passed to iPolicy unchanged; DHC1 uses 2000,
            // 500, 3 here.
            this.Policy = new Selbera.Comm.Commander.iPolicy(1000, 200, 3);
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <returns>
        /// 返回是否存在
        /// </returns>
        public override bool IsExist() {
            // Presence is judged only by whether the switch-off command returns a correct result;
            // on success SecdOutStatus becomes false, so the next read cycle switches output on
            // again.
            return this.SetSecdOutStatus(false);
        }

        
        /// <summary>
        /// 设置开关状态
        /// </summary>
        /// <param name="isOn">
        /// 是否开启
        /// </param>
        /// <returns>
        /// 返回执行结果
        /// </returns>
        public bool SetSecdOutStatus(bool isOn) {

            // The command carries no device type or ID, and a single command is sent in either
            // direction.
            var result = isOn ? this.Execute(new [] { "AUTODISP sample 1" }) : this.Execute(new [] { "AUTODISP sample 0" });

            if (result.IsCorrect)
            {
                // The flag follows isOn only after a correct result; on failure it keeps its
                // previous value and false is returned.
                this.SecdOutStatus = isOn;
                return result.IsCorrect;
            }
            return false;
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // An open link has buffered bytes discarded so stale samples are not parsed; a closed
            // link is connected, output switched on and given one second, which also sets
            // SecdOutStatus so DataReceivedHandle skips its own switch-on.
            if (this.CommInstance.IsOpen)
            {
                this.CommInstance.ClearAllBuffer();
            }
            else
            {
                this.CommInstance.Connect();
                this.SetSecdOutStatus(true);
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 获取当前露点
        /// </summary>
        /// <returns>
        /// 返回 <see>
        ///     <cref>Selbera.Domain.Thermology.Temperature</cref>
        /// </see> 类型的值
        /// </returns>
        public Selbera.Domain.Thermology.Temperature GetCurrentDewpoint()
        {
            // Each Get runs its own read cycle, so three Gets in a row cost three cycles and may
            // return values from different reads.
            this.EnsureDataReady();
            return CurrentDewpoint;
        }

        /// <summary>
        /// 获取当前温度
        /// </summary>
        /// <returns>
        /// 返回 <see>
        ///     <cref>Selbera.Domain.Thermology.Temperature</cref>
        /// </see> 类型的值
        /// </returns>
        public Selbera.Domain.Thermology.Temperature GetCurrentTemperature()
        {
            this.EnsureDataReady();
            return CurrentTemperature;
        }

        /// <summary>
        /// 获取当前湿度
        /// </summary>
        /// <returns>
        /// 返回 <see>
        ///     <cref>Selbera.Domain.Thermology.Humidity</cref>
        /// </see> 类型的值
        /// </returns>
        public Selbera.Domain.Thermology.Humidity GetCurrentHumidity()
        {
            this.EnsureDataReady();
            return CurrentHumidity;
        }

        /// <summary>
        /// The first thread to see IsReading false takes the lock, re-checks it and runs the cycle;
        /// threads seeing IsReading true skip the lock and sleep in 100 ms steps until it clears,
        /// then return the fields the other thread filled. A thread blocked on the lock runs its
        /// own cycle after release.
        /// </summary>
        private void EnsureDataReady()
        {
            if (!this.IsReading)
            {
                lock (this._syncRoot)
                {
                    if (!this.IsReading)
                    {
                        this.IsReading = true;
                        try
                        {
                            this.DataReceivedHandle();
                        }
                        finally
                        {
                            // Reset in finally so an exception in the cycle does not leave other
                            // threads sleeping in the loop below.
                            this.IsReading = false;
                        }
                    }
                }
            }

            // 若已有其他线程在读或刚读完，等一下
            while (this.IsReading)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 接收到数据后的预处理
        /// </summary>
        private void DataReceivedHandle() {

            // Clear comes before the status check because connecting a closed link already
            // switches output on.
            this.Clear();

            if (!this.SecdOutStatus)
            {
                this.SetSecdOutStatus(true);
                // 设置后等待一秒
                System.Threading.Thread.Sleep(1000);
            }

            // Resetting to Empty drives the loop in DataReceived and makes unparsed values reach
            // callers as Empty instead of an older reading.
            this.CurrentHumidity = Selbera.Domain.Thermology.Humidity.Empty;
            this.CurrentTemperature = Selbera.Domain.Thermology.Temperature.Empty;
            this.CurrentDewpoint = Selbera.Domain.Thermology.Temperature.Empty;

            this.DataReceived();
        }

        /// <summary>
        /// 接收到数据
        /// </summary>
        private void DataReceived() {
            // At most three passes of one second each, ending once humidity is parsed; temperature
            // and dewpoint are not part of the loop test, so they can come back Empty even when
            // humidity was found.
            int LoopNum = 0;

            while (this.CurrentHumidity.IsEmpty() &&
                   LoopNum < 3)
            {
                
                System.Threading.Thread.Sleep(1000);

                // Reads only when bytes are waiting; an empty pass still counts toward the three.
                if (this.CommInstance.Available > 0)
                {
                    byte[] recBytes = null;
                    int len = this.CommInstance.Read(out recBytes);
                    if (len > 0)
                    {
                        // Keeps lines longer than 40 characters in arrival order.
                        var dataArray = this.OperateRecData(recBytes);

                        try
                        {
                            if (dataArray != null && dataArray.Count > 0)
                            {
                                // 湿度
                                for (int i = dataArray.Count - 1; i >= 0; i--)
                                {
                                    double humidity;
                                    // Lines are scanned from the newest back and the first that
                                    // parses wins; each quantity is searched separately, so the
                                    // three values can come from different lines of one read.
                                    if (TryParseHumidity(dataArray[i], out humidity))
                                    {
                                        this.CurrentHumidity = new Selbera.Domain.Thermology.Humidity(humidity, Selbera.Domain.Thermology.HumidityUnit.RH);
                                        break;
                                    }
                                }
                                // 温度
                                for (int i = dataArray.Count - 1; i >= 0; i--)
                                {
                                    double temperature;
                                    if (TryParseTemperature(dataArray[i], out temperature))
                                    {
                                        this.CurrentTemperature = new Selbera.Domain.Thermology.Temperature(temperature, Selbera.Domain.Thermology.TemperatureUnit.C);
                                        break;
                                    }
                                }
                                // 露点
                                for (int i = dataArray.Count - 1; i >= 0; i--)
                                {
                                    double dewpoint;
                                    if (TryParseDewpoint(dataArray[i], out dewpoint))
                                    {
                                        this.CurrentDewpoint = new Selbera.Domain.Thermology.Temperature(dewpoint, Selbera.Domain.Thermology.TemperatureUnit.C);
                                        break;
                                    }
                                }

                            }
                        }
                        catch
                        { }

                    }
                }
                LoopNum++;
            }
        }

        #region 解析湿度
        /// <summary>
        /// 解析湿度：示例： SAMPLE RH=  18.31(! 1.8%RH)  humi_wmo= 18.31(!A 1.8%RH),T=   6.95,U=   6.95,Duplex_Team_DHC2A=-11.92,dewpoint=  -2.87(!      2.90C)  dp_wmo=  -2.87(!A     2.90C)  CDP=2043.1,Pt=1010.0
        /// </summary>
        /// <param name="line"></param>
        /// <param name="humidity"></param>
        /// <returns></returns>
        public static bool TryParseHumidity(string line, out double humidity)
        {
            humidity = 0;
            // Surrounding spaces are removed before the prefix test, so "  SAMPLE RH=..." still
            // qualifies.
            line = line.Trim();

            // 必须以 SAMPLE开头
            if (!line.StartsWith("SAMPLE RH")) return false;

            // 示例字符串： humi_wmo= 18.31(!A 1.8%
            System.Text.RegularExpressions.Regex regex =
                new System.Text.RegularExpressions.Regex("humi_wmo=\\s*(-?\\d+(\\.\\d+)?)\\(");
            // The pattern captures an optional minus sign and a decimal number between "humi_wmo="
            // with optional spaces and the next "("; for the sample line this gives "18.31". The
            // earlier "RH=" value is not used.
            System.Text.RegularExpressions.Match match = regex.Match(line);

            // A "SAMPLE RH" line without a humi_wmo value followed by "(" is rejected and humidity
            // stays 0.
            if (!match.Success) return false;

            // double.TryParse uses the invariant culture, so the dot is read as the decimal
            // separator whatever the machine's culture is.
            return double.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out humidity);
        }
        #endregion

        #region 解析温度
        /// <summary>
        /// 解析温度：示例： SAMPLE RH=  18.31(! 1.8%RH)  humi_wmo= 18.31(!A 1.8%RH),T=   6.95,U=   6.95,Duplex_Team_DHC2A=-11.92,dewpoint=  -2.87(!      2.90C)  dp_wmo=  -2.87(!A     2.90C)  CDP=2043.1,Pt=1010.0
        /// </summary>
        /// <param name="line"></param>
        /// <param name="temperature"></param>
        /// <returns></returns>
        public static bool TryParseTemperature(string line, out double temperature)
        {
            temperature = 0;
            line = line.Trim();

            // 必须以 SAMPLE开头
            if (!line.StartsWith("SAMPLE RH")) return false;

            // 示例字符串： T=   6.95,U=   6.95
            System.Text.RegularExpressions.Regex regex =
                new System.Text.RegularExpressions.Regex("T=\\s*(-?\\d+(\\.\\d+)?)\\,");
            // Takes the first "T=" followed by optional spaces, a signed decimal and a comma; in
            // the sample this captures "6.95". Matching is case-sensitive, so the "Pt=" near the
            // end is not picked.
            System.Text.RegularExpressions.Match match = regex.Match(line);

            if (!match.Success) return false;

            // Parsed with the invariant culture, as in TryParseHumidity.
            return double.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out temperature);
        }
        #endregion

        #region 解析露点
        /// <summary>
        /// 解析露点：示例： SAMPLE RH=  18.31(! 1.8%RH)  humi_wmo= 18.31(!A 1.8%RH),T=   6.95,U=   6.95,Duplex_Team_DHC2A=-11.92,dewpoint=  -2.87(!      2.90C)  dp_wmo=  -2.87(!A     2.90C)  CDP=2043.1,Pt=1010.0
        /// </summary>
        /// <param name="line"></param>
        /// <param name="dewpoint"></param>
        /// <returns></returns>
        public static bool TryParseDewpoint(string line, out double dewpoint)
        {
            dewpoint = 0;
            line = line.Trim();

            // 必须以 SAMPLE开头
            if (!line.StartsWith("SAMPLE RH")) return false;

            // 示例字符串： dewpoint=  -2.87(!
            System.Text.RegularExpressions.Regex regex =
                new System.Text.RegularExpressions.Regex("dewpoint=\\s*(-?\\d+(\\.\\d+)?)\\(");
            // Captures the number after "dewpoint=" up to "(", keeping its minus sign; in the
            // sample this gives "-2.87", and the later "dp_wmo=" value is not read.
            System.Text.RegularExpressions.Match match = regex.Match(line);

            if (!match.Success) return false;

            return double.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dewpoint);
        }
        #endregion

        /// <summary>
        /// Decodes with the link's configured encoding and removes NUL characters, then splits on
        /// CR and LF.
        /// </summary>
        private System.Collections.Generic.List<string> OperateRecData(byte[] data)
        {
            var lines = new System.Collections.Generic.List<string>();


            string result =
                this.CommInstance.Settings.Encoding.GetString(data)
                .Replace("\0", string.Empty);

            var kv = result.Split(new[] { '\r', '\n' });


            for (int i = 0; i < kv.Length; i++)
            {
                // The 40-character threshold drops short lines and the empty strings left between
                // a CR and the following LF.
                if(kv[i].Length > 40)
                {
                    lines.Add(kv[i]);
                }
            }

            return lines;
        }

    }

}
