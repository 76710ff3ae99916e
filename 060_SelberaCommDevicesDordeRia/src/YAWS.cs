using System;
using System.IO.Ports;
using System.Net;

namespace Selbera.Comm.Devices.DordeRia
{
    /// <summary>
    /// 表示YAWS信号接收机
    /// <see>
    ///     <cref>Selbera.Comm.Devices.DordeRia.YAWS</cref>
    /// </see>
    /// </summary>
    public class YAWS : SCPIBaseDevice
    {
        /// <summary>
        /// 当前气压
        /// </summary>
        public Selbera.Domain.Mechanics.Pressure CurrentPressure;

        /// <summary>
        /// 当前湿度
        /// </summary>
        public Selbera.Domain.Thermology.Humidity CurrentHumidity;

        /// <summary>
        /// 当前温度
        /// </summary>
        public Selbera.Domain.Thermology.Temperature CurrentTemperature;

        /// <summary>
        /// 是否正在读取
        /// </summary>
        public bool IsReading = false;

        private readonly object _syncRoot = new object();

        #region Constructors
        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.YAWS</cref>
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
        public YAWS(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.YAWS</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="ipAddress">
        /// IP地址信息
        /// </param>
        /// <param name="port">
        /// 端口
        /// </param>
        public YAWS(IPAddress ipAddress, int port)
            : base(ipAddress, port) {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.YAWS</cref>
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
        public YAWS(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.YAWS</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="serialPortName">
        /// 串行端口名称
        /// </param>
        public YAWS(string serialPortName)
            : base(
                serialPortName,
                new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.One, Parity.None)) {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.YAWS</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="settings">
        ///     <see>
        ///         <cref>CommSettings</cref>
        ///     </see>
        /// </param>
        public YAWS(Selbera.Comm.Core.CommSettings settings)
            : base(settings) {
            this.ConstructDefaultInfo();
        }
        #endregion

        /// <summary>
        /// 构造默认值
        /// </summary>
        private void ConstructDefaultInfo() {
            this.SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(false, false, true, 4800, 8, StopBits.One, Parity.None));
            this.Name = "YAWS";
            this.SN = string.Empty;
            this.Tag = new object();
            this.CmdPostfixs = new char[] { '\r', '\n' };
            this.Policy = new Selbera.Comm.Commander.iPolicy(1000, 200, 3);
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <returns>
        /// 返回是否存在
        /// </returns>
        public override bool IsExist()
        {
            // Presence is judged by a full read cycle. A humidity value must be parsed within the
            // read window, so this call can block for a long time when nothing answers.
            this.GetCurrentHumidity();
            return this.CurrentHumidity.IsEmpty()? false:true;
        }
      
        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // An open link has its buffers emptied so that old lines are not parsed as fresh
            // readings. A closed link is opened and given one second to settle before the first
            // read.
            if (this.CommInstance.IsOpen)
            {
                this.CommInstance.ClearAllBuffer();
            }
            else
            {
                this.CommInstance.Connect();
                System.Threading.Thread.Sleep(1000);
            }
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
        /// 获取当前气压
        /// </summary>
        /// <returns>
        /// 返回 <see>
        ///     <cref>Selbera.Domain.Mechanics.Pressure</cref>
        /// </see> 类型的值
        /// </returns>
        public Selbera.Domain.Mechanics.Pressure GetCurrentPressure()
        {

            this.EnsureDataReady();
            return CurrentPressure;
        }

        /// <summary>
        /// Only one thread at a time refreshes the readings. A caller that finds a refresh already
        /// running skips the lock and polls until IsReading drops, then returns whatever values
        /// that refresh left.
        /// </summary>
        private void EnsureDataReady()
        {
            if (!this.IsReading)
            {
                // IsReading is checked again under the lock because another thread may have
                // started and finished a refresh between the first check and taking the lock.
                lock (this._syncRoot)
                {
                    if (!this.IsReading)
                    {
                        this.IsReading = true;
                        // The finally block clears IsReading even when a refresh throws, so
                        // waiting callers are never left polling forever.
                        try
                        {
                            this.DataReceivedHandle();
                        }
                        finally
                        {
                            this.IsReading = false;
                        }
                    }
                }
            }

            // A thread that did the refresh itself finds IsReading already false here and returns
            // at once. Only threads that arrived during someone else's refresh wait in 100 ms
            // steps.
            while (this.IsReading)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 接收到数据后的预处理
        /// </summary>
        private void DataReceivedHandle() {
            // Clear runs first so the read loop only sees data that arrived after this refresh
            // began.
            this.Clear();
        
            // All three values are reset to Empty before reading. The loop below keeps polling
            // only while every one of them is still Empty.
            this.CurrentHumidity = Selbera.Domain.Thermology.Humidity.Empty;
            this.CurrentTemperature = Selbera.Domain.Thermology.Temperature.Empty;
            this.CurrentPressure = Selbera.Domain.Mechanics.Pressure.Empty;

            this.DataReceived();
        }

        /// <summary>
        /// 接收到数据
        /// </summary>
        private void DataReceived()
        {
            // The loop stops as soon as any one value is parsed, or after 100 seconds. Because it
            // sleeps 2 s before each check, it polls at most about 50 times. Values not found in
            // the same chunk stay Empty.
            var startTime = System.DateTime.Now;

            while (this.CurrentHumidity.IsEmpty() &&
                   this.CurrentTemperature.IsEmpty() &&
                   this.CurrentPressure.IsEmpty() &&
                   System.DateTime.Now < startTime.AddSeconds(100))
            {
                System.Threading.Thread.Sleep(2000);

                // Each pass reads only what is buffered at that moment. A line split across two
                // reads is lost, because the fragments are handled separately.
                if (this.CommInstance.Available > 0)
                {
                    byte[] recBytes = null;
                    int len = this.CommInstance.Read(out recBytes);
                    if (len > 0)
                    {
                        var dataArray = this.OperateRecData(recBytes);

                        // Parse errors in a chunk are swallowed so that one bad chunk does not end
                        // the read cycle. The next pass tries again.
                        try
                        {
                            if (dataArray != null && dataArray.Count > 0)
                            {
                                // 湿度
                                for (int i = dataArray.Count - 1; i >= 0; i--)
                                {
                                    double humidity;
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
                                // 气压
                                for (int i = dataArray.Count - 1; i >= 0; i--)
                                {
                                    double pressure;
                                    if (TryParsePressure(dataArray[i], out pressure))
                                    {
                                        this.CurrentPressure = new Selbera.Domain.Mechanics.Pressure(pressure, Selbera.Domain.Mechanics.PressureUnit.hPa);
                                        break;
                                    }
                                }

                              
                            }
                        }
                        catch
                        { }

                    }
                }

            }
        }
        #region 解析气压
        /// <summary>
        /// 解析气压：示例： BG,JG,21,KI,004089<13>?0?10,<13>{@EG 355,@CG 22.9,@AGA 9950,@ACA 3695,@ABE 8084,@AEA 8049,@AEB 8049,@ADA 646,@ADB 602,@ADC 592,@ADD 582,@AAA 79.7,@AAB 79.7,@AAC 79.4,@AAD 80.8<13>}2001-04-01-09:49:00<13>{$00 2,@00 004089@EG 355,@BA 038,@CG 22.9,@AGA 9950,@ACA 3695,@ABE 8084,@AEA 8049,@AEB 8049,@ADA 646,@ADB 602,@ADC 592,@ADD 582,@AAA 79.7,@AAB 79.7,@AAC 79.4,@AAD 80.8,@AGP 4340,@ACP 74,@ACQ 331,@AAN 3,@AAV 101,@AAW 88,@AAX 88,@AFA 00110101,@ABBIT 0.99,@ABR 045,@ABS 132,@ABT 167<13>%D2001,3,10.7,0.0,0,255<13>}<24>P
        /// </summary>
        /// <param name="line"></param>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public static bool TryParsePressure(string line, out double pressure)
        {
            // The value in the comma-separated field tagged @AGA (case-insensitive) is read in
            // tenths. For example, "9950" gives 995.0 hPa.
            pressure = 0;
            if (string.IsNullOrWhiteSpace(line)) return false;

            line = line.Trim();

            // 必须包含 @ 字段（原始数据格式）
            if (line.IndexOf('@') < 0) return false;

            // 按逗号分割，查找 @AGA 字段的值
            string[] parts = line.Split(',');
            // Each field holds the tag and its value together, separated by a space.
            for (int i = 0; i < parts.Length; i++)
            {
                string field = parts[i].Trim().TrimStart('{');
                if (field.StartsWith("@AGA ", StringComparison.OrdinalIgnoreCase))
                {
                    string value = field.Substring(5).Trim();
                    // The text "///" is treated as no reading, as is an empty field. Either one
                    // makes the method return false instead of reporting 0.
                    if (value == "///" || string.IsNullOrEmpty(value)) return false;
                    // double.TryParse uses the invariant culture, so the dot is read as the
                    // decimal separator whatever the machine's culture is.
                    if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double result))
                    {
                        pressure = result / 10;
                        return true;
                    }
                    return false;
                }
            }

            return false;
           
        }
        #endregion

        #region 解析湿度
        /// <summary>
        /// 解析湿度：示例： BG,JG,21,KI,004089<13>?0?10,<13>{@EG 355,@CG 22.9,@AGA 9950,@ACA 3695,@ABE 8084,@AEA 8049,@AEB 8049,@ADA 646,@ADB 602,@ADC 592,@ADD 582,@AAA 79.7,@AAB 79.7,@AAC 79.4,@AAD 80.8<13>}2001-04-01-09:49:00<13>{$00 2,@00 004089@EG 355,@BA 038,@CG 22.9,@AGA 9950,@ACA 3695,@ABE 8084,@AEA 8049,@AEB 8049,@ADA 646,@ADB 602,@ADC 592,@ADD 582,@AAA 79.7,@AAB 79.7,@AAC 79.4,@AAD 80.8,@AGP 4340,@ACP 74,@ACQ 331,@AAN 3,@AAV 101,@AAW 88,@AAX 88,@AFA 00110101,@ABBIT 0.99,@ABR 045,@ABS 132,@ABT 167<13>%D2001,3,10.7,0.0,0,255<13>}<24>P
        /// </summary>
        /// <param name="line"></param>
        /// <param name="humidity"></param>
        /// <returns></returns>
        public static bool TryParseHumidity(string line, out double humidity)
        {
            // The value is taken from the field tagged @ADA, in tenths. For
            // example, "646" gives 64.6 %RH.
            humidity = 0;
            if (string.IsNullOrWhiteSpace(line)) return false;

            line = line.Trim();

            // 必须包含 @ 字段（原始数据格式）
            if (line.IndexOf('@') < 0) return false;

            // 按逗号分割，查找 @ADA 字段的值
            string[] parts = line.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string field = parts[i].Trim().TrimStart('{');
                if (field.StartsWith("@ADA ", StringComparison.OrdinalIgnoreCase))
                {
                    string value = field.Substring(5).Trim();
                    // The text "///" or an empty field means no reading, so the method returns
                    // false and humidity stays 0.
                    if (value == "///" || string.IsNullOrEmpty(value)) return false;
                    if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double result))
                    {
                        humidity = result / 10;
                        return true;
                    }
                    return false;
                }
            }

            return false;


        }
        #endregion

        #region 解析温度
        /// <summary>
        /// 解析温度：示例： BG,JG,21,KI,004089<13>?0?10,<13>{@EG 355,@CG 22.9,@AGA 9950,@ACA 3695,@ABE 8084,@AEA 8049,@AEB 8049,@ADA 646,@ADB 602,@ADC 592,@ADD 582,@AAA 79.7,@AAB 79.7,@AAC 79.4,@AAD 80.8<13>}2001-04-01-09:49:00<13>{$00 2,@00 004089@EG 355,@BA 038,@CG 22.9,@AGA 9950,@ACA 3695,@ABE 8084,@AEA 8049,@AEB 8049,@ADA 646,@ADB 602,@ADC 592,@ADD 582,@AAA 79.7,@AAB 79.7,@AAC 79.4,@AAD 80.8,@AGP 4340,@ACP 74,@ACQ 331,@AAN 3,@AAV 101,@AAW 88,@AAX 88,@AFA 00110101,@ABBIT 0.99,@ABR 045,@ABS 132,@ABT 167<13>%D2001,3,10.7,0.0,0,255<13>}<24>P
        /// </summary>
        /// <param name="line"></param>
        /// <param name="temperature"></param>
        /// <returns></returns>
        public static bool TryParseTemperature(string line, out double temperature)
        {
            // The value is taken from the field tagged @AAA, already in degrees. For
            // example, "79.7" gives 79.7 °C.
            temperature = 0;
            if (string.IsNullOrWhiteSpace(line)) return false;

            line = line.Trim();

            // 必须包含 @ 字段（原始数据格式）
            if (line.IndexOf('@') < 0) return false;

            // 按逗号分割，查找 @AAA 字段的值
            string[] parts = line.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string field = parts[i].Trim().TrimStart('{');
                if (field.StartsWith("@AAA ", StringComparison.OrdinalIgnoreCase))
                {
                    string value = field.Substring(5).Trim();
                    // The text "///" or an empty field means no reading, so the method returns
                    // false and temperature stays 0.
                    if (value == "///" || string.IsNullOrEmpty(value)) return false;
                    if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double result))
                    {
                        temperature = result;
                        return true;
                    }
                    return false;
                }
            }

            return false;

        }
        #endregion
        /// <summary>
        /// The bytes are decoded with the link's encoding and NUL characters are removed. The text
        /// is then split on CR and LF, and only pieces longer than 40 characters are kept, which
        /// drops blanks, the empty pieces between CR and LF, and short fragments.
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
                // Lines of 40 characters or fewer are dropped even when they are complete.
                if (kv[i].Length > 40)
                {
                    lines.Add(kv[i]);
                }
            }

            return lines;
        }

    }

}
