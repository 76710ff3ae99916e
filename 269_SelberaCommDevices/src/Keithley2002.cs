/*
 * Builds SCPI command text for a Keithley 2002 multimeter and reads numeric, function and identity
 * replies through the base class's Execute and AnalyseResult. Every constructor ends in
 * ConstructDefaultInfo, which sets the serial defaults, the command terminator and the
 * RetryCount/RetryTimeSpan pair. Each query method reads these two values in the same loop shape:
 * send, add the iResult to a list, parse, then pause before the next attempt. The ChangeToMeasure
 * methods look up range text in Kel2002RangeInfo and send the whole setup as one "; "-joined line.
 * GetMeasureValue then reads the latest value with :FETCH?, which does not trigger a new
 * measurement.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Globalization;

using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Kel2002数字万用表；通讯方式可为GPIB/WiFi ……
    /// </summary>
    [Serializable]
    public class Keithley2002 : SCPIBaseDevice
    {
        /// <summary>
        /// 命令之间的连接符，“;”在IEEE-488.2标准中说明是命令连接符，此设备厂家并没有提到，在手册用户指南——10指令使用介绍中说明。
        /// </summary>
        const string COMMAND_SEPARATE = "; ";

        /// <summary>
        /// Every constructor hands its transport arguments to the base class first and then calls
        /// ConstructDefaultInfo, so name, terminator and retry settings are the same whichever
        /// transport is chosen.
        /// </summary>
        public Keithley2002(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        public Keithley2002(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        public Keithley2002(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        public Keithley2002(CommSettings settings) : base(settings) { this.ConstructDefaultInfo(); }

        public Keithley2002(ICommClient commInstance) : base(commInstance) { this.ConstructDefaultInfo(); }

        #region 实现抽象方法

        /// <summary>
        /// 构造默认号之后的处理
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Serial defaults are 9600 baud, 8 data bits, one stop bit and no parity; the
            // Keithley2010 class differs only in using two stop bits.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            
            this.Name = "Keithley2002";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();
            // A line feed is the only postfix character here, whereas the Keithley2010 class uses
            // a carriage return.
            this.CmdPostfixs = new char[] { '\n' };

            // With RetryCount 2 and RetryTimeSpan 500, each retry loop makes at most three
            // attempts with two 500 ms pauses between them, because the loop breaks only once the
            // counter exceeds RetryCount.
            this.RetryCount = 2;
            this.RetryTimeSpan = 500;
        }

        /// <summary>
        /// 检测设备是否存在
        /// </summary>
        /// <returns></returns>
        public override bool IsExist()
        {
            iResponse<string> response = this.IDN();
            if (response.IsCorrect)
            {
                // Both substrings may appear anywhere in the *IDN reply and the match is
                // case-sensitive; a failed IDN exchange also yields false.
                if (response.Result.Contains("KEITHLEY") && response.Result.Contains("2002"))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 获取设备名称
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return this.Name;
        }

        /// <summary>
        /// 获取设备序列号
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            iResponse<string> response = this.IDN();
            if (response.IsCorrect)
            {
                // The serial is the third comma-separated field of the IDN reply. Fewer than three
                // fields, or a maker or model mismatch, returns an empty string, which is the same
                // value returned when the exchange fails.
                string[] items = response.Result.Split(',');
                if (items.Length >= 3 && items[0].Contains("KEITHLEY") && items[1].Contains("2002"))
                {
                    return items[2];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 返回设备昵称——设备名称
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion


        #region 读取测量值——返回真实数值
        /// <summary>
        /// 从当前档位电压示值表读取数据，不触发测量；位置：:FETCh?之返回值（iResponse.Result）
        /// </summary>
        /// <returns>iResponse，其中result为实际double数值</returns>
        public iResponse<double> GetMeasureValue()
        {
            List<iResult> results = new List<iResult>();
            string resUnitAndvalue = string.Empty;
            iErrorCode error = new iErrorCode();
            int i = 0;
            while (true)
            {
                // Each attempt sends a fresh :FETCH? and keeps its iResult, so the returned list
                // holds one entry per attempt.
                iResult result = this.Execute(":FETCH?");
                results.Add(result);

                if (base.AnalyseResult(out resUnitAndvalue, out error, result))
                {
                    double resValue = double.NaN;

                    // Only the first comma-separated field is used; any further fields in the
                    // reply are ignored.
                    String[] t_array = resUnitAndvalue.Split(',');
                    if (t_array == null || t_array.Count() == 0)
                    {
                        error = iErrorCode.Fault2003;
                    }

                    string value = t_array[0];
                    // The number is taken as everything before the first 'N' in that field. For
                    // example, "12.5N…" gives cut 4 and Remove(4) leaves "12.5". A field with no
                    // 'N' gives cut -1, is counted as Fault3001 and is retried like a parse
                    // failure.
                    int cut = value.IndexOf('N');
                    if (cut >= 0 && iAnalyzer.ICStringToDouble(value.Remove(cut), out resValue))
                    {
                        return new iResponse<double>(results, resValue);
                    }
                    else error = iErrorCode.Fault3001;
                }

                ++i;
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // After the last attempt the caller gets NaN together with the error from that
            // attempt, so callers can test for NaN as well as IsCorrect.
            return new iResponse<double>(results, error, double.NaN);
        }
        #endregion

        #region 切换功能测量：电流、交流电流、电压、交流电压、电阻 - 包括切换档位和NPLC参数：夹杂在里面；初始化仪器设备进入测量状态
        /// <summary>
        /// 切换功能测量：直流电流
        /// </summary>
        /// <param name="currentRange"></param>
        /// <param name="nplc"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改, Performance Consideration中N的最大值为20个</remarks>
        /// <returns>iResponse<bool>, 其中指令列表results最后一条命令为:CONFigure?</returns>
        public iResponse<bool> ChangeToMeasure_Current(Keithley20XX.Data.Kel2002CurrentRange currentRange, double nplc)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            // CONFigure comes first so that the range, averaging and NPLC settings that follow
            // apply to the newly selected function. The closing :CONFigure? query gives the
            // combined line a reply to wait for.
            string[] cmds = {
                                  ":CONFigure:CURRent:DC",                                                                //初始设置
                                  ":TRIGger:Count INF",
                                  string.Format(":CURRent:DC:RANGe{0}", Keithley20XX.Data.Kel2002RangeInfo.CurrentRangeDictionary[currentRange]), //量程
                                  ":CURRent:DC:AVERage:STATe 1",  //开启统计值显示，参考手册章节4-87
                                  ":CURRent:DC:AVERage:TCONtrol MOV",   //统计值类型为移动平均
                                  ":CURRent:DC:AVERage:COUNT 10",   //平均个数
                                  string.Format(CultureInfo.InvariantCulture, ":CURRent:DC:NPLCycles {0}", nplc), //NPLC
                                  ":INITiate:CONTinuous 1",
                                  ":CONFigure?"
                              };

            // All commands go out as one line separated by "; ", so one Execute call covers the
            // whole setup.
            string cmd = string.Join(Keithley2002.COMMAND_SEPARATE, cmds);
            iPolicy policy = new iPolicy();
            // This policy is local to the call; the longer 4000 ms timeout does not change the
            // instance's Policy used by other queries.
            policy.RequestTimeOut = 4000;
            int i = 0;
            while (true)
            {
                iResult result = this.Execute(policy, cmd);
                System.Threading.Thread.Sleep(20);
                results.Add(result);
                ++i;
                // Success depends only on IsCorrect of the exchange; the :CONFigure? reply text
                // itself is not compared with the requested function.
                if (result.IsCorrect)
                {
                    return new iResponse<bool>(results, true);
                }
                
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<bool>(results, false);
        }

        /// <summary>
        /// 切换功能测量：直流电压
        /// </summary>
        /// <param name="voltageRange"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改, Performance Consideration中N的最大值为20个</remarks>
        /// <returns>iResponse<bool></returns>
        public iResponse<bool> ChangeToMeasure_Voltage(Keithley20XX.Data.Kel2002VoltageRange voltageRange, double nplc)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();
            string[] cmds = {
                               ":CONFigure:VOLTage:DC",                                                                 //初始设置
                               ":TRIGger:Count INF",
                               string.Format(":VOLTage:RANGe{0}",Keithley20XX.Data.Kel2002RangeInfo.VoltageRangeDictionary[voltageRange]), //量程
                               ":VOLTage:DC:AVERage:STATe 1",  //开启统计值显示，参考手册章节4-87
                               ":VOLTage:DC:AVERage:TCONtrol MOV",   //统计值类型为移动平均
                               ":VOLTage:DC:AVERage:COUNT 10",   //平均个数
                               string.Format(CultureInfo.InvariantCulture, ":VOLTage:DC:NPLCycles {0}",nplc), //NPLC
                               ":INITiate:CONTinuous 1",
                               ":CONFigure?"
                            };

            string cmd = string.Join(Keithley2002.COMMAND_SEPARATE, cmds);
            iPolicy policy = new iPolicy();
            policy.RequestTimeOut = 4000;
            int i = 0;
            while (true)
            {
                iResult result = this.Execute(policy, cmd);
                System.Threading.Thread.Sleep(20);
                results.Add(result);
                ++i;
                if (result.IsCorrect)
                    return new iResponse<bool>(results, true);
                
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<bool>(results, false);
        }

        /// <summary>
        /// 切换功能测量：电阻
        /// </summary>
        /// <param name="wires">仪器只能配置2或者4线</param>
        /// <param name="resistanceRange"></param>
        /// <remarks>Communication Calls，其中address、port、IOTimeout属性值更改, Performance Consideration中N的最大值为20个</remarks>
        /// <returns>iResponse<bool></returns>
        public iResponse<bool> ChangeToMeasure_Resistance(OhmWires wires, Keithley20XX.Data.Kel2002ResistanceRange resistanceRange, double nplc)
        {
            List<iResult> results = new List<iResult>();
            iErrorCode error = new iErrorCode();

            string[] cmds = new string[] { };
            // Only OhmWires.FourWire selects the FRESistance commands; every other value sends the
            // two-wire RESistance set.
            if (wires == OhmWires.FourWire)
            {
                cmds = new string[] {
                                        ":CONFigure:FRESistance",                                                                //初始设置
                                        ":TRIGger:Count INF",
                                        string.Format(":FRESistance:RANGe{0}",Keithley20XX.Data.Kel2002RangeInfo.ResistanceRangeDictionary[resistanceRange]), //量程
                                        string.Format(CultureInfo.InvariantCulture, ":FRESistance:NPLCycles {0}",nplc),                                                //NPLC
                                        ":FRESistance:AVERage:STATe 0", //关闭统计值显示，参考手册章节4-87
                                        ":INITiate:CONTinuous 1",
                                        ":CONFigure?"
                                    };
            }
            else
            {
                cmds = new string[] {
                                        ":CONFigure:RESistance",                                                                //初始设置
                                        ":TRIGger:Count INF",
                                        string.Format(":RESistance:RANGe{0}",Keithley20XX.Data.Kel2002RangeInfo.ResistanceRangeDictionary[resistanceRange]), //量程
                                        string.Format(CultureInfo.InvariantCulture, ":RESistance:NPLCycles {0}",nplc),                                                //NPLC
                                        ":RESistance:AVERage:STATe 0", //关闭统计值显示，参考手册章节4-87
                                        ":INITiate:CONTinuous 1",
                                        ":CONFigure?"
                                    };
            }

            string cmd = string.Join(Keithley2002.COMMAND_SEPARATE, cmds);
            iPolicy policy = new iPolicy();
            policy.RequestTimeOut = 4000;
            int i = 0;
            while (true)
            {
                iResult result = this.Execute(policy, cmd);
                System.Threading.Thread.Sleep(20);
                results.Add(result);
                ++i;
                if (result.IsCorrect)
                    return new iResponse<bool>(results, true);
                
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<bool>(results, false);
        }
        #endregion


        #region 获取校准零位开关状态 - 此机型没有
        /// <summary>
        /// 获取功能类型
        /// </summary>
        /// <remarks>Querying the Funciton Type</remarks>
        /// <returns></returns>
        public iResponse<string> GetFunctionType()
        {
            List<iResult> results = new List<iResult>();
            string resUnitAndvalue = string.Empty;
            iErrorCode error = new iErrorCode();
            // Only these seven function names are accepted; any other reply, including one with
            // surrounding spaces, becomes Fault3001 and is retried.
            string[] functions ={"VOLT:AC",
                                "VOLT:DC",
                                "RES",
                                "FRES",
                                "CURR:AC",
                                "CURR:DC",
                                "TEMP"};
            int i = 0;
            while (true)
            {
                iResult result = this.Execute(":FUNCtion?");
                results.Add(result);

                if (base.AnalyseResult(out resUnitAndvalue, out error, result))
                {
                    // Double quotes are removed before the lookup, so a quoted "RES" reply matches
                    // the bare "RES" entry.
                    resUnitAndvalue = resUnitAndvalue.Replace("\"", "");
                    if (functions.Contains(resUnitAndvalue))
                        return new iResponse<string>(results, resUnitAndvalue);
                    else
                        error = iErrorCode.Fault3001;
                }

                ++i;
                if (i > this.RetryCount)
                    break;

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(results, error, string.Empty);
        }
        #endregion
    }
}
