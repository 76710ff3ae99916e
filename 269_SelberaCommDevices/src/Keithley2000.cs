/*
 * Drives a Keithley 2000 multimeter over SCPI using Execute, ExetuteNonQuery, AnalyseResult and
 * IDN, together with the Policy, RetryCount and RetryTimeSpan members. Each ChangeToMeasure method
 * sends a fixed command list that selects a function, range, filter and integration time. It then
 * calls GetMeasureValue and reports success only when a numeric reading comes back. OpenZero and
 * CloseZero go through SetZeroState, which first reads the active function with GetFunctionType
 * and uses that name as the prefix for the reference commands, then confirms the new state with
 * GetZeroState. Almost every operation repeats in a loop of RetryCount + 1 attempts, sleeping
 * RetryTimeSpan milliseconds between attempts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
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
    ///     Keithley2000 数字万用表试验设备基类
    /// </summary>
    [Serializable]
    public class Keithley2000 : SCPIBaseDevice
    {
        #region 构造器

        /// <summary>
        ///     以 TCP客户端 的方式构造 Keithley2000 型设备
        /// </summary>
        /// <param name="ipAddress">设备的ip地址</param>
        /// <param name="port">设备的端口号</param>
        /// <param name="isConnectionOriented">
        ///     是否为面向连接的通信：True，面向连接的通信
        ///     False，面向无连接的通信
        /// </param>
        public Keithley2000(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // The base constructor runs first, so whatever it sets for Name, Policy or the retry
            // values is replaced by ConstructDefaultInfo. Every constructor in this class ends
            // with this same call.
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     以 TCP客户端 的方式构造 Keithley2000 型设备
        /// </summary>
        /// <param name="ipAddress">设备的ip地址</param>
        /// <param name="port">设备的端口号</param>
        public Keithley2000(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     以 串口客户端 的方式构造 Keithley2000 型设备
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        /// <param name="baudrate">通信的波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">奇偶校验位</param>
        public Keithley2000(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     以 串口客户端 的方式构造 Keithley2000 型设备
        /// </summary>
        /// <param name="settings">串口通信参数</param>
        public Keithley2000(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     以 通信客户端 的方式构造 Keithley2000 型设备
        /// </summary>
        /// <param name="commInstance">通信客户端</param>
        public Keithley2000(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        ///     构造函数默认的性质
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // The serial defaults are 9600 baud, 8 data bits, one stop bit and no parity, with the
            // three flags passed as shown.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One,
                                                                       Parity.None));
            Name = "Keithley2000";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();
            // Carriage return is the only postfix character given for commands.
            CmdPostfixs = new[] {'\r'};
            // With RetryCount 2, each retry loop in this class makes at most three attempts. k
            // runs 1, 2, 3 and the loop breaks once k exceeds 2, leaving two waits of
            // RetryTimeSpan (500 ms) between attempts.
            RetryCount = 2;
            RetryTimeSpan = 500;
        }

        #endregion

        #region SCPIBaseDevice 抽象方法实现

        /// <summary>
        ///     设备是否存在
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            // A failed IDN response gives false. So does a reply lacking either "KEITHLEY" or
            // "2000" anywhere in its text; both checks are case-sensitive and ignore field
            // positions.
            iResponse<string> rs = IDN();
            if (rs.IsCorrect)
            {
                if (rs.Result.Contains("KEITHLEY") && rs.Result.Contains("2000"))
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
                // The identity reply is split on commas, so a reply like "KEITHLEY INSTRUMENTS
                // INC.,MODEL 2000,1234567,..." yields ts[2] = "1234567". Unlike IsExist, maker and
                // model must sit in the first and second fields. Fewer than three fields, or a
                // failed IDN, gives an empty string.
                string[] ts = rs.Result.Split(',');
                if (ts.Length >= 3 && ts[0].Contains("KEITHLEY") && ts[1].Contains("2000"))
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
            // rss collects the raw result of every attempt, so the returned response carries the
            // whole exchange on success as well as on failure.
            var rss = new List<iResult>();
            string content = string.Empty;
            iErrorCode ec = new iErrorCode();
            int k = 0;
            while (true)
            {
                // Over a GPIB connection each read uses its own iPolicy(3000, 500, 2) rather than
                // Policy, and the pause between attempts below is 3000 ms instead of
                // RetryTimeSpan.
                iPolicy p = CommInstance is GPIBClient ? new iPolicy(3000, 500, 2) : Policy;
                // The ChangeToMeasure methods leave the trigger count at INF. Each attempt
                // therefore sets it to 1 before :READ? asks for a reading.
                ExetuteNonQuery(":TRIGger:COUNt 1");
                iResult rs1 = Execute(p, ":READ?");
                rss.Add(rs1);

                // AnalyseResult supplies both the reply text and the error code. When it fails,
                // that code is what the method returns after the last attempt.
                if (AnalyseResult(out content, out ec, rs1))
                {
                    double result = Double.NaN;
                    // A reply that arrives but does not parse as a number is recorded as Fault3001
                    // and retried. If every attempt fails the result is NaN, which is exactly what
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
                // On GPIB with RetryCount 2, three failed reads with two 3000 ms pauses mean at
                // least 6 s pass before NaN is returned.
                Thread.Sleep(CommInstance is GPIBClient ? 3000 : RetryTimeSpan);
            }

            return new iResponse<double>(rss, ec, Double.NaN);
        }

        #endregion

        #region 测直流电流功能

        /// <summary>
        ///     转为测量直流电流
        /// </summary>
        /// <param name="currentRange">电流量程</param>
        /// <param name="nplc">积分时间设置</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Current(Keithley20XX.Data.CurrentRange currentRange, double nplc)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            // The range text from RangeInfo.CurrentRangeDictionary is appended straight after
            // RANGe, and a range missing from the dictionary throws KeyNotFoundException here,
            // before any command is sent. nplc is formatted with InvariantCulture, so 0.1 becomes
            // "0.1" even under a culture that uses a decimal comma.
            string[] cmds = new[]
                                {
                                    ":CONFigure:CURRent:DC",     //设为测量直流电流
                                    ":INITiate:CONTinuous 0",    //关闭连续方式
                                    ":TRIGger:Count INF",        //无穷
                                    String.Format(":CURRent:RANGe{0}",Keithley20XX.Data.RangeInfo.CurrentRangeDictionary[currentRange]),       //电流量程
                                    ":CURRent:DC:AVERage:STATe 1",  //打开平均滤波
                                    ":CURRent:DC:AVERage:TCONtrol MOV",   //滤波方式设置为 MOVing
                                    ":CURRent:DC:AVERage:COUNT 10",        //滤波个数为10个
                                    String.Format(CultureInfo.InvariantCulture, ":CURRent:DC:NPLCycles {0}",nplc),   //积分时间设置
                                };

            // Each round resends the whole list with a 20 ms pause after every command, then takes
            // one reading through GetMeasureValue. That call runs its own retry loop, so
            // RetryCount 2 allows up to three rounds of up to three reads each.
            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(20);
                }
                k++;
                // Success is judged only by GetMeasureValue returning a value other than NaN.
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

        #region 测交流电流功能

        /// <summary>
        ///     转为测量交流电流
        /// </summary>
        /// <param name="currentRange">电流量程</param>
        /// <param name="nplc">积分时间设置</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_AC_Current(Keithley20XX.Data.CurrentRange currentRange, double nplc)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            // The range text comes from the same current dictionary and is sent on
            // :CURRent:AC:RANGe, so an unknown range throws before anything is sent.
            string[] cmds = new[]
                                {
                                    ":CONFigure:CURRent:AC",     //设为测量交流电流
                                    ":INITiate:CONTinuous 0",    //关闭连续方式
                                    ":TRIGger:Count INF",        //无穷
                                    String.Format(":CURRent:AC:RANGe{0}",Keithley20XX.Data.RangeInfo.CurrentRangeDictionary[currentRange]),       //电流量程
                                    ":CURRent:AC:AVERage:STATe 1",  //打开平均滤波
                                    ":CURRent:AC:AVERage:TCONtrol MOV",   //滤波方式设置为 MOVing
                                    ":CURRent:AC:AVERage:COUNT 10"        //滤波个数为10个
                                };

            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(20);
                }

                k++;
                // On GPIB, one extra reading is taken and discarded before the checked one.
                // RetryCount is set to 0 so that GetMeasureValue makes a single attempt for it.
                // Both RetryCount and Policy.RequestTimeOut are restored before the checked read,
                // so the outer k > RetryCount bound still uses the original count.
                if (CommInstance is GPIBClient)
                {
                    int oldRetryCount = RetryCount;
                    int oldRequestTimeOut = Policy.RequestTimeOut;
                    RetryCount = 0;
                    Policy.RequestTimeOut = 4000;
                    GetMeasureValue();
                    RetryCount = oldRetryCount;
                    Policy.RequestTimeOut = oldRequestTimeOut;
                }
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
        /// <param name="nplc">积分时间设置</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Voltage(Keithley20XX.Data.VoltageRange voltageRange, double nplc)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            // DC voltage also fixes the unit to volts before setting range, filter and NPLC. The
            // range comes from VoltageRangeDictionary, and nplc is formatted with InvariantCulture
            // as in ChangeToMeasure_Current.
            string[] cmds = new[]
                                {
                                    ":CONFigure:VOLTage:DC",         //设为测量直流电压 DC method
                                    ":INITiate:CONTinuous 0",   //关闭连续方式
                                    ":TRIGger:Count INF",      //无穷
                                    ":UNIT:VOLTage:DC V",      //V 单位
                                    String.Format(":VOLTage:RANGe{0}",Keithley20XX.Data.RangeInfo.VoltageRangeDictionary[voltageRange]),   //电压量程
                                    ":VOLTage:DC:AVERage:STATe 1",  //打开平均滤波
                                    ":VOLTage:DC:AVERage:TCONtrol MOV",   //滤波方式设置为 MOVing
                                    ":VOLTage:DC:AVERage:COUNT 10",        //滤波个数为10个
                                    String.Format(CultureInfo.InvariantCulture, ":VOLTage:DC:NPLCycles {0}",nplc),  //积分时间设置
                                };

            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(20);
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
        /// <param name="nplc">积分时间设置</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_AC_Voltage(Keithley20XX.Data.VoltageRange voltageRange, double nplc)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            // The range comes from VoltageRangeDictionary and is sent on :VOLTage:AC:RANGe; the
            // unit is fixed to volts first.
            string[] cmds = new[]
                                {
                                    ":CONFigure:VOLTage:AC",         //设为测量交流电压
                                    ":INITiate:CONTinuous 0",   //关闭连续方式
                                    ":TRIGger:Count INF",      //无穷
                                    ":UNIT:VOLTage:AC V",      //V 单位
                                    String.Format(":VOLTage:AC:RANGe{0}",Keithley20XX.Data.RangeInfo.VoltageRangeDictionary[voltageRange]),       //电压量程
                                    ":VOLTage:AC:AVERage:STATe 1",  //打开平均滤波
                                    ":VOLTage:AC:AVERage:TCONtrol MOV",   //滤波方式设置为 MOVing
                                    ":VOLTage:AC:AVERage:COUNT 10"        //滤波个数为10个
                                };
            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(20);
                }
                k++;
                // This is the same single discarded GPIB reading as in ChangeToMeasure_AC_Current,
                // with RetryCount and Policy.RequestTimeOut restored before the checked read.
                if (CommInstance is GPIBClient)
                {
                    int oldRetryCount = RetryCount;
                    int oldRequestTimeOut = Policy.RequestTimeOut;
                    RetryCount = 0;
                    Policy.RequestTimeOut = 4000;
                    GetMeasureValue();
                    RetryCount = oldRetryCount;
                    Policy.RequestTimeOut = oldRequestTimeOut;
                }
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
        /// <param name="resistanceRange">电阻量程（2线制时使用）</param>
        /// <param name="nplc">积分时间设置</param>
        /// <returns></returns>
        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires, Keithley20XX.Data.ResistanceRange resistanceRange, double nplc)
        {
            var rss = new List<iResult>();
            var ec = new iErrorCode();
            string[] cmds = new string[] {};
            // Four-wire ignores resistanceRange, switches to auto range and uses a moving filter
            // of 20 readings. Two-wire takes the range from ResistanceRangeDictionary and turns
            // averaging off. The dictionary lookup only happens on the two-wire branch, so an
            // unknown range throws only there.
            if (wires == OhmWires.FourWire)
            {
                cmds = new[]
                            {
                                ":CONFigure:FRESistance",   //设为测量4线制电阻
                                ":INITiate:CONTinuous OFF", //关闭连续方式
                                ":TRIGger:Count INF",       //无穷
                                ":FRESistance:RANGe:AUTO ON", //选择自动量程
                                ":FRESistance:AVERage:STATe 1", //打开平均滤波
                                String.Format(CultureInfo.InvariantCulture, ":FRESistance:NPLCycles {0}",nplc), //积分时间设置
                                ":FRESistance:AVERage:TCONtrol MOV", //滤波方式设置为 MOVing
                                ":FRESistance:AVERage:COUNT 20"//滤波个数为20个
                            };
            }
            else
            {
                cmds = new[]
                           {
                               ":CONFigure:RESistance",   //设为测量2线制电阻
                               ":INITiate:CONTinuous OFF", //关闭连续方式
                               ":TRIGger:Count INF",       //无穷
                               String.Format(":RESistance:RANGe{0}",Keithley20XX.Data.RangeInfo.ResistanceRangeDictionary[resistanceRange]), //电阻量程
                               String.Format(CultureInfo.InvariantCulture, ":RESistance:NPLCycles {0}",nplc), //积分时间设置
                               ":RESistance:AVERage:STATe 0"//关闭平均值
                           };
            }


            // Rounds repeat as in the other ChangeToMeasure methods: resend the list, read once,
            // and stop after RetryCount + 1 rounds.
            int k = 0;
            while (true)
            {
                foreach (string str in cmds)
                {
                    ExetuteNonQuery(str);
                    Thread.Sleep(20);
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
                // The prefix is a function name from GetFunctionType; for example, "VOLT:DC"
                // produces the query "VOLT:DC:REF:STATe?".
                iResult rs1 = Execute(functionType + ":REF:STATe?");
                rss.Add(rs1);

                if (AnalyseResult(out content, out ec, rs1))
                {
                    // Only the exact replies "1" and "0" are accepted. Anything else, such as
                    // "ON", is recorded as Fault3001 and the query is repeated.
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
            // If the active function cannot be read, no command is sent, and gt's results and
            // error code are passed back unchanged.
            iResponse<string> gt = GetFunctionType();
            if (gt.IsCorrect)
            {
                var rss = new List<iResult>();
                string content = String.Empty;
                var ec = new iErrorCode();
                int k = 0;
                while (true)
                {
                    // In every round ACQuire is sent before STATe, whether enabling or disabling,
                    // with 20 ms after each. The state is then read back through GetZeroState,
                    // which may itself query up to RetryCount + 1 times.
                    ExetuteNonQuery(gt.Result + ":REF:ACQuire");
                    Thread.Sleep(20);
                    ExetuteNonQuery(gt.Result + ":REF:STATe " + (isEnable ? "1" : "0"));
                    Thread.Sleep(20);
                    k++;
                    iResponse<bool> zs = GetZeroState(gt.Result);
                    if (zs.IsCorrect && isEnable == zs.Result) return new iResponse<bool>(rss, true);
                    // An unreadable state or a state that differs from isEnable sets Fault3002 for
                    // the round. After the last round that code is returned with false.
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
            // The list holds eleven accepted names. The reply must equal one of them exactly,
            // case-sensitively, after its quotes are removed.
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
                    // Double quotes are stripped from the reply, so a quoted "VOLT:DC" becomes
                    // VOLT:DC before the lookup and before it serves as a command prefix.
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
