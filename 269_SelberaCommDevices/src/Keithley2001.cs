/*
 * Drives a Keithley 2001 multimeter through the same SCPI calls and follows the same pattern as
 * Keithley2000: identity checks from IDN, retry loops of RetryCount + 1 attempts, and zero-state
 * control that reads the active function first, then sets and verifies its reference state. The
 * measurement switches differ. Each ChangeToMeasure method sends a four-string list through
 * ExetuteNonQuery with a 500 ms pause after every string, then counts a numeric reading from
 * GetMeasureValue as success. GetMeasureValue sends :Fetch? the same way on every connection type,
 * with no trigger-count change.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Keithley20XX.Data;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Identity and serial checks look for "2001" where Keithley2000 looks for "2000"; the
    /// zero-state methods match Keithley2000 line for line.
    /// </summary>
    [Serializable]
    public class Keithley2001 : SCPIBaseDevice
    {
        #region 构造器

        /// <summary>
        ///     以 TCP客户端 的方式构造 Keithley2001 型设备
        /// </summary>
        /// <param name="ipAddress">设备的ip地址</param>
        /// <param name="port">设备的端口号</param>
        /// <param name="isConnectionOriented">
        ///     是否为面向连接的通信：True，面向连接的通信
        ///     False，面向无连接的通信
        /// </param>
        public Keithley2001(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // ConstructDefaultInfo runs after the base constructor and overwrites Name, SN, Tag,
            // Policy, the postfix and the retry values; every constructor ends with it.
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     以 TCP客户端 的方式构造 Keithley2001 型设备
        /// </summary>
        /// <param name="ipAddress">设备的ip地址</param>
        /// <param name="port">设备的端口号</param>
        public Keithley2001(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     以 串口客户端 的方式构造 Keithley2001 型设备
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        /// <param name="baudrate">通信的波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">奇偶校验位</param>
        public Keithley2001(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     以 串口客户端 的方式构造 Keithley2001 型设备
        /// </summary>
        /// <param name="settings">串口通信参数</param>
        public Keithley2001(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     以 通信客户端 的方式构造 Keithley2001 型设备
        /// </summary>
        /// <param name="commInstance">通信客户端</param>
        public Keithley2001(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     构造函数默认的性质
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // The serial defaults are 9600 baud, 8 data bits, two stop bits (Keithley2000 uses
            // one) and no parity, with the three flags passed as shown.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two,
                                                                       Parity.None));
            Name = "Keithley2001";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();
            CmdPostfixs = new[] { '\r' };
            // With RetryCount 2 and RetryTimeSpan 1000, every retry loop here makes at most three
            // attempts with two 1 s waits, so a GetMeasureValue that keeps failing takes at least
            // 2 s.
            RetryCount = 2;
            RetryTimeSpan = 1000;
        }

        #endregion

        #region SCPIBaseDevice 抽象方法实现

        /// <summary>
        ///     设备是否存在
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // Returns true only when the IDN reply succeeds and contains both "KEITHLEY" and
            // "2001" somewhere in its text, compared case-sensitively.
            iResponse<string> rs = IDN();
            if (rs.IsCorrect)
            {
                if (rs.Result.Contains("KEITHLEY") && rs.Result.Contains("2001"))
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        ///     获取设备名
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return Name;
        }

        /// <summary>
        ///     获取设备序列号
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            iResponse<string> rs = IDN();
            if (rs.IsCorrect)
            {
                // The reply is split on commas and the serial number is the third field. It is
                // returned only when the first field contains "KEITHLEY" and the second "2001";
                // otherwise, or on a failed IDN, the result is an empty string.
                string[] ts = rs.Result.Split(',');
                if (ts.Length >= 3 && ts[0].Contains("KEITHLEY") && ts[1].Contains("2001"))
                {
                    return ts[2];
                }
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        ///     转换类对象为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region 读功能

        /// <summary>
        ///     读测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetMeasureValue()
        {
            // rss collects every attempt's raw result, so the response carries the whole exchange.
            var rss = new List<iResult>();
            string content = string.Empty;
            iErrorCode ec = new iErrorCode();
            int k = 0;
            while (true)
            {
                // In SCPI, FETch? returns the latest reading instead of triggering a new one. Here
                // Execute is called without a policy argument on every connection type, unlike the
                // GPIB branch in Keithley2000.
                iResult rs1 = Execute(":Fetch?");
                rss.Add(rs1);

                if (AnalyseResult(out content, out ec, rs1))
                {
                    double result = Double.NaN;
                    // A reply that does not parse sets Fault3001 and is retried. After three
                    // failed attempts NaN is returned with the last error code, and NaN is what
                    // the ChangeToMeasure methods test for.
                    if (iAnalyzer.ICStringToDouble(content, out result))
                    {
                        return new iResponse<double>(rss, result);
                    }
                    ec = iErrorCode.Fault3001;
                }
                k++;
                if (k > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<double>(rss, ec, Double.NaN);
        }

        #endregion

        #region 测直流电流功能

        public iResponse<bool> ChangeToMeasure_Current(double nplc)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            return new iResponse<bool>(rss, false);
        }
        /// <summary>
        ///     转为测量直流电流
        /// </summary>
        /// <param name="currentRange">电流量程</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Current(Keithley20XX.Data.CurrentRange currentRange)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            // The range text comes from RangeInfo.CurrentRangeDictionary. An unknown range throws
            // KeyNotFoundException while the list is being built, before any command goes out.
            string[] cmds = new[]
                                {
                                    ":SYST:KEY 15;KEY 30:*IDN?",     //设为测量直流电流 DC method
                                    String.Format(":CURRent:RANGe{0}:*IDN?",Keithley20XX.Data.RangeInfo.CurrentRangeDictionary[currentRange]),       //电流量程
                                    ":FORM:ELEM READ:*IDN?",
                                    ":Fetch?"
                                };

            // Each round sends all four strings with 500 ms after each, so a round takes at least
            // 2 s before GetMeasureValue runs. That call can add three reads and two 1 s waits,
            // and rounds repeat up to RetryCount + 1 times.
            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(500);
                }
                k++;
                // Success is judged only by GetMeasureValue returning a value other than NaN.
                if (!double.IsNaN(GetMeasureValue().Result)) return new iResponse<bool>(rss, true);
                if (k > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(rss, false);
        }

        #endregion

        #region 测交流电流功能

        /// <summary>
        ///     转为测量交流电流
        /// </summary>
        /// <param name="currentRange">电流量程</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_AC_Current(Keithley20XX.Data.CurrentRange currentRange)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            // The range is looked up in the current dictionary and placed on :CURRent:AC:RANGe, so
            // an unknown range throws before sending.
            string[] cmds = new[]
                                {
                                    ":SYST:KEY 15;KEY 30:*IDN?",     //设为测量交流电流
                                    String.Format(":CURRent:AC:RANGe{0}:*IDN?",Keithley20XX.Data.RangeInfo.CurrentRangeDictionary[currentRange]),       //电流量程
                                     ":FORM:ELEM READ:*IDN?",
                                    ":Fetch?"
                                };

            // Rounds follow the same pattern as ChangeToMeasure_Current: four strings with 500 ms
            // pauses, one checked reading, and at most RetryCount + 1 rounds.
            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(500);
                }

                k++;
                if (!double.IsNaN(GetMeasureValue().Result))
                {
                    return new iResponse<bool>(rss, true);
                }
                if (k > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(rss, false);
        }

        #endregion

        #region 测直流电压功能

        /// <summary>
        ///     转为测量直流电压
        /// </summary>
        /// <param name="voltageRange">电压量程</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Voltage(Keithley20XX.Data.VoltageRange voltageRange)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            // The range is looked up in VoltageRangeDictionary and placed on :VOLTage:RANGe, so an
            // unknown range throws before sending.
            string[] cmds = new[]
                                {
                                    ":SYST:KEY 15;KEY 30:*IDN?",         //设为测量直流电压 DC method
                                    String.Format(":VOLTage:RANGe{0}:*IDN?",Keithley20XX.Data.RangeInfo.VoltageRangeDictionary[voltageRange]),   //电压量程
                                     ":FORM:ELEM READ:*IDN?",
                                    ":Fetch?"
                                };

            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(500);
                }
                k++;
                if (!double.IsNaN(GetMeasureValue().Result)) return new iResponse<bool>(rss, true);
                if (k > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(rss, false);
        }

        #endregion

        #region 测交流电压功能

        /// <summary>
        ///     转为测量交流电压
        /// </summary>
        /// <param name="voltageRange">电压量程</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_AC_Voltage(Keithley20XX.Data.VoltageRange voltageRange)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            // The range is looked up in VoltageRangeDictionary and placed on :VOLTage:AC:RANGe.
            string[] cmds = new[]
                                {
                                     ":SYST:KEY 15;KEY 30:*IDN?",         //设为测量交流电压
                                    String.Format(":VOLTage:AC:RANGe{0}:*IDN?",Keithley20XX.Data.RangeInfo.VoltageRangeDictionary[voltageRange]),       //电压量程
                                    ":FORM:ELEM READ:*IDN?",
                                    ":Fetch?"
                                };
            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(500);
                }
                k++;
                if (!double.IsNaN(GetMeasureValue().Result)) return new iResponse<bool>(rss, true);
                if (k > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(rss, false);
        }

        #endregion

        #region 测电阻功能

        /// <summary>
        ///     转为测量电阻（2线制或4线制）
        /// </summary>
        /// <param name="wires">接线方式，4线制或2线制</param>
        /// <param name="resistanceRange">电阻量程</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires, Keithley20XX.Data.ResistanceRange resistanceRange)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            string[] cmds = new string[] { };
            // Unlike Keithley2000, both branches use resistanceRange from
            // ResistanceRangeDictionary, four-wire on :FRESistance:RANGe and two-wire on
            // :RESistance:RANGe. An unknown range throws on either branch, and the first string of
            // each list differs.
            if (wires == OhmWires.FourWire)
            {
                cmds = new[]
                            {
                                ":SYST:KEY 19;KEY 30:*IDN?", //设为测量4线制电阻
                                String.Format(":FRESistance:RANGe{0}:*IDN?",Keithley20XX.Data.RangeInfo.ResistanceRangeDictionary[resistanceRange]), //电阻量程
                                ":FORM:ELEM READ:*IDN?",
                                ":Fetch?"
                            };
            }
            else
            {
                cmds = new[]
                           {
                               ":SYST:KEY 12;KEY 30:*IDN?", //设为测量2线制电阻
                               String.Format(":RESistance:RANGe {0}:*IDN?",Keithley20XX.Data.RangeInfo.ResistanceRangeDictionary[resistanceRange]), //电阻量程
                                ":FORM:ELEM READ:*IDN?",
                                ":Fetch?"
                           };
            }


            // Each round resends the chosen list with 500 ms pauses and checks one reading, for at
            // most RetryCount + 1 rounds spaced RetryTimeSpan apart.
            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(500);
                }
                k++;
                if (!double.IsNaN(GetMeasureValue().Result)) return new iResponse<bool>(rss, true);
                if (k > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }
            return new iResponse<bool>(rss, false);
        }
        #endregion

        #region 零点清零功能

        /// <summary>
        ///     打开自动清零功能
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> OpenZero()
        {
            return SetZeroState(true);
        }

        /// <summary>
        ///     关闭自动清零功能
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> CloseZero()
        {
            return SetZeroState(false);
        }

        /// <summary>
        ///     获取零点功能状态
        /// </summary>
        /// <param name="functionType">功能函数类型</param>
        /// <returns></returns>
        public iResponse<bool> GetZeroState(string functionType)
        {
            var rss = new List<iResult>();
            string content = String.Empty;
            var ec = new iErrorCode();
            int k = 0;
            while (true)
            {
                // The prefix is a function name from GetFunctionType; for example, "RES" produces
                // "RES:REF:STATe?".
                iResult rs1 = Execute(functionType + ":REF:STATe?");
                rss.Add(rs1);

                if (AnalyseResult(out content, out ec, rs1))
                {
                    // Only the exact replies "1" and "0" are accepted; anything else is recorded
                    // as Fault3001 and the query is repeated.
                    if (content == "1") return new iResponse<bool>(rss, true);
                    if (content == "0") return new iResponse<bool>(rss, false);
                    ec = iErrorCode.Fault3001;
                }
                k++;
                if (k > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<bool>(rss, ec, false);
        }


        /// <summary>
        ///     设置零点功能状态
        /// </summary>
        /// <param name="isEnable">True开启，False关闭</param>
        /// <returns></returns>
        public iResponse<bool> SetZeroState(bool isEnable)
        {
            // If the active function cannot be read, nothing is sent, and gt's results and error
            // code are passed back.
            iResponse<string> gt = GetFunctionType();
            if (gt.IsCorrect)
            {
                var rss = new List<iResult>();
                string content = String.Empty;
                var ec = new iErrorCode();
                int k = 0;
                while (true)
                {
                    // ACQuire is sent before STATe in every round, whether enabling or disabling,
                    // and the state is then verified through GetZeroState, which may itself retry.
                    ExetuteNonQuery(gt.Result + ":REF:ACQuire");
                    Thread.Sleep(20);
                    ExetuteNonQuery(gt.Result + ":REF:STATe " + (isEnable ? "1" : "0"));
                    Thread.Sleep(20);
                    k++;
                    iResponse<bool> zs = GetZeroState(gt.Result);
                    if (zs.IsCorrect && isEnable == zs.Result) return new iResponse<bool>(rss, true);
                    // A state that is unreadable or differs from isEnable marks the round as
                    // Fault3002, which is returned with false after the last round.
                    ec = iErrorCode.Fault3002;
                    if (k > RetryCount)
                    {
                        break;
                    }
                    Thread.Sleep(RetryTimeSpan);
                }

                return new iResponse<bool>(rss, ec, false);
            }
            else
            {
                return new iResponse<bool>(gt.Content, gt.ErrorCode, false);
            }
        }

        /// <summary>
        ///     获取当前功能
        /// </summary>
        /// <returns>DCV, DCI, ACV, ACI, R或W, FR或FW, FREQ, PER, CONTinuity, DIODe或DIOD, TEMperature或TEMP(具体哪些类型可以参考用户文档)</returns>
        private iResponse<string> GetFunctionType()
        {
            var rss = new List<iResult>();
            string content = String.Empty;
            var ec = new iErrorCode();
            // The list holds eleven accepted names. The reply must match one exactly and
            // case-sensitively once its quotes are stripped.
            string[] func = new[]
                                {
                                    "VOLT:AC", "VOLT:DC", "RES", "FRES", "CURR:AC",
                                    "CURR:DC", "FREQ", "TEMP", "PER", "DIOD", "CONT"
                                };
            int k = 0;
            while (true)
            {
                iResult rs1 = Execute(":FUNCtion?");
                rss.Add(rs1);

                if (AnalyseResult(out content, out ec, rs1))
                {
                    // Double quotes are stripped from the reply, so a quoted "CURR:DC" becomes
                    // CURR:DC, the form used as the prefix for the reference commands.
                    content = content.Replace("\"", "");
                    if (func.Contains(content)) return new iResponse<string>(rss, content);
                    ec = iErrorCode.Fault3001;
                }
                k++;
                if (k > RetryCount)
                {
                    break;
                }
                Thread.Sleep(RetryTimeSpan);
            }

            return new iResponse<string>(rss, ec, String.Empty);
        }

        #endregion
    }
}
