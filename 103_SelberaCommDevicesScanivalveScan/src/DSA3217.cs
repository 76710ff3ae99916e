/*
 * Drives a pressure scanner through SCPIBaseDevice over a serial or network link, sending text
 * commands and parsing the text that comes back. Every method that queries the device (GetModel,
 * GetVersion and the three GetPressure methods) first stops scanning through
 * SetSecondOutStatus(false), sends a LIST or Version command and pulls single values out of the
 * reply, mostly with GetParam. GetAllChannelPressure is the read path: it loads the unit
 * coefficient into EUCoefficient once, flushes or opens the link, starts scanning when
 * SecdOutStatus is false, and then DataReceived collects streamed bytes for up to three seconds
 * and parses the newest complete frame into CurrentPressure. SecdOutStatus is the shared flag that
 * records whether SCAN last succeeded, so any query made between reads makes the next read send
 * SCAN again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain.Mechanics;
using Selbera.Domain;
namespace Selbera.Comm.Devices.ScanivalveScanner
{
    /// <summary>
    /// 电子扫描阀
    /// </summary>
    public class DSA3217 : SCPIBaseDevice
    {

        #region DSA3217自有属性

        /// <summary>
        /// 当前测量的通道数据
        /// </summary>
        public List<ChannelData> CurrentPressure;

        /// <summary>
        /// 当前压力单位系数，用于将电子扫描阀上返回的测量数据转换为库中的数据
        /// </summary>
        public double EUCoefficient = Double.NaN;

        /// <summary>
        /// 设置第二输出口的状态 
        /// </summary>
        public bool SecdOutStatus = false;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数：主机地址、端口、TCP/UDP
        /// </summary>
        public DSA3217(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Every constructor ends with ConstructDefaultInfo, so Name, CmdPostfixs and Policy
            // come out the same whichever transport the base constructor was given.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数：IP地址、端口
        /// </summary>
        public DSA3217(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数：COM口、波特率、数据位长度、停止位数目、校验方式
        /// </summary>
        public DSA3217(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// 构造函数 ： COM口
        /// </summary>
        public DSA3217(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构造函数：通讯参数
        /// </summary>
        public DSA3217(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Wraps a client that already exists, then applies the same defaults as the other
        /// constructors.
        /// </summary>
        public DSA3217(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }


        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            Name = "DSA3217";
            SN = String.Empty;
            Tag = new object();
            // CR LF is also the separator the query methods use to split multi-line replies into
            // lines before GetParam searches them.
            CmdPostfixs = new char[] { (char)0x0D, (char)0x0A };
            // SCAN is not sent with this policy; SetSecondOutStatus passes its own iPolicy for
            // that command.
            Policy = new iPolicy(1000, 100, 3);
        }

        /// <summary>
        /// 下位机自带的设置指令
        /// </summary>
        public void SetBaseParam()
        {
            // Runs before every SCAN; the result of each SET is ignored, so a failing SET does not
            // stop the scan from being started.
            Execute("SET AVG 32");
            Execute("SET BIN 0");
            Execute("SET PERIOD 500");
            Execute("SET FPS 0");
        }

        #endregion

        #region 公共方法

        public override bool IsExist()
        {
            var iResponse = GetModel();
            return iResponse.IsCorrect && !string.IsNullOrEmpty(iResponse.Result);
        }


        public iResponse<String> GetModel()
        {
            // Stops any running scan and clears SecdOutStatus before the query, so the next
            // GetAllChannelPressure call sends SCAN again.
            SetSecondOutStatus(false);
            iResult ret = Execute("LIST I");

            if (ret.IsCorrect)
            {
                string retValue = ret.GetResultString().Trim();
                string[] parts = retValue.Split(CmdPostfixs, StringSplitOptions.RemoveEmptyEntries);
                // A reply of three lines or fewer counts as failure; Fault0000 covers a failed
                // command, a short reply and a missing MODEL value alike.
                if (parts != null && parts.Count() > 3)
                {
                    string strin = GetParam(parts, "MODEL");
                    if (!string.IsNullOrEmpty(strin))
                    {
                        return new iResponse<string>(new List<iResult>() { ret }, strin);
                    }
                }
            }
            return new iResponse<string>(new List<iResult>() { ret }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 得到校阀的压力范围
        /// </summary>
        public iResponse<PressureRange> GetPushCalValvePressureRange()
        {
            // Returns a fixed range of 90 to 120 psi with an empty result list; nothing is sent to
            // the device.
            return new iResponse<PressureRange>(new List<iResult>(), new PressureRange(90, 120, PressureUnit.psi));
        }
        /// <summary>
        /// 得到电子扫描阀的固件版本
        /// </summary>
        public iResponse<string> GetVersion()
        {
            SetSecondOutStatus(false);
            var ret = Execute("Version");
            if (ret.IsCorrect)
            {
                string retValue = ret.GetResultString().Trim();
                // Only the text between the first and second colon is kept, so a reply such as
                // "Version: X" gives "X"; a reply with no colon falls through to Fault0000.
                string[] parts = retValue.Split(new char[] { ':' });
                if (parts.Length > 1 && !string.IsNullOrEmpty(parts[1]))
                {
                    return new iResponse<string>(new List<iResult> { ret }, parts[1].Trim());
                }
            }
            return new iResponse<string>(new List<iResult>() { ret }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 得到电子扫描阀可以测量的压力范围
        /// </summary>
        public iResponse<List<PressureRange>> GetPressureRange()
        {
            SetSecondOutStatus(false);
            iResult ret = Execute("LIST C");

            // Fault0000 means the command itself failed; Fault2001 means a reply arrived but had
            // three lines or fewer or lacked a parsable value for one of the four limits.
            if (ret.IsCorrect)
            {
                string retValue = ret.GetResultString().Trim();
                string[] parts = retValue.Split(CmdPostfixs, StringSplitOptions.RemoveEmptyEntries);
                if (parts != null && parts.Count() > 3)
                {
                    string PMAXL = GetParam(parts, "PMAXL");
                    string PMAXH = GetParam(parts, "PMAXH");
                    string PMINL = GetParam(parts, "PMINL");
                    string PMINH = GetParam(parts, "PMINH");
                    double dPMAXL;
                    double dPMAXH;
                    double dPMINL;
                    double dPMINH;
                    if (!string.IsNullOrEmpty(PMAXL) && double.TryParse(PMAXL, out dPMAXL) &&
                        !string.IsNullOrEmpty(PMAXH) && double.TryParse(PMAXH, out dPMAXH) &&
                        !string.IsNullOrEmpty(PMINL) && double.TryParse(PMINL, out dPMINL) &&
                        !string.IsNullOrEmpty(PMINH) && double.TryParse(PMINH, out dPMINH)
                        )
                    {
                        // The first entry pairs PMINL with PMAXL and the second PMINH with PMAXH;
                        // both are tagged psi without reading the device's unit setting.
                        List<PressureRange> list = new List<PressureRange> { 
                            new PressureRange { LowerValue = dPMINL, UpperValue = dPMAXL, Unit = PressureUnit.psi }
                            ,new PressureRange { LowerValue = dPMINH, UpperValue = dPMAXH, Unit = PressureUnit.psi }
                        };
                        return new iResponse<List<PressureRange>>(new List<iResult>() { ret }, list);
                    }
                }
                return new iResponse<List<PressureRange>>(new List<iResult>() { ret }, iErrorCode.Fault2001);
            }
            return new iResponse<List<PressureRange>>(new List<iResult>() { ret }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 得到扫描阀上压力输出使用的单位
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            SetSecondOutStatus(false);
            iResult ret = Execute("LIST S");

            if (ret.IsCorrect)
            {
                string retValue = ret.GetResultString().Trim();
                string[] parts = retValue.Split(CmdPostfixs, StringSplitOptions.RemoveEmptyEntries);
                if (parts != null && parts.Count() > 0)
                {
                    // GetParam takes the first line that contains UNITSCAN; an empty value, or one
                    // that Unit.TryParse rejects, gives Fault2001.
                    string strin = GetParam(parts, "UNITSCAN");
                    Unit unit;
                    if (!string.IsNullOrEmpty(strin) && Unit.TryParse(strin, out unit))
                    {
                        return new iResponse<Unit>(new List<iResult>() { ret }, unit);
                    }
                }
                return new iResponse<Unit>(new List<iResult>() { ret }, iErrorCode.Fault2001);
            }
            return new iResponse<Unit>(new List<iResult>() { ret }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 得到扫描阀上压力单位和系统工程单位系统的转换系数
        /// </summary>
        public iResponse<double> GetPressureUnitCoefficient()
        {
            SetSecondOutStatus(false);
            // Sends the same LIST S as GetPressureUnit but reads CVTUNIT; GetAllChannelPressure
            // divides every raw channel reading by this value.
            iResult ret = Execute("LIST S");

            if (ret.IsCorrect)
            {
                string retValue = ret.GetResultString().Trim();
                string[] parts = retValue.Split(CmdPostfixs, StringSplitOptions.RemoveEmptyEntries);
                if (parts != null && parts.Count() > 0)
                {
                    string strin = GetParam(parts, "CVTUNIT");
                    double cof;
                    if (!string.IsNullOrEmpty(strin) && double.TryParse(strin, out cof))
                    {
                        return new iResponse<double>(new List<iResult>() { ret }, cof);
                    }
                }
                return new iResponse<double>(new List<iResult>() { ret }, iErrorCode.Fault2001);
            }
            return new iResponse<double>(new List<iResult>() { ret }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// 获得各通道的压力测量值
        /// </summary>
        public List<ChannelData> GetAllChannelPressure()
        {
            // NaN marks the coefficient as not yet loaded; if the query fails it stays NaN, so the
            // next call tries again instead of reusing a bad value.
            if (Double.IsNaN(EUCoefficient))
            {
                iResponse<Double> ret = GetPressureUnitCoefficient();
                if (ret.IsCorrect)
                    EUCoefficient = ret.Result;
            }

            // Without a usable coefficient (NaN or magnitude below 1e-10) the result is an empty
            // list, so DataReceived never divides by zero or near zero.
            if (Double.IsNaN(EUCoefficient) || Math.Abs(EUCoefficient) < Math.Pow(10, -10))
                return new List<ChannelData>();

            //清空数据
            Clear();

            // SCAN is sent only when the flag says scanning is off; after a successful start,
            // later reads reuse the running stream.
            if (!SecdOutStatus)
            {
                SetSecondOutStatus(true);
            }

            // A fresh empty list is stored first, so on timeout or a parse error the caller gets
            // an empty list rather than the previous reading.
            CurrentPressure = new List<ChannelData>();
            this.DataReceived();

            return CurrentPressure;

        }
        /// <summary>
        /// 开启关闭第二输出端口
        /// </summary>
        public Boolean SetSecondOutStatus(bool isOn)
        {
            // Turning on re-sends the SET parameters and then SCAN; turning off sends STOP.
            if (isOn)
            {
                SetBaseParam();
                iResult result = Execute(new iPolicy(1000, 1, 3), "SCAN");
                // The flag is set only when SCAN succeeds, so a later call retries the start
                // after a failure.
                SecdOutStatus = result.IsCorrect;
                return result.IsCorrect;
            }
            else
            {
                // The flag is cleared before STOP is sent, so it ends false even when STOP fails.
                SecdOutStatus = false;
                iResult result = Execute("STOP");
                return result.IsCorrect;
            }
        }

        #endregion

        private void DataReceived()
        {
            // Any exception ends the read silently, leaving CurrentPressure as the empty list
            // GetAllChannelPressure created.
            try
            {
                DateTime s = DateTime.Now;
                List<byte> buffer = new List<byte>();
                // Polls for at most three seconds and leaves early only after a frame has been
                // parsed.
                while (DateTime.Now - s < new TimeSpan(0, 0, 3))
                {
                    if (CommInstance.Available > 0)
                    {
                        byte[] buf;
                        int count = CommInstance.Read(out buf);
                        if (count > 0)
                        {
                            buffer.AddRange(buf);
                            // Parsing waits until at least 350 bytes have arrived; the buffer is
                            // never trimmed, so every later read re-parses everything received so
                            // far.
                            if (buffer.Count < 350) continue;
                            var datastr = OperateRecData(buffer.ToArray());
                            if (datastr != null && datastr.Count > 0)
                            {
                                // Only the last line longer than three characters is examined.
                                var str = datastr.Last();
                                if (!string.IsNullOrEmpty(str))
                                {
                                    // The line is cut at each "HFrame" marker and at least three
                                    // pieces are required; the second-to-last piece is taken,
                                    // because the last one may still be arriving.
                                    var h = str.Split(new string[] { "HFrame" }, StringSplitOptions.RemoveEmptyEntries);
                                    if (h.Length > 2)
                                    {
                                        var temp = h[h.Length - 2];
                                        var sub = temp.Split(';');
                                        if (sub.Length > 1)
                                        {
                                            var result = new List<ChannelData>();
                                            // Index 0 holds whatever comes before the first ';'
                                            // and is skipped; each later piece describes one
                                            // channel.
                                            for (int i = 1; i < sub.Length; i++)
                                            {
                                                // A piece is split on ESC (char 27) and '=' and
                                                // needs at least three parts, e.g. the parts "CH5",
                                                // "2.5" and a third give Name "5" and a raw value of
                                                // 2.5.
                                                var temp1 = sub[i].Split(new char[] { (char)27, '=' });
                                                if (temp1.Length > 2)
                                                {
                                                    var ch = new ChannelData();
                                                    if (!string.IsNullOrEmpty(temp1[0]))
                                                    {
                                                        // The name is the text between the first and second
                                                        // 'H' of the first part, trimmed; with no 'H' the
                                                        // name stays null.
                                                        var temp2 = temp1[0].Split(new char[] { 'H' });
                                                        if (temp2.Length > 1)
                                                        {
                                                            ch.Name = temp2[1].Trim();
                                                        }
                                                    }
                                                    double num;
                                                    if (!string.IsNullOrEmpty(temp1[1]) && double.TryParse(temp1[1].Trim(), out num))
                                                    {
                                                        // The raw value is divided by EUCoefficient and
                                                        // tagged psi, e.g. 2.5 with a coefficient of 2 gives
                                                        // 1.25 psi.
                                                        ch.Data = new Pressure(num / EUCoefficient, PressureUnit.psi);
                                                    }
                                                    // The channel is added even when its name or value
                                                    // could not be read, so Name or Data may be null.
                                                    result.Add(ch);
                                                }
                                            }
                                            // The first frame that yields a channel list replaces
                                            // CurrentPressure and ends the loop, even if that list
                                            // is empty.
                                            CurrentPressure = result;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        private List<string> OperateRecData(byte[] data)
        {
            var result = new List<string>();
            // Decodes with the link's configured Encoding, removes NUL characters, splits on CR
            // and LF separately and keeps only lines longer than three characters, which drops the
            // empty pieces between CR and LF.
            string str = CommInstance.Settings.Encoding.GetString(data).Replace("\0", "");
            var datastr = str.Split(new char[] {'\r', '\n'});
            for (int i = 0; i < datastr.Length; i++) //将解析到的数据存入中间容器
            {
                if (datastr[i].Length > 3)
                {
                    result.Add(datastr[i]);
                }
            }
            return result;
        }

        public void Clear()
        {
            // When the link is open, pending buffers are cleared; when it is closed, the call
            // connects it instead, so the first read opens the connection.
            if (CommInstance.IsOpen)
            {
                CommInstance.ClearAllBuffer();
            }
            else
            {
                CommInstance.Connect();
            }
        }

        #region 私有方法


        private string GetParam(string[] array, string searchTerm)
        {
            // Returns the last space-separated token of the first line that contains searchTerm
            // anywhere, e.g. "PMAXL = 15" gives "15"; no match, or a line ending in a space, gives
            // string.Empty.
            string strin = (array != null) ? array.FirstOrDefault(item => item?.Contains(searchTerm) == true) : null;
            if (!string.IsNullOrEmpty(strin))
            {
                string[] strs = strin.Split(new char[] { ' ' });
                if (strs.Count() > 0 && !string.IsNullOrEmpty(strs.LastOrDefault()))
                {
                    return strs.LastOrDefault();
                }
            }
            return string.Empty;
        }
        #endregion

    }
}
