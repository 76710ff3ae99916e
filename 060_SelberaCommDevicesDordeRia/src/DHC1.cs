/*
 * Drives a DHC1 unit in two ways: through the base device's Execute calls, and by reading the
 * lines it streams while its output is switched on. IsExist sends a wildcard query and stores the
 * returned type and ID, and every later command is built as "NAME,type,ID" from those two fields.
 * Each Get method runs a whole read cycle through EnsureDataReady. The cycle clears the link,
 * switches output on if SecdOutStatus is false, resets the three Current fields to Empty, then
 * polls the port up to three times and parses fields of the newest long line. SecdOutStatus,
 * IsReading and the Current fields are public state shared by all callers, and a lock lets one
 * thread at a time run the cycle.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices.DordeRia
{
    /// <summary>
    /// 表示DHC1露点信号发生器
    /// <see>
    ///     <cref>Selbera.Comm.Devices.DordeRia.DHC1</cref>
    /// </see>
    /// </summary>
    public class DHC1 : SCPIBaseDevice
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
        /// Device ID placed at the end of every command; starts as "000", is emptied at the start
        /// of IsExist and refilled only when the discovery reply has exactly two fields.
        /// </summary>
        private string _DeviceID = "000";
        private string _DeviceType = "YHMS";
        /// <summary>
        /// 是否开启DHC输出
        /// </summary>
        public bool SecdOutStatus = false;

        /// <summary>
        /// 是否正在读取
        /// </summary>
        public bool IsReading = false;

        /// <summary>
        /// Lock object that, together with IsReading, lets one thread at a time run the read cycle
        /// in EnsureDataReady.
        /// </summary>
        private readonly object _syncRoot = new object();

        #region Constructors

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC1</cref>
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
        public DHC1(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) {
            // Every constructor ends with ConstructDefaultInfo, so name, postfix characters,
            // policy and default serial settings are the same whichever transport was chosen.
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC1</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="ipAddress">
        /// IP地址信息
        /// </param>
        /// <param name="port">
        /// 端口
        /// </param>
        public DHC1(IPAddress ipAddress, int port)
            : base(ipAddress, port) {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC1</cref>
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
        public DHC1(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC1</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="serialPortName">
        /// 串行端口名称
        /// </param>
        public DHC1(string serialPortName)
            : base(
                serialPortName,
                new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None)) {
            // These serial values are the same 19200 baud, 8 data bits, one stop bit, no parity
            // that ConstructDefaultInfo then registers as defaults.
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// 初始化 <see>
        ///     <cref>Selbera.Comm.Devices.DordeRia.DHC1</cref>
        /// </see> 类的新实例
        /// </summary>
        /// <param name="settings">
        ///     <see>
        ///         <cref>CommSettings</cref>
        ///     </see>
        /// </param>
        public DHC1(Selbera.Comm.Core.CommSettings settings)
            : base(settings) {
            this.ConstructDefaultInfo();
        }

        #endregion

        /// <summary>
        /// 构造默认值
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Registers 19200 baud, 8 data bits, one stop bit and no parity as this device's
            // default serial settings; the three leading flags are passed to
            // DefaultDeviceCommSettings as they stand.
            this.SetDefaultDeviceCommSettings(
                new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None));
            this.Name = "DHC1";
            this.SN = string.Empty;
            this.Tag = new object();
            // Carriage return and line feed are given to the base class as the command postfix
            // characters; OperateRecData splits received text on the same two characters.
            this.CmdPostfixs = new char[] { '\r', '\n' };
            // Policy used by Execute; the three arguments are handed to iPolicy unchanged.
            this.Policy = new Selbera.Comm.Commander.iPolicy(2000, 500, 3);
        }

        /// <summary>
        /// 设备ID：默认为：000
        /// </summary>
        public string DeviceID
        {
            get { return _DeviceID; }
        }

        /// <summary>
        /// 设备类型：默认为：YHMS
        /// </summary>
        public string DeviceType
        {
            get { return _DeviceType; }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        /// <returns>
        /// 返回是否存在
        /// </returns>
        public override bool IsExist() {
            // 如果输出处于打开状态，先关闭输出
            if (this.SecdOutStatus)
            {
                this.SetSecdOutStatus(false);
            }

            // Both fields are cleared first so that a failed command or a malformed reply makes
            // IsExist return false; until a later successful call, commands built from them carry
            // empty type and ID fields, e.g. "SN,,".
            _DeviceID = _DeviceType = string.Empty;
            // 使用YALL和FFF查询，适用于所有设备类型和设备ID
            var result = this.Execute(new [] { "DI,YALL,FFF" });
            if(result.IsCorrect)
            {
                // Angle brackets become spaces, then the text is trimmed and upper-cased, so a
                // reply of "<yhms,000>" becomes "YHMS,000".
                string response = FormattingString(result.GetResultString());
                
                var kv = response?.Split(new char[] { ',' }).ToList();
                // Exactly two comma-separated fields are accepted: "YHMS,000" gives type YHMS and
                // ID 000, while a reply with one or three fields leaves both empty.
                if(kv != null && kv.Count == 2)
                {
                    _DeviceType = kv[0];
                    _DeviceID = kv[1];
                }                
            }

            // True only when both the type and the ID were filled from this reply.
            return !string.IsNullOrEmpty(_DeviceID) && !string.IsNullOrEmpty(_DeviceType);
        }

        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <returns>
        /// 返回 <see>
        ///     <cref>iResponse</cref>
        /// </see> 类型的值
        /// </returns>
        public iResponse<string> GetSerialNumber()
        {
            // 如果输出处于打开状态，先关闭输出
            if (this.SecdOutStatus)
            {
                this.SetSecdOutStatus(false);
            }
            // With the default type and ID the command text is "SN,YHMS,000".
            var result = this.Execute(new [] { "SN," + this._DeviceType + "," + this._DeviceID });

            if(result.IsCorrect)
            {
                // SN,YHMS,000,10489324
                string response = FormattingString(result.GetResultString());

                var kv = response?.Split(new char[] { ',' }).ToList();
                // The reply needs more than two comma-separated fields, and the value returned is
                // the third one (index 2) after the same formatting as in IsExist.
                if(kv != null && kv.Count > 2)
                {
                    if (!string.IsNullOrEmpty(kv[2]))
                    {
                        // Success carries the raw result together with that field as the value.
                        return new iResponse<string>(new System.Collections.Generic.List<Commander.iResult> { result }, kv[2]);
                    }
                }

                // Reached when the command succeeded but the reply had fewer than three fields or
                // an empty third field; the result is reported with Fault2001.
                return new iResponse<string>(new System.Collections.Generic.List<Commander.iResult> { result }, iErrorCode.Fault2001);
            }

            // Reached when the command itself was not correct; the raw result is still attached so
            // the caller can inspect it.
            return new iResponse<string>(new System.Collections.Generic.List<Commander.iResult> { result }, iErrorCode.Fault0000);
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
        public bool SetSecdOutStatus(bool isOn)
        {
            // Switching on sends DEBUGON before SECDOUTON, and switching off reverses the order
            // with SECDOUTOFF before DEBUGOFF; when the first command of either pair fails, the
            // second is not sent and the method returns false.
            if (isOn)
            {
                // A 50 ms pause precedes each command in both branches.
                System.Threading.Thread.Sleep(50);
                // 开启Debug信息
                var debugONResult = this.Execute(new[] { "DEBUGON," + this._DeviceType + "," + this._DeviceID });
                if (debugONResult.IsCorrect)
                {
                    System.Threading.Thread.Sleep(50);
                    var result = this.Execute(new[] { "SECDOUTON," + this._DeviceType + "," + this._DeviceID });
                    if (result.IsCorrect)
                    {
                        // This method marks the output on only after SECDOUTON succeeds, and
                        // returns that command's result.
                        this.SecdOutStatus = true;
                    }

                    return result.IsCorrect;
                }
            }
            else
            {
                System.Threading.Thread.Sleep(50);
                var result = this.Execute(new[] { "SECDOUTOFF," + this._DeviceType + "," + this._DeviceID });
                if (result.IsCorrect)
                {
                    System.Threading.Thread.Sleep(50);
                    // 关闭Debug信息
                    var debugOFFResult = this.Execute(new[] { "DEBUGOFF," + this._DeviceType + "," + this._DeviceID });
                    if (debugOFFResult.IsCorrect)
                    {
                        // The flag is cleared only once DEBUGOFF also succeeds, so if SECDOUTOFF
                        // works but DEBUGOFF fails, SecdOutStatus stays true and the method
                        // returns false.
                        this.SecdOutStatus = false;
                    }
                    return debugOFFResult.IsCorrect;
                }
            }
            // Reached when DEBUGON (switching on) or SECDOUTOFF (switching off) fails;
            // SecdOutStatus is left unchanged.
            return false;
        }

        /// <summary>
        /// 是否为多通道
        /// </summary>
        public bool IsMultiChannel
        {
            get { return false; }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // An open link has its buffers discarded so old stream data is not parsed as a new
            // reading; a closed link is connected, its output switched on and given one second
            // before reading starts.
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
            // Each Get call runs its own full read cycle, so reading dewpoint, temperature and
            // humidity in turn costs three cycles and the values can come from different lines.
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
        /// The first thread to see IsReading false takes the lock, re-checks it and runs
        /// DataReceivedHandle with IsReading set. A thread that sees IsReading true skips the lock
        /// and sleeps in 100 ms steps until it clears, then returns whatever the other thread
        /// stored. A thread that was blocked on the lock finds IsReading false again after release
        /// and runs a cycle of its own.
        /// </summary>
        private void EnsureDataReady()
        {
            // 第一次进来的线程负责触发填充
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
                            // Resetting in finally means an exception inside the cycle still
                            // releases threads waiting in the polling loop below.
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
            // Clear runs before the output check because on a closed link it connects and switches
            // output on itself, which sets SecdOutStatus and skips the step below.
            this.Clear();

            if (!this.SecdOutStatus)
            {
                this.SetSecdOutStatus(true);
                // 设置后等待一秒
                System.Threading.Thread.Sleep(1000);
            }

            // Resetting to Empty makes humidity's IsEmpty the loop condition in DataReceived, and
            // a value not parsed in this cycle reaches the caller as Empty rather than as the
            // previous reading.
            this.CurrentHumidity = Selbera.Domain.Thermology.Humidity.Empty;
            this.CurrentTemperature = Selbera.Domain.Thermology.Temperature.Empty;
            this.CurrentDewpoint = Selbera.Domain.Thermology.Temperature.Empty;
            this.DataReceived();
        }

        /// <summary>
        /// 接收到数据
        /// </summary>
        private void DataReceived() {
            // At most three passes of one second each, ending early once humidity has been parsed;
            // passes where nothing arrived still count.
            int LoopNum = 0;

            // 判断当前湿度和循环次数
            while (this.CurrentHumidity.IsEmpty() &&
                   LoopNum < 3)
            {
                // 停止，等待1秒
                System.Threading.Thread.Sleep(1000);

                // Reads only when bytes are waiting, so a quiet device just uses up a pass.
                if (this.CommInstance.Available > 0)
                {
                    byte[] recBytes = null;
                    int len = this.CommInstance.Read(out recBytes);
                    if (len > 0)
                    {
                        // Keeps only lines longer than 40 characters, in arrival order.
                        var dataArray = this.OperateRecData(recBytes);

                        try
                        {
                            if (dataArray != null && dataArray.Count > 0)
                            {
                                // 提取数据
                                string lastLine = dataArray.Last();
                                // Only the newest line is parsed. Split keeps empty entries, so
                                // each run of separators (a comma followed by a space, or several
                                // spaces) adds empty fields that count toward the indexes 3, 7 and
                                // 9 used below.
                                string[] fields = lastLine.Split(new char[] { ',', ' ' });

                                // 湿度 [9]
                                double humidity;
                                // This double.TryParse overload reads the number with the current
                                // culture; a field that does not parse leaves that value Empty.
                                if (fields.Length > 9 && double.TryParse(fields[9], out humidity))
                                {
                                    this.CurrentHumidity = new Selbera.Domain.Thermology.Humidity(humidity, Selbera.Domain.Thermology.HumidityUnit.RH);
                                }

                                // 温度 [7]
                                double temperature;
                                // All three values share the Length > 9 test, so a line with nine
                                // or fewer fields yields none of them.
                                if (fields.Length > 9 && double.TryParse(fields[7], out temperature))
                                {
                                    this.CurrentTemperature = new Selbera.Domain.Thermology.Temperature(temperature, Selbera.Domain.Thermology.TemperatureUnit.C);
                                }

                                // 露点 [3]
                                double dewpoint;
                                if (fields.Length > 9 && double.TryParse(fields[3], out dewpoint))
                                {
                                    this.CurrentDewpoint = new Selbera.Domain.Thermology.Temperature(dewpoint, Selbera.Domain.Thermology.TemperatureUnit.C);
                                }


                                /*
                                 DHC-1:   

                                 Data Out Message Definition Format                              

                                 YHMS           0        0      105   %RH              1001        0	1            60.3 44.1 43.9     23.49 22.20 22.30   2.7 0.8 0.8    2080.3 1014.7 25.0
                                 Device Type  Device ID  Pre   T   P2 RH    T   P2 RH     T    P2 RH  Td1 Tsur1 Tdir1  Td2 Tsur2 Tdir2  Td3 Tsur3 Tdir3   Tdif CDPsur Pt   TASsur Psur  Dpur
                                */

                            }
                        }
                        catch
                        { }

                    }
                }
                // Incremented on every pass, whether or not data arrived or parsed.
                LoopNum++;
            }
        }

        /// <summary>
        /// Decodes with the link's configured encoding and removes NUL characters before splitting
        /// on CR and LF; the 40-character threshold also drops the empty strings left between a CR
        /// and the following LF.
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
                if(kv[i].Length > 40)
                {
                    lines.Add(kv[i]);
                }
            }

            return lines;
        }

        /// <summary>
        /// 格式化字符串数据
        /// </summary>
        /// <param name="res">
        /// 结果字符串
        /// </param>
        /// <returns>
        /// 返回 <see>
        ///     <cref>string</cref>
        /// </see> 类型的格式化过后的字符串
        /// </returns>
        private string FormattingString(string res) {
            // Null input gives null, which the callers turn into a null list and treat as having
            // no fields.
            return res?.Replace('<', ' ').Replace('>', ' ').Trim().ToUpper();
        }

    }

}
